/*
 * Holds the settings for multiplying or dividing a price: field width, whether the exponent is
 * reversed, where the exponent sits, and how the result is rounded. Each setter stores a new value
 * and raises NotifyPropertyChanged only when it differs, and Clone copies all four values into a
 * new instance through those setters.
 */
using System;


namespace TELRIVIA.MLV5.Common.Input.Data
{
    /// <summary>
    /// 単価乗除算用の入力設定情報を格納するデータクラスです。
    /// </summary>
	[Serializable]
    public class PriceRoundSettings : MLDataBase
    {
		public PriceRoundSettings()
            : base()
        {
        }

		/// <summary>
		/// A new instance starts with a field width of 1 rather than 0. The setter accepts any int
		/// without a range check.
		/// </summary>
		int m_nLength = 1;

        /// <summary>
        /// フィールド幅
        /// </summary>
		public int Length
		{
			get { return m_nLength; }
			set
			{
                if (value != m_nLength)
                {
                    m_nLength = value;
                    NotifyPropertyChanged("Length");
                }
			}
		}

        private Boolean m_bIsReverse;

        /// <summary>
        /// 零算のみ指数を逆転する
        /// </summary>
        public Boolean IsReverse
        {
            get { return m_bIsReverse; }
            set
            {
                if (value != m_bIsReverse)
                {
                    m_bIsReverse = value;
                    NotifyPropertyChanged("IsReverse");
                }
            }
        }

		/// <summary>
		/// Starts at the enum's zero value, as does the rounding type below.
		/// </summary>
		private EnumInputExponentPos m_eInputExponentPos;

        /// <summary>
        /// 指数の位置
        /// </summary>
		public EnumInputExponentPos InputExponentPos
		{
			get { return m_eInputExponentPos; }
			set
			{
                if (value != m_eInputExponentPos)
                {
                    m_eInputExponentPos = value;
                    NotifyPropertyChanged("InputExponentPos");
                }
			}
		}

        private EnumInputRoundType m_eInputRoundType;

        /// <summary>
        /// 丸め 方式
        /// </summary>
		public EnumInputRoundType InputRoundType
		{
			get { return m_eInputRoundType; }
			set
			{
                if (value != m_eInputRoundType)
                {
                    m_eInputRoundType = value;
                    NotifyPropertyChanged("InputRoundType");
                }
			}
		}

        /// <summary>
        /// オブジェクトの複製を作成する
        /// </summary>
        /// <returns>複製されたオブジェクト</returns>
        public override Object Clone()
        {
            // Every member is a value type, so this copy shares no state with the original.
            PriceRoundSettings oClone = new PriceRoundSettings()
            {
                Length = this.Length,
                IsReverse = this.IsReverse,
                InputExponentPos = this.InputExponentPos,
                InputRoundType = this.InputRoundType
            };

            return oClone;
        }
    }
}
