/// <summary>
/// The batsman's hand. Right comes first: the batsman is always set up right-handed, and the
/// batting style is never assigned, so its default must match.
/// </summary>
public enum BattingStyle
{
    Right,
    LEFT
}
