using System.Collections.Generic;
using System.Linq;
using TELRIVIA.MLV5.Common.Variable.Data;

namespace TELRIVIA.MLV5.MLDesign.Design
{
	/// <summary>
	/// ArrayOfExportVariableInfo 
	/// </summary>
	public class ArrayOfExportVariableInfo : List<ExportVariableInfo>
	{
		/// <summary>
		/// ローカル情報を持つべきかどうか
		/// </summary>
		/// <param name="oLocal">ローカル情報</param>
		/// <returns>True: 保持</returns>
		public bool HasLocal(VariableItem oLocal)
		{
			// Uses the Equals of VariableItem; an entry with a null Local throws here.
			return this.Where(oItem => oItem.Local.Equals(oLocal)).Count() > 0;
		}

		/// <summary>
		/// グローバル情報を取得する
		/// </summary>
		/// <param name="oLocal">ローカル情報</param>
		/// <returns>グローバル情報</returns>
		public VariableItem GetGlobal(VariableItem oLocal)
		{
			// Returns null when no entry matches; with duplicates the first entry in list order
			// wins.
			return this.Where(oItem => oItem.Local.Equals(oLocal)).Select(oItem => oItem.Global).FirstOrDefault();
		}

		/// <summary>
		/// グローバルナンバーを取得する
		/// </summary>
		/// <param name="oLocalNumber">ローカルナンバー番号</param>
		/// <returns>グローバルナンバー番号</returns>
		public VariableNumber GetGlobalNumber(VariableNumber oLocalNumber)
		{
			// Matches by variable number only; returns null when no entry matches.
			return this.Where(oItem => oItem.Local.Number.Equals(oLocalNumber)).Select(oItem => oItem.Global.Number).FirstOrDefault();
		}

		/// <summary>
		/// グローバル変数名を取得する
		/// </summary>
		/// <param name="oLocalNumber">変数番号</param>
		/// <returns>変数名</returns>
		public string GetGlobalName(VariableNumber oLocalNumber)
		{
			return this.Where(oItem => oItem.Local.Number.Equals(oLocalNumber)).Select(oItem => oItem.Global.Name).FirstOrDefault();
		}

		/// <summary>
		/// Export変数のGlobal情報を返します
		/// </summary>
		/// <returns>Global情報一覧</returns>
		public List<VariableItem> GetExportVariables()
		{
			return this.Select(oItem => oItem.Global).ToList();
		}

		/// <summary>
		/// 親の変数が何件あるか
		/// </summary>
		public int GetParentVariableCount()
		{
			// Counts only entries whose shared variable is not a child.
			return this.Where(oItem => oItem.Global.IsChild == false).Select(oItem => oItem.Global).Count();
		}
	}
}
