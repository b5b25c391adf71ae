/*
 * Loads a XAML string table once into a static host element and exposes its entries as typed
 * properties and methods, grouped by where the text is shown. Each accessor passes a fixed key,
 * plus any values to insert, to GetString. GetString looks up the key, converts escape sequences
 * through LibString and, when values are given, formats the text with them. Load must be called
 * before any accessor, because the lookup reads the stored element directly.
 */
using System;
using System.Windows;

namespace TELRIVIA.MLV5.Common.App
{
	public static class StringResource
	{
		#region 変数

		/// <summary>
		/// Host for the string dictionary. Null means it is not loaded yet or the load failed, and
		/// a later Load call will try again.
		/// </summary>
		private static FrameworkElement m_oResource = null;

		#endregion

		#region メソッド

		public static void Load()
		{
			if ( m_oResource == null ) {
				m_oResource = new FrameworkElement();
				try {
					ResourceDictionary oResourceDictionary = new ResourceDictionary();
					oResourceDictionary.Source = new Uri( Const.ItemsSource.Path );
					m_oResource.Resources = oResourceDictionary;
				}
				catch ( Exception ) {
					// Dropping the half-built element on any error keeps the null check above
					// meaningful, so the next Load call retries.
					m_oResource = null;
				}
			}
		}

		private static string GetString( string sKey )
		{
			// The "as string" cast turns a resource that is not a string into null before escape
			// conversion.
			return LibString.ConvertEscapeSequence( m_oResource.FindResource( sKey ) as string );
		}

		/// <summary>
		/// Returns null when the text is null or empty, or when String.Format throws. For example,
		/// text containing {3} with only three arguments (indices 0 to 2) fails formatting, so the
		/// caller gets null instead of an exception.
		/// </summary>
		private static string GetString( string sKey, params object[] oArgs )
		{
			string sResult = GetString( sKey );
			if ( String.IsNullOrEmpty( sResult ) ) {
				return null;
			}

			try {
				return String.Format( sResult, oArgs );
			}
			catch ( Exception ) {
				return null;
			}
		}

		#endregion

		#region 定数クラス

		private class Const
		{
			#region XAMLファイル情報
			internal class ItemsSource
			{
				internal const string Path = "pack://application:,,,/MLCommon;component/Common/App/StringResource.xaml";
			}
			#endregion
		}

		#endregion

		#region MessageBox

		/// <summary>
		/// Message box texts. Each member looks up its resource on every call, so nothing is cached
		/// here.
		/// </summary>
		public static class MessageBoxText
		{
			#region 起動済みエラー

			// マシンに同一のアプリケーションが起動済みの場合
			public static string DualStartUp
			{
				get { return StringResource.GetString( "MessageBoxText.DualStartUp" ); }
			}

			#endregion

			#region 初期化に失敗

			// アプリケーションの初期化が失敗した場合
			public static string GetInitializeFailed( string ErrorMessage )
			{
				return StringResource.GetString( "MessageBoxText.InitializeFailed", ErrorMessage );
			}

			#endregion

			#region 予期しない例外

			// 予期しない例外が発生した場合
			public static string GetCatchUnexpectedException( Exception Exception )
			{
				// Only the exception's Message goes into the text. A null exception throws here
				// before any lookup happens.
				return StringResource.GetString( "MessageBoxText.CatchUnexpectedException", Exception.Message );
			}

			#endregion

			#region オプションファイルの読込

			// オプションファイルの読込に失敗した場合
			public static string GetLoadOptionFile( string ErrorMessage )
			{
				// Unlike the three keys above, this key and the ones that follow use the Message.
				// prefix rather than MessageBoxText.
				return StringResource.GetString( "Message.E_LoadOptionFile", ErrorMessage );
			}

			// ウィンドウ設定ファイルの読込に失敗した場合
			public static string GetLoadWindowSettingsFile( string ErrorMessage )
			{
				return StringResource.GetString( "Message.E_LoadWindowSettingsFile", ErrorMessage );
			}

			// ダイアログ設定ファイルの読込に失敗した場合
			public static string GetLoadDialogSettingsFile( string ErrorMessage )
			{
				return StringResource.GetString( "Message.E_LoadDialogSettingsFile", ErrorMessage );
			}
			// 互換画面設定ファイルの読込に失敗した場合
			public static string GetLoadProCompatibleSettingsFile( string ErrorMessage)
			{
				return StringResource.GetString("Message.E_LoadProCompatibleSettingsFile", ErrorMessage);
			}

			#endregion

			#region 起動コマンドの解析が失敗

			// 起動コマンドの解析に失敗した場合
			public static string GetParseStartCommand( string ErrorMessage )
			{
				return StringResource.GetString( "Message.E_ParseStartCommand", ErrorMessage );
			}

			#endregion

			#region オプション設定エラー

			// オプションの設定失敗
			public static string GetSetOptionFailed( Exception Exception )
			{
				return StringResource.GetString( "Message.Ex_SetOption", Exception.Message );
			}

			#endregion

			#region オプションファイルの更新エラー

			// オプションファイルの更新に失敗した場合
			public static string GetSaveOptionFile( string ErrorMessage )
			{
				return StringResource.GetString( "Message.E_SaveOptionFile", ErrorMessage );
			}

			// ウィンドウ設定ファイルの保存に失敗した場合
			public static string GetSaveWindowSettingsFile( string ErrorMessage )
			{
				return StringResource.GetString( "Message.E_SaveWindowSettingsFile", ErrorMessage );
			}
			// ダイアログ設定ファイルの保存に失敗した場合
			public static string GetSaveDialogSettingsFile( string ErrorMessage )
			{
				return StringResource.GetString( "Message.E_SaveDialogSettingsFile", ErrorMessage );
			}

			#endregion

			#region Protectエラー

			// ラベル発行,印刷のパスワード認証に失敗した場合
			public static string GetAuthenticatePasswordFailed( Exception Exception )
			{
				return StringResource.GetString( "Message.Ex_AuthorizeBoot", Exception.Message );
			}

			#endregion

			#region バージョン情報表示エラー
			// バージョン情報の表示に失敗した場合
			public static string GetShowVersionFailed( Exception Exception )
			{
				return StringResource.GetString( "Message.Ex_ShowVersion", Exception.Message );
			}

			// ダウンロード専用Webサイトを表示に失敗した場合
			public static string GetShowDownloadSiteFailed( Exception Exception )
			{
				return StringResource.GetString( "Message.Ex_ShowDownloadSite", Exception.Message );
			}
			#endregion

			#region 初期化時の既定ファイルバージョンのUP情報
			// 初期化時、吸収した既定ファイルバージョンのアップ情報
			public static string GetUpdateDefaultFileVersion( string CurrentApplicationVersion, string CurrentMLFileVersion, string LatestMLFileVersion )
			{
				// The three version strings are passed as format arguments 0, 1 and 2 in the order
				// received.
				return StringResource.GetString( "Message.Q_UpdateDefaultFileVersion", CurrentApplicationVersion, CurrentMLFileVersion, LatestMLFileVersion );
			}

			// 初期化時、吸収した既定ファイルバージョンのダウン情報
			public static string GetDowngradeDefaultFileVersion( string CurrentApplicationVersion, string BeforeMLFileVersion, string AfterMLFileVersion )
			{
				return StringResource.GetString( "Message.I_DowngradeDefaultFileVersion", CurrentApplicationVersion, BeforeMLFileVersion, AfterMLFileVersion );
			}
			#endregion
		}

		public static class ApplicationTitle
		{
			#region 評価期間有効日時
			// 評価期間の有効期限の表示文字列
			public static string GetEvaluationValidUntilText( System.DateTime dateTime )
			{
				// The date is first turned into text with ToShortDateString, which follows the
				// current culture. That text is then the single format argument.
				return StringResource.GetString( "Title.Evaluation.ValidUntil", dateTime.ToShortDateString() );
			}

			#endregion
		}

		#endregion
	}
}
