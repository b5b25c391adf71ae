/*
 * View model behind the main window. It owns the conversion screen's view model and a ribbon
 * command that opens the version window. The constructor creates that command and adds it to the
 * base class's Commands collection. Running the command calls ShowVersion on the application
 * manager, reached through the static Manager.App. Replacing PrinterConvertViewModel raises a
 * change notification, so bindings to this view model pick up the new instance.
 */
using System.Windows;
using System.Windows.Controls;
using TELRIVIA.MLV5.Common.Windows;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Docking;

namespace TELRIVIA.MLV5.PrinterConvert.Windows.UI
{
    /// <summary>
    /// コマンドプロパティ郡
    /// </summary>
    public class MainViewModel : MainCmdBase
    {
        #region メンバー変数

        /// <summary>
        /// 変換画面ビューモデル
        /// </summary>
        private PrinterConvert.UI.View.PrinterConvertViewModel m_oPrinterConvertViewModel = new PrinterConvert.UI.View.PrinterConvertViewModel();
        #endregion

        #region プロパティ

        /// <summary>
        /// バージョン表示プロパティー
        /// </summary>
        public RibbonCommand VersionCommand
        {
            // Backed by the dependency property declared below, so the value can be bound and set
            // through the WPF property system.
            get { return (RibbonCommand)GetValue(VersionCommandProperty); }
            set { SetValue(VersionCommandProperty, value); }
        }
        public static readonly DependencyProperty VersionCommandProperty =
            DependencyProperty.Register("VersionCommand", typeof(RibbonCommand), typeof(MainViewModel));

        /// <summary>
        /// 変換画面ビューモデル プロパティー
        /// </summary>
        public PrinterConvert.UI.View.PrinterConvertViewModel PrinterConvertViewModel
        {
            get { return this.m_oPrinterConvertViewModel; }
            set 
            { 
                this.m_oPrinterConvertViewModel = value;
                NotifyPropertyChanged("PrinterConvertViewModel");
            }
        }
        #endregion

        #region コンストラクタ・デストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MainViewModel() 
        {
            //コマンドの初期化を行う。
            this.CommandInitialize();
        }
        #endregion

        #region コマンド
        /// <summary>
        /// コマンド初期化
        /// </summary>
        private void CommandInitialize()
        {
            // The command gets VersionExecute as its action and the base class's CanAlways as its
            // second argument, and is then added to Commands.
            this.VersionCommand = new RibbonCommand(VersionExecute, CanAlways);
            this.Commands.Add(VersionCommand);
        }

        /// <summary>
        /// バージョン情報ウィンドウを開きます。
        /// </summary>
        /// <param name="oParameter">パラメータオブジェクト</param>
        public void VersionExecute(object oParameter)
        {
            // Goes through the static Manager.App, which also creates the application singleton if
            // it does not exist yet.
            TELRIVIA.MLV5.PrinterConvert.Manager.App.ShowVersion();
        }
        #endregion
    }
}
