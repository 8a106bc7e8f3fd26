/*
 * Exercises match rules through the shared Host harness. Each test builds a match, places hitboxes
 * or presses keys, advances the engine by fixed steps or until a condition holds, and then checks
 * fighter fields such as damage, velocity, lockoutTimer and shieldAmount. Where one test needs
 * several setups, it calls Fresh before building the next Match. Launch is the common knockback
 * probe: it records damage, drops a rightward hitbox beside the target and returns the target's
 * velocity on the frame the damage first rises. The last class works the character-select buttons
 * instead of a match.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MatchRuleTests : Host
{
    /// <summary>
    /// A hitbox of the given power from player 1, just left of the target; the target's velocity in
    /// the frame the hit lands.
    /// </summary>
    static Vector2 Launch(Fighter attacker, Fighter target, float power)
    {
        // Damage is read first so the wait below can detect the frame the hit registers; any
        // damage a caller set beforehand stays in the comparison.
        float before = target.damage;
        // The third argument is the damage dealt (a 12 shows as 12% on the HUD elsewhere); the box
        // sits 0.3 units left of the target so the rightward direction pushes the target away from
        // it.
        Hit h = Hit.CreateHitbox(attacker, target.transform.position + new Vector3(-0.3f, 0f, 0f), 10f);
        h.power = power;
        h.direction = Vector2.right;
        // The wait is capped at 0.5 s, and velocity is read on the first frame the damage has
        // risen, so the result is the launch as applied then rather than after later frames.
        RunUntil(() => target.damage > before, 0.5f);
        return target.Rig().velocity;
    }

    [Fact]
    public void KnockbackGrowsWithDamageAndTheLaunchIsCappedByDamage()
    {
        // f[1] is the target in every launch, and power stays at 20 for the first two so only the
        // starting damage differs.
        Fighter[] f = Match("musicboy", "musicboy");
        float fresh = Launch(f[0], f[1], 20f).magnitude;
        Fresh();
        f = Match("musicboy", "musicboy");
        f[1].damage = 40f;
        float hurt = Launch(f[0], f[1], 20f).magnitude;
        // At 40 damage the same power-20 hit must launch more than four times as fast as at 0
        // damage.
        Assert.True(hurt > 4f * fresh);
        Fresh();
        f = Match("musicboy", "musicboy");
        // Damage starts at 100 and the hit adds its 10, so the damage after the hit is 110, the
        // figure the cap formula below uses.
        f[1].damage = 100f;
        // The cap rises with the damage after the hit: 50 + 20 * 110 / 100.
        Assert.InRange(Launch(f[0], f[1], 100f).magnitude, 70f, 74f);
    }

    [Fact]
    public void LockoutAboveHalfASecondFlailsAndIsCapped()
    {
        Fighter[] f = Match("musicboy", "musicboy");
        Launch(f[0], f[1], 30f);
        Assert.Equal(Fighter.State.Aerial, f[1].currentState);
        // A power-30 hit at 0 damage leaves the target Aerial with a lockout above zero but no
        // longer than half a second.
        Assert.InRange(f[1].lockoutTimer, 0.01f, 0.5f);
        // The target must land and recover before the second launch, and its damage is reset to 0
        // so only power differs.
        RunUntil(() => f[1].Grounded() && f[1].lockoutTimer <= 0f, 5f);
        f[1].damage = 0f;
        Launch(f[0], f[1], 200f);
        Assert.True(f[1].Flailing());
        // Power 200 pushes lockout past half a second, which makes the target flail, yet the timer
        // stays between 1.2 and 1.3.
        Assert.InRange(f[1].lockoutTimer, 1.2f, 1.3f);
    }

    [Fact]
    public void GroundShieldHitsDrainAndBreakButAirShieldsDoNot()
    {
        Fighter[] f = Match("musicboy", "musicboy");
        // Right ctrl is f[1]'s shield key; it stays held until the break below.
        Input.Press("right ctrl");
        Engine.Run(0.1f);
        // A hit in the first 0.3 s of a ground shield is power-shielded: the shield refills.
        Hit.CreateHitbox(f[0], f[1].transform.position, 10f);
        Engine.Run(0.05f);
        Assert.InRange(f[1].shieldAmount, 0.98f, 1f);
        // Another 0.3 s takes the shield past the power-shield window, so the next hit drains
        // instead of refilling.
        Engine.Run(0.3f);
        float before = f[1].shieldAmount;
        Hit.CreateHitbox(f[0], f[1].transform.position, 10f);
        Engine.Run(0.05f);
        Assert.Equal(0f, f[1].damage);
        // A 10-damage hit on a held shield deals no damage and removes between 0.2 and 0.5 of the
        // shield.
        Assert.InRange(before - f[1].shieldAmount, 0.2f, 0.5f);
        // A 40-damage hit on the weakened shield breaks it: shielding ends, shieldAmount drops
        // below zero and damage reaches at least 50.
        Hit.CreateHitbox(f[0], f[1].transform.position, 40f);
        Engine.Run(0.05f);
        Assert.False(f[1].shielding);
        Assert.True(f[1].shieldAmount < 0f);
        Assert.True(f[1].damage >= 50f);
        Input.Release("right ctrl");

        // Waits up to 8 s for a full shield, a landing and an ended lockout, so the air case
        // starts from a recovered fighter.
        RunUntil(() => f[1].shieldAmount >= 1f && f[1].Grounded() && f[1].lockoutTimer <= 0f, 8f);
        float damage = f[1].damage;
        // The "[0]" tap starts the air case; the 40-damage hit on this shield must change neither
        // damage nor the full shield.
        Tap("[0]");
        Engine.Run(0.1f);
        Input.Press("right ctrl");
        Engine.Frame();
        Hit.CreateHitbox(f[0], f[1].transform.position, 40f);
        Engine.Run(0.05f);
        Input.Release("right ctrl");
        Assert.Equal(damage, f[1].damage);
        Assert.InRange(f[1].shieldAmount, 0.98f, 1f);
    }

    [Fact]
    public void HitboxesSharingAListHitATargetOnce()
    {
        Fighter[] f = Match("musicboy", "musicboy");
        // Both hitboxes record whom they hit in one shared list, and destroyOnHit is off so each
        // stays alive for the full 0.3 s.
        List<CanHit> shared = new List<CanHit>();
        Hit a = Hit.CreateHitbox(f[0], f[1].transform.position, 5f);
        Hit b = Hit.CreateHitbox(f[0], f[1].transform.position, 5f);
        a.destroyOnHit = b.destroyOnHit = false;
        a.SetHitList(shared);
        b.SetHitList(shared);
        Engine.Run(0.3f);
        // Two overlapping 5-damage boxes together deal only 5, and the shared list holds a single
        // entry.
        Assert.Equal(5f, f[1].damage);
        Assert.Single(shared);
    }

    [Fact]
    public void ShieldsPushMeleeBackAndTurnProjectiles()
    {
        Fighter[] f = Match("musicboy", "musicboy");
        // The attacker stands 0.9 left of the shielder; the box, centred 0.6 left and widened to
        // 1.5, spans -1.35 to +0.15 from the target, so it covers both.
        Vector3 beside = f[1].transform.position + new Vector3(-0.9f, 0f, 0f);
        f[0].transform.position = beside;
        Input.Press("right ctrl");
        Engine.Run(0.1f);
        // A power shield turns the swing back on the attacker.
        Hit melee = Hit.CreateHitbox(f[0], f[1].transform.position + new Vector3(-0.6f, 0f, 0f), 10f);
        melee.GetComponent<BoxCollider2D>().size = new Vector2(1.5f, 1f);
        Engine.Run(0.05f);
        Assert.Equal(0f, f[1].damage);
        // The reflected damage is kept so the later swing can be shown to add none.
        float turned = f[0].damage;
        Assert.True(turned > 0f);

        // A shield held longer only pushes the attacker back.
        Engine.Run(0.3f);
        // The attacker is put back and stopped so the x velocity checked below comes only from the
        // shield push.
        f[0].transform.position = beside;
        f[0].Rig().velocity = Vector2.zero;
        melee = Hit.CreateHitbox(f[0], f[1].transform.position + new Vector3(-0.6f, 0f, 0f), 10f);
        melee.GetComponent<BoxCollider2D>().size = new Vector2(1.5f, 1f);
        Engine.Run(0.05f);
        Assert.Equal(0f, f[1].damage);
        Assert.Equal(turned, f[0].damage);
        Assert.True(f[0].Rig().velocity.x < -10f);

        // The attacker moves to x = -8, away from the shielder, before the projectile case.
        f[0].transform.position = new Vector3(-8f, 0.8f, 0f);
        Engine.Run(0.1f);
        // This overload takes a prefab loaded from Resources; the bullet starts 2 units left of
        // the target and moves right at 30.
        Hit bullet = Hit.CreateHitbox(Resources.Load<GameObject>("Hitboxes/Bullet"), f[0], f[1].transform.position + new Vector3(-2f, 0f, 0f), 6f);
        bullet.destroyOnHit = false;
        bullet.GetComponent<Rigidbody2D>().velocity = new Vector2(30f, 0f);
        Engine.Run(0.1f);
        Input.Release("right ctrl");
        Assert.True(bullet.GetComponent<Rigidbody2D>().velocity.x < 0f);
        // The turned bullet moves left, its damage is halved from 6 to 3 and hurtParent is set,
        // while the shielder stays at 0 damage.
        Assert.Equal(3f, bullet.damage);
        Assert.True(bullet.hurtParent);
        Assert.Equal(0f, f[1].damage);
    }

    [Fact]
    public void ALastLifeLostWithTwoPlayersLeftIsNoWin()
    {
        // With one stock, dropping f[1] to y = -40 uses its only life; lives is indexed by player
        // number, so f[1] is lives[2].
        CharSelect.stocks = 1;
        Fighter[] f = CpuMatch("backforth", "musicboy", "musicboy", "musicboy");
        f[1].transform.position = new Vector3(0f, -40f, 0f);
        Engine.Run(3f);
        Assert.Equal(0, FFF.lives[2]);
        // Other fighters remain, so no win is declared and the knocked-out fighter stays inactive.
        Assert.False(FFF.WIN);
        Assert.False(f[1].gameObject.activeSelf);
    }

    [Fact]
    public void WhenTheClockRunsOutMostLivesThenLeastDamageWins()
    {
        CharSelect.time = 1;
        Fighter[] f = Match("crab", "musicboy");
        // musicboy loses a life by falling, so at time-out crab leads on lives even with 90
        // damage.
        f[1].transform.position = new Vector3(0f, -40f, 0f);
        Engine.Run(3f);
        f[0].damage = 90f;
        // Setting match_timer near zero ends the clock almost at once; the 1.2 s run covers the
        // wait before the winner text appears.
        FFF.match_timer = 0.05f;
        Engine.Run(1.2f);
        Assert.True(FFF.WIN);
        Assert.Equal("WINNER\ncrab", Find<WinnerText>().GetComponent<Text>().text);

        Fresh();
        CharSelect.time = 1;
        f = Match("crab", "musicboy");
        // With lives equal, musicboy's 20 damage beats crab's 30, so the lower damage wins.
        f[0].damage = 30f;
        f[1].damage = 20f;
        FFF.match_timer = 0.05f;
        Engine.Run(1.2f);
        Assert.Equal("WINNER\nmusicboy", Find<WinnerText>().GetComponent<Text>().text);
    }
}

/// <summary>
/// Drives the select screen's stock and time buttons by moving to each button's position and
/// tapping space.
/// </summary>
public class SelectRuleTests : SelectHost
{
    [Fact]
    public void StocksWrapFromEightToOneAndTheClockFromSixteenToOff()
    {
        Tap("space");
        // Both values start at the top of their ranges, so one press on each shows the wrap:
        // stocks 8 to 1, shown as a single X, and time 16 to -1, shown as "--".
        CharSelect.stocks = 8;
        CharSelect.time = 16;
        MoveTo(CharSelect.inst.stockButton.transform.position);
        Tap("space");
        Assert.Equal(1, CharSelect.stocks);
        Assert.Equal("X", CharSelect.inst.stockText.text);
        MoveTo(CharSelect.inst.timeButton.transform.position);
        Tap("space");
        Assert.Equal(-1, CharSelect.time);
        Assert.Equal("--", CharSelect.inst.timeText.text);
    }
}
