/*
 * A MoveSet for a fighter that can walk into a door, vanish into another realm and reappear at a
 * random point on the stage. Each frame, ChildUpdate handles crouching and the standard animation.
 * It also disables the collider while the fighter is entering or hidden, fades the sprite and
 * starts entering when the stick is held up near InterloperDoor.inst. After that, a chain of
 * Invoke calls runs the sequence: Enter, KillDoor, ReturnFromRealm0, ReturnFromRealm1 and
 * ReturnFromRealm2. While hidden, the fighter's physics is switched off and player control is
 * removed.
 */
using System;
using UnityEngine;

public class Interloper : MoveSet
{
    bool in_other_realm;
    InterloperDoor entering;
    protected override void Init()
    {
        // The dash stat drops to 85 percent.
        mStats.dash *= 0.85f;
    }

    protected override void ChildUpdate()
    {
        bool crouching = false;
        if (fighter.Grounded())
        {
            if (Controls.LStick(player).y <= -0.85f)
            {
                anim.SetAnimation("crouch");
                crouching = true;
            }
        }

        if (!crouching)
        {
            StandardAnimationUpdate();
        }

        GetComponent<Collider2D>().enabled = !in_other_realm && entering == null;


        float targetAlpha = 1f;
        if(in_other_realm)
        {
            targetAlpha = 0f;
        }
        fighter.Sprite().GetComponent<FighterSprite>().alpha = FTools.FloatMoveToward(fighter.Sprite().GetComponent<FighterSprite>().alpha, targetAlpha, Time.deltaTime * 100f);


        if(InterloperDoor.inst != null)
        {
            // Entering starts only when the fighter's Ass point is within 1 unit of the door.
            if(Vector2.Distance(fighter.Ass(), InterloperDoor.inst.transform.position) < 1f)
            {
                // Only one Enter is queued: none while entering or hidden.
                if(Controls.LStick(player).y >= 0.8f && entering == null && !in_other_realm)
                {
                    InterloperDoor.inst.Anim().SetAnimation("open");
                    entering = InterloperDoor.inst;
                    Invoke("Enter", 0.5f);
                }
            }
        }

        if(entering != null)
        {
            rig.velocity = Vector2.zero;
            // The target keeps the offset between the transform and the Ass point, so the Ass
            // point lands on the door; the position closes the gap at a rate of deltaTime times
            // 16.
            transform.position = Vector2.Lerp(transform.position, entering.transform.position + (transform.position - (Vector3)fighter.Ass()), Time.deltaTime * 16f);
        }

        if(in_other_realm)
        {
            rig.velocity = Vector2.zero;
            if(rig.simulated)
            {
                rig.simulated = false;
            }
        }
        else
        {
            if(rig.simulated != true)
            {
                rig.simulated = true;
            }
        }

        // The fighter gets no control for the whole sequence, from the start of entering until
        // ReturnFromRealm1 clears in_other_realm.
        remove_fighter_control = entering != null || in_other_realm;
    }

    void Enter()
    {
        in_other_realm = true;
        entering.Anim().SetAnimation("close");
        entering = null;
        // The timings are: the door opens, Enter runs after 0.5 s, KillDoor after another 0.5 s,
        // ReturnFromRealm0 after 0.5 s, then ReturnFromRealm1 and ReturnFromRealm2 after 0.4 s
        // each.
        Invoke("KillDoor", 0.5f);
    }

    void KillDoor()
    {
        InterloperDoor.inst.GetComponent<SpriteRenderer>().enabled = false;
        Invoke("ReturnFromRealm0", 0.5f);
    }

    void ReturnFromRealm0()
    {
        InterloperDoor.inst.transform.position = FindValidDoorPosition();
        // Vector3.zero means no stage point was found, so the search retries every 0.1 s while the
        // door stays hidden.
        if (InterloperDoor.inst.transform.position == Vector3.zero)
        {
            Invoke("ReturnFromRealm0", 0.1f);
            return;
        }
        // Places the fighter so that its Ass point sits on the new door position.
        transform.position = (Vector2)InterloperDoor.inst.transform.position + ((Vector2)transform.position - fighter.Ass());
        InterloperDoor.inst.GetComponent<SpriteRenderer>().enabled = true;
        InterloperDoor.inst.Anim().SetAnimation("open");
        Invoke("ReturnFromRealm1", 0.4f);
    }

    Vector3 FindValidDoorPosition()
    {
        LayerMask stageMask = LayerMask.GetMask("Stage");

        // Makes up to 10 tries. Each one casts from a random x in the range -20 to 20 at height
        // 15, straight down for 30 units, against the Stage layer only.
        for (int i = 0; i < 10; i++)
        {
            Vector2 top = new Vector2(UnityEngine.Random.Range(-20f, 20f), 15f);

            RaycastHit2D rh = Physics2D.Linecast(top, top + Vector2.down * 30f, stageMask);

            if (rh.collider != null)
            {
                Vector3 doorPosition = rh.point;
                // The z value of 0.2 also makes a found point differ from Vector3.zero, the value
                // used to signal a failed search.
                doorPosition.z = 0.2f;
                return doorPosition;
            }
        }

        return Vector3.zero;
    }


    void ReturnFromRealm1()
    {
        // Clearing the flag makes ChildUpdate re-enable the collider, physics and control, and
        // fade the sprite back in.
        in_other_realm = false;
        InterloperDoor.inst.Anim().SetAnimation("close");
        Invoke("ReturnFromRealm2", 0.4f);
    }
    void ReturnFromRealm2()
    {
    }
}
