/*
 * Pairs a global table, together with the name of the global file it came from, with a local table
 * during import, and maps back from the global side. Lookups return the first match, or null when
 * none matches.
 */
using System.Collections.Generic;
using System.Linq;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.Table.Data;

namespace TELRIVIA.MLV5.MLDesign.Design
{
	public class ImportTableInfo
	{
		/// <summary>
		/// Every pair is built with all three values at once; the properties stay settable
		/// afterwards.
		/// </summary>
		public ImportTableInfo(Common.Table.Data.Table oLocal, Common.Table.Data.Table oGlobal, string sGlobalFileName)
		{
			Local = oLocal;
			Global = oGlobal;
			GlobalFileName = sGlobalFileName;
		}

		/// <summary>ローカル テーブル</summary>
		public Common.Table.Data.Table Local { get; set; }
		/// <summary>グローバル テーブル</summary>
		public Common.Table.Data.Table Global { get; set; }
		/// <summary>グローバルテーブル.DATファイルのファイル名</summary>
		public string GlobalFileName { get; set; }
	}

	public class ArrayOfImportTableInfo : List<ImportTableInfo>
	{
		/// <summary>指定グローバルが存在するかチェック</summary>
		public bool HasGlobal(Common.Table.Data.Table oGlobal)
		{
			return this
				.Where(oItem => oItem.Global.Equals(oGlobal))
				.Count() > 0;
		}

		/// <summary>指定グローバルからローカルを取得</summary>
		public Common.Table.Data.Table GetLocal(Common.Table.Data.Table oGlobal)
		{
			return this
				.Where(oItem => oItem.Global.Equals(oGlobal))
				.Select(oItem => oItem.Local)
				.FirstOrDefault();
		}

		/// <summary>指定グローバルからローカル テーブル名を取得</summary>
		public string GetLocalName(GlobalTableKey oKey)
		{
			// A pair matches only when both the table name and the file name equal the key's,
			// using case-sensitive comparison, so same-named tables from different global files
			// map to different local names.
			return this
				.Where(oItem => oItem.Global.Name.Equals(oKey.TableName) && oItem.GlobalFileName.Equals(oKey.FileName))
				.Select(oItem => oItem.Local.Name)
				.FirstOrDefault();
		}
	}
}
