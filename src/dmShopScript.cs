/*
 * Runs the shop: a grid of item buttons taken from the scene hierarchy (tab by slot), purchases in
 * cash or coin, in-app cash packs, timed items, and the account's shop state as JSON. Init waits
 * for the sync manager, builds and fills the grid, then publishes instance. Lock state lives on
 * the buttons: RedrawShopWithAccountData locks everything, then unlocks what the saved JSON lists.
 * Each purchase or expiry writes the JSON back to the account data and asks HttpMgr to save, and
 * tab 0's locks are mirrored into characterLockState.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using TanksMP;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;
using GameDataEditor;

public class dmShopScript : MonoBehaviour {
	public static dmShopScript instance;
	public Text CashText;
	public Text CoinText;
	public GameObject buyPanel, moreCoinPanel, buyCompletePanel;
	public Image buyPanel_image;
	public Text buyPanel_name;
	public Image buyPanel_buyTypeImage;
	public Text buyPanel_price;
	public Text buyPanel_info;
	public Text buyCompletePanel_name;
	public Image buyCompletePanel_image;
	public Sprite[] moreCoinPanel_cashSprite;
	public GameObject shopItemContainer;
	public dmShopButtonScript[,] items;
	public Slider levelSlider;
	public Text levelText;
	int lastTabIndex;
	int lastItemIndex;
	public ShopItemInfo[] shopItemInfos;
	bool buttonSoundEnabled = false;
	public Toggle[] itemTabToggles;
	/// <summary>
	/// Maps a tab index to the value passed to UpdateCharacterFromMenu; for example, tab 2 passes 1
	/// and tab 0 passes -1.
	/// </summary>
	public int[] relatedCharForThisTab = {-1, 0, 1, 2};
	public int currTab = 0;
	public Sprite cashSprite;
	public Sprite coinSprite;
	/// <summary>
	/// Index of the cash pack being bought, or -1 when no in-app purchase is pending; BuyResult
	/// clears it.
	/// </summary>
	int buyCashNumber = -1;
	// Use this for initialization
	void Start () {
       StartCoroutine(Init());
	}
 
    IEnumerator Init ()
    {
        // Polls every 0.01 s until dmMainSyncManager exists and reports isInitComplete.
        while (true)
        {
			if (dmMainSyncManager.instance != null && dmMainSyncManager.instance.isInitComplete) {
				break;
			}
			yield return new WaitForSeconds(0.01f);
		}
			// The grid holds at most 4 tabs of 10 slots each; a hierarchy with more throws in
			// AssignItems.
			items = new dmShopButtonScript[4, 10];
			AssignItems();
			GetItemInfos();
			RedrawAllItemsWithItemInfos();
			UpdateAllItemButtonState();
			yield return new WaitForSeconds(0.1f);
			TanksMP.UIMain.GetInstance ().characterManager.UpdateCharacterFromMenu (relatedCharForThisTab[currTab]);
			// instance is set only after setup, so other code sees null until the grid is ready.
			instance = this;
    }
	public void GetItemInfos(){
		for (int i = 0; i < shopItemInfos.Length; i++) {
			int R = shopItemInfos [i].row;
			int C = shopItemInfos [i].col;
			// Each info's row and col must point at a slot that AssignItems filled, or this
			// throws.
			items [R, C].itemName = shopItemInfos [i].itemName;
			items [R, C].image = shopItemInfos [i].image;
			items [R, C].price = shopItemInfos [i].price;
			items [R, C].info = shopItemInfos [i].itemInfo;
			items [R, C].unlockLevel = shopItemInfos [i].unlockLevel;
			items [R, C].buyPeriodLength = shopItemInfos [i].buyPeriodLength;
			items [R, C].buyType = shopItemInfos [i].buyType;
			items [R, C].buyPeriod = shopItemInfos [i].buyPeriod;
			items [R, C].isUnlockByLevel = shopItemInfos [i].isUnlockByLevel;


		}
	}
	public void SetItemValuesFromEachUITexts(){
		for (int R = 0; R < GetTabCount (); R++) {
			for (int C = 0; C < GetItemCountInTab (R); C++) {
				if (items[R ,C] == null) {
					continue;
				}
				items [R, C].itemName = items [R, C].transform.Find ("NameText").GetComponent<Text> ().text;
				var s = items [R, C].transform.Find ("PriceText").GetComponent<Text> ().text;
				// Prices are parsed from the UI text: "1,500" loses its comma, converts to 1500
				// and is written back with n0 grouping. Text that is not a number throws in
				// Convert.ToInt32.
				s = s.Replace(",", string.Empty);
				items [R, C].price = System.Convert.ToInt32(s);
				items [R, C].transform.Find ("PriceText").GetComponent<Text> ().text = string.Format ("{0:n0}", items [R, C].price );
			}
		}
	}
	public void SetCurrentSelectedTabToggle(int val){
		// buttonSoundEnabled gates the sound in TabChanged. It is false while the toggles are set
		// here, and it stays false from startup until this method first runs.
		buttonSoundEnabled = false;
		for (int i = 0; i < itemTabToggles.Length; i++) {
			
			itemTabToggles [i].isOn = val == i;
		}
		buttonSoundEnabled = true;
	}
	/// <summary>
	/// 계정 데이터 돈이나 레벨 등이 바뀌었을 때 호출
	/// </summary>
	public void RedrawShopWithAccountData(){
		dmAccountDataManager.instance.SetLevelWithExp ();
		SetCurrentSelectedTabToggle (0);
		currTab = 0;
		ActivateTab (0);
		UpdateAllItemButtonState ();
		UpdateUI ();
		TanksMP.UIMain.GetInstance ().characterManager.UpdateCharacterFromMenu (relatedCharForThisTab[currTab]);
		// Order matters: the JSON only unlocks items, so locking everything first keeps unlisted
		// items locked. The character locks are copied to the account data only after both steps.
		SetAllIslocked (true);
		LoadShopStateFromJson (dmAccountDataManager.instance.shopJson);
		UpdateAccountCharacterLockState ();
	}
	public void RedrawAllItemsWithItemInfos(){
		for (int R = 0; R < GetTabCount (); R++) {
			for (int C = 0; C < GetItemCountInTab (R); C++) {
				items [R, C].RedrawWithItemInfo ();
			}
		}
	}
	public void UpdateUI(){
		CashText.text = string.Format ("{0:n0}" ,dmAccountDataManager.instance.cash);
		CoinText.text = string.Format ("{0:n0}" ,dmAccountDataManager.instance.coin);
	}

	public bool AddMoney(int val, BuyType buyType){
		if (buyType == BuyType.cash) {
			// A change that would make the balance negative is refused: with cash 100 and val -150
			// the sum is -50, so nothing changes and false is returned. Any buyType other than
			// cash moves coin.
			if (dmAccountDataManager.instance.cash + val < 0) {
				return false;
			}
			dmAccountDataManager.instance.cash += val;
			UpdateUI ();
			return true;
		} else {
			if (dmAccountDataManager.instance.coin + val < 0) {
				return false;
			}
			dmAccountDataManager.instance.coin += val;
			UpdateUI ();
			return true;
		}
	}
	public void SetAllIslocked(bool b){
		for (int R = 0; R < GetTabCount (); R++) {
			for (int C = 0; C < GetItemCountInTab (R); C++) {
				if (items[R,C] == null) {
					continue;
				}
				items [R, C].isLocked = b;
			}
		}
	}
	public void UpdateLevelSlider(int _level, float _levelProgress){
		levelText.text = _level.ToString();
		levelSlider.value = _levelProgress;
	}
	public void UpdateAllItemButtonState(){
		for (int R = 0; R < GetTabCount (); R++) {
			for (int C = 0; C < GetItemCountInTab (R); C++) {
				// currentSelected needs an entry for each tab; the button whose column equals that
				// entry is drawn as selected.
				int currIndex = dmAccountDataManager.instance.currentSelected [R];
				if (items[R ,C] == null) {
					continue;
				}
				items [R, C].UpdateLockState ();
				items [R, C].UpdateButtonWithLockState ();
				items[R ,C].SetButtonSelectedState (currIndex == C);

			}
		}
	}
	public void TabChanged(int val){
		Debug.Log ("TabChanged");
		currTab = val;
		if (buttonSoundEnabled) {
			AudioManager.instance.PlaySoundEffect (SoundEffect.buttonSound1);
		}
		ActivateTab (val);
		TanksMP.UIMain.GetInstance ().characterManager.UpdateCharacterFromMenu (relatedCharForThisTab[currTab]);
	}
	public void ActivateTab(int val){
		for (int i = 0; i < shopItemContainer.transform.childCount; i++) {
			// Only the container child at index val stays active; there is one child per tab.
			shopItemContainer.transform.GetChild (i).gameObject.SetActive (val == i);	
		}
	}
	public void MoreCashButtonPressed()
	{
		AudioManager.instance.PlaySoundEffect (SoundEffect.buttonSound1);
		moreCoinPanel.SetActive (true);
	}
	IEnumerator WaitForBillingProgress ()
	{
		while (true) {
			// Polls every 0.1 s until billing is neither InProgress nor Idle, then hands the
			// outcome to BuyResult once.
			if (dmBillingManager.instance.GetProgress () != BillingProgress.InProgress && dmBillingManager.instance.GetProgress () != BillingProgress.Idle) {
				BuyResult ();
				yield break;
			}
			yield return new WaitForSeconds(0.1f);
		}
	}
	/// <summary>
	///구매하기 전에 이미 이미 영수증이 있었다면 다시 한번 해제해줘야 구매가 됨
	/// </summary>
	public void BuyResult()
	{
		if (buyCashNumber == -1) {
			Debug.Log ("Error");
		} else if(dmBillingManager.instance.GetProgress() == BillingProgress.Sucessful)
		{
			// The product id comes from the pack index: buyCashNumber 2 gives "cash_003", the same
			// id that BuyCashButtonPressed purchased. The product is consumed before crediting,
			// and the amount and sprite are read at the same index.
			dmBillingManager.consume("cash_00"+(buyCashNumber+1));
			AudioManager.instance.PlaySoundEffect (SoundEffect.buyComplete);
			var cashNumber = UIMain.GetInstance ().cashUnits [buyCashNumber].amount;
			buyCompletePanel_name.text = cashNumber.ToString() + " Cash";
			buyCompletePanel_image.sprite = moreCoinPanel_cashSprite [buyCashNumber];
			AddMoney (cashNumber, BuyType.cash);
			HttpMgr.instance.saveCoinCash.Perform ();
			moreCoinPanel.SetActive (false);
			buyCompletePanel.SetActive (true);
		}else if(dmBillingManager.instance.GetProgress() == BillingProgress.Failed)
		{
			Debug.Log (this.GetType() + "::실패");
		}
		// Whatever the outcome, billing and the cash save return to idle and the pending pack is
		// cleared, so the next purchase starts fresh.
		dmBillingManager.instance.IdleProgress();
		HttpMgr.instance.saveCoinCash.IdleProgress ();
		buyCashNumber = -1;
	}

	public void BuyCashButtonPressed(int i){
		AudioManager.instance.PlaySoundEffect (SoundEffect.buttonSound1);
		buyCashNumber = i;
		dmBillingManager.purchase("cash_00"+(i+1));
		StartCoroutine (WaitForBillingProgress());
	}
	public void ItemButtonPressed(int _tabIndex, int _itemIndex)
	{
		// An owned item is simply selected. A locked one opens the buy panel and remembers its tab
		// and slot for BuyItemButtonPressed.
		if (!items[_tabIndex, _itemIndex].isLocked) {
			//선택됨
			dmAccountDataManager.instance.currentSelected [_tabIndex] = _itemIndex;
			UpdateAllItemButtonState ();
			TanksMP.UIMain.GetInstance ().characterManager.UpdateCharacterFromMenu (relatedCharForThisTab[currTab]);
			return;
		}else{
		buyPanel.SetActive (true);
		buyPanel_image.sprite = items [_tabIndex, _itemIndex].image;
		buyPanel_name.text = items [_tabIndex, _itemIndex].itemName;

		buyPanel_price.text = string.Format ("{0:n0}" ,items [_tabIndex, _itemIndex].price);
		buyPanel_info.text = items [_tabIndex, _itemIndex].info;
		if (items [_tabIndex, _itemIndex].buyType == BuyType.cash) {
			buyPanel_buyTypeImage.sprite = cashSprite;
		}
		if (items [_tabIndex, _itemIndex].buyType == BuyType.coin) {
			buyPanel_buyTypeImage.sprite = coinSprite;
		}
		lastTabIndex = _tabIndex;
		lastItemIndex = _itemIndex;
		}

	}
	public void AssignItems()
	{
		for (int R = 0; R < GetTabCount (); R++) {
			for (int C = 0; C < GetItemCountInTab (R); C++) {
				
				// Slot C of tab R sits at container child R, then child 0 twice, then child C;
				// GetItemCountInTab counts at the same depth.
				items [R, C] = shopItemContainer.transform.GetChild (R).GetChild (0).GetChild (0).GetChild (C).gameObject.GetComponent<dmShopButtonScript> ();
			}
		}
	}
	public int GetTabCount()
	{
		return shopItemContainer.transform.childCount;
	}
	public int GetItemCountInTab(int tab)
	{
		return shopItemContainer.transform.GetChild (tab).GetChild (0).GetChild (0).childCount;
	}
	public void CheckIsSelectedItemNotSelectable()
	{
		bool b = false;
		for (int R = 0; R < GetTabCount (); R++) {
			
			int currSel = dmAccountDataManager.instance.currentSelected [R] ;
			// A locked selection falls back to slot 0 in that tab, and the account is saved once
			// if any tab changed.
			if (items [R, currSel].isLocked) {
				dmAccountDataManager.instance.currentSelected [R] = 0;
				b = true;
			}
		}

		if (b) {
			HttpMgr.instance.saveCurrSel.Perform ();
		}
	}
	public void ItemExpired(int _tabIndex, int _itemIndex)
	{
		Debug.Log ("아이템 만료 " + _tabIndex + " - "+ _itemIndex);
		// The item is locked before CheckIsSelectedItemNotSelectable runs, so a selection pointing
		// at it falls back to slot 0 before the state is saved. Its expiry is reset to
		// FromBinary(0).
		items [_tabIndex, _itemIndex].isLocked = true;
		items [_tabIndex, _itemIndex].expiredTime = BinaryStringToDateTime ("0");
		CheckIsSelectedItemNotSelectable ();
		dmAccountDataManager.instance.shopJson = SaveShopStateToJson ();
		HttpMgr.instance.saveShopState.Perform ();
		UpdateAllItemButtonState ();
		TanksMP.UIMain.GetInstance ().characterManager.UpdateCharacterFromMenu (relatedCharForThisTab[currTab]);
		dmMessageBoxManager.instance.AddMessage ("아이템 만료\n" + items [_tabIndex, _itemIndex].itemName);
	}
	public void BuyItemButtonPressed()
	{
		AudioManager.instance.PlaySoundEffect (SoundEffect.buttonSound1);
		buyPanel.SetActive (false);
		// The price is negated so AddMoney debits it. When the balance is short nothing is spent,
		// and the else branch shows a message naming the currency.
		if (AddMoney (-items [lastTabIndex,lastItemIndex].price, items [lastTabIndex, lastItemIndex].buyType)) {
			AudioManager.instance.PlaySoundEffect (SoundEffect.buyComplete);
			buyCompletePanel_name.text = buyPanel_name.text;
			buyCompletePanel_image.sprite = buyPanel_image.sprite;
			buyCompletePanel.SetActive (true);
			items [lastTabIndex, lastItemIndex].isLocked = false;
			if (items [lastTabIndex, lastItemIndex].buyPeriod == BuyPeriod.period) {
				// Period items expire seven days from the local current time and are handed to
				// dmPeriodItemManager. The new state is then saved as JSON, and both shop state
				// and money are sent to HttpMgr.
				var date = System.DateTime.Now.AddDays (7);
				items [lastTabIndex, lastItemIndex].expiredTime = date;
				items [lastTabIndex, lastItemIndex].periodText.text = "";
				dmPeriodItemManager.instance.AddItem (lastTabIndex, lastItemIndex, date);
			}
			dmAccountDataManager.instance.shopJson = SaveShopStateToJson ();
			HttpMgr.instance.saveShopState.Perform ();
			HttpMgr.instance.saveCoinCash.Perform ();
			UpdateAllItemButtonState ();
			UpdateAccountCharacterLockState ();

		} else {
			var s = "";
			if (items [lastTabIndex, lastItemIndex].buyType == BuyType.cash) {
				s = "캐시가";
			}
			if (items [lastTabIndex, lastItemIndex].buyType == BuyType.coin) {
				s = "코인이";
			}
				
			dmMessageBoxManager.instance.AddMessage (s + " 부족합니다.");
		}
	}
	public void CancelButtonPressed()
	{
		buyPanel.SetActive (false);
		moreCoinPanel.SetActive (false);
		buyCompletePanel.SetActive (false);
		lastItemIndex = -1;
		lastTabIndex = -1;
	}
	public string DateTimeToBinaryString(System.DateTime _time)
	{
		// ToBinary keeps the DateTime's Kind as well as its ticks, and BinaryStringToDateTime
		// reverses it.
		return _time.ToBinary ().ToString ();
	}
	public System.DateTime BinaryStringToDateTime(string str)
	{
		long num;
		// On text that can't be parsed, TryParse leaves num at 0, and FromBinary(0) is
		// DateTime.MinValue.
		long.TryParse(str, out num);
		return System.DateTime.FromBinary(num);
	}
	public void UpdateAccountCharacterLockState(){
		for (int i = 0; i < GetItemCountInTab (0); i++) {
			// Tab 0 holds the characters. Their locks feed characterLockState, which the respawn
			// panel reads to enable its character buttons.
			dmAccountDataManager.instance.characterLockState [i] = items [0, i].isLocked;
		}
	}
	public  void LoadShopStateFromJson(string json)
	{	
		List<ShopData> shopData = new List<ShopData> ();
		shopData.AddRange (JsonHelper.FromJson<ShopData>(json));
		foreach (var data in shopData) {
			// Every listed entry is unlocked. An e other than "0" also registers the item with
			// dmPeriodItemManager at its stored expiry.
			items [data.r, data.c].isLocked = false;
			items [data.r, data.c].expiredTime = BinaryStringToDateTime (data.e);
			if (data.e != "0") {
				dmPeriodItemManager.instance.AddItem (data.r, data.c, items [data.r, data.c].expiredTime);
			}
		}
		Debug.Log ("상점 상태 로드됨");
		UpdateAllItemButtonState ();
	}
	public string SaveShopStateToJson()
	{
		List<ShopData> shopData = new List<ShopData> ();
		for (int a = 0; a < GetTabCount (); a++) {
			for (int b = 0; b < GetItemCountInTab (a); b++) {
				if(items[a ,b] == null){
					continue;
				}
				var data = new ShopData(a, b, DateTimeToBinaryString(items [a,b].expiredTime));
				// Only owned items whose buyType is not none are saved, each as its tab, slot and
				// binary expiry string.
				if (!items [a, b].isLocked && items[a, b].buyType != BuyType.none) {
					shopData.Add (data);
				}
			}
		}
		return JsonHelper.ToJson<ShopData> (shopData.ToArray());
	}

}
/// <summary>
/// Inspector data for one shop item; row is the tab and col the slot within it, both indices into
/// the items grid.
/// </summary>
[System.Serializable]
public class ShopItemInfo
{
	public int row;
	public int col;
	public string itemName;
	public Sprite image;
	public int price;
	public string itemInfo;
	public int unlockLevel;
	public int buyPeriodLength;
	public BuyType buyType;
	public BuyPeriod buyPeriod;
	public bool isUnlockByLevel;
}
[System.Serializable]
public class ShopData
{
	public ShopData(int _row, int _col, string _exp)
	{
		r = _row;
		c = _col;
		e = _exp;
	}
	//row
	public int r;
	//col
	public int c;
	//expiredTimeString
	public string e;

}
/// <summary>
/// Unity's JsonUtility cannot serialize a top-level array, so arrays are wrapped in an object with
/// an items field, such as {"items":[...]}.
/// </summary>
public class JsonHelper
{
	public static T[] FromJson<T>(string json)
	{
		Wrapper<T> wrapper = JsonUtility.FromJson<Wrapper<T>>(json);
		return wrapper.items;
	}

	public static string ToJson<T>(T[] array)
	{
		Wrapper<T> wrapper = new Wrapper<T>();
		wrapper.items = array;
		return JsonUtility.ToJson(wrapper);
	}

	public static string ToJson<T>(T[] array, bool prettyPrint)
	{
		Wrapper<T> wrapper = new Wrapper<T>();
		wrapper.items = array;
		return JsonUtility.ToJson(wrapper, prettyPrint);
	}

	[System.Serializable]
	private class Wrapper<T>
	{
		public T[] items;
	}
}
