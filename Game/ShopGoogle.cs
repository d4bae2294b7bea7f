/*
 * Connects the shop to Google Play billing. OnEnable subscribes to GoogleIABManager events,
 * creates the manager object and initializes billing, and OnDisable undoes the subscriptions and
 * unbinds. VerifyProducts collects SKUs and queries the inventory once billing is supported,
 * either at once or later from billingSupportedEvent. Each purchase is sent to the server validate
 * method, and the server callback or the alternative callback given to GenericSend raises
 * purchaseCompleteReceiptEvent. Inventory results update prices, and from the second query on they
 * replay owned purchases through the same path, which is how restore works.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ShopGoogle : ShopBase
{
	/// <summary>
	/// Appended to NetworkController.BASE_URL to form the validation URL.
	/// </summary>
	public const string METHOD_GOOGLEVERIFY = "shop/google/validate";

	/// <summary>
	/// Set after the first successful inventory query; from then on, returned purchases are
	/// delivered again.
	/// </summary>
	private bool startVarification;
	private string[] skus;
	/// <summary>
	/// Set when VerifyProducts has already queried, so billingSupportedEvent does not query a
	/// second time.
	/// </summary>
	private bool isVarified;
	/// <summary>
	/// Static, so billing support detected by one instance is seen by every ShopGoogle instance.
	/// </summary>
	private static bool GPbillingSupported = false;

	private void OnEnable()
	{
		GoogleIABManager.billingSupportedEvent += billingSupportedEvent;
		GoogleIABManager.billingNotSupportedEvent += billingNotSupportedEvent;
		GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += purchaseCompleteAwaitingVerificationEvent;
		GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent += purchaseFailedEvent;
		GoogleIABManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
		GoogleIABManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;
		GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
		GoogleIABManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
		new GameObject("GoogleIABManager").AddComponent<GoogleIABManager>();
		var key = "YOUR_GOOGLE_PLAY_LICENSE_KEY";
		GoogleIAB.init(key);
	}

	private void OnDisable()
	{
		// Remove all event handlers
		GoogleIABManager.billingSupportedEvent -= billingSupportedEvent;
		GoogleIABManager.billingNotSupportedEvent -= billingNotSupportedEvent;
		GoogleIABManager.purchaseCompleteAwaitingVerificationEvent -= purchaseCompleteAwaitingVerificationEvent;
		GoogleIABManager.purchaseSucceededEvent -= purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent -= purchaseFailedEvent;
		GoogleIABManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
		GoogleIABManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;
		GoogleIABManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
		GoogleIABManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
		GoogleIAB.unbindService();
	}


	private void billingSupportedEvent()
	{
		// If VerifyProducts ran before billing was ready, the SKUs it stored are queried now.
		GPbillingSupported = true;
		if (!isVarified)
		{
			if (skus != null && skus.Length > 0)
			{
				GoogleIAB.queryInventory(skus);
			}
		}
	}

	private void billingNotSupportedEvent( string error )
	{
		GPbillingSupported = false;
	}

	private void purchaseCompleteAwaitingVerificationEvent(string signedData, string signature)
	{
	}

	private void purchaseSignatureVerificationFailedEvent(Hashtable payload)
	{
	}

	private void purchaseSucceededEvent(GooglePurchase purchase)
	{
		Request r = NetworkController.Instance.CreateRequest();
		r.UseToken();
		r.AddField("signedData", purchase.originalJson);
		r.AddField("signature", purchase.signature);
		Product currentProd = ShopManager.Instance.FindByExternalSKU(purchase.productId);
		// Consumables go to OnPurchase, which consumes the item on success; anything else,
		// including a SKU with no matching product, takes the non-consume path.
		if(currentProd != null && ShopManager.Instance.isConsumable(currentProd))
		{
			NetworkController.Instance.GenericSend<ShopPurchaseResponse, Receipt>(r, new Receipt(purchase.originalJson, purchase.signature), NetworkController.BASE_URL + METHOD_GOOGLEVERIFY,
				new Callback<ShopPurchaseResponse, Receipt>(OnPurchase), 
				() => { OnPurchaseWithoutServer(purchase, currentProd); }
			);
		}
		else
		{
			NetworkController.Instance.GenericSend<ShopPurchaseResponse, Receipt>(r, new Receipt(purchase.originalJson, purchase.signature), NetworkController.BASE_URL + METHOD_GOOGLEVERIFY,
				new Callback<ShopPurchaseResponse, Receipt>(OnPurchaseNonConsume), 
				() => { OnPurchaseNonConsumeWithoutServer(currentProd, purchase.originalJson, purchase.signature); }
			);
		}
	}

	private void purchaseFailedEvent(string error, int error_code)
	{
		// Clears the flag that Purchase set and reports the numeric error code as a string.
		fireBussinesEvent = false;
		purchaseFailEvent.Invoke(error_code.ToString());
	}

	private void consumePurchaseSucceededEvent(GooglePurchase purchase)
	{
	}

	private void consumePurchaseFailedEvent( string error )
	{
	}

	private void queryInventorySucceededEvent(List<GooglePurchase> purchases, List<GoogleSkuInfo> catalogue)
	{
		if(startVarification)
		{
			
			// On every query after the first, each owned purchase is validated and delivered again
			// through purchaseSucceededEvent.
			purchases.ForEach((obj) =>
			{
				purchaseSucceededEvent(obj);
			});
		}
		startVarification = true;
		if(catalogue != null && catalogue.Count > 0)
		{
			for(int i = 0; i < catalogue.Count; i++)
			{
				if(catalogue[i] != null)
				{
					Product targetProduct = ShopManager.Instance.FindByExternalSKU(catalogue[i].productId);
					if(targetProduct != null)
					{
						targetProduct.price_currency = catalogue[i].priceCurrencyCode;
						// Micros are millionths of the currency unit, e.g. 990000 micros becomes
						// 0.99.
						targetProduct.externalPrice.quantity = (float)(catalogue[i].priceAmountMicros / 1000000.0);
					}
				}
			}
		}
		// Broadcast after prices are applied, including on the first query, where purchases are
		// not replayed.
		Messenger.Broadcast("OnProductsVerified");
	}

	private void queryInventoryFailedEvent( string error )
	{
	}

	private void transactionsRestoredEvent()
	{
	}

	private void transactionRestoreFailedEvent( string error )
	{
	}

	public override void Purchase(Product item)
	{
		base.Purchase(item);
		// Set after base.Purchase runs; purchaseFailedEvent and RestoreCompleatedPurchase clear it
		// again.
		fireBussinesEvent = true;
		GoogleIAB.purchaseProduct(item.externalPrice.sku);
	}

	public override void VerifyProducts(Product [] items) 
	{
		base.VerifyProducts(items);
		List<string> skusToVarify = new List<string>();
		foreach(Product i in items)
		{
			// A product may yield several SKUs, all flattened into one query list.
			skusToVarify.AddRange(i.GetItemsSKU());
		}
		skus = skusToVarify.ToArray();
		// Without billing support yet, the SKUs wait for billingSupportedEvent.
		if(GPbillingSupported)
		{
			isVarified = true;
			GoogleIAB.queryInventory(skus);
		}
	}

	public void OnPurchase(ShopPurchaseResponse response, Receipt receipt) 
	{
		// Only code 200 counts as validated. The consume call uses the external SKU from the
		// response, while the receipt event reports the response's internal sku.
		if (response.code == 200) 
		{
			GoogleIAB.consumeProduct(response.externalSku);
			purchaseCompleteReceiptEvent.Invoke(response.sku, receipt.receipt, receipt.signature);
		} 
		else
		{
			NativePluginManager.ShowAlert(string.Empty
				, Localization.Get("const_error_title")
				, Localization.Get("const_transaction_not_valid")
				, "Ok"
				, null
				, null
				, true, null);
			// After the error alert, any restore in progress is stopped.
			ShopManager.Instance.StopRestore();
		}
	}

	public void OnPurchaseWithoutServer(GooglePurchase purchase, Product p)
	{
		// Consumes by the Google product id and reports the product's own sku, with the raw
		// purchase JSON and signature as the receipt.
		GoogleIAB.consumeProduct(purchase.productId);
		purchaseCompleteReceiptEvent.Invoke(p.sku, purchase.originalJson, purchase.signature);
	}

	public void OnPurchaseNonConsume(ShopPurchaseResponse response, Receipt receipt) 
	{
		Debug.Log("OnPurchaseNonConsume" + response.code);
		Debug.Log("OnPurchaseNonConsume" + response.message);
		if (response.code == 200) 
		{
			purchaseCompleteReceiptEvent.Invoke(response.sku, receipt.receipt, receipt.signature);
		} 
		else
		{
			NativePluginManager.ShowAlert(string.Empty
				, Localization.Get("const_error_title")
				, Localization.Get("const_transaction_not_valid")
				, "Ok"
				, null
				, null
				, true, null);
			ShopManager.Instance.StopRestore();
		}
	}

	public void OnPurchaseNonConsumeWithoutServer(Product p, string receipt, string signature)
	{
		purchaseCompleteReceiptEvent.Invoke(p.sku, receipt, signature);
	}

	public override void RestoreCompleatedPurchase()
	{
		// Restore re-queries the stored SKUs and does nothing without billing support. Owned
		// purchases come back through purchaseSucceededEvent only once startVarification has been
		// set by an earlier query.
		if(GPbillingSupported)
		{
			fireBussinesEvent = false;
			GoogleIAB.queryInventory(skus);
		}
	}
}
