// Stand-in for the Facebook sign-in SDK: plain; logging in signs in the account DeviceAccount names (empty =
// the user cancelled) and calls back at once.
using System;

namespace Facebook
{
	public static class FacebookLogin
	{
		public static string DeviceAccount = Environment.GetEnvironmentVariable("GAME_FACEBOOK_ACCOUNT") ?? "facebook.tester";

		public static string UserId { get; private set; }

		public static void LogIn(Action<bool> done)
		{
			if (!string.IsNullOrEmpty(DeviceAccount)) UserId = DeviceAccount;
			done(UserId != null);
		}

		public static void LogOut()
		{
			UserId = null;
		}
	}
}
