/*
 * Counts down a stage time limit on a Text label. The label turns yellow at 10 seconds left and
 * red at 5. At 0 it shows "0.00", raises OnTimeOut and disables itself. Each enable restarts the
 * count from limit_time.
 */
using UnityEngine;
using UniRx;
using UnityEngine.Events;
using UnityEngine.UI;
public class StageTimer : MonoBehaviour {

	[SerializeField]
	Text _taggetCounter;

	#region extra data
	FloatReactiveProperty _time = new FloatReactiveProperty(0);
	CompositeDisposable _disposables = new CompositeDisposable();
	public UnityAction OnTimeOut;
	public float limit_time = 50f;
	#endregion
	#region Monobehaviour callbacks

	void OnEnable()
	{
		// The reset comes before subscribing because the reactive property pushes its current
		// value to each new subscriber, so a limit_time of 8 would turn the label yellow at once.
		_time.Value = limit_time;
		_taggetCounter.color = Color.white;

		//残り時間が10秒になった時１回だけ呼ばれます。
		_time.Where(x => x <= 10).Take(1).Subscribe(x => {
			Debug.Log("残り時間10秒！");
			_taggetCounter.color = Color.yellow;
		}).AddTo(_disposables);

		//残り時間が5秒になった時１回だけ呼ばれます。
		_time.Where(x => x <= 5).Take(1).Subscribe(x => {
			Debug.Log("残り時間5秒！");
			_taggetCounter.color = Color.red;
		}).AddTo(_disposables);

		//残り時間が0秒になった時1回だけ呼ばれます。
		_time.Where(x => x <= 0).Take(1).Subscribe(x => {
			Debug.Log("時間切れ!!");
			_taggetCounter.text = "0.00";
			if (OnTimeOut != null)
				OnTimeOut();

			// Disabling runs OnDisable, which drops all three subscriptions and resets the colour
			// while "0.00" stays shown.
			this.enabled = false;
		}).AddTo(_disposables);
	}

	void Update()
	{
		// Stands still while the battle does not run (paused, or the gear driving up).
		if (!VGQuestTPSManager.i.run) return;
		_time.Value -= Time.deltaTime;
		_taggetCounter.text = Mathf.Max(0, _time.Value).ToString("N");
	}

	void OnDisable()
	{
		_disposables.Clear();
		_taggetCounter.color = Color.white;
	}
	#endregion
}
