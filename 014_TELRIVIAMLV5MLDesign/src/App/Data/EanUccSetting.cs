/*
 * Holds the list of AI barcode templates for EAN.UCC-128 printing behind one read/write property,
 * whose backing field starts out as a new ArrayOfAITemplateInfo instance.
 */
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.App.Data;

namespace TELRIVIA.MLV5.MLDesign.App.Data
{
    /// <summary>
    /// EAN.UCC-128 常用AIバーコード印字設定
    /// </summary>
    public class EanUccSetting
    {
        // (変数名を変更した場合は、各登録処理の記載を変えてください)
        // (プロパティ名を変更した場合は、MLSettingRegistData.xmlの設定も変えてください)

        #region m_oAITemplateInfos関連

        /// <summary>
        /// AIバーコード
        /// </summary>
        private ArrayOfAITemplateInfo m_oAITemplateInfos = new ArrayOfAITemplateInfo();

        /// <summary>
        /// AIバーコード プロパティ
        /// </summary>
        public ArrayOfAITemplateInfo AITemplateInfos
        {
            get { return m_oAITemplateInfos; }
            set
            {
                // The field is replaced only when a different reference arrives; `!=` compares
                // references here unless ArrayOfAITemplateInfo overloads it.
                if (value != m_oAITemplateInfos)
                {
                    m_oAITemplateInfos = value;
                }
            }
        }

        #endregion
    }
}
