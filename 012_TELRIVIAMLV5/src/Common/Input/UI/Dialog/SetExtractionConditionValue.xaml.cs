/*
 * A dialog for entering extraction condition values for a reference sheet, shown as a grid with
 * one editable row per field. The constructor makes the passed parameter object the DataContext
 * and feeds its EditFieldItems to the grid, and MyData returns that same object. While a value
 * cell is being edited, its text length is capped by that row's InputLength. Row numbers follow
 * the rows' current on-screen order. OK closes the window with a true DialogResult.
 */
using System;
using System.Windows;
using System.Windows.Input;
using static TELRIVIA.MLV5.Manager;

namespace TELRIVIA.MLV5.Common.Input.UI.Dialog
{
    /// <summary>
    /// 参照シート抽出条件値を入力画面を実装するロジックを定義します。
    /// </summary>
    public partial class SetExtractionConditionValue : TELRIVIA.MLV5.Controls.ThemedWindowBase
    {
        private class Const
        {
            public struct ResourceKeys
            {
                public const string WindowTitle = "Window.Title";
            }
        }

        /// <summary>
        /// Static, so every instance of this dialog shares one command object.
        /// </summary>
        public static RoutedCommand OkCommand = new RoutedCommand();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SetExtractionConditionValue(SetExtractionConditionValueParam oParam)
        {
            InitializeComponent();

            this.Title = GetString(Const.ResourceKeys.WindowTitle);

            this.DataContext = oParam;

            this.grdCtrl.ItemsSource = oParam.EditFieldItems;
        }

        /// <summary>
        /// 処理データパラメータ値
        /// </summary>
        public SetExtractionConditionValueParam MyData
        {
            // Returns null if the DataContext has been replaced by an object of another type.
            get { return this.DataContext as SetExtractionConditionValueParam; }
        }

        #region event handler(s)
        /// <summary>
        /// Loaded event handler
        /// </summary>
        private void ThemedWindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            this.grdView.BestFitColumns();
        }

        private void grdView_ShownEditor(object sender, DevExpress.Xpf.Grid.EditorEventArgs e)
        {
            // Only text editors in the value column get a length cap; other columns and editor
            // types are left as they are.
            if (e.Column.Name == "colValue" && e.Editor is DevExpress.Xpf.Editors.TextEdit)
            {
                // Stays 0 when the row is not an EditFieldItem.
                int nLength = 0;
                var oEditFieldItem = e.Row as EditFieldItem;

                if (oEditFieldItem != null)
                {
                    nLength = oEditFieldItem.InputLength;
                }

                ((DevExpress.Xpf.Editors.TextEdit)e.Editor).MaxLength = nLength;
            }
        }

        /// <summary>
        /// Custom unbound column data
        /// </summary>
        private void grdCtrl_CustomUnboundColumnData(object sender, DevExpress.Xpf.Grid.GridColumnDataEventArgs e)
        {
            if (e.Column.Name == "colNumber" && e.IsGetData == true)
            {
                // Converts the source list index to a row handle, then to the zero-based visible
                // index, and adds 1, so after sorting a row at list index 3 that is shown first is
                // numbered 1.
                e.Value = ((DevExpress.Xpf.Grid.GridControl)sender).GetRowVisibleIndexByHandle(
                                ((DevExpress.Xpf.Grid.GridControl)sender).GetRowHandleByListIndex(e.ListSourceRowIndex)) + 1;
            }
        }


        private void OkCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            this.DialogResult = true;
            Close();
        }

        private void OkCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // OK stays disabled until the window has finished loading.
            e.CanExecute = false;
            if (this.IsLoaded)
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
