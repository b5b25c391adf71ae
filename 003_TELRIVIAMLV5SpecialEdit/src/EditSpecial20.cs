/*
 * Parses the input as an unsigned decimal, writes its digits in reverse order and blank-pads them
 * to the input's width, so "0045" becomes "54  ".
 */
using System;
using System.Linq;

namespace TELRIVIA.MLV5.SpecialEdit
{
    /// <summary>
    /// 内部トレイページ数（10進数変換）
    /// </summary>
    public class EditSpecial20
    {
        /// <summary>
        /// 内部トレイページ数（10進数変換)
        /// </summary>
        /// <param name="sTarget">編集対象データ</param>
        /// <param name="sArgument">編集引数</param>
        /// <param name="sOutData">編集後データ</param>
        /// <returns>true=編集成功、false=編集失敗</returns>
        public bool Edit(string sTarget, string sArgument, out string sOutData)
        {
            uint lngUnit = 0;
            UInt32.TryParse(sTarget, out lngUnit);

            string strDecCnt = lngUnit.ToString("D");

            // Reversing puts the least significant digit first: 1230 becomes "0321".
            strDecCnt = new string(strDecCnt.ToCharArray().Reverse().ToArray());

            sOutData = strDecCnt.PadRight(sTarget.Length, ' ');

            return true;
        }
    }
}
