/*
 * Concrete widgets that display gear-part master records (m_gear_parts) and owned-part records
 * (TParts). Each subclass overrides UpdateUI to fill its Text or Image from _data, and some
 * override Check to toggle their GameObject. A widget gets data by direct assignment or from the
 * UISysRoot it found above it in Awake. Clickable widgets set _OnClick inside UpdateUI, and the
 * base button handler reads it at click time. IParamParts lets an owner choose which stat a widget
 * shows.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Def;
using UnityEngine.Events;
using DB;
using DB.Master;
using Enum = Def.Enum;

/// <summary>
/// A parts widget that shows one stat, chosen by its owner.
/// </summary>
public interface IParamParts
{
	/// <summary>
	/// Implementations only store the type; the stat on screen changes on the next UpdateUI.
	/// </summary>
	void SetParamType(Enum.ParamType aParamType);
}

//　パーツインスペクター　パーツ情報コンポーネント
public abstract class UISysMPartsBase : UISysBase<m_gear_parts>
{

}

public abstract class UISysMPartsBaseSetActive : UISysBaseSetActive<m_gear_parts>
{

}

/// <summary>
/// UISysMPartsを管理するUISysRoot
/// </summary>
public class UISysMPartsRoot : UISysRoot<m_gear_parts>
{
}

/// <summary>
/// TPartsを扱うUISysBase
/// </summary>
public abstract class UISysTPartsBase : UISysBase<TParts>
{

}

/// <summary>
/// UISysTPartsBaseのSetActive処理
/// </summary>
public abstract class UISysTPartsBaseSetActive : UISysBaseSetActive<TParts>
{

}

/// <summary>
/// UISysTPartsをTypeで管理するUISysTRoot
/// </summary>
[RequireComponent(typeof(UISysMPartsRoot))]
public class UISysTPartsRoot : UISysTRoot<TParts, UISysRoot<m_gear_parts>, m_gear_parts>
{
    /// <summary>
    /// Maps each owned part to the master record it carries. [RequireComponent] makes Unity keep a
    /// UISysMPartsRoot on the same object.
    /// </summary>
    protected override m_gear_parts GetData(TParts aVal)
    {
        return aVal._mParts;
    }
}

/// <summary>
/// 組立費用
/// </summary>
public class UISysMPartsAssemblyPrice : UISysMPartsBase
{
    /// <summary>
    /// One builder per widget, emptied with Length = 0 before each use, so refreshes reuse its
    /// buffer.
    /// </summary>
    private StringBuilder _Sb = new StringBuilder();

    /// <summary>
    /// Discounts the master price by (10000 - factor) / 10000 and rounds halves away from zero.
    /// Price 1000 with factor 500 gives 950; price 3 with factor 5000 gives 1.5, shown as 2. The
    /// text turns red when the player's coins are below the rounded price, and equal coins show it
    /// normally.
    /// </summary>
    public override void UpdateUI()
    {
        // 元の金銭（組み上げ時）
        int price = _data.composition_price;

        // 割引率を掛けて四捨五入
        double num = System.Math.Round(price * ((10000 - Player.Instance._gearCapcityFactory) / 10000f), MidpointRounding.AwayFromZero);

        Debug.LogError("元の金額：" + _data.composition_price);
        Debug.LogError("値引き後の金額" + num);

        if (Player.Instance.Coin.Value >= num)
        {
            _Sb.Length = 0;

            // 四捨五入した結果を表示
            _text.text = _Sb.Append(num).Append(" G").ToString();
        }
        else
        {
            //現在の所持金より大きい場合文字を赤色表示
            _Sb.Length = 0;
            _text.text = _Sb.Append("<color=red>").Append(num).Append(" G</color>").ToString();
        }
    }
}

/// <summary>
/// パーツの特性画像
/// </summary>
public class UISysMPartsAttributeStyleImage : UISysMPartsBase
{
    /// <summary>
    /// Both enums come from the part's master gear record, and ResourceMan picks the icon for that
    /// pair.
    /// </summary>
    public override void UpdateUI()
    {
        // パーツの特性
        Enum.Attribute attribute = (Enum.Attribute)_data._mGear.attribute;

        // 戦術体系
        Enum.StyleType battleStyle = (Enum.StyleType)_data._mGear.battle_style;

        // 属性、戦術体系の指定エレメント画像
        _image.sprite = ResourceMan.i.GetAttributeStyleIconSprite(battleStyle, attribute);
    }
}

/// <summary>
/// パーツボタン
/// </summary>
public class UISysMPartsButton : UISysMPartsBase
{
    /// <summary>
    /// Only stores the click action, which the base button handler calls, so a click before the
    /// first UpdateUI does nothing. The popup reads _data at click time, not when the action was
    /// set.
    /// </summary>
    public override void UpdateUI()
    {
        _OnClick = go =>
        {
            PopUpMan.i.ShowPartsFactory(_data);
        };
    }
}

/// <summary>
/// 設計図から作れるかどうかの判定
/// </summary>
public class UISysMPartsCanCreateFromMaterial : UISysMPartsBase
{
    // 一時保存用。インスペクターにプロパティとして表示させたくない
    bool chk;

    /// <summary>
    /// Hides the widget when the part cannot be made from materials. The widget's own Image shows
    /// the partial state: bright when some material or the blueprint is held, gray otherwise. The
    /// first child's Image marks holding every material, and the two images swap only in that case.
    /// </summary>
    public override void UpdateUI()
    {
        chk = _data._canCreateFromMaterialIncludeCustomParts;

        gameObject.SetActive(chk);

        // 素材の一部か設計図を持っている場合は明るく表示
        if (_data._haveSomeMaterialForPartsCreationIncludingCustomParts || _data._mGear._haveBlueprint)
        {
            _image.color = Define.COLOR_WHITE;
        }
        else
        {
            // このパーツを作る素材も設計図も持っていない場合
            _image.color = Define.COLOR_GRAY;
        }

        // 画像の表示を初期化する
        GetComponent<Image>().enabled = true;
        // Requires a first child with an Image. Both images are reset to the partial state on
        // every refresh, before the full-set check below may swap them.
        transform.GetChild(0).GetComponent<Image>().enabled = false;
        if (!chk)
        {
            return;
        }

        // 素材をすべて持っているかどうかを判定する
        chk = _data._haveAllRequiredMaterialForPartsCreationIncludingCustomParts;

        // すべて持っている場合
        if (chk)
        {
            GetComponent<Image>().enabled = false;
            transform.GetChild(0).GetComponent<Image>().enabled = true;
        }
    }
}

/// <summary>
/// パーツから作れるかどうかの判定
/// </summary>
public class UISysMPartsCanCreateFromParts : UISysMPartsBase
{
    // 一時保存用。インスペクターにプロパティとして表示させたくない
    bool chk;

    /// <summary>
    /// Same two-image scheme as the material check, applied to merging parts. The widget is hidden
    /// when a merge is impossible and gray when no usable parts are held. The child image shows
    /// only when every required part is held.
    /// </summary>
    public override void UpdateUI()
    {
        chk = _data._canCreateFromPartsIncludingCustomParts;
        gameObject.SetActive(chk);

        if (_data._haveSomePartsForPartsMergeIncludingCustomParts)
        {
            _image.color = Color.white;
        }
        else
        {
            _image.color = Color.gray;
        }

        // 画像の表示を初期化する
        GetComponent<Image>().enabled = true;
        transform.GetChild(0).GetComponent<Image>().enabled = false;
        if (!chk)
        {
            return;
        }


        // 素材をすべて持っているかどうかを判定する
        chk = _data._haveAllRequiredPartsForPartsMergeIncludingCustomParts;

        if (chk)
        {
            GetComponent<Image>().enabled = false;
            transform.GetChild(0).GetComponent<Image>().enabled = true;
        }
    }
}

/// <summary>
/// カスタムパーツノーマルアイコン
/// </summary>
public class UISysMPartsCustomPartsVer : UISysMPartsBase
{
    /// <summary>
    /// Template row cloned once per variation. It is hidden after base.Awake, and each clone is
    /// activated explicitly.
    /// </summary>
    [SerializeField]
    private GameObject _GoVer;

    List<GameObject> _InstList = new List<GameObject>();

    StringBuilder _Sb = new StringBuilder();

    protected override void Awake()
    {
        base.Awake();
        _GoVer.SetActive(false);
    }

    /// <summary>
    /// Rebuilds the row list. It destroys the previous clones, then clones the template for at most
    /// the first three variations and labels them by index 0, 1 and 2. The entry equal to _data is
    /// painted white and the rest gray. An empty variation list leaves no rows.
    /// </summary>
    public override void UpdateUI()
    {
        for (int i = 0; i < _InstList.Count; i++)
        {
            // DestroyImmediate removes the old rows in the same frame, so they are gone before the
            // new clones join the same parent.
            DestroyImmediate(_InstList[i]);
        }

        _InstList.Clear();

        for (int i = 0; i < _data._variationPartsList.Count; i++)
        {
	        Debug.Log( _data._variationPartsList.Count );
	        if (i >= 3) continue;

            GameObject inst = Instantiate(_GoVer, _GoVer.transform.parent);

            inst.SetActive(true);

            _InstList.Add(inst);

            _Sb.Length = 0;

            // バリエーション名の表示
            if (i == 0)
            {
                inst.GetComponentInChildren<Text>().text = _Sb.Append("ノーマル").ToString();
            }
            else if (i == 1)
            {
                inst.GetComponentInChildren<Text>().text = _Sb.Append("カスタム").ToString();
            }
            else if (i == 2)
            {
                inst.GetComponentInChildren<Text>().text = _Sb.Append("グリード").ToString();
            }

            if (_data == _data._variationPartsList[i])
            {
                inst.GetComponentInChildren<Image>().color = Define.COLOR_WHITE;
            }
            else
            {
                // Instが_dataと違うとき
                inst.GetComponentInChildren<Image>().color = Define.COLOR_GRAY;
            }
        }
    }
}

/// <summary>
/// 評価ポイントの表示
/// </summary>
public class UISysMPartsEvaluationPoint : UISysMPartsBase
{
	public bool _ShowLabel = false;
	public bool _ShowMax = false;

	string max = string.Empty;
	string label = string.Empty;
	StringBuilder _Sb = new StringBuilder();

    /// <summary>
    /// Shows the widget only while data exists, then defers to the base check.
    /// </summary>
    public override bool Check()
    {
        gameObject.SetActive(_data != null);
        return base.Check();
    }

    /// <summary>
    /// The text is rewritten at the end, so the object's name decides what stays. A GameObject
    /// named MaxLv shows the master max_lv. Any other shows _evaluationMax - _evaluation - max_lv,
    /// so 150 - 100 - 30 gives Lv.20.
    /// </summary>
    public override void UpdateUI()
	{
		max = string.Empty;
		label = string.Empty;

		if (_ShowLabel)
		{
			label = "SPEC";
		}

		if (_ShowMax)
		{
			_Sb.Length = 0;

			max = _Sb.Append("/").Append(_data._evaluationMax).ToString();
		}

		_Sb.Length = 0;

		_text.text = _Sb.Append(" ").Append(_data._evaluation).Append(max).ToString();

        bool _OwnerOrPartsCount = Player.Instance.HaveParts(_data.gear_id, _data.gear_parts_type);

        if (this.gameObject.name == "MaxLv")
        {
            _text.text = $"MAX Lv.{ _data.max_lv }";
        }
        else
        {
            _text.text = $"Lv.{_data._evaluationMax - _data._evaluation - _data.max_lv}";
        }
    }
}

/// <summary>
/// 所持数
/// </summary>
public class UISysMPartsHaveCount : UISysMPartsBase
{
	[SerializeField] private bool _ShowLabel = false;
	// 所持数
	int have = 0;
	// 所持数にロボットに装着しているパーツも含むか
	[SerializeField] private bool _IncludeCustomParts = true;

	StringBuilder _Sb = new StringBuilder();

	string label = string.Empty;

	/// <summary>
	/// Picks the count either with or without equipped parts. Zero is drawn in red with its own
	/// fixed label, whatever _ShowLabel says. Otherwise the label is optional: 3 with _ShowLabel on
	/// shows the label followed by ×3.
	/// </summary>
	public override void UpdateUI()
	{
		label = string.Empty;

		if (_ShowLabel)
		{
			label = "所持数 : ";
		}

		have = 0;

		if (_IncludeCustomParts)
		{
			have = _data._haveCountIncludeCustomParts;
		}
		else
		{
			have = _data._haveCount;
		}

        if (have == 0)
        {
            _Sb.Length = 0;
            _text.text = _Sb.Append("<color=red>").Append("所持数 :×").Append(have).Append("</color>").ToString();
        }
        else
        {
            _Sb.Length = 0;
            _text.text = _Sb.Append(label).Append("×").Append(have).ToString();
        }
    }
}

/// <summary>
/// パーツの画像を取得する
/// </summary>
public class UISysMPartsImage : UISysMPartsBase
{
    public bool _ShowLoading = true;

    public override void UpdateUI()
    {
        // ジェットエンジンだけ、高速、ブースト等の項目を分けている(改善する場合はここを修正する)

        if (_data.gear_id == 400 || _data.gear_id == 401 || _data.gear_id == 402)
        {
            if (_data.gear_parts_type == 1 && _data.variation == 2)
            {
                _data.variation = 1;
            }
        }

        ResourceMan.i.SetGearPartsIcon(_data, _image);
    }
}

public class UISysMPartsName : UISysMPartsBase
{
	public bool _1Line = true;

	/// <summary>
	/// Chooses between the record's one-line and two-line full name.
	/// </summary>
	public override void UpdateUI()
	{
		if (_1Line)
		{
			_text.text = _data._fullName1Line;
		}
		else
		{
			_text.text = _data._fullName2Line;
		}
	}
}

/// <summary>
/// 基礎パラメータ
/// </summary>
public class UISysMPartsParam : UISysMPartsBase, IParamParts
{
	public Enum.ParamType _ParamType;
	// 値
	int num = 0;
	public bool _ShowLabel = false;
	// UISysMPartsParam のパラメータが0の時非表示にするか
	public bool _DeactivateZero = false;
	// このスクリプトはatachingあるので、Parentを制御
	public bool _DeactivateParent = false;

	StringBuilder _Sb = new StringBuilder();
	string label = string.Empty;

	public void SetParamType(Enum.ParamType aParamType)
	{
		_ParamType = aParamType;
	}

	/// <summary>
	/// The label and the value come from matching stat switches; a type not listed gets no label
	/// and a value of 0. With _DeactivateZero, a zero hides the widget, or its parent when
	/// _DeactivateParent is set. The text is still written while hidden.
	/// </summary>
	public override void UpdateUI()
	{
		label = string.Empty;
		_Sb.Length = 0;

		if (_ShowLabel)
		{
			switch (_ParamType)
			{
				case Enum.ParamType.hp:
					label = "ＨＰ:";
					break;
				case Enum.ParamType.attack:
					label = "攻撃:";
					break;
				case Enum.ParamType.defense:
					label = "防御:";
					break;
				case Enum.ParamType.luck:
					label = "運  :";
					break;
				case Enum.ParamType.mobility:
					label = "機動:";
					break;
				case Enum.ParamType.conversion:
					label = "支援:";
					break;
			}
		}

		num = 0;
		switch (_ParamType)
		{
			case Enum.ParamType.hp:
				num = _data._hp;
				break;
			case Enum.ParamType.attack:
				num = _data._attack;
				break;
			case Enum.ParamType.defense:
				num = _data._defense;
				break;
			case Enum.ParamType.luck:
				num = _data._luck;
				break;
			case Enum.ParamType.mobility:
				num = _data._mobility;
				break;
			case Enum.ParamType.conversion:
				num = _data._conversion;
				break;
		}

		bool t = !(_DeactivateZero && num == 0);

		if (_DeactivateParent)
		{
			// Throws when this object has no parent transform.
			gameObject.transform.parent.gameObject.SetActive(t);
		}
		else
		{
			gameObject.SetActive(t);
		}

		_text.text = _Sb.Append(label).Append(num).ToString();
	}
}

public class UISysMPartsParamSetActive : UISysMPartsBase, IParamParts
{
	public Enum.ParamType _ParamType;

	public void SetParamType(Enum.ParamType aParamType)
	{
		_ParamType = aParamType;
	}

	int val = 0;

	/// <summary>
	/// A value of -1 hides this object and its first child. Any other value, including the 0 that
	/// unlisted types get, shows both.
	/// </summary>
	public override void UpdateUI()
	{

		val = 0;
		switch (_ParamType)
		{
			case Enum.ParamType.hp:
				val = _data._hp;
				break;
			case Enum.ParamType.attack:
				val = _data._attack;
				break;
			case Enum.ParamType.defense:
				val = _data._defense;
				break;
			case Enum.ParamType.luck:
				val = _data._luck;
				break;
			case Enum.ParamType.mobility:
				val = _data._mobility;
				break;
			case Enum.ParamType.conversion:
				val = _data._conversion;
				break;
		}
		bool t = !(val == -1);
		this.gameObject.SetActive(t);
		transform.GetChild(0).gameObject.SetActive(t);
	}
}

/// <summary>
/// パーツENUMの表示
/// </summary>
public class UISysMPartsTypeImage : UISysMPartsBase
{
    [SerializeField]
    // パーツのType
    private Enum.PartsType partsType;
    // UIの制御
    [SerializeField]
    private GearUIManagment gear_ui_managment_;

    /// <summary>
    /// number_ is not read; the popup opens for the current _data.
    /// </summary>
    public void ClickPartsIconSecond(int number_)
    {
        PopUpMan.i.ShowPartsFactory(_data);
    }

    /// <summary>
    /// Variation用UI制御
    /// </summary>
    private UISysMPartsRoot uisys_mparts_root_;
    private int num_;

    // 所持数にロボットに装着しているパーツも含むか
    [SerializeField] private bool _IncludeCustomParts = true;

    /// <summary>
    /// Derives the icon from the record's part type, overwriting the serialized partsType. The icon
    /// is grayed when the part is not owned, counting equipped parts or not according to
    /// _IncludeCustomParts. The click is set to open the factory popup.
    /// </summary>
    public override void UpdateUI()
    {
        partsType = (Enum.PartsType)_data.gear_parts_type;
        _image.sprite = ResourceMan.i.GetPartsTypeSprite(partsType);

        if (_IncludeCustomParts)
        {
            if (_data._haveIncludeCustomParts)
            {
                _image.color = Define.COLOR_WHITE;
            }
            else
            {
                _image.color = Define.COLOR_GRAY;
            }
        }
        else
        {
            if (_data._have)
            {
                _image.color = Define.COLOR_WHITE;
            }
            else
            {
                _image.color = Define.COLOR_GRAY;
            }
        }

        _OnClick = go =>
        {
            PopUpMan.i.ShowPartsFactory(_data);
        };
    }
}

/// <summary>
/// 評価ポイントの表示
/// </summary>
public class UISysTPartsEvaluationPoint : UISysTPartsBase
{
    public bool _ShowLabel = false;
    public bool _ShowMax = false;

    string max = string.Empty;
    string label = string.Empty;
    StringBuilder _Sb = new StringBuilder();

    public override bool Check()
    {
        gameObject.SetActive(_data != null);
        return base.Check();
    }

    /// <summary>
    /// Same name-based rule as the master version, but read from the owned part. MaxLv shows the
    /// master max_lv; other objects show Spec minus the master _evaluation. Spec 120 and
    /// _evaluation 100 give Lv.20, drawn yellow when 20 equals max_lv.
    /// </summary>
    public override void UpdateUI()
    {
        max = string.Empty;
        label = string.Empty;

        if (_ShowLabel)
        {
            label = "SPEC";
        }

        if (_ShowMax)
        {
            _Sb.Length = 0;

            max = _Sb.Append("/").Append(_data.MaxSpec).ToString();
        }

        _Sb.Length = 0;

        _text.text = _Sb.Append(label).Append(" ").Append(_data.Spec).Append(max).ToString();

        if (gameObject.name == "MaxLv")
        {
            _text.text = "MAX Lv." + _data._mParts.max_lv;
        }
        else
        {
            _text.text = "Lv." + (_data.Spec - _data._mParts._evaluation).ToString();

            // レベルがマックスの時は黄色の文字表示に変更
            if (_data.Spec - _data._mParts._evaluation == _data._mParts.max_lv)
            {
                _text.color = new Color(255 / 255f, 255 / 255f, 0 / 255f);
            }
        }
    }
}

/// <summary>
/// 経験値ゲージ
/// </summary>
public class UISysTPartsExpBar : UISysTPartsBase
{
    private Image _ExpImage;

    /// <summary>
    /// Hidden before base.Awake runs; Check shows it once it runs with data.
    /// </summary>
    protected override void Awake()
    {
        // 最初の画面表示は変更するため、画面を表示しない
        gameObject.SetActive(false);

        base.Awake();
    }

    public override bool Check()
    {
        gameObject.SetActive(_data != null);
        return base.Check();
    }

    public override void UpdateUI()
    {
        if (!_ExpImage)
        {
            _ExpImage = transform.GetChild(0).GetComponent<Image>();
        }

        // Exp divided by 1000 sets the fill, so 250 gives 0.25. The Image comes from the first
        // child and is cached after the first lookup.
        _ExpImage.fillAmount = _data.Exp / 1000f;
    }
}

/// <summary>
/// HQボーナス
/// </summary>
public class UISysTPartsHq : UISysTPartsBase
{
    public bool _ShowLabel = false;

    string label = string.Empty;

    StringBuilder _Sb = new StringBuilder();

    /// <summary>
    /// The placeholder is written after base.Awake, so it replaces any text UpdateUI drew there
    /// when the root already held data.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        _text.text = "HQ " + 0;
    }

    public override bool Check()
    {
        // Only the Text component is toggled, so the GameObject stays active.
        _text.enabled = (_data != null);
        return base.Check();
    }

    public override void UpdateUI()
    {
        label = string.Empty;

        if (_ShowLabel)
        {
            label = "HQ";
        }

        _Sb.Length = 0;

        _text.text = _Sb.Append(label).Append(" ").Append(_data.HQ).ToString();
    }
}

/// <summary>
/// 基礎パラメータ
/// </summary>
public class UISysTPartsParam : UISysTPartsBase, IParamParts
{
    public Enum.ParamType _ParamType;
    int val = 0;
    public bool _ShowLabel = false;
    // UISysTPartsParam のパラメータが0の時非表示にするか
    public bool _DeactivateZero = false;
    // このスクリプトはatachingあるので、Parentを制御
    public bool _DeactivateParent = false;

    StringBuilder _Sb = new StringBuilder();
    string label = string.Empty;

    public void SetParamType(Enum.ParamType aParamType)
    {
        _ParamType = aParamType;
    }

    /// <summary>
    /// Like the master Param widget, but reads stats that include the HQ bonus and uses
    /// space-separated labels.
    /// </summary>
    public override void UpdateUI()
    {
        label = string.Empty;

        if (_ShowLabel)
        {
            switch (_ParamType)
            {
                case Enum.ParamType.hp:
                    label = "ＨＰ ";
                    break;
                case Enum.ParamType.attack:
                    label = "攻撃 ";
                    break;
                case Enum.ParamType.defense:
                    label = "防御 ";
                    break;
                case Enum.ParamType.luck:
                    label = "運 ";
                    break;
                case Enum.ParamType.mobility:
                    label = "機動 ";
                    break;
                case Enum.ParamType.conversion:
                    label = "支援 ";
                    break;
            }
        }

        val = 0;
        switch (_ParamType)
        {
            case Enum.ParamType.hp:
                val = _data.HpIncludeHqBonus;
                break;
            case Enum.ParamType.attack:
                val = _data.AttackIncludeHqBonus;
                break;
            case Enum.ParamType.defense:
                val = _data.DefenseIncludeHqBonus;
                break;
            case Enum.ParamType.luck:
                val = _data.LuckIncludeHqBonus;
                break;
            case Enum.ParamType.mobility:
                val = _data.MobilityIncludeHqBonus;
                break;
            case Enum.ParamType.conversion:
                val = _data.ConversionIncludeHqBonus;
                break;
        }

        // Hiding depends only on _DeactivateZero and a zero value. Otherwise the widget or its
        // parent is switched back on.
        bool t = !(_DeactivateZero && val == 0);

        if (_DeactivateParent)
        {
            gameObject.transform.parent.gameObject.SetActive(t);
        }
        else
        {
            gameObject.SetActive(t);
        }

        _Sb.Length = 0;

        _text.text = _Sb.Append(label).Append(val).ToString();
    }
}

/// <summary>
/// ほかのパーツと比べた差分
/// </summary>
public class UISysTPartsParamDiff : UISysTPartsBase
{
    public Enum.ParamType _ParamType;
    int param = 0;
    int diff = 0;
    /// <summary>
    /// Set from code only; Unity does not save it with the scene.
    /// </summary>
    [NonSerialized]
    public TParts _DiffTarget = null;

    StringBuilder _Sb = new StringBuilder();
    string strDiff = string.Empty;

    /// <summary>
    /// Shows how this part's stat, HQ bonus included, differs from the same stat on _DiffTarget. A
    /// positive difference is lime with a plus sign, a negative one is orange with its own minus
    /// sign, and the text is empty when the stats are equal or no target is set. Attack 50 against
    /// 45 gives +5 in lime.
    /// </summary>
    public override void UpdateUI()
    {
        param = 0;

        switch (_ParamType)
        {
            case Enum.ParamType.hp:
                param = _data.HpIncludeHqBonus;
                break;
            case Enum.ParamType.attack:
                param = _data.AttackIncludeHqBonus;
                break;
            case Enum.ParamType.defense:
                param = _data.DefenseIncludeHqBonus;
                break;
            case Enum.ParamType.luck:
                param = _data.LuckIncludeHqBonus;
                break;
            case Enum.ParamType.mobility:
                param = _data.MobilityIncludeHqBonus;
                break;
            case Enum.ParamType.conversion:
                param = _data.ConversionIncludeHqBonus;
                break;
        }

        // diff
        strDiff = string.Empty;
        diff = 0;
        if (_DiffTarget != null)
        {
            switch (_ParamType)
            {
                case Enum.ParamType.hp:
                    diff = param - _DiffTarget.HpIncludeHqBonus;
                    break;
                case Enum.ParamType.attack:
                    diff = param - _DiffTarget.AttackIncludeHqBonus;
                    break;
                case Enum.ParamType.defense:
                    diff = param - _DiffTarget.DefenseIncludeHqBonus;
                    break;
                case Enum.ParamType.luck:
                    diff = param - _DiffTarget.LuckIncludeHqBonus;
                    break;
                case Enum.ParamType.mobility:
                    diff = param - _DiffTarget.MobilityIncludeHqBonus;
                    break;
                case Enum.ParamType.conversion:
                    diff = param - _DiffTarget.ConversionIncludeHqBonus;
                    break;
            }

            if (diff != 0)
            {
                if (diff > 0)
                {
                    _Sb.Length = 0;

                    strDiff = _Sb.Append("<color=lime>+").Append(diff).Append("</color>").ToString();
                }
                else
                {
                    _Sb.Length = 0;

                    strDiff = _Sb.Append("<color=orange>").Append(diff).Append("</color>").ToString();
                }
            }
        }

        _text.text = strDiff;
    }
}

public class UISysTPartsParamSetActive : UISysTPartsBase, IParamParts
{
    public Enum.ParamType _ParamType;

    public void SetParamType(Enum.ParamType aParamType)
    {
        _ParamType = aParamType;
    }

    int val = 0;

    public override void UpdateUI()
    {

        val = 0;
        switch (_ParamType)
        {
            case Enum.ParamType.hp:
                val = _data.HpIncludeHqBonus;
                break;
            case Enum.ParamType.attack:
                val = _data.AttackIncludeHqBonus;
                break;
            case Enum.ParamType.defense:
                val = _data.DefenseIncludeHqBonus;
                break;
            case Enum.ParamType.luck:
                val = _data.LuckIncludeHqBonus;
                break;
            case Enum.ParamType.mobility:
                val = _data.MobilityIncludeHqBonus;
                break;
            case Enum.ParamType.conversion:
                val = _data.ConversionIncludeHqBonus;
                break;
        }
        // -1 hides this object and its first child; any other value shows both.
        bool t = !(val == -1);
        this.gameObject.SetActive(t);
        transform.GetChild(0).gameObject.SetActive(t);
    }
}

/// <summary>
/// 装着中か
/// </summary>
public class UISysTPartsSelected : UISysTPartsBase
{
    /// <summary>
    /// Shows the text while _isSelected is not -1 or IsBazaar is true, and the bazaar wording takes
    /// priority. Null data hides the text.
    /// </summary>
    public override void UpdateUI()
    {
        // ロードや#KEYWD_HANGARのupdatePartsListOfGearIndexが実行された時のエラー回避
        if (_data != null)
        {
            _text.enabled = (_data._isSelected != -1 || _data.IsBazaar);
        }
        else
        {
            _text.enabled = false;
        }

        if (_data != null && _data.IsBazaar)
        {
            _text.text = "出品中";
        }
        else
        {
            _text.text = "選択中";
        }
    }
}

/// <summary>
/// 装着中かどうかをSetActiveで管理する　
/// </summary>
public class UISysTPartsSelectedSetActive : UISysTPartsBaseSetActive
{
    /// <summary>
    /// When reached through CheckAndUpdate, this runs after Check has shown the object, then hides
    /// it again when _isSelected is -1.
    /// </summary>
    public override void UpdateUI()
    {
        // 装着中のパーツのみ表示
        gameObject.SetActive(_data._isSelected != -1);
    }
}

/// <summary>
/// カスタムスロットのパーツを見てるか
/// </summary>
public class UISysTPartsSetActive : UISysTPartsBaseSetActive
{
    /// <summary>
    /// Visibility comes wholly from the base Check and InitMode; nothing is drawn here.
    /// </summary>
    public override void UpdateUI()
    {
    }
}
