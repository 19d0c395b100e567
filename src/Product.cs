/*
 * Holds a product's id, name, description, usability and type as read from JSON. It returns null
 * after logging on a parse error.
 */
using System;
using UnityEngine;

[System.Serializable]
public class Product {
    public int id;
    public string name;
    public string description;
    public int usability;
    public string type;

    public static Product CreateFromJSON(string jsonString) {
        Product product = null;
        try {
            product = JsonUtility.FromJson<Product>(jsonString);
        } catch (Exception e) {
            Debug.Log(e);
        }
        return product;
    }
}
