/*
 * Attribute control for a multi-selection that takes the array of design objects in its
 * constructor and makes it the data context; all other behavior comes from AttributeBase.
 */
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.Design;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.DataPanels.Multi
{
    /// <summary>
    /// 属性設定コントロール
    /// </summary>
    public class SetAttributeWithText : Base.AttributeBase
    {
        #region Private Member Variables
        /// <summary>
        /// データ
        /// </summary>
        protected ArrayOfDesignObject m_oDatas;
        #endregion

        #region Constructor
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="oDatas">印字要素のオブジェクト配列</param>
        public SetAttributeWithText(ArrayOfDesignObject oDatas)
        {
            // The array itself, not a MultiObject wrapper, becomes the binding source.
            DataContext = oDatas;
        }
        #endregion
    }
}
