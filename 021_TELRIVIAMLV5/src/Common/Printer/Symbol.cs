/*
 * Describes one printable symbol: a SymbolBasic record plus three byte-range tables, each
 * serialized as repeated XML elements. The XmlIgnore flags for height, zoom, ratio and
 * variable-length support are derived from SymbolBasic's Group and Type, so SymbolBasic must be
 * set before any of them is read. InCharRange checks input bytes against one of the tables,
 * choosing the table by the Code128 subtype only when the symbol type is Code128. TitleText and
 * ParameterText build the header and data row that Symbols.CreateParamFile writes for each symbol.
 */
#region Using Directives
using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
#endregion // Using Directives

namespace TELRIVIA.MLV5.Common.Printer
{
    /// <summary>
    /// シンボル情報クラス
    /// </summary>
    [Serializable]
    [XmlType( Namespace = "http://www.printvendor.example/MLV5/SymbolListSchema" )]
    public class Symbol
    {
        #region Private Members
        /// <summary>
        /// Holds group, type, name and enable flag; the derived properties, ToString and the text
        /// rows dereference it without a null check.
        /// </summary>
        private SymbolBasic m_oSymbolBasic;
        /// <summary>
        /// Primary range table, used for non-Code128 symbols and for Code128 subtype A.
        /// </summary>
        private SymbolCode[] m_arraySymbolCode;
		/// <summary>
		/// Range table used for Code128 subtypes other than A and C.
		/// </summary>
		private SymbolCode2[] m_arraySymbolCode2;
		/// <summary>
		/// Range table used for Code128 subtype C.
		/// </summary>
		private SymbolCode3[] m_arraySymbolCode3;
        #endregion // Private Members

        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        public Symbol()
        {
            // All four references start null; the XML serializer fills only those whose elements
            // are present.
            this.Initialize();
        }

        /// <summary>
        /// デシリアライズ時に呼ばれる初期化メソッド
        /// </summary>
        /// <param name="context">Serialize context.</param>
        [OnDeserializing]
        protected void OnDeserializing(StreamingContext context)
        {
            // Resets to the same null defaults when a formatter rebuilds the object without
            // running the constructor.
            this.Initialize();
        }

        /// <summary>
        /// 初期化メソッド
        /// </summary>
        protected void Initialize()
        {
            this.m_oSymbolBasic = null;
            this.m_arraySymbolCode = null;
			this.m_arraySymbolCode2 = null;
			this.m_arraySymbolCode3 = null;
		}
        #endregion // Constructors

        #region Public Properties
        /// <summary>
        /// シンボル基本情報への参照／設定
        /// </summary>
        [XmlElement("SymbolBasic")]
        public SymbolBasic SymbolBasic
        {
            get
            {
                return this.m_oSymbolBasic;
            }
            set
            {
                this.m_oSymbolBasic = value;
            }
        }

        /// <summary>
        /// シンボルコード情報への参照／設定
        /// </summary>
        [XmlElement("SymbolCode")]
        public SymbolCode[] SymbolCode
        {
            get
            {
                return this.m_arraySymbolCode;
            }
            set
            {
                this.m_arraySymbolCode = value;
            }
        }

        /// <summary>
        /// シンボルコード情報2への参照／設定
        /// </summary>
        [XmlElement("SymbolCode2")]
        public SymbolCode2[] SymbolCode2
        {
            get
            {
                return this.m_arraySymbolCode2;
            }
            set
            {
                this.m_arraySymbolCode2 = value;
            }
        }

        /// <summary>
        /// シンボルコード情報3への参照／設定
        /// </summary>
        [XmlElement("SymbolCode3")]
        public SymbolCode3[] SymbolCode3
        {
            get
            {
                return this.m_arraySymbolCode3;
            }
            set
            {
                this.m_arraySymbolCode3 = value;
            }
        }

        /// <summary>
        /// 数字確認文字およびバーコードコメントのサポート情報。
        /// </summary>
        [XmlIgnore]
        public bool GuardbarAndDescriptionSupport
        {
            get
            {
                // True only for the four JAN/EAN and UPC-A types listed; any other type, including
                // Unknown, gives false.
                return 
                    this.SymbolBasic.Type == EnumSymbolTypes.JanEan13 ||
                    this.SymbolBasic.Type == EnumSymbolTypes.JanEan8  ||
                    this.SymbolBasic.Type == EnumSymbolTypes.UpcA     ||
                    this.SymbolBasic.Type == EnumSymbolTypes.UpcA_Printer;
            }
        }

        /// <summary>
        /// 太さの比率選択についてのサポート情報。
        /// </summary>
        [XmlIgnore]
        public bool RatioSupport
        {
            get
            {
                // Five types allow choosing the bar width ratio; VariableLength also treats all
                // five as variable length.
                return
                    this.SymbolBasic.Type == EnumSymbolTypes.Codabar ||
                    this.SymbolBasic.Type == EnumSymbolTypes.Code39 ||
                    this.SymbolBasic.Type == EnumSymbolTypes.Itf ||
                    this.SymbolBasic.Type == EnumSymbolTypes.Industrial2of5 ||
                    this.SymbolBasic.Type == EnumSymbolTypes.Matrix2of5;
            }
        }

        /// <summary>
        /// GS1 Databarについてのサポート情報。
        /// </summary>
        [XmlIgnore]
        public bool GS1DataBar
        {
            get
            {
                // True for any of the seven GS1 DataBar variants; HeightSupport and ZoomSupport
                // both negate this.
                return
                    this.SymbolBasic.Type == EnumSymbolTypes.Gs1DataBar_Omnidirectional ||
                    this.SymbolBasic.Type == EnumSymbolTypes.Gs1DataBar_Truncated ||
                    this.SymbolBasic.Type == EnumSymbolTypes.Gs1DataBar_Stacked ||
                    this.SymbolBasic.Type == EnumSymbolTypes.Gs1DataBar_StackedOmnidirectional ||
                    this.SymbolBasic.Type == EnumSymbolTypes.Gs1DataBar_Limited ||
                    this.SymbolBasic.Type == EnumSymbolTypes.Gs1DataBar_Expanded ||
                    this.SymbolBasic.Type == EnumSymbolTypes.Gs1DataBar_ExpandedStacked;
            }
        }

        /// <summary>
        /// 高さ情報についてのサポート情報。
        /// </summary>
        [XmlIgnore]
        public bool HeightSupport
        {
            get
            {
                // The group decides first: Barcode symbols support height unless they are GS1
                // DataBar, Composition symbols only when the type is Pdf417 or MicroPdf, and any
                // other group gets false.
                switch(this.SymbolBasic.Group)
                {
                    case EnumSymbolGroup.Barcode:
                        return !this.GS1DataBar;
                    case EnumSymbolGroup.Composition:
                        switch(this.SymbolBasic.Type)
                        {
                            case EnumSymbolTypes.Pdf417:
                            case EnumSymbolTypes.MicroPdf:
                                return true;
                            default:
                                return false;
                        }
                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// 拡大率情報についてのサポート情報。
        /// </summary>
        [XmlIgnore]
        public bool ZoomSupport
        {
            get
            {
                // Zoom is offered for every type except the seven GS1 DataBar ones, regardless of
                // group.
                return !this.GS1DataBar;
            }
        }

        /// <summary>
        /// 文字数可変に関するサポート情報
        /// </summary>
        [XmlIgnore]
        public bool VariableLength
        {
            get
            {
                // Checks run in order and the first match wins: any Dimension or Composition
                // symbol, then the five RatioSupport types, then four more named types; all
                // remaining types give false.
                if (this.SymbolBasic.Group == EnumSymbolGroup.Dimension)
                {   // 二次元シンボルの場合
                    return true;
                }
                if (this.SymbolBasic.Group == EnumSymbolGroup.Composition)
                {   // 複合シンボルの場合
                    return true;
                }
                if (RatioSupport)
                {   // 太さの比率選択について、対象シンボルの場合
                    return true;
                }
                // These four plus the five RatioSupport types make up the nine barcode types the
                // inline comment counts.
                if (this.SymbolBasic.Type == EnumSymbolTypes.ShortCodabar ||
                    this.SymbolBasic.Type == EnumSymbolTypes.SatocCodabar ||
                    this.SymbolBasic.Type == EnumSymbolTypes.Code93 ||
                    this.SymbolBasic.Type == EnumSymbolTypes.Code128)
                {   // 挿入文字対応通常バーコード９種対象の場合。
                    return true;
                }

                // 上記以外を戻す
                return false;
            }
        }

		#endregion // Public Properties

		/// <summary>
		/// Returns the symbol's name text; throws if SymbolBasic or its Name is null.
		/// </summary>
		public override string ToString()
		{
			return this.SymbolBasic.Name.ToString();
		}

		#region Internal Methods
		/// <summary>
		/// 指定された文字が文字種に含まれるか判定する実処理
		/// </summary>
		/// <param name="chars">比較対象の文字(左側から順に格納)</param>
		/// <returns></returns>
		private bool InCharRange(byte[] chars)
		{
			// An absent or empty table means no restriction, so any input, even an empty one, is
			// accepted.
			if (this.m_arraySymbolCode == null || 
				this.m_arraySymbolCode.Length == 0)
			{
				return true;
			}

			// Every byte must lie inside at least one entry's inclusive range, compared with only
			// the first byte of CodeMin and CodeMax: with ranges 48..57 and 65..90, input {50, 70}
			// passes and {50, 97} fails at 97. An empty chars array passes; a null one throws.
			foreach (byte c in chars)
			{
				// 特定の文字種に含まれているか確認
				var found = this.m_arraySymbolCode.Where(fc => fc.CodeMin[0] <= c && c <= fc.CodeMax[0]);
				// Returns at the first byte outside all ranges, without checking the rest.
				if (found == null || found.Count() == 0)
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// 指定された文字が文字種に含まれるか判定する(2次元特殊CODE128対応)
		/// </summary>
		/// <param name="chars">比較対象の文字(左側から順に格納)</param>
		/// <returns></returns>
		public bool InCharRange2(byte[] chars)
		{
			// Applies the same rule to the SymbolCode2 table; being public, it lets callers test
			// this table directly, bypassing the subtype dispatch.
			if (this.m_arraySymbolCode2 == null ||
				this.m_arraySymbolCode2.Length == 0)
			{
				return true;
			}

			foreach (byte c in chars)
			{
				// 特定の文字種に含まれているか確認
				var found = this.m_arraySymbolCode2.Where(fc => fc.CodeMin[0] <= c && c <= fc.CodeMax[0]);
				if (found == null || found.Count() == 0)
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// 指定された文字が文字種に含まれるか判定する(2次元特殊CODE128対応)
		/// </summary>
		/// <param name="chars">比較対象の文字(左側から順に格納)</param>
		/// <returns></returns>
		private bool InCharRange3(byte[] chars)
		{
			// Applies the same rule to the SymbolCode3 table, the one chosen for Code128 subtype
			// C.
			if (this.m_arraySymbolCode3 == null ||
				this.m_arraySymbolCode3.Length == 0)
			{
				return true;
			}

			foreach (byte c in chars)
			{
				// 特定の文字種に含まれているか確認
				var found = this.m_arraySymbolCode3.Where(fc => fc.CodeMin[0] <= c && c <= fc.CodeMax[0]);
				if (found == null || found.Count() == 0)
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Return is the following chars in table whether.
		/// </summary>
		/// <param name="chars"></param>
		/// <returns></returns>
		public bool InCharRange(byte[] chars, EnumCode128Types code128Type)
		{
			// For any non-Code128 symbol the subtype argument is ignored and the primary table
			// decides.
			if (this.m_oSymbolBasic.Type != EnumSymbolTypes.Code128)
			{
				// Not use code128Type
				return InCharRange(chars);
			}
			// CodeC selects table 3, CodeA the primary table, and every other subtype value falls
			// through to table 2.
			switch (code128Type)
			{
				case EnumCode128Types.CodeC:
					return InCharRange3(chars);

				case EnumCode128Types.CodeA:
					return InCharRange(chars);

				default:
					return InCharRange2(chars);
			}
		}

        #endregion // Internal Methods

        #region Filter Parameter Table Properties
        /// <summary>
        /// フィルタ設定テーブル作成用の指定機能列情報への参照
        /// </summary>
        [XmlIgnore]
        private string ParameterSymbolCodeText
        {
            get
            {
                // Empty when the table is absent; otherwise each entry's hex range text is joined
                // with commas, e.g. 30_39,41_5a. An empty entry text adds nothing, but after a
                // non-empty one it leaves a trailing comma.
                if (this.m_arraySymbolCode == null)
                {
                    return string.Empty;
                }
                string retstr = string.Empty;
                foreach (SymbolCode code in this.m_arraySymbolCode)
                {
                    if (retstr != string.Empty)
                    {
                        retstr += ",";
                    }
                    retstr += code.ParameterText;
                }
                return retstr;
            }
        }

        /// <summary>
        /// フィルタ設定テーブル作成用の指定機能列情報への参照
        /// </summary>
        [XmlIgnore]
        private string ParameterSymbolCode2Text
        {
            get
            {
                // Same comma-joined layout, built from the SymbolCode2 table.
                if (this.m_arraySymbolCode2 == null)
                {
                    return string.Empty;
                }
                string retstr = string.Empty;
                foreach (SymbolCode2 code in this.m_arraySymbolCode2)
                {
                    if (retstr != string.Empty)
                    {
                        retstr += ",";
                    }
                    retstr += code.ParameterText;
                }
                return retstr;
            }
        }

        /// <summary>
        /// フィルタ設定テーブル作成用の指定機能列情報への参照
        /// </summary>
        [XmlIgnore]
        private string ParameterSymbolCode3Text
        {
            get
            {
                // Same comma-joined layout, built from the SymbolCode3 table.
                if (this.m_arraySymbolCode3 == null)
                {
                    return string.Empty;
                }
                string retstr = string.Empty;
                foreach (SymbolCode3 code in this.m_arraySymbolCode3)
                {
                    if (retstr != string.Empty)
                    {
                        retstr += ",";
                    }
                    retstr += code.ParameterText;
                }
                return retstr;
            }
        }

		/// <summary>
		/// フィルタ設定テーブル作成用の指定機能列情報への参照
		/// </summary>
		[XmlIgnore]
		public string TitleText
        {
            get
            {
                // Header row with seven tab-separated columns: the four quoted columns from
                // SymbolBasic.TitleText followed by three unquoted labels for the range tables.
                return string.Format( "{0}\t{1}\t{2}\t{3}"
                    , this.m_oSymbolBasic.TitleText
                    ,"印字可能フォント"
                    ,"印字可能フォント2"
                    ,"印字可能フォント3");
            }
        }

        /// <summary>
        /// フィルタ設定テーブル作成用の選択機能情報への参照
        /// </summary>
        [XmlIgnore]
        public string ParameterText
        {
            get
            {
                // Data row matching TitleText column for column: SymbolBasic's four quoted values,
                // then the three comma-joined range lists, unquoted and empty for absent tables.
                return string.Format("{0}\t{1}\t{2}\t{3}"
                    , this.m_oSymbolBasic.ParameterText
                    , this.ParameterSymbolCodeText
                    , this.ParameterSymbolCode2Text
                    , this.ParameterSymbolCode3Text);
            }
        }
        #endregion // Filter Parameter Table Properties
    }
}
