/*
 * A rename dialog for one FileViewModel given to the public constructor, which rejects null and
 * makes it the DataContext. On load it focuses the name box and selects a span the length of the
 * current name, without the extension when the name is a file's. OK closes with false when the new
 * name equals the old one ignoring case. It closes with true only when Manager.Windows.CanDoRename
 * accepts the name. In every other case it keeps the dialog open and reselects the typed name. The
 * caller reads NewItemName after a true result.
 */
using System;
using System.IO;

using TELRIVIA.MLV5.Common.MLFileManager;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.MLFileManager.Windows;

namespace TELRIVIA.MLV5.MLFileManager.Dialogs
{
    /// <summary>
    /// Rename.xaml の相互作用ロジック
    /// </summary>
    public partial class Rename : ThemedWindowBase
    {
        #region プライベート プロパティ

        /// <summary>
        /// 対象のアイテム
        /// </summary>
        private FileViewModel Item
        {
            // Null only if DataContext is later replaced by something else; the public constructor
            // sets it, so the handlers use it unchecked.
            get => DataContext as FileViewModel;
        }
        #endregion
        #region コンストラクタ

        /// <summary>
        /// Renameクラスのインスタンスを初期化します
        /// </summary>
        private Rename()
        {
            // Private, so an instance can be built only through the overload that takes an item.
            InitializeComponent();
        }

        /// <summary>
        /// Renameクラスのインスタンスを初期化します
        /// </summary>
        /// <param name="item"></param>
        public Rename(FileViewModel item) : this()
        {
            // A null item throws ArgumentNullException before the title is set.
            DataContext = item ?? throw new ArgumentNullException(nameof(item));
            Title = GetString("Window.Title");
        }

        #endregion
        #region public プロパティ
        /// <summary>
        /// 変更後の名前
        /// </summary>
        public string NewItemName
        {
            // Returns the raw text box content, not trimmed.
            get { return txtNewItemName.Text; }
        }
        #endregion
        #region イベント ハンドラ

        /// <summary>
        /// Loadedイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ThemedWindowBase_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                // アイテム名をフォーカスする
                FocusItemName(Item.DisplayName);
            }
            catch (Exception ex)
            {
                // 例外を処理する
                HandleException(ex);
            }
        }

        /// <summary>
        /// ヘルプボタンををクリックした時の処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnHelp_Click(object sender, System.Windows.RoutedEventArgs e)
        {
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

        /// <summary>
        /// OKボタンをクリックした時の処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOK_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                // Becomes true only from the CanDoRename call, so every warning branch ends by
                // reselecting the typed name.
                bool can = false;
                char[] invalidFileNameChars = Path.GetInvalidFileNameChars();
                if (string.IsNullOrWhiteSpace(txtNewItemName.Text))
                {
                    // Whitespace-only text counts as empty.
                    MessageBoxBase.ShowWarnningLevelMessage(GetString("MessageBoxText.W_ItemNameIsEmpty"), System.Windows.MessageBoxButton.OK);
                    can = false;
                }
                else if (string.Equals(Item.DisplayName, txtNewItemName.Text, StringComparison.InvariantCultureIgnoreCase))
                {
                    // 変更後が変更前と同じ場合、キャンセル扱い
                    DialogResult = false;
                    // Case-only edits count as unchanged, so renaming "Report.txt" to "report.TXT"
                    // closes as a cancel with DialogResult false.
                    Close();
                }
                else if (txtNewItemName.Text.IndexOfAny(invalidFileNameChars) >= 0)
                {
                    // Shown when the text contains any character from
                    // Path.GetInvalidFileNameChars.
                    MessageBoxBase.ShowWarnningLevelMessage(GetString("MessageBoxText.W_ItemNameIsInvalid"), System.Windows.MessageBoxButton.OK);
                    can = false;
                }
                else
                {
                    // Only names that pass the checks above reach CanDoRename, and its result
                    // alone decides whether the dialog closes with true.
                    can = Manager.Windows.CanDoRename(Item, txtNewItemName.Text, true, escKeyPressed: false);
                }

                if (can)
                {
                    DialogResult = true;
                    Close();
                }
                else
                {
                    // Selects the typed name again, minus its extension when CommonIO.IsFile
                    // accepts it, so the user can correct it directly.
                    FocusItemName(txtNewItemName.Text);
                }
            }
            catch (Exception ex)
            {
                // 例外を処理する
                HandleException(ex);
            }
        }

        #endregion

        #region プライベート メソッド

        /// <summary>
        /// アイテム名をフォーカスする
        /// </summary>
        private void FocusItemName(string itemName)
        {
            string name = itemName;
            // For "report.txt" accepted as a file, the selection covers "report", 6 characters,
            // and leaves ".txt" unselected.
            if (!string.IsNullOrWhiteSpace(name) && CommonIO.IsFile(name))
            {
                // ファイルの場合は、拡張子を除いた文字列を対象にする
                name = Path.GetFileNameWithoutExtension(itemName);
            }

            txtNewItemName.Focus();
            // The selection always starts at index 0 and spans name.Length characters of the text
            // box.
            txtNewItemName.Select(0, name.Length);
        }

        #endregion
    }
}
