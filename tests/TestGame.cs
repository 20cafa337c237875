using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// Starts the program as a fresh process would, on simulated time, with its own preferences folder and the
// game server stand-in in-process; then lines are typed as at the example's prompt.
public static class TestGame
{
	static GameServer.Server server;
	public static string ServerUrl => (server ??= GameServer.Server.Start(0, TanksMP.NetworkManagerCustom.appVersion, null)).Url;

	public static void Start(string serverUrl = null)
	{
		ResetStatics(typeof(TanksMP.UIMain).Assembly);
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

	// A fresh start signed in through Google and the game server (a new account picks a nickname), so the
	// login is current; returns the nickname.
	public static string SignIn(string account = null, string nick = null)
	{
		string tag = Guid.NewGuid().ToString("N").Substring(0, 8);
		GooglePlayConnection.DeviceAccount = account ?? "player." + tag + "@test";
		Start();
		Run("touch", "click GoogleButton");
		if (Find("NicknamePanel") != null)
			Run("type NicknameInput " + (nick ?? "n" + tag), "click NicknameOkButton");
		Xunit.Assert.True(EngineHost.RunUntil(() => TanksMP.UIMain.GetInstance().mainPanel.activeSelf && dmAccountDataManager.instance.loginOrder != 0));
		return dmAccountDataManager.instance.nickname;
	}

	public static string Message => Find<UnityEngine.UI.Text>("MessageText")?.text;

	public static string Screen => Host.Show();

	public static GameObject Find(string name) => Ui.Find(name);
	public static T Find<T>(string name) where T : Component => Ui.Find<T>(name);
}
