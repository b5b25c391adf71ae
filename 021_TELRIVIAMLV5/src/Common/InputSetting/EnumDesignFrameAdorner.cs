/*
 * Names the design-surface frame kinds: selection area, moving, drop target, multi-selected shapes
 * and grouped shapes.
 */
namespace TELRIVIA.MLV5.Common.InputSetting
{
    public enum EnumDesignFrameAdorner
    {
        SelectingArea = 0,              // 選択エリア
        Moving = 1,                     // 移動中
        Droppable = 2,                  // ドロップ可能領域
        ShapeSelected = 3,              // 図形複数選択
        GroupSelected = 4,              // グループ化された図形
    }
}
