using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.Controls
{
    /// <summary>
    /// <para>デザイン要素エレメントの基底クラス</para>
    /// <para>Base class for design elements</para>
    /// </summary>
    public class DesignElementBase : UserControl
    {
        /// <summary>
        /// <para>クラスのコンストラクタです。</para>
        /// <para>This constructor.</para>
        /// </summary>
        public DesignElementBase()
        {
        }
    }
}
