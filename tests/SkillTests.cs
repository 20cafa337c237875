/*
 * Runs facts that each sign in a fresh account, create a room of one mode with a chosen character,
 * and bring in other players as `join` lines before driving the match. The match is driven by
 * typed lines (press, send, wait, cmd) and by direct Host and EngineHost calls on simulated time.
 * The asserts read the shared Hud, the Tank(n) players and the room properties. Enter must run
 * first, since Tank, Hud and PhotonNetwork.room exist only inside a room. The helpers wrap
 * repeated steps: firing at an object, tapping a skill button, and forcing the zombie pick.
 */
using System;
using System.Linq;
using TanksMP;
using UnityEngine;
using Xunit;
using static TestGame;

// Skills and the ultimate gauge, power-ups, the zombie mode and its fog of war, run from a room the program
// creates itself; other players come in with `join NICK TEAM`.
public class SkillTests
{
	// Signs in, picks the character, creates a room of that mode and the blue team; the others join; the match starts.
	static void Enter(int character, string mode, params string[] others)
	{
		// The hook runs after sign-in and before CreateRoomButton is clicked, so the room is made
		// with this character in the first selected slot.
		EnterRoom(mode, "Blue", () => dmAccountDataManager.instance.currentSelected = new[] { character, 0, 0, 0 });
		Play(others);
	}

	static void Play(params string[] others)
	{
		// With no others, nothing waits for the Playing state, so a lone player stays in the
		// waiting state the two-player zombie fact checks.
		if (others.Length > 0)
			TestGame.Play(others.Select(o => "join " + o).ToArray());
	}

	/// <summary>
	/// Health is read through the tank's view, so the actor must already have joined or Tank
	/// returns null.
	/// </summary>
	static int Health(int actor) => Tank(actor).GetView().GetHealth();
	// The shooter's shot touches the object: is the bullet still flying after it?
	static bool ShotGoesOn(int shooter, string obj)
	{
		TestGame.Run("send Tank(Clone)_" + shooter + " Ani_Fire_Event");
		Host.Apply("send Bullet(Clone) OnTriggerEnter " + obj);
		// A tenth of a second lets a stopped bullet be removed before Find, so true means the
		// bullet passed through the object.
		EngineHost.Run(0.1f);
		return TestGame.Find("Bullet(Clone)") != null;
	}

	/// <summary>
	/// Press and release go in one Run, so the skill fires with no simulated wait between them.
	/// </summary>
	static void Tap(int button) => TestGame.Run("press SkillButton" + button, "release SkillButton" + button);

	[Fact]
	public void RifleButtonsSpeedUpAndRaiseAShieldThenCoolDown()
	{
		Enter(0, "데스매치", "Bob red");
		Player me = Tank(1);
		// Hud.btns[1] is the button whose overlay and cooldown slider follow SkillButton1.
		ButtonController speed = Hud.btns[1];
		Host.Apply("press SkillButton1");
		Host.Apply("release SkillButton1");
		EngineHost.Run(0.1f);
		Assert.True(speed.btnDisableBlack.enabled);
		Vector3 start = me.transform.position;
		TestGame.Run("stick 0 1", "wait 1", "release Joystick");
		// One second of stick with the boost covers 1.7 times the plain distance checked later
		// (1.5 × moveSpeed), within 0.2.
		Assert.Equal(1.7f * 1.5f * me.moveSpeed, (me.transform.position - start).magnitude, 0.2f);
		float cooling = speed.cooltime_slider.value;
		// The cooldown slider is read about a second after the press and must lie between 20 and
		// 30.
		Assert.InRange(cooling, 20f, 30f);
		Tap(1);
		Assert.True(speed.cooltime_slider.value > cooling);
		TestGame.Run("wait 3");
		start = me.transform.position;
		TestGame.Run("stick 0 1", "wait 1", "release Joystick");
		// After the three-second wait the boost has ended, so the same one-second stick covers
		// only the plain distance.
		Assert.Equal(1.5f * me.moveSpeed, (me.transform.position - start).magnitude, 0.2f);
		TestGame.Run("wait 2");
		// Roughly six seconds after the tap the cooldown is over: the slider is 0 and the black
		// overlay is off.
		Assert.Equal(0, speed.cooltime_slider.value);
		Assert.False(speed.btnDisableBlack.enabled);

		Host.Apply("press SkillButton2");
		Host.Apply("release SkillButton2");
		EngineHost.Run(0.15f);
		// The time is taken here so the final assert can measure how long the shield stays, about
		// five seconds.
		float raised = Time.time;
		GameObject shield = TestGame.Find("Shield_Instantiate(Clone)");
		// The shield appears one unit up and 1.5 units ahead of the tank.
		Assert.Equal(me.transform.position + Vector3.up + me.transform.forward * 1.5f, shield.transform.position);
		// The enemy's bullet (actor 2) is stopped by the shield, while the owner's own bullet
		// flies through it.
		Assert.False(ShotGoesOn(2, "Shield_Instantiate(Clone)"));
		Assert.True(ShotGoesOn(1, "Shield_Instantiate(Clone)"));
		Assert.True(EngineHost.RunUntil(() => TestGame.Find("Shield_Instantiate(Clone)") == null, 6));
		Assert.Equal(5f, Time.time - raised, 0.1f);
	}

	[Fact]
	public void PistolReloadsAndShootsTwiceAndFiresItsLaser()
	{
		Enter(1, "데스매치", "Bob red");
		// A fire rate of 5 puts the fire button (btns[0]) into its reload after one shot, with the
		// slider between 1 and 20.
		TestGame.Run("cmd SetFirerate 5", "send Tank(Clone)_1 Ani_Fire_Event");
		Assert.True(Hud.btns[0].btnDisableBlack.enabled);
		Assert.InRange(Hud.btns[0].cooltime_slider.value, 1f, 20f);
		// Tapping SkillButton1 ends the reload at once.
		Tap(1);
		Assert.False(Hud.btns[0].btnDisableBlack.enabled);
		Assert.Equal(0, Hud.btns[0].cooltime_slider.value);

		Tap(2);
		TestGame.Run("send Tank(Clone)_1 Ani_Fire_Event");
		// After Tap(2), one fire event spawns two dmProjectileBullet objects.
		Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<dmProjectileBullet>().Length);
		TestGame.Run("wait 4");
		TestGame.Run("send Tank(Clone)_1 Ani_Fire_Event");
		// This count covers every bullet in the scene, so it relies on the earlier two being gone
		// after the four-second wait.
		Assert.Single(UnityEngine.Object.FindObjectsOfType<dmProjectileBullet>());

		// The ultimate is fired by invoking onUp directly; its missile appears between 0.5 and 0.7
		// seconds later.
		Hud.btns[3].btn.onUp.Invoke();
		EngineHost.Run(0.5f);
		Assert.Null(TestGame.Find("LaserMissile(Clone)"));
		EngineHost.Run(0.2f);
		Assert.NotNull(TestGame.Find("LaserMissile(Clone)"));
		TestGame.Run("send LaserMissile(Clone) OnTriggerEnter Tank(Clone)_2");
		// The laser's hit takes 7 off a full 100.
		Assert.Equal(100 - 7, Health(2));
	}

	[Fact]
	public void SniperMinesHurtEnemiesOnceAndPowerShotsHitHarderWithoutFillingTheGauge()
	{
		Enter(2, "데스매치", "Bob red");
		Player me = Tank(1);
		Tap(1);
		TestGame.Run("wait 1");
		GameObject mine = TestGame.Find("Mine_Instantiate(Clone)");
		// The mine is placed exactly at its owner's position.
		Assert.Equal(me.transform.position, mine.transform.position);
		// The owner touching the mine leaves it in place; the enemy touching it loses 30 (100 to
		// 70) and the mine is gone.
		TestGame.Run("send Mine_Instantiate(Clone) OnTriggerEnter Tank(Clone)_1");
		Assert.NotNull(TestGame.Find("Mine_Instantiate(Clone)"));
		TestGame.Run("send Mine_Instantiate(Clone) OnTriggerEnter Tank(Clone)_2");
		Assert.Equal(70, Health(2));
		Assert.Null(TestGame.Find("Mine_Instantiate(Clone)"));

		// Nine more seconds let SkillButton1 place a new mine, which is gone after sixty seconds.
		TestGame.Run("wait 9", "press SkillButton1", "release SkillButton1", "wait 1");
		Assert.NotNull(TestGame.Find("Mine_Instantiate(Clone)"));
		TestGame.Run("wait 60");
		Assert.Null(TestGame.Find("Mine_Instantiate(Clone)"));

		TestGame.Run("send Tank(Clone)_1 Ani_Fire_Event");
		// One normal shot puts 10 into the gauge.
		Assert.Equal(10, Hud.energyBar.valueCurrent);
		Tap(2);
		Shot(1, 2, "PowerBullet");
		// The first sniper rifle's damage 33 (30 + 10%), one and a half times.
		Assert.Equal(70 - 49, Health(2));
		// The power shot leaves the gauge at 10.
		Assert.Equal(10, Hud.energyBar.valueCurrent);
		TestGame.Run("send Tank(Clone)_1 Ani_Fire_Event");
		// The shot after the power shot is a plain Bullet again.
		Assert.NotNull(TestGame.Find("Bullet(Clone)"));

		Hud.btns[3].btn.onUp.Invoke();
		EngineHost.Run(0.7f);
		SkillIronCannon cannon = TestGame.Find<SkillIronCannon>("IronCannonMissile(Clone)");
		// At 0.7 seconds every laser of the cannon is on; 1.5 seconds later all are off and the
		// explosion is shown.
		Assert.All(cannon.lasers, l => Assert.True(l.activeSelf));
		TestGame.Run("wait 1.5");
		Assert.All(cannon.lasers, l => Assert.False(l.activeSelf));
		Assert.True(cannon.explosion.activeSelf);

		// Health 1 lets Bob's single shot kill, and the mine placed before the death is removed
		// with it.
		TestGame.Run("wait 2", "press SkillButton1", "release SkillButton1", "wait 1", "cmd SetHealth 1");
		Assert.NotNull(TestGame.Find("Mine_Instantiate(Clone)"));
		Shot(2, 1);
		Assert.Equal(CharacterLifeState.Dead, me.charState);
		Assert.Null(TestGame.Find("Mine_Instantiate(Clone)"));
	}

	[Fact]
	public void NormalShotsFillTheGaugeThatOpensTheEnergyBall()
	{
		Enter(0, "데스매치", "Bob red");
		Assert.True(Hud.btns[3].btnDisableBlack.enabled);
		for (int i = 1; i <= 11; i++)
		{
			TestGame.Run("send Tank(Clone)_1 Ani_Fire_Event");
			// Each shot adds 10 until the cap: the tenth reaches 100, the eleventh stays there,
			// and the button opens from the tenth on.
			Assert.Equal(Math.Min(100, i * 10), Hud.energyBar.valueCurrent);
			Assert.Equal(i < 10, Hud.btns[3].btnDisableBlack.enabled);
		}
		Hud.btns[3].btn.onUp.Invoke();
		EngineHost.Run(0.7f);
		TestGame.Run("send EnergyBallMissile(Clone) OnTriggerEnter Tank(Clone)_2");
		// The energy ball takes 10 off the target.
		Assert.Equal(90, Health(2));
	}

	[Fact]
	public void APowerUpHealsAFifthAndItsSpawnerBringsItBack()
	{
		Enter(0, "데스매치", "Bob red");
		Vector3 at = TestGame.Find("HealthPowerup(Clone)").transform.position;
		TestGame.Run("cmd SetHealth 50", "send HealthPowerup(Clone) OnTriggerEnter Tank(Clone)_1");
		// From 50 the pickup adds 20, a fifth of 100, and the health slider shows the same 70.
		Assert.Equal(70, Health(1));
		Assert.Equal(70, Tank(1).healthSlider.valueCurrent);
		Assert.Null(TestGame.Find("HealthPowerup(Clone)"));
		// The spawner brings it back after 15 seconds, at the same spot: still absent at 14,
		// present at 15.
		TestGame.Run("wait 14");
		Assert.Null(TestGame.Find("HealthPowerup(Clone)"));
		TestGame.Run("wait 1");
		Assert.Equal(at, TestGame.Find("HealthPowerup(Clone)").transform.position);
	}

	[Fact]
	public void PowerUpsAreRefusedWhenNothingWouldChangeAndHealthStopsAtMax()
	{
		Enter(0, "데스매치", "Bob red");
		// At full health the pickup is refused and stays in place.
		TestGame.Run("send HealthPowerup(Clone) OnTriggerEnter Tank(Clone)_1");
		Assert.NotNull(TestGame.Find("HealthPowerup(Clone)"));
		TestGame.Run("cmd SetHealth 90", "send HealthPowerup(Clone) OnTriggerEnter Tank(Clone)_1");
		// From 90 the 20-point heal stops at 100.
		Assert.Equal(100, Health(1));

		TestGame.Run("send ShieldPowerup(Clone) OnTriggerEnter Tank(Clone)_2");
		Assert.Equal(3, Tank(2).GetView().GetShield());
		Assert.Equal(3, Tank(2).shieldSlider.value);
		// With shield already at 3, the respawned shield pickup is refused.
		TestGame.Run("wait 15", "send ShieldPowerup(Clone) OnTriggerEnter Tank(Clone)_2");
		Assert.NotNull(TestGame.Find("ShieldPowerup(Clone)"));

		TestGame.Run("send BulletPowerup(Clone) OnTriggerEnter Tank(Clone)_1");
		Assert.Equal(new[] { 5, 1 }, new[] { Tank(1).GetView().GetAmmo(), Tank(1).GetView().GetBullet() });
		// With ammo 5 and bullet 1 already set by the first pickup, the respawned bullet pickup is
		// refused.
		TestGame.Run("wait 15", "send BulletPowerup(Clone) OnTriggerEnter Tank(Clone)_1");
		Assert.NotNull(TestGame.Find("BulletPowerup(Clone)"));
	}

	// The master's random pick at the end of the start time, made to fall on that player.
	static void Turn(int actor)
	{
		// The wait lasts until the room's start countdown reaches 1, at most 12 seconds.
		Assert.True(EngineHost.RunUntil(() => PhotonNetwork.room.GetStartTime() == 1, 12));
		// A fixed seed just before the master picks makes the pick reproducible; the next line
		// checks that it fell on the wanted actor.
		UnityEngine.Random.InitState(actor == 1 ? 1 : 5);
		Assert.True(EngineHost.RunUntil(() => Zombie() != 0, 2));
		Assert.Equal(actor, Zombie());
	}

	/// <summary>
	/// Gives 0 when no tank among 1 to 3 is a zombie; absent tanks are skipped, and SingleOrDefault
	/// throws if two are zombies.
	/// </summary>
	static int Zombie() => new[] { 1, 2, 3 }.SingleOrDefault(a => Tank(a) != null && Tank(a).GetView().GetIsZombie());

	[Fact]
	public void AZombieTurnsHumansUntilNoneIsLeftThenTheNextRoundResetsEveryone()
	{
		Enter(2, "좀비모드", "Bob red");
		// Play's one-second wait makes the 01:30 round clock show 01:29.
		Assert.Equal("01:29", Hud.roundTimeText.text);
		TestGame.Run("press SkillButton1", "release SkillButton1", "wait 1");
		Assert.NotNull(TestGame.Find("Mine_Instantiate(Clone)"));
		Assert.True(EngineHost.RunUntil(() => Zombie() != 0, 12));
		// With two players, h = 3 − z is the other one.
		int z = Zombie(), h = 3 - z;
		Assert.True(Tank(z).characterManager.zombies[0].activeSelf);
		Assert.Equal(200, Tank(z).GetView().GetHealth());
		// The mine placed before the pick is removed only when its owner, actor 1, becomes the
		// zombie.
		Assert.Equal(z == 1, TestGame.Find("Mine_Instantiate(Clone)") == null);

		Shot(z, h, "ZombieBullet");
		Assert.True(Tank(h).GetView().GetIsZombie());
		Assert.Null(TestGame.Find("Mine_Instantiate(Clone)"));
		// Turning the last human counts as a kill and a death and ends the round for the zombies;
		// the second score slot counts zombie wins.
		Assert.Equal(new[] { 1, 1 }, new[] { Tank(z).GetView().GetKill(), Tank(h).GetView().GetDeath() });
		Assert.Equal("Zombie Win.", Hud.roundWinnerText.text);
		Assert.Equal(new[] { 0, 1 }, PhotonNetwork.room.GetScore());
		// When the next round's countdown shows 10, every tank is human again and the clock is
		// back to 01:30.
		Assert.True(EngineHost.RunUntil(() => Hud.startTimeText.text == "10", 5));
		Assert.Equal("", Hud.roundWinnerText.text);
		Assert.Equal(0, Zombie());
		Assert.All(new[] { 1, 2 }, a => Assert.False(Tank(a).characterManager.zombies[0].activeSelf));
		Assert.Equal("01:30", Hud.roundTimeText.text);
	}

	[Fact]
	public void ZombieRoundsNeedTwoPlayersAndHumansWinWhenTimeRunsOutOrNoZombieIsLeft()
	{
		Enter(0, "좀비모드");
		TestGame.Run("wait 3");
		// With one player the round never starts.
		Assert.Equal(GameStateForMaster.WaitForGameStartCondition, PhotonNetwork.room.GetGameState());
		Play("Bob blue");
		TestGame.Run("join Carl red");

		// Time running out with a zombie still alive gives the humans the round and 3 kills to
		// each surviving human.
		TestGame.Run("cmd ChangeToZombie true", "cmd SetRoundTime", "wait 2");
		Assert.Equal("Human Win.", Hud.roundWinnerText.text);
		Assert.Equal(new[] { 1, 0 }, PhotonNetwork.room.GetScore());
		Assert.Equal(new[] { 0, 3, 3 }, new[] { 1, 2, 3 }.Select(a => Tank(a).GetView().GetKill()));

		Turn(2);
		// When the only zombie leaves, the humans win again, and actor 1 is credited 3 kills.
		TestGame.Run("leave Bob", "wait 1");
		Assert.Equal("Human Win.", Hud.roundWinnerText.text);
		Assert.Equal(new[] { 2, 0 }, PhotonNetwork.room.GetScore());
		Assert.Equal(3, Tank(1).GetView().GetKill());
	}

	[Fact]
	public void InTheZombieModeEachSideSeesTheOtherOnlyThroughItsOwnRevealers()
	{
		Enter(0, "좀비모드", "Bob red", "Carl red");
		Assert.True(GameManager.GetInstance().isFogMode);
		Assert.All(GameManager.GetInstance().worldMaterial, m => Assert.Equal("Mobile/Diffuse_UFOW", m.shader.name));
		// A tank counts as seen when its HideObject is active.
		Func<int, bool> shown = a => Tank(a).HideObject.activeSelf;
		Action<int, float> put = (a, x) => Tank(a).transform.position = new Vector3(x, 0, 0);
		put(1, 0);
		put(2, 30);
		put(3, -30);
		TestGame.Run("wait 0.5");
		Assert.True(shown(2) && shown(3));

		Turn(1);
		TestGame.Run("wait 0.5");
		// With a zombie present, the reveal faction is 1; a human 30 units away is hidden, and it
		// shows once 1.5 units from the zombie.
		Assert.Equal(1, FogOfWar.RevealFaction);
		Assert.False(shown(2));
		put(2, 1.5f);
		TestGame.Run("wait 0.5");
		Assert.True(shown(2));

		Shot(1, 2, "ZombieBullet");
		put(2, 30);
		put(3, 31.5f);
		TestGame.Run("wait 0.5");
		// Bob, now a zombie at 30, reveals Carl 1.5 units from him, but not at −30.
		Assert.True(shown(2) && shown(3));
		put(3, -30);
		TestGame.Run("wait 0.5");
		Assert.False(shown(3));

		// Bob, killed by the human Carl, comes back as a zombie that zombies still see.
		PhotonHost.ActAs(Tank(2).GetView().owner, () => Tank(2).GetView().SetHealth(5));
		Shot(3, 2);
		Assert.Equal(CharacterLifeState.Dead, Tank(2).charState);
		TestGame.Run("wait 5");
		Assert.Equal(CharacterLifeState.Alived, Tank(2).charState);
		// After five seconds Bob is back with 200 health in faction 1.
		Assert.Equal(new[] { 200, 1 }, new[] { Health(2), Tank(2).Faction });
		Assert.True(shown(2));

		Shot(1, 3, "ZombieBullet");
		Assert.Equal("Zombie Win.", Hud.roundWinnerText.text);
		// Four seconds after the zombies win, the fog resets to faction 0 and both tanks show.
		TestGame.Run("wait 4");
		Assert.Equal(0, FogOfWar.RevealFaction);
		Assert.True(shown(2) && shown(3));
	}
}
