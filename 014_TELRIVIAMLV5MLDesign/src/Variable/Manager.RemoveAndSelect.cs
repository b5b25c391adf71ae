/*
 * Removes variables, lets the user pick a variable in a dialog, and runs the batch input dialog. A
 * removal first widens the requested items into the full removal set. It then sets each Join or
 * Symbol parent's Length to the summed Length of its surviving children. Next it deletes the items
 * and clears tax links that point to them. RemoveVariable and RemoveVariableVersionCompatible also
 * record undo entries on m_oVariables, notify Design and Input, reload refer files, update the
 * edit report and register the undo step. SelectVariable stores the last picked reference in
 * m_eLastSelectVariableReferrence, which GetSelectVariableReferrence returns when no valid number
 * is given and the file has a Global.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.UndoRedo.Data;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.MLDesign.Print.UI.Dialog;
using TELRIVIA.MLV5.MLDesign.Variable.UI.Dialog;
using static TELRIVIA.MLV5.MLDesign.Variable.UI.Dialog.SetInputBatch;
using TELRIVIA.MLV5.MLDesign.Variable.UI.View;
using ManagerBase = TELRIVIA.MLV5.Common.Variable.ManagerBase;

namespace TELRIVIA.MLV5.MLDesign.Variable {
    /// <summary>
    /// Variableマネージャ
    /// </summary>
    public partial class Manager : ManagerBase {
        #region Remove
        /// <summary>
        /// 指定されたコントロールを削除する
        /// </summary>
        /// <param name="oVariables">変数アイテムリスト</param>
        /// <returns>EnumResult</returns>
        public EnumResult RemoveVariable(List<VariableItem> oVariables) {
            try
            {
                // With no variables at all, the method warns and returns Error before any
                // confirmation or change.
                if (HasVariables == false)
                {
                    MessageBoxBase.ShowWarnningLevelMessage(GetString("MessageBoxText.W_VariableListOperation"), MessageBoxButton.OK, Caption: "#AppName#");
                    return EnumResult.Error;
                }

                // Each requested item must be in m_oVariables. One unknown item rejects the whole
                // request, so nothing is removed in part.
                foreach (VariableItem oVariable in oVariables)
                {
                    if (m_oVariables.Contains(oVariable) == false)
                    {
                        MessageBoxBase.ShowWarnningLevelMessage(GetString("MessageBoxText.W_RemoveNotFound"), MessageBoxButton.OK, Caption: "#AppName#");
                        return EnumResult.Error;
                    }
                }

                bool bChild;
                // GetChildItems turns the request into the actual removal set. bChild reports that
                // a parent or child variable was involved, which triggers the informational
                // message below.
                List<VariableItem> oRemoveVariables = GetChildItems(oVariables, out bChild);
                // An empty removal set is reported the same way as an item that was not found.
                if (oRemoveVariables.Count == 0)
                {
                    MessageBoxBase.ShowWarnningLevelMessage(GetString("MessageBoxText.W_RemoveNotFound"), MessageBoxButton.OK, Caption: "#AppName#");
                    return EnumResult.Error;
                }
                if (bChild)
                {
                    MessageBoxBase.ShowWarnningLevelMessage(GetString("MessageBoxText.I_RemoveChild"), MessageBoxButton.OK, Caption: "#AppName#");
                }
                // The confirmation wording depends on the count: one item shows its name, more
                // show the count, e.g. "3". Cancel returns Cancel with nothing changed, because
                // every change comes after this point.
                if (oRemoveVariables.Count == 1)
                {
                    if (MessageBoxBase.ShowQuestionLevelMessage(GetString("MessageBoxText.Q_RemoveSingle", oRemoveVariables[0].Name), MessageBoxButton.OKCancel, Caption: "#AppName#") == MessageBoxResult.Cancel)
                    {
                        return EnumResult.Cancel;
                    }
                }
                else
                {
                    if (MessageBoxBase.ShowQuestionLevelMessage(
                        GetString("MessageBoxText.Q_RemoveMultiple", oRemoveVariables.Count.ToString()), 
                        MessageBoxButton.OKCancel, Caption: "#AppName#") == MessageBoxResult.Cancel)
                    {
                        return EnumResult.Cancel;
                    }
                }

                // 関連する変数番号情報クラスを入れるリスト
                List<VariableNumber> oVariableNumbers = new List<VariableNumber>();
                // Collects Edit entries for parents whose Length is rewritten and Remove entries
                // for deleted items, in the order the changes are applied.
                ArrayOfUndoObjectInfo oUndoInfos = new ArrayOfUndoObjectInfo();

                // 子供を持つ変数 ReadRange, Calendarの対応
                foreach (VariableItem oVariableItem in from oItem in m_oVariables
                                                       where (oItem.Type == EnumVariableType.Join || oItem.Type == EnumVariableType.Symbol)
                                                       select oItem)
                {
                    // Sum of the Length of this parent's surviving children, which becomes the
                    // parent's new Length. Example: children of lengths 4, 6 and 2, where the 6
                    // child's OriginalVariableNumber equals a removed item's Number, give 4 + 2 =
                    // 6.
                    int nReadRangeCalendarAddLength = 0;
                    // Children are matched by the same Number.Number as the parent with IsChild
                    // set.
                    foreach (VariableItem oVariableChild in from oChild in m_oVariables
                                                            where (oChild.Number.Number == oVariableItem.Number.Number && oChild.IsChild == true)
                                                            select oChild)
                    {
                        // A child survives when its OriginalVariableNumber is null or equals the
                        // Number of no item in the removal set.
                        if ((from oRemoveItem in oRemoveVariables
                             where (oVariableChild.OriginalVariableNumber != null && oVariableChild.OriginalVariableNumber.Equals(oRemoveItem.Number))
                             select oRemoveItem).Count() == 0)
                        {
                            // ReadRange,Calendar

                            // テキストの長さを足す
                            nReadRangeCalendarAddLength += oVariableChild.Length;
                        }
                        else
                        {
                            // A child whose source variable is being removed joins the removal set
                            // once, and its number is recorded for the notifications.
                            if (oRemoveVariables.Contains(oVariableChild) == false)
                            {
                                // 削除対象に無いならタグ番号をベース変数より先に消す
                                oRemoveVariables.Add(oVariableChild);
                                EntryVariableNumberList(oVariableNumbers, oVariableChild.Number);
                            }
                        }
                    }

                    // The Edit entry is taken before Length is overwritten. Every Join or Symbol
                    // parent gets an entry and a recorded number, even when none of its children
                    // changed.
                    int nIndex = m_oVariables.IndexOf(oVariableItem);
                    oUndoInfos.Add(UndoObjectInfo.Create(EnumObjectEditType.Edit, nIndex, m_oVariables[nIndex]));

                    // ReadRange,Calendar
                    oVariableItem.Length = nReadRangeCalendarAddLength;
                    EntryVariableNumberList(oVariableNumbers, oVariableItem.Number);
                }

                // 選択行を記憶
                object oSelectedRow = null;
                // Focus retention is only worked out while the info view is loaded.
                if (InfoView.IsLoaded)
                {
                    int nFocusedRowHandle;
                    object oFocusedRow;
                    if (InfoView.grdView.GetFocusedItem(out nFocusedRowHandle, out oFocusedRow))
                    {
                        // Scans forward from the focused row handle for the first row that is not
                        // being removed, so focus can return to it after refresh. Example: focus
                        // on handle 2, rows 2 and 3 removed, row 4 kept, gives row 4. If no row
                        // qualifies, oSelectedRow stays null.
                        for (int i = nFocusedRowHandle; i < m_oVariables.Count; i++)
                        {
                            object oRow = InfoView.grdCtrl.GetRow(i);
                            if (oRemoveVariables.Contains(oRow) == false)
                            {
                                oSelectedRow = oRow;
                                break;
                            }
                        }
                    }
                }

                // アイテムを削除
                foreach (VariableItem oRemoveVariable in oRemoveVariables)
                {
                    // The index is looked up for each item, because each RemoveAt shifts later
                    // indexes. Each Remove entry holds the index at the moment of its own removal.
                    int nRemoveIndex = m_oVariables.IndexOf(oRemoveVariable);
                    oUndoInfos.Add(UndoObjectInfo.Create(EnumObjectEditType.Remove, nRemoveIndex, oRemoveVariable));
                    m_oVariables.RemoveAt(nRemoveIndex);

                    // 他の変数で課税情報として使われていたら消す
                    foreach (VariableItem oVariableItem in m_oVariables)
                    {
                        // A remaining variable whose tax selection points, by Number.Number, to
                        // the removed variable is reset to a disabled user selection with rate 0,
                        // no selection number and no reference. This leaves no tax link to a
                        // removed number.
                        if (oVariableItem != oRemoveVariable &&
                            oVariableItem.EditParameter.TaxEditSettings.TaxSelectionType == EnumTaxSelectionType.Variable &&
                            oVariableItem.EditParameter.TaxEditSettings.TaxVariableSelectionNumber != null &&
                            oVariableItem.EditParameter.TaxEditSettings.TaxVariableSelectionNumber.Number == oRemoveVariable.Number.Number)
                        {
                            oVariableItem.EditParameter.TaxEditSettings.TaxSelectionType = EnumTaxSelectionType.User;
                            oVariableItem.EditParameter.TaxEditSettings.IsEnabled = false;
                            oVariableItem.EditParameter.TaxEditSettings.TaxRate = 0;
                            oVariableItem.EditParameter.TaxEditSettings.TaxSelectionNumber = 0;
                            oVariableItem.EditParameter.TaxEditSettings.TaxVariableReference = null;
                            oVariableItem.EditParameter.TaxEditSettings.IsFixed = false;
                            oVariableItem.EditParameter.TaxEditSettings.TaxVariableSelectionNumber = null;
                        }
                    }
                    // The removed number joins the list that is later passed to Design and Input.
                    EntryVariableNumberList(oVariableNumbers, oRemoveVariable.Number);
                }

                if (InfoView.IsLoaded)
                {
                    // Refreshes the grid after the list change. Focus then goes to the remembered
                    // row, or else to the last visible row. With no visible rows, focus is left
                    // alone.
                    InfoView.Refresh();

                    // フォーカス位置復元
                    if (oSelectedRow != null)
                    {
                        // 現在選択されていた位置
                        InfoView.grdView.SetGridFocus(oSelectedRow);
                    }
                    else if (InfoView.grdCtrl.VisibleRowCount > 0)
                    {
                        // 一番下のアイテム
                        object oRow = InfoView.grdCtrl.GetRow(InfoView.grdCtrl.VisibleRowCount - 1);
                        InfoView.grdView.SetGridFocus(oRow);
                    }
                }

                // アンドゥ・リドゥ用バッファ記憶
                BufferItem oUndoBufferItem = MLDesign.Manager.Edit.CreateBufferItem(TypeName, GetString("UndoOperation.RemoveVariable"));
                // The undo item is built after all changes and holds the collected entries under
                // TypeName. The same item is handed to Design and Input before it is registered.
                oUndoBufferItem.SetBufferItems(TypeName, MyUndoRedoItem.CreateBufferItem(oUndoInfos));

                // ファイル種別によって呼ぶメソッドが異なる（かも知れない区間）
                if (MLDesign.Manager.File.FileType == EnumFileType.Layout || MLDesign.Manager.File.FileType == EnumFileType.HeadTail)
                {
                    // Design is notified only for layout and head/tail files, and Input only for Label
                    // files.
                    if (oVariableNumbers.Count > 0)
                    {
                        // Design is called only when at least one number was recorded.
                        MLDesign.Manager.Design.VariableChanged(oVariableNumbers, oUndoBufferItem);
                    }
                }

                if (MLDesign.Manager.File.FileType == EnumFileType.Layout && oVariableNumbers.Count > 0)
                {
                    // Input is notified only for Layout files, again only with recorded numbers.
                    MLDesign.Manager.Input.VariableChanged(oVariableNumbers, oUndoBufferItem);
                }

                // 参照ファイルを戻す
                MLDesign.Manager.File.LoadReferFiles();

                // 編集中レポートを作成する
                MLDesign.Manager.File.UpdateEdit();

                // Undo Redo バッファを記憶する
                MLDesign.Manager.Edit.RegisterUndoBufferItem(oUndoBufferItem);

                // パラメータ
                var pTestPrintParam = MLDesign.Manager.Print.PreviousTestPrintParam as TestPrintParam;
                // Previous test print parameters are reset, at most once, when a removed
                // variable's Name matches a test print item's Name.
                if (pTestPrintParam != null)
                {
                    foreach (var oItem in oRemoveVariables)
                    {
                        if (pTestPrintParam.TestPrintItems.FirstOrDefault(o => o.Name == oItem.Name) != null)
                        {
                            MLDesign.Manager.Print.ResetPreviousTestPrintParam();
                            break;
                        }
                    }
                }

                return EnumResult.OK;
            }
            catch (Exception e)
            {
                // Any exception is reported through HandleException and yields Error. Changes
                // already made to the list before the exception stay as they are.
                HandleException(e, true);
                return EnumResult.Error;
            }
        }

        /// <summary>
        /// 指定されたコントロールを削除する(バージョン間移動互換用)
        /// </summary>
        /// <param name="oVariables">変数アイテムリスト</param>
        /// <returns>EnumResult</returns>
        public EnumResult RemoveVariableVersionCompatible(List<VariableItem> oVariables) {
            // Follows the same steps as RemoveVariable without messages, confirmation, grid focus
            // or test print reset. Each failed check silently returns Error.
            try {
                if (HasVariables == false) {
                    return EnumResult.Error;
                }

                // 指定されたコントロールを削除出来るか？
                foreach (VariableItem oVariable in oVariables) {
                    if (m_oVariables.Contains(oVariable) == false) {
                        return EnumResult.Error;
                    }
                }

                bool bChild;
                // Same widening of the request as in RemoveVariable. bChild is not used further
                // here.
                List<VariableItem> oRemoveVariables = GetChildItems(oVariables, out bChild);
                if (oRemoveVariables.Count == 0) {
                    return EnumResult.Error;
                }

                // 関連する変数番号情報クラスを入れるリスト
                List<VariableNumber> oVariableNumbers = new List<VariableNumber>();

                // Deferred query. It runs when the foreach below enumerates it, over m_oVariables
                // before any item is removed.
                IEnumerable<VariableItem> oGroupVariables = from oItem in m_oVariables
                                                            where (oItem.Type == EnumVariableType.Join
                                                            || oItem.Type == EnumVariableType.Symbol)
                                                            select oItem;

                ArrayOfUndoObjectInfo oUndoInfos = new ArrayOfUndoObjectInfo();

                // ReadRange,Calendarの対応
                foreach (VariableItem oVariableItem in oGroupVariables) {
                    // Summed Length of this parent's surviving children, as in RemoveVariable.
                    int nReadRangeCalendarAddLength = 0;

                    // 連結変数達
                    foreach (VariableItem oVariableChild in from oChild in m_oVariables
                                                            where (oChild.Number.Number == oVariableItem.Number.Number
                                                            && oChild.IsChild == true)
                                                            select oChild) {
                        // A child survives when its OriginalVariableNumber is null or matches no
                        // Number in the removal set. Otherwise it joins the set once.
                        if ((from oRemoveItem in oRemoveVariables
                             where (oVariableChild.OriginalVariableNumber != null && oVariableChild.OriginalVariableNumber.Equals(oRemoveItem.Number))
                             select oRemoveItem).Count() == 0) {
                            // ReadRange,Calendar
                            // テキストの長さを足す
                            nReadRangeCalendarAddLength += oVariableChild.Length;
                        }
                        else {
                            if (oRemoveVariables.Contains(oVariableChild) == false) {
                                // 削除対象に無いならタグ番号をベース変数より先に消す
                                oRemoveVariables.Add(oVariableChild);
                                EntryVariableNumberList(oVariableNumbers, oVariableChild.Number);
                            }
                        }
                    }

                    // ReadRange,Calendar
                    int nIndex = m_oVariables.IndexOf(oVariableItem);
                    // The Edit entry is recorded before the parent's Length is overwritten.
                    oUndoInfos.Add(UndoObjectInfo.Create(EnumObjectEditType.Edit,
                                                       nIndex,
                                                       m_oVariables[nIndex]));

                    oVariableItem.Length = nReadRangeCalendarAddLength;
                    EntryVariableNumberList(oVariableNumbers, oVariableItem.Number);
                }

                // アイテムを削除
                foreach (VariableItem oRemoveVariable in oRemoveVariables) {
                    // The index is looked up again each time, because earlier removals shift the
                    // list.
                    int nRemoveIndex = m_oVariables.IndexOf(oRemoveVariable);
                    oUndoInfos.Add(UndoObjectInfo.Create(EnumObjectEditType.Remove,
                                                       nRemoveIndex,
                                                       oRemoveVariable));
                    m_oVariables.RemoveAt(nRemoveIndex);

                    // 他の変数で課税情報として使われていたら消す
                    foreach (VariableItem oVariableItem in m_oVariables) {
                        // Clears tax links that point, by Number.Number, to the removed variable,
                        // as in RemoveVariable.
                        if (oVariableItem != oRemoveVariable
                            && oVariableItem.EditParameter.TaxEditSettings.TaxSelectionType == EnumTaxSelectionType.Variable
                            && oVariableItem.EditParameter.TaxEditSettings.TaxVariableSelectionNumber != null
                            && oVariableItem.EditParameter.TaxEditSettings.TaxVariableSelectionNumber.Number == oRemoveVariable.Number.Number) {
                            oVariableItem.EditParameter.TaxEditSettings.TaxSelectionType = EnumTaxSelectionType.User;
                            oVariableItem.EditParameter.TaxEditSettings.IsEnabled = false;
                            oVariableItem.EditParameter.TaxEditSettings.TaxRate = 0;
                            oVariableItem.EditParameter.TaxEditSettings.TaxSelectionNumber = 0;
                            oVariableItem.EditParameter.TaxEditSettings.TaxVariableReference = null;
                            oVariableItem.EditParameter.TaxEditSettings.IsFixed = false;
                            oVariableItem.EditParameter.TaxEditSettings.TaxVariableSelectionNumber = null;
                        }
                    }
                    EntryVariableNumberList(oVariableNumbers, oRemoveVariable.Number);
                }

                // アンドゥ・リドゥ用バッファ記憶
                BufferItem oUndoBufferItem = MLDesign.Manager.Edit.CreateBufferItem(TypeName, GetString("UndoOperation.RemoveVariable"));
                // The collected Edit and Remove entries go into the undo item under TypeName.
                oUndoBufferItem.SetBufferItems(TypeName, MyUndoRedoItem.CreateBufferItem(oUndoInfos));

                // ファイル種別によって呼ぶメソッドが異なる（かも知れない区間）
                if (MLDesign.Manager.File.FileType == EnumFileType.Layout || MLDesign.Manager.File.FileType == EnumFileType.HeadTail) {
                    if (oVariableNumbers.Count > 0) {
                        // Design hears about the change only for Layout or HeadTail files with
                        // recorded numbers.
                        MLDesign.Manager.Design.VariableChanged(oVariableNumbers, oUndoBufferItem);
                    }
                }

                if (MLDesign.Manager.File.FileType == EnumFileType.Layout && oVariableNumbers.Count > 0) {
                    // Input hears about the change only for Layout files.
                    MLDesign.Manager.Input.VariableChanged(oVariableNumbers, oUndoBufferItem);
                }

                // 参照ファイルを戻す
                MLDesign.Manager.File.LoadReferFiles();

                // 編集中レポートを作成する
                MLDesign.Manager.File.UpdateEdit();

                // Undo Redo バッファを記憶する
                MLDesign.Manager.Edit.RegisterUndoBufferItem(oUndoBufferItem);

                // OK is returned only after the undo item has been registered.
                return EnumResult.OK;
            }
            catch (Exception e) {
                // Exceptions are reported and turned into Error, with earlier changes left in
                // place.
                HandleException(e, true);
                return EnumResult.Error;
            }
        }

        /// <summary>
        /// 指定されたコントロールを削除する(バージョン間移動互換用)プリンタ変換の時にのみ使用する
        /// </summary>
        /// <param name="oVariables">変数アイテムリスト</param>
        /// <returns>EnumResult</returns>
        public EnumResult RemoveVariableVersionCompatiblePrinterConvert(List<VariableItem> oVariables, MLFile oMLFile) {
            // Works on the given MLFile's Variables instead of m_oVariables. It records no undo,
            // notifies no other manager and touches no view.
            try {
                // Without a file there is nothing to remove from.
                if (oMLFile == null) {
                    return EnumResult.Error;
                }

                // A null or empty variable list in the file is rejected.
                if(oMLFile.Variables == null || oMLFile.Variables.Count <= 0) {
                    return EnumResult.Error;
                }

                // 指定されたコントロールを削除出来るか？
                foreach (VariableItem oVariable in oVariables) {
                    // Each requested item must already be in the file's list, or nothing is
                    // removed.
                    if (oMLFile.Variables.Contains(oVariable) == false) {
                        return EnumResult.Error;
                    }
                }

                bool bChild;
                // The widening looks up related variables inside this file, not in m_oVariables.
                List<VariableItem> oRemoveVariables = GetChildItemsPrinterConvert(oVariables, oMLFile, out bChild);
                if (oRemoveVariables.Count == 0) {
                    return EnumResult.Error;
                }

                // 関連する変数番号情報クラスを入れるリスト
                List<VariableNumber> oVariableNumbers = new List<VariableNumber>();

                // Deferred query over the file's list, enumerated before any removal.
                IEnumerable<VariableItem> oGroupVariables = from oItem in oMLFile.Variables
                                                            where (oItem.Type == EnumVariableType.Join
                                                            || oItem.Type == EnumVariableType.Symbol)
                                                            select oItem;

                // ReadRange,Calendarの対応
                foreach (VariableItem oVariableItem in oGroupVariables) {
                    // Summed Length of this parent's surviving children in the file.
                    int nReadRangeCalendarAddLength = 0;

                    // 連結変数達
                    foreach (VariableItem oVariableChild in from oChild in oMLFile.Variables
                                                            where (oChild.Number.Number == oVariableItem.Number.Number
                                                            && oChild.IsChild == true)
                                                            select oChild) {
                        // Same survival test as in the other removal methods: a child survives
                        // when its OriginalVariableNumber is null or matches no removed Number.
                        if ((from oRemoveItem in oRemoveVariables
                             where (oVariableChild.OriginalVariableNumber != null && oVariableChild.OriginalVariableNumber.Equals(oRemoveItem.Number))
                             select oRemoveItem).Count() == 0) {
                            // ReadRange,Calendar
                            // テキストの長さを足す
                            nReadRangeCalendarAddLength += oVariableChild.Length;
                        }
                        else {
                            if (oRemoveVariables.Contains(oVariableChild) == false) {
                                // 削除対象に無いならタグ番号をベース変数より先に消す
                                oRemoveVariables.Add(oVariableChild);
                                EntryVariableNumberList(oVariableNumbers, oVariableChild.Number);
                            }
                        }
                    }
                    // The parent keeps only its surviving children's Length, e.g. 0 when every
                    // child was removed.
                    oVariableItem.Length = nReadRangeCalendarAddLength;
                    EntryVariableNumberList(oVariableNumbers, oVariableItem.Number);
                }

                // アイテムを削除
                foreach (VariableItem oRemoveVariable in oRemoveVariables) {
                    // Index lookup for each item, because each RemoveAt shifts later items.
                    int nRemoveIndex = oMLFile.Variables.IndexOf(oRemoveVariable);
                    oMLFile.Variables.RemoveAt(nRemoveIndex);

                    // 他の変数で課税情報として使われていたら消す
                    foreach (VariableItem oVariableItem in oMLFile.Variables) {
                        // Tax links to the removed number are cleared only among this file's
                        // variables.
                        if (oVariableItem != oRemoveVariable
                            && oVariableItem.EditParameter.TaxEditSettings.TaxSelectionType == EnumTaxSelectionType.Variable
                            && oVariableItem.EditParameter.TaxEditSettings.TaxVariableSelectionNumber != null
                            && oVariableItem.EditParameter.TaxEditSettings.TaxVariableSelectionNumber.Number == oRemoveVariable.Number.Number) {
                            oVariableItem.EditParameter.TaxEditSettings.TaxSelectionType = EnumTaxSelectionType.User;
                            oVariableItem.EditParameter.TaxEditSettings.IsEnabled = false;
                            oVariableItem.EditParameter.TaxEditSettings.TaxRate = 0;
                            oVariableItem.EditParameter.TaxEditSettings.TaxSelectionNumber = 0;
                            oVariableItem.EditParameter.TaxEditSettings.TaxVariableReference = null;
                            oVariableItem.EditParameter.TaxEditSettings.IsFixed = false;
                            oVariableItem.EditParameter.TaxEditSettings.TaxVariableSelectionNumber = null;
                        }
                    }
                    EntryVariableNumberList(oVariableNumbers, oRemoveVariable.Number);
                }

                // OK once every item in the removal set is gone from the file.
                return EnumResult.OK;
            }
            catch (Exception e) {
                HandleException(e, true);
                return EnumResult.Error;
            }
        }
        #endregion

        #region Print
        /// <summary>
        /// 変換ペイン出力用
        /// 指定されたVariableリストからMLFile内の削除対象を集める。
        /// </summary>
        /// <param name="oVariables">変数アイテムリスト</param>
        /// <returns>削除対象の変数アイテムリスト</returns>
        private List<VariableItem> GetChildItemsPrinterConvert(List<VariableItem> oVariables, MLFile oMLFile, out bool bChild) {
            // bChild becomes true once any requested item is a Join or Symbol parent or a child.
            bChild = false;
            List<VariableItem> oRemoveVariables = new List<VariableItem>();
            // Parents and children are replaced by the variables GetRelationVariables returns for
            // their Number. Other items are added as they are. Duplicates are skipped and the
            // first order of appearance is kept. Example: [A plain, J join] gives [A, then J's
            // related variables].
            foreach (VariableItem oVariableItem in oVariables) {
                //子供を持つ変数(その変数自体をリストに追加せずに、その子アイテムを対象にする)
                if ((oVariableItem.Type == EnumVariableType.Join || oVariableItem.Type == EnumVariableType.Symbol) || oVariableItem.IsChild==true) {
                    bChild = true;

                    //連結変数追加
                    foreach (VariableItem oRemoveItem in oMLFile.Variables.GetRelationVariables(oVariableItem.Number)) {
                        if (oRemoveVariables.Contains(oRemoveItem) == false) {
                            oRemoveVariables.Add(oRemoveItem);
                        }
                    }
                } else {
                    if (oRemoveVariables.Contains(oVariableItem) == false) {
                        oRemoveVariables.Add(oVariableItem);
                    }
                }
            }
            // The list can be empty, e.g. for an empty request, and callers treat that as Error.
            return oRemoveVariables;
        }
        #endregion

        #region Select
        /// <summary>
        /// 変数を選択
        /// </summary>
        /// <param name="ReferenceType">リファレンスタイプ</param>
        /// <param name="VariableNumber">変数番号情報クラス</param>
        /// <param name="oOwner">Owner</param>
        /// <param name="oItem">選択アイテム</param>
        /// <returns>EnumResult</returns>
        public EnumResult SelectVariable(EnumVariableReference? ReferenceType, VariableNumber VariableNumber, DependencyObject oOwner, out SelectVariableItem oItem, EnumVariableAddType oVariableAddType = EnumVariableAddType.All) {
            // oItem stays null unless the dialog returns OK.
            oItem = null;
            string strErrorMessage;
            // The dialog opens with the reference type, the current number and the allowed add
            // type.
            SelectVariable oDialog = new SelectVariable(ReferenceType, VariableNumber, oVariableAddType);
            // The owner is the window that contains oOwner, so the dialog is modal to it.
            oDialog.Owner = Window.GetWindow(oOwner);
            EnumResult eResult = oDialog.ShowDialog(out strErrorMessage);
            if (eResult == EnumResult.OK) {
                // The pick comes back as the dialog's DataContext.
                oItem = oDialog.DataContext as SelectVariableItem;
                // When the user asked for a new variable, AddVariable creates it with the same add
                // type. On success a Local SelectVariableItem for it replaces the pick. On failure
                // eResult carries that failure and oItem stays the dialog's item.
                if (oItem != null && oItem.IsNew) {
                    // 新規入力
                    VariableItem oVariableItem;
                    List<VariableItem> oChildVariables;
                    eResult = MLDesign.Manager.Variable.AddVariable(oVariableAddType, out oVariableItem, out oChildVariables, null, null);
                    if (eResult == EnumResult.OK) {
                        oItem = new SelectVariableItem(EnumVariableReference.Local, oVariableItem);
                    }
                }
                
                // 選択ボタンを押したときに前回選択値のリファレンス種別を記憶する
                m_eLastSelectVariableReferrence = oItem.VariableReference;
            }
            // Returns OK for a pick, the dialog's result otherwise, or the AddVariable result.
            return eResult;
        }

        /// <summary>
        /// ファイル＋関数でGlobalが存在したなら, リファレンスタイプTable,Column→Globalを使う
        /// </summary>
        /// <param name="eEnumVariableReference"></param>
        /// <param name="oVariableNumber"></param>
        /// <returns></returns>
        public EnumVariableReference GetSelectVariableReferrence(EnumVariableReference eEnumVariableReference, VariableNumber oVariableNumber) {
            // 変数番号が-1かつともかく現在のファイルにGlobal変数が存在する
            if ((oVariableNumber == null || oVariableNumber.IsValid == false) && MLDesign.Manager.File.HasGlobal == true) {
                // Example: a null or invalid number in a file with a Global returns the reference
                // stored by the last SelectVariable, e.g. Global, instead of the passed Table or
                // Column.
                return m_eLastSelectVariableReferrence;
            }
            else {
                // A valid number, or a file without a Global, keeps the caller's reference.
                return eEnumVariableReference;
            }
        }
        #endregion

        #region Support Item
        /// <summary>
        /// 無余白テスト印字用
        /// </summary>
        /// <param name="nMaxItemCount">最大項目数</param>
        /// <param name="oBatchCreateItems">生成項目リスト</param>
        /// <returns>EnumResult</returns>
        public EnumResult SetInputBatch(int nMaxItemCount, out List<BatchCreateItem> oBatchCreateItems) {
            // Error stays the result if something throws before the dialog returns. The out list
            // stays null unless the dialog returns OK with a list.
            EnumResult eResult = EnumResult.Error;
            oBatchCreateItems = null;
            try {
                // Names already in use are passed on, so the dialog knows which names exist.
                List<string> oUsedVariableNames = m_oVariables.GetNames();
                SetInputBatch oSetInputBatchDialog = new SetInputBatch(nMaxItemCount) { UsedVariableNames = oUsedVariableNames };
                Exception oException;
                // The dialog reports its own failure through oException instead of throwing.
                eResult = oSetInputBatchDialog.ShowDialog(out oException);
                switch (eResult) {
                case EnumResult.OK:
                    // The list is taken only when DataContext really is a List<BatchCreateItem>.
                    // Otherwise OK is returned with a null list.
                    if (oSetInputBatchDialog.DataContext is List<BatchCreateItem>) {
                        oBatchCreateItems = oSetInputBatchDialog.DataContext as List<BatchCreateItem>;
                    }
                    break;
                case EnumResult.Error:
                    // Error from the dialog is reported with the exception it handed back.
                    HandleException("Message.E_SetInputBatch", oException, true);
                    break;
                // Other results, such as Cancel, pass through with a null list.
                default:
                    break;
                }
            }
            catch (Exception e) {
                // Exceptions thrown here are reported under the same message key.
                HandleException("Message.E_SetInputBatch", e, true);
            }
            // Returns the dialog's result, or Error when it never returned.
            return eResult;
        }
        #endregion
    }
}
