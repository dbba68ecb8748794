/*
 * Shows the frame rate in a Text, recomputed about twice a second and tinted by speed.
 */
using UnityEngine;
using Def;
using UniRx;
using System;
using UnityEngine.UI;

public class Fps : SingletonBehaviour<Fps> {


	private int frameCount;	//フレーム数
	private float prevTime;	//前回計測時間

	//TestUI
	[SerializeField] Text txtFps;	//FPSを表示するText

	private void FPSColor(double fps)
	{
		if(fps >40)
		{
			txtFps.color = Color.white;
		}
		else if( fps >10)
		{
			txtFps.color = Color.yellow;

		}else
		{
			txtFps.color = Color.red;

		}

	}

	void Start()
	{
		//カウントを初期化する
		frameCount = 0;
		prevTime = 0.0f;
	}

	void Update()
	{
		//フレーム数を増やす
		frameCount++;
		//0.5秒経過したら (測定間隔)
		var time = Time.realtimeSinceStartup - prevTime;
		// Measures in real time, which timescale does not affect. For example, 30 frames in 0.5 s
		// gives 60, shown white; above 10 up to 40 is yellow, and 10 or less is red.
		if (time >= 0.5f)
		{
			//FPSを表示する
			txtFps.text = "Fps:" + Math.Floor(frameCount/time).ToString();
			FPSColor (Math.Floor (frameCount / time));
			//FPSを測る時間を初期化
			frameCount = 0;
			prevTime = Time.realtimeSinceStartup;
		}
	}

}
