using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// What a CPU player knows about one of its fighter's moves: each frame it says which buttons and
/// axes it wants against the target, or nothing when the move does not fit.
/// </summary>
public abstract class AI_AbilityUnderstanding
{
    /// <summary>
    /// The button of the move this understanding is about.
    /// </summary>
    public string button = string.Empty;

    // Set from the frame this understanding presses its button until the move it started ends.
    bool active;
    bool seenRunning;
    float pressTime;
    // A move that has not started this long after the press (cooldown, refused) is given up.
    static readonly float START_WAIT = 0.1f;

    public List<AI_ControlsDesire> Output(Fighter me, Fighter target)
    {
        List<AI_ControlsDesire> desires = _Output(me, target);
        if (desires == null)
        {
            return new List<AI_ControlsDesire>();
        }
        return desires;
    }

    protected abstract List<AI_ControlsDesire> _Output(Fighter me, Fighter target);

    /// <summary>
    /// True from the press of the button until the move it started has ended.
    /// </summary>
    protected bool Active()
    {
        return active;
    }

    /// <summary>
    /// A move can be started when no other move runs and the fighter is free to act, standing or
    /// above ground (off the stage the AI recovers instead). ModularAI asks understandings only
    /// about a target above ground.
    /// </summary>
    protected bool CanStart(Fighter me, Fighter target)
    {
        if (me.UsingAbility() || me.Helpless() || me.lockoutTimer > 0f || me.shielding)
        {
            return false;
        }
        if (me.currentState == Fighter.State.LedgeGrab || me.currentState == Fighter.State.Down)
        {
            return false;
        }
        return me.Grounded() || me.CheckGround(false, 0f);
    }

    /// <summary>
    /// Uses the move of button with the stick at stick. While the move it started runs, the stick
    /// stays on it and, with hold, the button stays down (a charge or a chained move); without hold
    /// the button is only tapped. Otherwise, when wanted and the fighter can start a move, the
    /// button is pressed with the stick at stick, after a frame with it up if it was still down.
    /// </summary>
    protected List<AI_ControlsDesire> Press(Fighter me, Fighter target, bool wanted, bool hold, Vector2 stick)
    {
        List<AI_ControlsDesire> desires = new List<AI_ControlsDesire>();
        if (active)
        {
            bool running = me.GetCurrentAbilityButton().Equals(button);
            if (running)
            {
                seenRunning = true;
            }
            if (running || (!seenRunning && Time.time - pressTime < START_WAIT))
            {
                if (hold)
                {
                    desires.Add(new AI_ControlsDesire(button));
                }
                // Until the move is seen running the stick is let go, so a press the move set
                // refuses (cooldown) does not walk the fighter; a move that did start reads the
                // stick again from the next frame.
                if (running)
                {
                    AddStick(desires, stick);
                }
                return desires;
            }
            active = false;
        }
        if (!wanted || !CanStart(me, target))
        {
            return desires;
        }
        // A button still down is let go for a frame first; that frame is left to plain movement.
        if (Controls.ButtonAtAll(button, me.player))
        {
            return desires;
        }
        desires.Add(new AI_ControlsDesire(button));
        active = true;
        seenRunning = false;
        pressTime = Time.time;
        AddStick(desires, stick);
        return desires;
    }

    protected static void AddStick(List<AI_ControlsDesire> desires, Vector2 stick)
    {
        desires.Add(new AI_ControlsDesire("L_X", stick.x));
        desires.Add(new AI_ControlsDesire("L_Y", stick.y));
    }
}
