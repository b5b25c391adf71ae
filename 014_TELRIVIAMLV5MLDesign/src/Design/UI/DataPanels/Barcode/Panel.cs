/*
 * Hosts the barcode property editor as three sections (basic, detail and attribute), each built in
 * the constructor and each given the same Barcode object in Show. Show moves the PropertyChanged
 * subscription to the new object, and later property changes are passed on to every section. The
 * detail section's visibility is recomputed when the barcode type changes, because it depends on
 * the current printer's symbol list. UpdatingData and UpdatedData are a pair around one edit: the
 * first takes an undo-ready snapshot from the design manager, and the second registers it as an
 * undo step and clears it.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Linq;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.Printer;
using static TELRIVIA.MLV5.MLDesign.Design.Manager;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.DataPanels.Barcode
{
	using Manager = TELRIVIA.MLV5.MLDesign.Manager;
	public class Panel : PanelBase
	{
		#region Constructors

		public Panel()
		{
			this.IsHelpEnabled
				= true;
			this.HelpId
				= "MLDesign_DataPanels_Design_Barcode";

			#region Basic

			this.BasicContent
				= new SetBasic(this);
			this.BasicVisibility
				= Visibility.Visible;
			this.BasicExpanded
				= true;

			#endregion Basic

			#region Detail

			this.DetailContent
				= new SetDetail(this);
			// No data is set at this point, so this gives Collapsed; Show recomputes it once data
			// arrives.
			this.DetailVisibility
				= GetDetailVisibility();

			this.DetailExpanded
				= false;

			#endregion Detail

			#region Attribute

			this.AttributeContent
				= new SetAttribute(this);
			this.AttributeVisibility
				= Visibility.Visible;
			this.AttributeExpanded
				= true;

			#endregion Attribute
		}

		#endregion Constructors

		#region Public Properties

		public TELRIVIA.MLV5.Common.Design.Data.Barcode Data
		{
			get { return m_oData; }
		}

		public SetBasic Basic
		{
			get { return this.BasicContent as SetBasic; }
		}

		public SetDetail Detail
		{
			get { return this.DetailContent as SetDetail; }
		}

		public SetAttribute Attribute
		{
			get { return this.AttributeContent as SetAttribute; }
		}

		public DesignUndoBufferInfo DesignUndoBufferInfo
		{
			get { return m_oUndoBufferReady; }
		}

		/// <summary>
		/// Searches the current printer's barcode symbols for the first one whose type equals the
		/// data's BarcodeType and returns its GS1DataBar flag. Any missing link gives false: no
		/// data, no printer info, no symbol list or no matching symbol.
		/// </summary>
		public bool IsGS1DataBar
		{
			get
			{
				if( m_oData == null )
				{
					return false;
				}

				PrinterInfo oPrinterInfo
					= Manager.Design.PrinterInfo;
				if( oPrinterInfo == null )
				{
					return false;
				}
				Symbol[] aoSymbols
					= oPrinterInfo.GetSymbols(
						EnumSymbolGroup.Barcode);
				if( aoSymbols == null )
				{
					return false;
				}
				var vSeries
					= aoSymbols.ToList()
						.Where(
							oItem => oItem.SymbolBasic.Type
								.Equals(m_oData.BarcodeType));
				if( vSeries.Count() == 0 )
				{
					return false;
				}

				Symbol oSymbol
					= vSeries.First();
				if( oSymbol == null )
				{
					return false;
				}

				return oSymbol.GS1DataBar;
			}
		}

		#endregion Public Properties

		#region Public Methods

		public void Show(TELRIVIA.MLV5.Common.Design.Data.Barcode oData, bool bSetFocus)
		{
			// Unhooking the previous object first stops its changes from reaching the sections
			// after the panel has moved to other data.
			if( m_oData != null )
			{
				m_oData.PropertyChanged
					-= MyData_PropertyChanged;
			}

			m_oData
				= oData;

			if( m_oData != null )
			{
				m_oData.PropertyChanged
					+= MyData_PropertyChanged;
			}

			this.Title
				= m_oData.NameString;

			Basic.MyData = m_oData;
			Detail.MyData = m_oData;
			// Recomputed after the sections receive the new data, because the new object's barcode
			// type can differ from the previous one's.
			this.DetailVisibility
				= GetDetailVisibility();
			Attribute.MyData = m_oData;

			if( bSetFocus == true )
			{
				Basic.SetFocus();
			}
		}

		public override void ShowDescription()
		{
			string sTitle
				= Basic.GetString("Default.DescriptionTitle");
			string sContent
				= Basic.GetString("Default.DescriptionContent");

			ShowDescription(
				sTitle,
				sContent);
		}

		/// <summary>
		/// Call this before an edit; the snapshot is held in the field until UpdatedData registers
		/// it, and nothing is taken while the panel is not loaded.
		/// </summary>
		public DesignUndoBufferInfo UpdatingData()
		{
			if( IsLoaded == true )
			{
				m_oUndoBufferReady
					= Manager.Design.RegistSelectedObjectUndoReady();
			}

			return m_oUndoBufferReady;
		}

		public void UpdatedData()
		{
			if( IsLoaded == true )
			{
				// Registers the snapshot taken by UpdatingData as one undo step and then clears
				// it, so each UpdatingData call should be matched by exactly one UpdatedData call.
				m_oUndoBufferReady.Regist();
				m_oUndoBufferReady = null;
			}
		}

		#endregion Public Methods

		#region Protected Methods

		protected override void OnDesignSettingsChanged(string sPropertyName)
		{
			Basic.OnDesignSettingsChanged(sPropertyName);
			Attribute.OnDesignSettingsChanged(sPropertyName);
		}

		#endregion Protected Methods

		#region Private Methods

		/// <summary>
		/// Example: a symbol flagged as GS1 DataBar with a type other than Gs1DataBar_Expanded
		/// collapses the detail section, while Gs1DataBar_Expanded keeps it visible because its
		/// segment setting lives there.
		/// </summary>
		private Visibility GetDetailVisibility()
		{
			if( m_oData == null )
			{
				return Visibility.Collapsed;
			}

			if( (IsGS1DataBar == true)
					&& (m_oData.BarcodeType
						!= EnumSymbolTypes.Gs1DataBar_Expanded) )
			{
				return Visibility.Collapsed;
			}

			return Visibility.Visible;
		}

		private void MyData_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			Basic.OnDataPropertyChanged(
				e.PropertyName);
			// A barcode type change is the only change that can alter detail visibility, and the
			// visibility is updated before Detail reacts to the same change.
			switch( e.PropertyName )
			{
				case "BarcodeType":
					this.DetailVisibility
						= GetDetailVisibility();
					break;
			}
			Detail.OnDataPropertyChanged(
				e.PropertyName);
			Attribute.OnDataPropertyChanged(
				e.PropertyName);
		}

		#endregion Private Methods

		#region Private Variables

		private TELRIVIA.MLV5.Common.Design.Data.Barcode m_oData
			= null;
		private DesignUndoBufferInfo m_oUndoBufferReady
			= null;

		#endregion Private Variables
	}
}
