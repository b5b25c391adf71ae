/*
 * Builds printer command bytes for label elements by filling bracketed placeholders in command
 * text templates. Each create method for lines, rectangles and arcs gets a template from
 * GetCommand, fills rotation and position through ReplaceLocateCommand, fills its shape values,
 * and then encodes the text into bytes. The rectangle-based overloads first map a rectangle corner
 * through TransformPoint. Placeholder text goes through ReplaceBodyParam, which asks
 * GetBodyParamValue for a range-checked, formatted value and throws BodyCommandBuilderException
 * when that value comes back empty. ReplaceLocateCommand also writes position data into the SBPL
 * cache object and the pregenerated command, and uses the cache's CorrectedCoordinates flag so the
 * Y shift is applied only once per cache object.
 */
namespace TELRIVIA.MLV5.Common.Print
{
    using TELRIVIA.MLV5.Common.Design;
    using TELRIVIA.MLV5.Common.Design.Data;
    using TELRIVIA.MLV5.Common.File.Data;
    using TELRIVIA.MLV5.Common.Printer;
    using TELRIVIA.MLV5.Common.Variable;
    using System;
    using System.Linq;
    using System.Text;

    public partial class BodyCommandBuilder : CommandBuilder
    {
        /// <summary>
        /// <para>関数名：位置指定のコマンドを置換</para>
        /// <para>機能概要：位置指定のコマンドを置換を行います。</para>
        /// <para>引数　：eRotation = 文字列回転方向データ</para>
        /// <para>　　　：nLocateX = X座標</para>
        /// <para>　　　：nLocateY = Y座標</para>
        /// <para>　　　：oDesignSettings = ラベルレイアウトファイル設定情報</para>
        /// <para>　　　：sCommand = 置き換え対象のコマンド</para>
        /// <para>　　　：oSBPLCacheData = SBPLキャッシュ情報</para>
        /// <para>戻り値：なし</para>
        /// </summary>
        private void ReplaceLocateCommand(EnumRotation eRotation, int nLocateX, int nLocateY, DesignSettings oDesignSettings, ref string sCommand, ref SBPLCacheData oSBPLCacheData)
        {
            //バック印字の方向設定
            var enumRotation = eRotation;

            // When the sheet runs backward, the rotation written to the command is turned by 180
            // degrees. For example, Rotation90 becomes Rotation270, which GetRotateValue later
            // writes as "3". Only the local copy changes; eRotation keeps the design value.
            if (this.m_oPrintDetailSettings.SheetDirection == EnumSheetDirection.Backward)
            {
                switch (eRotation)
                {
                    case EnumRotation.Rotation0: enumRotation = EnumRotation.Rotation180; break;
                    case EnumRotation.Rotation90: enumRotation = EnumRotation.Rotation270; break;
                    case EnumRotation.Rotation180: enumRotation = EnumRotation.Rotation0; break;
                    case EnumRotation.Rotation270: enumRotation = EnumRotation.Rotation90; break;
                    // A rotation outside the four known values is passed on unchanged.
                    // GetRotateValue then returns an empty string, and ReplaceBodyParam throws on
                    // that if the template contains [Rotate].
                    default: break;
                }
            }

            //y座標補正
            if (oSBPLCacheData != null && oSBPLCacheData.CorrectedCoordinates == false)
            {
                // The null-conditional chain lets a missing layout file, design settings or sheet
                // settings skip the shift without an exception, but the cache flag below is still
                // set.
                var oSheetSettings = this.m_oLayoutFile?.DesignSettings?.SheetSettings;
                if (oSheetSettings != null)
                {
                    // The shift applies only to variable labels that have the invalid-height
                    // option on and that print forward. Backward printing keeps Y as designed.
                    if (oSheetSettings.IsVariableLabel && oSheetSettings.IsEnableVariableInvalidHeight && this.m_oPrintDetailSettings.SheetDirection == EnumSheetDirection.Forward)
                    {
                        // Worked example: a Y of 300 with a VariableInvalidHeight of 50 becomes
                        // 250. The shifted value is used for the point calculation, and it is also
                        // the value stored in the pregenerated command and the cache below.
                        nLocateY = nLocateY - this.m_oPrinter.PrinterInfo.Area.VariableInvalidHeight;
                    }
                }
                // The flag is set even when no subtraction happened, so later calls that pass the
                // same cache object skip this block. With a null cache the block never runs, so Y
                // is never shifted.
                oSBPLCacheData.CorrectedCoordinates = true;
            }

            // CalculatePoint gets the design rotation eRotation, not the backward-adjusted one.
            // Only the [Rotate] placeholder sees the flipped value.
            IntPoint oPoint = this.CalculatePoint(eRotation, nLocateX, nLocateY, oDesignSettings);

            // Each ReplaceBodyParam call does nothing when its placeholder is missing from the
            // template, so templates without a rotation or position slot pass through unchanged.
            this.ReplaceBodyParam("[Rotate]", ref sCommand, new object[] { enumRotation });
            // [Vertical] and [Horizontal] accept any value of zero or more, written without
            // padding. A negative calculated coordinate produces an empty value, and
            // ReplaceBodyParam throws on that.
            this.ReplaceBodyParam("[Vertical]", ref sCommand, new object[] { oPoint.Y });
            this.ReplaceBodyParam("[Horizontal]", ref sCommand, new object[] { oPoint.X });

            // The pregenerated command records the design rotation and the possibly shifted Y, not
            // the backward-adjusted rotation or the calculated printer point.
            if (this.IsPregenerate == true)
            {
                this.m_oPregeneratedCommand.Rotation = eRotation;
                this.m_oPregeneratedCommand.X = nLocateX;
                this.m_oPregeneratedCommand.Y = nLocateY;
            }

            // Cache data is stored only when previous-command reuse is on and a cache object
            // exists. It uses the same values as the pregenerated command.
            if(this.IsPreviousCommandDiversion == true 
               && oSBPLCacheData != null)
            {
                oSBPLCacheData.Rotation = eRotation;
                oSBPLCacheData.X = nLocateX;
                oSBPLCacheData.Y = nLocateY;
            }
        }

        /// <summary>
        /// <para>関数名：1文字あたりのピッチ、文字列拡張X方向、文字列拡張Y方向のコマンドを置換</para>
        /// <para>機能概要：1文字あたりのピッチ、文字列拡張X方向、文字列拡張Y方向のコマンドを置換を行います。</para>
        /// <para>引数　：nPitch = 1文字あたりのピッチ</para>
        /// <para>　　　：nExpandX = 文字列拡張X方向</para>
        /// <para>　　　：nExpandY = 文字列拡張Y方向</para>
        /// <para>　　　：sCommand = 置き換え対象のコマンド</para>
        /// <para>戻り値：なし</para>
        /// </summary>
        private void ReplacePitchEtxCommand(int nPitch, int nExpandX, int nExpandY, ref string sCommand)
        {
            #region コメント #
            //[Pitch]：1文字あたりのピッチ（LG11）
            //[ExpandX]：文字列拡張X方向（LG9‐1）
            //[ExpandY]：文字列拡張Y方向（LG9‐2）
            #endregion

            this.ReplaceBodyParam("[Pitch]", ref sCommand, new object[] { nPitch });
            // [Pitch] accepts 0 to 99, but the expansion values need 1 to 99. All three are
            // written as two zero-padded digits, so a pitch of 5 becomes "05" and an expansion of
            // 100 throws.
            this.ReplaceBodyParam("[ExpandX]", ref sCommand, new object[] { nExpandX });
            this.ReplaceBodyParam("[ExpandY]", ref sCommand, new object[] { nExpandY });
        }

        /// <summary>
        /// <para>関数名：連番印字のコマンドを置換</para>
        /// <para>機能概要：連番印字のコマンドを置換を行います。</para>
        /// <para>引数　：oSequencePrinterInfo = 連番印字プリンター情報</para>
        /// <para>　　　：sCommand = 置き換え対象のコマンド</para>
        /// <para>戻り値：なし</para>
        /// </summary>
        private void ReplaceCounterCommand(SequencePrinterInfo oSequencePrinterInfo, ref string sCommand)
        {
            #region コメント #
            //「[SameSheet]」同一数印刷数（LG34 下位2桁）
            //「[CountValue]」増減数値（LG35 下位5桁）
            //「[CounterLength]」文字列数（LG36 下位2桁）
            //「[InvalidLength]」ゼロ無効数（LG37 下位1桁）
            //「[DecimalHex]」10進／16進選択（LG3A）
            #endregion

            this.ReplaceBodyParam("[SameSheet]", ref sCommand, new object[] { oSequencePrinterInfo.Settings.SameValuePrintNumber });
            // [SameSheet] needs a value of at least 1. [CountValue] gets an explicit sign, so 3
            // becomes "+3" and -12 becomes "-12". An increment of zero produces an empty value,
            // and ReplaceBodyParam throws on it.
            this.ReplaceBodyParam("[CountValue]", ref sCommand, new object[] { oSequencePrinterInfo.Settings.Increments });
            // [CounterLength] must be at least 1, but [InvalidLength] on the next line may be
            // zero. Both are written without padding.
            this.ReplaceBodyParam("[CounterLength]", ref sCommand, new object[] { oSequencePrinterInfo.ValidateLength });
            this.ReplaceBodyParam("[InvalidLength]", ref sCommand, new object[] { oSequencePrinterInfo.InValidateLength });
            // The base type becomes "0" for decimal and "1" for hexadecimal through
            // GetDecimalHexValue. Any other value makes ReplaceBodyParam throw.
            this.ReplaceBodyParam("[DecimalHex]", ref sCommand, new object[] { oSequencePrinterInfo.Settings.BaseType });
        }

        /// <summary>
        /// <para>関数名：直線のコマンドを置換</para>
        /// <para>機能概要：直線のコマンドを置換を行います。</para>
        /// <para>引数　：nLineWidth = LineWidth</para>
        /// <para>　　　：nLineLength = LineLength</para>
        /// <para>　　　：sCommand = 置き換え対象のコマンド</para>
        /// <para>戻り値：なし</para>
        /// </summary>
        private void ReplaceLineCommand(int nLineWidth, int nLineLength, ref string sCommand)
        {
            #region コメント #
            //[LineWidth]：太線の幅
            //[LineLength]：直線の長さ
            #endregion

            this.ReplaceBodyParam("[LineWidth]", ref sCommand, new object[] { nLineWidth });
            // The width must be 1 to 99 and is written as two digits, while the length only has to
            // be at least 1 and is written unpadded. Width 3 and length 250 give "03" and "250".
            this.ReplaceBodyParam("[LineLength]", ref sCommand, new object[] { nLineLength });
        }

        /// <summary>
        /// <para>関数名：四角のコマンドを置換</para>
        /// <para>機能概要：四角のコマンドを置換を行います。</para>
        /// <para>引数　：nLineWidthY = LineWidthY</para>
        /// <para>　　　：nLineWidthX = LineWidthX</para>
        /// <para>　　　：nLineLengthY = LineLengthY</para>
        /// <para>　　　：nLineLengthX = LineLengthX</para>
        /// <para>　　　：sCommand = 置き換え対象のコマンド</para>
        /// <para>戻り値：なし</para>
        /// </summary>
        private void ReplaceRectangeCommand(int nLineWidthY, int nLineWidthX, int nLineLengthY, int nLineLengthX, ref string sCommand)
        {
            #region コメント #
            //[LineWidthY]：水平線の幅
            //[LineWidthX]：垂直線の幅
            //[LineLengthY]：垂直線の長さ
            //[LineLengthX]：水平線の長さ
            #endregion

            this.ReplaceBodyParam("[LineWidthY]", ref sCommand, new object[] { nLineWidthX });
            this.ReplaceBodyParam("[LineWidthX]", ref sCommand, new object[] { nLineWidthY });
            // The rectangle lengths follow the same rules as a line length: at least 1, no upper
            // bound, no padding. The rectangle widths are limited to 1 to 99 and written as two
            // digits.
            this.ReplaceBodyParam("[LineLengthY]", ref sCommand, new object[] { nLineLengthY });
            this.ReplaceBodyParam("[LineLengthX]", ref sCommand, new object[] { nLineLengthX });
        }

        /// <summary>
        /// <para>関数名：円弧のコマンドを置換</para>
        /// <para>機能概要：円弧のコマンドを置換を行います。</para>
        /// <para>引数　：nRadius = Radius</para>
        /// <para>　　　：nArcLineWidth = ArcLineWidth</para>
        /// <para>　　　：eArcType = ArcType</para>
        /// <para>　　　：ePrintColor = ArcGrayscale</para>
        /// <para>　　　：sCommand = 置き換え対象のコマンド</para>
        /// <para>戻り値：なし</para>
        /// </summary>
        private void ReplaceCircleCommand(int nRadius, int nArcLineWidth, EnumArc eArcType, EnumPrintColor ePrintColor, ref string sCommand)
        {
            #region コメント #
            //[Radius]：半径
            //[ArcLineWidth]：円弧の線幅
            //[ArcType]：円弧のタイプ
            //[ArcGrayscale]：円弧の濃度
            #endregion

            this.ReplaceBodyParam("[Radius]", ref sCommand, new object[] { nRadius });
            // [Radius] and [ArcLineWidth] must each be at least 1. The arc type and the print
            // color are turned into command values by GetArcTypeValue and GetGrayscaleValue.
            this.ReplaceBodyParam("[ArcLineWidth]", ref sCommand, new object[] { nArcLineWidth });
            this.ReplaceBodyParam("[ArcType]", ref sCommand, new object[] { eArcType });
            this.ReplaceBodyParam("[ArcGrayscale]", ref sCommand, new object[] { ePrintColor });
        }

        /// <summary>
        /// <para>関数名：グラフィック印字のコマンドを置換</para>
        /// <para>機能概要：グラフィック印字のコマンドを置換を行います。</para>
        /// <para>引数　：nWidth = GraphicWidth</para>
        /// <para>　　　：nHeight = GraphicHeight</para>
        /// <para>　　　：oBitmap = Bitmap</para>
        /// <para>　　　：sCommand = 置き換え対象のコマンド</para>
        /// <para>戻り値：byte[]</para>
        /// </summary>
        private byte[] ConvertGraphicCommand(int nWidth, int nHeight, byte[] oBitmap, ref string sCommand)
        {
            #region コメント #
            //[GraphicWidth]：グラフィックの横方向のドット数
            //[GraphicHeight]：グラフィックの縦方向のドット数
            //[Bitmap]：グラフィックのビットマップイメージ
            #endregion

            // コマンドを置換
            this.ReplaceBodyParam("[GraphicWidth]", ref sCommand, new object[] { nWidth });
            // Graphic width and height must be 1 to 999 and are written as three zero-padded
            // digits, so 64 becomes "064". Both are replaced as text before the command is turned
            // into bytes.
            this.ReplaceBodyParam("[GraphicHeight]", ref sCommand, new object[] { nHeight });

            // The bitmap is raw bytes, so it cannot go through string replacement. The text is
            // encoded first, and the bitmap is spliced into the resulting byte array.
            var oReturn = this.m_oAscIIEncoding.Encoding.GetBytes(sCommand);

            // The character index of [Bitmap] in the string is used as a byte offset. It matches
            // the position in the encoded array when every character before the placeholder
            // encodes to exactly one byte.
            int nBitmap = sCommand.IndexOf("[Bitmap]");
            if (nBitmap >= 0)
            {
                // ReplaceByteData is given the placeholder's offset and length, so the eight
                // placeholder bytes are the span that the bitmap data takes over.
                oReturn = this.ReplaceByteData(oReturn, nBitmap, "[Bitmap]".Length, oBitmap);
            }

            // When the template has no [Bitmap] placeholder, the encoded text is returned without
            // any bitmap data.
            return oReturn;
        }

        /// <summary>
        /// <para>関数名：垂直線のコマンド作成</para>
        /// <para>機能概要：垂直線のコマンドを作成を行います。</para>
        /// <para>引数　：eRotation = 文字列回転方向データ</para>
        /// <para>　　　：nLocateX = X座標</para>
        /// <para>　　　：nLocateY = Y座標</para>
        /// <para>　　　：nStrokeThickness = 線の太さ</para>
        /// <para>　　　：nLineLength = 線の長さ</para>
        /// <para>　　　：ePrintColor = 印字色</para>
        /// <para>　　　：oDesignSettings = デザイン設定情報</para>
        /// <para>　　　：oSBPLCacheData = SBPLキャッシュ情報</para>
        /// <para>戻り値：byte[]</para>
        /// </summary>
        private byte[] CreateVerticalLineCommand(EnumRotation eRotation, int nLocateX, int nLocateY, int nStrokeThickness, int nLineLength, EnumPrintColor ePrintColor, DesignSettings oDesignSettings, ref SBPLCacheData oSBPLCacheData)
        {
            //コマンドを取得
            string sCommand = this.GetCommand("VerticalLine", null, new ReplaceAnyCommandParam { TwoColor = (ePrintColor == EnumPrintColor.Red) }, ref oSBPLCacheData);

            //位置指定のコマンドを置換
            this.ReplaceLocateCommand(eRotation, nLocateX, nLocateY, oDesignSettings, ref sCommand, ref oSBPLCacheData);

            //直線のコマンドを置換
            this.ReplaceLineCommand(nStrokeThickness, nLineLength, ref sCommand);

            // The two-color variant of the template is chosen only for red print color. The final
            // text is turned into bytes with the builder's ASCII encoding object.
            return this.m_oAscIIEncoding.Encoding.GetBytes(sCommand);
        }

        /// <summary>
        /// <para>関数名：垂直線のコマンド作成</para>
        /// <para>機能概要：垂直線のコマンドを作成を行います。</para>
        /// <para>引数　：eRotation = 文字列回転方向データ</para>
        /// <para>　　　：oBasePoint = 垂直線追加座標</para>
        /// <para>　　　：oRect = 垂直線</para>
        /// <para>　　　：ePrintColor = 印字色</para>
        /// <para>　　　：oDesignSettings = デザイン設定情報</para>
        /// <para>　　　：oSBPLCacheData = SBPLキャッシュ情報</para>
        /// <para>戻り値：byte[]</para>
        /// </summary>
        private byte[] CreateVerticalLineCommand(EnumRotation eRotation, IntPoint oBasePoint, IntRect oRect, EnumPrintColor ePrintColor, DesignSettings oDesignSettings, ref SBPLCacheData oSBPLCacheData)
        {
            // The rectangle's top-left corner is mapped from the base point using the element
            // rotation. The mapped point becomes the line's printer position.
            IntPoint oLocatePoint = TransformPoint(eRotation, oBasePoint, new IntPoint(oRect.X, oRect.Y));

            // For a vertical line, the rectangle width is passed as the stroke thickness and the
            // height as the line length.
            return this.CreateVerticalLineCommand(eRotation, oLocatePoint.X, oLocatePoint.Y, oRect.Width, oRect.Height, ePrintColor, oDesignSettings, ref oSBPLCacheData);
        }

        /// <summary>
        /// <para>関数名：水平線のコマンド作成</para>
        /// <para>機能概要：水平線のコマンドを作成を行います。</para>
        /// <para>引数　：eRotation = 文字列回転方向データ</para>
        /// <para>　　　：nLocateX = X座標</para>
        /// <para>　　　：nLocateY = Y座標</para>
        /// <para>　　　：nStrokeThickness = 線の太さ</para>
        /// <para>　　　：nLineLength = 線の長さ</para>
        /// <para>　　　：ePrintColor = 印字色</para>
        /// <para>　　　：oDesignSettings = デザイン設定情報</para>
        /// <para>　　　：oSBPLCacheData = SBPLキャッシュ情報</para>
        /// <para>戻り値：byte[]</para>
        /// </summary>
        private byte[] CreateHorizontalLineCommand(EnumRotation eRotation, int nLocateX, int nLocateY, int nStrokeThickness, int nLineLength, EnumPrintColor ePrintColor, DesignSettings oDesignSettings, ref SBPLCacheData oSBPLCacheData)
        {
            //コマンドを取得
            string sCommand = this.GetCommand("HorizontalLine", null, new ReplaceAnyCommandParam { TwoColor = (ePrintColor == EnumPrintColor.Red) }, ref oSBPLCacheData);

            //位置指定のコマンドを置換
            this.ReplaceLocateCommand(eRotation, nLocateX, nLocateY, oDesignSettings, ref sCommand, ref oSBPLCacheData);

            //直線のコマンドを置換
            this.ReplaceLineCommand(nStrokeThickness, nLineLength, ref sCommand);

            return this.m_oAscIIEncoding.Encoding.GetBytes(sCommand);
        }

        /// <summary>
        /// <para>関数名： 水平線のコマンド作成</para>
        /// <para>機能概要：水平線のコマンドを作成を行います。</para>
        /// <para>引数　：eRotation = 文字列回転方向データ</para>
        /// <para>　　　：oBasePoint = 水平線追加座標</para>
        /// <para>　　　：oRect = 水平線</para>
        /// <para>　　　：ePrintColor = 印字色</para>
        /// <para>　　　：oDesignSettings = デザイン設定情報</para>
        /// <para>　　　：oSBPLCacheData = SBPLキャッシュ情報</para>
        /// <para>戻り値：byte[]</para>
        /// </summary>
        private byte[] CreateHorizontalLineCommand(EnumRotation eRotation, IntPoint oBasePoint, IntRect oRect, EnumPrintColor ePrintColor, DesignSettings oDesignSettings, ref SBPLCacheData oSBPLCacheData)
        {
            IntPoint oLocatePoint = TransformPoint(eRotation, oBasePoint, new IntPoint(oRect.X, oRect.Y));

            // For a horizontal line, the rectangle height is passed as the stroke thickness and
            // the width as the line length. This is the reverse of the vertical overload, so each
            // line's thickness comes from its short side.
            return this.CreateHorizontalLineCommand(eRotation, oLocatePoint.X, oLocatePoint.Y, oRect.Height, oRect.Width, ePrintColor, oDesignSettings, ref oSBPLCacheData);
        }

        /// <summary>
        /// <para>関数名：四角のコマンド作成</para>
        /// <para>機能概要：四角のコマンドを作成を行います。</para>
        /// <para>引数　：eRotation = 文字列回転方向データ</para>
        /// <para>　　　：nLocateX = X座標</para>
        /// <para>　　　：nLocateY = Y座標</para>
        /// <para>　　　：nLineWidthY = 水平線の幅</para>
        /// <para>　　　：nLineWidthX = 垂直線の幅</para>
        /// <para>　　　：nLineLengthY = 垂直線の長さ</para>
        /// <para>　　　：nLineLengthX = 水平線の長さ</para>
        /// <para>　　　：ePrintColor = 印字色</para>
        /// <para>　　　：oDesignSettings = デザイン設定情報</para>
        /// <para>　　　：oSBPLCacheData = SBPLキャッシュ情報</para>
        /// <para>戻り値：byte[]</para>
        /// </summary>
        private byte[] CreateRectangleCommand(EnumRotation eRotation, int nLocateX, int nLocateY, int nLineWidthY, int nLineWidthX, int nLineLengthY, int nLineLengthX, EnumPrintColor ePrintColor, DesignSettings oDesignSettings, ref SBPLCacheData oSBPLCacheData)
        {
            //コマンドを取得
            string sCommand = this.GetCommand("Rectangle", null, new ReplaceAnyCommandParam { TwoColor = (ePrintColor == EnumPrintColor.Red) }, ref oSBPLCacheData);

            //位置指定のコマンドを置換
            this.ReplaceLocateCommand(eRotation, nLocateX, nLocateY, oDesignSettings, ref sCommand, ref oSBPLCacheData);

            //四角のコマンドを置換
            this.ReplaceRectangeCommand(nLineWidthY, nLineWidthX, nLineLengthY, nLineLengthX, ref sCommand);

            // The rectangle's line widths and lengths are filled only after the position, through
            // ReplaceRectangeCommand. The text is then encoded the same way as for the line
            // commands.
            return this.m_oAscIIEncoding.Encoding.GetBytes(sCommand);
        }

        /// <summary>
        /// <para>関数名：円弧のコマンド作成</para>
        /// <para>機能概要：円弧のコマンドを作成を行います。</para>
        /// <para>引数　：eRotation = 文字列回転方向データ</para>
        /// <para>　　　：nLocateX = X座標</para>
        /// <para>　　　：nLocateY = Y座標</para>
        /// <para>　　　：nRadius = 半径</para>
        /// <para>　　　：nArcLineWidth = 円弧の線幅</para>
        /// <para>　　　：eArcType = 円弧のタイプ</para>
        /// <para>　　　：ePrintColor = 印字色</para>
        /// <para>　　　：oDesignSettings = デザイン設定情報</para>
        /// <para>　　　：oSBPLCacheData = SBPLキャッシュ情報</para>
        /// <para>戻り値：byte[]</para>
        /// </summary>
        private byte[] CreateArcCommand(EnumRotation eRotation, int nLocateX, int nLocateY, int nRadius, int nArcLineWidth, EnumArc eArcType, EnumPrintColor ePrintColor, DesignSettings oDesignSettings, ref SBPLCacheData oSBPLCacheData)
        {
            //コマンドを取得
            string sCommand = this.GetCommand("Arc", null, new ReplaceAnyCommandParam { TwoColor = (ePrintColor == EnumPrintColor.Red) }, ref oSBPLCacheData);

            //位置指定のコマンドを置換
            this.ReplaceLocateCommand(eRotation, nLocateX, nLocateY, oDesignSettings, ref sCommand, ref oSBPLCacheData);

            //円弧コマンドの置換
            this.ReplaceCircleCommand(nRadius, nArcLineWidth, eArcType, ePrintColor, ref sCommand);

            // The print color goes into the template selection, as in the other shapes. It is also
            // written into the command itself as [ArcGrayscale].
            return this.m_oAscIIEncoding.Encoding.GetBytes(sCommand);
        }

        /// <summary>
        /// <para>関数名：円弧のコマンド作成</para>
        /// <para>機能概要：円弧のコマンドを作成を行います。</para>
        /// <para>引数　：eRotation = 文字列回転方向データ</para>
        /// <para>　　　：oBasePoint = 円弧追加座標</para>
        /// <para>　　　：oRect = 円弧の範囲</para>
        /// <para>　　　：nRadius = 半径</para>
        /// <para>　　　：nBorderThickness = 枠線の太さ</para>
        /// <para>　　　：eArcType = 円弧のタイプ</para>
        /// <para>　　　：ePrintColor = 印字色</para>
        /// <para>　　　：oDesignSettings = デザイン設定情報</para>
        /// <para>　　　：oSBPLCacheData = SBPLキャッシュ情報</para>
        /// <para>戻り値：byte[]</para>
        /// </summary>
        private byte[] CreateArcCommand(EnumRotation eRotation, IntPoint oBasePoint, IntRect oRect, int nRadius, int nBorderThickness, EnumArc eArcType, EnumPrintColor ePrintColor, DesignSettings oDesignSettings, ref SBPLCacheData oSBPLCacheData)
        {
            // Both offsets start at zero. An arc type not listed in the switch therefore anchors
            // at the rectangle corner with no shift.
            int nWidthAdd = 0;
            int nHeightAdd = 0;

            switch (eArcType)
            {
                case EnumArc.UpperLeftQuadrant:
                // Each arc type moves the anchor off the bounding box corner by the radius.
                // Upper-left, upper, left and full-circle types add the radius on both axes,
                // upper-right and right add it on one axis, lower-left and lower on the other. Any
                // other type keeps the box corner.
                case EnumArc.UpperSemicircle:
                case EnumArc.LeftSemicircle:
                case EnumArc.FullCircle:
                    nWidthAdd = nRadius;
                    nHeightAdd = nRadius;
                    break;

                case EnumArc.UpperRightQuadrant:
                case EnumArc.RightSemicircle:
                    nWidthAdd = nRadius;
                    break;

                case EnumArc.LowerLeftQuadrant:
                case EnumArc.LowerSemicircle:
                    nHeightAdd = nRadius;
                    break;
            }

            // The radius offsets are added to the rectangle corner before it is mapped from the
            // base point with the element rotation.
            IntPoint oLocatePoint = TransformPoint(eRotation, new IntPoint(oBasePoint.X, oBasePoint.Y), new IntPoint(oRect.X + nHeightAdd, oRect.Y + nWidthAdd));

            // The border thickness from the design is passed on as the arc's line width.
            return this.CreateArcCommand(eRotation, oLocatePoint.X, oLocatePoint.Y, nRadius, nBorderThickness, eArcType, ePrintColor, oDesignSettings, ref oSBPLCacheData);
        }

        /// <summary>
        /// <para>関数名：本体コマンド置換処理</para>
        /// <para>機能概要：本体コマンド置換処理を行います。</para>
        /// <para>引数　：sBodyParam = [Body〜]（最大45バイト）</para>
        /// <para>　　　：sCommand = コマンド</para>
        /// <para>　　　：oParam = 置換値</para>
        /// <para>　　　：oEncoding = エンコード形式</para>
        /// <para>戻り値：なし</para>
        /// </summary>
        private void ReplaceBodyParam(string sBodyParam, ref string sCommand, object[] oParam, Encoding oEncoding = null)
        {
            // A template without the placeholder is left as it is. A missing slot is never an
            // error, so a caller can replace values a template does not use.
            if (!sCommand.Contains(sBodyParam))
            {
                return;
            }

            // GetBodyParamValue returns an empty string for any failed type, count or range check,
            // and for any placeholder name it does not know.
            var sBodyParamValue = GetBodyParamValue(sBodyParam, oParam, oEncoding);

            // An empty value is always treated as invalid input. This includes text values such as
            // [Explanation] when the caller passes an empty string.
            if (string.IsNullOrEmpty(sBodyParamValue))
            {
                throw new BodyCommandBuilderException(string.Format("E_ReplaceBodyParm", sBodyParam));
            }

            // String.Replace swaps every occurrence of the placeholder, so one call fills every
            // copy of the same slot in the template.
            sCommand = sCommand.Replace(sBodyParam, sBodyParamValue);
        }

        /// <summary>
        /// <para>関数名：本体コマンド置換時の置換値取得処理</para>
        /// <para>機能概要：本体コマンド置換時の置換値取得処理を行います。</para>
        /// <para>引数　：sBodyParam = [Body〜]（最大45バイト）</para>
        /// <para>　　　：oParam = 置換値</para>
        /// <para>　　　：oEncoding          = エンコード形式</para>
        /// <para>戻り値：string</para>
        /// </summary>
        private string GetBodyParamValue(string sBodyParam, object[] oParam, Encoding oEncoding)
        {
            // Each case checks the count and type of the values it is given, and usually a numeric
            // range, before formatting. For most cases a failed check ends in the empty return at
            // the bottom.
            switch (sBodyParam)
            {
                case "[Rotate]":
                    // Rotation is valid only as one EnumRotation value and is mapped to "0" to "3"
                    // by GetRotateValue.
                    if (oParam.Length == 1 && oParam[0] is EnumRotation)
                    {
                        return this.GetRotateValue((EnumRotation)oParam[0]);
                    }
                    break;

                case "[ReverseWidth]":
                case "[ReverseHeight]":
                case "[Radius]":
                case "[ArcLineWidth]":
                case "[SameSheet]":
                case "[CounterLength]":
                case "[SideLength]":
                case "[TriangleLineWidth]":
                case "[BaseLength]":
                case "[LineLength]":
                case "[LineLengthX]":
                case "[LineLengthY]":
                    // These sizes and counts must be at least 1 and have no upper limit. They are
                    // written in plain decimal, so 250 becomes "250" and 0 is rejected.
                    if (oParam.Length == 1 && oParam[0] is int && 1 <= (int)oParam[0])
                    {
                        return string.Format("{0}", (int)oParam[0]);
                    }
                    break;

                case "[Pitch]":
                    if (oParam.Length == 1 && oParam[0] is int && 0 <= (int)oParam[0] && (int)oParam[0] <= 99)
                    {
                        return string.Format("{0:D2}", (int)oParam[0]);
                    }
                    break;

                case "[ExpandX]":
                case "[ExpandY]":
                case "[BarExpand]":
                case "[NarrowSpace]":
                case "[WideSpace]":
                case "[NarrowBar]":
                case "[WideBar]":
                case "[ModuleWidth]":
                case "[ModuleHeight]":
                case "[CellSizeX]":
                case "[CellSizeY]":
                case "[CellSize]":
                    // These codes take 1 to 99, written as two digits. For example, 7 becomes
                    // "07".
                    if (oParam.Length == 1 && oParam[0] is int && 1 <= (int)oParam[0] && (int)oParam[0] <= 99)
                    {
                        return string.Format("{0:D2}", (int)oParam[0]);
                    }
                    break;

                case "[Version]":
                    // [Version] allows 0 as well as 1 to 40. For example, 0 becomes "00" and 41 is
                    // rejected.
                    if (oParam.Length == 1 && oParam[0] is int && (0 <= (int)oParam[0] && (int)oParam[0] <= 40))
                    {
                        return string.Format("{0:D2}", (int)oParam[0]);
                    }
                    break;

                case "[Vertical]":
                case "[Horizontal]":
                case "[Newline]":
                case "[InvalidLength]":
                    // These values allow zero, unlike the sizes above, and are written without
                    // padding.
                    if (oParam.Length == 1 && oParam[0] is int && 0 <= (int)oParam[0])
                    {
                        return string.Format("{0}", (int)oParam[0]);
                    }
                    break;

                case "[CountValue]":
                    // Zero fails both sign checks and falls through to the empty return, so a
                    // counter step of zero always makes ReplaceBodyParam throw.
                    if (oParam.Length == 1 && oParam[0] is int)
                    {
                        var nValue = Math.Abs((int)oParam[0]);
                        if (0 < (int)oParam[0])
                        {
                            return string.Format("+{0}", nValue);
                        }
                        else if ((int)oParam[0] < 0)
                        {
                            return string.Format("-{0}", nValue);
                        }
                    }
                    break;

                case "[DecimalHex]":
                    if (oParam.Length == 1 && oParam[0] is EnumSequenceBaseType)
                    {
                        return this.GetDecimalHexValue((EnumSequenceBaseType)oParam[0]);
                    }
                    break;

                case "[Smoothing]":
                    if (oParam.Length == 1 && oParam[0] is bool)
                    {
                        // Booleans become "1" for true and "0" for false. [Truncate] below uses
                        // the same rule.
                        return (bool)oParam[0] ? "1" : "0";
                    }
                    break;

                case "[Width]":
                case "[Height]":
                    // [Width] and [Height] need at least 24, but the multi-scalable sizes below
                    // need only 20. Both are written as three digits, so 50 becomes "050".
                    if (oParam.Length == 1 && oParam[0] is int && 24 <= (int)oParam[0] && (int)oParam[0] <= 999)
                    {
                        return string.Format("{0:D3}", (int)oParam[0]);
                    }
                    break;

                case "[MuliScalableWidth]":
                case "[MuliScalableHeight]":
                    if (oParam.Length == 1 && oParam[0] is int && 20 <= (int)oParam[0] && (int)oParam[0] <= 999)
                    {
                        return string.Format("{0:D3}", (int)oParam[0]);
                    }
                    break;

                case "[Decoration]":
                    if (oParam.Length == 1 && oParam[0] is EnumOutlineShape)
                    {
                        return this.GetDecorationValue((EnumOutlineShape)oParam[0]);
                    }
                    break;

                case "[BarHeight]":
                case "[GraphicWidth]":
                case "[GraphicHeight]":
                    if (oParam.Length == 1 && oParam[0] is int && 1 <= (int)oParam[0] && (int)oParam[0] <= 999)
                    {
                        return string.Format("{0:D3}", (int)oParam[0]);
                    }
                    break;

                case "[Description]":
                    if (oParam.Length == 1 && oParam[0] is string)
                    {
                        // A null or empty model name is rejected. Otherwise the first description
                        // font whose model name matches exactly supplies the command text, and no
                        // match leaves the value empty.
                        if (string.IsNullOrEmpty(oParam[0].ToString()) == false)
                        {
                            var descriptionPrinterFont = this.m_oPrinter.PrinterInfo.DescriptionFonts
                                                      .Where(oFont => oFont.FontBasic.Model == oParam[0].ToString())
                                                      .Select(oFont => oFont.Item as PrinterFont)
                                                      .FirstOrDefault();
                            if (descriptionPrinterFont != null)
                            {
                                return descriptionPrinterFont.DescriptionCommand;
                            }
                        }
                    }
                    break;

                case "[Explanation]":
                    if (oParam.Length == 1 && oParam[0] is string)
                    {
                        // The text is passed through without checks other than its type.
                        // ReplaceBodyParam still throws if the text is empty.
                        return oParam[0].ToString();
                    }
                    break;

                case "[Code93DataLength]":
                    if (oParam.Length == 1 && oParam[0] is string)
                    {
                        // GetDataLength measures the text. Only lengths of 1 to 99 are accepted,
                        // written as two digits.
                        var nDataLength = this.GetDataLength((string)oParam[0]);
                        if (1 <= nDataLength && nDataLength <= 99)
                        {
                            return string.Format("{0:D2}", nDataLength);
                        }
                    }
                    break;

                case "[StartCode]":
                    if (oParam.Length == 1 && oParam[0] is EnumCharSet)
                    {
                        return this.GetStartCodeValue((EnumCharSet)oParam[0]);
                    }
                    break;

                case "[DescriptionPos]":
                    if (oParam.Length == 1 && oParam[0] is EnumAddCharDescription)
                    {
                        return this.GetDescriptionPosValue((EnumAddCharDescription)oParam[0]);
                    }
                    break;

                case "[Segment]":
                    if (oParam.Length == 1 && oParam[0] is int)
                    {
                        int nSegment = (int)oParam[0];
                        // Only even segment counts from 2 to 22 are accepted. For example, 6
                        // becomes "06", while 7 or 24 are rejected.
                        if (2 <= nSegment && nSegment <= 22 && nSegment % 2 == 0)
                        {
                            return string.Format("{0:D2}", nSegment);
                        }
                    }
                    break;

                case "[SecurityLevel]":
                    if (oParam.Length == 1 && oParam[0] is int && 0 <= (int)oParam[0] && (int)oParam[0] <= 9)
                    {
                        return string.Format("{0:D1}", (int)oParam[0]);
                    }
                    break;

                case "[DataCodeword]":
                    if (oParam.Length == 2 && oParam[0] is bool && oParam[1] is int)
                    {
                        bool bOptional = (bool)oParam[0];
                        int nDataCodeword = (int)oParam[1];

                        // When the value is optional, the given number is ignored and "00" is
                        // written. Otherwise the number must be 1 to 30.
                        if (bOptional)
                        {
                            nDataCodeword = 0;
                        }
                        else if (nDataCodeword < 1 || 30 < nDataCodeword)
                        {
                            break;
                        }

                        return string.Format("{0:D2}", nDataCodeword);
                    }
                    break;

                case "[MicroPdfDataCodeword]":
                    if (oParam.Length == 1 && oParam[0] is int && 1 <= (int)oParam[0] && (int)oParam[0] <= 9)
                    {
                        return string.Format("{0:D1}", (int)oParam[0]);
                    }
                    break;

                case "[SymbolLines]":
                    if (oParam.Length == 2 && oParam[0] is bool && oParam[1] is int)
                    {
                        bool bOptional = (bool)oParam[0];
                        int nSymbolLines = (int)oParam[1];

                        // As with [DataCodeword], an optional value writes "00". A fixed value
                        // must be 3 to 99.
                        if (bOptional)
                        {
                            nSymbolLines = 0;
                        }
                        else if (nSymbolLines < 3 || 99 < nSymbolLines)
                        {
                            break;
                        }

                        return string.Format("{0:D2}", nSymbolLines);
                    }
                    break;

                case "[Truncate]":
                    if (oParam.Length == 1 && oParam[0] is bool)
                    {
                        return (bool)oParam[0] ? "1" : "0";
                    }
                    break;

                case "[CellNumber]":
                case "[CellLines]":
                    if (oParam.Length == 1 && oParam[0] is int && 0 <= (int)oParam[0] && (int)oParam[0] <= 999)
                    {
                        return string.Format("{0:D3}", (int)oParam[0]);
                    }
                    break;

                case "[ErrorCollectionLevel]":
                    if (oParam.Length == 1 && oParam[0] is EnumErrorCorrectionLevel)
                    {
                        return this.GetErrorCorrectionLevelValue((EnumErrorCorrectionLevel)oParam[0]);
                    }
                    break;

                case "[MicroQRErrorCollectionLevel]":
                    if (oParam.Length == 1 && oParam[0] is EnumMicroQRErrorCorrectionLevel)
                    {
                        return this.GetMicroQRErrorCorrectionLevelValue((EnumMicroQRErrorCorrectionLevel)oParam[0]);
                    }
                    break;

                case "[RMQRErrorCollectionLevel]":
                    if (oParam.Length == 1 && oParam[0] is EnumRMQRErrorCorrectionLevel)
                    {
                        return this.GetRMQRErrorCorrectionLevelValue((EnumRMQRErrorCorrectionLevel)oParam[0]);
                    }
                    break;

                case "[RowFixed]":
                    // Unlike the other cases, the value count is not checked here. The range rule
                    // is left to CheckRowFixedValue, and a failed check returns an empty value
                    // directly.
                    if (oParam[0] is int)
                    {
                        if (this.CheckRowFixedValue((int)oParam[0]))
                        {
                            return string.Format("{0:D2}", (int)oParam[0]);
                        }
                        else
                        {
                            return string.Empty;
                        }
                    }
                    break;

                case "[DataMode]":
                case "[CipherDataMode]":
                    if (oParam.Length == 1 && oParam[0] is EnumInputMode)
                    {
                        return this.GetDataModeValue((EnumInputMode)oParam[0]);
                    }
                    break;

                case "[CipherKey]":
                    if (oParam.Length == 1 && oParam[0] is string)
                    {
                        var sKey = oParam[0].ToString();

                        // The key must be exactly 16 characters and pass LibString.IsHexString. It
                        // is returned as given, without any change of case.
                        if (sKey.Length == 16 && LibString.IsHexString(sKey))
                        {
                            return sKey;
                        }
                    }
                    break;

                case "[CipherLength]":
                case "[VerticalStart]":
                case "[VerticalEnd]":
                    // These values take 1 to 9999, written as four digits. For example, 12 becomes
                    // "0012".
                    if (oParam.Length == 1 && oParam[0] is int && 1 <= (int)oParam[0] && (int)oParam[0] <= 9999)
                    {
                        return string.Format("{0:D4}", (int)oParam[0]);
                    }
                    break;

                case "[Mode]":
                    if (oParam.Length == 1 && oParam[0] is EnumMAXICodeMode)
                    {
                        return this.GetModeValue((EnumMAXICodeMode)oParam[0]);
                    }
                    break;

                case "[ServiceClass]":
                case "[CountryCode]":
                    if (oParam.Length == 1 && oParam[0] is int && 1 <= (int)oParam[0] && (int)oParam[0] <= 999)
                    {
                        return string.Format("{0:D3}", (int)oParam[0]);
                    }
                    break;

                case "[PostCode]":
                    if (oParam.Length == 2 && oParam[0] is EnumMAXICodeMode && oParam[1] is string)
                    {
                        // The second value is the postcode text. It is checked against the mode
                        // given first. Any mode other than numeric or alphanumeric delivery is
                        // rejected.
                        var eMode = (EnumMAXICodeMode)oParam[0];
                        var sPostCode = oParam[1].ToString();

                        // Numeric delivery mode takes a postcode of up to nine characters that parses as a
                        // decimal. It is then rewritten with decimal.ToString, which uses the
                        // current culture. Other text is rejected.
                        if (eMode == EnumMAXICodeMode.Delivery_Numeric && sPostCode.Length <= 9)
                        {
                            decimal decNull;
                            if (decimal.TryParse(sPostCode, out decNull))
                            {
                                return decNull.ToString();
                            }
                        }
                        else if (eMode == EnumMAXICodeMode.Delivery_AlphaNumeric && sPostCode.Length == 6)
                        {
                            return sPostCode;
                        }
                    }
                    break;

                case "[DataLength]":
                    if (oParam.Length == 1 && oParam[0] is string)
                    {
                        int nDataLength;

                        // The length is counted with the routine for the encoding that is passed
                        // in. A null or unlisted encoding falls back to GetDataLength. The result
                        // must be 1 to 9999 and is written as four digits.
                        if (oEncoding == Encoding.GetEncoding("shift_jis"))
                        {
                            nDataLength = this.GetDataLengthShiftJIS((string)oParam[0]);
                        }
                        else if (oEncoding == Encoding.GetEncoding("IBM00858"))
                        {
                            nDataLength = this.GetDataLengthIBM00858((string)oParam[0]);
                        }
                        else if (oEncoding == Encoding.UTF8)
                        {
                            nDataLength = this.GetDataLengthUTF8((string)oParam[0]);
                        }
                        else
                        {
                            nDataLength = this.GetDataLength((string)oParam[0]);
                        }

                        if (1 <= nDataLength && nDataLength <= 9999)
                        {
                            return string.Format("{0:D4}", nDataLength);
                        }
                    }
                    break;

                case "[DataLengthDataMatrix]":
                    if (oParam.Length == 2 && oParam[0] is string && oParam[1] is int)
                    {
                        int nDataLength = this.GetDataLength((string)oParam[0]);
                        int nMax = (int)oParam[1];
                        // The second value is a minimum: the larger of it and the measured length
                        // is used. For example, data of length 5 with a minimum of 10 gives
                        // "0010".
                        if (nMax > nDataLength)
                        {
                            nDataLength = nMax;
                        }

                        if (1 <= nDataLength && nDataLength <= 9999)
                        {
                            return string.Format("{0:D4}", nDataLength);
                        }
                    }
                    break;

                case "[DataLengthGS1DataMatrix]":
                    if (oParam.Length == 2 && oParam[0] is string && oParam[1] is int)
                    {
                        // Data長＋(^MG+^FD...^FS)の2文字＝＋2文字
                        int nDataLength = this.GetDataLength((string)oParam[0]) + 2;
                        // After the two extra characters are added, the same minimum rule as plain
                        // Data Matrix applies. For example, data of length 8 gives 10, and with a
                        // minimum of 6 that is written as "0010".
                        int nMax = (int)oParam[1];
                        if (nMax > nDataLength)
                        {
                            nDataLength = nMax;
                        }

                        if (1 <= nDataLength && nDataLength <= 9999)
                        {
                            return string.Format("{0:D4}", nDataLength);
                        }
                    }
                    break;

                case "[LineWidth]":
                case "[LineWidthX]":
                case "[LineWidthY]":
                    // Widths for lines and rectangles take 1 to 99 and are written as two digits.
                    if (oParam.Length == 1 && oParam[0] is int && 1 <= (int)oParam[0] && (int)oParam[0] <= 99)
                    {
                        return string.Format("{0:D2}", (int)oParam[0]);
                    }
                    break;

                case "[ArcType]":
                    if (oParam.Length == 1 && oParam[0] is EnumArc)
                    {
                        return this.GetArcTypeValue((EnumArc)oParam[0]);
                    }
                    break;

                case "[ArcGrayscale]":
                case "[TriangleGrayscale]":
                    if (oParam.Length == 1 && oParam[0] is EnumPrintColor)
                    {
                        // Arc and triangle densities both come from GetGrayscaleValue, which
                        // converts the print color.
                        return this.GetGrayscaleValue((EnumPrintColor)oParam[0]);
                    }
                    break;

                case "[HeadBlock]":
                    if (oParam.Length == 1 && oParam[0] is EnumHeadBlock)
                    {
                        return this.GetHeadBlockValue((EnumHeadBlock)oParam[0]);
                    }
                    break;

                case "[InletType]":
                    if (oParam.Length == 1 && oParam[0] is EnumInletType)
                    {
                        return this.GetInretTypeValue((EnumInletType)oParam[0]);
                    }
                    break;

                case "[ErrorDisregard]":
                    if (oParam.Length == 2 && oParam[0] is EnumTagErrorIgnore && oParam[1] is int)
                    {
                        // The error-ignore mode and its count are passed together to
                        // GetErrorDisregardValue, which builds the whole value.
                        return this.GetErrorDisregardValue((EnumTagErrorIgnore)oParam[0], (int)oParam[1]);
                    }
                    break;

                case "[RfidDataLength]":
                    if (oParam.Length == 2 && oParam[0] is string && oParam[1] is bool)
                    {
                        int nDataLength;
                        // When the flag is true, the text itself is measured. Otherwise the text
                        // is read as hex, and the length is the number of bytes that
                        // HexStringToBytes returns. The result is written unpadded.
                        if ((bool)oParam[1])
                        {
                            nDataLength = this.GetDataLength((string)oParam[0]);
                        }
                        else
                        {
                            nDataLength = CommandBuilder.HexStringToBytes((string)oParam[0]).Length;
                        }
                        if (1 <= nDataLength)
                        {
                            return string.Format("{0}", nDataLength);
                        }
                    }
                    break;

                case "[EPCEncode]":
                case "[RfidLc2]":
                case "[RfidFsw]":
                    if (oParam.Length == 1 && oParam[0] is string)
                    {
                        return oParam[0].ToString();
                    }
                    break;

                case "[RfidEpcData]":
                case "[RfidUsrData]":
                    if (oParam.Length == 2 && oParam[0] is string && oParam[1] is string)
                    {
                        // The two strings are joined in the order given. The result is rejected
                        // only if both are empty.
                        return oParam[0].ToString() + oParam[1].ToString();
                    }
                    break;

                case "[RfidWsb]":
                    if (oParam.Length == 1 && oParam[0] is int)
                    {
                        return oParam[0].ToString();
                    }
                    break;

                case "[RfidApw]":
                case "[RfidKpw]":
                    if (oParam.Length == 1 && oParam[0] is string)
                    {
                        var data = oParam[0].ToString();
                        // Access and kill passwords must be exactly eight hex characters and are
                        // passed through unchanged.
                        if (data.Length == 8 && LibString.IsHexString(data))
                        {
                            return data;
                        }
                    }
                    break;

                case "[InputCharacterCode]":
                case "[Modification]":
                    if (oParam.Length == 1 && oParam[0] is int && 0 <= (int)oParam[0])
                    {
                        // These codes allow zero and are written in plain decimal.
                        return string.Format("{0}", (int)oParam[0]);
                    }
                    break;

                case "[MultilingualCharacterSet]":
                case "[ScalableCharacterSet]":
                    if (oParam.Length == 1 && oParam[0] is string)
                    {
                        return oParam[0].ToString();
                    }
                    break;
            }

            // Unknown placeholder names and every failed check end here. ReplaceBodyParam turns
            // the empty string into an exception.
            return string.Empty;
        }

        /// <summary>
        /// <para>関数名：回転値取得処理</para>
        /// <para>機能概要：回転値取得処理を行います。</para>
        /// <para>引数　：eRotation = 回転値のEnum</para>
        /// <para>戻り値：string</para>
        /// </summary>
        private string GetRotateValue(EnumRotation eRotation)
        {
            // Maps the four rotations to "0", "1", "2" and "3" in quarter-turn order. The backward
            // flip in ReplaceLocateCommand has already been applied before this point.
            switch (eRotation)
            {
                case EnumRotation.Rotation0:
                    // 回転値を返却
                    return "0";

                case EnumRotation.Rotation90:
                    return "1";

                case EnumRotation.Rotation180:
                    return "2";

                case EnumRotation.Rotation270:
                    return "3";

                // An unlisted rotation gives an empty string, which makes ReplaceBodyParam throw
                // for [Rotate].
                default:
                    // 空を返却
                    return string.Empty;
            }
        }

        /// <summary>
        /// <para>関数名：10進／16進取得処理</para>
        /// <para>機能概要：10進／16進取得処理を行います。</para>
        /// <para>引数　：eSequenceBaseType = 10進／16進のEnum</para>
        /// <para>戻り値：string</para>
        /// </summary>
        private string GetDecimalHexValue(EnumSequenceBaseType eSequenceBaseType)
        {
            // Maps the counter base to the single character that the [DecimalHex] slot expects.
            switch (eSequenceBaseType)
            {
                case EnumSequenceBaseType.Base10:
                    // 10進の値を返却
                    return "0";

                case EnumSequenceBaseType.Base16:
                    // 16進の値を返却
                    return "1";

                // Any other base type gives an empty string, so ReplaceCounterCommand throws if
                // its template contains [DecimalHex].
                default:
                    // 空を返却
                    return string.Empty;
            }
        }
    }
}
