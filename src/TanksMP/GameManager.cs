/*
 * Runs one match scene and holds the rules for respawn, match end and end-of-match rewards. When
 * it is not redirected to the "Intro" scene, Awake stores itself as the static instance returned
 * by GetInstance. It also sets fog or normal world shaders from the room mode and moves chat to
 * the room. SpawnRoutine shows who killed the local player and counts down to respawn, polling
 * IsGameOver. IsGameOver checks room time, team scores and player count. DisplayGameOver freezes
 * the room timers, shows the result, and adds kills, deaths, assists, experience and coins to the
 * account data before saving it.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using MovementEffects;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace TanksMP
{
	/// <summary>
	/// Singleton design pattern.
	/// </summary>
	public class GameManager : Photon.PunBehaviour
	{
		/// <summary>
		/// Set only when Awake gets past its early return, so GetInstance yields whatever was
		/// stored before (null at first) until then.
		/// </summary>
		private static GameManager instance;

		/// <summary>
		/// IsGameOver ends the match once either of the first two team scores reaches this value
		/// (&gt;=, not &gt;).
		/// </summary>
		public int maxScore = 30;
		public int respawnTime = 5;

		/// <summary>
		/// DisplayDeath and DisplayGameOver both dereference this, so it must be assigned before
		/// either runs; leaveRoom clears it.
		/// </summary>
		[HideInInspector] public Player localPlayer;

		public UIGame ui;
		public Team[] teams;

        public bool enable_auto_change_scene;
		public Text debugText;
		/// <summary>
		/// Each entry is one line of debugText, so the col passed to setDebugText must be a valid
		/// index here.
		/// </summary>
		public string[] debugTextArr;
		public GameObject spawnPositionParent;

		/// <summary>
		/// When set, SpawnRoutine stops early; the routine resets it to false on exit so the next
		/// death gets a full countdown.
		/// </summary>
		public bool isInstantReviveButtonPressed = false;

		public FogOfWarManager FOWManager;
		public bool isFogMode = false;

		public GameObject exitGamePanel;

		public Material[] worldMaterial;


		public bool isShowDebugLabel = false;
		public void EnableCharacterDebugPanel(bool b)
		{
			isShowDebugLabel = b;
		}

		private void Awake ()
		{
			// Returning before the instance is stored keeps the rest of Awake, which reads
			// PhotonNetwork.room, from running without a connection.
			if(enable_auto_change_scene && !PhotonNetwork.connected)
			{
				SceneManager.LoadScene("Intro");
				return;
			}

			instance = this;
			
			// A mode other than these two leaves isFogMode as set in the inspector and the shaders
			// untouched.
			if(PhotonNetwork.room.GetMode() == dmGameMode.Mode.NORMAL)
			{
				isFogMode = false;
				ChangeWorldShader(1);
			}
			else if(PhotonNetwork.room.GetMode() == dmGameMode.Mode.FOG_OF_WAR)
			{
				isFogMode = true;
				ChangeWorldShader(0);
			}

			dmPhotonChat.instance.ChangeChatModeToGameRoom(PhotonNetwork.room.Name);
		}

		public void leaveRoom()
		{
			this.localPlayer = null;
			this.ui.setControllerVisible(false);
			exitGamePanel.SetActive(false);
			ui.loadingPanel.SetActive(true);
			ui.dashboardSwitchButton.SetActive(false);
			NetworkManagerCustom.GetInstance().leaveRoom();
		}

		void Update()
		{
			// While the room is closed the panel is forced shut every frame, so Escape can only
			// show it until the next frame.
			if(PhotonNetwork.room != null && !PhotonNetwork.room.IsOpen && exitGamePanel.activeInHierarchy)
			{
				exitGamePanel.SetActive(false);
			}
			else if(Input.GetKeyDown(KeyCode.Escape))
			{
				if(exitGamePanel.activeInHierarchy)
				{
					exitGamePanel.SetActive(false);
				}
				else
				{
					exitGamePanel.SetActive(true);
				}
			}
		}



		/// <summary>
		/// Awake passes 0 for fog-of-war mode and 1 for normal mode; any other value changes no
		/// material.
		/// </summary>
		public void ChangeWorldShader(int val)
		{
			foreach (var material in worldMaterial) 
			{
				if (val == 0) 
					material.shader = Shader.Find("Mobile/Diffuse_UFOW");
				else if (val == 1) 
					material.shader = Shader.Find("Mobile/Diffuse");
			}
		}

		public void ChangeShowFaction( int i)
		{
            // -1 is mapped to faction 0 before reaching FOWManager.
            if (i == -1)
                i = 0;

            FOWManager.ShowFaction(i);
        }


		public static GameManager GetInstance ()
		{
			return instance;
		}
		public static bool isMaster()
		{
			return PhotonNetwork.isMasterClient;
		}

		public Vector3 GetSpawnPosition (int teamIndex)
		{
			// Random.Range with ints excludes the upper bound, so any child can be picked, each
			// with equal chance.
			Transform spawn = spawnPositionParent.transform.GetChild(Random.Range(0, spawnPositionParent.transform.childCount));
			Vector3 spawnPosition = spawn.transform.position;

			var spawnPoint = spawn.GetComponent<BoxCollider>();
			// Without a BoxCollider the child's own position is returned; with one, y comes from
			// the collider's transform and x and z are sampled inside its bounds.
			if(spawnPoint != null)
			{
				spawnPosition.y = spawnPoint.transform.position.y;

				// Sampling stops once the bounds contain the point or after 10 tries, and the last
				// sample is returned either way.
				int tryCount = 10;
				do
				{
					spawnPosition.x = Random.Range(spawnPoint.bounds.min.x, spawnPoint.bounds.max.x);
					spawnPosition.z = Random.Range(spawnPoint.bounds.min.z, spawnPoint.bounds.max.z);
					--tryCount;
				}
				while(!spawnPoint.bounds.Contains(spawnPosition) && tryCount > 0);
			}

			return spawnPosition;
		}

		/// <summary>
		/// True when no Player in the scene is a zombie, and also when there are no Player objects
		/// at all.
		/// </summary>
		public bool CheckIsThereNoZombie()
		{
			Player[] pList = FindObjectsOfType(typeof(Player)) as Player[];
			bool noZombie = true;
			foreach (Player p in pList)
			{
				if (p.GetView().GetIsZombie() )
				{
					noZombie = false;
					break;
				}
				else
				{
					noZombie = true;
				}
			}

			return noZombie;
		}

		/// <summary>
		/// True when every Player is a zombie; an empty scene also gives true.
		/// </summary>
		public bool CheckIsZombieRoundOver()
		{
			Player[] pList = FindObjectsOfType(typeof(Player)) as Player[];
			bool allZombies = true;
			foreach (Player p in pList)
			{
				if (!p.GetView().GetIsZombie() )
				{
					allZombies = false;
					break;
				}
				else
				{
					allZombies = true;
				}
			}

			return allZombies;
		}

		public bool IsGameOver ()
		{
			// Checks run in order: room time at or below zero, then a team score at maxScore (e.g.
			// maxScore 30 with scores {30, 12}), then fewer than two Player objects once the state
			// is past READY.
			if (PhotonNetwork.room.GetTime() <= 0)
			{
				return true;
			}

			// Indexes 0 and 1 are read, so the room score array needs at least two entries.
			int[] scores = PhotonNetwork.room.GetScore();

			if (scores[0] >= maxScore || scores[1] >= maxScore)
			{
				return true;
			}

			if(PhotonNetwork.room.GetGameState() > dmGameState.State.READY)
			{
				Player[] pList = FindObjectsOfType(typeof(Player)) as Player[];
				Debug.Log("현재 플레이어 수 = " + pList.Length);

				if(pList.Length < 2)
					return true;	// 나홀로 플레이어 방일 경우
			}

			return false;
		}

		public void DisplayDeath ( bool skipAd = false )
		{
			// The killer's team index selects the Team passed to the death text, so it must be
			// within teams.
			Player killer = localPlayer.killedBy.GetComponent<Player>();
			ui.SetDeathText(killer.GetView().GetName(), teams[killer.GetView().GetTeam()]);
		}

		/// <summary>
		/// Polls every 0.1 seconds through Timing, so a respawnTime of 5 updates the delay text
		/// about 50 times.
		/// </summary>
		public IEnumerator<float> SpawnRoutine ()
		{
			DisplayDeath();
			GameManager.GetInstance ().ui.respawningPanel.SetActive (true);

			float targetTime = Time.time + respawnTime;

			//Count down until targetTime, or if instant revive is pressed, or the game is over ('PhotonNetwork.room.GetTime() <= 0' or first team > 'maxScore').
			while (!isInstantReviveButtonPressed && targetTime - Time.time > 0)
			{
				if (IsGameOver())
				{
					// Clearing both texts and breaking still lets the cleanup after the loop run.
					GameManager.GetInstance().ui.deathText.text = string.Empty;
					GameManager.GetInstance().ui.spawnDelayText.text = string.Empty;
                        break;
				}

				ui.SetSpawnDelay(targetTime - Time.time);
					
				yield return Timing.WaitForSeconds(0.1f);
			}

			// Runs on every way out of the loop: timeout, instant revive or game over.
			GameManager.GetInstance ().ui.respawningPanel.SetActive (false);
			isInstantReviveButtonPressed = false;
			ui.DisableDeath();
		}

		public void DisplayGameOver (int teamIndex) //-1 für unentschieden
		{
			localPlayer.enabled = false;
			localPlayer.camFollow.HideMask(true);
			ui.energyBar.gameObject.SetActive(false);

			PhotonNetwork.room.SetRoundTime(dmTimeCode.hideAndStopTime);	// freeze game
			PhotonNetwork.room.SetStartTime(dmTimeCode.hideAndStopTime);	// freeze game

			ui.roundTimeText.enabled = false;
			ui.startTimeText.enabled = false;

			// A teamIndex of -1 passes no team; any other value must index teams.
			if (teamIndex == -1)
				ui.SetGameOverText(null, -1);
			else
				ui.SetGameOverText(teams[teamIndex], teamIndex);

			#region AddTechnicalLogic
			int kill = localPlayer.GetView().GetKill();
			int death = localPlayer.GetView().GetDeath();
			int assist = localPlayer.GetView().GetAssist();

			var dm = dmAccountDataManager.instance;
			dm.totalkill += kill;
			dm.totaldeath += death;
			dm.totalassi += assist;

			// Example: 4 kills, 2 assists and 3 deaths give 40 + 10 - 9 = 41 exp and 410 coins; 0
			// kills and 5 deaths give -15, clamped to 0 exp and 0 coins.
			int exp = kill * 10 + assist * 5 - death * 3;
			if(exp < 0) exp = 0;
			int coin = exp * 10;

			ui.ResultText.text = coin.ToString() + " 코인 획득!\n" + exp.ToString() + " 경험치 획득!";

			dm.coin += coin;
			dm.exp += exp;

			// All account totals are updated before the save request is performed, so the save
			// includes this match.
			dm.totalrecord++;
			HttpMgr.instance.saveGameData.Perform();
			#endregion
		}

		private System.Collections.IEnumerator DisplayGameOver_Co()
		{
			yield return new WaitForSeconds(3f);
			ui.ShowGameOver();
		}

		private void OnDestroy ()
		{
		}


		public void reDrawDebugText()
		{
			// Rebuilt from scratch each time, with every entry followed by a newline.
			debugText.text = "";
			for(int i =0; i < debugTextArr.Length; i++)
			{
				debugText.text += debugTextArr[i] + "\n";
			}
		}

		public void setDebugText(int col, string str)
		{
			debugTextArr[col] = str;
			reDrawDebugText();
		}
	}

	/// <summary>
	/// GameManager.teams is indexed by team number, as in DisplayDeath and DisplayGameOver.
	/// </summary>
	[System.Serializable]
	/// <summary>
	/// Container for team specific information.
	/// </summary>
	public class Team
	{
		public string name;
		public Material material;
		public Transform spawn;
	}
}
