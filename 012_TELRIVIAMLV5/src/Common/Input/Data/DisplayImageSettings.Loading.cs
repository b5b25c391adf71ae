namespace TELRIVIA.MLV5.Common.Input.Data
{
    public partial class DisplayImageSettings
    {
        /// <summary>
        /// 背景の画像をファイルから読み込む。失敗した場合は画像を消す。
        /// </summary>
        /// <param name="sMessage">失敗した理由</param>
        /// <param name="sFileName">ファイル名（null の場合は ImageFileName）</param>
        /// <returns>読み込めた場合 true</returns>
        public bool LoadImage(out string sMessage, string sFileName)
        {
            ImageFileData oData;
            // A null sFileName falls back to ImageFileName.
            if (!ImageFileData.TryLoad(sFileName ?? m_sImageFileName, out oData, out sMessage))
            {
                // The image is cleared through the properties so each one raises its own change
                // notice. sMessage keeps the failure reason.
                this.ImageByte = null;
                this.ImagePixelWidth = 0;
                this.ImagePixelHeight = 0;
                return false;
            }
            this.ImagePixelWidth = oData.PixelWidth;
            this.ImagePixelHeight = oData.PixelHeight;
            this.ImageByte = oData.Pixels;
            return true;
        }
    }
}
