/*
 * Wraps a CompositeSymbol data object for the composite symbol shape and provides overridable
 * hooks for design values and data checks. The base hooks accept everything: they return empty
 * arrays, checks return true and IsAIGTINData returns false.
 */
using System.Text;
using System.Drawing;

namespace TELRIVIA.MLV5.Common.Design.UI.View.Shapes
{
    public class CompositeSymbolViewModelBase : ShapesViewModelBase
    {
        public CompositeSymbolViewModelBase(Data.CompositeSymbol oObjectData) : base(oObjectData) { }

        public Data.CompositeSymbol MyData { get { return ObjectData as Data.CompositeSymbol; } }

        /// <summary>
        /// An empty array here makes GetDefaultValue count the Variable first part as length 0.
        /// </summary>
        public virtual void GetDesignBarcodeValue1(out byte[] oData)
        {
            oData = new byte[0];
        }

        public virtual void GetDesignBarcodeValue2(out byte[] oData)
        {
            oData = new byte[0];
        }

        public virtual bool CheckPasteData(Encoding encoding, byte[] data1, byte[] data2)
        {
            return true;
        }

        public virtual bool ErrorCheckVariable(Size symbolSize, Encoding encoding)
        {
            return true;
        }

        public virtual bool IsAIGTINData(out byte[] oData, out string[] sData)
        {
            oData = new byte[0];
            sData = new string[0];

            return false;
        }
    }
}
