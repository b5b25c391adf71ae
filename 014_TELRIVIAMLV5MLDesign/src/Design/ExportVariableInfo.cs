/*
 * Pairs a local variable item with its matching global item.
 */
using TELRIVIA.MLV5.Common.Variable.Data;

namespace TELRIVIA.MLV5.MLDesign.Design
{
	public class ExportVariableInfo
	{
		public VariableItem Local { get; set; }
		public VariableItem Global { get; set; }
	}
}
