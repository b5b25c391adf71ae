/*
 * Keeps a list of printer detail rows and persists it as an XML file in the machine-wide
 * application data folder. Load deserializes that file with XmlSerializer, or returns an empty
 * instance when the file does not exist. Save writes the current object back through
 * File.Library.SaveFile and turns a failed result into an IOException. Clone deep-copies the list
 * so the copy can be edited apart from the source.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using System.Xml;
using System.Windows;
using System.Windows.Controls;

namespace TELRIVIA.MLV5.Common.App.Data
{
    /// <summary>
    /// SASプリンター詳細情報クラス
    /// </summary>
    public class SASPrinterDetailInfo : MLDataBase
    {
        private ArrayOfPrinterDetailItem m_oPrinterDetails = new ArrayOfPrinterDetailItem();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SASPrinterDetailInfo()
            : base()
        {
            // The constructor gives every new or deserialized instance a non-null, empty list,
            // which Clone and bindings can rely on until PrinterDetails is set to null.
            this.m_oPrinterDetails = new ArrayOfPrinterDetailItem();
        }

        #region パブリック プロパティ

        /// <summary>
        /// プリンター詳細情報のリスト
        /// </summary>
        public ArrayOfPrinterDetailItem PrinterDetails
        {
            get { return this.m_oPrinterDetails; }
            set
            {
                // Reference comparison: assigning another list with the same rows still counts as
                // a change and raises PrinterDetails.
                if (value != this.m_oPrinterDetails)
                {
                    this.m_oPrinterDetails = value;

                    NotifyPropertyChanged("PrinterDetails");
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
            return System.IO.File.Exists(SASPrinterDetailInfo.FilePath);
        }

        /// <summary>
        /// XMLファイルよりデシリアライズして情報クラスを返す
        /// </summary>
        /// <returns></returns>
        public static SASPrinterDetailInfo Load()
        {
            SASPrinterDetailInfo oReturn = null;

            try
            {
                // With no file the try body does nothing and the finally block supplies the empty
                // instance.
                if (IsFileExists())
                {
                    using (var oStream = new System.IO.FileStream(SASPrinterDetailInfo.FilePath, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read))
                    {
                        System.Xml.Serialization.XmlSerializer oTempSettings = new System.Xml.Serialization.XmlSerializer(typeof(SASPrinterDetailInfo));
                        oReturn = oTempSettings.Deserialize(oStream) as SASPrinterDetailInfo;
                    }
                }
            }
            finally
            {
                // A failure opening or deserializing the file is not caught: this block still
                // runs, but the exception reaches the caller instead of a default instance.
                if (oReturn == null)
                {
                    oReturn = new SASPrinterDetailInfo();
                }
            }
            return oReturn;
        }

        /// <summary>
        /// XMLファイルに保存する
        /// </summary>
        public void Save()
        {
            string sError;
            // The error text written by SaveFile becomes the IOException message.
            if (File.Library.SaveFile(SASPrinterDetailInfo.FilePath, this, out sError, FileShare.Read) != File.EnumSaveResult.OK)
            {
                throw new System.IO.IOException(sError);
            }
        }

        /// <summary>
        /// 複製する
        /// </summary>
        /// <returns>インスタンス</returns>
        public override object Clone()
        {
            SASPrinterDetailInfo oReturn = new SASPrinterDetailInfo();

            // A null list stays null in the copy; otherwise the list and each row are cloned.
            if (this.PrinterDetails != null)
            {
                oReturn.PrinterDetails = this.PrinterDetails.Clone() as ArrayOfPrinterDetailItem;
            }
            else
            {
                oReturn.PrinterDetails = null;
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
            get { return System.IO.Path.Combine(FolderPath, "SASPrinterDetailInfo.xml"); }
        }
        #endregion
    }
}
