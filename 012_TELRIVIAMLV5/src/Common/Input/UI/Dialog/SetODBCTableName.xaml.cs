/*
 * A dialog for naming the table to use when connecting to Excel through ODBC. The text box is
 * prefilled with the given name, or with a default when that name is null or empty. OK is enabled
 * only while the text box holds a non-empty string. On OK, the entered name is stored in
 * DataContext and DialogResult is set to true, so the name is read from DataContext after a
 * confirmed close.
 */
using System;
using System.Windows;
using System.Windows.Input;
using static TELRIVIA.MLV5.Manager;

namespace TELRIVIA.MLV5.Common.Input.UI.Dialog
{
    /// <summary>
    /// ODBC使用 Excel 連接 指定表格名稱画面
    /// </summary>
    public partial class SetODBCTableName : TELRIVIA.MLV5.Controls.ThemedWindowBase
    {
        private class Const
        {
            
            /// <summary>
            /// 初期値：シート1
            /// </summary>
            public const string DefaultTableName = "Sheet1$";



            public struct ResourceKeys
            {
                public struct Window
                {
                    public const string Title = "Window.Title";
                }
            }
        }

        /// <summary>
        /// Static, so every instance of this dialog shares one command object.
        /// </summary>
        public static RoutedCommand OkCommand = new RoutedCommand();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SetODBCTableName(string sTableName)
        {
            InitializeComponent();

            this.Title = GetString(Const.ResourceKeys.Window.Title);

            //パラメータのTable名が指定されているなら以降でそのTable名
            //を表示する。
            if(string.IsNullOrEmpty(sTableName) == false)
            {
                //使うデータAreaのTable名をそのまま表示する。
                this.txtTableName.EditValue = sTableName;
            }
            else
            {//パラメータのTable名が指定されていないなら
                //初期値を表示する。
                this.txtTableName.EditValue = Const.DefaultTableName;
            }
        }
        #region event handler(s)
        /// <summary>
        /// Loaded event handler
        /// </summary>
        private void ThemedWindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            // Puts the cursor in the name box so typing can start straight away.
            this.txtTableName.Focus();
        }

        private void OkCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            //入力欄とボタンが別パネルで存在しているので、
            //値の受け渡しは別の形になる。
            this.DataContext = this.txtTableName.EditValue as string;

            this.DialogResult = true;
            Close();
        }

        private void OkCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;
            // Clearing the box, or an edit value that is not a string, disables OK.
            if (string.IsNullOrEmpty(this.txtTableName.EditValue as string) == false)
            {
                e.CanExecute = true;
            }
        }

        #endregion // event handler(s)

        #region UI-event handler(s)

        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Any exception from showing help goes to HandleException instead of leaving the
                // click handler.
                Manager.App.ShowHelp(this.HelpId);
            }
            catch (Exception ex)
            {
                this.HandleException(ex, true);
            }
        }
        #endregion // UI-event handler(s)
    }
}
