/*
 * Cut, copy and paste of variable items through the system clipboard, carrying lists of
 * VariableItem. Cut and copy both widen the selection with GetChildItems before putting it on the
 * clipboard. Cut also shrinks each Join/Symbol parent's Length by the children going away, then
 * removes items from m_oVariables, recording undo entries as it goes. Paste reads the list back,
 * renames clashing names, gives parents new numbers starting from MLFile.LastVariableNumber,
 * rebuilds reference children and inserts the items after the target's group. Cut and paste both
 * finish the same way: build an undo buffer item, pass the touched numbers to Design/Input
 * VariableChanged according to file type, reload refer files, mark the file edited and register
 * the undo buffer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using DevExpress.Xpf.Grid;

using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;
using TELRIVIA.MLV5.Common.UndoRedo.Data;
using TELRIVIA.MLV5.Controls;

using static TELRIVIA.MLV5.MLDesign.Manager;

using TELRIVIA.MLV5.MLDesign.Variable.UI.View;
using TELRIVIA.MLV5.Common;

namespace TELRIVIA.MLV5.MLDesign.Variable
{
    /// <summary>可変項目Manager</summary>
    public partial class Manager : ManagerBase
    {
        #region 可変項目情報

        /// <summary>
        /// 可変項目切り取り・削除
        /// </summary>
        /// <param name="oVariables">可変アイテム</param>
        public EnumResult CutVariable(List<VariableItem> oVariables)
        {
            // Any exception from the steps below goes to HandleException(ex, true) and the method
            // reports EnumResult.Error.
            try
            {
                //可変項目情報有無
                if (!HasVariables)
                {
                    MessageBoxBase.ShowWarnningLevelMessage(GetString("MessageBoxText.W_VariableListOperation"));
                    return EnumResult.Error;
                }

                // Every requested item must already be in m_oVariables; a single unknown item
                // aborts the cut before anything is changed.
                foreach (var oVariableItem in oVariables)
                {
                    if (!m_oVariables.Contains(oVariableItem))
                    {
                        MessageBoxBase.ShowWarnningLevelMessage(GetString("MessageBoxText.W_RemoveNotFound"));
                        return EnumResult.Error;
                    }
                }

                //子のグループも削除する。
                List<VariableItem> oRemoveItems = GetChildItems(oVariables, out var _);
                // An empty expansion means there is nothing to remove, so the cut is refused with
                // the same warning as an unknown item.
                if (oRemoveItems.Count == 0)
                {
                    MessageBoxBase.ShowWarnningLevelMessage(GetString("MessageBoxText.W_RemoveNotFound"));
                    return EnumResult.Error;
                }

                // The clipboard gets the list as it stands here, before the loop below appends
                // reference children to oRemoveItems.
                Clipboard.SetDataObject(oRemoveItems, true);

                // oUndoVariableNumberList gathers every affected number through
                // EntryVariableNumberList; oUndoItems records each edit or removal with its list
                // index for the undo buffer.
                List<VariableNumber> oUndoVariableNumberList = new List<VariableNumber>();
                ArrayOfUndoObjectInfo oUndoItems = new ArrayOfUndoObjectInfo();

                //削除項目のグループの長さを削除グループ以外にサイズを分けて削除する
                foreach (var oItem in m_oVariables.Where(oItem => oItem.Type == EnumVariableType.Join || oItem.Type == EnumVariableType.Symbol))
                {
                    // Recomputes the parent's Length as the sum of its surviving children. A child
                    // whose OriginalVariableNumber matches a removed item's Number is removed as
                    // well, and its length is dropped. Example: children of lengths 3, 5 and 2,
                    // where the 5 refers to a removed item, give a Length of 5 (3 + 2).
                    int nChildLength = 0;
                    foreach (var oChild in m_oVariables.Where(oChild => oChild.Number.Number == oItem.Number.Number && oChild.IsChild))
                    {
                        if (oRemoveItems.Where(oRemoveItem => oChild.OriginalVariableNumber != null && oChild.OriginalVariableNumber.Equals(oRemoveItem.Number)).Count() == 0)
                        {
                            nChildLength += oChild.Length;
                        }
                        else
                        {
                            if (!oRemoveItems.Contains(oChild))
                                oRemoveItems.Add(oChild);
                        }
                    }

                    // The parent is recorded as an Edit undo entry before its Length is
                    // overwritten, so the stored state comes from before the change. Every
                    // Join/Symbol parent gets this entry and its number recorded, even when its
                    // length stays the same.
                    int nIndex = m_oVariables.IndexOf(oItem);
                    oUndoItems.Add(UndoObjectInfo.Create(EnumObjectEditType.Edit, nIndex, m_oVariables[nIndex]));

                    oItem.Length = nChildLength;
                    EntryVariableNumberList(oUndoVariableNumberList, oItem.Number);
                }

                //グリッドの focus 制御
                object oSelectItem = null;
                // The focus target is chosen before removal: scan forward from the focused row
                // handle for the first row that is not being removed.
                if (InfoView.IsLoaded && InfoView.grdView.GetFocusedItem(out int nFocusRowHandle, out _))
                {
                    for (int i = nFocusRowHandle; i < m_oVariables.Count; i++)
                    {
                        object oRow = InfoView.grdCtrl.GetRow(i);
                        if (!oRemoveItems.Contains<object>(oRow))
                        {
                            oSelectItem = oRow;
                            break;
                        }
                    }
                }

                // The index is looked up again for each item because earlier removals shift
                // positions, so each undo entry records the position at the moment of that
                // removal.
                foreach (var oRemoveItem in oRemoveItems)
                {
                    int nRemoveItemIndex = m_oVariables.IndexOf(oRemoveItem);

                    EntryVariableNumberList(oUndoVariableNumberList, oRemoveItem.Number);

                    oUndoItems.Add(UndoObjectInfo.Create(EnumObjectEditType.Remove, nRemoveItemIndex, m_oVariables[nRemoveItemIndex]));

                    m_oVariables.RemoveAt(nRemoveItemIndex);
                }

                // The grid is refreshed after all removals so the focus set below lands on a row
                // that still exists.
                if (InfoView.IsLoaded)
                {
                    InfoView.Refresh();

                    // 削除対象と等しくなかったら、Focusする。
                    if (oSelectItem != null)
                    {
                        // The row found before removal is still present, because it was picked as
                        // not being in oRemoveItems.
                        InfoView.grdView.SetGridFocus(oSelectItem);
                    }
                    else if (InfoView.grdCtrl.VisibleRowCount > 0)
                    {
                        // 後続の行が残らない場合、最後の行にフォーカスを合わせる。
                        var lastRowObject = InfoView.grdCtrl.GetRow(InfoView.grdCtrl.VisibleRowCount - 1);
                        // No later row survived, so focus falls back to the last visible row. With
                        // no rows at all, focus is left untouched.
                        InfoView.grdView.SetGridFocus(lastRowObject);
                    }
                }

                //戻す用
                BufferItem oBufferItem = MLDesign.Manager.Edit.CreateBufferItem(TypeName, GetString("UndoOperation.CutVariable"));
                // The undo entries gathered above become the buffer item that is handed to the
                // other views and registered last.
                oBufferItem.SetBufferItems(TypeName, MyUndoRedoItem.CreateBufferItem(oUndoItems));

                // The design view is told about the change for both layout and head/tail files; the input
                // view only for layouts.
                if (MLDesign.Manager.File.FileType == EnumFileType.Layout || MLDesign.Manager.File.FileType == EnumFileType.HeadTail)
                {
                    // An empty number list is not passed on.
                    if (oUndoVariableNumberList.Count > 0)
                    {
                        MLDesign.Manager.Design.VariableChanged(oUndoVariableNumberList, oBufferItem);
                    }
                }
                if (MLDesign.Manager.File.FileType == EnumFileType.Layout)
                {
                    if (oUndoVariableNumberList.Count > 0)
                    {
                        // The same buffer item is passed to both views, so their changes sit in
                        // one undo step with the grid edits.
                        MLDesign.Manager.Input.VariableChanged(oUndoVariableNumberList, oBufferItem);
                    }
                }

                // The undo buffer is registered only after the file state has been reloaded and
                // marked edited.
                MLDesign.Manager.File.LoadReferFiles(); // バーコード参照ファイルを再読み込み
                MLDesign.Manager.File.UpdateEdit();
                MLDesign.Manager.Edit.RegisterUndoBufferItem(oBufferItem);

                return EnumResult.OK;
            }
            catch (Exception ex)
            {
                // The second argument is passed as true on every failure path in this class part.
                HandleException(ex, true);
                return EnumResult.Error;
            }
        }

        /// <summary>
        /// 可変項目をコピー
        /// </summary>
        /// <param name="oVariables">可変アイテム</param>
        public EnumResult CopyVariable(List<VariableItem> oVariables)
        {
            // Copy leaves m_oVariables untouched, so it needs no HasVariables or membership check
            // and no undo entry.
            try
            {
                // Uses the same child expansion as cut, so a copied group carries its children to
                // a later paste.
                List<VariableItem> oCopyItems = GetChildItems(oVariables, out var _);

                // Stores the expanded list in the same clipboard format that PasteVariable looks
                // for.
                Clipboard.SetDataObject(oCopyItems, true);

                return EnumResult.OK;
            }
            catch (Exception ex)
            {
                HandleException(ex, true);
                return EnumResult.Error;
            }
        }

        /// <summary>
        /// 可変項目をペースト
        /// </summary>
        /// <param name="oVariableItem">可変アイテム</param>
        public EnumResult PasteVariable(VariableItem oVariableItem)
        {
            try
            {
                //可変項目情報有無
                if (!HasVariables)
                {
                    MessageBoxBase.ShowWarnningLevelMessage(GetString("MessageBoxText.W_VariableListOperation"));
                    return EnumResult.Error;
                }

                //クリップボードを取得する。
                IDataObject oDataObject = Clipboard.GetDataObject();
                // Without a data object on the clipboard there is nothing to read, so the paste
                // stops with a warning.
                if (oDataObject == null)
                {
                    MessageBoxBase.ShowWarnningLevelMessage(GetString("MessageBoxText.W_GetClipboard"));
                    return EnumResult.Error;
                }

                List<VariableItem> oPasteItems;
                // Only data stored as List<VariableItem> (the format cut and copy use) is
                // accepted; anything else on the clipboard is rejected.
                if (oDataObject.GetDataPresent(typeof(List<VariableItem>)))
                {
                    oPasteItems = oDataObject.GetData(typeof(List<VariableItem>)) as List<VariableItem>;
                }
                else
                {
                    MessageBoxBase.ShowWarnningLevelMessage(GetString("MessageBoxText.W_ClipboardItem"));
                    return EnumResult.Error;
                }

                if (MLDesign.Manager.File.FileType == EnumFileType.汎用基準)
                {
                    // For 汎用基準 files only 参照_汎用 items are kept. Iterating backwards lets RemoveAt
                    // drop entries without skipping the next one.
                    for (int i = oPasteItems.Count - 1; i >= 0; i--)
                    {
                        // 汎用では親要素のみを扱う
                        if (oPasteItems[i].Type != EnumVariableType.参照_汎用)
                        {
                            oPasteItems.RemoveAt(i);
                        }
                    }
                }

                //添付対象可変項目数 ※子は登録しない。
                int nPasteCount = oPasteItems.Where(oItem => !oItem.IsChild).Count();
                //可変項目情報数 + 添付対象可変項目数 ＞ 9999
                if (m_oVariables.GetParentVariableCount() + nPasteCount > 9999)
                {
                    // Reached when existing parents plus pasted parents exceed 9999, for example
                    // 9995 + 5 = 10000. Children do not count toward the limit.
                    MessageBoxBase.ShowWarnningLevelMessage(GetString("MessageBoxText.W_VariableOver"));
                    return EnumResult.Error;
                }

                VariableItem oTargetItem = oVariableItem;
                // A null target is allowed. A child target is refused because pasted items go
                // after a whole group, never inside one.
                if (oTargetItem != null && oTargetItem.IsChild)
                {
                    MessageBoxBase.ShowWarnningLevelMessage(GetString("MessageBoxText.W_PastePosition"));
                    return EnumResult.Error;
                }

                // 現在の可変項目名をすべて取得する。
                List<string> oNames = m_oVariables.GetNames();
                // Only parents are renamed. Each new name is added to oNames so two pasted items
                // with the same name cannot both receive one replacement name.
                foreach (VariableItem oPasteItem in oPasteItems)
                {
                    // 子は該当しない。
                    if (oPasteItem.IsChild)
                    {
                        continue;
                    }

                    if (oNames.Contains(oPasteItem.Name))
                    {
                        // 名前が現在の可変項目名にかぶる場合は、新しい名前を取得する。
                        if (!LibString.GetPasteName(oNames, oPasteItem.Name, 128, out string myNewName))
                        {
                            MessageBoxBase.ShowWarnningLevelMessage(GetString("MessageBoxText.W_GetPasteName"));
                            return EnumResult.Error;
                        }

                        // 名前を適用し、確定された名前で置き換える。
                        oPasteItem.Name = myNewName;
                        oNames.Add(myNewName);
                    }
                }

                // Numbering continues from the file's last variable number. It is written back
                // only after every check has passed.
                int nVariableNumber = MLDesign.Manager.File.MLFile.LastVariableNumber;

                // Loop state: nChild counts children of the current group; oGroupedVariableNumber
                // is the new number of the current parent, or null if that parent cannot have
                // children; oOldVariableNumber is that parent's number before renumbering.
                // oOldNumbers and oNewNumbers are parallel old→new maps.
                int nChild = 0;
                VariableNumber oGroupedVariableNumber = null;
                VariableNumber oOldVariableNumber = null;

                List<VariableNumber> oOldNumbers = new List<VariableNumber>();
                List<VariableNumber> oNewNumbers = new List<VariableNumber>();

                // Existing parent numbers. Each new number is added so that later pasted parents
                // cannot receive the same number.
                List<int> nVariableNumbers = m_oVariables.GetVariableParentNumbers();

                foreach (var oPasteItem in oPasteItems)
                {
                    if (oPasteItem.IsChild)
                    {
                        // A child must follow a Join/Symbol parent with the same old number,
                        // otherwise the paste fails. Example: parent 12 renumbered to 40 turns
                        // children 12.1 and 12.2 into 40.1 and 40.2.
                        if (oGroupedVariableNumber == null || oPasteItem.Number.Number != oOldVariableNumber.Number)
                        {
                            MessageBoxBase.ShowWarnningLevelMessage(GetString("MessageBoxText.W_PasteError"));
                            return EnumResult.Error;
                        }

                        nChild++;
                        oPasteItem.Number = new VariableNumber() { Number = oGroupedVariableNumber.Number, Child = nChild, };
                    }
                    else
                    {
                        // Asks LibNumber for a number in 1..2147483646 that is not in
                        // nVariableNumbers, given the last number used. Failure aborts the paste.
                        if(!LibNumber<int>.GetNewNumber(nVariableNumbers, 1, 2147483646, nVariableNumber, null, out int nNumber))
                        {
                            MessageBoxBase.ShowWarnningLevelMessage(GetString("MessageBoxText.W_PasteError"));
                            return EnumResult.Error;
                        }

                        nVariableNumber = nNumber;
                        nVariableNumbers.Add(nNumber);

                        oGroupedVariableNumber = new VariableNumber() { Number = nNumber, Child = 0, };
                        oOldNumbers.Add(oPasteItem.Number);
                        // A clone goes into oNewNumbers so the map entry is a separate object from
                        // the Number now assigned to the item.
                        oNewNumbers.Add(oGroupedVariableNumber.Clone() as VariableNumber);

                        // Kept even when the parent cannot group, so the child check above can
                        // still compare against it.
                        oOldVariableNumber = oPasteItem.Number;

                        oPasteItem.Number = oGroupedVariableNumber;

                        if (oPasteItem.Type != EnumVariableType.Join && oPasteItem.Type != EnumVariableType.Symbol)
                        {
                            // Only Join and Symbol parents may have children, so a later child finds this
                            // null and the paste is rejected.
                            oGroupedVariableNumber = null;
                        }
                        // Child numbering restarts at 1 for each new parent.
                        nChild = 0;

                    }
                }

                // Second pass: a child with a valid OriginalVariableNumber is a reference child.
                // It is replaced by a clone of the item it refers to, keeping its new child
                // number.
                for (int i = 0; i < oPasteItems.Count; i++)
                {
                    VariableItem oPasteItem = oPasteItems[i];
                    if (!oPasteItem.IsChild)
                    {
                        continue;
                    }

                    if (oPasteItem.OriginalVariableNumber == null || !oPasteItem.OriginalVariableNumber.IsValid)
                    {
                        continue;
                    }

                    //同時貼り付けの場合、一致するまで明細を探す。
                    VariableItem oRefItem = null;
                    // If the referenced item was pasted in the same batch, its old number maps
                    // through oNewNumbers to the renumbered pasted item. Otherwise it is looked up
                    // among the existing variables.
                    int nChildIndex = oOldNumbers.IndexOf(oPasteItem.OriginalVariableNumber);
                    if (nChildIndex >= 0)
                    {
                        oRefItem = oPasteItems
                            .Where(oVariable => oVariable.Number.Equals(oNewNumbers[nChildIndex]))
                            .FirstOrDefault();

                        // The referenced item must match the child in Type and Length, or the
                        // whole paste is refused.
                        if (oRefItem == null ||
                            oRefItem.Type != oPasteItem.Type || oRefItem.Length != oPasteItem.Length)
                        {
                            MessageBoxBase.ShowWarnningLevelMessage(GetString("MessageBoxText.W_PasteReferChildError"));
                            return EnumResult.Error;
                        }
                    }
                    else
                    {
                        oRefItem = m_oVariables.GetVariable(oPasteItem.OriginalVariableNumber);
                        if (oRefItem == null ||
                            oRefItem.Type != oPasteItem.Type || oRefItem.Length != oPasteItem.Length)
                        {
                            MessageBoxBase.ShowWarnningLevelMessage(GetString("MessageBoxText.W_PasteReferChildError"));
                            return EnumResult.Error;
                        }
                    }

                    VariableItem oClonedItem = oRefItem.Clone() as VariableItem;
                    oClonedItem.Number = oPasteItem.Number.Clone() as VariableNumber;

                    // The clone points back at the referenced item under that item's current,
                    // possibly new, number.
                    oClonedItem.OriginalVariableNumber = oRefItem.Number.Clone() as VariableNumber;

                    oPasteItems[i] = oClonedItem;
                }

                List<VariableNumber> oUndoVariableNumberList = new List<VariableNumber>();
                ArrayOfUndoObjectInfo oUndoItems = new ArrayOfUndoObjectInfo();

                // IndexOf gives -1 for a null or missing target, so insertion starts at 0. The
                // loop then steps over the target's children. Example: target at 3 with children
                // at 4 and 5 and a parent at 6 gives an insert at 6.
                int nTargetIndex = m_oVariables.IndexOf(oTargetItem) + 1;

                //選択行のグループ行の末尾に追加する。
                for (; nTargetIndex <= m_oVariables.Count - 1; nTargetIndex++)
                {
                    if (!m_oVariables[nTargetIndex].IsChild)
                    {
                        break;
                    }
                }

                //最後に添付した可変項目
                VariableItem oLastItem = null;

                //可変項目情報に添付する
                foreach (var oPasteItem in oPasteItems)
                {
                    if (nTargetIndex < 0)
                    {
                        nTargetIndex = 0;
                    }

                    //貼り付けられた項目用の編集情報ストアを初期化
                    oPasteItem.InitSaveValue();

                    // Each Add undo entry stores the index used at insertion. Indices rise one by
                    // one, so the pasted order is kept.
                    oUndoItems.Add(UndoObjectInfo.Create(EnumObjectEditType.Add, nTargetIndex, oPasteItem));

                    m_oVariables.Insert(nTargetIndex, oPasteItem);

                    EntryVariableNumberList(oUndoVariableNumberList, oPasteItem.Number);

                    nTargetIndex++;

                    oLastItem = oPasteItem;
                }
                //グリッドをリフレッシュ、Focus移動
                if (InfoView.IsLoaded)
                {
                    InfoView.Refresh();
                    // Focus moves to the last inserted item, the end of the pasted block.
                    InfoView.grdView.SetGridFocus(oLastItem);
                }
                //戻す用
                BufferItem oBufferItem = MLDesign.Manager.Edit.CreateBufferItem(TypeName, GetString("UndoOperation.PasteVariable"));
                oBufferItem.SetBufferItems(TypeName, MyUndoRedoItem.CreateBufferItem(oUndoItems));

                // Stores the highest number handed out so a later paste continues from it.
                MLDesign.Manager.File.MLFile.LastVariableNumber = nVariableNumber;

                // The design view gets the change for Layout and HeadTail files; the input view
                // below only for Layout.
                if (MLDesign.Manager.File.FileType == EnumFileType.Layout || MLDesign.Manager.File.FileType == EnumFileType.HeadTail)
                {
                    if (oUndoVariableNumberList.Count > 0)
                    {
                        MLDesign.Manager.Design.VariableChanged(oUndoVariableNumberList, oBufferItem);
                    }
                }
                if (MLDesign.Manager.File.FileType == EnumFileType.Layout)
                {
                    if (oUndoVariableNumberList.Count > 0)
                    {
                        MLDesign.Manager.Input.VariableChanged(oUndoVariableNumberList, oBufferItem);
                    }
                }

                // Reloading and marking edited happen before the undo buffer is registered, as in
                // cut.
                MLDesign.Manager.File.LoadReferFiles(); // バーコード参照ファイルを再読み込み
                MLDesign.Manager.File.UpdateEdit();
                MLDesign.Manager.Edit.RegisterUndoBufferItem(oBufferItem);

                return EnumResult.OK;
            }
            catch (Exception ex)
            {
                HandleException(ex, true);
                return EnumResult.Error;
            }
        }
        #endregion
    }
}
