/*
 * Highlights one UI element during tutorials by lifting it above a dimmed overlay. A dedicated
 * camera and a top-sorted canvas are created on the Tutorial layer, and the target is moved under
 * that canvas with its descendants switched to that layer. MaskOn records everything it changes in
 * instance fields. MaskOff restores those records, destroys the camera and canvas, and then runs
 * the stored callback. The static Mask_On and Mask_Off go through the singleton, and the
 * reparenting and the finger and bubble setup run one frame later.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UniRx;
using System;
public class TutorialButtonMask : AutoInstanceSingleton<TutorialButtonMask>
{
    /// <summary>
    /// マスクするボタン.
    /// </summary>
    public Button _Button;

    /// <summary>
    /// マスク用のカメラ
    /// </summary>
    public Camera maskCamera;
    /// <summary>
    /// マスク用のキャンバス
    /// </summary>
    public Canvas maskCanvas;


    /// <summary>
    /// マスク中かどうか
    /// </summary>
    public bool _IsMask = false;

    [System.NonSerialized] private Vector3 m_sizeOffset = new Vector3(1, 1f, 1f);

    /// <summary>
    /// Target of the current mask. MaskOn records it and MaskOff moves and rescales it back.
    /// </summary>
    public RectTransform m_rect;

    /// <summary>
    /// The original parent, together with the sibling index below, is saved before the target is
    /// moved so that MaskOff can put it back at the same place in the hierarchy.
    /// </summary>
    public Transform m_beforeParent;

    public int m_beforeSiblingIndex;

    public GameObject[] m_buttonChildObjects;

    /// <summary>
    /// Ancestor ScrollRects disabled while masking. MaskOff re-enables all of them and clears the
    /// list, so one that was disabled before masking also comes back enabled.
    /// </summary>
    public List<ScrollRect> m_scrollList = new List<ScrollRect>();
    public List<HorizontalOrVerticalLayoutGroup> m_horizontalOrVerticalLayoutGroup = new List<HorizontalOrVerticalLayoutGroup>();

    /// <summary>
    /// Original layer names keyed by object, recorded for the target and its active descendants.
    /// MaskOff skips entries whose object has since been destroyed.
    /// </summary>
    public Dictionary<GameObject, string> m_beforeLayerOfGameObject = new Dictionary<GameObject, string>();
    /// <summary>
    /// Original sortingOrder of each canvas on or under the target, restored by MaskOff.
    /// </summary>
    public Dictionary<Canvas, int> m_beforeOrderInLayerOfChildCanvas = new Dictionary<Canvas, int>();

    public TutorialFinger m_fingerCls;

    public TutorialFukidashi m_fukidashiCls;


    /// <summary>
    /// World (lossy) scale of the target, captured in MaskOn and reapplied to it in MaskOff.
    /// </summary>
    [NonSerialized] private Vector3 m_firstSize = new Vector3();

    /// <summary>
    /// Set in MaskOn when the target is not a button or will not close the mask on press, and
    /// passed on to the speech bubble. MaskOn only ever sets it to true.
    /// </summary>
    [System.NonSerialized] private bool m_isNotButton;

    /// <summary>
    /// Runs at the end of MaskOff, after all state is restored, so it can start the next mask with
    /// the previous one fully undone.
    /// </summary>
    [System.NonSerialized] private System.Action m_callback;

    [System.NonSerialized] private CompositeDisposable disposables = new CompositeDisposable();

    /// <summary>
    /// Layer shared by the mask camera, canvas, overlay and target objects. The mask camera draws
    /// only this layer.
    /// </summary>
    public const string TutorialLayerName = "Tutorial";
    /// <summary>
    /// Sort order given to the top child canvas. 32767 is the largest value a 16-bit signed integer
    /// holds.
    /// </summary>
    public const int MaskCanvasOrderInLayer = 32767;

    /// <summary>
    /// マスクをオンにする.
    /// </summary>
    /// <param name="rect">マスクする(光らせたい)範囲.</param>
    /// <param name="fingerPos">指の位置</param>
    /// <param name="fukidashiPos">吹き出しの位置</param>
    /// <param name="fingerOffset">指の位置のオフセット</param>
    /// <param name="fukidashiText">吹き出しの文章</param>
    /// <param name="callback">マスクする(光らせたい)ボタン以外を押せなくし、ボタンを押し終わってから次のマスクを行う</param>
    /// <param name="isCloseOnPush">マスクしたボタンを押した時にマスクを解除する</param>
    /// <param name="isButtonInactive">マスクしたオブジェクトをボタンを押せない状態にして、マスクだけする(マスクする項目がButtonではない際にこの項目をtrueにする必要がある)</param>
    /// <param name="isBlackPanel">黒いパネルを表示するか(マスクを照明のように使う時はfalseにする)</param>
    public static void Mask_On(RectTransform rect, TutorialFinger.Direction fingerPos, TutorialFinger.Direction fukidashiPos,
            Vector2 fingerOffset, string fukidashiText = "", System.Action callback = null,
            bool isCloseOnPush = true, bool isButtonInactive = false, bool isBlackPanel = true)
    {
        //既にマスク中の場合
        if (AutoInstanceSingleton<TutorialButtonMask>.i._IsMask)
        {
            //マスクを剥がしてから新たにマスクする
            TutorialButtonMask.Mask_Off();
            // With a mask active, Mask_Off first returns the previous target and runs its
            // callback. The same instance then builds the new mask.
            AutoInstanceSingleton<TutorialButtonMask>.i.MaskOn(rect, fingerPos, fukidashiPos, fingerOffset, fukidashiText, callback,
                isCloseOnPush, isButtonInactive, isBlackPanel);
        }
        //まだマスクしていない場合
        else
        {
            //既存のインスタンスを破棄してから新たに生成する
            TutorialButtonMask oldMask = AutoInstanceSingleton<TutorialButtonMask>.i;
            // With no active mask, the instance's leftover canvas, camera and object are destroyed
            // immediately rather than at the end of the frame. _IsMask becomes true only one frame
            // into MaskOn, so a second call within that frame also takes this path.
            if (oldMask.maskCanvas != null)
            {
                GameObject.DestroyImmediate(oldMask.maskCanvas.gameObject);
            }
            if (oldMask.maskCamera != null)
            {
                GameObject.DestroyImmediate(oldMask.maskCamera.gameObject);
            }
            GameObject.DestroyImmediate(oldMask.gameObject);

            // The singleton accessor is read again after the old object has been destroyed.
            AutoInstanceSingleton<TutorialButtonMask>.i.MaskOn(rect, fingerPos, fukidashiPos, fingerOffset, fukidashiText, callback,
                isCloseOnPush, isButtonInactive, isBlackPanel);
        }
    }

    /// <summary>
    /// マスクを消す.
    /// </summary>
    public static void Mask_Off()
    {
        AutoInstanceSingleton<TutorialButtonMask>.i.MaskOff();
    }

    /// <summary>
    /// マスクをオンにする.
    /// </summary>
    /// <param name="rect">マスクする(光らせたい)範囲.</param>
    /// <param name="fingerPos">指の位置</param>
    /// <param name="fukidashiPos">吹き出しの位置</param>
    /// <param name="fingerOffset">指の位置のオフセット</param>
    /// <param name="fukidashiText">吹き出しの文章</param>
    /// <param name="callback">マスクする(光らせたい)ボタン以外を押せなくし、ボタンを押し終わってから次のマスクを行う</param>
    /// <param name="isCloseOnPush">マスクしたボタンを押した時にマスクを解除する</param>
    /// <param name="isButtonInactive">マスクしたオブジェクトをボタンを押せない状態にして、マスクだけする(マスクする項目がButtonではない際にこの項目をtrueにする必要がある)</param>
    /// <param name="isBlackPanel">黒いパネルを表示するか(マスクを照明のように使う時はfalseにする)</param>
    public void MaskOn(RectTransform rect, TutorialFinger.Direction fingerPos, TutorialFinger.Direction fukidashiPos,
            Vector2 fingerOffset, string fukidashiText = "", System.Action callback = null,
            bool isCloseOnPush = true, bool isButtonInactive = false, bool isBlackPanel = true)
    {
        // Records the target and its place in the hierarchy for MaskOff. The callback is stored
        // now but runs only from MaskOff.
        m_rect = rect;

        _Button = rect.GetComponent<Button>();

        m_beforeParent = rect.parent;
        m_beforeSiblingIndex = rect.GetSiblingIndex();

        m_callback = callback;

        // A close-on-push button gets a one-shot click handler that calls Mask_Off, and the shared
        // back button uses the override variant. The button is then disabled. Later it is
        // re-enabled in the deferred step when no speech bubble is requested, or left to the
        // bubble otherwise.
        if ( _Button != null )
        {
            //ボタンを一度押したらマスクを解除する場合
            if (isCloseOnPush && !isButtonInactive)
            {
                disposables = new CompositeDisposable();

                if (_Button == CommonUIMan.i._BackButton)
                {
                    _Button.SetOnClickOverrideOnce(null, (obj) =>
                    {
                        Debug.Log("バックボタンマスクオフ");
                        Mask_Off();
                    });
                }
                else
                {
                    _Button.SetOnClickOnce(null, (obj) =>
                    {
                        Debug.Log("マスクオフ");
                        Mask_Off();
                    }, true);
                }
                
                OnClickButton onClickButton = _Button.GetComponent<OnClickButton>();

                //バックボタンを扱えるようにボタンが押せない状態でもonClick.Invoke();が呼ばれるようにする
                _Button.ReverseOnClickList();

                // A disabled Button ignores pointer clicks, so a press during the setup frame
                // cannot fire the handler early.
                _Button.enabled = false;
                
            }
            //ボタンを押したらマスクを解除しない
            else
            {
                // Buttons that stay clickable without closing the mask, and targets that are not
                // buttons, are flagged for the speech bubble.
                m_isNotButton = true;
            }
        }
        //ボタンじゃない場合
        else
        {
            m_isNotButton = true;
        }

        Transform parentTransform;

        #region 1-Get Canvas Order

        Canvas beforeCanvas = null;
        //基本的に、ボタン等を含むcanvasはこの親になり得る
        Graphic graphic = rect.GetComponent<Graphic>();
        // A Graphic on the target gives its canvas directly. Otherwise the ancestors, not the
        // target itself, are walked up to the first Canvas. A canvas must be found, since its
        // properties are read below.
        if (graphic)
        {
            beforeCanvas = graphic.canvas;
        }
        else
        {
            parentTransform = rect;
            //parentが存在する間、親をたどる
            while (parentTransform.parent != null)
            {
                //parentのCanvasを取得してCanvasがあるか
                Canvas parentCanvas = parentTransform.parent.GetComponent<Canvas>();
                //あったら
                if (parentCanvas != null)
                {
                    //マスク指定したボタンを含む親のCanvasをマスクのCanvasとする
                    beforeCanvas = parentCanvas;
                    break;
                }
                parentTransform = parentTransform.parent;
            }
        }
        Debug.Log(rect.gameObject.name);

        //親のCanvasからCanvasScalerを取得
        CanvasScaler beforeCanvasScaler = null;
        // The scaler is taken from that canvas, or else from the nearest ancestor of the target
        // that has one, and it may stay null.
        beforeCanvasScaler = beforeCanvas.GetComponent<CanvasScaler>();

        //CanvasScalerが取得できなかった場合は親をたどって探す
        if (beforeCanvasScaler == null)
        {
            parentTransform = rect;
            //parentが存在する間、親をたどる
            while (parentTransform.parent != null)
            {
                CanvasScaler parentCanvasScaler = parentTransform.parent.GetComponent<CanvasScaler>();
                if (parentCanvasScaler != null)
                {
                    beforeCanvasScaler = parentCanvasScaler;
                    break;
                }
                parentTransform = parentTransform.parent;
            }
        }


        #endregion

        #region 2Create Camera,Canvas

        //カメラがあったら嫌だからcheck
        if (maskCamera != null)
        {
            //あったら破壊
            GameObject.DestroyImmediate(maskCamera.gameObject);

        }
        //カメラをマスクで使うレイヤー"Tutorial"上に追加、Cameraコンポーネントを追加
        GameObject maskCameraObj = new GameObject("MaskCamera");
        // The camera sees only the Tutorial layer and clears only depth, so it draws the lifted
        // target over what is already on screen. Depth 90 makes it render after cameras with a
        // lower depth.
        maskCameraObj.layer = LayerMask.NameToLayer(TutorialLayerName);
        maskCamera = maskCameraObj.AddComponent<Camera>();
        maskCamera.clearFlags = CameraClearFlags.Depth;
        //カメラの深さを指定
        maskCamera.depth = 90;
        //カメラのculling maskを指定したレイヤーに設定
        maskCamera.cullingMask = 1 << LayerMask.NameToLayer(TutorialLayerName);

        //キャンバスがあったらチェック
        if (maskCanvas != null)
        {
            GameObject.DestroyImmediate(maskCanvas.gameObject);
        }
        //マスクで使うキャンバスをマスクで使うレイヤー上に設定
        GameObject maskCanvasObj = new GameObject("MaskCanvas");
        maskCanvasObj.layer = LayerMask.NameToLayer(TutorialLayerName);
        maskCanvas = maskCanvasObj.AddComponent<Canvas>();
        //マスク用のカメラのキャンバスの描画順を最大にしてキャンバスより上に表示されるようにする
        maskCanvas.sortingOrder = MaskCanvasOrderInLayer;
        //マスク用のキャンバスのrender modeを元のキャンバスと同じにする
        maskCanvas.renderMode = beforeCanvas.renderMode;
        //マスク用のキャンバスに設定する距離を、元のキャンバスと同じにする
        maskCanvas.planeDistance = beforeCanvas.planeDistance;
        //マスク用のキャンバスのカメラをマスク用のカメラにする
        maskCanvas.worldCamera = maskCamera;

        //マスク用のCanvasScalerを追加
        CanvasScaler maskCanvasScaler = maskCanvasObj.AddComponent<CanvasScaler>();
        //あったら, マスク用のCanvasScalerに元のCanvasScalerのパラメータを適用する
        if (beforeCanvasScaler != null)
        {
            // Copying the scale mode, reference resolution and match settings makes the mask
            // canvas scale its content the same way as the source canvas.
            maskCanvasScaler.uiScaleMode = beforeCanvasScaler.uiScaleMode;
            maskCanvasScaler.referenceResolution = beforeCanvasScaler.referenceResolution;
            maskCanvasScaler.screenMatchMode = beforeCanvasScaler.screenMatchMode;
            maskCanvasScaler.matchWidthOrHeight = beforeCanvasScaler.matchWidthOrHeight;
        }
        //マスク用のカメラを元のカメラの位置に合わせる => マスクされるオブジェクトが画面上でずれなくなる
        maskCamera.transform.position = beforeCanvas.worldCamera.transform.position;
        maskCamera.transform.rotation = beforeCanvas.worldCamera.transform.rotation;
        // Clear flags are copied only when the source camera clears nothing. Otherwise the mask
        // camera keeps the depth-only clear set earlier.
        if (beforeCanvas.worldCamera.clearFlags == CameraClearFlags.Nothing)
        {
            maskCamera.clearFlags = beforeCanvas.worldCamera.clearFlags;
        }
        // The projection type, and the size for orthographic cameras, are copied so that screen
        // positions match the source camera.
        maskCamera.orthographic = beforeCanvas.worldCamera.orthographic;
        if (maskCamera.orthographic)
        {
            maskCamera.orthographicSize = beforeCanvas.worldCamera.orthographicSize;
        }
        #endregion

        //キャンバスにシーン内のイベントを検知する機能を追加
        maskCanvasObj.AddComponent<GraphicRaycaster>();

        //マスクの背景
        GameObject BlackImage = new GameObject("BlackImage");
        BlackImage.layer = LayerMask.NameToLayer(TutorialLayerName);
        BlackImage.transform.SetParent(maskCanvasObj.transform);
        BlackImage.transform.ResetLocalTransform();

        // The overlay is a 540 by 960 image on the mask canvas, drawn as 40% opaque black. With
        // isBlackPanel false it is fully transparent but still present.
        Image image = BlackImage.AddComponent<Image>();
        image.GetComponent<RectTransform>().sizeDelta = new Vector2(540f, 960f);
        image.color = new Vector4(0, 0, 0, 0.4f);
        if (!isBlackPanel)
        {
            image.color = new Vector4(0, 0, 0, 0);
        }

        #region 3-1.Turn off ScrollRects

        //有効だとスクロールしてしまうため、親のScrollRectを集める
        parentTransform = rect;
        while (parentTransform.parent != null)
        {
            //parentのScrollRectを取得
            ScrollRect scrollRect = parentTransform.parent.GetComponent<ScrollRect>();
            //ScrollRectがアクティブだったらドラッグできてしまうからアクティブを切っておく
            if (scrollRect != null)
            {
                // Every ScrollRect on an ancestor is collected, all the way up to the root.
                m_scrollList.Add(scrollRect);
            }
            parentTransform = parentTransform.parent;
        }

        foreach (ScrollRect scrollRect in m_scrollList)
        {
            if (scrollRect)
            {
                scrollRect.enabled = false;

            }
        }

        parentTransform = rect;

        // Layout groups on ancestors are only collected at this point. They are disabled in the
        // deferred step, right before the target is moved out of them.
        while (parentTransform.parent != null)
        {
            //parentのHorizontalOrVerticalLayoutGroupを取得
            HorizontalOrVerticalLayoutGroup horizontalOrVerticalLayoutGroupInParentTransform = parentTransform.parent.GetComponent<HorizontalOrVerticalLayoutGroup>();
            if (horizontalOrVerticalLayoutGroupInParentTransform != null)
            {
                m_horizontalOrVerticalLayoutGroup.Add(horizontalOrVerticalLayoutGroupInParentTransform);
            }
            parentTransform = parentTransform.parent;
        }

        #endregion

        // Captured before reparenting so that MaskOff can give the target back its former world
        // scale.
        m_firstSize = rect.lossyScale;

        #region 3-2 マスクするオブジェクトのレイヤーを変更 、 3-3 オブジェクトのレイヤー変更でCanvasのorderInLayerを0に変更されないように設定

        //実データはボタン本体だけじゃなく、子オブジェクトにもある。
        Transform[] childTransform = rect.gameObject.GetComponentsInChildren<Transform>();
        // GetComponentsInChildren includes the target itself but skips inactive descendants, so
        // those keep their layer and are not recorded.
        for (int i = 0; i < childTransform.Length; i++)
        {
            //元のレイヤーを取得して
            string beforeLayer = LayerMask.LayerToName(childTransform[i].gameObject.layer);
            //ディクショナリに記録して保管
            //3-5　元のレイヤーを再利用するときに使用
            m_beforeLayerOfGameObject[childTransform[i].gameObject] = beforeLayer;
        }

        //オブジェクトをチュートリアル用のレイヤーに変更
        foreach (KeyValuePair<GameObject, string> pair in m_beforeLayerOfGameObject)
        {
            // Every recorded object moves to the Tutorial layer, the only layer the mask camera
            // draws.
            pair.Key.layer = LayerMask.NameToLayer(TutorialLayerName);
        }

        //正しくオブジェクトが描画されるように、マスクする親配下のcanvasのsortingOrderを変更する
        Canvas[] childCanvas = rect.gameObject.GetComponentsInChildren<Canvas>();
        for (int i = 0; i < childCanvas.Length; i++)
        {
            m_beforeOrderInLayerOfChildCanvas[childCanvas[i]] = childCanvas[i].sortingOrder;
            // Child canvases get orders above the mask canvas, so they draw over the dim image;
            // the i-th one gets MaskCanvasOrderInLayer - childCanvas.Length + 1 + i.
            childCanvas[i].sortingOrder = (MaskCanvasOrderInLayer - childCanvas.Length + 1) + i;
        }
        // The mask canvas sits just below the lowest child canvas: with 3 canvases the children
        // take 32765 to 32767 and the mask canvas 32764. With none, the mask canvas keeps 32767.
        maskCanvas.sortingOrder = MaskCanvasOrderInLayer - childCanvas.Length;

        #endregion

        #region mask_0.マスクするオブジェクトの親をマスク用のCanvas以下に作成

        // This empty holder under the mask canvas receives the target in the deferred step and is
        // destroyed along with the mask canvas.
        GameObject parent = new GameObject("ButtonParent");
        parent.transform.SetParent(maskCanvasObj.transform);
        parent.transform.ResetLocalTransform();

        // The original parent's world scale is read now, before the move, and applied to the
        // holder one frame later.
        Vector3 parentFirstLossyScale = rect.parent.lossyScale;

        #endregion

        // The remaining steps run after one frame; until then _IsMask stays false.
        CoroutineMngr.WaitForFrames(1, () =>
        {
            // If the mask canvas, and with it this holder, was destroyed during that frame,
            // Unity's null comparison is true and nothing is moved.
            if (parent == null)
            {
                return;
            }
            #region touka_0.マスクするオブジェクト移動に伴って、親のHorizontalOrVerticalLayoutGroupを無効化

            foreach(HorizontalOrVerticalLayoutGroup horizontalOrVertical in m_horizontalOrVerticalLayoutGroup)
            {
                //有効だと不要に移動され穴の位置がずれる
                horizontalOrVertical.enabled = false;
            }

            #endregion

            #region mask_2.Parentの大きさをbuttonに合わせる

            parent.transform.SetScale(parentFirstLossyScale);

            #endregion

            #region touka_1.ボタンの親をmask用のキャンバスに変更し、元の位置に戻す

            // The world position and local scale are saved and reapplied after SetParent, so the
            // target stays at the same spot on screen under the holder.
            Vector3 localPos = rect.position;
            Vector3 localScale = rect.transform.localScale;
            rect.SetParent(parent.transform);

            rect.transform.position = localPos;
            rect.transform.localScale = localScale;

            #endregion

            // From here on, Mask_On treats the mask as active.
            _IsMask = true;

            #region finger_0.Create
            //fingerPosが指定されている場合
            if (fingerPos != TutorialFinger.Direction.None)
            {
                m_fingerCls = TutorialFinger.ShowFinger(rect.transform, fingerPos, fingerOffset);

                #region fingerScale_0.確認
                // The finger's scale is the source reference width divided by 540, so a reference
                // width of 1080 gives 2.
                float maskScale = (beforeCanvasScaler.referenceResolution.x / 540.0f);

                //Canvasまでの親のスケールを掛け合わせる
                Transform scaleParent = m_fingerCls.transform.parent;
                Vector3 parentScale = new Vector3(1f, 1f, 1f);
                // Local scales are multiplied from the finger's parent up to, but not including,
                // the first Canvas.
                while (scaleParent != null && scaleParent.GetComponent<Canvas>() == null)
                {
                    parentScale = new Vector3(parentScale.x * scaleParent.localScale.x, parentScale.y * scaleParent.localScale.y, parentScale.z * scaleParent.localScale.z);
                    scaleParent = scaleParent.parent;
                }
                #endregion

                #region fingerScale_1.Set
                // Dividing by that product cancels the parents' scaling. With maskScale 2 and
                // ancestors scaled 0.5 in total, the finger's local scale becomes 4, which is 2
                // relative to the canvas.
                m_fingerCls.transform.localScale = new Vector3(maskScale * (1f / parentScale.x), maskScale * (1f / parentScale.y), maskScale * (1f / parentScale.z));
                #endregion

            }

            //fukidashiPosが指定されている場合
            if (fukidashiPos != TutorialFinger.Direction.None)
            {
                m_fukidashiCls = TutorialFukidashi.ShowFukidashi();
                // The bubble receives the non-button flag and isButtonInactive, and the button is
                // not re-enabled on this path.
                m_fukidashiCls.SetFukidashi(fukidashiPos, fukidashiText, m_isNotButton, isButtonInactive);
            }
            else if (_Button != null)
            {
                // Without a speech bubble, any target button is enabled here, which lets its
                // one-shot handler close the mask.
                _Button.enabled = true;
            }
            #endregion
        });
    }
    /// <summary>
    /// マスクを解除する.
    /// </summary>
    public void MaskOff()
    {
        // The finger and speech bubble are removed first, and then everything MaskOn recorded is
        // restored.
        if (m_fingerCls != null)
        {
            m_fingerCls.DestroyFinger();
        }

        if (m_fukidashiCls != null)
        {
            if (m_fukidashiCls == null)
            {
                return;
            }
            m_fukidashiCls.DestroyFukidashi();
        }

        #region start_1.ScrollRectsActivate

        // Each collected ScrollRect and layout group is turned back on, whatever its state was
        // before masking.
        for (int i = 0; i < m_scrollList.Count; i++)
        {
            m_scrollList[i].enabled = true;
        }

        foreach (HorizontalOrVerticalLayoutGroup horizontalOrVerticalLayoutGroup in m_horizontalOrVerticalLayoutGroup)
        {
            horizontalOrVerticalLayoutGroup.enabled = true;
        }

        #endregion

        #region 3-4 マスクするオブジェクトのレイヤーの再利用 , 3-5 オブジェクトのレイヤー変更でCanvasのorderInLayerが変更されるのを防ぐ

        foreach (var obj in m_beforeLayerOfGameObject)
        {
            // Objects destroyed while masked compare equal to null and are skipped.
            if (obj.Key != null && obj.Value != null)
            {
                obj.Key.layer = LayerMask.NameToLayer(obj.Value);
            }
        }

        foreach (var canvas in m_beforeOrderInLayerOfChildCanvas)
        {
            if (canvas.Key != null)
            {
                canvas.Key.sortingOrder = canvas.Value;

            }
        }

        // Clearing after restoring leaves the collections empty for the next MaskOn on this
        // instance. Without this, a later mask would also restore these old entries.
        m_scrollList.Clear();
        m_horizontalOrVerticalLayoutGroup.Clear();
        m_beforeLayerOfGameObject.Clear();
        m_beforeOrderInLayerOfChildCanvas.Clear();

        #endregion

        #region touka_2.ボタンを元の位置に戻す


        // The world position is kept across the move back, and the sibling index restores the
        // target's draw order among its siblings.
        Vector3 localPos = m_rect.transform.position;

        //親要素を元の場所に戻す
        m_rect.SetParent(m_beforeParent);
        //親要素直下で何番目に描画するか
        m_rect.SetSiblingIndex(m_beforeSiblingIndex);

        m_rect.transform.position = localPos;

        #endregion

        // The world scale captured in MaskOn is reapplied.
        m_rect.transform.SetScale(m_firstSize);

        #region mask_3.マスク用のCameraとCanvasを破壊

        // Destroy removes the objects at the end of the frame, and the holder under the mask
        // canvas goes with them.
        GameObject.Destroy(maskCanvas.gameObject);
        GameObject.Destroy(maskCamera.gameObject);

        #endregion

        // _IsMask is cleared and the callback run only after everything is restored, so a callback
        // that starts another mask finds none active.
        _IsMask = false;

        if (m_callback != null)
        {
            m_callback();
        }
    }
}
