/*
 * Manages one side's gears in a GvG battle through a 21-entry slot array: slot 0 holds the base
 * controller, slots 1–10 a front row and slots 11–20 a back row. Controllers come from a prefab
 * under a "Root" child, either lazily when a slot is first requested or all at once by
 * SetComponentAll. Each is placed by mapping its slot through _gearOrder to a column, whose
 * position GetFrontGearPos or GetBackGearPos computes in local space and converts to world space.
 * Callers get free slots by game type and then drive per-frame UI through GvGGearTeam3DUIUpdate;
 * the debug buttons at the end act on the same array.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

/// <summary>
/// GvGで戦う一チームのクラス
/// </summary>
public class GvGGearTeam : MonoBehaviour
{
    /// <summary>
    /// チームタイプ
    /// </summary>
    public enum TeamType
    {
        None,
        /// <summary>
        /// 自分
        /// </summary>
        Self,
        /// <summary>
        /// 敵
        /// </summary>
        Enemy
    }

    /// <summary>
    /// 出撃順番の座標ID
    /// </summary>
    public static int[] _gearOrder = new[] {9, 7, 5, 3, 1, 0, 2, 4, 6, 8};

    /// <summary>
    /// ギアの各種ポジションの横の間隔
    /// </summary>
    [SerializeField]
    private float _horizontalInterval = 5f;

    /// <summary>
    /// ギアの前と後ろのポジションの縦間隔
    /// </summary>
    [SerializeField]
    private float _verticaleInterval = 10f;

    /// <summary>
    /// ギア出撃ポジションにランダム性を与える値
    /// </summary>
    [SerializeField]
    private float _randomaizeValue = 1.5f;

    /// <summary>
    /// 前座標の最初のポジションを取得
    /// </summary>
    /// <value></value>
    private Vector3 _frontFirstPos 
    {
        get {
            // The front row starts half the row to the left: with 10 entries and the default
            // interval 5, x = -5 * 5 = -25, so columns 0..9 span x = -25 to 20 at z = 0.
            return new Vector3(-_horizontalInterval*(int)(_gearOrder.Length/2f), 0f, 0f);
        }
    }

    /// <summary>
    /// 後ろの座標の最初のポジションを取得
    /// </summary>
    /// <value></value>
    private Vector3 _backFristPos
    {
        get
        {
            // The back row is shifted half an interval right and pushed back by the vertical
            // interval. With defaults it starts at (-22.5, 0, -10), so back columns span x = -22.5
            // to 22.5 and sit between the front columns.
            return new Vector3(_frontFirstPos.x + (_horizontalInterval/2f), 0f, -_verticaleInterval);
        }
    }

    /// <summary>
    /// ギア表示プレファブ
    /// </summary>
    [SerializeField]
    private GameObject _gearControllerPrefab = null;

    /// <summary>
    /// 召喚されたベース
    /// </summary>
    [SerializeField]
    public GvGGearModelController _baseController = null;

    /// <summary>
    /// ギアコントローラーの配列
    /// </summary>
    /// <returns></returns>
    public GvGGearModelController[] _gearModelControllerList = new GvGGearModelController[21];

    /// <summary>
    /// ギズモを非表示にするかどうか
    /// </summary>
    [SerializeField]
    private bool _hideGizmo;

    /// <summary>
    /// ギアコントローラーを格納するオブジェクト
    /// </summary>
    private GameObject _objRoot = null;

	/// <summary>
	/// ギズモ表示
	/// </summary>
    private void OnDrawGizmos()
    {
	    if(_hideGizmo) return;
	    
	    // Draws the unrandomized positions, front columns 0..9 and then back columns 10..19, as
	    // red spheres; the positions are already in world space.
	    for (int i = 0; i < 10; i++)
	    {
	        Vector3 spherePos = GetFrontGearPos(i, false);
	        Gizmos.color = Color.red;
        	Gizmos.DrawSphere(spherePos, 1f);
	    }
	    for (int i = 10; i < 20; i++)
	    {
	        Vector3 spherePos = GetBackGearPos(i, false);
	        Gizmos.color = Color.red;
        	Gizmos.DrawSphere(spherePos, 1f);
	    }
    }

    /// <summary>
    /// 3DUIの更新をする
    /// </summary>
    /// <returns>The ui root update.</returns>
    public void GvGGearTeam3DUIUpdate()
    {
        // Refreshes the HP gauge and damage text of every populated slot, base included, so each
        // controller needs both canvases assigned. This is the external path into
        // GvGGearUIBase.GvGGearUIBaseUpdate, separate from that class's own Update.
        for (int cnt=0; cnt < _gearModelControllerList.Length; cnt++ )
        {
            if ( _gearModelControllerList[cnt] != null )
            {
                _gearModelControllerList[cnt]._damageTextCanvas.GvGGearUIBaseUpdate();
                _gearModelControllerList[cnt]._hpGaugeCnavas.GvGGearUIBaseUpdate();
            }
        }
    }

    /// <summary>
    /// 一番初めに空いたGearModelControllerを取得する
    /// </summary>
    /// <returns>GearModelControllerClass</returns>
    public GvGGearModelController GetFreeFrontGearModelController(GvGBattlePlayNewPresenter.GvGType gvgType)
    {
        // limit is one past the last slot scanned. GvG scans slots 1–10 and GvGSim slots 1–5; any
        // other type leaves limit at 1, so the loop never runs and null is returned.
        int limit = 1;

        if(gvgType == GvGBattlePlayNewPresenter.GvGType.GvG)
        {
            limit = limit + 10;
        }
        else if(gvgType == GvGBattlePlayNewPresenter.GvGType.GvGSim)
        {
            limit = limit + 5;
        }

        for (int cnt = 1; cnt < limit; cnt++)
        {
            // An empty slot is created and positioned on the spot; otherwise an existing
            // controller is reused only when its _isUsing flag is off. The flag is not set here.
            if (_gearModelControllerList[cnt] == null)
            {
                return GetGearModelControllerClass(cnt);
            }
            else if(! _gearModelControllerList[cnt]._isUsing)
            {
              return _gearModelControllerList[cnt];
            }
        }
        // Reached when every scanned slot is in use.
        return null;
    }

    /// <summary>
    /// 一番初めに空いたGearModelControllerを取得する
    /// </summary>
    /// <returns>GearModelControllerClass</returns>
    public GvGGearModelController GetFreeBackGearModelController(GvGBattlePlayNewPresenter.GvGType gvgType)
    {
        // Same scheme for the back row: GvG scans slots 11–20, GvGSim slots 11–15, other types
        // none.
        int limit = 11;

        if(gvgType == GvGBattlePlayNewPresenter.GvGType.GvG)
        {
            limit = limit + 10;
        }
        else if(gvgType == GvGBattlePlayNewPresenter.GvGType.GvGSim)
        {
            limit = limit + 5;
        }

        for (int cnt = 11; cnt < limit; cnt++)
        {
            if (_gearModelControllerList[cnt] == null)
            {
                return GetGearModelControllerClass(cnt);
            }
            else if(! _gearModelControllerList[cnt]._isUsing)
            {
                return _gearModelControllerList[cnt];
            }
        }
        return null;
    }

    /// <summary>
    /// ギアのポジションから、コントローラーのデータクラスを取得する、もしくは生成する
    /// </summary>
    /// <returns>The gear model controller async.</returns>
    /// <param name="gearPos">Gear position.</param>
    public GvGGearModelController GetGearModelControllerClass(int gearPos)
    {
        // Valid IDs are 0 (base) through 20, matching the 21-entry array.
        if( gearPos < 0 || gearPos > 20)
        {
            Debug.LogWarning("無効なポジションIDでギアクラスを取得しようとしています。　:" + gearPos);
            return null;
        }

        // The container is created lazily and before the existing-entry check, so even a lookup of
        // an already filled slot makes sure the root exists.
        if(!_objRoot)
        {
            _objRoot = new GameObject();
            _objRoot.name = "Root";
            _objRoot.transform.SetParent( transform );
            _objRoot.transform.ResetLocalTransform();
        }

        // An existing controller is returned as it is, without being repositioned.
        if (_gearModelControllerList[gearPos] != null) return _gearModelControllerList[gearPos];

        _gearModelControllerList[gearPos] = Instantiate(_gearControllerPrefab).GetComponent<GvGGearModelController>();
        _gearModelControllerList[gearPos].name = gameObject.name + "_" + gearPos.ToString();
        _gearModelControllerList[gearPos].transform.SetParent(_objRoot.transform);
        _gearModelControllerList[gearPos].transform.ResetLocalTransform();
        _gearModelControllerList[gearPos]._posNum = gearPos;

        // A front slot maps to a column by finding its order value (gearPos - 1) in _gearOrder.
        // For example gearPos 1 gives value 0, index 5, the column at x = 0 with defaults; gearPos
        // 2 gives index 4 (x = -5) and gearPos 3 gives index 6 (x = 5), so successive slots fill
        // outward, alternating left and right.
        if (gearPos >= 1 && gearPos <= 10)
        {
	        int posNum = 0;
	        
	        for (int i = 0; i < _gearOrder.Length; i++)
	        {
		        if (_gearOrder[i] == gearPos - 1)
		        {
			        posNum = i;
		        }
	        }
        	
            _gearModelControllerList[gearPos].transform.position = GetFrontGearPos(posNum);
        }
        else if (gearPos >= 11 && gearPos <= 20)
        {
	        // Back slots search for gearPos - 11 and add 10 to the index, because GetBackGearPos
	        // expects 10..19. For example gearPos 11 lands at index 5, so local x = 2.5 with
	        // defaults.
	        int posNum = 0;
	        
	        for (int i = 0; i < _gearOrder.Length; i++)
	        {
		        if (_gearOrder[i] == gearPos - 11)
		        {
			        posNum = i;
		        }
	        }
        	
            _gearModelControllerList[gearPos].transform.position = GetBackGearPos(posNum+10);
        }

        // A slot 0 created here matches neither branch and stays at the root's origin. Every
        // controller made by this method gets its UI pointed at the field manager's camera look
        // target.
        _gearModelControllerList[gearPos].SetUITargetCamera(GvGFieldManager.Instance._cameraLookTarget.transform);

        return _gearModelControllerList[gearPos];
    }

    /// <summary>
    /// 拠点ギアをセットする
    /// </summary>
    /// <returns>The base setup async.</returns>
    /// <param name="teamType">Team type.</param>
    public void SetBase(TeamType teamType)
    {
        // Slot 0 is set to the serialized base controller, replacing whatever entry was there.
        _gearModelControllerList[0] = _baseController;
        _gearModelControllerList[0]._posNum = 0;

        // The steps chain through callbacks: the base's own setup finishes, then its sortie
        // animation runs, and only for the enemy team is the target marker set after that.
        _baseController.SetBase(teamType, () => {
            _gearModelControllerList[0].StartSortieAnimation(() => {
                if(teamType == TeamType.Enemy)
                {
                    _gearModelControllerList[0].SetTargetMarker();
                }
            });
        });
    }

    /// <summary>
    /// ターゲットに選ばれているギアを取得する
    /// </summary>
    /// <returns>GvGGearModelController</returns>
    public GvGGearModelController GetTargetGear()
    {
        // Returns the first flagged controller in slot order, starting with the base; null when
        // none is flagged.
        GvGGearModelController controller = _gearModelControllerList.Where(x => x != null && x._isTarget).FirstOrDefault();
        if(controller != null)
        {
            return controller;
        }
        return null;
    }

    /// <summary>
    /// 前後20個のギアのコンポーネントを取得する
    /// </summary>
    public void SetComponentAll()
    {
        // Unlike GetGearModelControllerClass, this resets the root's local transform on every
        // call, not only when it is created.
        if(!_objRoot)
        {
            _objRoot = new GameObject();
            _objRoot.name = "Root";
            _objRoot.transform.SetParent( transform );
        }

        _objRoot.transform.ResetLocalTransform();
    
        //中身クリア
        foreach( GvGGearModelController model in _gearModelControllerList)
        {
            // Every non-null entry is destroyed, slot 0 included. DestroyImmediate removes them at
            // once, before the new instances are made, and also works outside play mode.
            if(model)
            {
                DestroyImmediate(model.gameObject);
            }
        }

        // Slots 1–20 are rebuilt unconditionally. These controllers do not get SetUITargetCamera,
        // unlike those made by GetGearModelControllerClass.
        for (int i = 1; i <= 20; i++)
        {
            _gearModelControllerList[i] = Instantiate(_gearControllerPrefab).GetComponent<GvGGearModelController>();
            _gearModelControllerList[i].name = gameObject.name + "_" + i.ToString();
            _gearModelControllerList[i].transform.SetParent(_objRoot.transform);
            _gearModelControllerList[i].transform.ResetLocalTransform();
            _gearModelControllerList[i]._posNum = i;
        }

        // Here the loop runs over columns instead of slots: column i receives slot _gearOrder[i] +
        // 1. This gives the same layout as the per-slot search, with randomized depth.
        for (int i = 0; i < 10; i++)
        {
            _gearModelControllerList[_gearOrder[i] + 1].transform.position = GetFrontGearPos(i);
        }
        // Back column i (10..19) receives slot _gearOrder[i - 10] + 11.
        for (int i = 10; i < 20; i++)
        {
            _gearModelControllerList[_gearOrder[i - 10] + 11].transform.position = GetBackGearPos(i);
        }

        Debug.Log("frontFirstPos:" + _frontFirstPos);
    }

    /// <summary>
    /// 生成済みのギアをリストに纏める
    /// </summary>
    /// <returns>The all production gear model.</returns>
    public List<GameObject> GetAllProductionGearModel()
    {
        List<GameObject> modelList = new List<GameObject>();
        // Starts at 1, so the base is never included; only controllers whose model object exists
        // are collected.
        for (int i = 1; i < _gearModelControllerList.Length; i++)
        {
            if(_gearModelControllerList[i] != null && _gearModelControllerList[i]._gearModelObj != null)
            {
                // As a side effect, the object two levels above the HP gauge animation is
                // deactivated for each collected gear.
                _gearModelControllerList[i]._hpGaugeCnavas._gaugeAnim.transform.parent.parent.gameObject.SetActive(false);
                modelList.Add(_gearModelControllerList[i].gameObject);
            }
        }
        return modelList;
    }

    /// <summary>
    /// 拠点ギアを取得する
    /// </summary>
    /// <returns>The base model.</returns>
    public GameObject GetBaseModel()
    {
        // Unity's bool conversion treats a destroyed base as missing.
        if(_gearModelControllerList[0])
        {
            return _gearModelControllerList[0].gameObject;
        }
        return null;
    }

    /// <summary>
    /// 3DUIのルックターゲットを変更する
    /// </summary>
    /// <param name="target">Target.</param>
    public void Set3DUILookTarget(GameObject target)
    {
        // Covers every slot with a model, base included. Inactive UI children are updated too, and
        // target must not be null because its transform is read for each one.
        foreach (GvGGearModelController modelController in _gearModelControllerList)
        {
            if(modelController!= null && modelController._gearModelObj != null)
            {
                GvGGearUIBase[] uibaseList = modelController.GetComponentsInChildren<GvGGearUIBase>(true);
                foreach (GvGGearUIBase uibase in uibaseList)
                {
                    uibase._lookAtTarget = target.transform;
                }    
            }
        }
    }

    /// <summary>
    /// 出撃座標を取得する
    /// </summary>
    /// <param name="num"/>
    /// <param name="isRandomaize"></param>
    /// <returns>The gear position.</returns>
    private Vector3 GetFrontGearPos(int num, bool isRandomaize = true)
    {
        // The position is built in local space and converted with TransformPoint, so the rows
        // follow the team object's position and rotation.
        Vector3  firstPos = _frontFirstPos;

        // An out-of-range column logs an error and returns the first position unchanged, in local
        // space without TransformPoint.
        if(num < 0 || num > 9)
        {
            Debug.LogError("無効な値です。");
            return firstPos;
        }
        float setVariable = firstPos.z;
        // Randomizing only jitters depth (z) by up to ±_randomaizeValue; x stays on the grid. With
        // defaults, column 3 gives local x = -25 + 15 = -10 and z within -1.5..1.5.
        if(isRandomaize)
        {
            setVariable = GetFloatRandomValue(setVariable);
        }

        Vector3 pos = new Vector3(firstPos.x + (_horizontalInterval * num) , firstPos.y, setVariable);
        firstPos = transform.TransformPoint(pos);
        return firstPos;
    }

    /// <summary>
    /// 後領域の出撃座標を取得する
    /// </summary>
    /// <param name="num"/>
    /// <param name="isRandomaize"></param>
    /// <returns>The gear position.</returns>
    private Vector3 GetBackGearPos(int num, bool isRandomize = true)
    {
        Vector3  firstPos = _backFristPos;

        // Back columns are numbered 10..19, so both rows share one index space as in OnDrawGizmos.
        // num - 10 is the grid offset: for example 15 gives x = -22.5 + 25 = 2.5 and z within
        // -11.5..-8.5.
        if(num < 10 || num > 19)
        {
            Debug.LogError("無効な値です。");
            return firstPos;
        }

        float setVariable = firstPos.z;

        if(isRandomize)
        {
            setVariable = GetFloatRandomValue(setVariable);
        }

        Vector3 pos = new Vector3(firstPos.x + (_horizontalInterval * (num - 10)) , firstPos.y, setVariable);
        firstPos = transform.TransformPoint(pos);
        return firstPos;
    }

    /// <summary>
    /// ランダム性を与える
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    private float GetFloatRandomValue(float value)
    {
        // Random.Range with floats returns a value in [value - r, value + r], with both ends
        // inclusive.
        return UnityEngine.Random.Range(value - _randomaizeValue, value + _randomaizeValue);
    }

    /*
     * ********デバック用****************
     */


    /// <summary>
    /// 全ての出撃ギアを生成する
    /// </summary>
    [SpaceAttribute][HeaderAttribute("デバック用")]
    [Button("AllGearGenerateButton")]
    public int allGearGenerateButton = 0;

    /// <summary>
    /// チームのタイプ
    /// </summary>
    [SerializeField]
    public TeamType _teamType = TeamType.None;

    /// <summary>
    /// Expects slots 1–20 to be filled already, for example by SetComponentAll. Each gets a random
    /// gear for _teamType and sorties once generation calls back.
    /// </summary>
    public void AllGearGenerateButton()
    {
        for (int i = 1; i <= 20; i++)
        {
            // The copy is needed because a C# for-loop variable is shared by all closures;
            // capturing i directly would make every callback see 21.
            int posId = i;
            _gearModelControllerList[posId].GenerateRandomGear(_teamType, () => {
                _gearModelControllerList[posId].GearSortieButton();
            });
        }
    }

    /// <summary>
    /// 全ギアの出撃アニメーションを実行する
    /// </summary>
    [Button("AllGearSortieButton")]
    public int allGearSortieButton = 0;
    public void AllGearSortieButton()
    {
        // Calls all 21 entries without a null check, so each one, base included, must be
        // populated.
        foreach (GvGGearModelController modelController in _gearModelControllerList)
        {
            modelController.GearSortieButton();
        }
    }

    /// <summary>
    /// 全ギアの撤退アニメーションを実行する
    /// </summary>
    [Button("AllGearEscapeButton")]
    public int allGearEscapeButton = 0;
    public void AllGearEscapeButton()
    {
        // Same requirement as the sortie button: every entry must be populated.
        foreach (GvGGearModelController modelController in _gearModelControllerList)
        {
            modelController.GearEscapeButton();
        }
    }

    /// <summary>
    /// 全ギアの削除を行う
    /// </summary>   
    [Button("AllGearDestroyButton")]
    public int allGearDestroyButton = 0;
    public void AllGearDestroyButton()
    {
        foreach (GvGGearModelController modelController in _gearModelControllerList)
        {
            // Only non-null entries are told to destroy their gear; the array keeps its
            // references.
            if(modelController)
            {
                modelController.DestroyGearButton();
            }
        }
    }

    /// <summary>
    /// 出撃ポジションのIDを指定して出撃させる
    /// </summary>
    [HeaderAttribute("個別出撃")]
    [SerializeField]
    private int _individualSortiePos = 0;
    [Button("IndividualSortieTestButton")]
    public int individualSortieTestButton = 0;
    public void IndividualSortieTestButton()
    {
        // _individualSortiePos must be 0–20, since out of range this returns null. The slot is
        // created if needed, then a random gear is generated and its sortie animation started.
        GvGGearModelController gear = GetGearModelControllerClass(_individualSortiePos);
        gear.GenerateRandomGear(_teamType, () => {
            gear.StartSortieAnimation(null);       
        });
    }
}
