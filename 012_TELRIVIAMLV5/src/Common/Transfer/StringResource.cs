/*
 * Supplies localized message texts from a WPF resource dictionary. Load reads the dictionary once
 * into a hidden FrameworkElement, and each nested message class asks the private GetString
 * overloads for one key, filling {0}-style placeholders from its arguments. The element in
 * m_oResource is the only shared state. Until Load has succeeded it is null, and every message
 * getter returns null instead of text. Loading and formatting errors are caught and turned into
 * null, so callers must allow for a null message.
 */
using System;
using System.IO;
using System.Windows;

namespace TELRIVIA.MLV5.Common.Transfer
{
	/// <summary>
	/// 文字列リソース
	/// </summary>

	public static class StringResource
	{
		/// <summary>
		/// 文字列リソースファイル管理クラス
		/// </summary>

		private static FrameworkElement m_oResource;

		/// <summary>
		/// ライブラリ全文字列リソースを全てロードする
		/// </summary>
		public static void Load()
		{
			// 文字列リソースの取り込みがエラーであっても、アプリケーションは継続するように、catchで回避する

			if (m_oResource == null)
			{
				// The element exists only to own a Resources dictionary so that FindResource can
				// look keys up. After a failure it is reset to null, so the check above lets a
				// later Load call try again.
				m_oResource = new FrameworkElement();
				try
				{
					// Source is a WPF pack URI naming a XAML file compiled into the MLCommon
					// assembly. Setting it loads and parses the dictionary here, so this is where
					// a bad or missing file throws.
					m_oResource.Resources = new ResourceDictionary() { Source = new Uri(Const.ItemsSource.Path) };
				}
				catch
				{	// XAMLリソースが不正な場合に、アプリケーションがエラーになるのを回避	2024.10.8
					// Resetting to null makes GetString return null rather than search an empty
					// dictionary.
					m_oResource = null;
				}
			}
		}

		/// <summary>
		/// 文字列を返す
		/// </summary>
		/// <param name="sKey">文字列キー</param>
		/// <returns>文字列</returns>
		private static String GetString(String sKey)
		{
			// Without a successful Load the holder is null and null is returned. A key missing
			// from the dictionary throws rather than returning null.
			if (m_oResource == null)
				return null;
			// The as String cast turns a resource of another type into null rather than throwing.
			String sString = m_oResource.FindResource(sKey) as String;

			// The text is passed through LibString.ConvertEscapeSequence, so callers get that
			// converted text rather than the raw XAML value.
			return LibString.ConvertEscapeSequence(sString);
		}

		/// <summary>
		/// 書式付き文字列を返す
		/// </summary>
		/// <param name="sKey">文字列キー</param>
		/// <param name="oArgs">文字列の挿入部分に挿入する変数配列</param>
		/// <returns></returns>
		private static String GetString(String sKey, params Object[] oArgs)
		{
			// This call binds to the one-parameter overload above, so lookup and conversion happen
			// there and this method only adds formatting.
			String sFormat = GetString(sKey);
			// An empty resource text is also treated as missing, so it yields null rather than an
			// empty string.
			if (String.IsNullOrEmpty(sFormat))
				return null;	// XAMLリソースが不正な場合に、アプリケーションがエラーになるのを回避	2024.10.8
			try
			{
				// Placeholders are filled by index. For NoMLLicense("abc"), a text ending ": {0}"
				// becomes ": abc". A null argument is inserted as empty text.
				return String.Format(sFormat, oArgs);
			}
			catch
			{	// フォーマット/パラメータ不一致で例外が出て、アプリケーションがエラーになるのを回避	2024.10.8
				// String.Format throws FormatException when the text names an index beyond the
				// arguments, such as {2} with only two values, or has unbalanced braces. That case
				// also ends as null.
				return null;
			}
		}

		/// <summary>
		/// 文字列リソースパスなど
		/// </summary>
		class Const
		{
			/// <summary>
			/// Const is nested without an access modifier, so it is private to StringResource.
			/// </summary>
			public class ItemsSource
			{
				public const String Path = @"pack://application:,,,/MLCommon;component/Common/Transfer/StringResource.xaml";
			}
		}

		/// <summary>
		/// オンラインライセンスエラー
		/// </summary>
		public static class OnlineLicenseError
        {
			/// <summary>認証アカウントが存在しない</summary>
			public static String NoAccount { get { return StringResource.GetString("OnlineLicenseError.NoAccount"); } }

			/// <summary>5xxでのエラー</summary>
			public static String StatusCode5XX { get { return StringResource.GetString("OnlineLicenseError.StatusCode5XX"); } }

			/// <summary>引き当て制限超過</summary>
			public static String DailyLimit { get { return StringResource.GetString("OnlineLicenseError.DailyLimit"); } }

			/// <summary>契約有効期限切れ</summary>
			public static String Expired { get { return StringResource.GetString("OnlineLicenseError.Expired"); } }

			/// <summary>不明なエラー</summary>
			public static String Unknown { get { return StringResource.GetString("OnlineLicenseError.Unknown"); } }

			/// <summary>No.1 本アプリケーションを使用するライセンスがありません。: {0}</summary>
			public static String NoMLLicense(String loginId)
			{
				// The login ID fills {0}. Returns null when Load has not succeeded or when the
				// text cannot be formatted with this argument.
				return StringResource.GetString("OnlineLicenseError.NoMLLicense", loginId);
			}

			/// <summary>No.3 使用中のライセンスが存在しています。[ID : {0} , デバイス名 : {1} , ユーザ名 : {2}]</summary>
			public static String AccountUsed(String loginId, String deviceId, String deviceName)
			{
				// The arguments map in order to {0}, {1} and {2}: login ID, device ID, device
				// name.
				return StringResource.GetString("OnlineLicenseError.AccountUsed", loginId, deviceId, deviceName);
			}

			/// <summary>No.4 オンライン接続先に接続できないのでライセンス認証ができません。ネットワーク、LAN回線の状態を確認して下さい。{Address[{0}] ProxyAddress[{1}] ProxyPorts[{2}]}</summary>
			public static String ConnectionFailed(String address, String proxyAddress, String proxyPort)
			{
				// The proxy port is taken as a string, so a caller holding a numeric port converts
				// it before calling.
				return StringResource.GetString("OnlineLicenseError.ConnectionFailed", address, proxyAddress, proxyPort);
			}

			/// <summary>No.5 オンラインサーバに接続できないのでライセンス認証ができません。ネットワーク、LAN回線の状態を確認して下さい。{Address : {0}}</summary>
			public static String NoAddress(String address)
			{
				return StringResource.GetString("OnlineLicenseError.NoAddress", address);
			}

			/// <summary>No.6 SASサーバのURLアドレスを確認できません。{Address[{0}]}</summary>
			public static String NoSASServer(String address)
			{
				return StringResource.GetString("OnlineLicenseError.NoSASServer", address);
			}

			/// <summary>No.7 オンラインライセンス取得に既に複数回失敗しています。オンライン接続を確認して下さい。{Address[{0}]}</summary>
			public static String StatusCode404(String address)
			{
				return StringResource.GetString("OnlineLicenseError.StatusCode404", address);
			}
		}

		/// <summary>
		/// デスクトップアプリケーションエラー
		/// </summary>
		public static class OnlineLicenseAppError
        {
			/// <summary>認証アカウントが存在しない</summary>
			public static String NoAccount
			{
				get { return StringResource.GetString("OnlineLicenseAppError.NoAccount"); }
			}

			/// <summary>使用中のライセンスが存在しています。</summary>
			public static String AccountUsed(String loginId, String deviceId, String deviceName)
			{
				// Same argument order as the online error version, but a different key, so the two
				// messages can be worded separately.
				return StringResource.GetString("OnlineLicenseAppError.AccountUsed", loginId, deviceId, deviceName);
			}

			/// <summary>
			/// [{0}] 接続先に接続できないのでライセンス認証ができません。ネットワーク、LAN回線の状態を確認して下さい。
			/// Proxy Address : [{1}] Port : [{2}]
			/// </summary>
			public static String ConnectionFailed(String address, String proxyAddress, String proxyPort)
			{
				return StringResource.GetString("OnlineLicenseAppError.ConnectionFailed", address, proxyAddress, proxyPort);
			}

			/// <summary>[{0}] 接続先に接続できないのでライセンス認証ができません。ネットワーク、LAN回線の状態を確認して下さい。</summary>
			public static String NoAddress(String address)
			{
				return StringResource.GetString("OnlineLicenseAppError.NoAddress", address);
			}

			/// <summary>[{0}] SASサーバのURLアドレスを確認できません。</summary>
			public static String NoSASServer(String address)
			{
				return StringResource.GetString("OnlineLicenseAppError.NoSASServer", address);
			}
		}

		/// <summary>
		/// ソフトウェアライセンスAPIのエラー
		/// </summary>
		public static class SoftwareLicenseAPIError
        {
			/// <summary>接続できない。</summary>
			public static String ConnectionFailed
			{
				// Messages without parameters use the single-key overload, so no formatting is
				// applied and any braces in the text come back as written.
				get { return StringResource.GetString("SoftwareLicenseAPIError.ConnectionFailed"); }
			}

			/// <summary>接続先が不明。</summary>
			public static String NoAddress
			{
				get { return StringResource.GetString("SoftwareLicenseAPIError.NoAddress"); }
			}

			/// <summary>サーバでエラー発生。</summary>
			public static String ServerError
			{
				get { return StringResource.GetString("SoftwareLicenseAPIError.ServerError"); }
			}

			/// <summary>不明なエラー。</summary>
			public static String Unknown
			{
				get { return StringResource.GetString("SoftwareLicenseAPIError.Unknown"); }
			}

			/// <summary> サーバ内部エラー、Data : {0}</summary>
			public static String InternalServerError(String sMessage)
			{
				// The server message fills {0}. Braces inside sMessage are not parsed, only those
				// in the resource text.
				return StringResource.GetString("SoftwareLicenseAPIError.InternalServerError", sMessage);
			}
		}
	}
}
