// Stand-in for the in-app billing plugin (GoogleIAB, GoogleIABManager, GooglePurchase, GoogleSkuInfo).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;

public class GooglePurchase
{
	public string productId, orderId, purchaseToken, originalJson, signature;
}

public class GoogleSkuInfo
{
	public string productId, title, price, priceCurrencyCode;
	public long priceAmountMicros;
}

public class GoogleIABManager : MonoBehaviour
{
#pragma warning disable CS0067 // raised by nothing in this stand-in
	public static event Action billingSupportedEvent;
	public static event Action<string> billingNotSupportedEvent;
	public static event Action<string, string> purchaseCompleteAwaitingVerificationEvent;
	public static event Action<GooglePurchase> purchaseSucceededEvent;
	public static event Action<string, int> purchaseFailedEvent;
	public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
	public static event Action<string> consumePurchaseFailedEvent;
	public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
	public static event Action<string> queryInventoryFailedEvent;
#pragma warning restore CS0067

	internal static void BillingSupported() { billingSupportedEvent?.Invoke(); }
	internal static void PurchaseSucceeded(GooglePurchase p) { purchaseSucceededEvent?.Invoke(p); }
	internal static void PurchaseFailed(string error, int code) { purchaseFailedEvent?.Invoke(error, code); }
	internal static void ConsumeSucceeded(GooglePurchase p) { consumePurchaseSucceededEvent?.Invoke(p); }
	internal static void ConsumeFailed(string error) { consumePurchaseFailedEvent?.Invoke(error); }
	internal static void InventorySucceeded(List<GooglePurchase> p, List<GoogleSkuInfo> s) { queryInventorySucceededEvent?.Invoke(p, s); }
}

public static class GoogleIAB
{
	// Tests only: when true a purchase is paid and owned until consumed. Nothing else sets it.
	public static bool paidForTests = false;
	public const string UnpaidMessage = "Payment is not available in this build";
	public const int UnpaidCode = 3;

	// purchases made while paidForTests, not yet consumed (tests may Clear it)
	public static readonly Dictionary<string, GooglePurchase> owned = new Dictionary<string, GooglePurchase>();
	static List<GoogleSkuInfo> catalogue;
	static int orders;

	static List<GoogleSkuInfo> Catalogue
	{
		get
		{
			if (catalogue == null)
			{
				string path = Path.Combine(AppContext.BaseDirectory, "Catalogue.json");
				catalogue = File.Exists(path)
					? JsonSerializer.Deserialize<List<GoogleSkuInfo>>(File.ReadAllText(path), new JsonSerializerOptions { IncludeFields = true })
					: new List<GoogleSkuInfo>();
			}
			return catalogue;
		}
	}

	/// <summary>
	/// The public key is ignored, and billing is always reported as supported on the next Step,
	/// whatever the device.
	/// </summary>
	public static void init(string publicKey)
	{
		EngineHost.Say("[Billing] init");
		EngineHost.Later(GoogleIABManager.BillingSupported);
	}

	public static void unbindService() { EngineHost.Say("[Billing] unbind"); }

	public static void queryInventory(string[] skus)
	{
		skus = skus ?? new string[0];
		// SKU details come from Catalogue.json beside the program, read once; with no such file no
		// details are returned, unlike the real plugin, which asks the store.
		List<GoogleSkuInfo> infos = Catalogue.Where(s => skus.Contains(s.productId)).ToList();
		List<GooglePurchase> purchases = owned.Values.Where(p => skus.Contains(p.productId)).ToList();
		EngineHost.Say("[Billing] query inventory " + string.Join(", ", skus) + " -> "
			+ string.Join(", ", infos.Select(s => s.productId + " " + s.price)) + "; owned: " + purchases.Count);
		EngineHost.Later(() => GoogleIABManager.InventorySucceeded(purchases, infos));
	}

	public static void purchaseProduct(string sku)
	{
		// Unless tests set paidForTests, every purchase fails with code 3 on the next Step instead
		// of opening the store's purchase flow.
		if (!paidForTests)
		{
			EngineHost.Say("[Billing] purchase " + sku + " -> failed: " + UnpaidMessage);
			EngineHost.Later(() => GoogleIABManager.PurchaseFailed(UnpaidMessage, UnpaidCode));
			return;
		}
		string order = "GPA.TEST-" + (++orders).ToString("D4"), token = Guid.NewGuid().ToString("N");
		var p = new GooglePurchase { productId = sku, orderId = order, purchaseToken = token, signature = "test-signature",
			originalJson = JsonSerializer.Serialize(new Dictionary<string, string> { { "productId", sku }, { "orderId", order }, { "purchaseToken", token } }) };
		owned[sku] = p;
		EngineHost.Say("[Billing] purchase " + sku + " -> paid (tests) " + order);
		EngineHost.Later(() => GoogleIABManager.PurchaseSucceeded(p));
	}

	public static void consumeProduct(string sku)
	{
		if (sku != null && owned.Remove(sku, out GooglePurchase p))
		{
			EngineHost.Say("[Billing] consume " + sku + " -> consumed");
			EngineHost.Later(() => GoogleIABManager.ConsumeSucceeded(p));
		}
		else
		{
			EngineHost.Say("[Billing] consume " + sku + " -> failed: not owned");
			EngineHost.Later(() => GoogleIABManager.ConsumeFailed("Item not owned"));
		}
	}
}
