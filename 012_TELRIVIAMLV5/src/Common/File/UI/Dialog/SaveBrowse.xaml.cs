/*
 * Asks whether to browse or save through a local folder or a server folder, and records the choice
 * in FileReferenceLocation. The constructor adapts the title, button descriptions and server icon
 * to an open or a save dialog. Either routed command stores its location and closes the window at
 * once. The caller then reads FileReferenceLocation and SaveReferenceLocation, and the "remember"
 * checkbox supplies the latter. DialogResult is never set here, so closing the window another way
 * leaves FileReferenceLocation at its previous value, and a caller cannot tell that case apart
 * from the two choices.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.Transfer.UI.Dialog;
using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.Common.File.UI.Dialog
{
    //=========================================================
    // SaveBrowseDialog
    //=========================================================
    /// <summary>
    /// 파일 찾아보기 / 저장 DialogWindow 입니다.
    /// </summary>
    public partial class SaveBrowseDialog : ThemedWindowBase
    {
        #region Routed command
        /// <summary>
        /// 로컬 폴더 찾아보기 명령입니다.
        /// </summary>
        public static RoutedCommand EnvLocalCommand = new RoutedCommand();

        /// <summary>
        /// 서버 폴더 찾아보기 명령입니다.
        /// </summary>
        public static RoutedCommand EnvServerCommand = new RoutedCommand();
        #endregion Routed command

        #region Public property
        /// <summary>
        /// 폴더 참조 위치 옵션(로컬 또는 서버)입니다.
        /// </summary>
        public EnumFileReferenceLocation FileReferenceLocation { get; set; }

        /// <summary>
        /// 마지막으로 사용한 폴더 참조 위치(로컬 또는 서버)를 저장하는지 여부입니다.
        /// </summary>
        public bool? SaveReferenceLocation
        {
            // Nullable because it mirrors the checkbox's IsChecked directly. Callers must handle
            // null as well as true and false.
            get { return this.chkRememberLocation.IsChecked; }
        }
        #endregion Public property

        #region Constructor
        private SaveBrowseDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Dialog 형태를 통해 <see cref="SaveBrowseDialog" />를 초기화합니다.
        /// </summary>
        /// <param name="dialogType">Dialog 형태입니다.</param>
        public SaveBrowseDialog(SasDialogType dialogType) : this()
        {
            // A format template for a relative resource URI; the switch below fills in the image
            // name.
            var imageSource = "/MLCommon;component/Images/File/{0}_32.png";

            switch (dialogType)
            {
                case SasDialogType.Open:
                    this.Title = GetString("Title.Browse.Content");
                    this.lblBtnEnvLocalDescription.Content = GetString("BtnEnvLocal.BrowseDescription");
                    this.lblBtnEnvServerDescription.Content = GetString("BtnEnvServer.BrowseDescription");
                    // For Open, the icon URI becomes
                    // "/MLCommon;component/Images/File/ServerOpenFile_32.png".
                    imageSource = string.Format(imageSource, "ServerOpenFile");
                    break;
                case SasDialogType.Save:
                    this.Title = GetString("Title.Save.Content");
                    this.lblBtnEnvLocalDescription.Content = GetString("BtnEnvLocal.SaveDescription");
                    this.lblBtnEnvServerDescription.Content = GetString("BtnEnvServer.SaveDescription");
                    imageSource = string.Format(imageSource, "ServerSaveFile");
                    break;
            }

            // The URI is built as UriKind.Relative, so it resolves against the application's
            // resources rather than the file system.
            this.imgBtnEnvServer.Source = new BitmapImage(new System.Uri(imageSource, System.UriKind.Relative));
        }
        #endregion Constructor

        #region Event handler
        private void EnvLocalCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Both commands are always enabled, so the local and server buttons are never greyed
            // out.
            e.CanExecute = true;
        }

        private void EnvServerCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        private void EnvLocalCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            SetFileReferenceLocation(EnumFileReferenceLocation.Local);
        }

        private void EnvServerCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            SetFileReferenceLocation(EnumFileReferenceLocation.Server);
        }
        #endregion Event handler

        #region Private methods
        /// <summary>
        /// Both command handlers go through this method, so the stored location and the closing of
        /// the window always happen together, in that order.
        /// </summary>
        private void SetFileReferenceLocation(EnumFileReferenceLocation fileReferenceLocation)
        {
            this.FileReferenceLocation = fileReferenceLocation;
            base.Close();
        }
        #endregion Private methods
    }
}
