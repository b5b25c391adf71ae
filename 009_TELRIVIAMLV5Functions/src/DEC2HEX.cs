/*
 * Converts a decimal number string to uppercase hexadecimal, optionally zero-padded to a minimum
 * width; for example, "255" with width 4 gives "00FF". Thousands separators, exponents and
 * surrounding spaces are accepted under the current culture.
 */
using System;
using System.Collections.Generic;
using TELRIVIA.MLV5.Functions;
using System.Globalization;
using System.Threading;

namespace TELRIVIA.MLV5.Functions
{
    public class DEC2HEX : IMLFunction
    {
        public bool Run(List<string> oArguments, out string sOutData)
        {
            sOutData = string.Empty;
            try
            {
                if (oArguments == null) return false;
                if (oArguments.Count != 1 && oArguments.Count != 2) return false;
                if (string.IsNullOrEmpty(oArguments[0])) return false;
                long lArgs1 = 0;
                int iOutDataMinimumLength = 0;
                NumberStyles oNumberStyles = NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands | NumberStyles.AllowExponent;
                IFormatProvider oFormatProvider = Thread.CurrentThread.CurrentCulture;
                // The value is truncated toward zero, so "255.7" becomes 255 and "-0.4" becomes 0.
                // Numbers beyond long range throw and end in false.
                lArgs1 = Decimal.ToInt64(decimal.Parse(oArguments[0], oNumberStyles, oFormatProvider));
                if (oArguments.Count == 2)
                {
                    iOutDataMinimumLength = Decimal.ToInt32(decimal.Parse(oArguments[1], oNumberStyles, oFormatProvider));
                    // The width must be at least 1, because zero stays the internal marker for no
                    // padding.
                    if (iOutDataMinimumLength < 1) return false;
                }

                if (lArgs1 < 0) return false;
                if (Int64.MaxValue < lArgs1) return false;
                // Format "X" gives uppercase digits with no prefix and no leading zeros.
                sOutData = lArgs1.ToString("X");
                if (iOutDataMinimumLength != 0)
                {
                    // If the hex digits exceed the width, the call fails with empty output; for
                    // example, "1000" gives "3E8", which is too long for width 2.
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
