/*
 * Stands in for a physical controller by replaying the button and axis wishes of the AI on the
 * fighter this joystick drives. ChildUpdate first finds that fighter by matching JoystickManager's
 * joystick for each fighter's player. After that, each call moves the current wishes into
 * prevdesires and reads the AI's new output, so the button queries can derive press, hold and
 * release by comparing the two lists. cpu_type picks the behaviour: "basic" follows the AI,
 * "backforth" only swings the left stick, and any other value reads as idle.
 */
using System.Collections.Generic;
using UnityEngine;

public class Joystick_CPU : Joystick {
    Fighter myFighter;
    public string cpu_type = string.Empty;
    List<AI_ControlsDesire> desires = new List<AI_ControlsDesire>();
    List<AI_ControlsDesire> prevdesires = new List<AI_ControlsDesire>();
    public Joystick_CPU(int _id) {
        id = _id;
        type = "cpu";
    }
    protected override void ChildUpdate()
    {
        if (Fighter.ALL_FIGHTERS==null) return;
        // Until the fighter is found, desires stays empty, so every query reads as released.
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
            prevdesires.AddRange(desires);
            desires.Clear();
            if (myFighter.ai != null) {
                desires.AddRange(myFighter.ai.output);
            }
        }
    }
    /// <summary>
    /// A button counts as pressed if any entry with its name is above 0.5.
    /// </summary>
    bool Des_Button(string button, List<AI_ControlsDesire> _des)
    {
        for (int i=0;i<_des.Count;i++)
        {
            AI_ControlsDesire des = _des[i];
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
    /// <summary>
    /// The first matching entry wins; an axis with no entry reads 0.
    /// </summary>
    float Des_Axis(string axis, List<AI_ControlsDesire> _des)
    {
        for (int i = 0; i < _des.Count; i++)
        {
            AI_ControlsDesire des = _des[i];
            if (des.button_or_axis.Equals(axis))
            {
                return des.value;
            }
        }
        return 0f;
    }
    protected override bool _ButtonDown(string button) {
        if (cpu_type.Equals("basic"))
        {
            // True only on the first update where the wish rises above 0.5.
            return Des_Button(button, desires) && !Des_Button(button, prevdesires);
        }
        return false;
    }

    protected override bool _ButtonHold(string button)
    {
        if (cpu_type.Equals("basic"))
        {
            return Des_Button(button, desires) && Des_Button(button, prevdesires);
        }
        return false;
    }

    protected override bool _ButtonUp(string button) {
        if (cpu_type.Equals("basic"))
        {
            return !Des_Button(button, desires) && Des_Button(button, prevdesires);
        }
        return false;
    }

    protected override float _Axis(string axis) {
        if (cpu_type.Equals("backforth"))
        {
            if (axis.Equals("L_X"))
            {
                // Sin(t*10) changes sign every pi/10 s, about 0.31 s, so the stick flips between
                // full left and full right at that rate.
                if (Mathf.Sin(Time.timeSinceLevelLoad * 10) > 0)
                {
                    return -1;
                }
                else
                {
                    return 1;
                }
            }
        }
        if (cpu_type.Equals("basic"))
        {
            return Des_Axis(axis, desires);
        }
        return 0f;
    }
}
