/*
 * Builds the WPF settings panel for one button input object, with a basic, a detail and an
 * attribute section. Each section receives this panel. Any later DataContext change is pushed down
 * to the sections while the UpdatingDataContext flag is raised, and then the description text is
 * refreshed.
 */
namespace TELRIVIA.MLV5.Common.InputSetting.UI.DataPanels.Button
{
    public class Panel : TELRIVIA.MLV5.Controls.DataPanelBase
    {
        #region Members

        private TELRIVIA.MLV5.Common.Input.Data.Button m_oData;
        /// <summary>
        /// True only while Panel_DataContextChanged is copying the new DataContext to the sections.
        /// </summary>
        private bool m_bUpdatingDataContext;

        #endregion

        #region Constructor

        public Panel(TELRIVIA.MLV5.Common.Input.Data.Button oData)
        {
            // The handler is attached before DataContext is set, so it also runs for the first
            // assignment. At that point the sections are not built yet, which its null checks
            // allow for.
            DataContextChanged += new System.Windows.DependencyPropertyChangedEventHandler(Panel_DataContextChanged);

            m_oData = oData;
            DataContext = oData;

            // The title is the display string of the object's InputObjectType value.
            Title = DisplayStringAttributeInputSetting.GetEnumDisplayString(typeof(EnumInputObjectType), oData.InputObjectType);

            IsHelpEnabled = true;

            BasicContent = new SetBasic(this);
            BasicVisibility = System.Windows.Visibility.Visible;
            BasicExpanded = true;

            DetailContent = new CommonDetail(this);
            DetailVisibility = System.Windows.Visibility.Visible;
            DetailExpanded = true;

            AttributeContent = new CommonAttribute(this);
            AttributeVisibility = System.Windows.Visibility.Visible;
            AttributeExpanded = true;

            // This must come after BasicContent is set, because ShowDescription reads its strings
            // through Basic.
            ShowDescription();
        }

        #endregion

        #region Properties

        public TELRIVIA.MLV5.Common.Input.Data.Button Data
        {
            get
            {
                // This is the object given to the constructor. It stays the same when DataContext
                // is later replaced.
                return m_oData;
            }
        }

        public SetBasic Basic
        {
            get
            {
                return BasicContent as SetBasic;
            }
        }

        public CommonDetail Detail
        {
            get
            {
                return DetailContent as CommonDetail;
            }
        }

        public CommonAttribute Attribute
        {
            get
            {
                return AttributeContent as CommonAttribute;
            }
        }

        public bool UpdatingDataContext
        {
            get
            {
                return m_bUpdatingDataContext;
            }
        }

        #endregion

        #region Functions

        public override void ShowDescription()
        {
            // The description is a format resource filled with Title as its only argument.
            string strDescription = Basic.GetString("Default.DescriptionContent", new object[] { Title });
            ShowDescription(Title, strDescription);
        }

        #endregion

        #region Event Handlers

        private void Panel_DataContextChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            m_bUpdatingDataContext = true;

            if (Basic != null)
            {
                Basic.DataContext = DataContext;
            }

            if (Detail != null)
            {
                Detail.DataContext = DataContext;
            }

            if (Attribute != null)
            {
                Attribute.DataContext = DataContext;
            }

            // The description is refreshed only once the panel has been loaded.
            if (IsLoaded)
            {
                ShowDescription();
            }
            m_bUpdatingDataContext = false;
        }

        #endregion
    }
}
