/*
 * Acts as the tool's log manager. It keeps up to 2000 history entries, always asks for creator
 * output, and enables log commands only while the main convert view is not converting. Initialize
 * marks it ready only after base initialization succeeds.
 */
using System;
using System.Windows;
using System.Xml.Serialization;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.Log;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.Design;
namespace TELRIVIA.MLV5.PrinterConvert.Log
{
    /// <summary>
    /// Log管理者
    /// </summary>
    public class Manager: Common.Log.ManagerBase
    {
        #region InitialAndTerminate
        /// <summary>
        /// コンストラクター
        /// </summary>
        public Manager()
        {
            base.IsInitialized = false;
        }
        #endregion

        #region Public Property
        /// <summary>
        /// 履歴の最大件数
        /// </summary>
        public override int LogMax
        {
            // A fixed upper limit on kept history entries, passed to the base class.
            get { return 2000; }
        }
        /// <summary>
        /// 有効・無効状態
        /// </summary>
        public override bool IsCommandEnabled
        {
            get
            {
                // The lookup through the main window can fail before the window or its view model
                // exists; any such exception disables the commands instead of escaping.
                try
                {
                    // Disabled only while the status is Convert; every other status enables the
                    // commands.
                    if (MLV5.PrinterConvert.Manager.Window.Main.convertview.ViewModel.Status == EnumStatus.Convert)
                    {
                        return false;
                    }

                    return true;
                }
                catch
                {
                    return false;
                }
            }
        }
        /// <summary>
        /// ログ出力を行うか
        /// </summary>
        public override bool IsCreatorOutput
        {
            // Always true, so creator output is requested whatever the state.
            get { return true; }
        }
        #endregion

        #region Public Method

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="sError">エラー文字列</param>
        /// <returns>True:成功</returns>
        public override bool Initialize(out string sError)
        {
            if (!base.Initialize(out sError))
            {
                return false;
            }

            base.IsInitialized = true;

            return true;
        }
        #endregion Public Method
    }
}
