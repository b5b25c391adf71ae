/*
 * Rounds a number half away from zero to a given count of decimal places, where negative counts
 * round to tens, hundreds and so on. An optional third argument of 1 keeps trailing zeros. The
 * arguments are value, digits and flag, in that order.
 */
using System;
using System.Collections.Generic;

namespace TELRIVIA.MLV5.Functions
{
    public class Round : IMLFunction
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
                // The flag must be 0 or 1; when omitted it stays 0.
                if (iShowEnd0 < 0 || 1 < iShowEnd0) return false;
                int iDecimalDigits = 0;
                if (!int.TryParse(oArguments[1], out iDecimalDigits)) return false;
                decimal nValue = 0;
                if (!Library.TryParse(oArguments[0], out nValue)) return false;
                string sShowFormat = string.Empty;
                decimal nResult = 0;
                if (iDecimalDigits >= 0)
                {
                    // Trailing zeros are added only with the flag; for example, 2.3 to two places
                    // with flag 1 prints "2.30" through format F2.
                    if (iDecimalDigits > 0 && iShowEnd0 == 1)
                    {
                        sShowFormat = string.Format("F{0}", iDecimalDigits);
                    }
                    // For zero digits the power is 1. More than 28 digits overflows decimal,
                    // throws and returns false.
                    decimal nBase = Library.Pow(10, (uint)Math.Abs(iDecimalDigits));
                    if (nValue > decimal.Zero)
                    {
                        // Adding 0.5 then flooring rounds halves up: "2.345" to 2 places gives
                        // 234.5 + 0.5 = 235, so the result is 2.35.
                        nResult = Math.Floor(nValue * nBase + new decimal(5, 0, 0, false, 1)) / nBase;
                    }
                    else
                    {
                        // Zero and negatives use the mirror image: "-2.345" gives ceiling(-235) =
                        // -235, so the result is -2.35.
                        nResult = Math.Ceiling(nValue * nBase - new decimal(5, 0, 0, false, 1)) / nBase;
                    }
                }
                else if (iDecimalDigits < 0)
                {
                    decimal nBase = Library.Pow(10, (uint)Math.Abs(iDecimalDigits));
                    if (nValue > decimal.Zero)
                    {
                        // Negative digits divide instead: "1250" with -2 gives 12.5 + 0.5 = 13,
                        // and 13 times 100 is 1300.
                        nResult = Math.Floor(nValue / nBase + new decimal(5, 0, 0, false, 1)) * nBase;
                    }
                    else
                    {
                        nResult = Math.Ceiling(nValue / nBase - new decimal(5, 0, 0, false, 1)) * nBase;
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
