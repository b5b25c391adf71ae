/*
 * Holds shared helpers and the remainder function. Library.TryParse reads culture-aware decimals
 * for Mod and the rounding functions, and Library.Pow supplies their powers of ten.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Collections;
using System.Globalization;
using System.Threading;

namespace TELRIVIA.MLV5.Functions
{
    /// <summary>
    /// 共通部品
    /// </summary>
    internal static class Library
    {
        /// <summary>
        /// Computes x to the power y by square-and-multiply over the 32 bits of y. With
        /// little-endian byte order, index 31 is the top bit. For example, y = 3 sets bits 0 and 1,
        /// so z runs 1, x, then x squared times x. y = 0 yields 1, and decimal overflow throws.
        /// </summary>
        static public decimal Pow(decimal x, uint y)
        {
            if (y == 1) return x;
            decimal z = decimal.One;
            BitArray bitArray = new BitArray(BitConverter.GetBytes(y));
            for (int i = bitArray.Count - 1; i >= 0; i--)
            {
                z *= z;
                if (bitArray[i])
                    z *= x;
            }
            return z;
        }

        /// <summary>
        /// Accepts signs, decimal points, thousands separators, exponents and surrounding spaces in
        /// the current thread culture, so the same text may parse differently per culture.
        /// </summary>
        static public bool TryParse(string sValue, out decimal nValue)
        {
            NumberStyles oNumberStyles = NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands | NumberStyles.AllowExponent;
            IFormatProvider oFormatProvider = Thread.CurrentThread.CurrentCulture;
            return decimal.TryParse(sValue, oNumberStyles, oFormatProvider, out nValue);
        }
    }

    /// <summary>
    /// 余り
    /// </summary>
    public class Mod : IMLFunction
    {
        public bool Run(List<string> oArguments, out string sOutData)
        {
            sOutData = string.Empty;
            try
            {
                if (oArguments == null) return false;
                if (oArguments.Count != 2) return false;
                decimal nArgs1 = 0;
                if (!Library.TryParse(oArguments[0], out nArgs1)) return false;
                decimal nArgs2 = 0;
                if (!Library.TryParse(oArguments[1], out nArgs2)) return false;
                // The decimal remainder takes the sign of the dividend, so "-7" and "3" give "-1".
                // A zero divisor throws and returns false.
                sOutData = (nArgs1 % nArgs2).ToString();
                return true;
            }
            catch { }
            return false;
        }
    }
}
