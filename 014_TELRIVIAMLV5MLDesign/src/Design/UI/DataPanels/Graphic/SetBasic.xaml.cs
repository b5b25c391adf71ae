/*
 * Edits the basic settings of one graphic design object (its name, graphic type, source file,
 * entry method, called graphic and variable) through a WPF panel whose DataContext is the Graphic
 * record. Assigning MyData runs ShowInitial, which shows the parent panel's default description,
 * makes the sub-grid for the current graphic type visible, remembers the current name and, in the
 * compact edition, fixes the type and entry method. Control edits are bracketed by
 * SetBasicUpdating and SetBasicUpdated, which forward to the parent panel's UpdatingData and
 * UpdatedData so the parent can record undo state. The Updated side only reaches the parent after
 * ShowInitial has set m_bDataContextChanged, and each DataContext change clears that flag again.
 * Record property changes come back through OnDataPropertyChanged, which passes renames on to
 * grouping objects and adjusts call and paste data when the graphic type changes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Common.Graphic.Data;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;
using TELRIVIA.MLV5.Controls;
using DevExpress.Xpf.Editors;
using TELRIVIA.MLV5.MLDesign.Design;
using Library = TELRIVIA.MLV5.Common.File.Library;
using EnumGraphicType = TELRIVIA.MLV5.Common.Design.EnumGraphicType;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.DataPanels.Graphic
{
    using Manager = TELRIVIA.MLV5.MLDesign.Manager;
    /// <summary>
    /// SetBasic.xaml の相互作用ロジック
    /// </summary>
    public partial class SetBasic : PanelContentBase
    {
        #region <Class>

        /// <summary>
        /// Groups the fixed length limits and the string keys used by this panel; the keys are
        /// passed to GetString or ShowDescription rather than shown directly.
        /// </summary>
        private class Const
        {
            internal struct ObjectName
            {
                internal struct Length
                {
                    /// <summary>
                    /// Length bounds handed to LibUI.ValidateString in txtObjectName_Validate,
                    /// together with the flag that rejects a blank name.
                    /// </summary>
                    internal const int Min = 1;
                    internal const int Max = 128;
                }
            }

            internal struct Message
            {
                /// <summary>
                /// Key of the warning shown after a file is chosen and
                /// Manager.Design.CheckLargeImage reports the graphic as large.
                /// </summary>
                internal const string InsertLargeColorGraphic = "Message.InsertLargeColorGraphic";
            }

            internal struct ValidateToolTip
            {
                /// <summary>
                /// Key of the caption passed to the object name validation; the file name
                /// validation passes the FileName description title as its caption instead.
                /// </summary>
                internal const string ObjectName = "ObjectName.ValidateToolTip";
                internal const string FileName = "FileName.ValidateToolTip";
            }

            /// <summary>
            /// Title and content key pairs, one pair per focusable control, chosen in
            /// UIElement_IsKeyboardFocusWithinChanged.
            /// </summary>
            internal struct Description
            {
                internal struct ObjectName
                {
                    internal const string Title = "ObjectName.DescriptionTitle";
                    internal const string Content = "ObjectName.DescriptionContent";
                }

                internal struct GraphicType
                {
                    internal const string Title = "GraphicType.DescriptionTitle";
                    internal const string Content = "GraphicType.DescriptionContent";
                }
                internal struct FileName
                {
                    internal const string Title = "FileName.DescriptionTitle";
                    internal const string Content = "FileName.DescriptionContent";
                }

                internal struct EntryMethod
                {
                    internal const string Title = "EntryMethod.DescriptionTitle";
                    internal const string Content = "EntryMethod.DescriptionContent";
                }

                internal struct StartEditor
                {
                    internal const string Title = "StartEditor.DescriptionTitle";
                    internal const string Content = "StartEditor.DescriptionContent";
                }

                internal struct CallName
                {
                    internal const string Title = "CallName.DescriptionTitle";
                    internal const string Content = "CallName.DescriptionContent";
                }

                internal struct VariableName
                {
                    internal const string Title = "VariableName.DescriptionTitle";
                    internal const string Content = "VariableName.DescriptionContent";
                }
            }
        }
        #endregion

        #region <Fields>

        /// <summary>
        /// Owning panel, used for the description area, for the UpdatingData/UpdatedData undo
        /// bracket and for its DesignUndoBufferInfo.
        /// </summary>
        private Panel m_oParentPanel;

        /// <summary>
        /// Gates SetBasicUpdated. It is cleared by UserControlDataContextChanged and set again in
        /// ShowInitial's finally block, so it is also set when ShowInitial returns early because
        /// the control is not yet initialized.
        /// </summary>
        private bool m_bDataContextChanged = false;

        #endregion

        #region <Property>

        /// <summary>
        /// Filled once in the constructor from the EnumGraphicType values; the private setter keeps
        /// the list read-only for bindings.
        /// </summary>
        public static readonly DependencyProperty GraphicTypeItemsProperty = DependencyProperty.Register("GraphicTypeItems", typeof(List<ComboBoxEditItem>), typeof(SetBasic), new PropertyMetadata(null));
        public List<ComboBoxEditItem> GraphicTypeItems
        {
            get { return GetValue(GraphicTypeItemsProperty) as List<ComboBoxEditItem>; }
            private set { SetValue(GraphicTypeItemsProperty, value); }
        }

        /// <summary>
        /// Filled once in the constructor from the EnumEntryMethod values for the entry method
        /// combo.
        /// </summary>
        public static readonly DependencyProperty EntryMethodItemsProperty = DependencyProperty.Register("EntryMethodItems", typeof(List<ComboBoxEditItem>), typeof(SetBasic), new PropertyMetadata(null));
        public List<ComboBoxEditItem> EntryMethodItems
        {
            get { return GetValue(EntryMethodItemsProperty) as List<ComboBoxEditItem>; }
            private set { SetValue(EntryMethodItemsProperty, value); }
        }

        /// <summary>
        /// DataContextの取得または設定を行います。
        /// </summary>
        public MLV5.Common.Design.Data.Graphic MyData
        {
            // Yields null when the DataContext is not a Graphic, which is why several handlers
            // test MyData before using it.
            get { return DataContext as MLV5.Common.Design.Data.Graphic; }
            set
            {
                // Assigning DataContext raises UserControlDataContextChanged, which clears the
                // update flag before ShowInitial sets it again.
                this.DataContext = value;
                this.ShowInitial();
            }
        }

        #endregion

        #region <Constractor>

        /// <summary>
        /// InitializeComponent runs first so that the named controls exist before any other step
        /// uses them.
        /// </summary>
        public SetBasic(Panel oParentPanel)
            : base(oParentPanel)
        {
            try
            {
                this.InitializeComponent();

                m_oParentPanel = oParentPanel;

                this.GraphicTypeItems = DisplayStringAttributeDesign.CreateComboBoxEditItemsForEnum(typeof(EnumGraphicType));

                this.EntryMethodItems = DisplayStringAttributeDesign.CreateComboBoxEditItemsForEnum(typeof(EnumEntryMethod));
            }
            finally
            {
            }
        }

        #endregion

        #region <Method>
        /// <summary>
        /// Gives the object name box the keyboard focus when the parent asks this content to take
        /// focus.
        /// </summary>
        public override void SetFocus()
        {
            this.txtObjectName.Focus();
        }

        /// <summary>
        /// データプロパティ変更イベント
        /// </summary>
        /// <param name="sPropertyName">プロパティ名</param>
        public override void OnDataPropertyChanged(string sPropertyName)
        {
            // Property changes raised before initialization has finished are ignored.
            if (!this.IsInitialized)
            {
                return;
            }

            switch (sPropertyName)
            {
                // BeforeObjectName holds the previous name, so UpdateGroupingObjectName gets the
                // old and the new name; it is then advanced. Example: renaming A to B passes (A,
                // B) and leaves BeforeObjectName as B, so a later rename to C passes (B, C).
                case "Name":
                    // オブジェクト名をグルーピングオブジェクト名へ反映
                    Manager.Design.UpdateGroupingObjectName(this.BeforeObjectName, this.MyData.Name);
                    this.BeforeObjectName = this.MyData.Name;
                    break;

                case "GraphicType":
                    // Only Paste and Call adjust data here; Input and any other type lead straight
                    // to the display update below.
                    switch (this.MyData.GraphicType)
                    {
                        case EnumGraphicType.Paste:
                            // 貼り付け型の場合、数値保存を行うのでクリアしておく
                            if (this.MyData.VariableNumber != null)
                            {
                                this.MyData.VariableNumber.Number = 0;
                            }
                            break;

                        case EnumGraphicType.Call:
                            // 上書きモードの場合、アウトラインのみの形式に変更する
                            if (Manager.File.FileType == EnumFileType.Overwrite &&
                                this.MyData.CallType == EnumCallType.Register)
                            {
                                // Example: in an Overwrite file a Register call becomes Preset,
                                // and the preset branch just below then runs for that record.
                                this.MyData.CallType = EnumCallType.Preset;
                            }
                            
                            // 呼び出し名をプリセット文字列のものに変更する
                            if (this.MyData.CallType == EnumCallType.Preset)
                            {
                                // Stays null when the preset settings or their list are missing,
                                // or when no preset matches CallName.
                                PresetGraphic oPreset = null;

                                if (Manager.App.PresetGraphicSettings != null &&
                                    Manager.App.PresetGraphicSettings.PresetGraphics != null)
                                {
                                    oPreset =
                                        Manager.App.PresetGraphicSettings.PresetGraphics.GetPresetGraphic(this.MyData.CallName);
                                }

                                // The size is copied only when the preset has a bitmap; otherwise
                                // the pixel width and height keep their previous values while
                                // GraphicData below is still replaced.
                                if ((oPreset != null) && (oPreset.SimpleBinarizationBitmap != null))
                                {
                                    // プリセットグラフィックのいずれかが設定されていた場合
                                    this.MyData.DefaultSize = oPreset.BitmapSize;
                                    // The paste size is copied from DefaultSize, so both match the
                                    // preset's bitmap size.
                                    this.MyData.PastePixelWidth = this.MyData.DefaultSize.Width;
                                    this.MyData.PastePixelHeight = this.MyData.DefaultSize.Height;
                                }

                                // データを描きなおす
                                this.MyData.GraphicData = ((oPreset == null) ? null : oPreset.SimpleBinarizationBinaryData);
                            }
                            break;
                    }

                    // 表示更新
                    this.ShowUpdateGraphicType();
                    break;
            }
        }

        /// <summary>
        /// 画面の初期表示
        /// </summary>
        private void ShowInitial()
        {
            try
            {
                // Before initialization nothing is shown, but the finally block still arms the
                // update flag.
                if (!this.IsInitialized)
                {
                    return;
                }
                
                // 説明文更新
                this.m_oParentPanel.ShowDescription();
                
                // グラフィックの選択方法表示更新
                this.ShowUpdateGraphicType();

                // オブジェクト名を退避しておく
                this.BeforeObjectName = this.MyData.Name;

                // コンパクトモードの場合は、貼り付け型かつコンパイラで固定
                if (Manager.App.IsCompactEdition)
                {
                    // The values are forced and both combos disabled, so in the compact edition
                    // the user cannot pick another type or entry method.
                    this.MyData.GraphicType = EnumGraphicType.Paste;
                    this.drpGraphicType.IsEnabled = false;

                    this.MyData.EntryMethod = EnumEntryMethod.Capture;
                    this.drpEntryMethod.IsEnabled = false;
                }
            }
            finally
            {
                // 変更時のアンドゥバッファ情報保存フラグON
                this.m_bDataContextChanged = true;
            }
        }

        /// <summary>
        /// グラフィック種別の表示用の更新を行う
        /// </summary>
        private void ShowUpdateGraphicType()
        {
            // Called from ShowInitial and OnDataPropertyChanged; with no record the three grids
            // keep their current visibility.
            if (this.MyData == null)
            {
                return;
            }

            // Each known type makes exactly one of grdPaste, grdCall and grdVariable visible; any
            // other value hides all three.
            switch (this.MyData.GraphicType)
            {
                case EnumGraphicType.Paste:
                    this.grdPaste.Visibility = Visibility.Visible;
                    this.grdCall.Visibility = Visibility.Collapsed;
                    this.grdVariable.Visibility = Visibility.Collapsed;
                    break;
                case EnumGraphicType.Call:
                    this.grdPaste.Visibility = Visibility.Collapsed;
                    this.grdCall.Visibility = Visibility.Visible;
                    this.grdVariable.Visibility = Visibility.Collapsed;
                    break;
                case EnumGraphicType.Input:
                    this.grdPaste.Visibility = Visibility.Collapsed;
                    this.grdCall.Visibility = Visibility.Collapsed;
                    this.grdVariable.Visibility = Visibility.Visible;
                    break;
                default:
                    this.grdPaste.Visibility = Visibility.Collapsed;
                    this.grdCall.Visibility = Visibility.Collapsed;
                    this.grdVariable.Visibility = Visibility.Collapsed;
                    break;
            }
        }

        /// <summary>
        /// SetBasicの更新前処理
        /// </summary>
        private void SetBasicUpdating()
        {
            // ロード完了以後に有効なイベント
            if (this.IsLoaded)
            {
                // Tells the parent a change is about to happen so it can capture the state;
                // nothing is sent until the control has loaded.
                this.m_oParentPanel.UpdatingData();
            }
        }

        /// <summary>
        /// SetBasicの更新後処理
        /// </summary>
        private void SetBasicUpdated()
        {
            // ロード完了以後に有効なイベント
            if (this.IsLoaded && this.m_bDataContextChanged)
            {
                // Needs both the loaded state and the flag set by ShowInitial; while a new record
                // is being attached the flag is false and nothing is reported.
                this.m_oParentPanel.UpdatedData();
            }
        }

        #endregion

        #region KeyboardFocusWithin Event

        /// <summary>
        /// UIElement.IsKeyboardFocusWithin変更イベント
        /// </summary>
        private void UIElement_IsKeyboardFocusWithinChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // キーボードフォーカス中の場合：説明文更新
            if ((bool)e.NewValue == true)
            {
                // Each known sender maps to its Const.Description key pair; a sender not listed
                // leaves the description as it is.
                if (sender == this.txtObjectName)
                {
                    // オブジェクト名
                    ShowDescription(Const.Description.ObjectName.Title, Const.Description.ObjectName.Content);
                }
                else if (sender == this.drpGraphicType)
                {
                    // グラフィック種別
                    ShowDescription(Const.Description.GraphicType.Title, Const.Description.GraphicType.Content);
                }
                else if (sender == this.bteFileName)
                {
                    // ファイル場所
                    ShowDescription(Const.Description.FileName.Title, Const.Description.FileName.Content);
                }
                else if (sender == this.drpEntryMethod)
                {
                    // 登録方法
                    ShowDescription(Const.Description.EntryMethod.Title, Const.Description.EntryMethod.Content);
                }
                else if (sender == this.btnStartPaintEditor)
                {
                    // エディタ起動
                    ShowDescription(Const.Description.StartEditor.Title, Const.Description.StartEditor.Content);
                }
                else if (sender == this.bteCallName)
                {
                    // 編集コントロール
                    ShowDescription(Const.Description.CallName.Title, Const.Description.CallName.Content);
                }
                else if (sender == this.bteVariableName)
                {
                    // 可変変数
                    ShowDescription(Const.Description.VariableName.Title, Const.Description.VariableName.Content);
                }
            }
            // キーボードフォーカスが外れた場合：説明文消去
            else
            {
                // When focus leaves a control the parent's default description is shown again.
                this.m_oParentPanel.ShowDescription();
            }
        }

        #endregion

        /// <summary>
        /// UserControl.IsDataContextChanged 変更イベント
        /// </summary>
        private void UserControlDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // バッファ保存情報クリア
            this.m_bDataContextChanged = false;
        }

        #region 連続変更可能なコントロールのイベント

        #region <txtObjectName>

        /// <summary>
        /// validate
        /// </summary>
        private void txtObjectName_Validate(object sender, ValidationEventArgs e)
        {
            // Without a record there is nothing to compare against, so the editor's own result
            // stands.
            if (this.MyData == null)
            {
                return;
            }

            // Checks run only while keyboard focus is inside this panel; otherwise e.IsValid is
            // left as the editor set it.
            if (this.IsKeyboardFocusWithin)
            {
                string sMessage;
                EnumValidateResult eResult;

                // 非空白
                eResult = LibUI.ValidateString(e.Value, false,
                                               Const.ObjectName.Length.Min, Const.ObjectName.Length.Max,
                                               EnumValidateType.None, this.GetString(Const.ValidateToolTip.ObjectName), out sMessage);
                // A length or blank failure stops here and shows the validator's message as a
                // warning.
                if (eResult != EnumValidateResult.OK)
                {
                    e.IsValid = false;
                    e.SetError(sMessage, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
                    return;
                }
                else
                {
                    e.IsValid = true;
                }

                // 標準オブジェクト名チェック
                if (Manager.Design.IsSpaceObjectName(e.Value.ToString(), out sMessage))
                {
                    // A name rejected by IsSpaceObjectName is marked invalid with the message it
                    // returns.
                    e.IsValid = false;
                    e.SetError(sMessage, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
                    return;
                }

                // 自身の名称と同一の場合
                if (!string.IsNullOrEmpty(this.MyData.Name) &&
                     this.MyData.Name.Equals(e.Value.ToString()))
                {
                    // Keeping the current name is accepted here; otherwise the existence check
                    // below would find this same object and reject it.
                    e.IsValid = true;
                    return;
                }

                // 同名のオブジェクト名の存在チェック
                if (Manager.Design.IsExistsObjectName(e.Value.ToString(), out sMessage) == EnumExistsResult.Exist)
                {
                    // A name already used by another object is rejected with the message from
                    // IsExistsObjectName.
                    e.IsValid = false;
                    e.SetError(sMessage, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
                    return;
                }

                e.IsValid = true;
            }
        }

        /// <summary>
        /// Updating
        /// </summary>
        private void txtObjectName_Updating(object sender, EventArgs e)
        {
            // The name box brackets its binding update with the shared undo calls.
            this.SetBasicUpdating();
        }

        /// <summary>
        /// Updated
        /// </summary>
        private void txtObjectName_Updated(object sender, EventArgs e)
        {
            this.SetBasicUpdated();
        }

        #endregion

        #region <drpGraphicType>

        /// <summary>
        /// Updating
        /// </summary>
        private void drpGraphicType_Updating(object sender, EventArgs e)
        {
            // The graphic type combo uses the same undo bracket as the other controls.
            this.SetBasicUpdating();
        }

        /// <summary>
        /// Updated
        /// </summary>
        private void drpGraphicType_Updated(object sender, EventArgs e)
        {
            this.SetBasicUpdated();
        }

        /// <summary>
        /// SourceUpdated
        /// </summary>
        private void drpGraphicType_SourceUpdated(object sender, System.Windows.Data.DataTransferEventArgs e)
        {
            // Only a ComboBoxEditEx source is handled; any other source does nothing.
            ComboBoxEditEx oTarget = e.Source as ComboBoxEditEx;

            if (oTarget != null)
            {
                // The parent's undo buffer info supplies the item passed to
                // Manager.Input.DesignChanged.
                var oBuffer = m_oParentPanel.DesignUndoBufferInfo;
                // The design is marked as changed for every graphic type except Input. For
                // Input, the change is reported after a variable is picked in
                // bteVariableName_DefaultButtonClick.
                if (!oTarget.SelectedValue.Equals(EnumGraphicType.Input))
                    Manager.Input.DesignChanged(oBuffer.BufferItem);
            }
        }
        #endregion

        #region <bteFileName>

        /// <summary>
        /// DefaultButtonClick
        /// </summary>
        private void bteFileName_DefaultButtonClick(object sender, RoutedEventArgs e)
        {
            // The undo bracket opens before the dialog; the matching SetBasicUpdated in this
            // method runs only after an OK result.
            this.SetBasicUpdating();

            // 取込位置
            string sFilePath = Manager.File.GetAbsoluteFilePath(this.bteFileName.Text);

            // 変換方法
            EnumConvertMethod eCnvMethod;
            // Only the 4-inch printer defaults to 1bpp dithering; every other device defaults to
            // 8bpp data (None). The dialog can change either value.
            if (Manager.Design.Settings.DeviceType == EnumDeviceType.TelriviaPrinter)
            {
                eCnvMethod = EnumConvertMethod.HalfTone;
            }
            else
            {
                eCnvMethod = EnumConvertMethod.None;
            }

            // コントラスト調整値
            int nContrastLevel;

            // sFilePath and eCnvMethod go in as the dialog's starting values and come back as the
            // user's choice; nContrastLevel is output only and is used only after OK.
            EnumResult eResult =
                Manager.Design.SelectPasteGraphicFile(Window.GetWindow(this), ref sFilePath, ref eCnvMethod, out nContrastLevel);
            if (eResult == EnumResult.OK)
            {
                // The returned path is stored as it is, then resolved again to an absolute path to
                // reload the pixel data with the chosen conversion and contrast.
                this.MyData.FileName = sFilePath;
                this.MyData.ConvertMethod = eCnvMethod;
                this.MyData.SimpleGraphicAdjust = nContrastLevel;

                this.MyData.UpdateGraphicData(Manager.File.GetAbsoluteFilePath(this.MyData.FileName), false);

                // The change is reported to the parent before the large image warning is shown.
                this.SetBasicUpdated();

                if (Manager.Design.CheckLargeImage(this.MyData))
                {
                    MessageBoxBase.ShowWarnningLevelMessage(this.GetString(Const.Message.InsertLargeColorGraphic));
                }
            }
        }

        /// <summary>
        /// Validate
        /// </summary>
        private void bteFileName_Validate(object sender, ValidationEventArgs e)
        {
            if (this.MyData == null)
            {
                return;
            }

            // Open state of the current file; it decides whether the entered path is checked at
            // all.
            EnumOpenState eOpenState = Manager.File.OpenState;
            // When no file is loaded, or the file is new, the file name is not
            // checked at all.
            if ((eOpenState == EnumOpenState.Closed) || (eOpenState == EnumOpenState.CreateNew))
            {
                // 未読み込みor標準形式の場合は、チェックしない
                e.IsValid = true;
                return;
            }

            string sMessage;
            EnumValidateResult eResult;
            // Allows a length from 0 up to the editor's MaxLength under file path rules, with the
            // FileName description title as the caption.
            eResult= LibUI.ValidateString( e.Value, false,0, this.bteFileName.MaxLength, EnumValidateType.FilePath
                , this.GetString(Const.Description.FileName.Title), out sMessage);
            
            // A valid or empty path is accepted for every entry method.
            if ((eResult == EnumValidateResult.OK) || (eResult == EnumValidateResult.Empty))
            {
                e.IsValid = true;
                return;
            }

            // メモリのみの登録でない場合は、NG
            if (this.MyData.EntryMethod != EnumEntryMethod.Capture)
            {
                // A path that fails validation is rejected for every entry method other than
                // Capture; with Capture it is accepted.
                e.IsValid = false;
                e.SetError(sMessage, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
            }
            else
            {
                e.IsValid = true;
            }
        }

        /// <summary>
        /// Updated
        /// </summary>
        private void bteFileName_Updated(object sender, EventArgs e)
        {
            // A null EditValue is treated as an empty string.
            string sEditValue = (this.bteFileName.EditValue == null) ? 
                                string.Empty : this.bteFileName.EditValue.ToString();

            // 登録メソッドが"コンパイラ"かつ、入力内容が空の場合のみ、スルー処理をする
            if (this.MyData.EntryMethod == EnumEntryMethod.Capture && string.IsNullOrEmpty(sEditValue))
            {
                // With Capture an empty entry changes nothing and reports no update, just as
                // bteFileName_Updating opens no bracket in the same case.
                return;
            }

            // The edited text is made relative and resolved back to absolute, so SetFileName
            // receives both forms of the same path.
            string sRelativePath = Manager.File.GetRelativeFilePath(this.bteFileName.EditValue as string);
            string sAbsolutePath = Manager.File.GetAbsoluteFilePath(sRelativePath);

            this.MyData.SetFileName(sRelativePath, sAbsolutePath);

            this.SetBasicUpdated();
        }

        /// <summary>
        /// Updating
        /// </summary>
        private void bteFileName_Updating(object sender, EventArgs e)
        {
            // Uses the same empty check as bteFileName_Updated, so the two handlers skip the same
            // cases.
            string sEditValue = (this.bteFileName.EditValue == null) ?
                                string.Empty : this.bteFileName.EditValue.ToString();

            // 登録メソッドが"コンパイラ"かつ、入力内容が空の場合のみ、スルー処理をする
            if (this.MyData.EntryMethod == EnumEntryMethod.Capture && string.IsNullOrEmpty(sEditValue))
            {
                return;
            }

            this.SetBasicUpdating();
        }

        #endregion

        #region <drpEntryMethod>

        /// <summary>
        /// Updated
        /// </summary>
        private void drpEntryMethod_Updated(object sender, EventArgs e)
        {
            // キーボードでの操作が行われた場合のみ注釈に有効な設定を設定する
            if (this.IsKeyboardFocusWithin)
            {
                // With Capture the pixel data is reloaded from the stored file name, but only when
                // the change came while focus was in this panel.
                if (this.MyData != null)
                {
                    // 登録メソッド「コンパイラ」
                    if (this.MyData.EntryMethod == EnumEntryMethod.Capture)
                    {
                        string sFilepath = Manager.File.GetAbsoluteFilePath(this.MyData.FileName);
                        this.MyData.UpdateGraphicData(sFilepath, false);
                    }
                }
            }
            
            // The update is reported to the parent whether or not the reload ran.
            this.SetBasicUpdated();
        }

        /// <summary>
        /// Updating
        /// </summary>
        private void drpEntryMethod_Updating(object sender, EventArgs e)
        {
            // The entry method combo opens the undo bracket like the other controls.
            this.SetBasicUpdating();
        }

        #endregion

        #region <btnStartEditControl>

        /// <summary>
        /// ペイントエディタの起動
        /// </summary>
        private void btnStartPaintEditor_Click(object sender, RoutedEventArgs e)
        {
            // With Capture the editor works on a temporary PNG written from the record's pixel
            // data, and the finally block deletes that file again.
            bool bIsCompile = (this.MyData.EntryMethod == EnumEntryMethod.Capture);
            string sFilePath = string.Empty;
            
            try
            {
                if (bIsCompile)
                {
                    DateTime oNow = DateTime.Now;
                    // The name combines a timestamp to the second with a new GUID, so two launches
                    // never share a file, even within the same second.
                    sFilePath = Path.Combine(TELRIVIA.MLV5.Common.App.ManagerBase.TempFolder, string.Format("{0}-{1}.png", oNow.ToString("yyMMdd_HHmmss"), Guid.NewGuid().ToString()));

                    try
                    {
                        System.Windows.Media.Imaging.BitmapSource oImage = null;
                        // Any convert method other than None is treated as 1bpp pixel
                        // data. Only None data is read as 32bpp pixels.
                        if (this.MyData.ActualConvertMethod != EnumConvertMethod.None)
                        {
                            // Width and height come from PastePixelWidth and PastePixelHeight, so
                            // the pixel buffer is read as that many rows and columns.
                            oImage = LibImage.GetBitmapSourceFrom1bppPixels(this.MyData.PastePixelWidth,
                                                                            this.MyData.PastePixelHeight,
                                                                            this.MyData.GraphicData);
                        }
                        else
                        {
                            oImage = LibImage.GetBitmapSourceFrom32bppPixels(this.MyData.PastePixelWidth,
                                                                            this.MyData.PastePixelHeight,
                                                                            this.MyData.GraphicData,
                                                                            true);
                        }

                        // A nonzero result from SaveImageFile becomes an IOException, so it takes
                        // the same catch path as other failures.
                        if (LibImage.SaveImageFile(LibImage.ImageTypes.Png, sFilePath, oImage) != 0)
                        {
                            throw new IOException();
                        }
                    }
                    catch (Exception oException)
                    {
                        // The failure is handled with false, and the editor is still started on an
                        // empty file at the same path.
                        base.HandleException(oException, false);

                        // 例外発生した時はファイルを空で作る
                        using (FileStream oStream = System.IO.File.Create(sFilePath))
                        {
                            oStream.Close();
                        }
                    }
                }
                else if (!string.IsNullOrEmpty(this.MyData.FileName))
                {
                    // Outside Capture the stored file's load/save path is used; with no file name
                    // sFilePath stays empty when the editor is started.
                    sFilePath = Manager.File.GetLoadSaveFilePath(this.MyData.FileName);
                }


                bool bIsUpdated = false;
                // bIsUpdated reports whether the editor changed the image; only then is the data
                // reloaded from the same path inside its own undo bracket.
                Manager.App.StartupImageEditor(sFilePath, out bIsUpdated);

                if (bIsUpdated)
                {
                    this.SetBasicUpdating();
                    this.MyData.UpdateGraphicData(sFilePath, false);
                    this.SetBasicUpdated();
                }
            }
            catch (Exception oException)
            {
                // Failures outside the inner export step go to HandleException with true.
                base.HandleException(oException, true);
            }
            finally
            {
                // 一時ファイルを削除する
                if (bIsCompile)
                {
                    // Runs even after errors and removes the temporary PNG; outside Capture
                    // nothing is deleted, since sFilePath then names the stored file.
                    Library.DeleteFile(sFilePath);
                }
            }
        }

        #endregion

        #region <bteCallName>

        /// <summary>
        /// デフォルトのボタンを押した場合
        /// </summary>
        private void bteCallName_DefaultButtonClick(object sender, RoutedEventArgs e)
        {
            if (this.MyData == null)
            {
                return;
            }

            this.SetBasicUpdating();

            SelectGraphicItem oSelectGraphic = null;
            
            // The dialog starts from the current call type and name; a non-OK result or no
            // selection returns with the record unchanged.
            EnumResult eResult = Manager.Graphic.SelectGraphic(this.MyData.CallType, this.MyData.CallName, this, out oSelectGraphic);
            if (eResult != EnumResult.OK || oSelectGraphic == null)
            {
                return;
            }

            // The selected call type is stored first, so the switch below follows the new type.
            this.MyData.CallType = oSelectGraphic.CallType;
            switch (this.MyData.CallType)
            {
                case EnumCallType.Preset:

                    // A preset with binary data supplies its size and pixels; one without it
                    // leaves a 0 by 0 size with no data, and DefaultSize keeps its old value.
                    if (oSelectGraphic.SelectedPresetGraphic.SimpleBinarizationBinaryData != null)
                    {
                        this.MyData.DefaultSize = oSelectGraphic.SelectedPresetGraphic.BitmapSize;
                        this.MyData.PastePixelWidth = this.MyData.DefaultSize.Width;
                        this.MyData.PastePixelHeight = this.MyData.DefaultSize.Height;
                        this.MyData.GraphicData = oSelectGraphic.SelectedPresetGraphic.SimpleBinarizationBinaryData;
                    }
                    else
                    {
                        // グラフィックのデータをクリアする
                        this.MyData.PastePixelWidth = 0;
                        this.MyData.PastePixelHeight = 0;
                        this.MyData.GraphicData = null;
                    }
                    this.MyData.CallName = oSelectGraphic.SelectedPresetGraphic.Name;

                    break;

                // Local and Global both take their name from the registered graphic and
                // leave the pixel data untouched.
                case EnumCallType.Local:
                case EnumCallType.Global:
                    // The name comes from SelectedRegisterdGraphic, while the preset branch takes
                    // it from SelectedPresetGraphic.
                    this.MyData.CallName = oSelectGraphic.SelectedRegisterdGraphic.Name;
                    break;
            }

            // Closes the undo bracket opened before the dialog for every successful selection,
            // whatever call type it has.
            this.SetBasicUpdated();
        }

        #endregion

        #region <bteVariableName>

        /// <summary>
        /// デフォルトのボタンを押した場合
        /// </summary>
        private void bteVariableName_DefaultButtonClick(object sender, RoutedEventArgs e)
        {
            if (this.MyData != null)
            {
                // UpdatingData returns the undo buffer info used both for DesignChanged and for
                // the final Regist.
                Design.Manager.DesignUndoBufferInfo oBuffer = this.m_oParentPanel.UpdatingData();

                SelectVariableItem oSelectVariableItem = null;
                // The dialog is seeded with a reference derived from the current reference and
                // number, and with the current number.
                EnumResult eResult = Manager.Variable.SelectVariable(Manager.Variable.GetSelectVariableReferrence(this.MyData.VariableReference, this.MyData.VariableNumber), 
                                                                     this.MyData.VariableNumber, this, out oSelectVariableItem);
                if (eResult == EnumResult.OK && oSelectVariableItem != null)
                {
                    // DesignChanged is raised only when the number or the reference differs;
                    // choosing the same variable still registers the undo entry below.
                    if (!object.Equals(this.MyData.VariableNumber, oSelectVariableItem.VariableItem.Number) || !this.MyData.VariableReference.Equals(oSelectVariableItem.VariableReference))
                    {
                        // Number and reference are assigned before UpdateVariableSetting, which
                        // then receives the current local and global variable lists.
                        this.MyData.VariableNumber = oSelectVariableItem.VariableItem.Number;
                        this.MyData.VariableReference = oSelectVariableItem.VariableReference;

                        // 文字列（リスト）
                        this.MyData.UpdateVariableSetting(Manager.Variable.GetVariables(EnumVariableReference.Local), Manager.Variable.GetVariables(EnumVariableReference.Global));

                        Manager.Input.DesignChanged(oBuffer.BufferItem);
                    }

                    // 常にアンドゥバッファにコミットする
                    oBuffer.Regist();
                }
            }
        }

        #endregion

        #endregion
    }
}
