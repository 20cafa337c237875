/*
 * Checks the shop against the account data. The tests cover what opening the shop draws, tabs and
 * selection, buying with coins or cash, items that expire, cash bought through the store, the
 * characters offered on the respawn panel and switching to another account. SignIn uses a real
 * account, so signing in again with the same name reloads what was saved; TestLogin starts from no
 * money. Item(tab, item) reaches the button grid that click commands name Item{tab}_{item}, and
 * Selected reads the selection from the button colour.
 */
using System;
using System.Linq;
using TanksMP;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ShopTests
{
	// A real sign-in, so money and shop state come from the game server; the setup lines run in the main window.
	static void SignIn(string account, params string[] setup)
	{
		TestGame.SignIn(account);
		TestGame.Run(setup);
	}

	/// <summary>
	/// A new tag on each call gives every test its own server account, so purchases never carry
	/// over.
	/// </summary>
	static string NewAccount() => "shop." + TestGame.Tag() + "@test";

	// The test login: no server account, the money starts at 0.
	static void TestLogin(params string[] setup)
	{
		TestGame.Start();
		TestGame.Run(TestGame.TestLogin("shop.tester", setup));
	}

	static dmShopButtonScript Item(int tab, int item) => dmShopScript.instance.items[tab, item];

	static bool Shown(string name) => TestGame.Find(name) != null;

	static bool Selected(int tab, int item)
	{
		Color c;
		// A selected button has this background colour; any other colour counts as not selected.
		ColorUtility.TryParseHtmlString("#E7E1CFFF", out c);
		return Item(tab, item).GetComponent<Image>().color == c;
	}

	[Fact]
	public void OpeningTheShopRedrawsItFromTheAccount()
	{
		string account = NewAccount();
		// The setup and a character pick are saved under the account, then a second sign-in opens
		// the shop fresh.
		SignIn(account, "cmd SetExp 250", "cmd SetCoin 1234", "cmd SetCash 56", "click ShopButton", "click Item0_1", "click ShopExitButton");
		SignIn(account, "click ShopButton");
		string screen = TestGame.Screen;
		Assert.Contains("CashText \"56\"", screen);
		// Coins show with thousands separators, and 250 experience reads as level 3 with the bar
		// half full.
		Assert.Contains("CoinText \"1,234\"", screen);
		Assert.Contains("ShopLevelText \"3\"", screen);
		Assert.Contains("LevelSlider [slider 0.5]", screen);
		// Level 3 frees the level-3 character; the cash one stays locked with its price.
		Assert.False(Item(0, 1).isLocked || Item(0, 1).lockedPanel.activeSelf || Item(0, 1).pricePanel.activeSelf);
		Assert.True(Item(0, 2).isLocked && Item(0, 2).pricePanel.activeSelf);
		// Character 1, picked before the reload, is still selected, and tab 1 keeps its first
		// item.
		Assert.True(Selected(0, 1) && !Selected(0, 0) && Selected(1, 0));
		Assert.True(Shown("Character_Pistol") && Shown("PistolWeapon0") && !Shown("Character_Rifle"));
	}

	[Fact]
	public void TabsSwitchPagesOwnedItemsSelectLockedOnesOpenTheBuyPanel()
	{
		// The pistol tab replaces the character page but leaves the pistol character and weapon
		// shown.
		TestLogin("cmd SetLevel 2", "click ShopButton", "click PistolTab");
		Assert.True(Shown("PistolTabPage") && !Shown("CharacterTabPage"));
		Assert.True(Shown("Character_Pistol") && Shown("PistolWeapon0"));

		// An owned item is selected at once and stored in slot 2 of the current selection.
		TestGame.Run("click Item2_1");
		Assert.Equal(1, dmAccountDataManager.instance.currentSelected[2]);
		Assert.True(Selected(2, 1) && !Selected(2, 0) && Shown("PistolWeapon1"));

		dmShopScript shop = dmShopScript.instance;
		// A locked cash item opens the buy panel with its name, price, image and cash icon, and
		// the selection stays on item 1.
		TestGame.Run("click Item2_2");
		Assert.Contains("BuyItemName \"황금 권총\"\n      BuyItemPrice \"150\"\n      BuyItemInfo \"황금 권총 - 7일 사용\"", TestGame.Screen.Replace("\r", ""));
		Assert.Same(shop.shopItemInfos[8].image, shop.buyPanel_image.sprite);
		Assert.Same(shop.cashSprite, shop.buyPanel_buyTypeImage.sprite);
		Assert.Equal(1, dmAccountDataManager.instance.currentSelected[2]);
		// A coin item shows its price with a separator and the coin icon, and the sniper character
		// is shown with it.
		TestGame.Run("click BuyCancelButton", "click SniperTab", "click Item3_1");
		Assert.Contains("BuyItemPrice \"2,500\"", TestGame.Screen);
		Assert.Same(shop.coinSprite, shop.buyPanel_buyTypeImage.sprite);
		Assert.True(Shown("Character_Sniper"));
		TestGame.Run("click BuyCancelButton");
		Assert.False(Shown("BuyPanel"));
	}

	[Fact]
	public void BuyingTakesTheMoneyUnlocksTheItemAndSavesBoth()
	{
		string account = NewAccount();
		// 2500 coins less the 2000 rifle leaves 500, and 250 cash less the 200 period rifle leaves
		// 50.
		SignIn(account, "cmd SetCoin 2500", "cmd SetCash 250", "click ShopButton", "click RifleTab", "click Item1_1", "click BuyButton");
		Assert.Contains("BuyCompleteName \"돌격 라이플\"", TestGame.Screen);
		Assert.Contains("CoinText \"500\"", TestGame.Screen);
		Assert.False(Item(1, 1).isLocked || Item(1, 1).pricePanel.activeSelf);

		TestGame.Run("click BuyCompleteOkButton", "click Item1_2", "click BuyButton", "click BuyCompleteOkButton", "wait 1.5");
		Assert.Contains("CashText \"50\"", TestGame.Screen);
		// The period item runs for seven days, and a moment later the countdown reads 06 days.
		Assert.InRange((Item(1, 2).expiredTime - DateTime.Now).TotalDays, 6.99, 7);
		Assert.Contains("PeriodText \"06일\"", TestGame.Screen);

		// Signing in again reloads both balances, both unlocks and the period.
		SignIn(account, "click ShopButton", "click RifleTab", "wait 1.5");
		Assert.Contains("CoinText \"500\"", TestGame.Screen);
		Assert.Contains("CashText \"50\"", TestGame.Screen);
		Assert.False(Item(1, 1).isLocked || Item(1, 2).isLocked);
		Assert.Contains("PeriodText \"06일\"", TestGame.Screen);
	}

	[Fact]
	public void BuyingWithoutEnoughMoneyChangesNothingButExactlyEnoughBuys()
	{
		// 1999 coins is one short of the 2000 price. The message shows, the balance and the lock
		// stay, and no purchase panel opens.
		TestLogin("click ShopButton", "cmd SetCoin 1999", "click RifleTab", "click Item1_1", "click BuyButton");
		string json = dmAccountDataManager.instance.shopJson;
		Assert.Contains("MessageText \"코인이 부족합니다.\"", TestGame.Screen);
		Assert.Contains("CoinText \"1,999\"", TestGame.Screen);
		Assert.True(Item(1, 1).isLocked && !Shown("BuyCompletePanel"));

		TestGame.Run("click OkButton", "click Item1_2", "click BuyButton");
		Assert.Contains("MessageText \"캐시가 부족합니다.\"", TestGame.Screen);
		Assert.True(Item(1, 2).isLocked && !dmPeriodItemManager.instance.IsExist(1, 2));
		// The failed buys leave the saved shop state unchanged.
		Assert.Equal(json, dmAccountDataManager.instance.shopJson);

		// Exactly 2000 coins buys the rifle and leaves 0.
		TestGame.Run("click OkButton", "cmd SetCoin 2000", "click Item1_1", "click BuyButton");
		Assert.Contains("CoinText \"0\"", TestGame.Screen);
		Assert.False(Item(1, 1).isLocked);
	}

	[Fact]
	public void AnExpiredItemLocksAgainAndItsSelectionFallsBack()
	{
		string account = NewAccount();
		SignIn(account, "cmd SetCash 200", "click ShopButton", "click RifleTab", "click Item1_2", "click BuyButton", "click BuyCompleteOkButton", "click Item1_2");
		// Under a day left the countdown shows hours, minutes and seconds.
		dmPeriodItemManager.instance.AddItem(1, 2, DateTime.Now.AddHours(2));
		TestGame.Run("wait 1.5");
		// Two hours less the elapsed wait reads 01:59 and some seconds.
		Assert.Matches("PeriodText \"01:59:\\d\\d\"", TestGame.Screen);

		TestGame.Run("click ShopExitButton");
		// An expiry in the past is caught within the 1.5 s wait: a message names the item, it
		// locks, and the rifle selection falls back to item 0, which a new sign-in keeps.
		dmPeriodItemManager.instance.AddItem(1, 2, DateTime.Now.AddSeconds(-1));
		TestGame.Run("wait 1.5");
		Assert.Contains("MessageText \"아이템 만료 / 레이저 라이플\"", TestGame.Screen);
		Assert.True(Item(1, 2).isLocked);
		Assert.Equal(0, dmAccountDataManager.instance.currentSelected[1]);

		SignIn(account, "click ShopButton", "click RifleTab");
		Assert.True(Item(1, 2).isLocked && Item(1, 2).pricePanel.activeSelf);
		Assert.True(Selected(1, 0) && !Selected(1, 2));
		Assert.Equal(0, dmAccountDataManager.instance.currentSelected[1]);
	}

	[Fact]
	public void CashIsBoughtOnlyWhenTheStorePays()
	{
		string account = NewAccount();
		// While the store refuses, the cash stays 0, a failure line is logged and billing returns
		// to idle.
		Store.TestPays = false;
		SignIn(account, "click ShopButton", "click MoreCashButton", "click BuyCashButton1");
		Assert.Contains("CashText \"0\"", TestGame.Screen);
		Assert.Contains("dmShopScript::실패", EngineHost.Log);
		Assert.True(Shown("MoreCashPanel") && !Shown("BuyCompletePanel"));
		Assert.Equal(BillingProgress.Idle, dmBillingManager.instance.GetProgress());

		try
		{
			// The flag is reset in finally so that a failing check cannot leave the store paying
			// for later tests.
			Store.TestPays = true;
			TestGame.Run("click BuyCashButton1");
			Assert.Contains("BuyCompleteName \"550 Cash\"", TestGame.Screen);
			Assert.Contains("CashText \"550\"", TestGame.Screen);
			Assert.False(Shown("MoreCashPanel"));
			// The bought product was consumed, so it can be bought again.
			TestGame.Run("click BuyCompleteOkButton", "click MoreCashButton", "click BuyCashButton0");
		}
		finally
		{
			Store.TestPays = false;
		}
		// 550 from button 1 plus 100 from button 0 gives 650, which the server keeps across a
		// sign-in.
		Assert.Contains("CashText \"650\"", TestGame.Screen);
		SignIn(account);
		Assert.Equal(650, dmAccountDataManager.instance.cash);
	}

	[Fact]
	public void OwnedCharactersFreeTheRespawnPanelButtons()
	{
		// A new account that never opened the shop is offered only the free character.
		Assert.Equal(new[] { true, false, false }, RespawnButtons(NewAccount()).CharacterButtons.Select(b => b.interactable));
		// Index 0 is the free character and index 2 the cash one. Once bought, it becomes
		// clickable, and only the current choice gets the highlight colour.
		RespawnScript respawn = RespawnButtons(NewAccount(), "cmd SetCash 300", "click ShopButton", "click Item0_2", "click BuyButton", "click BuyCompleteOkButton", "click ShopExitButton");
		Assert.Equal(new[] { true, false, true }, respawn.CharacterButtons.Select(b => b.interactable));
		Color chosen;
		ColorUtility.TryParseHtmlString("#CAC6F8FF", out chosen);
		Assert.Equal(chosen, respawn.CharacterButtons[0].GetComponent<Image>().color);
		Assert.Equal(Color.white, respawn.CharacterButtons[2].GetComponent<Image>().color);
	}

	// Signs in, runs the setup, creates a room and opens its respawn panel.
	static RespawnScript RespawnButtons(string account, params string[] setup)
	{
		// The room is made with the default settings; the respawn panel is switched on by hand
		// since no death happens.
		SignIn(account, setup.Concat(new[] { "click CreateRoomButton", "click MakeRoomButton" }).ToArray());
		Assert.True(EngineHost.RunUntil(() => GameManager.GetInstance() != null));
		GameObject panel = GameManager.GetInstance().ui.respawningPanel;
		panel.SetActive(true);
		return panel.GetComponent<RespawnScript>();
	}

	[Fact]
	public void AnotherAccountDoesNotKeepTheFormerAccountsItems()
	{
		// The first account buys the cash character and logs out, then the second account takes a
		// nickname built from its hash.
		SignIn(NewAccount(), "cmd SetCash 300", "click ShopButton", "click Item0_2", "click BuyButton", "click BuyCompleteOkButton", "click ShopExitButton",
			"click LogoutButton", "touch");
		GooglePlayConnection.DeviceAccount = NewAccount();
		TestGame.Run("click GoogleButton", "type NicknameInput other" + GooglePlayConnection.DeviceAccount.GetHashCode().ToString("x8"), "click NicknameOkButton", "click ShopButton");
		// The new account finds the cash character locked again with its price, both in its saved
		// shop state and in the lock flags.
		Assert.True(Item(0, 2).isLocked && Item(0, 2).pricePanel.activeSelf);
		Assert.DoesNotContain("\"c\":2", dmShopScript.instance.SaveShopStateToJson());
		Assert.False(dmAccountDataManager.instance.characterLockState[0] || !dmAccountDataManager.instance.characterLockState[2]);
	}
}
