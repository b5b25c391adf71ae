/*
 * Lists the shape conversion choices, Shape or Graphic, each with a display string.
 */
namespace TELRIVIA.MLV5.Common.MLConvert;

public enum EnumShapeConvertMethod
{
    [DisplayStringAttribute(ResourceKey="EnumShapeConvertMethod.Shape")]
    Shape,
    [DisplayStringAttribute(ResourceKey="EnumShapeConvertMethod.Graphic")]
    Graphic
}
