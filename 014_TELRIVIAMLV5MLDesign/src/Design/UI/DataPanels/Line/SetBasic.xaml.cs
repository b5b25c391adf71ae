using System;
using System.Collections.Generic;
using System.Windows;
using TELRIVIA.MLV5.Common.Design;
using DataLine = TELRIVIA.MLV5.Common.Design.Data.Line;
using DevExpress.Xpf.Editors;
using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.DataPanels.Line
{
	using Manager = TELRIVIA.MLV5.MLDesign.Manager;
	/// <summary>
	/// Class.SetBasic
	/// </summary>
	public partial class SetBasic
	{
		/// <summary>DirectionItemsProperty Constant</summary>
		public static readonly System.Windows.DependencyProperty DirectionItemsProperty =
			System.Windows.DependencyProperty.Register("DirectionItems", typeof(List<ComboBoxEditItem>),  typeof(SetBasic), new System.Windows.PropertyMetadata(null));
		/// <summary>Parent Panel</summary>
		private Panel m_oParentPanel = null;
		/// <summary>DataContextChanged Flag</summary>
		private bool m_bDataContextChanged = false;
		/// <summary>Before Direction</summary>
		private EnumDirection m_eBeforeDirection;
		/// <summary>
		/// Class Constant.
		/// </summary>
		private class Const
		{
			/// <summary>ValidateToolTip Constant</summary>
			public struct ValidateToolTip
			{
				/// <summary>ObjectName Constant</summary>
				public const string ObjectName = "ObjectName.ValidateToolTip";
				/// <summary>LineLength Constant</summary>
				public const string LineLength = "LineLength.ValidateToolTip";
				/// <summary>StrokeThickness Constant</summary>
				public const string StrokeThickness = "StrokeThickness.ValidateToolTip";
				/// <summary>端点Ｙ</summary>
				public const string EndY = "EndY.ValidateToolTip";
				/// <summary>端点Ｘ</summary>
				public const string EndX = "EndX.ValidateToolTip";
			}
			/// <summary>Description Constant</summary>
			public struct Description
			{
				/// <summary>ObjectName Constant</summary>
				public struct ObjectName
				{
					/// <summary>Title Constant</summary>
					public const string Title = "ObjectName.DescriptionTitle";
					/// <summary>Content Constant</summary>
					public const string Content = "ObjectName.DescriptionContent";
				}
				/// <summary>Direction Constant</summary>
				public struct Direction
				{
					/// <summary>Title Constant</summary>
					public const string Title = "Direction.DescriptionTitle";
					/// <summary>Content Constant</summary>
					public const string Content = "Direction.DescriptionContent";
				}
				/// <summary>LineLength Constant</summary>
				public struct LineLength
				{
					/// <summary>Title Constant</summary>
					public const string Title = "LineLength.DescriptionTitle";
					/// <summary>Content Constant</summary>
					public const string Content = "LineLength.DescriptionContent";
				}
				/// <summary>LineType Constant</summary>
				public struct LineType
				{
					/// <summary>Title Constant</summary>
					public const string Title = "LineType.DescriptionTitle";
					/// <summary>Content Constant</summary>
					public const string Content = "LineType.DescriptionContent";
				}
				/// <summary>StrokeThickness Constant</summary>
				public struct StrokeThickness
				{
					/// <summary>Title Constant</summary>
					public const string Title = "StrokeThickness.DescriptionTitle";
					/// <summary>Content Constant</summary>
					public const string Content = "StrokeThickness.DescriptionContent";
				}
				/// <summary>StartPointType Constant</summary>
				public struct StartPointType
				{
					/// <summary>Title Constant</summary>
					public const string Title = "StartPointType.DescriptionTitle";
					/// <summary>Content Constant</summary>
					public const string Content = "StartPointType.DescriptionContent";
				}
				/// <summary>EndPointType Constant</summary>
				public struct EndPointType
				{
					/// <summary>Title Constant</summary>
					public const string Title = "EndPointType.DescriptionTitle";
					/// <summary>Content Constant</summary>
					public const string Content = "EndPointType.DescriptionContent";
				}
				/// <summary>Ｙ終位置の説明</summary>
				public struct EndY
				{
					/// <summary>タイトル</summary>
					public const string Title = "EndY.DescriptionTitle";
					/// <summary>内容</summary>
					public const string Content = "EndY.DescriptionContent";
				}
				/// <summary>Ｘ終位置の説明</summary>
				public struct EndX
				{
					/// <summary>タイトル</summary>
					public const string Title = "EndX.DescriptionTitle";
					/// <summary>内容</summary>
					public const string Content = "EndX.DescriptionContent";
				}
			}
			/// <summary>ObjectName Constant</summary>
			public struct ObjectName
			{
				/// <summary>Length Constant</summary>
				public struct Length
				{
					/// <summary>最小長</summary>
					public const int Min = 1;
					/// <summary>最大長</summary>
					public const int Max = 128;
				}
			}
			/// <summary>MinValue Constant</summary>
			public struct MinValue
			{
				/// <summary>Ｘ</summary>
				public const int X = -5000;
				/// <summary>Ｙ</summary>
				public const int Y = -5000;
			}
			/// <summary>MaxValue Constant</summary>
			public struct MaxValue
			{
				/// <summary>Ｘ</summary>
				public const int X = 5000;
				/// <summary>Ｙ</summary>
				public const int Y = 5000;
			}
			/// <summary>LblUnit Constant</summary>
			public struct LblUnit
			{
				/// <summary>ラベル名称</summary>
				public const string Content = "LblUnit.Content";
			}
			/// <summary>GrpEndPos Constant</summary>
			public struct GrpEndPos
			{
				/// <summary>グループボックスヘッダ</summary>
				public const string Header = "grpEndPos.Header";
			}
		}
		/// <summary>
		/// Get or Set DirectionItems
		/// </summary>
		public List<ComboBoxEditItem> DirectionItems
		{
			get
			{
				return GetValue(DirectionItemsProperty) as List<ComboBoxEditItem>;
			}
			private set
			{
				SetValue(DirectionItemsProperty, value);
			}
		}
		/// <summary>
		/// Get or Set MyData
		/// </summary>
		public DataLine MyData
		{
			// Typed view of DataContext; null when the context is not a DataLine, so the validate
			// handlers check it before use.
			get { return DataContext as DataLine; }
			set
			{
				// The context is set before ShowInitial, because ShowInitial reads Name and
				// Direction from MyData.
				DataContext = value;
				// ShowInitial sets the DataContextChanged flag again, so that the parent is told
				// of updates only after a full reload.
				this.ShowInitial();
			}
		}
		/// <summary>Constructor</summary>
		/// <param name="oParentPanel">Parent Panel</param>
		public SetBasic(Panel oParentPanel)
			: base(oParentPanel)
		{
			this.InitializeComponent();

			this.m_oParentPanel = oParentPanel;

			// Direction ComboBoxEdit Source
			this.DirectionItems = DisplayStringAttributeDesign.CreateComboBoxEditItemsForEnum(typeof(EnumDirection));

			// StartPointType
			this.drpStartPointType.ObjectType = ComboBoxStartPoint.EnumObjectType.LINE;

			// EndPointType
			this.drpEndPointType.ObjectType = ComboBoxEndPoint.EnumObjectType.LINE;
			// Range validation is wired here through the CoordinateSpinEdit event, which supplies
			// the current min and max, rather than through the XAML Validate attribute.
			this.spnLineLength.OnValidate += new CoordinateSpinEdit.ValidateEventHandler(spnLineLength_OnValidate);
			this.spnStrokeThickness.OnValidate += new CoordinateSpinEdit.ValidateEventHandler(spnStrokeThickness_OnValidate);
			this.spnPosY.OnValidate += new CoordinateSpinEdit.ValidateEventHandler(spnPosY_OnValidate);
			this.spnPosX.OnValidate += new CoordinateSpinEdit.ValidateEventHandler(spnPosX_OnValidate);
		}
		/// <summary>
		/// Set focus
		/// </summary>
		public override void SetFocus()
		{
			this.txtObjectName.Focus();
		}
		/// <summary>
		/// Be called when the Design settings were changed.
		/// </summary>
		public override void OnDesignSettingsChanged(string sPropertyName)
		{
			// A null name means all settings changed, so both the printer limits and the unit
			// labels are refreshed.
			if (sPropertyName == null)
			{
				this.ShowUpdatePrinter();
				this.ShowUpdateUnit();
				return;
			}
			// Only the printer model and density change the dot limits; the unit affects just the
			// labels and the editor units.
			if (sPropertyName == "PrinterModel" || sPropertyName == "PrinterDpm")
			{
				this.ShowUpdatePrinter();
				return;
			}
			if (sPropertyName == "CoordinateUnit")
			{
				this.ShowUpdateUnit();
				return;
			}
		}
		/// <summary>
		/// Be called when the data property was changed.
		/// </summary>
		public override void OnDataPropertyChanged(string sPropertyName)
		{
			// Property changes that arrive before InitializeComponent has finished are ignored.
			if (!this.IsInitialized) return;
			if (sPropertyName == "Name")
			{
				// The grouping entry is renamed from the stored old name, which must then follow
				// the new name so the next rename finds the entry.
				Manager.Design.UpdateGroupingObjectName(this.BeforeObjectName, this.MyData.Name);
				this.BeforeObjectName = this.MyData.Name;
				return;
			}
			if (sPropertyName == "Direction")
			{
				// Update the end position
				this.MyData.UpdateDirectionChange(this.m_eBeforeDirection, this.MyData.Direction);
				// The limits are recomputed after the end point is moved, and they can clamp
				// LineLength or StrokeThickness again.
				this.ShowUpdateDirection();
				this.m_eBeforeDirection = this.MyData.Direction;
				return;
			}
		}
		/// <summary>
		/// Show initial.
		/// </summary>
		private void ShowInitial()
		{
			try
			{
				if (!this.IsInitialized) return;

				// Description PopUp - ObjectName
				this.m_oParentPanel.ShowDescription();

				// Object name
				this.BeforeObjectName = this.MyData.Name;

				// Update printer model
				this.ShowUpdatePrinter();

				// Coordinate unit
				this.ShowUpdateUnit();

				// stock direction
				this.m_eBeforeDirection = this.MyData.Direction;
			}
			finally
			{
				// Set DataContextChanged Flag
				this.m_bDataContextChanged = true;
			}
		}
		/// <summary>
		/// Show update printer.
		/// </summary>
		private void ShowUpdatePrinter()
		{
			// Lower bound in dots for stroke thickness.
			int iMinValue = 1;

			// Before initialisation the spin edits are not created yet, and without printer info
			// there is no dot density, so nothing is changed.
			if (!this.IsInitialized) return;

			Common.Printer.PrinterInfo oPrinterInfo = Manager.Design.PrinterInfo;
			if (oPrinterInfo == null) return;

			// Unit
			EnumCoordinateUnit eUnit = Manager.Design.CoordinateUnit;

			// Line length
			int iLineLength = 0;
			// A printer device is limited to the height of its print area in dots; other devices
			// get a fixed length in millimetres turned into dots at the device density.
			if (Manager.Design.Settings.DeviceType == EnumDeviceType.TelriviaPrinter)
			{
				iLineLength = oPrinterInfo.Area.Height;
			}
			else
			{
				iLineLength = Library.MmToDot(oPrinterInfo.Device.Dpm, 1456);
			}
			int iLineLengthMin;
			// Mobile devices always allow lines of 2 dots; other devices need 4 dots when
			// DotDensity is 24, and 2 dots otherwise.
			if (Manager.Design.Settings.DeviceType == EnumDeviceType.TelriviaPrinter)
				iLineLengthMin = 2;
			else
				iLineLengthMin = (Manager.Design.DotDensity == 24) ? 4 : 2;
			this.spnLineLength.SetDotRange(eUnit, oPrinterInfo.Device.Dpm, iLineLengthMin, iLineLength);
			// The stored length is clamped down to the new maximum so data stays printable after a
			// printer change, but it is never raised to the minimum here.
			if (this.MyData.LineLength > iLineLength) this.MyData.LineLength = iLineLength;

			// Stroke thickness
			int iStrokeThickness = 0;
			// A printer device allows at most 99 dots of thickness; other devices allow 100 mm
			// converted to dots.
			if (Manager.Design.Settings.DeviceType == EnumDeviceType.TelriviaPrinter)
			{
				iStrokeThickness = 99;
			}
			else
			{
				iStrokeThickness = Library.MmToDot(oPrinterInfo.Device.Dpm, 100);
			}
			this.spnStrokeThickness.SetDotRange(eUnit, oPrinterInfo.Device.Dpm, iMinValue, iStrokeThickness);
			// Same downward-only clamp as the line length; this writes to the data and can raise
			// change notifications.
			if (this.MyData.StrokeThickness > iStrokeThickness) this.MyData.StrokeThickness = iStrokeThickness;

			// Calculate the maximum value
			var oLengthConvert = new Common.Converters.UnitConverter();
			// The end-position limits are given in millimetres, from -5000 to 5000, and are
			// converted to dots at the printer density because SetDotRange works in dots.
			var oLengthParam = new Common.Converters.UnitConverter.ConvertParam();
			oLengthParam.BaseUnit = EnumCoordinateUnit.Mm;
			oLengthParam.Unit = EnumCoordinateUnit.Dot;
			// This reads Manager.Design.PrinterInfo again rather than oPrinterInfo; it is the same
			// source that was null-checked above.
			oLengthParam.Density = Manager.Design.PrinterInfo.Device.Dpm;

			// The position of the end of Y
			decimal decCalcMinY = (decimal)(oLengthConvert.Convert(Const.MinValue.Y, typeof(decimal), oLengthParam, System.Globalization.CultureInfo.CurrentCulture));
			decimal decCalcMaxY = (decimal)(oLengthConvert.Convert(Const.MaxValue.Y, typeof(decimal), oLengthParam, System.Globalization.CultureInfo.CurrentCulture));
			// The stored EndY is not clamped, so a value outside the new range stays until it is
			// edited.
			this.spnPosY.SetDotRange(eUnit, oPrinterInfo.Device.Dpm, decCalcMinY, decCalcMaxY);

			// X end position
			var oPosXConvert = new Common.Converters.UnitConverter();
			// The X range is built in the same way as the Y range, with its own converter and
			// parameters.
			var oPosXParam = new Common.Converters.UnitConverter.ConvertParam();
			oPosXParam.BaseUnit = EnumCoordinateUnit.Mm;
			oPosXParam.Unit = EnumCoordinateUnit.Dot;
			oPosXParam.Density = Manager.Design.PrinterInfo.Device.Dpm;
			decimal decCalcMinX = (decimal)(oPosXConvert.Convert(Const.MinValue.X, typeof(decimal), oPosXParam, System.Globalization.CultureInfo.CurrentCulture));
			decimal decCalcMaxX = (decimal)(oPosXConvert.Convert(Const.MaxValue.X, typeof(decimal), oPosXParam, System.Globalization.CultureInfo.CurrentCulture));
			this.spnPosX.SetDotRange(eUnit, oPrinterInfo.Device.Dpm, decCalcMinX, decCalcMaxX);
		}
		/// <summary>
		/// Show update unit.
		/// </summary>
		private void ShowUpdateUnit()
		{
			// Without design settings there is no unit string or unit to show.
			if (!Manager.Design.HasSettings) return;

			// One unit text is shared by both unit labels and is added to the end-position group
			// header.
			string sText = this.GetString(Const.LblUnit.Content, Manager.Design.CoordinateUnitString);
			this.lblLineLengthUnit.Content = sText;
			this.lblStrokeThicknessUnit.Content = sText;
			this.grpEndPos.Header = this.GetString(Const.GrpEndPos.Header) + sText;

			// The spin edits are given the unit as well as the labels, so that they show and parse
			// values in that unit while their limits stay in dots.
			EnumCoordinateUnit eCoordinateUnit = Manager.Design.CoordinateUnit;
			this.spnLineLength.CoordinateUnit = eCoordinateUnit;
			this.spnStrokeThickness.CoordinateUnit = eCoordinateUnit;
			this.spnPosY.CoordinateUnit = eCoordinateUnit;
			this.spnPosX.CoordinateUnit = eCoordinateUnit;
		}
		/// <summary>
		/// Update Direction
		/// </summary>
		private void ShowUpdateDirection()
		{
			// update printer model
			this.ShowUpdatePrinter();
		}
		/// <summary>
		/// Updating
		/// </summary>
		private void SetBasicUpdating()
		{
			// Updating needs only IsLoaded, so the parent can see Updating without a matching
			// Updated while the flag is cleared.
			if (this.IsLoaded)
			{
				this.m_oParentPanel.UpdatingData();
			}
		}
		/// <summary>
		/// Updated
		/// </summary>
		private void SetBasicUpdated()
		{
			// Both checks are needed: IsLoaded keeps events raised before the panel is shown away
			// from the parent, and the flag holds back Updated calls between a DataContext change
			// and the end of ShowInitial.
			if (this.IsLoaded && this.m_bDataContextChanged)
			{
				this.m_oParentPanel.UpdatedData();
			}
		}
		/// <summary>
		/// Handles the DataContextChanged event of the UserControl control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="DependencyPropertyChangedEventArgs" /> instance containing the event data.</param>
		private void UserControlDataContextChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
		{
			// Cleared on every context change and set again only in the finally block of
			// ShowInitial, so SetBasicUpdated does not forward edits made while new data is being
			// bound.
			this.m_bDataContextChanged = false; // Clear DataContextChanged Flag
		}
		/// <summary>
		/// This event handler is called when validating.
		/// </summary>
		/// <param name="sender">Event Sender</param>
		/// <param name="e">Event Parameter</param>
		private void txtObjectName_Validate(object sender, ValidationEventArgs e)
		{
			if (this.MyData == null) return;
			// Validation runs only while the user is editing inside this panel; programmatic
			// changes made while focus is elsewhere are accepted without checks.
			if (!this.IsKeyboardFocusWithin) return;

			string sErrMsg;
			// The name must be 1 to 128 characters long; a failure is shown as a warning that
			// blocks the value.
			if (LibUI.ValidateString(e.Value, false, Const.ObjectName.Length.Min, Const.ObjectName.Length.Max, EnumValidateType.None, this.GetString(Const.ValidateToolTip.ObjectName), out sErrMsg) != EnumValidateResult.OK)
			{
				e.IsValid = false;
				e.SetError(sErrMsg, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
				return;
			}

			// Check if the value is valid
			e.IsValid = true;
			// A name made only of blank characters is rejected by the design manager even after it
			// passes the length check.
			if (Manager.Design.IsSpaceObjectName(e.Value.ToString(), out sErrMsg))
			{
				e.IsValid = false;
				e.SetError(sErrMsg, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
				return;
			}

			// ObjectName is not changed, so it is valid as it is.
			if (!String.IsNullOrEmpty(this.MyData.Name) && this.MyData.Name.Equals(e.Value.ToString()))
			{
				e.IsValid = true;
				return;
			}

			// Check the object name.
			if (Manager.Design.IsExistsObjectName(e.Value.ToString(), out sErrMsg) == EnumExistsResult.Exist)
			{
				e.IsValid = false;
				e.SetError(sErrMsg, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
				return;
			}
			e.IsValid = true;
		}
		/// <summary>
		/// This event handler is called when validating.
		/// </summary>
		/// <param name="sender">Event Sender</param>
		/// <param name="e">Event Parameter</param>
		/// <param name="Min">Minimum</param>
		/// <param name="Max">Maximum</param>
		private void spnLineLength_OnValidate(object sender, ValidationEventArgs e, object Min, object Max)
		{
			if (this.MyData == null) return;
			if (!this.IsKeyboardFocusWithin) return;

			string sErrMsg;
			// Convert number check
			if (LibUI.ValidateNumber(e.Value, null, null, Convert.ToDecimal(Min), Convert.ToDecimal(Max), this.GetString(Const.ValidateToolTip.LineLength), out sErrMsg) != EnumValidateResult.OK)
			{
				e.IsValid = false;
				e.SetError(sErrMsg, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
				return;
			}
			e.IsValid = true;
		}
		/// <summary>
		/// This event handler is called when validating.
		/// </summary>
		/// <param name="sender">Event Sender</param>
		/// <param name="e">Event Parameter</param>
		/// <param name="Min">Minimum</param>
		/// <param name="Max">Maximum</param>
		private void spnStrokeThickness_OnValidate(object sender, ValidationEventArgs e, object Min, object Max)
		{
			if (this.MyData == null) return;
			if (!this.IsKeyboardFocusWithin) return;

			string sErrMsg;
			// Convert number check
			if (LibUI.ValidateNumber(e.Value, null, null, Convert.ToDecimal(Min), Convert.ToDecimal(Max), this.GetString(Const.ValidateToolTip.StrokeThickness), out sErrMsg) != EnumValidateResult.OK)
			{
				e.IsValid = false;
				e.SetError(sErrMsg, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
				return;
			}
			e.IsValid = true;
		}
		/// <summary>
		/// This event handler is called when validating.
		/// </summary>
		/// <param name="sender">Event Sender</param>
		/// <param name="e">Event Parameter</param>
		/// <param name="Min">Minimum</param>
		/// <param name="Max">Maximum</param>
		private void spnPosX_OnValidate(object sender, ValidationEventArgs e, object Min, object Max)
		{
			if (this.MyData == null) return;
			if (!this.IsKeyboardFocusWithin) return;

			string sErrMsg;
			// Convert number check
			if (LibUI.ValidateNumber(e.Value, null, null, Convert.ToDecimal(Min), Convert.ToDecimal(Max), this.GetString(Const.ValidateToolTip.EndX), out sErrMsg) != EnumValidateResult.OK)
			{
				e.IsValid = false;
				e.SetError(sErrMsg, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
				return;
			}
			e.IsValid = true;
		}
		/// <summary>
		/// This event handler is called when validating.
		/// </summary>
		/// <param name="sender">Event Sender</param>
		/// <param name="e">Event Parameter</param>
		/// <param name="Min">Minimum</param>
		/// <param name="Max">Maximum</param>
		private void spnPosY_OnValidate(object sender, ValidationEventArgs e, object Min, object Max)
		{
			if (this.MyData == null) return;
			if (!this.IsKeyboardFocusWithin) return;

			string sErrMsg;
			// Convert number check
			if (LibUI.ValidateNumber(e.Value, null, null, Convert.ToDecimal(Min), Convert.ToDecimal(Max), this.GetString(Const.ValidateToolTip.EndY), out sErrMsg) != EnumValidateResult.OK)
			{
				e.IsValid = false;
				e.SetError(sErrMsg, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
				return;
			}
			e.IsValid = true;
		}
		/// <summary>
		/// UIElement Updating
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void UIElement_Updating(object sender, EventArgs e)
		{
			this.SetBasicUpdating();
		}
		/// <summary>
		/// UIElement Updated
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void UIElement_Updated(object sender, EventArgs e)
		{
			this.SetBasicUpdated();
		}
		/// <summary>
		/// Called when [UIElement IsKeyboardFocusWithinChanged].
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="DependencyPropertyChangedEventArgs" /> instance containing the event data.</param>
		private void UIElement_IsKeyboardFocusWithinChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			// On focus gain, the help text for that control is shown; on focus loss, the panel
			// goes back to its default description.
			bool bKeyboardFocusWithin = (bool)e.NewValue;
			if (bKeyboardFocusWithin)
			{
				if (sender == this.txtObjectName)
				{
					this.ShowDescription(Const.Description.ObjectName.Title, Const.Description.ObjectName.Content);
					return;
				}
				if (sender == this.drpDirection)
				{
					this.ShowDescription(Const.Description.Direction.Title, Const.Description.Direction.Content);
					return;
				}
				if (sender == this.spnLineLength)
				{
					this.ShowDescription(Const.Description.LineLength.Title, Const.Description.LineLength.Content);
					return;
				}
				if (sender == this.drpLineType)
				{
					this.ShowDescription(Const.Description.LineType.Title, Const.Description.LineType.Content);
					return;
				}
				if (sender == this.spnStrokeThickness)
				{
					this.ShowDescription(Const.Description.StrokeThickness.Title, Const.Description.StrokeThickness.Content);
					return;
				}
				if (sender == this.drpStartPointType)
				{
					this.ShowDescription(Const.Description.StartPointType.Title, Const.Description.StartPointType.Content);
					return;
				}
				if (sender == this.drpEndPointType)
				{
					this.ShowDescription(Const.Description.EndPointType.Title, Const.Description.EndPointType.Content);
					return;
				}
				if (sender == this.spnPosY)
				{
					this.ShowDescription(Const.Description.EndY.Title, Const.Description.EndY.Content);
					return;
				}
				if (sender == this.spnPosX)
				{
					this.ShowDescription(Const.Description.EndX.Title, Const.Description.EndX.Content);
				}
			}
			else
			{
				this.m_oParentPanel.ShowDescription();
			}
		}
	}
}
