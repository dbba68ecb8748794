/*
 * Shows a carousel of character cards built from the character master, using two Window slots that
 * swap roles after every slide. A move fills the hidden slot with a neighbouring character's text
 * and Spine model and parks it 650 units beside the visible slot. It then tweens the shared parent
 * _Window0 by 650 the other way, and on completion the slots swap and the old one is hidden. Moves
 * come from the two buttons, a horizontal drag, or 30 seconds without a move. The button enabled
 * flags act as a lock while a slide runs, and no slide starts until Update has placed the first
 * Spine model.
 */
using DB.Master;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class LoadingCharacterWindowAnimation : MonoBehaviour {
    public GameObject _Window0;

    public Window _WinCur;
    public Window _WinNext;

    public Button Next;
    public Button Prev;

    public Vector3 _pos;

    /// <summary>
    /// Sampled by Move over time 0 to 1; its value scales the slide distance, so a curve ending at
    /// 1 lands exactly one card over.
    /// </summary>
    [SerializeField]
    /// <summary>
    /// 移動のベジェ曲線
    /// </summary>
    private AnimationCurve _Curve;

    private float _fColorAlpha;

    private bool _fLag_G;

    /// <summary>
    /// Seconds since the last move attempt; both moves reset it, and reaching 30 triggers
    /// MoveRight.
    /// </summary>
    private float _fIntervalToMove = 0;

    private List<m_character> _CharaList;

    [SerializeField]
    private GameObject _GoNext;
    [SerializeField]
    private GameObject _GoPrev;

    /// <summary>
    /// Set once the current card's Spine model exists; until then both moves return before creating
    /// a model or sliding.
    /// </summary>
    private bool _Init;

    // Start
    public void Start() {
        // Ids wrap between 0 and 5, so entries 0 to 5 of this list are read by the carousel.
        _CharaList = m_character.GetAll();

        Next = _GoNext.GetComponentInChildren<Button>(true);
        Prev = _GoPrev.GetComponentInChildren<Button>(true);
        Next.enabled = true;
        Prev.enabled = true;

        Next.image.color = new Color(1f, 1f, 1f, 1f);
        Prev.image.color = new Color(1f, 1f, 1f, 1f);
 
        _WinCur._Id = 0;
        _WinNext._Id = 1;

        _WinCur._CharacterExplain.text = _CharaList[_WinCur._Id].description;
        _WinCur._CharacterName.text    = _CharaList[_WinCur._Id].name;
 
        OnClick();
    }

    private void Update()
    {
        // Only the first frame of a drag counts: a positive horizontal delta calls MoveLeft (next
        // id), and anything else, including zero, calls MoveRight (previous id).
        if (ARInputMan.i.GetInputState() == ARInputMan.InputState.drag_start) {
            ARInputMan.InputInfo info = ARInputMan.i.GetInputInfo();
            if (info._V2ScreenInputDelta.x > 0) {
                MoveLeft();
            }
            else {
                MoveRight();
            }
        }

        _fIntervalToMove += Time.deltaTime;
        // Auto-advance; MoveRight resets the counter even while a slide is running, so this fires
        // once per 30 seconds without a move.
        if(_fIntervalToMove >= 30) {
            MoveRight();
        }

        if(_Init == false) {
            // Retried every frame while _Init is false, because GetCharaSpine may return nothing
            // yet; the callback recentres the face of the loaded model.
            GameObject SpineChara =ResourceMan.i.GetCharaSpine(_CharaList[_WinCur._Id].id, 2, 7, "CommonUI", 
                (GameObject loaded) => {
                    //顔位置補正
                    ResourceMan.i.SpineCharaFaceCentering(loaded);
                });

            if (SpineChara) {
                // Parenting and then resetting the local transform puts the model exactly on the
                // slot's anchor.
                SpineChara.transform.parent = _WinCur._SpinePos;
                SpineChara.transform.ResetLocalTransform();
                _Init = true;
            }
        }
    }

    private void MoveRight()
    {
        _fIntervalToMove = 0;

        if (Prev.enabled == false)
        {
            return;
        }

        _WinNext._Window.SetActive(true);
        // Wraps downward: id 0 becomes 5, so moving right from the first card shows the last.
        _WinNext._Id = _WinCur._Id - 1;
        if (_WinNext._Id < 0)
        {
            _WinNext._Id = 5;
        }

        //古い子供の削除
        if (_WinNext._SpinePos.childCount != 0)
        {
            // Removes the model from the slot's earlier use; DestroyImmediate drops it now, before
            // the new model is parented under the same anchor.
            DestroyImmediate(_WinNext._SpinePos.GetChild(0).gameObject);
        }

        //初期化が終わっていれば
        if(_Init == true)
        {
            //キャラの生成
            GameObject iCharaSpine = ResourceMan.i.GetCharaSpine(_CharaList[_WinNext._Id].id, 2, 7, "CommonUI", (GameObject loaded) => { ResourceMan.i.SpineCharaFaceCentering(loaded); });

            if (iCharaSpine)
            {
                iCharaSpine.transform.SetParent(_WinNext._SpinePos);
                iCharaSpine.transform.ResetLocalTransform();
            }
            else
            {
                return;
            }
        }
        else
        {
            return;
        }

        _WinNext._CharacterExplain.text = _CharaList[_WinNext._Id].description;
        _WinNext._CharacterName.text = _CharaList[_WinNext._Id].name;

        // Both buttons stay disabled for the slide; the completion callback turns them back on.
        Prev.enabled = false;
        Next.enabled = false;
        // The incoming card starts one card width (650) to the right, and the parent then slides
        // left by 650 to bring it into view.
        _WinNext._Window.transform.localPosition = _WinCur._Window.transform.localPosition + new Vector3(650, 0, 0);

        Move(_Window0.transform, -650, () => {
            // Swapping the slots keeps _WinCur pointing at the visible slot for the next move.
            Window night = _WinNext;
            _WinNext = _WinCur;
            _WinCur = night;
            _WinNext._Window.SetActive(false);

            Prev.enabled = true;
            Next.enabled = true;
        });
    }

    private void MoveLeft()
    {
        _fIntervalToMove = 0;

        if(Next.enabled == false) {
            return;
        }

        _WinNext._Window.SetActive(true);
        _WinNext._Id = _WinCur._Id + 1;
        // Wraps upward: id 5 becomes 0.
        if (_WinNext._Id > 5)
        {
            _WinNext._Id = 0;
        }

        if (_WinNext._SpinePos.childCount != 0)
        {
            DestroyImmediate(_WinNext._SpinePos.GetChild(0).gameObject);
        }

        //初期化が終わっていれば
        if (_Init == true)
        {
            //キャラの生成
            GameObject iCharaSpine = ResourceMan.i.GetCharaSpine(_CharaList[_WinNext._Id].id, 2, 7, "CommonUI", (GameObject loaded) => { ResourceMan.i.SpineCharaFaceCentering(loaded); });

            if (iCharaSpine)
            {
                iCharaSpine.transform.SetParent(_WinNext._SpinePos);
                iCharaSpine.transform.ResetLocalTransform();
            }
            else
            {
                return;
            }
        }
        else
        {
            return;
        }

        _WinNext._CharacterExplain.text = _CharaList[_WinNext._Id].description;
        _WinNext._CharacterName.text = _CharaList[_WinNext._Id].name;

        Next.enabled = false;
        Prev.enabled = false;
        // Mirror of MoveRight: the card enters from the left while the parent slides right.
        _WinNext._Window.transform.localPosition = _WinCur._Window.transform.localPosition - new Vector3(650, 0, 0);
        Move(_Window0.transform, 650, () => {
            Window night = _WinNext;
            _WinNext = _WinCur;
            _WinCur = night;
            _WinNext._Window.SetActive(false);

            Next.enabled = true;
            Prev.enabled = true;
        });
    }

    /// <summary>
    /// Tweens a timer from 0 to 1 over 0.5 s and sets x = curve(t) * aEndVal + start x. For
    /// example, start 0, aEndVal -650 and a curve value of 0.5 give -325. aOnDone runs when the
    /// tween completes.
    /// </summary>
    private void Move(Transform aTage, float aEndVal, System.Action aOnDone)
    {
        float iTimer = 0;

        float iStartVal = aTage.localPosition.x;

        DOTween.To(() => iTimer, (float t) => {
            iTimer = t;

            float iVal = _Curve.Evaluate(iTimer);

            aTage.SetLocalPositionX(iVal * aEndVal + iStartVal);
        }, 1.0f, 0.5f).OnComplete(() => aOnDone());
    }

    /// <summary>
    /// Prev steps to the next id through MoveLeft and Next to the previous id through MoveRight;
    /// Start calls this after finding the buttons.
    /// </summary>
    public void OnClick()
    {
        Prev.SetOnClickIgnoreBlock(null,
            (_) => {
                MoveLeft();
            }
        );

        Next.SetOnClickIgnoreBlock(null,
            (_) => {
                MoveRight();
            }
        );
    }

    /// <summary>
    /// One carousel slot: its character index, root object, two text labels and the anchor the
    /// Spine model is parented under.
    /// </summary>
    [System.Serializable]
    public class Window {
        public int        _Id;
        public GameObject _Window;
        public Text       _CharacterName;
        public Text       _CharacterExplain;
        public Transform  _SpinePos;
    }
}
