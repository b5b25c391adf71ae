/*
 * Provides a folder picker that uses either the Windows API Code Pack CommonOpenFileDialog in
 * folder-picker mode or the WinForms FolderBrowserDialog, chosen by OS major version. Callers get
 * an instance from Create, may set Title, InitialDirectory and the other properties, call
 * ShowDialog, read FilePath after an OK result, and finally call Dispose to release the wrapped
 * dialog. Both subclasses find the start folder the same way: the explicit InitialDirectory, then
 * the folder Manager.File remembers for the dialog type, then that type's default folder. After a
 * confirmed choice they store the selected path back into Manager.File, so the next dialog of that
 * type starts there. Exceptions from these Manager calls are logged and do not stop the dialog.
 */
using System;
using System.Windows;
using System.Windows.Forms;
using Microsoft.WindowsAPICodePack.Dialogs;
using TELRIVIA.MLV5.Common.File;
using Application = System.Windows.Application;

namespace TELRIVIA.MLV5.Controls
{
    /// <summary>
    /// <c>CustomOpenFolderDialog</c> クラスは、サブクラスの抽象クラスです。
    /// 継承先には、<see cref="CustomOpenFolderDialogForVista7"/> と <see cref="CustomOpenFolderDialogForXp"/>、二つがあります。 
    /// </summary>
    public abstract class CustomOpenFolderDialog
    {
        #region フィールド

        /// <summary>
        /// Shared state for both subclasses; ShowNewFolderButton and RootFolder are applied only by
        /// the FolderBrowserDialog variant, and the CommonOpenFileDialog variant ignores them.
        /// </summary>
        protected string m_sTitle = "";
        protected string m_sFilePath = "";
        protected bool m_sShowNewFolderButton;
        protected string m_sInitialDirectory;
        protected System.Environment.SpecialFolder m_sRootFolder;

        #endregion

        #region プロパティ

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
        /// FilePath is set only after the user confirms a folder; a cancelled dialog leaves the
        /// previous value.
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
        /// ShowDialog also rewrites this value: it is filled from Manager.File when empty or
        /// missing, and set to the chosen folder after OK.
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

        public System.Environment.SpecialFolder RootFolder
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

        #endregion


        #region メソッド

        /// <summary>
        /// OS 種類 Vista7か XP か判断して、サブクラスを生成し、インスタンスを返却する
        /// </summary>
        /// <returns></returns>
        public static CustomOpenFolderDialog Create(EnumFileDialogType eFileDialogType)
        {
            // Version in VISTA7 (6.X) OR XP(5.X)
            OperatingSystem OsVersion = System.Environment.OSVersion;

            // XPの場合
            if (6 > OsVersion.Version.Major)
            {
                // A major version below 6 gets the FolderBrowserDialog variant; 6 and above, for
                // example 10, gets the CommonOpenFileDialog variant.
                return new CustomOpenFolderDialogForXp(eFileDialogType);
            }
            else
            {
                // 普通VISTA7を使用する
                try
                {
                    // Building this variant also creates the CommonOpenFileDialog in a field
                    // initializer; any exception from that is logged and the FolderBrowserDialog
                    // variant is returned instead.
                    return new CustomOpenFolderDialogForVista7(eFileDialogType);
                }
                catch (Exception oException)
                {
                    Manager.App.OutputExceptionLog(oException);

                    return new CustomOpenFolderDialogForXp(eFileDialogType);
                }
            }

        }

        /// <summary>
        /// 対話ダイアログを表示する
        /// </summary>
        /// <returns></returns>
        public abstract EnumResult ShowDialog(Window OwnerWindow);


        /// <summary>
        /// 実力したsender をクリアする
        /// </summary>
        public abstract void Dispose();

        #endregion
    }



    #region Vista/7 OS の場合

    /// <summary>
    /// Vista以降のフォルダ選択ダイアログ（<c>Microsoft.WindowsAPICodePack</c> ＤＬＬ内にある<c>CommonOpenFileDialog</c>）
    /// 今までの対話ダイアログはXP対応だが、より最新なデザイン、フォルダだけ表示するのなら、このダイアログのがお勧め
    /// </summary>
    internal class CustomOpenFolderDialogForVista7 : CustomOpenFolderDialog
    {
        // fields
        private CommonOpenFileDialog m_FileDialog = new CommonOpenFileDialog();
        /// <summary>
        /// Selects which folder memory in Manager.File the lookups and the update after a choice
        /// use.
        /// </summary>
        private EnumFileDialogType m_eFileDialogType;

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="eFileDialogType"></param>
        public CustomOpenFolderDialogForVista7(EnumFileDialogType eFileDialogType)
        {
            this.m_eFileDialogType = eFileDialogType;

            // Folder-picker mode makes the common file dialog select directories instead of files,
            // so FileName read after OK is a folder path.
            m_FileDialog.IsFolderPicker = true;
        }


        /// <summary>
        /// 対話オーバーライドメソッド
        /// フィールドの FileDialog インスタンスを使用して対話ダイアログを開く
        /// </summary>
        /// <param name="OwnerWindow"></param>
        /// <returns></returns>
        public override EnumResult ShowDialog(Window OwnerWindow)
        {
            // FileDialog の初期値設定
            SetPropertyToFileDialog(m_FileDialog);

            // 処理を中断する
            if (m_FileDialog.ShowDialog(OwnerWindow)
                .Equals(CommonFileDialogResult.Ok))// OK
            {
                // FileDialog から結果値を読み出す
                GetPropertyFromFileDialog(m_FileDialog);

                return EnumResult.OK;
            }
            else// キャンセル
            {
                // Any result other than Ok returns Cancel without touching FilePath or
                // InitialDirectory.
                return EnumResult.Cancel;
            }
        }


        /// <summary>
        /// 実例保有メモリを開放
        /// </summary>
        public override void Dispose()
        {
            // The wrapper does not implement IDisposable, so the owner must call this method
            // itself to release the dialog.
            m_FileDialog.Dispose();
        }


        /// <summary>
        /// 対話に必要な値を引数の 対話ダイアログインスタンスに設定する
        /// </summary>
        /// <param name="FileDialog"></param>
        private void SetPropertyToFileDialog(CommonOpenFileDialog FileDialog)
        {
            // Folder(InitialDirectory) を Manager から取得する
            if (string.IsNullOrEmpty(m_sInitialDirectory))
            {
                // An empty InitialDirectory falls back to the folder Manager.File remembers for
                // this dialog type.
                try
                {
                    m_sInitialDirectory = Manager.File.GetInitialFolder(m_eFileDialogType);
                }
                catch (Exception oException)
                {
                    Manager.App.OutputExceptionLog(oException);
                }
            }

            // 再度チェックする Manager は保持とあり取得した場合実ファルダが無い場合がある
            if (!System.IO.Directory.Exists(m_sInitialDirectory))
            {
                // Directory.Exists also returns false for null or empty paths, so this step covers
                // a failed or empty lookup above as well, replacing the path with the type's
                // default folder.
                try
                {
                    m_sInitialDirectory = Manager.File.GetDefaultFolder(m_eFileDialogType);
                }
                catch (Exception oException)
                {
                    Manager.App.OutputExceptionLog(oException);
                }
            }

            // If every source failed, the path becomes an empty string rather than null before it
            // reaches the dialog, where it serves as both initial directory and default file name.
            if (string.IsNullOrEmpty(m_sInitialDirectory))
            {
                m_sInitialDirectory = string.Empty;
            }

            // 初期位置
            FileDialog.InitialDirectory = m_sInitialDirectory;

            // ファイル名表示エリアに表示する（ファイルのパス）
            FileDialog.DefaultFileName = m_sInitialDirectory;

            // ダイアログタイトル
            FileDialog.Title = m_sTitle;
        }


        /// <summary>
        /// 対話ダイアログから選んだ結果を読み出す
        /// </summary>
        /// <param name="FileDialog"></param>
        private void GetPropertyFromFileDialog(CommonOpenFileDialog FileDialog)
        {
            // ここのアクセサは、OSのバージョンで異なる対話ダイアログからまとめて
            m_sFilePath = FileDialog.FileName;

            // Only a non-empty selection is remembered; the local InitialDirectory is updated
            // before the Manager call, so it changes even if saving to Manager.File fails.
            if (!string.IsNullOrEmpty(m_sFilePath))
            {
                // Managerが保持している初期パスプロパティを更新する
                try
                {
                    m_sInitialDirectory = m_sFilePath;

                    Manager.File.UpdateInitialFolder(m_eFileDialogType, m_sInitialDirectory);
                }
                catch (Exception oException)
                {
                    Manager.App.OutputExceptionLog(oException);
                }
            }
        }
    }

    #endregion


    #region Xp OS の場合

    /// <summary>
    /// Xpで実装されてきたフォルダ選択ダイアログ（<c>System.Windows.Forms</c> ＤＬＬ内にある<c>FolderBrowserDialog</c>）
    /// 新規フォルダ作成、ファイルサーチなどの機能が必要の場合はこれを使う
    /// </summary>
    internal class CustomOpenFolderDialogForXp : CustomOpenFolderDialog
    {
        // fields
        private FolderBrowserDialog m_FileDialog = new FolderBrowserDialog();
        private EnumFileDialogType m_eFileDialogType;

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="eFileDialogType"></param>
        public CustomOpenFolderDialogForXp(EnumFileDialogType eFileDialogType)
        {
            this.m_eFileDialogType = eFileDialogType;

        }


        /// <summary>
        /// 対話オーバーライドメソッド
        /// フィールドの FileDialog インスタンスを使用して対話ダイアログを開く
        /// </summary>
        /// <param name="OwnerWindow"></param>
        /// <returns></returns>
        public override EnumResult ShowDialog(Window OwnerWindow)
        {
            // FileDialog の初期値設定
            SetPropertyToFileDialog(m_FileDialog);

            // 処理を中断する
            if (m_FileDialog.ShowDialog(OwnerWindow as System.Windows.Forms.IWin32Window)
                .Equals(DialogResult.OK))// OK
            {
                // FileDialog から結果値を読み出す
                GetPropertyFromFileDialog(m_FileDialog);

                return EnumResult.OK;
            }
            else// キャンセル
            {
                // Same result mapping as the other variant: only DialogResult.OK reads back
                // SelectedPath.
                return EnumResult.Cancel;
            }
        }


        /// <summary>
        /// 実例保有メモリを開放
        /// </summary>
        public override void Dispose()
        {
            // Releases the FolderBrowserDialog; as with the other variant, the owner has to call
            // this.
            m_FileDialog.Dispose();
        }


        /// <summary>
        /// 対話に必要な値を引数の 対話ダイアログインスタンスに設定する
        /// </summary>
        /// <param name="FileDialog"></param>
        private void SetPropertyToFileDialog(FolderBrowserDialog FileDialog)
        {
            // Folder(InitialDirectory) を Manager から取得する
            if (string.IsNullOrEmpty(m_sInitialDirectory))
            {
                // Same start-folder resolution as the CommonOpenFileDialog variant: the explicit
                // path, then the remembered folder, then the default folder if the path does not
                // exist, then an empty string.
                try
                {
                    m_sInitialDirectory = Manager.File.GetInitialFolder(m_eFileDialogType);
                }
                catch (Exception oException)
                {
                    Manager.App.OutputExceptionLog(oException);
                }
            }

            // 再度チェックする Manager は保持とあり取得した場合実ファルダが無い場合がある
            if (!System.IO.Directory.Exists(m_sInitialDirectory))
            {
                try
                {
                    m_sInitialDirectory = Manager.File.GetDefaultFolder(m_eFileDialogType);
                }
                catch (Exception oException)
                {
                    Manager.App.OutputExceptionLog(oException);
                }
            }

            if (string.IsNullOrEmpty(m_sInitialDirectory))
            {
                m_sInitialDirectory = string.Empty;
            }

            // 初期位置
            FileDialog.SelectedPath = m_sInitialDirectory;

            // ルートフォルダ
            FileDialog.RootFolder = m_sRootFolder;

            // ダイアログのタイトル
            FileDialog.Description = m_sTitle;

            // 新規フォルダを作成ボタン表示するかどうか
            FileDialog.ShowNewFolderButton = m_sShowNewFolderButton;
        }


        /// <summary>
        /// 対話ダイアログから選んだ結果を読み出す
        /// </summary>
        /// <param name="FileDialog"></param>
        private void GetPropertyFromFileDialog(FolderBrowserDialog FileDialog)
        {
            // ここのアクセサは、OSのバージョンで異なる対話ダイアログからまとめて
            m_sFilePath = FileDialog.SelectedPath;

            // SelectedPath becomes both FilePath and the remembered folder for this dialog type,
            // just as FileName does in the other variant.
            if (!string.IsNullOrEmpty(m_sFilePath))
            {
                // Managerが保持している初期パスプロパティを更新する
                try
                {
                    m_sInitialDirectory = m_sFilePath;

                    Manager.File.UpdateInitialFolder(m_eFileDialogType, m_sInitialDirectory);
                }
                catch (Exception oException)
                {
                    Manager.App.OutputExceptionLog(oException);
                }
            }
        }
    }

    #endregion
}
