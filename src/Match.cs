/// <summary>
/// Match identity, its player ids, stadium and winners, for JSON serialization.
/// </summary>
[System.Serializable]
public class Match {
    public string match_id;
    public string[] player_ids;
    public int stadium_id;
    public string[] winner_player_ids;
    public int winner_score;
}
