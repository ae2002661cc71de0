// Stand-in for Unity UI's Text (no Unity here, nothing is drawn): the string and font, with a fixed measure of every character for layout.
using System;

namespace UnityEngine.UI
{
    public class Text : Graphic
    {
        public string text = "";
        public Font font;
        public int fontSize = 14;

        // Each character is half the font size wide; a line is 1.2 font sizes high. Lines break only at '\n'.
        public float preferredWidth
        {
            get
            {
                int longest = 0;
                foreach (string line in Lines())
                    longest = Math.Max(longest, line.Length);
                return longest * fontSize * 0.5f;
            }
        }

        public float preferredHeight
        {
            get { return Lines().Length * fontSize * 1.2f; }
        }

        string[] Lines()
        {
            return (text ?? "").Split('\n');
        }
    }
}
