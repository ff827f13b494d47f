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
		// The store's catalogue (last part of the product id, US cents): the packs; other products (the art packs) it
		// does not list, so the game shows its own fallback price for them.
		static readonly Dictionary<string, int> catalogue = new Dictionary<string, int>
			{ ["storybook"] = 999, ["storybook2"] = 999, ["puzzle"] = 499, ["character"] = 499, ["character2"] = 499, ["mirror"] = 499, ["winterpack"] = 199 };

		// For tests only: from now on this product (its whole id, or the part after a '.') is bought and owned.
		public static void TestMarkPaid(string product) { paid.Add(product); }

		static bool Paid(string sku) { foreach (string p in paid) if (sku == p || sku.EndsWith("." + p)) return true; return false; }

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
				if (catalogue.TryGetValue(sku.Substring(sku.LastIndexOf('.') + 1), out int cents))
					infos.Add(new GoogleSkuInfo { productId = sku, price = "$" + (cents / 100m).ToString("0.00", System.Globalization.CultureInfo.InvariantCulture), priceCurrencyCode = "USD", priceAmountMicros = cents * 10000L });
				if (Paid(sku)) purchases.Add(new GooglePurchase { productId = sku });
			}
			GoogleIABManager.Inventory(purchases, infos);
		}

		public static void purchaseProduct(string sku)
		{
			Debug.Log("GoogleIAB.purchaseProduct " + sku + (Paid(sku) ? ": paid" : ": not paid"));
			if (Paid(sku)) GoogleIABManager.PurchaseSucceeded(new GooglePurchase { productId = sku });
			else GoogleIABManager.PurchaseFailed("Purchase not completed", 1);
		}
	}
}
