/*
 * Build creates the first scene in code: the start script, then one DontDestroyManager root with
 * every cross-scene manager as a named child. Some managers get their fields here. AudioManager
 * gets its music source and clips, HttpMgr the server URL from Host, and NetworkManagerCustom the
 * tank from Prefabs, which must already be registered.
 */
using TanksMP;
using UnityEngine;
using UnityEngine.UI;

// Scene 0: the start script that loads "Intro", and the managers that live across scenes.
public static class StartScene
{
	public static void Build()
	{
		Ui.Obj("StartScript").AddComponent<dmStartScript>();

		Transform root = Ui.Obj("DontDestroyManager").transform;
		root.gameObject.AddComponent<DontDestroyManager>();

		Ui.Add<dmManager>("dmManager", root);
		AudioManager audio = Ui.Add<AudioManager>("AudioManager", root);
		// The music source sits beside the effect source that AudioManager.Awake adds for itself.
		audio.musicSource = audio.gameObject.AddComponent<AudioSource>();
		audio.musicSource.loop = true;
		// Index 0 is menu music and 1 battle music, as PlayMusic(index) selects.
		audio.musicClips = new[] { Ui.Clip("MenuMusic", 90f), Ui.Clip("BattleMusic", 90f) };
		audio.buttonSounds = new[] { Ui.Clip("ButtonSound", 0.2f) };
		audio.buyCompleteSound = Ui.Clip("BuyCompleteSound", 1f);

		Ui.Add<GameDataManager>("GameDataManager", root);
		// ip is joined directly with request paths such as signup?packet= in Http_SignUp.
		Ui.Add<HttpMgr>("HttpMgr", root).ip = Host.ServerUrl;
		Ui.Add<dmAccountDataManager>("dmAccountDataManager", root);
		Ui.Add<dmBillingManager>("dmBillingManager", root);
		MessageBox(root);
		Ui.Add<dmPeriodItemManager>("dmPeriodItemManager", root);
		Ui.Add<dmPhotonChat>("dmPhotonChat", root);
		Ui.Add<dmBadWordFilter>("dmBadWordFilter", root);

		NetworkManagerCustom network = Ui.Add<NetworkManagerCustom>("NetworkManager", root);
		network.playerPrefabs = new[] { Prefabs.Tank };
		network.fpsCounter = Ui.Add<CodeStage.AdvancedFPSCounter.AFPSCounter>("FPSCounter", root);
		// The FPS counter exists but starts disabled.
		network.fpsCounter.enabled = false;

		Ui.Add<Encryptor>("Encryptor", root).encrypt = true;
		Ui.Add<optionScript>("Option", root);
		Ui.Add<dmMainSyncManager>("dmMainSyncManager", root);
		Ui.Add<dmGetTouch>("dmGetTouch", root);
	}

	// The top message box: GetChild(0).GetChild(0) is its text, OkButton closes it.
	static void MessageBox(Transform root)
	{
		dmMessageBoxManager box = Ui.Add<dmMessageBoxManager>("dmMessageBoxManager", root);
		// The blocking panel and the message box both start inactive until a message is shown.
		box.blockTouchPanel = Ui.Obj("BlockTouchPanel", box.transform, false);
		box.minimalMessageBox = Ui.Obj("MessageBox", box.transform, false);
		Ui.Label("MessageText", Ui.Obj("Body", box.minimalMessageBox.transform).transform);
		box.button = Ui.Btn("OkButton", box.minimalMessageBox.transform, box.OkButtonPressed);
	}
}
