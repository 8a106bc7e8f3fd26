// Stand-in for Unity's Input (UnityEngine): read by the scripts, driven by the host through Press, Release and the setters.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static readonly HashSet<string> held = new HashSet<string>();
        static readonly HashSet<string> down = new HashSet<string>();
        static readonly HashSet<string> up = new HashSet<string>();
        static readonly HashSet<string> buttons = new HashSet<string>();
        static readonly HashSet<string> buttonsDown = new HashSet<string>();
        static readonly HashSet<string> buttonsUp = new HashSet<string>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly bool[] mouse = new bool[3];
        static readonly bool[] mouseDown = new bool[3];
        static string typed = "";
        static string[] joysticks = new string[0];

        // Host side. Down and Up flags hold for the next frame only.

        /// <summary>
        /// Presses a key by Unity's name ("space", "return", "left shift", "[0]", "joystick 1 button 0").
        /// </summary>
        public static void Press(string key)
        {
            if (held.Add(key))
            {
                down.Add(key);
            }
        }

        public static void Release(string key)
        {
            if (held.Remove(key))
            {
                up.Add(key);
            }
        }

        /// <summary>
        /// Holds or lets go of a named virtual button ("A_1").
        /// </summary>
        public static void SetButton(string name, bool pressed)
        {
            if (pressed && buttons.Add(name))
            {
                buttonsDown.Add(name);
            }
            else if (!pressed && buttons.Remove(name))
            {
                buttonsUp.Add(name);
            }
        }

        /// <summary>
        /// Sets a named axis ("L_XAxis_1"); it keeps the value until set again.
        /// </summary>
        public static void SetAxis(string name, float value)
        {
            axes[name] = value;
        }

        public static void SetMouseButton(int button, bool pressed)
        {
            if (pressed && !mouse[button])
            {
                mouseDown[button] = true;
            }
            mouse[button] = pressed;
        }

        /// <summary>
        /// The text typed in the next frame (inputString).
        /// </summary>
        public static void SetInputString(string text)
        {
            typed = text ?? "";
        }

        public static void SetJoystickNames(params string[] names)
        {
            joysticks = names ?? new string[0];
        }

        /// <summary>
        /// Nothing held, no axes, no typed text, no joysticks.
        /// </summary>
        public static void ResetAll()
        {
            held.Clear();
            down.Clear();
            up.Clear();
            buttons.Clear();
            buttonsDown.Clear();
            buttonsUp.Clear();
            axes.Clear();
            for (int i = 0; i < 3; i++)
            {
                mouse[i] = false;
                mouseDown[i] = false;
            }
            typed = "";
            joysticks = new string[0];
        }

        internal static void EndFrame()
        {
            down.Clear();
            up.Clear();
            buttonsDown.Clear();
            buttonsUp.Clear();
            for (int i = 0; i < 3; i++)
            {
                mouseDown[i] = false;
            }
            typed = "";
        }

        // Script side.

        public static bool GetKey(string name)
        {
            // An unknown key name reads false in this stub, unlike Unity, which throws an
            // ArgumentException for a key name it does not know.
            return Any(held, name);
        }

        public static bool GetKeyDown(string name)
        {
            return Any(down, name);
        }

        public static bool GetKeyUp(string name)
        {
            return Any(up, name);
        }

        public static bool GetKey(KeyCode key)
        {
            return GetKey(KeyNames.Of(key));
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return GetKeyDown(KeyNames.Of(key));
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return GetKeyUp(KeyNames.Of(key));
        }

        public static bool GetButton(string name)
        {
            // A button that was never set reads false in this stub, while Unity throws an
            // ArgumentException for a button name missing from the Input Manager.
            return buttons.Contains(name);
        }

        public static bool GetButtonDown(string name)
        {
            return buttonsDown.Contains(name);
        }

        public static bool GetButtonUp(string name)
        {
            return buttonsUp.Contains(name);
        }

        public static float GetAxis(string name)
        {
            float v;
            // An axis that was never set reads 0 in this stub, where Unity throws for an axis not
            // defined in the Input Manager; a set value also comes back as is, with none of
            // Unity's sensitivity smoothing.
            return axes.TryGetValue(name, out v) ? v : 0f;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return mouseDown[button];
        }

        public static string inputString
        {
            get { return typed; }
        }

        public static string[] GetJoystickNames()
        {
            return (string[])joysticks.Clone();
        }

        /// <summary>
        /// "joystick button N" is button N of any joystick.
        /// </summary>
        static bool Any(HashSet<string> set, string name)
        {
            if (name == null)
            {
                return false;
            }
            if (set.Contains(name))
            {
                return true;
            }
            if (name.StartsWith("joystick button "))
            {
                string tail = name.Substring("joystick".Length);
                foreach (string k in set)
                {
                    if (k.StartsWith("joystick ") && k.EndsWith(tail) && k.Length > name.Length)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
