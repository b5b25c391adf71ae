/*
 * A popup control that lets the user pick one input field from a grid. On load it rebuilds the
 * EditData field list, preselects the field whose ID matches SortObjectID, and hides the type and
 * range controls in Assign mode. Each focused-row change copies the row's name and ID back into
 * the same EditData. Once loading has finished, a row change also resets the start and end
 * positions to span the whole field.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.ComponentModel;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.Common.Input;

namespace TELRIVIA.MLV5.MLSort.Sort.UI.Controls
{
    /// <summary>
    /// SelectItem.xaml の相互作用ロジック
    /// </summary>
    public partial class SelectItem : LingualUserControl, IPopupContent
    {
        /// <summary>
        /// Set only at the end of Loaded, and only when DataContext is EditData. Until then, row
        /// changes copy name and ID but leave StartPos and EndPos alone, so the preselection made
        /// during load keeps the saved positions.
        /// </summary>
        bool m_bIsLoadedEnd = false;

        #region Properties
        /// <summary>
        /// SetPopupError writes an empty string here whenever GetError reports no error.
        /// </summary>
        public static readonly DependencyProperty PopupContentErrorProperty =
             DependencyProperty.Register("PopupContentError", typeof(string), typeof(SelectItem), new PropertyMetadata(string.Empty));

        public string PopupContentError
        {
            get
            {
                return this.GetValue(PopupContentErrorProperty) as string;
            }
            set
            {
                this.SetValue(PopupContentErrorProperty, value);
            }
        }
        /// <summary>
        /// Stays false until the first SetPopupError call, made from Loaded, runs GetError.
        /// </summary>
        public static readonly DependencyProperty CanOkButtonProperty =
             DependencyProperty.Register("CanOkButton", typeof(bool), typeof(SelectItem), new PropertyMetadata(false));

        public bool CanOkButton
        {
            get
            {
                return (bool)this.GetValue(CanOkButtonProperty);
            }
            set
            {
                this.SetValue(CanOkButtonProperty, value);
            }
        }

        /// <summary>
        /// Null when the control is not templated by a DevExpress PopupContentControl, or when that
        /// editor is not a CustomPopupBase.
        /// </summary>
        private CustomPopupBase ParentControl
        {
            get
            {
                DevExpress.Xpf.Editors.Popups.PopupContentControl oPopupContentControl = this.TemplatedParent as DevExpress.Xpf.Editors.Popups.PopupContentControl;
                if (oPopupContentControl == null)
                {
                    return null;
                }

                return oPopupContentControl.Editor as CustomPopupBase;
            }
        }
        #endregion

        public SelectItem()
        {
            InitializeComponent();
        }

        /// <summary>
        /// ポップアップの入力チェック（エラー情報の取得)
        /// </summary>
        private bool GetError(out string sError)
        {
            // As written, every call reports no error and enables OK, so SetPopupError always
            // clears PopupContentError.
            sError = string.Empty;
            this.CanOkButton = true;
            return false;
        }

        /// <summary>
        /// ポップアップの入力チェック（ダイアログを閉じられるか判定）
        /// </summary>
        private void SetPopupError()
        {
            string sError = string.Empty;
            if (GetError(out sError))
            {
                this.PopupContentError = sError;
            }
            else
            {
                this.PopupContentError = string.Empty;
            }
        }

        /// <summary>
        /// ﾛｰﾄﾞｲﾍﾞﾝﾄ
        /// </summary>
        private void LingualUserControl_Loaded(object sender, RoutedEventArgs e)
        {
            LibUI.SetFocusByHwnSource(this);

            // Queued through the dispatcher, so the grid takes focus after the current Loaded
            // handling has finished.
            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, (Action)(() =>
            {
                this.dxgGrid.Focus();
            }));

            // Runs even when DataContext is not EditData.
            SetPopupError();

            EditData oData = this.DataContext as EditData;
            if (oData != null)
            {
                if (oData.Mode == EditData.EnumMode.Assign)
                {
                    this.lblType.Visibility = System.Windows.Visibility.Collapsed;
                    this.grdType.Visibility = System.Windows.Visibility.Collapsed;
                    this.chkIsRange.Visibility = System.Windows.Visibility.Collapsed;
                }

                // Stays -1 when no field's ObjectID equals SortObjectID, and then no row is
                // focused. If several fields share that ID, the last one listed wins.
                int iSelectItem = -1;
                // Rows are listed by InputOrder, not by their order in ArrayOfInputObject. Each
                // load rebuilds InputObjects, so a second Loaded on the same EditData lists the
                // fields once.
                oData.InputObjects.Clear();
                foreach (Common.Input.Data.Input oInput in oData.ArrayOfInputObject.OfType<Common.Input.Data.Input>().OrderBy(oElement => oElement.InputOrder))
                {
                    EditData.InputObject oItem = new EditData.InputObject
                    {
                        Name = oInput.Name
                        , SortObjectID = oInput.ObjectID
                        , Length = oInput.InputMaxLength
                    };
                    oData.InputObjects.Add(oItem);

                    if (oInput.ObjectID == oData.SortObjectID)
                    {
                        iSelectItem = oData.InputObjects.IndexOf(oItem);
                    }
                }
                // The source is assigned before SetGridFocus, so the row to focus already exists
                // in the grid.
                this.dxgGrid.ItemsSource = oData.InputObjects;

                if (iSelectItem >= 0)
                {
                    EditData.InputObject oInputObject = oData.InputObjects[iSelectItem];
                    this.dxgTable.SetGridFocus(oInputObject);
                }

                // Set only after the preselection, so any row change raised while focusing it does
                // not reset StartPos and EndPos.
                m_bIsLoadedEnd = true;
            }
        }

        /// <summary>
        /// keydown
        /// </summary>
        private void dxgGrid_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (this.ParentControl != null)
            {
                // Only handled inside a popup, because the Cancel button comes from ParentControl.
                // Without a parent the key passes through unhandled.
                e.Handled = LibUI.MoveFocusTab(e, new UIElement[] { this.seStartPos }, new UIElement[] { this.ParentControl.BtnCancel });
            }
        }

        private void dxgTable_FocusedRowChanged(object sender, DevExpress.Xpf.Grid.FocusedRowChangedEventArgs e)
        {
            EditData.InputObject oInputObject = e.NewRow as EditData.InputObject;

            if (oInputObject != null && this.DataContext is EditData)
            {
                (this.DataContext as EditData).Name = oInputObject.Name;
                (this.DataContext as EditData).SortObjectID = oInputObject.SortObjectID;
                // For example, picking a field with Length 20 after load sets StartPos to 1 and
                // EndPos to 20, covering the whole field.
                if (m_bIsLoadedEnd)
                {
                    (this.DataContext as EditData).StartPos = 1;
                    (this.DataContext as EditData).EndPos = oInputObject.Length;
                }
            }
        }

        private void LingualUserControl_SourceUpdated(object sender, DataTransferEventArgs e)
        {
            // Re-runs the input check each time a binding on this control pushes a value back to
            // its source.
            SetPopupError();
        }
    }
}
