/*
 * Lists the kinds of variable that can be added in the variable viewer, starting with an All entry
 * and a symbol-child entry.
 */
namespace TELRIVIA.MLV5.MLDesign.Variable
{
    #region VariableViewer用のデータ型
    /// <summary>
    /// 変数種類
    /// </summary>
    public enum EnumVariableAddType
    {
        All = 0,
        SymbolChild = 1,
        Text_Input = 2,
        /// <summary>
        /// Implicit numbering continues from Text_Input = 2, so Text_Sequence is 3 and Color ends
        /// at 12.
        /// </summary>
        Text_Sequence,
        Text_DateTime,
        Barcode_Input,
        Barcode_Gs1Databar,
        Barcode_Gs1128,
        Barcode_Code128,
        TwoDimensionCode_Input,
        CompositeSymbol_Input,
        Graphic_Input,
        Color,
        /// <summary>固定文字</summary>
    }
    #endregion
}
