/*
 * Pairs a local check table with the global check table it maps to.
 */
using TELRIVIA.MLV5.Common.CheckTable.Data;

namespace TELRIVIA.MLV5.MLDesign.Design
{
	public class ExportCheckTableInfo
	{
		public Common.CheckTable.Data.CheckTable Local { get; set; }
		public Common.CheckTable.Data.CheckTable Global { get; set; }
	}
}
