/*
 * Reads a Switch Pro pad through Unity's legacy Input API. Abstract button names become joystick
 * button indices, and sticks are read from Input Manager axes such as "L_XAxis_1" with a 0.2 dead
 * zone.
 */
using UnityEngine;

public class Joystick_SwitchPro: Joystick {

    public Joystick_SwitchPro(int _id) {
        id = _id;
        type = "switchpro";
        button_colors.Add("A", FTools.ColorFromHex("#96ff6c"));
        button_colors.Add("X", FTools.ColorFromHex("#6caeff"));
        button_colors.Add("Y", FTools.ColorFromHex("#ffdb6c"));
        button_colors.Add("B", FTools.ColorFromHex("#ff6c73"));
    }

    public override bool NameIsPossible(string name)
    {
        // Accepts a device only if its name contains "switch" in any letter case.
        if (name.ToLower().Contains("switch"))
        {
            return true;
        }
        return false;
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
    /// X is index 0, A 1, B 2 and Y 3; names without a case, LB and RB included, fall to 5.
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
        }
        return 5;
    }

    protected override float _Axis(string axis) {
        axis += "Axis";
        float got = Input.GetAxis(axis + "_" + id);
        if (Mathf.Abs(got) < 0.2f)
        {
            // Magnitudes under 0.2 return 0; the rest pass through unchanged.
            return 0f;
        }
        return got;
    }
}
