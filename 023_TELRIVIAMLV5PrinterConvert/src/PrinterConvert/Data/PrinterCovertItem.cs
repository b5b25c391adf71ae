/*
 * Holds one row of the conversion grid: file identity, file-system dates, document details and
 * conversion status. Every setter stores the value and raises a property-change notice only when
 * the value actually differs, so assigning the same value again raises no notice. ConvertStatus
 * and StatusDetail together build ConvertStatusString, the text the grid shows. The
 * IDXDataErrorInfo implementation turns the status into an information, warning or critical marker
 * on that column. Clone copies every settable field into a new item.
 */
using System.Drawing.Design;
using System.IO;
using DevExpress.Utils;
using DevExpress.XtraEditors.DXErrorProvider;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.MLConvert;

namespace TELRIVIA.MLV5.PrinterConvert.PrinterConvert.Data
{
    /// <summary>
    /// プリンターコンバートデータ
    /// </summary>
    public class PrinterCovertItem: MLDataBase, IDXDataErrorInfo
    {
        #region Property

        #region No
        private int m_nNo;
        /// <summary>
        /// No.
        /// </summary>
        public int No
        {
            get { return m_nNo; }
            set
            {
                // The inequality check stops unchanged assignments from raising notifications; the
                // other setters follow the same pattern.
                if (m_nNo != value)
                {
                    m_nNo = value;
                    NotifyPropertyChanged("No");
                }
            }
        }
        #endregion

        #region FileFullPath
        private string m_sFileFullPath;
        /// <summary>
        /// 名前
        /// </summary>
        public string FileFullPath
        {
            get { return m_sFileFullPath; }
            set
            {
                if (m_sFileFullPath != value)
                {
                    m_sFileFullPath = value;
                    NotifyPropertyChanged("FileFullPath");
                    // FileName is derived from the path, so its change is announced too; without
                    // this, bound cells would keep the old name.
                    NotifyPropertyChanged("FileName");
                }
            }
        }
        #endregion

        #region FileName
        public string FileName
        {
            // Path.GetFileName returns the last path segment, such as "a.mllayx", and null when
            // the path is null; there is no setter, because the name always follows FileFullPath.
            get { return Path.GetFileName(FileFullPath); }
        }
        #endregion

        #region FileType
        private EnumSearchFileType m_eFileType;

        /// <summary>
        /// ファイル種類
        /// </summary>
        public EnumSearchFileType FileType
        {
            get { return m_eFileType; }
            set
            {
                if (m_eFileType != value)
                {
                    m_eFileType = value;
                    // Only FileType is announced here, so a bound FileTypeString cell picks up the
                    // new text only when it reads the property again.
                    NotifyPropertyChanged("FileType");
                }
            }
        }
        #endregion

        #region FileTypeString
        public string FileTypeString
        {
            // Computed on every read from the enum's display attribute; nothing is cached.
            get { return DisplayStringAttributeApp.GetEnumDisplayString(typeof(EnumSearchFileType), FileType); }
        }
        #endregion

        #region CreateDateTime
        private string m_sCreateDateTime;

        /// <summary>
        /// 作成日時
        /// </summary>
        public string CreateDateTime
        {
            get { return m_sCreateDateTime; }
            set
            {
                if (m_sCreateDateTime != value)
                {
                    m_sCreateDateTime = value;
                    NotifyPropertyChanged("CreateDateTime");
                }
            }
        }
        #endregion

        #region UpdateDateTime
        private string m_sUpdateDateTime;

        /// <summary>
        /// 更新日時
        /// </summary>
        public string UpdateDateTime
        {
            get { return m_sUpdateDateTime; }
            set
            {
                if (m_sUpdateDateTime != value)
                {
                    m_sUpdateDateTime = value;
                    NotifyPropertyChanged("UpdateDateTime");
                }
            }
        }
        #endregion

        #region ConvertStatus

        /// <summary>
        /// This field drives both the cached status text and the grid marker chosen in
        /// GetPropertyError.
        /// </summary>
        private EnumConvertStatus m_sConvertStatus;
        /// <summary>
        /// 変換状態
        /// </summary>
        public EnumConvertStatus ConvertStatus
        {
            get { return m_sConvertStatus; }
            set
            {
                if (m_sConvertStatus != value)
                {
                    m_sConvertStatus = value;
                    NotifyPropertyChanged("ConvertStatus");

                    // The status display text acts as the format string, with StatusDetail as its
                    // {0} argument. With detail "x" and a display text that contains {0}, the
                    // shown text includes "x"; a null detail formats as empty text.
                    this.ConvertStatusString = string.Format(DisplayStringAttributeMLConvert.GetEnumDisplayString(typeof(EnumConvertStatus), ConvertStatus), this.StatusDetail);
                }
            }
        }
        #endregion

        #region ConvertStatusString
        /// <summary>
        /// Cached text, rebuilt by the ConvertStatus and StatusDetail setters instead of on each
        /// read.
        /// </summary>
        private string m_sConvertStatusString;

        /// <summary>
        /// 変換状態(Grid表示用)
        /// </summary>
        public string ConvertStatusString
        {
            get
            {
                // When the status is the enum's default value, the grid shows empty text whatever
                // string is stored.
                return (this.m_sConvertStatus == default(EnumConvertStatus)) ? string.Empty : this.m_sConvertStatusString;
            }
            set
            {
                if(m_sConvertStatusString != value)
                {
                    m_sConvertStatusString = value;
                    NotifyPropertyChanged("ConvertStatusString");
                }
            }
        }
        #endregion

        #region StatusDetail
        private string m_sStatusDetail;
        /// <summary>
        /// 変換状態詳細
        /// </summary>
        public string StatusDetail
        {
            get { return m_sStatusDetail; }
            set
            {
                if (m_sStatusDetail != value)
                {
                    m_sStatusDetail = value;
                    NotifyPropertyChanged("StatusDetail");
                    // The text is rebuilt here as well, so setting status and detail in either
                    // order gives the same final text.
                    this.ConvertStatusString = string.Format(DisplayStringAttributeMLConvert.GetEnumDisplayString(typeof(EnumConvertStatus), ConvertStatus), this.StatusDetail);
                }
            }
        }
        #endregion

        #region PaperSize
        private string m_sPaperSize;
        /// <summary>
        /// 用紙サイズ
        /// </summary>
        public string PaperSize
        {
            get { return m_sPaperSize; }
            set
            {
                if (m_sPaperSize != value)
                {
                    m_sPaperSize = value;
                    NotifyPropertyChanged("PaperSize");
                }
            }
        }
        #endregion

        #region SensorType
        private string m_sSensorType;
        /// <summary>
        /// センサー種類
        /// </summary>
        public string SensorType
        {
            get { return m_sSensorType; }
            set
            {
                if (m_sSensorType != value)
                {
                    m_sSensorType = value;
                    NotifyPropertyChanged("SensorType");
                }
            }
        }
        #endregion

        #region InputItemsCount
        /// <summary>
        /// Holds 0 until a count is assigned, and AddItem leaves it at 0 when the input list cannot
        /// be read.
        /// </summary>
        private int m_nInputItemsCount;
        /// <summary>
        /// アイテム数
        /// </summary>
        public int InputItemsCount
        {
            get { return m_nInputItemsCount; }
            set
            {
                if (m_nInputItemsCount != value)
                {
                    m_nInputItemsCount = value;
                    NotifyPropertyChanged("InputItemsCount");
                }
            }
        }
        #endregion

        #region FileVersion
        private string m_sFileVersion;
        /// <summary>
        /// ファイルバージョン
        /// </summary>
        public string FileVersion
        {
            get { return m_sFileVersion; }
            set
            {
                if (m_sFileVersion != value)
                {
                    m_sFileVersion = value;
                    NotifyPropertyChanged("FileVersion");
                }
            }
        }
        #endregion

        #region DefaultPrinter
        private string m_sDefaultPrinter;
        /// <summary>
        /// デフォルトプリンター
        /// </summary>
        public string DefaultPrinter
        {
            get { return m_sDefaultPrinter; }
            set
            {
                if (m_sDefaultPrinter != value)
                {
                    m_sDefaultPrinter = value;
                    NotifyPropertyChanged("DefaultPrinter");
                }
            }
        }
        #endregion

        #region PrinterModel
        private string m_sPrinterModel;
        /// <summary>
        /// プリンター型式
        /// </summary>
        public string PrinterModel
        {
            get { return m_sPrinterModel; }
            set
            {
                if (m_sPrinterModel != value)
                {
                    m_sPrinterModel = value;
                    NotifyPropertyChanged("PrinterModel");
                }
            }
        }
        #endregion

        #endregion Property

        #region Method
        public override object Clone()
        {
            // Setters run in the listed order. ConvertStatus comes before StatusDetail, and both
            // rebuild ConvertStatusString, so once both are assigned the clone's text matches the
            // source. No is copied unchanged, so a cloned list keeps the original numbering.
            return new PrinterCovertItem()
            {
                No = this.No
                ,FileFullPath = this.FileFullPath
                ,FileType = this.FileType
                ,CreateDateTime = this.CreateDateTime
                ,UpdateDateTime = this.UpdateDateTime
                ,ConvertStatus = this.ConvertStatus
                ,StatusDetail = this.StatusDetail
                ,PaperSize = this.PaperSize
                ,SensorType = this.SensorType
                ,InputItemsCount = this.InputItemsCount
                ,FileVersion = this.FileVersion
                ,DefaultPrinter = this.DefaultPrinter
                ,PrinterModel = this.PrinterModel
            };
        }

        /// <summary>
        /// The grid marks only the status column. The informational status shows as Information,
        /// ConvertedWarn as Warning and ConvertedError as Critical, each with the status text
        /// as message. Other statuses leave info unchanged.
        /// </summary>
        void IDXDataErrorInfo.GetPropertyError(string propertyName, ErrorInfo info)
        {
            if (propertyName == nameof(this.ConvertStatusString))
            {
                //情報
                if (ConvertStatus == EnumConvertStatus.ConvertedInfo)
                {
                    this.SetErrorInfo(info, ConvertStatusString, ErrorType.Information);
                    return;
                }
                //警告
                else if (ConvertStatus == EnumConvertStatus.ConvertedWarn)
                {
                    this.SetErrorInfo(info, ConvertStatusString, ErrorType.Warning);
                    return;
                }
                //エラー
                else if (ConvertStatus == EnumConvertStatus.ConvertedError)
                {
                    this.SetErrorInfo(info, ConvertStatusString, ErrorType.Critical);
                    return;
                }
            }
        }

        /// <summary>
        /// Row-level errors are never reported; only the per-column marker on the status text is
        /// used.
        /// </summary>
        void IDXDataErrorInfo.GetError(ErrorInfo info)
        {
        }

        /// <summary>
        /// エラーの詳細を設定
        /// </summary>
        /// <param name="info"></param>
        /// <param name="errorText"></param>
        /// <param name="errorType"></param>
        private void SetErrorInfo(ErrorInfo info, string errorText, ErrorType errorType)
        {
            // Both fields are overwritten on the ErrorInfo object that the grid passes in.
            info.ErrorText = errorText;
            info.ErrorType = errorType;
        }
        #endregion
    }
}
