/*
 * Keeps the printer-convert tool's error list, the inherited m_oErrors collection. Clear and
 * AddErrorItem both change that list through the application dispatcher, so callers on any thread
 * can use them. Add drops items while AllowAddError is false. IsCommandEnabled follows the file
 * manager's IsOpened flag. Initialize marks the manager ready only after the base initialization
 * succeeds.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using System.Xml.Serialization;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.Error;
using TELRIVIA.MLV5.Common.Error.Data;

namespace TELRIVIA.MLV5.PrinterConvert.Error
{
    /// <summary>
    /// エラー管理者
    /// </summary>
    public class Manager: ManagerBase
    {
        #region InitialAndTerminate
        /// <summary>
        /// コンストラクター
        /// </summary>
        public Manager()
        {
            // Stays false until Initialize has run the base setup successfully.
            base.IsInitialized = false;
        }
        #endregion

        #region IsCommandEnabled
        public override bool IsCommandEnabled
        {
            get
            {
                // Error commands are enabled only while the file manager reports an open file.
                if (MLV5.PrinterConvert.Manager.File.IsOpened)
                {
                    return true;
                }
                return false;
            }
        }
        #endregion IsCommandEnabled

        #region Initialize
        public override bool Initialize(out string sError)
        {
            if (!base.Initialize(out sError))
            {
                return false;
            }

            base.IsInitialized = true;

            return true;
        }
        #endregion Initialize

        #region Clear
        /// <summary>
        /// エラー一覧と警告一覧をクリアする
        /// </summary>
        public void Clear()
        {
            // Invoke is synchronous at Normal priority, so the caller waits until the list has
            // been cleared on the UI thread that owns the collection.
            Application.Current.Dispatcher.Invoke(
                DispatcherPriority.Normal,
                new Action( () =>
                {
                    this.m_oErrors.Clear();
                }));
        }
        #endregion Clear

        #region Add
        /// <summary>
        /// エラーログ、アプリケーションログに配置する
        /// </summary>
        /// <param name="oItem">エラー情報</param>
        public override void Add(ErrorItem oItem)
        {
            // When adding is not allowed, the item is dropped with no log entry and no exception.
            if (!this.AllowAddError)
            {
                return;
            }

            this.AddErrorItem(oItem);
        }

        /// <summary>
        /// エラーログのみに配置する
        /// </summary>
        /// <param name="oItem">エラー情報</param>
        private void AddErrorItem(ErrorItem oItem)
        {
            Application.Current.Dispatcher.Invoke(
                DispatcherPriority.Normal,
                new Action(() =>
                {
                    // Runs on the dispatcher thread, like Clear, so additions and clears on the
                    // list are never interleaved across threads.
                    this.m_oErrors.Add(oItem);
                }));
        }
        #endregion Add
    }
}
