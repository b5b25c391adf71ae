/*
 * Holds the online authentication state: a last authentication time and an edition type. Both are
 * nullable and start as null, and they raise change notifications only on real changes. A static
 * helper maps integer edition codes to the edition enum, and Clone copies both values.
 */
using System;
using TELRIVIA.MLV5.Common.File;

namespace TELRIVIA.MLV5.Common.App.Data {
	/// <summary>
	/// オンラインライセンス情報クラスの定義。
	/// </summary>
	public class OnlineAuthenticationInfo : MLDataBase {

		/// <summary>
		/// 最終認証日時
		/// </summary>
		private DateTime? dtLastAuthenticationTime;

		/// <summary>
		/// SATO認証Editionタイプ
		/// </summary>
		private EnumSASEditionType? eSASEditionType;

		#region === コンストラクタ ===

		/// <summary>
		/// デフォルトのコンストラクタです。
		/// </summary>
		public OnlineAuthenticationInfo() {
			dtLastAuthenticationTime = null;
			eSASEditionType = null;
		}
		#endregion


		#region === プロパティ ===


		/// <summary>
		/// オンライン認証最終認証日時を取得、設定します。
		/// </summary>
		public DateTime? LastAuthenticationTime {
			get {
				return dtLastAuthenticationTime;
			}
			set {
				// Comparison of nullable values treats null and any time as unequal, so assigning
				// null over a stored time notifies.
				if (dtLastAuthenticationTime != value) {
					dtLastAuthenticationTime = value;
					this.NotifyPropertyChanged("LastAuthenticationTime");
				}
			}
		}

		/// <summary>
		/// SATO認証Editionタイプを取得、設定します。
		/// </summary>
		public EnumSASEditionType? SASEditionType {
			get {
				return eSASEditionType;
			}
			set {
				if (eSASEditionType != value) {
					eSASEditionType = value;
					this.NotifyPropertyChanged("SASEditionType");
				}
			}
		}
		#endregion

		/// <summary>
		/// Edition取得
		/// </summary>
		public static EnumSASEditionType convertEdition(int Edition) {
			// Codes 1 to 5 map to Lite, Standard, Plus, Enterprise and Component. Any other code,
			// such as 0 or 6, falls through and returns Lite.
			EnumSASEditionType eRetVal = EnumSASEditionType.Lite;
			switch (Edition) {
				case 1:
					eRetVal = EnumSASEditionType.Lite;
					break;
				case 2:
					eRetVal = EnumSASEditionType.Standard;
					break;
				case 3:
					eRetVal = EnumSASEditionType.Plus;
					break;
				case 4:
					eRetVal = EnumSASEditionType.Enterprise;
					break;
				case 5:
					eRetVal = EnumSASEditionType.Component;
					break;
			}
			return eRetVal;
		}

		/// <summary>
		/// インスタンスのクローンを作成します。
		/// </summary>
		/// <returns>作成されたメンバの値のコピーを含む新しいインスタンス</returns>
		public override object Clone() {
			// Both fields are nullable value types, so the clone shares no object with the source.
			OnlineAuthenticationInfo clone = new OnlineAuthenticationInfo();
			clone.LastAuthenticationTime = this.dtLastAuthenticationTime;
			clone.SASEditionType = this.eSASEditionType;

			return clone;
		}
	}
}
