/// <summary>
/// Root for TChara data; widgets held in _UIList receive each change.
/// </summary>
public class UISysTCharaRoot : UISysRoot<TChara>
{
	public UISysTCharaRoot() : base() { }
}
