/*
 * Backs the RFID write-attribute panel inside a design object's property panel. It binds to the
 * parent panel's data, offers the write-mode choices built from EnumWriteMode, and keeps the
 * write-detail button and the print-condition settings in step with the stored PrintMode. A
 * PrintMode change reaches SetEnableWriteDetail either through OnDataPropertyChanged or through
 * ShowInitial when MyData is replaced. In Write mode it reopens the condition dialog if CheckError
 * finds a missing variable or check table; in the other modes it zeroes the condition's variable
 * number. Undo is tracked through shared state: Object_Updating takes a buffer from the parent
 * panel, edits made meanwhile are reported against it, and Object_Updated finishes the update only
 * once ShowInitial has run after the last data-context change.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;


using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.DataPanels.Rfid
{
    using Manager = TELRIVIA.MLV5.MLDesign.Manager;
    /// <summary>
    /// SetAttribute.xaml の相互作用ロジック
    /// </summary>
    public partial class SetAttribute : PanelContentBase
    {
        /// <summary>
        ///   PrintMode用ItemDataのメモリ
        /// </summary>
        public static readonly DependencyProperty WriteConditionItemsProperty = DependencyProperty.Register("WriteConditionItems", typeof(List<DevExpress.Xpf.Editors.ComboBoxEditItem>), typeof(SetAttribute), new PropertyMetadata());


        /// <summary>
        /// Property panel that hosts this content; it supplies the bound data, the description area
        /// and the update calls used below.
        /// </summary>
        Panel m_oParentPanel;
        /// <summary>
        /// False from a data-context change until ShowInitial next runs; while it is false,
        /// Object_Updated leaves the held undo buffer in place instead of finishing the update.
        /// </summary>
        bool m_bDataContextChanged;

        /// <summary>
        /// Set from the parent panel in Object_Updating and cleared in Object_Updated, so it is
        /// non-null only inside an update cycle and SetEnableWriteDetail reports design changes
        /// only then.
        /// </summary>
        Design.Manager.DesignUndoBufferInfo m_oUndoBufferReady = null;

        /// <summary>
        ///   コンストラクタ
        /// </summary>
        /// <param name="oParentPanel">親プロパティーパネルのインスタンス</param>
        /// <remarks> 
        /// </remarks>
        public SetAttribute(Panel oParentPanel)
        {
            InitializeComponent();

            m_oParentPanel = oParentPanel;

            // Binds to the parent's data object, so MyData and WriteMode read the same object
            // until MyData is assigned something else.
            DataContext = oParentPanel.Data;

            // One combo item is generated for each EnumWriteMode value.
            WriteConditionItems = DisplayStringAttributeDesign.CreateComboBoxEditItemsForEnum(typeof(EnumWriteMode));
        }

        /// <summary>
        ///   PrintMode、書込む条件種類コレクション
        /// </summary>
        /// <value>
        ///   DevExpress.Xpf.Editors.ComboBoxEditItem型のList。
        /// </value>
        /// <remarks>
        /// </remarks>
        public List<DevExpress.Xpf.Editors.ComboBoxEditItem> WriteConditionItems
        {
            // The property is registered without a default value, so this returns null until the
            // constructor fills it.
            get { return (List<DevExpress.Xpf.Editors.ComboBoxEditItem>)GetValue(WriteConditionItemsProperty); }
            protected set { SetValue(WriteConditionItemsProperty, value); }
        }

        # region PanelContentBaseMemberMethod

        /// <summary>
        ///   データの取得
        /// </summary>
        /// <value>Designのデータコンテキスト</value>
        /// <remarks>
        /// </remarks>
        public DesignObject MyData
        {
            get 
            {
                // Any DataContext that is not a DesignObject, including null, yields null.
                if (DataContext is DesignObject){
                    return (DesignObject)DataContext;
                }

                return null;
            }
            set 
            {
                DataContext = value;

                // Refreshes the button state for the new object and sets m_bDataContextChanged
                // again.
                ShowInitial();
            }
        }

        public EnumWriteMode WriteMode
        {
            get
            {
                // Fallback used when PrintMode holds a value not covered by the cases below.
                EnumWriteMode oEnumWriteMode = EnumWriteMode.NotWrite;

                // The print mode stored on the RFID object stands for the write mode in the same
                // order: Print is a write, Condition a conditional write, NotPrint no write.
                switch (m_oParentPanel.Data.PrintMode)
                {
                    case MLV5.Common.Design.EnumPrintMode.NotPrint:
                        oEnumWriteMode = EnumWriteMode.NotWrite;
                        break;

                    case MLV5.Common.Design.EnumPrintMode.Print:
                        oEnumWriteMode = EnumWriteMode.Write;
                        break;
                    case MLV5.Common.Design.EnumPrintMode.Condition:
                        oEnumWriteMode = EnumWriteMode.Condition;
                        break;
                }
                return oEnumWriteMode;
            }
        }

        /// <summary>
        ///   指定されたプロパティの値が変更された際の処理
        /// </summary>
        /// <param name="sPropertyName">変更されたプロパティの名称</param>
        /// <remarks> 
        /// 変更管理が必要なアイテムの初期化はここに記述します
        /// </remarks>
        public override void OnDataPropertyChanged(string sPropertyName)
        {
            // Only PrintMode matters here; every other property name is ignored.
            switch (sPropertyName)
            {
                case "PrintMode":
                    SetEnableWriteDetail();
                    break;
            }
        }
        #endregion


        #region バックグラウンド処理系
        /// <summary>
        ///   初期画面表示用
        /// </summary>
        /// <remarks>
        /// </remarks>
        void ShowInitial()
        {
            try
            {
                // Before initialization nothing is refreshed, but the finally block below still
                // sets the flag.
                if (IsInitialized == false)
                {
                    return;
                }

                try
                {
                    SetEnableWriteDetail();
                }
                catch (Exception ex)
                {
                    HandleException(ex, false);
                }
            }
            finally
            {
                // Runs on every path, including the early return and a handled exception, so
                // pending updates can be completed from this point on.
                m_bDataContextChanged = true;
            }
        }

        /// <summary>
        ///   書込条件設定ボタンの有効・無効設定
        /// </summary>
        /// <remarks>
        /// </remarks>
        private void SetEnableWriteDetail()
        {
            try
            {
                // Only plain Write enables the detail button; Condition and
                // NotWrite both disable it.
                if (this.WriteMode == EnumWriteMode.Write)
                {
                    btnWriteDetail.IsEnabled = true;

                    // CheckError returns true when the stored condition refers to something that
                    // cannot be found. The dialog then opens at once so the user can correct it,
                    // and the change is reported against the current update's undo buffer if there
                    // is one.
                    if (CheckError(MyData.PrintConditionSettings))
                    {
                        SetPrintConditionDialog(m_oUndoBufferReady);
                    }
                }
                else
                {
                    btnWriteDetail.IsEnabled = false;
                }

                if (this.WriteMode != EnumWriteMode.Write)
                {
                    // Example: switching from Write to NotWrite while variable number 5 is set
                    // resets it to 0; a null VariableNumber is left alone.
                    if(MyData.PrintConditionSettings.VariableNumber != null){
                        MyData.PrintConditionSettings.VariableNumber.Number=0;

                        // Outside an Updating/Updated cycle, the reset is applied without
                        // notifying the design.
                        if (m_oUndoBufferReady != null)
                        {
                            Manager.Input.DesignChanged(m_oUndoBufferReady.BufferItem);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
        }

        /// <summary>
        ///   条件書込の条件設定画面表示
        /// </summary>
        /// <returns>ダイアログボックスのDialogResult結果</returns>
        /// <remarks>
        /// </remarks>
        private EnumResult SetPrintConditionDialog(Design.Manager.DesignUndoBufferInfo oUndo)
        {
            // Passed by ref so the dialog may return a different settings object; the result is
            // assigned back to MyData only on OK.
            PrintConditionSettings oSettings = MyData.PrintConditionSettings;

            EnumResult oResult = MLDesign.Manager.Design.SetPrintCondition(
                                        this,
                                        ref oSettings,
                                        UI.Dialog.SetPrintCondition.EnumMode.WriteRfid);
            if (oResult == EnumResult.OK)
            {
                MyData.PrintConditionSettings = oSettings;

                if (oUndo != null)
                {
                    // Marks the design changed against the caller's undo buffer; registering that
                    // buffer is left to the caller.
                    Manager.Input.DesignChanged(oUndo.BufferItem);
                }
            }
            return oResult;
        }

        /// <summary>
        ///   テーブルの整合性をチェック
        /// </summary>
        /// <returns>エラー結果</returns>
        private bool CheckError(PrintConditionSettings oPrintConditionSettings)
        {
            // A variable condition is an error if its variable cannot be found. A local one is
            // looked up through the variable manager; a global one fails when no global file is
            // open or when that file lacks the number.
            if (oPrintConditionSettings.ConditionDataType == EnumCoditionDataType.Variable)
            {
                Common.Variable.Data.VariableItem oVariableItem;
                if (oPrintConditionSettings.VariableReference == Common.Variable.EnumVariableReference.Local)
                {
                    if (Manager.Variable.GetVariable(oPrintConditionSettings.VariableNumber, out oVariableItem) == false)
                    {
                        return true;
                    }
                }
                else
                {
                    if (Manager.File.HasGlobal == false)
                    {
                        return true;
                    }

                    oVariableItem = Manager.File.GlobalFile.Variables.GetVariable(oPrintConditionSettings.VariableNumber);
                    if (oVariableItem == null)
                    {
                        return true;
                    }
                }
            }

            // Without a condition type, the check-table tests are skipped and only the variable
            // test above can report an error.
            if (oPrintConditionSettings.ConditionType.HasValue)
            {
                switch (oPrintConditionSettings.ConditionType.Value)
                {
                    case EnumConditionType.LocalCheckTable:
                        if (Manager.CheckTable.HasCheckTable(oPrintConditionSettings.CheckTableName) == false)
                        {
                            // ローカルのチェックテーブルがない
                            return true;
                        }
                        break;

                    case EnumConditionType.GlobalCheckTable:
                        Common.File.Data.MLFile oGlobalCheckFile;
                        string sReadedFile;

                        // For a global table, the named file must load and must contain the named
                        // table; either failure counts as an error.
                        if (Manager.File.LoadGlobalCheckTableFile(
                                oPrintConditionSettings.GlobalCheckFileName,
                                out oGlobalCheckFile,
                                out sReadedFile) != EnumResult.OK)
                        {
                            // ファイルロード失敗
                            return true;
                        }

                        if (oGlobalCheckFile.CheckTables.GetCheckTable(oPrintConditionSettings.CheckTableName) == null)
                        {
                            // グローバルチェックテーブルがない
                            return true;
                        }
                        break;
                }
            }

            // Reaching here means every referenced variable and table was found, or none was
            // referenced.
            return false;
        }
        #endregion


        #region コントロールイベント系
        /// <summary>
        ///   コントロールにカーソルが入った際の動作
        /// </summary>
        /// <param name="sender">オブジェクト</param>
        /// <param name="e">引数</param>
        /// <remarks>
        /// </remarks>
        private void UIElement_IsKeyboardFocusWithinChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Focus entering one of the three controls shows its help text; focus leaving any of
            // them calls ShowDescription with no arguments.
            if ((bool)e.NewValue)
            {
                if (sender == drpCondition)
                {
                    string sTitle = GetString(Const.Description.Write.Title);
                    string sContent = GetString(Const.Description.Write.Content);

                    m_oParentPanel.ShowDescription(sTitle, sContent);
                }
                else if (sender == btnWriteDetail)
                {
                    string sTitle = GetString(Const.Description.WriteDetail.Title);
                    string sContent = GetString(Const.Description.WriteDetail.Content);

                    m_oParentPanel.ShowDescription(sTitle, sContent);
                }
                else if (sender == chkIsHistorySave)
                {
                    // These literal keys equal the values in Const.Description.IsHistorySave.
                    string sTitle = GetString("IsHistorySave.DescriptionTitle");
                    string sContent = GetString("IsHistorySave.DescriptionContent");

                    m_oParentPanel.ShowDescription(sTitle, sContent);
                }
            }
            else
            {
                m_oParentPanel.ShowDescription();
            }
        }

        /// <summary>
        ///   データコンテキストが変更された際の動作
        /// </summary>
        /// <param name="sender">オブジェクト</param>
        /// <param name="e">引数</param>
        /// <remarks>
        /// </remarks>
        private void UserControlDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Stops Object_Updated from finishing updates until ShowInitial runs for the new data.
            m_bDataContextChanged = false;
        }

        /// <summary>
        ///   レポート更新に
        /// </summary>
        /// <param name="sender">ASRDesignObject</param>
        /// <param name="e">System</param>
        /// <remarks>
        ///   更新前になるとき呼ばれる
        /// </remarks>
        private void Object_Updating(object sender, EventArgs e)
        {
            // Taken before the object changes, so edits made during the update, including those in
            // SetEnableWriteDetail, are recorded against this buffer.
            m_oUndoBufferReady = m_oParentPanel.UpdatingData();
        }

        /// <summary>
        ///   レポート更新に
        /// </summary>
        /// <param name="sender">ASRDesignObject</param>
        /// <param name="e">System</param>
        /// <remarks>
        ///   更新後になるときに呼ばれる
        /// </remarks>
        private void Object_Updated(object sender, EventArgs e)
        {
            // If the flag is false the buffer is kept, and it stays available until a later
            // Updated call that follows ShowInitial.
            if (m_bDataContextChanged)
            {
                m_oParentPanel.UpdatedData();
                m_oUndoBufferReady = null;
            }
        }

        /// <summary>
        ///   書込条件設定ボタンを押したとき
        /// </summary>
        /// <param name="sender">detail button</param>
        /// <param name="e">RoutedEventFuncs</param>
        /// <remarks>
        /// </remarks>
        private void btnWriteDetail_Click(object sender, RoutedEventArgs e)
        {
            // Undo state for the selected object is captured before the dialog can change it.
            Design.Manager.DesignUndoBufferInfo oUndo = MLDesign.Manager.Design.RegistSelectedObjectUndoReady();

            EnumResult oDialogResult = SetPrintConditionDialog(oUndo);

            if (oDialogResult == EnumResult.OK)
            {
                // Registered only on OK; a cancelled dialog skips registration.
                oUndo.Regist();
            }
        }
        #endregion

        /// <summary>
        /// Nested constant holders for the image paths and resource keys used by this panel.
        /// </summary>
        private class Const
        {
            /// <summary>
            /// アイコン情報
            /// </summary>
            /// <remarks>
            /// <para>アイコンのパス文字列の大文字・小文字が関係するよ★</para>
            /// </remarks>
            internal struct Icon
            {
                internal struct Write
                {
                    internal const string OK = "/MLDesign;component/Images/Design/RfidOK_24.png";
                    internal const string Cond = "/MLDesign;component/Images/Design/RfidCond_24.png";
                    internal const string NotWrite = "/MLDesign;component/Images/Design/RfidNG_24.png";
                }

            }

            internal struct Description
            {
                internal struct Write
                {
                    /// <summary>
                    /// Keys passed to GetString for the help text shown when the write-condition
                    /// control gains focus.
                    /// </summary>
                    internal const string Title = "Write.DescriptionTitle";
                    internal const string Content = "Write.DescriptionContent";
                }
                internal struct WriteDetail
                {
                    /// <summary>
                    /// Keys for the help text shown when the write-detail button gains focus.
                    /// </summary>
                    internal const string Title = "WriteDetail.DescriptionTitle";
                    internal const string Content = "WriteDetail.DescriptionContent";
                }
                internal struct IsHistorySave
                {
                    internal const string Title = "IsHistorySave.DescriptionTitle";
                    internal const string Content = "IsHistorySave.DescriptionContent";
                }

            }
        }

    }
}
