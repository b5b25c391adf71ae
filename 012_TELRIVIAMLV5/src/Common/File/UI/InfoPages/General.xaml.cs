/*
 * Sets up the general info page; when the running application type is MLPrint, it makes the title,
 * comment and designer boxes read-only, borderless and out of the tab order, and hides the memo
 * grid.
 */
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Controls;
using System.Windows;
using System.Windows.Controls;

namespace TELRIVIA.MLV5.Common.File.UI.InfoPages
{
    public partial class General : LingualUserControl
    {
        #region Public

        public General()
        {
            InitializeComponent();

            if (Manager.App.ApplicationType == EnumApplicationType.MLPrint)
            {
                // MLPrintでは作成者など読み取り専用
                txtTitle.IsReadOnly = txtComment.IsReadOnly = txtDesigner.IsReadOnly = true;
                // Removing the tab stops keeps keyboard focus off fields that cannot be edited.
                txtTitle.IsTabStop = txtComment.IsTabStop = txtDesigner.IsTabStop = false;
                txtTitle.ShowBorder = txtComment.ShowBorder = txtDesigner.ShowBorder = false;

                // メモ欄を非表示
                grdMemo.Visibility = Visibility.Collapsed;
            }
        }

        #endregion
    }
}
