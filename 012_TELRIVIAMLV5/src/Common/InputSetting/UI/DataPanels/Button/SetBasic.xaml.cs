/*
 * Code-behind for a WPF user control that edits the basic settings of one button object. These
 * settings are its object name, operation, caption, text and background colours, launched
 * application and start method, data-clear target, arguments, background image and its size or
 * position, height and width. The constructor binds the control to the parent panel's data and
 * builds enum-based combo lists, hiding or disabling entries by application type. Most editors
 * follow one pattern: the Updating handler snapshots the data into m_oUndoBuffer, and the Updated
 * handler passes that snapshot and the live data to Manager.InputSetting.SettingChanged. That
 * report is made only after the Loaded handler has run and while the parent panel is not updating
 * its data context. Image handlers load or clear the image and reset the custom image size, and
 * focus changes route description text to the parent panel.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.InputSetting;
using System.IO;

using DevExpress.Xpf.Editors;

namespace TELRIVIA.MLV5.Common.InputSetting.UI.DataPanels.Button
{
    /// <summary>
    /// SetBasic.xaml の相互作用ロジック
    /// </summary>
    public partial class SetBasic : DataPanelContentBase
    {
        /// <summary>
        /// Holds only nested structs of string constants, so the structs act purely as groupings of
        /// resource keys; each key is passed to GetString, and its text has to match an entry that
        /// GetString can find.
        /// </summary>
        private class Const
        {
            /// <summary>
            /// コン設定画面のリソースキーの定数定義
            /// </summary>
            public struct ResourceKeys
            {
                /// <summary>
                /// 説明エリアのリソースキーの定数定義
                /// </summary>
                public struct Description
                {
                    /// <summary>
                    /// オブジェクト名のリソースキーの定数定義
                    /// </summary>
                    public struct ObjectName
                    {
                        // オブジェクト名のタイトル
                        public const string Title = "Description.ObjectName.Title";
                        // オブジェクト名の内容
                        public const string Content = "Description.ObjectName.Content";
                    }

                    /// <summary>
                    /// 処理種別のリソースキーの定数定義
                    /// </summary>
                    public struct Operation
                    {
                        // 処理種別のタイトル
                        public const string Title = "Description.Operation.Title";
                        // 処理種別の内容
                        public const string Content = "Description.Operation.Content";
                    }

                    /// <summary>
                    /// ボタン名称のリソースキーの定数定義
                    /// </summary>
                    public struct BtnContent
                    {
                        // ボタン名称のタイトル
                        public const string Title = "Description.BtnContent.Title";
                        // ボタン名称の内容
                        public const string Content = "Description.BtnContent.Content";
                    }

                    /// <summary>
                    /// 文字色のリソースキーの定数定義
                    /// </summary>
                    public struct ForeColor
                    {
                        // 文字色のタイトル
                        public const string Title = "Description.ForeColor.Title";
                        // 文字色の内容
                        public const string Content = "Description.ForeColor.Content";
                    }

                    /// <summary>
                    /// 起動アプリのリソースキーの定数定義
                    /// </summary>
                    public struct ApplicationName
                    {
                        // 起動アプリのタイトル
                        public const string Title = "Description.ApplicationName.Title";
                        // 起動アプリの内容
                        public const string Content = "Description.ApplicationName.Content";
                    }

                    /// <summary>
                    /// 起動方法のリソースキーの定数定義
                    /// </summary>
                    public struct StartMethod
                    {
                        // 起動方法のタイトル
                        public const string Title = "Description.StartMethod.Title";
                        // 起動方法の内容
                        public const string Content = "Description.StartMethod.Content";
                    }

                    /// <summary>
                    /// データクリアのリソースキーの定数定義
                    /// </summary>
                    public struct DataClear
                    {
                        // データクリアのタイトル
                        public const string Title = "Description.DataClear.Title";
                        // データクリアの内容
                        public const string Content = "Description.DataClear.Content";
                    }

                    /// <summary>
                    /// 起動引数のリソースキーの定数定義
                    /// </summary>
                    public struct CommandArguments
                    {
                        // 起動引数のタイトル
                        public const string Title = "Description.CommandArguments.Title";
                        // 起動引数の内容
                        public const string Content = "Description.CommandArguments.Content";
                    }

                    /// <summary>
                    /// 背景色設定のリソースキーの定数定義
                    /// </summary>
                    public struct ButtonColorSettings
                    {
                        // 背景色設定のタイトル
                        public const string Title = "Description.ButtonColorSettings.Title";
                        // 背景色設定の内容
                        public const string Content = "Description.ButtonColorSettings.Content";
                    }

                    /// <summary>
                    /// 色のリソースキーの定数定義
                    /// </summary>
                    public struct BackColor
                    {
                        // 色のタイトル
                        public const string Title = "Description.BackColor.Title";
                        // 色の内容
                        public const string Content = "Description.BackColor.Content";
                    }

                    /// <summary>
                    /// ボタン画像設定のリソースキーの定数定義
                    /// </summary>
                    public struct ButtonImageSettings
                    {
                        // ボタン画像設定のタイトル
                        public const string Title = "Description.ButtonImageSettings.Title";
                        // ボタン画像設定の内容
                        public const string Content = "Description.ButtonImageSettings.Content";
                    }

                    /// <summary>
                    /// ファイル名のリソースキーの定数定義
                    /// </summary>
                    public struct FileName
                    {
                        // ファイル名のタイトル
                        public const string Title = "Description.FileName.Title";
                        // ファイル名の内容
                        public const string Content = "Description.FileName.Content";
                    }

                    /// <summary>
                    /// 入力方法のリソースキーの定数定義
                    /// </summary>
                    public struct EntryMethod
                    {
                        // 入力方法のタイトル
                        public const string Title = "Description.EntryMethod.Title";
                        // 入力方法の内容
                        public const string Content = "Description.EntryMethod.Content";
                    }

                    /// <summary>
                    /// 画像サイズ/表示位置のリソースキーの定数定義
                    /// </summary>
                    public struct PosAndSizeType
                    {
                        // 画像サイズ/表示位置のタイトル
                        public const string Title = "Description.PosAndSizeType.Title";
                        // 画像サイズ/表示位置の内容
                        public const string Content = "Description.PosAndSizeType.Content";
                    }

                    /// <summary>
                    /// ペイントソフト起動のリソースキーの定数定義
                    /// </summary>
                    public struct PaineExe
                    {
                        // ペイントソフト起動のタイトル
                        public const string Title = "Description.PaineExe.Title";
                        // ペイントソフト起動の内容
                        public const string Content = "Description.PaineExe.Content";
                    }

                    /// <summary>
                    /// 高さのリソースキーの定数定義
                    /// </summary>
                    public struct Height
                    {
                        // 高さのタイトル
                        public const string Title = "Description.Height.Title";
                        // 高さの内容
                        public const string Content = "Description.Height.Content";
                    }

                    /// <summary>
                    /// 幅のリソースキーの定数定義
                    /// </summary>
                    public struct Width
                    {
                        // 幅のタイトル
                        public const string Title = "Description.Width.Title";
                        // 幅の内容
                        public const string Content = "Description.Width.Content";
                    }

                    /// <summary>
                    /// 既定の説明のリソースキーの定数定義
                    /// </summary>
                    public struct Default
                    {
                        // 既定の説明の内容
                        public const string Content = "Default.DescriptionContent";
                    }
                }

                /// <summary>
                /// ファイルダイログの定数定義
                /// </summary>
                public struct FileDialog
                {
                    /// <summary>
                    /// アプリケーション指定のリソースキーの定数定義
                    /// </summary>
                    public struct Application
                    {
                        /// <summary>
                        /// Title for the application-selection dialog opened by
                        /// bteApplicationNameDefaultButtonClick.
                        /// </summary>
                        public const string Title = "FileDialog.Application.Title";
                    }

                    /// <summary>
                    /// イメージ画像指定のリソースキーの定数定義
                    /// </summary>
                    public struct Image
                    {
                        /// <summary>
                        /// Title for the image-selection dialog opened by the Local branch of
                        /// bteFileNameDefaultButtonClick.
                        /// </summary>
                        public const string Title = "FileDialog.Image.Title";
                    }
                }

                /// <summary>
                /// 項目名のリソースキーの定数定義
                /// </summary>
                public struct ItemName
                {
                    /// <summary>
                    /// オブジェクト名
                    /// </summary>
                    public const string ObjectName = "ItemName.ObjectName";

                    /// <summary>
                    /// ボタン表示名
                    /// </summary>
                    public const string BtnContent = "ItemName.BtnContent";

                    /// <summary>
                    /// アプリケーション
                    /// </summary>
                    public const string ApplicationName = "ItemName.ApplicationName";

                    /// <summary>
                    /// ファイル名
                    /// </summary>
                    public const string FileName = "ItemName.FileName";

                    /// <summary>
                    /// 高さ
                    /// </summary>
                    public const string Height = "ItemName.Height";

                    /// <summary>
                    /// 幅
                    /// </summary>
                    public const string Width = "ItemName.Width";
                }

                /// <summary>
                /// メッセージボックスの定数定義
                /// </summary>
                public struct MessageBoxText
                {
                    /// <summary>
                    /// 警告："ｺﾝに割り当てた画像の読込みに失敗しました。"
                    /// </summary>
                    public const string W_ImageFailed = "MessageBoxText.W_ImageFailed";
                }
            }
        }

        #region フィールド

        /// <summary>
        /// Static, so a single command object is shared by every SetBasic instance;
        /// PaintExeCommandExecuted and PaintExeCommandCanExecute have the signatures of its
        /// Executed and CanExecute handlers.
        /// </summary>
        public static RoutedCommand PaintExeCommand = new RoutedCommand();

        // 初期ロード
        private bool m_bInitialLoad;

        // データコンテキスト変更
        private bool m_bDataContextChanged;

        /// <summary>
        /// 親パネル
        /// </summary>
        private Panel m_oParentPanel;

        // 更新前退避用
        private Common.Input.Data.Button m_oUndoBuffer = null;

        // ポップアップの初期化フラグ
        private bool m_bIsPopupDataInvalid = false;

        #endregion

        #region プロパティ

        /// <summary>
        /// OperationItems
        /// </summary>
        public static readonly DependencyProperty OperationItemsProperty =
            DependencyProperty.Register(
                                        "OperationItems",
                                        typeof(List<ComboBoxEditItem>),
                                        typeof(SetBasic),
                                        new PropertyMetadata(null));

        /// <summary>
        /// プロパティにアクセスする為のプロパティ
        /// </summary>
        public List<ComboBoxEditItem> OperationItems
        {
            // Uses "as", so it returns null until the constructor assigns the list, because the
            // registered default value is null.
            get { return GetValue(OperationItemsProperty) as List<ComboBoxEditItem>; }
            // Private setter, so only this class replaces the list; later code such as
            // LibUI.SetIsEnabledItemSource and Manager.App.SetUIComponentEnabled changes the items
            // inside it rather than replacing it.
            private set { SetValue(OperationItemsProperty, value); }
        }


        /// <summary>
        /// StartMethodItems
        /// </summary>
        public static readonly DependencyProperty StartMethodItemsProperty =
            DependencyProperty.Register(
                                        "StartMethodItems",
                                        typeof(List<ComboBoxEditItem>),
                                        typeof(SetBasic),
                                        new PropertyMetadata(null));

        /// <summary>
        /// プロパティにアクセスする為のプロパティ
        /// </summary>
        public List<ComboBoxEditItem> StartMethodItems
        {
            // Same pattern as OperationItems: null before the constructor fills it, and the getter
            // returns null if the stored value is not a List of ComboBoxEditItem.
            get { return GetValue(StartMethodItemsProperty) as List<ComboBoxEditItem>; }
            // Only the constructor assigns this list in the shown code.
            private set { SetValue(StartMethodItemsProperty, value); }
        }

        /// <summary>
        /// EntryMethodItems
        /// </summary>
        public static readonly DependencyProperty EntryMethodItemsProperty =
            DependencyProperty.Register(
                                        "EntryMethodItems",
                                        typeof(List<ComboBoxEditItem>),
                                        typeof(SetBasic),
                                        new PropertyMetadata(null));

        /// <summary>
        /// プロパティにアクセスする為のプロパティ
        /// </summary>
        public List<ComboBoxEditItem> EntryMethodItems
        {
            // Reads back the entry-method list, whose Capture and File items the constructor
            // enables or collapses by application type.
            get { return GetValue(EntryMethodItemsProperty) as List<ComboBoxEditItem>; }
            // Private setter; the constructor is the only writer here.
            private set { SetValue(EntryMethodItemsProperty, value); }
        }

        /// <summary>
        /// DataClearTargetItems
        /// </summary>
        public static readonly DependencyProperty DataClearTargetItemsProperty =
            DependencyProperty.Register(
                                        "DataClearTargetItems",
                                        typeof(List<ComboBoxEditItem>),
                                        typeof(SetBasic),
                                        new PropertyMetadata(null));

        /// <summary>
        /// プロパティにアクセスする為のプロパティ
        /// </summary>
        public List<ComboBoxEditItem> DataClearTargetItems
        {
            // Read through the dependency property; null until the constructor builds the list
            // from EnumDataClearTarget.
            get { return GetValue(DataClearTargetItemsProperty) as List<ComboBoxEditItem>; }
            // Unlike the other three item lists, this setter is public, so code outside the
            // control can replace the list.
            set { SetValue(DataClearTargetItemsProperty, value); }
        }

        /// <summary>
        /// PanelTitle
        /// </summary>
        private static readonly DependencyProperty PanelTitleProperty =
            DependencyProperty.Register(
                                        "PanelTitle",
                                        typeof(string),
                                        typeof(SetBasic),
                                        new PropertyMetadata(string.Empty));

        /// <summary>
        /// プロパティにアクセスする為のプロパティ
        /// </summary>
        private string PanelTitle
        {
            // Private property with a string.Empty default; the constructor copies the parent
            // panel's title into it, and it is the format argument for the group header and almost
            // every description text.
            get { return GetValue(PanelTitleProperty) as string; }
            // Assigned once in the constructor from m_oParentPanel.Title.
            set { SetValue(PanelTitleProperty, value); }
        }

        /// <summary>
        /// Typed view of DataContext; it is null whenever DataContext is missing or is not a
        /// Common.Input.Data.Button, which is why most handlers test it before touching the data.
        /// </summary>
        private Common.Input.Data.Button MyData
        {
            // The cast is redone on every access, so a DataContext change is seen at once by every
            // handler.
            get { return DataContext as Common.Input.Data.Button; }
        }

        /// <summary>
        /// 親パネル
        /// </summary>
        private Panel ParentPanel
        {
            // Exposes the panel given to the constructor; description display, the
            // UpdatingDataContext check and setFont initialisation all go through it.
            get
            {
                // m_oParentPanel is assigned only in the constructor in the shown code.
                return m_oParentPanel;
            }
        }

        /// <summary>
        /// When true, the next PopupOpening keeps the content object already held by
        /// popPosAndSizeType instead of rebuilding it from MyData, so values rejected by
        /// popPosAndSizeTypeOnOK are still shown when the popup reopens.
        /// </summary>
        private bool IsPopupDataInvalid
        {
            // Plain read of the backing field.
            get { return m_bIsPopupDataInvalid; }
            set
            {
                // Writes only when the value actually differs; setting the same value is a no-op.
                if (value != m_bIsPopupDataInvalid)
                {
                    // No notification is raised; callers read the flag directly.
                    m_bIsPopupDataInvalid = value;
                }
            }
        }

        #endregion

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="oParentPanel"></param>
        public SetBasic(Panel oParentPanel)
        {
            // Must run first so that named elements such as setFont, grpButton and the spinners
            // exist before the lines below use them.
            InitializeComponent();

            // Stored before any other step because PanelTitle, DataContext and setFont all read
            // from this panel.
            m_oParentPanel = oParentPanel;

            // Copied once; a later change to the parent's Title is not reflected in the header or
            // descriptions.
            this.PanelTitle = m_oParentPanel.Title;
            // From here on MyData is the parent panel's data object. Any range setter called
            // before the control is loaded returns at once, because IsLoaded is still false.
            this.DataContext = oParentPanel.Data;

            // The font editor receives the parent panel now, and the same data object as
            // DataContext later in UserControlDataContextChanged.
            this.setFont.Initialize(ParentPanel);

            // グループボックス
            this.grpButton.Header = GetString("GrpButton.Header", this.PanelTitle);

            // 表示画面の変更
            OperationItems = Common.Input.DisplayStringAttributeInput.CreateComboBoxEditItemsForEnum(typeof(Common.Input.EnumOperation));
            // The JudgeLayout operation is offered only to the MLSort application type; for every
            // other type it is both disabled and collapsed, so it can be neither chosen nor seen.
            if (Manager.App.ApplicationType != EnumApplicationType.MLSort)
            {
                // Disables the JudgeLayout item inside OperationItems.
                LibUI.SetIsEnabledItemSource(this.OperationItems, Common.Input.EnumOperation.JudgeLayout, false);
                // Collapses the same item so it takes no space in the drop-down.
                LibUI.SetVisibilityItemSource(this.OperationItems, Common.Input.EnumOperation.JudgeLayout, Visibility.Collapsed);
            }

            // Start-method choices come straight from the EnumStartMethod values, with no
            // filtering.
            StartMethodItems = Common.Input.DisplayStringAttributeInput.CreateComboBoxEditItemsForEnum(typeof(Common.Input.EnumStartMethod));

            // Built from every EnumEntryMethod value; the lines below narrow it by application
            // type.
            EntryMethodItems = Common.Input.DisplayStringAttributeInput.CreateComboBoxEditItemsForEnum(typeof(Common.Input.EnumEntryMethod));

            // Data-clear targets from EnumDataClearTarget; their availability is also affected by
            // the file-version check in UserControlLoaded.
            DataClearTargetItems = Common.Input.DisplayStringAttributeInput.CreateComboBoxEditItemsForEnum(typeof(Common.Input.EnumDataClearTarget));

            // 入力方法はアプリケーション種別により固定
            LibUI.SetIsEnabledItemSource(this.EntryMethodItems, Common.Input.EnumEntryMethod.Capture, (Manager.App.ApplicationType == EnumApplicationType.MLDesign));
            // Taken together with the lines around it: under MLDesign, Capture is enabled and
            // visible while File is disabled and collapsed; under any other type the reverse
            // holds. Exactly one of the two entry methods is usable.
            LibUI.SetVisibilityItemSource(this.EntryMethodItems, Common.Input.EnumEntryMethod.Capture, (Manager.App.ApplicationType == EnumApplicationType.MLDesign) ? Visibility.Visible : Visibility.Collapsed);
            // File is enabled exactly when the application type is not MLDesign.
            LibUI.SetIsEnabledItemSource(this.EntryMethodItems, Common.Input.EnumEntryMethod.File, (Manager.App.ApplicationType != EnumApplicationType.MLDesign));
            // File is collapsed under MLDesign and visible otherwise, mirroring the Capture item.
            LibUI.SetVisibilityItemSource(this.EntryMethodItems, Common.Input.EnumEntryMethod.File, (Manager.App.ApplicationType == EnumApplicationType.MLDesign) ? Visibility.Collapsed : Visibility.Visible);
        }

        #endregion

        #region イベントハンドラ

        #region UI コンポーネント

        #region ユーザーコントロール

        /// <summary>
        /// 表示イベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControlLoaded(object sender, RoutedEventArgs e)
        {
            // The outer try/finally guarantees the two flags are set even if something escapes the
            // inner block, so NotifySourceDataChanged starts reporting after the first Loaded
            // event no matter what.
            try
            {
                // Any exception from the lookups or enable calls is swallowed by the empty catch
                // below, and the items keep whatever state they had reached.
                try
                {
                    // Find returns null when no item carries the given Tag; each predicate calls
                    // Tag.Equals, so an item with a null Tag throws and lands in the empty catch.
                    ComboBoxEditItem cbeiExcelRead = this.OperationItems.Find(delegate (ComboBoxEditItem o) { return (o.Tag.Equals(Common.Input.EnumOperation.ExcelRead)); });
                    // Same lookup for the ExcelSetting operation.
                    ComboBoxEditItem cbeiExcelSetting = this.OperationItems.Find(delegate (ComboBoxEditItem o) { return (o.Tag.Equals(Common.Input.EnumOperation.ExcelSetting)); });
                    // Same lookup for the DataClear operation.
                    ComboBoxEditItem cbeiDataClear = this.OperationItems.Find(delegate (ComboBoxEditItem o) { return (o.Tag.Equals(Common.Input.EnumOperation.DataClear)); });
                    // The three operations are enabled only when the loaded file meets this
                    // version check; otherwise they are disabled. The same version arguments are
                    // passed to SetUIComponentEnabled.
                    if (Manager.File.IsMLFileVersionAtLeast(5, EnumMLFileFormat.MLV6))
                    {
                        // Enables the ExcelRead item for a file that passes the version check.
                        Manager.App.SetUIComponentEnabled(cbeiExcelRead, 5, EnumMLFileFormat.MLV6, true);
                        // Enables the ExcelSetting item.
                        Manager.App.SetUIComponentEnabled(cbeiExcelSetting, 5, EnumMLFileFormat.MLV6, true);
                        // Enables the DataClear item.
                        Manager.App.SetUIComponentEnabled(cbeiDataClear, 5, EnumMLFileFormat.MLV6, true);
                    }
                    else
                    {
                        // Disables the ExcelRead item for an older file.
                        Manager.App.SetUIComponentEnabled(cbeiExcelRead, 5, EnumMLFileFormat.MLV6, false);
                        // Disables the ExcelSetting item.
                        Manager.App.SetUIComponentEnabled(cbeiExcelSetting, 5, EnumMLFileFormat.MLV6, false);
                        // Disables the DataClear item.
                        Manager.App.SetUIComponentEnabled(cbeiDataClear, 5, EnumMLFileFormat.MLV6, false);
                    }
                }
                catch (Exception)
                {
                }
            }
            finally
            {
                // NotifySourceDataChanged returns without reporting until this flag is true, so
                // value changes made while the control is being built are never sent to
                // SettingChanged.
                m_bInitialLoad = true;

                // Set true here and false at the start of UserControlDataContextChanged; the shown
                // code never reads it.
                m_bDataContextChanged = true;
            }
        }

        /// <summary>
        /// フォーカス取得
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UIElement_IsKeyboardFocusWithinChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // NewValue is true when keyboard focus enters the sender. On focus loss, the else
            // branch restores the default description, whichever element sent the event.
            if ((bool)e.NewValue)
            {
                // Senders are compared by reference with the named elements. Each matching branch
                // shows its own title and content and returns, and a focused element that matches
                // none leaves the description unchanged.
                if (sender == this.txtObjectName)
                {
                    // オブジェクト名
                    string sTitle = GetString(Const.ResourceKeys.Description.ObjectName.Title);
                    // The content text receives PanelTitle as its format argument, so one resource
                    // string serves every panel title.
                    string sContent = GetString(Const.ResourceKeys.Description.ObjectName.Content, this.PanelTitle);
                    // Forwards to ParentPanel, which owns the description area.
                    this.ShowDescription(sTitle, sContent);
                    return;
                }
                else if (sender == this.drpOperation)
                {
                    // 処理項目
                    string sTitle = GetString(Const.ResourceKeys.Description.Operation.Title);
                    // Same pattern for the operation drop-down.
                    string sContent = GetString(Const.ResourceKeys.Description.Operation.Content, this.PanelTitle);
                    // Shown in the parent panel's description area.
                    this.ShowDescription(sTitle, sContent);
                    return;
                }
                else if (sender == this.txtBtnContent)
                {
                    // ボタン名称
                    string sTitle = GetString(Const.ResourceKeys.Description.BtnContent.Title);
                    // Caption description, formatted with the panel title.
                    string sContent = GetString(Const.ResourceKeys.Description.BtnContent.Content, this.PanelTitle);
                    this.ShowDescription(sTitle, sContent);
                    return;
                }
                else if (sender == this.popForeColor)
                {
                    // 文字色
                    string sTitle = GetString(Const.ResourceKeys.Description.ForeColor.Title);
                    // Text-colour description, formatted with the panel title.
                    string sContent = GetString(Const.ResourceKeys.Description.ForeColor.Content, this.PanelTitle);
                    this.ShowDescription(sTitle, sContent);
                    return;
                }
                else if (sender == this.bteApplicationName)
                {
                    // 起動アプリ
                    string sTitle = GetString(Const.ResourceKeys.Description.ApplicationName.Title);
                    // Description for the launched-application path editor.
                    string sContent = GetString(Const.ResourceKeys.Description.ApplicationName.Content, this.PanelTitle);
                    this.ShowDescription(sTitle, sContent);
                    return;
                }
                else if (sender == this.drpStartMethod)
                {
                    // 起動方法
                    string sTitle = GetString(Const.ResourceKeys.Description.StartMethod.Title);
                    // Description for the start-method drop-down.
                    string sContent = GetString(Const.ResourceKeys.Description.StartMethod.Content, this.PanelTitle);
                    this.ShowDescription(sTitle, sContent);
                    return;
                }
                else if (sender == this.drpDataClearTarget)
                {
                    // データクリア
                    string sTitle = GetString(Const.ResourceKeys.Description.DataClear.Title);
                    // Description for the data-clear target drop-down.
                    string sContent = GetString(Const.ResourceKeys.Description.DataClear.Content, this.PanelTitle);
                    this.ShowDescription(sTitle, sContent);
                    return;
                }
                else if (sender == this.txtCommandArguments)
                {
                    // 起動引数
                    string sTitle = GetString(Const.ResourceKeys.Description.CommandArguments.Title);
                    // Description for the command-argument text box.
                    string sContent = GetString(Const.ResourceKeys.Description.CommandArguments.Content, this.PanelTitle);
                    this.ShowDescription(sTitle, sContent);
                    return;
                }
                else if (sender == this.rdoButtonColorSettings)
                {
                    // 背景色設定
                    string sTitle = GetString(Const.ResourceKeys.Description.ButtonColorSettings.Title);
                    // Shown when the colour-background radio option gains focus.
                    string sContent = GetString(Const.ResourceKeys.Description.ButtonColorSettings.Content, this.PanelTitle);
                    this.ShowDescription(sTitle, sContent);
                    return;
                }
                else if (sender == this.popBackColor)
                {
                    // 色
                    string sTitle = GetString(Const.ResourceKeys.Description.BackColor.Title);
                    // Description for the background colour picker.
                    string sContent = GetString(Const.ResourceKeys.Description.BackColor.Content, this.PanelTitle);
                    this.ShowDescription(sTitle, sContent);
                    return;
                }
                else if (sender == this.rdoButtonImageSettings)
                {
                    // ボタン画像設定
                    string sTitle = GetString(Const.ResourceKeys.Description.ButtonImageSettings.Title);
                    // Shown when the image-background radio option gains focus.
                    string sContent = GetString(Const.ResourceKeys.Description.ButtonImageSettings.Content, this.PanelTitle);
                    this.ShowDescription(sTitle, sContent);
                    return;
                }
                else if (sender == this.bteFileName)
                {
                    // ファイル名
                    string sTitle = GetString(Const.ResourceKeys.Description.FileName.Title);
                    // Description for the image file path editor.
                    string sContent = GetString(Const.ResourceKeys.Description.FileName.Content, this.PanelTitle);
                    this.ShowDescription(sTitle, sContent);
                    return;
                }
                else if (sender == this.drpEntryMethod)
                {
                    // 入力方法
                    string sTitle = GetString(Const.ResourceKeys.Description.EntryMethod.Title);
                    // Description for the entry-method drop-down.
                    string sContent = GetString(Const.ResourceKeys.Description.EntryMethod.Content, this.PanelTitle);
                    this.ShowDescription(sTitle, sContent);
                    return;
                }
                else if (sender == this.popPosAndSizeType)
                {
                    // 画像サイズ/表示位置
                    string sTitle = GetString(Const.ResourceKeys.Description.PosAndSizeType.Title);
                    // Description for the size/position popup editor.
                    string sContent = GetString(Const.ResourceKeys.Description.PosAndSizeType.Content, this.PanelTitle);
                    this.ShowDescription(sTitle, sContent);
                    return;
                }
                else if (sender == this.btnPaintExe)
                {
                    // ペイントソフト起動
                    string sTitle = GetString(Const.ResourceKeys.Description.PaineExe.Title);
                    // This is the only content text fetched without the PanelTitle argument.
                    string sContent = GetString(Const.ResourceKeys.Description.PaineExe.Content);
                    this.ShowDescription(sTitle, sContent);
                    return;
                }
                else if (sender == this.spnHeight)
                {
                    // 高さ
                    string sTitle = GetString(Const.ResourceKeys.Description.Height.Title);
                    // Description for the height spinner.
                    string sContent = GetString(Const.ResourceKeys.Description.Height.Content, this.PanelTitle);
                    this.ShowDescription(sTitle, sContent);
                    return;
                }
                else if (sender == this.spnWidth)
                {
                    // 幅
                    string sTitle = GetString(Const.ResourceKeys.Description.Width.Title);
                    // Description for the width spinner.
                    string sContent = GetString(Const.ResourceKeys.Description.Width.Content, this.PanelTitle);
                    this.ShowDescription(sTitle, sContent);
                    return;
                }
            }
            else
            {
                // Returns the description area to its default text.
                this.ShowDescription();
            }
        }

        /// <summary>
        /// DataContextChanged
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControlDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Reset on every DataContext change, including a change to null.
            this.m_bDataContextChanged = false;

            // Null or non-Button data stops here, so setFont and the ranges keep their previous
            // state.
            if (MyData == null)
            {
                return;
            }

            // Points the font editor at the same button object that this control edits.
            this.setFont.DataContext = this.MyData;

            // Creates any missing nested settings objects on the data object itself. SetImageDate,
            // the popup opening and image loading can then dereference
            // ButtonImageSettings.ImageCustomSettings without further null checks.
            if (MyData.ButtonImageSettings == null)
            {
                // Created before the snapshot below, so the baseline snapshot includes these
                // objects.
                MyData.ButtonImageSettings = new Common.Input.Data.ButtonImageSettings();
            }
            // Checked separately because ButtonImageSettings can exist without custom settings.
            if (MyData.ButtonImageSettings.ImageCustomSettings == null)
            {
                // Default custom settings for the image size and position popup.
                MyData.ButtonImageSettings.ImageCustomSettings = new Common.Input.Data.ImageCustomSettings();
            }

            // Recomputes the spinner maxima for the new button's position. Before the control is
            // loaded these calls return without changes.
            this.SetHeightRange();
            // Width counterpart, based on RotatedLeft.
            this.SetWidthRange();

            // Takes a baseline snapshot of the newly bound data, so m_oUndoBuffer never refers to
            // an object from the previous DataContext.
            this.CloneToBuffer();
        }

        #endregion

        #region オブジェクト名

        /// <summary>
        /// オブジェクト名 入力チェック
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtObjectNameValidate(object sender, ValidationEventArgs e)
        {
            // Without data the method returns, leaving e.IsValid as the editor supplied it.
            if (MyData == null)
            {
                return;
            }

            string sErrorMessage;
            // An empty name is not allowed (second argument false). The length must be from 1 to
            // the text box's MaxLength, and the localized item name labels any error message.
            switch (LibUI.ValidateString(e.Value, false, 1, this.txtObjectName.MaxLength, EnumValidateType.None,
                                            GetString(Const.ResourceKeys.ItemName.ObjectName), out sErrorMessage))
            {
                // Passing the general check is not enough; IsSpaceObjectName then rejects names
                // containing spaces and supplies its own message.
                case EnumValidateResult.OK:
                    // 半角スペースは入力不可
                    if (Manager.Input.IsSpaceObjectName((e.Value).ToString(), out sErrorMessage))
                    {
                        // The error message from IsSpaceObjectName replaces the one from
                        // ValidateString.
                        e.IsValid = false;
                        e.SetError(sErrorMessage);
                    }
                    else
                    {
                        // Accepted only when both checks pass.
                        e.IsValid = true;
                    }
                    // Leaves the switch after the space check.
                    break;

                // Every other result, Empty included, is rejected with ValidateString's message.
                default:
                    // Marks the value invalid.
                    e.IsValid = false;
                    // Shows ValidateString's message on the editor.
                    e.SetError(sErrorMessage);
                    // Leaves the switch.
                    break;
            }
        }

        /// <summary>
        /// オブジェクト名 更新中
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtObjectNameUpdating(object sender, EventArgs e)
        {
            // Snapshots the data before the edited value is committed, so m_oUndoBuffer holds the
            // pre-edit state that the Updated handler reports.
            CloneToBuffer();
        }

        /// <summary>
        /// オブジェクト名 確定
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtObjectNameUpdated(object sender, EventArgs e)
        {
            // Reports the change using the snapshot taken in txtObjectNameUpdating.
            NotifySourceDataChanged();
        }

        #endregion

        #region 処理種別

        /// <summary>
        /// 処理種別 更新中
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void drpOperationUpdating(object sender, EventArgs e)
        {
            // Before-edit snapshot for the operation drop-down.
            CloneToBuffer();
        }

        /// <summary>
        /// 処理種別 確定
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void drpOperationUpdated(object sender, EventArgs e)
        {
            // Reports the operation change against that snapshot.
            NotifySourceDataChanged();
        }

        #endregion

        #region ボタン名称

        /// <summary>
        /// ボタン名称 入力チェック
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtBtnContentValidate(object sender, ValidationEventArgs e)
        {
            // Without data the method returns and leaves validation unchanged.
            if (MyData == null)
            {
                return;
            }

            string sErrorMessage;
            // Unlike the object name, an empty caption is accepted (second argument true). The
            // length limit is the text box's MaxLength.
            EnumValidateResult eRet = LibUI.ValidateString(e.Value, true, 1, this.txtBtnContent.MaxLength, EnumValidateType.None,
                                                                GetString(Const.ResourceKeys.ItemName.BtnContent), out sErrorMessage);
            // Switches on the result of ValidateString.
            switch (eRet)
            {
                // OK and Empty both pass, so a blank caption is valid.
                case EnumValidateResult.OK:
                // Empty result, accepted.
                case EnumValidateResult.Empty:
                    // Marks the value valid.
                    e.IsValid = true;
                    // Leaves the switch.
                    break;

                // All other results fail with ValidateString's message.
                default:
                    // Marks the value invalid.
                    e.IsValid = false;
                    // Shows ValidateString's message on the editor.
                    e.SetError(sErrorMessage);
                    // Leaves the switch.
                    break;
            }
        }

        /// <summary>
        /// ボタン名称 更新中
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtBtnContentUpdating(object sender, EventArgs e)
        {
            // Before-edit snapshot for the caption.
            CloneToBuffer();
        }

        /// <summary>
        /// ボタン名称 確定
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtBtnContentUpdated(object sender, EventArgs e)
        {
            // Reports the caption change.
            NotifySourceDataChanged();
        }

        #endregion

        #region 文字色

        /// <summary>
        /// 文字色 更新中
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void popForeColorUpdating(object sender, EventArgs e)
        {
            // Before-edit snapshot for the text colour.
            CloneToBuffer();
        }

        /// <summary>
        /// 文字色 確定
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void popForeColorUpdated(object sender, EventArgs e)
        {
            // Reports the text-colour change.
            NotifySourceDataChanged();
        }

        #endregion

        #region 起動アプリ

        /// <summary>
        /// 起動アプリ「参照ボタン」押下
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bteApplicationNameDefaultButtonClick(object sender, RoutedEventArgs e)
        {
            // Opens an application picker. Only an OK result changes the editor, and on cancel the
            // current path stays as it is.
            CustomOpenFileDialog oDialog = CustomOpenFileDialog.Create(EnumFileDialogType.SelectApplication);
            // Dialog title from the FileDialog.Application resource key.
            oDialog.Title = GetString(Const.ResourceKeys.FileDialog.Application.Title);
            // The stored value passes through Manager.File.GetLoadSaveFilePath before it becomes
            // the dialog's starting file name.
            oDialog.FileName = Manager.File.GetLoadSaveFilePath(this.bteApplicationName.EditValue as string);// 相対パスを渡す
            // The file filter comes from LibUI.GetApplicationFileFilterString.
            oDialog.Filter = LibUI.GetApplicationFileFilterString();

            // Shown modally, owned by the window that contains this control.
            EnumResult eRet = oDialog.ShowDialog(Window.GetWindow(this));

            // Only an OK result writes the chosen path to the editor.
            if (eRet == EnumResult.OK)
            {
                // The dialog's FileName is written to the editor as returned.
                this.bteApplicationName.EditValue = oDialog.FileName;
                // UpdateSource(false) follows at once so the newly chosen value is committed to
                // the editor's source.
                this.bteApplicationName.UpdateSource(false);
            }
        }

        /// <summary>
        /// 起動アプリ 入力チェック
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bteApplicationNameValidate(object sender, ValidationEventArgs e)
        {
            // Without data the method returns and leaves validation unchanged.
            if (MyData == null)
            {
                return;
            }

            // Holds whichever message, from ValidateString or the extension check, is shown if the
            // value fails.
            string sErrorMessage;
            // A path with a minimum length of 0 and a maximum of the editor's MaxLength, checked
            // as EnumValidateType.FilePath.
            EnumValidateResult eRet = LibUI.ValidateString(e.Value, false, 0, this.bteApplicationName.MaxLength, EnumValidateType.FilePath,
                                                            GetString(Const.ResourceKeys.ItemName.ApplicationName), out sErrorMessage);

            // A well-formed path must also have an extension accepted by
            // CheckSupportedApplicationFileExtension; on failure that call overwrites
            // sErrorMessage and control falls to the error lines below.
            if (eRet == EnumValidateResult.OK)
            {
                // Passes only when the extension is supported.
                if (LibUI.CheckSupportedApplicationFileExtension((string)e.Value, out sErrorMessage))
                {
                    // Valid path with a supported extension.
                    e.IsValid = true;
                    // Stops before the error lines.
                    return;
                }
            }
            else if (eRet == EnumValidateResult.Empty)
            {
                // 起動アプリは空文字可
                e.IsValid = true;
                // Blank path accepted, so the button can have no launched application.
                return;
            }
            // Reached for an unsupported extension or for any result other than OK and Empty.
            e.IsValid = false;
            // Shows the last message written to sErrorMessage.
            e.SetError(sErrorMessage);
        }

        /// <summary>
        /// 起動アプリ 更新中
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bteApplicationNameUpdating(object sender, EventArgs e)
        {
            // Before-edit snapshot for the application path.
            CloneToBuffer();
        }

        /// <summary>
        /// 起動アプリ 確定
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bteApplicationNameUpdated(object sender, EventArgs e)
        {
            // Reports the application-path change.
            NotifySourceDataChanged();
        }

        #endregion

        #region 起動方法

        /// <summary>
        /// 起動方法 更新中
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void drpStartMethodUpdating(object sender, EventArgs e)
        {
            // Before-edit snapshot for the start method.
            CloneToBuffer();
        }

        /// <summary>
        /// 起動方法 確定
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void drpStartMethodUpdated(object sender, EventArgs e)
        {
            // Reports the start-method change.
            NotifySourceDataChanged();
        }

        #endregion

        #region データクリア

        /// <summary>
        /// データクリア 更新中
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void drpDataClearTargetUpdating(object sender, EventArgs e)
        {
            // Before-edit snapshot for the data-clear target.
            CloneToBuffer();
        }

        /// <summary>
        /// データクリア 確定
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void drpDataClearTargetUpdated(object sender, EventArgs e)
        {
            // Reports the data-clear target change.
            NotifySourceDataChanged();
        }

        #endregion

        #region 起動引数

        /// <summary>
        /// 起動引数 更新中
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtCommandArgumentsUpdating(object sender, EventArgs e)
        {
            // Before-edit snapshot for the command arguments.
            CloneToBuffer();
        }

        /// <summary>
        /// 起動引数 確定
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtCommandArgumentsUpdated(object sender, EventArgs e)
        {
            // Reports the command-argument change.
            NotifySourceDataChanged();
        }

        #endregion

        #region 背景色設定

        /// <summary>
        /// 背景色設定 更新中
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void rdoButtonColorSettingsUpdating(object sender, EventArgs e)
        {
            // Before-edit snapshot for the colour-background option.
            CloneToBuffer();
        }

        /// <summary>
        /// 背景色設定 確定
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void rdoButtonColorSettingsUpdated(object sender, EventArgs e)
        {
            // Reports the background-type change.
            NotifySourceDataChanged();
        }

        #endregion

        #region 背景色

        /// <summary>
        /// 背景色 更新中
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void popBackColorUpdating(object sender, EventArgs e)
        {
            // Before-edit snapshot for the background colour.
            CloneToBuffer();
        }

        /// <summary>
        /// 背景色 確定
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void popBackColorUpdated(object sender, EventArgs e)
        {
            // Reports the background-colour change.
            NotifySourceDataChanged();
        }

        #endregion

        #region ボタン画像設定

        /// <summary>
        /// ボタン画像設定 更新中
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void rdoButtonImageSettingsUpdating(object sender, EventArgs e)
        {
            // Before-edit snapshot when switching to or from the image background.
            CloneToBuffer();
        }

        /// <summary>
        /// ボタン画像設定 確定
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void rdoButtonImageSettingsUpdated(object sender, EventArgs e)
        {
            // Runs before the report. When the background becomes an image with a non-Custom size
            // type, the custom size is reset to the original image size, and that reset is
            // included in the reported change.
            SetImageDate();
            // Reports after the image size reset.
            NotifySourceDataChanged();
        }

        #region ファイル名

        /// <summary>
        /// ファイル名 「参照ボタン」 押下
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bteFileNameDefaultButtonClick(object sender, RoutedEventArgs e)
        {
            // Filled by Manager.File.GetFileReferenceLocation just below.
            EnumFileReferenceLocation eLoc;

            // Asks the file manager where image files are referenced from.
            Manager.File.GetFileReferenceLocation(out eLoc);

            // LOCATIONの定義とは異なる条件
            if (Manager.App.ApplicationType != EnumApplicationType.MLDesign)
            {
                // Overrides whatever location the file manager returned.
                eLoc = EnumFileReferenceLocation.Local;
            }

            // Chooses the picker by location; NotSpecified and any value outside the three handled
            // cases end without showing a dialog.
            switch (eLoc)
            {
                // Unhandled location values return at once.
                default:
                    // Returns without any dialog.
                    return;

                // NotSpecified also does nothing.
                case EnumFileReferenceLocation.NotSpecified:
                    // Leaves the switch with no change.
                    break;

                // Local picker for image files.
                case EnumFileReferenceLocation.Local:
                    {
                        // Creates the image-selection dialog.
                        CustomOpenFileDialog oDialog = CustomOpenFileDialog.Create(EnumFileDialogType.SelectImage);
                        // Dialog title from the FileDialog.Image resource key.
                        oDialog.Title = GetString(Const.ResourceKeys.FileDialog.Image.Title);
                        // Unlike the application picker, the starting name goes through
                        // GetAbsoluteFilePath.
                        oDialog.FileName = Manager.File.GetAbsoluteFilePath(this.bteFileName.EditValue as string);// 絶対パスを渡す
                        // The filter lists loadable image types from
                        // LibUI.GetLoadImageFileFilterString.
                        oDialog.Filter = LibUI.GetLoadImageFileFilterString();

                        // Shown modally, owned by the enclosing window.
                        EnumResult eRet = oDialog.ShowDialog(Window.GetWindow(this));

                        // Only OK changes the editor.
                        if (eRet == EnumResult.OK)
                        {
                            // Writes the chosen path to the editor.
                            this.bteFileName.EditValue = oDialog.FileName;
                            // Commits the new value, which leads to the file-name Updating and
                            // Updated handlers loading the image.
                            this.bteFileName.UpdateSource(false);
                        }
                    }
                    // Ends the Local case.
                    break;

                // Server branch.
                case EnumFileReferenceLocation.Server:
                    {
                        // OpenFromServer returns a pair; Item1 is the result and Item2 the chosen
                        // path.
                        var oRet = Manager.File.OpenFromServer(EnumFileType.Unknown, true, false);
                        // Only an OK result changes the editor.
                        if (oRet.Item1 == EnumResult.OK)
                        {
                            // Writes the path returned by the server picker.
                            this.bteFileName.EditValue = oRet.Item2;         // 相対パスでセット

                            // Commits the server path the same way as the local picker does.
                            this.bteFileName.UpdateSource(false);
                        }
                    }
                    // Ends the Server case.
                    break;
            }
        }

        /// <summary>
        /// ファイル名 入力チェック
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bteFileNameValidate(object sender, ValidationEventArgs e)
        {
            // Validation is skipped when there is no data or when Manager.File.OpenState has the
            // same numeric value as EnumResult.OK. The two enums are compared as ints.
            if (MyData == null || (int)Manager.File.OpenState == (int)EnumResult.OK)
            {
                // Returns without touching e.IsValid.
                return;
            }

            // Holds ValidateString's message for the error lines at the end.
            string sErrorMessage;
            // EnumValidateType.ExistedFilePathConvert with a minimum length of 0; the message is
            // kept for the failure case at the end.
            EnumValidateResult eRet = LibUI.ValidateString(e.Value, false, 0, this.bteFileName.MaxLength, EnumValidateType.ExistedFilePathConvert,
                                                            GetString(Const.ResourceKeys.ItemName.FileName), out sErrorMessage);

            // Relies on EnumValidateResult ordering: any result whose numeric value is at or below
            // Empty counts as valid, and everything numbered above it goes on to the checks below.
            if ((int)eRet <= (int)EnumValidateResult.Empty)
            {
                // Marks the path valid.
                e.IsValid = true;
                // Skips the background and entry-method checks.
                return;
            }

            // A failing path is still accepted when the button uses a colour background.
            if (MyData.BackgroundType == EnumBackgroundType.Color)
            {
                // 背景色設定の場合はDisableなので、入力チェックは行わない。
                e.IsValid = true;
                // Returns without reporting the failure.
                return;
            }

            // A failing path is also accepted in Capture mode, where the image comes from captured
            // data rather than a file.
            if (MyData.ButtonImageSettings.EntryMethod == EnumEntryMethod.Capture)
            {
                // 入力方式が取込みの場合はファイル名のチェックは行わない
                e.IsValid = true;
                // Returns without reporting the failure.
                return;
            }
            // Only an image background in a non-Capture mode rejects the path.
            e.IsValid = false;
            // Shows ValidateString's message.
            e.SetError(sErrorMessage);
        }

        /// <summary>
        /// ファイル名 更新中
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bteFileNameUpdating(object sender, EventArgs e)
        {
            // A null EditValue is treated as an empty string.
            string sFileName = this.bteFileName.EditValue == null ? string.Empty : this.bteFileName.EditValue.ToString();
            // In Capture mode an empty name returns before any snapshot or image change, so the
            // captured image data is kept.
            if (MyData.ButtonImageSettings.EntryMethod == EnumEntryMethod.Capture && string.IsNullOrEmpty(sFileName))
            {
                // 入力方式が取込みの場合はファイル名は空でも画像処理を行わない。
                return;
            }

            // Snapshots before the image is changed, so the report made by the Updated handler
            // includes the image change.
            CloneToBuffer();

            // An empty name clears the loaded image; otherwise the file is loaded right away,
            // during Updating, before the Updated handler stores BindFileName.
            if (this.bteFileName.EditValue == null || string.IsNullOrEmpty(this.bteFileName.EditValue.ToString()))
            {
                // 画像クリア
                MyData.ButtonImageSettings.ClearImage();
            }
            else
            {
                //ファイルを読み込んで画像表示する
                LoadImageProc(this.bteFileName.EditValue.ToString());
            }
        }

        /// <summary>
        /// ファイル名 確定
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bteFileNameUpdated(object sender, EventArgs e)
        {
            // Same null-to-empty conversion as in the Updating handler.
            string sFileName = this.bteFileName.EditValue == null ? string.Empty : this.bteFileName.EditValue.ToString();
            // Mirrors the Updating early return, so a Capture-mode blank name produces neither a
            // snapshot nor a report.
            if (MyData.ButtonImageSettings.EntryMethod == EnumEntryMethod.Capture && string.IsNullOrEmpty(sFileName))
            {
                // 入力方式が取込みでファイル名が空の場合は何もしない
                return;
            }

            // Copies the editor text into BindFileName on the data object.
            MyData.ButtonImageSettings.BindFileName = sFileName;
            // Resets the custom size to the newly loaded image's original size unless the size
            // type is Custom.
            SetImageDate();
            // Reports the change against the snapshot taken in bteFileNameUpdating.
            NotifySourceDataChanged();
        }

        #endregion

        #region 入力方法

        /// <summary>
        /// 入力方法 更新中
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void drpEntryMethodUpdating(object sender, EventArgs e)
        {
            // Snapshot first, then the image is reloaded or cleared from the stored FileName (not
            // the editor text), because switching entry method changes where the image comes from.
            CloneToBuffer();

            //ファイル名が無い場合は画像をクリアし、ある場合はファイルから読み込みをする
            if (string.IsNullOrEmpty(MyData.ButtonImageSettings.FileName))
            {
                // 画像クリア
                MyData.ButtonImageSettings.ClearImage();
            }
            else
            {
                //ファイルを読み込んで画像表示する
                LoadImageProc(MyData.ButtonImageSettings.FileName);
            }
        }

        /// <summary>
        /// 入力方法 確定
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void drpEntryMethodUpdated(object sender, EventArgs e)
        {
            // Re-fits the custom size to the image now in effect before reporting.
            SetImageDate();
            // Reports the entry-method change.
            NotifySourceDataChanged();
        }

        #endregion

        #region 画像サイズ/表示位置

        /// <summary>
        /// 画像サイズ/表示位置 開く前
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void popPosAndSizeTypePopupOpening(object sender, OpenPopupEventArgs e)
        {
            // The guards below stop the popup data from being built when the button data or either
            // nested settings object is missing.
            if (MyData == null)
            {
                // Returns without building popup data.
                return;
            }
            // No image settings, so nothing to edit.
            if (MyData.ButtonImageSettings == null)
            {
                // Returns without building popup data.
                return;
            }
            // No custom settings to copy into the popup.
            if (MyData.ButtonImageSettings.ImageCustomSettings == null)
            {
                // Returns without building popup data.
                return;
            }

            // The snapshot is taken when the popup opens, so an OK reports the change against the
            // state before the popup was shown.
            CloneToBuffer();

            // ポップアップデータ初期化
            if (!this.IsPopupDataInvalid)
            {
                // The popup edits this separate parameter object, so MyData is untouched until OK.
                ButtonImageSizeSettings oButtonImageSizeSettings = new ButtonImageSizeSettings();
                // Current size/position type.
                oButtonImageSizeSettings.PosAndSizeType = MyData.ButtonImageSettings.PosAndSizeType;
                // A clone, so changes in the popup do not reach MyData.ButtonImageSettings until
                // popPosAndSizeTypeOnOK copies them back.
                oButtonImageSizeSettings.ImageCustomSettings = MyData.ButtonImageSettings.ImageCustomSettings.Clone() as ImageCustomSettings;
                // The button's height and width are passed with the original image size, giving
                // the popup the dimensions it works within.
                oButtonImageSizeSettings.ButtonHeight = MyData.Height;
                // Button width for the popup.
                oButtonImageSizeSettings.ButtonWidth = MyData.Width;
                // RotatedLeft and RotatedTop give the button's position, the same values
                // SetWidthRange and SetHeightRange use.
                oButtonImageSizeSettings.ButtonHorizontalPos = MyData.RotatedLeft;
                // Vertical position from RotatedTop.
                oButtonImageSizeSettings.ButtonVerticalPos = MyData.RotatedTop;
                // Original image height from the loaded image settings.
                oButtonImageSizeSettings.OriginalImageHeight = MyData.ButtonImageSettings.OriginalImageHeight;
                // Original image width from the loaded image settings.
                oButtonImageSizeSettings.OriginalImageWidth = MyData.ButtonImageSettings.OriginalImageWidth;
                // Becomes the content that popPosAndSizeTypeOnOK reads back.
                this.popPosAndSizeType.PopupContentData = oButtonImageSizeSettings;
            }

            // Cleared after each opening, so a rebuild happens next time unless OK fails again.
            this.IsPopupDataInvalid = false;
        }

        /// <summary>
        /// 画像サイズ/表示位置 OK押下
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void popPosAndSizeTypeOnOK(object sender, EventArgs e)
        {
            // Without data the OK is ignored and the popup is not closed.
            if (MyData == null)
            {
                // Returns without closing the popup.
                return;
            }

            // A non-empty PopupContentError blocks the commit. The warning is shown,
            // IsPopupDataInvalid is set so the pending values survive, and the popup is shown
            // again.
            if (!string.IsNullOrEmpty(this.popPosAndSizeType.PopupContentError))
            {
                // エラーあり
                MessageBoxBase.ShowWarnningLevelMessage(this.popPosAndSizeType.PopupContentError, MessageBoxButton.OK);
                // Makes the next PopupOpening keep the current content instead of rebuilding it.
                this.IsPopupDataInvalid = true;
                // Reopens the popup for correction.
                this.popPosAndSizeType.ShowPopup();
                // Nothing is copied to MyData on error.
                return;
            }

            // Writes back only when the content really is a ButtonImageSizeSettings; otherwise the
            // popup just closes with no report.
            if (this.popPosAndSizeType.PopupContentData is ButtonImageSizeSettings)
            {
                // Casts the popup content back to the parameter object.
                ButtonImageSizeSettings oButtonImageSizeSettings = (ButtonImageSizeSettings)this.popPosAndSizeType.PopupContentData;
                // Copies the chosen size/position type into the data.
                MyData.ButtonImageSettings.PosAndSizeType = oButtonImageSizeSettings.PosAndSizeType;
                // Assigns the popup's ImageCustomSettings object itself, so the clone made at
                // opening becomes the data's settings object.
                MyData.ButtonImageSettings.ImageCustomSettings = oButtonImageSizeSettings.ImageCustomSettings;
                // Reported against the snapshot taken when the popup opened.
                NotifySourceDataChanged();
            }

            // Cleared so the next opening rebuilds from MyData.
            this.IsPopupDataInvalid = false;
            // Closes only after a successful commit or when there was nothing to copy.
            this.popPosAndSizeType.ClosePopup();
        }

        #endregion

        #region ペイントソフト起動

        /// <summary>
        /// ペイントソフト起動 Executed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PaintExeCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Reads MyData without a null check; PaintExeCommandCanExecute returns false when
            // MyData or ButtonImageSettings is null.
            bool bIsEntryMethodCapture = MyData.ButtonImageSettings.EntryMethod == EnumEntryMethod.Capture;
            // Stays empty in file mode when no FileName is set, and the editor is then started
            // with an empty path.
            string sfilePath = string.Empty;
            // Any exception in the editor round trip is handled by the outer catch, and the
            // finally block deletes the temporary file in Capture mode.
            try
            {
                // Capture mode keeps the image in memory, so it is first written to a uniquely
                // named temporary PNG file.
                if (bIsEntryMethodCapture)
                {
                    // 入力方法が取込みの場合、
                    // 画像はデータに保存してあるので一時ファイルに保存して開く。
                    DateTime oTime = DateTime.Now;
                    // The name is a yyMMdd_HHmmss timestamp, a hyphen, a new GUID and ".png" in
                    // ManagerBase.TempFolder, so two launches in the same second still get
                    // different files.
                    sfilePath = Path.Combine(Common.App.ManagerBase.TempFolder, string.Format("{0}-{1}.png", oTime.ToString("yyMMdd_HHmmss"), Guid.NewGuid().ToString()));

                    // A failed save is handled here so the editor can still be started.
                    try
                    {
                        // 画像保存
                        if (LibImage.SaveImageFile(LibImage.ImageTypes.Png, sfilePath, MyData.ButtonImageSettings.ImageData) != 0)
                        {
                            // Goes to the catch just below.
                            throw new IOException();
                        }
                    }
                    catch (Exception ex)
                    {
                        // The exception is handled here and not rethrown.
                        HandleException(ex);
                        // 強制的に生成する
                        FileStream fs = System.IO.File.Create(sfilePath);
                        // Closed at once so the image editor can open the file.
                        fs.Close();
                    }
                }
                else
                {
                    // In file mode the stored FileName goes through GetLoadSaveFilePath; an empty
                    // FileName leaves sfilePath as an empty string.
                    if (!string.IsNullOrEmpty(MyData.ButtonImageSettings.FileName))
                    {
                        // 定義ファイル呼出
                        sfilePath = Manager.File.GetLoadSaveFilePath(MyData.ButtonImageSettings.FileName);
                    }
                }

                // Set by StartupImageEditor.
                bool bIsSaved;
                // bIsSaved reports whether the image was saved in the editor; only then is the
                // image reloaded.
                Manager.App.StartupImageEditor(sfilePath, out bIsSaved);

                // Without a save, the data is left unchanged.
                if (bIsSaved)
                {// ペイントソフトの保存ボタンが押された。
                    // Snapshot before reloading, so the report covers the new image.
                    CloneToBuffer();

                    // ファイルを読み込んで画像表示する
                    LoadImageProc(sfilePath);

                    // Reports the edited image.
                    NotifySourceDataChanged();
                }
            }
            catch (Exception ex)
            {
                // Handled with the extra argument true, unlike the inner save failure.
                HandleException(ex, true);
            }
            finally
            {// 一時ファイル削除
                // Only the Capture-mode temporary file is deleted; a file-mode path is never
                // removed here.
                if (bIsEntryMethodCapture)
                {
                    // Deletes the temporary PNG file.
                    File.Library.DeleteFile(sfilePath);
                }
            }
        }

        /// <summary>
        /// ペイントソフト起動 CanExecute
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PaintExeCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // The command is disabled without data, without image settings, for a colour
            // background, or while the file-name editor shows a validation error.
            if (MyData == null)
            {
                // Disabled without data.
                e.CanExecute = false;
                // Stops the remaining checks.
                return;
            }

            // No image settings means there is no image to edit.
            if (MyData.ButtonImageSettings == null)
            {
                // Disabled without image settings.
                e.CanExecute = false;
                // Stops the remaining checks.
                return;
            }

            // ペイントソフト起動ボタンは画像設定以外で無効
            if (MyData.BackgroundType != EnumBackgroundType.Image)
            {
                // Disabled for any background other than an image.
                e.CanExecute = false;
                // Stops the remaining checks.
                return;
            }

            // ファイル入力エラー時は、ペイントソフト起動ボタンを押下不可
            if (bteFileName.HasValidationError)
            {
                // Disabled while the file path is invalid.
                e.CanExecute = false;
                // Stops before enabling.
                return;
            }
            // Enabled only after every check above has passed.
            e.CanExecute = true;
        }

        #endregion

        #region 高さ

        /// <summary>
        /// 高さ GotFocus
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void spnHeightGotFocus(object sender, RoutedEventArgs e)
        {
            // Recomputes the maximum before editing starts, since the button's RotatedTop may have
            // changed since binding.
            this.SetHeightRange();
        }

        /// <summary>
        /// 高さ 入力チェック
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void spnHeightValidate(object sender, ValidationEventArgs e)
        {
            // Before the control is loaded the handler does nothing, so e.IsValid keeps the
            // editor's value.
            if (this.IsLoaded)
            {
                // Without data the method returns and leaves validation unchanged.
                if (MyData == null)
                {
                    // Returns without validating.
                    return;
                }
                // Refreshes MaxValue first so the check below uses the current canvas limit.
                SetHeightRange();

                // Holds ValidateNumber's message.
                string sErrorMessage;
                // The value is checked against the spinner's current MinValue and MaxValue;
                // anything other than OK is rejected with ValidateNumber's message.
                if (LibUI.ValidateNumber(e.Value, null, null, this.spnHeight.MinValue, this.spnHeight.MaxValue,
                                            GetString(Const.ResourceKeys.ItemName.Height), out sErrorMessage) != EnumValidateResult.OK)
                {
                    // Marks the height invalid.
                    e.IsValid = false;
                    // Shows ValidateNumber's message.
                    e.SetError(sErrorMessage);
                }
                else
                {
                    // Within range.
                    e.IsValid = true;
                }
            }
        }

        /// <summary>
        /// 高さ 更新中
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void spnHeightUpdating(object sender, EventArgs e)
        {
            // Before-edit snapshot for the height.
            CloneToBuffer();
        }

        /// <summary>
        /// 高さ 確定
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void spnHeightUpdated(object sender, EventArgs e)
        {
            // Reports the height change.
            NotifySourceDataChanged();
        }

        #endregion

        #region 幅

        /// <summary>
        /// 幅 GotFocus
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void spnWidthGotFocus(object sender, RoutedEventArgs e)
        {
            // Recomputes the maximum width from RotatedLeft before editing starts.
            this.SetWidthRange();
        }

        /// <summary>
        /// 幅 入力チェック
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void spnWidthValidate(object sender, ValidationEventArgs e)
        {
            // Does nothing before the control is loaded.
            if (this.IsLoaded)
            {
                // Without data the method returns and leaves validation unchanged.
                if (MyData == null)
                {
                    // Returns without validating.
                    return;
                }
                // Refreshes MaxValue so the range check uses the current limit.
                SetWidthRange();

                // Holds ValidateNumber's message.
                string sErrorMessage;
                // Checked against the spinner's MinValue and MaxValue, like the height.
                if (LibUI.ValidateNumber(e.Value, null, null, this.spnWidth.MinValue, this.spnWidth.MaxValue,
                                            GetString(Const.ResourceKeys.ItemName.Width), out sErrorMessage) != EnumValidateResult.OK)
                {
                    // Marks the width invalid.
                    e.IsValid = false;
                    // Shows ValidateNumber's message.
                    e.SetError(sErrorMessage);
                }
                else
                {
                    // Within range.
                    e.IsValid = true;
                }
            }
        }

        /// <summary>
        /// 幅 更新中
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void spnWidthUpdating(object sender, EventArgs e)
        {
            // Before-edit snapshot for the width.
            CloneToBuffer();
        }

        /// <summary>
        /// 幅 確定
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void spnWidthUpdated(object sender, EventArgs e)
        {
            // Reports the width change.
            NotifySourceDataChanged();
        }

        #endregion

        #endregion

        #endregion

        #endregion

        #region メソッド

        /// <summary>
        /// 説明レイアウトに説明を表示する。
        /// </summary>
        /// <param name="sTitle">説明レイアウトのタイトル。</param>
        /// <param name="sDescription">説明レイアウトに表示する説明。</param>
        private void ShowDescription(string sTitle, string sDescription)
        {
            // Delegates to the parent panel's description area.
            this.ParentPanel.ShowDescription(sTitle, sDescription);
        }

        /// <summary>
        /// 説明レイアウトをデフォルトの状態に戻す。
        /// </summary>
        private void ShowDescription()
        {
            // Asks the parent panel to show its default description.
            this.ParentPanel.ShowDescription();
        }

        /// <summary>
        /// データを退避する。
        /// </summary>
        private void CloneToBuffer()
        {
            // Replaces the previous snapshot with a clone of the live data, so only the state
            // before the latest edit is kept. Callers rely on MyData being set.
            m_oUndoBuffer = MyData.Clone() as Common.Input.Data.Button;
        }

        /// <summary>
        /// 親ウィンドウに対して変更を適用する。
        /// </summary>
        private void NotifySourceDataChanged()
        {
            // Suppresses reports until UserControlLoaded has run.
            if (!m_bInitialLoad)
            {
                // Returns without reporting.
                return;
            }
            // Nothing is reported while the parent panel is updating its data context; otherwise
            // SettingChanged receives the snapshot as the before state and MyData as the after
            // state.
            if (ParentPanel.UpdatingDataContext)
            {
                // Returns without reporting.
                return;
            }

            // 設定を変更
            Manager.InputSetting.SettingChanged(m_oUndoBuffer, MyData);
        }

        /// <summary>
        /// 高さ レンジ設定
        /// </summary>
        private void SetHeightRange()
        {
            // Spinner ranges are only adjusted once the control is loaded.
            if (this.IsLoaded == false)
            {
                // Returns without changes.
                return;
            }

            // Without data the maximum collapses onto the minimum.
            if (MyData == null)
            {
                // Sets MaxValue equal to MinValue.
                this.spnHeight.MaxValue = this.spnHeight.MinValue;
                // Returns without computing a limit.
                return;
            }

            // 最大値
            int nMax = Manager.InputSetting.MaxCanvasHeight - MyData.RotatedTop;
            // The maximum is the canvas height minus RotatedTop, and it is left alone when already
            // equal. For example, a canvas of 600 with a top of 450 gives 150. With a top of 595
            // the result is 5; if MinValue is 10, then MaxValue becomes 10.
            if (this.spnHeight.MaxValue == nMax)
            {
                // Returns when the maximum is unchanged.
                return;
            }

            // MaxValue is never set below MinValue.
            if (nMax >= this.spnHeight.MinValue)
            {
                // 最大値の更新
                this.spnHeight.MaxValue = nMax;
            }
            else
            {
                // 最大値の更新
                this.spnHeight.MaxValue = this.spnHeight.MinValue;
            }
        }

        /// <summary>
        /// 幅 レンジ設定
        /// </summary>
        private void SetWidthRange()
        {
            // Spinner ranges are only adjusted once the control is loaded.
            if (this.IsLoaded == false)
            {
                // Returns without changes.
                return;
            }

            // Without data the maximum collapses onto the minimum.
            if (MyData == null)
            {
                // Sets MaxValue equal to MinValue.
                this.spnWidth.MaxValue = this.spnWidth.MinValue;
                // Returns without computing a limit.
                return;
            }

            // 最大値
            int nMax = Manager.InputSetting.MaxCanvasWidth - MyData.RotatedLeft;
            // The maximum is the canvas width minus RotatedLeft. For example, a width of 800 with
            // a left position of 700 gives a maximum of 100; a negative result falls back to
            // MinValue below.
            if (this.spnWidth.MaxValue == nMax)
            {
                // Returns when the maximum is unchanged.
                return;
            }

            // Keeps MaxValue at or above MinValue.
            if (nMax >= this.spnWidth.MinValue)
            {
                // 最大値の更新
                this.spnWidth.MaxValue = nMax;
            }
            else
            {
                // 最大値の更新
                this.spnWidth.MaxValue = this.spnWidth.MinValue;
            }
        }


        /// <summary>
        /// 設定したキャンパス内に画像を納める
        /// </summary>
        private void SetImageDate()
        {
            // Acts only for an image background whose size type is not Custom. Colour backgrounds
            // and Custom settings are left untouched.
            if (MyData != null)
            {
                // Only an image background has an image size to reset.
                if (MyData.BackgroundType == EnumBackgroundType.Image)
                {
                    // A Custom size type keeps the user's values.
                    if (MyData.ButtonImageSettings.PosAndSizeType != EnumPosAndSizeType.Custom)
                    {
                        // The custom size copies the original image size. For example, an image of
                        // height 80 and width 120 sets Height 80 and Width 120.
                        MyData.ButtonImageSettings.ImageCustomSettings.Height = MyData.ButtonImageSettings.OriginalImageHeight;
                        // Width copied from the original image width.
                        MyData.ButtonImageSettings.ImageCustomSettings.Width = MyData.ButtonImageSettings.OriginalImageWidth;

                        // All four margins are reset to 0 along with the size.
                        MyData.ButtonImageSettings.ImageCustomSettings.MarginTop = 0;
                        // Bottom margin reset.
                        MyData.ButtonImageSettings.ImageCustomSettings.MarginBottom = 0;
                        // Left margin reset.
                        MyData.ButtonImageSettings.ImageCustomSettings.MarginLeft = 0;
                        // Right margin reset.
                        MyData.ButtonImageSettings.ImageCustomSettings.MarginRight = 0;
                    }
                }
            }
        }

        /// <summary>
        /// ファイル読込の処理
        /// </summary>
        /// <param name="imageFile">（ファイルから入力の場合）ファイルのパス</param>
        private void LoadImageProc(string imageFile)
        {
            // Stays false if LoadImage throws.
            bool bRet = false;
            // Holds the message from LoadImage or from the caught exception.
            string sErrorMessage = string.Empty;
            // Any exception from LoadImage is handled below and not rethrown.
            try
            {
                // LoadImage returns success and fills sErrorMessage.
                bRet = MyData.ButtonImageSettings.LoadImage(out sErrorMessage, imageFile);
            }
            catch (Exception ex)
            {
                // On an exception the image is cleared, the exception is handled, and its message
                // is kept so that the warning below is shown.
                MyData.ButtonImageSettings.ClearImage();
                // ファイル読込エラー
                this.HandleException(ex);
                // Makes the warning below appear.
                sErrorMessage = ex.Message;
            }
            // The warning appears only when loading failed with a non-empty message; a false
            // result with an empty message shows nothing.
            if (!bRet && !string.IsNullOrEmpty(sErrorMessage))
            {
                // Shows the fixed image-failure resource text, not sErrorMessage.
                MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_ImageFailed), MessageBoxButton.OK);
            }
        }

        #endregion

        /// <summary>
        /// 画像サイズ/表示位置処理用パラメータ
        /// </summary>
        public class ButtonImageSizeSettings
        {
            /// <summary>
            /// PosAndSizeType
            /// </summary>
            public EnumPosAndSizeType PosAndSizeType { get; set; }

            /// <summary>
            /// ImageCustomSettings
            /// </summary>
            public ImageCustomSettings ImageCustomSettings { get; set; }

            /// <summary>
            /// ButtonWidth
            /// </summary>
            public int ButtonWidth { get; set; }

            /// <summary>
            /// ButtonHeight
            /// </summary>
            public int ButtonHeight { get; set; }

            /// <summary>
            /// ButtonHorizontalPos
            /// </summary>
            public int ButtonHorizontalPos { get; set; }

            /// <summary>
            /// ButtonVerticalPos
            /// </summary>
            public int ButtonVerticalPos { get; set; }

            /// <summary>
            /// OriginalImageHeight
            /// </summary>
            public int OriginalImageHeight { get; set; }

            /// <summary>
            /// OriginalImageWidth
            /// </summary>
            public int OriginalImageWidth { get; set; }
        }
    }
}
