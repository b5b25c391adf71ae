using System;
using System.Drawing;
using System.Windows.Forms;

namespace TELRIVIA.MLV5.Common.App.UI.Dialog
{
    /// <summary>
    /// 設定ファイルの内容がサーバーとローカルで違うとき、どちらを優先するかを選ぶダイアログ（Windows Forms）
    /// </summary>
    public class MessageBoxCustomConfirmation : Form
    {
        /// <summary>
        /// These are resource keys passed to GetBaseString, not the displayed texts.
        /// </summary>
        private static class Const
        {
            public const string Message = "MessageBoxCustomConfirmation.Message";
            public const string Server = "MessageBoxCustomConfirmation.Server";
            public const string Local = "MessageBoxCustomConfirmation.Local";
            public const string Cancel = "MessageBoxCustomConfirmation.Cancel";
        }

        /// <summary>
        /// サーバーのファイルを優先する
        /// </summary>
        public bool IsServer { get; private set; }

        /// <summary>
        /// ローカルのファイルを優先する
        /// </summary>
        public bool IsLocal { get; private set; }

        public MessageBoxCustomConfirmation()
        {
            this.Text = Manager.App.Name;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.MinimizeBox = false;
            this.MaximizeBox = false;
            this.ShowInTaskbar = false;
            // ShowDialog is called without an owner, so TopMost keeps the dialog from hiding
            // behind other windows.
            this.TopMost = true;
            this.AutoSize = true;
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;

            Label lblMessage = new Label
            {
                Text = Manager.App.GetBaseString(Const.Message),
                AutoSize = true,
                MaximumSize = new Size(420, 0),
                Margin = new Padding(12),
            };
            // Setting DialogResult on a button closes the form with that result: Yes means server
            // and No means local.
            Button btnServer = new Button { Text = Manager.App.GetBaseString(Const.Server), AutoSize = true, DialogResult = DialogResult.Yes };
            Button btnLocal = new Button { Text = Manager.App.GetBaseString(Const.Local), AutoSize = true, DialogResult = DialogResult.No };
            Button btnCancel = new Button { Text = Manager.App.GetBaseString(Const.Cancel), AutoSize = true, DialogResult = DialogResult.Cancel };

            FlowLayoutPanel pnlButtons = new FlowLayoutPanel
            {
                FlowDirection = FlowDirection.RightToLeft,
                AutoSize = true,
                Dock = DockStyle.Fill,
                Margin = new Padding(12),
            };
            // With RightToLeft flow the first control added sits rightmost, so the buttons read
            // Server, Local, Cancel from the left.
            pnlButtons.Controls.Add(btnCancel);
            pnlButtons.Controls.Add(btnLocal);
            pnlButtons.Controls.Add(btnServer);

            TableLayoutPanel pnlRoot = new TableLayoutPanel { AutoSize = true, ColumnCount = 1, RowCount = 2, Dock = DockStyle.Fill };
            pnlRoot.Controls.Add(lblMessage, 0, 0);
            pnlRoot.Controls.Add(pnlButtons, 0, 1);
            this.Controls.Add(pnlRoot);

            // Enter picks the server file and Esc cancels.
            this.AcceptButton = btnServer;
            this.CancelButton = btnCancel;
        }

        /// <summary>
        /// ダイアログを表示する
        /// </summary>
        /// <returns>OK = どちらかを選んだ（IsServer / IsLocal）、Cancel = キャンセル、Error = 表示できなかった</returns>
        public new EnumResult ShowDialog()
        {
            // Reset first so a reused form never reports the previous choice.
            IsServer = false;
            IsLocal = false;
            DialogResult eResult;
            try
            {
                eResult = base.ShowDialog();
            }
            catch (Exception)
            {
                // A failure to show leaves both flags false.
                return EnumResult.Error;
            }
            switch (eResult)
            {
                case DialogResult.Yes:
                    IsServer = true;
                    return EnumResult.OK;
                case DialogResult.No:
                    IsLocal = true;
                    return EnumResult.OK;
                // Closing from the title bar also ends up here as Cancel.
                default:
                    return EnumResult.Cancel;
            }
        }
    }
}
