/*
 * Converts a binary digit string to uppercase hexadecimal, optionally left-padded with zeros to a
 * minimum width given as the second argument. Any parse failure or exception ends in false with
 * empty output.
 */
using System;
using System.Collections.Generic;
using TELRIVIA.MLV5.Functions;
using System.Globalization;
using System.Threading;

namespace TELRIVIA.MLV5.Functions
{
    public class BIN2HEX : IMLFunction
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
                    // The width is parsed in the current culture and truncated toward zero, so
                    // "4.9" gives 4. A value outside int range throws and is caught.
                    iOutDataMinimumLength = Decimal.ToInt32(decimal.Parse(oArguments[1], oNumberStyles, oFormatProvider));
                    if (iOutDataMinimumLength < 1) return false;
                }
                // Capping the input at 63 binary digits keeps the value non-negative in a long.
                if (oArguments[0].Length > 63) return false;
                long lResult = 0;
                lResult = System.Convert.ToInt64(oArguments[0], 2);
                sOutData = lResult.ToString("X");
                if (iOutDataMinimumLength != 0)
                {
                    // A width smaller than the digits produced is a failure, not a truncation:
                    // "11111" with width 1 yields "1F", which is too long, so the call returns
                    // false with empty output.
                    if (iOutDataMinimumLength < sOutData.Length)
                    {
                        sOutData = string.Empty;
                        return false;
                    }
                    else
                    {
                        if (sOutData.Length < iOutDataMinimumLength)
                        {
                            // For example, "11111" with width 4 turns "1F" into "001F".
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
