/*
 * Names eight adorner states, numbered 0 to 7 by declaration order.
 */
namespace TELRIVIA.MLV5.Controls
{
    public enum EnumFrameAdorner
    {
        SelectingArea,
        Moving,
        Droppable,
        ShapeSelected,
        SelectingLine,
        LineSelected,
        LineMoving,
        GroupSelected,
    }
}
