/*
 * Edits the barcode's detail settings: check digit options, start and stop characters, and segment
 * count, with each group shown only for the barcode types that use it. Assigning MyData rebinds
 * the controls, and ShowInitial then refreshes the check digit area and the start/stop lists
 * without overwriting the stored values. Each editor's Updating and Updated events go through the
 * parent panel's undo pair. Updated registers a step only after the current data context has
 * finished its initial refresh. When an editor gains keyboard focus, its own description is shown;
 * when focus leaves, the panel's default description returns.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Editors;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.Printer;
using static TELRIVIA.MLV5.MLDesign.Design.Manager;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.DataPanels.Barcode
{
	using Manager = TELRIVIA.MLV5.MLDesign.Manager;
	/// <summary>
	/// SetDetail.xaml の相互作用ロジック
	/// </summary>
	public partial class SetDetail : PanelContentBase
	{
		#region Private Const

		/// <summary>
		/// Each nested struct holds a pair of title and content keys that ShowDescription uses for
		/// one focused control.
		/// </summary>
		private class Const
		{
			#region Description

			internal struct Description
			{
				internal struct CdAutomaticSettings
				{
					internal const string Title
						= "CdAutomaticSettings.DescriptionTitle";

					internal const string Content
						= "CdAutomaticSettings.DescriptionContent";
				}

				internal struct CdAutomaticSettingsBtn
				{
					internal const string Title
						= "CdAutomaticSettingsBtn.DescriptionTitle";

					internal const string Content
						= "CdAutomaticSettingsBtn.DescriptionContent";
				}

				internal struct StartChar
				{
					internal const string Title
						= "StartChar.DescriptionTitle";

					internal const string Content
						= "StartChar.DescriptionContent";
				}

				internal struct StopChar
				{
					internal const string Title
						= "StopChar.DescriptionTitle";

					internal const string Content
						= "StopChar.DescriptionContent";
				}

				internal struct Segment
				{
					internal const string Title
						= "Segment.DescriptionTitle";

					internal const string Content
						= "Segment.DescriptionContent";
				}
			}

			#endregion Description

			#region ValidateToolTip

			internal struct ValidateToolTip
			{
				internal const string
					StartChar = "StartChar.ValidateToolTip";

				internal const string
					StopChar = "StopChar.ValidateToolTip";

				internal const string
					Segment = "Segment.ValidateToolTip";
				internal const string
					Segment_W_NotEven = "Segment.W_NotEven";
			}

			#endregion ValidateToolTip
		}

		#endregion Private Const

		#region Fields

		private Panel m_oParentPanel
			= null;
		/// <summary>
		/// False from a DataContext change until ShowInitial finishes; while it is false, Updated
		/// events register no undo step.
		/// </summary>
		private bool m_bDataContextChanged
			= false;

		#endregion Fields

		#region Constructors

		public SetDetail(Panel oParentPanel)
			: base(oParentPanel)
		{
			InitializeComponent();

			m_oParentPanel
				= oParentPanel;

			// The check digit choices do not depend on the barcode type, so this list is built
			// once here, while the start and stop lists are rebuilt for each type.
			CheckDigitTypeItems
				= DisplayStringAttributeDesign.CreateComboBoxEditItemsForEnum(
					typeof(EnumCheckDigitType));
		}

		#endregion Constructors

		#region Public Properties

		public TELRIVIA.MLV5.Common.Design.Data.Barcode MyData
		{
			get { return this.DataContext as TELRIVIA.MLV5.Common.Design.Data.Barcode; }
			// Setting new data rebinds every control and then refreshes the type-dependent layout
			// through ShowInitial.
			set
			{
				this.DataContext
					= value;
				ShowInitial();
			}
		}

		#region DependencyProperty

		#region CheckDigitTypeItems

		public static readonly DependencyProperty CheckDigitTypeItemsProperty
			= DependencyProperty.Register("CheckDigitTypeItems",
				typeof(List<ComboBoxEditItem>), typeof(SetDetail));

		public List<ComboBoxEditItem> CheckDigitTypeItems
		{
			get
			{
				return (List<ComboBoxEditItem>)GetValue(CheckDigitTypeItemsProperty);
			}
			private set
			{
				SetValue(CheckDigitTypeItemsProperty,
					value);
			}
		}

		#endregion CheckDigitTypeItems

		#region StartCharItems

		public static readonly DependencyProperty StartCharItemsProperty
			= DependencyProperty.Register("StartCharItems",
				typeof(List<ComboBoxEditItem>), typeof(SetDetail));

		public List<ComboBoxEditItem> StartCharItems
		{
			get
			{
				return (List<ComboBoxEditItem>)GetValue(StartCharItemsProperty);
			}
			private set
			{
				SetValue(StartCharItemsProperty,
					value);
			}
		}

		#endregion StartCharItems

		#region StopCharItems

		public static readonly DependencyProperty StopCharItemsProperty
			= DependencyProperty.Register("StopCharItems",
				typeof(List<ComboBoxEditItem>), typeof(SetDetail));

		public List<ComboBoxEditItem> StopCharItems
		{
			get
			{
				return (List<ComboBoxEditItem>)GetValue(StopCharItemsProperty);
			}
			private set
			{
				SetValue(StopCharItemsProperty,
					value);
			}
		}

		#endregion StopCharItems

		#endregion DependencyProperty

		#endregion Public Properties

		#region Public Methods

		/// <summary>
		/// The check digit area depends on both the barcode type (whether it is GS1 DataBar) and
		/// the check digit type (whether the button is enabled), so a change to either one
		/// refreshes it.
		/// </summary>
		public override void OnDataPropertyChanged(string sPropertyName)
		{
			switch (sPropertyName)
			{
				case "BarcodeType":
				case "CheckDigitType":
					ShowUpdatCdAuto();
					break;
			}
		}

		public void UpdateBarType(bool bUpdatedByUserAction)
		{
			ShowUpdateBarType(bUpdatedByUserAction);
		}

		#endregion Public Methods

		#region Private Methods

		#region ScreenDisplayControl

		/// <summary>
		/// The finally block sets the flag even when the control is not yet initialized or a
		/// refresh throws, so later Updated events can register undo steps.
		/// </summary>
		private void ShowInitial()
		{
			try
			{
				if( IsInitialized == false )
				{
					return;
				}

				m_oParentPanel.ShowDescription();

				ShowUpdatCdAuto();
				// false keeps the stored start and stop characters instead of resetting them to
				// the defaults for the type.
				ShowUpdateBarType(false);
			}
			finally
			{
				m_bDataContextChanged
					= true;
			}
		}

		private void ShowUpdatCdAuto()
		{
			if( IsInitialized == false )
			{
				return;
			}

			// The GS1 DataBar check comes from the parent, which looks up the symbol in the
			// current printer's list.
			if( m_oParentPanel.IsGS1DataBar == true )
			{
				grdCd.Visibility = Visibility.Collapsed;
			}
			else
			{
				grdCd.Visibility = Visibility.Visible;
			}

			if( MyData.CheckDigitType == EnumCheckDigitType.None )
			{
				btnCdAutomaticSettings.IsEnabled = false;
			}
			else
			{
				btnCdAutomaticSettings.IsEnabled = true;
			}
		}

		/// <summary>
		/// For Codabar-family types and Code39, it shows the start/stop selectors and fills them
		/// with that family's choices; for any other type it hides them. Only a user-driven change
		/// writes the family's default characters: A/A for the Codabar family, Aster/Aster for
		/// Code39.
		/// </summary>
		private void ShowUpdateBarType(bool bUpdatedByUserAction)
		{
			if( IsInitialized == false )
			{
				return;
			}
			if( MyData == null )
			{
				return;
			}

			EnumSymbolTypes enSymbolType
				= MyData.BarcodeType;

			// BeginInit and EndInit bracket the item list swap and the selection reset, so each
			// combo applies them as one batch.
			cmbStartChar.BeginInit();
			cmbStopChar.BeginInit();

			switch( enSymbolType )
			{
				#region NW7

				case EnumSymbolTypes.Codabar:
				case EnumSymbolTypes.ShortCodabar:
				case EnumSymbolTypes.SatocCodabar:
				{
					grdStartChar.Visibility = Visibility.Visible;
					grdStopChar.Visibility = Visibility.Visible;

					#region START

					this.StartCharItems
						= DisplayStringAttributeDesign.CreateComboBoxEditItemsForEnum(
							typeof(EnumStartCharForNW7));
					if( bUpdatedByUserAction == true )
					{
						this.MyData.DisplayStartChar
							= EnumStartCharForNW7.A;
					}

					#endregion START

					#region STOP

					this.StopCharItems
						= DisplayStringAttributeDesign.CreateComboBoxEditItemsForEnum(
							typeof(EnumStopCharForNW7));
					if( bUpdatedByUserAction == true )
					{
						this.MyData.DisplayStopChar
							= EnumStopCharForNW7.A;
					}

					#endregion STOP

					break;
				}

				#endregion NW7

				#region CODE 39

				case EnumSymbolTypes.Code39:
				{
					grdStartChar.Visibility = Visibility.Visible;
					grdStopChar.Visibility = Visibility.Visible;

					#region START

					this.StartCharItems
						= DisplayStringAttributeDesign.CreateComboBoxEditItemsForEnum(
							typeof(EnumStartCharForCode39));
					if( bUpdatedByUserAction == true )
					{
						this.MyData.DisplayStartChar
							= EnumStartCharForCode39.Aster;
					}

					#endregion START

					#region STOP

					this.StopCharItems
						= DisplayStringAttributeDesign.CreateComboBoxEditItemsForEnum(
							typeof(EnumStopCharForCode39));
					if( bUpdatedByUserAction == true )
					{
						this.MyData.DisplayStopChar
							= EnumStopCharForCode39.Aster;
					}

					#endregion STOP

					break;
				}

				#endregion CODE 39

				default:
				{
					grdStartChar.Visibility = System.Windows.Visibility.Collapsed;
					grdStopChar.Visibility = System.Windows.Visibility.Collapsed;

					break;
				}
			}

			// A null stored character clears the combo's selection, so no stale pick from the
			// previous item list is shown.
			if( (grdStartChar.Visibility == System.Windows.Visibility.Visible)
					&& (this.MyData.DisplayStartChar == null) )
			{
				cmbStartChar.SelectedIndex
					= -1;
			}

			if( (grdStopChar.Visibility == System.Windows.Visibility.Visible)
					&& (this.MyData.DisplayStopChar == null) )
			{
				cmbStopChar.SelectedIndex
					= -1;
			}

			cmbStartChar.EndInit();
			cmbStopChar.EndInit();

			// A segment count is offered only for Gs1DataBar_Expanded; every other type hides it.
			if( enSymbolType == EnumSymbolTypes.Gs1DataBar_Expanded )
			{
				grdSegment.Visibility = System.Windows.Visibility.Visible;
			}
			else
			{
				grdSegment.Visibility = System.Windows.Visibility.Collapsed;
			}
		}

		#endregion ScreenDisplayControl

		#region Tool

		/// <summary>
		/// Forwards to the parent's UpdatingData to take an undo snapshot before a control writes
		/// its value.
		/// </summary>
		private void SetBasicUpdating()
		{
			if( IsLoaded == true )
			{
				m_oParentPanel.UpdatingData();
			}
		}

		/// <summary>
		/// Skips registering while the data context is still being refreshed, so values pushed
		/// during rebinding create no undo step.
		/// </summary>
		private void SetBasicUpdated()
		{
			if( (IsLoaded == true)
					&& (m_bDataContextChanged == true) )
			{
				m_oParentPanel.UpdatedData();
			}
		}

		#endregion Tool

		#region Control Event

		#region normal

		private void btnCdAutomaticSettings_Click(object sender, RoutedEventArgs e)
		{
			// The snapshot is taken before the dialog opens so that the undo step holds the values
			// from before the edit; if the result is not OK, the method returns without
			// registering it.
			DesignUndoBufferInfo oDesignUndoBufferInfo
				= Manager.Design.RegistSelectedObjectUndoReady();

			CdAutomaticSettings oCdAutomaticSettings
				= this.MyData.CdAutomaticSettings;
			// The dialog starts with the current check digit type and can change it together with
			// the other settings, so both are written back on OK.
			oCdAutomaticSettings.CheckDigitType = this.MyData.CheckDigitType;

			if( Manager.Design.SetCdParam(this,
				ref oCdAutomaticSettings) != EnumResult.OK )
			{
				return;
			}

			this.MyData.CheckDigitType = oCdAutomaticSettings.CheckDigitType;
			this.MyData.CdAutomaticSettings = oCdAutomaticSettings;

			oDesignUndoBufferInfo.Regist();
		}

		private void drpCdAutomaticSettings_Updating(object sender, EventArgs e)
		{
			SetBasicUpdating();
		}

		private void drpCdAutomaticSettings_Updated(object sender, EventArgs e)
		{
			// Makes sure CdAutomaticSettings is never left null after an edit; later code such as
			// the button handler reads it directly.
			if( MyData.CdAutomaticSettings == null )
			{
				MyData.CdAutomaticSettings
					= new CdAutomaticSettings();
			}

			SetBasicUpdated();
		}

		private void cmbStartChar_Updating(object sender, EventArgs e)
		{
			SetBasicUpdating();
		}

		private void cmbStartChar_Updated(object sender, EventArgs e)
		{
			SetBasicUpdated();
		}

		private void cmbStopChar_Updating(object sender, EventArgs e)
		{
			SetBasicUpdating();
		}

		private void cmbStopChar_Updated(object sender, EventArgs e)
		{
			SetBasicUpdated();
		}

		private void spnSegment_Validate(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e)
		{
			if( IsInitialized == false )
			{
				return;
			}
			if( MyData == null )
			{
				return;
			}

			// Validation runs only while focus is inside this control, so values set by rebinding
			// are not flagged.
			if( IsKeyboardFocusWithin == false )
			{
				return;
			}

			#region RangeCheck

			// The allowed segment range is 2 to 22 inclusive, and the check below also requires a
			// non-zero value to be even.
			decimal dMin
				= 2;
			decimal dMax
				= 22;

			string sErrorMessage;
			EnumValidateResult enResult
				= LibUI.ValidateNumber(
					e.Value,
					null,
					null,
					dMin,
					dMax,
					this.GetString("Segment.ValidateToolTip"),
					out sErrorMessage);

			e.IsValid
				= true;

			if( enResult != EnumValidateResult.OK )
			{
				e.IsValid
					= false;
				e.SetError(
					sErrorMessage,
					DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
			}

			#endregion RangeCheck

			#region NotEvenCheck

			// If both checks fail, the not-even warning is set after the range warning.
			int nValue
				= System.Convert.ToInt32(e.Value);

			if( (nValue != 0)
					&& (nValue % 2) != 0 )
			{
				e.IsValid
					= false;
				e.SetError(
					GetString("Segment.W_NotEven"),
					DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
				// An odd value switches the spinner to steps of 1 so the user can reach an even
				// number; once the value is valid, steps go back to 2. Example: 5 fails with the
				// not-even warning and a step of 1, then 6 passes and the step returns to 2.
				this.spnSegment.Increment
					= 1;
			}

			if( e.IsValid == true )
			{
				this.spnSegment.Increment
					= 2;
			}

			#endregion NotEvenCheck
		}

		private void spnSegment_Updating(object sender, EventArgs e)
		{
			SetBasicUpdating();
		}

		private void spnSegment_Updated(object sender, EventArgs e)
		{
			SetBasicUpdated();
		}

		#endregion normal

		#region Focus

		/// <summary>
		/// Marks the start of a rebinding; ShowInitial sets the flag again when it finishes.
		/// </summary>
		private void UserControlDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			m_bDataContextChanged
				= false;
		}

		private void UIElement_IsKeyboardFocusWithinChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			// On focus gain, the description for the focused control is shown; on focus loss, the
			// parent restores the panel's default description.
			if( (bool)e.NewValue == true )
			{
				if( sender == drpCdAutomaticSettings )
				{
					ShowDescription(
						Const.Description.CdAutomaticSettings.Title,
						Const.Description.CdAutomaticSettings.Content);
				}
				else if( sender == btnCdAutomaticSettings )
				{
					ShowDescription(
						Const.Description.CdAutomaticSettingsBtn.Title,
						Const.Description.CdAutomaticSettingsBtn.Content);
				}
				else if( sender == cmbStartChar )
				{
					ShowDescription(
						Const.Description.StartChar.Title,
						Const.Description.StartChar.Content);
				}
				else if( sender == cmbStopChar )
				{
					ShowDescription(
						Const.Description.StopChar.Title,
						Const.Description.StopChar.Content);
				}
				else if( sender == spnSegment )
				{
					ShowDescription(
						Const.Description.Segment.Title,
						Const.Description.Segment.Content);
				}
			}
			else
			{
				m_oParentPanel
					.ShowDescription();
			}
		}

		#endregion Focus

		#endregion Control Event

		#endregion Private Methods
	}
}
