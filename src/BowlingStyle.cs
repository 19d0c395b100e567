/// <summary>
/// The bowler's style; it picks the ball speed and the bowler's animations.
/// </summary>
public enum BowlingStyle
{
    FAST,
    MEDIUM,
    SPIN
}
