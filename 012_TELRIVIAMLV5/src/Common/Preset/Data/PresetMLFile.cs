/*
 * Pairs a layout file path with an enabled flag and raises change notifications for both.
 * MLFileName is derived from the path and is not serialized. IsEqual delegates path comparison to
 * the shared file library.
 */
using System.Xml.Serialization;
using System.IO;

namespace TELRIVIA.MLV5.Common.Preset.Data
{
	/// <summary>
	/// プリセットで使用されているレイアウトファイルと並び替えファイルのパスを保存します。
	/// </summary>
	public class PresetMLFile : MLDataBase
	{
		#region フィールド
		private string m_sMLFilePath;
		private bool m_bIsEnabled;
		#endregion

		#region コンストラクタ

		/// <summary>
		/// このクラスのインスタンスを作成します。
		/// </summary>
		public PresetMLFile()
		{
			// Starts out with an empty path and disabled.
			Initialize(string.Empty, false);
		}
		/// <summary>
		/// このクラスのインスタンスを作成します。
		/// </summary>
		/// <param name="sMLFilePath">レイアウトファイルのパス</param>
		public PresetMLFile(string sMLFilePath)
		{
			// Sets only the path, so IsEnabled keeps its default of false.
			MLFilePath = sMLFilePath;
		}
		/// <summary>
		/// このクラスのインスタンスを作成します。
		/// </summary>
		/// <param name="FilePath">レイアウトファイルのパス</param>
		/// <param name="IsEnable">有効か</param>
		public PresetMLFile(string FilePath, bool IsEnable)
		{
			Initialize(FilePath, IsEnable);
		}

		#endregion

		#region プロパティ

		/// <summary>
		/// レイアウトファイルのパスを設定または取得します。
		/// </summary>
		public string MLFilePath
		{
			get
			{
				return m_sMLFilePath;
			}
			set
			{
				if (value != m_sMLFilePath)
				{
					m_sMLFilePath = value;

					NotifyPropertyChanged("MLFilePath");
					// MLFileName is computed from the path, so its notification is raised here as
					// well.
					NotifyPropertyChanged("MLFileName");
				}
			}
		}

		/// <summary>
		/// レイアウトファイルのファイル名を設定または取得します。
		/// </summary>
		[XmlIgnore]
		public string MLFileName
		{
			get
			{
				// A null or empty path gives an empty name, so the path call below is never made
				// with nothing to parse.
				if (string.IsNullOrEmpty(MLFilePath))
				{
					return string.Empty;
				}

				// For example, "C:\\work\\label.mlx" gives "label". Any exception from a malformed
				// path also yields an empty name.
				try
				{
					return Path.GetFileNameWithoutExtension(MLFilePath);
				}
				catch
				{
					return string.Empty;
				}
			}
		}

		/// <summary>
		/// 有効にするかを設定または取得します。
		///  True:有効にする、False:有効しない
		/// </summary>
		public bool IsEnabled
		{
			get
			{
				return m_bIsEnabled;
			}
			set
			{
				if (value != m_bIsEnabled)
				{
					m_bIsEnabled = value;
					NotifyPropertyChanged("IsEnabled");
				}
			}
		}
		#endregion

		#region パブリックメソッド
		/// <summary>
		/// 現在のデータのディープ・コピーを作成します。
		/// </summary>
		/// <returns>現在のデータのディープ・コピー</returns>
		public override object Clone()
		{
			// Strings are immutable, so copying the two properties is enough for an independent
			// copy.
			return new PresetMLFile()
			{
				MLFilePath = MLFilePath,
				IsEnabled = IsEnabled,
			};
		}

		/// <summary>
		/// 指定したfilepath がプロパティの情報と同一かであるかを判定します。
		/// </summary>
		/// <param name="sMLFilePath">比較するレイアウトファイルのファイル名</param>
		/// <returns>同じ場合 True、それ以外 false</returns>
		public bool IsEqual(string sMLFilePath)
		{
			return Common.File.Library.EqualsFilePath(m_sMLFilePath, sMLFilePath);
		}

		#endregion

		#region プライベートメソッド

		private void Initialize(string FilePath, bool IsEnable)
		{
			MLFilePath = FilePath;
			IsEnabled = IsEnable;
		}
		#endregion
	}

}
