/*
 * Checks the menu scene that TestGame.Start loads. The tests cover which panel each window shows,
 * the message-box queue, the music toggle, the map picker, and leaving by Escape or the exit
 * button.
 */
using TanksMP;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MenuTests
{
	[Fact]
	public void StartLoadsIntroWithTheManagersKept()
	{
		// The start object is gone once Intro loads, while the HttpMgr object survives the scene
		// change.
		TestGame.Start();
		Assert.Equal("Intro", SceneManager.GetActiveScene().name);
		Assert.Null(TestGame.Find("StartScript"));
		Assert.NotNull(TestGame.Find("HttpMgr"));
		Assert.Contains("IntroPanel\n    TouchText \"Touch to start\"", TestGame.Screen.Replace("\r", ""));
	}

	[Fact]
	public void EachWindowShowsOnlyItsPanel()
	{
		TestGame.Start();
		UIMain ui = UIMain.GetInstance();
		GameObject[] panels = { ui.IntroPanel, ui.login_panel, ui.mainPanel, ui.findRoomPanel, ui.createRoomPanel, ui.shopPanel, ui.settingPanel };
		// The login window waits for the version check.
		ui.ChangeWindow(Windows.Login);
		// Before the version check, asking for Login leaves the intro window up.
		Assert.True(ui.IntroPanel.activeSelf);
		Assert.Equal(Windows.Intro, ui.currWindow);
		// After the check, the loop relies on the Windows values 0 to 6 following the order of the
		// panels array.
		ui.hasVersionChecked = true;
		// The model is turned first so that the Main window's reset to 180 degrees can be seen.
		ui.characterObject.rotation = Quaternion.Euler(0, 30, 0);
		for (int w = 0; w < panels.Length; w++)
		{
			ui.ChangeWindow((Windows)w);
			for (int p = 0; p < panels.Length; p++)
				Assert.Equal(p == w, panels[p].activeSelf);
		}
		ui.ChangeWindow(Windows.Main);
		Assert.Equal(180f, ui.characterObject.eulerAngles.y, 3);
		Assert.Equal("Lv. 1", ui.LevelText.text);

		TestGame.Run("click SettingButton");
		Assert.True(ui.settingPanel.activeSelf);
		TestGame.Run("click SettingBackButton");
		Assert.True(ui.mainPanel.activeSelf);
	}

	[Fact]
	public void MessageBoxShowsQueuedMessagesThenRunsItsCallbackOnce()
	{
		TestGame.Start();
		int called = 0;
		dmMessageBoxManager.instance.AddMessage("하나", () => called++);
		dmMessageBoxManager.instance.AddMessage("둘");
		// Messages queue up: the second shows only after the first is dismissed.
		Assert.Contains("MessageText \"하나\"", TestGame.Screen);
		TestGame.Run("click OkButton");
		Assert.Contains("MessageText \"둘\"", TestGame.Screen);
		// The callback has not run after the first OK. It runs once when the box closes, and a
		// later message without a callback leaves the count at 1.
		Assert.Equal(0, called);
		TestGame.Run("click OkButton");
		Assert.Null(TestGame.Find("MessageBox"));
		Assert.Equal(1, called);
		dmMessageBoxManager.instance.AddMessage("셋");
		TestGame.Run("click OkButton");
		Assert.Equal(1, called);
	}

	[Fact]
	public void MusicFollowsTheToggle()
	{
		TestGame.Start();
		UIMain.GetInstance().ChangeWindow(Windows.Setting);
		AudioSource music = AudioManager.GetInstance().musicSource;
		TestGame.Run("click MusicToggle");
		Assert.False(music.enabled);
		Assert.False(music.isPlaying);
		TestGame.Run("click MusicToggle");
		Assert.True(music.enabled);
		Assert.True(music.isPlaying);
		Assert.Equal("MenuMusic", music.clip.name);
	}

	[Fact]
	public void MapChoiceWrapsAroundBothEnds()
	{
		TestGame.Start();
		UIMain ui = UIMain.GetInstance();
		ui.ChangeWindow(Windows.CreateRoom);
		// Previous from map 0 wraps to the last map, index 1, and Next wraps back to 0.
		TestGame.Run("click MapPrevButton");
		Assert.Equal(1, ui.selectedMapNumber);
		Assert.Contains("MapNameText \"사막\"", TestGame.Screen);
		TestGame.Run("click MapNextButton");
		Assert.Equal(0, ui.selectedMapNumber);
		Assert.Contains("MapNameText \"도시\"", TestGame.Screen);
		Assert.Same(ui.mapDatas[0].mapSprite, ui.mapImage.sprite);
	}

	[Fact]
	public void EscapeInTheMenuDisconnectsAndQuits()
	{
		TestGame.Start();
		Assert.True(PhotonNetwork.connected);
		// Escape in the menu both requests quit and disconnects Photon.
		TestGame.Run("key Escape");
		Assert.True(EngineHost.QuitRequested);
		Assert.False(PhotonNetwork.connected);
	}

	[Fact]
	public void RateOpensTheStorePageAndExitEndsTheProcess()
	{
		// The example run prints the store link built from the app identifier and echoes the exit
		// click.
		string output = TestGame.RunExample(TestGame.TestLogin("exit.tester", "click RateButton", "click ExitButton"));
		Assert.Contains("OpenURL: http://play.google.com/store/apps/details?id=" + Application.identifier, output);
		Assert.Contains("> click ExitButton", output);
	}
}
