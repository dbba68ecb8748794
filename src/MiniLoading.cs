/*
 * Shows a small bar for WWWEx._totalProgress while it is below 1. The bar is hidden whenever a
 * LoadingTips instance exists, since that overlay has its own per-file bar. Awake stores this
 * instance in the static i.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MiniLoading : ManagedBehaviour
{
    public static MiniLoading i;
	protected override void Awake()
	{
		base.Awake();
		i = this;
		_ProgressBar.transform.parent.gameObject.SetActive(false);
	}
	public Image _ProgressBar;
	protected override void ManagedUpdate () {
		base.ManagedUpdate();
		if (LoadingTips.i) {
			_ProgressBar.transform.parent.gameObject.SetActive(false);
			return;
		}
		_ProgressBar.transform.parent.gameObject.SetActive(WWWEx._totalProgress != 1);
		if (_ProgressBar.transform.parent.gameObject.activeInHierarchy) {
			_ProgressBar.fillAmount = WWWEx._totalProgress;
		}
	}
	public bool _BlockBtn;
}
