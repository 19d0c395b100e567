/*
 * Builds a PlayerInfo from a JSON object. Most fields come through JsonUtility, then the name is
 * cut down and the two coin totals are re-read from the raw JSON as numbers. Any error is logged
 * and the partly filled object is returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[System.Serializable]
public class PlayerInfo {
    public string id;
    public int rank;
    public string name;
    public int level;
    public long xp;
    public int star_level;
    public int star_xp;
    public int total_score;
    public int total_war_points;
    public int total_runs;
    public int total_overs;
    public int total_fours;
    public int total_sixes;
    public int total_wickets;
    public long career_earnings;
    public int matches_played;
    public long zeal_coins;

    public string gift_last_received;
    public int highest_score;
    public int wins;
    public int win_streak;
    public int highest_win_streak;
    public int victory_points;
    public string form;
    public int avatar_id;
    public int jersey_id;
    public Sprite currentDP;
    /// <summary>
    /// JsonUtility does not fill Dictionary fields, so boosters and boosterLevels stay null after
    /// CreateFromJSON.
    /// </summary>
    public Dictionary<int, int> boosters;
    public Dictionary<int, int> boosterLevels;

    public static PlayerInfo CreateFromJSON(JSONObject jsonObject) {
        string jsonString = jsonObject.ToString();
        PlayerInfo playerInfo = null;
        try {
            playerInfo = JsonUtility.FromJson<PlayerInfo>(jsonString);
            // Keeps only the first space-separated word, so "Sam Lee" becomes "Sam". A null name
            // throws here, and the coin fields are then not re-read.
            playerInfo.name = playerInfo.name.Split(' ').First();
            if (jsonObject.HasField("zeal_coins")) {
                // Read as a double with the invariant culture, so values like "1500.0" or "1.5e6"
                // work. Convert.ToInt64 rounds halves to even, so 12.5 gives 12.
                playerInfo.zeal_coins = System.Convert.ToInt64(double.Parse(jsonObject.GetField("zeal_coins").ToString(), System.Globalization.CultureInfo.InvariantCulture));
            }
            if (jsonObject.HasField("career_earnings")) {
                playerInfo.career_earnings = System.Convert.ToInt64(double.Parse(jsonObject.GetField("career_earnings").ToString(), System.Globalization.CultureInfo.InvariantCulture));
            }
            

        } catch (Exception e) {
            Debug.Log(e);
        }
        return playerInfo;
    }
}
