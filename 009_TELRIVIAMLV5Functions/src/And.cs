/*
 * Reduces a list of flag strings to a logical AND. The output is "True" only when every argument
 * is exactly "True", otherwise "False". The return value reports whether the call was valid, not
 * the logical result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO.Ports;
using System.Net.Sockets;

namespace TELRIVIA.MLV5.Functions
{
    public class And : IMLFunction
    {
        public bool Run(List<string> oArguments, out string sOutData)
        {
            sOutData = string.Empty;
            try
            {
                if (oArguments == null) return false;
                if (oArguments.Count < 1) return false;
                sOutData = "True";
                foreach (string sArguments in oArguments)
                {
                    // The comparison is case-sensitive, so "true" or "1" counts as false.
                    if (sArguments != "True")
                    {
                        sOutData = "False";
                        break;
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
