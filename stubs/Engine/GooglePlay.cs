// Stand-in for the Google Play sign-in plugin: plain; connecting signs in the account DeviceAccount names and
// raises ActionPlayerConnected, disconnecting raises ActionPlayerDisconnected. Empty DeviceAccount = cancelled.
using System;
using UnityEngine;
using SA.Common.Pattern;

namespace SA.Common.Pattern
{
	public abstract class Singleton<T> where T : Singleton<T>, new()
	{
		static T instance;

		public static T Instance { get { return instance ?? (instance = new T()); } }
	}
}

namespace SA.Common.Models
{
	public sealed class Result
	{
	}
}

public enum GPConnectionState { STATE_DISCONNECTED, STATE_CONNECTED }

public class GooglePlayConnection : Singleton<GooglePlayConnection>
{
	public static string DeviceAccount = Environment.GetEnvironmentVariable("GAME_GOOGLE_ACCOUNT") ?? "google.tester@gmail.com";
	public static event Action ActionPlayerConnected;
	public static event Action ActionPlayerDisconnected;
	public static GPConnectionState State { get; private set; } = GPConnectionState.STATE_DISCONNECTED;

	/// <summary>
	/// Signs in and raises ActionPlayerConnected before returning, while the plugin's Connect only
	/// starts the Android sign-in and reports the result later.
	/// </summary>
	public void Connect()
	{
		if (State == GPConnectionState.STATE_CONNECTED) return;
		if (string.IsNullOrEmpty(DeviceAccount))
		{
			Debug.Log("GooglePlayConnection: sign-in cancelled");
			return;
		}
		GooglePlayManager.Instance.currentAccount = DeviceAccount;
		State = GPConnectionState.STATE_CONNECTED;
		Raise(ActionPlayerConnected);
	}

	public void Disconnect()
	{
		if (State != GPConnectionState.STATE_CONNECTED) return;
		GooglePlayManager.Instance.currentAccount = null;
		State = GPConnectionState.STATE_DISCONNECTED;
		Raise(ActionPlayerDisconnected);
	}

	// Listeners on destroyed components (scenes left or reset) are skipped.
	static void Raise(Action action)
	{
		if (action == null) return;
		foreach (Action a in action.GetInvocationList())
			if (!(a.Target is UnityEngine.Object o) || o != null) a();
	}
}

public class GooglePlayManager : Singleton<GooglePlayManager>
{
	public string currentAccount;
}

public class UM_GameServiceManager : Singleton<UM_GameServiceManager>
{
	public void Connect()
	{
		GooglePlayConnection.Instance.Connect();
	}
}
