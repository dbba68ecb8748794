/// <summary>
/// An area's auction state in the area battle; the order is that of GVGMapMan._pinSprites.
/// </summary>
public enum GVGAuctionType
{
    possible,
    bidding,
    capture,
    none,
}
