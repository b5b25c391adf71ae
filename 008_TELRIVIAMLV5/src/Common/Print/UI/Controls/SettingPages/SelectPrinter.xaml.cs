/*
 * Lists local printers from the SelectPrinterParam in the DataContext and writes the user's pick
 * back into its PrinterName. When the DataContext changes, the list is rebuilt and the entry whose
 * name matches PrinterName is preselected. After that, user selection changes update PrinterName
 * and raise PrinterSelectedChanged, and a left double-click on a listed printer raises
 * PrinterDoubleClick.
 */
#region Using

using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.Device.Control;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Print.Data;
using TELRIVIA.MLV5.Common.Printer.Data;
using TELRIVIA.MLV5.Common.Vfd.DeviceInformation;
using TELRIVIA.MLV5.Controls;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

#endregion

namespace TELRIVIA.MLV5.Common.Print.UI.Controls.SettingPages
{
    public partial class SelectPrinter : LingualUserControl
    {
        private class Const
        {
            public struct ResourceKeys
            {
                public struct MessageBoxText
                {
                    public const string W_NotSelected = "MessageBoxText.W_NotSelected";
                }
            }
        }

        public SelectPrinter()
        {
            InitializeComponent();
        }

        #region Properties

        /// <summary>
        /// Null whenever DataContext is not a SelectPrinterParam; the rebuild then leaves the list
        /// empty.
        /// </summary>
        private SelectPrinterParam MyData
        {
            get { return DataContext as SelectPrinterParam; }
        }

        /// <summary>
        /// True only while the list is rebuilt, so the selection changes caused by Clear and by
        /// setting SelectedIndex are not written back into PrinterName.
        /// </summary>
        private bool m_bFillingList;

        #endregion

        #region External Events

        public delegate void PrinterDoubleClickDelegate();

        public event PrinterDoubleClickDelegate PrinterDoubleClick;

        public delegate void PrinterSelectedChangedDelegate();

        public event PrinterSelectedChangedDelegate PrinterSelectedChanged;

        #endregion

        #region External Methods

        /// <summary>
        /// 리소스에서 정의된 문자열로 메시지박스를 출력한다.
        /// </summary>
        public bool ShowMessageBox(EnumDeviceType eDeviceType)
        {
            return false;
        }

        #endregion

        #region Event Handlers

        private void LingualUserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            m_bFillingList = true;
            lstPrinter.Items.Clear();
            if (null != MyData)
            {
                var nIndex = 0;
                var nSelectedIndex = -1;
                foreach (var oItem in MyData.PrinterItems)
                {
                    lstPrinter.Items.Add(new SelectPrinterItem(oItem));
                    // string.Equals is ordinal and case-sensitive, and if several printers share
                    // the name the last one wins. For items A, B, C and PrinterName B the index
                    // becomes 1; with no match it stays -1 and nothing is selected.
                    if (oItem.Name.Equals(MyData.PrinterName))
                    {
                        nSelectedIndex = nIndex;
                    }
                    nIndex++;
                }
                lstPrinter.SelectedIndex = nSelectedIndex;
                // Scrolling is queued on the dispatcher, so it runs after this handler returns and
                // the list has taken in the new items.
                Dispatcher.BeginInvoke((Action)(() => { lstPrinter.ScrollIntoView(lstPrinter.SelectedItem); }), DispatcherPriority.DataBind);
            }
            m_bFillingList = false;
        }

        private void lstPrinter_SelectedIndexChanged(object sender, RoutedEventArgs e)
        {
            // Ignores changes made before the control is loaded and those caused by the rebuild in
            // the DataContext handler.
            if (IsLoaded && !m_bFillingList)
            {
                var oSelectPrinterItem = lstPrinter.SelectedItem as SelectPrinterItem;
                if (null == oSelectPrinterItem)
                {
                    // An empty selection stores an empty string, the same value a fresh
                    // SelectPrinterParam starts with.
                    MyData.PrinterName = string.Empty;
                }
                else
                {
                    MyData.PrinterName = oSelectPrinterItem.PrinterName;
                }

                if (null != PrinterSelectedChanged)
                {
                    PrinterSelectedChanged();
                }
            }
        }

        private void lstPrinter_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton != MouseButton.Left)
            {
                return;
            }

            var oSelectPrinterItem = lstPrinter.SelectedItem as SelectPrinterItem;
            if (null == oSelectPrinterItem)
            {
                return;
            }

            // InputHitTest at the pointer position relative to the item returns null when the
            // pointer is not over that item. Without this check, a double-click on empty list
            // space would fire the event for whatever item is still selected.
            if (null == oSelectPrinterItem.InputHitTest(e.GetPosition(oSelectPrinterItem)))
            {
                return;
            }

            if (null != PrinterDoubleClick)
            {
                PrinterDoubleClick();
            }
        }

        #endregion
    }
}
