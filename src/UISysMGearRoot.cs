/// <summary>
/// Root for a gear's master row (m_gear); widgets held in _UIList receive each change.
/// </summary>
public class UISysMGearRoot : UISysRoot<DB.Master.m_gear>
{
	public UISysMGearRoot() : base() { }
}
