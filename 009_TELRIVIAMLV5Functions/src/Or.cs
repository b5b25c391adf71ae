/*
 * Reduces flag strings to a logical OR. The output is "True" when any argument is exactly "True",
 * else "False". A null or empty list returns false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO.Ports;
using System.Net.Sockets;

namespace TELRIVIA.MLV5.Functions
{
    public class Or : IMLFunction
    {
        public bool Run(List<string> oArguments, out string sOutData)
        {
            sOutData = string.Empty;
            try
            {
                if (oArguments == null) return false;
                if (oArguments.Count < 1) return false;
                sOutData = "False";
                foreach (string sArguments in oArguments)
                {
                    // The match is case-sensitive, so "true" is not counted.
                    if (sArguments == "True")
                    {
                        sOutData = "True";
                    }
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
