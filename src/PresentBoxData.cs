using UnityEngine;

/// <summary>
/// One row of the present box list; _date is display text and is never parsed.
/// </summary>
public class PresentBoxData{
	/// <summary>A unique identifier for this data</summary>
	public int _id;
	public int _num;
	public string _date;
	public string _description;
	
}
