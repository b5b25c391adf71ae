using TELRIVIA.MLV5.Common.Design;

namespace TELRIVIA.MLV5.Controls
{
    /// <summary>
    /// 線種のコンボボックス(EnumLineType)
    /// </summary>
    public class ComboBoxLineItem : EnumComboBoxBase
    {
        /// <summary>
        /// 線種を使うオブジェクトの種類
        /// </summary>
        public enum EnumObjectType
        {
            /// <summary>角丸にできる図形(縦横の枠線の太さが同じ)</summary>
            Start,
            /// <summary>線の組み合わせとして描く図形(縦横の枠線の太さが違う)</summary>
            Line,
        }

        /// <summary>
        /// 線種を使うオブジェクトの種類(どちらの種類も全ての線種を選べる)
        /// </summary>
        public EnumObjectType ObjectType { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ComboBoxLineItem()
            : base(typeof(EnumLineType))
        {
        }
    }
}
