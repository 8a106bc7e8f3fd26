/*
 * Walks through a full match: stage setup, movement and jumping, shields and ledges, hits and
 * knockback, knockouts and the win, then pause and quit. Each test drives keyboard keys through
 * the Host harness and advances the engine by time or until a condition holds. Apex and Fall
 * measure jump height and fall speed for comparison, and Bar finds a player's HUD percent bar.
 * Several tests chain steps in one match, waiting for landing and an ended lockout between them so
 * each step starts from a recovered fighter.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MatchTests : Host
{
    static PercentBar Bar(int player)
    {
        // Returns the first PercentBar for that player number, or null if there is none.
        return System.Array.Find(Object.FindObjectsOfType<PercentBar>(), b => b.player == player);
    }

    [Fact]
    public void J08_SpawnPrematchThenHudClockAndCamera()
    {
        // Two keys join two players, and charNames slots 1 and 2 give their characters; slot 0 is
        // empty, so names are indexed by player number.
        Join("space");
        Join("[0]");
        CharSelect.time = 1;
        FFF.charNames = new[] { "", "crab", "musicboy", "", "" };
        Engine.LoadScene(Scenes.Stage);
        Engine.Frame();
        Fighter crab = Fighter.ALL_FIGHTERS.Find(f => f.player == 1);
        Fighter boy = Fighter.ALL_FIGHTERS.Find(f => f.player == 2);
        Assert.IsType<Crab>(crab.GetComponent<MoveSet>());
        Assert.IsType<Musicboy>(boy.GetComponent<MoveSet>());
        Assert.True(FFF.PREMATCH);
        Assert.Equal(Fighter.State.Prematch, crab.currentState);
        // After 2.2 s the prematch has ended and fighters are Grounded; the life text shows four
        // Xs, one per life.
        Engine.Run(2.2f);
        Assert.False(FFF.PREMATCH);
        Assert.Equal(Fighter.State.Grounded, crab.currentState);
        Assert.Equal("XXXX", Bar(1).lifeText.text);
        // With a one-minute clock already running, the display reads "00:5" followed by the
        // seconds.
        Assert.StartsWith("00:5", Find<MatchTimer>().GetComponent<Text>().text);

        // A 12-damage hit shakes the camera at once; after 0.5 s the bar and its Outline child
        // both read 12%, the outline in player 2's colour.
        Hit.CreateHitbox(crab, boy.transform.position, 12f);
        Engine.Run(0.05f);
        Assert.True(MainCameraPivot.shake > 0f);
        Engine.Run(0.5f);
        Assert.Equal("12%", Bar(2).text.text);
        Assert.Equal("12%", Bar(2).text.transform.Find("Outline").GetComponent<Text>().text);
        Assert.Equal(CharacterColors.GetColor(2), Bar(2).text.transform.Find("Outline").GetComponent<Text>().color);
        // Holding d walks crab right, and the camera pivot must follow by more than a unit.
        float before = Find<MainCameraPivot>().transform.position.x;
        Hold("d", 1f);
        Assert.True(Find<MainCameraPivot>().transform.position.x > before + 1f);
    }

    [Fact]
    public void J09_WalkJumpHoldMidairFloatFastFallPlatformsAndLanding()
    {
        Fighter f = Match("musicboy", "musicboy")[0];
        float x = f.transform.position.x;
        Hold("d", 0.5f);
        Assert.True(f.transform.position.x > x + 3f);
        Assert.True(f.Right());

        // A 0.02 s tap and a 0.3 s hold are compared; holding must rise more than half a unit
        // higher.
        float tap = Apex(f, 0.02f);
        float held = Apex(f, 0.3f);
        Assert.True(held > tap + 0.5f);

        // Holding space for 0.7 s leaves vertical speed near 0, the midair float.
        Input.Press("space");
        Engine.Run(0.7f);
        Assert.Equal(0f, f.Rig().velocity.y, 1);
        Input.Release("space");
        Engine.Run(0.05f);
        // A second jump in the air must use the last one and still give upward speed above 5.
        Tap("space");
        Assert.False(f.HasAnotherJump());
        Assert.True(f.Rig().velocity.y > 5f);
        RunUntil(() => f.Rig().velocity.y < -2f);
        // Fall reads speed after 0.15 s without and then with s held; the fast fall must be more
        // than 2 faster.
        float free = Fall(f, false);
        RunUntil(() => f.Grounded());
        Tap("space");
        RunUntil(() => f.Rig().velocity.y < -2f);
        Assert.True(Fall(f, true) > free + 2f);

        // Under the passable platform (top at 3.7): up through it, land on it, drop through.
        f.transform.position = new Vector3(0f, 0.8f, 0f);
        Engine.Run(0.1f);
        Input.Press("space");
        Engine.Run(0.2f);
        Input.Release("space");
        Tap("space");
        RunUntil(() => f.Grounded(), 3f);
        // Landing on the platform puts the fighter at y 4.5, 0.8 above its top at 3.7, the same
        // offset as standing on the ground at 0.8.
        Assert.Equal(4.5f, f.transform.position.y, 1);
        // Holding s drops through the platform back to the ground at 0.8.
        Hold("s", 0.5f);
        RunUntil(() => f.Grounded(), 3f);
        Assert.Equal(0.8f, f.transform.position.y, 1);

        // A platform built at runtime on the Stage layer; a fighter standing on it must keep its x
        // offset to within 0.2 while it moves.
        GameObject moving = new GameObject("Moving");
        moving.layer = LayerMask.NameToLayer("Stage");
        moving.transform.position = new Vector3(-8f, 6f, 0f);
        moving.AddComponent<BoxCollider2D>().size = new Vector2(3f, 0.5f);
        moving.AddComponent<MovingPlatform>().width = 4f;
        Engine.Frame();
        f.transform.position = moving.transform.position + new Vector3(0f, 1.2f, 0f);
        RunUntil(() => f.Grounded(), 2f);
        float dx = f.transform.position.x - moving.transform.position.x;
        Engine.Run(0.5f);
        Assert.InRange(f.transform.position.x - moving.transform.position.x, dx - 0.2f, dx + 0.2f);
        Assert.True(f.Grounded());
    }

    /// <summary>
    /// Waits to land, holds jump for the given time, then steps frame by frame tracking the highest
    /// y until grounded again, and returns the rise above the start.
    /// </summary>
    static float Apex(Fighter f, float hold)
    {
        RunUntil(() => f.Grounded());
        float start = f.transform.position.y, top = start;
        Input.Press("space");
        Engine.Run(hold);
        Input.Release("space");
        // This loop has no time limit, so it ends only when the fighter lands.
        while (!f.Grounded())
        {
            top = Mathf.Max(top, f.transform.position.y);
            Engine.Frame();
        }
        return top - start;
    }

    /// <summary>
    /// Presses s only when down is true but always releases it, and returns downward speed as a
    /// positive number.
    /// </summary>
    static float Fall(Fighter f, bool down)
    {
        if (down) { Input.Press("s"); }
        Engine.Run(0.15f);
        Input.Release("s");
        return -f.Rig().velocity.y;
    }

    [Fact]
    public void J10_ShieldDrainsRefillsBreaksAirShieldFlailAndLedge()
    {
        Fighter f = Match("musicboy", "musicboy")[0];
        // Left ctrl is player 1's shield; after a second held, shieldAmount is below 0.8 and the
        // shield sprite on statusDrawer is shown.
        Input.Press("left ctrl");
        Engine.Run(1f);
        Assert.True(f.shielding);
        Assert.True(f.statusDrawer.GetComponent<SpriteRenderer>().enabled);
        float held = f.shieldAmount;
        Assert.True(held < 0.8f);
        Input.Release("left ctrl");
        Engine.Run(0.5f);
        Assert.False(f.shielding);
        Assert.False(f.statusDrawer.GetComponent<SpriteRenderer>().enabled);
        // Released for 0.5 s, the shield hides and refills above the held value.
        Assert.True(f.shieldAmount > held);

        // Holding until the shield runs out breaks it, ending shielding and raising damage from 0
        // to 50.
        Input.Press("left ctrl");
        RunUntil(() => f.shieldAmount < 0f, 5f);
        Assert.False(f.shielding);
        Assert.Equal(50f, f.damage);
        Input.Release("left ctrl");
        RunUntil(() => f.shieldAmount > 0.5f && f.Grounded(), 8f);

        // Shielding in the air after a jump leaves the fighter Helpless until it lands.
        Tap("space");
        Engine.Run(0.1f);
        Input.Press("left ctrl");
        Engine.Run(0.3f);
        Input.Release("left ctrl");
        Assert.True(f.Helpless());
        RunUntil(() => f.Grounded(), 3f);

        // The left shift tap right after landing must leave the fighter flailing with more than
        // 0.3 s of lockout.
        Tap("left shift");
        Assert.True(f.Flailing());
        Assert.True(f.lockoutTimer > 0.3f);

        // Off the right edge, falling while facing the stage: grab, hang, jump up.
        RunUntil(() => f.lockoutTimer <= 0f && f.Grounded(), 3f);
        // Tapping a turns the fighter left, toward the stage, before it is placed past the right
        // edge at x 12.6.
        Tap("a");
        f.transform.position = new Vector3(12.6f, 3f, 0f);
        RunUntil(() => f.currentState == Fighter.State.LedgeGrab, 2f);
        Engine.Run(0.3f);
        Assert.Equal(Fighter.State.LedgeGrab, f.currentState);
        Assert.True(f.Rig().velocity.magnitude < 0.01f);
        // Jumping from the ledge gives Aerial with upward speed, and holding a steers back onto
        // the stage.
        Tap("space");
        Assert.Equal(Fighter.State.Aerial, f.currentState);
        Assert.True(f.Rig().velocity.y > 5f);
        Input.Press("a");
        RunUntil(() => f.Grounded(), 3f);
        Input.Release("a");

        Tap("a");
        f.transform.position = new Vector3(12.6f, 3f, 0f);
        RunUntil(() => f.currentState == Fighter.State.LedgeGrab, 2f);
        // Holding s lets go: grabbed clears and the fighter falls below y 0.
        Hold("s", 0.1f);
        Assert.Null(f.grabbed);
        Engine.Run(0.3f);
        Assert.True(f.transform.position.y < 0f);
    }

    [Fact]
    public void J11_HitsOnceKnockbackLockoutFreezeShieldsAndRespawnImmunity()
    {
        Fighter[] f = Match("crab", "musicboy");
        Fighter boy = f[1];
        // Crab stands 1.2 left of musicboy; the short d hold faces it right before h attacks.
        f[0].transform.position = boy.transform.position + new Vector3(-1.2f, 0f, 0f);
        Engine.Run(0.1f);
        Hold("d", 0.02f);
        Tap("h");
        RunUntil(() => boy.damage > 0f, 1f);
        Engine.Run(0.1f);
        float dealt = boy.damage;
        Assert.True(boy.Rig().velocity.x > 0f);
        Assert.True(boy.lockoutTimer > 0f);
        // Another 0.6 s adds no damage, so the attack hit only once.
        Engine.Run(0.6f);
        Assert.Equal(dealt, boy.damage);

        RunUntil(() => boy.Grounded() && boy.lockoutTimer <= 0f, 5f);
        Hit h = Hit.CreateHitbox(f[0], boy.transform.position, 10f);
        // Power 40 freezes time (timeScale 0, then back to 1) and leaves a lockout over 0.5 with
        // the target flailing.
        h.power = 40f;
        RunUntil(() => Time.timeScale == 0f, 0.5f);
        Assert.True(boy.lockoutTimer > 0.5f);
        Assert.True(boy.Flailing());
        RunUntil(() => Time.timeScale == 1f, 0.5f);

        RunUntil(() => boy.Grounded() && boy.lockoutTimer <= 0f, 5f);
        // A hit on a held shield adds no damage.
        Input.Press("right ctrl");
        Engine.Run(0.1f);
        float before = boy.damage;
        Hit.CreateHitbox(f[0], boy.transform.position, 10f);
        Engine.Run(0.2f);
        Input.Release("right ctrl");
        Assert.Equal(before, boy.damage);

        // Just after Spawn, a hitbox on the fighter deals no damage: the respawn immunity.
        boy.Spawn();
        Hit.CreateHitbox(f[0], boy.transform.position, 10f);
        // Its stay time over, a hitbox that hit nothing ends once and is removed.
        h = Hit.CreateHitbox(f[0], new Vector2(0f, 30f), 10f);
        int ends = 0;
        h.onDestroy.AddListener(() => ends++);
        Engine.Run(0.2f);
        Assert.Equal(0f, boy.damage);
        Assert.Equal(1, ends);
        // Unity's overloaded == reports a destroyed object as null.
        Assert.True(h == null);
    }

    [Fact]
    public void J12_KnockoutCostsALifeRespawnsAndTheLastStandingWins()
    {
        // With two stocks, dropping player 2 to y -40 kills it within one frame and leaves one
        // life.
        CharSelect.stocks = 2;
        Fighter[] f = Match("crab", "musicboy");
        f[1].transform.position = new Vector3(0f, -40f, 0f);
        Engine.Frame();
        Assert.Equal(Fighter.State.Dead, f[1].currentState);
        Assert.Equal(1, FFF.lives[2]);
        // Respawn reactivates the fighter above y 5 in the Respawn state.
        RunUntil(() => f[1].gameObject.activeSelf, 3f);
        Assert.Equal(Fighter.State.Respawn, f[1].currentState);
        Assert.True(f[1].transform.position.y > 5f);

        // x 60 is off the side and costs the last life, so crab is left and the match is won.
        f[1].transform.position = new Vector3(60f, 0f, 0f);
        Engine.Frame();
        Assert.Equal(0, FFF.lives[2]);
        Assert.True(FFF.WIN);
        Engine.Run(1.1f);
        Assert.Equal("WINNER\ncrab", Find<WinnerText>().GetComponent<Text>().text);
        // After the win the game returns to character select with both players still joined.
        RunUntil(() => SceneManager.GetActiveScene().name == Scenes.CharacterSelect, 6f);
        Engine.Frame();
        Assert.Equal(2, JoystickManager.NumPlayers());
    }

    [Fact]
    public void J13_PauseHelpAndTheQuitButtons()
    {
        Match("musicboy", "musicboy");
        // Return pauses and stops time, and the help panel still scales up while timeScale is 0.
        Tap("return");
        Assert.True(FFF.PAUSE);
        Assert.Equal(0f, Time.timeScale);
        Engine.Run(0.5f);
        Assert.True(Find<Pause_ControlsHelp>().transform.localScale.x > 0.9f);
        Tap("return");
        Assert.False(FFF.PAUSE);
        Assert.Equal(1f, Time.timeScale);

        Tap("return");
        // Quitting to title from the pause restores timeScale to 1.
        new GameObject("Quit").AddComponent<QuitToTitleButton>().Quit();
        Engine.Frame();
        Assert.Equal(Scenes.Title, SceneManager.GetActiveScene().name);
        Assert.Equal(1f, Time.timeScale);

        // QuitGameButton is parented under a Pause Menu object before QuitGame is called.
        GameObject button = new GameObject("Quit Game");
        button.transform.SetParent(new GameObject("Pause Menu").transform);
        button.AddComponent<QuitGameButton>().QuitGame();
        Engine.Run(0.2f);
        Assert.True(Application.quitRequested);

        // With DONTRESET set, loading character select keeps both players; ResetScreen then clears
        // them while staying on that scene.
        ResetControllers.DONTRESET = true;
        Engine.LoadScene(Scenes.CharacterSelect);
        Assert.Equal(2, JoystickManager.NumPlayers());
        Find<ResetControllers>().ResetScreen();
        Engine.Frame();
        Assert.Equal(Scenes.CharacterSelect, SceneManager.GetActiveScene().name);
        Assert.Equal(0, JoystickManager.NumPlayers());
    }
}
