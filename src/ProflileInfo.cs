/*
 * Copies id, level and name from a testInfo into the view; Rename changes only the shown name.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProflileInfo : MonoBehaviour {

	public int _id;
	public Text _level;
	public Text _name;

	public void SetDate (testInfo info) {
		_id = info.id;
		_level.text =  info.level.ToString();
		_name.text = info.name;

	}

	public void Rename (string name) {
		_name.text = name;

	}
}
