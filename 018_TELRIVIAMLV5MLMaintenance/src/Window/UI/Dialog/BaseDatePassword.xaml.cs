/*
 * Prompts for a password typed twice and, when both entries match, stores it in the
 * BaseDateSetting bound as the data context. Resource keys for the title and the mismatch warning
 * are kept in the nested Const class and resolved through the base window's GetString. The caller
 * has to set MyData before the user presses OK, because the OK handler writes the password into it
 * and then sets DialogResult to true to close the dialog.
 */
using TELRIVIA.MLV5.Common.App.Data;
using System.Windows;
using CO = TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.MLMaintenance.Window.UI.Dialog
{
    /// <summary>
    /// 基準日付パスワード入力ウィンドウを表現するクラスです。
    /// </summary>
    public partial class BaseDatePassword : CO.ThemedWindowBase
    {
        #region 定数
        /// <summary>
        /// 定数を定義するクラスです。
        /// </summary>
        private class Const
        {
            /// <summary>
            /// リソースキー
            /// </summary>
            public struct ResourceKey
            {
                /// <summary>
                /// 項目名
                /// </summary>
                public struct ItemName
                {
                    public const string Password = "ItemName.Password";
                }

                /// <summary>
                /// メッセージボックスのテキスト
                /// </summary>
                public struct MessageBoxText
                {
                    /// <summary>
                    /// Key of the warning shown when the password and its confirmation differ.
                    /// </summary>
                    public const string W_NotEqual = "MessageBoxText.W_NotEqual";
                }

                /// <summary>
                /// ウィンドウ
                /// </summary>
                public struct Window
                {
                    public const string Title = "Window.Title";
                }
            }
        }
        #endregion

        #region プロパティ
        /// <summary>
        /// このウィンドウのデータコンテクストを取得または設定します。
        /// </summary>
        public BaseDateSetting MyData
        {
            // Returns null when DataContext holds anything other than a BaseDateSetting.
            get { return DataContext as BaseDateSetting; }
            set { DataContext = value; }
        }
        #endregion

        #region コンストラクタ
        /// <summary>
        /// 基準日入力ウィンドウ クラスのインスタンスを初期化します。
        /// </summary>
        /// <exception cref="System.IO.FileNotFoundException">
        /// 初期表示に必要なファイルを特定できません。
        /// </exception>
        public BaseDatePassword()
        {
            InitializeComponent();

            Title = GetString(Const.ResourceKey.Window.Title);
        }
        #endregion

        #region 検証関数
        /// <summary>
        /// 入力されたパスワードを検証します。
        /// </summary>
        /// <param name="sWarning">不正な場合のメッセージを格納する変数です。</param>
        /// <returns>true:正常, false:不正</returns>
        private bool Validate(out string sWarning)
        {
            // Plain string inequality, so the check is ordinal and case-sensitive; "abc" against
            // "ABC" fails, while two empty entries pass.
            if (pasPassword.Text != pasConfirm.Text)
            {
                sWarning = GetString(Const.ResourceKey.MessageBoxText.W_NotEqual);
                return false;
            }
            sWarning = string.Empty;
            return true;
        }
        #endregion

        #region イベント
        /// <summary>
        /// OKボタンをクリックした時のイベント処理です。
        /// </summary>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            if (!Validate(out string sWarning))
            {
                CO.MessageBoxBase.ShowWarnningLevelMessage(sWarning);
                return;
            }

            // Reached only after validation succeeded; MyData must be non-null here, or this
            // assignment throws before the dialog result is set.
            MyData.Password = pasPassword.Text;
            DialogResult = true;
        }

        private void ThemedWindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            pasPassword.Focus();
        }

        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                MLMaintenance.Manager.App.ShowHelp(HelpId);
            }
            catch (System.Exception ex)
            {
                // Any exception from opening help is passed to HandleException instead of leaving
                // the click handler.
                HandleException(ex);
            }
        }
        #endregion
    }
}
