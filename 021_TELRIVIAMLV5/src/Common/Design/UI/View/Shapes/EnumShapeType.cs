/*
 * Sixteen shape kinds valued 0 to 15 in declaration order, Text first and OutRfid last.
 */
namespace TELRIVIA.MLV5.Common.Design.UI.View.Shapes
{
	public enum EnumShapeType
	{
		Text,
		Barcode,
		TwoDimensionCode,
		CompositeSymbol,
		Graphic,
		Line,
		Rectangle,
		Triangle,
		Circle,
		AutoShape,
		Table,
		Reverse,
		RedArea,
		Command,
		OutCommand,
		OutRfid
	}
}
