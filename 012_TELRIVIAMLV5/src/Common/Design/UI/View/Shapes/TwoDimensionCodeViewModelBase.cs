/*
 * Wraps a two-dimensional code object for the design view and reports the byte size of its print
 * data. GetDataByteCount counts pasted text in the given encoding and returns 0 for variable data
 * or any other type. CheckPasteData and GetVariableData are virtual defaults that accept any input
 * and return no bytes, and subclasses can override them.
 */
using System.Text;
using TELRIVIA.MLV5.Common.Design.Data;


namespace TELRIVIA.MLV5.Common.Design.UI.View.Shapes
{
    /// <summary>
    /// 二次元コードのデータ部分のビューモデルを表します。
    /// </summary>
    public class TwoDimensionCodeViewModelBase : ShapesViewModelBase
    {
        /// <summary>
        /// 二次元コードの新しいビューモデルのインスタンスを初期化します。
        /// </summary>
        public TwoDimensionCodeViewModelBase(TwoDimensionCode oObjectData)
            : base(oObjectData)
        {
        }

        /// <summary>
        /// 二次元コードを取得します。
        /// </summary>
        public TwoDimensionCode MyData
        {
            // The as cast gives null when ObjectData is of another type.
            get { return ObjectData as TwoDimensionCode; }
        }

        /// <summary>
        /// 印刷データのByte数を取得します。
        /// </summary>
        /// <returns>貼り付けデータのByte数</returns>
        public virtual int GetDataByteCount(Encoding oEncoding)
        {
            int nByteCount = 0;

            switch (MyData.DataType)
            {
                // 貼り付けデータの場合
                case EnumDataType.Paste:
                    string sDataText = MyData.PasteData;

                    // Example: with UTF-8, pasted text "AB" counts 2 bytes; null or empty text
                    // counts 0 without calling the encoding.
                    if (string.IsNullOrEmpty(sDataText))
                    {
                        nByteCount = 0;
                    }
                    else
                    {
                        nByteCount = oEncoding.GetByteCount(sDataText);
                    }
                    break;

                // 可変データの場合
                case EnumDataType.Variable:
                    nByteCount = 0;
                    break;

                default:
                    nByteCount = 0;
                    break;
            }

            return nByteCount;
        }

        /// <summary>
        /// 貼付けデータのチェックを行います。
        /// </summary>
        /// <returns>true:有効な場合</returns>
        public virtual bool CheckPasteData(Encoding encoding)
        {
            return true;
        }

        /// <summary>
        /// 可変データを取得します。
        /// </summary>
        /// <returns></returns>
        public virtual byte[] GetVariableData(Encoding oEncoding)
        {
            return new byte[0];
        }
    }
}
