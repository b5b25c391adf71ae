/*
 * Holds the layout entries of the sort settings, deep-copies them, and finds the entry whose
 * layout file matches a given print-result file.
 */
using TELRIVIA.MLV5.Common.File;

namespace TELRIVIA.MLV5.Common.Sort.Data
{
	/// <summary>
	/// レイアウトに対する割当情報のリスト
	/// </summary>
	[System.Serializable()]
	public class ArrayOfLayoutInfo : MLDataCollectionBase<LayoutInfo>
	{
		/// <summary>
		/// 複製を作成する。
		/// </summary>
		/// <returns>オブジェクトの複製。</returns>
		public override object Clone()
		{
			var oArray = new ArrayOfLayoutInfo();
			foreach (var oLayoutInfo in this)
			{
				oArray.Add(oLayoutInfo.Clone() as LayoutInfo);
			}

			return oArray;
		}

		/// <summary>
		/// 指定した印刷結果ファイルのレイアウトオブジェクトを取得する。
		/// </summary>
		/// <param name="sBaseFilePath">相対指定のベースパス。</param>
		/// <param name="sLayoutFilePath">指定した印刷結果ファイル。</param>
		public LayoutInfo GetLayoutInfo(string sBaseFilePath, string sLayoutFilePath)
		{
			var sPath2 = sLayoutFilePath;
			// Both the query and each stored name are made absolute against the same base path
			// before comparing, so a relative stored name and a rooted query to the same file
			// under that base still match.
			if (!System.IO.Path.IsPathRooted(sPath2))
			{
				sPath2 = LibString.GetRootedPathFromBasePath(sBaseFilePath, sPath2);
			}

			foreach (var oLayoutInfo in this)
			{
				var sPath1 = oLayoutInfo.FileName;
				if (!System.IO.Path.IsPathRooted(sPath1))
				{
					sPath1 = LibString.GetRootedPathFromBasePath(sBaseFilePath, sPath1);
				}

				if (Library.EqualsFilePath(sPath2, sPath1))
				{
					return oLayoutInfo;
				}
			}

			// No entry matched, which is also the result for an empty list.
			return null;
		}
	}
}
