/*
 * Lists the kinds of shape object a layout can hold; values are implicit and count from zero in
 * declaration order, so inserting a member shifts every later one.
 */
using System;

namespace TELRIVIA.MLV5.Common.Design.UI.View.Shapes
{
    /// <summary>
    /// Type of Shape Object
    /// </summary>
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

        OutRfid,
        // Named by MLDesign (014)
        GroupRectangle,
    }
}
