/*
 * Converts a hexadecimal string in either case to its decimal text; for example, "FF" gives "255".
 * Exactly one argument is required.
 */
using System;
using System.Collections.Generic;
using TELRIVIA.MLV5.Functions;

namespace TELRIVIA.MLV5.Functions
{
    public class HEX2DEC: IMLFunction
    {
        public bool Run(List<string> oArguments, out string sOutData)
        {
            sOutData = string.Empty;
            try
            {
                if (oArguments == null) return false;
                if (oArguments.Count != 1) return false;
                if (string.IsNullOrEmpty(oArguments[0])) return false;
                if (oArguments[0].Length > 16) return false;
                // With 16 digits, a leading 8 to F would make Convert.ToInt64 return a negative
                // value. The largest accepted input is therefore "7FFFFFFFFFFFFFFF", which gives
                // 9223372036854775807.
                if (oArguments[0].Length == 16)
                {
                    string sHighPart = oArguments[0].Substring(0, 1).ToUpper();
                    if (string.IsNullOrEmpty(sHighPart) || sHighPart.Equals("8") || sHighPart.Equals("9") || sHighPart.Equals("A") || sHighPart.Equals("B") || sHighPart.Equals("C") || sHighPart.Equals("D") || sHighPart.Equals("E") || sHighPart.Equals("F")) return false;
                }
                // Non-hex characters make Convert throw, and the catch reports that as false.
                sOutData = Convert.ToInt64(oArguments[0], 16).ToString();
                return true;
            }
            catch { }
            return false;
        }
    }
}
