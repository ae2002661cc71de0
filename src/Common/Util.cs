using System;

namespace Common
{
    public static class Util
    {
        /// <summary>
        /// True if current is at least minimum, compared number by number between the dots
        /// ("1.200" &lt; "1.201" &lt; "2.0"); a missing number counts as 0. An empty minimum
        /// accepts every version.
        /// </summary>
        public static bool CheckVersion(string current, string minimum)
        {
            if (string.IsNullOrEmpty(minimum))
                return true;

            string[] cur = (current ?? string.Empty).Split('.');
            string[] min = minimum.Split('.');

            for (int i = 0, end = Math.Max(cur.Length, min.Length); i < end; ++i)
            {
                int c = GetNumber(cur, i);
                int m = GetNumber(min, i);
                if (c != m)
                    return c > m;
            }

            return true;
        }

        static int GetNumber(string[] parts, int i)
        {
            int value;
            if (i < parts.Length && int.TryParse(parts[i].Trim(), out value))
                return value;

            return 0;
        }
    }
}
