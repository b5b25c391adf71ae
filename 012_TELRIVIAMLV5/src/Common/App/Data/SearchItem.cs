/*
 * Describes one file found by a search: a sequence number, full path, file type, a size, and
 * creation and update times kept as strings. Setters raise NotifyPropertyChanged only when the
 * value changes. FileName and FileTypeString are not stored but computed on every read, from the
 * path and the type. Clone copies each stored property into a new instance through the setters.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using ExcelDataReader;

namespace TELRIVIA.MLV5.Common.App.Data
{
    /// <summary>
    /// 検索データ
    /// </summary>
    public class SearchItem : MLDataBase
    {
        #region データ メンバー
        private int m_nNo;
        private string m_sFileFullPath;
        private EnumSearchFileType m_eFileType;
        private Int64 m_sDataSize;
        private string m_sCreateDateTime;
        private string m_sUpdateDateTime;
        #endregion

        #region パブリック プロパティ
        /// <summary>
        /// 番号
        /// </summary>
        public int No
        {
            get { return this.m_nNo; }
            set
            {
                if (this.m_nNo != value)
                {
                    this.m_nNo = value;

                    NotifyPropertyChanged("No");
                }
            }
        }

        /// <summary>
        /// ファイルのフルパス
        /// </summary>
        public string FileFullPath
        {
            get { return this.m_sFileFullPath; }
            set
            {
                if (this.m_sFileFullPath != value)
                {
                    this.m_sFileFullPath = value;

                    NotifyPropertyChanged("FileFullPath");
                    // FileName is derived from the path, so a path change also announces FileName
                    // for bindings that show only the name.
                    NotifyPropertyChanged("FileName");
                }
            }
        }
        public string FileName
        {
            get
            {
                // GetFileName returns the part after the last directory separator, e.g.
                // C:\data\a.xlsx gives a.xlsx; a null path gives null and a path ending in a
                // separator gives an empty string.
                return System.IO.Path.GetFileName(this.FileFullPath);
            }
        }

        /// <summary>
        /// ファイル種別
        /// </summary>
        public EnumSearchFileType FileType
        {
            get { return this.m_eFileType; }
            set
            {
                if (this.m_eFileType != value)
                {
                    this.m_eFileType = value;

                    NotifyPropertyChanged("FileType");
                }
            }
        }
        /// <summary>
        /// Looks up the display text for the current FileType on each read via
        /// DisplayStringAttributeApp.
        /// </summary>
        public string FileTypeString { get { return DisplayStringAttributeApp.GetEnumDisplayString(typeof(EnumSearchFileType), this.FileType); } }

        /// <summary>
        /// データサイズ
        /// </summary>
        public Int64 DataSize
        {
            get { return this.m_sDataSize; }
            set
            {
                // Int64 lets sizes above the Int32 limit of about 2.1 billion be held, and the
                // setter skips notification when the size is unchanged.
                if (this.m_sDataSize != value)
                {
                    this.m_sDataSize = value;

                    NotifyPropertyChanged("DataSize");
                }
            }
        }

        /// <summary>
        /// 作成日時
        /// </summary>
        public string CreateDateTime
        {
            get { return this.m_sCreateDateTime; }
            set
            {
                // Times are kept as text as given, so comparison is by string content, not by time
                // value.
                if (this.m_sCreateDateTime != value)
                {
                    this.m_sCreateDateTime = value;

                    NotifyPropertyChanged("CreateDateTime");
                }
            }
        }

        /// <summary>
        /// 更新日時
        /// </summary>
        public string UpdateDateTime
        {
            get { return this.m_sUpdateDateTime; }
            set
            {
                if (this.m_sUpdateDateTime != value)
                {
                    this.m_sUpdateDateTime = value;

                    NotifyPropertyChanged("UpdateDateTime");
                }
            }
        }
        #endregion

        #region パブリック メソッド
        /// <summary>
        /// 複製する
        /// </summary>
        /// <returns>インスタンス</returns>
        public override object Clone()
        {
            // Fields start at 0, null and the enum's default, so properties equal to those raise
            // no notification on the copy.
            SearchItem oReturn = new SearchItem();

            oReturn.No = this.No;
            // Copying the path also raises FileName on the copy through the setter.
            oReturn.FileFullPath = this.FileFullPath;
            oReturn.DataSize = this.DataSize;
            oReturn.FileType = this.FileType;
            oReturn.CreateDateTime = this.CreateDateTime;
            oReturn.UpdateDateTime = this.UpdateDateTime;

            return oReturn;
        }
        #endregion
    }

}
