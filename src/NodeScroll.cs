/*
 * Scroller cell for one gear. SetData shows the gear's name, icon and attached chara icons and
 * caches its uid, id, attribute and name. The cell's Button reports the cached uid through the
 * _selectgears delegate.
 */
using UnityEngine;
using UnityEngine.UI;

public class NodeScroll : EnhancedUI.EnhancedScroller.EnhancedScrollerCellView
{
  public int _totalPower;
  public Image _attributeImage;
  public Image _style;
  public Image[] _chara;
  public Image _gearimage;
  public Text _gearName;
  public selectgears _selectgears;

  private Button _btn;
  private Color _nonAlpha = new Color(1, 1, 1, 0);
  private Color _Alpha = new Color(1, 1, 1, 1);

  public ulong _uid = 0;
  public int _id = 0;
  public int _attribute = 0;
  public string _name = "-";

  private void Awake()
  {
    _btn = GetComponent<Button>();
  }

  public void SetData(TGear _gear)
  {
    _gearName.text = _gear._mGear.name;
    SingletonBehaviour<ResourceMan>.i.SetGearIcon(_gear._mGear, _gearimage);


    // Five chara slots, so _chara needs at least five entries; a slot with no attached chara gets
    // no icon set and is made transparent.
    for (int i = 0; i < 5; i++)
    {
      if (_gear.GetAttachedChara(i) != null)
      {
        _chara[i].color = _Alpha;
        SingletonBehaviour<ResourceMan>.i.SetSmallCharaIcon(_gear.GetAttachedChara(i).Id, _chara[i]);
      }
      else
      {
        _chara[i].color = _nonAlpha;
      }
    }
    _uid = _gear.uId;
    _id = _gear.Id;
    _attribute = _gear._mGear.attribute;
    _name = _gear._mGear.name;
  }

  private void Start()
  {
    // The handler reads _uid at click time, so a reused cell reports whatever gear SetData last
    // gave it, or 0 before any SetData.
    _btn.SetOnClick(_ => {
      _selectgears(_uid);
    });
  }
}
