/*
 * Base component for a store backend: its operations are empty virtual methods for subclasses to
 * override, and its delegate fields carry purchase outcomes back to listeners such as ShopManager.
 */
using UnityEngine;

public class ShopBase: MonoBehaviour
{
	public const string METHOD_PURCHASE = "shop/purchase";

    /// <summary>
    /// ShopManager sets this just before a store purchase and clears it once the business event has
    /// been logged.
    /// </summary>
    public bool fireBussinesEvent = false;


	public virtual string SkuSuffix
	{
		get{ return ".test"; }
	}

    public delegate void Callback(string sku);
	

    public delegate void CallbackPurchase(string sku,string receipt, string signature);


  
	public virtual void Purchase(Product item)
	{	
	}

    public virtual void VerifyProducts(Product[] items)
	{	
	}

	public virtual void RestoreCompleatedPurchase()
	{
		
	}

    public virtual void AutoConsumeTransAct(bool activate)
    {

    }

    public virtual void ComleteAllTransAction()
    {

    }



    public Callback purchaseCompleteEvent;
	public Callback purchaseFailEvent;
	public Callback purchaseCancelEvent;

	public Callback purchaseRestoreEvent;
	/** Called when purchase is complete, passes receipt and signature for verification purposes*/
	public CallbackPurchase purchaseCompleteReceiptEvent;
}
