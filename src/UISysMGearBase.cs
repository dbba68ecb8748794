/// <summary>
/// A widget showing part of a gear's master row (m_gear).
/// </summary>
public abstract class UISysMGearBase : UISysBase<DB.Master.m_gear>
{
}
