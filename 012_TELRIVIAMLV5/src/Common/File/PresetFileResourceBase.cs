using System;
using System.IO;

using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.Preset.Data;

namespace TELRIVIA.MLV5.Common.File
{
    /// <summary>
    /// 登録値（プリセット）用のファイルリソースの基底クラスです。
    /// レイアウト（ソート）ファイルと、その登録値データファイル（同じフォルダの .mlpslx / .mlpsfx、
    /// FieldSettings.xml と RecordData.csv の zip）を扱います。
    /// </summary>
    public abstract class PresetFileResourceBase : IDisposable
    {
        #region 変数
        /// <summary>
        /// 登録値データファイルのパス（OpenDataFile で決まる）
        /// </summary>
        protected string m_sDataFilePath;

        private readonly string m_sMLFilePath;
        private readonly EnumFileType m_eMLFileType;
        private FileStream m_oMLFileStream;
        private MLFile m_oMLFile;
        private MLEdit m_oMLEdit;
        private FieldSettings m_oFieldSettings;
        private bool m_bIsDataFileCreateNew;
        private bool m_bIsDisposed;
        #endregion

        #region 構築/消滅
        /// <param name="MLFilePath">レイアウト（ソート）ファイルのパス</param>
        /// <param name="MLFileType">ファイル種別（Layout または Sort）</param>
        protected PresetFileResourceBase(string MLFilePath, EnumFileType MLFileType)
        {
            m_sMLFilePath = MLFilePath;
            m_eMLFileType = MLFileType;
            // Stays empty until OpenDataFile picks the path.
            m_sDataFilePath = string.Empty;
        }

        public virtual void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// リソースの解放を行います（レイアウトファイルを閉じる）。
        /// </summary>
        /// <param name="bDisposing">明示的な解放か</param>
        protected virtual void Dispose(bool bDisposing)
        {
            // A second Dispose does nothing.
            if (m_bIsDisposed)
            {
                return;
            }
            m_bIsDisposed = true;

            // The stream is closed only on an explicit Dispose.
            if (bDisposing && m_oMLFileStream != null)
            {
                Library.CloseMLFile(m_oMLFileStream);
                m_oMLFileStream = null;
            }
        }
        #endregion

        #region プロパティ
        /// <summary>レイアウト（ソート）ファイルのパス</summary>
        public string MLFilePath
        {
            get { return m_sMLFilePath; }
        }

        /// <summary>ファイル種別</summary>
        public EnumFileType MLFileType
        {
            get { return m_eMLFileType; }
        }

        /// <summary>開いているレイアウトファイルのストリーム</summary>
        public FileStream MLFileStream
        {
            get { return m_oMLFileStream; }
        }

        /// <summary>読み込んだレイアウトファイル</summary>
        public MLFile MLFile
        {
            get { return m_oMLFile; }
            set { m_oMLFile = value; }
        }

        /// <summary>レイアウトの文字コードの編集クラス（LoadMLFile で作る）</summary>
        public MLEdit MLEdit
        {
            get { return m_oMLEdit; }
        }

        /// <summary>登録値のフィールド設定</summary>
        public FieldSettings FieldSettings
        {
            get { return m_oFieldSettings; }
            set { m_oFieldSettings = value; }
        }

        /// <summary>レイアウトファイルを編集中か</summary>
        public bool IsEditingMLFile { get; set; }

        /// <summary>登録値データファイルのパス</summary>
        public string DataFilePath
        {
            get { return m_sDataFilePath; }
        }

        /// <summary>登録値データファイルがまだない（新規作成）か</summary>
        public bool IsDataFileCreateNew
        {
            get { return m_bIsDataFileCreateNew; }
        }
        #endregion

        #region メソッド
        /// <summary>
        /// レイアウトファイルを開きます（編集モード）。
        /// </summary>
        /// <exception cref="System.IO.IOException">開けなかった場合。</exception>
        public void OpenMLFile()
        {
            // Calling again keeps the stream already open.
            if (m_oMLFileStream != null)
            {
                return;
            }
            string sError;
            // Opened in Edit mode and held open, so SaveMLFile can write back through the same
            // stream.
            m_oMLFileStream = Library.OpenMLFile(m_sMLFilePath, EnumOpenMode.Edit, out sError);
            if (m_oMLFileStream == null)
            {
                throw new IOException(sError);
            }
        }

        /// <summary>
        /// 開いたレイアウトファイルを読み込みます。
        /// </summary>
        /// <exception cref="System.IO.IOException">読み込めなかった場合。</exception>
        public void LoadMLFile()
        {
            string sError;
            // Reads from the stream opened by OpenMLFile, so OpenMLFile must be called first.
            MLFile oMLFile = Library.LoadMLFile(m_oMLFileStream, out sError);
            if (oMLFile == null)
            {
                throw new IOException(sError);
            }
            m_oMLFile = oMLFile;
            // MLEdit follows the file's code page and is rebuilt on every load.
            m_oMLEdit = new MLEdit(oMLFile.CodePageName);
        }

        /// <summary>
        /// レイアウトファイルを開いたストリームに保存します。
        /// </summary>
        /// <exception cref="System.IO.IOException">保存できなかった場合。</exception>
        public void SaveMLFile()
        {
            string sError;
            // Any result other than OK is thrown as an IOException.
            if (Library.SaveMLFile(m_oMLFileStream, m_oMLFile, out sError) != EnumSaveResult.OK)
            {
                throw new IOException(sError);
            }
        }

        /// <summary>
        /// 登録値データファイルを決めます（ファイルがなければ新規作成として扱う）。
        /// </summary>
        public void OpenDataFile()
        {
            // Sort gets the sort data file; every other type gets the layout data file.
            m_sDataFilePath = (m_eMLFileType == EnumFileType.Sort)
                ? PresetDataFile.GetPresetSortFilePath(m_sMLFilePath)
                : PresetDataFile.GetPresetLayoutFilePath(m_sMLFilePath);
            // Existence is checked only here; a file created later is not noticed until this runs
            // again.
            m_bIsDataFileCreateNew = !System.IO.File.Exists(m_sDataFilePath);
        }

        /// <summary>
        /// 登録値データファイルを一時フォルダに解凍します。
        /// </summary>
        /// <returns>解凍したフォルダ（呼び出し元で削除する）</returns>
        protected string UnzipDataFile()
        {
            // Each call uses a new temp folder, which the caller must delete.
            string sFolder = Library.GetNewTempFolder();
            string sError;
            if (!Library.CreateFolder(sFolder, out sError))
            {
                throw new IOException(sError);
            }
            // Extracts the field settings and the record data into the folder.
            LibZip.ExtractAll(m_sDataFilePath, sFolder);
            return sFolder;
        }

        /// <summary>
        /// 一時フォルダのフィールド設定と登録値を登録値データファイルに圧縮します。
        /// </summary>
        /// <param name="sFolder">FieldSettings.xml と RecordData.csv のあるフォルダ</param>
        protected void ZipDataFile(string sFolder)
        {
            LibZip.CreateZip(m_sDataFilePath, sFolder);
            // After a successful save, later loads unzip the file instead of starting empty.
            m_bIsDataFileCreateNew = false;
        }

        /// <summary>
        /// 登録値データファイルを読み込みます。
        /// </summary>
        public abstract void LoadDataFile();

        /// <summary>
        /// 登録値データファイルに保存します。
        /// </summary>
        public abstract void SaveDataFile();
        #endregion
    }
}
