namespace TELRIVIA.MLV5.Common.Variable
{
    /// <summary>
    /// 文字列・文字付与の桁揃え文字指定
    /// </summary>
    public enum EnumAlignmentEdit
    {
        /// <summary>指定なし</summary>
        [DisplayStringAttribute(ResourceKey="EnumAlignmentEdit.None")]
        None = 0,
        /// <summary>右寄せ</summary>
        [DisplayStringAttribute(ResourceKey="EnumAlignmentEdit.Right")]
        Right = 1,
        /// <summary>左寄せ</summary>
        [DisplayStringAttribute(ResourceKey="EnumAlignmentEdit.Left")]
        Left = 2,
        /// <summary>中央寄せ</summary>
        [DisplayStringAttribute(ResourceKey="EnumAlignmentEdit.Center")]
        Center = 3
    }
}
