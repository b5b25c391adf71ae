/*
 * Runs a modal dialog that lists backup files from the SelectBackupParam passed in, lets the user
 * open one, delete one or delete all of them, and re-sorts the list when a grid column header asks
 * for it. The parameter object is both the DataContext and the source of the grid's items, so
 * deletions and sorts change its BackupFileInfos collection in place and the grid follows. Open,
 * Delete and DeleteAll are routed commands whose CanExecute handlers depend on the current grid
 * selection or on the list count, and each Executed handler checks that again before acting. When
 * a file is opened, its path is written back to the parameter and the dialog closes with a true
 * result for the caller to read.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using DevExpress.Xpf.Grid;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Controls;
using static TELRIVIA.MLV5.Manager;
using System.IO;
using System.Collections.Generic;
using System.Windows.Controls;

namespace TELRIVIA.MLV5.Common.File.UI.Dialog
{
    /// <summary>
    /// バックアップファイルを選択して開くダイアログを表す。
    /// </summary>
    public partial class SelectBackup : ThemedWindowBase
    {
        #region 定数
        /// <summary> 定数fields </summary>
        private class Const
        {
            /// <summary> resources.xamlのkey定数 </summary>
            public struct ResourceKeys
            {
                /// <summary> タイトル文字列 </summary>
                public const string WindowTitle = "Window.Title";

                /// <summary> MessageBox用文言定義 </summary>
                public struct MessageBoxText
                {
                    /// <summary> 削除エラー </summary>
                    public const string W_DeleteFailed = "MessageBoxText.W_DeleteFailed";
                }
            }
        }

        /// <summary>
        /// Sort keys for the list; ColumnNameToSortKey maps the grid column names colType and
        /// colTime onto these two values.
        /// </summary>
        private enum EnumBackupFileListSortKey
        {
            Type,   //上書き保存種別
            Time,   //上書き保存日時
        }
        #endregion

        #region コマンド

        /// <summary> Openコマンド </summary>
        public static RoutedCommand OpenCommand = new RoutedCommand();

        /// <summary> Deleteコマンド </summary>
        public static RoutedCommand DeleteCommand = new RoutedCommand();

        /// <summary> 全件削除コマンド </summary>
        public static RoutedCommand DeleteAllCommand = new RoutedCommand();

        #endregion

        #region コンストラクタ
        /// <summary>
        /// 新しいインスタンスを生成する。
        /// </summary>
        /// <param name="oParam">コンストラクタパラメータ</param>
        public SelectBackup(SelectBackupParam oParam)
        {
            // 画面初期化
            InitializeComponent();

            // タイトルバーの文字列を設定
            this.Title = GetString(Const.ResourceKeys.WindowTitle);

            // コンストラクタパラメータ
            DataContext = oParam;

            // データソースの設定
            grdCtrl.ItemsSource = oParam.BackupFileInfos;

            // アプリケーション種別毎のヘルプIDの設定
            switch (Manager.App.ApplicationType)
            {
                // Only the two application types listed here get a help ID; for any other type
                // HelpId keeps whatever value it already had, and btnHelp_Click passes that value
                // on.
                case EnumApplicationType.MLDesign:
                    HelpId = "MLDesign_Dialog_File_SelectBackup";
                    break;
                case EnumApplicationType.MLSort:
                    HelpId = "MLSort_Dialog_File_SelectBackup";
                    break;
            }
        }
        #endregion

        #region プロパティ

        /// <summary>
        /// コンストラクタパラメータを取得する。
        /// </summary>
        private SelectBackupParam MyData
        {
            // Reads back the parameter set as DataContext in the constructor; it is null if
            // DataContext holds anything that isn't a SelectBackupParam, which is why the
            // DeleteAll and Sort checks test it for null.
            get { return (DataContext as SelectBackupParam); }
        }

        /// <summary>
        /// 選択されたバックアップ情報を取得する。
        /// </summary>
        private BackupFileInfo SelectedBackupFileInfo
        {
            get
            {
                object oSelectedItem;
                // With no selected row in the grid view the result is null, and that null is what
                // disables the Open and Delete commands.
                if (!grdView.GetSelectedItem(out oSelectedItem))
                {
                    return null;
                }
                // A selected item of another type also gives null rather than throwing an invalid
                // cast exception.
                BackupFileInfo oSelectedBackupFileInfo = oSelectedItem as BackupFileInfo;
                if (oSelectedBackupFileInfo == null)
                {
                    return null;
                }
                return oSelectedBackupFileInfo;
            }
        }
        #endregion

        #region Openコマンド

        /// <summary>
        /// Openコマンドが実行された時に呼び出される。
        /// </summary>
        /// <param name="sender">コマンドの発生元となったオブジェクト</param>
        /// <param name="e">発生元となったイベントデータ</param>
        private void OpenCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Asks the command's CanExecute again before acting, so a call made while nothing is
            // selected returns here instead of dereferencing a null selection on the next line.
            if (!OpenCommand.CanExecute(null, null))
            {
                return;
            }

            // 選択したファイルのパスをセットして閉じる
            MyData.SelectFilePath = SelectedBackupFileInfo.Path;
            // Setting DialogResult to true on a window shown with ShowDialog makes ShowDialog
            // return true, which tells the caller to use SelectFilePath.
            DialogResult = true;
            this.Close();
        }

        /// <summary>
        /// Openコマンドを実行できるかどうかを調べる時、判定結果のみをセットする。
        /// </summary>
        /// <param name="sender">コマンドの発生元となったオブジェクト</param>
        /// <param name="e">発生元となったイベントデータ</param>
        private void OpenCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Starts out disabled; only a selected row that resolves to a BackupFileInfo enables
            // Open.
            e.CanExecute = false;
            if (SelectedBackupFileInfo != null)
            {
                e.CanExecute = true;
            }
        }
        #endregion

        #region Deleteコマンド

        /// <summary>
        /// Deleteコマンドが実行された時に呼び出される。
        /// </summary>
        /// <param name="sender">コマンドの発生元となったオブジェクト</param>
        /// <param name="e">発生元となったイベントデータ</param>
        private void DeleteCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            if (!DeleteCommand.CanExecute(null, null))
            {
                return;
            }

            // The path is captured first, so the same value is used for both the delete call and
            // the existence check.
            string sDeletePath = SelectedBackupFileInfo.Path;
            Library.DeleteFile(sDeletePath);
            // Success is judged by the file system, not by a return value: if the file still
            // exists after DeleteFile, the warning is shown and the entry stays in the list,
            // keeping the list in step with the disk.
            if (System.IO.File.Exists(sDeletePath))
            {
                //削除しようとしたファイルが残ってしまっていたら失敗
                MessageBoxBase.ShowWarnningLevelMessage(
                    GetString(Const.ResourceKeys.MessageBoxText.W_DeleteFailed),
                    MessageBoxButton.OK,
                    null,
                    "#AppName#");
                return;
            }

            //削除できたら一覧から削除
            MyData.BackupFileInfos.Remove(SelectedBackupFileInfo);
        }

        /// <summary>
        /// Deleteコマンドを実行できるかどうかを調べる時、判定結果のみをセットする。
        /// </summary>
        /// <param name="sender">コマンドの発生元となったオブジェクト</param>
        /// <param name="e">発生元となったイベントデータ</param>
        private void DeleteCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Same rule as Open: a selected BackupFileInfo row is required.
            e.CanExecute = false;
            if (SelectedBackupFileInfo != null)
            {
                e.CanExecute = true;
            }
        }
        #endregion

        #region 全件削除コマンド

        /// <summary>
        /// 全件削除コマンドが実行された時に呼び出される。
        /// </summary>
        /// <param name="sender">コマンドの発生元となったオブジェクト</param>
        /// <param name="e">発生元となったイベントデータ</param>
        private void DeleteAllCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            if (!DeleteAllCommand.CanExecute(null, null))
            {
                return;
            }

            // Walks a copy of the collection because entries are removed from BackupFileInfos
            // inside the loop; the copy keeps the sequence being iterated fixed while the bound
            // list shrinks.
            List<BackupFileInfo> oBackupFileInfos = MyData.BackupFileInfos.ToList();

            foreach (BackupFileInfo oBackupFileInfo in oBackupFileInfos)
            {
                string sDeletePath = oBackupFileInfo.Path;
                Library.DeleteFile(sDeletePath);
                // Stops at the first file that survives deletion: files already deleted are gone
                // from both the disk and the list, while the failing file and every file after it
                // remain. For example, with three entries where the second fails, the list ends up
                // holding the second and third.
                if (System.IO.File.Exists(sDeletePath))
                {
                    //削除しようとしたファイルが残ってしまっていたら失敗
                    MessageBoxBase.ShowWarnningLevelMessage(
                        GetString(Const.ResourceKeys.MessageBoxText.W_DeleteFailed),
                        MessageBoxButton.OK,
                        null,
                        "#AppName#");
                    return;
                }

                //削除できたら一覧から削除
                MyData.BackupFileInfos.Remove(oBackupFileInfo);
            }
        }

        /// <summary>
        /// 全件削除コマンドを実行できるかどうかを調べる時、判定結果のみをセットする。
        /// </summary>
        /// <param name="sender">コマンドの発生元となったオブジェクト</param>
        /// <param name="e">発生元となったイベントデータ</param>
        private void DeleteAllCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;
            // Enabled whenever the list holds at least one entry, whatever the selection.
            if (MyData != null && MyData.BackupFileInfos.Count > 0)
            {
                e.CanExecute = true;
            }
        }
        #endregion

        /// <summary>
        /// クリックされた列名をソートキーに変換する。
        /// </summary>
        /// <param name="sName"></param>
        /// <returns></returns>
        private EnumBackupFileListSortKey ColumnNameToSortKey(string sName)
        {
            // Any name other than colType or colTime falls back to Type, so a sort request always
            // yields one of the two enum keys.
            switch (sName)
            {
                case "colType":
                    return EnumBackupFileListSortKey.Type;
                case "colTime":
                    return EnumBackupFileListSortKey.Time;
                default:
                    return EnumBackupFileListSortKey.Type;
            }
        }

        /// <summary>
        /// 画面を整列する。
        /// </summary>
        /// <param name="eOldOrder">整列順序(変更前)</param>
        /// <param name="eOldKey">整列列(変更前)</param>
        /// <param name="eNewOrder">整列順序(変更後)</param>
        /// <param name="eNewKey">整列列(変更後)</param>
        private EnumResult Sort(EnumSortOrder eOldOrder,EnumBackupFileListSortKey eOldKey,EnumSortOrder eNewOrder,EnumBackupFileListSortKey eNewKey)
        {
            // An empty or missing list returns Error without touching the collection or showing a
            // message.
            if (MyData == null || MyData.BackupFileInfos.Count <= 0)
            {
                //0件なら整列しない。
                return EnumResult.Error;
            }

            bool bIsAscending = true;
            switch (eNewOrder)
            {
                // A request to clear sorting is rejected as Error, and the list keeps its current
                // order.
                case EnumSortOrder.None:
                    //整列順序に何もなし、ということはダメ
                    return EnumResult.Error;
                case EnumSortOrder.Ascending:
                    bIsAscending = true;
                    break;
                case EnumSortOrder.Descending:
                    bIsAscending = false;
                    break;
            }
            string sMessage;
            // SortExecute builds the ordered sequence and hands it to the collection's own Sort; a
            // false result comes with a message that is shown as a warning. Example: clicking the
            // colTime header for descending order arrives here with bIsAscending false and eNewKey
            // Time.
            if (!SortExecute(bIsAscending, eNewKey, out sMessage))
            {
                MessageBoxBase.ShowWarnningLevelMessage(
                    sMessage,
                    MessageBoxButton.OK,
                    null,
                    "#AppName#");
                return EnumResult.Error;
            }

            return EnumResult.OK;
        }

        /// <summary>
        /// 行リストソートを実行する
        /// </summary>
        /// <param name="bAscending">昇順ならTrue、それ以外はFalse</param>
        /// <param name="eNewKey">ソートキー</param>
        /// <param name="sMessage">メッセージ（エラー）</param>
        /// <returns>True:正常終了、False:エラー終了</returns>
        private bool SortExecute(bool bAscending, EnumBackupFileListSortKey eNewKey, out string sMessage)
        {
            // The message starts empty, so callers get a defined value on success and in the
            // default key branch.
            sMessage = string.Empty;
            bool blReturn = true;

            switch (eNewKey)
            {
                case EnumBackupFileListSortKey.Type:
                    if (bAscending)
                    {
                        // OrderBy is deferred, so ToList turns the ordered items into a list
                        // before BackupFileInfos.Sort receives them, even though that list is
                        // built from the very collection being reordered. OrderBy and
                        // OrderByDescending are stable, so entries with equal keys keep their
                        // current relative order.
                        var oOrderExec = MyData.BackupFileInfos.OrderBy(oItem =>
                        {
                            return oItem.Type;
                        });
                        blReturn = MyData.BackupFileInfos.Sort(oOrderExec.ToList(), out sMessage);
                    }
                    else
                    {
                        var oOrderExec = MyData.BackupFileInfos.OrderByDescending(oItem =>
                        {
                            return oItem.Type;
                        });
                        blReturn = MyData.BackupFileInfos.Sort(oOrderExec.ToList(), out sMessage);
                    }
                    break;
                case EnumBackupFileListSortKey.Time:
                    if (bAscending)
                    {
                        // Same pattern keyed on Time: ascending puts the smallest Time first, and
                        // descending puts it last.
                        var oOrderExec = MyData.BackupFileInfos.OrderBy(oItem =>
                        {
                            return oItem.Time;
                        });
                        blReturn = MyData.BackupFileInfos.Sort(oOrderExec.ToList(), out sMessage);
                    }
                    else
                    {
                        var oOrderExec = MyData.BackupFileInfos.OrderByDescending(oItem =>
                        {
                            return oItem.Time;
                        });
                        blReturn = MyData.BackupFileInfos.Sort(oOrderExec.ToList(), out sMessage);
                    }
                    break;
                // An unrecognized key leaves the list unchanged and still reports success.
                default:
                    break;
            }

            return blReturn;
        }

        #region 非公開メソッド

        /// <summary>
        /// ウィンドウがロードされたときのイベントを処理する。
        /// </summary>
        /// <param name="sender">イベントの発生源</param>
        /// <param name="e">発生したイベント</param>
        private void ThemedWindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            //既定値が「×」キーなのでコントロール設置
            grdCtrl.Focus();
        }

        /// <summary>
        /// ソート要求があったときのイベントを処理する。
        /// </summary>
        /// <param name="eOldSortOrder">変更前の並べ替え順序</param>
        /// <param name="oOldSortedColumn">変更前のソート基準となる列</param>
        /// <param name="eNewSortOrder">要求された並べ替え順序</param>
        /// <param name="oNewSortedColumn">要求されたソート基準となる列</param>
        private void grdView_RequestSort(EnumSortOrder eOldSortOrder, MlGridColumn oOldSortedColumn, EnumSortOrder eNewSortOrder, MlGridColumn oNewSortedColumn)
        {

            // Both keys start at Type and are replaced only when the matching order is not None
            // and a column is given; a None new order therefore reaches Sort with key Type, and
            // Sort rejects it because of the order alone.
            EnumBackupFileListSortKey eOldKey = EnumBackupFileListSortKey.Type;
            EnumBackupFileListSortKey eNewKey = EnumBackupFileListSortKey.Type;
            if (eOldSortOrder != EnumSortOrder.None && oOldSortedColumn != null)
            {
                eOldKey = ColumnNameToSortKey(oOldSortedColumn.Name);
            }
            if (eNewSortOrder != EnumSortOrder.None && oNewSortedColumn != null)
            {
                eNewKey = ColumnNameToSortKey(oNewSortedColumn.Name);
            }
            this.Sort(eOldSortOrder, eOldKey, eNewSortOrder, eNewKey);
        }

        /// <summary>
        /// ヘルプボタンがクリックされたときのイベントを処理する。
        /// </summary>
        /// <param name="sender">イベントの発生源</param>
        /// <param name="e">発生したイベント</param>
        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            // Any exception from opening help goes to HandleException rather than escaping the
            // click handler.
            try
            {
                // ヘルプ書式を開く
                Manager.App.ShowHelp(HelpId);
            }
            catch (Exception oExcep)
            {
                // エラー処理
                HandleException(oExcep, true);
            }
        }
        #endregion

    }
}
