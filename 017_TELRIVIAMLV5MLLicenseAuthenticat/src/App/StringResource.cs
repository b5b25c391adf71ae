/*
 * Loads a XAML resource dictionary of UI strings from a pack URI into a hidden FrameworkElement.
 * Nested static classes expose each string, with class paths that mirror the resource keys. Load
 * must have run and succeeded before any property is read, because every lookup goes through the
 * element it creates. Each property looks up its key on every access and passes the text through
 * LibString.ConvertEscapeSequence. Members that take arguments format the text with string.Format
 * and yield null when the text is empty or missing or the format fails.
 */
#region using句

using System.Windows;
using TELRIVIA.MLV5.Common.App.Data;

#endregion

namespace TELRIVIA.MLV5.MLLicenseAuthentication.App
{
    internal static class StringResource
    {
        private class Const
        {
            #region  コンポーネント

            internal class ItemsSource
            {
                /// <summary>
                /// Pack URI of the string dictionary inside the MLLicenseAuthentication assembly.
                /// </summary>
                internal const string Path = "pack://application:,,,/MLLicenseAuthentication;component/App/String.xaml";
            }

            #endregion
        }

        /// <summary>
        /// Host element whose Resources hold the dictionary; null until Load succeeds, and set back
        /// to null if loading throws.
        /// </summary>
        private static FrameworkElement m_oResource;

        public static void Load()
        {
            // Loads only once; after a failed attempt the field is null again, so a later Load
            // retries.
            if (StringResource.m_oResource == null)
            {
                StringResource.m_oResource = new FrameworkElement();
                try
                {
                    System.Windows.ResourceDictionary resourceDictionary = new System.Windows.ResourceDictionary();
                    // Setting Source loads the dictionary immediately, so a missing or malformed
                    // resource throws here and is caught below.
                    resourceDictionary.Source = new System.Uri(Const.ItemsSource.Path);
                    StringResource.m_oResource.Resources = resourceDictionary;
                }
                catch
                {
                    StringResource.m_oResource = null;
                }
            }
        }

        private static string GetString(string sKey)
        {
            // FindResource throws for a missing key, and a resource that is not a string reaches
            // ConvertEscapeSequence as null through the as cast.
            return LibString.ConvertEscapeSequence(StringResource.m_oResource.FindResource(sKey) as string);
        }

        /// <summary>
        /// Formats the looked-up template with oArgs; for example, a template "Edition: {0}" with
        /// the argument "A" gives "Edition: A". Returns null for an empty template, or when Format
        /// throws, as with a {1} placeholder and only one argument.
        /// </summary>
        private static string GetString(string sKey, params object[] oArgs)
        {
            string str = StringResource.GetString(sKey);
            if (string.IsNullOrEmpty(str))
            {
                return null;
            }
            try
            {
                return string.Format(str, oArgs);
            }
            catch
            {
                return null;
            }
        }

        #region  LicenseAuthentication

        /// <summary>
        /// Each nested class name plus the property name forms the key, and every read repeats the
        /// lookup.
        /// </summary>
        public static class LicenseAuthentication
        {
            public static class Initialized
            {
                public static string Unauthenticated => StringResource.GetString("LicenseAuthentication.Initialized.Unauthenticated");
            }
        }
        #endregion
        #region  ActivationStatus

        public static class ActivationStatus
        {
            public static class Initialized
            {
                public static string NotExistsFile => StringResource.GetString("ActivationStatus.Initialized.NotExistsFile");

                /// <summary>
                /// The lower-case property name maps to the key ending in Initialized.
                /// </summary>
                public static string initialized => StringResource.GetString("ActivationStatus.Initialized.Initialized");

                public static string Deactivated => StringResource.GetString("ActivationStatus.Initialized.Deactivated");

                public static string NotExistsKey => StringResource.GetString("ActivationStatus.Initialized.NotExistsKey");

                public static string FailLoadLicense => StringResource.GetString("ActivationStatus.Initialized.FailLoadLicense");

                public static string InvalidSignature => StringResource.GetString("ActivationStatus.Initialized.InvalidSignature");
            }

            public static class Published
            {
                public static string NotActivated => StringResource.GetString("ActivationStatus.Published.NotActivated");

                public static string Expired => StringResource.GetString("ActivationStatus.Published.Expired");
            }

            public static class Activated
            {
                public static string activated => StringResource.GetString("ActivationStatus.Activated.Activated");
            }
        }

        #endregion

        #region  FileDialog

        public static class FileDialog
        {
            public static class SelectActivationFile
            {
                public static string Title => StringResource.GetString("FileDialog.SelectActivationFile.Title");
            }
        }

        #endregion

        #region  Message

        public static class Message
        {
            #region  使用期限延長

            public static class LicenseExpirationFile
            {
                public static string InvalidSignature => StringResource.GetString("Message.LicenseExpirationFile.InvalidSignature");

                public static string LicenseExpired => StringResource.GetString("Message.LicenseExpirationFile.LicenseExpired");

                public static string LessThanOrEqualCurrentSettings => StringResource.GetString("Message.LicenseExpirationFile.LessThanOrEqualCurrentSettings");

                /// <summary>
                /// The exception's Message text is the only placeholder argument for the LoadFailed
                /// template.
                /// </summary>
                public static string GetLoadFailed(System.Exception Exception)
                {
                    return StringResource.GetString("Message.LicenseExpirationFile.LoadFailed", Exception.Message);
                }
            }

            #endregion

            #region  ProductCode

            public static class ProductCode
            {
                public static string IsExecuteRepublish => StringResource.GetString("Message.ProductCode.IsExecuteRepublish");

                public static string InvalidLength => StringResource.GetString("Message.ProductCode.InvalidLength");

                public static string InvalidFortmat => StringResource.GetString("Message.ProductCode.InvalidFortmat");

                public static string Invalid => StringResource.GetString("Message.ProductCode.Invalid");
            }

            #endregion

            #region  ActivationKey

            public static class ActivationKey
            {
                public static string NotSelectFile => StringResource.GetString("Message.ActivationKey.NotSelectFile");

                public static string InvalidLength => StringResource.GetString("Message.ActivationKey.InvalidLength");

                public static string InvalidFortmat => StringResource.GetString("Message.ActivationKey.InvalidFortmat");

                public static string Invalid => StringResource.GetString("Message.ActivationKey.Invalid");
            }

            #endregion

            #region  LicenseSettings
            public static class LicenseSettings
            {
                public static string SignatureKeyFailed => StringResource.GetString("Message.LicenseSettings.SignatureKeyFailed");

                public static string SaveFailed => StringResource.GetString("Message.LicenseSettings.SaveFailed");
            }
            #endregion


            #region  Activation

            public static class Activation
            {
                public static string Complete => StringResource.GetString("Message.Activation.Complete");
            }

            #endregion

            #region  Extention

            public static class Extention
            {
                public static string Complete => StringResource.GetString("Message.Extention.Complete");
            }

            #endregion

            #region SAS
            /// <summary>
            /// Texts used by SASAccess for passcode warnings and edition failures.
            /// </summary>
            public static class SAS
            {
                public static string PasscodeCLPE0004 => StringResource.GetString("Message.SAS.PasscodeCLPE0004");
                public static string PasscodeNoAccount => StringResource.GetString("Message.SAS.PasscodeNoAccount");
                public static string EditionFailedComponent => StringResource.GetString("Message.SAS.EditionFailedComponent");
                /// <summary>
                /// Takes the edition text SASAccess gets from convertEdition; returns null if the
                /// template is missing or cannot be formatted.
                /// </summary>
                public static string EditionFailed(string edition)
                {
                    return StringResource.GetString("Message.SAS.EditionFailed", edition);
                }
            }
            #endregion
        }

        #endregion
    }
}
