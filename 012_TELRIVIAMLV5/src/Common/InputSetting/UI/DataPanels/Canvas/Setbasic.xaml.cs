/*
 * Edits a canvas's display settings (grid display and spacing, background colour, background image
 * file and layout, and input order) on the DisplaySettings object that the parent panel supplies
 * as DataContext. Every editor uses the same two-step pattern. Its Updating handler clones the
 * current settings into the undo buffer before the new value lands, and its Updated handler passes
 * that snapshot and the changed data to Manager.InputSetting.SettingChanged. Notifications are
 * held back until the control has loaded and while the parent panel is replacing its data. When an
 * editor gains keyboard focus, help text built from resources appears in the parent panel's
 * description area, and the default text returns when focus leaves.
 */
namespace TELRIVIA.MLV5.Common.InputSetting.UI.DataPanels.Canvas
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    using DevExpress.Xpf.Editors;
    using DevExpress.XtraEditors.DXErrorProvider;

    using TELRIVIA.MLV5.Common.App;
    using TELRIVIA.MLV5.Controls;

    using DisplaySettings = TELRIVIA.MLV5.Common.Input.Data.DisplaySettings;
    /// <summary>
    /// 編集対象領域設定
    /// </summary>
    public partial class SetBasic
        :DataPanelContentBase
    {
        #region - Constants -
        /// <summary>
        /// Resource keys passed to GetString. The Description keys feed the focus help text, and
        /// the rest supply the image-failure warning, the file dialog title and the item names that
        /// validation messages use.
        /// </summary>
        private class Const
        {
            public struct ResourceKeys
            {
                public struct Description
                {
                    public struct GridDisp
                    {
                        public const string Title = "Description.GridDisp.Title";
                        /// <summary>
                        /// Fetched with the panel title as an extra GetString argument, so the text
                        /// can name the panel being edited.
                        /// </summary>
                        public const string Content = "Description.GridDisp.Content";
                    }

                    public struct GridInterval
                    {
                        public const string Title = "Description.GridInterval.Title";
                        /// <summary>
                        /// Fetched with three arguments (panel title, slider minimum, slider
                        /// maximum), so the stated range always follows the slider's own bounds.
                        /// </summary>
                        public const string Content = "Description.GridInterval.Content";
                    }

                    public struct BackColor
                    {
                        public const string Title = "Description.BackColor.Title";
                        public const string Content = "Description.BackColor.Content";
                    }
                    public struct CheckImage
                    {
                        public const string Title = "Description.CheckImageDisp.Title";
                        public const string Content = "Description.CheckImageDisp.Content";
                    }
                    public struct ImageFileName
                    {
                        public const string Title = "Description.ImageFileName.Title";
                        public const string Content = "Description.ImageFileName.Content";
                    }
                    public struct ImageLayout
                    {
                        public const string Title = "Description.ImageLayout.Title";
                        public const string Content = "Description.ImageLayout.Content";
                    }
                    public struct InputOrder
                    {
                        public const string Title = "Description.InputOrder.Title";
                        /// <summary>
                        /// Fetched without the panel title, unlike the grid, colour and image
                        /// descriptions.
                        /// </summary>
                        public const string Content = "Description.InputOrder.Content";
                    }
                    public struct InputOrderAutoSet
                    {
                        public const string Title = "Description.InputOrderAutoSet.Title";
                        public const string Content = "Description.InputOrderAutoSet.Content";
                    }
                    public struct Default
                    {
                        public const string Content = "Default.DescriptionContent";
                    }
                }
                public struct MessageBoxText
                {
                    /// <summary>
                    /// Shown only when an image load fails and reports an error message. The dialog
                    /// shows this fixed text, not the loader's own message.
                    /// </summary>
                    public const string W_ImageFailed = "MessageBoxText.W_ImageFailed";
                }
                public struct FileDialog
                {
                    public struct Image
                    {
                        public const string Title = "FileDialog.Image.Title";
                    }
                }
                public struct ItemName
                {
                    /// <summary>
                    /// Passed to the validators as the item name, so their warning messages name
                    /// the field that failed.
                    /// </summary>
                    public const string GridInterval = "ItemName.GridInterval";
                    public const string FileName = "ItemName.ImageFile";
                }
            }
        }
        #endregion

        #region - Class Variables -

        // 初回ロード済みフラグ
        private bool m_bInitialLoad;

        // DataContext変更フラグ
        private bool m_bDataContextChanged;

        // 親データパネル
        private Panel m_oParentPanel;

        // 逆操作用バッファ
        private DisplaySettings m_oUndoBuffer;

        #endregion - Class Variables -

        #region - コマンド定義 -
        /// <summary>
        /// 投入指示順自動設定コマンド
        /// </summary>
        public static RoutedCommand InputOrderAutoSetCommand = new RoutedCommand();
        #endregion - コマンド定義 -

        #region - Class Events -

        #endregion - Class Events -

        #region - Constructors -
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="oParentPanel">データパネル</param>
        public SetBasic(Panel oParentPanel)
        {
            this.InitializeComponent();

            // Kept so that description updates and the UpdatingDataContext check in
            // NotifySourceDataChanged go to the owning panel.
            this.m_oParentPanel = oParentPanel;
            // Stored in a dependency property because most description texts receive it as an
            // argument.
            this.PanelTitle = oParentPanel.Title;

            // Makes the parent's data the source for the bound editors and for MyData. Every
            // snapshot and change notification works on this object.
            this.DataContext = oParentPanel.Data;

            // Builds the layout combo choices from the EnumCanvasImageLayout values through a
            // shared helper. The private setter means only this constructor fills the list.
            ImageLayoutItems = DisplayStringAttributeInputSetting.CreateComboBoxEditItemsForEnum(typeof(EnumCanvasImageLayout));
        }
        #endregion - Constructors -

        #region - Public Methods -
        #endregion - Public Methods -

        #region - Protected Methods -
        #endregion - Protected Methods -

        #region - Class Methods -
        #endregion - Class Methods -

        #region - Properties -
        /// <summary>
        /// イメージ配置方法選択肢
        /// </summary>
        public List<ComboBoxEditItem> ImageLayoutItems
        {
            // GetValue returns object, so the stored list is cast back. It is null until the
            // constructor has set it.
            get { return (List<ComboBoxEditItem>)this.GetValue(ImageLayoutItemsProperty); }
            private set { this.SetValue(ImageLayoutItemsProperty, value); }
        }
        /// <summary>
        /// イメージ配置方法選択肢のDependencyProperty
        /// </summary>
        public static readonly DependencyProperty ImageLayoutItemsProperty 
            = DependencyProperty.Register("ImageLayoutItems"
                                         , typeof(List<ComboBoxEditItem>)
                                         , typeof(SetBasic)
                                         , new PropertyMetadata());

        /// <summary>
        /// データソース
        /// </summary>
        private DisplaySettings MyData
        {
            // The as-cast yields null when DataContext is missing or of another type, which is why
            // the DataContextChanged handler checks for null before snapshotting.
            get { return this.DataContext as DisplaySettings; }
        }

        /// <summary>
        /// パネルのタイトル
        /// </summary>
        private string PanelTitle
        {
            // Returns string.Empty when never set, because the property metadata declares that
            // default.
            get { return this.GetValue(PanelTitleProperty) as string; }
            set { this.SetValue(PanelTitleProperty, value); }
        }
        #endregion - Properties -

        #region - Dependency properties -
        /// <summary>
        /// パネルのタイトルを指定するためのDependencyProperty
        /// </summary>
        private static readonly DependencyProperty PanelTitleProperty 
            = DependencyProperty.Register("PanelTitle"
                                         , typeof(string)
                                         , typeof(SetBasic)
                                         , new PropertyMetadata(string.Empty));
        #endregion - Dependency properties -

        #region - Event Handlers -
        /// <summary>
        /// ロード時イベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControlLoaded(object sender, RoutedEventArgs e)
        {
            // From here on NotifySourceDataChanged forwards changes, so updates raised during the
            // initial binding before Loaded are not reported.
            this.m_bInitialLoad = true;
            this.m_bDataContextChanged = true;
        }

        /// <summary>
        /// コントロールフォーカス時イベント(マウス押下時と、タブ操作によるフォーカス時)
        /// </summary>
        /// <param name="sender">イベント送出オブジェクト</param>
        /// <param name="e">イベント引数</param>
        private void UIElement_IsKeyboardFocusWithinChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // NewValue is true when focus has moved into the sender and false when it has left.
            // Any editor losing focus restores the default description.
            if ((bool)e.NewValue)
            {
                //フォーカスが当たって入る的状態
                if (ReferenceEquals(sender, this.chkGrid))
                {
                    // Each branch picks the title and content keys for the focused editor. A
                    // sender that matches none of the branches leaves the description unchanged.
                    string sTitle = this.GetString(Const.ResourceKeys.Description.GridDisp.Title);
                    string sDescription = this.GetString(Const.ResourceKeys.Description.GridDisp.Content, this.PanelTitle);
                    this.ShowDescription(sTitle, sDescription);
               }
               else if (ReferenceEquals(sender, this.sldGridSpan))
               {
                   string sTitle = this.GetString(Const.ResourceKeys.Description.GridInterval.Title);
                   // For example, with a slider range of 1 to 100 the content is formatted with
                   // the panel title, 1 and 100, so the help text quotes the slider's actual
                   // limits.
                   string sDescription = this.GetString(Const.ResourceKeys.Description.GridInterval.Content, this.PanelTitle, sldGridSpan.Minimum, sldGridSpan.Maximum);
                   this.ShowDescription(sTitle, sDescription);
               }
               else if (ReferenceEquals(sender, this.popupColorEdit))
               {
                   string sTitle = this.GetString(Const.ResourceKeys.Description.BackColor.Title);
                   string sDescription = this.GetString(Const.ResourceKeys.Description.BackColor.Content, this.PanelTitle);
                   this.ShowDescription(sTitle, sDescription);
               }
               else if (ReferenceEquals(sender, this.chkImage))
               {
                   string sTitle = this.GetString(Const.ResourceKeys.Description.CheckImage.Title);
                   string sDescription = this.GetString(Const.ResourceKeys.Description.CheckImage.Content, this.PanelTitle);
                   this.ShowDescription(sTitle, sDescription);
               }
               else if (ReferenceEquals(sender, this.bteImageFileName))
               {
                   string sTitle = this.GetString(Const.ResourceKeys.Description.ImageFileName.Title);
                   string sDescription = this.GetString(Const.ResourceKeys.Description.ImageFileName.Content, this.PanelTitle);
                   this.ShowDescription(sTitle, sDescription);
               }
               else if (ReferenceEquals(sender, this.drpImageLayout))
               {
                   string sTitle = this.GetString(Const.ResourceKeys.Description.ImageLayout.Title);
                   string sDescription = this.GetString(Const.ResourceKeys.Description.ImageLayout.Content, this.PanelTitle);
                   this.ShowDescription(sTitle, sDescription);
               }
               else if (ReferenceEquals(sender, this.tglOrder))
               {
                   string sTitle = this.GetString(Const.ResourceKeys.Description.InputOrder.Title);
                   // The input order texts are requested without the panel title.
                   string sDescription = this.GetString(Const.ResourceKeys.Description.InputOrder.Content);
                   this.ShowDescription(sTitle, sDescription);
               }
               else if (ReferenceEquals(sender, this.btnAuto))
               {
                   string sTitle = this.GetString(Const.ResourceKeys.Description.InputOrderAutoSet.Title);
                   string sDescription = this.GetString(Const.ResourceKeys.Description.InputOrderAutoSet.Content);
                   this.ShowDescription(sTitle, sDescription);
               }
            }
            else
            {
                //フォーカスが外れて出る的状態
                this.ShowDescription();
            }
        }
        #endregion - Event Handlers -

        #region - Data Panel Event Handlers -

        /// <summary>
        /// データソースの変更時の処理
        /// </summary>
        /// <param name="sender">イベント送出オブジェクト</param>
        /// <param name="e">イベント引数</param>
        void UserControlDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Cleared on every data swap, while UserControlLoaded sets it back to true.
            this.m_bDataContextChanged = false;

            // Returning here keeps CloneToBuffer from running against a null source.
            if (this.MyData == null)
            {
                //アップデートで正式に失敗したときなどはここに来る
                return;
            }
            // Seeds the undo buffer with a copy of the new data, so the buffer matches the current
            // source before any edit is made.
            this.CloneToBuffer();
        }

        /// <summary>
        /// データソースの更新前の処理
        /// </summary>
        /// <param name="sender">イベント送出オブジェクト</param>
        /// <param name="e">イベント引数</param>
        private void chkGridUpdating(object sender, EventArgs e)
        {           
            // Snapshot taken before the checkbox value is written, so the buffer holds the
            // pre-change state that the Updated handler reports.
            this.CloneToBuffer();
        }

        /// <summary>
        /// データソースの変更通知時の処理
        /// </summary>
        /// <param name="sender">イベント送出オブジェクト</param>
        /// <param name="e">イベント引数</param>
        private void chkGridUpdated(object sender, EventArgs e)
        {
            //確定する
            this.NotifySourceDataChanged();
        }
 
        /// <summary>
        /// Validate時の処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void sldGridSpanValidate(object sender, ValidationEventArgs e)
        {
            // Validation runs only while keyboard focus is inside this control, so values that
            // arrive while focus is elsewhere are accepted without checks.
            if (this.IsKeyboardFocusWithin)
            {
                //ユーザー操作の時だけバリデート対象
                string sMessage;
                // Checks e.Value against the slider's Minimum and Maximum. For example, with
                // bounds 5 and 50, typing 60 gives a non-OK result and the value is rejected with
                // sMessage.
                EnumValidateResult oValidResult = LibUI.ValidateDoubleNumber(e.Value, null,
                                                     null, this.sldGridSpan.Minimum, this.sldGridSpan.Maximum,
                                                     this.GetString(Const.ResourceKeys.ItemName.GridInterval), out sMessage);
                if (EnumValidateResult.OK != oValidResult)
                {
                    e.IsValid = false;
                    // The error is raised at warning level and carries the validator's own message
                    // text.
                    e.SetError(sMessage, ErrorType.Warning);
                }
                else
                {
                    e.IsValid = true;
                }
            }
        }

        /// <summary>
        /// データソースの更新前の処理
        /// </summary>
        /// <param name="sender">イベント送出オブジェクト</param>
        /// <param name="e">イベント引数</param>
        private void sldGridSpanUpdating(object sender, EventArgs e)
        {
            // Same snapshot step as the other Updating handlers. The buffer is overwritten on each
            // edit, so it holds only the state before the latest change.
            this.CloneToBuffer();
        }

        /// <summary>
        /// データソースの変更通知時の処理
        /// </summary>
        /// <param name="sender">イベント送出オブジェクト</param>
        /// <param name="e">イベント引数</param>
        private void sldGridSpanUpdated(object sender, EventArgs e)
        {
            //確定する
            this.NotifySourceDataChanged();
        }

        /// <summary>
        /// データソースの更新前の処理
        /// </summary>
        /// <param name="sender">イベント送出オブジェクト</param>
        /// <param name="e">イベント引数</param>
        private void popupColorEditUpdating(object sender, EventArgs e)
        {
            // Snapshot of the settings before the new colour is applied.
            this.CloneToBuffer();
        }

        /// <summary>
        /// データソースの変更通知時の処理
        /// </summary>
        /// <param name="sender">イベント送出オブジェクト</param>
        /// <param name="e">イベント引数</param>
        private void popupColorEditUpdated(object sender, EventArgs e)
        {
            //確定する
            this.NotifySourceDataChanged();
        }

        /// <summary>
        /// イメージ描画チェックボックス更新前イベント
        /// </summary>
        /// <param name="sender">イベント送出オブジェクト</param>
        /// <param name="e">イベント引数</param>
        private void chkImageUpdating(object sender, EventArgs e)
        {
            // Snapshot of the settings before the image display flag changes.
            this.CloneToBuffer();
        }
        /// <summary>
        /// イメージ描画チェックボックス更新通知時イベント
        /// </summary>
        /// <param name="sender">イベント送出オブジェクト</param>
        /// <param name="e">イベント引数</param>
        private void chkImageUpdated(object sender, EventArgs e)
        {
            //確定する
            this.NotifySourceDataChanged();
        }

        /// <summary>
        /// イメージファイル名テキストボックス更新前イベント
        /// </summary>
        /// <param name="sender">イベント送出オブジェクト</param>
        /// <param name="e">イベント引数</param>
        private void ImageFileNameUpdating(object sender, EventArgs e)
        {
            // Cloned before ClearImage or LoadImage runs, so the undo buffer keeps the previous
            // image state.
            CloneToBuffer();
            // A null or empty file name means the image is cleared instead of loaded.
            if ((this.bteImageFileName.EditValue == null) || (String.IsNullOrEmpty(this.bteImageFileName.EditValue.ToString())))
            {
                //イメージファイル名がなければ適用の際にイメージは削除
                MyData.DisplayImageSettings.ClearImage();
            }
            else
            {
                //ファイルを読み込もうと試みる
                Boolean bLoadSt = false;
                String sLastErrorMessage = String.Empty;
                try
                {
                    // LoadImage reports success as its return value and fills sLastErrorMessage on
                    // failure.
                    bLoadSt = MyData.DisplayImageSettings.LoadImage(out sLastErrorMessage, this.bteImageFileName.EditValue.ToString());
                }
                catch (Exception oExc)
                {
                    // On an exception the image is cleared so no partly loaded state remains. The
                    // exception goes to HandleException with false, and its message is kept so the
                    // warning below still fires.
                    MyData.DisplayImageSettings.ClearImage();
                    this.HandleException(oExc, false);
                    sLastErrorMessage = oExc.Message;
                }

                // The warning appears only when the load failed and a message exists. A failed
                // load that returns an empty message shows no dialog.
                if (!bLoadSt && !(String.IsNullOrEmpty(sLastErrorMessage)))
                {
                    MessageBoxBase.ShowWarnningLevelMessage
                        (Text: this.GetString(Const.ResourceKeys.MessageBoxText.W_ImageFailed));
                }
            }
        }

        /// <summary>
        /// データソースの変更通知時の処理
        /// </summary>
        /// <param name="sender">イベント送出オブジェクト</param>
        /// <param name="e">イベント引数</param>
        void ImageFileNameUpdated(object sender, EventArgs e)
        {
            //確定する
            this.NotifySourceDataChanged();
        }

        /// <summary>
        /// ファイル名の[]ボタンコントロール既定のボタンクリック時イベント
        /// </summary>
        /// <param name="sender">イベント送出オブジェクト</param>
        /// <param name="e">イベント引数</param>
        private void bteImageFileNameDefaultButtonClick(object sender, RoutedEventArgs e)
        {
            App.EnumFileReferenceLocation enRefLocation;
            // Reads the configured reference location, which the next check may override.
            Manager.File.GetFileReferenceLocation(out enRefLocation);
            // Only the Elrorex application type honours the configured reference location. Every
            // other type always browses the local file system.
            if(Manager.App.ApplicationType != EnumApplicationType.MLDesign)
            {
                // For any application type other than MLDesign, the local file dialog is used
                // whatever the configuration says.
                enRefLocation = EnumFileReferenceLocation.Local;
            }
            // Location values other than Local and Server fall through with no action.
            switch (enRefLocation)
            {
                case EnumFileReferenceLocation.Local:
                    //ローカル
                    TELRIVIA.MLV5.Controls.CustomOpenFileDialog oDig 
                        = TELRIVIA.MLV5.Controls.CustomOpenFileDialog.Create
                                (TELRIVIA.MLV5.Common.File.EnumFileDialogType.SelectImage);
                    oDig.Title = GetString(Const.ResourceKeys.FileDialog.Image.Title);
                    // Pre-fills the dialog with the absolute form of the current path. A
                    // non-string EditValue becomes null through the as-cast.
                    oDig.FileName = Manager.File.GetAbsoluteFilePath(this.bteImageFileName.EditValue as string);
                    oDig.Filter = LibUI.GetLoadImageFileFilterString();
                    // The dialog is owned by the window hosting this control, and only an OK
                    // result changes the editor.
                    EnumResult enResult = oDig.ShowDialog(Window.GetWindow(this));
                    if (enResult == EnumResult.OK)
                    {
                        this.bteImageFileName.EditValue = oDig.FileName;
                        // After the editor text is replaced, UpdateSource is called on the editor
                        // so the chosen path is pushed on and not only shown.
                        this.bteImageFileName.UpdateSource(false, false);
                    }

                    break; 
                case EnumFileReferenceLocation.Server:
                    //サーバ
                    var oOpenFileResult = Manager.File.OpenFromServer(EnumFileType.Unknown, true, false);
                    if (oOpenFileResult.Item1 == EnumResult.OK)
                    {
                        this.bteImageFileName.EditValue = oOpenFileResult.Item2;
                        this.bteImageFileName.UpdateSource(false, false);
                    }
                    break;
            }
        }

        /// <summary>
        /// Validate時の処理
        /// </summary>
        /// <param name="sender">イベント送出オブジェクト</param>
        /// <param name="e">イベント引数</param>
        private void bteImageFileNameValidate(object sender, ValidationEventArgs e)
        {
            // Validation is skipped when there is no data or the file state is Closed, and the
            // event arguments are left unchanged.
            if (this.MyData == null || Manager.File.OpenState == File.EnumOpenState.Closed)
            {
                return;
            }
            string sMessage;
            // The value is checked as a string of length 0 up to the editor's MaxLength, using the
            // ExistedFilePathConvert validation type.
            EnumValidateResult oValidResult = LibUI.ValidateString(e.Value, false, 0, this.bteImageFileName.MaxLength,
                                                 EnumValidateType.ExistedFilePathConvert, this.GetString(Const.ResourceKeys.ItemName.FileName), out sMessage);
            // An Empty result counts as valid, so clearing the name is allowed.
            // ImageFileNameUpdating then clears the image.
            if ((oValidResult != EnumValidateResult.OK) && (oValidResult != EnumValidateResult.Empty))
            {
                e.IsValid = false;
                e.SetError(sMessage, ErrorType.Warning);
            }
            else
            {
                e.IsValid = true;
            }
        }

        /// <summary>
        /// イメージ配置更新前イベント
        /// </summary>
        /// <param name="sender">イベント送出オブジェクト</param>
        /// <param name="e">イベント引数</param>
        private void ImageLayoutUpdating(object sender, EventArgs e)
        {
            // Snapshot of the settings before the layout choice is applied.
            this.CloneToBuffer();
        }
        /// <summary>
        /// イメージ配置更新通知時イベント
        /// </summary>
        /// <param name="sender">イベント送出オブジェクト</param>
        /// <param name="e">イベント引数</param>
        private void ImageLayoutUpdated(object sender, EventArgs e)
        {
            //確定する
            this.NotifySourceDataChanged();
        }

        /// <summary>
        /// 入力順トグル更新前イベント
        /// </summary>
        /// <param name="sender">イベント送出オブジェクト</param>
        /// <param name="e">イベント引数</param>
        private void tglOrderUpdating(object sender, EventArgs e)
        {
           // Snapshot of the settings before the input order toggle changes.
           this.CloneToBuffer();
        }

        /// <summary>
        /// 入力順トグル更新通知時イベント
        /// </summary>
        /// <param name="sender">イベント送出オブジェクト</param>
        /// <param name="e">イベント引数</param>
        private void tglOrderUpdated(object sender, EventArgs e)
        {
            //確定する
            this.NotifySourceDataChanged();
        }

        /// <summary>
        /// 入力指示順自動設定クリックハンドラです。
        /// </summary>
        /// <param name="sender">このイベントを発生させたオブジェクトへの参照</param>
        /// <param name="e">イベントにより渡されるデータ</param>
        private void InputOrderAutoSetCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // The reordering work is delegated to the input setting manager. This panel only
            // triggers it.
            Manager.InputSetting.AutoInputOrder();
        }

        /// <summary>
        /// 入力指示順自動設定操作可否ハンドラです。
        /// </summary>
        /// <param name="sender">このイベントを発生させたオブジェクトへの参照</param>
        /// <param name="e">イベントにより渡されるデータ</param>
        private void InputOrderAutoSetCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // 入力指示順自動設定操作可否
            e.CanExecute = true;
        }

        #endregion - Data Panel Event Handlers -

        #region - Private Methods -

        /// <summary>
        /// 説明欄（中）を更新
        /// </summary>
        /// <param name="sTitle">表示するタイトル文字列</param>
        /// <param name="sDescription">表示する内容文字列</param>
        private void ShowDescription(string sTitle, string sDescription)
        {
            //パネルにも設定
            m_oParentPanel.ShowDescription(sTitle, sDescription);
        }

        /// <summary>
        /// デフォルトの説明欄（中）を更新
        /// 例えばキャンセルなどの場合等に用いる。
        /// </summary>
        private void ShowDescription()
        {
            //Panelにも指定
            m_oParentPanel.ShowDescription();
        }

        /// <summary>
        /// バッファ処理を行います。
        /// </summary>
        private void CloneToBuffer()
        {
            // Clone returns object, so the copy is cast back. Each call replaces the previous
            // buffer.
            this.m_oUndoBuffer = this.MyData.Clone() as DisplaySettings;
        }

        /// <summary>
        /// 設定が変更された旨を親WindowとMainWindowに通知します。
        /// </summary>
        private void NotifySourceDataChanged()
        {
            // Changes arriving before UserControlLoaded has run are dropped, so the initial
            // binding does not create undo entries.
            if (!this.m_bInitialLoad)
            {
                //初回ロード時にもしもデータの更新が行われているならそれは正しくない処理。
                return;
            }

            // While the parent panel is swapping its DataContext, rebinding updates are not
            // reported as user edits.
            if (this.m_oParentPanel.UpdatingDataContext)
            {
                //別のパネルでDataContextの更新中は通知しない。
                return;
            }
            
            //逆操作用バッファと新値を同時に通知する
            Manager.InputSetting.SettingChanged(this.m_oUndoBuffer, MyData);
        }

        #endregion - Private Methods -
    }
}
