using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the background with id _Id (ResourceMan.GetBgSprite) in the Image on this object; 0 shows none.
/// </summary>
[RequireComponent(typeof(Image))]
public class BGLoader : MonoBehaviour
{
    public int _Id;

    public int Id { get { return _Id; } }

    void Start()
    {
        SetBg(_Id);
    }

    public void SetBg(int aId)
    {
        _Id = aId;
        GetComponent<Image>().sprite = aId == 0 ? null : SingletonBehaviour<ResourceMan>.i.GetBgSprite(aId);
    }
}
