/*
 * Drives the input screen's field navigation, list popups, error display, column widths and
 * control setup over two areas: a header canvas (cnvHeader) and a detail grid (grdCtrlRow).
 * SearchNext and SearchPrev pick a source from the focused control, else the previously focused
 * one, else none. They then scan header and row areas by input order in a wrapping sequence; when
 * the page yields nothing they call SearchNextPages or SearchPreviousPages, which switch pages
 * through ViewModel.PageCommand and re-enter the search with bIsRecursivelyChecking set. The
 * ViewModel's visited-page sets stop that recursion, and this code only adds to them.
 * DoInputCheckError resets saved and on-screen error flags before marking one field "1" and
 * focusing it; SetInputTemplate collects only controls that AddViewControl has already placed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Data;
using DevExpress.Xpf.Grid;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.Common.InputSetting;
using TELRIVIA.MLV5.Common.InputSetting.UI.ViewControls;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.Input.Data.InputData;

namespace TELRIVIA.MLV5.MLPrint.Input.UI.View
{
    using Manager = TELRIVIA.MLV5.MLPrint.Manager;
    public partial class InputView : WorkWindowView
    {
        #region Methods(Public)

        /// <summary>
        /// リストボックスを自動ポップアップできるか
        /// </summary>
        /// <returns></returns>
        public bool CanAutoShowListWindow()
        {
            // Starts as null so that a focused object that is neither a header input nor a grid
            // column input reaches the null check below and returns false.
            var oInput = (TELRIVIA.MLV5.Common.Input.Data.Input)null;
            IInputViewControl oTargetObject;

            // With no focused object there is nothing to base the decision on, so auto popup is
            // refused.
            if (!this.GetKeyboardFocusedObject(out oTargetObject, out int nTargetRowVisibleIndex, false))
                return false;

            // When a header button has focus, the decision uses the previously focused object; if
            // that is null, neither type check below matches and false is returned.
            if (oTargetObject is HeaderButtonControl)
                oTargetObject = this.PreviousKeyBoardFocusedObject;


            if (oTargetObject is HeaderInputControl)
                oInput = (oTargetObject as HeaderInputControl).InputItem;
            
            else if (oTargetObject is ColumnInputControl)
                oInput = (oTargetObject as ColumnInputControl).InputItem;

            if (oInput == null)
                return false;

            if (oInput.TableDisplaySettings == null)
                return false;

            // Both conditions must hold: the popup button is shown (asked with false) and the
            // item's table display settings request auto popup.
            if (oInput.IsShownPopupButton(false) && oInput.TableDisplaySettings.IsAutoPopup)
                return true;

            return false;
        }

        /// <summary>
        /// リストウインドウを表示する
        /// </summary>
        public void ShowListWindow()
        {
            // The CanShowListWindow gate runs first, so none of the focus or editor work below
            // happens when it refuses.
            if (!this.CanShowListWindow())
                return;

            IInputViewControl oTargetObject;

            if (!this.GetKeyboardFocusedObject(out oTargetObject, out int nTargetRowVisibleIndex, false))
                return;

            CustomPopupBase oEdit = null;

            // Here a null previous object is caught explicitly and the method returns without
            // opening anything.
            if (oTargetObject is HeaderButtonControl)
            {
                if (this.PreviousKeyBoardFocusedObject == null)
                    return;

                oTargetObject = this.PreviousKeyBoardFocusedObject;
            }

            if (oTargetObject is HeaderInputControl)
            {
                oEdit = (oTargetObject as HeaderInputControl).InputField;
            }
            else if (oTargetObject is ColumnInputControl)
            {
                // すでにいれてるかもだから、置いとく
                if (grdViewRow.ActiveEditor == null)
                    grdViewRow.ShowEditor();

                // For a grid column the popup belongs to the grid's active editor, which
                // ShowEditor opens only when none is active; an editor that is not a
                // CustomPopupBase casts to null and the method returns.
                oEdit = grdViewRow.ActiveEditor as CustomPopupBase;

            }

            if (oEdit == null)
                return;

            // Works as a toggle: an open popup is closed, a closed one is opened.
            if (oEdit.IsPopupOpen)
            {
                oEdit.ClosePopup();
            }
            else
            {
                // Keyboard focus is moved into the editor before ShowPopup when it is not already
                // inside it.
                if (!oEdit.IsKeyboardFocusWithin)
                    oEdit.Focus();

                oEdit.ShowPopup();
            }
        }


        /// <summary>
        /// 前の入力オブジェクトを検索し、フォーカスを移動させ、移動先の入力オブジェクトを返す
        /// </summary>
        /// <param name="nPageNumberWhenSearchingBegan">検索開始時のページ番号(現在の現在ページ番号と異なることがあるため)</param>
        /// <param name="oSourceObject">検索元オブジェクト</param>
        /// <param name="nSourceRowVisibleIndex">検索元オブジェクトの行のグリッド表示位置</param>
        /// <param name="bIsRecursivelyChecking">再帰的なチェック中か</param>
        /// <returns></returns>
        public bool SearchPrev(int nPageNumberWhenSearchingBegan, out IInputViewControl oSourceObject, out int nSourceRowVisibleIndex, bool bIsRecursivelyChecking = false)
        {
            // The visible row count doubles as the default source row, a position one past the
            // last visible row, used when nothing is focused.
            int nRowCount = this.grdCtrlRow.VisibleRowCount;

            // 初期化
            oSourceObject = null;
            // Default only; GetKeyboardFocusedObject below overwrites both outs.
            nSourceRowVisibleIndex = nRowCount;

            int nF_OrderNumberOfSource;

            // 現在フォーカスの当たっているコントロールを検索
            if (this.GetKeyboardFocusedObject(out oSourceObject, out nSourceRowVisibleIndex))
            {
                // フォーカスのあたったコントロールより検索開始
                nF_OrderNumberOfSource = oSourceObject.InputObject.InputOrder;
            }
            else
            {
                // フォーカスが当たっているコントロールが無いときはフォーカスの前要素により検索

                if (this.PreviousKeyBoardFocusedObject != null)
                {
                    // フォーカスのあたった検索元コントロールを明細行の最終行とする
                    oSourceObject = this.PreviousKeyBoardFocusedObject;
                    nF_OrderNumberOfSource = this.PreviousKeyBoardFocusedObject.InputObject.InputOrder;
                    // With only a previous focus, the source row comes from the grid's focused row
                    // handle rather than from the control.
                    nSourceRowVisibleIndex = this.grdCtrlRow.GetRowVisibleIndexByHandle(this.grdViewRow.FocusedRowHandle);

                    // A negative visible index, such as when the handle does not map to a visible
                    // row, is clamped to row 0.
                    if (nSourceRowVisibleIndex < 0)
                        nSourceRowVisibleIndex = 0;
                }
                else
                {
                    // フォーカスのあたった検索元コントロールを無しとする
                    oSourceObject = null;
                    nSourceRowVisibleIndex = nRowCount;
                    // With no source at all, the order is one past the highest input order, so the
                    // minus one below starts at the highest order itself. Example: highest order
                    // 12 gives 13, then a start of 12.
                    nF_OrderNumberOfSource = MLPrint.Manager.Input.GetInputObjects().GetInputOrderMaximun() + 1;
                }
            }

            // The backward search begins one order before the source. Example: source order 7
            // gives a start of 6.
            var nStartInputOrder = nF_OrderNumberOfSource - 1;

            // A null or row source searches the row area first, with row bounds from the source
            // row to 0 and order bounds from the start order to header maximum plus one, so only
            // row orders qualify. Example: header maximum 5 and start 8 cover orders 8 to 6.
            if(oSourceObject == null ||  !oSourceObject.IsHead)
            {
                if (this.SearchPrevRowArea(nSourceRowVisibleIndex, 0, nStartInputOrder, (MLPrint.Manager.Input.GetInputObjects().GetInputOrderHeaderMaximun() + 1)))
                    return true;

                // After a row miss, the header search starts from the highest header order instead
                // of the source's order.
                nStartInputOrder = MLPrint.Manager.Input.GetInputObjects().GetInputOrderHeaderMaximun();
            }

            // Header orders from the start order to 1 are tried; a hit counts only when
            // TotalPageNumber is at least 1.
            if (this.SearchPrevHeaderArea(nStartInputOrder, 1) && MLPrint.Manager.Input.TotalPageNumber >= 1)
                return true;

            //前ページへ遷移（前の明細へ）
            if (this.SearchPrevRowArea(nRowCount - 1, nSourceRowVisibleIndex, MLPrint.Manager.Input.GetInputObjects().GetInputOrderMaximun(), nStartInputOrder, true))
                return true;

            // Last on this page is the header part above the start order. Outside recursion a hit
            // still moves to the previous page, and true is returned either way; inside recursion
            // it simply reports the hit.
            if (this.SearchPrevHeaderArea(MLPrint.Manager.Input.GetInputObjects().GetInputOrderHeaderMaximun(), nStartInputOrder))
            {
                if (bIsRecursivelyChecking)
                {
                    return true;
                }
                else
                {
                    this.SearchPreviousPages();
                    return true;
                }
            }
            // Nothing was found on this page, so the result depends on the previous page.
            if (this.SearchPreviousPages())
                return true;

            return false;
        }

        /// <summary>
        /// 前ページに遷移
        /// </summary>
        /// <returns></returns>
        private bool SearchPreviousPages()
        {
            bool isChanged = false;
            // The previous page wraps around from page 1 to the last page. Example: with 4 pages,
            // page 1 gives 4 and page 3 gives 2.
            int nPageNumberNext = (MLPrint.Manager.Input.CurrentPageNumber == 1)
                                    ? MLPrint.Manager.Input.TotalPageNumber : MLPrint.Manager.Input.CurrentPageNumber - 1;

            //入力オブジェクトが表示されていない場合は一件目にフォーカスを移動させる。（ページ情報のINPUTOBJECTORDERが0になっているため）
            if (MLPrint.Manager.Input.CurrentPageNumber > MLPrint.Manager.Input.TotalPageNumber)
                nPageNumberNext = MLPrint.Manager.Input.TotalPageNumber;

            //visitedページにあったら検索しない
            if (this.ViewModel.SearchPrevVisitedPages.Contains(nPageNumberNext))
                return false;

            // The page is recorded before navigating, so a recursive SearchPrev that comes back
            // here stops on a page already tried; each page number is tried at most once, which
            // bounds the recursion.
            this.ViewModel.SearchPrevVisitedPages.Add(nPageNumberNext);

            //ページ遷移可能かチェック
            if (this.ViewModel.PageCommand.CanExecute(nPageNumberNext))
            {
                // After the page changes, the list of row object IDs kept for this backward move
                // is cleared before the recursive search begins.
                this.ViewModel.PageCommand.Execute(nPageNumberNext);
                this.m_oFocusMovedRowOnPreviousPageObjectIDs.Clear();
                // The recursive call passes true, so its final header stage returns without moving
                // to yet another page; its outs are discarded.
                isChanged = this.SearchPrev(nPageNumberNext, out IInputViewControl _, out int _, true);
            }
            if(isChanged)
                return true;

            return false;
        }

        /// <summary>
        /// 次の入力オブジェクトを検索し、フォーカスを移動させ、移動先の入力オブジェクトを返す
        /// </summary>
        /// <param name="nPageNumberWhenSearching">検索開始時の画面が表示しているページ番号(表示ページ番号と現在ページ番号とは異なることがある)</param>
        /// <param name="oSourceObject">検索元オブジェクト</param>
        /// <param name="nSourceRowVisibleIndex">検索元オブジェクトの行のグリッド表示位置</param>
        /// <param name="bIsRecursivelyChecking">再帰的なチェック中か</param>
        /// <returns></returns>
        public bool SearchNext(int nPageNumberWhenSearching, out IInputViewControl oSourceObject, out int nSourceRowVisibleIndex, bool bIsRecursivelyChecking = false)
        {
            // 初期化
            oSourceObject = null;
            // A forward search defaults to the first visible row.
            nSourceRowVisibleIndex = 0;

            var n_F_OrderNumberOfSource = 0;

            var nRowCount = this.grdCtrlRow.VisibleRowCount;

            // 現在フォーカスの当たっているコントロールを検索
            if (this.GetKeyboardFocusedObject(out oSourceObject, out nSourceRowVisibleIndex))
            {
                // フォーカスのあたったコントロールより検索開始
                n_F_OrderNumberOfSource = oSourceObject.InputObject.InputOrder;
            }
            else
            {
                // フォーカスが当たっているコントロールが無いときはフォーカスの前要素により検索

                if (this.PreviousKeyBoardFocusedObject != null)
                {
                    // フォーカスのあたった検索元コントロールを明細行の最終行とする
                    oSourceObject = this.PreviousKeyBoardFocusedObject;
                    n_F_OrderNumberOfSource = this.PreviousKeyBoardFocusedObject.InputObject.InputOrder;
                    nSourceRowVisibleIndex = this.grdCtrlRow.GetRowVisibleIndexByHandle(this.grdViewRow.FocusedRowHandle);

                    if (nSourceRowVisibleIndex < 0)
                        nSourceRowVisibleIndex = 0;
                }
                else
                {
                    // フォーカスのあたった検索元コントロールを無しとする
                    oSourceObject = null;
                    nSourceRowVisibleIndex = 0;
                    // With no source, order 0 plus one below starts the search at order 1.
                    n_F_OrderNumberOfSource = 0;
                }
            }

            // The forward search begins one order after the source. Example: source order 7 gives
            // a start of 8.
            var nStartInputOrder = n_F_OrderNumberOfSource + 1;

            // During recursion after a page change, the source's own order is included rather than
            // skipped.
            if (bIsRecursivelyChecking)
                nStartInputOrder = n_F_OrderNumberOfSource;
            //次ページへの遷移は遷移先をチェックして、なければ戻ってくるので、入力オブジェクトの有無は必ずある

            if (oSourceObject == null || oSourceObject.IsHead)
            {
                // ヘッダ領域を検索
                if (this.SearchNextHeaderArea(nStartInputOrder, MLPrint.Manager.Input.GetInputObjects().GetInputOrderHeaderMaximun()))
                    return true;

                // After a header miss, the row search starts at visible row 0 and at the first row
                // order. Example: header maximum 5 gives a start of 6.
                nSourceRowVisibleIndex = 0;
                // This start order also bounds the wrapped header and row searches below.
                nStartInputOrder = (MLPrint.Manager.Input.GetInputObjects().GetInputOrderHeaderMaximun() + 1);
            }

            // 明細領域を検索
            if (this.SearchNextRowArea(nSourceRowVisibleIndex, nRowCount - 1, nStartInputOrder, MLPrint.Manager.Input.GetInputObjects().GetInputOrderMaximun()))
                return true;

            // 明細領域の末尾までチェックしているので一番初めまで開始位置を戻す
            if (this.SearchNextHeaderArea(1, nStartInputOrder, true) && MLPrint.Manager.Input.TotalPageNumber >= 1)
                return true;

            // Rows before the source row are the last candidates on this page; outside recursion,
            // a hit here still moves on to the next page, and success is reported either way.
            if (this.SearchNextRowArea(0, nSourceRowVisibleIndex, 1, nStartInputOrder))
            {
                if (!bIsRecursivelyChecking)
                    this.SearchNextPages();
                return true;
            }
            // Nothing was found on this page. This is false when the next page was already
            // visited, cannot be shown, or has no target either.
            if (this.SearchNextPages())
                return true;

            return false;
        }

        /// <summary>
        /// 次ページに遷移
        /// </summary>
        /// <returns></returns>
        private bool SearchNextPages()
        {
            bool isChanged = false;
            var nPageNumber = MLPrint.Manager.Input.CurrentPageNumber;
            // The next page wraps from the last page back to 1. Example: with 4 pages, page 4
            // gives 1 and page 2 gives 3.
            int nPageNumberNext = (nPageNumber + 1 > MLPrint.Manager.Input.TotalPageNumber) ? 1 : nPageNumber + 1;

            //入力オブジェクトが表示されていない場合は一件目にフォーカスを移動させる。（ページ情報のINPUTOBJECTORDERが0になっているため）
            if (MLPrint.Manager.Input.CurrentPageNumber > MLPrint.Manager.Input.TotalPageNumber)
                nPageNumberNext = 1;

            //visitedページにあったら検索しない
            if (this.ViewModel.SearchNextVisitedPages.Contains(nPageNumberNext))
                return false;

            // Recorded before navigating, so a recursive SearchNext that returns here stops
            // instead of cycling through the pages again.
            this.ViewModel.SearchNextVisitedPages.Add(nPageNumberNext);

            //ページ遷移可能かチェック
            if (this.ViewModel.PageCommand.CanExecute(nPageNumberNext))
            {
                this.ViewModel.PageCommand.Execute(nPageNumberNext);
                // The forward move clears the header-side ID list, the mirror of the row-side list
                // cleared when moving backward.
                this.m_oFocusMovedHeaderOnNextPageObjectIDs.Clear();
                // The recursive call passes true, so the search includes the landing order and
                // does not chain a further page move from its final row stage.
                isChanged = this.SearchNext(nPageNumberNext, out IInputViewControl _, out int _, true);
            }
            if (isChanged)
                return true;

            return false;
        }

        #endregion

        /// <summary>
        /// 明細項目の列幅を保存する
        /// </summary>
        public void SaveColumnSize()
        {
            // Each column's on-screen width is divided by Scale and rounded half away from zero to
            // get the stored width. Example: 150 at Scale 1.2 gives 125; 151 gives 125.83, stored
            // as 126.
            foreach (GridColumn oColumnObject in this.grdCtrlRow.Columns)
            {
                // Input columns store their width in InputWidth; edit columns below store it in
                // EditDisplayWidth.
                if (oColumnObject is ColumnInputControl)
                {
                    ColumnInputControl oInputControl = oColumnObject as ColumnInputControl;
                    // 入力フィールド
                    var oInputItem = oInputControl.InputObject as TELRIVIA.MLV5.Common.Input.Data.Input;

                    if (oInputItem != null)
                    {
                        var nInputWidth = (int)Math.Round(oColumnObject.ActualWidth / Scale, 0, MidpointRounding.AwayFromZero);

                        // Only a changed width is written, and each change calls
                        // Manager.File.UpdateEdit, so a pass with no resized columns triggers no
                        // update.
                        if (nInputWidth != oInputItem.InputWidth)
                        {
                            oInputItem.InputWidth = nInputWidth;
                            Manager.File.UpdateEdit();
                        }
                    }
                }
                else if (oColumnObject is ColumnInputEditControl)
                {
                    ColumnInputEditControl oInputControl = oColumnObject as ColumnInputEditControl;
                    // Editフィールド
                    var oInputItem = oInputControl.InputObject as TELRIVIA.MLV5.Common.Input.Data.Input;

                    if (oInputItem != null)
                    {
                        var nInputWidth = (int)Math.Round(oColumnObject.ActualWidth / Scale, 0, MidpointRounding.AwayFromZero);

                        // Same rounding and change check as the input column, applied to the edit
                        // display width.
                        if (nInputWidth != oInputItem.EditDisplayWidth)
                        {
                            oInputItem.EditDisplayWidth = nInputWidth;
                            Manager.File.UpdateEdit();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 入力チェックエラー時の画面処理
        /// </summary>
        /// <param name="oErrorData">入力チェックエラー情報</param>
        public void DoInputCheckError(string sDataFoler, InputCheckErrorData oErrorData)
        {
            // A null error, or one whose page number exceeds TotalPageNumber, is ignored.
            if (oErrorData == null)
                return;

            if (MLPrint.Manager.Input.TotalPageNumber < oErrorData.PageNumber)
                return;

            // The page switch comes first, so the field lookups and control search below work
            // against the error page.
            if (MLPrint.Manager.Input.CurrentPageNumber != oErrorData.PageNumber)
                this.ViewModel.PageCommand.Execute(oErrorData.PageNumber);

            FieldInfo oFieldInfo = null;

            // The field info is found by the failing input's ObjectID; if it is not found, no
            // flags change and focus stays put.
            this.ViewModel.CurrentFieldInfos.TryGetValue(oErrorData.ErrorInput.ObjectID, out oFieldInfo);

            if (oFieldInfo == null)
                return;

            IInputViewControl oInputViewControl = null;

            // 入力項目を取得する
            // 明細の編集コントロールは除く
            if (!this.GetInputObjectControl(oErrorData.ErrorInput.ObjectID, out oInputViewControl))
                return;

            // Both a failed lookup and a null control end the handling before any flag is reset.
            if (oInputViewControl == null)
                return;

            //チェック処理中に表示を変更した場合に変更分が戻ってしまう事象対応

            //ヘッダー、明細情報を読み込み、InputFileのフラグを0にする
            PageInfo oPageInfo = null;
            // For each page number in CheckedPage, the page info is loaded and its flags reset to
            // "0". Header flags are reset only when InputCheckHeader_{page}.csv exists, and row
            // flags only when InputCheckRow_{page}.csv exists. Example: page 3 checks
            // InputCheckHeader_3.csv and InputCheckRow_3.csv in sDataFoler.
            if (oErrorData.CheckedPage.Count() > 0)
            {
                foreach (var item in oErrorData.CheckedPage)
                {
                    bool bIsHeadFileExsits = false;
                    var sHeaderCheckedFilename = Path.Combine(sDataFoler, string.Format("InputCheckHeader_{0}.csv", item));
                    if( System.IO.File.Exists( sHeaderCheckedFilename ) )
                    {
                        bIsHeadFileExsits = true;
                    }

                    bool bIsRowFileExsits = false;
                    var sRowCheckedFilename = Path.Combine(sDataFoler, string.Format("InputCheckRow_{0}.csv", item));
                    if( System.IO.File.Exists( sRowCheckedFilename ) )
                    {
                        bIsRowFileExsits = true;
                    }

                    // oPageInfo is reused for every page, and a null result skips the save for
                    // that page.
                    MLPrint.Manager.Input.LoadPageInfoFile(sDataFoler, item, MLPrint.Manager.Input.FieldInfos, out oPageInfo);

                    if (oPageInfo != null)
                    {
                        if (bIsHeadFileExsits && oPageInfo.HeaderValues != null && oPageInfo.HeaderValues.HasInputErrors != null)
                        {
                            for (var nHeaderHasInputErrorIndex = 0; nHeaderHasInputErrorIndex < oPageInfo.HeaderValues.HasInputErrors.Count; nHeaderHasInputErrorIndex++)
                            {
                                // "0" is the no-error value; the ViewModel loops below use "1" for
                                // the field in error.
                                oPageInfo.HeaderValues.HasInputErrors[nHeaderHasInputErrorIndex] = "0";
                            }
                        }

                        if (bIsRowFileExsits  && oPageInfo.RowValues != null)
                        {
                            for (var nRowIndex = 0; nRowIndex < oPageInfo.RowValues.Count; nRowIndex++)
                            {
                                if (oPageInfo.RowValues[nRowIndex].HasInputErrors != null)
                                {
                                    for (var nRowHasInputErrorIndex = 0; nRowHasInputErrorIndex < oPageInfo.RowValues[nRowIndex].HasInputErrors.Count; nRowHasInputErrorIndex++)
                                    {
                                        oPageInfo.RowValues[nRowIndex].HasInputErrors[nRowHasInputErrorIndex] = "0";
                                    }
                                }
                            }
                        }

                        // すでに表示されていない変更は上書きしてもよいはず
                        MLPrint.Manager.Input.SaveInputCheckPageInfoFile(sDataFoler, item, MLPrint.Manager.Input.FieldInfos, oPageInfo);
                    }
                }
            }

            // Header error: flags before FieldIndex become "0", the flag at FieldIndex becomes
            // "1", focus moves there and the method returns, leaving later flags untouched.
            // Example: FieldIndex 2 clears 0 and 1 and sets 2. If FieldIndex is at or past the
            // count, every flag is cleared and focus is not moved.
            if (oInputViewControl is HeaderInputControl)
            {
                // ヘッダー部
                if (this.ViewModel.CurrentPageInfo.HeaderValues != null
                    && this.ViewModel.CurrentPageInfo.HeaderValues.HasInputErrors != null)
                {
                    for (int i = 0; i < this.ViewModel.CurrentPageInfo.HeaderValues.HasInputErrors.Count; i++)
                    {
                        if (i == oFieldInfo.FieldIndex)
                        {
                            // エラー
                            this.ViewModel.CurrentPageInfo.HeaderValues.HasInputErrors[i] = "1";
                            this.SetKeyboardFocusToHeaderObject(oInputViewControl);
                            return;
                        }
                        else
                        {
                            // エラーではない
                            this.ViewModel.CurrentPageInfo.HeaderValues.HasInputErrors[i] = "0";
                        }
                    }
                }

            }
            else if (oInputViewControl is ColumnInputControl)
            {
                // 明細入力欄
                // ヘッダー
                if (this.ViewModel.CurrentPageInfo.HeaderValues != null
                    && this.ViewModel.CurrentPageInfo.HeaderValues.HasInputErrors != null)
                {
                    // A row error clears every header flag on the current page before the row is
                    // handled.
                    for (int i = 0; i < this.ViewModel.CurrentPageInfo.HeaderValues.HasInputErrors.Count; i++)
                    {
                        this.ViewModel.CurrentPageInfo.HeaderValues.HasInputErrors[i] = "0";
                    }
                }

                // 前回入力した行は、HasInputErrorフラグを全部クリアしてあげる
                {
                    // RowNumber is 1-based and must fall between 1 and the number of row values;
                    // otherwise the method returns, though the header flags are already cleared.
                    if (oErrorData.RowNumber < 1
                      || this.ViewModel.CurrentPageInfo.RowValues.Count < oErrorData.RowNumber)
                    {
                        return;
                    }
                }
                if (oErrorData.CheckedRow.Count() > 0)
                {
                    // CheckedRow entries are 1-based row numbers, so each is reduced by one to
                    // index RowValues, and every flag of those rows is cleared.
                    for (var i = 0; i < oErrorData.CheckedRow.Count; i++)
                    {
                        if (this.ViewModel.CurrentPageInfo.RowValues[oErrorData.CheckedRow[i] - 1] != null)
                        {
                            for (var j = 0; j < this.ViewModel.CurrentPageInfo.RowValues[oErrorData.CheckedRow[i] - 1].HasInputErrors.Count; j++)
                            {
                                this.ViewModel.CurrentPageInfo.RowValues[oErrorData.CheckedRow[i] - 1].HasInputErrors[j] = "0";
                            }
                        }
                    }
                }
                var oControl = oInputViewControl as ColumnInputControl;

                // The field info is looked up again by the column's own InputItem ObjectID,
                // replacing the one found earlier; a miss leaves the row flags as the loop above
                // set them.
                if (this.ViewModel.CurrentFieldInfos.TryGetValue(oControl.InputItem.ObjectID, out oFieldInfo))
                {
                    // 明細
                    if (this.ViewModel.CurrentPageInfo.RowValues[oErrorData.RowNumber - 1] != null)
                    {
                        int i;

                        // Same pattern as the header: flags before FieldIndex become "0", the
                        // field's flag becomes "1", and focus moves to the error row.
                        for (i = 0; i < this.ViewModel.CurrentPageInfo.RowValues[oErrorData.RowNumber - 1].HasInputErrors.Count; i++)
                        {
                            if (i == oFieldInfo.FieldIndex)
                            {
                                // エラー
                                this.ViewModel.CurrentPageInfo.RowValues[oErrorData.RowNumber - 1].HasInputErrors[i] = "1";

                                // The data position RowNumber minus one is turned into a grid row
                                // handle and then into the visible index that the focus helper
                                // takes.
                                int nTargetRowVisibleIndex = grdCtrlRow.GetRowVisibleIndexByHandle(grdCtrlRow.GetRowHandleByListIndex(oErrorData.RowNumber - 1));

                                this.SetKeyboardFocusToRowObject(oControl, nTargetRowVisibleIndex);
                                return;
                            }
                            else
                            {
                                // エラーではない
                                this.ViewModel.CurrentPageInfo.RowValues[oErrorData.RowNumber - 1].HasInputErrors[i] = "0";
                            }
                        }
                    }

                }
            }
        }

        /// <summary>
        /// ページ情報で入力チェックエラー時のエラーフラグを全クリアする
        /// </summary>
        public void ClearCurrentPageInfoInputCheckError()
        {
            // ヘッダー部
            if (this.ViewModel.CurrentPageInfo.HeaderValues != null
                && this.ViewModel.CurrentPageInfo.HeaderValues.HasInputErrors != null)
            {
                // Every header flag becomes "0" when the header values and their flag list exist.
                for (int i = 0; i < this.ViewModel.CurrentPageInfo.HeaderValues.HasInputErrors.Count; i++)
                {
                    this.ViewModel.CurrentPageInfo.HeaderValues.HasInputErrors[i] = "0";
                }
            }

            if (this.ViewModel.CurrentPageInfo.RowValues != null)
            {
                for (var i = 0; i < this.ViewModel.CurrentPageInfo.RowValues.Count; i++)
                {
                    // Null rows and rows without a flag list are skipped, and all flags of the
                    // other rows become "0".
                    if (this.ViewModel.CurrentPageInfo.RowValues[i] != null
                        && this.ViewModel.CurrentPageInfo.RowValues[i].HasInputErrors != null)
                    {
                        for (var j = 0; j < this.ViewModel.CurrentPageInfo.RowValues[i].HasInputErrors.Count; j++)
                        {
                            this.ViewModel.CurrentPageInfo.RowValues[i].HasInputErrors[j] = "0";
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 入力オブジェクトを表示する
        /// </summary>
        /// <param name="oInputObject"></param>
        private void AddViewControl(InputObject oInputObject)
        {
            // Only Input objects marked IsRow become grid columns; every other listed type is
            // added to the header canvas, and any type not listed adds nothing.
            switch (oInputObject.InputObjectType)
            {
                case EnumInputObjectType.Input:
                    if (!oInputObject.IsRow)
                    {
                        // ヘッダー入力欄
                        this.cnvHeader.Children.Add(new HeaderInputControl(this.cnvHeader, oInputObject));
                    }
                    else
                    {
                        // 明細入力欄
                        this.grdCtrlRow.Columns.Add(new ColumnInputControl(this.grdCtrlRow, oInputObject, Manager.Input.InputViewScale));
                        FieldInfo oInputFieldInfo;
                        // Error styling is attached only when the column's field info is found;
                        // otherwise the column is added without triggers.
                        if (this.ViewModel.CurrentFieldInfos.TryGetValue(oInputObject.ObjectID, out oInputFieldInfo))
                        {
                            //エラー時の表示を反映
                            var rowHasInputErrorDataTrigger = new System.Windows.DataTrigger();
                            var rowHasInputErrorForegroundDataTrigger = new System.Windows.DataTrigger();
                            var rowHasInputErrorBindig = new System.Windows.Data.Binding();


                            // The binding reads the row's flag at the field's index through
                            // InputCheckErrorToBoolean. Example: FieldIndex 3 binds to
                            // Data.HasInputErrors[3].
                            rowHasInputErrorBindig.Path = new PropertyPath(string.Format("Data.HasInputErrors[{0}]", oInputFieldInfo.FieldIndex));
                            rowHasInputErrorBindig.Converter = new Common.Converters.InputCheckErrorToBoolean();

                            rowHasInputErrorDataTrigger.Binding = rowHasInputErrorBindig;
                            // Two triggers share one binding and the same "True" value, one
                            // setting the background and the other the foreground.
                            rowHasInputErrorDataTrigger.Value = "True";

                            rowHasInputErrorForegroundDataTrigger.Binding = rowHasInputErrorBindig;
                            rowHasInputErrorForegroundDataTrigger.Value = "True";

                            var setterBackGroundColor = new Setter();
                            setterBackGroundColor.Property = BackgroundProperty;
                            // When the trigger fires, the cell gets an opaque light yellow
                            // background from this ARGB value, and the foreground setter below
                            // paints the text red.
                            setterBackGroundColor.Value = new SolidColorBrush(Color.FromArgb(255, 255, 255, 192));

                            rowHasInputErrorDataTrigger.Setters.Add(setterBackGroundColor);

                            var setterForegroundColor = new Setter();
                            setterForegroundColor.Property = ForegroundProperty;
                            setterForegroundColor.Value = Brushes.Red;

                            rowHasInputErrorForegroundDataTrigger.Setters.Add(setterForegroundColor);

                            // Last() is the column added just above, so both triggers go onto that
                            // column's CellStyle.
                            this.grdCtrlRow.Columns.Last().CellStyle.Triggers.Add(rowHasInputErrorDataTrigger);
                            this.grdCtrlRow.Columns.Last().CellStyle.Triggers.Add(rowHasInputErrorForegroundDataTrigger);
                        }                            
                    }
                    break;
                case EnumInputObjectType.Text:
                    // ヘッダー固定文字
                    this.cnvHeader.Children.Add(new HeaderTextControl(this.cnvHeader, oInputObject));
                    break;
                case EnumInputObjectType.Image:
                    // ヘッダーイメージ
                    this.cnvHeader.Children.Add(new HeaderImageControl(this.cnvHeader, oInputObject));
                    break;
                case EnumInputObjectType.Button:
                    // ヘッダーボタン
                    this.cnvHeader.Children.Add(new HeaderButtonControl(this.cnvHeader, oInputObject));
                    break;
                case EnumInputObjectType.Line:
                    // ヘッダー直線
                    this.cnvHeader.Children.Add(new HeaderLineControl(this.cnvHeader, oInputObject));
                    break;
                case EnumInputObjectType.Rectangle:
                    // ヘッダー四角形
                    this.cnvHeader.Children.Add(new HeaderRectangleControl(this.cnvHeader, oInputObject));
                    break;
                case EnumInputObjectType.Triangle:
                    // ヘッダー三角形
                    this.cnvHeader.Children.Add(new HeaderTriangleControl(this.cnvHeader, oInputObject));
                    break;
                case EnumInputObjectType.Circle:
                    // ヘッダー円、楕円形
                    this.cnvHeader.Children.Add(new HeaderCircleControl(this.cnvHeader, oInputObject));
                    break;
            }
        }

        /// <summary>
        /// IInputViewControl判定
        /// </summary>
        /// <param name="oDependencyObject"></param>
        /// <returns></returns>
        private bool IsIInputViewControl(DependencyObject oDependencyObject)
        {
            // True exactly when the object implements IInputViewControl.
            if (!(oDependencyObject is IInputViewControl))
                return false;
            else
                return true;
        }
        /// <summary>
        /// テンプレートの入力フィールドを一覧に格納し、テンプレート設定処理呼び出し
        /// </summary>
        private void SetInputTemplate()
        {
            // Both lists are recreated on every call, so repeated calls do not collect controls
            // twice.
            this.HeaderInputObjects = new List<IInputViewControl>();
            this.RowInputObjects = new List<IInputViewControl>();
            // cnvHeader_Loadedに入ると初期変更なしで編集済フラグが立った状態になるのでここで格納
            if (cnvHeader.Children == null)
                return;

            // Header children are taken in canvas order; only input, edit and button controls are
            // collected, and each gets its template, so buttons also land in HeaderInputObjects.
            foreach (UIElement oUiElement in cnvHeader.Children)
            {
                // 各エディタのIInputViewControlから派生しているクラスに対して処理を行う

                if (IsIInputViewControl(oUiElement) && oUiElement is HeaderInputControl)
                {
                    HeaderInputControl oHeaderInput = oUiElement as HeaderInputControl;
                    if (oHeaderInput != null)
                    {
                        this.HeaderInputObjects.Add(oHeaderInput);
                        this.SetHeaderInputFieldTemplate(oHeaderInput);
                    }
                }
                else if (IsIInputViewControl(oUiElement) && oUiElement is HeaderInputEditControl)
                {
                    HeaderInputEditControl oHeaderEdit = oUiElement as HeaderInputEditControl;
                    if (oHeaderEdit != null)
                    {
                        this.HeaderInputObjects.Add(oHeaderEdit);
                        this.SetHeaderEditFieldTemplate(oHeaderEdit);
                    }
                }
                else if (IsIInputViewControl(oUiElement) && oUiElement is HeaderButtonControl)
                {
                    HeaderButtonControl oHeaderButton = oUiElement as HeaderButtonControl;
                    if (oHeaderButton != null)
                    {
                        this.HeaderInputObjects.Add(oHeaderButton);
                        this.SetHeaderButtonTemplate(oHeaderButton);
                    }
                }
            }

            foreach (GridColumn oColumnObject in this.grdCtrlRow.Columns)
            {
                // The row number column is matched by name and skipped, so it never becomes a
                // navigation target.
                if (oColumnObject.Name == this.colRowNumber.Name)
                    continue;

                // Only text box input columns and edit display or print number edit columns join the row
                // input list; other field types get no template.
                if (oColumnObject is ColumnInputControl && (oColumnObject as ColumnInputControl).InputFieldType == EnumInputFieldType.Input)
                {
                    ColumnInputControl oInputControl = oColumnObject as ColumnInputControl;
                    if (oInputControl != null)
                    {
                        // RowInputObjects follows the grid's column order, since columns are
                        // visited in that order.
                        this.RowInputObjects.Add(oInputControl);
                        this.SetRowInputFieldTemplate(oInputControl);
                    }
                }
                else if (oColumnObject is ColumnInputEditControl && ((oColumnObject as ColumnInputEditControl).InputFieldType == EnumInputFieldType.EditDisplay
                    || (oColumnObject as ColumnInputEditControl).InputFieldType == EnumInputFieldType.ActualPrintNumber))
                {
                    ColumnInputEditControl oInputControl = oColumnObject as ColumnInputEditControl;
                    if (oInputControl != null)
                    {
                        // Edit columns join the same list as input columns but receive the row
                        // edit template instead.
                        this.RowInputObjects.Add(oInputControl);
                        this.SetRowEditFieldTemplate(oInputControl);
                    }
                }
            }
        }
    }
}
