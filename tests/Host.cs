using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from an empty engine, no players and the game's statics as a fresh start has
/// them, and drives the game as the host does: scenes built by example/Scenes, input through the
/// stand-in's Input, frames through Engine.
/// </summary>
public abstract class Host
{
    protected Host()
    {
        Fresh();
    }

    protected static void Fresh()
    {
        Engine.Reset();
        JoystickManager.Reset();
        UnityEngine.Random.InitState(7);
        Hand.allHands.Clear();
        FFF.charNames = null;
        FFF.PAUSE = false;
        FFF.PREMATCH = false;
        FFF.WIN = false;
        CharSelect.stocks = 4;
        CharSelect.time = -1;
        ResetControllers.DONTRESET = false;
        MainCameraPivot.shake = 0f;
        SceneManager.sceneLoaded += Scenes.OnSceneLoaded;
    }

    protected static void Tap(string key)
    {
        Input.Press(key);
        Engine.Frame();
        Input.Release(key);
        Engine.Frame();
    }

    /// <summary>
    /// A device joins on a press that the player list sees, as a scene's controls see it.
    /// </summary>
    protected static void Join(string key)
    {
        Input.Press(key);
        JoystickManager.NumPlayers();
        Engine.Frame();
        Input.Release(key);
    }

    protected static void Hold(string key, float seconds)
    {
        Input.Press(key);
        Engine.Run(seconds);
        Input.Release(key);
    }

    protected static void RunUntil(Func<bool> done, float seconds = 10f)
    {
        for (float t = 0f; !done(); t += Engine.frameLength)
        {
            Assert.True(t < seconds, "timed out");
            Engine.Frame();
        }
    }

    /// <summary>
    /// The stage with the named fighters, spawned by its own SpawnPoints: players 1 and 2 on the
    /// two keyboard sides, any more as CPUs of cpuType. Runs past prematch.
    /// </summary>
    protected static Fighter[] Match(params string[] fighters)
    {
        return CpuMatch("basic", fighters);
    }

    protected static Fighter[] CpuMatch(string cpuType, params string[] fighters)
    {
        Join("space");
        Join("[0]");
        for (int i = 2; i < fighters.Length; i++)
        {
            JoystickManager.AddCPU(cpuType);
        }
        FFF.charNames = new[] { "", "", "", "", "" };
        fighters.CopyTo(FFF.charNames, 1);
        Engine.LoadScene(Scenes.Stage);
        Engine.Frame();
        RunUntil(() => !FFF.PREMATCH, 5f);
        Fighter[] result = new Fighter[fighters.Length];
        foreach (Fighter f in Fighter.ALL_FIGHTERS)
        {
            result[f.player - 1] = f;
        }
        return result;
    }

    protected static T Find<T>() where T : UnityEngine.Object
    {
        return UnityEngine.Object.FindObjectOfType<T>();
    }
}

/// <summary>
/// Character select driven by player 1 on the left keyboard side (WASD moves the hand, space is A).
/// </summary>
public abstract class SelectHost : Host
{
    protected SelectHost()
    {
        Engine.LoadScene(Scenes.CharacterSelect);
        Engine.Frame();
    }

    protected static Hand HandOf(int player)
    {
        return Hand.allHands.Find(h => h.playerNum == player);
    }

    protected static PlayerSelectBox BoxOf(int player)
    {
        return PlayerSelectBox.allPlayers.Find(p => p.playerNum == player);
    }

    protected static CharSelectBox Char(string name)
    {
        return CharSelectBox.allChars.Find(c => c.charName == name);
    }

    /// <summary>
    /// Steers player 1's fingertip onto the target with the WASD keys.
    /// </summary>
    protected static void MoveTo(Vector2 target)
    {
        string[] keys = { "d", "a", "w", "s" };
        for (int i = 0; i < 300; i++)
        {
            Vector2 d = target - (Vector2)HandOf(1).Finger().transform.position;
            bool[] on = { d.x > 12f, d.x < -12f, d.y > 12f, d.y < -12f };
            if (!on[0] && !on[1] && !on[2] && !on[3])
            {
                break;
            }
            for (int k = 0; k < 4; k++)
            {
                if (on[k]) { Input.Press(keys[k]); } else { Input.Release(keys[k]); }
            }
            Engine.Frame();
        }
        foreach (string k in keys)
        {
            Input.Release(k);
        }
        Engine.Frame();
    }
}
