/*
 * Move set built around one squeaker toy: B throws it, Y lunges at it with a bite, and X charges
 * one or three forward bites and drops the toy at the fighter's feet. hasToy and lastThrown track
 * the toy. Throwing or dropping clears hasToy, and it returns on pickup through FriendlyTouch,
 * after a 2 second cleanup on ground, or once the toy object is gone. The coroutines set the
 * biting and charging flags that ChildUpdate turns into animations, and ChildUpdate also steers
 * the Y lunge hitbox with the stick until it connects. The nested AI unit picks among B, Y and
 * stick input for CPU play.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Poopy : MoveSet
{
    /// <summary>
    /// Off-stage with no jumps left and rising no faster than 4, it presses Y when the toy is above
    /// the fighter, or B aimed at the closest stage node. On stage with the toy out, it presses Y
    /// when the toy lines up with the target. Otherwise it presses B toward the target.
    /// </summary>
    public class AU_PoopyBY : AI_AbilityUnderstanding
    {
        private Poopy poopy;
        public AU_PoopyBY(Poopy _poopy)
        {
            poopy = _poopy;
        }
        protected override List<AI_ControlsDesire> _Output(Fighter me, Fighter target)
        {
            List<AI_ControlsDesire> result = new List<AI_ControlsDesire>();
            Vector2 tarPos = target.transform.position - me.transform.position;

            if (me.CheckGround(false, 0, 200) == false && me.Grounded() == false)
            {
                StageNode closest = StageNodeMap.ClosestNode(me.transform.position);
                if(closest != null)
                {
                    Vector2 dir = closest.Position() - (Vector2)me.transform.position;
                    if (me.HasAnotherJump() == false)
                    {
                        if (me.Rig().velocity.y <= 4)
                        {
                            if (poopy.Toy() != null && poopy.Toy().transform.position.y > me.transform.position.y)
                                result.Add(new AI_ControlsDesire("Y", 1));
                            else
                            {
                                result.Add(new AI_ControlsDesire("B",1));
                                result.Add(new AI_ControlsDesire("L_X", dir.x));
                                result.Add(new AI_ControlsDesire("L_Y", dir.y));
                            }
                        }
                    }
                }
            } else if (poopy.Toy() != null && poopy.hasToy == false)
            {
                Vector2 toy = poopy.Toy().transform.position - me.transform.position;
                // A dot product above 0.8 means the toy lies within about 37 degrees of the
                // target's direction; with the toy 10 away, the target must also be under 15 away.
                // Y is not pressed again while it is already held.
                if (Vector2.Dot(toy.normalized, tarPos.normalized) > 0.8f && tarPos.magnitude < toy.magnitude * 1.5f && !Controls.ButtonAtAll("Y", me.player))
                    result.Add(new AI_ControlsDesire("Y", 1));
            }
            else
            {
                result.Add(new AI_ControlsDesire("B", 1));
                result.Add(new AI_ControlsDesire("L_X", tarPos.x));
                result.Add(new AI_ControlsDesire("L_Y", tarPos.y));
            }

            return result;
        }
    }

    /// <summary>
    /// The one live toy; Toy() hands it to the AI, and any new throw or drop destroys the old one
    /// first.
    /// </summary>
    private GameObject lastThrown;
    

    private float timeSinceThrow;

    public SpriteRenderer bonesr;

    private AudioClip slashSound;
    
    private GameObject jetGo;
    private GameObject jetCharge;
    /// <summary>
    /// Countdown kept at 0.2 by X while charging; ChildUpdate plays the charge animation while it
    /// is positive.
    /// </summary>
    private float charging;
    private bool hasToy;

    /// <summary>
    /// Hitbox of the current Y lunge, steered in ChildUpdate until it registers a hit.
    /// </summary>
    private Hit last_launch_bite;

    /// <summary>
    /// Marks Y, X and B as overriding movement and sets cooldowns. It also scales stats: dash times
    /// 1.1, aerial dash times 0.4, jump times 0.7, with floatTime 0.
    /// </summary>
    protected override void Init()
    {
        hasToy = true;
        Y_overrideMovement = true;
        slashSound = FTools.GetClip("slash0");
        X_overrideMovement = true;

        B_overrideMovement = true;
        B_cooldown = 0.8f;

        X_cooldown = 0.1f;
        fighter.GetMoveStats().floatTime = 0;

        MoveStats ms = fighter.GetMoveStats();
        ms.dash *= 1.1f;
        ms.aerialDash *= 0.4f;

        ms.jump *= 0.7f;
    }

    public override void InformAI()
    {
        fighter.ai.Add(new AU_PoopyBY(this));
        // Registers the X bite toward each side, once with range 5 and false and once with range 7
        // and true.
        fighter.ai.Add(new AI_AU_DirectedAttack("X", Vector2.left, 20, 5, false, Vector2.left));
        fighter.ai.Add(new AI_AU_DirectedAttack("X", Vector2.right, 20, 5, false, Vector2.right));
        fighter.ai.Add(new AI_AU_DirectedAttack("X", Vector2.left, 20, 7, true, Vector2.left));
        fighter.ai.Add(new AI_AU_DirectedAttack("X", Vector2.right, 20, 7, true, Vector2.right));
        fighter.ai.Add(new AU_PoopyBY(this));
    }
    
    public GameObject Toy()
    {
        return lastThrown;
    }
    
    protected override void ChildUpdate()
    {
        timeSinceThrow += Time.deltaTime;
        // A toy thrown over 2 seconds ago is destroyed only while the fighter touches ground,
        // which returns it to hand.
        if(timeSinceThrow > 2 && lastThrown != null)
            if(fighter.TouchingGround())
            {
                Destroy(lastThrown.gameObject);
                lastThrown = null;
                hasToy = true;
            }
        // This also covers a toy destroyed elsewhere, since Unity compares destroyed objects equal
        // to null.
        if(lastThrown == null)
        {
            hasToy = true;
        }


        // The carried bone sprite mirrors the body's flips and shows only while the toy is held.
        bonesr.flipX = sr.flipX;
        bonesr.flipY = sr.flipY;
        bonesr.enabled = hasToy;

        
        // With no ability running, both flags are cleared so the standard animation takes over.
        if (fighter.GetCurrentAbility() == null)
        {
            biting = false;
            charging = 0;
        }
        
        charging -= Time.deltaTime;
        if (biting)
            anim.SetAnimation("bite", false);
        else if (charging > 0)
            anim.SetAnimation("charge", false);
        else
            StandardAnimationUpdate(string.Empty);

        // Once the lunge hitbox has hit, the fighter stops dead. Until then stick input bends its
        // direction at 4 per second and renormalizes it; full right at 60 fps adds about 0.067 per
        // frame.
        if(last_launch_bite != null)
            if(last_launch_bite.isActiveAndEnabled)
                if(last_launch_bite.HitsMade().Count > 0)
                {
                    last_launch_bite = null;
                    rig.velocity *= 0;
                }
                else if(Controls.LStick(player).magnitude > 0)
                {
                    last_launch_bite.direction += Controls.LStick(player) * Time.deltaTime * 4;
                    last_launch_bite.direction = last_launch_bite.direction.normalized;
                }
    }

    

    protected override void ChildReset()
    {
        biting = false;
    }

    protected override IEnumerator B(Vector2 stick)
    {
        // Throwing needs the toy in hand; without it the ability ends at once.
        if (hasToy == false) yield break;
        hasToy = false;
        if(lastThrown != null)
        {
            Destroy(lastThrown.gameObject);
            lastThrown = null;
        }
        FTools.PlaySound("squeaker0", 0.4f);
        timeSinceThrow = 0;
        
        GameObject toy = FTools.Create("Attacks/Squeaker");
        toy.transform.position = transform.position;
        toy.GetComponent<Hit>().parent = fighter;
        // A neutral stick throws straight up.
        if (stick.magnitude == 0)
            stick = new Vector2(0, 1);
        stick = stick.normalized;
        // Launch speed is 30 along the stick plus 10 upward; full right gives (30, 10).
        toy.GetComponent<Rigidbody2D>().velocity = stick * 30 + new Vector2(0,10);
        toy.GetComponent<Rigidbody2D>().angularVelocity = 500;
        lastThrown = toy;

        rig.velocity = Vector2.zero;
        // Sweeps fighter.direction through one full turn at 50 radians per second, about 0.13 s.
        // It starts at pi (pointing left) when sr.flipX is false and at 0 otherwise.
        float angle = 0;
        float tarAngle = Mathf.PI * 2;
        if (sr.flipX == false)
            angle = Mathf.PI;

        tarAngle += angle;
        while(angle < tarAngle)
        {
            angle += Time.deltaTime * 50;
            fighter.direction = new Vector2(Mathf.Cos(angle), Mathf.Sin(angle));
            yield return 1;
        }


    }

    private bool noHelplessAfterY = false;

    protected override IEnumerator Y(Vector2 stick)
    {
        // Y needs a toy out in the world to lunge at.
        if (lastThrown == null) yield break;
        noHelplessAfterY = false;
        FTools.PlaySound("woof0", 0.4f);

        {
            float speed = 35;
            float time = 0.6f;
            Vector2 target = lastThrown.transform.position;
            // Launches at speed 35 straight at the toy, and the bite hitbox points the same way
            // with power raised to 17.
            rig.velocity = (target - (Vector2)transform.position).normalized * speed;
            fighter.direction = rig.velocity.normalized;
            Hit h = MakeBiteHitbox(rig.velocity.normalized, 0.5f, 1);
            h.power = 17;
            h.radialPortion = 0.05f;
            last_launch_bite = h;

            // For 0.3 s gravityScale is forced back to 1 each frame.
            float t = 0.3f;
            while(t > 0)
            {
                yield return 1;
                rig.gravityScale = 1;
                t -= Time.deltaTime;
            }
        }
        if (noHelplessAfterY)
            noHelplessAfterY = false;
    }

    protected override IEnumerator X(Vector2 stick)
    {
        // t starts at 1 and rises 6 per second. Holding X keeps charging until t reaches 3, about
        // 0.33 s. A tap still charges until 1 + 6 * 0.15 = 1.9, about 0.15 s, because && binds
        // tighter than ||.
        float t = 1;

        float speed = 6;

        while (t < 3 && Controls.ButtonAtAll("X", player) || t < 1+speed * 0.15f)
        {
            rig.velocity = Vector2.MoveTowards(rig.velocity, Vector2.zero, Time.deltaTime * 50);
            yield return 1;
            charging = 0.2f;
            t += Time.deltaTime * speed;
        }

        int numbites = 1;
        
        // Only a charge held to the full 3 gives three bites.
        if (t >= 3)
            numbites = 3;

        biting = true;
        // Drops the held toy at the fighter's feet with no velocity.
        if (hasToy)
        {
            hasToy = false;
            if (lastThrown != null)
            {
                Destroy(lastThrown.gameObject);
                lastThrown = null;
            }
            timeSinceThrow = 0;

            GameObject toy = FTools.Create("Attacks/Squeaker");
            toy.transform.position = transform.position;
            toy.GetComponent<Hit>().parent = fighter;
            toy.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
            toy.GetComponent<Rigidbody2D>().angularVelocity = 100;
            lastThrown = toy;
        }

        // Each bite dashes at 18 toward the facing side (left when flipX is false) with a 0.35 s
        // hitbox at 0.45 strength. Gravity is held at 0 for 0.2 s and the fighter brakes in the
        // last 0.1 s. A stick beyond 0.6 either way turns the fighter before the next bite.
        for(int i = 0; i < numbites; i++)
        {
            float biteSpeed = 18;
            FTools.PlaySound("bite0", 0.4f);
            Vector2 direction = new Vector2(1,0);
            if (sr.flipX == false)
                direction = -direction;
            fighter.direction = direction;
            Vector2 velocity = direction * biteSpeed;
            rig.velocity = velocity;

            MakeBiteHitbox(velocity, 0.35f, 0.45f);
            anim.SetAnimation("bite", true);

            t = 0.2f;
            while (t > 0)
            {
                rig.gravityScale = 0;
                yield return 1f;
                t -= Time.deltaTime;
                if (t < 0.1f)
                    rig.velocity = Vector2.MoveTowards(rig.velocity, Vector2.zero, Time.deltaTime * 50);
            }
            if (Controls.LStick(player).x < -0.6f)
                sr.flipX = false;
            else if (Controls.LStick(player).x > 0.6f)
                sr.flipX = true;
        }
        // Recovery lasts up to 0.3 s with gravity restored and ends early on landing.
        rig.gravityScale = 1;
        t = 0.3f;
        rig.velocity *= 0;
        while(t > 0)
        {
            fighter.BeginOverridingMovement(false);
            yield return 1f;
            if (fighter.Grounded())
                break;
            t -= Time.deltaTime;
        }
        anim.SetAnimation("idle", false);
        biting = false;
    }

    protected override void CancelX()
    {
        biting = false;
    }



    private bool biting;
    private Hit lastbite;

    /// <summary>
    /// Only one bite hitbox exists at a time: the previous one is destroyed. The new one is
    /// parented at the fighter's origin with scale 2 and destroyed on hit. Power is 15 times mult
    /// and damage is scaled by mult, so an X bite has power 6.75.
    /// </summary>
    private Hit MakeBiteHitbox(Vector3 v, float t,float mult = 1)
    {
        if (lastbite != null)
            Destroy(lastbite.gameObject);
        Hit h = Hit.CreateHitbox(fighter, transform.position, 10);
        h.transform.rotation = transform.rotation;
        h.transform.localScale = Vector3.one * 2;
        h.direction = v;
        h.stayTime = t;
        h.transform.parent = transform;
        h.transform.localPosition = new Vector3(0,0,0);
        h.destroyOnHit = true;
        h.destroyObject = true;
        h.power = 15 * mult;
        h.damage *= mult;
        lastbite = h;
        return h;
    }

    /// <summary>
    /// The fighter's own toy is picked up only after 0.4 s in flight. Catching it in the air makes
    /// the fighter helpless.
    /// </summary>
    public override void FriendlyTouch(Hit h)
    {
        if (timeSinceThrow > 0.4f)
            if (h.gameObject == lastThrown)
            {
                hasToy = true;
                Destroy(h.gameObject);
                Bt = 0;
                FTools.PlaySound("pickup0", 0.4f);
                if (fighter.Grounded() == false)
                    fighter.MakeHelpless();
            }
    }
}
