/*
 * Pairs a global graphic with its local counterpart during import and looks pairs up by the global
 * side. Lookups compare with Equals and return the first match, or null (0 for numbers) when none
 * matches.
 */
using System.Collections.Generic;
using System.Linq;
using TELRIVIA.MLV5.Common.Graphic.Data;

namespace TELRIVIA.MLV5.MLDesign.Design
{
	public class ImportGraphicInfo
	{
		/// <summary>ローカル グラフィック</summary>
		public Common.Graphic.Data.Graphic Local { get; set; }
		/// <summary>グローバル グラフィック</summary>
		public Common.Graphic.Data.Graphic Global { get; set; }
	}

	public class ArrayOfImportGraphicInfo : List<ImportGraphicInfo>
	{
		/// <summary>指定グローバルが存在するかチェック</summary>
		public bool HasGlobal(Common.Graphic.Data.Graphic oGlobal)
		{
			return this
				.Where(oItem => oItem.Global.Equals(oGlobal))
				.Count() > 0;
		}

		/// <summary>指定グローバルからローカルを取得</summary>
		public Common.Graphic.Data.Graphic GetLocal(Common.Graphic.Data.Graphic oGlobal)
		{
			return this
				.Where(oItem => oItem.Global.Equals(oGlobal))
				.Select(oItem => oItem.Local)
				.FirstOrDefault();
		}

		/// <summary>指定グローバル番号からローカル番号を取得</summary>
		public int GetLocalNumber(int nGlobalNumber)
		{
			// Compares graphic numbers, so the first pair whose global graphic has that number
			// wins.
			return this
				.Where(oItem => oItem.Global.Number.Equals(nGlobalNumber))
				.Select(oItem => oItem.Local.Number)
				.FirstOrDefault();
		}
	}
}
