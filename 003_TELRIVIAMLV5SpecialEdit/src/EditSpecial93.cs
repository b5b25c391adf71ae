/*
 * Multiplies the target by the argument, both parsed as doubles with 0 on failure, then divides by
 * 1000. The truncated unsigned result is returned, blank-padded to the input's width.
 */
namespace TELRIVIA.MLV5.SpecialEdit
{
    /// <summary>
    /// 任意文字幅特殊編集（編集用93）
    /// </summary>
    public class EditSpecial93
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
            double glngBarWidth;
            double.TryParse(sTarget, out glngBarWidth);

            double gsngCodeLenCoef;
            double.TryParse(sArgument, out gsngCodeLenCoef);

            // The cast drops the fraction: 250 with 12 gives 3000 / 1000 = 3, while 250 with 3
            // gives 0.75, shown as "0".
            uint lngUnit = (uint)(gsngCodeLenCoef * glngBarWidth / 1000);

            string dispBarMultiFixStartValue = lngUnit.ToString("D");

            sOutData = dispBarMultiFixStartValue.PadRight(sTarget.Length, ' ');

            return true;
        }
    }
}
