/*
 * Reads an N64-style pad through Unity's legacy Input API. A, X, Start and the shoulder buttons
 * are read by button index, and the sticks by Input Manager axis name with a small 0.05 dead zone.
 * Y and B have no case in MapButton; the constructor instead registers them in axis_buttons from
 * axes 4 and 3 with a 0.3 value.
 */
using UnityEngine;

public class Joystick_N64: Joystick {
    public Joystick_N64(int _id) {
        id = _id;
        type = "n64";
        button_colors.Add("A", FTools.ColorFromHex("#96ff6c"));
        button_colors.Add("X", FTools.ColorFromHex("#ffdb6c"));
        button_colors.Add("Y", FTools.ColorFromHex("#ffdb6c"));
        button_colors.Add("B", FTools.ColorFromHex("#ff6c73"));
        //Detect Y and B being fake
        axis_buttons.Add(new AxisToButton("Y", "joystick " + _id + " axis " + 4, 0.3f, false));
        axis_buttons.Add(new AxisToButton("B", "joystick " + _id + " axis " + 3, 0.3f, false));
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
    /// Names without a case, Y and B included, fall through to button 5.
    /// </summary>
    int MapButton(string button) {
        switch (button) {
            case "A":
                return 1;
            case "X":
                return 2;
            case "RB":
                return 7;
            case "LB":
                return 9;
            case "Start":
                return 8;
        }
        return 5;
    }

    protected override float _Axis(string axis) {
        axis += "Axis";
        float got = Input.GetAxis(axis + "_" + id);
        // Readings under 0.05 in magnitude are zeroed; all others pass unchanged.
        if (Mathf.Abs(got) < 0.05f)
        {
            return 0f;
        }
        return got;
    }
}
