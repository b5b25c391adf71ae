/*
 * Pairs each global variable with its local counterpart during import and answers lookups by
 * global item or global number. Each lookup returns the first match, or the type's default when
 * none exists.
 */
using System.Collections.Generic;
using System.Linq;
using TELRIVIA.MLV5.Common.Variable.Data;

namespace TELRIVIA.MLV5.MLDesign.Design
{
	public class ImportVariableInfo
	{
		/// <summary>ローカル変数</summary>
		public VariableItem Local { get; set; }
		/// <summary>グローバル変数</summary>
		public VariableItem Global { get; set; }
	}

	public class ArrayOfImportVariableInfo : List<ImportVariableInfo>
	{
		/// <summary>指定グローバルが存在するかチェック</summary>
		public bool HasGlobal(VariableItem oGlobal)
		{
			return this
				.Where(oItem => oItem.Global.Equals(oGlobal))
				.Count() > 0;
		}

		/// <summary>指定グローバルからローカルを取得</summary>
		public VariableItem GetLocal(VariableItem oGlobal)
		{
			return this
				.Where(oItem => oItem.Global.Equals(oGlobal))
				.Select(oItem => oItem.Local)
				.FirstOrDefault();
		}

		/// <summary>指定グローバル変数番号からローカル変数番号を取得</summary>
		public VariableNumber GetLocalNumber(VariableNumber oGlobalNumber)
		{
			// Matching uses VariableNumber's Equals, so whether parent and child parts both count
			// depends on how that type defines equality.
			return this
				.Where(oItem => oItem.Global.Number.Equals(oGlobalNumber))
				.Select(oItem => oItem.Local.Number)
				.FirstOrDefault();
		}

		/// <summary>指定グローバル変数番号からローカル変数名を取得</summary>
		public string GetLocalName(VariableNumber oGlobalNumber)
		{
			return this
				.Where(oItem => oItem.Global.Number.Equals(oGlobalNumber))
				.Select(oItem => oItem.Local.Name)
				.FirstOrDefault();
		}

		/// <summary>インポート変数リストを取得</summary>
		public List<VariableItem> GetImportVariables()
		{
			// Returns a new list of the local variables in pair order.
			return this
				.Select(oItem => oItem.Local)
				.ToList();
		}

		/// <summary>親変数の数を取得</summary>
		public int GetParentVariableCount()
		{
			// Counts pairs whose local variable is not a child; child variables are left out of
			// the count.
			return this
				.Where(oItem => !oItem.Local.IsChild)
				.Select(oItem => oItem.Local)
				.Count();
		}
	}
}
