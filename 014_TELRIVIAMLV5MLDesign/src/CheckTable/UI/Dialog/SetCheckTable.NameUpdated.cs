/*
 * Responds to updates of the dialog's name text box by passing them to Commit as a Name buffer
 * change, but only once the m_bInitialLoad flag is set.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.MLDesign.CheckTable.UI.Dialog
{
    /// <summary>
    /// SetCheckTable.xaml の相互作用ロジック
    /// </summary>
    public partial class SetCheckTable : ThemedWindowBase, IDialogUndoRedo
    {
        /// <summary>
        /// Name
        /// </summary>
        /// <param name="sender">イベント発生元</param>
        /// <param name="e">EventArgs</param>
        private void txtName_Updated(object sender, EventArgs e)
        {
            // While m_bInitialLoad is false, the update is dropped and Commit is never called for
            // it.
            if (!m_bInitialLoad)
            {
                return;
            }

            Commit(EnumBufferType.Name);
        }
    }
}
