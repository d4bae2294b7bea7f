/*
 * Catalogue reply: the base fields, then products from "d", the stamp "z" that ShopManager keeps
 * as lastUpdate, and the error code "e" sent along with messages.
 */
using System;
using System.Collections;



public class ShopResponse : Response
{
	public Product[] products;
	public int time;
	public int error_code;

	public ShopResponse()
	{
	}

	public ShopResponse(Hashtable ht) : base(ht)
	{
	}
	
	public override void FromJson(Hashtable json)
	{
		base.FromJson(json);
		if(json.Contains("d"))
		{
			this.products = ((ArrayList)json["d"]).toArray<Product>();
		}

		if (json.Contains("z"))
		{
			this.time = (int)json["z"];
		}

		if (json.Contains("e"))
		{
			this.error_code = (int)json["e"];
		}
	}
}
