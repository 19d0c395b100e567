/// <summary>
/// A match result record (runs, overs, wickets, score, boundaries) for JSON serialization.
/// </summary>
[System.Serializable]
public class PlayerPerformance {
    public string player_id;
    public string match_id;
    public int runs;
    public float over;
    public int wickets;
    public int score;
    public int fours;
    public int sixes;
    public string stadium_id;
}
