/*
 * Exposes one native input/edit record, reached through the pointer held by the base class, as
 * read-only properties that each read a fixed byte offset from that record. Scalar getters read a
 * 32-bit integer and turn it into a bool, uint or enum. String getters pass a field's address to
 * Module1.ajx and convert the result. Nested check-digit, arithmetic, price-exponent and font
 * records are wrapped on first read and cached in private fields, and pointer-based caches are
 * rebuilt when the stored pointer changes. Dispose(true) releases every cached wrapper before the
 * base releases the record.
 */
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using ATL;
using Telrivia.MultiLabelist;
using Telrivia.MultiLabelist.LayoutFile;

namespace Telrivia.MultiLabelist.LayoutFile
{
	/// <summary>
	/// 入力/編集項目 /編集項目では、入力データを処理する方式や条件などをオブジェクト単位で定義する。
	/// </summary>
	public class InputEdit : InputObject
	{
		/// <summary>
		/// Cached wrapper for the check-digit record whose pointer is stored at offset 152.
		/// CheckDigitCheckSettings replaces it when that pointer changes.
		/// </summary>
		private CheckDigit _checkDigitCheckSettings;
		/// <summary>
		/// Wrappers for the non-null entries of the five pointer slots at offsets 160 to 176. Reads
		/// reuse them when a pointer matches, and a read disposes any that no longer appear in a
		/// slot.
		/// </summary>
		private List<EditCDObject> _checkDigitCheckObjects;
		/// <summary>
		/// Cached wrapper for the check-digit record whose pointer is stored at offset 284. It is
		/// kept in step with that pointer the same way as the check-side field.
		/// </summary>
		private CheckDigit _checkDigitEditSettings;
		/// <summary>
		/// Wrappers for the non-null entries of the five pointer slots at offsets 292 to 308. They
		/// are managed exactly like the check-side list.
		/// </summary>
		private List<EditCDObject> _checkDigitEditObjects;
		/// <summary>
		/// Cached Arithmetic wrapper for the pointer at offset 316. It is replaced when that
		/// pointer changes.
		/// </summary>
		private Arithmetic _arithmeticSettings;
		/// <summary>
		/// Cached PriceExponent wrapper for the pointer at offset 320. It is replaced when that
		/// pointer changes.
		/// </summary>
		private PriceExponent _priceExponentSettings;
		/// <summary>
		/// Font wrapper over the record embedded at offset 348 rather than over a stored pointer.
		/// It is created once and kept until disposal.
		/// </summary>
		private FontEx _inputFont;
		/// <summary>
		/// Font wrapper over the record embedded at offset 452. It is created once and kept until
		/// disposal.
		/// </summary>
		private FontEx _editViewFont;
		/// <summary>
		/// Font wrapper over the record embedded at offset 556. It is created once and kept until
		/// disposal.
		/// </summary>
		private FontEx _tableViewFont;

		/// <summary>
		/// The base class takes ownership of the native pointer, cast to its input-object type. All
		/// cached wrappers start empty and are built lazily by the getters.
		/// </summary>
		internal unsafe InputEdit(CInputEdit* pInputEdit) : base((CInputObject*)pInputEdit)
		{
			// The flag stays false until every field is set, so the finally block can tell that
			// construction did not finish.
			bool flag = false;
			try
			{
				this._checkDigitCheckSettings = null;
				this._checkDigitCheckObjects = null;
				this._checkDigitEditSettings = null;
				this._checkDigitEditObjects = null;
				this._arithmeticSettings = null;
				this._priceExponentSettings = null;
				this._inputFont = null;
				this._editViewFont = null;
				this._tableViewFont = null;
				// Reaching this line means setup succeeded, so the finally block leaves the base
				// alone.
				flag = true;
			}
			finally
			{
				// If an exception escaped the try block, the half-built object is never returned
				// to a caller. The base is therefore told to release its native resources here.
				if (!flag)
				{
					base.Dispose(true);
				}
			}
		}

		/// <summary>
		/// Disposes each cached wrapper and sets its field to null, so a second call finds nothing
		/// to release. In this class it is called only from Dispose(true), before the base releases
		/// the record.
		/// </summary>
		private void ReleaseManagedObjects()
		{
			{
				// Each block copies the field into a local before testing it. The field is cleared
				// only after that wrapper's Dispose returns.
				CheckDigit checkDigitCheckSettings = this._checkDigitCheckSettings;
				if (checkDigitCheckSettings != null)
				{
					((IDisposable)checkDigitCheckSettings).Dispose();
					this._checkDigitCheckSettings = null;
				}
			}
			{
				// Every non-null element is disposed and the list reference is then dropped. If
				// one element's Dispose throws, the remaining elements and later fields are
				// skipped.
				List<EditCDObject> checkDigitCheckObjects = this._checkDigitCheckObjects;
				if (checkDigitCheckObjects != null)
				{
					foreach (EditCDObject current in checkDigitCheckObjects)
					{
						if (current != null)
						{
							((IDisposable)current).Dispose();
						}
					}
					this._checkDigitCheckObjects = null;
				}
			}
			{
				CheckDigit checkDigitEditSettings = this._checkDigitEditSettings;
				if (checkDigitEditSettings != null)
				{
					((IDisposable)checkDigitEditSettings).Dispose();
					this._checkDigitEditSettings = null;
				}
			}
			{
				// The edit-side list is released the same way as the check-side list above.
				List<EditCDObject> checkDigitEditObjects = this._checkDigitEditObjects;
				if (checkDigitEditObjects != null)
				{
					foreach (EditCDObject current2 in checkDigitEditObjects)
					{
						if (current2 != null)
						{
							((IDisposable)current2).Dispose();
						}
					}
					this._checkDigitEditObjects = null;
				}
			}
			{
				Arithmetic arithmeticSettings = this._arithmeticSettings;
				if (arithmeticSettings != null)
				{
					((IDisposable)arithmeticSettings).Dispose();
					this._arithmeticSettings = null;
				}
			}
			{
				PriceExponent priceExponentSettings = this._priceExponentSettings;
				if (priceExponentSettings != null)
				{
					((IDisposable)priceExponentSettings).Dispose();
					this._priceExponentSettings = null;
				}
			}
			{
				// The three font wrappers point into the record itself, so they are released here
				// while that record still exists.
				FontEx inputFont = this._inputFont;
				if (inputFont != null)
				{
					((IDisposable)inputFont).Dispose();
					this._inputFont = null;
				}
			}
			{
				FontEx editViewFont = this._editViewFont;
				if (editViewFont != null)
				{
					((IDisposable)editViewFont).Dispose();
					this._editViewFont = null;
				}
			}
			{
				FontEx tableViewFont = this._tableViewFont;
				if (tableViewFont != null)
				{
					((IDisposable)tableViewFont).Dispose();
					this._tableViewFont = null;
				}
			}
		}

		/// <summary>
		/// 伝票体数を入力するかどうか。
		/// </summary>
		public unsafe bool IsSheetCount
		{
			// Nothing is cached for scalar fields, so each read reflects the native record as it
			// is at that moment.
			get
			{
				// Every getter re-reads the base pointer and throws NullReferenceException when it
				// is null, instead of dereferencing a null address.
				CInputEdit* pointer = (CInputEdit*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				// Reads the 32-bit integer at offset 20 and converts it with Convert.ToBoolean.
				return Convert.ToBoolean(*(int*)((byte*)pointer + 20));
			}
		}

		/// <summary>
		/// 変数タイプ「変数種別」プロパティには 1：プリンタの内部変数 2：LDBESPのファイル入力で指定した変数 3：入力
		/// 編集データファイルの固定長フィールドか、通過時連
		/// 絡先から取り込んだ値 のいずれかの値を格納していま す。
		/// </summary>
		public unsafe ReferenceLocationTypes VariableType
		{
			get
			{
				CInputEdit* pointer = (CInputEdit*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				// The raw integer at offset 24 is cast straight to the enum. A value with no
				// matching member is passed through unchanged rather than rejected.
				return (ReferenceLocationTypes)(*(int*)((byte*)pointer + 24));
			}
		}

		/// <summary>
		/// 変数番号「変数種類」プロパティには、変数番号（Nn1と 書かれている方のｎ１）が格納されています。
		/// </summary>
		public unsafe string VariableNo
		{
			get
			{
				CInputEdit* pointer = (CInputEdit*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				// The address of the field at offset 28 goes to Module1.ajx, and the result is
				// turned into a managed string by Convert.ToString.
				string @string = Convert.ToString(Module1.ajx((at*)((byte*)pointer + 28)));
				// KeepAlive keeps this wrapper reachable until the native field has been read, so
				// it cannot be collected and finalized in the middle of the call.
				GC.KeepAlive(this);
				return @string;
			}
		}

		/// <summary>
		/// 変数名
		/// </summary>
		public unsafe string VariableName
		{
			get
			{
				CInputEdit* pointer = (CInputEdit*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				// The same string pattern as VariableNo, applied to the field at offset 32.
				string @string = Convert.ToString(Module1.ajx((at*)((byte*)pointer + 32)));
				GC.KeepAlive(this);
				return @string;
			}
		}

		/// <summary>
		/// 固定文字数
		/// </summary>
		public unsafe uint VariableLength
		{
			get
			{
				CInputEdit* pointer = (CInputEdit*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				// The stored int is cast to uint unchecked, so a stored -1 would read back as
				// 4294967295.
				return (uint)(*(int*)((byte*)pointer + 36));
			}
		}

		/// <summary>
		/// 入力文字数
		/// </summary>
		public unsafe uint InputLength
		{
			get
			{
				CInputEdit* pointer = (CInputEdit*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				// Offset 40, read the same way as VariableLength.
				return (uint)(*(int*)((byte*)pointer + 40));
			}
		}

		/// <summary>
		/// itemname_visible
		/// </summary>
		public unsafe bool ItemNameVisible
		{
			get
			{
				CInputEdit* pointer = (CInputEdit*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				// From offset 44 the flags are consecutive 4-byte integers: 44, 48, 52 and onward
				// to 76. Each is read independently.
				return Convert.ToBoolean(*(int*)((byte*)pointer + 44));
			}
		}

		/// <summary>
		/// 入力時の入力可否を設定する。
		/// </summary>
		/// <remarks>「入力可否」プロパティには 1：入力可能 2： プール変数 3：使用不能 4： 数値項目 のいずれかの入力可否を格納してい ます。</remarks>
		public unsafe InputAvailabilityTypes InputAvailabilityType
		{
			get
			{
				CInputEdit* pointer = (CInputEdit*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				// The enum value comes straight from offset 48 with no range check.
				return (InputAvailabilityTypes)(*(int*)((byte*)pointer + 48));
			}
		}

		/// <summary>
		/// preset_input
		/// </summary>
		public unsafe bool IsPresetInput
		{
			get
			{
				CInputEdit* pointer = (CInputEdit*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				// Offset 52.
				return Convert.ToBoolean(*(int*)((byte*)pointer + 52));
			}
		}

		/// <summary>
		/// del_after_print
		/// </summary>
		public unsafe bool DeleteAfterPrint
		{
			get
			{
				CInputEdit* pointer = (CInputEdit*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				// Offset 56.
				return Convert.ToBoolean(*(int*)((byte*)pointer + 56));
			}
		}

		/// <summary>
		/// 検索キーであるかどうか。
		/// </summary>
		public unsafe bool IsSearchKey
		{
			get
			{
				CInputEdit* pointer = (CInputEdit*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				// Offset 60.
				return Convert.ToBoolean(*(int*)((byte*)pointer + 60));
			}
		}

		/// <summary>
		/// 漢字入力を行うかどうか。
		/// </summary>
		public unsafe bool KanjiInput
		{
			get
			{
				CInputEdit* pointer = (CInputEdit*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				// Offset 64.
				return Convert.ToBoolean(*(int*)((byte*)pointer + 64));
			}
		}

		/// <summary>
		/// お知らせする文字列を複数行入力できるかどうか。
		/// </summary>
		/// <remarks>
		/// NotificationCommentEdit の備考で述べたように、オ ペレーターが表示された内容に従って入力する作業（お知らせする文字列）は、通常一行で済むが、複数行になる場合もあ る。
		/// 	（例：社名と住所を分けて入力する）
		/// 　この場合、この項目を「できる」にする。
		/// 		   1 行に入力できる文字数はプールの「最大文字数」で決まる が、TwoLines が「しない」の場合、正味入力できる 文字数は「最大文字数－１文字」となる。
		/// 		   （「1」にする場合は漢字）
		/// 		   「できる」の場合、「しない」の場合は「できる」に従っ た文字数とし、通常の一行と同様に落ち着かせる。
		/// </remarks>
		public unsafe bool MultiLine
		{
			get
			{
				CInputEdit* pointer = (CInputEdit*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				// Offset 68. This getter only reports the stored flag and applies none of the
				// character-count rules.
				return Convert.ToBoolean(*(int*)((byte*)pointer + 68));
			}
		}

		/// <summary>
		/// ショートカットキーの登録処理を行うかどうか。
		/// </summary>
		public unsafe bool IsSortCutKey
		{
			get
			{
				CInputEdit* pointer = (CInputEdit*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				// Offset 72.
				return Convert.ToBoolean(*(int*)((byte*)pointer + 72));
			}
		}

		/// <summary>
		/// 入力データを履歴に保存するかどうか。
		/// </summary>
		public unsafe bool HistorySave
		{
			get
			{
				CInputEdit* pointer = (CInputEdit*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				// Offset 76.
				return Convert.ToBoolean(*(int*)((byte*)pointer + 76));
			}
		}

		/// <summary>
		/// 入出力ファイルに入力した場合のオブジェクトの先頭位置
		/// </summary>
		public unsafe uint FileFixedFieldStart
		{
			get
			{
				CInputEdit* pointer = (CInputEdit*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				// Start and end positions sit at offsets 80 and 84. The getters do not check that
				// start is less than or equal to end.
				return (uint)(*(int*)((byte*)pointer + 80));
			}
		}

		/// <summary>
		/// 入出力ファイルに入力した場合のオブジェクトの終端位置
		/// </summary>
		public unsafe uint FileFixedFieldEnd
		{
			get
			{
				CInputEdit* pointer = (CInputEdit*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				// Offset 84.
				return (uint)(*(int*)((byte*)pointer + 84));
			}
		}

		/// <summary>
		/// 入出力ファイルに入力した場合のオブジェクトの変数番号
		/// </summary>
		public unsafe uint FileVariableFieldIndex
		{
			get
			{
				CInputEdit* pointer = (CInputEdit*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				// Offset 88.
				return (uint)(*(int*)((byte*)pointer + 88));
			}
		}

		/// <summary>
		/// 入力/編集項目として確保した順番
		/// </summary>
		public unsafe uint FieldOrder
		{
			get
			{
				CInputEdit* pointer = (CInputEdit*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				// Offset 92.
				return (uint)(*(int*)((byte*)pointer + 92));
			}
		}

		/// <summary>
		/// sheetcount_calc
		/// </summary>
		public unsafe bool SheetCountCalc
		{
			get
			{
				CInputEdit* pointer = (CInputEdit*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				// Offset 96 is the first of the sheet-count calculation fields, which run from 96
				// to 136.
				return Convert.ToBoolean(*(int*)((byte*)pointer + 96));
			}
		}

		/// <summary>
		/// sheetcount_calc_arithmetic_operator
		/// </summary>
		public unsafe ArithmeticOperators SheetCountCalcArithmeticOperator
		{
			get
			{
				CInputEdit* pointer = (CInputEdit*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				// The operator is stored at offset 116. That is after the calc-1 fields at 100 to
				// 112 and before the rounding type at 120, so the property order here does not
				// follow the offset order.
				return (ArithmeticOperators)(*(int*)((byte*)pointer + 116));
			}
		}

		/// <summary>
		/// 伝票体数計算1種別
		/// </summary>
		public unsafe SheetCountCalc1Types SheetCountCalc1Type
		{
			get
			{
				CInputEdit* pointer = (CInputEdit*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				// The calc-1 group starts here: type at 100, fixed value at 104, variable type at
				// 108 and name text at 112.
				return (SheetCountCalc1Types)(*(int*)((byte*)pointer + 100));
			}
		}

		/// <summary>
		/// 固定値指定時の値
		/// </summary>
		public unsafe uint SheetCountCalcTarget1FixedValue
		{
			get
			{
				CInputEdit* pointer = (CInputEdit*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				// Offset 104, cast to uint unchecked like the other counts.
				return (uint)(*(int*)((byte*)pointer + 104));
			}
		}

		/// <summary>
		/// 対象変数種別
		/// </summary>
		public unsafe ReferenceLocationTypes SheetCountCalc1VariableType
		{
			get
			{
				CInputEdit* pointer = (CInputEdit*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				// Offset 108.
				return (ReferenceLocationTypes)(*(int*)((byte*)pointer + 108));
			}
		}

		/// <summary>
		/// セット項目使用時のオブジェクト名称
		/// </summary>
		public unsafe string SheetCountCalcVerialbeNo
		{
			get
			{
				CInputEdit* pointer = (CInputEdit*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				// String field at offset 112, read the same way as VariableNo.
				string @string = Convert.ToString(Module1.ajx((at*)((byte*)pointer + 112)));
				GC.KeepAlive(this);
				return @string;
			}
		}

		/// <summary>
		/// 伝票体数計算2種別
		/// </summary>
		public unsafe SheetCountCalc2Types SheetCountCalc2Type
		{
			get
			{
				CInputEdit* pointer = (CInputEdit*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				// The calc-2 group starts here: type at 124, fixed value at 128, variable type at
				// 132 and name text at 136.
				return (SheetCountCalc2Types)(*(int*)((byte*)pointer + 124));
			}
		}

		/// <summary>
		/// 固定値指定時の値
		/// </summary>
		public unsafe uint SheetCountCalc2FixedValue
		{
			get
			{
				CInputEdit* pointer = (CInputEdit*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				// Offset 128.
				return (uint)(*(int*)((byte*)pointer + 128));
			}
		}

		/// <summary>
		/// 対象変数種別
		/// </summary>
		public unsafe ReferenceLocationTypes SheetCountCalc2VariableType
		{
			get
			{
				CInputEdit* pointer = (CInputEdit*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				// Offset 132.
				return (ReferenceLocationTypes)(*(int*)((byte*)pointer + 132));
			}
		}

		/// <summary>
		/// セット項目使用時のオブジェクト名称
		/// </summary>
		public unsafe string SheetCountCalc2VariableNo
		{
			get
			{
				CInputEdit* pointer = (CInputEdit*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				// String field at offset 136.
				string @string = Convert.ToString(Module1.ajx((at*)((byte*)pointer + 136)));
				GC.KeepAlive(this);
				return @string;
			}
		}

		/// <summary>
		/// 計算結果未満桁の処理
		/// </summary>
		public unsafe RoundingTypes SheetCountCalcRoundingType
		{
			get
			{
				CInputEdit* pointer = (CInputEdit*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				// Offset 120, between the calc-1 and calc-2 groups.
				return (RoundingTypes)(*(int*)((byte*)pointer + 120));
			}
		}

		/// <summary>
		/// format
		/// </summary>
		public unsafe DataFormatTypes InputFormat
		{
			get
			{
				CInputEdit* pointer = (CInputEdit*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				// Offsets 140, 144 and 148 hold format, variable type and check type as raw enum
				// values.
				return (DataFormatTypes)(*(int*)((byte*)pointer + 140));
			}
		}

		/// <summary>
		/// 入力変数タイプ
		/// </summary>
		public unsafe InputVariableTypes InputVariableType
		{
			get
			{
				CInputEdit* pointer = (CInputEdit*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				// Offset 144.
				return (InputVariableTypes)(*(int*)((byte*)pointer + 144));
			}
		}

		/// <summary>
		/// チェックタイプ
		/// </summary>
		public unsafe InputDataCheckTypes DataCheckType
		{
			get
			{
				CInputEdit* pointer = (CInputEdit*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				// Offset 148.
				return (InputDataCheckTypes)(*(int*)((byte*)pointer + 148));
			}
		}

		/// <summary>
		/// 条件
		/// </summary>
		public unsafe CheckDigit CheckDigitCheckSettings
		{
			get
			{
				CInputEdit* pointer = (CInputEdit*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				// Offset 152 stores a pointer to a separate check-digit record, not the record
				// itself. It can be null.
				CCheckDigit* ptr = (CCheckDigit*)(*(int*)((byte*)pointer + 152));
				CheckDigit checkDigit = this._checkDigitCheckSettings;
				// Pointers are compared as IntPtr. If the cached wrapper refers to another
				// address, it is disposed and dropped. For example, with a cache over A and the
				// field now holding B, A's wrapper is disposed and a new one is built for B.
				if (checkDigit != null && (IntPtr)checkDigit.Pointer != (IntPtr)ptr)
				{
					checkDigit = this._checkDigitCheckSettings;
					if (checkDigit != null)
					{
						((IDisposable)checkDigit).Dispose();
					}
					this._checkDigitCheckSettings = null;
				}
				// A wrapper is made only for a non-null pointer. When the field is null the getter
				// returns null, and any older wrapper has already been disposed above. While the
				// pointer stays the same, repeated reads return the same instance.
				if (this._checkDigitCheckSettings == null && ptr != (CCheckDigit*)null)
				{
					this._checkDigitCheckSettings = new CheckDigit(ptr);
				}
				return this._checkDigitCheckSettings;
			}
		}

		/// <summary>
		/// 条件使用時のオブジェクト
		/// </summary>
		public unsafe EditCDObject[] CheckDigitCheckObjects
		{
			get
			{
				CInputEdit* pointer = (CInputEdit*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				// The cache list is created on first read and is reused by later reads.
				if (this._checkDigitCheckObjects == null)
				{
					this._checkDigitCheckObjects = new List<EditCDObject>();
				}
				// The result always has five elements, one per pointer slot. Slot i reads offset
				// 160 + 4 × i, so slot 3 reads 172. A null pointer leaves that element null.
				EditCDObject[] array = new EditCDObject[5];
				for (int i = 0; i < 5; i++)
				{
					CEditCDObject* item = (CEditCDObject*)(*(int*)((byte*)pointer + 160 + i * 4));
					EditCDObject editCDObject = null;
					if (item != null)
					{
						// A linear search by pointer reuses an existing wrapper. If two slots hold
						// the same pointer, the second finds the wrapper the first just added, so
						// both elements are the same instance.
						foreach (EditCDObject existing in this._checkDigitCheckObjects)
						{
							if (existing != null && (IntPtr)existing.Pointer == (IntPtr)item)
							{
								editCDObject = existing;
								break;
							}
						}
						if (editCDObject == null)
						{
							// New wrappers join the cache so that the next read can find them by
							// pointer.
							editCDObject = new EditCDObject(item);
							this._checkDigitCheckObjects.Add(editCDObject);
						}
					}
					array[i] = editCDObject;
				}
				// A second pass compares each cached wrapper with this array by reference. For
				// example, if the previous read saw pointers P and Q and this read sees P and R,
				// then P is reused, R is new, and Q's wrapper lands in this list.
				List<EditCDObject> unused = new List<EditCDObject>();
				foreach (EditCDObject existing in this._checkDigitCheckObjects)
				{
					bool found = false;
					foreach (EditCDObject current in array)
					{
						if (current != null && (object)existing == (object)current)
						{
							found = true;
							break;
						}
					}
					if (!found && existing != null)
					{
						unused.Add(existing);
					}
				}
				// Wrappers no longer referenced by any slot leave the cache and are disposed. An
				// array returned by an earlier read may therefore hold wrappers that a later read
				// has disposed.
				foreach (EditCDObject editCDObject in unused)
				{
					this._checkDigitCheckObjects.Remove(editCDObject);
					if (editCDObject != null)
					{
						((IDisposable)editCDObject).Dispose();
					}
				}
				return array;
			}
		}

		/// <summary>
		/// 変数使用時のチェックデジット初期値
		/// </summary>
		public unsafe string CheckDigitCheckText
		{
			get
			{
				CInputEdit* pointer = (CInputEdit*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				// String at offset 156, which lies between the settings pointer at 152 and the
				// pointer slots from 160.
				string @string = Convert.ToString(Module1.ajx((at*)((byte*)pointer + 156)));
				GC.KeepAlive(this);
				return @string;
			}
		}

		/// <summary>
		/// テーブルタイプ
		/// </summary>
		public unsafe ReferenceLocationTypes CheckTableType
		{
			get
			{
				CInputEdit* pointer = (CInputEdit*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				// Offsets 180 to 192 hold the check-table group: type, file name text, number text
				// and cell.
				return (ReferenceLocationTypes)(*(int*)((byte*)pointer + 180));
			}
		}

		/// <summary>
		/// テーブル名
		/// </summary>
		public unsafe string CheckTableFileName
		{
			get
			{
				CInputEdit* pointer = (CInputEdit*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				// Offset 184.
				string @string = Convert.ToString(Module1.ajx((at*)((byte*)pointer + 184)));
				GC.KeepAlive(this);
				return @string;
			}
		}

		/// <summary>
		/// テーブル番号
		/// </summary>
		public unsafe string CheckTableNo
		{
			get
			{
				CInputEdit* pointer = (CInputEdit*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				// Offset 188.
				string @string = Convert.ToString(Module1.ajx((at*)((byte*)pointer + 188)));
				GC.KeepAlive(this);
				return @string;
			}
		}

		/// <summary>
		/// テーブルセル
		/// </summary>
		public unsafe CheckTableCells CheckTableCell
		{
			get
			{
				CInputEdit* pointer = (CInputEdit*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				// Offset 192, cast directly to the enum.
				return (CheckTableCells)(*(int*)((byte*)pointer + 192));
			}
		}

		/// <summary>
		/// 指数部のチェック長さ
		/// </summary>
		public unsafe uint ExponentCheckLength
		{
			get
			{
				CInputEdit* pointer = (CInputEdit*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				// Offset 196, cast to uint unchecked.
				return (uint)(*(int*)((byte*)pointer + 196));
			}
		}

		/// <summary>
		/// 特殊チェック関数
		/// </summary>
		public unsafe string SpecialCheck
		{
			get
			{
				CInputEdit* pointer = (CInputEdit*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				// String at offset 200.
				string @string = Convert.ToString(Module1.ajx((at*)((byte*)pointer + 200)));
				GC.KeepAlive(this);
				return @string;
			}
		}

		/// <summary>
		/// テーブル参照タイプ
		/// </summary>
		public unsafe TableViewTypes TableViewType
		{
			get
			{
				CInputEdit* pointer = (CInputEdit*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				// Offsets 204 to 228 hold the reference-table group: view type, table type, name,
				// number, cell, source type and source name.
				return (TableViewTypes)(*(int*)((byte*)pointer + 204));
			}
		}

		/// <summary>
		/// テーブルタイプ
		/// </summary>
		public unsafe ReferenceLocationTypes TableType
		{
			get
			{
				CInputEdit* pointer = (CInputEdit*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				return (ReferenceLocationTypes)(*(int*)((byte*)pointer + 208));
			}
		}

		/// <summary>
		/// テーブル名
		/// </summary>
		public unsafe string TableFileName
		{
			get
			{
				CInputEdit* pointer = (CInputEdit*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				// Offset 212.
				string @string = Convert.ToString(Module1.ajx((at*)((byte*)pointer + 212)));
				GC.KeepAlive(this);
				return @string;
			}
		}

		/// <summary>
		/// テーブル番号
		/// </summary>
		public unsafe string TableNo
		{
			get
			{
				CInputEdit* pointer = (CInputEdit*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				// Offset 216.
				string @string = Convert.ToString(Module1.ajx((at*)((byte*)pointer + 216)));
				GC.KeepAlive(this);
				return @string;
			}
		}

		/// <summary>
		/// テーブルセル
		/// </summary>
		public unsafe TableCells TableCell
		{
			get
			{
				CInputEdit* pointer = (CInputEdit*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				// Offset 220.
				return (TableCells)(*(int*)((byte*)pointer + 220));
			}
		}

		/// <summary>
		/// テーブルタイプ
		/// </summary>
		public unsafe ReferenceLocationTypes TableSourceType
		{
			get
			{
				CInputEdit* pointer = (CInputEdit*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				// Offset 224.
				return (ReferenceLocationTypes)(*(int*)((byte*)pointer + 224));
			}
		}

		/// <summary>
		/// テーブル名
		/// </summary>
		public unsafe string TableSourceName
		{
			get
			{
				CInputEdit* pointer = (CInputEdit*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				// Offset 228.
				string @string = Convert.ToString(Module1.ajx((at*)((byte*)pointer + 228)));
				GC.KeepAlive(this);
				return @string;
			}
		}

		/// <summary>
		/// table_combobox
		/// </summary>
		public unsafe bool TableComboBox
		{
			get
			{
				CInputEdit* pointer = (CInputEdit*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				// Offsets 232 to 244 hold the combo-box flag followed by the table and edit view
				// settings.
				return Convert.ToBoolean(*(int*)((byte*)pointer + 232));
			}
		}

		/// <summary>
		/// table_view_position
		/// </summary>
		public unsafe EditViewPositions TableViewPosition
		{
			get
			{
				CInputEdit* pointer = (CInputEdit*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				// Offset 236. The same position enum type is used again at offset 244 for
				// EditViewPosition.
				return (EditViewPositions)(*(int*)((byte*)pointer + 236));
			}
		}

		/// <summary>
		/// edit_view_type
		/// </summary>
		public unsafe EditViewTypes EditviewType
		{
			get
			{
				CInputEdit* pointer = (CInputEdit*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				// Offset 240.
				return (EditViewTypes)(*(int*)((byte*)pointer + 240));
			}
		}

		/// <summary>
		/// edit_view_position
		/// </summary>
		public unsafe EditViewPositions EditViewPosition
		{
			get
			{
				CInputEdit* pointer = (CInputEdit*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				// Offset 244.
				return (EditViewPositions)(*(int*)((byte*)pointer + 244));
			}
		}

		/// <summary>
		/// pricepad_leftwith_zero
		/// </summary>
		public unsafe bool PricePadLeftWithZero
		{
			get
			{
				CInputEdit* pointer = (CInputEdit*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				// Offsets 248 to 264 hold the price formatting flags and the alignment. The two
				// padding flags are read independently, and nothing here stops both from being
				// true.
				return Convert.ToBoolean(*(int*)((byte*)pointer + 248));
			}
		}

		/// <summary>
		/// pricepad_leftwith_space
		/// </summary>
		public unsafe bool PricePadLeftWithSpace
		{
			get
			{
				CInputEdit* pointer = (CInputEdit*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				// Offset 252.
				return Convert.ToBoolean(*(int*)((byte*)pointer + 252));
			}
		}

		/// <summary>
		/// price_yen_edit
		/// </summary>
		public unsafe bool PriceYenEdit
		{
			get
			{
				CInputEdit* pointer = (CInputEdit*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				// Offset 256.
				return Convert.ToBoolean(*(int*)((byte*)pointer + 256));
			}
		}

		/// <summary>
		/// price_comma_edit
		/// </summary>
		public unsafe bool PriceCommaEdit
		{
			get
			{
				CInputEdit* pointer = (CInputEdit*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				// Offset 260.
				return Convert.ToBoolean(*(int*)((byte*)pointer + 260));
			}
		}

		/// <summary>
		/// price_alignment_type
		/// </summary>
		public unsafe AlignmentTypes PriceAlignmentType
		{
			get
			{
				CInputEdit* pointer = (CInputEdit*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				// Offset 264.
				return (AlignmentTypes)(*(int*)((byte*)pointer + 264));
			}
		}

		/// <summary>
		/// 税計算タイプ
		/// </summary>
		public unsafe TaxCalculationTypes TaxCalculationType
		{
			get
			{
				CInputEdit* pointer = (CInputEdit*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				// Offsets 268 to 280 hold the four tax settings as raw enum values.
				return (TaxCalculationTypes)(*(int*)((byte*)pointer + 268));
			}
		}

		/// <summary>
		/// 税率タイプ
		/// </summary>
		public unsafe TaxRateTypes TaxRateType
		{
			get
			{
				CInputEdit* pointer = (CInputEdit*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				// Offset 272.
				return (TaxRateTypes)(*(int*)((byte*)pointer + 272));
			}
		}

		/// <summary>
		/// 税端数処理タイプ
		/// </summary>
		public unsafe TaxRoundingTypes TaxRoundingType
		{
			get
			{
				CInputEdit* pointer = (CInputEdit*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				// Offset 276.
				return (TaxRoundingTypes)(*(int*)((byte*)pointer + 276));
			}
		}

		/// <summary>
		/// taxrounding_point
		/// </summary>
		public unsafe TaxRoundingPointTypes TaxRoundingPointType
		{
			get
			{
				CInputEdit* pointer = (CInputEdit*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				// Offset 280.
				return (TaxRoundingPointTypes)(*(int*)((byte*)pointer + 280));
			}
		}

		/// <summary>
		/// 条件
		/// </summary>
		public unsafe CheckDigit CheckDigitEditSettings
		{
			get
			{
				CInputEdit* pointer = (CInputEdit*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				// The edit-side check-digit pointer is at offset 284. The same sync rules as the
				// check side apply.
				CCheckDigit* ptr = (CCheckDigit*)(*(int*)((byte*)pointer + 284));
				CheckDigit checkDigit = this._checkDigitEditSettings;
				// A cached wrapper whose address differs from the stored pointer is disposed, and
				// the field is cleared before any new wrapper is built.
				if (checkDigit != null && (IntPtr)checkDigit.Pointer != (IntPtr)ptr)
				{
					checkDigit = this._checkDigitEditSettings;
					if (checkDigit != null)
					{
						((IDisposable)checkDigit).Dispose();
					}
					this._checkDigitEditSettings = null;
				}
				// A null stored pointer yields null. An unchanged pointer returns the cached
				// instance.
				if (this._checkDigitEditSettings == null && ptr != (CCheckDigit*)null)
				{
					this._checkDigitEditSettings = new CheckDigit(ptr);
				}
				return this._checkDigitEditSettings;
			}
		}

		/// <summary>
		/// 条件使用時のオブジェクト
		/// </summary>
		public unsafe EditCDObject[] CheckDigitEditObjects
		{
			get
			{
				CInputEdit* pointer = (CInputEdit*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				if (this._checkDigitEditObjects == null)
				{
					this._checkDigitEditObjects = new List<EditCDObject>();
				}
				// Five slots again, here at 292 + 4 × i, so slot 4 reads offset 308.
				EditCDObject[] array = new EditCDObject[5];
				for (int i = 0; i < 5; i++)
				{
					CEditCDObject* item = (CEditCDObject*)(*(int*)((byte*)pointer + 292 + i * 4));
					EditCDObject editCDObject = null;
					if (item != null)
					{
						// Reuse by pointer keeps each wrapper's identity stable across reads.
						foreach (EditCDObject existing in this._checkDigitEditObjects)
						{
							if (existing != null && (IntPtr)existing.Pointer == (IntPtr)item)
							{
								editCDObject = existing;
								break;
							}
						}
						if (editCDObject == null)
						{
							editCDObject = new EditCDObject(item);
							this._checkDigitEditObjects.Add(editCDObject);
						}
					}
					array[i] = editCDObject;
				}
				// Cached edit-side wrappers that are absent from this array are collected for
				// disposal.
				List<EditCDObject> unused = new List<EditCDObject>();
				foreach (EditCDObject existing in this._checkDigitEditObjects)
				{
					bool found = false;
					foreach (EditCDObject current in array)
					{
						if (current != null && (object)existing == (object)current)
						{
							found = true;
							break;
						}
					}
					if (!found && existing != null)
					{
						unused.Add(existing);
					}
				}
				// Removal and disposal happen after both loops finish, so the cache list is never
				// changed while it is being enumerated.
				foreach (EditCDObject editCDObject in unused)
				{
					this._checkDigitEditObjects.Remove(editCDObject);
					if (editCDObject != null)
					{
						((IDisposable)editCDObject).Dispose();
					}
				}
				return array;
			}
		}

		/// <summary>
		/// 変数使用時のチェックデジット初期値
		/// </summary>
		public unsafe string CheckDigitEditText
		{
			get
			{
				CInputEdit* pointer = (CInputEdit*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				// String at offset 288, between the edit settings pointer at 284 and its slots
				// from 292.
				string @string = Convert.ToString(Module1.ajx((at*)((byte*)pointer + 288)));
				GC.KeepAlive(this);
				return @string;
			}
		}

		/// <summary>
		/// leavedisk_arithmetic_text
		/// </summary>
		public unsafe string EditArithmeticText
		{
			get
			{
				CInputEdit* pointer = (CInputEdit*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				// String at offset 312, after the last edit slot.
				string @string = Convert.ToString(Module1.ajx((at*)((byte*)pointer + 312)));
				GC.KeepAlive(this);
				return @string;
			}
		}

		/// <summary>
		/// 演算子
		/// </summary>
		public unsafe Arithmetic ArithmeticSettings
		{
			get
			{
				CInputEdit* pointer = (CInputEdit*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				// The arithmetic record is reached through the pointer stored at offset 316.
				CCalculate* ptr = (CCalculate*)(*(int*)((byte*)pointer + 316));
				Arithmetic arithmetic = this._arithmeticSettings;
				// A changed pointer disposes the old wrapper, and a null pointer makes the getter
				// return null.
				if (arithmetic != null && (IntPtr)arithmetic.Pointer != (IntPtr)ptr)
				{
					arithmetic = this._arithmeticSettings;
					if (arithmetic != null)
					{
						((IDisposable)arithmetic).Dispose();
					}
					this._arithmeticSettings = null;
				}
				if (this._arithmeticSettings == null && ptr != (CCalculate*)null)
				{
					this._arithmeticSettings = new Arithmetic(ptr);
				}
				return this._arithmeticSettings;
			}
		}

		/// <summary>
		/// price_exponent
		/// </summary>
		public unsafe PriceExponent PriceExponentSettings
		{
			get
			{
				CInputEdit* pointer = (CInputEdit*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				// The price-exponent record is reached through the pointer stored at offset 320.
				// It follows the same replace-on-change rule as ArithmeticSettings.
				CPriceMarume* ptr = (CPriceMarume*)(*(int*)((byte*)pointer + 320));
				PriceExponent priceExponent = this._priceExponentSettings;
				if (priceExponent != null && (IntPtr)priceExponent.Pointer != (IntPtr)ptr)
				{
					priceExponent = this._priceExponentSettings;
					if (priceExponent != null)
					{
						((IDisposable)priceExponent).Dispose();
					}
					this._priceExponentSettings = null;
				}
				if (this._priceExponentSettings == null && ptr != (CPriceMarume*)null)
				{
					this._priceExponentSettings = new PriceExponent(ptr);
				}
				return this._priceExponentSettings;
			}
		}

		/// <summary>
		/// 初期値の日付入力形式
		/// </summary>
		public unsafe DateTimeParts EditDateTimePart
		{
			get
			{
				CInputEdit* pointer = (CInputEdit*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				// Offsets 324 and 328 hold the date part and the date type used for the default
				// value.
				return (DateTimeParts)(*(int*)((byte*)pointer + 324));
			}
		}

		/// <summary>
		/// 初期値入力形式
		/// </summary>
		public unsafe DateTimeTypes EditDateTimeType
		{
			get
			{
				CInputEdit* pointer = (CInputEdit*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				return (DateTimeTypes)(*(int*)((byte*)pointer + 328));
			}
		}

		/// <summary>
		/// def_edit_text
		/// </summary>
		public unsafe string DefaultString
		{
			get
			{
				CInputEdit* pointer = (CInputEdit*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				// String at offset 332.
				string @string = Convert.ToString(Module1.ajx((at*)((byte*)pointer + 332)));
				GC.KeepAlive(this);
				return @string;
			}
		}

		/// <summary>
		/// 入力データの日付変数の展開形式タイプ。
		/// </summary>
		public unsafe DateTimeTypes FormatDateType
		{
			get
			{
				CInputEdit* pointer = (CInputEdit*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				// Offset 336.
				return (DateTimeTypes)(*(int*)((byte*)pointer + 336));
			}
		}

		/// <summary>
		/// odbcテーブルのフィールド名
		/// </summary>
		public unsafe string OdbcTableFieldName
		{
			get
			{
				CInputEdit* pointer = (CInputEdit*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				// String at offset 340.
				string @string = Convert.ToString(Module1.ajx((at*)((byte*)pointer + 340)));
				GC.KeepAlive(this);
				return @string;
			}
		}

		/// <summary>
		/// odbcテーブルのキー項目であるかどうか
		/// </summary>
		public unsafe bool OdbcTableKeyField
		{
			get
			{
				CInputEdit* pointer = (CInputEdit*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				// Offset 344, the last scalar field before the embedded font records.
				return Convert.ToBoolean(*(int*)((byte*)pointer + 344));
			}
		}

		/// <summary>
		/// 入力文字列のフォント属性クラス
		/// </summary>
		public unsafe FontEx InputFont
		{
			get
			{
				CInputEdit* pointer = (CInputEdit*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				// The wrapper receives the address of the font record inside this record, not a
				// pointer read from it. That address is never null and never changes, so no
				// replacement check is needed.
				if (this._inputFont == null)
				{
					// Offset 348. The three font records start 104 bytes apart: 348, 452 and 556.
					this._inputFont = new FontEx((CFontEx*)((byte*)pointer + 348));
				}
				return this._inputFont;
			}
		}

		/// <summary>
		/// 編集ビューに表示する項目のフォント属性クラス（固定値表示で使用）
		/// </summary>
		public unsafe FontEx EditViewFont
		{
			get
			{
				CInputEdit* pointer = (CInputEdit*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				if (this._editViewFont == null)
				{
					// Offset 452.
					this._editViewFont = new FontEx((CFontEx*)((byte*)pointer + 452));
				}
				return this._editViewFont;
			}
		}

		/// <summary>
		/// テーブル表示フォント。
		/// </summary>
		/// <remarks>
		/// LD2,LC2に準備した、「テーブル表示フォント」追加。
		/// エディタのテーブル参照用にPlate edit画面で設定する機能を追加
		/// </remarks>
		public unsafe FontEx TableViewFont
		{
			get
			{
				CInputEdit* pointer = (CInputEdit*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				if (this._tableViewFont == null)
				{
					// Offset 556.
					this._tableViewFont = new FontEx((CFontEx*)((byte*)pointer + 556));
				}
				return this._tableViewFont;
			}
		}

		/// <summary>
		/// Input area size, read from a named struct field of the native record.
		/// </summary>
		public unsafe System.Drawing.Size InputAreaSize
		{
			get
			{
				CInputEdit* pointer = (CInputEdit*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				// Unlike the other getters, this one reaches the size field by name and passes its
				// address to Convert.ToSize.
				return Convert.ToSize(&pointer->InputAreaSize);
			}
		}

		/// <summary>
		/// Table view area size, also read from a named field of the native record.
		/// </summary>
		public unsafe System.Drawing.Size TableViewAreaSize
		{
			get
			{
				CInputEdit* pointer = (CInputEdit*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				// Same pattern as InputAreaSize, using the table view size field.
				return Convert.ToSize(&pointer->TableViewAreaSize);
			}
		}

		/// <summary>
		/// Returns the base pointer typed as the input/edit record. It skips the null check the
		/// public getters perform, so it can return null.
		/// </summary>
		internal unsafe CInputEdit* Pointer
		{
			get
			{
				CInputEdit* pointer = (CInputEdit*)base.Pointer;
				return pointer;
			}
		}

		/// <summary>
		/// The attribute lets corrupted-state exceptions raised during native cleanup reach this
		/// method's handlers on .NET Framework.
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose(bool disposing)
		{
			// On an explicit dispose, the cached wrappers are released first, while the native
			// record they point into still exists.
			if (disposing)
			{
				try
				{
					this.ReleaseManagedObjects();
				}
				finally
				{
					// The finally block ensures the base releases the native record even if one of
					// the wrapper Dispose calls throws.
					base.Dispose(true);
				}
			}
			else
			{
				// On the finalizer path the managed wrappers are left alone, since they may
				// already have been finalized. Only the base cleanup runs.
				base.Dispose(false);
			}
		}
	}
}
