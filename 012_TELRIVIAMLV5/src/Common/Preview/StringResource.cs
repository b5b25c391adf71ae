/*
 * Loads a WPF resource dictionary from a XAML pack URI into a private FrameworkElement once, then
 * serves message strings to callers through static properties keyed by resource name. Load has to
 * run first, because every lookup goes through that host element's FindResource. Each found string
 * passes through LibString.ConvertEscapeSequence. The formatting overload then fills placeholders
 * with string.Format and returns null instead of text when the template is empty or formatting
 * fails.
 */
using System;
using System.Windows;

namespace TELRIVIA.MLV5.Common.Preview
{
    /// <summary>
    /// XAML에서 문자열 리소스를 가져옵니다.
    /// </summary>
    public static class StringResource
    {
        private static class Const
        {
            public static class ItemsSource
            {
                internal const string Path = "pack://application:,,,/MLCommon;component/Common/Preview/StringResource.xaml";
            }
        }

        private static FrameworkElement m_oResource;
        /// <summary>
        /// 문자열 리소스 XAML 파일 불러오기
        /// </summary>
        public static void Load()
        {
            // Repeated calls do nothing once a host exists; because a failed load clears the host,
            // a later call tries the load again.
            if (m_oResource == null)
            {
                // A FrameworkElement is used as the host so FindResource can search the dictionary
                // placed in its Resources.
                m_oResource = new FrameworkElement();
                try
                {
                    var oResource = new ResourceDictionary() 
                    { 
                        Source = new Uri(Const.ItemsSource.Path, UriKind.Absolute) 
                    };                  

                    m_oResource.Resources = oResource;
                }
                catch
                {
                    // Any failure while building the dictionary leaves the field null rather than
                    // holding a host with no resources.
                    m_oResource = null;
                }
            }
        }

        #region Private Method
        private static string GetString(string sKey)
        {
            // The `as string` cast turns a resource of another type into null before escape
            // conversion.
            return LibString.ConvertEscapeSequence(m_oResource.FindResource(sKey) as string);
        }

        private static string GetString(string sKey, params object[] oArgs)
        {
            string sText = GetString(sKey);
            // Null or empty text returns null directly, so string.Format never sees a missing
            // template.
            if (string.IsNullOrEmpty(sText) == true)
            {
                return null;
            }

            try
            {
                // For example, a template "{0} {1}" with one argument throws FormatException,
                // which the catch below turns into null.
                return string.Format(sText, oArgs);
            }
            catch
            {
                return null;
            }
        } 
        #endregion

        /// <summary>
        /// 대화상자 메시지 문자열을 가져옴
        /// </summary>
        public static class MessageBoxText
        {
            /// <summary>
            /// Each property looks its key up again on every read; nothing is cached here.
            /// </summary>
            public static string AuthenticateTrial
            {
                get { return GetString("MessageBoxText.AuthenticateTrial"); }
            }

            public static string AuthenticateCloudPrintNotAllow
            {
                get { return GetString("MessageBoxText.AuthenticateCloudPrintNotAllow"); }
            }

            public static string AuthenticateLocalPrintNotAllow
            {
                get { return GetString("MessageBoxText.AuthenticateLocalPrintNotAllow"); }
            }

            public static string AuthenticateNotAllow
            {
                get { return GetString("MessageBoxText.AuthenticateNotAllow"); }
            }

            public static string AuthenticatePlusPreview
            {
                get { return GetString("MessageBoxText.AuthenticatePlusPreview"); }
            }

            public static string PreviewTargetEmpty
            {
                get { return GetString("MessageBoxText.PreviewTargetEmpty"); }
            }

            public static string ParsePreviewDataFailed
            {
                get { return GetString("MessageBoxText.ParsePreviewDataFailed"); }
            }

            public static string CreatePreviewDataFailed
            {
                get { return GetString("MessageBoxText.CreatePreviewDataFailed"); }
            }
            
            public static string GetPreviewException(Exception Exception)
            {
                // Only the exception's Message is passed as the single format argument to the
                // template.
                return GetString("MessageBoxText.PreviewException", Exception.Message);
            }
        }
    }
}
