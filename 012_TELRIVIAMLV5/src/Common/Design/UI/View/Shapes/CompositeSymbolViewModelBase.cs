/*
 * Base view model for composite symbols. It gives typed access to the symbol data and virtual
 * defaults for barcode data, paste checks, variable checks and GS1 detection, which return empty
 * arrays, true or false.
 */
#region Using Directives

using System.Drawing;

using TELRIVIA.MLV5.Common.Design.Data;

#endregion

namespace TELRIVIA.MLV5.Common.Design.UI.View.Shapes
{
	public class CompositeSymbolViewModelBase : ShapesViewModelBase
	{
		public CompositeSymbolViewModelBase(CompositeSymbol oObjectData)
			: base(oObjectData)
		{
		}

		/// <summary>
		/// Yields null when ObjectData is not a CompositeSymbol.
		/// </summary>
		public CompositeSymbol MyData
		{
			get
			{
				return ObjectData as CompositeSymbol;
			}
		}

		// 取出條碼資料_給Editor(抓ShowData1)         
		public virtual void GetDesignBarcodeValue1(out byte[] oData)
		{
			oData = new byte[0];
		}

		// 取出條碼資料_給Editor(抓ShowData2)        
		public virtual void GetDesignBarcodeValue2(out byte[] oData)
		{
			oData = new byte[0];
		}

		// 可否貼上條碼1及條碼2
		public virtual bool CheckPasteData(System.Text.Encoding encoding, byte[] data1, byte[] data2)
		{
			return true;
		}

		public virtual bool ErrorCheckVariable(Size symbolSize, System.Text.Encoding encoding)
		{
			return true;
		}

		// 是否為GS1格式
		public virtual bool IsAIGTINData(out byte[] oData, out string[] sData)
		{
			// By default no GS1 data is reported and both outputs are empty.
			oData = new byte[0];
			sData = new string[0];
			return false;
		}

	}
}
