/*
 * Writes outgoing byte data to a file while presenting the same members as the other Communication
 * types. Open creates a write-only FileStream from FileName and WritingMode. Output writes and
 * flushes through that stream, and Close releases it and clears the field so a later Open can
 * create a new one. The status and input members do no I/O and return fixed values. Open errors
 * become a CommunicationException carrying a negative code, while Output and Close report failure
 * only through their return values.
 */
using System;
using System.IO;

namespace TELRIVIA.MLV5.Common.Component
{
    /// <summary>
    /// File通信クラス。
    /// </summary>
    class CommunicationFile : Communication
    {
        #region メンバ変数

        // ファイルストリーム
        private FileStream fileStream;

        // ファイルPATH
        private string fileNameValue;

        // 上書きモード
        private WritingModes writingModeValue;

        #endregion

        #region プロパティ

        /// <summary>
        /// ファイルPATH。
        /// </summary>
        public string FileName
        {
            get { return this.fileNameValue; }
            // Changing FileName or WritingMode while a stream is open has no effect until Close
            // and the next Open.
            set { this.fileNameValue = value; }
        }

        /// <summary>
        /// ファイル書き込みモード。
        /// </summary>
        public WritingModes WritingMode
        {
            get { return this.writingModeValue; }
            set { this.writingModeValue = value; }
        }

        #endregion Propertys

        #region 公開メソッド

        /// <summary>
        /// オープン。
        /// </summary>
        public override void Open()
        {

            // Open does nothing while a stream exists, so a second call keeps the first file and
            // mode.
            if (this.fileStream == null)
            {
                try
                {
                    // Overwrite maps to FileMode.Create, which truncates an existing file or
                    // creates it. Append maps to FileMode.Append, which creates the file if needed
                    // and places writes at its end.
                    FileMode fileMode = this.WritingMode == WritingModes.Overwrite ? FileMode.Create : FileMode.Append;
                    this.fileStream = new FileStream(this.FileName, fileMode, FileAccess.Write);
                }
                catch (UnauthorizedAccessException ex)
                {
                    // The codes are -1 for denied access, -2 for an invalid path argument such as
                    // an empty FileName, and -3 for I/O failures, including a missing directory;
                    // other exception types pass through unchanged.
                    throw new CommunicationException(ex.Message, -1);
                }
                catch (ArgumentException ex)
                {
                    throw new CommunicationException(ex.Message, -2);
                }
                catch (IOException ex)
                {
                    throw new CommunicationException(ex.Message, -3);
                }
            }
        }

        /// <summary>
        /// クローズ。
        /// </summary>
        public override bool Close()
        {
            bool ret = true;

            try
            {
                // Calling Close when no stream exists still returns true.
                if (this.fileStream != null)
                {
                    this.fileStream.Close();
                    this.fileStream.Dispose();
                    // Clearing the field lets Open create a new stream, and until then Output
                    // returns -1.
                    this.fileStream = null;
                }

                ret = true;
            }
            catch (Exception)
            {
                // This is false only when closing or disposing the stream throws, in which case
                // the field stays non-null.
                ret = false;
            }

            return ret;
        }

        /// <summary>
        /// 出力。
        /// </summary>
        /// <param name="byteArray">出力文字列。</param>
        /// <param name="ackCount">ACK回数。</param>
        /// <returns>戻り値。</returns>
        public override int Output(byte[] byteArray, int ackCount)
        {
            // ackCount is not used. The -1 result means Open has not succeeded or Close has run.
            if (this.fileStream == null)
            {
                return -1;
            }

            try
            {
                this.fileStream.Write(byteArray, 0, byteArray.Length);
                // Flushing after every write passes the bytes on at once instead of leaving them
                // in the FileStream buffer.
                this.fileStream.Flush();
            }
            catch (Exception)
            {
                // Any write or flush exception gives -2, including the NullReferenceException from
                // a null byteArray.
                return -2;
            }

            return 0;
        }

        /// <summary>
        /// ポート状態を確認しながら、出力データを送信する。
        /// </summary>
        /// <param name="binaryArray">出力データ。</param>
        /// <param name="status">ステータス。</param>
        /// <param name="ackCount">ACK回数。</param>
        /// <returns>戻り値。</returns>
        public override int StatusCheckOutput(byte[] binaryArray, out byte[] status, int ackCount)
        {
            status = new byte[1];
            // Both status methods return -99 with a one-byte zero array and perform no exchange.
            return -99;
        }

        /// <summary>
        /// ポート状態を確認する。
        /// </summary>
        /// <param name="status">ステータス。</param>
        /// <returns>戻り値。</returns>
        public override int GetStatus(out byte[] status)
        {
            status = new byte[1];
            return -99;
        }

        /// <summary>
        /// 入力データ取得。
        /// </summary>
        /// <param name="length">入力データサイズ。</param>
        /// <returns>入力データ。</returns>
        public override byte[] GetInputData(int length)
        {
            // This returns a zero-filled array of the requested size without reading anything, and
            // a negative length throws OverflowException.
            return new byte[length];
        }

        /// <summary>
        /// 入力データサイズ取得。
        /// </summary>
        /// <returns>入力データサイズ。</returns>
        public override int GetInputCount()
        {
            return 0;
        }

        #endregion 公開メソッド

        #region コンストラクタ・デストラクタ

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        public CommunicationFile()
        {
            this.FileName = string.Empty;
            // A default instance has an empty FileName, so Open fails with code -2 until FileName
            // is set.
            this.WritingMode = WritingModes.Overwrite;
            this.fileStream = null;
        }


        /// <summary>
        /// コンストラクタ。
        /// </summary>
        /// <param name="fileName">ファイルPATH。</param>
        /// <param name="writingMode">ファイル書き込みモード。</param>
        public CommunicationFile(string fileName, WritingModes writingMode)
        {
            this.FileName = fileName;
            this.WritingMode = writingMode;
            this.fileStream = null;
        }

        /// <summary>
        /// デストラクタ。
        /// </summary>
        ~CommunicationFile()
        {
            // The finalizer closes any stream still open when the object is collected.
            this.Close();
        }

        #endregion コンストラクタ・デストラクタ

        #region 公開列挙体

        /// <summary>
        /// ファイル書き込みモード。
        /// </summary>
        public enum WritingModes
        {
            /// <summary>上書き。</summary>
            Overwrite,

            /// <summary>加算。</summary>
            Append
        }

        #endregion 公開列挙体
    }
}
