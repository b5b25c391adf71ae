/*
 * Edits the SimpleGraphicAdjust value of a Graphic held in the DataContext. In preview mode, the
 * Graphic's image file is loaded at Load and converted by LibImage into 1bpp pixels using the
 * current adjustment. The result is redrawn whenever the Graphic raises PropertyChanged for that
 * value; the handler is attached at Load and detached at Unload. Without preview, the image area
 * is hidden, a point grid is shown and the window is smaller. In preview mode, OK converts the
 * file again and stores the pixels in GraphicData before closing with a true result.
 */
using TELRIVIA.MLV5.Common.Design.Data;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.IO;
using System.ComponentModel;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.Dialog
{
    using Manager = TELRIVIA.MLV5.MLDesign.Manager;
    /// <summary>
    /// SetGraphicAdjust.xaml の相互作用ロジック
    /// </summary>
    public partial class SetGraphicAdjust : TELRIVIA.MLV5.Controls.ThemedWindowBase
    {

        #region Field

        /// <summary>
        /// Image read from disk at Load in preview mode; it stays null when preview is off or the
        /// file does not exist.
        /// </summary>
        private BitmapSource m_oOriginalSource = null;
        /// <summary>
        /// Set once in the constructor; it decides which area is visible and whether any pixels are
        /// computed.
        /// </summary>
        private bool m_bIsPreview = true;

        #endregion

        #region Constractor
        public SetGraphicAdjust(bool bIsPreview)
        {
            InitializeComponent();

            string sTitle = GetString("Window.Title");
            // The resource title is used as a format string, with the dot density as its argument.
            this.Title = string.Format(sTitle, Manager.Design.DotDensity);

            m_bIsPreview = bIsPreview;

            if (m_bIsPreview)
            {
                scvGraphic.Visibility = Visibility.Visible;
                grdPoint.Visibility = Visibility.Collapsed;
            }
            else
            {
                // The image area is collapsed in this mode, so the window shrinks to 520 by 250.
                this.Height = 250;
                this.Width = 520;

                scvGraphic.Visibility = Visibility.Collapsed;
                grdPoint.Visibility = Visibility.Visible;
            }
        }
        #endregion

        #region Property

        public Common.Design.Data.Graphic MyData
        {
            get
            {
                // Returns the DataContext only when it is a Graphic, otherwise null.
                if (this.DataContext is Common.Design.Data.Graphic) { return this.DataContext as Common.Design.Data.Graphic; }

                return null;
            }
        }
        #endregion

        #region Method

        private BitmapSource LoadImageFile()
        {
            // The stored file name is resolved to an absolute path, and a missing file yields null
            // rather than an exception.
            string sOriginFileName = Manager.File.GetAbsoluteFilePath(this.MyData.FileName);

            if (!System.IO.File.Exists(sOriginFileName))
            {
                return null;
            }

            return LibImage.GetBitmapSource(sOriginFileName);
        }

        private void UpdateBitmap()
        {
            if (m_bIsPreview)
            {
                // Converts the loaded image using the current adjustment; an empty result leaves
                // the previously shown image in place.
                byte[] baRet = LibImage.Get1bppPixelsFromBitmapSource(m_oOriginalSource, this.MyData.SimpleGraphicAdjust);
                if (baRet.Length > 0)
                {
                    this.imgGraphic.Source = LibImage.GetBitmapSourceFrom1bppPixels(m_oOriginalSource.PixelWidth, m_oOriginalSource.PixelHeight, baRet);
                }
            }
        }
        #endregion

        private void ThemedWindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.MyData != null)
                {
                    if (m_bIsPreview)
                    {
                        m_oOriginalSource = LoadImageFile();
                        UpdateBitmap();
                    }

                    // Removing the handler before adding it keeps a single subscription even if
                    // Loaded fires more than once.
                    this.MyData.PropertyChanged -= new PropertyChangedEventHandler(MyData_PropertyChanged);
                    this.MyData.PropertyChanged += new PropertyChangedEventHandler(MyData_PropertyChanged);
                }
            }
            finally
            {
                // The slider receives focus even if loading the image throws.
                this.sldDepth.Focus();
            }
        }

        private void ThemedWindowBase_Unloaded(object sender, RoutedEventArgs e)
        {
            if (this.MyData != null)
            {
                // Detaches from the Graphic so that its later property changes no longer reach
                // this window.
                this.MyData.PropertyChanged -= new PropertyChangedEventHandler(MyData_PropertyChanged);
            }
        }

        private void btnDefault_Click(object sender, RoutedEventArgs e)
        {
            // Works with any DesignObject in the DataContext, not only a Graphic, and resets the
            // adjustment to 128.
            DesignObject oDesignObject = this.DataContext as DesignObject;
            if (oDesignObject != null)
            {
                oDesignObject.SimpleGraphicAdjust = 128;
            }
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            if (m_bIsPreview)
            {
                if (this.MyData != null)
                {
                    // Reads the file again rather than reusing the preview image, so GraphicData
                    // reflects the file on disk when OK is pressed.
                    BitmapSource oOriginalSource = LoadImageFile();
                    this.MyData.GraphicData = LibImage.Get1bppPixelsFromBitmapSource(oOriginalSource, this.MyData.SimpleGraphicAdjust);
                }
            }

            // Setting DialogResult closes the window when it was shown as a modal dialog.
            this.DialogResult = true;
        }

        private void MyData_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only changes to the adjustment value redraw the preview.
            if (e.PropertyName == "SimpleGraphicAdjust")
            {
                UpdateBitmap();
            }
        }

        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Any exception from showing help goes to HandleException instead of escaping the
                // click handler.
                Manager.App.ShowHelp(base.HelpId);
            }
            catch (System.Exception ex)
            {
                this.HandleException(ex, true);
            }
        }

    }
}
