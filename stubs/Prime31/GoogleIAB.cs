// Stands in for the Prime31 Google in-app billing plugin: it answers unpaid; only a test's own call marks a product paid.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
	public class GooglePurchase
	{
		public string productId;
	}

	// The stand-in store knows the products but gives no prices.
	public class GoogleSkuInfo
	{
		public string productId, price, priceCurrencyCode;
		public long priceAmountMicros;
	}

	public static class GoogleIABManager
	{
		public static event Action billingSupportedEvent;
		public static event Action<GooglePurchase> purchaseSucceededEvent;
		public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
		public static event Action<string> queryInventoryFailedEvent;
		public static event Action<string, int> purchaseFailedEvent;

		internal static void BillingSupported() { billingSupportedEvent?.Invoke(); }
		internal static void PurchaseSucceeded(GooglePurchase p) { purchaseSucceededEvent?.Invoke(p); }
		internal static void PurchaseFailed(string msg, int response) { purchaseFailedEvent?.Invoke(msg, response); }
		internal static void Inventory(List<GooglePurchase> p, List<GoogleSkuInfo> s) { queryInventorySucceededEvent?.Invoke(p, s); }
	}

	public static class GoogleIAB
	{
		static readonly HashSet<string> paid = new HashSet<string>();

		// For tests only: from now on this product is bought and owned.
		public static void TestMarkPaid(string productId) { paid.Add(productId); }

		public static void init(string publicKey)
		{
			Debug.Log("GoogleIAB.init");
			GoogleIABManager.BillingSupported();
		}

		public static void queryInventory(string[] skus)
		{
			var purchases = new List<GooglePurchase>();
			var infos = new List<GoogleSkuInfo>();
			foreach (string sku in skus)
			{
				infos.Add(new GoogleSkuInfo { productId = sku });
				if (paid.Contains(sku)) purchases.Add(new GooglePurchase { productId = sku });
			}
			GoogleIABManager.Inventory(purchases, infos);
		}

		public static void purchaseProduct(string sku)
		{
			Debug.Log("GoogleIAB.purchaseProduct " + sku + (paid.Contains(sku) ? ": paid" : ": not paid"));
			if (paid.Contains(sku)) GoogleIABManager.PurchaseSucceeded(new GooglePurchase { productId = sku });
			else GoogleIABManager.PurchaseFailed("Purchase not completed", 1);
		}
	}
}
