using System;
using System.Net;
using TELRIVIA.MLV5.Common.Transfer.Sas;

namespace TELRIVIA.MLV5.Common.Transfer.Error
{
    /// <summary>
    /// Data class to convert the authentication error in MLv6.
    /// </summary>
    public class AuthenticationErrorData
    {
        /// <summary>
        /// Field of ErrorMessage property.
        /// </summary>
        private string m_sErrorMessage;

        /// <summary>
        /// Field of DetailStatus property.
        /// </summary>
        private string m_sDetailStatus;

        /// <summary>
        /// Field of DetailMessage property.
        /// </summary>
        private string m_sDetailMessage;

        /// <summary>
        /// Field of Edition property.
        /// </summary>
        private string m_sEdition;

        /// <summary>
        /// Gets or sets the message of the error message dialog.
        /// </summary>
        public string ErrorMessage
        {
            get
            {
                return m_sErrorMessage;
            }
            set
            {
                m_sErrorMessage = value;
            }
        }

        /// <summary>
        /// Gets or sets the status of the detail message dialog.
        /// </summary>
        public string DetailStatus
        {
            get
            {
                return m_sDetailStatus;
            }
            set
            {
                m_sDetailStatus = value;
            }
        }

        /// <summary>
        /// Gets or sets the message of the detail message dialog.
        /// </summary>
        public string DetailMessage
        {
            get
            {
                return m_sDetailMessage;
            }
            set
            {
                m_sDetailMessage = value;
            }
        }

        /// <summary>
        /// Gets or sets the edition.
        /// </summary>
        public string Edition
        {
            get
            {
                return m_sEdition;
            }
            set
            {
                m_sEdition = value;
            }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public AuthenticationErrorData()
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="ErrorMessage">Message of the error message dialog.</param>
        /// <param name="DetailStatus">Status of the detail message dialog.</param>
        /// <param name="DetailMessage">Message of the detail message dialog.</param>
        /// <param name="Editon">Edition (not parameter type dependent)</param>
        public AuthenticationErrorData(
            string ErrorMessage,
            string DetailStatus = null,
            string DetailMessage = null,
            string Editon = null)
        {
            // Every field is taken as given, with no null checks, so the three optional fields
            // stay null unless passed, while the overloads below produce empty strings instead.
            m_sErrorMessage = ErrorMessage;
            m_sDetailStatus = DetailStatus;
            m_sDetailMessage = DetailMessage;
            m_sEdition = Editon;
        }

        /// <summary>
        /// Gets the message for the detail message dialog that is displayed using SasException. 
        /// It must be called in a catch block.
        /// </summary>
        /// <param name="oSASException">SasException</param>
        /// <param name="sStatus">Status of the detail message dialog.</param>
        /// <param name="sMessage">Message of the detail message dialog.</param>
        public static void GetDetailDialogMessage(SasException oSASException, out string sStatus, out string sMessage)
        {
            // Initialize.
            sStatus = string.Empty;
            // Both outputs start empty so a failure inside the try still leaves the caller with
            // non-null strings.
            sMessage = string.Empty;

            // Create detail dialog message.
            try
            {
                // ErrorResponse may be null here; the resulting exception is swallowed, and
                // sStatus can then stay empty while sMessage is never reached.
                sStatus = oSASException.ErrorResponse.Status.ToString();
                sMessage = oSASException.DetailMessage;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Gets the message for the detail message dialog that is displayed using Exception. 
        /// It must be called in a catch block.
        /// </summary>
        /// <param name="oException">Exception</param>
        /// <param name="sStatus">Status of the detail message dialog.</param>
        /// <param name="sMessage">Message of the detail message dialog.</param>
        public static void GetDetailDialogMessage(Exception oException, out string sStatus, out string sMessage)
        {
            // Initialize.
            sStatus = string.Empty;
            // For any exception that is not a WebException, both outputs stay empty strings.
            sMessage = string.Empty;

            // Create detail dialog message.
            if (oException is WebException)
            {
                WebException oWebException = oException as WebException;

                try
                {
                    // WebExceptionStatus names are returned as text, for example "ProtocolError",
                    // not as numbers.
                    sStatus = oWebException.Status.ToString();
                    sMessage = oWebException.Message;
                    // Only a protocol error carries an HTTP response, so only then is the numeric
                    // code appended, giving "ProtocolError (404)".
                    if (oWebException.Status == WebExceptionStatus.ProtocolError)
                    {
                        HttpWebResponse oResponse = (HttpWebResponse)oWebException.Response;
                        // The response can be null even for a protocol error, so the status text
                        // is left without a suffix in that case.
                        sStatus += (oResponse != null) ? " (" + ((int)oResponse.StatusCode) + ")" : string.Empty;
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Clone.
        /// </summary>
        /// <returns></returns>
        public AuthenticationErrorData Clone()
        {
            // The properties are strings, so copying the references gives a clone that can be
            // changed independently.
            return new AuthenticationErrorData()
            {
                ErrorMessage = ErrorMessage,
                DetailStatus = DetailStatus,
                DetailMessage = DetailMessage,
                Edition = Edition,
            };
        }
    }
}
