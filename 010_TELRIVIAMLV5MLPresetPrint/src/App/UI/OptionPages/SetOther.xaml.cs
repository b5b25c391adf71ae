/*
 * Option page for miscellaneous settings. Its code only exposes the DataContext as
 * PrintOperationSettings, supplies selector and guide text, and always passes validation.
 */
using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.MLPresetPrint.App.UI.OptionPages
{
    /// <summary>
    /// その他ページビューです。
    /// </summary>
    public partial class SetOther : LingualUserControl
    {
        #region 構築/消滅
        public SetOther()
        {
            InitializeComponent();
        }
        #endregion

        #region プロパティ
        /// <summary>
        /// オプション情報を取得します。
        /// </summary>
        public TELRIVIA.MLV5.MLPresetPrint.App.Data.Option.PrintOperationSettings MyData
        {
            // Returns null when DataContext is unset or holds another type; there is no setter, so
            // the data has to be assigned through DataContext.
            get { return DataContext as TELRIVIA.MLV5.MLPresetPrint.App.Data.Option.PrintOperationSettings; }
        }

        /// <summary>
        /// オプションページ選択領域に表示する文字列を取得します。
        /// </summary>
        public string OptionPageSelectorContent
        {
            get { return GetString("OptionPage.SelectorContent"); }
        }

        /// <summary>
        /// オプションページガイド領域に表示するべき文字列を取得します。
        /// </summary>
        public string OptionPageGuideText
        {
            get { return GetString("OptionPage.GuideText"); }
        }
        #endregion

        #region メソッド
        /// <summary>
        /// 入力値の検証を行います。
        /// </summary>
        /// <returns>[True]異常なし/[False]異常あり</returns>
        public bool DoValidate()
        {
            // Nothing is checked, so this page never reports a failure.
            return true;
        }
        #endregion
    }
}
