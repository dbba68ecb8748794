/*
 * On Start, fetches the quest map with the given id from ResourceMan, copies the sprite of its
 * first child Image onto this object's Image, sizes it to 100 by 100, and hides the fetched map.
 * Nothing happens when no map is returned.
 */
using UnityEngine;
using UnityEngine.UI;

public class OpeningProduction_QuestMapLoader : MonoBehaviour
{
	[SerializeField]
	int QuestMapId;

	void Start()
	{
		GameObject map = SingletonBehaviour<ResourceMan>.i.GetQuestMap(QuestMapId);

		if (map)
		{
			Image image = GetComponent<Image>();

			image.sprite = map.GetComponentInChildren<Image>().sprite;

			image.GetComponent<RectTransform>().sizeDelta = new Vector2(100.0f, 100.0f);

			map.SetActive(false);
		}
	}
}
