/*
 * Shows floating damage, recovery, buff, debuff, miss and weak-point texts above a gear, each
 * built from pooled SpriteRenderers. The public Show* calls go to ShowText, which takes digit and
 * label sprites from DamageTextSpriteLoader, lays them out centred under a new NumberGroup and
 * starts AnimationCoroutine. One second later that coroutine returns every renderer to the pool
 * through EndSpriteObject and destroys the group. OnDisable does the same for groups whose
 * coroutine was stopped. SetDamageTextComponent builds the object hierarchy and sets the fields
 * all of this relies on.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using DG.Tweening;


public class GvGGearUI_DamageText : GvGGearUIBase
{
    public enum TextType
    {
        NormalDamage,
        SkillDamage,
        Buff,
        Debuff,
        HPRecovery,
        Miss,
        Weak
    }

    [SerializeField]
    private GameObject _spritePrefab;
    [SerializeField]
    private int _value;
    [SerializeField]
    private TextType _textType;

    /// <summary>
    /// Newest Buff or HPRecovery group that is still rising. Later groups of those types stack
    /// below it, and it is cleared when its rise ends unless a newer group has replaced it.
    /// </summary>
    private Transform _generatedBuffOrHpRecovery;

    private const float _criticalSize = 1.7f;

    /// <summary>
    /// Idle pool of deactivated renderers parented to this object, reused before any new clone is
    /// made.
    /// </summary>
    List<SpriteRenderer> _generatedSpriteRendererList = new List<SpriteRenderer>();
    List<SpriteRenderer> _usingSpriteRendererList = new List<SpriteRenderer>();

    /// <summary>
    /// World-space mesh bounds size from SetDamageTextComponent, used by _textPos; it stays zero if
    /// no MeshRenderer was found.
    /// </summary>
    public Vector3 _gearSize;
    public bool _weaks = false;
    private int _damageTextOrder;
    /// <summary>
    /// Each read advances the order, so ShowText reads it once per text. From 0 it returns 5, then
    /// 6 and so on; at 50 it returns 51, and the next read, seeing a value above 50, wraps to 5, so
    /// newer texts draw over older ones until the wrap.
    /// </summary>
    private int DamageTextOrder
    {
        get
        {
            if (_damageTextOrder < 5 || _damageTextOrder > 50)
            {
                _damageTextOrder = 5;
            }
            else
            {
                ++_damageTextOrder;
            }
            return _damageTextOrder;
        }
    }

    /// <summary>
    /// Weak has no entry, so indexing this dictionary with TextType.Weak throws
    /// KeyNotFoundException.
    /// </summary>
    public static Dictionary<TextType, Color> _textTypeToColor = new Dictionary<TextType, Color>()
    {
        {TextType.NormalDamage, Def.Define.COLOR_QUEST_DAMAGE},
        {TextType.SkillDamage, Def.Define.COLOR_QUEST_DAMAGE},
        {TextType.Buff, Def.Define.COLOR_QUEST_BUFF},
        {TextType.Debuff, Def.Define.COLOR_QUEST_DEBUFF},
        {TextType.HPRecovery, Def.Define.COLOR_QUEST_HPRECOVERTY},
        {TextType.Miss, Def.Define.COLOR_QUEST_MISS}
    };

    /// <summary>
    /// Random offset for a new group, with y between half and the full gear height. ShowText reads
    /// this property twice, so x and y come from separate draws.
    /// </summary>
    private Vector2 _textPos
    {
        get
        {
            return new Vector2(UnityEngine.Random.Range(-(_gearSize.x / -10),_gearSize.x/10), UnityEngine.Random.Range(-(_gearSize.y / -2), _gearSize.y / 1));;
        }
    }

    // デバッグ用
    [Button("ShowTextButton")]
    public int showTextButton;
    [SerializeField]
    private TextType _debugTextType;
    [SerializeField]
    private int _debugValue = 123;
    [SerializeField]
    private Def.Enum.ParamType _debugParam = Def.Enum.ParamType.attack;

    protected override void Awake()
    {
        _uiType = GvGGearUIType.DamageText;
    }

    /// <summary>
    /// Deactivating the object stops its coroutines, so groups that never reached their cleanup are
    /// handled here. One frame later each collected renderer, inactive ones included, is pooled and
    /// thereby moved under this object. Only then are the leftover groups destroyed, so the pooled
    /// renderers are not destroyed with them.
    /// </summary>
    protected override void OnDisable()
    {
        var spriteRenderer = _lookAtObject.GetComponentsInChildren<SpriteRenderer>(true);
        CoroutineMngr.WaitForFrames(1, () =>
        {
            if (_lookAtObject)
            {
                for (int i = 0; i < spriteRenderer.Length; i++)
                {
                    EndSpriteObject(spriteRenderer[i]);
                }
                if (_lookAtObject.childCount > 0)
                {
                    for (int i = 0; i < _lookAtObject.childCount; i++)
                    {
                        GameObject.Destroy(_lookAtObject.GetChild(i).gameObject);
                    }
                }
            }
        });
    }

    // 外部から呼び出す用のオーバーロード達
    public void ShowNormalDamageText(int value, bool isCritical,bool isWeak)
    {
        ShowText(TextType.NormalDamage, isCritical, value);

        if (isWeak)
        {
            ShowText(TextType.Weak);
        }
    }

    public void ShowSkillDamageText(int value, bool isCritical,bool isWeak)
    {
        ShowText(TextType.SkillDamage, isCritical, value);
        // With this player flag set, the whole object moves to local (0, 10, 0), and nothing in
        // this class moves it back.
        if (VGQuestTPSManager.i._player._special[4])
        {
            gameObject.transform.localPosition = new Vector3(0,10, 0);
        }

        if (isWeak)
        {
            _weaks = true;
            ShowText(TextType.Weak);
        }
    }

    public void ShowHpRecoveryText(int value, bool isCritical)
    {
        ShowText(TextType.HPRecovery, isCritical, value, Def.Enum.ParamType.hp);
    }

    public void ShowBuffText(Def.Enum.ParamType paramType, int value, bool isCritical)
    {
        ShowText(TextType.Buff, isCritical, value, paramType);
    }

    public void ShowDebuffText(Def.Enum.ParamType paramType, int value, bool isCritical)
    {
        ShowText(TextType.Debuff, isCritical, value, paramType);
    }

    public void ShowMissText()
    {
        ShowText(TextType.Miss);
    }

    /// <summary>
    /// Timed damage starts only for skill effects whose animation_id is 2, 3 or 4. A missing effect
    /// or skill record ends the call with no callback.
    /// </summary>
    public void ShowSustainText(int skillEffectId, Action onDamage = null)
    {
        var mSkillEffect = MasterBase<DB.Master.m_command_skill_effect>.Find(x => x.id == skillEffectId);
        if (mSkillEffect == null)
        {
            return;
        }

        if (
            mSkillEffect.animation_id == 2 ||
            mSkillEffect.animation_id == 3 ||
            mSkillEffect.animation_id == 4)
        {
            var mSkill = MasterBase<DB.Master.m_command_skill>.Find(x => x.id == mSkillEffect.skill_id);
            if (mSkill == null)
            {
                return;
            }
            StartCoroutine(SustainDamageCoroutine(mSkill, onDamage));
        }
    }

    /// <summary>
    /// The first onDamage runs 1.5 s after start and the second after a further 3.5 s (delay plus
    /// interval), at 5.0 s. Each added iteration would wait another 3.5 s, and a null onDamage only
    /// waits.
    /// </summary>
    private IEnumerator SustainDamageCoroutine(DB.Master.m_command_skill mCommandSkill, Action onDamage = null)
    {
        float attackStartSecond = 1.5f;
        int attackCount = (int)Math.Floor(2f);
        float attackInterval = 2.0f;

        UnityEngine.Debug.LogError("持続ダメージ開始。start:" + attackStartSecond + "  count:" + attackCount + "  interval:" + attackInterval);

        for(int i = 0; i < attackCount; i++)
        {
            if(i == 0)
            {
                yield return new WaitForSeconds(attackStartSecond);
                if(onDamage != null)
                {
                    onDamage();
                }
                continue;
            }
            yield return new WaitForSeconds(attackStartSecond + attackInterval);
            if(onDamage != null)
            {
                onDamage();
            }
        }

        yield return null;
    }

    /// <summary>
    /// Hidden so the template never draws. Clones made from it start inactive, and GetSpriteObject
    /// switches them on.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        _spritePrefab.gameObject.SetActive(false);
    }

    // レイアウトを組んで外に出す
    public void ShowText(TextType textType , bool isCritical = false , int value = -1, Def.Enum.ParamType paramType = Def.Enum.ParamType.None)
    {
        // StartCoroutine fails on an inactive object, so the request is dropped before any pooled
        // renderer is taken.
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        // Each text gets its own group, turned 180° about Y. AnimationCoroutine later finds it as
        // the first sprite's parent and destroys it.
        GameObject _molRoot = new GameObject("NumberGroup");
        _molRoot.transform.SetParent(_lookAtObject.transform);
        _molRoot.transform.ResetLocalTransform();
        _molRoot.transform.localRotation = Quaternion.Euler(new Vector3(0, 180f, 0));
        _molRoot.transform.localPosition = new Vector3(_textPos.x, _textPos.y, 0f);

        int damageTextOrder = DamageTextOrder;

        //画像取得
        List<SpriteRenderer> suffixSpriteList = GetSuffixSprites(textType, paramType, damageTextOrder);
        List<SpriteRenderer> valueList = GetValueSprites(textType, damageTextOrder, value);
        // Digits come first, least significant first, then the suffixes; a Buff of 123 gives [3,
        // 2, 1, plus, label].
        List<SpriteRenderer> spriteRendererList = new List<SpriteRenderer>();
        foreach (var num in valueList)
        {
            spriteRendererList.Add(num);
        }
        foreach (var suffix in suffixSpriteList)
        {
            spriteRendererList.Add(suffix);
        }

        //画像の合計幅を計算して中心の位置を出す
        float totalImageWidth = 0;
        foreach (var sprite in spriteRendererList)
        {
            totalImageWidth += (sprite.sprite.bounds.size.x * 0.9f);
        }
        float scale = 1;
        if (isCritical)
        {
            scale = _criticalSize;
        }
        // Layout starts at half the scaled total width and walks toward -x, centring the text on
        // the group origin. Each sprite takes 90% of its width, so neighbours overlap slightly.
        Vector3 tempVector = new Vector3(totalImageWidth / 2 * scale, 0, 0);

        //計算した中心の位置から画像の大きさに合わせて端までを整理していく
        foreach (var sprite in spriteRendererList)
        {
            sprite.transform.ResetLocalTransform();
            // Stepping half a sprite before and after placing it centres each sprite in its slot.
            // With two sprites 1 wide and no critical hit, the total is 1.8 and the start 0.9,
            // giving centres at 0.45 and -0.45; a critical text spreads these by 1.7.
            tempVector.x -= sprite.sprite.bounds.extents.x * 0.9f * scale;
            sprite.transform.SetParent(_molRoot.transform);
            sprite.transform.ResetLocalTransform();
            sprite.transform.localPosition = tempVector;
            tempVector.x -= sprite.sprite.bounds.extents.x * 0.9f * scale;
        }

        StartCoroutine(AnimationCoroutine(spriteRendererList, textType, isCritical));
    }

    // 画像の参照が入り組んでいるので直接取得できるようにする
    List<SpriteRenderer> GetValueSprites(TextType type, int sortingOrder, int value)
    {
        var spriteList = new List<SpriteRenderer>();

        // Miss and Weak have no digits, so their default value of -1 is never converted here.
        if (type != TextType.Miss && type != TextType.Weak)
        {
            var numSprites = GetNumSprites(type);
            int[] numArray = GetNumberDigitArray((ulong)value);

            for (int i = 0; i < numArray.Length; i++)
            {
                var sprite = GetSpriteObject(sortingOrder);
                sprite.sprite = numSprites[numArray[i]];
                spriteList.Add(sprite);
            }
        }
        return spriteList;
    }

    /// <summary>
    /// Returns nothing without the loader singleton. Miss and Weak return one sprite early; other
    /// types get the parameter label if the loader has one, then a plus for Buff and HPRecovery or
    /// a minus for Debuff.
    /// </summary>
    List<SpriteRenderer> GetSuffixSprites(TextType textType, Def.Enum.ParamType paramType, int sortingOrder)
    {
        var spriteList = new List<SpriteRenderer>();
        var loader = DamageTextSpriteLoader.Instance;
        if (!loader)
        {
            return spriteList;
        }

        if (textType == TextType.Miss)
        {
            var sprite = GetSpriteObject(sortingOrder);
            sprite.sprite = loader.GetMissSprite();
            spriteList.Add(sprite);
            return spriteList;
        }
        else if (textType == TextType.Weak)
        {
            var sprite = GetSpriteObject(sortingOrder);
            sprite.sprite = loader.GetWeakSprite();
            spriteList.Add(sprite);
            return spriteList;
        }
        else
        {
            Sprite _paramSprite = new Sprite();
            _paramSprite = loader.GetParamTextSprite(paramType, textType);
            if (_paramSprite)
            {
                var sprite = GetSpriteObject(sortingOrder);
                sprite.sprite = _paramSprite;
                spriteList.Add(sprite);
            }

            if (textType == TextType.Buff || textType == TextType.HPRecovery)
            {
                var plusMinusSprite = GetSpriteObject(sortingOrder);
                plusMinusSprite.sprite = loader.GetPlusSprite(textType);
                spriteList.Add(plusMinusSprite);
            }
            else if (textType == TextType.Debuff)
            {
                var plusMinusSprite = GetSpriteObject(sortingOrder);
                plusMinusSprite.sprite = loader.GetMinusSprite(textType);
                spriteList.Add(plusMinusSprite);
            }
        }
        // Reversing puts the sign before the label. Laid out toward -x, the -x end then reads
        // label, sign, then the digits from most significant.
        spriteList.Reverse();
        return spriteList;
    }

    /// <summary>
    /// Needs a non-empty list, because the first sprite's parent is the group to animate and
    /// destroy. Cleanup runs one second after start for every type.
    /// </summary>
    IEnumerator AnimationCoroutine(List<SpriteRenderer> spriteRendererList, TextType type, bool isCritical)
    {
        var parent = spriteRendererList[0].transform.parent;
        if (type == TextType.NormalDamage || type == TextType.SkillDamage || type == TextType.Miss)
        {
            if (!isCritical)
            {
                parent.DOPunchPosition(new Vector3(-0.2f, 0.2f, 0f), 0.3f, 20, 1.0f, false);
            }
            else
            {
                var sequenceAnim = DOTween.Sequence();
                int listCount = spriteRendererList.Count;
                for (int i = 0; i < listCount; i++)
                {
                    // Sprite i grows from zero to scale 2 starting at (count - i) × 0.1 s. With
                    // three sprites the starts are 0.3, 0.2 and 0.1 s, so the last-listed sprite
                    // goes first.
                    spriteRendererList[i].transform.localScale = Vector3.zero;
                    sequenceAnim.Insert((listCount - i) * 0.1f,
                        spriteRendererList[i].transform.DOScale(2, 0.2f).SetEase(Ease.OutBack));
                }
            }
        }
        else if (type == TextType.HPRecovery || type == TextType.Buff)
        {
            float targetHeight = spriteRendererList[0].sprite.bounds.size.y;

            if (_generatedBuffOrHpRecovery != null)
            {
                // A new group goes one first-sprite height below the previous still-rising one,
                // with x reset to 0, so concurrent texts do not overlap.
                parent.localPosition = new Vector3(0, _generatedBuffOrHpRecovery.localPosition.y - targetHeight, 0);
            }

            _generatedBuffOrHpRecovery = parent;

            parent.DOLocalMove(Vector3.up, 1).SetRelative().OnComplete(() =>
            {
                // Only the latest group clears the reference, so an older group finishing cannot
                // drop a newer one.
                if (_generatedBuffOrHpRecovery == parent)
                {
                    _generatedBuffOrHpRecovery = null;
                }
            });
        }
        else if (type == TextType.Debuff)
        {
            var p = parent.transform.localPosition;
            p.y += 1;
            parent.transform.localPosition = p;
            parent.DOLocalMove(Vector3.down, 1).SetRelative();
        }
        else if (type == TextType.Weak)
        {
            var p = parent.transform.localPosition;
            p.y += 1;
            parent.transform.localPosition = p;
        }

        yield return new WaitForSeconds(1f);

        foreach (var spriteRenderer in spriteRendererList)
        {
            EndSpriteObject(spriteRenderer);
        }
        Destroy(parent.gameObject);
        yield return null;
    }

    /// <summary>
    /// Takes the first idle renderer, or else clones the template. Either way it gets the sorting
    /// order, is listed as in use and is activated; a fresh clone has no parent until ShowText
    /// attaches it.
    /// </summary>
    private SpriteRenderer GetSpriteObject(int sortingOrder)
    {
        if (_generatedSpriteRendererList.Count > 0)
        {
            var render = _generatedSpriteRendererList[0];
            render.sortingOrder = sortingOrder;
            _generatedSpriteRendererList.Remove(render);
            _usingSpriteRendererList.Add(render);
            render.gameObject.SetActive(true);
            return render;
        }
        else
        {
            var obj = Instantiate(_spritePrefab);
            var render = obj.GetComponent<SpriteRenderer>();
            render.sortingOrder = sortingOrder;
            _usingSpriteRendererList.Add(render);
            render.gameObject.SetActive(true);
            return render;
        }
    }

    /// <summary>
    /// Unity's bool check skips null and destroyed renderers. Reparenting to this object before
    /// deactivating keeps the renderer alive when its group is destroyed.
    /// </summary>
    private void EndSpriteObject(SpriteRenderer spriteRenderer)
    {
        if (!spriteRenderer)
        {
            return;
        }
        _usingSpriteRendererList.Remove(spriteRenderer);
        _generatedSpriteRendererList.Add(spriteRenderer);
        spriteRenderer.transform.SetParent(transform);
        spriteRenderer.gameObject.SetActive(false);
    }

    // 数字画像のみ取得する
    private Sprite[] GetNumSprites(TextType textType)
    {
        var loader = DamageTextSpriteLoader.Instance;
        if (loader)
        {
            return loader.GetNumberSprites(textType);
        }
        return new Sprite[0];
    }

    // ダメージ値を配列に切り分ける
    private static int[] GetNumberDigitArray(ulong num)
    {
        int maxDigitIndex;
        if (num==0)
        {
            maxDigitIndex = 1;
        }
        else
        {
            // This is the digit count: for 123, Log10 is about 2.09, truncated to 2, plus 1 gives
            // 3. Zero has its own case because Log10(0) is negative infinity.
            maxDigitIndex = (int)Mathf.Log10(num) + 1;
        }
        int[] numArray = new int[maxDigitIndex];

        int cnt = 0;
        while (true)
        {
            // Digits are written from the least significant up, so 123 yields [3, 2, 1], and input
            // 0 writes a single 0.
            numArray[cnt++] = (int)(num % 10);
            num = num / 10;
            if (num == 0)
            {
                break;
            }
        }
        return numArray;
    }

    /// <summary>
    /// Builds the hierarchy under a gear. DamageTextRoot holds this component, a TextArea child
    /// sits at (x, y, z) with scale 0.8 turned 180° about Y, and a SpriteRendererPrefab template
    /// completes it, all on layer UI3D. Fields are set right after AddComponent, and Start, which
    /// hides the template, runs later.
    /// </summary>
    public static GvGGearUI_DamageText SetDamageTextComponent(GameObject gearObj, Camera camera, int x, int y, int z)
    {
        var root = new GameObject("DamageTextRoot");
        root.transform.SetParent(gearObj.transform);
        root.layer = LayerMask.NameToLayer("UI3D");
        GvGGearUI_DamageText _damageText = root.AddComponent<GvGGearUI_DamageText>();

        var lookAtObject = new GameObject("TextArea");
        lookAtObject.transform.SetParent(root.transform);
        lookAtObject.transform.localPosition = new Vector3(x, y, z);
        lookAtObject.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
        lookAtObject.transform.rotation = Quaternion.Euler(new Vector3(0, 180f, 0));
        lookAtObject.layer = LayerMask.NameToLayer("UI3D");

        var spriteRendererPrefab = new GameObject("SpriteRendererPrefab");
        spriteRendererPrefab.AddComponent<SpriteRenderer>();
        spriteRendererPrefab.transform.SetParent(root.transform);
        spriteRendererPrefab.transform.localPosition = new Vector3(0, 50, 0);
        spriteRendererPrefab.layer = LayerMask.NameToLayer("UI3D");
        _damageText._spritePrefab = spriteRendererPrefab;

        _damageText._lookAtObject = lookAtObject.transform;
        _damageText._lookAtTarget = camera.transform;

        // ステージに配置しているメッシュサイズを取得する
        var meshRenderer = gearObj.GetComponentInChildren<MeshRenderer>();
        // The first child MeshRenderer sets _gearSize and lifts the root by half its bounds
        // height. Without one, _gearSize stays zero and every text spawns at the TextArea origin.
        if (meshRenderer)
        {
            _damageText._gearSize = meshRenderer.bounds.size;
            root.transform.localPosition = new Vector3(0, meshRenderer.bounds.extents.y, 0);
        }

        _damageText._isMonoBehaviourUpdate = true;

        return _damageText;
    }

    public void ShowTextButton()
    {
        ShowText(_debugTextType, false, _debugValue, _debugParam);
    }
}
