/*
 * Turns layout-file graphics and drawn figures into design Graphic objects.
 * ConvertDesignObjectGraphic copies the common settings, then uses small static enum mappers for
 * graphic source, entry method, call location and print method. Those mappers throw
 * MLConverterErrorException on unknown values. Embedded bitmaps are packed into bytes by
 * ConvertBimap, and a failure there only logs a warning. ConvertDesignObjectGraphicFromFigure
 * instead draws a line, circle, triangle or oval into a bitmap sized in printer dots, packs it the
 * same way and returns null on any failure. Both methods read m_oPrinter's device for unit-to-dot
 * conversion and the application option for the final stretch mode.
 */
using System;
using System.IO;
using System.Linq;
using Telrivia.MultiLabelist.LayoutFile;
using MLCommon = TELRIVIA.MLV5.Common;
using MultiLabelist = Telrivia.MultiLabelist;

namespace TELRIVIA.MLV5.MLConvert.MLConvert
{
    public partial class MLFileConverter
    {

    #region コンバート処理

        /// <summary>
        /// レイアウトグラフィックからグラフィックオブジェクトへの変換
        /// </summary>
        /// <param name="oLayoutGraphic"></param>
        /// <param name="e"></param>
        private MLCommon.Design.Data.Graphic ConvertDesignObjectGraphic(Telrivia.MultiLabelist.LayoutFile.LayoutGraphic oLayoutGraphic)
        {
            // A fresh Graphic is built on each call and handed back to the caller; nothing here is
            // cached between conversions.
            MLCommon.Design.Data.Graphic e = new MLCommon.Design.Data.Graphic();

            // 共通設定
            e.Name = string.Empty;
            e.Rotation = ConvertRotation(oLayoutGraphic.Rotation);
            e.PrintColor = ConvertPrintColor(oLayoutGraphic.PrintColor);
            e.PrintMode = ConvertPrintMode(oLayoutGraphic.Printable);
            e.CanMouseOperation = oLayoutGraphic.MouseUnlock;

            // グラフィックオブジェクト設定
            e.GraphicType = ConvertGraphicType(oLayoutGraphic.DataType);
            // The layout file name is copied for every graphic type, but only a Paste graphic
            // loaded by path has it checked against the file system below.
            e.FileName = oLayoutGraphic.FileName;
            // ConvertEntryMethod throws for any load type other than Import or FileName, which
            // aborts the whole conversion of this graphic.
            e.EntryMethod = ConvertEntryMethod(oLayoutGraphic.LoadType);
            // The call location comes from the layout's GraphicType property, a Global/Local
            // reference location, not from DataType, which decides the graphic type above.
            e.CallType = ConvertCallType(oLayoutGraphic.GraphicType);
            // Local and an empty VariableNumber are defaults that only the Input branch below
            // replaces, so Paste and Call graphics keep them.
            e.VariableReference = MLCommon.Variable.EnumVariableReference.Local;
            e.VariableNumber = new MLCommon.Variable.Data.VariableNumber();
            // SpecifiedSize and OriginalSize both map to Printer, SpecifiedRatio to Rate and
            // HighQualityOriginalSize to Area; any other size mode throws here, before the size
            // switch below runs.
            e.PrintMethod = ConvertPrintMethod(oLayoutGraphic.SizeMode);
            // Only SpecifiedSize keeps an independent width and height; OriginalSize,
            // SpecifiedRatio and HighQualityOriginalSize all keep the aspect ratio fixed.
            e.IsFinenessRatio = ((oLayoutGraphic.SizeMode == MultiLabelist.LayoutFile.GraphicSizeModes.OriginalSize) ||
                                 (oLayoutGraphic.SizeMode == MultiLabelist.LayoutFile.GraphicSizeModes.SpecifiedRatio) ||
                                 (oLayoutGraphic.SizeMode == MultiLabelist.LayoutFile.GraphicSizeModes.HighQualityOriginalSize));

            // ML層はPaintStretchまたはPaintNone
            e.StretchMode = MLCommon.Design.EnumStretchMode.GDI;

            // 拡張プリンタ設定
            ConvertPosition(oLayoutGraphic, e);
            // Extra settings are read only for conditional printing. The ref parameter is typed
            // DesignObject, so e is first assigned to a local of that exact type, because C# will
            // not pass a Graphic variable by ref to it.
            if (e.PrintMode == MLCommon.Design.EnumPrintMode.Condition)
            {
                MLCommon.Design.Data.DesignObject oDesignObject = e;
                ConvertPrintConditionSettings(oLayoutGraphic, ref oDesignObject);
            }

            // Each graphic type takes its own branch: Paste needs pixel data or an existing file,
            // Call needs a registered name, and Input needs a variable binding.
            if (e.GraphicType == MLCommon.Design.EnumGraphicType.Paste)
            {
                // A captured (Import) graphic carries its own bitmap in the layout, which is
                // packed here with plain black/white binarization.
                if (e.EntryMethod == MLCommon.Design.EnumEntryMethod.Capture)
                {
                    int nPastePixelWidth = 0;
                    int nPastePixelHeight = 0;
                    byte[] oGraphicData;
                    try
                    {
                        // ConvertBimap returns the pixel width, pixel height and packed bytes
                        // through out parameters. Any exception, including a missing BitmapData,
                        // is caught below.
                        ConvertBimap(oLayoutGraphic.BitmapData.Bitmap, EnumImageCompensation.SimpleBinarization, out nPastePixelWidth, out nPastePixelHeight, out oGraphicData);
                        e.PastePixelWidth = nPastePixelWidth;
                        e.PastePixelHeight = nPastePixelHeight;
                        e.GraphicData = oGraphicData;
                    }
                    catch
                    {
                        // On failure the size is reset to zero and the data to null, a warning is
                        // logged and conversion carries on, so the caller still receives a Graphic
                        // without image data.
                        e.PastePixelWidth = 0;
                        e.PastePixelHeight = 0;
                        e.GraphicData = null;
                        OutputWarningLog(GetString("W_GraphicObjectPaste.log"));
                    }
                }
                else if (!System.IO.File.Exists(oLayoutGraphic.FileName))
                {
                    // 外部データのファイル名がファイルシステム上に存在しない場合
                    OutputWarningLog(string.Format(GetString("W_GraphicObjectPath.log"), oLayoutGraphic.FileName));
                }
            }
            else if (e.GraphicType == MLCommon.Design.EnumGraphicType.Call)
            {
                // コール登録グラフィック
                e.CallName = ConvertGraphicName(oLayoutGraphic.GraphicType, oLayoutGraphic.GraphicNo);
                // An empty name means ConvertGraphicName found no registration for this location
                // and number. This is only a warning, and the graphic is still returned with an
                // empty CallName.
                if (string.IsNullOrEmpty(e.CallName))
                {
                    // コール登録グラフィックの登録名がドライバに登録されていない場合
                    OutputWarningLog(GetString("W_GraphicObjectCallName.log"));
                }
            }
            else if (e.GraphicType == MLCommon.Design.EnumGraphicType.Input)
            {
                // An input type outside these three cases leaves the Local reference and empty
                // variable number set earlier.
                switch (oLayoutGraphic.InputType)
                {
                    case MultiLabelist.LayoutFile.LayoutInputTypes.Normal:
                        // Normal input takes both the reference location and the number from the
                        // layout's own variable settings.
                        e.VariableReference = ConvertVariableReference(oLayoutGraphic.VariableType);
                        e.VariableNumber = ConvertVariableNumber(oLayoutGraphic.VariableType, oLayoutGraphic.VariableNo);
                        break;
                    case MultiLabelist.LayoutFile.LayoutInputTypes.LayoutName:
                        // レイアウト名使用か？
                        e.VariableReference = MLCommon.Variable.EnumVariableReference.Local;
                        // Layout-name input is bound to a local variable whose number comes from
                        // GetLayoutNameNo rather than from the layout graphic.
                        e.VariableNumber = ConvertVariableNumber(MultiLabelist.LayoutFile.ReferenceLocationTypes.Local, GetLayoutNameNo());
                        break;
                    case MultiLabelist.LayoutFile.LayoutInputTypes.TotalSheetCount:
                        // 変数使用 枚数指定変数
                        e.VariableReference = MLCommon.Variable.EnumVariableReference.Local;
                        // Sheet-count input is bound in the same way, using the local variable
                        // number from GetTotalSheetCountNo.
                        e.VariableNumber = ConvertVariableNumber(MultiLabelist.LayoutFile.ReferenceLocationTypes.Local, GetTotalSheetCountNo());
                        break;
                }
            }

            // 貼り付け・ファイルの場合、サイズ補正
            IntSize oGraphicPrintSize;
            // For any rotation other than 0 or 180 the source width and height are swapped, so
            // later sizes are in the printed orientation. For example, a 200×100 graphic rotated
            // 90 becomes 100×200.
            if ((oLayoutGraphic.Rotation == MultiLabelist.LayoutFile.RotationTypes.Rotation0) ||
               (oLayoutGraphic.Rotation == MultiLabelist.LayoutFile.RotationTypes.Rotation180))
            {
                // Unrotated or upside-down graphics keep the source width and height as they are.
                oGraphicPrintSize = new IntSize(oLayoutGraphic.GraphicSize.Width, oLayoutGraphic.GraphicSize.Height);
            }
            else
            {
                oGraphicPrintSize = new IntSize(oLayoutGraphic.GraphicSize.Height, oLayoutGraphic.GraphicSize.Width);
            }

            // 印刷サイズ設定
            switch (oLayoutGraphic.SizeMode)
            {
                case MultiLabelist.LayoutFile.GraphicSizeModes.OriginalSize:
                    // Original size treats the source graphic size as units of 4.5 per millimetre,
                    // so a width of 450 becomes 100 mm before conversion to printer dots.
                    e.SizeWidth = m_oPrinter.PrinterInfo.Device.MM2Dot((double)oGraphicPrintSize.Width / 4.5);
                    // The height goes through the same 4.5-units-per-millimetre step, and the
                    // ratio stays at 100 because the size alone fixes the output.
                    e.SizeHeight = m_oPrinter.PrinterInfo.Device.MM2Dot((double)oGraphicPrintSize.Height / 4.5);
                    e.RatioWidth = 100;
                    e.RatioHeight = 100;
                    // A variable graphic's real image is not known at conversion time, so its
                    // original size cannot be relied on. A warning naming the variable is logged,
                    // but the size is still computed from GraphicSize.
                    if (oLayoutGraphic.DataType == MultiLabelist.LayoutFile.GraphicDataTypes.Variable)
                    {
                        OutputWarningLog(string.Format(GetString("W_GraphicSizeModesOriginalSize.log"), oLayoutGraphic.VariableName));
                    }
                    break;
                case MultiLabelist.LayoutFile.GraphicSizeModes.SpecifiedSize:
                    // Specified size takes the layout's Width and Height in millimetres directly,
                    // without the rotation swap applied to GraphicSize.
                    e.SizeWidth = m_oPrinter.PrinterInfo.Device.MM2Dot(oLayoutGraphic.Width);
                    e.SizeHeight = m_oPrinter.PrinterInfo.Device.MM2Dot(oLayoutGraphic.Height);
                    e.RatioWidth = 100;
                    e.RatioHeight = 100;
                    break;
                case MultiLabelist.LayoutFile.GraphicSizeModes.SpecifiedRatio:
                    // In ratio mode the layout's Height field holds the percentage, truncated to
                    // int. For example, width 450 at 50 percent gives 450 × 50 / 100 / 4.5 = 50
                    // mm, which MM2Dot then converts to dots.
                    int nScaleWidth = m_oPrinter.PrinterInfo.Device.MM2Dot(((double)oGraphicPrintSize.Width * (int)oLayoutGraphic.Height / 100 / 4.5));
                    int nScaleHeight = m_oPrinter.PrinterInfo.Device.MM2Dot(((double)oGraphicPrintSize.Height * (int)oLayoutGraphic.Height / 100 / 4.5));
                    // The ratio is the dot size divided by the source size, times 100, rounded to
                    // one decimal place. If 50 mm became 400 dots for a 450-unit width, the ratio
                    // would be 400 / 450 × 100 = 88.9.
                    double dRatioWidth = Math.Round(((double)nScaleWidth / oGraphicPrintSize.Width) * 100, 1, MidpointRounding.AwayFromZero);
                    double dRatioHeight = Math.Round(((double)nScaleHeight / oGraphicPrintSize.Height) * 100, 1, MidpointRounding.AwayFromZero);
                    // The larger of the two ratios is used for both axes, which keeps the aspect
                    // ratio fixed. SizeWidth and SizeHeight are not set in this mode.
                    e.RatioWidth = Math.Max(dRatioWidth, dRatioHeight);
                    e.RatioHeight = e.RatioWidth;
                    break;
                case MultiLabelist.LayoutFile.GraphicSizeModes.HighQualityOriginalSize:
                    // High-quality original size treats GraphicSize as pixels at LibImage's DPI.
                    // For example, 300 pixels at 300 DPI is 1 inch, which Inch2Dot converts for
                    // the printer.
                    e.SizeWidth = m_oPrinter.PrinterInfo.Device.Inch2Dot((double)oGraphicPrintSize.Width / (double)LibImage.DpiX);
                    e.SizeHeight = m_oPrinter.PrinterInfo.Device.Inch2Dot((double)oGraphicPrintSize.Height / (double)LibImage.DpiY);
                    e.RatioWidth = 100;
                    e.RatioHeight = 100;
                    break;
                // ConvertPrintMethod already threw for any mode other than these four, so this
                // branch is not reached with a value that got this far.
                default:
                    break;
            }

            // グラフィックの伸縮モード設定
            // 設定がFullならPaintStretch、それ以外ならPaintNone
            if (TELRIVIA.MLV5.MLConvert.Manager.App.OptionData.Design.GraphicStretchModeMethod == MLCommon.MLConvert.EnumGraphicStretchModeMethod.GDI)
            {
                // The application option replaces the GDI stretch mode set earlier, so that
                // earlier assignment only matters until this point.
                e.StretchMode = MLCommon.Design.EnumStretchMode.GDI;
            }
            else
            {
                // Any option value other than GDI maps to Standard stretching.
                e.StretchMode = MLCommon.Design.EnumStretchMode.Standard;
            }

            // Unlike the figure conversion, this method never returns null. Failures either throw
            // from the enum mappers or degrade to warnings.
            return e;

        }


        #region グラフィックンオブジェクト関連

        /// <summary>
        /// グラフィックタイプの変換
        /// </summary>
        /// <param name="eGraphicDataTypes"></param>
        /// <returns></returns>
        private static MLCommon.Design.EnumGraphicType ConvertGraphicType(GraphicDataTypes eGraphicDataTypes)
        {
            // Fixed maps to Paste, Registered to Call and Variable to Input. Any other data type
            // throws, which stops the conversion of this graphic.
            switch (eGraphicDataTypes)
            {
                case GraphicDataTypes.Fixed:
                    return MLCommon.Design.EnumGraphicType.Paste;
                case GraphicDataTypes.Registered:
                    // Version5ではコール登録グラフィック
                    return MLCommon.Design.EnumGraphicType.Call;
                case GraphicDataTypes.Variable:
                    return MLCommon.Design.EnumGraphicType.Input;
                default:
                    throw new MLConverterErrorException("MLConverterErrorException.ConvertGraphicType");
            }
        }

        /// <summary>
        /// 入力方法の変換
        /// </summary>
        /// <param name="eGraphicDataTypes"></param>
        /// <returns></returns>
        private static MLCommon.Design.EnumEntryMethod ConvertEntryMethod(GraphicLoadTypes eGraphicDataTypes)
        {
            // Import maps to Capture and FileName to Path. Other values break out of the switch
            // and reach the throw after it.
            switch (eGraphicDataTypes)
            {
                case GraphicLoadTypes.Import:
                    return MLCommon.Design.EnumEntryMethod.Capture;
                case GraphicLoadTypes.FileName:
                    return MLCommon.Design.EnumEntryMethod.Path;
                default:
                    break;
            }
            throw new MLConverterErrorException("MLConverterErrorException.ConvertEntryMethod");
        }

        /// <summary>
        /// 登録場所の変換
        /// </summary>
        /// <param name="eReferenceLocationTypes"></param>
        /// <returns></returns>
        private static MLCommon.Design.EnumCallType ConvertCallType(ReferenceLocationTypes eReferenceLocationTypes)
        {

            // Only Global and Local are accepted; any other reference location throws.
            switch (eReferenceLocationTypes)
            {
                case ReferenceLocationTypes.Global:
                    return MLCommon.Design.EnumCallType.Global;
                case ReferenceLocationTypes.Local:
                    return MLCommon.Design.EnumCallType.Local;
                default:
                    throw new MLConverterErrorException("MLConverterErrorException.ConvertCallType");
            }

        }

        /// <summary>
        /// サイズモードから印刷方法に変換する
        /// </summary>
        /// <param name="eGraphicSizeModes"></param>
        /// <returns></returns>
        private static MLCommon.Design.EnumPrintMethod ConvertPrintMethod(GraphicSizeModes eGraphicSizeModes)
        {
            // Both size-driven modes share the Printer method, while ratio and high-quality modes
            // get Rate and Area.
            switch (eGraphicSizeModes)
            {
                case GraphicSizeModes.SpecifiedSize:
                case GraphicSizeModes.OriginalSize:
                    return MLCommon.Design.EnumPrintMethod.Printer;
                case GraphicSizeModes.SpecifiedRatio:
                    return MLCommon.Design.EnumPrintMethod.Rate;
                case GraphicSizeModes.HighQualityOriginalSize:
                    return MLCommon.Design.EnumPrintMethod.Area;
                default:
                    throw new MLConverterErrorException("MLConverterErrorException.ConvertPrintMethod");
            }
        }





        #endregion グラフィックンオブジェクト関連


        #region 図形関連

        /// <summary>
        /// Builds an embedded (Capture) Paste graphic from a layout figure by drawing it into a
        /// bitmap sized in printer dots and packing that bitmap into bytes. Returns null if the
        /// figure type is unsupported or if drawing or packing fails.
        /// </summary>
        private MLCommon.Design.Data.Graphic ConvertDesignObjectGraphicFromFigure(MultiLabelist.LayoutFile.LayoutFigure oLayoutFigure)
        {
            MLCommon.Design.Data.Graphic e = new MLCommon.Design.Data.Graphic();

            // 共通設定
            e.Name = string.Empty;
            e.Rotation = ConvertRotation(oLayoutFigure.Rotation);
            e.PrintColor = ConvertPrintColor(oLayoutFigure.PrintColor);
            e.PrintMode = ConvertPrintMode(oLayoutFigure.Printable);
            e.CanMouseOperation = oLayoutFigure.MouseUnlock;

            // グラフィックオブジェクト設定
            e.GraphicType = MLCommon.Design.EnumGraphicType.Paste;
            // A figure has no external file, so the name is empty and the image is always
            // embedded, printed with the Area method.
            e.FileName = string.Empty;
            e.EntryMethod = MLCommon.Design.EnumEntryMethod.Capture;
            e.PrintMethod = MLCommon.Design.EnumPrintMethod.Area;

            // ML層はPaintStretchまたはPaintNone
            e.StretchMode = MLCommon.Design.EnumStretchMode.GDI;

            // 拡張プリンタ設定
            ConvertPosition(oLayoutFigure, e);
            // This uses the same upcast local as the layout graphic path, because the ref
            // parameter needs a variable typed DesignObject.
            if (e.PrintMode == MLCommon.Design.EnumPrintMode.Condition)
            {
                MLCommon.Design.Data.DesignObject oDesignObject = e;
                ConvertPrintConditionSettings(oLayoutFigure, ref oDesignObject);
            }

            // グラフィックの伸縮モード設定
            // 設定がFullならPaintStretch、それ以外ならPaintNone
            if (TELRIVIA.MLV5.MLConvert.Manager.App.OptionData.Design.GraphicStretchModeMethod == MLCommon.MLConvert.EnumGraphicStretchModeMethod.GDI)
            {
                e.StretchMode = MLCommon.Design.EnumStretchMode.GDI;
            }
            else
            {
                e.StretchMode = MLCommon.Design.EnumStretchMode.Standard;
            }

            // 色を決定する
            System.Drawing.Color oColor;
            EnumImageCompensation eImageCompensation;
            // Circles and triangles resolve their colour with the command-use flag and line
            // pattern as well. Every other figure type uses only the plain print colour.
            switch (oLayoutFigure.FigureType)
            {
                case MultiLabelist.LayoutFile.FigureTypes.Circle:
                case MultiLabelist.LayoutFile.FigureTypes.Triangle:
                    oColor = GetGraphicPaintColor(ConvertPrintColor(oLayoutFigure.CommandUse, oLayoutFigure.PrintColor, oLayoutFigure.LinePattern));
                    break;
                default :
                    oColor = GetGraphicPaintColor(ConvertPrintColor(oLayoutFigure.PrintColor));
                    break;
			}

			// 色によって、色を反転するかどうか
			if (oColor == System.Drawing.Color.Black)
			{
				// System.Drawing.Color equality also compares the known-colour name, so only the
				// Color.Black value returned by GetGraphicPaintColor's default case selects
				// binarization. The gray shades use halftone, which keeps their tone.
				eImageCompensation = EnumImageCompensation.SimpleBinarization;
			}
			else
			{
				eImageCompensation = EnumImageCompensation.Halftone;
			}


			// サイズをセットする
			IntSize oAreaShapeSize = new IntSize(m_oPrinter.PrinterInfo.Device.MM2Dot(oLayoutFigure.Width), m_oPrinter.PrinterInfo.Device.MM2Dot(oLayoutFigure.Height));
            // The bitmap is sized to the figure's area converted from millimetres to dots, so one
            // pixel equals one printer dot. The stroke width is converted the same way.
            int nStrokeThickness = m_oPrinter.PrinterInfo.Device.MM2Dot(oLayoutFigure.LineWidth);

            // This method owns the intermediate bitmap. It is disposed in the finally block once
            // ConvertBimap has copied its pixels into the byte array.
            System.Drawing.Bitmap oBitmap = null;
            try
            {
                // 図形のビットマップを作成
                switch (oLayoutFigure.FigureType)
                {
                    case MultiLabelist.LayoutFile.FigureTypes.Line:
                        oBitmap = CreateLineFigureGraphic(oColor, oLayoutFigure.LineType, oAreaShapeSize, nStrokeThickness);
                        break;
                    case MultiLabelist.LayoutFile.FigureTypes.Circle:
                        oBitmap = CreateCircleFigureGraphic(oColor, oAreaShapeSize, nStrokeThickness);
                        break;
                    case MultiLabelist.LayoutFile.FigureTypes.Triangle:
                        oBitmap = CreateTriangleFigureGraphic(oColor, oAreaShapeSize, nStrokeThickness);
                        break;
                    case MultiLabelist.LayoutFile.FigureTypes.Oval:
                        oBitmap = CreateOvalFigureGraphic(oColor, oAreaShapeSize, nStrokeThickness);
                        break;
                    default:
                        // An unsupported figure type throws, and the catch below turns that into a
                        // null result.
                        throw new InvalidOperationException();
                }
                // This guards the case where a drawing helper returns without a bitmap.
                if (oBitmap == null) throw new InvalidOperationException();

                // 変数設定
                int nPastePixelWidth = 0;
                int nPastePixelHeight = 0;
                byte[] oGraphicData;

                // ビットマップからbyte配列の取得
				ConvertBimap(oBitmap, eImageCompensation, out nPastePixelWidth, out nPastePixelHeight, out oGraphicData);
                e.PastePixelWidth = nPastePixelWidth;
                e.PastePixelHeight = nPastePixelHeight;
                e.GraphicData = oGraphicData;

            }
            catch
            {
                // Any exception, whether from drawing, the null guard or ConvertBimap, yields null
                // instead of a partly filled Graphic, and no warning is logged. Callers must check
                // for null.
                return null;
            }
            finally
            {
                // The finally block also runs on both return paths, so the bitmap is released
                // whether conversion succeeded or failed.
                if (oBitmap != null)
                {
                    oBitmap.Dispose();
                    oBitmap = null;
                }
            }

            return e;

        }

        /// <summary>
        /// グラフィック追加パネルの線のグラフィックを作成
        /// </summary>
        /// <param name="oColor"></param>
        /// <param name="eLineType"></param>
        /// <param name="oAreaShapeSize"></param>
        /// <param name="nStrokeThickness"></param>
        /// <returns></returns>
        private System.Drawing.Bitmap CreateLineFigureGraphic(System.Drawing.Color oColor, MultiLabelist.LayoutFile.LineTypes eLineType, IntSize oAreaShapeSize, int nStrokeThickness)
        {
            // The bitmap is returned to the caller, who must dispose it. On an exception it is
            // disposed here before rethrowing.
            System.Drawing.Bitmap oBitmap = null;
            try
            {
                oBitmap = new System.Drawing.Bitmap(oAreaShapeSize.Width, oAreaShapeSize.Height);
                // A 1-pixel pen is used on purpose. Thickness comes from drawing a short segment
                // of nStrokeThickness pixels on each row or column.
                using (System.Drawing.Pen oPen = new System.Drawing.Pen(oColor, 1))
                {
                    // 点線間隔
                    int[] nDashPattern = GetDashPatternForGraphicLine(eLineType);

                    using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(oBitmap))
                    {
                        // Antialiasing is off so the pixels stay hard-edged before they are
                        // binarized or halftoned.
                        g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
                        System.Drawing.Rectangle r = new System.Drawing.Rectangle(0, 0, oAreaShapeSize.Width, oAreaShapeSize.Height);
                        // The whole area is painted white first, so everything not drawn stays
                        // blank in the packed data.
                        g.FillRectangle(System.Drawing.Brushes.White, r);

                        // A box taller than it is wide is drawn row by row as a vertical line. A
                        // square or wider box takes the horizontal branch.
                        if (oAreaShapeSize.Width < oAreaShapeSize.Height)
                        {
                            // 縦線の時

                            int nPatternCounter = 0;
                            int nResidueCounter = 0;
                            // dPercentage is the sideways offset per row, so the line runs from
                            // the left at the top to Width minus thickness at the bottom. For
                            // example, width 10, thickness 2 and height 100 give 0.08, so row 50
                            // starts at x 4.
                            double dPercentage = ((double)oAreaShapeSize.Width - nStrokeThickness) / ((double)oAreaShapeSize.Height);
                            for (int nLineCounter = 0; nLineCounter < oAreaShapeSize.Height; nLineCounter++)
                            {
                                // nResidueCounter counts the pixels drawn or skipped within the
                                // current pattern element. When it reaches that element's length,
                                // the next element starts, wrapping to the first after the last. A
                                // null (solid) pattern never switches.
                                if ((nDashPattern != null && nDashPattern.Count() > 0) && (nResidueCounter >= nDashPattern[nPatternCounter]))
                                {
                                    // ドットパターンが途切れた時
                                    // ドットパターンの終了、ひとまとめが終了をあらわしている
                                    // 末端なら先頭にもどる
                                    // 内部の残留数を初期化
                                    nPatternCounter++;
                                    nResidueCounter = 0;

                                    if (nPatternCounter >= nDashPattern.Count())
                                    {
                                        nPatternCounter = 0;
                                    }
                                }

                                try
                                {
                                    // Odd-indexed elements are gaps. The continue still runs the
                                    // finally block, so skipped rows count too. With the Dot
                                    // pattern 3,3,3,3, rows 0–2 are drawn, rows 3–5 are skipped,
                                    // rows 6–8 are drawn, and so on.
                                    if (nPatternCounter % 2 > 0)
                                    {
                                        continue;
                                    }

                                    // 割合計算
                                    int nPositionX = (int)System.Math.Round((dPercentage * nLineCounter), 0);
                                    // Each row gets a short horizontal segment starting at the
                                    // rounded offset and nStrokeThickness pixels long, which
                                    // together form the thick line.
                                    g.DrawLine(oPen, nPositionX, nLineCounter, nPositionX + nStrokeThickness, nLineCounter);
                                }
                                finally
                                {
                                    // 点の残りカウントをプラス
                                    nResidueCounter++;
                                }
                            }
                        }
                        else
                        {
                            // 横線の時

                            int nPatternCounter = 0;
                            int nResidueCounter = 0;
                            // For a horizontal line the offset runs down the height instead:
                            // Height minus thickness, spread across the width.
                            double dPercentage = ((double)oAreaShapeSize.Height - nStrokeThickness) / ((double)oAreaShapeSize.Width);
                            for (int nDotCounter = 0; nDotCounter < oAreaShapeSize.Width; nDotCounter++)
                            {
                                // This is the same dash bookkeeping as the vertical branch,
                                // counted per column instead of per row.
                                if ((nDashPattern != null && nDashPattern.Count() > 0) && (nResidueCounter >= nDashPattern[nPatternCounter]))
                                {
                                    // ドットパターンが途切れた時
                                    // ドットパターンの終了、ひとまとめが終了をあらわしている
                                    // 末端なら先頭にもどる
                                    // 内部の残留数を初期化
                                    nPatternCounter++;
                                    nResidueCounter = 0;

                                    if (nPatternCounter >= nDashPattern.Count())
                                    {
                                        nPatternCounter = 0;
                                    }
                                }

                                try
                                {
                                    // 偶数番目はスキップ
                                    if (nPatternCounter % 2 > 0)
                                    {
                                        continue;
                                    }

                                    // 割合計算
                                    int nPositionY = (int)System.Math.Round((dPercentage * nDotCounter), 0);
                                    // Each column gets a vertical segment nStrokeThickness pixels
                                    // long, starting at the rounded offset.
                                    g.DrawLine(oPen, nDotCounter, nPositionY, nDotCounter, nPositionY + nStrokeThickness);
                                }
                                finally
                                {
                                    // 点の残りカウントをプラス
                                    nResidueCounter++;
                                }
                            }
                        }
                    }
                }
                return oBitmap;
            }
            catch
            {
                // Disposing before rethrowing ensures that a partly drawn bitmap is released when
                // the caller receives the exception.
                if (oBitmap != null)
                {
                    oBitmap.Dispose();
                    oBitmap = null;
                }
                throw;
            }
        }


        /// <summary>
        /// グラフィック追加パネルの円のグラフィックを作成
        /// </summary>
        /// <param name="oColor"></param>
        /// <param name="oAreaShapeSize"></param>
        /// <param name="nStrokeThickness"></param>
        /// <returns></returns>
        private System.Drawing.Bitmap CreateCircleFigureGraphic(System.Drawing.Color oColor, IntSize oAreaShapeSize, int nStrokeThickness)
        {
            System.Drawing.Bitmap oBitmap = null;
            try
            {
                // 色変換
                System.Windows.Media.Color oWindowsColor = new System.Windows.Media.Color();
                // The GDI+ colour is copied channel by channel into a WPF colour, because circles
                // are drawn with WPF and then brought back as a System.Drawing bitmap.
                oWindowsColor.A = oColor.A;
                oWindowsColor.R = oColor.R;
                oWindowsColor.G = oColor.G;
                oWindowsColor.B = oColor.B;

                // 色とペンの生成
                System.Windows.Media.SolidColorBrush oStrokeBrush = new System.Windows.Media.SolidColorBrush(oWindowsColor);
                System.Windows.Media.SolidColorBrush oFillBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.White);

                // サイズ設定
                System.Windows.Rect oRect = new System.Windows.Rect(0, 0, oAreaShapeSize.Width, oAreaShapeSize.Height);

                // 線の太さの分少しちいさくする
                System.Windows.Media.Pen oPaintPen = null;
                System.Windows.Media.SolidColorBrush oFillEllipseBrush = null;
                double dEllipseRate = 0;
                // If the stroke is at least half of either dimension (integer division), an
                // outline would close up, so the circle is drawn filled instead.
                if ((nStrokeThickness >= (oAreaShapeSize.Height / 2)) || (nStrokeThickness >= (oAreaShapeSize.Width / 2)))
                {
                    // 塗りつぶし
                    oFillEllipseBrush = oStrokeBrush;
                    // The filled radius is half the height, computed in integer division. Both
                    // radii and the centre below use Height only, so the circle is sized by
                    // height.
                    dEllipseRate = oAreaShapeSize.Height / 2;
                }
                else
                {
                    // 線の時
                    oPaintPen = new System.Windows.Media.Pen(oStrokeBrush, nStrokeThickness);
                    // The stroke is centred on the radius, so the radius is reduced by half the
                    // thickness. For example, height 100 and thickness 10 give radius 45, and the
                    // outer edge reaches 50.
                    dEllipseRate = (oAreaShapeSize.Height - nStrokeThickness) / 2;
                }

                // The shapes are recorded into a DrawingGroup first, then replayed into a
                // DrawingVisual, because RenderTargetBitmap renders a Visual.
                System.Windows.Media.DrawingGroup oDrawingGroup = new System.Windows.Media.DrawingGroup();
                using (System.Windows.Media.DrawingContext dc = oDrawingGroup.Open())
                 {
                    // 地を白でぬっておく
                    dc.DrawRectangle(oFillBrush, null, oRect);

                    // 円を描く
                    System.Windows.Point oCenter = new System.Windows.Point(oAreaShapeSize.Height / 2, oAreaShapeSize.Height / 2);
                    dc.DrawEllipse(oFillEllipseBrush, oPaintPen, oCenter, dEllipseRate, dEllipseRate);
                }

                // DrawingVisualにDrawingContextのデータ転送
                System.Windows.Media.DrawingVisual oDrawingVisual = new System.Windows.Media.DrawingVisual();
                using (System.Windows.Media.DrawingContext dc = oDrawingVisual.RenderOpen())
                {
                    dc.DrawDrawing(oDrawingGroup);
                }

                // ImageがつかえるオブジェクトにRenderTargetBitmapを介してデータ転送
                System.Windows.Media.Imaging.RenderTargetBitmap oRenderTargetBitmap =
                    new System.Windows.Media.Imaging.RenderTargetBitmap(oAreaShapeSize.Width, oAreaShapeSize.Height,
                            LibImage.DpiX, LibImage.DpiY, System.Windows.Media.PixelFormats.Default);
                // The target has the area's size in pixels at LibImage's DPI, so one pixel still
                // corresponds to one printer dot.
                oRenderTargetBitmap.Render(oDrawingVisual);
                // Freezing makes the rendered bitmap immutable before it is wrapped in a frame for
                // the encoder.
                oRenderTargetBitmap.Freeze();

                // System.Windows.Media.Imaging.RenderTargetBitmap -> System.Drawing.Bitmap
                using (System.IO.MemoryStream oStream = new System.IO.MemoryStream())
                {
                    // The image is encoded as BMP into memory, and a GDI+ Bitmap is built from
                    // that stream so the shared packing code can read it.
                    System.Windows.Media.Imaging.BitmapEncoder oEncoder = new System.Windows.Media.Imaging.BmpBitmapEncoder();
                    oEncoder.Frames.Add(System.Windows.Media.Imaging.BitmapFrame.Create(oRenderTargetBitmap));
                    oEncoder.Save(oStream);
                    oBitmap = new System.Drawing.Bitmap(oStream);
                }
                return oBitmap;
            }
            catch
            {
                if (oBitmap != null)
                {
                    oBitmap.Dispose();
                    oBitmap = null;
                }
                throw;
            }
        }

        /// <summary>
        /// グラフィック追加パネルの三角形のグラフィックを作成
        /// </summary>
        /// <param name="oColor"></param>
        /// <param name="oAreaShapeSize"></param>
        /// <param name="nStrokeThickness"></param>
        /// <returns></returns>
        private System.Drawing.Bitmap CreateTriangleFigureGraphic(System.Drawing.Color oColor, IntSize oAreaShapeSize, int nStrokeThickness)
        {
            // This uses the same ownership rule as the other helpers: the caller disposes the
            // returned bitmap, and it is disposed here only on failure.
            System.Drawing.Bitmap oBitmap = null;
            try
            {
                // 色とペンの生成
                oBitmap = new System.Drawing.Bitmap(oAreaShapeSize.Width, oAreaShapeSize.Height);
                // The GDI+ pen carries the full stroke thickness, and the shape chosen below may
                // widen it further.
                using (System.Drawing.Pen oStrokePen = new System.Drawing.Pen(oColor, nStrokeThickness))
                {
                    using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(oBitmap))
                    {
                        g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
                        System.Drawing.Rectangle rect = new System.Drawing.Rectangle(0, 0, oAreaShapeSize.Width, oAreaShapeSize.Height);
                        g.FillRectangle(System.Drawing.Brushes.White, rect);

                        // 座標点設定
                        if ((oAreaShapeSize.Width > nStrokeThickness) || (oAreaShapeSize.Height > nStrokeThickness))
                        {
                            // 三角形
                            System.Drawing.Point[] aPoints = new System.Drawing.Point[3];
                            aPoints[0] = new System.Drawing.Point(oAreaShapeSize.Width / 2, nStrokeThickness / 2);
                            aPoints[1] = new System.Drawing.Point(nStrokeThickness / 2, oAreaShapeSize.Height - (nStrokeThickness / 2));
                            aPoints[2] = new System.Drawing.Point(oAreaShapeSize.Width - (nStrokeThickness / 2), oAreaShapeSize.Height - (nStrokeThickness / 2));
                            // Round joins keep the thick corners from growing sharp points that
                            // would stick out of the bitmap.
                            oStrokePen.LineJoin = System.Drawing.Drawing2D.LineJoin.Round;
                            g.DrawPolygon(oStrokePen, aPoints);
                        }
                        else if ((oAreaShapeSize.Width == nStrokeThickness) || (oAreaShapeSize.Height == nStrokeThickness))
                        {
                            // 円
                            oStrokePen.Width = oAreaShapeSize.Width / 2;
                            g.DrawEllipse(oStrokePen, oAreaShapeSize.Width / 4, oAreaShapeSize.Height / 4, oAreaShapeSize.Width / 2, oAreaShapeSize.Height / 2);
                        }
                        else
                        {
                            // 四角
                            oStrokePen.Width = oAreaShapeSize.Width / 2;
                            // When both sides are smaller than the stroke, a square outline is
                            // drawn with a pen half the width, inset by half the pen.
                            g.DrawRectangle(oStrokePen, oStrokePen.Width / 2, oStrokePen.Width / 2, oAreaShapeSize.Width - oStrokePen.Width, oAreaShapeSize.Height - oStrokePen.Width);
                        }
                    }
                }
                return oBitmap;
            }
            catch
            {
                if (oBitmap != null)
                {
                    oBitmap.Dispose();
                    oBitmap = null;
                }
                throw;
            }
        }

        /// <summary>
        /// グラフィック追加パネルの楕円のグラフィックを作成
        /// </summary>
        /// <param name="oColor"></param>
        /// <param name="oAreaShapeSize"></param>
        /// <param name="nStrokeThickness"></param>
        /// <returns></returns>
        private System.Drawing.Bitmap CreateOvalFigureGraphic(System.Drawing.Color oColor, IntSize oAreaShapeSize, int nStrokeThickness)
        {
            // This uses the same colour bridging and WPF-to-GDI+ round trip as the circle helper.
            System.Drawing.Bitmap oBitmap = null;
            try
            {
                System.Windows.Media.Color oWindowsColor = new System.Windows.Media.Color();
                oWindowsColor.A = oColor.A;
                oWindowsColor.R = oColor.R;
                oWindowsColor.G = oColor.G;
                oWindowsColor.B = oColor.B;

                // 色とペンの生成
                System.Windows.Media.SolidColorBrush oStrokeBrush = new System.Windows.Media.SolidColorBrush(oWindowsColor);
                System.Windows.Media.SolidColorBrush oFillBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.White);

                // サイズ設定
                System.Windows.Rect oRect = new System.Windows.Rect(0, 0, oAreaShapeSize.Width, oAreaShapeSize.Height);
                double dPaintWidth = nStrokeThickness;
                // A stroke that reaches half of either side is capped at half the shorter side.
                // For example, 40×100 with thickness 30 gives a pen width of 20.
                if ((nStrokeThickness >= (oAreaShapeSize.Height / 2)) || (nStrokeThickness >= (oAreaShapeSize.Width / 2)))
                {
                    if (oAreaShapeSize.Height > oAreaShapeSize.Width)
                    {
                        dPaintWidth = oAreaShapeSize.Width / 2;
                    }
                    else
                    {
                        dPaintWidth = oAreaShapeSize.Height / 2;
                    }
                }

                System.Windows.Media.Pen oPaintPen =new  System.Windows.Media.Pen(oStrokeBrush, dPaintWidth);

                System.Windows.Media.DrawingGroup oDrawingGroup = new System.Windows.Media.DrawingGroup();
                using (System.Windows.Media.DrawingContext dc = oDrawingGroup.Open()){
                    // 地を白でぬっておく
                    dc.DrawRectangle(oFillBrush, null, oRect);

                    // 形状データの作成
                    System.Windows.Rect oRoundedRect = new System.Windows.Rect(dPaintWidth / 2, dPaintWidth / 2, oRect.Width - dPaintWidth, oRect.Height - dPaintWidth);
                    // The corner radius is half the shorter side of the inset rectangle, so both
                    // ends are fully rounded into a capsule shape.
                    double dRadius = (oRoundedRect.Width > oRoundedRect.Height) ? oRoundedRect.Height / 2 : oRoundedRect.Width / 2;
                    // The rounded rectangle is inset by half the pen width, so the centred stroke
                    // stays inside the bitmap.
                    System.Windows.Media.RectangleGeometry oRoundedRectGeometry = new System.Windows.Media.RectangleGeometry(oRoundedRect, dRadius, dRadius);

                    // 角丸の楕円を描く
                    dc.DrawGeometry(null, oPaintPen, oRoundedRectGeometry);
                }

                // DrawingVisualにDrawingContextのデータ転送
                System.Windows.Media.DrawingVisual oDrawingVisual = new System.Windows.Media.DrawingVisual();
                using (System.Windows.Media.DrawingContext dc = oDrawingVisual.RenderOpen())
                {
                    dc.DrawDrawing(oDrawingGroup);
                }

                // ImageがつかえるオブジェクトにRenderTargetBitmapを介してデータ転送
                System.Windows.Media.Imaging.RenderTargetBitmap oRenderTargetBitmap = 
                    new System.Windows.Media.Imaging.RenderTargetBitmap(oAreaShapeSize.Width, oAreaShapeSize.Height,
                        LibImage.DpiX, LibImage.DpiY, System.Windows.Media.PixelFormats.Default);
                oRenderTargetBitmap.Render(oDrawingVisual);
                oRenderTargetBitmap.Freeze();

                // System.Windows.Media.Imaging.RenderTargetBitmap -> System.Drawing.Bitmap
                using (System.IO.MemoryStream oStream = new System.IO.MemoryStream())
                {
                    System.Windows.Media.Imaging.BitmapEncoder oEncoder = new System.Windows.Media.Imaging.BmpBitmapEncoder();
                    oEncoder.Frames.Add(System.Windows.Media.Imaging.BitmapFrame.Create(oRenderTargetBitmap));
                    oEncoder.Save(oStream);
                    oBitmap = new System.Drawing.Bitmap(oStream);
                }
                return oBitmap;
            }
            catch
            {
                if (oBitmap != null)
                {
                    oBitmap.Dispose();
                    oBitmap = null;
                }
                throw;
            }
        }

        /// <summary>点線の間隔の長さのパターン配列を取得する</summary>
        /// <remarks>[線1点線長さ, 線1点線間隔, 線2点線長さ, 線2点線間隔, …]</remarks>
        private int[] GetDashPatternForGraphicLine(MultiLabelist.LayoutFile.LineTypes eType)
        {
            // ピクセルに発生する変則的なアンチエイリアスを防ぐために
            // 点線間隔単位をピクセルではなく印刷解像度にする。
            int nDot = 3;

            //　配列はひとまとまりのパラメータで構成されている
            int[] nPattern = new int[4];
            // The lengths are in printer dots in steps of 3. Dot gives 3 on, 3 off. Dash gives 18
            // on, 6 off. DashDot gives 9 on, 6 off, 3 on, 6 off. Even indexes are drawn and odd
            // indexes are gaps.
            switch (eType)
            {
                case MultiLabelist.LayoutFile.LineTypes.Dot:
                    nPattern[0] = nDot;
                    nPattern[1] = nDot;
                    nPattern[2] = nDot;
                    nPattern[3] = nDot;
                    break;
                case MultiLabelist.LayoutFile.LineTypes.Dash:
                    nPattern[0] = nDot * 6;
                    nPattern[1] = nDot * 2;
                    nPattern[2] = nDot * 6;
                    nPattern[3] = nDot * 2;
                    break;
                case MultiLabelist.LayoutFile.LineTypes.DashDot:
                    nPattern[0] = nDot * 3;
                    nPattern[1] = nDot * 2;
                    nPattern[2] = nDot;
                    nPattern[3] = nDot * 2;
                    break;
                case MultiLabelist.LayoutFile.LineTypes.Solid:
                    // Solid returns null, which the line drawer reads as "never switch elements",
                    // so every pixel is drawn. Any other line type throws.
                    nPattern = null;
                    break;
                default:
                    throw new InvalidOperationException();
            }

            return nPattern;

        }


        /// <summary>
        /// グラフィック追加パネルのプリントカラーからプレビュー描写時に表示する色を返す
        /// </summary>
        /// <param name="ePrintColor"></param>
        /// <returns></returns>
        private System.Drawing.Color GetGraphicPaintColor(MLCommon.Design.EnumPrintColor ePrintColor)
        {
            // Only the three gray print colours get fixed gray shades. Every other value becomes
            // Color.Black, which the figure conversion packs with binarization instead of
            // halftone.
            switch (ePrintColor)
            {
                case MLCommon.Design.EnumPrintColor.LightGray:
                    return System.Drawing.Color.FromArgb(255, 192, 192, 192);
                case MLCommon.Design.EnumPrintColor.Gray:
                    return System.Drawing.Color.FromArgb(255, 128, 128, 128);
                case MLCommon.Design.EnumPrintColor.DarkGray:
                    return System.Drawing.Color.FromArgb(255, 64, 64, 64);
                default:
                    return System.Drawing.Color.Black;
            }
        }

        #endregion 図形関連

    #endregion コンバート処理
    }

}
