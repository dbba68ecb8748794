/*
 * Presents a scene with a common header and side menu. Start opens the chara list popup in
 * merge-target selection mode, OnDestroy closes that popup if it still exists, and the back action
 * pushes the HomeNew scene. Awake stores the live instance in the static i, so other code can
 * reach the scene through it.
 */
using System;

public class CharaListScenePresenter : SceneBehaviour {
    public static CharaListScenePresenter i;
    public override string _uiName { get { return "クルーストレージ"; } }
    public override HeaderMode _headerMode { get { return HeaderMode.common; } }
    public override bool _showSideMenu { get { return true; } }
    public override SideMenuCategory _sideMenuCategory { get { return SideMenuCategory.none; } }
    public override Action _onClickBack { get { return () => { SceneMan.Push("HomeNew"); }; } }

    protected override void Awake() {
        base.Awake();
        i = this;
    }

    void Start() {
		CommonPopUp _pop = SingletonBehaviour<PopUpMan>.i.ShowCharaList(CharaListPopUpContents.Mode.select_merge_target);
    }

    void OnDestroy() {
		// The chara list popup belongs to this scene and closes with it.
		if (CharaListPopUpContents.i) {
			CharaListPopUpContents.i.GetComponentInParent<PopUpBase>().Close(0.2f);
		}
    }

    public void TutorialAction(CommonPopUp pop) {}
}
