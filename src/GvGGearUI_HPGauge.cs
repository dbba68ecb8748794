/*
 * Drives one gear's HP display. Initialize stores the maximum, primes the gauge animation, sets
 * the name text and its width, shows the own-gear arrow only for the player's own gear, and picks
 * the HP sprite by team. SetGauge and ResetGauge then pass values to the gauge animation with a
 * 0.5 s fill. Cheer icons are clones of a hidden template kept in a list so they can all be
 * removed, and Initialize clears them.
 */
using System;
using UnityEngine;
using System.Collections.Generic;



/// <summary>
/// Play画面HP表示用UI
/// </summary>
public class GvGGearUI_HPGauge : GvGGearUIBase
{
    [SerializeField]
    private TextMesh _userNameText;
    [SerializeField]
    public GvGGearHpGauge _gaugeAnim;
    [SerializeField]
    private SpriteRenderer _mainHpGaugeImage;
    [SerializeField]
    private Sprite _selfTeamHpSprite;
    [SerializeField]
    private Sprite _enemyTeamHpSprite;

    [SerializeField]
    private GameObject _cheerIconPrefab;
    [SerializeField]
    private GameObject _targetMark;
    [SerializeField]
    private GameObject _selfGearArrow;

    /// <summary>
    /// HPゲージ動作確認ボタン
    /// </summary>
    [HeaderAttribute("HPゲージ動作確認用")]
    [SerializeField, Range(0f, 1f)]
    private float _hpIncreaseAmount;

    [SerializeField, Range(0f, 1f)]
    private float _hpDecreaseAmount;

    /// <summary>
    /// Stays -1 until Initialize runs, and SetGauge passes it on unchanged.
    /// </summary>
    private int _maxHp = -1;

    protected override void Awake()
    {
        _uiType = GvGGearUIType.HPGauge;
        // The template stays hidden; only the clones made by AddCheerIcon are shown.
        _cheerIconPrefab.SetActive(false);
        if (_targetMark)
        {
            _targetMark.SetActive(false);
        }
    }

    /// <summary>
    /// 初回起動時に必要な情報を登録する
    /// </summary>
    public void Initialize(string userName, int currentHp, int maxHp, bool isSelfGear, GvGGearTeam.TeamType teamType)
    {
        _maxHp = maxHp;

		if (_gaugeAnim) 
		{
			_gaugeAnim.Initialize (currentHp, maxHp, false);
		}

        _userNameText.text = userName;
        SetBackImg(userName);

        if (_selfGearArrow)
        {
            if (isSelfGear)
            {
                _selfGearArrow.SetActive(true);
            }
            else
            {
                _selfGearArrow.SetActive(false);
            }
        }

        // Any team other than Self gets the enemy sprite.
        if (teamType == GvGGearTeam.TeamType.Self)
        {
            _mainHpGaugeImage.sprite = _selfTeamHpSprite;
        }
        else
        {
            _mainHpGaugeImage.sprite = _enemyTeamHpSprite;
        }

        // Clearing here drops icons left from an earlier Initialize on the same object.
        DestroyAllCheerIcon();
    }

    public void SetBackImg(string given)
    {
        var rect = _userNameText.GetComponent<RectTransform>().rect;
        // Width grows by 2 per character plus 4, so a 5-character name gives 14. The rect is a
        // copy, so only the value passed to SetSizeWithCurrentAnchors takes effect.
        rect.width = given.Length * 2 + 4;
        _userNameText.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, rect.width);
    }

    public void SetGauge(int currentHP)
    {
        if (_gaugeAnim)
        {
			_gaugeAnim.Fill(currentHP, _maxHp,0.5f);
        }
    }

    public void ResetGauge()
    {
        if (_gaugeAnim)
        {
			// A 1-of-1 fill shows the gauge full regardless of _maxHp.
			_gaugeAnim.Fill(1, 1,0.5f);
        }
    }

    public void IncreaseGauge(float value)
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
    }

    public void DecreaseGauge(float value)
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
    }

    private List<GameObject> _generatedCheerIconList = new List<GameObject>();

    public void AddCheerIcon()
    {
        var prefab = Instantiate(_cheerIconPrefab);
        // Clones sit beside the template under its parent, with the local transform reset.
        prefab.transform.SetParent(_cheerIconPrefab.transform.parent);
        prefab.transform.ResetLocalTransform();
        prefab.SetActive(true);
        _generatedCheerIconList.Add(prefab);
    }

    public void DestroyAllCheerIcon()
    {
        foreach (var prefab in _generatedCheerIconList)
        {
            // Icons already destroyed elsewhere are skipped by Unity's null check.
            if (prefab)
            {
                Destroy(prefab);
            }
        }
        _generatedCheerIconList.Clear();
    }

    public void ShowTargetMark()
    {
        _targetMark.SetActive(true);
    }

    public void HideTargetmark()
    {
        _targetMark.SetActive(false);
    }

    #region デバッグ用 ボタンで値を変更する
    [Button("IncreaseButton")]
    public int increaseButton;
    public void IncreaseButton()
    {
        IncreaseGauge(_hpIncreaseAmount);
    }

    [Button("DecreaseButton")]
    public int decreaseButton;
    public void DecreaseButton()
    {
        DecreaseGauge(_hpDecreaseAmount);
    }

    [Button("AddCheerIconTestButton")]
    public int addCheerIconTestButton;
    public void AddCheerIconTestButton()
    {
        AddCheerIcon();
    }
    #endregion
}
