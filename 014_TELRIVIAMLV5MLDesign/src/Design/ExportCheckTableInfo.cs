using TELRIVIA.MLV5.Common.CheckTable.Data;

namespace TELRIVIA.MLV5.MLDesign.Design
{
	/// <summary>
	/// Pairs an exported local check table with its shared counterpart.
	/// </summary>
	public class ExportCheckTableInfo
	{
		public CheckTable Local { get; set; }
		public CheckTable Global { get; set; }
	}
}
