/*
 * Keeps the signed-in account's data on one registered instance: login state, credentials,
 * currencies, experience, records and the four current selections. Level is derived from exp at
 * expPerLevel per level, and the selections move to and from the server as a four-key JSON object.
 * ClearData restores the logged-out defaults and runs in the first Awake.
 */
using UnityEngine;
using System.Collections.Generic;
using TanksMP;

public class dmAccountDataManager : MonoBehaviour
{
    public static dmAccountDataManager instance;

    // 레벨 하나에 필요한 경험치
    public const int expPerLevel = 100;

    public string version = NetworkManagerCustom.appVersion;
    public LoginState loginState;
    public string id, pw, nickname, shopJson;
    public int loginOrder;
    public int coin, cash, exp;
    public int totalrecord, totalkill, totaldeath, totalassi;
    // 0 : character, 1 : rifle, 2 : pistol, 3 : sniper
    public int[] currentSelected;
    static readonly string[] currSelectedKeys = { "curr_char", "curr_rifle", "curr_pistol", "curr_sniper" };
    public bool[] characterLockState;

    void Awake()
    {
        // Only the first instance registers and clears; a later one keeps its fields untouched.
        if (instance != null)
            return;

        instance = this;
        ClearData();
    }

    public void ClearData()
    {
        loginState = LoginState.Logout;
        id = pw = nickname = string.Empty;
        shopJson = JsonHelper.ToJson(new ShopData[0]);
        loginOrder = coin = cash = exp = 0;
        totalrecord = totalkill = totaldeath = totalassi = 0;
        currentSelected = new int[currSelectedKeys.Length];
        characterLockState = new bool[3];
    }

    public int GetLevelWithExp()
    {
        // e.g. exp 250 gives 250 / 100 + 1 = 3; exp 0 gives level 1.
        return exp / expPerLevel + 1;
    }

    public int GetOnlyLevelWithExp()
    {
        return GetLevelWithExp();
    }

    public void SetLevelWithExp()
    {
        // Refreshes the shop's slider only when a shop exists; exp 250 shows level 3 at 0.5.
        if (dmShopScript.instance != null)
            dmShopScript.instance.UpdateLevelSlider(GetLevelWithExp(), (exp % expPerLevel) / (float)expPerLevel);
    }

    public void SetExp(int val)
    {
        exp = val;
    }

    public void SetLevel(int val)
    {
        // Inverse of GetLevelWithExp at the start of a level: level 3 gives exp 200; levels of 1
        // or less give 0.
        exp = Mathf.Max(0, val - 1) * expPerLevel;
        SetLevelWithExp();
    }

    // 서버의 curr_selected 와 같은 모양 : {"curr_char":0,"curr_rifle":0,"curr_pistol":0,"curr_sniper":0}
    public string SaveCurrSelectedToJson()
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        for (int i = 0; i < currSelectedKeys.Length; i++)
        {
            data.Add(currSelectedKeys[i], currentSelected[i]);
        }
        return GameDataEditor.Json.Serialize(data);
    }

    // 빈 문자열(새 계정)이면 모두 0
    public void LoadCurrSelectedFromJson(string json)
    {
        currentSelected = new int[currSelectedKeys.Length];
        // When the parse gives no dictionary, the as-cast yields null, the loop never runs and
        // every entry stays 0.
        Dictionary<string, object> data = GameDataEditor.Json.Deserialize(json) as Dictionary<string, object>;
        for (int i = 0; data != null && i < currSelectedKeys.Length; i++)
        {
            currentSelected[i] = HttpMgr.GetConvertInt(data, currSelectedKeys[i]);
        }
    }

    public void VersionNotMatchedSoDownloadNewApp()
    {
        Application.OpenURL("http://play.google.com/store/apps/details?id=" + Application.identifier);
    }
}
