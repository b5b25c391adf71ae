/*
 * Error manager for the conversion tool. It starts uninitialized and becomes initialized only
 * after the base collection and output setup succeeds. Its command is enabled only while a file is
 * open. Every change to the error list is routed onto the application's dispatcher thread, and Add
 * filters items through AllowAddError before that step.
 */
using System;
using System.Windows;
using System.Windows.Threading;

using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.Error;
using TELRIVIA.MLV5.Common.Error.Data;
using MLStringResource = TELRIVIA.MLV5.Common.App.StringResource;

namespace TELRIVIA.MLV5.IMConvert.Error
{
    /// <summary>
    /// Manager クラス
    /// </summary>
    public class Manager : Common.Error.ManagerBase
    {
        #region Constructors

        public Manager()
            : base()
        {
            // 初期化未処理
            this.IsInitialized = false;
        }

        #endregion

        #region Properties

        public override bool IsCommandEnabled
        {
            get
            {
                // Reads the static file manager on each get, so the command state follows whether
                // a file is currently open, with no caching here.
                if (MLV5.IMConvert.Manager.File.IsOpened)
                {
                    return true;
                }

                return false;
            }
        }

        #endregion

        #region Methods

        #region 初期設定系

        /// <summary>
        /// 初期化処理
        /// </summary>
        /// <param name="sError">エラーメッセージ</param>
        /// <returns>True: Sucess／False: Failed</returns>
        public override bool Initialize(out string sError)
        {
            // 収集クラス、出力クラスの初期化
            if (!base.Initialize(out sError))
            {
                // 処理が失敗した場合は False を返します
                return false;
            }

            // 初期化処理が完了しました
            this.IsInitialized = true;

            // 処理が成功した場合は True を返します
            return true;
        }

        #endregion

        /// <summary>
        /// スレッドセーフでエラー情報をクリア
        /// </summary>
        public void Clear()
        {
            // Dispatcher.Invoke runs the delegate on the UI thread and waits for it, so a call
            // from a worker thread returns only after m_oErrors has been emptied.
            Application.Current.Dispatcher.Invoke(
                DispatcherPriority.Normal,
                new Action(
                    delegate()
                    {
                        this.m_oErrors.Clear();
                    }));
        }

        /// <summary>
        /// エラー情報を追加
        /// </summary>
        /// <param name="oItem">エラーアイテム</param>
        public override void Add(ErrorItem oItem)
        {
            #region 事前確認処理

            // When AllowAddError is false, the item is dropped without notice and nothing is
            // queued for later.
            if (!this.AllowAddError)
            {
                return;
            }

            #endregion

            this.AddErrorItem(oItem);

            return;
        }

        /// <summary>
        /// スレッドセーフでエラー情報を追加
        /// </summary>
        /// <param name="oItem">エラーアイテム</param>
        private void AddErrorItem(ErrorItem oItem)
        {
            // Same synchronous dispatcher marshalling as Clear, so adds and clears from any thread
            // reach m_oErrors one at a time on the UI thread.
            Application.Current.Dispatcher.Invoke(
                DispatcherPriority.Normal,
                new Action(
                    delegate()
                    {
                        this.m_oErrors.Add(oItem);
                    }));
        }

        #endregion
    }
}
