/*
 * Code-behind for an auto-save options page, a UserControl whose constructor only loads the layout
 * defined in XAML.
 */
using System.Windows.Controls;


using CMN = TELRIVIA.MLV5.Common;

namespace TELRIVIA.MLV5.MLSort.App.UI.OptionPages
{
    public partial class AutoSave : UserControl
    {
        #region --- 생성자 ---

        public AutoSave()
        {
            InitializeComponent();
        }
        #endregion
    }
}
