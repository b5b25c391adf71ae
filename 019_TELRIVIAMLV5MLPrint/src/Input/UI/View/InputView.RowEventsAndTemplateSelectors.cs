/*
 * Part of the input window that reacts to the row grid and the zoom controls. Focus changes in the
 * row grid move the current row handle into the previous slot, pick the row the realtime preview
 * should follow, and refresh the edit and line command states. In realtime print-layout mode they
 * also queue a preview redraw when the focused row has data. Double-clicking the header/row
 * splitter fits the header area to its lowest header object. The zoom button, zoom editor and
 * Ctrl+wheel change the zoom, and six template selectors each return one named cell template from
 * resources.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Resources;
using System.Windows.Threading;

using DevExpress.Data;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Settings;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Grid.LookUp;

using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.Preview;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.MLPrint.App;

namespace TELRIVIA.MLV5.MLPrint.Input.UI.View
{
    using Manager = TELRIVIA.MLV5.MLPrint.Manager;
    using InputData = TELRIVIA.MLV5.Common.Input.Data.InputData;
    #region 【InputView_Designer】
    public partial class InputView : WorkWindowView
    {
        #region Const
        /// <summary>
        /// Resource keys, the filter field and column name patterns, and zoom bounds; the "{0}"
        /// slot takes one value, so 3 gives "fldFilter3".
        /// </summary>
        private class Const
        {
            public struct ResourceKeys
            {
                public struct Filter
                {
                    public const string NullText = "Filter.NullText";
                }
                public struct MessageBoxText
                {
                    public const string W_SearchNotFound = "MessageBoxText.W_SearchNotFound";
                }
            }

            public struct Filter
            {
                public const string FieldName = "fldFilter{0}";
                public const string ColumnName = "colFilter{0}";
            }

            public struct Zoom
            {
                public const int Min = 10;
                public const int Max = 200;
            }
        }
        #endregion

        #region 【フォーカス行が変更された時】
        /// <summary>
        /// Both early returns skip all state and command updates, so the handle fields keep their
        /// old values while an edit refresh is running.
        /// </summary>
        private void grdViewRow_FocusedRowHandleChanged(object sender, FocusedRowHandleChangedEventArgs e)
        {
            if (this.IsRefreshingInsideEditFieldValue)
                return; //DataSourceChanged側で、ビューモデル側へ責任が引き継がれるため何もしません

            if (this.ViewModel == null)
                return;

            // The history shifts only when the handle really changes, so a repeated event for the
            // same row keeps the previous handle. CurrentFocusedObjectRowIndex receives the
            // previous handle, not a list index.
            if (CurrentKeyBoardFocusedRowHandle != this.grdViewRow.FocusedRowHandle)
            {
                PreviousKeyBoardFocusedRowHandle = CurrentKeyBoardFocusedRowHandle;

                CurrentKeyBoardFocusedRowHandle = this.grdViewRow.FocusedRowHandle;

                CurrentFocusedObjectRowIndex = PreviousKeyBoardFocusedRowHandle;
            }

            // int.MinValue counts as no focused row; in that case the preview row keeps its last
            // value.
            if (CurrentKeyBoardFocusedRowHandle != int.MinValue)
            {
                this.RealtimePreviewKeyBoardFocusedRowHandle = CurrentKeyBoardFocusedRowHandle;
            }

            // This runs after the focused-row assignment, so a forced row handle, when flagged and
            // set, wins over the focused one.
            if (IsRealtimePreviewForceChangeRow && RealtimePreviewForceChangeRowHandle != int.MinValue)
            {
                this.RealtimePreviewKeyBoardFocusedRowHandle = RealtimePreviewForceChangeRowHandle;
            }

            // The edit, delete, insert and paste line commands depend on the focused row, so their
            // states are refreshed on every focus event.
            ViewModel.AllCommandCanExecute();
            Manager.Window.RefreshCanExecute(TELRIVIA.MLV5.Common.Windows.EnumKeyOperation.Edit);
            Manager.Window.RefreshCanExecute(TELRIVIA.MLV5.Common.Windows.EnumKeyOperation.DeleteLine);
            Manager.Window.RefreshCanExecute(TELRIVIA.MLV5.Common.Windows.EnumKeyOperation.InsertLine);
            Manager.Window.RefreshCanExecute(TELRIVIA.MLV5.Common.Windows.EnumKeyOperation.PasteLine);

            #region リアルタイムプレビュー時、必要であれば、オブジェクトの状態をリアルタイムプレビューに転送します。
            /*プレビュータイプがリアルタイムプレビューの場合*/
            if (Manager.App.OptionData.PrintSettings.PreviewType == EnumPreviewType.RealTime &&
                Manager.Preview.IsRunRealTimeOpenPage == false &&
                Manager.App.OperationMode == EnumOperationMode.PrintLayout &&
                CurrentKeyBoardFocusedRowHandle != int.MinValue
                )
            {
                // Row handle 0 always counts as having data. Any other row counts only if at least
                // one value is non-empty, and a null row item leaves the flag true, so no preview
                // runs. Example: values "", null, "A" stop the loop at "A" and the preview is
                // queued.
                bool IsFirstLineDataNotFound = true;
                /*次に読み取る行データの有無を確認します*/
                if (CurrentKeyBoardFocusedRowHandle != 0)
                {
                    {
                        // The handle is mapped to a list index before RowValues is indexed.
                        InputData.RowValueItem oRowValue =
                            this.ViewModel.CurrentPageInfo.RowValues[this.grdCtrlRow.GetListIndexByRowHandle(CurrentKeyBoardFocusedRowHandle)];

                        if (oRowValue != null)
                        {
                            foreach (string sValue in oRowValue.Values)
                            {
                                if (string.IsNullOrEmpty(sValue) == false)
                                {
                                    IsFirstLineDataNotFound = false;
                                    break;
                                }
                            }
                        }
                    }
                }
                else
                {
                    IsFirstLineDataNotFound = false;
                }

                if (IsFirstLineDataNotFound == false && IsSkipRealtimePreview == false)
                {
                    // BeginInvoke at Render priority queues the preview, so it runs after this
                    // handler returns rather than inside it.
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(
                        System.Windows.Threading.DispatcherPriority.Render,
                        new Action(() =>
                        {
                            Manager.Preview.ShowRealtimePreviewLayout();
                        }));
                }
            }
            #endregion
        }
        #endregion

        #region 【選択行が変更された時】
        /// <summary>
        /// Selection changes mark the selection as made by the user and refresh the same command
        /// states, but never touch the preview.
        /// </summary>
        private void grdViewRow_SelectionChanged(object sender, GridSelectionChangedEventArgs e)
        {
            if (this.IsRefreshingInsideEditFieldValue)
                return; //DataSourceChanged側で、ビューモデル側へ責任が引き継がれるため何もしません            

            if (this.ViewModel == null)
                return;

            this.IsSelectedLinesByUser = true;

            ViewModel.AllCommandCanExecute();
            Manager.Window.RefreshCanExecute(TELRIVIA.MLV5.Common.Windows.EnumKeyOperation.Edit);
            Manager.Window.RefreshCanExecute(TELRIVIA.MLV5.Common.Windows.EnumKeyOperation.DeleteLine);
            Manager.Window.RefreshCanExecute(TELRIVIA.MLV5.Common.Windows.EnumKeyOperation.InsertLine);
            Manager.Window.RefreshCanExecute(TELRIVIA.MLV5.Common.Windows.EnumKeyOperation.PasteLine);
        }
        #endregion

        #region 【全般】
        private void BarItemSearchEdit_GotFocus(object sender, RoutedEventArgs e)
        {
            // The "as" cast stores null when the sender is not a ButtonEdit.
            Manager.App.LastFocusedElement = (sender as DevExpress.Xpf.Editors.ButtonEdit);
        }

        /// <summary>
        /// Only a left-button double click resizes. Any missing object list, display settings or
        /// header object leaves the layout unchanged.
        /// </summary>
        private void splHeaderRow_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton != MouseButton.Left)
                return;

            ArrayOfInputObject oInputObjects = Manager.Input.GetInputObjects();
            if (oInputObjects == null)
                return;

            DisplaySettings oSettings = Manager.Input.GetDisplaySettings();
            if (oSettings == null)
                return;

            // The ratio is fixed at 1, so object coordinates are used as they are.
            double dZoomRatio = 1;

            // The lowest header object is the non-row object with the largest RotatedTop +
            // RotatedHeight.
            InputObject oHeaderAreaBottomMost = oInputObjects.Where(oItem => oItem.IsRow == false)
                .OrderByDescending(oItem => { return oItem.RotatedTop + oItem.RotatedHeight; })
                .FirstOrDefault();

            if (oHeaderAreaBottomMost == null)
                return;

            // Width and height get 30 units of padding, so the header edge sits 30 below the
            // object's bottom.
            Rect oHeaderAreaEdgeLine = new Rect(
                oHeaderAreaBottomMost.RotatedLeft * dZoomRatio,
                oHeaderAreaBottomMost.RotatedTop * dZoomRatio,
                oHeaderAreaBottomMost.RotatedWidth * dZoomRatio + 30,
                oHeaderAreaBottomMost.RotatedHeight * dZoomRatio + 30);

            // The header may take at most the window height minus the splitter, the status row and
            // a 100-unit margin; zero or less aborts.
            double dHeaderAreaHeightBySplitterSetting = this.GridInputWindow.ActualHeight - this.SplitterRowDefinition.ActualHeight - this.StatusRowDefinition.ActualHeight - 100;

            if (dHeaderAreaHeightBySplitterSetting <= 0)
                return;

            double dNewHeaderAreaHeight;
            // Example: window 800, splitter 5, status 25 gives 670 available. An object at top 400
            // with height 50 has its edge at 480, so the header gets 480 and the row area gets 800
            // - 5 - 25 - 480 = 290.
            if (dHeaderAreaHeightBySplitterSetting < oHeaderAreaEdgeLine.Bottom)
                dNewHeaderAreaHeight = dHeaderAreaHeightBySplitterSetting;
            else
                dNewHeaderAreaHeight = oHeaderAreaEdgeLine.Bottom;

            double dNewRowAreaHeight = this.GridInputWindow.ActualHeight - this.SplitterRowDefinition.ActualHeight - this.StatusRowDefinition.ActualHeight - dNewHeaderAreaHeight;

            // Both heights are star weights, and their sum equals the space left after the
            // splitter and status rows, so the split keeps these pixel sizes.
            this.HeaderAreaRowDefinition.Height = new GridLength(dNewHeaderAreaHeight, GridUnitType.Star);
            this.RowAreaRowDefinition.Height = new GridLength(dNewRowAreaHeight, GridUnitType.Star);

            // The canvas scrolls to the bottom so the lowest header content stays in view.
            this.svrCanvas.ScrollToBottom();
        }
        #endregion

        #region 【表示倍率変更イベント】
        #region 標準
        private void dxbbtnZoomStandard_ItemClick(object sender, ItemClickEventArgs e)
        {
            // The field and the editor are both set to 100 so they stay in step.
            this.m_nZoom = 100;
            this.dxbedtZoomRatio.EditValue = 100;
        }
        #endregion

        #region ％値を入力確定時
        private void dxbedtZoomRatio_EditValueChanged(object sender, RoutedEventArgs e)
        {
            // The handler does nothing until the window is initialized, and a null editor value is
            // ignored.
            if (this.IsInitialized == false)
                return;
            if (this.dxbedtZoomRatio.EditValue == null)
                return;

            // Unparsable text becomes -1 and is rejected, as are zero and negatives. "150" applies
            // 150% and redraws zoom and scroll bars; "abc" leaves the zoom unchanged.
            int nTmpZoom = LibString.ToInt(this.dxbedtZoomRatio.EditValue.ToString(), -1);
            if (0 < nTmpZoom)
            {
                this.m_nZoom = nTmpZoom;
                this.ShowZoom();
                this.ShowScrollBar();
            }
        }
        #endregion
        #endregion

        #region 【マウスホイールによる拡大率調整】
        /// <summary>
        /// With Ctrl held, a positive delta zooms in and zero or negative zooms out. Marking the
        /// event handled stops the scroll viewer from also scrolling. Without Ctrl the wheel
        /// scrolls normally.
        /// </summary>
        private void scvCanvas_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (LibUI.HasModifierKeys(ModifierKeys.Control))
            {
                if (0 < e.Delta)
                {
                    this.ZoomUp();
                }
                else
                {
                    this.ZoomDown();
                }
                e.Handled = true;
            }
        }
        #endregion
    }
    #endregion


    #region RowNumberCellTemplateSelector
    /// <summary>
    /// Returns the "NumberTextEdit" template only for EditGridCellData with a column in a
    /// FrameworkElement container. TryFindResource searches upward from the container, and a
    /// missing or non-DataTemplate resource yields null.
    /// </summary>
    public class RowNumberCellTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            EditGridCellData oCellData = item as EditGridCellData;
            FrameworkElement oElement = container as FrameworkElement;
            if (oCellData != null && oElement != null)
            {
                if (oCellData.Column != null)
                {
                    return oElement.TryFindResource("NumberTextEdit") as DataTemplate;
                }
            }
            return null;
        }
    }
    #endregion

    #region RowSimpleEditCellTemplateSelector
    /// <summary>
    /// Same rule as the number selector, returning the "SimpleTextEdit" template.
    /// </summary>
    public class RowSimpleEditCellTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            EditGridCellData oCellData = item as EditGridCellData;
            FrameworkElement oElement = container as FrameworkElement;
            if (oCellData != null && oElement != null)
            {
                if (oCellData.Column != null)
                {
                    return oElement.TryFindResource("SimpleTextEdit") as DataTemplate;
                }
            }
            return null;
        }
    }
    #endregion

    #region RowMaskedEditCellTemplateSelector
    /// <summary>
    /// Same rule, returning the "MaskedTextEdit" template.
    /// </summary>
    public class RowMaskedEditCellTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            EditGridCellData oCellData = item as EditGridCellData;
            FrameworkElement oElement = container as FrameworkElement;
            if (oCellData != null && oElement != null)
            {
                if (oCellData.Column != null)
                {
                    return oElement.TryFindResource("MaskedTextEdit") as DataTemplate;
                }
            }
            return null;
        }
    }
    #endregion

    #region RowGraphicListCellTemplateSelector
    /// <summary>
    /// Same rule, returning the "GraphicListEdit" template.
    /// </summary>
    public class RowGraphicListCellTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            EditGridCellData oCellData = item as EditGridCellData;
            FrameworkElement oElement = container as FrameworkElement;
            if (oCellData != null && oElement != null)
            {
                if (oCellData.Column != null)
                {
                    return oElement.TryFindResource("GraphicListEdit") as DataTemplate;
                }
            }
            return null;
        }
    }
    #endregion

    #region RowTableListCellTemplateSelector
    /// <summary>
    /// Same rule, returning the "TableListEdit" template.
    /// </summary>
    public class RowTableListCellTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            EditGridCellData oCellData = item as EditGridCellData;
            FrameworkElement oElement = container as FrameworkElement;
            if (oCellData != null && oElement != null)
            {
                if (oCellData.Column != null)
                {
                    return oElement.TryFindResource("TableListEdit") as DataTemplate;
                }
            }
            return null;
        }
    }
    #endregion

    #region RowCalendarCellTemplateSelector
    /// <summary>
    /// Same rule, returning the "CalendarEdit" template; any other item or container gives null.
    /// </summary>
    public class RowCalendarCellTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            EditGridCellData oCellData = item as EditGridCellData;
            FrameworkElement oElement = container as FrameworkElement;
            if (oCellData != null && oElement != null)
            {
                if (oCellData.Column != null)
                {
                    return oElement.TryFindResource("CalendarEdit") as DataTemplate;
                }
            }
            return null;
        }
    }
    #endregion
}
