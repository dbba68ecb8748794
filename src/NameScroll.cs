/*
 * Scrolls a name sideways as a marquee when it is wider than its box. Two text rects move left
 * together and swap roles when the leading one passes zero. Init sets the text and loop distance;
 * Start positions the second rect once from _LoopX.
 */
using UnityEngine;
using UnityEngine.UI;

public class NameScroll : ManagedBehaviour
{
    public float _Speed;
    public float _LoopX;
    public Text _Text1;
    public Text _Text2;
    public RectTransform _Self;
    public RectTransform _Cur;
    public RectTransform _Next;

    [HideInInspector]
    public bool _Scroll;
    [HideInInspector]
    public bool _isPosReset;
    [HideInInspector]
    public bool _isScrollEnd;
    float _secWaitScroll;

    /// <summary>
    /// Scrolling is turned on only when the text's preferred width is larger than _Self's width.
    /// Otherwise the second copy is cleared.
    /// </summary>
    public void Init(string aName, float aInter, bool isPosReset = false, float secWaitScroll = 0)
    {
        _isScrollEnd = false;
        _isPosReset = isPosReset;
        _secWaitScroll = secWaitScroll;

        _Text1.text = aName;
        if (_Text1.preferredWidth > _Self.sizeDelta.x)
        {
            _Scroll = true;
            _Text2.text = aName;
        }
        else
        {
            _Scroll = false;
            _Text2.text = string.Empty;
        }
        // Distance between the two copies: a 200-wide name with aInter 50 gives 250.
        _LoopX = _Text1.preferredWidth + aInter;
        _Text2.rectTransform.sizeDelta = new Vector2(-_Text1.preferredWidth, _Text1.preferredHeight);
        if (isPosReset)
        {
            _Text1.rectTransform.anchoredPosition3D = new Vector3(0, _Text1.rectTransform.anchoredPosition3D.y, _Text1.rectTransform.anchoredPosition3D.z);
            _Text2.rectTransform.anchoredPosition3D = new Vector3((_Text1.preferredWidth * 2) + aInter, _Text2.rectTransform.anchoredPosition3D.y, _Text2.rectTransform.anchoredPosition3D.z);
        }
    }

    /// <summary>
    /// Runs once, so the position uses whatever _LoopX is at that moment. Calling Init after Start
    /// does not move _Next.
    /// </summary>
    void Start()
    {
        _Next.anchoredPosition = new Vector2(_LoopX, _Next.anchoredPosition.y);
    }

    protected override void ManagedUpdate()
    {
        base.ManagedUpdate();
        if (!_Scroll)
        {
            return;
        }
        // The wait counts down only while scrolling is on, and it keeps dropping below zero
        // afterwards.
        _secWaitScroll -= Time.deltaTime;
        if (_secWaitScroll > 0)
        {
            return;
        }
        _Cur.anchoredPosition += Vector2.left * _Speed * Time.deltaTime;
        _Next.anchoredPosition += Vector2.left * _Speed * Time.deltaTime;

        // Swap example with _LoopX 300: Cur starts at 0 and Next at 300. When Next drops below 0
        // (around -1), Cur becomes that rect. The old Cur (around -301) moves right by 600 to
        // about 299.
        if (_Next.anchoredPosition.x < 0)
        {
            var _tmp = _Cur;
            _Cur = _Next;
            _Next = _tmp;
            _Next.anchoredPosition += Vector2.right * _LoopX * 2f;
        }
        // With position reset, scrolling reports its end once the current rect has moved left past
        // its own width. This happens only once, because the flag is cleared.
        if (_isPosReset && _Cur.anchoredPosition.x < -_Cur.sizeDelta.x)
        {
            _isPosReset = false;
            _isScrollEnd = true;
        }
    }
}
