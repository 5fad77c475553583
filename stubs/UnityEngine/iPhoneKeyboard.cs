// Stands in for the Unity engine: the on-screen keyboard, UnityEngine.iPhoneKeyboard (4.x) and
// iPhoneKeyboardType; the host types into it through KeyboardDriver.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum iPhoneKeyboardType
    {
        Default = 0,
        ASCIICapable = 1,
        NumbersAndPunctuation = 2,
        URL = 3,
        NumberPad = 4,
        PhonePad = 5,
        NamePhonePad = 6,
        EmailAddress = 7,
    }

    public class iPhoneKeyboard
    {
        internal static readonly List<iPhoneKeyboard> s_Open = new List<iPhoneKeyboard>();

        public string text;
        private volatile bool m_Done;

        private iPhoneKeyboard(string text)
        {
            this.text = text ?? "";
        }

        public static iPhoneKeyboard Open(string text, iPhoneKeyboardType keyboardType = iPhoneKeyboardType.Default, bool autocorrection = true, bool multiline = false, bool secure = false, bool alert = false, string textPlaceholder = "")
        {
            var keyboard = new iPhoneKeyboard(text);
            lock (s_Open)
            {
                s_Open.Add(keyboard);
            }
            return keyboard;
        }

        public bool done { get { return m_Done; } }

        internal void Finish(string typed)
        {
            text = typed;
            m_Done = true;
        }
    }

    public static class KeyboardDriver
    {
        // Fills the most recently opened keyboard with this text and closes it as done; false
        // when no keyboard is open.
        public static bool Type(string text)
        {
            iPhoneKeyboard keyboard;
            lock (iPhoneKeyboard.s_Open)
            {
                int last = iPhoneKeyboard.s_Open.Count - 1;
                if (last < 0)
                {
                    return false;
                }
                keyboard = iPhoneKeyboard.s_Open[last];
                iPhoneKeyboard.s_Open.RemoveAt(last);
            }
            keyboard.Finish(text);
            return true;
        }
    }
}
