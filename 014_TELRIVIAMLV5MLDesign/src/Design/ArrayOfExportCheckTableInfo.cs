using System.Collections.Generic;
using System.Linq;
using TELRIVIA.MLV5.Common.CheckTable.Data;

namespace TELRIVIA.MLV5.MLDesign.Design
{
	/// <summary>
	/// ArrayOfExportCheckTableInfo 
	/// </summary>
	public class ArrayOfExportCheckTableInfo : List<ExportCheckTableInfo>
	{
		/// <summary>
		/// ローカル情報を持つべきかどうか
		/// </summary>
		/// <param name="oLocal">ローカル情報</param>
		/// <returns>True: 保持</returns>
		public bool HasLocal(Common.CheckTable.Data.CheckTable oLocal)
		{
			// Uses the Equals of CheckTable; an entry with a null Local throws here.
			return this.Where(oItem => oItem.Local.Equals(oLocal)).Count() > 0;
		}

		/// <summary>
		/// グローバル情報を取得する
		/// </summary>
		/// <param name="oLocal">ローカル情報</param>
		/// <returns>グローバル情報</returns>
		public Common.CheckTable.Data.CheckTable GetGlobal(Common.CheckTable.Data.CheckTable oLocal)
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
			// Name matching is ordinal and case-sensitive; returns null when no entry matches, and
			// the first match wins on duplicates.
			return this.Where(oItem => oItem.Local.Name.Equals(sLocalName)).Select(oItem => oItem.Global.Name).FirstOrDefault();
		}
	}
}
