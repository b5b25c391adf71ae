/*
 * Contract for a function run with string arguments, returning text output.
 */
using System.Collections.Generic;

namespace TELRIVIA.MLV5
{
    public interface IMLFunction
    {
        bool Run(List<string> oArguments, out string sOutData);
    }
}
