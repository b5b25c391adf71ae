/*
 * Converts a decimal number string to binary digits, optionally zero-padded to a minimum width;
 * for example, "10" with width 8 gives "00001010". Both arguments are parsed as culture-aware
 * decimals. Any failure leaves empty output and returns false.
 */
using System;
using System.Collections.Generic;
using TELRIVIA.MLV5.Functions;
using System.Globalization;
using System.Threading;

namespace TELRIVIA.MLV5.Functions
{
    public class DEC2BIN : IMLFunction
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
                // The decimal is truncated toward zero before the sign check, so "5.9" becomes 5
                // and "-0.5" becomes 0, which passes. Values outside long range throw and end in
                // false.
                lArgs1 = Decimal.ToInt64(decimal.Parse(oArguments[0], oNumberStyles, oFormatProvider));
                if (oArguments.Count ==  2)
                {
                    iOutDataMinimumLength = Decimal.ToInt32(decimal.Parse(oArguments[1], oNumberStyles, oFormatProvider));
                    // A width below 1 is rejected, because width 0 internally means no padding.
                    if (iOutDataMinimumLength < 1) return false;
                }
                // Negative inputs are refused, keeping the output a plain unsigned bit string.
                if (lArgs1 < 0) return false;
                if (Int64.MaxValue < lArgs1) return false;
                sOutData = Convert.ToString(lArgs1, 2);
                if (iOutDataMinimumLength != 0)
                {
                    // A result longer than the requested width fails instead of being cut.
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
