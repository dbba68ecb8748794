using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The draw confirmation's content ("ItemShop/GachaNote"): the question, and what is held before
/// and after the draw.
/// </summary>
public class GachaPopupContents : MonoBehaviour
{
	[SerializeField]
	Text _notification;
	[SerializeField]
	Text _countPre;
	[SerializeField]
	Text _count;

	public void SetText(string aNotification, string aCountPre, string aCount)
	{
		_notification.text = aNotification;
		_countPre.text = aCountPre;
		_count.text = aCount;
	}
}
