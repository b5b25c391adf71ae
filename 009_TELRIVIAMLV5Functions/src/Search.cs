/*
 * Tests whether the first argument contains the second and outputs "True" or "False". With two
 * arguments the test ignores case. A third argument of "0" makes it case-sensitive, "1" treats the
 * second argument as a wildcard pattern, and any other value fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Globalization;
using System.Text.RegularExpressions;

namespace TELRIVIA.MLV5.Functions
{
    public class Search : IMLFunction
    {
        public bool Run(List<string> oArguments, out string sOutData)
        {
            sOutData = string.Empty;
            try
            {
                if (oArguments == null) return false;
                if (oArguments.Count != 2 && oArguments.Count != 3) return false;
                if (oArguments.Count == 2)
                {
                    // Both strings are lowered in the current culture. An empty search string is
                    // found at index 0, so it yields "True".
                    if (oArguments[0].ToLower().IndexOf(oArguments[1].ToLower()) >= 0)
                    {
                        sOutData = "True";
                    }
                    else
                    {
                        sOutData = "False";
                    }
                }
                else if (oArguments[2] == "0")
                {
                    if (oArguments[0].IndexOf(oArguments[1]) >= 0)
                    {
                        sOutData = "True";
                    }
                    else
                    {
                        sOutData = "False";
                    }
                }
                else if (oArguments[2] == "1")
                {
                    // The regex is built one text element at a time, so a surrogate pair or
                    // combining sequence is escaped as a single unit.
                    StringBuilder oStringBuilder = new StringBuilder();
                    oStringBuilder.Append(".*");
                    TextElementEnumerator iTextElementEnumerator = StringInfo.GetTextElementEnumerator(oArguments[1]);
                    while (iTextElementEnumerator.MoveNext())
                    {
                        string sTextElement = iTextElementEnumerator.GetTextElement();
                        // Here * becomes any run of characters, ? exactly one character, and # one
                        // digit. Every other element is escaped so it matches literally.
                        if (sTextElement == "*")
                        {
                            oStringBuilder.Append(".*");
                        }
                        else if (sTextElement == "?")
                        {
                            oStringBuilder.Append(".");
                        }
                        else if (sTextElement == "#")
                        {
                            // In .NET, \d also matches decimal digits from non-Latin scripts.
                            oStringBuilder.Append(@"\d");
                        }
                        else
                        {
                            oStringBuilder.Append(Regex.Escape(sTextElement));
                        }
                    }
                    oStringBuilder.Append(".*");
                    // The leading and trailing ".*" plus the unanchored start let the pattern
                    // match anywhere. For example, "A?#" becomes ".*A.\d.*$" and matches "xAb7z".
                    string sPattern = oStringBuilder.ToString() + "$";
                    // Singleline lets . cross line breaks, so multi-line text is searched as a
                    // whole.
                    if (Regex.IsMatch(oArguments[0], sPattern, RegexOptions.Singleline | RegexOptions.CultureInvariant))
                    {
                        sOutData = "True";
                    }
                    else
                    {
                        sOutData = "False";
                    }
                }
                else
                {
                    return false;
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
