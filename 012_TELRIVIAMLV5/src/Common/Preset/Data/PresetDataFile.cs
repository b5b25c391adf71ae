using System.IO;
namespace TELRIVIA.MLV5.Common.Preset.Data
{
	/// <summary>
	/// プリセットで使用するファイルの情報を設定します。
	/// </summary>
	public static class PresetDataFile
	{
		/// <summary>
		/// 定数補助クラスです。
		/// </summary>
		private static class Const
		{
			//	プリセットレイアウト関連が共通レイアウトシート（TELRIVIA.MLV5.Common.Preset.Data.CommonLayout.cs）を使用しないための拡張子
			/// <summary>
			/// プリセットレイアウト関連が共通レイアウトシートを利用しないための拡張子を取得します。
			/// </summary>
			public const string PresetLayoutFileExtention = ".mlpslx";
			//	プリセットレイアウト関連が共通並び替えシート（TELRIVIA.MLV5.Common.Preset.Data.CommonSort.cs）を使用しないための拡張子
			/// <summary>
			/// プリセットレイアウト関連が共通並び替えシートを利用しないための拡張子を取得します。
			/// </summary>
			public const string PresetSortFileExtention = ".mlpsfx";
		}

		/// <summary>
		/// プリセットに使用するレイアウトファイルを取得します。
		/// </summary>
		/// <param name="LayoutFilePath">レイアウトファイル</param>
		/// <returns>プリセットに使用するレイアウトファイル</returns>
		public static string GetPresetLayoutFilePath(string LayoutFilePath)
		{
			// ChangeExtension replaces only the extension. "a\\b.mlx" becomes "a\\b.mlpslx" in the
			// same folder.
			return Path.ChangeExtension(LayoutFilePath, Const.PresetLayoutFileExtention);
		}

		/// <summary>
		/// プリセットに使用する並び替えファイルを取得します。
		/// </summary>
		/// <param name="SortFilePath">並び替えファイル</param>
		/// <returns>プリセットに使用する並び替えファイル</returns>
		public static string GetPresetSortFilePath(string SortFilePath)
		{
			// Same rule as the layout path, but with the sort extension.
			return Path.ChangeExtension(SortFilePath, Const.PresetSortFileExtention);
		}
	}

}
