/*
 * Builds the input-setting panel for one shape object (triangle, rectangle or circle), with a
 * basic-settings section and a common-attribute section shown and expanded, and the detail section
 * hidden. Each constructor stores the shape as the panel's data context and takes the panel title
 * from the object's input type. When the data context later changes, the handler retitles the
 * panel and raises a public flag while it pushes the new context down to both child sections. It
 * then refreshes the description if the panel is already loaded.
 */
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Docking;
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace TELRIVIA.MLV5.Common.InputSetting.UI.DataPanels.Shape
{
    public class Panel : TELRIVIA.MLV5.Controls.DataPanelBase
    {
        /// <summary>
        /// Holds the shape passed to the constructor. It is not replaced when DataContext changes
        /// later, so Data keeps returning the original object.
        /// </summary>
        private object m_oData;

        /// <summary>
        /// True only while the handler is assigning the new context to the child sections.
        /// </summary>
        private bool m_bUpdatingDataContext = false;

        public Panel(TELRIVIA.MLV5.Common.Input.Data.Triangle oTriangleData)
        {
            // Subscribed before DataContext is set, so the assignment below already runs the
            // handler. IsLoaded is false during construction, so the handler does not show the
            // description at that point.
            DataContextChanged += new DependencyPropertyChangedEventHandler(Panel_DataContextChanged);

            m_oData = oTriangleData;

            this.DataContext = m_oData;

            Title = DisplayStringAttributeInputSetting.GetEnumDisplayString(typeof(EnumInputObjectType), oTriangleData.InputObjectType);

            IsHelpEnabled = true;

            // SetBasic and CommonAttribute receive this panel, which gives them access to members
            // such as Data and UpdatingDataContext.
            BasicContent = new SetBasic(this);
            BasicVisibility = Visibility.Visible;
            BasicExpanded = true;

            DetailContent = null;
            DetailVisibility = Visibility.Collapsed;
            DetailExpanded = false;

            AttributeContent = new CommonAttribute(this);
            AttributeVisibility = Visibility.Visible;
            AttributeExpanded = true;

            // Called only after BasicContent is set, because the description text is looked up
            // through Basic.
            ShowDescription();
        }

        /// <summary>
        /// Same setup as the triangle constructor; only the parameter type differs.
        /// </summary>
        public Panel(TELRIVIA.MLV5.Common.Input.Data.Rectangle oRectangleData)
        {
            DataContextChanged += new DependencyPropertyChangedEventHandler(Panel_DataContextChanged);

            m_oData = oRectangleData;

            this.DataContext = m_oData;

            Title = DisplayStringAttributeInputSetting.GetEnumDisplayString(typeof(EnumInputObjectType), oRectangleData.InputObjectType);

            IsHelpEnabled = true;

            BasicContent = new SetBasic(this);
            BasicVisibility = Visibility.Visible;
            BasicExpanded = true;

            DetailContent = null;
            DetailVisibility = Visibility.Collapsed;
            DetailExpanded = false;

            AttributeContent = new CommonAttribute(this);
            AttributeVisibility = Visibility.Visible;
            AttributeExpanded = true;

            ShowDescription();
        }

        /// <summary>
        /// Same setup as the triangle constructor; only the parameter type differs.
        /// </summary>
        public Panel(TELRIVIA.MLV5.Common.Input.Data.Circle oCircleData)
        {
            DataContextChanged += new DependencyPropertyChangedEventHandler(Panel_DataContextChanged);

            m_oData = oCircleData;

            this.DataContext = m_oData;

            Title = DisplayStringAttributeInputSetting.GetEnumDisplayString(typeof(EnumInputObjectType), oCircleData.InputObjectType);

            IsHelpEnabled = true;

            BasicContent = new SetBasic(this);
            BasicVisibility = Visibility.Visible;
            BasicExpanded = true;

            DetailContent = null;
            DetailVisibility = Visibility.Collapsed;
            DetailExpanded = false;

            AttributeContent = new CommonAttribute(this);
            AttributeVisibility = Visibility.Visible;
            AttributeExpanded = true;

            ShowDescription();
        }

        public Object Data
        {
            get
            {
                return m_oData;
            }
        }

        public SetBasic Basic
        {
            get
            {
                // The as-cast yields null when the basic content is absent or of another type,
                // which the handler checks before using it.
                return this.BasicContent as SetBasic;
            }
        }

        public CommonAttribute Attribute
        {
            get
            {
                return this.AttributeContent as CommonAttribute;
            }
        }

        /// <summary>
        /// 데이타 컨텍스트 업테이트 여부
        /// </summary>
        public bool UpdatingDataContext
        {
            get
            {
                return m_bUpdatingDataContext;
            }
        }

        public override void ShowDescription()
        {
            // Passes the current Title into the lookup for this resource key, so a retitled panel
            // gets matching description text.
            string sDescription = this.Basic.GetString("Default.DescriptionContent", Title);

            ShowDescription(Title, sDescription);
        }

        private void Panel_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Any context that is not an InputObject, including null, makes the handler throw.
            Common.Input.Data.InputObject oInputObject = this.DataContext as Common.Input.Data.InputObject;

            if (oInputObject == null)
            {
                throw new InvalidOperationException();
            }

            Title = DisplayStringAttributeInputSetting.GetEnumDisplayString(typeof(EnumInputObjectType), oInputObject.InputObjectType);

            // Anything that reads UpdatingDataContext while the two child assignments below run
            // will see true.
            m_bUpdatingDataContext = true;

            if (this.Basic != null) this.Basic.DataContext = this.DataContext;
            if (this.Attribute != null) this.Attribute.DataContext = this.DataContext;

            // Before the panel is loaded the refresh is skipped, since each constructor calls
            // ShowDescription itself.
            if (this.IsLoaded)
            {
                ShowDescription();
            }

            m_bUpdatingDataContext = false;
        }
    }
}
