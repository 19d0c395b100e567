/// <summary>
/// The state of a challenge notification; the names are the server's status strings. A new
/// invitation is open, it is pending once the challenge is taken up, or declined.
/// </summary>
public enum ChallengeNotificationStatus
{
    pending,
    open,
    declined
}
