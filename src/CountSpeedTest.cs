/*
 * Times two ways of counting the values equal to 3 in a 10,000-entry dictionary when the object is
 * enabled: LINQ Count() directly, and through ToList(). Each logs the elapsed seconds and a GC
 * figure.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UniRx;

public class CountSpeedTest : MonoBehaviour
{
	void OnEnable()
	{
		DicTime();
		ListTime();
	}

	private void DicTime ()
	{
		Dictionary<int, int> dic = new Dictionary<int, int>();

		for (int i = 0; i < 10000; i++)
		{
			dic.Add(i, i);
		}

		// Only the query is timed; the dictionary fill happens before the start time is taken.
		float s_t = Time.realtimeSinceStartup;
		int hoge = dic.Values.Where(x => x == 3).Count();
		float e_t = Time.realtimeSinceStartup - s_t;
		// CollectionCount is the total number of generation-0 collections since the process
		// started, not only those during this measurement.
		int gc = GC.CollectionCount(0);


		Debug.Log("経過時間: " + e_t);
		Debug.Log("GC回数: " + gc);
	}

	private void ListTime()
	{
		Dictionary<int, int> dic = new Dictionary<int, int>();

		for (int i = 0; i < 10000; i++)
		{
			dic.Add(i, i);
		}

		float s_t = Time.realtimeSinceStartup;
		int hoge = dic.Values.Where(x => x == 3).ToList().Count;
		float e_t = Time.realtimeSinceStartup - s_t;
		int gc = GC.CollectionCount(0);
		
		
		Debug.Log("経過時間: " + e_t);
		Debug.Log("GC回数: " + gc);
	}
}
