using UnityEngine;

/// <summary>
/// Gamepad read through Input Manager entries named like "A_2" or "L_XAxis_2", with the id as
/// suffix.
/// </summary>
public class Joystick_XBox : Joystick {
    public Joystick_XBox(int _id) {
        id = _id;
        type = "xbox";
        button_colors.Add("A", FTools.ColorFromHex("#96ff6c"));
        button_colors.Add("X", FTools.ColorFromHex("#6caeff"));
        button_colors.Add("Y", FTools.ColorFromHex("#ffdb6c"));
        button_colors.Add("B", FTools.ColorFromHex("#ff6c73"));
    }

    protected override bool _ButtonDown(string button) {
        return Input.GetButtonDown(button + "_" + id);
    }

    protected override bool _ButtonHold(string button) {
        return Input.GetButton(button + "_" + id);
    }

    protected override bool _ButtonUp(string button) {
        return Input.GetButtonUp(button + "_" + id);
    }

    protected override float _Axis(string axis) {
        axis += "Axis";
        float got = Input.GetAxis(axis + "_" + id);
        // Dead zone: readings under 0.3 in magnitude count as centered.
        if (Mathf.Abs(got) < 0.3f) {
            return 0f;
        }
        got = Mathf.Clamp(got, -1f, 1f); //doesnt seem to exceed but let's be safe
        float exponentSign = 1f; //we want to leave the sign unchanging (so if they push to the negative direction, 
        //our outoput will also be negative, always with the same magnitude as the input).
        if (got < 0)
        {
            exponentSign = -1f;
        }
        // Squaring loses the sign, so it is restored here; 0.5 becomes 0.25 and -0.5 becomes
        // -0.25, while ±1 stays ±1.
        got = Mathf.Pow(got, 2) * exponentSign; //we want to increased precision at low magnitudes (basically everywhere that isn;t full strength)
        return got;
    }
}
