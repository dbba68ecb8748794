/*
 * Each frame advances the skybox material's _Rotation by _anglePerFrame and wraps it at 360, so
 * the spin speed depends on the frame rate.
 */
using UnityEngine;

public class SkyBoxRotation : MonoBehaviour
{
    float _rot;

    public float _anglePerFrame = 0.1f;

    void Update()
    { 
        _rot += _anglePerFrame;
        if (_rot >= 360){
            _rot -= 360;
        }
        RenderSettings.skybox.SetFloat ("_Rotation", _rot); 
    }
}
