/*
 * Shows the guild's region as 西 when league is 0 and as 東 for any other league.
 */
using UnityEngine;

public class UISysTGuildDetailGuildRegion : UISysTGuildDetailBase {
	
	public override void UpdateUI ()
	{
		if(_data.league == 0)
		{
            _text.text = "西";
		}
		else
		{
            _text.text = "東";
		}
	}

}
