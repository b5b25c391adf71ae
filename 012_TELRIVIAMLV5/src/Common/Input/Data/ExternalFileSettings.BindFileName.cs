using System.Xml.Serialization;

namespace TELRIVIA.MLV5.Common.Input.Data
{
    public partial class ExternalFileSettings
    {
        private void SetBindFileName(string sDisplay)
        {
            string sPath = DisplayFilePath.ToStored(sDisplay);
            // The value is compared in stored form. An edit that maps to the same stored path
            // changes nothing and raises nothing.
            if (sPath != m_sFileName)
            {
                this.FileName = sPath;
                this.NotifyPropertyChanged("BindFileName");
            }
        }

        /// <summary>
        /// 画面に表示するファイル名（FileName の表示形式。設定すると保存形式にして FileName に入れる）。
        /// </summary>
        [XmlIgnore]
        public string BindFileName
        {
            get { return DisplayFilePath.ToDisplay(m_sFileName); }
            set { this.SetBindFileName(value); }
        }
    }
}
