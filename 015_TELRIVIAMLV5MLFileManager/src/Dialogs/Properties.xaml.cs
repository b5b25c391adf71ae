/*
 * A properties dialog for one FileViewModel taken from DataContext, which must be set before load
 * because MyData is dereferenced without a null check. On load it fills the title, guide text,
 * editable name, ml-file-manager location with forward slashes, large icon, update time and sync
 * status from that item. The editor's Validate handler checks the typed name through
 * LibUI.ValidateString and marks failures as warnings. The OK handler refuses to close while the
 * name is empty or carries that validation error. For a file whose extension changes, it asks for
 * confirmation, and declining closes the dialog with DialogResult false instead of true.
 */
using System;
using System.Drawing;
using System.IO;

using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Validation;

using TELRIVIA.MLV5.Common.MLFileManager;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.MLFileManager.Windows;

namespace TELRIVIA.MLV5.MLFileManager.Dialogs
{
    /// <summary>
    /// Properties.xaml の相互作用ロジック
    /// </summary>
    public partial class Properties : ThemedWindowBase
    {
        #region プライベート プロパティ

        /// <summary>
        /// マイデータ
        /// </summary>
        private FileViewModel MyData
        {
            // Yields null when DataContext is unset or is another type; the members below use it
            // unchecked.
            get => DataContext as FileViewModel;
        }

        #endregion
        #region public プロパティ


        /// <summary>
        /// 表示名
        /// </summary>
        public string DisplayName
        {
            // Returns the editor's Text, while the empty check in btnOK_Click reads EditText
            // instead.
            get => txtDisplayName.Text;
        }

        /// <summary>
        /// 表示名が編集不可かどうかを取得します
        /// </summary>
        public bool DisplayNameIsReadOnly
        {
            // The name can be edited only when all three hold: the item's status is Pending (marked for download), it
            // is not a system folder, and admin mode is on.
            get => MyData.FileSyncStatus != FileSyncStatus.Pending || MyData.IsSystemFolder() || !IsAdminMode;
        }

        /// <summary>
        /// 管理者モードフラグ
        /// </summary>
        public bool IsAdminMode { get; set; }

        #endregion
        #region コンストラクタ

        /// <summary>
        /// Propertiesクラスのインスタンスを初期化します
        /// </summary>
        public Properties()
        {
            InitializeComponent();
        }

        #endregion
        #region イベント ハンドラ

        /// <summary>
        /// OKボタンをクリックした時の処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOK_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Starts as true and is set to false only when the extension prompt is declined; the
            // dialog closes either way once the checks pass.
            bool? dialogResult = true;

            // 表示名が入力されているか
            if (string.IsNullOrEmpty(txtDisplayName.EditText))
            {
                // The item type word is passed as a format argument, so one message text serves
                // both files and folders.
                string itemType = MyData.IsFile ? GetString("ItemType.File") : GetString("ItemType.Folder");
                MessageBoxBase.ShowWarnningLevelMessage(GetString("MessageBoxText.W_DisplayNameEmpty", itemType), System.Windows.MessageBoxButton.OK);

                // Focus is queued so that it lands in the name box after the warning closes; the
                // early return keeps the dialog open.
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    txtDisplayName.Focus();
                }));
                return;
            }

            // 禁止文字が含まれている
            if (txtDisplayName.HasValidationError)
            {
                // An empty name was handled above, so this uses the type-error text that
                // txtDisplayName_Validate sets for every failure other than Empty.
                MessageBoxBase.ShowWarnningLevelMessage(MyData.IsFile ? GetString("TooltipText.FileNameTypeError") : GetString("TooltipText.FolderNameTypeError"), System.Windows.MessageBoxButton.OK);
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    txtDisplayName.Focus();
                }));
                return;
            }

            // ファイルの場合
            if (MyData.IsFile)
            {
                // Path.GetExtension keeps the dot, so "Report.TXT" yields ".TXT". The
                // case-insensitive comparison then treats a change in case alone as no change, and
                // a name with no dot yields an empty string.
                string newExtension = Path.GetExtension(DisplayName);
                if (!string.Equals(MyData.Extension, newExtension, StringComparison.InvariantCultureIgnoreCase))
                {
                    // 拡張子が変更された場合は、確認メッセージを表示する
                    if (MessageBoxBase.ShowWarnningLevelMessage(GetString("MessageBoxText.W_ExtensionChanged"), System.Windows.MessageBoxButton.YesNo) != System.Windows.MessageBoxResult.Yes)
                    {
                        // いいえの場合は、表示名変更出来ない
                        dialogResult = false;
                    }
                }
            }

            // False here only means the extension prompt was declined; folders and files with an
            // unchanged or confirmed extension close with true.
            DialogResult = dialogResult;
            Close();
        }

        /// <summary>
        /// Loadedイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ThemedWindowBase_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // タイトルにdisplayNameを含める
            Title = GetString("Window.Title", MyData.DisplayName);

            // 変更方法を説明するテキスト
            ctlContent.GuideText = GetString("ItemHeader.GuideText", MyData.IsFile ? GetString("ItemType.File") : GetString("ItemType.Folder"));

            // アイテムの表示名
            txtDisplayName.Text = MyData.DisplayName;

            // アイテムのフォルダの場所
            txtLocation.Text = $"{EnumUriSchemeType.ml_file_manager.ToDescription()}{EnumUriSchemeType.ml_file_manager.ToUriString()}{MyData.RelativePath.Replace('\\', '/')}";

            // アイテムのアイコン
            Image image = CardViewExplorerIconManager.GetPropertyIconByte(MyData.BreadcrumbPath, false, SizeIcon.Large, false).BytesToImage();
            // The icon bytes go to a drawing image and then to a WPF bitmap source. The update
            // time below stays blank while syncing or when UpdatedDate is DateTime.MinValue, and
            // otherwise shows in local time with the short "g" format.
            imgItemIcon.Source = image.ImageToBitmapSource();

            // 更新日時
            this.lblUpdatedDateTime.Content = MyData.FileSyncStatus == FileSyncStatus.Syncing ? string.Empty : MyData.UpdatedDate == DateTime.MinValue ? string.Empty : MyData.UpdatedDate.ToLocalTime().ToString("g");

            // 同期ステータス
            this.lblSyncStatus.Content = MyData.FileSyncStatusString;

        }

        /// <summary>
        /// 表示名の検証
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtDisplayName_Validate(object sender, ValidationEventArgs e)
        {
            // The rule allows at least 1 character and at most the editor's MaxLength; file name
            // characters are checked.
            EnumValidateResult result = LibUI.ValidateString(e.Value, false, 1, txtDisplayName.MaxLength, EnumValidateType.FileName, GetString("PropertyName.DisplayName"), out string message);

            // エラー以外の場合、検証は成功
            if (result != EnumValidateResult.OK)
            {
                // 未入力
                if (result == EnumValidateResult.Empty)
                {
                    // Empty gets its own file or folder wording, and every other non-OK result
                    // falls through to the type-error text.
                    message = MyData.IsFile ? GetString("TooltipText.FileNameEmpty") : GetString("TooltipText.FolderNameEmpty");
                }
                else
                {
                    message = MyData.IsFile ? GetString("TooltipText.FileNameTypeError") : GetString("TooltipText.FolderNameTypeError");
                }

                // The error set here is what btnOK_Click later sees through HasValidationError.
                e.IsValid = false;
                e.SetError(message, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
                return;
            }

            // Any OK result clears a previous error, letting the OK button close the dialog.
            e.IsValid = true;
        }

        /// <summary>
        /// ヘルプボタンをクリックした時の処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnHelp_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // A failure while showing help goes to HandleException rather than escaping the
            // handler.
            try
            {
                // ヘルプを表示する
                Manager.App.ShowHelp(HelpId);
            }
            catch (Exception ex)
            {
                // 例外を処理する
                HandleException(ex);
            }
        }
        #endregion
    }
}
