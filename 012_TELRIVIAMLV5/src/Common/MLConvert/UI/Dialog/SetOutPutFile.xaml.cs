/*
 * A themed dialog that lets the user pick an entry in lstFile and, on OK, records the matching
 * EnumOutputAction in the OutPutFile object supplied as DataContext. The lstConvertNone entry sets
 * Skip and lstConvertCancel sets Stop, while index 0 leaves the existing action unchanged. A left
 * double-click on a list item acts like OK, and both close the dialog with DialogResult true,
 * whereas Cancel closes it with false. The help button opens the topic in HelpId, which the
 * constructor sets to a dialog-specific id only under the MLDesign application type.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TELRIVIA.MLV5.Common.MLConvert.Data;
using DevExpress.Xpf.Core.Native;
using DevExpress.Xpf.Editors;
using TELRIVIA.MLV5.Controls;
using static TELRIVIA.MLV5.Manager;

namespace TELRIVIA.MLV5.Common.MLConvert.UI.Dialog
{
    /// <summary>
    /// SetOutPutFile.xaml の相互作用ロジック
    /// </summary>
    public partial class SetOutPutFile: ThemedWindowBase
    {
        #region Constructors
        /// <summary>
        /// コンストラクタ
        /// </summary> 
        public SetOutPutFile()
        {
            InitializeComponent();

            // The window title comes from a string resource looked up by key.
            this.Title = GetString("Window.Title");
            // Preselecting index 0 means pressing OK without choosing keeps the action already set
            // on the DataContext object.
            lstFile.SelectedIndex = 0;
            // Manager.App is checked for null before its type is read, and any other application
            // type keeps whatever HelpId it already holds.
            if (Manager.App != null && Manager.App.ApplicationType == Common.App.EnumApplicationType.MLDesign)
            {
                HelpId = "MLDesign_Dialog_File_SetOutPutFile";
            }
        }
        #endregion Constructors

        #region Events
        /// <summary>
        /// リストボックスのダブルクリック
        /// </summary>
        /// <param name="sender">送信者</param>
        /// <param name="e">イベント</param> 
        private void lstFile_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Right and middle double-clicks are ignored.
            if (e.ChangedButton != MouseButton.Left)
            {
                return;
            }

            // This hit-tests the click point and walks up to the enclosing list item, so a
            // double-click on empty list space finds no item and does nothing.
            ListBoxEditItem item = LayoutHelper.FindParentObject<ListBoxEditItem>(lstFile.InputHitTest(e.GetPosition(lstFile)) as DependencyObject);
            if (item == null)
            {
                return;
            }

            // A null event argument is passed here because btnOK_Click never reads it.
            btnOK_Click(btnOK, null);
        }

        /// <summary>
        /// OKボタン
        /// </summary>
        /// <param name="sender">送信者</param>
        /// <param name="e">イベント</param>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            if (lstFile.SelectedIndex != 0) // OverWrite 定義
            {
                OutPutFile item = DataContext as OutPutFile;
                // If DataContext is not an OutPutFile, the dialog still closes with true but
                // records no action.
                if (item != null)
                {
                    // A selection other than index 0 that matches neither named entry also leaves
                    // the action unchanged.
                    if (lstFile.SelectedItem.Equals(lstConvertNone))
                    {
                        item.OutPutAction = EnumOutputAction.Skip;
                    }
                    else if (lstFile.SelectedItem.Equals(lstConvertCancel))
                    {
                        item.OutPutAction = EnumOutputAction.Stop;
                    }
                }
            }

            DialogResult = true;
            Close();
        }

        /// <summary>
        /// Cancelボタン
        /// </summary>
        /// <param name="sender">送信者</param>
        /// <param name="e">イベント</param>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        /// <summary>
        /// ヘルプボタン
        /// </summary>
        /// <param name="sender">送信者</param>
        /// <param name="e">イベント</param>
        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Manager.App.ShowHelp(HelpId);
            }
            catch (Exception ex)
            {
                // Failures while showing help are passed to HandleException instead of escaping
                // the click handler.
                HandleException(ex, true);
            }
        }
        #endregion Events
    }
}
