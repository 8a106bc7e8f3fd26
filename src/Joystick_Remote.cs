/*
 * Drives a fighter from control values supplied by other code rather than from local hardware. A
 * caller passes a list of VirtualControl name/value pairs to SetDesires. Once the fighter is
 * found, ChildUpdate copies the current list into prevdesires on each update. The button queries
 * compare the two lists to report press, hold and release.
 */
using System.Collections.Generic;
using UnityEngine;

public class VirtualControl
{
    /// <summary>
    /// Button or axis name; a button counts as pressed when its value is above 0.5.
    /// </summary>
    public string button_or_axis;
    public float value;
    public VirtualControl(string _button_or_axis, float _value)
    {
        button_or_axis = _button_or_axis;
        value = _value;
    }
}
public class Joystick_Remote : Joystick {
    Fighter myFighter;
    List<VirtualControl> desires = new List<VirtualControl>();
    List<VirtualControl> prevdesires = new List<VirtualControl>();
    public string localType = "xbox";
    public Joystick_Remote(int _id) {
        id = _id;
        type = "remote";
    }
    protected override void ChildUpdate()
    {
        if (Fighter.ALL_FIGHTERS == null) return;
        if (myFighter == null)
        {
            desires.Clear();
            for (int i = 0; i < Fighter.ALL_FIGHTERS.Count; i++)
            {
                if (JoystickManager.GetPlayerJoystick(Fighter.ALL_FIGHTERS[i].player) == this)
                {
                    myFighter = Fighter.ALL_FIGHTERS[i];
                    break;
                }
            }
        }
        else
        {
            prevdesires.Clear();
            // desires is not cleared here, so the last list set keeps applying until SetDesires
            // replaces it. A button that stays pressed therefore reads as held from the next
            // update on.
            prevdesires.AddRange(desires);
        }
    }

    public void SetDesires(List<VirtualControl> des)
    {
        // Stores the caller's list itself, not a copy, so later changes the caller makes to it
        // show up in the queries.
        desires = des;
    }
    bool Des_Button(string button, List<VirtualControl> _des)
    {
        for (int i = 0; i < _des.Count; i++)
        {
            VirtualControl des = _des[i];
            if (des.button_or_axis.Equals(button))
            {
                if (des.value > 0.5f)
                {
                    return true;
                }
            }
        }
        return false;
    }
    float Des_Axis(string axis, List<VirtualControl> _des)
    {
        for (int i = 0; i < _des.Count; i++)
        {
            VirtualControl des = _des[i];
            if (des.button_or_axis.Equals(axis))
            {
                return des.value;
            }
        }
        return 0f;
    }
    protected override bool _ButtonDown(string button) {
        // True only when the button is pressed now but was not in the last ChildUpdate snapshot.
        return Des_Button(button, desires) && !Des_Button(button, prevdesires);
    }

    protected override bool _ButtonHold(string button)
    {
        return Des_Button(button, desires) && Des_Button(button, prevdesires);
    }

    protected override bool _ButtonUp(string button) {
        return !Des_Button(button, desires) && Des_Button(button, prevdesires);
    }

    protected override float _Axis(string axis) {
        return Des_Axis(axis, desires);
    }
}
