/*
 * Launches Paint on a given image file from a background thread and keeps this wait dialog open
 * until Paint exits. The constructor starts a BackgroundWorker with the file path. DoWork locates
 * mspaint.exe, starts it and blocks on WaitForExit. RunWorkerCompleted then resets the cursor and
 * closes the window. Meanwhile OnClosing refuses to close while the worker is busy, so the dialog
 * cannot be dismissed while Paint is still running.
 */
using System.Text;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;

using System.Diagnostics;
using System.IO;
using System.ComponentModel;

namespace TELRIVIA.MLV5.Common.App.UI.Dialog
{
    using TELRIVIA.MLV5.Controls;

    /// <summary>
    /// Interaction logic for GraphicEditingMessage.xaml
    /// </summary>
	public partial class GraphicEditingMessage : ThemedWindowBase
    {
        /// <summary>
        /// Backgorund thread 用。
        /// 
        /// Move a drawn file to internal buffer.
        /// </summary>
        BackgroundWorker m_oBackgroundWorker = null;

		/// <summary>
		/// コンストラクタ
		/// </summary>
        public GraphicEditingMessage(string sFilePath)
        {
            this.InitializeComponent();

            this.Title = this.GetString("Window.Title");

            // The wait cursor stays for the whole editing session; it is cleared in OnClosing and
            // again in the completed handler.
            this.Cursor = Cursors.Wait;

            // run background worker.
            m_oBackgroundWorker = new BackgroundWorker();
            m_oBackgroundWorker.DoWork += new DoWorkEventHandler(this.BackgroundWorker_DoWork);
            m_oBackgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.BackgroundWorker_RunWorkerCompleted);
            // The path reaches DoWork as e.Argument. Work starts inside the constructor, so Paint
            // may launch before the window is shown.
            m_oBackgroundWorker.RunWorkerAsync(sFilePath);
        }

        /// <summary>
        /// Executed when this form is closing.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnClosing(CancelEventArgs e)
        {
            // Every close attempt is cancelled while Paint is open. By the time RunWorkerCompleted
            // runs, IsBusy is already false, so its Close call passes this check.
            if (m_oBackgroundWorker != null && m_oBackgroundWorker.IsBusy)
            {
                e.Cancel = true;
                return;
            }

            this.Cursor = null;

            base.OnClosing(e);
        }


        #region Background thread methods, handlers.

        /// <summary>
        /// Call by Background thread.
        /// 
        /// 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // check MS Paint.
            string sMsPaintPath = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.System), "mspaint.exe");

            // The per-user WindowsApps folder is tried next. If neither file exists, the System
            // path is kept and Process.Start fails. That exception surfaces in RunWorkerCompleted,
            // which closes the dialog either way.
            if (System.IO.File.Exists(sMsPaintPath) == false)
            {
                // ないなら WindowsApps フォルダをトライ
                string sLocalApplicationData = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData);
                sLocalApplicationData = Path.Combine(sLocalApplicationData, @"Microsoft\WindowsApps");
                sLocalApplicationData = Path.Combine(sLocalApplicationData, "mspaint.exe");

                if (System.IO.File.Exists(sLocalApplicationData))
                {
                    sMsPaintPath = sLocalApplicationData;
                }
            }

            string arg = e.Argument as string;
            // A null or missing path gives an empty argument, so Paint opens without a file. An
            // existing path is wrapped in quotes so spaces do not split it: C:\My Pics\a.png
            // becomes "C:\My Pics\a.png".
            if (System.IO.File.Exists(arg) == true)
            {
                arg = string.Format("\"{0}\"", arg);
            }
            else
            {
                arg = string.Empty;
            }

            using (Process pro = new Process())
            {
                //使用するアプリケーションのパスを取得
                pro.StartInfo.FileName = sMsPaintPath;
                //コマンドライン引数を指定する
                pro.StartInfo.Arguments = arg;//ファイル名（パスは環境によって変更）
                                              //起動
                pro.Start();
                // This blocks the worker thread, not the UI thread, until the user closes Paint;
                // only then does RunWorkerCompleted fire.
                pro.WaitForExit();
            }
        }

        /// <summary>
        /// Call by Background thread.
        /// 
        /// 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BackgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            this.Cursor = null;
            this.Close();
        }

        #endregion
    }
}
