/*
 * Converts settings read from an old layout or sort-list file into the newer MLFile structures:
 * external fixed-length and variable-length file settings, database source warnings, date input
 * checks, and the sort (assignment) and judge tables. The fixed and variable file converters each
 * fill their per-field list by pairing every new input object with its old edit object. They do
 * the pairing through m_oCurrentInputItemInfos, so that table must already be filled for the
 * current file. The sort and judge converters find layouts through m_oSortInputItemInfos, which
 * also must be filled beforehand. Settings that cannot be converted either stop the run with
 * MLConverterErrorException, with the culprit's name first set through
 * SetMLConvertExceptionHeader, or are dropped with a line written by OutputWarningLog.
 */
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.Print.Data;
using TELRIVIA.MLV5.Common.Sort;
using TELRIVIA.MLV5.Common.Sort.Data;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;
using Telrivia.MultiLabelist.LayoutFile;
using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using LayoutFile = Telrivia.MultiLabelist.LayoutFile;
using JudgeValue = TELRIVIA.MLV5.Common.Sort.Data.JudgeValue;

namespace TELRIVIA.MLV5.MLConvert.MLConvert
{
	public partial class MLFileConverter
	{
		#region MLV4->MLV5 共通

		/// <summary>
		/// 外部ファイル種別変換
		/// </summary>
		private static EnumExternalFileType ConvertExternalFileType( ExternalFileTypes eExternalFileTypes )
		{
			// Only the two known file kinds are mapped; any other value stops the conversion
			// rather than picking a default.
			switch ( eExternalFileTypes )
			{
				case ExternalFileTypes.Fixed:
					return EnumExternalFileType.Fixed;

				case ExternalFileTypes.Variable:
					return EnumExternalFileType.Variable;

				default:
					throw new MLConverterErrorException( "MLConverterErrorException.ConvertExternalFileType" );
			}
		}

		/// <summary>
		/// 固定長ファイル詳細設定(旧バージョン)→固定長ファイル詳細設定(現バージョン)変換
		/// </summary>
		private void ConvertFixedFileSettings( LayoutPrintSettings oLayoutPrintSettings, ref FixedFileSettings oSettings )
		{
			// The encoding name is taken from Encoding.Default on the machine doing the
			// conversion, not from the old file, so two machines can write different names for the
			// same input.
			oSettings.EncodingName = Encoding.Default.WebName;
			oSettings.RecordSize = ( int )oLayoutPrintSettings.ExternalFileRecordLength;
			// The old count includes one more item than the new header size, so it is reduced by
			// one and floored at zero. For example, 3 gives 2, while 1 or 0 gives 0.
			oSettings.HeaderSize = ( int )( ( oLayoutPrintSettings.ExternalFileHeaderItemCount <= 1 ) ? 0 : oLayoutPrintSettings.ExternalFileHeaderItemCount - 1 );
			oSettings.LineSize = ( int )oLayoutPrintSettings.ExternalFileRecordItemCount;
			oSettings.LineCount = ( int )oLayoutPrintSettings.ExternalFileRecordCount;
			// Line wrapping is carried over only when the old file was in user-specified mode; in any other
			// mode range-over reading is always turned off, whatever the old setting said.
			oSettings.IsRangeOverRead = ( oLayoutPrintSettings.ExternalFileMode == ExternalFileModes.UserSpecified ) ? oLayoutPrintSettings.ExternalFileLineWrapping : false;   // 入力モードだけで折返を判断(デグレですが、元々の動作に合わせました・・・)

			// The field list is built from the input objects of the file being converted, so the
			// inputs and their info table must be set up before this call.
			FixedFieldSettings oFixedFieldSettings = oSettings.FixedFieldSettings;
			ConvertFixedFieldSettings( ref oFixedFieldSettings );
		}

		/// <summary>
		/// 可変長ファイル詳細設定(旧バージョン)→可変長ファイル詳細設定(現バージョン)変換
		/// </summary>
		private void ConvertVariableFileSettings( LayoutPrintSettings oLayoutPrintSettings, ref VariableFileSettings oSettings, int iFileHeaderItemCount )
		{
			// Variable-length files always get the ANSI encoding type, unlike fixed-length files,
			// which store the default encoding's name.
			oSettings.EncodingType = EnumEncodingType.ANSI;
			// The format is derived from the delimiter, and the raw delimiter is still kept as
			// Separator, so a delimiter that maps to Other is not lost.
			oSettings.FileFormat = ConvertFileFormat( oLayoutPrintSettings.ExternalFileDelimiter );
			oSettings.Separator = oLayoutPrintSettings.ExternalFileDelimiter;
			oSettings.IsSkipFirstLine = false;
			oSettings.IsRemoveQuateMark = oLayoutPrintSettings.ExternalFileTrimQuotationCharacter;
			oSettings.QuateMark = oLayoutPrintSettings.ExternalFileQuotationCharacter;
			// A caller-supplied count of zero forces no header items. Any other value copies the
			// old count unchanged, without the minus one used for fixed-length files; for example,
			// an old count of 3 stays 3 here.
			if ( iFileHeaderItemCount == 0 )
			{
				oSettings.HeaderItemCount = 0;
			}
			else
			{
				oSettings.HeaderItemCount = ( int )oLayoutPrintSettings.ExternalFileHeaderItemCount;
			}
			oSettings.LineItemCount = ( int )oLayoutPrintSettings.ExternalFileRecordItemCount;
			oSettings.LineCount = ( int )oLayoutPrintSettings.ExternalFileRecordCount;
			// Reading up to the field end is always switched on, whatever the old settings held.
			oSettings.IsReadFieldEnd = true;

			VariableFieldSettings oVariableFieldSettings = oSettings.VariableFieldSettings;
			ConvertVariableFieldSettings( ref oVariableFieldSettings );
		}

		/// <summary>
		/// 可変長ファイル書式変換
		/// </summary>
		private EnumVariableFileFormat ConvertFileFormat( string sExternalFileDelimiter )
		{
			// The delimiter is compared as a whole string. Comma gives Csv, tab gives Txt and a
			// single space gives Prn. Null, an empty string, or any other or longer delimiter
			// falls through to Other.
			if ( sExternalFileDelimiter == "," )
			{
				return EnumVariableFileFormat.Csv;

			}
			if ( sExternalFileDelimiter == "\t" )
			{
				return EnumVariableFileFormat.Txt;
			}
			if ( sExternalFileDelimiter == " " )
			{
				return EnumVariableFileFormat.Prn;
			}

			return EnumVariableFileFormat.Other;
		}

		/// <summary>
		/// 固定フィールド詳細設定(旧バージョン)→固定フィールド詳細設定(現バージョン)変換
		/// 
		/// ※外部ファイル詳細設定(固定長)だけに存在するフィールド詳細設定
		/// </summary>
		private void ConvertFixedFieldSettings( ref FixedFieldSettings oSettings )
		{
			// Both the old and new input object lists of the current file are fetched once and
			// reused for every input in the loop.
			IList<LayoutFile.InputObject> oCurrentMLV4InputObjects = this.GetCurrentMLV4InputObjects();
			ArrayOfInputObject aoCurrentMLV5InputObjects = this.GetCurrentMLV5InputObjects();

			// Inputs are visited in InputOrder, so the field items are appended in input order,
			// whatever order the objects are stored in.
			foreach ( TELRIVIA.MLV5.Common.Input.Data.Input oInput in aoCurrentMLV5InputObjects.GetInputItems( EnumGetInputItemsMask.All ).OrderBy( oInput => oInput.InputOrder ) )
			{
				// The new input's ObjectID leads to its info entry, which holds the old variable
				// type and number needed to find the matching old edit object.
				InputItemInfo oInputItemInfo = ( from oInfo in m_oCurrentInputItemInfos where oInfo.ObjectID == oInput.ObjectID select oInfo ).FirstOrDefault();
				if ( oInputItemInfo == null )
				{
					throw new MLConverterErrorException( "MLConverterErrorException.ConvertFixedFieldSettingsItemInfo" );
				}
				// ObjectType is checked before each cast, and && short-circuits, so non-edit
				// objects are never cast to InputEdit. The first edit with the same variable type
				// and number wins.
				LayoutFile.InputEdit oInputEdit = ( from oItem in oCurrentMLV4InputObjects
													where ( oItem.ObjectType == InputObjectTypes.Edit
																&& ( ( LayoutFile.InputEdit )oItem ).VariableType == oInputItemInfo.ReferenceLocationTypes
																&& ( ( LayoutFile.InputEdit )oItem ).VariableNo == oInputItemInfo.VariableNo )
													select ( ( LayoutFile.InputEdit )oItem ) ).FirstOrDefault();
				// Every new input must have an old edit object behind it; if one is missing, the
				// whole conversion stops.
				if ( oInputEdit == null )
				{
					throw new MLConverterErrorException( "MLConverterErrorException.ConvertFixedFieldSettingsInputEdit" );
				}
				// The start and end columns are copied unchanged from the old edit object, after a
				// cast to int.
				FixedFieldItem oFixedFieldItem = new FixedFieldItem
				{
					ObjectID = oInput.ObjectID,
					StartPos = ( int )oInputEdit.FileFixedFieldStart,
					EndPos = ( int )oInputEdit.FileFixedFieldEnd,
				};
				// Items are appended, not replacing existing ones, so the list is expected to
				// start empty.
				oSettings.FieldItems.Add( oFixedFieldItem );
			}

			// MLV4までは固定で演算として設定されていたので上記以外のパラメータは固定値
			oSettings.TargetSelection = EnumExternalFileTargetSelection.All;
			oSettings.ConditionType = EnumExternalFileConditionType.OR;
			// Old files had no selection conditions, so any existing conditions are removed to
			// match "all records".
			oSettings.ConditionItems.Clear();
		}

		/// <summary>
		/// 可変フィールド詳細設定(旧バージョン)→可変フィールド詳細設定(現バージョン)変換
		/// 
		/// ※外部ファイル詳細設定(可変長)だけに存在する可変フィールド詳細設定
		/// </summary>
		private void ConvertVariableFieldSettings( ref VariableFieldSettings oSettings )
		{
			IList<LayoutFile.InputObject> oCurrentMLV4InputObjects = this.GetCurrentMLV4InputObjects();
			ArrayOfInputObject aoCurrentMLV5InputObjects = this.GetCurrentMLV5InputObjects();

			// Inputs are visited in InputOrder, the same pairing used for fixed-length fields, so
			// field numbers are listed in input order.
			foreach ( TELRIVIA.MLV5.Common.Input.Data.Input oInput in aoCurrentMLV5InputObjects.GetInputItems( EnumGetInputItemsMask.All ).OrderBy( oInput => oInput.InputOrder ) )
			{
				InputItemInfo oInputItemInfo = ( from oInfo in m_oCurrentInputItemInfos where oInfo.ObjectID == oInput.ObjectID select oInfo ).FirstOrDefault();
				if ( oInputItemInfo == null )
				{
					throw new MLConverterErrorException( "MLConverterErrorException.ConvertVariableFieldSettingsItemInfo" );
				}
				// The old edit is matched by variable type and number taken from the input's info
				// entry. Only Edit objects are cast, because && stops at the failed type check.
				LayoutFile.InputEdit oInputEdit = ( from oItem in oCurrentMLV4InputObjects
													where ( oItem.ObjectType == InputObjectTypes.Edit
																&& ( ( LayoutFile.InputEdit )oItem ).VariableType == oInputItemInfo.ReferenceLocationTypes
																&& ( ( LayoutFile.InputEdit )oItem ).VariableNo == oInputItemInfo.VariableNo )
													select ( ( LayoutFile.InputEdit )oItem ) ).FirstOrDefault();
				if ( oInputEdit == null )
				{
					throw new MLConverterErrorException( "MLConverterErrorException.ConvertVariableFieldSettingsInputEdit" );
				}
				// Only the field index carries over for variable-length files; there are no column
				// positions.
				VariableFieldItem oVariableFieldItem = new VariableFieldItem
				{
					ObjectID = oInput.ObjectID,
					FieldNumber = ( int )oInputEdit.FileVariableFieldIndex,
				};
				oSettings.FieldItems.Add( oVariableFieldItem );
			}

			// MLV4までは固定で演算として設定されていたので上記以外のパラメータは固定値
			oSettings.TargetSelection = EnumExternalFileTargetSelection.All;
			oSettings.ConditionType = EnumExternalFileConditionType.OR;
			// The condition list is emptied so that, together with TargetSelection All and OR,
			// every record is read.
			oSettings.ConditionItems.Clear();
		}

		/// <summary>
		/// データベース設定情報(旧バージョン)→データベース設定情報(現バージョン)変換
		/// </summary>
		private void ConvertOdbcSettings( LayoutMainData oFileData, ref OdbcSettings oSettings )
		{
			// 入力モード→「DataSourceName」は必ず「空白」なので変換不要
			// 印刷モード→MLV5には無い内容なので警告のみ
			if ( !String.IsNullOrEmpty( oFileData.LayoutMain.DataSourceName ) )
			{
				// Any non-empty data source name in the old layout has no counterpart, so a
				// warning is logged and nothing is converted.
				OutputWarningLog( GetString( "W_OdbcSettings.log" ) );
			}
		}
		/// <summary>
		/// Overload for sort-list data; it reads DataSourceName from the sort data itself rather
		/// than from a layout main block.
		/// </summary>
		private void ConvertOdbcSettings( FuriwakeMainData oFileData, ref OdbcSettings oSettings )
		{
			// 振分リスト変換
			// 「DataSourceName」は必ず「空白」なので変換不要
			if ( !String.IsNullOrEmpty( oFileData.DataSourceName ) )
			{
				OutputWarningLog( GetString( "W_OdbcSettings.log" ) );
			}
		}

		/// <summary>
		/// 入力オブジェクトチェック
		/// </summary>
		private void CheckInputObjects( MLFile oMLFile, MLFile oGlobal )
		{
			// Only plain Input objects are examined; other input object types pass through
			// unchanged.
			foreach ( TELRIVIA.MLV5.Common.Input.Data.InputObject oInputObject in oMLFile.InputSettings.InputObjects )
			{
				if ( oInputObject.InputObjectType == TELRIVIA.MLV5.Common.InputSetting.EnumInputObjectType.Input )
				{
					TELRIVIA.MLV5.Common.Input.Data.Input oInput = oInputObject as TELRIVIA.MLV5.Common.Input.Data.Input;

					// Only inputs that both have checking on and use the date check need their
					// variable's type verified.
					if ( oInput.InputCheckSettings.IsInputCheck && oInput.InputCheckSettings.InputTypeCheck == EnumInputTypeCheck.Date )
					{
						// 日付チェックの場合
						VariableItem oVariableItem = null;
						// 変数参照タイプに応じて対象変数を取得
						if ( oInput.VariableReference == EnumVariableReference.Local )
						{
							// A local reference is resolved in this file's own variables; any
							// other reference is resolved in the global file.
							oVariableItem = oMLFile.Variables.GetVariable( oInput.VariableNumber );
						}
						else
						{
							// When no global file is given, the variable stays null and the date
							// check is left as it was.
							if ( oGlobal != null )
							{
								oVariableItem = oGlobal.Variables.GetVariable( oInput.VariableNumber );
							}
						}
						// Only a variable that was found and is not DateTime causes the check to
						// be turned off; a missing variable keeps the check.
						if ( oVariableItem != null && oVariableItem.Type != EnumVariableType.DateTime )
						{
							// 変数タイプが日付型以外(文字列型or印刷日時)はNG
							oInput.InputCheckSettings.IsInputCheck = false;
							// Both the flag and the check type are reset, so the input ends up
							// with no type check at all.
							oInput.InputCheckSettings.InputTypeCheck = EnumInputTypeCheck.None;
							// The warning text is filled from m_oLogoutItemInfo.InputVariableName,
							// the name held in that shared field when this runs.
							OutputWarningLog( String.Format( GetString( "W_InputTypeCheckDate.log" ), m_oLogoutItemInfo.InputVariableName ) );
						}
					}
				}
			}
		}

		/// <summary>
		/// 振分情報(旧バージョン)→振分情報(現バージョン)変換
		///     or
		/// 判定情報(旧バージョン)→判定情報(現バージョン)変換
		/// </summary>
		/// <param name="oMLFile">変換対象のファイル情報</param>
		private void ConvertSortSettings( MLFile oMLFile, FuriwakeMainData oFileData )
		{
			// ファイルがあるかチェック用のリスト
			List<string> oSortedLayoutNotFoundList = new List<string>();
			// Each list records paths already warned about, so a missing layout is logged once
			// even when many entries point to it.
			List<string> oLayoutJudgeValueNotFoundList = new List<string>();

			#region 振分情報

			// 変換後の振分情報
			ArrayOfLayoutInfo aoMLV5LayoutInfos = oMLFile.SortSettings.LayoutInfos;

			// Each sort entry becomes one LayoutInfo, unless its layout is not known to
			// m_oSortInputItemInfos, in which case it is skipped.
			foreach ( FuriwakeLayoutData oItem in oFileData.FuriwakeLayoutMain )
			{
				// 相対パス → 絶対パス
				string sLayoutAbsolutePath = GetAbsolutePath( oItem.LayoutPath );
				// A layout counts as valid only if it appears in the sort input info table,
				// compared with EqualsFilePath.
				if ( !IsvalidLayout( sLayoutAbsolutePath ) )
				{
					// ファイルが無い場合は、ログだけ出力＋表示しない
					if ( !oSortedLayoutNotFoundList.Contains( sLayoutAbsolutePath ) )
					{
						// ファイルが無い最初の１個しかログを出していなかったので該当するファイル分メッセージを出力するように変更
						// 同じファイルの複数回目はログ基出ない
						OutputWarningLog( String.Format( GetString( "W_LayoutInfoInvalidLayout.log" ), sLayoutAbsolutePath ) );

						oSortedLayoutNotFoundList.Add( sLayoutAbsolutePath );
					}
					// A missing layout gets no LayoutInfo, so it leaves no trace in the result
					// apart from the warning.
					continue;
				}

				LayoutInfo oLayoutInfo = new LayoutInfo();

				// ファイルパス
				string sFileName = System.IO.Path.Combine( System.IO.Path.GetDirectoryName( oItem.LayoutPath ), System.IO.Path.GetFileNameWithoutExtension( oItem.LayoutPath ) ) + "." + MLV5.Common.File.Library.GetFileExt( EnumFileType.Layout );   //「.lbj」に変更して再セット
				oLayoutInfo.FileName = GetRelativePath( sFileName );

				// 振分条件
				foreach ( FuriwakeLayoutItem oFuriwakeItem in oItem.Items )
				{
					// ObjectID is looked up within the target layout's own inputs. SortObjectID
					// uses the two-argument overload with a local reference and the sort-list
					// number.
					AssignmentItem oAssignmentItem = new AssignmentItem
					{
						ObjectID = ConvertInputItemObjectID( GetAbsolutePath( oItem.LayoutPath ), oFuriwakeItem.VariableType, oFuriwakeItem.VariableNo ),
						SortObjectID = ConvertInputItemObjectID( LayoutFile.ReferenceLocationTypes.Local, oFuriwakeItem.FuriwakeNo ),
						StartPos = ( int )oFuriwakeItem.FuriwakeStart,
						EndPos = ( int )oFuriwakeItem.FuriwakeEnd
					};
					oLayoutInfo.AssignmentItems.Add( oAssignmentItem );
				}

				// The layout is added only after all its assignment items are built, so a throw in
				// an item lookup leaves no half-filled entry.
				aoMLV5LayoutInfos.Add( oLayoutInfo );
			}
			#endregion

			#region 判定情報

			// 判定オン/オフ
			// 旧バージョンでは「判定条件編集」で設定したものをそのまま保持しているので、判定ありとして設定
			oMLFile.SortSettings.LayoutJudgeInfo.IsJudgeCompatible = true;

			// 判定情報
			int iIndex = 0;
			// Each old judge item fills the new judge slot at the same position, so the new
			// JudgeItems collection must already hold at least as many slots as the old one has
			// items.
			LayoutJudgeInfo oLayoutJudgeInfo = oMLFile.SortSettings.LayoutJudgeInfo;
			{
				// 判定数（１～５個目）
				foreach ( LayoutFile.JudgeItem oItem in oFileData.JudgeMain.JudgeItems )
				{
					var oMLV5Item = oLayoutJudgeInfo.JudgeItems[iIndex];

					// 種類
					oMLV5Item.SortObjectID = ConvertInputItemObjectID( LayoutFile.ReferenceLocationTypes.Local, oItem.FuriwakeNo );
					// 開始
					oMLV5Item.StartPos = ( int )oItem.JudgeStart;
					// 終了
					oMLV5Item.EndPos = ( int )oItem.JudgeEnd;
					// A key type that cannot be converted is rethrown after the error header has
					// been given the input's name.
					try
					{
						// 判定キー種別
						oMLV5Item.ItemType = ConvertItemType( oItem.JudgeType );
					}
					catch
					{
						// The name lookup is best-effort: any failure in it is swallowed, so the
						// original conversion exception is the one rethrown, with an empty name if
						// the lookup failed.
						string sName = String.Empty;
						try
						{
							Input oInput = oMLFile.InputSettings.InputObjects.GetInputItem( oMLV5Item.SortObjectID );
							if ( oInput != null )
							{
								sName = oInput.Name;
							}
						}
						catch
						{
						}
						SetMLConvertExceptionHeader( EnumMLConverterErrorExceptionHeaderType.LayoutJudgeItem, sName );
						throw;
					}
					// 判定形式
					switch ( iIndex )
					{
						case 0:
							oMLV5Item.IsRange = oFileData.JudgeMain.JudgeRange1;
							break;
						case 1:
							oMLV5Item.IsRange = oFileData.JudgeMain.JudgeRange2;
							break;
						case 2:
							oMLV5Item.IsRange = oFileData.JudgeMain.JudgeRange3;
							break;
						case 3:
							oMLV5Item.IsRange = oFileData.JudgeMain.JudgeRange4;
							break;
						case 4:
							oMLV5Item.IsRange = oFileData.JudgeMain.JudgeRange5;
							break;
					}
					// iIndex advances once per old judge item and ties each item to its slot and
					// its range flag.
					++iIndex;
				}

				// 判定値リストチェック
				bool bRange = false;

				// 判定値リスト
				foreach ( JudgeObject oItem in oFileData.JudgeMain.JudgeObjects )
				{
					// Any failure while building one judge value records that JudgeObject in the
					// error header and rethrows, ending the conversion.
					try
					{
						// 相対パス → 絶対パス
						string sLayoutAbsolutePath = GetAbsolutePath( oItem.LayoutPath );
						// Judge values for unknown layouts are skipped with one warning per path,
						// just like the sort entries above.
						if ( !IsvalidLayout( sLayoutAbsolutePath ) )
						{
							// ファイルが無い場合は、ログだけ出力＋表示しない
							if ( !oLayoutJudgeValueNotFoundList.Contains( sLayoutAbsolutePath ) )
							{
								// ファイルが無い最初の１個しかログを出していなかったので該当するファイル分メッセージを出力するように変更
								// 同じファイルの複数回目はログ基出ない
								OutputWarningLog( String.Format( GetString( "W_LayoutJudgeValueInvalidLayout.log" ), sLayoutAbsolutePath ) );

								oLayoutJudgeValueNotFoundList.Add( sLayoutAbsolutePath );
							}
							// continue inside the try is allowed; the entry is simply left out of
							// JudgeValues.
							continue;
						}

						// 判定ファイルパス
						LayoutJudgeValue oValue = new LayoutJudgeValue
						{
							// 相対パスセットのために絶対パスから配置ファイルへの相対パスを取得
							FileName = GetRelativePath( System.IO.Path.Combine( System.IO.Path.GetDirectoryName( oItem.LayoutPath ), System.IO.Path.GetFileNameWithoutExtension( oItem.LayoutPath ) ) + "." + MLV5.Common.File.Library.GetFileExt( EnumFileType.Layout ) ),
						};

						// 判定値リストA
						JudgeValue oJudgeValueA = new JudgeValue
						{
							Value = oItem.JudgeValueA,
							Range = oItem.JudgeRangeA,
							Condition = ConvertCondition( oItem.JudgeTypeA )
						};
						// Values A to E always line up with judge slots 0 to 4, and all five are
						// added even when a value is empty.
						oValue.Values.Add( oJudgeValueA );

						// A range counts only when it is non-empty, its condition is not Non
						// (Invalidating) and its judge slot is numeric. In that case the flag for
						// the final warning is set.
						if ( !String.IsNullOrEmpty( oJudgeValueA.Range ) && oJudgeValueA.Condition != EnumCondition.Non )
						{
							if ( oLayoutJudgeInfo.JudgeItems[0].ItemType == EnumItemType.Numeric )
							{
								bRange = true;
							}
						}

						// 判定値リストB
						JudgeValue oJudgeValueB = new JudgeValue
						{
							Value = oItem.JudgeValueB,
							Range = oItem.JudgeRangeB,
							Condition = ConvertCondition( oItem.JudgeTypeB )
						};
						oValue.Values.Add( oJudgeValueB );

						if ( !String.IsNullOrEmpty( oJudgeValueB.Range ) && oJudgeValueB.Condition != EnumCondition.Non )
						{
							// Value B is checked against judge slot 1, following the A-to-E and
							// 0-to-4 pairing.
							if ( oLayoutJudgeInfo.JudgeItems[1].ItemType == EnumItemType.Numeric )
							{
								bRange = true;
							}
						}

						// 判定値リストC
						JudgeValue oJudgeValueC = new JudgeValue
						{
							Value = oItem.JudgeValueC,
							Range = oItem.JudgeRangeC,
							Condition = ConvertCondition( oItem.JudgeTypeC )
						};
						oValue.Values.Add( oJudgeValueC );

						if ( !String.IsNullOrEmpty( oJudgeValueC.Range ) && oJudgeValueC.Condition != EnumCondition.Non )
						{
							// Value C is checked against judge slot 2.
							if ( oLayoutJudgeInfo.JudgeItems[2].ItemType == EnumItemType.Numeric )
							{
								bRange = true;
							}
						}

						// 判定値リストD
						JudgeValue oJudgeValueD = new JudgeValue
						{
							Value = oItem.JudgeValueD,
							Range = oItem.JudgeRangeD,
							Condition = ConvertCondition( oItem.JudgeTypeD )
						};
						oValue.Values.Add( oJudgeValueD );

						if ( !String.IsNullOrEmpty( oJudgeValueD.Range ) && oJudgeValueD.Condition != EnumCondition.Non )
						{
							// Value D is checked against judge slot 3.
							if ( oLayoutJudgeInfo.JudgeItems[3].ItemType == EnumItemType.Numeric )
							{
								bRange = true;
							}
						}

						// 判定値リストE
						JudgeValue oJudgeValueE = new JudgeValue
						{
							Value = oItem.JudgeValueE,
							Range = oItem.JudgeRangeE,
							Condition = ConvertCondition( oItem.JudgeTypeE )
						};
						oValue.Values.Add( oJudgeValueE );

						if ( !String.IsNullOrEmpty( oJudgeValueE.Range ) && oJudgeValueE.Condition != EnumCondition.Non )
						{
							// Value E is checked against judge slot 4, so all five slots are
							// indexed directly for every judge value.
							if ( oLayoutJudgeInfo.JudgeItems[4].ItemType == EnumItemType.Numeric )
							{
								bRange = true;
							}
						}

						// 判定情報の設定
						oLayoutJudgeInfo.JudgeValues.Add( oValue );
					}
					catch
					{
						// The whole JudgeObject, not a name, is passed as the error header detail.
						SetMLConvertExceptionHeader( EnumMLConverterErrorExceptionHeaderType.LayoutJudgeValue, oItem );
						throw;
					}
				}

				// 判定値Edit情報 チェック
				if ( bRange )
				{
					// 最後に一回だけ、警告を出す
					OutputWarningLog( GetString( "W_LayoutJudgeValueRangeExist.log" ) );
				}
			}

			#endregion
		}

		/// <summary>
		/// 振分リスト(暫定版)のファイルパスが有効なパスかどうか取得
		/// ※「レイアウトファイル情報が更新されません。」ワーニングを出力させるために必要
		/// </summary>
		/// <param name="sFilePath">レイアウトファイルパス(相対パス含む)</param>
		/// <returns>ファイルパスが取得出来たかどうか</returns>
		private bool IsvalidLayout( string sFilePath )
		{
			// The first info entry whose path matches under EqualsFilePath decides the result.
			// Duplicate entries do not change the answer.
			SortInputItemInfo oSortInputItemInfo = ( from oInfo in m_oSortInputItemInfos
													 where MLV5.Common.File.Library.EqualsFilePath( oInfo.FilePath, sFilePath )
													 select oInfo ).FirstOrDefault();

			if ( oSortInputItemInfo == null )
			{
				return false;
			}
			else
			{
				return true;
			}
		}

		/// <summary>
		/// 入力オブジェクトID変換→RID:0/20110229-2-1を修正
		/// </summary>
		/// <param name="sFilePath">レイアウトファイルパス(相対パスも可)</param>
		/// <param name="eReferenceLocationTypes">参照元種別</param>
		/// <param name="sVariableNo">変数番号</param>
		/// <returns>入力オブジェクトID(I×××) or 印刷データ入力オブジェクトID(D×××) or ""</returns>
		private string ConvertInputItemObjectID( string sFilePath, LayoutFile.ReferenceLocationTypes eReferenceLocationTypes, string sVariableNo )
		{
			// The same path lookup as IsvalidLayout, except that a missing layout is an error here
			// instead of false.
			SortInputItemInfo oSortInputItemInfo = ( from oInfo in m_oSortInputItemInfos
													 where MLV5.Common.File.Library.EqualsFilePath( oInfo.FilePath, sFilePath )
													 select oInfo ).FirstOrDefault();
			// The path is recorded in the error header before the throw, so the error names the
			// layout that could not be found.
			if ( oSortInputItemInfo == null )
			{
				// RID:0/20110229-2-1『レイアウトファイル情報の更新』チェック時のエラーは「パス名」を詳細に出力させる
				SetMLConvertExceptionHeader( EnumMLConverterErrorExceptionHeaderType.SortedLayoutName, sFilePath );

				throw new MLConverterErrorException( "MLConverterErrorException.ConvertAssignmentItem" );
			}

			// Within the layout, the reference type and variable number must both match. The first
			// match's ObjectID is taken.
			var listMatch = ( from oInfo in oSortInputItemInfo.InputItemInfos
							  where oInfo.ReferenceLocationTypes == eReferenceLocationTypes
										 && oInfo.VariableNo == sVariableNo
							  select oInfo.ObjectID );
			string sObjectID = ( from oItem in listMatch
								 select oItem ).FirstOrDefault();

			// When no input matches, FirstOrDefault yields null, so the caller receives null
			// rather than an ID.
			return sObjectID;
		}

		/// <summary>
		/// 判定キー種別変換
		/// </summary>
		private static EnumItemType ConvertItemType( TableKeyTypes eTableKeyTypes )
		{
			// Number keys become Numeric, which the judge value range check relies on, and String
			// keys become Char.
			switch ( eTableKeyTypes )
			{
				case TableKeyTypes.Number:
					return EnumItemType.Numeric;

				case TableKeyTypes.String:
					return EnumItemType.Char;

				default:
					// Only Number and String key types can be converted; any other type throws,
					// and the caller adds the judge item's name to the error.
					throw new MLConverterErrorException( "MLConverterErrorException.ConvertJudgeItemType" );
			}
		}

		/// <summary>
		/// 判定条件変換
		/// </summary>
		private static EnumCondition ConvertCondition( JudgeTypes eJudgeTypes )
		{
			// Including maps to Equal and Excluding to NotEqual. Invalidating maps to Non, which
			// judge values treat as having no effective range.
			switch ( eJudgeTypes )
			{
				case JudgeTypes.Including:
					return EnumCondition.Equal;

				case JudgeTypes.Excluding:
					return EnumCondition.NotEqual;

				case JudgeTypes.Invalidating:
					return EnumCondition.Non;

				default:
					// Any judge type other than Including, Excluding or Invalidating stops the conversion.
					throw new MLConverterErrorException( "MLConverterErrorException.ConvertJudgeCondition" );
			}
		}

		#endregion
	}
}
