/*
 * Edits one command design object, bound as this control's DataContext through MyData, inside a
 * parent Panel. It shows the paste, variable or file input group that matches the command data
 * type, and shows or hides the parent's position and mouse rows by the placement-area flag. It
 * validates the name, paste text, prefix and suffix, and imports or exports the command's file
 * bytes. Edits are wrapped in SetBasicUpdating and SetBasicUpdated, which call the parent's
 * UpdatingData and UpdatedData; UpdatedData is reached only after ShowInitial has finished for the
 * current DataContext. Property changes on the data come back through OnDataPropertyChanged, which
 * passes name and area changes to the design manager.
 */
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.MLFileManager;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.Converters;
using TELRIVIA.MLV5.MLDesign.Variable;
using System;
using System.Windows;
using System.Windows.Data;
using SCommon = TELRIVIA.MLV5.Common;
using SDesign = TELRIVIA.MLV5.Common.Design;
using SDevExpressEditors = DevExpress.Xpf.Editors;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.DataPanels.Command
{
    using Manager = TELRIVIA.MLV5.MLDesign.Manager;
    public partial class SetBasic
    {
        #region 定数

        /// <summary>
        /// 定数定義
        /// </summary>
        private class Const
        {
            /// <summary>
            /// 説明文
            /// </summary>
            internal struct Description
            {
                /// <summary>
                /// Each nested struct holds a title key and a content key.
                /// UIElement_IsKeyboardFocusWithinChanged passes the pair to ShowDescription when
                /// the matching field gains keyboard focus.
                /// </summary>
                internal struct DataType
                {
                    internal const string Title = "DataType.DescriptionTitle";
                    internal const string Content = "DataType.DescriptionContent";
                }
                internal struct FileName
                {
                    internal const string Title = "FileName.DescriptionTitle";
                    internal const string Content = "FileName.DescriptionContent";
                }
                internal struct IsDesignArea
                {
                    internal const string Title = "IsDesignArea.DescriptionTitle";
                    internal const string Content = "IsDesignArea.DescriptionContent";
                }
                internal struct ObjectName
                {
                    internal const string Title = "ObjectName.DescriptionTitle";
                    internal const string Content = "ObjectName.DescriptionContent";
                }
                internal struct PasteCommand
                {
                    internal const string Title = "PasteCommand.DescriptionTitle";
                    internal const string Content = "PasteCommand.DescriptionContent";
                }
                internal struct SendTiming
                {
                    internal const string Title = "SendTiming.DescriptionTitle";
                    internal const string Content = "SendTiming.DescriptionContent";
                }
                internal struct VariableName
                {
                    internal const string Title = "VariableName.DescriptionTitle";
                    internal const string Content = "VariableName.DescriptionContent";
                }
                internal struct VariablePrefix
                {
                    internal const string Title = "VariablePrefix.DescriptionTitle";
                    internal const string Content = "VariablePrefix.DescriptionContent";
                }
                internal struct VariableSuffix
                {
                    internal const string Title = "VariableSuffix.DescriptionTitle";
                    internal const string Content = "VariableSuffix.DescriptionContent";
                }
            }

            /// <summary>
            /// メッセージ
            /// </summary>
            internal struct Message
            {
                internal struct IsDesignArea
                {
                    /// <summary>
                    /// Resource key of the OK/Cancel question shown before the placement area is
                    /// turned off for an object that belongs to a grouping. ChangeIsDesignArea
                    /// passes the same key text as a literal.
                    /// </summary>
                    internal const string Text = "IsDesignArea.MessageBoxText";
                }
            }

            /// <summary>
            /// オブジェクト名
            /// </summary>
            internal struct ObjectName
            {
                /// <summary>
                /// Name length bounds for txtObjectName_Validate. Unlike the paste, prefix and
                /// suffix checks, only an OK result passes there, so an Empty result is rejected.
                /// </summary>
                internal struct Length
                {
                    internal const int Min = 1;
                    internal const int Max = 128;
                }
            }

            /// <summary>
            /// ペースト
            /// </summary>
            internal struct PasteCommand
            {
                /// <summary>
                /// Paste text may be 0 to 8192 long. txtPasteCommand_Validate accepts both OK and
                /// Empty, so a blank paste text is valid.
                /// </summary>
                internal struct Length
                {
                    internal const int Min = 0;
                    internal const int Max = 8192;
                }
            }

            /// <summary>
            /// 検証ツールチップ
            /// </summary>
            internal struct ValidateToolTip
            {
                /// <summary>
                /// Tooltip resource keys, one per validated field, handed to LibUI.ValidateString
                /// to build the warning text shown when a value is rejected.
                /// </summary>
                internal const string ObjectName = "ObjectName.ValidateToolTip";
                internal const string VariableName = "VariableName.ValidateToolTip";
                internal const string PasteCommand = "PasteCommand.ValidateToolTip";
                internal const string VariablePrefix = "VariablePrefix.ValidateToolTip";
                internal const string VariableSuffix = "VariableSuffix.ValidateToolTip";
            }

            /// <summary>
            /// プレフィックス
            /// </summary>
            internal struct VariablePrefix
            {
                /// <summary>
                /// Same 0 to 8192 range as the paste text; txtVariablePrefix_Validate also accepts
                /// an Empty result.
                /// </summary>
                internal struct Length
                {
                    internal const int Min = 0;
                    internal const int Max = 8192;
                }
            }

            /// <summary>
            /// サフィックス
            /// </summary>
            internal struct VariableSuffix
            {
                /// <summary>
                /// Same 0 to 8192 range as the prefix; txtVariableSuffix_Validate also accepts an
                /// Empty result.
                /// </summary>
                internal struct Length
                {
                    internal const int Min = 0;
                    internal const int Max = 8192;
                }
            }
        }
        #endregion

        #region フィールド

        /// <summary>
        /// 親パネル
        /// </summary>
        private Panel m_oParentPanel;

        /// <summary>
        /// チェックボックス更新中フラグ
        /// </summary>
        private bool m_bIsChkUpdating;

        /// <summary>
        /// DataContext変更済フラグ
        /// </summary>
        private bool m_bDataContextChanged;
        #endregion

        #region コンストラクタ

        /// <summary>
        /// データパネルコンテンツクラスの新しいインスタンスを生成します。
        /// </summary>
        /// <param name="oParentPanel">親パネル</param>
        public SetBasic(Panel oParentPanel)
            : base(oParentPanel)
        {
            // Must run first so the named controls exist before any later code or event touches
            // them.
            InitializeComponent();
            // The parent is kept for description display, undo bookkeeping (UpdatingData and
            // UpdatedData) and the Attribute rows that ShowUpdateIsDesignArea resizes.
            this.m_oParentPanel = oParentPanel;
            // Both item lists are built once per instance from the enums' display-string
            // attributes. UserControl_Loaded later enables or disables single SendTiming items in
            // the list built here.
            this.DataTypeItems = SDesign.DisplayStringAttributeDesign.CreateComboBoxEditItemsForEnum(typeof(SDesign.EnumCommandDataType));
            this.SendTimingItems = SDesign.DisplayStringAttributeDesign.CreateComboBoxEditItemsForEnum(typeof(EnumSendTiming));
        }
        #endregion

        #region プロパティ

        /// <summary>
        /// データタイプ名リスト
        /// </summary>
        public System.Collections.Generic.List<SDevExpressEditors.ComboBoxEditItem> DataTypeItems
        {
            // Stored in a dependency property so bindings see the list; only this class can
            // replace it.
            get { return (System.Collections.Generic.List<SDevExpressEditors.ComboBoxEditItem>)GetValue(DataTypeItemsProperty); }
            private set { SetValue(DataTypeItemsProperty, value); }
        }

        /// <summary>
        /// データタイプ名リストの依存関係プロパティ
        /// </summary>
        public static readonly DependencyProperty DataTypeItemsProperty =
            DependencyProperty.Register("DataTypeItems", typeof(System.Collections.Generic.List<SDevExpressEditors.ComboBoxEditItem>),
            typeof(SetBasic));

        /// <summary>
        /// 送信タイミング名リスト
        /// </summary>
        public System.Collections.Generic.List<SDevExpressEditors.ComboBoxEditItem> SendTimingItems
        {
            // Built in the constructor; UserControl_Loaded changes only the enabled state of its
            // items and never replaces the list.
            get { return (System.Collections.Generic.List<SDevExpressEditors.ComboBoxEditItem>)GetValue(SendTimingItemsProperty); }
            private set { SetValue(SendTimingItemsProperty, value); }
        }

        /// <summary>
        /// 送信タイミング名リストの依存関係プロパティ
        /// </summary>
        public static readonly DependencyProperty SendTimingItemsProperty =
            DependencyProperty.Register("SendTimingItems", typeof(System.Collections.Generic.List<SDevExpressEditors.ComboBoxEditItem>),
            typeof(SetBasic));

        /// <summary>
        /// 編集データ
        /// </summary>
        public Common.Design.Data.Command MyData
        {
            // Returns null when DataContext is not a Command, which is why most handlers check
            // MyData for null first.
            get { return (this.DataContext as Common.Design.Data.Command); }
            set
            {
                // The flag stays raised while DataContext changes and ShowInitial runs, so
                // checkbox Checked or Unchecked events caused by the rebinding return early
                // instead of calling ChangeIsDesignArea. Assigning DataContext raises
                // UserControlDataContextChanged, which clears m_bDataContextChanged; ShowInitial
                // sets it again.
                m_bIsChkUpdating = true;
                this.DataContext = value;
                ShowInitial();
                m_bIsChkUpdating = false;
            }
        }
        #endregion

        #region パブリック メソッド
        /// <summary>
        /// 入力欄 フォーカスの設定
        /// </summary>
        public override void SetFocus()
        {
            // Gives keyboard focus to the object name box.
            this.txtObjectName.Focus();
        }

        /// <summary>
        /// プロパティ変更に関する拡張処理の実装
        /// </summary>
        /// <param name="sPropertyName">プロパティ名</param>
        public override void OnDataPropertyChanged(string sPropertyName)
        {
            // Property notifications that arrive before the control is initialized are dropped, so
            // no manager call or layout change happens during construction.
            if (!this.IsInitialized) return;
            switch (sPropertyName)
            {
                // The manager gets the old and new names, and BeforeObjectName then moves on so
                // the next rename passes the right old name. Renaming "A" to "B" calls
                // UpdateGroupingObjectName("A", "B") and leaves BeforeObjectName as "B".
                case "Name":
                    // オートグループを更新する
                    Manager.Design.UpdateGroupingObjectName(this.BeforeObjectName, MyData.Name);
                    this.BeforeObjectName = MyData.Name;
                    break;
                case "CommandDataType":
                    // When the new data type is not a variable type and a variable number exists,
                    // its Number is reset to 0 before the input groups are re-shown.
                    if (!this.MyData.IsDataVariable && this.MyData.VariableNumber != null)
                    {
                        this.MyData.VariableNumber.Number = 0;
                    }
                    ShowUpdateDataType();
                    break;
                case "IsDesignArea":
                    // The manager takes a collection, so the single command is wrapped in a
                    // one-element ArrayOfDesignObject.
                    ArrayOfDesignObject oDesignObjects = new ArrayOfDesignObject();
                    oDesignObjects.Add(this.MyData);
                    // 配置エリアの有無によるコマンド内包オブジェクトの配置エリア保持状態を変更する
                    Manager.Design.ChangeCommandObjectPlaceArea(oDesignObjects);
                    // Runs after the manager call so the parent's rows match the new flag.
                    ShowUpdateIsDesignArea();
                    break;
            }
        }
        #endregion

        #region プライベート メソッド

        /// <summary>
        /// [画面表示・初期化]
        /// </summary>
        private void ShowInitial()
        {
            // The finally block sets m_bDataContextChanged even when the method returns early
            // because the control is not initialized, or when a step throws. After any MyData
            // assignment, SetBasicUpdated therefore forwards edits again.
            try
            {
                if (!this.IsInitialized) return;
                // コンテンツの説明情報を通知する
                this.m_oParentPanel.ShowDescription();
                // グルーピングオブジェクト用のオブジェクト名に対する前回オブジェクト名を取得する
                this.BeforeObjectName = this.MyData.Name;
                // データタイプによる入力欄の表示要否と値を更新する
                ShowUpdateDataType();
                // 配置エリアの有無による視覚的効果の表示要否を更新する
                ShowUpdateIsDesignArea();
            }
            finally
            {
                m_bDataContextChanged = true;
            }
        }

        /// <summary>
        /// [画面表示] データタイプによる入力欄の表示の更新
        /// </summary>
        private void ShowUpdateDataType()
        {
            // An enum value other than Paste, Variable or File leaves the current visibility
            // unchanged.
            if (this.MyData == null) return;
            // After each of the three handled cases, exactly one of grdPaste, grdVariable and
            // grdFile is visible.
            switch (this.MyData.CommandDataType)
            {
                case SDesign.EnumCommandDataType.Paste:
                    // The fixed-text guide is shown for both Paste and Variable, and hidden only
                    // for File.
                    this.lblFixedGuide.Visibility = Visibility.Visible;
                    this.grdPaste.Visibility = Visibility.Visible;
                    this.grdVariable.Visibility = Visibility.Collapsed;
                    this.grdFile.Visibility = Visibility.Collapsed;
                    break;
                case SDesign.EnumCommandDataType.Variable:
                    this.lblFixedGuide.Visibility = Visibility.Visible;
                    this.grdPaste.Visibility = Visibility.Collapsed;
                    this.grdVariable.Visibility = Visibility.Visible;
                    this.grdFile.Visibility = Visibility.Collapsed;
                    break;
                case SDesign.EnumCommandDataType.File:
                    this.lblFixedGuide.Visibility = Visibility.Collapsed;
                    this.grdPaste.Visibility = Visibility.Collapsed;
                    this.grdVariable.Visibility = Visibility.Collapsed;
                    this.grdFile.Visibility = Visibility.Visible;
                    break;
            }
        }

        /// <summary>
        /// [画面表示] 配置エリアの有無による視覚的効果の表示の更新
        /// </summary>
        private void ShowUpdateIsDesignArea()
        {
            // Unlike ShowUpdateDataType, this only checks IsInitialized and reads
            // MyData.IsDesignArea without a null check.
            if (!this.IsInitialized) return;
            if (this.MyData.IsDesignArea)
            {
                // 配置エリアがON
                this.m_oParentPanel.Attribute.rowPos.Height = new GridLength();
                this.m_oParentPanel.Attribute.rowMouse.Height = new GridLength();
                this.m_oParentPanel.Attribute.lblCanMouseOperation.Visibility = Visibility.Visible;
                this.m_oParentPanel.Attribute.tglCanMouseOperation.Visibility = Visibility.Visible;
            }
            else
            {
                // 配置エリアがOFF
                this.m_oParentPanel.Attribute.rowPos.Height = new GridLength(0);
                this.m_oParentPanel.Attribute.rowMouse.Height = new GridLength(0);
                this.m_oParentPanel.Attribute.lblCanMouseOperation.Visibility = Visibility.Hidden;
                this.m_oParentPanel.Attribute.tglCanMouseOperation.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// [UI操作による画面更新イベント] 入力欄編集前処理（入力欄に設定しているプロパティを初期値に戻す）
        /// </summary>
        private void SetBasicUpdating()
        {
            // Before the control is loaded, edit-start notifications are ignored, so bindings that
            // fire during initial layout do not open an undo step. The DesignUndoBufferInfo
            // returned by UpdatingData is discarded here; bteVariableName_DefaultButtonClick is
            // the caller that keeps it.
            if (!this.IsLoaded) return;
            this.m_oParentPanel.UpdatingData();
        }

        /// <summary>
        /// [UI操作による画面キャッシュ更新イベント] 入力欄編集後処理（入力欄に設定しているプロパティの値をキャッシュする）
        /// </summary>
        private void SetBasicUpdated()
        {
            if (!this.IsLoaded) return;
            // Two conditions must hold: the control is loaded, and ShowInitial has run since the
            // last DataContext change. Updated events raised while the new data is still being
            // bound are not passed to the parent, but SetBasicUpdating does not check this flag.
            if (m_bDataContextChanged)
            {
                this.m_oParentPanel.UpdatedData();
            }
        }
        /// <summary>
        /// 配置エリアの有無を切り替える
        /// </summary>
        /// <returns>
        /// True-チェック後の処理成功
        /// False-チェック後の処理中断
        /// </returns>
        private bool ChangeIsDesignArea()
        {
            // 配置エリアがONの場合はOFFに切り替える
            bool bCancel = false;
            // The confirmation appears only when the area is currently on and the manager reports
            // that this object's name is in a grouping. Cancel returns false with nothing changed,
            // and chkIsDesignArea_Unchecked uses that result to restore the checkbox. OK sets
            // bCancel, which here means the object must leave its group after the flag flips.
            if (this.MyData.IsDesignArea && Manager.Design.IsContainsGrouping(this.MyData.Name))
            {
                // 配置エリアのOFFを確認
                System.Windows.MessageBoxResult iMsgResult = MessageBoxBase.ShowQuestionLevelMessage(
                    this.GetString("IsDesignArea.MessageBoxText"), MessageBoxButton.OKCancel, null, "#AppName#");
                if (iMsgResult == MessageBoxResult.Cancel) return false;
                // グルーピングオブジェクトを削除する
                bCancel = true;
            }
            // 入力欄編集前処理（UNDO用のDeepCopy処理）
            this.SetBasicUpdating();
            // 配置エリアの有無の切替
            if (MyData.IsDesignArea)
            {
                // 配置エリアをOFFにする
                this.MyData.IsDesignArea = false;
            }
            else
            {
                // 配置エリアをONにする
                this.MyData.IsDesignArea = true;
            }
            // Leaving the group comes after the flag flips and before SetBasicUpdated, so the
            // after-edit state covers both the area change and the group removal as one step.
            if (bCancel)
            {
                // グルーピングオブジェクトを削除する
                Manager.Design.LeaveTheGroupObject(this.MyData.Name);
            }
            // 入力欄編集後処理（UNDO用のDeepCopy処理）
            this.SetBasicUpdated();

            // Also returned when no confirmation was needed, for example when turning the area on.
            return true;
        }
        #endregion

        #region イベントメソッド
        /// <summary>
        /// ユーザーコントロール読込完了イベント
        /// </summary>
        /// <param name="sender">イベント呼出し元</param>
        /// <param name="e">イベント引数</param>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // For MCD files, AssemblyCommand is enabled only when a single object is selected, and
            // Timing and StartPrint are always enabled. For any other file type, Timing and
            // StartPrint are disabled and AssemblyCommand is left in whatever state the list
            // already holds.
            if (Manager.File.FileType == EnumFileType.MCD)
            {
                // 複数選択している場合、編集不可とする
                if (Manager.Design.Settings.MultipleSettings.IsMultiple)
                {
                    LibUI.SetIsEnabledItemSource(this.SendTimingItems, EnumSendTiming.AssemblyCommand, false);
                }
                else
                {
                    LibUI.SetIsEnabledItemSource(this.SendTimingItems, EnumSendTiming.AssemblyCommand, true);
                }
                LibUI.SetIsEnabledItemSource(this.SendTimingItems, EnumSendTiming.Timing, true);
                LibUI.SetIsEnabledItemSource(this.SendTimingItems, EnumSendTiming.StartPrint, true);
            }
            else
            {
                LibUI.SetIsEnabledItemSource(this.SendTimingItems, EnumSendTiming.Timing, false);
                LibUI.SetIsEnabledItemSource(this.SendTimingItems, EnumSendTiming.StartPrint, false);
            }
            // パス変換の設定
            this.txtCommandFileName.DisplayTextConverter = new PathToServerPath();
        }

        /// <summary>
        /// DataContext変更イベント
        /// </summary>
        /// <param name="sender">使用しない</param>
        /// <param name="e">使用しない</param>
        private void UserControlDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Clearing the flag stops SetBasicUpdated from reaching the parent until ShowInitial,
            // run from the MyData setter, sets it again. A DataContext change made without the
            // MyData setter leaves forwarding off until MyData is next assigned.
            this.m_bDataContextChanged = false;
        }

        #region オブジェクト名編集

        /// <summary>
        /// オブジェクト名編集検証欄[検証]
        /// </summary>
        /// <param name="sender">イベント呼出し元</param>
        /// <param name="e">イベント引数</param>
        private void txtObjectName_Validate(object sender, SDevExpressEditors.ValidationEventArgs e)
        {
            // Validation runs only while this control holds keyboard focus. Otherwise e.IsValid is
            // left as it came, so values set from code are not rejected here.
            if (this.MyData == null) return;

            // 入力値の検証
            if (!this.IsKeyboardFocusWithin) return;

            string sValidateMessage;
            // 入力
            if (LibUI.ValidateString(e.Value, false, Const.ObjectName.Length.Min, Const.ObjectName.Length.Max, EnumValidateType.None
                , this.GetString(Const.ValidateToolTip.ObjectName), out sValidateMessage) != EnumValidateResult.OK)
            {
                // 入力エラー時はエラーを追加
                e.IsValid = false;
                e.SetError(sValidateMessage, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
                return;
            }
            // Set to true once the length check passes. Each later check that fails sets it back
            // to false and returns.
            e.IsValid = true;

            // 空白文字チェック
            if (Manager.Design.IsSpaceObjectName(e.Value.ToString(), out sValidateMessage))
            {
                e.IsValid = false;
                e.SetError(sValidateMessage, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
                return;
            }

            // 入力重複チェック
            if ((!string.IsNullOrEmpty(this.MyData.Name)) && this.MyData.Name.Equals(e.Value.ToString()))
            {
                e.IsValid = true;
                return;
            }

            // Only EnumExistsResult.Error rejects the name; any other result from
            // IsExistsObjectName falls through as valid.
            if (Manager.Design.IsExistsObjectName(e.Value.ToString(), out sValidateMessage) == EnumExistsResult.Error)
            {
                e.IsValid = false;
                e.SetError(sValidateMessage, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
                return;
            }
            e.IsValid = true;

            // 問題のない場合
            return;
        }

        /// <summary>
        /// オブジェクト名編集欄[編集前]
        /// </summary>
        /// <param name="sender">イベント呼出し元</param>
        /// <param name="e">イベント引数</param>
        private void txtObjectName_Updating(object sender, EventArgs e)
        {
            // Each Updating/Updated handler pair in this control only forwards to SetBasicUpdating
            // and SetBasicUpdated, so every field shares the same Loaded and DataContext guards.
            this.SetBasicUpdating();
        }

        /// <summary>
        /// オブジェクト名編集欄[編集後]
        /// </summary>
        /// <param name="sender">イベント呼出し元</param>
        /// <param name="e">イベント引数</param>
        private void txtObjectName_Updated(object sender, EventArgs e)
        {
            this.SetBasicUpdated();
        }
        #endregion

        #region データタイプ編集

        /// <summary>
        /// データタイプ編集欄[編集前]
        /// </summary>
        /// <param name="sender">イベント呼出し元</param>
        /// <param name="e">イベント引数</param>
        private void drpDataType_Updating(object sender, EventArgs e)
        {
            this.SetBasicUpdating();
        }

        /// <summary>
        /// データタイプ編集欄[編集後]
        /// </summary>
        /// <param name="sender">イベント呼出し元</param>
        /// <param name="e">イベント引数</param>
        private void drpDataType_Updated(object sender, EventArgs e)
        {
            this.SetBasicUpdated();
        }

        /// <summary>
        /// データタイプ編集欄[ソースの更新（プロパティ更新時）]
        /// </summary>
        /// <param name="sender">イベント呼出し元</param>
        /// <param name="e">イベント引数</param>
        private void drpDataType_SourceUpdated(object sender, DataTransferEventArgs e)
        {
            // Fires after the binding writes the selection to the data. Targets that are not
            // ComboBoxEditEx are ignored.
            var oEdit = e.TargetObject as ComboBoxEditEx;
            if (oEdit != null)
            {
                // UNDOボタン、REDOボタン有効チェック用
                Design.Manager.DesignUndoBufferInfo oUndoBufferInfo = this.m_oParentPanel.DesignUndoBufferInfo;
                // Design change is notified for every selection except EnumDataType.Paste. The
                // comparison uses EnumDataType, not EnumCommandDataType.
                if (!oEdit.SelectedValue.Equals(SDesign.EnumDataType.Paste))
                {
                    // デザイン変更を通知する
                    Manager.Input.DesignChanged(oUndoBufferInfo.BufferItem);
                }
            }
        }
        #endregion

        #region 変数バリューペア編集

        /// <summary>
        /// 変数バリューペア編集欄[参照ボタンが押されたとき]
        /// </summary>
        /// <param name="sender">イベント呼出し元</param>
        /// <param name="e">イベント引数</param>
        private void bteVariableName_DefaultButtonClick(object sender, RoutedEventArgs e)
        {
            // Calls the parent's UpdatingData directly rather than SetBasicUpdating because the
            // returned buffer info is needed for DesignChanged and Regist. This path has no
            // IsLoaded check.
            if (this.MyData == null) return;

            Design.Manager.DesignUndoBufferInfo oUndoBufferInfo = null;
            oUndoBufferInfo = this.m_oParentPanel.UpdatingData();

            SelectVariableItem oSelectVariable = null;
            // The reference kind offered to the selection dialog is derived by the manager from
            // the command's current reference and number.
            EnumVariableReference? iReferrence = Manager.Variable.GetSelectVariableReferrence(this.MyData.VariableReference, this.MyData.VariableNumber);
            if (Manager.Variable.SelectVariable(iReferrence, this.MyData.VariableNumber, this, out oSelectVariable, EnumVariableAddType.All) == EnumResult.OK)
            {
                // If the dialog does not return OK, or returns no selection, Regist is never
                // called for the buffer opened above.
                if (oSelectVariable != null)
                {
                    // DesignChanged is raised only when the number or the reference really
                    // differs. Picking the variable that is already set skips it but still calls
                    // Regist.
                    if (!object.Equals(this.MyData.VariableNumber, oSelectVariable.VariableItem.Number)
                        || !object.Equals(this.MyData.VariableReference, oSelectVariable.VariableReference))
                    {
                        this.MyData.VariableNumber = oSelectVariable.VariableItem.Number;
                        this.MyData.VariableReference = oSelectVariable.VariableReference;
                        Manager.Input.DesignChanged(oUndoBufferInfo.BufferItem);
                    }
                    oUndoBufferInfo.Regist();
                }
            }
        }
        #endregion

        #region ペースト編集

        /// <summary>
        /// 引数ペースト編集欄[検証]
        /// </summary>
        /// <param name="sender">イベント呼出し元</param>
        /// <param name="e">イベント引数</param>
        private void txtPasteCommand_Validate(object sender, SDevExpressEditors.ValidationEventArgs e)
        {
            // Same focus guard as txtObjectName_Validate. Only the length check applies here, with
            // no whitespace or duplicate checks.
            if (this.MyData == null) return;

            // 入力値の検証
            if (!this.IsKeyboardFocusWithin) return;

            string sValidateMessage;
            // 入力
            EnumValidateResult iResult = LibUI.ValidateString(e.Value, true, Const.PasteCommand.Length.Min, Const.PasteCommand.Length.Max, EnumValidateType.None
                , this.GetString(Const.ValidateToolTip.PasteCommand), out sValidateMessage);
            // OK and Empty both pass, matching the zero minimum in Const.PasteCommand.Length.
            if (iResult != EnumValidateResult.OK && iResult != EnumValidateResult.Empty)
            {
                // 入力エラー時はエラーを追加
                e.IsValid = false;
                e.SetError(sValidateMessage, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
                return;
            }
            e.IsValid = true;

            // 問題のない場合
            return;
        }

        /// <summary>
        /// ペースト編集欄[編集前]
        /// </summary>
        /// <param name="sender">イベント呼出し元</param>
        /// <param name="e">イベント引数</param>
        private void txtPasteCommand_Updating(object sender, EventArgs e)
        {
            this.SetBasicUpdating();
        }

        /// <summary>
        /// ペースト編集欄[編集後]
        /// </summary>
        /// <param name="sender">イベント呼出し元</param>
        /// <param name="e">イベント引数</param>
        private void txtPasteCommand_Updated(object sender, EventArgs e)
        {
            this.SetBasicUpdated();
        }
        #endregion

        #region プレフィックス編集

        /// <summary>
        /// プレフィックス編集検証欄[検証]
        /// </summary>
        /// <param name="sender">イベント呼出し元</param>
        /// <param name="e">イベント引数</param>
        private void txtVariablePrefix_Validate(object sender, SDevExpressEditors.ValidationEventArgs e)
        {
            // Same guards as the paste check.
            if (this.MyData == null) return;

            // 入力値の検証
            if (!this.IsKeyboardFocusWithin) return;

            string sValidateMessage;
            // 入力
            EnumValidateResult iResult = LibUI.ValidateString(e.Value, true, Const.VariablePrefix.Length.Min, Const.VariablePrefix.Length.Max, EnumValidateType.None
                , this.GetString(Const.ValidateToolTip.VariablePrefix), out sValidateMessage);
            // OK and Empty both pass, so the prefix may be blank.
            if (iResult != EnumValidateResult.OK && iResult != EnumValidateResult.Empty)
            {
                // 入力エラー時はエラーを追加
                e.IsValid = false;
                e.SetError(sValidateMessage, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
                return;
            }
            e.IsValid = true;

            // 問題のない場合
            return;
        }

        /// <summary>
        /// プレフィックス編集欄[編集前]
        /// </summary>
        /// <param name="sender">イベント呼出し元</param>
        /// <param name="e">イベント引数</param>
        private void txtVariablePrefix_Updating(object sender, EventArgs e)
        {
            this.SetBasicUpdating();
        }

        /// <summary>
        /// プレフィックス編集欄[編集後]
        /// </summary>
        /// <param name="sender">イベント呼出し元</param>
        /// <param name="e">イベント引数</param>
        private void txtVariablePrefix_Updated(object sender, EventArgs e)
        {
            this.SetBasicUpdated();
        }
        #endregion

        #region サフィックス編集

        /// <summary>
        /// サフィックス編集検証欄[検証]
        /// </summary>
        /// <param name="sender">イベント呼出し元</param>
        /// <param name="e">イベント引数</param>
        private void txtVariableSuffix_Validate(object sender, SDevExpressEditors.ValidationEventArgs e)
        {
            // Same guards as the prefix check.
            if (this.MyData == null) return;

            // 入力値の検証
            if (!this.IsKeyboardFocusWithin) return;

            string sValidateMessage;
            // 入力
            EnumValidateResult iResult = LibUI.ValidateString(e.Value, true, Const.VariableSuffix.Length.Min, Const.VariableSuffix.Length.Max, EnumValidateType.None
                , this.GetString(Const.ValidateToolTip.VariableSuffix), out sValidateMessage);
            // OK and Empty both pass, so the suffix may be blank.
            if (iResult != EnumValidateResult.OK && iResult != EnumValidateResult.Empty)
            {
                // 入力エラー時はエラーを追加
                e.IsValid = false;
                e.SetError(sValidateMessage, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
                return;
            }
            e.IsValid = true;

            // 問題のない場合
            return;
        }

        /// <summary>
        /// サフィックス編集欄[編集前]
        /// </summary>
        /// <param name="sender">イベント呼出し元</param>
        /// <param name="e">イベント引数</param>
        private void txtVariableSuffix_Updating(object sender, EventArgs e)
        {
            this.SetBasicUpdating();
        }

        /// <summary>
        /// サフィックス編集欄[編集後]
        /// </summary>
        /// <param name="sender">イベント呼出し元</param>
        /// <param name="e">イベント引数</param>
        private void txtVariableSuffix_Updated(object sender, EventArgs e)
        {
            this.SetBasicUpdated();
        }
        #endregion

        #region ファイル編集

        /// <summary>
        /// ファイル編集ボタン インポート[クリック]
        /// </summary>
        /// <param name="sender">イベント呼出し元</param>
        /// <param name="e">イベント引数</param>
        private void btnImportCommand_Click(object sender, RoutedEventArgs e)
        {
            // Steps: pick a path by reference location, read the whole file into memory, reject an
            // empty file, then store the relative name and the bytes in one undo step. Any
            // exception goes to the catch, which reports it with a warning box.
            try
            {
                // ファイル参照箇所の取得
                SCommon.App.EnumFileReferenceLocation iLocation;
                // If iLocation matches neither case below, sPath stays empty, the FileStream
                // constructor throws on the empty path, and the catch reports it.
                Manager.File.GetFileReferenceLocation(out iLocation);
                string sPath = string.Empty;
                switch (iLocation)
                {
                    case SCommon.App.EnumFileReferenceLocation.Local:
                    {
                        // ファイル指定
                        TELRIVIA.MLV5.Controls.CustomOpenFileDialog oDialog = MLV5.Controls.CustomOpenFileDialog.Create(SCommon.File.EnumFileDialogType.SelectSBPLFile);
                        oDialog.Title = this.GetString("FileName.ImportDialogTitle");
                        // The dialog starts at the absolute form of the name currently in the box.
                        oDialog.FileName = Manager.File.GetAbsoluteFilePath(this.txtCommandFileName.Text);
                        if (oDialog.ShowDialog(System.Windows.Window.GetWindow(this)) != EnumResult.OK)
                        {
                            return;
                        }

                        sPath = oDialog.FileName;
                        break;
                    }
                    case SCommon.App.EnumFileReferenceLocation.Server:
                    {
                        // The Item2 returned here is read with FileStream below, so it is used as
                        // a file-system path.
                        var oOpenResult = Manager.File.OpenFromServer(
                            EnumFileType.Unknown ,
                            showImageFiles: false ,
                            showAllFiles: true);
                        if (oOpenResult.Item1 != EnumResult.OK)
                        {
                            return;
                        }
                        sPath = oOpenResult.Item2;
                        break;
                    }
                }

                // ドキュメントファイルの読み込み
                string sFileName = sPath;
                byte[] aryFileData = new byte[] { };
                using (System.IO.FileStream oFS = new System.IO.FileStream(sFileName, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read))
                {
                    // 1048576Byte = 1MB
                    byte[] oWork = new byte[1048576];
                    int iLastRead = 0;
                    while (true)
                    {
                        iLastRead = oFS.Read(oWork, 0, oWork.Length);
                        if (iLastRead == 0) break;

                        byte[] tmp = new byte[aryFileData.Length + iLastRead];
                        Array.Copy(aryFileData, tmp, aryFileData.Length);
                        Array.Copy(oWork, 0, tmp, aryFileData.Length, iLastRead);
                        aryFileData = tmp;
                    }
                }

                // A zero-length file is turned into a FileFormatException so it is shown through
                // the same warning path as read errors.
                if (aryFileData == null || aryFileData.Length < 1) throw new System.IO.FileFormatException(this.GetString("FileName.FileDataEmptyError"));
                // The stored name is relative to the design file; the export dialog turns it back
                // into an absolute path.
                string sRelativeFilePath = Manager.File.GetRelativeFilePath(sFileName);

                // FileName and FileData are both set between Updating and Updated, so a single
                // undo step covers the name and the contents.
                this.SetBasicUpdating();
                this.MyData.FileName = sRelativeFilePath;
                this.MyData.FileData = aryFileData;
                this.SetBasicUpdated();
            }
            catch (Exception ex)
            {
                // HandleException runs first, then the user sees the localized failure text with
                // the exception message inserted.
                this.HandleException(ex, false);
                MessageBoxBase.ShowWarnningLevelMessage(this.GetString("FileName.ImportFailed", ex.Message),
                    MessageBoxButton.OK, null, "#AppName#");
            }
        }

        /// <summary>
        /// ファイル編集ボタン エクスポート[クリック]
        /// </summary>
        /// <param name="sender">イベント呼出し元</param>
        /// <param name="e">イベント引数</param>
        private void btnExportCommand_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Export requires imported data. A null or empty FileData raises the same
                // empty-data error that the catch reports.
                if (this.MyData.FileData == null || this.MyData.FileData.Length < 1) throw new System.IO.FileFormatException(this.GetString("FileName.FileDataEmptyError"));

                string sFileName = string.Empty;
                // ファイル参照箇所の取得
                SCommon.App.EnumFileReferenceLocation iLocation;
                // When the application started offline, the local save dialog is always used,
                // whatever location the file manager would report.
                if (Manager.App.IsStartOffline)
                {
                    iLocation = SCommon.App.EnumFileReferenceLocation.Local;
                }
                else
                {
                    Manager.File.GetFileReferenceLocation(out iLocation);
                }
                switch (iLocation)
                {
                    case SCommon.App.EnumFileReferenceLocation.Local:
                    {
                        // ファイル指定
                        MLV5.Controls.CustomSaveFileDialog oDialog = MLV5.Controls.CustomSaveFileDialog.Create(SCommon.File.EnumFileDialogType.SelectSBPLFile);

                        oDialog.Title = this.GetString("FileName.ExportDialogTitle");
                        // Like the import dialog, this starts at the absolute form of the current
                        // name.
                        oDialog.FileName = Manager.File.GetAbsoluteFilePath(this.txtCommandFileName.Text);
                        if (oDialog.ShowDialog(System.Windows.Window.GetWindow(this)) != EnumResult.OK)
                        {
                            return;
                        }

                        sFileName = oDialog.FileName;
                        break;
                    }
                    case SCommon.App.EnumFileReferenceLocation.Server:
                    {
                        // サーバーは一時ファイルに保存後にアップロード
                        var oOpenResult = Manager.File.OpenFromServer(
                            EnumFileType.Unknown ,
                            showImageFiles: false ,
                            showAllFiles: true);
                        if (oOpenResult.Item1 != EnumResult.OK)
                        {
                            return;
                        }
                        sFileName = oOpenResult.Item2;
                        break;
                    }
                }
                // FileMode.Create makes a new file or truncates an existing one, and the whole
                // byte array is written in one call.
                using (System.IO.FileStream oFS = new System.IO.FileStream(sFileName, System.IO.FileMode.Create, System.IO.FileAccess.ReadWrite, System.IO.FileShare.Read))
                {
                    // 一括書込
                    oFS.Write(this.MyData.FileData, 0, this.MyData.FileData.Length);
                }
                // Only paths the file manager places in the server area are marked and uploaded.
                // The upload runs on a thread-pool task whose result is discarded, so the handler
                // returns without waiting and an exception from SyncItem does not reach the catch
                // below.
                if (SCommon.MLFileManager.CommonIO.IsItemInServer(sFileName))
                {
                    // 一時ファイルに保存されているサーバーのファイルに状態フラグを保存する(連続保存・裏書保存対応)
                    SCommon.MLFileManager.CommonIO.MarkFileForUpload(sFileName);
                    _ = System.Threading.Tasks.Task.Run(() =>
                    {
                        // アップロード処理
                        SCommon.MLFileManager.SasIO.SyncItem(sFileName, SCommon.MLFileManager.EnumSyncType.Upload);
                    });
                }
            }
            catch (Exception ex)
            {
                this.HandleException(ex, false);
                MessageBoxBase.ShowWarnningLevelMessage(this.GetString("FileName.ExportFailed", ex.Message),
                                    MessageBoxButton.OK, null, "#AppName#");
            }
        }

        /// <summary>
        /// ファイル編集欄 [キー押下前]
        /// </summary>  
        /// <param name="sender">イベント呼出し元</param>
        /// <param name="e">イベント引数</param>
        private void txtCommandFileName_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Only Delete and Backspace are handled; every other key keeps its default behavior.
            if (e.Key != System.Windows.Input.Key.Delete && e.Key != System.Windows.Input.Key.Back) return;
            // 全て選択して削除した場合は全てを削除する
            if (this.txtCommandFileName.EditValue != null)
            {
                // When the selection equals the whole text, the value is set to an empty string
                // and the key is marked handled so normal editing does not also process it. With
                // "a.txt" fully selected, Delete empties the box; a partial selection falls
                // through to normal editing.
                if (!string.IsNullOrEmpty(this.txtCommandFileName.SelectedText) && this.txtCommandFileName.SelectedText == this.txtCommandFileName.EditValue.ToString())
                {
                    this.txtCommandFileName.EditValue = string.Empty;
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// ファイル編集欄[編集前]
        /// </summary>
        /// <param name="sender">イベント呼出し元</param>
        /// <param name="e">イベント引数</param>
        private void txtCommandFileName_Updating(object sender, EventArgs e)
        {
            this.SetBasicUpdating();
        }

        /// <summary>
        /// ファイル編集欄[編集後]
        /// </summary>
        /// <param name="sender">イベント呼出し元</param>
        /// <param name="e">イベント引数</param>
        private void txtCommandFileName_Updated(object sender, EventArgs e)
        {
            // ファイル名がクリアされていた場合はファイルの中身を削除する
            if (this.MyData != null && string.IsNullOrEmpty(this.MyData.FileName))
            {
                this.MyData.FileData = null;
            }

            // FileData is cleared before this call so the after-edit state already has neither a
            // name nor contents.
            this.SetBasicUpdated();
        }
        #endregion

        #region 配置エリア

        /// <summary>
        /// 配置エリアチェックボックス[チェックを外したとき]
        /// </summary>
        /// <param name="sender">イベント呼出し元</param>
        /// <param name="e">イベント引数</param>
        private void chkIsDesignArea_Unchecked(object sender, RoutedEventArgs e)
        {
            // Only unchecks made while this control has keyboard focus, and not during a
            // programmatic update, toggle the area. A cancelled confirmation makes
            // ChangeIsDesignArea return false.
            if (this.IsKeyboardFocusWithin && !m_bIsChkUpdating)
            {
                if (!ChangeIsDesignArea())
                {
                    // The flag is raised around chkIsDesignArea.UpdateTarget so any Checked or
                    // Unchecked event it causes returns early instead of calling
                    // ChangeIsDesignArea again.
                    this.m_bIsChkUpdating = true;
                    this.chkIsDesignArea.UpdateTarget();
                    this.m_bIsChkUpdating = false;
                    return;
                }
            }
        }

        /// <summary>
        /// 配置エリアチェックボックス[チェックをつけたとき]
        /// </summary>
        /// <param name="sender">イベント呼出し元</param>
        /// <param name="e">イベント引数</param>
        private void chkIsDesignArea_Checked(object sender, RoutedEventArgs e)
        {
            // Same guard as the Unchecked handler, but the result of ChangeIsDesignArea is ignored
            // here, so nothing is reverted on this path.
            if (this.m_bIsChkUpdating || !this.IsKeyboardFocusWithin)
            {
                return;
            }
            else
            {
                ChangeIsDesignArea();
            }
        }
        #endregion

        #region 送信タイミング編集

        /// <summary>
        /// 送信タイミング編集[編集中]
        /// </summary>
        /// <param name="sender">イベント呼出し元</param>
        /// <param name="e">イベント引数</param>
        private void drpSendTiming_Updating(object sender, EventArgs e)
        {
            // Send timing edits use the same before and after forwarding as the other fields.
            this.SetBasicUpdating();
        }

        /// <summary>
        /// 送信タイミング編集[編集後]
        /// </summary>
        /// <param name="sender">イベント呼出し元</param>
        /// <param name="e">イベント引数</param>
        private void drpSendTiming_Updated(object sender, EventArgs e)
        {
            this.SetBasicUpdated();
        }
        #endregion


        /// <summary>
        /// キーボードフォーカスを切り替えたときに説明文を表示する
        /// </summary>
        /// <param name="sender">イベント呼出し元</param>
        /// <param name="e">イベント引数</param>
        private void UIElement_IsKeyboardFocusWithinChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // On gaining focus, the matching field's title and content keys are shown through this
            // control's ShowDescription. A sender that matches none of the fields shows nothing.
            if ((bool)e.NewValue)
            {
                if (sender == this.txtObjectName)
                {
                    this.ShowDescription(Const.Description.ObjectName.Title, Const.Description.ObjectName.Content);
                }
                else if (sender == this.drpDataType)
                {
                    this.ShowDescription(Const.Description.DataType.Title, Const.Description.DataType.Content);
                }
                else if (sender == this.txtPasteCommand)
                {
                    this.ShowDescription(Const.Description.PasteCommand.Title, Const.Description.PasteCommand.Content);
                }
                else if (sender == this.bteVariableName)
                {
                    this.ShowDescription(Const.Description.VariableName.Title, Const.Description.VariableName.Content);
                }
                else if (sender == this.txtVariablePrefix)
                {
                    this.ShowDescription(Const.Description.VariablePrefix.Title, Const.Description.VariablePrefix.Content);
                }
                else if (sender == this.txtVariableSuffix)
                {
                    this.ShowDescription(Const.Description.VariableSuffix.Title, Const.Description.VariableSuffix.Content);
                }
                else if (sender == this.txtCommandFileName)
                {
                    this.ShowDescription(Const.Description.FileName.Title, Const.Description.FileName.Content);
                }
                else if (sender == this.chkIsDesignArea)
                {
                    this.ShowDescription(Const.Description.IsDesignArea.Title, Const.Description.IsDesignArea.Content);
                }
                else if (sender == this.drpSendTiming)
                {
                    this.ShowDescription(Const.Description.SendTiming.Title, Const.Description.SendTiming.Content);
                }
            }
            else
            {
                // On losing focus, the parent's ShowDescription is called, as ShowInitial does
                // when data is first bound.
                this.m_oParentPanel.ShowDescription();
            }
        }

        #endregion
    }
}
