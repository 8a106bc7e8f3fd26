/*
 * Reads a GameCube-style pad through Unity's legacy Input API. Face buttons are read by joystick
 * button index and sticks by Input Manager axis name. LB and RB come from axis_buttons entries
 * built on axes 4 and 5 with a 0.1 value.
 */
using UnityEngine;

public class Joystick_GCN: Joystick {
    public Joystick_GCN(int _id) {
        id = _id;
        type = "gcn";
        axis_buttons.Add(new AxisToButton("LB", "joystick " + _id + " axis " + 4, 0.1f,false));
        axis_buttons.Add(new AxisToButton("RB", "joystick " + _id + " axis " + 5, 0.1f, false));
        button_colors.Add("A", FTools.ColorFromHex("#96ff6c"));
        button_colors.Add("X", FTools.ColorFromHex("#adadad"));
        button_colors.Add("Y", FTools.ColorFromHex("#adadad"));
        button_colors.Add("B", FTools.ColorFromHex("#ff6c73"));
    }

    /// <summary>
    /// Checks run in order, so a name containing "mayflash" or "gamecube" is accepted even if it
    /// also contains "wireless" or "xbox". Names matching none of the four are accepted too.
    /// </summary>
    public override bool NameIsPossible(string name)
    {
        if (name.ToLower().Contains("mayflash"))
        {
            return true;
        }
        if (name.ToLower().Contains("gamecube"))
        {
            return true;
        }
        if (name.ToLower().Contains("wireless"))
        {
            return false;
        }
        if (name.ToLower().Contains("xbox"))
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
    /// Names without a case, LB and RB included, map to button 5.
    /// </summary>
    int MapButton(string button) {
        switch (button) {
            case "A":
                return 1;
            case "X":
                return 2;
            case "Y":
                return 3;
            case "B":
                return 0;
            case "Start":
                return 9;
        }
        return 5;
    }

    protected override float _Axis(string axis) {
        // "L_X" with id 2 becomes the Input Manager axis "L_XAxis_2", which must exist in the
        // project's input settings.
        axis += "Axis";
        float got = Input.GetAxis(axis + "_" + id);
        // Readings under 0.2 in magnitude are zeroed as a dead zone; larger ones pass unchanged.
        if (Mathf.Abs(got) < 0.2f)
        {
            return 0f;
        }
        return got;
    }
}
