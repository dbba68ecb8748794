/*
 * Shows a character detail popup: opening looks up the character's name and rarity in the master
 * table, then scales the character, stars, name and close button up from zero while a black panel
 * fades in to 0.6 alpha. Closing reverses the scales, fades the panel out and hides it. The close
 * button runs a callback stored by Open(int, Action) before closing.
 */
using UnityEngine;
using System.Linq;
using DG.Tweening;
using UnityEngine.UI;
public class GachaEffectCharacterDetail : MonoBehaviour
{
	[SerializeField] Transform m_spineCharacter;
	[SerializeField] Transform m_star;
	[SerializeField] GameObject[] m_stars;
	[SerializeField] Transform m_characterName;
	[SerializeField] Text m_charaNameText;
	[SerializeField] Button m_closeButton;
	[SerializeField] Image m_balckPanel;
	[SerializeField] float m_duration;
	[SerializeField] Ease m_openEase;
	[SerializeField] Ease m_closeEase;
	GameObject m_generatedSpine;
	[Button("Close")] public int close;

	System.Action m_closeCallBack;
	void Start()
	{
		// Click runs the stored callback first, then the close animation.
		m_closeButton.SetOnClick(null, _ =>
		{

			if (m_closeCallBack != null)
			{
				m_closeCallBack();
			}
			Close();
		},
		false,
		false);
		m_balckPanel.gameObject.SetActive(false);
		// Starts the stars, name and close button at zero scale so that Open can grow them to 1.
		Initialize();
	}
	public void Initialize()
	{
		m_star.localScale = new Vector3(0, 0, 0);
		m_characterName.localScale = new Vector3(0, 0, 0);
		m_closeButton.gameObject.transform.localScale = new Vector3(0, 0, 0);
	}

	[ContextMenu("Open")]
	public void Open()
	{
		// Looks up character id 1.
		var name = MasterBase<DB.Master.m_character>.GetAll(false).Where(x => x.id == 1).Select(x => x.name);
		var rarity = MasterBase<DB.Master.m_character>.GetAll(false).Where(x => x.id == 1).Select(x => x.rarity);
		foreach (var charaname in name)
		{
			m_charaNameText.text = charaname;
		}
		foreach (var star in rarity)
		{
			ChangeRarityStar(star);
		}
		m_spineCharacter.localScale = new Vector3(0, 0, 0);
		m_spineCharacter.DOScale(1, m_duration).SetEase(m_openEase);
		m_star.DOScale(1, m_duration).SetEase(m_openEase);
		m_characterName.DOScale(1, m_duration).SetEase(m_openEase);
		m_closeButton.gameObject.transform.DOScale(1, m_duration).SetEase(m_openEase);

		m_balckPanel.gameObject.SetActive(true);
		m_balckPanel.DOFade(0, 0).OnComplete(() =>
		{
			m_balckPanel.DOFade(0.6f, m_duration);
		});
	}

	public void Open(int charaId, System.Action callback)
	{
		// The master table is queried twice for the same id. When several rows match, the last
		// row's name and rarity are the ones left on screen; when none match, the text and stars
		// keep their previous values.
		var name = MasterBase<DB.Master.m_character>.GetAll(false).Where(x => x.id == charaId).Select(x => x.name);
		var rarity = MasterBase<DB.Master.m_character>.GetAll(false).Where(x => x.id == charaId).Select(x => x.rarity);
		foreach (var charaname in name)
		{
			m_charaNameText.text = charaname;
		}
		foreach (var star in rarity)
		{
			ChangeRarityStar(star);
		}
		// The character is reset to zero before each open, so repeated opens always grow from
		// nothing.
		m_spineCharacter.localScale = new Vector3(0, 0, 0);
		m_spineCharacter.DOScale(1, m_duration).SetEase(m_openEase);
		// Kept for the close button handler; Close itself does not call it.
		m_closeCallBack = callback;
		m_star.DOScale(1, m_duration).SetEase(m_openEase);
		m_characterName.DOScale(1, m_duration).SetEase(m_openEase);
		m_closeButton.gameObject.transform.DOScale(1, m_duration).SetEase(m_openEase);

		m_balckPanel.gameObject.SetActive(true);
		// A zero-length fade sets alpha to 0 at once, so the 0.6 fade always starts from
		// transparent.
		m_balckPanel.DOFade(0, 0).OnComplete(() =>
		{
			m_balckPanel.DOFade(0.6f, m_duration);
		});
	}

	public void Close()
	{
		// Any generated spine object is destroyed only after the shrink finishes, so it stays
		// visible while it scales down.
		m_spineCharacter.DOScale(0, m_duration).SetEase(m_closeEase).OnComplete(() =>
		{
			if (m_generatedSpine != null)
			{
				Destroy(m_generatedSpine);
			}
		});
			// The panel is deactivated only once the fade-out completes.
			m_balckPanel.DOFade(0, m_duration).OnComplete(() =>
			{
				m_balckPanel.gameObject.SetActive(false);

			});
		m_star.DOScale(0, m_duration).SetEase(m_closeEase);
		m_characterName.DOScale(0, m_duration).SetEase(m_closeEase);
		m_closeButton.gameObject.transform.DOScale(0, m_duration).SetEase(m_closeEase);

	}

	void ChangeRarityStar(int rarity)
	{
		for (int i = 0; i < m_stars.Length; i++)
		{
			// Shows the first rarity stars: rarity 3 with five stars turns on indexes 0 to 2 and
			// off indexes 3 and 4. A rarity of 0 or less hides them all.
			if (i + 1 <= rarity)
			{
				m_stars[i].SetActive(true);
			}
			else
			{
				m_stars[i].SetActive(false);
			}
		}
	}
}
