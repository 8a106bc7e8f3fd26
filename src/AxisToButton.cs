using UnityEngine;

/// <summary>
/// Reads an Input axis as a button: pressed while the axis is past the threshold, with down, hold
/// and up like a real button. Updated once a frame by its joystick.
/// </summary>
public class AxisToButton
{
    public string button;
    public string axis;
    public float threshold;
    // When set, the button is pressed by pushing the axis the negative way instead.
    public bool invert;
    bool pressed;
    bool prevPressed;

    public AxisToButton(string _button, string _axis, float _threshold, bool _invert)
    {
        button = _button;
        axis = _axis;
        threshold = _threshold;
        invert = _invert;
    }

    public void Update()
    {
        prevPressed = pressed;
        float value = Input.GetAxis(axis);
        if (invert)
        {
            value = -value;
        }
        pressed = value > threshold;
    }

    /// <summary>
    /// True only in the frame the axis passes the threshold.
    /// </summary>
    public bool Down()
    {
        return pressed && !prevPressed;
    }

    /// <summary>
    /// True while past the threshold, the press frame included, as Input.GetKey is.
    /// </summary>
    public bool Hold()
    {
        return pressed;
    }

    /// <summary>
    /// True only in the frame the axis comes back under the threshold.
    /// </summary>
    public bool Up()
    {
        return !pressed && prevPressed;
    }
}
