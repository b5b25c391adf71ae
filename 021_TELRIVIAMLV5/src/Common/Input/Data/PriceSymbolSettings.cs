/*
 * Holds the currency symbol printed before a price: whether it is enabled, its symbol type, the
 * symbol text itself, and a flag controlling empty output on zero. Const gathers the symbol
 * strings, together with a nested set of descriptions. The symbol text and the type are stored
 * separately. SetPriceSymbol is what brings the text in line with the type, and it does so only
 * for the single-byte and multi-byte types.
 */
using System;


namespace TELRIVIA.MLV5.Common.Input.Data
{
    /// <summary>
    /// 通貨記号の設定情報を格納するデータクラスです。
    /// </summary>
    [Serializable]
    public class PriceSymbolSettings : MLDataBase
    {
        /// <summary>
        /// Nested static class of fixed strings; the default symbol and SetPriceSymbol read from
        /// it.
        /// </summary>
        public static class Const
        {
            [NonSerialized]
            public const string YenSingleByteSymbol = @"\";

            [NonSerialized]
            public const string YenUnicodeSingleByteSymbol = @"¥";   // 半角¥(U+00A5)

            [NonSerialized]
            public const string YenMultiByteSymbol = @"￥";     // 全角￥(U+FFE5)

            [NonSerialized]
            public const string DollarSingleByteSymbol = @"$";

            public static class SymbolDescriptions
            {
                [NonSerialized]
                public const string YenSingleByteSymbol = @"\";

                [NonSerialized]
                public const string YenUnicodeSingleByteSymbol = @"￥(U+00A5)";
            }
        }

		public PriceSymbolSettings()
            : base()
        {
        }

        private Boolean m_bIsEnabled;

        /// <summary>
        /// 有効・無効の設定
        /// </summary>
	    public Boolean IsEnabled
        {
            get { return m_bIsEnabled; }
            set
            {
                if (value != m_bIsEnabled)
                {
                    m_bIsEnabled = value;
                    NotifyPropertyChanged("IsEnabled");
                }
            }
        }

        private EnumPriceSymbolType m_ePriceSymbolType;

        /// <summary>
        /// 接頭記号のタイプ情報
        /// </summary>
        public EnumPriceSymbolType PriceSymbolType
        {
            get { return m_ePriceSymbolType; }
            set
            {
                if (value != m_ePriceSymbolType)
                {
                    m_ePriceSymbolType = value;
                    NotifyPropertyChanged("PriceSymbolType");
                }
            }
        }

        /// <summary>
        /// A new instance starts with the same single-byte constant that SetPriceSymbol assigns for
        /// the SingleByte type.
        /// </summary>
        private string m_sPriceSymbol = Const.YenSingleByteSymbol;

        /// <summary>
        /// 接頭記号文字列
        /// </summary>
        public string PriceSymbol
        {
            get { return m_sPriceSymbol; }
            set
            {
                if (value != m_sPriceSymbol)
                {
                    m_sPriceSymbol = value;
                    NotifyPropertyChanged("PriceSymbol");
                }
            }
        }

        private Boolean m_bIsZeroToEmpty;

        /// <summary>
        /// [空白にする] に値が入っているときだけ"0"以外は印字しない
        /// </summary>
        public Boolean IsZeroToEmpty
        {
            get { return m_bIsZeroToEmpty; }
            set
            {
                if (value != m_bIsZeroToEmpty)
                {
                    m_bIsZeroToEmpty = value;
                    NotifyPropertyChanged("IsZeroToEmpty");
                }
            }
        }

        /// <summary>
        /// オブジェクトの複製を作成する
        /// </summary>
        /// <returns>複製されたオブジェクト</returns>
        public override Object Clone()
        {
            // All four members are values or strings, so this copy shares nothing that can be
            // changed in place.
            PriceSymbolSettings oClone = new PriceSymbolSettings()
            {
                IsEnabled = this.IsEnabled,
                PriceSymbolType = this.PriceSymbolType,
                PriceSymbol = this.PriceSymbol,
                IsZeroToEmpty = this.IsZeroToEmpty
            };

            return oClone;
        }

        /// <summary>
        /// 通貨記号のタイプに合った記号をセットする
        /// </summary>
        public void SetPriceSymbol()
        {
            // Only SingleByte and MultiByte change the symbol. For any other type PriceSymbol
            // keeps its current text, and the dollar and Unicode single-byte yen constants are
            // never chosen here. Because the assignment goes through the PriceSymbol setter, a
            // notification is raised only if the text actually changes.
            switch (this.PriceSymbolType)
            {
                case EnumPriceSymbolType.SingleByte:
                    this.PriceSymbol = Const.YenSingleByteSymbol;
                    break;

                case EnumPriceSymbolType.MultiByte:
                    this.PriceSymbol = Const.YenMultiByteSymbol;
                    break;
            }
        }
    }
}
