/*
 * Names five adorner states, numbered 0 to 4, with no display keys.
 */
namespace TELRIVIA.MLV5.Common.InputSetting.UI.ViewControls
{
    public enum EnumDesignFrameAdorner
    {
        SelectingArea = 0,
        Moving = 1,
        Droppable = 2,
        ShapeSelected = 3,
        GroupSelected = 4,
    }
}
