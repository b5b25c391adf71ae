/*
 * Loads a XAML string dictionary once into a parentless FrameworkElement and serves message box
 * texts from it through the nested MessageBoxText class. Properties return the looked-up template
 * as is, placeholders included. The Get methods fill the template with their arguments through
 * string.Format and return null when the template is empty or formatting fails. Load must succeed
 * before any text is requested, because lookups call FindResource on the stored element.
 */
using System;
using System.IO;
using System.Security.AccessControl;
using System.Windows;

namespace TELRIVIA.MLV5.Common.File
{
	public class StringResource
	{
		private class Const
		{
			internal class ItemsSource
			{
				internal const string Path = "pack://application:,,,/MLCommon;component/Common/File/StringResource.xaml";
			}
		}

		private static FrameworkElement m_oResource;

		public static void Load()
		{
			if (m_oResource == null)
			{
				m_oResource = new FrameworkElement();

				try
				{
					ResourceDictionary oDic = new ResourceDictionary();
					oDic.Source = new Uri(Const.ItemsSource.Path);
					m_oResource.Resources = oDic;
				}
				catch
				{
					// Resetting to null on failure lets a later Load call retry.
					m_oResource = null;
				}
			}
		}

		private static string GetString(string sKey)
		{
			// FindResource searches the element's own dictionary and then application resources,
			// since the element has no parent, and throws when the key is found nowhere; a found
			// resource that is not a string yields null through the as cast.
			string sString = m_oResource.FindResource(sKey) as string;

			return LibString.ConvertEscapeSequence(sString);
		}

		private static string GetString(string sKey, params object[] oArgs)
		{
			string sString = GetString(sKey);
			if (string.IsNullOrEmpty(sString) == true) { return null; }

			try
			{
				// A placeholder index beyond the supplied arguments, such as {1} in a template
				// filled with one argument, throws FormatException, which the catch turns into
				// null.
				return string.Format(sString, oArgs);
			}
			catch
			{
				return null;
			}
		}

		public static class MessageBoxText
		{
			public static string NewVersion
			{
				get { return GetString("MessageBoxText.Q_NewVersion"); }
			}

			public static string OldVersion
			{
				get { return GetString("MessageBoxText.Q_OldVersion"); }
			}

			public static string NotOpened
			{
				get { return GetString("MessageBoxText.E_NotOpened"); }
			}

			public static string FileNotFound
			{
				get { return GetString("MessageBoxText.E_FileNotFound"); }
			}

			public static string ReadOnly
			{
				get { return GetString("MessageBoxText.E_ReadOnly"); }
			}

			public static string PlusOpen
			{
				get { return GetString("MessageBoxText.W_PlusOpen"); }
			}

			public static string Unsupported
			{
				get { return GetString("MessageBoxText.W_Unsupported"); }
			}

			public static string FileTypeMismatch
			{
				get { return GetString("MessageBoxText.E_FileTypeMismatch"); }
			}

			public static string GetGlobalNotFound(string sFullPath)
			{
				return GetString("MessageBoxText.W_GlobalNotFound", sFullPath);
			}

			public static string GetReferFileNotFound(string sFullPath)
			{
				return GetString("MessageBoxText.W_ReferFileNotFound", sFullPath);
			}

			/// <summary>
			/// Shares its key with GetFontRecovery but returns the raw template with its
			/// placeholders unfilled.
			/// </summary>
			public static string FontRecovery
			{
				get { return GetString("MessageBoxText.Q_FontRecovery"); }
			}

			public static string FontRecoveryInput
			{
				get { return GetString("MessageBoxText.Q_FontRecoveryInput"); }
			}

			public static string FontRecoveryDesign
			{
				get { return GetString("MessageBoxText.Q_FontRecoveryDesign"); }
			}
			public static string GetSaveMLFileFailedPrompt(string FilePath, string Error)
			{
				return GetString("MessageBoxText.SaveMLFileFailedPrompt", FilePath, Error);
			}

			public static string GetPregeneratingCommandFailed(string Message, string ErrorCode)
			{
				return GetString("MessageBoxText.PregeneratingCommandFailed", Message, ErrorCode);
			}

			public static string FontRecoveryTargetDesign
			{
				get { return GetString("MessageBoxText.FontRecoveryTarget.Design"); }
			}

			public static string FontRecoveryTargetInput
			{
				get { return GetString("MessageBoxText.FontRecoveryTarget.Input"); }
			}

			public static string EndOfSupportPrinter
			{
				get { return GetString("MessageBoxText.EndOfSupportPrinter"); }
			}

			public static string GetFontRecovery(string[] designObjectAndFontList, string[] inputObjectAndFontList)
			{
				// Each list becomes one block of newline-separated lines, and a further newline
				// joins the two blocks into the single format argument; design ["A","B"] and input
				// ["C"] give A, B and C on three lines.
				string[] xStringList =
				{
					string.Join( Environment.NewLine, designObjectAndFontList ),
					string.Join( Environment.NewLine, inputObjectAndFontList )
				};
				return GetString("MessageBoxText.Q_FontRecovery", string.Join( Environment.NewLine, xStringList ));
			}

			public static string GetFontRecoveryInput(string[] inputObjectAndFontList)
			{
				// Joining a one-element array returns that element, so this passes the input list
				// as newline-separated lines, the same as joining the list directly.
				string[] xStringList =
				{
					string.Join( Environment.NewLine, inputObjectAndFontList )
				};
				return GetString("MessageBoxText.Q_FontRecoveryInput", string.Join( Environment.NewLine, xStringList ) );
			}

			public static string GetFontRecoveryDesign(string[] fileAndFontList)
			{
				string[] xStringList =
				{
					string.Join( Environment.NewLine, fileAndFontList )
				};
				return GetString("MessageBoxText.Q_FontRecoveryDesign", string.Join( Environment.NewLine, xStringList ) );
			}
		}
	}
}
