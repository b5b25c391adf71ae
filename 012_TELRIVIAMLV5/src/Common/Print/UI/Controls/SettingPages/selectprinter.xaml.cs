/*
 * Shows the printer list from a SelectPrinterParam data context and keeps its PrinterName in step
 * with the list selection. It also lets a host check the chosen printer and react to
 * double-clicks. When the data context changes, the list is rebuilt and the stored name is
 * preselected, while m_bFillingList keeps the selection handler from writing back during that
 * rebuild. Later selection changes write the new name into the data object and raise
 * PrinterSelectedChanged. A left double-click over the selected item raises PrinterDoubleClick.
 */
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Print.Data;
using TELRIVIA.MLV5.Common.Printer.Data;
using TELRIVIA.MLV5.Controls;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace TELRIVIA.MLV5.Common.Print.UI.Controls.SettingPages
{
    /// <summary>
    /// selectprinter.xaml の相互作用ロジック
    /// </summary>
    public partial class SelectPrinter : LingualUserControl
    {
        /// <summary>
        /// プリンタダブルクリックデリゲート
        /// </summary>
        public delegate void PrinterDoubleClickDelegate();

        /// <summary>
        /// プリンタダブルクリックイベント
        /// </summary>
        public event PrinterDoubleClickDelegate? PrinterDoubleClick;

        /// <summary>
        /// プリンタ選択変更デリゲート
        /// </summary>
        public delegate void PrinterSelectedChangedDelegate();

        /// <summary>
        /// プリンタ選択変更イベント
        /// </summary>
        public event PrinterSelectedChangedDelegate? PrinterSelectedChanged;

        public SelectPrinter()
        {
            InitializeComponent();
        }

        /// <summary>
        /// MyData
        /// </summary>
        private SelectPrinterParam? MyData
        {
            // Null whenever DataContext is not a SelectPrinterParam; members that dereference it
            // with ! assume it is set.
            get { return DataContext as SelectPrinterParam; }
        }

        /// <summary>
        /// True only while LingualUserControl_DataContextChanged rebuilds the list, so selection
        /// events raised by that rebuild are ignored.
        /// </summary>
        private bool m_bFillingList;

        /// <summary>
        /// メッセージボックスを表示する
        /// </summary>
        /// <param name="eDeviceType"></param>
        /// <returns></returns>
        public bool ShowMessageBox(EnumDeviceType eDeviceType)
        {
            // Shows the warning and returns true when the current PrinterName is not valid for the
            // given device type, so true tells the caller to stop. MyData and its PrinterName must
            // be non-null here.
            if (!Manager.Print!.IsValidPrinter(MyData!.PrinterName!, eDeviceType))
            {
                MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_NotSelected));
                return true;
            }
            return false;
        }

        /// <summary>
        /// LingualUserControl DataContextChanged
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LingualUserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // 最初に保持されているプリンタを削除する
            m_bFillingList = true;
            // The list is cleared before the null check, so a data context that is not a
            // SelectPrinterParam leaves the list empty.
            lstPrinter.Items.Clear();

            if (MyData != null)
            {
                // 保持されているプリンタ名と一致するプリンタ情報を選択された状態にする
                int iIndex = 0;
                // Stays -1 when no printer name matches, which leaves nothing selected.
                int iSelectedIndex = -1;

                foreach (PrinterItem? oPrinterItem in MyData.PrinterItems!)
                {
                    lstPrinter.Items.Add(new SelectPrinterItem(oPrinterItem!));
                    // Each match overwrites the index, so with duplicate names the last one wins.
                    // A null PrinterName never matches.
                    if (oPrinterItem!.Name!.Equals(MyData.PrinterName))
                    {
                        iSelectedIndex = iIndex;
                    }
                    iIndex++;
                }
                // Setting the index here fires SelectedIndexChanged, but that handler ignores it
                // while the list is filled, so the saved PrinterName is not overwritten during
                // setup.
                lstPrinter.SelectedIndex = iSelectedIndex;
                // Warning表示対応
                Dispatcher.BeginInvoke((Action)(() =>
                {
                    // Queued at DataBind priority so the scroll runs after the list has processed
                    // the newly added items.
                    lstPrinter.ScrollIntoView(lstPrinter.SelectedItem);
                }), System.Windows.Threading.DispatcherPriority.DataBind);
            }
            // Cleared only after the SelectedIndex assignment, so the change event it raised is
            // still treated as setup.
            m_bFillingList = false;
        }

        /// <summary>
        /// プリンタリスト 選択変更イベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lstPrinter_SelectedIndexChanged(object sender, RoutedEventArgs e)
        {
            // 初期化中の場合は、処理を行わない
            if (!IsLoaded || m_bFillingList)
            {
                // Events before the control has loaded are skipped too, so PrinterName is only
                // written by selection changes made after loading.
                return;
            }
            SelectPrinterItem? oSelectPrinterItem = lstPrinter.SelectedItem as SelectPrinterItem;

            // 選択中のプリンタ名を反映する
            if (oSelectPrinterItem == null)
            {
                // A cleared selection stores an empty string, not null.
                MyData!.PrinterName = string.Empty;
            }
            else
            {
                MyData!.PrinterName = oSelectPrinterItem.PrinterName;
            }

            // プリンタ選択変更デリゲートをコール
            if (PrinterSelectedChanged != null)
            {
                // Subscribers run after PrinterName has already been updated.
                PrinterSelectedChanged();
            }
        }

        /// <summary>
        /// プリンタリスト ダブルクリックイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lstPrinter_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // 左ボタンクリック以外は何もしない
            if (e.ChangedButton != System.Windows.Input.MouseButton.Left)
            {
                return;
            }

            // 選択中の項目上のクリック判定
            SelectPrinterItem? oSelectPrinterItem = lstPrinter.SelectedItem as SelectPrinterItem;
            if (oSelectPrinterItem == null)
            {
                return;
            }
            else
            {
                // The hit test in the selected item's own coordinates returns null when the
                // pointer is outside that item. A double-click on blank list space therefore does
                // not raise PrinterDoubleClick.
                IInputElement? oHitTestResult = oSelectPrinterItem.InputHitTest(e.GetPosition(oSelectPrinterItem));
                if (oHitTestResult == null)
                {
                    return;
                }
            }

            // プリンタダブルクリックデリゲートをコール
            if (PrinterDoubleClick != null)
            {
                PrinterDoubleClick();
            }
        }

        /// <summary>
        /// 定数定義
        /// </summary>
        private class Const
        {
            public struct ResourceKeys
            {
                public struct MessageBoxText
                {
                    /// <summary>
                    /// Key passed to GetString to fetch the localized "not selected" warning text.
                    /// </summary>
                    public const string W_NotSelected = "MessageBoxText.W_NotSelected";
                }
            }
        }
    }
}
