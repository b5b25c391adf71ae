/*
 * Pairs a local table with its matching global table.
 */
using TELRIVIA.MLV5.Common.Table.Data;

namespace TELRIVIA.MLV5.MLDesign.Design
{
	public class ExportTableInfo
	{
		public Common.Table.Data.Table Local { get; set; }
		public Common.Table.Data.Table Global { get; set; }
	}
}
