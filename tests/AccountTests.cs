/*
 * Drives the game through TestGame's scripted lines ("touch", "click X", "type X Y", "wait N",
 * "pause", "quit") and checks the screen, messages, log and the dmAccountDataManager singleton.
 * The helpers also call server endpoints directly with anonymous-object packets, either to set up
 * an account or to ask whether a login is still current. They send the same id-derived password
 * the game sends, so an account a test makes is the one the device's sign-in finds. Each test
 * begins with TestGame.Start, sometimes against its own GameServer.Server. In these tests concheck
 * answers 0 for a current login_order and 3 after logout, pause or quit.
 */
using System.Text.Json;
using TanksMP;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Version check, sign-in and the database login, test login, nickname and sign-up, logout, the
// connection check, pause and quit.
public class AccountTests
{
	/// <summary>
	/// A null url sends the packet to the default test server; tests that start their own server
	/// pass its Url instead.
	/// </summary>
	static JsonElement Call(string path, object packet, string url = null) => TestGame.Call(path, packet, url);
	/// <summary>
	/// Reads only the integer "result" field, which is what concheck answers with.
	/// </summary>
	static int Result(string path, object packet) => Call(path, packet).GetProperty("result").GetInt32();
	/// <summary>
	/// The kind prefix ("g", "fb", "x") is joined by a dot to TestGame.Tag.
	/// </summary>
	static string NewId(string kind) => kind + "." + TestGame.Tag();
	static string NewNick() => "닉" + TestGame.Tag();
	/// <summary>
	/// Derives the password from the id with key 10; the test login stores this same value in
	/// Account.pw.
	/// </summary>
	static string Pw(string id) => dmEncrypt.Encrypt(id, 10);
	static dmAccountDataManager Account => dmAccountDataManager.instance;
	static string Message => TestGame.Message;

	// The account as this device's sign-in makes it; returns its login_order.
	static int SignUp(string id, string nick) => Call("signup", new { user_id = id, user_pw = Pw(id), nickname = nick }).GetProperty("login_order").GetInt32();

	/// <summary>
	/// The device account must be set before the click so that the Google sign-in picks up this id.
	/// </summary>
	static void Google(string account)
	{
		GooglePlayConnection.DeviceAccount = account;
		TestGame.Run("touch", "click GoogleButton");
	}

	/// <summary>
	/// The concheck packet: it asks whether this login_order is still the account's current one.
	/// </summary>
	object Current(string id, int order) => new { user_id = id, user_pw = Pw(id), login_order = order };

	[Fact]
	public void FirstTouchChecksTheVersion()
	{
		TestGame.Start();
		TestGame.Run("touch");
		Assert.NotNull(TestGame.Find("LoginPanel"));
		Assert.Contains("VersionText \"Ver. " + NetworkManagerCustom.appVersion + "\"", TestGame.Screen);

		// The server reports version "0.1", not the app's version, so the first touch shows the
		// update message, and OK opens the store page instead of the login panel.
		GameServer.Server other = GameServer.Server.Start(0, "0.1", null);
		TestGame.Start(other.Url);
		TestGame.Run("touch");
		Assert.Equal("업데이트가 필요합니다.", Message);
		TestGame.Run("click OkButton");
		Assert.Equal("http://play.google.com/store/apps/details?id=" + Application.identifier, EngineHost.LastOpenedUrl);
		Assert.Null(TestGame.Find("LoginPanel"));

		// Once the server is stopped, the same touch ends in the connection error box.
		other.Stop();
		TestGame.Start(other.Url);
		TestGame.Run("touch");
		TestGame.ConnectionErrorExitsOnOk();
	}

	[Fact]
	public void SignInOpensTheKnownAccountOrTheNicknamePanel()
	{
		TestGame.Start();
		string fb = NewId("fb"), nick = NewNick();
		// The returned login_order is needed by coincashsave below.
		int order = SignUp(fb, nick);
		Call("resultsave", new { user_id = fb, user_pw = Pw(fb), record = 5, coin = 700, assi = 3, death = 2, kill = 9, exp = 250, curr_char = 2, curr_rifle = 0, curr_pistol = 1, curr_sniper = 2 });
		Call("coincashsave", new { user_id = fb, user_pw = Pw(fb), coin = 700, cash = 40, login_order = order });
		Facebook.FacebookLogin.DeviceAccount = fb;
		TestGame.Run("touch", "click FacebookButton");
		Assert.Contains("NicknameText \"" + nick + "\"", TestGame.Screen);
		// Exp 250 shows as Lv. 3, which agrees with the 100 exp per level in
		// LevelFollowsExpAndMovesTheShopSlider: 250 / 100 = 2 full levels, plus 1.
		Assert.Contains("LevelText \"Lv. 3\"", TestGame.Screen);
		// Compares, in order, coin, cash, record, kill, death and assist against the two saves
		// above.
		Assert.Equal(new[] { 700, 40, 5, 9, 2, 3 }, new[] { Account.coin, Account.cash, Account.totalrecord, Account.totalkill, Account.totaldeath, Account.totalassi });
		// curr_char 2 and curr_sniper 2 are why the sniper character and the second sniper weapon
		// are shown.
		Assert.Equal(new[] { 2, 0, 1, 2 }, Account.currentSelected);
		Assert.NotNull(TestGame.Find("Character_Sniper"));
		Assert.NotNull(TestGame.Find("SniperWeapon2"));
		Assert.Equal("Facebook", PlayerPrefs.GetString("LastLoginMethod"));

		TestGame.Start();
		// An id the server has never seen leads to the nickname panel and not to the main window.
		Google(NewId("g"));
		Assert.NotNull(TestGame.Find("NicknamePanel"));
		Assert.Null(TestGame.Find("MainPanel"));
		Assert.Equal("Google", PlayerPrefs.GetString("LastLoginMethod"));
	}

	[Fact]
	public void WrongPasswordIsOnlyLoggedAndALostServerEndsTheGame()
	{
		GameServer.Server own = GameServer.Server.Start(0, NetworkManagerCustom.appVersion, null);
		TestGame.Start(own.Url);
		string id = NewId("g");
		// Signing up with a password other than Pw(id) makes the device's login fail; the game
		// only logs it and stays on the login panel.
		Call("signup", new { user_id = id, user_pw = "another device", nickname = NewNick() }, own.Url);
		Google(id);
		Assert.Contains("Http_Login - 비밀번호가 다르다", EngineHost.Log);
		Assert.NotNull(TestGame.Find("LoginPanel"));
		Assert.Null(TestGame.Find("MainPanel"));
		Assert.Null(TestGame.Find("NicknamePanel"));

		// With the server gone, the next sign-in click ends in the connection error box.
		own.Stop();
		Facebook.FacebookLogin.DeviceAccount = NewId("fb");
		TestGame.Run("click FacebookButton");
		TestGame.ConnectionErrorExitsOnOk();
	}

	[Fact]
	public void TestLoginOpensTheMainWindowWithTheTypedId()
	{
		TestGame.Start();
		TestGame.Run(TestGame.TestLogin("tester.one"));
		Assert.NotNull(TestGame.Find("MainPanel"));
		Assert.Equal("tester.one", Account.id);
		Assert.Equal(Pw("tester.one"), Account.pw);
		Assert.Equal(LoginState.LoginByGoogle, Account.loginState);
	}

	[Fact]
	public void NicknameIsCheckedThenSignsUpAndTheNextLoginFindsIt()
	{
		TestGame.Start();
		string id = NewId("g"), taken = NewNick(), nick = NewNick();
		SignUp(NewId("x"), taken);
		Google(id);
		// Four refused inputs in turn: empty, two letters (three are needed), a filtered word and
		// the nickname taken above; OK closes each box before the next try.
		foreach ((string name, string message) in new[] { ("", "닉네임을 입력하세요."), ("ab", "3글자 이상 입력하세요."), ("착한FuCk", "닉네임이 비속어를 포함합니다."), (taken, "이미 닉네임이 존재합니다.") })
		{
			TestGame.Run("type NicknameInput " + name, "click NicknameOkButton");
			Assert.Equal(message, Message);
			TestGame.Run("click OkButton");
		}
		// Taken between the check and the sign-up: refused, back to the nickname panel.
		UIMain.GetInstance().SetNickName(taken);
		TestGame.Run("wait 0.5");
		Assert.Equal("이미 닉네임이 존재합니다.", Message);
		Assert.NotNull(TestGame.Find("NicknamePanel"));
		TestGame.Run("click OkButton", "type NicknameInput " + nick, "click NicknameOkButton");
		Assert.Null(TestGame.Find("NicknamePanel"));
		Assert.Contains("NicknameText \"" + nick + "\"", TestGame.Screen);
		// The new login_order is current, so concheck answers 0.
		Assert.Equal(0, Result("concheck", Current(id, Account.loginOrder)));

		TestGame.Start();
		Google(id);
		Assert.Contains("NicknameText \"" + nick + "\"", TestGame.Screen);
	}

	[Fact]
	public void LoginReconnectsByItselfUntilTheLogout()
	{
		TestGame.Start();
		string id = NewId("g");
		SignUp(id, NewNick());
		GooglePlayConnection.DeviceAccount = id;
		// With a remembered Google login, the first touch signs in by itself, with no button
		// click.
		PlayerPrefs.SetString("LastLoginMethod", "Google");
		TestGame.Run("touch");
		Assert.NotNull(TestGame.Find("MainPanel"));
		Assert.True(dmPhotonChat.instance.chatClient.CanChat);
		int order = Account.loginOrder;

		TestGame.Run("click LogoutButton");
		Assert.NotNull(TestGame.Find("IntroPanel"));
		Assert.Equal(GPConnectionState.STATE_DISCONNECTED, GooglePlayConnection.State);
		Assert.False(dmPhotonChat.instance.chatClient.CanChat);
		Assert.Equal(LoginState.Logout, Account.loginState);
		Assert.Equal("", Account.id + Account.pw + Account.nickname);
		// The login_order from before the logout is no longer current, so concheck answers 3.
		Assert.Equal(3, Result("concheck", Current(id, order)));
		// After the logout, touching shows the login panel again instead of signing in by itself.
		TestGame.Run("touch");
		Assert.NotNull(TestGame.Find("LoginPanel"));
		Assert.Null(TestGame.Find("MainPanel"));
	}

	[Fact]
	public void RoomActionsGoOnOnlyWhileTheLoginIsCurrent()
	{
		TestGame.Start();
		string id = NewId("g");
		SignUp(id, NewNick());
		Google(id);
		TestGame.Run("click CreateRoomButton", "click MakeRoomButton");
		Assert.True(EngineHost.RunUntil(() => PhotonNetwork.room != null, 5));

		TestGame.Start();
		Google(id);
		// A direct login from outside the game makes the game's own login_order stale, so the next
		// room action is refused with the duplicate-login message, and OK quits.
		Call("login", new { user_id = id, user_pw = Pw(id) });
		TestGame.Run("click QuickPlayButton");
		Assert.Equal("중복 로그인되어 종료합니다.", Message);
		Assert.Null(PhotonNetwork.room);
		TestGame.Run("click OkButton");
		Assert.True(EngineHost.QuitRequested);
	}

	[Fact]
	public void PauseOrQuitSavesTheSelectionsAndLogsOut()
	{
		// Pause and quit must each save the selection and end the login, so both run the same
		// steps.
		foreach (string line in new[] { "pause", "quit" })
		{
			TestGame.Start();
			string id = NewId("g");
			SignUp(id, NewNick());
			Google(id);
			// SetAllLock false unlocks every item, so the second pistol can be chosen without
			// buying it.
			TestGame.Run("click ShopButton", "cmd SetAllLock false", "click PistolTab", "click Item2_2");
			int order = Account.loginOrder;
			TestGame.Run(line);
			Assert.Equal(3, Result("concheck", Current(id, order)));
			// The saved selection comes back in the login's curr_selected JSON string.
			Assert.Contains("\"curr_pistol\":2", Call("login", new { user_id = id, user_pw = Pw(id) }).GetProperty("curr_selected").GetString());
		}
	}

	[Fact]
	public void LevelFollowsExpAndMovesTheShopSlider()
	{
		TestGame.Start();
		TestGame.Run(TestGame.TestLogin("level.tester", "click ShopButton"));
		// At 100 exp per level: exp 99 is level 1 with the slider at 99 / 100 = 0.99, and SetLevel
		// 2 sets exp to 100, level 2, slider 0.
		foreach ((string line, int exp, string level, float slider) in new[] { ("cmd SetExp 99", 99, "1", 0.99f), ("cmd SetLevel 2", 100, "2", 0f) })
		{
			TestGame.Run(line);
			Assert.Equal(exp, Account.exp);
			Assert.Equal(level, TestGame.Find<Text>("ShopLevelText").text);
			// Compared to three decimal places, because the slider value is a float.
			Assert.Equal(slider, TestGame.Find<Slider>("LevelSlider").value, 3);
		}
		TestGame.Run("click ShopExitButton");
		Assert.Equal("Lv. 2", TestGame.Find<Text>("LevelText").text);
	}
}
