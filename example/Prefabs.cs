using TanksMP;
using UnityEngine;
using UnityEngine.UI;

// The match prefabs: the tank ("Prefabs/Tank") with every child and field Player uses, its bullets, the range mark;
// effects are blank placeholders.
public static class Prefabs
{
	public static GameObject Tank;

	public static void Register()
	{
		EngineHost.RegisterPrefab("Prefabs/RangeMark", Ui.Obj("RangeMark")).AddComponent<MeshRenderer>();
		Tank = EngineHost.RegisterPrefab("Prefabs/Tank", MakeTank());
	}

	// A blank placeholder effect (an asset held in a field) that goes back to the pool when its time is over.
	static GameObject Blank(string name)
	{
		GameObject go = Ui.Obj(name);
		go.AddComponent<EffectLife>();
		return EngineHost.MakeAsset(go);
	}

	sealed class EffectLife : MonoBehaviour
	{
		public float life = 1f;

		void OnSpawn()
		{
			PoolManager.Despawn(gameObject, life);
		}
	}

	static GameObject Bullet(string name, bool zombie)
	{
		GameObject go = Ui.Obj(name);
		go.AddComponent<Rigidbody>();
		go.AddComponent<SphereCollider>().isTrigger = true;
		dmProjectileBullet b = go.AddComponent<dmProjectileBullet>();
		b.isZombieAttack = zombie;
		b.hitFX = Blank(name + "HitFX");
		b.hitClip = Ui.Clip(name + "Hit", 0.3f);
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

		p.HideObject = Ui.Obj("Model", t);
		p.characterManager = p.HideObject.AddComponent<dmCharacterManager>();
		string[] names = { "Rifle", "Pistol", "Sniper" };
		p.characterManager.characters = Ui.Array(3, c =>
		{
			GameObject body = Ui.Obj("Character_" + names[c], p.HideObject.transform, false);
			body.AddComponent<SkinnedMeshRenderer>();
			return new CharacterPreview { kindOfWeapon = c + 1, body = body, weapons = Ui.Array(3, w => Ui.Obj(names[c] + "Weapon" + w, body.transform, false)) };
		});
		p.characterManager.zombies = new[] { Ui.Obj("Character_NormalZombie", p.HideObject.transform, false) };
		p.characterRenderers = System.Array.ConvertAll(p.characterManager.characters, c => c.body.GetComponent<SkinnedMeshRenderer>());
		p.turret = Ui.Obj("Turret", p.HideObject.transform).transform;
		p.turret.localPosition = new Vector3(0, 1, 0);
		p.shotPos = Ui.Obj("ShotPos", p.turret).transform;
		p.blobShadow = Ui.Obj("BlobShadow", t, false);

		Transform hud = Ui.Obj("TankHud", t).transform;
		p.label = Ui.Label("NameLabel", hud);
		p.healthSlider = Ui.Add<EnergyBar>("HealthBar", hud);
		p.healthSlider.gameObject.AddComponent<EnergyBarToolkit.FilledRendererUGUI>();
		p.shieldSlider = Ui.Add<Slider>("ShieldBar", hud);
		p.shieldSlider.maxValue = 100;
		p.DebugLabel = Ui.Label("DebugLabel", Ui.Obj("DebugPanel", hud, false).transform);

		p.explosionClip = Ui.Clip("Explosion", 1f);
		p.footStep = new[] { Ui.Clip("FootStep", 0.2f) };
		p.shotFX = Ui.Array(4, i => Blank("ShotFX" + i));
		p.explosionFX = Blank("ExplosionFX");
		p.explosionFX.AddComponent<ParticleColor>();
		p.bullets = new[] { Bullet("Bullet", false), Bullet("PowerBullet", false), Bullet("ZombieBullet", true) };
		p.firstShotDelay = 0.2f;
		p.maximumWaitForSecond = 5;
		return go;
	}
}
