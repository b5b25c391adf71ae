using System.Collections.Generic;
using System.Linq;
using TELRIVIA.MLV5.Common.Graphic.Data;

namespace TELRIVIA.MLV5.MLDesign.Design
{
	/// <summary>
	/// ArrayOfExportGraphicInfo
	/// </summary>
	public class ArrayOfExportGraphicInfo : List<ExportGraphicInfo>
	{
		/// <summary>
		/// ローカル情報を持つべきかどうか
		/// </summary>
		/// <param name="oLocal">ローカル情報</param>
		/// <returns>True: 保持</returns>
		public bool HasLocal(Common.Graphic.Data.Graphic oLocal)
		{
			// Uses the Equals of Graphic; an entry with a null Local throws here.
			return this.Where(oItem => oItem.Local.Equals(oLocal)).Count() > 0;
		}

		/// <summary>
		/// グローバル情報を取得する
		/// </summary>
		/// <param name="oLocal">ローカル情報</param>
		/// <returns>グローバル情報</returns>
		public Common.Graphic.Data.Graphic GetGlobal(Common.Graphic.Data.Graphic oLocal)
		{
			return this.Where(oItem => oItem.Local.Equals(oLocal)).Select(oItem => oItem.Global).FirstOrDefault();
		}

		/// <summary>
		/// グローバルナンバーを取得する
		/// </summary>
		/// <param name="nLocalNumber">ローカルナンバー番号</param>
		/// <returns>グローバルナンバー番号</returns>
		public int GetGlobalNumber(int nLocalNumber)
		{
			// Returns 0 when no entry matches, which cannot be told apart from a real number 0.
			return this.Where(oItem => oItem.Local.Number.Equals(nLocalNumber)).Select(oItem => oItem.Global.Number).FirstOrDefault();
		}
	}
}
