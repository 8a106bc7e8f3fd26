/*
 * Move set built around a throwable ball. B throws the ball when it is held, or detonates the one
 * that is out. Holding X hovers, pulls the ball in and charges, then spikes it on release if it is
 * within reach. Y warps, snapping onto the ball when aimed near it and relaunching it on arrival.
 * ChildUpdate recomputes hasBall from the ball reference and a respawn timer, auto-explodes stale
 * balls and ties the ball's Hit direction, power and damage to its speed. Y hands the warp to
 * FixedUpdate through mustWarp and toWarp. The nested AI class reads those same fields to pick
 * inputs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Volleybrawler : MoveSet
{

    /// <summary>
    /// The thrown ball instance; it is null while held and after it explodes.
    /// </summary>
    GameObject ball;
    /// <summary>
    /// Seconds since hasBall became false. ContactWithBall refuses a spike during the first 0.2 s.
    /// </summary>
    float timeSinceThrow;
    /// <summary>
    /// Set to 0 on a throw and to 1.4 on an explosion, then lowered every frame. While the ball is
    /// out it runs negative, so -4 means four seconds after the throw.
    /// </summary>
    float ballRespawn;
    bool spiking;
    ParticleSystem p_charging;
    ParticleSystem p_aiming;
    [HideInInspector]
    public bool hasBall;
    /// <summary>
    /// Last frame's hasBall, so the pickup sound plays only on the false-to-true edge.
    /// </summary>
    bool prevHasBall = true;

    /// <summary>
    /// Set by Y and consumed by FixedUpdate. The AI also reads it to avoid smacking mid-warp.
    /// </summary>
    [HideInInspector]
    public bool mustWarp;
    [HideInInspector]
    public Vector2 toWarp;
    /// <summary>
    /// True while X is held. ChildUpdate zeroes the ball's gravity scale during that time.
    /// </summary>
    bool pulling;

    /// <summary>
    /// Counts down after a warp starts; at zero, ChildUpdate restores full scale.
    /// </summary>
    float WARP_INVIS_T;
    /// <summary>
    /// Negative means not captured yet. The first frame with a live ball stores the ball's own
    /// gravity scale so it can be restored after pulling.
    /// </summary>
    float ballgrav = -1; 
    protected override void Init()
    {
        Y_cooldown = 1f;
        Y_overrideMovement = true;
        mStats.floatTime = 0.8f;
        // Destroying any ball out and setting both flags true makes a reset fighter start holding
        // the ball, without a pickup sound.
        if (ball != null)
        {
            Destroy(ball);
        }
        hasBall = true;
        prevHasBall = true;
        X_overrideMovement = true;
        SetParticles();
    }
    public override void InformAI()
    {
        fighter.ai.Add(new AU_Vanesza(this));

    }
    void SetParticles()
    {
        // The null check means repeated calls from Init and ChildReset create the effects only
        // once.
        if (p_charging == null)
        {
            p_charging = FTools.Create("Effects/VanessaSparkle").GetComponent<ParticleSystem>();
            p_charging.transform.parent = transform;
            p_charging.transform.localPosition = new Vector3(0, 0, 0.5f);
            p_aiming = FTools.Create("Effects/VanessaAim").GetComponent<ParticleSystem>();
            p_aiming.transform.parent = transform;
            p_aiming.transform.localPosition = new Vector3(0, 0, 0.5f);
        }
    }
    protected override void ChildReset()
    {
        SetParticles();
        p_charging.Stop();
        p_aiming.Stop();
    }

    protected override void ChildUpdate()
    {
        WARP_INVIS_T -= Time.deltaTime;
        if (WARP_INVIS_T <= 0f)
        {
            transform.localScale = Vector3.one;
        }
        ballRespawn -= Time.deltaTime;
        // hasBall becomes true only after the ball is gone and the respawn delay has run out.
        // Example: after an explosion it takes 1.4 s.
        hasBall = ball == null && ballRespawn <= 0;
        // A ball left out four seconds (counted from the throw) explodes by itself.
        if (ball != null && ballRespawn <= -4f)
        {
            // StartCoroutine runs ExplodeBall up to its first yield at once, so the ball is
            // destroyed and the 1.4 s respawn is set before ball is cleared here.
            StartCoroutine(ExplodeBall(Vector2.zero));
            ball = null;
        }
        if (fighter.GetCurrentAbility() == null)
        {
            p_charging.Stop();
            p_aiming.Stop();
        }

        if (hasBall)
        {
            if (!prevHasBall)
            {
                FTools.PlaySound("pickup0", 0.4f);
            }
            timeSinceThrow = 0;
        }
        else
        {
            timeSinceThrow += Time.deltaTime;
        }
        prevHasBall = hasBall;

        // Skipped while a throw or spike plays or while charging, so those animations are not
        // overwritten.
        if (!spiking && !p_charging.isPlaying)
        {
            string state = string.Empty;
            if (hasBall)
            {
                state = "ball";
            }
            StandardAnimationUpdate(state);
        }

        if (ball != null)
        {
            if (ballgrav < 0f)
            {
                ballgrav = ball.GetComponent<Rigidbody2D>().gravityScale;
            }
            if (pulling)
            {
              ball.GetComponent<Rigidbody2D>().gravityScale = 0f;
            }
            else
            {
                ball.GetComponent<Rigidbody2D>().gravityScale = ballgrav;
            }
            Rigidbody2D r = ball.GetComponent<Rigidbody2D>();
            ball.GetComponent<Hit>().direction = r.velocity.normalized;
            // A nearly still ball (speed under 1) hits radially; a moving one hits along its
            // travel direction.
            if (r.velocity.magnitude < 1f)
            {
                ball.GetComponent<Hit>().radialPortion = 1f;
            }
            else
            {
                ball.GetComponent<Hit>().radialPortion = 0f;
            }
            Hit h = ball.GetComponent<Hit>();
            // The targets are half and a quarter of the ball's speed, with steps scaled by frame
            // time. Example: at speed 40 the targets are power 20 and damage 10.
            h.power = FTools.FloatMoveToward(h.power, r.velocity.magnitude / 2f, Time.deltaTime * 50f);
            h.damage = FTools.FloatMoveToward(h.damage, r.velocity.magnitude / 4f, Time.deltaTime * 40f);
        }

    }
    private void FixedUpdate()
    {
        // The warp is applied here in the physics step with MovePosition. Clearing mustWarp
        // releases the Y coroutine, which is waiting on it.
        if (mustWarp)
        {
            rig.MovePosition(toWarp);
            rig.velocity = Vector2.zero;
            mustWarp = false;
            fighter.MakeHelpless();
        }
    }
    protected override IEnumerator X(Vector2 stick)
    {
        return Smack(stick);
    }
    protected override IEnumerator B(Vector2 stick)
    {
        // If no ball is out and the respawn is done, B throws. Otherwise it detonates; with no
        // ball during the respawn delay, ExplodeBall does nothing.
        if (hasBall)
        {
            return ThrowBall(stick);
        }
        return ExplodeBall(stick);
    }
    private IEnumerator ExplodeBall(Vector2 stick) {
        if (ball != null)
        {
            // Swaps the ball for an explosion hitbox and starts the 1.4 s respawn delay.
            GameObject explosion = FTools.Create("Hitboxes/Explosion");
            explosion.transform.position = ball.transform.position;
            Destroy(ball);
            ball = null;
            ballRespawn = 1.4f;
            yield break;
        }
    }
    IEnumerator Smack(Vector2 stick)
    {
        //Only works while the ball is out
        if (hasBall)
        {
            yield break;
        }
        float charge = 0;
        p_charging.Play();
        p_aiming.transform.right = stick+new Vector2(0.05f,0.05f);
        p_aiming.Play();
        float st = 0;
        Rigidbody2D ballRig = null;
        anim.SetAnimation("aerial", false);
        // ballRig stays null if no live ball exists, so the pull in the loop is skipped.
        if (!hasBall && ball != null && ball.gameObject.activeSelf)
        {
            ballRig = ball.GetComponent<Rigidbody2D>();
        }
        pulling = true;
        float current_scale = 1f;

        if (ball != null)
        {
            current_scale = ball.transform.localScale.x / 1.5f;
        }
        // Bigger balls charge longer. Example: a ball of x scale 3 gives current_scale 2, so maxT
        // is 2 s and the aim particles run at half speed.
        float maxT = 1f*current_scale;
        var main = p_aiming.main;
        main.simulationSpeed = 1 / current_scale;

        // While X is held, the stick re-aims and the fighter hops if grounded, then hovers with
        // gravity 0.1 and damped velocity. A ball within 20 units is dragged toward her, and a
        // charge sound ticks every 0.25 s, its pitch rising from 0.7 to 1.3.
        while (Controls.ButtonHold("X", player)) {
            if (Controls.LStick(player).magnitude > 0)
            {
                //She DOES float here
                stick = Controls.LStick(player);
               p_aiming.transform.right =  stick.normalized;
            }
            if (fighter.TouchingGround())
            {
                rig.velocity = new Vector2(0, 20);
            }
            rig.gravityScale = 0.1f;
            rig.velocity = Vector2.MoveTowards(rig.velocity, Vector2.zero,Time.deltaTime*8f);
            if (ballRig!=null && Vector2.Distance(ballRig.position, transform.position) < 20f){
                // The target velocity is 30 times the offset to the fighter, approached by at most
                // 200 per second.
                ballRig.velocity = Vector2.MoveTowards(ballRig.velocity, ((Vector2)transform.position - ballRig.position)*30, Time.deltaTime * 200f);
            }
            st-= Time.deltaTime;
            if (st <= 0)
            {
                st += 0.25f;
               AudioSource a = FTools.PlaySound("charge1", 0.4f);
                a.pitch = 0.7f + (charge/maxT) * 0.6f;
            }

            charge += Time.deltaTime;
            // Reaching maxT ends the loop even while X is still held.
            if (charge > maxT)
            {
                charge = maxT;
                break;
            }
            yield return 1;
        }
        pulling = false;
        p_charging.Stop();
        p_aiming.Stop();
        p_aiming.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
        // charge becomes a 0 to 1 fraction. Example: releasing after 0.5 s with maxT 1 gives 0.5.
        charge /= maxT;
        // If the ball was just thrown or is out of reach, the charge is spent with no spike.
        if (!ContactWithBall())
        {
            yield break;
        }
        rig.velocity = Vector2.zero;
        ball.transform.position = transform.position;
        FTools.Create("Effects/SmallHit").transform.position = ball.transform.position;
        // The growth is added to the scale vector's length, keeping its proportions. At charge 1
        // the length grows by 5.
        float size = ball.transform.localScale.magnitude;
        size += charge * 5f;
        ball.transform.localScale = ball.transform.localScale.normalized * size;
        FFF.ScreenFreeze(0.04f + charge * 0.55f);
        GameObject impact = FTools.Create("Effects/GreatImpact");
        impact.transform.position = transform.position;
        impact.transform.up = stick;
        impact.transform.localScale *= charge;
        FTools.PlaySound("blast2", 0.4f);
        MainCameraPivot.shake = 0.1f;
        // Example at charge 0.5: the velocity is 60 times the stick vector, with power 25 and
        // damage 25.
        ball.GetComponent<Rigidbody2D>().velocity = stick * (35f + charge * 50f);
        ball.GetComponent<Hit>().power = 10f + 30f * charge;
        ball.GetComponent<Hit>().damage = 15 + 20f * charge;
        ball.GetComponent<Hit>().ResetHits(false);
        ball.GetComponent<Hit>().ResetTimer();
        // f turns a full 2π at 80 rad/s, about 0.08 s, starting from π or from 0 when flipped.
        // spiking holds for that time so the animation stays.
        float f = 0;
        float t = Mathf.PI * 2f;
        if (!sr.flipX)
        {
            f = Mathf.PI;
        }
        t += f;
        fighter.direction = stick;
        anim.SetAnimation("spike", false);
        spiking = true;
        while (f < t)
        {
            f += Time.deltaTime * 80f;
            yield return 1;
        }
        spiking = false;
        yield break;
    }

    
    bool ContactWithBall()
    {
        // A spike needs at least 0.2 s since the throw, a ball that is out, and a distance within
        // 2.7 units.
        if (timeSinceThrow < 0.2f || ball == null || hasBall)
        {
            Debug.Log("..");
            return false;
        }
        float hitDistance = 2.7f;
        if (Vector2.Distance(ball.transform.position, transform.position) <= hitDistance)
        {
            return true;
        }
        else
        {
            Debug.Log("....");
            return false;
        }
    }
    IEnumerator ThrowBall(Vector2 stick)
    {

        FTools.PlaySound("squeaker0", 0.4f);
        float f = 0f;
        float t = Mathf.PI * 2f;
        if (!sr.flipX)
        {
            f = Mathf.PI;
        }
        t += f;
        // With no stick input, the throw follows the current motion before passing through
        // ForceDirection.
        if (stick.magnitude < 0.1f)
        {
            stick = rig.velocity.normalized;
        }
        stick = ForceDirection(stick).normalized;
        GameObject g = FTools.Create("Attacks/Ball");
        g.transform.position = transform.position;
        g.GetComponent<Hit>().parent = fighter;
        g.GetComponent<Rigidbody2D>().velocity = stick * 15f;
        g.GetComponent<Rigidbody2D>().angularVelocity = 1000f;
        ball = g;
        // Zero starts the out-of-hand clock that ChildUpdate drives negative toward the -4
        // auto-explode.
        ballRespawn = 0f;
        rig.velocity = Vector2.zero;
        spiking = true;
        fighter.direction = stick;
        anim.SetAnimation("spike", false);
        // This spin lasts 2π at 50 rad/s, about 0.13 s.
        while (f < t)
        {
            f += Time.deltaTime * 50f;
            yield return 1;
        }
        spiking = false;
        Xt = 0.35f;
        yield break;
    }

    protected override IEnumerator Y(Vector2 stick)
    {
        rig.velocity = Vector2.zero;
        float range = 10f;
        float t = 0.25f;
        // The default target is 10 units along the stick from the rigidbody position.
        Vector2 warpPoint = rig.position + stick * range;
        bool hitBall = false;
        //Ball Warp check
        if (ball != null)
        {
            //Auto-target ball (Takes priority no matter what)
            if (Vector2.Distance(warpPoint, ball.transform.position) < 2)
            {
                // Aiming within 2 units of the ball snaps to where the ball will be after the 0.25
                // s warp delay at its current velocity.
                warpPoint = (Vector2)(ball.transform.position) + (ball.GetComponent<Rigidbody2D>().velocity * t);
                hitBall = true;
            }

            else if (stick.magnitude < 0.05f || Vector2.Distance(stick.normalized, ((Vector2)ball.transform.position - (Vector2)transform.position).normalized) < 0.45f)
            {
                //At least in her hemisphere
                if (((Vector2)ball.transform.position - (Vector2)transform.position).magnitude < range)
                {
                    // Reached when the stick is idle or its unit direction is within 0.45 of the
                    // unit direction to the ball (about 26 degrees apart), and the ball is closer
                    // than range.
                    warpPoint = (Vector2)ball.transform.position + (ball.GetComponent<Rigidbody2D>().velocity * t);
                    hitBall = true;
                }
            }

        }

        FTools.PlaySound("blast1", 0.4f);
        FTools.Create("Effects/Warp").transform.position = transform.position + new Vector3(0, 0, -0.1f);
        // FixedUpdate performs the move. Shrinking to 0.01 hides the fighter, and WARP_INVIS_T
        // restores the scale in ChildUpdate if this coroutine does not first.
        mustWarp = true;
        toWarp = warpPoint ;
        transform.localScale = Vector3.one * 0.01f;
        WARP_INVIS_T = 0.25f;
        Vector2 between = ((Vector2)transform.position + warpPoint) / 2f;
        GameObject explode = FTools.Create("Effects/GreatImpact");
        explode.transform.position = between;
        explode.transform.right = toWarp-(Vector2)transform.position;
        explode.transform.localScale *= 0.5f;
        // Waits the 0.25 s delay, then for FixedUpdate to consume mustWarp, then one more frame so
        // the arrival effects use the new position.
        while (t > 0f)
        {
            t -= Time.deltaTime;
            yield return 1;
        }
        while (mustWarp)
        {
            yield return 1;
        }

        yield return 1;
        FTools.Create("Effects/Warp").transform.position = transform.position + new Vector3(0, 0, -0.1f);
        FTools.PlaySound("blast1", 0.4f);
        transform.localScale = Vector3.one;

        if (hitBall && ball != null)
        {
            FFF.ScreenFreeze(0.12f);
            FTools.PlaySound("blast2", 0.4f);
            MainCameraPivot.shake = 0.1f;
            FTools.Create("Effects/SmallHit").transform.position = ball.transform.position;
            // The relaunch uses the live stick, not the warp aim: 30 times its vector, with fixed
            // power 35 and damage 15. A zero stick leaves the ball still.
            stick = Controls.LStick(player);
            ball.transform.position = transform.position;
            ball.GetComponent<Rigidbody2D>().velocity = stick * 30;
            ball.GetComponent<Hit>().power = 35f;
            ball.GetComponent<Hit>().damage = 15f;
            ball.GetComponent<Hit>().ResetHits(false);
            ball.GetComponent<Hit>().ResetTimer();
            float f = 0;
            float tf = Mathf.PI * 2f;
            if (!sr.flipX)
            {
                f = Mathf.PI;
            }
            tf += f;
            while (f < tf)
            {
                f += Time.deltaTime * 80f;
                // fighter.direction sweeps a full circle during the spin.
                fighter.direction = new Vector2(Mathf.Cos(f), Mathf.Sin(f));
                yield return 1;
            }
        }


    }

    public class AU_Vanesza : AI_AbilityUnderstanding
    {
        Volleybrawler vb;
        public AU_Vanesza(Volleybrawler _vb)
        {
            vb=_vb;
            button = "Y";
        }
        protected override List<AI_ControlsDesire> _Output(Fighter me, Fighter target)
        {
            List<AI_ControlsDesire> c = new List<AI_ControlsDesire>();
            Vector2 toTarget = target.transform.position - me.transform.position;
            
            // Holding the ball: press B aimed up and horizontally toward the target, unless B is
            // already down.
            if (vb.hasBall)
            {
                //Have we thrown already?
                if (!Controls.ButtonAtAll("B", me.player))
                {
                    c.Add(new AI_ControlsDesire("B", 1f));
                    c.Add(new AI_ControlsDesire("L_X", toTarget.x));
                    c.Add(new AI_ControlsDesire("L_Y", 1f));
                }
            }
            else if (vb.ball != null )
            {
                Vector2 toBall = vb.ball.transform.position - me.transform.position;
                Vector2 ballToTarget = target.transform.position-vb.ball.transform.position;
                //Do not smack if resolving warp
                if (vb.mustWarp)
                {
                    // During a warp that locks onto the ball, steer the stick from the ball toward
                    // the target, so the relaunch on arrival aims at the target.
                    if((vb.toWarp - ((Vector2)vb.ball.transform.position)).magnitude < 2f)
                    {

                        c.Add(new AI_ControlsDesire("L_X", ballToTarget.x));
                        c.Add(new AI_ControlsDesire("L_Y", ballToTarget.y));
                    }
                }
                //Randomly dodge while grounded
                else if (me.Grounded() && UnityEngine.Random.Range(0, 5) == 0)
                {
                    // Range(0, 5) on ints excludes 5, so this is a 1-in-5 chance per call while
                    // grounded.
                    c.Add(new AI_ControlsDesire("A", 1f));
                }
                //Warp towards ball if it is farther than the target, and Y is NOT on cooldown
                else if (toBall.magnitude > ballToTarget.magnitude
                    && vb.Yt <= 0f
                    && !Controls.ButtonAtAll("X", me.player))
                {
                    // Warps when the ball is farther from her than from the target, Yt is at or
                    // below zero and X is not held.
                    c.Add(new AI_ControlsDesire("Y", 1f));
                    c.Add(new AI_ControlsDesire("L_X", toBall.x));
                    c.Add(new AI_ControlsDesire("L_Y", toBall.y));
                }
                //If close, hit; with a big or less close ball, pulse the charge

                else if (  toBall.magnitude < 9f)
                {
                    if (  vb.ball.transform.localScale.x > 3f
                        || toBall.magnitude > 4f)
                    {
                        // Sin(t*20) is negative half the time, so X pulses in roughly 0.16 s
                        // holds, and each release spikes.
                        if (Mathf.Sin(Time.timeSinceLevelLoad*20f) < 0)
                        {
                            c.Add(new AI_ControlsDesire("X", 1f));
                            c.Add(new AI_ControlsDesire("L_X", toTarget.x));
                            c.Add(new AI_ControlsDesire("L_Y", toTarget.y));
                        }
                    }
                    else
                    {
                        c.Add(new AI_ControlsDesire("X", 1f));
                        c.Add(new AI_ControlsDesire("L_X", toTarget.x));
                        c.Add(new AI_ControlsDesire("L_Y", toTarget.y));
                    }

                }
                //At medium range, pulse the charge more slowly
                else if(toBall.magnitude < 20f)
                {
                    // Sin(t*8) stays above -0.4 for about 63% of each 0.79 s cycle, giving longer
                    // holds.
                    if (Mathf.Sin(Time.timeSinceLevelLoad*8f) > -0.4f)
                    {
                        c.Add(new AI_ControlsDesire("X", 1f));
                        c.Add(new AI_ControlsDesire("L_X", toTarget.x));
                        c.Add(new AI_ControlsDesire("L_Y", toTarget.y));
                    }
                }
                //Far, just charge up (Hold X)
                else
                {
                    c.Add(new AI_ControlsDesire("X", 1f));
                    c.Add(new AI_ControlsDesire("L_X", toTarget.x));
                    c.Add(new AI_ControlsDesire("L_Y", toTarget.y));
                }
            }

            return c;
        }
    }
}
