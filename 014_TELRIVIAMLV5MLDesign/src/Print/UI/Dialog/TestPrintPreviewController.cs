/*
 * Adapts the TestPrint dialog to the PreviewController base. It exposes the dialog's scroll viewer
 * and front and back canvas areas as the preview surfaces. Scale, auto-zoom and zoom ratio are
 * read from and written to the dialog's DataContext when it is a TestPrintParam. Because the
 * DataContext is checked on each access, assigning a new parameter object takes effect at once.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.Print;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.UI.View;
using TELRIVIA.MLV5.Common.Design.UI.View.Controls;
using TELRIVIA.MLV5.Common.InputSetting;
using TELRIVIA.MLV5.Common.Input;
namespace TELRIVIA.MLV5.MLDesign.Print.UI.Dialog
{
    using Manager = TELRIVIA.MLV5.MLDesign.Manager;
    public class TestPrintPreviewController : PreviewController
    {
        #region Private 変数

        private TestPrint m_oTestPrint;
        private TestPrintParam m_oTestPrintParam;

        #endregion Private 変数

        #region Public コンストラクタ
        public TestPrintPreviewController(TestPrint oTestPrint)
        {
            // The dialog supplies every surface and zoom value below; the base gets the
            // application's printer manager.
            this.m_oTestPrint = oTestPrint;
            this.PrinterManager = Manager.Printer;
        }
        #endregion Public コンストラクタ

        #region Public メソッド
        public void Init()
        {
            this.Initialize();
        }
        #endregion Public メソッド

        #region Protected プロパティ

        protected override UIElement Parent
        {
            get { return this.m_oTestPrint; }
        }
        protected override ScrollViewer ScrollViewerCanvas
        {
            get { return this.m_oTestPrint.scvArea; }
        }
        protected override CanvasArea CanvasAreaF
        {
            get { return this.m_oTestPrint.cnvFrontArea; }
        }
        protected override CanvasArea CanvasAreaB
        {
            get { return this.m_oTestPrint.cnvBackArea; }
        }

        /// <summary>
        /// Falls back to 0 when the DataContext is not a TestPrintParam, such as null; otherwise it
        /// is the parameter's ZoomRatio divided by 100.
        /// </summary>
        protected override double Scale
        {
            get
            {
                if (this.m_oTestPrint.DataContext is TestPrintParam)
                {
                    return (this.m_oTestPrint.DataContext as TestPrintParam).Scale;
                }
                return 0;
            }
        }
        protected override bool IsAutoZoom
        {
            get
            {
                // False unless a TestPrintParam is bound and has auto-zoom turned on.
                return this.m_oTestPrint.DataContext is TestPrintParam && (this.m_oTestPrint.DataContext as TestPrintParam).IsAutoZoom;
            }
        }
        protected override double ZoomRatio
        {
            get
            {
                if (this.m_oTestPrint.DataContext is TestPrintParam)
                {
                    return ((this.m_oTestPrint.DataContext as TestPrintParam).ZoomRatio);
                }
                return 0;
            }
            // Stores the ratio truncated toward zero, e.g. 87.9 becomes 87; the write is ignored
            // when no TestPrintParam is bound.
            set
            {
                if (this.m_oTestPrint.DataContext is TestPrintParam)
                {
                    (this.m_oTestPrint.DataContext as TestPrintParam).ZoomRatio = (int)value;
                }
            }
        }

        #endregion Protected プロパティ
    }
}
