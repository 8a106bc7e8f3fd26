/*
 * Tests the network id handoff for joysticks, the in-game console, and a set of stage and effect
 * components. J24 checks that a NetPlayer gives joysticks network ids, as client and then as host,
 * without logging any errors. J25 feeds typed input strings to the console across frames. J26
 * builds music sources and props by hand and checks what each does over time, then starts a match
 * for the fighter-bound effects.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class NetConsolePropsTests : Host
{
    [Fact]
    public void J24_NetPlayerGivesLocalJoysticksNidsAndSendsTheSelectState()
    {
        Engine.LoadScene(Scenes.CharacterSelect);
        Engine.Frame();
        Tap("space");
        JoystickManager.AddCPU("basic");
        // Player 3 is the remote joystick, and its nid of 5 must be kept.
        JoystickManager.ConnectRemote(5, "xbox", -1);
        List<string> errors = new List<string>();
        // Errors and exceptions are collected so any that NetPlayer logs fail the test at the end.
        Application.LogCallback log = (text, stack, type) =>
        {
            if (type == LogType.Exception || type == LogType.Error) { errors.Add(text); }
        };
        Application.logMessageReceived += log;
        NetPlayer net = new GameObject("NetPlayer").AddComponent<NetPlayer>();
        // Local joysticks get nid = playerControllerId + joystick id (1000 + id), but after 0.05 s
        // player 1's nid is still -1.
        net.playerControllerId = 1000;
        Engine.Run(0.05f);
        Assert.Equal(-1, JoystickManager.GetPlayerJoystick(1).nid);
        Engine.Run(0.1f);
        Assert.Equal(1000 + JoystickManager.GetPlayerJoystick(1).id, JoystickManager.GetPlayerJoystick(1).nid);
        Assert.Equal(1000 + JoystickManager.GetPlayerJoystick(2).id, JoystickManager.GetPlayerJoystick(2).nid);
        Assert.Equal(5, JoystickManager.GetPlayerJoystick(3).nid);
        // As the host it sends the same state through its Rpc path; a player who joins later gets a nid.
        net.isServer = true;
        JoystickManager.AddCPU("basic");
        Engine.Run(0.15f);
        // The handler is removed before asserting so later logs are not collected.
        Application.logMessageReceived -= log;
        Assert.Equal(1000 + JoystickManager.GetPlayerJoystick(4).id, JoystickManager.GetPlayerJoystick(4).nid);
        Assert.Empty(errors);
    }

    [Fact]
    public void J25_ConsoleOpensShowsTypingCursorAndLogAndCloses()
    {
        GameObject g = new GameObject("Console");
        Text text = g.AddComponent<Text>();
        g.AddComponent<FFFConsole>();
        // A message logged while the console is closed shows only once it opens, below the typed
        // line.
        Debug.Log("P1 joined");
        Engine.Frame();
        Assert.Equal("", text.text);
        Tap("`");
        Assert.True(FFFConsole.Active());
        // Input strings arrive one frame at a time; "ki" then "ck" build "kick".
        Input.SetInputString("ki");
        Engine.Frame();
        Input.SetInputString("ck");
        Engine.Frame();
        HashSet<string> seen = new HashSet<string>();
        // Over 40 frames the cursor blinks: the text alternates between the line with and without
        // a trailing underscore, with the log below.
        for (int i = 0; i < 40; i++)
        {
            Engine.Frame();
            seen.Add(text.text);
        }
        Assert.Equal(new HashSet<string> { "kick\nP1 joined\n", "kick_\nP1 joined\n" }, seen);
        Tap("escape");
        Assert.False(FFFConsole.Active());
        Assert.Equal("", text.text);

        // Reopened after 5 s, the console still holds the typed line but no longer shows the
        // earlier log line.
        Engine.Run(5f);
        Tap("`");
        Assert.StartsWith("kick", text.text);
        Assert.DoesNotContain("P1 joined", text.text);

        // Backspace deletes; Return sends the line to the log and clears it.
        Input.SetInputString("s\b\b");
        Engine.Frame();
        Engine.Frame();
        // "kick" plus "s" and two backspaces leaves "kic"; underscores are stripped so the cursor
        // blink does not matter.
        Assert.Equal("kic\n", text.text.Replace("_", ""));
        // After Return the input line is empty and "kic" appears below it as a log line.
        Input.SetInputString("\r");
        Engine.Frame();
        Engine.Frame();
        Assert.Equal("\nkic\n", text.text.Replace("_", ""));
    }

    [Fact]
    public void J26_MusicFallsSilentPropsMoveAnimateAndTakeTheFighterColour()
    {
        // Two looping sources each get a MusicPlayer, and one Silence call stops both.
        AudioSource[] music = new AudioSource[2];
        for (int i = 0; i < 2; i++)
        {
            GameObject m = new GameObject("Music");
            music[i] = m.AddComponent<AudioSource>();
            music[i].clip = Resources.Load<AudioClip>("Music/stage");
            music[i].loop = true;
            music[i].Play();
            m.AddComponent<MusicPlayer>();
        }
        Engine.Frame();
        MusicPlayer.Silence();
        Assert.False(music[0].isPlaying || music[1].isPlaying);

        GameObject island = new GameObject("Island");
        GameObject mesh = new GameObject("Mesh");
        mesh.transform.SetParent(island.transform);
        mesh.AddComponent<MeshRenderer>().sharedMaterial = Resources.Load<Material>("Stage/island");
        // The background is inactive while stage is set, so its startup runs only after
        // activation, which hides the island and leaves 99 mesh copies.
        GameObject bg = new GameObject("Endless BG");
        bg.SetActive(false);
        bg.AddComponent<SouthAtlantic_EndlessBG>().stage = island;
        bg.SetActive(true);
        MeshRenderer[] copies = Object.FindObjectsOfType<MeshRenderer>();
        // Sorted by z, the farthest copy is at 9900 and over 100 higher than the nearest, and the
        // red channel falls from 0.19 at the nearest to 0.09 at the eleventh.
        System.Array.Sort(copies, (a, b) => a.transform.position.z.CompareTo(b.transform.position.z));
        Assert.False(island.activeSelf);
        Assert.Equal(99, copies.Length);
        Assert.Equal(9900f, copies[98].transform.position.z);
        Assert.True(copies[98].transform.position.y > copies[0].transform.position.y + 100f);
        Assert.Equal(0.19f, copies[0].sharedMaterial.color.r, 3);
        Assert.Equal(0.09f, copies[10].sharedMaterial.color.r, 3);

        GameObject web = new GameObject("Web");
        web.transform.position = new Vector3(2f, 5f, 0f);
        web.AddComponent<WebLineBounce>();
        GameObject wobble = new GameObject("Wobble");
        wobble.AddComponent<Wobble>();
        GameObject spin = new GameObject("Spin");
        Oscillate osc = spin.AddComponent<Oscillate>();
        // Only the z axis spins, with zr set to 90.
        osc.xr = 0f;
        osc.yr = 0f;
        osc.zr = 90f;
        GameObject hop = new GameObject("Hop");
        hop.transform.localPosition = new Vector3(10f, 20f, 0f);
        hop.AddComponent<HopAround>();
        // low starts at the hop's start height of 20, so it drops only if the prop goes below its
        // start.
        float far = 0f, low = 20f;
        for (float t = 0f; t < 1f; t += Engine.frameLength)
        {
            Engine.Frame();
            low = Mathf.Min(low, hop.transform.localPosition.y);
        }
        // After about a second, wobble is 2 to 4 degrees on x and y, spin is 70 to 85 degrees with
        // magnitude 60 to 70, and the hop has moved without going below 20.
        Assert.InRange(wobble.transform.localRotation.eulerAngles.x, 2f, 4f);
        Assert.InRange(wobble.transform.localRotation.eulerAngles.y, 2f, 4f);
        Assert.InRange(spin.transform.rotation.eulerAngles.z, 70f, 85f);
        Assert.InRange(osc.Magnitude(), 60f, 70f);
        Assert.Equal(20f, low);
        Assert.NotEqual(new Vector3(10f, 20f, 0f), hop.transform.localPosition);
        // With spin_paused set, the rotation stays the same for 0.5 s.
        osc.spin_paused = true;
        Quaternion held = spin.transform.rotation;
        Engine.Run(0.5f);
        Assert.Equal(held, spin.transform.rotation);

        // At 45 frames a second the shake's last step overshoots zero; the line still comes home.
        Engine.frameLength = 1f / 45f;
        // far tracks the greatest distance; first wait until the line has moved more than a unit,
        // then until it is back within 0.01, after which it sits exactly at its start.
        RunUntil(() => (far = Mathf.Max(far, (web.transform.position - new Vector3(2f, 5f, 0f)).magnitude)) > 1f, 4f);
        RunUntil(() => (web.transform.position - new Vector3(2f, 5f, 0f)).magnitude < 0.01f, 0.5f);
        Engine.Run(0.4f);
        Assert.Equal(new Vector3(2f, 5f, 0f), web.transform.position);
        // The frame length is restored so later steps run at 60 frames a second.
        Engine.frameLength = 1f / 60f;

        Fighter f = Match("musicboy", "musicboy")[1];
        // The SmallHit effect shows sprites "0", "1" and "2" in order and destroys itself within
        // 30 frames.
        GameObject hit = FTools.Create("Effects/SmallHit");
        List<string> shown = new List<string>();
        for (int i = 0; i < 30 && hit != null; i++)
        {
            string name = hit.GetComponent<SpriteRenderer>().sprite.name;
            if (!shown.Contains(name))
            {
                shown.Add(name);
            }
            Engine.Frame();
        }
        Assert.True(hit == null);
        Assert.Equal(new[] { "0", "1", "2" }, shown);

        GameObject detail = new GameObject("Detail");
        ScaleDetailSprite sds = detail.AddComponent<ScaleDetailSprite>();
        sds.sr = detail.AddComponent<SpriteRenderer>();
        sds.scales = new[] { 0.5f, 1f, 2f };
        sds.sprites = new[] { new Sprite(), new Sprite(), new Sprite() };
        // Scales are tried out of order: 0.1 above a level's scale picks that sprite, and 0.2,
        // below every level, picks the first.
        foreach (int i in new[] { 2, 0, 1 })
        {
            detail.transform.localScale = Vector3.one * (i == 0 ? 0.2f : sds.scales[i] + 0.1f);
            Engine.Frame();
            Assert.Same(sds.sprites[i], sds.sr.sprite);
        }

        // Disabling the object destroys it within a frame.
        GameObject once = new GameObject("Once");
        once.AddComponent<DestroyOnDisable>();
        once.SetActive(false);
        Engine.Frame();
        Assert.True(once == null);

        GameObject tint = new GameObject("Tint");
        SpriteRenderer sr = tint.AddComponent<SpriteRenderer>();
        // The sprite takes the fighter's myColor, which here is not white.
        tint.AddComponent<ColorizeToFighter>().parent = f;
        Engine.Frame();
        Assert.Equal(f.myColor, sr.color);
        Assert.NotEqual(Color.white, sr.color);
    }
}
