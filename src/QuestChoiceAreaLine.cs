/*
 * Each frame scrolls the area line objects toward negative z and fades them by depth. A line moves
 * forward by _LoopZ once it passes -_LoopZ.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuestChoiceAreaLine : MonoBehaviour
{
  public GameObject[] _AreaLine;
  public Renderer[] _RendererArr;
  public float _lineMovePos = 0f;
  public float _LoopZ = 0f;
  public float _fColorAlpha = 0f;
  public Material _Mat;
  bool _fLag_G;

  // Update is called once per frame
  void Update ()
  {
    UpdateLine();
  }

  void UpdateLine()
  {
    // 線画
    for( int nCount = 0; nCount < _RendererArr.Length; nCount++ )
    {
      Color _color = _RendererArr[nCount].material.GetColor("_TintColor");
      // Alpha is depth over -_LoopZ, so with _LoopZ 10 a line at z -5 gets 0.5. Renderer n is
      // paired with line n, so _AreaLine must be at least as long as _RendererArr.
      _color.a = _AreaLine[nCount].transform.localPosition.z / -_LoopZ;
      _RendererArr[nCount].material.SetColor("_TintColor",_color);
    }
    // 線の流れ
    for( int i = 0; i < _AreaLine.Length; i++ )
    {
      _AreaLine[i].transform.localPosition -= new Vector3(0,0,_lineMovePos);
      if( _AreaLine[i].transform.localPosition.z < -_LoopZ )
      {
       _AreaLine[i].transform.localPosition += new Vector3(0,0,_LoopZ);
      }
    }
  }
}
