using System;
using System.Linq;
using UniRx;
using UnityEngine;

public class PinchRx : IDisposable
{
	public Subject<float> OnLarge = new Subject<float>();
	public Subject<float> OnSmall = new Subject<float>();
	private float first;
	private float now;
	private IDisposable update;

	public PinchRx()
	{
		// Runs only on frames with exactly two touches. Each move reports direction relative to
		// the distance when the second touch began. The value sent is always 0. It runs until
		// Dispose.
		update = Observable.EveryUpdate().Where(__ => Input.touchCount == 2).Subscribe(_ =>
		{
			if (Input.touches[1].phase == TouchPhase.Began)
			{
				first = Vector2.Distance(Input.touches[0].position, Input.touches[1].position);
			}

			if (Input.touches[0].phase == TouchPhase.Moved || Input.touches[1].phase == TouchPhase.Moved)
			{
				now = Vector2.Distance(Input.touches[0].position, Input.touches[1].position);

				if (first > now)
				{
					this.OnSmall.OnNext(0.0f);
				}
				else
				{
					this.OnLarge.OnNext(0.0f);
				}
			}
		});
	}

	public void Dispose()
	{
		update.Dispose();
	}
}
