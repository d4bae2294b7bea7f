/*
 * Server reply to a purchase: after the base Response fields, reads the product sku from "s", the
 * external sku from "ex" and the transaction id from "i", each left null when absent.
 */
using System;
using System.Collections;

public class ShopPurchaseResponse : Response
{
	public string sku;
    public string externalSku;
    public string transactionId;
    
    public ShopPurchaseResponse()
	{
	}

	public ShopPurchaseResponse(Hashtable ht) : base(ht)
	{
	}
	
	public override void FromJson(Hashtable json)
	{
		base.FromJson(json);
		
		if(json.Contains("s"))
		{
			this.sku = (string)json["s"];
		}

        if (json.Contains("ex"))
        {
            this.externalSku = (string)json["ex"];
        }

        if (json.Contains("i"))
        {
            this.transactionId = (string)json["i"];
        }

    }
}
