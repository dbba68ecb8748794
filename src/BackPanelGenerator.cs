/*
 * Builds a background layer under this object when it wakes. The layer has three parts: a camera,
 * a screen-space canvas bound to that camera, and an image holding a ResourceMan background sprite
 * at native size. The canvas gets a CanvasScaler so the image follows a 540 by 960 reference
 * layout.
 */
using UnityEngine;
using UnityEngine.UI;

public class BackPanelGenerator : MonoBehaviour
{
    void Awake()
    {
        // カメラの生成
        var camera = new GameObject("BackCamera", typeof(Camera)).GetComponent<Camera>();
        camera.gameObject.transform.SetParent(transform);
        camera.gameObject.transform.ResetLocalTransform();
        // Clearing only depth at depth -100 makes this camera render before cameras with higher
        // depth, so its image stays behind their output.
        camera.clearFlags = CameraClearFlags.Depth;
        camera.depth = -100f;

        // キャンバスの生成
        var canvas = new GameObject("BackCanvas", typeof(Canvas)).GetComponent<Canvas>();
        canvas.gameObject.transform.SetParent(transform);
        canvas.gameObject.transform.ResetLocalTransform();
        canvas.renderMode = RenderMode.ScreenSpaceCamera;
        canvas.worldCamera = camera;
        canvas.planeDistance = 1f;

        // イメージの生成
        var image = new GameObject("BackImage", typeof(Image)).GetComponent<Image>();
        image.gameObject.transform.SetParent(canvas.transform);
        image.gameObject.transform.ResetLocalTransform();
        image.sprite = SingletonBehaviour<ResourceMan>.i.GetBgSprite(8);
        image.SetNativeSize();

        var canvasScaler = canvas.gameObject.AddComponent<CanvasScaler>();
        canvasScaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
        canvasScaler.referenceResolution = new Vector2(540, 960);
        // A match of 1 scales by screen height alone, so a 1080-pixel-tall screen gives a scale of
        // 1080 / 960 = 1.125.
        canvasScaler.matchWidthOrHeight = 1f;
    }
}
