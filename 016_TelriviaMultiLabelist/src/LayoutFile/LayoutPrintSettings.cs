/*
 * Exposes a layout's native print-property record as read-only managed properties. It covers
 * speed, density, head pressure, thermal activity, sort cut, print and search modes, history
 * saving, cutting, input checking, external data file settings, per-category error handling flags,
 * printer driver choice and input form colour. Each getter reads Pointer, throws
 * NullReferenceException when it is null, and converts one field: enums by cast, flags through
 * Convert.ToBoolean, counts through a uint cast, strings by passing the field's address to
 * Convert.ToString followed by GC.KeepAlive, and the back colour through Convert.ToColor. Several
 * values pair with a ...Specified flag. The getters never combine a flag with its value, so
 * callers must check the flag themselves.
 */
using System;

namespace Telrivia.MultiLabelist.LayoutFile
{
	/// <summary>
	/// Wraps the native <see cref="CLayoutPrnProp" /> class.
	/// </summary>
	public class LayoutPrintSettings
		: ObjectWrapper
	{
		/// <summary>
		/// Internal, so only this assembly can create the wrapper. The pointer is stored as
		/// CObject* and recovered by the typed Pointer property, which relies on it having been a
		/// CLayoutPrnProp* here.
		/// </summary>
		internal unsafe LayoutPrintSettings( CLayoutPrnProp *pLayoutPrnProp )
			: base( (CObject*)pLayoutPrnProp )
		{
		}


		/// <summary>速度の有効を表します。</summary>
		/// <value>速度の有効を表す、bool型の値。</value>
		/// <remarks>このプロパティが真の場合、
		/// <see cref="LayoutPrintSettings.Speed" />プロパティは有効です。</remarks>
		public unsafe bool SpeedSpecified
		{
			get
			{
				// The pointer is copied into a local so the null test and the field read below use
				// one value.
				CLayoutPrnProp *p = Pointer;
				
				// An explicit check gives a managed NullReferenceException before any dereference;
				// every getter in this class follows the same order.
				if( p == null )
					throw new NullReferenceException();

				// Reports only whether Speed applies; it does not change what Speed returns.
				return Convert.ToBoolean( p->m_bSpeedSpecified );
			}
		}

		/// <summary>印字速度を表します。</summary>
		/// <value>印字速度を表す、整数値。</value>
		public unsafe int Speed
		{
			get
			{
				CLayoutPrnProp *p = Pointer;
				
				if( p == null )
					throw new NullReferenceException();

				// Returned even when SpeedSpecified is false, so in that case the number does not
				// carry a setting and callers must test the flag first.
				return( p->m_iSpeed );
			}
		}

		/// <summary>印字濃度の有効を表します。</summary>
		/// <value>印字濃度の有効を表す、bool型の値。</value>
		/// <remarks>このプロパティが真の場合、
		/// <see cref="LayoutPrintSettings.Depth" />プロパティは有効です。</remarks>
		public unsafe bool DepthSpecified
		{
			get
			{
				CLayoutPrnProp *p = Pointer;
				
				if( p == null )
					throw new NullReferenceException();

				// Gate flag for Depth, read independently of it; the two reads are not atomic.
				return Convert.ToBoolean( p->m_bDepthSpecified );
			}
		}

		/// <summary>印字濃度を表します。</summary>
		/// <value>印字濃度を表す、整数値。</value>
		public unsafe int Depth
		{
			get
			{
				CLayoutPrnProp *p = Pointer;
				
				if( p == null )
					throw new NullReferenceException();

				// Like Speed, returned whether or not DepthSpecified is set.
				return( p->m_iDepth );
			}
		}

		/// <summary>ヘッドの押し圧の有効を表します。</summary>
		/// <value>ヘッドの押し圧の有効を表す、bool型の値。</value>
		/// <remarks>このプロパティが真の場合、
		/// <see cref="LayoutPrintSettings.HeadPressure" />プロパティは有効です。</remarks>
		public unsafe bool HeadPressureSpecified
		{
			get
			{
				CLayoutPrnProp *p = Pointer;
				
				if( p == null )
					throw new NullReferenceException();

				// Gate for HeadPressure; checking it is the caller's job, because HeadPressure
				// does no check.
				return Convert.ToBoolean( p->m_bHeadPressureSpecified );
			}
		}
		
		/// <summary>ヘッドの押し圧を表します。</summary>
		/// <value>ヘッドの押し圧を表す、整数値。</value>
		public unsafe int HeadPressure
		{
			get
			{
				CLayoutPrnProp *p = Pointer;
				
				if( p == null )
					throw new NullReferenceException();

				// Returned unconditionally; meaningful only when HeadPressureSpecified is true.
				return( p->m_iHeadPressure );
			}
		}

		/// <summary>感熱活性の有効を表します。</summary>
		/// <value>感熱活性の有効を表す、bool型の値。</value>
		/// <remarks>このプロパティが真の場合、
		/// <see cref="LayoutPrintSettings.ThermalActivityPattern" />プロパティは有効です。</remarks>
		public unsafe bool ThermalActivitySpecified
		{
			get
			{
				CLayoutPrnProp *p = Pointer;
				
				if( p == null )
					throw new NullReferenceException();

				// Gate for ThermalActivityPattern, read from its own native flag field.
				return Convert.ToBoolean( p->m_bThermalActivitySpecified );
			}
		}

		/// <summary>感熱活性パターンを表します。</summary>
		/// <value>感熱活性パターンを表す、
		/// <see cref="Telrivia.MultiLabelist.LayoutFile.ThermalActivityPatterns">ThermalActivityPatterns</see>
		/// 列挙値のうちの1つ。</value>
		public unsafe ThermalActivityPatterns ThermalActivityPattern
		{
			get
			{
				CLayoutPrnProp *p = Pointer;
				
				if( p == null )
					throw new NullReferenceException();

				// The enum cast is not range-checked, and the value is returned whether or not
				// ThermalActivitySpecified is set.
				return( ( ThermalActivityPatterns )( p->m_iThermalActivityPattern ) );
			}
		}

		/// <summary>SORTカットの位置を表します。</summary>
		/// <value>SORTカットの位置を表す、
		/// <see cref="Telrivia.MultiLabelist.LayoutFile.SortCutPositions">SortCutPositions</see>
		/// 列挙値のうちの1つ。</value>
		public unsafe SortCutPositions SortCutPosition
		{
			get
			{
				CLayoutPrnProp *p = Pointer;
				
				if( p == null )
					throw new NullReferenceException();

				// Unvalidated cast to SortCutPositions, so native values with no named member pass
				// through.
				return( ( SortCutPositions )( p->m_iSortCutPosition ) );
			}
		}

		/// <summary>SORTカットの発行枚数を表します。</summary>
		/// <value>SORTカットの発行枚数を表す、符号なし整数値。</value>
		public unsafe uint SortCutSheetCount
		{
			get
			{
				CLayoutPrnProp *p = Pointer;
				
				if( p == null )
					throw new NullReferenceException();

				// An unchecked cast to uint: a negative native value would surface as a large
				// count, for example -1 as 4294967295.
				return( ( uint )( p->m_uiSortCutSheetCount ) );
			}
		}

		/// <summary>印字でヘッダー／テールを印字／未印字する設定を表します。</summary>
		/// <value>印字でヘッダー／テールを印字／未印字する設定を表す、
		/// <see cref="Telrivia.MultiLabelist.LayoutFile.HeadTailPrintModes">HeadTailPrintModes</see>
		/// 列挙値のうちの1つ。</value>
		public unsafe HeadTailPrintModes HeadTailPrintMode
		{
			get
			{
				CLayoutPrnProp *p = Pointer;
				
				if( p == null )
					throw new NullReferenceException();

				// Unvalidated cast to HeadTailPrintModes.
				return( ( HeadTailPrintModes )( p->m_iHeadTailPrintMode ) );
			}
		}

		/// <summary>印字条件を表します。</summary>
		/// <value>印字条件を表す、
		/// <see cref="Telrivia.MultiLabelist.LayoutFile.PrintModes">PrintModes</see>
		/// 列挙値のうちの1つ。</value>
		public unsafe PrintModes PrintMode
		{
			get
			{
				CLayoutPrnProp *p = Pointer;
				
				if( p == null )
					throw new NullReferenceException();

				// Unvalidated cast to PrintModes; switches on it need a default branch for unnamed
				// values.
				return( ( PrintModes )( p->m_iPrintMode ) );
			}
		}

		/// <summary>検索条件を表します。</summary>
		/// <value>検索条件を表す、
		/// <see cref="Telrivia.MultiLabelist.LayoutFile.SearchModes">SearchModes</see>
		/// 列挙値のうちの1つ。</value>
		public unsafe SearchModes SearchMode
		{
			get
			{
				CLayoutPrnProp *p = Pointer;
				
				if( p == null )
					throw new NullReferenceException();

				// Unvalidated cast to SearchModes, read fresh from the native record on every
				// call.
				return ( SearchModes )( p->m_iSearchMode );
			}
		}

		/// <summary>印字の状態の保存を行うかどうかの設定を表します。</summary>
		/// <value>印字の状態の保存を行うかどうかの設定を表す、
		/// <see cref="Telrivia.MultiLabelist.LayoutFile.PrintedStatusSaveModes">PrintedStatusSaveModes</see>
		/// 列挙値のうちの1つ。</value>
		public unsafe PrintedStatusSaveModes PrintedStatusSaveMode
		{
			get
			{
				CLayoutPrnProp *p = Pointer;
				
				if( p == null )
					throw new NullReferenceException();

				// Unvalidated cast to PrintedStatusSaveModes; nothing is saved by this class, it
				// only reports the setting.
				return ( PrintedStatusSaveModes )( p->m_iPrintedStatusSaveMode );
			}
		}

		/// <summary>印字履歴保存の有効かどうかを表します。</summary>
		/// <value>印字履歴保存の有効かどうかを表す、
		/// bool型の値。</value>
		/// <remarks>このプロパティが真の場合、
		/// 印字履歴を保存します。</remarks>
		public unsafe bool PrintHistorySave
		{
			get
			{
				CLayoutPrnProp *p = Pointer;
				
				if( p == null )
					throw new NullReferenceException();

				// Reports the setting only; no history is written by this getter.
				return Convert.ToBoolean( p->m_bPrintHistorySave );
			}
		}

		/// <summary>カウンタ履歴保存の有効かどうかを表します。</summary>
		/// <value>カウンタ履歴保存の有効かどうかを表す、
		/// bool型の値。</value>
		/// <remarks>このプロパティが真の場合、
		/// カウンタ履歴を保存します。</remarks>
		public unsafe bool CounterHistorySave
		{
			get
			{
				CLayoutPrnProp *p = Pointer;
				
				if( p == null )
					throw new NullReferenceException();

				// Independent of PrintHistorySave; each flag is its own native field.
				return Convert.ToBoolean( p->m_bCounterHistorySave );
			}
		}

		/// <summary>カットを行うかどうかの設定を表します。</summary>
		/// <value>カットを行うかどうかの設定を表す、bool型の値。</value>
		public unsafe bool EjectionCut
		{
			get
			{
				CLayoutPrnProp *p = Pointer;
				
				if( p == null )
					throw new NullReferenceException();

				// EjectionCut and EjectionCutForDistribution are separate fields, and this class
				// does not check that they are consistent with each other.
				return Convert.ToBoolean( p->m_bEjectionCut );
			}
		}

		/// <summary>流通カットを行うかどうかの設定を表します。</summary>
		/// <value>流通カットを行うかどうかの設定を表す、bool型の値。</value>
		public unsafe bool EjectionCutForDistribution
		{
			get
			{
				CLayoutPrnProp *p = Pointer;
				
				if( p == null )
					throw new NullReferenceException();

				// Read separately from EjectionCut, with the same flag conversion.
				return Convert.ToBoolean( p->m_bEjectionCutForDistribution );
			}
		}

		/// <summary>値入力チェック動作モードを表します。</summary>
		/// <value>値入力チェック動作モードを表す、
		/// <see cref="Telrivia.MultiLabelist.LayoutFile.InputCheckModes">InputCheckModes</see>
		/// 列挙値のうちの1つ。</value>
		public unsafe InputCheckModes InputCheckMode
		{
			get
			{
				CLayoutPrnProp *p = Pointer;
				
				if( p == null )
					throw new NullReferenceException();

				// Unvalidated cast to InputCheckModes.
				return ( InputCheckModes )( p->m_iInputCheckMode );
			}
		}

		/// <summary>値入力時にカーソルを移動する有効を表します。</summary>
		/// <value>値入力時にカーソルを移動する有効を表す、bool型の値。</value>
		/// <remarks>このプロパティが真の場合、
		/// 値入力時にカーソルを移動表示します。</remarks>
		public unsafe bool AutoInputFocus
		{
			get
			{
				CLayoutPrnProp *p = Pointer;
				
				if( p == null )
					throw new NullReferenceException();

				// Flag conversion through Convert.ToBoolean; any cursor movement happens where the
				// flag is consumed, not here.
				return Convert.ToBoolean( p->m_bAutoInputFocus );
			}
		}

		/// <summary>フォームオーバーレイの有効を表します。</summary>
		/// <value>フォームオーバーレイの有効を表す、bool型の値。</value>
		public unsafe bool FormOverlay
		{
			get
			{
				CLayoutPrnProp *p = Pointer;
				
				if( p == null )
					throw new NullReferenceException();

				// Native flag returned as bool; no overlay data is loaded or checked.
				return Convert.ToBoolean( p->m_bFormOverlay );
			}
		}

		/// <summary>メモリカードの使用有効を表します。</summary>
		/// <value>メモリカードの使用有効を表す、bool型の値。</value>
		public unsafe bool MemoryCardUse
		{
			get
			{
				CLayoutPrnProp *p = Pointer;
				
				if( p == null )
					throw new NullReferenceException();

				// Reports the setting only; the presence of a memory card is not checked here.
				return Convert.ToBoolean( p->m_bMemoryCardUse );
			}
		}

		/// <summary>マトリクスプリントの有効を表します。</summary>
		/// <value>マトリクスプリントの有効を表す、bool型の値。</value>
		/// <remarks>このプロパティが真の場合、
		/// マトリクスプリントを行います。</remarks>
		public unsafe bool MatrixPrinting
		{
			get
			{
				CLayoutPrnProp *p = Pointer;
				
				if( p == null )
					throw new NullReferenceException();

				// Flag read straight from the native record on each call.
				return Convert.ToBoolean( p->m_bMatrixPrinting );
			}
		}

		/// <summary>自動配分の有効を表します。</summary>
		/// <value>自動配分の有効を表す、bool型の値。</value>
		/// <remarks>このプロパティが真の場合、
		/// 自動配分を行います。</remarks>
		public unsafe bool AutoDistribution
		{
			get
			{
				CLayoutPrnProp *p = Pointer;
				
				if( p == null )
					throw new NullReferenceException();

				// Flag only; no distribution logic lives in this class.
				return Convert.ToBoolean( p->m_bAutoDistribution );
			}
		}

		/// <summary>RFIDの有効を表します。</summary>
		/// <value>RFIDの有効を表す、bool型の値。</value>
		public unsafe bool Rfid
		{
			get
			{
				CLayoutPrnProp *p = Pointer;
				
				if( p == null )
					throw new NullReferenceException();

				// Native RFID flag converted to bool; no RFID settings are read alongside it.
				return Convert.ToBoolean( p->m_bRfid );
			}
		}

		/// <summary>
		/// Undocumented, but read the same way as the documented members. The cast to
		/// ExternalFileModes is not range-checked.
		/// </summary>
		public unsafe ExternalFileModes ExternalFileMode
		{
			get
			{
				CLayoutPrnProp *p = Pointer;
				
				if( p == null )
					throw new NullReferenceException();

				return ( ExternalFileModes )( p->m_iExternalFileMode );
			}
		}

		/// <summary>
		/// Unvalidated cast to ExternalFileTypes, read independently of ExternalFileMode.
		/// </summary>
		public unsafe ExternalFileTypes ExternalFileType
		{
			get
			{
				CLayoutPrnProp *p = Pointer;
				
				if( p == null )
					throw new NullReferenceException();

				return ( ExternalFileTypes )( p->m_iExternalFileType );
			}
		}

		/// <summary>
		/// Each of the four external-file counts from here on is read independently. This class
		/// does not check them against one another or against the file.
		/// </summary>
		public unsafe uint ExternalFileRecordLength
		{
			get
			{
				CLayoutPrnProp *p = Pointer;
				
				if( p == null )
					throw new NullReferenceException();

				return ( uint )( p->m_uiExternalFileRecordLength );
			}
		}

		/// <summary>
		/// Unchecked uint cast, as with ExternalFileRecordLength.
		/// </summary>
		public unsafe uint ExternalFileHeaderItemCount
		{
			get
			{
				CLayoutPrnProp *p = Pointer;
				
				if( p == null )
					throw new NullReferenceException();

				return ( uint )( p->m_uiExternalFileHeaderItemCount );
			}
		}

		/// <summary>
		/// Read independently of ExternalFileHeaderItemCount, so the two describe separate parts
		/// only by the native record's own convention.
		/// </summary>
		public unsafe uint ExternalFileRecordItemCount
		{
			get
			{
				CLayoutPrnProp *p = Pointer;
				
				if( p == null )
					throw new NullReferenceException();

				return ( uint )( p->m_uiExternalFileRecordItemCount );
			}
		}

		/// <summary>
		/// Returned as stored; this count is not recomputed from ExternalFileName's contents.
		/// </summary>
		public unsafe uint ExternalFileRecordCount
		{
			get
			{
				CLayoutPrnProp *p = Pointer;
				
				if( p == null )
					throw new NullReferenceException();

				return ( uint )( p->m_uiExternalFileRecordCount );
			}
		}

		/// <summary>データ区切り文字を表します。</summary>
		/// <value>データ区切り文字を表す、文字列。</value>
		public unsafe string ExternalFileDelimiter
		{
			get
			{
				CLayoutPrnProp *p = Pointer;
				
				if( p == null )
					throw new NullReferenceException();

				// The delimiter is read through the address of the native string field. It is
				// returned as a string, not a char, so its length is not enforced here.
				string retval = Convert.ToString( &p->Fields.m_strExternalFileDelimiter );
				// Keeps the wrapper reachable until the conversion has returned, so collection
				// cannot proceed while the native string is still being read. Keep this call after
				// the conversion.
				GC.KeepAlive( this );
				return retval;
			}
		}

		/// <summary>
		/// Read separately from ExternalFileQuotationCharacter. That getter returns the character
		/// whether or not this trimming flag is set.
		/// </summary>
		public unsafe bool ExternalFileTrimQuotationCharacter
		{
			get
			{
				CLayoutPrnProp *p = Pointer;

				if( p == null )
					throw new NullReferenceException();

				return Convert.ToBoolean( p->m_bExternalFileTrimQuotationCharacter );
			}
		}

		/// <summary>
		/// Returned as a string, like the delimiter, so callers should not assume it holds exactly
		/// one character.
		/// </summary>
		public unsafe string ExternalFileQuotationCharacter
		{
			get
			{
				CLayoutPrnProp *p = Pointer;
				
				if( p == null )
					throw new NullReferenceException();

				// Same address-then-KeepAlive sequence as ExternalFileDelimiter.
				string retval = Convert.ToString( &p->Fields.m_strExternalFileQuotationCharacter );
				GC.KeepAlive( this );
				return retval;
			}
		}

		/// <summary>ビデオ可変ファイル名を表します。</summary>
		/// <value>ビデオ可変ファイル名を表す、文字列型の値。</value>
		public unsafe string ExternalFileName
		{
			get
			{
				CLayoutPrnProp *p = Pointer;
				
				if( p == null )
					throw new NullReferenceException();

				// File name copied as stored, with no path validation or existence check.
				string retval = Convert.ToString( &p->Fields.m_strExternalFileName );
				GC.KeepAlive( this );
				return retval;
			}
			
		}

		/// <summary>
		/// Flag read like the others; no wrapping is performed by this class.
		/// </summary>
		public unsafe bool ExternalFileLineWrapping
		{
			get
			{
				CLayoutPrnProp *p = Pointer;

				if( p == null )
					throw new NullReferenceException();

				return Convert.ToBoolean( p->m_bExternalFileLineWrapping );
			}
		}

		/// <summary>税計算エラー時の設定を表します。</summary>
		/// <value>税計算エラー時の設定を表す、bool型。</value>
		/// <remarks>このプロパティが真の場合、
		/// ラベルの印字を行いません。</remarks>
		public unsafe bool TaxErrorHandling
		{
			// Each ...ErrorHandling getter from here down reads one native flag. This class only
			// reports the flag; suppressing printing is left to whatever consumes it.
			get
			{
				CLayoutPrnProp *p = Pointer;
				
				if( p == null )
					throw new NullReferenceException();

				return Convert.ToBoolean( p->m_bTaxErrorHandling );
			}
		}

		/// <summary>EXCELテーブルエラー時の設定を表します。</summary>
		/// <value>EXCELテーブルエラー時の設定を表す、bool型。</value>
		/// <remarks>このプロパティが真の場合、
		/// ラベルの印字を行いません。</remarks>
		public unsafe bool TableErrorHandling
		{
			get
			{
				CLayoutPrnProp *p = Pointer;
				
				if( p == null )
					throw new NullReferenceException();

				// Error-handling flag for table errors, independent of the ODBC table flag further
				// down.
				return Convert.ToBoolean( p->m_bTableErrorHandling );
			}
		}

		/// <summary>画像指定名エラー時の設定を表します。</summary>
		/// <value>画像指定名エラー時の設定を表す、bool型。</value>
		/// <remarks>このプロパティが真の場合、
		/// ラベルの印字を行いません。</remarks>
		public unsafe bool GraphicErrorHandling
		{
			get
			{
				CLayoutPrnProp *p = Pointer;
				
				if( p == null )
					throw new NullReferenceException();

				return Convert.ToBoolean( p->m_bGraphicErrorHandling );
			}
		}

		/// <summary>単価乗率エラー時の設定を表します。</summary>
		/// <value>単価乗率エラー時の設定を表す、bool型。</value>
		/// <remarks>このプロパティが真の場合、
		/// ラベルの印字を行いません。</remarks>
		public unsafe bool PriceExponentErrorHandling
		{
			get
			{
				CLayoutPrnProp *p = Pointer;
				
				if( p == null )
					throw new NullReferenceException();

				// Flag read on each call; the price-exponent check itself is not performed here.
				return Convert.ToBoolean( p->m_bPriceExponentErrorHandling );
			}
		}

		/// <summary>単価分計エラー時の設定を表します。</summary>
		/// <value>単価分計エラー時の設定を表す、bool型。</value>
		/// <remarks>このプロパティが真の場合、
		/// ラベルの印字を行いません。</remarks>
		public unsafe bool PriceCheckErrorHandling
		{
			get
			{
				CLayoutPrnProp *p = Pointer;
				
				if( p == null )
					throw new NullReferenceException();

				return Convert.ToBoolean( p->m_bPriceCheckErrorHandling );
			}
		}

		/// <summary>算術エラー時の設定を表します。</summary>
		/// <value>算術エラー時の設定を表す、bool型。</value>
		/// <remarks>このプロパティが真の場合、
		/// ラベルの印字を行いません。</remarks>
		public unsafe bool ArithmeticErrorHandling
		{
			get
			{
				CLayoutPrnProp *p = Pointer;
				
				if( p == null )
					throw new NullReferenceException();

				// Same single-flag read as the other error-handling properties.
				return Convert.ToBoolean( p->m_bArithmeticErrorHandling );
			}
		}

		/// <summary>チェックデジットエラー時の設定を表します。</summary>
		/// <value>チェックデジットエラー時の設定を表す、bool型。</value>
		/// <remarks>このプロパティが真の場合、
		/// ラベルの印字を行いません。</remarks>
		public unsafe bool CheckDigitErrorHandling
		{
			get
			{
				CLayoutPrnProp *p = Pointer;
				
				if( p == null )
					throw new NullReferenceException();

				// Reports the setting only; no check digit is computed in this class.
				return Convert.ToBoolean( p->m_bCheckDigitErrorHandling );
			}
		}

		/// <summary>円型カンマ編集エラー時の設定を表します。</summary>
		/// <value>円型カンマ編集エラー時の設定を表す、bool型。</value>
		/// <remarks>このプロパティが真の場合、
		/// ラベルの印字を行いません。</remarks>
		public unsafe bool YenCommaEditErrorHandling
		{
			get
			{
				CLayoutPrnProp *p = Pointer;
				
				if( p == null )
					throw new NullReferenceException();

				return Convert.ToBoolean( p->m_bYenCommaEditErrorHandling );
			}
		}

		/// <summary>文字付加エラー時の設定を表します。</summary>
		/// <value>文字付加エラー時の設定を表す、bool型。</value>
		/// <remarks>このプロパティが真の場合、
		/// ラベルの印字を行いません。</remarks>
		public unsafe bool CharacterAdditionErrorHandling
		{
			get
			{
				CLayoutPrnProp *p = Pointer;
				
				if( p == null )
					throw new NullReferenceException();

				return Convert.ToBoolean( p->m_bCharacterAdditionErrorHandling );
			}
		}

		/// <summary>ODBCテーブルエラー時の設定を表します。</summary>
		/// <value>ODBCテーブルエラー時の設定を表す、bool型。</value>
		/// <remarks>このプロパティが真の場合、
		/// ラベルの印字を行いません。</remarks>
		public unsafe bool OdbcTableErrorHandling
		{
			get
			{
				CLayoutPrnProp *p = Pointer;
				
				if( p == null )
					throw new NullReferenceException();

				// Separate from TableErrorHandling; each category has its own native field.
				return Convert.ToBoolean( p->m_bOdbcTableErrorHandling );
			}
		}

		/// <summary>日時変換エラー時の設定を表します。</summary>
		/// <value>日時変換エラー時の設定を表す、bool型。</value>
		/// <remarks>このプロパティが真の場合、
		/// ラベルの印字を行いません。</remarks>
		public unsafe bool DateTimeErrorHandling
		{
			get
			{
				CLayoutPrnProp *p = Pointer;
				
				if( p == null )
					throw new NullReferenceException();

				return Convert.ToBoolean( p->m_bDateTimeErrorHandling );
			}
		}

		/// <summary>領域外エラー時の設定を表します。</summary>
		/// <value>領域外エラー時の設定を表す、bool型。</value>
		/// <remarks>このプロパティが真の場合、
		/// ラベルの印字を行いません。</remarks>
		public unsafe bool OutOfAreaErrorHandling
		{
			get
			{
				CLayoutPrnProp *p = Pointer;
				
				if( p == null )
					throw new NullReferenceException();

				// OutOfAreaErrorHandling and InvalidAreaErrorHandling are distinct flags read from
				// distinct fields.
				return Convert.ToBoolean( p->m_bOutOfAreaErrorHandling );
			}
		}

		/// <summary>領域内印字エラー時の設定を表します。</summary>
		/// <value>領域内印字エラー時の設定を表す、bool型。</value>
		/// <remarks>このプロパティが真の場合、
		/// ラベルの印字を行いません。</remarks>
		public unsafe bool InvalidAreaErrorHandling
		{
			get
			{
				CLayoutPrnProp *p = Pointer;
				
				if( p == null )
					throw new NullReferenceException();

				return Convert.ToBoolean( p->m_bInvalidAreaErrorHandling );
			}
		}

		/// <summary>漢字エラー時の設定を表します。</summary>
		/// <value>漢字エラー時の設定を表す、bool型。</value>
		/// <remarks>このプロパティが真の場合、
		/// ラベルの印字を行いません。</remarks>
		public unsafe bool KanjiErrorHandling
		{
			get
			{
				CLayoutPrnProp *p = Pointer;
				
				if( p == null )
					throw new NullReferenceException();

				// Kanji and EUDC errors have independent flags; setting one does not imply the
				// other.
				return Convert.ToBoolean( p->m_bKanjiErrorHandling );
			}
		}

		/// <summary>EUDCエラー時の設定を表します。</summary>
		/// <value>EUDCエラー時の設定を表す、bool型。</value>
		/// <remarks>このプロパティが真の場合、
		/// ラベルの印字を行いません。</remarks>
		public unsafe bool EudcErrorHandling
		{
			get
			{
				CLayoutPrnProp *p = Pointer;
				
				if( p == null )
					throw new NullReferenceException();

				return Convert.ToBoolean( p->m_bEudcErrorHandling );
			}
		}

		/// <summary>プリンタドライバー指定を表します。</summary>
		/// <value>プリンタドライバー指定を表す、bool型の値。</value>
		/// <remarks>このプロパティが真の場合、
		/// <see cref="LayoutPrintSettings.PrinterDriverType" />、
		/// <see cref="LayoutPrintSettings.PrinterDriverName" />プロパティは有効です。</remarks>
		public unsafe bool PrinterDriverSpecified
		{
			get
			{
				CLayoutPrnProp *p = Pointer;
				
				if( p == null )
					throw new NullReferenceException();

				// Gates PrinterDriverType and PrinterDriverName, but neither of those getters
				// consults it.
				return Convert.ToBoolean( p->m_bPrinterDriverSpecified );
			}
		}

		/// <summary>プリンタドライバーの種類を表します。</summary>
		/// <value>プリンタドライバーの種類を表す、
		/// <see cref="Telrivia.MultiLabelist.LayoutFile.PrinterDriverTypes">PrinterDriverTypes</see>
		/// 列挙値のうちの1つ。</value>
		public unsafe PrinterDriverTypes PrinterDriverType
		{
			get
			{
				CLayoutPrnProp *p = Pointer;
				
				if( p == null )
					throw new NullReferenceException();

				// Unvalidated cast, returned even when PrinterDriverSpecified is false.
				return ( PrinterDriverTypes )( p->m_iPrinterDriverType );
			}
		}

		/// <summary>使用するプリンタのドライバー名を表します。</summary>
		/// <value>使用するプリンタのドライバー名を表す、文字列型の値。</value>
		public unsafe string PrinterDriverName
		{
			get
			{
				CLayoutPrnProp *p = Pointer;
				
				if( p == null )
					throw new NullReferenceException();

				// Driver name copied by address with the wrapper kept alive, and returned even
				// when PrinterDriverSpecified is false.
				string retval = Convert.ToString( &p->Fields.m_strPrinterDriverName );
				GC.KeepAlive( this );
				return retval;
			}
		}

		/// <summary>背景色を表します。</summary>
		/// <value>背景色を表す、
		/// <see cref="System.Drawing.Color">Color</see>構造体。</value>
		/// <remarks>実際には、0xRRGGBB00形式のINT型を<see cref="System.Drawing.Color">Color</see>
		/// 構造体に変換して返します。</remarks>
		public unsafe System.Drawing.Color InputFormBackColor
		{
			get
			{
				CLayoutPrnProp *p = Pointer;
				
				if( p == null )
					throw new NullReferenceException();

				// The raw unsigned field is handed to Convert.ToColor unchanged, and the byte
				// layout is interpreted there. Unlike the string getters, no GC.KeepAlive follows,
				// because the value is copied out before the call.
				return( Convert.ToColor( p->m_uiInputFormBackColor ) );
			}
		}

		/// <summary>異なるレイアウトでのグローバル変数への値設定タスク間のデータ共有を行うかを表します。</summary>
		/// <value>異なるレイアウトでのグローバル変数への値設定タスク間のデータ共有を行うかを表す、bool型の値。</value>
		/// <remarks>このプロパティが真の場合、
		/// データ共有を行います。</remarks>
		public unsafe bool GlobalDataShared
		{
			get
			{
				CLayoutPrnProp *p = Pointer;
				
				if( p == null )
					throw new NullReferenceException();

				// Flag read like the others; no data sharing takes place in this getter.
				return Convert.ToBoolean( p->m_bGlobalDataShared );
			}
		}

		/// <summary>
		/// Typed view of ObjectWrapper's pointer that every getter above uses; null means no native
		/// record is attached.
		/// </summary>
		internal unsafe CLayoutPrnProp *Pointer { get { return( ( CLayoutPrnProp * )( base.Pointer ) ); } }
	}
}
