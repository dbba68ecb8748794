/*
 * Each UpdateRotation call turns every child by _Angle degrees about local Z. The class also holds
 * a spark effect, which Awake stops and CreateParticle activates and plays.
 */
using UnityEngine;

public class RotationRightGear003 : MonoBehaviour
{
    public float _Angle;
    public ParticleSystem Spark;

    public void Awake()
    {
        Spark.Stop();
    }
    public void UpdateRotation()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).AddLocalEulerAnglesZ(_Angle);
        }
    }

    public void CreateParticle()
    {
        Spark.gameObject.SetActive(true);
        Spark.Play();
        
    }
}
