/*
 * Shows and hides the player and enemy panels by setting CanvasGroup alpha and raycast blocking,
 * and each opening rebuilds the panel's views. The player panel is filled from the player and
 * support statuses, and the enemy panel from the enemy generator's list. An enemy click writes a
 * 1-based target into _enemyMan._targetNum, which VGQuestBattlePanel watches to place its overlay.
 * CloseAll(true) records which panels were open so that ReloadData can reopen and rebuild them.
 */
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using System.Linq;
using System;


public class VGQuestBattlePanelMan : MonoBehaviour
{
    [Header("各チームのパネルウインドウ")]
    public VGQuestBattlePanel _playerTeamPanel;
    public VGQuestBattlePanel _enemyTeamPanel;
    [Header("敵とプレイヤー達のコントロールクラス")]
    public VGQuestEnemyGenerator _enemyMan;
    public VGQuestPlayers _playerMan;

  
    private CanvasGroup _pPanelCanvas;
    private CanvasGroup _ePanelCanvas;
    private bool _pActive;
    private bool _eActive;
    private bool _currentPActive;
    private bool _currentEActive;

    /// <summary>
    /// Uses only the flags recorded by CloseAll(true). If a panel is still open, closing and
    /// reopening it rebuilds it from current data.
    /// </summary>
    public void ReloadData()
    {
        if (_currentPActive)
        {
            CloseSelf();
            OpenSelf();
        }
        if (_currentEActive)
        {
            CloseEnemy();
            OpenEnemy();
        }
    }

    /// <summary>
    /// プレイヤーのパネルを開く
    /// </summary>
    public void OpenSelf()
    {
        // Opening an open panel closes it, so this works as a toggle.
        if (_pActive)
        {
            CloseSelf();
            return;
        }
        _pPanelCanvas = _playerTeamPanel.GetComponent<CanvasGroup>();
        _pPanelCanvas.alpha = 1.0f;
        _pPanelCanvas.blocksRaycasts = true;
        _playerTeamPanel._parent.GetComponent<CanvasGroup>().blocksRaycasts = true;
        _pActive = true;

        // The count is the number of non-zero BattleGears. Slot 0 is the player and slot i reads
        // support i - 1; for example, gears [5, 0, 7] give 2 entries, the player and support 0.
        int playerNum = Player.Instance.Battle.BattleGears.Where(x => x != 0).ToArray().Length;
        VGQuestPanelData[] datas = new VGQuestPanelData[playerNum];
        for (int i = 0; i < playerNum; i++)
        {
            TGear players = _playerMan.GetPlayersGear(i);
            VGQuestPanelData data = new VGQuestPanelData();
            data.id = players._mGear.assetbundle_id;
            data.attribute = players._mGear.attribute;
            if (i == 0)
            {
                data.hp = _playerMan.GetPlayerStatus().status._hp;
				data.maxHp = _playerMan.GetPlayerStatus().status._maxHp;
            }
            else if (i > 0)
            {
                data.hp = _playerMan.GetSupportStatus(i - 1)._SupStatus._hp;
				data.maxHp = _playerMan.GetSupportStatus(i - 1)._SupStatus._maxHp;
			}
            datas[i] = data;
        }


        _playerTeamPanel.SetInfos(datas);
        //プレイヤー側の表示アイコンを押したときに気にすることがなくなった
        _playerTeamPanel.OnClickNode.Subscribe(x =>
        {

        }).AddTo(this);
    }

    public void CloseSelf()
    {
        if (!_pActive) return;
        // _pPanelCanvas was set by OpenSelf; the _pActive guard makes sure it exists here.
        _pPanelCanvas.alpha = 0.0f;
        _pPanelCanvas.blocksRaycasts = false;
        _playerTeamPanel._parent.GetComponent<CanvasGroup>().blocksRaycasts = false;
        _pActive = false;
    }

    public void OpenEnemy()
    {
        if (_eActive)
        {
            CloseEnemy();
            return;
        }
        _ePanelCanvas = _enemyTeamPanel.GetComponent<CanvasGroup>();
        _ePanelCanvas.alpha = 1.0f;
        _ePanelCanvas.blocksRaycasts = true;
        _eActive = true;

        int enemyLength = _enemyMan.GetEnemyInfoLength();
        VGQuestPanelData[] datas = new VGQuestPanelData[enemyLength];
        // The list is indexed up to GetEnemyInfoLength, so it must hold at least that many
        // entries.
        List<VGQuestEnemyBase> enemys = _enemyMan.GetEnemyInfoToList();
        for (int i = 0; i < enemyLength; i++)
        {
            VGQuestEnemyBase enemy = enemys[i];
            // A null enemy leaves a null slot in datas, which is dropped before SetInfos.
            if (enemy == null) continue;
            VGQuestPanelData data = new VGQuestPanelData();
            data.id = enemy._status.id;
			data.assetbundle_id = enemy._status.assetBundle;
			data.attribute = enemy._status.attribute;
            data.hp = enemy._status.hp;
			data.maxHp = enemy._status.maxHp;
			datas[i] = data;
        }

        _enemyTeamPanel.SetInfos(datas.Where(d => d != null).ToArray());
        _enemyTeamPanel.OnClickNode.Subscribe(x =>
        {
            // The click index is 0-based and _targetNum is 1-based, so clicking the first view
            // selects target 1.
            _enemyMan._targetNum.Value = x + 1;
        }).AddTo(this);
    }

    /// <summary>
    /// Appends one enemy view without rebuilding the panel, then puts the overlay back on the
    /// current target.
    /// </summary>
    public void AddEnemyInfo(VGQuestEnemyBase data)
    {
        VGQuestPanelData _data = new VGQuestPanelData();
        _data.id = data._status.id;
		_data.assetbundle_id = data._status.assetBundle;
		_data.attribute = data._status.attribute;
        _data.hp = data._status.hp;
		_data.maxHp = data._status.maxHp;
		_enemyTeamPanel.SetInfo(_data);
        _enemyTeamPanel.LayoutAuto();

        // The target index is taken now and read at the end of the frame; the bounds check drops
        // indexes for a target of -1 or past the last view.
        int index = _enemyMan._targetNum.Value - 1;
        this.WaitForEndOfFrame(()=>
        {
            if (index < 0 || index >= _enemyTeamPanel._viewrs.Count) return;
            _enemyTeamPanel._imgTarget.GetComponent<RectTransform>().position = _enemyTeamPanel._viewrs[index].GetComponent<RectTransform>().position;
        });
    }

    public void CloseEnemy()
    {
        if (!_eActive) return;
       _ePanelCanvas.alpha = 0.0f;
       _ePanelCanvas.blocksRaycasts = false;
        _eActive = false;
    }

    /// <summary>
    /// プレイヤー、敵両方のパネルを閉じる
    /// </summary>
    /// <param name="aActiveCheck">true の場合はパネルが現在表示中かどうかを保持する</param>
    public void CloseAll(bool aActiveCheck = false)
    {
        // Without aActiveCheck the recorded flags keep their earlier values.
        if (aActiveCheck) {
            _currentPActive = _pActive;
            _currentEActive = _eActive;
        }
        CloseSelf();
        CloseEnemy();
    }
}
