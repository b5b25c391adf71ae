/*
 * Loads a XAML resource dictionary of UI strings into a hidden FrameworkElement and exposes each
 * string as a static property that looks up a fixed key. Load must succeed before any property is
 * read, because every getter goes through GetString, which calls FindResource on the stored
 * element. Each looked-up value passes through LibString.ConvertEscapeSequence. The overload with
 * arguments fills placeholders with string.Format and returns null when the template is empty or
 * formatting fails. The nested Status class groups labels for device status, pause status, printer
 * status, numbered error texts, job status and job filters.
 */
using System;
using System.Windows;

namespace TELRIVIA.MLV5.Common.CloudPrinter
{
	/// <summary>
	/// 文字列リソースの管理
	/// </summary>
	public class StringResource
	{
		/// <summary>
		/// Private nested constant holder, so the resource path is visible only inside this class.
		/// </summary>
		private class Const
		{
			internal class ItemsSource
			{
				/// <summary>
				/// Pack URI of StringResource.xaml inside the MLCommon assembly; it is read when
				/// the dictionary's Source is set in Load.
				/// </summary>
				internal const string Path = "pack://application:,,,/MLCommon;component/Common/CloudPrinter/StringResource.xaml";
			}
		}

		//===========================================================

		private static FrameworkElement m_oResource = null;

		//===========================================================

		/// <summary>
		/// 文字列リソースのロード
		/// </summary>
		public static void Load()
		{
			// Runs only while nothing is loaded, so repeated calls do nothing. After a failure the
			// field is reset to null, and the next call tries again.
			if (m_oResource == null)
			{
				// A FrameworkElement hosts the dictionary so that GetString can use its
				// FindResource lookup. In WPF, that lookup also falls back to application-level
				// resources when the key is not in this element's dictionary.
				m_oResource = new FrameworkElement();

				try
				{
					ResourceDictionary oDictionary = new ResourceDictionary();
					// Setting Source loads and parses the XAML immediately. A missing or invalid
					// file throws here, and the catch below handles it.
					oDictionary.Source = new Uri(Const.ItemsSource.Path);
					m_oResource.Resources = oDictionary;
				}
				catch
				{
					m_oResource = null;
				}
			}
		}

		/// <summary>
		/// 文字列の取得
		/// </summary>
		/// <param name="sKey">キー</param>
		/// <returns>Stringリソースの示す文字列を返す</returns>
		private static string GetString(string sKey)
		{
			// FindResource throws ResourceReferenceKeyNotFoundException when no resource has the
			// key. A resource that is not a string becomes null through the as cast. Calling this
			// while m_oResource is null throws NullReferenceException, so Load must have succeeded
			// first.
			return LibString.ConvertEscapeSequence(m_oResource.FindResource(sKey) as string);

		}
		/// <summary>
		/// 文字列の取得
		/// </summary>
		/// <param name="oArgs">置換する変数</param>
		/// <param name="sKey">キー</param>
		/// <returns>Stringリソースの示す文字列を返す</returns>
		private static string GetString(string sKey, params Object[] oArgs)
		{
			// Looks up the template first; a null or empty template returns null without
			// formatting.
			string sString = GetString(sKey);

			if (string.IsNullOrEmpty(sString)) return null;

			try
			{
				// Placeholders such as {0} are filled from oArgs. For example, "Error: {0}" with
				// "E12" gives "Error: E12". A placeholder index beyond the supplied arguments
				// makes string.Format throw FormatException, which is caught so the method returns
				// null.
				return string.Format(sString, oArgs);
			}
			catch { }

			return null;
		}

		/// <summary>
		/// ステータスの文字列リソース
		/// </summary>
		public static class Status
		{
			/// <summary>
			/// 未接続
			/// </summary>
			public static string Unconnected
			{
				// Every property reads its key again on each access. Nothing is cached beyond the
				// dictionary loaded by Load, so a missing key fails on each read.
				get { return GetString("Status.Unconnected"); }
			}

			/// <summary>
			/// 接続中
			/// </summary>
			public static string Connecting
			{
				get { return GetString("Status.Connecting"); }
			}

			/// <summary>
			/// 停止中
			/// </summary>
			public static string Pause
			{
				get { return GetString("Status.Pause"); }
			}
			/// <summary>
			/// 動作中
			/// </summary>
			public static string Online
			{
				get { return GetString("Status.Online"); }
			}

			/// <summary>
			/// 印刷を実行中
			/// </summary>
			public static string Printing
			{
				get { return GetString("Status.Printing"); }
			}
			/// <summary>
			/// オフライン
			/// </summary>
			public static string Offline
			{
				get { return GetString("Status.Offline"); }
			}
			/// <summary>
			/// 不明
			/// </summary>
			public static string Unknown
			{
				// Status.Unknown is a separate key from JobStatus.Unknown below, so the two can
				// hold different text.
				get { return GetString("Status.Unknown"); }
			}

			/// <summary>
			/// 情報取得中
            /// </summary>
            public static string GettingInformation
            {
				get { return GetString("Status.GettingInformation"); }
            }

			/// <summary>
			/// 印刷請求におけるキャンセル
			/// </summary>
			public static string PauseStatusCancel
			{
				// These two read keys under the PauseStatus prefix rather than Status, although
				// they sit in this class.
				get { return GetString("PauseStatus.Cancel"); }
			}

			/// <summary>
			/// 印刷請求におけるポーズ
			/// </summary>
			public static string PauseStatusPause
			{
				get { return GetString("PauseStatus.Pause"); }
			}

			/// <summary>
			/// プリンターステータス オフライン
			/// </summary>
			public static string PrinterStatusOffline
			{
				// The PrinterStatus keys are separate from Status.Offline and Status.Online above,
				// so the two pairs can hold different text.
				get { return GetString("PrinterStatus.Offline"); }
			}

			/// <summary>
			/// プリンターステータス オンライン
			/// </summary>
			public static string PrinterStatusOnline
			{
				get { return GetString("PrinterStatus.Online"); }
			}


			#region "エラーコードを文字列で返す"

			/// <summary>
			/// エラーコードから文字列を返す
			/// </summary>
			/// <param name="sErrorInfo"></param>
			/// <returns></returns>
			public static string Error(string sErrorInfo)
			{
				// Fills the Status.Error template with sErrorInfo as argument {0}. Returns null if
				// the template is empty or formatting fails.
				return GetString("Status.Error", sErrorInfo);
			}

			/// <summary>
			/// Error00 through Error81 each read the key ErrorNN.Text, whose two-digit number
			/// matches the property name, making 82 properties. A new code needs both a property
			/// here and a matching key in the XAML dictionary.
			/// </summary>
			public static string Error00
			{
				get { return GetString("Error00.Text"); }
			}
			public static string Error01
			{
				get { return GetString("Error01.Text"); }
			}
			public static string Error02
			{
				get { return GetString("Error02.Text"); }
			}
			public static string Error03
			{
				get { return GetString("Error03.Text"); }
			}
			public static string Error04
			{
				get { return GetString("Error04.Text"); }
			}
			public static string Error05
			{
				get { return GetString("Error05.Text"); }
			}
			public static string Error06
			{
				get { return GetString("Error06.Text"); }
			}
			public static string Error07
			{
				get { return GetString("Error07.Text"); }
			}
			public static string Error08
			{
				get { return GetString("Error08.Text"); }
			}
			public static string Error09
			{
				get { return GetString("Error09.Text"); }
			}
			public static string Error10
			{
				get { return GetString("Error10.Text"); }
			}
			public static string Error11
			{
				get { return GetString("Error11.Text"); }
			}
			public static string Error12
			{
				get { return GetString("Error12.Text"); }
			}
			public static string Error13
			{
				get { return GetString("Error13.Text"); }
			}
			public static string Error14
			{
				get { return GetString("Error14.Text"); }
			}
			public static string Error15
			{
				get { return GetString("Error15.Text"); }
			}
			public static string Error16
			{
				get { return GetString("Error16.Text"); }
			}
			public static string Error17
			{
				get { return GetString("Error17.Text"); }
			}
			public static string Error18
			{
				get { return GetString("Error18.Text"); }
			}
			public static string Error19
			{
				get { return GetString("Error19.Text"); }
			}
			public static string Error20
			{
				get { return GetString("Error20.Text"); }
			}
			public static string Error21
			{
				get { return GetString("Error21.Text"); }
			}
			public static string Error22
			{
				get { return GetString("Error22.Text"); }
			}
			public static string Error23
			{
				get { return GetString("Error23.Text"); }
			}
			public static string Error24
			{
				get { return GetString("Error24.Text"); }
			}
			public static string Error25
			{
				get { return GetString("Error25.Text"); }
			}
			public static string Error26
			{
				get { return GetString("Error26.Text"); }
			}
			public static string Error27
			{
				get { return GetString("Error27.Text"); }
			}
			public static string Error28
			{
				get { return GetString("Error28.Text"); }
			}
			public static string Error29
			{
				get { return GetString("Error29.Text"); }
			}
			public static string Error30
			{
				get { return GetString("Error30.Text"); }
			}

			public static string Error31
			{
				get { return GetString("Error31.Text"); }
			}

			public static string Error32
			{
				get { return GetString("Error32.Text"); }
			}

			public static string Error33
			{
				get { return GetString("Error33.Text"); }
			}

			public static string Error34
			{
				get { return GetString("Error34.Text"); }
			}

			public static string Error35
			{
				get { return GetString("Error35.Text"); }
			}

			public static string Error36
			{
				get { return GetString("Error36.Text"); }
			}

			public static string Error37
			{
				get { return GetString("Error37.Text"); }
			}

			public static string Error38
			{
				get { return GetString("Error38.Text"); }
			}

			public static string Error39
			{
				get { return GetString("Error39.Text"); }
			}

			public static string Error40
			{
				get { return GetString("Error40.Text"); }
			}

			public static string Error41
			{
				get { return GetString("Error41.Text"); }
			}

			public static string Error42
			{
				get { return GetString("Error42.Text"); }
			}

			public static string Error43
			{
				get { return GetString("Error43.Text"); }
			}

			public static string Error44
			{
				get { return GetString("Error44.Text"); }
			}

			public static string Error45
			{
				get { return GetString("Error45.Text"); }
			}

			public static string Error46
			{
				get { return GetString("Error46.Text"); }
			}

			public static string Error47
			{
				get { return GetString("Error47.Text"); }
			}

			public static string Error48
			{
				get { return GetString("Error48.Text"); }
			}

			public static string Error49
			{
				get { return GetString("Error49.Text"); }
			}

			public static string Error50
			{
				get { return GetString("Error50.Text"); }
			}

			public static string Error51
			{
				get { return GetString("Error51.Text"); }
			}

			public static string Error52
			{
				get { return GetString("Error52.Text"); }
			}

			public static string Error53
			{
				get { return GetString("Error53.Text"); }
			}

			public static string Error54
			{
				get { return GetString("Error54.Text"); }
			}

			public static string Error55
			{
				get { return GetString("Error55.Text"); }
			}

			public static string Error56
			{
				get { return GetString("Error56.Text"); }
			}

			public static string Error57
			{
				get { return GetString("Error57.Text"); }
			}

			public static string Error58
			{
				get { return GetString("Error58.Text"); }
			}

			public static string Error59
			{
				get { return GetString("Error59.Text"); }
			}

			public static string Error60
			{
				get { return GetString("Error60.Text"); }
			}

			public static string Error61
			{
				get { return GetString("Error61.Text"); }
			}

			public static string Error62
			{
				get { return GetString("Error62.Text"); }
			}

			public static string Error63
			{
				get { return GetString("Error63.Text"); }
			}

			public static string Error64
			{
				get { return GetString("Error64.Text"); }
			}

			public static string Error65
			{
				get { return GetString("Error65.Text"); }
			}

			public static string Error66
			{
				get { return GetString("Error66.Text"); }
			}

			public static string Error67
			{
				get { return GetString("Error67.Text"); }
			}

			public static string Error68
			{
				get { return GetString("Error68.Text"); }
			}

			public static string Error69
			{
				get { return GetString("Error69.Text"); }
			}

			public static string Error70
			{
				get { return GetString("Error70.Text"); }
			}

			public static string Error71
			{
				get { return GetString("Error71.Text"); }
			}

			public static string Error72
			{
				get { return GetString("Error72.Text"); }
			}

			public static string Error73
			{
				get { return GetString("Error73.Text"); }
			}

			public static string Error74
			{
				get { return GetString("Error74.Text"); }
			}

			public static string Error75
			{
				get { return GetString("Error75.Text"); }
			}

			public static string Error76
			{
				get { return GetString("Error76.Text"); }
			}

			public static string Error77
			{
				get { return GetString("Error77.Text"); }
			}

			public static string Error78
			{
				get { return GetString("Error78.Text"); }
			}

			public static string Error79
			{
				get { return GetString("Error79.Text"); }
			}

			public static string Error80
			{
				get { return GetString("Error80.Text"); }
			}

			public static string Error81
			{
				get { return GetString("Error81.Text"); }
			}
			#endregion


			/// <summary>
			/// ジョブステータス：待機
			/// </summary>
			public static string JobStatusWaiting
			{
				// The job status and filter labels follow the same one-key-per-property pattern,
				// using the JobStatus and GroupFilterItem prefixes.
				get { return GetString("JobStatus.Waiting"); }
			}

			/// <summary>
			/// ジョブステータス：印刷中
			/// </summary>
			public static string JobStatusPrinting
			{
				get { return GetString("JobStatus.Printing"); }
			}

			/// <summary>
			/// ジョブステータス：不明
			/// </summary>
			public static string JobStatusUnknown
			{
				get { return GetString("JobStatus.Unknown"); }
			}

			/// <summary>
			/// ジョブステータス：キャンセル中
			/// </summary>
			public static string JobStatusCanceling
			{
				get { return GetString("JobStatus.Canceling"); }
			}

			/// <summary>
			/// ジョブタブフィルター：すべて
			/// </summary>
			public static string GroupFilterItemAll
			{
				// Like the others, this returns null only if the key's value is empty or not a
				// string; a missing key throws instead.
				get { return GetString("GroupFilterItem.All"); }
			}

			/// <summary>
			/// ジョブタブフィルター：自分
			/// </summary>
			public static string GroupFilterItemOwn
			{
				get { return GetString("GroupFilterItem.Own"); }
			}
		}
	}
}
