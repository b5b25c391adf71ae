/*
 * Main window code-behind and its view model. The constructor sets Aero mode from the OS version,
 * binds the window to a new MainViewModel and the convertview to that model's ConvertViewModel,
 * and docks the log manager's view. The Closing handler keeps the window open while the convert
 * model is busy. MainViewModel registers a version command that asks the App manager to show the
 * version.
 */
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Windows;
using System.Windows.Markup;
using TELRIVIA.MLV5.IMConvert.Properties;
using TELRIVIA.MLV5.IMConvert.IMConvert.UI.View;
using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.IMConvert.Windows.UI
{
    /// <summary>
    /// メインウィンドウを表示するクラス
    /// </summary>
    public partial class Main
    {
        /// <summary>
        /// ウィンドウのデータコンテキスト
        /// </summary>
        private MainViewModel m_oViewModel;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Main()
        {
            InitializeComponent();
            System.OperatingSystem osInfo = System.Environment.OSVersion;
            //アプリケーション起動環境のバージョンがメジャー6以上かつマイナー1以上であるとき
            if ((osInfo.Version.Major >= 6) && (osInfo.Version.Minor >= 1))
            {
                // Major and minor are tested separately: 6.1 and 6.2 pass, while 6.0 fails on the
                // minor part.
                IsAeroMode = true;
            }

            ViewModel = new MainViewModel();
            this.DataContext = ViewModel;
            // The window and the convert view get different contexts, so bindings inside
            // convertview resolve against ConvertViewModel, not MainViewModel.
            this.convertview.DataContext = ViewModel.ConvertViewModel;
            // The log view is taken from the log manager rather than created here.
            this.dxddpnLog.Content = TELRIVIA.MLV5.IMConvert.Manager.Log.LogView;
        }

        /// <summary>
        /// ウィンドウのデータコンテキスト
        /// </summary>
        public MainViewModel ViewModel
        {
            get{return m_oViewModel;}
            set{m_oViewModel = value;}
        }

        private void DXWindow_Closing(object sender, CancelEventArgs e)
        {
            // 変換処理実行中、ファイル検索実行中の場合は閉じるボタンを押しても閉じ無いようにする
            if (ViewModel.ConvertViewModel.IsApplicationIdle == false)
            {
                // Any non-idle status cancels the close; only Search and Convert show a message,
                // and any other busy status is refused silently. This also applies when AppMain
                // closes the window at session end.
                if (ViewModel.ConvertViewModel.Status == TELRIVIA.MLV5.Common.App.EnumStatus.Search)
                {
                    MessageBoxBase.ShowWarnningLevelMessage
                        (GetString("Message.I_NotClosingForSearch"));
                }
                else if (ViewModel.ConvertViewModel.Status == TELRIVIA.MLV5.Common.App.EnumStatus.Convert)
                {
                    MessageBoxBase.ShowWarnningLevelMessage
                        (GetString("Message.I_NotClosingForConvert"));
                }
                e.Cancel = true;
            }
        }

        /// <summary>
        /// リソースからメッセージを取得する
        /// </summary>
        /// <param name="sKey"></param>
        /// <returns></returns>
        private string GetString(string sKey)
        {
            // FindResource throws for a missing key, and "as string" yields null for a non-string
            // resource, which is then passed to ConvertEscapeSequence.
            return LibString.ConvertEscapeSequence(this.FindResource(sKey) as string);
        }
   }
    
    /// <summary>
    /// メインウィンドウにバインドするViewModel
    /// </summary>
    public class MainViewModel : MainCmdBase
    {
        #region フィールド
        #region コマンドのプロパティ

        /// <summary>
        /// GetValue and SetValue below store the command through this property, so MainCmdBase must
        /// derive from DependencyObject.
        /// </summary>
        public static readonly DependencyProperty VersionCommandProperty =
            DependencyProperty.Register("VersionCommand", typeof(RibbonCommand), typeof(MainViewModel));

        /// <summary>
        /// バージョンを表示するボタンの操作に使うコマンド
        /// </summary>
        public RibbonCommand VersionCommand
        {
            get { return (RibbonCommand)GetValue(VersionCommandProperty); }
            set { SetValue(VersionCommandProperty, value); }
        }

        #endregion

        /// <summary>
        /// Convertタブにバインドされるデータ
        /// </summary>
        private IMConvertViewModel m_oConvertViewModel = new IMConvertViewModel();

        #endregion

        #region プロパティ

        /// <summary>
        /// Convertタブにバインドされるデータ
        /// </summary>
        public IMConvertViewModel ConvertViewModel
        {
            get{return m_oConvertViewModel;}
            set {
            	m_oConvertViewModel = value;
            	NotifyPropertyChanged("ConvertViewModel");
            }
        }
        #endregion

        #region 初期化

        public MainViewModel()
        {
            CommandInitialize();
        }

        /// <summary>
        /// コマンドの初期化
        /// </summary>
        private void CommandInitialize()
        {
            // The command is built from VersionExecute and CanAlways and registered in the
            // Commands collection inherited from MainCmdBase.
            VersionCommand = new RibbonCommand(VersionExecute, CanAlways);
            this.Commands.Add(VersionCommand);

        }
        #endregion

        #region 共通のコマンド実行処理

        /// <summary>
        /// バージョンを表示するボタンの押下した際の操作
        /// </summary>
        public void VersionExecute(object oParameter)
        {
            // The command parameter is ignored.
            TELRIVIA.MLV5.IMConvert.Manager.App.ShowVersion();
        }
        #endregion
    }

}
