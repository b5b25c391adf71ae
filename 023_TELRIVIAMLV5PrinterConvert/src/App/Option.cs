/*
 * Defines the XML-serialized option model: OptionSettings carries a file version and a nested
 * conversion-settings object whose one value is the recapture method. Both classes derive from
 * MLDataBase and raise NotifyPropertyChanged only when a setter receives a different value. Both
 * override Clone so that the nested settings are copied rather than shared.
 */
using System;
using System.Xml.Serialization;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.Design;

namespace TELRIVIA.MLV5.PrinterConvert.App
{

	/// <summary>
	/// アプリケーション設定ファイル モ@ル
	/// </summary>
	[Serializable]
	public class OptionSettings : MLDataBase
	{
		#region フ@ールド

		int m_nFileVersion;

		// SATO帳票→カラー帳票変換設定
		TelriviaToColorConvertSettings m_oTelriviaToColorConvertSettings;
		#endregion

		#region コンスタラクタ

		/// <summary>
		/// コンスタラクタ
		/// </summary>
		public OptionSettings()
		{
			// The constructor stamps the current format version, 1. XmlSerializer calls this
			// constructor before reading, so a file without a FileVersion element keeps 1, while
			// one with the element overwrites it.
			FileVersion = PrivateConst.AppFileVersion;

			// Default nested settings are created so that a new instance, or one read from a file
			// lacking this element, has non-null nested settings.
			TelriviaToColorConvertSettings = new TelriviaToColorConvertSettings();
		}
		#endregion

		#region プロパティ

		/// <summary>
		/// アプリケーションファイルパージョン
		/// </summary>
		[XmlIgnore]
		public static int ApplicationFileVersion { get { return PrivateConst.AppFileVersion; } }
		/// <summary>ファイルパージョン</summary>
		[XmlElement(IsNullable = false)]
		public int FileVersion
		{
			get { return m_nFileVersion; }
			set
			{
				// An equal value returns early, so a no-op assignment raises no change
				// notification.
				if (value == m_nFileVersion)
				{
					return;
				}
				m_nFileVersion = value;
				NotifyPropertyChanged("FileVersion");
			}
		}

		/// <summary>
		/// SATO帳票→カラー帳票表変換設定
		/// </summary>
		[XmlElement(IsNullable = false)]
		public TelriviaToColorConvertSettings TelriviaToColorConvertSettings
		{
			get { return m_oTelriviaToColorConvertSettings; }
			set
			{
				// The comparison is by reference, so assigning a different object with the same
				// content still notifies.
				if (value == m_oTelriviaToColorConvertSettings)
				{
					return;
				}
				m_oTelriviaToColorConvertSettings = value;
				NotifyPropertyChanged("TelriviaToColorConvertSettings");
			}
		}
		#endregion

		#region パブリックメソッド

		/// <summary>
		/// オブジェクトのクローンを作成します。
		/// </summary>
		/// <returns>オブジェクトのクローン</returns>
		public override object Clone()
		{
			// The copy is built through the constructor, so its FileVersion is the current
			// AppFileVersion, not this instance's value.
			OptionSettings oClone = new OptionSettings();

			if (TelriviaToColorConvertSettings != null)
			{
				// The nested settings are cloned too, so edits made on the copy do not reach this
				// object.
				oClone.TelriviaToColorConvertSettings = TelriviaToColorConvertSettings.Clone() as TelriviaToColorConvertSettings;
			}
			else
			{
				oClone.TelriviaToColorConvertSettings = null;
			}

			return oClone;
		}
		#endregion

		#region プライベートクラス

		#region 定数

		/// <summary>
		/// 定数クラス
		/// </summary>
		private class PrivateConst
		{
			/// <summary>
			/// アプリケーションファイルバージョン
			/// </summary>
			public const int AppFileVersion = 1;

		}
		#endregion

		#endregion

	}

	/// <summary>
	/// SATO帳票→カラー帳票変換設定モ@ル
	/// </summary>
	[Serializable]
	public class TelriviaToColorConvertSettings : MLDataBase
	{
		#region フ@ールド

		// 非印字色ハイライト方法
		EnumRecaptureMethod m_eRecaptureMethod;
		#endregion

		#region コンスタラクタ

		/// <summary>
		/// コンスタラクタ
		/// </summary>
		public TelriviaToColorConvertSettings()
		{
			// New instances, and ones read from XML without this element, start with None.
			RecaptureMethod = EnumRecaptureMethod.None;
		}
		#endregion

		#region プロパティ

		/// <summary>
		/// 非印字色ハイライト
		/// </summary>
		[XmlElement(IsNullable = false)]
		public EnumRecaptureMethod RecaptureMethod
		{
			get { return m_eRecaptureMethod; }
			set
			{
				if (value == m_eRecaptureMethod)
				{
					return;
				}
				m_eRecaptureMethod = value;
				NotifyPropertyChanged("RecaptureMethod");
			}
		}
		#endregion

		#region パブリックメソッド

		/// <summary>
		/// オブジェクトのクローンを作成します。
		/// </summary>
		/// <returns>オブジェクトのクローン</returns>
		public override object Clone()
		{
			// The only state is one enum value, so the copy shares nothing with the source.
			return new TelriviaToColorConvertSettings()
			{
				RecaptureMethod = RecaptureMethod
			};
		}
		#endregion
	}

}
