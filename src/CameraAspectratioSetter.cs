/*
 * Fits an orthographic camera to a fixed design area, 540 by 960 by default, by narrowing its
 * viewport rect into letterbox or pillarbox bars. It runs once in Awake, and again every frame
 * while m_update is set.
 */
using UnityEngine;

public class CameraAspectratioSetter : MonoBehaviour
{
    [SerializeField] bool m_update = false;

    Camera m_camera;
    [SerializeField] float m_width = 540f;
    [SerializeField] float m_height = 960f;
    [SerializeField] float m_pixelPerUnit = 100f;

    void Awake()
    {
        m_camera = GetComponent<Camera>();
        SetRatio();
        Debug.Log("m_width:" + m_width + " m_height:" + m_height);
    }
    void Update()
    {
        if (m_update == true)
            SetRatio();
    }

    void SetRatio()
    {
        float screenRatio = (float)Screen.height / (float)Screen.width;
        float initRatio = m_height / m_width;

        // With the defaults, the half-height in world units is 960 / 2 / 100 = 4.8.
        m_camera.orthographicSize = (m_height / 2f) / m_pixelPerUnit;

        // The screen is relatively wider than the design, so the view is pillarboxed. For example,
        // on 1440x1920, logicalHeight = 0.5 and width = 540 / 720 = 0.75, giving x = 0.125.
        if (initRatio > screenRatio)
        {
            float logicalHeight = m_height / Screen.height;
            float width = m_width / (Screen.width * logicalHeight);

            m_camera.rect = new Rect((1f - width) / 2f, 0f, width, 1f);
        }
        else
        {
            float logicalWidth = m_width / Screen.width;
            float height = m_height / (Screen.height * logicalWidth);

            m_camera.rect = new Rect(0f, (1f - height) / 2f, 1f, height);
        }
    }
}
