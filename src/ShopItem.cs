/*
 * Builds a ShopItem from JSON and splits its comma-separated product_ids and units text into
 * integer arrays.
 */
using System;
using UnityEngine;

[System.Serializable]
public class ShopItem {
    public int id;
    public string product_ids;
    public int[] productIds;
    public string description;
    public string purchase_type;
    public string units;
    public int[] unit_values;
    public int value;

    public static ShopItem CreateFromJSON(string jsonString) {
        ShopItem shopItem = null;
        try {
            shopItem = JsonUtility.FromJson<ShopItem>(jsonString);
            // "3,7" becomes [3, 7]. An empty or non-numeric entry throws and is caught. If
            // product_ids fails, unit_values is left unfilled too, and the object is still
            // returned.
            shopItem.productIds = Array.ConvertAll(shopItem.product_ids.Split(','), int.Parse);
            shopItem.unit_values = Array.ConvertAll(shopItem.units.Split(','), int.Parse);
        } catch (Exception e) {
            Debug.Log(e);
        }
        return shopItem;
    }
}
