/*
 * Converts triangle, circle, table, reverse and red-area design objects into printer command bytes
 * for the label body. Each builder first checks the printer's capabilities. It then asks
 * BuildCommadWithPreviousSBPLCommand_string whether a command kept under a key can be reused. Only
 * when it cannot does the builder reset m_oPregeneratedCommand, fetch a template with GetCommand,
 * fill in its placeholders and pass the bytes to RegistCommand. Shapes drawn as images share one
 * bitmap path that checks the raster size before ConvertGraphicCommand, and every key is recorded
 * with AddPreviousSBPLCommand_string whether it was reused or generated.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Imaging;
using System.Resources;
using System.Linq.Expressions;
using System.Data;
using System.Data.Odbc;
using ExcelDataReader;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.Printer.Data;


namespace TELRIVIA.MLV5.Common.Print
{
    using Table = TELRIVIA.MLV5.Common.Design.Data.Table;

    public partial class BodyCommandBuilder:CommandBuilder
    {
        /// <summary>
        /// Build triangle command
        /// </summary>
        /// <param name="oTriangle"></param>
        /// <param name="sDesignObjectData"></param>
        /// <param name="oDesignSettings"></param>
        private void BuildTriangleObjectCommand(Triangle oTriangle, string sDesignObjectData, DesignSettings oDesignSettings)
        {
            //check printer can support Triangle command
            if (!m_oPrinter.PrinterInfo.TriangleCommand.Exist && !m_oPrinter.PrinterInfo.GraphicCommand.Exist)
                throw new BodyCommandBuilderException("E_NotSupportCommand");

            // The object's name is the reuse key. When BuildCommadWithPreviousSBPLCommand_string
            // returns true, it has handled the triangle from a command already kept under this
            // key, and the generation block below is skipped. When it returns false, the triangle
            // command is built from scratch.
            string sPrintingModeName = oTriangle.Name;//SBPL名字
            if (!BuildCommadWithPreviousSBPLCommand_string(oTriangle, sPrintingModeName, oDesignSettings))//使用sbpl2生成指令，如果存在返回true不存在返回false, 如果存在直接跳过不要继续
            {
                // m_oPregeneratedCommand gets a new instance each time a command is actually
                // generated, instead of keeping the one left by the previously built object; the
                // reuse branch does not touch it.
                m_oPregeneratedCommand = new GeneratedCommand();//new
                // Cache data is collected only when IsPreviousCommandDiversion is set; otherwise
                // null is passed by ref through GetCommand and ReplaceLocateCommand and on to
                // RegistCommand. The cache entry carries the same name that is later recorded by
                // AddPreviousSBPLCommand_string.
                SBPLCacheData oSBPLCacheData = (!IsPreviousCommandDiversion) ? null : new SBPLCacheData { Name = oTriangle.Name };
                // GetPrintingMode decides from the printer info whether the triangle goes out as a
                // raster image or as the printer's own triangle command. The capability check
                // above passes as long as either the triangle command or the graphic command
                // exists.
                if (oTriangle.GetPrintingMode(m_oPrinter.PrinterInfo) == EnumPrintingMode.Graphic)
                {
                    //graphic command
                    string sGraphicCommand = GetCommand(
                        "Graphic"
                        , null
                        , new ReplaceAnyCommandParam
                        {
                            TwoColor = (oTriangle.PrintColor == EnumPrintColor.Red)
                        }
                        , ref oSBPLCacheData
                    );

                    // The Graphic template was chosen with TwoColor set only for red printing. The
                    // raster is positioned at the object's own X and Y, while the native branch
                    // below anchors at GetCommandLocate instead.
                    ReplaceLocateCommand(oTriangle.Rotation, oTriangle.X, oTriangle.Y, oDesignSettings, ref sGraphicCommand, ref oSBPLCacheData);

                    // Bad-bitmap detection applies only when the layout enables it. A positive
                    // BitmapCheck result stops the build with E_BadBitmapDetected before any
                    // raster data is requested.
                    if (IsLayoutDetectBadBitmap() && BitmapCheck.IsValidateBitmapBlack())
                        throw new BodyCommandBuilderException("E_BadBitmapDetected");

                    int nGraphicWidth = 0;
                    int nGraphicHeight = 0;
                    byte[] arrGraphicData = null;
                    // GetGraphicData is called with false and returns the raster, along with its
                    // pixel width and height through the out parameters. The zero and null values
                    // set just above are overwritten by this call.
                    arrGraphicData = oTriangle.GetGraphicData(
                        false
                        , out nGraphicWidth
                        , out nGraphicHeight);

                    // The raster must be one bit per pixel, with both sides positive multiples of
                    // 8. For example, 64 by 32 pixels needs exactly 64*32/8 = 256 bytes. A width
                    // of 60, a null array or a 255-byte array all throw E_ConvertGraphic.
                    if (((nGraphicWidth <= 0) || (nGraphicHeight <= 0)
                        || ((nGraphicWidth % 8) != 0) || ((nGraphicHeight % 8) != 0))
                        || ((arrGraphicData == null) || (arrGraphicData.Length != (nGraphicWidth * nGraphicHeight / 8))))
                        throw new BodyCommandBuilderException("E_ConvertGraphic");

                    // ConvertGraphicCommand gets the size in units of 8 pixels, which is 8 and 4
                    // for the 64 by 32 example. It also gets the positioned template by ref and
                    // returns the bytes to register.
                    byte[] arrTriangleCommand = ConvertGraphicCommand(nGraphicWidth / 8, nGraphicHeight / 8, arrGraphicData, ref sGraphicCommand);
                    // RegistCommand takes the finished bytes together with the cache data, which
                    // is still null when command diversion is off.
                    RegistCommand(oTriangle, arrTriangleCommand, oDesignSettings, oSBPLCacheData);
                }
                else
                {
                    // The native branch uses the Triangle template, again with TwoColor set only
                    // when the print colour is red.
                    string sTriangleCommand = GetCommand(
                        "Triangle",
                        null,
                        new ReplaceAnyCommandParam
                        {
                            TwoColor = (oTriangle.PrintColor == EnumPrintColor.Red)
                        },
                        ref oSBPLCacheData);

                    // GetCommandLocate supplies the anchor point for the native command, which can
                    // differ from the X and Y used by the graphic branch.
                    IntPoint oTriangleLocate = oTriangle.GetCommandLocate();
                    ReplaceLocateCommand(oTriangle.Rotation, oTriangleLocate.X, oTriangleLocate.Y, oDesignSettings, ref sTriangleCommand, ref oSBPLCacheData);
                    // Placeholders are filled into the positioned template one by one. The side
                    // length comes from GetSideLength, the line width from BorderThickness and the
                    // base length from Width. The grayscale slot receives the PrintColor value
                    // itself.
                    ReplaceBodyParam("[SideLength]", ref sTriangleCommand, new object[] { oTriangle.GetSideLength() }, null);
                    ReplaceBodyParam("[TriangleLineWidth]", ref sTriangleCommand, new object[] { oTriangle.BorderThickness }, null);
                    ReplaceBodyParam("[BaseLength]", ref sTriangleCommand, new object[] { oTriangle.Width }, null);
                    ReplaceBodyParam("[TriangleGrayscale]", ref sTriangleCommand, new object[] { oTriangle.PrintColor }, null);
                    // The finished text command becomes bytes through the builder's ASCII
                    // encoding. Graphic commands skip this step because ConvertGraphicCommand
                    // already returns bytes.
                    byte[] arrTriangleCommand = m_oAscIIEncoding.Encoding.GetBytes(sTriangleCommand);
                    RegistCommand(oTriangle, arrTriangleCommand, oDesignSettings, oSBPLCacheData);
                }
            }
            // The key is recorded whether the command was just generated or reused, so every call
            // ends with the same bookkeeping for this name.
            AddPreviousSBPLCommand_string(oTriangle, sPrintingModeName);//保存有多指令
        }

        /// <summary>
        /// Build Circle command
        /// </summary>
        /// <param name="oCircle"></param>
        /// <param name="sDesignObjectData"></param>
        /// <param name="oDesignSettings"></param>
        private void BuildCircleObjectCommand(Circle oCircle, string sDesignObjectData, DesignSettings oDesignSettings)
        {
            //check printer can support Arc command
            if (!m_oPrinter.PrinterInfo.ArcCommand.Exist && !m_oPrinter.PrinterInfo.GraphicCommand.Exist)
                throw new BodyCommandBuilderException("E_NotSupportCommand");

            // Circles follow the same key scheme as triangles. Before this, the capability check
            // required either an arc command or a graphic command. The circle's name is used for
            // the reuse check, for the cache data and for the final AddPreviousSBPLCommand_string.
            string sPrintingModeName = oCircle.Name;
            if (!BuildCommadWithPreviousSBPLCommand_string(oCircle, sPrintingModeName, oDesignSettings))
            {
                m_oPregeneratedCommand = new GeneratedCommand();
                SBPLCacheData oSBPLCacheData = (!IsPreviousCommandDiversion) ? null : new SBPLCacheData { Name = oCircle.Name };

                // Mode selection is left to GetPrintingMode. The graphic branch repeats the
                // triangle's bitmap pipeline: a template flagged for red, positioning at X and Y,
                // the bad-bitmap check and the multiple-of-8 size rule.
                if (oCircle.GetPrintingMode(m_oPrinter.PrinterInfo) == EnumPrintingMode.Graphic)
                {
                    //graphic command
                    string sGraphicCommand = GetCommand(
                        "Graphic"
                        , null
                        , new ReplaceAnyCommandParam
                        {
                            TwoColor = (oCircle.PrintColor == EnumPrintColor.Red)
                        },
                        ref oSBPLCacheData);

                    ReplaceLocateCommand(oCircle.Rotation, oCircle.X, oCircle.Y, oDesignSettings, ref sGraphicCommand, ref oSBPLCacheData);

                    if (IsLayoutDetectBadBitmap() && BitmapCheck.IsValidateBitmapBlack())
                        throw new BodyCommandBuilderException("E_BadBitmapDetected");

                    int nGraphicWidth = 0;
                    int nGraphicHeight = 0;
                    byte[] arrGraphicData = null;
                    arrGraphicData = oCircle.GetGraphicData(
                        false
                        , out nGraphicWidth
                        , out nGraphicHeight);

                    if (((nGraphicWidth <= 0) || (nGraphicHeight <= 0)
                        || ((nGraphicWidth % 8) != 0) || ((nGraphicHeight % 8) != 0))
                        || ((arrGraphicData == null) || (arrGraphicData.Length != (nGraphicWidth * nGraphicHeight / 8))))
                        throw new BodyCommandBuilderException("E_ConvertGraphic");

                    // As a worked case, a 48 by 48 pixel circle must return 48*48/8 = 288 bytes,
                    // and ConvertGraphicCommand is then called with 6 and 6.
                    byte[] arrGrapgicCommand = ConvertGraphicCommand(nGraphicWidth / 8, nGraphicHeight / 8, arrGraphicData, ref sGraphicCommand);
                    RegistCommand(oCircle, arrGrapgicCommand, oDesignSettings, oSBPLCacheData);
                }
                else
                {
                    // The native arc is anchored at GetCommandLocate. CreateArcCommand builds it
                    // from the radius, the border thickness, the object's Arc selection and its
                    // print colour. It returns bytes directly, so no separate encoding step
                    // follows.
                    IntPoint oCircleLocate = oCircle.GetCommandLocate();
                    //arc command
                    byte[] arrArcCommand = CreateArcCommand(
                        oCircle.Rotation,
                        oCircleLocate.X,
                        oCircleLocate.Y,
                        oCircle.GetRadius(),
                        oCircle.BorderThickness,
                        oCircle.Arc,
                        oCircle.PrintColor,
                        oDesignSettings,
                        ref oSBPLCacheData);

                    RegistCommand(oCircle, arrArcCommand, oDesignSettings, oSBPLCacheData);
                }

            }
            // Recorded after both outcomes, as for triangles.
            AddPreviousSBPLCommand_string(oCircle, sPrintingModeName);
        }

        /// <summary>
        /// Build table command
        /// </summary>
        /// <param name="oTable"></param>
        /// <param name="sDesignObjectData"></param>
        /// <param name="oDesignSettings"></param>
        private void BuildTableObjectCommand(Table oTable, string sDesignObjectData, DesignSettings oDesignSettings)
        {
            //check printer can support Line command(create table from line)
            if (!m_oPrinter.PrinterInfo.LineCommand.Exist && !m_oPrinter.PrinterInfo.GraphicCommand.Exist)
                throw new BodyCommandBuilderException("E_NotSupportCommand");

            // A table is registered as several pieces rather than one command. Each piece has its
            // own key, made from the table name plus a suffix, so each piece is reused or
            // generated on its own.
            string sPrintingModeName;
            // nIndex numbers the inner divider lines and is used only in the line-based branch.
            int nIndex = 0;
            // In graphic mode the table is sent as one raster command under the key Name +
            // "Graphic". Unlike the triangle and circle, the cache data here is named with that
            // suffixed key, not the bare name.
            if (oTable.GetPrintingMode(m_oPrinter.PrinterInfo) == EnumPrintingMode.Graphic)
            {
                //graphic command
                sPrintingModeName = oTable.Name + "Graphic";
                if (!BuildCommadWithPreviousSBPLCommand_string(oTable, sPrintingModeName, oDesignSettings))
                {
                    m_oPregeneratedCommand = new GeneratedCommand();
                    SBPLCacheData oSBPLCacheData = (!IsPreviousCommandDiversion) ? null : new SBPLCacheData { Name = sPrintingModeName };
                    string sGraphicCommand = GetCommand(
                         "Graphic"
                         , null
                         , new ReplaceAnyCommandParam
                         {
                             TwoColor = (oTable.PrintColor == EnumPrintColor.Red)
                         },
                        ref oSBPLCacheData);

                    // The raster is placed at the table's X and Y. The same bad-bitmap check and
                    // multiple-of-8 size validation apply as for the other shapes.
                    ReplaceLocateCommand(oTable.Rotation, oTable.X, oTable.Y, oDesignSettings, ref sGraphicCommand, ref oSBPLCacheData);

                    if (IsLayoutDetectBadBitmap() && BitmapCheck.IsValidateBitmapBlack())
                        throw new BodyCommandBuilderException("E_BadBitmapDetected");

                    int nGraphicWidth = 0;
                    int nGraphicHeight = 0;
                    byte[] arrGraphicData = null;
                    arrGraphicData = oTable.GetGraphicData(
                        false
                        , out nGraphicWidth
                        , out nGraphicHeight);

                    if (((nGraphicWidth <= 0) || (nGraphicHeight <= 0)
                        || ((nGraphicWidth % 8) != 0) || ((nGraphicHeight % 8) != 0))
                        || ((arrGraphicData == null) || (arrGraphicData.Length != (nGraphicWidth * nGraphicHeight / 8))))
                        throw new BodyCommandBuilderException("E_ConvertGraphic");

                    byte[] arrGraphicCommand = ConvertGraphicCommand(nGraphicWidth / 8, nGraphicHeight / 8, arrGraphicData, ref sGraphicCommand);
                    RegistCommand(oTable, arrGraphicCommand, oDesignSettings, oSBPLCacheData);
                }
                // The graphic key is recorded after either outcome; the reverse step at the end of
                // the method can still follow.
                AddPreviousSBPLCommand_string(oTable, sPrintingModeName);
            }
            else
            {
                // Every line-mode piece below receives the table's X and Y as oTableLocate,
                // together with one rectangle from GetTableRects.
                IntPoint oTableLocate = new IntPoint(oTable.X, oTable.Y);
                //get square table line rect,vertical lines rect, horizontal lines rect
                IntRect[] arrRoundRectLines;
                // GetTableRects fills these arrays: the outline segments go into
                // arrRoundRectLines, and the inner dividers go into the vertical and horizontal
                // arrays.
                IntRect[] arrVerticalRects;
                IntRect[] arrHorizontalRects;

                //check round rect type
                RoundRectType oRoundRectType = oTable.GetTableRects(out arrRoundRectLines, out arrVerticalRects, out arrHorizontalRects);

                // The returned RoundRectType decides how many outline rects are read. Square and
                // Circle use index 0, both oval types use indexes 0 to 3, and every other type
                // uses indexes 0 to 7. GetTableRects therefore has to return at least that many
                // entries for the type it reports.
                if (oRoundRectType == RoundRectType.Square)
                {
                    //square table command
                    sPrintingModeName = oTable.Name + "Square";
                    if (!BuildCommadWithPreviousSBPLCommand_string(oTable, sPrintingModeName, oDesignSettings))
                    {
                        m_oPregeneratedCommand = new GeneratedCommand();
                        SBPLCacheData oSBPLCacheData = (!IsPreviousCommandDiversion) ? null : new SBPLCacheData { Name = sPrintingModeName };
                        // The square outline is one rectangle command built from the first outline
                        // rect. BorderThickness is passed for both thickness arguments, and the
                        // rect's Height is given before its Width.
                        byte[] arrTableCommand = CreateRectangleCommand(
                            oTable.Rotation,
                            arrRoundRectLines[0].X,
                            arrRoundRectLines[0].Y,
                            oTable.BorderThickness,
                            oTable.BorderThickness,
                            arrRoundRectLines[0].Height,
                            arrRoundRectLines[0].Width,
                            oTable.PrintColor,
                            oDesignSettings,
                            ref oSBPLCacheData);

                        RegistCommand(oTable, arrTableCommand, oDesignSettings, oSBPLCacheData);
                    }

                    AddPreviousSBPLCommand_string(oTable, sPrintingModeName);
                }
                else if (oRoundRectType == RoundRectType.Circle)
                {
                    //table is same as circle
                    sPrintingModeName = oTable.Name + "Circle";
                    if (!BuildCommadWithPreviousSBPLCommand_string(oTable, sPrintingModeName, oDesignSettings))
                    {
                        m_oPregeneratedCommand = new GeneratedCommand();
                        SBPLCacheData oSBPLCacheData = (!IsPreviousCommandDiversion) ? null : new SBPLCacheData { Name = sPrintingModeName };
                        // A table whose rounded corners close into a full circle is drawn as one
                        // FullCircle arc from the first outline rect, using CornerRadius and
                        // BorderThickness.
                        byte[] arrTableCommand = CreateArcCommand(
                            oTable.Rotation,
                            oTableLocate,
                            arrRoundRectLines[0],
                            oTable.CornerRadius,
                            oTable.BorderThickness,
                            EnumArc.FullCircle,
                            oTable.PrintColor,
                            oDesignSettings,
                            ref oSBPLCacheData);

                        RegistCommand(oTable, arrTableCommand, oDesignSettings, oSBPLCacheData);
                    }
                    AddPreviousSBPLCommand_string(oTable, sPrintingModeName);
                }
                else if (oRoundRectType == RoundRectType.HorizontalOval)
                {
                    //horizontal round rect 
                    sPrintingModeName = oTable.Name + "HorizontalOval1";
                    // A horizontal oval outline has four keyed pieces, HorizontalOval1 to
                    // HorizontalOval4. The left and right semicircles come from rects 0 and 1, and
                    // the two straight horizontal edges come from rects 2 and 3.
                    if (!BuildCommadWithPreviousSBPLCommand_string(oTable, sPrintingModeName, oDesignSettings))
                    {
                        m_oPregeneratedCommand = new GeneratedCommand();
                        SBPLCacheData oSBPLCacheData = (!IsPreviousCommandDiversion) ? null : new SBPLCacheData { Name = sPrintingModeName };
                        // Left semicircle from rect 0, drawn with CornerRadius and
                        // BorderThickness.
                        byte[] arrHorizontalOvalCommand1 = CreateArcCommand(
                            oTable.Rotation,
                            oTableLocate,
                            arrRoundRectLines[0],
                            oTable.CornerRadius,
                            oTable.BorderThickness,
                            EnumArc.LeftSemicircle,
                            oTable.PrintColor,
                            oDesignSettings,
                            ref oSBPLCacheData);

                        RegistCommand(oTable, arrHorizontalOvalCommand1, oDesignSettings, oSBPLCacheData);
                    }
                    AddPreviousSBPLCommand_string(oTable, sPrintingModeName);

                    // The previous key is already recorded at this point, so each piece is checked
                    // and recorded before the next one is started.
                    sPrintingModeName = oTable.Name + "HorizontalOval2";
                    if (!BuildCommadWithPreviousSBPLCommand_string(oTable, sPrintingModeName, oDesignSettings))
                    {
                        m_oPregeneratedCommand = new GeneratedCommand();
                        SBPLCacheData oSBPLCacheData = (!IsPreviousCommandDiversion) ? null : new SBPLCacheData { Name = sPrintingModeName };
                        // Right semicircle from rect 1.
                        byte[] arrHorizontalOvalCommand2 = CreateArcCommand(
                            oTable.Rotation,
                            oTableLocate,
                            arrRoundRectLines[1],
                            oTable.CornerRadius,
                            oTable.BorderThickness,
                            EnumArc.RightSemicircle,
                            oTable.PrintColor,
                            oDesignSettings,
                            ref oSBPLCacheData);

                        RegistCommand(oTable, arrHorizontalOvalCommand2, oDesignSettings, oSBPLCacheData);
                    }
                    AddPreviousSBPLCommand_string(oTable, sPrintingModeName);

                    // Straight edges use CreateHorizontalLineCommand, which is given only the rect
                    // here and no BorderThickness argument.
                    sPrintingModeName = oTable.Name + "HorizontalOval3";
                    if (!BuildCommadWithPreviousSBPLCommand_string(oTable, sPrintingModeName, oDesignSettings))
                    {
                        m_oPregeneratedCommand = new GeneratedCommand();
                        SBPLCacheData oSBPLCacheData = (!IsPreviousCommandDiversion) ? null : new SBPLCacheData { Name = sPrintingModeName };
                        byte[] arrHorizontalOvalCommand3 = CreateHorizontalLineCommand(
                            oTable.Rotation,
                            oTableLocate,
                            arrRoundRectLines[2],
                            oTable.PrintColor,
                            oDesignSettings,
                            ref oSBPLCacheData);

                        RegistCommand(oTable, arrHorizontalOvalCommand3, oDesignSettings, oSBPLCacheData);
                    }
                    AddPreviousSBPLCommand_string(oTable, sPrintingModeName);

                    // The second straight edge comes from rect 3.
                    sPrintingModeName = oTable.Name + "HorizontalOval4";
                    if (!BuildCommadWithPreviousSBPLCommand_string(oTable, sPrintingModeName, oDesignSettings))
                    {
                        m_oPregeneratedCommand = new GeneratedCommand();
                        SBPLCacheData oSBPLCacheData = (!IsPreviousCommandDiversion) ? null : new SBPLCacheData { Name = sPrintingModeName };
                        byte[] arrHorizontalOvalCommand4 = CreateHorizontalLineCommand(
                            oTable.Rotation,
                            oTableLocate,
                            arrRoundRectLines[3],
                            oTable.PrintColor,
                            oDesignSettings,
                            ref oSBPLCacheData);

                        RegistCommand(oTable, arrHorizontalOvalCommand4, oDesignSettings, oSBPLCacheData);
                    }
                    AddPreviousSBPLCommand_string(oTable, sPrintingModeName);
                }
                else if (oRoundRectType == RoundRectType.VerticalOval)
                {
                    //vertical round rect
                    sPrintingModeName = oTable.Name + "VerticalOval1";
                    // A vertical oval mirrors the horizontal case. Upper and lower semicircles
                    // come from rects 0 and 1, and the two vertical edges come from rects 2 and 3
                    // through CreateVerticalLineCommand, under keys VerticalOval1 to
                    // VerticalOval4.
                    if (!BuildCommadWithPreviousSBPLCommand_string(oTable, sPrintingModeName, oDesignSettings))
                    {
                        m_oPregeneratedCommand = new GeneratedCommand();
                        SBPLCacheData oSBPLCacheData = (!IsPreviousCommandDiversion) ? null : new SBPLCacheData { Name = sPrintingModeName };

                        byte[] arrVerticalOvalCommand1 = CreateArcCommand(
                            oTable.Rotation,
                            oTableLocate,
                            arrRoundRectLines[0],
                            oTable.CornerRadius,
                            oTable.BorderThickness,
                            EnumArc.UpperSemicircle,
                            oTable.PrintColor,
                            oDesignSettings,
                            ref oSBPLCacheData);

                        RegistCommand(oTable, arrVerticalOvalCommand1, oDesignSettings, oSBPLCacheData);
                    }

                    AddPreviousSBPLCommand_string(oTable, sPrintingModeName);
                    // Lower semicircle from rect 1, generated only if its own key cannot be
                    // reused.
                    sPrintingModeName = oTable.Name + "VerticalOval2";
                    if (!BuildCommadWithPreviousSBPLCommand_string(oTable, sPrintingModeName, oDesignSettings))
                    {
                        m_oPregeneratedCommand = new GeneratedCommand();
                        SBPLCacheData oSBPLCacheData = (!IsPreviousCommandDiversion) ? null : new SBPLCacheData { Name = sPrintingModeName };
                        byte[] arrVerticalOvalCommand2 = CreateArcCommand(
                            oTable.Rotation,
                            oTableLocate,
                            arrRoundRectLines[1],
                            oTable.CornerRadius,
                            oTable.BorderThickness,
                            EnumArc.LowerSemicircle,
                            oTable.PrintColor,
                            oDesignSettings,
                            ref oSBPLCacheData);

                        RegistCommand(oTable, arrVerticalOvalCommand2, oDesignSettings, oSBPLCacheData);
                    }

                    AddPreviousSBPLCommand_string(oTable, sPrintingModeName);
                    // First vertical edge, from rect 2.
                    sPrintingModeName = oTable.Name + "VerticalOval3";
                    if (!BuildCommadWithPreviousSBPLCommand_string(oTable, sPrintingModeName, oDesignSettings))
                    {
                        m_oPregeneratedCommand = new GeneratedCommand();
                        SBPLCacheData oSBPLCacheData = (!IsPreviousCommandDiversion) ? null : new SBPLCacheData { Name = sPrintingModeName };
                        byte[] arrVerticalOvalCommand3 = CreateVerticalLineCommand(
                            oTable.Rotation,
                            oTableLocate,
                            arrRoundRectLines[2],
                            oTable.PrintColor,
                            oDesignSettings,
                            ref oSBPLCacheData);

                        RegistCommand(oTable, arrVerticalOvalCommand3, oDesignSettings, oSBPLCacheData);
                    }
                    AddPreviousSBPLCommand_string(oTable, sPrintingModeName);

                    // Second vertical edge, from rect 3.
                    sPrintingModeName = oTable.Name + "VerticalOval4";
                    if (!BuildCommadWithPreviousSBPLCommand_string(oTable, sPrintingModeName, oDesignSettings))
                    {
                        m_oPregeneratedCommand = new GeneratedCommand();
                        SBPLCacheData oSBPLCacheData = (!IsPreviousCommandDiversion) ? null : new SBPLCacheData { Name = sPrintingModeName };
                        byte[] arrVerticalOvalCommand4 = CreateVerticalLineCommand(
                            oTable.Rotation,
                            oTableLocate,
                            arrRoundRectLines[3],
                            oTable.PrintColor,
                            oDesignSettings,
                            ref oSBPLCacheData);

                        RegistCommand(oTable, arrVerticalOvalCommand4, oDesignSettings, oSBPLCacheData);
                    }

                    AddPreviousSBPLCommand_string(oTable, sPrintingModeName);
                }
                else
                {
                    //round rect table 
                    sPrintingModeName = oTable.Name + "RoundRct1";
                    // Any other RoundRectType is drawn as a rectangle with rounded corners in
                    // eight keyed pieces. There are four quarter arcs from rects 0 to 3, two
                    // horizontal edges from rects 4 and 5, and two vertical edges from rects 6 and
                    // 7.
                    if (!BuildCommadWithPreviousSBPLCommand_string(oTable, sPrintingModeName, oDesignSettings))
                    {
                        m_oPregeneratedCommand = new GeneratedCommand();
                        SBPLCacheData oSBPLCacheData = (!IsPreviousCommandDiversion) ? null : new SBPLCacheData { Name = sPrintingModeName };
                        byte[] arrRoundRctCommand1 = CreateArcCommand(
                            oTable.Rotation,
                            oTableLocate,
                            arrRoundRectLines[0],
                            oTable.CornerRadius,
                            oTable.BorderThickness,
                            EnumArc.UpperLeftQuadrant,
                            oTable.PrintColor,
                            oDesignSettings,
                            ref oSBPLCacheData);

                        RegistCommand(oTable, arrRoundRctCommand1, oDesignSettings, oSBPLCacheData);
                    }
                    AddPreviousSBPLCommand_string(oTable, sPrintingModeName);

                    // Upper-right quarter arc from rect 1.
                    sPrintingModeName = oTable.Name + "RoundRct2";
                    if (!BuildCommadWithPreviousSBPLCommand_string(oTable, sPrintingModeName, oDesignSettings))
                    {
                        m_oPregeneratedCommand = new GeneratedCommand();
                        SBPLCacheData oSBPLCacheData = (!IsPreviousCommandDiversion) ? null : new SBPLCacheData { Name = sPrintingModeName };
                        byte[] arrRoundRctCommand2 = CreateArcCommand(
                            oTable.Rotation,
                            oTableLocate,
                            arrRoundRectLines[1],
                            oTable.CornerRadius,
                            oTable.BorderThickness,
                            EnumArc.UpperRightQuadrant,
                            oTable.PrintColor,
                            oDesignSettings,
                            ref oSBPLCacheData);

                        RegistCommand(oTable, arrRoundRctCommand2, oDesignSettings, oSBPLCacheData);
                    }
                    AddPreviousSBPLCommand_string(oTable, sPrintingModeName);

                    // Lower-left quarter arc from rect 2.
                    sPrintingModeName = oTable.Name + "RoundRct3";
                    if (!BuildCommadWithPreviousSBPLCommand_string(oTable, sPrintingModeName, oDesignSettings))
                    {
                        m_oPregeneratedCommand = new GeneratedCommand();
                        SBPLCacheData oSBPLCacheData = (!IsPreviousCommandDiversion) ? null : new SBPLCacheData { Name = sPrintingModeName };
                        byte[] arrRoundRctCommand3 = CreateArcCommand(
                            oTable.Rotation,
                            oTableLocate,
                            arrRoundRectLines[2],
                            oTable.CornerRadius,
                            oTable.BorderThickness,
                            EnumArc.LowerLeftQuadrant,
                            oTable.PrintColor,
                            oDesignSettings,
                            ref oSBPLCacheData);

                        RegistCommand(oTable, arrRoundRctCommand3, oDesignSettings, oSBPLCacheData);
                    }
                    AddPreviousSBPLCommand_string(oTable, sPrintingModeName);

                    // Lower-right quarter arc from rect 3.
                    sPrintingModeName = oTable.Name + "RoundRct4";
                    if (!BuildCommadWithPreviousSBPLCommand_string(oTable, sPrintingModeName, oDesignSettings))
                    {
                        m_oPregeneratedCommand = new GeneratedCommand();
                        SBPLCacheData oSBPLCacheData = (!IsPreviousCommandDiversion) ? null : new SBPLCacheData { Name = sPrintingModeName };
                        byte[] arrRoundRctCommand4 = CreateArcCommand(
                            oTable.Rotation,
                            oTableLocate,
                            arrRoundRectLines[3],
                            oTable.CornerRadius,
                            oTable.BorderThickness,
                            EnumArc.LowerRightQuadrant,
                            oTable.PrintColor,
                            oDesignSettings,
                            ref oSBPLCacheData);

                        RegistCommand(oTable, arrRoundRctCommand4, oDesignSettings, oSBPLCacheData);
                    }
                    AddPreviousSBPLCommand_string(oTable, sPrintingModeName);

                    //up left to up right
                    sPrintingModeName = oTable.Name + "RoundRct5";
                    // The edges reuse the line builders with the same oTableLocate as the arcs, so
                    // all eight pieces share one reference point.
                    if (!BuildCommadWithPreviousSBPLCommand_string(oTable, sPrintingModeName, oDesignSettings))
                    {
                        m_oPregeneratedCommand = new GeneratedCommand();
                        SBPLCacheData oSBPLCacheData = (!IsPreviousCommandDiversion) ? null : new SBPLCacheData { Name = sPrintingModeName };
                        byte[] arrRoundRctCommand5 = CreateHorizontalLineCommand(
                            oTable.Rotation,
                            oTableLocate,
                            arrRoundRectLines[4],
                            oTable.PrintColor,
                            oDesignSettings,
                            ref oSBPLCacheData);

                        RegistCommand(oTable, arrRoundRctCommand5, oDesignSettings, oSBPLCacheData);
                    }
                    AddPreviousSBPLCommand_string(oTable, sPrintingModeName);

                    //low left to lower right
                    sPrintingModeName = oTable.Name + "RoundRct6";
                    if (!BuildCommadWithPreviousSBPLCommand_string(oTable, sPrintingModeName, oDesignSettings))
                    {
                        m_oPregeneratedCommand = new GeneratedCommand();
                        SBPLCacheData oSBPLCacheData = (!IsPreviousCommandDiversion) ? null : new SBPLCacheData { Name = sPrintingModeName };
                        byte[] arrRoundRctCommand6 = CreateHorizontalLineCommand(
                            oTable.Rotation,
                            oTableLocate,
                            arrRoundRectLines[5],
                            oTable.PrintColor,
                            oDesignSettings,
                            ref oSBPLCacheData);

                        RegistCommand(oTable, arrRoundRctCommand6, oDesignSettings, oSBPLCacheData);
                    }
                    AddPreviousSBPLCommand_string(oTable, sPrintingModeName);

                    //left up to left down
                    sPrintingModeName = oTable.Name + "RoundRct7";
                    if (!BuildCommadWithPreviousSBPLCommand_string(oTable, sPrintingModeName, oDesignSettings))
                    {
                        m_oPregeneratedCommand = new GeneratedCommand();
                        SBPLCacheData oSBPLCacheData = (!IsPreviousCommandDiversion) ? null : new SBPLCacheData { Name = sPrintingModeName };
                        byte[] arrRoundRctCommand7 = CreateVerticalLineCommand(
                            oTable.Rotation,
                            oTableLocate,
                            arrRoundRectLines[6],
                            oTable.PrintColor,
                            oDesignSettings,
                            ref oSBPLCacheData);

                        RegistCommand(oTable, arrRoundRctCommand7, oDesignSettings, oSBPLCacheData);
                    }
                    AddPreviousSBPLCommand_string(oTable, sPrintingModeName);

                    //right up to right down
                    sPrintingModeName = oTable.Name + "RoundRct8";
                    if (!BuildCommadWithPreviousSBPLCommand_string(oTable, sPrintingModeName, oDesignSettings))
                    {
                        m_oPregeneratedCommand = new GeneratedCommand();
                        SBPLCacheData oSBPLCacheData = (!IsPreviousCommandDiversion) ? null : new SBPLCacheData { Name = sPrintingModeName };
                        byte[] arrRoundRctCommand8 = CreateVerticalLineCommand(
                            oTable.Rotation,
                            oTableLocate,
                            arrRoundRectLines[7],
                            oTable.PrintColor,
                            oDesignSettings,
                            ref oSBPLCacheData);

                        RegistCommand(oTable, arrRoundRctCommand8, oDesignSettings, oSBPLCacheData);
                    }
                    AddPreviousSBPLCommand_string(oTable, sPrintingModeName);
                }

                //create Vertical lines
                nIndex = 0;
                // Inner vertical dividers come after the outline. Each one is keyed by its
                // position, so three lines give VerticalLines0, VerticalLines1 and VerticalLines2.
                foreach (IntRect oRect in arrVerticalRects)
                {
                    // The key depends on the order of arrVerticalRects. A different order from
                    // GetTableRects would match keys to different lines.
                    sPrintingModeName = oTable.Name + "VerticalLines" + nIndex.ToString();
                    if (!BuildCommadWithPreviousSBPLCommand_string(oTable, sPrintingModeName, oDesignSettings))
                    {
                        m_oPregeneratedCommand = new GeneratedCommand();
                        SBPLCacheData oSBPLCacheData = (!IsPreviousCommandDiversion) ? null : new SBPLCacheData { Name = sPrintingModeName };
                        byte[] arrVerticalCommand = CreateVerticalLineCommand(
                            oTable.Rotation, oTableLocate, oRect
                            , oTable.PrintColor, oDesignSettings, ref oSBPLCacheData);

                        RegistCommand(oTable, arrVerticalCommand, oDesignSettings, oSBPLCacheData);
                    }
                    AddPreviousSBPLCommand_string(oTable, sPrintingModeName);
                    //count current index
                    nIndex++;
                }

                //create horizontal lines
                foreach (IntRect oRect in arrHorizontalRects)
                {
                    // nIndex is not reset after the vertical loop, so horizontal keys continue the
                    // count. With three vertical and two horizontal lines, the keys are
                    // HorizontalLines3 and HorizontalLines4, so a change in the number of vertical
                    // lines shifts every horizontal key.
                    sPrintingModeName = oTable.Name + "HorizontalLines" + nIndex.ToString();
                    if (!BuildCommadWithPreviousSBPLCommand_string(oTable, sPrintingModeName, oDesignSettings))
                    {
                        m_oPregeneratedCommand = new GeneratedCommand();
                        SBPLCacheData oSBPLCacheData = (!IsPreviousCommandDiversion) ? null : new SBPLCacheData { Name = sPrintingModeName };
                        byte[] arrHorizontalCommand = CreateHorizontalLineCommand(
                            oTable.Rotation, oTableLocate, oRect
                            , oTable.PrintColor, oDesignSettings, ref oSBPLCacheData);

                        RegistCommand(oTable, arrHorizontalCommand, oDesignSettings, oSBPLCacheData);
                    }
                    AddPreviousSBPLCommand_string(oTable, sPrintingModeName);
                    //count current index
                    nIndex++;
                }
            }
            // A reverse area is added after all other pieces in both graphic and line mode, so it
            // is the last command registered for a table with reverse colour.
            if (oTable.PrintColor == EnumPrintColor.Reverse)
            {
                sPrintingModeName = oTable.Name + "Reverse";
                // Keyed as Name + "Reverse", separate from the outline and line pieces, so it is
                // reused independently.
                if (!BuildCommadWithPreviousSBPLCommand_string(oTable, sPrintingModeName, oDesignSettings))
                {
                    m_oPregeneratedCommand = new GeneratedCommand();
                    SBPLCacheData oSBPLCacheData = (!IsPreviousCommandDiversion) ? null : new SBPLCacheData { Name = sPrintingModeName };
                    // The Reverse template is requested with a default ReplaceAnyCommandParam and
                    // no colour flag.
                    string sReverseCommand = GetCommand(
                        "Reverse"
                        , null
                        , new ReplaceAnyCommandParam()
                        , ref oSBPLCacheData
                    );

                    ReplaceLocateCommand(oTable.Rotation, oTable.X, oTable.Y, oDesignSettings, ref sReverseCommand, ref oSBPLCacheData);

                    // Width and height come straight from the table, so the reversed area covers
                    // the table's full bounding size from its X and Y.
                    ReplaceBodyParam("[ReverseWidth]", ref sReverseCommand, new object[] { oTable.Width }, null);
                    ReplaceBodyParam("[ReverseHeight]", ref sReverseCommand, new object[] { oTable.Height }, null);
                    // Encoded with the same ASCII encoding as the other text templates before
                    // registration.
                    byte[] arrReverseCommand = m_oAscIIEncoding.Encoding.GetBytes(sReverseCommand);
                    RegistCommand(oTable, arrReverseCommand, oDesignSettings, oSBPLCacheData);

                }
                AddPreviousSBPLCommand_string(oTable, sPrintingModeName);
            }
        }

        /// <summary>
        /// Build reverse command
        /// </summary>
        /// <param name="oReverse"></param>
        /// <param name="sDesignObjectData"></param>
        /// <param name="oDesignSettings"></param>
        private void BuildReverseObjectCommand(Reverse oReverse, string sDesignObjectData, DesignSettings oDesignSettings)
        {
            //check printer can support reverse command
            if (!m_oPrinter.PrinterInfo.ReverseCommand.Exist)
                throw new BodyCommandBuilderException("E_NotSupportCommand");

            // Reverse objects have no graphic fallback; the check above accepts only printers with
            // a reverse command. The command uses the same Reverse template as reversed tables,
            // keyed by the object's name alone.
            string sPrintingModeName = oReverse.Name;
            if (!BuildCommadWithPreviousSBPLCommand_string(oReverse, sPrintingModeName, oDesignSettings))
            {
                m_oPregeneratedCommand = new GeneratedCommand();
                SBPLCacheData oSBPLCacheData = (!IsPreviousCommandDiversion) ? null : new SBPLCacheData { Name = sPrintingModeName };

                string sReverseCommand = GetCommand(
                    "Reverse"
                    , null
                    , new ReplaceAnyCommandParam()
                    ,ref oSBPLCacheData
                );

                // Positioning goes through ReplaceLocateCommand with the object's rotation, X and
                // Y before the size placeholders are filled.
                ReplaceLocateCommand(oReverse.Rotation, oReverse.X, oReverse.Y, oDesignSettings, ref sReverseCommand, ref oSBPLCacheData);

                // Width and Height fill the size placeholders unchanged, as in the table's reverse
                // step.
                ReplaceBodyParam("[ReverseWidth]", ref sReverseCommand, new object[] { oReverse.Width }, null);
                ReplaceBodyParam("[ReverseHeight]", ref sReverseCommand, new object[] { oReverse.Height }, null);
                byte[] arrReverseCommand = m_oAscIIEncoding.Encoding.GetBytes(sReverseCommand);
                RegistCommand(oReverse, arrReverseCommand, oDesignSettings, oSBPLCacheData);
            }
            // Recorded after both outcomes, as for the other objects.
            AddPreviousSBPLCommand_string(oReverse, sPrintingModeName);
        }

        /// <summary>
        /// Build red area object command 
        /// </summary>
        /// <param name="oReadArea"></param>
        /// <param name="sDesignObjectData"></param>
        /// <param name="oDesignSettings"></param>
        private void BuildRedAreaObjectCommand(RedArea oReadArea, string sDesignObjectData, DesignSettings oDesignSettings)
        {
            //check printer can support red area command
            if (!m_oPrinter.PrinterInfo.RedAreaCommand.Exist)
                throw new BodyCommandBuilderException("E_NotSupportCommand");

            // Red areas are also single-command objects keyed by name, and they are accepted only
            // when the printer has a red area command.
            string sPrintingModeName = oReadArea.Name;
            if (!BuildCommadWithPreviousSBPLCommand_string(oReadArea, sPrintingModeName, oDesignSettings))
            {
                m_oPregeneratedCommand = new GeneratedCommand();
                SBPLCacheData oSBPLCacheData = (!IsPreviousCommandDiversion) ? null : new SBPLCacheData { Name = sPrintingModeName };
                string sReadArea = GetCommand(
                    "RedArea"
                    , null
                    , new ReplaceAnyCommandParam()
                    ,ref oSBPLCacheData);

                //Build command
                ReplaceBodyParam("[HeadBlock]", ref sReadArea, new object[] { oReadArea.HeadBlock }, null);
                // The red area is a vertical band. It starts at Y and ends at Y + Height, so Y =
                // 100 and Height = 50 give 100 and 150. X, Width and rotation are not used, and
                // unlike the other objects no ReplaceLocateCommand step is applied.
                ReplaceBodyParam("[VerticalStart]", ref sReadArea, new object[] { oReadArea.Y }, null);
                ReplaceBodyParam("[VerticalEnd]", ref sReadArea, new object[] { oReadArea.Y + oReadArea.Height }, null);

                // Encoded with the builder's ASCII encoding, like the other text templates.
                byte[] arrReadAreaCommand = m_oAscIIEncoding.Encoding.GetBytes(sReadArea);

                // Registered with the cache data, which is null unless IsPreviousCommandDiversion
                // was set.
                RegistCommand(oReadArea, arrReadAreaCommand, oDesignSettings, oSBPLCacheData);
            }
            AddPreviousSBPLCommand_string(oReadArea, sPrintingModeName);
        }
    }
}
