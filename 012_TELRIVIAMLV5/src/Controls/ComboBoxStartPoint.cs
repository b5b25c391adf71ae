using TELRIVIA.MLV5.Common.Design;

namespace TELRIVIA.MLV5.Controls
{
    /// <summary>
    /// 始点形状のコンボボックス(EnumStartPointType)
    /// </summary>
    public class ComboBoxStartPoint : EnumComboBoxBase
    {
        /// <summary>
        /// 始点形状を使うオブジェクトの種類
        /// </summary>
        public enum EnumObjectType
        {
            /// <summary>直線</summary>
            LINE,
        }

        /// <summary>
        /// 始点形状を使うオブジェクトの種類
        /// </summary>
        public EnumObjectType ObjectType { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ComboBoxStartPoint()
            : base(typeof(EnumStartPointType))
        {
        }
    }
}
