/*
 * A dialog that edits the PrintConditionSettings found in DataContext: a data type, an optional
 * variable, a condition type, and a table name from local check tables or from a global
 * check-table file. The constructor sets the title and guide text by mode and fills the combo
 * lists. Loaded shows the variable, loads local tables (except for the server application type),
 * validates and loads the global file when that type is selected, builds the table-name list and
 * subscribes to MyData.PropertyChanged, which Unloaded removes. The path editor's Validate handler
 * caches the last path and its error so that repeated validations of one path do not reread the
 * file, and its Updated handler reloads the tables. OK runs the ShowMessageBox checks, clears the
 * table name for non-table types and closes the dialog with DialogResult true.
 */
using DevExpress.Xpf.Editors;
using DevExpress.XtraEditors.DXErrorProvider;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.CheckTable.Data;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.MLDesign.Variable;
using System; 
using System.Collections.Generic; 
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
using Library = TELRIVIA.MLV5.Common.File.Library;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.Dialog 
{ 
    using Manager = TELRIVIA.MLV5.MLDesign.Manager;
    /// <summary> 
    /// 印字条件をセットするダイアログ 
    /// </summary> 
    public partial class SetPrintCondition : ThemedWindowBase
    {
        #region - Const - 
        /// <summary>
        /// Resource key names that GetString looks up; the nested structs only group the constants.
        /// </summary>
        private class Const
        {
            #region - 構造体 - 
            /// <summary>
            /// ResourceDictionaryに登録している、リソースキー名の構造体
            /// </summary>
            public struct ResourceKeys
            {
                #region - Item - 

                public struct ItemName
                {
                    /// <summary>
                    /// Field label passed to LibUI.ValidateString, so that validation messages can
                    /// name the global check-table path field.
                    /// </summary>
                    public const string GlobalCheckTablePath = "ItemName.GlobalCheckTablePath"; // グローバルチェックテーブル
                }

                #endregion - Item - 

                #region - MessageBoxText - 

                /// <summary>
                /// Warning texts shown by ShowMessageBox and btnCreateCheckTable_Click, each
                /// followed by a focus move to the offending control.
                /// </summary>
                public struct MessageBoxText
                {
                    public const string W_NotInputVariable = "MessageBoxText.W_NotInputVariable";
                    public const string W_NotInputGlobalCheckTableFilePath = "MessageBoxText.W_NotInputGlobalCheckTableFilePath";
                    public const string W_NoExistGlobalCheckTableFile = "MessageBoxText.W_NoExistGlobalCheckTableFile";
                    public const string W_NotInputTableName = "MessageBoxText.W_NotInputTableName";
                    public const string W_NotExistTable = "MessageBoxText.W_NotExistTable";
                    public const string W_NotExpression = "MessageBoxText.W_NotExpression";
                    public const string Exception = "MessageBoxText.Exception";
                }

                #endregion - MessageBoxText - 

                #region Validate

                /// <summary>
                /// Warnings attached to the path editor by bteGlobalCheckFileName_Validate;
                /// W_GlobalCheckTableReadFailed is formatted with the loader's message.
                /// </summary>
                public struct Validate
                {
                    public const string W_GlobalCheckTableReadFailed = "Validate.W_GlobalCheckTableReadFailed";
                    public const string W_GlobalCheckTableFileType = "Validate.W_GlobalCheckTableFileType";
                }
            
                #endregion Validate
            }

            #endregion - 構造体 - 
        }
        #endregion - Const - 

        #region - Enum - 
        /// <summary>
        /// Print and MultiPrint share the same title and guide text; MultiPrint also makes
        /// ShowMessageBox pass at once, so OK closes without any input checks.
        /// </summary>
        public enum EnumMode : int
        {
            Print = 0, WriteRfid = 1, MultiPrint = 2
        }
        #endregion - Enum - 

        #region - Member Variables -
        /// <summary>
        /// Dependency properties back the private list properties below so that XAML bindings see
        /// each new list; each stays null until it is first assigned.
        /// </summary>
        private static readonly DependencyProperty ConditionTypeItemsProperty = DependencyProperty.Register("ConditionTypeItems", typeof(List<ComboBoxEditItem>), typeof(SetPrintCondition), new PropertyMetadata(null));
        private static readonly DependencyProperty DataTypeItemsProperty = DependencyProperty.Register("DataTypeItems", typeof(List<ComboBoxEditItem>), typeof(SetPrintCondition), new PropertyMetadata(null));
        private static readonly DependencyProperty CheckTableNameItemsProperty = DependencyProperty.Register("CheckTableNameItems", typeof(List<ComboBoxEditItem>), typeof(SetPrintCondition), new PropertyMetadata(null));
        private static readonly DependencyProperty ConditionNumberItemsProperty = DependencyProperty.Register("ConditionNumberItems", typeof(List<ComboBoxEditItem>), typeof(SetPrintCondition), new PropertyMetadata(null));

        /// <summary>
        /// Set once in the constructor and read by ShowMessageBox.
        /// </summary>
        private EnumMode m_eMode;
        
        /// <summary>
        /// Filled on Loaded (not for the server application type) and again after a table is
        /// created; stays null if neither happens.
        /// </summary>
        private ArrayOfCheckTable m_oLocalCheckTables = null; // ローカルチェックテーブル
        /// <summary>
        /// Replaced only through the GlobalCheckTables setter, which ignores null, so a failed
        /// reload keeps the array from the last successful load.
        /// </summary>
        private ArrayOfCheckTable m_oGlobalCheckTables = null; // グローバルチェックテーブル
        
        /// <summary>
        /// Absolute path seen by the previous Validate call; a match with the next path decides
        /// whether the cached error below is reused.
        /// </summary>
        private string m_sOldDoValidateGlobalCheckTableFilePath = string.Empty;
        /// <summary>
        /// Error text from the last validation that produced one; empty means the last checked path
        /// was accepted.
        /// </summary>
        private string m_sOldGlobalCheckTableFilePathValidationError = string.Empty;
               
        #endregion - Member Variables - 
       
        #region - Constructor - 
        /// <summary>
        /// DataContext is not yet known here, so work that needs MyData is deferred to the Loaded
        /// handler.
        /// </summary>
        public SetPrintCondition(EnumMode eMode)
        {
            this.InitializeComponent();

            #region タイトル、説明文

            // The switch has no default case, so a mode value outside the three named ones keeps
            // whatever title the XAML sets.
            switch (eMode)
            {
                case EnumMode.Print:
                case EnumMode.MultiPrint:
                    {
                        this.Title = base.GetString("Title.Print");
                        this.ctlContent.GuideText = base.GetString("GuideText.Print");
                    }
                    break;
                case EnumMode.WriteRfid:
                    {
                        this.Title = base.GetString("Title.WriteRfid");
                        this.ctlContent.GuideText = base.GetString("GuideText.WriteRfid");
                    }
                    break;
            }

            #endregion タイトル、説明文

            this.m_eMode = eMode;

            // The enum item lists must exist before UpdateVariable and ShowMessageBox change or
            // read visibility and enabled state on their entries.
            this.ConditionTypeItems = DisplayStringAttributeDesign.CreateComboBoxEditItemsForEnum(typeof(EnumConditionType));
            this.DataTypeItems = DisplayStringAttributeDesign.CreateComboBoxEditItemsForEnum(typeof(EnumCoditionDataType));
            // Returns without effect unless the window is initialized and MyData is set.
            this.UpdateConditionType();
            // Fixed choices 1 to 5.
            this.ConditionNumberItems = this.CreateConditionNumberItems();
        }
        #endregion - Constructor - 

        #region - Properties - 

        /// <summary>
        /// Get/Set ConditionTypeItems
        /// </summary>
        private List<ComboBoxEditItem> ConditionTypeItems
        {
            get
            {
                return (List<ComboBoxEditItem>)GetValue(SetPrintCondition.ConditionTypeItemsProperty);
            }
            set
            {
                SetValue(SetPrintCondition.ConditionTypeItemsProperty, value);
            }
        }

        /// <summary>
        /// Get/Set DataTypeItems
        /// </summary>
        private List<ComboBoxEditItem> DataTypeItems
        {
            get
            {
                // The "as" cast yields null while the property is unset.
                return this.GetValue(SetPrintCondition.DataTypeItemsProperty) as List<ComboBoxEditItem>;
            }
            set
            {
                this.SetValue(SetPrintCondition.DataTypeItemsProperty, value);
            }
        }

        /// <summary>
        /// 印字条件情報を取得する
        /// </summary>
        private PrintConditionSettings MyData
        {
            get
            {
                // Null whenever DataContext is not a PrintConditionSettings; the handlers that
                // check this return early.
                return base.DataContext as PrintConditionSettings;
            }
        }

        /// <summary>
        /// ローカルチェックテーブル
        /// </summary>
        private ArrayOfCheckTable LocalCheckTables
        {
            set
            {
                // The assignment is ignored when the value is null or the same reference, so
                // callers cannot clear the field through this setter.
                if ((value != this.m_oLocalCheckTables) && (value != null))
                {
                    this.m_oLocalCheckTables = value;
                }
            }
            get { return this.m_oLocalCheckTables; }
        }

        /// <summary>
        /// グローバルチェックテーブル
        /// </summary>
        private ArrayOfCheckTable GlobalCheckTables
        {
            set
            {
                // Same rule as LocalCheckTables: null never replaces a loaded array.
                if ((value != this.m_oGlobalCheckTables) && (value != null))
                {
                    this.m_oGlobalCheckTables = value;
                }
            }
            get { return this.m_oGlobalCheckTables; }
        }

        /// <summary>
        /// チェックテーブル名リスト
        /// </summary>
        private List<ComboBoxEditItem> CheckTableNameItems
        {
            get
            {
                return this.GetValue(SetPrintCondition.CheckTableNameItemsProperty) as List<ComboBoxEditItem>;
            }
            set
            {
                this.SetValue(SetPrintCondition.CheckTableNameItemsProperty, value);
            }
        }

        /// <summary>
        /// 印字条件番号リスト
        /// </summary>
        private List<ComboBoxEditItem> ConditionNumberItems
        {
            get
            {
                return this.GetValue(SetPrintCondition.ConditionNumberItemsProperty) as List<ComboBoxEditItem>;
            }
            set
            {
                this.SetValue(SetPrintCondition.ConditionNumberItemsProperty, value);
            }
        }

        #endregion - Properties - 

        #region - Functions - 

        #region メッセージボックス

        /// <summary>
        /// メッセージ ボックスを表示する
        /// </summary>
        /// <returns></returns>
        private bool ShowMessageBox()
        {
            // A true result means a warning was shown and focus moved, and the caller must keep
            // the dialog open; MultiPrint always reports no problem.
            if (this.m_eMode == EnumMode.MultiPrint) return false;

            // An empty variable text counts as missing. UpdateVariable blanks this text when the
            // variable number does not resolve, so an unknown number also fails here.
            if (this.MyData.ConditionDataType == EnumCoditionDataType.Variable
                    && string.IsNullOrEmpty(this.bteVariable.Text))
            {
                MessageBoxBase.ShowWarnningLevelMessage(this.GetString(Const.ResourceKeys.MessageBoxText.W_NotInputVariable));
                this.bteVariable.Focus();
                return true;
            }

            switch (this.MyData.ConditionType)
            {
                case EnumConditionType.ExpressionTrue:
                    {
                        // An expression type can still be selected while disabled in the list,
                        // because UpdateVariable disables it for non-Condition variables; the
                        // selection is rejected here.
                        if (!LibUI.GetIsEnabledItemSource(this.ConditionTypeItems, EnumConditionType.ExpressionTrue))
                        {
                            MessageBoxBase.ShowWarnningLevelMessage(this.GetString(Const.ResourceKeys.MessageBoxText.W_NotExpression));
                            this.drpConditionType.Focus();
                            return true;
                        }
                    }
                    break;
                case EnumConditionType.ExpressionFalse:
                    {
                        if (!LibUI.GetIsEnabledItemSource(this.ConditionTypeItems, EnumConditionType.ExpressionFalse))
                        {
                            MessageBoxBase.ShowWarnningLevelMessage(this.GetString(Const.ResourceKeys.MessageBoxText.W_NotExpression));
                            this.drpConditionType.Focus();
                            return true;
                        }
                    }
                    break;
                case EnumConditionType.LocalCheckTable:
                    {
                        if (string.IsNullOrEmpty(this.MyData.CheckTableName))
                        {
                            MessageBoxBase.ShowWarnningLevelMessage(this.GetString(Const.ResourceKeys.MessageBoxText.W_NotInputTableName));
                            this.drpCheckTableName.Focus();
                            return true;
                        }

                        // LocalCheckTables stays null when the local tables were never loaded.
                        var query = from oItem in (this.LocalCheckTables ?? new ArrayOfCheckTable()) where oItem.Name == this.MyData.CheckTableName select oItem;
                        // Exactly one table must carry the name: with two tables named the same,
                        // Count() is 2 and the name is rejected just as if none matched.
                        if ((query == null) || (query.Count() != 1))
                        {
                            MessageBoxBase.ShowWarnningLevelMessage(this.GetString(Const.ResourceKeys.MessageBoxText.W_NotExistTable));
                            this.drpCheckTableName.Focus();
                            return true;
                        }
                    }
                    break;
                case EnumConditionType.GlobalCheckTable:
                    {
                        // The path editor reports its own validation error; the table selection is
                        // then cleared in three steps: SelectedValue emptied, UpdateSource pushes
                        // it to the bound source, and EditValue is set to match so that the
                        // display agrees.
                        if (this.bteGlobalCheckFileName.ShowMessageBox())
                        {
                            this.drpCheckTableName.SelectedValue = string.Empty;
                            this.drpCheckTableName.UpdateSource();
                            this.drpCheckTableName.EditValue = this.drpCheckTableName.SelectedValue;
                            this.bteGlobalCheckFileName.Focus();
                            return true;
                        }
                        else if (string.IsNullOrEmpty(this.MyData.GlobalCheckFileName))
                        {
                            // Same clearing of the table selection as above, here for an empty
                            // file path.
                            MessageBoxBase.ShowWarnningLevelMessage(this.GetString(Const.ResourceKeys.MessageBoxText.W_NotInputGlobalCheckTableFilePath));
                            this.drpCheckTableName.SelectedValue = string.Empty;
                            this.drpCheckTableName.UpdateSource();
                            this.drpCheckTableName.EditValue = this.drpCheckTableName.SelectedValue;
                            this.bteGlobalCheckFileName.Focus();
                            return true;
                        }

                        // Checked after the path so that the path problem is reported first.
                        if (string.IsNullOrEmpty(this.MyData.CheckTableName))
                        {
                            MessageBoxBase.ShowWarnningLevelMessage(this.GetString(Const.ResourceKeys.MessageBoxText.W_NotInputTableName));
                            this.drpCheckTableName.Focus();
                            return true;
                        }

                        // Null when no global file has ever loaded successfully in this dialog.
                        if (this.GlobalCheckTables == null)
                        {
                            MessageBoxBase.ShowWarnningLevelMessage(this.GetString(Const.ResourceKeys.MessageBoxText.W_NotExistTable));
                            this.drpCheckTableName.Focus();
                            return true;
                        }

                        // Same exactly-one rule as for local tables.
                        var query = from oItem in this.GlobalCheckTables where oItem.Name == this.MyData.CheckTableName select oItem;
                        if ((query == null) || (query.Count() != 1))
                        {
                            MessageBoxBase.ShowWarnningLevelMessage(this.GetString(Const.ResourceKeys.MessageBoxText.W_NotExistTable));
                            this.drpCheckTableName.Focus();
                            return true;
                        }
                    }
                    break;
                default:
                    break;
            }
            // No problem found for the current type; types other than the four handled above need
            // no further check.
            return false;
        }

        #endregion メッセージボックス

        #region 変数

        /// <summary>
        /// 変数に関する情報を更新する
        /// </summary>
        private void UpdateVariable()
        {
            // Returns before Loaded when DataContext is missing.
            if (this.MyData == null) return;
            // For Tax the variable row is hidden, and Exist, NotExist and both
            // expression types are hidden too. Only the check table types remain visible, which
            // MyData_PropertyChanged relies on.
            if (this.MyData.ConditionDataType == EnumCoditionDataType.Variable)
            {
                // Variable data type shows the variable row and all four non-table condition
                // types.
                this.lblVariable.Visibility = Visibility.Visible;
                this.bteVariable.Visibility = Visibility.Visible;
                LibUI.SetVisibilityItemSource(this.ConditionTypeItems, EnumConditionType.Exist, Visibility.Visible);
                LibUI.SetVisibilityItemSource(this.ConditionTypeItems, EnumConditionType.NotExist, Visibility.Visible);
                LibUI.SetVisibilityItemSource(this.ConditionTypeItems, EnumConditionType.ExpressionTrue, Visibility.Visible);
                LibUI.SetVisibilityItemSource(this.ConditionTypeItems, EnumConditionType.ExpressionFalse, Visibility.Visible);
            }
            else if (this.MyData.ConditionDataType == EnumCoditionDataType.Tax)
            {
                this.lblVariable.Visibility = Visibility.Collapsed;
                this.bteVariable.Visibility = Visibility.Collapsed;
                LibUI.SetVisibilityItemSource(this.ConditionTypeItems, EnumConditionType.Exist, Visibility.Collapsed);
                LibUI.SetVisibilityItemSource(this.ConditionTypeItems, EnumConditionType.NotExist, Visibility.Collapsed);
                LibUI.SetVisibilityItemSource(this.ConditionTypeItems, EnumConditionType.ExpressionTrue, Visibility.Collapsed);
                LibUI.SetVisibilityItemSource(this.ConditionTypeItems, EnumConditionType.ExpressionFalse, Visibility.Collapsed);
            }
            else
            {
                // Any other data type hides the variable row but keeps every condition type
                // visible.
                this.lblVariable.Visibility = Visibility.Collapsed;
                this.bteVariable.Visibility = Visibility.Collapsed;
                LibUI.SetVisibilityItemSource(this.ConditionTypeItems, EnumConditionType.Exist, Visibility.Visible);
                LibUI.SetVisibilityItemSource(this.ConditionTypeItems, EnumConditionType.NotExist, Visibility.Visible);
                LibUI.SetVisibilityItemSource(this.ConditionTypeItems, EnumConditionType.ExpressionTrue, Visibility.Visible);
                LibUI.SetVisibilityItemSource(this.ConditionTypeItems, EnumConditionType.ExpressionFalse, Visibility.Visible);
            }

            string sVariableTextFormat;
            VariableItem oVariableItem;
            // Local references resolve through Manager.Variable, all others through the global
            // file's variables; either lookup may leave oVariableItem null.
            if (this.MyData.VariableReference == EnumVariableReference.Local)
            {
                sVariableTextFormat = this.GetString("VariableTypeLocal.Format");
                // 変数番号から変数名を求める
                Manager.Variable.GetVariable(this.MyData.VariableNumber, out oVariableItem);
            }
            else
            {
                sVariableTextFormat = this.GetString("VariableTypeGlobal.Format");
                // 変数番号から変数名を求める
                oVariableItem = Manager.File.GlobalFile.Variables.GetVariable(this.MyData.VariableNumber);
            }
            // The format receives the variable name as its only argument; a missing format or
            // variable clears the text, which ShowMessageBox then treats as no variable.
            if (!string.IsNullOrEmpty(sVariableTextFormat) && (oVariableItem != null))
            {
                this.bteVariable.Text = string.Format(sVariableTextFormat, oVariableItem.Name);
            }
            else
            {
                this.bteVariable.Text = string.Empty;
            }

            // Expression conditions need a Condition variable (printing reads its True/False). Any
            // other type, or no variable at all, disables both expression choices.
            if ((oVariableItem != null) && (oVariableItem.Type == EnumVariableType.Condition))
            {
                LibUI.SetIsEnabledItemSource(this.ConditionTypeItems, EnumConditionType.ExpressionTrue, true);
                LibUI.SetIsEnabledItemSource(this.ConditionTypeItems, EnumConditionType.ExpressionFalse, true);
            }
            else
            {
                LibUI.SetIsEnabledItemSource(this.ConditionTypeItems, EnumConditionType.ExpressionTrue, false);
                LibUI.SetIsEnabledItemSource(this.ConditionTypeItems, EnumConditionType.ExpressionFalse, false);
            }
        }

        #endregion 変数

        #region チェック条件タイプ

        /// <summary>
        /// チェック条件タイプに関する情報を更新する
        /// </summary>
        private void UpdateConditionType()
        {
            // Both guards make this a no-op when it is called from the constructor before
            // DataContext is set.
            if (!this.IsInitialized) return;
            if (this.MyData == null) return;
            // Only the two table types change the group header; other types leave the header as it
            // was.
            switch (this.MyData.ConditionType)
            {
                case EnumConditionType.LocalCheckTable:
                    this.grpCheckTable.Header = this.GetString("CheckTableLocal.Header");
                    break;
                case EnumConditionType.GlobalCheckTable:
                    this.grpCheckTable.Header = this.GetString("CheckTableGlobal.Header");
                    break;
            }
        }
                
        /// <summary>       
        /// グローバルチェックテーブルファイルを読み込む
        /// </summary>     
        private ArrayOfCheckTable LoadGlobalCheckTableFile()
        {
            try
            {
                // Returns null for an empty name, a missing file, a load failure (after a warning)
                // or an exception (after HandleException); callers assign the result through the
                // setter that ignores null.
                if (string.IsNullOrEmpty(this.MyData.GlobalCheckFileName)) return null;

                // グローバルチェックテーブルファイルを読み込む
                var sFilePath = Manager.File.GetAbsoluteFilePath(this.MyData.GlobalCheckFileName);
                // The stored name is turned into an absolute path before the existence check and
                // the load.
                if (!global::System.IO.File.Exists(sFilePath)) return null;
                string sErrorMessage = null;
                // On any result other than OK, the loader's own error text is shown.
                if(Manager.File.LoadGlobalCheckTableFile(sFilePath, out MLFile oMLFile, out sErrorMessage) != EnumResult.OK)
                {
                    MessageBoxBase.ShowWarnningLevelMessage(sErrorMessage);
                    return null;
                }
                return oMLFile.CheckTables;
            }
            catch (Exception oexception)
            {
                this.HandleException(oexception);
                return null;
            }
        }

        /// <summary>       
        /// チェックテーブル名の選択肢を作成する
        /// </summary>     
        private List<ComboBoxEditItem> CreateCheckTableNameItems()
        {
            // Always returns a list, empty when MyData is null, the type is not a table type, or
            // the matching table array is null.
            var oItems = new List<ComboBoxEditItem>();
            ArrayOfCheckTable oCheckTables = null;
            
            if (this.MyData == null) return oItems;
            switch (this.MyData.ConditionType)
            {
                case EnumConditionType.LocalCheckTable:
                    oCheckTables = this.LocalCheckTables;
                    break;
                case EnumConditionType.GlobalCheckTable:
                    oCheckTables = this.GlobalCheckTables;
                    break;
                default:
                    return oItems;
            }
            if (oCheckTables == null) return oItems;

            // Tag and Content both hold the table name, which is what ShowMessageBox later matches
            // CheckTableName against.
            foreach (Common.CheckTable.Data.CheckTable oCheckTable in oCheckTables)
            {
                oItems.Add(new ComboBoxEditItem { Tag = oCheckTable.Name, Content = oCheckTable.Name });
            }

            return oItems;
        }

        #endregion チェック条件タイプ

        /// <summary>
        /// Builds the choices for the condition number combo.
        /// </summary>
        private List<ComboBoxEditItem> CreateConditionNumberItems()
        {
            var oItems = new List<ComboBoxEditItem>();
            // i runs from 1 to 5 inclusive, stored as int in both Tag and Content.
            for (int i = 1; i < 6; i++)
            {
                oItems.Add(new ComboBoxEditItem { Tag = i, Content = i });
            }
            return oItems;
        }
               
        #endregion - Functions - 

        #region - Events - 

        #region - Load/Unload Events - 

        /// <summary>
        /// ロード時
        /// </summary>
        private void ThemedWindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            // Nothing is initialized or subscribed without settings, and Unloaded skips
            // unsubscribing for the same reason.
            if (this.MyData == null) return;

            // 変数を読み込む
            this.UpdateVariable();
            if (this.MyData.ConditionType == EnumConditionType.GlobalCheckTable)
            {
                // Validate returns early while IsLoaded is false, so this explicit call runs
                // validation for the initial path. It runs again below; when ValidateString
                // returns NG for the same path, the second call reuses the cached error instead of
                // rereading the file.
                this.bteGlobalCheckFileName.DoValidate();
            }

            // ローカルチェックテーブルを読み込む
            if (Manager.App.ApplicationType != MLV5.Common.App.EnumApplicationType.Server)
            {
                // Skipped for the server application type, which leaves LocalCheckTables null, so
                // ShowMessageBox finds no local table of any name.
                this.LocalCheckTables = Manager.CheckTable.GetCheckTables();
            }
            if (this.MyData.ConditionType == EnumConditionType.GlobalCheckTable)
            {
                this.bteGlobalCheckFileName.DoValidate();
                // The file is read only when the path passed validation, so an invalid path leaves
                // GlobalCheckTables null.
                if (!this.bteGlobalCheckFileName.HasValidationError)
                {
                    this.GlobalCheckTables = this.LoadGlobalCheckTableFile();
                }
            }
            // Built after both table sources are in place; the current ConditionType picks which
            // source is used.
            this.CheckTableNameItems = this.CreateCheckTableNameItems();
            // Paired with the removal in Unloaded so the handler does not outlive the window.
            this.MyData.PropertyChanged += this.MyData_PropertyChanged;

            // Initial keyboard focus goes to the data-type combo.
            this.drpDataType.Focus();
        }

        /// <summary>
        /// アンロード時
        /// </summary>
        private void ThemedWindowBase_Unloaded(object sender, RoutedEventArgs e)
        {
            if (this.MyData == null) return;
            // Removes the handler added in Loaded.
            this.MyData.PropertyChanged -= this.MyData_PropertyChanged;
        }

        #endregion - Load/Unload Events - 

        #region - Event Listener - 

        #region PrintCondition
        
        private void MyData_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only ConditionDataType is handled; other property changes are ignored here.
            switch (e.PropertyName)
            {
                case "ConditionDataType":                   // 印字条件に基づくデータ
                    // Choosing Tax hides every non-table condition type. A condition
                    // type that is not a table type is therefore switched to LocalCheckTable so
                    // the selection stays visible.
                    if (this.MyData.ConditionDataType == EnumCoditionDataType.Tax)
                    {
                        if ((this.MyData.ConditionType != EnumConditionType.LocalCheckTable)
                                && (this.MyData.ConditionType != EnumConditionType.GlobalCheckTable))
                        {
                            this.MyData.ConditionType = EnumConditionType.LocalCheckTable;
                        }
                    }
                    // Runs after any forced type change so that visibility and enabled states
                    // match the new data type.
                    this.UpdateVariable();
                    break;
            }
        }

        #endregion PrintCondition

        #region DataType
        
        /// <summary>
        /// 変数ボタンのクリック時
        /// </summary>
        private void btnVariable_Click(object sender, RoutedEventArgs e)
        {
            // 参照方法を決めて、ダイアログを開く
            EnumVariableReference eVariableReference = Manager.Variable.GetSelectVariableReferrence(this.MyData.VariableReference, this.MyData.VariableNumber);
            
            SelectVariableItem oSelectVariableItem;
            // Both an OK result and a non-null selection are required; a cancelled dialog leaves
            // the settings untouched.
            if ((Manager.Variable.SelectVariable(eVariableReference, this.MyData.VariableNumber, this, out oSelectVariableItem, EnumVariableAddType.All) == EnumResult.OK)
                    && (oSelectVariableItem != null))
            {
                // Reads the same DataContext as MyData, so a missing context makes the selection a
                // no-op.
                PrintConditionSettings oPrintConditionSettings = this.DataContext as PrintConditionSettings;
                if (oPrintConditionSettings != null)
                {
                    oPrintConditionSettings.VariableReference = oSelectVariableItem.VariableReference;
                    // The number comes from the selected item's VariableItem, while the reference
                    // comes from the selection itself.
                    oPrintConditionSettings.VariableNumber = oSelectVariableItem.VariableItem.Number;

                    // 変数を読み直す
                    this.UpdateVariable();
                }
            }
        }

        #endregion DataType

        #region 条件種

        /// <summary>
        /// 条件種の選択が変更された時
        /// </summary>
        private void drpConditionType_SelectedIndexChanged(object sender, RoutedEventArgs e)
        {
            // Returns early until settings exist.
            if (this.MyData == null) return;
            // Updates the header first so it matches the new type even when the steps below return
            // early.
            this.UpdateConditionType();
            switch (this.MyData.ConditionType)
            {
                case EnumConditionType.LocalCheckTable:
                    break;
                case EnumConditionType.GlobalCheckTable:
                    // Same gate as in Loaded: on a validation error the method returns before
                    // rebuilding, so the name list keeps its previous items.
                    this.bteGlobalCheckFileName.DoValidate();
                    if (this.bteGlobalCheckFileName.HasValidationError) return;

                    // A null result is ignored by the setter, so tables from an earlier file can
                    // remain.
                    this.GlobalCheckTables = this.LoadGlobalCheckTableFile();
                    break;
                default:
                    // Non-table types keep the old name list; ShowMessageBox does not look at it
                    // for them, and OK clears CheckTableName.
                    return;
            }
            // Reached only for the two table types.
            this.CheckTableNameItems = this.CreateCheckTableNameItems();
        }

        #endregion 条件種

        #region チェック条件

        /// <summary>
        /// Lets the user pick the global file, either from a local file dialog or from the server,
        /// depending on the configured reference location.
        /// </summary>
        private void bteGlobalCheckFileName_DefaultButtonClick(object sender, RoutedEventArgs e)
        {
            try
            {
                EnumFileReferenceLocation eSaveFileReferenceLocation;
                // The configured location decides which picker opens; a location other than Local
                // or Server does nothing.
                Manager.File.GetFileReferenceLocation(out eSaveFileReferenceLocation);
                switch (eSaveFileReferenceLocation)
                {
                    case EnumFileReferenceLocation.Local:
                        {
                            var oDialog = CustomOpenFileDialog.Create(EnumFileDialogType.SelectGlobalCheckTable);
                            oDialog.Title = this.GetString("OpenFileDialog.Title");
                            oDialog.Filter = Library.GetFilter(EnumFileType.GlobalCheckTable);   // 印字条件(グローバル)ファイル
                            // Prefills the dialog with the current path text.
                            oDialog.FileName = this.bteGlobalCheckFileName.Text;
                            // Cancel leaves the path unchanged.
                            if (oDialog.ShowDialog(this) != EnumResult.OK) return;
                            this.bteGlobalCheckFileName.EditValue = oDialog.FileName;
                            // Pushes the chosen name to the editor's binding source right away
                            // instead of waiting for the editor to commit it.
                            this.bteGlobalCheckFileName.UpdateSource();
                        }
                        break;
                    case EnumFileReferenceLocation.Server:
                        {
                            // Item1 is the result and Item2 the chosen name; only OK updates the
                            // editor.
                            var oResult = Manager.File.OpenFromServer(EnumFileType.GlobalCheckTable, false, false);
                            if (oResult.Item1 == EnumResult.OK)
                            {
                                this.bteGlobalCheckFileName.EditValue = oResult.Item2;
                                this.bteGlobalCheckFileName.UpdateSource();
                            }
                        }
                        break;
                }
            }
            catch (Exception exception)
            {
                this.HandleException(exception);
            }
        }

        #endregion チェック条件

        #region OK ボタン

        /// <summary>
        /// OK ボタンのクリック時
        /// </summary>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // For Tax no variable is used, so the variable number is reset to 0
            // before the checks run.
            if (this.MyData.ConditionDataType == EnumCoditionDataType.Tax && this.MyData.VariableNumber != null)
            {
                this.MyData.VariableNumber.Number = 0;
            }

            // エラーチェック
            if (this.ShowMessageBox()) return;

            // Non-table types clear CheckTableName so that no name left over from an earlier table
            // choice is saved with them.
            switch (this.MyData.ConditionType)
            {
                case EnumConditionType.LocalCheckTable:
                case EnumConditionType.GlobalCheckTable:
                    break;
                default:
                    this.MyData.CheckTableName = string.Empty;
                    break;
            }

            // ダイアログを閉じる
            this.DialogResult = true;
        }

        #endregion OK ボタン

        #region チェックテーブル

        /// <summary>
        /// チェックテーブル作成ボタンのクリック時
        /// </summary>
        private void btnCreateCheckTable_Click(object sender, RoutedEventArgs e)
        {
            // Local type creates a table through the check-table manager; global type opens the
            // global file in a separate design session.
            if (this.MyData == null) return;
            switch (this.MyData.ConditionType)
            {
                case EnumConditionType.LocalCheckTable:
                    {
                        // チェックテーブルを追加する
                        Common.CheckTable.Data.CheckTable oNewCheckTable;
                        // On OK the tables are reloaded and the list rebuilt before CheckTableName
                        // is set, so the new name is among the items when the selection changes.
                        if (Manager.CheckTable.AddCheckTable(out oNewCheckTable) == EnumResult.OK)
                        {
                            this.LocalCheckTables = Manager.CheckTable.GetCheckTables();
                            this.CheckTableNameItems = this.CreateCheckTableNameItems();
                            this.MyData.CheckTableName = oNewCheckTable.Name;
                        }
                    }
                    break;
                case EnumConditionType.GlobalCheckTable:
                    // Three checks run in order: an empty path, the path editor's own error, then
                    // file existence.
                    if (string.IsNullOrEmpty(this.MyData.GlobalCheckFileName))
                    {
                        MessageBoxBase.ShowWarnningLevelMessage(this.GetString(Const.ResourceKeys.MessageBoxText.W_NotInputGlobalCheckTableFilePath));
                        return;
                    }

                    if (this.bteGlobalCheckFileName.ShowMessageBox()) return;

                    // Existence is checked on the load/save path form of the name, the same path
                    // later passed to StartMLDesign.
                    if (!global::System.IO.File.Exists(Manager.File.GetLoadSaveFilePath(this.MyData.GlobalCheckFileName)))
                    {
                        MessageBoxBase.ShowWarnningLevelMessage(this.GetString(Const.ResourceKeys.MessageBoxText.W_NoExistGlobalCheckTableFile));
                        return;
                    }

                    string sErrorMessage;
                    // Only an Error result shows a message; the global tables in this dialog are
                    // not reloaded after the session starts.
                    if (Manager.File.StartMLDesign(MLDesign.File.EnumStartMLDesignType.Open,
                            Manager.File.GetLoadSaveFilePath(this.MyData.GlobalCheckFileName), null, null, out sErrorMessage) == EnumResult.Error)
                    {
                        MessageBoxBase.ShowErrorLevelMessage(sErrorMessage);
                    }
                    break;
            }
           
        }

        #endregion チェックテーブル

        #region チェック条件

        /// <summary>
        /// Reloads and rebuilds only while the global type is selected; with any other type a path
        /// change takes effect when the user switches to global.
        /// </summary>
        private void bteGlobalCheckFileName_Updated(object sender, EventArgs e)
        {
            // Returns early until settings exist.
            if (this.MyData == null) return;
            if (this.MyData.ConditionType != EnumConditionType.GlobalCheckTable) return;
            this.GlobalCheckTables = this.LoadGlobalCheckTableFile();
            this.CheckTableNameItems = this.CreateCheckTableNameItems();
        }

        /// <summary>
        /// Decides e.IsValid for the global file path and caches the verdict by path, so that
        /// revalidating an unchanged path does not read the file again.
        /// </summary>
        private void bteGlobalCheckFileName_Validate(object sender, ValidationEventArgs e)
        {
            // Skipped before Loaded, which is why Loaded and the type-change handler call
            // DoValidate explicitly.
            if (!this.IsLoaded) return;
            if (this.MyData == null) return;
            if (this.MyData.ConditionType != EnumConditionType.GlobalCheckTable) return;

            // Converting to relative and back yields the absolute path in the same form each time,
            // so the comparison with the previous path is consistent.
            string sRelativeFilePath = Manager.File.GetRelativeFilePath(e.Value as string);
            string sAbsoluteFilePath = Manager.File.GetAbsoluteFilePath(sRelativeFilePath);
            // Compares with the previous path before overwriting it, so the flag refers to the
            // last call.
            bool bEqualFilePath = Library.EqualsFilePath(sAbsoluteFilePath, this.m_sOldDoValidateGlobalCheckTableFilePath);
            this.m_sOldDoValidateGlobalCheckTableFilePath = sAbsoluteFilePath;
            
            string sMessage;
            // ValidateString's result drives the switch; sMessage is used only by the default
            // branch.
            var eResult = LibUI.ValidateString(sAbsoluteFilePath, false, null, null, EnumValidateType.FilePath, this.GetString(Const.ResourceKeys.ItemName.GlobalCheckTablePath), out sMessage);
            switch (eResult)
            {
                // Both accepted results clear the cached error.
                case EnumValidateResult.OK:
                    // 問題なし
                    this.m_sOldGlobalCheckTableFilePathValidationError = string.Empty;
                    e.IsValid = true;
                    break;
                case EnumValidateResult.ForceDecision:
                    // 問題なしと確定
                    this.m_sOldGlobalCheckTableFilePathValidationError = string.Empty;
                    e.IsValid = true;
                    break;
                // NG is not final. For the same path as last time, the cached verdict is reused;
                // for a new path, the file is read and accepted only if it loads as a global
                // check-table file. For example, path P fails to load and its error E is cached;
                // validating P again gives invalid with E without reading the file.
                case EnumValidateResult.NG:
                    if (bEqualFilePath)
                    {
                        // An empty cache means this path was accepted last time.
                        if (string.IsNullOrEmpty(this.m_sOldGlobalCheckTableFilePathValidationError))
                        {
                            e.IsValid = true;
                        }
                        else
                        {
                            e.IsValid = false;
                            e.SetError(this.m_sOldGlobalCheckTableFilePathValidationError, ErrorType.Warning);
                        }
                    }
                    else
                    {
                        // Clears the previous path's error before this path's verdict is computed.
                        this.m_sOldGlobalCheckTableFilePathValidationError = string.Empty;

                        // チェックテーブルファイルを読み込んで、もう一度確認する
                        string sLoadMessage;
                        // Reading the whole file decides whether a path that ValidateString
                        // rejected is still usable.
                        var oMLFile = Library.LoadMLFile(sAbsoluteFilePath, out sLoadMessage);
                        if (oMLFile == null)
                        {
                            e.IsValid = false;
                            this.m_sOldGlobalCheckTableFilePathValidationError = this.GetString(Const.ResourceKeys.Validate.W_GlobalCheckTableReadFailed, sLoadMessage);
                            e.SetError(this.m_sOldGlobalCheckTableFilePathValidationError, ErrorType.Warning);
                        }
                        else if (oMLFile.FileType != EnumFileType.GlobalCheckTable)
                        {
                            e.IsValid = false;
                            this.m_sOldGlobalCheckTableFilePathValidationError = this.GetString(Const.ResourceKeys.Validate.W_GlobalCheckTableFileType);
                            e.SetError(this.m_sOldGlobalCheckTableFilePathValidationError, ErrorType.Warning);
                        }
                        else
                        {
                            e.IsValid = true;
                        }
                    }
                    break;
                // Any other result marks the path invalid, and ValidateString's own message is
                // cached for reuse.
                default:
                    // パスが不正
                    e.IsValid = false;
                    this.m_sOldGlobalCheckTableFilePathValidationError = sMessage;
                    e.SetError(this.m_sOldGlobalCheckTableFilePathValidationError, ErrorType.Warning);
                    break;
            }
        }

        #endregion チェック条件
       
        #region ヘルプボタン

        /// <summary>
        /// Opens help for this window's HelpId; a failure goes to HandleException instead of
        /// propagating.
        /// </summary>
        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Manager.App.ShowHelp(this.HelpId);
            }
            catch (Exception exception)
            {
                this.HandleException(exception);
            }
        }

        #endregion ヘルプボタン

        #endregion - Event Listener - 

        #endregion - Events - 
    }
}
