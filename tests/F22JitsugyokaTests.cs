/*
 * Plays matches of f22 or jitsugyoka against crab and checks projectile speeds, exact damage
 * totals, and jitsugyoka's stock market and shop. Damage is read as running totals, so each move's
 * damage is the difference from the previous assert: 14, then 2, 4 and 4 for f22's moves. Shop and
 * market phases hold left ctrl for their whole length, and Buy is only called inside that window.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class F22JitsugyokaTests : Host
{
    static Hit Live(string name)
    {
        // Matching by prefix catches "(Clone)"-suffixed instances; only the first live match is
        // returned.
        return Object.FindObjectsOfType<Hit>().FirstOrDefault(h => h.name.StartsWith(name));
    }

    static void Switch(string from, string to)
    {
        // No frame runs between the release and the press, so the held direction changes without
        // an idle frame.
        Input.Release(from);
        Input.Press(to);
    }

    [Fact]
    public void J15_F22GunMissileBombAndThreeStageDashThatCrashes()
    {
        Fighter[] f = Match("f22", "crab");
        Fighter jet = f[0], crab = f[1];
        Rigidbody2D rig = jet.Rig();
        // Each dash stage pauses at zero velocity and is 1.4 times the last: 40 up, 56 right, 78.4
        // down.
        Hold("right", 0.1f);
        // Y held: up, re-aimed right while the second dash charges, then down into the floor.
        Input.Press("w");
        Input.Press("u");
        RunUntil(() => rig.velocity.y > 0f, 1f);
        Assert.Equal(40f, rig.velocity.y, 1);
        RunUntil(() => rig.velocity == Vector2.zero, 1f);
        Switch("w", "d");
        RunUntil(() => rig.velocity.x > 0f, 1f);
        Assert.Equal(56f, rig.velocity.x, 1);
        RunUntil(() => rig.velocity == Vector2.zero, 1f);
        Switch("d", "s");
        RunUntil(() => rig.velocity.y < 0f, 1f);
        Assert.Equal(-78.4f, rig.velocity.y, 1);
        RunUntil(() => Live("CrashExplosion") != null, 1f);
        Input.Release("s");
        Input.Release("u");
        Assert.Equal(Vector2.zero, rig.velocity);
        Assert.Equal(0f, Live("CrashExplosion").transform.position.y, 1);
        RunUntil(() => crab.damage > 0f, 0.5f);
        // The crash explosion sits near floor height (y 0) and deals 14 to the crab.
        Assert.Equal(14f, crab.damage);

        RunUntil(() => crab.Grounded() && crab.lockoutTimer <= 0f && jet.Grounded(), 5f);
        jet.transform.position = crab.transform.position + new Vector3(-5f, 0f, 0f);
        Hold("d", 0.05f);
        Tap("h");
        // The short d hold faces the jet right, so the bullet flies at exactly 30 along x and
        // deals 2 (14 to 16).
        Assert.Equal(new Vector2(30f, 0f), Live("Bullet").GetComponent<Rigidbody2D>().velocity);
        RunUntil(() => crab.damage > 14f, 0.5f);
        Assert.Equal(16f, crab.damage);

        RunUntil(() => crab.Grounded() && crab.lockoutTimer <= 0f, 5f);
        // The bomb bursts beside F22: its own hit lands, and F22 is spared.
        jet.transform.position = crab.transform.position + new Vector3(0f, 2f, 0f);
        float crashed = jet.damage;
        Engine.Frame();
        Tap("i");
        // With the jet 2 units above the crab, i drops a Bomb instead of firing a Missile.
        Assert.Null(Live("Missile"));
        Rigidbody2D bomb = Live("Bomb").GetComponent<Rigidbody2D>();
        Engine.Run(0.05f);
        Assert.True(bomb.velocity.y < -1f);
        RunUntil(() => crab.damage > 16f, 1f);
        Engine.Run(0.1f);
        Assert.Equal(crashed, jet.damage);
        // The bomb takes the crab from 16 to 20, so it deals 4.
        Assert.Equal(20f, crab.damage);

        RunUntil(() => crab.Grounded() && crab.transform.position.y < 1f && jet.Grounded(), 5f);
        jet.transform.position = crab.transform.position + new Vector3(-5f, 0f, 0f);
        Engine.Run(0.1f);
        Tap("i");
        Rigidbody2D missile = Live("Missile").GetComponent<Rigidbody2D>();
        Engine.Run(0.05f);
        float slow = missile.velocity.x;
        Engine.Run(0.2f);
        // Comparing the missile's x velocity at 0.05 s and 0.25 s shows it speeds up after launch;
        // it then deals 4 (20 to 24).
        Assert.True(slow > 0f && missile.velocity.x > slow + 0.8f);
        RunUntil(() => crab.damage > 20f, 3f);
        Engine.Run(0.1f);
        Assert.Equal(24f, crab.damage);
    }

    static Jitsugyoka Jitsu(out Fighter crab)
    {
        Fighter[] f = Match("jitsugyoka", "crab");
        crab = f[1];
        // Jitsugyoka is player 1 and crab player 2.
        return f[0].GetComponent<Jitsugyoka>();
    }

    /// <summary>
    /// While crouching: Y opens the shop, the stick steps the cursor to the item, A buys it.
    /// </summary>
    static void Buy(Jitsugyoka j, int item)
    {
        // Y is tapped only when the shop is closed, because a tap while it is open could close it
        // again.
        if (!j.showshop)
        {
            Tap("u");
        }
        // Caps the cursor at 12 steps, with 0.12 s after each so the next step registers. A is
        // tapped even if the item was never reached.
        for (int i = 0; i < 12 && j.shop.selected != item; i++)
        {
            Tap(j.shop.selected < item ? "w" : "s");
            Engine.Run(0.12f);
        }
        Tap("space");
    }

    [Fact]
    public void J16_JitsugyokaShootsTradesShopsForBombsAndBoosts()
    {
        Jitsugyoka j = Jitsu(out Fighter crab);
        JitsuStockMarket m = j.market;
        Hold("d", 0.05f);
        Tap("h");
        RunUntil(() => crab.damage > 0f, 1f);
        Engine.Run(0.8f);
        // The shot settles at exactly 3 damage.
        Assert.Equal(3f, crab.damage);
        Tap("i");
        // Without an owned bomb, i throws nothing.
        Assert.Null(Live("Bomb"));

        Input.Press("left ctrl");
        Engine.Run(0.4f);
        Assert.True(m.transform.localScale.x > 0.9f);
        Assert.Contains(Object.FindObjectsOfType<AudioSource>(), a => a.clip.name.StartsWith("letsgo"));
        Tap("h");
        Assert.Equal("Bought Shares!", j.title.text);
        // Buying one share leaves $4 and a share value of 1, so the starting cash is 5.
        Assert.StartsWith("Cash $4.00", m.text.text);
        Assert.Equal(1f, m.SharesValue(), 1);
        Tap("i");
        Assert.Equal("Sold Shares!", j.title.text);
        Assert.Equal(5f, m.Cash(), 2);
        // Selling returns the full 5 to cash.
        Assert.Equal(0f, m.SharesValue(), 2);

        Tap("u");
        Engine.Run(0.3f);
        Assert.Equal("Let's Go Shopping!", j.title.text);
        Assert.True(j.shop.transform.localScale.x > 0.9f && m.transform.localScale.x < 0.1f);
        Buy(j, 3);
        Assert.Contains("> Bomb  OWNED", j.shop.text.text);
        Assert.Equal("Bought Bomb!", j.title.text);
        // Cash falls from 5 to 2, so the bomb costs 3.
        Assert.Equal(2f, m.Cash(), 2);
        Input.Release("left ctrl");

        Input.Press("d");
        RunUntil(() => crab.transform.position.x - j.transform.position.x < 2.5f, 5f);
        Tap("i");
        Input.Release("d");
        Assert.True(Live("Bomb").GetComponent<Rigidbody2D>().velocity.x > 20f);
        RunUntil(() => crab.damage > 3f, 1f);
        Engine.Run(0.1f);
        // The bought bomb deals 4 (3 to 7).
        Assert.Equal(7f, crab.damage);

        Fighter me = j.GetComponent<Fighter>();
        RunUntil(() => me.Grounded(), 2f);
        Engine.Run(1f);
        Tap("u");
        // The rocket jump launches at 14 and then leaves the fighter helpless.
        Assert.Equal(14f, me.Rig().velocity.y, 1);
        Assert.All(j.rockets, r => Assert.True(r.active));
        Engine.Run(0.6f);
        Assert.True(me.Helpless());
    }

    /// <summary>
    /// Each bought code is its own gear: owned gear is not sold twice, a lower tier stays for sale,
    /// and the equipped code of a type is the one that moves.
    /// </summary>
    [Fact]
    public void Gear_JetpackLiftsWhileHeldAndEachSpecialIsItsOwnMove()
    {
        Jitsugyoka j = Jitsu(out Fighter crab);
        Fighter me = j.GetComponent<Fighter>();
        j.market.cash = 40f;
        Input.Press("left ctrl");
        Engine.Frame();
        Buy(j, 7);
        Buy(j, 7);
        // 40 falls to 33 after two purchases of item 7, so the second purchase charges nothing.
        Assert.Equal(33f, j.market.Cash());
        Assert.Contains("Rocket Boots  $3", j.shop.text.text);
        Input.Release("left ctrl");
        Engine.Run(0.3f);
        // Jetpack: the midair jump itself adds no lift, holding A and up keeps rising.
        Hold("space", 0.1f);
        Engine.Frame();
        Input.Press("space");
        Input.Press("w");
        Engine.Run(1.5f);
        // Rises steadily at about 3 while A and up are held, then falls once they are released.
        Assert.InRange(me.Rig().velocity.y, 2.5f, 3.5f);
        Assert.True(me.transform.position.y > 6f);
        Assert.All(j.rockets, r => Assert.True(r.active));
        Input.Release("space");
        Input.Release("w");
        Engine.Run(0.3f);
        Assert.True(me.Rig().velocity.y < -4f);
        RunUntil(() => me.Grounded(), 3f);

        Engine.Run(0.3f);
        Input.Press("left ctrl");
        Engine.Frame();
        Buy(j, 9);
        Input.Release("left ctrl");
        Engine.Run(0.3f);
        Input.Press("d");
        Input.Press("u");
        Engine.Run(0.9f);
        Assert.Null(Find<OmenLaser>());
        RunUntil(() => crab.damage > 0f, 0.5f);
        // The special's first hit deals 8, and it reaches 32 in total after another second of
        // holding.
        Assert.Equal(8f, crab.damage);
        Engine.Run(1f);
        Input.Release("u");
        Input.Release("d");
        Assert.Equal(32f, crab.damage);

        RunUntil(() => me.Grounded(), 3f);
        Engine.Run(0.3f);
        Input.Press("left ctrl");
        Engine.Frame();
        Buy(j, 10);
        Input.Release("left ctrl");
        // After buying item 10, only it is equipped as the special, replacing item 9; cash shows
        // the two cost 26 together.
        Assert.Equal(new[] { "MNV1", "SPC1" }, j.equipment);
        Assert.Equal(7f, j.market.Cash());
        Engine.Run(0.3f);
        float before = me.damage;
        Input.Press("u");
        Engine.Run(0.9f);
        Assert.Null(Live("Bomb"));
        // Bombs are gathered across frames into a set, because early ones can vanish before the
        // eighth spawns.
        var bombs = new System.Collections.Generic.HashSet<Hit>();
        RunUntil(() =>
        {
            bombs.UnionWith(Object.FindObjectsOfType<Hit>().Where(h => h.name.StartsWith("Bomb")));
            return bombs.Count == 8;
        }, 1.8f);
        Assert.All(bombs, h => Assert.Equal(8f, h.damage));
        Input.Release("u");
        Engine.Run(1.5f);
        // None of the 8 bombs, each dealing 8, damages jitsugyoka itself.
        Assert.Equal(before, me.damage);
    }

    [Fact]
    public void Market_TradesStayWithinCashAndSharesAndSpendingSellsSharesOnlyWhenTheyCover()
    {
        Jitsugyoka j = Jitsu(out _);
        JitsuStockMarket m = j.market;
        Input.Press("left ctrl");
        Engine.Frame();
        // Seven buys with a starting cash of 5 must stop once cash is 0, holding about 5 in
        // shares.
        for (int i = 0; i < 7; i++)
        {
            Tap("h");
        }
        Assert.Equal(0f, m.Cash());
        Assert.InRange(m.SharesValue(), 4.5f, 5.5f);
        float value = m.SharesValue();
        Tap("i");
        // One sell moves 1 from shares to cash.
        Assert.Equal(1f, m.Cash(), 3);
        Assert.Equal(value - 1f, m.SharesValue(), 1);

        // The pistol costs 4: the 1 in cash and 3 from selling shares.
        value = m.SharesValue();
        Buy(j, 0);
        Assert.Contains("GUN0", j.equipment);
        Assert.Equal(0f, m.Cash());
        Assert.Equal(value - 3f, m.SharesValue(), 1);

        value = m.SharesValue();
        Buy(j, 3);
        Assert.Contains("> Bomb  $3", j.shop.text.text);
        Assert.DoesNotContain("BMB0", j.equipment);
        Assert.Equal(0f, m.Cash());
        // The bomb costs 3, more than the roughly 1 left in shares, so nothing is sold or bought
        // and it stays for sale.
        Assert.Equal(value, m.SharesValue(), 1);

        // The first i closes the shop, and the second sells all remaining shares into cash.
        Tap("i");
        Assert.False(j.showshop);
        Tap("i");
        Assert.Equal(value, m.Cash(), 1);
        Assert.Equal(0f, m.SharesValue());
    }

    [Fact]
    public void Ripples_ABulletHitNudgesThePriceUpOwnDeathCrashesItAnothersDeathLiftsIt()
    {
        Jitsugyoka j = Jitsu(out Fighter crab);
        JitsuStockMarket m = j.market;
        Hold("d", 0.05f);
        Tap("h");
        float before = 0f, at = 0f;
        // When the hit lands, `before` holds the price from the frame just before the hit.
        RunUntil(() => { before = at; at = m.price; return crab.damage > 0f; }, 1f);
        // Within 0.25 s the random noise moves the price by at most 0.02 (in log).
        Engine.Run(0.22f);
        Assert.True(System.MathF.Log(m.price / before) > 0.02f);

        before = m.price;
        // Dropping to y -40 takes jitsugyoka off the stage. The wait for it to become active again
        // covers the respawn, after which the price must have more than halved.
        j.transform.position = new Vector3(0f, -40f, 0f);
        Engine.Frame();
        RunUntil(() => j.gameObject.activeSelf, 3f);
        Engine.Run(0.6f);
        Assert.True(m.price < before * 0.5f);

        before = m.price;
        // The crab's fall must at least double the price.
        crab.transform.position = new Vector3(0f, -40f, 0f);
        Engine.Run(0.6f);
        Assert.True(m.price > before * 2f);
    }
}
