/*
 * Static facade that forwards named button and axis queries for a player number to
 * JoystickManager. ButtonAtAll is true if either ButtonDown or ButtonHold is. ButtonDownAny checks
 * players 1 to 4. The sticks are built from the L_X/L_Y and R_X/R_Y axes.
 */
using UnityEngine;

public class Controls{
    
    public static bool ButtonAtAll(string s, int pnum) {
        return ButtonDown(s, pnum) || ButtonHold(s, pnum);
    }

	public static bool ButtonDown(string s, int pnum){  
        return JoystickManager.ButtonDown(s, pnum);
	}

    public static bool ButtonDownAny(string s){
        return ButtonDown(s, 1) || ButtonDown(s, 2) || ButtonDown(s, 3) || ButtonDown(s, 4);
    }
    public static bool ButtonHold(string s, int pnum) {
        return JoystickManager.ButtonHold(s, pnum);
    }
    public static bool ButtonUp(string s, int pnum) {
        return JoystickManager.ButtonUp(s, pnum);
    }

    public static Vector2 LStick(int pnum){
        return new Vector2(
            JoystickManager.Axis("L_X", pnum),
            JoystickManager.Axis("L_Y", pnum)
        );
    }

    public static Vector2 RStick(int pnum){
        return new Vector2(
            JoystickManager.Axis("R_X", pnum),
            JoystickManager.Axis("R_Y", pnum)
        );
    }

}
