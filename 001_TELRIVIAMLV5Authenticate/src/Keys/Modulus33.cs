using System;

namespace TELRIVIA.MLV5.Authenticate.Keys
{
    /// <summary>
    /// Check characters of licence identifiers. Each table place (see <see cref="CharTable"/>) is
    /// weighted, from the last character backwards, alternately by the weight (3 or 2) and by 1;
    /// the sum is taken modulo 33, subtracted from 33, and the result (0 to 32) is written as the
    /// table character at that place modulo 32.
    /// </summary>
    internal static class Modulus33
    {
        private const int Modulus = 33;

        public static String Weight3(String data)
        {
            return CheckCharacter(data, 3);
        }

        public static String Weight2(String data)
        {
            return CheckCharacter(data, 2);
        }

        private static String CheckCharacter(String data, int weight)
        {
            CharTable table = new CharTable();
            int sum = 0;

            for (int i = 0; i < data.Length; i++)
            {
                int value = table.IndexOf(data[i]);

                if (value < 0)
                {
                    throw new FormatException();
                }

                sum += value * (((data.Length - 1 - i) % 2 == 0) ? weight : 1);
            }

            int cd = (Modulus - (sum % Modulus)) % Modulus;

            return table[cd % table.Count].ToString();
        }
    }
}
