/*
 * Converts a binary digit string to its decimal text; for example, "1010" gives "10".
 */
using System;
using System.Collections.Generic;
using TELRIVIA.MLV5.Functions;

namespace TELRIVIA.MLV5.Functions
{
    public class BIN2DEC : IMLFunction
    {
        public bool Run(List<string> oArguments, out string sOutData)
        {
            sOutData = string.Empty;
            try
            {
                if (oArguments == null) return false;
                if (oArguments.Count != 1) return false;
                if (string.IsNullOrEmpty(oArguments[0])) return false;
                // Capping the input at 63 digits keeps the value a non-negative long. A non-binary
                // character makes Convert throw, and the catch returns false.
                if (oArguments[0].Length > 63) return false;
                sOutData = Convert.ToInt64(oArguments[0], 2).ToString();
                return true;
            }
            catch { }
            return false;
        }
    }
}
