/*
 * Values run Simple 0, HalfTone 1, Color 2; EnumRecaptureMethod also names Simple and HalfTone,
 * but at 2 and 3.
 */
namespace TELRIVIA.MLV5.Common.Graphic
{
	/// <summary>
	/// グラフィック表示形式
	/// </summary>
	public enum EnumGraphicDisplayForm
	{
		[DisplayString(ResourceKey = "EnumGraphicDisplayForm.Simple")]
		Simple,
		[DisplayString(ResourceKey = "EnumGraphicDisplayForm.HalfTone")]
		HalfTone,
		[DisplayString(ResourceKey = "EnumGraphicDisplayForm.Color")]
		Color
	}
}
