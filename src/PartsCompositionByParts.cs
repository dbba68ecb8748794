/*
 * Plays the parts-composition production. After the result prefab loads, it fills up to ten
 * material slots and the created part's icon, and wires a skip button and a parts-count callback
 * that jumps the animation. Update watches the animator's layer 0 time and, from 0.75 normalized,
 * starts the result production once; Skip does the same jump by hand. _isSkip is the flag they
 * share, so the result is started only once per run. The common UI stays hidden until the result's
 * exit callback restores it, and only then does onProductionExit run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PartsCompositionByParts : MonoBehaviour
{
    [SerializeField]
    private List<SpriteRenderer> _materialSpriteRenderer;

    [SerializeField]
    private List<GameObject> _materialSpriteRoot;

    [SerializeField]
    private SpriteRenderer _createPartsSpriteRenderer;

    [SerializeField]
    private Animator _animator;

    [SerializeField]
    private Parts_count_t _partsCountCheck;

    [SerializeField]
    private PrefabLoader _resultLoader;

    [SerializeField]
    private Button _skipButton;

    [SerializeField]
    private AnimationSePlayer _sePlayer;

    private anim_parts _result;

    private bool _isSkip = false;

    /// <summary>
    /// Normalized time the animator jumps to when the counted parts reach the material count.
    /// </summary>
    private const float _skipNormrizeTime = 0.289f;
    /// <summary>
    /// Normalized time at which the result production starts, whether reached by playing or by
    /// Skip.
    /// </summary>
    private const float _showResultTime = 0.75f;

    //-----デバッグ-----
    [Button("DebugButton")]
    public int debugButton;
    //素材合成に使うパーツの数
    [SerializeField, Range(1, 10)]
    private int _debugMaterialCount = 10;
    //-----------------


    void Start()
    {
    }

    public void StartPerformance(
        List<TParts> materialPartsList ,
        DB.Master.m_gear_parts createParts,
        TParts tParts,
        Action onProductionExit)
    {
        // Hidden before the load begins; only the result's exit callback shows it again.
        CommonUIMan.i.gameObject.SetActive(false);

        _resultLoader.Load(() =>
        {
            this.gameObject.SetActive(true);
            _animator.gameObject.SetActive(true);


            // The loaded prefab must carry anim_parts. Its exit callback hides this object, fades
            // out all SE and shows the common UI before calling onProductionExit.
            _result = _resultLoader._GoLoaded.GetComponent<anim_parts>();
            _result.InitializeParts(
                tParts,
                () => 
                {
                    Debug.Log("終了");
                    this.gameObject.SetActive(false);
                    _sePlayer.FadeOutSeAll();
                    CommonUIMan.i.gameObject.SetActive(true);

                    if (onProductionExit != null)
                    {
                        onProductionExit();
                    }
                }
                );

            // Kept inactive while the slots are filled, then reactivated at the end of this
            // callback.
            this.gameObject.SetActive(false);



            //------------初期化------------
            //非表示
            for (int i = 0; i < 10; i++)
            {
                //要素数外であれば非表示
                if (i >= materialPartsList.Count)
                {
                    // Slots past the material count hide every child of their root; for example,
                    // with 3 materials, slots 3 to 9 are hidden. _materialSpriteRoot needs ten
                    // entries, or the indexing throws.
                    Transform materialRoot = _materialSpriteRoot[i].transform;
                    for(int j = 0; j < materialRoot.childCount; j++)
                    { 

                        materialRoot.GetChild(j).gameObject.SetActive(false);
                    }

                    continue;
                }

                // Slots in use show their children again; a list longer than ten only fills the
                // first ten.
                Transform materialRootT = _materialSpriteRoot[i].transform;
                for(int k = 0; k < materialRootT.childCount; k++)
                { 

                    materialRootT.GetChild(k).gameObject.SetActive(true);
                }

                // The icon is set only when a master row matches the material's Id; otherwise the
                // renderer keeps whatever sprite it had.
                DB.Master.m_gear_parts masterPartsData = MasterBase<DB.Master.m_gear_parts>.Find(x => x.id == materialPartsList[i].Id);
                if (masterPartsData != null)
                {
                    SingletonBehaviour<ResourceMan>.i.SetGearPartsIconSpriteRenderer(masterPartsData, _materialSpriteRenderer[i]);
                }
            }

            // The master row is found again by createParts.id, so an id missing from master leaves
            // the created icon unset.
            DB.Master.m_gear_parts createPartsMasterData = MasterBase<DB.Master.m_gear_parts>.Find(x => x.id == createParts.id);
            if (createPartsMasterData != null)
            {
                SingletonBehaviour<ResourceMan>.i.SetGearPartsIconSpriteRenderer(createPartsMasterData, _createPartsSpriteRenderer);
            }
            //------------初期化------------



            //------------素材合成------------
            _partsCountCheck._onPartsCountCheck = (int count) =>
            {
                // This fires on every count report, but only a report equal to the material count
                // jumps ahead. For example, with 4 materials, a count of 4 cross-fades to 0.289.
                if (count == materialPartsList.Count)
                {
                    Debug.Log("演出ワープ:" + count);
                    _animator.CrossFade("Gia_seisei", 0.0f, 0, _skipNormrizeTime);
                }
            };
            //------------素材合成------------

            _skipButton.gameObject.SetActive(true);
            // Cleared for this run so that Update can start the result production again.
            _isSkip = false;
            // Skip relies on _result having been set above; the button hides itself after one
            // press.
            _skipButton.SetOnClick(null, (obj) =>
                {
                    Skip();
                    _skipButton.gameObject.SetActive(false);
                }
            );
            

            this.gameObject.SetActive(true);
        });


    }



    private void Update()
    {
        // Once _isSkip is set, by this check or by Skip, the result production is not started
        // again.
        if (!_isSkip)
        {
            //完了 一定時間になったら
            if (_animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= _showResultTime)
            {
                _skipButton.gameObject.SetActive(false);
                if (_result)
                {
                    _result.NormalPartsProduction();
                }

                _isSkip = true;
            }
        }
    }


    private void Skip()
    {
        // Jumps straight to the 0.75 point and starts the result now; setting _isSkip keeps Update
        // from starting it a second time.
        _animator.CrossFade("Gia_seisei", 0.0f, 0, _showResultTime);
        _result.NormalPartsProduction();


        _isSkip = true;
    }


    public void DebugButton()
    {
        // Builds test data with _debugMaterialCount identical materials and a result with fixed
        // stats, all using the same part Id.
        List<TParts> materialPartsList = new List<TParts>();

        for (int i = 0; i < _debugMaterialCount; i++)
        {
            TParts addTParts = new TParts()
            {
                Id = 1040001
            };

            materialPartsList.Add(addTParts);
        }

        TParts resultTParts = new TParts()
        {
            Id = 1040001,
            HQ = 12,
            AttackIncludeHqBonus = 123,
            DefenseIncludeHqBonus = 456,
            HpIncludeHqBonus = 789,
            MobilityIncludeHqBonus = 987,
            ConversionIncludeHqBonus = 654,
            LuckIncludeHqBonus = 321
        };

        DB.Master.m_gear_parts masterPartsData = new DB.Master.m_gear_parts()
        {
            id = 1040001
        };

        this.StartPerformance(materialPartsList, masterPartsData, resultTParts, null);


    }
}
