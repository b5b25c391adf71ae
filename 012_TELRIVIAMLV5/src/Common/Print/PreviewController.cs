using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.Design.UI.View;
using TELRIVIA.MLV5.Common.Design.UI.View.Controls;
using TELRIVIA.MLV5.Common.File.Data;

namespace TELRIVIA.MLV5.Common.Print
{
    using Graphic = TELRIVIA.MLV5.Common.Design.Data.Graphic;
    using Text = TELRIVIA.MLV5.Common.Design.Data.Text;

    /// <summary>
    /// 印刷プレビューの表示制御の基底クラス。
    /// 印刷データのレコード（PreviewWorkInfo）をレイアウトのデザインオブジェクトに割り当てて、表面・裏面のキャンバスに表示し、
    /// ズーム（自動ズーム）と用紙の回転を制御する。表示先のコントロールとズーム値は派生クラスが渡す。
    /// </summary>
    public abstract class PreviewController
    {
        #region 定数
        /// <summary>
        /// 図形の周りに取る余白（ピクセル）
        /// </summary>
        private const double Margin = 60;
        /// <summary>
        /// レコードヘッダの項目数（デザインオブジェクトの印字データはこの位置から並ぶ）
        /// </summary>
        private const int RecordHeadFieldCount = 14;
        /// <summary>
        /// ズーム率の範囲(%)
        /// </summary>
        private const int ZoomMin = 10, ZoomMax = 500;
        #endregion

        #region 変数
        /// <summary>
        /// Holds the rotation while no settings are shown, and GetSheetRotation falls back to it
        /// then.
        /// </summary>
        private EnumRotation m_eRotation = EnumRotation.Rotation0;
        private List<PreviewWorkInfo> m_oPreviewWorkInfos;
        /// <summary>
        /// While UpdateArea sets ZoomRatio itself, UpdateZoomRatio does nothing. The new ratio is
        /// then applied once, by the ApplyArea at the end of UpdateArea.
        /// </summary>
        private bool m_bIsUpdatingZoom;
        #endregion

        #region 派生クラスが渡す表示先
        /// <summary>プレビューを表示する親要素</summary>
        protected abstract UIElement Parent { get; }
        /// <summary>キャンバスを載せたスクロールビューア</summary>
        protected abstract ScrollViewer ScrollViewerCanvas { get; }
        /// <summary>表面のキャンバス</summary>
        protected abstract CanvasArea CanvasAreaF { get; }
        /// <summary>裏面のキャンバス</summary>
        protected abstract CanvasArea CanvasAreaB { get; }
        /// <summary>表示倍率（1.0 = 100%）</summary>
        protected abstract double Scale { get; }
        /// <summary>自動ズームか</summary>
        protected abstract bool IsAutoZoom { get; }
        /// <summary>ズーム率(%)</summary>
        protected abstract double ZoomRatio { get; set; }
        #endregion

        #region プロパティ
        /// <summary>
        /// プリンタマネージャ（レイアウトのプリンタの解像度・文字コードを引く）。
        /// </summary>
        public Printer.ManagerBase PrinterManager { get; set; }

        /// <summary>
        /// 用紙の表示回転。設定するとキャンバスに反映する。
        /// </summary>
        public EnumRotation Rotation
        {
            get { return m_eRotation; }
            set { SetSheetRotation(value); }
        }

        /// <summary>
        /// 表示中のレコードにカット指定があるか。
        /// </summary>
        public bool IsCut { get; private set; }

        private DesignViewModelBase FrontViewModel
        {
            get { return this.CanvasAreaF == null ? null : this.CanvasAreaF.ViewModel; }
        }

        private DesignViewModelBase BackViewModel
        {
            get { return this.CanvasAreaB == null ? null : this.CanvasAreaB.ViewModel; }
        }
        #endregion

        #region 初期化・終了
        /// <summary>
        /// 表示先のキャンバスを準備する。派生クラスが表示先を用意した後に呼ぶ。
        /// </summary>
        protected void Initialize()
        {
            // An existing view model is kept. PrinterManager must be set before this runs, because
            // it is passed to the new view models.
            if (this.CanvasAreaF != null && this.CanvasAreaF.ViewModel == null)
            {
                this.CanvasAreaF.ViewModel = new DesignViewModelBase(this.PrinterManager, false, false, true);
            }
            if (this.CanvasAreaB != null && this.CanvasAreaB.ViewModel == null)
            {
                this.CanvasAreaB.ViewModel = new DesignViewModelBase(this.PrinterManager, false, true, true);
            }
            this.UpdateArea();
        }

        /// <summary>
        /// プレビューを閉じ、表示中の図形を消す。
        /// </summary>
        public void Close()
        {
            // Cleared so that the next UpdateRealTimePreview rebuilds instead of updating.
            m_oPreviewWorkInfos = null;
            this.IsCut = false;
            foreach (DesignViewModelBase oViewModel in new[] { this.FrontViewModel, this.BackViewModel })
            {
                if (oViewModel != null)
                {
                    // With Settings null, CreateShapes leaves both canvases empty.
                    oViewModel.Settings = null;
                    oViewModel.CreateShapes();
                }
            }
        }
        #endregion

        #region プレビュー表示
        /// <summary>
        /// レコードを割り当てたレイアウトを表示する（図形を作り直す）。
        /// 複数面のレイアウトは、レコード毎にラベルの位置へずらして並べる。
        /// </summary>
        /// <param name="oPreviewWorkInfos">表示するレコード</param>
        public void ShowPreview(List<PreviewWorkInfo> oPreviewWorkInfos)
        {
            // On empty input, Close runs and resets this back to null.
            m_oPreviewWorkInfos = oPreviewWorkInfos;
            if (oPreviewWorkInfos == null || oPreviewWorkInfos.Count == 0 || oPreviewWorkInfos[0].Layout == null)
            {
                this.Close();
                return;
            }

            PreviewWorkInfo oFirst = oPreviewWorkInfos[0];
            // Works on a clone so that replacing DesignObjects below leaves the layout's own
            // object lists untouched; every record and later real-time updates read those lists
            // again.
            DesignSettings oSettings = oFirst.Layout.DesignSettings.Clone() as DesignSettings;
            Encoding oEncoding = GetPrinterEncoding(oFirst.Layout);
            // Only the first record's layout decides the back side and the objects; all records
            // are laid out with it.
            bool bHasBack = oFirst.Layout.DesignSettings.BackSettings != null;

            ArrayOfDesignObject oFrontObjects = new ArrayOfDesignObject();
            ArrayOfDesignObject oBackObjects = new ArrayOfDesignObject();
            for (int nLabel = 0; nLabel < oPreviewWorkInfos.Count; nLabel++)
            {
                PreviewWorkInfo oInfo = oPreviewWorkInfos[nLabel];
                IntPoint oOffset = GetLabelOffset(oFirst.Layout.DesignSettings, nLabel);
                // Field numbering restarts after the 14 header fields for each record. Front
                // objects take their fields first and back objects continue from there. For
                // example, with 3 front and 2 back objects, the front uses fields 14 to 16 and the
                // back uses 17 and 18.
                int nIndex = RecordHeadFieldCount;
                AddPreviewObjects(oInfo, oFirst.Layout.DesignSettings.FrontSettings.DesignObjects, oOffset, oEncoding, ref nIndex, oFrontObjects);
                if (bHasBack)
                {
                    AddPreviewObjects(oInfo, oFirst.Layout.DesignSettings.BackSettings.DesignObjects, oOffset, oEncoding, ref nIndex, oBackObjects);
                }
            }
            oSettings.FrontSettings.DesignObjects = oFrontObjects;
            if (bHasBack)
            {
                oSettings.BackSettings.DesignObjects = oBackObjects;
            }
            // The current rotation is carried into the new settings, so a rebuild keeps the sheet
            // turned.
            oSettings.FrontDisplaySettings.SheetRotation = m_eRotation;

            foreach (DesignViewModelBase oViewModel in new[] { this.FrontViewModel, this.BackViewModel })
            {
                if (oViewModel == null)
                {
                    continue;
                }
                oViewModel.BodyLayoutFullPath = oFirst.BodyLayoutFilePath;
                oViewModel.BodyLayoutCodePage = oFirst.BodyLayoutCodePage;
                // Front and back view models share the same settings object.
                oViewModel.Settings = oSettings;
                oViewModel.CreateShapes(true);
            }

            // IsCut is true if any record's cut type is Sorting. Records with fewer fields than
            // the header are not read.
            this.IsCut = oPreviewWorkInfos.Any(oInfo => oInfo.Fields != null && oInfo.Fields.Length >= RecordHeadFieldCount
                                                        && new RecordHead(oInfo.Fields).CutType == (int)EnumAdditionalPage.Sorting);
            this.UpdateArea();
        }

        /// <summary>
        /// リアルタイムプレビューの更新。表示中の図形はそのままに、印字データが変わったオブジェクトだけ描き直す。
        /// レイアウトやレコード数が変わった場合は作り直す。
        /// </summary>
        /// <param name="oPreviewWorkInfos">表示するレコード</param>
        public void UpdateRealTimePreview(List<PreviewWorkInfo> oPreviewWorkInfos)
        {
            DesignViewModelBase oFront = this.FrontViewModel;
            // Any change the in-place update cannot follow falls back to a full rebuild. The
            // layout is compared by reference, and a change in record count also counts as such a
            // change.
            if (oFront == null || oFront.Settings == null || m_oPreviewWorkInfos == null
                || oPreviewWorkInfos == null || oPreviewWorkInfos.Count != m_oPreviewWorkInfos.Count
                || oPreviewWorkInfos.Count == 0 || oPreviewWorkInfos[0].Layout != m_oPreviewWorkInfos[0].Layout)
            {
                this.ShowPreview(oPreviewWorkInfos);
                return;
            }
            m_oPreviewWorkInfos = oPreviewWorkInfos;

            Encoding oEncoding = GetPrinterEncoding(oPreviewWorkInfos[0].Layout);
            List<DesignObject> oShown = new List<DesignObject>(oFront.Settings.GetDesignObjects(false));
            ArrayOfDesignObject oBack = oFront.Settings.GetDesignObjects(true);
            if (oBack != null)
            {
                oShown.AddRange(oBack);
            }

            int nShown = 0;
            foreach (PreviewWorkInfo oInfo in oPreviewWorkInfos)
            {
                int nIndex = RecordHeadFieldCount;
                foreach (DesignObjectSettings oSide in new[] { oInfo.Layout.DesignSettings.FrontSettings, oInfo.Layout.DesignSettings.BackSettings })
                {
                    if (oSide == null)
                    {
                        continue;
                    }
                    // Shown objects are consumed in list order, one per design object. The loop
                    // stops when the shown list runs out.
                    for (int i = 0; i < oSide.DesignObjects.Count && nShown < oShown.Count; i++, nIndex++, nShown++)
                    {
                        SetPreviewData(oShown[nShown], oInfo, GetField(oInfo.Fields, nIndex), oEncoding);
                    }
                }
            }
            foreach (DesignViewModelBase oViewModel in new[] { this.FrontViewModel, this.BackViewModel })
            {
                if (oViewModel != null)
                {
                    // Refreshes the existing shapes rather than creating new ones.
                    oViewModel.RefreshShapes();
                }
            }
            this.UpdateArea();
        }

        /// <summary>
        /// デザインオブジェクトを複製し、レコードの印字データを割り当てて追加する。
        /// </summary>
        private void AddPreviewObjects(PreviewWorkInfo oInfo, ArrayOfDesignObject oSource, IntPoint oOffset, Encoding oEncoding, ref int nIndex, ArrayOfDesignObject oTarget)
        {
            foreach (DesignObject oItem in oSource)
            {
                // The index advances for every design object, even when its field is empty, and
                // the caller continues from it through ref.
                string[] asField = GetField(oInfo.Fields, nIndex++);
                DesignObject oObject = oItem.Clone() as DesignObject;
                // The offset is in dots and is added to the clone, so the layout's object keeps
                // its position.
                oObject.X += oOffset.X;
                oObject.Y += oOffset.Y;
                SetPreviewData(oObject, oInfo, asField, oEncoding);
                oTarget.Add(oObject);
            }
        }

        /// <summary>
        /// 印字データ（と可変色）をオブジェクトに割り当てる。
        /// </summary>
        private static void SetPreviewData(DesignObject oObject, PreviewWorkInfo oInfo, string[] asField, Encoding oEncoding)
        {
            string sPrintData = asField[0];
            // Unchanged print data returns here, before colours or the input graphic are touched.
            if (oObject.IsEqualPreviewData(sPrintData))
            {
                return;
            }
            oObject.SetPreviewData(sPrintData, oEncoding);

            Text oText = oObject as Text;
            // Colours are applied only when the field has at least 4 columns: column 1 is the
            // foreground, 2 the background and 3 the line colour.
            if (oText != null && asField.Length >= 4)
            {
                if (oText.ForeGroundColor != null) oText.ForeGroundColor.VariableValue = asField[1];
                if (oText.BackGroundColor != null) oText.BackGroundColor.VariableValue = asField[2];
                if (oText.LineColor != null) oText.LineColor.VariableValue = asField[3];
            }

            Graphic oGraphic = oObject as Graphic;
            // The input graphic is not built for the "@NOT_PRINT_ITEM@" marker.
            if (oGraphic != null && oGraphic.GraphicType == EnumGraphicType.Input && sPrintData != "@NOT_PRINT_ITEM@")
            {
                try
                {
                    CommandBuilder.SetPrintInputGraphicData(oGraphic, sPrintData, oInfo.Layout, oInfo.Global);
                }
                catch
                {
                    // 画像にできないデータは画像なしで表示する（印刷時と同じ）
                    oGraphic.InitPrintGraphicData();
                }
            }
        }

        /// <summary>
        /// レコードの指定位置の項目を分解する（先頭が印字データ、続いて可変色）。項目がなければ空の印字データ。
        /// </summary>
        private static string[] GetField(string[] asFields, int nIndex)
        {
            // A missing record or an index past its end yields one empty column, so asField[0] can
            // always be read.
            if (asFields == null || nIndex >= asFields.Length)
            {
                return new[] { string.Empty };
            }
            string[] asColumns;
            // Splits on commas, with double quotes enclosing values.
            LibString.AnalyzeDelimitedText(asFields[nIndex], ',', '"', true, false, out asColumns);
            return (asColumns == null || asColumns.Length == 0) ? new[] { string.Empty } : asColumns;
        }

        /// <summary>
        /// 複数面レイアウトの n 枚目のラベルの位置（ドット）。印刷時と同じ並び順。
        /// </summary>
        private static IntPoint GetLabelOffset(DesignSettings oSettings, int nLabel)
        {
            MultipleSettings oMultiple = oSettings.MultipleSettings;
            // The first label, and every label of a single-label layout, sits at the origin.
            if (oMultiple == null || !oMultiple.IsMultiple || nLabel == 0)
            {
                return new IntPoint(0, 0);
            }
            bool bVertical = oMultiple.Orientation == EnumOrientation.Vertical;
            // Kept at least 1 so the division and modulo below never divide by zero. For example,
            // with vertical order, VerticalNumber 3 and label 5: i=1 and j=2, giving column 1, row
            // 2. With horizontal order and HorizontalNumber 3, the same label goes to column 2,
            // row 1.
            int nInner = Math.Max(1, bVertical ? oMultiple.VerticalNumber : oMultiple.HorizontalNumber);
            int i = nLabel / nInner;
            int j = nLabel % nInner;
            int nColumn = bVertical ? i : j;
            int nRow = bVertical ? j : i;
            return new IntPoint(nColumn * (oMultiple.SheetWidth + oMultiple.GapWidth), nRow * (oMultiple.SheetHeight + oMultiple.GapHeight));
        }

        /// <summary>
        /// レイアウトのプリンタの文字コード（プリンタが引けなければレイアウトの文字コード）。
        /// </summary>
        private Encoding GetPrinterEncoding(MLFile oLayout)
        {
            // Without a printer manager, or when no printer is found for the model, the layout's
            // own code page is used.
            Printer.Printer oPrinter = this.PrinterManager == null ? null : this.PrinterManager.Printers[oLayout.DesignSettings.PrinterModel];
            return new MLEncoding(oPrinter != null ? oPrinter.BasicInfo.Codepage : oLayout.CodePageName).Encoding;
        }
        #endregion

        #region ズーム・回転
        /// <summary>
        /// 表示領域を更新する。自動ズームのときは全体が入るズーム率を求めてから、回転とズームをキャンバスに反映する。
        /// </summary>
        public void UpdateArea()
        {
            if (this.IsAutoZoom && this.ScrollViewerCanvas != null)
            {
                Size oContent = GetContentSize(1.0);
                // The viewport size is 0 before the first layout pass, so the actual size is used
                // until then.
                double dWidth = this.ScrollViewerCanvas.ViewportWidth > 0 ? this.ScrollViewerCanvas.ViewportWidth : this.ScrollViewerCanvas.ActualWidth;
                double dHeight = this.ScrollViewerCanvas.ViewportHeight > 0 ? this.ScrollViewerCanvas.ViewportHeight : this.ScrollViewerCanvas.ActualHeight;
                if (oContent.Width > 0 && oContent.Height > 0 && dWidth > 0 && dHeight > 0)
                {
                    // Content is measured at scale 1.0, so the smaller ratio fits both sides. For
                    // example, a viewport of 800x600 and content of 1600x900 give min(0.5, 0.67),
                    // which is 50%. The result is then clamped to 10 to 500.
                    int nRatio = (int)Math.Floor(Math.Min(dWidth / oContent.Width, dHeight / oContent.Height) * 100);
                    nRatio = Math.Max(ZoomMin, Math.Min(ZoomMax, nRatio));
                    // Only the integer part is compared, so the ratio is not set again when it
                    // already matches.
                    if ((int)this.ZoomRatio != nRatio)
                    {
                        m_bIsUpdatingZoom = true;
                        try
                        {
                            this.ZoomRatio = nRatio;
                        }
                        finally
                        {
                            m_bIsUpdatingZoom = false;
                        }
                    }
                }
            }
            // Runs even when the ratio is unchanged or auto zoom is off, so rotation changes still
            // reach the canvas.
            ApplyArea();
        }

        /// <summary>
        /// ズーム率の変更をキャンバスに反映する。
        /// </summary>
        public void UpdateZoomRatio()
        {
            if (!m_bIsUpdatingZoom)
            {
                ApplyArea();
            }
        }

        /// <summary>
        /// 自動ズームの切替を反映する。
        /// </summary>
        public void CheckAutoZoom()
        {
            this.UpdateArea();
        }

        /// <summary>
        /// 表示中の用紙の回転を取得する。
        /// </summary>
        public EnumRotation GetSheetRotation()
        {
            DesignViewModelBase oFront = this.FrontViewModel;
            if (oFront != null && oFront.Settings != null && oFront.Settings.FrontDisplaySettings != null)
            {
                return oFront.Settings.FrontDisplaySettings.SheetRotation;
            }
            return m_eRotation;
        }

        /// <summary>
        /// 用紙の回転を設定し、表示に反映する。
        /// </summary>
        public void SetSheetRotation(EnumRotation eRotation)
        {
            m_eRotation = eRotation;
            DesignViewModelBase oFront = this.FrontViewModel;
            if (oFront != null && oFront.Settings != null && oFront.Settings.FrontDisplaySettings != null)
            {
                oFront.Settings.FrontDisplaySettings.SheetRotation = eRotation;
            }
            this.UpdateArea();
        }

        /// <summary>
        /// 用紙を90度回転する。
        /// </summary>
        public void PreviewRotate()
        {
            // Adds one to the enum value and wraps modulo 4, which relies on the four rotations
            // having the values 0 to 3 in order.
            this.SetSheetRotation((EnumRotation)(((int)GetSheetRotation() + 1) % 4));
        }

        /// <summary>
        /// 回転ボタンの画像（現在の回転に合わせて回した画像）。
        /// </summary>
        public ImageSource GetSheetRotationImage()
        {
            BitmapImage oImage = new BitmapImage(new Uri("pack://application:,,,/MLCommon;component/Images/Preview/SheetRotation.png"));
            int nAngle = GetAngle(GetSheetRotation());
            return nAngle == 0 ? oImage : new TransformedBitmap(oImage, new RotateTransform(nAngle));
        }

        /// <summary>
        /// 回転とズームをキャンバスに反映する。表面の右に裏面を並べる。
        /// </summary>
        private void ApplyArea()
        {
            double dScale = this.Scale;
            // With no positive scale nothing is applied, including the back-sheet visibility.
            if (dScale <= 0)
            {
                return;
            }
            EnumRotation eRotation = GetSheetRotation();
            foreach (CanvasArea oCanvas in new[] { this.CanvasAreaF, this.CanvasAreaB })
            {
                if (oCanvas == null || oCanvas.ViewModel == null)
                {
                    continue;
                }
                oCanvas.UpdateCanvas();
                oCanvas.ZoomRatio = this.ZoomRatio;

                Rect oRect = oCanvas.ViewModel.ShapesPixelRect;
                // Margin is added to each dimension and half of it leads on each side. For
                // example, a 400x200 rect at scale 0.5 gives a width of 230, a height of 130 and
                // dMargin of 15.
                double dWidth = (oRect.Width + Margin) * dScale;
                double dHeight = (oRect.Height + Margin) * dScale;
                double dMargin = Margin / 2 * dScale;
                // The rotation puts the content at negative coordinates. Each translate moves it
                // back into the box, keeping the half margin on the leading side.
                oCanvas.Rotate.Angle = GetAngle(eRotation);
                switch (eRotation)
                {
                    case EnumRotation.Rotation90:
                        oCanvas.Translate.X = dMargin;
                        oCanvas.Translate.Y = dWidth - dMargin;
                        break;
                    case EnumRotation.Rotation180:
                        oCanvas.Translate.X = dWidth - dMargin;
                        oCanvas.Translate.Y = dHeight - dMargin;
                        break;
                    case EnumRotation.Rotation270:
                        oCanvas.Translate.X = dHeight - dMargin;
                        oCanvas.Translate.Y = dMargin;
                        break;
                    default:
                        oCanvas.Translate.X = dMargin;
                        oCanvas.Translate.Y = dMargin;
                        break;
                }
                bool bQuarter = eRotation == EnumRotation.Rotation90 || eRotation == EnumRotation.Rotation270;
                // Width and height swap for quarter turns.
                oCanvas.Width = bQuarter ? dHeight : dWidth;
                oCanvas.Height = bQuarter ? dWidth : dHeight;
            }
            if (this.CanvasAreaB != null && this.BackViewModel != null)
            {
                // The back canvas is shown only when it has settings and print preview is enabled.
                // This matches the sides GetContentSize counts.
                this.CanvasAreaB.Visibility = this.BackViewModel.Settings != null && this.BackViewModel.EnablePrintPreview ? Visibility.Visible : Visibility.Collapsed;
            }
            if (this.ScrollViewerCanvas != null)
            {
                this.ScrollViewerCanvas.UpdateLayout();
            }
        }

        /// <summary>
        /// 表面と裏面を並べた表示サイズ（回転後）。
        /// </summary>
        private Size GetContentSize(double dScale)
        {
            // The back sheet sits to the right of the front, so widths add up and the height is
            // the larger of the two.
            bool bQuarter = GetSheetRotation() == EnumRotation.Rotation90 || GetSheetRotation() == EnumRotation.Rotation270;
            Size oSize = new Size();
            foreach (DesignViewModelBase oViewModel in new[] { this.FrontViewModel, this.BackViewModel })
            {
                if (oViewModel == null || oViewModel.Settings == null || (oViewModel.IsBackSheet && !oViewModel.EnablePrintPreview))
                {
                    continue;
                }
                Rect oRect = oViewModel.ShapesPixelRect;
                double dWidth = (oRect.Width + Margin) * dScale;
                double dHeight = (oRect.Height + Margin) * dScale;
                oSize.Width += bQuarter ? dHeight : dWidth;
                oSize.Height = Math.Max(oSize.Height, bQuarter ? dWidth : dHeight);
            }
            return oSize;
        }

        /// <summary>
        /// 用紙の回転をキャンバスの回転角にする（デザイン画面と同じく、逆向きに回す）。
        /// </summary>
        private static int GetAngle(EnumRotation eRotation)
        {
            // The canvas turns the opposite way to the sheet rotation, so 90 and 270 swap.
            switch (eRotation)
            {
                case EnumRotation.Rotation90: return 270;
                case EnumRotation.Rotation180: return 180;
                case EnumRotation.Rotation270: return 90;
                default: return 0;
            }
        }
        #endregion

        #region Excel仕様書
        /// <summary>
        /// 表示中のレイアウトのExcel仕様書（フォーマット・ロケート）用の情報を取得する。
        /// 画像のパスと位置は呼び出し側が設定する。
        /// </summary>
        public FormatLocateInfo GetExcelFormatLocateInfo()
        {
            if (m_oPreviewWorkInfos == null || m_oPreviewWorkInfos.Count == 0 || m_oPreviewWorkInfos[0].Layout == null)
            {
                // Needs a preview with a layout to be shown.
                throw new InvalidOperationException();
            }
            PreviewWorkInfo oInfo = m_oPreviewWorkInfos[0];
            DesignSettings oSettings = oInfo.Layout.DesignSettings;
            // Requires PrinterManager to be set and a printer for the layout's model.
            Printer.Printer oPrinter = this.PrinterManager.Printers[oSettings.PrinterModel];
            return new FormatLocateInfo()
            {
                LayoutFilePath = oInfo.LayoutFilePath,
                IsPirntBothSide = oSettings.PrinterBothSide,
                FrontDesignObjects = oSettings.GetDesignObjects(false),
                BackDesignObjects = oSettings.GetDesignObjects(true),
                LocalVariables = oInfo.Layout.Variables,
                GlobalVariables = oInfo.Global == null ? null : oInfo.Global.Variables,
                SheetSettings = oSettings.SheetSettings,
                CoordinateUnit = oSettings.CoordinateUnit,
                CutPosition = oSettings.PrintDetailSettings.CutPos,
                PrinterInfo = oPrinter.PrinterInfo,
                PrinterDpm = oSettings.PrinterDpm,
                PrinterEncoding = GetPrinterEncoding(oInfo.Layout),
                IsMirrorRotation = oSettings.PrintDetailSettings.IsMillarRotation,
            };
        }
        #endregion
    }
}
