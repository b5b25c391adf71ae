/*
 * Turns a decimal count into a display form: the thousands come before an 'A', and the remainder
 * follows as three digits with trailing zeros dropped. The result is blank-padded to the input's
 * width, and unparsable input gives "A".
 */
using System;

namespace TELRIVIA.MLV5.SpecialEdit
{
    /// <summary>
    /// 補正位置特殊編集（編集用01）
    /// </summary>
    public class EditSpecial01
    {
        /// <summary>
        /// 補正位置特殊編集
        /// </summary>
        /// <param name="sTarget">編集対象データ</param>
        /// <param name="sArgument">編集引数</param>
        /// <param name="sOutData">編集後データ</param>
        /// <returns>true=編集成功、false=編集失敗</returns>
        public bool Edit(string sTarget, string sArgument, out string sOutData)
        {
            uint iVal = 0;
            UInt32.TryParse(sTarget, out iVal);

            string dispCutPositionStartValue = string.Empty;
            // The thousands part appears only when it is nonzero, so 50 gives "A05" rather than
            // "0A05".
            if (iVal / 1000 > 0)
            {
                dispCutPositionStartValue = (iVal / 1000).ToString("D");
            }
            dispCutPositionStartValue += 'A';

            string cutpos_val = (iVal % 1000).ToString("D");
            if (cutpos_val.Length < 3 )
            {
                cutpos_val = cutpos_val.PadLeft(3, '0');
            }
            // Padding to three digits keeps the place value before the trim: 1200 gives "1A2",
            // 1050 gives "1A05", and 1000 gives "1A".
            cutpos_val = cutpos_val.TrimEnd('0');

            string dispCutPosition = dispCutPositionStartValue + cutpos_val;

            // PadRight never truncates, so a longer result, such as "12A345" from "12345", comes
            // back unpadded.
            sOutData = dispCutPosition.PadRight(sTarget.Length, ' ');

            return true;
        }
    }
}
