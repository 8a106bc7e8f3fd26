// Stand-in for Unity's KeyCode (UnityEngine): the keys the scripts name, with Unity's values, and their key names.
namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Return = 13,
        Keypad0 = 256, Keypad1 = 257, Keypad2 = 258, Keypad3 = 259, Keypad4 = 260,
        Keypad5 = 261, Keypad6 = 262, Keypad7 = 263, Keypad8 = 264, Keypad9 = 265, KeypadEnter = 271
    }

    internal static class KeyNames
    {
        /// <summary>
        /// Unity's name of the key: "return", "[4]", "enter".
        /// </summary>
        internal static string Of(KeyCode key)
        {
            int k = (int)key;
            if (key == KeyCode.Return)
            {
                return "return";
            }
            if (key == KeyCode.KeypadEnter)
            {
                return "enter";
            }
            if (k >= 256 && k <= 265)
            {
                return "[" + (k - 256) + "]";
            }
            return "";
        }
    }
}
