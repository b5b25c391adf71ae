/*
 * Describes the fields of a preset record as an ordered list and stores that list as an XML file
 * inside an unzipped folder. Create builds a new list from input items: a call-key entry first,
 * then one entry per input item, then a cut-quantity entry last, each FieldIndex being its
 * position at insertion. Load reads the list back with XmlSerializer, and Save stamps the current
 * application file version before writing through the shared file library. Update copies the
 * search-key, editable and visible flags from an older settings object onto matching entries, so a
 * list built from a new layout can keep the choices made on the old one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Xml.Serialization;

namespace TELRIVIA.MLV5.Common.Preset.Data
{
	/// <summary>
	/// 表示項目情報の集合を管理します。
	/// </summary>
	public class FieldSettings : MLDataBase
	{
		#region 定数補助クラス
		/// <summary>
		/// 定数補助クラスです。
		/// </summary>
		private static class Const
		{
			/// <summary>
			/// ファイル名を設定します。
			/// </summary>
			[XmlIgnore]
			public const string FileName = "FieldSettings.xml";

			/// <summary>
			/// アプリケーションファイルバージョンを設定します。
			/// </summary>
			[XmlIgnore]
			public const int ApplicationFileVersion = 2;
		}
		#endregion

		#region フィールド
		/// <summary>
		/// File version written to the XML. The constructor starts it at ApplicationFileVersion and
		/// Save resets it to that value, so a loaded file keeps its stored version only until it is
		/// saved.
		/// </summary>
		private int m_nFileVersion;
		private ArrayOfFieldInformation m_oFieldInformations;
		#endregion

		#region コンストラクタ
		/// <summary>
		/// このクラスのインスタンスを作成します。
		/// </summary>
		public FieldSettings()
		{
			m_nFileVersion = ApplicationFileVersion;
			// Assigned through the property so the list is never null after construction, since
			// Create calls Add on it without a check.
			FieldInformations = new ArrayOfFieldInformation();
		}
		#endregion

		#region プロパティ
		/// <summary>
		/// ファイル名を設定または取得します。
		/// </summary>
		[XmlIgnore]
		public static string FileName
		{
			get
			{
				return Const.FileName;
			}
		}

		/// <summary>
		/// ファイルバージョンを設定または取得します。
		/// </summary>
		public int FileVersion
		{
			get
			{
				return m_nFileVersion;
			}
			set
			{
				if (value != m_nFileVersion)
				{
					m_nFileVersion = value;
					NotifyPropertyChanged("FileVersion");
				}
			}
		}
		/// <summary>
		/// アプリケーションファイルバージョンを設定または取得します。
		/// </summary>
		[XmlIgnore]
		public static int ApplicationFileVersion
		{
			get
			{
				return Const.ApplicationFileVersion;
			}
		}

		/// <summary>
		/// 各項目情報を設定または取得します。
		/// </summary>
		public ArrayOfFieldInformation FieldInformations
		{
			get { return m_oFieldInformations; }
			set
			{
				// Reference comparison, so assigning the same list instance raises no change
				// notification.
				if (value != m_oFieldInformations)
				{
					m_oFieldInformations = value;
					NotifyPropertyChanged("FieldInformations");
				}
			}
		}
		#endregion

		#region メソッド
		/// <summary>
		/// 現在のデータのディープ・コピーを作成します。
		/// </summary>
		/// <returns>現在のデータのディープ・コピー</returns>
		public override object Clone()
		{
			// The list is copied through its own Clone, and a null list stays null in the copy.
			return new FieldSettings()
			{
				FileVersion = FileVersion,
				FieldInformations = (FieldInformations != null ? FieldInformations.Clone() as ArrayOfFieldInformation : null),
			};
		}
		/// <summary>
		/// 指定されたフォルダから項目情報設定ファイルの読込を行います。
		/// </summary>
		/// <param name="UnzipFolderPath">設定ファイルがある解凍したフォルダパス</param>
		/// <returns>読み込んだ項目情報設定クラス</returns>
		public static FieldSettings Load(string UnzipFolderPath)
		{
			// Opens the file read-only and lets other readers share it. A missing
			// FieldSettings.xml makes FileStream throw before any deserialization happens.
			using (Stream oFs = new FileStream(Path.Combine(UnzipFolderPath, Const.FileName), FileMode.Open, FileAccess.Read, FileShare.Read))
			{
				XmlSerializer xSr = new XmlSerializer(typeof(FieldSettings));
				return xSr.Deserialize(oFs) as FieldSettings;
			}
		}

		/// <summary>
		/// 項目情報設定クラスを生成します。
		/// </summary>
		/// <param name="InputItems">項目入力情報の集合</param>
		/// <returns>項目情報設定クラス</returns>
		public static FieldSettings Create(IEnumerable<Common.Input.Data.Input> InputItems)
		{
			FieldSettings Settings = new FieldSettings();

			// OrderBy is stable, so items with equal InputOrder keep their incoming order. ToArray
			// fixes the sorted sequence before the loop enumerates it.
			InputItems = InputItems.OrderBy(oItem => oItem.InputOrder).ToArray();

			// The call key is always at FieldIndex 0. It has no ObjectID and is limited to
			// CallKeyMaxBytes (999).
			FieldInformation CallKeyInfo = new FieldInformation()
			{
				ObjectID = string.Empty,
				Name = DisplayStringAttributePreset.GetEnumDisplayString(typeof(EnumFieldType), EnumFieldType.CallKey),
				FieldType = EnumFieldType.CallKey,
				IsSearchKey = false,
				IsVisible = true,
				IsEditable = true,
				FieldIndex = 0,
				MaxByte = PresetRecordBase.CallKeyMaxBytes,
			};
			Settings.FieldInformations.Add(CallKeyInfo);

			foreach (var Item in InputItems)
			{
				// FieldIndex is the current list count. With three input items they get 1, 2 and
				// 3. Print-number items are typed PrintQuantity instead of Input.
				FieldInformation InputInfo = new FieldInformation()
				{
					ObjectID = Item.ObjectID,
					Name = Item.Name,
					FieldType = (Item.IsPrintNumber ? EnumFieldType.PrintQuantity : EnumFieldType.Input),
					IsSearchKey = false,
					IsVisible = true,
					IsEditable = true,
					FieldIndex = Settings.FieldInformations.Count(),
					MaxByte = Item.InputLength,
				};
				Settings.FieldInformations.Add(InputInfo);
			}

			// Added last, so with three input items the cut quantity gets FieldIndex 4. Rows
			// written by PresetRecord.ToString follow this same column order.
			FieldInformation CutInfo = new FieldInformation()
			{
				ObjectID = string.Empty,
				Name = DisplayStringAttributePreset.GetEnumDisplayString(typeof(EnumFieldType), EnumFieldType.CutQuantity),
				FieldType = EnumFieldType.CutQuantity,
				IsSearchKey = false,
				IsVisible = true,
				IsEditable = true,
				FieldIndex = Settings.FieldInformations.Count(),
				MaxByte = PresetRecordBase.CutQuantityMaxBytes,
			};
			Settings.FieldInformations.Add(CutInfo);

			return Settings;
		}

		/// <summary>
		/// 項目情報設定クラスに保存を行います。
		/// </summary>
		/// <param name="UnzipFolderPath">設定ファイルを作る解答したフォルダパス</param>
		/// <exception cref="IOException">この例外がスローされた場合は、現在のインスタンスの保存は失敗しています。
		/// IOExceptionオブジェクトの文字列プロパティを参照して原因を取得してください。</exception>
		public void Save(string UnzipFolderPath)
		{
			string FilePath = Path.Combine(UnzipFolderPath, Const.FileName);

			// Marks the saved data with the version of the running application, whatever version
			// was loaded.
			FileVersion = ApplicationFileVersion;

			string Message;
			// Any result other than OK is turned into an IOException that carries the library's
			// message.
			if (Common.File.Library.SaveFile(FilePath, this, out Message, FileShare.Read) != Common.File.EnumSaveResult.OK)
			{
				throw new IOException(Message);
			}
		}


		/// <summary>
		/// 新規のレイアウトから自動生成した、移植前に存在していた項目の使用可・検索キー設定を行います。
		/// </summary>
		/// <param name="OldSettings">移植前の項目情報設定クラス</param>
		public void Update(FieldSettings OldSettings)
		{
			// An entry matches an old one of the same FieldType. Input and print-quantity entries
			// must also share the ObjectID. Call-key and cut-quantity entries match on type alone.
			// The first match wins, and entries with no match keep their current flags.
			foreach (FieldInformation Info in m_oFieldInformations)
			{
				IEnumerable<FieldInformation> Lists = OldSettings.FieldInformations.Where(oItem => oItem.FieldType == Info.FieldType &&
																	  ((oItem.IsInputOrPrintQuantityField && oItem.ObjectID == Info.ObjectID) ||
																		!oItem.IsInputOrPrintQuantityField));
				if ((Lists != null) && (Lists.Count() >= 1))
				{
					FieldInformation OldInfo = Lists.First();											// 先頭の要素の値を使用する
					Info.IsSearchKey = OldInfo.IsSearchKey;
					Info.IsEditable = OldInfo.IsEditable;
					Info.IsVisible = OldInfo.IsVisible;
				}
			}
		}
		#endregion
	}

}
