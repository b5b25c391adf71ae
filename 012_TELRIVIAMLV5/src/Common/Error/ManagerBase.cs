/*
 * Keeps the application's list of error and warning items and registers itself as Manager.Error,
 * the reference other code uses to reach it. An ErrorItemFactory builds each item from a code, a
 * source name and an optional description or format arguments, and the item then goes into the
 * shared ArrayOfErrorItem. Add and Clear queue their change on the WPF dispatcher, so the change
 * happens later on the UI thread. CreateUIElement gives that same collection to an ErrorViewModel,
 * whose commands call back into CanSave, Save and ShowHelp. Save writes the list to a UTF-16 text
 * file chosen in a dialog, and Sort hands the collection a reordered copy keyed on one column.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows;
using System.Windows.Threading;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.Common.Error.Data;
using TELRIVIA.MLV5.Common.Error.UI.View;
using TELRIVIA.MLV5.Common.File;

namespace TELRIVIA.MLV5.Common.Error
{
    /// <summary>
    /// エラー管理クラスの基底クラスです。
    /// </summary>
    public class ManagerBase : CommonManagerBase
    {
        /// <summary>
        /// エラーアイテムのファクトリーです。
        /// </summary>
        private ErrorItemFactory m_oFactory;

        /// <summary>
        /// エラーを追加する場合は true。
        /// </summary>
        protected bool m_bAllowAddError = true;

        /// <summary>
        /// エラー情報のコレクションを保持します。
        /// </summary>
        protected ArrayOfErrorItem m_oErrors = new ArrayOfErrorItem();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        protected ManagerBase() : base("Common/Error/String.xaml")
        {
            // This registers the instance as Manager.Error, which ErrorViewModel uses for every
            // call back into the manager.
            Manager.Error = this;
            // All Add overloads, CreateErrorItem and GetErrorMessageInfo use this single factory.
            m_oFactory = new ErrorItemFactory();
        }

        #region プロパティ

        /// <summary>
        /// エラー表示領域を取得します。
        /// </summary>
        public ErrorView ErrorView { get; private set; }

        /// <summary>
        /// エラー表示領域のビューモデルを取得します。
        /// </summary>
        public ErrorViewModel ViewModel { get; private set; }

        /// <summary>
        /// エラーが存在するかを示す値を取得します。
        /// </summary>
        /// <returns>エラーが存在する場合はtrue、存在しない場合はfalseを返します。</returns>
        public bool HasError
        {
            get
            {
                // This is true as soon as the list holds any item of any type, warnings included.
                // Because Add goes through the dispatcher, it can still be false right after an
                // Add call returns.
                return (m_oErrors.Count > 0);
            }
        }

        /// <summary>
        /// コマンドが実行するかを示す値を取得します。
        /// </summary>
        /// <returns>コマンドが実行する場合はtrue、実行しない場合はfalseを返します。</returns>
        public virtual bool IsCommandEnabled
        {
            get
            {
                // This always yields true here. The property is virtual, so a derived manager can
                // override it to turn off help, saving and the save command.
                return false == false;
            }
        }

        /// <summary>
        /// 保存が可能かを示す値を取得します。
        /// </summary>
        /// <returns>保存が可能な場合はtrue、保存不可能な場合はfalseを返します。</returns>
        public bool CanSave
        {
            get
            {
                // Saving needs both an enabled command state and at least one item, so with an
                // empty list the save command stays disabled.
                if (false == IsCommandEnabled)
                {
                    return false;
                }
                if (false == HasError)
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// 時刻の書式設定文字列を取得します。
        /// </summary>
        public string TimeFormat
        {
            get
            {
                // This format string from the resources is applied to each item's time in the
                // saved file.
                return GetBaseString(Const.ResourceKeys.Time.Format);
            }
        }

        /// <summary>
        /// エラーを追加可能かどうかを取得、設定します。
        /// </summary>
        public bool AllowAddError
        {
            get
            {
                return m_bAllowAddError;
            }
            set
            {
                // The flag is read only when Add or AddBackground is called. An Add that was
                // queued before the flag is set to false still adds its item.
                m_bAllowAddError = value;
            }
        }

        #endregion

        #region メソッド

        /// <summary>
        /// エラー表示領域を作成します。
        /// </summary>
        public void CreateUIElement()
        {
            // ビューモデルの生成
            ViewModel = new ErrorViewModel();
            // The view model gets this very collection, not a copy, so items added here appear in
            // its counts. Assigning Errors also subscribes the view model to collection changes.
            ViewModel.Errors = m_oErrors;

            // Without UI creation, ErrorView stays null, and ErrorViewModel's handlers check for
            // that and return early.
            if (Manager.App.IsCreateUIElement)
            {
                // エラー表示領域の生成
                ErrorView = new ErrorView();
                ErrorView.DataContext = ViewModel;
                ViewModel.SetCommandBindings(ErrorView);
            }
        }

        /// <summary>
        /// 初期化処理を実施します。
        /// </summary>
        /// <param name="sError">エラーメッセージ。</param>
        /// <returns>成功した場合はtrue、失敗した場合はfalseを返します。</returns>
        public override bool Initialize(out string sError)
        {
            // There is nothing to prepare, so this always reports success with an empty message.
            sError = string.Empty;

            return true;
        }

        /// <summary>
        /// エラーを全件削除します。
        /// </summary>
        public void Clear()
        {
            // The clear is queued at Normal priority and runs after this method returns, in order
            // with Add calls queued at the same priority. HasError can therefore stay true until
            // the clear runs.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, (Action)(() =>
            {
                m_oErrors.Clear();
            }));
        }

        /// <summary>
        /// エラーを追加します。
        /// </summary>
        /// <param name="oItem">エラー情報。</param>
        public virtual void Add(ErrorItem oItem)
        {
            // The gate is checked before queuing, so a disallowed item never reaches the
            // collection.
            if (false == AllowAddError)
            {
                return;
            }
            // The collection the view model watches is changed only on the UI thread. The caller
            // gets no confirmation, and the item appears later.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, (Action)(() =>
            {
                m_oErrors.Add(oItem);
            }));
        }

        /// <summary>
        /// エラーを追加します。
        /// </summary>
        /// <param name="sCode">エラーコード。</param>
        /// <param name="sFileName">エラー発生元（ファイル名や装置名）。</param>
        public void Add(string sCode, string sFileName)
        {
            // Items built by these overloads go through the virtual Add, so an override also sees
            // them.
            Add(m_oFactory.Create(sCode, sFileName));
        }

        /// <summary>
        /// エラーを追加します。
        /// </summary>
        /// <param name="sCode">エラーコード。</param>
        /// <param name="sFileName">エラー発生元（ファイル名や装置名）。</param>
        /// <param name="oArgs">プレースホルダに対するオブジェクト配列。</param>
        public void Add(string sCode, string sFileName, object[] oArgs)
        {
            Add(m_oFactory.Create(sCode, sFileName, oArgs));
        }

        /// <summary>
        /// エラーを追加します。
        /// </summary>
        /// <param name="sCode">エラーコード。</param>
        /// <param name="sDescription">説明文。</param>
        /// <param name="sFileName">エラー発生元（ファイル名や装置名）。</param>
        public void Add(string sCode, string sDescription, string sFileName)
        {
            Add(m_oFactory.Create(sCode, sDescription, sFileName));
        }

        /// <summary>
        /// UIスレッド外からエラーを追加します。
        /// </summary>
        /// <param name="oItem">エラー情報。</param>
        public void AddBackground(ErrorItem oItem)
        {
            // This uses the same gate as Add, but the item goes into the collection directly, with
            // no dispatcher, on the calling thread.
            if (false == AllowAddError)
            {
                return;
            }
            m_oErrors.Add(oItem);
        }

        /// <summary>
        /// UIスレッド外からエラーを追加します。
        /// </summary>
        /// <param name="oErrorKvpList">エラーのリスト。キーがエラーコード、値がエラー箇所。</param>
        /// <param name="sFileName">エラー発生元（ファイル名や装置名）。</param>
        public void AddBackground(List<KeyValuePair<string, string>> oErrorKvpList, string sFileName)
        {
            try
            {
                // Change events are turned off on the calling thread before the batch is queued.
                // They are turned back on only by the call queued in finally.
                m_oErrors.DisableCollectionChangedEvent();

                // This Dispatcher.BeginInvoke overload queues at Normal priority, so the batch
                // runs before the re-enable call that is queued after it.
                Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                {
                    foreach (KeyValuePair<string, string> oKvp in oErrorKvpList)
                    {
                        // Each key is an error code and each value an error location, which the
                        // factory receives as the description. AllowAddError is checked once per
                        // item.
                        AddBackground(m_oFactory.Create(oKvp.Key, oKvp.Value, sFileName));
                    }
                }));
            }
            finally
            {
                // Because it sits in finally, the re-enable is queued even if queuing the batch
                // throws. At the same priority it runs after every item of the batch has been
                // added.
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, (Action)(() =>
                {
                    m_oErrors.EnableCollectionChangedEvent(true);
                }));
            }
        }

        /// <summary>
        /// エラーアイテムを初期化します。
        /// </summary>
        /// <param name="sCode">エラーコード。</param>
        /// <param name="sFileName">エラー発生元（ファイル名や装置名）。</param>
        /// <param name="oArgs">プレースホルダに対するオブジェクト配列。</param>
        /// <returns>エラーアイテムを返します。</returns>
        public ErrorItem CreateErrorItem(string sCode, string sFileName, object[] oArgs)
        {
            // This creates an item without adding it to the collection.
            return m_oFactory.Create(sCode, sFileName, oArgs);
        }

        /// <summary>
        /// ERRORレベルのエラーアイテムを取得します。
        /// </summary>
        /// <returns>ERRORレベルのエラーアイテム</returns>
        public ErrorItem GetErrorItem()
        {
            // The scan follows the collection's current order, which Sort can rearrange, and
            // returns the first Error-level item. Warnings are skipped, and null is returned when
            // there is no such item or the list is empty.
            foreach (ErrorItem oItem in m_oErrors)
            {
                // ERRORレベルを返す。
                if (oItem.Type == EnumErrorType.Error)
                {
                    return oItem;
                }
            }
            return null;
        }

        /// <summary>
        /// 追加したERRORレベルのエラーアイテムを取得します。
        /// </summary>
        /// <returns>ERRORレベルのエラーアイテム</returns>
        public ErrorItem GetErrorItemLatest()
        {
            // This is the same test run from the end, so it finds the last Error-level item in the
            // current order.
            foreach (ErrorItem oItem in m_oErrors.Reverse())
            {
                // ERRORレベルを返す。
                if (oItem.Type == EnumErrorType.Error)
                {
                    return oItem;
                }
            }
            return null;
        }

        /// <summary>
        /// エラー情報を保存します。
        /// </summary>
        public EnumResult Save()
        {
            // Without a savable list, the method returns Cancel without showing a dialog.
            if (false == CanSave)
            {
                return EnumResult.Cancel;
            }

            CustomSaveFileDialog oDialog = CustomSaveFileDialog.Create(EnumFileDialogType.SaveError);
            oDialog.Title = GetBaseString(Const.ResourceKeys.FileDialog.Title);
            oDialog.Filter = GetBaseString(Const.ResourceKeys.FileDialog.Filter);
            DateTime oNow = DateTime.Now;
            // The resource text is filled with the current year padded to four digits and month,
            // day, hour and minute padded to two, so a month of 7 becomes 07.
            oDialog.FileName = GetBaseString(Const.ResourceKeys.FileDialog.FileName,
                                                                                      oNow.Year.ToString("#0000"),
                                                                                      oNow.Month.ToString("#00"),
                                                                                      oNow.Day.ToString("#00"),
                                                                                      oNow.Hour.ToString("#00"),
                                                                                      oNow.Minute.ToString("#00"));

            EnumResult oDialogResult = oDialog.ShowDialog(Application.Current.MainWindow);
            // Any result other than OK cancels without writing anything.
            if (false == oDialogResult.Equals(EnumResult.OK))
            {
                return EnumResult.Cancel;
            }

            string sError;
            // A failed write only produces a warning box showing the exception message; the result
            // below is OK either way.
            if (false == SaveError(oDialog.FileName, out sError))
            {
                MessageBoxBase.ShowWarnningLevelMessage(GetBaseString(Const.ResourceKeys.MessageBoxText.W_SaveFailed, sError), MessageBoxButton.OK);
            }

            return EnumResult.OK;
        }

        /// <summary>
        /// エラーメッセージ情報を取得します。
        /// </summary>
        /// <param name="sKey">エラー文字列を取得するキー</param>
        public string GetErrorMessageInfo(string sKey)
        {
            return m_oFactory.GetErrorMessageInfo(sKey);
        }

        /// <summary>
        /// ヘルプを表示します。
        /// </summary>
        /// <param name="sHelpId">ヘルプID</param>
        public void ShowHelp(string sHelpId)
        {
            Manager.App.ShowHelp(sHelpId);
        }

        /// <summary>
        /// ソートを実行します。
        /// </summary>
        /// <param name="eOldOrder">変更される前のソート順。</param>
        /// <param name="eOldKey">変更される前のソートキー。</param>
        /// <param name="eNewOrder">変更後のソート順。</param>
        /// <param name="eNewKey">変更後のソートキー。</param>
        public EnumResult Sort(EnumSortOrder eOldOrder, EnumErrorListSortKey eOldKey, EnumSortOrder eNewOrder, EnumErrorListSortKey eNewKey)
        {
            // An empty list reports Error without showing a message box.
            if (false == HasError)
            {
                return EnumResult.Error;
            }

            bool bAscending = true;
            // None returns Error before any work. A value outside the three cases leaves
            // bAscending at true.
            switch (eNewOrder)
            {
                case EnumSortOrder.None:
                    return EnumResult.Error;
                case EnumSortOrder.Ascending:
                    bAscending = true;
                    break;
                case EnumSortOrder.Descending:
                    bAscending = false;
                    break;
            }

            string sError;
            // The message that comes back from the collection's Sort is shown as a warning.
            if (false == SortExecute(bAscending, eNewKey, out sError))
            {
                MessageBoxBase.ShowWarnningLevelMessage(sError, MessageBoxButton.OK);
                return EnumResult.Error;
            }

            return EnumResult.OK;
        }

        /// <summary>
        /// エラー情報を保存します。
        /// </summary>
        /// <param name="sFilePath">出力先のファイルパス。</param>
        /// <param name="sError">エラーメッセージ。</param>
        /// <returns>成功した場合はtrue、失敗した場合はfalseを返します。</returns>
        private bool SaveError(string sFilePath, out string sError)
        {
            // The file gets a header, a blank line, a count line and one tab-separated line per
            // item. Any exception, such as a bad path or denied access, becomes sError and a false
            // result.
            sError = string.Empty;

            try
            {
                StringBuilder oBuilder = new StringBuilder();
                // Passing false overwrites any existing file instead of appending.
                // Encoding.Unicode writes UTF-16 little-endian with a byte order mark.
                using (StreamWriter oWriter = new StreamWriter(sFilePath, false, System.Text.Encoding.Unicode))
                {
                    // 基本情報
                    oWriter.WriteLine(GetBaseString(Const.ResourceKeys.ErrorFile.BaseInfo));
                    oWriter.WriteLine(string.Format(GetBaseString(Const.ResourceKeys.ErrorFile.Version), Manager.App.ProductVersion));
                    oWriter.WriteLine(string.Format(GetBaseString(Const.ResourceKeys.ErrorFile.Application), Manager.App.Name));
                    oWriter.WriteLine(string.Empty);

                    // エラー情報
                    oWriter.WriteLine(string.Format(GetBaseString(Const.ResourceKeys.ErrorFile.ErrorInfo), m_oErrors.Count));
                    // The file lists items by time, oldest first, whatever order Sort has left the
                    // list in, because OrderBy sorts a new sequence and not the collection.
                    foreach (ErrorItem oItem in m_oErrors.OrderBy(oItem => oItem.Time))
                    {
                        // Resetting Length reuses one builder for every line.
                        oBuilder.Length = 0;
                        oBuilder.Append(oItem.Time.ToString(TimeFormat));
                        oBuilder.Append("\t");
                        // The type column uses the localized name, which depends on
                        // DisplayStringAttributeError.LoadResource having run.
                        oBuilder.Append(DisplayStringAttributeError.GetEnumDisplayString(typeof(EnumErrorType), oItem.Type));
                        oBuilder.Append("\t");
                        oBuilder.Append(oItem.Description);
                        oBuilder.Append("\t");
                        oBuilder.Append(oItem.Code);
                        oBuilder.Append("\t");
                        oBuilder.Append(oItem.FileName);
                        oWriter.WriteLine(oBuilder.ToString());
                    }
                }

                return true;
            }
            catch (Exception oEx)
            {
                sError = oEx.Message;
            }

            return false;
        }

        /// <summary>
        /// ソートを実行します。
        /// </summary>
        /// <param name="bAscending">昇順の場合は true。</param>
        /// <param name="eNewKey">変更後のソートキー。</param>
        /// <param name="sMessage">エラーメッセージ。</param>
        /// <returns>成功した場合はtrue、失敗した場合はfalseを返します。</returns>
        private bool SortExecute(bool bAscending, EnumErrorListSortKey eNewKey, out string sMessage)
        {
            sMessage = string.Empty;

            bool bResult = true;
            // Each key builds a sorted list and hands it to the collection's Sort, which reports
            // success and a message. A key outside the five handled values sorts nothing and
            // returns true.
            if (eNewKey == EnumErrorListSortKey.Type)
            {
                if (bAscending)
                {
                    // ToList materialises the order before Sort changes the collection the query
                    // reads. OrderBy is stable, so items with equal keys keep their relative
                    // order. Type compares by the enum's numeric value, not its display text.
                    var oErrors = m_oErrors.OrderBy(oItem => oItem.Type);
                    bResult = m_oErrors.Sort(oErrors.ToList(), out sMessage);
                }
                else
                {
                    var oErrors = m_oErrors.OrderByDescending(oItem => oItem.Type);
                    bResult = m_oErrors.Sort(oErrors.ToList(), out sMessage);
                }
            }
            else if (eNewKey == EnumErrorListSortKey.Time)
            {
                if (bAscending)
                {
                    var oErrors = m_oErrors.OrderBy(oItem => oItem.Time);
                    bResult = m_oErrors.Sort(oErrors.ToList(), out sMessage);
                }
                else
                {
                    var oErrors = m_oErrors.OrderByDescending(oItem => oItem.Time);
                    bResult = m_oErrors.Sort(oErrors.ToList(), out sMessage);
                }
            }
            else if (eNewKey == EnumErrorListSortKey.Description)
            {
                if (bAscending)
                {
                    // Descriptions, codes and file names compare with the default string comparer,
                    // which follows the current culture.
                    var oErrors = m_oErrors.OrderBy(oItem => oItem.Description);
                    bResult = m_oErrors.Sort(oErrors.ToList(), out sMessage);
                }
                else
                {
                    var oErrors = m_oErrors.OrderByDescending(oItem => oItem.Description);
                    bResult = m_oErrors.Sort(oErrors.ToList(), out sMessage);
                }
            }
            else if (eNewKey == EnumErrorListSortKey.Code)
            {
                if (bAscending)
                {
                    var oErrors = m_oErrors.OrderBy(oItem => oItem.Code);
                    bResult = m_oErrors.Sort(oErrors.ToList(), out sMessage);
                }
                else
                {
                    var oErrors = m_oErrors.OrderByDescending(oItem => oItem.Code);
                    bResult = m_oErrors.Sort(oErrors.ToList(), out sMessage);
                }
            }
            else if (eNewKey == EnumErrorListSortKey.FileName)
            {
                if (bAscending)
                {
                    var oErrors = m_oErrors.OrderBy(oItem => oItem.FileName);
                    bResult = m_oErrors.Sort(oErrors.ToList(), out sMessage);
                }
                else
                {
                    var oErrors = m_oErrors.OrderByDescending(oItem => oItem.FileName);
                    bResult = m_oErrors.Sort(oErrors.ToList(), out sMessage);
                }
            }

            return bResult;
        }
        #endregion

        #region 非公開クラス

        /// <summary>
        /// 定数定義
        /// </summary>
        private class Const
        {
            //----------------------------------------
            // プロパティ定義
            //----------------------------------------
            #region プロパティ定義

            /// <summary>
            /// リソースキーを定義します。
            /// </summary>
            public struct ResourceKeys
            {
                /// <summary>
                /// エラーファイルです。
                /// </summary>
                public struct ErrorFile
                {
                    /// <summary>
                    /// These keys are looked up with GetBaseString in the resource file named in
                    /// the constructor.
                    /// </summary>
                    public const string BaseInfo = "ErrorFile.BaseInfo";
                    public const string Version = "ErrorFile.Version";
                    public const string Application = "ErrorFile.Application";
                    public const string ErrorInfo = "ErrorFile.ErrorInfo";
                }

                /// <summary>
                /// ファイルダイアログです。
                /// </summary>
                public struct FileDialog
                {
                    public const string Title = "FileDialog.Title";
                    public const string Filter = "FileDialog.Filter";
                    public const string FileName = "FileDialog.FileName";
                }

                /// <summary>
                /// メッセージ表示領域です。
                /// </summary>
                public struct MessageBoxText
                {
                    public const string W_SaveFailed = "MessageBoxText.W_SaveFailed";
                }

                /// <summary>
                /// 時刻です。
                /// </summary>
                public struct Time
                {
                    public const string Format = "Time.Format";
                }
            }

            #endregion
        }

        #endregion
    }
}
