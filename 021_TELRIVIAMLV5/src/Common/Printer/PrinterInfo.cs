/*
 * Holds one printer's capability description as an XML-serializable object graph. It covers the
 * device, printable area, sensor, templates, speed and depth tables, per-command capability
 * objects, supported font models and symbol types, and header and footer commands. Load and Save
 * pass the whole graph through StreamIO in a chosen file format, and Localize rewrites selected
 * display texts once. Fonts and Symbols join the shared catalogs in ManagerBase with this
 * printer's support lists and cache the results in non-serialized fields, which the capability
 * checks and ChangeFont then read. TitleText and ParameterText flatten the graph into two
 * tab-separated rows with matching column order.
 */
#pragma warning disable CS1591

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.File;

namespace TELRIVIA.MLV5.Common.Printer
{
	#region ◆プリンタ情報クラス

	/// <summary>
	/// プリンタ情報クラス
	/// </summary>
	[System.Serializable]
	[System.Xml.Serialization.XmlRootAttribute(Namespace="http://www.labelprinter.example/MLV5/PrinterInfoSchema", IsNullable=false)]
	public class PrinterInfo
	{
		/// <summary>
		/// Backing fields for the serialized properties. Array fields may hold null; the public
		/// array getters, except Historys, turn null into a fresh empty array.
		/// </summary>
		private History[] m_arrayHistory;
		private Device m_oDevice;
		private Area m_oArea;
		private Sensor m_oSensor;
		private Templates[] m_arrayTemplates;
		private Design m_oDesign;
		private Speeds[] m_arraySpeeds;
		private Depths[] m_arrayDepths;
		private DepthRanges[] m_arrayDepthRanges;
		private Print m_oPrint;
		private ObjectCommon m_oObjectCommon;
		private FontCommand m_oFontCommand;
		private SymbolCommand m_oSymbolCommand;
		private LineCommand m_oLineCommand;
		private ReverseCommand m_oReverseCommand;
		private GraphicCommand m_oGraphicCommand;
		private ArcCommand m_oArcCommand;
		private TriangleCommand m_oTriangleCommand;
		private RedAreaCommand m_oRedAreaCommand;
		private RfidCommand m_oRfidCommand;
		private SupportFonts[] m_arraySupportFonts;
		private SupportSymbols[] m_arraySupportSymbols;
		private BaseCommands m_oHeaderCommands;
		private BaseCommands m_oFooterCommands;
		private MLComponent m_oMLComponent;
		/// <summary>
		/// Not serialized: the localize-once flag and the two lazily built caches behind Fonts and
		/// Symbols. Initialize resets them, so a new or deserializing object starts unlocalized and
		/// uncached.
		/// </summary>
		[System.NonSerialized()] private bool m_bLocalized;
		[System.NonSerialized()] private Font[] m_arrayFonts;
		[System.NonSerialized()] private Symbol[] m_arraySymbols;

		/// <summary>
		/// コンストラクタ(初期化)
		/// </summary>
		public PrinterInfo()
		{
			// The constructor and OnDeserializing share Initialize, so both paths start from the
			// same all-null state.
			this.Initialize();
		}

		/// <summary>
		/// デシリアライズ時の初期化
		/// </summary>
		[OnDeserializing()]
		protected void OnDeserializing(StreamingContext context)
		{
			// Runtime serialization fills fields without running the constructor, so this callback
			// resets the caches and the localized flag before the stored values arrive.
			this.Initialize();
		}

		/// <summary>
		/// 初期化
		/// </summary>
		protected void Initialize()
		{
			// Every field starts null or false, so readers must tolerate null: the array
			// properties substitute empty arrays, but single-object properties such as Device
			// return null until set.
			m_arrayHistory = null;
			m_oDevice = null;
			m_oArea = null;
			m_oSensor = null;
			m_arrayTemplates = null;
			m_oDesign = null;
			m_arraySpeeds = null;
			m_arrayDepths = null;
			m_arrayDepthRanges = null;
			m_oPrint = null;
			m_oObjectCommon = null;
			m_oFontCommand = null;
			m_oSymbolCommand = null;
			m_oLineCommand = null;
			m_oReverseCommand = null;
			m_oGraphicCommand = null;
			m_oArcCommand = null;
			m_oTriangleCommand = null;
			m_oRedAreaCommand = null;
			m_oRfidCommand = null;
			m_arraySupportFonts = null;
			m_arraySupportSymbols = null;
			m_oHeaderCommands = null;
			m_oFooterCommands = null;
			m_oMLComponent = null;
			m_bLocalized = false;
			m_arrayFonts = null;
			m_arraySymbols = null;
		}

		/// <summary>
		/// 変更履歴
		/// </summary>
		/// <value>変更履歴</value>
		[XmlElement("Historys")]
		public History[] Historys
		{
			// Unlike the other array properties, this getter has no empty-array fallback and
			// returns null when no history was set.
			get { return m_arrayHistory; }
			set { m_arrayHistory = value; }
		}

		/// <summary>
		/// 装置
		/// </summary>
		/// <value>装置情報</value>
		public Device Device
		{
			get { return m_oDevice; }
			set { m_oDevice = value; }
		}

		/// <summary>
		/// 印字可能領域
		/// </summary>
		/// <value>印字可能領域情報</value>
		public Area Area
		{
			get { return m_oArea; }
			set { m_oArea = value; }
		}

		/// <summary>
		/// センサ
		/// </summary>
		/// <value>センサ情報</value>
		public Sensor Sensor
		{
			get { return m_oSensor; }
			set { m_oSensor = value; }
		}

		/// <summary>
		/// テンプレート (n=[1-16])
		/// </summary>
		/// <value>テンプレート情報</value>
		[XmlElement("Templates")]
		public Templates[] Templates
		{
			get
			{
				// A null field yields a new empty array on each read, so callers can enumerate
				// without a null check. Writing into that returned array does not change this
				// object.
				if (m_arrayTemplates == null)
				{
					return new Templates[] {};
				}

				return m_arrayTemplates;
			}
			set { m_arrayTemplates = value; }
		}

		/// <summary>
		/// デザイン
		/// </summary>
		/// <value>デザイン情報</value>
		public Design Design
		{
			get
			{
				return m_oDesign;
			}
			set { m_oDesign = value; }
		}

		/// <summary>
		/// 速度
		/// </summary>
		/// <value>速度情報</value>
		[XmlElement("Speeds")]
		public Speeds[] Speeds
		{
			get
			{
				// Same null-to-empty rule as Templates.
				if (m_arraySpeeds == null)
				{
					return new Speeds[] {};
				}

				return m_arraySpeeds;
			}
			set { m_arraySpeeds = value; }
		}

		/// <summary>
		/// 濃度
		/// </summary>
		/// <value>濃度情報</value>
		[XmlElement("Depths")]
		public Depths[] Depths
		{
			get
			{
				if (m_arrayDepths == null)
				{
					// Same null-to-empty rule as Templates.
					return new Depths[] {};
				}

				return m_arrayDepths;
			}
			set { m_arrayDepths = value; }
		}

		/// <summary>
		/// 濃度レンジ
		/// </summary>
		/// <value>濃度レンジ情報</value>
		[XmlElement("DepthRanges")]
		public DepthRanges[] DepthRanges
		{
			get
			{
				if (m_arrayDepthRanges == null)
				{
					// Same null-to-empty rule as Templates.
					return new DepthRanges[] {};
				}

				return m_arrayDepthRanges;
			}
			set { m_arrayDepthRanges = value; }
		}

		/// <summary>
		/// プリント
		/// </summary>
		/// <value>プリント情報</value>
		public Print Print
		{
			get
			{
				return m_oPrint;
			}
			set { m_oPrint = value; }
		}

		/// <summary>
		/// オブジェクト (Common)
		/// </summary>
		/// <value>オブジェクト情報(共通)</value>
		public ObjectCommon ObjectCommon
		{
			get
			{
				return m_oObjectCommon;
			}
			set { m_oObjectCommon = value; }
		}

		/// <summary>
		/// フォントコマンド
		/// </summary>
		/// <value>フォントコマンド情報</value>
		public FontCommand FontCommand
		{
			get
			{
				return m_oFontCommand;
			}
			set { m_oFontCommand = value; }
		}

		/// <summary>
		/// シンボルコマンド
		/// </summary>
		/// <value>シンボルコマンド情報</value>
		public SymbolCommand SymbolCommand
		{
			get
			{
				return m_oSymbolCommand;
			}
			set { m_oSymbolCommand = value; }
		}

		/// <summary>
		/// ラインコマンド
		/// </summary>
		/// <value>ラインコマンド情報</value>
		public LineCommand LineCommand
		{
			get
			{
				return m_oLineCommand;
			}
			set { m_oLineCommand = value; }
		}

		/// <summary>
		/// 白黒反転コマンド
		/// </summary>
		/// <value>白黒反転コマンド情報</value>
		public ReverseCommand ReverseCommand
		{
			get
			{
				return m_oReverseCommand;
			}
			set { m_oReverseCommand = value; }
		}

		/// <summary>
		/// グラフィックコマンド
		/// </summary>
		/// <value>グラフィックコマンド情報</value>
		public GraphicCommand GraphicCommand
		{
			get
			{
				return m_oGraphicCommand;
			}
			set { m_oGraphicCommand = value; }
		}

		/// <summary>
		/// アーク形状コマンド
		/// </summary>
		/// <value>アーク形状コマンド情報</value>
		public ArcCommand ArcCommand
		{
			get
			{
				return m_oArcCommand;
			}
			set { m_oArcCommand = value; }
		}

		/// <summary>
		/// 三角形配置指示 (アームタイプ)
		/// </summary>
		/// <value>三角形配置指示情報</value>
		public TriangleCommand TriangleCommand
		{
			get
			{
				return m_oTriangleCommand;
			}
			set { m_oTriangleCommand = value; }
		}

		/// <summary>
		/// 赤色エリア (HL4)
		/// </summary>
		/// <value>赤色エリア情報</value>
		public RedAreaCommand RedAreaCommand
		{
			get
			{
				return m_oRedAreaCommand;
			}
			set { m_oRedAreaCommand = value; }
		}

		/// <summary>
		/// RFID (UR4)
		/// </summary>
		/// <value>RFID情報</value>
		public RfidCommand RfidCommand
		{
			get
			{
				return m_oRfidCommand;
			}
			set { m_oRfidCommand = value; }
		}

		/// <summary>
		/// サポートフォント情報
		/// </summary>
		/// <value>サポートフォント情報</value>
		[XmlElement("SupportFonts")]
		public SupportFonts[] SupportFonts
		{
			get
			{
				if (m_arraySupportFonts == null)
				{
					// Same null-to-empty rule as Templates; Fonts reads the field directly
					// instead.
					return new SupportFonts[]{};
				}

				return m_arraySupportFonts;
			}
			set { m_arraySupportFonts = value; }
		}

		/// <summary>
		/// サポートシンボル情報
		/// </summary>
		/// <value>サポートシンボル情報</value>
		[XmlElement("SupportSymbols")]
		public SupportSymbols[] SupportSymbols
		{
			get
			{
				if (m_arraySupportSymbols == null)
				{
					// Same null-to-empty rule; Symbols joins against this property, so it never
					// sees null.
					return new SupportSymbols[]{};
				}

				return m_arraySupportSymbols;
			}
			set { m_arraySupportSymbols = value; }
		}

		/// <summary>
		/// ヘッダコマンド情報 (UR2)
		/// </summary>
		/// <value>ヘッダコマンド情報</value>
		public BaseCommands HeaderCommands
		{
			get
			{
				return m_oHeaderCommands;
			}
			set { m_oHeaderCommands = value; }
		}

		/// <summary>
		/// フッタコマンド情報 (UR2)
		/// </summary>
		/// <value>フッタコマンド情報</value>
		public BaseCommands FooterCommands
		{
			get
			{
				return m_oFooterCommands;
			}
			set { m_oFooterCommands = value; }
		}

		/// <summary>
		/// MLComponent情報 (MLV5独自)
		/// </summary>
		/// <value>MLComponent情報</value>
		public MLComponent MLComponent
		{
			get
			{
				return m_oMLComponent;
			}
			set { m_oMLComponent = value; }
		}

		/// <summary>
		/// 速度対応フラグ
		/// </summary>
		/// <value>速度対応フラグ</value>
        [XmlIgnore]
		public bool SpeedSupport
		{
			get
			{
				// Reads the field, not the Speeds property, so null and an empty array both give
				// false; true means at least one speed entry exists.
				if (m_arraySpeeds == null)
				{
					return false;
				}

                return m_arraySpeeds.Count() > 0;
			}
		}

		/// <summary>
		/// 濃度対応フラグ
		/// </summary>
		/// <value>濃度対応フラグ</value>
        [XmlIgnore]
		public bool DepthSupport
		{
			get
			{
				// Same rule as SpeedSupport, for the depth entries.
				if (m_arrayDepths == null)
				{
					return false;
				}

                return m_arrayDepths.Count() > 0;
			}
		}

		/// <summary>
		/// 濃度レンジ対応フラグ
		/// </summary>
		/// <value>濃度レンジ対応フラグ</value>
        [XmlIgnore]
		public bool DepthRangeSupport
		{
			get
			{
				// Same rule as SpeedSupport, for the depth range entries.
				if (m_arrayDepthRanges == null)
				{
					return false;
				}

                return m_arrayDepthRanges.Count() > 0;
			}
		}

		/// <summary>
		/// サポートフォント
		/// </summary>
		/// <value>フォント情報</value>
		[XmlIgnore]
		public Font[] Fonts
		{
			get
			{
				// Built once and cached. Later changes to Device, SupportFonts or the shared
				// catalog are not seen until Initialize clears the field.
				if (m_arrayFonts != null)
				{
					return m_arrayFonts;
				}

				//----------------------------------------
				// 対象プリンターのフォント取得
				var arrayFonts1 = ManagerBase.m_oFonts.Font.Where( font => (font.FontBasic.Dpm == this.Device.Dpm || font.FontBasic.Dpm == 0) && font.FontBasic.Enable);

				//----------------------------------------
				// サポートフォンと取得
				if (arrayFonts1.Count() > 0 && m_arraySupportFonts != null)
				{
					// The filter above keeps enabled catalog fonts whose Dpm equals the device's,
					// or is 0 for any resolution. It reads Device when Count() runs, so Device
					// must be set. The inner join on model keeps a font once per matching
					// SupportFonts entry, in catalog order. A model listed twice yields the font
					// twice, and a listed model absent from the catalog is dropped.
					IEnumerable<Font> arrayFonts2 = arrayFonts1.Join( m_arraySupportFonts,
																	font => font.FontBasic.Model,
																	supportFont => supportFont.Model,
																	(font, supportFont) => font);
					m_arrayFonts = arrayFonts2.ToArray();
				}
				else
				{
					// With no fonts for this resolution or no support list, an empty array is
					// cached, so later reads do not rebuild it.
					m_arrayFonts = new Font[] {};
				}

				return m_arrayFonts;
			}
		}

		/// <summary>
		/// サポートフォント（解説印字）
		/// </summary>
		/// <value>フォント情報</value>
		[XmlIgnore]
		public Font[] DescriptionFonts
		{
			get
			{
                // Recomputed on every read from the cached Fonts. Keeps printer fonts whose
                // DescriptionCommand is non-empty, and the cast relies on IsPrinterFont meaning
                // Item is a PrinterFont.
                return this.Fonts.Where(font => font.IsPrinterFont == true && (font.Item as PrinterFont).DescriptionCommand != string.Empty).ToArray();
			}
		}


		/// <summary>
		/// サポートシンボル
		/// </summary>
		/// <value>シンボル情報</value>
		[XmlIgnore]
		public Symbol[] Symbols
		{
			get
			{
				if (m_arraySymbols != null)
				{
					return m_arraySymbols;
				}

				//----------------------------------------
				// 全シンボル取得
				var arrayTemp = ManagerBase.m_oSymbols.Symbol
                                    .Join( this.SupportSymbols,
												symbol => symbol.SymbolBasic.Type,
												supportSymbol => supportSymbol.Type,
												(symbol, supportSymbol) => new {
                                                    symbol,
                                                    supportSymbol
												})
                                        .Where(a => a.symbol.SymbolBasic.Enable == true)
                                        .Select(a => a.symbol);


                // The join pairs each catalog symbol with every SupportSymbols entry of the same
                // Type and keeps only enabled ones, so a type listed twice duplicates its symbol.
                // An empty support list caches an empty array.
                m_arraySymbols = arrayTemp.ToArray();

				return m_arraySymbols;
			}
		}


		/// <summary>
		/// 対象プリンタ情報
		/// </summary>
		/// <value>プリンタ情報タイトル</value>
		[XmlIgnore]
		public string TitleText
		{
			get
			{
				// Header row of 27 tab-separated columns in the same order as ParameterText.
				// List-valued columns use fixed labels, while object-valued columns take each
				// sub-object's own TitleText. Each of those sub-objects must be non-null or the
				// read throws.
				return string.Format("{0}\t{1}\t{2}\t{3}\t{4}\t{5}\t{6}\t{7}\t{8}\t{9}\t{10}\t{11}\t{12}\t{13}\t{14}\t{15}\t{16}\t{17}\t{18}\t{19}\t{20}\t{21}\t{22}\t{23}\t{24}\t{25}\t{26}",
								"変更履歴",
								this.Device.TitleText,
								this.Area.TitleText,
								this.Sensor.TitleText,
								"テンプレート",
								this.Design.TitleText,
								"印字速度",
								"印字速度解説",
								"印字濃度",
								"印字濃度解説",
								"印字濃度レンジ",
								this.Print.TitleText,
								this.ObjectCommon.TitleText,
								this.FontCommand.TitleText,
								this.SymbolCommand.TitleText,
								this.LineCommand.TitleText,
								this.ReverseCommand.TitleText,
								this.GraphicCommand.TitleText,
								this.ArcCommand.TitleText,
								this.TriangleCommand.TitleText,
								this.RedAreaCommand.TitleText,
								this.RfidCommand.TitleText,
								"サポートフォント",
								"サポートシンボル",
								"ヘッダコマンド",
								"フッタコマンド",
								this.MLComponent.TitleText);

			}
		}

		/// <summary>
		/// 対象プリンタ情報
		/// </summary>
		/// <value>プリンタ情報パラメータ</value>
		[XmlIgnore]
		private string TitleHistoryText
		{
			get
			{
				// Historys can be null here, which gives an empty string with no quotes, while an
				// empty array gives a pair of quotes. With three entries the result is
				// "変更履歴1|変更履歴2|変更履歴3" wrapped in double quotes.
				if (this.Historys == null)
				{
					return string.Empty;
				}
				
				string sText = string.Empty;
				int nCount = 0;
				foreach (History oHistory in this.Historys)
				{
					if (sText != string.Empty)
					{
						sText += "|";
					}
					sText += string.Format("変更履歴{0}",++nCount);
				}

				return "\"" + sText + "\"";
			}
		}

		[XmlIgnore]
		private string ParameterHistoryText
		{
			get
			{
				// Joins each entry's ParameterText with '|' and wraps the list in double quotes,
				// so the whole history stays in one tab-separated cell.
				if (this.Historys == null)
				{
					return string.Empty;
				}
				
				string sText = string.Empty;
				foreach (History oHistory in this.Historys)
				{
					if (sText != string.Empty)
					{
						sText += "|";
					}
					sText += oHistory.ParameterText;
				}

				return "\"" + sText + "\"";
			}
		}

		[XmlIgnore]
		private string TitleTemplatesText
		{
			get
			{
				// Templates substitutes an empty array, so with no templates the result is just
				// two quote characters.
				if (this.Templates == null)
				{
					return string.Empty;
				}
				
				string sText = string.Empty;
				int nCount = 0;
				foreach (Templates oTemplates in this.Templates)
				{
					if (sText != string.Empty)
					{
						sText += "|";
					}
					sText += string.Format("テンプレート{0}",++nCount);
				}

				return "\"" + sText + "\"";
			}
		}

		[XmlIgnore]
		private string ParameterTemplatesText
		{
			get
			{
				// Same quoted, '|'-joined shape as the history parameters, built from each
				// template's ParameterText.
				if (this.Templates == null)
				{
					return string.Empty;
				}
				
				string sText = string.Empty;
				foreach (Templates oTemplates in this.Templates)
				{
					if (sText != string.Empty)
					{
						sText += "|";
					}
					sText += oTemplates.ParameterText;
				}

				return "\"" + sText + "\"";
			}
		}

		[XmlIgnore]
		private string ParameterSpeedText
		{
			get
			{
				// Speed values are joined with commas and not quoted, and no speeds gives an empty
				// string. For example, speeds 2, 4 and 6 give 2,4,6.
				if (this.Speeds == null)
				{
					return string.Empty;
				}
				
				string sText = string.Empty;
				foreach (Speeds oSpeeds in this.Speeds)
				{
					if (sText != string.Empty)
					{
						sText += ",";
					}
					sText += oSpeeds.Speed;
				}

				return sText;
			}
		}

		[XmlIgnore]
		private string ParameterSpeedDescription
		{
			get
			{
				if (this.Speeds == null)
				{
					return string.Empty;
				}
				
				// Descriptions are joined in the same order as ParameterSpeedText, so the nth
				// value of each column belongs to the same speed entry.
				string sText = string.Empty;
				foreach (Speeds oSpeeds in this.Speeds)
				{
					if (sText != string.Empty)
					{
						sText += ",";
					}
					sText += oSpeeds.Description;
				}

				return sText;
			}
		}

		[XmlIgnore]
		private string ParameterDepthText
		{
			get
			{
				if (this.Depths == null)
				{
					return string.Empty;
				}
				
				// Depth values are comma-joined without quotes, matching the speed columns.
				string sText = string.Empty;
				foreach (Depths oDepths in this.Depths)
				{
					if (sText != string.Empty)
					{
						sText += ",";
					}
					sText += oDepths.Depth;
				}

				return sText;
			}
		}

		[XmlIgnore]
		private string ParameterDepthDescription
		{
			get
			{
				if (this.Depths == null)
				{
					return string.Empty;
				}
				
				// Descriptions are joined in the same order as ParameterDepthText, so positions
				// line up entry by entry.
				string sText = string.Empty;
				foreach (Depths oDepths in this.Depths)
				{
					if (sText != string.Empty)
					{
						sText += ",";
					}
					sText += oDepths.Description;
				}

				return sText;
			}
		}

		[XmlIgnore]
		private string ParameterDepthRangeText
		{
			get
			{
				if (this.DepthRanges == null)
				{
					return string.Empty;
				}
				
				// Range values are comma-joined; no ranges gives an empty string.
				string sText = string.Empty;
				foreach (DepthRanges oDepthRanges in this.DepthRanges)
				{
					if (sText != string.Empty)
					{
						sText += ",";
					}
					sText += oDepthRanges.Range;
				}

				return sText;
			}
		}

		[XmlIgnore]
		private string ParameterSupportFontText
		{
			get
			{
				if (this.SupportFonts == null)
				{
					return string.Empty;
				}
				
				// Lists the supported model names as stored, not the resolved Fonts, so models
				// missing from the catalog still appear.
				string sText = string.Empty;
				foreach (SupportFonts oSupportFonts in this.SupportFonts)
				{
					if (sText != string.Empty)
					{
						sText += ",";
					}
					sText += oSupportFonts.Model;
				}

				return sText;
			}
		}

		[XmlIgnore]
		private string ParameterSupportSymbolText
		{
			get
			{
				if (this.SupportSymbols == null)
				{
					return string.Empty;
				}
				
				// Symbol types are written through ToString, comma-separated, in support-list
				// order.
				string sText = string.Empty;
				foreach (SupportSymbols oSupportSymbols in this.SupportSymbols)
				{
					if (sText != string.Empty)
					{
						sText += ",";
					}
					sText += oSupportSymbols.Type.ToString();
				}

				return sText;
			}
		}


		/// <summary>
		/// 対象プリンタ情報
		/// </summary>
		/// <value>プリンタ情報パラメータ</value>
		[XmlIgnore]
		public string ParameterText
		{
			get
			{
				// One data row matching TitleText column for column, with the list-valued blocks
				// built by the private helpers above. Unlike TitleText, it also reads
				// HeaderCommands and FooterCommands, so those must be non-null too.
				return string.Format("{0}\t{1}\t{2}\t{3}\t{4}\t{5}\t{6}\t{7}\t{8}\t{9}\t{10}\t{11}\t{12}\t{13}\t{14}\t{15}\t{16}\t{17}\t{18}\t{19}\t{20}\t{21}\t{22}\t{23}\t{24}\t{25}\t{26}",
									ParameterHistoryText,
								this.Device.ParameterText,
								this.Area.ParameterText,
								this.Sensor.ParameterText,
								ParameterTemplatesText,
								this.Design.ParameterText,
								ParameterSpeedText,
								ParameterSpeedDescription,
								ParameterDepthText,
								ParameterDepthDescription,
								ParameterDepthRangeText,
								this.Print.ParameterText,
								this.ObjectCommon.ParameterText,
								this.FontCommand.ParameterText,
								this.SymbolCommand.ParameterText,
								this.LineCommand.ParameterText,
								this.ReverseCommand.ParameterText,
								this.GraphicCommand.ParameterText,
								this.ArcCommand.ParameterText,
								this.TriangleCommand.ParameterText,
								this.RedAreaCommand.ParameterText,
								this.RfidCommand.ParameterText,
								ParameterSupportFontText,
								ParameterSupportSymbolText,
								this.HeaderCommands.ParameterText,
								this.FooterCommands.ParameterText,
								this.MLComponent.ParameterText);

			}
		}

		/// <summary>
		/// プリンタ情報のロード
		/// </summary>
		/// <param name="path">パス</param>
		/// <param name="format">ファイル形式</param>
		/// <returns>プリンタ情報</returns>
		public static PrinterInfo Load( string path, TELRIVIA.MLV5.Common.File.FileFormat format)
		{
			// Opens the file read-only while allowing other readers. StreamIO reads the graph in
			// the given format, and the 'as' cast gives null if the result is not a PrinterInfo. A
			// missing file or an open error throws rather than returning null.
			PrinterInfo oPrinterInfo = null;

			using(FileStream oFileStream = new FileStream(path, System.IO.FileMode.Open, FileAccess.Read, FileShare.Read))
			{
				StreamIO oStreamIO = new StreamIO(oFileStream, typeof(PrinterInfo), format);
				oPrinterInfo = oStreamIO.Deserialize() as PrinterInfo;
			}

			return oPrinterInfo;
		}

		/// <summary>
		/// プリンタ情報のセーブ
		/// </summary>
		/// <param name="path">パス</param>
		/// <param name="format">ファイル形式</param>
		/// <param name="overwrite">上書きフラグ</param>
		public void Save(string path, TELRIVIA.MLV5.Common.File.FileFormat format, bool overwrite = true)
		{
			// With overwrite true, FileMode.Create replaces an existing file. With false,
			// FileMode.CreateNew throws an IOException when the file already exists.
			System.IO.FileMode fileMode = ( overwrite ? System.IO.FileMode.Create : System.IO.FileMode.CreateNew );

			// FileShare.None keeps other handles off the file until serialization ends and the
			// stream is disposed.
			using(FileStream oFileStream = new FileStream(path, fileMode, FileAccess.Write, FileShare.None))
			{
				// GetType() rather than typeof(PrinterInfo) makes StreamIO use the runtime type of
				// this instance.
				StreamIO oStreamIO = new StreamIO(oFileStream, this.GetType(), format);
				oStreamIO.Serialize(this);
			}
		}

		/// <summary>
		/// テンプレートの取得
		/// </summary>
		/// <param name="nTemplateId">テンプレートID</param>
		/// <returns>テンプレート</returns>
		public Templates GetTemplate(int nTemplateId)
		{
			// The result is the first template whose Id matches, or null if none does; duplicate
			// Ids resolve to the earliest entry.
			Templates[] arrayTemplates = this.Templates;

			if (arrayTemplates == null)
			{
				return null;
			}

			return arrayTemplates.Where(
										oTemplate => oTemplate.Id == nTemplateId
										).FirstOrDefault();
		}

		/// <summary>
		/// 指定シンボルグループ内のサポートシンボルの取得
		/// </summary>
		/// <param name="symbolGroup">シンボルグループ</param>
		/// <returns>シンボル</returns>
		public Symbol[] GetSymbols(EnumSymbolGroup symbolGroup)
		{
			// Filters the cached Symbols by group on each call and returns a new array, which is
			// empty when the group has no supported symbols.
			Symbol[] arraySymbols = this.Symbols;

			if (arraySymbols == null)
			{
				return null;
			}
			
			return arraySymbols.Where(
									 symbol => symbol.SymbolBasic.Group == symbolGroup
									 ).ToArray();
		}

		/// <summary>
		/// ローカライズ処理
		/// </summary>
		/// <param name="localizeStrings">ローカライズ文字列</param>
		/// <returns>プリンタ情報</returns>
		internal PrinterInfo Localize( LocalizeStrings localizeStrings)
		{
			// Localization is applied at most once per object. The flag is set only when
			// localizeStrings is given, so a call with null leaves the object open to a later
			// call.
			if (m_bLocalized)
			{
				return this;
			}
			
			if (localizeStrings != null)
			{
				// Only history title, person and comment, template names, and speed and depth
				// descriptions are passed to localizeStrings; other texts are left as loaded.
				if (m_arrayHistory != null)
				{
					foreach( History history in m_arrayHistory)
					{
						localizeStrings.Localize(history.Title);
						localizeStrings.Localize(history.Person);
						localizeStrings.Localize(history.Comment);
					}
				}

				if (m_arrayTemplates != null)
				{
					foreach( Templates temp in m_arrayTemplates)
					{
						localizeStrings.Localize(temp.Name);
					}
				}

				if (m_arraySpeeds != null)
				{
					foreach( Speeds speed in m_arraySpeeds)
					{
						localizeStrings.Localize(speed.Description);
					}
				}

				if (m_arrayDepths != null)
				{
					foreach( Depths depth in m_arrayDepths)
					{
						localizeStrings.Localize(depth.Description);
					}
				}

				m_bLocalized = true;
			}

			// Returns this in every case so the call can be chained, for example after Load.
			return this;
		}

        /// <summary>
        /// スムージング対応判定 ※font要素
        /// </summary>
        /// <param name="sModel">オブジェクトモデル文字列</param>
        /// <param name="nZoomX">X方向倍率</param>
        /// <param name="nZoomY">Y方向倍率</param>
        /// <returns>スムージング対応フラグ</returns>
        public bool CanSmoothing( string sModel, int nZoomX, int nZoomY)
		{
			// All four gates must pass: FontCommand allows smoothing, the model is among this
			// printer's Fonts, it is a printer font, and its SmoothingZoomMin is not 0. Then both
			// zooms must reach that minimum: with minimum 2, zoom 2x3 gives true and 1x3 gives
			// false.
			if(this.FontCommand.Smoothing == false)
			{
				return false;
			}

			Font font = GetFont(sModel);
			if(font == null)
			{
				return false;
			}

			if(font.IsPrinterFont == false)
			{
				return false;
			}

			PrinterFont printerFont = font.Item as PrinterFont;
			if (printerFont.SmoothingZoomMin == 0)
			{
				return false;
			}

			return( (printerFont.SmoothingZoomMin <= nZoomX) && (printerFont.SmoothingZoomMin <= nZoomY));
		}

		/// <summary>
		/// ボールド対応判定 ※font要素
		/// </summary>
		/// <param name="sModel">オブジェクトモデル文字列</param>
		/// <param name="nZoomX">X方向倍率</param>
		/// <param name="nZoomY">Y方向倍率</param>
		/// <returns>ボールド対応フラグ</returns>
		public bool CanBold( string sModel, int nZoomX, int nZoomY)
		{
			// Mirrors CanSmoothing but with an upper bound. BoldZoomMax 0 means no bold, and
			// otherwise both zooms must not exceed it: with maximum 2, zoom 2x2 gives true and 3x1
			// gives false.
			if(this.FontCommand.Bold == false)
			{
				return false;
			}

			Font font = GetFont(sModel);

			if(font == null)
			{
				return false;
			}

			if(font.IsPrinterFont == false)
			{
				return false;
			}

			PrinterFont printerFont = font.Item as PrinterFont;
			if (printerFont.BoldZoomMax == 0)
			{
				return false;
			}

			return( (printerFont.BoldZoomMax >= nZoomX) && (printerFont.BoldZoomMax >= nZoomY));
		}

		/// <summary>
		///  プロポーション対応判定 ※font要素
		/// </summary>
		/// <param name="sModel">オブジェクトモデル文字列</param>
		/// <returns>プロポーション対応フラグ</returns>
		public bool CanProportional( string sModel)
		{
			// Requires both the printer-level Proportional flag and the font's own Proportional
			// attribute; an unknown model gives false.
			if(this.FontCommand.Proportional == false)
			{
				return false;
			}

			Font font = GetFont(sModel);

			if(font == null)
			{
				return false;
			}

			return font.Attribute.Proportional;
		}

		/// <summary>
		/// 90度回転対応判定
		/// </summary>
		/// <param name="sModel">オブジェクトモデル文字列</param>
		/// <returns>90度回転対応フラグ</returns>
		public bool CanVertical( string sModel)
		{
			// Unlike the zoom-based checks, this and the following attribute checks consult only
			// the font entry, not FontCommand. An unknown model gives false.
			Font font = GetFont(sModel);

			if(font == null)
			{
				return false;
			}

			return font.Attribute.Vertical;
		}

		/// <summary>
		/// ボールド対応判定
		/// </summary>
		/// <param name="sModel">オブジェクトモデル文字列</param>
		/// <returns>ボールド対応フラグ</returns>
		public bool CanBold( string sModel)
		{
			// This overload ignores both zoom and FontCommand.Bold, unlike the CanBold that takes
			// zoom factors.
			Font font = GetFont(sModel);

			if(font == null)
			{
				return false;
			}

			return font.Attribute.Bold;
		}

		/// <summary>
		/// イタリック対応判定
		/// </summary>
		/// <param name="sModel">オブジェクトモデル文字列</param>
		/// <returns>イタリック対応フラグ</returns>
		public bool CanItalic( string sModel)
		{
			Font font = GetFont(sModel);

			if(font == null)
			{
				return false;
			}

			return font.Attribute.Italic;
		}

		/// <summary>
		/// ビットマップカウンター対応判定 ※font要素
		/// </summary>
		/// <param name="sModel">オブジェクトモデル文字列</param>
		/// <returns>ビットマップカウンター対応フラグ</returns>
		public bool CanCounter( string sModel)
		{
			// Reads the flag from FontBasic, not from Attribute as the other single-argument
			// checks do.
			Font font = GetFont(sModel);

			if(font == null)
			{
				return false;
			}

			return font.FontBasic.CanCounter;
		}

		/// <summary>
		/// フォント情報の取得
		/// </summary>
		/// <param name="sModel">オブジェクトモデル文字列</param>
		/// <returns>フォント情報</returns>
		private Font GetFont( string sModel)
		{
			// Reading Fonts builds the cache when needed and never returns null. The query below
			// reads m_arrayFonts directly, so it must come after this read, because the field is
			// null before the first build.
			if (this.Fonts == null)
			{
				return null;
			}

			var arrayFonts = m_arrayFonts.Where( f => f.FontBasic.Model == sModel);

			if (arrayFonts.Count() == 0)
			{
				return null;
			}

			// Returns the first font with the matching model, since Fonts can hold duplicates from
			// the support-list join.
			return arrayFonts.First();
		}

		/// <summary>
		/// サイズ変換対象のフォント取得
		/// </summary>
		public Font ChangeFont(Font oldFont, double oldDpm, double newDpm)
		{
			// Candidates are all supported fonts for this printer at its device resolution.
			var arrayFonts = this.Fonts;
			return ChangeFont(arrayFonts,oldFont,oldDpm,newDpm);
		}

		/// <summary>
		/// サイズ変換対象のフォント取得(解説用フォント)
		/// </summary>
		public Font ChangeDescriptionFont(Font oldFont, double oldDpm, double newDpm)
		{
			// Candidates are limited to fonts with a description command, so the replacement can
			// still be used for description printing.
			var arrayFonts = this.DescriptionFonts;

			return ChangeFont(arrayFonts, oldFont, oldDpm, newDpm);
		}

		/// <summary>
		/// サイズ変換対象のフォント取得
		/// </summary>
		private Font ChangeFont(Font[] arrayFonts, Font oldFont, double oldDpm, double newDpm)
		{
			// Picks the replacement for oldFont when the resolution changes from oldDpm to newDpm.
			// Both minima start at double.MaxValue, whose sum overflows to positive infinity, so
			// the first finite bitmap candidate wins the first comparison.
			double minHeight = double.MaxValue;
			double minWidth = double.MaxValue;
			List<Font> arrayChangeFont = new List<Font>();

			// A multilingual font maps to the first Scalable font of the same family, judged by
			// whether the lower-cased name contains gothic or mincho. A name with neither, or no
			// such Scalable font, gives null.
			if (oldFont.IsMultilingualFont == true)
			{
				bool isGothick = oldFont.FontBasic.Name.ToString().ToLower().Contains("gothic");
				bool isMincho = oldFont.FontBasic.Name.ToString().ToLower().Contains("mincho");

				foreach (Font font in arrayFonts)
				{
					if (font.FontBasic.Type == EnumFontTypes.Scalable)
					{
						if (isGothick == true)
						{
							if (font.FontBasic.Name.ToString().ToLower().Contains("gothic") == true)
							{
								return font;
							}
						}
						else if (isMincho == true)
						{
							if (font.FontBasic.Name.ToString().ToLower().Contains("mincho") == true)
							{
								return font;
							}
						}
					}
				}
				return null;
			}
			else if (oldFont.IsScalableFont == true)
			{
				// A scalable font maps the other way, to the first Multilingual font of the same
				// family, with the same null cases.
				bool isGothick = oldFont.FontBasic.Name.ToString().ToLower().Contains("gothic");
				bool isMincho = oldFont.FontBasic.Name.ToString().ToLower().Contains("mincho");

				foreach (Font font in arrayFonts)
				{
					if (font.FontBasic.Type == EnumFontTypes.Multilingual)
					{
						if (isGothick == true)
						{
							if (font.FontBasic.Name.ToString().ToLower().Contains("gothic") == true)
							{
								return font;
							}
						}
						else if (isMincho == true)
						{
							if (font.FontBasic.Name.ToString().ToLower().Contains("mincho") == true)
							{
								return font;
							}
						}
					}
				}
				return null;
			}

			// Any other font is matched by identical type. The types listed below have no size
			// choice, so the first font of that type is returned.
			foreach (Font font in arrayFonts)
			{
				if (font.FontBasic.Type == oldFont.FontBasic.Type)
				{
                    if(font.FontBasic.Type == EnumFontTypes.OcrA ||
                        font.FontBasic.Type == EnumFontTypes.OcrB ||
                        font.FontBasic.Type == EnumFontTypes.Outline ||
                        font.FontBasic.Type == EnumFontTypes.OutlineKanji ||
                        font.FontBasic.Type == EnumFontTypes.Multilingual ||
                        font.FontBasic.Type == EnumFontTypes.Scalable)
					{
						return font;
					}
					else
					{
						// For bitmap fonts, the signed change in mm for height and for width is
						// new size at newDpm minus old size at oldDpm. The two changes are summed,
						// and the fonts with the smallest absolute sum are kept.
						PrinterFont newFont = font.Item as PrinterFont;
						PrinterFont currentFont = oldFont.Item as PrinterFont;
						double height = TELRIVIA.MLV5.Common.Design.Library.DotToMm(newDpm, newFont.Height) - TELRIVIA.MLV5.Common.Design.Library.DotToMm(oldDpm, currentFont.Height);
						double width = TELRIVIA.MLV5.Common.Design.Library.DotToMm(newDpm, newFont.Width) - TELRIVIA.MLV5.Common.Design.Library.DotToMm(oldDpm, currentFont.Width);

						// Ties are detected on the signed sum, so +0.2 and -0.2 are not tied. Sums
						// +0.4, -0.2, -0.2 leave the two -0.2 fonts, while a later +0.2 neither
						// replaces them nor joins them.
						if (Math.Abs(minHeight + minWidth) > Math.Abs(height + width))
						{
							minHeight = height;
							minWidth = width;
							arrayChangeFont.Clear();
							arrayChangeFont.Add(font);
						}
						else if (minHeight + minWidth == height + width)
						{
							arrayChangeFont.Add(font);
						}
					}
				}
			}

			// No font of the old font's type exists among the candidates.
			if (arrayChangeFont.Count == 0)
			{
				return null;
			}

			if (arrayChangeFont.Count == 1)
			{
				return arrayChangeFont.First();
			}

			// A second round runs among the tied fonts: the smallest absolute width change wins,
			// again with ties compared by signed value.
			arrayFonts = arrayChangeFont.ToArray();
			arrayChangeFont.Clear();
			minWidth = double.MaxValue;
			foreach (Font font in arrayFonts)
			{
				PrinterFont newFont = font.Item as PrinterFont;
				PrinterFont currentFont = oldFont.Item as PrinterFont;
				double width = TELRIVIA.MLV5.Common.Design.Library.DotToMm(newDpm, newFont.Width) - TELRIVIA.MLV5.Common.Design.Library.DotToMm(oldDpm, currentFont.Width);

				if (Math.Abs(minWidth) > Math.Abs(width))
				{
					minWidth = width;
					arrayChangeFont.Clear();
					arrayChangeFont.Add(font);
				}
				else if (minWidth == width)
				{
					arrayChangeFont.Add(font);
				}
			}
			if (arrayChangeFont.Count == 1)
			{
				return arrayChangeFont.First();
			}

			// If fonts are still tied on width, the one with the same model as oldFont is
			// preferred, otherwise the first in candidate order.
			foreach (Font font in arrayChangeFont)
			{
				if (font.FontBasic.Model == oldFont.FontBasic.Model)
				{
					return font;
				}

			}
			return arrayChangeFont.First();
		}
	}

	#endregion
}

#pragma warning restore CS1591
