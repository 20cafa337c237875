/*
 * Drives whole deathmatch rounds through the TestGame helpers. Each test enters a fresh room as
 * master and adds scripted players with join commands. It then steps the engine clock with wait
 * commands and checks the HUD texts, the tanks and the Photon room properties. Play starts the
 * round after the joins, Shot(a, b) has tank a hit tank b, and cmd lines set health, time or score
 * directly so no test has to play out ten minutes. Enter must run before any check on names, since
 * it fills Nick.
 */
using System;
using System.Linq;
using TanksMP;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static TestGame;

// The match, run from a room the program creates itself; other players come in with `join NICK TEAM`.
public class MatchTests
{
	/// <summary>
	/// Set by every Enter call, because each test signs in a new account with its own name.
	/// </summary>
	static string Nick;

	// Signs in a new account, creates a room and picks the team (null: stays on the team choice).
	static void Enter(string team = "Blue", Action beforeRoom = null) => Nick = TestGame.EnterRoom("데스매치", team, beforeRoom);

	// Bob takes the red side; the master starts the match.
	static void Play(params string[] lines) => TestGame.Play(lines.Length > 0 ? lines : new[] { "join Bob red" });

	/// <summary>
	/// Null when no Text object of that name is on screen, so asserting Null on it checks that the
	/// panel is gone.
	/// </summary>
	static string Text(string name) => TestGame.Find<Text>(name)?.text;
	/// <summary>
	/// True when the tank's position lies inside any box collider under the spawn parent; both the
	/// first spawn and the respawn are checked this way.
	/// </summary>
	static bool AtSpawnPoint(Player p) => GameManager.GetInstance().spawnPositionParent.GetComponentsInChildren<BoxCollider>().Any(b => b.bounds.Contains(p.transform.position));

	[Fact]
	public void EnteringPicksATeamAndSpawnsTheTankWithItsCharacterAndWeapon()
	{
		// The selection holds character 1 and pistol 2, the third pistol, so the spawned tank must
		// carry that character's icon and the PistolWeapon2 model.
		Enter(null, () => dmAccountDataManager.instance.currentSelected = new[] { 1, 0, 2, 0 });
		Assert.All(GameManager.GetInstance().worldMaterial, m => Assert.Equal("Mobile/Diffuse", m.shader.name));
		// Screen is a text dump of the UI tree; carriage returns are removed so the newline-joined
		// expectation can match.
		Assert.Contains("TeamSelectPanel\n    BlueTeamButton [button]\n    RedTeamButton [button]", TestGame.Screen.Replace("\r", ""));
		Assert.Null(TestGame.Find("ScorePanel"));

		TestGame.Run("click BlueTeamButton", "wait 1");
		Assert.Null(TestGame.Find("TeamSelectPanel"));
		Assert.NotNull(TestGame.Find("ScorePanel"));
		// The clock still reads 10:00 because the round has not started: no red player has joined
		// yet.
		Assert.Equal("10:00", Text("TimeText"));
		// Index 0 of the name and team-slot lists is the first blue player, here the local one.
		Assert.Equal(Nick, Hud.name[0].text);
		Assert.Equal(Nick, Hud.teamNameText[0].text);
		Assert.True(Hud.teamCharacterImage[0].enabled);
		Assert.Same(Hud.characterIcon[1], Hud.teamCharacterImage[0].sprite);

		Player p = Tank(1);
		Assert.Same(p, GameManager.GetInstance().localPlayer);
		Assert.True(AtSpawnPoint(p));
		Assert.Equal(Nick, p.label.text);
		Assert.Equal(100, p.healthSlider.valueCurrent);
		Assert.Equal(99, p.GetView().GetHealth());
		// Pistol (hp 90, damage 7, speed 7, range 6, fire rate 0.3) with the third pistol (+10% hp, damage, speed,
		// +5% range, -20% fire time, double shot -15% cooldown +30% duration).
		Assert.Equal(99, (int)p.maxHealth);
		// The 99 max health is 90 × 1.1. The 7.7 speed is 7 × 1.1, the 6.3 range is 6 × 1.05, and
		// the 0.24 s cooldown of skill slot 0 is the 0.3 s fire time less 20%.
		Assert.Equal(7.7f, (float)p.moveSpeed, 3);
		Assert.Equal(6.3f, (float)p.attackRange, 3);
		Assert.Equal(0.24f, p.skillData[0].cooltime, 3);
		Assert.Equal(8.5f, p.skillData[2].cooltime, 3);
		Assert.Equal(5.2f, p.skillData[2].skillDuration, 3);
		Assert.Equal("Skill_doubleAttack", p.skillData[2].skillFuncName);
		Assert.NotNull(TestGame.Find("PistolWeapon2"));
		// Only the chosen character's model is built, so the rifle character must be absent.
		Assert.Null(TestGame.Find("Character_Rifle"));
	}

	[Fact]
	public void AFullTeamsButtonIsDisabledAndItsChoiceRefused()
	{
		Enter(null);
		// Five blue joins fill the blue side; the wait lets the team buttons refresh.
		TestGame.Run("join A1 blue", "join A2 blue", "join A3 blue", "join A4 blue", "join A5 blue", "wait 0.5");
		Assert.Contains("BlueTeamButton [button, disabled]\n    RedTeamButton [button]", TestGame.Screen.Replace("\r", ""));
		// A sixth blue join is refused by the join itself with a full-team message.
		Assert.Contains("blue team is full", TestGame.Run("join A6 blue"));
		// Calling the handler directly goes past the disabled button. The unchanged counts and the
		// local team of -1 show that the pick was still refused.
		NetworkManagerCustom.GetInstance().TeamButtonPusshed(Hud.teamSelectButton[0]);
		Assert.Equal(new[] { 5, 0 }, PhotonNetwork.room.GetSize());
		Assert.Equal(-1, PhotonNetwork.player.GetActualTeam());
		// Index 4, the last blue slot, holds the fifth joiner, so blue has five slots.
		Assert.Equal("A5", Hud.teamNameText[4].text);
	}

	[Fact]
	public void TheMasterWaitsForBothTeamsThenCountsDownToTheResultAndGameOver()
	{
		Enter();
		// Alone in the room, the master stays in the waiting state and the clock does not move,
		// yet the ping property is already published.
		TestGame.Run("wait 3");
		Assert.Equal(GameStateForMaster.WaitForGameStartCondition, PhotonNetwork.room.GetGameState());
		Assert.Equal("10:00", Text("TimeText"));
		Assert.True(PhotonNetwork.player.CustomProperties.ContainsKey("ping"));

		TestGame.Run("join Bob red", "wait 1");
		// With one player on each side the start text appears, and the state reaches Playing
		// within five seconds, when that text is cleared.
		Assert.Equal("게임을 시작합니다.", Text("StartGameText"));
		Assert.True(EngineHost.RunUntil(() => PhotonNetwork.room.GetGameState() == GameStateForMaster.Playing, 5));
		Assert.Equal("", Text("StartGameText"));
		int t = PhotonNetwork.room.GetTime();
		TestGame.Run("wait 3");
		// Room time counts down in seconds, so a 3 s wait takes 2 to 4 off it, a second either
		// way.
		Assert.InRange(t - PhotonNetwork.room.GetTime(), 2, 4);
		// The clock shows the remaining minutes and seconds: at 570 s left, 570 − 540 = 30 gives
		// 09:30. This assumes under a minute has gone.
		Assert.Equal("09:" + (PhotonNetwork.room.GetTime() - 540).ToString("00"), Text("TimeText"));

		// SetTime ends the clock. With no kills the result is a draw, the dashboard opens and the
		// room closes to new players.
		TestGame.Run("cmd SetTime", "wait 3");
		Assert.Equal("Draw Game.", Text("GameOverText"));
		Assert.NotNull(TestGame.Find("Dashboard"));
		Assert.False(PhotonNetwork.room.IsOpen);
		Assert.Null(TestGame.Find("GameOverMenu"));
		// The result text stays about four more seconds before the game-over menu replaces it.
		TestGame.Run("wait 4");
		Assert.NotNull(TestGame.Find("GameOverMenu"));
		Assert.Null(TestGame.Find("GameOverText"));
		Assert.Equal(GameStateForMaster.GameOver, PhotonNetwork.room.GetGameState());
	}

	[Fact]
	public void TheMatchStartsAndCountsWhileTheMasterStillChoosesItsTeam()
	{
		// The null team keeps the master on the team panel while Bob and Carl start the round.
		Enter(null);
		Play("join Bob red", "join Carl blue");
		int t = PhotonNetwork.room.GetTime();
		TestGame.Run("wait 3", "click RedTeamButton", "wait 1");
		// The clock ran through the 3 s of choosing and the 1 s after it, hence 3 to 5 seconds
		// gone.
		Assert.InRange(t - PhotonNetwork.room.GetTime(), 3, 5);
		// Choosing late still gives the master the first tank.
		Assert.Same(Tank(1), GameManager.GetInstance().localPlayer);
	}

	[Fact]
	public void TheJoystickMovesTheTankAndAttackAimsAtTheNearestEnemyInRange()
	{
		Enter();
		Play("join Bob red", "join Carl blue");
		Player me = Tank(1);
		Vector3 start = me.transform.position;
		// Holding the stick for one second moves the tank about 9 units along +x and turns it to
		// yaw 90. After release the animator state is back to 0.
		TestGame.Run("stick 0 1", "wait 1", "release Joystick");
		Vector3 moved = me.transform.position - start;
		Assert.InRange(moved.x, 8.5f, 9.5f);
		Assert.InRange(Math.Abs(moved.z), 0f, 0.1f);
		Assert.Equal(90f, me.transform.eulerAngles.y, 1);
		Assert.Equal(0, me.ani.GetInteger("state"));

		// Carl, a teammate, stands 2 units away, and Bob stands 50 units away (a 30-40-50
		// triangle), past the 6.3 range. So attacking must not turn the tank.
		Tank(3).transform.position = me.transform.position + new Vector3(0, 0, 2);
		Tank(2).transform.position = me.transform.position + new Vector3(-30, 0, -40);
		TestGame.Run("press AttackButton", "wait 0.5");
		Assert.Equal(90f, me.transform.eulerAngles.y, 1);
		// At (-3, 0, -4) Bob is 5 units off, inside range, and the tank turns to face him: that
		// offset divided by 5 is (-0.6, 0, -0.8).
		Tank(2).transform.position = me.transform.position + new Vector3(-3, 0, -4);
		TestGame.Run("wait 0.5");
		Assert.Equal(new Vector3(-0.6f, 0, -0.8f).ToString(), me.transform.forward.ToString());
		Assert.True(me.ani.GetBool("isFireReady"));
		// Aiming at a target raises the fire-ready flag and sets animator state 2.
		Assert.Equal(2, me.ani.GetInteger("state"));
	}

	[Fact]
	public void ShotsHurtEnemiesKillsCountAndTheDeadComeBack()
	{
		Enter();
		Play();
		Player me = Tank(1), bob = Tank(2);
		Shot(1, 2);
		// Each hit takes 10 health, so nine more bring Bob from 90 to 0.
		Assert.Equal(90, bob.GetView().GetHealth());
		Assert.Equal(90, bob.healthSlider.valueCurrent);
		for (int i = 0; i < 9; i++)
			Shot(1, 2);
		Assert.Equal(CharacterLifeState.Dead, bob.charState);
		Assert.Equal(1, me.GetView().GetKill());
		Assert.Equal(1, bob.GetView().GetDeath());
		// The kill adds to the killer's team score and writes a feed line coloured by team.
		Assert.Equal("1", Text("BlueTeamScore"));
		Assert.Equal("<color=blue>" + Nick + "</color>  =>  <color=red>Bob</color>", Text("KillFeedText"));

		// SetHealth 1 acts on the local tank, so Bob's single hit kills it.
		TestGame.Run("cmd SetHealth 1");
		Shot(2, 1);
		Assert.Equal(CharacterLifeState.Dead, me.charState);
		Assert.Equal("KILLED BY <color=#FF4646>Bob</color>", Text("DeathText"));
		// The respawn countdown starts at 5 and drops by one a second. It reads 3 after two
		// seconds, and the tank is back on a spawn point after five.
		Assert.Equal("5", Text("SpawnDelayText"));
		TestGame.Run("wait 2");
		Assert.Equal("3", Text("SpawnDelayText"));
		Assert.Equal("1", Text("RedTeamScore"));
		TestGame.Run("wait 3");
		Assert.Null(TestGame.Find("RespawnPanel"));
		Assert.Equal(CharacterLifeState.Alived, me.charState);
		Assert.True(AtSpawnPoint(me));
		Assert.Equal(100, me.GetView().GetHealth());

		TestGame.Run("cmd SetHealth 1");
		Shot(2, 1);
		Assert.NotNull(TestGame.Find("RespawnPanel"));
		// Instant revive skips the countdown, but the death still counts, making two.
		TestGame.Run("click InstantReviveButton");
		Assert.Null(TestGame.Find("RespawnPanel"));
		Assert.Equal(CharacterLifeState.Alived, me.charState);
		Assert.Equal(2, me.GetView().GetDeath());
	}

	[Fact]
	public void BulletsSpareTheShooterAndTeammatesAndHurtNobodyBeforeTheMatch()
	{
		Enter();
		TestGame.Run("join Bob red", "join Carl blue");
		// Before the round starts, a hit does no damage.
		Shot(1, 2);
		Assert.Equal(100, Tank(2).GetView().GetHealth());
		// Passing a wait line replaces Play's default join, since Bob and Carl are already in.
		Play("wait 0");
		// The fire event spawns a bullet from tank 1; sending the trigger hits by hand picks which
		// tanks it meets.
		TestGame.Run("send Tank(Clone)_1 Ani_Fire_Event");
		Host.Apply("send Bullet(Clone) OnTriggerEnter Tank(Clone)_1");
		Host.Apply("send Bullet(Clone) OnTriggerEnter Tank(Clone)_3");
		EngineHost.Run(0.1f);
		// Meeting the shooter or a teammate leaves the bullet in flight and their health at 100.
		Assert.NotNull(TestGame.Find("Bullet(Clone)"));
		Assert.Equal(100, Tank(1).GetView().GetHealth());
		Assert.Equal(100, Tank(3).GetView().GetHealth());
		TestGame.Run("send Bullet(Clone) OnTriggerEnter Tank(Clone)_2");
		// Meeting an enemy removes the bullet and takes 10 health.
		Assert.Null(TestGame.Find("Bullet(Clone)"));
		Assert.Equal(90, Tank(2).GetView().GetHealth());
	}

	[Fact]
	public void EveryRecentAttackerButTheKillerGetsAnAssist()
	{
		Enter();
		Play("join Bob red", "join Carl blue");
		Shot(3, 2);
		Shot(1, 2);
		// The health is set as Bob's owner, so the next hit is the killing one.
		PhotonHost.ActAs(Tank(2).GetView().owner, () => Tank(2).GetView().SetHealth(5));
		Shot(1, 2);
		// The killer gets only the kill; Carl, who hit Bob earlier, gets the assist.
		Assert.Equal(new[] { 1, 0 }, new[] { Tank(1).GetView().GetKill(), Tank(1).GetView().GetAssist() });
		Assert.Equal(new[] { 0, 1 }, new[] { Tank(3).GetView().GetKill(), Tank(3).GetView().GetAssist() });
		Assert.Equal(1, Tank(2).GetView().GetDeath());
		// Carl sits on the second blue row, index 1.
		Assert.Equal("1", Hud.assist[1].text);

		// An attacker stays on my own list for a second, though the match start reset my tank once more.
		TestGame.Run("join Dan red", "send Tank(Clone)_4 Ani_Fire_Event");
		// Dan's bullet hits first. Then, 0.2 s later, Bob's bullet kills from 1 health, and Dan's
		// hit is still recent enough to count as an assist.
		Host.Apply("send Bullet(Clone) OnTriggerEnter Tank(Clone)_1");
		Tank(1).GetView().SetHealth(1);
		TestGame.Run("send Tank(Clone)_2 Ani_Fire_Event", "wait 0.2");
		Host.Apply("send Bullet(Clone) OnTriggerEnter Tank(Clone)_1");
		Assert.Equal(1, Tank(4).GetView().GetAssist());
	}

	[Fact]
	public void AtTheEndTheWinnerAndTheRewardShowAndTheRewardIsSavedWithTheRecord()
	{
		Enter();
		Play();
		// The tenth shot kills; the two after it reach a dead tank, whose disabled collider takes no hit.
		for (int i = 0; i < 12; i++)
			Shot(1, 2);
		// With one kill to none, ending the clock makes blue the winner.
		TestGame.Run("cmd SetTime", "wait 3");
		Assert.Equal("TEAM <color=#3C8CFF>Blue</color> WINS!", Text("GameOverText"));
		// The result images are crossed: blue shows sprite 1 and red shows sprite 0.
		Assert.Same(Hud.teamResultImageSprite[1], Hud.teamResultImage[0].sprite);
		Assert.Same(Hud.teamResultImageSprite[0], Hud.teamResultImage[1].sprite);
		Assert.NotNull(TestGame.Find("Dashboard"));
		Assert.Equal("1", Hud.kill[0].text);
		// One kill and a win pay 100 coins and 10 experience here.
		Assert.Equal("100 코인 획득!\n10 경험치 획득!", Text("ResultText"));
		TestGame.Run("wait 4");
		// The screen dump prints the result text's newline as a slash.
		Assert.Contains("ResultText \"100 코인 획득! / 10 경험치 획득!\"", TestGame.Screen);
		Assert.NotNull(TestGame.Find("GameOverMenu"));

		// Signing in again with the device account reloads the saved record, which must hold the
		// reward and the kill.
		TestGame.SignIn(GooglePlayConnection.DeviceAccount);
		dmAccountDataManager a = dmAccountDataManager.instance;
		Assert.Equal(new[] { 100, 10, 1, 0, 0, 1 }, new[] { (int)a.coin, (int)a.exp, (int)a.totalkill, (int)a.totaldeath, (int)a.totalassi, (int)a.totalrecord });
	}

	[Fact]
	public void ATeamReachingTheMaxScoreEndsTheMatchAtOnce()
	{
		Enter();
		Play();
		// A max score of 1 lets the first kill end the round without the clock.
		TestGame.Run("cmd ChangeMaxScore 1");
		for (int i = 0; i < 10; i++)
			Shot(1, 2);
		TestGame.Run("wait 1");
		Assert.Equal("TEAM <color=#3C8CFF>Blue</color> WINS!", Text("GameOverText"));
		Assert.False(PhotonNetwork.room.IsOpen);
		// At the end, the local tank's script and the joystick are switched off.
		Assert.False(GameManager.GetInstance().localPlayer.enabled);
		Assert.False(Hud.joystick[0].visible);
		TestGame.Run("wait 4");
		Assert.NotNull(TestGame.Find("GameOverMenu"));

		// The master's clock does not end the match a second time: the reward is paid once.
		TestGame.Run("wait 600");
		// Even after the full ten minutes, only one record and one reward were saved.
		TestGame.SignIn(GooglePlayConnection.DeviceAccount);
		dmAccountDataManager a = dmAccountDataManager.instance;
		Assert.Equal(new[] { 100, 10, 1 }, new[] { (int)a.coin, (int)a.exp, (int)a.totalrecord });
	}

	[Fact]
	public void ARewardBelowZeroIsZero()
	{
		Enter();
		Play();
		TestGame.Run("cmd SetHealth 1");
		// The master dies once without a kill, so red wins, the reward is held at 0 and the death
		// is still saved.
		Shot(2, 1);
		TestGame.Run("click InstantReviveButton", "cmd SetTime", "wait 3");
		Assert.Equal("TEAM <color=#FF4646>Red</color> WINS!", Text("GameOverText"));
		Assert.Equal("0 코인 획득!\n0 경험치 획득!", Hud.ResultText.text);
		Assert.Equal(1, (int)dmAccountDataManager.instance.totaldeath);
	}

	[Fact]
	public void TheScoreboardFreesALeaversRowAndMovesTheRowsBelowUp()
	{
		Enter(null);
		// Amy joins blue before the master picks blue, so Amy takes row 1 and the master row 2.
		// Cid follows on blue, and Bob on red.
		TestGame.Run("join Amy blue", "click BlueTeamButton", "wait 1", "join Bob red", "join Cid blue", "wait 1", "click DashboardButton");
		Assert.Contains("BlueBoard\n      Row1\n        Name \"Amy\"\n        Kill \"0\"\n        Death \"0\"\n        Assist \"0\"\n        Ping \"0\"\n      Row2\n        Name \"" + Nick + "\"",
			TestGame.Screen.Replace("\r", ""));
		// The six team slots hold blue in indexes 0 to 4 and red from 5; free slots carry the
		// free-slot text.
		Assert.Equal(new[] { "Amy", Nick, "Cid", "참여 가능", "참여 가능", "Bob" }, new[] { 0, 1, 2, 3, 4, 5 }.Select(i => Hud.teamNameText[i].text));
		Assert.True(Hud.teamCharacterImage[5].enabled);

		// When Amy leaves, the rows below move up. The master takes the first row and Cid the
		// second, and the third is emptied with its image hidden.
		TestGame.Run("leave Amy", "wait 1");
		Assert.Equal(1, PhotonNetwork.player.GetOrder());
		Assert.Equal(new[] { Nick, "Cid", "" }, new[] { 0, 1, 2 }.Select(i => Hud.name[i].text));
		Assert.Equal("참여 가능", Hud.teamNameText[2].text);
		Assert.False(Hud.teamCharacterImage[2].enabled);
		Assert.Equal(new[] { 2, 1 }, PhotonNetwork.room.GetSize());
	}

	[Fact]
	public void TheOpponentLeavingAloneEndsTheMatch()
	{
		Enter();
		Play();
		// With the only red player gone, the round ends at once as a draw and the room closes.
		TestGame.Run("leave Bob", "wait 1");
		Assert.Equal("Draw Game.", Text("GameOverText"));
		Assert.False(PhotonNetwork.room.IsOpen);
	}

	[Fact]
	public void RoomChatStarsBadWordsAndShowsJoinsAndLeaves()
	{
		Enter();
		// Each letter of a listed bad word becomes a star while spaces stay, and the input closes
		// after sending. Joins and leaves appear as yellow notices with a two-digit number.
		TestGame.Run("click ChatButton", "type RoomChatInput hi 병신 fuck you", "join Bob", "leave Bob");
		Assert.Equal("<color=#BCBDE7FF>[" + Nick + "] </color>hi ** **** you\n<color=yellow><b>#02 'Bob'님이 접속했습니다.</b></color>\n<color=yellow><b>#02 'Bob'님이 나갔습니다.</b></color>\n",
			Text("RoomChatText"));
		Assert.Null(TestGame.Find("RoomChatInput"));
	}

	[Fact]
	public void TheRespawnPanelChangesTheCharacterAndEscapeOffersTheWayOut()
	{
		// The cash character is bought first: only owned characters are offered.
		Enter(beforeRoom: () => TestGame.Run("cmd SetCash 300", "click ShopButton", "click Item0_2", "click BuyButton", "click BuyCompleteOkButton", "click ShopExitButton"));
		Play();
		TestGame.Run("cmd SetHealth 1");
		Shot(2, 1);
		// Button2 on the respawn panel picks character 2, the bought one. The revive then brings
		// the tank back as that character, with 80 hp and its icon.
		TestGame.Run("click Button2", "click InstantReviveButton");
		Assert.Equal(2, dmAccountDataManager.instance.currentSelected[0]);
		Assert.NotNull(TestGame.Find("Character_Sniper"));
		Assert.Equal(80, (int)Tank(1).maxHealth);
		Assert.Same(Hud.characterIcon[2], Hud.teamCharacterImage[0].sprite);

		// The first Escape opens the exit panel and a second one closes it; choosing yes leaves
		// the room for the Intro scene.
		TestGame.Run("key Escape");
		Assert.NotNull(TestGame.Find("ExitGamePanel"));
		TestGame.Run("key Escape");
		Assert.Null(TestGame.Find("ExitGamePanel"));
		TestGame.Run("key Escape", "click ExitYesButton", "wait 2");
		Assert.Equal("Intro", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
		Assert.NotNull(TestGame.Find("MainPanel"));
		Assert.Null(PhotonNetwork.room);
	}
}
