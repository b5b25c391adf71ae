/*
 * Window controller that builds the main window and exposes operations on it. Initialize must run
 * first: it stores the root controller, creates and initializes the main window, and makes it the
 * application's main window. The refresh, update and save methods all work on that window's folder
 * settings control or on the window itself. A separate static helper shows the cloud printer
 * selection dialog, prefilled from a file's printer settings, and returns the chosen group filter
 * through its ref parameter.
 */
using System;
using System.Windows;
using TELRIVIA.MLV5.Common.CloudPrinter.Data;
using TELRIVIA.MLV5.Common.Print.UI.Dialog;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.Print.Data;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.MLWatchLibrary;

namespace TELRIVIA.MLV5.MLWatchSettingTool.Windows
{
    /// <summary>
    /// メインウィンドウ管理用のコントローラクラス
    /// </summary>
    public class Controller : ControllerBase
    {
        #region "[メンバ変数]"

        /// <summary>
        /// RootControllerインスタンスを格納している変数
        /// </summary>
        protected RootController m_oRootController;

        /// <summary>
        /// オブジェクトが既に破棄されているかどうかを格納する変数
        /// </summary>
        private bool m_bIsDisposed;

        /// <summary>
        /// ウィンドウ変数
        /// </summary>
        private TELRIVIA.MLV5.MLWatchSettingTool.Windows.UI.MainWindow m_MainWindow;

        #endregion
        #region "[プロパティ]"

        /// <summary>
        /// RootControllerを取得する。
        /// </summary>
        protected RootController RootController
        {
            get
            {
                return m_oRootController;
            }
            set
            {
                if (m_oRootController == value)
                {
                    return;
                }
                m_oRootController = value;
            }
        }

        #endregion
        #region "[コンストラクタ／デストラクタ]"

        /// <summary>
        /// インスタンスを初期化します。
        /// </summary>
        public Controller()
        {
            m_bIsDisposed = false;
            m_MainWindow = null;
        }

        /// <summary>
        /// デストラクタです。
        /// </summary>
        ~Controller()
        {
            Dispose(false);
        }

        #endregion
        #region "[public メソッド]"
        /// <summary>
        /// 機能コントローラとルートコントローラを初期化する
        /// </summary>
        /// <param name="RootController"></param>
        public void Initialize(RootController RootController)
        {
            // 親クラス初期化
            base.Initialize(RootController);

            // RootControllerを設定
            m_oRootController = RootController;

            // ウィンドウを生成
            m_MainWindow = new TELRIVIA.MLV5.MLWatchSettingTool.Windows.UI.MainWindow();
            // Reads the field assigned just above, so the root controller must be stored before
            // the window is initialized.
            m_MainWindow.Initialize(this.RootController);
            // App.OnStartup shows this window after the licence and password checks.
            Application.Current.MainWindow = m_MainWindow;
        }

        /// <summary>
        /// 設定情報を読み込みなおして画面表示を更新
        /// </summary>
        public void RefreshFolderSettings()
        {
            // Skips reloading while the folder settings control isn't visible; like the other
            // window operations, this requires Initialize to have run.
            if (m_MainWindow.ctrlFolderSettings.IsVisible == false)
                return;

            m_MainWindow.ctrlFolderSettings.RefreshData();
        }

        /// <summary>
        /// Update settings for DisableOnline
        /// </summary>
        public void UpdateOnlineDisableSettings()
        {
            // Destination items are rebuilt before the destination settings are updated, and the
            // data is reloaded last so the control shows the updated choices. Unlike
            // RefreshFolderSettings, this runs even when the control is hidden.
            this.m_MainWindow.ctrlFolderSettings.UpdateDestinationItems();
            this.m_MainWindow.ctrlFolderSettings.UpdateDestinationSettings();
            this.m_MainWindow.ctrlFolderSettings.RefreshData();
        }

        public bool SaveMLWatchSettings()
        {
            return m_MainWindow.Save();
        }

        /// <summary>
        /// show dialog of cloud printer select
        /// </summary>
        /// <param name="oMLFile"></param>
        /// <param name="sThreadId"></param>
        /// <returns></returns>
        public static EnumResult ShowSelectCloudPrinterDialog(MLFile oMLFile, string sThreadId, ref GroupFilterItem oGroupFilterItem, out SelectPrinterParam oParam)
        {
            // The group filter comes from the passed item first, else from the file, and otherwise
            // stays empty.
            string sGroupFilterName = string.Empty;
            if (oGroupFilterItem != null)
            {
                sGroupFilterName = oGroupFilterItem.GroupName;
            }
            else if (oMLFile != null)
            {
                sGroupFilterName = oMLFile.CloudPrinterGroupFilter;
            }

            // With no file, the dialog gets empty printer names, new design settings and device ID
            // -1.
            oParam = SelectPrinterParam.Create
           (oMLFile != null ? oMLFile.DefaultPrinter : string.Empty
            , oMLFile != null ? oMLFile.DesignSettings : new DesignSettings()
           , oMLFile != null ? oMLFile.CloudPrinterName : string.Empty
           , oMLFile != null ? oMLFile.CloudPrinterDeviceName : string.Empty
           , oMLFile != null ? oMLFile.CloudPrinterDeviceID : -1
           , TELRIVIA.MLV5.Common.App.EnumPrintDestination.CloudPrinter
           , sGroupFilterName
           , oMLFile != null ? oMLFile.CloudPrinterGroupName : string.Empty
           , oMLFile != null ? oMLFile.CloudPrinterGroupID : string.Empty
           , false);
            EnumResult eResult = new SelectCloudPrinter(oParam, false, false, sThreadId).ShowDialog();

            if (eResult == EnumResult.OK)
            {
                // On OK, the ref item is replaced by a new one built from the dialog's choice. For
                // example, filter "(ALL_Groups)" gives GroupId "All", and any other filter takes
                // the chosen group ID.
                oGroupFilterItem = new GroupFilterItem()
                {
                    DisplayGroupName = string.Empty,
                    GroupName = oParam.CloudPrinterGroupFilter,
                    GroupId = oParam.CloudPrinterGroupFilter.Equals("(ALL_Groups)") ? "All" : oParam.CloudPrinterGroupID
                };
            }
            else
            {
                // On any other result, oParam is null and the caller's filter item is left
                // unchanged.
                oParam = null;
            }

            return eResult;
        }
        #endregion
        #region "[protected メソッド]"

        /// <summary>
        /// オブジェクトにより使用されているリソースを解放します。
        /// </summary>
        /// <param name="bDisposing">マネージドオブジェクトの解放状態</param>
        protected override void Dispose(bool bDisposing)
        {
            // A repeat call only forwards to the base class.
            if (m_bIsDisposed)
            {
                base.Dispose(bDisposing);
                return;
            }
            m_bIsDisposed = true;

            base.Dispose(bDisposing);
        }

        #endregion
    }
}
