using System;

namespace TELRIVIA.MLV5.Authenticate.Keys
{
    /// <summary>
    /// The 32 characters that licence codes and keys are written with, in table order:
    ///
    ///      0   1   2   3   4   5   6   7
    /// 0    A   B   C   D   E   F   G   H
    /// 1    I   J   K   L   M   N   O   P
    /// 2    Q   R   S   T   U   V   W   X
    /// 3    Y   Z   2   3   4   5   6   7
    /// </summary>
    internal sealed class CharTable
    {
        private const String Characters = "ABCDEFGHIJKLMNOPQRSTUVWXYZ234567";

        public int Count
        {
            get { return Characters.Length; }
        }

        public char this[int index]
        {
            get { return Characters[index]; }
        }

        /// <summary>
        /// Place of <paramref name="c"/> in the table, or -1 when it is not in it.
        /// </summary>
        public int IndexOf(char c)
        {
            return Characters.IndexOf(c);
        }

        /// <summary>
        /// True when <paramref name="value"/> is not empty and holds table characters only.
        /// </summary>
        public bool IsMatch(String value)
        {
            if (String.IsNullOrEmpty(value))
            {
                return false;
            }

            foreach (char c in value)
            {
                if (IndexOf(c) < 0)
                {
                    return false;
                }
            }

            return true;
        }
    }
}
