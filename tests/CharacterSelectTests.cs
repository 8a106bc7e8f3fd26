/*
 * Drives the title and character-select scenes one engine frame at a time with simulated keys and
 * pad buttons, then checks scene objects and the static state that outlives a scene load: the
 * players JoystickManager holds, CharSelect's stock and time settings, and the per-player names in
 * FFF.charNames. MoveTo brings player 1's hand onto an object before a click, and BoxOf and HandOf
 * look up a player's selection box and hand by player number.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class TitleTests : Host
{
    [Fact]
    public void J01_TitleIntroLogoShakeThenReturnLoadsTheChosenScene()
    {
        Engine.LoadScene(Scenes.Title);
        Engine.Frame();
        JailLogo logo = Find<JailLogo>();
        Assert.Contains(logo.myText.text, logo.textStrings);
        // The timeline the test expects: the intro text is cleared by 1.6 s, the logo shows by 3.2
        // s, it has grown past 1.9 times by 3.7 s, and the camera has moved by 4.3 s.
        Engine.Run(1.6f);
        Assert.Equal("", logo.myText.text);
        Engine.Run(1.6f);
        Assert.True(logo.logoObject.activeSelf);
        Engine.Run(0.5f);
        Assert.True(logo.logoObject.transform.localScale.x > 1.9f);
        Vector3 still = logo.cam.transform.position;
        Engine.Run(0.6f);
        Assert.NotEqual(still, logo.cam.transform.position);
        // The title appears within two more seconds, and by then the logo's own object is switched
        // off.
        RunUntil(() => logo.titleObject.activeSelf, 2f);
        Assert.False(logo.gameObject.activeSelf);

        Tap("return");
        Assert.Equal(Scenes.CharacterSelect, SceneManager.GetActiveScene().name);
    }
}

public class CharacterSelectTests : SelectHost
{
    [Fact]
    public void J02_DevicesJoinInOrderTypedByNameAndResetControllersClearsThem()
    {
        // Each device joins as the next player in the order it is first pressed: the left keys,
        // then the keypad, then the pad whose name makes it xbox.
        Tap("space");
        Tap("[0]");
        Input.SetJoystickNames("Xbox Wireless Controller");
        Input.SetButton("A_1", true);
        Engine.Frame();
        Assert.Equal(3, JoystickManager.NumPlayers());
        Assert.Equal("keyboard_left", JoystickManager.GetPlayerJoystick(1).type);
        Assert.Equal("keyboard_right", JoystickManager.GetPlayerJoystick(2).type);
        Assert.Equal("xbox", JoystickManager.GetPlayerJoystick(3).type);
        // Pressing again on a device that has already joined adds no player.
        Tap("space");
        Assert.Equal(3, JoystickManager.NumPlayers());

        // The flag spares the players from the next load only: on the second reload, with the flag
        // left untouched by the test, all three are cleared.
        ResetControllers.DONTRESET = true;
        Engine.LoadScene(Scenes.CharacterSelect);
        Assert.Equal(3, JoystickManager.NumPlayers());
        Engine.LoadScene(Scenes.CharacterSelect);
        Assert.Equal(0, JoystickManager.NumPlayers());
    }

    [Fact]
    public void J03_HandPointsSelectsAndBacksOutAndGrabsACpuHand()
    {
        Tap("space");
        PlayerSelectBox box = BoxOf(1);
        CharSelectBox omen = Char("omen");
        Vector3 start = HandOf(1).transform.position;
        // Pointing at a fighter previews it in the box, with its name and highlight, before any
        // click.
        MoveTo(omen.transform.position);
        Assert.NotEqual(start, HandOf(1).transform.position);
        Assert.Equal("omen", box.charString);
        Assert.True(omen.highlight.activeSelf);
        Assert.Equal("omen", box.charNameText.text);

        // The click locks the choice and starts the line effect, and within 0.5 s the box's image
        // has slid to the fighter's sprite position; "i" then backs out.
        Tap("space");
        Assert.True(box.selected);
        Assert.True(Find<FunkLineEffect>().transform.localScale.x > 1f);
        Engine.Run(0.5f);
        Assert.True(Vector3.Distance(box.charImage.transform.localPosition, omen.charSprite.transform.localPosition) < 1f);
        Tap("i");
        Assert.False(box.selected);

        JoystickManager.AddCPU("basic");
        Engine.Run(0.2f);
        PlayerSelectBox cpu = BoxOf(2);
        Assert.True(cpu.selected);
        Hand cpuHand = HandOf(2);
        // Clicking on the CPU's hand makes hand 1 its grabber and undoes the CPU's choice; the
        // next click picks for the CPU and lets go.
        MoveTo(cpuHand.transform.position);
        Tap("space");
        Assert.Equal(HandOf(1), cpuHand.parent_grabber);
        Assert.False(cpu.selected);
        // Takes whichever of crab and f22 the CPU does not already have, so the final check sees a
        // change.
        string other = cpu.charString == "crab" ? "f22" : "crab";
        MoveTo(Char(other).transform.position);
        Tap("space");
        Assert.True(cpu.selected);
        Assert.Equal(other, cpu.charString);
        Assert.Null(cpuHand.parent_grabber);
    }

    [Fact]
    public void J04_ButtonsCycleSettingsAndStartHandsTheNamesOnAndLoadsTheStage()
    {
        Tap("space");
        CharSelect select = CharSelect.inst;
        // From the starting settings, one click on each button reads 5 stocks, shown as five
        // marks, and 1 minute.
        MoveTo(select.stockButton.transform.position);
        Tap("space");
        Assert.Equal(5, CharSelect.stocks);
        Assert.Equal("XXXXX", select.stockText.text);
        MoveTo(select.timeButton.transform.position);
        Tap("space");
        Assert.Equal(1, CharSelect.time);
        Assert.Equal("1:00", select.timeText.text);

        MoveTo(Char("crab").transform.position);
        Tap("space");
        // With only one player chosen, Return leaves the scene where it is.
        Tap("return");
        Assert.Equal(Scenes.CharacterSelect, SceneManager.GetActiveScene().name);
        // Name arrays are indexed by player number, with slot 0 unused; the test expects the CPU
        // joining as player 2 to keep the name preset there, while player 1's pick, crab, is
        // written in on start.
        FFF.charNames = new[] { "", "", "poopy", "", "" };
        JoystickManager.AddCPU("basic");
        Engine.Run(0.5f);
        Assert.Equal(1f, select.pressStart.transform.localScale.y, 2);
        Tap("return");
        RunUntil(() => SceneManager.GetActiveScene().name == Scenes.Stage, 2f);
        Assert.Equal(new[] { "", "crab", "poopy", "", "" }, FFF.charNames);
    }

    [Fact]
    public void J05_CpuSwitchAddsACpuThatPicksAndClicksCycleItsType()
    {
        Tap("space");
        // The switch for player 2 is shown after one frame; a click adds a CPU that picks a
        // fighter at once, and further clicks cycle its type between basic and backforth.
        CPUSwitch sw = System.Array.Find(Object.FindObjectsOfType<CPUSwitch>(), s => s.player == 2);
        Engine.Frame();
        Assert.True(sw.holder.activeSelf);
        MoveTo(sw.mainbtn.transform.position);
        Tap("space");
        Assert.True(JoystickManager.PlayerIsCPU(2));
        Assert.True(BoxOf(2).selected);
        Assert.Contains(BoxOf(2).charString, Scenes.Fighters);
        Assert.Equal("basic", ((Joystick_CPU)JoystickManager.GetPlayerJoystick(2)).cpu_type);
        Tap("space");
        Assert.Equal("backforth", ((Joystick_CPU)JoystickManager.GetPlayerJoystick(2)).cpu_type);
        Tap("space");
        Assert.Equal("basic", ((Joystick_CPU)JoystickManager.GetPlayerJoystick(2)).cpu_type);

        // CPUs that connect in the same frame pick independently of each other.
        bool differ = false;
        // Two CPUs added in one frame could pick the same fighter by chance, so up to eight fresh
        // loads are tried, and one differing pair is enough.
        for (int i = 0; i < 8 && !differ; i++)
        {
            Engine.LoadScene(Scenes.CharacterSelect);
            JoystickManager.AddCPU("basic");
            JoystickManager.AddCPU("basic");
            Engine.Frame();
            differ = BoxOf(1).charString != BoxOf(2).charString;
        }
        Assert.True(differ);
    }

    [Fact]
    public void J06_TypeFanOpensUnderTheHandAndAClickSwitchesTheController()
    {
        Tap("space");
        JoystickSwitch sw = System.Array.Find(Object.FindObjectsOfType<JoystickSwitch>(), s => s.player == 1);
        // Resting the hand on the type button for a second fans the type choices out around it.
        MoveTo(sw.base_joystick_button.transform.position);
        Engine.Run(1f);
        Image xbox = null;
        // The xbox choice is the child image that shows sprite 2 and is not the base button; lying
        // over 40 units from the switch's centre shows that the fan has opened.
        foreach (Image i in sw.GetComponentsInChildren<Image>())
        {
            if (i.sprite == sw.joystick_sprites[2] && i != sw.base_joystick_button)
            {
                xbox = i;
            }
        }
        Assert.True(xbox.transform.localPosition.magnitude > 40f, xbox.transform.localPosition.ToString());
        MoveTo(xbox.transform.position);
        // Choosing a type swaps player 1's controller in place, so no player is added.
        Tap("space");
        Assert.Equal("xbox", JoystickManager.GetPlayerJoystick(1).type);
        Assert.Equal(1, JoystickManager.NumPlayers());
    }

    [Fact]
    public void J07_HelpModeOpensTheGuidePagesAndCloses()
    {
        Tap("space");
        // U puts the hand in help mode, where clicking a fighter opens its move guide instead of
        // selecting it.
        Tap("u");
        Assert.True(HandOf(1).help);
        MoveTo(Char("crab").transform.position);
        Tap("space");
        MoveSetGuide guide = MoveSetGuide.inst;
        Assert.True(guide.Active());
        Assert.False(BoxOf(1).selected);
        Assert.True(guide.moves[0].activeSelf);
        Assert.NotEqual("", guide.moves[0].transform.Find("Text").GetComponent<Text>().text);
        // The guide grows in, and 0.3 s takes it past 0.9 scale.
        Engine.Run(0.3f);
        Assert.True(guide.transform.localScale.x > 0.9f);

        // Paging runs on from the fighter shown: crab, f22, back to crab, then the controls.
        Hold("d", 0.1f);
        Engine.Run(0.2f);
        Assert.True(guide.Active());
        Assert.Equal(Scenes.Fighters[1].ToUpper(), guide.name.text);
        Hold("a", 0.1f);
        Engine.Run(0.2f);
        Assert.Equal(Scenes.Fighters[0].ToUpper(), guide.name.text);
        Hold("a", 0.1f);
        Assert.True(guide.full_controls_help_holder.activeSelf);
        Tap("space");
        Engine.Frame();
        Assert.False(guide.Active());
    }
}
