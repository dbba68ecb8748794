/*
 * A root specialised for TUser that forwards updates to the user display components.
 */
using UnityEngine;

public class UISysTUserRoot : UISysRoot<TUser> 
{
	public UISysTUserRoot() : base() { }
}
