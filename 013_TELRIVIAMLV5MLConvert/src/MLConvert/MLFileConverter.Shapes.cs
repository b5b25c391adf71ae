/*
 * Converts layout shape items into design objects. Layout lines and boxes become Line and
 * Rectangle objects, reverse areas become Reverse, and layout figures become a Line, Rectangle,
 * Triangle or Circle depending on which overload is called. Each conversion builds the object from
 * mapped enums and from sizes scaled through the MM2Dot method of the shared m_oPrinter device. It
 * then sets the position, copies print-condition settings when the print mode is Condition, and
 * raises any border or stroke thickness below 1 to 1 with a warning log. The sloped figure line is
 * the exception for position: it computes its own points instead of calling ConvertPosition. The
 * enum mappers throw MLConverterErrorException on values they do not map, which ends the calling
 * conversion.
 */
using System;
using Telrivia.MultiLabelist.LayoutFile;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.Print;
using TELRIVIA.MLV5.Common.Printer;

namespace TELRIVIA.MLV5.MLConvert.MLConvert
{
    public partial class MLFileConverter
    {
        #region ConvertDesignObjectLine (convert layoutline)

        /// <summary>
        /// Convert to design object line
        /// </summary>
        /// <param name="oLayoutLine">oLayoutLine</param>
        /// <returns>TELRIVIA.MLV5.Common.Design.Data.Line</returns>
        private Line ConvertDesignObjectLine(LayoutLine oLayoutLine)
        {
            // Generate a line object
            Line oLine = new Line()
            {
                Name = string.Empty,
                Rotation = MLFileConverter.ConvertRotation(oLayoutLine.Rotation),
                PrintColor = MLFileConverter.ConvertPrintColor(oLayoutLine.PrintColor),
                PrintMode = MLFileConverter.ConvertPrintMode(oLayoutLine.Printable),
                CanMouseOperation = oLayoutLine.MouseUnlock,
                Direction = ConvertDirection(oLayoutLine.LineDirection),
                LineLength = this.m_oPrinter.PrinterInfo.Device.MM2Dot(oLayoutLine.Length),
                LineType = EnumLineType.Solid,
                StrokeThickness = this.m_oPrinter.PrinterInfo.Device.MM2Dot(oLayoutLine.Width)
            };

            // Position information
            this.ConvertPosition(oLayoutLine, oLine);

            // End position
            oLine.EndX = oLine.X;
            // The end point is set to the start point itself. In this form the extent of the line
            // is carried only by Direction and LineLength. The sloped figure line further down, by
            // contrast, fills in distinct end coordinates and derives LineLength from them.
            oLine.EndY = oLine.Y;

            // Print condition
            if (oLine.PrintMode == EnumPrintMode.Condition)
            {
                // ConvertPrintConditionSettings takes a DesignObject by ref, and a ref argument
                // must match the parameter type exactly, so the Line is first assigned to a
                // base-typed local. The local refers to the same object, so settings written
                // through it land on oLine.
                DesignObject oObject = oLine;
                this.ConvertPrintConditionSettings(oLayoutLine, ref oObject);
            }

            // Minimum thickness
            if (oLine.StrokeThickness < 1)
            {
                // Clamp: a layout width that scales to less than 1 (for example to 0) is raised to
                // 1 and a warning is logged. A line returned from this method therefore has a
                // stroke of at least 1.
                oLine.StrokeThickness = 1;
                // change thick beacuse ML-Converter output warning
                this.OutputWarningLog(GetString("W_LineWidth.log"));
            }

            return oLine;
        }
        #endregion ConvertDesignObjectLine (convert layoutline)

        #region ConvertDesignObjectLine (convert layoutfigure to line)

        /// <summary>
        /// Change into a design object line
        /// </summary>
        /// <param name="oLayoutFigure">oLayoutFigure</param>
        /// <returns>TELRIVIA.MLV5.Common.Design.Data.Line</returns>
        private Line ConvertDesignObjectLine(LayoutFigure oLayoutFigure)
        {
            // A figure whose line width equals its width or its height is a bar exactly one stroke
            // thick, so it becomes a straight vertical or horizontal line; any other figure
            // becomes a sloped line across its box in the else branch. Only exact equality of the
            // layout values selects the straight form. Unlike the LayoutLine overload, which
            // always uses Solid, the line type here is mapped from the figure.
            if (oLayoutFigure.LineWidth == oLayoutFigure.Width || oLayoutFigure.LineWidth == oLayoutFigure.Height)
            {
                // Generate a line object
                Line oLine = new Line()
                {
                    Name = string.Empty,
                    Rotation = MLFileConverter.ConvertRotation(oLayoutFigure.Rotation),
                    PrintColor = MLFileConverter.ConvertPrintColor(oLayoutFigure.PrintColor),
                    PrintMode = MLFileConverter.ConvertPrintMode(oLayoutFigure.Printable),
                    CanMouseOperation = oLayoutFigure.MouseUnlock,
                    LineType = ConvertLineType(oLayoutFigure.LineType),
                    StrokeThickness = this.m_oPrinter.PrinterInfo.Device.MM2Dot(oLayoutFigure.LineWidth)
                };

                // Width is tested first, so a square figure whose line width equals both sides
                // becomes a vertical line. Example: Width 0.5, Height 20, LineWidth 0.5 gives a
                // vertical line with LineLength MM2Dot(20) and StrokeThickness MM2Dot(0.5).
                if (oLayoutFigure.LineWidth == oLayoutFigure.Width)
                {
                    oLine.Direction = EnumDirection.Vertical;
                    oLine.LineLength = this.m_oPrinter.PrinterInfo.Device.MM2Dot(oLayoutFigure.Height);
                }
                else
                {
                    // Reaching here means LineWidth equals Height but not Width, so the stroke
                    // runs across the width.
                    oLine.Direction = EnumDirection.Horizontal;
                    oLine.LineLength = this.m_oPrinter.PrinterInfo.Device.MM2Dot(oLayoutFigure.Width);
                }

                // Position information
                this.ConvertPosition(oLayoutFigure, oLine);

                // End position
                oLine.EndX = oLine.X;
                oLine.EndY = oLine.Y;

                // Print condition
                if (oLine.PrintMode == EnumPrintMode.Condition)
                {
                    DesignObject oObject = oLine;
                    this.ConvertPrintConditionSettings(oLayoutFigure, ref oObject);
                }

                // Minimum thickness
                if (oLine.StrokeThickness < 1)
                {
                    oLine.StrokeThickness = 1;
                    // change thick beacuse ML-Converter output warning
                    this.OutputWarningLog(GetString("W_FigureLineWidth.log"));
                }

                return oLine;
            }
            else
            {
                // Generate a line object   
                Line oLine = new Line()
                {
                    Name = string.Empty,
                    Rotation = EnumRotation.Rotation0,
                    PrintColor = MLFileConverter.ConvertPrintColor(oLayoutFigure.PrintColor),
                    PrintMode = MLFileConverter.ConvertPrintMode(oLayoutFigure.Printable),
                    CanMouseOperation = oLayoutFigure.MouseUnlock,
                    LineType = ConvertLineType(oLayoutFigure.LineType),
                    Direction = EnumDirection. Free,
                };

                // The endpoints are worked out in layout units and scaled afterwards. Rotation on
                // the object stays Rotation0 because the figure's rotation is applied directly to
                // the points below instead.
                double dPositionStartX;
                double dPositionStartY;
                double dPositionEndX;
                double dPositionEndY;
                // The longer side picks the direction, and a square goes to the horizontal branch.
                // Each end is inset by half the line width, capped at half the short side so the
                // inset never passes the box centre. Example: PositionX 10, PositionY 5, Width 4,
                // Height 30, LineWidth 1 gives an inset of min(0.5, 2) = 0.5, a start of (10.5,
                // 5), an end of (13.5, 35) and a thickness of min(1, 30) = 1.
                if (oLayoutFigure.Width < oLayoutFigure.Height)
                {
                    // If the width is less than the height, 
                    // vertical line
                    dPositionStartX = oLayoutFigure.PositionX + Math.Min(oLayoutFigure.LineWidth / 2, oLayoutFigure.Width / 2);
                    dPositionStartY = oLayoutFigure.PositionY;
                    dPositionEndX = oLayoutFigure.PositionX + oLayoutFigure.Width - Math.Min(oLayoutFigure.LineWidth / 2, oLayoutFigure.Width / 2);
                    dPositionEndY = oLayoutFigure.PositionY + oLayoutFigure.Height;

                    // The stroke thickness is capped by the long side, Height here, before
                    // scaling.
                    oLine.StrokeThickness = this.m_oPrinter.PrinterInfo.Device.MM2Dot(Math.Min(oLayoutFigure.LineWidth, oLayoutFigure.Height));
                }
                else
                {
                    // The horizontal line when the height is equal to
                    dPositionStartX = oLayoutFigure.PositionX;
                    // Example: PositionX 0, PositionY 0, Width 40, Height 6, LineWidth 2 gives an
                    // inset of min(1, 3) = 1, a start of (0, 1), an end of (40, 5) and a thickness
                    // of min(2, 40) = 2.
                    dPositionStartY = oLayoutFigure.PositionY + Math.Min(oLayoutFigure.LineWidth / 2, oLayoutFigure.Height / 2);
                    dPositionEndX = oLayoutFigure.PositionX + oLayoutFigure.Width;
                    dPositionEndY = oLayoutFigure.PositionY + oLayoutFigure.Height - Math.Min(oLayoutFigure.LineWidth / 2, oLayoutFigure.Height / 2);

                    // The cap uses Width, which is the long side in this branch.
                    oLine.StrokeThickness = this.m_oPrinter.PrinterInfo.Device.MM2Dot(Math.Min(oLayoutFigure.LineWidth, oLayoutFigure.Width));
                }

                // The figure's own position is the pivot for rotation. All three points are scaled
                // before they are transformed, so the rotation works in the same units that are
                // stored in X, Y, EndX and EndY.
                IntPoint oBeforePoint = new IntPoint(m_oPrinter.PrinterInfo.Device.MM2Dot(oLayoutFigure.PositionX), m_oPrinter.PrinterInfo.Device.MM2Dot(oLayoutFigure.PositionY));
                IntPoint oStartPoint = new IntPoint(m_oPrinter.PrinterInfo.Device.MM2Dot(dPositionStartX), m_oPrinter.PrinterInfo.Device.MM2Dot(dPositionStartY));
                IntPoint oEndPoint = new IntPoint(m_oPrinter.PrinterInfo.Device.MM2Dot(dPositionEndX), m_oPrinter.PrinterInfo.Device.MM2Dot(dPositionEndY));

                // For 90, 180 and 270 degrees, both ends are turned about the pivot through
                // BodyCommandBuilder.TransformPoint. Rotation0 leaves them as they are, and so
                // does any value outside these four cases, since the switch has no default.
                switch (oLayoutFigure.Rotation)
                {
                    case RotationTypes.Rotation90:

                        oStartPoint= BodyCommandBuilder.TransformPoint(EnumRotation.Rotation90, oBeforePoint, oStartPoint);
                        oEndPoint = BodyCommandBuilder.TransformPoint(EnumRotation.Rotation90, oBeforePoint, oEndPoint);
                        break;
                    case RotationTypes.Rotation180:

                        oStartPoint = BodyCommandBuilder.TransformPoint(EnumRotation.Rotation180, oBeforePoint, oStartPoint);
                        oEndPoint = BodyCommandBuilder.TransformPoint(EnumRotation.Rotation180, oBeforePoint, oEndPoint);
                        break;
                    case RotationTypes.Rotation270:
                        oStartPoint = BodyCommandBuilder.TransformPoint(EnumRotation.Rotation270, oBeforePoint, oStartPoint);
                        oEndPoint = BodyCommandBuilder.TransformPoint(EnumRotation.Rotation270, oBeforePoint, oEndPoint);
                        break;
                    case RotationTypes.Rotation0:
                        break;
                }

                // Position information
                oLine.X = oStartPoint.X;
                // ConvertPosition is not used for this shape; the coordinates come straight from
                // the rotated start point.
                oLine.Y = oStartPoint.Y;
                // End position
                oLine.EndX = oEndPoint.X;
                oLine.EndY = oEndPoint.Y;

                // LineLength is the straight distance between the stored endpoints, rounded up to
                // a whole unit. Example: from (0, 10) to (400, 50) the distance is sqrt(160000 +
                // 1600), about 401.99, which becomes 402.
                var length = Math.Sqrt(Math.Pow((oLine.EndX - oLine.X), 2) + Math.Pow((oLine.EndY - oLine.Y), 2));
                oLine.LineLength = (int)Math.Ceiling(length);
       

                // Print condition
                if (oLine.PrintMode == EnumPrintMode.Condition)
                {
                    // This is the same print-condition hand-off as the straight branch, done after
                    // the endpoints are final.
                    DesignObject oObject = oLine;
                    this.ConvertPrintConditionSettings(oLayoutFigure, ref oObject);
                }

                // Minimum thickness
                if (oLine.StrokeThickness < 1)
                {
                    // The thickness clamp runs after LineLength is computed, so it does not affect
                    // the length.
                    oLine.StrokeThickness = 1;
                    // change thick beacuse ML-Converter output warning
                    this.OutputWarningLog(GetString("W_FigureLineWidth.log"));
                }

                // Warn that the figure was converted to a sloped line
                this.OutputWarningLog(GetString("W_FigureLine.log"));

                return oLine;        
            }
        }
        #endregion ConvertDesignObjectLine (convert layoutfigure to line)

        #region Conversion line type

        /// <summary>
        /// Convert linetype
        /// </summary>
        /// <param name="eLineTypes">eLineTypes</param>
        /// <returns>TELRIVIA.MLV5.Common.Design.EnumLineType</returns>
        private static EnumLineType ConvertLineType(LineTypes eLineTypes)
        {
            // Four layout line styles are mapped, with DashDot becoming Chain. Any other value
            // throws MLConverterErrorException, which propagates out of the figure conversion that
            // asked for it.
            switch (eLineTypes)
            {
                case LineTypes.Solid:
                    return EnumLineType.Solid;

                case LineTypes.Dash:
                    return EnumLineType.Dash;

                case LineTypes.Dot:
                    return EnumLineType.Dot;

                case LineTypes.DashDot:
                    return EnumLineType.Chain;

                default:
                    throw new MLFileConverter.MLConverterErrorException("MLConverterErrorException.ConvertLineType");
            }
        }

        #endregion Conversion line type

        #region Conversion value enumeration

        /// <summary>
        /// Conversionenum direction
        /// </summary>
        /// <param name="eLineDirections">eLineDirections</param>
        /// <returns>TELRIVIA.MLV5.Common.Design.EnumDirection</returns>
        private static EnumDirection ConvertDirection(LineDirections eLineDirections)
        {
            // Only vertical and horizontal layout lines are accepted. Any other direction throws,
            // so a LayoutLine never produces a Free line.
            switch (eLineDirections)
            {
                case LineDirections.Vertical:

                    // Vertical
                    return EnumDirection.Vertical;

                case LineDirections.Horizontal:

                    // Horizontal 
                    return EnumDirection.Horizontal;

                default:
                    throw new MLFileConverter.MLConverterErrorException("MLConverterErrorException.ConvertDirection");
            }
        }
        #endregion Conversion value enumeration

        #region ConvertDesignObjectRectangle (convert layoutbox)

        /// <summary>
        /// Convert to design object Rectangle
        /// </summary>
        /// <param name="oLayoutBox">oLayoutBox</param>
        /// <returns>TELRIVIA.MLV5.Common.Design.Data.Rectangle</returns>
        private Rectangle ConvertDesignObjectRectangle(LayoutBox oLayoutBox)
        {
            // Generate a rectangle object   
            Rectangle oRectangle = new Rectangle()
            {
                Name = string.Empty,
                Rotation = MLFileConverter.ConvertRotation(oLayoutBox.Rotation),
                PrintColor = MLFileConverter.ConvertPrintColor(oLayoutBox.PrintColor),
                PrintMode = MLFileConverter.ConvertPrintMode(oLayoutBox.Printable),
                CanMouseOperation = oLayoutBox.MouseUnlock,
                LineType = EnumLineType.Solid,
                BorderThicknessV = this.m_oPrinter.PrinterInfo.Device.MM2Dot(oLayoutBox.VerticalLineWidth),
                BorderThicknessH = this.m_oPrinter.PrinterInfo.Device.MM2Dot(oLayoutBox.HorizontalLineWidth),
                CornerRadius = 0, //Add  a round rectangle since it is not
                IsBackground = false, //Effective absence of rectangle style
                Width = this.m_oPrinter.PrinterInfo.Device.MM2Dot(oLayoutBox.Width),
                Height = this.m_oPrinter.PrinterInfo.Device.MM2Dot(oLayoutBox.Height)
            };

            // Position information
            this.ConvertPosition(oLayoutBox, oRectangle);

            // Print condition
            if (oRectangle.PrintMode == EnumPrintMode.Condition)
            {
                // Only objects whose printable setting mapped to Condition go through the
                // print-condition conversion; other modes skip the call.
                DesignObject oObject = oRectangle;
                this.ConvertPrintConditionSettings(oLayoutBox, ref oObject);
            }

            // Minimum thickness
            if (oRectangle.BorderThicknessV < 1)
            {
                // The vertical and horizontal borders are checked separately. A box with both
                // borders too thin logs W_BoxLineWidth.log twice, and each border is raised to 1
                // on its own.
                oRectangle.BorderThicknessV = 1;
                // change thick beacuse ML-Converter output warning
                this.OutputWarningLog(GetString("W_BoxLineWidth.log"));
            }

            // Minimum thickness
            if (oRectangle.BorderThicknessH < 1)
            {
                oRectangle.BorderThicknessH = 1;
                // change thick beacuse ML-Converter output warning
                this.OutputWarningLog(GetString("W_BoxLineWidth.log"));
            }

            return oRectangle;
        }
        #endregion ConvertDesignObjectRectangle (convert layoutbox)

        #region ConvertDesignObjectRectangle (convert layoutfigure to rectangle)

        /// <summary>
        /// Change into a design object Rectangle
        /// </summary>
        /// <param name="oLayoutFigure">oLayoutFigure</param>
        /// <returns>TELRIVIA.MLV5.Common.Design.Data.Rectangle</returns>
        private Rectangle ConvertDesignObjectRectangle(LayoutFigure oLayoutFigure)
        {
            // Generate a rectangle object   
            Rectangle oRectangle = new Rectangle()
            {
                Name = string.Empty,
                Rotation = MLFileConverter.ConvertRotation(oLayoutFigure.Rotation),
                PrintColor = MLFileConverter.ConvertPrintColor(oLayoutFigure.PrintColor),
                PrintMode = MLFileConverter.ConvertPrintMode(oLayoutFigure.Printable),
                CanMouseOperation = oLayoutFigure.MouseUnlock,
                LineType = ConvertLineType(oLayoutFigure.LineType),
                BorderThicknessV = this.m_oPrinter.PrinterInfo.Device.MM2Dot(oLayoutFigure.LineWidth),
                BorderThicknessH = this.m_oPrinter.PrinterInfo.Device.MM2Dot(oLayoutFigure.LineWidth),
                CornerRadius = this.m_oPrinter.PrinterInfo.Device.MM2Dot(Math.Min(oLayoutFigure.Width / 2, oLayoutFigure.Height / 2)),
                IsBackground = false, //Effective absence of rectangle style
                Width = this.m_oPrinter.PrinterInfo.Device.MM2Dot(oLayoutFigure.Width),
                Height = this.m_oPrinter.PrinterInfo.Device.MM2Dot(oLayoutFigure.Height)
            };

            // Location information
            this.ConvertPosition(oLayoutFigure, oRectangle);

            // Print condition
            if (oRectangle.PrintMode == EnumPrintMode.Condition)
            {
                DesignObject oObject = oRectangle;
                this.ConvertPrintConditionSettings(oLayoutFigure, ref oObject);
            }

            // Minimum thickness
            if (oRectangle.BorderThicknessV < 1)
            {
                // change thick beacuse ML-Converter output warning
                this.OutputWarningLog(GetString("W_FigureLineWidth.log"));
            }

            // Minimum thickness
            if (oRectangle.BorderThicknessH < 1)
            {
                // change thick beacuse ML-Converter output warning
                this.OutputWarningLog(GetString("W_FigureLineWidth.log"));
            }

            // Minimum 1 are absolutely required for line thickness
            if (oRectangle.BorderThicknessV < 1)
                oRectangle.BorderThicknessV = 1;
            // Both borders were built from the same LineWidth, so they fall below 1 together. This
            // means the two checks above log W_FigureLineWidth.log twice for one thin figure
            // before both borders are raised to 1 here.
            if (oRectangle.BorderThicknessH < 1)
                oRectangle.BorderThicknessH = 1;

            // The corner radius set at construction is half the shorter side before scaling. For
            // example, Width 20 and Height 8 give MM2Dot(4), which rounds the short ends
            // completely.
            return oRectangle;
        }
        #endregion ConvertDesignObjectRectangle (convert layoutfigure to rectangle)

        #region ConvertDesignObjectReverse (convert layourreverse)

        /// <summary>
        /// Change into a design object reverse
        /// </summary>
        /// <param name="oLayoutReverse">oLayoutReverse</param>
        /// <returns>TELRIVIA.MLV5.Common.Design.Data.Reverse</returns>
        private Reverse ConvertDesignObjectReverse(LayoutReverse oLayoutReverse)
        {
            // Generate a reverse object   
            Reverse oReverse = new Reverse()
            {
                Name = string.Empty,
                Rotation = MLFileConverter.ConvertRotation(oLayoutReverse.Rotation),
                PrintColor = MLFileConverter.ConvertPrintColor(oLayoutReverse.PrintColor),
                PrintMode = MLFileConverter.ConvertPrintMode(oLayoutReverse.Printable),
                CanMouseOperation = oLayoutReverse.MouseUnlock,
                Width = this.m_oPrinter.PrinterInfo.Device.MM2Dot(oLayoutReverse.Width),
                Height = this.m_oPrinter.PrinterInfo.Device.MM2Dot(oLayoutReverse.Height)
            };

            // Position information
            this.ConvertPosition(oLayoutReverse, oReverse);

            // Print condition
            if (oReverse.PrintMode == EnumPrintMode.Condition)
            {
                // Same base-typed ref hand-off as for the other shapes.
                DesignObject oObject = oReverse;
                this.ConvertPrintConditionSettings(oLayoutReverse, ref oObject);
            }

            // A Reverse has no border or line type, so unlike the other shapes it gets no
            // thickness clamp or warning.
            return oReverse;
        }
        #endregion ConvertDesignObjectReverse (convert layourreverse)

        #region ConvertDesignObjectTriangle (convert layoutfigure to triangle)

        /// <summary>
        /// Change into a design object triangle
        /// </summary>
        /// <param name="oLayoutFigure">oLayoutFigure</param>
        /// <returns>TELRIVIA.MLV5.Common.Design.Data.Triangle</returns>
        private Triangle ConvertDesignObjectTriangle(LayoutFigure oLayoutFigure)
        {
            // Generate a triangle object 
            Triangle oTriangle = new Triangle()
            {
                Name = string.Empty,
                Rotation = MLFileConverter.ConvertRotation(oLayoutFigure.Rotation),
                PrintColor = ConvertPrintColor(oLayoutFigure.CommandUse, oLayoutFigure.PrintColor, oLayoutFigure.LinePattern),
                PrintMode = MLFileConverter.ConvertPrintMode(oLayoutFigure.Printable),
                CanMouseOperation = oLayoutFigure.MouseUnlock,
                LineType = ConvertLineType(oLayoutFigure.LineType),
                BorderThickness = this.m_oPrinter.PrinterInfo.Device.MM2Dot(oLayoutFigure.LineWidth),
                IsBackground = false, //Effective background style
                Width = this.m_oPrinter.PrinterInfo.Device.MM2Dot(oLayoutFigure.Width),
                Height = this.m_oPrinter.PrinterInfo.Device.MM2Dot(oLayoutFigure.Height)
            };

            // Position information
            this.ConvertPosition(oLayoutFigure, oTriangle);

            // Print condition
            if (oTriangle.PrintMode == EnumPrintMode.Condition)
            {
                // Print conditions are copied after ConvertPosition, matching the order used by
                // every other shape here.
                DesignObject oObject = oTriangle;
                this.ConvertPrintConditionSettings(oLayoutFigure, ref oObject);
            }

            // Minimum thickness
            if (oTriangle.BorderThickness < 1)
            {
                oTriangle.BorderThickness = 1;
                // change thick beacuse ML-Converter output warning
                this.OutputWarningLog(GetString("W_FigureLineWidth.log"));
            }

            // The triangle's PrintColor comes from the three-argument ConvertPrintColor. Its
            // colour therefore follows the line pattern when CommandUse is set and is Black
            // otherwise.
            return oTriangle;
        }
        #endregion ConvertDesignObjectTriangle (convert layoutfigure to triangle)

        #region Conversion printing color (maker = triangle)

        /// <summary>
        /// Conversion printing color (maker only = triangle)
        /// </summary>
        /// <param name="bCommandUse">bCommandUse</param>
        /// <param name="ePrintColors">ePrintColors</param>
        /// <param name="eLinePatterns">eLinePatterns</param>
        /// <returns>TELRIVIA.MLV5.Common.Design.EnumPrintColor</returns>
        private static EnumPrintColor ConvertPrintColor(bool bCommandUse, PrintColors ePrintColors, LinePatterns eLinePatterns)
        {
            // for do not manage the ML command is used the color
            if (bCommandUse)
            {
                // The line pattern picks the colour only when CommandUse is true: Black maps to
                // Black, Gray1 to LightGray, Gray2 to Gray and Gray3 to DarkGray, and any other
                // pattern throws.
                switch (eLinePatterns)
                {
                    case LinePatterns.Black:
                        return EnumPrintColor.Black;

                    case LinePatterns.Gray1:
                        return EnumPrintColor.LightGray;

                    case LinePatterns.Gray2:
                        return EnumPrintColor.Gray;

                    case LinePatterns.Gray3:
                        return EnumPrintColor.DarkGray;

                    default:
                        throw new MLFileConverter.MLConverterErrorException("MLConverterErrorException.ConvertPrintColor");
                }
            }

            // Without CommandUse, the result is always Black.
            return EnumPrintColor.Black;
        }
        #endregion Conversion printing color (maker only = triangle)

        #region ConvertDesignObjectCircle (convert layoutfigure to circle)

        /// <summary>
        /// Change into a design object circle
        /// </summary>
        /// <param name="oLayoutFigure">oLayoutFigure</param>
        /// <returns>TELRIVIA.MLV5.Common.Design.Data.Circle</returns>
        private Circle ConvertDesignObjectCircle(LayoutFigure oLayoutFigure)
        {
            // Generate a round object  
            Circle oCircle = new Circle()
            {
                Name = string.Empty,
                Rotation = MLFileConverter.ConvertRotation(oLayoutFigure.Rotation),
                PrintColor = ConvertPrintColor(oLayoutFigure.CommandUse, oLayoutFigure.PrintColor, oLayoutFigure.LinePattern),
                PrintMode = MLFileConverter.ConvertPrintMode(oLayoutFigure.Printable),
                CanMouseOperation = oLayoutFigure.MouseUnlock,
                LineType = ConvertLineType(oLayoutFigure.LineType),
                BorderThickness = this.m_oPrinter.PrinterInfo.Device.MM2Dot(oLayoutFigure.LineWidth),
                Arc = ConvertArc(oLayoutFigure.CommandUse, oLayoutFigure.ArcType),
                IsBackground = false, //Effective background style
                Width = this.m_oPrinter.PrinterInfo.Device.MM2Dot(oLayoutFigure.Width),
                Height = this.m_oPrinter.PrinterInfo.Device.MM2Dot(oLayoutFigure.Height)
            };

            // Position information
            this.ConvertPosition(oLayoutFigure, oCircle);

            // Print condition
            if (oCircle.PrintMode == EnumPrintMode.Condition)
            {
                // Print conditions are copied only for Condition mode, as with the other shapes.
                DesignObject oObject = oCircle;
                this.ConvertPrintConditionSettings(oLayoutFigure, ref oObject);
            }

            // Minimum thickness
            if (oCircle.BorderThickness < 1)
            {
                oCircle.BorderThickness = 1;
                // change thick beacuse ML-Converter output warning
                this.OutputWarningLog(GetString("W_FigureLineWidth.log"));
            }

            // The circle's Arc comes from ConvertArc and its colour from the pattern-based
            // ConvertPrintColor, so both depend on the figure's CommandUse flag.
            return oCircle;
        }
        #endregion ConvertDesignObjectCircle (convert layoutfigure to circle)

        #region Conversion Arc

        /// <summary>
        /// Conversion Arc (round only)
        /// </summary>
        /// <param name="bCommandUse">bCommandUse</param>
        /// <param name="eArcTypes">eArcTypes</param>
        /// <returns>TELRIVIA.MLV5.Common.Design.EnumArc</returns>
        private EnumArc ConvertArc(bool bCommandUse, ArcTypes eArcTypes)
        {
            // Not effective in that round ML commands is not used
            if (bCommandUse)
            {
                // With CommandUse set, the nine layout arc types map one-to-one: full, four
                // quadrants and four halves. Any other value throws MLConverterErrorException.
                switch (eArcTypes)
                {
                    case ArcTypes.Full:
                        return EnumArc.FullCircle;

                    case ArcTypes.QuarterRightTop:
                        return EnumArc.UpperRightQuadrant;

                    case ArcTypes.QuarterRightBottom:
                        return EnumArc.LowerRightQuadrant;

                    case ArcTypes.QuarterLeftBottom:
                        return EnumArc.LowerLeftQuadrant;

                    case ArcTypes.QuarterLeftTop:
                        return EnumArc.UpperLeftQuadrant;

                    case ArcTypes.HalfRight:
                        return EnumArc.RightSemicircle;

                    case ArcTypes.HalfBottom:
                        return EnumArc.LowerSemicircle;

                    case ArcTypes.HalfLeft:
                        return EnumArc.LeftSemicircle;

                    case ArcTypes.HalfTop:
                        return EnumArc.UpperSemicircle;

                    default:
                        throw new MLFileConverter.MLConverterErrorException("MLConverterErrorException.ConvertArc");
                }
            }
            else
            {
                // Without CommandUse, the arc type is not read and a full circle is returned.
                return EnumArc.FullCircle;
            }
        }
        #endregion Conversion Arc
    }
}
