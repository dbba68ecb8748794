/*
 * Captures the current screen into a Sprite stored in texture, then runs an optional callback once
 * it is ready.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ReadTexture : MonoBehaviour {
    public Sprite texture;
    public void Capture() {
        StartCoroutine(LoadScreenShot(null));
    }

    public void Capture(System.Action action) {
        StartCoroutine(LoadScreenShot(action));
    }

    IEnumerator LoadScreenShot(System.Action action) {
        // Reading pixels at end of frame captures the fully rendered frame rather than a partly
        // drawn one.
        yield return new WaitForEndOfFrame();
        Rect _rect = new Rect(0, 0, Screen.width, Screen.height);
        Vector2 _pivot = new Vector2(0.5f, 0.5f);

        Texture2D tex2d = new Texture2D(Screen.width, Screen.height);
        tex2d.ReadPixels(_rect, 0, 0);
        tex2d.Apply();
        texture = Sprite.Create(tex2d, _rect, _pivot);
        texture.name = "hoge";
        if (action != null)
            action();
    }
}
