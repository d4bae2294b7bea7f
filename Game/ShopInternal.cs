/*
 * A ShopBase variant with no external store: Purchase only shows a message, OnPurchase raises
 * purchaseCompleteEvent for code 200, and GenerateTxnID returns a fresh GUID string.
 */
using System;
using UnityEngine;

public class ShopInternal : ShopBase
{
	private string GenerateTxnID()
	{
		return Guid.NewGuid().ToString();
	}

	public void Purchase(Product item, bool vip)
	{
		PopupStack.Instance.ShowMessage("Product has no external price");
	}

	private void OnPurchase(ShopPurchaseResponse response)
	{
		if (response.code == 200)
		{
			purchaseCompleteEvent.Invoke(response.sku);
		}
	}
}
