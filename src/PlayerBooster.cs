/*
 * Holds a booster id and count parsed from JSON. It returns null after logging if parsing fails.
 */
using System;
using UnityEngine;

[System.Serializable]
public class PlayerBooster {
    public int booster_id;
    public int booster_count;

    public static PlayerBooster CreateFromJSON(string jsonString) {
        PlayerBooster playerBooster = null;
        try {
            playerBooster = JsonUtility.FromJson<PlayerBooster>(jsonString);
        } catch (Exception e) {
            Debug.Log(e);
        }
        return playerBooster;
    }
}
