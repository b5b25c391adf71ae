/*
 * Edits the basic values of a RedArea: its object name, head block and height. The object is held
 * as the DataContext. Setting MyData replaces the DataContext and then runs ShowInitial, which
 * refreshes the description and the height unit and range that depend on the design settings.
 * UserControlDataContextChanged clears m_bDataContextChanged, and ShowInitial sets it again, so
 * edits are only registered for undo once the new object has finished loading. Each editor's
 * Updating and Updated events go through SetBasicUpdating and SetBasicUpdated to the parent
 * panel's UpdatingData and UpdatedData. Validation only runs while keyboard focus is inside this
 * control.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

using DevExpress.Xpf.Editors;

using LibUI = TELRIVIA.MLV5.LibUI;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.DataPanels.RedArea
{
	public partial class SetBasic : PanelContentBase
	{
		#region Members

		Panel m_oParentPanel;

		/// <summary>
		/// False from a DataContext change until ShowInitial finishes; while it is false,
		/// SetBasicUpdated skips registering undo.
		/// </summary>
		bool m_bDataContextChanged;

		#endregion

		#region Constructors

		public SetBasic( Panel oParentPanel )
			: base( oParentPanel )
		{
			InitializeComponent();

			m_oParentPanel = oParentPanel;

			// Builds the head-block dropdown items from EnumHeadBlock once, when the section is
			// created.
			HeadBlockItems = TELRIVIA.MLV5.Common.Design.DisplayStringAttributeDesign.CreateComboBoxEditItemsForEnum( typeof( TELRIVIA.MLV5.Common.Design.EnumHeadBlock ) );

			// Wired in code because this handler also receives the spin edit's current Min and
			// Max, which spnHeight_OnValidate checks the value against.
			spnHeight.OnValidate += new TELRIVIA.MLV5.Controls.CoordinateSpinEdit.ValidateEventHandler( spnHeight_OnValidate );
		}

		#endregion

		#region Properties

		public TELRIVIA.MLV5.Common.Design.Data.RedArea MyData
		{
			get => DataContext as TELRIVIA.MLV5.Common.Design.Data.RedArea;
			set
			{
				DataContext = value;
				ShowInitial();
			}
		}
		#endregion

		#region DependencyProperties


		public static readonly DependencyProperty HeadBlockItemsProperty = DependencyProperty.Register( "HeadBlockItems", typeof( List<ComboBoxEditItem> ), typeof( SetBasic ), new PropertyMetadata( ( PropertyChangedCallback )null ) );
		public List<ComboBoxEditItem> HeadBlockItems
		{
			get => ( List<ComboBoxEditItem> )GetValue( HeadBlockItemsProperty );
			private set => SetValue( HeadBlockItemsProperty, value );
		}

		#endregion

		#region Override functions

		public override void SetFocus()
		{
			txtObjectName.Focus();
		}

		public override void OnDesignSettingsChanged( string sPropertyName )
		{
			// A null name counts as a change to any of the listed settings, so it forces a full
			// refresh too.
			if( sPropertyName == null || sPropertyName == "PrinterModel" || sPropertyName == "PrinterDpm"
				 || sPropertyName == "SheetSettings" || sPropertyName == "CoordinateUnit" )
			{
				ShowUpdateDesignSettings();
			}
		}

		public override void OnDataPropertyChanged( string sPropertyName )
		{
			// Renames grouped objects from the previously seen name to the new one, then remembers
			// the new name so the next rename starts from it.
			if( sPropertyName == nameof( TELRIVIA.MLV5.Common.Design.Data.RedArea.Name ) )
			{
				// 그룹핑된 Object의 명칭을 변경합니다.
				TELRIVIA.MLV5.MLDesign.Manager.Design.UpdateGroupingObjectName( BeforeObjectName, MyData.Name );
				BeforeObjectName = MyData.Name;
			}

		}

		#endregion

		#region Implements

		private void ShowInitial()
		{
			try
			{
				m_oParentPanel.ShowDescription();
				ShowUpdateDesignSettings();
			}
			finally
			{
				// Set in finally, so the flag is restored even if showing the description or the
				// settings throws.
				m_bDataContextChanged = true;
			}
		}

		private void ShowUpdateDesignSettings()
		{
			// Returns early before InitializeComponent has built the named controls.
			if( !IsInitialized ) return;

			lblHeightUnit.Content = GetString( Const.LblUnit.Content, TELRIVIA.MLV5.MLDesign.Manager.Design.CoordinateUnitString );

			var oDesignSettings = TELRIVIA.MLV5.MLDesign.Manager.Design.Settings;
			var oPrinterInfo = TELRIVIA.MLV5.MLDesign.Manager.Design.PrinterInfo;

			// Resets the name baseline that OnDataPropertyChanged renames from, so it matches the
			// object now shown.
			BeforeObjectName = MyData.Name;

			spnHeight.CoordinateUnit = TELRIVIA.MLV5.MLDesign.Manager.Design.CoordinateUnit;

			double dDpm = 0;
			decimal decMinValue;
			decimal decMaxValue;
			if( oPrinterInfo != null ) dDpm = oPrinterInfo.Device.Dpm;

			// The height range starts at 1 dot; the maximum is the sheet height converted from
			// millimetres to dots for the current printer.
			decMinValue = 1;
			// Without both settings and printer info, SetDotRange is not called, so the spin edit
			// keeps its earlier range.
			if( oDesignSettings != null && oPrinterInfo != null )
			{
				decMaxValue = oPrinterInfo.Device.MM2Dot( oDesignSettings.SheetSettings.SheetHeight );
				spnHeight.SetDotRange(
					TELRIVIA.MLV5.MLDesign.Manager.Design.CoordinateUnit,
					dDpm,
					decMinValue,
					decMaxValue
					);
			}
		}
		#endregion

		#region Updating, Updated
		private void SetBasicUpdating()
		{
			if( IsLoaded )
			{
				m_oParentPanel.UpdatingData();
			}
		}

		private void SetBasicUpdated()
		{
			// Skips the undo registration while a new DataContext is still loading, so values
			// pushed by the binding are not recorded as user edits.
			if( IsLoaded && m_bDataContextChanged )
			{
				m_oParentPanel.UpdatedData();
			}
		}

		private void UserControlDataContextChanged( object sender, DependencyPropertyChangedEventArgs e )
		{
			m_bDataContextChanged = false;
		}

		#endregion

		#region Validate

		private void txtObjectName_Validate( object sender, ValidationEventArgs e )
		{
			String sErrorMessage;

			if( MyData == null ) return;

			// Values set by binding or code arrive without keyboard focus inside the control, so
			// they are not checked.
			if( IsKeyboardFocusWithin )
			{
				try
				{
					// The first check applies the 1 to 128 character length rule from
					// Const.ObjectName.Length.
					if( LibUI.ValidateString( e.Value,
							false,
							Const.ObjectName.Length.Min,
							Const.ObjectName.Length.Max,
							EnumValidateType.None,
							GetString( Const.ValidateToolTip.ObjectName ),
							out sErrorMessage ) != EnumValidateResult.OK )
					{
						e.IsValid = false;
						e.SetError( sErrorMessage, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning );
						return;
					}

					e.IsValid = true;

					if( TELRIVIA.MLV5.MLDesign.Manager.Design.IsSpaceObjectName( e.Value.ToString(), out sErrorMessage ) )
					{
						e.IsValid = false;
						e.SetError( sErrorMessage, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning );
						return;
					}
					else if( !String.IsNullOrEmpty( MyData.Name ) && MyData.Name.Equals( e.Value.ToString() ) )
					{
						e.IsValid = true;
						return;
					}
					else if( TELRIVIA.MLV5.MLDesign.Manager.Design.IsExistsObjectName( e.Value.ToString(), out sErrorMessage ) == EnumExistsResult.Exist )
					{
						e.IsValid = false;
						e.SetError( sErrorMessage, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning );
						return;
					}

					e.IsValid = true;
				}
				catch( Exception ex )
				{
					// The exception is handled here and not rethrown, so e.IsValid keeps whatever
					// value it already had.
					HandleException( ex, false );
				}
			}
		}

		private void txtObjectName_Updating( object sender, EventArgs e )
		{
			SetBasicUpdating();
		}

		private void txtObjectName_Updated( object sender, EventArgs e )
		{
			SetBasicUpdated();
		}

		private void drpHeadBlock_Updating( object sender, EventArgs e )
		{
			SetBasicUpdating();
		}

		private void drpHeadBlock_Updated( object sender, EventArgs e )
		{
			SetBasicUpdated();
		}

		private void spnHeight_OnValidate( object sender, ValidationEventArgs e, object Min, object Max )
		{
			Decimal decMin;
			Decimal decMax;

			if( MyData == null ) return;

			if( IsKeyboardFocusWithin )
			{
				try
				{
					// Min and Max come from the spin edit as plain objects, so they are converted
					// before the numeric range check.
					decMin = Convert.ToDecimal( Min );
					decMax = Convert.ToDecimal( Max );

					string errorMessage;
					if( LibUI.ValidateNumber( e.Value,
							null,
							null,
							decMin,
							decMax,
							GetString( Const.ValidateToolTip.Height ),
							out errorMessage ) != EnumValidateResult.OK )
					{
						e.IsValid = false;
						e.SetError( errorMessage, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning );
						return;
					}

					e.IsValid = true;
				}
				catch( Exception ex )
				{
					HandleException( ex, false );
				}
			}
		}

		private void spnHeight_Updating( object sender, EventArgs e )
		{
			SetBasicUpdating();
		}

		private void spnHeight_Updated( object sender, EventArgs e )
		{
			SetBasicUpdated();
		}

		#endregion
		/// <summary>
		/// 포커스를 받은 컨트롤에 맞는 Title, Description을 표시합니다.
		/// </summary>
		private void UIElement_IsKeyboardFocusWithinChanged( object sender, DependencyPropertyChangedEventArgs e )
		{
			if( ( bool )e.NewValue )
			{
				if( sender == txtObjectName )
				{
					ShowDescription( Const.Description.ObjectName.Title, Const.Description.ObjectName.Content );
				}
				else if( sender == spnHeight )
				{
					ShowDescription( Const.Description.Height.Title, Const.Description.Height.Content );
				}
				else if( sender == drpHeadBlock )
				{
					ShowDescription( Const.Description.HeadBlock.Title, Const.Description.HeadBlock.Content );
				}
			}
			else
			{
				// Losing focus goes back to the panel's default title and description.
				m_oParentPanel.ShowDescription();
			}
		}



		#region Constant

		/// <summary>
		/// The string constants are resource keys that are looked up through GetString or
		/// ShowDescription, not text shown as is.
		/// </summary>
		private class Const
		{
			#region Descriptions

			public struct Description
			{
				public struct ObjectName
				{
					public const String Title = "ObjectName.DescriptionTitle";
					public const String Content = "ObjectName.DescriptionContent";
				}
				public struct Height
				{
					public const String Title = "Height.DescriptionTitle";
					public const String Content = "Height.DescriptionContent";
				}
				public struct HeadBlock
				{
					public const String Title = "HeadBlock.DescriptionTitle";
					public const String Content = "HeadBlock.DescriptionContent";
				}
			}
			#endregion

			#region GrpSizeUnit

			public struct GrpSizeUnit
			{
				public const String Header = "GrpSizeUnit.Header";
			}
			#endregion

			#region LblUnit

			public struct LblUnit
			{
				public const String Content = "LblUnit.Content";
			}
			#endregion

			#region ObjectName

			public struct ObjectName
			{
				public struct Length
				{
					public const int Min = 1;
					public const int Max = 128;
				}
			}
			#endregion

			#region ValidateToolTip

			public struct ValidateToolTip
			{
				public const String ObjectName = "ObjectName.ValidateToolTip";
				public const String Height = "Height.ValidateToolTip";
			}
			#endregion
		}
		#endregion
	}
}
