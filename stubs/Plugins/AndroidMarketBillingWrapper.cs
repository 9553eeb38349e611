// Stand-in for the Android Market (Google Play) in-app billing plugin wrapper (AndroidMarketBillingWrapper).
// There is no store here, so nothing is ever paid: a purchase is answered on a later frame with
// purchaseCancelled. Only a test's own call to TestSetSucceeds(true) makes purchases succeed.
using System;
using UnityEngine;

public class AndroidMarketBillingWrapper
{
	public static event Action<string, string, int> purchaseSuccessful;
	public static event Action<string> purchaseCancelled;
	public static event Action<string> purchaseFailed;

	private static bool sSucceeds;
	private static int sReceiptCount;

	public static bool CanMakePayments()
	{
		return true;
	}

	public static void PurchaseItem(string productId)
	{
		Debug.Log("Billing: purchase requested for " + productId);
		bool succeeds = sSucceeds;
		PluginFrameRunner.Later(delegate
		{
			if (succeeds)
			{
				sReceiptCount++;
				Debug.Log("Billing: purchase of " + productId + " paid (test)");
				if (purchaseSuccessful != null)
				{
					purchaseSuccessful(productId, "test-receipt-" + sReceiptCount, 1);
				}
			}
			else
			{
				Debug.Log("Billing: purchase of " + productId + " cancelled (no payment)");
				if (purchaseCancelled != null)
				{
					purchaseCancelled(productId);
				}
			}
		});
	}

	// Test hook: only a test calls this, to let purchases succeed.
	public static void TestSetSucceeds(bool succeeds)
	{
		sSucceeds = succeeds;
	}

	public static void Reset()
	{
		sSucceeds = false;
		sReceiptCount = 0;
		purchaseSuccessful = null;
		purchaseCancelled = null;
		purchaseFailed = null;
	}
}
