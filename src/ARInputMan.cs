using UnityEngine;

/// <summary>
/// Turns the pointer (mouse button 0) into taps and drags, once a frame.
/// </summary>
public class ARInputMan : SingletonBehaviour<ARInputMan>
{
    public enum InputState
    {
        none,
        down,
        short_tap,
        drag_start,
        drag,
    }

    public class InputInfo
    {
        public InputState _InputState;
        public Vector2 _V2ScreenInputStart;
        public Vector2 _V2ScreenInputCur;
        public Vector2 _V2ScreenInputDelta;
    }

    /// <summary>
    /// How far the pointer moves, in pixels, before a press becomes a drag.
    /// </summary>
    public float _DragThreshold = 10f;

    private readonly InputInfo _Info = new InputInfo();

    public InputState GetInputState()
    {
        return _Info._InputState;
    }

    public InputInfo GetInputInfo()
    {
        return _Info;
    }

    /// <summary>
    /// The input of that touch; the pointer is touch 0, the only one.
    /// </summary>
    public InputInfo GetInputInfo(int aTouch)
    {
        return _Info;
    }

    void Update()
    {
        Vector2 pos = Input.mousePosition;
        _Info._V2ScreenInputDelta = pos - _Info._V2ScreenInputCur;
        _Info._V2ScreenInputCur = pos;
        if (Input.GetMouseButtonDown(0))
        {
            _Info._V2ScreenInputStart = pos;
            _Info._V2ScreenInputDelta = Vector2.zero;
            _Info._InputState = InputState.down;
        }
        else if (Input.GetMouseButton(0))
        {
            if (_Info._InputState == InputState.down && (pos - _Info._V2ScreenInputStart).magnitude > _DragThreshold)
            {
                _Info._InputState = InputState.drag_start;
            }
            else if (_Info._InputState == InputState.drag_start)
            {
                _Info._InputState = InputState.drag;
            }
        }
        else
        {
            _Info._InputState = _Info._InputState == InputState.down ? InputState.short_tap : InputState.none;
        }
    }
}
