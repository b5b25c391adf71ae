/*
 * Error manager for this application. It enables the error command only in Default status. Each
 * accepted error is deferred onto the WPF UI thread, where it is stored and the error list window
 * is activated.
 */
using System.Windows;
using System.Windows.Threading;
using TELRIVIA.MLV5.Common.Error.Data;

namespace TELRIVIA.MLV5.MLPresetPrint.Error
{
    /// <summary>
    /// エラー管理クラスです。
    /// </summary>
    public class Manager : TELRIVIA.MLV5.Common.Error.ManagerBase
    {
        #region 構築/消滅
        /// <summary>
        /// コンストラクタです。
        /// </summary>
        public Manager()
            : base()
        {
            IsInitialized = false;
        }
        #endregion

        #region プロパティ
        /// <summary>
        /// エラーコマンドのEnabledを取得します。
        /// </summary>
        public override bool IsCommandEnabled
        {
            get
            {
                // Any status other than Default, such as printing or preview, disables the error
                // command.
                if (MLPresetPrint.Manager.App.ApplicationStatus == TELRIVIA.MLV5.MLPresetPrint.App.EnumApplicationStatus.Default)
                {
                    return true;
                }

                return false;
            }
        }
        #endregion

        #region メソッド
        /// <summary>
        /// 初期化します。
        /// </summary>
        /// <param name="sError">[OUT]エラーメッセージ</param>
        /// <returns>[true]正常/[false]異常</returns>
        public override bool Initialize(out string sError)
        {
            if (base.Initialize(out sError) == false)
            {
                return false;
            }

            IsInitialized = true;

            return true;
        }

        /// <summary>
        /// エラーを追加します。
        /// </summary>
        /// <param name="oItem">エラー情報</param>
        public override void Add(ErrorItem oItem)
        {
            // When AllowAddError is false, the item is dropped silently.
            if (AllowAddError == false)
            {
                return;
            }

            // BeginInvoke queues the add at Background priority and returns at once. Callers on
            // any thread therefore continue before the item reaches m_oErrors, and the list is
            // touched only on the UI thread.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, (System.Action)(() => { AddErrorItem(oItem); }));
        }
        #endregion

        #region 非公開メソッド
        /// <summary>
        /// エラー情報を追加します。
        /// </summary>
        /// <param name="oItem">エラー情報</param>
        private void AddErrorItem(ErrorItem oItem)
        {
            m_oErrors.Add(oItem);

            // After the item is stored, the error list window is activated.
            MLPresetPrint.Manager.Window.ActiveListWindow(TELRIVIA.MLV5.MLPresetPrint.Windows.EnumListWindow.Error);
        }
        #endregion
    }
}
