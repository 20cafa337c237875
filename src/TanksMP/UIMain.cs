/*
 * Runs the main menu scene. ChangeWindow shows one window at a time by switching the panels on and
 * off, then runs that window's setup: room refresh, shop redraw, level text or auto-login. Button
 * handlers for login, logout, nickname, room creation, quick play and room entry pass the work on
 * to the account data manager, the HTTP request objects and the network manager. Each room entry
 * path shows the loading window and starts a ten second timeout. The timeout ends in
 * OnConnectionError unless StopCountTimeout cancels it first. The class also fills the cash shop
 * labels, the map selector and a character's stat and skill bonus texts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Linq;
using System.Diagnostics;

namespace TanksMP
{
    
public class UIMain : MonoBehaviour
{
    public Windows changeWindowInEditor;

    public GameObject loadingWindow;
    public GameObject connectionErrorWindow;
	public GameObject billingErrorWindow;


	public Button	everyplayButton;	
	public InputField nameField;		
	public Dropdown networkDrop;		
	public InputField serverField;		
	
	public Toggle musicToggle;
	public Slider volumeSlider;

	public Toggle recordToggle;
	public Transform characterObject;

	public GameObject IntroPanel;

	public GameObject createRoomPanel;
	public GameObject findRoomPanel;
	public GameObject shopPanel;
	public GameObject settingPanel;
	public GameObject login_panel;

	/// <summary>
	/// Set in Start and returned by GetInstance, so GetInstance yields null until this component's
	/// Start has run.
	/// </summary>
	static UIMain			instance;



	/// <summary>
	/// Prefab cloned by RefreshRoom for each open room; every clone must carry Toggle and roomInfo
	/// components, since both are fetched from it.
	/// </summary>
	public Object roomItem;
	public GameObject roomItem_Container;
	/// <summary>
	/// Room items made by the last RefreshRoom, kept so the next refresh can destroy them before
	/// building new ones.
	/// </summary>
	List<GameObject> CacheRoomList = new List<GameObject>();

	public GameObject password_panel;
	public GameObject Text_NoRoom;

	public InputField InputField_roomName;
	public InputField InputField_password;
	public Dropdown Dropdown_PlayTime;
	public Dropdown Dropdown_GameMode;

	/// <summary>
	/// One of these is picked at random as the default room name each time the CreateRoom window
	/// opens.
	/// </summary>
	public static string[] roomNameTemplete = new string[] { "한판 승부!", "어서오세요.", "즐거운 게임." };

	// selectable maps
	public int selectedMapNumber;
	public MapData[] mapDatas;
	public Image mapImage;
	public Text mapNameText;

	/// <summary>
	/// Handle of the running HandleTimeout coroutine, or null once StopCountTimeout has cancelled
	/// it.
	/// </summary>
	Coroutine timeoutCoroutine;

	/// <summary>
	/// val 1 steps forward and -1 steps back, wrapping at both ends: with three maps, index 2 plus
	/// 1 becomes 0 and index 0 minus 1 becomes 2; any other value only redraws the current map.
	/// </summary>
	public void ChangeMapButtonPressed(int val)
	{
		if(val == 1){
			selectedMapNumber++;
			if(selectedMapNumber > mapDatas.Length - 1){
				selectedMapNumber = 0;
			}
		}else if(val == -1){
			selectedMapNumber--;
			if(selectedMapNumber < 0){
				selectedMapNumber = mapDatas.Length - 1;
			}
		}
		mapImage.sprite = mapDatas[selectedMapNumber].mapSprite;
		mapNameText.text = mapDatas[selectedMapNumber].mapName;
	}

	/// <summary>
	/// When account data shows a session is already logged in, opens the main window directly
	/// instead of the intro; the cash shop labels are filled either way.
	/// </summary>
	void Awake()
	{
		if(dmAccountDataManager.instance != null &&
		   dmAccountDataManager.instance.loginState != LoginState.Logout)
		{
			ChangeWindow(Windows.Main);
			SetTitleNickName();
		}
		AssignCashUnitsAndAdjustTextValues();
	}	

	public GameObject mainPanel;
	public GameObject chatPanel;


	/// <summary>
	/// Sends the login request only when an account id is present; a null or empty id returns
	/// without logging.
	/// </summary>
	public void PerformDatabaseLogin(){
		if(string.IsNullOrEmpty(dmAccountDataManager.instance.id)){
			return;
		}

		UnityEngine.Debug.Log(GetType() + "::PerformDatabaseLogin");
		HttpMgr.instance.login.Perform();
	}

	public void LoginEvent(){
		
	}


	public void ExitGame(){
		Process.GetCurrentProcess().Kill();
	}

	/// <summary>
	/// Order matters: loginState is read to choose the Google or Facebook disconnect before it is
	/// reset to Logout, and the saved "Logout" method makes the next Login window show the login
	/// panel instead of auto-connecting.
	/// </summary>
	public void Logout()
	{
		UnityEngine.Debug.Log("로그아웃");
		UnityEngine.Debug.Log("현재 연결상태 : " + dmAccountDataManager.instance.loginState);
		dmPhotonChat.instance._Disconnect();
		if(dmAccountDataManager.instance.loginState == LoginState.LoginByGoogle){
			UnityEngine.Debug.Log("UIMain::구글 접속중 - 구글 연결 해제.");
			dmGoogle.Disconnect();
		}else if(dmAccountDataManager.instance.loginState == LoginState.LoginByFacebook){
			UnityEngine.Debug.Log("UIMain::페이스북 접속중 - 페이스북 연결 해제.");
			dmFacebook.Disconnect();
		}
		HttpMgr.instance.logout.Perform();
		dmAccountDataManager.instance.loginState = LoginState.Logout;
		PlayerPrefs.SetString("LastLoginMethod", "Logout");
		dmAccountDataManager.instance.ClearData();
		dmGetTouch.hasShowUpdateNotice = false;
		ChangeWindow(Windows.Intro);
	}

	public void SaveCurrentSelections()
	{
		HttpMgr.instance.saveCurrSel.Perform();
	}

	/// <summary>
	/// Builds the stat text and skill bonus text for the character at charToDisplay, adding the
	/// bonuses of the weapon the account has selected for that character's weapon type.
	/// </summary>
	public void UpdateStatAndSkillBonus(int charToDisplay)
	{
		GameDataEditor.GDECharacterListSchemaData characterListData = GameDataManager.instance.cData;
		GameDataEditor.GDEWeaponRootData weaponRoot = GameDataManager.instance.wData;
		// weaponType 1, 2 and 3 pick the rifle, pistol and sniper lists, and currentSelected is
		// indexed by the same type to get the weapon index.
		int weaponType = characterListData.characterList[charToDisplay].weaponType;
		int weaponIndex = dmAccountDataManager.instance.currentSelected[weaponType];
		GameDataEditor.GDEWeaponData weapon = null;
		GameDataEditor.GDECharacterData character = characterListData.characterList[charToDisplay];

		if(weaponType == 1){
			weapon = weaponRoot.rifle[weaponIndex];
		}
		if(weaponType == 2){
			weapon = weaponRoot.pistol[weaponIndex];
		}
		if(weaponType == 3){
			weapon = weaponRoot.sniper[weaponIndex];
		}

		float value = 0f;
		float bonus = 0f;
		string text = "";
		string bonusText = "";

		// Each stat goes through GetRateValue and then setBonusValueString; value, bonus and
		// bonusText are overwritten by every pair of calls, so each must be read before the next
		// stat.
		GetRateValue(character.firerate, weapon.plusFirerate, ref value, ref bonus);
		setBonusValueString(bonus, ref bonusText);
		text += "연사력 : 1/" + value.ToString("0.#") + "초" + bonusText + "\n";

		GetRateValue(character.damage, weapon.plusDamage, ref value, ref bonus);
		setBonusValueString(bonus, ref bonusText);
		text += "공격력 : " + value.ToString("0.#") + bonusText + "\n";

		GetRateValue(character.maxHealth, weapon.plusHealth, ref value, ref bonus);
		setBonusValueString(bonus, ref bonusText);
		text += "체력 : " + value.ToString("0.#") + bonusText + "\n";

		GetRateValue(character.moveSpeed, weapon.plusMovingSpeed, ref value, ref bonus);
		setBonusValueString(bonus, ref bonusText);
		text += "이동속도 : " + value.ToString("0.#") + bonusText + "\n";

		GetRateValue(character.attackRange, weapon.plusAttackRange, ref value, ref bonus);
		setBonusValueString(bonus, ref bonusText);
		text += "사정거리 : " + value.ToString("0.#") + bonusText + "\n";

		statText.text = text;

		text = "";
		// Covers skill indexes 1 through Count-2, so the first and last entries of character.skill
		// are not listed.
		for(int skillIndex = 1; skillIndex < character.skill.Count - 1; skillIndex++){
			string skillName = character.skill[skillIndex].name;
			int plusCooltime = 0;
			int plusDuration = 0;
			int shownCount = 0;

			// Finds the weapon's bonus for this skill by name; the first match wins, and a skill
			// with no match keeps a 0 percent cooldown and duration bonus.
			for(int plusIndex = 0; plusIndex < weapon.plusSkills.Count; plusIndex++){
				if(skillName == weapon.plusSkills[plusIndex].name){
					plusCooltime = weapon.plusSkillCooltimes[plusIndex];
					plusDuration = weapon.plusSkillDurations[plusIndex];
					break;
				}
			}

			text += "[" + skillName + "] ";

			GetRateValue(character.skill[skillIndex].cooltime, plusCooltime, ref value, ref bonus);
			setBonusValueString(bonus, ref bonusText);
			// Entries whose computed value is 0 are left out, and shownCount puts a comma before
			// every entry after the first on the line.
			if(value != 0f){
				text += (shownCount != 0 ? ", " : "") + "쿨타임 : " + value.ToString("0.#") + bonusText;
				shownCount++;
			}

			GetRateValue(character.skill[skillIndex].duration, plusDuration, ref value, ref bonus);
			setBonusValueString(bonus, ref bonusText);
			if(value != 0f){
				text += (shownCount != 0 ? ", " : "") + "지속시간 : " + value.ToString("0.#") + bonusText;
				shownCount++;
			}

			text += "\n";
		}
		skillBonusText.text = text;
	}

	/// <summary>
	/// Writes a green rich-text tag such as "(+2)" for 2 or "(-1.5)" for -1.5, and an empty string
	/// for 0; taking Abs before adding the chosen sign keeps a negative sign from being doubled.
	/// </summary>
	void setBonusValueString(float bonusValue, ref string bonusValueString)
	{
		string sign = bonusValue > 0f ? "+" : "-";
		if(bonusValue != 0f){
			bonusValueString = "<color=#00ff00ff>(" + sign + Mathf.Abs(bonusValue).ToString("0.#") + ")</color>";
		}else{
			bonusValueString = "";
		}
	}

	/// <summary>
	/// Applies plusRate as a percentage: value 10 with plusRate 20 gives totalRate 120, addedValue
	/// 12 and bonusValue 2; a negative plusRate lowers both.
	/// </summary>
	void GetRateValue(float value, int plusRate, ref float addedValue, ref float bonusValue)
	{
		int totalRate = 100 + plusRate;
		addedValue = value * totalRate / 100f;
		bonusValue = value * plusRate / 100f;
	}

	int currentChoosedCharacter;

	public CashUnit[] cashUnits;
	public GameObject cashUnitsContainer;

	// Assigns amount and discount texts, then adds "원" to every price text
	public void AssignCashUnitsAndAdjustTextValues(){
		
		// Child i of the container is paired with cashUnits[i], so cashUnits needs at least as
		// many entries as the container has children.
		for(int i = 0; i < cashUnitsContainer.transform.childCount; i++){
			// The "n0" format adds thousands separators and no decimals, so 12000 becomes "12,000"
			// under a comma-grouping culture.
			cashUnitsContainer.transform.GetChild(i).GetChild(1).GetComponent<Text>().text = string.Format("{0:n0}", cashUnits[i].amount);
			if(cashUnits[i].discount > 0){
				Text amountComponent = cashUnitsContainer.transform.GetChild(i).GetChild(1).GetComponent<Text>();
				// A discount of 10 turns "12,000" into "12,000(10%)"; a zero or negative discount
				// adds nothing.
				amountComponent.text = amountComponent.text + "(" + cashUnits[i].discount + "%)";
			}
			// Each item keeps its price label at its first child's first child and its amount
			// label at its second child.
			cashUnitsContainer.transform.GetChild(i).GetChild(0).GetChild(0).GetComponent<Text>().text = string.Format("{0:n0}", cashUnits[i].price) + " 원";
		}
	}

	public Text nickNameText;
	public GameObject nickNamePanel;
	public InputField nickNameInputField;

	public dmFacebookConnect dmFacebook;
	public dmGoogleConnect dmGoogle;
	public GameObject testIDInputPanel;
	public Text statText;
	public Text skillBonusText;
	public Text titleText;
	public Text LevelText;
	public Text versionText;

	public void OnMusicChanged(bool value)
	{
		AudioManager.GetInstance().musicSource.enabled = musicToggle.isOn;
        AudioManager.PlayMusic(0);
	}



	public dmCharacterManager characterManager;
	public Windows currWindow;
	public AudioClip startSound;

	public void ExitShopButtonPressed()
	{
		ChangeWindow(Windows.Main);
	}

    /// <summary>
    /// Each case records currWindow, shows only its own panel among intro, create room, find room,
    /// shop, setting, login and main, and then runs that window's setup.
    /// </summary>
    public void ChangeWindow(Windows targetWindow)
	{
		switch(targetWindow)
		{
		case Windows.Intro:
			currWindow = Windows.Intro;
            titleText.gameObject.SetActive(true);

			IntroPanel.SetActive(true);

			createRoomPanel.SetActive(false);
			findRoomPanel.SetActive(false);
			shopPanel.SetActive(false);
			settingPanel.SetActive(false);
			login_panel.SetActive(false);
			mainPanel.SetActive(false);

			break;
		case Windows.Login:
			UnityEngine.Debug.Log("hasversion? = " + hasVersionChecked);
			// Login cannot open before the version check has finished; the call falls back to the
			// Intro window instead.
			if(hasVersionChecked == false){
				ChangeWindow(Windows.Intro);
				break;
			}
			currWindow = Windows.Login;
            titleText.gameObject.SetActive(true);

			IntroPanel.SetActive(false);

			createRoomPanel.SetActive(false);
			findRoomPanel.SetActive(false);
			shopPanel.SetActive(false);
			settingPanel.SetActive(false);
			mainPanel.SetActive(false);

			// A saved "Google" or "Facebook" method starts that provider's connection
			// automatically; "Logout" or no saved key shows the login panel, and any other saved
			// value leaves the panel hidden.
			if(PlayerPrefs.HasKey("LastLoginMethod")){
				UnityEngine.Debug.Log("로그인 기록 있다.");
				string lastLoginMethod = PlayerPrefs.GetString("LastLoginMethod");
				UnityEngine.Debug.Log(lastLoginMethod);
				if(lastLoginMethod == "Google"){
					dmGoogle.ConnectButtonPressed();
				}else if(lastLoginMethod == "Facebook"){
					dmFacebook.ConnectToFacebook();
				}else if(lastLoginMethod == "Logout"){
					login_panel.SetActive(true);
				}
			}else{
				login_panel.SetActive(true);
			}
			break;
		case Windows.Main:
			currWindow = Windows.Main;
            titleText.gameObject.SetActive(true);

			IntroPanel.SetActive(false);

			createRoomPanel.SetActive(false);
			findRoomPanel.SetActive(false);
			shopPanel.SetActive(false);
			settingPanel.SetActive(false);
			login_panel.SetActive(false);
			mainPanel.SetActive(true);

			characterObject.rotation = Quaternion.Euler(0, 180f, 0f);
			characterManager.UpdateCharacter(-1, -1, false);

			LevelText.text = "Lv. " + dmAccountDataManager.instance.GetOnlyLevelWithExp().ToString();

			break;
		case Windows.FindRoom:
			currWindow = Windows.FindRoom;
            titleText.gameObject.SetActive(false);

			IntroPanel.SetActive(false);

			createRoomPanel.SetActive(false);
			findRoomPanel.SetActive(true);
			shopPanel.SetActive(false);
			settingPanel.SetActive(false);
			login_panel.SetActive(false);
			mainPanel.SetActive(false);

			RefreshRoom();

			break;
		case Windows.CreateRoom:
			currWindow = Windows.CreateRoom;
            titleText.gameObject.SetActive(false);

			IntroPanel.SetActive(false);

			// Random.Range with int arguments excludes the upper bound, so each template index
			// from 0 to Length-1 can be drawn.
			InputField_roomName.text = roomNameTemplete[Random.Range(0, roomNameTemplete.Length)];

			createRoomPanel.SetActive(true);
			findRoomPanel.SetActive(false);
			shopPanel.SetActive(false);
			settingPanel.SetActive(false);
			login_panel.SetActive(false);
			mainPanel.SetActive(false);
			break;
		case Windows.Shop:
			currWindow = Windows.Shop;
            titleText.gameObject.SetActive(false);

			IntroPanel.SetActive(false);

			createRoomPanel.SetActive(false);
			findRoomPanel.SetActive(false);
			shopPanel.SetActive(true);
			settingPanel.SetActive(false);
			login_panel.SetActive(false);
			mainPanel.SetActive(false);

			dmShopScript.instance.RedrawShopWithAccountData();

			break;
		case Windows.Setting:
			currWindow = Windows.Setting;
            titleText.gameObject.SetActive(false);


			IntroPanel.SetActive(false);

			createRoomPanel.SetActive(false);
			findRoomPanel.SetActive(false);
			shopPanel.SetActive(false);
			settingPanel.SetActive(true);
			login_panel.SetActive(false);
			mainPanel.SetActive(false);

			break;
		}
	}

	public void ShowNicknameSetting(){
		nickNamePanel.SetActive(true);
	}

	/// <summary>
	/// Three checks run in order: empty, shorter than 3 characters, then bad words. Each failure
	/// shows a message and stops. Only a name that passes all three is stored in account data
	/// before the duplicate check request is sent.
	/// </summary>
	public void CheckNicknameDuplicate(){
		if(string.IsNullOrEmpty(nickNameInputField.text)){
			dmMessageBoxManager.instance.AddMessage("닉네임을 입력하세요.");
			return;
		}
		if(nickNameInputField.text.Length < 3){
			dmMessageBoxManager.instance.AddMessage("3글자 이상 입력하세요.");
			return;
		}
		if(dmBadWordFilter.instance.HasBadWord(nickNameInputField.text)){
			dmMessageBoxManager.instance.AddMessage("닉네임이 비속어를 포함합니다.");
			return;
		}
		dmAccountDataManager.instance.nickname = nickNameInputField.text;
		HttpMgr.instance.nicknameCheck.Perform();
	}

	/// <summary>
	/// Compares the typed text with the password of the first active toggle in the room list's
	/// ToggleGroup; on a match it shows loading, starts the timeout and enters that room.
	/// </summary>
	public void OnPasswordInput(InputField _input)
	{
		password_panel.SetActive(false);

        PhotonNetwork.playerName = dmAccountDataManager.instance.nickname;
        Toggle selectedToggle = roomItem_Container.transform.GetComponent<ToggleGroup>().ActiveToggles().FirstOrDefault();
        if (_input.text == selectedToggle.GetComponent<roomInfo>().password)
        {
			loadingWindow.SetActive(true);
            timeoutCoroutine = StartCoroutine(HandleTimeout());

            selectedToggle.GetComponent<roomInfo>().EnterRoom();
        }
        else
        {
			dmMessageBoxManager.instance.AddMessage("패스워드가 틀립니다.");
        }
    }

    /// <summary>
    /// Shared by the network manager's connection failure event and HandleTimeout: it cancels any
    /// pending timeout, hides loading and shows a message whose callback is the network manager's
    /// _ExitGame.
    /// </summary>
    void OnConnectionError()
    {
		StopCountTimeout();

        loadingWindow.SetActive(false);
		dmMessageBoxManager.instance.AddMessage("연결 오류.", NetworkManagerCustom.GetInstance()._ExitGame);
    }

    /// <summary>
    /// Stores the nickname, sends sign-up, clears and hides the nickname panel, opens the main
    /// window and connects chat, in that order.
    /// </summary>
    public void SetNickName(string _nickname)
	{
		dmAccountDataManager.instance.nickname = _nickname;
		HttpMgr.instance.signUp.Perform();
		nickNameInputField.text = "";
		nickNamePanel.SetActive(false);
		ChangeWindow(Windows.Main);
		GetInstance().LevelText.text = "Lv. " + dmAccountDataManager.instance.GetOnlyLevelWithExp().ToString();
		dmPhotonChat.instance.ConnectToPhotonChat();
	}

	public void SetTitleNickName()
	{
		nickNameText.text = dmAccountDataManager.instance.nickname;
	}

	/// <summary>
	/// Subscribes to the static connection failure event before starting the connection, so the
	/// handler is in place once the attempt begins.
	/// </summary>
	void Start()
	{
		instance = this;
        NetworkManagerCustom.connectionFailedEvent += OnConnectionError;
        NetworkManagerCustom.DM_Connect();
	}

	void OnDestroy()
	{
        // Unsubscribing keeps the static event from holding on to this destroyed component.
        NetworkManagerCustom.connectionFailedEvent -= OnConnectionError;
	}

	public void EnterRoom(){
        NetworkManagerCustom.GetInstance().SetPlayerPropsFromAccountData();

		Toggle selectedToggle = roomItem_Container.transform.GetComponent<ToggleGroup>().ActiveToggles().FirstOrDefault();

        if (selectedToggle == null){
			dmMessageBoxManager.instance.AddMessage("방을 선택하세요.");
            return;
        }

        if(selectedToggle.GetComponent<roomInfo>().password == "@None")
        {
			loadingWindow.SetActive(true);
            timeoutCoroutine = StartCoroutine(HandleTimeout());

            selectedToggle.GetComponent<roomInfo>().EnterRoom();
        }
        else
        {
			password_panel.SetActive(true);
        }
	}

	/// <summary>
	/// Cancels the pending timeout, if any, and clears the handle so a second call does nothing.
	/// </summary>
	public void StopCountTimeout(){
		if(timeoutCoroutine != null){
			StopCoroutine(timeoutCoroutine);
			timeoutCoroutine = null;
		}
	}

	public void EnterRoom_password()
	{
		print("enter");
		// Takes the player name from PlayerPrefs, while OnPasswordInput uses the account nickname.
		PhotonNetwork.playerName = PlayerPrefs.GetString(PrefsKeys.playerName);
		Toggle selectedToggle = roomItem_Container.transform.GetComponent<ToggleGroup>().ActiveToggles().FirstOrDefault();

		if (selectedToggle == null)
		{
			dmMessageBoxManager.instance.AddMessage("패스워드가 틀립니다.");
			return;
		}

		loadingWindow.SetActive(true);
        timeoutCoroutine = StartCoroutine(HandleTimeout());

		selectedToggle.GetComponent<roomInfo>().EnterRoom();
	}

	/// <summary>
	/// Runs the connection check routine, with CreateRoom as its follow-up, only when
	/// CheckBeforeCreateRoom returns true.
	/// </summary>
	public void CreateRoomButtonPressed()
	{
		if(NetworkManagerCustom.GetInstance().CheckBeforeCreateRoom()){
			MovementEffects.Timing.RunCoroutine(HttpMgr.instance.conCheck._ConnectionCheckRoutine(NetworkManagerCustom.GetInstance().CreateRoom));
		}
	}

	public void QuickPlaysButtonPressed()
	{
		MovementEffects.Timing.RunCoroutine(HttpMgr.instance.conCheck._ConnectionCheckRoutine(QuickPlayAfterConCheck));
	}

	public void QuickPlayAfterConCheck()
	{
		loadingWindow.SetActive(true);
		timeoutCoroutine = StartCoroutine(HandleTimeout());
        NetworkManagerCustom.GetInstance().QuickPlay();
	}

    /// <summary>
    /// After 10 seconds without StopCountTimeout, disconnects from Photon and reports a connection
    /// error.
    /// </summary>
    IEnumerator HandleTimeout()
    {
        yield return new WaitForSeconds(10);
		PhotonNetwork.Disconnect();
        OnConnectionError();
    }
	
	public void RefreshRoom()
	{
				// Old items are destroyed before the connection test, so the list ends up empty
				// while disconnected even though Text_NoRoom is not updated then.
				if (CacheRoomList.Count > 0)
				{
						foreach (GameObject room in CacheRoomList)
						{
								Destroy(room);
						}
						CacheRoomList.Clear();
				}
				
         if (!PhotonNetwork.connected)
         {
            return;
         }
         

				RoomInfo[] rooms = PhotonNetwork.GetRoomList();

 				// Closed rooms are skipped, and Text_NoRoom is hidden once any item is made. It is
 				// shown only when the room list is empty, so a list of only closed rooms leaves it
 				// as it was.
 				if (rooms.Length > 0)
				{
						for (int i = 0; i < rooms.Length; i++)
						{
                            if(!rooms[i].IsOpen){
                                continue;
                            }

								GameObject room = Instantiate(roomItem, new Vector3(0, 0, 0), Quaternion.identity) as GameObject;

								room.transform.SetParent(roomItem_Container.transform);
								room.transform.localScale = new Vector3(1, 1, 1);

								// Putting every item in one ToggleGroup lets the enter handlers
								// find the chosen room through ActiveToggles().FirstOrDefault().
								room.GetComponent<Toggle>().group = roomItem_Container.GetComponent<ToggleGroup>();

								CacheRoomList.Add(room);

								room.GetComponent<roomInfo>().GetInfo(rooms[i]);

								Text_NoRoom.SetActive(false);
						}
				}
		else
		{
			Text_NoRoom.SetActive(true);
		}
	}

	public static UIMain GetInstance()
	{
		return instance;
	}

	public void RateApp()
	{
		string url = "http://play.google.com/store/apps/details?id=" + Application.identifier;
		if(string.IsNullOrEmpty(url) || url.EndsWith("XXXXXX")){
			UnityEngine.Debug.LogWarning("UIMain: You didn't replace your app links!");
			return;
		}
		Application.OpenURL(url);
	}

	/// <summary>
	/// Must be true before ChangeWindow will open the Login window.
	/// </summary>
	public bool hasVersionChecked;
	public bool hasShowDoUpdate;
	public Text menuChatText;
}

}




/// <summary>
/// Shop entry matched by index to a child of cashUnitsContainer; discount is a percentage shown
/// after the amount.
/// </summary>
[System.Serializable]
public class CashUnit{
	public int amount;
	public int price;
	public int discount;
}
