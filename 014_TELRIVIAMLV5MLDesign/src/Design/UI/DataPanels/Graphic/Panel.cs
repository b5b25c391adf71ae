/*
 * Property panel for a graphic object, with all three sections (basic, detail and attribute)
 * present. Show binds one Graphic to each section and listens to its PropertyChanged. UpdatingData
 * and UpdatedData bracket an edit: the first prepares an undo buffer from the design manager and
 * the second registers it.
 */
using System.ComponentModel;
using TELRIVIA.MLV5.Common;
using DataGraphic = TELRIVIA.MLV5.Common.Design.Data.Graphic;
using static TELRIVIA.MLV5.MLDesign.Design.Manager;


namespace TELRIVIA.MLV5.MLDesign.Design.UI.DataPanels.Graphic
    {
    using Manager = TELRIVIA.MLV5.MLDesign.Manager;
    public class Panel : PanelBase
        {
        public Panel()
            {
            IsHelpEnabled = true;
            HelpId        = "MLDesign_DataPanels_Design_Graphic";

            BasicContent     = new SetBasic( this );
            BasicVisibility  = System.Windows.Visibility.Visible;
            BasicExpanded    = true;
            
            // The detail section is visible but starts collapsed, unlike the other two sections.
            DetailContent    = new SetDetail( this );
            DetailVisibility = System.Windows.Visibility.Visible;
            DetailExpanded   = false;            

            AttributeContent    = new SetAttribute( this );
            AttributeVisibility = System.Windows.Visibility.Visible;
            AttributeExpanded   = true;
            }

#region Public Properties

        public DataGraphic Data 
            {
            get { return m_oData; }
            }
        
        public SetBasic Basic 
            {
            get { return BasicContent as SetBasic; }
            }

        public SetDetail Detail 
            {
            get { return DetailContent as SetDetail; }
            }

        public SetAttribute Attribute
            {
            get { return AttributeContent as SetAttribute; }
            }

        /// <summary>
        /// Undo buffer held between UpdatingData and UpdatedData; it is null once registered.
        /// </summary>
        public DesignUndoBufferInfo DesignUndoBufferInfo
            {
            get { return m_oUndoBufferReady; }
            }
#endregion

#region Public Methods
        public void Show( DataGraphic oData, bool bSetFocus )
            {
            // Unsubscribe from the old object before rebinding so its changes stop reaching the
            // sections; a new delegate instance still matches the earlier subscription.
            if( m_oData != null ) m_oData.PropertyChanged -= new PropertyChangedEventHandler( MyData_PropertyChanged );
                
            m_oData = oData;

            if( m_oData != null ) m_oData.PropertyChanged += new PropertyChangedEventHandler( MyData_PropertyChanged );

            // The title and all three bindings read the new object, so oData is expected to be
            // non-null.
            Title = m_oData.NameString;

            Basic.MyData     = m_oData;
            Detail.MyData    = m_oData;
            Attribute.MyData = m_oData;
                
            if( bSetFocus == true ) 
                Basic.SetFocus();
            }

        public override void ShowDescription()
            {
            string sTitle = Basic.GetString( "Default.DescriptionTitle" );
            string sDescr = Basic.GetString( "Default.DescriptionContent" );
            
            ShowDescription( sTitle, sDescr );
            }
        
        /// <summary>
        /// While loaded, prepares an undo buffer for the selected object and keeps it; otherwise it
        /// returns the stored buffer unchanged.
        /// </summary>
        public DesignUndoBufferInfo UpdatingData()
            {
            if( IsLoaded == true ) 
                m_oUndoBufferReady = Manager.Design.RegistSelectedObjectUndoReady();

            return m_oUndoBufferReady;
            }

        /// <summary>
        /// Registers the kept buffer as an undo step and clears it; an earlier UpdatingData call
        /// made while loaded must have stored one.
        /// </summary>
        public void UpdatedData()
            {
            if( IsLoaded == true ) 
                {
                m_oUndoBufferReady.Regist();                
                m_oUndoBufferReady = null;
                }            
            }
#endregion

        /// <summary>
        /// Only Detail and Attribute are told about design-settings changes; Basic receives data
        /// changes only.
        /// </summary>
        protected override void OnDesignSettingsChanged( string sPropertyName )
            {
            Detail.OnDesignSettingsChanged( sPropertyName );
            Attribute.OnDesignSettingsChanged( sPropertyName );
            }

        /// <summary>
        /// Passes each changed property name to all three sections.
        /// </summary>
        private void MyData_PropertyChanged( object sender, PropertyChangedEventArgs e )
            {
            Basic.OnDataPropertyChanged( e.PropertyName );
            Detail.OnDataPropertyChanged( e.PropertyName );
            Attribute.OnDataPropertyChanged( e.PropertyName );
            }

#region Private Properties
        private DataGraphic          m_oData;
        private DesignUndoBufferInfo m_oUndoBufferReady;
#endregion
        }  
    }
