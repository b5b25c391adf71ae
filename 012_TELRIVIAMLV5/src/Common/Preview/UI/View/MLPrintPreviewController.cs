/*
 * Adapts a PreviewView to the PreviewController base by exposing the view's scroll viewer and its
 * front and back canvas areas, and by forwarding scale, auto-zoom and zoom ratio to and from the
 * view's PreviewViewModelBase.
 */
using DevExpress.Xpf.Bars;
using Microsoft.Win32;
using TELRIVIA.MLV5.Common.Print;
using TELRIVIA.MLV5.Common.Preview.Data;
using System.Drawing.Printing;
using System.Windows;
using System.Windows.Controls;

namespace TELRIVIA.MLV5.Common.Preview.UI.View
{
    public class MLPrintPreviewController : PreviewController
    {
        PreviewView m_oPreviewView;
        PreviewViewModelBase m_oPreviewViewModel;
        /// <summary>
        /// The view and its view model are stored before Initialize runs, since the overridden
        /// properties read these fields.
        /// </summary>
        public MLPrintPreviewController(PreviewView oPreviewView)
        {
            m_oPreviewView = oPreviewView;
            m_oPreviewViewModel = oPreviewView.ViewModel;

            this.PrinterManager = Manager.Printer;

            Initialize();
        }

        protected override UIElement Parent
        {
            get { return m_oPreviewView; }
        }

        protected override ScrollViewer ScrollViewerCanvas
        {
            get { return m_oPreviewView.scvArea; }
        }

        protected override Design.UI.View.Controls.CanvasArea CanvasAreaF
        {
            get { return m_oPreviewView.cnvFrontArea; }
        }

        protected override Design.UI.View.Controls.CanvasArea CanvasAreaB
        {
            get { return m_oPreviewView.cnvBackArea; }
        }

        protected override double Scale
        {
            get { return m_oPreviewViewModel.Scale; }
        }

        protected override bool IsAutoZoom
        {
            get { return m_oPreviewViewModel.IsAutoZoom; }
        }

        protected override double ZoomRatio
        {
            get { return m_oPreviewViewModel.ZoomRatio; }
            // The view model holds an integer ratio, so the cast drops any fraction: 125.7 becomes
            // 125, and Scale then reads 1.25.
            set { m_oPreviewViewModel.ZoomRatio = (int)value; }
        }
    }
}
