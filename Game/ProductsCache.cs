/*
 * Holds the catalogue and its server update stamp; the JSON form carries only the products under
 * "d", so lastUpdate is set by the caller.
 */
using System;
using System.Collections;

public class ProductsCache : JsonInterface
{
    public int lastUpdate;
    public Product[] products;


    public Product GetBySKU(string sku)
    {
        // Linear scan returning the first exact sku match, or null; a null products array throws
        // here.
        foreach (Product p in this.products)
        {
            if (p.sku == sku)
            {
                return p;
            }
        }

        return null;
    }

    public override void FromJson(Hashtable json)
    {
        if (json.Contains("d"))
        {
            this.products = ((ArrayList)json["d"]).toArray<Product>();
        }
    }

    public override void ToJsonObject(Hashtable json)
    {
        json["d"] = this.products;
    }
}
