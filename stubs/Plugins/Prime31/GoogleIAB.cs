// Stand-in for the Prime31 Google billing plug-in (GoogleIAB, GoogleIABManager, GooglePurchase, GoogleSkuInfo): answers unpaid, no purchase exists unless a test queues one.
using System;
using System.Collections.Generic;

namespace Prime31
{
	public class GooglePurchase
	{
		public string productId;
		public string signature;
		public string originalJson;
	}

	public class GoogleSkuInfo
	{
	}

	public static class GoogleIABManager
	{
		public static event Action billingSupportedEvent;
		public static event Action<string> billingNotSupportedEvent;
		public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
		public static event Action<string> queryInventoryFailedEvent;
		public static event Action<string, string> purchaseCompleteAwaitingVerificationEvent;
		public static event Action<GooglePurchase> purchaseSucceededEvent;
		public static event Action<string, int> purchaseFailedEvent;
		public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
		public static event Action<string> consumePurchaseFailedEvent;

		internal static void BillingSupported() { if (billingSupportedEvent != null) billingSupportedEvent(); }
		internal static void QueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus) { if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(purchases, skus); }
		internal static void PurchaseSucceeded(GooglePurchase purchase) { if (purchaseSucceededEvent != null) purchaseSucceededEvent(purchase); }
		internal static void PurchaseFailed(string message, int code) { if (purchaseFailedEvent != null) purchaseFailedEvent(message, code); }
		internal static void ConsumePurchaseSucceeded(GooglePurchase purchase) { if (consumePurchaseSucceededEvent != null) consumePurchaseSucceededEvent(purchase); }
		internal static void ConsumePurchaseFailed(string error) { if (consumePurchaseFailedEvent != null) consumePurchaseFailedEvent(error); }
	}

	/// <summary>
	/// No store is reachable here: init reports billing as supported, the inventory holds no
	/// purchase, a purchase fails, and a consume fails for want of anything owned. Only a test's
	/// own call to QueuePurchaseForTest makes the next purchase of that product succeed.
	/// </summary>
	public static class GoogleIAB
	{
		const int PurchaseFailedCode = 3;

		static readonly Dictionary<string, GooglePurchase> queued = new Dictionary<string, GooglePurchase>();
		static readonly Dictionary<string, GooglePurchase> owned = new Dictionary<string, GooglePurchase>();

		/// <summary>For tests only: the next purchaseProduct of purchase.productId succeeds with this purchase.</summary>
		public static void QueuePurchaseForTest(GooglePurchase purchase)
		{
			queued[purchase.productId] = purchase;
		}

		public static void init(string publicKey)
		{
			GoogleIABManager.BillingSupported();
		}

		/// <summary>Reports the purchases owned and not yet consumed: none, unless a test's purchase went through.</summary>
		public static void queryInventory(string[] skus)
		{
			GoogleIABManager.QueryInventorySucceeded(new List<GooglePurchase>(owned.Values), new List<GoogleSkuInfo>());
		}

		public static void purchaseProduct(string sku)
		{
			GooglePurchase purchase;
			if (sku != null && queued.TryGetValue(sku, out purchase))
			{
				queued.Remove(sku);
				owned[sku] = purchase;
				GoogleIABManager.PurchaseSucceeded(purchase);
				return;
			}
			GoogleIABManager.PurchaseFailed("billing is unavailable", PurchaseFailedCode);
		}

		public static void consumeProduct(string sku)
		{
			GooglePurchase purchase;
			if (sku != null && owned.TryGetValue(sku, out purchase))
			{
				owned.Remove(sku);
				GoogleIABManager.ConsumePurchaseSucceeded(purchase);
				return;
			}
			GoogleIABManager.ConsumePurchaseFailed("item not owned");
		}
	}
}
