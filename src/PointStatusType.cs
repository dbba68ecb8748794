/// <summary>
/// A quest point's state on the area map; the values index Quest3DMapIcon.glasses.
/// </summary>
public enum PointStatusType
{
    Lock,
    Try,
    UnLock,
    Done,
}
