/*
 * Produces QR-family symbols by filling a sequential struct and calling a native encoder. In
 * 32-bit processes that is QR_Encode from BCD32.dll, in 64-bit ones QR_Encode_x64 from BCD64.dll.
 * The encoder draws onto a device context and reports the symbol size in pixels. The constructor
 * fixes the symbol type, error correction level, mode and data. The public methods all go through
 * a private Draw, which renders once into an off-screen bitmap and caches it with the cell size
 * and version it was made for. That Draw then copies the bitmap to a caller's Graphics, making
 * white transparent and recolouring black. A static lock serializes all instances. OptimizeSize
 * passes a cell size of 0 so that a cell size is derived from a given area.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Drawing;
using System.Drawing.Imaging;

namespace LanbeVo.Designer.Drawing
{
	/// <summary>
	/// 此类为创建 QR Code 符号提供了一种方法。
	/// </summary>
	public class QRSymbol
	{

		// 定义 C#类 与 C/C++结构体 对应的数据类型 
		[StructLayout(LayoutKind.Sequential)]
		unsafe private struct QRS
		{
			/// <summary>
			/// Field order and the Int16 widths must match the native structure, because the struct
			/// is passed by pointer and sequential layout keeps declaration order.
			/// </summary>
			public Int16 Ecc, Rmd, Cel, Did, Didt, Parity, Md, InputMode, Modle, Version, dVersion;
			/// <summary>
			/// dtp and Encryption_dtp point into managed arrays that are pinned only while the
			/// native encoder runs inside the private Draw.
			/// </summary>
			public unsafe byte* dtp;
			public Int16 len, SQRMode;
			/// <summary>
			/// EncryptionKey is an inline fixed buffer of SQRC_KEY_BUF_SIZE bytes, so the key
			/// travels inside the struct rather than behind a pointer.
			/// </summary>
			public fixed byte EncryptionKey[SQRC_KEY_BUF_SIZE];
			public unsafe byte* Encryption_dtp;
			public Int16 Encryption_dt_len, RowFixed;
		}

		[StructLayout(LayoutKind.Sequential)]
		private struct RSIZE
		{
			/// <summary>
			/// Receives the pixel width and height written by the encoder. The private Draw copies
			/// them into its result only when the call returns 0.
			/// </summary>
			public Int16 width, height;
		}

		// 错误修正等级
		public enum ErrorCorrectionLevelTypes
		{
			/// <summary>
			/// 约 7% 的错误修正等级。
			/// </summary>
			L7 = 1,
			/// <summary>
			/// 约 15% 的错误修正等级。
			/// </summary>
			M15 = 2,
			/// <summary>
			/// 约 25% 的错误修正等级。
			/// </summary>
			Q25 = 3,
			/// <summary>
			/// 约 30% 的错误修正等级。
			/// </summary>
			H30 = 4,
		}

		// 编码类型
		public enum ModeTypes
		{
			/// <summary>
			/// 自动
			/// </summary>
			Auto,
			/// <summary>
			/// 标准数字编码
			/// </summary>
			Numeric,
			/// <summary>
			/// 标准英数字母编码
			/// </summary>
			AlphaNumeric,
			/// <summary>
			/// 日文双字节编码
			/// </summary>
			Multibyte,
			/// <summary>
			/// 标准二进制编码
			/// </summary>
			Binary,
		}

		// 符号类型
		public enum SymbolTypes
		{
			/// <summary>
			/// QR Code Model 1	
			/// </summary>
			QR1, 
			/// <summary>
			/// QR Code Model 2
			/// </summary>
			QR2, 
			/// <summary>
			/// 《SecurityQR》Code符号
			/// </summary>
			SecurityQR, 
			/// <summary>
			/// 《Micro QR》符号
			/// </summary>
			MicroQR, 
			/// <summary>
			/// 《GS1 QR》符号(FNC1编码前置)
			/// </summary>
			GS1QR, 
			/// <summary>
			/// 《Rectangular Micro QR Code》符号
			/// </summary>
			RMQR
		}

		private SymbolTypes mSymbolType;						// 符号类型
		private ErrorCorrectionLevelTypes mErrorCorrectionLevel;	// 错误修正等级
		private ModeTypes mMode;									// 编码模式
		private byte[] mData;										// 数据
		private byte[] mEncryptionKey;							// 《SecurityQR》Code符号 保密码数据掩模图形
		private byte[] mEncryptionData;							// 《SecurityQR》Code符号 保密数据

		private int mCellSize;									// 模块大小
		private int mVersion;										// 版本
		private int mRowFixed;									// 指定行数

		/// <summary>
		/// Cached rendering made at mCellSize and mVersion. Null means the next private Draw must
		/// render it again.
		/// </summary>
		private System.Drawing.Bitmap mSymbolBitmap;

		/// <summary>
		/// Exact length required of EncryptionKey for SecurityQR symbols. A key of any other length
		/// makes drawing throw InvalidOperationException.
		/// </summary>
		private const Int32 SQRC_KEY_BUF_SIZE = 16;


		/// <summary>
		/// 初始化实例。
		/// </summary>
		/// <param name="symbolType">符号类型</param>
		/// <param name="errorCorrectionLevel">错误修正等级</param>
		/// <param name="mode">编码类型</param>
		/// <param name="data">数据</param>
		/// <param name="encryptionKey">《SecurityQR》Code符号 保密码数据掩模图形</param>
		/// <param name="encryptionData">《SecurityQR》Code符号 保密数据</param>
		/// <param name="rowFixed">行数。只有[Micro QR]及[Rectangular Micro QR Code]有效.其他情况为0</param>
		public QRSymbol(SymbolTypes symbolType, ErrorCorrectionLevelTypes errorCorrectionLevel, ModeTypes mode, byte[] data, byte[] encryptionKey, byte[] encryptionData, int rowFixed)
		{
			// Null arrays become empty arrays so later code can read Length without null checks.
			// rowFixed is stored as given and is checked only when an RMQR symbol is drawn with
			// version 0.
			mSymbolType = symbolType;
			mErrorCorrectionLevel = errorCorrectionLevel;
			mMode = mode;
			mData = data;
			if (mData == null)
			{
				mData = new byte[0];
			}
			mEncryptionKey = encryptionKey;
			if (mEncryptionKey == null)
			{
				mEncryptionKey = new byte[0];
			}
			mEncryptionData = encryptionData;
			if (mEncryptionData == null)
			{
				mEncryptionData = new byte[0];
			}
			mRowFixed = rowFixed;
		}

		/// <summary>
		/// 符号类型。
		/// </summary>
		public SymbolTypes SymbolType
		{
			get
			{
				return mSymbolType;
			}
		}
		/// <summary>
		/// 错误修正等级。
		/// </summary>
		public ErrorCorrectionLevelTypes ErrorCorrectionLevel
		{
			get
			{
				return mErrorCorrectionLevel;
			}
		}

		/// <summary>
		/// 编码类型。
		/// </summary>
		public ModeTypes Mode
		{
			get
			{
				return mMode;
			}
		}

		/// <summary>
		/// 数据。
		/// </summary>
		public byte[] Data
		{
			get
			{
				return mData;
			}
		}

		/// <summary>
		/// 保密码数据掩模图形。
		/// </summary>
		public byte[] EncryptionKey
		{
			get
			{
				return mEncryptionKey;
			}
		}

		/// <summary>
		/// 保密数据。
		/// </summary>
		public byte[] EncryptionData
		{
			get
			{
				return mEncryptionData;
			}
		}

		/// <summary>
		/// 模块大小。
		/// </summary>
		public int CellSize
		{
			get
			{
				return mCellSize;
			}
		}

		/// <summary>
		/// 版本。
		/// </summary>
		public int Version
		{
			get
			{
				return mVersion;
			}
		}

		/// <summary>
		/// 指定行数。
		/// </summary>
		public int RowFixed
		{
			get
			{
				return mRowFixed;
			}
		}

		/// <summary>
		/// 计算符合指定尺寸的最大模块尺寸和最小版本，并保存该信息。
		/// </summary>
		/// <param name="size">要容纳符号数据的最大尺寸。</param>
		/// <returns>操作成功则返回 true；否则返回 false。</returns>
		public bool OptimizeSize(System.Drawing.Size size)
		{
			// A cell size of 0 makes the private Draw render at cell size 1 and then store in
			// mCellSize the cell size that fits size, so CellSize holds it afterwards. The current
			// mVersion is reused, and the result is false when encoding fails.
			return !Draw(0, size, null, System.Drawing.Color.Black, mVersion).IsEmpty;
		}

		/// <summary>
		/// 获取指定模块尺寸和版本的符号尺寸。
		/// </summary>
		/// <param name="cellSize">模块尺寸。</param>
		/// <param name="version">版本。</param>
		/// <returns>符号尺寸。</returns>
		public System.Drawing.Size GetDrawingSize(int cellSize, int version)
		{
			if (cellSize <= 0)
			{
				return System.Drawing.Size.Empty;
			}
			// Returns the pixel size of the cached or newly rendered symbol. It is Size.Empty when
			// the cell size is not positive or encoding fails.
			return Draw(cellSize, System.Drawing.Size.Empty, null, System.Drawing.Color.Black, version);
		}

		/// <summary>
		/// 在指定的 System.Drawing.Graphics 对象表面描绘符号。
		/// </summary>
		/// <param name="cellSize">模块大小。</param>
		/// <param name="g">用来在其中描绘符号的 System.Drawing.Graphics 对象。</param>
		/// <param name="foreColor">符号的颜色。</param>
		/// <param name="version">版本</param>
		/// <returns>操作成功则返回 true；否则返回 false。</returns>
		public bool Draw(int cellSize, System.Drawing.Graphics g, System.Drawing.Color foreColor, int version)
		{
			if (cellSize <= 0)
			{
				return false;
			}
			// The symbol is drawn at the top-left corner of g. The result is false when encoding
			// fails or the cached bitmap cannot be built.
			return !Draw(cellSize, System.Drawing.Size.Empty, g, foreColor, version).IsEmpty;
		}

		/// <summary>
		/// 获取指定模块大小和版本的描绘结果
		/// </summary>
		/// <param name="cellSize">模块大小</param>
		/// <param name="version">版本，可为0，由QR Code API re-define</param>
		/// <returns>0:正常 负数:异常(非开发人员原因会存在因数据量原因，修正等级等参数导致的失败)</returns>
		public int GetSymbolDrawingResult(int cellSize, int version)
		{
			// 考虑到多线程情况
			lock (m_oLockObject)
			{
				// Renders into a throwaway 1×1 bitmap only to get the encoder's result code, and
				// mSymbolBitmap is not touched. mVersion can still be updated from the encoder.
				int iResult = -1;
				using (Bitmap bitmap = new Bitmap(1, 1, PixelFormat.Format24bppRgb))
				{
					using (Graphics g = Graphics.FromImage(bitmap))
					{
						Draw(cellSize, g, version, out iResult);
					}
				}
				return iResult;
			}
		}
		// 考虑到多线程情况
		private static object m_oLockObject = new object();

		/// <summary>
		/// Returns the size of the bitmap it used, or Size.Empty on failure. Given a positive
		/// cellSize it renders or reuses the cache at that size. Given 0 it renders at 1 and
		/// derives a new cell size from size.
		/// </summary>
		private System.Drawing.Size Draw(int cellSize, System.Drawing.Size size, System.Drawing.Graphics g, System.Drawing.Color foreColor, int version)
		{
			System.Drawing.Size res = System.Drawing.Size.Empty;
			lock (m_oLockObject)
			{
				// The cache is dropped when the cell size is not positive, differs from the cached
				// one, or the version differs. A cell size of 0 is then rendered at 1 by the
				// Math.Max below.
				if (cellSize <= 0)
				{
					mSymbolBitmap = null;
				}
				else if (cellSize != mCellSize)
				{
					mSymbolBitmap = null;
				}
				else if (version != mVersion)
				{
					mSymbolBitmap = null;
				}

				mCellSize = Math.Max(1, cellSize);
				mVersion = version;

				if (mSymbolBitmap == null)
				{
					System.Drawing.Size symbolSize;
					int iDrawingResult;
					// The encoder reports the size only after drawing, so the first call into a
					// 1×1 bitmap just measures the symbol. The bitmap is then allocated to that
					// size and a second call draws the symbol into it.
					using (Bitmap bitmap = new Bitmap(1, 1, PixelFormat.Format24bppRgb))
					{
						using (Graphics g2 = Graphics.FromImage(bitmap))
						{
							// 获得条码大小
							symbolSize = Draw(mCellSize, g2, mVersion, out iDrawingResult);
						}
					}
					if (symbolSize.IsEmpty)
					{
						return System.Drawing.Size.Empty;
					}
					// 重新创建图像
					mSymbolBitmap = new Bitmap(symbolSize.Width, symbolSize.Height, PixelFormat.Format24bppRgb);
					using (Graphics g3 = Graphics.FromImage(mSymbolBitmap))
					{
						// 画出条码
						symbolSize = Draw(mCellSize, g3, mVersion, out iDrawingResult);
					}
					// 绘制失败
					if (symbolSize.IsEmpty)
					{
						mSymbolBitmap = null;
						return System.Drawing.Size.Empty;
					}
				}

				// 将生成的条码拷贝到目标绘图区，如果目标绘图区指定的颜色不为白色则进行颜色替换
				if (g != null)
				{
					// 替换颜色
					ImageAttributes attributes = new ImageAttributes();
					// 将图片中的白色转换为透明色
					ColorMap color1 = new ColorMap();
					color1.OldColor = System.Drawing.Color.White;
					color1.NewColor = System.Drawing.Color.Transparent;
					// 将图片中的黑色转换为指定色
					ColorMap color2 = new ColorMap();
					color2.OldColor = System.Drawing.Color.Black;
					color2.NewColor = foreColor;
					// 生成颜色表
					ColorMap [] map = new ColorMap[] {color1, color2};
					// 设置颜色转换表
					attributes.SetRemapTable(map, ColorAdjustType.Bitmap);

					// 绘制区域
					System.Drawing.Rectangle destRecrangle = new System.Drawing.Rectangle(0, 0, mSymbolBitmap.Width, mSymbolBitmap.Height);
					// 绘制
					g.DrawImage(mSymbolBitmap, destRecrangle, 0, 0, mSymbolBitmap.Width, mSymbolBitmap.Height, System.Drawing.GraphicsUnit.Pixel, attributes);
				}

				if (cellSize <= 0)
				{
					// With cellSize 0 the bitmap was rendered at cell size 1, so dividing the
					// target area by its size gives how many pixels per cell fit. For a 200×150
					// area and a 25×25 bitmap, min(8, 6) = 6. At least 1 is kept even when the
					// area is smaller than the symbol.
					cellSize = Math.Min(size.Width / mSymbolBitmap.Width, size.Height / mSymbolBitmap.Height);
					cellSize = Math.Max(1, cellSize);
				}

				// 获得结果
				res = mSymbolBitmap.Size;

				// Storing a new cell size drops the cache. The next Draw with that cell size then
				// renders afresh instead of reusing the cell-size-1 bitmap.
				if (mCellSize != cellSize)
				{
					mCellSize = cellSize;
					mSymbolBitmap = null;
				}
			}
			return res;
		}

		/// <summary>
		/// 将条码的输出尺寸调整为指定图形的尺寸，在指定条件下生成条码
		/// </summary>
		/// <param name="cellSize">模式大小</param>
		/// <param name="g">指定图形</param>
		/// <param name="version">版本号</param>
		[HandleProcessCorruptedStateExceptions]
		private unsafe System.Drawing.Size Draw(int cellSize, System.Drawing.Graphics g, int version, out int BCDResult)
		{
			// Fills a QRS struct from the instance settings and the given cell size and version,
			// pins the data, and calls the native encoder on g's device context. It returns the
			// reported size, or an empty size unless the result is 0. BCDResult carries the raw
			// result code and stays -1 when the native call is skipped.
			QRS qr = new QRS();

			// 初始化返回参数
			BCDResult = -1;
			byte[] bak = new byte[] { 0 };

			// The error correction enum values 1 to 4 are passed through unchanged. Rmd, Did, Didt
			// and Parity are fixed at 0.
			qr.Ecc = (Int16)mErrorCorrectionLevel;
			qr.Rmd = 0;
			qr.Cel = (Int16) cellSize;

			qr.Did = 0;
			qr.Didt = 0;
			qr.Parity = 0;

			// Md is 0 for automatic mode and 1 otherwise, and InputMode names the forced mode with
			// 1 to 4. For example, AlphaNumeric gives Md 1 and InputMode 2.
			switch (mMode)
			{
				case ModeTypes.Auto:
				{
					qr.Md = 0;
					qr.InputMode = 0;
					break;
				}
				case ModeTypes.Numeric:
				{
					qr.Md = 1;
					qr.InputMode = 1;
					break;
				}	
				case ModeTypes.AlphaNumeric:
				{
					qr.Md = 1;
					qr.InputMode = 2;
					break;
				}	
				case ModeTypes.Multibyte:
				{
					qr.Md = 1;
					qr.InputMode = 3;
					break;
				}
				case ModeTypes.Binary:
				{
					qr.Md = 1;
					qr.InputMode = 4;
					break;
				}
			}

			// Modle 1 to 5 selects the symbol family. SecurityQR shares Modle 2 with QR2 and
			// differs only in SQRMode 1. Any other enum value throws.
			switch (mSymbolType)
			{
				case SymbolTypes.QR1:
				{
					qr.Modle = 1;
					qr.SQRMode = 0;
					break;
				}
				case SymbolTypes.QR2:
				{
					qr.Modle = 2;
					qr.SQRMode = 0;
					break;
				}
				case SymbolTypes.SecurityQR:									// 在QR Code MODEL 2 的基础上创建保密码
				{
					qr.Modle = 2;
					qr.SQRMode = 1;
					break;
				}
				case SymbolTypes.MicroQR:
				{
					qr.Modle = 3;
					qr.SQRMode = 0;
					break;
				}
				case SymbolTypes.GS1QR:											// 在QR Code MODEL 2 基础上前置一个FNC1(‘%’)创建GS-1数据
				{
					qr.Modle = 4;
					qr.SQRMode = 0;
					break;
				}
				case SymbolTypes.RMQR:
				{
					qr.Modle = 5;
					qr.SQRMode = 0;
					break;
				}
				default:
					throw new InvalidOperationException();
			}

			qr.Version = (Int16)version;
			qr.dVersion = 0;

			// 赋值版本，返回实际版本
			if (SymbolType == SymbolTypes.RMQR)
			{
				if (version == 0)
				{
					// With version 0 the row count must be 7, 9, 11, 13, 15 or 17, mapped in that
					// order to RowFixed 1 to 6. Any other value throws InvalidOperationException.
					switch ((Int16)mRowFixed)
					{
						case 7:
							{
								qr.RowFixed = 1;
								break;
							}
						case 9:
							{
								qr.RowFixed = 2;
								break;
							}
						case 11:
							{
								qr.RowFixed = 3;
								break;
							}
						case 13:
							{
								qr.RowFixed = 4;
								break;
							}
						case 15:
							{
								qr.RowFixed = 5;
								break;
							}
						case 17:
							{
								qr.RowFixed = 6;
								break;
							}
						default:
							{
								throw new InvalidOperationException();
							}
					}
				}
				else
				{
					// With an explicit version, RowFixed comes from the version range and
					// mRowFixed is not used. For example, version 12 falls in 11 to 16 and gives
					// 3. Versions outside 1 to 32 throw.
					if (0 < version && version <= 5)
					{
						qr.RowFixed = 1;
					}
					else if (5 < version && version <= 10)
					{
						qr.RowFixed = 2;
					}
					else if (10 < version && version <= 16)
					{
						qr.RowFixed = 3;
					}
					else if (16 < version && version <= 22)
					{
						qr.RowFixed = 4;
					}
					else if (22 < version && version <= 27)
					{
						qr.RowFixed = 5;
					}
					else if (27 < version && version <= 32)
					{
						qr.RowFixed = 6;
					}
					else
					{
						throw new InvalidOperationException();
					}
				}
			}
			else
			{
				// All non-RMQR symbol types pass RowFixed 1.
				qr.RowFixed = 1;
			}
		
			if (qr.SQRMode == 1)
			{
				// The 16 key bytes are copied one by one into the struct's inline buffer, since a
				// fixed buffer cannot be assigned from an array.
				if (mEncryptionKey.Length == SQRC_KEY_BUF_SIZE)
				{
					// 创建保密码掩模图形
					for (Int32 ii = 0; ii < SQRC_KEY_BUF_SIZE; ii++)
					{
						qr.EncryptionKey[ii] = mEncryptionKey[ii];
					}
				}
				else
				{
					throw new System.InvalidOperationException();
				}
			}
			else
			{
				// For non-security symbols the inline buffer is zero-filled explicitly.
				for (Int32 ii = 0; ii < SQRC_KEY_BUF_SIZE; ii++)
				{
					qr.EncryptionKey[ii] = 0;
				}
			}

			System.Drawing.Size res = new System.Drawing.Size();

			// GetHdc holds g for GDI use until ReleaseHdc in the finally block. Nothing else may
			// draw on g through Graphics methods in between.
			IntPtr pHdc = g.GetHdc();

			try
			{
				byte[] dataBytes = mData;
				// An empty array is replaced by one zero byte because fixed on an empty array
				// yields a null pointer. qr.len still reports the real length, 0.
				if (dataBytes.Length == 0)
				{
					dataBytes = new byte[1];
					dataBytes[0] = 0;
				}

				// The same placeholder is used for the security data, whose real length is passed
				// only in SecurityQR mode.
				byte[] encDataBytes = mEncryptionData;
				if (encDataBytes.Length == 0)
				{
					encDataBytes = new byte[1];
					encDataBytes[0] = 0;
				}

				// For GS1QR the input is copied first, and the copy replaces mData after the call.
				// Anything the encoder does to the buffer it received therefore does not carry
				// into the next encode.
				if (mSymbolType == SymbolTypes.GS1QR)
				{
					bak = new byte[dataBytes.Length];
					Array.Copy(dataBytes, bak, dataBytes.Length);
				}

				fixed (byte* dataBufPointer = dataBytes, encDataBufPointer = encDataBytes)
				{
				
					qr.dtp = dataBufPointer;
					// The length is cast to Int16, so lengths above 32767 do not fit and wrap to
					// negative values.
					qr.len = (Int16)mData.Length;

					if (qr.SQRMode == 1)
					{
						qr.Encryption_dtp = encDataBufPointer;
						qr.Encryption_dt_len = (Int16)mEncryptionData.Length;
					}
					else
					{
						// 非保密码类型则清空保密数据区
						qr.Encryption_dtp = null;
						qr.Encryption_dt_len = 0;
					}

					Int32 result;
					RSIZE rs = new RSIZE();
					if (dataBufPointer == null)
					{
						result = -1;
					}
					else
					{
						try
						{
							// Environment.Is64BitProcess picks the entry point that matches the
							// process bitness, since a process can only load a DLL of its own
							// bitness.
							if (Environment.Is64BitProcess)
							{
								result = QR_Encode_x64(pHdc, &qr, &rs);
							}
							else
							{
								result = QR_Encode(pHdc, &qr, &rs);
							}
						}
						catch
						{
							// Any exception from the native call is turned into -1. Because of the
							// method's HandleProcessCorruptedStateExceptions attribute, this
							// includes corrupted-state exceptions such as access violations.
							result = -1;
						}

						// 跟新实际生成的版本
						if (version != 0)
						{
							// When a version was requested, the version the encoder reports back
							// in dVersion replaces mVersion. With version 0, mVersion is left as
							// it is.
							if (version != qr.dVersion)
							{
								mVersion = qr.dVersion;
							}
						}

						BCDResult = result;
					}

					if (mSymbolType == SymbolTypes.GS1QR)
					{
						mData = bak;
					}

					// Only result 0 fills res. Any other code leaves the size empty, which callers
					// read as failure.
					if (result == 0)							//正常
					{
						res.Width = rs.width;
						res.Height = rs.height;
					}
				}	// 释放内存块区
			}
			finally
			{
				g.ReleaseHdc(pHdc);
			}
			return res;
		}

		/// <summary>
		/// Both imports take the struct and the size by pointer with the Cdecl convention. The
		/// declared Int16 return is widened into the Int32 result.
		/// </summary>
		[DllImport("BCD32.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, CharSet = System.Runtime.InteropServices.CharSet.Ansi, EntryPoint = "QR_Encode")]
		unsafe private static extern Int16 QR_Encode(IntPtr hDC, QRS* qr, RSIZE* rs);
		[DllImport("BCD64.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, CharSet = System.Runtime.InteropServices.CharSet.Ansi, EntryPoint = "QR_Encode_x64")]
		unsafe private static extern Int16 QR_Encode_x64(IntPtr hDC, QRS* qr, RSIZE* rs);
	}
}
