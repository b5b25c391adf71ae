/*
 * Builds the list of files to convert, one row per layout or header-tail file. AddItem checks the
 * extension, deserializes the file through LoadMLFile, and then fills each display column from the
 * loaded document. Most columns are filled in their own try block, so a missing section leaves
 * only that column empty. Printer names are matched against the valid printers held by the shared
 * printer manager. Clone returns a new list of cloned items, so edits to the copy do not touch the
 * original rows.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.MLConvert;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Printer;
using TELRIVIA.MLV5.PrinterConvert.PrinterConvert.UI.View;
using TELRIVIA.MLV5.PrinterConvert.File;

namespace TELRIVIA.MLV5.PrinterConvert.PrinterConvert.Data
{
    using Manager = TELRIVIA.MLV5.PrinterConvert.Manager;
    using Printer = TELRIVIA.MLV5.Common.Printer.Printer;

    /// <summary>
    /// 印刷アイテムデータリスト
    /// </summary>
    public class ArrayOfPrinterConvertItem: MLDataCollectionBase<PrinterCovertItem>
    {
        #region InitialAndTerminate
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ArrayOfPrinterConvertItem()
        {
        }
        #endregion

        #region Method
        /// <summary>
        /// How : 指定したファイルパスからデータ設定して、リストに追加する
        ///       Mlay(x) = MLFile.DesignSettings.DeviceType: TelriviaPrinter
        ///       Mhtl(x) = MLFile.DesignSettings.DeviceType: ColorPrinter
        /// </summary>
        /// <param name="sFileFullPath">ファイルパス</param>
        public bool AddItem(string sFileFullPath)
        {
            MLFile oMLFile;

            var oPrinterCovertItem = new PrinterCovertItem();
            // Numbers are 1-based and follow insertion order: with 3 rows present, the new item
            // gets 4.
            oPrinterCovertItem.No = (Count + 1);
            oPrinterCovertItem.FileFullPath = sFileFullPath;

            FileInfo oInfo = new FileInfo(sFileFullPath);
            // The extension is lowercased first, so ".MLLAYX" is accepted too; any other extension
            // returns false before the file is opened.
            switch (oInfo.Extension.ToLower())
            {
                case ".mllayx":
                    oPrinterCovertItem.FileType = EnumSearchFileType.Layout;
                    break;
                case ".mlhtlx":
                    oPrinterCovertItem.FileType = EnumSearchFileType.HeaderTail;
                    break;
                default:
                    return false;
            }

            try
            {
                // MLFile読み込み
                oMLFile = LoadMLFile(sFileFullPath);
            }
            catch (Exception)
            {
                return false;
            }

            // Both dates come from the file system, not the document, in a fixed year-first,
            // 24-hour text format.
            oPrinterCovertItem.CreateDateTime = oInfo.CreationTime.ToString("yyyy/MM/dd HH:mm:ss");
            oPrinterCovertItem.UpdateDateTime = oInfo.LastWriteTime.ToString("yyyy/MM/dd HH:mm:ss");
            oPrinterCovertItem.ConvertStatus = EnumConvertStatus.BeforeConvert;

            // 2019.08.30 コンバート対象ファイルのサイズ情報取得
            string strPaperSize = string.Empty;
            try
            {
                // Width and height are passed to a format resource; if the sheet section is
                // missing, the size stays empty.
                strPaperSize = Manager.Convert.GetString("PrinterConvertItem.SheetSize", oMLFile.DesignSettings.SheetSettings.SheetWidth, oMLFile.DesignSettings.SheetSettings.SheetHeight);
            }
            catch (Exception)
            {
            }
            oPrinterCovertItem.PaperSize = strPaperSize;

            // 2019.08.31 コンバート対象ファイルのセンサ―情報取得
            string strSensorType = string.Empty;
            try
            {
                // カラープリンター以外のセンサー情報を取得する
                if (EnumDeviceType.ColorPrinter != oMLFile.DesignSettings.DeviceType)
                {
                    strSensorType = DisplayStringAttributeDesign.GetEnumDisplayString(typeof(EnumSensorTypes), oMLFile.DesignSettings.SheetSettings.SensorType);
                }
            }
            catch (Exception)
            {
            }
            oPrinterCovertItem.SensorType = strSensorType;

            // 2019.08.31 コンバート対象ファイルの変換データアイテム数情報取得
            int nInputItemsCount = 0;
            try
            {
                // Stays 0 when the input section or its list is missing.
                nInputItemsCount = oMLFile.InputSettings.InputObjects.Count;
            }
            catch (Exception)
            {
            }
            oPrinterCovertItem.InputItemsCount = nInputItemsCount;

            #region 2020.11.25 ファイル形式、バージョン情報
            string sFileVersion = string.Empty;

            // This step and the default-printer step have no catch, so an exception here reaches
            // the caller and the item is not added.
            var ftpair = oMLFile.GetFileFormatFileVersion();
            sFileVersion = Manager.Convert.GetString("PrinterConvertItem.FileVersion", ftpair.eMLFileFormat, ftpair.nMVFileVersion);

            oPrinterCovertItem.FileVersion = sFileVersion;
            #endregion

            #region デフォルトプリンター
            string sPrinter = string.Empty;
            // Monochrome files show the stored default printer. Other device types show
            // "group/name", for example "G1/P1", only when both cloud names are non-blank;
            // otherwise the column stays empty.
            if (oMLFile.DesignSettings.DeviceType == EnumDeviceType.TelriviaPrinter)
            {
                // モノクロプリンター
                sPrinter = oMLFile.DefaultPrinter;
            }
            else if (!string.IsNullOrWhiteSpace(oMLFile.CloudPrinterGroupName) && !string.IsNullOrWhiteSpace(oMLFile.CloudPrinterName))
            {
                // クラウドプリンター
                sPrinter = $"{oMLFile.CloudPrinterGroupName}/{oMLFile.CloudPrinterName}";
            }

            oPrinterCovertItem.DefaultPrinter = sPrinter;
            #endregion

            #region プリンターモデル
            string sPrinterModel = string.Empty;
            try
            {
                if (oMLFile.DesignSettings.DeviceType == EnumDeviceType.TelriviaPrinter)
                {
                    Printer oPrinterTemp = null;
                    List<Printer> li = new List<Printer>();

                    sPrinterModel = oMLFile.DesignSettings.PrinterModel;
                    // Only printers that pass ValidatePrinters are candidates; with none, the
                    // stored model string is shown.
                    if (Manager.Printer.HasPrinters)
                    {
                        // 正しいプリンター設定のみ
                        var oArray = Manager.Printer.Printers.ValidatePrinters();
                        if(null != oArray)
                        {
                            li = oArray.ToList();
                        }
                    }
                    if (li.Count > 0)
                    {
                        // 同じモデルのプリンタ名
                        oPrinterTemp = li.FirstOrDefault((o) => { return string.Equals(o.BasicInfo.Model, oMLFile.DesignSettings.PrinterModel); });
                        if (null != oPrinterTemp)
                        {
                            sPrinterModel = oPrinterTemp.BasicInfo.Name.ToString();
                        }
                    }
                }
                else
                {
                    // カラープリンタのデータ
                    sPrinterModel = oMLFile.DesignSettings.PrinterModel;
                    // A non-empty color driver name takes precedence over the stored model.
                    if (!(string.IsNullOrEmpty(oMLFile.DesignSettings.ColorPrinterSettings.DriverName)))
                    {
                        sPrinterModel = oMLFile.DesignSettings.ColorPrinterSettings.DriverName;
                    }
                }
            }
            catch (Exception)
            {
                // 取得失敗したら、既存なし
            }

            // After a failure, whatever was assigned before the exception remains, which may be
            // the raw model string.
            oPrinterCovertItem.PrinterModel = sPrinterModel;
            #endregion

            this.Add(oPrinterCovertItem);

            return true;
        }

        public override object Clone()
        {
            ArrayOfPrinterConvertItem oClone = new ArrayOfPrinterConvertItem();
            // Clear on the new list makes sure the copy starts empty before the items are added.
            oClone.Clear();
            foreach (PrinterCovertItem oItem in this)
            {
                // Each row is cloned, so the copy shares no item objects with this list.
                oClone.Add(oItem.Clone() as PrinterCovertItem);
            }
            return oClone;
        }

        #endregion

        #region PrivateMethod
        /// <summary>
        /// MlayFile編集
        /// </summary>
        /// <param name="sFilePath">ファイルパス</param>
        private MLFile LoadMLFile(string sFilePath)
        {
            // FileShare.ReadWrite lets the file be read while another program has it open for
            // writing; the stream is closed when deserialization returns.
            using (FileStream inFs = System.IO.File.Open(sFilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                return new XmlCorrectingDeserializer(typeof(MLFile)).Deserialize(inFs) as MLFile;
            }
        }
        #endregion
    }
}
