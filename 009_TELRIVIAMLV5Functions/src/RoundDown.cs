/*
 * Truncates a number toward zero at a given decimal position. Positive digits keep that many
 * places, and negative ones zero out tens, hundreds and so on. An optional third argument of 1
 * prints trailing zeros. The arguments are value, digits and flag, in that order.
 */
using System;
using System.Collections.Generic;

namespace TELRIVIA.MLV5.Functions
{
    public class RoundDown : IMLFunction
    {
        public bool Run(List<string> oArguments, out string sOutData)
        {
            sOutData = string.Empty;
            try
            {
                if (oArguments == null) return false;
                if (oArguments.Count != 2 && oArguments.Count != 3) return false;
                int iShowEnd0 = 0;
                if (oArguments.Count == 3 && !int.TryParse(oArguments[2], out iShowEnd0))
                {
                    return false;
                }
                // Any flag other than 0 or 1 is a failure.
                if (iShowEnd0 < 0 || 1 < iShowEnd0) return false;
                int iDecimalDigits = 0;
                if (!int.TryParse(oArguments[1], out iDecimalDigits)) return false;
                decimal nValue = 0;
                if (!Library.TryParse(oArguments[0], out nValue)) return false;
                string sShowFormat = string.Empty;
                decimal nResult = 0;
                if (iDecimalDigits == 0)
                {
                    if (nValue > decimal.Zero)
                    {
                        // Floor for positives and ceiling otherwise both move toward zero: 2.7
                        // gives 2, and -2.7 gives -2.
                        nResult = Math.Floor(nValue);
                    }
                    else
                    {
                        nResult = Math.Ceiling(nValue);
                    }
                }
                else if (iDecimalDigits > 0)
                {
                    // With the flag, format F pads zeros; for example, 2.5 at 2 places prints
                    // "2.50".
                    if (iShowEnd0 == 1)
                    {
                        sShowFormat = string.Format("F{0}", iDecimalDigits);
                    }
                    // Precision beyond 28 digits overflows in Pow or in the product, and the call
                    // returns false.
                    decimal nBase = Library.Pow(10, (uint)Math.Abs(iDecimalDigits));
                    if (nValue > decimal.Zero)
                    {
                        // For example, "2.349" to 2 places gives 234.9, which floors to 234, so
                        // the result is 2.34.
                        nResult = Math.Floor(nValue * nBase) / nBase;
                    }
                    else
                    {
                        // For example, "-2.349" gives ceiling(-234.9) = -234, so the result is
                        // -2.34.
                        nResult = Math.Ceiling(nValue * nBase) / nBase;
                    }
                }
                else if (iDecimalDigits < 0)
                {
                    decimal nBase = Library.Pow(10, (uint)Math.Abs(iDecimalDigits));
                    if (nValue > decimal.Zero)
                    {
                        // For example, "1299" with -2 gives 12.99, which floors to 12, and 12
                        // times 100 is 1200.
                        nResult = Math.Floor(nValue / nBase) * nBase;
                    }
                    else
                    {
                        // For negatives, "-1299" gives ceiling(-12.99) = -12, so the result is
                        // -1200.
                        nResult = Math.Ceiling(nValue / nBase) * nBase;
                    }
                }
                if (string.IsNullOrEmpty(sShowFormat))
                {
                    sOutData = nResult.ToString();
                }
                else
                {
                    sOutData = nResult.ToString(sShowFormat);
                }
                return true;
            }
            catch
            {
            }
            return false;
        }
    }
}
