/*
 * Shape attribute kinds valued Error 0, NotPrint 1, Global 2, Nomal 3.
 */
namespace TELRIVIA.MLV5.Common.Design.UI.View.Shapes
{
	public enum EnumAttributeType
	{
		Error,
		NotPrint,
		Global,
		Nomal
	}
}
