/*
 * Drives matches through keyboard input and checks the specials of crab, musicboy and interloper
 * by what the engine shows afterwards: damage, velocities, collider and renderer state, and counts
 * of live spawned objects. Each test seats its fighters with Match and then chains phases. Between
 * phases, Settle waits until the fighters are idle so one move's lockout cannot swallow the next
 * input, and Place resets their positions.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class CrabMusicboyInterloperTests : Host
{
    /// <summary>
    /// Zeroing the velocity keeps momentum from an earlier phase from carrying the fighter off its
    /// new spot.
    /// </summary>
    static void Place(Fighter f, float x, float y)
    {
        f.transform.position = new Vector3(x, y, 0f);
        f.Rig().velocity = Vector2.zero;
    }

    /// <summary>
    /// Names must match exactly, including Unity's "(Clone)" suffix on instantiated copies.
    /// FindObjectsOfType skips inactive objects, so pooled objects that are switched off are not
    /// counted.
    /// </summary>
    static int Active(string name)
    {
        return Array.FindAll(Object.FindObjectsOfType<Hit>(), h => h.gameObject.name == name).Length;
    }

    static void Settle(params Fighter[] f)
    {
        // Fails the test through RunUntil if any fighter is still airborne, locked out or
        // mid-ability after 5 s.
        RunUntil(() => Array.TrueForAll(f, x => x.Grounded() && x.lockoutTimer <= 0f && !x.UsingAbility()), 5f);
    }

    [Fact]
    public void J14_CrabSlashesDigsBubblesAndFloatsOnABalloon()
    {
        Fighter[] f = Match("crab", "musicboy");
        Fighter crab = f[0], boy = f[1];
        Place(boy, -7.2f, 0.8f);
        Hold("a", 0.02f);
        Tap("h");
        RunUntil(() => boy.damage > 0f, 0.5f);
        Assert.True(boy.Rig().velocity.x < 0f);

        Settle(crab, boy);
        Place(boy, crab.transform.position.x + 0.2f, 2.2f);
        Input.Press("w");
        Tap("h");
        Input.Release("w");
        float slashed = boy.damage;
        RunUntil(() => boy.damage > slashed, 0.5f);
        Assert.True(boy.Rig().velocity.y > 0f);

        Settle(crab, boy);
        Place(crab, -6f, 0.8f);
        Place(boy, -3f, 0.8f);
        float before = boy.damage;
        // The dig is held for 0.45 s, then 0.3 s of d carries the buried crab about 3 units right,
        // rounding to the boy's x of -3. Releasing i then launches it upward and hits him.
        Input.Press("i");
        Engine.Run(0.45f);
        Assert.False(crab.GetComponent<Collider2D>().enabled);
        Hold("d", 0.3f);
        Assert.Equal(-3f, crab.transform.position.x, 0);
        Input.Release("i");
        Engine.Run(0.1f);
        Assert.True(crab.Rig().velocity.y > 20f);
        Assert.True(crab.GetComponent<Collider2D>().enabled);
        Assert.True(boy.damage > before);

        Settle(crab, boy);
        Place(boy, 0f, 3.95f);
        Place(crab, 0f, 0.8f);
        Engine.Run(0.3f);
        before = boy.damage;
        Input.Press("u");
        Engine.Run(1f);
        Assert.True(Active("CrabBubble(Clone)") > 3);
        Input.Release("u");
        Assert.True(boy.damage > before);
        // Waiting for every small bubble to expire means the next phase starts with none alive.
        RunUntil(() => Active("CrabBubble(Clone)") == 0, 3f);

        Settle(crab, boy);
        Place(boy, 0f, 3.95f);
        Engine.Run(0.3f);
        before = boy.damage;
        Input.Press("s");
        Hold("u", 0.9f);
        Input.Release("s");
        // Holding down with u yields one big bubble instead of small ones.
        Assert.Equal(1, Active("BigCrabBubble(Clone)"));
        Assert.Equal(0, Active("CrabBubble(Clone)"));
        RunUntil(() => boy.damage >= before + 9f, 2f);

        Settle(crab);
        float floor = crab.transform.position.y;
        Tap("space");
        Engine.Run(0.1f);
        Tap("u");
        Assert.Equal(1, Active("Balloon Bubble(Clone)"));
        Engine.Run(1f);
        Assert.True(crab.transform.position.y > floor + 4f);
        RunUntil(() => crab.Helpless(), 1f);
        Assert.Equal(0, Active("Balloon Bubble(Clone)"));
        Assert.Equal(1, Active("Bubble Balloon Pop(Clone)"));
    }

    /// <summary>
    /// Returns the pitch of the note that appears on release. The stick keys go down one frame
    /// before the button and are lifted while the button is still held. The snapshot tells the new
    /// "Sound tone2" source apart from older ones. Because the stick is already up when the note
    /// sounds, the pitch must come from the stick as it stood during the hold.
    /// </summary>
    static float Note(string button, params string[] stick)
    {
        HashSet<AudioSource> old = new HashSet<AudioSource>(Object.FindObjectsOfType<AudioSource>());
        Func<AudioSource> tone = () => Array.Find(Object.FindObjectsOfType<AudioSource>(), s => !old.Contains(s) && s.gameObject.name == "Sound tone2");
        foreach (string k in stick) { Input.Press(k); }
        Engine.Frame();
        Input.Press(button);
        Engine.Run(0.1f);
        foreach (string k in stick) { Input.Release(k); }
        Engine.Run(0.1f);
        Assert.Null(tone());
        Input.Release(button);
        Engine.Run(0.05f);
        return tone().pitch;
    }

    [Fact]
    public void J20_MusicboyPlaysANoteOnReleaseWhosePitchFollowsTheStick()
    {
        Match("musicboy", "crab");
        // Gives 2^(n/12): 2 gives about 1.122, 12 gives 2, and 23 gives about 3.775, each compared
        // to three decimals.
        Func<int, float> semis = n => Mathf.Pow(2f, n / 12f);
        Assert.Equal(1f, Note("h"), 3);
        Assert.Equal(semis(2), Note("h", "d"), 3);
        Assert.Equal(semis(12), Note("u", "s"), 3);
        Assert.Equal(semis(23), Note("i", "w", "a"), 3);
    }

    [Fact]
    public void J21_InterloperCrouchesEntersTheDoorAndReappearsElsewhere()
    {
        Fighter[] f = Match("interloper", "crab");
        Fighter il = f[0];
        SpriteRenderer sr = il.Sprite();
        InterloperDoor door = Find<InterloperDoor>();
        Vector3 home = door.transform.position;
        Hold("w", 0.8f);
        Assert.Equal(1f, sr.color.a);

        Hold("s", 0.2f);
        Assert.Contains("crouch", sr.sprite.name);
        Place(f[1], -8f, 0.8f);
        Place(il, 6.5f, 0.8f);
        Input.Press("d");
        RunUntil(() => Vector2.Distance(il.Ass(), home) < 0.6f, 2f);
        Input.Release("d");
        // A seed whose first random stage ray lands well away from the door.
        UnityEngine.Random.InitState(3);
        // Up at the door turns the collider off at once. 0.3 s later the interloper is transparent
        // and within 0.1 of the door, and 0.6 s after that the door's own sprite is hidden.
        Hold("w", 0.3f);
        Assert.False(il.GetComponent<Collider2D>().enabled);
        Engine.Run(0.3f);
        Assert.Equal(0f, sr.color.a);
        Assert.True(Vector2.Distance(il.Ass(), home) < 0.1f);
        Engine.Run(0.6f);
        Assert.False(door.GetComponent<SpriteRenderer>().enabled);
        Assert.Equal(0f, sr.color.a);

        // After another 0.9 s the door shows more than 1 unit from its start, with the interloper
        // visible and solid at it.
        Engine.Run(0.9f);
        Assert.True(door.GetComponent<SpriteRenderer>().enabled);
        Assert.True(Vector2.Distance(door.transform.position, home) > 1f);
        Assert.True(Vector2.Distance(il.Ass(), door.transform.position) < 0.1f);
        Assert.Equal(1f, sr.color.a);
        Assert.True(il.GetComponent<Collider2D>().enabled);
        float x = il.transform.position.x;
        Hold("d", 0.3f);
        Assert.True(il.transform.position.x > x + 0.5f);
    }

    [Fact]
    public void CrabBubble_PoppedBubblesAreReusedAndHitAgainButABigOneIsDestroyed()
    {
        Fighter[] f = Match("crab", "musicboy");
        Fighter crab = f[0], boy = f[1];
        Place(crab, 0f, 0.8f);
        Place(boy, 0f, 3.95f);
        Engine.Run(0.3f);
        List<CrabBubble> seen = new List<CrabBubble>();
        Input.Press("u");
        RunUntil(() =>
        {
            // Each bubble is recorded while still active, because FindObjectsOfType will not
            // return it once it is switched off.
            seen.AddRange(Array.FindAll(Object.FindObjectsOfType<CrabBubble>(), b => !seen.Contains(b)));
            return boy.damage > 0f;
        }, 2f);
        // The recorded bubble that is now inactive is one that popped on the boy.
        CrabBubble first = seen.Find(b => !b.gameObject.activeSelf);
        // The same object must turn active again, showing it is reused rather than replaced.
        RunUntil(() => first.gameObject.activeSelf, 0.5f);
        Input.Release("u");
        Engine.Run(0.3f);
        Settle(boy);
        float before = boy.damage;
        Place(boy, first.transform.position.x, first.transform.position.y);
        Engine.Run(0.1f);
        Assert.Equal(before + 2f, boy.damage);
        Assert.False(first.gameObject.activeSelf);

        RunUntil(() => Active("CrabBubble(Clone)") == 0, 3f);
        Settle(crab, boy);
        Place(boy, 5f, 0.8f);
        Input.Press("s");
        Hold("u", 0.9f);
        Input.Release("s");
        // No small bubbles are alive, so this finds the big one.
        CrabBubble big = Find<CrabBubble>();
        Engine.Run(0.3f);
        Place(boy, big.transform.position.x, big.transform.position.y);
        Engine.Run(0.1f);
        // Unity's overloaded == reports a destroyed object as null.
        Assert.True(big == null);
        Place(boy, 5f, 0.8f);
        Input.Press("u");
        Engine.Run(3f);
        Assert.True(Active("CrabBubble(Clone)") > 8);
        Assert.Equal(0, Active("BigCrabBubble(Clone)"));
        Input.Release("u");
    }

    [Fact]
    public void CrabDig_EarlyReleaseAbortsTheBurrowStopsAtTheEdgeAndEndsByItself()
    {
        Fighter crab = Match("crab", "musicboy")[0];
        // Releasing after 0.15 s must cancel the dig entirely: the crab stays grounded and solid
        // with no launch.
        Hold("i", 0.15f);
        Engine.Run(0.3f);
        Assert.True(crab.Grounded());
        Assert.True(crab.GetComponent<Collider2D>().enabled);
        Assert.Equal(0f, crab.Rig().velocity.y);

        Place(crab, 9.5f, 0.8f);
        Engine.Run(0.1f);
        Input.Press("i");
        Engine.Run(0.45f);
        float start = Time.time;
        Hold("d", 0.6f);
        // Starting at x 9.5, the burrow must stop at the stage edge instead of following d
        // further.
        Assert.InRange(crab.transform.position.x, 11f, 11.7f);
        Assert.False(crab.GetComponent<Collider2D>().enabled);
        RunUntil(() => crab.Rig().velocity.y > 20f, 5f);
        Input.Release("i");
        // Without a release the dig ends by itself. Counted from the end of the 0.45 s wind-up,
        // this takes 3 to 4.6 s.
        Assert.InRange(Time.time - start, 3f, 4.6f);
    }
}
