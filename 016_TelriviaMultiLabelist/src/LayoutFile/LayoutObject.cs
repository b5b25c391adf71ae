/*
 * Exposes the fields of a native layout object as read-only managed properties. The internal
 * constructor passes the native pointer to ObjectWrapper as a CObject*, and the typed Pointer
 * property at the bottom casts it back. Every getter follows the same path: fetch Pointer, throw
 * NullReferenceException if it is null, then read one field. Scalar fields are returned directly
 * or cast to an enum or uint, and string fields are passed by address to Convert.ToString followed
 * by GC.KeepAlive. Nothing is cached and there are no setters, so each read reflects the native
 * object's state at that moment.
 */
using System;

namespace Telrivia.MultiLabelist.LayoutFile
{
	/// <summary>
	/// Represents an abstract class wrapping a native <see cref="CLayoutObject">CLayoutObject</see> class.
	/// </summary>
	public abstract class LayoutObject
		: ObjectWrapper
	{
		/// <summary>
		/// Internal, so only this assembly can wrap a native pointer. The pointer is upcast to
		/// CObject* for the base class, and Pointer later casts it back to CLayoutObject*. That
		/// cast is valid because every instance, including those built by subclasses, is
		/// constructed from a CLayoutObject*.
		/// </summary>
		internal unsafe LayoutObject( CLayoutObject *pLayoutObject )
			: base( (CObject*)pLayoutObject )
		{
		}


		/// <summary>レイアウト内での、オブジェクトのシリアル番号を表します。</summary>
		/// <value>レイアウト内での、オブジェクトのシリアル番号を表す、符号なし整数値。</value>
		/// <remarks>このプロパティは読み取り専用で、変更できません。あるオブジェクトが追加・削除されると、
		/// 各オブジェクトに自動的にシリアル番号が割り振られます。</remarks>
		public unsafe uint SerialNo
		{
			get
			{
				// Copying Pointer into a local means the null check and the field read below use
				// the same pointer value, even if the base pointer changes in between.
				CLayoutObject* p = Pointer;
				
				// Checked explicitly so a wrapper with no native object fails with a managed
				// exception before any field is dereferenced; every getter in this class repeats
				// this pattern.
				if( p == null )
					throw new NullReferenceException();

				// Because nothing is cached, a serial number read earlier can be stale once
				// objects have been added or removed and the native side has renumbered them.
				return ( uint )( p->m_uiSerialNo );
			}
		}

		/// <summary>オブジェクトのタイプを表します。</summary>
		/// <value>オブジェクトのタイプを表す、
		/// <see cref="Telrivia.MultiLabelist.LayoutFile.LayoutObjectTypes">LayoutObjectTypes</see>
		/// 列挙値のうちの1つ。</value>
		/// <remarks>このプロパティは読み取り専用で、変更できません。</remarks>
		public unsafe LayoutObjectTypes ObjectType
		{
			get
			{
				CLayoutObject* p = Pointer;
				
				if( p == null )
					throw new NullReferenceException();

				// The cast from the native integer does not validate against LayoutObjectTypes. A
				// value with no named member comes through as an unnamed enum value instead of
				// throwing, so switches on it need a default branch.
				return ( LayoutObjectTypes )( p->m_iObjectType );
			}
		}

		/// <summary>入力変数の種類を表します。</summary>
		/// <value>入力変数の種類を表す、
		/// <see cref="Telrivia.MultiLabelist.LayoutFile.LayoutInputTypes">LayoutInputTypes</see>
		/// 列挙値のうちの1つ。</value>
		/// <remarks>このプロパティは読み取り専用で、変更できません。</remarks>
		public unsafe LayoutInputTypes InputType
		{
			get
			{
				CLayoutObject* p = Pointer;
				
				if( p == null )
					throw new NullReferenceException();

				// Unvalidated enum cast, as in ObjectType: an out-of-range native value is
				// returned as an unnamed LayoutInputTypes value.
				return ( LayoutInputTypes )( p->m_iInputType );
			}
		}

		/// <summary>変数の種類を表します。</summary>
		/// <value>変数の種類を表す、
		/// <see cref="Telrivia.MultiLabelist.LayoutFile.ReferenceLocationTypes">ReferenceLocationTypes</see>
		/// 列挙値のうちの1つ。</value>
		/// <remarks>このプロパティが無視されるオブジェクトもあります。
		/// また、このプロパティは読み取り専用で、変更できません。</remarks>
		public unsafe ReferenceLocationTypes VariableType
		{
			get
			{
				CLayoutObject* p = Pointer;
				
				if( p == null )
					throw new NullReferenceException();

				// Returned even for objects that ignore it, so callers must decide from ObjectType
				// whether the value means anything.
				return ( ReferenceLocationTypes )( p->m_iVariableType );
			}
		}

		/// <summary>
		/// 変数番号を表します。
		/// </summary>
		/// <value>
		/// 変数番号を表す、文字列型の値。
		/// </value>
		/// <remarks>
		/// このプロパティが無視されるオブジェクトもあります。また、このプロパティは読み取り専用で、変更できません。
		/// </remarks>
		public unsafe string VariableNo
		{
			get
			{
				// Same local-copy and null-check pattern as the scalar getters. The difference is
				// that the string is read through the pointer by a helper instead of being copied
				// out directly.
				CLayoutObject* p = Pointer;
				
				if (p == null)
					throw new NullReferenceException ();

				// Convert.ToString receives the address of the native string field, not a copy of
				// it, so the conversion reads memory owned by the native object.
				string retval = Convert.ToString(&p->Fields.m_strVariableNo);
				// GC.KeepAlive keeps this wrapper reachable until the conversion above has
				// returned. Without it, the wrapper could become unreachable right after Pointer
				// is read, and collection could proceed while the native string is still being
				// read.
				GC.KeepAlive(this);
				return retval;
			}
		}

		/// <summary>変数名を表します。</summary>
		/// <value>変数名を表す、文字列型の値。</value>
		/// <remarks>このプロパティが無視されるオブジェクトもあります。また、このプロパティは読み取り専用で、変更できません。</remarks>
		public unsafe string VariableName
		{
			get
			{
				CLayoutObject* p = Pointer;
				
				if( p == null )
					throw new NullReferenceException();

				// Same address-then-KeepAlive sequence as VariableNo. Keep the KeepAlive call
				// after the conversion if this is edited, because moving it earlier removes its
				// effect.
				string retval = Convert.ToString( &p->Fields.m_strVariableName );
				GC.KeepAlive( this );
				return retval;
			}
		}


		/// <summary>判定する変数の種類を表します。</summary>
		/// <value>判定する変数の種類を表す、
		/// <see cref="Telrivia.MultiLabelist.LayoutFile.ReferenceLocationTypes">ReferenceLocationTypes</see>
		/// 列挙値のうちの1つ。</value>
		/// <remarks>判定条件に関する情報は<see cref="LayoutObject.ConditionItemType" />、
		/// <see cref="LayoutObject.ConditionVariableNo" />、<see cref="LayoutObject.ConditionVariableName" />から取得できます。</remarks>
		public unsafe ReferenceLocationTypes ConditionItemType
		{
			get
			{
				CLayoutObject* p = Pointer;
				
				if( p == null )
					throw new NullReferenceException();

				// ConditionItemType, ConditionVariableNo and ConditionVariableName are read
				// independently. Reading all three is not atomic, so the native object could
				// change between the reads.
				return ( ReferenceLocationTypes )( p->m_iConditionItemType );
			}
		}

		/// <summary>判定する変数番号を表します。</summary>
		/// <value>判定する変数番号を表す、文字列型の値。</value>
		/// <remarks>判定条件に関する情報は<see cref="LayoutObject.ConditionItemType" />、
		/// <see cref="LayoutObject.ConditionVariableNo" />、
		/// <see cref="LayoutObject.ConditionVariableName" />から取得できます。</remarks>
		public unsafe string ConditionVariableNo
		{
			get
			{
				CLayoutObject* p = Pointer;
				
				if( p == null )
					throw new NullReferenceException();

				// String read by address, with the wrapper kept alive until the copy into a
				// managed string is finished.
				string retval = Convert.ToString( &p->Fields.m_strConditionVariableNo );
				GC.KeepAlive( this );
				return retval;
			}
		}

		/// <summary>判定する文字列を図形描画(描画条件がＯＯ以外の場合)、フォント(フォント指定がＯＯ以外の場合)、画像(ファイル名指定がＯＯ以外の場合)で使用される判定する文字列を取得します。</summary>
		/// <value>判定する文字列を図形描画(描画条件がＯＯ以外の場合)、フォント(フォント指定がＯＯ以外の場合)、
		/// 画像(ファイル名指定がＯＯ以外の場合)で使用される判定する文字列を表す文字列型の値。</value>
		/// <remarks>判定条件に関する情報は<see cref="LayoutObject.ConditionItemType" />、<see cref="LayoutObject.ConditionVariableNo" />、<see cref="LayoutObject.ConditionVariableName" />から取得できます。</remarks>
		public unsafe string ConditionVariableName
		{
			get
			{
				CLayoutObject* p = Pointer;
				
				if( p == null )
					throw new NullReferenceException();

				// Same pattern as ConditionVariableNo; the returned managed string stays valid
				// after the native object changes or goes away.
				string retval = Convert.ToString( &p->Fields.m_strConditionVariableName );
				GC.KeepAlive( this );
				return retval;
			}
		}

		/// <summary>この文字列をチェックする変数の種類を図形描画(描画条件がＯＯ以外の場合)、
		/// フォント(フォント指定がＯＯ以外の場合)、画像(ファイル名指定がＯＯ以外の場合)で使用される
		/// 文字列を表します。</summary>
		/// <value>この文字列をチェックする変数の種類を図形描画(描画条件がＯＯ以外の場合)、
		/// フォント(フォント指定がＯＯ以外の場合)、
		/// 画像(ファイル名指定がＯＯ以外の場合)で使用される文字列を表す、
		/// <see cref="Telrivia.MultiLabelist.LayoutFile.ReferenceLocationTypes">ReferenceLocationTypes</see>
		/// 列挙値のうちの1つ。</value>
		/// <remarks>チェックテーブル種類取得に関する情報は<see cref="LayoutObject.CheckTableType" />、
		/// <see cref="LayoutObject.CheckTableFileName" />、<see cref="LayoutObject.CheckTableNo" />、
		/// <see cref="LayoutObject.CheckTableCell" />から取得できます。</remarks>
		public unsafe ReferenceLocationTypes CheckTableType
		{
			get
			{
				CLayoutObject* p = Pointer;
				
				if( p == null )
					throw new NullReferenceException();

				// Unvalidated cast to ReferenceLocationTypes; the four CheckTable properties are
				// separate native fields read one at a time.
				return ( ReferenceLocationTypes )( p->m_iCheckTableType );
			}
		}

		/// <summary>この文字列をチェックするファイル名(ファイルの種類がEXCELファイルの場合)を
		/// 図形描画(描画条件がＯＯ以外の場合)、フォント(フォント指定がＯＯ以外の場合)、
		/// 画像(ファイル名指定がＯＯ以外の場合)で使用される文字列を表します。</summary>
		/// <value>この文字列をチェックするファイル名(ファイルの種類がEXCELファイルの場合)を
		/// 図形描画(描画条件がＯＯ以外の場合)、フォント(フォント指定がＯＯ以外の場合)、
		/// 画像(ファイル名指定がＯＯ以外の場合)で使用される文字列を表す、文字列型の値。</value>
		/// <remarks>チェックテーブル種類取得に関する情報は<see cref="LayoutObject.CheckTableType" />、
		/// <see cref="LayoutObject.CheckTableFileName" />、<see cref="LayoutObject.CheckTableNo" />、
		/// <see cref="LayoutObject.CheckTableCell" />から取得できます。</remarks>
		public unsafe string CheckTableFileName
		{
			get
			{
				CLayoutObject* p = Pointer;
				
				if( p == null )
					throw new NullReferenceException();

				// File name copied out of the native field through its address; no path checking
				// or normalisation happens here.
				string retval = Convert.ToString( &p->Fields.m_strCheckTableFileName );
				GC.KeepAlive( this );
				return retval;
			}
		}

		/// <summary>図形描画(描画条件がＯＯ以外の場合)、フォント(フォント指定がＯＯ以外の場合)、
		/// 画像(ファイル名指定がＯＯ以外の場合)で使用される文字列をチェックする表番号を表します。</summary>
		/// <value>図形描画(描画条件がＯＯ以外の場合)、フォント(フォント指定がＯＯ以外の場合)、
		/// 画像(ファイル名指定がＯＯ以外の場合)で使用される文字列をチェックする表番号を表す、文字列型の値。</value>
		/// <remarks>チェックテーブル種類取得に関する情報は<see cref="LayoutObject.CheckTableType" />、
		/// <see cref="LayoutObject.CheckTableFileName" />、
		/// <see cref="LayoutObject.CheckTableNo" />、<see cref="LayoutObject.CheckTableCell" />から
		/// 取得できます。</remarks>
		public unsafe string CheckTableNo
		{
			get
			{
				CLayoutObject* p = Pointer;
				
				if( p == null )
					throw new NullReferenceException();

				// Returned as a string exactly as stored, with no conversion to a number even
				// though it names a table number.
				string retval = Convert.ToString( &p->Fields.m_strCheckTableNo );
				GC.KeepAlive( this );
				return retval;
			}
		}

		/// <summary>図形描画(描画条件がＯＯ以外の場合)、フォント(フォント指定がＯＯ以外の場合)、
		/// 画像(ファイル名指定がＯＯ以外の場合)で使用される文字列をチェックするセルを表します。</summary>
		/// <value>図形描画(描画条件がＯＯ以外の場合)、フォント(フォント指定がＯＯ以外の場合)、
		/// 画像(ファイル名指定がＯＯ以外の場合)で使用される文字列をチェックするセルを表す、
		/// <see cref="Telrivia.MultiLabelist.LayoutFile.CheckTableCells">CheckTableCells</see>
		/// 列挙値のうちの1つ。</value>
		/// <remarks>チェックテーブル種類取得に関する情報は<see cref="LayoutObject.CheckTableType" />、
		/// <see cref="LayoutObject.CheckTableFileName" />、
		/// <see cref="LayoutObject.CheckTableNo" />、<see cref="LayoutObject.CheckTableCell" />から
		/// 取得できます。</remarks>
		public unsafe CheckTableCells CheckTableCell
		{
			get
			{
				CLayoutObject* p = Pointer;
				
				if( p == null )
					throw new NullReferenceException();

				// Cast without validation, so a native value outside CheckTableCells is passed
				// through unchanged.
				return ( CheckTableCells )( p->m_iCheckTableCell );
			}
		}


		/// <summary>入力変数の長さを表します。</summary>
		/// <value>入力変数の長さを表す、符号なし整数値。</value>
		/// <remarks>本プロパティが無視されるオブジェクトもあります。</remarks>
		public unsafe uint VariableLength
		{
			get
			{
				CLayoutObject* p = Pointer;
				
				if( p == null )
					throw new NullReferenceException();

				// An unchecked cast to uint: if the native field ever held a negative value, it
				// would surface as a large number, for example -1 as 4294967295.
				return( ( uint )( p->m_uiVariableLength ) );
			}
		}

		/// <summary>オブジェクトのＸ座標を表します。</summary>
		/// <value>オブジェクトのＸ座標を表す、double型の値。</value>
		public unsafe double PositionX
		{
			get
			{
				CLayoutObject* p = Pointer;
				
				if( p == null )
					throw new NullReferenceException();

				// Returned unchanged, with no unit conversion or rounding, so callers get whatever
				// scale the native layout stores.
				return p->m_dPositionX;
			}
		}

		/// <summary>オブジェクトのＹ座標を表します。</summary>
		/// <value>オブジェクトのＹ座標を表す、double型の値。</value>
		public unsafe double PositionY
		{
			get
			{
				CLayoutObject* p = Pointer;
				
				if( p == null )
					throw new NullReferenceException();

				// Same as PositionX; the meaning of X and Y can depend on PositionType, which is
				// read separately.
				return p->m_dPositionY;
			}
		}

		/// <summary>印字位置の設定を表します。</summary>
		/// <value>印字位置の設定を表す、
		/// <see cref="Telrivia.MultiLabelist.LayoutFile.PositionTypes">PositionTypes</see>
		/// 列挙値のうちの1つ。</value>
		public unsafe PositionTypes PositionType
		{
			get
			{
				CLayoutObject* p = Pointer;
				
				if( p == null )
					throw new NullReferenceException();

				// Unvalidated cast to PositionTypes; the relative-position fields below are
				// returned regardless of this value.
				return ( PositionTypes )( p->m_iPositionType );
			}
		}

		/// <summary>基準とするオブジェクトのシリアル番号を表します。</summary>
		/// <value>基準とするオブジェクトのシリアル番号を表す、符号なし整数値。</value>
		/// <remarks>本プロパティが無視されるオブジェクトもあります。</remarks>
		public unsafe uint RelativePositionSerialNo
		{
			get
			{
				CLayoutObject* p = Pointer;
				
				if( p == null )
					throw new NullReferenceException();

				// Only a number is returned. Finding the referenced object means comparing it
				// against the SerialNo of the layout's other objects.
				return( ( uint )( p->m_uiRelativePositionSerialNo ) );
			}
		}

		/// <summary>基準とするオブジェクトからの距離を表します。</summary>
		/// <value>基準とするオブジェクトからの距離を表す、double型の値。</value>
		/// <remarks>本プロパティが無視されるオブジェクトもあります。</remarks>
		public unsafe double RelativePositionDistance
		{
			get
			{
				CLayoutObject* p = Pointer;
				
				if( p == null )
					throw new NullReferenceException();

				// Raw double distance, returned whether or not PositionType selects relative
				// placement.
				return p->m_dRelativePositionDistance;
			}
		}

		/// <summary>回転の設定を表します。</summary>
		/// <value>回転の設定を表す、
		/// <see cref="Telrivia.MultiLabelist.LayoutFile.RotationTypes">RotationTypes</see>
		/// 列挙値のうちの1つ。</value>
		/// <remarks>本プロパティが無視されるオブジェクトもあります。</remarks>
		public unsafe RotationTypes Rotation
		{
			get
			{
				CLayoutObject* p = Pointer;
				
				if( p == null )
					throw new NullReferenceException();

				// Unvalidated cast to RotationTypes; no rotation is applied to PositionX or
				// PositionY by this class.
				return ( RotationTypes )( p->m_iRotation );
			}
		}

		/// <summary>印字色の設定を表します。</summary>
		/// <value>印字色の設定を表す、
		/// <see cref="Telrivia.MultiLabelist.LayoutFile.PrintColors">PrintColors</see>
		/// 列挙値のうちの1つ。</value>
		public unsafe PrintColors PrintColor
		{
			get
			{
				CLayoutObject* p = Pointer;
				
				if( p == null )
					throw new NullReferenceException();

				// Unvalidated cast to PrintColors, taken straight from the native integer field.
				return ( PrintColors )( p->m_iPrintColor );
			}
		}

		/// <summary>印字するかどうかの設定を表します。</summary>
		/// <value>印字するかどうかの設定を表す、
		/// <see cref="Telrivia.MultiLabelist.LayoutFile.PrintableTypes">PrintableTypes</see>
		/// 列挙値のうちの1つ。</value>
		public unsafe PrintableTypes Printable
		{
			get
			{
				CLayoutObject* p = Pointer;
				
				if( p == null )
					throw new NullReferenceException();

				// Unvalidated cast to PrintableTypes, so an unrecognised native setting does not
				// raise an error here.
				return ( PrintableTypes )( p->m_iPrintable );
			}
		}

		/// <summary>マウス移動でロックを解除するかどうかを表します。</summary>
		/// <value>マウス移動でロックを解除するかどうかを表す、bool型の値。</value>
		/// <remarks>このプロパティが真の場合、
		/// マウス移動でロックを解除します。</remarks>
		public unsafe bool MouseUnlock
		{
			get
			{
				CLayoutObject* p = Pointer;
				
				if( p == null )
					throw new NullReferenceException();

				// The native flag field is converted through Convert.ToBoolean rather than
				// compared in this getter.
				return Convert.ToBoolean( p->m_bMouseUnlock );
			}
		}

		/// <summary>使用可能かを表します。</summary>
		/// <value>使用可能かを表す、bool型の値。</value>
		public unsafe bool Available
		{
			get
			{
				CLayoutObject* p = Pointer;
				
				if( p == null )
					throw new NullReferenceException();

				// Same flag conversion as MouseUnlock; this class never consults Available before
				// returning the other properties.
				return Convert.ToBoolean( p->m_bAvailable );
			}
		}

		/// <summary>
		/// Hides ObjectWrapper.Pointer with a typed view of the same address. Every getter above
		/// goes through it, so the null check covers a wrapper whose base pointer was never set.
		/// </summary>
		internal unsafe CLayoutObject *Pointer {  get { return( ( CLayoutObject * )( base.Pointer ) ); } }
	}
}
