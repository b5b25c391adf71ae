/*
 * Lets the user pick three print-history folders (layout, sort and sequence output), check that
 * none is empty, create any that are missing, and copy or delete each kind's history files.
 * CreateDirectory relies on Validate having passed first, because an empty path makes
 * Directory.CreateDirectory throw. The folder text boxes are filled by folder-picker buttons. The
 * Save and Clear command handlers take their source folder and file list from the PrintHistory
 * bound as DataContext. Save hands the list to CopyHistories, which asks once before overwriting.
 * Clear confirms with the user and hands the list to DeleteHistories.
 */
using DevExpress.Xpf.Editors;
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Controls;
using System;
using System.IO;
using System.Windows;
using System.Windows.Input;

namespace TELRIVIA.MLV5.MLMaintenance.Window.UI
{
  using File = System.IO.File;

  public partial class History : LingualUserControl
  {
    #region - Constructors -
    public History()
    {
      InitializeComponent();
    }
    #endregion

    #region - Public Methods -
    /// <summary>
    /// 入力値チェック
    /// </summary>
    /// <param name="sWarning">警告内容(Out)</param>
    public bool Validate(out string sWarning)
    {
      if (string.IsNullOrEmpty(bteLayoutFolder.Text))
      {
        sWarning = GetString("MessageBoxText.W_LayoutOutputFolderEmpty");
        return false;
      }
      if (string.IsNullOrEmpty(bteSortFolder.Text))
      {
        sWarning = GetString("MessageBoxText.W_SortOutputFolderEmpty");
        return false;
      }
      if (string.IsNullOrEmpty(bteSequenceFolder.Text))
      {
        sWarning = GetString("MessageBoxText.W_SequenceOutputFolderEmpty");
        return false;
      }
      sWarning = string.Empty;
      return true;
    }
    /// <summary>
    /// フォルダ作成
    /// </summary>
    public void CreateDirectory()
    {
      if (!Directory.Exists(bteLayoutFolder.Text))
      {
        Directory.CreateDirectory(bteLayoutFolder.Text);
      }
      if (!Directory.Exists(bteSortFolder.Text))
      {
        Directory.CreateDirectory(bteSortFolder.Text);
      }
      if (!Directory.Exists(bteSequenceFolder.Text))
      {
        Directory.CreateDirectory(bteSequenceFolder.Text);
      }
    }
    #endregion

    #region - Private Methods -
    /// <summary>
    /// 履歴コピー
    /// </summary>
    /// <param name="sDestinationFolder">コピー先フォルダ</param>
    /// <param name="oHistories">コピー対象のファイルパスの配列</param>
    private void CopyHistories(string sDestinationFolder, string[] oHistories)
    {
      if (this.IsExistDestinationFile(sDestinationFolder, oHistories))
      {
        if (MessageBoxBase.ShowWarnningLevelMessage(this.GetString("MessageBoxText.Q_CopyToOverwritten"), MessageBoxButton.OKCancel, MessageBoxResult.Cancel, "#AppName#") != MessageBoxResult.OK)
        {
          return;
        }
      }
      // Always true: any collision has already been confirmed above, so File.Copy may replace
      // existing files.
      bool bOverWrite = true;
      foreach (string sFilePath in oHistories)
      {
        // Source files that have vanished since the list was built are skipped rather than making
        // File.Copy throw.
        if (File.Exists(sFilePath))
        {
          string sWirteFilePath = Path.Combine(sDestinationFolder, Path.GetFileName(sFilePath));
          File.Copy(sFilePath, sWirteFilePath, bOverWrite);
        }
      }
    }
    /// <summary>
    /// 履歴コピー対象の複数ファイルに対してコピー先に同名ファイルがあるか判定する。
    /// </summary>
    /// <param name="sDestinationFolder">コピー先フォルダ</param>
    /// <param name="oHistories">コピー対象のファイルパスの配列</param>
    /// <returns>trueの場合は一部のファイルが上書きされてしまう。falseの場合は対象ファイルの上書きは発生しない。</returns>
    private bool IsExistDestinationFile(string sDestinationFolder, string[] oHistories)
    {
      foreach (string sFilePath in oHistories)
      {
        if (File.Exists(sFilePath) && File.Exists(Path.Combine(sDestinationFolder, Path.GetFileName(sFilePath))))
        {
          return true;
        }
      }
      return false;
    }
    /// <summary>
    /// 履歴クリア
    /// </summary>
    /// <param name="oHistories">クリア対象のファイルパスの配列</param>
    private void DeleteHistories(string[] oHistories)
    {
      foreach (string sFilePath in oHistories)
      {
        if (File.Exists(sFilePath))
        {
          File.Delete(sFilePath);
        }
      }
    }
    #endregion

    #region - Private Properties -
    /// <summary>
    /// Null when the DataContext is not a PrintHistory. The Save and Clear handlers dereference it
    /// without a check.
    /// </summary>
    private PrintHistory MyData
    {
      get { return this.DataContext as PrintHistory; }
    }
    #endregion

    #region - Private Types -
    private enum EnumHistoryType
    {
      Layout,
      Sort,
      Sequence
    }
    #endregion

    #region - Commands -
    /// <summary>
    /// One shared static command per history kind and action (save or clear). The matching
    /// ...Executed and ...CanExecute handlers below supply the behaviour.
    /// </summary>
    public static RoutedCommand SaveLayoutCommand = new RoutedCommand();
    public static RoutedCommand ClearLayoutCommand = new RoutedCommand();
    public static RoutedCommand SaveSortCommand = new RoutedCommand();
    public static RoutedCommand ClearSortCommand = new RoutedCommand();
    public static RoutedCommand SaveSequenceCommand = new RoutedCommand();
    public static RoutedCommand ClearSequenceCommand = new RoutedCommand();
    #endregion

    #region - Handlers -
    /// <summary>
    /// The dialog starts at the folder currently typed in the box. The box is updated only when the
    /// user confirms with OK.
    /// </summary>
    private void bteLayoutFolder_DefaultButtonClick(object sender, RoutedEventArgs e)
    {
      CustomOpenFolderDialog oSFD = CustomOpenFolderDialog.Create(EnumFileDialogType.LayoutOutputHistory);
      oSFD.Title = GetString(Const.ResourceKey.Description.LayoutFolder);
      oSFD.RootFolder = System.Environment.SpecialFolder.Desktop;
      oSFD.InitialDirectory = bteLayoutFolder.Text;
      oSFD.ShowNewFolderButton = true;
      if (oSFD.ShowDialog(System.Windows.Window.GetWindow(this)) == EnumResult.OK)
      {
        bteLayoutFolder.Text = oSFD.FilePath;
      }
      // Asks WPF to re-run the CanExecute handlers, because the folder text may have just changed.
      // Focus then goes back to the text box.
      oSFD.Dispose();
      CommandManager.InvalidateRequerySuggested();
      bteLayoutFolder.Focus();
    }

    private void bteSortFolder_DefaultButtonClick(object sender, RoutedEventArgs e)
    {
      CustomOpenFolderDialog oSFD = CustomOpenFolderDialog.Create(EnumFileDialogType.SortOutputHistory);
      oSFD.Title = GetString(Const.ResourceKey.Description.SortFolder);
      oSFD.RootFolder = System.Environment.SpecialFolder.Desktop;
      oSFD.InitialDirectory = bteSortFolder.Text;
      oSFD.ShowNewFolderButton = true;
      if (oSFD.ShowDialog(System.Windows.Window.GetWindow(this)) == EnumResult.OK)
      {
        bteSortFolder.Text = oSFD.FilePath;
      }
      oSFD.Dispose();
      CommandManager.InvalidateRequerySuggested();
      bteSortFolder.Focus();
    }

    private void bteSequenceFolder_DefaultButtonClick(object sender, RoutedEventArgs e)
    {
      CustomOpenFolderDialog oSFD = CustomOpenFolderDialog.Create(EnumFileDialogType.SequenceOutputHistory);
      oSFD.Title = GetString(Const.ResourceKey.Description.SequenceFolder);
      oSFD.RootFolder = System.Environment.SpecialFolder.Desktop;
      oSFD.InitialDirectory = bteSequenceFolder.Text;
      oSFD.ShowNewFolderButton = true;
      if (oSFD.ShowDialog(System.Windows.Window.GetWindow(this)) == EnumResult.OK)
      {
        bteSequenceFolder.Text = oSFD.FilePath;
      }
      oSFD.Dispose();
      CommandManager.InvalidateRequerySuggested();
      bteSequenceFolder.Focus();
    }

    /// <summary>
    /// Copies the current layout history files into a folder the user picks, starting from the
    /// user's Documents folder.
    /// </summary>
    private void SaveLayoutCommandExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      // レイアウト出力フォルダをコピーする
      var oSFD = CustomOpenFolderDialog.Create(EnumFileDialogType.SavePrintHistory);
      oSFD.Title = GetString("SaveFileDialog.Title.Layout");
      oSFD.RootFolder = System.Environment.SpecialFolder.Personal;
      oSFD.InitialDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
      var eResult = oSFD.ShowDialog(System.Windows.Window.GetWindow(this));
      if (eResult == EnumResult.OK)
      {
        string sSrc = this.MyData.LayoutFolder;
        string sDest = oSFD.FilePath;
        // Copying a folder onto itself would make every file collide with itself, so this case is
        // refused with a warning before any file is touched.
        if (Library.EqualsFilePath(sSrc, sDest))
        {
          MessageBoxBase.ShowWarnningLevelMessage(this.GetString("MessageBoxText.W_CopySourceEqualToCopyDest"), MessageBoxButton.OK, null, "#AppName#");
          return;
        }
        try
        {
          // Errors from building the file list or from copying are logged through HandleException
          // and also shown to the user. The command then ends without rethrowing.
          var sHistories = this.MyData.GetLayoutHistories(false, DateTime.Now);
          this.CopyHistories(sDest, sHistories);
        }
        catch (Exception ex)
        {
          HandleException(ex, false);
          MessageBoxBase.ShowWarnningLevelMessage(ex.Message, MessageBoxButton.OK, null, "#AppName#");
        }
      }
    }

    /// <summary>
    /// Always available. The Save command does not depend on the folder boxes being filled.
    /// </summary>
    private void SaveLayoutCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = true;
    }

    /// <summary>
    /// Same flow as the layout save, but it uses SortFolder and the sort history list.
    /// </summary>
    private void SaveSortCommandExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      // ソートフォルダをコピーする
      var oSFD = CustomOpenFolderDialog.Create(EnumFileDialogType.SavePrintHistory);
      oSFD.Title = GetString("SaveFileDialog.Title.Sort");
      oSFD.RootFolder = System.Environment.SpecialFolder.Personal;
      oSFD.InitialDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
      var eResult = oSFD.ShowDialog(System.Windows.Window.GetWindow(this));
      if (eResult == EnumResult.OK)
      {
        string sSrc = this.MyData.SortFolder;
        string sDest = oSFD.FilePath;
        if (Library.EqualsFilePath(sSrc, sDest))
        {
          MessageBoxBase.ShowWarnningLevelMessage(this.GetString("MessageBoxText.W_CopySourceEqualToCopyDest"), MessageBoxButton.OK, null, "#AppName#");
          return;
        }
        try
        {
          var sHistories = this.MyData.GetSortHistories(false, DateTime.Now);
          this.CopyHistories(sDest, sHistories);
        }
        catch (Exception ex)
        {
          HandleException(ex, false);
          MessageBoxBase.ShowWarnningLevelMessage(ex.Message, MessageBoxButton.OK, null, "#AppName#");
        }
      }
    }

    private void SaveSortCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = true;
    }

    /// <summary>
    /// Same flow as the layout save, but it uses SequenceFolder and the sequence history list.
    /// </summary>
    private void SaveSequenceCommandExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      // シーケンスフォルダをコピーする
      var oSFD = CustomOpenFolderDialog.Create(EnumFileDialogType.SavePrintHistory);
      oSFD.Title = GetString("SaveFileDialog.Title.Sequence");
      oSFD.RootFolder = System.Environment.SpecialFolder.Personal;
      oSFD.InitialDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
      var eResult = oSFD.ShowDialog(System.Windows.Window.GetWindow(this));
      if (eResult == EnumResult.OK)
      {
        string sSrc = this.MyData.SequenceFolder;
        string sDest = oSFD.FilePath;
        if (Library.EqualsFilePath(sSrc, sDest))
        {
          MessageBoxBase.ShowWarnningLevelMessage(this.GetString("MessageBoxText.W_CopySourceEqualToCopyDest"), MessageBoxButton.OK, null, "#AppName#");
          return;
        }
        try
        {
          var sHistories = this.MyData.GetSequenceHistories(false, DateTime.Now);
          this.CopyHistories(sDest, sHistories);
        }
        catch (Exception ex)
        {
          HandleException(ex, false);
          MessageBoxBase.ShowWarnningLevelMessage(ex.Message, MessageBoxButton.OK, null, "#AppName#");
        }
      }
    }

    private void SaveSequenceCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = true;
    }

    /// <summary>
    /// Deletes the current layout history files after an OK/Cancel confirmation whose default
    /// answer is Cancel. Any error is logged and shown, not rethrown.
    /// </summary>
    private void ClearLayoutCommandExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      // レイアウト出力ファイルをクリアする
      if (MessageBoxBase.ShowWarnningLevelMessage(this.GetString("MessageBoxText.Q_ClearLayout"),MessageBoxButton.OKCancel, MessageBoxResult.Cancel, "#AppName#") == MessageBoxResult.OK)
      {
        try
        {
          var sHistories = this.MyData.GetLayoutHistories(false, DateTime.Now);
          this.DeleteHistories(sHistories);
        }
        catch (Exception ex)
        {
          HandleException(ex, false);
          MessageBoxBase.ShowWarnningLevelMessage(ex.Message, MessageBoxButton.OK, null, "#AppName#");
        }
      }
    }

    private void ClearLayoutCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = true;
    }

    /// <summary>
    /// Same as the layout clear, but for the sort history list.
    /// </summary>
    private void ClearSortCommandExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      // ソートフォルダをクリアする
      if (MessageBoxBase.ShowWarnningLevelMessage(this.GetString("MessageBoxText.Q_ClearSort"), MessageBoxButton.OKCancel, MessageBoxResult.Cancel, "#AppName#") == MessageBoxResult.OK)
      {
        try
        {
          var sHistories = this.MyData.GetSortHistories(false, DateTime.Now);
          this.DeleteHistories(sHistories);
        }
        catch (Exception ex)
        {
          HandleException(ex, false);
          MessageBoxBase.ShowWarnningLevelMessage(ex.Message, MessageBoxButton.OK, null, "#AppName#");
        }
      }
    }

    private void ClearSortCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = true;
    }

    /// <summary>
    /// Same as the layout clear, but for the sequence history list.
    /// </summary>
    private void ClearSequenceCommandExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      // シーケンスフォルダをクリアする
      if (MessageBoxBase.ShowWarnningLevelMessage(this.GetString("MessageBoxText.Q_ClearSequence"), MessageBoxButton.OKCancel, MessageBoxResult.Cancel, "#AppName#") == MessageBoxResult.OK)
      {
        try
        {
          var sHistories = this.MyData.GetSequenceHistories(false, DateTime.Now);
          this.DeleteHistories(sHistories);
        }
        catch (Exception ex)
        {
          HandleException(ex, false);
          MessageBoxBase.ShowWarnningLevelMessage(ex.Message, MessageBoxButton.OK, null, "#AppName#");
        }
      }
    }

    private void ClearSequenceCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = true;
    }
    #endregion

    #region - Private Types -
    /// <summary>
    /// Resource-key names for this control. Their values match the literal keys passed to GetString
    /// in the methods above.
    /// </summary>
    private class Const
    {
      public struct ResourceKey
      {
        public struct Description
        {
          public const string LayoutFolder = "Description.LayoutFolder";
          public const string SortFolder = "Description.SortFolder";
          public const string SequenceFolder = "Description.SequenceFolder";
        }

        public struct MessageBoxText
        {
          public const string W_LayoutOutputFolderEmpty = "MessageBoxText.W_LayoutOutputFolderEmpty";
          public const string W_SortOutputFolderEmpty = "MessageBoxText.W_SortOutputFolderEmpty";
          public const string W_SequenceOutputFolderEmpty = "MessageBoxText.W_SequenceOutputFolderEmpty";
          public const string W_CopySourceEqualToCopyDest = "MessageBoxText.W_CopySourceEqualToCopyDest";
          public const string Q_ClearLayout = "MessageBoxText.Q_ClearLayout";
          public const string Q_ClearSort = "MessageBoxText.Q_ClearSort";
          public const string Q_ClearSequence = "MessageBoxText.Q_ClearSequence";
          public const string Q_CopyToOverwritten = "MessageBoxText.Q_CopyToOverwritten";
        }

        public struct SaveFileDialog
        {
          public const string Filter = "SaveFileDialog.Filter";

          public struct Title
          {
            public const string Layout = "SaveFileDialog.Title.Layout";
            public const string Sort = "SaveFileDialog.Title.Sort";
            public const string Sequence = "SaveFileDialog.Title.Sequence";
          }
        }
      }
    }
    #endregion
  }
}
