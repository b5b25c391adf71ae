using System;
using System.Text;
using System.Windows;
using System.Windows.Input;

namespace TELRIVIA.MLV5.IMConvert.App.UI.Dialog
{
    /// <summary>
    /// Version.xaml の相互作用ロジック
    /// </summary>
    public partial class Version
    {
        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Version()
        {
            this.InitializeComponent();
        }

        #endregion

        #region メソッド
        /// <summary>
        /// バージョン情報表示処理
        /// </summary>
        private void ShowVersionInfo()
        {
            #region ウィンドウのコンテンツを設定

            // ウィンドウタイトル
            this.Title = this.GetString("Window.Title");

            // 製品名
            System.Reflection.AssemblyProductAttribute oVersion = System.Attribute.GetCustomAttribute(
                System.Reflection.Assembly.GetExecutingAssembly(), typeof(System.Reflection.AssemblyProductAttribute)) as System.Reflection.AssemblyProductAttribute;
            // A missing product attribute is replaced by an empty one, so the label shows just a
            // space; with a product name P the text becomes "P " because the second placeholder is
            // always an empty string.
            this.lblProduct.Text = string.Format("{0} {1}", (oVersion ?? new System.Reflection.AssemblyProductAttribute("")).Product, "");

            // プロセス種類名
            string sProcessName = this.GetString(Environment.Is64BitProcess ? "64BitProcess.Text" : "32BitProcess.Text");

            // コピーライト
            System.Reflection.AssemblyCopyrightAttribute oCopyright = System.Attribute.GetCustomAttribute(
                System.Reflection.Assembly.GetExecutingAssembly(), typeof(System.Reflection.AssemblyCopyrightAttribute)) as System.Reflection.AssemblyCopyrightAttribute;
            this.lblCopyright.Text = (oCopyright ?? new System.Reflection.AssemblyCopyrightAttribute("")).Copyright;

            // バージョン表示
            this.lblVersion.Text = string.Format("{0}({1})", System.Reflection.Assembly.GetExecutingAssembly().GetName().Version, sProcessName);

            #endregion
        }
        #endregion

        #region protected 関数

        /// <summary>
        /// ウィンドウで何らかのキーが押されたときに発生します。
        /// </summary>
        /// <param name="e">イベントデータ</param>
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            // いずれのキー操作も禁止する
        }

        #endregion

        #region Events
        private void Base_Loaded(object sender, RoutedEventArgs e)
        {
            this.ShowVersionInfo();
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        #endregion
    }
}
