// Stand-in for the Android in-app billing plugin: every purchase is refused as unpaid and nothing is owned; only a test may grant a purchase.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Tests")]

public class GoogleIAB
{
	static string grantedSku;
	static readonly List<string> owned = new List<string>();

	internal static void TestGrantNextPurchase(string sku) { grantedSku = sku; }

	/// <summary>
	/// The key is ignored; the plugin checks purchase signatures with it.
	/// </summary>
	public static void init(string publicKey)
	{
		Console.WriteLine("[billing] ready");
	}

	public static void purchaseProduct(string sku)
	{
		if (sku != grantedSku)
		{
			Console.WriteLine("[billing] purchase of " + sku + " refused: not paid");
			GoogleIABManager.PurchaseFailed("Purchase of " + sku + " was not paid.");
			return;
		}
		grantedSku = null;
		if (!owned.Contains(sku)) owned.Add(sku);
		Console.WriteLine("[billing] purchased " + sku);
		GoogleIABManager.PurchaseSucceeded(sku);
	}

	public static void queryInventory(string[] skus)
	{
		List<string> found = owned.Where(skus.Contains).ToList();
		// Nothing owned counts as a failure here; Google's billing answers such a query with an
		// empty inventory.
		if (found.Count == 0)
		{
			Console.WriteLine("[billing] restore: nothing owned");
			GoogleIABManager.QueryFailed("No purchases to restore.");
			return;
		}
		Console.WriteLine("[billing] restore: owned " + string.Join(", ", found));
		GoogleIABManager.QuerySucceeded(found);
	}
}

public class GoogleIABManager
{
	public static event Action<string> purchaseSucceededEvent;
	public static event Action<string> purchaseFailedEvent;
	public static event Action<List<string>> queryInventorySucceededEvent;
	public static event Action<string> queryInventoryFailedEvent;

	internal static void PurchaseSucceeded(string sku) { if (purchaseSucceededEvent != null) purchaseSucceededEvent(sku); }
	internal static void PurchaseFailed(string error) { if (purchaseFailedEvent != null) purchaseFailedEvent(error); }
	internal static void QuerySucceeded(List<string> skus) { if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(skus); }
	internal static void QueryFailed(string error) { if (queryInventoryFailedEvent != null) queryInventoryFailedEvent(error); }
}
