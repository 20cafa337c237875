/*
 * Links Google Play sign-in to the game's account state. Start subscribes to the connect and
 * disconnect events, and OnDestroy removes the same handlers. On connect, the Google account
 * becomes the stored id and an encrypted copy goes into pw; the login state and last login method
 * are then saved and a database login follows. Disconnect sets Logout and returns to the intro
 * window. ConnectButtonPressed either calls the connected handler directly or asks the game
 * service manager to connect and lets the event finish.
 */
using SA.Common.Models;
using SA.Common.Pattern;
using CodeStage.AntiCheat.ObscuredTypes;
using TanksMP;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class dmGoogleConnect : MonoBehaviour
{
	// Use this for initialization
	void Start()
	{
		GooglePlayConnection.ActionPlayerConnected += OnPlayerConnected;
		GooglePlayConnection.ActionPlayerDisconnected += OnPlayerDisconnected;
	}

	void OnDestroy()
	{
		GooglePlayConnection.ActionPlayerConnected -= OnPlayerConnected;
		GooglePlayConnection.ActionPlayerDisconnected -= OnPlayerDisconnected;
	}

	public void TestConnect(string id)
	{
		Debug.Log("테스트 구글 접속");
		string pw = id;
		dmAccountDataManager.instance.id = id;
		dmAccountDataManager.instance.pw = dmEncrypt.Encrypt(pw, 10);
		Debug.Log(dmAccountDataManager.instance.id);
		dmAccountDataManager.instance.loginState = LoginState.LoginByGoogle;
		UIMain.GetInstance().ChangeWindow(Windows.Main);
	}

	public void OnPlayerConnected()
	{
		//이전 로그인 상태와 지금 상태가 같으면 그냥 return  - 로그인 했다.
		if (dmAccountDataManager.instance.loginState == LoginState.LoginByGoogle)
		{
			// Because of this check, a second call after a successful login does nothing, so the
			// button path and the connection event can't both start a database login.
			Debug.Log(GetType() + "::OnPlayerConnected()::이미 접속 되있다.");
			return;
		}
		
		Debug.Log(GetType() + "::Login 완료");
		string id = GooglePlayManager.Instance.currentAccount;
		string pw = id; //지금은 그냥 id로 domain에 날림
		dmAccountDataManager.instance.id = id;
		dmAccountDataManager.instance.pw = dmEncrypt.Encrypt(pw, 10);
		dmAccountDataManager.instance.loginState = LoginState.LoginByGoogle;
		// PlayerPrefs.Save writes to disk at once, so the last login method is kept even if the
		// app ends before its normal save.
		PlayerPrefs.SetString("LastLoginMethod", "Google");
		PlayerPrefs.Save();
		UIMain.GetInstance().PerformDatabaseLogin();
	}

	public void OnPlayerDisconnected()
	{
		Debug.Log(GetType() + "::Logout 완료");
		dmAccountDataManager.instance.loginState = LoginState.Logout;
		UIMain.GetInstance().ChangeWindow(Windows.Intro);

	}

	public void Disconnect()
	{
		GooglePlayConnection.Instance.Disconnect();
	}

	public void ConnectButtonPressed()
	{
		if (GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED)
		{
			Debug.Log("구글에 이미 연결됨. 로그인만 진행");
			OnPlayerConnected();
		}
		else
		{
			Debug.Log("구글에 아직 연결 안됨. 연결 후 로그인 합니다.");
			UM_GameServiceManager.Instance.Connect();
		}
	}
}
