/// <summary>
/// One wish of a CPU player for the current frame: a button held down (value above 0.5) or an axis
/// at a value, named as Controls names them ("A", "B", "X", "Y", "RB", "LB", "L_X", "L_Y").
/// </summary>
public class AI_ControlsDesire
{
    public string button_or_axis;
    public float value;

    public AI_ControlsDesire(string button_or_axis, float value = 1f)
    {
        this.button_or_axis = button_or_axis;
        this.value = value;
    }
}
