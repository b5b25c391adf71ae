/*
 * Supplies display text for the print code from a XAML resource dictionary that Load reads once
 * into a private FrameworkElement. Every property and Get method here looks its key up through
 * GetString, which calls FindResource on that element, so Load has to have succeeded first: until
 * then the field is null and every lookup throws. Looked-up text passes through
 * LibString.ConvertEscapeSequence, and the overload taking arguments feeds the result to
 * String.Format, returning null when the text is empty or formatting throws. The nested static
 * classes only map member names to keys of the form 'Group.Name', reading the dictionary anew on
 * each access.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;

using TELRIVIA.MLV5.Common.Design.Data;

namespace TELRIVIA.MLV5.Common.Print
{
	/// <summary>
	/// 文字列リソース
	/// </summary>
	public static class StringResource
	{
		/// <summary>
		/// Stays null until Load succeeds, and is set back to null when loading throws, so a later
		/// Load call tries again.
		/// </summary>
		private static FrameworkElement m_oResource;

		/// <summary>
		/// 文字列リソースXAML読み込み
		/// </summary>
		public static void Load ()
		{
			// After one successful load the field is non-null, so further Load calls do nothing.
			if (m_oResource == null)
			{
				// A bare FrameworkElement serves only as a host for the dictionary, so that
				// FindResource can search its Resources.
				m_oResource = new FrameworkElement();

				// Any exception, such as the pack URI not resolving, is swallowed; the caller gets
				// no error, only a field left null.
				try
				{
					ResourceDictionary oResourceDictionary = new ResourceDictionary();
					// Setting Source loads the XAML named by Const.ItemsSource.Path at this point.
					oResourceDictionary.Source = new Uri(Const.ItemsSource.Path);
					m_oResource.Resources = oResourceDictionary;
				}
				catch
				{
					m_oResource = null;
				}
			}
		}

        /// <summary>
        /// Needs a prior successful Load, as m_oResource is otherwise null. FindResource throws
        /// when the key is absent, and the 'as string' cast gives null for a resource that is not a
        /// string; that null is passed on to ConvertEscapeSequence as is.
        /// </summary>
        private static string GetString(string sKey)
        {
            string sResource = m_oResource.FindResource(sKey) as string;

            // 1.2.0.0：エスケープシーケンス対応
            return LibString.ConvertEscapeSequence(sResource);
        }

        /// <summary>
        /// Returns null instead of throwing when the text is null or empty, or when String.Format
        /// throws, e.g. a text with {1} given one argument. A key that is not found still throws,
        /// because the lookup sits outside the try.
        /// </summary>
        private static String GetString(string sKey, params object[] oArgs)
        {
            String sFormatResource = GetString(sKey);

            if (String.IsNullOrEmpty(sFormatResource))
            {
                return null;
            }

            try
            {
                return String.Format(sFormatResource, oArgs);
            }
            catch
            {
                return null;
            }
        }


        #region 定数定義

        /// <summary>
        /// 定数定義用
        /// </summary>
        class Const
		{
			/// <summary>
			/// ItemsSource定義
			/// </summary>
			internal class ItemsSource
			{
				/// <summary>
				/// パス
				/// </summary>
				internal const String Path = "pack://application:,,,/MLCommon;component/Common/Print/StringResource.xaml";
			}
		}
		#endregion 定数定義

		#region プロパティ項目名

		/// <summary>
		/// カウンタ種別
		/// </summary>
		public static class CounterType
		{
			/// <summary>
			/// 帳票
			/// </summary>
			public static String Layout
			{
				// Each property reads the dictionary on every access with no caching, and all of
				// them need Load to have run first.
				get { return StringResource.GetString("CounterType.Layout"); }
			}
			/// <summary>
			/// プリンタ
			/// </summary>
			public static String Printer
			{
				get { return StringResource.GetString("CounterType.Printer"); }
			}
			/// <summary>
			/// 文字
			/// </summary>
			public static String Char
			{
				get { return StringResource.GetString("CounterType.Char"); }
			}
		}

		/// <summary>
		/// カウンタプロパティ詳細
		/// </summary>
		public static class CounterDetail
		{
			/// <summary>
			/// プリンタドライバ入力
			/// </summary>
			public static String InputEnabled
			{
				get { return StringResource.GetString("CounterDetail.InputEnabled"); }
			}
			/// <summary>
			/// プリンタドライバ未入力
			/// </summary>
			public static String InputDisabled
			{
				get { return StringResource.GetString("CounterDetail.InputDisabled"); }
			}
			/// <summary>
			/// セパレータ{0}
			/// </summary>
			public static String Separator
			{
				// Returned without String.Format, so any placeholder in the text reaches the
				// caller as is and must be filled there.
				get { return StringResource.GetString("CounterDetail.Separator"); }
			}
			/// <summary>
			/// {0}進数
			/// </summary>
			/// <param name="BaseNumber"></param>
			public static String GetBaseTypeOther(int BaseNumber)
			{
                // BaseNumber is boxed into the params array and formatted into the text; e.g. a
                // text '{0}x' with 16 gives '16x'.
                return StringResource.GetString("CounterDetail.BaseTypeOther", BaseNumber);
			}
			/// <summary>
			/// 保存方法：{0}
			/// </summary>
			/// <param name="SaveMethod"></param>
			public static String GetSaveMethod(TELRIVIA.MLV5.Common.Variable.EnumSequenceSaveMethod SaveMethod)
			{
				// The enum value is first turned into its display string through
				// DisplayStringAttributeVariable, and that string, not the enum name, goes into
				// the message.
				string Method = TELRIVIA.MLV5.Common.Variable.DisplayStringAttributeVariable.GetEnumDisplayString(
					typeof(TELRIVIA.MLV5.Common.Variable.EnumSequenceSaveMethod), SaveMethod);
                return StringResource.GetString("CounterDetail.SaveMethod", Method);
			}
		}
		#endregion プロパティ項目名

		#region メッセージ

		/// <summary>
		/// メッセージボックスメッセージ（印刷関連）
		/// </summary>
		public static class MessageBoxText
		{
			/// <summary>
			/// 試用期限切れです。印刷を継続しますか？
			/// </summary>
			public static String AuthenticateTrial
			{
				get { return StringResource.GetString("MessageBoxText.AuthenticateTrial"); }
			}
			/// <summary>
			/// お使いの機能は使用権がありません。{0}へ転送された帳票は印刷しません。
			/// </summary>
			public static String AuthenticateNotAllow
			{
				// Like every no-argument property here, this returns the raw text, so any
				// placeholder in it is left for the caller to fill.
				get { return StringResource.GetString("MessageBoxText.AuthenticateNotAllow"); }
			}
			/// <summary>
			/// プリント＋印刷出力は使用権がありません。ローカルプリント以外への印刷を動作しません。
			/// </summary>
			public static String AuthenticatePlusPrint
			{
				get { return StringResource.GetString("MessageBoxText.AuthenticatePlusPrint"); }
			}
			/// <summary>
			/// クラウドプリントは使用権がありません。クラウドプリントへの印刷を動作しません。
			/// </summary>
			public static String AuthenticateCloudPrintNotAllow
			{
				get { return StringResource.GetString("MessageBoxText.AuthenticateCloudPrintNotAllow"); }
			}
			/// <summary>
			/// ローカル出力は使用権がありません。ローカル出力を動作しません。
			/// </summary>
			public static String AuthenticateLocalPrintNotAllow
			{
				get { return StringResource.GetString("MessageBoxText.AuthenticateLocalPrintNotAllow"); }
			}
			/// <summary>
			/// クラウドプリンタのリスト取得に失敗しました。
			/// </summary>
			public static String GetCloudPrinterFailed
			{
				get { return StringResource.GetString("MessageBoxText.GetCloudPrinterFailed"); }
			}
			/// <summary>
			/// ブラウザに指定された要素がありません。印刷できません。
			/// </summary>
			public static String PrintTargetError
			{
				get { return StringResource.GetString("MessageBoxText.PrintTargetError"); }
			}
			/// <summary>
			/// ブラウザに要素がありません。印刷できません。
			/// </summary>
			public static String PrintTargetEmpty
			{
				get { return StringResource.GetString("MessageBoxText.PrintTargetEmpty"); }
			}
			/// <summary>
			/// ページ範囲が指定されているため印刷を処理できません。
			/// </summary>
			public static String PrintTargetPageRangeSelected
			{
				get { return StringResource.GetString("MessageBoxText.PrintTargetPageRangeSelected"); }
			}
			/// <summary>
			/// 行範囲が指定されているため印刷を処理できません。
			/// </summary>
			public static String PrintTargetRowRangeSelected
			{
				get { return StringResource.GetString("MessageBoxText.PrintTargetRowRangeSelected"); }
			}
			/// <summary>
			/// 印刷に失敗しました。
			/// </summary>
			public static String PrintError
			{
				get { return StringResource.GetString("MessageBoxText.PrintError"); }
			}
			/// <summary>
			/// 印刷送信を中止できません。
			/// </summary>
			public static String SendCancelFailed
			{
				get { return StringResource.GetString("MessageBoxText.SendCancelFailed"); }
			}
			/// <summary>
			/// 印刷ジョブを削除できません。
			/// </summary>
			public static String CancelJobFailed
			{
				get { return StringResource.GetString("MessageBoxText.CancelJobFailed"); }
			}
			/// <summary>
			/// 追加レイアウトの取得に失敗しました。
			/// </summary>
			public static String GetLayoutFailed
			{
				get { return StringResource.GetString("MessageBoxText.GetLayoutFailed"); }
			}
			/// <summary>
			/// 印刷エラーが発生しました。
			/// </summary>
			public static String PrintErrorWithCode
			{
				get { return StringResource.GetString("MessageBoxText.PrintErrorWithCode"); }
			}
			/// <summary>
			/// ビューアの開始時の通番設定と、レイアウトの通番設定が、
			/// 一致しないため印刷の設定ができません。ビューアを起動しなおしてください。
			/// </summary>
			public static String GlobalSequenceNotAllow
			{
				get { return StringResource.GetString("MessageBoxText.GlobalSequenceNotAllow"); }
			}
			/// <summary>
			/// 印刷部数よりソート部数が少ないためソートできません。
			/// </summary>
			public static String SortSequenceNotAllow
			{
				get { return StringResource.GetString("MessageBoxText.SortSequenceNotAllow"); }
			}
			/// <summary>
			/// ソート・カット機能を使用するには、
			/// プリンタをワークスペースに1台のみ配置してください。
			/// </summary>
			public static String SortSelectPrinterNotAllow
			{
				get { return StringResource.GetString("MessageBoxText.SortSelectPrinterNotAllow"); }
			}
			/// <summary>
			/// ソート・カット機能を使用するには、
			/// 印刷ページの selec-list 要素または numeric-list 要素が正しく印刷されるよう、
			/// プリンタドライバでプレビューを表示するように設定し、ドライバを動作させてください。
			/// </summary>
			public static String SortPrintDetailNotAllow
			{
				get { return StringResource.GetString("MessageBoxText.SortPrintDetailNotAllow"); }
			}
			/// <summary>
			/// インストール済プリンタが見つかりませんでした。処理を中断します。
			/// </summary>
			public static String InstalledPrintersNotFound
			{
				get { return StringResource.GetString("MessageBoxText.InstalledPrintersNotFound"); }
			}

			/// <summary>
			/// {0}
			/// </summary>
			/// <param name="ErrorMessage"></param>
			public static String GetSaveFailed(String ErrorMessage)
			{
				// This and the other Get methods below format their arguments into the text, so
				// they return null rather than throwing when the text is empty or the arguments do
				// not fit its placeholders.
				return StringResource.GetString("MessageBoxText.SaveFailed", ErrorMessage);
			}
			/// <summary>
			/// {0}の通番設定のみ一致しないため、
			/// 印刷の設定はできません。
			///「{0}」を選択して読込直してください。
			/// </summary>
			/// <param name="GlobalFilePath"></param>
			public static String GetGlobalMismatch(String GlobalFilePath)
			{
				return StringResource.GetString("MessageBoxText.GlobalMismatch", GlobalFilePath);
			}
			/// <summary>
			/// {0}
			/// </summary>
			/// <param name="ErrorMessage"></param>
			public static String GetPrintException(String ErrorMessage)
			{
				return StringResource.GetString("MessageBoxText.PrintException", ErrorMessage);
			}
			/// <summary>
			/// ({0})　送信を中止してよろしいですか？
			/// </summary>
			/// <param name="PrinterCaption"></param>
			public static String GetSendCancelPrompt(String PrinterCaption)
			{
				// String.Format ignores arguments beyond the placeholders in the text, while a
				// placeholder with no matching argument makes this return null.
				return StringResource.GetString("MessageBoxText.SendCancelPrompt", PrinterCaption);
			}
			/// <summary>
			/// ({0})　印刷ジョブを削除しますか？
			/// </summary>
			/// <param name="PrinterCaption"></param>
			public static String GetCancelJobPrompt(String PrinterCaption)
			{
				return StringResource.GetString("MessageBoxText.CancelJobPrompt", PrinterCaption);
			}
			/// <summary>
			/// 以下のファイルの開始に失敗しました。設定は変更されませんでした。\n{0}
			/// {1}
			/// </summary>
			/// <param name="FilePath"></param>
			/// <param name="ErrorMessage"></param>
			public static String GetOpenFileFailed(String FilePath, String ErrorMessage)
			{
				// FilePath and ErrorMessage fill {0} and {1} in that order.
				return StringResource.GetString("MessageBoxText.OpenFileFailed", FilePath, ErrorMessage);
			}
			/// <summary>
			/// 以下のファイルはドキュメントサイズが 1 ページ目と一致しないため
			/// 印刷の設定はできません。
			/// {0}
			/// </summary>
			/// <param name="FilePath"></param>
			public static String GetLayoutMismatch(String FilePath)
			{
				return StringResource.GetString("MessageBoxText.LayoutMismatch", FilePath);
			}
		}

		#endregion メッセージ
	}
}
