/*
 * Turns a challenge match JSON object into a ChallengeMatch. It turns the status text into the
 * enum and copies id into match_id. Errors are logged, not thrown.
 */
using System;
using UnityEngine;

[System.Serializable]
public class ChallengeMatch {
    public string id;
    public string match_id;
    public string player_id;
    public string opponent_id;
    public string opponent_name;
    public string challenger_name;
    public int player_runs;
    public int player_score;
    public int player_wickets;
    public int opponent_runs;
    public int opponent_score;
    public int opponent_wickets;
    public int overs;
    public string winner;
    public string status;
    public ChallengeMatchStatus _challengeStatus;

    public static ChallengeMatch CreateFromJSON(JSONObject jsonObject) {
        string jsonString = jsonObject.ToString();
        ChallengeMatch challengeMatch = null;
        try {
            challengeMatch = JsonUtility.FromJson<ChallengeMatch>(jsonString);
            // Enum.Parse is case-sensitive and throws on an unknown or null status. The partly
            // filled object is still returned, with the enum at its default and match_id not
            // copied. null comes back only when FromJson itself fails.
            challengeMatch._challengeStatus = (ChallengeMatchStatus)Enum.Parse(typeof(ChallengeMatchStatus), challengeMatch.status);
            // match_id always ends up equal to id, replacing any match_id sent in the JSON.
            challengeMatch.match_id = challengeMatch.id;
        } catch (Exception e) {
            Debug.Log(e);
        }
        return challengeMatch;
    }
}
