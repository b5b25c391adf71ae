/*
 * Draws a vertical ruler whose ticks and labels come from either the design settings (coordinate
 * unit, dot density, start dot) or the display settings (display unit, start pixel). Each
 * overridden property setter stores its value in the base class and redraws through Show. The
 * setters for unit and rotation also rebuild the tooltip. Show paints the same ticks twice: black
 * on white into shpBase, and with inverted colours into shpReverse. shpReverse stays collapsed
 * until ShowMouseDrag clips it to a dragged band near the right edge. A size change also triggers
 * a redraw.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using TELRIVIA.MLV5.Common.Design;

namespace TELRIVIA.MLV5.Controls
{
	public class VerticalRuler : RulerBase
	{
		public VerticalRuler()
			: base(false)
		{
			// Redrawing on each size change keeps the tick range tied to ActualHeight, which sets
			// the last value drawn.
			this.SizeChanged += new SizeChangedEventHandler(this.This_SizeChanged);
		}

		public override TELRIVIA.MLV5.Common.Design.EnumRotation Rotation
		{
			get
			{
				return base.Rotation;
			}

			set
			{
				// Rotation decides whether ticks count up from the bottom and whether the tooltip
				// says X or Y, so both the drawing and the tooltip are refreshed.
				base.Rotation = value;
				Show();
				ShowToolTip();
			}
		}

		public override int Zoom
		{
			get
			{
				return base.Zoom;
			}

			set
			{
				base.Zoom = value;
				Show();
			}
		}

		public override TELRIVIA.MLV5.Common.Design.EnumCoordinateUnit CoordinateUnit
		{
			get
			{
				return base.CoordinateUnit;
			}

			set
			{
				// The coordinate unit changes both the tick spacing and the unit name in the
				// tooltip, so both are rebuilt.
				base.CoordinateUnit = value;
				Show();
				ShowToolTip();
			}
		}

		public override double DotDensity
		{
			get
			{
				return base.DotDensity;
			}

			set
			{
				base.DotDensity = value;
				Show();
			}
		}

		public override int StartDot
		{
			get
			{
				return base.StartDot;
			}

			set
			{
				base.StartDot = value;
				Show();
			}
		}

		public override TELRIVIA.MLV5.Common.App.EnumDisplayUnit DisplayUnit
		{
			get
			{
				return base.DisplayUnit;
			}

			set
			{
				base.DisplayUnit = value;
				Show();
				ShowToolTip();
			}
		}

		public override double StartPixel
		{
			get
			{
				return base.StartPixel;
			}

			set
			{
				base.StartPixel = value;
				Show();
			}
		}

		public override void Show()
		{
			// Show draws nothing until the control is initialized and has parameters. In design
			// mode it also draws nothing while DotDensity is not positive, because every
			// design-mode position below is derived from DotDensity.
			if (!this.IsInitialized)
			{
				return;
			}

			if (!HasParameter)
			{
				return;
			}

			if (IsDesign && DotDensity <= 0)
			{
				return;
			}

			// Both shapes get identical ticks with swapped colours. The inverted copy is collapsed
			// again after drawing, so it only appears through ShowMouseDrag.
			this.ShowShape(shpBase, Brushes.Black, Brushes.White);

			this.ShowShape(shpReverse, Brushes.White, Brushes.Black);
			shpReverse.Visibility = System.Windows.Visibility.Collapsed;
		}

		public override void Show(TELRIVIA.MLV5.Common.Design.EnumCoordinateUnit eUnit, TELRIVIA.MLV5.Common.Design.EnumRotation eRotation, int nZoom, double nDotDensity, int nStartDot)
		{
			// The base class stores the new parameters first, and the parameterless Show then
			// draws with them.
			base.Show(eUnit, eRotation, nZoom, nDotDensity, nStartDot);

			Show();
		}

		public override void Show(TELRIVIA.MLV5.Common.App.EnumDisplayUnit eUnit, TELRIVIA.MLV5.Common.Design.EnumRotation eRotation, int nZoom, int nStartPixel)
		{
			base.Show(eUnit, eRotation, nZoom, nStartPixel);

			Show();
		}

		public override void ShowMouseDrag(Rect oRect)
		{
			// The highlight band covers the rightmost 10 pixels, or the whole width if the ruler
			// is narrower, and spans the drag's vertical extent. It is then intersected with the
			// control's bounds.
			double l = Math.Max(0, this.ActualWidth - 10);
			double w = this.ActualWidth - l;
			Rect r = new Rect(l, oRect.Y, w, oRect.Height);
			r.Intersect(this.ActualRect);

			this.HideMousePointer();
			this.HideMouseDrag();

			// shpBase is clipped to exclude the band and shpReverse is clipped to it, so the
			// inverted colours show only inside the band.
			shpBase.Clip = Geometry.Combine(
				new RectangleGeometry(this.ActualRect),
				new RectangleGeometry(r),
				GeometryCombineMode.Exclude,
				null);

			shpReverse.Clip = new RectangleGeometry(r);
			shpReverse.Visibility = System.Windows.Visibility.Visible;
		}

		private void ShowShape(Rectangle oShape, Brush oOnBrush, Brush oOffBrush)
		{
			bool bReverse = false;

			// At 90 and 180 degrees the ruler counts from the bottom edge upward. Every other
			// rotation counts from the top down.
			switch (this.Rotation)
			{
				case TELRIVIA.MLV5.Common.Design.EnumRotation.Rotation90:
				case TELRIVIA.MLV5.Common.Design.EnumRotation.Rotation180:
					bReverse = true;
					break;
			}

			decimal nStartValue;
			double nPixelStart;
			decimal nStart, nMax, nLogicalUnit;
			double nOffset, nPixelMax, nPixelUnit;
			decimal nLabelUnit, nMiddleUnit;
			double nLabelMaxWidth, nLabelMaxHeight, nPixelBase;
			DrawingGroup oDrawingGroup;

			nOffset = 0;
			nPixelUnit = 0;

			if (this.IsDesign)
			{
				nPixelStart = Library.DotToPixel(this.DotDensity, this.StartDot, this.Dpi);
			}
			else
			{
				nPixelStart = this.StartPixel;
			}
			// nPixelMax is the last visible position in unscaled pixels: the height divided by
			// Scale, plus the start. Example: height 400, Scale 2 and start 100 give 300.
			nPixelMax = Math.Floor(this.ActualHeight / (double)this.Scale + nPixelStart);

			if (this.IsDesign)
			{
				switch (this.CoordinateUnit)
				{
					case TELRIVIA.MLV5.Common.Design.EnumCoordinateUnit.Mm:
						// Pixel Ruler
						nLogicalUnit = 1;
						nPixelUnit = Library.MmToPixel(nLogicalUnit, this.Dpi) * (double)this.Scale;
						// Position
						nStartValue = Library.DotToMm(this.DotDensity, (decimal)this.StartDot);
						// The first tick is the first whole millimetre at or after the start.
						// nOffset is the scaled gap from the top edge to that tick. Example: a
						// start of 12.4 mm gives nStart 13, and the gap is 0.6 mm times Scale,
						// converted to pixels.
						nStart = Math.Ceiling(nStartValue);
						nOffset = Library.MmToPixel((nStart - nStartValue) * this.Scale, this.Dpi);
						// Max
						nMax = (decimal)Library.PixelToMm(nPixelMax, this.Dpi);
						nMax = Math.Floor(nMax);
						break;
					case TELRIVIA.MLV5.Common.Design.EnumCoordinateUnit.Inch:
						// Pixel Ruler
						nLogicalUnit = 0.1m;
						nPixelUnit = Library.InchToPixel((double)nLogicalUnit, this.Dpi) * (double)this.Scale;
						// Position
						nStartValue = (decimal)Library.DotToInch(this.DotDensity, this.StartDot);
						// Ticks fall every 0.1 inch. Example: a start of 1.23 rounds up to 1.3,
						// and the maximum is rounded down to a tenth in the same way.
						nStart = Math.Ceiling(nStartValue * 10) / 10;
						nOffset = Library.InchToPixel((double)((nStart - nStartValue) * this.Scale), this.Dpi);
						// Max
						nMax = (decimal)Library.PixelToInch(nPixelMax, this.Dpi);
						nMax = Math.Floor(nMax * 10) / 10;
						break;
					case TELRIVIA.MLV5.Common.Design.EnumCoordinateUnit.Dot:
						// Pixel Ruler
						nLogicalUnit = (decimal)this.DotDensity;
						// In dot units one tick step is DotDensity dots, and the start is rounded
						// up to a multiple of that step. Example: density 8 and start 21 give
						// nStart 24, a 3-dot gap.
						nPixelUnit = Library.DotToPixel(this.DotDensity, (int)this.DotDensity, this.Dpi) * (double)this.Scale;
						// Position
						nStartValue = this.StartDot;
						nStart = Math.Ceiling(nStartValue / nLogicalUnit) * nLogicalUnit;
						// The scaled gap is truncated to whole dots before it is converted to
						// pixels.
						int nOffsetDot = (int)((nStart - nStartValue) * this.Scale);
						nOffset = Library.DotToPixel(this.DotDensity, nOffsetDot, this.Dpi);
						// Max
						nMax = Library.PixelToDot(this.DotDensity, nPixelMax, this.Dpi);
						nMax = Math.Floor(nMax / nLogicalUnit) * nLogicalUnit;
						break;
					default:
						throw new InvalidOperationException();
				}
			}
			else
			{
				switch (this.DisplayUnit)
				{
					case TELRIVIA.MLV5.Common.App.EnumDisplayUnit.Mm:
						// Pixel Ruler
						nLogicalUnit = 1;
						nPixelUnit = Library.MmToPixel(nLogicalUnit, this.Dpi) * (double)this.Scale;
						// Position
						nStartValue = (decimal)Library.PixelToMm(this.StartPixel, this.Dpi);
						nStart = Math.Ceiling(nStartValue);
						nOffset = Library.MmToPixel((nStart - nStartValue) * this.Scale, this.Dpi);
						// Max
						nMax = (decimal)Library.PixelToMm(nPixelMax, this.Dpi);
						nMax = Math.Floor(nMax);
						break;
					case TELRIVIA.MLV5.Common.App.EnumDisplayUnit.Inch:
						// Pixel Ruler
						nLogicalUnit = 0.1m;
						nPixelUnit = Library.InchToPixel((double)nLogicalUnit, this.Dpi) * (double)this.Scale;
						// Position
						nStartValue = (decimal)Library.PixelToInch(this.StartPixel, this.Dpi);
						nStart = Math.Ceiling(nStartValue * 10) / 10;
						nOffset = Library.InchToPixel((double)((nStart - nStartValue) * this.Scale), this.Dpi);
						// Max
						nMax = (decimal)Library.PixelToInch(nPixelMax, this.Dpi);
						nMax = Math.Floor(nMax * 10) / 10;
						break;
					case TELRIVIA.MLV5.Common.App.EnumDisplayUnit.Pixel:
					case TELRIVIA.MLV5.Common.App.EnumDisplayUnit.Dot:
						// Pixel Ruler
						nLogicalUnit = 10;
						// Pixel and Dot display units share one rule: a tick every 10 pixels,
						// starting at the next multiple of 10.
						nPixelUnit = (double)nLogicalUnit * (double)this.Scale;
						// Position
						nStartValue = (decimal)this.StartPixel;
						nStart = Math.Ceiling(nStartValue / nLogicalUnit) * nLogicalUnit;
						nOffset = (double)((nStart - nStartValue) * this.Scale);
						// Max
						nMax = (decimal)nPixelMax;
						nMax = Math.Floor(nMax / nLogicalUnit) * nLogicalUnit;
						break;
					default:
						throw new InvalidOperationException();
				}
			}

			// A labelled long tick falls every 10 steps and a medium tick every 5. A label may be
			// at most 20 wide and just under five tick spacings tall.
			nLabelUnit = nLogicalUnit * 10;
			nMiddleUnit = nLogicalUnit * 5;
			nLabelMaxWidth = 20;
			nLabelMaxHeight = 5 * nPixelUnit - 1.5;
			nPixelBase = bReverse ? this.ActualHeight - nOffset : nOffset;
			oDrawingGroup = new DrawingGroup();

			using (DrawingContext oContext = oDrawingGroup.Open())
			{
				Pen oPen = new Pen(oOnBrush, 1);
				oContext.DrawRectangle(oOffBrush, null, this.ActualRect);
				long i = 0;
				decimal nValue = nStart;
				// The loop walks logical values from nStart to nMax, while i counts the steps, so
				// each tick sits at nPixelBase plus or minus i times nPixelUnit. Because the
				// values are decimal, the modulo tests stay exact for 0.1-inch steps.
				while (nValue <= nMax)
				{
					double nPixelCurrent;
					if (bReverse)
					{
						nPixelCurrent = nPixelBase - nPixelUnit * i;
					}
					else
					{
						nPixelCurrent = nPixelBase + nPixelUnit * i;
					}

					double nLineLeft = 22;
					// Example in mm: values 10 and 20 get a label and a line from x 2; values 15
					// and 25 get a line from 15; all others start at 22. Every line runs to the
					// right edge.
					if (nValue % nLabelUnit == 0)
					{
						nLineLeft = 2;

						TextBlock oText = new TextBlock();
						oText.FontFamily = this.FontFamily;
						oText.Foreground = oOnBrush;
						oText.Background = oOffBrush;
						oText.FontSize = 10;
						oText.Text = nValue.ToString();
						oText.Measure(new System.Windows.Size(double.MaxValue, double.MaxValue));

						double nFontScale = 1;
						double nFontHeight = 1;
						// A label that is too wide or too tall is shrunk by separate horizontal
						// and vertical factors through a render transform, then measured again at
						// the limit size.
						if (oText.DesiredSize.Width > nLabelMaxWidth)
						{
							nFontScale = nLabelMaxWidth / oText.DesiredSize.Width;
						}
						if (oText.DesiredSize.Height > nLabelMaxHeight)
						{
							nFontHeight = nLabelMaxHeight / oText.DesiredSize.Height;
						}
						if ((nFontScale != 1) || (nFontHeight != 1))
						{
							oText.RenderTransform = new ScaleTransform(nFontScale, nFontHeight);
							oText.Measure(
								new System.Windows.Size(nLabelMaxWidth, nLabelMaxHeight));
						}

						VisualBrush b = new VisualBrush(oText);

						if (bReverse)
						{
							// A label is drawn only if it fits fully inside the ruler: above its
							// tick when reversed, below it otherwise. The tick line itself is
							// drawn either way.
							if (nPixelCurrent - 1 - oText.DesiredSize.Height  >= 0) {
								oContext.DrawRectangle(b, null, new Rect(new Point(1, nPixelCurrent  - 1 - oText.DesiredSize.Height), oText.DesiredSize));
							}
						}
						else
						{
							if (nPixelCurrent + 1 + oText.DesiredSize.Height <= this.ActualHeight)
							{
								oContext.DrawRectangle(b, null, new Rect(new Point(1, nPixelCurrent  + 1), oText.DesiredSize));
							}
						}
					}
					else if (nValue % nMiddleUnit == 0)
					{
						nLineLeft = 15;
					}
					oContext.DrawLine(oPen, new Point(nLineLeft, nPixelCurrent), new Point(this.ActualWidth, nPixelCurrent));

					i++;
					nValue += nLogicalUnit;
				}
			}

			// The finished drawing replaces the shape's previous fill.
			oShape.Fill = new DrawingBrush(oDrawingGroup);
		}

		private void ShowToolTip()
		{
			string s;

			if (this.IsDesign)
			{
				// In design mode the unit name comes from the design manager; otherwise it comes
				// from the display unit string resources.
				s = Manager.Design.GetCoordinateUnitString(this.CoordinateUnit);
			}
			else
			{
				switch (this.DisplayUnit)
				{
					case TELRIVIA.MLV5.Common.App.EnumDisplayUnit.Mm:
						s = Manager.App.GetBaseString("DisplayUnit.Mm");
						break;
					case TELRIVIA.MLV5.Common.App.EnumDisplayUnit.Inch:
						s = Manager.App.GetBaseString("DisplayUnit.Inch");
						break;
					case TELRIVIA.MLV5.Common.App.EnumDisplayUnit.Pixel:
						s = Manager.App.GetBaseString("DisplayUnit.Pixel");
						break;
					case TELRIVIA.MLV5.Common.App.EnumDisplayUnit.Dot:
						s = Manager.App.GetBaseString("DisplayUnit.Dot");
						break;
					default:
						// An unknown display unit throws, which matches the drawing code's
						// handling of the same case.
						throw new InvalidOperationException();
				}
			}

			switch (this.Rotation)
			{
				case TELRIVIA.MLV5.Common.Design.EnumRotation.Rotation0:
				case TELRIVIA.MLV5.Common.Design.EnumRotation.Rotation180:
					// At 0 and 180 degrees this ruler is labelled as the Y axis, at 90 and 270 as
					// X. Any other rotation value removes the tooltip.
					this.ToolTip = this.GetString("ToolTip.Y", s);
					break;
				case TELRIVIA.MLV5.Common.Design.EnumRotation.Rotation90:
				case TELRIVIA.MLV5.Common.Design.EnumRotation.Rotation270:
					this.ToolTip = this.GetString("ToolTip.X", s);
					break;
				default:
					this.ToolTip = null;
					break;
			}
		}

		private void This_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			// Every resize redraws the ticks but does not change the tooltip.
			Show();
		}
	}
}
