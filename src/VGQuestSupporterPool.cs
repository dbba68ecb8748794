using UnityEngine;
using UniRx.Toolkit;

/// <summary>
/// クエスト用プレイヤー初期生成
/// </summary>
public class VGQuestSupporterPool : ObjectPool<VGQuestSupporterGear> {
	/// <summary>
	/// 挿入するプレイヤーギア
	/// </summary>
	private readonly VGQuestSupporterGear _Sprefab;
	/// <summary>
	/// 位置座標の親
	/// </summary>
	private readonly Transform _Sparent;
	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="Sprefab"></param>
	/// <param name="Sparent"></param>
	public VGQuestSupporterPool(VGQuestSupporterGear Sprefab, Transform Sparent) {
		_Sprefab = Sprefab;
		_Sparent = Sparent;
	}

	/// <summary>
	/// プレイヤーギア生成
	/// </summary>
	/// <returns>プレイヤーギア</returns>
	protected override VGQuestSupporterGear CreateInstance() {
		// New supporters are created as children of _Sparent.
		return Object.Instantiate(_Sprefab, _Sparent);
	}

	/// <summary>
	/// banner用
	/// </summary>
	/// <param name="instance">プレイヤーインスタンス</param>
	protected override void OnBeforeRent(VGQuestSupporterGear instance) {
			// Initia runs before the base step activates the object, so IsDead is already false
			// once it becomes visible.
			instance.Initia();
			base.OnBeforeRent(instance);
	}
	/// <summary>
	/// banner用
	/// </summary>
	/// <param name="instance">プレイヤーインスタンス</param>
	protected override void OnBeforeReturn(VGQuestSupporterGear instance) {
		// The base step deactivates the supporter first, then Finitialize runs on the hidden
		// object.
		base.OnBeforeReturn(instance);
		instance.Finitialize();
	}
}
