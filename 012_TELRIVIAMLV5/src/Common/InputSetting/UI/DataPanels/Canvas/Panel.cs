/*
 * Presents a DisplaySettings object in a data panel that shows only its basic section. The
 * constructor stores the object, makes it the DataContext, fills the basic section with a SetBasic
 * that is handed this panel, collapses the detail and attribute sections and shows a description.
 * Later DataContext changes are pushed into the SetBasic, and they refresh the description once
 * the panel is loaded. UpdatingDataContext is true while that update runs.
 */
using System.Windows;


using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.Input.Data;

namespace TELRIVIA.MLV5.Common.InputSetting.UI.DataPanels.Canvas
{
	public class Panel : TELRIVIA.MLV5.Controls.DataPanelBase
	{
        private TELRIVIA.MLV5.Common.Input.Data.DisplaySettings m_oData;
        private bool m_bUpdatingDataContext;

        public Panel( TELRIVIA.MLV5.Common.Input.Data.DisplaySettings oData )
        {
            // Register Events
            this.DataContextChanged += new DependencyPropertyChangedEventHandler( Panel_DataContextChanged );

            // Set Data Context
            m_oData = oData;
            this.DataContext = oData;

            // Initialize
            Title = TitleString;
            IsHelpEnabled = true;
			
			// Set Basic
            BasicContent = new SetBasic( this );
            BasicVisibility = Visibility.Visible;
            BasicExpanded = true;

            // Set Detail
            DetailContent = null;
            DetailVisibility = Visibility.Collapsed;
            DetailExpanded = false;

            // Set Attribute
            AttributeContent = null;
            AttributeVisibility = Visibility.Collapsed;
            AttributeExpanded = false;

			// Show Description
            ShowDescription();
        }

        public new TELRIVIA.MLV5.Common.Input.Data.DisplaySettings Data{ get { return m_oData; } }
        public SetBasic Basic{ get { return BasicContent as SetBasic; } }
		public string TitleString{ get{ return Manager.InputSetting.GetBaseString("DataWindow.NoSelect.Title"); } }
        public bool UpdatingDataContext{ get { return m_bUpdatingDataContext; } }

		public override void ShowDescription()
		{
            string strDescription = Basic.GetString( "Default.DescriptionContent", Title );
            ShowDescription( Title, strDescription );
		}

        // Event
        private void Panel_DataContextChanged( object sender, DependencyPropertyChangedEventArgs e )
        {
            m_bUpdatingDataContext = true;

            // Update Data Context
            if( Basic != null ){
                Basic.DataContext = this.DataContext;
            }

            // Update Description
            if( this.IsLoaded ){
                ShowDescription();
            }
            m_bUpdatingDataContext = false;
        }
    }
}
