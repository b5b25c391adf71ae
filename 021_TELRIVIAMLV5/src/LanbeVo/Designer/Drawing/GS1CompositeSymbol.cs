/*
 * Renders the bar-code types listed in SymbolTypes through the native CC_Encode function of
 * BCD32.dll or BCD64.dll, and draws them in a chosen color. Bar width and bar height play the role
 * of cell sizes. Public methods go through the private Draw that takes a Size, which caches one
 * 24bpp rendering. It measures the symbol on a 1×1 bitmap first, then renders at the measured size
 * and copies the result with white made transparent. Its static lock is separate from the
 * DataMatrix class's lock, so calls of the two classes are not serialized against each other.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace LanbeVo.Designer.Drawing
{
	/// <summary>
	/// 複合シンボル クラス
	/// </summary>
	public class GS1CompositeSymbol
	{
		/// <summary>
		/// シンボルの種類
		/// </summary>
		public enum SymbolTypes
		{
			/// <summary>
			/// GS1 Databar
			/// </summary>
			GS1DatabarOmnidirectional,

			/// <summary>
			/// GS1 DatabarTruncated
			/// </summary>
			GS1DatabarTruncated,

			/// <summary>
			///  GS1 Databar Stacked
			/// </summary>
			GS1DatabarStacked,

			/// <summary>
			///  GS1 Databar StackedOmnidirectional
			/// </summary>
			GS1DatabarStackedOmnidirectional,

			/// <summary>
			/// GS1Databar limited
			/// </summary>
			GS1DatabarLimited,

			/// <summary>
			/// GS1Databar Expanded
			/// </summary>
			GS1DatabarExpanded,

			/// <summary>
			/// GS1 Databar Expanded Stacked
			/// </summary>
			GS1DatabarExpandedStacked,

			/// <summary>
			/// UPC-A
			/// </summary>
			UpcA,

			/// <summary>
			/// UPC-E
			/// </summary>
			UpcE,

			/// <summary>
			///JAN13
			/// </summary>
			Ean13,

			/// <summary>
			/// JAN-8
			/// </summary>
			Ean8,

			/// <summary>
			/// GS1-128 CCAB
			/// </summary>
			GS1128CCAB,

			/// <summary>
			/// GS1-128 CCC
			/// </summary>
			GS1128CCC,
		}

		/// <summary>
		/// シンボル ファイル用構造体
		/// </summary>
		struct CCS
		{
			/// <summary>
			/// The struct is laid out sequentially in declaration order and handed to CC_Encode by
			/// pointer. Its field order and Int16 widths are therefore part of the native call.
			/// </summary>
			public Int16 Type;
			public Int16 Minb;
			public Int16 Height;
			public unsafe byte* dtp;
			public Int16 dt_len;
			public Int16 Segment;
		};
		/// <summary>
		/// 描画サイズ取得用構造体
		/// </summary>
		struct RSIZE
		{
			/// <summary>
			/// The native call fills this with the rendered size. It is read only when the call
			/// returns 0.
			/// </summary>
			public short width;
			public short height;
		};

		/// <summary>
		/// BCD32.dllにあるシンボル描画処理の呼び出し(描画関数はGS1 Databar + RSSブロック型PDF417コード(CC-BまたはCC-C型))
		/// </summary>
		/// <param name="hDC">デバイスコンテキストのハンドル</param>
		/// <param name="cc">シンボル パラメータの構造体</param>
		/// <param name="rs">実際に描かれるサイズを返す構造体</param>
		/// <returns>正常終了時は0</returns>
		[DllImport("BCD32.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
		unsafe private static extern Int16 CC_Encode(IntPtr hDC, CCS* cc, RSIZE* rs);
		/// <summary>
		/// BCD64.dllにあるシンボル描画処理の呼び出し(描画関数はGS1 Databar + RSSブロック型PDF417コード(CC-BまたはCC-C型))
		/// </summary>
		/// <param name="hDC">デバイスコンテキストのハンドル</param>
		/// <param name="cc">シンボル パラメータの構造体</param>
		/// <param name="rs">実際に描かれるサイズを返す構造体</param>
		/// <returns>正常終了時は0</returns>
		[DllImport("BCD64.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
		unsafe private static extern Int16 CC_Encode_x64(IntPtr hDC, CCS* cc, RSIZE* rs);

		/// <summary>
		/// ロック用オブジェクト
		/// </summary>
		private static object m_oLockObject = new object();

		/// <summary>
		/// シンボルの種類
		/// </summary>
		SymbolTypes mSymbolType;

		/// <summary>
		/// CC-Aのセグメント数
		/// </summary>
		int mSegment;

		/// <summary>
		/// シンボルのデータ
		/// </summary>
		byte[] mData;

		/// <summary>
		/// バーの幅寸法
		/// </summary>
		int mBarWidth;

		/// <summary>
		/// バーの高さの寸法
		/// </summary>
		int mBarHeight;

		/// <summary>
		/// シンボル描画保持用Bitmap
		/// </summary>
		Bitmap mSymbolBitmap;

		/// <summary>
		/// 新規GS1CompositeSymbolオブジェクトを生成する
		/// </summary>
		/// <param name="symbolType">シンボルの種類</param>
		/// <param name="segment">CC-Aのセグメント数</param>
		/// <param name="data">シンボルのデータ</param>
		public GS1CompositeSymbol(SymbolTypes symbolType, int segment, byte[] data)
		{
			this.mSymbolType = symbolType;
			this.mSegment = segment;
			this.mData = data;
			// A null data array is replaced with an empty one, so Length can be read without a
			// null check.
			if (this.mData == null) this.mData = new byte[0];
		}

		/// <summary>
		/// シンボルの種類
		/// </summary>
		public SymbolTypes SymbolType
		{
			get { return this.mSymbolType; }
		}
		/// <summary>
		/// CC-Aのセグメント数<br />
		/// 未設定(0)の場合は22を返す
		/// 2～22
		/// </summary>
		public int Segment
		{
			// A stored value is used only for ExpandedStacked when it is nonzero. ExpandedStacked
			// with 0 gives 22, Ean13 with 4 gives 22, and ExpandedStacked with 6 gives 6.
			get { return (this.mSymbolType == SymbolTypes.GS1DatabarExpandedStacked ? this.mSegment : 0) == 0 ? 22 : this.mSegment; }
		}
		/// <summary>
		/// シンボルのデータ
		/// </summary>
		public byte[] Data
		{
			get { return this.mData; }
		}
		/// <summary>
		/// バーの幅寸法
		/// </summary>
		public int BarWidth
		{
			get { return this.mBarWidth; }
		}
		/// <summary>
		/// バーの高さの寸法
		/// </summary>
		public int BarHeight
		{
			get { return this.mBarHeight; }
		}

		/// <summary>
		/// サイズにあわせてシンボルを調整する
		/// </summary>
		/// <param name="size">指定したサイズに収める</param>
		/// <returns>収めることに成功した場合はtrue</returns>
		public bool OptimizeSize(System.Drawing.Size size)
		{
			// Zero bar sizes make Draw render at 1×1 and derive and store bar sizes from size. A
			// true result only means that rendering succeeded.
			return !this.Draw(0, 0, size, null, Color.Black).IsEmpty;
		}

		/// <summary>
		/// デバイスコンテキストに描画した際の予想サイズを取得する
		/// </summary>
		/// <param name="barWidth">バーの幅寸法</param>
		/// <param name="barHeight">バーの高さの寸法</param>
		/// <returns>成功した場合はデバイスコンテキスト上でのシンボルのサイズ</returns>
		public System.Drawing.Size GetDrawingSize(int barWidth, int barHeight)
		{
			// Nonpositive sizes return empty without calling the encoder. Otherwise the cache is
			// built or reused and its size returned, with nothing drawn.
			if (barWidth <= 0 || barHeight <= 0) return System.Drawing.Size.Empty;
			return this.Draw(barWidth, barHeight, System.Drawing.Size.Empty, null, Color.Black);
		}

		/// <summary>
		/// Draw関連処理時のシンボル描画の結果
		/// </summary>
		/// <param name="barWidth">バーの幅寸法</param>
		/// <param name="barHeight">バーの高さの寸法</param>
		/// <returns>Draw関連処理時のシンボル描画の結果(0なら正常)</returns>
		public int GetSymbolDrawingResult(int barWidth, int barHeight)
		{
			// The lock is re-entrant. Only the encoder's return code from a throwaway 1×1 surface
			// is returned, and the cached image is not touched.
			lock (m_oLockObject)
			{
				Int32 nBCDResult = -1;

				using (Bitmap bmp = new Bitmap(1, 1, PixelFormat.Format24bppRgb))
				{
					using (Graphics g = Graphics.FromImage(bmp))
					{
						this.Draw(barWidth, barHeight, g, out nBCDResult);
					}
				}

				return nBCDResult;
			}
		}

		/// <summary>
		/// 指定したサイズでセル(モジュール(バー→スペース))を描画する
		/// </summary>
		/// <param name="barWidth">バーの幅寸法</param>
		/// <param name="barHeight">バーの高さの寸法</param>
		/// <param name="g">シンボルを描画するデバイスコンテキスト</param>
		/// <param name="foreColor">バーの色</param>
		/// <returns>成功した場合はtrue</returns>
		public bool Draw(int barWidth, int barHeight, System.Drawing.Graphics g, Color foreColor)
		{
			// Rejects nonpositive sizes before any native call. Otherwise it returns true exactly
			// when the symbol was rendered and drawn onto g.
			if (barWidth <= 0 || barHeight <= 0) return false;
			return !this.Draw(barWidth, barHeight, System.Drawing.Size.Empty, g, foreColor).IsEmpty;
		}

		/// <summary>
		/// 指定したサイズでセル(モジュール(バー→スペース))を描画する
		/// </summary>
		/// <param name="barWidth">バーの幅寸法</param>
		/// <param name="barHeight">バーの高さの寸法</param>
		/// <param name="size">指定したサイズに収める</param>
		/// <param name="g">シンボルを描画するデバイスコンテキスト<br />
		/// 指定しなかった場合はシンボルの描画サイズを返却して終了する</param>
		/// <param name="foreColor">バーの色</param>
		/// <returns>成功した場合はシンボルの描画サイズ</returns>
		private System.Drawing.Size Draw(int barWidth, int barHeight, System.Drawing.Size size, System.Drawing.Graphics g, Color foreColor)
		{
			System.Drawing.Size r = System.Drawing.Size.Empty;

			lock (m_oLockObject)
			{
				// 数値が変更されていたら既存のビットマップを破棄する
				if (barWidth <= 0 || barHeight <= 0)
				{
					// Nonpositive sizes select fit mode, which always renders from scratch with
					// bar width and height 1.
					this.mSymbolBitmap = null;
				}
				else if (barWidth != this.mBarWidth ||
						 barHeight != this.mBarHeight)
				{
					this.mSymbolBitmap = null;
				}
				// メンバ変数を更新
				this.mBarWidth = Math.Max(1, barWidth);
				this.mBarHeight = Math.Max(1, barHeight);

				// すでにシンボル描画用のビットマップが作られている場合はそのまま利用する
				if (this.mSymbolBitmap == null)
				{
					// 一旦シンボルサイズを取得しビットマップを作成する
					System.Drawing.Size ssize;
					// The symbol is measured on a 1×1 surface so the cache bitmap can be created
					// at the exact pixel size of the symbol.
					using (Bitmap bitmap = new Bitmap(1, 1, PixelFormat.Format24bppRgb))
					{
						using (Graphics gr = Graphics.FromImage(bitmap))
						{
							int ret;
							ssize = this.Draw(this.mBarWidth, this.mBarHeight, gr, out ret);
						}
					}
					if (ssize.IsEmpty)
					{
						return System.Drawing.Size.Empty;
					}
					this.mSymbolBitmap = new Bitmap(ssize.Width, ssize.Height, PixelFormat.Format24bppRgb);
					// 作成したビットマップにシンボルを描く
					using (Graphics gr = Graphics.FromImage(this.mSymbolBitmap))
					{
						int ret;
						ssize = this.Draw(this.mBarWidth, this.mBarHeight, gr, out ret);
					}
					// A failed second rendering leaves no cache behind, so the next call tries
					// again from the start.
					if (ssize.IsEmpty)
					{
						this.mSymbolBitmap = null;
						return System.Drawing.Size.Empty;
					}
				}

				// 描画処理を行う
				if (g != null)
				{
					// White pixels become transparent and black bars become foreColor. The image
					// is copied 1:1 to the origin of g.
					ImageAttributes imageAttributes = new ImageAttributes();
					ColorMap colorMapDot = new ColorMap();
					colorMapDot.OldColor = Color.White;
					colorMapDot.NewColor = Color.Transparent;
					ColorMap colorMapSymbol = new ColorMap();
					colorMapSymbol.OldColor = Color.Black;
					colorMapSymbol.NewColor = foreColor;
					ColorMap[] colorMaps = new ColorMap[] { colorMapDot, colorMapSymbol };
					imageAttributes.SetRemapTable(colorMaps, ColorAdjustType.Bitmap);
					Rectangle r2 = new Rectangle(0, 0, this.mSymbolBitmap.Width, this.mSymbolBitmap.Height);
					g.DrawImage(this.mSymbolBitmap, r2, 0, 0, this.mSymbolBitmap.Width, this.mSymbolBitmap.Height, GraphicsUnit.Pixel, imageAttributes);
				}

				// バーの寸法が指定されていない場合はサイズから求める
				if (barWidth <= 0)
				{
					// The cache was drawn with bar width 1, so dividing the target width by its
					// width gives the bar width. A 300-pixel target over a 100-pixel symbol gives
					// 3.
					barWidth = size.Width / this.mSymbolBitmap.Width;
					barWidth = Math.Max(1, barWidth);
				}
				if (barHeight <= 0)
				{
					// Subtracts the cached height scaled by the bar width, divides the remainder
					// by the bar width and adds one. A target of 100, cached height 30 and bar
					// width 2 give (100 - 60) / 2 + 1 = 21. Results below 1 become 1.
					barHeight = (size.Height - (this.mSymbolBitmap.Height * barWidth)) / barWidth + 1;
					barHeight = Math.Max(1, barHeight);
				}

				r = this.mSymbolBitmap.Size;

				// 最後に使用したサイズを覚え、印刷時と整合性を保つ
				if (this.mBarWidth != barWidth)
				{
					// Storing the derived sizes and dropping the cache makes the next call with
					// these sizes render again at the new scale.
					this.mBarWidth = barWidth;
					this.mSymbolBitmap = null;
				}
				if (this.mBarHeight != barHeight)
				{
					this.mBarHeight = barHeight;
					this.mSymbolBitmap = null;
				}
			}

			return r;
		}
		/// <summary>
		/// 指定したサイズでセル(モジュール(バー→スペース))を描画する
		/// </summary>
		/// <param name="barWidth">バーの幅寸法</param>
		/// <param name="barHeight">バーの高さの寸法</param>
		/// <param name="g">シンボルを描画するデバイスコンテキスト</param>
		/// <param name="BCDResult">Draw関連処理時のシンボル描画の結果</param>
		/// <returns>成功した場合のシンボルの描画サイズ</returns>
		[HandleProcessCorruptedStateExceptions]
		private unsafe System.Drawing.Size Draw(int barWidth, int barHeight, System.Drawing.Graphics g, out int BCDResult)
		{
			BCDResult = -1;
			CCS cc;
			switch (this.mSymbolType)
			{
			case SymbolTypes.GS1DatabarOmnidirectional:
				// Each enum value maps to a native type code from 1 to 12. Expanded and
				// ExpandedStacked both send 6, and differ in what is passed only through Segment.
				cc.Type = 1;
				break;
			case SymbolTypes.GS1DatabarTruncated:
				cc.Type = 2;
				break;
			case SymbolTypes.GS1DatabarStacked:
				cc.Type = 3;
				break;
			case SymbolTypes.GS1DatabarStackedOmnidirectional:
				cc.Type = 4;
				break;
			case SymbolTypes.GS1DatabarLimited:
				cc.Type = 5;
				break;
			case SymbolTypes.GS1DatabarExpanded:
			case SymbolTypes.GS1DatabarExpandedStacked:
				cc.Type = 6;
				break;
			case SymbolTypes.UpcA:
				cc.Type = 7;
				break;
			case SymbolTypes.UpcE:
				cc.Type = 8;
				break;
			case SymbolTypes.Ean13:
				cc.Type = 9;
				break;
			case SymbolTypes.Ean8:
				cc.Type = 10;
				break;
			case SymbolTypes.GS1128CCAB:
				cc.Type = 11;
				break;
			case SymbolTypes.GS1128CCC:
				cc.Type = 12;
				break;
			default:
				throw new InvalidOperationException();
			}
			// Bar sizes are narrowed to Int16 without range checks.
			cc.Minb = (short)barWidth;
			cc.Height = (short)barHeight;
			cc.Segment = (short)this.Segment;

			RSIZE rs;
			rs = new RSIZE();
			System.Drawing.Size r = new System.Drawing.Size();

			// While the HDC is held, g must not be used for GDI+ drawing. The finally block
			// releases it whatever the encoder does.
			IntPtr hdc = g.GetHdc();
			try
			{
				// Pinning an empty array would give a null pointer, so one zero byte is pinned
				// instead while dt_len stays 0. Otherwise mData itself is pinned and read in
				// place.
				fixed (byte* p = this.mData.Length == 0 ? new byte[] { 0 } : this.mData)
				{
					cc.dtp = p;
					cc.dt_len = (short)this.mData.Length;

					// Starts at -1 so that an exception caught below still leaves a failure code.
					Int16 res = -1;
					try
					{
						// The DLL is chosen to match the process bitness, because a process can
						// load only native libraries of its own bitness.
						if (Environment.Is64BitProcess)
						{
							res = CC_Encode_x64(hdc, &cc, &rs);
						}
						else
						{
							res = CC_Encode(hdc, &cc, &rs);
						}
					}
					catch
					{
						// 描画関数のクラッシュ回避でtry-catchで補足
					}

					// Only a zero result copies the reported size. Otherwise r stays 0×0, which
					// callers treat as failure through IsEmpty.
					if (res == 0)
					{
						r.Width = rs.width;
						r.Height = rs.height;
					}

					BCDResult = res;
				}
			}
			finally
			{
				g.ReleaseHdc(hdc);
			}

			return r;
		}
	}
}
