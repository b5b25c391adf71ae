/*
 * Defines the exceptions for a date-time edit feature and one for a GDI font failure. Each type
 * has four constructors. The parameterless and inner-exception forms get their message from
 * Manager.GetString, using the class name plus ".Message" as the key. The other two forms pass the
 * caller's message through unchanged. Three subclasses derive from DateTimeEditException, so a
 * handler for that base type also catches them.
 */
using System;
using System.Text;

namespace TELRIVIA.MLV5
{
    /// <summary>
    /// TELRIVIA.MLV5.DateTimeEditException Class.
    /// </summary>
    public class DateTimeEditException : Exception
    {
        /// <summary>
        /// The message text is looked up under the key "DateTimeEditException.Message" each time
        /// this constructor runs.
        /// </summary>
        public DateTimeEditException()
            : base(Manager.GetString("DateTimeEditException.Message"))
        {
        }
        /// <summary>
        /// This uses the same key lookup as the parameterless form and keeps the caught exception
        /// as InnerException.
        /// </summary>
        public DateTimeEditException(Exception oInnerException)
            : base(Manager.GetString("DateTimeEditException.Message"), oInnerException)
        {
        }
        /// <summary>
        /// The caller's text is used as given, with no Manager lookup.
        /// </summary>
        public DateTimeEditException(string sMessage)
            : base(sMessage)
        {
        }
        public DateTimeEditException(string sMessage, Exception oInnerException)
            : base(sMessage, oInnerException)
        {
        }
    }

    /// <summary>
    /// TELRIVIA.MLV5.DateTimeEditOutOfRangeException Class.
    /// </summary>
    public class DateTimeEditOutOfRangeException : DateTimeEditException
    {
        /// <summary>
        /// The text for this class's own key is passed up through DateTimeEditException(string), so
        /// the base class key is never looked up here.
        /// </summary>
        public DateTimeEditOutOfRangeException()
            : base(Manager.GetString("DateTimeEditOutOfRangeException.Message"))
        {
        }
        /// <summary>
        /// The subclass message and the inner exception both reach Exception through the base
        /// (string, Exception) constructor.
        /// </summary>
        public DateTimeEditOutOfRangeException(Exception oInnerException)
            : base(Manager.GetString("DateTimeEditOutOfRangeException.Message"), oInnerException)
        {
        }
        public DateTimeEditOutOfRangeException(string sMessage)
            : base(sMessage)
        {
        }
        public DateTimeEditOutOfRangeException(string sMessage, Exception oInnerException)
            : base(sMessage, oInnerException)
        {
        }
    }

    /// <summary>
    /// TELRIVIA.MLV5.DateTimeEditInputValueException Class.
    /// </summary>
    public class DateTimeEditInputValueException : DateTimeEditException
    {
        public DateTimeEditInputValueException()
            : base(Manager.GetString("DateTimeEditInputValueException.Message"))
        {
        }
        public DateTimeEditInputValueException(Exception oInnerException)
            : base(Manager.GetString("DateTimeEditInputValueException.Message"), oInnerException)
        {
        }
        public DateTimeEditInputValueException(string sMessage)
            : base(sMessage)
        {
        }
        public DateTimeEditInputValueException(string sMessage, Exception oInnerException)
            : base(sMessage, oInnerException)
        {
        }
    }

    /// <summary>
    /// TELRIVIA.MLV5.DateTimeEditVariableSettingsException Class.
    /// </summary>
    public class DateTimeEditVariableSettingsException : DateTimeEditException
    {
        public DateTimeEditVariableSettingsException()
            : base(Manager.GetString("DateTimeEditVariableSettingsException.Message"))
        {
        }
        public DateTimeEditVariableSettingsException(Exception oInnerException)
            : base(Manager.GetString("DateTimeEditVariableSettingsException.Message"), oInnerException)
        {
        }
        public DateTimeEditVariableSettingsException(string sMessage)
            : base(sMessage)
        {
        }
        public DateTimeEditVariableSettingsException(string sMessage, Exception oInnerException)
            : base(sMessage, oInnerException)
        {
        }
    }

    /// <summary>
    /// This derives from Exception directly rather than from DateTimeEditException, so handlers for
    /// the date-time types do not catch it.
    /// </summary>
    public class WindowsFontGDIException : Exception
    {
        /// <summary>
        /// The message text is looked up under the key "WindowsFontGDIException.Message".
        /// </summary>
        public WindowsFontGDIException()
            : base(Manager.GetString("WindowsFontGDIException.Message"))
        { 
        }
        public WindowsFontGDIException(Exception oInnerException)
            :base(Manager.GetString("WindowsFontGDIException.Message"), oInnerException)
        {
        }
        public WindowsFontGDIException(string sMessage)
            : base(sMessage)
        {
        }
        public WindowsFontGDIException(string sMessage, Exception oInnerException)
            : base(sMessage, oInnerException)
        {
        }
    }
}
