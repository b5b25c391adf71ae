/*
 * Manages the designer's variable list. It adds one variable at a time through the SetVariable
 * dialog, creates input variables in batches, and rewrites table-convert settings when a table
 * file is renamed. Every change follows the same path. Guard checks come first. Then items go into
 * m_oVariables, and matching UndoObjectInfo entries are collected and stored in a BufferItem under
 * TypeName. After that the info view is refreshed, Design (layout and head/tail files) and Input
 * (layout files) receive the changed variable numbers, and the file's edit state is updated.
 * InitializeEvents must run once so that file and undo/redo events reach this manager, and
 * Initialize sets IsInitialized only after the base succeeds.
 */
using System;
using System.Linq;
using System.Xml.XPath;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using TELRIVIA.MLV5.MLDesign;
using TELRIVIA.MLV5.MLDesign.Variable.UI.Dialog;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.UndoRedo;
using TELRIVIA.MLV5.Common.UndoRedo.Data;
using TELRIVIA.MLV5.Common.Table.Data;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;
using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.MLDesign.Variable
{
    public partial class Manager : ManagerBase
    {
        /// <summary>
        /// Reference relationship picked last time. It is reached only through
        /// LastSelectVariableReferrence, so the choice lasts as long as this manager, not one
        /// dialog.
        /// </summary>
        private EnumVariableReference m_eLastSelectVariableReferrence;
        /// <summary>
        /// History object handed to the add dialog for top-level variables. It is kept as a field
        /// so it outlives each dialog, and its Dialog reference is cleared after every ShowDialog
        /// returns.
        /// </summary>
        private DialogUndoRedoManager m_oDialogUndoRedoManager = new DialogUndoRedoManager();
        /// <summary>
        /// Separate history object used only for SymbolChild adds. A child dialog opened while a
        /// parent add is in progress therefore does not share the parent dialog's history object.
        /// </summary>
        private DialogUndoRedoManager m_oDialogUndoRedoManagerChild = new DialogUndoRedoManager();

        /// <summary>
        ///コンストラクタです。
        /// </summary>
        public Manager()
        {
            // The manager counts as not ready until Initialize completes successfully.
            this.IsInitialized = false;
            // A bare FrameworkElement is used only to carry the variable string dictionary into
            // SetRecource. The GetString keys used in this class, such as the message and
            // undo-operation texts, are looked up after this call.
            FrameworkElement fe = new FrameworkElement();
            fe.Resources = LibResource.GetDictionary("Variable/String.xaml");
            this.SetRecource(fe);
        }

        /// <summary>
        ///情報ビューを取得します。
        /// </summary>
        public UI.View.VariableInfoView InfoView
        {
            get
            {
                // Returns the shared singleton view, so refreshes and focus changes here act on
                // the same instance seen elsewhere.
                return UI.View.VariableInfoView.Instance;
            }
        }

        /// <summary>
        ///可変印字項目最大数を取得します。
        /// </summary>
        public int MaxVariableCount
        {
            // Cap on parent variables. CanAdd, AddVariable and BatchVariable compare it with
            // GetParentVariableCount, not with the total list count.
            get { return 9999; }
        }

        /// <summary>
        ///連結最大であるアイテムの数を取得します。
        /// </summary>
        public int JoinChildItemMax
        {
            // Fixed constant exposed to callers; nothing here derives it from the open file.
            get { return 999; }
        }

        /// <summary>
        ///判定値アイテムの最大数を取得します。
        /// </summary>
        public int JudgeValueItemMax
        {
            get { return 9999; }
        }

        /// <summary>
        ///前回の参照関係を選択したを取得または設定します。
        /// </summary>
        public EnumVariableReference LastSelectVariableReferrence
        {
            get {
            	return m_eLastSelectVariableReferrence;
            }
            set {
            	m_eLastSelectVariableReferrence = value;
            }
        }

        /// <summary>
        /// 初期化を行います。
        /// </summary>
        /// <param name="sError">エラーメッセージを返します。</param>
        /// <returns>処理結果(true：成功、false:失敗)を返します。</returns>
        public override bool Initialize(out string sError)
        {
            try
            {
                // The base must initialize first. If it fails, its error text passes through
                // unchanged and IsInitialized stays false.
                if (!base.Initialize(out sError))
                {
                    return false;
                }
                this.IsInitialized = true;

                return true;
            }
            catch (Exception ex)
            {
                // Any exception becomes the out error text and a false result instead of
                // propagating, and IsInitialized is left unchanged.
                sError = ex.Message;
            }
            return false;
        }

        /// <summary>
        /// 各イベントを購読する処理を行います。
        /// </summary>
        public void InitializeEvents()
        {
            // ファイル
            MLDesign.Manager.File.Created += new File.CreatedEventHandler(File_Created);
            // Together with Created above, these tie the manager to the file lifecycle. Each +=
            // adds another delegate, so calling InitializeEvents twice would make every handler
            // fire twice per event.
            MLDesign.Manager.File.Opened += new File.OpenedEventHandler(File_Opened);
            MLDesign.Manager.File.SavedAs += new File.SavedAsEventHandler(File_SavedAs);
            MLDesign.Manager.File.Closed += new File.ClosedEventHandler(File_Closed);

            // 編集メニュー
            MLDesign.Manager.Edit.Undo += new Common.UndoRedo.UndoEventHandler(UndoRedo_Undo);
            // Undo and Redo from the edit menu reach this manager through these handlers.
            MLDesign.Manager.Edit.Redo += new Common.UndoRedo.RedoEventHandler(UndoRedo_Redo);
        }

        /// <summary>
        /// ADDできるか取得します。
        /// </summary>
        /// <returns>処理結果(true：成功、false:失敗)を返します。</returns>
        public bool CanAdd()
        {
            // Adding is allowed only when a variable list exists and there is room under the cap
            // read from the global variable manager. For example, 9998 parents returns true and
            // 9999 returns false.
            if (m_oVariables != null &&
                this.m_oVariables.GetParentVariableCount() < MLDesign.Manager.Variable.MaxVariableCount)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// ADD
        /// </summary>
        public void AddVariable()
        {
            // The loop body only resets the out values. All the work happens in the while
            // condition.
            VariableItem vi = null;
            List<VariableItem> oChildrenItems = null;

            // Each pass opens the add dialog once. The loop repeats only while the add returns OK,
            // CanAdd still has room and the user answers Yes to the continue question.
            // Short-circuit evaluation means the question is skipped after a cancel or an error,
            // and once the cap is reached.
            do
            {
                vi = null;
                oChildrenItems = null;
            } while (MLDesign.Manager.Variable.AddVariable(
                EnumVariableAddType.All, out vi, out oChildrenItems, null, null) == EnumResult.OK
                && this.CanAdd()
                && MessageBoxBase.ShowQuestionLevelMessage(this.GetString("MessageBoxText.Q_RegistVariableContinue"), MessageBoxButton.YesNo, MessageBoxResult.Yes, "#AppName#") == MessageBoxResult.Yes);
        }

        /// <summary>
        /// ADD
        /// </summary>
        /// <param name="eVariableAddType">変数設定タイプ</param>
        /// <param name="oVariable">【OUT】アイテム</param>
        /// <param name="oVariableChildItems">【OUT】アイテムの子供</param>
        /// <param name="oUndoBuffer">バッファアイテム</param>
        /// <param name="oNewChildNames">変数名オブジェクトのリスト</param>
        /// <returns>処理結果を返します。</returns>
        public EnumResult AddVariable(EnumVariableAddType eVariableAddType, out VariableItem oVariable, out List<VariableItem> oVariableChildItems, BufferItem oUndoBuffer = null, List<string> oNewChildNames = null)
        {
            // The out values are set before any early return, so on warnings, cancel or exceptions
            // the caller gets a null variable and an empty child list.
            oVariable = null;
            oVariableChildItems = new List<VariableItem>();

            try
            {
                //変数リストを持っていないとき
                if (!this.HasVariables)
                {
                    // Without a variable list, nothing can be added. A warning is shown and Error
                    // is returned.
                    MessageBoxBase.ShowWarnningLevelMessage(this.GetString("MessageBoxText.W_VariableListOperation"), MessageBoxButton.OK, null, "#AppName#");
                    return EnumResult.Error;
                }

                //新規作成が出来ない状態
                string sMessage;
                // CanAddVariable decides per add type whether adding is possible now and supplies
                // the message shown when it is not.
                if (!this.CanAddVariable(eVariableAddType, out sMessage))
                {
                    MessageBoxBase.ShowWarnningLevelMessage(sMessage, MessageBoxButton.OK, null, "#AppName#");
                    return EnumResult.Error;
                }

                //新項目の作成
                var sName = string.Empty;
                VariableItem vi;
                // Each add type sets the variable kind, a default name built from a type-specific
                // head string, a default length and input settings. The name is only assigned when
                // GetDefaultVariableName reports success; otherwise the constructor's name stays.
                switch (eVariableAddType)
                {
                    // All and SymbolChild create a plain input item without setting a name or
                    // length here.
                    case EnumVariableAddType.All:
                        if (MLDesign.Manager.File.FileType == EnumFileType.Layout)
                        {
                            vi = new VariableItem(EnumVariableType.Input);
                        }
                        else
                        {
                            vi = new VariableItem(EnumVariableType.Input);
                        }
                        break;
                    case EnumVariableAddType.SymbolChild:
                        vi = new VariableItem(EnumVariableType.Input);
                        break;
                    case EnumVariableAddType.Text_Input:
                        vi = new VariableItem(EnumVariableType.Input);
                        if (Library.GetDefaultVariableName(m_oVariables, this.GetString("HeadName.TextInput"), out sName))
                        {
                            vi.Name = sName;
                        }
                        // Text input starts with character input of length 1.
                        vi.Length = 1;
                        vi.InputSettings.InputType = EnumVariableInputType.Char;
                        break;
                    case EnumVariableAddType.Text_Sequence:
                        vi = new VariableItem(EnumVariableType.Sequence);
                        if (Library.GetDefaultVariableName(m_oVariables, this.GetString("HeadName.TextSequence"), out sName))
                        {
                            vi.Name = sName;
                        }
                        // Sequence text gets length 2 and the layout sequence type.
                        vi.Length = 2;
                        vi.SequenceSettings.SequenceType = EnumSequenceType.Layout;
                        break;
                    case EnumVariableAddType.Text_DateTime:
                        vi = new VariableItem(EnumVariableType.DateTime);
                        if (Library.GetDefaultVariableName(m_oVariables, this.GetString("HeadName.TextDateTime"), out sName))
                        {
                            vi.Name = sName;
                        }
                        // Date-time text is taken from the system rather than entered, with length
                        // 16 and the format string stored as written.
                        vi.Length = 16;
                        vi.DateTimeSettings.IsInput = false;
                        vi.DateTimeSettings.DateTimeType = EnumDateTimeType.System;
                        vi.DateTimeSettings.DateTimeFormatSettings.Format = "%YYYY%/%0M%/%0D% %02H%:%0F%";
                        break;
                    case EnumVariableAddType.Barcode_Input:
                        vi = new VariableItem(EnumVariableType.Input);
                        if (Library.GetDefaultVariableName(m_oVariables, this.GetString("HeadName.BarcodeInput"), out sName))
                        {
                            vi.Name = sName;
                        }
                        // Barcode input starts as character input of length 13.
                        vi.Length = 13;
                        vi.InputSettings.InputType = EnumVariableInputType.Char;
                        break;
                    case EnumVariableAddType.Barcode_Gs1Databar:
                        vi = new VariableItem(EnumVariableType.Symbol);
                        if (Library.GetDefaultVariableName(m_oVariables, this.GetString("HeadName.BarcodeGs1Databar"), out sName))
                        {
                            vi.Name = sName;
                        }
                        // Both GS1 barcode types become symbol variables of the AI symbol type
                        // with manual AI parameters. No length is set for them.
                        vi.SymbolSettings.SymbolType = EnumSymbolType.AI;
                        vi.SymbolSettings.AIParameter.IsManual = true;
                        break;
                    case EnumVariableAddType.Barcode_Gs1128:
                        vi = new VariableItem(EnumVariableType.Symbol);
                        if (Library.GetDefaultVariableName(m_oVariables, this.GetString("HeadName.BarcodeGs1128"), out sName))
                        {
                            vi.Name = sName;
                        }
                        vi.SymbolSettings.SymbolType = EnumSymbolType.AI;
                        vi.SymbolSettings.AIParameter.IsManual = true;
                        break;
                    case EnumVariableAddType.Barcode_Code128:
                        vi = new VariableItem(EnumVariableType.Input);
                        if (Library.GetDefaultVariableName(m_oVariables, this.GetString("HeadName.BarcodeCode128"), out sName))
                        {
                            vi.Name = sName;
                        }
                        // Code128, two-dimension code and composite symbol inputs all start as
                        // character input of length 10.
                        vi.Length = 10;
                        vi.InputSettings.InputType = EnumVariableInputType.Char;
                        break;
                    case EnumVariableAddType.TwoDimensionCode_Input:
                        vi = new VariableItem(EnumVariableType.Input);
                        if (Library.GetDefaultVariableName(m_oVariables, this.GetString("HeadName.TwoDimensionCodeInput"), out sName))
                        {
                            vi.Name = sName;
                        }
                        vi.Length = 10;
                        vi.InputSettings.InputType = EnumVariableInputType.Char;
                        break;
                    case EnumVariableAddType.CompositeSymbol_Input:
                        vi = new VariableItem(EnumVariableType.Input);
                        if (Library.GetDefaultVariableName(m_oVariables, this.GetString("HeadName.CompositeSymbolInput"), out sName))
                        {
                            vi.Name = sName;
                        }
                        vi.Length = 10;
                        vi.InputSettings.InputType = EnumVariableInputType.Char;
                        break;
                    case EnumVariableAddType.Graphic_Input:
                        vi = new VariableItem(EnumVariableType.Input);
                        if (Library.GetDefaultVariableName(m_oVariables, this.GetString("HeadName.GraphicInput"), out sName))
                        {
                            vi.Name = sName;
                        }
                        // Graphic input uses graphic input type and graphic kind, with length 255.
                        vi.Length = 255;
                        vi.InputSettings.InputType = EnumVariableInputType.Graphic;
                        vi.InputSettings.GraphicType = EnumGraphicType.Graphic;
                        break;
                    default:
                        // Any other add type falls back to an input item with the constructor's
                        // defaults.
                        vi = new VariableItem(EnumVariableType.Input);
                        break;
                }

                //作成可能な残り数を、最大印字項目数の上限から求めておきます。
                int nCreateLimit = this.MaxVariableCount - (this.m_oVariables.GetParentVariableCount() + 1);

                //上限を超える場合は終了します。
                if (eVariableAddType != EnumVariableAddType.SymbolChild &&
                    nCreateLimit < 0)
                {
                    // SymbolChild adds are exempt from this check; every other type stops here
                    // when the limit is negative.
                    MessageBoxBase.ShowWarnningLevelMessage(this.GetString("MessageBoxText.W_VariableOver"), MessageBoxButton.OK, null, "#AppName#");
                    return EnumResult.Error;
                }

                //編集を開始する
                this.BeginEdit(vi);

                //変数名リストをとっておきます。
                List<string> oNames = m_oVariables.GetNames();
                // Pending child names from the caller are appended to the existing variable names.
                // The combined list is given to the dialog as VariableNames.
                if (oNewChildNames != null)
                {
                    foreach (string sItem in oNewChildNames)
                    {
                        oNames.Add(sItem);
                    }
                }

                //ADD Dialogの作成
                DialogUndoRedoManager oDialogUndoRedoManager;
                // The history object depends on whether this is a symbol child add or a top-level
                // add.
                if (eVariableAddType != EnumVariableAddType.SymbolChild)
                {
                    oDialogUndoRedoManager = this.m_oDialogUndoRedoManager;
                }
                else
                {
                    oDialogUndoRedoManager = this.m_oDialogUndoRedoManagerChild;
                }
                // Add mode with no insert position. The dialog edits vi through DataContext.
                var window = new UI.Dialog.SetVariable()
                {
                    Owner = Window.GetWindow(MLDesign.Manager.Window.Main),
                    SetVariableType = EnumSetVariableType.Add,
                    VariableAddType = eVariableAddType,
                    VariableNames = oNames,
                    InsertVariableNumber = null,
                    DialogUndoRedoManager = oDialogUndoRedoManager,
                    CreateLimit = nCreateLimit,
                    DataContext = vi
                };
                string sError;
                // The dialog's error text is not used here; only the result decides what follows.
                EnumResult eResult = window.ShowDialog(out sError);

                //ダイアログの参照を解放します。
                oDialogUndoRedoManager.Dialog = null;

                // The history object's dialog reference was already cleared above, whatever the
                // result. Cancel or error returns that result with no further changes.
                if (eResult == EnumResult.OK)
                {
                    //変数を確定する
                    oVariable = window.DataContext as VariableItem;
                    // The committed variable is read back from the dialog's DataContext.
                    // CommitEdit finalizes it and returns the child items that belong with it.
                    this.CommitEdit(oVariable, out oVariableChildItems);

                    //Undo・Redoに保存する項目の作成
                    bool bUseDefaultUndoBuffer = false;
                    BufferItem undoBuffer;
                    // A buffer supplied by the caller is filled but not registered here. Only a
                    // buffer created in this method is registered at the end.
                    if (oUndoBuffer == null)
                    {
                        bUseDefaultUndoBuffer = true;
                        undoBuffer = MLDesign.Manager.Edit.CreateBufferItem(this.TypeName, this.GetString("UndoOperation.AddVariable"));
                    }
                    else
                    {
                        undoBuffer = oUndoBuffer;
                    }

                    //最後の変数番号を取得します。
                    int nLastVariableNumber = MLDesign.Manager.File.MLFile.LastVariableNumber;

                    // SymbolChild adds stop after CommitEdit. The item returns to the caller
                    // through the out parameters and is not added to the list, the undo buffer or
                    // the views here.
                    if (eVariableAddType != EnumVariableAddType.SymbolChild)
                    {
                        //変更した変数番号のリスト
                        List<VariableNumber> oChangeVariableNumbers = new List<VariableNumber>();

                        //Redo-Undoオブジェクトー
                        ArrayOfUndoObjectInfo oUndoObject = new ArrayOfUndoObjectInfo();

                        //既存の項目番号を出します。
                        var oUseNumberList = this.m_oVariables.GetVariableParentNumbers();
                        // The new parent's number goes into the used list before any child numbers
                        // are handed out, so no child can be given it.
                        oUseNumberList.Add(oVariable.Number.Number);

                        foreach (VariableItem vsc in oVariableChildItems)
                        {
                            // Each new child is cloned into the list as its own top-level variable
                            // with Child = 0 and a fresh number between 1 and int.MaxValue - 1.
                            // IsNewChild is cleared so the same child is not numbered twice.
                            if (vsc.IsNewChild)
                            {
                                vsc.IsNewChild = false;
                                int nNewNumber;
                                // The number just handed out becomes the next hint and is appended
                                // to the used list. The next GetNewNumber call then sees it as
                                // taken, so two new children in one add do not share a number.
                                LibNumber<int>.GetNewNumber(oUseNumberList, 1, int.MaxValue - 1, nLastVariableNumber, null, out nNewNumber);
                                nLastVariableNumber = nNewNumber;
                                oUseNumberList.Add(nNewNumber);

                                VariableItem vclone = vsc.Clone() as VariableItem;
                                vclone.Number = new VariableNumber() { Number = nNewNumber, Child = 0 };
                                this.m_oVariables.Add(vclone);
                                this.EntryVariableNumberList(oChangeVariableNumbers, vclone.Number);
                                // The position stored in each undo entry is the list Count right
                                // after that Add.
                                oUndoObject.Add(UndoObjectInfo.Create(EnumObjectEditType.Add, this.m_oVariables.Count, vclone));

                                // The child keeps a copy of its clone's number as
                                // OriginalVariableNumber, linking it to the top-level variable
                                // created from it.
                                vsc.OriginalVariableNumber = vclone.Number.Clone() as VariableNumber;
                            }
                        }

                        //作成した項目を追加
                        this.m_oVariables.Add(oVariable);
                        // List order is the cloned new children first, then the parent, then every
                        // committed child. The undo entries are recorded in the same order.
                        this.EntryVariableNumberList(oChangeVariableNumbers, oVariable.Number);
                        oUndoObject.Add(UndoObjectInfo.Create(EnumObjectEditType.Add, this.m_oVariables.Count, oVariable));

                        //シンボルの子供を追加します。
                        foreach (VariableItem vsc in oVariableChildItems)
                        {
                            // Every child from CommitEdit is added here, including those whose
                            // clones were added above.
                            this.m_oVariables.Add(vsc);
                            this.EntryVariableNumberList(oChangeVariableNumbers, vsc.Number);
                            oUndoObject.Add(UndoObjectInfo.Create(EnumObjectEditType.Add, this.m_oVariables.Count, vsc));
                        }

                        //Undo・Redoに項目を追加する
                        undoBuffer.SetBufferItems(
                            this.TypeName,
                            MyUndoRedoItem.CreateBufferItem(oUndoObject));

                        //Infoビューの更新。
                        if (this.InfoView.IsLoaded)
                        {
                            // The view is refreshed and focused on the new variable only when it
                            // is loaded. An unloaded view is left alone.
                            this.InfoView.Refresh();
                            this.InfoView.grdView.SetGridFocus(oVariable);
                        }

                        //最後の変数番号を更新する
                        MLDesign.Manager.File.MLFile.LastVariableNumber = nLastVariableNumber;

                        // Design objects exist for layout and head/tail files and the input screen only
                        // for layout files; nothing is sent when no numbers changed.
                        if (MLDesign.Manager.File.FileType == EnumFileType.Layout ||
                            MLDesign.Manager.File.FileType == EnumFileType.HeadTail)
                        {
                            if (oChangeVariableNumbers.Count > 0)
                            {
                                // Design receives the same undo buffer, so the object updates it
                                // makes join this one undo step.
                                MLDesign.Manager.Design.VariableChanged(oChangeVariableNumbers, undoBuffer);
                            }
                        }
                        //入力画面を更新します。
                        if (MLDesign.Manager.File.FileType == EnumFileType.Layout &&
                            oChangeVariableNumbers.Count > 0)
                        {
                            // The input screen is updated in the same undo step, but only for
                            // layout files with changed numbers.
                            MLDesign.Manager.Input.VariableChanged(oChangeVariableNumbers, undoBuffer);
                        }

                        //参照するデータを掴みなおします。
                        MLDesign.Manager.File.LoadReferFiles();

                        //編集状態を更新します。
                        MLDesign.Manager.File.UpdateEdit();

                        //アンドウの新しい項目を入れる
                        if (bUseDefaultUndoBuffer)
                        {
                            // Registering here makes the add one undo step. A caller-supplied
                            // buffer is left for the caller to register.
                            MLDesign.Manager.Edit.RegisterUndoBufferItem(undoBuffer);
                        }
                    }
                }

                return eResult;
            }
            catch (Exception err)
            {
                //例外処理を呼び出します。
                this.HandleException(err, true);
                // Exceptions are passed to HandleException and reported to the caller as Error.
                return EnumResult.Error;
            }
        }

        /// <summary>
        ///設置項目をまとめて生成、登録します。
        /// </summary>
        /// <returns>成功／失敗</returns>
        public EnumResult BatchVariable(EnumVariableAddType eVariableAddType)
        {
            // Batch creation makes plain character input variables from the rows returned by the
            // batch dialog and records them as one undo step.
            try
            {
                //変数リストを持っていないとき
                if (!this.HasVariables)
                {
                    // Without a variable list, nothing can be created. A warning is shown and
                    // Error is returned.
                    MessageBoxBase.ShowWarnningLevelMessage(this.GetString("MessageBoxText.W_VariableListOperation"), MessageBoxButton.OK, null, "#AppName#");
                    return EnumResult.Error;
                }

                //新規作成が出来ない状態
                string sMessage;
                // The same per-type availability check as a single add, with its message shown on
                // refusal.
                if (!this.CanAddVariable(eVariableAddType, out sMessage))
                {
                    MessageBoxBase.ShowWarnningLevelMessage(sMessage, MessageBoxButton.OK, null, "#AppName#");
                    return EnumResult.Error;
                }

                //作成可能な残り数を、最大印字項目数の上限から求めておきます。
                int nCreateLimit = MLDesign.Manager.Variable.MaxVariableCount - MLDesign.Manager.Variable.GetVariables().GetParentVariableCount();

                // Room here is the cap minus the current parent count, without the extra 1 used in
                // AddVariable. For example, 9990 parents gives 9999 - 9990 = 9.
                List<UI.Dialog.SetInputBatch.BatchCreateItem> oBatchCreateItems;
                // SetInputBatch is given the room and returns the requested rows when it reports
                // OK.
                EnumResult eResult = MLDesign.Manager.Variable.SetInputBatch(nCreateLimit, out oBatchCreateItems);
                // The wait cursor is set only on OK, but the finally block clears it on every
                // exit, including early returns and exceptions.
                if (eResult == EnumResult.OK)
                {
                    //待機カーソル 開始
                    Mouse.OverrideCursor = Cursors.Wait;

                    //Undo・Redoに保存する項目の作成
                    BufferItem undoBuffer = MLDesign.Manager.Edit.CreateBufferItem(this.TypeName, this.GetString("UndoOperation.BatchVariable"));

                    //変更した変数番号のリスト
                    List<VariableNumber> oChangeVariableNumbers = new List<VariableNumber>();

                    //Redo-Undoオブジェクトー
                    ArrayOfUndoObjectInfo oUndoObject = new ArrayOfUndoObjectInfo();

                    // Each row becomes a character input variable with the row's name and length.
                    // A row is added only when GetNewVariableNumber succeeds; otherwise it is
                    // skipped without a message.
                    foreach (UI.Dialog.SetInputBatch.BatchCreateItem bc in oBatchCreateItems)
                    {
                        //項目を作る。
                        VariableItem item = new VariableItem(EnumVariableType.Input);
                        item.Name = bc.Name;
                        item.Length = bc.Length;
                        item.InputSettings.InputType = EnumVariableInputType.Char;

                        VariableNumber vn;
                        if (MLDesign.Manager.Variable.GetNewVariableNumber(out vn))
                        {
                            item.Number = vn;
                            this.m_oVariables.Add(item);
                            this.EntryVariableNumberList(oChangeVariableNumbers, item.Number);
                            // Undo positions follow the same rule as in AddVariable: the list
                            // Count right after each Add.
                            oUndoObject.Add(UndoObjectInfo.Create(EnumObjectEditType.Add, this.m_oVariables.Count, item));
                        }
                    }

                    //Undo・Redoに項目を追加する
                    undoBuffer.SetBufferItems(
                        this.TypeName,
                        MyUndoRedoItem.CreateBufferItem(oUndoObject));

                    //Infoビューの更新。
                    if (this.InfoView.IsLoaded)
                    {
                        // Only a refresh is done here; no single row is focused after a batch.
                        this.InfoView.Refresh();
                    }

                    if (MLDesign.Manager.File.FileType == EnumFileType.Layout ||
                        MLDesign.Manager.File.FileType == EnumFileType.HeadTail)
                    {
                        //変更箇所がある時だけ
                        if (oChangeVariableNumbers.Count > 0)
                        {
                            // Design shares the batch undo buffer, so its updates undo together
                            // with the new variables.
                            MLDesign.Manager.Design.VariableChanged(oChangeVariableNumbers, undoBuffer);
                        }
                    }
                    //入力画面を更新します。
                    if (MLDesign.Manager.File.FileType == EnumFileType.Layout &&
                        oChangeVariableNumbers.Count > 0)
                    {
                        // The input screen is updated only for layout files and only when at least
                        // one variable was created.
                        MLDesign.Manager.Input.VariableChanged(oChangeVariableNumbers, undoBuffer);
                    }

                    //参照するデータを掴みなおします。
                    MLDesign.Manager.File.LoadReferFiles();

                    //編集状態を更新します。
                    MLDesign.Manager.File.UpdateEdit();

                    //アンドウの新しい項目を入れる
                    MLDesign.Manager.Edit.RegisterUndoBufferItem(undoBuffer);
                }

                // The dialog's result is returned, so a cancelled batch returns its result without
                // changing the list.
                return eResult;
            }
            catch (Exception err)
            {
                //例外処理を呼び出します。
                this.HandleException(err, true);
                // Exceptions are reported as Error. The cursor is still reset by the finally
                // block.
                return EnumResult.Error;
            }
            finally
            {
                //待機カーソル 終了
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        ///表ファイル名を変更した場合、変数定義の表変換設定の表ファイル名を書き換えます。
        /// </summary>
        /// <param name="oOldTable">変更前の表ファイル</param>
        /// <param name="oNewTable">変更後の表ファイル</param>
        /// <param name="oUndo">アンドゥアイテム</param>
        /// <returns>成功／失敗</returns>
        public EnumResult TableChanged(Common.Table.Data.Table oOldTable, Common.Table.Data.Table oNewTable, BufferItem oUndo)
        {
            // Every variable whose table-convert settings name the old table is pointed at the new
            // table's name. Each is recorded as an edit in the caller's undo buffer, and Design is
            // told which numbers changed.
            try
            {
                //変更した変数番号のリスト
                List<VariableNumber> oChangeVariableNumbers = new List<VariableNumber>();

                //Redo-Undoオブジェクトー
                ArrayOfUndoObjectInfo oUndoObject = new ArrayOfUndoObjectInfo();

                // The query runs lazily inside the foreach. Only the TableName of each element
                // changes, not the list itself, so enumeration is not disturbed. Variables without
                // table-convert settings are skipped.
                var oTargets = from vii in m_oVariables
                                where vii.EditParameter.TableConvertSettings != null &&
                                    vii.EditParameter.TableConvertSettings.TableName == oOldTable.Name
                                select vii;
                // Variables are matched on the name comparison alone, so several variables using
                // the same table are all renamed.
                foreach (var vsc in oTargets)
                {
                    //変数リスト内の位置を取得
                    int nIndex = this.m_oVariables.IndexOf(vsc);

                    //変数項目の変更箇所を見つけたら入れます。
                    this.EntryVariableNumberList(oChangeVariableNumbers, vsc.Number);
                    // The undo entry is created before TableName is changed.
                    oUndoObject.Add(UndoObjectInfo.Create(EnumObjectEditType.Edit, nIndex, vsc));

                    //表ファイル名を変更します。
                    vsc.EditParameter.TableConvertSettings.TableName = oNewTable.Name;
                }

                // The caller's buffer is only filled when something matched. This method neither
                // registers the buffer nor updates the file's edit state.
                if (oUndoObject.Count > 0)
                {
                    //Undo・Redoに項目を追加する
                    oUndo.SetBufferItems(
                        this.TypeName,
                        MyUndoRedoItem.CreateBufferItem(oUndoObject));
                }

                // As in the add methods, object updates apply only to layout and head/tail files
                // and share the caller's undo buffer.
                if (MLDesign.Manager.File.FileType == EnumFileType.Layout ||
                    MLDesign.Manager.File.FileType == EnumFileType.HeadTail)
                {
                    //変更箇所がある時だけ
                    if (oChangeVariableNumbers.Count > 0)
                    {
                        //オブジェクトを更新
                        MLDesign.Manager.Design.VariableChanged(oChangeVariableNumbers, oUndo);
                    }
                }

                // OK is returned even when no variable referred to the old table.
                return EnumResult.OK;
            }
            catch (Exception ex)
            {
                //例外処理を呼び出します。
                this.HandleException(ex, true);
                // Exceptions are passed to HandleException and reported as Error.
                return EnumResult.Error;
            }
        }    
    }
}
