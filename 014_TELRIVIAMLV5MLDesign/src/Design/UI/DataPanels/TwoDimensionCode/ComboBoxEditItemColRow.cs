/*
 * A combo box item that carries a column count and a row count alongside its display content; both
 * are 0 unless set.
 */
using DevExpress.Xpf.Editors;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.DataPanels.TwoDimensionCode
{
	public class ComboBoxEditItemColRow
		: DevExpress.Xpf.Editors.ComboBoxEditItem
	{
		public int ColsValue
		{
			get
			{
				return m_nColsValue;
			}
			set
			{
				m_nColsValue
					= value;
			}
		}

		public int RowsValue
		{
			get
			{
				return m_nRowsValue;
			}
			set
			{
				m_nRowsValue
					= value;
			}
		}
		
		private int m_nColsValue
			= 0;
		private int m_nRowsValue
			= 0;
	}
}
