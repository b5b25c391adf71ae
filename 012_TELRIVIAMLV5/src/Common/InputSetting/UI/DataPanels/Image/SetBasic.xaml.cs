/*
 * Provides the basic-settings editor for an image item in the input settings screen. Its controls
 * bind to the parent panel's Image data, and each finished edit reports the data before and after
 * the change to Manager.InputSetting.SettingChanged. Each editor follows the same order: its
 * Updating handler calls CloneToBuffer so m_oUndoBuffer holds the state before the edit, the
 * binding writes the new value, and its Updated handler calls NotifySourceDataChanged. The
 * maximums of the height and width spin editors are recomputed from the canvas limits, the item's
 * rotated position and, when the aspect ratio is kept, the image's pixel proportions. The
 * file-name editor and the entry-method combo load or clear the image, two routed commands start
 * an external image editor and restore the pixel size, and focus changes drive the parent's
 * description panel.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Editors;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.Common.InputSetting.UI.DataPanels.Image
{
    public partial class SetBasic : DataPanelContentBase
    {
        #region 静的フィールド...................................................

        /// <summary>
        /// Static routed commands shared by every instance of this control; their behaviour comes
        /// from the Executed and CanExecute handlers below (PaintExeCommandExecuted/CanExecute and
        /// SizeUndoCommandExecuted/CanExecute).
        /// </summary>
        public static RoutedCommand PaintExeCommand = new RoutedCommand();
        public static RoutedCommand SizeUndoCommand = new RoutedCommand();

        #endregion

        #region コンストラクタ..................................................

        /// <summary>
        /// 入力の設定（Image・基本データ設定）のコンストラクタ
        /// </summary>
        /// <param name="oParentPanel">親パネル</param>
        public SetBasic(Panel oParentPanel)
        {
            // Must run first, because it creates the named controls (grpImage, the editors, the
            // buttons) that the rest of the constructor and every handler use.
            InitializeComponent();

            // Stored before anything reads ParentPanel, because that property only returns this
            // field.
            m_oParentPanel = oParentPanel;

            // The title is kept in a dependency property and later used as the format argument for
            // the group header and for most description texts.
            PanelTitle = m_oParentPanel.Title;

            // If DataContextChanged is raised here, the range methods return early because
            // IsLoaded is still false, so the spin-editor limits are first set on focus or
            // validation after loading.
            this.DataContext = oParentPanel.Data;

            //------------------------------
            //  フレーム
            //------------------------------

            grpImage.Header = GetString("GrpImage.Header", PanelTitle);

            //------------------------------
            //  取得方法
            //------------------------------

            // 値を取得する
            this.EntryMethodItems = DisplayStringAttributeInput.CreateComboBoxEditItemsForEnum(typeof(EnumEntryMethod));

            // 利用できる値かどうか指定

            LibUI.SetIsEnabledItemSource(this.EntryMethodItems, EnumEntryMethod.Capture, EnumApplicationType.MLDesign == Manager.App.ApplicationType); // キャプチャは、種類が「Explorer」のときだけ
            // Capture is both enabled and visible only when the application type is MLDesign, so
            // other application types cannot pick it from the combo.
            LibUI.SetVisibilityItemSource(this.EntryMethodItems, EnumEntryMethod.Capture, EnumApplicationType.MLDesign == Manager.App.ApplicationType ? Visibility.Visible : Visibility.Collapsed);

            // File is the mirror case: it is enabled and shown only when the application type is
            // not MLDesign, so of these two items exactly one is offered in any application type.
            LibUI.SetIsEnabledItemSource(this.EntryMethodItems, EnumEntryMethod.File, !(EnumApplicationType.MLDesign == Manager.App.ApplicationType)); // ファイルは、種類が「Explorer」以外のときだけ
            LibUI.SetVisibilityItemSource(this.EntryMethodItems, EnumEntryMethod.File, EnumApplicationType.MLDesign != Manager.App.ApplicationType ? Visibility.Visible : Visibility.Collapsed);
        }

        #endregion

        #region プロパティ......................................................

        /// <summary>
        /// 取得方法の使用可能項目を取得または設定
        /// </summary>
        public List<ComboBoxEditItem> EntryMethodItems
        {
            // Backed by a dependency property so the combo can bind to it; the setter is private
            // and only the constructor assigns it, and the "as" cast yields null before that
            // assignment.
            get { return this.GetValue(EntryMethodItemsProperty) as List<ComboBoxEditItem>; }
            private set { this.SetValue(EntryMethodItemsProperty, value); }
        }

        /// <summary>
        /// 選択されているパネルのデータを取得
        /// </summary>
        private Common.Input.Data.Image MyData
        {
            // Null whenever the DataContext is null or is not an Image, which is why most handlers
            // check it before use.
            get { return this.DataContext as Common.Input.Data.Image; }
        }

        /// <summary>
        /// パネルを取得
        /// </summary>
        private Panel ParentPanel
        {
            // Returns the panel passed to the constructor; all description-panel calls and the
            // UpdatingDataContext check go through it.
            get { return m_oParentPanel; }
        }

        /// <summary>
        /// パネル名を取得または設定
        /// </summary>
        private string PanelTitle
        {
            // Read through "as string", so it yields the registered default (an empty string)
            // until the constructor sets it.
            get { return this.GetValue(PanelTitleProperty) as string; }
            set { this.SetValue(PanelTitleProperty, value); }
        }

        #endregion

        #region 定数............................................................

        #region Const

        /// <summary>
        /// Holds the resource keys passed to GetString, grouped in nested structs so a key reads as
        /// a path such as Const.ResourceKeys.Description.Height.Title; the structs carry no
        /// instance data.
        /// </summary>
        private class Const
        {
            #region ResourceKeys

            public struct ResourceKeys
            {
                #region Description

                public struct Description
                {
                    #region Default

                    public struct Default
                    {
                        public const string Content = "Default.DescriptionContent";
                    }

                    #endregion

                    #region EntryMethod

                    public struct EntryMethod
                    {
                        public const string Title = "Description.EntryMethod.Title";
                        public const string Content = "Description.EntryMethod.Content";
                    }

                    #endregion

                    #region FileName

                    public struct FileName
                    {
                        public const string Title = "Description.FileName.Title";
                        public const string Content = "Description.FileName.Content";
                    }

                    #endregion

                    #region Height

                    public struct Height
                    {
                        public const string Title = "Description.Height.Title";
                        public const string Content = "Description.Height.Content";
                    }

                    #endregion

                    #region IsFinenessRatio

                    public struct IsFinenessRatio
                    {
                        public const string Title = "Description.IsFinenessRatio.Title";
                        public const string Content = "Description.IsFinenessRatio.Content";
                    }

                    #endregion

                    #region ObjectName

                    public struct ObjectName
                    {
                        public const string Title = "Description.ObjectName.Title";
                        public const string Content = "Description.ObjectName.Content";
                    }

                    #endregion

                    #region PaineExe

                    /// <summary>
                    /// Keys for the description shown when the paint-start button gets focus;
                    /// unlike the other descriptions, its content is fetched without the panel
                    /// title as an argument.
                    /// </summary>
                    public struct PaineExe
                    {
                        public const string Title = "Description.PaineExe.Title";
                        public const string Content = "Description.PaineExe.Content";
                    }

                    #endregion

                    #region SizeUndo

                    public struct SizeUndo
                    {
                        public const string Title = "Description.SizeUndo.Title";
                        public const string Content = "Description.SizeUndo.Content";
                    }

                    #endregion

                    #region Width

                    public struct Width
                    {
                        public const string Title = "Description.Width.Title";
                        public const string Content = "Description.Width.Content";
                    }

                    #endregion
                }

                #endregion

                #region FileDialog

                /// <summary>
                /// Key of the title of the local open-file dialog in bteFileNameDefaultButtonClick.
                /// </summary>
                public struct FileDialog
                {
                    public const string Title = "FileDialog.Title";
                }

                #endregion

                #region ItemName

                /// <summary>
                /// The validation handlers pass the same key text as string literals
                /// ("ItemName.ObjectName" and the rest) instead of these constants, so a key change
                /// must be made in both places.
                /// </summary>
                public struct ItemName
                {
                    public const string ObjectName = "ItemName.ObjectName";
                    public const string FileName = "ItemName.FileName";
                    public const string Height = "ItemName.Height";
                    public const string Width = "ItemName.Width";
                }
                #endregion

                #region MessageBoxText

                public struct MessageBoxText
                {
                    /// <summary>
                    /// Key of the fixed warning text that LoadImageProc shows when an image cannot
                    /// be loaded.
                    /// </summary>
                    public const string W_ImageFailed = "MessageBoxText.W_ImageFailed";
                }
                #endregion
            }

            #endregion
        }

        #endregion

        #endregion

        #region 静的メソッド...................................................

        #region DependencyProperty ... List<ComboBoxEditItem> EntryMethodItemsProperty

        /// <summary>
        /// 入力方法の項目リストを取得または設定します。
        /// </summary>
        public static readonly DependencyProperty EntryMethodItemsProperty =
            DependencyProperty.Register("EntryMethodItems", typeof(List<ComboBoxEditItem>), typeof(SetBasic), new PropertyMetadata(null));

        #endregion

        #region DependencyProperty ... string PanelTitleProperty

        /// <summary>
        /// パネル名を取得または設定します。
        /// </summary>
        private static readonly DependencyProperty PanelTitleProperty =
            DependencyProperty.Register("PanelTitle", typeof(string), typeof(SetBasic), new PropertyMetadata(string.Empty));

        #endregion

        #endregion

        #region メンバ変数......................................................

        /// <summary>
        /// NotifySourceDataChanged does nothing while this is false, so changes made during initial
        /// binding and validation are not reported as setting changes.
        /// </summary>
        private bool m_bInitialLoad;    // この設定が一度でもロードしたらTrueになるフラグ
        /// <summary>
        /// Set to true at the end of the Loaded handler and back to false on each
        /// DataContextChanged.
        /// </summary>
        private bool m_bDataContextChanged;
        /// <summary>
        /// Owner of the description panel and of the UpdatingDataContext flag checked before
        /// reporting a change.
        /// </summary>
        private Panel m_oParentPanel;    // 親パネル
        /// <summary>
        /// Snapshot of the data before the current edit; it is passed as the old value to
        /// SettingChanged and is replaced on every CloneToBuffer call.
        /// </summary>
        private Common.Input.Data.Image m_oUndoBuffer;    // 変更前の値
        #endregion

        #region メソッド........................................................

        #region ShowDescription

        /// <summary>
        /// 説明パネルを設定（書き込みたいとき用）
        /// </summary>
        /// <param name="sTitle">タイトル</param>
        /// <param name="sDescription">説明</param>
        private void ShowDescription(string sTitle, string sDescription)
        {
            // Forwards straight to the parent panel, which owns the description area.
            ParentPanel.ShowDescription(sTitle, sDescription);
        }

        /// <summary>
        /// 説明パネルを削除（空を書き込みたい時用）
        /// </summary>
        private void ShowDescription()
        {
            // The parameterless overload clears the description; it is called when keyboard focus
            // leaves a control.
            ParentPanel.ShowDescription();
        }

        #endregion

        #region クローン処理

        /// <summary>
        /// バッファーに現在の値をクローン
        /// </summary>
        private void CloneToBuffer()
        {
            // MyData must not be null here, since Clone is called on it; the DataContextChanged
            // handler checks this first, while the Updating handlers rely on data already being
            // bound.
            m_oUndoBuffer = MyData.Clone() as Common.Input.Data.Image;
        }

        #endregion

        #region NotifySourceDataChanged

        /// <summary>
        /// 編集終了（バインド元の変更通知）
        /// </summary>
        private void NotifySourceDataChanged()
        {
            // Before the first Loaded event, any change comes from initial binding, not from the
            // user.
            if (!m_bInitialLoad) return; // ロード時のValidateやINotifyPropertyChangedなどでは発生しないように制御

            // Changes made while the parent is swapping its DataContext belong to that swap and
            // are not reported.
            if (ParentPanel.UpdatingDataContext)
            {
                // DataContextの処理内で行われた変更だったら、ここには何もしない
                return;
            }

            // The old value is whatever the last CloneToBuffer captured, so the matching Updating
            // handler must run before this for the reported change to be correct.
            Manager.InputSetting.SettingChanged(m_oUndoBuffer, MyData);
        }

        #endregion

        #region 範囲設定...............................................

        #region SetHeightRange

        /// <summary>
        /// 高さ項目の最大値・最小値を設定
        /// </summary>
        private void SetHeightRange()
        {
            // Before loading, the spin editor's own limits are left untouched.
            if (!this.IsLoaded) return; // 初回のDataContext設定では処理しない

            // With no data the method falls through to the end and collapses the range to the
            // minimum.
            if (MyData != null)
            {
                // Height limit from the canvas: for example, MaxCanvasHeight 1000 with RotatedTop
                // 200 gives 800.
                int iHeightMax = Manager.InputSetting.MaxCanvasHeight - MyData.RotatedTop;

                // アスペクト比を含む場合計算し、小さい値を採用
                if (MyData.IsFinenessRatio)
                {
                    // When the aspect ratio is kept, the free width also caps the height, because
                    // a taller image would need more width than the canvas has left.
                    int iWidthMax = Manager.InputSetting.MaxCanvasWidth - MyData.RotatedLeft;
                    int iHeightFromWidth;

                    // A zero pixel dimension would cause division by zero, so the width limit is
                    // taken as-is as the height bound.
                    if (MyData.ImagePixelHeight == 0 || MyData.ImagePixelWidth == 0)
                    {
                        iHeightFromWidth = iWidthMax;
                    }
                    else
                    {
                        // Decimal arithmetic with Math.Round's default banker's rounding; for
                        // example, width limit 600 and a 400x300 image give 600*300/400 = 450,
                        // which then beats the 800 from the canvas.
                        iHeightFromWidth = (int)Math.Round((decimal)iWidthMax * ((decimal)MyData.ImagePixelHeight / MyData.ImagePixelWidth));
                    }

                    if (iHeightFromWidth < iHeightMax)
                    {
                        iHeightMax = iHeightFromWidth;
                    }
                }

                // Returns early when the limit is already current, so the spin editor is not
                // updated without need.
                if (spnHeight.MaxValue == iHeightMax) return;

                // A limit below MinValue cannot form a valid range, so it drops to the last line
                // instead.
                if (iHeightMax >= spnHeight.MinValue)
                {
                    spnHeight.MaxValue = iHeightMax;
                    return;
                }
            }

            // Reached with no data or with a limit under MinValue; setting max equal to min leaves
            // the minimum as the only value that passes validation.
            spnHeight.MaxValue = spnHeight.MinValue;
        }

        #endregion

        #region SetWidthRange

        /// <summary>
        /// 幅項目の最大値・最小値を設定
        /// </summary>
        private void SetWidthRange()
        {
            // Same guard as SetHeightRange: nothing is done before loading.
            if (!this.IsLoaded) return; // 初回のDataContext設定では処理しない

            if (MyData != null)
            {
                // Width limit from the canvas: MaxCanvasWidth minus the rotated left edge.
                int iWidthMax = Manager.InputSetting.MaxCanvasWidth - MyData.RotatedLeft;

                // アスペクト比を含む場合計算し、小さい値を採用
                if (MyData.IsFinenessRatio)
                {
                    // With the aspect ratio kept, the free height also caps the width.
                    int iHeightMax = Manager.InputSetting.MaxCanvasHeight - MyData.RotatedTop;
                    int iWidthFromHeight;

                    // With a zero pixel dimension the height limit is used directly, avoiding
                    // division by zero.
                    if (MyData.ImagePixelWidth == 0 || MyData.ImagePixelHeight == 0)
                    {
                        iWidthFromHeight = iHeightMax;
                    }
                    else
                    {
                        // For example, height limit 800 and a 400x300 image give 800*400/300 =
                        // 1066.67, rounded to 1067; a width limit of 600 is smaller, so 600 stays.
                        iWidthFromHeight = (int)Math.Round(iHeightMax * ((decimal)MyData.ImagePixelWidth / MyData.ImagePixelHeight));
                    }

                    if (iWidthFromHeight < iWidthMax)
                    {
                        iWidthMax = iWidthFromHeight;
                    }
                }

                // No update when the limit is unchanged.
                if (spnWidth.MaxValue == iWidthMax) return;

                // Only a limit at or above MinValue is applied.
                if (iWidthMax >= spnWidth.MinValue)
                {
                    spnWidth.MaxValue = iWidthMax;
                    return;
                }
            }
            // Collapses the range to the minimum when there is no data or the limit is too small.
            spnWidth.MaxValue = spnWidth.MinValue;
        }
        #endregion
        #endregion

        #region LoadImageProc

        /// <summary>
        /// Loads an image file into the bound data and shows a warning when loading fails; the
        /// caller must take the undo snapshot first.
        /// </summary>
        private void LoadImageProc(string imageFile)
        {
            bool blnWarn = false;
            string warnMessage = string.Empty;
            // Load
            try
            {
                // LoadImage returns a flag and a message; the warning below depends on both.
                blnWarn = MyData.LoadImage(out warnMessage, imageFile);
            }
            catch (Exception ex)
            {
                // A thrown exception is handled as a failed load with the exception text as
                // message, so the warning below is always shown in this case.
                blnWarn = false;
                HandleException(ex, false);
                warnMessage = ex.Message;
            }

            // Warn
            if (!blnWarn && !string.IsNullOrEmpty(warnMessage))
            {
                // Shown when the flag is false and there is a message; the box shows the fixed
                // W_ImageFailed text, not warnMessage itself.
                MessageBoxBase.ShowWarnningLevelMessage(GetString(Common.InputSetting.UI.DataPanels.Image.SetBasic.Const.ResourceKeys.MessageBoxText.W_ImageFailed));
            }
        }

        #endregion

        #endregion

        #region イベント処理....................................................

        #region UserControla...........................................

        #region UserControl_Loaded

        /// <summary>
        /// パネルロード
        /// </summary>
        private void UserControlLoaded(object sender, RoutedEventArgs e)
        {
            // The finally block sets the flags even if reading MyData throws.
            try
            {
                // Only the first Loaded event reads the data; later Loaded events, such as after
                // the control is shown again, skip it.
                if (!m_bInitialLoad)
                {
                    // 現在選択している右ビューのModelを取得する
                    _ = this.MyData;
                }
            }
            finally
            {
                // From here on NotifySourceDataChanged reports edits.
                m_bInitialLoad = true;

                //Loadの後にDataContext変更イベントが呼ばれるが
                //MyDataがNULLのまま表示されるケースがあるので追加
                m_bDataContextChanged = true;
            }
        }

        #endregion

        #region UIElement_IsKeyboardFocusWithinChanged

        /// <summary>
        /// 項目にフォーカスが当たった時のイベント処理
        /// </summary>
        private void UIElement_IsKeyboardFocusWithinChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // NewValue is true when keyboard focus enters the sender; each branch matches the
            // sender by reference to one named control.
            if ((bool)e.NewValue)
            {
                // Title and content keys are fetched per control; most content texts take the
                // panel title as a format argument.
                if (sender == txtObjectName)
                {
                    //----------------------
                    // オブジェクト名
                    //----------------------
                    string sTitle = GetString(Const.ResourceKeys.Description.ObjectName.Title);
                    string sDescription = GetString(Const.ResourceKeys.Description.ObjectName.Content, PanelTitle);

                    ShowDescription(sTitle, sDescription);
                }
                else if (sender == bteFileName)
                {
                    //----------------------
                    // ファイル名
                    //----------------------
                    string sTitle = GetString(Const.ResourceKeys.Description.FileName.Title);
                    string sDescription = GetString(Const.ResourceKeys.Description.FileName.Content, PanelTitle);

                    ShowDescription(sTitle, sDescription);
                }
                else if (sender == drpEntryMethod)
                {
                    //----------------------
                    // 取得方法
                    //----------------------
                    string sTitle = GetString(Const.ResourceKeys.Description.EntryMethod.Title);
                    string sDescription = GetString(Const.ResourceKeys.Description.EntryMethod.Content, PanelTitle);

                    ShowDescription(sTitle, sDescription);
                }
                else if (sender == btnPaintExe)
                {
                    //----------------------
                    // ペイント起動
                    //----------------------
                    string sTitle = GetString(Const.ResourceKeys.Description.PaineExe.Title);
                    // The only description fetched without PanelTitle.
                    string sDescription = GetString(Const.ResourceKeys.Description.PaineExe.Content);

                    ShowDescription(sTitle, sDescription);
                }
                else if (sender == chkIsFinenessRatio)
                {
                    //----------------------
                    // アスペクト比を保持するか
                    //----------------------
                    string sTitle = GetString(Const.ResourceKeys.Description.IsFinenessRatio.Title);
                    string sDescription = GetString(Const.ResourceKeys.Description.IsFinenessRatio.Content, PanelTitle);

                    ShowDescription(sTitle, sDescription);
                }
                else if (sender == btnSizeUndo)
                {
                    //----------------------
                    // 本来のサイズに
                    //----------------------
                    string sTitle = GetString(Const.ResourceKeys.Description.SizeUndo.Title);
                    string sDescription = GetString(Const.ResourceKeys.Description.SizeUndo.Content, PanelTitle);

                    ShowDescription(sTitle, sDescription);
                }
                else if (sender == spnHeight)
                {
                    //----------------------
                    // 高さ
                    //----------------------
                    string sTitle = GetString(Const.ResourceKeys.Description.Height.Title);
                    string sDescription = GetString(Const.ResourceKeys.Description.Height.Content, PanelTitle);

                    ShowDescription(sTitle, sDescription);
                }
                else if (sender == spnWidth)
                {
                    //----------------------
                    // 幅
                    //----------------------
                    string sTitle = GetString(Const.ResourceKeys.Description.Width.Title);
                    string sDescription = GetString(Const.ResourceKeys.Description.Width.Content, PanelTitle);

                    ShowDescription(sTitle, sDescription);
                }
            }
            else
            {
                // Focus leaving any control wired to this handler clears the description panel.
                ShowDescription();
            }
        }
        #endregion

        #region UserControl_DataContextChanged

        /// <summary>
        /// パネルのDataContextが変更されたときに発生
        /// </summary>
        private void UserControlDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            //DataContextの変更が検知済みであることをセットする
            m_bDataContextChanged = false;

            // With no Image bound, the buffer keeps the previous snapshot and the ranges are not
            // touched.
            if (MyData == null) return;

            // Ranges are refreshed for the newly bound item, whose position and pixel size may
            // differ from the previous one.
            SetHeightRange();
            SetWidthRange();

            // Takes a fresh snapshot so the first edit on the new item reports its true old value.
            CloneToBuffer();
        }

        #endregion

        #endregion

        #region txtObjectName............................................

        #region txtObjectName_Validate

        /// <summary>
        /// オブジェクト名のValidate
        /// </summary>
        private void txtObjectNameValidate(object sender, ValidationEventArgs e)
        {
            // Without data the handler returns without setting IsValid, leaving the editor's own
            // result.
            if (MyData == null) return;

            string message; // error message

            // Requires at least one character and no more than the text box's MaxLength; a failure
            // marks the input as a critical error.
            if (LibUI.ValidateString(e.Value, false, 1, txtObjectName.MaxLength, EnumValidateType.None, GetString("ItemName.ObjectName"), out message) != EnumValidateResult.OK)
            {
                e.IsValid = false;
                e.SetError(message, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical);
            }
            else
            {
                // check string for no-space
                if (!Manager.Input.IsSpaceObjectName(e.Value.ToString(), out message))
                    e.IsValid = true;
                else
                {
                    e.IsValid = false;
                    e.SetError(message, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical);
                }
            }
        }
        #endregion

        #region txtObjectName_Updating

        private void txtObjectNameUpdating(object sender, System.EventArgs e)
        {
            // Snapshot before the binding writes the new name.
            CloneToBuffer();
        }
        #endregion

        #region txtObjectName_Updated

        /// <summary>
        /// オブジェクト名が変更されたら
        /// </summary>
        private void txtObjectNameUpdated(object sender, System.EventArgs e)
        {
            // Reports the rename with the snapshot taken in txtObjectNameUpdating.
            NotifySourceDataChanged();
        }

        #endregion

        #endregion

        #region bteFileName..............................................

        #region bteFileName_DefaultButtonClick

        /// <summary>
        /// Chooses an image file either through a local open-file dialog or through the server
        /// picker, then commits the path to the file-name editor.
        /// </summary>
        private void bteFileNameDefaultButtonClick(object sender, RoutedEventArgs e)
        {
            EnumFileReferenceLocation FRL;
            // Gets the configured reference location; it is overridden below for non-MLDesign
            // application types.
            Manager.File.GetFileReferenceLocation(out FRL);

            // Every application type other than MLDesign always browses the local file system.
            if (Manager.App.ApplicationType != EnumApplicationType.MLDesign)
            {
                //--------------------
                // Explorer 以外の時は強制的にローカルを開く
                //--------------------
                FRL = EnumFileReferenceLocation.Local;
            }

            // Enum values other than Local and Server leave the click without effect.
            switch (FRL)
            {
                case EnumFileReferenceLocation.Local:
                    //Local will go on here... lines below will use local path using "OpenFileDialog"

                    #region 標準のファイルダイアログ

                    // ダイアログの構成
                    CustomOpenFileDialog dialog = CustomOpenFileDialog.Create(EnumFileDialogType.SelectImage);
                    // Dialog title comes from the resource table.
                    dialog.Title = GetString(Const.ResourceKeys.FileDialog.Title);
                    // Converts the current value to an absolute path to prefill the dialog.
                    dialog.FileName = Manager.File.GetAbsoluteFilePath(bteFileName.EditValue as string);
                    dialog.Filter = LibUI.GetLoadImageFileFilterString();

                    //ダイアログ表示
                    var result = dialog.ShowDialog(Window.GetWindow(this));

                    // Cancelling the dialog leaves the editor value unchanged.
                    if (result == EnumResult.OK)
                    {
                        // ファイル名更新
                        bteFileName.EditValue = dialog.FileName;
                        // Commits the chosen path to the bound source, so the file-name update
                        // logic below handles the new file.
                        bteFileName.UpdateSource(false);
                    }

                    #endregion

                    //result = 0 : Success
                    break;
                // Server picker: OpenFromServer returns a result and a local file path as a tuple.
                case EnumFileReferenceLocation.Server:
                    //Server will go on here... lines below will use Server File Choosing UI

                    #region サーバーのファイルダイアログ

                    var localFile = Manager.File.OpenFromServer(EnumFileType.Unknown, true);
                    // Only an OK result updates the editor, with the local path in Item2.
                    if (localFile.Item1 == EnumResult.OK)
                    {
                        // ファイル名更新
                        bteFileName.EditValue = localFile.Item2;
                        bteFileName.UpdateSource(false);
                    }

                    #endregion

                    //result = 0 : Success
                    break;
            }
        }
        #endregion

        #region bteFileName_Validate

        private void bteFileNameValidate(object sender, ValidationEventArgs e)
        {
            // Without data, no verdict is given here.
            if (MyData == null) return;

            // With no file open, no verdict is given here.
            if (Manager.File.OpenState == EnumOpenState.Closed) return;

            string message; // error message
            // The path is checked only in the OpenedEditOK and CreateNew states; the default
            // branch accepts anything.
            switch (Manager.File.OpenState)
            {
                case EnumOpenState.OpenedEditOK:
                case EnumOpenState.CreateNew:
                    // Minimum length 0 with ExistedFilePathConvert checks the value as an existing
                    // file path.
                    if (LibUI.ValidateString(e.Value, false, 0, bteFileName.MaxLength, EnumValidateType.ExistedFilePathConvert, GetString("ItemName.FileName"), out message) != EnumValidateResult.OK)
                    {
                        // valid check to empty value if a control is visible
                        if (MyData.EntryMethod == EnumEntryMethod.Capture)
                            e.IsValid = true;
                        else
                        {
                            // With entry method Capture the failed path check is ignored; in all
                            // other cases it is a critical error.
                            e.IsValid = false;
                            e.SetError(message, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical);
                        }
                    }
                    else
                        e.IsValid = true;

                    break;

                default:
                    // Other open states accept any value.
                    e.IsValid = true;
                    break;
            }
        }
        #endregion

        #region bteFileName_Updating

        /// <summary>
        /// Runs before the new file name is stored: it takes the undo snapshot and then clears or
        /// loads the image.
        /// </summary>
        private void bteFileNameUpdating(object sender, System.EventArgs e)
        {
            // A null editor value becomes an empty string for the check below.
            string strFileName = (bteFileName.EditValue == null) ? string.Empty : bteFileName.EditValue.ToString();

            // EntryMethod : ClearでFileNameが NULLの時はリターン
            if (MyData.EntryMethod == EnumEntryMethod.Capture && string.IsNullOrEmpty(strFileName))
                return;

            // Snapshot is taken only after the early return, so a Capture item with an empty name
            // keeps its buffer and its image.
            CloneToBuffer();

            // An empty name outside Capture clears the image instead of loading.
            if (bteFileName.EditValue == null || string.IsNullOrEmpty(bteFileName.EditValue.ToString()))
            {
                MyData.ClearImage();
                return;
            }

            // Loads the named file; on failure LoadImageProc shows the warning.
            LoadImageProc(bteFileName.EditValue.ToString());
        }
        #endregion

        #region bteFileName_Updated

        /// <summary>
        /// Stores the name and reports the change with the snapshot taken in bteFileNameUpdating.
        /// </summary>
        private void bteFileNameUpdated(object sender, System.EventArgs e)
        {
            // Null becomes an empty string, the same as in the Updating handler.
            string strFileName = (bteFileName.EditValue == null) ? string.Empty : bteFileName.EditValue.ToString();

            //---------------------------
            //  ファイル名が変更された時
            //---------------------------

            if (MyData.EntryMethod == EnumEntryMethod.Capture && string.IsNullOrEmpty(strFileName)) return;

            // The same Capture and empty-name case skips this, so no change is reported there
            // either.
            MyData.BindFileName = strFileName;
            NotifySourceDataChanged();

        }
        #endregion

        #endregion

        #region drpEntryMethod...........................................

        #region drpEntryMethod_Updating
        /// <summary>
        /// 取得方法 編集中
        /// </summary>
        private void drpEntryMethodUpdating(object sender, System.EventArgs e)
        {
            // Snapshot before the image is cleared or reloaded under the new method.
            CloneToBuffer();

            // With no stored file name, or an empty name in the editor, switching method clears the image.
            if (string.IsNullOrEmpty(MyData.FileName) || bteFileName.EditValue == null || string.IsNullOrEmpty(bteFileName.EditValue.ToString()))
            {
                // Clearing here means switching the method without a usable file leaves no stale
                // image.
                MyData.ClearImage();
                return;
            }

            // Reloads from the path in the editor so the image matches the newly chosen method.
            LoadImageProc(bteFileName.EditValue.ToString());
        }

        #endregion

        #region drpEntryMethod_Updated

        /// <summary>
        /// 取得方法が変更されたら
        /// </summary>
        private void drpEntryMethodUpdated(object sender, System.EventArgs e)
        {
            // Reports the method change together with any image reload done in
            // drpEntryMethodUpdating.
            NotifySourceDataChanged();
        }

        #endregion

        #endregion

        #region btnPaintExe..............................................

        #region btnPaintExe_Executed

        /// <summary>
        /// Opens the image in an external editor: a captured image is first written to a temporary
        /// PNG, a file entry uses its stored path, and the result is reloaded when
        /// StartupImageEditor reports it.
        /// </summary>
        private void PaintExeCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Read once so the finally block deletes exactly the temporary file created in this
            // call.
            bool blnCapture = (MyData.EntryMethod == EnumEntryMethod.Capture);

            string strFilePath = string.Empty;

            try
            {
                bool blnSearch = false;

                if (blnCapture)
                {
                    //キャプチャ画像を一時ファイルに保存
                    DateTime dtNow = DateTime.Now;
                    // The temporary name joins a timestamp with a new GUID, so two calls in the
                    // same second still get different files in TempFolder.
                    strFilePath = System.IO.Path.Combine(Common.App.ManagerBase.TempFolder,
                        string.Format("{0}-{1}.png", dtNow.ToString("yyMMdd_HHmmss"), System.Guid.NewGuid().ToString()));

                    try
                    {
                        // A nonzero return from SaveImageFile counts as failure and is turned into
                        // an exception for the catch below.
                        if (LibImage.SaveImageFile(LibImage.ImageTypes.Png, strFilePath, MyData.ImageData) != 0)
                            throw new IOException();
                    }
                    catch (Exception ex)
                    {
                        // After the error is handled, an empty file is still created so the editor
                        // gets a real path.
                        HandleException(ex, false);

                        // 中身のないファイルを作成
                        using (var fs = System.IO.File.Create(strFilePath)) { fs.Close(); };
                    }
                }
                else
                {
                    //ファイルを編集
                    if (!string.IsNullOrEmpty(MyData.FileName))
                        strFilePath = Manager.File.GetLoadSaveFilePath(MyData.FileName);
                }


                //　exeを開く
                Manager.App.StartupImageEditor(strFilePath, out blnSearch);
                // StartupImageEditor sets blnSearch; when it is true the file is reloaded, with a
                // snapshot first so the change can be reported.
                if (blnSearch)
                {
                    CloneToBuffer();
                    // For a capture, this reads the temporary file before the finally block
                    // deletes it.
                    LoadImageProc(strFilePath);
                    NotifySourceDataChanged();
                }

            }
            catch (Exception ex)
            {
                // Errors from the whole operation reach HandleException with true, unlike the
                // false used in the inner save catch.
                HandleException(ex, true);
            }
            finally
            {
                //---------------------------
                //キャプチャ時に作成した一時ファイルを削除する
                //---------------------------
                if (blnCapture)
                {
                    // Runs even after an exception; in file mode nothing is deleted because the
                    // path is the user's own file.
                    Common.File.Library.DeleteFile(strFilePath);
                }
            }

        }
        #endregion

        #region btnPaintExe_CanExecute

        /// <summary>
        /// ペイント起動の実行可否判定
        /// </summary>
        private void PaintExeCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // 選択パネルのデータがNULLまたは、ファイル名にエラーがあったら使用不可
            if (MyData != null && !bteFileName.HasValidationError)
                e.CanExecute = true;
            else
                e.CanExecute = false;
        }

        #endregion

        #endregion

        #region chkIsFinenessRatio.......................................

        #region chkIsFinenessRatio_Updating

        /// <summary>
        /// Starts the aspect-ratio toggle by taking the undo snapshot.
        /// </summary>
        private void chkIsFinenessRatioUpdating(object sender, System.EventArgs e)
        {
            // Snapshot before the checkbox value is written.
            CloneToBuffer();
        }
        #endregion

        #region chkIsFinenessRatio_Updated

        /// <summary>
        /// チェックが変更されたら
        /// </summary>
        private void chkIsFinenessRatioUpdated(object sender, System.EventArgs e)
        {
            // Reports the toggle; the spin limits are recomputed the next time either spin editor
            // gets focus or is validated.
            NotifySourceDataChanged();
        }

        #endregion

        #endregion

        #region btnSizeUndo..............................................

        #region btnSizeUndo_Executed

        /// <summary>
        /// Sets height and width back to the image's pixel size and reports both as one change.
        /// </summary>
        private void SizeUndoCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Same condition as SizeUndoCommandCanExecute; with no valid pixel size nothing is
            // done.
            if (MyData.ImagePixelWidth <= 0 || MyData.ImagePixelHeight <= 0)
                return;

            // One snapshot covers both dimensions.
            CloneToBuffer();

            // Each value is set, validated against the freshly computed range, then pushed to the
            // source, height before width.
            spnHeight.Value = MyData.ImagePixelHeight;
            spnHeight.DoValidate();
            spnHeight.UpdateSource(false);

            // Width goes through the same steps; with the aspect ratio kept, validation uses the
            // limits derived from the image proportions.
            spnWidth.Value = MyData.ImagePixelWidth;
            spnWidth.DoValidate();
            spnWidth.UpdateSource(false);

            // A single notification for both changes, with the snapshot taken above as the old
            // value.
            NotifySourceDataChanged();
        }

        #endregion

        #region btnSizeUndo_CanExecute
        /// <summary>
        /// 本来のサイズ表示の実行可否判定
        /// </summary>
        private void SizeUndoCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Enabled only with bound data and a positive pixel width and height.
            if (MyData != null && MyData.ImagePixelWidth > 0 && MyData.ImagePixelHeight > 0)
                e.CanExecute = true;
            else
                e.CanExecute = false;
        }

        #endregion

        #endregion

        #region spnHeight

        #region spnHeight_GotFocus
        /// <summary>
        /// Refreshes the maximum when focus arrives, so it reflects the latest position and aspect
        /// setting before the user types.
        /// </summary>
        private void spnHeightGotFocus(object sender, RoutedEventArgs e)
        {
            // Recomputes the height maximum from the current position and aspect setting.
            SetHeightRange();
        }
        #endregion

        #region spnHeight_Validate

        /// <summary>
        /// 高さのValidate
        /// </summary>
        private void spnHeightValidate(object sender, ValidationEventArgs e)
        {
            // Before loading, no verdict is given, matching the guard in SetHeightRange.
            if (!this.IsLoaded) return; // 初回のDataContext設定では処理しない

            // Without data, no verdict is given.
            if (MyData == null) return;

            // Recompute first so the check below uses current limits.
            SetHeightRange();

            string message; // error message

            // Validates against the spin editor's own MinValue and MaxValue; out-of-range input is
            // a critical error.
            if (LibUI.ValidateNumber(e.Value, null, null, spnHeight.MinValue, spnHeight.MaxValue, GetString("ItemName.Height"), out message) != EnumValidateResult.OK)
            {
                e.IsValid = false;
                e.SetError(message, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical);
            }
            else
            {
                // A value inside the range is accepted.
                e.IsValid = true;
            }
        }
        #endregion

        #region spnHeight_Updating

        /// <summary>
        /// Snapshot before the new height is written.
        /// </summary>
        private void spnHeightUpdating(object sender, System.EventArgs e)
        {
            CloneToBuffer();
        }
        #endregion

        #region spnHeight_Updated

        /// <summary>
        /// 高さが変更されたら
        /// </summary>
        private void spnHeightUpdated(object sender, System.EventArgs e)
        {
            // Reports the height edit with the snapshot from spnHeightUpdating.
            NotifySourceDataChanged();
        }

        #endregion
        #endregion

        #region spnWidth

        #region spnWidth_GotFocus
        /// <summary>
        /// Refreshes the width maximum when the editor gets focus.
        /// </summary>
        private void spnWidthGotFocus(object sender, RoutedEventArgs e)
        {
            // Recomputes the width maximum from the current position and aspect setting.
            SetWidthRange();
        }
        #endregion

        #region spnWidth_Validate

        /// <summary>
        /// 幅のValidate
        /// </summary>
        private void spnWidthValidate(object sender, ValidationEventArgs e)
        {
            // Mirrors the height guards: no verdict before loading or without data.
            if (!this.IsLoaded) return; // 初回のDataContext設定では処理しない
            // Without data, no verdict is given.
            if (MyData == null) return;

            // Recompute first so the check uses current limits.
            SetWidthRange();

            string message; // error message
            // Validates against the spin editor's own range; out-of-range input is a critical
            // error.
            if (LibUI.ValidateNumber(e.Value, null, null, spnWidth.MinValue, spnWidth.MaxValue, GetString("ItemName.Width"), out message) != EnumValidateResult.OK)
            {
                e.IsValid = false;
                e.SetError(message, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical);
            }
            else
            {
                // A value inside the range is accepted.
                e.IsValid = true;
            }
        }
        #endregion

        #region spnWidth_Updating

        /// <summary>
        /// Snapshot before the new width is written.
        /// </summary>
        private void spnWidthUpdating(object sender, System.EventArgs e)
        {
            CloneToBuffer();
        }
        #endregion

        #region spnWidth_Updated

        /// <summary>
        /// 幅が変更されたら
        /// </summary>
        private void spnWidthUpdated(object sender, System.EventArgs e)
        {
            // Reports the width edit with the snapshot from spnWidthUpdating.
            NotifySourceDataChanged();
        }

        #endregion

        #endregion

        #endregion
    }
}
