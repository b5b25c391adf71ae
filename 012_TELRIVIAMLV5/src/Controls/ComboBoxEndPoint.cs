using TELRIVIA.MLV5.Common.Design;

namespace TELRIVIA.MLV5.Controls
{
    /// <summary>
    /// 終点形状のコンボボックス(EnumEndPointType)
    /// </summary>
    public class ComboBoxEndPoint : EnumComboBoxBase
    {
        /// <summary>
        /// 終点形状を使うオブジェクトの種類
        /// </summary>
        public enum EnumObjectType
        {
            /// <summary>直線</summary>
            LINE,
        }

        /// <summary>
        /// 終点形状を使うオブジェクトの種類
        /// </summary>
        public EnumObjectType ObjectType { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ComboBoxEndPoint()
            : base(typeof(EnumEndPointType))
        {
        }
    }
}
