using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One player's controller. Each device type maps the abstract button and axis names ("A",
/// "Start", "LB", "L_X", ...) to its own inputs; axis_buttons add buttons that are really axes.
/// </summary>
public abstract class Joystick
{
    // Device id: a gamepad's "joystick N" number, or the JoystickManager's id for a keyboard side.
    public int id;
    // Network id, set by NetPlayer; -1 until then.
    public int nid = -1;
    public string type = string.Empty;
    public List<AxisToButton> axis_buttons = new List<AxisToButton>();
    public Dictionary<string, Color> button_colors = new Dictionary<string, Color>();

    /// <summary>
    /// Whether a device of this name can be this type; by default when the name contains the
    /// type, as "xbox" does for an Xbox pad.
    /// </summary>
    public virtual bool NameIsPossible(string name)
    {
        return name.ToLower().Contains(type);
    }

    /// <summary>
    /// Called once a frame by the JoystickManager.
    /// </summary>
    public void Update()
    {
        ChildUpdate();
        for (int i = 0; i < axis_buttons.Count; i++)
        {
            axis_buttons[i].Update();
        }
    }

    protected virtual void ChildUpdate()
    {
    }

    public bool ButtonDown(string button)
    {
        if (_ButtonDown(button))
        {
            return true;
        }
        AxisToButton ab = AxisButton(button);
        return ab != null && ab.Down();
    }

    public bool ButtonHold(string button)
    {
        if (_ButtonHold(button))
        {
            return true;
        }
        AxisToButton ab = AxisButton(button);
        return ab != null && ab.Hold();
    }

    public bool ButtonUp(string button)
    {
        if (_ButtonUp(button))
        {
            return true;
        }
        AxisToButton ab = AxisButton(button);
        return ab != null && ab.Up();
    }

    public float Axis(string axis)
    {
        return _Axis(axis);
    }

    AxisToButton AxisButton(string button)
    {
        for (int i = 0; i < axis_buttons.Count; i++)
        {
            if (axis_buttons[i].button.Equals(button))
            {
                return axis_buttons[i];
            }
        }
        return null;
    }

    protected abstract bool _ButtonDown(string button);
    protected abstract bool _ButtonHold(string button);
    protected abstract bool _ButtonUp(string button);
    protected abstract float _Axis(string axis);
}
