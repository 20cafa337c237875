/*
 * Builds the Intro menu scene in code. The root is a canvas carrying UIMain, whose fields are
 * filled with the windows, labels, fields and dropdowns it switches between. Most windows are
 * created with the false flag, while the title, loading window, intro panel and shop manager are
 * left active. Build calls one helper per window. Buttons are bound directly to UIMain, the
 * sign-in components, the shop script and the tank products, so clicking a button by name runs the
 * game's own handler. The shop part also holds the item catalogue and a room-list prefab whose
 * items rename themselves so a typed line can pick one.
 */
using TanksMP;
using UnityEngine;
using UnityEngine.UI;

// The "Intro" scene: the menu (UIMain with every window it switches), the sign-in, the character preview and
// the shop.
public static class IntroScene
{
	public static void Build()
	{
		Transform canvas = Ui.Obj("Canvas").transform;
		// UIMain sits on the canvas object, so ui.gameObject is the canvas; Login adds the two
		// sign-in components there.
		UIMain ui = canvas.gameObject.AddComponent<UIMain>();

		ui.titleText = Ui.Label("TitleText", canvas, "ARENA");
		ui.versionText = Ui.Label("VersionText", canvas);
		ui.loadingWindow = Ui.Obj("LoadingWindow", canvas);
		// The loading script's label is a child of the loading window, so it is shown and hidden
		// with it.
		ui.loadingWindow.AddComponent<LoadingScript>().loadingText = Ui.Label("LoadingText", ui.loadingWindow.transform);

		ui.IntroPanel = Ui.Obj("IntroPanel", canvas);
		Ui.Label("TouchText", ui.IntroPanel.transform, "Touch to start");

		Login(ui, canvas);
		MainWindow(ui, canvas);
		Setting(ui, canvas);
		CreateRoom(ui, canvas);
		FindRoom(ui, canvas);
		// The character preview is a root object outside the canvas. Its character manager is
		// built from that same object.
		ui.characterObject = Ui.Obj("CharacterPreview").transform;
		ui.characterManager = Ui.Characters(ui.characterObject.gameObject);
		Shop(ui, canvas);

		ui.nickNamePanel = Ui.Obj("NicknamePanel", canvas, false);
		// One input field is shared by UIMain and the panel script; the OK button runs the
		// duplicate check on what was typed.
		ui.nickNameInputField = Ui.Field("NicknameInput", ui.nickNamePanel.transform);
		ui.nickNamePanel.AddComponent<NicknamePanelScript>().inputField = ui.nickNameInputField;
		Ui.Btn("NicknameOkButton", ui.nickNamePanel.transform, ui.CheckNicknameDuplicate);

		// The console object sits at the scene root, not under the canvas.
		Ui.Obj("MainConsole").AddComponent<dmMainConsoleScript>();
	}

	static void Login(UIMain ui, Transform canvas)
	{
		ui.login_panel = Ui.Obj("LoginPanel", canvas, false);
		Transform p = ui.login_panel.transform;
		ui.dmGoogle = ui.gameObject.AddComponent<dmGoogleConnect>();
		ui.dmFacebook = ui.gameObject.AddComponent<dmFacebookConnect>();
		Ui.Btn("GoogleButton", p, ui.dmGoogle.ConnectButtonPressed);
		Ui.Btn("FacebookButton", p, ui.dmFacebook.ConnectToFacebook);
		ui.testIDInputPanel = Ui.Obj("TestIdPanel", p, false);
		// The test ID panel stays hidden until this button shows it.
		Ui.Btn("TestLoginButton", p, () => ui.testIDInputPanel.SetActive(true));
		InputField id = Ui.Field("TestIdInput", ui.testIDInputPanel.transform);
		// The lambda reads id.text when the button is pressed, so the login uses whatever was
		// typed by then, not the empty text present at build time.
		Ui.Btn("TestIdOkButton", ui.testIDInputPanel.transform, () => ui.dmGoogle.TestConnect(id.text));
	}

	static void MainWindow(UIMain ui, Transform canvas)
	{
		ui.mainPanel = Ui.Obj("MainPanel", canvas, false);
		Transform p = ui.mainPanel.transform;
		ui.nickNameText = Ui.Label("NicknameText", p);
		ui.LevelText = Ui.Label("LevelText", p);
		// The four window-switching buttons shake before acting. Quick play, logout, rate and exit
		// use plain buttons.
		Shaking("CreateRoomButton", p, () => ui.ChangeWindow(Windows.CreateRoom));
		Shaking("FindRoomButton", p, () => ui.ChangeWindow(Windows.FindRoom));
		Ui.Btn("QuickPlayButton", p, ui.QuickPlaysButtonPressed);
		Shaking("ShopButton", p, () => ui.ChangeWindow(Windows.Shop));
		Shaking("SettingButton", p, () => ui.ChangeWindow(Windows.Setting));
		Ui.Btn("LogoutButton", p, ui.Logout);
		Ui.Btn("RateButton", p, ui.RateApp);
		Ui.Btn("ExitButton", p, ui.ExitGame);
		ui.chatPanel = Ui.Obj("ChatPanel", p);
		ui.menuChatText = Ui.Label("MenuChatText", ui.chatPanel.transform);
		// Escape in the main menu ends the process, as its exit button does.
		ui.mainPanel.AddComponent<exitGameScript>();
	}

	// A menu button that shakes first (MyButtonScript), then runs its action.
	static void Shaking(string name, Transform parent, UnityEngine.Events.UnityAction onClick)
	{
		// The action goes only on MyButtonScript's own OnClick event, which gets a new UnityEvent
		// before the listener is added. It is not attached to the Button's own onClick.
		MyButtonScript b = Ui.Btn(name, parent).gameObject.AddComponent<MyButtonScript>();
		b.OnClick = new UnityEngine.Events.UnityEvent();
		b.OnClick.AddListener(onClick);
		b.duration = 0.3f;
		b.strength = 0.2f;
		b.vibrato = 10;
		b.randomness = 90;
	}

	static void Setting(UIMain ui, Transform canvas)
	{
		ui.settingPanel = Ui.Obj("SettingPanel", canvas, false);
		// The music toggle starts on, and each change calls OnMusicChanged.
		ui.musicToggle = Ui.Tog("MusicToggle", ui.settingPanel.transform, true, ui.OnMusicChanged);
		ui.musicToggle.targetGraphic = ui.musicToggle.gameObject.AddComponent<Image>();
		// The icon lives on a CanvasGroup child and follows the toggle by alpha only.
		toggle_image icon = Ui.Add<CanvasGroup>("MusicIcon", ui.musicToggle.transform).gameObject.AddComponent<toggle_image>();
		icon.targetToggle = ui.musicToggle;
		icon.isOnlyAlphaChange = true;
		Ui.Btn("SettingBackButton", ui.settingPanel.transform, () => ui.ChangeWindow(Windows.Main));
	}

	static void CreateRoom(UIMain ui, Transform canvas)
	{
		ui.createRoomPanel = Ui.Obj("CreateRoomPanel", canvas, false);
		Transform p = ui.createRoomPanel.transform;
		ui.InputField_roomName = Ui.Field("RoomNameInput", p);
		ui.InputField_password = Ui.Field("RoomPasswordInput", p);
		// The dropdown option texts are what `set NAME VALUE` matches; an index works as well.
		ui.Dropdown_PlayTime = Ui.Drop("PlayTimeDropdown", p, "10분", "20분", "3시간");
		ui.Dropdown_GameMode = Ui.Drop("GameModeDropdown", p, "데스매치", "좀비모드");
		// mapDatas is filled before the map name label, which starts with the first map's name.
		// The prev and next buttons pass -1 and +1.
		ui.mapDatas = new[] { new MapData { mapName = "도시", mapSprite = Ui.Placeholder() }, new MapData { mapName = "사막", mapSprite = Ui.Placeholder() } };
		ui.mapImage = Ui.Img("MapImage", p);
		ui.mapNameText = Ui.Label("MapNameText", p, ui.mapDatas[0].mapName);
		Ui.Btn("MapPrevButton", p, () => ui.ChangeMapButtonPressed(-1));
		Ui.Btn("MapNextButton", p, () => ui.ChangeMapButtonPressed(1));
		Ui.Btn("MakeRoomButton", p, ui.CreateRoomButtonPressed);
		Ui.Btn("CreateRoomBackButton", p, () => ui.ChangeWindow(Windows.Main));
	}

	static void FindRoom(UIMain ui, Transform canvas)
	{
		ui.findRoomPanel = Ui.Obj("FindRoomPanel", canvas, false);
		Transform p = ui.findRoomPanel.transform;
		ui.roomItem_Container = Ui.Obj("RoomList", p);
		// allowSwitchOff lets every room item be off, so the list can have no room selected.
		ui.roomItem_Container.AddComponent<ToggleGroup>().allowSwitchOff = true;
		ui.roomItem = RoomItem();
		ui.Text_NoRoom = Ui.Label("NoRoomText", p, "방이 없습니다.").gameObject;
		Ui.Btn("EnterRoomButton", p, ui.EnterRoom);
		Ui.Btn("RefreshRoomButton", p, ui.RefreshRoom);
		Ui.Btn("FindRoomBackButton", p, () => ui.ChangeWindow(Windows.Main));
		// The password panel is a child of the canvas, not of the find-room panel. Its OK button
		// hands over the field itself rather than its text.
		ui.password_panel = Ui.Obj("PasswordPanel", canvas, false);
		InputField pw = Ui.Field("PasswordInput", ui.password_panel.transform);
		Ui.Btn("PasswordOkButton", ui.password_panel.transform, () => ui.OnPasswordInput(pw));
	}

	// The room-list item prefab: a toggle with roomInfo and its texts, named "Room:NAME" once listed.
	static GameObject RoomItem()
	{
		// Created with no parent and turned into an asset; ui.roomItem holds that asset.
		Toggle item = Ui.Tog("RoomItem", null, false);
		roomInfo info = item.gameObject.AddComponent<roomInfo>();
		item.gameObject.AddComponent<RoomItemName>();
		Transform t = item.transform;
		info.text_RoomName = Ui.Label("RoomName", t);
		info.text_Mode = Ui.Label("RoomMode", t);
		info.text_Map = Ui.Label("RoomMap", t);
		info.text_Capacity = Ui.Label("RoomCapacity", t);
		return EngineHost.MakeAsset(item.gameObject);
	}

	// Lets a typed line pick a listed room: click Room:NAME.
	sealed class RoomItemName : MonoBehaviour
	{
		/// <summary>
		/// The name is set in Start from roomInfo.m_Room, so the room must be assigned before the
		/// item's first frame. A room called Lobby gives "Room:Lobby".
		/// </summary>
		void Start() { name = "Room:" + GetComponent<roomInfo>().m_Room.Name; }
	}

	/// <summary>
	/// Row r is the page of tab r and col is the place on it. In each row, col 0 is owned, col 1
	/// costs coin and col 2 costs cash. Level locks exist only on the col 1 items of rows 0 and 2,
	/// at levels 3 and 2.
	/// </summary>
	static readonly ShopItemInfo[] shopItems =
	{
		Item(0, 0, "라이플맨", BuyType.owned, 0), Item(0, 1, "권총잡이", BuyType.coin, 3000, 3), Item(0, 2, "저격수", BuyType.cash, 300),
		Item(1, 0, "기본 라이플", BuyType.owned, 0), Item(1, 1, "돌격 라이플", BuyType.coin, 2000), Item(1, 2, "레이저 라이플", BuyType.cash, 200, 0, 7),
		Item(2, 0, "기본 권총", BuyType.owned, 0), Item(2, 1, "연발 권총", BuyType.coin, 1500, 2), Item(2, 2, "황금 권총", BuyType.cash, 150, 0, 7),
		Item(3, 0, "기본 저격총", BuyType.owned, 0), Item(3, 1, "장거리 저격총", BuyType.coin, 2500), Item(3, 2, "레일건", BuyType.cash, 250, 0, 7),
	};

	/// <summary>
	/// Derives the item's flags from its arguments. Item(1, 2, ..., BuyType.cash, 200, 0, 7) gives
	/// buyPeriod period with length 7, no level lock, and an info text of the name, " - ", and the
	/// 7-day text. An owned item gets the fixed text, and days 0 gives the permanent text.
	/// </summary>
	static ShopItemInfo Item(int row, int col, string name, BuyType type, int price, int unlockLevel = 0, int days = 0)
	{
		return new ShopItemInfo
		{
			row = row, col = col, itemName = name, price = price, buyType = type, itemInfo = name + " - " + (type == BuyType.owned ? "기본 지급" : days > 0 ? days + "일 사용" : "영구 사용"),
			unlockLevel = unlockLevel, isUnlockByLevel = unlockLevel > 0, buyPeriod = days > 0 ? BuyPeriod.period : BuyPeriod.permanent, buyPeriodLength = days,
		};
	}

	static void Shop(UIMain ui, Transform canvas)
	{
		ui.shopPanel = Ui.Obj("ShopPanel", canvas, false);
		Transform p = ui.shopPanel.transform;
		// The shop script sits on an active object: it initialises before the shop window first opens.
		dmShopScript shop = Ui.Obj("ShopManager", canvas).AddComponent<dmShopScript>();
		shop.CashText = Ui.Label("CashText", p);
		shop.CoinText = Ui.Label("CoinText", p);
		shop.levelText = Ui.Label("ShopLevelText", p);
		shop.levelSlider = Ui.Add<Slider>("LevelSlider", p);
		// The level slider only displays progress.
		shop.levelSlider.interactable = false;
		shop.cashSprite = Ui.Placeholder();
		shop.coinSprite = Ui.Placeholder();
		Ui.Btn("MoreCashButton", p, shop.MoreCashButtonPressed);
		// Leaving the shop saves the items chosen in it.
		Ui.Btn("ShopExitButton", p, ui.ExitShopButtonPressed).onClick.AddListener(ui.SaveCurrentSelections);
		ui.statText = Ui.Label("StatText", p);
		ui.skillBonusText = Ui.Label("SkillBonusText", p);

		string[] tabs = { "CharacterTab", "RifleTab", "PistolTab", "SniperTab" };
		shop.itemTabToggles = new Toggle[tabs.Length];
		shop.shopItemContainer = Ui.Obj("ShopItems", p);
		ToggleGroup tabGroup = Ui.Obj("ShopTabs", p).AddComponent<ToggleGroup>();
		for (int r = 0; r < tabs.Length; r++)
		{
			int tab = r;
			// tab copies r so each lambda keeps its own index. Only a toggle turning on calls
			// TabChanged, because switching tabs in the group also turns the previous one off. Tab
			// 0 starts on.
			shop.itemTabToggles[r] = Ui.Tog(tabs[r], tabGroup.transform, r == 0, on => { if (on) shop.TabChanged(tab); });
			shop.itemTabToggles[r].group = tabGroup;
			// The tab's image takes the selected sprite while it is on.
			shop.itemTabToggles[r].targetGraphic = shop.itemTabToggles[r].gameObject.AddComponent<Image>();
			dmShopToggleMain back = Ui.Img("TabBackground", shop.itemTabToggles[r].transform).gameObject.AddComponent<dmShopToggleMain>();
			back.targetToggle = shop.itemTabToggles[r];
			back.selectedSprite = Ui.Placeholder();
			// Each tab has its own page, and only page 0 starts active; the item buttons go in its
			// Viewport/Content.
			Transform content = Ui.Obj("Content", Ui.Obj("Viewport", Ui.Obj(tabs[r] + "Page", shop.shopItemContainer.transform, r == 0).transform).transform).transform;
			for (int c = 0; c < 3; c++)
				ShopButton(content, shopItems[r * 3 + c]);
		}
		// The shop gets the same item objects the buttons were built from, so the placeholder
		// images set next reach it too.
		shop.shopItemInfos = shopItems;
		foreach (ShopItemInfo info in shopItems)
			info.image = Ui.Placeholder();

		shop.buyPanel = Ui.Obj("BuyPanel", p, false);
		Transform b = shop.buyPanel.transform;
		shop.buyPanel_image = Ui.Img("BuyItemImage", b);
		shop.buyPanel_name = Ui.Label("BuyItemName", b);
		shop.buyPanel_buyTypeImage = Ui.Img("BuyTypeImage", b);
		shop.buyPanel_price = Ui.Label("BuyItemPrice", b);
		shop.buyPanel_info = Ui.Label("BuyItemInfo", b);
		Ui.Btn("BuyButton", b, shop.BuyItemButtonPressed);
		Ui.Btn("BuyCancelButton", b, shop.CancelButtonPressed);

		shop.buyCompletePanel = Ui.Obj("BuyCompletePanel", p, false);
		shop.buyCompletePanel_name = Ui.Label("BuyCompleteName", shop.buyCompletePanel.transform);
		shop.buyCompletePanel_image = Ui.Img("BuyCompleteImage", shop.buyCompletePanel.transform);
		// Confirming a finished purchase closes through the same cancel handler as the buy panel's
		// cancel button.
		Ui.Btn("BuyCompleteOkButton", shop.buyCompletePanel.transform, shop.CancelButtonPressed);

		shop.moreCoinPanel = Ui.Obj("MoreCashPanel", p, false);
		// Three cash units; for example, 550 cash costs 5500 with discount 10.
		ui.cashUnits = new[] { new CashUnit { amount = 100, price = 1100 }, new CashUnit { amount = 550, price = 5500, discount = 10 }, new CashUnit { amount = 1200, price = 11000, discount = 20 } };
		ui.cashUnitsContainer = Ui.Obj("CashUnits", shop.moreCoinPanel.transform);
		shop.moreCoinPanel_cashSprite = new Sprite[ui.cashUnits.Length];
		for (int i = 0; i < ui.cashUnits.Length; i++)
		{
			// unit copies i for the lambda, so BuyCashButton1 buys unit 1.
			int unit = i;
			Transform u = Ui.Obj("CashUnit" + i, ui.cashUnitsContainer.transform).transform;
			Ui.Label("PriceText", Ui.Btn("BuyCashButton" + i, u, () => shop.BuyCashButtonPressed(unit)).transform);
			Ui.Label("AmountText", u);
			shop.moreCoinPanel_cashSprite[i] = Ui.Placeholder();
		}
		Ui.Btn("MoreCashCancelButton", shop.moreCoinPanel.transform, shop.CancelButtonPressed);
		TankProducts(p);
	}

	// The tank products (one toggle group): two free ones and one to buy, each with its buy button, sold mark,
	// select toggle and selected mark.
	static void TankProducts(Transform shopPanel)
	{
		ToggleGroup group = Ui.Obj("TankProducts", shopPanel).AddComponent<ToggleGroup>();
		// Tank 2 is the only buyable product; tanks 0 and 1 are free. The ids run from tank0 to
		// tank2, and value equals the index.
		for (int i = 0; i < 3; i++)
		{
			Transform t = Ui.Obj("Tank" + i, group.transform).transform;
			IAPProduct product = t.gameObject.AddComponent<IAPProduct>();
			product.id = "tank" + i;
			product.value = i;
			product.buyable = i == 2;
			product.buyButton = Ui.Btn("BuyTank" + i, t, product.Purchase).gameObject;
			product.sold = Ui.Label("SoldTank" + i, t, "보유 중").gameObject;
			product.sold.SetActive(false);
			// Tank selection reacts only when a toggle turns on; the group turns the previously
			// selected one off.
			Toggle select = Ui.Tog("SelectTank" + i, t, false, on => { if (on) product.IsSelected(true); });
			select.group = group;
			product.selectButton = select.gameObject;
			product.selected = Ui.Label("SelectedTank" + i, t, "선택됨").gameObject;
			// The sold and selected marks start hidden.
			product.selected.SetActive(false);
		}
	}

	// One shop item button with the children and fields dmShopButtonScript uses.
	static void ShopButton(Transform content, ShopItemInfo info)
	{
		// Named from the item's place, for example Item2_1, so a typed click can reach it.
		Button button = Ui.Btn("Item" + info.row + "_" + info.col, content);
		dmShopButtonScript s = button.gameObject.AddComponent<dmShopButtonScript>();
		Transform t = button.transform;
		s.itemNameText = Ui.Label("NameText", t);
		s.itemImage = Ui.Img("ItemImage", t);
		// The period panel starts hidden, while the locked and price panels start shown.
		s.periodPanel = Ui.Obj("PeriodPanel", t, false);
		s.periodText = Ui.Label("PeriodText", s.periodPanel.transform);
		s.lockedPanel = Ui.Obj("LockedPanel", t);
		s.unlockLevelText = Ui.Label("UnlockLevelText", s.lockedPanel.transform);
		s.pricePanel = Ui.Obj("PricePanel", t);
		s.cashImage = Ui.Img("CashImage", s.pricePanel.transform);
		s.coinImage = Ui.Img("CoinImage", s.pricePanel.transform);
		s.priceText = Ui.Label("PriceText", s.pricePanel.transform);
		// Every item that is not owned starts locked, which means col 1 and col 2 of each tab.
		s.isLocked = info.buyType != BuyType.owned;
	}
}
