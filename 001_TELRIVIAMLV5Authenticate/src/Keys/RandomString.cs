using System;
using System.Security.Cryptography;
using System.Text;

namespace TELRIVIA.MLV5.Authenticate.Keys
{
    /// <summary>
    /// Random strings of <see cref="CharTable"/> characters (identifiers and cipher keys).
    /// </summary>
    internal static class RandomString
    {
        public static String Create(int length)
        {
            CharTable table = new CharTable();
            byte[] bytes = new byte[length];

            using (RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider())
            {
                rng.GetBytes(bytes);
            }

            StringBuilder sb = new StringBuilder(length);

            foreach (byte b in bytes)
            {
                // 256 is a multiple of 32, so every character is equally likely.
                sb.Append(table[b % table.Count]);
            }

            return sb.ToString();
        }
    }
}
