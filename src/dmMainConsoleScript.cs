/*
 * Provides console commands for the main scene; like the in-game console, they are registered by
 * type in Start and removed in OnDestroy. They change account values, shop state and chat through
 * the dmAccountDataManager, dmShopScript, HttpMgr and dmPhotonChat singletons, and print lobby
 * counts and JSON to the log. Some commands also send an HttpMgr save request after changing a
 * value, while others only change local fields and refresh the shop UI.
 */
using System;
using Opencoding.CommandHandlerSystem;
using Opencoding.Console;
using TanksMP;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.SceneManagement;

public class dmMainConsoleScript : MonoBehaviour
{
	/// <summary>
	/// The delegate is cached, so repeated 'test' commands reuse one instance instead of creating a
	/// new one each time.
	/// </summary>
	static dmMessageBoxManager.MyDelegate testCallback;
	
    // Use this for initialization
    private void Start ()
	{
		CommandHandlers.RegisterCommandHandlers(typeof(dmMainConsoleScript));
	}

	private void OnDestroy()
	{
		CommandHandlers.UnregisterCommandHandlers(typeof(dmMainConsoleScript));
	}

	public void DebugConsoleButtonPressed()
	{
		// Simply show the Advanced Debug Console
		DebugConsole.Instance.ShowConsoleInstantly();
		
	}
	
	[CommandHandler]
	static void test()
	{
		if (testCallback == null)
		{
			testCallback = delegatetest;
		}
		// Through dmMessageBoxManager, the callback runs only after the OK press that leaves the
		// message queue empty.
		dmMessageBoxManager.instance.AddMessage("Sdfsdfsf", testCallback);
	}

	private static void delegatetest()
	{
		Debug.Log("test complete");
	}
	
	[CommandHandler]
	static void SetFPSCounterEnable(bool b)
	{
		NetworkManagerCustom.GetInstance().SetFpsCounterEnable(b);
	}

	
	[CommandHandler]
	static void SetFPSCounterMode(string boolStr)
	{
		NetworkManagerCustom.GetInstance().SetFpsCounterMode(boolStr);
	}

	[CommandHandler]
	static void BadWordFilter()
	{
	}

	[CommandHandler]
	static void TestSaveToJson()
	{
		Debug.Log(dmAccountDataManager.instance.SaveCurrSelectedToJson());
		
	}

	[CommandHandler]
	static void TestLoadFromJson(string str)
	{
	    dmAccountDataManager.instance.LoadCurrSelectedFromJson(str);
	}


	
	[CommandHandler]
	static void SubscribeChatChannel(string str)
	{
		dmPhotonChat.instance.chatClient.Subscribe(new string[] { str});	
	}

	[CommandHandler]
	static void GetPlayerCountInLobby()
	{
		Debug.Log(PhotonNetwork.countOfPlayers);
	}
	
	[CommandHandler]
	static void GetRoomCount()
	{
		Debug.Log(PhotonNetwork.countOfRooms);

	}
	
	[CommandHandler]
	static void SetExp(int val)
	{
		// The level is recomputed from the new exp before saving, so the saved data holds a
		// matching pair; SetLevel below changes only the level and saves nothing.
		dmAccountDataManager.instance.SetExp(val);
		dmAccountDataManager.instance.SetLevelWithExp();
		HttpMgr.instance.saveGameData.Perform();
	}

	[CommandHandler]
	static void SetLevel(int val)
	{
		dmAccountDataManager.instance.SetLevel(val);
	}
	
	[CommandHandler]
	static void AddPhotonChatLine(string str)
	{
		dmPhotonChat.instance.AddLine(str);
	}
	
	[CommandHandler]
	static void SetNickname(string str)
	{
		dmAccountDataManager.instance.nickname = str;
	}

	[CommandHandler]
	static void SetAllLock(bool b)
	{
		dmShopScript.instance.SetAllIslocked(b);
		dmShopScript.instance.UpdateAllItemButtonState();
	}

	[CommandHandler]
	static void SetCoin(int val)
	{
		dmAccountDataManager.instance.coin = val;
		dmShopScript.instance.UpdateUI();
	}
	
	[CommandHandler]
	static void SetCash(int val)
	{
		// Unlike SetCoin, this also sends a saveCoinCash request after refreshing the shop UI.
		dmAccountDataManager.instance.cash = val;
		dmShopScript.instance.UpdateUI();
		HttpMgr.instance.saveCoinCash.Perform();
	}
	
	[CommandHandler]
	static void EncryptTest(string str)
	{
	}
	
	[CommandHandler]
	static void GiveMoney()
	{
		// Both balances become 10,000,000 locally, and the shop UI is refreshed, but no save
		// request is sent.
		dmAccountDataManager.instance.cash = 10000000;
		dmAccountDataManager.instance.coin = 10000000;
		dmShopScript.instance.UpdateUI();
	}
	
	[CommandHandler]
	static void SaveShopStateToJson()
	{
		Debug.Log(dmShopScript.instance.SaveShopStateToJson());
	}

	[CommandHandler]
	static void PerformLogout()
	{
		HttpMgr.instance.logout.Perform();
	}



}
