/*
 * Where a graphic is registered: Local 0 by default, or Global.
 */
namespace TELRIVIA.MLV5.Common.Graphic
{
	public enum EnumGraphicRegistration
	{
		Local,
		Global
	}
}
