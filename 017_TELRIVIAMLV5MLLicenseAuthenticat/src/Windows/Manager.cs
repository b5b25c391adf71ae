/*
 * Creates the main license-authentication window on first access and shows it. A failure while
 * building the window and a failure while showing it each raise an error message box. ShowMain
 * reports success as a bool instead of throwing.
 */
using System;
using System.Windows;

namespace TELRIVIA.MLV5.MLLicenseAuthentication.Windows
{
    ////////////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// ウインドウ管理マネージャー
    /// </summary>
    public class Manager :
        TELRIVIA.MLV5.Common.CommonManagerBase
    {
        ////////////////////////////////////////////////////////////////////////////////
        // メンバー変数
        ////////////////////////////////////////////////////////////////////////////////

        private UI.Main m_oMain;

        ////////////////////////////////////////////////////////////////////////////////
        // パブリック プロパティ
        ////////////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// MainWindowのインスタンスを取得する
        /// </summary>
        public UI.Main Main
        {
            get
            {

                // If the constructor throws, the field stays null and null is returned, so the
                // next access tries to build the window again.
                if (m_oMain == null)
                {
                    try
                    {
                        m_oMain = new UI.Main();
                    }
                    catch (Exception e)
                    {
                        Controls.MessageBoxBase.ShowErrorLevelMessage(
                                Common.Windows.StringResource.MessageBoxText.GetShowMainFailed(e));
                    }
                }

                return m_oMain;
            }
        }


        ////////////////////////////////////////////////////////////////////////////////
        // パブリック メソッド
        ////////////////////////////////////////////////////////////////////////////////

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Manager()
        {
        }

        /// <summary>
        /// ライセンス認証画面を起動する
        /// </summary>
        public bool ShowMain()
        {
            try
            {
                // When construction has failed, Main is null and Show throws here. That is caught
                // below, which shows a second error message and returns false.
                Main.Show();
                return true;
            }
            catch (Exception e)
            {
                Controls.MessageBoxBase.ShowErrorLevelMessage(
                        Common.Windows.StringResource.MessageBoxText.GetShowMainFailed(e));

                // False tells the caller that the window is not on screen.
                return false;
            }
        }
    }
}
