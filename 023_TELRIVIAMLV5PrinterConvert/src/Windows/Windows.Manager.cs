/*
 * Window manager that creates the main window on first access to Main and forwards grid operations
 * to the convert view inside it. ShowMain shows that window; if that fails, it passes the
 * exception to the application manager, shows an error message and returns false. The forwarding
 * methods each read Main, so they also create the window if it does not exist yet.
 */
using System;
using System.Windows;

using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.PrinterConvert.Windows
{
    /// <summary>
    /// ウィンドウマネージャクラス
    /// </summary>
    public class Manager : Common.CommonManagerBase
    {
        #region メンバ変数

        /// <summary>
        /// メインウィンドウの保管庫
        /// </summary>
        private UI.Main m_oMain;

        #endregion メンバ変数

        #region プロパティ

        /// <summary>
        /// メインウィンドウプロパティー
        /// </summary>
        public UI.Main Main
        {
            get
            {
                //初回アクセス時にメインウィンドウを生成する
                if (this.m_oMain == null)
                {
                    try
                    {
                        // If construction throws, the exception is handled and reported, m_oMain
                        // stays null, and this getter returns null; the next access tries to
                        // create the window again.
                        this.m_oMain = new UI.Main();
                    }
                    catch (Exception e)
                    {
                        TELRIVIA.MLV5.PrinterConvert.Manager.App.HandleException(e, false);
                        MessageBoxBase.ShowErrorLevelMessage(TELRIVIA.MLV5.Common.Windows.StringResource.MessageBoxText.GetShowMainFailed(e), MessageBoxButton.OK, null, "#AppName#");
                    }
                }

                return this.m_oMain;
            }
        }
        #endregion プロパティ

        #region 基本動作

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Manager()
        {
        }

        /// <summary>
        /// メイン画面を表示します。
        /// </summary>
        public bool ShowMain()
        {
            try
            {
                this.Main.Show();
                return true;
            }
            catch (Exception e)
            {
                TELRIVIA.MLV5.PrinterConvert.Manager.App.HandleException(e, false);
                MessageBoxBase.ShowErrorLevelMessage(TELRIVIA.MLV5.Common.Windows.StringResource.MessageBoxText.GetShowMainFailed(e), MessageBoxButton.OK, null, "#AppName#");
                // A false result tells the caller that the window could not be shown, after the
                // error has already been reported to the user.
                return false;
            }
        }

        /// <summary>
        /// ConvertListが入力可能状態・不可能状態になる
        /// </summary>
        /// <param name="bIsEnable">入力可否</param>
        public void EditingChangeConvertList(bool bIsEnable)
        {
            // Hands the editable state to the convert view inside the main window.
            this.Main.convertview.EditingChangeConvertList(bIsEnable);
        }
        #endregion 基本動作
        /// <summary>
        /// Moves the grid focus in the convert view to the given item by calling its SetGridFocus.
        /// </summary>
        public void SetGridForcus(PrinterConvert.Data.PrinterCovertItem oItem)
        {
            this.Main.convertview.SetGridFocus(oItem);
        }

        /// <summary>
        /// ソート記号クリア
        /// </summary>
        public void AllClearMlSortSymbol()
        {
            this.Main.convertview.AllClearMlSortSymbol();
        }

        /// <summary>
        /// 変換リストを再表示する
        /// </summary>
        public void ConvertListRefresh()
        {
            // Unlike the other forwarders, this reaches the convert view's grid control directly
            // and calls RefreshData on it.
            Main.convertview.grdCtrl.RefreshData();
        }
    }
}
