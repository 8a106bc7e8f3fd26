/*
 * Drives a fighter whose moves build up and spend the spin of its model, as read from the model's
 * Oscillate rates. X charges spin: while X is held, for up to 4 seconds, stick motion between
 * frames is added to the rotation rates, and using the full time leaves the fighter helpless. Y
 * warps 13 units along the stick. The coroutine hands the target to FixedUpdate through mustWarp
 * and toWarp, and publishes warp_from and warp_to for OmenModel's warp routine. It waits until
 * that routine clears them, then releases a pulse scaled by the spin. B fires a shot on a quick
 * release or a laser when held, and either one brakes the spin and sets cooldown Bt from the spin
 * left. AU_Omen turns the same spin reading into AI button desires.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Omen : MoveSet
{
    /// <summary>
    /// The laser spawns at this object's position, not at the model's.
    /// </summary>
    public GameObject sightLine;
    /// <summary>
    /// Carries the Oscillate whose rates are the spin that every move reads and drains; it also
    /// gives the laser and shot their forward direction.
    /// </summary>
    public GameObject model;
    /// <summary>
    /// X reads its Oscillate from om's object, while the other moves read model's.
    /// </summary>
    OmenModel om;
    private Vector3 modelScale;
    /// <summary>
    /// Copied to the model's Oscillate every ChildUpdate; cleared on reset and when Y is cancelled.
    /// </summary>
    public bool spin_paused;
    ParticleSystem p_spark;
    ParticleSystem p_sparkle;
    /// <summary>
    /// Edge flag, so the random spin kick in ChildUpdate fires once per flail or lockout, not every
    /// frame.
    /// </summary>
    bool prevflailing = false;
    float WARP_INVIS_T;
    Vector3 flailingDirection = Vector3.zero;
    /// <summary>
    /// A zero vector doubles as "no warp" both in Y and in OmenModel's warp routine.
    /// </summary>
    public Vector3 warp_from = Vector3.zero;
    public Vector3 warp_to = Vector3.zero;
    /// <summary>
    /// Init runs before ChildReset and ChildUpdate, so om must be found here.
    /// </summary>
    protected override void Init()
    {
        om = GetComponentInChildren<OmenModel>();
        X_cooldown = 0.5f;
        modelScale = om.transform.localScale;
        Y_cooldown = 0.5f;
        X_overrideMovement = true;
        Y_overrideMovement = true;
    }
    public override void InformAI()
    {
        Debug.Log("Adding AI ability understandings.");
        // Registers AU_Omen so the AI can weigh Omen's moves.
        fighter.ai.Add(new AU_Omen(this));
    }
    /// <summary>
    /// Creates the two effects once, guarded by p_spark being null, parents them one unit toward
    /// negative z and leaves them stopped until X plays them.
    /// </summary>
    void InitParticles()
    {
        if (p_spark == null)
        {
            p_spark = FTools.Create("Effects/OmenSpark").GetComponent<ParticleSystem>();
            p_sparkle = FTools.Create("Effects/OmenSparkle").GetComponent<ParticleSystem>();
            p_spark.transform.parent = transform;
            p_spark.transform.localPosition = new Vector3(0, 0, -1f);
            p_sparkle.transform.parent = transform;
            p_sparkle.transform.localPosition = new Vector3(0, 0, -1f);
            p_sparkle.Stop();
            p_spark.Stop();
        }
    }
    protected override void ChildReset()
    {
        var os = model.GetComponent<Oscillate>();
        os.enabled = true;
        spin_paused = false;
        // Asks for a step toward zero a hundred times each rate's size, far more than enough to
        // end the spin.
        os.Slowdown(100);
        // Must run before the Stop calls, because a reset can come before X has ever created the
        // particles.
        InitParticles();
        p_sparkle.Stop();
        p_spark.Stop();
    }
    protected override void ChildUpdate()
    {
        var os = model.GetComponent<Oscillate>();
        os.spin_paused = spin_paused;

        // Being flung or locked out both count as being knocked around.
        if (fighter.Flailing() || fighter.lockoutTimer > 0)
        {
            if (!prevflailing)
            {
                prevflailing = true;
                flailingDirection = UnityEngine.Random.insideUnitSphere.normalized;
                // Kick size grows with lockout and speed: lockout 0.5 and speed 4 give 120 + 100 +
                // 200 = 420, spread over the axes by the random direction.
                Vector3 desSpeed = flailingDirection * (120 + fighter.lockoutTimer * 200 + rig.velocity.magnitude * 50);
                // Each axis is replaced only when the kick's component is larger in size, so a
                // faster existing spin is not slowed by being hit.
                if (Mathf.Abs(os.xr) < Mathf.Abs(desSpeed.x))
                {
                    os.xr = desSpeed.x;
                }
                if (Mathf.Abs(os.yr) < Mathf.Abs(desSpeed.y))
                {
                    os.yr = desSpeed.y;
                }
                if (Mathf.Abs(os.zr) < Mathf.Abs(desSpeed.z))
                {
                    os.zr = desSpeed.z;
                }
            }
        }
        else
        {
            // Re-arms the kick for the next flail.
            prevflailing = false;
        }
    }
    protected override IEnumerator X(Vector2 stick)
    {
        var os = om.GetComponent<Oscillate>();
        if (stick.magnitude < 0)
        {
            yield break;
        }
        p_spark.Play();
        p_sparkle.Play();
        AudioSource aud = FTools.PlaySound("pulse1", 0.4f);
        aud.pitch = 1.5f;
        // Charge cap in seconds; if it runs out, the fighter becomes helpless after the loop.
        var timer = 4f;
        Vector2 p_v = Vector2.zero;
        var beginning = true;
        while (Controls.ButtonAtAll("X", player))
        {
            // Eases velocity toward zero by 10 units per second, so the fighter hovers while
            // charging.
            rig.velocity = Vector2.MoveTowards(rig.velocity, Vector2.zero, Time.deltaTime * 10);
            var raw_stick1 = Controls.LStick(player);
            // On the first frame the previous sample counts as centred, so a stick already held
            // out counts as a flick.
            if (beginning) { raw_stick1 = Vector2.zero; beginning = false; }
            // One frame passes between the two samples, so their difference is this frame's stick
            // motion.
            yield return 1;
            var raw_stick2 = Controls.LStick(player);
            // Skips frames with zero deltaTime, which would divide by zero.
            if (Time.deltaTime > 0)
            {
                Vector2 a_d = (raw_stick2 - raw_stick1) / Time.deltaTime;
                // Outward stick speed clamped to 0..1, so pulling the stick inward adds no spin.
                // For example, 0.5 to 0.9 in 0.02 s is 20 per second, clamped to 1.
                float m_d = ((raw_stick2.magnitude - raw_stick1.magnitude) / Time.deltaTime);
                m_d = Mathf.Clamp(m_d, 0, 1);
                p_v = Vector2.Lerp(p_v, a_d, Time.deltaTime * 16);
                if (p_v.magnitude > 5)
                {
                    p_v = p_v.normalized * 5f;
                }
                var vm = p_sparkle.velocityOverLifetime;
                // Sparkle drift follows the spin at 1% of the rates, clamped to ±5; the y rate
                // drives x drift and the x rate drives y drift.
                vm.x = Mathf.Clamp(os.yr * 0.01f, -5, 5);
                vm.y = Mathf.Clamp(os.xr * 0.01f, -5, 5);
                // Vertical stick speed feeds rotation about x and horizontal speed feeds rotation
                // about y. For example, a_d.y = 20 with m_d = 1 adds 200 to xr.
                os.xr += a_d.y * m_d * 10f;
                os.yr += a_d.x * m_d * 10f;
                // Angle swept by the stick per second, times 15, feeds the z rate, so circling the
                // stick spins the model about z.
                float angle = FTools.AngleFromTo(raw_stick1, raw_stick2, false);
                angle /= Time.deltaTime;
                os.zr -= angle * 15;
            }
            timer -= Time.deltaTime;
            if (timer <= 0)
            {
                break;
            }
        }
        // Reached both on release and on timeout: a sound plays, sparks burst and the sparkle
        // stops.
        aud = FTools.PlaySound("pulse1", 0.4f);
        aud.pitch = 1.5f;
        p_spark.Play();
        p_sparkle.Stop();
        if (timer <= 0)
        {
            fighter.MakeHelpless();
        }
    }
    /// <summary>
    /// Returns a fixed 13 whatever os holds; the AI also uses it as its preferred distance.
    /// </summary>
    public static float YRange(Oscillate os)
    {
        return 13;
    }
    protected override IEnumerator Y(Vector2 stick)
    {
        rig.velocity = Vector2.zero;
        var range = YRange(model.GetComponent<Oscillate>());
        var t = 0.25f;
        // A nonzero stick always warps the full range; a zero stick warps in place.
        if(stick.magnitude > 0)
        {
            stick = stick.normalized;
        }
        // For example, position (2,3) with the stick up gives (2,16).
        Vector2 warpPoint = (Vector2)transform.position + stick * range;
        FTools.PlaySound("pulse1", 0.4f);
        // The move itself happens on the physics step in FixedUpdate, which clears mustWarp and
        // lets this loop go on.
        mustWarp = true;
        toWarp = warpPoint;
        // Tells OmenModel to hold the model at the old spot while the body has moved.
        warp_from = transform.position;
        warp_from = transform.position;
        while (mustWarp)
        {
            yield return 1;
        }
        // With both vectors nonzero, OmenModel plays its warp and then zeroes both, which releases
        // the next loop.
        warp_to = transform.position;
        yield return 1;
        while(warp_to.magnitude > 0 && warp_from.magnitude > 0)
        {
            yield return 1;
        }
        FTools.PlaySound("pulse1", 0.4f);
        transform.localScale = Vector3.one;
        Oscillate os = model.GetComponent<Oscillate>();
        // Pulse strength is spin / 1000 clamped to 0..4. Spin 1500 gives 1.5: a 0.095 s freeze,
        // scale ×2.5, power ×0.6 and damage +7.5.
        float pt = os.Magnitude() / 1000f;
        pt = Mathf.Clamp(pt, 0, 4);
        // With no spin there is no pulse.
        if(pt > 0)
        {
            FFF.ScreenFreeze(0.02f + pt * 0.05f);
            FTools.PlaySound("laser0", 0.4f);
            Hit omh = FTools.Create("Attacks/OmenPulse").GetComponent<Hit>();
            omh.transform.forward = -Vector3.forward;
            omh.transform.localScale *= (1f + pt);
            omh.transform.position = transform.position;
            // The pulse uses up all the spin.
            os.Slowdown(100000f);
            omh.parent = fighter;
            omh.hurtParent = false;
            omh.radialPortion = 1f;
            omh.power *= pt * 0.4f;
            omh.damage += pt * 5f;
        }

        fighter.MakeHelpless();
    }
    /// <summary>
    /// Carries out the warp that Y asked for through rig.MovePosition on the physics step; the
    /// model is re-centred and the fighter made helpless.
    /// </summary>
    private void FixedUpdate()
    {
        if (mustWarp)
        {
            rig.MovePosition(toWarp);
            rig.velocity = Vector2.zero;
            mustWarp = false;
            fighter.MakeHelpless();
            model.transform.localPosition = Vector3.zero;
        }
    }
    bool mustWarp;
    Vector2 toWarp;
    protected override void CancelY()
    {
        spin_paused = false;
    }
    /// <summary>
    /// Letting go of B within 0.2 s fires Shoot; holding it past that time fires the laser.
    /// </summary>
    protected override IEnumerator B(Vector2 stick)
    {
        float t = 0.2f;
        while (t > 0)
        {
            yield return 1;
            t -= Time.deltaTime;
            if (!Controls.ButtonHold("B", player))
            {
                var ie = Shoot(stick);
                // Runs Shoot to its end inside this coroutine, one frame per step.
                while (ie.MoveNext())
                    yield return 1;
                yield break;
            }
        }
        AudioSource aud = FTools.PlaySound("laser0", 0.4f);
        aud.pitch += UnityEngine.Random.Range(-0.2f, 0.2f);
        MainCameraPivot.shake = 0.1f;
        GameObject g = FTools.Create("Attacks/OmenLaser");
        OmenLaser ol = g.GetComponent<OmenLaser>();
        ol.parent = fighter;
        // The laser starts at sightLine, points along the model and is parented to it, so it
        // sweeps with the spin.
        ol.transform.position = sightLine.transform.position;
        ol.transform.forward = model.transform.forward;
        ol.transform.parent = model.transform;
        // Firing brakes the spin by 2.5%.
        model.GetComponent<Oscillate>().Slowdown(0.025f);
        t = 0.4f;
        while (t > 0)
        {
            yield return 1;
            t -= Time.deltaTime;
            // Laser power follows the spin every frame: magnitude / 600 clamped to 0..1, so 300
            // gives 0.5.
            ol.power = Mathf.Clamp(model.GetComponent<Oscillate>().Magnitude() / 600, 0, 1);
        }
        // Faster spin means a shorter cooldown: the multiplier lies in 1..500, so Bt lies between
        // about 0.302 and 1.3; spin 500 gives 10 and 0.4 s.
        Bt = 0.3f + 1/ CooldownMult();
    }
    float CooldownMult()
    {
        var os = model.GetComponent<Oscillate>();
        // Spin / 50, clamped so the cooldown maths never divides by less than 1.
        var v = os.Magnitude()/50f;
        v = Mathf.Clamp(v, 1f, 500f);
        return v;
    }
    IEnumerator Shoot(Vector2 stick)
    {
        anim.SetAnimation("shoot", false);
        Debug.Log("SS");
        FTools.PlaySound("blast2", 0.4f);
        if (stick.magnitude == 0)
        {
            stick = fighter.direction;
        }
        // The shot flies along the model's current 3D forward, so its aim comes from the spin, not
        // from the stick.
        Vector3 forward = model.transform.forward.normalized;
        rig.velocity *= 0;
        // Stops the fighter and turns off its gravity.
        rig.gravityScale = 0;
        Hit h = FTools.Create("Attacks/OmenShot").GetComponent<Hit>();
        h.parent = fighter;
        h.transform.position = transform.position + forward * 1.5f;
        h.hurtParent = false;
        h.stayTime = 4;
        h.transform.up = forward;
        // The planar speed comes from forward's x and y; the z part goes to OmenShot. For example,
        // forward (0.6,0,0.8) gives planar speed 12 and z speed 16.
        h.GetComponent<Rigidbody2D>().velocity = forward * 20;
        h.GetComponent<Rigidbody2D>().gravityScale = 0;
        h.direction = forward;
        h.GetComponent<OmenShot>().z_velocity = forward.z * 20;
        model.GetComponent<Oscillate>().Slowdown(0.01f);
        // Bt lies between about 0.0508 and 0.45, falling as the spin rises.
        Bt = 0.05f + 0.4f / CooldownMult();
        

        yield break;
    }

    /// <summary>
    /// Turns Omen's spin and the distance to the target into button and stick desires.
    /// </summary>
    public class AU_Omen : AI_AbilityUnderstanding
    {
        Omen omen;
        Oscillate os;
        Vector2 spindir = Vector2.zero;
        public AU_Omen(Omen _omen)
        {
            omen = _omen;
            button = "Y";
            os = omen.model.GetComponent<Oscillate>();
        }
        protected override List<AI_ControlsDesire> _Output(Fighter me, Fighter target)
        {
            float speed = os.Magnitude();
            Vector2 distance = target.transform.position - me.transform.position;
            List<AI_ControlsDesire> desires = new List<AI_ControlsDesire>();
            // Below a spin of 400, or while X is running, the AI builds spin.
            if(speed < 400 || me.GetCurrentAbilityButton().Equals("X"))
            {
                // When idle, it picks a new random flick direction and presses X.
                if (me.GetCurrentAbilityButton().Equals(string.Empty) && !Controls.ButtonAtAll("X", me.player) && me.GetCurrentAbility() == null)
                {
                    spindir = UnityEngine.Random.insideUnitCircle.normalized;
                    desires.Add(new AI_ControlsDesire("X", 1));
                }
                else if(!Controls.ButtonAtAll("X", me.player) || me.GetCurrentAbility() != null)
                {
                    // sin(2t) < 0 holds X for half of each 3.14 s cycle. Inside it, sin(50t)
                    // switches the stick between spindir and centre about every 0.063 s, giving
                    // the flicks that X turns into spin.
                    if(Mathf.Sin(Time.timeSinceLevelLoad * 2) < 0)
                    {
                        desires.Add(new AI_ControlsDesire("X", 1));
                        if(Mathf.Sin(Time.timeSinceLevelLoad * 50) < 0)
                        {
                            desires.Add(new AI_ControlsDesire("L_X", spindir.x));
                            desires.Add(new AI_ControlsDesire("L_Y", spindir.y));
                        }
                        else
                        {
                            desires.Add(new AI_ControlsDesire("L_X", 0));
                            desires.Add(new AI_ControlsDesire("L_Y", 0));
                        }
                    }
                }
            }
            else if (me.GetCurrentAbilityButton().Equals("B"))
            {
                // While a B move is running, it keeps holding B and aims at the target.
                desires.Add(new AI_ControlsDesire("B", 1));
                desires.Add(new AI_ControlsDesire("L_X", distance.x));
                desires.Add(new AI_ControlsDesire("L_Y", distance.y));
            }
            else if (distance.magnitude > (Omen.YRange(os) - 1) && distance.magnitude < (Omen.YRange(os) + 1) || me.GetCurrentAbilityButton().Equals("Y"))
            {
                // Within 1 of the warp range (12 to 14), or during Y, it presses Y toward the
                // target.
                desires.Add(new AI_ControlsDesire("Y", 1));
                desires.Add(new AI_ControlsDesire("L_X", distance.x));
                desires.Add(new AI_ControlsDesire("L_Y", distance.y));
            }
            else if (distance.magnitude < 40)
            {
                // Gives no B desire while no ability is running and B is still held, so B is let
                // go before it is pressed again.
                if (me.GetCurrentAbility() == null && Controls.ButtonAtAll("B", me.player))
                {

                }
                else
                {
                    desires.Add(new AI_ControlsDesire("B", 1));
                }

                desires.Add(new AI_ControlsDesire("L_X", distance.x));
                desires.Add(new AI_ControlsDesire("L_Y", distance.y));
            }
            // Empty when the target is far and the spin is already fast.
            return desires;
        }
    }
}
