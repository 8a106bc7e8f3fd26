/*
 * Move tests for Omen, Poopy and Volleybrawler, each against crab. Helpers work the keyboard stick
 * through w, a, s and d, place a fighter by its rigidbody, and find live hitboxes by name prefix.
 * Wind, Laser and Warp perform Omen's spin build-up, held laser and warp, and return the spin,
 * blast power or damage they produced. Tests chain moves in one match, waiting for cooldowns or
 * recovery between them, and check damage, positions and ball velocity.
 */
using System;
using UnityEngine;
using Xunit;

public class OmenPoopyVolleyTests : Host
{
    /// <summary>
    /// Presses each of w, a, s and d that appears in keys and releases the rest, so an empty string
    /// centres the stick.
    /// </summary>
    static void Stick(string keys)
    {
        foreach (string k in new[] { "w", "a", "s", "d" })
        {
            if (keys.Contains(k)) { Input.Press(k); } else { Input.Release(k); }
        }
    }

    /// <summary>
    /// Holds X and turns the left keyboard stick through the given directions.
    /// </summary>
    static void Wind(string turns)
    {
        // Each direction is held 0.05 s, so "wdsa" is one clockwise turn of the stick while X
        // stays held.
        Input.Press("h");
        Engine.Frame();
        foreach (char k in turns)
        {
            Stick(k.ToString());
            Engine.Run(0.05f);
        }
        Stick("");
        Input.Release("h");
        Engine.Run(0.05f);
    }

    static void Put(Fighter f, float x)
    {
        // Places the fighter at y 0.8, the ground height in these tests, and zeroes its velocity
        // so it stays where placed.
        f.Rig().position = new Vector2(x, 0.8f);
        f.Rig().velocity = Vector2.zero;
    }

    static Hit Named(string name)
    {
        // Returns the first Hit whose name starts with the prefix, or null.
        return Array.Find(UnityEngine.Object.FindObjectsOfType<Hit>(), h => h.name.StartsWith(name));
    }

    /// <summary>
    /// Holds B into a laser with the target kept in place; returns the power of the blast it made.
    /// </summary>
    static float Laser(Fighter target, float x)
    {
        // The target is put back before every frame so knockback cannot carry it out of the blast;
        // power keeps the latest explosion's value, or 0 if none appeared in 40 frames.
        float power = 0f;
        Input.Press("i");
        for (int i = 0; i < 40; i++)
        {
            Put(target, x);
            Engine.Frame();
            Hit h = Named("Omen Laser Explosion");
            power = h != null ? h.power : power;
        }
        Input.Release("i");
        return power;
    }

    static float Warp(Fighter omen, Fighter target)
    {
        // Omen starts at -6 and the target at 8; right plus u warps Omen to about x 7, and the
        // return value is the damage the target took.
        Put(omen, -6f);
        Engine.Run(0.1f);
        Put(target, 8f);
        float hurt = target.damage;
        Stick("d");
        Tap("u");
        Stick("");
        Engine.Run(0.6f);
        Assert.Equal(7f, omen.transform.position.x, 0);
        return target.damage - hurt;
    }

    [Fact]
    public void J17_OmenWindsTheSpinThenShootsLasersAndWarpsWithAPulse()
    {
        Fighter[] f = Match("omen", "crab");
        Oscillate spin = f[0].GetComponent<Omen>().model.GetComponent<Oscillate>();
        Assert.Equal(0f, spin.Magnitude());
        // Three clockwise turns wind the spin magnitude past 5000.
        Wind("wdsawdsawdsa");
        Assert.True(spin.Magnitude() > 5000f);

        // A B tap fires a shot that travels more than 1.5 units in 0.1 s.
        Tap("i");
        Engine.Frame();
        OmenShot shot = Find<OmenShot>();
        Vector3 at = shot.transform.position;
        Engine.Run(0.1f);
        Assert.True(Vector3.Distance(shot.transform.position, at) > 1.5f);

        // A wound laser has power 36 and leaves the target at 8 damage.
        Assert.Equal(36f, Laser(f[1], -3f), 1);
        Assert.Equal(8f, f[1].damage);
        Engine.Run(0.5f);
        // The warp then deals 26 and uses up the spin.
        Assert.Equal(26f, Warp(f[0], f[1]), 1);
        Assert.Equal(0f, spin.Magnitude());
    }

    [Fact]
    public void OmenWeakSpinMakesAWeakerLaserAndPulseAndNoSpinNoPulse()
    {
        Fighter[] f = Match("omen", "crab");
        // A single direction gives a weak spin: laser power 20 to 32 and a warp of 6.5 to 10; a
        // second warp with no spin deals 0 and leaves no OmenPulse.
        Wind("d");
        Engine.Run(2.5f);
        Assert.InRange(Laser(f[1], -3f), 20f, 32f);
        Engine.Run(0.5f);
        Assert.InRange(Warp(f[0], f[1]), 6.5f, 10f);
        Assert.Equal(0f, Warp(f[0], f[1]));
        Assert.Null(Named("OmenPulse"));
    }

    static int Shots()
    {
        // Taps B ten times, a frame apart, and returns how many new shots exist.
        int before = UnityEngine.Object.FindObjectsOfType<OmenShot>().Length;
        for (int i = 0; i < 10; i++)
        {
            Tap("i");
            Engine.Frame();
        }
        return UnityEngine.Object.FindObjectsOfType<OmenShot>().Length - before;
    }

    [Fact]
    public void OmenShootsFasterWithSpinAndAHitSpinsHerUp()
    {
        Fighter[] f = Match("omen", "crab");
        Oscillate spin = f[0].GetComponent<Omen>().model.GetComponent<Oscillate>();
        // Without spin, ten taps make one shot; a 10-damage hit spins Omen past 120, and after
        // winding, ten taps make four or more.
        Assert.Equal(1, Shots());
        Assert.Equal(0f, spin.Magnitude());
        Hit.CreateHitbox(f[1], f[0].transform.position, 10f);
        Engine.Run(0.1f);
        Assert.True(spin.Magnitude() > 120f);
        RunUntil(() => f[0].lockoutTimer <= 0f && f[0].Grounded(), 3f);
        Wind("wdsawdsa");
        Assert.True(Shots() >= 4);
    }

    [Fact]
    public void J18_PoopyBitesThrowsFetchesAndCatchesTheToyOnALeash()
    {
        Fighter[] f = Match("poopy", "crab");
        Poopy poopy = f[0].GetComponent<Poopy>();
        // Crab at -7.2 is in bite range; the h bite deals 4.5, hides bonesr and leaves the toy at
        // x -6.
        Put(f[1], -7.2f);
        Tap("h");
        Engine.Run(0.5f);
        Assert.Equal(4.5f, f[1].damage, 1);
        Assert.False(poopy.bonesr.enabled);
        Assert.Equal(-6f, poopy.Toy().transform.position.x, 1);
        // bite is how far the toy landed from Poopy.
        float bite = -6f - f[0].transform.position.x;

        // After 2 s the bone shows again; a held h from -6 facing right must take Poopy more than
        // 2.5 times bite past -6.
        Engine.Run(2f);
        Assert.True(poopy.bonesr.enabled);
        Put(f[0], -6f);
        Put(f[1], -10f);
        Hold("d", 0.05f);
        Hold("h", 0.5f);
        Engine.Run(0.8f);
        Assert.True(f[0].transform.position.x + 6f > 2.5f * bite);

        Engine.Run(2f);
        Put(f[0], -6f);
        Put(f[1], -1f);
        // Right plus B throws the toy past x 1, hitting crab at -1 for 6 more, to 10.5.
        Stick("d");
        Tap("i");
        Stick("");
        Engine.Run(0.3f);
        Assert.Equal(10.5f, f[1].damage, 1);
        Assert.False(poopy.bonesr.enabled);
        Assert.True(poopy.Toy().transform.position.x > 1f);

        // u deals 10 more (20.5), leaves Poopy between -3 and 0, and enables a DistanceJoint2D
        // whose connected body is crab's rigidbody.
        Tap("u");
        Engine.Run(0.5f);
        Assert.Equal(20.5f, f[1].damage, 1);
        Assert.InRange(f[0].transform.position.x, -3f, 0f);
        DistanceJoint2D leash = f[0].GetComponentInChildren<DistanceJoint2D>();
        Assert.True(leash.enabled);
        Assert.Same(f[1].Rig(), leash.connectedBody);
        // With crab 3 ahead and d held for 2 s, Poopy ends 8 units right of crab.
        Put(f[1], f[0].transform.position.x + 3f);
        Hold("d", 2f);
        Assert.Equal(8f, f[0].transform.position.x - f[1].transform.position.x, 1);

        // Down plus B hides the bone, it shows again within 0.5 s, and no toy remains.
        Stick("s");
        Tap("i");
        Stick("");
        Engine.Run(0.2f);
        Assert.False(poopy.bonesr.enabled);
        RunUntil(() => poopy.bonesr.enabled, 0.5f);
        Assert.True(poopy.Toy() == null);
    }

    static Rigidbody2D Ball()
    {
        // Rigidbody of the first hitbox named Ball, or null when there is none.
        Hit h = Named("Ball");
        return h == null ? null : h.GetComponent<Rigidbody2D>();
    }

    [Fact]
    public void J19_VolleybrawlerThrowsPullsSpikesWarpsOntoAndExplodesTheBall()
    {
        Fighter[] f = Match("volleybrawler", "crab");
        Volleybrawler vb = f[0].GetComponent<Volleybrawler>();
        // Right plus B throws the ball at x speed 15 toward crab at -3.
        Put(f[1], -3f);
        Stick("d");
        Tap("i");
        Stick("");
        Assert.False(vb.hasBall);
        Rigidbody2D ball = Ball();
        Assert.Equal(15f, ball.velocity.x, 1);
        RunUntil(() => f[1].damage > 0f, 0.5f);
        Engine.Frame();
        // The ball's onHit (VolleyballSprite.OnHit) turns it back and slows it.
        Assert.InRange(ball.velocity.x, -4f, -1f);

        // B again explodes the ball where it was; the explosion adds 12 over 1.2 s and the ball
        // comes back 0.3 s later.
        Vector2 at = ball.position;
        float hurt = f[1].damage;
        Tap("i");
        Assert.Null(Ball());
        Assert.True(Vector2.Distance(Named("Explosion").transform.position, at) < 0.5f);
        Engine.Run(1.2f);
        Assert.Equal(hurt + 12f, f[1].damage, 1);
        Assert.False(vb.hasBall);
        Engine.Run(0.3f);
        Assert.True(vb.hasBall);

        // Up plus B tosses the ball; h is held until it falls within 1.5, and releasing with s
        // held sends it down faster than 35, scaled above 1.2, for 18 damage.
        Stick("w");
        Tap("i");
        Stick("s");
        Engine.Run(0.5f);
        ball = Ball();
        Input.Press("h");
        RunUntil(() => Vector2.Distance(ball.position, f[0].transform.position) < 1.5f, 1f);
        Put(f[1], f[0].transform.position.x);
        hurt = f[1].damage;
        Input.Release("h");
        Engine.Frame();
        Stick("");
        Assert.True(ball.velocity.y < -35f);
        Assert.True(ball.transform.localScale.x > 1.2f);
        Engine.Run(0.5f);
        Assert.Equal(hurt + 18f, f[1].damage, 0);

        // After a throw right, u warps Volleybrawler onto the ball past x 1 with the ball moving
        // at 30; crab takes over 10 and flails.
        Put(f[1], 6f);
        Engine.Run(1f);
        Tap("i");
        Engine.Run(1.5f);
        Put(f[0], -6f);
        Put(f[1], 3f);
        Engine.Frame();
        Stick("d");
        Tap("i");
        Engine.Run(0.25f);
        hurt = f[1].damage;
        Tap("u");
        Engine.Run(0.35f);
        Assert.True(f[0].transform.position.x > 1f);
        Assert.True(Vector2.Distance(Ball().position, f[0].transform.position) < 0.5f);
        Assert.Equal(30f, Ball().velocity.x, 1);
        Engine.Run(0.2f);
        Stick("");
        Assert.True(f[1].damage > hurt + 10f);
        Assert.True(f[1].Flailing());

        // A ball that strikes at an angle is reflected across the line to what it struck.
        RunUntil(() => vb.hasBall && f[1].Grounded() && f[1].lockoutTimer <= 0f, 8f);
        Tap("i");
        ball = Ball();
        // The ball starts 1.2 left of crab moving at (10, 10); after striking, it moves left and
        // still upward.
        ball.position = f[1].Rig().position + new Vector2(-1.2f, 0f);
        ball.velocity = new Vector2(10f, 10f);
        hurt = f[1].damage;
        RunUntil(() => f[1].damage > hurt, 0.2f);
        Assert.True(ball.velocity.x < 0f && ball.velocity.y > 0f, ball.velocity.ToString());
    }

    [Fact]
    public void VolleyballOutOfReachIsNotSpikedAndExplodesByItselfAfterFourSeconds()
    {
        Fighter[] f = Match("volleybrawler", "crab");
        Volleybrawler vb = f[0].GetComponent<Volleybrawler>();
        // The four seconds count from the throw, however long the ball was held.
        Engine.Run(4.5f);
        // Up plus B throws; 0.5 s later a right plus h more than 3 units away does not spike, so
        // the speed stays below 30.
        Stick("w");
        Tap("i");
        Stick("");
        float thrown = Time.time;
        Engine.Run(0.5f);
        Rigidbody2D ball = Ball();
        Stick("d");
        Tap("h");
        Stick("");
        Assert.True(ball.velocity.magnitude < 30f);
        Assert.True(Vector2.Distance(ball.position, f[0].transform.position) > 3f);
        // The ball then explodes by itself no sooner than 3.9 s after the throw, and Volleybrawler
        // has it again within 1.5 s.
        RunUntil(() => Ball() == null, 4f);
        Assert.True(Time.time - thrown > 3.9f);
        Assert.NotNull(Named("Explosion"));
        RunUntil(() => vb.hasBall, 1.5f);
    }
}
