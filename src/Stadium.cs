/*
 * Holds a stadium's fees, prize, experience values, level and victory-point limits, and war-point
 * amounts as read from JSON. It returns null after logging on a parse error.
 */
using System;
using UnityEngine;

[System.Serializable]
public class Stadium {
    public string id;
    public int entry_fees;
    public int level_restriction;
    public string name;
    public int prize_amount;
    public int default_xp;
    public int xp_multiplier;
    /// <summary>
    /// _isUnlocked is filled only if the JSON has that exact key. Otherwise it stays false.
    /// </summary>
    public bool _isUnlocked;
    public int win_war_points;
    public int loss_war_points;
    public int max_war_points;
    public int victory_points_restriction;
    public string alias;


    public static Stadium CreateFromJSON(string jsonString) {
        Stadium stadium = null;
        try {
            stadium = JsonUtility.FromJson<Stadium>(jsonString);
        } catch (Exception e) {
            Debug.Log(e);
        }
        return stadium;
    }
}
