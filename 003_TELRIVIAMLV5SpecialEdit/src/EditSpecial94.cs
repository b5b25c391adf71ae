/*
 * Scales the target value by two factors read from the argument: the first is its leading run of
 * spaces and digits, and the second is whatever follows the single character after that run. The
 * product is divided by 1000 and truncated to an unsigned integer. Its digits are then reversed
 * and blank-padded to the input's width.
 */
using System;
using System.Linq;

namespace TELRIVIA.MLV5.SpecialEdit
{
    /// <summary>
    /// 任意文字幅特殊編集（編集用94）
    /// </summary>
    public class EditSpecial94
    {
        /// <summary>
        /// 任意文字幅特殊編集
        /// </summary>
        /// <param name="sTarget">編集対象データ</param>
        /// <param name="sArgument">編集引数</param>
        /// <param name="sOutData">編集後データ</param>
        /// <returns>true=編集成功、false=編集失敗</returns>
        public bool Edit(string sTarget, string sArgument, out string sOutData)
        {
            double glngBarWidth = 0;
            double.TryParse(sTarget, out glngBarWidth);

            double gsngCodeLenCoef = 0, gsngCodeLenCoef2 = 0;

            // For "12.5" the numeric part is "12", the '.' is skipped as a separator, and "5"
            // becomes the second factor.
            string sNumPart = SpanIncluding(sArgument, " 0123456789");
            // With no separator the second factor stays 0, so the product and the output are "0"
            // whatever the digits are.
            if (sNumPart.Length >= sArgument.Length)
            {
                gsngCodeLenCoef2 = 0.0;
                double.TryParse(sNumPart, out gsngCodeLenCoef);
            }
            else
            {
                // A trailing separator, as in "12x", leaves an empty string here, which parses to
                // a second factor of 0.
                double.TryParse((sArgument.Substring(sNumPart.Length + 1)), out gsngCodeLenCoef2);

                if (string.IsNullOrEmpty(sNumPart))
                {
                    gsngCodeLenCoef = 0.0;
                }
                else
                {
                    double.TryParse(sNumPart, out gsngCodeLenCoef);
                }
            }

            // Target 2000 with "12.5" gives 2000 * 12 / 1000 * 5 = 120.
            uint lngUnit = (uint)(glngBarWidth * gsngCodeLenCoef / 1000 * gsngCodeLenCoef2);

            string dispBarMultiFixStartValue = lngUnit.ToString("D");

            // Reversal turns 120 into "021".
            dispBarMultiFixStartValue = new string(dispBarMultiFixStartValue.ToCharArray().Reverse().ToArray());

            sOutData = dispBarMultiFixStartValue.PadRight(sTarget.Length, ' ');

            return true;
        }

        #region "SpanIncluding"

        /// <summary>
        ///  指定文字のみで構成される先頭部分の文字列を返す
        /// </summary>
        /// <param name="sTarget">チェック対象の文字列</param>
        /// <param name="sChars">検索する文字</param>
        /// <returns>指定文字のみで構成される先頭部分の文字列</returns>
        private string SpanIncluding(string sTarget, string sChars)
        {
            // Returns the longest prefix whose characters all occur in sChars; an empty target, or
            // one made entirely of those characters, comes back whole.
            for (int i = 0; i < sTarget.Length; i++)
            {
                if (sChars.IndexOf(sTarget[i]) == -1)
                {
                    if (i == 0)
                    {
                        return string.Empty;
                    }
                    else
                    {
                        return sTarget.Substring(0, i);
                    }
                }
            }

            return sTarget;
        }
        #endregion //"SpanIncluding"
    }
}
