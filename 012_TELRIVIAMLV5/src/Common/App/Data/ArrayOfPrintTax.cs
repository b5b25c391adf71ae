using System;

namespace TELRIVIA.MLV5.Common.App.Data {
	/// <summary>
	/// 税率配列クラスの定義。
	/// </summary>
	public class ArrayOfPrintTax : MLDataCollectionBase<decimal> {
		/// <summary>
		/// データのクローンを作成します。
		/// </summary>
		/// <returns>通常のオブジェクト型にキャストしたデータクラスのクローン</returns>
		public override object Clone() {
			ArrayOfPrintTax clone = new ArrayOfPrintTax();
			foreach (decimal I in this) {
				// Decimals are values, so adding each one copies it.
				clone.Add(I);
			}
			return clone;
		}

		/// <summary>
		/// インスタンスを初期化します。
		/// </summary>
		public void Initialize() {
			// Replaces any existing rates with the two defaults, 8.0 at number 1 and 10.0 at
			// number 2.
			this.Clear();
			this.Add(PrivateConst.PrintTax.Default1);
			this.Add(PrivateConst.PrintTax.Default2);
		}

		/// <summary>
		/// 税率を参照します。
		/// </summary>
		/// <param name="Number">税率番号</param>
		/// <param name="TaxRate">税率</param>
		/// <returns>取得結果</returns>
		public bool GetTaxRate(Int32 Number, out decimal TaxRate) {
			// Numbers are 1-based. Number 1 reads index 0.
			Int32 nIndex = Number - 1;
			TaxRate = 0.0M;

			// An out-of-range number returns false with TaxRate set to 0.
			if (nIndex < 0 || this.Count - 1 < nIndex) {
				return false;
			}

			TaxRate = this[nIndex];
			if (TaxRate >= 0.0M) {
				// Truncates toward zero to one decimal place. For example, 8.75 becomes 8.7 and
				// -8.75 becomes -8.7.
				TaxRate = Math.Floor(TaxRate * 10.0M) / 10.0M;
			} else {
				TaxRate = Math.Ceiling(TaxRate * 10.0M) / 10.0M;
			}

			return true;
		}


		/// <summary>
		/// プライベート定数クラスのインスタンスです。
		/// </summary>
		static class PrivateConst {
			/// <summary>
			/// 税率の既定値です。
			/// </summary>
			public struct PrintTax {
				/// <summary>
				/// 税率１
				/// </summary>
				public static readonly decimal Default1 = 8.0M;

				/// <summary>
				/// 税率２
				/// </summary>
				public static readonly decimal Default2 = 10.0M;
			}
		}
	}
}
