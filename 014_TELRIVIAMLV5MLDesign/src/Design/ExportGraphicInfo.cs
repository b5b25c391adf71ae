/*
 * Pairs a local graphic with the global graphic it maps to.
 */
using TELRIVIA.MLV5.Common.Graphic.Data;

namespace TELRIVIA.MLV5.MLDesign.Design
{
	public class ExportGraphicInfo
	{
		public Common.Graphic.Data.Graphic Local { get; set; }
		public Common.Graphic.Data.Graphic Global { get; set; }
	}
}
