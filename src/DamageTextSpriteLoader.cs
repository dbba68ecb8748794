using UnityEngine;

/// <summary>
/// The sprites of the damage texts over gears (GvGGearUI_DamageText): digits, signs, Miss, Weak and
/// the stat names, per text type, loaded from Resources once the loader is in the scene.
/// </summary>
public class DamageTextSpriteLoader : MonoBehaviour
{
    public static DamageTextSpriteLoader Instance;

    void Awake()
    {
        Instance = this;
    }

    void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    static Sprite Load(string aName)
    {
        return Resources.Load<Sprite>("Sprite/DamageText/" + aName);
    }

    public Sprite[] GetNumberSprites(GvGGearUI_DamageText.TextType aType)
    {
        var sprites = new Sprite[10];
        for (int i = 0; i < sprites.Length; i++)
        {
            sprites[i] = Load(aType + "_" + i);
        }
        return sprites;
    }

    public Sprite GetMissSprite()
    {
        return Load("miss");
    }

    public Sprite GetWeakSprite()
    {
        return Load("weak");
    }

    public Sprite GetPlusSprite(GvGGearUI_DamageText.TextType aType)
    {
        return Load(aType + "_plus");
    }

    public Sprite GetMinusSprite(GvGGearUI_DamageText.TextType aType)
    {
        return Load(aType + "_minus");
    }

    public Sprite GetParamTextSprite(Def.Enum.ParamType aParam, GvGGearUI_DamageText.TextType aType)
    {
        return Load(aType + "_" + aParam);
    }
}
