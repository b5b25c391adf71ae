/*
 * Runs the sort feature's settings dialogs and keeps the open file's sort settings in step with
 * undo and redo. The constructor loads the sort string resources. InitializeEvents hooks file
 * creation, opening and closing, which point the inherited SortSettings at the current file's
 * settings or at null, and it hooks the edit undo and redo events. The editing menu methods
 * SetAssign and SetJudge give their dialog clones; only on an OK result do they begin an undo
 * object, register the current settings, swap in the edited clones and commit in a finally block.
 * Edit_Undo and Edit_Redo later replay the buffered entries by edit type (Remove, Assign or Judge)
 * directly against SortSettings.
 */
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.Sort;
using TELRIVIA.MLV5.Common.Sort.Data;
using TELRIVIA.MLV5.Common.UndoRedo;
using TELRIVIA.MLV5.Common.UndoRedo.Data;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.MLSort.Sort.UI.Dialog;
using TELRIVIA.MLV5.MLSort.Sort.UI.View;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TELRIVIA.MLV5.MLSort.Sort
{
    /// <summary>
    /// ソートの管理
    /// </summary>
    public class Manager : ManagerBase
    {
        #region 定数

        /// <summary>
        /// 定数定義
        /// </summary>
        private class Const
        {
            /// <summary>
            /// リソースキー
            /// </summary>
            public struct ResourceKey
            {
                /// <summary>
                /// メッセージボックスのテキスト
                /// </summary>
                public struct MessageBoxText
                {
                    /// <summary>
                    /// ソート登録継続確認メッセージ
                    /// </summary>
                    public const string Q_RegistSortContinue = "MessageBoxText.Q_RegistSortContinue";
                }
            }
        }
        #endregion

        #region フィールド

        /// <summary>
        /// ダイアログ起動時のアンドゥ・リドゥ管理オブジェクト
        /// </summary>
        DialogUndoRedoManager m_oDialogUndoRedoManager = new DialogUndoRedoManager();
        #endregion

        #region プロパティ
        /// <summary>
        /// UIを格納したコントロール
        /// </summary>
        public Sort.UI.View.SortItemView InfoView
        {
            // Returns the shared SortItemView instance rather than holding a view of its own, so
            // readers of this property see the same control that SetAssign refreshes after an OK
            // result.
            get { return Sort.UI.View.SortItemView.Instance; }
        }
        #endregion

        #region 初期設定

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Manager()
        {
            // リソース設定
            var element = new System.Windows.FrameworkElement();
            // The string dictionary is attached to a throwaway FrameworkElement only so it can be
            // handed to SetRecource as one object; the element is not kept by this class.
            element.Resources = LibResource.GetDictionary("Sort/String.xaml");
            SetRecource(element);
        }

        /// <summary>
        /// 初期設定
        /// </summary>
        /// <returns>true：成功、false：失敗</returns>
        public override bool Initialize(out string sError)
        {
            // sError is cleared first, but base.Initialize also assigns it through its out
            // parameter, so the caller gets whatever text the base class leaves there, on success
            // or on failure.
            sError = string.Empty;

            // 基本クラスの初期設定
            if (!base.Initialize(out sError))
            {
                // A base failure ends the method here with false; this override adds no setup of
                // its own beyond the base call.
                return false;
            }

            return true;
        }

        /// <summary>
        /// イベントの初期化
        /// </summary>
        public void InitializeEvents()
        {
            // ファイル新規作成イベントの登録
            MLSort.Manager.File.Created   += new MLSort.File.CreatedEventHandler(File_Created);
            // ファイルを開いたときイベント登録
            MLSort.Manager.File.Opened    += new MLSort.File.OpenedEventHandler(File_Opened);
            // ファイルを閉じたときイベント登録
            MLSort.Manager.File.Closed    += new MLSort.File.ClosedEventHandler(File_Closed);
            // アンドゥ時イベント登録
            MLSort.Manager.Edit.Undo      += new TELRIVIA.MLV5.Common.UndoRedo.UndoEventHandler(Edit_Undo);
            // リドゥ時イベント登録
            MLSort.Manager.Edit.Redo      += new TELRIVIA.MLV5.Common.UndoRedo.RedoEventHandler(Edit_Redo);
        }

        #endregion

        #region 公開関数

        #region メニュー

        #region [照合設定]

        /// <summary>
        /// [照合設定]
        /// </summary>
        public EnumResult SetAssign()
        {
            // Error is the starting value, so an exception thrown before ShowDialog returns makes
            // the method report Error.
            var eResult = EnumResult.Error;
            // Stays null unless the dialog returns OK; the finally block commits only a non-null
            // undo object, so cancelled or failed dialogs leave no undo step behind.
            ManagerBase.UndoObject oUndoObject = null;

            try
            {
                // The dialog works on clones of the layout infos, the layout judge info and the
                // input objects, so nothing live changes unless the OK branch copies them back.
                ArrayOfLayoutInfo oLayoutInfosBF = SortSettings.LayoutInfos.Clone() as ArrayOfLayoutInfo;
                LayoutJudgeInfo oLayoutJudgeInfoBF = SortSettings.LayoutJudgeInfo.Clone() as LayoutJudgeInfo;
                ArrayOfInputObject oInputObjectsBF = (MLSort.Manager.Input.GetInputSettings().InputObjects.Clone() as ArrayOfInputObject);
                bool bCancelFlg;
                // The dialog's constructor reports through bCancelFlg whether it can go ahead;
                // when the flag is set the method returns Error without showing the dialog and
                // without calling HandleException, though the finally block still resets the
                // cursor.
                var oSetAssign = new Sort.UI.Dialog.SetAssign(oLayoutInfosBF, oLayoutJudgeInfoBF, oInputObjectsBF, out bCancelFlg);
                // The shared dialog undo/redo manager is lent to the dialog only while it is open.
                oSetAssign.DialogUndoRedoManager = this.m_oDialogUndoRedoManager;

                // 処理キャンセルフラグがオンの時は、処理を中断する
                if (bCancelFlg)
                {
                    return EnumResult.Error;
                }

                Exception oException;
                // ShowDialog returns the result and passes the dialog's own exception back through
                // oException, which is used only in the Error case.
                eResult = oSetAssign.ShowDialog(out oException);
                // Detached as soon as the dialog closes, whatever the result, so the shared
                // manager no longer refers to the closed dialog.
                this.m_oDialogUndoRedoManager.Dialog = null;

                // Only OK and Error are handled; any other result falls through with no edit and
                // is returned unchanged.
                switch (eResult)
                {
                    case EnumResult.OK:
                        // 処理中はマウスを待ち状態にする
                        System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;

                        // Begins one undo step of type Assign, labelled with the base string for
                        // "Assign.Setting"; the input additions and removals below write into
                        // oUndoObject.Buffer, so they belong to this same step.
                        oUndoObject = ManagerBase.UndoObject.Begin(MLSort.Manager.Sort.GetBaseString("Assign.Setting"), EnumObjectEditType.Assign);
                        // The current settings are handed to the undo object before LayoutInfos
                        // and LayoutJudgeInfo are replaced on the next lines; the Assign branch of
                        // Edit_Undo later restores from the stored SortSettingData.
                        oUndoObject.Add(MLSort.Manager.Sort.SortSettings);

                        SortSettings.LayoutInfos = oLayoutInfosBF;
                        SortSettings.LayoutJudgeInfo = oLayoutJudgeInfoBF;

                        // 照合設定に登録されてないかつ、照合設定に存在しなくなったInputObjectのみ、ズレ検査情報へ登録
                        foreach (var oInput in oInputObjectsBF.OfType<TELRIVIA.MLV5.Common.Input.Data.Input>())
                        {
                            if (!MLSort.Manager.Input.GetInputSettings().InputObjects.Any(oElement => oElement.ObjectID == oInput.ObjectID))
                            {
                                MLSort.Manager.Input.AddInputSort(oInput, oUndoObject.Buffer);
                            }
                        }

                        // 照合設定に存在しなくなったInputObjectを削除
                        var oUnnecessaryItems = new List<TELRIVIA.MLV5.Common.Input.Data.Input>();
                        // Removals are gathered into a separate list first so the live
                        // InputObjects collection is not changed while it is being enumerated.
                        foreach (var oInput in MLSort.Manager.Input.GetInputSettings().InputObjects.OfType<TELRIVIA.MLV5.Common.Input.Data.Input>())
                        {
                            if (!oInputObjectsBF.Any(oElement => oElement.ObjectID == oInput.ObjectID))
                            {
                                oUnnecessaryItems.Add(oInput);
                            }
                        }
                        // The removal undo info is recorded into the same buffer before
                        // RemoveInputObjects runs; with an empty list both calls receive no items.
                        MLSort.Manager.Input.CreateSortUndoInfos(EnumObjectEditType.Remove, oUnnecessaryItems, oUndoObject.Buffer);
                        MLSort.Manager.Input.GetInputSettings().InputObjects.RemoveInputObjects(oUnnecessaryItems);

                        // 照合設定表示領域の更新
                        SortItemView.Instance.Refresh();

                        // ファイル情報を更新し、編集表示を更新
                        MLSort.Manager.File.UpdateEdit();
                        break;
                    case EnumResult.Error:
                        // The exception reported by the dialog itself is passed on here; eResult
                        // stays Error and is returned.
                        HandleException("Message.E_SetAssign", oException, true);
                        break;
                }
            }
            catch (Exception oExcp)
            {
                // Exceptions from cloning, dialog construction or the OK branch land here; eResult
                // keeps the value it already had, so an exception thrown while applying an OK
                // result still returns OK.
                HandleException("Message.E_SetAssign", oExcp, true);
            }
            finally
            {
                if (oUndoObject != null)
                {
                    // Commit runs even when the OK branch threw part way, so whatever was already
                    // added to the undo object is still committed as one step.
                    TELRIVIA.MLV5.Common.Sort.ManagerBase.UndoObject.Commit(oUndoObject);
                }

                // ズレ検査でマウスが待ち状態になるので強制的に通常状態にする
                System.Windows.Input.Mouse.OverrideCursor = null;
            }
            return eResult;
        }

        /// <summary>
        /// [ソート登録を続ける(はい)]
        /// </summary>
        public bool RegistSortQuestionContinue()
        {
            // Shows a yes/no question with the resource text under Q_RegistSortContinue and the
            // caption "#AppName#"; only a Yes answer yields true, every other result yields false.
            return TELRIVIA.MLV5.Controls.MessageBoxBase.ShowQuestionLevelMessage(GetString(Const.ResourceKey.MessageBoxText.Q_RegistSortContinue),
                                                                              System.Windows.MessageBoxButton.YesNo,
                                                                              Caption: "#AppName#") == System.Windows.MessageBoxResult.Yes;
        }
        #endregion

        #region [連番設定]
        /// <summary>
        /// [連番設定]
        /// </summary>
        /// <param name="nMaxItemCount">バックアップを登録できる項目数</param>
        /// <param name="oBatchCreateItems">登録項目数毎の登録項目情報</param>
        public EnumResult SetItemBatch(int nMaxItemCount, out List<Sort.UI.Dialog.SetItemBatch.BatchCreateItem> oBatchCreateItems)
        {
            // Error as the starting value means an exception thrown before or inside ShowDialog is
            // returned as Error.
            var eResult = EnumResult.Error;
            // The out list is null on every path except an OK result whose DataContext is a List
            // of BatchCreateItem.
            oBatchCreateItems = null;

            try
            {
                // nMaxItemCount is only passed on to the dialog; no range check is made here.
                var oSetItemBatch = new Sort.UI.Dialog.SetItemBatch(nMaxItemCount);
                Exception oException;
                eResult = oSetItemBatch.ShowDialog(out oException);
                switch (eResult)
                {
                    case EnumResult.OK:
                        // If the DataContext is anything else, the method still returns OK but
                        // with a null list, so callers have to check both the result and the list.
                        if (oSetItemBatch.DataContext is List<TELRIVIA.MLV5.MLSort.Sort.UI.Dialog.SetItemBatch.BatchCreateItem>)
                        {
                            oBatchCreateItems = oSetItemBatch.DataContext as List<TELRIVIA.MLV5.MLSort.Sort.UI.Dialog.SetItemBatch.BatchCreateItem>;
                        }
                        break;
                    case EnumResult.Error:
                        HandleException("Message.E_SetItemBatch", oException, true);
                        break;
                }
            }
            catch (Exception oExcp)
            {
                // The same message key is used for a dialog-reported error and for an exception
                // caught here.
                HandleException("Message.E_SetItemBatch", oExcp, true);
            }
            return eResult;
        }

        #endregion

        #region [判定設定]

        /// <summary>
        /// [判定設定]
        /// </summary>
        public EnumResult SetJudge()
        {
            EnumResult eResult = EnumResult.Error;
            ManagerBase.UndoObject oUndoObject = null;

            try
            {
                // The dialog edits only this clone through its DataContext, so any result other
                // than OK leaves SortSettings.LayoutJudgeInfo untouched.
                LayoutJudgeInfo oLayoutJudgeInfoBF = SortSettings.LayoutJudgeInfo.Clone() as LayoutJudgeInfo;
                var oSetJudge = new Sort.UI.Dialog.SetJudge();
                oSetJudge.DialogUndoRedoManager = this.m_oDialogUndoRedoManager;
                oSetJudge.DataContext = oLayoutJudgeInfoBF;
                Exception oException;
                eResult = oSetJudge.ShowDialog(out oException);
                // Detached once the dialog closes, as in SetAssign, so the shared manager does not
                // keep the closed dialog.
                this.m_oDialogUndoRedoManager.Dialog = null;

                switch (eResult)
                {
                    case EnumResult.OK:
                        // Judge-type undo step; for this type Edit_Undo and Edit_Redo restore only
                        // JudgeItems and JudgeValues and leave LayoutInfos alone.
                        oUndoObject = ManagerBase.UndoObject.Begin(MLSort.Manager.Sort.GetBaseString("Judge.Setting"), EnumObjectEditType.Judge);
                        oUndoObject.Add(MLSort.Manager.Sort.SortSettings);

                        // The edited clone replaces the whole LayoutJudgeInfo object, after the
                        // current settings were registered with the undo object above.
                        SortSettings.LayoutJudgeInfo = oLayoutJudgeInfoBF;
                        MLSort.Manager.File.UpdateEdit();
                        break;
                    case EnumResult.Error:
                        HandleException("Message.E_SetJudge", oException, true);
                        break;
                }
            }
            catch (Exception oExcp)
            {
                HandleException("Message.E_SetJudge", oExcp, true);
            }
            finally
            {
                if (oUndoObject != null)
                {
                    // Committed in the finally block, so the undo step is closed even if
                    // UpdateEdit throws.
                    TELRIVIA.MLV5.Common.Sort.ManagerBase.UndoObject.Commit(oUndoObject);
                }
            }
            return eResult;
        }
        #endregion

        #region [判定条件テスト]

        /// <summary>
        /// [判定条件テスト]
        /// </summary>
        /// <param name="oJudgeInfo">判定条件</param>
        public EnumResult TestJudge(LayoutJudgeInfo oJudgeInfo)
        {
            EnumResult eResult = EnumResult.Error;

            try
            {
                // 判定情報
                LayoutJudgeInfo oLayoutJudgeInfo = oJudgeInfo.Clone() as LayoutJudgeInfo;
                // 判定条件テスト
                var oTestJudge = new Sort.UI.Dialog.TestJudge();
                // The test dialog gets a clone, so whatever it does to its DataContext never
                // reaches oJudgeInfo; the method applies nothing and returns only the dialog
                // result. A null oJudgeInfo fails at Clone and is reported through the catch
                // block, with Error returned.
                oTestJudge.DataContext = oLayoutJudgeInfo;

                Exception oException;
                eResult = oTestJudge.ShowDialog(out oException);
                switch (eResult)
                {
                    case EnumResult.OK:
                        break;
                    case EnumResult.Error:
                        HandleException("Message.E_TestJudge", oException, true);
                        break;
                }
            }
            catch (Exception oExcp)
            {
                HandleException("Message.E_TestJudge", oExcp, true);
            }
            return eResult;
        }
        #endregion

        #region [重複判定表示]
        /// <summary>
        /// [重複判定表示]
        /// </summary>
        /// <param name="oLayoutJudgeValues">照合重複判定条件</param>
        public EnumResult UnusedLayout(ArrayOfLayoutJudgValue oLayoutJudgeValues)
        {
            EnumResult eResult = EnumResult.Error;

            try
            {
                // As in TestJudge, the dialog receives a clone of the given judge values and
                // nothing is written back; the dialog result is only returned.
                ArrayOfLayoutJudgValue oLayoutJudgeValuesTmp = oLayoutJudgeValues.Clone() as ArrayOfLayoutJudgValue;
                // 重複判定表示
                var oUnusedLayout = new Sort.UI.Dialog.UnusedLayout();
                oUnusedLayout.DataContext = oLayoutJudgeValuesTmp;

                Exception oException;
                eResult = oUnusedLayout.ShowDialog(out oException);
                switch (eResult)
                {
                    case EnumResult.OK:
                        break;
                    case EnumResult.Error:
                        HandleException("Message.E_UnusedLayout", oException, true);
                        break;
                }
            }
            catch (Exception oExcp)
            {
                HandleException("Message.E_UnusedLayout", oExcp, true);
            }
            return eResult;
        }
        #endregion

        #endregion

        #region ファイルリレーション
        /// <summary>
        /// ファイル新規作成時イベント
        /// </summary>
        /// <param name="eFileType">登録するファイルタイプ</param>
        /// <param name="oMLFile">作成したファイルオブジェクト</param>
        private void File_Created(EnumFileType eFileType, MLFile oMLFile)
        {
            // The menu methods and both undo handlers read SortSettings, so after this assignment
            // they all work on the settings of the newly created file.
            try
            {
                // ソート設定情報参照
                base.SortSettings = oMLFile.SortSettings;
            }
            catch (Exception oExcp)
            {
                // The same message key serves all three file handlers, so the message does not
                // tell creation, opening and closing apart.
                HandleException("Message.E_RelationFileChanged", oExcp, true);
            }

        }

        /// <summary>
        /// ファイルを開いたコールバック
        /// </summary>
        /// <param name="sFilePath">ファイルパス</param>
        /// <param name="eFileType">ファイルタイプ</param>
        /// <param name="oMLFile">ファイルオブジェクト</param>
        private void File_Opened(string sFilePath, EnumFileType eFileType, MLFile oMLFile)
        {
            // As for creation: from here on the menu methods and undo handlers work on the opened
            // file's settings.
            try
            {
                // ソート設定情報参照
                base.SortSettings = oMLFile.SortSettings;
            }
            catch (Exception oExcp)
            {
                HandleException("Message.E_RelationFileChanged", oExcp, true);
            }
        }

        /// <summary>
        /// ファイルを閉じたコールバック
        /// </summary>
        /// <param name="oMLFile">ファイルオブジェクト</param>
        private void File_Closed(MLFile oMLFile)
        {
            // After a close SortSettings is null until another file is created or opened; a menu
            // method called in that state throws on SortSettings and reports through its own catch
            // block.
            try
            {
                // ソート設定情報参照
                base.SortSettings = null;
            }
            catch (Exception oExcp)
            {
                HandleException("Message.E_RelationFileChanged", oExcp, true);
            }
        }
        #endregion

        #region アンドゥ・リドゥ

        /// <summary>
        /// アンドゥイベント登録ハンドラー
        /// </summary>
        /// <param name="oUndoItem">アンドゥで取り消す処理バッファー</param>
        /// <param name="oRedoItem">次のアンドゥに備えるリドゥ処理実行時に作成するバッファー</param>
        /// <param name="nUndoLoop">取り消しループ回数。下記のように、実行ごとに値は上がっていく
        /// 0  最後のアンドゥ
        /// 1  最後の１つ前のアンドゥ
        /// 2  ...
        /// </param>
        /// <param name="nUndoCount">ファイルに保存するアンドゥ回数（取り消し最大回数）</param>
        private void Edit_Undo(BufferItem oUndoItem, BufferItem oRedoItem, int nUndoLoop, int nUndoCount)
        {
            // アンドゥ、リドゥ処理
            try
            {
                //---格納されているソート機能向け情報を取得
                List<object> oDataItems = oUndoItem.GetFunctionItems(TypeName);

                // 格納されている情報がなければ終了
                if (oDataItems.Count == 0) { return; }

                // Each item stored under this manager's TypeName is replayed in stored order;
                // items that are not SortUndoRedoItem fail the null check and are skipped, and
                // edit types other than Remove, Assign and Judge do nothing.
                foreach (var oItem in oDataItems)
                {
                    // 格納されているソート機能向け情報をソート機能向け情報クラスに変換
                    var oSortUndoItem = oItem as ManagerBase.SortUndoRedoItem;

                    if (oSortUndoItem != null)
                    {
                        // 削除操作のアンドゥの場合
                        if (oSortUndoItem.EditType == ManagerBase.EnumObjectEditType.Remove)
                        {
                            // Undo状態を取得、リドゥ用に格納
                            ManagerBase.SortUndoRedoItem oRedoSortUndoItem = oSortUndoItem.Clone() as ManagerBase.SortUndoRedoItem;
                            // The redo buffer receives a clone of the same judge and assignment
                            // items under the Remove type, so the Remove branch of Edit_Redo can
                            // take away exactly what this undo puts back.
                            oRedoItem.SetBufferItems(TypeName, ManagerBase.SortUndoRedoItem.CreateBufferItemLayoutSetting(oRedoSortUndoItem.EditType,
                                                                                                                          oRedoSortUndoItem.JudgeItems,
                                                                                                                          oRedoSortUndoItem.AssignmentItems));
                            // 照合設定情報：照合情報に作成したレイアウト情報の再登録
                            if (oSortUndoItem.AssignmentItems != null && oSortUndoItem.AssignmentItems.Count > 0)
                            {
                                // Each saved assignment item goes back into the layout whose
                                // FullPath equals its FileName, at its saved index, and a layout
                                // that is no longer present is skipped. Because inserts run one
                                // after another in stored order, the original order comes back
                                // when the saved indices ascend.
                                foreach (var oAssignItem in oSortUndoItem.AssignmentItems)
                                {
                                    // レイアウトファイル情報を取得する
                                    var oLayoutInfo = MLSort.Manager.Sort.SortSettings.LayoutInfos.Where(info => info.FullPath.Equals(oAssignItem.FileName)).FirstOrDefault();
                                    if (oLayoutInfo != null)
                                    {
                                        oLayoutInfo.AssignmentItems.Insert(oAssignItem.IndexOfAssignItem, oAssignItem.AssignmentItem);
                                    }
                                }
                            }
                            // 照合設定情報：判定情報に格納した値の設定のアンドゥ
                            if (oSortUndoItem.JudgeItems != null && oSortUndoItem.JudgeItems.Count > 0)
                            {
                                // JudgeItemNo counts from 1, hence the minus one. Example:
                                // JudgeItemNo 3 with two saved values writes the item to
                                // JudgeItems[2] and the values to JudgeValues[0].Values[2] and
                                // JudgeValues[1].Values[2].
                                foreach (var oJudgeItem in oSortUndoItem.JudgeItems)
                                {
                                    // 判定項目
                                    MLSort.Manager.Sort.SortSettings.LayoutJudgeInfo.JudgeItems[oJudgeItem.JudgeItemNo - 1] = oJudgeItem.JudgeItem.Clone() as JudgeItem;
                                    // レイアウト判定値
                                    if (oJudgeItem.JudgeValues != null && oJudgeItem.JudgeValues.Count > 0)
                                    {
                                        // 格納した数分で格納されていないのでレイアウト数分で回す
                                        for (int nLayoutNo = 0; nLayoutNo < oJudgeItem.JudgeValues.Count; nLayoutNo++)
                                        {
                                            // 判定項目毎に格納していたので、判定項目数分で取得し、逆アクセスする
                                            MLSort.Manager.Sort.SortSettings.LayoutJudgeInfo.JudgeValues[nLayoutNo].Values[oJudgeItem.JudgeItemNo - 1].Value = oJudgeItem.JudgeValues[nLayoutNo].Value;
                                            // Value, Range and Condition are copied one by one
                                            // into the existing value object at that position
                                            // rather than replacing the object.
                                            MLSort.Manager.Sort.SortSettings.LayoutJudgeInfo.JudgeValues[nLayoutNo].Values[oJudgeItem.JudgeItemNo - 1].Range = oJudgeItem.JudgeValues[nLayoutNo].Range;
                                            MLSort.Manager.Sort.SortSettings.LayoutJudgeInfo.JudgeValues[nLayoutNo].Values[oJudgeItem.JudgeItemNo - 1].Condition = oJudgeItem.JudgeValues[nLayoutNo].Condition;
                                        }
                                    }
                                }
                            }
                        }
                        else if (oSortUndoItem.EditType == ManagerBase.EnumObjectEditType.Assign)
                        {
                            // Undo状態を取得、リドゥ用に格納
                            SortSettings sortSettings = MLSort.Manager.Sort.SortSettings.Clone() as SortSettings;
                            // Before anything is overwritten, the current settings are cloned into
                            // the redo buffer under the same edit type, so a later redo brings
                            // back exactly the state this undo replaces.
                            oRedoItem.SetBufferItems(TypeName, ManagerBase.SortUndoRedoItem.CreateBufferItemLayoutSetting(oSortUndoItem.EditType, sortSettings));
                            // Without saved SortSettingData, the redo snapshot is still stored but
                            // nothing is restored.
                            if (oSortUndoItem.SortSettingData != null)
                            {
                                // 保存した全てのレイアウト設定情報を復元する
                                MLSort.Manager.Sort.SortSettings.LayoutInfos.Clear();
                                // The existing LayoutInfos collection is kept and only its
                                // contents change, refilled with the saved items as they are; an
                                // empty saved list leaves it empty.
                                if (oSortUndoItem.SortSettingData.LayoutInfos.Count > 0)
                                {
                                    foreach (var oLayoutInfo in oSortUndoItem.SortSettingData.LayoutInfos)
                                    {
                                        MLSort.Manager.Sort.SortSettings.LayoutInfos.Add(oLayoutInfo);
                                    }
                                }
                                // レイアウト判定情報も復元する
                                MLSort.Manager.Sort.SortSettings.LayoutJudgeInfo.JudgeItems.Clear();
                                // Judge items and judge values are rebuilt the same way inside the
                                // existing LayoutJudgeInfo object.
                                if (oSortUndoItem.SortSettingData.LayoutJudgeInfo.JudgeItems.Count > 0)
                                {
                                    foreach (var oJudgeItem in oSortUndoItem.SortSettingData.LayoutJudgeInfo.JudgeItems)
                                    {
                                        MLSort.Manager.Sort.SortSettings.LayoutJudgeInfo.JudgeItems.Add(oJudgeItem);
                                    }
                                }

                                MLSort.Manager.Sort.SortSettings.LayoutJudgeInfo.JudgeValues.Clear();
                                if (oSortUndoItem.SortSettingData.LayoutJudgeInfo.JudgeValues.Count > 0)
                                {
                                    foreach (var oJudgeValue in oSortUndoItem.SortSettingData.LayoutJudgeInfo.JudgeValues)
                                    {
                                        MLSort.Manager.Sort.SortSettings.LayoutJudgeInfo.JudgeValues.Add(oJudgeValue);
                                    }
                                }
                            }
                        }
                        else if (oSortUndoItem.EditType == ManagerBase.EnumObjectEditType.Judge)
                        {
                            // Undo状態を取得、リドゥ用に格納
                            SortSettings sortSettings = MLSort.Manager.Sort.SortSettings.Clone() as SortSettings;
                            // A Judge undo stores the whole settings for redo but restores only
                            // JudgeItems and JudgeValues below; LayoutInfos keeps its current
                            // content.
                            oRedoItem.SetBufferItems(TypeName, ManagerBase.SortUndoRedoItem.CreateBufferItemLayoutSetting(oSortUndoItem.EditType, sortSettings));
                            if (oSortUndoItem.SortSettingData != null)
                            {
                                // レイアウト判定情報も復元する
                                MLSort.Manager.Sort.SortSettings.LayoutJudgeInfo.JudgeItems.Clear();
                                if (oSortUndoItem.SortSettingData.LayoutJudgeInfo.JudgeItems.Count > 0)
                                {
                                    foreach (var oJudgeItem in oSortUndoItem.SortSettingData.LayoutJudgeInfo.JudgeItems)
                                    {
                                        MLSort.Manager.Sort.SortSettings.LayoutJudgeInfo.JudgeItems.Add(oJudgeItem);
                                    }
                                }

                                MLSort.Manager.Sort.SortSettings.LayoutJudgeInfo.JudgeValues.Clear();
                                if (oSortUndoItem.SortSettingData.LayoutJudgeInfo.JudgeValues.Count > 0)
                                {
                                    foreach (var oJudgeValue in oSortUndoItem.SortSettingData.LayoutJudgeInfo.JudgeValues)
                                    {
                                        MLSort.Manager.Sort.SortSettings.LayoutJudgeInfo.JudgeValues.Add(oJudgeValue);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception oExcp)
            {
                // An exception stops the loop where it is: items already replayed stay applied,
                // and the redo buffer may hold only part of the entries.
                HandleException("Message.E_Undo", oExcp, true);
            }
        }

        /// <summary>
        /// リドゥイベント登録ハンドラー
        /// </summary>
        /// <param name="oBufferItem">バッファー</param>
        /// <param name="nRedoLoop">やり直しループ回数。
        /// 下記のように、実行ごとに値は上がっていく</param>
        /// <param name="nRedoCount">ファイルに保存するリドゥ回数（やり直し最大回数）</param>
        private void Edit_Redo(BufferItem oBufferItem, int nRedoLoop, int nRedoCount)
        {
            // アンドゥ、リドゥ処理
            try
            {
                //---格納されているソート機能向け情報を取得
                List<object> oDataItems = oBufferItem.GetFunctionItems(TypeName);

                // 格納されている情報がなければ終了
                if (oDataItems.Count == 0) { return; }

                // Redo receives no second buffer and records nothing for a later undo; it only
                // applies the entries stored under TypeName in the buffer it is given.
                foreach (var oItem in oDataItems)
                {
                    // 格納されているソート機能向け情報をソート機能向け情報クラスに変換
                    var oSortUndoItem = oItem as ManagerBase.SortUndoRedoItem;
                    if (oSortUndoItem != null)
                    {
                        // 削除操作のリドゥの場合
                        if (oSortUndoItem.EditType == ManagerBase.EnumObjectEditType.Remove)
                        {
                            // 照合設定情報：判定情報：判定項目を空に戻す
                            if (oSortUndoItem.JudgeItems != null && oSortUndoItem.JudgeItems.Count > 0)
                            {
                                foreach (var oJudgeItem in oSortUndoItem.JudgeItems)
                                {
                                    // Judge items are found here by SortObjectID, not by
                                    // JudgeItemNo as in the undo; a missing match is skipped by
                                    // the null-conditional call, and a match is cleared rather
                                    // than removed, so the list keeps its length.
                                    MLSort.Manager.Sort.SortSettings.LayoutJudgeInfo.JudgeItems.Where(item => item.SortObjectID.Equals(oJudgeItem.JudgeItem.SortObjectID)).FirstOrDefault()?.Clear();
                                    // レイアウト判定値
                                    if (oJudgeItem.JudgeValues != null && oJudgeItem.JudgeValues.Count > 0)
                                    {
                                        // 格納した数分で格納されていないのでレイアウト数分で回す
                                        for (int nLayoutNo = 0; nLayoutNo < oJudgeItem.JudgeValues.Count; nLayoutNo++)
                                            // 判定項目毎に格納していたので、判定項目数分で取得し、逆アクセスする
                                            MLSort.Manager.Sort.SortSettings.LayoutJudgeInfo.JudgeValues[nLayoutNo].Values[oJudgeItem.JudgeItemNo - 1].Clear();
                                    }
                                }
                            }
                            // 照合設定情報：全てのレイアウト設定の照合情報から照合情報を消す
                            if (oSortUndoItem.AssignmentItems != null && oSortUndoItem.AssignmentItems.Count > 0)
                            {
                                // Assignments are removed from the last saved entry to the first
                                // so that earlier indices stay valid. Example: saved indices 1 and
                                // 3 in one layout; removing 3 and then 1 hits both targets,
                                // whereas removing 1 first would move the old index 3 to 2.
                                for (int nIndex = oSortUndoItem.AssignmentItems.Count - 1; 0 <= nIndex; nIndex--)
                                {
                                    var oLayoutInfo = MLSort.Manager.Sort.SortSettings.LayoutInfos.Where(info => info.FullPath.Equals(oSortUndoItem.AssignmentItems[nIndex].FileName)).FirstOrDefault();
                                    if (oLayoutInfo != null)
                                    {
                                        // The layout is matched by FullPath against the saved
                                        // FileName; a layout that is no longer present is skipped.
                                        oLayoutInfo.AssignmentItems.RemoveAt(oSortUndoItem.AssignmentItems[nIndex].IndexOfAssignItem);
                                    }
                                }
                            }
                        }
                        // 全てのレイアウト設定情報の復元
                        else if (oSortUndoItem.EditType == ManagerBase.EnumObjectEditType.Assign)
                        {
                            // レイアウト設定情報を復元する
                            if (oSortUndoItem.SortSettingData != null)
                            {
                                // 保存した全てのレイアウト設定情報を復元する
                                MLSort.Manager.Sort.SortSettings.LayoutInfos.Clear();
                                // Same in-place rebuild as the Assign branch of Edit_Undo, here
                                // from the snapshot that the undo stored; no further snapshot is
                                // taken.
                                if (oSortUndoItem.SortSettingData.LayoutInfos.Count > 0)
                                {
                                    foreach (var oLayoutInfo in oSortUndoItem.SortSettingData.LayoutInfos)
                                    {
                                        MLSort.Manager.Sort.SortSettings.LayoutInfos.Add(oLayoutInfo);
                                    }
                                }
                                // レイアウト判定情報も復元する
                                MLSort.Manager.Sort.SortSettings.LayoutJudgeInfo.JudgeItems.Clear();
                                if (oSortUndoItem.SortSettingData.LayoutJudgeInfo.JudgeItems.Count > 0)
                                {
                                    foreach (var oJudgeItem in oSortUndoItem.SortSettingData.LayoutJudgeInfo.JudgeItems)
                                    {
                                        MLSort.Manager.Sort.SortSettings.LayoutJudgeInfo.JudgeItems.Add(oJudgeItem);
                                    }
                                }
                                MLSort.Manager.Sort.SortSettings.LayoutJudgeInfo.JudgeValues.Clear();
                                if (oSortUndoItem.SortSettingData.LayoutJudgeInfo.JudgeValues.Count > 0)
                                {
                                    foreach (var oJudgeValue in oSortUndoItem.SortSettingData.LayoutJudgeInfo.JudgeValues)
                                    {
                                        MLSort.Manager.Sort.SortSettings.LayoutJudgeInfo.JudgeValues.Add(oJudgeValue);
                                    }
                                }
                            }
                        }
                        // 判定情報：全ての判定項目と判定値の復元
                        else if (oSortUndoItem.EditType == ManagerBase.EnumObjectEditType.Judge)
                        {
                            // レイアウト判定情報を復元する
                            if (oSortUndoItem.SortSettingData != null)
                            {
                                // 保存した判定項目を復元する
                                MLSort.Manager.Sort.SortSettings.LayoutJudgeInfo.JudgeItems.Clear();
                                // A Judge redo rebuilds only the judge items and judge values;
                                // LayoutInfos is left as it is.
                                if (oSortUndoItem.SortSettingData.LayoutJudgeInfo.JudgeItems.Count > 0)
                                {
                                    foreach (var oJudgeItem in oSortUndoItem.SortSettingData.LayoutJudgeInfo.JudgeItems)
                                    {
                                        MLSort.Manager.Sort.SortSettings.LayoutJudgeInfo.JudgeItems.Add(oJudgeItem);
                                    }
                                }
                                MLSort.Manager.Sort.SortSettings.LayoutJudgeInfo.JudgeValues.Clear();
                                if (oSortUndoItem.SortSettingData.LayoutJudgeInfo.JudgeValues.Count > 0)
                                {
                                    foreach (var oJudgeValue in oSortUndoItem.SortSettingData.LayoutJudgeInfo.JudgeValues)
                                    {
                                        MLSort.Manager.Sort.SortSettings.LayoutJudgeInfo.JudgeValues.Add(oJudgeValue);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception oExcp)
            {
                // As in Edit_Undo, an exception leaves the entries processed so far applied and is
                // reported with the E_Redo key.
                HandleException("Message.E_Redo", oExcp, true);
            }
        }
        #endregion

        #endregion
    }
}
