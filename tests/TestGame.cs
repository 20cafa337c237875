using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Text.Json;
using TanksMP;
using UnityEngine;
using Xunit;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// Starts the program as a fresh process would, on simulated time, with its own preferences folder and the
// game server stand-in in-process; then lines are typed as at the example's prompt.
public static class TestGame
{
	static GameServer.Server server;
	public static string ServerUrl => (server ??= GameServer.Server.Start(0, NetworkManagerCustom.appVersion, null)).Url;
	static readonly HttpClient http = new HttpClient();

	public static void Start(string serverUrl = null)
	{
		ResetStatics(typeof(UIMain).Assembly);
		EngineHost.Quiet = true;
		EngineHost.PersistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Host.Setup(serverUrl ?? ServerUrl);
		EngineHost.RunUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Intro" && !Find("LoadingWindow") && dmShopScript.instance != null);
	}

	// Every static of the game back to the value it had before the first test ran, as at a process start.
	static Dictionary<FieldInfo, object> initial;

	static void ResetStatics(Assembly game)
	{
		initial ??= game.GetTypes().Where(t => !t.ContainsGenericParameters)
			.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			.Where(f => !f.IsLiteral && !f.IsInitOnly).ToDictionary(f => f, f => f.GetValue(null));
		foreach (var f in initial)
			f.Key.SetValue(null, f.Value);
	}

	// Types the lines; returns what they printed.
	public static string Run(params string[] lines)
	{
		StringBuilder sb = new StringBuilder();
		foreach (string line in lines)
			sb.AppendLine(Host.Run(line));
		return sb.ToString();
	}

	// A new unique word for ids, nicknames and room names.
	public static string Tag() => Guid.NewGuid().ToString("N").Substring(0, 8);

	// A fresh start signed in through Google and the game server (a new account picks a nickname), so the
	// login is current; returns the nickname.
	public static string SignIn(string account = null, string nick = null)
	{
		string tag = Tag();
		GooglePlayConnection.DeviceAccount = account ?? "player." + tag + "@test";
		Start();
		Run("touch", "click GoogleButton");
		if (Find("NicknamePanel") != null)
			Run("type NicknameInput " + (nick ?? "n" + tag), "click NicknameOkButton");
		Assert.True(EngineHost.RunUntil(() => UIMain.GetInstance().mainPanel.activeSelf && dmAccountDataManager.instance.loginOrder != 0));
		return dmAccountDataManager.instance.nickname;
	}

	// The lines of the test login with a typed id (no server account), then the given ones.
	public static string[] TestLogin(string id, params string[] then) =>
		new[] { "touch", "click TestLoginButton", "type TestIdInput " + id, "click TestIdOkButton" }.Concat(then).ToArray();

	// The example program as a process of its own, fed the lines; it must end by itself with a non-zero exit
	// code (killed, as the game ends itself); returns what it printed.
	public static string RunExample(params string[] lines)
	{
		string example = Path.Combine(Path.GetDirectoryName(typeof(Host).Assembly.Location), "Example.dll");
		ProcessStartInfo start = new ProcessStartInfo("dotnet", "\"" + example + "\" --server " + ServerUrl) { RedirectStandardInput = true, RedirectStandardOutput = true };
		using Process p = Process.Start(start);
		foreach (string line in lines)
			p.StandardInput.WriteLine(line);
		p.StandardInput.Flush();
		Assert.True(p.WaitForExit(60000));
		string output = p.StandardOutput.ReadToEnd();
		Assert.NotEqual(0, p.ExitCode);
		return output;
	}

	// A request to the game server stand-in as another client would send it.
	public static JsonElement Call(string path, object packet, string url = null)
	{
		string q = Uri.EscapeDataString(JsonSerializer.Serialize(packet));
		return JsonDocument.Parse(http.GetStringAsync((url ?? ServerUrl) + path + "?packet=" + q).Result).RootElement;
	}

	// Signs in a new account, creates a room of that mode and picks the team (null: stays on the team choice);
	// returns the nickname.
	public static string EnterRoom(string mode = "데스매치", string team = "Blue", Action beforeRoom = null)
	{
		string tag = Tag();
		string nick = SignIn("match." + tag + "@test", "m" + tag);
		beforeRoom?.Invoke();
		Run("click CreateRoomButton", "type RoomNameInput r" + tag, "set GameModeDropdown " + mode, "click MakeRoomButton", "wait 1");
		if (team != null)
			Run("click " + team + "TeamButton", "wait 1");
		return nick;
	}

	// The lines (others joining) are typed; the master starts the match.
	public static void Play(params string[] lines)
	{
		Run(lines);
		Assert.True(EngineHost.RunUntil(() => PhotonNetwork.room.GetGameState() == GameStateForMaster.Playing, 10));
		Run("wait 1");
	}

	// In a match: the HUD, a tank by its player's id, and a shot of one tank's bullet that touches another.
	public static UIGame Hud => GameManager.GetInstance().ui;
	public static Player Tank(int actor) => Find<Player>("Tank(Clone)_" + actor);
	public static void Shot(int shooter, int target, string bullet = "Bullet") =>
		Run("send Tank(Clone)_" + shooter + " Ani_Fire_Event", "send " + bullet + "(Clone) OnTriggerEnter Tank(Clone)_" + target);

	public static string Message => Find<UnityEngine.UI.Text>("MessageText")?.text;

	// The code's own connection-error message is up, and its OK quits the game.
	public static void ConnectionErrorExitsOnOk()
	{
		Xunit.Assert.Equal("연결 오류.", Message);
		Run("click OkButton");
		Xunit.Assert.True(EngineHost.QuitRequested);
	}

	public static string Screen => Host.Show();

	public static GameObject Find(string name) => Ui.Find(name);
	public static T Find<T>(string name) where T : Component => Ui.Find<T>(name);
}
