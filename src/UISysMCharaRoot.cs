/// <summary>
/// Root for a character's master row (m_character); widgets held in _UIList receive each change.
/// </summary>
public class UISysMCharaRoot : UISysRoot<DB.Master.m_character>
{
	public UISysMCharaRoot() : base() { }
}
