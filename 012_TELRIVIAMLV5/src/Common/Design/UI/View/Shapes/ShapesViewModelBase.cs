/*
 * Wraps one design object as a bindable view-model for a drawn shape, exposing an edit-mode flag
 * and an error tooltip. The derived IsDataError property combines those two values. Each setter
 * raises PropertyChanged for its own name and for IsDataError, because IsDataError has no setter
 * of its own to announce changes. The three check methods are virtual hooks that, in this class,
 * report no problem and give an empty error text.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using ML = TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.Design.Data;
namespace TELRIVIA.MLV5.Common.Design.UI.View.Shapes
{
    /// <summary>
    /// Making a Visual for DrawingShapes
    /// </summary>
    public class ShapesViewModelBase  : INotifyPropertyChanged
    {
        /// <summary>
        /// Assigned only in the constructor and exposed without a setter, so this view-model keeps
        /// the same design object for its whole life.
        /// </summary>
        private ML.DesignObject m_oData;
        private bool m_bIsEditMode = false;
        private object m_oToolTip = null;

        #region "Constructor"

        public ShapesViewModelBase(ML.DesignObject oObject)
        {
            this.m_oData = oObject;
            
        }

        #endregion 

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        /// <summary>
        /// Basic Shape Object Data
        /// </summary>
        public ML.DesignObject ObjectData 
        {
            get { return m_oData; }
        }

        //For Shape Edit
        /// <summary>
        /// Shape Edit Mode ON / OFF
        /// </summary>
        public bool IsEditMode
        {
            get { return m_bIsEditMode; }
            set
            {
                // Notifies only on a real change, so setting the current value again raises no
                // events.
                if (m_bIsEditMode != value)
                {
                    m_bIsEditMode = value;
                    NotifyPropertyChanged("IsEditMode");
                    // Also raised because the IsDataError getter reads IsEditMode; without it,
                    // bindings to IsDataError would show a stale value.
                    NotifyPropertyChanged("IsDataError");
                }
            }
        }
        
        /// <summary>
        /// ErrorTooltip
        /// </summary>
        public object ToolTip
        {
            get { return m_oToolTip; }
            set
            {
                // Compares references, since the type is object, so assigning a different but
                // equal object still raises notifications.
                if (m_oToolTip != value)
                {
                    m_oToolTip = value;
                    NotifyPropertyChanged("ToolTip");
                    NotifyPropertyChanged("IsDataError");
                }
            }
        }
        

        /// <summary>
        /// Check Right Mode &amp; what Error
        /// </summary>
        public bool IsDataError
        {
            get 
            {
                // Both parts are needed: a tooltip set while edit mode is off still gives false.
                if (IsEditMode && ToolTip !=null)
                    return true;
                else
                    return false;
            }
        }
        

        #region Methods
        /// <summary>
        /// Returns false with an empty sError unless a derived class overrides it.
        /// </summary>
        public virtual bool CheckColorVariable(out string sError)
        {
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
        #endregion

        /// <summary>
        /// Notifies the property changed.
        /// </summary>
        /// <param name="sPropertyName">Name of the s property.</param>
        protected void NotifyPropertyChanged(string sPropertyName)
        {
            // Copies the handler to a local first, so a listener that unsubscribes between the
            // null check and the call cannot cause a null invocation.
            PropertyChangedEventHandler objHandler = PropertyChanged;
            if (objHandler != null)
            {
                objHandler(this, new PropertyChangedEventArgs(sPropertyName));
            }
        }

    }
}
