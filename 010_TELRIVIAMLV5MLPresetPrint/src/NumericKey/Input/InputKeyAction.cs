/*
 * Turns the on-screen numeric keypad's function keys into actions on the control that last had
 * focus. Print is handled first and needs no focus check. Enter, Backspace and Clear run only when
 * the focused element is one of the preset views' grid or popup controls accepted for the current
 * data view type. For a grid control the cell editor is opened first, and the key or clear is
 * posted at background priority so it reaches the editor. Any failure, including an unknown key
 * name, is reported through the numeric-key manager and returns false.
 */
using TELRIVIA.MLV5.Common.NumericKey.UI.View;
using TELRIVIA.MLV5.Controls;
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace TELRIVIA.MLV5.MLPresetPrint.NumericKey.Input
{
    /// <summary>
    /// テンキー入力アクションの制御クラス（キー入力）
    /// </summary>
    public class InputKeyAction : INumericKeyInputAction<string>
    {
        #region Public Methods
        /// <summary>
        /// テンキーの機能キー（Print / Enter / Clear / Backspace）の処理
        /// </summary>
        /// <param name="oNumericKeyInputData">キー名</param>
        /// <returns>処理の実行結果（True：実行成功、False：実行失敗）</returns>
        public Boolean ProcessInput(string oNumericKeyInputData)
        {
            try
            {
                // Print は入力対象によらず、呼出データの印刷を行う
                if (oNumericKeyInputData == "Print")
                {
                    // Print returns true even when the command cannot execute, so the keypad
                    // treats it as handled either way.
                    var oPrintCallCommand = MLPresetPrint.Manager.Window.MainViewModel.HomeCommand.PrintCallCommand;
                    if (oPrintCallCommand.CanExecute(null))
                    {
                        oPrintCallCommand.Execute(null);
                    }
                    return true;
                }

                // The target is the last focused element recorded by the app manager, not the
                // keyboard's current focus.
                FrameworkElement FocusedElement = MLPresetPrint.Manager.App.LastFocusedElement;
                // A null target, or one outside the accepted controls, returns false without
                // sending anything.
                if (!VerifyTargetIfProcessableByNumericKey(FocusedElement))
                {
                    return false;
                }

                // This is non-null only when the focused element is the GridControl itself; when
                // the grid's view is the target, the cast gives null and the non-grid branches
                // run.
                var oGrid = FocusedElement as DevExpress.Xpf.Grid.GridControl;
                switch (oNumericKeyInputData)
                {
                    case "Enter":
                        // Enter is sent as a Return key through the preview key-down event.
                        MLPresetPrint.Manager.NumericKey.ExecuteInput(Keyboard.PrimaryDevice, Keyboard.PrimaryDevice.ActiveSource, Key.Return, Keyboard.PreviewKeyDownEvent);
                        break;
                    case "Backspace":
                        if (oGrid != null)
                        {
                            // 一覧はセルのエディタを開いてから送る
                            oGrid.View.ShowEditor();
                            // Background priority lets the editor opened by ShowEditor become
                            // active before the Back key is raised on it. This path uses
                            // KeyDownEvent, while the non-grid path uses PreviewKeyDownEvent.
                            Dispatcher.CurrentDispatcher.BeginInvoke(new Action(() =>
                            {
                                MLPresetPrint.Manager.NumericKey.ExecuteInput(Keyboard.PrimaryDevice, Keyboard.PrimaryDevice.ActiveSource, Key.Back, Keyboard.KeyDownEvent);
                            }), DispatcherPriority.Background);
                        }
                        else
                        {
                            MLPresetPrint.Manager.NumericKey.ExecuteInput(Keyboard.PrimaryDevice, Keyboard.PrimaryDevice.ActiveSource, Key.Back, Keyboard.PreviewKeyDownEvent);
                        }
                        break;
                    // Clear empties the text instead of sending a key; outside a grid, only a
                    // focused TextEdit is cleared and other controls are left as they are.
                    case "Clear":
                        if (oGrid != null)
                        {
                            oGrid.View.ShowEditor();
                            // The active editor is looked up only inside the posted action, after
                            // it has been shown; if it is not a TextEdit, nothing is cleared.
                            Dispatcher.CurrentDispatcher.BeginInvoke(new Action(() =>
                            {
                                (oGrid.View.ActiveEditor as DevExpress.Xpf.Editors.TextEdit)?.Clear();
                            }), DispatcherPriority.Background);
                        }
                        else
                        {
                            (FocusedElement as DevExpress.Xpf.Editors.TextEdit)?.Clear();
                        }
                        break;
                    default:
                        // Any other key name throws, and the catch below turns that into a false
                        // result.
                        throw new ArgumentException(oNumericKeyInputData);
                }
            }
            catch (Exception oEx)
            {
                MLPresetPrint.Manager.NumericKey.HandleException(oEx, false);
                return false;
            }

            return true;
        }
        #endregion Public Methods

        #region Private Methods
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
            // The accepted controls depend on the current data view. The list view accepts its
            // grid control and grid view, the page view also accepts the call-key and search-key
            // popups, and any other view type accepts nothing.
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
