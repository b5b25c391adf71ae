/*
 * Represents one row of the conversion list and raises a property-change notification for each
 * stored value that actually changes. ConvertStatus and StatusDetail feed a cached
 * ConvertStatusString, built from the status display text with the detail filled in. FileName and
 * FileTypeString are derived on each read from the path and the type. Through IDXDataErrorInfo the
 * status column shows that text with an icon for the warn, info and error results, and Clone
 * copies the stored values into a fresh item.
 */
using DevExpress.XtraEditors.DXErrorProvider;
using TELRIVIA.MLV5.Common.MLConvert;
using System.IO;
using System.Windows;
using System.Windows.Controls;

namespace TELRIVIA.MLV5.MLConvert.MLConvert.Data
{
    #region ConvertItem

    /// <summary>
    /// Implementing IDXDataErrorInfo lets DevExpress editors ask each row for per-property error
    /// text and an icon type.
    /// </summary>
    public class ConvertItem : TELRIVIA.MLV5.Common.MLDataBase, DevExpress.XtraEditors.DXErrorProvider.IDXDataErrorInfo
    {
        /// <summary>
        /// 選択フラグ
        /// </summary>
        private bool m_bIsSelect;
        /// <summary>
        /// NO
        /// </summary>
        private int m_nNo;

        #region コンバートコード
        private string m_sFileFullPath;
  
        private MLV5.Common.MLConvert.EnumFileType m_eFileType;
        private string m_sCreateDateTime;
        private string m_sUpdateDateTime;
        /// <summary>
        /// m_sConvertStatusString caches the formatted status text. It is rebuilt whenever
        /// ConvertStatus or StatusDetail changes, not on each read.
        /// </summary>
        private EnumConvertStatus m_sConvertStatus;
        private string m_sConvertStatusString;        
        private string m_sStatusDetail;
        #endregion

        #region コンストラクタ
        public ConvertItem() { }
        #endregion

        /// <summary>
        /// 選択フラグ
        /// </summary>
        public bool IsSelect
        {
            get { return m_bIsSelect; }
            set
            {
                // Setters compare before assigning, so assigning the current value raises no
                // notification; every stored property in this class follows that pattern.
                if (m_bIsSelect != value)
                {
                    m_bIsSelect = value;
                    NotifyPropertyChanged("IsSelect");
                }
            }
        }

        /// <summary>
        /// NO
        /// </summary>
        public int No
        {
            get { return m_nNo; }
            set
            {
                if (m_nNo != value)
                {
                    m_nNo = value;
                    NotifyPropertyChanged("No");
                }
            }
        }

        /// <summary>
        /// ファイルパス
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
                    // FileName has no field of its own, so a path change also announces FileName
                    // to keep bound views in step.
                    NotifyPropertyChanged("FileName");
                }
            }
        }

        #region FileName

        public string FileName
        {
            // For example, C:\Work\a.mllay gives a.mllay, and a null path yields null.
            get { return Path.GetFileName( FileFullPath); }
        }

        #endregion

        /// <summary>
        /// ファイルタイプ
        /// </summary>
        public MLV5.Common.MLConvert.EnumFileType FileType
        {
            get { return m_eFileType; }
            set
            {
                if (m_eFileType != value)
                {
                    m_eFileType = value;
                    NotifyPropertyChanged("FileType");
                }
            }
        }

        #region FileTypeString

        public string FileTypeString
        {
            // Computed on each read from the display-string attribute of the current FileType
            // value.
            get { return DisplayStringAttributeMLConvert.GetEnumDisplayString(typeof(MLV5.Common.MLConvert.EnumFileType), FileType); }
        }

        #endregion

        #region CreateDateTime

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

        public EnumConvertStatus ConvertStatus
        {
            get { return m_sConvertStatus; }
            set
            {
                if (m_sConvertStatus != value)
                {
                    m_sConvertStatus = value;
                    this.NotifyPropertyChanged("ConvertStatus");
                    // The status display text is used as a format pattern with StatusDetail as
                    // {0}. A pattern like "Error: {0}" with the detail "file locked" gives "Error:
                    // file locked", while a pattern without {0} ignores the detail.
                    this.ConvertStatusString = string.Format(
                    MLV5.Common.MLConvert.DisplayStringAttributeMLConvert.GetEnumDisplayString(
                                               typeof(MLV5.Common.MLConvert.EnumConvertStatus),
                                               this.ConvertStatus), this.StatusDetail);
                }
            }
        }

        #endregion

        #region ConvertStatusString

        public string ConvertStatusString
        {
            //BeforeConvert の場合は、ステータスなしとみなす
            get {
                // While BeforeConvert, an empty string is returned, though the stored text is kept and
                // shows again once the status changes.
                if (m_sConvertStatus == EnumConvertStatus.BeforeConvert)
                {
                    return string.Empty;
                }
                return m_sConvertStatusString;
             }           
            set
            {
                if (m_sConvertStatusString != value)
                {
                    m_sConvertStatusString = value;
                    NotifyPropertyChanged("ConvertStatusString");
                }
            }
        }

        #endregion

        #region StatusDetail

        public string StatusDetail
        {
            get { return m_sStatusDetail; }
            set
            {
                if (m_sStatusDetail != value)
                {
                    m_sStatusDetail = value;
                    NotifyPropertyChanged("StatusDetail");
                    // Uses the same formatting as the ConvertStatus setter, so whichever of the
                    // two is set last, the cached text reflects both current values.
                    this.ConvertStatusString = string.Format(
                     MLV5.Common.MLConvert.DisplayStringAttributeMLConvert.GetEnumDisplayString(
                                                typeof(MLV5.Common.MLConvert.EnumConvertStatus),
                                                this.ConvertStatus), this.StatusDetail);
                }
            }
        }

        #endregion


        #region IDataClone メンバ

        public override object Clone()
        {
            ConvertItem oConvertItem = new ConvertItem();
            oConvertItem.IsSelect = IsSelect;
            oConvertItem.No = No;    
            oConvertItem.FileFullPath = FileFullPath;
            oConvertItem.FileType = FileType;
            oConvertItem.CreateDateTime = CreateDateTime;
            oConvertItem.UpdateDateTime = UpdateDateTime;          
            // ConvertStatus is copied before StatusDetail, and each setter rebuilds the status
            // text, so the clone's text ends up formatted from both copied values.
            oConvertItem.ConvertStatus = ConvertStatus;
            oConvertItem.StatusDetail = StatusDetail;
            return oConvertItem;
        }

        #endregion

        #region IDXDataErrorInfo メンバ


        //エラー情報の検証編集
        void IDXDataErrorInfo.GetPropertyError(string propertyName, DevExpress.XtraEditors.DXErrorProvider.ErrorInfo info)
        {
         
            // Only the status column gets an icon: ConvertedWarn shows as Information, ConvertedInfo as
            // Warning, ConvertedError as Critical; every other status leaves info unchanged.
            if (propertyName == "ConvertStatusString")
            {
                //Warning　表示させたい文字列は、ConvertStatusString で取得しておく。
                if (this.ConvertStatus == MLV5.Common.MLConvert.EnumConvertStatus.ConvertedWarn)
                {
                    this.SetErrorInfo(info, this.ConvertStatusString, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Information);
                }
                //Cancel　表示させたい文字列は、ConvertStatusString　で取得しておく。
                else if (this.ConvertStatus == MLV5.Common.MLConvert.EnumConvertStatus.ConvertedInfo)
                {
                    this.SetErrorInfo(info, this.ConvertStatusString, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
                }
                //Error　表示させたい文字列は、ConvertStatusString　で取得しておく。
                else if (this.ConvertStatus == MLV5.Common.MLConvert.EnumConvertStatus.ConvertedError)
                {
                    this.SetErrorInfo(info, this.ConvertStatusString, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical);
                }
            }
        }


        void IDXDataErrorInfo.GetError(DevExpress.XtraEditors.DXErrorProvider.ErrorInfo info)
        {
            //エラーメッセージ（プロパティにミスが渡れば良いので、この関数は何もしない）
        }

        //エラー表示の構築
        private void SetErrorInfo(DevExpress.XtraEditors.DXErrorProvider.ErrorInfo info
            , string errorText
            , DevExpress.XtraEditors.DXErrorProvider.ErrorType errorType)
        {
            // Both fields of the supplied ErrorInfo are overwritten, and the DevExpress error
            // provider reads them once the callback returns.
            info.ErrorText = errorText;
            info.ErrorType = errorType;
        }
  
        #endregion
    }
    #endregion

}
