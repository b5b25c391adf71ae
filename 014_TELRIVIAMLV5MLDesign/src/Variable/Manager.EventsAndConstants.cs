/*
 * Keeps the manager's variable list, m_oVariables, matched to the open file and to undo and redo,
 * along with the constants and undo record types that work needs. Opening a layout, head/tail or
 * global file takes the file's Variables as the list and may refresh the non-null front and back
 * design objects against local and global lists. Other file types and closing set the list to
 * null, and either result goes to VariableInfoView. Save-as on a head/tail file resizes
 * layout-name system variables to the new name's byte length. Undo applies records tagged All,
 * Objects or GlobalFilePath and stores their inverse in the redo item, which Redo then replays.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.IO;
using TELRIVIA.MLV5.MLDesign.Variable.UI.View;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.UndoRedo.Data;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;
using TELRIVIA.MLV5.Common.Table;
using ManagerBase = TELRIVIA.MLV5.Common.Variable.ManagerBase;

namespace TELRIVIA.MLV5.MLDesign.Variable
{
    /// <summary>
    /// 変数管理クラス
    /// </summary>
    public partial class Manager : ManagerBase
    {
        #region イベントハンドラ

        /// <summary>
        /// ファイルオープン時のイベントハンドラ
        /// </summary>
        /// <param name="sFilePath">ファイルパス</param>
        /// <param name="eFileType">ファイルタイプ</param>
        /// <param name="oMLFile">MLファイル</param>
        private void File_Opened(string sFilePath, EnumFileType eFileType, MLFile oMLFile)
        {
            // One try covers every step, so any failure is handed to HandleException with false
            // instead of escaping the file-open event. That includes a null Variables list, a
            // throwing design object or a missing DesignSettings chain. Work done before the throw
            // is not rolled back: m_oVariables may already hold the new list while
            // VariableInfoView still shows the old one, because the view is set only at the very
            // end.
            try
            {
                // ヘッドファイル、データファイル等の場合、変数情報を保持する
                if (eFileType == EnumFileType.Layout || eFileType == EnumFileType.HeadTail || eFileType == EnumFileType.Global)
                {
                    // 変数一覧情報を更新する
                    m_oVariables = oMLFile.Variables;

                    // Only the Count of this list of numbers is read below. A file with zero
                    // variables skips the whole design-object refresh, while the list and the view
                    // are still updated. If the file's Variables is null, this Select call throws,
                    // and the handler goes straight to HandleException without touching the view.
                    var aVariableNumbers = m_oVariables.Select(oItem => { return oItem.Number; }).ToList();
                    // The check reads the file type from the manager's current file rather than
                    // from eFileType, so only layout and head/tail files get the object refresh, even
                    // though a global file still loads the list.
                    if ((MLDesign.Manager.File.FileType == EnumFileType.HeadTail || MLDesign.Manager.File.FileType == EnumFileType.Layout) && aVariableNumbers.Count > 0)
                    {
                        // Both lists start as null so the refresh below can still run when a
                        // lookup fails; UpdateVariableSetting then receives null for whatever
                        // could not be read.
                        ArrayOfVariable oFrontVariables = null;
                        // This Global-reference list is passed as UpdateVariableSetting's second
                        // argument, both for front objects and for back objects.
                        ArrayOfVariable oBackVariables = null;
                        // If the Local lookup throws, the Global lookup is never attempted and
                        // both lists stay null. If only the Global lookup throws, the Local list
                        // is kept and the Global list stays null. Either way the empty catch lets
                        // the design objects be refreshed with what was read.
                        try
                        {
                            // The Local-reference list becomes UpdateVariableSetting's first
                            // argument. The variable names say front and back, but the lists are
                            // split by reference scope, not by side.
                            oFrontVariables = MLDesign.Manager.Variable.GetVariables(EnumVariableReference.Local);
                            // Both lookups go through MLDesign.Manager.Variable rather than using
                            // m_oVariables directly, so the design objects get the lists that
                            // lookup returns and not the raw file list assigned above.
                            oBackVariables = MLDesign.Manager.Variable.GetVariables(EnumVariableReference.Global);
                        }
                        catch
                        {
                            // 例外が発生しても処理を続ける
                        }

                        #region レイアウトの表面オブジェクトに設定された変数情報を最新状態に更新する。

                        // NullCheck
                        if (MLDesign.Manager.File.MLFile.DesignSettings != null)
                        {
                            // Each level of the chain, DesignSettings, then FrontSettings, then
                            // DesignObjects, is checked for null. A layout with no front side or
                            // no front objects simply skips this loop instead of throwing.
                            if (MLDesign.Manager.File.MLFile.DesignSettings.FrontSettings != null && MLDesign.Manager.File.MLFile.DesignSettings.FrontSettings.DesignObjects != null)
                            {
                                // 表面オブジェクトに対して変数変更時の処理を行う
                                foreach (DesignObject oDesignObject in MLDesign.Manager.File.MLFile.DesignSettings.FrontSettings.DesignObjects)
                                {
                                    // A null entry in the object collection is passed over, so one
                                    // empty slot does not stop the rest of the front objects from
                                    // being refreshed.
                                    if (oDesignObject == null) { continue; }

                                    // On each object, VariableChanged runs first and
                                    // UpdateVariableSetting second, so the object gets the change
                                    // notice before it receives the current lists. An exception
                                    // from either call ends the whole handler. Later front
                                    // objects, all back objects and the view update are then
                                    // skipped.
                                    oDesignObject.VariableChanged();
                                    // Every object gets the same two list references; nothing here
                                    // copies them per object.
                                    oDesignObject.UpdateVariableSetting(oFrontVariables, oBackVariables);
                                }
                            }
                        }

                        #endregion

                        #region レイアウトの裏面オブジェクトに設定された変数情報を最新状態に更新する。

                        // NullCheck
                        if (MLDesign.Manager.File.MLFile.DesignSettings != null)
                        {
                            // The back side gets the same guarded walk as the front, over
                            // BackSettings. It runs only after the front loop has finished, so a
                            // throw on the front side leaves every back object unrefreshed.
                            if (MLDesign.Manager.File.MLFile.DesignSettings.BackSettings != null && MLDesign.Manager.File.MLFile.DesignSettings.BackSettings.DesignObjects != null)
                            {
                                // 裏面オブジェクトに対して変数変更時の処理を行う
                                foreach (DesignObject oDesignObject in MLDesign.Manager.File.MLFile.DesignSettings.BackSettings.DesignObjects)
                                {
                                    // A null back entry is skipped, the same as on the front side.
                                    if (oDesignObject == null) { continue; }

                                    // Same order on the back side: the change notice comes first,
                                    // then the settings update with the shared lists.
                                    oDesignObject.VariableChanged();
                                    // Back objects receive the same Local and Global lists as
                                    // front objects. No separate back-side lookup is made.
                                    oDesignObject.UpdateVariableSetting(oFrontVariables, oBackVariables);
                                }
                            }
                        }

                        #endregion
                    }

                }
                else
                {
                    // 変数情報をクリアする
                    m_oVariables = null;
                }

                // 変数情報ビューに設定する
                VariableInfoView.Instance.Variables = m_oVariables;
            }
            catch (Exception oException)
            {
                // 例外ログ出力、ユーザ通知
                HandleException(oException, false);
            }
        }

        /// <summary>
        /// 名前を付けて保存時のイベントハンドラ
        /// </summary>
        /// <param name="sOldFilePath">変更前のファイルパス</param>
        /// <param name="sNewFilePath">新規ファイルパス</param>
        /// <param name="oMLFile">MLファイル</param>
        public void File_SavedAs(string sOldFilePath, string sNewFilePath, MLFile oMLFile)
        {
            // Only a head/tail file's save-as changes anything; for every other file type the
            // handler returns without effect. Worked case: for a new path Labels\Item01.hed,
            // Path.GetFileNameWithoutExtension gives Item01. The byte count MLEncoding.LenB
            // returns for that name under the file's code page becomes the Length of each System
            // variable whose SystemType is LayoutName, so two such variables both get the same
            // value. A null m_oVariables makes the Where call throw into HandleException.
            try
            {
                // ヘッドファイルの場合
                if (oMLFile.FileType == EnumFileType.HeadTail)
                {
                    // 元ファイル名変数に関係する入力禁止エリア変数を
                    // 更新したかを保持するリスト
                    var aUpdatedVariables = new List<VariableNumber>();

                    // 入力禁止変数を取得する
                    foreach (VariableItem oVariable in m_oVariables.Where(oVariable => oVariable.Type == EnumVariableType.System && oVariable.SystemSettings.SystemType == EnumSystemType.LayoutName))
                    {
                        // 更新した変数として覚える
                        aUpdatedVariables.Add(oVariable.Number.Clone() as VariableNumber);

                        // バイト数取得用
                        MLEncoding oMLEncoding = new MLEncoding(MLDesign.Manager.File.CodePageName);

                        // 入力禁止変数を対象に、変数の長さを保存先のファイル名のバイト数に合わせる
                        oVariable.Length = oMLEncoding.LenB(Path.GetFileNameWithoutExtension(sNewFilePath));
                    }

                    // The design refresh and the view refresh run once, after all matching
                    // variables have been resized. They run only when at least one LayoutName
                    // system variable was found. Passing null as the second argument of
                    // VariableChanged means only the numbers collected above are reported.
                    if (aUpdatedVariables.Count > 0)
                    {
                        // 入力禁止変数が更新されているので、データ更新時の共通処理を呼ぶ
                        MLDesign.Manager.Design.VariableChanged(aUpdatedVariables, null);

                        // 変数情報ビューを更新する
                        VariableInfoView.Instance.Refresh();
                    }
                }
            }
            catch (Exception oException)
            {
                // 例外ログ出力、ユーザ通知
                HandleException(oException, false);
            }
        }

        /// <summary>
        /// ファイルクローズ時のイベントハンドラ
        /// </summary>
        /// <param name="oMLFile">MLファイル</param>
        private void File_Closed(MLFile oMLFile)
        {
            // Closing clears the list and sends null to VariableInfoView whatever the type of the
            // closed file. The undo, redo and save-as paths here that read m_oVariables need a
            // later file-open to load it again.
            try
            {
                // 変数情報をクリアする
                m_oVariables = null;

                // 変数情報ビューに設定する
                VariableInfoView.Instance.Variables = m_oVariables;
            }
            catch (Exception oException)
            {
                // 例外ログ出力、ユーザ通知
                HandleException(oException, false);
            }
        }

        /// <summary>
        /// Undo時のイベントハンドラ
        /// </summary>
        /// <param name="oUndoItem">バッファアイテム</param>
        /// <param name="oRedoItem">バッファアイテム</param>
        /// <param name="nUndoLoop">Undo実行回数</param>
        /// <param name="nUndoCount">Undo対象の操作回数</param>
        private void UndoRedo_Undo(BufferItem oUndoItem, BufferItem oRedoItem, int nUndoLoop, int nUndoCount)
        {
            // Only the entries stored under this manager's TypeName are read from the buffer item.
            // Records that other functions placed in the same item are left to their own handlers.
            try
            {
                // この機能の操作リストを取り出す
                var aUndoItems = oUndoItem.GetFunctionItems(TypeName);
                // The foreach casts each entry to MyUndoRedoItem, and its Type picks one of three
                // branches. An entry whose Data has an unexpected runtime type fails the pattern
                // check in its branch and is passed over.
                foreach (MyUndoRedoItem oItem in aUndoItems)
                {
                    // All marks a snapshot of the whole list, so this branch replaces the list
                    // wholesale rather than item by item.
                    if (oItem.Type == EnumBufferType.All)
                    {
                        // The snapshot for redo is taken from the live list before Clear runs, so
                        // it holds the list as it was just before this undo.
                        if (oItem.Data is ArrayOfVariable aOfVariable)
                        {
                            // Undo待避用の情報としてRedoに対して変数情報を設定する
                            oRedoItem.SetBufferItems(TypeName, MyUndoRedoItem.CreateBufferItem(m_oVariables));

                            // 変数情報を置き換える
                            m_oVariables.Clear();
                            // The stored snapshot is walked in its own order, so the restored list
                            // keeps the positions it had when the snapshot was made.
                            foreach (VariableItem oVariableItem in aOfVariable)
                            {
                                // The live list gets a clone of each stored item rather than the
                                // buffer's own objects, so the record held in the undo buffer
                                // keeps separate objects from the list being edited.
                                m_oVariables.Add(oVariableItem.Clone() as VariableItem);
                            }

                            // 変数情報ビューの更新
                            if (InfoView != null)
                            {
                                // InfoView may be null, and then only the data changes. This view
                                // is InfoView, not the VariableInfoView.Instance that the file
                                // handlers set.
                                InfoView.Refresh();
                            }
                        }
                    }
                    else if (oItem.Type == EnumBufferType.Objects)
                    {
                        // Objects marks per-item records of adds, edits and removes. Each record
                        // is reversed in place, and its inverse is collected in aRedoObjectInfo.
                        if (oItem.Data is ArrayOfUndoObjectInfo aUndoObjectInfos)
                        {
                            // The redo records collect here and reach the redo item only after the
                            // whole loop and refresh. A throw partway through leaves the redo item
                            // without any of them, while the records already reversed stay applied
                            // to the list.
                            var aRedoObjectInfo = new ArrayOfUndoObjectInfo();

                            // Records are walked from last to first, so position-based steps
                            // unwind in reverse of the order they were recorded. For records [A,
                            // B, C], undo applies C, B, A and appends inverses in that order, [C',
                            // B', A']. Redo also walks backwards, so it applies A', B', C', which
                            // is the original order.
                            for (int nIndex = aUndoObjectInfos.Count - 1; nIndex >= 0; nIndex--)
                            {
                                // Each record carries its edit type, the index it was recorded at
                                // and a copy of the variable. Which of these are used depends on
                                // the branch below.
                                UndoObjectInfo oUndoObjectInfo = aUndoObjectInfos[nIndex];

                                // 元に戻す操作対象が追加の場合は削除する
                                if (oUndoObjectInfo.Type == EnumObjectEditType.Add)
                                {
                                    // For an undone add, the stored item supplies only its Number.
                                    // The live variable with that number is the one removed,
                                    // whatever its current position.
                                    var oTable = oUndoObjectInfo.Data.Clone() as VariableItem;
                                    // GetVariable looks the variable up by Number, so the undo
                                    // does not depend on the recorded Index having stayed valid.
                                    var oDelOldTable = m_oVariables.GetVariable(oTable.Number);
                                    // The position is taken from the current list because other
                                    // records undone earlier in this walk may have shifted it.
                                    var nIndexValueTable = m_oVariables.IndexOf(oDelOldTable);
                                    // The redo record keeps the position the item had just before
                                    // removal, so a redo of the add puts it back in the same
                                    // place. Create stores a clone, so removing the live item does
                                    // not affect the record.
                                    aRedoObjectInfo.Add(UndoObjectInfo.Create(EnumObjectEditType.Add, nIndexValueTable, m_oVariables[nIndexValueTable]));
                                    // Removal is by position, using the index just found, rather
                                    // than by the stored Index.
                                    m_oVariables.RemoveAt(nIndexValueTable);
                                }
                                // 元に戻す操作対象が変更の場合は変更する
                                else if (oUndoObjectInfo.Type == EnumObjectEditType.Edit)
                                {
                                    // For an undone edit, the stored item holds the value from
                                    // before the edit. It replaces the live variable that has the
                                    // same Number.
                                    var oTable = oUndoObjectInfo.Data.Clone() as VariableItem;

                                    // Indexがずれているかもしれないのでこの時点で検索
                                    var oEditOldTable = m_oVariables.GetVariable(oTable.Number);
                                    // If variables were added or removed since the edit was
                                    // recorded, the position found here can differ from the stored
                                    // Index.
                                    var nIndexValueTable = m_oVariables.IndexOf(oEditOldTable);
                                    // The current, edited value is saved for redo before it is
                                    // overwritten, and Create clones it so the overwrite does not
                                    // reach the record.
                                    aRedoObjectInfo.Add(UndoObjectInfo.Create(EnumObjectEditType.Edit, nIndexValueTable, m_oVariables[nIndexValueTable]));
                                    // The list receives the clone made above rather than the
                                    // record's own object.
                                    m_oVariables[nIndexValueTable] = oTable;
                                }
                                // 元に戻す操作対象が削除の場合はその位置に追加する
                                else if (oUndoObjectInfo.Type == EnumObjectEditType.Remove)
                                {
                                    // For an undone remove, the stored Index is used directly. The
                                    // reverse walk has already undone every later record, so the
                                    // list is back in the shape it had when the variable was
                                    // removed.
                                    var oTable = oUndoObjectInfo.Data.Clone() as VariableItem;
                                    // Insert puts the variable back at its old position and shifts
                                    // the later variables down by one.
                                    m_oVariables.Insert(oUndoObjectInfo.Index, oTable);

                                    // The redo record reads back the variable just inserted at
                                    // that index, so a later redo of the remove can find it by
                                    // Number.
                                    aRedoObjectInfo.Add(UndoObjectInfo.Create(EnumObjectEditType.Remove, oUndoObjectInfo.Index, m_oVariables[oUndoObjectInfo.Index]));
                                }
                            }

                            // 変数情報ビューの更新
                            if (InfoView != null)
                            {
                                // The view is refreshed once, after every record has been applied,
                                // not once per record.
                                InfoView.Refresh();
                            }

                            //  Undo待避用の情報としてRedoに対して変数情報を設定する
                            oRedoItem.SetBufferItems(TypeName, MyUndoRedoItem.CreateBufferItem(aRedoObjectInfo));
                        }
                    }
                    else if (oItem.Type == EnumBufferType.GlobalFilePath)
                    {
                        // 変更を行う前に現在のグローバル情報ファイルパスを取得する
                        if (oItem.Data is string sGlobalFilePath)
                        {
                            // The current global information file path is saved into the redo item
                            // first, and only then is the stored path written back. The home
                            // commands then re-evaluate whether they can run. If the stored Data
                            // is null, the is-string check fails and neither step happens, so a
                            // null earlier path is never restored.
                            oRedoItem.SetBufferItems(TypeName, MyUndoRedoItem.CreateBufferItem(MLDesign.Manager.File.MLFile.DesignSettings.GlobalInformationFile));
                            // 元に戻す操作として取得したグローバル情報ファイルパスを設定する
                            MLDesign.Manager.File.MLFile.DesignSettings.GlobalInformationFile = sGlobalFilePath;

                            // コマンドの実行可否を更新する
                            MLDesign.Manager.Window.Main.ViewModel.HomeCommand.AllCommandCanExecute();
                        }
                    }
                }
            }
            catch (Exception oException)
            {
                // 例外ログ出力、ユーザ通知
                HandleException(oException, false);
            }
        }

        /// <summary>
        /// Redo時のイベントハンドラ
        /// </summary>
        /// <param name="oBufferItem">バッファアイテム</param>
        /// <param name="nRedoLoop">Redo実行回数</param>
        /// <param name="nRedoCount">Redo対象の操作回数</param>
        private void UndoRedo_Redo(BufferItem oBufferItem, int nRedoLoop, int nRedoCount)
        {
            // Redo reads the TypeName entries from a single buffer item and applies them directly.
            // Unlike Undo, it builds no counterpart record of what it replaces.
            try
            {
                // この機能の操作リストを取り出す
                var aRedoItems = oBufferItem.GetFunctionItems(TypeName);
                // Each entry is cast to MyUndoRedoItem and dispatched on its Type, with the same
                // three branches as Undo.
                foreach (MyUndoRedoItem oItem in aRedoItems)
                {
                    // A full snapshot replaces the list without saving the current contents first.
                    if (oItem.Type == EnumBufferType.All)
                    {
                        // The snapshot here is the one Undo stored through CreateBufferItem, so it
                        // is the list as it stood before that undo.
                        if (oItem.Data is ArrayOfVariable aOfVariable)
                        {
                            // 変数情報を置き換える
                            m_oVariables.Clear();
                            // Items are added in snapshot order, keeping their positions.
                            foreach (VariableItem oVariableItem in aOfVariable)
                            {
                                // As in Undo, the list receives clones rather than the buffer's
                                // own items.
                                m_oVariables.Add(oVariableItem.Clone() as VariableItem);
                            }

                            // 変数情報ビューの更新
                            if (InfoView != null)
                            {
                                // Only the InfoView is refreshed, and only when it is present.
                                InfoView.Refresh();
                            }
                        }
                    }
                    else if (oItem.Type == EnumBufferType.Objects)
                    {
                        // These are the records Undo collected: Add and Remove carry the
                        // variable's position at undo time, and Edit carries the value to restore.
                        // A Remove is redone by finding the variable by Number and removing it, so
                        // the stored index is not used for that case.
                        if (oItem.Data is ArrayOfUndoObjectInfo aUndoObjectInfos)
                        {
                            // Because Undo appended its records in reverse, walking backwards here
                            // replays the operations in the order they were first made.
                            for (int nIndex = aUndoObjectInfos.Count - 1; nIndex >= 0; nIndex--)
                            {
                                // Each record is read by position and dispatched on its edit type.
                                UndoObjectInfo oUndoObjectInfo = aUndoObjectInfos[nIndex];

                                // やり直す操作対象が追加の場合は挿入する
                                if (oUndoObjectInfo.Type == EnumObjectEditType.Add)
                                {
                                    // 該当データを挿入
                                    var oTable = oUndoObjectInfo.Data.Clone() as VariableItem;
                                    // Redoing an add reinserts the variable at the index it had
                                    // when Undo removed it. That index fits because the records
                                    // before it in this walk have already brought the list back to
                                    // the state it had then.
                                    m_oVariables.Insert(oUndoObjectInfo.Index, oTable);
                                }
                                // やり直す操作対象が変更の場合は変更後の値にする
                                else if (oUndoObjectInfo.Type == EnumObjectEditType.Edit)
                                {
                                    // 該当データのインデックスを特定
                                    var oTable = oUndoObjectInfo.Data.Clone() as VariableItem;

                                    // Indexがずれているかもしれないのでこの時点で検索
                                    var oEditOldTable = m_oVariables.GetVariable(oTable.Number);
                                    // Redoing an edit replaces the live variable that has the same
                                    // Number with the stored value. Undo saved that value as it
                                    // stood after the edit.
                                    var nIndexValueTable = m_oVariables.IndexOf(oEditOldTable);

                                    // 該当データを変更後の値に置き換える
                                    m_oVariables[nIndexValueTable] = oTable;
                                }
                                // やり直す操作対象が削除の場合は削除する
                                else if (oUndoObjectInfo.Type == EnumObjectEditType.Remove)
                                {
                                    // 削除対象のデータ
                                    var oTable = oUndoObjectInfo.Data.Clone() as VariableItem;

                                    // Indexがずれているかもしれないのでこの時点で検索
                                    var oDelOldTable = m_oVariables.GetVariable(oTable.Number);

                                    // 該当データを削除する
                                    m_oVariables.Remove(oDelOldTable);
                                }
                            }

                            // 変数情報ビューの更新
                            if (InfoView != null)
                            {
                                // The view is refreshed once, after all records have been applied.
                                InfoView.Refresh();
                            }

                        }
                    }
                    else if (oItem.Type == EnumBufferType.GlobalFilePath)
                    {
                        // やり直し情報として、保持しているグローバル情報ファイルパスを設定する
                        if (oItem.Data is string sGlobalFilePath)
                        {
                            // Redo writes the stored path straight into DesignSettings without
                            // saving the current one, then re-evaluates the home commands. A null
                            // stored path fails the is-string check and is skipped.
                            MLDesign.Manager.File.MLFile.DesignSettings.GlobalInformationFile = sGlobalFilePath;

                            // コマンドの実行可否を更新する
                            MLDesign.Manager.Window.Main.ViewModel.HomeCommand.AllCommandCanExecute();
                        }
                    }
                }
            }
            catch (Exception oException)
            {
                // 例外ログ出力、ユーザ通知
                HandleException(oException, false);
            }
        }

        #endregion

        /// <summary>
        /// 定数クラス
        /// </summary>
        private class Const
        {
            /// <summary>
            /// リソースファイル名
            /// </summary>
            public const string ResourceFile = @"Variable/String.xaml";

            /// <summary>
            /// 最大変数数
            /// </summary>
            public const int MaxVariable = 9999;

            /// <summary>
            /// 最大参照階層
            /// </summary>
            public const int MaxLevel = 999;

            /// <summary>
            /// 最大文字列長
            /// </summary>
            public const int MaxVariableLength = 30000;

            /// <summary>
            /// 連結子項目設定 最大項目数
            /// </summary>
            public const int JoinChildItemMax = 999;

            /// <summary>
            /// 判定値別変数出力 最大項目数
            /// </summary>
            public const int JudgeValueItemMax = 9999;

            /// <summary>
            /// 各GS1-128のApplicationIdentifire
            /// </summary>
            public struct AI
            {
                /// <summary>
                /// The identifiers are strings rather than numbers so that the leading zero in
                /// values such as 01 and 00, and each code's exact digit count, are kept.
                /// </summary>
                public const string GTIN = @"01";
                public const string SerialNumber = @"21";
                public const string SSCC = @"00";
                public const string GRAI = @"8003";
                public const string GIAI = @"8004";
            }

            /// <summary>
            /// リソースキー
            /// </summary>
            public struct ResourceKeys
            {
                /// <summary>
                /// Save-check message keys. Each value is the struct name, a dot and the field
                /// name. The struct holds only constants and serves to group them under
                /// Const.ResourceKeys.
                /// </summary>
                public struct CanSaveMessage
                {

                    /// <summary>
                    /// ★コピー変数設定で参照変数が存在しないとき
                    /// </summary>
                    public const string W_CopyVariableNoExist = @"CanSaveMessage.W_CopyVariableNoExist";

                    /// <summary>
                    /// ★コピー変数設定で参照先変数が存在しないときに対象のコピー対象系変数が無効になるとき
                    /// </summary>
                    public const string W_CopyVariableInvalid = @"CanSaveMessage.W_CopyVariableInvalid";

                    /// <summary>
                    /// ★コピー変数設定で参照する変数が対象の変数より以前に処理されないとき
                    /// </summary>
                    public const string W_CopyVariablePositionError = @"CanSaveMessage.W_CopyVariablePositionError";

                    /// <summary>
                    /// ★連結子項目設定の参照した連結子項目が存在しないとき
                    /// </summary>
                    public const string W_JoinChildNoExist = @"CanSaveMessage.W_JoinChildNoExist";

                    /// <summary>
                    /// ★連結子項目設定の参照先連結子項目が存在しないときに対象の連結子項目系変数が無効になるとき
                    /// </summary>
                    public const string W_JoinChildInvalid = @"CanSaveMessage.W_JoinChildInvalid";

                    /// <summary>
                    /// ★連結子項目設定で変数の参照を繰り返し、変数参照が再帰的に適用される長さが最大桁数を超えるとき
                    /// </summary>
                    public const string W_JoinChildLength = @"CanSaveMessage.W_JoinChildLength";

                    /// <summary>
                    /// ★相互チェック設定で照合変数が存在しないとき
                    /// </summary>
                    public const string W_CrossCheckVariableNoExist = @"CanSaveMessage.W_CrossCheckVariableNoExist";

                    /// <summary>
                    /// ★相互チェック設定で照合先変数が存在しないときに対象の相互チェック系変数が無効になるとき
                    /// </summary>
                    public const string W_CrossCheckVariableInvalid = @"CanSaveMessage.W_CrossCheckVariableInvalid";

                    /// <summary>
                    /// ★変数リンク設定で対象変数リストに相手変数中に含まれる変数が存在しないとき
                    /// </summary>
                    public const string W_LinkVariableNoExist = @"CanSaveMessage.W_LinkVariableNoExist";

                    /// <summary>
                    /// ★変数リンク設定で対象変数リストの相手変数リストを相互参照しないとき
                    /// </summary>
                    public const string W_LinkVariableInvalid = @"CanSaveMessage.W_LinkVariableInvalid";

                    /// <summary>
                    /// ★判定値別変数出力設定で参照した判定設定項目が存在しないとき
                    /// </summary>
                    public const string W_JudgeItemNoExist = @"CanSaveMessage.W_JudgeItemNoExist";

                    /// <summary>
                    /// ★判定値別変数出力設定の参照先判定設定項目が存在しないときに対象の判定値別変数出力系変数が無効になるとき
                    /// </summary>
                    public const string W_JudgeItemInvalid = @"CanSaveMessage.W_JudgeItemInvalid";

                    /// <summary>
                    /// ★変数参照で参照先変数が存在しないとき
                    /// </summary>
                    public const string W_ReferencedVariableNoExist = @"CanSaveMessage.W_ReferencedVariableNoExist";

                    /// <summary>
                    /// ★変数参照で参照先変数が存在しないときに対象の基準ラベル系変数が無効になるとき
                    /// </summary>
                    public const string W_ReferencedVariableInvalid = @"CanSaveMessage.W_ReferencedVariableInvalid";

                    /// <summary>
                    /// ★変数参照の参照先変数に対してフォーマットの整合性が取れなくて無効になるとき
                    /// </summary>
                    public const string W_ReferencedVariableInvalidFormat = @"CanSaveMessage.W_ReferencedVariableInvalidFormat";

                    /// <summary>
                    /// ★増加値変数設定で参照する変数が対象の変数より以前に処理されないとき
                    /// </summary>
                    public const string W_IncreaseVariableNoExist = @"CanSaveMessage.W_IncreaseVariableNoExist";

                    /// <summary>
                    /// ★増加値変数設定の参照先の増加値変数設定が存在しないときに対象の増加値変数系変数が無効になるとき
                    /// </summary>
                    public const string W_IncreaseVariableInvalid = @"CanSaveMessage.W_IncreaseVariableInvalid";

                    /// <summary>
                    /// ★数値加減算設定で参照した数値加減算設定が存在しないとき
                    /// </summary>
                    public const string W_AddVariableNoExist = @"CanSaveMessage.W_AddVariableNoExist";

                    /// <summary>
                    /// ★数値加減算設定の参照先の数値加減算設定が存在しないときに対象の数値加減算設定系変数が無効になるとき
                    /// </summary>
                    public const string W_AddVariableInvalid = @"CanSaveMessage.W_AddVariableInvalid";

                    /// <summary>
                    /// ★計算設定で参照する変数が対象の変数より以前に処理されないとき
                    /// </summary>
                    public const string W_ExpressionVariableNoExist = @"CanSaveMessage.W_ExpressionVariableNoExist";

                    /// <summary>
                    /// ★計算設定で参照先の計算設定が存在しないときに対象の計算設定系変数が無効になるとき
                    /// </summary>
                    public const string W_ExpressionVariableInvalid = @"CanSaveMessage.W_ExpressionVariableInvalid";

                    /// <summary>
                    /// ★計算設定変数を本体設定の計算前にソートした結果計算前のタイプではなくなるとき
                    /// </summary>
                    public const string W_ExpressionVariablePositionError = @"CanSaveMessage.W_ExpressionVariablePositionError";

                    /// <summary>
                    /// ★チェック桁変数で参照する変数が対象の変数より以前に処理されないとき
                    /// </summary>
                    public const string W_CheckDigitVariableNoExist = @"CanSaveMessage.W_CheckDigitVariableNoExist";

                    /// <summary>
                    /// ★チェック桁変数に参照する変数が変数でないまたは数値入力でないとき
                    /// </summary>
                    public const string W_CheckDigitVariableInvalid = @"CanSaveMessage.W_CheckDigitVariableInvalid";

                    /// <summary>
                    /// ★チェック桁変数はチェック桁参照する変数とは別の項目でなければ使えないとき
                    /// </summary>
                    public const string W_CheckDigitVariablePositionError = @"CanSaveMessage.W_CheckDigitVariablePositionError";

                    /// <summary>
                    /// ★価格チェック変数で参照する変数が対象の変数より以前に処理されないとき
                    /// </summary>
                    public const string W_PriceCheckVariableNoExist = @"CanSaveMessage.W_PriceCheckVariableNoExist";

                    /// <summary>
                    /// ★価格チェック変数の参照先が存在しないときに対象の価格チェック系変数が無効になるとき
                    /// </summary>
                    public const string W_PriceCheckVariableInvalid = @"CanSaveMessage.W_PriceCheckVariableInvalid";

                    /// <summary>
                    /// ★価格チェック変数の参照先のタイプが違い価格チェック桁数チェックが使用できないとき
                    /// </summary>
                    public const string W_PriceCheckVariablePositionError = @"CanSaveMessage.W_PriceCheckVariablePositionError";

                    /// <summary>
                    /// ★価格端数処理変数で参照する変数が対象の変数より以前に処理されないとき
                    /// </summary>
                    public const string W_PriceRoundVariableNoExist = @"CanSaveMessage.W_PriceRoundVariableNoExist";

                    /// <summary>
                    /// ★価格端数処理の参照先が存在しないときに対象の価格端数処理系変数が無効になるとき
                    /// </summary>
                    public const string W_PriceRoundVariableInvalid = @"CanSaveMessage.W_PriceRoundVariableInvalid";

                    /// <summary>
                    /// ★価格端数処理変数の参照先のタイプが違い価格端数処理が使用できないとき
                    /// </summary>
                    public const string W_PriceRoundVariablePositionError = @"CanSaveMessage.W_PriceRoundVariablePositionError";

                    /// <summary>
                    /// ★条件で参照する変数が対象の変数より以前に処理されないとき
                    /// </summary>
                    public const string W_ConditionVariableNoExist = @"CanSaveMessage.W_ConditionVariableNoExist";

                    /// <summary>
                    /// ★条件の参照した変数が対象の変数に最も近い前回値系でないまたは変数重複でないとき
                    /// </summary>
                    public const string W_ConditionVariableInvalid = @"CanSaveMessage.W_ConditionVariableInvalid";

                    /// <summary>
                    /// ★条件の参照した変数が対象の変数より前に存在しないまたは変数重複でないとき
                    /// </summary>
                    public const string W_ConditionVariablePositionError = @"CanSaveMessage.W_ConditionVariablePositionError";

                    /// <summary>
                    /// ★条件の条件真時に参照する変数が対象の変数より以前に処理されないとき
                    /// </summary>
                    public const string W_ConditionTrueVariableNoExist = @"CanSaveMessage.W_ConditionTrueVariableNoExist";

                    /// <summary>
                    /// ★条件の参照した条件真時変数が存在しないとき
                    /// </summary>
                    public const string W_ConditionTrueVariableInvalid = @"CanSaveMessage.W_ConditionTrueVariableInvalid";

                    /// <summary>
                    /// ★条件の条件偽時に参照する変数が対象の変数より以前に処理されないとき
                    /// </summary>
                    public const string W_ConditionFalseVariableNoExist = @"CanSaveMessage.W_ConditionFalseVariableNoExist";

                    /// <summary>
                    /// ★条件の参照した条件偽時変数が存在しないとき
                    /// </summary>
                    public const string W_ConditionFalseVariableInvalid = @"CanSaveMessage.W_ConditionFalseVariableInvalid";

                    /// <summary>
                    /// ★GS1-128で参照したAIの構成が存在しないとき
                    /// </summary>
                    public const string W_AIItemNoExist = @"CanSaveMessage.W_AIItemNoExist";

                    /// <summary>
                    /// ★GS1-128のAIの構成元となるAIの構成が変更されたときに参照先が適切でなくなるとき
                    /// </summary>
                    public const string W_AIItemInvalid = @"CanSaveMessage.W_AIItemInvalid";

                    /// <summary>
                    /// ★GS1-128のAIの設定元のシンボル印字対象系変数が共同印字となっていないとき
                    /// </summary>
                    public const string W_AIItemPositionError = @"CanSaveMessage.W_AIItemPositionError";

                    /// <summary>
                    /// ★GS1-128のAI設定不正
                    /// </summary>
                    public const string W_AIConfigError = @"CanSaveMessage.W_AIConfigError";

                    /// <summary>
                    /// ★参照した変数テーブル機能の変換キーが存在しないとき
                    /// </summary>
                    public const string W_ConvertKeyNoExist = @"CanSaveMessage.W_ConvertKeyNoExist";

                    /// <summary>
                    /// ★変数テーブル機能の変換キーが変更され対象の変数テーブル機能の変数が無効になるとき
                    /// </summary>
                    public const string W_ConvertKeyInvalid = @"CanSaveMessage.W_ConvertKeyInvalid";

                    /// <summary>
                    /// ★参照した変数RFID機能のGTINが存在しないとき
                    /// </summary>
                    public const string W_RFIDVariableGTINNoExist = @"CanSaveMessage.W_RFIDVariableGTINNoExist";

                    /// <summary>
                    /// ★RFID機能のGTINが変更され対象の変数RFID機能の変数が無効になるとき
                    /// </summary>
                    public const string W_RFIDVariableGTINInvalid = @"CanSaveMessage.W_RFIDVariableGTINInvalid";

                    /// <summary>
                    /// ★参照した変数RFID機能のSerialNumberが存在しないとき
                    /// </summary>
                    public const string W_RFIDVariableSerialNumberNoExist = @"CanSaveMessage.W_RFIDVariableSerialNumberNoExist";

                    /// <summary>
                    /// ★RFID機能のSerialNumberが変更され対象の変数RFID機能の変数が無効になるとき
                    /// </summary>
                    public const string W_RFIDVariableSerialNumberInvalid = @"CanSaveMessage.W_RFIDVariableSerialNumberInvalid";


                    /// <summary>
                    /// ★参照した変数RFID機能のSSCCが存在しないとき
                    /// </summary>
                    public const string W_RFIDVariableSSCCNoExist = @"CanSaveMessage.W_RFIDVariableSSCCNoExist";

                    /// <summary>
                    /// ★RFID機能のSSCCが変更され対象の変数RFID機能の変数が無効になるとき
                    /// </summary>
                    public const string W_RFIDVariableSSCCInvalid = @"CanSaveMessage.W_RFIDVariableSSCCInvalid";


                    /// <summary>
                    /// ★参照した変数RFID機能のGRAIが存在しないとき
                    /// </summary>
                    public const string W_RFIDVariableGRAINoExist = @"CanSaveMessage.W_RFIDVariableGRAINoExist";

                    /// <summary>
                    /// ★RFID機能のGRAIが変更され対象の変数RFID機能の変数が無効になるとき
                    /// </summary>
                    public const string W_RFIDVariableGRAIInvalid = @"CanSaveMessage.W_RFIDVariableGRAIInvalid";


                    /// <summary>
                    /// ★参照した変数RFID機能のGIAIが存在しないとき
                    /// </summary>
                    public const string W_RFIDVariableGIAINoExist = @"CanSaveMessage.W_RFIDVariableGIAINoExist";

                    /// <summary>
                    /// ★RFID機能のGIAIが変更され対象の変数RFID機能の変数が無効になるとき
                    /// </summary>
                    public const string W_RFIDVariableGIAIInvalid = @"CanSaveMessage.W_RFIDVariableGIAIInvalid";



                    /// <summary>
                    /// ★参照した変数RFID機能のFilterValueが存在しないとき
                    /// </summary>
                    public const string W_RFIDVariableFilterValueNoExist = @"CanSaveMessage.W_RFIDVariableFilterValueNoExist";

                    /// <summary>
                    /// ★RFID機能のFilterValueが変更され対象の変数RFID機能の変数が無効になるとき
                    /// </summary>
                    public const string W_RFIDVariableFilterValueInvalid = @"CanSaveMessage.W_RFIDVariableFilterValueInvalid";
                }

                /// <summary>
                /// Header name keys, one for each kind of input: text, barcode, two-dimensional
                /// code, composite symbol and graphic.
                /// </summary>
                public struct HeadName
                {

                    /// <summary>
                    /// Text input has three keys, for plain input, sequence and date-time.
                    /// </summary>
                    public const string TextInput = @"HeadName.TextInput";
                    public const string TextSequence = @"HeadName.TextSequence";
                    public const string TextDateTime = @"HeadName.TextDateTime";
                    /// <summary>
                    /// Barcode input has four keys; the GS1 DataBar, GS1-128 and Code 128 kinds
                    /// each get their own key apart from plain barcode input.
                    /// </summary>
                    public const string BarcodeInput = @"HeadName.BarcodeInput";
                    public const string BarcodeGs1Databar = @"HeadName.BarcodeGs1Databar";
                    public const string BarcodeGs1128 = @"HeadName.BarcodeGs1128";
                    public const string BarcodeCode128 = @"HeadName.BarcodeCode128";
                    public const string TwoDimensionCodeInput = @"HeadName.TwoDimensionCodeInput";
                    public const string CompositeSymbolInput = @"HeadName.CompositeSymbolInput";
                    public const string GraphicInput = @"HeadName.GraphicInput";
                }

                /// <summary>
                /// This group holds a single key, for the layout's default name.
                /// </summary>
                public struct Layout
                {
                    /// <summary>
                    /// レイアウトのデフォルト名
                    /// </summary>
                    public const string DefaultName = @"Layout.DefaultName";
                }

                /// <summary>
                /// Message box keys. Several of them carry the same not-found summary, yet each has
                /// its own key value.
                /// </summary>
                public struct MessageBoxText
                {
                    /// <summary>
                    /// 変数数が超過しました。
                    /// </summary>
                    public const string W_VariableOver = @"MessageBoxText.W_VariableOver";

                    /// <summary>
                    /// 同一変数情報存在確認時
                    /// 1次元ハンドル対象外＋ヘッド印字＋テールファイル固定を変数登録しますか？
                    /// </summary>
                    public const string Q_RegistVariableContinue = @"MessageBoxText.Q_RegistVariableContinue";

                    /// <summary>
                    /// ヘッド印字とテール印字の変数を同時に登録することはできません。
                    /// </summary>
                    public const string W_AddVariableHeadTail = @"MessageBoxText.W_AddVariableHeadTail";

                    /// <summary>
                    /// 変数系変数・オブジェクト系変数・初期値系変数 はコンパクトフラッシュメモリでは使用できません。
                    /// </summary>
                    public const string W_AddVariableCompact = @"MessageBoxText.W_AddVariableCompact";

                    /// <summary>
                    /// 変数操作は正しく行なわれませんでした。
                    /// </summary>
                    public const string W_VariableListOperation = @"MessageBoxText.W_VariableListOperation";

                    /// <summary>
                    /// 変数挿入位置（行）が変数一覧より大きい変数数なので挿入できません。
                    /// </summary>
                    public const string W_InsertPosition = @"MessageBoxText.W_InsertPosition";

                    /// <summary>
                    /// 変数の貼付位置（行）が変数一覧より大きい変数数なので貼付できません。
                    /// </summary>
                    public const string W_PastePosition = @"MessageBoxText.W_PastePosition";

                    /// <summary>
                    /// 貼付する変数名を入力してください
                    /// </summary>
                    public const string W_GetPasteName = @"MessageBoxText.W_GetPasteName";

                    /// <summary>
                    /// 変数の情報を取得できませんでした
                    /// </summary>
                    public const string W_GetClipboard = @"MessageBoxText.W_GetClipboard";

                    /// <summary>
                    /// 貼付しようとした変数が変数名：({0}) 変数№：{1}を参照しています。
                    /// </summary>
                    public const string W_ClipboardItem = @"MessageBoxText.W_ClipboardItem";

                    /// <summary>
                    /// 貼付しようとした変数が変数の参照先として参照している変数が変数名：（{0}) 変数№：{1}と変数の№が同じ変数を参照しています。または変数№：を参照しなくてもよい変数種別です。
                    /// </summary>
                    public const string W_PasteError = @"MessageBoxText.W_PasteError";

                    /// <summary>
                    /// 貼付しようとした変数が変数の参照先として参照している変数と同じであるか参照しなくてよい変数を参照しているので貼付できません。
                    /// </summary>
                    public const string W_PasteReferChildError = @"MessageBoxText.W_PasteReferChildError";
                    /// <summary>
                    /// 削除しようとした変数が見つかりませんでした。
                    /// </summary>
                    public const string W_RemoveNotFound = @"MessageBoxText.W_RemoveNotFound";

                    /// <summary>
                    /// 移動対象の変数を削除すると
                    /// {0}変数の移動予約は解除されます。
                    /// </summary>
                    public const string I_RemoveChild = @"MessageBoxText.I_RemoveChild";
                    /// <summary>
                    /// 指定の変数を変数登録情報から削除します。よろしいですか？
                    /// </summary>
                    public const string Q_RemoveSingle = @"MessageBoxText.Q_RemoveSingle";
                    /// <summary>
                    /// 複数の変数が指定されています。よろしいですか？
                    /// </summary>
                    public const string Q_RemoveMultiple = @"MessageBoxText.Q_RemoveMultiple";

                    /// <summary>
                    /// 参照していた親要素が見つかりませんでした
                    /// </summary>
                    public const string W_TargetNotFound = @"MessageBoxText.W_TargetNotFound";

                    /// <summary>
                    /// 参照している位置情報が見つかりませんでした。
                    /// </summary>
                    public const string W_CopyTargetVariableNotFound = @"MessageBoxText.W_CopyTargetVariableNotFound";

                    /// <summary>
                    /// 参照していた位置情報が見つかりませんでした。
                    /// </summary>
                    public const string W_JoinChildReferenceNotFound = @"MessageBoxText.W_JoinChildReferenceNotFound";

                    /// <summary>
                    /// 参照していた位置情報が見つかりませんでした。
                    /// </summary>
                    public const string W_CrossCheckTargetVariableNotFound = @"MessageBoxText.W_CrossCheckTargetVariableNotFound";

                    /// <summary>
                    /// 参照していた位置情報が見つかりませんでした。
                    /// </summary>
                    public const string W_LinkTargetVariableNotFound = @"MessageBoxText.W_LinkTargetVariableNotFound";

                    /// <summary>
                    /// 参照していた位置情報が見つかりませんでした。
                    /// </summary>
                    public const string W_JudgeTargetVariableNotFound = @"MessageBoxText.W_JudgeTargetVariableNotFound";

                    /// <summary>
                    /// 参照していた位置情報が見つかりませんでした。
                    /// </summary>
                    public const string W_ReferenceTargetVariableNotFound = @"MessageBoxText.W_ReferenceTargetVariableNotFound";

                    /// <summary>
                    /// 参照していた位置情報が見つかりませんでした。
                    /// </summary>
                    public const string W_IncreaseTargetVariableNotFound = @"MessageBoxText.W_IncreaseTargetVariableNotFound";

                    /// <summary>
                    /// 参照していた位置情報が見つかりませんでした。
                    /// </summary>
                    public const string W_PassTimeTargetVariableNotFound = @"MessageBoxText.W_PassTimeTargetVariableNotFound";

                    /// <summary>
                    /// 参照していた位置情報が見つかりませんでした。
                    /// </summary>
                    public const string W_OperationTargetVariableNotFound = @"MessageBoxText.W_OperationTargetVariableNotFound";

                    /// <summary>
                    /// 参照していた位置情報が見つかりませんでした。
                    /// </summary>
                    public const string W_CheckDigitTargetVariableNotFound = @"MessageBoxText.W_CheckDigitTargetVariableNotFound";

                    /// <summary>
                    /// 参照していた位置情報が見つかりませんでした。
                    /// </summary>
                    public const string W_PriceRoundTargetVariableNotFound = @"MessageBoxText.W_PriceRoundTargetVariableNotFound";

                    /// <summary>
                    /// 参照していた位置情報が見つかりませんでした。
                    /// </summary>
                    public const string W_PriceCheckCodeTargetVariableNotFound = @"MessageBoxText.W_PriceCheckCodeTargetVariableNotFound";

                    /// <summary>
                    /// 参照していた位置情報が見つかりませんでした。
                    /// </summary>
                    public const string W_ConditionVariableNotFound = @"MessageBoxText.W_ConditionVariableNotFound";

                    /// <summary>
                    /// 参照していた位置情報が見つかりませんでした。
                    /// </summary>
                    public const string W_ConditionTrueVariableNotFound = @"MessageBoxText.W_ConditionTrueVariableNotFound";

                    /// <summary>
                    /// 参照していた位置情報が見つかりませんでした。
                    /// </summary>
                    public const string W_ConditionFalseVariableNotFound = @"MessageBoxText.W_ConditionFalseVariableNotFound";

                    /// <summary>
                    /// 選択中の番号が設定可能な連結子項目がありません。
                    /// </summary>
                    public const string W_SymbolChildReferenceNotFound = @"MessageBoxText.W_SymbolChildReferenceNotFound";
                    /// <summary>
                    /// 選択中の番号が設定可能なRFID情報書込設定がありません。
                    /// </summary>
                    public const string W_RfidChildReferenceNotFound = @"MessageBoxText.W_SymbolChildReferenceNotFound";
                    /// <summary>
                    /// 選択中の変数テーブル機能の該当する変数がありません。
                    /// </summary>
                    public const string W_TableConvertKeyNotFound = @"MessageBoxText.W_TableConvertKeyNotFound";

                    /// <summary>
                    /// AI定義ファイルがありません。
                    /// </summary>
                    public const string W_GetAISettingInfo = @"MessageBoxText.W_GetAISettingInfo";

                    /// <summary>
                    /// 変数の長さが正しくありません
                    /// </summary>
                    public const string W_VariableLength = @"MessageBoxText.W_VariableLength";

                    /// <summary>
                    /// 変数一覧情報からの新規変数番号が取得できません。
                    /// </summary>
                    public const string W_GetNewNumber = @"MessageBoxText.W_GetNewNumber";

                    /// <summary>
                    /// GS1-128でAIの制限文字種の変換ができませんでした。
                    /// </summary>
                    public const string W_AIConfiguration = @"MessageBoxText.W_AIConfiguration";
                }

                /// <summary>
                /// The single key here gives the text used when date-time addition is set to no
                /// addition.
                /// </summary>
                public struct PassTimeSettings
                {
                    /// <summary>
                    /// 日時加減算 を「加算なし」にしたときのテキスト値
                    /// 加算なし
                    /// </summary>
                    public const string NoAddition = @"PassTimeSettings.NoAddition";
                }

                /// <summary>
                /// Two header-name keys, one for fixed strings and one for special characters.
                /// </summary>
                public struct SpecialName
                {
                    /// <summary>
                    /// 固定文字列のヘッダ項目名
                    /// </summary>
                    public const string FixString = @"SpecialName.FixString";
                    /// <summary>
                    /// 特殊文字設定のヘッダ項目名
                    /// </summary>
                    public const string Character = @"SpecialName.Character";
                }

                /// <summary>
                /// Keys that name undo operations, one for each kind of variable-list change,
                /// including choosing the global information file.
                /// </summary>
                public struct UndoOperation
                {
                    /// <summary>
                    /// 変数追加
                    /// </summary>
                    public const string AddVariable = @"UndoOperation.AddVariable";

                    /// <summary>
                    /// 変数変更
                    /// </summary>
                    public const string UpdateVariable = @"UndoOperation.UpdateVariable";

                    /// <summary>
                    /// 変数挿入
                    /// </summary>
                    public const string InsertVariable = @"UndoOperation.InsertVariable";
                    /// <summary>
                    /// 変数切り取り
                    /// </summary>
                    public const string CutVariable = @"UndoOperation.CutVariable";
                    /// <summary>
                    /// 変数貼付
                    /// </summary>
                    public const string PasteVariable = @"UndoOperation.PasteVariable";

                    /// <summary>
                    /// 変数削除
                    /// </summary>
                    public const string RemoveVariable = @"UndoOperation.RemoveVariable";

                    /// <summary>
                    /// 一括設定変数操作
                    /// </summary>
                    public const string BatchVariable = @"UndoOperation.BatchVariable";

                    /// <summary>
                    /// グローバル情報ファイル選択
                    /// </summary>
                    public const string SelectGlobal = @"UndoOperation.SelectGlobal";
                }
            }

            /// <summary>
            /// 変数名
            /// </summary>
            public struct VariableName
            {
                /// <summary>
                /// The variable name limit is 128. It is separate from MaxVariableLength, which is
                /// 30000.
                /// </summary>
                public const int MaxLength = 128;
            }
        }

        /// <summary>
        /// Undo,Redo対象がオブジェクトのときのクラス
        /// </summary>
        private class UndoObjectInfo
        {
            /// <summary>
            /// 操作のタイプ
            /// </summary>
            public EnumObjectEditType Type { get; set; }

            /// <summary>
            /// 操作対象のインデックス
            /// </summary>
            public int Index { get; set; }

            /// <summary>
            /// 操作対象の変数情報
            /// </summary>
            public VariableItem Data { get; set; }

            /// <summary>
            /// 自身のクローンを返す
            /// </summary>
            /// <returns></returns>
            public UndoObjectInfo Clone()
            {
                // Type and Index are value types and are copied directly.
                var oClone = new UndoObjectInfo()
                {
                    Type = this.Type,
                    Index = this.Index,
                };
                // Data is cloned only when present, so a record with no variable can still be
                // cloned without throwing.
                if (this.Data != null)
                {
                    // The copy gets its own item from VariableItem.Clone rather than sharing the
                    // source's item.
                    oClone.Data = this.Data.Clone() as VariableItem;
                }
                else
                {
                    // A missing Data stays null in the copy.
                    oClone.Data = null;
                }
                // The returned record is separate from the original, so changing one record's Type
                // or Index does not change the other.
                return oClone;
            }

            /// <summary>
            /// このクラスを生成して返す
            /// </summary>
            /// <param name="eType">操作タイプ</param>
            /// <param name="nIndex">操作対象のインデックス</param>
            /// <param name="oVariableItem">操作対象のデータ</param>
            /// <returns></returns>
            static public UndoObjectInfo Create(EnumObjectEditType eType, int nIndex, VariableItem oVariableItem)
            {
                // Create always clones the given item, so the record is not tied to a list entry
                // that may later be edited or removed. Unlike Clone, it has no null check, so a
                // null item throws here.
                return new UndoObjectInfo()
                {
                    Type = eType,
                    Index = nIndex,
                    Data = oVariableItem.Clone() as VariableItem,
                };
            }
        }

        /// <summary>
        /// Undo,Redo対象がオブジェクトのときのリスト
        /// </summary>
        private class ArrayOfUndoObjectInfo : List<UndoObjectInfo>
        {
            /// <summary>
            /// 自身のCloneを返す
            /// </summary>
            public ArrayOfUndoObjectInfo Clone()
            {
                // The copy starts empty and receives one cloned record for each source record.
                var oCloneArrayOfUndoObjectInfo = new ArrayOfUndoObjectInfo();
                // Records are visited in list order, so the copy keeps the order that the backward
                // walks in Undo and Redo rely on.
                foreach (var item in this)
                {
                    // Each record goes through UndoObjectInfo.Clone, so its variable is cloned as
                    // well.
                    oCloneArrayOfUndoObjectInfo.Add(item.Clone());
                }
                // The result shares no record objects with the source list.
                return oCloneArrayOfUndoObjectInfo;
            }
        }
        /// <summary>
        /// Undo,Redo対象のリスト要素クラス
        /// </summary>
        private class MyUndoRedoItem
        {
            /// <summary>
            /// Undo,Redo対象のタイプ
            /// </summary>
            public EnumBufferType Type { get; set; }

            /// <summary>
            /// Undo,Redo対象のデータ
            /// </summary>
            public object Data { get; set; }

            /// <summary>
            /// 全体置き換えのバッファ項目をつくる
            /// </summary>
            /// <param name="oVariables">変数情報のリスト</param>
            public static List<object> CreateBufferItem(ArrayOfVariable oVariables)
            {
                // バッファに記録されるリストを初期化する
                var oBufferItem = new List<object>();

                // 各機能の情報を持つ入れ物を用意する
                var ExistWhatsNewItem = new MyUndoRedoItem();

                // どの情報なのかを設定する
                ExistWhatsNewItem.Type = EnumBufferType.All;

                // 変数情報を設定する
                ExistWhatsNewItem.Data = oVariables.Clone();

                // 機能の情報をリストに加える
                oBufferItem.Add(ExistWhatsNewItem);

                // The returned list always holds exactly one MyUndoRedoItem tagged All. Its Data
                // comes from oVariables.Clone() at the moment of this call, which is why Undo
                // calls this before it clears the live list.
                return oBufferItem;
            }

            /// <summary>
            /// 対象操作置き換えのバッファ項目をつくる
            /// </summary>
            /// <param name="oUndoObjectInfos">操作対象の情報</param>
            public static List<object> CreateBufferItem(ArrayOfUndoObjectInfo oUndoObjectInfos)
            {
                // バッファに記録されるリストを初期化する
                var oBufferItem = new List<object>();

                // 各機能の情報を持つ入れ物を用意する
                var ExistWhatsNewItem = new MyUndoRedoItem();

                // どの情報なのかを設定する
                ExistWhatsNewItem.Type = EnumBufferType.Objects;

                // 操作対象の情報を設定する
                ExistWhatsNewItem.Data = oUndoObjectInfos.Clone();

                // 機能の情報をリストに加える
                oBufferItem.Add(ExistWhatsNewItem);

                // Same one-element shape, tagged Objects. Data is a record-by-record copy made by
                // ArrayOfUndoObjectInfo.Clone, so the caller can go on changing its own list.
                return oBufferItem;
            }

            /// <summary>
            /// グローバルファイル置き換えのバッファ項目をつくる
            /// </summary>
            /// <param name="sGlobalFilePath">変更前のグローバルファイルパス</param>
            public static List<object> CreateBufferItem(string sGlobalFilePath)
            {
                // バッファに記録されるリストを初期化する
                var oBufferItem = new List<object>();

                // 各機能の情報を持つ入れ物を用意する
                var ExistWhatsNewItem = new MyUndoRedoItem();

                // どの情報なのかを設定する
                ExistWhatsNewItem.Type = EnumBufferType.GlobalFilePath;

                // グローバルファイルパスを設定する
                ExistWhatsNewItem.Data = sGlobalFilePath;

                // 機能の情報をリストに加える
                oBufferItem.Add(ExistWhatsNewItem);

                // Tagged GlobalFilePath. The string is stored as is, since strings are immutable.
                // A null path is stored too, but both handlers' is-string checks then skip it.
                return oBufferItem;
            }

        }
    }       
}
