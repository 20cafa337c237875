/*
 * Runs a Photon multiplayer session for a two-team game. It connects to a region, creates or
 * quick-joins rooms with custom properties, and then drives the match inside the room. One
 * instance is kept, and extra copies destroy themselves in Awake. That instance handles Photon
 * raised events, and its fixed PhotonView carries the RPCs declared here. After joining, the
 * master client waits for the map scene and then sends RPC_StartFunc to each player, itself
 * included. That RPC starts team selection and a once-per-second game-control loop. Match state
 * lives in room custom properties, such as game state, timers, team sizes and scores. The master
 * advances these properties and every client reads them to update its own UI.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Photon;
using MovementEffects;
using UnityEngine.SceneManagement;
using ExitGames.Client.Photon;
using Hashtable = ExitGames.Client.Photon.Hashtable;

namespace TanksMP
{
    public class NetworkManagerCustom : Photon.PunBehaviour
    {
        /// <summary>
        /// Set by the first Awake and returned by GetInstance. It is null until an instance has
        /// woken.
        /// </summary>
        private static NetworkManagerCustom instance;
        /// <summary>
        /// When true, OnJoinedLobby calls QuickPlay, so reaching the lobby goes straight into
        /// matchmaking.
        /// </summary>
        public bool startInstantly;
        public int onlineSceneIndex = 1;
        /// <summary>
        /// Build index that OnDisconnectedFromPhoton loads when the client is not already on it.
        /// </summary>
        public int offlineSceneIndex = 0;

        /// <summary>
        /// AddPlayer only uses element 0, and only its name. It prefixes that name with "Prefabs/"
        /// for PhotonNetwork.Instantiate, which loads by resource path.
        /// </summary>
        public GameObject[] playerPrefabs;

        public CodeStage.AdvancedFPSCounter.AFPSCounter fpsCounter;

        /// <summary>
        /// Set by TeamButtonPusshed and polled by _TeamChoose to end its waiting loop. It is
        /// cleared on lobby join and in resetEventValues.
        /// </summary>
        private bool isTeamChoosed;
        private bool isMasterStartToWait;

        public static event System.Action connectionFailedEvent;

        /// <summary>
        /// Joining blocks QuickPlay while a create or join is pending. The two random-room flags
        /// are set by Photon callbacks and polled by _QuickPlayProgress. isDueToLeftRoom is set by
        /// leaveRoom and read in OnDestroy.
        /// </summary>
        private bool Joining = false, isRandomRoomfailed = false, isRandomRoomSuccessed = false, isDueToLeftRoom = false; // 플레이어가 방을 나가서 착탄.
        private bool activated_DoTimeCounter, activated_DoWaitUntilTeamReady;
        /// <summary>
        /// Sent as the game version in ConnectToRegion. Photon only matches players who connect
        /// with the same version string.
        /// </summary>
        public const string appVersion = "1.09";

        private void Awake()
        {
            if (instance == null)   //If there is no instance already
                instance = this;    //Declare this object as an instance
            else if (instance != this)  //If instance already exists and it's not this: 
            {
                // The return stops a duplicate from subscribing to OnEventCall or adding a second
                // PhotonView.
                Destroy(gameObject);    //Destroy this object to enforce the singleton
                return;
            }

            // OnDestroy removes this handler, so the static event does not keep calling a
            // destroyed object.
            PhotonNetwork.OnEventCall += this.OnPhotonRaiseEvent;
            // With autoJoinLobby on, connecting to the master server also enters the default
            // lobby, so OnJoinedLobby and room list updates follow.
            PhotonNetwork.autoJoinLobby = true;

            // 포톤 연결 상태 조정.
            PhotonView v = gameObject.AddComponent<PhotonView>();
            // Every photonView.RPC call in this class goes through this view, so the same ID must
            // exist on every client.
            v.viewID = 999; // 999는 글로벌 이벤트를 위한 뷰 넘버. 모든 클라이언트가 공통으로 가질 수 있다.
        }

        private void OnDestroy()
        {
            PhotonNetwork.OnEventCall -= this.OnPhotonRaiseEvent;
            // isDueToLeftRoom is true only when leaveRoom ran before this object was destroyed. In
            // that case the client also drops its Photon connection; otherwise the connection is
            // kept.
            if (isDueToLeftRoom) // 방을나가서 강제 착탄이면 : '포톤과 연결을 끊는다'
            {
                Debug.Log("그냥 종료되서 OnDestroy");

                isDueToLeftRoom = false;

                if (PhotonNetwork.connected)
                {
                    DM_Disconnect();
                }
            }
            else
            {
                Debug.Log("방을 나가서 OnDestroy");
            }
        }

        public static NetworkManagerCustom GetInstance()
        {
            return instance;
        }

        public void ExitGameByDoubleLogin()
        {
            // Passes _ExitGame to the message box as its callback. _ExitGame disconnects from
            // Photon and quits the application.
            dmMessageBoxManager.instance.AddMessage("중복 로그인되어 종료합니다.", _ExitGame);
        }

        public static void DM_Disconnect() // 포톤 씬 실패했을 경우
        {
            // Disconnects the client from Photon Networking
            if (PhotonNetwork.connected == true)
            {
                PhotonNetwork.Disconnect();
            }
        }

        /// <summary>
        /// Clears Joining and the team flags, so a later QuickPlay or CreateRoom is not blocked by
        /// a stale pending state.
        /// </summary>
        public override void OnLeftRoom()
        {
            // 방을 나감.
            resetEventValues();
        }

        public void QuickPlay() // 즉시 시작.
        {
            // Runs on the MEC Timing scheduler rather than Unity's StartCoroutine. This is why
            // Timing.KillCoroutines in leaveRoom also stops it.
            Timing.RunCoroutine(_QuickPlayProgress());
        }

        public override void OnConnectedToMaster()
        {
            // 이미 로비인데, 여기로 들어오네. OnJoinedLobby가 아니네? 2016.0508
            SetPlayerPropsFromAccountData();
        }

        public void SetTime(int v)
        {
            // PhotonNetwork.room is null outside a room, so SetTime and SetRoundTime must only be
            // called while in one.
            PhotonNetwork.room.SetTime(v);
        }

        public void SetRoundTime(int v)
        {
            PhotonNetwork.room.SetRoundTime(v);
        }

        public static void DM_Connect() // 포톤 씬 실패했을 경우
        {
            if (PhotonNetwork.connected == true)
            {
                return;
            }

            // Sets the hosting option to BestRegion but then connects explicitly to the Korean
            // cloud region (kr). Returns at once if already connected.
            PhotonNetwork.PhotonServerSettings.HostType = ServerSettings.HostingOption.BestRegion;
            PhotonNetwork.ConnectToRegion(CloudRegionCode.kr, appVersion);
        }

        /// <summary>
        /// Returns false and shows a message when the room name is empty or contains a filtered
        /// word. CreateRoom does not call this itself, so callers must check first.
        /// </summary>
        public bool CheckBeforeCreateRoom()
        {
            if (string.IsNullOrEmpty(UIMain.GetInstance().InputField_roomName.text))
            {
                dmMessageBoxManager.instance.AddMessage("방 이름이 없습니다.");
                return false;
            }
            if (dmBadWordFilter.instance.HasBadWord(UIMain.GetInstance().InputField_roomName.text))
            {
                dmMessageBoxManager.instance.AddMessage("방 이름에 비속어가 들어있습니다.");
                return false;
            }

            return true;
        }

        public void CreateRoom()
        {
            // The loading window is hidden again by OnPhotonJoinRoomFailed or OnJoinedLobby.
            UIMain.GetInstance().loadingWindow.SetActive(true);

            string roomName = UIMain.GetInstance().InputField_roomName.text;
            string password = UIMain.GetInstance().InputField_password.text;

            int playTimeDropdownLevel = UIMain.GetInstance().Dropdown_PlayTime.value;
            int gameModeDropdownLevel = UIMain.GetInstance().Dropdown_GameMode.value;
            // The map number is stored one above the UI selection. OnJoinedRoom passes the room's
            // map number (GetMapNum) to LoadLevel as a scene build index, so selection 0 loads
            // scene 1.
            int mapNumberDropdownLevel = UIMain.GetInstance().selectedMapNumber + 1;

            // Match length in seconds. Dropdown 0 gives 300×2 = 600, dropdown 1 gives 300×4 =
            // 1200, and dropdown 2 gives 10800. Any other value keeps 300. _GameControlForAll
            // subtracts 1 per second while Playing.
            int roomTime = 300;
            if (playTimeDropdownLevel == 0)
            {
                roomTime *= 2;
            }
            else if (playTimeDropdownLevel == 1)
            {
                roomTime *= 4;
            }
            else if (playTimeDropdownLevel == 2)
            {
                roomTime = 60 * 60 * 3;
            }
            
            // With automaticallySyncScene on, the master's PhotonNetwork.LoadLevel is followed by
            // the other clients in the room.
            PhotonNetwork.automaticallySyncScene = true;
            SetPlayerPropsFromAccountData();

            // "roundtime" and "starttime" start at the hideAndStopTime sentinel, meaning those
            // countdowns are idle. GameState starts at WaitForGameStartCondition, the first state
            // checked by _GameControlForAll.
            Hashtable customRoomProps = new Hashtable()
            {
                {"time", roomTime},
                {"roundtime", dmTimeCode.hideAndStopTime},
                {"starttime", dmTimeCode.hideAndStopTime},
                {"MapNumber", mapNumberDropdownLevel},
                {"GameMode", gameModeDropdownLevel},

                {"GamePerRounds", 1},
                {"LevelName", "Intro"},
                {"RoomState", "False"},

                {"isStartConditionReady", false},
                {"HasStarted", false},
                {"GameState", GameStateForMaster.WaitForGameStartCondition },
            };

            // A room with no password gets "@None". QuickPlay's JoinRandomRoom filters on that
            // same value, so random joins only land in rooms without a password.
            if (!string.IsNullOrEmpty(password))
            {
                customRoomProps.Add("PassWord", password);
            }
            else
            {
                customRoomProps.Add("PassWord", "@None");
            }

            // Only these keys are visible to clients in the lobby room list. The remaining
            // properties are seen only after joining.
            string[] customRoomPropertiesForLobby = { "GamePerRounds", "TimeRoom", "LevelName", "RoomState", "PassWord", "isStartConditionReady", "HasStarted", "GameMode", "MapNumber" };
            // MaxPlayers 10 matches two teams capped at 5 each in TeamButtonPusshed.
            // CleanupCacheOnLeave drops a leaving player's cached events and instantiated objects
            // from the room.
            PhotonNetwork.CreateRoom(roomName, new RoomOptions() { MaxPlayers = 10, CleanupCacheOnLeave = true, CustomRoomProperties = customRoomProps, CustomRoomPropertiesForLobby = customRoomPropertiesForLobby }, null);
            // Cleared by resetEventValues on join, join failure or leave.
            Joining = true;
        }

        IEnumerator<float> _QuickPlayProgress()
        {
            // Quick play needs a live connection and no join already pending; otherwise it stops
            // without doing anything.
            if (!PhotonNetwork.connected || Joining==true)
            {
                Debug.Log("포톤 접속이 안되어있거나 이미 참가중이다.");
                Debug.Log("연결 : " + PhotonNetwork.connected + "참가중 : " + Joining);
                yield break;
            }
            SetPlayerPropsFromAccountData();

            // Asks only for rooms whose "PassWord" is "@None", with a 10-player maximum. The
            // result arrives later through OnJoinedRoom or OnPhotonRandomJoinFailed.
            PhotonNetwork.JoinRandomRoom(new ExitGames.Client.Photon.Hashtable() { { "PassWord", "@None" } }, 10);
            // Polls every 0.1 s, up to 100 times (about 10 s). Success ends the coroutine. Failure
            // breaks out to create a room. If neither flag is seen by poll 99, it gives up.
            for(int i=0;i<100;i++)
            {
                yield return Timing.WaitForSeconds(0.1f);

                if(isRandomRoomSuccessed)
                {
                    Debug.Log("랜덤방 들어가기 성공");

                    // Cleared here because a later quick play reuses the same flag.
                    isRandomRoomSuccessed = false;
                    yield break;
                }
                else
                {
                    if (isRandomRoomfailed == true)
                    {
                        Debug.Log("랜덤방 들어가기 실패. 방생성 시도");
                        // Cleared so the next quick play does not read a failure left over from
                        // this one.
                        isRandomRoomfailed = false;
                        break;
                    }
                    else
                    {
                        if (i == 99)
                        {
                            Debug.Log("isRandomRoomfailed 값을 받을 수 없다.");
                            yield break;
                        }
                    }
                }
            }
            Debug.Log("랜덤 방 생성");

            PhotonNetwork.automaticallySyncScene = true;
            // Random.Range with ints excludes the upper bound, so names run from "Room 0" to "Room
            // 9998". JoinOrCreateRoom joins the room instead of failing if that name already
            // exists.
            string roomName = string.Format("Room {0}", Random.Range(0, 9999));

            // Defaults differ from CreateRoom: normal mode, 600 s, map 1, and GamePerRounds stored
            // as the string "0" rather than an int.
            ExitGames.Client.Photon.Hashtable customRoomProps = new ExitGames.Client.Photon.Hashtable()
            {
                {"GameMode", RoomMode.Normal},
                {"time", 600},
                {"roundtime", dmTimeCode.hideAndStopTime},
                {"starttime", dmTimeCode.hideAndStopTime},
                {"MapNumber", 1},

                {"GamePerRounds", "0"},
                {"LevelName", "intro"},
                {"RoomState", "False"},

                { "PassWord", "@None" },
                {"isStartConditionReady", false},
                {"HasStarted", false},
                {"GameState", GameStateForMaster.WaitForGameStartCondition },
            };
            string[] roomPropsInLobby = { "GamePerRounds", "TimeRoom", "LevelName", "RoomState", "PassWord", "isStartConditionReady", "HasStarted", "GameMode", "MapNumber" };

            PhotonNetwork.JoinOrCreateRoom(roomName, new RoomOptions() { MaxPlayers = 10, CleanupCacheOnLeave = true, CustomRoomProperties = customRoomProps, CustomRoomPropertiesForLobby = roomPropsInLobby }, null);
            Joining = true;
        }

        /// <summary>
        /// Sends a reliable event with no content to ReceiverGroup.All, so the sender handles it
        /// too in OnPhotonRaiseEvent. ReplaceCache keeps the latest event of this code in the room
        /// cache, so players who join later also receive it.
        /// </summary>
        public void PerformPhotonRaiseEvent(RaiseEventCode raiseEventCode)
        {
            RaiseEventOptions options = RaiseEventOptions.Default;
            options.CachingOption = EventCaching.ReplaceCache;
            options.Receivers = ReceiverGroup.All;
            PhotonNetwork.RaiseEvent((byte)raiseEventCode, null, true, options); // bool true = reliable, 
        }

        void OnPhotonRaiseEvent(byte eventcode, object content, int senderid)
        {
            if ((byte)RaiseEventCode.PlayerEnterEvent == eventcode)
            {
                // CancelWith ties each handler coroutine to this GameObject, so it stops if the
                // object is destroyed. Event codes not listed here are ignored.
                Timing.RunCoroutine(_PlayerEnterEvent().CancelWith(base.gameObject));
            }
            else if ((byte)RaiseEventCode.PlayerEnterOrExitEvent == eventcode)
            {
                Timing.RunCoroutine(_PlayerEnterOrExitEvent().CancelWith(base.gameObject));
            }
            else if ((byte)RaiseEventCode.ResetZombieModeRound == eventcode)
            {
                Timing.RunCoroutine(_ResetZombieModeRound().CancelWith(base.gameObject));
            }
            else if ((byte)RaiseEventCode.ChangeSomeOneToZombie == eventcode)
            {
                Timing.RunCoroutine(_ChangeSomeOneToZombie().CancelWith(base.gameObject));
            }
        }

        IEnumerator<float> _PlayerEnterEvent()
        {
            yield return Timing.WaitForSeconds(0.01f);
            
        }

        IEnumerator<float> _ChangeSomeOneToZombie()
        {
            yield return Timing.WaitForSeconds(0.01f);

            // Only the master picks the player, so exactly one random Player object is converted
            // per event. Random.Range(0, Length) yields a valid index from 0 to Length-1.
            if(PhotonNetwork.isMasterClient == true)
            {
                Player[] playerArray = FindObjectsOfType(typeof(Player)) as Player[];

                int rand = Random.Range(0, playerArray.Length);
                playerArray[rand].ChangeThisPlayerToZombie(true);
            }
        }

        IEnumerator<float> _ResetZombieModeRound()
        {
            // Unity's bool conversion on the object treats both null and destroyed players as
            // false, so clients without a spawned player skip the reset.
            if(GameManager.GetInstance().localPlayer == false)
            {
                yield break;
            }

            // Each client resets only its own player and broadcasts that reset by RPC.
            GameManager.GetInstance().localPlayer.GetView().SetIsZombie(false);
            GameManager.GetInstance().localPlayer.GetView().RPC("RPC_ZombieModeReset", PhotonTargets.AllViaServer);

            // After 0.5 s the master raises PlayerEnterOrExitEvent, so every client recolours
            // players and the master rechecks end conditions after the zombie flags are cleared.
            yield return Timing.WaitForSeconds(0.5f);
            if (PhotonNetwork.isMasterClient == true)
            {
                PerformPhotonRaiseEvent(RaiseEventCode.PlayerEnterOrExitEvent);
            }

            GameManager.GetInstance().localPlayer.GetView().RPC("RPC_RemoveAllMineOfThisView", PhotonTargets.AllViaServer);
            
            if (PhotonNetwork.isMasterClient == true)
            {
                // Restarts the zombie round: 90 s of round time and a 10 s countdown.
                // _GameControlForAll decrements both, and when the countdown reaches 0 it raises
                // ChangeSomeOneToZombie.
                PhotonNetwork.room.SetRoundTime(90); // 90으로 다시 셋팅.
                PhotonNetwork.room.SetStartTime(10);
            }
        }

        IEnumerator<float> _PlayerEnterOrExitEvent()
        {
            yield return Timing.WaitForSeconds(0.1f);

            if(GameManager.GetInstance().localPlayer == false)
            {
                yield break;
            }

            // Rebuilds the minimap, then recolours every Player object. The argument is true for
            // teammates of the local player and false for opponents.
            GameManager.GetInstance().ui.ResetMinimap();

            int thisClientTeam = GameManager.GetInstance().localPlayer.GetView().GetTeam();
            Player[] playerArray = (FindObjectsOfType(typeof(Player)) as Player[]);

            foreach (Player player in playerArray)
            {
                player.SetPlayerComponentsColor(thisClientTeam == player.GetView().GetTeam());
            }

            yield return Timing.WaitForSeconds(0.1f);
            if(PhotonNetwork.isMasterClient == true)
            {
                if (GameManager.GetInstance().IsGameOver() == true)
                {
                    // AllBufferedViaServer keeps the RPC in the room buffer, so clients that join
                    // later also run the game-over handling.
                    photonView.RPC("RpcGameOver_NMC", PhotonTargets.AllBufferedViaServer);
                }
                else if (PhotonNetwork.room.GetMode() == RoomMode.ZombieSurvival && GameManager.GetInstance().CheckIsThereNoZombie() == true)
                {
                    // A zombie round counts as finished by humans when the start countdown has
                    // ended (sentinel), the round timer is still running, and the state is past
                    // SayGameStart. This event is also raised after a player leaves.
                    if (PhotonNetwork.room.GetStartTime() == dmTimeCode.hideAndStopTime && PhotonNetwork.room.GetRoundTime() != dmTimeCode.hideAndStopTime)
                    {
                        // 타임 관련한 로직이 이리저리 꼬여있다. 하지만 작업의 편의상 아래와 같이 진행한다.
                        if (PhotonNetwork.room.GetGameState() > GameStateForMaster.SayGameStart)
                        {
                            GetInstance().cmdZombieRoundOver(false);
                        }
                    }
                }
            }
        }

        public override void OnFailedToConnectToPhoton(DisconnectCause cause)
        {
            Debug.Log("연결 실패"+cause);

            // The event is null when nothing has subscribed, hence the check before invoking it.
            if (null != connectionFailedEvent)
            {
                connectionFailedEvent();
            }
        }

        public override void OnConnectionFail(DisconnectCause cause)
        {
            if (null != connectionFailedEvent)
            {
                connectionFailedEvent();
            }
        }

        /// <summary>
        /// Uses "[None]" when the nickname is empty. currentSelected must hold at least four
        /// entries: character, rifle, pistol and sniper, in that order.
        /// </summary>
        public void SetPlayerPropsFromAccountData()
        {
            if (string.IsNullOrEmpty(dmAccountDataManager.instance.nickname))
            {
                PhotonNetwork.playerName = "[None]";
            }
            else
            {
                PhotonNetwork.playerName = dmAccountDataManager.instance.nickname;
            }

            var currentSelected = dmAccountDataManager.instance.currentSelected;
            PhotonNetwork.player.SetCurrentCharacter(currentSelected[0]);
            PhotonNetwork.player.SetCurrentRifle(currentSelected[1]);
            PhotonNetwork.player.SetCurrentPistol(currentSelected[2]);
            PhotonNetwork.player.SetCurrentSniper(currentSelected[3]);
        }

        public override void OnPhotonRandomJoinFailed(object[] codeAndMsg)
        {
            Debug.Log("방을 못찾아 직접 만든다.");
            // Picked up by the _QuickPlayProgress polling loop, which then falls through to
            // JoinOrCreateRoom.
            isRandomRoomfailed = true;
        }

        public override void OnPhotonJoinRoomFailed(object[] codeAndMsg)
        {
            Debug.Log("OnPhotonJoinRoomFailed");
            // Undoes the loading UI and timeout started for the join attempt. It then reports the
            // error code and clears Joining through resetEventValues.
            UIMain.GetInstance().loadingWindow.SetActive(false);
            UIMain.GetInstance().StopCountTimeout();

            if ((short)codeAndMsg[0] == ErrorCode.GameFull) // 방이 득찼다.
            {
                dmMessageBoxManager.instance.AddMessage("방이 득찼다.");
            }
            else if ((short)codeAndMsg[0] == ErrorCode.GameClosed) // 방이 닫혔다.
            {
                dmMessageBoxManager.instance.AddMessage("방이 닫혔다.");
            }
            else if ((short)codeAndMsg[0] == ErrorCode.GameDoesNotExist) // 방이 없다.
            {
                dmMessageBoxManager.instance.AddMessage("방이 없다.");
            }
            else
            {
                Debug.Log("오류.");
            }

            resetEventValues();
        }

        public override void OnPhotonCreateRoomFailed(object[] codeAndMsg)
        {
            if (null != connectionFailedEvent)
            {
                connectionFailedEvent();
            }

            // Clears Joining so another create or quick play can start.
            resetEventValues();
        }

        public override void OnCreatedRoom()
        {
            // Runs only on the client that created the room. It starts two-slot arrays for team
            // sizes and scores, with index 0 for the blue team and index 1 for the red team, as
            // TeamButtonPusshed maps them.
            Hashtable hash = new Hashtable();
            hash.Add("size", new int[2]);
            hash.Add("score", new int[2]);

            PhotonNetwork.room.SetCustomProperties(hash);
        }

        // 막 로비에 왔다. 나갔다 들어왔을때도 해당 함수로 들어온다.
        public override void OnJoinedLobby()
        {
            Debug.Log("Enter Lobby");

            isTeamChoosed = false;
            UIMain.GetInstance().loadingWindow.SetActive(false);

            // startInstantly skips the lobby UI and starts matchmaking at once.
            if(startInstantly)
            {
                QuickPlay();
            }
        }

        /// <summary>
        /// isRandomRoomfailed is not touched here, because _QuickPlayProgress clears that flag
        /// itself when it reads it.
        /// </summary>
        public void resetEventValues()
        {
            Joining = false;
            isRandomRoomSuccessed = false;

            isTeamChoosed = false;

            isMasterStartToWait = false;
            activated_DoTimeCounter = activated_DoWaitUntilTeamReady = false;
        }

        public override void OnJoinedRoom()
        {
            Debug.Log("OnJoinedRoom");
            // Resets first and then raises the success flag, so the polling loop in
            // _QuickPlayProgress sees the success.
            resetEventValues();
            isRandomRoomSuccessed = true;

            // 방 진입 직후 맵 강제 로드.
            PhotonNetwork.LoadLevel(PhotonNetwork.room.GetMapNum());

            // RpcGameOver_NMC closes finished rooms. A client joining such a room is told the game
            // has ended and sent back through leaveRoom. The map load has already been requested
            // at this point.
            if (PhotonNetwork.room.IsOpen == false)
            {
                dmMessageBoxManager.instance.AddMessage("게임이 이미 종료되었습니다.", leaveRoom);
                return;
            }

            // Non-master clients wait here for RPC_StartFunc, which the master sends from its
            // OnPhotonPlayerConnected.
            if (PhotonNetwork.isMasterClient == false)
            {
                return;
            }

            // 마스터 클라이언트만 들어옴.
            Timing.RunCoroutine(_WaitForSceneChange());
        }
        
        public void leaveRoom()
        {
            // 방에서 나갔음으로 방에서 하는 채팅채널에서 뺀다.
            dmPhotonChat.instance.ChangeChatModeToMenu(PhotonNetwork.room.Name);
            // Makes OnDestroy disconnect from Photon when this object is torn down after a
            // deliberate leave.
            isDueToLeftRoom = true; // 의도적으로 나갔으면 껐다 켰다 하는 스크립트가 있으므로 아래 문구를 오버라이드. 

            // Stops every Timing coroutine, including the game loop and team selection, before the
            // room is left. Those loops read PhotonNetwork.room, which is null once outside a
            // room.
            Timing.KillCoroutines();
            PhotonNetwork.LeaveRoom();

            SceneManager.LoadScene("Intro");
        }

        IEnumerator<float> _WaitForSceneChange()
        {
            // Checks once per frame until the loaded scene's build index equals the room's map
            // number, so the team buttons and UI exist before setup starts.
            while (SceneManager.GetActiveScene().buildIndex != PhotonNetwork.room.GetMapNum())
            {
                yield return 0f;
            }

            // Calls the join handler on itself, so the master gets the same dashboard refresh and
            // RPC_StartFunc as any player who joins.
            OnPhotonPlayerConnected(PhotonNetwork.player);
        }

        public void TeamButtonPusshed(UnityEngine.UI.Button button)
        {
            // BlueTeamButton maps to team 0 and RedTeamButton to team 1. Any other button name
            // falls back to team 0.
            int i = 0;
            if (button.name == "BlueTeamButton")
            {
                i = 0;
            }
            if (button.name == "RedTeamButton")
            {
                i = 1;
            }

            // A team is full at 5 players, matching the room's 10-player maximum.
            if(PhotonNetwork.room.GetSize()[i] < 5) // 5인 이상이면 못들어오게 막는다.
            {
                // Both buttons are disabled at once, so a player can pick a team only once.
                GameManager.GetInstance().ui.teamSelectButton[0].interactable = false;
                GameManager.GetInstance().ui.teamSelectButton[1].interactable = false;

                PhotonNetwork.room.AddSize( i , 1 );

                PhotonNetwork.player.SetTeam(i);
                // The order is the team size after this player is added. For example, blue with 2
                // players becomes 3, and the new player gets order 3.
                PhotonNetwork.player.SetOrder(PhotonNetwork.room.GetSize()[i]);

                isTeamChoosed = true;

                // Every client rebuilds its dashboard entry for the team the player just picked.
                photonView.RPC("updateDashBoard", PhotonTargets.AllViaServer, new object[] { PhotonNetwork.player });
            }
            else
            {
                return;
            }
        }
        [PunRPC]
        public void updateDashBoard(PhotonPlayer player)
        {
            Debug.Log("RPC_updateDashBoard");
            GameManager.GetInstance().ui.OnTeamDataChanged(player);
        }

        /// <summary>
        /// Keeps each team's order numbers contiguous after someone leaves. With orders 1, 2 and 3,
        /// if player 2 leaves, player 3 becomes 2 and player 1 stays. Players on the other team do
        /// not change.
        /// </summary>
        public void reOrdering(int outPlayerTeam, int outPlayerOrder)
        {
            int myOrder = PhotonNetwork.player.GetOrder();
            int myTeam = PhotonNetwork.player.GetActualTeam(); // 비정상 접속자를 구분하기 위해 팀을 변수로 가져옴.

            if (myTeam != outPlayerTeam)
            {
                Debug.Log("난 이 팀과 무관해서 순번을 안바꿨다.");
                return;
            }

            if (myOrder > outPlayerOrder) // 순번이 빠진사람보다 높다.
            {
                myOrder--;
                PhotonNetwork.player.SetOrder(myOrder);
            }
            else
            {
                return;
            }
        }


        public override void OnPhotonPlayerConnected(PhotonPlayer player)
        {
            dmPhotonChat.instance.AddLine(player.NickName + " 님이 접속했습니다.");

            Debug.Log("OnPhotonPlayerConnected");

            // Team -1 marks a player who has not picked a team yet. OnPhotonPlayerDisconnected
            // skips such players.
            if (PhotonNetwork.isMasterClient == false)
            {
                // 방에 들어온 플레이어의 팀을 -1 로 셋팅한다.
                player.SetTeam(-1);
            }

            // The dashboard is cleared locally and then refilled by updateDashBoard RPCs from each
            // client.
            GameManager.GetInstance().ui.ResetDashBoard();
            photonView.RPC("updateDashBoard", PhotonTargets.AllViaServer, new object[] { PhotonNetwork.player });

            if (PhotonNetwork.isMasterClient == false)
            {
                return;
            }

            player.Clear();
            // Sent only to the new player, so each client runs its own game loop and team
            // selection exactly once per join.
            photonView.RPC("RPC_StartFunc", player);
        }

        [PunRPC]
        protected void RPC_StartFunc()
        {
            // Starts the per-second match loop and the team picker on the receiving client.
            Timing.RunCoroutine(_GameControlForAll());

            Timing.RunCoroutine(_TeamChoose());


            // A player who joins after the start message has passed gets the start text cleared
            // straight away.
            if (PhotonNetwork.room.GetGameState() > GameStateForMaster.SayGameStart)
            {
                GameManager.GetInstance().ui.startGameText.text = string.Empty;
            }
            // Normal mode has no round or start countdown, so those timer labels are hidden.
            if (PhotonNetwork.room.GetMode() == RoomMode.Normal)
            {
                GameManager.GetInstance().ui.roundTimeText.enabled = false;
                GameManager.GetInstance().ui.startTimeText.enabled = false;
            }
        }

        /// <summary>
        /// Finds the two team buttons by name in the loaded map scene and hooks them to
        /// TeamButtonPusshed. Every 0.1 s it enables each button while its team has fewer than 5
        /// players. After a pick it waits 0.5 s, switches to the in-game UI and spawns the player.
        /// </summary>
        IEnumerator<float> _TeamChoose()
        {
            Debug.Log("_TeamChoose");
            UnityEngine.UI.Button blueTeamButton = GameObject.Find("BlueTeamButton").GetComponent<UnityEngine.UI.Button>();
            UnityEngine.UI.Button redTeamButton = GameObject.Find("RedTeamButton").GetComponent<UnityEngine.UI.Button>();

            blueTeamButton.onClick.AddListener(() => { TeamButtonPusshed(blueTeamButton); });
            redTeamButton.onClick.AddListener(() => { TeamButtonPusshed(redTeamButton); });


            while (true)
            {
                // 버튼 비활성화.
                if (PhotonNetwork.room.GetSize()[0] >= 5)
                {
                    blueTeamButton.interactable = false;
                }
                else if (PhotonNetwork.room.GetSize()[0] < 5)
                {
                    blueTeamButton.interactable = true;
                }

                if (PhotonNetwork.room.GetSize()[1] >= 5)
                {
                    redTeamButton.interactable = false;
                }
                else if (PhotonNetwork.room.GetSize()[1] < 5)
                {
                    redTeamButton.interactable = true;
                }

                yield return Timing.WaitForSeconds(0.1f);
                if (isTeamChoosed)
                {
                    break;
                }
            }

            yield return Timing.WaitForSeconds(0.5f);
            GameManager.GetInstance().ui.SetUIWithCurrState (GameUIState.InGame);
            AddPlayer();
        }

        IEnumerator<float> _GameControlForAll() // 경기의 진행상황 체크.
        {
            // Ticks once per second through a state machine held in the room's GameState. The
            // states run WaitForGameStartCondition, SayGameStart, Playing, GameResult, then
            // GameOver. The master writes every transition, and each client reacts to the shared
            // value.
            int frame = -1;
            while (true)
            {
                yield return Timing.WaitForSeconds(1.0f);
                
                // 최초 반복문 진입과 동시에 일어히는 오류를 막는다.
                // 포톤은 방에 진입하기 전에 내 정보를 등록하고 방에 진입하기 때문이다.

                frame++;
                // frame starts at -1, so it cycles 0 to 4, and ping is published on the first tick
                // and then every fifth second.
                frame %= 5;

                // 5초에 한번 갱신
                if (frame == 0)
                {
                    PhotonNetwork.player.SetPing(PhotonNetwork.GetPing());
                }

                if (PhotonNetwork.room.GetGameState() == GameStateForMaster.WaitForGameStartCondition) // 게임 시작 조건을 기다린다.
                {
                    if (PhotonNetwork.isMasterClient == true)
                    {
                        // A normal match starts once both teams have at least one player. Zombie
                        // mode starts once there are at least two players in total.
                        if (PhotonNetwork.room.GetMode() == RoomMode.Normal && PhotonNetwork.room.GetSize()[0] > 0 && PhotonNetwork.room.GetSize()[1] > 0)
                        {
                            PhotonNetwork.room.SetGameState(GameStateForMaster.SayGameStart);
                        }
                        if (PhotonNetwork.room.GetMode() == RoomMode.ZombieSurvival && (PhotonNetwork.room.GetSize()[0] + PhotonNetwork.room.GetSize()[1]) > 1)
                        {
                            PhotonNetwork.room.SetGameState(GameStateForMaster.SayGameStart);
                        }
                    }
                }
                
                if (PhotonNetwork.room.GetGameState() == GameStateForMaster.SayGameStart) // 게임 시작을 알립니다.
                {
                    GameManager.GetInstance().ui.startGameText.text = "게임을 시작합니다.";
                    // This 3 s banner wait pauses only this client's loop. The master switches to
                    // Playing when its own wait ends.
                    yield return Timing.WaitForSeconds(3f);
                    GameManager.GetInstance().ui.startGameText.text = string.Empty;
                    GameManager.GetInstance().ui.dashboard.SetActive(false);
                    
                    if (PhotonNetwork.room.GetMode() == RoomMode.Normal)
                    {
                        if (GameManager.GetInstance().localPlayer != null)
                            GameManager.GetInstance().localPlayer.ResetPosition();
                        GameManager.GetInstance().ui.roundTimeText.enabled = false;
                        GameManager.GetInstance().ui.startTimeText.enabled = false;
                    }

                    if (PhotonNetwork.room.GetMode() == RoomMode.ZombieSurvival && PhotonNetwork.isMasterClient == true)
                    {
                        // Zombie mode begins its first round through the same reset event that
                        // later rounds use.
                        PerformPhotonRaiseEvent(RaiseEventCode.ResetZombieModeRound);
                    }

                    // 다른 클라이언트의 숫자타임이 3초보다 일찍 지났을 수 있다. 바로 시작한다.
                    if (PhotonNetwork.isMasterClient == true)
                    {
                        PhotonNetwork.room.SetGameState(GameStateForMaster.Playing);
                    }
                }

                if (PhotonNetwork.room.GetGameState()  == GameStateForMaster.Playing && PhotonNetwork.isMasterClient == true)
                { // 경기가 진행 중이다.
                    // Only the master counts time down. For example, a time of 600 takes 600 ticks
                    // to reach 0, and the next tick moves the state to GameResult.
                    if (PhotonNetwork.room.GetTime() > 0)
                    {
                        PhotonNetwork.room.AddTime(-1); // 1 깎아준다.

                        if (PhotonNetwork.room.GetMode() == RoomMode.ZombieSurvival)
                        {
                            // The round timer counts from 90 down to 0. At 0 it is parked at the
                            // sentinel and the round is ended with isZombieWin false, which shows
                            // "Human Win." to every client.
                            if (PhotonNetwork.room.GetRoundTime() != dmTimeCode.hideAndStopTime)
                            {
                                PhotonNetwork.room.AddRoundTime(-1); // 1 깎아준다.
                                // 90을 들고 있다가 0이 되면..
                                if (PhotonNetwork.room.GetRoundTime() == 0)
                                {
                                    // 스톱. 좀비들 승리.
                                    PhotonNetwork.room.SetRoundTime(dmTimeCode.hideAndStopTime);
                                    cmdZombieRoundOver(false);
                                }
                            }
                            // The start countdown counts from 10 down to 0. At 0 it is parked at
                            // the sentinel and one random player is turned into a zombie.
                            if (PhotonNetwork.room.GetStartTime() != dmTimeCode.hideAndStopTime)
                            {
                                PhotonNetwork.room.AddStartTime(-1); // 1 깎아준다.
                                // 10을 들고 있다가 0이 되면..
                                if (PhotonNetwork.room.GetStartTime() == 0)
                                {
                                    // 스톱. 좀비 전환  진행.
                                    PhotonNetwork.room.SetStartTime(dmTimeCode.hideAndStopTime);
                                    PerformPhotonRaiseEvent(RaiseEventCode.ChangeSomeOneToZombie);
                                }
                            }
                        }
                    }
                    else
                    { // (0) 이 되면 모든 클라이언트가 게임 종료를 한다.
                        PhotonNetwork.room.SetGameState(GameStateForMaster.GameResult);
                    }
                }

                if (PhotonNetwork.room.GetGameState()  == GameStateForMaster.GameResult && PhotonNetwork.isMasterClient == true)
                {
                    // Broadcasts game over as a buffered RPC, shows results for 3 s, then sets
                    // GameOver so every client's loop ends.
                    photonView.RPC("RpcGameOver_NMC", PhotonTargets.AllBufferedViaServer);
                    yield return Timing.WaitForSeconds(3f); // 3초 있다가 결과창 확인.
                    PhotonNetwork.room.SetGameState(GameStateForMaster.GameOver);
                }

                if (PhotonNetwork.room.GetGameState()  == GameStateForMaster.GameOver)
                { // 경기가 끝났다.
                    Debug.Log("Game Over");
                    // Each client's loop stops here after showing the game-over UI.
                    GameManager.GetInstance().ui.ShowGameOver();
                    yield break;
                }
            }
        }

        public bool GetHasStarted()
        {
            // Casts the room property straight to bool, so the key must have been set when the
            // room was created, as CreateRoom and quick play do.
            return (bool)PhotonNetwork.room.CustomProperties["HasStarted"];
        }

        public void SetHasStarted(bool b)
        {
            PhotonNetwork.room.SetCustomProperties(new Hashtable() { { "HasStarted", b } });
        }

        public bool GetIsStartConditionReady()
        {
            return (bool)PhotonNetwork.room.CustomProperties["isStartConditionReady"];
        }

        public void SetIsStartConditionReady(bool b)
        {
            PhotonNetwork.room.SetCustomProperties(new Hashtable() { { "isStartConditionReady", b } });
        }

        public void cmdZombieRoundOver(bool isZombieWin)
        {
            // Sent to all clients via the server, so the sender runs _ZombieRoundOver in the same
            // order as everyone else.
            photonView.RPC("RPC_ZombieRoundOver", PhotonTargets.AllViaServer, isZombieWin);
        }

        [PunRPC]
        public void RPC_ZombieRoundOver(bool isZombieWin)
        {
            Timing.RunCoroutine(_ZombieRoundOver(isZombieWin));
        }

        IEnumerator<float> _ZombieRoundOver(bool isZombieWin)
        {
            // The master stops the round timer, so _GameControlForAll does not end the same round
            // twice.
            if (PhotonNetwork.isMasterClient == true)
            {
                PhotonNetwork.room.SetRoundTime(dmTimeCode.hideAndStopTime);
            }

            if (isZombieWin == false)
            {
                GameManager.GetInstance().ui.roundWinnerText.text = "Human Win.";
                if (PhotonNetwork.isMasterClient == true)
                    PhotonNetwork.room.AddScore(0);
                if (GameManager.GetInstance().localPlayer != null)
                {
                    if (GameManager.GetInstance().localPlayer.GetView().GetIsZombie() == false)
                    {
                        GameManager.GetInstance().localPlayer.GetView().AddKill(3);
                    }
                }
            }
            else
            {
                GameManager.GetInstance().ui.roundWinnerText.text = "Zombie Win.";
                if (PhotonNetwork.isMasterClient == true)
                    PhotonNetwork.room.AddScore(1);
            }

            yield return Timing.WaitForSeconds(3f);
            GameManager.GetInstance().ui.roundWinnerText.text = string.Empty;

            // After 3 s of the winner text, the master raises the reset event, which starts the
            // next zombie round.
            if (PhotonNetwork.isMasterClient)
            {
                PerformPhotonRaiseEvent(RaiseEventCode.ResetZombieModeRound);
            }
        }

        [PunRPC]
        protected void RpcGameOver_NMC()
        {
            GameManager.GetInstance().isInstantReviveButtonPressed = true;

            // The master zeroes the timers and closes the room, so a later join sees IsOpen false
            // and leaves.
            if (PhotonNetwork.isMasterClient)
            {
                PhotonNetwork.room.SetTime(0);
                PhotonNetwork.room.SetStartTime(dmTimeCode.hideAndStopTime);
                PhotonNetwork.room.SetRoundTime(dmTimeCode.hideAndStopTime);

                PhotonNetwork.room.IsOpen = false;
            }


            int[] scores = PhotonNetwork.room.GetScore();

            // A tie gives -1, otherwise the index of the higher-scoring team. For example, scores
            // [3, 5] give 1 and [4, 4] give -1.
            int index = 0;
            if (scores[0] == scores[1])
            {
                index = -1; // draw.
            }
            else if (scores[0] > scores[1])
            {
                index = 0; // 0번 팀이 승리했다.
            }
            else if (scores[0] < scores[1])
            {
                index = 1; // 1번 팀이 승리했다.
            }
            
            GameManager.GetInstance().DisplayGameOver(index);
        }

        [PunRPC]
        protected void AddPlayer()
        {
            // _TeamChoose calls this directly after the team pick, so the player spawns at their
            // team's position.
            Vector3 spawnPosition = GameManager.GetInstance().GetSpawnPosition(PhotonNetwork.player.GetTeam());

            GameObject spawnedPlayer = PhotonNetwork.Instantiate("Prefabs/" + playerPrefabs[0].name, spawnPosition, Quaternion.identity, 0).gameObject;
            // Appending the Photon player ID gives each spawned object a distinct name.
            spawnedPlayer.name = spawnedPlayer.name + "_" + PhotonNetwork.player.ID;
        }

        public override void OnReceivedRoomListUpdate()
        {
            // The room list is refreshed only while the Intro scene's find-room window is open.
            if (SceneManager.GetActiveScene().name == "Intro" && (UIMain.GetInstance().currWindow == Windows.FindRoom))
            {
                UIMain.GetInstance().RefreshRoom();
            }
        }
        public override void OnPhotonPlayerDisconnected(PhotonPlayer player)
        {
            dmPhotonChat.instance.AddLine(player.NickName + " 님이 나갔습니다.");
            // 팀을 정하기 전에 사용자가 바로 퇴장 했을 경우가 있다.

            int outPlayerTeam = player.GetActualTeam();
            // A player who left before picking a team was never added to a team size or order, so
            // nothing needs updating.
            if (outPlayerTeam == -1)
            {
                Debug.Log("-1 = 팀 안고르고 나갔다. 신경안써도 됨.");
                return;
            }

            int outPlayerOrder = player.GetOrder();

            Timing.RunCoroutine(_roomUpdateProgress(outPlayerTeam, outPlayerOrder));
            // Every client runs the size and order update. Only the master raises the event that
            // recolours players and rechecks end conditions.
            if (PhotonNetwork.isMasterClient == true)
                PerformPhotonRaiseEvent(RaiseEventCode.PlayerEnterOrExitEvent);
        }

        IEnumerator<float> _roomUpdateProgress(int outPlayerTeam, int outPlayerOrder)
        {
            if (PhotonNetwork.isMasterClient == true)
            { // 마스터 클라이언트 이면... 사이즈를 바꾼다.
                // Only the master changes the shared team size, so it is decremented once per
                // departure.
                PhotonNetwork.room.AddSize(outPlayerTeam, -1);
            }

            // Each client adjusts its own order number, because player properties are written by
            // their owner.
            reOrdering(outPlayerTeam, outPlayerOrder);

            GameManager.GetInstance().ui.ResetDashBoard();

            // The short delay gives the size and order changes a moment to arrive before every
            // client rebuilds its dashboard entry.
            yield return Timing.WaitForSeconds(0.1f);
            photonView.RPC("updateDashBoard", PhotonTargets.AllViaServer, new object[] { PhotonNetwork.player });
        }

        public override void OnDisconnectedFromPhoton()
        {
            // If the game-over menu is showing, the client stays on the results screen instead of
            // jumping to the offline scene.
            if (GameManager.GetInstance() != false && GameManager.GetInstance().ui.gameOverMenu.activeInHierarchy)
            {
                return;
            }

            if (SceneManager.GetActiveScene().buildIndex != offlineSceneIndex)
            {
                SceneManager.LoadScene(offlineSceneIndex);
            }
        }

        public void _ExitGame()
        {
            // Uses Unity's name-based StartCoroutine rather than Timing, so Timing.KillCoroutines
            // does not stop it.
            StartCoroutine("turnOff");
        }

        IEnumerator turnOff()
        {
            DM_Disconnect();
            Application.Quit();
            yield return 0;
        }

        private void OnApplicationPause(bool pauseStatus)
        {
            // Nothing happens on resume. On pause, a logged-in user has their selection saved and
            // a logout sent, and loginOrder is reset to 0.
            if(pauseStatus == false)
            {
                return;
            }

            if (dmAccountDataManager.instance.loginState != LoginState.Logout)
            {
                HttpMgr.instance.saveCurrSel.Perform();
                HttpMgr.instance.logout.Perform();

                dmAccountDataManager.instance.loginOrder = 0;
            }
        }

        private void OnApplicationQuit()
        {
            // 로그아웃 로직을 불러온다.
            if (dmAccountDataManager.instance.loginState != LoginState.Logout)
            {
                HttpMgr.instance.saveCurrSel.Perform();
                HttpMgr.instance.logout.Perform();
            }
        }
        public void SetFpsCounterEnable(bool b)
        {
            fpsCounter.enabled = b;
        }

        public void SetFpsCounterMode(string boolStr)
        {
            // Expects exactly three characters, one each for the FPS, memory and device-info
            // counters. For example, "tft" turns on FPS, turns off memory and turns on device
            // info.
            if(boolStr.Length != 3)
            {
                Debug.Log("규격이 맞지않다. (ex> 3글자 tff)");
                return;
            }
            fpsCounter.fpsCounter.Enabled = GetBoolFromBoolString(boolStr, 0);
            fpsCounter.memoryCounter.Enabled = GetBoolFromBoolString(boolStr, 1);
            fpsCounter.deviceInfoCounter.Enabled = GetBoolFromBoolString(boolStr, 2);
        }

        public bool GetBoolFromBoolString(string boolStr, int i)
        {
            // Only 'T' or 't' counts as true. Any other character, and the length guard, return
            // false.
            if (boolStr.Length < i)
            {
                return false;
            }
            Debug.Log(boolStr.Substring(i));
            if (boolStr[i] == 'T' || boolStr[i] == 't')
            {
                return true;
            }
            else if (boolStr[i] == 'F' || boolStr[i] == 'f')
            {
                return false;
            }

            return false;
        }
    }
}
