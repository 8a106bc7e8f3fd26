/*
 * Checks the CPU players and the input layer. CpuMatch starts a match whose CPU of the given type
 * is player 3, with the fighters named for players 1 to 3 at array slots 0 to 2. Other tests press
 * raw key, button and axis names and check how each controller type turns them into the A, B, LB,
 * X and stick reads of Controls. As the tests expect, Down reads from the moment a press is set
 * until the next frame, Hold after that frame, and Up from a release until the frame after it.
 * JoystickManager's player list is checked as pads join, reset and connect remotely.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class CpuAndInputTests : Host
{
    [Fact]
    public void J22_BasicCpuChasesStrikesAndRecoversBackforthPaces()
    {
        Fighter[] f = CpuMatch("basic", "musicboy", "musicboy", "crab");
        Fighter cpu = f[2];
        // Player 1 is put near the far left; within 5 s it must take damage while the CPU has
        // crossed past x = -7, so the CPU went after it.
        f[0].transform.position = new Vector3(-11f, 1f, 0f);
        RunUntil(() => f[0].damage > 0f, 5f);
        Assert.True(cpu.transform.position.x < -7f);

        // The wait lets the CPU finish any attack before it is moved, so the recovery starts from
        // a free state.
        RunUntil(() => cpu.Grounded() && cpu.lockoutTimer <= 0f && !cpu.UsingAbility(), 5f);
        // Below the floor's edge and out from it: only a jump and the up-special reach back.
        cpu.transform.position = new Vector3(17f, -3f, 0f);
        RunUntil(() => cpu.Grounded() && Mathf.Abs(cpu.transform.position.x) < 12f, 5f);
        // Lives still equal to the stock count show that the CPU got back without dying.
        Assert.Equal(CharSelect.stocks, FFF.lives[3]);

        // As a click on the CPU switch does.
        ((Joystick_CPU)JoystickManager.GetPlayerJoystick(3)).cpu_type = "backforth";
        // way starts at 0, so the first real step counts as a turn; steps of 0.01 or less per
        // frame are ignored, and three turns in 90 frames need at least two reversals after the
        // first move.
        float prev = cpu.transform.position.x, way = 0f;
        int turns = 0;
        for (int i = 0; i < 90; i++)
        {
            Engine.Frame();
            float d = cpu.transform.position.x - prev;
            prev = cpu.transform.position.x;
            if (Mathf.Abs(d) > 0.01f && Mathf.Sign(d) != way)
            {
                turns++;
                way = Mathf.Sign(d);
            }
        }
        Assert.True(turns >= 3);
    }

    [Fact]
    public void CpuJoystickReadsDesiresAsDownHoldUpAndAxes()
    {
        Fighter cpu = CpuMatch("basic", "musicboy", "musicboy", "crab")[2];
        // Its AI stops rewriting the output, so the joystick plays what is set here.
        cpu.enabled = false;
        // B at 0.4 is fed first and a frame is run, so B starts out released.
        List<AI_ControlsDesire> low = new List<AI_ControlsDesire> { new AI_ControlsDesire("B", 0.4f) };
        cpu.ai.output = low;
        Engine.Frame();
        cpu.ai.output = new List<AI_ControlsDesire>
        {
            new AI_ControlsDesire("B", 0.6f), new AI_ControlsDesire("A", 0.5f),
            new AI_ControlsDesire("L_X", -0.4f), new AI_ControlsDesire("L_X", 1f)
        };
        // These reads come before the next frame, and the new output already shows as a press: 0.6
        // on B counts as pressed and 0.5 on A does not, and of the two L_X desires the stick reads
        // the first, -0.4.
        Assert.True(Controls.ButtonDown("B", 3));
        Assert.False(Controls.ButtonHold("B", 3));
        Assert.False(Controls.ButtonAtAll("A", 3));
        Assert.Equal(new Vector2(-0.4f, 0f), Controls.LStick(3));
        Engine.Frame();
        Assert.False(Controls.ButtonDown("B", 3));
        Assert.True(Controls.ButtonHold("B", 3));
        Engine.Frame();
        // After the frame that saw B held, dropping back to 0.4 reads as a release at once, and by
        // the next frame the release has passed.
        cpu.ai.output = low;
        Assert.True(Controls.ButtonUp("B", 3));
        Assert.False(Controls.ButtonAtAll("B", 3));
        Engine.Frame();
        Assert.False(Controls.ButtonUp("B", 3));
    }

    /// <summary>
    /// Routes an input name to the fake Input: names containing "xis" ("L_XAxis_1", "joystick 1
    /// axis 4") become an axis at 1 or 0, other names with an underscore ("A_1") become a button,
    /// and all the rest ("space", "joystick 1 button 1") become a key.
    /// </summary>
    static void Set(string input, bool on)
    {
        if (input.Contains("xis"))
        {
            Input.SetAxis(input, on ? 1f : 0f);
        }
        else if (input.Contains("_"))
        {
            Input.SetButton(input, on);
        }
        else if (on)
        {
            Input.Press(input);
        }
        else
        {
            Input.Release(input);
        }
    }

    /// <summary>
    /// Holds the input through one frame and releases it through another, so the join press is seen
    /// whole and nothing stays held for the next call; NumPlayers is queried while the input is
    /// held, before the frame.
    /// </summary>
    static void JoinPad(string button)
    {
        Set(button, true);
        JoystickManager.NumPlayers();
        Engine.Frame();
        Set(button, false);
        Engine.Frame();
    }

    [Fact]
    public void J23_EachDeviceMapsItsInputsAndARemotePlaysWhatItIsSent()
    {
        Join("space");
        Join("[0]");
        Input.SetJoystickNames("Xbox One Controller");
        JoinPad("A_1");
        // Type, then the inputs of A, B, LB and the stick held right; the gamepads on player 3.
        string[][] rows =
        {
            new[] { "keyboard_left", "space", "i", "left shift", "d" },
            new[] { "keyboard_right", "[0]", "[9]", "right shift", "right" },
            new[] { "xbox", "A_1", "B_1", "LB_1", "L_XAxis_1" },
            new[] { "ps4", "joystick 1 button 1", "joystick 1 button 2", "joystick 1 button 4", "L_XAxis_1" },
            new[] { "gcn", "joystick 1 button 1", "joystick 1 button 0", "joystick 1 axis 4", "L_XAxis_1" },
            new[] { "n64", "joystick 1 button 1", "joystick 1 axis 3", "joystick 1 button 9", "L_XAxis_1" },
            new[] { "switchpro", "joystick 1 button 1", "joystick 1 button 2", "joystick 1 button 5", "L_XAxis_1" },
        };
        string[] buttons = { "A", "B", "LB" };
        for (int k = 0; k < rows.Length; k++)
        {
            string[] r = rows[k];
            // The keyboard rows use players 1 and 2, and every gamepad row, k from 2 to 6, reuses
            // player 3 after switching its type.
            int p = Mathf.Min(k + 1, 3);
            JoystickManager.DemandJoystickTypeSwitch(p, r[0]);
            Engine.Frame();
            // Pressing a row's four inputs must give Down for A, B and LB, leave X unpressed and
            // push the stick fully right; the gcn LB and the n64 B come from axes set to 1.
            for (int i = 1; i < 5; i++) { Set(r[i], true); }
            foreach (string b in buttons) { Assert.True(Controls.ButtonDown(b, p), r[0] + " " + b); }
            Assert.False(Controls.ButtonAtAll("X", p), r[0]);
            Assert.Equal(1f, Controls.LStick(p).x);
            Engine.Frame();
            // One frame later the buttons are held, not newly down; a frame after that, releasing
            // them gives Up and centres the stick.
            foreach (string b in buttons) { Assert.True(Controls.ButtonHold(b, p) && !Controls.ButtonDown(b, p), r[0] + " " + b); }
            Engine.Frame();
            for (int i = 1; i < 5; i++) { Set(r[i], false); }
            foreach (string b in buttons) { Assert.True(Controls.ButtonUp(b, p), r[0] + " " + b); }
            Assert.Equal(0f, Controls.LStick(p).x);
            Engine.Frame();
        }

        // The returned value is the new player's zero-based slot: with three players joined, the
        // remote becomes player 4, the one driven below.
        Assert.Equal(3, JoystickManager.ConnectRemote(9, "xbox", -1));
        FFF.charNames = new[] { "", "musicboy", "musicboy", "musicboy", "musicboy" };
        Engine.LoadScene(Scenes.Stage);
        Engine.Frame();
        RunUntil(() => !FFF.PREMATCH, 5f);
        Fighter f = Fighter.ALL_FIGHTERS.Find(p => p.player == 4);
        Joystick_Remote remote = (Joystick_Remote)JoystickManager.GetPlayerJoystick(4);
        float x = f.transform.position.x;
        // Half a second of L_X at -1 must carry player 4 more than 2 units left, and A then has to
        // send it upward faster than 3.
        remote.SetDesires(new List<VirtualControl> { new VirtualControl("L_X", -1f) });
        Engine.Run(0.5f);
        Assert.True(f.transform.position.x < x - 2f);
        // The message arrives after the frame's joysticks have updated, as a network message would.
        JoystickManager.NumPlayers();
        remote.SetDesires(new List<VirtualControl> { new VirtualControl("A", 1f) });
        Engine.Run(0.1f);
        Assert.True(f.Rig().velocity.y > 3f);
    }

    [Fact]
    public void PadsJoinInPressOrderTypedByTheirNames()
    {
        // Joystick names are matched by their position to joystick numbers 1 to 6, and the name
        // decides the type: joystick 3 is switchpro, 4 is gcn and 1 is ps4.
        Input.SetJoystickNames("Wireless Controller", "Xbox 360 Controller", "Pro Controller (Nintendo Switch)",
            "MAYFLASH GameCube Controller Adapter", "N64 USB Gamepad", "USB Joystick");
        JoinPad("joystick 3 button 1");
        JoinPad("[0]");
        JoinPad("joystick 4 button 9");
        JoinPad("joystick 1 button 1");
        JoinPad("joystick 5 button 1");
        // There are five presses, but the test expects four players: the fifth pad, joystick 5, is
        // not joined while four are in.
        string[] types = { "switchpro", "keyboard_right", "gcn", "ps4" };
        // Pad ids equal their joystick numbers, and the keypad player's id is expected to be 102.
        int[] ids = { 3, 102, 4, 1 };
        Assert.Equal(4, JoystickManager.NumPlayers());
        for (int p = 1; p <= 4; p++)
        {
            Assert.Equal(types[p - 1], JoystickManager.GetPlayerJoystick(p).type);
            Assert.Equal(ids[p - 1], JoystickManager.GetPlayerJoystick(p).id);
        }

        // After Reset the next presses join from player 1 again: joystick 2 by its Start button,
        // then joystick 5, and last joystick 6, whose name matches no other pad and is typed gcn.
        JoystickManager.Reset();
        JoinPad("Start_2");
        JoinPad("joystick 5 button 8");
        JoinPad("joystick 6 button 1");
        Assert.Equal("xbox", JoystickManager.GetPlayerJoystick(1).type);
        Assert.Equal("n64", JoystickManager.GetPlayerJoystick(2).type);
        Assert.Equal("gcn", JoystickManager.GetPlayerJoystick(3).type);
    }

    [Fact]
    public void StickDeadZonesAndTheXboxCurve()
    {
        Input.SetJoystickNames("Xbox One Controller");
        JoinPad("A_1");
        // Each row holds a type, the values set on the left stick's Y axis, and the values
        // Controls must read, to four places. Xbox zeroes 0.29, and its other values fit a signed
        // square clamped to 1 (0.5 reads 0.25, 1.3 reads 1). The other types zero values inside a
        // small dead zone (below 0.2, or 0.05 for n64) and pass larger ones unchanged.
        object[][] rows =
        {
            new object[] { "xbox", new[] { 0.29f, 0.5f, -0.5f, -1f, 1.3f }, new[] { 0f, 0.25f, -0.25f, -1f, 1f } },
            new object[] { "ps4", new[] { 0.19f, -0.19f, 0.2f, -0.5f }, new[] { 0f, 0f, 0.2f, -0.5f } },
            new object[] { "gcn", new[] { 0.19f, 0.2f, -0.7f }, new[] { 0f, 0.2f, -0.7f } },
            new object[] { "switchpro", new[] { -0.19f, 0.2f, 0.6f }, new[] { 0f, 0.2f, 0.6f } },
            new object[] { "n64", new[] { 0.04f, -0.05f, 0.1f }, new[] { 0f, -0.05f, 0.1f } },
        };
        foreach (object[] r in rows)
        {
            JoystickManager.DemandJoystickTypeSwitch(1, (string)r[0]);
            float[] given = (float[])r[1], read = (float[])r[2];
            for (int i = 0; i < given.Length; i++)
            {
                Input.SetAxis("L_YAxis_1", given[i]);
                Assert.Equal(read[i], Controls.LStick(1).y, 4);
            }
        }
    }

    [Fact]
    public void TriggerAndN64AxesPressPastTheirThresholds()
    {
        Input.SetJoystickNames("Mayflash GameCube Adapter");
        JoinPad("joystick 1 button 1");
        // The gcn right trigger is an axis: 0.1 does not press RB, 0.15 does, and it never presses
        // LB.
        Input.SetAxis("joystick 1 axis 5", 0.1f);
        Assert.False(Controls.ButtonAtAll("RB", 1));
        Assert.Equal("gcn", JoystickManager.GetPlayerJoystick(1).type);
        Engine.Frame();
        Input.SetAxis("joystick 1 axis 5", 0.15f);
        Assert.True(Controls.ButtonDown("RB", 1));
        Assert.False(Controls.ButtonAtAll("LB", 1));
        Engine.Frame();
        Assert.True(Controls.ButtonHold("RB", 1) && !Controls.ButtonDown("RB", 1));

        JoystickManager.DemandJoystickTypeSwitch(1, "n64");
        Engine.Frame();
        // On n64, axis 4 presses Y somewhere between 0.3 and 0.4 and releases it again at 0.2,
        // while axis 3 at -1 presses nothing, though the J23 row presses B with that axis at +1.
        Input.SetAxis("joystick 1 axis 4", 0.3f);
        Input.SetAxis("joystick 1 axis 3", -1f);
        Assert.False(Controls.ButtonAtAll("Y", 1) || Controls.ButtonAtAll("B", 1));
        Engine.Frame();
        Input.SetAxis("joystick 1 axis 4", 0.4f);
        Assert.True(Controls.ButtonDown("Y", 1));
        Engine.Frame();
        Input.SetAxis("joystick 1 axis 4", 0.2f);
        Assert.True(Controls.ButtonUp("Y", 1));
    }

    [Fact]
    public void ConnectRemoteAppendsOnTheHostAndTakesTheHostsPlaceOnTheClient()
    {
        Join("space");
        JoystickManager.GetPlayerJoystick(1).nid = 101;
        // A nid that a player already has is refused with -1.
        Assert.Equal(-1, JoystickManager.ConnectRemote(101, "xbox", -1));
        // A new nid is appended and its zero-based slot returned; connecting the same nid again
        // returns the same slot, adds no player and takes the newer type.
        Assert.Equal(1, JoystickManager.ConnectRemote(7, "ps4", -1));
        Assert.Equal(1, JoystickManager.ConnectRemote(7, "gcn", -1));
        Assert.Equal(2, JoystickManager.NumPlayers());
        Joystick_Remote remote = (Joystick_Remote)JoystickManager.GetPlayerJoystick(2);
        Assert.Equal(7, remote.nid);
        Assert.Equal("gcn", remote.localType);

        // The client puts the host's players in the host's order, its own after them.
        Assert.Equal(0, JoystickManager.ConnectRemote(5, "xbox", 0));
        // The repeat at slot 0 adds nothing; the local player, nid 101, has moved down to player
        // 2.
        Assert.Equal(0, JoystickManager.ConnectRemote(5, "xbox", 0));
        Assert.Equal(5, JoystickManager.GetPlayerJoystick(1).nid);
        Assert.Equal(101, JoystickManager.GetPlayerJoystick(2).nid);
        Assert.Equal(3, JoystickManager.ConnectRemote(8, "xbox", 5));
        // The test expects a refusal once four players are in.
        Assert.Equal(-1, JoystickManager.ConnectRemote(9, "xbox", -1));
        Assert.Equal(4, JoystickManager.NumPlayers());
    }

    [Fact]
    public void ACpuLetsGoOfARefusedPressAndPressesAgain()
    {
        Fighter[] f = CpuMatch("basic", "musicboy", "musicboy", "poopy");
        Poopy poopy = f[2].GetComponent<Poopy>();
        f[0].gameObject.SetActive(false);
        // B, its toy throw, waits out a cooldown while the CPU asks for it.
        poopy.ApplyAllCooldowns(0.5f);
        // During the 0.5 s cooldown the CPU holds B, yet the toy must appear within 1.5 s, so the
        // CPU has to release B and press it again after the cooldown.
        RunUntil(() => Controls.ButtonHold("B", 3), 1f);
        RunUntil(() => poopy.Toy() != null, 1.5f);
    }

    [Theory]
    [InlineData("crab")]
    [InlineData("f22")]
    [InlineData("jitsugyoka")]
    [InlineData("omen")]
    [InlineData("poopy")]
    [InlineData("volleybrawler")]
    public void BasicCpuOfEachFighterDoesDamageWithoutLosingALife(string fighter)
    {
        Fighter[] f = CpuMatch("basic", "musicboy", "musicboy", fighter);
        // Player 1 leaves: the CPU faces player 2 standing, and Poopy's leash, tied to the first
        // other fighter, holds nothing.
        f[0].transform.position = new Vector3(-30f, 30f, 0f);
        f[0].gameObject.SetActive(false);
        // The peak of player 2's damage is kept, so damage that is later cleared within the 10 s
        // still counts.
        float dealt = 0f;
        for (float t = 0f; t < 10f; t += Engine.frameLength)
        {
            Engine.Frame();
            dealt = Mathf.Max(dealt, f[1].damage);
        }
        Assert.True(dealt > 0f);
        Assert.Equal(CharSelect.stocks, FFF.lives[3]);
    }
}
