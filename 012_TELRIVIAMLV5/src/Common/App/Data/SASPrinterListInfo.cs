/*
 * Keeps a list of printer rows and persists it as an XML file under the machine-wide application
 * data folder. Load deserializes that file with XmlSerializer, or falls back to an empty instance
 * when it is missing. Save holds a named system mutex across both the check and the write, so
 * processes sharing that name do not save at the same time. It can optionally skip writing when
 * the file was written within the last minute. Clone deep-copies the list.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using System.Xml;

namespace TELRIVIA.MLV5.Common.App.Data
{
    /// <summary>
    /// SASプリンター一覧情報クラス
    /// </summary>
    public class SASPrinterListInfo : MLDataBase
    {
        private ArrayOfPrinterListItem m_oPrinterList;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SASPrinterListInfo()
            : base()
        {
            // Every new or deserialized instance starts with an empty, non-null list.
            this.m_oPrinterList = new ArrayOfPrinterListItem();
        }

        #region パブリック プロパティ

        /// <summary>
        /// プリンター一覧情報のリスト
        /// </summary>
        public ArrayOfPrinterListItem PrinterList
        {
            get { return this.m_oPrinterList; }
            set
            {
                if (this.m_oPrinterList != value)
                {
                    this.m_oPrinterList = value;

                    NotifyPropertyChanged("PrinterList");
                }
            }
        }
        #endregion

        #region パブリック メソッド

        /// <summary>
        /// 設定ファイルが存在しているかを確認する
        /// </summary>
        /// <returns>存在するか</returns>
        public static bool IsFileExists()
        {
            return System.IO.File.Exists(SASPrinterListInfo.FilePath);
        }

        /// <summary>
        /// XMLファイルよりデシリアライズして情報クラスを返す
        /// </summary>
        /// <returns></returns>
        public static SASPrinterListInfo Load()
        {
            SASPrinterListInfo oReturn = null;

            try
            {
                // A missing file leaves oReturn null, and the finally block replaces it with a new
                // empty instance; exceptions from opening or deserializing still propagate.
                if (IsFileExists())
                {
                    using (var oStream = new System.IO.FileStream(SASPrinterListInfo.FilePath, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read))
                    {
                        System.Xml.Serialization.XmlSerializer oTempSettings = new System.Xml.Serialization.XmlSerializer(typeof(SASPrinterListInfo));
                        oReturn = oTempSettings.Deserialize(oStream) as SASPrinterListInfo;
                    }
                }
            }
            finally
            {
                if (oReturn == null)
                {
                    oReturn = new SASPrinterListInfo();
                }
            }
            return oReturn;
        }
        /// <summary>
        /// The Global prefix puts the mutex in the machine-wide namespace, so Save calls in
        /// different sessions wait on the same lock.
        /// </summary>
        private static string m_sMutexName = "Global\\SaveSASPrinterListInfo";
        /// <summary>
        /// Created unowned once for the type and shared by every instance in the process.
        /// </summary>
        private static System.Threading.Mutex m_oMutexObject = new System.Threading.Mutex(false, m_sMutexName);
        /// <summary>
        /// XMLファイルに保存する
        /// </summary>
        public void Save(bool bCheckLastWriteTime = false)
        {
            bool isNeedSave = false;

            try
            {
                // Blocks with no timeout until the lock is free; it is released in the finally
                // block even when the save throws.
                m_oMutexObject.WaitOne();

                if (bCheckLastWriteTime == false)
                {
                    isNeedSave = true;
                }
                else
                {
                    // With the check on and no file yet, nothing is written at all.
                    if (IsFileExists())
                    {
                        FileInfo oFileInfo = new FileInfo(FilePath);
                        if (oFileInfo != null)
                        {
                            // Example: a file written 30 seconds ago gives 0.5 minutes and is left
                            // alone; one written 90 seconds ago gives 1.5 and is overwritten.
                            TimeSpan oTimeSpan = DateTime.Now - oFileInfo.LastWriteTime;
                            if (oTimeSpan.TotalMinutes > 1)
                            {
                                isNeedSave = true;
                            }
                        }
                    }
                }

                if (isNeedSave == true)
                {
                    string sError;
                    // A non-OK result becomes an IOException carrying SaveFile's error text; the
                    // mutex is still released.
                    if (File.Library.SaveFile(FilePath, this, out sError, FileShare.Read) != File.EnumSaveResult.OK)
                    {
                        throw new System.IO.IOException(sError);
                    }
                }
            }
            catch
            {
                throw;
            }
            finally
            {
                m_oMutexObject.ReleaseMutex();
            }
        }

        /// <summary>
        /// 複製する
        /// </summary>
        /// <returns>インスタンス</returns>
        public override object Clone()
        {
            SASPrinterListInfo oReturn = new SASPrinterListInfo();

            // Null is carried over as null; a present list is cloned element by element.
            if (this.PrinterList != null)
            {
                oReturn.PrinterList = this.PrinterList.Clone() as ArrayOfPrinterListItem;
            }
            else
            {
                oReturn.PrinterList = null;
            }

            return oReturn;
        }
        #endregion

        #region プライベート static プロパティ

        /// <summary>
        /// FolderPath
        /// </summary>
        private static string FolderPath
        {
            get { return System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData), @"TELRIVIA\MLV6"); }
        }

        /// <summary>
        /// 設定ファイルの場所を返す
        /// </summary>
        private static string FilePath
        {
            get { return System.IO.Path.Combine(FolderPath, "SASPrinterListInfo.xml"); }
        }
        #endregion
    }
}
