/*
 * Draws a rectangle input object as a WPF control on a canvas and keeps its dash pattern,
 * rotation, z-index and mouse-operation flag in step with that object. The constructor subscribes
 * to the object's PropertyChanged and calls ShowAll once. After that, the handler re-runs only the
 * part that matches the changed property. Dispose detaches the control from the canvas and from
 * the event, and GetRect and ShapeRotation then fall back to their empty defaults.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.Input.Data;

namespace TELRIVIA.MLV5.Common.InputSetting.UI.ViewControls
{
	public partial class HeaderRectangleControl : HeaderSelectionShapeBase, IInputViewControl
	{
		private class Const
		{
			public const double LineOnePoint = 1.0;
		}

		private System.Windows.Controls.Canvas m_oCanvas;

		private Rectangle m_oInputObject;

		public override EnumRotation ShapeRotation
		{
			get
			{
				if (m_oInputObject != null)
				{
					return m_oInputObject.Rotation;
				}
				return EnumRotation.Rotation0;
			}
		}

		public bool IsHead => true;

		public bool IsMain => true;

		public InputObject InputObject => m_oInputObject;

		public HeaderRectangleControl(System.Windows.Controls.Canvas oCanvas, InputObject oInputObject)
			: base(oCanvas)
		{
			InitializeComponent();
			m_oCanvas = oCanvas;
			m_oInputObject = oInputObject as Rectangle;
			base.DataContext = m_oInputObject;
			m_oInputObject.PropertyChanged += PropertyChanged;
			ShowAll();
		}

		public override System.Windows.Rect GetRect()
		{
			if (m_oInputObject == null)
			{
				return System.Windows.Rect.Empty;
			}
			// The bounds are built from the object's Rotated* coordinates, not from its X, Y,
			// Width and Height.
			return new System.Windows.Rect(m_oInputObject.RotatedLeft, m_oInputObject.RotatedTop, m_oInputObject.RotatedWidth, m_oInputObject.RotatedHeight);
		}

		private void ShowAll()
		{
			if (m_oInputObject == null)
			{
				base.Visibility = Visibility.Collapsed;
				return;
			}
			ShowLine();
			ShowRotation();
			SetZOrder();
			base.CanMouseOperation = m_oInputObject.CanMouseOperation;
		}

		private void ShowLine()
		{
			// WPF dash lengths are multiples of the stroke thickness, so Dot draws 1 on and 1 off,
			// and Dash draws 2 on and 1 off.
			switch (m_oInputObject.LineType)
			{
			case EnumLineType.Solid:
				shpRectangle.StrokeDashArray = null;
				break;
			case EnumLineType.Dot:
				shpRectangle.StrokeDashArray = new DoubleCollection
				{
					1.0 * 1.0,
					1.0 * 1.0
				};
				break;
			case EnumLineType.Dash:
				shpRectangle.StrokeDashArray = new DoubleCollection
				{
					1.0 * 2.0,
					1.0 * 1.0
				};
				break;
			// Chain repeats a 4-long dash, a 1.5 gap, a 1-long dot and a 1.5 gap, and ChainDouble
			// adds a second dot and gap.
			case EnumLineType.Chain:
				shpRectangle.StrokeDashArray = new DoubleCollection
				{
					1.0 * 4.0,
					1.0 * 1.5,
					1.0 * 1.0,
					1.0 * 1.5
				};
				break;
			case EnumLineType.ChainDouble:
				shpRectangle.StrokeDashArray = new DoubleCollection
				{
					1.0 * 4.0,
					1.0 * 1.5,
					1.0 * 1.0,
					1.0 * 1.5,
					1.0 * 1.0,
					1.0 * 1.5
				};
				break;
			default:
				shpRectangle.StrokeDashArray = null;
				break;
			}
		}

		private void ShowRotation()
		{
			// RotateTransform turns clockwise, so Rotation90 is drawn as 270 degrees clockwise,
			// which is the same as 90 degrees counter-clockwise, and Rotation270 is drawn as 90
			// degrees.
			switch (m_oInputObject.Rotation)
			{
			case EnumRotation.Rotation0:
				base.RenderTransform = new RotateTransform(0.0);
				break;
			case EnumRotation.Rotation90:
				base.RenderTransform = new RotateTransform(270.0);
				break;
			case EnumRotation.Rotation180:
				base.RenderTransform = new RotateTransform(180.0);
				break;
			case EnumRotation.Rotation270:
				base.RenderTransform = new RotateTransform(90.0);
				break;
			default:
				base.RenderTransform = new RotateTransform(0.0);
				break;
			}
			// The base class receives the rotation only after this control's transform has been
			// set.
			UpdateRotation(m_oInputObject.Rotation);
		}

		private void SetZOrder()
		{
			System.Windows.Controls.Panel.SetZIndex(this, m_oInputObject.ZOrder);
		}

		private void PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
			// Changes to position and size also re-run ShowRotation, which rebuilds the transform
			// and passes the rotation to UpdateRotation again.
			case "X":
			case "Y":
			case "Width":
			case "Height":
			case "Rotation":
				ShowRotation();
				break;
			case "LineType":
				ShowLine();
				break;
			case "ZOrder":
				SetZOrder();
				break;
			case "CanMouseOperation":
				base.CanMouseOperation = m_oInputObject.CanMouseOperation;
				break;
			}
		}

		/// <summary>
		/// Unsubscribing stops the input object from holding a reference to this control, and
		/// clearing the fields makes GetRect return Rect.Empty afterwards.
		/// </summary>
		public void Dispose()
		{
			if (m_oCanvas != null && m_oCanvas.Children.Contains(this))
			{
				m_oCanvas.Children.Remove(this);
			}
			if (m_oInputObject != null)
			{
				m_oInputObject.PropertyChanged -= PropertyChanged;
			}
			m_oCanvas = null;
			m_oInputObject = null;
		}
	}
}
