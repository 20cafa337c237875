/*
 * Drives one shop item button: it holds the item's data, shows its name, image, price and lock or
 * period panels, and on click passes its tab and item position to dmShopScript.ItemButtonPressed.
 * The tab and item indices come from the hierarchy, not from stored fields. A click broadcasts
 * SetIsClickable to every object under the root transform to block other buttons, then re-enables
 * them straight away.
 */
using UnityEngine;
using UnityEngine.UI;

public class dmShopButtonScript : MonoBehaviour
{

    public string itemName;
    public Sprite image;
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt price;
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt unlockPrice;
    public BuyType buyType;
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt unlockLevel;
    public string info;
    public bool isLocked;
    public BuyPeriod buyPeriod;
    public int buyPeriodLength;
    public bool isUnlockByLevel;
    public System.DateTime expiredTime;
    public Text itemNameText;
    public Image itemImage;
    public GameObject periodPanel;
    public Text periodText;
    public GameObject lockedPanel;
    public Text unlockLevelText;
    public GameObject pricePanel;
    public Image cashImage;
    public Image coinImage;
    public Text priceText;


    private Transform root;
    bool isClickable = true;

    void Awake()
    {

        GetComponent<Button>().onClick.AddListener(() =>
        {
            ButtonPressed();
        }
        );


        // Walks up to the topmost transform so that ButtonPressed can broadcast to the whole
        // hierarchy this button lives in.
        root = transform;
        while (root.parent != null)
        {
            root = root.parent;
        }
    }

    public void UpdateLockState()
    {
        Debug.Log("sdfbu");
        // Only ever clears isLocked: for owned items, or for level-unlocked items once the account
        // level reaches unlockLevel; otherwise the current value is kept.
        if (buyType == BuyType.owned)
        {
            isLocked = false;
        }
        else if (isUnlockByLevel)
        {
            Debug.Log("현재래밸 : " + dmAccountDataManager.instance.GetLevelWithExp());
            if (dmAccountDataManager.instance.GetLevelWithExp() >= unlockLevel)
            {
                isLocked = false;
            }
        }
    }

    public void RedrawWithItemInfo()
    {
        itemNameText.text = itemName;
        itemImage.sprite = image;
        unlockLevelText.text = unlockLevel.ToString();
        // The n0 format adds group separators with no decimals, so 12500 becomes 12,500 in
        // cultures that group by comma.
        priceText.text = string.Format("{0:n0}", price);
    }

    public void SetButtonSelectedState(bool isSelected)
    {

        if (isSelected)
        {

            // Selected 색으로

            Color tempColor;
            ColorUtility.TryParseHtmlString("#E7E1CFFF", out tempColor);

            GetComponent<Image>().color = tempColor;
        }
        else
        {
            Color tempColor;//DCF0F4FF
            ColorUtility.TryParseHtmlString("#DCF0F4FF", out tempColor);

            GetComponent<Image>().color = tempColor;
        }
    }

    public void UpdateButtonWithLockState()
    {

        // Locked buttons show the lock and price panels, with the cash or coin icon chosen by
        // buyType; unlocked ones hide both and show the period panel only for period purchases.
        if (isLocked)
        {

            lockedPanel.SetActive(true);
            pricePanel.SetActive(true);
            periodPanel.SetActive(false);
            if (buyType == BuyType.cash)
            {
                cashImage.enabled = true;
                coinImage.enabled = false;
            }
            else if (buyType == BuyType.coin)
            {
                cashImage.enabled = false;
                coinImage.enabled = true;
            }
            if (isUnlockByLevel)
            {
                unlockLevelText.text = "Lev." + unlockLevel;
            }
            else
            {
                unlockLevelText.text = string.Empty;
            }

        }
        else
        {
            lockedPanel.SetActive(false);
            pricePanel.SetActive(false);
            if (buyPeriod == BuyPeriod.period)
            {
                periodPanel.SetActive(true);
            }
            else
            {
                periodPanel.SetActive(false);
            }
        }
    }

    public void ButtonPressed()
    {

        if (!isClickable)
        {
            return;
        }

        TanksMP.AudioManager.Play2D(TanksMP.AudioManager.GetInstance().buttonSounds[0]);
        root.BroadcastMessage("SetIsClickable", false);

        OnCompleteEvent();
    }

    void OnCompleteEvent()
    {
        // Restores clickability before the shop handles the press, within the same call.
        root.BroadcastMessage("SetIsClickable", true);
        dmShopScript.instance.ItemButtonPressed(GetTabIndex(), GetItemIndex());

    }

    public int GetTabIndex()
    {
        // Expects the button to sit three levels below the tab object, whose sibling index is the
        // tab index used in dmShopScript.items[tab, item].
        return transform.parent.parent.parent.GetSiblingIndex();
    }

    public int GetItemIndex()
    {
        return transform.GetSiblingIndex();
    }

    void SetIsClickable(bool b)
    {
        isClickable = b;
    }
}
