using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A move aimed anywhere with the stick (a dash, a gun). It is used when the target is no farther
/// than range, with the stick pointed at the target, and the stick keeps following the target while
/// the move runs. With hold the button stays down while the move runs (a chained dash, a burst);
/// without it the button is tapped.
/// </summary>
public class AI_AU_Generic_StickFreedom : AI_AbilityUnderstanding
{
    float range;
    bool hold;

    public AI_AU_Generic_StickFreedom(string button, float range, bool hold)
    {
        this.button = button;
        this.range = range;
        this.hold = hold;
    }

    protected override List<AI_ControlsDesire> _Output(Fighter me, Fighter target)
    {
        Vector2 to = target.transform.position - me.transform.position;
        return Press(me, target, to.magnitude <= range, hold, to.normalized);
    }
}
