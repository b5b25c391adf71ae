/*
 * A view model for a single design object that WPF bindings can observe. It holds the object,
 * fixed at construction, plus an edit-mode flag and a tooltip. From these it derives IsDataError,
 * which is true only while edit mode is on and a tooltip is set. Each setter raises
 * PropertyChanged both for itself and for IsDataError, so bindings on the derived flag stay
 * current. The Check* methods are virtual validators that derived view models override; the base
 * versions report no problem.
 */
using System;
using System.ComponentModel;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.Design.UI.View.Shapes.Primitives;

namespace TELRIVIA.MLV5.Common.Design.UI.View.Shapes
{
    public class ShapesViewModelBase : INotifyPropertyChanged
    {
        /***************************************************************************************************/
        /* Member variables                                                                                */
        /***************************************************************************************************/
        private DesignObject m_oData;

        /// <summary>
        /// One of the two inputs to IsDataError; changing it must also raise the IsDataError
        /// notification.
        /// </summary>
        private bool m_bIsEditMode;

        /// <summary>
        /// A non-null value is treated as an error message while edit mode is on.
        /// </summary>
        private object m_oToolTip;

        /***************************************************************************************************/
        /* Constructors and destructor                                                                     */
        /***************************************************************************************************/
        public ShapesViewModelBase(DesignObject oObject)
        {
            m_oData = oObject;
        }

        /***************************************************************************************************/
        /* Events                                                                                          */
        /***************************************************************************************************/
        /// <summary>
        /// Property changed event
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /***************************************************************************************************/
        /* Properties                                                                                      */
        /***************************************************************************************************/
        public DesignObject ObjectData
        {
            get { return m_oData; }
        }

        public bool IsEditMode
        {
            get { return m_bIsEditMode; }
            set
            {
                // Notifies only on a real change, so assigning the current value raises no events.
                if (m_bIsEditMode != value)
                {
                    m_bIsEditMode = value;

                    // IsDataError depends on this value, so a notification is raised for it too.
                    NotifyPropertyChanged("IsEditMode");
                    NotifyPropertyChanged("IsDataError");
                }
            }
        }

        public object ToolTip
        {
            get { return m_oToolTip; }
            set
            {
                // Both operands are typed object, so this compares references: assigning a
                // different string instance with the same text still raises both notifications.
                if (m_oToolTip != value)
                {
                    m_oToolTip = value;

                    NotifyPropertyChanged("ToolTip");
                    NotifyPropertyChanged("IsDataError");
                }
            }
        }

        public bool IsDataError
        {
            get
            {
                // For example, with IsEditMode true and ToolTip set to a message this returns
                // true; setting ToolTip back to null makes it false, and switching edit mode off
                // also makes it false whatever the tooltip is.
                if(this.IsEditMode == true && this.ToolTip != null)
                    return true;
                else
                    return false;
            }
        }
        

        /***************************************************************************************************/
        /* Public methods                                                                                  */
        /***************************************************************************************************/
        public virtual bool CheckColorVariable(out string sError)
        {
            // The base validator reports no problem: it returns false with an empty message until
            // a derived class overrides it.
            sError = string.Empty;
            return false;
        }

        public virtual bool CheckPrintCondition(out string sError)
        {
            sError = string.Empty;
            return false;
        }

        public virtual bool CheckVariable(out string sError)
        {
            sError = string.Empty;
            return false;
        }

        /***************************************************************************************************/
        /* Protected methods                                                                               */
        /***************************************************************************************************/
        protected void NotifyPropertyChanged(String sPropertyName)
        {
            // The handler is copied to a local first, so a subscriber removed after the null check
            // cannot cause a call through null.
            PropertyChangedEventHandler oHandler = this.PropertyChanged;

            if (oHandler != null)
                oHandler(this, new PropertyChangedEventArgs(sPropertyName));
        }
    }
}
