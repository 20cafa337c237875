using TanksMP;
using UnityEngine;
using UnityEngine.UI;

// The map scenes (build indices 1 and 2 = the room's MapNumber): GameManager with teams, spawn points and the exit
// panel, UIGame with the HUD, dashboard and panels it switches, the camera, the minimap, kill feed and room chat.
public static class MapScene
{
	public static void Register()
	{
		EngineHost.RegisterScene(1, "Map1", Build);
		EngineHost.RegisterScene(2, "Map2", Build);
		Prefabs.Register();
	}

	public static void Build()
	{
		GameManager gm = Ui.Obj("GameManager").AddComponent<GameManager>();
		gm.enable_auto_change_scene = true;
		gm.worldMaterial = new[] { Mat("Ground", Color.white), Mat("Buildings", Color.white) };
		gm.teams = new[] { new Team { name = "Blue", material = Mat("Blue", TeamColors[0]) }, new Team { name = "Red", material = Mat("Red", TeamColors[1]) } };
		gm.spawnPositionParent = Ui.Obj("SpawnPoints");
		for (int i = 0; i < 4; i++)
		{
			GameObject spawn = Ui.Obj("Spawn" + i, gm.spawnPositionParent.transform);
			spawn.transform.position = new Vector3(i % 2 == 0 ? -20 : 20, 0, i < 2 ? -20 : 20);
			spawn.AddComponent<BoxCollider>().size = new Vector3(6, 1, 6);
		}
		gm.FOWManager = Ui.Add<FogOfWarManager>("FogOfWar", null);
		PowerUps();

		Camera();
		Transform canvas = Ui.Obj("Canvas").transform;
		UIGame ui = gm.ui = canvas.gameObject.AddComponent<UIGame>();
		gm.exitGamePanel = Ui.Obj("ExitGamePanel", canvas, false);
		Ui.Label("ExitText", gm.exitGamePanel.transform, "게임을 나가시겠습니까?");
		Ui.Btn("ExitYesButton", gm.exitGamePanel.transform, gm.leaveRoom);
		Hud(ui, canvas);
		Controls(ui, canvas);
		TeamSelect(ui, canvas);
		Dashboard(ui, canvas);
		Panels(ui, canvas);
		Minimap(ui, canvas);

		Ui.Add<dmKillTextScript>("KillFeed", canvas).killText = Ui.Label("KillFeedText", canvas);
		Chat(canvas);
		Ui.Add<dmGameConsoleScript>("GameConsole", null).fog = gm.FOWManager;
		Extras(canvas);
	}

	// Typed line `join NICK [TEAM]`, once the other player is in the room: the others' games greet it (each redraws
	// its own scoreboard row, as OnPhotonPlayerConnected does); with a team it picks it with the calls its game makes
	// (TeamButtonPusshed), then brings its tank as AddPlayer does and sets its health as its tank's Awake does.
	public static string Joined(PhotonPlayer client, string teamName)
	{
		int team = teamName == null ? -1 : System.Array.IndexOf(new[] { "blue", "red" }, teamName.ToLowerInvariant());
		if (teamName != null && team < 0)
			return "team is blue or red";
		if (GameManager.GetInstance() == null)
			return teamName == null ? "" : "no match is open";
		EngineHost.Run(0.1f);
		Others(client, Greet);
		if (team < 0)
			return "";
		string error = null;
		PhotonHost.ActAs(client, () =>
		{
			Room room = PhotonNetwork.room;
			if (room.GetSize()[team] >= 5)
			{
				error = teamName + " team is full";
				return;
			}
			room.AddSize(team, 1);
			PhotonNetwork.player.SetTeam(team);
			PhotonNetwork.player.SetOrder(room.GetSize()[team]);
			Greet();
		});
		if (error != null)
			return error;
		EngineHost.Run(0.5f);
		PhotonHost.ActAs(client, () =>
		{
			GameObject tank = PhotonNetwork.Instantiate("Prefabs/" + NetworkManagerCustom.GetInstance().playerPrefabs[0].name, GameManager.GetInstance().GetSpawnPosition(team), Quaternion.identity, 0);
			tank.name = tank.name + "_" + PhotonNetwork.player.ID;
			tank.AddComponent<OtherDevice>();
			Player p = tank.GetComponent<Player>();
			p.GetView().SetHealth(p.maxHealth);
			p.GetView().SetHasInstantiate(true);
			NetworkManagerCustom.GetInstance().PerformPhotonRaiseEvent(RaiseEventCode.PlayerEnterOrExitEvent);
		});
		return "";
	}

	// On another player's tank: what that player's own device does with it where the others see it. It answers the
	// round reset (its player turns human again, its tank resets), sets its health and, in the zombie mode, its
	// revealer's faction and range whenever its values reset, brings it back after the respawn time and gives a
	// human its kills for a human win.
	sealed class OtherDevice : MonoBehaviour
	{
		Player p;

		void Awake()
		{
			p = GetComponent<Player>();
			PhotonNetwork.OnEventCall += OnEvent;
			NetworkManagerCustom network = NetworkManagerCustom.GetInstance();
			if (network.GetComponent<RoundOver>() == null)
				network.gameObject.AddComponent<RoundOver>();
		}

		// Beside NetworkManagerCustom, whose view carries the round's end to every device.
		sealed class RoundOver : MonoBehaviour
		{
			[PunRPC] void RPC_ZombieRoundOver(bool isZombieWin)
			{
				foreach (OtherDevice d in FindObjectsOfType<OtherDevice>())
					if (!isZombieWin && !d.p.GetView().GetIsZombie())
						PhotonHost.ActAs(d.p.GetView().owner, () => d.p.GetView().AddKill(3));
			}
		}

		void OnDestroy()
		{
			PhotonNetwork.OnEventCall -= OnEvent;
		}

		void OnEvent(byte code, object content, int sender)
		{
			if (code == (byte)RaiseEventCode.ResetZombieModeRound)
				PhotonHost.ActAs(p.GetView().owner, () =>
				{
					p.GetView().SetIsZombie(false);
					p.GetView().RPC("RPC_ZombieModeReset", PhotonTargets.AllViaServer);
				});
		}

		[PunRPC] void RPC_ResetCharValues() { Restore(); }
		[PunRPC] void RPC_ZombieModeReset() { Restore(); }
		[PunRPC] void RespawnCharacter() { Restore(); }
		[PunRPC] void RpcRespawn() { Invoke("Respawn", GameManager.GetInstance().respawnTime); }

		void Respawn()
		{
			PhotonHost.ActAs(p.GetView().owner, () => p.GetView().RPC("RespawnCharacter", PhotonTargets.All));
		}

		void Restore()
		{
			PhotonHost.ActAs(p.GetView().owner, () =>
			{
				p.GetView().SetHealth(p.maxHealth);
				if (p.GetMode() == GameMode.Zombie)
					p.GetView().RPC("SetViewFactionAndVisionRange", PhotonTargets.All, p.GetView().GetIsZombie() ? 1 : 0, (float)p.attackRange);
			});
		}
	}

	// The health, shield and bullet power-ups, each held by its spawner (a scene view for the master's "Destroy").
	static void PowerUps()
	{
		Transform parent = Ui.Obj("PowerUps").transform;
		Spawner<PowerupHealth>("Health", parent, new Vector3(0, 0, 10), 11);
		Spawner<PowerupShield>("Shield", parent, new Vector3(-10, 0, 0), 12);
		Spawner<PowerupBullet>("Bullet", parent, new Vector3(10, 0, 0), 13);
	}

	static void Spawner<T>(string name, Transform parent, Vector3 position, int viewId) where T : Powerup
	{
		GameObject go = Ui.Obj(name + "Spawner", parent);
		go.transform.position = position;
		go.AddComponent<PhotonView>().viewID = viewId;
		GameObject item = Ui.Obj(name + "Powerup");
		item.AddComponent<SphereCollider>().isTrigger = true;
		Ui.Obj(name + "Model", item.transform);
		item.AddComponent<T>().useClip = Ui.Clip(name + "Pickup", 0.5f);
		go.AddComponent<ObjectSpawner>().prefab = EngineHost.MakeAsset(item);
	}

	// The match's frame rate and screen kept on, the game's FPS counter (off until the console turns it on), and a
	// flare: an effect activated at start whose light flickers, gone after its time.
	static void Extras(Transform canvas)
	{
		GameObject options = Ui.Obj("MatchOptions");
		options.AddComponent<SetFrameScript>().frame = 60;
		options.AddComponent<SetLcdNotTurnoff>();
		Text fps = Ui.Label("FpsText", canvas);
		dmFPSCounter counter = fps.gameObject.AddComponent<dmFPSCounter>();
		counter.fpsText = fps;
		counter.enabled = false;
		GameObject flare = Ui.Obj("Flare");
		flare.AddComponent<WFX_LightFlicker>();
		flare.AddComponent<DestorySelf>().dtime = 3;
		flare.AddComponent<XffectComponent>();
		flare.AddComponent<JustActivateThis_Xffect>();
	}

	// Runs an action as each other simulated player that has a tank, but the one named.
	static void Others(PhotonPlayer but, System.Action action)
	{
		foreach (Player p in Object.FindObjectsOfType<Player>())
			if (p.GetView().owner != but && p.GetView().owner != PhotonHost.Local)
				PhotonHost.ActAs(p.GetView().owner, action);
	}

	// The acting player's game redraws its scoreboard row on every device.
	static void Greet()
	{
		NetworkManagerCustom.GetInstance().photonView.RPC("updateDashBoard", PhotonTargets.AllViaServer, PhotonNetwork.player);
	}

	// After `leave NICK`: the other players' games, told that one left, move their own rows up as
	// NetworkManagerCustom._roomUpdateProgress does on each device.
	public static string Reorder(PhotonPlayer gone)
	{
		int team = gone.GetActualTeam(), order = gone.GetOrder();
		EngineHost.Run(0.2f);
		if (team >= 0 && GameManager.GetInstance() != null)
			Others(gone, () =>
			{
				NetworkManagerCustom.GetInstance().reOrdering(team, order);
				Greet();
			});
		return "";
	}

	static Color[] TeamColors => new[] { dmHexColors.GetColor(dmColor.blue), dmHexColors.GetColor(dmColor.red) };

	static Material Mat(string name, Color color)
	{
		Material m = new Material(Shader.Find("Mobile/Diffuse")) { name = name };
		m.color = color;
		return m;
	}

	// The main camera follows the local tank; with no target it tours the camera spots.
	static void Camera()
	{
		GameObject cam = Ui.Obj("Main Camera");
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		FollowTarget follow = cam.AddComponent<FollowTarget>();
		follow.respawnMask = 1 << 9;
		Ui.Add<AudioListener>("AudioListener", cam.transform);
		DynamicDOF dof = cam.AddComponent<DynamicDOF>();
		dof.origin = cam.transform;
		dof.target = Ui.Obj("FocusPoint");
		follow.cameraSpotsParent = Ui.Obj("CameraSpots").transform;
		for (int i = 0; i < 3; i++)
		{
			Transform spot = Ui.Obj("CameraSpot" + i, follow.cameraSpotsParent).transform;
			spot.position = new Vector3(i * 15 - 15, 20, -25);
			spot.rotation = Quaternion.Euler(45, 0, 0);
		}
	}

	static Text Animated(string name, Transform parent, string text = "")
	{
		Text t = Ui.Label(name, parent, text);
		t.gameObject.AddComponent<Animator>();
		return t;
	}

	static void Hud(UIGame ui, Transform canvas)
	{
		ui.scorePanel = Ui.Obj("ScorePanel", canvas, false);
		string[] teams = { "Blue", "Red" };
		ui.teamSize = Ui.Array(2, i => { Slider s = Ui.Add<Slider>(teams[i] + "TeamSize", ui.scorePanel.transform); s.maxValue = 5; return s; });
		ui.teamScore = Ui.Array(2, i => Animated(teams[i] + "TeamScore", ui.scorePanel.transform, "0"));
		ui.timeText = Ui.Label("TimeText", canvas);
		ui.roundTimeText = Ui.Label("RoundTimeText", canvas);
		ui.startTimeText = Animated("StartTimeText", canvas);
		ui.startGameText = Ui.Label("StartGameText", canvas);
		ui.roundWinnerText = Ui.Label("RoundWinnerText", canvas);
		ui.killMessage = Ui.Label("KillMessage", canvas);
		ui.energyBar = Ui.Add<EnergyBar>("UltimateGauge", canvas);
		ui.teamColor = TeamColors;
		ui.characterIcon = Ui.Array(3, i => Ui.Placeholder());
	}

	// The EasyTouch joystick and the attack and skill buttons, each with its cooldown slider and dark cover.
	static void Controls(UIGame ui, Transform canvas)
	{
		ui.EasyTouchCanvas = Ui.Obj("EasyTouchCanvas", canvas, false);
		Transform p = ui.EasyTouchCanvas.transform;
		ui.joystick = new[] { Ui.Add<ETCJoystick>("Joystick", p) };
		string[] names = { "AttackButton", "SkillButton1", "SkillButton2", "SkillButton3" };
		ui.btns = Ui.Array(4, i =>
		{
			ETCButton b = Ui.Add<ETCButton>(names[i], p);
			b.gameObject.AddComponent<Image>();
			Slider cooltime = Ui.Add<Slider>("Cooltime", b.transform);
			cooltime.maxValue = 100;
			return new ButtonController { btn = b, cooltime_slider = cooltime, btnDisableBlack = Ui.Img("DisableBlack", b.transform) };
		});
	}

	// Team choice: the two buttons and each team's five places with the character picture and name.
	static void TeamSelect(UIGame ui, Transform canvas)
	{
		ui.teamSelectPanel = Ui.Obj("TeamSelectPanel", canvas);
		Transform p = ui.teamSelectPanel.transform;
		ui.teamSelectButton = new[] { Ui.Btn("BlueTeamButton", p), Ui.Btn("RedTeamButton", p) };
		ui.teamCharacterImage = new Image[10];
		ui.teamNameText = new Text[10];
		for (int t = 0; t < 2; t++)
		{
			Transform team = Ui.Obj(t == 0 ? "BlueTeam" : "RedTeam", p).transform;
			for (int r = 0; r < 5; r++)
			{
				Transform slot = Ui.Obj("Slot" + (r + 1), team).transform;
				ui.teamCharacterImage[t * 5 + r] = Ui.Img("CharacterImage", slot);
				ui.teamNameText[t * 5 + r] = Ui.Label("NameText", slot);
			}
		}
	}

	// The scoreboard: per team a header (child 0) and five rows of rank, name, kill, death, assist, nation, ping.
	static void Dashboard(UIGame ui, Transform canvas)
	{
		ui.dashboard = Ui.Obj("Dashboard", canvas);
		ui.dashboardFade = ui.dashboard.AddComponent<Image>();
		ui.teamResultImage = new Image[2];
		ui.teamResultImageSprite = new[] { Ui.Placeholder(), Ui.Placeholder() };
		ui.DashBoardTeam = Ui.Array(2, t =>
		{
			GameObject team = Ui.Obj(t == 0 ? "BlueBoard" : "RedBoard", ui.dashboard.transform);
			ui.teamResultImage[t] = Ui.Img("ResultImage", Ui.Obj("Header", team.transform).transform);
			for (int r = 1; r <= 5; r++)
			{
				Transform row = Ui.Obj("Row" + r, team.transform).transform;
				Ui.Img("Rank", row);
				foreach (string c in new[] { "Name", "Kill", "Death", "Assist" })
					Ui.Label(c, row);
				Ui.Img("Nation", row);
				Ui.Label("Ping", row);
			}
			return team;
		});
		ui.dashboardSwitchButton = Ui.Btn("DashboardButton", canvas, () => ui.dashboard.SetActive(!ui.dashboard.activeSelf), false).gameObject;
	}

	// Death and respawn (with the character choice), game result and game over, loading.
	static void Panels(UIGame ui, Transform canvas)
	{
		ui.respawningPanel = Ui.Obj("RespawnPanel", canvas, false);
		Transform p = ui.respawningPanel.transform;
		ui.deathText = Ui.Label("DeathText", p);
		ui.spawnDelayText = Ui.Label("SpawnDelayText", p);
		Ui.Btn("InstantReviveButton", p, ui.InstanlyReviveButtonPressed);
		RespawnScript respawn = ui.respawningPanel.AddComponent<RespawnScript>();
		respawn.buttonContainer = Ui.Obj("CharacterButtons", p).transform;
		respawn.CharacterButtons = Ui.Array(3, i => Ui.Btn("Button" + i, respawn.buttonContainer, () => respawn.CharacterSelectButtonPressed(i)));

		ui.gameResultPanel = Ui.Obj("GameResultPanel", canvas);
		ui.gameOverText = Ui.Label("GameOverText", ui.gameResultPanel.transform);
		ui.ResultText = Ui.Label("ResultText", ui.gameResultPanel.transform);
		ui.gameOverMenu = Ui.Obj("GameOverMenu", canvas, false);
		Ui.Btn("GameOverExitButton", ui.gameOverMenu.transform, () => GameManager.GetInstance().leaveRoom());
		ui.loadingPanel = Ui.Obj("LoadingPanel", canvas, false);
	}

	static void Minimap(UIGame ui, Transform canvas)
	{
		dmMinimapScript map = Ui.Add<dmMinimapScript>("Minimap", canvas);
		map.minimap = Ui.Img("MinimapImage", map.transform);
		map.minimap.rectTransform.sizeDelta = new Vector2(400, 400);
		map.actualMapWidth = map.actualMapHeight = 100;
		map.teamColor = TeamColors;
		map.point_Inst = EngineHost.MakeAsset(Ui.Img("Point", null).gameObject).GetComponent<RectTransform>();
		map.myPoint_Inst = EngineHost.MakeAsset(Ui.Img("MyPoint", null).gameObject).GetComponent<RectTransform>();
		ui.minimapScript = map;
	}

	// The room chat: a scene PhotonView, the input field (opened by the chat button) and the text.
	static void Chat(Transform canvas)
	{
		UGuiRoomChat chat = Ui.Add<UGuiRoomChat>("RoomChat", canvas);
		chat.GetComponent<PhotonView>().viewID = 1;
		chat.maxLine = 8;
		chat.textUi = Ui.Label("RoomChatText", chat.transform);
		chat.inputfield = Ui.Field("RoomChatInput", chat.transform);
		chat.inputfield.onEndEdit.AddListener(s => chat.OnEndEdited());
		chat.inputfield.gameObject.SetActive(false);
		Ui.Btn("ChatButton", chat.transform, chat.ChatStartButtonPressed);
	}
}
