/*
 * Drives the in-game HUD: team sizes, scores, clocks, kill feed, death and respawn text, the
 * end-of-match dashboard and the touch controls. Start turns on the touch canvas and hides the
 * minimap, controls and clock, then builds and clears the ten-slot scoreboard arrays from the
 * DashBoardTeam hierarchy. Any change to Photon room properties refreshes sizes, scores and all
 * three clocks together, while OnTeamDataChanged fills one player's row. Both teams share one flat
 * slot index, team * 5 + slot. SetUIWithCurrState, SetGameOverText and the restart and quit
 * handlers move the screen between the match, its end and the offline scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace TanksMP
{
    public class UIGame : Photon.MonoBehaviour
    {
        /// <summary>
        /// Each entry pairs an action button with its cooldown slider; setControllerVisible walks
        /// this array alongside joystick.
        /// </summary>
        public ButtonController[] btns;
        public ETCJoystick[] joystick;

        // Team size/points
        public Slider[] teamSize;
        public Text[] teamScore;

        // Text for death info
        public Text deathText;
        public Text spawnDelayText;

        // Game over canvas and text
        public Text gameOverText;
        public GameObject gameOverMenu;

        // Game stert text
        public Text startGameText;

        // Canvas for current score
        public GameObject dashboard;

        /// <summary>
        /// Two team containers, index 0 and 1. In each, child 0 is skipped and children 1 to 5 are
        /// player rows, each with seven children read in a fixed order by
        /// assignDashBoardComponents.
        /// </summary>
        public GameObject[] DashBoardTeam;
        /// <summary>
        /// Replaced at runtime by assignDashBoardComponents with a ten-entry array, so any
        /// Inspector assignment here is overwritten in Start.
        /// </summary>
        public Image[] rank;
        public Text[] name;
        public Text[] kill;
        public Text[] death;
        public Text[] assist;
        public Text[] ping;
        public Image[] nation;

        // 캐릭터 사진 오브젝트.
        public Image[] teamCharacterImage;

        /// <summary>
        /// Needs at least ten entries, indexed like the scoreboard arrays; ResetDashBoard gives
        /// entries 0–4 teamColor[0] and entries 5–9 teamColor[1].
        /// </summary>
        public Text[] teamNameText;

        // Text for displaying messages for the end of round / game
        public Text killMessage;

        // Text for displaying current time
        public Text timeText;
        public Text roundTimeText;

        // Text for displaying game start time.
        public Text startTimeText;

        public Text roundWinnerText;

        // Panel for respawn countdown
        public GameObject respawningPanel;

        // Minimap script
        public dmMinimapScript minimapScript;

        public GameObject teamSelectPanel;

        // Colors for different themes
        public Color[] teamColor;

        /// <summary>
        /// Indexed by the player's character number from GetCurrentCharacter, so it needs a sprite
        /// for every character that can be picked.
        /// </summary>
        public Sprite[] characterIcon;

        public GameObject dashboardSwitchButton;

        /// <summary>
        /// One image per team. In Normal mode SetGameOverText sets their sprites from
        /// teamResultImageSprite; on a draw or in zombie mode it hides them.
        /// </summary>
        public Image[] teamResultImage;
        public Sprite[] teamResultImageSprite;

        public GameObject gameResultPanel;

        public Text ResultText;

        public Image dashboardFade;

        public GameObject scorePanel;

        public GameObject loadingPanel;

        public Button[] teamSelectButton;

        public GameObject EasyTouchCanvas;

        public EnergyBar energyBar;

        /// <summary>
        /// Walks the dashboard hierarchy into the seven ten-slot arrays. Team i, row j maps to flat
        /// index i * 5 + j and to row child j + 1, whose children 0–6 give rank, name, kill, death,
        /// assist, nation and ping. For example, team 1, row 2 reads child 3 of DashBoardTeam[1]
        /// into index 7. A missing child throws, while a child without the expected component
        /// leaves a null that isAssignFinished reports.
        /// </summary>
        private void assignDashBoardComponents()
        {
            rank = new Image[10];
            name = new Text[10];
            kill = new Text[10];
            death = new Text[10];
            assist = new Text[10];
            nation = new Image[10];
            ping = new Text[10];

            for (int i = 0; i < 2; i++)
            {
                for (int j = 0; j < 5; j++)
                {
                    rank[i * 5 + j] = DashBoardTeam[i].transform.GetChild(j + 1).transform.GetChild(0).GetComponent<Image>();
                    name[i * 5 + j] = DashBoardTeam[i].transform.GetChild(j + 1).transform.GetChild(1).GetComponent<Text>();
                    kill[i * 5 + j] = DashBoardTeam[i].transform.GetChild(j + 1).transform.GetChild(2).GetComponent<Text>();
                    death[i * 5 + j] = DashBoardTeam[i].transform.GetChild(j + 1).transform.GetChild(3).GetComponent<Text>();
                    assist[i * 5 + j] = DashBoardTeam[i].transform.GetChild(j + 1).transform.GetChild(4).GetComponent<Text>();
                    nation[i * 5 + j] = DashBoardTeam[i].transform.GetChild(j + 1).transform.GetChild(5).GetComponent<Image>();
                    ping[i * 5 + j] = DashBoardTeam[i].transform.GetChild(j + 1).transform.GetChild(6).GetComponent<Text>();
                }
            }

            // Clearing has to follow the fill because ResetDashBoard writes through all ten slots
            // of these arrays.
            ResetDashBoard();

            // Stays hidden until SetGameOverText shows it at the end of the match.
            dashboard.SetActive(false);
        }

        public void ResetMinimap()
        {
            minimapScript.AssignAgain();
        }

        public void MinimapEnable(bool b)
        {
            minimapScript.gameObject.SetActive(b);
        }

        /// <summary>
        /// True only when all seven scoreboard arrays hold a non-null entry in each of the ten
        /// slots, that is, when assignDashBoardComponents found every component.
        /// </summary>
        public bool isAssignFinished()
        {
            for (int i = 0; i < 10; i++)
            {
                if (rank[i] == null
                    || name[i] == null
                    || kill[i] == null
                    || death[i] == null
                    || assist[i] == null
                    || nation[i] == null
                    || ping[i] == null)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Shows or hides the joysticks, the action buttons and their cooldown sliders; the dark
        /// overlay images in btns are left as they are.
        /// </summary>
        public void setControllerVisible(bool b)
        {
            for (int i = 0; i < joystick.Length; i++)
            {
                joystick[i].visible = b;
            }

            for (int i = 0; i < btns.Length; i++)
            {
                btns[i].btn.visible = b;
            }

            for (int i = 0; i < btns.Length; i++)
            {
                btns[i].cooltime_slider.gameObject.SetActive(b);
            }

        }

        /// <summary>
        /// assignDashBoardComponents runs last, and the arrays it creates are the ones
        /// OnTeamDataChanged and ResetDashBoard index into.
        /// </summary>
        void Start()
        {
            EasyTouchCanvas.SetActive(true);

            MinimapEnable(false);

            setControllerVisible(false);

            timeText.gameObject.SetActive(false);

            assignDashBoardComponents();
        }

        /// <summary>
        /// Photon callback. Whichever keys changed, it re-reads team sizes, scores and all three
        /// clocks from the room, so each handler below is also called with unchanged values.
        /// </summary>
        private void OnPhotonCustomRoomPropertiesChanged(ExitGames.Client.Photon.Hashtable propertiesThatChanged)
        {
            OnTeamSizeChanged(PhotonNetwork.room.GetSize());
            OnTeamScoreChanged(PhotonNetwork.room.GetScore());
            OnTimeChanged(PhotonNetwork.room.GetTime());
            OnRoundTimeChanged(PhotonNetwork.room.GetRoundTime());
            OnStartTimeChanged(PhotonNetwork.room.GetStartTime());
        }

        /// <summary>
        /// Builds a rich-text line with the killer's name, a red arrow and the victim's name, such
        /// as "[A]&lt;color=red&gt; =&gt; &lt;/color&gt;[B]".
        /// </summary>
        public void showKillMessage(string giverName, string receiverName)
        {
            string message = "[" + giverName + "]<color=red> => </color>" + "[" + receiverName + "]";
            // Started by name, so StopCoroutine with the same string cancels the last message's clearing.
            StopCoroutine("showKillMessageCo");
            StartCoroutine("showKillMessageCo", message);
        }

        /// <summary>
        /// Shows the message for three seconds and then clears it; a newer kill stops this wait and
        /// starts its own.
        /// </summary>
        IEnumerator showKillMessageCo(string str)
        {
            killMessage.text = str;

            yield return new WaitForSeconds(3.0f);

            killMessage.text = string.Empty;
        }

        /// <summary>
        /// Writes one player's stats into their scoreboard row and team-select slot at index team *
        /// 5 + (order - 1). Order is 1-based, so order 3 on team 1 lands on index 7.
        /// </summary>
        public void OnTeamDataChanged(PhotonPlayer player)
        {
            Debug.Log("OnTeamDataChanged");
            int pIdx = player.GetOrder();
            int pTeam = player.GetActualTeam();

            // A player whose order is still below 1 has no slot yet, and team * 5 - 1 would point
            // at another team's row or outside the arrays.
            if (pIdx < 1) 
                return;

            name[pTeam * 5 + (pIdx - 1)].text = player.NickName;
            kill[pTeam * 5 + (pIdx - 1)].text = player.GetKill().ToString();
            death[pTeam * 5 + (pIdx - 1)].text = player.GetDeath().ToString();
            assist[pTeam * 5 + (pIdx - 1)].text = player.GetAssist().ToString();
            ping[pTeam * 5 + (pIdx - 1)].text = player.GetPing().ToString();

            teamNameText[pTeam * 5 + (pIdx - 1)].color = Color.white;
            teamNameText[pTeam * 5 + (pIdx - 1)].text = player.NickName;
            // The current character number picks the portrait from characterIcon, and the image is
            // turned back on after ResetDashBoard disabled it.
            teamCharacterImage[pTeam * 5 + (pIdx - 1)].sprite = characterIcon[player.GetCurrentCharacter()];
            teamCharacterImage[pTeam * 5 + (pIdx - 1)].enabled = true;
        }

        /// <summary>
        /// Blanks every scoreboard row and team-select slot and hides the portraits. Each slot gets
        /// the open-slot label in its team color: slots 0–4 use teamColor[0], slots 5–9 use
        /// teamColor[1].
        /// </summary>
        public void ResetDashBoard()
        {
            for (int i = 0; i < 10; i++)
            {
                name[i].text = string.Empty;
                kill[i].text = string.Empty;
                death[i].text = string.Empty;
                assist[i].text = string.Empty;
                ping[i].text = string.Empty;
                teamCharacterImage[i].enabled = false;
                teamNameText[i].color = i >= 5 ? teamColor[1] : teamColor[0];
                teamNameText[i].text = "참여 가능";
            }
        }

        // Called every time the teams' size changes
        public void OnTeamSizeChanged(int[] size)
        {
            // Loops over the incoming array, so teamSize needs at least as many sliders as the
            // room reports teams.
            for (int i = 0; i < size.Length; i++)
            {
                teamSize[i].value = size[i];
            }
        }

        /// <summary>
        /// Formats seconds as [h:]mm:ss and shows hours only when nonzero: 125 gives "02:05", 3725
        /// gives "1:02:05".
        /// </summary>
        public void OnTimeChanged(int time)
        {

            int hour = time / 3600;
            int minute = (time % 3600) / 60;
            int second = (time % 3600) % 60;
            timeText.text = string.Empty;
            if (hour > 0)
                timeText.text = timeText.text + hour + ":";
            timeText.text = timeText.text + minute.ToString("00") + ":" + second.ToString("00");
        }

        public void OnStartTimeChanged(int time)
        {
            // hideAndStopTime is a sentinel value that blanks the countdown instead of formatting
            // it.
            if (time == dmTimeCode.hideAndStopTime)
            {
                startTimeText.text = string.Empty;
                return;
            }

            int hour = time / 3600;
            int minute = (time % 3600) / 60;
            int second = (time % 3600) % 60;
            startTimeText.text = string.Empty;

            // Shows only the seconds within the current minute, so a value of 65 displays "5".
            startTimeText.text = second.ToString();
            // Values below 4 replay the pulse animation on each update during the final seconds.
            if (time < 4)
            {
                startTimeText.GetComponent<Animator>().Play("Animation");
            }
        }

        /// <summary>
        /// Uses the same [h:]mm:ss formatting as OnTimeChanged, except that the hideAndStopTime
        /// sentinel blanks the text.
        /// </summary>
        public void OnRoundTimeChanged(int time)
        {
            if (time == dmTimeCode.hideAndStopTime)
            {
                roundTimeText.text = string.Empty;
                return;
            }

            int hour = time / 3600;
            int minute = (time % 3600) / 60;
            int second = (time % 3600) % 60;
            roundTimeText.text = string.Empty;
            if (hour > 0)
                roundTimeText.text = roundTimeText.text + hour + ":";
            roundTimeText.text = roundTimeText.text + minute.ToString("00") + ":" + second.ToString("00");
        }

        // Called every time the teams' points change
        public void OnTeamScoreChanged(int[] score)
        {
            // Compares against the number already shown, so each teamScore text must hold an
            // integer before the first call or int.Parse throws. The animation plays only when a
            // score rises.
            for (int i = 0; i < score.Length; i++)
            {
                if (score[i] > int.Parse(teamScore[i].text))
                {
                    teamScore[i].GetComponent<Animator>().Play("Animation");
                }
                teamScore[i].text = score[i].ToString();
            }
        }

        public void SetDeathText(string playerName, Team team)
        {
            // Wraps the killer's name in their team material's color as an RGB hex tag; a pure red
            // material gives <color=#FF0000>.
            deathText.text = "KILLED BY <color=#" + ColorUtility.ToHtmlStringRGB(team.material.color) + ">" + playerName + "</color>";
        }

        public void SetSpawnDelay(float time)
        {
            // Rounds up so the countdown doesn't show 0 while time remains: 2.1 shows "3" and 0.4
            // shows "1".
            spawnDelayText.text = Mathf.Ceil(time) + "";
        }

        public void DisableDeath()
        {
            deathText.text = string.Empty;
            spawnDelayText.text = string.Empty;
        }

        /// <summary>
        /// Puts the end of the match on screen: freezes the local character, hides the controls,
        /// minimap and dashboard switch, and shows the dashboard without its fade. A null team
        /// means a draw; otherwise the text and result images depend on the room mode.
        /// </summary>
        public void SetGameOverText(Team team, int teamIndex)
        {
            setControllerVisible(false);

            dashboardSwitchButton.SetActive(false);

            GameManager.GetInstance().localPlayer.SetCharacterStop();

            setControllerVisible(false);

            GameManager.GetInstance().ui.MinimapEnable(false);

            dashboard.SetActive(true);
            dashboardFade.enabled = false;

            if (team == null)
            {
                // A draw shows both teams' result images hidden.
                gameOverText.text = "Draw Game.";
                teamResultImage[0].enabled = false;
                teamResultImage[1].enabled = false;
                // Display draw text

            }
            else
            {
                if (PhotonNetwork.room.GetMode() == RoomMode.Normal)
                {
                    gameOverText.text = "TEAM <color=#" + ColorUtility.ToHtmlStringRGB(team.material.color) + ">" + team.name + "</color> WINS!";

                    // Each team's image gets sprite 1 if that team won and sprite 0 if not. A
                    // teamIndex other than 0 or 1 leaves the sprites unchanged.
                    if (teamIndex == 0)
                    {
                        teamResultImage[1].sprite = teamResultImageSprite[0];
                        teamResultImage[0].sprite = teamResultImageSprite[1];
                    }
                    if (teamIndex == 1)
                    {
                        teamResultImage[1].sprite = teamResultImageSprite[1];
                        teamResultImage[0].sprite = teamResultImageSprite[0];
                    }
                }

                // Zombie mode names team 0 Human and team 1 Zombie and hides the result images. In
                // both modes the headline uses the winner's material color.
                if (PhotonNetwork.room.GetMode() == RoomMode.ZombieSurvival)
                {
                    string teamStr = string.Empty;
                    if (teamIndex == 0) teamStr = "Human";
                    if (teamIndex == 1) teamStr = "Zombie";
                    gameOverText.text = "<color=#" + ColorUtility.ToHtmlStringRGB(team.material.color) + ">" + teamStr + "</color> WINS!";
                    teamResultImage[1].enabled = false;
                    teamResultImage[0].enabled = false;
                    // Display winner text
                }
            }
        }

        /// <summary>
        /// Only GameUIState.InGame changes anything: it shows the controls, score panel and clock,
        /// closes team selection and shows the dashboard switch. Other states leave the UI as it
        /// is.
        /// </summary>
        public void SetUIWithCurrState(GameUIState state)
        {
            if (state == GameUIState.InGame)
            {
                setControllerVisible(true);
                scorePanel.SetActive(true);
                timeText.gameObject.SetActive(true);
                GameManager.GetInstance().ui.teamSelectPanel.SetActive(false);
                GameManager.GetInstance().ui.dashboardSwitchButton.SetActive(true);
                // Display all in-game UI
            }
        }

        /// <summary>
        /// Swaps the headline text for the game-over menu.
        /// </summary>
        public void ShowGameOver()
        {
            gameOverText.gameObject.SetActive(false);
            gameOverMenu.SetActive(true);
        }

        /// <summary>
        /// DontDestroyOnLoad keeps the marker object alive across the scene load, so its
        /// UIRestartButton component is still there after Quit loads the offline scene.
        /// </summary>
        public void Restart()
        {
            var go = new GameObject("RestartNow");
            go.AddComponent<UIRestartButton>();
            DontDestroyOnLoad(go);

            Quit();
        }

        public void InstanlyReviveButtonPressed()
        {
            // Only raises a flag on GameManager; GameManager decides what to do with it.
            GameManager.GetInstance().isInstantReviveButtonPressed = true;
        }

        /// <summary>
        /// Picks character 0, 1 or 2 from the pressed button's name, which must be exactly
        /// "Button0", "Button1" or "Button2"; any other name does nothing.
        /// </summary>
        public void CharacterChoiceButtonPressed(Button btn)
        {
            if (btn.name == "Button0")
            {
                Debug.Log("0 pressed");
                GameManager.GetInstance().localPlayer.GetView().SetCurrentCharacter(0);
            }
            if (btn.name == "Button1")
            {
                Debug.Log("1 pressed");
                GameManager.GetInstance().localPlayer.GetView().SetCurrentCharacter(1);
            }
            if (btn.name == "Button2")
            {
                Debug.Log("2 pressed");
                GameManager.GetInstance().localPlayer.GetView().SetCurrentCharacter(2);
            }
        }

        /// <summary>
        /// Loads the offline scene by the build index that NetworkManagerCustom exposes.
        /// </summary>
        public void Quit()
        {
            SceneManager.LoadScene(NetworkManagerCustom.GetInstance().offlineSceneIndex);
        }
    }
}
