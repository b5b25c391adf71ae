/*
 * Shows a status and a message supplied by the caller in a dialog whose title, labels and button
 * style come from two resource dictionaries merged at construction.
 */
using System.Windows;
using TELRIVIA.MLV5.Controls;
namespace TELRIVIA.MLV5.Common.App.UI.Dialog
{
    /// <summary>DetailErrorInfo</summary>
    public partial class DetailErrorInfo : ThemedWindowBase
    {
        #region 생성자
        /// <summary>생성자</summary>
        public DetailErrorInfo(string sStatus, string sMessage)
        {
            this.InitializeComponent();

            // Both dictionaries are merged before any lookup, since the title, the labels and the
            // BaseButtonStyle read below all come from them.
            this.Resources.MergedDictionaries.Add(LibResource.GetDictionary("Common/App/UI/Dialog/DetailErrorInfoString.xaml"));
            this.Resources.MergedDictionaries.Add(LibResource.GetDictionary("Controls/ButtonResource.xaml"));

            this.Title = this.GetString("Window.Title");
            this.btnOK.Content = this.GetString("BtnOk.Content");

            this.btnOK.Style = (Style)this.Resources["BaseButtonStyle"];

            lblStatus.Content = this.GetString("DetailErrorInfoStatus.Label");
            lblMessage.Content = this.GetString("DetailErrorInfoMessage.Label");

            // The caller's status and message are shown exactly as given.
            textStatus.Text = sStatus;
            textMessage.Text = sMessage;
        }

        #endregion 생성자
    }
}
