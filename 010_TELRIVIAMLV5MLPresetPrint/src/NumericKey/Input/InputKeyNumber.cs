/*
 * Feeds digit presses from the numeric keypad into the control that last had focus as text input.
 * The digit becomes a TextComposition, and both the table-view path and the main editing path post
 * the actual send through the dispatcher so the editor opened by ShowEditor exists when the text
 * arrives. Normally TextInput is raised, but the date input control and masked popup editors in a
 * table view get PreviewTextInput. Accepted targets are the grid and popup controls checked for
 * the current data view, plus the date control. Exceptions are reported through the numeric-key
 * manager and return false.
 */
using TELRIVIA.MLV5.Common.NumericKey.UI.View;
using TELRIVIA.MLV5.Controls;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

namespace TELRIVIA.MLV5.MLPresetPrint.NumericKey.Input
{
    /// <summary>
    /// テンキー入力アクションの制御クラス（数値入力）
    /// </summary>
    public class InputKeyNumber : INumericKeyInputAction<int>
    {
        #region Public Methods
        /// <summary>
        /// 数値入力によるアクセラリーイベント
        /// </summary>
        /// <param name="oNumericKeyInputData">テンキー入力に用いるデータ</param>
        /// <returns>処理の実行結果（True：実行成功、False：実行失敗</returns>
        public Boolean ProcessInput(int oNumericKeyInputData)
        {
            try
            {
                FrameworkElement FocusedElement = MLPresetPrint.Manager.App.LastFocusedElement;
                KeyboardDevice inputDevice = System.Windows.Input.InputManager.Current.PrimaryKeyboardDevice;
                // The digit is turned into text, so pressing 7 composes "7" addressed to the
                // focused element.
                TextComposition textComposition = new TextComposition(System.Windows.Input.InputManager.Current, FocusedElement, oNumericKeyInputData.ToString());
                RoutedEvent routedEvent = UIElement.TextInputEvent;
                // This decides whether the main send below runs; an element outside the accepted
                // set still goes through the table-view handling.
                Boolean blEditingForNumericKey = VerifyTargetIfProcessableByNumericKey(FocusedElement);
                // カレンダーからのフォーカスの場合
                if (FocusedElement == MLPresetPrint.Manager.Date.DateView.BaseDateInputControl || FocusedElement == MLPresetPrint.Manager.Date.DateView.BaseDateInputControl.EditCore)
                {
                    routedEvent = UIElement.PreviewTextInputEvent;
                    blEditingForNumericKey = true;
                }

                // This call runs for every target, but it returns at once unless the target is an
                // MlTableView.
                SendInputToTableView(FocusedElement, inputDevice, textComposition);

                if (blEditingForNumericKey)
                {
                    // For a grid control the cell editor is opened before the input is posted;
                    // other targets get the same posted send without ShowEditor.
                    if (FocusedElement is DevExpress.Xpf.Grid.GridControl)
                    {
                        (FocusedElement as DevExpress.Xpf.Grid.GridControl).View.ShowEditor();
                        // Background priority runs the send after pending higher-priority work, by
                        // which time the editor opened above can take the text.
                        System.Windows.Threading.Dispatcher.CurrentDispatcher.BeginInvoke(
                            new Action(() =>
                            {
                                MLPresetPrint.Manager.NumericKey.ExecuteInput(inputDevice, textComposition, routedEvent);
                            }), System.Windows.Threading.DispatcherPriority.Background);
                    }
                    else
                    {
                        System.Windows.Threading.Dispatcher.CurrentDispatcher.BeginInvoke(
                            new Action(() =>
                            {
                                MLPresetPrint.Manager.NumericKey.ExecuteInput(inputDevice, textComposition, routedEvent);
                            }), System.Windows.Threading.DispatcherPriority.Background);
                    }
                }
            }
            catch (Exception oEx)
            {
                MLPresetPrint.Manager.NumericKey.HandleException(oEx, false);
                return false;
            }

            // True means the input was dispatched, not that a control accepted it, because the
            // sends run later on the dispatcher.
            return true;
        }
        #endregion Public Methods

        #region Private Methods
        /// <summary>
        /// TableViewに入力を送る
        /// </summary>
        /// <param name="target">入力対象</param>
        /// <param name="inputDevice">キーボードデバイス</param>
        /// <param name="textComposition">入力テキスト</param>
        /// <param name="isPreviewTextInputEvent">PreviewTextInputイベントで送るか</param>
        private void SendInputToTableView(FrameworkElement target, KeyboardDevice inputDevice, TextComposition textComposition, Boolean isPreviewTextInputEvent = true)
        {
            if (target == null)
            {
                return;
            }
            if (!(target is MlTableView))
            {
                return;
            }
            // The default true argument selects PreviewTextInput; passing false sends TextInput
            // instead.
            RoutedEvent routedEvent = UIElement.PreviewTextInputEvent;
            if (!isPreviewTextInputEvent)
            {
                routedEvent = UIElement.TextInputEvent;
            }
            var view = target as MlTableView;
            // The outer post runs at the default Normal priority and opens the editor. The inner
            // post, at Background priority, sends the text only if the active editor is a
            // MaskedCustomPopupBase, so other editor types get nothing from this path.
            System.Windows.Threading.Dispatcher.CurrentDispatcher.BeginInvoke(
                new Action(() =>
                {
                    view.ShowEditor();
                    var editor = view.ActiveEditor;
                    if (editor != null && editor is MaskedCustomPopupBase)
                    {
                        System.Windows.Threading.Dispatcher.CurrentDispatcher.BeginInvoke(
                            new Action(() =>
                            {
                                MLPresetPrint.Manager.NumericKey.ExecuteInput(inputDevice, textComposition, routedEvent);
                            }), System.Windows.Threading.DispatcherPriority.Background);
                    }
                })
                );
        }
        /// <summary>
        /// 入力対象がテンキーのキー入力処理可能なコントロールか確認する。
        /// </summary>
        /// <param name="target">入力対象</param>
        /// <returns>判定結果</returns>
        private Boolean VerifyTargetIfProcessableByNumericKey(FrameworkElement target)
        {
            if (target == null)
            {
                return false;
            }
            // A null target is rejected first. The list view then accepts its grid control and
            // view, the page view also accepts the call-key and search-key popups, and other view
            // types accept nothing.
            switch (MLPresetPrint.Manager.Preset.PresetDataViewModel.DataViewType)
            {
                //リスト表示の場合
                case Common.Preset.EnumDataView.ListView:
                    // 印刷データ一覧
                    if (target == MLPresetPrint.Manager.Preset.DataListView.grdCtrl)
                        return true;
                    if (target == MLPresetPrint.Manager.Preset.DataListView.grdView)
                        return true;
                    break;
                // ページ内容
                case Common.Preset.EnumDataView.PageView:
                    // 検索
                    if (target == MLPresetPrint.Manager.Preset.DataPageView.popCallKey)
                        return true;
                    // 検索キー
                    if (target == MLPresetPrint.Manager.Preset.DataPageView.popSearchKey)
                        return true;
                    // 印刷データ一覧
                    if (target == MLPresetPrint.Manager.Preset.DataPageView.grdCtrl)
                        return true;
                    if (target == MLPresetPrint.Manager.Preset.DataPageView.grdView)
                        return true;
                    break;
            }
            return false;
        }
        #endregion Private Methods
    }
}
