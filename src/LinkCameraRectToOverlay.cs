using UnityEngine;
using RM;

public class LinkCameraRectToOverlay : EditorUpdateBehaviour
{
    public Vector2 _ScreenSize;   // スクリーンのサイズ
    
    private void Start()
    {
        Set();
    }

    private void Set()
    {
        _ScreenSize = new Vector2(Screen.width, Screen.height);


        _camera.orthographic = true;

        // One world unit per pixel: at 1080 pixels high, size is 540 and the camera sits at (960,
        // 540) for 1920 wide.
        _camera.orthographicSize = _ScreenSize.y / 2;

        float dis = transform.position.z;

        transform.position = _ScreenSize.ToVector3XY() / 2 + Vector3.forward * dis;
    }
}
