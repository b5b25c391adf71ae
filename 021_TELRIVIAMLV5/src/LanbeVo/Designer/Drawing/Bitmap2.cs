/*
 * Wraps a 1-bit-per-pixel GDI+ bitmap for direct pixel access, and holds static routines that turn
 * a 24-bit image into such a bitmap. The constructor locks the whole bitmap, copies its bits into
 * a managed buffer and reads the palette to learn which bit value means black. GetPixel, SetPixel
 * and Fill then work only on that buffer, and Dispose copies it back and unlocks. Until then the
 * bitmap does not see any change, so the instance must be disposed before the bitmap is used
 * elsewhere. Each conversion routine locks its source as 24bpp, reads colors from a buffered copy
 * and writes through a Bitmap2 in a using block.
 */
using System;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Drawing.Imaging;


namespace LanbeVo.Designer.Drawing
{
	/// <summary>
	/// 2値ビットマップ クラス
	/// </summary>
	public class Bitmap2 : IDisposable
	{
		#region " 列挙型 "

		/// <summary>
		/// 白黒化のしきい値を求める方式
		/// </summary>
		public enum BinarizationMethodTypes
		{
			/// <summary>
			/// 自動判別
			/// </summary>
			Inquire,

			/// <summary>
			/// しきい値法
			/// </summary>
			Threshold,

			/// <summary>
			/// 誤差拡散法
			/// </summary>
			ErrorDiffusion
		}

		#endregion

		#region " プライベート メンバ変数 "

		/// <summary>
		/// ディスポーズ済みかどうかのフラグ
		/// </summary>
		bool mDisposed;

		/// <summary>
		/// ロック対象のビットマップ データ
		/// </summary>
		Bitmap mBitmap;

		/// <summary>
		/// ビットマップ オブジェクト
		/// </summary>
		BitmapData mBitmapData;

		/// <summary>
		/// ビットマップ データ
		/// </summary>
		byte[] mBytesData;

		/// <summary>
		/// 明度反転フラグ
		/// </summary>
		bool mReverseBit;

		#endregion

		#region " コンストラクタ "

		/// <summary>
		/// ビットマップ オブジェクトを使用して、Bitmap クラスの新しいインスタンスを初期化する。
		/// </summary>
		/// <param name="bitmap">Format1bppIndexedの形式を持つBitmap クラスのオブジェクト</param>
		public Bitmap2(Bitmap bitmap)
		{
			mDisposed = false;
			mBitmap = bitmap;

			// ビットマップデータをロック
			Rectangle r = new Rectangle(0, 0, this.mBitmap.Width, this.mBitmap.Height);
			// Locks the full image as Format1bppIndexed for reading and writing. The lock stays
			// held for the object's lifetime and is released only in Dispose(true).
			mBitmapData = mBitmap.LockBits(r, ImageLockMode.ReadWrite, PixelFormat.Format1bppIndexed);

			// ビットマップデータをバッファリング
			IntPtr scanHead = GetScanHead(mBitmapData);
			// The buffer holds every row, including stride padding. GetScanHead returns the lowest
			// address, so one copy of Height times |Stride| bytes covers all rows, even for a
			// bottom-up bitmap.
			mBytesData = new byte[mBitmapData.Height * Math.Abs(mBitmapData.Stride)];
			System.Runtime.InteropServices.Marshal.Copy(scanHead, mBytesData, 0, mBytesData.Length);

			// 明度反転処理をするフラグを設定
			if (this.mBitmap.Palette.Entries[0].ToArgb() == Color.Black.ToArgb())
			{
				// Palette entry 0 is black, so a cleared bit means black and a set bit means
				// white. Otherwise mReverseBit makes every read and write invert the meaning of
				// the bit.
				mReverseBit = false;
			}
			else
			{
				mReverseBit = true;
			}
		}
		/// <summary>
		/// オブジェクトを破棄する。
		/// </summary>
		~Bitmap2()
		{
			// Called from the finalizer, this neither copies the buffer back nor unlocks, because
			// the bitmap may already have been finalized.
			Dispose(false);
		}

		#endregion

		#region " IDisposable メンバ "

		/// <summary>
		/// オブジェクトを破棄する。
		/// </summary>
		void IDisposable.Dispose()
		{
			// Dispose is an explicit interface member, so callers reach it through IDisposable,
			// for example with a using block. It writes the buffer back before suppressing the
			// finalizer.
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// オブジェクトを破棄する。
		/// </summary>
		/// <param name="disposing">アンマネージ リソースおよびマネージ リソースの解放を示すフラグを指定</param>
		protected virtual void Dispose(bool disposing)
		{
			// ビットマップオブジェクトを更新
			if (disposing && !mDisposed && this.mBitmapData != null)
			{
				// The buffer must be copied back before UnlockBits, while the locked memory is
				// still valid. A second call skips this step because mDisposed is already set.
				IntPtr scanHead = GetScanHead(this.mBitmapData);
				System.Runtime.InteropServices.Marshal.Copy(mBytesData, 0, scanHead, mBytesData.Length);

				try
				{
					// An exception from UnlockBits is swallowed, so mDisposed is still set
					// afterwards.
					this.mBitmap.UnlockBits(this.mBitmapData);
				}
				catch
				{
				}
			}
			mDisposed = true;
		}

		#endregion

		#region " パブリック メソッド "

		/// <summary>
		/// すべてのピクセルに色を設定する
		/// </summary>
		/// <param name="color">Color構造体</param>
		public void Fill(System.Drawing.Color color)
		{
			// Works with whole-byte patterns, so each byte sets eight pixels at once. With
			// mReverseBit set, the black pattern is all ones.
			byte black, white;
			if (this.mReverseBit)
			{
				black = 0xFF;
				white = 0x00;
			}
			else
			{
				black = 0x00;
				white = 0xFF;
			}

			byte dest;
			// Colors with lightness below 128 count as black, so lightness 127 fills black and 128
			// fills white. Every buffer byte is written, including stride padding.
			if (Bitmap2.GetLightness(color) < 128)
			{
				dest = black;
			}
			else
			{
				dest = white;
			}

			for(int i = 0, len = this.mBytesData.Length; i < len; i++)
			{
				mBytesData[i] = dest;
			}
		}
		/// <summary>
		/// 指定ピクセルの色を取得する
		/// </summary>
		/// <param name="x">ピクセルの水平位置(単位：ピクセル<16進数>)</param>
		/// <param name="y">ピクセルの垂直位置(単位：ピクセル<16進数>)</param>
		/// <returns>Color構造体</returns>
		public Color GetPixel(int x, int y)
		{
			int offset;
			int stride = this.mBitmapData.Stride;
			if (stride < 0)
			{
				// For a negative stride the buffer starts with the bottom row, so row y lies
				// Height - y - 1 rows in. With Height 10 and y 0, that is buffer row 9.
				offset = ((this.mBitmapData.Height - y - 1) * Math.Abs(stride));
			}
			else
			{
				offset = (y * stride);
			}
			offset += x / 8;

			byte b = this.mBytesData[offset];
			// Pixels are packed most significant bit first. For example, x = 10 reads byte 1 of
			// the row with mask 1 << 5, which is 0x20.
			byte m = 1;
			m <<= (7 - x % 8);

			Color color;
			// A clear bit maps to black unless mReverseBit is set, which matches the palette check
			// in the constructor.
			if ((b & m) == 0)
			{
				if (mReverseBit)
				{
					color = Color.White;
				}
				else
				{
					color = Color.Black;
				}
			}
			else
			{
				if (mReverseBit)
				{
					color = Color.Black;
				}
				else
				{
					color = Color.White;
				}
			}

			return color;
		}
		/// <summary>
		/// 指定ピクセルに色を設定し、濃度値を返す
		/// </summary>
		/// <param name="x">ピクセルの水平位置(単位：ピクセル<16進数>)</param>
		/// <param name="y">ピクセルの垂直位置(単位：ピクセル<16進数>)</param>
		/// <param name="color">Color構造体</param>
		/// <returns>ピクセルの濃度値(濃度が高い場合はプラス値、低い場合はマイナス値)</returns>
		public float SetPixel(int x, int y, System.Drawing.Color color)
		{
			// Uses the same row and bit addressing as GetPixel, so both agree on where a pixel is
			// stored.
			int offset;
			int stride = this.mBitmapData.Stride;
			if (stride < 0)
			{
				offset = ((this.mBitmapData.Height - y - 1) * Math.Abs(stride));
			}
			else
			{
				offset = (y * stride);
			}
			offset += x / 8;

			byte b = this.mBytesData[offset];
			byte m = 1;
			m <<= (7 - x % 8);

			int l;
			int lightness = Bitmap2.GetLightness(color);
			// The split at 128 matches Fill. l records how much lightness was lost or gained by
			// snapping the pixel to black or white.
			if (lightness < 128)
			{
				if (mReverseBit)
				{
					b |= m;
				}
				else
				{
					b &= (byte)~m;
				}
				l = lightness;
			}
			else
			{
				if (mReverseBit)
				{
					b &= (byte)~m;
				}
				else
				{
					b |= m;
				}
				l = lightness - 255;
			}

			// Only the managed buffer changes here. The bitmap receives the change when the object
			// is disposed.
			this.mBytesData[offset] = b;

			// Returns the signed rounding error scaled to about -0.5 to 0.5. Lightness 100 becomes
			// black and returns 100/255, about 0.39. Lightness 200 becomes white and returns (200
			// - 255)/255, about -0.22.
			return (float)l / 255;
		}
		/// <summary>
		/// Colorから明度を取得する
		/// </summary>
		/// <param name="color">Color構造体</param>
		/// <returns>0-255</returns>
		public static int GetLightness(System.Drawing.Color color)
		{
			// Computes HSL lightness as the average of the largest and smallest channel. For RGB
			// (200, 100, 50) this gives (200 + 50) / 2 = 125. Alpha is ignored.
			int a = 0;
			a = Math.Max(a, color.B);
			a = Math.Max(a, color.G);
			a = Math.Max(a, color.R);

			int b = 0xFF;
			b = Math.Min(b, color.B);
			b = Math.Min(b, color.G);
			b = Math.Min(b, color.R);

			return (a + b) / 2;
		}

		private static int GetBrightnessInt(Color color)
		{
			// Returns luma with integer weights scaled by 1000, in the range 0 to 255000. Pure red
			// gives 299 × 255 = 76245. Alpha is ignored.
			return 299 * (int)color.R + 587 * (int)color.G + 114 * (int)color.B;
		}


		#endregion

		#region " プライベート メソッド "

		/// <summary>
		/// 画像を自動判別して白黒2値に変換する
		/// </summary>
		/// <param name="bitmap">変換元ビットマップ</param>
		/// <returns>白黒2値ビットマップ</returns>
		static Bitmap TransformFormatByAutomatic(Bitmap bitmap)
		{
			// 新しいBitmapを作る
			Bitmap bitmap2 = new Bitmap(bitmap.Width, bitmap.Height, PixelFormat.Format1bppIndexed);

			// ビットマップデータをロック
			Rectangle r = new Rectangle(0, 0, bitmap.Width, bitmap.Height);
			// The source is locked as 24bpp whatever its own format, so GDI+ converts the pixels
			// during the lock.
			BitmapData d = bitmap.LockBits(r, ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);

			try
			{
				// ビットマップデータをバッファリング
				IntPtr scanHead = GetScanHead(d);
				byte[] buffer = new byte[d.Height * Math.Abs(d.Stride)];
				System.Runtime.InteropServices.Marshal.Copy(scanHead, buffer, 0, buffer.Length);

				// 変換しながら、濃度のバランス値をカウント
				float totalDensity = 0;
				// Leaving this using block disposes bitmaps2, which copies the bits into bitmap2
				// and unlocks it. That must happen before bitmap2 is disposed or returned.
				using (Bitmap2 bitmaps2 = new Bitmap2(bitmap2))
				{
					// Columns form the outer loop. SetPixel returns each pixel's rounding error,
					// and the magnitudes are summed.
					for (int x = 0; x < bitmap.Width; x++)
					{
						for (int y = 0; y < bitmap.Height; y++)
						{
							Color color = GetPixelFrom24BppBitmapData(d, buffer, x, y);
							float density = bitmaps2.SetPixel(x, y, color);
							totalDensity += System.Math.Abs(density);
						}
					}
				}

				// ドットの合計が5パーセントより多ければしきい値法とみなす
				if (totalDensity >= (bitmap.Width * bitmap.Height) * 0.05)
				{
					// For a 100 × 100 image the limit is 500. Once the total error reaches it, the
					// result is disposed and null is returned, so callers must handle a null
					// bitmap.
					bitmap2.Dispose();
					bitmap2 = null;
				}
			}
			finally
			{
				// ロック解除
				bitmap.UnlockBits(d);
			}

			return bitmap2;
		}

		/// <summary>
		/// 画像を、しきい値法を使用して白黒2値に変換する
		/// </summary>
		/// <param name="bitmap">変換元ビットマップ</param>
		/// <returns>白黒2値ビットマップ</returns>
		static Bitmap TransformFormatByThreshold(Bitmap bitmap)
		{
			// 新しいBitmapを作る
			Bitmap bitmap2 = new Bitmap(bitmap.Width, bitmap.Height, PixelFormat.Format1bppIndexed);

			// ビットマップデータをロック
			Rectangle r = new Rectangle(0, 0, bitmap.Width, bitmap.Height);
			BitmapData d = bitmap.LockBits(r, ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);

			try
			{
				// ビットマップデータをバッファリング
				IntPtr scanHead = GetScanHead(d);
				byte[] buffer = new byte[d.Height * Math.Abs(d.Stride)];
				System.Runtime.InteropServices.Marshal.Copy(scanHead, buffer, 0, buffer.Length);

				// しきい値の設定
				int threshold = (255 * 1000) / 2;

				using (Bitmap2 bitmaps2 = new Bitmap2(bitmap2))
				{
					for (int x = 0; x < bitmap.Width; x++)
					{
						for (int y = 0; y < bitmap.Height; y++)
						{
							int b = GetBrightnessInt(GetPixelFrom24BppBitmapData(d, buffer, x, y));
							if (b < threshold)
							{
								bitmaps2.SetPixel(x, y, Color.Black);
							}
							else
							{
								bitmaps2.SetPixel(x, y, System.Drawing.Color.White);
							}
						}
					}
				}
			}
			finally
			{
				// ロック解除
				bitmap.UnlockBits(d);
			}

			return bitmap2;
		}
		/// <summary>
		/// 画像を、誤差拡散法を使用して白黒2値に変換する
		/// </summary>
		/// <param name="bitmap">変換元ビットマップ</param>
		/// <returns>白黒2値ビットマップ</returns>
		static Bitmap TransformFormatByErrorDiffusion(Bitmap bitmap)
		{
			// 新しいBitmapを作る
			Bitmap bitmap2 = new Bitmap(bitmap.Width, bitmap.Height, PixelFormat.Format1bppIndexed);

			// ビットマップデータをロック
			Rectangle r = new Rectangle(0, 0, bitmap.Width, bitmap.Height);
			BitmapData d = bitmap.LockBits(r, ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);

			try
			{
				// ビットマップデータをバッファリング
				int width = d.Width;
				int height = d.Height;
				IntPtr scanHead = GetScanHead(d);
				byte[] buffer = new byte[height * Math.Abs(d.Stride)];
				System.Runtime.InteropServices.Marshal.Copy(scanHead, buffer, 0, buffer.Length);

				// Brightness is stored row-major at x + y × width and then changed in place as
				// error is pushed forward. Values may leave the 0 to 255000 range.
				int[] intBuffer = new int[height * width];
				for (int x = 0; x < width; x++)
				{
					for (int y = 0; y < height; y++)
					{
						Color color = GetPixelFrom24BppBitmapData(d, buffer, x, y);
						intBuffer[x + y * width] = GetBrightnessInt(color);
					}
				}

				using (Bitmap2 bitmaps2 = new Bitmap2(bitmap2))
				{
					float threshold = (255 * 1000) / 2;

					// Each column is walked top to bottom before moving right. The pixel below is
					// handled next and the column to the right is still untouched, which is why
					// error only flows downward and to the right.
					for (int x = 0; x < width; x++)
					{
						for (int y = 0; y < height; y++)
						{
							Color color;
							int error;
							int intColor = intBuffer[x + y * width];
							// Black keeps the whole value as positive error, while white leaves a
							// negative one. For example, 100000 gives black with error 100000, and
							// 200000 gives white with error -55000.
							if (intColor < threshold)
							{
								color = Color.Black;
								error = intColor;
							}
							else
							{
								color = Color.White;
								error = intColor - 255 * 1000;
							}


							// 中間調で斜め線の接点が少ない場合は巡回性を消す
							if ((y % 2) == 1 &&
								(x % 2) == 1 &&
								(255 * 1000 / 3) < intColor && intColor < 255 * 1000 * 2 / 3)
							{
								// This step runs only at odd x and odd y for mid-tones strictly
								// between 85000 and 170000. Both coordinates are then at least 1,
								// so the pixels above, left and top-left exist and are already
								// written. If the top-left pixel matches the one above and the
								// left pixel matches the new color, the current pixel and the one
								// above swap colors.
								Color upper = bitmaps2.GetPixel(x, y - 1);
								if (color != upper)
								{
									Color topLeft = bitmaps2.GetPixel(x - 1, y - 1);
									Color left = bitmaps2.GetPixel(x - 1, y);
									if (topLeft == upper && left == color)
									{
										bitmaps2.SetPixel(x, y - 1, color);
										color = upper;
									}
								}
							}


							bitmaps2.SetPixel(x, y, color);
							// The weights are 7/16 below, 3/16 up-right, 5/16 right and 1/16
							// down-right, adding up to one. Division truncates toward zero, so
							// error 100000 sends 43750, 18750, 31250 and 6250.
							if ((y + 1) < height)
							{
								intBuffer[x + (y + 1) * width] += ((error * 7) / 16);
							}
							if ((x + 1) < width)
							{
								if (0 <= (y - 1))
								{
									intBuffer[(x + 1) + (y - 1) * width] += ((error * 3) / 16);
								}
								intBuffer[(x + 1) + y * width] += ((error * 5) / 16);
								if ((y + 1) < height)
								{
									intBuffer[(x + 1) + (y + 1) * width] += error / 16;
								}
							}
						}
					}
				}
			}
			finally
			{
				// ロック解除
				bitmap.UnlockBits(d);
			}

			return bitmap2;
		}

		/// <summary>
		/// ビットマップデータの書き込み先ポインタを取得する
		/// </summary>
		/// <param name="bitmapData">ロックしたビットマップデータ</param>
		/// <returns>書き込み先ポインタ</returns>
		private static IntPtr GetScanHead(BitmapData bitmapData)
		{
			IntPtr scanHead;
			int stride = bitmapData.Stride;
			if (stride < 0)
			{
				// With a negative stride, Scan0 is the top row at the highest address. Subtracting
				// (Height - 1) × |Stride| gives the start of the bottom row. For example, Height 4
				// and Stride -8 give Scan0 - 24.
				scanHead = new IntPtr(bitmapData.Scan0.ToInt64() - (((long)(bitmapData.Height - 1) * Math.Abs(stride))));
			}
			else
			{
				scanHead = bitmapData.Scan0;
			}
			return scanHead;
		}
		/// <summary>
		/// 24bits/pixelのビットマップデータからColorを取得する
		/// </summary>
		/// <param name="bitmapData">ロックしたビットマップデータ</param>
		/// <param name="bytesData">ビットマップデータのバッファ</param>
		/// <param name="x">ピクセルの水平位置</param>
		/// <param name="y">ピクセルの垂直位置</param>
		/// <returns>Color構造体</returns>
		private static Color GetPixelFrom24BppBitmapData(BitmapData bitmapData, byte[] bytesData, int x, int y)
		{
			int offset;
			int stride = bitmapData.Stride;
			if (stride < 0)
			{
				offset = ((bitmapData.Height - y - 1) * Math.Abs(stride));
			}
			else
			{
				offset = (y * stride);
			}
			// Each pixel takes three bytes stored blue, green, red, so offset + 2 is red. Alpha is
			// not read, and the returned color is opaque.
			offset += (x * 3);

			return Color.FromArgb(bytesData[offset + 2],
								  bytesData[offset + 1],
								  bytesData[offset]);
		}


		#endregion
	}
}
