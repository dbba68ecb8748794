/*
 * Pins this object's local X to _X every frame through SetLocalPositionX.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnemyXMove : MonoBehaviour
{
    public float _X;

    void Update()
    {
        transform.SetLocalPositionX(_X);
    }
}
