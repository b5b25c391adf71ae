/*
 * Property panel for a composite symbol. Panel shows a basic section and an attribute section, and
 * hides the detail section. Show binds one CompositeSymbol to both sections and listens to its
 * PropertyChanged, so every data change is passed on to both. SetAttribute routes print mode,
 * mouse operation and print-condition settings straight to the panel's bound object, and sends
 * description requests to the panel. Edits are bracketed for undo: OnUpdatingData gets a buffer
 * through the panel and OnUpdatedData registers it, so the two hooks must run in that order.
 */
using System.ComponentModel;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.Design;
using static TELRIVIA.MLV5.MLDesign.Design.Manager;


namespace TELRIVIA.MLV5.MLDesign.Design.UI.DataPanels.CompositeSymbol
    {
    using Manager = TELRIVIA.MLV5.MLDesign.Manager;
    public class SetAttribute : CommonAttribute
        {
        /// <summary>
        /// The base receives the panel's Data, which is still null when this is built from the
        /// Panel constructor, because Show has not run yet.
        /// </summary>
        public SetAttribute( Panel oParentPanel ) : base( oParentPanel.Data, null )
            {
            m_oParentPanel = oParentPanel;
            UpdatePrintColor();
            }

#region Override Properties
        /// <summary>
        /// These overrides keep no value of their own: each one reads and writes the parent panel's
        /// current Data, so they follow whatever object Show last bound and need one to be bound.
        /// </summary>
        public override TELRIVIA.MLV5.Common.Design.EnumPrintMode PrintMode
            {
            get { return m_oParentPanel.Data.PrintMode; }
            set { m_oParentPanel.Data.PrintMode = value; }
            }
        public override bool CanMouseOperation
            {
            get { return m_oParentPanel.Data.CanMouseOperation; }
            set { m_oParentPanel.Data.CanMouseOperation = value; }
            }

        public override PrintConditionSettings PrintConditionSettings
            {
            get { return m_oParentPanel.Data.PrintConditionSettings; }
            set { m_oParentPanel.Data.PrintConditionSettings = value; }
            }
#endregion

#region Override Functions
        /// <summary>
        /// The owning panel displays description text, so this section has no display of its own;
        /// clearing falls back to the panel's default description.
        /// </summary>
        protected override void OnShowDescription( string sTitle, string sDescription )
            {
            m_oParentPanel.ShowDescription( sTitle, sDescription );
            }

        protected override void OnClearDescription()
            {
            m_oParentPanel.ShowDescription();
            }

        /// <summary>
        /// Returns the panel's newly prepared undo buffer only while IsLoaded is true; otherwise it
        /// returns null and nothing is prepared.
        /// </summary>
        protected override DesignUndoBufferInfo OnUpdatingData()
            {
            DesignUndoBufferInfo oBuffer = null;
            if( IsLoaded == true )
                {
                oBuffer = m_oParentPanel.UpdatingData();
                }
            return oBuffer;
            }

        /// <summary>
        /// Commits only when the control is loaded and DataContextChanged is set; the panel then
        /// registers the buffer that OnUpdatingData prepared.
        /// </summary>
        protected override void OnUpdatedData()
            {
            if( IsLoaded == true && DataContextChanged == true )
                {
                m_oParentPanel.UpdatedData();
                }
            }
#endregion

#region Private Properties
        /// <summary>
        /// Owning panel; all data access, descriptions and undo handling go through it.
        /// </summary>
        private Panel m_oParentPanel;
#endregion
        }

    public class Panel : PanelBase
        {
        public Panel()
            {
            IsHelpEnabled = true;
            HelpId = "MLDesign_DataPanels_Design_CompositeSymbol";

            BasicContent = new SetBasic( this );
            BasicVisibility = System.Windows.Visibility.Visible;
            BasicExpanded = true;

            // Composite symbols have no detail section: it has no content and stays collapsed.
            DetailContent = null;
            DetailVisibility = System.Windows.Visibility.Collapsed;
            DetailExpanded = false;

            AttributeContent = new SetAttribute( this );
            AttributeVisibility = System.Windows.Visibility.Visible;
            AttributeExpanded = true;
            }

#region Public Properties
        public TELRIVIA.MLV5.Common.Design.Data.CompositeSymbol Data
            {
            get { return m_oData; }
            }

        public SetBasic Basic
            {
            get { return BasicContent as SetBasic; }
            }

        public SetAttribute Attribute
            {
            get { return AttributeContent as SetAttribute; }
            }

        /// <summary>
        /// Undo buffer prepared by UpdatingData and not yet registered; UpdatedData sets it back to
        /// null.
        /// </summary>
        public DesignUndoBufferInfo DesignUndoBufferInfo
            {
            get { return m_oUndoBufferReady; }
            }
#endregion

#region Public Methods
        public void Show( TELRIVIA.MLV5.Common.Design.Data.CompositeSymbol oData, bool bSetFocus )
            {
            // Detach from the previous object before switching, so its changes no longer reach
            // these sections; removing through a new delegate works because delegates compare
            // equal by target and method.
            if( m_oData != null ) m_oData.PropertyChanged -= new PropertyChangedEventHandler( MyData_PropertyChanged );

            m_oData = oData;

            if( m_oData != null ) m_oData.PropertyChanged += new PropertyChangedEventHandler( MyData_PropertyChanged );

            // The title and the section bindings read the new object, so oData is expected to be
            // non-null here.
            Title = m_oData.NameString;

            Basic.MyData = m_oData;
            Attribute.MyData = m_oData;

            if( bSetFocus == true )
                Basic.SetFocus();
            }

        /// <summary>
        /// The default description comes from the basic section's string lookup under the two
        /// Default keys.
        /// </summary>
        public override void ShowDescription()
            {
            string sTitle = Basic.GetString( "Default.DescriptionTitle" );
            string sDescr = Basic.GetString( "Default.DescriptionContent" );

            ShowDescription( sTitle, sDescr );
            }

        /// <summary>
        /// Asks the design manager for an undo buffer on the selected object and keeps it for
        /// UpdatedData; when not loaded, the stored value, possibly null, is returned unchanged.
        /// </summary>
        public DesignUndoBufferInfo UpdatingData()
            {
            if( IsLoaded == true )
                m_oUndoBufferReady = Manager.Design.RegistSelectedObjectUndoReady();

            return m_oUndoBufferReady;
            }

        /// <summary>
        /// Registers the kept buffer as one undo step and then clears it; this expects an earlier
        /// UpdatingData call, made while loaded, to have stored a buffer.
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

        protected override void OnDesignSettingsChanged( string sPropertyName )
            {
            Basic.OnDesignSettingsChanged( sPropertyName );
            Attribute.OnDesignSettingsChanged( sPropertyName );
            }

        /// <summary>
        /// The change listener follows the panel's lifetime: loading reattaches it to the bound
        /// object, and unloading detaches it so the object stops notifying the panel.
        /// </summary>
        private void Panel_Loaded( object sender, System.Windows.RoutedEventArgs e )
            {
            if( m_oData != null ) m_oData.PropertyChanged += new PropertyChangedEventHandler( MyData_PropertyChanged );
            }

        private void Panel_Unloaded( object sender, System.Windows.RoutedEventArgs e )
            {
            if( m_oData != null ) m_oData.PropertyChanged -= new PropertyChangedEventHandler( MyData_PropertyChanged );
            }

        /// <summary>
        /// Passes each changed property name of the bound object to both sections.
        /// </summary>
        private void MyData_PropertyChanged( object sender, PropertyChangedEventArgs e )
            {
            Basic.OnDataPropertyChanged( e.PropertyName );
            Attribute.OnDataPropertyChanged( e.PropertyName );
            }

#region Private Properties
        private TELRIVIA.MLV5.Common.Design.Data.CompositeSymbol m_oData;
        private DesignUndoBufferInfo m_oUndoBufferReady;
#endregion
        }
    }
