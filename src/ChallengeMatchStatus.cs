/// <summary>
/// The state of a challenge match; the names are the server's status strings. A new challenge
/// is Pending until the opponent has played it.
/// </summary>
public enum ChallengeMatchStatus
{
    Pending,
    Finished
}
