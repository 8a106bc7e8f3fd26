using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The mind of a CPU fighter. Each update it rebuilds output, the buttons and axes its Joystick_CPU
/// plays. The target is the nearest other living fighter. Hanging on a ledge it jumps up; off the
/// stage (no ground below, or below the nearest stage node) it recovers first: midair jump, then
/// up-special (Y) once, drifting toward the nearest stage node. Otherwise, against a target on the
/// stage, the first understanding, in the order added, that wants anything decides (a button it
/// holds while no move runs is let go for a frame, so it can press again); with none the
/// fighter walks to about a body's width from the target, jumps to a higher one and drops to a
/// lower one, without walking off the stage. The stick it gives reaches no farther than 1.
/// </summary>
public class ModularAI
{
    public Fighter parent;
    public List<AI_ControlsDesire> output = new List<AI_ControlsDesire>();
    List<AI_AbilityUnderstanding> understandings = new List<AI_AbilityUnderstanding>();
    bool usedUpSpecial;

    public void Add(AI_AbilityUnderstanding understanding)
    {
        understandings.Add(understanding);
    }

    public void DoUpdate()
    {
        List<AI_ControlsDesire> last = output;
        Decide();
        KeepRegisteringPresses(last);
        ClampStick();
    }

    void Decide()
    {
        Fighter target = NearestTarget();
        Fighter.State state = parent.currentState;
        if (parent.Grounded() || state == Fighter.State.LedgeGrab || state == Fighter.State.Respawn)
        {
            usedUpSpecial = false;
        }

        if (state == Fighter.State.LedgeGrab)
        {
            output = Drift(Home(target));
            Press(output, "A");
            return;
        }

        // Off the stage: in the air with no ground below, or below the nearest stage node (beside
        // the stage's side, as after a jump from a ledge, or under the stage).
        StageNode node = StageNodeMap.ClosestNode(parent.transform.position);
        bool offStage = !parent.Grounded() && (!parent.CheckGround(false, 0f)
            || (node != null && parent.transform.position.y < node.Position().y));
        if (offStage)
        {
            List<AI_ControlsDesire> recovery = Recovery(Home(target));
            if (recovery != null)
            {
                output = recovery;
                return;
            }
        }

        // Against a target off the stage a move that carries the fighter would follow it off.
        if (target != null && OnStage(target))
        {
            for (int i = 0; i < understandings.Count; i++)
            {
                List<AI_ControlsDesire> desires = understandings[i].Output(parent, target);
                if (desires.Count > 0)
                {
                    // A button still down from the last frame while no move runs was refused: it
                    // is let go for this frame, so the next press registers.
                    if (!parent.UsingAbility())
                    {
                        desires.RemoveAll(d => !d.button_or_axis.StartsWith("L_")
                            && Controls.ButtonHold(d.button_or_axis, parent.player));
                    }
                    output = desires;
                    return;
                }
            }
        }

        if (offStage)
        {
            output = Drift(Home(target));
        }
        else
        {
            output = Approach(target);
        }
    }

    /// <summary>
    /// The joystick plays the last update's output, and the fighter (whose update runs this AI)
    /// updates before its move set, so a press of the last output that registers in this frame
    /// starts its move only after this update: nothing an understanding reads shows that move yet
    /// (AU_Omen, seeing X down and no move, would let go of it). The press is kept down this frame
    /// so the move sees its button held on its first step.
    /// </summary>
    void KeepRegisteringPresses(List<AI_ControlsDesire> last)
    {
        for (int i = 0; i < last.Count; i++)
        {
            string button = last[i].button_or_axis;
            if (button.Equals("L_X") || button.Equals("L_Y") || Wants(output, button))
            {
                continue;
            }
            if (Controls.ButtonDown(button, parent.player))
            {
                output.Add(new AI_ControlsDesire(button));
            }
        }
    }

    static bool Wants(List<AI_ControlsDesire> desires, string button)
    {
        for (int i = 0; i < desires.Count; i++)
        {
            if (desires[i].button_or_axis.Equals(button) && desires[i].value > 0.5f)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Understandings give the stick as a vector toward what they aim at; a stick reaches no
    /// farther than 1, so a longer one becomes full tilt that way (the joystick reads the first
    /// L_X and L_Y).
    /// </summary>
    void ClampStick()
    {
        int ix = output.FindIndex(d => d.button_or_axis.Equals("L_X"));
        int iy = output.FindIndex(d => d.button_or_axis.Equals("L_Y"));
        Vector2 stick = new Vector2(ix < 0 ? 0f : output[ix].value, iy < 0 ? 0f : output[iy].value);
        if (stick.magnitude <= 1f)
        {
            return;
        }
        stick.Normalize();
        output = new List<AI_ControlsDesire>(output);
        if (ix >= 0)
        {
            output[ix] = new AI_ControlsDesire("L_X", stick.x);
        }
        if (iy >= 0)
        {
            output[iy] = new AI_ControlsDesire("L_Y", stick.y);
        }
    }

    static bool OnStage(Fighter f)
    {
        return f.Grounded() || f.CheckGround(false, 0f);
    }

    Fighter NearestTarget()
    {
        Fighter nearest = null;
        if (Fighter.ALL_FIGHTERS == null)
        {
            return null;
        }
        float best = 0f;
        for (int i = 0; i < Fighter.ALL_FIGHTERS.Count; i++)
        {
            Fighter f = Fighter.ALL_FIGHTERS[i];
            if (f == null || f == parent || f.Dead() || !f.gameObject.activeInHierarchy)
            {
                continue;
            }
            float d = (f.transform.position - parent.transform.position).sqrMagnitude;
            if (nearest == null || d < best)
            {
                nearest = f;
                best = d;
            }
        }
        return nearest;
    }

    /// <summary>
    /// Where to recover to: just above the nearest stage node, else the target, else straight up.
    /// </summary>
    Vector2 Home(Fighter target)
    {
        StageNode node = StageNodeMap.ClosestNode(parent.transform.position);
        if (node != null)
        {
            return node.Position() + Vector2.up;
        }
        if (target != null)
        {
            return target.transform.position;
        }
        return parent.transform.position + Vector3.up;
    }

    /// <summary>
    /// The recovery move to make off the stage, or null when there is none left to make (the
    /// midair jump and the up-special are spent, or another move runs), so the understandings can
    /// act.
    /// </summary>
    List<AI_ControlsDesire> Recovery(Vector2 home)
    {
        if (parent.Helpless() || parent.lockoutTimer > 0f)
        {
            return Drift(home);
        }
        Vector2 to = home - (Vector2)parent.transform.position;
        bool rising = parent.Rig().velocity.y > 0f;
        List<AI_ControlsDesire> desires;
        if (parent.UsingAbility())
        {
            if (!parent.GetCurrentAbilityButton().Equals("Y"))
            {
                return null;
            }
            // The up-special is steered home and held while home is still far, so a chained or
            // charged one goes on.
            usedUpSpecial = true;
            desires = new List<AI_ControlsDesire>();
            if (to.magnitude > 10f)
            {
                Hold(desires, "Y");
            }
            AddAim(desires, to);
            return desires;
        }
        if (!parent.HasAnotherJump() && usedUpSpecial)
        {
            return null;
        }
        desires = Drift(home);
        if (rising)
        {
            // A held jump keeps rising, then floats.
            Hold(desires, "A");
        }
        else if (to.y < -2f)
        {
            // Well above home: falling toward it first keeps the jump and up-special for later.
        }
        else if (parent.HasAnotherJump())
        {
            Press(desires, "A");
        }
        else
        {
            desires = new List<AI_ControlsDesire>();
            Press(desires, "Y");
            AddAim(desires, to);
        }
        return desires;
    }

    /// <summary>
    /// The stick toward home, its horizontal part at full tilt unless home is within a unit across,
    /// so a steered up-special keeps drifting home at full speed.
    /// </summary>
    static void AddAim(List<AI_ControlsDesire> desires, Vector2 to)
    {
        desires.Add(new AI_ControlsDesire("L_X", Mathf.Clamp(to.x, -1f, 1f)));
        desires.Add(new AI_ControlsDesire("L_Y", to.normalized.y));
    }

    List<AI_ControlsDesire> Drift(Vector2 home)
    {
        List<AI_ControlsDesire> desires = new List<AI_ControlsDesire>();
        float dx = home.x - parent.transform.position.x;
        if (Mathf.Abs(dx) > 0.3f)
        {
            desires.Add(new AI_ControlsDesire("L_X", Mathf.Sign(dx)));
        }
        return desires;
    }

    /// <summary>
    /// Plain movement: walk toward the target, to about a body's width from it, but not off the
    /// stage, get up when knocked down, jump to a target well above (held while rising, midair jump
    /// when falling short), hold down to drop through a platform to a target below.
    /// </summary>
    List<AI_ControlsDesire> Approach(Fighter target)
    {
        List<AI_ControlsDesire> desires = new List<AI_ControlsDesire>();
        if (target == null)
        {
            return desires;
        }
        Vector2 to = target.transform.position - parent.transform.position;
        float x = 0f;
        // It keeps about a body's width from the target, not inside it, where a shot would start
        // beyond it: standing closer than a unit, it steps back.
        if (Mathf.Abs(to.x) > 1.5f)
        {
            x = Mathf.Sign(to.x);
        }
        else if (Mathf.Abs(to.x) < 1f && parent.Grounded())
        {
            x = -Mathf.Sign(to.x);
        }
        if (x != 0f)
        {
            // No ground that way: standing, the fighter stops at the edge; in the air, it heads
            // back over the stage.
            if (!parent.CheckGround(x < 0f, 1.5f))
            {
                if (parent.Grounded())
                {
                    x = 0f;
                }
                else
                {
                    x = Mathf.Sign(Home(target).x - parent.transform.position.x);
                }
            }
        }
        desires.Add(new AI_ControlsDesire("L_X", x));

        if (parent.currentState == Fighter.State.Down)
        {
            // Knocked down: only a jump gets up.
            Press(desires, "A");
        }
        else if (to.y > 1.5f && Mathf.Abs(to.x) < 6f)
        {
            if (parent.Grounded())
            {
                Press(desires, "A");
            }
            else if (parent.Rig().velocity.y > 0f)
            {
                Hold(desires, "A");
            }
            else if (parent.HasAnotherJump())
            {
                Press(desires, "A");
            }
        }
        else if (to.y < -1.5f && Mathf.Abs(to.x) < 3f && parent.Grounded())
        {
            desires.Add(new AI_ControlsDesire("L_Y", -1f));
        }
        return desires;
    }

    /// <summary>
    /// A press counts only after a frame with the button up, so a button held from before is let go
    /// first; in the frame a press registers (its move happens after this update) it stays down.
    /// </summary>
    void Press(List<AI_ControlsDesire> desires, string button)
    {
        if (Controls.ButtonDown(button, parent.player) || !Controls.ButtonAtAll(button, parent.player))
        {
            desires.Add(new AI_ControlsDesire(button));
        }
    }

    void Hold(List<AI_ControlsDesire> desires, string button)
    {
        if (Controls.ButtonAtAll(button, parent.player))
        {
            desires.Add(new AI_ControlsDesire(button));
        }
    }
}
