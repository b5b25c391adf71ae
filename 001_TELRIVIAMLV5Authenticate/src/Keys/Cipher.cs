using System;
using System.Text;

namespace TELRIVIA.MLV5.Authenticate.Keys
{
    /// <summary>
    /// Length-keeping cipher over the <see cref="CharTable"/> characters: each character is moved
    /// forward in the table by the place of the key character under it (the key repeats) and by
    /// the place of the ciphered character before it. Decipher moves them back.
    /// </summary>
    internal static class Cipher
    {
        public static String Encipher(String plain, String key)
        {
            return Transform(plain, key, 1);
        }

        public static String Decipher(String ciphered, String key)
        {
            return Transform(ciphered, key, -1);
        }

        private static String Transform(String text, String key, int direction)
        {
            CharTable table = new CharTable();

            if (!table.IsMatch(text) || !table.IsMatch(key))
            {
                throw new FormatException();
            }

            StringBuilder sb = new StringBuilder(text.Length);
            int previous = 0;

            for (int i = 0; i < text.Length; i++)
            {
                int value = table.IndexOf(text[i]);
                int shift = table.IndexOf(key[i % key.Length]) + previous;
                int result = ((value + direction * shift) % table.Count + table.Count) % table.Count;

                sb.Append(table[result]);

                // The chain runs on the ciphered side, so both directions see the same values.
                previous = (direction > 0) ? result : value;
            }

            return sb.ToString();
        }
    }
}
