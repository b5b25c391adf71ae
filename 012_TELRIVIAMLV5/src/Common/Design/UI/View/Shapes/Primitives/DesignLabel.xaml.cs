/*
 * Draws the background of one label sheet, front or back, in the design view, taking all values
 * from the design settings. It draws the border, rounded corners, background image, center hole,
 * area-fill and perforated-line markers, variable invalid-height bands, center lines and the
 * paper-feed line. The constructor stores its inputs and subscribes to the matching front or back
 * display settings. Every size change reruns RefreshDisplay inside BeginInit/EndInit, which also
 * refreshes the center and paper-feed lines; a change to ItemSettings refreshes only the center
 * lines. Dot positions from the settings are turned into pixels with the dot density and the
 * screen DPI.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.Printer;


namespace TELRIVIA.MLV5.Common.Design.UI.View.Shapes.Primitives
{
    public partial class DesignLabel : UserControl
    {
        #region member variable definition

        /// <summary>
        /// ラベルの線の太さ(Px) [カスタム印刷時に使用]
        /// </summary>
        private const double BorderThicknessPx = 1;

        /// <summary>
        /// ラベルの四隅の丸みの半径(Px) [カスタム印刷時に使用]
        /// </summary>
        private const double LabelCornerRadiusPx = 8;

        /// <summary>
        /// ラベルの中心線の太さ(Px) [カスタム印刷時に使用]
        /// </summary>
        private const double BorderCenterLineThicknessPx = 2;

        /// <summary>
        /// ラベルの送り方向の線の太さ(Px) [カスタム印刷時に使用]
        /// </summary>
        private const double BorderPaperFeedLineThicknessPx = 1;

        /// <summary>
        /// インスタンス取得用の排他オブジェクト
        /// </summary>
        private static object m_oLockObject;

        #endregion

        #region member variable definition(DesignLabel)

        /// <summary>
        /// 設計ファイルのフルパス
        /// </summary>
        private string m_sDesignFileFullPath = string.Empty;

        /// <summary>
        /// 裏印刷か否か
        /// </summary>
        private bool m_bIsBackSheet = false;

        /// <summary>
        /// SettingDataManager
        /// </summary>
        private DesignSettings m_oSettings = null;

        /// <summary>
        /// ドット密度
        /// </summary>
        private double m_nDotDensity;

        /// <summary>
        /// 編集モードかを取得または設定します。
        /// </summary>
        private bool m_bIsEditMode = false;

        /// <summary>
        /// 可変実印字領域の高さ(現像部表示エリアにも使用)
        /// </summary>
        private int m_nVariableInvalidHeight = 0;

        #endregion

        #region Constructor

        /// <summary>
        /// The lock object is created once for the type, so all instances share it.
        /// </summary>
        static DesignLabel()
        {
            // instance for exclusion object
            m_oLockObject = new object();
        }

        /// <summary>
        /// DesignLableのインスタンスを生成します。
        /// </summary>
        public DesignLabel(string sDesignFileFullPath, DesignSettings oSettings, bool bIsBackSheet, double nDotDensity, bool bIsEditMode, int nVariableInvalidHeight)
        {
            // Building the XAML content is serialized across all DesignLabel instances through the
            // shared lock.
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

            // 属性の変更、表示設定の設定更新を認識する
            if (bIsBackSheet)
            {
                // Removing before adding keeps this instance subscribed at most once. Only the
                // side that matches bIsBackSheet is watched, so changes to the other side's
                // display settings have no effect here.
                m_oSettings.BackDisplaySettings.PropertyChanged -= DisplaySettings_PropertyChanged;
                m_oSettings.BackDisplaySettings.PropertyChanged += DisplaySettings_PropertyChanged;
            }
            else
            {
                m_oSettings.FrontDisplaySettings.PropertyChanged -= DisplaySettings_PropertyChanged;
                m_oSettings.FrontDisplaySettings.PropertyChanged += DisplaySettings_PropertyChanged;
            }
        }

        #endregion

        #region method(DesignLabel)

        /// <summary>
        /// 表示を更新
        /// </summary>
        private void RefreshDisplay()
        {
            // With no settings there is nothing to draw, and the current appearance stays as it
            // is.
            if (m_oSettings == null) return;

            float nDpiX = LibImage.DpiX;
            float nDpiY = LibImage.DpiY;
            double nZoomScale = m_oSettings.GetDisplaySettings(m_bIsBackSheet).ZoomScale;

            // 線の太さ
            double nBorderThickness = 0;
            // The border is drawn only for the printer device type; for any other type the
            // thickness stays 0.
            if (m_oSettings.DeviceType == EnumDeviceType.TelriviaPrinter)
            {
                //Carib機でのみ、ラベルの線の太さを設定する
                nBorderThickness = BorderThicknessPx;
            }
            // The thickness is divided by the zoom scale, so 1 px at ZoomScale 2 becomes 0.5. A
            // zoom of zero or below leaves it undivided, which also avoids a division by zero.
            if (nZoomScale > 0)
            {
                nBorderThickness /= nZoomScale;
            }
            brdLabel.BorderThickness = new Thickness(nBorderThickness);

            // Corners are rounded only for label sheets on the printer device type. The label gets
            // all four, the area fill and the forward band get the top two, and the backward band
            // gets the bottom two. Every other case sets all radii to 0.
            if (m_oSettings.SheetSettings.SheetType == EnumSheetType.Label)
            {
                if (m_oSettings.DeviceType == EnumDeviceType.TelriviaPrinter)
                {
                    // ラベルの角を丸める
                    brdLabel.CornerRadius = new CornerRadius(LabelCornerRadiusPx);
                    brdAreaFill.CornerRadius = new CornerRadius(LabelCornerRadiusPx, LabelCornerRadiusPx, 0, 0);
                    brdVariableInvalidHeightForward.CornerRadius = new CornerRadius(LabelCornerRadiusPx, LabelCornerRadiusPx, 0, 0);
                    brdVariableInvalidHeightBackward.CornerRadius = new CornerRadius(0, 0, LabelCornerRadiusPx, LabelCornerRadiusPx);
                }
                else
                {
                    brdLabel.CornerRadius = new CornerRadius(0);
                    brdAreaFill.CornerRadius = new CornerRadius(0);
                    brdVariableInvalidHeightForward.CornerRadius = new CornerRadius(0);
                    brdVariableInvalidHeightBackward.CornerRadius = new CornerRadius(0);
                }
            }
            else
            {
                brdLabel.CornerRadius = new CornerRadius(0);
                brdAreaFill.CornerRadius = new CornerRadius(0);
                brdVariableInvalidHeightForward.CornerRadius = new CornerRadius(0);
                brdVariableInvalidHeightBackward.CornerRadius = new CornerRadius(0);
            }

            // 背景
            if (m_bIsBackSheet == false && m_oSettings.PrintDetailSettings.HasBackgroundImage ||
                m_bIsBackSheet == true && m_oSettings.BackPrintDetailSettings.HasBackgroundImage)
            {
                // The entry method, and below it the image path or captured bitmap, are read from
                // the back or front print details, depending on which sheet this label shows.
                EnumImageEntryMethod nImageEntryMethod = (m_bIsBackSheet == true ? m_oSettings.BackPrintDetailSettings.ImageEntryMethod : m_oSettings.PrintDetailSettings.ImageEntryMethod);

                switch (nImageEntryMethod)
                {
                    case EnumImageEntryMethod.Path:
                        {
                            string sImagePath = m_bIsBackSheet ? m_oSettings.BackPrintDetailSettings.ImageFileName : m_oSettings.PrintDetailSettings.ImageFileName;
                            BitmapSource oImageSource = null;

                            try
                            {
                                // A relative image path is resolved against the folder of the
                                // design file. When there is no design file path, or the path is
                                // already rooted, it is used as given.
                                string sRootedPath = string.Empty;

                                // 画像ファイルパスがルート化されていない場合、ルート化する。
                                if (string.IsNullOrEmpty(m_sDesignFileFullPath) == true || Path.IsPathRooted(sImagePath) == true)
                                {
                                    sRootedPath = sImagePath;
                                }
                                else
                                {
                                    sRootedPath = LibString.GetRootedPathFromBaseFolder(Path.GetDirectoryName(m_sDesignFileFullPath), sImagePath);
                                }

                                // ルート化されたパスにファイルが存在する場合のみ画像読み込み実施
                                if (System.IO.File.Exists(sRootedPath) == true)
                                {
                                    oImageSource = LibImage.GetBitmapSource(sRootedPath);
                                }
                            }
                            catch (Exception ex)
                            {
                                // 設計画面を開く際にエラーにしてしまうと、他の型式に設計データを変えることもできなくなるため、
                                // 画像読み込み時のエラーは表示エラーのみにとどめておく
                                Manager.App.OutputExceptionLog(ex);
                                oImageSource = null;
                            }

                            // A missing file or a failed load both leave the source null, which
                            // gives a plain white background.
                            if (oImageSource == null)
                            {
                                brdLabel.Background = Brushes.White;
                            }
                            else
                            {
                                brdLabel.Background = new ImageBrush(oImageSource);
                            }
                        }
                        break;
                    // A captured bitmap is used directly, with no file lookup; if none is stored,
                    // the background is white.
                    case EnumImageEntryMethod.Capture:
                        BitmapSource oImageCaptureBitmap = m_bIsBackSheet ? m_oSettings.BackPrintDetailSettings.ImageCaptureBitmap : m_oSettings.PrintDetailSettings.ImageCaptureBitmap;
                        if (oImageCaptureBitmap == null)
                        {
                            brdLabel.Background = Brushes.White;
                        }
                        else
                        {
                            brdLabel.Background = new ImageBrush(oImageCaptureBitmap);
                        }
                        break;
                    // Any other entry method gets a plain white background, the same as a sheet
                    // without a background image.
                    default:
                        brdLabel.Background = Brushes.White;
                        break;
                }
            }
            else
            {
                brdLabel.Background = Brushes.White;
            }

            // 中央穴表示
            if (m_oSettings.SheetSettings.SensorType == EnumSensorTypes.CenterHoleTag && m_oSettings.PrintDetailSettings.CutPos > 0)
            {
                // The hole is an ellipse 2.5 mm across (radius 1.25 mm per axis, converted with
                // that axis's DPI). Its top margin is CutPos in pixels minus the radius, so its
                // center lies on CutPos.
                int nCenterHallPos = m_oSettings.PrintDetailSettings.CutPos;
                double radiusWidthPx = Library.MmToPixel(1.25, nDpiX);
                double radiusHighPx = Library.MmToPixel(1.25, nDpiY);
                shpCenterHall.Width = 2.0 * radiusWidthPx;
                shpCenterHall.Height = 2.0 * radiusHighPx;
                shpCenterHall.Margin = new Thickness(0, Library.DotToPixel(m_nDotDensity, nCenterHallPos, nDpiY) - radiusHighPx, 0, 0);
                shpCenterHall.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                shpCenterHall.Visibility = System.Windows.Visibility.Collapsed;
            }

            // 現像部表示
            if (m_oSettings.PrintDetailSettings.HasAreaFillDisplay == false || m_oSettings.SheetSettings.IsVariableLabel == true)
            {
                // 現像部境界線を表示しない場合
                brdAreaFill.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                // 現像部境界線を表示する場合

                // 現像部の終了位置(現像部の表示は終了位置へ表示)
                int nAreaFillTopRange = m_oSettings.PrintDetailSettings.AreaFillTopRange;
                // The area-fill box starts at the top and is AreaFillTopRange dots tall, converted
                // to pixels. It is hidden when its display is off or the sheet is a variable
                // label.
                brdAreaFill.Height = Library.DotToPixel(m_nDotDensity, nAreaFillTopRange, nDpiY);
                brdAreaFill.Visibility = System.Windows.Visibility.Visible;
            }

            // ミシン目表示
            if (m_oSettings.PrintDetailSettings.HasPerforatedLineDisplay == false || m_oSettings.SheetSettings.IsVariableLabel == true)
            {
                // ミシン目を表示しない場合
                shpPerforatedLine.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                // ミシン目を表示する場合
                int nPerforatedLinePos = m_oSettings.PrintDetailSettings.PerforatedLinePos;
                // The perforated line runs horizontally across the whole current width at the
                // configured dot position, so its length depends on ActualWidth at the time of the
                // refresh.
                double nPixelY = Library.DotToPixel(m_nDotDensity, nPerforatedLinePos, nDpiY);

                shpPerforatedLine.X1 = 0;
                shpPerforatedLine.X2 = this.ActualWidth;

                shpPerforatedLine.Y1 = nPixelY;
                shpPerforatedLine.Y2 = nPixelY;
                shpPerforatedLine.Visibility = System.Windows.Visibility.Visible;
            }

            // ラベルの角を丸める（ミシン目の下で表示されてしまうので、Clipで対応）
            if (brdLabel.CornerRadius.BottomLeft > 0)
            {
                // The clip uses the current actual size and the bottom-left radius for both radii,
                // so it is rebuilt on each size change; square corners remove the clip.
                this.Clip = new RectangleGeometry(new Rect(0, 0, this.ActualWidth, this.ActualHeight), brdLabel.CornerRadius.BottomLeft, brdLabel.CornerRadius.BottomLeft);
            }
            else
            {
                this.Clip = null;
            }

            // 指定された場合、可変実印字領域を表示する
            bool bIsInvalidHeight = (m_oSettings.SheetSettings.IsEnableVariableInvalidHeight == true && m_nVariableInvalidHeight > 0);
            // The bands are hidden when the feature is off, the height is 0 or less, or multiple
            // printing is on. Otherwise only the band for the sheet direction is shown, at the
            // height converted from dots. For a direction other than Forward or Backward, no
            // branch runs and both bands keep their earlier state.
            if (bIsInvalidHeight == false || m_oSettings.MultipleSettings.IsMultiple == true)
            {
                brdVariableInvalidHeightForward.Visibility = System.Windows.Visibility.Collapsed;
                brdVariableInvalidHeightBackward.Visibility = System.Windows.Visibility.Collapsed;
            }
            else if (bIsInvalidHeight == true && m_oSettings.PrintDetailSettings.SheetDirection == EnumSheetDirection.Forward)
            {
                brdVariableInvalidHeightForward.Height = Library.DotToPixel(m_nDotDensity, m_nVariableInvalidHeight, nDpiY);
                brdVariableInvalidHeightForward.Visibility = System.Windows.Visibility.Visible;
                brdVariableInvalidHeightBackward.Visibility = System.Windows.Visibility.Collapsed;
            }
            else if (bIsInvalidHeight == true && m_oSettings.PrintDetailSettings.SheetDirection == EnumSheetDirection.Backward)
            {
                brdVariableInvalidHeightBackward.Height = Library.DotToPixel(m_nDotDensity, m_nVariableInvalidHeight, nDpiY);
                brdVariableInvalidHeightBackward.Visibility = System.Windows.Visibility.Visible;
                brdVariableInvalidHeightForward.Visibility = System.Windows.Visibility.Collapsed;
            }

            // 中心線の表示を更新
            RefreshCenterLine();

            // 送り方向の線の表示を更新
            RefreshPaperFeedVLine();

            // Forces a layout pass, so the changed sizes and visibilities take effect before the
            // method returns.
            this.UpdateLayout();
        }

        /// <summary>
        /// 中心線の表示を更新
        /// </summary>
        private void RefreshCenterLine()
        {
            // Like the border, the line thickness is divided by the zoom scale when it is above 0,
            // so 2 px at ZoomScale 4 gives 0.5.
            double nZoomScale = m_oSettings.GetDisplaySettings(m_bIsBackSheet).ZoomScale;
            bool bVisible = false;

            // Outside edit mode bVisible stays false; in edit mode it follows
            // CenterPositionVisibility in the front or back item settings.
            if (m_bIsEditMode)
            {
                // 印刷プレビュー側の場合は常に非表示
                bVisible = m_bIsBackSheet ? m_oSettings.BackDisplaySettings.ItemSettings.CenterPositionVisibility : m_oSettings.FrontDisplaySettings.ItemSettings.CenterPositionVisibility;
            }
            // When the lines are visible, each one is updated only if the matching actual size is
            // above 0, so at zero size a line keeps its earlier visibility.
            if (bVisible)
            {
                // 中心線の太さ
                double nBorderThickness = BorderCenterLineThicknessPx;
                if (nZoomScale > 0)
                {
                    nBorderThickness /= nZoomScale;
                }

                // 横方向
                if (this.ActualWidth > 0)
                {
                    shpHorzCenterLine.StrokeThickness = nBorderThickness;
                    shpHorzCenterLine.X2 = this.ActualWidth;
                    shpHorzCenterLine.Visibility = Visibility.Visible;
                }

                // 縦方向
                if (this.ActualHeight > 0)
                {
                    shpVerzCenterLine.StrokeThickness = nBorderThickness;
                    shpVerzCenterLine.Y2 = this.ActualHeight;
                    shpVerzCenterLine.Visibility = Visibility.Visible;
                }
            }
            else
            {
                // 非表示
                shpHorzCenterLine.Visibility = Visibility.Collapsed;
                shpVerzCenterLine.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 送り方向の線の表示を更新
        /// </summary>
        private void RefreshPaperFeedVLine()
        {
            // The paper-feed line is shown only in edit mode for variable labels. It runs
            // horizontally across the full width at the sheet height.
            if (m_bIsEditMode && m_oSettings.SheetSettings.IsVariableLabel)
            {
                // 印刷プレビュー側の場合は常に非表示、可変印刷でない場合も非表示

                double nZoomScale = m_oSettings.GetDisplaySettings(m_bIsBackSheet).ZoomScale;
                double nBorderThickness = BorderPaperFeedLineThicknessPx;
                if (nZoomScale > 0)
                {
                    nBorderThickness /= nZoomScale;
                }
                // ラベルの高さに送り方向の線を書いても用途がないので、横方向のみ
                if (this.ActualWidth > 0)
                {
                    // The Y position comes from SheetHeight in millimetres converted with
                    // LibImage.DpiY, independent of the control's ActualHeight.
                    double nSheetHeightPx = Library.MmToPixel(m_oSettings.SheetSettings.SheetHeight, LibImage.DpiY);
                    shpPaperFeedVLine.StrokeThickness = nBorderThickness;
                    shpPaperFeedVLine.X2 = this.ActualWidth;
                    shpPaperFeedVLine.Y1 = nSheetHeightPx;
                    shpPaperFeedVLine.Y2 = nSheetHeightPx;
                    shpPaperFeedVLine.Visibility = Visibility.Visible;
                }
            }
            else
            {
                // 非表示
                shpPaperFeedVLine.Visibility = Visibility.Collapsed;
            }
        }

        #endregion

        #region Event Handler(UserControl)

        /// <summary>
        /// UserControlのサイズが変更された際に発生するイベント
        /// </summary>
        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            try
            {
                // BeginInit and EndInit wrap the refresh so the changes apply as one batch. EndInit
                // always runs, and an exception from the refresh is only logged.
                this.BeginInit();

                try
                {
                    this.RefreshDisplay();
                }
                finally
                {
                    this.EndInit();
                }
            }
            catch (Exception ex)
            {
                Manager.App.OutputExceptionLog(ex);
            }
        }

        #endregion

        #region Event Handler(DisplaySettings)

        /// <summary>
        /// DisplaySettingsのプロパティが変更された際に発生するイベント
        /// </summary>
        /// <param name="sender">Object</param>
        /// <param name="e">PropertyChangedEventArgs</param>
        private void DisplaySettings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only ItemSettings changes are handled here, and only the center lines are redrawn;
            // other display property changes do not trigger a redraw from this handler.
            if (e.PropertyName == "ItemSettings")
            {
                this.RefreshCenterLine();
            }
        }

        #endregion

    }
}
