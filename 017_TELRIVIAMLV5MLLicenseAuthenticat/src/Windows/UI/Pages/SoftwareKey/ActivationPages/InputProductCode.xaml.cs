/*
 * Wizard page for entering a product code, showing the Next button. When it loads with
 * LicenseSettings as its DataContext, an empty product code is filled with zeros so the input
 * starts at full length.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using TELRIVIA.MLV5.Authenticate;
using TELRIVIA.MLV5.MLLicenseAuthentication.Windows.UI.Control;


namespace TELRIVIA.MLV5.MLLicenseAuthentication.Windows.UI.Pages.SoftwareKey.ActivationPages
{
    /// <summary>
    /// InputProductCode.xaml 的相互作用逻辑
    /// </summary>
    public partial class InputProductCode : WizardUserControl
    {
        #region 建構函式

        public InputProductCode()
        {
            InitializeComponent();
            this.btnNext_Visibility = Visibility.Visible;
        }

        #endregion
        #region 相反物件存取區
        /// <summary>
        /// Null when DataContext is not LicenseSettings, in which case the Loaded handler does
        /// nothing.
        /// </summary>
        private LicenseSettings MyData { get { return base.DataContext as LicenseSettings; } }
        #endregion
        #region 事件發生時所要處理的方法
        void WizardUserControl_Loaded ( object sender , RoutedEventArgs e )
        {
            if ( MyData == null ) { return; }

            //初始產品編碼
            if ( String.IsNullOrEmpty( MyData.ProductCode ) ) { MyData.ProductCode = new string( '0' , Const.Length  ); }
        }
        #endregion




        private static class Const
        {
            public const int Length = 16;
        }

    }
}
