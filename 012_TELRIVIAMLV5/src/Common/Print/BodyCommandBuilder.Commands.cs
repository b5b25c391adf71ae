/*
 * Turns design objects (raw command objects and two kinds of RFID objects) into printer command
 * bytes and sends them to one of three destinations. Each Build method first asks
 * BuildCommadWithPreviousSBPLCommand_object or _string whether the previous object's cached SBPL
 * can be reused. Only when it cannot does it take a template from GetCommand or the &Locate&
 * format, fill its placeholders, encode it through m_oAscIIEncoding and pass it to RegistCommand.
 * RegistCommand routes by mode: IsPregenerate stores the bytes on the object through the shared
 * m_oPregeneratedCommand, IsPreviousCommandDiversion caches them with an optional locate prefix,
 * and otherwise they go straight into m_oBodyCommand. Each Build method ends by recording the
 * current data or name with AddPreviousSBPLCommand_*, whether or not a new command was built.
 */
using System;
using System.Linq;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.Variable.Data;

namespace TELRIVIA.MLV5.Common.Print
{
	/// <summary>
	/// プリント機能のコマンド生成クラス
	/// </summary>
	public partial class BodyCommandBuilder
	{
		#region 神Object

		/// <summary>
		/// 指定オブジェクトから、シリアライズデータのコマンドを生成する
		/// </summary>
		/// <param name="oCommand">対象オブジェクト</param>
		/// <param name="sDesignObjectData">オブジェクトのデータ</param>
		/// <param name="oDesignSettings">デザインに関する設定</param>
		private void BuildCommandObjectCommand(Command oCommand, string sDesignObjectData, DesignSettings oDesignSettings)
		{
			// Holds the &Locate& format text only when the object is in the design area and
			// neither pregeneration nor diversion caching is active. In every other case it stays
			// empty, so the encoded command is either locate bytes followed by the data, or the
			// data alone.
			string sCommand = string.Empty;
			string sLayoutName = oCommand.Name;
			bool isREPConsistentCommandComplete;

			// Reuse is keyed by the object's data when it has any, and otherwise by its layout
			// name. The same choice is repeated when recording at the end, so the next object is
			// compared against the same kind of key.
			if (!string.IsNullOrEmpty(sDesignObjectData)) {
				isREPConsistentCommandComplete = BuildCommadWithPreviousSBPLCommand_object(oCommand, sDesignObjectData, oDesignSettings);
			}
			else {
				isREPConsistentCommandComplete = BuildCommadWithPreviousSBPLCommand_string(oCommand, sLayoutName, oDesignSettings);
			}

			// A new command is built only when the previous SBPL could not be reused. Reuse skips
			// all encoding, but the recording step at the end still runs.
			if (!isREPConsistentCommandComplete) {

				// m_oPregeneratedCommand is shared builder state that the locate flag and
				// RegistCommand write into. It must be replaced here, before either runs for this
				// object, so that nothing carries over from the previous object.
				m_oPregeneratedCommand = new GeneratedCommand();
				SBPLCacheData oSBPLCacheData;

				// A cache entry exists only in diversion mode, because RegistCommand dereferences
				// it in that mode. The locate code below treats null as the sign that the locate
				// text goes straight into sCommand.
				if (IsPreviousCommandDiversion) {
					oSBPLCacheData = new SBPLCacheData();
					oSBPLCacheData.Name = sLayoutName;
				}
				else {
					oSBPLCacheData = null;
				}

				//	デザイン領域か否か
				if( oCommand.IsDesignArea ) {
					//	プレ生成ではない場合
					if( IsPregenerate == false ) {
						//	通常命令連続の場合
						if( oSBPLCacheData == null ) {
							//	Locate
							sCommand = m_oReplaceFormatList.GetCommand("&Locate&");
							//	制御コードの変換
							sCommand = sCommand.Replace('^', LibPrnSPL.Keys.ESC);
						}
						//	コマンド連続きりかえの場合
						else {
							//	ロケートを実行する必要があるため、ファクトリへの登録で値を格納する
							oSBPLCacheData.IsLocate = true;
						}
					}
					//	プレ生成の場合
					else {
						//	ロケートを実行する必要があるため、ファクトリへの登録で値を格納する
						m_oPregeneratedCommand.IsLocate = true;
					}
					//	Locateのデータを置換
					ReplaceLocateCommand(oCommand.Rotation, oCommand.X, oCommand.Y, oDesignSettings, ref sCommand, ref oSBPLCacheData);
				}

				//	データ
				byte[] command = m_oAscIIEncoding.Encoding.GetBytes(sCommand);

				byte[] data;
				// Escape-format data is turned into bytes by GetByteData. Other data is Base64
				// text: an empty string decodes to an empty array, and malformed text makes
				// Convert.FromBase64String throw FormatException out of this method.
				if (oCommand.IsEscapeDataFormat) {
					data = GetByteData(sDesignObjectData);
				}
				else {
					data = Convert.FromBase64String(sDesignObjectData);
				}


				// ReplaceByteData is given the command's own length as the position and zero as
				// the count, which places the data after any locate bytes. A null result from
				// GetByteData leaves the locate bytes as they are.
				if (data != null) {
					//	命令にデータを置換する
					command = ReplaceByteData(command, command.Length, 0, data);
				}

				//	SBPLコマンドのファクトリへ登録
				RegistCommand(oCommand, command, oDesignSettings, oSBPLCacheData);
			}
			//	シリアライズファイルのSBPLを追加する
			if (!string.IsNullOrEmpty(sDesignObjectData)) {
				// Recording happens on both the reused path and the newly built path, so the
				// following object can be compared against this one.
				AddPreviousSBPLCommand_object(oCommand, sDesignObjectData);
			}
			else {
				AddPreviousSBPLCommand_string(oCommand, sLayoutName);
			}
		}

		/// <summary>
		/// 指定オブジェクトから、シリアライズデータのコマンドを生成する
		/// </summary>
		/// <param name="oRfid">対象オブジェクト</param>
		/// <param name="sDesignObjectData">オブジェクトのデータ</param>
		/// <param name="oDesignSettings">デザインに関する設定</param>
		private void BuildRfidObjectCommand(Rfid oRfid, string sDesignObjectData, DesignSettings oDesignSettings)
		{
			//	プリンタがRFIDコマンドを解しない場合
			if( m_oPrinter.PrinterInfo.RfidCommand.Exist == false ) {
				// This check comes before any reuse or caching, so an RFID object on a printer
				// without RFID commands stops here even when a previous command could have been
				// reused.
				throw new BodyCommandBuilderException("E_NotSupportCommand");
			}

			string sLayoutName = oRfid.Name;
			bool isREPConsistentCommandComplete;

			//	シリアライズ対象の場合
			if (!string.IsNullOrEmpty(sDesignObjectData)) {
				isREPConsistentCommandComplete = BuildCommadWithPreviousSBPLCommand_object(oRfid, sDesignObjectData, oDesignSettings);
			}
			else {
				isREPConsistentCommandComplete = BuildCommadWithPreviousSBPLCommand_string(oRfid, sLayoutName, oDesignSettings);
			}

			//	直前オブジェクトのシリアライズデータの結合ができない場合
			if (!isREPConsistentCommandComplete) {

				m_oPregeneratedCommand = new GeneratedCommand();

				SBPLCacheData oSBPLCacheData;

				if (IsPreviousCommandDiversion) {
					oSBPLCacheData = new SBPLCacheData();
					oSBPLCacheData.Name = sLayoutName;
				}
				else {
					oSBPLCacheData = null;
				}

				//全列挙で判定しているため、非表示としているもの以外、後に追加した場合は追加処理が必要
				oRfid.IsUseRemoveTrailingSpacesInputFormat = m_oLayoutFile.IsFileVersionAtLeast(5, Common.App.EnumMLFileFormat.MLV6, false);

				// The HF sub-key selects which RFID template row GetCommand returns. If no row
				// matches, GetCommand throws E_GetCommand.
				string sSubKey = GetRfidHFSubKey(oRfid);

				//	コマンド作成
				string sCommand = GetCommand("RFID", sSubKey, new ReplaceAnyCommandParam(), ref oSBPLCacheData);

				//16進数、2進数の入力を許可しないかどうか、文字数制限をかけるかどうか
				bool IsAsciiFormat = true;

				//RFIDコマンド編集
				if (oRfid.IsUseRemoveTrailingSpacesInputFormat) {
					// Validation runs only when the file-version check above set
					// IsUseRemoveTrailingSpacesInputFormat; otherwise IsAsciiFormat stays true and
					// the data reaches [RfidDataLength] and [Data] unchecked. HEX and BINARY both
					// clear IsAsciiFormat, which [RfidDataLength] receives together with the data.
					if (oRfid.InputFormat == EnumInputFormat.HEX) {
						IsAsciiFormat = false;
						// Only variable data is checked here; pasted data passes through. The
						// variable item is looked up only to name it in the error message, from
						// the layout file for Local references and from the global file otherwise,
						// and a missing file or item leaves the name empty.
						if (oRfid.DataType == EnumDataType.Variable && !LibString.IsHexString(sDesignObjectData)) {
							//	バリアブルが16進数指定の時に、にASCII で値が入っていた場合はエラー
							VariableItem oVariableItem = null;
							if (oRfid.VariableReference == Variable.EnumVariableReference.Local) {
								if (m_oLayoutFile != null) {
									oVariableItem = m_oLayoutFile.Variables.GetVariable(oRfid.VariableNumber);
								}
							}
							else {
								if (m_oGlobalFile != null) {
									oVariableItem = m_oGlobalFile.Variables.GetVariable(oRfid.VariableNumber);
								}
							}

							var sVariableName = oVariableItem != null ? oVariableItem.Name : string.Empty;
							// ShowError reports to the user first, and then the exception stops
							// this object, so nothing is registered or recorded for it.
							ShowError("Err07070101", oRfid.Name, sVariableName);

							throw new BodyCommandBuilderException("E_RFIDVariableData");
						}
					}
					else if (oRfid.InputFormat == EnumInputFormat.BINARY) {
						IsAsciiFormat = false;
						//	RFIDのデータのBinaryコードの場合
						if (oRfid.DataType == EnumDataType.Variable && !LibString.IsBinaryString(sDesignObjectData)) {
							//	バリアブルが2進数指定の時に、2進数以外でバリアブルデータの中に値が入っていた場合はエラー
							VariableItem oVariableItem = null;
							if (oRfid.VariableReference == Variable.EnumVariableReference.Local) {
								if (m_oLayoutFile != null) {
									oVariableItem = m_oLayoutFile.Variables.GetVariable(oRfid.VariableNumber);
								}
							}
							else {
								if (m_oGlobalFile != null) {
									oVariableItem = m_oGlobalFile.Variables.GetVariable(oRfid.VariableNumber);
								}
							}
							var sVariableName = oVariableItem != null ? oVariableItem.Name : string.Empty;
							ShowError("Err07070105", oRfid.Name, sVariableName);

							throw new BodyCommandBuilderException("E_RFIDVariableData");
						}
						// BINARY data, checked or pasted, is converted to hex before
						// [RfidDataLength] and [Data] see it, so both are filled with the hex
						// form; for example "101101" becomes "2d".
						sDesignObjectData = ConverBinaryDataTotHexString(sDesignObjectData);
					}
				}

				//	[InletType]
				ReplaceBodyParam("[InletType]", ref sCommand, new object[] { oRfid.InletType }, null);
				//	[ErrorDisregard]
				ReplaceBodyParam("[ErrorDisregard]", ref sCommand, new object[] { oRfid.TagErrorIgnore, oRfid.TagErrorIgnoreNumber }, null);
				//	[RfidDataLength]
				ReplaceBodyParam("[RfidDataLength]", ref sCommand, new object[] { sDesignObjectData, IsAsciiFormat }, null);

				//	データ入力コマンド
				byte[] command = m_oAscIIEncoding.Encoding.GetBytes(sCommand);
				// The index of [Data] in the string is handed to ReplaceByteData together with the
				// placeholder's length, so the placeholder is swapped for the data bytes from
				// GetByteData. A template without [Data] is registered without data.
				int iPostion = sCommand.IndexOf("[Data]");
				if (iPostion >= 0) {
					//	データ入力
					// This code added to encode all byte data and fix special character issue.
					byte[] data = GetByteData(sDesignObjectData);
					if (data != null) {
						//	命令にデータを置換する
						command = ReplaceByteData(command, iPostion, "[Data]".Length, data);
					}
				}

				//	SBPLコマンドのファクトリへ登録
				RegistCommand(oRfid, command, oDesignSettings, oSBPLCacheData);
			}

			//	シリアライズファイルのSBPLを追加する
			if (!string.IsNullOrEmpty(sDesignObjectData)) {
				AddPreviousSBPLCommand_object(oRfid, sDesignObjectData);
			}
			else {
				AddPreviousSBPLCommand_string(oRfid, sLayoutName);
			}
		}


		/// <summary>
		/// 指定オブジェクトから、RFIDオブジェクトのシリアライズデータのコマンドを生成する
		/// </summary>
		/// <param name="oRfid">対象オブジェクト</param>
		/// <param name="sDesignObjectData">オブジェクトのデータ</param>
		/// <param name="oDesignSettings">デザインに関する設定</param>
		private void BuildRfidExObjectCommand(Rfid oRfid, string sDesignObjectData, DesignSettings oDesignSettings)
		{
			//	プリンタがRFIDコマンドを解しない場合
			if ((m_oPrinter.PrinterInfo.RfidCommand.Exist == false)) {
				throw new BodyCommandBuilderException("E_NotSupportCommand");
			}

			var sLayoutName = oRfid.Name;
			bool isREPConsistentCommandComplete;

			//	シリアライズ対象の場合
			if (!string.IsNullOrEmpty(sDesignObjectData)) {
				isREPConsistentCommandComplete = BuildCommadWithPreviousSBPLCommand_object(oRfid, sDesignObjectData, oDesignSettings);
			}
			else {
				isREPConsistentCommandComplete = BuildCommadWithPreviousSBPLCommand_string(oRfid, sLayoutName, oDesignSettings);
			}

			//	直前オブジェクトのシリアライズデータの結合ができない場合
			if (!isREPConsistentCommandComplete) {

				m_oPregeneratedCommand = new GeneratedCommand();

				SBPLCacheData oSBPLCacheData;

				if (IsPreviousCommandDiversion) {
					oSBPLCacheData = new SBPLCacheData();
					oSBPLCacheData.Name = sLayoutName;
				}
				else {
					oSBPLCacheData = null;
				}

				//	RFIDコマンドだった場合、データ登録 - 初期化を行う
				ClearRFIDHistoryData();

				// ClearRFIDHistoryData has just reset the history, so the epc and user entries
				// registered below belong to this object only. GetRfidSubKey, not the HF variant,
				// picks the template row here.
				string sSubKey = GetRfidSubKey(oRfid);

				//	コマンド作成
				string sCommand = GetCommand("RFID", sSubKey, new ReplaceAnyCommandParam(), ref oSBPLCacheData);

				//RFIDコマンド編集
				if (oRfid.CommunicationBandSettings is UHFSettings) {

					// Only UHF settings fill the template. For any other band settings, the
					// template from GetCommand is encoded and registered exactly as it was
					// returned.
					var oUHFSettings = (oRfid.CommunicationBandSettings as UHFSettings);

					var sData_EPC = string.Empty;
					var sData_USER = string.Empty;

					// With both areas enabled, the data holds the EPC and USER text joined by
					// "<__>". One part fills EPC only, two parts fill both, and three or more
					// leave both empty. With only EPC enabled the whole data is EPC, and with only
					// USER enabled both stay empty.
					if (oUHFSettings.IsEnableEPC && oUHFSettings.IsEnableUSER) {
						string[] sDataW = sDesignObjectData.Split(new string[] { "<__>" }, StringSplitOptions.None);
						if (sDataW.Length == 1) {
							sData_EPC = sDataW[0];
						}
						else if (sDataW.Length == 2) {
							sData_EPC = sDataW[0];
							sData_USER = sDataW[1];
						}
					}
					else if (oUHFSettings.IsEnableEPC) {
						sData_EPC = sDesignObjectData;
					}

					//epc / usr が Variableだったかのフラグ
					var IsEPCData_VariableType = false;
					var IsUSERData_VariableType = false;

					VariableItem oEPCVariableItem = null;
					VariableItem oUSERVariableItem = null;

					// In variable mode, each area's variable is looked up by its reference: the
					// layout file for Local and the global file otherwise. An area bound to a
					// variable of type RFID skips the packing, space handling, validation and
					// ASCII or BINARY conversion below.
					if (oUHFSettings.DataTypeUHF == EnumDataType.Variable) {
						//	バリアブルだった場合の処理

						if (oUHFSettings.VariableReferenceEPC == Variable.EnumVariableReference.Local) {
							if (m_oLayoutFile != null) {
								oEPCVariableItem = m_oLayoutFile.Variables.GetVariable(oUHFSettings.VariableNumberEPC);
							}
						}
						else {
							if (m_oGlobalFile != null) {
								oEPCVariableItem = m_oGlobalFile.Variables.GetVariable(oUHFSettings.VariableNumberEPC);
							}
						}

						if (oUHFSettings.VariableReferenceUSER == Variable.EnumVariableReference.Local) {
							if (m_oLayoutFile != null) {
								oUSERVariableItem = m_oLayoutFile.Variables.GetVariable(oUHFSettings.VariableNumberUSER);
							}
						}
						else {
							if (m_oGlobalFile != null) {
								oUSERVariableItem = m_oGlobalFile.Variables.GetVariable(oUHFSettings.VariableNumberUSER);
							}
						}

						// Only a variable that is found and has type RFID sets the flag. An
						// unresolved reference leaves the area processed like ordinary text.
						if (oEPCVariableItem != null && oEPCVariableItem.Type == Variable.EnumVariableType.RFID) {
							IsEPCData_VariableType = true;
						}
						if (oUSERVariableItem != null && oUSERVariableItem.Type == Variable.EnumVariableType.RFID) {
							IsUSERData_VariableType = true;
						}

						//	ここはループ。ソースを共通化するための処理
						if (oUHFSettings.IsEnableEPC) {
							//	epc要素が割り当てられ、かつ、EPC1がバリアブル、かつ、バリアブルに割り当てられぬ変数の場合
							if (IsEPCData_VariableType == false) {
								//	要素の変換を定義のエンコード単位に合わせて文字数分の連結を行う
								m_oMLEdit.PackString(sData_EPC, '\u0004'.ToString(), false, out sData_EPC);
								// PackString runs twice, once for each control character, and
								// writes its result back into sData_EPC each time.
								// ReplaceAiIndicator then rewrites the parentheses.
								m_oMLEdit.PackString(sData_EPC, '\u0005'.ToString(), false, out sData_EPC);

								//	"("と")"を変換する
								sData_EPC = ReplaceAiIndicator(sData_EPC, false);

								// Trimming comes before the HEX space handling, so with
								// IsRemoveTrailingSpaces on there are no trailing spaces left for
								// that step to encode.
								if (oUHFSettings.IsRemoveTrailingSpaces) {
									sData_EPC = sData_EPC.TrimEnd();
								}

								//空白を置換する
								if (oUHFSettings.InputFormat == EnumInputFormat.HEX) {
									// In HEX input, trailing spaces become the space byte's hex
									// code. The trimmed text gets that two-character code appended
									// until it is at least as long as LenB of the untrimmed text,
									// and is then cut to that length. For "AB  ", if LenB gives 4
									// and the space byte is 0x20, the result is "AB20". This step
									// runs only when the encoding yields a single byte for a
									// space.
									var oBytes_Space = m_oAscIIEncoding.Encoding.GetBytes(" ");
									if (oBytes_Space.Length == 1) {
										var iByteLength = m_oPrinterEncoding.LenB(sData_EPC);
										var sSpaceCode = oBytes_Space[0].ToString("X2");
										//置換
										var oSb = new System.Text.StringBuilder();
										var sStrValue = sData_EPC.TrimEnd();
										while (iByteLength > sStrValue.Length) {
											oSb.Length = 0;
											oSb.Append(sStrValue);
											oSb.Append(sSpaceCode);
											sStrValue = oSb.ToString();
										}
										sData_EPC = sStrValue;
										//	要素の文字列が許容量を超えた場合は削除する
										if (iByteLength != sStrValue.Length) {
											sData_EPC = sData_EPC.Substring(0, iByteLength);
										}
									}
								}

								if (!string.IsNullOrEmpty(sData_EPC)) {			//	入力の内容が""のときはバイト数のチェックをしない

									// The block unit depends on chip and format: MonzaR6 needs
									// multiples of 8 in HEX, 32 in BINARY and 4 otherwise, and
									// every other chip needs 4, 16 and 2. The unit is checked
									// against LenB of the data below.
									var iCustomBytes = 0;

									//	EPCのブロックのバイト数(16進数で8単位、2進数で32単位)
									switch (oUHFSettings.ICChip) {
										case EnumICChip.MonzaR6:
											switch (oUHFSettings.InputFormat) {
												case EnumInputFormat.HEX:
													iCustomBytes = 8;
													break;
												case EnumInputFormat.BINARY:
													iCustomBytes = 32;
													break;
												default:
													iCustomBytes = 4;
													break;
											}
											break;
										default:
										case EnumICChip.None:
										case EnumICChip.M750:
											switch (oUHFSettings.InputFormat) {
												case EnumInputFormat.HEX:
													iCustomBytes = 4;
													break;
												case EnumInputFormat.BINARY:
													iCustomBytes = 16;
													break;
												default:
													iCustomBytes = 2;
													break;
											}
											break;
									}

									//	入力データが正しいかのチェック
									if (oUHFSettings.InputFormat == EnumInputFormat.HEX) {
										// HEX text must pass LibString.IsHexString and BINARY text
										// must pass LibString.IsBinaryString. ASCII text gets no
										// character check, only the length checks.
										if (!LibString.IsHexString(sData_EPC)) {
											ShowError("Err07070101", "EPC", oEPCVariableItem.Name);
											throw new BodyCommandBuilderException("E_RFIDVariableData");
										}
									}
									else if (oUHFSettings.InputFormat == EnumInputFormat.BINARY) {
										//	RFIDのデータのBinaryコードの場合
										if (!LibString.IsBinaryString(sData_EPC)) {
											//	バリアブルが2進数指定の時に、2進数以外でバリアブルデータの中に値が入っていた場合はエラー
											ShowError("Err07070105", "EPC", oEPCVariableItem.Name);
											throw new BodyCommandBuilderException("E_RFIDVariableData");
										}
									}

									//	バイト数
									var iBytes = m_oPrinterEncoding.LenB(sData_EPC);

									// The minimum applies only to non-empty data with
									// IsRemoveTrailingSpaces on, while the maximum and the block
									// multiple always apply. Example for M750 in HEX: if LenB of
									// "3000AB" gives 6, then 6 % 4 = 2 raises Err07070104, even
									// when 6 lies between MinDataBytesEPC and MaxDataBytesEPC.
									if (iBytes != 0 && iBytes < oRfid.MinDataBytesEPC && oUHFSettings.IsRemoveTrailingSpaces) {
										//	32バイトに満たなかったらエラー
										ShowError("Err07070102", "EPC", oRfid.MinDataBytesEPC, oEPCVariableItem.Name);
										throw new BodyCommandBuilderException("E_RFIDVariableData");
									}
									if (oRfid.MaxDataBytesEPC < iBytes) {
										//	512バイトを超えていたらエラー
										ShowError("Err07070103", "EPC", oRfid.MaxDataBytesEPC, oEPCVariableItem.Name);
										throw new BodyCommandBuilderException("E_RFIDVariableData");
									}
									if (iBytes % iCustomBytes != 0) {
										//	許容の文字数でない場合 エラー
										ShowError("Err07070104", "EPC", iCustomBytes, oEPCVariableItem.Name);
										throw new BodyCommandBuilderException("E_RFIDVariableData");
									}
								}
							}
						}

						// The USER area repeats the EPC steps using the USER variable,
						// MinDataBytesUSER and MaxDataBytesUSER, and its error messages name the
						// area USER.
						if (oUHFSettings.IsEnableUSER) {
							//	user要素が割り当てられ、かつ、EPC1がバリアブル、かつ、バリアブルに割り当てられぬ変数の場合
							if (IsUSERData_VariableType == false) {
								//	要素の変換を定義のエンコード単位に合わせて文字数分の連結を行う
								m_oMLEdit.PackString(sData_USER, '\u0004'.ToString(), false, out sData_USER);
								m_oMLEdit.PackString(sData_USER, '\u0005'.ToString(), false, out sData_USER);

								//	"("と")"を変換する
								sData_USER = ReplaceAiIndicator(sData_USER, false);

								if (oUHFSettings.IsRemoveTrailingSpaces) {
									sData_USER = sData_USER.TrimEnd();
								}

								//空白を置換する
								if (oUHFSettings.InputFormat == EnumInputFormat.HEX) {
									var oBytes_Space = m_oAscIIEncoding.Encoding.GetBytes(" ");
									if (oBytes_Space.Length == 1) {
										var iByteLength = m_oPrinterEncoding.LenB(sData_USER);
										var sSpaceCode = oBytes_Space[0].ToString("X2");
										//置換
										var oSb = new System.Text.StringBuilder();
										var sStrValue = sData_USER.TrimEnd();
										while (iByteLength > sStrValue.Length) {
											oSb.Length = 0;
											oSb.Append(sStrValue);
											oSb.Append(sSpaceCode);
											sStrValue = oSb.ToString();
										}
										sData_USER = sStrValue;
										//	要素の文字列が許容量を超えた場合は削除する
										if (iByteLength != sStrValue.Length) {
											sData_USER = sData_USER.Substring(0, iByteLength);
										}
									}
								}

								if (!string.IsNullOrEmpty(sData_USER)) {			//	入力の内容が""のときはバイト数のチェックをしない
									var iCustomBytes = 0;

									//	EPCのブロックのバイト数(16進数で8単位、2進数で32単位)
									switch (oUHFSettings.ICChip) {
										case EnumICChip.MonzaR6:
											switch (oUHFSettings.InputFormat) {
												case EnumInputFormat.HEX:
													iCustomBytes = 8;
													break;
												case EnumInputFormat.BINARY:
													iCustomBytes = 32;
													break;
												default:
													iCustomBytes = 4;
													break;
											}
											break;
										default:
										case EnumICChip.None:
										case EnumICChip.M750:
											switch (oUHFSettings.InputFormat) {
												case EnumInputFormat.HEX:
													iCustomBytes = 4;
													break;
												case EnumInputFormat.BINARY:
													iCustomBytes = 16;
													break;
												default:
													iCustomBytes = 2;
													break;
											}
											break;
									}

									//	入力データが正しいかのチェック
									if (oUHFSettings.InputFormat == EnumInputFormat.HEX) {
										if (!LibString.IsHexString(sData_USER)) {
											ShowError("Err07070101", "USER", oUSERVariableItem.Name);
											throw new BodyCommandBuilderException("E_RFIDVariableData");
										}
									}
									else if (oUHFSettings.InputFormat == EnumInputFormat.BINARY) {
										//	RFIDのデータのBinaryコードの場合
										if (!LibString.IsBinaryString(sData_USER)) {
											//	バリアブルが2進数指定の時に、2進数以外でバリアブルデータの中に値が入っていた場合はエラー
											ShowError("Err07070105", "USER", oUSERVariableItem.Name);
											throw new BodyCommandBuilderException("E_RFIDVariableData");
										}
									}

									//	バイト数
									var iBytes = m_oPrinterEncoding.LenB(sData_USER);

									if (iBytes != 0 && iBytes < oRfid.MinDataBytesUSER && oUHFSettings.IsRemoveTrailingSpaces) {
										//	32バイトに満たなかったらエラー
										ShowError("Err07070102", "USER", oRfid.MinDataBytesUSER, oUSERVariableItem.Name);
										throw new BodyCommandBuilderException("E_RFIDVariableData");
									}
									if (oRfid.MaxDataBytesUSER < iBytes) {
										//	512バイトを超えていたらエラー
										ShowError("Err07070103", "USER", oRfid.MaxDataBytesUSER, oUSERVariableItem.Name);
										throw new BodyCommandBuilderException("E_RFIDVariableData");
									}
									if (iBytes % iCustomBytes != 0) {
										//	許容の文字数でない場合 エラー
										ShowError("Err07070104", "USER", iCustomBytes, oUSERVariableItem.Name);
										throw new BodyCommandBuilderException("E_RFIDVariableData");
									}
								}
							}
						}
					}
					else {
						// Pasted data gets no validation. Trailing spaces are trimmed for each
						// enabled area when requested, and in HEX every remaining space, not only
						// trailing ones, is replaced by the space byte's hex code.
						if (oUHFSettings.IsRemoveTrailingSpaces) {
							if (oUHFSettings.IsEnableEPC) {
								sData_EPC = sData_EPC.TrimEnd();
							}
							if (oUHFSettings.IsEnableUSER) {
								sData_USER = sData_USER.TrimEnd();
							}
						}

						//空白を置換する
						if (oUHFSettings.InputFormat == EnumInputFormat.HEX) {
							var oBytes_Space = m_oAscIIEncoding.Encoding.GetBytes(" ");
							if (oBytes_Space.Length == 1) {
								var iByteLength = m_oPrinterEncoding.LenB(sData_EPC);
								var sSpaceCode = oBytes_Space[0].ToString("X2");
								//置換
								if (oUHFSettings.IsEnableEPC) {
									sData_EPC = sData_EPC.Replace(" ", sSpaceCode);
								}
								if (oUHFSettings.IsEnableUSER) {
									sData_USER = sData_USER.Replace(" ", sSpaceCode);
								}
							}
						}

					}


					// ASCII data becomes the uppercase hex of its printer-encoding bytes, BINARY
					// data is regrouped into hex digits, and HEX data is left as it is. In
					// variable mode, an area bound to an RFID-type variable is not converted.
					if (oUHFSettings.InputFormat == EnumInputFormat.ASCII) {
						if (oUHFSettings.DataTypeUHF == EnumDataType.Paste) {
							sData_EPC = ConvertHexString(sData_EPC);
							sData_USER = ConvertHexString(sData_USER);
						}
						else {
							//EPCが変数のとき
							if (IsEPCData_VariableType == false) {
								sData_EPC = ConvertHexString(sData_EPC);
							}
							if (IsUSERData_VariableType == false) {
								sData_USER = ConvertHexString(sData_USER);
							}
						}

					}
					else if (oUHFSettings.InputFormat == EnumInputFormat.BINARY) {
						//	RFIDのデータのBinaryコードの場合
						if (oUHFSettings.DataTypeUHF == EnumDataType.Paste) {
							sData_EPC = ConverBinaryDataTotHexString(sData_EPC);
							sData_USER = ConverBinaryDataTotHexString(sData_USER);
						}
						else {
							if (IsEPCData_VariableType == false) {
								sData_EPC = ConverBinaryDataTotHexString(sData_EPC);
							}
							if (IsUSERData_VariableType == false) {
								sData_USER = ConverBinaryDataTotHexString(sData_USER);
							}
						}
					}

					//	コマンド編集
					if (oUHFSettings.IsEnableEPC) {
						// The history receives only the final, converted data, and only for
						// enabled areas.
						RegistRFIDHistoryData("epc", sData_EPC);
					}
					if (oUHFSettings.IsEnableUSER) {
						RegistRFIDHistoryData("user", sData_USER);
					}

                    // For chips None, M730 and M750, the lock field is five two-character slots:
                    // the USER lock, a fixed XX, a DataProtectionLock slot used when EPC or USER
                    // asks for a password lock, the kill lock, and the EPC lock. The value 10
                    // means password lock, 11 permanent lock and XX none. For example, chip None
                    // with USER enabled, protection on, USER PermanentLock, EPC PasswordLock,
                    // DataProtectionLock PasswordLock and no disable password gives "11XX10XX10".
                    // Other chips get "1111111111" with protection on and an empty field without
                    // it.
                    var oSb_MEM = new System.Text.StringBuilder();
                    var sData_MEM = string.Empty;
					//LockType
					if (oUHFSettings.ICChip == EnumICChip.None || oUHFSettings.ICChip == EnumICChip.M730 || oUHFSettings.ICChip == EnumICChip.M750) {
						//	USERが有効であり、かつ、ICタグデータ破壊防止機能を使う
						var IsUSRLock = oUHFSettings.IsEnableUSER;
						// IsLock is true only for chip None, the one chip with a kill password, so
						// the kill password field is always "XX" for M730 and M750.
						var IsLock = oUHFSettings.ICChip == EnumICChip.None;
						if (IsUSRLock == true && oUHFSettings.ICTagDataProtection) {
							switch (oUHFSettings.DataProtectionLockUSER) {
								case EnumDataProtectionLock.PasswordLock:
									oSb_MEM.Append("10");
									break;
								case EnumDataProtectionLock.PermanentLock:
									oSb_MEM.Append("11");
									break;
								case EnumDataProtectionLock.Mask:
								default:
									oSb_MEM.Append("XX");
									break;
							}
						}
						else {
							oSb_MEM.Append("XX");
						}

						oSb_MEM.Append("XX");

						//	ICタグデータ破壊防止機能を使う
						if (oUHFSettings.ICTagDataProtection) {
							if (oUHFSettings.DataProtectionLockEPC == EnumDataProtectionLock.PasswordLock || oUHFSettings.DataProtectionLockUSER == EnumDataProtectionLock.PasswordLock) {
								switch (oUHFSettings.DataProtectionLock) {
									case EnumDataProtectionLock.PasswordLock:
										oSb_MEM.Append("10");
										break;
									case EnumDataProtectionLock.PermanentLock:
										oSb_MEM.Append("11");
										break;
									case EnumDataProtectionLock.Mask:
									default:
										oSb_MEM.Append("XX");
										break;
								}
							}
							else {
								oSb_MEM.Append("XX");
							}
						}
						else {
							oSb_MEM.Append("XX");
						}

						if (IsLock == true && oUHFSettings.ICTagDisablePassword) {
							switch (oUHFSettings.KillCodeLock) {
								case EnumKillCodeLock.PasswordLock:
									oSb_MEM.Append("10");
									break;
								case EnumKillCodeLock.PermanentLock:
									oSb_MEM.Append("11");
									break;
								default:
									oSb_MEM.Append("XX");
									break;
							}
						}
						else {
							oSb_MEM.Append("XX");
						}

						if (oUHFSettings.ICTagDataProtection) {
							switch (oUHFSettings.DataProtectionLockEPC) {
								case EnumDataProtectionLock.PasswordLock:
									oSb_MEM.Append("10");
									break;
								case EnumDataProtectionLock.PermanentLock:
									oSb_MEM.Append("11");
									break;
								case EnumDataProtectionLock.Mask:
								default:
									oSb_MEM.Append("XX");
									break;
							}
						}
						else {
							oSb_MEM.Append("XX");
						}
					}
					else if (oUHFSettings.ICTagDataProtection) {
						oSb_MEM.Append("1111111111");
					}
					sData_MEM = oSb_MEM.ToString();

					//	[EPCEncode]
					ReplaceBodyParam("[EPCEncode]", ref sCommand, new object[] { "e:h" }, null);
					//	[RfidWsb]
					ReplaceBodyParam("[RfidWsb]", ref sCommand, new object[] { oUHFSettings.UserStartBlock }, null);
					//	[RfidEpcData]
					if (string.IsNullOrEmpty(sData_EPC)) {
						if (sCommand.Contains("[RfidEpcData]")) {
							sCommand = sCommand.Replace("[RfidEpcData]", string.Empty);
						}
					}
					else {
						ReplaceBodyParam("[RfidEpcData]", ref sCommand, new object[] { ",epc:", sData_EPC }, null);
					}
					//	[RfidUsrData]
					if (string.IsNullOrEmpty(sData_USER)) {
						if (sCommand.Contains("[RfidUsrData]")) {
							sCommand = sCommand.Replace("[RfidUsrData]", string.Empty);
						}
					}
					else {
						ReplaceBodyParam("[RfidUsrData]", ref sCommand, new object[] { ",usr:", sData_USER }, null);
					}
					//	[RfidLc2]
					ReplaceBodyParam("[RfidLc2]", ref sCommand, new object[] { sData_MEM }, null);

					//	[RfidApw]
					ReplaceBodyParam("[RfidApw]", ref sCommand, new object[] { oUHFSettings.AccessPassword }, null);
					//	[RfidKpw]
					ReplaceBodyParam("[RfidKpw]", ref sCommand, new object[] { oUHFSettings.KillPassword }, null);
					//	[RfidFsw]
					// 固定値
					ReplaceBodyParam("[RfidFsw]", ref sCommand, new object[] { "1" }, null);
				}

				//	データ入力コマンド
				byte[] command = m_oAscIIEncoding.Encoding.GetBytes(sCommand);

				//	SBPLコマンドのファクトリへ登録
				RegistCommand(oRfid, command, oDesignSettings, oSBPLCacheData);
			}

			//	シリアライズファイルのSBPLを追加する
			if (!string.IsNullOrEmpty(sDesignObjectData)) {
				AddPreviousSBPLCommand_object(oRfid, sDesignObjectData);
			}
			else {
				AddPreviousSBPLCommand_string(oRfid, sLayoutName);
			}
		}

		/// <summary>
		/// 指定した16進数文字列をアスキーコードに変換して16進数文字列として返す
		/// </summary>
		/// <param name="sData">文字列</param>
		/// <returns>変換済み文字列</returns>
		private string ConvertHexString(string sData)
		{
			// Each byte from CommandBuilder.GetByteData in the printer encoding becomes two
			// uppercase hex digits, so in an ASCII-compatible encoding "AB" gives "4142". Null or
			// empty input is returned unchanged.
			string sTrans = string.Empty;
			if (string.IsNullOrEmpty(sData)) {
				return sData;
			}

			//文字列の16進変換
			foreach (var oByte in CommandBuilder.GetByteData(sData, m_oPrinterEncoding.Encoding, false)) {
				sTrans += oByte.ToString("X2");
			}

			// 16進数文字列を返す
			return sTrans;
		}

		/// <summary>
		/// 2進数文字列を16進数文字列で返す
		/// 16ビット文字列を4ビットづつに分け、16進データに変換する前処理
		/// </summary>
		/// <param name="sData">変換対象データ</param>
		/// <returns>変換後データ</returns>
		private string ConverBinaryDataTotHexString(string sData)
		{
			// Bits are read from the right in groups of four, and each group becomes one lowercase
			// hex digit placed in front of the result. A short leftmost group is taken from the
			// start of the string. For "101101", "1101" gives "d" and then "10" gives "2", so the
			// result is "2d".
			var sData4BitCode = string.Empty;
			var sData4BitCodeResult = string.Empty;
			try {
				if (!string.IsNullOrEmpty(sData)) {
					for (var iRowCounter = 0; iRowCounter < sData.Length; iRowCounter = iRowCounter + 4) {
						//	4ビットづつ分解
						if ((sData.Length - iRowCounter) < 4) {
							sData4BitCode = sData.Substring(0, sData.Length - iRowCounter);
						}
						else {
							sData4BitCode = sData.Substring(sData.Length - iRowCounter - 4, 4);
						}

						sData4BitCodeResult = Convert.ToString(Convert.ToInt32(sData4BitCode, 2), 16) + sData4BitCodeResult;
					}
				}
			}
			catch {
				sData4BitCodeResult = string.Empty;
			}

			//	2桁になるように調整
			if (!(string.IsNullOrEmpty(sData4BitCodeResult))) {
				// An odd digit count gets one leading zero so the result is whole bytes; "1111"
				// gives "f" and then "0f".
				var iModCounter = sData4BitCodeResult.Length % 2;
				if (!(iModCounter == 0)) {
					sData4BitCodeResult = sData4BitCodeResult.PadLeft(sData4BitCodeResult.Length + 1, '0');
				}
			}

			// 16進数文字列を返す
			return sData4BitCodeResult;
		}

		#endregion

		#region Common

		/// <summary>
		/// データを登録する
		/// </summary>
		/// <param name="oObject">オブジェクト</param>
		/// <param name="command">登録するバイナリデータ</param>
		/// <param name="oDesignSettings">デザイン設定</param>
		private void RegistCommand(DesignObject oObject, byte[] command, DesignSettings oDesignSettings, SBPLCacheData oSBPLCacheData)
		{


			//	プレ生成の場合
			if (IsPregenerate) {
				//	SBPLバイナリデータをセットする
				m_oPregeneratedCommand.BinaryData = command;
				//	プレ生成SBPLコマンド登録
				oObject.PregeneratedCommands.Add(m_oPregeneratedCommand);
				//	ここで終了
				return;
			}

			//	コマンド連続切り替えの場合
			if (IsPreviousCommandDiversion) {
				//	SBPLバイナリデータをセットする
				oSBPLCacheData.BinaryData = command;

				//	SBPLファクトリへ登録
				m_lstSBPLCacheDataList.Add(oSBPLCacheData);

				//コマンド連続切り替えでもロケートは実行したい場合もあるため、
				//ファクトリではロケートを実行する事が判るようにしロケートコマンドは実行せず、
				//後処理ファクトリ(ツールバー等で制御)でロケートコマンドを実行するように処理する
				string sLocateCommand = string.Empty;
				// Pregeneration has already returned above with the command on the object's
				// PregeneratedCommands, so this path runs only in diversion mode, where the caller
				// created oSBPLCacheData. The cache holds the bare command, and the body gets a
				// locate prefix only when IsLocate is set.
				if (oSBPLCacheData.IsLocate) {
					sLocateCommand = m_oReplaceFormatList.GetCommand("&Locate&");
					//制御コードの変換
					sLocateCommand = sLocateCommand.Replace('^', LibPrnSPL.Keys.ESC);

					// The locate text is rebuilt from the cached X and Y and the object's
					// rotation. A null cache object is passed, mirroring the non-caching call in
					// BuildCommandObjectCommand, so the locate values go into sLocateCommand.
					SBPLCacheData oSBPLCacheData2 = null;
					//Locateのデータを置換
					ReplaceLocateCommand(oObject.Rotation, oSBPLCacheData.X, oSBPLCacheData.Y, oDesignSettings, ref sLocateCommand, ref oSBPLCacheData2);
				}

				//	SBPLバイトデータ変換
				byte[] commandR = m_oAscIIEncoding.Encoding.GetBytes(sLocateCommand);
				// Using the locate length as the position and zero as the count appends the
				// command after the locate bytes. With no locate, the body receives the command
				// alone, and an empty command leaves only the locate bytes.
				if (command != null && command.Count() > 0) {
					commandR = ReplaceByteData(commandR, commandR.Length, 0, command);
				}

				//	ファクトリのデータ登録
				m_oBodyCommand.Add(commandR);

				// Returning here keeps the command from being added a second time by the plain
				// path below.
				return;
			}

			//	ファクトリのデータ登録
			m_oBodyCommand.Add(command);
		}


		/// <summary>
		/// コマンドを生成する
		/// </summary>
		/// <param name="sKey">キー</param>
		/// <param name="sSubKey">サブキー</param>
		/// <param name="oParam">置換コマンド用パラメータ</param>
		/// <returns>コマンド</returns>
		private string GetCommand(string sKey, string sSubKey, ReplaceAnyCommandParam oParam, ref SBPLCacheData oSBPLCacheData)
		{
			// Graphic lookups ignore the sub-key they were given and use GetGraphicCommandSubKey
			// instead.
			if (sKey == "Graphic") {
				sSubKey = GetGraphicCommandSubKey();
			}

			//	引数から対象コマンドを取得する
			string sCommand;
			// An empty sub-key matches on Key alone, so the first row with that key is used
			// whatever its SubKey; otherwise both Key and SubKey must match.
			if (string.IsNullOrEmpty(sSubKey)) {
				sCommand = m_oBodyCommandFormatList
					.Where(oItem => oItem.Key == sKey)
					.Select(oItem => oItem.Command)
					.FirstOrDefault();
			}
			else {
				sCommand = m_oBodyCommandFormatList
					.Where(oItem => oItem.Key == sKey && oItem.SubKey == sSubKey)
					.Select(oItem => oItem.Command)
					.FirstOrDefault();
			}

			//	内容がない場合はエラー
			if (string.IsNullOrEmpty(sCommand)) {
				// This error is raised before any placeholder is touched. After it, &Locate& is
				// removed and flagged on m_oPregeneratedCommand when pregenerating, or removed and
				// flagged on a non-null cache entry in diversion mode. In all other cases it is
				// replaced by its format text, like every other key in m_oReplaceFormatList.
				throw new BodyCommandBuilderException("E_GetCommand");
			}

			//	一律で、配置の特定の文字列を置換する
			foreach (BodyCommandFormat oFormat in m_oReplaceFormatList) {
				//	指定された文字列で
				if (sCommand.Contains(oFormat.Key)) {

					//	プレ生成の場合
					if (IsPregenerate && oFormat.Key.CompareTo("&Locate&") == 0) {
						//	ロケート指定であれば、プレ生成ファクトリのロケートを有効にする
						m_oPregeneratedCommand.IsLocate = true;
						//	コマンドの削除
						sCommand = sCommand.Replace(oFormat.Key, "");
					}

					//コマンド連続切り替えの場合
					else if (IsPreviousCommandDiversion && oFormat.Key.CompareTo("&Locate&") == 0 && oSBPLCacheData != null) {
						//	ロケート指定であれば、プレ生成ファクトリのロケートを有効にする
						oSBPLCacheData.IsLocate = true;
						//	コマンドの削除
						sCommand = sCommand.Replace(oFormat.Key, "");
					}

					else {
						//	為の場合は置換を行う
						sCommand = sCommand.Replace(oFormat.Key, oFormat.Command);
					}
				}
			}


			//	アクティブな属性のみ文字列を置換する
			foreach (BodyCommandFormat oFormat in m_oReplaceAnyFormatList) {
				//	指定された文字列で
				if (sCommand.Contains(oFormat.Key)) {

					//	置換が有効かを判断する
					var IsEnable = false;
					// Optional fragments are kept only when the matching ReplaceAnyCommandParam
					// flag is true. A SubKey outside these eight names is never enabled, so its
					// key is removed. The RFID callers pass a fresh ReplaceAnyCommandParam, so its
					// default flags decide for them.
					if (oFormat.SubKey == "Newline") {
						IsEnable = oParam.Newline;
					}
					else if (oFormat.SubKey == "Counter") {
						IsEnable = oParam.Counter;
					}
					else if (oFormat.SubKey == "Prop") {
						IsEnable = oParam.Prop;
					}
					else if (oFormat.SubKey == "TwoColor") {
						IsEnable = oParam.TwoColor;
					}
					else if (oFormat.SubKey == "Description") {
						IsEnable = oParam.Description;
					}
					else if (oFormat.SubKey == "SQRCipherManual") {
						IsEnable = oParam.SQRCipherManual;
					}
					else if (oFormat.SubKey == "SQRCipherAuto") {
						IsEnable = oParam.SQRCipherAuto;
					}
					else if (oFormat.SubKey == "MaxiMode2or3") {
						IsEnable = oParam.MaxiMode2or3;
					}

					//	無効のもあるは削除
					if (!IsEnable) {
						sCommand = sCommand.Replace(oFormat.Key, "");
					}
					else {
						//	有効なものに関しては置換を行う
						sCommand = sCommand.Replace(oFormat.Key, oFormat.Command);
					}
				}
			}

			//	制御コードの変換
			sCommand = sCommand.Replace('^', LibPrnSPL.Keys.ESC);

			//	キーの格納
			if (IsPregenerate) {
				// The key and sub-key, after the Graphic override, are stored only in
				// pregeneration, with null turned into an empty string. By this point every ^ in
				// the command has already been turned into ESC.
				m_oPregeneratedCommand.Key = string.IsNullOrEmpty(sKey) ? string.Empty : sKey;
				m_oPregeneratedCommand.SubKey = string.IsNullOrEmpty(sSubKey) ? string.Empty : sSubKey;
			}


			//	編集したコマンドを返す
			return sCommand;
		}
		#endregion
	}
}
