/*
 * Lets one keyboard act as two controllers: num 1 uses WASD plus letter keys, and num 2 uses the
 * arrow keys plus the numeric keypad. MapKey turns an abstract button name into a Unity key name.
 * Names starting with "kp" go through MapKeypad to a KeyCode, and the button queries pass that to
 * Input's KeyCode overloads instead of the string ones. _Axis builds the left stick from the
 * direction keys, so it only ever returns -1, 0 or 1.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Joystick_Keyboard : Joystick {
    static Dictionary<string, int> buttons;
    static Dictionary<string, int> axis_buttons;
    /// <summary>
    /// Chooses the key layout; 1 and 2 are the only values MapKey has cases for.
    /// </summary>
    int num = 1;
    public Joystick_Keyboard(int _id,int _num) {
        id = _id;
        num = _num;
        if (num == 1)
        {
            type = "keyboard_left";
        }
        else if (num == 2)
        {
            type = "keyboard_right";
        }
        else
        {
            // Any other num leaves MapKey returning an empty string for every button.
            type = "keyboard_null";
        }
    }
    /// <summary>
    /// Strips "kp" and converts the rest. "kp4" gives Keypad0+4, which is Keypad4, and "kpreturn"
    /// gives KeypadEnter. Any other remainder must be digits, or int.Parse throws.
    /// </summary>
    KeyCode MapKeypad(string kp)
    {
        if (kp.Contains("kp"))
        {
            kp = kp.Substring(2);
        }
        else
        {
            // Names without "kp" give KeyCode 0.
            return 0;
        }
        if (kp.ToLower().Contains("enter")|| kp.ToLower().Contains("return"))
        {
            return KeyCode.KeypadEnter;
        }
        int i = int.Parse(kp);
        KeyCode mapped = KeyCode.Keypad0+i;
        return mapped;
    }
    protected override bool _ButtonDown(string button) {
        //converts from abstract button names to key names for this particular keyboard side
        string mapped = MapKey(button);
        // Keypad keys are looked up by KeyCode and all other keys by Unity's key-name string.
        if (mapped.Contains("kp"))
        {
            return Input.GetKeyDown(MapKeypad(mapped));
        }

        return Input.GetKeyDown(mapped); //this part is specific to unity.
    }

    protected override bool _ButtonHold(string button) {
        string mapped = MapKey(button);
        if (mapped.Contains("kp"))
        {
            return Input.GetKey(MapKeypad(mapped));
        }
        return Input.GetKey(mapped);
    }

    protected override bool _ButtonUp(string button) {
        string mapped = MapKey(button);
        if (mapped.Contains("kp"))
        {
            return Input.GetKeyUp(MapKeypad(mapped));
        }
        return Input.GetKeyUp(mapped);
    }

    string MapKey(string button) {
        if (num == 1)
        {
            switch (button)
            {
                case "Up":
                    return "w";
                case "Down":
                    return "s";
                case "Left":
                    return "a";
                case "Right":
                    return "d";

                case "A":
                    return "space";
                case "X":
                    return "h";
                case "Y":
                    return "u";
                case "B":
                    return "i";
                case "Start":
                    return "return";
                case "LB":
                    return "left shift";
                case "RB":
                    return "left ctrl";
            }
        }
        else if (num == 2)
        {
            switch (button)
            {
                case "Up":
                    return "up";
                case "Down":
                    return "down";
                case "Left":
                    return "left";
                case "Right":
                    return "right";

                case "A":
                    return "kp0";
                case "X":
                    return "kp4";
                case "Y":
                    return "kp8";
                case "B":
                    return "kp9";
                case "Start":
                    return "kpreturn";
                case "LB":
                    return "right shift";
                case "RB":
                    return "right ctrl";
            }
        }
        // Unlisted buttons, and every button when num is not 1 or 2, give an empty string.
        return string.Empty;
    }

    /// <summary>
    /// Only L_X and L_Y are mapped; any other axis leaves both keys empty and gives 0.
    /// </summary>
    protected override float _Axis(string axis) {
        string minusKey = string.Empty;
        string plusKey = string.Empty;
        switch (axis)
        {
            // Holding Left (or Down) yields -1 below and Right (or Up) yields 1.
            case ("L_X"):
                minusKey = MapKey("Left");
                plusKey = MapKey("Right");
                break;
            case ("L_Y"):
                minusKey = MapKey("Down");
                plusKey = MapKey("Up");
                break;
        }
        bool minus, plus;
        if (minusKey.Contains("kp"))
        {
            minus = Input.GetKey(MapKeypad(minusKey));
        }
        else
        {
            // The Length check keeps an empty key name out of Input.GetKey when the axis has no
            // keys.
            minus = minusKey.Length > 0 && Input.GetKey(minusKey);
        }
        if (plusKey.Contains("kp"))
        {
            plus = Input.GetKey(MapKeypad(plusKey));
        }
        else
        {
            plus = plusKey.Length > 0 && Input.GetKey(plusKey);
        }
        // Holding both opposite keys, or neither, gives 0.
        if (minus == plus) return 0;
        if (minus) return -1;
        if (plus) return 1;
        return 0;
    }
}
