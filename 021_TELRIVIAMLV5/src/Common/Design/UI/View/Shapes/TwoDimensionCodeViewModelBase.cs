/*
 * Base view model for two-dimensional code objects that exposes the object data typed as
 * Data.TwoDimensionCode. It counts the bytes of pasted data in an encoding the caller chooses. The
 * paste-data check and the variable-data bytes have default answers that derived view models can
 * override.
 */
using System.Windows.Media.Effects;
using System.Windows;
using TELRIVIA.MLV5.Common.Design.UI.ViewModel;
using System.Text;

namespace TELRIVIA.MLV5.Common.Design.UI.View.Shapes
{
    /// <summary>
    /// 二次元コードオブジェクトのViewModelBaseクラス
    /// </summary>
    public class TwoDimensionCodeViewModelBase : ShapesViewModelBase
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="oObjectData"></param>
        public TwoDimensionCodeViewModelBase(Data.TwoDimensionCode oObjectData)
            : base(oObjectData)
        {
        }

        /// <summary>
        /// オブジェクト情報
        /// </summary>
        public Data.TwoDimensionCode MyData
        {
            // Null when ObjectData is not a Data.TwoDimensionCode.
            get { return ObjectData as Data.TwoDimensionCode; }
        }

        /// <summary>
        /// 二次元コードデータを求める
        /// </summary>
        /// <param name="oEncoding"></param>
        /// <returns></returns>
        public virtual int GetDataByteCount(Encoding oEncoding)
        {
            int nByteCount = 0;

            switch (this.MyData.DataType)
            {
                // Pasted data is counted in the caller's encoding, so "ABC" gives 3 bytes in
                // UTF-8; null or empty text gives 0.
                case Data.EnumDataType.Paste:
                    // 貼り付け
                    string sText = this.MyData.PasteData;
                    if (string.IsNullOrEmpty(sText))
                    {
                        nByteCount = 0;
                    }
                    else
                    {
                        nByteCount = oEncoding.GetByteCount(sText);
                    }
                    break;
                // Variable data, and any other data type, count as 0 bytes here.
                case Data.EnumDataType.Variable:
                default:
                    nByteCount = 0;
                    break;
            }
            return nByteCount;
        }

        /// <summary>
        /// 貼り付けデータのチェック
        /// </summary>
        /// <returns></returns>
        public virtual bool CheckPasteData(Encoding encoding)
        {
            // The default accepts any paste data.
            return true;
        }

        /// <summary>
        /// 可変データを取得
        /// </summary>
        /// <returns></returns>
        public virtual byte[] GetVariableData(Encoding oEncoding)
        {
            // The default returns an empty array rather than null.
            return new byte[0];
        }
    }
}
