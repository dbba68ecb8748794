using UnityEngine;
using UniRx.Toolkit;

/// <summary>
/// クエスト用プレイヤー初期生成
/// </summary>
public class VGQuestPlayerPool : ObjectPool<VGQuestPlayerGear> {
	/// <summary>
	/// 挿入するプレイヤーギア
	/// </summary>
	private readonly VGQuestPlayerGear _Pprefab;
	/// <summary>
	/// 位置座標の親
	/// </summary>
	private readonly Transform _Pparent;
	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="Pprefab"></param>
	/// <param name="Pparent"></param>
	public VGQuestPlayerPool(VGQuestPlayerGear Pprefab, Transform Pparent) {
		_Pprefab = Pprefab;
		_Pparent = Pparent;
	}

	/// <summary>
	/// プレイヤーギア生成
	/// </summary>
	/// <returns>プレイヤーギア</returns>
	protected override VGQuestPlayerGear CreateInstance() {
		// New gears are created as children of the given parent transform, so they take their
		// placement from it.
		return Object.Instantiate(_Pprefab, _Pparent);
	}

	/// <summary>
	/// banner用
	/// </summary>
	/// <param name="instance">プレイヤーインスタンス</param>
	protected override void OnBeforeRent(VGQuestPlayerGear instance) {
		// Initialize runs before the base step, which activates the object in UniRx's pool, so the
		// gear is reset before it becomes visible.
		instance.Initialize();
		base.OnBeforeRent(instance);
	}
	/// <summary>
	/// banner用
	/// </summary>
	/// <param name="instance">プレイヤーインスタンス</param>
	protected override void OnBeforeReturn(VGQuestPlayerGear instance) {
		// The base step deactivates the object first; Finitialize then runs on the hidden gear.
		base.OnBeforeReturn(instance);
		instance.Finitialize();
	}
}
