/*
 * Registers this class's static [CommandHandler] methods with the debug console while the
 * component exists, so typed commands can change the running match. Start registers the whole type
 * and OnDestroy unregisters it, so the commands work only between those two calls. Handlers reach
 * the local player and match settings through GameManager, which they get either by finding an
 * object named GameManager or through GetInstance. Others go to NetworkManagerCustom, the current
 * Photon room, or the minimap and chat singletons, and a few only log a value back to the console.
 */
using System;
using Opencoding.CommandHandlerSystem;
using Opencoding.Console;
using TanksMP;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.SceneManagement;

public class dmGameConsoleScript : MonoBehaviour
{
	public FogOfWarManager fog;

    // Use this for initialization
    private void Start ()
	{
		// Registration is by type, not by instance, so the static methods marked [CommandHandler]
		// below become console commands.
		CommandHandlers.RegisterCommandHandlers(typeof(dmGameConsoleScript));
	}

	private void OnDestroy()
	{
		// This mirrors the registration in Start, so the commands stop being dispatched once this
		// component is destroyed.
		CommandHandlers.UnregisterCommandHandlers(typeof(dmGameConsoleScript));
	}

	public void DebugConsoleButtonPressed()
	{
		// Simply show the Advanced Debug Console
		DebugConsole.Instance.ShowConsoleInstantly();
		
	}
	
	// This command handler will be invoked when typing in console : 'ChangeFirerate <float number>'
	[CommandHandler]
	static void ChangeFirerate(float value) {
		Debug.Log("Deprecated");
	}

	// This command handler will be invoked when typing in console : 'ChangeMovingSpeed <float number>'
	[CommandHandler]
	static void ChangeMovingSpeed(float value) {
		// The manager is looked up by object name on every call, so the scene must contain an
		// active object named exactly GameManager, and that object must have a local player
		// assigned.
		GameObject.Find("GameManager").transform.GetComponent<GameManager>().localPlayer.moveSpeed = value;
		Debug.Log("change moving speed to " + value);
	}

    // This command handler will be invoked when typing in console : 'ChangeAttackRange <float number>'
    [CommandHandler]
	static void ChangeAttackRange(float value)
	{
		GameObject.Find("GameManager").transform.GetComponent<GameManager>().localPlayer.attackRange = value;
		Debug.Log("change attack range to " + value);
	}
	
	// This command handler will be invoked when typing in console : 'ChangeFramerate <int number>'
	[CommandHandler]
	static void ChangeFramerate(int frame) {
		Application.targetFrameRate = frame;
	}

	[CommandHandler]
	private static void QuitRoom()
	{
		// Photon is disconnected first, and only then is the offline scene loaded by the build
		// index held in NetworkManagerCustom.
		PhotonNetwork.Disconnect();
		SceneManager.LoadScene(NetworkManagerCustom.GetInstance().offlineSceneIndex);
	}
	
	[CommandHandler]
	static void ChangeMaxScore(int value)
	{
		// Only the maxScore field on the found GameManager changes; this method sends nothing to
		// the network.
		GameObject.Find("GameManager").transform.GetComponent<GameManager>().maxScore = value;
	}

	[CommandHandler]
	static void FPSCounterEnable(bool b)
	{
		// FindObjectOfType returns the first active dmFPSCounter, or null if there is none, in
		// which case the next line throws; the command needs a counter in the scene.
		dmFPSCounter fpsCounter = GameObject.FindObjectOfType(typeof(dmFPSCounter)) as dmFPSCounter;
		fpsCounter.enabled = b;
	}

	[CommandHandler]
	static void SetMapFaction(int i)
	{
		GameManager.GetInstance().ChangeShowFaction(i);
	}
	
	[CommandHandler]
	static void GetMapFaction()
	{
		// The value is read from the static FogOfWar.RevealFaction instead of being asked of
		// GameManager, which SetMapFaction uses.
		Debug.Log(FogOfWar.RevealFaction);
	}
	
	[CommandHandler]
	static void SetPlayerFaction(int i)
	{
		GameManager.GetInstance().localPlayer.ChangeFaction(i);
	}
				
	[CommandHandler]
	static void GetPlayerFaction()
	{
		Debug.Log(GameManager.GetInstance().localPlayer.Faction);
	}

	[CommandHandler]
	static void ChangeLOD(int i)
	{
		// Levels outside 0 to 2 are rejected before any switcher is touched: 3 or -1 logs the
		// message and returns, while 2 is applied.
		if (i < 0 || i > 2)
		{
			Debug.Log("범위를 초과하였습니다. [0 - 2]");
			return;
		}
		// Resources.FindObjectsOfTypeAll also returns inactive objects, so switchers on disabled
		// objects get the fixed level too.
		LODSwitcher[] lods = Resources.FindObjectsOfTypeAll<LODSwitcher>();
		foreach (LODSwitcher lod in lods)
		{
			lod.SetFixedLODLevel(i);
		}
	}

	[CommandHandler]
	static void MinimapEnable(bool b)
	{
		GameManager.GetInstance().ui.MinimapEnable(b);
	}

	[CommandHandler]
	static void SetCharacterRangeAndAdapt(float f)
	{
		// This sets both the minimap sight value and the player's RevealerScript range, whereas
		// SetMinimapRange below changes only the minimap value.
		dmMinimapScript.instance.mySightRange = f;
		GameManager.GetInstance().localPlayer.GetComponent<RevealerScript>().ChangeRange(f);
	}
	
	[CommandHandler]
	static void SetMinimapRange(float f)
	{
		dmMinimapScript.instance.mySightRange = f;
	}
	
	[CommandHandler]
	static void MinimapReset()
	{

		GameManager.GetInstance().ui.ResetMinimap();
	}

	[CommandHandler]
	static void AddKillText(int attackerID, int victimID)
	{
		GameManager.GetInstance().localPlayer.TestKillMessage(attackerID, victimID);
	}
	
	[CommandHandler]
	static void SetMaxPlayer(int v)
	{
		// MaxPlayers is a byte, so the int wraps: 256 becomes 0 and -1 becomes 255.
		// PhotonNetwork.room must be non-null, which means the client must be in a room.
		PhotonNetwork.room.MaxPlayers = (byte)v;
	}
	
	[CommandHandler]
	static void SetKill(int v)
	{
		GameManager.GetInstance().localPlayer.GetView().SetKill(v);
	}
	
	[CommandHandler]
	static void SetFirerate(float v)
	{
		// Only the first entry of skillData changes, so the player needs at least one skill.
		GameManager.GetInstance().localPlayer.skillData[0].cooltime = v;
	}
	
	[CommandHandler]
	static void GetTeam()
	{
		Debug.Log(GameManager.GetInstance().localPlayer.GetView().GetTeam());
	}

	[CommandHandler]
	static void SetRoomIsOpen(bool b)
	{
		PhotonNetwork.room.IsOpen = b;
	}

	[CommandHandler]
	static void SwitchRoomIsOpen()
	{
		// This flips the current open state, so calling it twice restores the original value.
		PhotonNetwork.room.IsOpen = !PhotonNetwork.room.IsOpen;
	}
	
	[CommandHandler]
	static void AddPhotonChatLine(string str)
	{
		dmPhotonChat.instance.AddLine(str);
	}
	
	[CommandHandler]
	static void SetHealthTo1()
	{
		GameManager.GetInstance().localPlayer.GetView().SetHealth(1);
	}
	
	[CommandHandler]
	static void SetHealth(int i)
	{
		GameManager.GetInstance().localPlayer.GetView().SetHealth(i);
	}

	[CommandHandler]
	static void LeaveRoom(int i)
	{
		GameManager.GetInstance ().leaveRoom ();
	}

	[CommandHandler]
	static void SubscribeChatChannel(string str)
	{
		// Subscribe takes an array of channel names, so the single name is wrapped in a
		// one-element array.
		dmPhotonChat.instance.chatClient.Subscribe(new string[] { str});	
	}
	
	[CommandHandler]
	static void raiseEventTest(RaiseEventCode raiseEvent)
	{
		// The typed argument is parsed into a RaiseEventCode and passed unchanged to
		// NetworkManagerCustom; the two commands further down send fixed codes through the same
		// call.
		NetworkManagerCustom.GetInstance().PerformPhotonRaiseEvent(raiseEvent);
	}
	
	[CommandHandler]
	static void EnableOutline(bool b)
	{
		GameManager.GetInstance().localPlayer.SetOutlineEnable(b);
	}

	[CommandHandler]
	static void EnableCharacterDebugPanel(bool b)
	{
		GameManager.GetInstance().EnableCharacterDebugPanel(b);
	}

	[CommandHandler]
	static void SetTime()
	{
		NetworkManagerCustom.GetInstance().SetTime(2);
	}

	[CommandHandler]
	static void SetRoundTime()
	{
		NetworkManagerCustom.GetInstance().SetRoundTime(2);
	}

	[CommandHandler]
	static void ChangeToZombie(bool b)
	{
		GameManager.GetInstance().localPlayer.Debug_ChangeThisPlayerToZombie(b);
	}
	
	[CommandHandler]
	static void ResetZombieModeRound()
	{
		NetworkManagerCustom.GetInstance().PerformPhotonRaiseEvent(RaiseEventCode.ResetZombieModeRound);
	}

	[CommandHandler]
	static void Respawn()
	{
			GameManager.GetInstance().localPlayer.CmdRespawn();
	}
	
	[CommandHandler]
	static void PlayerNumberChangedEvent()
	{
		NetworkManagerCustom.GetInstance().PerformPhotonRaiseEvent(RaiseEventCode.PlayerEnterOrExitEvent);
	}
	
	[CommandHandler]
	static void ChangeEnergyBarColor(Color color)
	{
		// The health slider's object must carry a FilledRendererUGUI component, or GetComponent
		// returns null and the assignment throws.
		GameManager.GetInstance().localPlayer.healthSlider.transform.GetComponent<EnergyBarToolkit.FilledRendererUGUI>().spriteBarColor = color;
	}
	
	
	[CommandHandler]
	static void ChangeWorldShader(int val)
	{
		GameManager.GetInstance().ChangeWorldShader(val);
	}
	
	[CommandHandler]
	static void EnableSeeThrough(bool b)
	{
		Color color;
		
		// Only the alpha differs: 1 when enabling and 0 when disabling, with RGB white in both
		// cases.
		if (b)
		{
			color = new Color(1f, 1f, 1f, 1f);
		}	
		else
		{
			color = new Color(1f, 1f, 1f, 0f);
		}

		// Renderer.material returns a per-renderer material instance, so only this player's
		// renderers change, not the shared asset; the log line repeats once per renderer.
		for (int i = 0; i < GameManager.GetInstance().localPlayer.characterRenderers.Length; i++)
		{
			GameManager.GetInstance().localPlayer.characterRenderers[i].material.SetColor("_SeeThroughColor", color);
			Debug.Log("seethrough");
		}
		

	}
	
	[CommandHandler]
	static void tp()
	{
		// The transform position is written directly, so the player jumps to the fixed point
		// within a single frame.
		GameManager.GetInstance().localPlayer.gameObject.transform.position = new Vector3(37, 0, 37);
	}
	
	[CommandHandler]
	static void tp(int i)
	{
		GameManager.GetInstance().localPlayer.gameObject.transform.position = new Vector3(37,0,37);
	}
}
