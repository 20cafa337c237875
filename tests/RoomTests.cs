/*
 * Checks the lobby side of rooms: connecting at start, creating rooms with their settings, listing
 * them, joining with or without a password, failed joins, the join timeout, quick play and
 * leaving. Other players and their rooms are faked through PhotonHost. Open writes the same custom
 * properties the game does, so the room list reads them like a real room. After a refused step the
 * message box is read through Message, then cleared with OK before the next step.
 */
using System;
using TanksMP;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public class RoomTests
{
	static string Message => TestGame.Message;
	static Room Room => PhotonNetwork.room;

	// A room another player opened with the listed properties the game sets.
	static Room Open(string name, string password = "@None", int mode = 0, byte max = 10)
	{
		// GameMode, MapNumber and PassWord are the properties listed for the lobby. "@None" marks
		// a room without password, and size and score hold one count per team.
		Hashtable props = new Hashtable { { "GameMode", mode }, { "MapNumber", 1 }, { "PassWord", password }, { "time", 600 }, { "GameState", 0 }, { "size", new int[2] }, { "score", new int[2] } };
		return PhotonHost.OpenRoom(PhotonHost.Client("owner." + name), name, props, new[] { "GameMode", "MapNumber", "PassWord" }, max);
	}

	/// <summary>
	/// Leaves through the in-room exit panel and waits for the Intro scene.
	/// </summary>
	static void Leave() => TestGame.Run("key Escape", "click ExitYesButton", "wait 1");

	[Fact]
	public void StartJoinsTheLobbyOrShowsTheConnectionErrorAndExits()
	{
		TestGame.Start();
		Assert.True(PhotonNetwork.connected);
		Assert.Null(TestGame.Find("LoadingWindow"));

		// The variable makes the fake Photon unreachable; it is cleared in finally so later starts
		// connect.
		Environment.SetEnvironmentVariable("GAME_PHOTON_UNREACHABLE", "1");
		try { TestGame.Start(); }
		finally { Environment.SetEnvironmentVariable("GAME_PHOTON_UNREACHABLE", null); }
		// A failed connect shows no loading window and does not quit until the error is
		// acknowledged.
		Assert.False(PhotonNetwork.connected);
		Assert.Null(TestGame.Find("LoadingWindow"));
		Assert.False(EngineHost.QuitRequested);
		TestGame.ConnectionErrorExitsOnOk();
	}

	[Fact]
	public void CreateRoomChecksTheNameThenOpensTheChosenRoomItsMapAndItsChat()
	{
		TestGame.SignIn();
		// An empty name, then a name with a bad word, are each refused with a message, and no room
		// is made.
		TestGame.Run("click CreateRoomButton", "type RoomNameInput ", "click MakeRoomButton");
		Assert.Equal("방 이름이 없습니다.", Message);
		TestGame.Run("click OkButton", "type RoomNameInput 우리 씨발방", "click MakeRoomButton");
		Assert.Equal("방 이름에 비속어가 들어있습니다.", Message);
		Assert.Null(Room);

		// The 20-minute choice gives 1200 seconds and the zombie mode is mode 1. One Next from map
		// 0 stores map number 2, so the room's number is the picker index plus one.
		TestGame.Run("click OkButton", "type RoomNameInput 내 방", "type RoomPasswordInput 1234", "set PlayTimeDropdown 20분",
			"set GameModeDropdown 좀비모드", "click MapNextButton", "click MakeRoomButton", "wait 1");
		Assert.Equal("내 방", Room.Name);
		Assert.True(PhotonNetwork.isMasterClient);
		Assert.Equal(1200, Room.GetTime());
		Assert.Equal(1, Room.GetMode());
		Assert.Equal(2, Room.GetMapNum());
		Assert.Equal("1234", Room.CustomProperties["PassWord"]);
		Assert.Equal(new int[2], Room.GetSize());
		// Mode 1 loads build scene 2, while mode 0 below loads scene 1.
		Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
		Assert.NotNull(GameManager.GetInstance());

		// Inside the room only its channel is heard: its line is in the chat text after leaving,
		// and the menu channel's line is not.
		PhotonHost.Chat("철수", "내 방", "방 인사");
		PhotonHost.Chat("영희", "Menu", "메뉴 인사");
		TestGame.Run("wait 0.5");
		Leave();
		string chat = TestGame.Find<UnityEngine.UI.Text>("MenuChatText").text;
		Assert.Contains("[철수] 방 인사", chat);
		Assert.DoesNotContain("메뉴 인사", chat);

		// The other time choice; no password is "@None".
		TestGame.Run("click CreateRoomButton", "type RoomNameInput 긴 방", "set PlayTimeDropdown 3시간", "click MakeRoomButton", "wait 1");
		// 3 hours is 3 × 60 × 60 = 10800 seconds.
		Assert.Equal(3 * 60 * 60, Room.GetTime());
		Assert.Equal("@None", Room.CustomProperties["PassWord"]);
		Assert.Equal(0, Room.GetMode());
		Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
	}

	[Fact]
	public void FindRoomListsEveryOpenRoomOrSaysThereIsNone()
	{
		TestGame.SignIn();
		TestGame.Run("click FindRoomButton");
		// The no-room text shows while the list is empty.
		Assert.NotNull(TestGame.Find("NoRoomText"));

		// Three rooms are set up: one at 2 of 10, a zombie room with a password at 1 of 4, and a
		// closed room that must not be listed.
		TestGame.Run("other 철수 방하나");
		Open("좀비방", "0000", 1, 4);
		Open("닫힌방").IsOpen = false;
		PhotonHost.Join(PhotonHost.Client("영희"), "방하나");
		TestGame.Run("wait 0.5");
		string screen = TestGame.Screen.Replace("\r", "");
		Assert.Contains("Room:방하나 [toggle off]\n        RoomName \"방하나\"\n        RoomMode \"데스매치\"\n        RoomMap \"도시\"\n        RoomCapacity \"2 / 10\"", screen);
		Assert.Contains("RoomName \"좀비방\"\n        RoomMode \"좀비모드\"\n        RoomMap \"도시\"\n        RoomCapacity \"1 / 4\"", screen);
		Assert.DoesNotContain("닫힌방", screen);
		Assert.Null(TestGame.Find("NoRoomText"));

		// Once every owner and member has left, the rooms vanish and the empty text returns.
		foreach (string nick in new[] { "철수", "영희", "owner.좀비방", "owner.닫힌방" })
			TestGame.Run("leave " + nick);
		Assert.DoesNotContain("Room:", TestGame.Screen);
		Assert.NotNull(TestGame.Find("NoRoomText"));
	}

	[Fact]
	public void EnterRoomWithOrWithoutPassword()
	{
		string nick = TestGame.SignIn();
		// Entering with nothing selected is refused. A password room opens the password panel, and
		// a wrong password keeps the player out.
		TestGame.Run("other 철수 방하나", "other 영희 비밀방 1234", "click FindRoomButton", "click EnterRoomButton");
		Assert.Equal("방을 선택하세요.", Message);
		TestGame.Run("click OkButton", "click Room:비밀방", "click EnterRoomButton");
		Assert.NotNull(TestGame.Find("PasswordPanel"));
		TestGame.Run("type PasswordInput 999", "click PasswordOkButton");
		Assert.Equal("패스워드가 틀립니다.", Message);
		Assert.Null(Room);
		TestGame.Run("click OkButton", "click EnterRoomButton", "type PasswordInput 1234", "click PasswordOkButton", "wait 1");
		Assert.Equal("비밀방", Room.Name);
		Assert.Equal(nick, PhotonNetwork.playerName);
		Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);

		Leave();
		// A room without password is joined directly, with no password panel.
		TestGame.Run("click FindRoomButton", "click Room:방하나", "click EnterRoomButton");
		Assert.Null(TestGame.Find("PasswordPanel"));
		TestGame.Run("wait 1");
		Assert.Equal("방하나", Room.Name);
		Assert.Equal(2, Room.PlayerCount);

		// The room's match runs as in a room of one's own: the team choice, the own tank, then the clock.
		TestGame.Run("click BlueTeamButton", "wait 1");
		Assert.NotNull(TestGame.Find("ScorePanel"));
		// The room's first player holds tank 1, so the joiner's own tank is 2.
		Assert.Same(TestGame.Tank(2), GameManager.GetInstance().localPlayer);
		TestGame.Play("join 민수 red");
		// Once the round runs, the clock has moved off 10:00.
		Assert.NotEqual("10:00", TestGame.Find<UnityEngine.UI.Text>("TimeText").text);
	}

	// The room fills, closes or vanishes between the list and the join; none leaves a pending timeout behind.
	[Fact]
	public void AFullClosedOrVanishedRoomGetsItsMessage()
	{
		TestGame.SignIn();
		// Each room fails at a different moment: one is full from the start, one is closed or
		// emptied after being picked, and one is filled by another player while the password is
		// typed.
		Open("꽉찬방", max: 1);
		Room closing = Open("닫힐방");
		Open("사라질방");
		Open("찰방", "77", max: 2);
		TestGame.Run("click FindRoomButton", "click Room:꽉찬방", "click EnterRoomButton");
		Assert.Equal("방이 득찼다.", Message);

		TestGame.Run("click OkButton", "click Room:닫힐방");
		closing.IsOpen = false;
		TestGame.Run("click EnterRoomButton");
		Assert.Equal("방이 닫혔다.", Message);

		TestGame.Run("click OkButton", "click Room:사라질방");
		PhotonHost.Leave(PhotonHost.Client("owner.사라질방"));
		TestGame.Run("click EnterRoomButton");
		Assert.Equal("방이 없다.", Message);

		TestGame.Run("click OkButton", "click Room:찰방", "click EnterRoomButton", "type PasswordInput 77");
		PhotonHost.Join(PhotonHost.Client("영희"), "찰방");
		TestGame.Run("click PasswordOkButton", "wait 1");
		Assert.Equal("방이 득찼다.", Message);
		// Waiting past the 10 s join timeout brings no late error, and the player stays connected
		// in the lobby.
		TestGame.Run("click OkButton", "wait 11");
		Assert.Null(Message);
		Assert.True(PhotonNetwork.connected);
		Assert.Null(TestGame.Find("LoadingWindow"));
		Assert.Null(Room);
	}

	[Fact]
	public void AJoinThatNeverAnswersTimesOutAfterTenSeconds()
	{
		TestGame.SignIn();
		TestGame.Run("other 영희 비밀방 1234", "click FindRoomButton", "click Room:비밀방", "click EnterRoomButton", "type PasswordInput 1234");
		// With joins unanswered, the loading window stays through 9 s and the error comes at 10 s.
		PhotonHost.Unanswered = true;
		TestGame.Run("click PasswordOkButton", "wait 9");
		Assert.Null(Message);
		Assert.NotNull(TestGame.Find("LoadingWindow"));
		TestGame.Run("wait 1");
		TestGame.ConnectionErrorExitsOnOk();
	}

	[Fact]
	public void QuickPlayJoinsAnOpenRoomWithoutPasswordElseMakesOne()
	{
		TestGame.SignIn();
		TestGame.Run("other 영희 비밀방 1234");
		Open("닫힌방").IsOpen = false;
		// The only rooms have a password or are closed, so quick play makes a new room. Its name
		// starts with "Room ", it has no password, and the player is master.
		TestGame.Run("click QuickPlayButton", "wait 1");
		Assert.StartsWith("Room ", Room.Name);
		Assert.True(PhotonNetwork.isMasterClient);
		Assert.Equal("@None", Room.CustomProperties["PassWord"]);
		Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);

		Leave();
		// With an open room without password on the list, quick play joins it instead.
		TestGame.Run("other 철수 방하나", "click QuickPlayButton", "wait 1");
		Assert.Equal("방하나", Room.Name);
	}

	[Fact]
	public void LeavingReturnsToIntroAndTheMenuChannel()
	{
		TestGame.SignIn();
		// Another player's join and leave happen in the room before the master leaves.
		TestGame.Run("click CreateRoomButton", "type RoomNameInput 나갈방", "click MakeRoomButton", "wait 1", "join 영희", "leave 영희");
		Assert.Equal(1, Room.PlayerCount);
		Leave();
		Assert.Equal("Intro", SceneManager.GetActiveScene().name);
		Assert.NotNull(TestGame.Find("MainPanel"));
		Assert.Null(TestGame.Find("LoadingWindow"));
		Assert.Null(Room);
		Assert.True(PhotonNetwork.connected);

		PhotonHost.Chat("철수", "Menu", "메뉴 인사");
		PhotonHost.Chat("철수", "나갈방", "방 인사");
		TestGame.Run("wait 0.5");
		string chat = TestGame.Find<UnityEngine.UI.Text>("MenuChatText").text;
		// The join and leave notices stay in the menu chat, and back in the menu only the Menu
		// channel is heard.
		Assert.Contains("영희 님이 접속했습니다.", chat);
		Assert.Contains("영희 님이 나갔습니다.", chat);
		Assert.Contains("[철수] 메뉴 인사", chat);
		Assert.DoesNotContain("방 인사", chat);

		// The connection then drops: the menu left behind in the room's scene shows no error of its own.
		EngineHost.Broadcast("OnConnectionFail", DisconnectCause.ExceptionOnConnect);
		// A connection failure after leaving must still end in the connection error that exits on
		// OK.
		TestGame.ConnectionErrorExitsOnOk();
	}
}
