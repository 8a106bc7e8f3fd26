using System;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The start: plays the game from its title, through character select with two CPU players, to a
/// winner and back to character select, printing what happens once a second.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        string f1 = args.Length > 0 ? args[0] : "crab";
        string f2 = args.Length > 1 ? args[1] : "omen";
        SceneManager.sceneLoaded += Scenes.OnSceneLoaded;
        Engine.LoadScene(Scenes.Title);

        // The title card shows after the intro; Return on it loads character select.
        RunUntil(() => UnityEngine.Object.FindObjectOfType<ConceptTitleCard>() != null, 15f, "intro");
        Say("title shows; Return");
        Tap("return");
        RunUntil(() => CharSelect.inst != null && CharSelect.inst.gameObject.activeInHierarchy, 5f, "title");
        Say("character select");

        // The preset picks the CPUs take, then what two clicks on the CPU switches and one on the
        // time button do, then a right click to start.
        FFF.charNames = new[] { "", f1, f2, "", "" };
        JoystickManager.AddCPU("basic");
        Engine.Frame();
        JoystickManager.AddCPU("basic");
        CharSelect.time = 1;
        Engine.Run(1f);
        foreach (PlayerSelectBox p in PlayerSelectBox.allPlayers)
        {
            if (p.Connected())
            {
                Say("P" + p.playerNum + " picked " + p.charString + (p.selected ? " (selected)" : ""));
            }
        }
        Input.SetMouseButton(1, true);
        Engine.Frame();
        Input.SetMouseButton(1, false);
        RunUntil(() => SceneManager.GetActiveScene().name == Scenes.Stage, 5f, "start");
        Say("stage loaded: " + string.Join(" vs ", FFF.charNames, 1, 2));

        float next = Time.realtimeSinceStartup;
        while (!FFF.WIN)
        {
            Engine.Frame();
            if (Time.realtimeSinceStartup >= next)
            {
                next += 1f;
                Report();
            }
            if (Time.realtimeSinceStartup > 300f)
            {
                Say("no winner after 300 s");
                return 1;
            }
        }
        RunUntil(() => WinnerText.inst.GetComponent<UnityEngine.UI.Text>().text.Contains("\n"), 3f, "winner text");
        Say(WinnerText.inst.GetComponent<UnityEngine.UI.Text>().text.Replace("\n", ": "));
        RunUntil(() => SceneManager.GetActiveScene().name == Scenes.CharacterSelect, 10f, "return");
        Engine.Frame();
        Say("back at character select with " + JoystickManager.NumPlayers() + " players");
        return 0;
    }

    static void Report()
    {
        string line = FFF.use_timer ? "clock " + Mathf.CeilToInt(FFF.match_timer) + "s" : "";
        foreach (Fighter f in Fighter.ALL_FIGHTERS)
        {
            line += " | P" + f.player + " " + f.GetComponent<MoveSet>().GetType().Name + " " + f.currentState
                + " " + Mathf.FloorToInt(f.damage) + "% lives " + FFF.lives[f.player];
        }
        Say(line);
    }

    static void Tap(string key)
    {
        Input.Press(key);
        Engine.Frame();
        Input.Release(key);
    }

    static void RunUntil(Func<bool> done, float seconds, string what)
    {
        float end = Time.realtimeSinceStartup + seconds;
        while (!done())
        {
            if (Time.realtimeSinceStartup > end)
            {
                throw new TimeoutException("stuck at " + what);
            }
            Engine.Frame();
        }
    }

    static void Say(string s)
    {
        Console.WriteLine(string.Format("[{0,6:0.0}s] {1}", Time.realtimeSinceStartup, s));
    }
}
