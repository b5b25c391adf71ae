/*
 * Owns the main window, creating it lazily on first use, and forwards list, focus, sort-header and
 * refresh requests to its convertview. Failures to construct or show the window are reported
 * through the App manager and a message box rather than thrown.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using TELRIVIA.MLV5.Common.Windows;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.IMConvert.Windows.UI;
using TELRIVIA.MLV5.IMConvert.IMConvert.Data;
using TELRIVIA.MLV5.IMConvert.IMConvert.UI.View;

namespace TELRIVIA.MLV5.IMConvert.Windows
{
    /// <summary>
    /// ウィンドウ管理を行うクラスです。
    /// </summary>
    public class Manager : TELRIVIA.MLV5.Common.CommonManagerBase
    {
        /// <summary>
        /// ウィンドウ用のMainインスタンス
        /// </summary>
        private Main m_oMain;

        #region ウィンドウへのアクセサ

        /// <summary>
        /// メインウィンドウ
        /// </summary>
        public Main Main
        {
            get
            {
                if (m_oMain == null)
                {
                    // If the constructor throws, the error is reported and m_oMain stays null, so
                    // the next access tries to build the window again and callers may receive
                    // null.
                    try
                    {
                        m_oMain = new Main();
                    }
                    catch (Exception e_)
                    {
                        // エラー通知
                        TELRIVIA.MLV5.IMConvert.Manager.App.HandleException(e_, false);
                        MessageBoxBase.ShowErrorLevelMessage(StringResource.MessageBoxText.GetShowMainFailed(e_));
                    }
                }
                return m_oMain;
            }
        }

        #endregion

        #region ウィンドウ表示系メソッド
        #region メインウィンドウ表示処理

        /// <summary>
        /// メインウィンドウ表示処理
        /// </summary>
        /// <returns></returns>
        public bool ShowMain()
        {
            try
            {
                // Any exception from creating or showing the window becomes a false result, which
                // AppMain answers with Shutdown.
                Main.Show();
                return true;
            }
            catch(Exception e_)
            {
                //エラー通知
                TELRIVIA.MLV5.IMConvert.Manager.App.HandleException(e_, false);
                MessageBoxBase.ShowErrorLevelMessage(StringResource.MessageBoxText.GetShowMainFailed(e_));
                return false;
            }
        }

        /// <summary>
        /// ConvertViewのメニューボタンの使用可不可を切り替える
        /// </summary>
        /// <param name="bIsEnable">使用可不可の真偽値</param>
        public void EditingChangeConvertList(bool bIsEnable)
        {
            // These forwarders go through the Main getter, so calling one before ShowMain creates
            // the window without showing it.
            this.Main.convertview.EditingChangeConvertList(bIsEnable);
        }

        /// <summary>
        /// ConvertViewのグリッドのフォーカスを指定したアイテムに選択する
        /// </summary>
        /// <param name="oItem">指定したアイテム</param>
        public void SetGridForcus(IMConvertItem oItem)
        {
            this.Main.convertview.SetGridFocus(oItem);
        }
        #endregion

        #region 各グリッドのHeaderの表示をまとめて変える

        /// <summary>
        /// Convertで指定しているHeaderの表示状態をすべて未対応にする
        /// </summary>
        public void AllClearMlSortSymbol()
        {
            this.Main.convertview.AllClearMlSortSymbol();
        }

        /// <summary>
        /// ConvertViewのデータを更新する
        /// </summary>
        public void ConvertListRefresh()
        {
            this.Main.convertview.grdCtrl.RefreshData();
        }
        #endregion
        #endregion
    }
}
