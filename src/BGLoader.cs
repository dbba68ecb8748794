using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the background sprite _Id (ResourceMan.GetBgSprite) on this object's Image; setting _Id
/// loads the new one.
/// </summary>
public class BGLoader : MonoBehaviour
{
    [SerializeField] int m_Id;

    public int _Id
    {
        get { return m_Id; }
        set
        {
            m_Id = value;
            var lImage = GetComponent<Image>();
            if (lImage)
            {
                lImage.sprite = SingletonBehaviour<ResourceMan>.i.GetBgSprite(m_Id);
            }
        }
    }
}
