/// <summary>
/// The two skill pages SkillSwitchiMode switches between, in page order.
/// </summary>
public enum PageMode
{
    First,
    Second,
}
