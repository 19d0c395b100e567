/*
 * Holds one booster upgrade level as read from JSON by JsonUtility. CreateFromJSON logs any parse
 * error and returns null instead of throwing.
 */
using System;
using UnityEngine;

[System.Serializable]
public class BoosterUpgrades {
    public int id;
    public int booster_id;
    public int level;
    public int required_upgrade_quantity;
    public int upgrade_cost;

    public static BoosterUpgrades CreateFromJSON(string jsonString) {
        BoosterUpgrades boosterUpgrades = null;
        try {
            boosterUpgrades = JsonUtility.FromJson<BoosterUpgrades>(jsonString);
        } catch (Exception e) {
            Debug.Log(e);
        }
        return boosterUpgrades;
    }
}
