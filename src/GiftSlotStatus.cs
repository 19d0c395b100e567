/// <summary>
/// The state of a gift slot; the names are the server's status strings.
/// </summary>
public enum GiftSlotStatus
{
    Inactive,
    Unlocked,
    Open
}
