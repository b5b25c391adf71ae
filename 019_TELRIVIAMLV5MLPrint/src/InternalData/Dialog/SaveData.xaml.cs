/*
 * Provides a WPF dialog that lists saved internal data items in a grid and saves the current data
 * under a name and comment that the user types or takes from a row. The constructor binds the grid
 * to the parameter's InternalDataItems and sets the parameter as DataContext, which MyData reads
 * back. Column widths are restored from App.OptionData.InternalDataLayoutSettings and written back
 * to that same object while the user resizes. Focusing a row copies its name and comment into the
 * text boxes. Sorting reorders the item list itself through Sort and SortExecute. OK validates
 * both boxes, calls Manager.InternalData.SaveData, and closes with DialogResult true only when
 * that call returns OK.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using DevExpress.Data;
using DevExpress.Xpf.Editors;
using DevExpress.XtraEditors.DXErrorProvider;
using DevExpress.Xpf.Editors.Validation;
using DevExpress.Xpf.Grid;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.Common.InternalData.Data;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.MLPrint.InternalData.Data;

namespace TELRIVIA.MLV5.MLPrint.InternalData.Dialog {
	using static TELRIVIA.MLV5.MLPrint.Manager;
	/// <summary>SaveData.xaml の相互作用ロジック</summary>
	public partial class SaveData : ThemedWindowBase {
        #region コマンド

        /// <summary>OKボタン押下コマンド</summary>
        public static RoutedCommand OKCommand = new RoutedCommand();

        #endregion

        #region 定数

        /// <summary>
        /// Holds the resource keys passed to GetString, for the window title and for the field
        /// names used in validation messages.
        /// </summary>
        private class Const {
            #region Resource Key

            public struct ResourceKeys {
                public struct Window {
                    public const string Title = "Window.Title";
                }
                public struct ItemName {
                    public const string DataName = "ItemName.DataName";
                    public const string Comment = "ItemName.Comment";
                }
            }

            #endregion
        }

        #endregion

        #region Constructor

        /// <summary>コンストラクタ</summary>
        /// <param name="oParam"></param>
        public SaveData(SaveDataParam oParam) {
            // Must run first, because grdCtrl, grdView and the text boxes used below are created
            // here.
            InitializeComponent();

            // 画面Title
            this.Title = this.GetString(Const.ResourceKeys.Window.Title);

            this.grdCtrl.ItemsSource = oParam.InternalDataItems;
            // MyData is read from DataContext, so every handler that checks MyData for null
            // depends on this assignment.
            this.DataContext = oParam;

            // カラムの列幅変更イベント追加
            this.AddCollumnWidthChangedEvent();

            // レイアウト設定から反映
            this.UpdateViewFromLayoutSettings();
        }

        #endregion

        #region プロパティ

        /// <summary>MyData</summary>
        private SaveDataParam MyData {
            // Yields null if DataContext is not a SaveDataParam; Loaded, Sort and both validators
            // return early in that case.
            get { return this.DataContext as SaveDataParam; }
        }

        #endregion

        #region カラムの列幅変更イベント追加

        /// <summary>カラムの列幅変更イベント追加</summary>
        private void AddCollumnWidthChangedEvent() {
            // A single descriptor for ActualHeaderWidth on GridColumn is shared by every column.
            // It keeps OnColumnSizeChanged referenced until the handler is removed, which is why
            // the Closed handler below detaches it.
            DependencyPropertyDescriptor property = DependencyPropertyDescriptor.FromProperty(BaseColumn.ActualHeaderWidthProperty, typeof(GridColumn));
            // Only the columns present at construction are hooked, and the Closed handler unhooks
            // the same Columns collection.
            foreach (GridColumn column in this.grdCtrl.Columns) {
                property.AddValueChanged(column, this.OnColumnSizeChanged);
            }
            // 画面クローズ時にイベントを解除
            this.Closed += (sender, e) => {
                foreach (GridColumn column in this.grdCtrl.Columns) {
                    property.RemoveValueChanged(column, this.OnColumnSizeChanged);
                }
            };
        }

        /// <summary>列幅変更時の変更フラグの処理</summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnColumnSizeChanged(object sender, EventArgs e) {
            // 変更対象のColumn取得
            var changeColumn = sender as GridColumn;

            // 変更対象のColumnより表示設定設定用のColumnを取得
            LayoutSettings layoutInfo = App.OptionData.InternalDataLayoutSettings;
            // The layout entry is matched by the column's Name, and the first match wins; display
            // is null when the saved layout has no entry for this column.
            ColumnProperty display = layoutInfo.Columns.FirstOrDefault(optionDataColumn => optionDataColumn.Name == changeColumn.Name);

            // 見つからないと表示項目がnull
            // 幅が0以下（最小化時に伴い0になることあり）では割り愛り出来ないので更新しない
            if (display != null && display.ColumnWidth != changeColumn.ActualWidth && 0d < changeColumn.ActualWidth) {
                // 幅の値が変更されたら、決定されるまでのここでドラッグ時に呼ばれるため連続で実行されている
                display.ColumnWidth = changeColumn.ActualWidth;

                // 値の変更有無を以上
                layoutInfo.DidFieldValuesChange = true;
            }
        }

        #endregion

        #region レイアウト設定から反映

        /// <summary>レイアウト設定から反映</summary>
        private void UpdateViewFromLayoutSettings() {
            // Reads the same LayoutSettings object that OnColumnSizeChanged writes, so widths
            // saved on an earlier resize come back here.
            LayoutSettings layoutInfo = App.OptionData.InternalDataLayoutSettings;

            foreach(var gridColumn in this.grdCtrl.Columns) {
                // Columnから保存しているデータを検索し、見つからない場合はnullが返ってきます
                var ColumnProperties = layoutInfo.Columns.Where(column => column.Name == gridColumn.Name);
                // A column with no saved entry keeps the width from its markup.
                if (ColumnProperties != null && ColumnProperties.Any()) {
                    var width = ColumnProperties.First().ColumnWidth;
                    // Only positive widths are applied: a stored 120 sets Width to 120, while a
                    // stored 0 leaves the column unchanged.
                    if (0 < width) {
                        gridColumn.Width = new GridColumnWidth(width);
                    }
                }
            }
        }

        #endregion

        #region GetSelectedInternalDataItem

        /// <summary>選択されてるInternalDataItemを返す</summary>
        /// <returns></returns>
        private InternalDataItem GetSelectedInternalDataItem() {
            // Returns null when nothing is selected or the selected object is not an
            // InternalDataItem.
            if (!this.grdView.GetSelectedItem(out var item)) {
                return null;
            }
            return item as InternalDataItem;
        }

        #endregion

        #region ソート処理

        #region private EnumInternalDataListSortKey ColumnNameToSortKey(string sName)

        /// <summary>カラム名からソートキーに変換する</summary>
        /// <param name="sName"></param>
        /// <returns></returns>
        private EnumInternalDataListSortKey ColumnNameToSortKey(string sName) {
            // Maps a grid column's Name to a sort key. Any unknown name falls back to DataName, so
            // a column named "colX" sorts by data name.
            switch (sName) {
                case "colIsLastRead": return EnumInternalDataListSortKey.IsLastRead;
                case "colName": return EnumInternalDataListSortKey.DataName;
                case "colCreateTime": return EnumInternalDataListSortKey.CreateTime;
                case "colUpdateTime": return EnumInternalDataListSortKey.UpdateTime;
                case "colComment": return EnumInternalDataListSortKey.Comment;
                default: return EnumInternalDataListSortKey.DataName;
            }
        }

        #endregion

        #region Sort

        /// <summary>独自ソート</summary>
        /// <param name="eOldOrder"></param>
        /// <param name="eOldKey"></param>
        /// <param name="eNewOrder"></param>
        /// <param name="eNewKey"></param>
        /// <returns></returns>
        private EnumResult Sort(EnumSortOrder eOldOrder, EnumInternalDataListSortKey eOldKey,
                                EnumSortOrder eNewOrder, EnumInternalDataListSortKey eNewKey) {
            // Cancel is returned for no data or an empty list, so sorting an empty grid does
            // nothing and shows no message.
            if (null == MyData) {
                return EnumResult.Cancel;
            }
			if (0 >= MyData.InternalDataItems.Count) {
                return EnumResult.Cancel;
			}

            // Ascending is the default; None ends the sort with Cancel before the list is touched.
            bool bIsAscending = true;
            switch (eNewOrder) {
                case EnumSortOrder.None:
                    // 選択されていない
                    return EnumResult.Cancel;
                case EnumSortOrder.Ascending:
                    // 昇順
                    bIsAscending = true;
                    break;
                case EnumSortOrder.Descending:
                    // 降順
                    bIsAscending = false;
                    break;
            }

            // 選択値でソート
            if (!this.SortExecute(bIsAscending, eNewKey, out string sErrorMessage)) {
                // The error text comes from the collection's Sort call. Cancel is returned after
                // the warning, so the caller sees the sort as not done.
                MessageBoxBase.ShowWarnningLevelMessage(sErrorMessage, MessageBoxButton.OK, null, "#AppName#");
                return EnumResult.Cancel;
            }

            // OK is returned only after SortExecute reports success.
            return EnumResult.OK;
        }

        /// <summary>ソートの実行</summary>
        /// <param name="bAscending"></param>
        /// <param name="eNewKey"></param>
        /// <param name="sMessage"></param>
        /// <returns></returns>
        private bool SortExecute(bool bAscending, EnumInternalDataListSortKey eNewKey, out string sMessage) {
            // 戻り用メッセージ
            sMessage = string.Empty;

            // Starts as true, so a key matching none of the branches returns success with an empty
            // message and leaves the list as it was.
            bool bResult = true;
            // Each branch builds a LINQ ordering and materializes it with ToList before
            // InternalDataItems.Sort receives it. The order is therefore fixed before the
            // collection rearranges itself. OrderBy is stable, so items with equal keys keep their
            // current relative order.
            if (EnumInternalDataListSortKey.IsLastRead == eNewKey) {
                // On the boolean IsLastRead, false orders before true, so ascending puts items
                // with IsLastRead false first.
                if (bAscending) {
                    // 未印刷 → 印刷済
                    var orderItems = MyData.InternalDataItems.OrderBy(oItem => oItem.IsLastRead);
                    bResult = MyData.InternalDataItems.Sort(orderItems.ToList(), out sMessage);

                } else {
                    // 印刷済 → 未印刷
                    var orderItems = MyData.InternalDataItems.OrderByDescending(oItem => oItem.IsLastRead);
                    bResult = MyData.InternalDataItems.Sort(orderItems.ToList(), out sMessage);

                }
            } else if (EnumInternalDataListSortKey.DataName == eNewKey) {
                // Name ordering uses the default comparer for the property's type, in ascending or
                // descending direction.
                if (bAscending) {
                    // 昇順
                    var orderItems = MyData.InternalDataItems.OrderBy(oItem => oItem.DataName);
                    bResult = MyData.InternalDataItems.Sort(orderItems.ToList(), out sMessage);

                } else {
                    // 降順
                    var orderItems = MyData.InternalDataItems.OrderByDescending(oItem => oItem.DataName);
                    bResult = MyData.InternalDataItems.Sort(orderItems.ToList(), out sMessage);

                }
            } else if (EnumInternalDataListSortKey.CreateTime == eNewKey) {
                // Creation time ordering follows the same pattern as the other keys.
                if (bAscending) {
                    // 昇順
                    var orderItems = MyData.InternalDataItems.OrderBy(oItem => oItem.CreateTime);
                    bResult = MyData.InternalDataItems.Sort(orderItems.ToList(), out sMessage);

                } else {
                    // 降順
                    var orderItems = MyData.InternalDataItems.OrderByDescending(oItem => oItem.CreateTime);
                    bResult = MyData.InternalDataItems.Sort(orderItems.ToList(), out sMessage);

                }
            } else if (EnumInternalDataListSortKey.UpdateTime == eNewKey) {
                // Update time ordering follows the same pattern as the other keys.
                if (bAscending) {
                    // 昇順
                    var orderItems = MyData.InternalDataItems.OrderBy(oItem => oItem.UpdateTime);
                    bResult = MyData.InternalDataItems.Sort(orderItems.ToList(), out sMessage);

                } else {
                    // 降順
                    var orderItems = MyData.InternalDataItems.OrderByDescending(oItem => oItem.UpdateTime);
                    bResult = MyData.InternalDataItems.Sort(orderItems.ToList(), out sMessage);

                }
            } else if (EnumInternalDataListSortKey.Comment == eNewKey) {
                // Comment ordering uses the default comparer, as the name ordering does.
                if (bAscending) {
                    // 昇順
                    var orderItems = MyData.InternalDataItems.OrderBy(oItem => oItem.Comment);
                    bResult = MyData.InternalDataItems.Sort(orderItems.ToList(), out sMessage);

                } else {
                    // 降順
                    var orderItems = MyData.InternalDataItems.OrderByDescending(oItem => oItem.Comment);
                    bResult = MyData.InternalDataItems.Sort(orderItems.ToList(), out sMessage);
                }
            }

            // Holds the Sort result of the branch that ran; sMessage is filled by that same call.
            return bResult;
        }

        #endregion

        #endregion

        #region イベントハンドラ

        /// <summary>Loaded</summary>
        private void ThemedWindowBase_Loaded(object sender, RoutedEventArgs e) {
            // Without parameter data there is no list to focus or copy from.
            if (null == this.MyData) {
                return;
            }

            // Focuses the row that GetItem returns for DefaultDataName, so the dialog can open on
            // that entry.
            this.grdView.SetGridFocus(this.MyData.InternalDataItems.GetItem(this.MyData.DefaultDataName));

            // カレント行より内部データ名、コメントを取得し設定する
            InternalDataItem oItem = GetSelectedInternalDataItem();
            // Copies the focused row into the boxes here because FocusedRowHandleChanged ignores
            // events raised before IsLoaded is true.
            if (null != oItem) {
                this.txtName.EditValue = oItem.DataName;
                // UpdateSource pushes the edit value to its binding right away instead of waiting
                // for the editor's normal update.
                this.txtName.UpdateSource();
                this.txtComment.EditValue = oItem.Comment;
                this.txtComment.UpdateSource();
            }

            // Keyboard focus ends on the grid, with the name and comment already filled from the
            // current row.
            this.grdCtrl.Focus();
        }

        /// <summary>PreviewKeyDown</summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void grdCtrl_PreviewKeyDown(object sender, KeyEventArgs e) {
            // txtName and btnCancel are passed as the neighbouring controls for
            // LibUI.MoveFocusTab, and its result decides whether WPF stops processing the key.
            e.Handled = LibUI.MoveFocusTab(e, new UIElement[] { this.txtName }, new UIElement[] { this.btnCancel });
        }

        /// <summary>RequestSort</summary>
        /// <param name="eOldSortOrder"></param>
        /// <param name="oOldSortedColumn"></param>
        /// <param name="eNewSortOrder"></param>
        /// <param name="oNewSortedColumn"></param>
        private void grdView_RequestSort(EnumSortOrder eOldSortOrder, MlGridColumn oOldSortedColumn, EnumSortOrder eNewSortOrder, MlGridColumn oNewSortedColumn) {
            // Both keys default to DataName, so an unsorted state or a missing column still yields
            // a valid key.
            EnumInternalDataListSortKey eOldSortKey = EnumInternalDataListSortKey.DataName;  // 変更前：ソートキー
            EnumInternalDataListSortKey eNewSortKey = EnumInternalDataListSortKey.DataName;  // 変更後：ソートキー
            if (EnumSortOrder.None != eOldSortOrder && null != oOldSortedColumn) {
                eOldSortKey = ColumnNameToSortKey(oOldSortedColumn.Name);
            }
            if (EnumSortOrder.None != eNewSortOrder && null != oNewSortedColumn) {
                eNewSortKey = ColumnNameToSortKey(oNewSortedColumn.Name);
            }

            // 独自ソート
            Sort(eOldSortOrder, eOldSortKey, eNewSortOrder, eNewSortKey);
        }

        /// <summary>MouseDoubleClick</summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void grdView_MouseDoubleClick(object sender, MouseButtonEventArgs e) {
            // 左ボタンのみ
            if (MouseButton.Left != e.ChangedButton) {
                return;
            }

            // 選択行以外は何もしない
            int rowHandle = this.grdView.GetRowHandleByMouseEventArgs(e);
            // Ignores double clicks on anything that is not a data row, such as headers or empty
            // space.
            if (!MlGridView.IsDataRowHandle(rowHandle)) {
                return;
            }

            // Routes OKCommand from the grid view, so a double click follows the same validation
            // and save path as the command binding.
            OKCommand.Execute(sender, this.grdView);
        }

        /// <summary>FocusedRowHandleChanged</summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void grdView_FocusedRowHandleChanged(object sender, FocusedRowHandleChangedEventArgs e) {
            // Skips focus changes raised while the window is still being built.
            if (!this.IsLoaded) {
                return;
            }

            // 選択行を保持
            if (!this.grdView.GetFocusedItem(out int rowHandle, out object item)) {
                return;
            }
            if (!MlGridView.IsDataRowHandle(rowHandle)) {
                return;
            }

            var oItem = item as InternalDataItem;
            // The same copy as in Loaded: the row's name and comment become the current input and
            // are pushed to their bindings at once.
            if (null != oItem) {
                // 内部データ名
                this.txtName.EditValue = oItem.DataName;
                this.txtName.UpdateSource();

                // コメント
                this.txtComment.EditValue = oItem.Comment;
                this.txtComment.UpdateSource();
            }
        }

        #region 入力値検証

        /// <summary>内部データ名 検証</summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtName_Validate(object sender, ValidationEventArgs e) {
            // Without parameter data no rule is applied and e.IsValid keeps its incoming value.
            if (null == this.MyData) {
                return;
            }

            // 検証
            EnumValidateResult eResult = LibUI.ValidateString(e.Value, true, 1, this.txtName.MaxLength, EnumValidateType.FileName, this.GetString(Const.ResourceKeys.ItemName.DataName), out string sMessage);
            if (EnumValidateResult.OK == eResult) {
                e.IsValid = true;
                return;
            }

            e.IsValid = false;
            // A failure is reported as a warning-level error on the editor.
            e.SetError(sMessage, ErrorType.Warning);
        }

        /// <summary>コメント 検証</summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtComment_Validate(object sender, ValidationEventArgs e) {
            // Without parameter data no rule is applied and e.IsValid keeps its incoming value.
            if (null == this.MyData) {
                return;
            }

            // 検証
            EnumValidateResult eResult = LibUI.ValidateString(e.Value, true, 0, this.txtComment.MaxLength, EnumValidateType.None, this.GetString(Const.ResourceKeys.ItemName.Comment), out string sMessage);
            if (EnumValidateResult.OK == eResult || EnumValidateResult.Empty == eResult) {
                e.IsValid = true;
                return;
            }

            e.IsValid = false;
            // The comment failure is shown as a warning-level error, as for the name.
            e.SetError(sMessage, ErrorType.Warning);
        }

        #endregion

        #region OKCommand

        /// <summary>OKCommandExecuted</summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
		private void OKCommandExecuted(object sender, System.Windows.Input.ExecutedRoutedEventArgs e) {
            // The name box is checked before the comment box, and the handler stops at the first
            // one whose ShowMessageBox returns true.
            if (this.txtName.ShowMessageBox()) {
                return;
            }
            if (this.txtComment.ShowMessageBox()) {
                return;
            }

            // The dialog stays open if saving does not return OK, so the user can change the
            // inputs and try again.
            if (TELRIVIA.MLV5.MLPrint.Manager.InternalData.SaveData(this.DataContext as SaveDataParam) != EnumResult.OK) {
                return;
            }

            // Reached only after a successful save, so the caller can treat DialogResult true as
            // saved.
            this.DialogResult = true;
            this.Close();
        }

        /// <summary>OKCommandCanExecute</summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
		private void OKCommandCanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e) {
            // Starts as false so that any path not reaching the final check keeps OK disabled.
            e.CanExecute = false;

            // Validation runs on every CanExecute query, so the error state is refreshed each time
            // WPF requeries the command.
            this.txtName.DoValidate();
            this.txtComment.DoValidate();
            // Requiring IsLoaded keeps OK disabled until the dialog is ready, even if both boxes
            // already pass validation.
            if (this.IsLoaded && !this.txtName.HasValidationError && !this.txtComment.HasValidationError) {
                e.CanExecute = true;
            }
        }

        #endregion

        #region btnHelp

        /// <summary>ボタン押下処理（ヘルプ）</summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnHelp_Click(object sender, RoutedEventArgs e) {
            try {
                // Any exception from opening help is passed to HandleException and does not leave
                // the handler.
                App.ShowHelp(this.HelpId);

            } catch (Exception ex) {
                this.HandleException(ex, true);
            }
        }

        #endregion

        #endregion
    }
}
