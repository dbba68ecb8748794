/*
 * Drives the field camera rig for a two-team gear battle. It eases the camera root with a
 * 0.3-second DOTween sequence and points the shared look-target marker in GvGFieldManager.Instance
 * at preset transforms or gear models. The CameraWorkType set by the Set and Look methods decides
 * what GvGCameraControllerUpdate does each frame: in the two default modes the look target slides
 * sideways with the camera, and in gear attention the root snaps to the gear's camera position.
 * Start records the presets' first positions as baselines and shrinks the viewports on screens
 * narrower than 9:16.
 */
using UnityEngine;
using DG.Tweening;

public class GvGCameraManager : MonoBehaviour
{
		[SerializeField] public Transform _fieldCameraRoot = null;
		[SerializeField] private Camera _3DCamera = null;
		[SerializeField] private Camera _3DUICamera = null;
		[SerializeField] private Camera _skyBoxCamera = null;
		private Sequence _seq = null;

		public enum CameraWorkType
		{
				None,
				Default_Back,
				Default_Front,
				LookSelfTeam,
				LookEnemyTeam,
				GearAttention,
		}

		public CameraWorkType _currentCameraWorkType = CameraWorkType.None;

		private Vector3 _defaultCameraWorkTargetFirstPos_Front = Vector3.zero;
		private Vector3 _defaultCameraWorkTargetFirstPos_Back = Vector3.zero;
		private Vector3 _defaultCameraWorkCenterFirstPos_Front = Vector3.zero;
		private Vector3 _defaultCameraWorkCenterFirstPos_Back = Vector3.zero;
		private Transform _gearAttentionCameraPos = null;

		/// <summary>
		/// Width over height of a 9:16 screen, 0.5625. Narrower screens get an adjusted viewport.
		/// </summary>
		public const float _aspectThreshold = 9f / 16f;

		[Header("デフォルトカメラワーク")]
		[SerializeField] private Transform _defaultCameraWorkTarget_Front = null;
		[SerializeField] private Transform _defaultCameraWorkTarget_Back = null;
		[SerializeField] private Transform _defaultCameraWorkCenter_Front = null;
		[SerializeField] private Transform _defaultCameraWorkCenter_Back = null;

		public float asdfasdfasfd = 0.1f;

		private void Start()
		{
				// These baselines are captured once. The per-frame update and
				// ResetDefaultCameraWorkdBackPos measure against them, so the four preset
				// transforms must be assigned before Start runs.
				_defaultCameraWorkTargetFirstPos_Front = _defaultCameraWorkTarget_Front.position;
				_defaultCameraWorkTargetFirstPos_Back = _defaultCameraWorkTarget_Back.position;
				_defaultCameraWorkCenterFirstPos_Front = _defaultCameraWorkCenter_Front.position;
				_defaultCameraWorkCenterFirstPos_Back = _defaultCameraWorkCenter_Back.position;

				//カメラのサイズ調整
				Rect rect = _3DCamera.rect;

				float screenHeight = Screen.height;
				float screenWidth = Screen.width;
				float screenAspect = screenWidth / screenHeight;

				//16:9 Aspectを基準に 9:20 Aspectの時カメラが16:9の半分より多くなるのでカメラのサイズを少し調整する
				float threshold = _aspectThreshold;
				// Worked example for 9:20: the aspect is 0.45, so diff is 0.1125 and diff/rate is
				// 0.4. That gives newDefaultSize 1.6, a y shift of 0.0516 and a height of 0.8 ×
				// rect.height. Just below the threshold the size is about 2, so the height stays
				// about rect.height. All three cameras share the rect so their images stay
				// aligned.
				if (screenAspect < threshold)
				{
						const float rate = 0.28125f; //カメラのサイズとカメラの位置を移す割合
						float diff = threshold - screenAspect;//両アスペクト比の差
						float newDefaultSize = 1 + (1 - (diff / rate));//新しいデフォルトのサイズ
						float moveRate = diff / rate;
						Rect newRect = new Rect(rect.x, rect.y + (0.129f * moveRate), rect.width, (rect.height / 2) * newDefaultSize);
						_3DCamera.rect = newRect;
						_3DUICamera.rect = newRect;
						_skyBoxCamera.rect = newRect;
				}

		}

		/// <summary>
		/// カメラワークをデフォルトに戻す
		/// </summary>
		[Button("SetDefaultCameraWorkButton")]
		public int setDefaultCameraWorlkButton;
		public void SetDefaultCameraWorkButton()
		{
				SetDefaultCameraWork_Back();
		}

		/// <summary>
		/// 足元に近い側のデフォルトカメラワークにセット
		/// </summary>
		public void SetDefaultCameraWork_Back()
		{
				//注視を奥に移す
				GvGFieldManager.Instance._cameraLookTarget.SetTargetMarker(_defaultCameraWorkTarget_Front);

				//カメラを手前に移す
				MoveCamera(_defaultCameraWorkCenter_Back.position);

				//カメラワークタイプを変更
				_currentCameraWorkType = CameraWorkType.Default_Back;
		}

		/// <summary>
		/// 動作する側のデフォルトカメラワークにセット
		/// </summary>
		public void SetDefaultCameraWork_Front(GvGGearModelController target)
		{
				//注視と中心のZ以外を足元の手前側にあわせる
				var tmpPos = _defaultCameraWorkTarget_Back.position;
				// Front mode changes the preset transforms in place. The back target takes the
				// front target's x, and the front center takes the gear's x. Nothing here restores
				// them.
				tmpPos.x = _defaultCameraWorkTarget_Front.position.x;
				_defaultCameraWorkTarget_Back.position = tmpPos;

				tmpPos = _defaultCameraWorkCenter_Front.position;
				tmpPos.x = target.transform.position.x;
				_defaultCameraWorkCenter_Front.position = tmpPos;

				//注視を手前に移す
				GvGFieldManager.Instance._cameraLookTarget.SetTargetMarker(_defaultCameraWorkTarget_Back);

				//カメラを奥に移す
				MoveCamera(_defaultCameraWorkCenter_Front.position);

				//カメラワークタイプを変更
				_currentCameraWorkType = CameraWorkType.Default_Front;
		}

		/// <summary>
		/// 移動する歯車にフォーカスするカメラワークにセット
		/// </summary>
		public void SetGearAttentionCameraWork(GvGGearModelController targetGear)
		{
				//歯車を追尾
				var cameraLookTarget = targetGear._cameraTargetMarkerObj;
				// With isImmediate set, the marker snaps to the gear every frame instead of
				// easing. The camera root itself is moved in GvGCameraControllerUpdate.
				GvGFieldManager.Instance._cameraLookTarget.SetTargetMarker(cameraLookTarget, true);

				//複数タップした時のためにポジションを習得する
				_gearAttentionCameraPos = targetGear._gearAttentionCameraPos;

				//カメラワークタイプを変更
				_currentCameraWorkType = CameraWorkType.GearAttention;
		}

		/// <summary>
		/// デバッグ用、自分歯車注目ボタン
		/// </summary>
		[SerializeField, Range(0, 19)]
		private int _selfPosId = 0;
		[Button("LookSelfGearButton")]
		public int lookSelfGearButton;
		public void LookSelfGearButton()
		{
				LookSelfGear(_selfPosId);
		}
		public void LookSelfGear(int posId)
		{
				// An out-of-range id returns quietly. A null or destroyed entry also leaves the
				// look target and mode unchanged.
				if (posId < 0 || posId >= GvGFieldManager.Instance._selfTeam._gearModelControllerList.Length)
				{
						return;
				}
				if (GvGFieldManager.Instance._selfTeam._gearModelControllerList[posId])
				{
						var cameraLookTarget = GvGFieldManager.Instance._selfTeam._gearModelControllerList[posId]._cameraTargetMarkerObj;
						GvGFieldManager.Instance._cameraLookTarget.SetTargetMarker(cameraLookTarget);
						_currentCameraWorkType = CameraWorkType.LookSelfTeam;
				}
		}

		/// <summary>
		/// デバッグ用、相手歯車注目ボタン
		/// </summary>
		[SerializeField, Range(0, 19)]
		private int _enemyPosId = 0;
		[Button("LookEnemyGearButton")]
		public int lookEnemyGearButton;
		public void LookEnemyGearButton()
		{
				LookEnemyGear(_enemyPosId);
		}
		public void LookEnemyGear(int posId)
		{
				if (posId < 0 || posId >= GvGFieldManager.Instance._enemyTeam._gearModelControllerList.Length)
				{
						return;
				}
				if (GvGFieldManager.Instance._enemyTeam._gearModelControllerList[posId])
				{
						var cameraLookTarget = GvGFieldManager.Instance._enemyTeam._gearModelControllerList[posId]._cameraTargetMarkerObj;
						GvGFieldManager.Instance._cameraLookTarget.SetTargetMarker(cameraLookTarget);
						_currentCameraWorkType = CameraWorkType.LookEnemyTeam;
				}
		}

		/// <summary>
		/// カメラを動かす
		/// </summary>
		/// <param name="toPos">移動する座標</param>
		public void MoveCamera(Vector3 toPos)
		{
				//カメラ移動中なら止める
				if (_seq != null)
				{
						// Killing the running sequence stops a move in progress, so two tweens
						// never fight over the root position.
						_seq.Kill();
				}

				_seq = DG.Tweening.DOTween.Sequence();
				// The 0.3-second move targets the camera root reached through
				// GvGFieldManager.Instance.
				_seq.Append(GvGFieldManager.Instance._fieldCameraManager._fieldCameraRoot.DOMove(toPos, 0.3f));
		}

		/// <summary>
		/// デフォルトカメラワークの足元側ポジションを変更する
		/// </summary>
		public void SetDefaultCameraWorkBackPos(GvGGearModelController myGear)
		{
				var tmpPos = _defaultCameraWorkCenter_Back.position;
				// Only x follows the gear's bottom position. ResetDefaultCameraWorkdBackPos
				// restores x from the baseline taken in Start.
				tmpPos.x = myGear._gearBottomPos.x;
				_defaultCameraWorkCenter_Back.position = tmpPos;
		}
		/// <summary>
		/// デフォルトカメラワークの足元側ポジションを変更を戻す
		/// </summary>
		public void ResetDefaultCameraWorkdBackPos()
		{
				var tmpPos = _defaultCameraWorkCenter_Back.position;
				tmpPos.x = _defaultCameraWorkCenterFirstPos_Back.x;
				_defaultCameraWorkCenter_Back.position = tmpPos;
		}

		/// <summary>
		/// 更新
		/// </summary>
		public void GvGCameraControllerUpdate()
		{
				//デフォルトのカメラワークの注視ターゲットの高さをカメラのXで変化させて自然な感じにする
				if (_currentCameraWorkType == CameraWorkType.Default_Back)
				{
						// Each frame the target is rebuilt from its baseline, so offsets never
						// pile up. If the root is 3 units right of the back-center baseline, the
						// front target sits 1 unit right of its own baseline.
						float diffX = _fieldCameraRoot.position.x - _defaultCameraWorkCenterFirstPos_Back.x;
						var tmpPos = _defaultCameraWorkTargetFirstPos_Front;
						tmpPos.x += diffX / 3;
						_defaultCameraWorkTarget_Front.position = tmpPos;
				}
				else if (_currentCameraWorkType == CameraWorkType.Default_Front)
				{
						// Here the back target follows at 0.7 of the camera's offset, so an offset
						// of 3 moves it 2.1.
						float diffX = _fieldCameraRoot.position.x - _defaultCameraWorkCenterFirstPos_Front.x;
						var tmpPos = _defaultCameraWorkTargetFirstPos_Back;
						tmpPos.x += (diffX * 0.7f);
						_defaultCameraWorkTarget_Back.position = tmpPos;
				}
				//移動する歯車にカメラをフォーカス
				else if (_currentCameraWorkType == CameraWorkType.GearAttention)
				{
						//ターゲットの高さに移動
						if (_gearAttentionCameraPos)
						{
								// The root snaps to the gear's attention position every frame with
								// no easing. Without that transform it stays where it is.
								_fieldCameraRoot.transform.position = _gearAttentionCameraPos.position;
						}
				}
		}
}
