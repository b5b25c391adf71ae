/*
 * Presents an Image input object in a data panel that shows its basic and attribute sections. The
 * constructor stores the object as both the field and the DataContext, and titles the panel with
 * the display string of the object's InputObjectType. It then builds a SetBasic and a
 * CommonAttribute, each handed this panel, and shows a description. When DataContext changes, the
 * handler re-reads the data from it, passes the new context to both sections and refreshes the
 * description once the panel is loaded.
 */
using System.Windows;


using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.Input.Data;


namespace TELRIVIA.MLV5.Common.InputSetting.UI.DataPanels.Image
{
    public class Panel : TELRIVIA.MLV5.Controls.DataPanelBase
    {
        private TELRIVIA.MLV5.Common.Input.Data.Image m_oData;
        private bool m_bUpdatingDataContext;

        public Panel( TELRIVIA.MLV5.Common.Input.Data.Image oData )
        {
            // Register Events
            this.DataContextChanged += new DependencyPropertyChangedEventHandler( Panel_DataContextChanged );

            // Set Data Context
            m_oData = oData;
            this.DataContext = oData;

            // Initialize
            Title = DisplayStringAttributeInputSetting.GetEnumDisplayString( typeof( EnumInputObjectType ), oData.InputObjectType );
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
            AttributeContent = new CommonAttribute( this );
            AttributeVisibility = Visibility.Visible;
            AttributeExpanded = true;

            // Show Description
            ShowDescription();
        }

        public new TELRIVIA.MLV5.Common.Input.Data.Image Data{ get { return m_oData; } }
        public SetBasic Basic{ get { return BasicContent as SetBasic; } }
        public CommonAttribute Attribute{ get { return AttributeContent as CommonAttribute; } }
        public bool UpdatingDataContext{ get { return m_bUpdatingDataContext; } }

        public override void ShowDescription()
        {
            string strDescription = Basic.GetString( "Default.DescriptionContent", Title );
            ShowDescription( Title, strDescription );
        }

        // Event
        private void Panel_DataContextChanged( object sender, DependencyPropertyChangedEventArgs e )
        {
            // UpdatingDataContext reports true only while this handler runs.
            m_bUpdatingDataContext = true;
            // The 'as' cast leaves Data null when the new context is not an Image, for example
            // when the context is cleared.
            m_oData = this.DataContext as TELRIVIA.MLV5.Common.Input.Data.Image;

            // Update Data Context
            if( Basic != null ){
                Basic.DataContext = this.DataContext;
            }
            if( Attribute != null ){
                Attribute.DataContext = this.DataContext;
            }

            // Update Description
            if( this.IsLoaded ){
                ShowDescription();
            }
            m_bUpdatingDataContext = false;
        }
    }
}
