/*
 * Renders a text input object as a WPF control on a canvas by pushing its content, color and font
 * settings into the txtContent element, and keeps its z-index and mouse-operation state current.
 * The control listens to two sources: the input object and that object's InputFontSettings
 * instance. The settings instance is held in a field so the handler can be moved when the object
 * gets a new settings instance. Any content, color or font change redraws everything through
 * ShowContent, while a resize of the grid only recomputes the size of the text box. Dispose
 * detaches the control from the canvas and from both event sources.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.Win32APIs;

namespace TELRIVIA.MLV5.Common.InputSetting.UI.ViewControls
{
	public partial class HeaderTextControl : HeaderSelectionShapeBase, IInputViewControl
	{
		private System.Windows.Controls.Canvas m_oCanvas;

		private Text m_oInputObject;

		/// <summary>
		/// This is kept apart from the input object so that the old settings instance can be
		/// unsubscribed when InputFontSettings is replaced.
		/// </summary>
		private InputFontSettings m_oInputFontSettings;

		public bool IsHead => true;

		public bool IsMain => true;

		public InputObject InputObject => m_oInputObject;

		public HeaderTextControl(System.Windows.Controls.Canvas oCanvas, InputObject oInputObject)
			: base(oCanvas)
		{
			InitializeComponent();
			m_oCanvas = oCanvas;
			m_oInputObject = oInputObject as Text;
			base.DataContext = m_oInputObject;
			m_oInputObject.PropertyChanged += PropertyChanged;
			m_oInputFontSettings = m_oInputObject.InputFontSettings;
			m_oInputFontSettings.PropertyChanged += InputFontSettingsPropertyChanged;
			ShowAll();
		}

		public override System.Windows.Rect GetRect()
		{
			if (m_oInputObject == null)
			{
				return System.Windows.Rect.Empty;
			}
			return new System.Windows.Rect(m_oInputObject.RotatedLeft, m_oInputObject.RotatedTop, m_oInputObject.RotatedWidth, m_oInputObject.RotatedHeight);
		}

		private void ShowAll()
		{
			if (m_oInputObject == null)
			{
				base.Visibility = Visibility.Collapsed;
				return;
			}
			ShowContent();
			SetZOrder();
			base.CanMouseOperation = m_oInputObject.CanMouseOperation;
		}

		private void ShowContent()
		{
			// GetFontSetting supplies the family, size, style, weight and stretch, and every other
			// txtContent option below is reset to a fixed value on each call.
			m_oInputObject.InputFontSettings.GetFontSetting(out var family, out var size, out var style, out var weight, out var stretch, out var decorations);
			txtContent.FontFamilySource = m_oInputFontSettings.FontName;
			txtContent.Win32FamilyName = m_oInputFontSettings.Win32FamilyName;
			txtContent.FontFamily = family;
			txtContent.FontSize = size;
			txtContent.FontWidth = 0.0;
			txtContent.IsFontSizeFixed = false;
			txtContent.FontWeight = weight;
			txtContent.FontStyle = style;
			txtContent.FontStretch = stretch;
			txtContent.UnderlineSpecified = m_oInputObject.InputFontSettings.IsUnderLine;
			txtContent.StrikeThroughSpecified = m_oInputObject.InputFontSettings.IsStrikethrough;
			txtContent.IsSideway = m_oInputObject.InputFontSettings.IsVertical;
			// Vertical text turns the canvas through a LayoutTransform, so WPF layout measures the
			// canvas at its turned size.
			if (m_oInputObject.InputFontSettings.IsVertical)
			{
				cnvText.LayoutTransform = new RotateTransform(90.0);
			}
			else
			{
				cnvText.LayoutTransform = new RotateTransform(0.0);
			}
			txtContent.CharPitch = 0.0;
			txtContent.IsBreakLine = true;
			txtContent.IsSharp = false;
			txtContent.IsLigature = false;
			txtContent.IsRightToLeft = false;
			txtContent.IsDpiAwareness = false;
			txtContent.GdiCharSet = GDI32.LogFontCharSet.DEFAULT_CHARSET;
			txtContent.CharacterWrap = false;
			txtContent.ScaleToFit = false;
			txtContent.ShrinkToFit = false;
			txtContent.ShrinkWidthToFit = false;
			txtContent.LinePitch = 0.0;
			txtContent.LineBreakWidth = 0.0;
			txtContent.LineBreakCharCount = 0;
			txtContent.LineBreakChar = "\\n";
			txtContent.LineBreakableChar = string.Empty;
			txtContent.UserText = m_oInputObject.Content;
			txtContent.VerticalTextAlignment = VerticalAlignment.Top;
			txtContent.HorizontalTextAlignment = HorizontalAlignment.Left;
			// Because the canvas is turned, the text's own width runs along the grid's height, so
			// a 200x50 grid gives a SpecifiedSize of 50x200.
			if (txtContent.IsSideway)
			{
				txtContent.SpecifiedSize = new System.Windows.Size(grdMain.ActualHeight, grdMain.ActualWidth);
			}
			else
			{
				txtContent.SpecifiedSize = new System.Windows.Size(grdMain.ActualWidth, grdMain.ActualHeight);
			}
			txtContent.IsUseDataAsTags = false;
			txtContent.Foreground = new SolidColorBrush(m_oInputObject.ForeColor);
			txtContent.InvalidateVisual();
		}

		private void SetZOrder()
		{
			System.Windows.Controls.Panel.SetZIndex(this, m_oInputObject.ZOrder);
		}

		private void PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
			// The previous settings instance is unsubscribed first, or it would keep redrawing
			// this control; then the new instance is hooked and the content is redrawn.
			case "InputFontSettings":
				if (m_oInputFontSettings != null)
				{
					m_oInputFontSettings.PropertyChanged -= InputFontSettingsPropertyChanged;
				}
				m_oInputFontSettings = m_oInputObject.InputFontSettings;
				if (m_oInputFontSettings != null)
				{
					m_oInputFontSettings.PropertyChanged += InputFontSettingsPropertyChanged;
				}
				ShowContent();
				break;
			case "Content":
			case "ForeColor":
				ShowContent();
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
		/// Every font-setting change redraws the whole content, because ShowContent has no separate
		/// path for each property.
		/// </summary>
		private void InputFontSettingsPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			ShowContent();
		}

		/// <summary>
		/// Only the size is recomputed here, with the same axis swap as ShowContent, because
		/// ActualWidth and ActualHeight are only set once WPF has done layout.
		/// </summary>
		private void grdMain_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			if (txtContent.IsSideway)
			{
				txtContent.SpecifiedSize = new System.Windows.Size(grdMain.ActualHeight, grdMain.ActualWidth);
			}
			else
			{
				txtContent.SpecifiedSize = new System.Windows.Size(grdMain.ActualWidth, grdMain.ActualHeight);
			}
			txtContent.InvalidateVisual();
		}

		/// <summary>
		/// Both handlers are removed so that neither the input object nor its font settings keep a
		/// reference to this control.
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
			if (m_oInputFontSettings != null)
			{
				m_oInputFontSettings.PropertyChanged -= InputFontSettingsPropertyChanged;
			}
			m_oCanvas = null;
			m_oInputObject = null;
			m_oInputFontSettings = null;
		}
	}
}
