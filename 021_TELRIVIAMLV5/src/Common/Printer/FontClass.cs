/*
 * Describes one printer font entry in a font list that XmlSerializer reads and writes, and turns
 * it into tab-separated header and value rows. Font is the root object. It holds one FontBasic, an
 * Item that is either an OutlineFont or a PrinterFont, an Attribute, a FontCode range table, and
 * PrivateFont, LogFont, Multilingual and ScalableFont parts. Each class resets its fields in
 * Initialize, which runs from the constructor and again from OnDeserializing, because
 * formatter-based deserialization skips constructors. Font.TitleText and Font.ParameterText join
 * the matching TitleText and ParameterText of every part in the same order, so a header row and a
 * value row line up column for column. Font.InCharRange uses Attribute.MultiByte and the FontCode
 * table to decide whether a string can be printed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace TELRIVIA.MLV5.Common.Printer
{
	#region Font

	/// <summary>
	/// フォントのクラス
	/// </summary>
	[Serializable]
	[System.Xml.Serialization.XmlType(Namespace = "http://www.labelvendor.example/MLV5/FontListSchema")]
	public class Font
	{
		#region 付いてないメンバ

		/// <summary>
		/// All parts start null in Initialize. The type checks below read FontBasic, and the text
		/// properties read every part, so a caller must assign them before using those members.
		/// </summary>
		private FontBasic							m_oFontBasic;
		/// <summary>
		/// Holds an OutlineFont or a PrinterFont. The two XmlElement attributes on Item pick the
		/// XML element name from the runtime type.
		/// </summary>
		private Object								m_oItem;
		private Attribute							m_oAttribute;
		/// <summary>
		/// Table of allowed byte ranges. When it is null or empty, InCharRange accepts any text for
		/// a single-byte font.
		/// </summary>
		private FontCode[]					m_arrayFontCode;
		private PrivateFont				m_oPrivateFont;
		private LogFont							m_oLogFont;
		private Multilingual					m_oMultilingual;
		private ScalableFont					m_oScalableFont;

		#endregion

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public Font()
		{
			// Because every field starts null, a new Font has no parts until the caller or the XML
			// reader assigns them.
			Initialize();
		}

		/// <summary>
		/// デシリアライズするために必要なメソッド
		/// </summary>
		/// <param name="context"></param>
		[System.Runtime.Serialization.OnDeserializing]
		protected void OnDeserializing( System.Runtime.Serialization.StreamingContext context)
		{
			// Formatter-based deserialization does not run the constructor, so this resets the
			// fields before the stored values are written over them.
			Initialize();
		}

		/// <summary>
		/// クラスの値を初期化する
		/// </summary>
		protected void Initialize()
		{
			m_oFontBasic					= null;
			m_oItem								= null;
			m_oAttribute					= null;
			m_arrayFontCode				= null;
			m_oPrivateFont				= null;
			m_oLogFont						= null;
			m_oMultilingual				= null;
			m_oScalableFont				= null;
		}

		/// <summary>
		/// フォントの基本属性
		/// </summary>
		public FontBasic FontBasic
		{
			get{ return m_oFontBasic		; }
			set{ m_oFontBasic		= value	; }
		}

		/// <summary>
		/// アウトラインフォントの属性
		/// </summary>
		[System.Xml.Serialization.XmlElement( "OutlineFont", typeof( TELRIVIA.MLV5.Common.Printer.OutlineFont))]
		[System.Xml.Serialization.XmlElement( "PrinterFont", typeof( TELRIVIA.MLV5.Common.Printer.PrinterFont))]
		public Object Item
		{
			get{ return m_oItem; }
			set{ m_oItem = value; }
		}

		/// <summary>
		/// 文字属性
		/// </summary>
		public Attribute Attribute
		{
			get{ return m_oAttribute		; }
			set{ m_oAttribute	= value; }
		}

		/// <summary>
		/// 印字可能フォントテーブル
		/// </summary>
		[System.Xml.Serialization.XmlElement( "FontCode")]
		public FontCode[] FontCode
		{
			// XmlElement on an array, with no wrapper element, writes each range as a repeated
			// FontCode element directly under the font.
			get{ return m_arrayFontCode		; }
			set{ m_arrayFontCode = value	; }
		}

		/// <summary>
		/// プライベートフォント
		/// </summary><remarks>
		/// フルカスタマイズ上のプリンタフォント、もしくはアウトラインフォント
		/// </remarks>
		public PrivateFont PrivateFont
		{
			get{ return m_oPrivateFont; }
			set{ m_oPrivateFont = value; }
		}

		/// <summary>
		/// LOGFONT
		/// </summary><remarks>
		/// Windows標準のアウトラインフォント
		/// </remarks>
		public LogFont LogFont
		{
			get{ return m_oLogFont; }
			set{ m_oLogFont = value; }
		}

		/// <summary>
		/// 多国語（任意文字セット）
		/// </summary>
		public Multilingual Multilingual
		{
			get{ return m_oMultilingual; }
			set{ m_oMultilingual = value; }
		}

		/// <summary>
		/// 任意サイズフォント
		/// </summary>
		public ScalableFont ScalableFont
		{
			get{ return m_oScalableFont; }
			set{ m_oScalableFont = value; }
		}

		/// <summary>
		/// プリンタフォントか否か
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public bool IsPrinterFont { 
			get{
				// A font counts as a printer font only when it is none of the three other kinds.
				// Each check reads FontBasic.Type, so FontBasic must be set.
				if (IsOutlineFont) return false;
				if (IsMultilingualFont) return false;
				if (IsScalableFont) return false;
				return true;
			} 
		}
		
		/// <summary>
		/// アウトラインかどうか
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public bool IsOutlineFont { 
			get{
				// Both the plain outline type and the kanji outline type count as outline.
				var t=this.FontBasic.Type;
				return (t == EnumFontTypes.Outline || t == EnumFontTypes.OutlineKanji); 
			} 
		}

		/// <summary>
		/// 多国語かどうか
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public bool IsMultilingualFont { 
			// Decided by FontBasic.Type alone; whether a Multilingual part is present is not
			// consulted.
			get { return this.FontBasic.Type == EnumFontTypes.Multilingual; } 
		}

		/// <summary>
		/// 任意サイズかどうか
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public bool IsScalableFont { 
			// Decided by FontBasic.Type alone, not by whether a ScalableFont part is present.
			get { return this.FontBasic.Type == EnumFontTypes.Scalable; } 
		}

        /// <summary>
        /// 情報を文字列で取得する
        /// </summary>
        /// <returns>フォント名</returns>
        public override string ToString()
        {
            // Needs both FontBasic and its Name to be set. The result is whatever the name
            // object's ToString returns.
            return this.FontBasic.Name.ToString();
        }

		/// <summary>
		/// 印字可能フォントかどうか
		/// </summary>
		/// <param name="str">文字列</param>
		/// <param name="enc">文字列所属codepageを変換するエンコード</param>
		/// <returns>true:印字可能／false:印字不可</returns>
		public bool InCharRange( string str, System.Text.Encoding enc )
		{
			// Multi-byte fonts skip the FontCode table entirely, so the order of this check and
			// the table check below matters.
			if( this.Attribute.MultiByte )
			{
				// CR and LF are removed first, so line breaks never count against the byte test.
				str = str.Replace("\r","").Replace("\n","");
				// Passes only if every remaining character encodes to exactly two bytes. Three
				// characters that each take two bytes give 6 == 6 and pass; if one of them takes a
				// single byte, the count is 5 != 6 and the string fails. An empty string gives 0
				// == 0 and passes.
				return (enc.GetByteCount(str) == str.Length * 2);
			}

			// With no range table there is nothing to compare against, so single-byte text is
			// accepted as is.
			if( m_arrayFontCode == null || m_arrayFontCode.Length == 0 )
			{
				return true;
			}

			str = str.Replace("\r","").Replace("\n","");
			// Each byte of the encoded text is tested on its own, so a character that the encoding
			// turns into two bytes is checked as two separate codes.
			byte[] arraySource = enc.GetBytes(str);
			for( int i=0; i<arraySource.Length; i++ )
			{
				//1バイト文字の為、先頭1byteチェック
				byte Code = arraySource[i];
				// A byte matches a range when it lies between the first byte of CodeMin and the
				// first byte of CodeMax, both ends included. With one range 20 to 7e, byte 41
				// matches and byte 7f does not. Any later bytes of CodeMin and CodeMax are
				// ignored.
				IEnumerable<FontCode>  fcList = m_arrayFontCode.Where(fc => fc.CodeMin[0] <= Code && Code <= fc.CodeMax[0]);
				
				// The first byte with no matching range ends the scan with false. An empty string
				// never enters the loop and returns true.
				if( fcList == null || fcList.Count() == 0 )
				{
					//印字不可な文字あり
					return false;
				}
			}
			
			//全部印字可能だったらtrue
			return true;
		}
		
		/// <summary>
		/// ScalableFont表示用FontCodeリストを返却
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		private string ParameterFontCodeText
		{
			get{
				// Joins each range's ParameterText with commas; two ranges give, for example,
				// 20_7e,a1_df. A null or empty table gives an empty string.
				if( m_arrayFontCode == null )
				{
					return string.Empty;
				}

				string sParameterText = string.Empty;
				
				foreach( FontCode fc in m_arrayFontCode )
				{
					// The separator is added only once the text is non-empty, so a range whose
					// text is empty adds nothing and leaves no leading comma.
					if( sParameterText != string.Empty )
					{
						sParameterText += ",";
					}
					sParameterText+= fc.ParameterText;
				}
				return sParameterText;
			}
		}
		
		/// <summary>
		/// 出力用ヘッダ（タブ区切り）
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public string TitleText
		{
			get{
				// Any Item that is not an OutlineFont is cast to PrinterFont, so Item must be one
				// of those two types and must not be null.
				string sItem = m_oItem is OutlineFont ? (m_oItem as OutlineFont).TitleText : (m_oItem as PrinterFont).TitleText ;
				
				// The eight segments follow the same order as in ParameterText. Several segments
				// contain their own tabs, so the final row has more than eight columns, and any
				// change of order here needs the same change there. The font code header is a
				// fixed literal, while ParameterText fills that column from ParameterFontCodeText.
				return string.Format( 
					"{0}\t{1}\t{2}\t{3}\t{4}\t{5}\t{6}\t{7}", 
					m_oFontBasic.TitleText,						// Font Basic
					sItem,												// Font Type
					m_oAttribute.TitleText,						// Font Attribute
					"印字可能フォント",				// Font Code
					m_oPrivateFont.TitleText,			// Private Font
					m_oLogFont.TitleText,					// Logfont
					m_oMultilingual.TitleText,		// multilingual
					m_oScalableFont.TitleText );	// scalable
			}
		}
		
		/// <summary>
		/// 出力用値（タブ区切り）
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public string ParameterText
		{
			get{
				// Every part except the range table is dereferenced, so FontBasic, Item,
				// Attribute, PrivateFont, LogFont, Multilingual and ScalableFont must all be
				// assigned before this is read.
				string sItem = m_oItem is OutlineFont ? (m_oItem as OutlineFont).ParameterText : (m_oItem as PrinterFont).ParameterText ;
				
				return string.Format( 
					"{0}\t{1}\t{2}\t{3}\t{4}\t{5}\t{6}\t{7}", 
					m_oFontBasic.ParameterText,						// Font Basic
					sItem,																// Font Type
					m_oAttribute.ParameterText,								// Font Attribute
					ParameterFontCodeText,								// Font Code
					m_oPrivateFont.ParameterText,					// Private Font
					m_oLogFont.ParameterText,							// Logfont
					m_oMultilingual.ParameterText,				// multilingual
					m_oScalableFont.ParameterText );			// scalable
			}
		}
	}

	#endregion

	#region FontBasic

	/// <summary>
	/// フォントの基本属性
	/// </summary>
	[Serializable]
	[System.Xml.Serialization.XmlType(Namespace = "http://www.labelvendor.example/MLV5/FontListSchema")]
	public class FontBasic
	{
		#region 宣言部分

		/// <summary>
		/// フォントの品番（デフォルト値はnull）
		/// </summary>
		private string	m_sModel;
		
		/// <summary>
		/// フォントの印字解像度
		/// </summary>
		private int			m_nDpm;

		/// <summary>
		/// フォント名
		/// </summary>
		private LocalizeString m_lsName;

		/// <summary>
		/// フォントのテキストタイプ
		/// </summary>
		private EnumFontTypes	m_eType;
		
		/// <summary>
		/// フォントの有効／無効フラグ
		/// </summary>
		private bool m_bEnable;

		#endregion
		
		#region 標準的なメソッド

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public FontBasic()
		{
			Initialize();
		}

		/// <summary>
		/// デシリアライズするために必要なメソッド
		/// </summary>
		/// <param name="context"></param>
		[System.Runtime.Serialization.OnDeserializing]
		protected void OnDeserializing( System.Runtime.Serialization.StreamingContext context)
		{
			Initialize();
		}

		/// <summary>
		/// デシリアライズした後に呼ばれる
		/// </summary>
		/// <param name="context">
		/// </param>
		/// <exception cref="SerializationExceptionを発生させます。">
		/// ・読み込んだenum型が定義値外だった場合はSerializationExceptionを発生
		/// </exception>
		[System.Runtime.Serialization.OnDeserialized]
		protected void OnDeserialized( System.Runtime.Serialization.StreamingContext context)
		{
			// Runs after all fields are restored, so the check sees the type read from the stream
			// rather than the Ank default that OnDeserializing set.
			TELRIVIA.MLV5.Common.File.EnumValidation.DoValidateDefinedEnumValue(m_eType);
		}

		/// <summary>
		/// クラスの値を初期化する
		/// </summary>
		protected void Initialize()
		{
			// Defaults are an empty model, dot density 8, no name, type Ank and disabled.
			m_sModel						= string.Empty;
			m_nDpm							= 8;
			m_lsName						= null;
			m_eType							= EnumFontTypes.Ank;
			m_bEnable						= false;
		}
		#endregion

		#region プロパティ

		/// <summary>
		/// フォントの品番（デフォルト値はnull）
		/// </summary>
		public string Model
		{
			get{ return m_sModel; }
			set{ m_sModel = value; }
		}

		/// <summary>
		/// フォントの印字解像度
		/// </summary>
		public int Dpm
		{
			get{ return m_nDpm; }
			set{ m_nDpm = value; }
		}

		/// <summary>
		/// フォント名
		/// </summary>
		public LocalizeString Name
		{
			get{ return m_lsName; }
			set{ m_lsName = value; }
		}

		/// <summary>
		/// フォントのテキストタイプ
		/// </summary>
		public EnumFontTypes Type
		{
			get { return m_eType; }
			set { m_eType = value; }
		}

		/// <summary>
		/// フォントの有効／無効フラグ
		/// </summary>
		public bool Enable
		{
			get{ return m_bEnable; }
			set{ m_bEnable = value; }
		}

		/// <summary>
		/// カウンタが指定できるフォントかどうか
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public bool CanCounter
		{
			get{ 
				// OutlineKanji, which IsOutlineFont treats as outline, is not in this list, so
				// such fonts report false here.
				return(
					Type == EnumFontTypes.Ank 	||
					Type == EnumFontTypes.OcrA 	||
					Type == EnumFontTypes.OcrB ||
					Type == EnumFontTypes.Outline ||
					Type == EnumFontTypes.Multilingual ||
					Type == EnumFontTypes.Scalable
					);
			}
		}
		
		/// <summary>
		/// ヘッダ情報を文字列で取得する
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public string TitleText
		{
			get{
				// Five quoted, tab-separated headers in the same order as the values in
				// ParameterText.
				return string.Format( 
						"\"{0}\"\t\"{1}\"\t\"{2}\"\t\"{3}\"\t\"{4}\"" , 
							"フォントモデル",				// フォントモデル
							"ヘッド密度" ,							// 解像度
							"フォント名" ,				// フォント名
							"フォントタイプ" ,	// フォントタイプ
							"有効/無効" );			// フォント有効／無効
		    }
		}

		/// <summary>
		/// 値情報を文字列で取得する
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public string ParameterText
		{
			get{
			    // Values go through string.Format, so a null Name or Model prints as empty quotes,
			    // the flag prints as True or False, and the type prints as its enum member name.
			    return string.Format( 
						"\"{0}\"\t\"{1}\"\t\"{2}\"\t\"{3}\"\t\"{4}\"" , 
							m_sModel, 								// フォントモデル
							m_nDpm, 								// ドット密度
							m_lsName , 								// フォント名
							m_eType, 								// フォントタイプ
							m_bEnable);								// フォント有効／無効
		    }
		}
		#endregion
	}

	#endregion

	#region OutlineFont

	/// <summary>
	/// アウトラインフォントの属性クラス
	/// </summary>
	[Serializable]
	[System.Xml.Serialization.XmlType(Namespace = "http://www.labelvendor.example/MLV5/FontListSchema")]
	public class OutlineFont
	{
		#region 宣言部分

		#endregion
		
		#region 標準的なメソッド

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public OutlineFont()
		{
			Initialize();
		}

		/// <summary>
		/// デシリアライズするために必要なメソッド
		/// </summary>
		/// <param name="context"></param>
		[System.Runtime.Serialization.OnDeserializing]
		protected void OnDeserializing( System.Runtime.Serialization.StreamingContext context)
		{
			Initialize();
		}

		/// <summary>
		/// クラスの値を初期化する
		/// </summary>
		protected void Initialize()
		{
			// Both size limits default to 0, and nothing here checks that SizeMin is not above
			// SizeMax.
			m_nSizeMin = 0;
			m_nSizeMax = 0;
		}
		#endregion

		#region プロパティ

		/// <summary>
		/// フォントサイズ下限
		/// </summary>
		public int SizeMin
		{
			get{ return m_nSizeMin; }
			set{ m_nSizeMin = value; }
		}
	  private int m_nSizeMin;

		/// <summary>
		/// フォントサイズ上限
		/// </summary>
		public int SizeMax
		{
			get{ return m_nSizeMax; }
			set{ m_nSizeMax = value; }
		}
	  private int m_nSizeMax;

		/// <summary>
		/// ヘッダ情報を文字列で取得する
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public string TitleText
		{
			get{
				// Two quoted headers followed by three tabs, so this segment yields five
				// tab-separated fields with the last three empty. ParameterText uses the same
				// layout so values stay under their headers.
				return string.Format( 
						"\"{0}\"\t\"{1}\"\t\t\t" , 
							"フォントサイズ下限(dot)",		// フォントサイズ下限
							"フォントサイズ上限(dot)" );	// フォントサイズ上限
		    }
		}

		/// <summary>
		/// 値情報を文字列で取得する
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public string ParameterText
		{
			get{
			    return string.Format( 
						"\"{0}\"\t\"{1}\"\t\t\t" , 
							m_nSizeMin, 					// フォントサイズ下限
							m_nSizeMax );					// フォントサイズ上限
		    }
		}
		#endregion
	}

	#endregion

	#region Attribute

	/// <summary>
	/// 文字属性
	/// </summary>
	[Serializable]
	[System.Xml.Serialization.XmlType(Namespace = "http://www.labelvendor.example/MLV5/FontListSchema")]
	public class Attribute
	{
		#region 宣言部分

		private bool m_bVertical;
		private bool m_bProportional;
		/// <summary>
		/// Read by Font.InCharRange to choose the two-byte check instead of the FontCode table.
		/// </summary>
		private bool m_bMultiByte;
		private bool m_bBold;
		private bool m_bItalic;

		#endregion
		
		#region 標準的なメソッド

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public Attribute()
		{
			Initialize();
		}

		/// <summary>
		/// デシリアライズするために必要なメソッド
		/// </summary>
		/// <param name="context"></param>
		[System.Runtime.Serialization.OnDeserializing]
		protected void OnDeserializing( System.Runtime.Serialization.StreamingContext context)
		{
			Initialize();
		}

		/// <summary>
		/// クラスの値を初期化する
		/// </summary>
		protected void Initialize()
		{
			// All five flags default to false.
			m_bVertical	= false;
			m_bProportional	= false;
			m_bMultiByte	= false;
			m_bBold	= false;
			m_bItalic	= false;
		}
		#endregion

		#region プロパティ

		/// <summary>
		/// 縦書きサポート
		/// </summary>
		public bool Vertical
		{
			get{ return m_bVertical; }
			set{ m_bVertical = value; }
		}
		
		/// <summary>
		/// プロポーショナルサポート
		/// </summary>
		public bool Proportional
		{
			get{ return m_bProportional; }
			set{ m_bProportional = value; }
		}
		
		/// <summary>
		/// 全角文字フォント
		/// </summary>
		public bool MultiByte
		{
			get{ return m_bMultiByte; }
			set{ m_bMultiByte = value; }
		}
		
		/// <summary>
		/// 太字サポート
		/// </summary>
		public bool Bold	
		{
			get{ return m_bBold; }
			set{ m_bBold = value; }
		}
		
		/// <summary>
		/// 斜体サポート
		/// </summary>
		public bool Italic
		{
			get{ return m_bItalic; }
			set{ m_bItalic = value; }
		}

		/// <summary>
		/// ヘッダ情報を文字列で取得する
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public string TitleText
		{
			get{
				return string.Format( 
						"\"{0}\"\t\"{1}\"\t\"{2}\"\t\"{3}\"\t\"{4}\"" , 
							"縦書きサポート",			// 縦書きサポート
							"プロポーショナルサポート",	// プロポーショナルサポート
							"全角文字フォント",		// 全角文字フォント
							"太字サポート",					// 太字サポート
							"斜体サポート" );			// 斜体サポート
		    }
		}

		/// <summary>
		/// 値情報を文字列で取得する
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public string ParameterText
		{
			get{
			    // Each flag is written inside quotes as True or False, in the same order as the
			    // headers in TitleText.
			    return string.Format( 
						"\"{0}\"\t\"{1}\"\t\"{2}\"\t\"{3}\"\t\"{4}\"" , 
							m_bVertical, 				// 縦書きサポート
							m_bProportional, 		// プロポーショナルサポート
							m_bMultiByte, 			// 全角文字
							m_bBold , 					// 太字サポート
							m_bItalic );				// 斜体サポート
		    }
		}
		#endregion
	}
	#endregion

	#region FontCode

	/// <summary>
	/// 印字可能フォントテーブル
	/// </summary>
	[Serializable]
	[System.Xml.Serialization.XmlType(Namespace = "http://www.labelvendor.example/MLV5/FontListSchema")]
	public class FontCode
	{
		#region 宣言部分

		/// <summary>
		/// Only the first byte of each array is used, both by Font.InCharRange and by
		/// ParameterText.
		/// </summary>
		private byte[] m_arrayCodeMin;
		private byte[] m_arrayCodeMax;

		#endregion
		
		#region 標準的なメソッド

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public FontCode()
		{
			Initialize();
		}

		/// <summary>
		/// デシリアライズするために必要なメソッド
		/// </summary>
		/// <param name="context"></param>
		[System.Runtime.Serialization.OnDeserializing]
		protected void OnDeserializing( System.Runtime.Serialization.StreamingContext context)
		{
			Initialize();
		}

		/// <summary>
		/// クラスの値を初期化する
		/// </summary>
		protected void Initialize()
		{	
			m_arrayCodeMin = null;
			m_arrayCodeMax = null;
		}
		#endregion

		#region プロパティ

		/// <summary>
		/// 文字範囲の始まり
		/// </summary>
		[System.Xml.Serialization.XmlElement( DataType = "hexBinary")]
		public byte[] CodeMin
		{
			// The hexBinary data type makes the XML reader and writer store these bytes as
			// hexadecimal text.
			get{ return m_arrayCodeMin; }
			set{ m_arrayCodeMin = value; }
		}

		/// <summary>
		/// 文字範囲の終わり
		/// </summary>
		[System.Xml.Serialization.XmlElement( DataType = "hexBinary")]
		public byte[] CodeMax
		{
			get{ return m_arrayCodeMax; }
			set{ m_arrayCodeMax = value; }
		}
		
		/// <summary>
		/// 値情報を文字列で取得する
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public string ParameterText
		{
			get{

				// Both arrays must be set. If either is empty, the result is an empty string,
				// which ParameterFontCodeText then adds without a comma.
				if( m_arrayCodeMin.Length == 0 || m_arrayCodeMax.Length == 0 )
					return string.Empty;
					
                // A range of a single code prints that one code: min and max both 41 give 41.
                if( m_arrayCodeMin[0] == m_arrayCodeMax[0] )
				{
					return string.Format( "{0,0:x2}" , m_arrayCodeMin[0] );
                }
				else
				{
					// Otherwise both ends print as two lower-case hex digits joined by an
					// underscore: 20 and 7e give 20_7e.
					return string.Format( "{0,0:x2}_{1,0:x2}" , m_arrayCodeMin[0] , m_arrayCodeMax[0] );
                }

						
		    }
		}
		#endregion
	}

	#endregion
	
	#region PrivateFont

	/// <summary>
	/// プライベートフォント
	/// </summary><remarks>
	/// フルカスタマイズ上のプリンタフォント、もしくはアウトラインフォント
	/// </remarks>
	[Serializable]
	[System.Xml.Serialization.XmlType(Namespace = "http://www.labelvendor.example/MLV5/FontListSchema")]
	public class PrivateFont
	{
		#region 宣言部分

		/// <summary>
		/// Two file names, the second for proportional use as its header text says. Both default to
		/// empty.
		/// </summary>
		private string m_sFontFile;
		private string m_sFontFileProportional;

		#endregion
		
		#region 標準的なメソッド

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public PrivateFont()
		{
			Initialize();
		}

		/// <summary>
		/// デシリアライズするために必要なメソッド
		/// </summary>
		/// <param name="context"></param>
		[System.Runtime.Serialization.OnDeserializing]
		protected void OnDeserializing( System.Runtime.Serialization.StreamingContext context)
		{
			Initialize();
		}

		/// <summary>
		/// クラスの値を初期化する
		/// </summary>
		protected void Initialize()
		{
			m_sFontFile = string.Empty;
			m_sFontFileProportional = string.Empty;
		}
		#endregion

		#region プロパティ

		/// <summary>
		/// ファイル名
		/// </summary>
		public string FontFile
		{
			get{ return m_sFontFile; }
			set{ m_sFontFile = value; }
		}
		
		/// <summary>
		/// ファイル名
		/// </summary>
		public string FontFileProportional
		{
			get{ return m_sFontFileProportional; }
			set{ m_sFontFileProportional = value; }
		}

		/// <summary>
		/// ヘッダ情報を文字列で取得する
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public string TitleText
		{
			get{
				// Two quoted headers, in the same order as the two values in ParameterText.
				return string.Format( 
						"\"{0}\"\t\"{1}\"" , 
							"プライベートフォントファイル",				// プライベートフォントファイル
							"プライベートフォントファイル(プロポーショナル用)" );	// プライベートフォントファイル(プロポーショナル用)
		    }
		}

		/// <summary>
		/// 値情報を文字列で取得する
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public string ParameterText
		{
			get{
			    return string.Format( 
						"\"{0}\"\t\"{1}\"" , 
							m_sFontFile, 									// ファイル名
							m_sFontFileProportional );				// ファイル名
		    }
		}
		#endregion
	}
	#endregion

	#region Multilingual

	/// <summary>
	/// 多国語（任意文字セット）
	/// </summary>
	[Serializable]
	[System.Xml.Serialization.XmlType(Namespace = "http://www.labelvendor.example/MLV5/FontListSchema")]
	public class Multilingual
	{
		#region 宣言部分

		/// <summary>
		/// Character set name. It is empty by default and written as one quoted column.
		/// </summary>
		private string m_sCharset;

		#endregion
		
		#region 標準的なメソッド

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public Multilingual()
		{
			Initialize();
		}

		/// <summary>
		/// デシリアライズするために必要なメソッド
		/// </summary>
		/// <param name="context"></param>
		[System.Runtime.Serialization.OnDeserializing]
		protected void OnDeserializing( System.Runtime.Serialization.StreamingContext context)
		{
			Initialize();
		}

		/// <summary>
		/// クラスの値を初期化する
		/// </summary>
		protected void Initialize()
		{
			m_sCharset = string.Empty;
		}
		#endregion

		#region プロパティ

		/// <summary>
		/// 文字セット
		/// </summary>
		public string Charset
		{
			get{ return m_sCharset; }
			set{ m_sCharset = value; }
		}

		/// <summary>
		/// ヘッダ情報を文字列で取得する
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public string TitleText
		{
			get{
				return string.Format( 
						"\"{0}\"" , 
							"文字セット" );	// 文字セット
		    }
		}

		/// <summary>
		/// 値情報を文字列で取得する
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public string ParameterText
		{
			get{
			    return string.Format( 
						"\"{0}\"" , 
							m_sCharset );						// 文字セット
		    }
		}
		#endregion
	}
	#endregion

	#region ScalableFont

	/// <summary>
	/// 任意サイズフォント
	/// </summary>
	[Serializable]
	[System.Xml.Serialization.XmlType(Namespace = "http://www.labelvendor.example/MLV5/FontListSchema")]
	public class ScalableFont
	{
		#region 宣言部分

		/// <summary>
		/// Font file name. It is empty by default and written as one quoted column.
		/// </summary>
		private string m_sFontFileName;

		#endregion
		
		#region 標準的なメソッド

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public ScalableFont()
		{
			Initialize();
		}

		/// <summary>
		/// デシリアライズするために必要なメソッド
		/// </summary>
		/// <param name="context"></param>
		[System.Runtime.Serialization.OnDeserializing]
		protected void OnDeserializing( System.Runtime.Serialization.StreamingContext context)
		{
			Initialize();
		}

		/// <summary>
		/// クラスの値を初期化する
		/// </summary>
		protected void Initialize()
		{
			m_sFontFileName = string.Empty;
		}
		#endregion

		#region プロパティ

		/// <summary>
		/// フォントファイル名
		/// </summary>
		public string FontFileName
		{
			get{ return m_sFontFileName; }
			set{ m_sFontFileName = value; }
		}

		/// <summary>
		/// ヘッダ情報を文字列で取得する
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public string TitleText
		{
			get{
				return string.Format( 
						"\"{0}\"" , 
							"フォントファイル名" );				// フォントファイル名
		    }
		}

		/// <summary>
		/// 値情報を文字列で取得する
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public string ParameterText
		{
			get{
			    // A null name set by a caller prints as empty quotes, because string.Format treats
			    // null as an empty string.
			    return string.Format( 
						"\"{0}\"" , 
							m_sFontFileName );				// ファイル名
		    }
		}
		#endregion
	}
	#endregion
}
