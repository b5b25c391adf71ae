/*
 * Renders DataMatrix symbols through a native encoder in BCD32.dll or BCD64.dll and draws them
 * onto GDI+ surfaces in a chosen color. Every public call ends in the private Draw that takes a
 * Size. That method keeps one cached 24bpp image of the symbol for the current cell sizes. To
 * build it, it calls the native-facing Draw once on a 1×1 bitmap to learn the symbol's size, then
 * again on a bitmap of exactly that size. The cached image is then copied with white mapped to
 * transparent and black to the requested color. A static lock serializes this work across all
 * instances.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace LanbeVo.Designer.Drawing
{
	/// <summary>
	/// 2次元コードDataMatrix ECC200 クラス
	/// </summary>
	public class DataMatrixSymbol
	{
		/// <summary>
		/// シンボルの種類
		/// </summary>
		public enum SymbolTypes
		{
			/// <summary>
			/// 標準のDataMatrix
			/// </summary>
			DataMatrixECC200,

			/// <summary>
			/// GS1 DataMatrix
			/// </summary>
			GS1DataMatrix
		}

		/// <summary>
		/// シンボル ファイル用構造体
		/// </summary>
		struct DTCS
		{
			/// <summary>
			/// The struct is laid out sequentially in declaration order and passed to the native
			/// encoder by pointer. Its field order and Int16 widths are therefore part of the
			/// native call.
			/// </summary>
			public Int16 Fid;
			public Int16 Ecc;
			public Int16 Hcel;
			public Int16 Pcel;
			public Int16 Celc;
			public Int16 Cell;
			public Int16 Mirr;
			public Int16 Gcel;
			public Int16 GS1Enable;
			public unsafe byte* dtp;
			public Int16 len;
		};
		/// <summary>
		/// 描画サイズ取得用構造体
		/// </summary>
		struct RSIZE
		{
			/// <summary>
			/// The native call fills this with the rendered width and height. It is read only when
			/// the call returns 0.
			/// </summary>
			public Int16 width;
			public Int16 height;
		};
		/// <summary>
		/// BCD32.dllにあるシンボル描画処理の呼び出し
		/// </summary>
		/// <param name="HDC">デバイスコンテキストのハンドル</param>
		/// <param name="dtc">シンボル パラメータの構造体</param>
		/// <param name="rs">実際に描かれるサイズを返す構造体</param>
		/// <returns>エラーが無い場合は0が返される</returns>
		[DllImport("BCD32.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
		unsafe private static extern Int16 DATA_Encode(IntPtr HDC, DTCS* dtc, RSIZE* rs);
		/// <summary>
		/// BCD64.dllにあるシンボル描画処理の呼び出し
		/// </summary>
		/// <param name="HDC">デバイスコンテキストのハンドル</param>
		/// <param name="dtc">シンボル パラメータの構造体</param>
		/// <param name="rs">実際に描かれるサイズを返す構造体</param>
		/// <returns>エラーが無い場合は0が返される</returns>
		[DllImport("BCD64.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
		unsafe private static extern Int16 DATA_Encode_x64(IntPtr HDC, DTCS* dtc, RSIZE* rs);

		/// <summary>
		/// ロック用オブジェクト
		/// </summary>
		private static object m_oLockObject = new object();

		/// <summary>
		/// シンボルの種類
		/// </summary>
		SymbolTypes mSymbolType;

		/// <summary>
		/// シンボル1行分のセル数
		/// </summary>
		int mCellsPerLine;

		/// <summary>
		/// シンボルの行数
		/// </summary>
		int mCellLineCount;

		/// <summary>
		/// シンボルのデータ
		/// </summary>
		byte[] mData;

		/// <summary>
		/// データの最低文字数
		/// </summary>
		int mMinDataLength;

		/// <summary>
		/// セルの水平長さ(単位：ピクセル)
		/// </summary>
		int mHorizontalCellSize;

		/// <summary>
		/// セルの垂直長さ(単位：ピクセル)
		/// </summary>
		int mVerticalCellSize;

		/// <summary>
		/// シンボル描画保持用Bitmap
		/// </summary>
		Bitmap mSymbolBitmap;

		/// <summary>
		/// 新規DataMatrixオブジェクトを生成する
		/// </summary>
		/// <param name="symbolType">シンボルの種類</param>
		/// <param name="cellsPerLine">シンボル1行分のセル数</param>
		/// <param name="cellLineCount">シンボルの行数</param>
		/// <param name="data">シンボルのデータ</param>
		/// <param name="minDataLength">データの最低文字数</param>
		public DataMatrixSymbol(SymbolTypes symbolType, int cellsPerLine, int cellLineCount, byte[] data, int minDataLength)
		{
			this.mSymbolType = symbolType;
			this.mCellsPerLine = cellsPerLine;
			this.mCellLineCount = cellLineCount;
			this.mData = data;
			// A null data array is replaced with an empty one, so later code can read Length
			// without a null check.
			if (this.mData == null) this.mData = new byte[0];
			this.mMinDataLength = minDataLength;
		}

		/// <summary>
		/// シンボルの種類
		/// </summary>
		public SymbolTypes SymbolType
		{
			get { return this.mSymbolType; }
		}
		/// <summary>
		/// シンボル1行分のセルの数
		/// </summary>
		public int CellsPerLine
		{
			get { return this.mCellsPerLine; }
		}
		/// <summary>
		/// シンボルの行数
		/// </summary>
		public int CellLineCount
		{
			get { return this.mCellLineCount; }
		}
		/// <summary>
		/// シンボルのデータ
		/// </summary>
		public byte[] Data
		{
			get { return this.mData; }
		}
		/// <summary>
		/// エンコードデータの最低文字数
		/// </summary>
		public int MinDataLength
		{
			get { return this.mMinDataLength; }
		}
		/// <summary>
		/// セルの水平長さ(単位：ピクセル)
		/// </summary>
		public int HorizontalCellSize
		{
			get { return this.mHorizontalCellSize; }
		}
		/// <summary>
		/// セルの垂直長さ(単位：ピクセル)
		/// </summary>
		public int VerticalCellSize
		{
			get { return this.mVerticalCellSize; }
		}

		/// <summary>
		/// サイズにあわせてシンボルを調整する
		/// </summary>
		/// <param name="size">指定したサイズに収める</param>
		/// <returns>収めることに成功した場合はtrue</returns>
		public bool OptimizeSize(System.Drawing.Size size)
		{
			// Passes zero cell sizes, so Draw renders at cell size 1, then derives cell sizes from
			// size and stores them. A true result only means that rendering succeeded.
			return !this.Draw(0, 0, size, null, Color.Black).IsEmpty;
		}

		/// <summary>
		/// デバイスコンテキストに描画した際の予想サイズを取得する
		/// </summary>
		/// <param name="horizontalCellSize">セルの水平長さ(単位：ピクセル)</param>
		/// <param name="verticalCellSize">セルの垂直長さ(単位：ピクセル)</param>
		/// <returns>デバイスコンテキスト上でのシンボルのサイズ</returns>
		public System.Drawing.Size GetDrawingSize(int horizontalCellSize, int verticalCellSize)
		{
			// Nonpositive cell sizes return an empty size without calling the encoder. Otherwise
			// the cached image is built or reused without drawing anything.
			if (horizontalCellSize <= 0 || verticalCellSize <= 0) return System.Drawing.Size.Empty;
			return this.Draw(horizontalCellSize, verticalCellSize, System.Drawing.Size.Empty, null, Color.Black);
		}
		/// <summary>
		/// Draw関連処理時のシンボル描画の結果
		/// </summary>
		/// <param name="nHorizontalCellSize">セルの水平長さ(単位：ピクセル)</param>
		/// <param name="nVerticalCellSize">セルの垂直長さ(単位：ピクセル)</param>
		/// <returns>シンボル描画の結果(0なら正常)</returns>
		public int GetSymbolDrawingResult(int nHorizontalCellSize, int nVerticalCellSize)
		{
			// The lock is re-entrant. The native-facing Draw is called directly on a throwaway 1×1
			// surface, so only its return code is obtained and the cached image is left as it is.
			lock (m_oLockObject)
			{
				Int32 nBCDResult = -1;

				using (Bitmap bmp = new Bitmap(1, 1, PixelFormat.Format24bppRgb))
				{
					using (Graphics g = Graphics.FromImage(bmp))
					{
						this.Draw(nHorizontalCellSize, nVerticalCellSize, g, out nBCDResult);
					}
				}

				return nBCDResult;
			}
		}

		/// <summary>
		/// 指定したサイズでセル(四角い点)を描画する
		/// </summary>
		/// <param name="horizontalCellSize">セルの水平長さ(単位：ピクセル)</param>
		/// <param name="verticalCellSize">セルの垂直長さ(単位：ピクセル)</param>
		/// <param name="g">シンボルを描画するデバイスコンテキスト</param>
		/// <param name="foreColor">セルの色</param>
		/// <returns>成功した場合はtrue</returns>
		public bool Draw(int horizontalCellSize, int verticalCellSize, System.Drawing.Graphics g, Color foreColor)
		{
			// Rejects nonpositive sizes before any native call. Otherwise it returns true exactly
			// when the symbol was rendered and copied onto g.
			if (horizontalCellSize <= 0 || verticalCellSize <= 0) return false;
			return !this.Draw(horizontalCellSize, verticalCellSize, System.Drawing.Size.Empty, g, foreColor).IsEmpty;
		}
		/// <summary>
		/// 指定したサイズでセル(四角い点)を描画する
		/// </summary>
		/// <param name="horizontalCellSize">セルの水平長さ(単位：ピクセル)</param>
		/// <param name="verticalCellSize">セルの垂直長さ(単位：ピクセル)</param>
		/// <param name="size">指定したサイズに収める</param>
		/// <param name="g">シンボルを描画するデバイスコンテキスト</param>
		/// <param name="foreColor">セルの色</param>
		/// <returns>成功した場合はシンボルの描画サイズ</returns>
		private System.Drawing.Size Draw(int horizontalCellSize, int verticalCellSize, System.Drawing.Size size, System.Drawing.Graphics g, Color foreColor)
		{
			System.Drawing.Size r = System.Drawing.Size.Empty;

			lock (m_oLockObject)
			{
				// 数値が変更されていたら既存のビットマップを破棄する
				if (horizontalCellSize <= 0 || verticalCellSize <= 0)
				{
					// Zero or negative sizes select size-fitting mode, which always starts from a
					// fresh rendering at cell size 1.
					this.mSymbolBitmap = null;
				}
				else if (horizontalCellSize != this.mHorizontalCellSize ||
						 verticalCellSize != this.mVerticalCellSize)
				{
					this.mSymbolBitmap = null;
				}
				// メンバ変数を更新
				this.mHorizontalCellSize = Math.Max(1, horizontalCellSize);
				this.mVerticalCellSize = Math.Max(1, verticalCellSize);

				// すでにシンボル描画用のビットマップが作られている場合はそのまま利用する
				if (this.mSymbolBitmap == null)
				{
					// 一旦シンボルサイズを取得しビットマップを作成する
					System.Drawing.Size ssize;
					// The symbol is measured on a 1×1 surface first, because the cache bitmap has
					// to be created at the symbol's final pixel size before the real rendering.
					using (Bitmap bitmap = new Bitmap(1, 1, PixelFormat.Format24bppRgb))
					{
						using (Graphics gr = Graphics.FromImage(bitmap))
						{
							int ret;
							ssize = this.Draw(this.mHorizontalCellSize, this.mVerticalCellSize, gr, out ret);
						}
					}
					// An empty size means the encoder returned nonzero, reported zero dimensions
					// or raised an exception. No cache is kept and the caller receives Size.Empty.
					if (ssize.IsEmpty)
					{
						return System.Drawing.Size.Empty;
					}
					this.mSymbolBitmap = new Bitmap(ssize.Width, ssize.Height, PixelFormat.Format24bppRgb);
					// 作成したビットマップにシンボルを描く
					using (Graphics gr = Graphics.FromImage(this.mSymbolBitmap))
					{
						int ret;
						ssize = this.Draw(this.mHorizontalCellSize, this.mVerticalCellSize, gr, out ret);
					}
					if (ssize.IsEmpty)
					{
						this.mSymbolBitmap = null;
						return System.Drawing.Size.Empty;
					}
				}

				// 描画処理を行う
				if (g != null)
				{
					// The remap turns white background pixels transparent and black cells into
					// foreColor. Only the cells appear on g, placed at its origin at 1:1 pixel
					// scale.
					ImageAttributes ia = new ImageAttributes();
					ColorMap colorMapDot = new ColorMap();
					colorMapDot.OldColor = Color.White;
					colorMapDot.NewColor = Color.Transparent;
					ColorMap colorMapSymbol = new ColorMap();
					colorMapSymbol.OldColor = Color.Black;
					colorMapSymbol.NewColor = foreColor;
					ColorMap[] colorMaps = new ColorMap[] { colorMapDot, colorMapSymbol };
					ia.SetRemapTable(colorMaps, ColorAdjustType.Bitmap);
					Rectangle rect = new Rectangle(0, 0, this.mSymbolBitmap.Width, this.mSymbolBitmap.Height);
					g.DrawImage(this.mSymbolBitmap, rect, 0, 0, this.mSymbolBitmap.Width, this.mSymbolBitmap.Height, GraphicsUnit.Pixel, ia);
				}

				// セルの長さが指定されていない場合はサイズから求める
				if (horizontalCellSize <= 0)
				{
					// In fit mode the cache was drawn at cell size 1, so dividing the target width
					// by its width gives the cell size. A 200-pixel target over a 20-pixel symbol
					// gives 10. Results below 1 become 1.
					horizontalCellSize = size.Width / this.mSymbolBitmap.Width;
					horizontalCellSize = Math.Max(1, horizontalCellSize);
				}
				if (verticalCellSize <= 0)
				{
					verticalCellSize = size.Height / this.mSymbolBitmap.Height;
					verticalCellSize = Math.Max(1, verticalCellSize);
				}

				// The returned size is that of the image just used, before any cell-size change
				// below.
				r = this.mSymbolBitmap.Size;

				// 最後に使用したサイズを覚え、印刷時と整合性を保つ
				if (this.mHorizontalCellSize != horizontalCellSize)
				{
					// Storing the derived sizes and dropping the cache makes the next call with
					// these sizes render again at the new scale.
					this.mHorizontalCellSize = horizontalCellSize;
					this.mSymbolBitmap = null;
				}
				if (this.mVerticalCellSize != verticalCellSize)
				{
					this.mVerticalCellSize = verticalCellSize;
					this.mSymbolBitmap = null;
				}
			}

			return r;
		}
		/// <summary>
		/// 指定したサイズでセル(四角い点)を描画する
		/// </summary>
		/// <param name="horizontalCellSize">セルの水平長さ(単位：ピクセル)</param>
		/// <param name="verticalCellSize">セルの垂直長さ(単位：ピクセル)</param>
		/// <param name="g">シンボルを描画するデバイスコンテキスト</param>
		/// <param name="BCDResult">Draw関連処理時のシンボル描画の結果</param>
		/// <returns>成功した場合はシンボルの描画サイズ</returns>
		[HandleProcessCorruptedStateExceptions]
		private unsafe System.Drawing.Size Draw(int horizontalCellSize, int verticalCellSize, System.Drawing.Graphics g, out int BCDResult)
		{
			// Preset to -1 so that any path that never gets a return code from the encoder reports
			// a failure.
			BCDResult = -1;
			DTCS dtc;
			// 描画処理を呼び出すために必要な値を配列に格納する
			dtc.Fid = 1;
			// These two values are the same on every call. Cell sizes and counts are narrowed to
			// Int16 without range checks.
			dtc.Ecc = 26;
			dtc.Hcel = (short)horizontalCellSize;
			dtc.Pcel = (short)verticalCellSize;
			dtc.Celc = (short)this.mCellsPerLine;
			dtc.Cell = (short)this.mCellLineCount;
			dtc.Mirr = 0;			// 鏡文字にするならば1にする
			dtc.Gcel = 1;			// ±-ピクセル(印字ヘッドに依存するため)

			switch (this.mSymbolType)
			{
			case SymbolTypes.DataMatrixECC200:
				dtc.GS1Enable = 0;
				break;
			case SymbolTypes.GS1DataMatrix:
				dtc.GS1Enable = 1;
				break;
			default:
				// Any other enum value is rejected before the device context is taken.
				throw new InvalidOperationException();
			}

			RSIZE rs;
			rs = new RSIZE();
			System.Drawing.Size r = new System.Drawing.Size();

			// While the HDC is held, g must not be used for GDI+ drawing. The finally block
			// releases it even if the encoder call fails.
			IntPtr hdc = g.GetHdc();
			try
			{
				byte[] data;
				// Data shorter than mMinDataLength is padded with zero bytes. With 5 bytes and a
				// minimum of 10 the buffer holds 10 bytes, or 12 for GS1, where the data starts at
				// index 2.
				int length = Math.Max(this.mData.Length, this.mMinDataLength);

				// GS1 DataMatrixの場合はエスケープシーケンス27, '1'(1bh, 31h)を加える
				if (this.mSymbolType == SymbolTypes.GS1DataMatrix)
				{
					length += 2;
					data = new byte[length];
					data[0] = 0x1B;
					data[1] = 0x31;
					if (this.mData.Length > 0)
					{
						Array.Copy(this.mData, 0, data, 2, this.mData.Length);
					}
				}
				else
				{
					data = new byte[length];
					if (this.mData.Length > 0)
					{
						Array.Copy(this.mData, 0, data, 0, this.mData.Length);
					}
				}

				// データが無いと描画関数をクラッシュさせてしまう...
				if (data.Length == 0)
				{
					// Pinning an empty array yields a null pointer, so a single zero byte is
					// pinned instead while len stays 0.
					data = new byte[1];
					data[0] = 0;
				}

				// Pins the array so the garbage collector cannot move it while the encoder reads
				// through dtp.
				fixed (byte* p = data)
				{
					dtc.dtp = p;
					dtc.len = (short)length;

					Int16 res;
					if (new IntPtr(p) == IntPtr.Zero)
					{
						// ゼロレングス対策が無いと落ちるのでリターンさせる
						res = -1;
					}
					else
					{
						try
						{
							// A process can load only native DLLs of its own bitness, so the
							// 64-bit build of the encoder is chosen in 64-bit processes.
							if (Environment.Is64BitProcess)
							{
								// With HandleProcessCorruptedStateExceptions on the method, access
								// violations raised inside the encoder reach the catch below on
								// .NET Framework and become -1.
								res = DATA_Encode_x64(hdc, &dtc, &rs);
							}
							else
							{
								res = DATA_Encode(hdc, &dtc, &rs);
							}
						}
						catch
						{
							// 描画エリアが変な値だと描画関数がクラッシュして、そのままアプリのプロセスが止まるので
							// catchで捕まえる
							res = -1;
						}
					}

					// Only a zero result copies the reported size. Any other code leaves r at 0×0,
					// which callers treat as failure through IsEmpty.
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
