/*
 * Button that also raises _OnLongPress once per press after it has been held for
 * _longPressIntervalSeconds. Pointer down starts the hold, Update adds frame time, and the event
 * fires when the total reaches the interval; releasing resets the counter and rearms the event.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class VGQuestButtonExtension : Button
{
    public UnityEvent _OnLongPress = new UnityEvent();
    public float _longPressIntervalSeconds = 1.0f;

    private float _pressingSeconds = 0;
    private bool _isPressing = false;
    private bool _isEnabledLongPress = true;

    private void Update()
    {
        if (_isPressing && _isEnabledLongPress)
        {
            _pressingSeconds += Time.deltaTime;

            if (_pressingSeconds >= _longPressIntervalSeconds)
            {
                _OnLongPress.Invoke();
                // Disarming here keeps a continued hold from firing the event again every frame.
                _isEnabledLongPress = false;
            }
        }
    }

    public override void OnPointerDown(PointerEventData eventData)
    {
        base.OnPointerDown(eventData);

        _isPressing = true;
    }

    public override void OnPointerUp(PointerEventData eventData)
    {
        base.OnPointerUp(eventData);

        _pressingSeconds = 0;
        _isEnabledLongPress = true;
        _isPressing = false;
    }
}
