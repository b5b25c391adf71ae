/*
 * Converts a deserialized .im intermediate file into an MLFile. Settings are copied field by field
 * and checked against fixed lists of accepted values and against the selected printer's
 * capabilities. Load fills m_oFormatIntermediateFile; the ConvertTo*, ConvertInputSettings and
 * CreateUpdateHistory methods then read it and write into m_oMLFile, whose sub-settings objects
 * must already exist. A recoverable mismatch is replaced by a default, and a localized warning is
 * added to m_oLogs, which callers read through ExistLogs and ConvertedLogs. An unsupported printer
 * model or a DPM mismatch throws and ends the design conversion, while a bad design object is
 * logged and dropped so the others still convert.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Windows.Media.Imaging;
using System.Xml;

using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.Printer;
using DesignObjectBase = TELRIVIA.MLV5.IMConvert.File.Data.DesignObjects.DesignObjectBase;
using FormatIntermediateFile = TELRIVIA.MLV5.IMConvert.File.Data.FormatIntermediateFile;
using Text = TELRIVIA.MLV5.Common.Design.Data.Text;
using Line = TELRIVIA.MLV5.Common.Design.Data.Line;
using Rectangle = TELRIVIA.MLV5.Common.Design.Data.Rectangle;
using Triangle = TELRIVIA.MLV5.Common.Design.Data.Triangle;
using Circle = TELRIVIA.MLV5.Common.Design.Data.Circle;
using WindowsFontSettings = TELRIVIA.MLV5.Common.Design.Data.WindowsFontSettings;
using EnumEntryMethod = TELRIVIA.MLV5.Common.Design.EnumEntryMethod;
using EnumOperationMode = TELRIVIA.MLV5.Common.App.EnumOperationMode;
using Library = TELRIVIA.MLV5.Common.File.Library;

namespace TELRIVIA.MLV5.IMConvert.File
{
	/// <summary>
	/// .imファイルをMLファイルに変換するためのクラスです。
	/// </summary>
	public partial class ConvertToMLFile
	{

		#region フィールドの定義
		/// <summary>
		/// デザインオブジェクトを変換時に利用するDictionaryクラスです。
		/// </summary>
		private readonly Dictionary<Type, Func<DesignObjectBase, DesignObject>> m_DesignObjectConverters;

		/// <summary>
		/// 変換前の.imファイルの情報を保持するクラスです。
		/// </summary>
		private FormatIntermediateFile m_oFormatIntermediateFile;

		/// <summary>
		/// 変換後のMLファイルの情報を保持するクラスです。
		/// </summary>
		private MLFile m_oMLFile;

		/// <summary>
		/// 変換時に利用するプリンタモデル名を格納します。
		/// </summary>
		private readonly string[] m_oSupportedPrinters;

		/// <summary>
		/// .imファイルに記述されているプリンタ情報です。
		/// </summary>
		private Common.Printer.Printer m_oPrinter;

		/// <summary>
		/// 変換中に発生した警告を格納するList型のオブジェクトです。
		/// </summary>
		/// <remarks>条件に合わない場合にはデフォルト値を設定するため、警告メッセージを作成します。</remarks>
		private List<string> m_oLogs = new List<string>();

		/// <summary>
		/// シートサイズを差し替えたかどうかの判定値を取得します。
		/// </summary>
		private bool m_bIsSheetSizeChanged;
		#endregion


		#region コンストラクタ
		/// <summary>
		/// .imファイルをMLファイルに変換するオブジェクトを初期化します。
		/// </summary>
		public ConvertToMLFile()
		{
			// コンバータの初期化
			m_DesignObjectConverters = new Dictionary<Type, Func<DesignObjectBase, DesignObject>>
			{
				{typeof(Data.DesignObjects.Text), ConvertToText},
				{typeof(Data.DesignObjects.Barcode), ConvertToBarcode},
				{typeof(Data.DesignObjects.TwoDimensionCode), ConvertToTwoDimensionCode},
				{typeof(Data.DesignObjects.Graphic), ConvertToGraphic},
				{typeof(Data.DesignObjects.Line), ConvertToLine},
				{typeof(Data.DesignObjects.Rectangle), ConvertToRectangle},
				{typeof(Data.DesignObjects.Triangle), ConvertToTriangle},
				{typeof(Data.DesignObjects.Circle), ConvertToCircle},
				{typeof(Data.DesignObjects.Reverse), ConvertToReverse},
				{typeof(Data.DesignObjects.RedArea), ConvertToRedArea},
			};
			// The accepted model names are compared by exact, case-sensitive string equality in
			// GetPrinterInfo, so a model name must match one of these entries character for
			// character.
			m_oSupportedPrinters = GetSupportedPrinters();
		}
		#endregion


		#region プロパティの定義
		/// <summary>
		/// 変換後のMLファイルの情報を格納したMLFileを取得します。
		/// </summary>
		public MLFile ConvertedMLFile
		{
			// Returns the live MLFile object that the converters filled in, not a copy, so reading
			// it before conversion finishes shows a partly filled file.
			get { return m_oMLFile; }
		}

		/// <summary>
		/// 変換時のログが存在するかどうかを取得します。
		/// </summary>
		public bool ExistLogs
		{
			// True once any converter has added a warning; the null check only matters if the list
			// field were replaced, since the initializer creates it empty.
			get { return (m_oLogs != null && m_oLogs.Any()); }
		}

		/// <summary>
		/// 変換時のログを取得します。
		/// </summary>
		public List<string> ConvertedLogs
		{
			// Returns the same list instance the converters append to, so entries added by a later
			// conversion appear in a list the caller already holds.
			get { return m_oLogs; }
		}
		#endregion


		#region メソッドの定義
		/// <summary>
		/// .imファイルのストリームを利用して、
		/// 指定されたファイルのロードを行います。
		/// </summary>
		/// <param name="oFileStream">.imファイルのストリーム</param>
		public void Load(FileStream oFileStream)
		{
			// The reader starts at the stream's current position; the caller keeps ownership of
			// the stream and must close it.
			XmlReader oXmlReader = XmlReader.Create(oFileStream);
			// XmlSerializer throws InvalidOperationException when the XML is malformed or its root
			// does not match FormatIntermediateFile, so a bad file fails here before any
			// conversion runs.
			System.Xml.Serialization.XmlSerializer oSerializer =
				new System.Xml.Serialization.XmlSerializer(typeof(FormatIntermediateFile));
			// Replaces any previously loaded file, so every later ConvertTo* call reads from the
			// most recent Load.
			m_oFormatIntermediateFile = oSerializer.Deserialize(oXmlReader) as FormatIntermediateFile;
		}

		/// <summary>
		/// Fatal variant: the caller builds the exception, and its message, before the check runs,
		/// and the check throws it only on a mismatch. A null value throws NullReferenceException
		/// from Equals instead.
		/// </summary>
		private T IsValid<T>(T value, T validValue, Exception exception)
		{
			if (value.Equals(validValue) == false) throw exception;
			return value;
		}

		/// <summary>
		/// Non-generic string variant, which calls with three string arguments bind to. The
		/// comparison ignores case, so "relative" against "Relative" passes and keeps the original
		/// spelling. Any other value is logged and replaced.
		/// </summary>
		private string IsValid(string value, string validValue, string message)
		{
			if (string.Compare(value, validValue, StringComparison.InvariantCultureIgnoreCase) != 0)
			{
				this.m_oLogs.Add(message);
				value = validValue;
			}

			return value;
		}

		/// <summary>
		/// Recoverable variant: a value that differs from the single accepted value is logged and
		/// replaced by that value, so the result always equals validValue.
		/// </summary>
		private T IsValid<T>(T value, T validValue, string message)
		{
			if (value.Equals(validValue) == false)
			{
				this.m_oLogs.Add(message);
				value = validValue;
			}
			return value;
		}

		/// <summary>
		/// Recoverable list variant. The first array element is the fallback, so the order of each
		/// caller's array decides the default. For example, a sensor type outside {GapLabel,
		/// IMarkLabel} becomes GapLabel and adds one warning.
		/// </summary>
		private T IsValid<T>(T value, T[] validValue, string message)
		{
			if (validValue.Contains(value) == false)
			{
				this.m_oLogs.Add(message);
				// An empty validValue array would fail here with IndexOutOfRangeException, because
				// the fallback is taken from the first element.
				value = validValue[0];
			}
			return value;
		}

		/// <summary>
		/// Fatal list variant used for settings that have no safe default, such as symbol types,
		/// graphic entry methods and circle arcs. The object converters catch the ArgumentException
		/// and drop the object.
		/// </summary>
		private T IsValid<T>(T value, T[] validValue, Exception exception)
		{
			if (validValue.Contains(value) == false) throw exception;
			return value;
		}

		#region FileInfoSettings
		/// <summary>
		/// Copies title, comment and user name unchanged into the MLFile's existing
		/// FileInfoSettings object. CreateUpdateHistory reads these fields later, so this must run
		/// before it.
		/// </summary>
		private void ConvertToFileInfoSettings()
		{
			FileInfoSettings src = this.m_oFormatIntermediateFile.FileInfoSettings;
			FileInfoSettings dst = this.m_oMLFile.FileInfoSettings;

			dst.Title = src.Title;
			dst.Comment = src.Comment;
			dst.UserName = src.UserName;
			// Only EnumPathType.Relative is accepted; any other path type is logged and reset to Relative.
			dst.PathType = this.IsValid(src.PathType, EnumPathType.Relative, MLV5.IMConvert.Manager.Convert.GetString("ConverterError.InvalidPathType"));
		}
		#endregion FileInfoSettings

		#region DesignSettings
		/// <summary>
		/// Converts the design part in a fixed order. The printer is resolved and the DPM checked
		/// first, because the print detail checks use m_oPrinter, and the settings constructors and
		/// barcode font defaults read the PrinterDpm assigned here.
		/// </summary>
		private void ConvertToDesignSettings()
		{
			Data.DesignSettings src = this.m_oFormatIntermediateFile.DesignSettings;
			DesignSettings dst = this.m_oMLFile.DesignSettings;

			// Throws ArgumentException for an unsupported or unregistered model; nothing catches
			// it in this method, so the remaining design settings are left unconverted.
			this.GetPrinterInfo(src.PrinterModel);
			// The layout DPM must match the printer's own DPM within 0.01, otherwise DoValidateDpm
			// throws.
			double printerDpm = this.m_oPrinter.PrinterInfo.Device.Dpm;
			DoValidateDpm(src.PrinterDpm, printerDpm);

			// PrinterDpm is assigned before the ConvertTo* calls below, because
			// ConvertToPrintDetailSettings, ConvertToMultipleSettings and
			// ConvertToCharDescriptionFontSettings read it from m_oMLFile.
			dst.PrinterModel = src.PrinterModel;
			dst.PrinterDpm = src.PrinterDpm;
			// Duplex capability comes from the resolved printer, not from the .im file.
			dst.PrinterBothSide = this.m_oPrinter.PrinterInfo.Device.BothSide;

			// Print detail settings must follow GetPrinterInfo, because the speed and depth checks
			// compare against the printer's supported lists.
			ConvertToPrintDetailSettings();
			ConvertToSheetSettings();
			ConvertToMultipleSettings();
			// Per-object failures inside the front layout are logged and skipped, not thrown, so
			// this step completes even when some objects are dropped.
			dst.FrontSettings = ConvertToDesignObjectSettings(src.FrontSettings);
			dst.CoordinateUnit = src.CoordinateUnit;
			ConvertToDisplaySettings();
		}

		/// <summary>
		/// Succeeds only if the model is in the accepted list and the printer manager returns a
		/// non-null entry for it; in every other case it throws ArgumentException and leaves
		/// m_oPrinter unchanged.
		/// </summary>
		private void GetPrinterInfo(string sModelName)
		{
			// The model name must first pass the fixed list check, so a printer the manager knows
			// but the list omits is still rejected.
			if (m_oSupportedPrinters.Contains(sModelName))
			{
				Common.Printer.Printer oPrinter = MLV5.IMConvert.Manager.Printer.Printers[sModelName];
				if (oPrinter != null)
				{
					this.m_oPrinter = oPrinter;
					return;
				}
			}
			// Reached both for names outside the list and for listed names with a null registry
			// entry; both cases raise the same localized message.
			throw new ArgumentException(MLV5.IMConvert.Manager.Convert.GetString("ConverterError.NotFoundPrinterModel"));
		}

		/// <summary>
		/// サポートしているプリンタモデル名を取得します。
		/// </summary>
		/// <returns>プリンタモデル名</returns>
		private string[] GetSupportedPrinters()
		{
			// A new array is built per call; the constructor calls this once and caches the result
			// in m_oSupportedPrinters.
			return new[]
			{
				"Lesprit8",
				"Lesprit12",
				"Lesprit408v",
				"Lesprit412v",
				"MR400e",
				"MR410e",
				"MT400e",
				"MT410e",
				"BF408R",
				"BF412R",
				"M-48Pro8",
				"M-48Pro12",
				"M-48Pro24",
				"SR408",
				"SR412",
				"SR424",
				"SG408R",
				"SG412R",
				"SG424R",
				"EV208R",
				"EV212R",
				"SG408R-ex",
				"SG412R-ex",
				"SG424R-ex",
				"CL4NX-J 08",
				"CL4NX-J 12",
				"CL4NX-J 24"
			};
		}

		/// <summary>
		/// 変換情報のDPMと指定されたプリンタのDPMが一致しない場合には
		/// 例外を投げる。
		/// </summary>
		/// <param name="nLayoutDpm">対象データのDPM</param>
		/// <param name="nPrinterDpm">対象プリンタのDPM</param>
		private void DoValidateDpm(double nLayoutDpm, double nPrinterDpm)
		{
			// The tolerance absorbs rounding in stored doubles. For example, layout 8.0 and
			// printer 8.005 differ by 0.005 and pass, while 8 and 12 differ by 4 and throw.
			if (Math.Abs((nLayoutDpm - nPrinterDpm)) < 0.01) return;
			throw new ArgumentException(MLV5.IMConvert.Manager.Convert.GetString("ConverterError.NotEqualPrinterDpm"));
		}

		#region SheetSettings
		/// <summary>
		/// Writes into the MLFile's existing SheetSettings object. Only the type ID and sensor type
		/// are validated; width and height are copied as they are.
		/// </summary>
		private void ConvertToSheetSettings()
		{
			SheetSettings src = this.m_oFormatIntermediateFile.DesignSettings.SheetSettings;
			SheetSettings dst = this.m_oMLFile.DesignSettings.SheetSettings;

			// Only sheet type 0 is accepted; any other ID is logged and reset to 0.
			dst.SheetTypeID = this.IsValid(src.SheetTypeID, 0, MLV5.IMConvert.Manager.Convert.GetString("ConverterError.InvalidSheetTypeID"));

			// GapLabel comes first in the list, so an unsupported sensor type falls back to GapLabel.
			dst.SensorType = this.IsValid(src.SensorType, new EnumSensorTypes[] {EnumSensorTypes.GapLabel, EnumSensorTypes.IMarkLabel }, MLV5.IMConvert.Manager.Convert.GetString("ConverterError.InvalidSensorType"));

			// The sheet dimensions are copied without range checks.
			dst.SheetWidth = src.SheetWidth;
			dst.SheetHeight = src.SheetHeight;
		}
		#endregion SheetSettings

		#region MultipleSettings
		/// <summary>
		/// Replaces the MLFile's MultipleSettings with a new instance built for the current
		/// PrinterDpm, then copies the layout fields into it.
		/// </summary>
		private void ConvertToMultipleSettings()
		{
			Data.MultipleSettings src = this.m_oFormatIntermediateFile.DesignSettings.MultipleSettings;
			// The new instance is attached to the MLFile before its fields are filled, so the
			// MLFile and dst refer to the same object.
			MultipleSettings dst = new MultipleSettings(this.m_oMLFile.DesignSettings.PrinterDpm);
			this.m_oMLFile.DesignSettings.MultipleSettings = dst;

			dst.IsMultiple = src.IsMultiple;
			dst.Orientation = src.Orientation;
			dst.Arrangement = src.Arrangement;

			dst.SheetWidth = src.SheetWidth;
			dst.SheetHeight = src.SheetHeight;

			// Negative gaps are clamped to zero before assignment.
			dst.GapWidth = ConvertToMultipleGap(src.GapWidth);
			dst.GapHeight = ConvertToMultipleGap(src.GapHeight);

			dst.HorizontalNumber = src.HorizontalNumber;
			dst.VerticalNumber = src.VerticalNumber;
		}

		/// <summary>
		/// Clamps a gap to a minimum of zero: -5 becomes 0, and 3 stays 3.
		/// </summary>
		private int ConvertToMultipleGap(int nGap)
		{
			if (nGap < 0) return 0;
			return nGap;
		}
		#endregion MultipleSettings

		#region PrintDetailSettings
		/// <summary>
		/// Builds new PrintDetailSettings for the current DPM, copies the source values and
		/// validates them against the printer. Each validation runs right after its fields are
		/// copied, because it reads them back from the MLFile's object.
		/// </summary>
		private void ConvertToPrintDetailSettings()
		{
			Data.PrintDetailSettings src = this.m_oFormatIntermediateFile.DesignSettings.PrintDetailSettings;
			// The object is attached to the MLFile before the validators run, because
			// DoValidatePrintSpeed and DoValidatePrintDepth read it through m_oMLFile, not through
			// a parameter.
			PrintDetailSettings dst = new PrintDetailSettings(this.m_oMLFile.DesignSettings.PrinterDpm);

			this.m_oMLFile.DesignSettings.PrintDetailSettings = dst;
			dst.HasSpeed = src.HasSpeed;
			dst.Speed = src.Speed;
			// Speed and HasSpeed must already be copied, because the check clears an unsupported
			// speed and may switch HasSpeed off.
			DoValidatePrintSpeed();
			dst.HasDepth = src.HasDepth;
			dst.Depth = src.Depth;
			dst.DepthRange = src.DepthRange;
			// Depth, DepthRange and HasDepth must already be copied for the same reason.
			DoValidatePrintDepth();
			dst.OffsetV = src.OffsetV;
			dst.OffsetH = src.OffsetH;
			dst.LabelGapV = src.LabelGapV;
			dst.LabelGapL = src.LabelGapL;
			dst.LabelGapR = src.LabelGapR;

			dst.SheetDirection = src.SheetDirection;
		}

		/// <summary>
		/// Keeps the speed only if the printer supports speed selection and lists exactly this
		/// speed string. Otherwise the speed is cleared, and a warning is added only when HasSpeed
		/// was on, so an unused invalid speed is cleared silently.
		/// </summary>
		private void DoValidatePrintSpeed()
		{
			PrintDetailSettings oDestinationSettings = m_oMLFile.DesignSettings.PrintDetailSettings;

			bool speedisEnabled = false;
			// When the printer has no speed support, the list is not consulted and the speed is
			// treated as invalid.
			if (m_oPrinter.PrinterInfo.SpeedSupport)
			{
				speedisEnabled = m_oPrinter.PrinterInfo.Speeds.Where(oSpeed =>
				oSpeed.Speed == oDestinationSettings.Speed).Any();
			}
			// An empty Speed is the marker for no usable speed, whether or not HasSpeed was set.
			if (speedisEnabled == false)
			{
				oDestinationSettings.Speed = string.Empty;
				if (oDestinationSettings.HasSpeed)
				{
					oDestinationSettings.HasSpeed = false;
					m_oLogs.Add(MLV5.IMConvert.Manager.Convert.GetString("ConverterError.DisablePrintSpeed"));
				}
			}
		}

		/// <summary>
		/// Depth and depth range are checked separately, and each invalid value is cleared on its
		/// own. HasDepth is switched off, with one warning, if either check fails, so a valid depth
		/// with an invalid range still disables depth.
		/// </summary>
		private void DoValidatePrintDepth()
		{
			PrintDetailSettings oDestinationSettings = m_oMLFile.DesignSettings.PrintDetailSettings;

			bool depthisEnabled = false;
			if (m_oPrinter.PrinterInfo.DepthSupport)
			{
				depthisEnabled = m_oPrinter.PrinterInfo.Depths.Where(oDepth =>
				oDepth.Depth == oDestinationSettings.Depth).Any();
			}
			// Only the depth value is cleared here; the range is judged separately below.
			if (depthisEnabled == false)
			{
				oDestinationSettings.Depth = string.Empty;
			}

			// Printers without range support always fail this check, which clears the range and
			// disables depth if HasDepth was on.
			bool rangeisEnabled = false;
			if (m_oPrinter.PrinterInfo.DepthRangeSupport)
			{
				rangeisEnabled = m_oPrinter.PrinterInfo.DepthRanges.Where(oDepthRange =>
				oDepthRange.Range == oDestinationSettings.DepthRange).Any();
			}
			if (rangeisEnabled == false)
			{
				oDestinationSettings.DepthRange = string.Empty;
			}

			// At most one warning is added, even when both the depth and the range are invalid.
			if (depthisEnabled == false || rangeisEnabled == false)
			{
				if (oDestinationSettings.HasDepth)
				{
					oDestinationSettings.HasDepth = false;
					m_oLogs.Add(MLV5.IMConvert.Manager.Convert.GetString("ConverterError.DisablePrintDepth"));
				}
			}
		}
		#endregion PrintDetailSettings

		#region DesignObjectSettings
		/// <summary>
		/// Builds a new settings object holding the converted design objects in source order. A
		/// null source or null object list yields an empty object rather than an error.
		/// </summary>
		private DesignObjectSettings ConvertToDesignObjectSettings(Data.DesignObjectSettings oSourceSettings)
		{
			DesignObjectSettings setting = new DesignObjectSettings();
			// Returns the empty settings so callers never receive null.
			if (oSourceSettings == null || oSourceSettings.DesignObjects == null) return setting;

			// The converter is chosen by the object's exact runtime type, so a subclass of a
			// registered type is not matched and is reported as undefined.
			foreach (DesignObjectBase designObject in oSourceSettings.DesignObjects)
			{
				//設定変換
				if (this.m_DesignObjectConverters.TryGetValue(designObject.GetType(), out var designObjectConverter))
				{
					try
					{
						// A converter returns null after it has already logged a fatal validation
						// failure, so the null is skipped here without a second warning.
						var val = designObjectConverter(designObject);
						// Objects that fail validation are simply omitted, so the output can hold
						// fewer objects than the source.
						if (val != null)
						{
							setting.DesignObjects.Add(val);
						}
					}
					catch (Exception exception)
					{
						// Any exception from a converter, such as an invalid cast or a missing
						// nested setting, is passed to the application handler. It is then logged
						// with the object's name and message, and the loop continues with the next
						// object.
						MLV5.IMConvert.Manager.App.HandleException(exception, false);
						//警告メッセージを保持
						this.m_oLogs.Add(MLV5.IMConvert.Manager.Convert.GetString("ConverterError.UnexpectedExceptionDesignObject",
							designObject.Name, exception.Message));
					}
				}
				else
				{
					//警告メッセージを保持
					this.m_oLogs.Add(MLV5.IMConvert.Manager.Convert.GetString("ConverterError.NotDefinedDesignObject", designObject.Name));
				}
			}
			// Returned even when every object failed, so the layout may end up empty.
			return setting;
		}

		/// <summary>
		/// Builds the localized caption that combines a type label with the object name for warning
		/// messages. A type outside the listed cases throws ArgumentException, which propagates out
		/// of whatever message is being built.
		/// </summary>
		private string GetDesignObjectCaption(EnumObjectType eObjectType, string sName)
		{
			string sObjectTypeName = null;

			switch (eObjectType)
			{
				case EnumObjectType.Text:
					sObjectTypeName = MLV5.IMConvert.Manager.Convert.GetString("DesignObject.Text");
					break;

				case EnumObjectType.Barcode:
					sObjectTypeName = MLV5.IMConvert.Manager.Convert.GetString("DesignObject.Barcode");
					break;

				case EnumObjectType.TwoDimensionCode:
					sObjectTypeName = MLV5.IMConvert.Manager.Convert.GetString("DesignObject.TwoDimensionCode");
					break;

				case EnumObjectType.CompositeSymbol:
					sObjectTypeName = MLV5.IMConvert.Manager.Convert.GetString("DesignObject.CompositeSymbol");
					break;

				case EnumObjectType.Graphic:
					sObjectTypeName = MLV5.IMConvert.Manager.Convert.GetString("DesignObject.Graphic");
					break;

				case EnumObjectType.Line:
					sObjectTypeName = MLV5.IMConvert.Manager.Convert.GetString("DesignObject.Line");
					break;

				case EnumObjectType.Rectangle:
					sObjectTypeName = MLV5.IMConvert.Manager.Convert.GetString("DesignObject.Rectangle");
					break;

				case EnumObjectType.Triangle:
					sObjectTypeName = MLV5.IMConvert.Manager.Convert.GetString("DesignObject.Triangle");
					break;

				case EnumObjectType.Circle:
					sObjectTypeName = MLV5.IMConvert.Manager.Convert.GetString("DesignObject.Circle");
					break;

				case EnumObjectType.AutoShape:
					sObjectTypeName = MLV5.IMConvert.Manager.Convert.GetString("DesignObject.AutoShape");
					break;

				case EnumObjectType.Table:
					sObjectTypeName = MLV5.IMConvert.Manager.Convert.GetString("DesignObject.Table");
					break;

				case EnumObjectType.Reverse:
					sObjectTypeName = MLV5.IMConvert.Manager.Convert.GetString("DesignObject.Reverse");
					break;

				case EnumObjectType.RedArea:
					sObjectTypeName = MLV5.IMConvert.Manager.Convert.GetString("DesignObject.RedArea");
					break;

				case EnumObjectType.Command:
					sObjectTypeName = MLV5.IMConvert.Manager.Convert.GetString("DesignObject.Command");
					break;

				case EnumObjectType.Rfid:
					sObjectTypeName = MLV5.IMConvert.Manager.Convert.GetString("DesignObject.Rfid");
					break;

				default:
					// Callers build their messages with this caption before they validate, so an
					// unlisted type fails here even when the value being checked is valid.
					throw new ArgumentException();
			}

			// The caption format itself comes from the localized resource, with the type label and
			// object name as its arguments.
			return MLV5.IMConvert.Manager.Convert.GetString("DesignObject.Caption", sObjectTypeName, sName);
		}

		private EnumPrintMode ConvertToPrintMode(EnumObjectType eObjectType, string sObjectName, EnumPrintMode ePrintMode)
		{
			// Print comes first, so an unsupported print mode falls back to Print with a
			// warning.
			return this.IsValid(ePrintMode, new EnumPrintMode[] {EnumPrintMode.Print, EnumPrintMode.Condition}, 
				MLV5.IMConvert.Manager.Convert.GetString("ConverterError.InvalidPrintModeDesignObject",
				GetDesignObjectCaption(eObjectType, sObjectName)));
		}
		
		/// <summary>
		/// Copies a text object field by field. Only the print mode is validated here, and the font
		/// goes through ConvertToWindowsFontSettings.
		/// </summary>
		private Text ConvertToText(DesignObjectBase designObject)
		{
			Data.DesignObjects.Text source = (Data.DesignObjects.Text)designObject;
			// Explicit cast: a source whose font settings are not Windows font settings throws
			// InvalidCastException, which ConvertToDesignObjectSettings catches, so the whole text
			// object is dropped.
			Data.DesignObjects.WindowsFontSettings source_fonts = (Data.DesignObjects.WindowsFontSettings)source.FontTypeSettings;

			Text dest = new Text();

			dest.Name = source.Name;
			dest.X = source.X;
			dest.Y = source.Y;
			dest.Rotation = source.Rotation;
			dest.PrintColor = source.PrintColor;
			// dest.Name is set first, because ConvertToPrintMode puts it into the warning caption.
			dest.PrintMode = ConvertToPrintMode(dest.ObjectType, dest.Name, source.PrintMode);
			dest.PasteText = source.PasteText;
			// A null font settings object reaches the converter as null and fails there when its
			// fields are read.
			dest.FontTypeSettings = this.ConvertToWindowsFontSettings(dest.Name, source_fonts);
			dest.HasAreaDefinition = source.HasAreaDefinition;
			dest.AreaSizeHeight = source.AreaSizeHeight;
			dest.AreaSizeWidth = source.AreaSizeWidth;
			dest.AreaVerticalAlignment = source.AreaVerticalAlignment;
			dest.AreaHorizontalAlignment = source.AreaHorizontalAlignment;
			dest.CharControl = source.CharControl;
			dest.BorderLineType = source.BorderLineType;
			dest.BorderThickness = source.BorderThickness;

			return dest;
		}

		/// <summary>
		/// Starts from the default Windows font instance, copies the size and style flags, then
		/// resolves the typeface from the stored Win32 family name and the bold and italic flags.
		/// </summary>
		private WindowsFontSettings ConvertToWindowsFontSettings(string name, Data.DesignObjects.WindowsFontSettings fts)
		{
			// Fields not copied below keep their default values.
			WindowsFontSettings oSettings = WindowsFontSettings.CreateDefaultDataInstance();

			oSettings.FontHeight = fts.FontHeight;
			oSettings.FontWidth = fts.FontWidth;
			oSettings.IsAutoFontWidth = fts.IsAutoFontWidth;
			oSettings.IsUnderLine = fts.IsUnderLine;
			oSettings.IsStrikethrough = fts.IsStrikethrough;
			oSettings.IsVertical = fts.IsVertical;
			oSettings.IsLineFeed = fts.IsLineFeed;
			oSettings.IsSharp = fts.IsSharp;
			oSettings.IsLigature = fts.IsLigature;
			oSettings.FixedPitch = fts.FixedPitch;
			oSettings.LineFeedPitch = fts.LineFeedPitch;
			oSettings.LineFeedCharLength = fts.LineFeedCharLength;
			oSettings.LineFeedSymbol = fts.LineFeedSymbol;
			oSettings.LineFeedableSymbol = fts.LineFeedableSymbol;
			oSettings.Angle = fts.Angle;

			// GdiCharSetよりLib_WinFontFacesのFontSettings型に変換
			TypeFaceItem item = WindowsFontTypeFaces.GetInstance().GetTypeFaceFromWin32Family(
				fts.Win32FamilyName, fts.IsBold, fts.IsItalic, false);
			// An unknown family falls back to the design typeface, and the warning names both the
			// requested family and the substituted one.
			if (item == null)
			{
				// 不正なフォントファミリー名の場合にはデフォルトフォントを設定
				item = WindowsFontTypeFaces.GetInstance().DesignTypeface;

				// 警告メッセージを設定
				this.m_oLogs.Add(MLV5.IMConvert.Manager.Convert.GetString("ConverterError.InvalidWindowsFontNameDesignText",
					this.GetDesignObjectCaption(EnumObjectType.Text, name),
					fts.Win32FamilyName, item.Win32FamilyName));
			}

			// The resolved typeface, or the fallback, replaces the family, style, weight and
			// stretch in one call.
			oSettings.SetFont(item.FontFamilyName, item.FontFamilyNameCulture, item.FontStyle,
				item.FontWeight, item.FontStretch, item.Win32FamilyName, item.Win32FamilyNameCulture, true);

			// Assigned after SetFont, so the source character set is the final value whatever
			// SetFont leaves.
			oSettings.GdiCharSet = fts.GdiCharSet;

			return oSettings;
		}

		/// <summary>
		/// Copies the check digit settings into a new object; the object type and name arguments
		/// are not read.
		/// </summary>
		private CdAutomaticSettings ConvertToCdAutomaticSettings(EnumObjectType eObjectType, string name, CdAutomaticSettings cdas)
		{
			return new CdAutomaticSettings()
				{
					AddType = cdas.AddType,
					Modulus = cdas.Modulus,
					IsComplement = cdas.IsComplement,
					Replace = cdas.Replace,
					Weight = cdas.Weight,
					IsRepeat = cdas.IsRepeat,

				};
		}


		/// <summary>
		/// Creates a barcode from the default instance for its name, then validates the symbol type
		/// (fatal), the add-char description (recoverable) and the print mode before copying the
		/// remaining bar geometry fields.
		/// </summary>
		private Barcode ConvertToBarcode(DesignObjectBase designObject)
		{
			Data.DesignObjects.Barcode source = (Data.DesignObjects.Barcode)designObject;
			// The default instance carries the name, so dest.Name is already set for the captions
			// used in the warnings below.
			Barcode dest = Barcode.CreateDefaultDataInstance(source.Name);

			dest.X = source.X;
			dest.Y = source.Y;
			dest.Rotation = source.Rotation;
			dest.PrintMode = this.ConvertToPrintMode(dest.ObjectType, dest.Name, source.PrintMode);
			dest.PasteData = source.PasteData;

			#region BarcodeType
			// An unsupported symbol type makes the barcode unusable, so the object is logged and
			// dropped by returning null.
			try
			{
				dest.BarcodeType = this.ConvertToBarcodeType(dest.Name, source.BarcodeType);
			}
			catch (ArgumentException exception)
			{
				// コメントと警告メッセージを保持
				MLV5.IMConvert.Manager.App.HandleException(exception, false);
				this.m_oLogs.Add(exception.Message);
				// Null tells ConvertToDesignObjectSettings to omit the object; the warning has
				// already been added here.
				return null;
			}
			#endregion BarcodeType

			// An unsupported description value falls back to the first entry of the supported
			// list, with a warning.
			dest.AddCharDescription = this.ConvertToBarcodeAddCharDescription(dest.Name, source.AddCharDescription);
			// The description settings are converted whatever description mode was chosen; the
			// mode argument is passed but not read.
			dest.CharDescriptionTypeSettings = this.ConvertToCharDescriptionTypeSettings(dest.Name, dest.AddCharDescription, source.CharDescriptionTypeSettings);
			dest.CharDescriptionFontSettings = this.ConvertToCharDescriptionFontSettings(dest.Name, dest.AddCharDescription, source.CharDescriptionFontSettings);

			dest.BarHeight = source.BarHeight;
			dest.Magnification = source.Magnification;
			dest.BarRatio = source.BarRatio;
			dest.NarrowSpace = source.NarrowSpace;
			dest.WideSpace = source.WideSpace;
			dest.NarrowBar = source.NarrowBar;
			dest.WideBar = source.WideBar;
			dest.CharSet = source.CharSet;
			// A null CdAutomaticSettings throws when its fields are read, which drops the barcode
			// through the outer catch.
			dest.CdAutomaticSettings = this.ConvertToCdAutomaticSettings(dest.ObjectType, dest.Name, source.CdAutomaticSettings);
			dest.CheckDigitType = source.CheckDigitType;
			dest.StartChar = source.StartChar;
			dest.StopChar = source.StopChar;
			dest.Segment = source.Segment;

			return dest;
		}

		/// <summary>
		/// The fatal message is built before validation, so it is created even when the symbol type
		/// is accepted.
		/// </summary>
		private EnumSymbolTypes ConvertToBarcodeType(string sObjectName, EnumSymbolTypes eSymbolType)
		{
			// The caption embeds the object name so the warning identifies which barcode was
			// rejected.
			string message_SymbolType_Fatal = MLV5.IMConvert.Manager.Convert.GetString("ConverterError.InvalidSymbolTypeDesignBarcode", new object[] { GetDesignObjectCaption(EnumObjectType.Barcode, sObjectName) });

			// Throws the prepared ArgumentException when the type is not in the supported list;
			// ConvertToBarcode catches it.
			return this.IsValid(eSymbolType, GetSupportedBarcodeTypes(), new ArgumentException(message_SymbolType_Fatal));
		}

		/// <summary>
		/// Recoverable check: an unsupported value is replaced by the first supported value and one
		/// warning is logged.
		/// </summary>
		private EnumAddCharDescription ConvertToBarcodeAddCharDescription(string sObjectName, EnumAddCharDescription eAddCharDescription)
		{
			string message_AddCharDescription_Fatal = MLV5.IMConvert.Manager.Convert.GetString("ConverterError.InvalidAddCharDescriptionDesignBarcode", new object[] { GetDesignObjectCaption(EnumObjectType.Barcode, sObjectName) });

			// Although the local variable is named Fatal, this overload only logs and substitutes;
			// it does not throw.
			return this.IsValid(eAddCharDescription, GetSupportedBarcodeAddCharDescriptions(), message_AddCharDescription_Fatal);
		}

		/// <summary>
		/// Copies only CharType into a new object; the name and mode arguments are not read.
		/// </summary>
		private CharDescriptionTypeSettings ConvertToCharDescriptionTypeSettings(string name, EnumAddCharDescription eAddCharDescription, CharDescriptionTypeSettings cdfs)
		{
			return new CharDescriptionTypeSettings()
				{
					CharType = cdfs.CharType,
				};
		}

		/// <summary>
		/// Starts from the DPM-dependent default, so PrinterDpm must already be set. Only Windows
		/// fonts are converted; any other font type is logged, but the Windows font fields are
		/// still copied.
		/// </summary>
		private CharDescriptionFontSettings ConvertToCharDescriptionFontSettings(string name, EnumAddCharDescription eAddCharDescription, Data.DesignObjects.CharDescriptionFontSettings cdfs)
		{
			// Reads the DPM from the MLFile, so this depends on ConvertToDesignSettings having
			// assigned PrinterDpm before the objects are converted.
			CharDescriptionFontSettings charDescriptionFontSettings = CharDescriptionFontSettings.CreateDefaultDataInstance(m_oMLFile.DesignSettings.PrinterDpm);

			// This warning does not stop conversion; the Windows fields below are copied from the
			// source either way.
			if (cdfs.FontType != EnumFontType.Windows)
			{
				this.m_oLogs.Add(MLV5.IMConvert.Manager.Convert.GetString("ConverterError.InvalidCharDescriptionFontTypeDesignBarcode",
					this.GetDesignObjectCaption(EnumObjectType.Barcode, name)));
			}

			// Sizes, spacing and decoration flags are copied without range checks.
			charDescriptionFontSettings.WindowsFontHeight = cdfs.WindowsFontHeight;
			charDescriptionFontSettings.IsWindowsFontUnderLine = cdfs.IsWindowsFontUnderLine;
			charDescriptionFontSettings.IsWindowsFontStrikethrough = cdfs.IsWindowsFontStrikethrough;
			charDescriptionFontSettings.VerticalInterval = cdfs.VerticalInterval;
			charDescriptionFontSettings.HorizontalOffset = cdfs.HorizontalOffset;
			charDescriptionFontSettings.FontCharPitch = cdfs.FontCharPitch;

			// GdiCharSetよりLib_WinFontFacesのFontSettings型に変換
			TypeFaceItem item = WindowsFontTypeFaces.GetInstance().GetTypeFaceFromWin32Family(
				cdfs.Win32FamilyName, cdfs.IsWindowsFontBold, cdfs.IsWindowsFontItalic, false);
			// Same fallback as the text font: an unknown family becomes the design typeface, with
			// a warning naming both families.
			if (item == null)
			{
				// 不正なフォントファミリー名の場合にはデフォルトフォントを設定
				item = WindowsFontTypeFaces.GetInstance().DesignTypeface;

				// 警告メッセージを設定
				this.m_oLogs.Add(MLV5.IMConvert.Manager.Convert.GetString("ConverterError.InvalidWindowsFontDesignBarcode",
					this.GetDesignObjectCaption(EnumObjectType.Barcode, name),
					cdfs.Win32FamilyName, item.Win32FamilyName));
			}

			charDescriptionFontSettings.SetFont(item.FontFamilyName, item.FontFamilyNameCulture, item.FontStyle,
				item.FontWeight, item.FontStretch, item.Win32FamilyName, item.Win32FamilyNameCulture, true);

			return charDescriptionFontSettings;
		}

		/// <summary>
		/// Converts a two-dimensional code. The code type must be one of the supported QR models,
		/// otherwise the object is dropped; the type-specific settings are converted last because
		/// they depend on the validated type.
		/// </summary>
		private TwoDimensionCode ConvertToTwoDimensionCode(DesignObjectBase designObject)
		{
			Data.DesignObjects.TwoDimensionCode source = (Data.DesignObjects.TwoDimensionCode)designObject;
			TwoDimensionCode dest = new TwoDimensionCode();

			dest.Name = source.Name;
			dest.X = source.X;
			dest.Y = source.Y;
			dest.Rotation = source.Rotation;
			dest.PrintMode = this.ConvertToPrintMode(dest.ObjectType, dest.Name, source.PrintMode);
			dest.PasteData = source.PasteData;
			dest.IsRemoveTrailingSpaces = source.IsRemoveTrailingSpaces;
			// A fatal type error returns null after logging, as for barcodes.
			try
			{
				dest.TwoDimensionCodeType = this.ConvertToTwoDimensionCode(dest.Name, source.TwoDimensionCodeType);
			}
			catch (ArgumentException exception)
			{
				// コメントと警告メッセージを保持
				MLV5.IMConvert.Manager.App.HandleException(exception, false);
				this.m_oLogs.Add(exception.Message);
				return null;
			}
			// Uses the already validated type, so only the two QR branches can be reached from
			// here.
			dest.TwoDimensionCodeSettings = this.ConvertToTwoDimensionCodeSettings(dest.TwoDimensionCodeType, source.TwoDimensionCodeSettings);

			return dest;
		}

		/// <summary>
		/// Builds the fatal message up front and throws it if the type is not in
		/// GetSupportedTwoDimensionCodeTypes.
		/// </summary>
		private EnumSymbolTypes ConvertToTwoDimensionCode(string sObjectName, EnumSymbolTypes eSymbolType)
		{
			string message_SymbolType_Fatal = MLV5.IMConvert.Manager.Convert.GetString("ConverterError.InvalidSymbolTypeDesignTwoDimensionCode", new object[] { GetDesignObjectCaption(EnumObjectType.TwoDimensionCode, sObjectName) });

			return this.IsValid(eSymbolType, GetSupportedTwoDimensionCodeTypes(), new ArgumentException(message_SymbolType_Fatal));
		}

		/// <summary>
		/// Only QR Model 1 and Model 2 are accepted as two-dimensional code types.
		/// </summary>
		private EnumSymbolTypes[] GetSupportedTwoDimensionCodeTypes()
		{
			return new[]
			{
				EnumSymbolTypes.QrCode_Model1,
				EnumSymbolTypes.QrCode_Model2,
			};
		}

		/// <summary>
		/// Picks the settings converter by symbol type. A source object of the other settings class
		/// becomes null through "as", and the converter then throws NullReferenceException, which
		/// drops the object through the outer catch.
		/// </summary>
		private object ConvertToTwoDimensionCodeSettings(EnumSymbolTypes eSymbolType, object src)
		{
			switch (eSymbolType)
			{
				case EnumSymbolTypes.QrCode_Model1:
					return ConvertToQRModelOneSettings(src as QRModelOneSettings);

				case EnumSymbolTypes.QrCode_Model2:
					return ConvertToQRModelTwoSettings(src as QRModelTwoSettings);

				// Types other than the two QR models throw; the type validation above keeps this
				// case from being reached during conversion.
				default:
					throw new ArgumentException();
			}
		}

		/// <summary>
		/// Copies the five Model 1 fields into a new object, so the result does not share the
		/// source instance.
		/// </summary>
		private QRModelOneSettings ConvertToQRModelOneSettings(QRModelOneSettings src)
		{
			QRModelOneSettings dst = new QRModelOneSettings();

			dst.ErrorCorrectionLevel = src.ErrorCorrectionLevel;
			dst.CellSize = src.CellSize;
			dst.InputMode = src.InputMode;
			dst.Version = src.Version;
			dst.DataEncoding = src.DataEncoding;

			return dst;
		}

		private QRModelTwoSettings ConvertToQRModelTwoSettings(QRModelTwoSettings src)
		{
			QRModelTwoSettings dst = new QRModelTwoSettings();
			dst.ErrorCorrectionLevel = src.ErrorCorrectionLevel;
			dst.CellSize = src.CellSize;
			dst.InputMode = src.InputMode;
			dst.Version = src.Version;
			dst.DataEncoding = src.DataEncoding;
			return dst;
		}

		/// <summary>
		/// Converts a graphic. The entry method is validated fatally and the convert method
		/// recoverably, and for captured images the pixels are turned into 1bpp data before the
		/// layout fields are copied.
		/// </summary>
		private Graphic ConvertToGraphic(DesignObjectBase designObject)
		{
			Data.DesignObjects.Graphic source = (Data.DesignObjects.Graphic)designObject;

			Graphic dest = new Graphic();

			dest.Name = source.Name;
			dest.X = source.X;
			dest.Y = source.Y;
			dest.Rotation = source.Rotation;
			dest.PrintColor = source.PrintColor;
			dest.PrintMode = this.ConvertToPrintMode(dest.ObjectType, dest.Name, source.PrintMode);

			// An entry method outside Capture and Path drops the graphic after logging.
			try
			{
				dest.EntryMethod = this.ConvertToGraphicEntryMethod(dest.Name, source.EntryMethod);
			}
			catch (ArgumentException exception)
			{
				// コメントと警告メッセージを保持
				MLV5.IMConvert.Manager.App.HandleException(exception, false);
				this.m_oLogs.Add(exception.Message);
				return null;
			}

			dest.FileName = source.FileName;
			// An unsupported convert method falls back to Simple, the first entry of the accepted
			// list, with a warning.
			dest.ConvertMethod = ConvertToGraphicConvertMethod(dest.Name, source.ConvertMethod);

			// Must run after EntryMethod and ConvertMethod are set, because the image conversion
			// branches on them.
			ConvertToGraphicData(source, ref dest);

			dest.AreaVerticalAlignment = source.AreaVerticalAlignment;
			dest.AreaHorizontalAlignment = source.AreaHorizontalAlignment;
			dest.PrintMethod = source.PrintMethod;
			dest.IsFinenessRatio = source.IsFinenessRatio;
			dest.SizeHeight = source.SizeHeight;
			dest.SizeWidth = source.SizeWidth;
			dest.RatioHeight = source.RatioHeight;
			dest.RatioWidth = source.RatioWidth;
			dest.StretchMode = source.StretchMode;

			return dest;
		}

		/// <summary>
		/// Accepts only Capture and Path and throws the prepared ArgumentException for anything
		/// else.
		/// </summary>
		private EnumEntryMethod ConvertToGraphicEntryMethod(string sObjectName, EnumEntryMethod eEntryMethod)
		{
			string message_EntryMethod_Fatal = MLV5.IMConvert.Manager.Convert.GetString("ConverterError.InvalidEntryMethodDesignGraphic",
				new object[] { GetDesignObjectCaption(EnumObjectType.Graphic, sObjectName) });

			EnumEntryMethod[] validValues = new EnumEntryMethod[] 
			 {
                 EnumEntryMethod.Capture,
                 EnumEntryMethod.Path
			 };
			// The exception is created before the check, so the caption is built even for valid
			// values.
			return this.IsValid(eEntryMethod, validValues , new ArgumentException(message_EntryMethod_Fatal));
		}

		/// <summary>
		/// Recoverable check: the accepted values are Simple then HalfTone, so an invalid method
		/// becomes Simple.
		/// </summary>
		private EnumConvertMethod ConvertToGraphicConvertMethod(string sObjectName, EnumConvertMethod eConvertMethod)
		{
			EnumConvertMethod[] validValues = new EnumConvertMethod[]
			{
				EnumConvertMethod.Simple,
				EnumConvertMethod.HalfTone
			};
			// One warning is logged per substituted value, captioned with the graphic's name.
			return this.IsValid(eConvertMethod, validValues,
				MLV5.IMConvert.Manager.Convert.GetString("ConverterError.InvalidConvertMethodDesignGraphic", new object[]{
					GetDesignObjectCaption(EnumObjectType.Graphic, sObjectName)}));
		}

		/// <summary>
		/// Rebuilds 1bpp pixel data from the stored 32bpp pixels, but only for captured graphics;
		/// path-based graphics keep their data untouched. Any failure clears the data and sizes and
		/// logs a warning instead of dropping the object.
		/// </summary>
		private void ConvertToGraphicData(Data.DesignObjects.Graphic src, ref Graphic settings)
		{
			//ここで画像のロードにトラブルが発生する
			try
			{
				// Returning here skips both the conversion and the pixel size copy for
				// non-captured graphics.
				if (settings.EntryMethod != EnumEntryMethod.Capture) return;

				BitmapSource bitmap =
					LibImage.GetBitmapSourceFrom32bppPixels(src.PastePixelWidth, src.PastePixelHeight,
						src.GraphicData, false);

				// Switches on ActualConvertMethod, not on the ConvertMethod assigned from the
				// source.
				switch (settings.ActualConvertMethod)
				{
					case EnumConvertMethod.Simple:
						//[2011/01/24] デフォルトの輝度値でなくて、設定保存されている輝度を使用するように変更
						settings.GraphicData = LibImage.Get1bppPixelsFromBitmapSource(bitmap, settings.SimpleGraphicAdjust);
						break;

					case EnumConvertMethod.HalfTone:
						settings.GraphicData = LibImage.Get1bppPixelsFromHalftonBitmapSource(bitmap);
						break;

					default:
						throw new ArgumentOutOfRangeException();
				}

				// Sizes are copied only after the data converts successfully, so data and sizes
				// either both come from the source or are both cleared.
				settings.PastePixelHeight = src.PastePixelHeight;
				settings.PastePixelWidth = src.PastePixelWidth;
			}
			catch (Exception exception)
			{
				// Any exception, including the out-of-range method case, lands here, and the
				// graphic is kept with empty data rather than dropped.
				MLV5.IMConvert.Manager.App.HandleException(exception, false);
				//警告メッセージを保持
				this.m_oLogs.Add(MLV5.IMConvert.Manager.Convert.GetString("ConverterError.InvalidGraphicData", this.GetDesignObjectCaption(settings.ObjectType, settings.Name)));
				//データを全て消去する
				settings.GraphicData = null;
				// Zero sizes go with the null data, so nothing downstream reads dimensions for
				// pixels that are not there.
				settings.PastePixelHeight = 0;
				settings.PastePixelWidth = 0;
			}
		}

		/// <summary>
		/// Copies a line object field by field; only the print mode is validated.
		/// </summary>
		private Line ConvertToLine(DesignObjectBase designObject)
		{
			Data.DesignObjects.Line source = (Data.DesignObjects.Line)designObject;

			Line dest = new Line();

			dest.Name = source.Name;
			dest.X = source.X;
			dest.Y = source.Y;
			dest.Rotation = source.Rotation;
			dest.PrintColor = source.PrintColor;
			dest.PrintMode = this.ConvertToPrintMode(dest.ObjectType, dest.Name, source.PrintMode);
			dest.Direction = source.Direction;
			dest.LineLength = source.LineLength;
			dest.EndX = source.EndX;
			dest.EndY = source.EndY;
			dest.LineType = source.LineType;
			dest.StrokeThickness = source.StrokeThickness;
			dest.StartPointType = source.StartPointType;
			dest.EndPointType = source.EndPointType;

			return dest;
		}

		/// <summary>
		/// Copies a rectangle field by field; only the print mode is validated.
		/// </summary>
		private Rectangle ConvertToRectangle(DesignObjectBase designObject)
		{
			Data.DesignObjects.Rectangle source = (Data.DesignObjects.Rectangle)designObject;

			Rectangle dest = new Rectangle();

			dest.Name = source.Name;
			dest.X = source.X;
			dest.Y = source.Y;
			dest.Rotation = source.Rotation;
			dest.PrintColor = source.PrintColor;
			dest.PrintMode = this.ConvertToPrintMode(dest.ObjectType, dest.Name, source.PrintMode);
			dest.LineType = source.LineType;
			dest.BorderThicknessV = source.BorderThicknessV;
			dest.BorderThicknessH = source.BorderThicknessH;
			dest.CornerRadius = source.CornerRadius;
			dest.IsBackground = source.IsBackground;
			dest.Height = source.Height;
			dest.Width = source.Width;

			return dest;
		}

		/// <summary>
		/// Copies a triangle field by field; only the print mode is validated.
		/// </summary>
		private Triangle ConvertToTriangle(DesignObjectBase designObject)
		{
			Data.DesignObjects.Triangle source = (Data.DesignObjects.Triangle)designObject;

			Triangle dest = new Triangle();

			dest.Name = source.Name;
			dest.X = source.X;
			dest.Y = source.Y;
			dest.Rotation = source.Rotation;
			dest.PrintColor = source.PrintColor;
			dest.PrintMode = this.ConvertToPrintMode(dest.ObjectType, dest.Name, source.PrintMode);
			dest.LineType = source.LineType;
			dest.BorderThickness = source.BorderThickness;
			dest.IsBackground = source.IsBackground;
			dest.Height = source.Height;
			dest.Width = source.Width;

			return dest;
		}

		/// <summary>
		/// Copies a circle, validating the print mode recoverably and the arc fatally; an
		/// unsupported arc drops the whole object.
		/// </summary>
		private Circle ConvertToCircle(DesignObjectBase designObject)
		{
			Data.DesignObjects.Circle source = (Data.DesignObjects.Circle)designObject;

			Circle dest = new Circle();

			dest.Name = source.Name;
			dest.X = source.X;
			dest.Y = source.Y;
			dest.Rotation = source.Rotation;
			dest.PrintColor = source.PrintColor;
			dest.PrintMode = this.ConvertToPrintMode(dest.ObjectType, dest.Name, source.PrintMode);
			dest.LineType = source.LineType;
			dest.BorderThickness = source.BorderThickness;
			// Width, height and background are copied only if the arc is accepted, because a
			// rejected arc returns null.
			try
			{
				dest.Arc = this.ConvertToCircleArc(dest.Name, source.Arc);
			}
			catch (ArgumentException exception)
			{
				// コメントと警告メッセージを保持
				MLV5.IMConvert.Manager.App.HandleException(exception, false);
				this.m_oLogs.Add(exception.Message);
				return null;
			}
			dest.IsBackground = source.IsBackground;
			dest.Height = source.Height;
			dest.Width = source.Width;

			return dest;
		}

		/// <summary>
		/// Throws the prepared ArgumentException when the arc is not in GetSupportedArcs;
		/// ConvertToCircle turns that into a warning and a null result.
		/// </summary>
		private EnumArc ConvertToCircleArc(string sObjectName, EnumArc eEnumArc)
		{
			string message_Arc_Fatal = MLV5.IMConvert.Manager.Convert.GetString("ConverterError.InvalidArcDesignCircle",
				new object[] { GetDesignObjectCaption(EnumObjectType.Circle, sObjectName) });

			return this.IsValid(eEnumArc, GetSupportedArcs(), 
				new ArgumentException(message_Arc_Fatal));
		}

		/// <summary>
		/// Copies a reverse area's position, rotation, size and validated print mode.
		/// </summary>
		private Reverse ConvertToReverse(DesignObjectBase designObject)
		{
			Data.DesignObjects.Reverse source = (Data.DesignObjects.Reverse)designObject;

			Reverse dest = new Reverse();

			dest.Name = source.Name;
			dest.X = source.X;
			dest.Y = source.Y;
			dest.Rotation = source.Rotation;
			dest.PrintMode = this.ConvertToPrintMode(dest.ObjectType, dest.Name, source.PrintMode);
			dest.Height = source.Height;
			dest.Width = source.Width;

			return dest;
		}

		/// <summary>
		/// Copies a red area's position, rotation, height, head block and validated print mode.
		/// </summary>
		private RedArea ConvertToRedArea(DesignObjectBase designObject)
		{
			Data.DesignObjects.RedArea source = (Data.DesignObjects.RedArea)designObject;

			RedArea dest = new RedArea();

			dest.Name = source.Name;
			dest.X = source.X;
			dest.Y = source.Y;
			dest.Rotation = source.Rotation;
			dest.PrintMode = this.ConvertToPrintMode(dest.ObjectType, dest.Name, source.PrintMode);
			dest.Height = source.Height;
			dest.HeadBlock = source.HeadBlock;

			return dest;
		}
		#endregion DesignObjectSettings

		#region DisplaySettings
		/// <summary>
		/// Only the front sheet rotation is carried over, into the MLFile's existing display
		/// settings object.
		/// </summary>
		private void ConvertToDisplaySettings()
		{
			Data.DisplaySettings src = this.m_oFormatIntermediateFile.DesignSettings.FrontDisplaySettings;

			// Other display settings on the destination keep the values they already had.
			this.m_oMLFile.DesignSettings.FrontDisplaySettings.SheetRotation = src.SheetRotation;
		}
		#endregion DisplaySettings
		#endregion DesignSettings

		#region InputSettings
		/// <summary>
		/// Converts the input-side settings: print settings from the source's print details, then a
		/// fresh input object list.
		/// </summary>
		private void ConvertInputSettings()
		{
			ConvertToInputPrintSettings();
			CreateInputObjects();
		}

		/// <summary>
		/// The sorting mark cut type and print count come from the source's design print detail
		/// settings, not from any input section.
		/// </summary>
		private void ConvertToInputPrintSettings()
		{
			Data.PrintDetailSettings source = this.m_oFormatIntermediateFile.DesignSettings.PrintDetailSettings;
			PrintSettings dest = this.m_oMLFile.InputSettings.PrintOperationSettings.PrintSettings;

			// An unsupported cut type becomes the first supported value and adds a warning.
			dest.SortingMarkCutType = this.IsValid(source.SortingMarkCutType, GetSupportedSortingMarkCutTypes(),
				MLV5.IMConvert.Manager.Convert.GetString("ConverterError.InvalidSortingMarkCutType"));

			dest.PrintNumber = source.PrintNumber;

		}

		/// <summary>
		/// Replaces any existing input objects with a new list holding only the print quantity
		/// object, named from a localized resource.
		/// </summary>
		private void CreateInputObjects()
		{
			ArrayOfInputObject inputObjects = new ArrayOfInputObject();

			string sPrintQuantityName = MLV5.IMConvert.Manager.Convert.GetString("InputObject.PrintQuantity");
			inputObjects.AddPrintQuantityObject(sPrintQuantityName);

			// Assigning the new list discards any input objects the MLFile held before.
			this.m_oMLFile.InputSettings.InputObjects = inputObjects;
		}
		#endregion

		#region UpdateHistorySettings
		/// <summary>
		/// Records the conversion as the file's creation entry. The title, comment and user come
		/// from the converted FileInfoSettings, so ConvertToFileInfoSettings must run first; the
		/// machine, OS and application details are filled at call time.
		/// </summary>
		private void CreateUpdateHistory()
		{
			UpdateHistoryItem historyItem = new UpdateHistoryItem();

			// Local time of the conversion, not a time stored in the .im file.
			historyItem.UpdateTime = DateTime.Now;

			historyItem.Title = m_oMLFile.FileInfoSettings.Title;
			historyItem.Comment = m_oMLFile.FileInfoSettings.Comment;
			historyItem.UserName = m_oMLFile.FileInfoSettings.UserName;
			historyItem.ComputerName = Environment.MachineName;
			historyItem.OS = Library.GetOSString();
			historyItem.OSVersion = Environment.OSVersion.VersionString;
			historyItem.IsAutoSave = false;

			historyItem.ApplicationName = MLV5.IMConvert.Manager.App.Name;
			historyItem.ApplicationEdition = MLV5.IMConvert.Manager.App.InstallEdition.ToString();
			historyItem.ApplicationVersion = MLV5.IMConvert.Manager.App.ApplicationVersion;
			historyItem.OperationMode = EnumOperationMode.Basic;

			historyItem.IsTrial = false;
			historyItem.IsCompact = false;

			m_oMLFile.UpdateHistory.Create = historyItem;
			// The history log is replaced with a one-item list holding the same item instance as
			// Create, so any earlier history entries are discarded.
			m_oMLFile.UpdateHistory.Logs = new ArrayOfUpdateHistoryItem() {historyItem};
		}


		#endregion
		#endregion

	}
}
