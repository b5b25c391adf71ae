/*
 * Keeps a loaded layout or global file together with its path, its open stream and the last write
 * time seen on disk, so a cached copy is reused only while the file is unchanged. MLFileInfo reads
 * the timestamp when constructed and again whenever MLFile is replaced. ArrayOfMLFileInfo finds an
 * entry by path, and GetAndValidateMLFileInfo compares the current timestamp with the stored one,
 * dropping the entry from the list whenever a check fails.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;

using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Common.File.Data;

namespace TELRIVIA.MLV5.Common.Print
{
    /// <summary>
    /// Layoutファイル・Globalファイルの情報を保持し、確実な更新チェックを行う為のクラス
    /// </summary>
    public class MLFileInfo
    {
        #region 変数
        /// <summary>
        /// レイアウトファイルパス
        /// </summary>
        private string m_sFilePath;

        /// <summary>
        /// ファイル情報(ビジネスロジック)
        /// </summary>
        private MLFile m_oMLFile;

        /// <summary>
        /// ファイルストリーム
        /// </summary>
        private FileStream m_oFileStream;

        /// <summary>
        /// ファイルストリームを破棄を許可するかどうか
        /// </summary>
        private bool m_bAllowDisposeFileStream;

        /// <summary>
        /// 最終更新時刻
        /// </summary>
        private DateTime? m_oLastWriteTime;

        #endregion
        
        /// <summary>
        /// 印刷時に使用する各フィルの設定情報
        /// </summary>
        private MLFileSettings m_oMLFileSettings;

        /// <summary>
        /// Layoutファイル・Globalファイルの情報を保持し、確実な更新チェックを行う為のクラスのコンストラクタ
        /// </summary>
        /// <param name="sFilePath">レイアウトファイルパス</param>
        /// <param name="oMLFile">ファイル情報(ビジネスロジック)</param>
        /// <param name="oFileStream">ファイルストリーム</param>
        public MLFileInfo(string sFilePath, MLFile oMLFile, FileStream oFileStream)
        {
            this.m_sFilePath = sFilePath;
            this.m_oMLFile = oMLFile;
            this.m_oFileStream = oFileStream;
            // This overload always marks the stream as allowed to be disposed.
            this.m_bAllowDisposeFileStream = true;
            // The path must be assigned before this call, because the timestamp read depends on
            // m_sFilePath.
            this.GetLastWriteTime();
        }

        /// <summary>
        /// Layoutファイル・Globalファイルの情報を保持し、確実な更新チェックを行う為のクラスのコンストラクタ
        /// </summary>
        /// <param name="sFilePath">レイアウトファイルパス</param>
        /// <param name="oMLFile">ファイル情報(ビジネスロジック)</param>
        /// <param name="oFileStream">ファイルストリーム</param>
        /// <param name="bAllowDisposeFileStream">ファイルストリームを破棄を許可するかどうか</param>
        public MLFileInfo(string sFilePath, MLFile oMLFile, FileStream oFileStream, bool bAllowDisposeFileStream)
        {
            this.m_sFilePath = sFilePath;
            this.m_oMLFile = oMLFile;
            this.m_oFileStream = oFileStream;
            this.m_bAllowDisposeFileStream = bAllowDisposeFileStream;
            this.GetLastWriteTime();
        }

        /// <summary>
        /// 印刷時に使用する各フィルの設定情報
        /// </summary>
        public MLFileSettings MLFileSettings
        {
            get { return this.m_oMLFileSettings; }
            set { this.m_oMLFileSettings = value; }
        }

        /// <summary>
        /// レイアウトファイルパス
        /// </summary>
        public string FilePath
        {
            get { return this.m_sFilePath; }
        }

        /// <summary>
        /// ファイル情報(ビジネスロジック)
        /// </summary>
        public MLFile MLFile
        {
            get { return this.m_oMLFile; }
            set
            {
                this.m_oMLFile = value;
                // Replacing the file object re-reads the timestamp; if the file is missing at that
                // moment, the previous timestamp is kept rather than cleared.
                this.GetLastWriteTime();
            }
        }

        /// <summary>
        /// ファイルストリーム
        /// </summary>
        public FileStream FileStream
        {
            get { return this.m_oFileStream; }
        }

        /// <summary>
        /// ファイルストリームを破棄を許可するかどうか
        /// </summary>
        public bool AllowDisposeFileStream
        {
            get { return this.m_bAllowDisposeFileStream; }
        }

        /// <summary>
        /// 最終更新時刻
        /// </summary>
        public DateTime? LastWriteTime
        {
            // Null when no read ever stored a time. Because the current time is then never equal
            // to it, GetAndValidateMLFileInfo treats such an entry as stale.
            get { return this.m_oLastWriteTime; }
        }

        /// <summary>
        /// 二重に設定されないように、メソッドに分割
        /// </summary>
        private void GetLastWriteTime()
        {
            // Any exception while checking or reading is swallowed, so construction never fails
            // here and the field keeps its earlier value.
            try
            {
                if (string.IsNullOrEmpty(this.m_sFilePath))
                {
                    return;
                }

                if (!System.IO.File.Exists(this.m_sFilePath))
                {
                    return;
                }

                // The nullable result is stored as it is, so a null result replaces an earlier
                // time.
                this.m_oLastWriteTime = Library.TryGetLastWriteTime(this.m_sFilePath);
            }
            catch
            {
                // 起こり得るエラーとしては、<br />
                // ファイルロック
                // 何かしらの理由で読取り権限がない場合
                // ドライブ構成の変更で、指定したファイルがなくなった場合
            }
        }
    }

    /// <summary>
    /// 各ファイル情報の、配列クラス
    /// </summary>
    public class ArrayOfMLFileInfo : List<MLFileInfo>
    {
        /// <summary>
        /// ファイルパスからMLFileInfoクラスを取得
        /// </summary>
        /// <param name="sFilePath">ファイルパス</param>
        /// <returns>成功時のみ値を返す</returns>
        public MLFileInfo GetMLFileInfo(string sFilePath)
        {
            // Returns the first entry whose path Library.EqualsFilePath considers equal, or null;
            // when paths repeat, later entries are never returned.
            return this.Where((oInfo) => { return Library.EqualsFilePath(oInfo.FilePath, sFilePath); }).FirstOrDefault();
        }

        /// <summary>
        /// ファイルパスからMLFileInfoクラスを取得し、確実な更新チェックを確認する。
        /// </summary>
        /// <param name="sFilePath">ファイルパス</param>
        /// <returns>成功時のみ値を返す</returns>
        public MLFileInfo GetAndValidateMLFileInfo(string sFilePath)
        {
            // bDispose stays true on every early return, so the finally block removes the entry
            // after each failed check; it turns false only when the entry passes.
            bool bDispose = true;
            MLFileInfo oMLFileInfo = null;
            try
            {
                // When no entry is found, oMLFileInfo stays null and the finally block removes
                // nothing.
                oMLFileInfo = this.GetMLFileInfo(sFilePath);
                if (oMLFileInfo == null)
                {
                    return null;
                }

                if (string.IsNullOrEmpty(oMLFileInfo.FilePath))
                {
                    return null;
                }

                if (!System.IO.File.Exists(oMLFileInfo.FilePath))
                {
                    return null;
                }

                // Example: a stored time of 10:00:00 against a current 10:05:00 removes the entry
                // and returns null, while equal times keep it and return it.
                DateTime? oLastWriteTime = Library.TryGetLastWriteTime(oMLFileInfo.FilePath);
                if (!oLastWriteTime.HasValue || oLastWriteTime != oMLFileInfo.LastWriteTime)
                {
                    return null;
                }

                bDispose = false;
                return oMLFileInfo;
            }
            finally
            {

                // Removal only drops the entry from the list; its FileStream is not closed here.
                if (oMLFileInfo != null && this.Contains(oMLFileInfo) && bDispose)
                {
                    this.Remove(oMLFileInfo);
                }
            }
        }
    }
}
