using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A move that strikes one way (a side slash, a forward shot, a bite). It is used when some part
/// of the target's body lies within angle degrees of direction and no farther than range from the
/// fighter, with the stick held at stick. With hold the button stays down while the move runs, so
/// a chargeable move charges fully and reaches farther; without it the button is tapped.
/// </summary>
public class AI_AU_DirectedAttack : AI_AbilityUnderstanding
{
    Vector2 direction;
    float angle;
    float range;
    bool hold;
    Vector2 stick;
    float turnTime = -1f;
    // These moves strike the way the fighter faces: it turns with the stick first, for at most
    // this long.
    static readonly float TURN_WAIT = 0.15f;

    public AI_AU_DirectedAttack(string button, Vector2 direction, float angle, float range, bool hold, Vector2 stick)
    {
        this.button = button;
        this.direction = direction;
        this.angle = angle;
        this.range = range;
        this.hold = hold;
        this.stick = stick;
    }

    protected override List<AI_ControlsDesire> _Output(Fighter me, Fighter target)
    {
        Vector2 to = ToBody(me, target);
        bool wanted = to.magnitude <= range && Vector2.Angle(direction, to) <= angle;

        bool facingAway = stick.x != 0f && me.Sprite() != null && me.Sprite().flipX != (stick.x > 0f);
        if (wanted && facingAway && !Active() && CanStart(me, target))
        {
            if (turnTime < 0f)
            {
                turnTime = Time.time;
            }
            if (Time.time - turnTime < TURN_WAIT)
            {
                List<AI_ControlsDesire> turn = new List<AI_ControlsDesire>();
                AddStick(turn, stick);
                return turn;
            }
        }
        else
        {
            turnTime = -1f;
        }
        return Press(me, target, wanted, hold, stick);
    }

    /// <summary>
    /// From the fighter to the nearest point of the target's hitbox; to its centre when inside it.
    /// </summary>
    Vector2 ToBody(Fighter me, Fighter target)
    {
        Vector2 from = me.transform.position;
        Vector2 to = (Vector2)target.transform.position - from;
        Collider2D col = target.Hitbox();
        if (col != null)
        {
            Bounds b = col.bounds;
            Vector2 closest = new Vector2(Mathf.Clamp(from.x, b.min.x, b.max.x),
                Mathf.Clamp(from.y, b.min.y, b.max.y));
            if ((closest - from).sqrMagnitude > 0.0001f)
            {
                to = closest - from;
            }
        }
        return to;
    }
}
