/*
 * Converts a hexadecimal string in either case to binary digits, with optional zero-padding to a
 * minimum width; for example, "1F" with width 8 gives "00011111". Invalid digits, bad widths and
 * results longer than the width end in false with empty output.
 */
using System;
using System.Collections.Generic;
using TELRIVIA.MLV5.Functions;
using System.Globalization;
using System.Threading;

namespace TELRIVIA.MLV5.Functions
{
    public class HEX2BIN : IMLFunction
    {
        public bool Run(List<string> oArguments, out string sOutData)
        {
            sOutData = string.Empty;
            try
            {
                if (oArguments == null) return false;
                if (oArguments.Count != 1 && oArguments.Count != 2) return false;
                if (string.IsNullOrEmpty(oArguments[0])) return false;
                int iOutDataMinimumLength = 0;
                if (oArguments.Count == 2)
                {
                    NumberStyles oNumberStyles = NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands | NumberStyles.AllowExponent;
                    IFormatProvider oFormatProvider = Thread.CurrentThread.CurrentCulture;
                    // The width is parsed as a current-culture decimal and truncated to an int, so
                    // "8.6" gives 8.
                    iOutDataMinimumLength = Decimal.ToInt32(decimal.Parse(oArguments[1], oNumberStyles, oFormatProvider));
                    if (iOutDataMinimumLength < 1) return false;
                }
                // Sixteen hex digits is the most a long can hold.
                if (oArguments[0].Length > 16) return false;
                // A 16-digit value whose first digit is 8 to F would set the top bit, and
                // Convert.ToInt64 returns that as a negative two's-complement number. Such inputs
                // are rejected to keep the result non-negative.
                if (oArguments[0].Length == 16)
                {
                    string sHighPart = oArguments[0].Substring(0, 1).ToUpper();
                    if (string.IsNullOrEmpty(sHighPart) || sHighPart.Equals("8") || sHighPart.Equals("9") || sHighPart.Equals("A") || sHighPart.Equals("B") || sHighPart.Equals("C") || sHighPart.Equals("D") || sHighPart.Equals("E") || sHighPart.Equals("F")) return false;
                }
                long lResult = 0;
                lResult = System.Convert.ToInt64(oArguments[0], 16);
                // Convert.ToString with base 2 writes no leading zeros, so "0F" gives "1111".
                sOutData = System.Convert.ToString(lResult, 2);
                if (iOutDataMinimumLength != 0)
                {
                    // A width shorter than the bit string fails rather than truncating it.
                    if (iOutDataMinimumLength < sOutData.Length)
                    {
                        sOutData = string.Empty;
                        return false;
                    }
                    else
                    {
                        if (sOutData.Length < iOutDataMinimumLength)
                        {
                            sOutData = sOutData.PadLeft(iOutDataMinimumLength, '0');
                        }
                    }
                }
                return true;
            }
            catch { }
            return false;
        }
    }
}
