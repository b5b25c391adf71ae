/*
 * Turns command objects and RFID objects of a label layout into byte commands for the printer
 * body. Each Build method first asks the previous-command cache to reuse an earlier result, keyed
 * by the object's data or, when the data is empty, by its name. Only when that fails does it fill
 * a command template, validate and convert the data, and hand the bytes to RegistCommand. On both
 * paths it then records the object in that cache. RegistCommand uses IsPregenerate and
 * IsPreviousCommandDiversion to decide whether the bytes are stored on the object, kept as cache
 * data with a locate prefix, or appended to the body. ConvertHexString and
 * ConverBinaryDataTotHexString produce the hex text the RFID templates take.
 */
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.Desktop.App;
using TELRIVIA.MLV5.Common.Desktop.DB.Data;
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.Fonts.Data;
using TELRIVIA.MLV5.Common.Frame.Data;
using TELRIVIA.MLV5.Common.Layout.Data;
using TELRIVIA.MLV5.Common.Saqqara.Data;
using TELRIVIA.MLV5.Common.Saqqara.Printer.WebService;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;
using System;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO.Packaging;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Windows;
using System.Windows.Documents.Serialization;
using System.Windows.Xps;
using System.Windows.Xps.Packaging;
using System.Xml.Schema;

namespace TELRIVIA.MLV5.Common.Print
{
	public partial class BodyCommandBuilder : CommandBuilder
	{
		/// <summary>
		/// Builds a command object's bytes: an optional locate prefix for design-area objects,
		/// followed by the payload. The payload is decoded by GetByteData for escape-format data
		/// and from Base64 otherwise.
		/// </summary>
		private void BuildCommandObjectCommand(Command oCommand, string sDesignObjectData, DesignSettings oDesignSettings)
		{
			string text = string.Empty;
			string text2 = oCommand.Name;
			bool flag = false;
			// Non-empty data is looked up by content and empty data by the object's name. The same
			// split decides how the object is recorded at the end.
			if (!string.IsNullOrEmpty(sDesignObjectData))
			{
				flag = BuildCommadWithPreviousSBPLCommand_object(oCommand, sDesignObjectData, oDesignSettings);
			}
			else
			{
				flag = BuildCommadWithPreviousSBPLCommand_string(oCommand, text2, oDesignSettings);
			}
			if (!flag)
			{
				// A fresh GeneratedCommand is needed for each build, because RegistCommand
				// attaches m_oPregeneratedCommand to the object in pregenerate mode.
				m_oPregeneratedCommand = new GeneratedCommand();
				// Cache data exists only in diversion mode. RegistCommand reads it there, so it
				// must be non-null in that mode.
				SBPLCacheData sBPLCacheData = (IsPreviousCommandDiversion ? new SBPLCacheData { Name = text2 } : null);
				if (oCommand.IsDesignArea)
				{
					// Each mode handles the locate prefix differently. The normal mode writes it
					// into text now, turning each '^' in the template into ESC (0x1B). Diversion
					// only flags the cache data, so RegistCommand builds the prefix later.
					// Pregenerate flags the generated command and leaves text empty.
					if (!IsPregenerate)
					{
						if (sBPLCacheData == null)
						{
							text = m_oReplaceFormatList.GetCommand("&Locate&");
							text = text.Replace('^', '\u001b');
						}
						else
						{
							sBPLCacheData.IsLocate = true;
						}
					}
					else
					{
						m_oPregeneratedCommand.IsLocate = true;
					}
					// Called in every mode with the object's rotation and position; text and the
					// cache data are passed by reference for it to fill.
					ReplaceLocateCommand(oCommand.Rotation, oCommand.X, oCommand.Y, oDesignSettings, ref text, ref sBPLCacheData);
				}
				// For objects outside a design area text stays empty, so the result is just the
				// payload.
				byte[] array = m_oAscIIEncoding.Encoding.GetBytes(text);
				byte[] array2;
				if (oCommand.IsEscapeDataFormat)
				{
					array2 = GetByteData(sDesignObjectData);
				}
				else
				{
					array2 = Convert.FromBase64String(sDesignObjectData);
				}
				if (array2 != null)
				{
					// Inserting at array.Length while replacing zero bytes places the payload
					// after the locate prefix.
					array = ReplaceByteData(array, array.Length, 0, array2);
				}
				RegistCommand(oCommand, array, oDesignSettings, sBPLCacheData);
			}
			// Runs whether the command was reused or freshly built, so the cache always gets this
			// object's entry.
			if (!string.IsNullOrEmpty(sDesignObjectData))
			{
				AddPreviousSBPLCommand_object(oCommand, sDesignObjectData);
			}
			else
			{
				AddPreviousSBPLCommand_string(oCommand, text2);
			}
		}

		/// <summary>
		/// Builds an RFID command from the template chosen by GetRfidHFSubKey. It fills the inlet
		/// type, error handling and data length, then splices the data bytes in place of [Data].
		/// </summary>
		private void BuildRfidObjectCommand(Rfid oRfid, string sDesignObjectData, DesignSettings oDesignSettings)
		{
			// Printers without an RFID command stop the build here, before any cache lookup.
			if (!m_oPrinter.PrinterInfo.RfidCommand.Exist)
			{
				throw new BodyCommandBuilderException("E_NotSupportCommand");
			}
			string text = oRfid.Name;
			bool flag = false;
			if (!string.IsNullOrEmpty(sDesignObjectData))
			{
				flag = BuildCommadWithPreviousSBPLCommand_object(oRfid, sDesignObjectData, oDesignSettings);
			}
			else
			{
				flag = BuildCommadWithPreviousSBPLCommand_string(oRfid, text, oDesignSettings);
			}
			if (!flag)
			{
				m_oPregeneratedCommand = new GeneratedCommand();
				SBPLCacheData sBPLCacheData = (IsPreviousCommandDiversion ? new SBPLCacheData { Name = text } : null);
				// Files of at least version 5 of MLV6 enable the input-format handling below.
				// Older files pass the data as given and leave flag2 true.
				oRfid.IsUseRemoveTrailingSpacesInputFormat = m_oLayoutFile.IsFileVersionAtLeast(5, EnumMLFileFormat.MLV6, false);
				string rfidHFSubKey = GetRfidHFSubKey(oRfid);
				string text2 = GetCommand("RFID", rfidHFSubKey, new ReplaceAnyCommandParam(), ref sBPLCacheData);
				// flag2 is passed to [RfidDataLength] together with the data. It stays true unless
				// the new handling applies and the format is HEX or BINARY.
				bool flag2 = true;
				if (oRfid.IsUseRemoveTrailingSpacesInputFormat)
				{
					if (oRfid.InputFormat == EnumInputFormat.HEX)
					{
						flag2 = false;
						// Only variable data is checked here. The error code shown depends on
						// whether the variable reference is global or local, and the exception
						// then aborts the build.
						if (oRfid.DataType == EnumDataType.Variable && !LibString.IsHexString(sDesignObjectData))
						{
							VariableItem variableItem = null;
							if (oRfid.VariableReference == EnumVariableReference.Local)
							{
								if (m_oLayoutFile != null)
								{
									variableItem = m_oLayoutFile.Variables.GetVariable(oRfid.VariableNumber);
								}
							}
							else if (m_oGlobalFile != null)
							{
								variableItem = m_oGlobalFile.Variables.GetVariable(oRfid.VariableNumber);
							}
							if (oRfid.VariableReference == EnumVariableReference.Global)
							{
								ShowError("Cmp00000341");
							}
							else
							{
								ShowError("Cmp00000340");
							}
							throw new BodyCommandBuilderException("E_RFIDVariableData");
						}
					}
					else if (oRfid.InputFormat == EnumInputFormat.BINARY)
					{
						flag2 = false;
						if (oRfid.DataType == EnumDataType.Variable && !LibString.IsBinaryString(sDesignObjectData))
						{
							VariableItem variableItem2 = null;
							if (oRfid.VariableReference == EnumVariableReference.Local)
							{
								if (m_oLayoutFile != null)
								{
									variableItem2 = m_oLayoutFile.Variables.GetVariable(oRfid.VariableNumber);
								}
							}
							else if (m_oGlobalFile != null)
							{
								variableItem2 = m_oGlobalFile.Variables.GetVariable(oRfid.VariableNumber);
							}
							if (oRfid.VariableReference == EnumVariableReference.Global)
							{
								ShowError("Cmp00000349");
							}
							else
							{
								ShowError("Cmp00000348");
							}
							throw new BodyCommandBuilderException("E_RFIDVariableData");
						}
						// Binary digits become hex text before the length and data are filled in;
						// e.g. "1011" becomes "b" and is padded to "0b".
						sDesignObjectData = ConverBinaryDataTotHexString(sDesignObjectData);
					}
				}
				ReplaceBodyParam("[InletType]", ref text2, new object[1] { oRfid.InletType });
				ReplaceBodyParam("[ErrorDisregard]", ref text2, new object[2] { oRfid.TagErrorIgnore, oRfid.TagErrorIgnoreNumber });
				ReplaceBodyParam("[RfidDataLength]", ref text2, new object[2] { sDesignObjectData, flag2 });
				byte[] array = m_oAscIIEncoding.Encoding.GetBytes(text2);
				// The character index of [Data] is used as a byte offset into array. The two match
				// only while each character before it encodes to one byte.
				int num = text2.IndexOf("[Data]");
				if (num >= 0)
				{
					// If GetByteData returns null, the [Data] placeholder stays in the bytes.
					byte[] byteData = GetByteData(sDesignObjectData);
					if (byteData != null)
					{
						array = ReplaceByteData(array, num, "[Data]".Length, byteData);
					}
				}
				RegistCommand(oRfid, array, oDesignSettings, sBPLCacheData);
			}
			// When the data was converted from binary above, the converted value is what gets
			// recorded here.
			if (!string.IsNullOrEmpty(sDesignObjectData))
			{
				AddPreviousSBPLCommand_object(oRfid, sDesignObjectData);
			}
			else
			{
				AddPreviousSBPLCommand_string(oRfid, text);
			}
		}

		/// <summary>
		/// Builds a UHF RFID command. It splits the data into EPC and USER parts, validates and
		/// hex-encodes each, records them as RFID history, builds the lock field and fills the
		/// template chosen by GetRfidSubKey. When the settings are not UHFSettings, the template is
		/// sent with no placeholder replaced.
		/// </summary>
		private void BuildRfidExObjectCommand(Rfid oRfid, string sDesignObjectData, DesignSettings oDesignSettings)
		{
			if (!m_oPrinter.PrinterInfo.RfidCommand.Exist)
			{
				throw new BodyCommandBuilderException("E_NotSupportCommand");
			}
			string text = oRfid.Name;
			bool flag = false;
			if (!string.IsNullOrEmpty(sDesignObjectData))
			{
				flag = BuildCommadWithPreviousSBPLCommand_object(oRfid, sDesignObjectData, oDesignSettings);
			}
			else
			{
				flag = BuildCommadWithPreviousSBPLCommand_string(oRfid, text, oDesignSettings);
			}
			if (!flag)
			{
				m_oPregeneratedCommand = new GeneratedCommand();
				SBPLCacheData sBPLCacheData = (IsPreviousCommandDiversion ? new SBPLCacheData { Name = text } : null);
				// History is cleared first, so only this object's EPC and USER data are registered
				// below.
				ClearRFIDHistoryData();
				string rfidSubKey = GetRfidSubKey(oRfid);
				string text2 = GetCommand("RFID", rfidSubKey, new ReplaceAnyCommandParam(), ref sBPLCacheData);
				if (oRfid.CommunicationBandSettings is UHFSettings)
				{
					UHFSettings uHFSettings = oRfid.CommunicationBandSettings as UHFSettings;
					string designObjectData = string.Empty;
					string designObjectData2 = string.Empty;
					// With both banks enabled the data is split as "EPC<__>USER". One part goes to
					// EPC only, and three or more parts leave both empty. With only EPC enabled,
					// the whole string is the EPC part; any other combination leaves both parts
					// empty.
					if (uHFSettings.IsEnableEPC && uHFSettings.IsEnableUSER)
					{
						string[] array = sDesignObjectData.Split(new string[1] { "<__>" }, StringSplitOptions.None);
						if (array.Length == 1)
						{
							designObjectData = array[0];
						}
						else if (array.Length == 2)
						{
							designObjectData = array[0];
							designObjectData2 = array[1];
						}
					}
					else if (uHFSettings.IsEnableEPC)
					{
						designObjectData = sDesignObjectData;
					}
					bool flag2 = false;
					bool flag3 = false;
					VariableItem variableItem = null;
					VariableItem variableItem2 = null;
					// Variable data gets full validation. Fixed data, in the else branch, is only
					// trimmed and space-converted.
					if (uHFSettings.DataTypeUHF == EnumDataType.Variable)
					{
						if (uHFSettings.VariableReferenceEPC == EnumVariableReference.Local)
						{
							if (m_oLayoutFile != null)
							{
								variableItem = m_oLayoutFile.Variables.GetVariable(uHFSettings.VariableNumberEPC);
							}
						}
						else if (m_oGlobalFile != null)
						{
							variableItem = m_oGlobalFile.Variables.GetVariable(uHFSettings.VariableNumberEPC);
						}
						if (uHFSettings.VariableReferenceUSER == EnumVariableReference.Local)
						{
							if (m_oLayoutFile != null)
							{
								variableItem2 = m_oLayoutFile.Variables.GetVariable(uHFSettings.VariableNumberUSER);
							}
						}
						else if (m_oGlobalFile != null)
						{
							variableItem2 = m_oGlobalFile.Variables.GetVariable(uHFSettings.VariableNumberUSER);
						}
						// Variables of RFID type skip packing, validation and hex conversion.
						// flag2 tracks this for EPC and flag3 for USER.
						if (variableItem != null && variableItem.Type == EnumVariableType.RFID)
						{
							flag2 = true;
						}
						if (variableItem2 != null && variableItem2.Type == EnumVariableType.RFID)
						{
							flag3 = true;
						}
						if (uHFSettings.IsEnableEPC && !flag2)
						{
							// The part goes through PackString with the control characters 0x04
							// and 0x05, then through ReplaceAiIndicator, before any checks.
							m_oMLEdit.PackString(designObjectData, '\u0004'.ToString(), false, out designObjectData);
							m_oMLEdit.PackString(designObjectData, '\u0005'.ToString(), false, out designObjectData);
							designObjectData = ReplaceAiIndicator(designObjectData, false);
							if (uHFSettings.IsRemoveTrailingSpaces)
							{
								designObjectData = designObjectData.TrimEnd(Array.Empty<char>());
							}
							// For HEX input, spaces up to the byte length become the hex code of a
							// space. E.g. if a space encodes as 0x20, "AB  " (4 bytes) trims to
							// "AB" and grows to "AB20". "ABC " grows to "ABC20" and is cut back to
							// "ABC2".
							if (uHFSettings.InputFormat == EnumInputFormat.HEX)
							{
								byte[] bytes = m_oAscIIEncoding.Encoding.GetBytes(" ");
								// Padding happens only when a space encodes to exactly one byte in
								// the ASCII encoding.
								if (bytes.Length == 1)
								{
									int num = m_oPrinterEncoding.LenB(designObjectData);
									string text4 = bytes[0].ToString("X2");
									StringBuilder stringBuilder = new StringBuilder();
									string text5 = designObjectData.TrimEnd(Array.Empty<char>());
									while (num > text5.Length)
									{
										stringBuilder.Length = 0;
										stringBuilder.Append(text5);
										stringBuilder.Append(text4);
										text5 = stringBuilder.ToString();
									}
									designObjectData = text5;
									if (num != text5.Length)
									{
										designObjectData = designObjectData.Substring(0, num);
									}
								}
							}
							if (!string.IsNullOrEmpty(designObjectData))
							{
								int num2;
								// num2 is the unit the byte length must be a multiple of. For
								// MonzaR6 it is 8 for HEX, 32 for BINARY and 4 otherwise; for
								// other chips it is 4, 16 and 2. 4 hex digits and 16 binary digits
								// both spell 16 bits, and MonzaR6 doubles that.
								switch (uHFSettings.ICChip)
								{
								case EnumICChip.MonzaR6:
									switch (uHFSettings.InputFormat)
									{
									case EnumInputFormat.HEX:
										num2 = 8;
										break;
									case EnumInputFormat.BINARY:
										num2 = 32;
										break;
									default:
										num2 = 4;
										break;
									}
									break;
								default:
									switch (uHFSettings.InputFormat)
									{
									case EnumInputFormat.HEX:
										num2 = 4;
										break;
									case EnumInputFormat.BINARY:
										num2 = 16;
										break;
									default:
										num2 = 2;
										break;
									}
									break;
								}
								if (uHFSettings.InputFormat == EnumInputFormat.HEX)
								{
									if (!LibString.IsHexString(designObjectData))
									{
										if (uHFSettings.VariableReferenceEPC == EnumVariableReference.Global)
										{
											ShowError("Cmp00000341");
										}
										else
										{
											ShowError("Cmp00000340");
										}
										throw new BodyCommandBuilderException("E_RFIDVariableData");
									}
								}
								else if (uHFSettings.InputFormat == EnumInputFormat.BINARY && !LibString.IsBinaryString(designObjectData))
								{
									if (uHFSettings.VariableReferenceEPC == EnumVariableReference.Global)
									{
										ShowError("Cmp00000349");
									}
									else
									{
										ShowError("Cmp00000348");
									}
									throw new BodyCommandBuilderException("E_RFIDVariableData");
								}
								// Lengths are counted in bytes of the printer encoding, not in
								// characters.
								int num5 = m_oPrinterEncoding.LenB(designObjectData);
								// The minimum length applies only to non-empty data, and only when
								// trailing spaces are removed.
								if (num5 != 0 && num5 < oRfid.MinDataBytesEPC && uHFSettings.IsRemoveTrailingSpaces)
								{
									if (uHFSettings.VariableReferenceEPC == EnumVariableReference.Global)
									{
										ShowError("Cmp00000343");
									}
									else
									{
										ShowError("Cmp00000342");
									}
									throw new BodyCommandBuilderException("E_RFIDVariableData");
								}
								if (oRfid.MaxDataBytesEPC < num5)
								{
									if (uHFSettings.VariableReferenceEPC == EnumVariableReference.Global)
									{
										ShowError("Cmp00000345");
									}
									else
									{
										ShowError("Cmp00000344");
									}
									throw new BodyCommandBuilderException("E_RFIDVariableData");
								}
								// E.g. "ABCDEF" in HEX with a non-MonzaR6 chip is 6 bytes; 6 % 4 =
								// 2, so it is rejected.
								if (num5 % num2 != 0)
								{
									if (uHFSettings.VariableReferenceEPC == EnumVariableReference.Global)
									{
										ShowError("Cmp00000347");
									}
									else
									{
										ShowError("Cmp00000346");
									}
									throw new BodyCommandBuilderException("E_RFIDVariableData");
								}
							}
						}
						// Same steps as for the EPC part, using the USER variable reference, the
						// USER limits and flag3.
						if (uHFSettings.IsEnableUSER && !flag3)
						{
							m_oMLEdit.PackString(designObjectData2, '\u0004'.ToString(), false, out designObjectData2);
							m_oMLEdit.PackString(designObjectData2, '\u0005'.ToString(), false, out designObjectData2);
							designObjectData2 = ReplaceAiIndicator(designObjectData2, false);
							if (uHFSettings.IsRemoveTrailingSpaces)
							{
								designObjectData2 = designObjectData2.TrimEnd(Array.Empty<char>());
							}
							if (uHFSettings.InputFormat == EnumInputFormat.HEX)
							{
								byte[] bytes2 = m_oAscIIEncoding.Encoding.GetBytes(" ");
								if (bytes2.Length == 1)
								{
									int num3 = m_oPrinterEncoding.LenB(designObjectData2);
									string text7 = bytes2[0].ToString("X2");
									StringBuilder stringBuilder2 = new StringBuilder();
									string text8 = designObjectData2.TrimEnd(Array.Empty<char>());
									while (num3 > text8.Length)
									{
										stringBuilder2.Length = 0;
										stringBuilder2.Append(text8);
										stringBuilder2.Append(text7);
										text8 = stringBuilder2.ToString();
									}
									designObjectData2 = text8;
									if (num3 != text8.Length)
									{
										designObjectData2 = designObjectData2.Substring(0, num3);
									}
								}
							}
							if (!string.IsNullOrEmpty(designObjectData2))
							{
								int num4;
								switch (uHFSettings.ICChip)
								{
								case EnumICChip.MonzaR6:
									switch (uHFSettings.InputFormat)
									{
									case EnumInputFormat.HEX:
										num4 = 8;
										break;
									case EnumInputFormat.BINARY:
										num4 = 32;
										break;
									default:
										num4 = 4;
										break;
									}
									break;
								default:
									switch (uHFSettings.InputFormat)
									{
									case EnumInputFormat.HEX:
										num4 = 4;
										break;
									case EnumInputFormat.BINARY:
										num4 = 16;
										break;
									default:
										num4 = 2;
										break;
									}
									break;
								}
								if (uHFSettings.InputFormat == EnumInputFormat.HEX)
								{
									if (!LibString.IsHexString(designObjectData2))
									{
										if (uHFSettings.VariableReferenceUSER == EnumVariableReference.Global)
										{
											ShowError("Cmp00000341");
										}
										else
										{
											ShowError("Cmp00000340");
										}
										throw new BodyCommandBuilderException("E_RFIDVariableData");
									}
								}
								else if (uHFSettings.InputFormat == EnumInputFormat.BINARY && !LibString.IsBinaryString(designObjectData2))
								{
									if (uHFSettings.VariableReferenceUSER == EnumVariableReference.Global)
									{
										ShowError("Cmp00000349");
									}
									else
									{
										ShowError("Cmp00000348");
									}
									throw new BodyCommandBuilderException("E_RFIDVariableData");
								}
								int num6 = m_oPrinterEncoding.LenB(designObjectData2);
								if (num6 != 0 && num6 < oRfid.MinDataBytesUSER && uHFSettings.IsRemoveTrailingSpaces)
								{
									if (uHFSettings.VariableReferenceUSER == EnumVariableReference.Global)
									{
										ShowError("Cmp00000343");
									}
									else
									{
										ShowError("Cmp00000342");
									}
									throw new BodyCommandBuilderException("E_RFIDVariableData");
								}
								if (oRfid.MaxDataBytesUSER < num6)
								{
									if (uHFSettings.VariableReferenceUSER == EnumVariableReference.Global)
									{
										ShowError("Cmp00000345");
									}
									else
									{
										ShowError("Cmp00000344");
									}
									throw new BodyCommandBuilderException("E_RFIDVariableData");
								}
								if (num6 % num4 != 0)
								{
									if (uHFSettings.VariableReferenceUSER == EnumVariableReference.Global)
									{
										ShowError("Cmp00000347");
									}
									else
									{
										ShowError("Cmp00000346");
									}
									throw new BodyCommandBuilderException("E_RFIDVariableData");
								}
							}
						}
					}
					else
					{
						// For fixed HEX data, every space, not only trailing ones, is replaced by
						// the hex code of a space.
						if (uHFSettings.IsRemoveTrailingSpaces)
						{
							if (uHFSettings.IsEnableEPC)
							{
								designObjectData = designObjectData.TrimEnd(Array.Empty<char>());
							}
							if (uHFSettings.IsEnableUSER)
							{
								designObjectData2 = designObjectData2.TrimEnd(Array.Empty<char>());
							}
						}
						if (uHFSettings.InputFormat == EnumInputFormat.HEX)
						{
							byte[] bytes3 = m_oAscIIEncoding.Encoding.GetBytes(" ");
							if (bytes3.Length == 1)
							{
								m_oPrinterEncoding.LenB(designObjectData);
								string newValue = bytes3[0].ToString("X2");
								if (uHFSettings.IsEnableEPC)
								{
									designObjectData = designObjectData.Replace(" ", newValue);
								}
								if (uHFSettings.IsEnableUSER)
								{
									designObjectData2 = designObjectData2.Replace(" ", newValue);
								}
							}
						}
					}
					// ConvertHexString writes each character's encoded byte as two hex digits. So
					// "AB" becomes "4142" in an ASCII-compatible printer encoding. RFID-type
					// variables skip this.
					if (uHFSettings.InputFormat == EnumInputFormat.HEX)
					{
						if (uHFSettings.DataTypeUHF == EnumDataType.Variable)
						{
							if (!flag2)
							{
								designObjectData = ConvertHexString(designObjectData);
							}
							if (!flag3)
							{
								designObjectData2 = ConvertHexString(designObjectData2);
							}
						}
						else
						{
							designObjectData = ConvertHexString(designObjectData);
							designObjectData2 = ConvertHexString(designObjectData2);
						}
					}
					else if (uHFSettings.InputFormat == EnumInputFormat.BINARY)
					{
						if (uHFSettings.DataTypeUHF == EnumDataType.Variable)
						{
							if (!flag2)
							{
								designObjectData = ConverBinaryDataTotHexString(designObjectData);
							}
							if (!flag3)
							{
								designObjectData2 = ConverBinaryDataTotHexString(designObjectData2);
							}
						}
						else
						{
							designObjectData = ConverBinaryDataTotHexString(designObjectData);
							designObjectData2 = ConverBinaryDataTotHexString(designObjectData2);
						}
					}
					// History holds the converted values, and only for enabled banks.
					if (uHFSettings.IsEnableEPC)
					{
						RegistRFIDHistoryData("epc", designObjectData);
					}
					if (uHFSettings.IsEnableUSER)
					{
						RegistRFIDHistoryData("user", designObjectData2);
					}
					StringBuilder stringBuilder3 = new StringBuilder();
					string text9 = string.Empty;
					// For chips None, M730 and M750 the lock field has five two-character codes.
					// They are the USER lock, a fixed "XX", the general lock, the kill code lock
					// and the EPC lock. "10" means password lock, "11" permanent lock and "XX"
					// neither.
					if (uHFSettings.ICChip == EnumICChip.None || uHFSettings.ICChip == EnumICChip.M730 || uHFSettings.ICChip == EnumICChip.M750)
					{
						bool isEnableUSER = uHFSettings.IsEnableUSER;
						bool flag4 = uHFSettings.ICChip == EnumICChip.None;
						if (isEnableUSER && uHFSettings.ICTagDataProtection)
						{
							switch (uHFSettings.DataProtectionLockUSER)
							{
							case EnumDataProtectionLock.PasswordLock:
								stringBuilder3.Append("10");
								break;
							case EnumDataProtectionLock.PermanentLock:
								stringBuilder3.Append("11");
								break;
							default:
								stringBuilder3.Append("XX");
								break;
							}
						}
						else
						{
							stringBuilder3.Append("XX");
						}
						stringBuilder3.Append("XX");
						// The general lock is written only when protection is on and the EPC or
						// USER lock is a password lock.
						if (!uHFSettings.ICTagDataProtection)
						{
							stringBuilder3.Append("XX");
						}
						else if (uHFSettings.DataProtectionLockEPC == EnumDataProtectionLock.PasswordLock || uHFSettings.DataProtectionLockUSER == EnumDataProtectionLock.PasswordLock)
						{
							switch (uHFSettings.DataProtectionLock)
							{
							case EnumDataProtectionLock.PasswordLock:
								stringBuilder3.Append("10");
								break;
							case EnumDataProtectionLock.PermanentLock:
								stringBuilder3.Append("11");
								break;
							default:
								stringBuilder3.Append("XX");
								break;
							}
						}
						else
						{
							stringBuilder3.Append("XX");
						}
						// The kill code lock is written only for chip None with
						// ICTagDisablePassword set.
						if (flag4 && uHFSettings.ICTagDisablePassword)
						{
							switch (uHFSettings.KillCodeLock)
							{
							case EnumKillCodeLock.PasswordLock:
								stringBuilder3.Append("10");
								break;
							case EnumKillCodeLock.PermanentLock:
								stringBuilder3.Append("11");
								break;
							default:
								stringBuilder3.Append("XX");
								break;
							}
						}
						else
						{
							stringBuilder3.Append("XX");
						}
						// Example: chip None, USER enabled, protection on, USER lock permanent,
						// EPC and general locks password, no disable password. This gives
						// "11XX10XX10".
						if (uHFSettings.ICTagDataProtection)
						{
							switch (uHFSettings.DataProtectionLockEPC)
							{
							case EnumDataProtectionLock.PasswordLock:
								stringBuilder3.Append("10");
								break;
							case EnumDataProtectionLock.PermanentLock:
								stringBuilder3.Append("11");
								break;
							default:
								stringBuilder3.Append("XX");
								break;
							}
						}
						else
						{
							stringBuilder3.Append("XX");
						}
					}
					else if (uHFSettings.ICTagDataProtection)
					{
						// Other chips get ten '1' characters when protection is on, and an empty
						// field otherwise.
						stringBuilder3.Append("1111111111");
					}
					text9 = stringBuilder3.ToString();
					ReplaceBodyParam("[EPCEncode]", ref text2, new object[1] { "e:h" });
					ReplaceBodyParam("[RfidWsb]", ref text2, new object[1] { uHFSettings.UserStartBlock });
					// An empty part removes its placeholder entirely, so no ",epc:" or ",usr:"
					// prefix appears.
					if (string.IsNullOrEmpty(designObjectData))
					{
						if (text2.Contains("[RfidEpcData]"))
						{
							text2 = text2.Replace("[RfidEpcData]", string.Empty);
						}
					}
					else
					{
						ReplaceBodyParam("[RfidEpcData]", ref text2, new object[2] { ",epc:", designObjectData });
					}
					if (string.IsNullOrEmpty(designObjectData2))
					{
						if (text2.Contains("[RfidUsrData]"))
						{
							text2 = text2.Replace("[RfidUsrData]", string.Empty);
						}
					}
					else
					{
						ReplaceBodyParam("[RfidUsrData]", ref text2, new object[2] { ",usr:", designObjectData2 });
					}
					ReplaceBodyParam("[RfidLc2]", ref text2, new object[1] { text9 });
					ReplaceBodyParam("[RfidApw]", ref text2, new object[1] { uHFSettings.AccessPassword });
					ReplaceBodyParam("[RfidKpw]", ref text2, new object[1] { uHFSettings.KillPassword });
					ReplaceBodyParam("[RfidFsw]", ref text2, new object[1] { "1" });
				}
				// Non-UHF settings reach this point with the raw template from GetCommand.
				byte[] array2 = m_oAscIIEncoding.Encoding.GetBytes(text2);
				RegistCommand(oRfid, array2, oDesignSettings, sBPLCacheData);
			}
			if (!string.IsNullOrEmpty(sDesignObjectData))
			{
				AddPreviousSBPLCommand_object(oRfid, sDesignObjectData);
			}
			else
			{
				AddPreviousSBPLCommand_string(oRfid, text);
			}
		}

		/// <summary>
		/// Returns null or empty input unchanged. Otherwise it encodes the string with the printer
		/// encoding and writes each byte as two uppercase hex digits.
		/// </summary>
		private string ConvertHexString(string sData)
		{
			string text = string.Empty;
			if (string.IsNullOrEmpty(sData))
			{
				return sData;
			}
			foreach (byte b in GetByteData(sData, m_oPrinterEncoding.Encoding, false))
			{
				text += b.ToString("X2");
			}
			return text;
		}

		/// <summary>
		/// Converts binary digits to hex by reading four-digit groups from the right and prepending
		/// one lowercase hex digit per group. The leftmost short group is taken from the start.
		/// E.g. "1011111" gives "1111" → "f", then "101" → "5", so the result is "5f".
		/// </summary>
		private string ConverBinaryDataTotHexString(string sData)
		{
			string text = string.Empty;
			string text2 = string.Empty;
			try
			{
				if (!string.IsNullOrEmpty(sData))
				{
					int num = 0;
					while (num < sData.Length)
					{
						if (sData.Length - num < 4)
						{
							text = sData.Substring(0, sData.Length - num);
						}
						else
						{
							text = sData.Substring(sData.Length - num - 4, 4);
						}
						// Any character that is not a binary digit makes the base-2 parse throw,
						// and the catch then returns an empty string.
						text2 = Convert.ToString(Convert.ToInt32(text, 2), 16) + text2;
						num += 4;
					}
				}
			}
			catch
			{
				text2 = string.Empty;
			}
			// An odd digit count gets one leading '0' so the result covers whole bytes, e.g. "101"
			// gives "5", then "05".
			if (!string.IsNullOrEmpty(text2) && text2.Length % 2 != 0)
			{
				text2 = text2.PadLeft(text2.Length + 1, '0');
			}
			return text2;
		}

		/// <summary>
		/// Sends a finished command to one of three places. Pregenerate mode stores it on the
		/// object's PregeneratedCommands via m_oPregeneratedCommand. Diversion mode adds it to the
		/// SBPL cache list and the body. Otherwise it goes straight into the body.
		/// </summary>
		private void RegistCommand(DesignObject oObject, byte[] command, DesignSettings oDesignSettings, SBPLCacheData oSBPLCacheData)
		{
			// Pregenerate is checked first, so the diversion path is not taken when both flags are
			// set.
			if (IsPregenerate)
			{
				m_oPregeneratedCommand.BinaryData = command;
				oObject.PregeneratedCommands.Add(m_oPregeneratedCommand);
			}
			else if (IsPreviousCommandDiversion)
			{
				// The cache entry keeps the command without the locate prefix; only the body copy
				// gets one.
				oSBPLCacheData.BinaryData = command;
				m_lstSBPLCacheDataList.Add(oSBPLCacheData);
				string text = string.Empty;
				if (oSBPLCacheData.IsLocate)
				{
					text = m_oReplaceFormatList.GetCommand("&Locate&");
					text = text.Replace('^', '\u001b');
					// Rebuilds the locate prefix that diversion mode deferred, using the X and Y
					// on the cache data and a null cache reference.
					SBPLCacheData oSBPLCacheData2 = null;
					ReplaceLocateCommand(oObject.Rotation, oSBPLCacheData.X, oSBPLCacheData.Y, oDesignSettings, ref text, ref oSBPLCacheData2);
				}
				byte[] array = m_oAscIIEncoding.Encoding.GetBytes(text);
				// A null or empty command leaves only the locate prefix, which is itself empty
				// when IsLocate is false.
				if (command != null && command.Count() > 0)
				{
					array = ReplaceByteData(array, array.Length, 0, command);
				}
				m_oBodyCommand.Add(array);
			}
			else
			{
				m_oBodyCommand.Add(command);
			}
		}
	}
}
