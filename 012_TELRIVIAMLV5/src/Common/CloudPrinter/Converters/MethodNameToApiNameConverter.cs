/*
 * Maps a cloud-printer method name to its API identifier by searching the name for known method
 * keywords. Matching is case-insensitive and by substring, not by whole name. The keywords are
 * tried in a fixed order and the first hit wins. When no keyword occurs, it returns an empty
 * string.
 */
using System;
using System.Windows;

namespace TELRIVIA.MLV5.Common.CloudPrinter.Converters
{
    class MethodNameToApiNameConverter
    {
        #region Constant
        private class Const
        {
            public struct CLP_API
            {
                public const string SAS_API_001 = "SAS-API-001";
                public const string CLP_API_001 = "CLP-API-001";
                public const string CLP_API_002 = "CLP-API-002";
                public const string CLP_API_003 = "CLP-API-003";
                public const string CLP_API_004 = "CLP-API-004";
                public const string CLP_API_005 = "CLP-API-005";
                public const string CLP_API_006 = "CLP-API-006";
                public const string CLP_API_007 = "CLP-API-007";
                public const string CLP_API_008 = "CLP-API-008";
                public const string CLP_API_009 = "CLP-API-009";
                public const string CLP_API_010 = "CLP-API-010";
                public const string CLP_API_011 = "CLP-API-011";
                /// <summary>
                /// The trailing notes pair each identifier with its method keyword below.
                /// </summary>
                public const string CLP_API_012 = "CLP-API-012";  // Spooler
                public const string CLP_API_013 = "CLP-API-013";  // PrintersDetail
                public const string CLP_API_014 = "CLP-API-014";  // Passcode
            }
            public struct Method
            {
                public const string Authenticate = "Authenticate";
                public const string Printers = "Printers";
                public const string PrintersDeviceId = "PrintersDeviceId";
                public const string PrintRequest = "PrintRequest";
                public const string UploadComplete = "UploadComplete";
                public const string RequestComplete = "RequestComplete";
                public const string DownloadComplete = "DownloadComplete";
                public const string RefreshUrl = "RefreshUrl";
                public const string PrintFinish = "PrintFinish";
                public const string PrintPause = "PrintPause";
                public const string PrintResume = "PrintResume";
                public const string PrintCancel = "PrintCancel";
                public const string Spooler = "Spooler";             // Spooler
                public const string PrintersDetail = "PrintersDetail";  // PrintersDetail
                public const string Passcode = "Passcode";
            }
        }
        #endregion

        /// <summary>
        /// A null sMethodName throws NullReferenceException at the first IndexOf, because no null
        /// check comes before it.
        /// </summary>
        public static string Convert(string sMethodName)
        {
            // Longer or more specific keywords are tested before the keywords they contain. For
            // example, "GetPrintersDetail" contains both "PrintersDetail" and "Printers", so it
            // reaches CLP-API-013 here before the Printers test could return CLP-API-001.
            // Reordering these branches changes the results.
            if (sMethodName.IndexOf(Const.Method.Passcode, StringComparison.InvariantCultureIgnoreCase) >= 0)
            {
                return Const.CLP_API.CLP_API_014;
            }
            else if (sMethodName.IndexOf(Const.Method.PrintersDetail, StringComparison.InvariantCultureIgnoreCase) >= 0)
            {
                return Const.CLP_API.CLP_API_013;
            }
            else if (sMethodName.IndexOf(Const.Method.Spooler, StringComparison.InvariantCultureIgnoreCase) >= 0)
            {
                return Const.CLP_API.CLP_API_012;
            }
            else if (sMethodName.IndexOf(Const.Method.PrintCancel, StringComparison.InvariantCultureIgnoreCase) >= 0)
            {
                // Names that contain more than one keyword resolve to whichever is tested first.
                // For example, "PrintRequestComplete" contains RequestComplete, which is tested
                // above PrintRequest, so it returns CLP-API-005.
                return Const.CLP_API.CLP_API_011;
            }
            else if (sMethodName.IndexOf(Const.Method.PrintResume, StringComparison.InvariantCultureIgnoreCase) >= 0)
            {
                return Const.CLP_API.CLP_API_010;
            }
            else if (sMethodName.IndexOf(Const.Method.PrintPause, StringComparison.InvariantCultureIgnoreCase) >= 0)
            {
                return Const.CLP_API.CLP_API_009;
            }
            else if (sMethodName.IndexOf(Const.Method.PrintFinish, StringComparison.InvariantCultureIgnoreCase) >= 0)
            {
                return Const.CLP_API.CLP_API_008;
            }
            else if (sMethodName.IndexOf(Const.Method.RefreshUrl, StringComparison.InvariantCultureIgnoreCase) >= 0)
            {
                return Const.CLP_API.CLP_API_007;
            }
            else if (sMethodName.IndexOf(Const.Method.DownloadComplete, StringComparison.InvariantCultureIgnoreCase) >= 0)
            {
                return Const.CLP_API.CLP_API_006;
            }
            else if (sMethodName.IndexOf(Const.Method.RequestComplete, StringComparison.InvariantCultureIgnoreCase) >= 0)
            {
                return Const.CLP_API.CLP_API_005;
            }
            else if (sMethodName.IndexOf(Const.Method.UploadComplete, StringComparison.InvariantCultureIgnoreCase) >= 0)
            {
                return Const.CLP_API.CLP_API_004;
            }
            else if (sMethodName.IndexOf(Const.Method.PrintRequest, StringComparison.InvariantCultureIgnoreCase) >= 0)
            {
                return Const.CLP_API.CLP_API_003;
            }
            else if (sMethodName.IndexOf(Const.Method.PrintersDeviceId, StringComparison.InvariantCultureIgnoreCase) >= 0)
            {
                // This test must come before Printers, because "PrintersDeviceId" also contains
                // "Printers".
                return Const.CLP_API.CLP_API_002;
            }
            else if (sMethodName.IndexOf(Const.Method.Printers, StringComparison.InvariantCultureIgnoreCase) >= 0)
            {
                // This is reached only when none of the longer Printers-based names matched.
                return Const.CLP_API.CLP_API_001;
            }
            else if (sMethodName.IndexOf(Const.Method.Authenticate, StringComparison.InvariantCultureIgnoreCase) >= 0)
            {
                // Authenticate is the only keyword that maps to an SAS identifier rather than a
                // CLP one.
                return Const.CLP_API.SAS_API_001;
            }
            // An empty string signals that the name contained none of the keywords.
            return string.Empty;
        }
    }
}
