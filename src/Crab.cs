/*
 * The crab fighter's moves on top of MoveSet. X slashes up or sideways. B burrows, moves
 * underground and bursts out with a hitbox. Y blows bubbles on the ground or rides a growing
 * balloon in the air. The slashing, dig and bubbling flags set by these coroutines choose
 * ChildUpdate's animation path. They are cleared, and the collider that burrowing disables is
 * re-enabled, whenever the fighter stops using an ability.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Crab : MoveSet{

	Vector3 spritehome;
    float basespd;

    Collider2D underground_collider;

	/// <summary>
	/// Scales stats once: aerial dash halved, jump at 70% and jump hold at 150%. basespd keeps the
	/// unscaled dash so ChildUpdate can restore it after bubbling slows it.
	/// </summary>
	protected override void Init(){
        mStats.aerialDash *= 0.5f;
        
        mStats.jump *= 0.7f;
        mStats.jumpHold *= 1.5f;

        X_cooldown = 0.05f;

        B_overrideMovement = true;

        spritehome = sr.transform.localPosition;

        Y_overrideMovement = false;
        stagemask = LayerMask.GetMask("Stage");

        basespd = mStats.dash;
    }

    LayerMask stagemask;

    public override void InformAI() {
        Debug.Log("Adding AI ability understandings.");
        fighter.ai.Add(new AI_AU_DirectedAttack("X",
            Vector2.left, 20f, 4f, false, Vector2.left));
        fighter.ai.Add(new AI_AU_DirectedAttack("X",
            Vector2.right, 20f, 4f, false, Vector2.right));
    }

    bool slashing, dig, bubbling;

    protected override void ChildUpdate(){
        Vector3 newpos = spritehome;

        // Any ability end clears all three flags and re-enables the collider, so a burrow cut
        // short by other paths still restores it.
        if (!fighter.UsingAbility()) {
            slashing = false;
            dig = false;
            bubbling = false;
            this.GetComponent<Collider2D>().enabled = true;
        }

        if ((!slashing)&&(!dig)&&(!bubbling)) {
            StandardAnimationUpdate();
        }else{

            if (sr.GetComponent<AnimSet>().done){
                slashing = false;
            }

            if (bubbling) {
                
                if (rig.velocity.x != 0f) {
                    if (Controls.LStick(player).x != 0f){
                        // Bobs the sprite while walking and bubbling. FloorToInt(sin - 0.01) is
                        // mostly 0 or -1: sin 0.5 gives 0, and sin -0.3 gives -1, a drop of 1/16
                        // unit.
                        newpos += new Vector3(0f,
                            Mathf.FloorToInt(Mathf.Sin(Time.timeSinceLevelLoad * 10f) - 0.01f) / 16f,
                            0f);
                    }
                }
            }
        }


        if (bubbling){
            // Bubbling walks at 65% speed, e.g. a base dash of 10 becomes 6.5.
            mStats.dash = basespd * 0.65f;
        }else{
            mStats.dash = basespd;
        }


        // Recomputed every frame from the grounded state, which matches the choice Y makes when it
        // starts.
        Y_overrideMovement = !fighter.Grounded();





        sr.transform.localPosition = newpos;
	}

	protected override void ChildReset(){
		slashing = false;
        this.GetComponent<Collider2D>().enabled = true;
        dig = false;
	}

    protected override IEnumerator X(Vector2 stick) {
        // A stick pushed more than halfway up picks the upward slash; anything else slashes
        // sideways.
        if (stick.y > 0.5f) {
            return UpSlash();
        }else{
            return GroundSlash();
        }
    }

    IEnumerator UpSlash() {
        sr.GetComponent<AnimSet>().SetAnimation("upslash", true);
        slashing = true;
        // Both slashes wait 0.1 s into their animation before spawning the CrabSlash hit and its
        // sound.
        float t = 0.1f;

        while (t > 0f) {
            t -= Time.deltaTime;
            yield return 1;
        }
        
        GameObject slash = FTools.Create("Attacks/CrabSlash");
        slash.transform.position = this.transform.position + new Vector3(0f, 0.6f, 0f);
        slash.GetComponent<Hit>().parent = fighter;
        slash.GetComponent<Hit>().direction = Vector2.up;

        FTools.PlaySound("slash0", 0.4f);
    }

    IEnumerator GroundSlash() {
        // The slash goes 1 unit toward +x when the sprite is flipped and toward -x otherwise. Its
        // direction is that offset's unit vector.
        Vector3 off = new Vector3(1f, 0f, 0f);
        if (!sr.flipX) { off = -off; }
        sr.GetComponent<AnimSet>().SetAnimation("groundslash", true);
        slashing = true;
        float t = 0.1f;

        while (t > 0f) {
            t -= Time.deltaTime;
            yield return 1;
        }

        GameObject slash = FTools.Create("Attacks/CrabSlash");
        slash.transform.position = this.transform.position + off;
        slash.GetComponent<Hit>().parent = fighter;
        slash.GetComponent<Hit>().direction = off.normalized;

        FTools.PlaySound("slash0", 0.4f);
    }

    float underground_radius = 0.5f;
    float underground_forgiveness = 0.05f;

    /// <summary>
    /// Casts 2 units down from a point 0.5 to one side, against the Stage layer. It passes if any
    /// hit is the given collider or lies within 0.05 of the given height. B uses it to stop the
    /// burrowed crab at edges.
    /// </summary>
    bool CheckGround(bool left, Collider2D checkfor, float checkforY) {
        float xoff = underground_radius;
        if (left) { xoff = -xoff; }
        Vector2 s = transform.position + new Vector3(xoff, 0f, 0f);
        Vector2 e = s + Vector2.down * 2f;

        RaycastHit2D[] hit = Physics2D.LinecastAll(s, e, stagemask);
        for (int i = 0; i < hit.Length; i++) {
            Vector2 p = hit[i].point;
            Collider2D c = hit[i].collider;
            if (  (c == checkfor) ||  (Mathf.Abs(p.y - checkforY) <= underground_forgiveness)  )
            {
                return true;
            }
        }
        return false;
    }

    protected override IEnumerator B(Vector2 stick) {
        // Three phases: a 0.3 s dig that restarts whenever the footing is bad, a timed underground
        // phase, and an upward burst. Releasing B during the dig aborts without a burst.
        if (!fighter.Grounded()) { yield break; }
        
        dig = true;
        rig.velocity = Vector2.zero;
        sr.GetComponent<AnimSet>().SetAnimation("dig", false);
        
        float at = 0.01f;
        FTools.Create("Effects/Dig").transform.position = fighter.Ass();


        float t = 0.3f;
        yield return 1;

        float refreshtimer = 0.1f;
        while (t > 0f) {
            at -= Time.deltaTime;
            if (at < 0f) {
                FTools.PlaySound("charge1", 0.4f);
                at = 0.08f;
            }

            t -= Time.deltaTime;

            if (!Controls.ButtonHold("B", player)) {
                dig = false;
                yield break;
            }

            refreshtimer -= Time.deltaTime;
            // Footing is checked every 0.1 s and again when t runs out. The dig therefore finishes
            // only after a full 0.3 s with the same ground under both sides; a failed check
            // restarts the animation and the timer.
            if ((refreshtimer <= 0f)||(t <= 0f)){
                Collider2D ground = fighter.GetCurrentGround();
                refreshtimer = 0.1f;
                if ((ground == null)||(!fighter.Grounded())){
                    anim.SetAnimation("dig", true);
                    t = 0.3f;
                }else{
                    bool valid = CheckGround(true, ground, fighter.Ass().y) && CheckGround(false, ground, fighter.Ass().y);
                    if (!valid) {
                        anim.SetAnimation("dig", true);
                        t = 0.3f;
                    }
                }

                
            }

            yield return 1;
        }

        // The collider stays off underground; ChildUpdate, ChildReset and CancelB turn it back on
        // if the move ends early.
        this.GetComponent<Collider2D>().enabled = false;

        // The burrow lasts a random 3 to 4.5 seconds.
        float timer = 3f + UnityEngine.Random.Range(0f, 1.5f);

        Collider2D gr = fighter.GetCurrentGround();
        float bubbleT = 0f;

        // Ends when B is released, when the fighter stops touching ground, or when the timer runs
        // out after the frame's yield.
        while (Controls.ButtonHold("B", player)){

            if (!fighter.TouchingGround()) {
                break;
            }

            if (Controls.ButtonAtAll("Y", player)) {
                bubbleT -= Time.deltaTime;
                if (bubbleT <= 0f) {
                    DoBubble(Vector2.up, false);
                    bubbleT += 0.12f;
                }
            }

            // check if move is valid
            stick = Controls.LStick(player);
            // Each side moves at 10 times stick x only while that side's ground check against the
            // dug-into surface passes; otherwise the crab stops.
            if (stick.x < 0f) {
                if (CheckGround(true, gr, fighter.Ass().y)) {
                    rig.velocity = new Vector2(stick.x * 10f, 0f);
                }else{
                    rig.velocity = Vector2.zero;
                }
            }else if (stick.x > 0f) {
                if (CheckGround(false, gr, fighter.Ass().y)) {
                    rig.velocity = new Vector2(stick.x * 10f, 0f);
                }else{
                    rig.velocity = Vector2.zero;
                }
            }else{
                rig.velocity = Vector2.zero;
            }


            timer -= Time.deltaTime;
            yield return 1;

            if (timer <= 0f) {
                break;
            }
        }

        dig=false;
        this.GetComponent<Collider2D>().enabled = true;

        // Launches the crab up at 30 and nudges it 0.2 up. The hitbox rides along as a child at
        // the crab's center, aimed along the launch velocity, lasting 0.15 s at 45% power and 55%
        // damage.
        rig.velocity = Vector2.up * 30f;
        rig.position += new Vector2(0f, 0.2f);
        
        Hit h = Hit.CreateHitbox(fighter, transform.position, 10f);
        h.transform.rotation = this.transform.rotation;
        h.transform.localScale = Vector3.one * 1.1f;
        h.direction = rig.velocity;
        h.stayTime = 0.15f;
        h.transform.parent = this.transform;
        h.transform.localPosition = new Vector3(0f, 0f, 0f);
        h.power *= 0.45f;
        h.damage *= 0.55f;

        FTools.PlaySound("charge0", 0.4f);
        FTools.PlaySound("charge1", 0.4f);
        FTools.Create("Effects/DigBurst").transform.position = fighter.Ass();
    }

    protected void DoBubble(Vector2 stick, bool big = false) {

        CrabBubble c;

        // Small bubbles come from CrabBubble.GetBubble; big ones are created from a prefab and
        // flagged dontAddToList.
        if (!big) {
            c = CrabBubble.GetBubble();
        } else {
            c = FTools.Create("Attacks/BigCrabBubble").GetComponent<CrabBubble>();
            c.dontAddToList = true;
        }

        Vector3 offset = new Vector3(0f, 0f, -0.25f);
        if (dig){
            offset += new Vector3(0f, -0.7f, 0f);
        }
        c.transform.position = base.transform.position + offset;
        c.velocity = UnityEngine.Random.insideUnitCircle * 2;

		// Tilts the direction upward: a zero stick becomes up, then 0.65 is added to y and the
		// result is renormalized to length 1, so stick (1, 0) gives about (0.84, 0.54).
		if (stick.magnitude == 0f) {
			stick = Vector2.up;
		}
		stick = stick.normalized;
		float mag = stick.magnitude;
		stick = stick + new Vector2(0f, 0.65f);
		stick = stick.normalized * mag;

        // Speed along that direction is 0.5 to 3.5 for small bubbles and 4 to 5.5 for big ones. A
        // random upward 0 to 10 and a random start velocity within radius 2 are added on top.
        float force = 0.5f + UnityEngine.Random.Range(0f, 3f);

        if (big) {
            force = 4f + UnityEngine.Random.Range(0f, 1.5f);
        }

        c.velocity += stick * force;
        c.velocity += Vector2.up *
        UnityEngine.Random.Range(0f, 10f);

        c.GetComponent<Hit>().parent = fighter;
        c.GetComponent<Hit>().hurtParent = false;
    }

	protected override IEnumerator Y(Vector2 stick) {
        if (fighter.Grounded()) {
            Y_overrideMovement = false;
            return Bubby(stick);
        }else{
            Y_overrideMovement = true;
            return Bubbup(stick);
        }
	}

    protected IEnumerator Bubbup(Vector2 stick) {
        
        // The balloon starts at zero scale as a child slightly behind the crab, and is listed in
        // destroyOnNoAbility.
        GameObject balloon = FTools.Create("Attacks/Balloon Bubble");
        balloon.transform.localScale = Vector3.zero;
        balloon.GetComponent<Hit>().parent = fighter;
        balloon.transform.position = this.transform.position + new Vector3(0f, 0f, 0.2f);
        balloon.transform.parent = this.transform;
        destroyOnNoAbility.Add(balloon);
        destroyOnNoAbility.Add(balloon);

        float full_t = 1.3f;
        float t = full_t;
        float ft = 0.2f;
        float min_t = 0.5f;

        rig.velocity = new Vector2(rig.velocity.x, 0f);

        // Runs until both t (1.3 s) and min_t (0.5 s) expire. Each frame the balloon eases toward
        // a scale of 1.5 that pulses by 0.1. After the yield the crab gains upward speed at 10 per
        // second and steers at 40% aerial dash.
        while ((t > 0f) || (min_t > 0f)) {
            min_t -= Time.deltaTime;
            balloon.transform.localScale = Vector3.Lerp(
                balloon.transform.localScale,
                Vector3.one * (1.5f + Mathf.Sin(Time.timeSinceLevelLoad * 4f) * 0.1f),
                Time.deltaTime * 12f);

            ft -= Time.deltaTime;
            fighter.direction = new Vector2(1f, Mathf.Sin(Time.timeSinceLevelLoad * 3f) * 0.5f);
            if (ft <= 0f) {
                ft += 0.2f;
            }

            t -= Time.deltaTime;
            yield return 1;

            rig.velocity += new Vector2(0f, 10f * Time.deltaTime);
            fighter.Control_MoveHorizontal(mStats.aerialDash * 0.4f, 20f, 0f);
        }

        // mag is the clamped fraction of full_t that passed; pop power scales from 50% at mag 0 to
        // 100% at mag 1.
        float mag = (full_t - t) / full_t;
        mag = Mathf.Clamp(mag, 0f, 1f);

        t = 0.15f;
        while (t > 0f) {
            t -= Time.deltaTime;
            yield return 1;
        }

        // After a 0.15 s pause, the pop hitbox spawns at the balloon and the fighter is made
        // helpless.
        Hit h = FTools.Create("Hitboxes/Bubble Balloon Pop").GetComponent<Hit>();
        h.parent = fighter;
        h.hurtParent = false;
        h.transform.position = balloon.transform.position;
        h.power *= 0.5f + mag * 0.5f;

        fighter.MakeHelpless();
    }

    protected IEnumerator Bubby(Vector2 stick){
        float t = 0f;
        bubbling = true;
        anim.SetAnimation("bubble", false);

        float charge = 0.8f;
        float at = 0f;

		// Holding the stick below -0.85 charges a big bubble every 0.8 s, with the charge
		// animation shown except for 0.1 s after each shot. Any other stick position fires a small
		// bubble toward the stick every 0.12 s and drops the charge.
		while (Controls.ButtonAtAll("Y", player)) {

            if (!fighter.Grounded()){
                anim.SetAnimation("aerial", false);
                yield return 1;
                continue;
            }

			string _anim = "bubble";

            if (Controls.LStick(player).y < -0.85f) {
                
                if (at <= 0f) {
                    _anim = "charge";
                }

                at -= Time.deltaTime;
                charge -= Time.deltaTime;

                if (charge <= 0f) {
                    DoBubble(Vector2.up, true);
                    at = 0.1f;
                    charge = 0.8f;
                }

            } else {

                t -= Time.deltaTime;
                if (t <= 0f) {
                    stick = Controls.LStick(player);
                    DoBubble(stick, false);
                    t += 0.12f;
                }

                charge = 0.8f;
            }

            anim.SetAnimation(_anim, false);
            yield return 1;
        }

        bubbling = false;
        Yt = 0.08f;
    }

    protected override void CancelB() {
        this.GetComponent<Collider2D>().enabled = true;

        dig = false;
    }

    protected override void CancelY(){
        bubbling = false;
    }



}
