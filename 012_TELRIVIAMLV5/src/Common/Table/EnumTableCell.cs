
namespace TELRIVIA.MLV5.Common.Table
{
    /// <summary>
    /// 参照テーブルタブの入力値セル側の項目参照の判定セルの種別
    /// </summary>
    public enum EnumTableCell
    {
        /// <summary>
        /// A欄
        /// </summary>
        [DisplayStringAttribute(ResourceKey="EnumTableCell.A")]
        A,
        /// <summary>
        /// B欄
        /// </summary>
        [DisplayStringAttribute(ResourceKey="EnumTableCell.B")]
        B,
        /// <summary>
        /// C欄
        /// </summary>
        [DisplayStringAttribute(ResourceKey="EnumTableCell.C")]
        C,
        /// <summary>
        /// D欄
        /// </summary>
        [DisplayStringAttribute(ResourceKey="EnumTableCell.D")]
        D,
        /// <summary>
        /// E欄
        /// </summary>
        [DisplayStringAttribute(ResourceKey="EnumTableCell.E")]
        E,
        /// <summary>
        /// F欄
        /// </summary>
        [DisplayStringAttribute(ResourceKey="EnumTableCell.F")]
        F,
        /// <summary>
        /// G欄
        /// </summary>
        [DisplayStringAttribute(ResourceKey="EnumTableCell.G")]
        G,
        /// <summary>
        /// H欄
        /// </summary>
        [DisplayStringAttribute(ResourceKey="EnumTableCell.H")]
        H,
        /// <summary>
        /// I欄
        /// </summary>
        [DisplayStringAttribute(ResourceKey="EnumTableCell.I")]
        I,
        /// <summary>
        /// J欄
        /// </summary>
        [DisplayStringAttribute(ResourceKey="EnumTableCell.J")]
        J,
    }
}
