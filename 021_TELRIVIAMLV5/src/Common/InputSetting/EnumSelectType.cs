/*
 * Separates click and drag selection, each with or without Ctrl or Shift held.
 */
namespace TELRIVIA.MLV5.Common.InputSetting
{
    public enum EnumSelectType
    {
        Click = 0,                      //クリック
        ClickAndCtrlOrShift = 1,        //CTRLもしくはSHIFTキー押下状態
        Drag = 2,                       //ドラッグ
        DragAndCtrlOrShift = 3          //CTRLもしくはSHIFTキー押下状態でのドラッグ
    }
}
