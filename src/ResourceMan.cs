using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Gets sprites, icons, character models and sounds by the game's asset names from Resources.
/// </summary>
public class ResourceMan : SingletonBehaviour<ResourceMan>
{
    private readonly Dictionary<string, AudioClip> _ResidentBgm = new Dictionary<string, AudioClip>();

    /// <summary>
    /// The character models handed out, by model name; each removes itself when destroyed
    /// (RemoveSpineOnDestroy).
    /// </summary>
    public Dictionary<string, List<GameObject>> _SpineDic = new Dictionary<string, List<GameObject>>();

    /// <summary>
    /// The other models handed out, by key; each removes itself when destroyed (RemoveModelOnDestroy).
    /// </summary>
    public Dictionary<string, List<GameObject>> _ModelDic = new Dictionary<string, List<GameObject>>();

    public Sprite GetBgSprite(int aId)
    {
        return Resources.Load<Sprite>("Sprite/Bg/bg_" + aId);
    }

    public GameObject GetEffect(Def.Enum.ETCEffectType aType)
    {
        return Resources.Load<GameObject>("Effect/" + aType);
    }

    /// <summary>
    /// A copy of the quest map with that id, made under nothing.
    /// </summary>
    public GameObject GetQuestMap(int aId)
    {
        return Instantiate(Resources.Load<GameObject>("QuestMap/QuestMap_" + aId));
    }

    public Sprite GetCoinSprite()
    {
        return Resources.Load<Sprite>("Sprite/Icon/icon_coin");
    }

    public Sprite GetStoneSprite(int aType)
    {
        return Resources.Load<Sprite>("Sprite/Icon/icon_stone_" + aType);
    }

    /// <summary>
    /// Points a loaded effect's renderers at this build's shaders again; nothing is drawn here,
    /// so there is nothing to point.
    /// </summary>
    public void ReloadShader(GameObject aObject)
    {
    }

    public Sprite GetStoneSprite()
    {
        return Resources.Load<Sprite>("Sprite/Icon/icon_stone");
    }

    /// <summary>
    /// The banner image of that id, handed to aOnDone unless gameObject (the image it is meant
    /// for) is gone by then; aOnError when there is none.
    /// </summary>
    public void GetBannerSpriteAsync(int aId, Action<Sprite> aOnDone, Component gameObject = null, Action aOnError = null)
    {
        Sprite sprite = Resources.Load<Sprite>("Sprite/Banner/banner_" + aId);
        if (sprite == null)
        {
            if (aOnError != null)
            {
                aOnError();
            }
            return;
        }
        if (!ReferenceEquals(gameObject, null) && gameObject == null)
        {
            return;
        }
        aOnDone(sprite);
    }

    public void GetFacilitySprite(Def.Enum.FacilityType aType, int aLv, Action<Sprite> aOnDone)
    {
        aOnDone(Resources.Load<Sprite>("Sprite/Facility/" + aType + "_" + aLv));
    }

    public void SetCharaIcon(int aCharaId, Image aImage)
    {
        aImage.sprite = Resources.Load<Sprite>("Sprite/CharaIcon/chara_icon_" + aCharaId.ToString("D5"));
    }

    /// <summary>
    /// The icon with three display flags, drawn as the plain icon above whatever they say.
    /// Built callers set aFlag1 (GearStatusView4), aFlag3 (GachaEffectCharacterIcon, LoginBonus,
    /// FrontRankingCellView) or none (ChatCellView); what each flag changes is left to them.
    /// </summary>
    public void SetCharaIcon(int aCharaId, Image aImage, bool aFlag1, bool aFlag2 = false, bool aFlag3 = false)
    {
        SetCharaIcon(aCharaId, aImage);
    }

    /// <summary>
    /// A new instance of the character's Spine model under the named sorting layer; aOnLoaded
    /// gets it too.
    /// </summary>
    public GameObject GetCharaSpine(int aCharaId, int aScaleType, int aOrder, string aLayer, Action<GameObject> aOnLoaded)
    {
        string key = "chara_" + aCharaId.ToString("D5");
        GameObject go = Instantiate(Resources.Load<GameObject>("Chara/" + key));
        go.AddComponent<RemoveSpineOnDestroy>()._Key = key;
        if (!_SpineDic.ContainsKey(key))
        {
            _SpineDic[key] = new List<GameObject>();
        }
        _SpineDic[key].Add(go);
        foreach (Renderer r in go.GetComponentsInChildren<Renderer>(true))
        {
            r.sortingLayerName = aLayer;
            r.sortingOrder = aOrder;
        }
        if (aOnLoaded != null)
        {
            aOnLoaded(go);
        }
        return go;
    }

    /// <summary>
    /// Moves a character model so that its face is at its origin.
    /// </summary>
    public void SpineCharaFaceCentering(GameObject aSpine)
    {
        Transform face = aSpine.transform.Find("face");
        if (face != null)
        {
            aSpine.transform.localPosition -= face.localPosition;
        }
    }

    /// <summary>
    /// Skill-name voices have no variant in their name.
    /// </summary>
    public AudioClip GetCharaVoice(int aCharaId, Def.Enum.VoiceType aVoiceType, int aVariant)
    {
        string name = "voice_" + aCharaId.ToString("D5") + "_" + aVoiceType;
        if (aVoiceType != Def.Enum.VoiceType.skillname && aVoiceType != Def.Enum.VoiceType.ultimateskillname)
        {
            name += "_" + aVariant;
        }
        return Resources.Load<AudioClip>("Sound/Voice/" + name);
    }

    public AudioClip GetSe(string aSeName)
    {
        return Resources.Load<AudioClip>("Sound/Se/" + aSeName);
    }

    /// <summary>
    /// With aResident the clip is kept for the next call.
    /// </summary>
    public AudioClip GetBgm(string aBgmName, bool aResident)
    {
        AudioClip clip;
        if (_ResidentBgm.TryGetValue(aBgmName, out clip) && clip)
        {
            return clip;
        }
        clip = Resources.Load<AudioClip>("Sound/Bgm/" + aBgmName);
        if (aResident)
        {
            _ResidentBgm[aBgmName] = clip;
        }
        return clip;
    }

    public void SetGearIcon(DB.Master.m_gear aGear, Image aImage)
    {
        aImage.sprite = Resources.Load<Sprite>("Sprite/GearIcon/gear_icon_" + aGear.assetbundle_id);
    }

    public void SetGearPartsIcon(DB.Master.m_gear_parts aParts, Image aImage)
    {
        aImage.sprite = Resources.Load<Sprite>("Sprite/PartsIcon/parts_icon_" + aParts.id);
    }

    public void SetGearPartsIconSpriteRenderer(DB.Master.m_gear_parts aParts, SpriteRenderer aRenderer)
    {
        aRenderer.sprite = Resources.Load<Sprite>("Sprite/PartsIcon/parts_icon_" + aParts.id);
    }

    /// <summary>
    /// The icon of a gear's part of that type and variation.
    /// </summary>
    public void SetGearPartsIcon(DB.Master.m_gear aGear, int aPartsType, int aVariation, Image aImage)
    {
        aImage.sprite = Resources.Load<Sprite>("Sprite/PartsIcon/parts_icon_" + aGear.assetbundle_id + "_" + aPartsType + "_" + aVariation);
    }

    /// <summary>
    /// The icon of a battle type in an element's colour.
    /// </summary>
    public Sprite GetAttributeStyleIconSprite(int aStyle, int aAttribute)
    {
        return Resources.Load<Sprite>("Sprite/AttributeStyle/style_" + aStyle + "_" + aAttribute);
    }

    public Sprite GetAttributeStyleIconSprite(Def.Enum.StyleType aStyle, Def.Enum.Attribute aAttribute)
    {
        return GetAttributeStyleIconSprite((int)aStyle, (int)aAttribute);
    }

    public Sprite GetPartsTypeSprite(Def.Enum.PartsType aType)
    {
        return Resources.Load<Sprite>("Sprite/PartsType/parts_type_" + (int)aType);
    }

    /// <summary>
    /// A goods icon by the name the master gives (m_shop_item.icon_url).
    /// </summary>
    public Sprite GetIconSprite(string aName)
    {
        return Resources.Load<Sprite>("Sprite/Icon/" + aName);
    }

    public Sprite GetBossBannerSprite(DB.Master.m_quest_boss aBoss)
    {
        return Resources.Load<Sprite>("Sprite/BossBanner/boss_banner_" + aBoss.id);
    }

    public Sprite GetItemSprite(int aItemId)
    {
        return Resources.Load<Sprite>("Sprite/Item/item_" + aItemId);
    }

    public Sprite GetMaerialCategorySprite(int aCategory)
    {
        return Resources.Load<Sprite>("Sprite/Material/material_category_" + aCategory);
    }

    public void SetSmallCharaIcon(int aCharaId, Image aImage)
    {
        aImage.sprite = Resources.Load<Sprite>("Sprite/CharaIconSmall/chara_icon_s_" + aCharaId.ToString("D5"));
    }

    public Sprite GetMaerialRaritySprite(int aRarity)
    {
        return Resources.Load<Sprite>("Sprite/Material/material_rarity_" + aRarity);
    }

    /// <summary>
    /// A new instance of the gear model aAssetBundleId (the attribute picks no other model here),
    /// handed to aOnLoaded once made.
    /// </summary>
    public GameObject GetGearModel(int aAssetBundleId, int aAttribute, Action<GameObject> aOnLoaded)
    {
        GameObject go = Instantiate(Resources.Load<GameObject>("GearModel/gear_" + aAssetBundleId));
        if (aOnLoaded != null)
        {
            aOnLoaded(go);
        }
        return go;
    }

    /// <summary>
    /// An area battle result animation prefab (UnionMap/ under Resources).
    /// </summary>
    public void GetUnionMapPrefab(string aName, Action<GameObject> aOnLoaded)
    {
        aOnLoaded(Resources.Load<GameObject>("UnionMap/" + aName));
    }

    /// <summary>
    /// The icon of the gear whose model is aAssetBundleId; the attribute picks no other sprite here.
    /// </summary>
    public void SetGearIcon(int aAssetBundleId, int aAttribute, Image aImage)
    {
        aImage.sprite = Resources.Load<Sprite>("Sprite/GearIcon/gear_icon_" + aAssetBundleId);
    }

    /// <summary>
    /// A new instance of the battle effect aId, or null when there is none; aActive leaves it as loaded.
    /// </summary>
    public void SetGearIcon(int aAssetBundleId, Def.Enum.Attribute aAttribute, Image aImage)
    {
        SetGearIcon(aAssetBundleId, (int)aAttribute, aImage);
    }

    public GameObject GetEffect(int aId, bool aActive)
    {
        GameObject prefab = Resources.Load<GameObject>("Effect/effect_" + aId);
        if (prefab == null)
        {
            return null;
        }
        GameObject go = Instantiate(prefab);
        go.SetActive(aActive);
        return go;
    }

    /// <summary>
    /// A prefab of the quest battle, by name.
    /// </summary>
    public GameObject GetVGQuestPrefab(string aName)
    {
        return Resources.Load<GameObject>("VGQuest/" + aName);
    }

    public Material GetSkyMaterial(int aId)
    {
        return Resources.Load<Material>("Material/Sky/sky_" + aId);
    }

    /// <summary>
    /// The ground material of a battle background.
    /// </summary>
    public Material GetGroundMaterial(int aId)
    {
        return Resources.Load<Material>("Material/Ground/ground_" + aId);
    }

    /// <summary>
    /// A new instance of an effect of the kind aType; aActive leaves it as loaded.
    /// </summary>
    public GameObject GetEffect(Def.Enum.ETCEffectType aType, bool aActive)
    {
        GameObject go = Instantiate(GetEffect(aType));
        go.SetActive(aActive);
        return go;
    }

    /// <summary>
    /// A new instance of a gear model for the GvG field (its variation parts pick no other model
    /// here), returned at once and handed to aOnLoaded on the next frame, as a load from its bundle
    /// would; aOnError is not called (a blank model is always made).
    /// </summary>
    public GameObject GetGearModelGVG(int aAssetBundleId, int aAttribute, int[] aVariationParts, Action<GameObject> aOnLoaded, Action aOnError)
    {
        GameObject go = GetGearModel(aAssetBundleId, aAttribute, null);
        if (aOnLoaded != null)
        {
            StartCoroutine(NextFrame(() => aOnLoaded(go)));
        }
        return go;
    }

    System.Collections.IEnumerator NextFrame(Action aAction)
    {
        yield return null;
        aAction();
    }

    /// <summary>
    /// A banner image by its id, handed to aOnLoaded; aImage is the image it is for.
    /// </summary>
    public void GetBannerSpriteAsync(int aBannerId, Action<Sprite> aOnLoaded, Image aImage)
    {
        aOnLoaded(Resources.Load<Sprite>("Sprite/Banner/banner_" + aBannerId));
    }

    /// <summary>
    /// The loading gear shown in an image until its picture arrives.
    /// </summary>
    public void SetLoadingGear(Image aImage)
    {
        aImage.sprite = Resources.Load<Sprite>("Sprite/Common/loading_gear");
    }

    /// <summary>
    /// A prefab under Resources.
    /// </summary>
    public void GetPrefab(string aPath, Action<GameObject> aOnLoaded)
    {
        aOnLoaded(Resources.Load<GameObject>(aPath));
    }

    /// <summary>
    /// A new copy of the gear's model (its parts in those variations) on that layer (Default if none); aOnLoaded gets
    /// it once it is built.
    /// </summary>
    public GameObject GetGearModel(TGear aGear, int[] aPartsVariationArr, string aLayer = "Default", Action<GameObject> aOnLoaded = null)
    {
        GameObject go = Instantiate(Resources.Load<GameObject>("Gear/gear_" + aGear._mGear.assetbundle_id + "_" + string.Join("_", aPartsVariationArr)));
        go.SetLayerRecursively(LayerMask.NameToLayer(aLayer), true);
        if (aOnLoaded != null)
        {
            aOnLoaded(go);
        }
        return go;
    }

    /// <summary>
    /// The gear's model as GetGearModel gives it, its parts kept as separate objects (the models
    /// here are never merged into one mesh, so it is the same model).
    /// </summary>
    public GameObject GetGearModelNoCombine(TGear aGear, int[] aPartsVariationArr, string aLayer, Action<GameObject> aOnLoaded)
    {
        return GetGearModel(aGear, aPartsVariationArr, aLayer, aOnLoaded);
    }
}
