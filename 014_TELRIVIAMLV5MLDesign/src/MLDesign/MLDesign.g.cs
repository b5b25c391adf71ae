namespace MLDesign {
    /// <summary>
    /// App
    /// </summary>
    public partial class App : System.Windows.Application {
        /// <summary>
        /// The application's entry point.
        /// </summary>
        [global::System.STAThreadAttribute()]
        public static void Main() {
            MLDesign.App app = new MLDesign.App();
            app.InitializeComponent();
            
            //コントロールのツールチップの背景色が設定されていない場合にグローバルマニュアルスタイルを参照しない不具合の対応。（3.0.5.0対応版より）
            System.Windows.FrameworkElement.StyleProperty.OverrideMetadata(
            	typeof(System.Windows.Window),
            	new System.Windows.FrameworkPropertyMetadata
            	{
            		DefaultValue = app.FindResource(typeof(System.Windows.Window))
            	});
            app.Run();
        }
    }
}
