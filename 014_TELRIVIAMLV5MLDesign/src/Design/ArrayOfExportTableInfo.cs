using System.Collections.Generic;
using System.Linq;
using TELRIVIA.MLV5.Common.Table.Data;

namespace TELRIVIA.MLV5.MLDesign.Design
{
	/// <summary>
	/// ArrayOfExportTableInfo 
	/// </summary>
	public class ArrayOfExportTableInfo : List<ExportTableInfo>
	{
		/// <summary>
		/// ローカル情報を持つべきかどうか
		/// </summary>
		/// <param name="oLocal">ローカル情報</param>
		/// <returns>True: 保持</returns>
		public bool HasLocal(Common.Table.Data.Table oLocal)
		{
			return this.Where(oItem => oItem.Local.Equals(oLocal)).Count() > 0;
		}

		/// <summary>
		/// グローバル情報を取得する
		/// </summary>
		/// <param name="oLocal">ローカル情報</param>
		/// <returns>グローバル情報</returns>
		public Common.Table.Data.Table GetGlobal(Common.Table.Data.Table oLocal)
		{
			return this.Where(oItem => oItem.Local.Equals(oLocal)).Select(oItem => oItem.Global).FirstOrDefault();
		}

		/// <summary>
		/// グローバル名を取得する
		/// </summary>
		/// <param name="sLocalName">ローカル名</param>
		/// <returns>グローバル名</returns>
		public string GetGlobalName(string sLocalName)
		{
			// Name matching is ordinal and case-sensitive; returns null when no entry matches.
			return this.Where(oItem => oItem.Local.Name.Equals(sLocalName)).Select(oItem => oItem.Global.Name).FirstOrDefault();
		}
	}
}
