/*
 * Offers a folder picker in two forms behind one abstract type. Create returns a wrapper around
 * the Windows API Code Pack CommonOpenFileDialog in folder mode. It returns the Windows Forms
 * FolderBrowserDialog wrapper instead when the OS major version is below 6 or building the first
 * form throws. Callers set the base properties, then call ShowDialog, which copies them into the
 * wrapped dialog and shows it. On OK it writes the chosen folder to FilePath and InitialDirectory,
 * so the next call opens there. Dispose releases the wrapped dialog.
 */
using System;

namespace TELRIVIA.MLV5.Controls
{
    using System.Windows;
    using System.IO;
    using Microsoft.WindowsAPICodePack.Dialogs;

    using TELRIVIA.MLV5.Common;
    using TELRIVIA.MLV5.Common.File;

    /// <summary>
    /// The abstract class of the CustomOpenFolderDialog class.<br></br>
    /// the CustomOpenFolderDialog クラスの抽象クラスの定義です。<br></br>
    /// </summary>
    public abstract class CustomOpenFolderDialog
    {
        /// <summary>
        /// タイトルのプロパティーの記録先です。
        /// </summary>
        protected string m_sTitle = "";
        /// <summary>
        /// ディレクトリのプロパティーの記録先です。
        /// </summary>
        protected string m_sFilePath = "";
        /// <summary>
        /// 新しいフォルダ-ボタンの表示指定のプロパティーの記録先です。
        /// </summary>
        protected bool m_sShowNewFolderButton;
        /// <summary>
        /// 初期指定のプロパティーの記録先です。
        /// </summary>
        protected string m_sInitialDirectory;
        /// <summary>
        /// ルートフォルダーのプロパティーの記録先です。
        /// </summary>
        protected Environment.SpecialFolder m_sRootFolder;

        /// <summary>
        /// ファイルダイアログを表示する。
        /// </summary>
        /// <returns>ダイアログボックスの戻り値</returns>
        public abstract EnumResult ShowDialog(System.Windows.Window OwnerWindow);

        /// <summary>
        /// リソースの解放処理を実行する
        /// </summary>
        public abstract void Dispose();

        /// <summary>
        /// ダイアログボックスのタイトル属性を取得・設定する
        /// </summary>
        public string Title
        {
            get
            {
                return m_sTitle;
            }
            set
            {
                m_sTitle = value;
            }
        }

        /// <summary>
        /// ディレクトリを取得・設定する
        /// </summary>
        public string FilePath
        {
            get
            {
                return m_sFilePath;
            }
            set
            {
                m_sFilePath = value;
            }
        }

        /// <summary>
        /// ダイアログに「新しいフォルダ-ボタン」の表示指定を取得・設定する
        /// </summary>
        /// <value>true: 表示、false: 非表示</value>
        public bool ShowNewFolderButton
        {
            get
            {
                return m_sShowNewFolderButton;
            }
            set
            {
                m_sShowNewFolderButton = value;
            }
        }

        /// <summary>
        /// ダイアログの初期ディレクトリを取得・設定する
        /// </summary>
        public string InitialDirectory
        {
            get
            {
                return m_sInitialDirectory;
            }
            set
            {
                m_sInitialDirectory = value;
            }
        }

        /// <summary>
        /// ダイアログのルートフォルダーを取得・設定する
        /// </summary>
        public Environment.SpecialFolder RootFolder
        {
            get
            {
                return m_sRootFolder;
            }
            set
            {
                m_sRootFolder = value;
            }
        }

        /// <summary>
        /// ファイルダイアログを生成する。<br></br>
        /// XPまたは、Vista、7環境でフォームに応じたダイアログの参照を生成して返す。
        /// </summary>
        /// <returns>生成したファイルダイアログ</returns>
        public static CustomOpenFolderDialog Create(EnumFileDialogType eFileDialogType)
        {
            // Below major version 6 the XP form is returned without trying the other one; from 6
            // on, any exception while building the Vista7 form also falls back to the XP form.
            OperatingSystem osInfo = Environment.OSVersion;

            // OSがXPならフォームも強制的にXPとする
            if (6 > osInfo.Version.Major)
            {
                return new CustomOpenFolderDialogForXp(eFileDialogType);
            }
            try
            {
                return new CustomOpenFolderDialogForVista7(eFileDialogType);
            }
            catch (Exception)
            {
                return new CustomOpenFolderDialogForXp(eFileDialogType);
            }
        }
    }

    /// <summary>
    /// フォルダー参照ダイアログの動作クラスです。
    /// </summary>
    internal class CustomOpenFolderDialogForVista7 : CustomOpenFolderDialog
    {
        // フォルダー参照ダイアログのプロパティーを設定
        // Set the properties for openting folder-dialog.
        Microsoft.WindowsAPICodePack.Dialogs.CommonOpenFileDialog m_FileDialog = new Microsoft.WindowsAPICodePack.Dialogs.CommonOpenFileDialog();

        /// <summary>
        /// フォルダー参照ダイアログの種別（オプション指定用）
        /// </summary>
        EnumFileDialogType m_eFileDialogType;

        /// <summary>
        /// フォルダー参照ダイアログのコンストラクタです。
        /// </summary>
        public CustomOpenFolderDialogForVista7(EnumFileDialogType eFileDialogType)
        {
            this.m_eFileDialogType = eFileDialogType;
            // Folder mode makes FileName return the chosen folder instead of a file path.
            this.m_FileDialog.IsFolderPicker = true;
        }

        /// <summary>
        /// フォルダー参照ダイアログを表示します。
        /// </summary>
        /// <returns>OK / Cancel</returns>
        public override EnumResult ShowDialog(Window OwnerWindow)
        {
            this.SetPropertyToFileDialog(this.m_FileDialog);
            CommonFileDialogResult iResult = this.m_FileDialog.ShowDialog(OwnerWindow);
            // Only an Ok result copies the selection back; any other result leaves FilePath and
            // InitialDirectory unchanged.
            if (iResult.Equals(CommonFileDialogResult.Ok))
            {
                this.GetPropertyFromFileDialog(this.m_FileDialog);
                return EnumResult.OK;
            }
            return EnumResult.Cancel;
        }

        /// <summary>
        /// リソースの解放処理を実行します。
        /// </summary>
        public override void Dispose()
        {
            // Releases the CommonOpenFileDialog created with this object.
            this.m_FileDialog.Dispose();
        }

        /// <summary>
        /// フォルダー参照ダイアログのプロパティーにプロパティーの値を書き込みます。
        /// </summary>
        /// <param name="FileDialog"></param>
        private void SetPropertyToFileDialog(CommonOpenFileDialog FileDialog)
        {
            // 存在チェック
            if (!Directory.Exists(this.m_sInitialDirectory))
            {
                // Directory.Exists is false for null, empty and missing folders, so after these
                // checks the start folder is never null. Only the start folder and Title reach
                // this dialog; RootFolder and ShowNewFolderButton are not copied.
                this.m_sInitialDirectory = string.Empty;
            }
            if (string.IsNullOrEmpty(this.m_sInitialDirectory))
            {
                this.m_sInitialDirectory = string.Empty;
            }

            // 初期ディレクトリー
            FileDialog.InitialDirectory = this.m_sInitialDirectory;

            // 既定のファイル名
            FileDialog.DefaultFileName = this.m_sInitialDirectory;
            // The title bar display character.
            FileDialog.Title = this.m_sTitle;
        }

        /// <summary>
        /// フォルダー参照ダイアログのプロパティーからプロパティーの値を取得し、プロパティーに書き込みします。
        /// </summary>
        /// <param name="FileDialog"></param>
        private void GetPropertyFromFileDialog(CommonOpenFileDialog FileDialog)
        {
            // FileName holds the chosen folder; a non-empty one also becomes the start folder for
            // the next ShowDialog.
            this.m_sFilePath = FileDialog.FileName;

            // 指定したディレクトリを格納
            if (!string.IsNullOrEmpty(this.m_sFilePath))
            {
                try
                {
                    this.m_sInitialDirectory = this.m_sFilePath;
                }
                catch (Exception)
                {
                }
            }
        }
    }

    /// <summary>
    /// フォルダー参照ダイアログの動作クラスです
    /// </summary>
    internal class CustomOpenFolderDialogForXp: CustomOpenFolderDialog
    {
        // フォルダー参照ダイアログのプロパティーを設定
        // Set the properties for openting folder-dialog.
        System.Windows.Forms.FolderBrowserDialog m_FileDialog = new System.Windows.Forms.FolderBrowserDialog();

        /// <summary>
        /// フォルダー参照ダイアログの種別（オプション指定用）
        /// </summary>
        EnumFileDialogType m_eFileDialogType;

        /// <summary>
        /// フォルダー参照ダイアログのコンストラクタです。
        /// </summary>
        public CustomOpenFolderDialogForXp(EnumFileDialogType eFileDialogType)
        {
            this.m_eFileDialogType = eFileDialogType;
        }

        /// <summary>
        /// フォルダー参照ダイアログを表示します。
        /// </summary>
        /// <returns>OK / Cancel</returns>
        public override EnumResult ShowDialog(Window OwnerWindow)
        {
            this.SetPropertyToFileDialog(this.m_FileDialog);
            // OwnerWindow goes through an as-cast to the Windows Forms owner interface; when the
            // window does not implement it the cast gives null and the dialog is shown without an
            // explicit owner.
            System.Windows.Forms.DialogResult iResult = this.m_FileDialog.ShowDialog(OwnerWindow as System.Windows.Forms.IWin32Window);
            if (iResult.Equals(System.Windows.Forms.DialogResult.OK))
            {
                this.GetPropertyFromFileDialog(this.m_FileDialog);
                return EnumResult.OK;
            }
            return EnumResult.Cancel;
        }

        /// <summary>
        /// リソースの解放処理を実行します。
        /// </summary>
        public override void Dispose()
        {
            this.m_FileDialog.Dispose();
        }

        /// <summary>
        /// フォルダー参照ダイアログのプロパティーにプロパティーの値を書き込みます。
        /// </summary>
        /// <param name="FileDialog"></param>
        private void SetPropertyToFileDialog(System.Windows.Forms.FolderBrowserDialog FileDialog)
        {
            // 存在チェック
            if (!Directory.Exists(this.m_sInitialDirectory))
            {
                // A null, empty or missing start folder becomes an empty string before it is used
                // as SelectedPath.
                this.m_sInitialDirectory = string.Empty;
            }
            if (string.IsNullOrEmpty(this.m_sInitialDirectory))
            {
                this.m_sInitialDirectory = string.Empty;
            }

            // 選択されたディレクトリを取得または設定する
            FileDialog.SelectedPath = this.m_sInitialDirectory;
            // ルートフォルダーを取得または設定する設定する
            FileDialog.RootFolder = this.m_sRootFolder;
            // 表示するテキストを取得または設定する
            FileDialog.Description = this.m_sTitle;
            // 新しいフォルダ-ボタンの表示指定の値を取得は設定する
            FileDialog.ShowNewFolderButton = this.m_sShowNewFolderButton;
        }

        /// <summary>
        /// フォルダー参照ダイアログのプロパティーからプロパティーの値を取得し、プロパティーに書き込みします。
        /// </summary>
        /// <param name="FileDialog"></param>
        private void GetPropertyFromFileDialog(System.Windows.Forms.FolderBrowserDialog FileDialog)
        {
            // SelectedPath holds the chosen folder; a non-empty one is also kept as the start
            // folder for the next ShowDialog.
            this.m_sFilePath = FileDialog.SelectedPath;

            // 指定したディレクトリを格納
            if (!string.IsNullOrEmpty(this.m_sFilePath))
            {
                try
                {
                    this.m_sInitialDirectory = this.m_sFilePath;
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
