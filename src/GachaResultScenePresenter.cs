/*
 * Configures the gacha result scene: common header, side menu on the gacha tab, and a back action
 * that pushes the HomeNew scene. OnLoaded reads the scene argument as a list of ints, may position
 * a Spine character against the mask parents, and wires _btn to return to the Gacha scene.
 */
using System;
using System.Collections.Generic;
using Spine;
using UniRx;
using UnityEngine;

public class GachaResultScenePresenter : SceneBehaviour
{
    /// <summary>
    /// Each mask's parent RectTransform supplies the local y coordinate that the character is moved
    /// to.
    /// </summary>
    public Transform[] _flameMask;
    List<int> charaID = new List<int>();
    [NonSerialized]
    private CompositeDisposable disposables = new CompositeDisposable();

    public override HeaderMode _headerMode { get { return HeaderMode.common; } }
    public override bool _showSideMenu { get { return true; } }
    public override SideMenuCategory _sideMenuCategory { get { return SideMenuCategory.gacha; } }
    public override Action _onClickBack { get { return () => { SceneMan.Push("HomeNew"); }; } }

    private GameObject spineChara;
    private Vector3 charaPos = new Vector3(0, -400, 0);

    public UnityEngine.UI.Button _btn;
    
    public override void OnLoaded(object aArgument, Action aOnFadeInDone = null) {
        base.OnLoaded(aArgument);

        // An explicit cast: a null argument gives a null list, and any other non-list type throws
        // InvalidCastException.
        charaID = (List<int>)this._argument;
        // Leaves on the first pass when spineChara is null; otherwise each pass rescales the same
        // character to 0.15 and sets its sorting order and material "_ref" value.
        for (int i = 0; i != _flameMask.Length; i++) {
            if (spineChara == null) break;
            float height = spineChara.transform.localPosition.y;
            height = _flameMask[i].parent.GetComponent<RectTransform>().localPosition.y;
            spineChara.transform.localPosition = new Vector2(0,height);
            spineChara.transform.localScale = new Vector2(.15f, .15f);
            spineChara.GetComponent<Spine.Unity.SkeletonAnimation>().gameObject.GetComponent<MeshRenderer>().sortingOrder = 4;
            spineChara.GetComponent<Renderer>().sharedMaterial.SetFloat("_ref", 1);
        }
        // Pop comes before Push, so Gacha replaces this scene instead of stacking on top of it.
        _btn.SetOnClick(null, _ => {
            SceneMan.Pop();
            SceneMan.Push("Gacha");
        });
    }
    
    protected override void OnDestroy()
    {
        base.OnDestroy();
        disposables.Dispose();
    }
}
