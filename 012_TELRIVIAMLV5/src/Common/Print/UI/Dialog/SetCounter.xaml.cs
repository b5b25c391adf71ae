/*
 * Shows a dialog for editing an ArrayOfCounterItem, which is bound as the DataContext of the
 * embedded counter control. Two constructors differ only in showing the layout file name. Each
 * stores two expander flags that are applied to the control once the window has loaded. OK runs
 * the control's validation and closes with DialogResult true only when that validation raises no
 * message; the help ID depends on the application type.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Input;
using System.Windows.Shapes;
using System.IO;

using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Print.Data;
using static TELRIVIA.MLV5.Manager;

namespace TELRIVIA.MLV5.Common.Print.UI.Dialog
{
    /// <summary>
    /// SetCounter.xaml の相互作用ロジック
    /// </summary>
    public partial class SetCounter : ThemedWindowBase
    {
        #region Constant

        private class Const
        {
            /// <summary>
            /// リソースキー定義
            /// </summary>
            public struct ResourceKeys
            {
                public struct Window
                {
                    /// <summary>
                    /// Resource key used by both constructors to load the window title through
                    /// GetString.
                    /// </summary>
                    public const string Title = "Window.Title";
                }
            }
        }

        #endregion Constant

        /// <summary>
        /// Static command shared by every instance; OKCommandCanExecute keeps it disabled until the
        /// window has loaded.
        /// </summary>
        public static RoutedCommand OKCommand = new RoutedCommand();

        /// <summary>
        /// Initial expanded state for the counter control's expander, kept here until Loaded
        /// applies it.
        /// </summary>
        private bool m_bExpansion;

        /// <summary>
        /// Initial expanded state for the format-condition expander, applied in Loaded as well.
        /// </summary>
        private bool m_bExpansionGlobal;

        public SetCounter(ArrayOfCounterItem oParam, bool bExpansion, bool bExpansionGlobal)
        {
            InitializeComponent();

            this.Title = this.GetString(Const.ResourceKeys.Window.Title);
            this.grdLayoutName.Visibility = Visibility.Collapsed;
            this.txtLayoutName.Text = string.Empty;

            this.DataContext = oParam;

            this.SetHelpID();

            // The flags are only stored here and pushed to the control in ThemedWindowBase_Loaded.
            this.m_bExpansion = bExpansion;
            this.m_bExpansionGlobal = bExpansionGlobal;
        }


        public SetCounter(string sFilePath, ArrayOfCounterItem oParam, bool bExpansion, bool bExpansionGlobal)
        {
            InitializeComponent();

            this.Title = this.GetString(Const.ResourceKeys.Window.Title);
            this.grdLayoutName.Visibility = Visibility.Visible;
            // GetFileName keeps only the file name, so folder\sample.lay is shown as sample.lay.
            this.txtLayoutName.Text = System.IO.Path.GetFileName(sFilePath);

            this.DataContext = oParam;

            this.SetHelpID();

            this.m_bExpansion = bExpansion;
            this.m_bExpansionGlobal = bExpansionGlobal;
        }

        /// <summary>
        /// The data of underlying model.
        /// </summary>
        private ArrayOfCounterItem MyData
        {
            // Returns null if DataContext is not an ArrayOfCounterItem.
            get { return this.DataContext as ArrayOfCounterItem; }
        }

        private void SetHelpID()
        {
            // 呼び出し元が違うときの調整
            switch (Manager.App.ApplicationType)
            {
                // MLPrint
                case EnumApplicationType.MLPrint:
                    this.HelpId = "MLPrint_Dialog_Setting_SetCounter";
                    break;

                // MLPresetPrint
                case EnumApplicationType.MLPresetPrint:
                    this.HelpId = "MLPresetPrint_Dialog_Setting_SetCounter";
                    break;

            }
        }

        #region Event

        private void ThemedWindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            // Focus moves to the control's grid before the expander flags are applied.
            this.ctlSetCounter.grdCtrl.Focus();

            //エキスパンダが展開されているか
            this.ctlSetCounter.Expansion = this.m_bExpansion;

            //エキスパンダ(フォーマット条件)が展開されているか
            this.ctlSetCounter.ExpansionGlobal = this.m_bExpansionGlobal;

        }

        private void OKCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // A true result from ShowMessageBox keeps the dialog open and leaves DialogResult
            // unset.
            if (ctlSetCounter.ShowMessageBox())
            {
                return;
            }

            this.DialogResult = true;

            this.Close();
        }

        private void OKCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // デフォルト値
            e.CanExecute = false;

            // OK stays disabled until the window has loaded; after that it is always enabled, and
            // validation happens only when it runs.
            if (!this.IsLoaded)
            {
                return;
            }

            e.CanExecute = true;
        }
        #endregion Event

        /// <summary>
        /// ヘルプボタンクリックイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            // Exceptions from showing help are passed to HandleException instead of leaving the
            // handler.
            try
            {
                // ヘルプ実行
                Manager.App.ShowHelp(this.HelpId);
            }
            catch (Exception oEx)
            {
                // エラー処理
                this.HandleException(oEx, true);
            }
        }
    }
}
