/*
 * Turns this object toward a marker that chases the target given to SetTargetMarker.
 * GvGCamera_LookTargetUpdate must be called each frame to move the marker, easing or snapping, and
 * then aim at it.
 */
using UnityEngine;
using DG.Tweening;

public class GvGCamera_LookTarget : MonoBehaviour
{
		[SerializeField] private Transform _cameraTargetObj = null;
		private Transform _target = null;
		private Sequence _seq = null;
		private bool _isImmediate = false;

		public void SetTargetMarker(Transform target, bool isImmediate = false)
		{
				_isImmediate = isImmediate;
				_target = target;
		}

		/// <summary>
		/// 上下関係無く移動
		/// </summary>
		/// <param name="mover"></param>
		/// <param name="target"></param>
		private void Homing(Transform mover, Transform target)
		{
				float dis = Vector3.Distance(mover.position, target.position);
				// The step is the distance × deltaTime × 3, so each frame closes about 3·deltaTime
				// of the gap. At 60 fps that is 5%, and MoveTowards never overshoots.
				mover.position = Vector3.MoveTowards(mover.position, target.position, dis * Time.deltaTime * 3f);
		}

		/// <summary>
		/// マーカーを追従させる
		/// </summary>
		public void GvGCamera_LookTargetUpdate()
		{
				if (_target)
				{
						if (!_isImmediate)
						{
								Homing(_cameraTargetObj, _target);
						}
						else
						{
								_cameraTargetObj.position = _target.position;
						}
				}
				// The aim still runs with no target set and holds on the marker's last position.
				transform.LookAt(_cameraTargetObj);
		}
}
