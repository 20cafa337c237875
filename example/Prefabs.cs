/*
 * Register builds each match object in code and passes it to EngineHost.RegisterPrefab under a
 * resource path, keeping the tank in Tank so that StartScene can hand it to the network manager;
 * Register must therefore run before StartScene.Build reads Tank. MakeTank fills the Player
 * fields. Bullet and Projectiles build the shots it holds, and Blank builds its effects. Objects
 * kept only in fields go through EngineHost.MakeAsset instead of a path. Every effect carries
 * EffectLife, which returns it to PoolManager one second after it spawns.
 */
using TanksMP;
using UnityEngine;
using UnityEngine.UI;

// The match prefabs: the tank ("Prefabs/Tank") with every child and field Player uses, its bullets and skill
// projectiles, the range mark, the shield and the mine; effects (also those the game data names) are blank placeholders.
public static class Prefabs
{
	public static GameObject Tank;

	public static void Register()
	{
		// RegisterPrefab returns the GameObject, so this chained AddComponent acts on the object
		// it returns.
		EngineHost.RegisterPrefab("Prefabs/RangeMark", Ui.Obj("RangeMark")).AddComponent<MeshRenderer>();
		Tank = EngineHost.RegisterPrefab("Prefabs/Tank", MakeTank());
		// Each name becomes Prefabs/Effects/<name>, an empty object with EffectLife, so every one
		// of them despawns a second after use.
		foreach (string fx in new[] { "Run", "Shield", "EnergyBall", "Reload", "DoubleShot", "Laser", "Mine", "PowerShot", "IronCannon" })
			EngineHost.RegisterPrefab("Prefabs/Effects/" + fx, Effect(fx));
		EngineHost.RegisterPrefab("Prefabs/Shield_Instantiate", Shield());
		EngineHost.RegisterPrefab("Prefabs/Mine_Instantiate", Mine());
	}

	// The skill shield: its first child shows the team colour; bullets touch its collider.
	static GameObject Shield()
	{
		GameObject go = Ui.Obj("Shield_Instantiate");
		go.AddComponent<PhotonView>();
		// A flat box 3 wide, 2 high and 0.5 deep; it is the shield's only collider.
		go.AddComponent<BoxCollider>().size = new Vector3(3, 2, 0.5f);
		Ui.Obj("ShieldModel", go.transform).AddComponent<MeshRenderer>();
		go.AddComponent<ShieldScript>();
		return go;
	}

	static GameObject Mine()
	{
		GameObject go = Ui.Obj("Mine_Instantiate");
		go.AddComponent<PhotonView>();
		// As a trigger, the mine reports contacts without physically blocking anything.
		go.AddComponent<SphereCollider>().isTrigger = true;
		Ui.Obj("MineModel", go.transform);
		dmProjectileMine m = go.AddComponent<dmProjectileMine>();
		m.hitFX = Blank("MineHitFX");
		m.hitClip = Ui.Clip("MineHit", 0.5f);
		return go;
	}

	// The ultimate projectiles: an energy ball, a laser and the iron cannon (its beams close in, then it explodes).
	static GameObject[] Projectiles()
	{
		return new[]
		{
			Bullet("EnergyBallMissile", false, b => b.speed = 8),
			Bullet("LaserMissile", false, b => { b.speed = 30; b.isThroughShield = true; }),
			Bullet("IronCannonMissile", false, b =>
			{
				// With speed 0 the cannon does not travel; isThroughShield is set as on the laser.
				b.speed = 0;
				b.despawnDelay = 3;
				b.isThroughShield = true;
				// Radius 3 matches the distance of the beams placed below.
				b.GetComponent<SphereCollider>().radius = 3;
				SkillIronCannon c = b.gameObject.AddComponent<SkillIronCannon>();
				c.lasers = Ui.Array(4, i => Ui.Obj("CannonBeam" + i, b.transform));
				for (int i = 0; i < 4; i++)
					c.lasers[i].transform.localPosition = Quaternion.Euler(0, i * 90, 0) * new Vector3(0, 0, 3);
				// The explosion child starts inactive and stays hidden until something turns it
				// on.
				c.explosion = Ui.Obj("CannonExplosion", b.transform, false);
			}),
		};
	}

	// A blank placeholder effect (an asset held in a field) that goes back to the pool when its time is over.
	static GameObject Blank(string name)
	{
		return EngineHost.MakeAsset(Effect(name));
	}

	static GameObject Effect(string name)
	{
		GameObject go = Ui.Obj(name);
		go.AddComponent<EffectLife>();
		return go;
	}

	sealed class EffectLife : MonoBehaviour
	{
		void OnSpawn()
		{
			// PoolManager.Despawn with 1f sends the object back one second after each spawn.
			PoolManager.Despawn(gameObject, 1f);
		}
	}

	static GameObject Bullet(string name, bool zombie, System.Action<dmProjectileBullet> setup = null)
	{
		GameObject go = Ui.Obj(name);
		go.AddComponent<Rigidbody>();
		go.AddComponent<SphereCollider>().isTrigger = true;
		dmProjectileBullet b = go.AddComponent<dmProjectileBullet>();
		// Only ZombieBullet passes true; every other bullet and projectile here passes false.
		b.isZombieAttack = zombie;
		b.hitFX = Blank(name + "HitFX");
		b.hitClip = Ui.Clip(name + "Hit", 0.3f);
		// setup runs after the defaults, so it can change speed, the collider or flags before
		// MakeAsset.
		setup?.Invoke(b);
		return EngineHost.MakeAsset(go);
	}

	static GameObject MakeTank()
	{
		GameObject go = Ui.Obj("Tank");
		go.AddComponent<PhotonView>();
		go.AddComponent<Rigidbody>();
		go.AddComponent<BoxCollider>().size = new Vector3(1.5f, 2, 1.5f);
		go.AddComponent<Animator>();
		Player p = go.AddComponent<Player>();
		Transform t = go.transform;

		// Model, turret and character bodies sit under HideObject, while the HUD and blob shadow
		// hang off the root, so deactivating HideObject hides the tank but not its HUD.
		p.HideObject = Ui.Obj("Model", t);
		p.HideObject.AddComponent<LODSwitcher>();
		p.characterManager = Ui.Characters(p.HideObject);
		// One SkinnedMeshRenderer per body, in the order of characterManager.characters: Rifle,
		// Pistol, Sniper.
		p.characterRenderers = System.Array.ConvertAll(p.characterManager.characters, c => c.body.AddComponent<SkinnedMeshRenderer>());
		p.turret = Ui.Obj("Turret", p.HideObject.transform).transform;
		// The turret sits one unit up; ShotPos is its child at local zero, so shots start at the
		// turret's position.
		p.turret.localPosition = new Vector3(0, 1, 0);
		p.shotPos = Ui.Obj("ShotPos", p.turret).transform;
		p.blobShadow = Ui.Obj("BlobShadow", t, false);

		Transform hud = Ui.Obj("TankHud", t).transform;
		// The billboard is given the HUD's own transform.
		hud.gameObject.AddComponent<UIBillboard>().trans = hud;
		p.label = Ui.Label("NameLabel", hud);
		p.healthSlider = Ui.Add<EnergyBar>("HealthBar", hud);
		p.healthSlider.gameObject.AddComponent<EnergyBarToolkit.FilledRendererUGUI>();
		p.shieldSlider = Ui.Add<Slider>("ShieldBar", hud);
		// The shield bar runs from the Slider's default minimum of 0 up to 100.
		p.shieldSlider.maxValue = 100;
		// DebugPanel starts inactive, so DebugLabel stays hidden until the panel is enabled.
		p.DebugLabel = Ui.Label("DebugLabel", Ui.Obj("DebugPanel", hud, false).transform);

		p.explosionClip = Ui.Clip("Explosion", 1f);
		p.footStep = new[] { Ui.Clip("FootStep", 0.2f) };
		p.shotFX = Ui.Array(4, i => Blank("ShotFX" + i));
		p.explosionFX = Blank("ExplosionFX");
		p.explosionFX.AddComponent<ParticleColor>();
		// Order is normal, power, then zombie bullet.
		p.bullets = new[] { Bullet("Bullet", false), Bullet("PowerBullet", false), Bullet("ZombieBullet", true) };
		p.projectiles = Projectiles();
		p.firstShotDelay = 0.2f;
		p.maximumWaitForSecond = 5;
		return go;
	}
}
