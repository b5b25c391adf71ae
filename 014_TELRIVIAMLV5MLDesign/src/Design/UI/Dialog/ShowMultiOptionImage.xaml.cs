/*
 * A dialog window that shows one of eight packed sheet images, chosen from the sheet type and a
 * mode number, under a title built from a localized format string. The constructor does all the
 * setup. It fills the title with the sheet type's display text, then picks the label or tag
 * picture set. Within that set, nMode selects the picture, and the result is loaded into
 * imgSetting. The two buttons either close the window or open help for HelpId.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.Dialog
{
    /// <summary>
    /// Show a dialog with a label image for mutiple option
    /// </summary>
    public partial class ShowMultiOptionImage : ThemedWindowBase
    {
        #region Const Defintions

        /// <summary>
        /// Holds only constants; the nested structs serve purely as namespaces for the resource
        /// paths.
        /// </summary>
        private class Const
        {
            #region Setting

            internal struct Setting
            {
                #region Image

                internal struct Image
                {
                    /// <summary>
                    /// Each path names a resource inside the MLDesign assembly, and the trailing
                    /// digit matches the nMode value that selects it.
                    /// </summary>
                    internal const string Label1 = "/MLDesign;component/Images/Design/MultiLabelSheet1.png";
                    internal const string Label2 = "/MLDesign;component/Images/Design/MultiLabelSheet2.png";
                    internal const string Label3 = "/MLDesign;component/Images/Design/MultiLabelSheet3.png";
                    internal const string Label4 = "/MLDesign;component/Images/Design/MultiLabelSheet4.png";
                    internal const string Tag1 = "/MLDesign;component/Images/Design/MultiTagSheet1.png";
                    internal const string Tag2 = "/MLDesign;component/Images/Design/MultiTagSheet2.png";
                    internal const string Tag3 = "/MLDesign;component/Images/Design/MultiTagSheet3.png";
                    internal const string Tag4 = "/MLDesign;component/Images/Design/MultiTagSheet4.png";
                }

                #endregion
            }

            #endregion
        }

        #endregion Const Defintions


        public ShowMultiOptionImage(int nMode, Common.Design.EnumSheetType eSheetType)
        {
            // Must come first, because imgSetting is created here and is assigned a Source at the
            // end of the constructor.
            InitializeComponent();

            // The enum's display text is looked up through its attribute rather than taken from
            // ToString, so the title shows the localized wording.
            var strSheetType = Common.Design.DisplayStringAttributeDesign.GetEnumDisplayString(typeof(Common.Design.EnumSheetType), eSheetType);
            var strTitleSheetType = GetString("Window.Title");
            // The "Window.Title" resource is treated as a format string whose only argument is the
            // sheet type's display text.
            Title = string.Format(strTitleSheetType, strSheetType);
            string strImageFilePath = string.Empty;
            // Only Label and Journal use the label pictures; every other sheet type
            // falls through to the tag pictures.
            if(eSheetType == Common.Design.EnumSheetType.Label || eSheetType == Common.Design.EnumSheetType.Journal)
            {
                // For example, nMode 3 on a Journal sheet picks Label3, while the same mode on any
                // other type picks Tag3 below; values other than 1 to 4 match no case and leave
                // the path unchanged.
                switch (nMode)
                {
                    case 1:
                        strImageFilePath = Const.Setting.Image.Label1;
                        break;
                    case 2:
                        strImageFilePath = Const.Setting.Image.Label2;
                        break;
                    case 3:
                        strImageFilePath = Const.Setting.Image.Label3;
                        break;
                    case 4:
                        strImageFilePath = Const.Setting.Image.Label4;
                        break;
                }
            }
            else
            {
                switch (nMode)
                {
                    case 1:
                        strImageFilePath = Const.Setting.Image.Tag1;
                        break;
                    case 2:
                        strImageFilePath = Const.Setting.Image.Tag2;
                        break;
                    case 3:
                        strImageFilePath = Const.Setting.Image.Tag3;
                        break;
                    case 4:
                        strImageFilePath = Const.Setting.Image.Tag4;
                        break;
                }
            }
            // The relative URI is resolved against the application's pack base, which is why each
            // path begins with the assembly name and "component".
            Uri imageUri = new Uri(strImageFilePath, UriKind.Relative);
            // The image is set only once here, so showing a different mode or sheet type needs a
            // new dialog.
            imgSetting.Source = new System.Windows.Media.Imaging.BitmapImage(imageUri);
        }

        #region Event methods

        /// <summary>
        /// Close current dialog
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">Routed event information</param>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Show help text
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">Routed event information</param>
        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Any failure while opening help is caught and passed to HandleException, so it
                // never escapes the click handler.
                MLDesign.Manager.App.ShowHelp(HelpId);
            }
            catch (Exception ex)
            {
                HandleException(ex, true);
            }
        }

        #endregion Event methods
    }
}
