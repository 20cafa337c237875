/*
 * Runs debug-console commands as "cmd Name args" lines and checks what each one changes in the
 * account, chat, room, player, camera and UI. Menu commands and match commands are separate sets:
 * a command of one set is unknown in the other, and the menu set works again after leaving the
 * room. Host.Apply runs a line without advancing frames and returns a result string, while
 * TestGame.Run also lets time pass, which the animations, timers and network events need. The same
 * file checks the menu buttons' shake-then-act behaviour, the tab and toggle images, timed
 * effects, the camera's follow and death mask, and the tank products' selection.
 */
using System;
using System.Linq;
using TanksMP;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The two debug consoles run from typed lines, the options, the menu's shaking buttons and toggle images,
// the effects and the tank products.
public class ConsoleTests
{
	// Signs in a new account, creates a room of that mode and stays on the team choice.
	static void Enter(string mode = "데스매치") => TestGame.EnterRoom(mode, null);

	/// <summary>
	/// Joins the blue team, waits a second, then has "Bob" join red, so the match has an opponent;
	/// the kill feed test uses both names.
	/// </summary>
	static void Play()
	{
		TestGame.Run("click BlueTeamButton", "wait 1");
		TestGame.Play("join Bob red");
	}

	static Player Me => GameManager.GetInstance().localPlayer;

	// A line run without frames; returns the last log line.
	static string Logged(string line)
	{
		// Reads the command's answer from the log, because Host.Apply's own return value here is
		// not the command's output.
		Host.Apply(line);
		return EngineHost.Log.Last();
	}

	[Fact]
	public void MenuCommandsChangeTheAccountChatAndCountersAndLogOut()
	{
		TestGame.SignIn();
		dmAccountDataManager a = dmAccountDataManager.instance;
		int order = a.loginOrder;
		string json = "{\"curr_char\":2,\"curr_rifle\":1,\"curr_pistol\":0,\"curr_sniper\":1}";
		// The chat line keeps its double space, so the text after the command name is passed on as
		// typed.
		TestGame.Run("cmd SetNickname Neo", "cmd TestLoadFromJson " + json, "cmd GiveMoney", "cmd AddPhotonChatLine hello  big world", "cmd SubscribeChatChannel Extra",
			"cmd SetFPSCounterEnable true", "other Ann r1");
		Assert.Equal("Neo", a.nickname);
		Assert.Equal(new[] { 2, 1, 0, 1 }, a.currentSelected);
		Assert.Equal(json, Logged("cmd TestSaveToJson"));
		// GiveMoney sets both coin and cash to 10000000; the coin text shows it with thousands
		// separators.
		Assert.Equal("10,000,000", dmShopScript.instance.CoinText.text);
		Assert.Equal(10000000, (int)a.cash);
		Assert.EndsWith("hello  big world", UIMain.GetInstance().menuChatText.text);
		PhotonHost.Chat("Ann", "Extra", "hi");
		TestGame.Run("wait 0.5");
		Assert.EndsWith("\n[Ann] hi", UIMain.GetInstance().menuChatText.text);
		Assert.True(NetworkManagerCustom.GetInstance().fpsCounter.enabled);
		// These counts include the room and player added by the "other Ann r1" line.
		Assert.Equal("1", Logged("cmd GetRoomCount"));
		Assert.Equal("2", Logged("cmd GetPlayerCountInLobby"));
		Assert.Contains(dmShopScript.instance.SaveShopStateToJson(), Logged("cmd SaveShopStateToJson"));

		TestGame.Run("cmd PerformLogout");
		// The logout ends this login_order, so concheck answers 3.
		Assert.Equal(3, TestGame.Call("concheck", new { user_id = (string)a.id, user_pw = (string)a.pw, login_order = order }).GetProperty("result").GetInt32());
	}

	[Fact]
	public void UnknownCommandsBadArgumentsAndCounterModesNotThreeLettersLongAreReported()
	{
		TestGame.Start();
		var counter = NetworkManagerCustom.GetInstance().fpsCounter;
		// An unknown command is not run: Apply returns "command not run: ..." and the log gets
		// "Unknown command".
		Assert.Equal("command not run: Nope 1", Host.Apply("cmd Nope 1"));
		Assert.Equal("Unknown command: Nope", EngineHost.Log.Last());
		// When an argument can't be parsed as the parameter's type, the command is not run, so
		// coin stays 0.
		Assert.StartsWith("Bad argument 'abc' for val (Int32)", Logged("cmd SetCoin abc"));
		Assert.Equal(0, (int)dmAccountDataManager.instance.coin);

		// One letter per counter, in the order fps, memory, device info: "t" turns a counter on,
		// and "F" shows that any other letter turns it off.
		TestGame.Run("cmd SetFPSCounterMode FtF");
		Assert.Equal(new[] { false, true, false }, new[] { counter.fpsCounter.Enabled, counter.memoryCounter.Enabled, counter.deviceInfoCounter.Enabled });
		foreach (string mode in new[] { "tt", "tttt" })
		{
			// Two or four letters are refused with the format message and the counters stay as
			// they were.
			Assert.Equal("규격이 맞지않다. (ex> 3글자 tff)", Logged("cmd SetFPSCounterMode " + mode));
			Assert.False(counter.fpsCounter.Enabled);
		}
	}

	[Fact]
	public void MatchCommandsActOnTheTankRoomAndMatchAndLeaveWithTheMenuConsoleBack()
	{
		Enter();
		Play();
		Player me = Me;
		// A match runs at 60 frames and keeps the screen awake; the menu uses 30 and the system
		// setting.
		Assert.Equal(60, Application.targetFrameRate);
		Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
		TestGame.Run("cmd ChangeMovingSpeed 12.5", "cmd ChangeAttackRange 9", "cmd ChangeFramerate 45", "cmd SetKill 6", "cmd SetRoomIsOpen false", "cmd SwitchRoomIsOpen",
			"cmd ChangeLOD 2", "cmd EnableCharacterDebugPanel true", "cmd ChangeEnergyBarColor #FF0000", "cmd ChangeWorldShader 1", "cmd EnableSeeThrough false",
			"cmd tp", "cmd MinimapEnable false", "cmd FPSCounterEnable true", "cmd AddKillText 1001 2001");
		Assert.Equal(12.5f, (float)me.moveSpeed);
		Assert.Equal(9f, (float)me.attackRange);
		Assert.Equal(45, Application.targetFrameRate);
		Assert.Equal(6, me.GetView().GetKill());
		// SetRoomIsOpen false and then SwitchRoomIsOpen leave the room open again.
		Assert.True(PhotonNetwork.room.IsOpen);
		Assert.All(Resources.FindObjectsOfTypeAll<LODSwitcher>(), l => Assert.Equal(2, l.FixedLODLevel));
		Assert.NotNull(TestGame.Find("DebugLabel"));
		Assert.Equal(Color.red, me.healthSlider.GetComponent<EnergyBarToolkit.FilledRendererUGUI>().spriteBarColor);
		// With see-through off, every character renderer's see-through colour is fully transparent
		// white.
		Assert.All(me.characterRenderers, r => Assert.Equal(new Color(1, 1, 1, 0), r.material.GetColor("_SeeThroughColor")));
		// "tp" with no argument moves the player to (37, 0, 37); "tp 3" below reaches the same
		// point.
		Assert.Equal(new Vector3(37, 0, 37), me.transform.position);
		Assert.Null(TestGame.Find("MinimapImage"));
		Assert.Equal("50.0 FPS", TestGame.Find<Text>("FpsText").text);
		// The kill text shows the local player's name in blue and Bob's in red.
		Assert.Equal("<color=blue>" + me.GetView().GetName() + "</color>  =>  <color=red>Bob</color>", TestGame.Find<Text>("KillFeedText").text);
		// The player-count event recolours the bars.
		TestGame.Run("cmd raiseEventTest PlayerEnterOrExitEvent");
		// After the event, the bar goes back to the blue team's colour, undoing the red set above.
		Assert.Equal(dmHexColors.GetColor(dmColor.blue), me.healthSlider.GetComponent<EnergyBarToolkit.FilledRendererUGUI>().spriteBarColor);
		Assert.StartsWith("Bad argument 'Bogus'", Logged("cmd raiseEventTest Bogus"));
		Assert.StartsWith("Bad argument 'red'", Logged("cmd ChangeEnergyBarColor red"));
		// SetCoin belongs to the menu console, so in a match it is unknown until QuitRoom brings
		// the menu console back.
		Assert.Equal("Unknown command: SetCoin", Logged("cmd SetCoin 5"));

		int kills = me.GetView().GetKill();
		// Respawn does not change the kill count; the respawn panel is gone after five seconds and
		// the player is moved off the teleport point.
		TestGame.Run("cmd SetMaxPlayer 4", "cmd Respawn");
		Assert.Equal(kills, me.GetView().GetKill());
		Assert.Equal(4, PhotonNetwork.room.MaxPlayers);
		Assert.NotNull(TestGame.Find("RespawnPanel"));
		TestGame.Run("wait 5");
		Assert.Null(TestGame.Find("RespawnPanel"));
		Assert.NotEqual(new Vector3(37, 0, 37), me.transform.position);
		TestGame.Run("cmd tp 3");
		Assert.Equal(new Vector3(37, 0, 37), me.transform.position);

		TestGame.Run("cmd QuitRoom", "wait 2");
		Assert.NotNull(TestGame.Find("MainPanel"));
		Assert.Null(PhotonNetwork.room);
		TestGame.Run("cmd SetCoin 5");
		Assert.Equal(5, (int)dmAccountDataManager.instance.coin);
	}

	[Fact]
	public void ZombieCommandsTurnThePlayerAndSetFactions()
	{
		Enter("좀비모드");
		Play();
		// Once turned, the player is a zombie and GetTeam reports 1; resetting the round turns the
		// player back.
		TestGame.Run("cmd ChangeToZombie true", "wait 1");
		Assert.True(Me.GetView().GetIsZombie());
		Assert.Equal("1", Logged("cmd GetTeam"));
		TestGame.Run("cmd ResetZombieModeRound", "wait 1");
		Assert.False(Me.GetView().GetIsZombie());
		// These three need no frames, so Apply alone is enough before reading them back.
		Host.Apply("cmd SetMapFaction 1");
		Host.Apply("cmd SetPlayerFaction 1");
		Host.Apply("cmd SetMinimapRange 15");
		Assert.Equal("1", Logged("cmd GetMapFaction"));
		Assert.Equal("1", Logged("cmd GetPlayerFaction"));
		Assert.Equal(15f, dmMinimapScript.instance.mySightRange);
	}

	[Fact]
	public void TheMenuKeyTogglesTheConsoleAndTheMenuRunsAt30FramesWithTheSystemSleep()
	{
		TestGame.Start();
		Assert.Equal(30, Application.targetFrameRate);
		Assert.Equal(SleepTimeout.SystemSetting, Screen.sleepTimeout);
		// Each Menu key press flips the console's visibility.
		TestGame.Run("key Menu");
		Assert.True(Opencoding.Console.DebugConsole.Instance.IsVisible);
		TestGame.Run("key Menu");
		Assert.False(Opencoding.Console.DebugConsole.Instance.IsVisible);
	}

	[Fact]
	public void EscapeInTheMainMenuEndsTheProcess()
	{
		// Escape ends the process, so the output shows the echoed "key Escape" line but never
		// reaches "show".
		string output = TestGame.RunExample(TestGame.TestLogin("escape.tester", "key Escape", "show"));
		Assert.Contains("> key Escape", output);
		Assert.DoesNotContain("> show", output);
	}

	[Fact]
	public void MenuButtonsShakeBlockingTheOthersThenAct()
	{
		TestGame.SignIn();
		Transform shop = TestGame.Find("ShopButton").transform;
		// Two clicks in the same frame: the shop's shake starts first and blocks every main
		// button, so the settings click does nothing.
		Host.Apply("click ShopButton");
		Host.Apply("click SettingButton");
		EngineHost.Run(0.1f);
		Assert.NotEqual(Vector3.one, shop.localScale);
		Assert.All(TestGame.Find("MainPanel").GetComponentsInChildren<MyButtonScript>(), b => Assert.False(b.isClickable));
		Assert.True(UIMain.GetInstance().mainPanel.activeSelf);
		// After the shake ends, the scale is back to one, only the shop is open and all buttons
		// take clicks again.
		EngineHost.Run(0.3f);
		Assert.Equal(Vector3.one, shop.localScale);
		Assert.True(UIMain.GetInstance().shopPanel.activeSelf);
		Assert.False(UIMain.GetInstance().settingPanel.activeSelf);
		Assert.All(UIMain.GetInstance().GetComponentsInChildren<MyButtonScript>(true), b => Assert.True(b.isClickable));
	}

	[Fact]
	public void ShopTabsTakeTheSelectedSpriteAndTheMusicIconFades()
	{
		TestGame.SignIn();
		TestGame.Run("click ShopButton", "click RifleTab");
		Image character = TestGame.Find<Image>("CharacterTab"), rifle = TestGame.Find<Image>("RifleTab");
		// The chosen tab shows its selectedSprite as its override sprite, and the other tabs have
		// none.
		Assert.Same(rifle.GetComponentInChildren<dmShopToggleMain>().selectedSprite, rifle.overrideSprite);
		Assert.Null(character.overrideSprite);
		TestGame.Run("click ShopExitButton", "click SettingButton", "click MusicToggle");
		// Turning music off fades its icon to half alpha; turning it back on restores full alpha.
		Assert.Equal(0.5f, TestGame.Find<CanvasGroup>("MusicIcon").alpha);
		TestGame.Run("click MusicToggle");
		Assert.Equal(1f, TestGame.Find<CanvasGroup>("MusicIcon").alpha);
	}

	[Fact]
	public void EffectsCycleFlickerExpireAndTheCameraToursFollowsShakesAndMasks()
	{
		TestGame.Start();
		// The dots of the start's loading window stop once it is hidden; shown again, they go on.
		EngineHost.Run(0.6f);
		// Shown again after 0.6 s, the text is one of three dot states and moves to the next every
		// 0.5 s, for example from the third state back to the first.
		UIMain.GetInstance().loadingWindow.SetActive(true);
		EngineHost.Run(0.1f);
		Text loading = TestGame.Find<Text>("LoadingText");
		string[] dots = { "Loading<color=lightblue>.</color>..", "Loading.<color=lightblue>.</color>.", "Loading..<color=lightblue>.</color>" };
		int first = Array.IndexOf(dots, loading.text);
		Assert.True(first >= 0);
		EngineHost.Run(0.5f);
		Assert.Equal(dots[(first + 1) % 3], loading.text);

		Enter();
		Transform cam = Camera.main.transform;
		Light light = TestGame.Find<Light>("Flare");
		bool lit = light.enabled;
		// The flare's light flips within 0.06 s while the camera sits at CameraSpot0; after five
		// seconds the flare is gone and the camera is at CameraSpot1.
		EngineHost.Run(0.06f);
		Assert.NotEqual(lit, light.enabled);
		Assert.True(TestGame.Find<XffectComponent>("Flare").IsActive);
		Assert.Equal(TestGame.Find("CameraSpot0").transform.position, cam.position);
		TestGame.Run("wait 5");
		Assert.Null(TestGame.Find("Flare"));
		Assert.Equal(TestGame.Find("CameraSpot1").transform.position, cam.position);

		Play();
		Transform turret = Me.turret;
		// In play, the camera stays 10 units behind the turret along its own forward, and the name
		// label faces the same way.
		Assert.True(Vector3.Distance(turret.position - cam.forward * 10, cam.position) < 0.001f);
		Assert.True(Vector3.Distance(cam.forward, Me.label.transform.parent.forward) < 0.001f);
		// The fire event shakes the camera away from that follow point.
		Host.Apply("send Tank(Clone)_1 Ani_Fire_Event");
		EngineHost.Run(0.04f);
		Assert.True(Vector3.Distance(turret.position - cam.forward * 10, cam.position) > 0.001f);
		// With health 1 the shot kills the player; while dead, the camera leaves layer 9 out of
		// its mask, and six seconds later it draws all layers again (-1).
		TestGame.Run("cmd SetHealth 1");
		TestGame.Shot(2, 1);
		Assert.Equal(~(1 << 9), Camera.main.cullingMask);
		TestGame.Run("wait 6");
		Assert.Equal(-1, Camera.main.cullingMask);
	}

	[Fact]
	public void AFreeProductHidesItsBuyButtonAndSelectingOneDeselectsTheOthersAndIsStoredEncrypted()
	{
		TestGame.SignIn();
		TestGame.Run("click ShopButton");
		// Products 0 and 1 are free and have no buy button; product 2 still has one.
		Assert.Null(TestGame.Find("BuyTank0"));
		Assert.Null(TestGame.Find("BuyTank1"));
		Assert.NotNull(TestGame.Find("BuyTank2"));

		TestGame.Run("click SelectTank0", "click SelectTank1");
		Assert.NotNull(TestGame.Find("SelectedTank1"));
		Assert.Null(TestGame.Find("SelectedTank0"));
		// The active tank is kept encrypted: the stored string is not "1" but decrypts to "1".
		string stored = PlayerPrefs.GetString("TM_activeTank");
		Assert.NotEqual("1", stored);
		Assert.Equal("1", Encryptor.Decrypt(stored));

		// A product still for sale (nothing here buys it) cannot be selected.
		TestGame.Run("click SelectTank2");
		Assert.Equal(stored, PlayerPrefs.GetString("TM_activeTank"));
		Assert.NotNull(TestGame.Find("SelectedTank1"));
	}
}
