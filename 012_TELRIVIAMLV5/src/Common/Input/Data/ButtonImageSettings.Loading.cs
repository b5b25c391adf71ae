using System.Xml.Serialization;

namespace TELRIVIA.MLV5.Common.Input.Data
{
    public partial class ButtonImageSettings
    {
        private void SetBindFileName(string sDisplay)
        {
            // The value is compared in stored form, so entering the same file in display form
            // changes nothing and raises no notice.
            string sPath = DisplayFilePath.ToStored(sDisplay);
            if (sPath != m_sFileName)
            {
                this.FileName = sPath;
                // BindFileName is derived from m_sFileName, so it is notified here as well as
                // through FileName.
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

        /// <summary>
        /// ボタンの画像をファイルから読み込む（元の大きさはファイルから読む）。失敗した場合は画像を消す。
        /// </summary>
        /// <param name="sMessage">失敗した理由</param>
        /// <param name="sFileName">ファイル名（null の場合は FileName）</param>
        /// <returns>読み込めた場合 true</returns>
        public bool LoadImage(out string sMessage, string sFileName)
        {
            ImageFileData oData;
            // A null sFileName falls back to the stored FileName; an empty string is passed on
            // unchanged. On failure, sMessage holds the reason.
            if (!ImageFileData.TryLoad(sFileName ?? m_sFileName, out oData, out sMessage))
            {
                this.ClearImage();
                this.NotifyPropertyChanged("ImageUpdated");
                return false;
            }
            // The fields are set directly, so every dependent name is raised below. ImageUpdated
            // comes last, so its handlers see the new size and pixels.
            m_nImagePixelWidth = oData.PixelWidth;
            m_nImagePixelHeight = oData.PixelHeight;
            m_oImageByte = oData.Pixels;
            this.NotifyPropertyChanged("OriginalImageWidth");
            this.NotifyPropertyChanged("OriginalImageHeight");
            this.NotifyPropertyChanged("ImagePixelWidth");
            this.NotifyPropertyChanged("ImagePixelHeight");
            this.NotifyPropertyChanged("ImageByte");
            this.NotifyPropertyChanged("ImageUpdated");
            return true;
        }
    }
}
