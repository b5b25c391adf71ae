using System;
using System.Windows;

namespace TELRIVIA.MLV5.MLMaintenance.App
{
	/// <summary>
	/// 文字列リソース
	/// </summary>
	internal static class StringResource
	{
		/// <summary>
		/// 文字列リソース クラス
		/// </summary>
		private class Const
		{
			/// <summary>
			/// ItemsSource情報
			/// </summary>
			internal class ItemsSource
			{
				/// <summary>
				/// WPFリソースファイルのパス
				/// </summary>
				internal const string Path = @"pack://application:,,,/MLMaintenance;component/App/String.xaml";
			}
		}

		/// <summary>
		/// 文字列リソース
		/// </summary>
		private static FrameworkElement m_oResource;

		/// <summary>
		/// 文字列リソース ファイル
		/// </summary>
		public static void Load()
		{
			// Loads only once. After a failure m_oResource is null again, so the next call
			// retries.
			if (m_oResource == null)
			{
				// A FrameworkElement holds the dictionary so FindResource can be used for lookups.
				m_oResource = new FrameworkElement();
				try
				{
					ResourceDictionary oResource = new ResourceDictionary();
					// Setting Source loads String.xaml from the pack URI. A missing or invalid
					// file throws here, and the catch below handles it.
					oResource.Source = new Uri(Const.ItemsSource.Path);
					m_oResource.Resources = oResource;
				}
				catch
				{
					// Resets to null so a failed load is not mistaken for a loaded one.
					m_oResource = null;
				}
			}
		}

		/// <summary>
		/// 文字列リソースから対象の文字列を取得
		/// </summary>
		/// <param name="sKey">キー</param>
		/// <returns>値</returns>
		private static string GetString(string sKey)
		{
			// Load must have succeeded first, or m_oResource is null and this throws. FindResource
			// throws when the key is missing. A non-string resource becomes null through the as
			// cast.
			return LibString.ConvertEscapeSequence(m_oResource.FindResource(sKey) as string);
		}

		/// <summary>
		/// 文字列リソースから対象の文字列を取得
		/// </summary>
		/// <param name="sKey">キー</param>
		/// <param name="oArgs">置換パターン</param>
		/// <returns>値</returns>
		private static string GetString(string sKey, params object[] oArgs)
		{
			// A call with only a key picks the overload above, not this params overload.
			string sText = GetString(sKey);
			if (string.IsNullOrEmpty(sText))
			{
				// Empty or missing text yields null instead of a formatted string.
				return null;
			}
			try
			{
				// The {n} placeholders are filled from oArgs. For example, "{0}" with one argument
				// formats, but "{1}" with one argument throws FormatException.
				return string.Format(sText, oArgs);
			}
			catch
			{
				// A format failure returns null to the caller instead of throwing.
				return null;
			}
		}

		/// <summary>
		/// ライセンス認証状態
		/// </summary>
		public static class ActivationStatus
		{
			/// <summary>
			/// ライセンス認証状態 > 未認証
			/// </summary>
			public static class Initialized
			{
				/// <summary>
				/// アクティベーション鍵ファイルが見つかりません。
				/// </summary>
				public static string NotExistsFile { get { return StringResource.GetString("ActivationStatus.Initialized.NotExistsFile"); } }

				/// <summary>
				/// 未認証です
				/// </summary>
				public static string initialized { get { return StringResource.GetString("ActivationStatus.Initialized.Initialized"); } }

				/// <summary>
				/// 認証解除されています。
				/// </summary>
				public static string Deactivated { get { return StringResource.GetString("ActivationStatus.Initialized.Deactivated"); } }

				/// <summary>
				/// ライセンス認証鍵が存在しません。
				/// </summary>
				public static string NotExistsKey { get { return StringResource.GetString("ActivationStatus.Initialized.NotExistsKey"); } }

				/// <summary>
				/// ライセンス認証情報が不正です。
				/// </summary>
				public static string FailLoadLicense { get { return StringResource.GetString("ActivationStatus.Initialized.FailLoadLicense"); } }

				/// <summary>
				/// 署名が不正です
				/// </summary>
				public static string InvalidSignature { get { return StringResource.GetString("ActivationStatus.Initialized.InvalidSignature"); } }
			}

			/// <summary>
			/// ライセンス認証状態 > 公開済み
			/// </summary>
			public static class Published
			{
				/// <summary>
				/// ライセンス未認証です。
				/// </summary>
				public static string NotActivated { get { return StringResource.GetString("ActivationStatus.Published.NotActivated"); } }

				/// <summary>
				/// 有効期限を過ぎています
				/// </summary>
				public static string Expired { get { return StringResource.GetString("ActivationStatus.Published.Expired"); } }
			}

			/// <summary>
			/// ライセンス認証状態 > 認証済み
			/// </summary>
			public static class Activated
			{

				/// <summary>
				/// ライセンス認証
				/// </summary>
				public static string activated { get { return StringResource.GetString("ActivationStatus.Activated.Activated"); } }

			}
		}

		/// <summary>
		/// ファイル ダイアログ
		/// </summary>
		public static class FileDialog
		{
			/// <summary>
			/// ファイル ダイアログ > ライセンス認証鍵ファイル
			/// </summary>
			public static class SelectActivationFile
			{
				/// <summary>
				/// ライセンス認証鍵ファイルの選択
				/// </summary>
				public static string Title { get { return StringResource.GetString("FileDialog.SelectActivationFile.Title"); } }
			}
		}

		/// <summary>
		/// メッセージ
		/// </summary>
		public static class Message
		{
			/// <summary>
			/// メッセージ > ライセンス有効期限ファイル
			/// </summary>
			public static class LicenseExpirationFile
			{
				/// <summary>
				/// ライセンス有効期限ファイルの署名が不正です。
				/// </summary>
				public static string InvalidSignature { get { return StringResource.GetString("Message.LicenseExpirationFile.InvalidSignature"); } }

				/// <summary>
				/// ライセンスの有効期限が切れています。
				/// </summary>
				public static string LicenseExpired { get { return StringResource.GetString("Message.LicenseExpirationFile.LicenseExpired"); } }

				/// <summary>
				/// ライセンス有効期限ファイルの有効期限が現在の日時以下です。
				/// </summary>
				public static string LessThanOrEqualCurrentSettings { get { return StringResource.GetString("Message.LicenseExpirationFile.LessThanOrEqualCurrentSettings"); } }
				/// <summary>
				/// ライセンス有効期限ファイルの取得に失敗しました。
				/// {0}
				/// </summary>
				public static string GetLoadFailed(Exception Exception)
				{
					// The exception's Message fills {0}. A null argument throws before any lookup.
					return StringResource.GetString("Message.LicenseExpirationFile.LoadFailed", Exception.Message);
				}
			}

			/// <summary>
			/// メッセージ > 製品コード
			/// </summary>
			public static class ProductCode
			{
				/// <summary>
				/// 以前公開した製品コードと一致しません。
				/// 新規公開する場合は、 稼働中のバックアップサーバを停止して ください。
				/// 再公開の実行処理を続行しますか？
				/// </summary>
				public static string IsExecuteRepublish { get { return StringResource.GetString("Message.ProductCode.IsExecuteRepublish"); } }

				/// <summary>
				/// 選択したファイルの製品コードが長さが不正です
				/// </summary>
				public static string InvalidLength { get { return StringResource.GetString("Message.ProductCode.InvalidLength"); } }

				/// <summary>
				/// 選択したファイルの製品コードの形式が不正です。
				/// </summary>
				public static string InvalidFortmat { get { return StringResource.GetString("Message.ProductCode.InvalidFortmat"); } }

				/// <summary>
				/// 選択したファイルの製品コードが不正です。
				/// </summary>
				public static string Invalid { get { return StringResource.GetString("Message.ProductCode.Invalid"); } }
			}

			/// <summary>
			/// メッセージ > ライセンス認証鍵
			/// </summary>
			public static class ActivationKey
			{
				/// <summary>
				/// ファイルが選択されていません
				/// </summary>
				public static string NotSelectFile { get { return StringResource.GetString("Message.ActivationKey.NotSelectFile"); } }

				/// <summary>
				/// 製品認証鍵の長さが不正です
				/// </summary>
				public static string InvalidLength { get { return StringResource.GetString("Message.ActivationKey.InvalidLength"); } }

				/// <summary>
				/// 選択したファイルの製品認証鍵の形式が不正です。
				/// </summary>
				public static string InvalidFortmat { get { return StringResource.GetString("Message.ActivationKey.InvalidFortmat"); } }

				/// <summary>
				/// 選択したファイルの製品認証鍵が不正です。
				/// </summary>
				public static string Invalid { get { return StringResource.GetString("Message.ActivationKey.Invalid"); } }
			}

			/// <summary>
			/// メッセージ > ライセンス情報
			/// </summary>
			public static class LicenseSettings
			{
				/// <summary>
				/// 署名のための秘密鍵ファイルの作成に失敗しました。
				/// </summary>
				public static string SignatureKeyFailed { get { return StringResource.GetString("Message.LicenseSettings.SignatureKeyFailed"); } }

				/// <summary>
				/// ライセンス認証鍵ファイルの保存に失敗しました。
				/// </summary>
				public static string SaveFailed { get { return StringResource.GetString("Message.LicenseSettings.SaveFailed"); } }

			}
			/// <summary>
			/// メッセージ > ライセンス認証・有効期限確認
			/// </summary>
			public static class Activation
			{

				/// <summary>
				/// ライセンス認証が完了しました。
				/// </summary>
				public static string Complete { get { return StringResource.GetString("Message.Activation.Complete"); } }

			}
			/// <summary>
			/// Like the classes above, each property looks up String.xaml on every access, and its
			/// key must match the resource entry exactly.
			/// </summary>
			public static class Extention
			{
				/// <summary>
				/// ライセンス有効期限が延長しました。
				/// </summary>
				public static string Complete { get { return StringResource.GetString("Message.Extention.Complete"); } }
			}

		}
	}
}
