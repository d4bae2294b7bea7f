/*
 * Converts compact short-key hashtables into shop catalogue objects and back. A Product nests
 * Items and Prices, each Price holds PriceItem sku and quantity pairs, and all of them read only
 * the keys that are present, so a missing key leaves the field at its default. After reading,
 * Product takes its externalPrice from the first item of its first price, which ShopManager uses
 * to route and price purchases. GetItemsSKU gathers the skus of every price flagged external.
 */
using System.Collections.Generic;
using System.Collections;  

public class Price : JsonInterface
{
  
	public bool isExternal;
	public List<PriceItem> items;


	public override void FromJson (Hashtable json)
	{
		if(json.Contains("ex"))
		{
			// "ex" is cast to int, and any value of 1 or more counts as external; ToJsonObject
			// writes it back as 1 or 0.
			this.isExternal = ((int)json["ex"]) >= 1;
		}
		
		if(json.Contains("it"))
		{
			this.items = ((ArrayList)json["it"]).toList<PriceItem>();
		}
	}

	public override void ToJsonObject (Hashtable json)
	{
		json["ex"] = isExternal ? 1 : 0;
		json["it"] = this.items;
	}
}

public class PriceItem : JsonInterface
{
	public string sku = string.Empty;
	public float quantity;


	public override void FromJson (Hashtable json)
	{
		if(json.Contains("s"))
		{
			this.sku = (string)json["s"];
		}

		if (json.Contains("q"))
		{
			// Quantity here is a float, so a price such as 0.99 survives; Item's quantity is cast
			// to int.
			this.quantity = json.GetFloat("q");
		}
	}

	public override void ToJsonObject (Hashtable json)
	{
		json["s"] = this.sku;
		json["q"] = this.quantity;
	}
}

public class Item : JsonInterface
{
	public string sku;
	public int quantity;


	public override void FromJson(Hashtable json)
	{	
		
		if(json.Contains("s"))
		{
			this.sku = (string)json["s"];
		}

		if (json.Contains("q"))
		{
			this.quantity =  ((int)json["q"]);
		}
	}

	public override void ToJsonObject (Hashtable json)
	{
		json["s"] = this.sku;
		json["q"] = this.quantity;
	}
}

public class Product : JsonInterface
{
    public string title = string.Empty;
    public string subTitle = string.Empty;
    public string description = string.Empty;
    public string image = string.Empty;
    public string sku;

    public List<Item> items;
    public List<Price> prices;
    public int bundleUID;
	public List<string> categories;
	/// <summary>
	/// FromJson and ToJsonObject never touch this field, so it stays null unless assigned from
	/// outside; ShopManager treats null or empty as a price that is not yet known.
	/// </summary>
	public string price_currency = null;

	public PriceItem externalPrice;
	public int qty;

	public override void FromJson (Hashtable json)
	{	

		if(json.Contains("s"))
		{
			this.sku = (string)json["s"];
		}
		if(json.Contains("it"))
		{
			this.items = ((ArrayList)json["it"]).toList<Item>();
		}
		if(json.Contains("pr"))
		{
			this.prices = ((ArrayList)json["pr"]).toList<Price>();
		}
		if(json.Contains("tl"))
		{
			this.title = (string)json["tl"];
		}
		if(json.Contains("ts"))
		{
			this.subTitle = (string)json["ts"];
		}
		if(json.Contains("ds"))
		{
			this.description = (string)json["ds"];
		}		
		if(json.Contains("im"))
		{
			this.image = (string)json["im"];
		}
		if(json.Contains("ab"))
		{
			this.bundleUID = json.GetInt32("ab");
		}
		if (json.Contains("ct"))
		{
			this.categories = ((ArrayList)json["ct"]).asList<string>();
		}
		if (json.Contains("q"))
		{
			this.qty = (int)json["q"];
		}

		// Each check guards one level that may be null or empty, so a product whose first price
		// has no items ends with externalPrice null; recomputing it on every read clears a value
		// left from an earlier load.
		if (this.prices != null && this.prices.Count > 0 && this.prices[0].items != null && this.prices[0].items.Count > 0)
		{
			this.externalPrice = this.prices[0].items[0];
		}
		else
		{
			this.externalPrice = null;
		}
	}
	
	public override void ToJsonObject (Hashtable json)
	{
		json["s"] = this.sku;
		json["it"] = this.items;
		json["pr"] = this.prices;
		json["tl"] = this.title;
		json["ts"] = this.subTitle;
		json["ds"] = this.description;
		json["im"] = this.image;
		json["ab"] = this.bundleUID;
		json["ct"] = this.categories;
		json["q"] = this.qty;

	}

	/// <summary>
	/// Only prices flagged external contribute, in list order with duplicates kept; null prices
	/// give an empty array.
	/// </summary>
	public string[] GetItemsSKU()
	{
		List<string> skus = new List<string>();
		if(this.prices == null) return skus.ToArray();
		foreach(Price p in this.prices)
		{
			if(p.isExternal && p.items != null)
			{
				foreach(PriceItem i in p.items)
				{
					skus.Add(i.sku);
				}
			}
		}
		return skus.ToArray();
	}

}
