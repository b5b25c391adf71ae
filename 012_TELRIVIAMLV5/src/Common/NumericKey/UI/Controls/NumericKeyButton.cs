namespace TELRIVIA.MLV5.Common.NumericKey.UI.Controls
{
    using System.Windows.Controls;

    /// <summary>
    /// 숫자키 버튼 컨트롤
    /// </summary>
    public class NumericKeyButton : Button
    {
        /// <summary>
        /// 생성자
        /// </summary>
        public NumericKeyButton()
        {
            // Not focusable so that pressing a key does not take focus away from the field being
            // edited.
            this.Focusable = false;
        }
    }
}
