/*
 * Signs in through Facebook, records the account as logged in by Facebook and hands over to
 * UIMain's database login; Disconnect logs out and returns to the Intro window.
 */
using Facebook;
using TanksMP;
using UnityEngine;

public class dmFacebookConnect : MonoBehaviour
{
	public void ConnectToFacebook()
	{
		Debug.Log(GetType() + "::페이스북 접속");
		FacebookLogin.LogIn(OnLoggedIn);
	}

	void OnLoggedIn(bool success)
	{
		if (!success)
		{
			Debug.Log(GetType() + "::로그인 취소");
			return;
		}
		// A repeated callback while already logged in this way changes nothing.
		if (dmAccountDataManager.instance.loginState == LoginState.LoginByFacebook)
		{
			Debug.Log(GetType() + "::OnLoggedIn()::이미 접속 되있다.");
			return;
		}

		Debug.Log(GetType() + "::Login 완료");
		string id = FacebookLogin.UserId;
		// The password is the Facebook user id itself, stored in its 10-character encrypted form.
		string pw = id;
		dmAccountDataManager.instance.id = id;
		dmAccountDataManager.instance.pw = dmEncrypt.Encrypt(pw, 10);
		dmAccountDataManager.instance.loginState = LoginState.LoginByFacebook;
		PlayerPrefs.SetString("LastLoginMethod", "Facebook");
		PlayerPrefs.Save();
		UIMain.GetInstance().PerformDatabaseLogin();
	}

	public void Disconnect()
	{
		FacebookLogin.LogOut();
		Debug.Log(GetType() + "::Logout 완료");
		dmAccountDataManager.instance.loginState = LoginState.Logout;
		UIMain.GetInstance().ChangeWindow(Windows.Intro);
	}
}
