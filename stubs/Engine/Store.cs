// Stand-in for the app store's in-app billing service. It answers UNPAID: a purchase fails unless a test's own
// call has set TestPays. A paid product stays owned until it is consumed; an owned one cannot be bought again.
using System;
using System.Collections.Generic;

public static class Store
{
	// Only tests set this; no option, setting or environment variable does.
	public static bool TestPays;

	static readonly HashSet<string> owned = new HashSet<string>();

	public static void Purchase(string productId, Action<bool, string> done)
	{
		if (owned.Contains(productId)) done(false, "item already owned: " + productId);
		else if (!TestPays) done(false, "payment declined: " + productId + " was not paid");
		else
		{
			owned.Add(productId);
			done(true, null);
		}
	}

	public static void Consume(string productId, Action<bool, string> done)
	{
		if (owned.Remove(productId)) done(true, null);
		else done(false, "item not owned: " + productId);
	}
}
