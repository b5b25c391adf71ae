/*
 * Lays out the on-screen label sheet in the designer: its border, corner rounding, background
 * picture, center-hole mark, area fill, perforated line, variable-invalid bands, center lines and
 * paper-feed line. The constructor records the design file path, the shared DesignSettings and
 * whether the control shows the back side or the front side, and subscribes to that side's display
 * settings. Several values depend on ActualWidth and ActualHeight, so the full refresh runs from
 * the SizeChanged handler, while an ItemSettings change redraws only the center lines. Positions
 * stored in dots are turned into pixels through the dot density and the vertical DPI.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Windows.Controls;

using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;

namespace TELRIVIA.MLV5.Common.Design.UI.View.Shapes.Primitives
{
    /// <summary>
    /// DesignLabel.xaml の相互作用ロジック
    /// </summary>
    public partial class DesignLabel : UserControl
    {
        #region 定数メンバ

        /// <summary>
        /// 枠線の太さpx
        /// </summary>
        private const double BorderThicknessPx = 1;

        /// <summary>
        /// ラベルの角の丸みpx
        /// </summary>
        private const double LabelCornerRadiusPx = 8;

        /// <summary>
        /// センター線の太さpx
        /// </summary>
        private const double BorderCenterLineThicknessPx = 2;

        /// <summary>
        /// 紙送り位置線の太さpx
        /// </summary>
        private const double BorderPaperFeedLineThicknessPx = 1;

        #endregion

        /// <summary>
        /// True for the back side; throughout the class it selects the Back settings objects
        /// instead of the front ones.
        /// </summary>
        private bool m_bIsBackSheet; // 台紙
        private Data.DesignSettings m_oSettings;
        /// <summary>
        /// Dot density passed to Library.DotToPixel for every dot-to-pixel conversion in this
        /// class.
        /// </summary>
        private double m_nDotDensity;
        /// <summary>
        /// 編集状態
        /// </summary>
        private bool m_bIsEditMode;

        /// <summary>
        /// 可変無効幅 印字可能範囲未満
        /// </summary>
        private int m_nVariableInvalidHeight;

        #region オブジェクト
        /// <summary>
        /// デザインファイルのフルパス
        /// </summary>
        private string m_sDesignFileFullPath = string.Empty;

        /// <summary>
        /// LockObject
        /// </summary>
        private static readonly object m_oLockObject = new object();

        #endregion

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        static DesignLabel()
        {
            // 何もしない
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="sDesignFileFullPath"></param>
        /// <param name="oSettings"></param>
        /// <param name="bIsBackSheet"></param>
        public DesignLabel(string sDesignFileFullPath, DesignSettings oSettings, bool bIsBackSheet, double nDotDensity, bool bIsEditMode, int nVariableInvalidHeight)
        {
            // The lock is static, so InitializeComponent runs for one DesignLabel at a time across
            // all instances and threads.
            lock (m_oLockObject)
            {
                this.InitializeComponent();
            }
            m_sDesignFileFullPath = sDesignFileFullPath;
            m_oSettings = oSettings;
            m_bIsBackSheet = bIsBackSheet;
            m_nDotDensity = nDotDensity;
            m_bIsEditMode = bIsEditMode;
            m_nVariableInvalidHeight = nVariableInvalidHeight;
            if (bIsBackSheet)
            {
                // The -= then += pair leaves one subscription of this instance's handler on the
                // chosen side, and the settings object then holds a reference to this control
                // through it.
                m_oSettings.BackDisplaySettings.PropertyChanged -= new PropertyChangedEventHandler(DisplaySettings_PropertyChanged);
                m_oSettings.BackDisplaySettings.PropertyChanged += new PropertyChangedEventHandler(DisplaySettings_PropertyChanged);
            }
            else
            {
                m_oSettings.FrontDisplaySettings.PropertyChanged -= new PropertyChangedEventHandler(DisplaySettings_PropertyChanged);
                m_oSettings.FrontDisplaySettings.PropertyChanged += new PropertyChangedEventHandler(DisplaySettings_PropertyChanged);
            }
        }

        #endregion

        #region プライベートメソッド

        /// <summary>
        /// 表示を最新に更新
        /// </summary>
        private void RefreshDisplay()
        {
            // Without settings nothing is updated, and the child elements keep whatever state they
            // already had.
            if (m_oSettings == null)
            {
                return;
            }

            float nDpiX = LibImage.DpiX;
            float nDpiY = LibImage.DpiY;
            // Zoom of the side shown; line widths below are divided by it, so at ZoomScale 2 a 1
            // px border becomes 0.5.
            double nZoomRatio = m_oSettings.GetDisplaySettings(m_bIsBackSheet).ZoomScale;

            //===========
            // 枠線
            //===========
            double nBorderThickness = 0;
            // Only the PC_AI device gets a border; on other devices the thickness stays 0, and
            // dividing it by the zoom keeps it 0.
            if (m_oSettings.DeviceType == EnumDeviceModel.PC_AI)
            {
                nBorderThickness = BorderThicknessPx;
            }
            // A zoom of zero or less leaves the thickness undivided, which avoids a division by
            // zero or a negative width.
            if (nZoomRatio > 0)
            {
                nBorderThickness /= nZoomRatio;
            }
            this.brdLabel.BorderThickness = new Thickness(nBorderThickness);

            //===========
            // 角丸
            //===========
            if (m_oSettings.SheetSettings.SheetType == EnumSheetShape.To)
            {
                // Rounding needs both the To sheet shape and the PC_AI device: the label gets 8 px
                // on every corner, the area fill and the forward band round their top corners, and
                // the backward band rounds its bottom corners.
                if (m_oSettings.DeviceType == EnumDeviceModel.PC_AI)
                {
                    this.brdLabel.CornerRadius = new CornerRadius(LabelCornerRadiusPx);
                    this.brdAreaFill.CornerRadius = new CornerRadius(LabelCornerRadiusPx, LabelCornerRadiusPx, 0, 0);
                    this.brdVariableInvalidHeightForward.CornerRadius = new CornerRadius(LabelCornerRadiusPx, LabelCornerRadiusPx, 0, 0);
                    this.brdVariableInvalidHeightBackward.CornerRadius = new CornerRadius(0, 0, LabelCornerRadiusPx, LabelCornerRadiusPx);
                }
                else
                {
                    this.brdLabel.CornerRadius = new CornerRadius(0);
                    this.brdAreaFill.CornerRadius = new CornerRadius(0);
                    this.brdVariableInvalidHeightForward.CornerRadius = new CornerRadius(0);
                    this.brdVariableInvalidHeightBackward.CornerRadius = new CornerRadius(0);
                }
            }
            else
            {
                this.brdLabel.CornerRadius = new CornerRadius(0);
                this.brdAreaFill.CornerRadius = new CornerRadius(0);
                this.brdVariableInvalidHeightForward.CornerRadius = new CornerRadius(0);
                this.brdVariableInvalidHeightBackward.CornerRadius = new CornerRadius(0);
            }

            //===========
            // 背景イメージ
            //===========
            bool bHasBackgroundImage = m_bIsBackSheet? m_oSettings.BackPrintDetailSettings.HasBackgroundImage
                                                    : m_oSettings.PrintDetailSettings.HasBackgroundImage;
            if (!bHasBackgroundImage)
            {
                this.brdLabel.Background = System.Windows.Media.Brushes.White;
            }
            else
            {
                // Path loads a picture from a file, Capture uses a bitmap kept in the settings,
                // and any other method falls back to a white background.
                EnumImageEntryMethod eEntryMethod = m_bIsBackSheet? m_oSettings.BackPrintDetailSettings.ImageEntryMethod
                                                                  : m_oSettings.PrintDetailSettings.ImageEntryMethod;
                if (eEntryMethod == EnumImageEntryMethod.Path)
                {
                    // ファイルパス
                    string sFileName = m_bIsBackSheet? m_oSettings.BackPrintDetailSettings.ImageFileName
                                                     : m_oSettings.PrintDetailSettings.ImageFileName;
                    BitmapSource oBitmapSource = null;
                    try
                    {
                        string sPath = string.Empty;
                        // A rooted file name, or a design that has no file path yet, is used as
                        // given; otherwise the name is resolved against the folder that holds the
                        // design file.
                        if (string.IsNullOrEmpty(m_sDesignFileFullPath)
                         || System.IO.Path.IsPathRooted(sFileName))
                        {
                            sPath = sFileName;
                        }
                        else
                        {
                            sPath = LibString.GetRootedPathFromBaseFolder(System.IO.Path.GetDirectoryName(m_sDesignFileFullPath), sFileName);
                        }
                        // A missing file leaves oBitmapSource null, and a load failure is caught
                        // and also yields null, so both cases fall back to white instead of
                        // breaking the refresh.
                        if (File.Exists(sPath))
                        {
                            oBitmapSource = LibImage.GetBitmapSource(sPath);
                        }
                    }
                    catch (Exception)
                    {
                        oBitmapSource = null;
                    }

                    if (oBitmapSource == null)
                    {
                        this.brdLabel.Background = System.Windows.Media.Brushes.White;
                    }
                    else
                    {
                        this.brdLabel.Background = new ImageBrush(oBitmapSource);
                    }
                }
                else if (eEntryMethod == EnumImageEntryMethod.Capture)
                {
                    // キャプチャ
                    BitmapSource oBitmapSource = m_bIsBackSheet? m_oSettings.BackPrintDetailSettings.ImageCaptureBitmap
                                                               : m_oSettings.PrintDetailSettings.ImageCaptureBitmap;
                    if (oBitmapSource == null)
                    {
                        this.brdLabel.Background = System.Windows.Media.Brushes.White;
                    }
                    else
                    {
                        this.brdLabel.Background = new ImageBrush(oBitmapSource);
                    }
                }
                else
                {
                    this.brdLabel.Background = System.Windows.Media.Brushes.White;
                }
            }

            //===========
            // 中心孔マーク
            //=========== 
            if (m_oSettings.SheetSettings.SensorType == TELRIVIA.MLV5.Common.Printer.EnumSensorTypes.CenterHoleTag
                && m_oSettings.PrintDetailSettings.CutPos > 0)
            {
                // The mark is placed at CutPos, which is a dot position, so it goes through the
                // same dot-to-pixel conversion as the other marks.
                int nPosDot = m_oSettings.PrintDetailSettings.CutPos;

                // ドット位置からピクセル位置に変換
                double nCircleHalfWPx = Library.MmToPixel(4 / 3.2, nDpiX);
                double nCircleHalfHPx = Library.MmToPixel(4 / 3.2, nDpiY);

                // 位置, サイズの再設定
                this.shpCenterHall.Width = 2 * nCircleHalfWPx;
                this.shpCenterHall.Height = 2 * nCircleHalfHPx;
                // The top margin is the cut position in pixels minus half the height, which puts
                // the circle's center on the cut position; at 100 px with a half height of 12 px,
                // the margin is 88.
                this.shpCenterHall.Margin = new Thickness(0, Library.DotToPixel(m_nDotDensity, nPosDot, nDpiY) - nCircleHalfHPx, 0, 0);
                this.shpCenterHall.Visibility = Visibility.Visible;
            }
            else
            {
                this.shpCenterHall.Visibility = Visibility.Hidden;
            }

            //===========
            // 領域塗り潰し
            //===========     
            if (!m_oSettings.PrintDetailSettings.HasAreaFillDisplay
             || m_oSettings.SheetSettings.IsVariableLabel) // 可変ラベル時非表示
            {
                // Hidden when area fill display is off or the sheet is a variable label.
                this.brdAreaFill.Visibility = Visibility.Hidden;
            }
            else
            {
                // The fill runs from the top of the label down to AreaFillTopRange, so its height
                // equals that position converted to pixels.
                int nPosDot = m_oSettings.PrintDetailSettings.AreaFillTopRange; // 上端

                // ドット位置からピクセル位置に変換
                double nTopPx = Library.DotToPixel(m_nDotDensity, nPosDot, nDpiY);

                // 位置, サイズの再設定
                this.brdAreaFill.Height = nTopPx;
                this.brdAreaFill.Visibility = Visibility.Visible;
            }

            //===========
            // 目打ち線表示
            //===========
            // 可変ラベル時非表示
            if (!m_oSettings.PrintDetailSettings.HasPerforatedLineDisplay || m_oSettings.SheetSettings.IsVariableLabel)
            {
                this.shpPerforatedLine.Visibility = Visibility.Hidden;
            }
            else
            {
                int nPosDot = m_oSettings.PrintDetailSettings.PerforatedLinePos;

                // ドット位置からピクセル位置に変換
                double nPosPx = Library.DotToPixel(m_nDotDensity, nPosDot, nDpiY);

                this.shpPerforatedLine.X1 = 0;
                // Uses the width at the time of this refresh; a later width change is picked up
                // when SizeChanged runs the refresh again.
                this.shpPerforatedLine.X2 = this.ActualWidth;
                this.shpPerforatedLine.Y1 = nPosPx;
                this.shpPerforatedLine.Y2 = nPosPx;
                this.shpPerforatedLine.Visibility = Visibility.Visible;
            }

            //===========
            // 角の丸め
            //===========
            if (brdLabel.CornerRadius.BottomLeft > 0)
            {
                // When the border is rounded, the whole control is clipped to a rectangle with
                // that radius, taken from the bottom-left corner, so the background and the child
                // marks are cut off at the rounded corners too.
                this.Clip = new RectangleGeometry(new Rect(0, 0, this.ActualWidth, this.ActualHeight), brdLabel.CornerRadius.BottomLeft, brdLabel.CornerRadius.BottomLeft);
            }
            else
            {
                this.Clip = null;
            }

            //===========
            // 可変無効幅有効の場合
            //==========
            bool bIsDisplayed = m_oSettings.SheetSettings.IsEnableVariableInvalidHeight && m_nVariableInvalidHeight > 0;
            // Bands appear only when the feature is enabled, the height is positive and the sheet
            // is not multiple; the sheet direction then picks the forward or the backward band,
            // and any other direction leaves both bands as they were.
            if (!bIsDisplayed || m_oSettings.MultipleSettings.IsMultiple)
            {
                brdVariableInvalidHeightForward.Visibility = Visibility.Hidden;
                brdVariableInvalidHeightBackward.Visibility = Visibility.Hidden;
            }
            else if (bIsDisplayed && m_oSettings.PrintDetailSettings.SheetDirection == EnumSheetDirection.Forward)
            {
                //向きが送り方向の場合
                brdVariableInvalidHeightForward.Height = Library.DotToPixel(m_nDotDensity, m_nVariableInvalidHeight, nDpiY);
                brdVariableInvalidHeightForward.Visibility = Visibility.Visible;
                brdVariableInvalidHeightBackward.Visibility = Visibility.Hidden;
            }
            else if (bIsDisplayed && m_oSettings.PrintDetailSettings.SheetDirection == EnumSheetDirection.Backward)
            {
                //向きが戻し方向の場合  

                brdVariableInvalidHeightBackward.Height = Library.DotToPixel(m_nDotDensity, m_nVariableInvalidHeight, nDpiY);
                brdVariableInvalidHeightBackward.Visibility = Visibility.Visible;
                brdVariableInvalidHeightForward.Visibility = Visibility.Hidden;
            }

            //===========
            // センター線
            //===========
            this.RefreshCenterLine();

            //==========
            // 紙送り線
            //==========
            this.RefreshPaperFeedVLine();
            // Forces a layout pass so the new sizes, margins and visibilities take effect at once.
            UpdateLayout();
        }

        /// <summary>
        /// センター線の表示を更新
        /// </summary>
        private void RefreshCenterLine()
        {
            // Center lines are shown only in edit mode, and only when the item settings of the
            // side shown ask for them.
            double nZoomRatio = m_oSettings.GetDisplaySettings(m_bIsBackSheet).ZoomScale;

            bool bVisibility = false;
            if (m_bIsEditMode)
            {
                bVisibility = m_bIsBackSheet? m_oSettings.BackDisplaySettings.ItemSettings.CenterPositionVisibility
                                           : m_oSettings.FrontDisplaySettings.ItemSettings.CenterPositionVisibility;
            }
            if (bVisibility)
            {
                // 太さ(px)
                double nLineWidth = BorderCenterLineThicknessPx;
                // The thickness is 2 px divided by a positive zoom, so it is 1 at ZoomScale 2, and
                // it stays 2 when the zoom is zero or less.
                if (nZoomRatio > 0)
                {
                    nLineWidth /= nZoomRatio;
                }

                // 横線
                if (this.ActualWidth > 0)
                {
                    // When the width (or, below, the height) is zero, the matching line is left
                    // untouched and keeps its previous visibility.
                    this.shpHorzCenterLine.StrokeThickness = nLineWidth;
                    this.shpHorzCenterLine.X2 = this.ActualWidth;
                    this.shpHorzCenterLine.Visibility = Visibility.Visible;
                }

                // 縦線
                if (this.ActualHeight > 0)
                {
                    this.shpVerzCenterLine.StrokeThickness = nLineWidth;
                    this.shpVerzCenterLine.Y2 = this.ActualHeight;
                    this.shpVerzCenterLine.Visibility = Visibility.Visible;
                }
            }
            else
            {
                this.shpHorzCenterLine.Visibility = Visibility.Hidden;
                this.shpVerzCenterLine.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// 紙送り位置線の表示を更新
        /// </summary>
        private void RefreshPaperFeedVLine()
        {
            // 編集中, 可変ラベルのみ表示
            if (m_bIsEditMode && m_oSettings.SheetSettings.IsVariableLabel)
            {
                // Shown only for a variable label in edit mode; the thickness is 1 px divided by a
                // positive zoom.
                double nZoomRatio = m_oSettings.GetDisplaySettings(m_bIsBackSheet).ZoomScale;

                // 太さ(px)
                double nLineWidth = BorderPaperFeedLineThicknessPx;
                if (nZoomRatio > 0)
                {
                    nLineWidth /= nZoomRatio;
                }

                // 用紙高さ(mm→px)
                double nSheetHeight = Library.MmToPixel(m_oSettings.SheetSettings.SheetHeight, LibImage.DpiY);

                // 横線
                if (ActualWidth > 0)
                {
                    // The line crosses the full width at the sheet height, which is SheetHeight
                    // converted from millimetres with LibImage.DpiY rather than through the dot
                    // density; at zero width the line is left untouched.
                    this.shpPaperFeedVLine.StrokeThickness = nLineWidth;
                    this.shpPaperFeedVLine.X2 = this.ActualWidth;

                    this.shpPaperFeedVLine.Y1 = nSheetHeight;
                    this.shpPaperFeedVLine.Y2 = nSheetHeight;

                    this.shpPaperFeedVLine.Visibility = Visibility.Visible;
                }
            }
            else
            {
                this.shpPaperFeedVLine.Visibility = Visibility.Hidden;
            }
        }

        #endregion

        #region イベント

        /// <summary>
        /// コントロールサイズ変化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            try
            {
                // BeginInit and EndInit bracket the refresh, and any exception is swallowed, so a
                // failed refresh can leave the display partly updated without stopping the size
                // change.
                BeginInit();
                RefreshDisplay();
                EndInit();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 設定プロパティ変更
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DisplaySettings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only ItemSettings changes are handled, and only the center lines are redrawn; every
            // other property name is ignored.
            if (e.PropertyName == "ItemSettings")
            {
                this.RefreshCenterLine();
            }
        }

        #endregion
    }
}
