using System;

namespace TELRIVIA.MLV5.Common.Input
{
    /// <summary>
    /// 区切子編集設定
    /// </summary>
    public enum EnumCommaEdit
    {
        /// <summary>
        /// なし
        /// </summary>
        [DisplayString(ResourceKey = "EnumCommaEdit.None")]
        None,

        /// <summary>
        /// 半角
        /// </summary>
        [DisplayString(ResourceKey = "EnumCommaEdit.Half")]
        Half,

        /// <summary>
        /// 全角
        /// </summary>
        [DisplayString(ResourceKey = "EnumCommaEdit.Full")]
        Full,
    }
}
