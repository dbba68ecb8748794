using System;
using UnityEngine;


/// <summary>
/// クエストカメラモード
/// </summary>
[Serializable]
public class QuestCameraMode
{
    /// <summary>
    /// TPSカメラの親
    /// </summary>
    public Transform _transParrent;

    /// <summary>
    /// TPSカメラ
    /// </summary>
    public Camera _camraComponent;

    /// <summary>
    /// TPSカメラの回転状態
    /// </summary>
    public Transform _tranTouchAngle;

    /// <summary>
    /// TPSカメラの視覚の最小
    /// </summary>
    [NonSerialized]
    public float _minCameraAngle = -60f;

    /// <summary>
    /// TPSカメラの視覚の最大
    /// </summary>
    [NonSerialized]
    public float _maxCameraAngle = 60f;
}
