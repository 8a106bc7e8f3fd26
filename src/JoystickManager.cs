using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Players 1 to 4 in join order; player p reads the joystick at index p - 1. The first call in a
/// frame updates every joystick, and an unconnected device that presses A or Start joins as the
/// next player.
/// </summary>
public static class JoystickManager
{
    public const int MAX_PLAYERS = 4;
    // Gamepad i of Input.GetJoystickNames() has id i + 1, its "joystick N" number; the keyboard
    // sides and CPUs take ids outside that range, so NetPlayer's nids stay apart.
    const int KEYBOARD_LEFT_ID = 101;
    const int KEYBOARD_RIGHT_ID = 102;
    const int CPU_ID = 200;

    static List<Joystick> joysticks = new List<Joystick>();
    static int lastFrame = -1;
    // Devices that joined in this frame; one press joins once, even if Reset follows in the frame.
    static List<int> joinedThisFrame = new List<int>();

    /// <summary>
    /// Every call comes here. The first call in a frame updates every joystick; the frame is marked
    /// first, so a joystick that asks the manager during its own update (Joystick_CPU,
    /// Joystick_Remote) does not start it again. Joining is checked on every call, each device at
    /// most once a frame: input does not change within a Unity frame, so this joins as a
    /// once-a-frame check would, and a host that reads the manager between frames (which counts as
    /// the next frame) and then presses cannot hide that press from it.
    /// </summary>
    static void FrameUpdate()
    {
        if (Time.frameCount != lastFrame)
        {
            lastFrame = Time.frameCount;
            joinedThisFrame.Clear();
            for (int i = 0; i < joysticks.Count; i++)
            {
                joysticks[i].Update();
            }
        }
        if (joysticks.Count >= MAX_PLAYERS)
        {
            return;
        }
        JoinPressed(new Joystick_Keyboard(KEYBOARD_LEFT_ID, 1));
        JoinPressed(new Joystick_Keyboard(KEYBOARD_RIGHT_ID, 2));
        string[] names = Input.GetJoystickNames();
        for (int i = 0; i < names.Length; i++)
        {
            // Unity leaves an empty name where a gamepad was unplugged.
            if (names[i] != string.Empty && !DeviceConnected(i + 1) && !joinedThisFrame.Contains(i + 1))
            {
                JoinPressed(GuessJoystick(names[i], i + 1));
            }
        }
    }

    /// <summary>
    /// The probe joins as the next player when its device is not connected yet and presses A or
    /// Start.
    /// </summary>
    static void JoinPressed(Joystick probe)
    {
        if (probe == null || joysticks.Count >= MAX_PLAYERS || DeviceConnected(probe.id) || joinedThisFrame.Contains(probe.id))
        {
            return;
        }
        if (probe.ButtonDown("A") || probe.ButtonDown("Start"))
        {
            joysticks.Add(probe);
            joinedThisFrame.Add(probe.id);
        }
    }

    /// <summary>
    /// A device is in use while a local joystick has its id; CPUs and remote players hold none.
    /// </summary>
    static bool DeviceConnected(int id)
    {
        for (int i = 0; i < joysticks.Count; i++)
        {
            Joystick j = joysticks[i];
            if (j.id == id && !(j is Joystick_CPU) && !(j is Joystick_Remote))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// The first type whose NameIsPossible takes the name. Xbox and Switch Pro only take their own
    /// names, GameCube rejects "wireless" and "xbox" names, so those fall to PS4.
    /// </summary>
    static Joystick GuessJoystick(string name, int id)
    {
        Joystick[] candidates = new Joystick[]
        {
            new Joystick_XBox(id),
            new Joystick_SwitchPro(id),
            new Joystick_N64(id),
            new Joystick_GCN(id),
            new Joystick_PS4(id)
        };
        for (int i = 0; i < candidates.Length; i++)
        {
            if (candidates[i].NameIsPossible(name))
            {
                return candidates[i];
            }
        }
        return null;
    }

    /// <summary>
    /// A new joystick of the given type on the given device id; null for an unknown type.
    /// </summary>
    static Joystick MakeJoystick(string type, int id)
    {
        switch (type)
        {
            case "keyboard_left":
                return new Joystick_Keyboard(id, 1);
            case "keyboard_right":
                return new Joystick_Keyboard(id, 2);
            case "xbox":
                return new Joystick_XBox(id);
            case "ps4":
                return new Joystick_PS4(id);
            case "gcn":
                return new Joystick_GCN(id);
            case "n64":
                return new Joystick_N64(id);
            case "switchpro":
                return new Joystick_SwitchPro(id);
        }
        return null;
    }

    public static List<Joystick> GetConnectedJoysticks()
    {
        FrameUpdate();
        return joysticks;
    }

    public static Joystick GetPlayerJoystick(int player)
    {
        FrameUpdate();
        if (player < 1 || player > joysticks.Count)
        {
            return null;
        }
        return joysticks[player - 1];
    }

    public static bool PlayerActive(int player)
    {
        return GetPlayerJoystick(player) != null;
    }

    public static bool PlayerIsCPU(int player)
    {
        return GetPlayerJoystick(player) is Joystick_CPU;
    }

    public static int NumPlayers()
    {
        FrameUpdate();
        return joysticks.Count;
    }

    public static bool ButtonDown(string button, int player)
    {
        Joystick j = GetPlayerJoystick(player);
        return j != null && j.ButtonDown(button);
    }

    public static bool ButtonHold(string button, int player)
    {
        Joystick j = GetPlayerJoystick(player);
        return j != null && j.ButtonHold(button);
    }

    public static bool ButtonUp(string button, int player)
    {
        Joystick j = GetPlayerJoystick(player);
        return j != null && j.ButtonUp(button);
    }

    public static float Axis(string axis, int player)
    {
        Joystick j = GetPlayerJoystick(player);
        if (j == null)
        {
            return 0f;
        }
        return j.Axis(axis);
    }

    /// <summary>
    /// Adds a CPU of the given AI type as the next player.
    /// </summary>
    public static void AddCPU(string cpu_type)
    {
        FrameUpdate();
        if (joysticks.Count >= MAX_PLAYERS)
        {
            return;
        }
        Joystick_CPU cpu = new Joystick_CPU(CPU_ID + joysticks.Count + 1);
        cpu.cpu_type = cpu_type;
        joysticks.Add(cpu);
    }

    /// <summary>
    /// Drops every player.
    /// </summary>
    public static void Reset()
    {
        joysticks.Clear();
    }

    /// <summary>
    /// Player p keeps its place, device id and network id, and reads through a joystick of the
    /// given type from now on.
    /// </summary>
    public static void DemandJoystickTypeSwitch(int player, string type)
    {
        Joystick old = GetPlayerJoystick(player);
        if (old == null)
        {
            return;
        }
        Joystick switched = MakeJoystick(type, old.id);
        if (switched == null)
        {
            return;
        }
        switched.nid = old.nid;
        joysticks[player - 1] = switched;
    }

    /// <summary>
    /// A player sent by the other peer. A joystick of ours with that nid stays (-1). Otherwise the
    /// Joystick_Remote with that nid is found, or added as the next player, and reads as the given
    /// type; with overwrite_specify 0 or more it moves to that index, as the client takes the
    /// host's order. Returns the index of the remote, or -1 when there is no room for it.
    /// </summary>
    public static int ConnectRemote(int nid, string type, int overwrite_specify)
    {
        FrameUpdate();
        Joystick_Remote remote = null;
        for (int i = 0; i < joysticks.Count; i++)
        {
            if (joysticks[i].nid == nid)
            {
                if (!(joysticks[i] is Joystick_Remote))
                {
                    return -1;
                }
                remote = (Joystick_Remote)joysticks[i];
                break;
            }
        }
        if (remote == null)
        {
            if (joysticks.Count >= MAX_PLAYERS)
            {
                return -1;
            }
            remote = new Joystick_Remote(nid);
            remote.nid = nid;
            joysticks.Add(remote);
        }
        remote.localType = type;
        int index = joysticks.IndexOf(remote);
        if (overwrite_specify >= 0 && overwrite_specify != index)
        {
            joysticks.RemoveAt(index);
            index = Mathf.Min(overwrite_specify, joysticks.Count);
            joysticks.Insert(index, remote);
        }
        return index;
    }
}
