/*
 * Holds one file's row in the conversion list: its number, selection flag, path, timestamps and
 * conversion status, and each setter skips unchanged values and passes the property name to
 * NotifyPropertyChanged. ConvertStatus and StatusDetail both rebuild ConvertStatusString, using
 * the enum's display string as a format pattern and StatusDetail as its argument. The shown text
 * therefore reflects whichever of the two was set last. Through IDXDataErrorInfo the same text is
 * shown as an information, warning or critical marker on the ConvertStatusString column, chosen by
 * the status. Clone copies the settable values into a new item.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;

using MC = TELRIVIA.MLV5.Common.MLConvert.DisplayStringAttributeMLConvert;

using DevExpress.Utils;
using TELRIVIA.MLV5.Common.MLConvert;
using DevExpress.XtraEditors.DXErrorProvider;

namespace TELRIVIA.MLV5.IMConvert.IMConvert.Data
{
    public sealed class IMConvertItem : TELRIVIA.MLV5.Common.MLDataBase, DevExpress.XtraEditors.DXErrorProvider.IDXDataErrorInfo
    {
        #region フィールド
        private int m_nNo;
        private bool m_bIsSelect;
        private string m_sFileFullPath;
        private string m_sCreateDateTime;
        private string m_sUpdateDateTime;
        /// <summary>
        /// Despite its prefix this holds the enum status; the text built from it is cached in
        /// m_sConvertStatusString.
        /// </summary>
        private EnumConvertStatus m_sConvertStatus;
        private string m_sConvertStatusString;
        private string m_sStatusDetail;
        #endregion

        #region プロパティ
        public int No
        {
            get { return m_nNo; }
            set
            {
                if (m_nNo != value)
                {
                    m_nNo = value;
                    this.NotifyPropertyChanged("No");
                }
            }
        }
        public bool IsSelect
        {
            get { return m_bIsSelect; }
            set
            {
                if (m_bIsSelect != value)
                {
                    m_bIsSelect = value;
                    this.NotifyPropertyChanged("IsSelect");
                }
            }
        }
        public string FileFullPath
        {
            get { return m_sFileFullPath; }
            set
            {
                if (m_sFileFullPath != value)
                {
                    m_sFileFullPath = value;
                    this.NotifyPropertyChanged("FileFullPath");
                    // FileName is derived from the path and has no setter, so its change is
                    // announced here as well.
                    this.NotifyPropertyChanged("FileName");
                }
            }
        }
        public string FileName
        {
            get { return Path.GetFileName(this.FileFullPath); }
        }
        public string CreateDateTime
        {
            get { return m_sCreateDateTime; }
            set
            {
                if (m_sCreateDateTime != value)
                {
                    m_sCreateDateTime = value;
                    this.NotifyPropertyChanged("CreateDateTime");
                }
            }
        }
        public string UpdateDateTime
        {
            get { return m_sUpdateDateTime; }
            set
            {
                if (m_sUpdateDateTime != value)
                {
                    m_sUpdateDateTime = value;
                    this.NotifyPropertyChanged("UpdateDateTime");
                }
            }
        }
        
        public EnumConvertStatus ConvertStatus
        {
            get { return m_sConvertStatus; }
            set
            {
                if (m_sConvertStatus != value)
                {
                    m_sConvertStatus = value;
                    this.NotifyPropertyChanged("ConvertStatus");
                    // The enum's display string serves as the format pattern and StatusDetail
                    // fills {0}, so a pattern without {0} ignores the detail.
                    this.ConvertStatusString =
                        String.Format(MC.GetEnumDisplayString(typeof(EnumConvertStatus), this.ConvertStatus), this.StatusDetail);
                }
            }
        }

        public string ConvertStatusString
        {
            get {
                // NotCovered always shows as empty text, whatever was cached.
                if (m_sConvertStatus == EnumConvertStatus.NotCovered) return string.Empty;
                return m_sConvertStatusString;
            }
            set
            {
                if (m_sConvertStatusString != value)
                {
                    m_sConvertStatusString = value;
                    this.NotifyPropertyChanged("ConvertStatusString");
                }
            }
        }

        public string StatusDetail
        {
            get { return m_sStatusDetail; }
            set
            {
                if (m_sStatusDetail != value)
                {
                    m_sStatusDetail = value;
                    this.NotifyPropertyChanged("StatusDetail");
                    // Rebuilt here too, so a detail set after the status still reaches the shown
                    // text.
                    this.ConvertStatusString =
                        String.Format(MC.GetEnumDisplayString(typeof(EnumConvertStatus), this.ConvertStatus), this.StatusDetail);
                }
            }
        }
        #endregion

        #region パブリック・メソッド

        /// <summary>
        /// このオブジェクトのコピーを作成します。
        /// </summary>
        public override object Clone()
        {
            // ConvertStatusString is not copied; the ConvertStatus and StatusDetail setters
            // regenerate it, running in that order.
            return new IMConvertItem
            {
                No = this.No,
                IsSelect = this.IsSelect,
                FileFullPath = this.FileFullPath,
                CreateDateTime = this.CreateDateTime,
                UpdateDateTime = this.UpdateDateTime,
                ConvertStatus = this.ConvertStatus,
                StatusDetail = this.StatusDetail
            };
        }


        void DevExpress.XtraEditors.DXErrorProvider.IDXDataErrorInfo.GetPropertyError(
                string propertyName,
                DevExpress.XtraEditors.DXErrorProvider.ErrorInfo info)
        {
            //  特定のプロパティに対してエラー情報を提供する

            switch (propertyName)
            {
                // Converting maps to Information, ConvertedWarn to Warning and ConvertedError to
                // Critical; any other status leaves info as passed in, so no marker appears.
                case "ConvertStatusString":
                    if (this.ConvertStatus == EnumConvertStatus.Converting)
                    {
                        this.SetErrorInfo(info, this.ConvertStatusString, ErrorType.Information);
                    }
                    else if (this.ConvertStatus == EnumConvertStatus.ConvertedWarn)
                    {
                        this.SetErrorInfo(info, this.ConvertStatusString, ErrorType.Warning);
                    }
                    else if (this.ConvertStatus == EnumConvertStatus.ConvertedError)
                    {
                        this.SetErrorInfo(info, this.ConvertStatusString, ErrorType.Critical);
                    }
                    break;
            }

        }

        /// <summary>
        /// Sets nothing, so no error is reported for the item as a whole.
        /// </summary>
        void DevExpress.XtraEditors.DXErrorProvider.IDXDataErrorInfo.GetError(
                DevExpress.XtraEditors.DXErrorProvider.ErrorInfo info)
        {
        }

        /// <summary>エラー情報をセットする。</summary>
        /// <param name="info">対象の ErrorInfo オブジェクト</param>
        /// <param name="errorText">エラーメッセージ</param>
        /// <param name="errorType">エラーの種類</param>
        private void SetErrorInfo(DevExpress.XtraEditors.DXErrorProvider.ErrorInfo info, string errorText, ErrorType errorType)
        {
            info.ErrorText = errorText;
            info.ErrorType = errorType;
        }

        #endregion
    }
}
