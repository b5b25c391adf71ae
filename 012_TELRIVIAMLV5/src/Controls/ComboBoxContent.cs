namespace TELRIVIA.MLV5.Controls
{
    /// <summary>
    /// コンボボックスの項目
    ///   値と表示文字列の組。コンボボックスには表示文字列(ToString)が表示され、
    ///   選ばれた項目の値はGetValueで取得する。
    /// </summary>
    public class ComboBoxContent
    {
        /// <summary>値</summary>
        private readonly object m_oValue;

        /// <summary>表示文字列</summary>
        private readonly string m_sDisplay;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="oValue">値</param>
        /// <param name="sDisplay">表示文字列</param>
        public ComboBoxContent(object oValue, string sDisplay)
        {
            m_oValue = oValue;
            m_sDisplay = sDisplay;
        }

        /// <summary>
        /// 値を取得する
        /// </summary>
        public object GetValue()
        {
            return m_oValue;
        }

        /// <summary>
        /// 表示文字列
        /// </summary>
        public override string ToString()
        {
            return m_sDisplay ?? string.Empty;
        }
    }
}
