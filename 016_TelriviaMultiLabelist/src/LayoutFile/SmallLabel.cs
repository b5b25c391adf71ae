/*
 * Exposes a native small-label record's pitches, lane count and label size as read-only
 * properties. Each property reads the typed Pointer and throws NullReferenceException when no
 * native object is attached.
 */
using System;

namespace Telrivia.MultiLabelist.LayoutFile
{
	/// <summary>小ラベルのピッチ情報を表すクラスです。
	/// 本クラスは、変更ビューのレイアウトエディタにて小ラベル発行を行うと、XML要素SMALLLABELが生成されます。</summary>
	public class SmallLabel
		: ObjectWrapper
	{
		/// <summary>
		/// Stores the pointer as CObject*; the typed Pointer property casts it back to
		/// CSmallLabel*.
		/// </summary>
		internal unsafe SmallLabel( CSmallLabel *pSmallLabel )
			: base( (CObject*)pSmallLabel )
		{
		}

		/// <summary>垂直ピッチを表します。</summary>
		/// <value>垂直ピッチを表す、double型の値。</value>
		/// <remarks>「変更(E)」→「小ラベル発行情報(L)...」メニュー項目を選択して表示されるダイアログの
		/// 「印字位置」項目の「垂直ピッチ」フィールドで設定を行います。</remarks>
		public unsafe double GapY
		{
			get
			{
				CSmallLabel* p = Pointer;
				
				if( p == null )
					throw new NullReferenceException();

				return p->m_dGapY;
			}
		}

		/// <summary>水平ピッチを表します。</summary>
		/// <value>水平ピッチを表す、double型の値。</value>
		/// <remarks>「変更(E)」→「小ラベル発行情報(L)...」メニュー項目を選択して表示されるダイアログの
		/// 「印字位置」項目の「水平ピッチ」フィールドで設定を行います。</remarks>
		public unsafe double GapX
		{
			get
			{
				CSmallLabel* p = Pointer;
				
				if( p == null )
					throw new NullReferenceException();

				return p->m_dGapX;
			}
		}

		/// <summary>水平レーン数を表します。</summary>
		/// <value>水平レーン数を表す、符号なし整数値。</value>
		/// <remarks>「変更(E)」→「小ラベル発行情報(L)...」メニュー項目を選択して表示されるダイアログの
		/// 「ラベル長 」項目の「OV」フィールドで設定を行います。</remarks>
		public unsafe uint HorizontalSheetCount
		{
			get
			{
				CSmallLabel* p = Pointer;
				
				if( p == null )
					throw new NullReferenceException();

				return( ( uint )( p->m_uiHorizontalSheetCount ) );
			}
		}

		/// <summary>小ラベルのサイズを表します。</summary>
		public unsafe System.Drawing.Size LabelSize
		{
			get
			{
				CSmallLabel* p = Pointer;
				
				if( p == null )
					throw new NullReferenceException();

				// Passes the address of the embedded size field to Convert.ToSize, which builds
				// the managed Size; the double pitches above are returned unchanged.
				return Convert.ToSize( &p->m_LabelSize );
			}
		}

		/// <summary>
		/// Hides the base pointer with a CSmallLabel* view, valid because the constructor only
		/// accepts that type.
		/// </summary>
		internal unsafe CSmallLabel *Pointer {  get { return( ( CSmallLabel * )base.Pointer ); } }
	}
}
