/*
 * Reports the byte length of the single argument under the runtime's default text encoding, so a
 * multibyte character can count as more than one. A null argument throws and returns false.
 */
using System.Collections.Generic;
using System.Text;

namespace TELRIVIA.MLV5.Functions
{
    public class Len : IMLFunction
    {
        public bool Run(List<string> oArguments, out string sOutData)
        {
            sOutData = string.Empty;
            try
            {
                if (oArguments == null) return false;
                if (oArguments.Count != 1) return false;
                sOutData = System.Text.Encoding.Default.GetByteCount(oArguments[0]).ToString();
                return true;
            }
            catch { }
            return false;
        }
    }
}
