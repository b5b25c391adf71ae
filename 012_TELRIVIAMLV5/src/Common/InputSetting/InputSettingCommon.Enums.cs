/*
 * Enums for the input-setting screen: mouse click mode, edit and field types, placeable object
 * types, canvas image layout, image size adjustment, date-time format targets, move keys and
 * selection methods. Every value is explicit. Only EnumInputObjectType and EnumCanvasImageLayout
 * tag their members with DisplayString keys.
 */
namespace TELRIVIA.MLV5.Common.InputSetting
{
    /// <summary>
    /// Values 2 to 7 match EnumInputObjectType name for name: Image, Button, Line, Triangle,
    /// Rectangle and Circle. At 0 and 1 the names differ, and Sort at 8 has no counterpart there.
    /// </summary>
    public enum EnumInputMouseClickMode
    {
        Select = 0,
        InsertTextPaste = 1,
        Image = 2,
        Button = 3,
        Line = 4,
        Triangle = 5,
        Rectangle = 6,
        Circle = 7,
        Sort = 8,
    }

    public enum EnumEditObjectType
    {
        Variable = 0,
        Input = 1,
        PrintNumber = 2,
    }

    public enum EnumInputFieldType
    {
        Input = 0,
        EditDisplay = 1,
        ActualPrintNumber = 2,
    }

    /// <summary>
    /// 入力項目データで確定入力文字列に適合するタイプ
    /// </summary>
    public enum EnumInputObjectType
    {
        [DisplayString(ResourceKey = "EnumInputObjectType.Input")]
        Input = 0,
        [DisplayString(ResourceKey = "EnumInputObjectType.Text")]
        Text = 1,
        [DisplayString(ResourceKey = "EnumInputObjectType.Image")]
        Image = 2,
        [DisplayString(ResourceKey = "EnumInputObjectType.Button")]
        Button = 3,
        [DisplayString(ResourceKey = "EnumInputObjectType.Line")]
        Line = 4,
        [DisplayString(ResourceKey = "EnumInputObjectType.Triangle")]
        Triangle = 5,
        [DisplayString(ResourceKey = "EnumInputObjectType.Rectangle")]
        Rectangle = 6,
        [DisplayString(ResourceKey = "EnumInputObjectType.Circle")]
        Circle = 7,
    }

    public enum EnumCanvasImageLayout
    {
        /// <summary>
        /// 姿勢で設定されたイメージをそのまま表示する(拡大/縮小は行わない)
        /// <summary>
        [DisplayString(ResourceKey = "EnumCanvasImageLayout.Display")]
        Display = 0,
        /// <summary>
        /// 姿勢で設定されたイメージを並べて表示(±１／２ドットの誤差が出る)
        /// <summary>
        [DisplayString(ResourceKey = "EnumCanvasImageLayout.Arrange")]
        Arrange = 1,
        /// <summary>
        /// 左上１枚のみを上記の論理を適用して表示
        /// <summary>
        [DisplayString(ResourceKey = "EnumCanvasImageLayout.TopLeft")]
        TopLeft = 2,
    }

    /// <summary>
    /// Default is 2, not 0, so an unset field holds Width.
    /// </summary>
    public enum EnumAdjustImageSize
    {
        /// <summary>
        /// ロゴマークの画像に印字枚数分に合わせて横幅を自動補正する
        /// </summary>
        Width = 0,
        /// <summary>
        /// ロゴマークの画像に印字枚数分に合わせて高さを自動補正する
        /// </summary>
        Height = 1,
        /// <summary>
        /// ロゴマークの画像を拡大率に合わせて自動補正しない
        /// </summary>
        Default = 2,
    }

    /// <summary>
    /// 日時書式の対象種別
    /// </summary>
    public enum EnumDateTimeFormatType
    {
        EditDisplay = 0,
        VariableInput = 1,
        VariableNoInput = 2,
    }

    /// <summary>
    /// 移動キー
    /// </summary>
    public enum EnumMoveKey
    {
        Up = 0,
        Down = 1,
        Left = 2,
        Right = 3,
    }

    /// <summary>
    /// 選択方法
    /// </summary>
    public enum EnumSelectType
    {
        /// <summary>
        /// Each CtrlOrShift variant sits one above its plain form: Click at 0 is paired with 1, and
        /// Drag at 2 with 3.
        /// </summary>
        Click = 0,
        ClickAndCtrlOrShift = 1,
        Drag = 2,
        DragAndCtrlOrShift = 3,
    }
}
