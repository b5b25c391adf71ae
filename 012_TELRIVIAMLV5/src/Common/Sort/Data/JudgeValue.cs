/*
 * Holds one judge condition: a value, a second value used as the upper end for range types, and a
 * comparison operator. GetCompareValue produces the compared value and the two bounds in the form
 * the four Judge methods take as parameters. Those methods split into character and numeric
 * comparison, each for a single value or for a range, and all compare with the encoding of the
 * given MLEdit. In each of them Non passes everything, Equal runs the comparison and NotEqual
 * inverts it.
 */
namespace TELRIVIA.MLV5.Common.Sort.Data
{
	/// <summary>
	/// 判定値データ群。
	/// </summary>
	[System.Serializable()]
	public class JudgeValue : MLDataBase
	{
		/// <summary>
		/// 判定値
		/// EnumItemType.Numeric,EnumItemType.Character,EnumItemType.CharacterRange,EnumItemType.Blank時に保持する。
		/// </summary>
		private string m_sValue = "";

		/// <summary>
		/// 判定値２
		/// EnumItemType.NumericRange、EnumItemType.CharacterRange、EnumItemType.BlankRange時に使用する。
		/// </summary>
		private string m_sRange = "";

		/// <summary>
		/// 比較演算子
		/// </summary>
		private EnumCondition m_eCondition = EnumCondition.Equal;

		/// <summary>
		/// 判定値
		/// EnumItemType.Numeric,EnumItemType.Character,EnumItemType.CharacterRange,EnumItemType.Blank時に保持する。
		/// </summary>
		public string Value
		{
			get { return m_sValue; }
			set
			{
				if (value != m_sValue)
				{
					m_sValue = value; 
					this.NotifyPropertyChanged("Value");
				}
			}
		}

		/// <summary>
		/// 判定値２
		/// EnumItemType.NumericRange、EnumItemType.CharacterRange、EnumItemType.BlankRange時に使用する。
		/// </summary>
		public string Range
		{
			get { return m_sRange; }
			set
			{
				if (value != m_sRange)
				{
					m_sRange = value; 
					this.NotifyPropertyChanged("Range");
				}
			}
		}

		/// <summary>
		/// 比較演算子
		/// </summary>
		public EnumCondition Condition
		{
			get { return m_eCondition; }
            set
            {
                if (value != m_eCondition)
                {
                    m_eCondition = value;
                    this.NotifyPropertyChanged(nameof(Condition));
                }
            }
		}

        /// <summary>
        /// 複製を作成する。
        /// </summary>
        /// <returns>オブジェクトの複製。</returns>
        public override object Clone()
        {
            return new JudgeValue()
            {
                Condition = this.Condition,
                Range = this.Range,
                Value = this.Value
            };
        }
		
		/// <summary>
		/// 文字列の既定値。
		/// </summary>
		public class Const
		{
			/// <summary>
			/// 判定値
			/// </summary>
			public struct Value
			{
				internal const string Default = "";
			}

			/// <summary>
			/// 判定値
			/// </summary>
			public struct Range
			{
				internal const string Default = "";
			}

			/// <summary>
			/// 記号リスト
			/// </summary>
			public struct Condition
			{
				internal const EnumCondition Default = EnumCondition.Equal;
			}
		}

		/// <summary>
		/// 判定値リストをクリアする。
		/// </summary>
		public void Clear()
		{
			// The same defaults as Const: the Equal condition with both strings empty.
			this.Condition = EnumCondition.Equal;
			this.Range = "";
			this.Value = "";
		}

		/// <summary>
		/// 判定値と比較値を判定する。
		/// </summary>
		/// <param name="oMLEdit">MLEdit.</param>
		/// <param name="sCompareValue">比較値 </param>
		/// <param name="sMinValue">判定最小値（this.Valueのトリム無し分）</param>
		public bool JudgeChar( MLEdit oMLEdit, string sCompareValue, string sMinValue )
		{
			// A Condition other than Non, Equal or NotEqual leaves ret false, so such a value
			// fails the judge; the other three Judge methods behave the same way.
			var ret = false;

			// 判定条件を判定する。
			switch( this.Condition )
			{
			// Non means no condition: the value passes without any comparison, and oMLEdit is not
			// touched.
			case EnumCondition.Non:
				ret = true;
				break;

			case EnumCondition.Equal:
				// The edit's encoding is read here, so oMLEdit must not be null for Equal and
				// NotEqual.
				ret = LibString.CompareStringEqual(sCompareValue, sMinValue, true, oMLEdit.MLEncoding);
				break;

			case EnumCondition.NotEqual:
				ret = !LibString.CompareStringEqual(sCompareValue, sMinValue, true, oMLEdit.MLEncoding);
				break;
			}

			return ret;
		}

		/// <summary>
		/// 判定値と比較値を判定する。
		/// </summary>
		/// <param name="oMLEdit">MLEdit.</param>
		/// <param name="sCompareValue">比較値 </param>
		/// <param name="sMinValue">判定最小値（this.Valueのトリム無し分）</param>
		/// <param name="bIsCompatibleMLV4">ML4互換</param>
		public bool JudgeNumeric( MLEdit oMLEdit, string sCompareValue, string sMinValue, bool bIsCompatibleMLV4)
		{
			// The flag is the inverse of V4 compatibility and is passed for both flag parameters
			// of the numeric comparison; with V4 compatibility off, both are true.
			var bIgnoreZeroSupplement = !bIsCompatibleMLV4;
			var ret = false;

			// 判定条件を判定する。
			switch (this.Condition)
			{
			case EnumCondition.Non:
				ret = true;
				break;

			case EnumCondition.Equal:
				ret = LibString.CompareNumberEqual(sCompareValue, sMinValue, oMLEdit.MLEncoding, bIgnoreZeroSupplement, bIgnoreZeroSupplement);
				break;

			case EnumCondition.NotEqual:
				ret = !LibString.CompareNumberEqual(sCompareValue, sMinValue, oMLEdit.MLEncoding, bIgnoreZeroSupplement, bIgnoreZeroSupplement);
				break;
			}

			return ret;
		}

		/// <summary>
		/// 判定値と比較値を判定する。
		/// </summary>
		/// <param name="oMLEdit">MLEdit.</param>
		/// <param name="sCompareValue">比較値 </param>
		/// <param name="sMinValue">判定最小値（this.Valueのトリム無し分）</param>
		/// <param name="sMaxValue">判定最大値（this.Rangeのトリム無し分）</param>
		public bool JudgeCharRange( MLEdit oMLEdit, string sCompareValue, string sMinValue, string sMaxValue )
		{
			var ret = false;

			// 判定条件を判定する。
			switch (this.Condition)
			{
			case EnumCondition.Non:
				ret = true;
				break;

			case EnumCondition.Equal:
				// For ranges, Equal means the value lies within sMinValue to sMaxValue and
				// NotEqual means it lies outside.
				ret = LibString.CompareStringWithinRange(sCompareValue, sMinValue, sMaxValue, true, oMLEdit.MLEncoding);
				break;

			case EnumCondition.NotEqual:
				ret = !LibString.CompareStringWithinRange(sCompareValue, sMinValue, sMaxValue, true, oMLEdit.MLEncoding);
				break;
			}

			return ret;
		}
		
		/// <summary>
		/// 判定値と比較値を判定する。
		/// </summary>
		/// <param name="oMLEdit">MLEdit.</param>
		/// <param name="sCompareValue">比較値 </param>
		/// <param name="sMinValue">判定最小値（this.Valueのトリム無し分）</param>
		/// <param name="sMaxValue">判定最大値（this.Rangeのトリム無し分）</param>
		/// <param name="bIsCompatibleMLV4">ML4互換</param>
		public bool JudgeNumericRange(MLEdit oMLEdit, string sCompareValue, string sMinValue, string sMaxValue, bool bIsCompatibleMLV4 )
		{
			// Same inversion as in JudgeNumeric, applied to the range comparison.
			var bIgnoreZeroSupplement = !bIsCompatibleMLV4;
			var ret = false;

			// 判定条件を判定する。
			switch (this.Condition)
			{
			case EnumCondition.Non:
				ret = true;
				break;

			case EnumCondition.Equal:
				ret = LibString.CompareNumberWithinRange(sCompareValue, sMinValue, sMaxValue, oMLEdit.MLEncoding, bIgnoreZeroSupplement, bIgnoreZeroSupplement);
				break;

			case EnumCondition.NotEqual:
				ret = !LibString.CompareNumberWithinRange(sCompareValue, sMinValue, sMaxValue, oMLEdit.MLEncoding, bIgnoreZeroSupplement, bIgnoreZeroSupplement);
				break;
			}

			return ret;
		}
		
		/// <summary>
		/// トリムした、判定値・判定値２・比較値を得る。
		/// 文字数を指定した判定の場合は、長さ分のスペース+文字列。
		/// </summary>
		/// <param name="sValue">比較値 </param>
		/// <param name="oMLEdit">MLEdit.</param>
		/// <param name="nInputLength">判定に使う文字列の長さ</param>
		/// <param name="sCompareValue">比較値 </param>
		/// <param name="sMinValue">判定最小値（this.Valueのトリム無し分）</param>
		/// <param name="sMaxValue">判定最大値（this.Rangeのトリム無し分）</param>
		/// <param name="bIsCompatibleMLV4">ML4互換</param>
		public void GetCompareValue( string sValue, MLEdit oMLEdit, int nInputLength, bool bIsCompatibleMLV4, out string sCompareValue, out string sMinValue, out string sMaxValue )
		{
			// Without V4 compatibility the caller gets its value and the stored Value and Range
			// exactly as they are.
			sCompareValue = sValue;
			sMinValue = this.m_sValue;
			sMaxValue = this.m_sRange;

			// V4 互換オプションが有効でないならば、指定値判定値をトリムしません。
			if (!bIsCompatibleMLV4)
			{
				return;
			}

			// 判定値２が空で、ワイルドカードを含んだ文字列ならば、長さ補正しません。
			var bFlag = !string.IsNullOrEmpty(sMinValue) && (sMinValue.Contains("?") || sMinValue.Contains("*"));        // ワイルドカードを含む
			var bFlag2 = string.IsNullOrEmpty(sMaxValue);// 判定値２が空

			// 判定値２が空かつワイルドカードを含む場合以外
			if (!(bFlag && bFlag2))
			{
				// 比較値を、判定文字数に合わせた文字列に作り変える。
				sCompareValue = oMLEdit.GetLengthString(sCompareValue, nInputLength);
				// トリム前の判定値を、判定文字数に合わせた文字列に作り変える。
				sMinValue = oMLEdit.GetLengthString(sMinValue, nInputLength);
			}

			// 判定値２が指定されている
			if (!bFlag2)
			{
				// トリム前の判定値２を、判定文字数に合わせた文字列に作り変える。
				sMaxValue = oMLEdit.GetLengthString(sMaxValue, nInputLength);
			}
		}
	}
}
