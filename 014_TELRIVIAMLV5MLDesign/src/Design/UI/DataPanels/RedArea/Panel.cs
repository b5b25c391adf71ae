/*
 * Shows one RedArea data object in an editor panel made of a basic section and an attribute
 * section; the detail section is left empty and hidden. Show moves the PropertyChanged
 * subscription from the previous object to the new one and then gives the object to both sections.
 * Data property changes and design-settings changes are passed on to both sections. Undo works in
 * two steps: UpdatingData captures undo info before an edit, and UpdatedData registers it
 * afterwards, so the two must be called in that order.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;


namespace TELRIVIA.MLV5.MLDesign.Design.UI.DataPanels.RedArea
{
	public class Panel : PanelBase
	{
		#region Members

		TELRIVIA.MLV5.Common.Design.Data.RedArea m_oData;
		Manager.DesignUndoBufferInfo m_oUndoBufferReady;

		#endregion

		#region Constructors

		public Panel()
			: base()
		{
			// Help
			IsHelpEnabled = true;
			HelpId = "MLDesign_DataPanels_Design_RedArea";

			// 기본
			// 1. Content
			BasicContent = new SetBasic( this );

			// 2. Visibility, Expanded
			BasicVisibility = Visibility.Visible;
			BasicExpanded = true;

			// 상세
			// 1. Content
			DetailContent = null;

			// 2. Visibility, Expanded
			DetailVisibility = Visibility.Collapsed;
			DetailExpanded = false;

			// 기타
			// 1. Content
			AttributeContent = new SetAttribute( this );

			// 2. Visibility, Expanded
			AttributeVisibility = Visibility.Visible;
			AttributeExpanded = true;
		}
		#endregion

		#region Properties

		public TELRIVIA.MLV5.Common.Design.Data.RedArea Data => m_oData;

		public SetBasic Basic => BasicContent as SetBasic;

		public SetAttribute Attribute => AttributeContent as SetAttribute;

		#endregion

		#region Methods

		public void Show( TELRIVIA.MLV5.Common.Design.Data.RedArea oData, Boolean bSetFocus )
		{
			// Unsubscribe from the previous object first, so changes to an object that is no
			// longer shown stop reaching the sections.
			if( m_oData != null )
			{
				m_oData.PropertyChanged -= MyData_PropertyChanged;
			}

			m_oData = oData;

			if( m_oData != null )
			{
				m_oData.PropertyChanged += MyData_PropertyChanged;
			}

			Title = m_oData.NameString;
			Basic.MyData = m_oData;
			Attribute.MyData = m_oData;

			if( bSetFocus )
			{
				Basic.SetFocus();
			}
		}

		public override void ShowDescription()
		{
			string sTitle = Basic.GetString( "Default.DescriptionTitle" );
			string sDescription = Basic.GetString( "Default.DescriptionContent" );
			ShowDescription( sTitle, sDescription );
		}

		/// <summary>
		/// Captures undo info for the selected object only while the panel is loaded; when the
		/// panel is not loaded, it returns whatever was stored before.
		/// </summary>
		public Manager.DesignUndoBufferInfo UpdatingData()
		{
			if( IsLoaded )
			{
				// 되돌리기 정보를 구합니다.
				m_oUndoBufferReady = TELRIVIA.MLV5.MLDesign.Manager.Design.RegistSelectedObjectUndoReady();
			}

			return m_oUndoBufferReady;
		}

		/// <summary>
		/// Expects UpdatingData to have stored the undo info first; after registering it, the field
		/// is cleared so the next edit captures fresh info.
		/// </summary>
		public void UpdatedData()
		{
			if( IsLoaded )
			{
				// 되돌리기 정보를 등록합니다.
				m_oUndoBufferReady.Regist();
				m_oUndoBufferReady = null;
			}
		}
		#endregion

		#region Overrides

		protected override void OnDesignSettingsChanged( string sPropertyName )
		{
			Basic.OnDesignSettingsChanged( sPropertyName );
			Attribute.OnDesignSettingsChanged( sPropertyName );
		}
		#endregion

		#region Implements

		#region MyData_PropertyChanged

		void MyData_PropertyChanged( object sender, System.ComponentModel.PropertyChangedEventArgs e )
		{
			Basic.OnDataPropertyChanged( e.PropertyName );
			Attribute.OnDataPropertyChanged( e.PropertyName );
		}
		#endregion

		#endregion
	}
}
