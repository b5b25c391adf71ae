using System.Text;
using TELRIVIA.MLV5.Common.Design.Data;

namespace TELRIVIA.MLV5.Common.Design.UI.View.Shapes
{
    public class BarcodeViewModelBase : ShapesViewModelBase
    {
        public BarcodeViewModelBase(Data.Barcode oObjectData) : base(oObjectData)
        {
        }

        /// <summary>
        /// Returns null when ObjectData is not a Data.Barcode, since the "as" cast does not throw.
        /// </summary>
        public Data.Barcode MyData
        {
            get
            {
                return (ObjectData as Data.Barcode);
            }
        }


        /// <summary>
        /// 객체의 데이터에 따른 값체크
        /// </summary>
        /// <param name="encoding"></param>
        public virtual bool CheckPasteData(Encoding encoding)
        {
            // Base version accepts any pasted data; derived barcode types override to enforce
            // their own limits.
            return true;
        }

        /// <summary>
        /// 붙여넣기시 심볼의 크기와 인코딩까지 변수시 방법에 대한 체크
        /// </summary>
        /// <param name="symbolSize"></param>
        /// <param name="encoding"></param>
        /// <returns></returns>
        public virtual bool ErrorCheckVariable(System.Drawing.Size symbolSize, Encoding encoding)
        {
            // Base version never reports an error for a variable symbol size or encoding.
            return true;
        }

        /// <summary>
        /// 디자인 화면에서 나오는 바인딩 문자열값 얻기
        /// </summary>
        /// <param name="oData"></param>
        /// <returns></returns>
        public virtual bool GetDesignBarcodeValue(out byte[] oData)
        {
            // The out array is always set to an empty array so callers get a non-null value even
            // on false.
            oData = new byte[] { };
            return false;
        }

        /// <summary>
        /// 디자인 화면에서 나오는 하단 문구 바인딩 문자열값 얻기
        /// </summary>
        /// <param name="oData"></param>
        /// <returns></returns>
        public virtual bool GetDesignAnnotationValue(out byte[] oData)
        {
            // Same contract as GetDesignBarcodeValue: empty array and false unless overridden.
            oData = new byte[] { };
            return false;
        }

        /// <summary>
        /// AI포함 GTIN 데이터가 있는 데이터인가 
        /// </summary>
        /// <param name="oData"></param>
        /// <param name="sData"></param>
        /// <returns></returns>
        public virtual bool IsAIGTINData(out byte[] oData, out string[] sData)
        {
            // Both out values are empty, not null, when no GTIN data is found.
            oData = new byte[] { };
            sData = new string[] { };
            return false;
        }
    }
}
