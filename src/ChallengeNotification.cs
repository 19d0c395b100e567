/*
 * Turns a challenge notification JSON object into a ChallengeNotification and parses its status
 * text into the enum. Errors are logged and the result is still returned.
 */
using System;
using UnityEngine;

[System.Serializable]
public class ChallengeNotification {
    public int id;
    public int challenge_match_id;
    public string player_id;
    public string challenger_name;
    public string opponent_name;
    public string notification_type;
    public string challenger_id;
    public string message;
    public string status;
    public string timestamp;

    public ChallengeNotificationStatus _challengeNotificationStatus;

    public static ChallengeNotification CreateFromJSON(JSONObject jsonObject) {
        string jsonString = jsonObject.ToString();
        ChallengeNotification challengeNotification = null;
        try {
            challengeNotification = JsonUtility.FromJson<ChallengeNotification>(jsonString);
            // A status that matches no enum name exactly throws here. The caught error leaves a
            // filled object with the enum at its default, so the result is not null.
            challengeNotification._challengeNotificationStatus = (ChallengeNotificationStatus)Enum.Parse(typeof(ChallengeNotificationStatus), challengeNotification.status);
        } catch (Exception e) {
            Debug.Log(e);
        }
        return challengeNotification;
    }
}
