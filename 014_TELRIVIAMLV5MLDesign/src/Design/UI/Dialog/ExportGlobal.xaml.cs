using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.Variable.Data;
using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.Dialog
{
    using Manager = TELRIVIA.MLV5.MLDesign.Manager;

    /// <summary>
    /// グローバル情報へのエクスポート: 選んだオブジェクトが使うレイアウト内の変数、図形、表、チェック表を
    /// グローバル情報ファイル(と表・チェック表ファイル)へ移し、オブジェクトの参照をグローバルに付け替える
    /// (ImportGlobal の逆)。
    /// </summary>
    public partial class ExportGlobal : ThemedWindowBase
    {
        public ExportGlobal()
        {
            InitializeComponent();
            Title = GetString("Window.Title");
            // Only objects from the front or back that use a local variable, graphic or check
            // table are listed; any other object has nothing to export.
            lstDesign.ItemsSource = Manager.Design.Settings.FrontSettings.DesignObjects.Cast<DesignObject>()
                .Concat(Manager.Design.Settings.BackSettings.DesignObjects.Cast<DesignObject>())
                .Where(o => o.GetLocalVariableNumbers().Count > 0 || o.GetLocalGraphicCallNames().Any() || o.GetLocalCheckTableNames().Count > 0)
                .ToList();
        }

        private void btnTableFile_Click(object sender, RoutedEventArgs e)
        {
            SelectFile(txtTableFile, "FileDialog.Table.Filter");
        }

        private void btnCheckTableFile_Click(object sender, RoutedEventArgs e)
        {
            SelectFile(txtCheckTableFile, "FileDialog.CheckTable.Filter");
        }

        private void SelectFile(System.Windows.Controls.TextBox oTextBox, string sFilterKey)
        {
            Microsoft.Win32.OpenFileDialog oDialog = new Microsoft.Win32.OpenFileDialog { Filter = GetString(sFilterKey), CheckFileExists = false };
            if (oDialog.ShowDialog(this) == true) { oTextBox.Text = oDialog.FileName; }
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            List<DesignObject> oTargets = lstDesign.SelectedItems.Cast<DesignObject>().ToList();
            // With nothing selected the dialog stays open and nothing changes.
            if (oTargets.Count == 0) { return; }
            // The streams are declared outside the try so that finally closes whatever was opened,
            // on every return path.
            FileStream oTableStream = null;
            FileStream oCheckTableStream = null;
            FileStream oGlobalStream = null;
            try
            {
                string sError;
                if (!Manager.File.HasGlobal || Manager.File.GlobalFile == null)
                {
                    MessageBoxBase.ShowWarnningLevelMessage(GetString("MessageBoxText.W_NoGlobalFile"));
                    return;
                }

                ExportInformation oExportInfo = new ExportInformation();
                // The numbers and names are made distinct across all targets, so a variable used
                // by two objects is exported once.
                if (!oExportInfo.ChangeTarget(
                        oTargets.SelectMany(o => o.GetLocalVariableNumbers()).Distinct().ToList(),
                        oTargets.SelectMany(o => o.GetGlobalVariableNumbers()).Distinct().ToList(),
                        oTargets.SelectMany(o => o.GetLocalGraphicCallNames()).Distinct().ToList(),
                        oTargets.SelectMany(o => o.GetLocalCheckTableNames()).Distinct().ToList(),
                        out sError))
                {
                    MessageBoxBase.ShowErrorLevelMessage(sError);
                    return;
                }

                // 表・チェック表の出力先(無ければ作る)
                MLFile oGlobalTableFile = null;
                MLFile oGlobalCheckTableFile = null;
                // A table file is opened only when the export includes tables. Otherwise its
                // stream stays null and its save is skipped.
                if (oExportInfo.HasTable)
                {
                    if (!OpenOrCreate(txtTableFile.Text, "MessageBoxText.W_NoTableFile", Manager.File.LoadGlobalTableFile, Manager.File.CreateGlobalTableFile, out oTableStream, out oGlobalTableFile)) { return; }
                }
                if (oExportInfo.HasCheckTable)
                {
                    if (!OpenOrCreate(txtCheckTableFile.Text, "MessageBoxText.W_NoCheckTableFile", Manager.File.LoadGlobalCheckTableFile, Manager.File.CreateGlobalCheckTableFile, out oCheckTableStream, out oGlobalCheckTableFile)) { return; }
                }

                // The export works on a clone, so any return before saving leaves
                // Manager.File.GlobalFile unchanged.
                MLFile oGlobalFile = Manager.File.GlobalFile.Clone() as MLFile;
                // On duplicate names the user either accepts the rename or cancels; cancel returns
                // before any object is changed.
                if (oExportInfo.IsDuplicateName(oGlobalFile, oGlobalTableFile, oGlobalCheckTableFile)
                    && MessageBoxBase.ShowQuestionLevelMessage(GetString("ExportWithRenameDialog.Message")) == MessageBoxResult.Cancel)
                {
                    return;
                }

                // The edit buffer is cleared before Run, so it is cleared even when Run then
                // fails.
                Manager.Edit.ClearBuffer();
                if (oExportInfo.Run(oTargets, txtTableFile.Text, txtCheckTableFile.Text, oGlobalFile, oGlobalTableFile, oGlobalCheckTableFile, out sError) != EnumResult.OK)
                {
                    MessageBoxBase.ShowErrorLevelMessage(sError);
                    return;
                }

                // グローバルファイルを書く
                string sGlobalPath = Manager.File.GetAbsoluteFilePath(Manager.Design.Settings.GlobalInformationFile);
                // The global file is saved first, then the table file, then the check table file.
                // The first failure stops the chain, and sError holds its message.
                if (Manager.File.SaveGlobalInformationFile(sGlobalPath, oGlobalFile, out oGlobalStream, out sError) != EnumResult.OK
                    || (oTableStream != null && Manager.File.SaveGlobalTableFile(oTableStream, oGlobalTableFile, out sError) != EnumResult.OK)
                    || (oCheckTableStream != null && Manager.File.SaveGlobalCheckTableFile(oCheckTableStream, oGlobalCheckTableFile, out sError) != EnumResult.OK))
                {
                    MessageBoxBase.ShowErrorLevelMessage(sError);
                    return;
                }

                Manager.File.LoadReferFiles();
                Manager.Design.VariableChanged(null, null);
                Manager.File.UpdateEdit();
                DialogResult = true;
            }
            catch (Exception ex)
            {
                HandleException(ex, true);
            }
            finally
            {
                // This closes the streams opened by OpenOrCreate, including after an early return;
                // they stay open from opening until saving.
                oTableStream?.Close();
                oCheckTableStream?.Close();
                oGlobalStream?.Close();
            }
        }

        /// <summary>
        /// Both signatures match the Manager.File load and create methods, so one helper serves
        /// tables and check tables.
        /// </summary>
        private delegate EnumResult LoadFile(string sFilePath, out FileStream oFileStream, out MLFile oFile, out string sError);
        private delegate EnumResult CreateFile(string sFilePath, out FileStream oFileStream, out MLFile oFile, out string sError);

        /// <summary>出力先のファイルを開く。無いファイルは作る。</summary>
        private bool OpenOrCreate(string sFilePath, string sEmptyKey, LoadFile oLoad, CreateFile oCreate, out FileStream oFileStream, out MLFile oFile)
        {
            oFileStream = null;
            oFile = null;
            // A blank path shows the warning for the given key and touches no file.
            if (string.IsNullOrWhiteSpace(sFilePath))
            {
                MessageBoxBase.ShowWarnningLevelMessage(GetString(sEmptyKey));
                return false;
            }
            string sError;
            // An existing file is loaded and a missing one is created; both paths fill the stream
            // and the file outputs.
            EnumResult eResult = System.IO.File.Exists(sFilePath)
                ? oLoad(sFilePath, out oFileStream, out oFile, out sError)
                : oCreate(sFilePath, out oFileStream, out oFile, out sError);
            if (eResult != EnumResult.OK)
            {
                MessageBoxBase.ShowErrorLevelMessage(sError);
                return false;
            }
            return true;
        }
    }
}
