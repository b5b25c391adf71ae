/*
 * Application-level manager for the conversion tool. The constructor fixes the application type
 * and derives the title-bar name and version string from that type and the running assembly.
 * Initialize defers to the base class. ShowVersion opens the version dialog and turns any failure
 * into a logged exception plus an error message box. Exit closes the main window, reached through
 * the static IMConvert.Manager.Window.Main.
 */
using System;
using System.Reflection;
using System.Windows;

using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Common.Error;

using MLStringResource = TELRIVIA.MLV5.Common.App.StringResource;
using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.IMConvert.App
{
    /// <summary>
    ///  アプリケーション クラス
    /// </summary>
    public class Manager : Common.App.ManagerBase
    {
        #region Constructors

        /// <summary>
        /// 指定無しコンストラクタ
        /// </summary>
        public Manager()
            : base()
        {
            #region アプリケーション情報

            // アプリケーションタイプ
            this.ApplicationType = EnumApplicationType.SfmtxConvert;

            // タイトルバーの表記名称
            this.Name = DisplayStringAttributeApp.GetEnumDisplayString(typeof(EnumApplicationType), this.ApplicationType);

            // バージョン情報
            this.m_sApplicationVersion = String.Format("{0}", Assembly.GetExecutingAssembly().GetName().Version);

            #endregion
        }

        #endregion

        #region Methods

        #region 外部呼出し用メソッド

        #region 初期処理

        /// <summary>
        /// アプリ固有のデータを初期化をする（ マルチスレッド動作禁止 ）
        /// </summary>
        /// <param name="sError">処理エラーの際のメッセージ</param>
        /// <returns>初期化結果</returns>
        public override bool Initialize(out string sError)
        {
            // The out parameter must be assigned on every path; the base call below overwrites it,
            // so the message a caller sees comes from base.Initialize.
            sError = string.Empty;

            if (!base.Initialize(out sError))
            {
                return false;
            }

            return true;
        }
        #endregion

        #region ユーザー操作

        /// <summary>
        /// バージョンダイアログを表示します。
        /// </summary>
        public EnumResult ShowVersion()
        {
            try
            {
                Exception exp = null;

                // ShowDialog reports failure through its result and hands back the exception in
                // exp rather than throwing; any result other than Error is passed to the caller
                // unchanged.
                EnumResult enmResult = new UI.Dialog.Version().ShowDialog(out exp);

                // エラー?
                if (enmResult == EnumResult.Error)
                {
                    // Logs through HandleException with false before telling the user, the same
                    // pair the catch block uses, so both failure routes behave alike.
                    this.HandleException(exp, false);
                    MessageBoxBase.ShowErrorLevelMessage(
                        MLStringResource.MessageBoxText.GetShowVersionFailed(exp),
                        MessageBoxButton.OK, null, "#AppName#");
                }

                return enmResult;
            }
            catch (Exception exp)
            {
                this.HandleException(exp, false);
                MessageBoxBase.ShowErrorLevelMessage(
                    MLStringResource.MessageBoxText.GetShowVersionFailed(exp),
                    MessageBoxButton.OK, null, "#AppName#");

                // An exception while building or showing the dialog is reported as Error, so
                // callers only check the returned value.
                return EnumResult.Error;
            }
        }

        /// <summary>
        /// アプリケーションを終了する
        /// </summary>
        public void Exit()
        {
            // 処理なし（ ウィンドウを閉じるだけ ）
            MLV5.IMConvert.Manager.Window.Main.Close();
        }
        #endregion

        #endregion

        #endregion
    }
}
