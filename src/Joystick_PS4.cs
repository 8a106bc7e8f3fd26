/*
 * Reads a PS4-style pad through Unity's legacy Input API. Abstract button names map to joystick
 * button indices, and sticks are read from Input Manager axes named like "L_XAxis_1", with a 0.2
 * dead zone.
 */
using System.Collections.Generic;
using UnityEngine;

public class Joystick_PS4: Joystick {
    static Dictionary<string, int> buttons;
    public Joystick_PS4(int _id) {
        id = _id;
        type = "ps4";
        button_colors.Add("A", FTools.ColorFromHex("#96ff6c"));
        button_colors.Add("X", FTools.ColorFromHex("#6caeff"));
        button_colors.Add("Y", FTools.ColorFromHex("#ffdb6c"));
        button_colors.Add("B", FTools.ColorFromHex("#ff6c73"));
    }

    /// <summary>
    /// Rejects any name containing "mayflash" or "gamecube" in any letter case and accepts every
    /// other name.
    /// </summary>
    public override bool NameIsPossible(string name)
    {
        if (name.ToLower().Contains("mayflash"))
        {
            return false;
        }
        if (name.ToLower().Contains("gamecube"))
        {
            return false;
        }
        return true;
    }
    protected override bool _ButtonDown(string button) {
        //converts from abstract button names to button indexes for this particular controller
        int mapped = MapButton(button);
        return Input.GetKeyDown("joystick " + id + " button " + mapped); //this part is specific to unity.
    }

    protected override bool _ButtonHold(string button) {
        int mapped = MapButton(button);
        return Input.GetKey("joystick " + id + " button " + mapped);
    }

    protected override bool _ButtonUp(string button) {
        int mapped = MapButton(button);
        return Input.GetKeyUp("joystick " + id + " button " + mapped);
    }

    /// <summary>
    /// The face buttons do not follow name order: X is index 0, A is 1, B is 2 and Y is 3.
    /// </summary>
    int MapButton(string button) {
        switch (button) {
            case "A":
                return 1;
            case "X":
                return 0;
            case "Y":
                return 3;
            case "B":
                return 2;
            case "Start":
                return 9;
            case "LB":
                return 4;
            case "RB":
                return 5;
        }
        // Unlisted names fall back to 5, the same index as RB.
        return 5;
    }

    protected override float _Axis(string axis) {
        axis += "Axis";
        float got = Input.GetAxis(axis + "_" + id);
        if (Mathf.Abs(got) < 0.2f)
        {
            // Stick readings under 0.2 in magnitude become 0; larger ones pass through unscaled.
            return 0f;
        }
        return got;
    }
}
