/*
 * Small static numeric helpers: comparison, clamping to a default, decimal rounding, bit listing,
 * 16-bit word splitting and joining, free-number allocation, and pixel/point conversion. Only
 * GetSmall, GetLarge, IsWithin and the generic GetRangeValue use the type parameter T. The other
 * methods take fixed types, but because they sit on a generic class a caller still writes a type
 * argument, e.g. LibNumber<int>.ToHalfAdjust(1.25, 1). Every method is static and keeps no state,
 * so they can be called in any order.
 */
using System;
using System.Collections.Generic;

namespace TELRIVIA.MLV5
{
    /// <summary>ジェネリック数値補助クラス</summary>
    public sealed class LibNumber<T> where T : IComparable
    {
        /// <summary>
        /// Returns the smaller of the two by IComparable.CompareTo; on a tie nValue1 is returned,
        /// since only a strictly positive comparison picks nValue2.
        /// </summary>
        public static T GetSmall(T nValue1, T nValue2)
        {
            if (nValue1.CompareTo(nValue2) > 0)
            {
                return nValue2;
            }
            return nValue1;
        }

        /// <summary>
        /// Mirror of GetSmall: nValue2 wins only when nValue1 compares strictly lower, so a tie
        /// also returns nValue1.
        /// </summary>
        public static T GetLarge(T nValue1, T nValue2)
        {
            if (nValue1.CompareTo(nValue2) < 0)
            {
                return nValue2;
            }
            return nValue1;
        }

        /// <summary>
        /// Both bounds are inclusive: IsWithin(5, 5, 10) and IsWithin(10, 5, 10) are true. If
        /// nMinValue is greater than nMaxValue, no value passes.
        /// </summary>
        public static bool IsWithin(T nValue, T nMinValue, T nMaxValue)
        {
            if ((nValue.CompareTo(nMinValue) >= 0) && (nValue.CompareTo(nMaxValue) <= 0))
            {
                return true;
            }
            return false;
        }

        /// <summary>指定した値の絶対値が小さい方を取得する。</summary>
        /// <param name="nValue1">数値1</param>
        /// <param name="nValue2">数値2</param>
        public static float GetAbsSmall(float nValue1, float nValue2)
        {
            // Compares magnitudes but returns the original signed argument: GetAbsSmall(-3, 2)
            // gives 2. On equal magnitudes the first argument wins, so GetAbsSmall(-2, 2) gives
            // -2.
            var nAbsValue1 = Math.Abs(nValue1);
            var nAbsValue2 = Math.Abs(nValue2);

            if (nAbsValue1.CompareTo(nAbsValue2) > 0)
            {
                return nValue2;
            }
            return nValue1;
        }

        /// <summary>指定した値の絶対値が大きい方を取得する。</summary>
        /// <param name="nValue1">数値1</param>
        /// <param name="nValue2">数値2</param>
        public static float GetAbsLarge(float nValue1, float nValue2)
        {
            // Same magnitude rule reversed: GetAbsLarge(-3, 2) gives -3, and equal magnitudes
            // again return nValue1.
            var nAbsValue1 = Math.Abs(nValue1);
            var nAbsValue2 = Math.Abs(nValue2);

            if (nAbsValue1.CompareTo(nAbsValue2) < 0)
            {
                return nValue2;
            }
            return nValue1;
        }

        /// <summary>指定したオブジェクトが範囲内の値ならば適正値、範囲外の値ならばデフォルト値を返す。</summary>
        /// <param name="oValue">指定オブジェクト</param>
        /// <param name="nMin">範囲最小値</param>
        /// <param name="nMax">範囲最大値</param>
        /// <param name="nDefault">デフォルト値</param>
        public static short GetRangeValue(object oValue, short nMin, short nMax, short nDefault)
        {
            // A null object goes straight to the default without attempting conversion.
            if (oValue == null)
            {
                return nDefault;
            }
            try
            {
                // Convert.ToInt16 throws for values it cannot convert or that overflow 16 bits,
                // such as the string "40000"; the empty catch below turns any such failure into
                // nDefault.
                var nValue = Convert.ToInt16(oValue);
                // Inclusive range check; a converted value outside [nMin, nMax] gives nDefault,
                // just as a failed conversion does.
                if ((nMin <= nValue) && (nValue <= nMax))
                {
                    return nValue;
                }
                return nDefault;
            }
            catch
            {
            }
            return nDefault;
        }

        /// <summary>指定したオブジェクトが範囲内の値ならば適正値、範囲外の値ならばデフォルト値を返す。</summary>
        /// <param name="oValue">指定オブジェクト</param>
        /// <param name="nMin">範囲最小値</param>
        /// <param name="nMax">範囲最大値</param>
        /// <param name="nDefault">デフォルト値</param>
        public static int GetRangeValue(object oValue, int nMin, int nMax, int nDefault)
        {
            if (oValue == null)
            {
                return nDefault;
            }
            try
            {
                // Same flow as the short overload but with Convert.ToInt32, so anything outside
                // the 32-bit range or not convertible yields nDefault.
                var nValue = Convert.ToInt32(oValue);
                if ((nMin <= nValue) && (nValue <= nMax))
                {
                    return nValue;
                }
                return nDefault;
            }
            catch
            {
            }
            return nDefault;
        }

        /// <summary>指定した値が範囲内の値ならば適正値、範囲外の値ならばデフォルト値を返す。</summary>
        /// <param name="nValue">値</param>
        /// <param name="nMin">範囲最小値</param>
        /// <param name="nMax">範囲最大値</param>
        /// <param name="nDefault">デフォルト値</param>
        public static T GetRangeValue(T nValue, T nMin, T nMax, T nDefault)
        {
            try
            {
                // Bounds are inclusive here too. For a reference type T, a null nValue makes
                // CompareTo throw, and the catch turns that into nDefault.
                if (nValue.CompareTo(nMin) < 0)
                {
                    return nDefault;
                }
                if (nValue.CompareTo(nMax) > 0)
                {
                    return nDefault;
                }
                return nValue;
            }
            catch
            {
            }
            return nDefault;
        }

        /// <summary>指定した値を小数点以下の指定した桁で値を半分で切り捨てする。</summary>
        /// <param name="nValue">数値</param>
        /// <param name="nDigits">桁数</param>
        public static double ToHalfAdjust(double nValue, int nDigits)
        {
            // Scales by 10^nDigits, moves 0.5 away from zero and truncates, so halves round away
            // from zero: 1.25 with 1 digit gives 12.5 + 0.5 = 13, then 1.3, and -1.25 gives -12.5
            // - 0.5 = -13, then -1.3. A negative nDigits rounds to tens, hundreds and so on.
            // Binary floating point can store a decimal such as 2.345 slightly below its written
            // value, so its result can differ from rounding by hand.
            double nDec = Math.Pow(10, nDigits);
            // Zero takes the else branch; either branch yields a zero result for it.
            if (nValue > 0)
            {
                return Math.Floor(nValue * nDec + 0.5) / nDec;
            }
            else
            {
                return Math.Ceiling(nValue * nDec - 0.5) / nDec;
            }
        }

        /// <summary>指定した値を小数点以下の指定した桁で値を常に切り上げする。</summary>
        /// <param name="nValue">数値</param>
        /// <param name="nDigits">桁数</param>
        public static double ToRoundUp(double nValue, int nDigits)
        {
            // Rounds away from zero at nDigits decimals: 1.21 with 1 digit gives ceil(12.1) = 13,
            // then 1.3, and -1.21 gives floor(-12.1) = -13, then -1.3.
            double nDec = Math.Pow(10, nDigits);
            if (nValue > 0)
            {
                return Math.Ceiling(nValue * nDec) / nDec;
            }
            else
            {
                return Math.Floor(nValue * nDec) / nDec;
            }
        }

        /// <summary>指定した値を小数点以下の指定した桁で値を常に切り捨てする。</summary>
        /// <param name="nValue">数値</param>
        /// <param name="nDigits">桁数</param>
        public static double ToRoundDown(double nValue, int nDigits)
        {
            // Truncates toward zero: 1.29 with 1 digit gives floor(12.9) = 12, then 1.2, and -1.29
            // gives ceil(-12.9) = -12, then -1.2.
            double nDec = Math.Pow(10, nDigits);
            if (nValue > 0)
            {
                return Math.Floor(nValue * nDec) / nDec;
            }
            else
            {
                return Math.Ceiling(nValue * nDec) / nDec;
            }
        }

        /// <summary>指定したオブジェクトのビットリストを取得する。</summary>
        /// <param name="oValue">指定オブジェクト</param>
        public static List<bool> GetBits(object oValue)
        {
            // The is tests match the exact boxed type. A boxed ushort, uint, sbyte or ulong, or
            // null, falls through every branch and returns null rather than a list.
            if (oValue is byte)
            {
                return GetBits((byte)oValue);
            }
            else if (oValue is short)
            {
                return GetBits((short)oValue);
            }
            else if (oValue is int)
            {
                return GetBits((int)oValue);
            }
            else if (oValue is long)
            {
                return GetBits((long)oValue);
            }
            return null;
        }

        /// <summary>ビットリストを取得する。</summary>
        /// <param name="nValue">指定値</param>
        public static List<bool> GetBits(byte nValue)
        {
            // Bit 0 is tested and recorded, then the value is shifted right, so index i of the
            // list holds bit i, least significant first: byte 6 (binary 110) gives false, true,
            // true, then five false entries.
            List<bool> oBits = new List<bool>(8);
            for (int i = 0; i < 8; i++)
            {
                if ((nValue & (byte)1) != 0)
                {
                    oBits.Add(true);
                }
                else
                {
                    oBits.Add(false);
                }
                nValue = (byte)(nValue >> 1);
            }
            return oBits;
        }

        /// <summary>ビットリストを取得する。</summary>
        /// <param name="nValue">指定値</param>
        public static List<bool> GetBits(short nValue)
        {
            List<bool> oBits = new List<bool>(16);
            for (int i = 0; i < 16; i++)
            {
                if ((nValue & (short)1) != 0)
                {
                    oBits.Add(true);
                }
                else
                {
                    oBits.Add(false);
                }
                // Shifting a negative short copies the sign bit into the top. This does not change
                // the output, because only bit 0 is read and the loop runs exactly 16 times,
                // bringing each original bit to position 0 once.
                nValue = (short)(nValue >> 1);
            }
            return oBits;
        }

        /// <summary>ビットリストを取得する。</summary>
        /// <param name="nValue">指定値</param>
        public static List<bool> GetBits(int nValue)
        {
            // Same least-significant-first layout over 32 bits; -1 yields 32 true entries.
            List<bool> oBits = new List<bool>(32);
            for (int i = 0; i < 32; i++)
            {
                if ((nValue & 1) != 0)
                {
                    oBits.Add(true);
                }
                else
                {
                    oBits.Add(false);
                }
                nValue = nValue >> 1;
            }
            return oBits;
        }

        /// <summary>ビットリストを取得する。</summary>
        /// <param name="nValue">指定値</param>
        public static List<bool> GetBits(long nValue)
        {
            // 64-bit version with the same layout; -1 yields 64 true entries.
            List<bool> oBits = new List<bool>(64);
            for (int i = 0; i < 64; i++)
            {
                if ((nValue & (long)1) != 0)
                {
                    oBits.Add(true);
                }
                else
                {
                    oBits.Add(false);
                }
                nValue = nValue >> 1;
            }
            return oBits;
        }

        /// <summary>unit(32bit)から上位16bitを取り出します。</summary>
        /// <param name="nValue">指定値</param>
        public static ushort HiWord(uint nValue)
        {
            // unit(32bit)の最上位のビットが1の場合、C#では正の数なのかが分からないため指定ビット数までシフトして取り出す。
            if ((nValue & 0x80000000) == 0x80000000)
            {
                // Right shift on uint is a logical shift, so both branches yield the same top 16
                // bits: 0x80010002 gives 0x8001 and 0x00010002 gives 0x0001.
                return (ushort)(nValue >> 16);
            }
            else
            {
                return (ushort)((nValue >> 16) & 0xffff);
            }
        }

        /// <summary>unit(32bit)から下位16bitを取り出します。</summary>
        /// <param name="nValue">指定値</param>
        public static ushort LoWord(uint nValue)
        {
            // Keeps the low 16 bits: 0x80010002 gives 0x0002.
            return (ushort)(nValue & 0xffff);
        }

        /// <summary>上位と下位16bitからint(32bit)型に変換します。</summary>
        /// <param name="nLoWord">指定値</param>
        /// <param name="nHiWord">指定値</param>
        public static int MakeInt32(ushort nLoWord, ushort nHiWord)
        {
            // & binds tighter than |, so this is (hi << 16) | lo after both ushorts are promoted
            // to int. A high word of 0x8000 or more sets the sign bit: MakeInt32(0x0002, 0x8001)
            // is 0x80010002, a negative int. Casting it to uint gives back the value that HiWord
            // and LoWord split.
            return (nHiWord << 16 | nLoWord & 0xffff);
        }

        /// <summary>新しい整数値を取得する。</summary>
        /// <param name="oNumbers">整数値</param>
        /// <param name="nNewNumber">新しい整数値</param>
        /// <param name="nMin">整数値最小値</param>
        /// <param name="nMax">整数値最大値</param>
        /// <param name="oInvalidNumbers">無効な番号一覧</param>
        public static bool GetNewNumber(List<int> oNumbers, out int nNewNumber,
                                        int nMin = 1, int nMax = int.MaxValue,
                                        IList<int> oInvalidNumbers = null)
        {
            // Linear scan for the lowest value in [nMin, nMax] that is neither in oInvalidNumbers
            // nor already in oNumbers. Example with oNumbers {1, 2, 4}, invalid {3} and default
            // bounds: 1 and 2 are taken, 3 is invalid, 4 is taken, so 5 is returned. Both lists
            // are searched with Contains for each candidate, so cost grows with the range scanned
            // times list size.
            nNewNumber = 0;
            for (int i = nMin; i <= nMax; i++)
            {
                if ((oInvalidNumbers != null) && (oInvalidNumbers.Contains(i)))
                {
                    continue;
                }
                if (!oNumbers.Contains(i))
                {
                    nNewNumber = i;
                    return true;
                }
            }
            // Reached when no value in range is free and valid, including when nMin exceeds nMax;
            // nNewNumber stays 0.
            return false;
        }

        /// <summary>新しい整数値を取得する。</summary>
        /// <param name="oNumbers">整数値</param>
        /// <param name="nMin">整数値最小値</param>
        /// <param name="nMax">整数値最大値</param>
        /// <param name="nLastNumber">最後に得た整数値</param>
        /// <param name="oInvalidNumbers">無効な番号一覧</param>
        /// <param name="nNewNumber">新しい整数値</param>
        public static bool GetNewNumber(List<int> oNumbers, int nMin, int nMax, int nLastNumber, IList<int> oInvalidNumbers, out int nNewNumber)
        {
            nNewNumber = 0;
            // Round-robin allocation: the search starts one past the previous result and jumps to
            // nMin if that falls outside the range. Example with nMin 1, nMax 5, nLastNumber 3 and
            // oNumbers {4}: 4 is taken, then 5 is returned. With nLastNumber 5 the start resets to
            // 1.
            nLastNumber++;
            if ((nLastNumber < nMin) || (nLastNumber > nMax))
            {
                nLastNumber = nMin;
            }

            for (int i = nLastNumber; i <= nMax; i++)
            {
                if ((oInvalidNumbers != null) && (oInvalidNumbers.Contains(i)))
                {
                    continue;
                }
                if (!oNumbers.Contains(i))
                {
                    nNewNumber = i;
                    return true;
                }
            }
            // The second pass wraps around from nMin up to just before the start point, so across
            // both loops each value in range is checked exactly once.
            for (int i = nMin; i < nLastNumber; i++)
            {
                if ((oInvalidNumbers != null) && (oInvalidNumbers.Contains(i)))
                {
                    continue;
                }
                if (!oNumbers.Contains(i))
                {
                    nNewNumber = i;
                    return true;
                }
            }
            // Reached only when every value in [nMin, nMax] is taken or listed as invalid, or the
            // range is empty; nNewNumber remains 0.
            return false;
        }

        /// <summary>指定したピクセルサイズを指定した言語の規定値からサイズ(ポイント等)に変換する処理</summary>
        /// <param name="Pixel">ピクセルのサイズ</param>
        /// <param name="Dpi">該当する言語のDpi値</param>
        /// <returns>ポイントに変換したサイズ</returns>
        public static double PixelToPoint(double Pixel, double Dpi)
        {
            // ポイントは仕様にあるように72Dpiのもの
            return (double)(Pixel * (72F / Dpi));
        }

        /// <summary>指定したポイントサイズを指定した言語の規定値からピクセルサイズ(mm等)に変換する処理</summary>
        /// <param name="Point">ポイントのサイズ</param>
        /// <param name="Dpi">該当する言語のDpi値</param>
        /// <returns>ピクセルに変換したサイズ</returns>
        public static double PointToPixcel(double Point, double Dpi)
        {
            // 大きいピクセルサイズは仕様にあるように72Dpiのもの
            return (double)(Point * (Dpi / 72F));
        }
    }
}
