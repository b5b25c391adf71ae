using System.Linq;
using TELRIVIA.MLV5.Common.Printer;
using System.Xml.Serialization;
using System;
using TELRIVIA.MLV5.Common.App;

namespace TELRIVIA.MLV5.Common.Design.Data
{
	/// <summary>
	/// 삭제 하지 말 것.  
	/// global.cs에서 참조하고 있는 구조체임.
	/// </summary>
	public struct GlobalTableKey
	{
		public string TableName;
		public string FileName;

		public GlobalTableKey(string sTableName, string sFileName)
		{
			TableName = sTableName;
			FileName = sFileName;
		}
	}

	/// <summary>
	/// 삭제 하지 말 것.
	/// global.cs에서 참조하고 있는 구조체임.
	/// </summary>
	public struct GlobalCheckTableKey
	{
		public string TableName;
		public string FileName;

		public GlobalCheckTableKey(string sTableName, string sFileName)
		{
			TableName = sTableName;
			FileName = Manager.File.GetAbsoluteFilePath(sFileName);
		}
	}

	/// <summary>
	/// 프린터 폰트 설정 정보 클래스
	/// </summary>
	[Serializable]
	public class PrinterFontSettings : MLDataBase
	{
		public class Const
		{
			public struct FontHeight
			{
				public const int Min = 1;
				/// <summary>
				/// The Lapin maximum is a lower cap than Max for the same multiplier range.
				/// </summary>
				public const int MaxLapin = 6;
				public const int Max = 36;
				public const int Default = 1;
			}

			public struct FontWidth
			{
				public const int Min = 1;
				public const int MaxLapin = 6;
				public const int Max = 36;
				public const int Default = 1;
			}

			public struct FontOutlineHeight
			{
				public const int Min = 24;
				public const int Max = 999;
				/// <summary>
				/// 6.25 mm is converted to dots with the printer dpm when default data is built.
				/// </summary>
				public const double Default = 6.25; // 5mm 넘는 수치만 되면 Context에서 큰 문자로 인식.
			}

			public struct FontMultilingualScalableHeight
			{
				/// <summary>
				/// The multilingual and scalable minimum is lower than the outline minimum of 24.
				/// </summary>
				public const int Min = 20;
				public const int Max = 999;
				public const double Default = 6.25; // 5mm 넘는 수치만 되면 Context에서 큰 문자로 인식.
			}

			public struct FontOutlineWidth
			{
				public const int Min = 24;
				public const int Max = 999;
				public const double Default = 6.25; // 5mm 넘는 수치만 되면 Context에서 큰 문자로 인식.
			}

			public struct FontMultilingualScalableWidth
			{
				public const int Min = 20;
				public const int Max = 999;
				public const double Default = 6.25; // 5mm 넘는 수치만 되면 Context에서 큰 문자로 인식.
			}
		}

		private string m_sFontName = string.Empty;
		private int m_nFontHeight;
		private int m_nFontWidth;
		private int m_nFontOutlineHeight;
		private int m_nFontOutlineWidth;
		private EnumOutlineShape m_eOutlineShape;
		private bool m_bIsBold;
		private bool m_bIsItalic;
		private bool m_bIsSmoothing;
		private bool m_bIsProportional;
		private bool m_bIsVertical;
		private EnumCharPitchType m_eCharPitchType;
		private int m_nFixedPitch;
		/// <summary>
		/// Line feed is on by default. The other line feed values start at 0 until set.
		/// </summary>
		private bool m_bIsLineFeed = true;
		private int m_nLineFeedPitch;
		private int m_nLineFeedCharNumber;
		private int m_nLineFeedCharLength;
		private string m_sLineFeedString = string.Empty;
		/// <summary>
		/// This flag is excluded from XML and only steers ShouldSerializeIsItalic.
		/// </summary>
		private bool m_bIsIgnoreSerializationMLV6Ver1;

		/// <summary>
		/// Public parameterless constructor used by XML deserialization and Clone. The outline
		/// sizes stay 0 here and are filled only by what is deserialized or copied. Use
		/// CreateDefaultDataInstance for printer-based defaults.
		/// </summary>
		public PrinterFontSettings()
		{
			m_nFontHeight = Const.FontHeight.Default;
			m_nFontWidth = Const.FontWidth.Default;
		}

		public static PrinterFontSettings CreateDefaultDataInstance()
		{
			// Builds an instance whose font model and outline sizes are taken from the current
			// printer.
			return new PrinterFontSettings(true);
		}

		private PrinterFontSettings(bool bSetInitialData = false)
		{
			if (bSetInitialData == true)
			{
				double nDpm = 0;

				// With no printer or no fonts, the font name stays empty and nDpm stays 0, so the
				// outline sizes come from MmToDot at 0 dpm.
				if (Manager.Design.PrinterInfo != null && Manager.Design.PrinterInfo.Fonts != null && Manager.Design.PrinterInfo.Fonts.Count() > 0)
				{
					// The first font the printer reports becomes the default model.
					m_sFontName = Manager.Design.PrinterInfo.Fonts[0].FontBasic.Model;
					nDpm = Manager.Design.PrinterInfo.Device.Dpm;
				}

				m_nFontHeight = Const.FontHeight.Default;
				m_nFontWidth = Const.FontWidth.Default;

				// 초기 init 값이 1이면, OutLine폰트나 Proportional 폰트에 대해 영역 밖으로 글자가 출력됨 (6.25 MM)
				int nVal = Library.MmToDot(nDpm, Const.FontOutlineHeight.Default);
				// The field is set directly, so the setter's zero guard does not apply and no
				// change notification is raised during construction.
				m_nFontOutlineHeight = nVal;
				nVal = Library.MmToDot(nDpm, Const.FontOutlineWidth.Default);
				m_nFontOutlineWidth = nVal;
			}
		}

		#region [Properties: 이 클래스에서만 처리함]

		/// <summary>
		/// 폰트 모델명
		/// </summary>
		public string FontName
		{
			get { return m_sFontName; }
			set
			{
				if (value != m_sFontName)
				{
					m_sFontName = value;
					NotifyPropertyChanged("FontName");
				}
			}
		}

		/// <summary>
		/// 폰트 높이
		/// </summary>
		public int FontHeight
		{
			get { return m_nFontHeight; }
			set
			{
				if (value != m_nFontHeight)
				{
					m_nFontHeight = value;
					NotifyPropertyChanged("FontHeight");
				}
			}
		}

		/// <summary>
		/// 폰트 폭
		/// </summary>
		public int FontWidth
		{
			get { return m_nFontWidth; }
			set
			{
				if (value != m_nFontWidth)
				{
					m_nFontWidth = value;
					NotifyPropertyChanged("FontWidth");
				}
			}
		}

		/// <summary>
		/// 폰트 외곽선 높이
		/// </summary>
		public int FontOutlineHeight
		{
			get { return m_nFontOutlineHeight; }
			set
			{
				// A value of 0 is silently ignored and the previous height kept. This also applies
				// when ExchangeDpm yields 0.
				if (value != 0 && value != m_nFontOutlineHeight)
				{
					m_nFontOutlineHeight = value;
					NotifyPropertyChanged("FontOutlineHeight");
				}
			}
		}

		/// <summary>
		/// 폰트 외곽선 폭
		/// </summary>
		public int FontOutlineWidth
		{
			get { return m_nFontOutlineWidth; }
			set
			{
				// As with the height, a value of 0 is ignored and the previous width kept.
				if (value != 0 && value != m_nFontOutlineWidth)
				{
					m_nFontOutlineWidth = value;
					NotifyPropertyChanged("FontOutlineWidth");
				}
			}
		}

		/// <summary>
		/// 폰트 외곽선 모양
		/// </summary>
		public EnumOutlineShape OutlineShape
		{
			get { return m_eOutlineShape; }
			set
			{
				if (value != m_eOutlineShape)
				{
					m_eOutlineShape = value;
					NotifyPropertyChanged("OutlineShape");
				}
			}
		}

		/// <summary>
		/// 볼드체 여부
		/// </summary>
		public bool IsBold
		{
			get { return m_bIsBold; }
			set
			{
				if (value != m_bIsBold)
				{
					m_bIsBold = value;
					NotifyPropertyChanged("IsBold");
				}
			}
		}

		/// <summary>
		/// 이탤릭체 여부를 체크하여 Serialization 여부 리턴 (MLV6 Ver1 대응 로직) - BOOL 형식
		/// </summary>
		/// <returns></returns>
		public bool ShouldSerializeIsItalic()
		{
			// XmlSerializer calls ShouldSerializeIsItalic to decide whether IsItalic is written.
			// When the flag is off and no MLFile is loaded, IsItalic is always written.
			if (m_bIsIgnoreSerializationMLV6Ver1 || Manager.File.MLFile != null)
			{
				// In preset printing, IsItalic is written only when the preset file is at least
				// MLV6 version 1. Otherwise the check falls through to the MLFile rule below.
				if (Manager.App.ApplicationType == EnumApplicationType.MLPresetPrint &&
					Manager.File.MLPresetPrintMLFile != null &&
					Manager.File.MLPresetPrintMLFile.IsFileVersionAtLeast(1, EnumMLFileFormat.MLV6) == true)
				{
					return true;
				}

				// MLV6 Ver1.0 까지는 IsItalic 값을 파일 저장하지 않도록
				return Manager.App.ApplicationType != EnumApplicationType.MLPresetPrint &&
					Manager.File.MLFile != null &&
					Manager.File.MLFile.IsFileVersionAtLeast(1, EnumMLFileFormat.MLV6) == true;
			}
			return true;
		}

		/// <summary>
		/// 이탤릭체 여부
		/// </summary>
		public bool IsItalic
		{
			get { return m_bIsItalic; }
			set
			{
				if (value != m_bIsItalic)
				{
					m_bIsItalic = value;
					NotifyPropertyChanged("IsItalic");
				}
			}
		}

		/// <summary>
		/// 스무딩(부드럽게 - 주로 한글 폰트에 사용)효과 여부
		/// </summary>
		public bool IsSmoothing
		{
			get { return m_bIsSmoothing; }
			set
			{
				if (value != m_bIsSmoothing)
				{
					m_bIsSmoothing = value;
					NotifyPropertyChanged("IsSmoothing");
				}
			}
		}

		/// <summary>
		/// 가변 문자폭 여부
		/// </summary>
		public bool IsProportional
		{
			get { return m_bIsProportional; }
			set
			{
				if (value != m_bIsProportional)
				{
					m_bIsProportional = value;
					NotifyPropertyChanged("IsProportional");
				}
			}
		}

		/// <summary>
		/// 폰트 세로 여부
		/// </summary>
		public bool IsVertical
		{
			get { return m_bIsVertical; }
			set
			{
				if (value != m_bIsVertical)
				{
					m_bIsVertical = value;
					NotifyPropertyChanged("IsVertical");
				}
			}
		}

		/// <summary>
		/// 줄바꿈 여부
		/// </summary>
		public bool IsLineFeed
		{
			get { return m_bIsLineFeed; }
			set
			{
				if (value != m_bIsLineFeed)
				{
					m_bIsLineFeed = value;
					NotifyPropertyChanged("IsLineFeed");
				}
			}
		}

		/// <summary>
		/// 문자간격 유형
		/// </summary>
		public EnumCharPitchType CharPitchType
		{
			get { return m_eCharPitchType; }
			set
			{
				if (value != m_eCharPitchType)
				{
					m_eCharPitchType = value;
					NotifyPropertyChanged("CharPitchType");
				}
			}
		}

		/// <summary>
		/// 고정 문자 간격
		/// </summary>
		public int FixedPitch
		{
			get { return m_nFixedPitch; }
			set
			{
				if (value != m_nFixedPitch)
				{
					m_nFixedPitch = value;
					NotifyPropertyChanged("FixedPitch");
				}
			}
		}

		/// <summary>
		/// 줄바꿈 간격(Length)
		/// </summary>
		public int LineFeedPitch
		{
			get { return m_nLineFeedPitch; }
			set
			{
				if (value != m_nLineFeedPitch)
				{
					m_nLineFeedPitch = value;
					NotifyPropertyChanged("LineFeedPitch");
				}
			}
		}

		/// <summary>
		/// 줄바꿈 문자수(Chars)
		/// </summary>
		public int LineFeedCharNumber
		{
			get { return m_nLineFeedCharNumber; }
			set
			{
				if (value != m_nLineFeedCharNumber)
				{
					m_nLineFeedCharNumber = value;
					NotifyPropertyChanged("LineFeedCharNumber");
				}
			}
		}
		
		/// <summary>
		/// 줄바꿈 간격(Length)
		/// </summary>
		public int LineFeedCharLength
		{
			get { return m_nLineFeedCharLength; }
			set
			{
				if (value != m_nLineFeedCharLength)
				{
					m_nLineFeedCharLength = value;
					NotifyPropertyChanged("LineFeedCharLength");
				}
			}
		}

		/// <summary>
		/// 줄바꿈 글자
		/// </summary>
		public string LineFeedString
		{
			get { return m_sLineFeedString; }
			set
			{
				if (value != m_sLineFeedString)
				{
					m_sLineFeedString = value;
					NotifyPropertyChanged("LineFeedString");
				}
			}
		}

		/// <summary>
		/// MLV5 Font XML 데이터 Serialization 시 MLV6 Ver1 대응 여부
		///		주) 프리셋 인쇄 시, Serialization.Serialize(m_instance, filePath) -> Generator.cs 에서 처리
		///		주) 프리셋 인쇄 시, Serialization.SerializeToPacket(m_instance, save); -> Protocol.cs 에서 처리
		///		주) 통합 시작 시, Serialization.SerializeToPacket(m_instance, save); -> Transmitter.cs 에서 처리
		///		주) 통합 시작 시, Serialization.SerializeToString(m_instance); -> Transmitter.cs 에서 처리
		///		주) 그 외, Serialization.Serialize(m_instance, filePath) -> File 구조체 참조 - ML(PP), XT(PP, 통합-경로기억장치, 통합-EDIT, .settings)
		///			Properties.Settings.Default.PrinterFontSettings = Serialization.SerializeToString(m_instance); -> Main.xaml.cs (통합)
		///			Properties.Settings.Default.PrinterFontSettings = Serialization.SerializeToString(m_instance); -> Main.xaml.cs (ML,  PP, XT)
		///			Properties.Settings.Default.PrinterFontSettings = Serialization.SerializeToString(m_instance); -> Main.xaml.cs (Import Project 에러 시)
		///			Properties.Settings.Default.PrinterFontSettings = Serialization.SerializeToString(m_instance); -> Main.xaml.cs (Sample 프로젝트)
		/// </summary>
		[XmlIgnore]
		public bool IsIgnoreSerializationMLV6Ver1
		{
			get { return m_bIsIgnoreSerializationMLV6Ver1; }
			set
			{
				if (value != m_bIsIgnoreSerializationMLV6Ver1)
				{
					m_bIsIgnoreSerializationMLV6Ver1 = value;
					NotifyPropertyChanged("IsIgnoreSerializationMLV6Ver1");
				}
			}
		}
		#endregion

		/// <summary>
		/// clone 처리 메소드
		/// </summary>
		/// <returns></returns>
		public override object Clone()
		{
			// Fields are assigned directly, so the copy raises no change notifications, except for
			// IsProportional, which goes through its setter. IsIgnoreSerializationMLV6Ver1 is not
			// copied, so the clone starts with it false.
			return new PrinterFontSettings
			{
				m_sFontName = this.FontName,
				m_nFontHeight = this.FontHeight,
				m_nFontWidth = this.FontWidth,
				m_nFontOutlineHeight = this.FontOutlineHeight,
				m_nFontOutlineWidth = this.FontOutlineWidth,
				m_eOutlineShape = this.OutlineShape,
				m_bIsBold = this.IsBold,
				m_bIsItalic = this.IsItalic,
				m_bIsSmoothing = this.IsSmoothing,
				IsProportional = this.IsProportional,
				m_bIsVertical = this.IsVertical,
				m_bIsLineFeed = this.IsLineFeed,
				m_eCharPitchType = this.CharPitchType,
				m_nFixedPitch = this.FixedPitch,
				m_nLineFeedPitch = this.LineFeedPitch,
				m_nLineFeedCharNumber = this.LineFeedCharNumber,
				m_nLineFeedCharLength = this.LineFeedCharLength,
				m_sLineFeedString = this.LineFeedString,
			};
		}

		/// <summary>
		/// Only dot-based values are rescaled. FontHeight and FontWidth are multipliers and stay
		/// unchanged. Each result passes through the property setters, so changed values notify,
		/// and an outline size that converts to 0 keeps its old value.
		/// </summary>
		public void ExchangeDpm(double nOldDpm, double nNewDpm)
		{
			FontOutlineHeight = Library.ExchangeDpm(FontOutlineHeight, nOldDpm, nNewDpm);
			FontOutlineWidth = Library.ExchangeDpm(FontOutlineWidth, nOldDpm, nNewDpm);

			FixedPitch = Library.ExchangeDpm(FixedPitch, nOldDpm, nNewDpm);
			LineFeedPitch = Library.ExchangeDpm(LineFeedPitch, nOldDpm, nNewDpm);
			LineFeedCharLength = Library.ExchangeDpm(LineFeedCharLength, nOldDpm, nNewDpm);
		}

		#region 폰트 폭
		/// <summary>
		/// 폰트 실제 폭을 리턴
		/// </summary>
		/// <param name="oFont"></param>
		/// <returns></returns>
		public int GetVerticalFontRealWidth(Font oFont)
		{
			int nFontWidth = 0;
			int nOneFontCharWidth = 0;

			// When the font item is not a PrinterFont, the per-character width stays 0, and
			// bitmap-type fonts then return 0.
			PrinterFont oPrinterFont = oFont.Item as PrinterFont;
			if (oPrinterFont != null)
			{
				nOneFontCharWidth = oPrinterFont.Width;
				// A Kanji item's width is halved here and doubled again below. Integer division
				// drops an odd dot, for example a width of 25 becomes 12, then 12 * 2 * FontWidth.
				if (oFont.FontBasic.Type == EnumFontTypes.Kanji)
					nOneFontCharWidth = nOneFontCharWidth / 2;
			}

			// Internal, OCR-A, OCR-B and Kanji fonts scale by the FontWidth multiplier. All other
			// types use FontOutlineWidth, which is already in dots.
			if (oFont.FontBasic.Type == EnumFontTypes.Ank ||
				oFont.FontBasic.Type == EnumFontTypes.OcrA ||
				oFont.FontBasic.Type == EnumFontTypes.OcrB ||
				oFont.FontBasic.Type == EnumFontTypes.Kanji)
			{
				if (oFont.FontBasic.Type != EnumFontTypes.Kanji)
					nFontWidth = nOneFontCharWidth * FontWidth;
				else
					nFontWidth = nOneFontCharWidth * 2 * FontWidth;
			}
			else
			{
				// Here the outline width is returned as is, not multiplied by FontWidth.
				nFontWidth = FontOutlineWidth;
			}
			return nFontWidth;
		}
		#endregion

		#region IsUseScalableFont, IsUsePCLWindowsJapanFontType 한 함수로 통합
		/// <summary>
		/// 다국어, 스케일러블 폰트 여부 리턴
		/// </summary>
		/// <param name="sFontName"></param>
		/// <returns></returns>
		public bool IsMultilingualOrScalableFont(string sFontName)
		{
			// Returns false when there is no printer or no font list.
			if (Manager.Design != null && Manager.Design.PrinterInfo != null && Manager.Design.PrinterInfo.Fonts != null && Manager.Design.PrinterInfo.Fonts.Count() > 0)
			{
				foreach (var oFonts in Manager.Design.PrinterInfo.Fonts)
				{
					// Only the first font whose model matches decides the result. Later fonts with
					// the same model are never checked.
					if (oFonts.FontBasic.Model == sFontName)
					{
						if (oFonts.IsMultilingualFont == true || oFonts.IsScalableFont == true)
							return true;
						else
							break;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// 타겟 폰트 유형 리턴
		/// </summary>
		/// <param name="sFontName"></param>
		/// <param name="eFontTypes"></param>
		/// <returns></returns>
		public bool IsTargerFontType(string sFontName, EnumFontTypes eFontTypes)
		{
			// Returns false when there is no printer, no font list, or no font with this model.
			if (Manager.Design != null && Manager.Design.PrinterInfo != null && Manager.Design.PrinterInfo.Fonts != null && Manager.Design.PrinterInfo.Fonts.Count() > 0)
			{
				foreach (var oFonts in Manager.Design.PrinterInfo.Fonts)
				{
					// The first model match decides, even if a later font with the same model has
					// the requested type.
					if (oFonts.FontBasic.Model == sFontName)
					{
						return (oFonts.FontBasic.Type == eFontTypes);
					}
				}
			}
			return false;
		}
		#endregion

		/// <summary>
		/// Printer 폰트 Compatible 이름 리턴
		/// </summary>
		/// <returns></returns>
		public string GetPrinterFontCompatible()
		{
			// Returns an empty string when there is no printer or font list.
			if (Manager.Design != null && Manager.Design.PrinterInfo != null && Manager.Design.PrinterInfo.Fonts != null && Manager.Design.PrinterInfo.Fonts.Count() > 0)
			{
				foreach (var oFonts in Manager.Design.PrinterInfo.Fonts)
				{
					// Returns the first font in the printer's order that is neither multilingual
					// nor scalable, or an empty string if every font is one of those.
					if (oFonts.IsMultilingualFont == false &&
						oFonts.IsScalableFont == false)
						return oFonts.FontBasic.Model;
				}
			}
			return string.Empty;
		}

	}
}
