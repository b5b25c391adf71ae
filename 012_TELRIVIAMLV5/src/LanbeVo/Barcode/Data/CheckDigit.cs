/*
 * Computes single check characters for barcode data under several schemes: weighted modulus-10 and
 * modulus-11 digits, a UPC-E variant that first expands six digits to ten, modulus-43 and
 * modulus-16 character sums, whole-number remainders mod 7 and 9, a four-digit price digit and an
 * XOR parity for QR data. Most digit schemes build a weight array, or pass none, and hand off to
 * the general Calculate. Calculate sums, reduces, optionally complements, and maps results of 10
 * or more by an overflow rule. The modulus-43 and modulus-16 tables are built lazily under one
 * shared lock and afterwards only read. Every string method except the QR parity has a byte-array
 * twin that decodes ASCII, calls it and ASCII-encodes the result.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace LanbeVo.Barcode.Data
{
	public static class CheckDigit
	{
		#region Overflow Behavior Types

		/// <summary>
		/// Chooses what Calculate returns when its final value is 10 or more: "0", the value's last
		/// decimal digit, or, for NoData or any other value, an empty string.
		/// </summary>
		public enum OverflowBehaviorTypes
		{
			Zero = 0,
			LastDigit = 1,
			NoData = 2
		}

		#endregion

		#region Addition Method Types

		/// <summary>
		/// Chooses how each digit-times-weight product enters the sum in Calculate, and is only
		/// consulted when a weight array is given: a product of 14 adds 14 (All), 1+4=5 (EachDigit)
		/// or 4 (LastDigit).
		/// </summary>
		public enum AdditionMethodTypes
		{
			All = 0,
			EachDigit = 1,
			LastDigit = 2
		}

		#endregion

		/// <summary>
		/// Guards the one-time creation of the three lookup tables below; after creation they are
		/// only read, outside the lock.
		/// </summary>
		private static object m_oLockObject = new object();
		private static Dictionary<char, int> mModulus43Characters = null;
		private static Dictionary<char, int> mModulus16Characters = null;
		/// <summary>
		/// Extra characters that CalculateModulus16 accepts as aliases with values 16 to 20; they
		/// count in the sum but can never be returned as the check character.
		/// </summary>
		private static Dictionary<char, int> mModulus16AdditionalCharacters = null;

		public static string CalculateModulus10Weight3(string data)
		{
			int[] weights = new int[data.Length];
			for (int i = 0; i < data.Length; i++)
			{
				// Weights alternate 3 and 1 counted from the right end, so the last character
				// always gets 3. For example, "123" gets 3,1,3 and sums 3+2+9=14, remainder 4,
				// complement 6.
				if (((data.Length - i) % 2) == 0)
				{
					weights[i] = 1;
				}
				else
				{
					weights[i] = 3;
				}
			}

			// The complement of a zero remainder is 10, which the LastDigit rule turns into "0".
			return CheckDigit.Calculate(data, weights, AdditionMethodTypes.All, 10, true, OverflowBehaviorTypes.LastDigit);
		}

		public static byte[] CalculateModulus10Weight3(byte[] data)
		{
			// Decodes the bytes as ASCII and returns the one-character check digit as ASCII bytes.
			string csBarCode = CalculateModulus10Weight3(Encoding.ASCII.GetString(data));
			return Encoding.ASCII.GetBytes(csBarCode);
		}

		public static string CalculateModulus11Weight3(string data)
		{
			int[] weights = new int[data.Length];
			for (int i = 0; i < data.Length; i++)
			{
				if (((data.Length - i) % 2) == 0)
				{
					weights[i] = 1;
				}
				else
				{
					weights[i] = 3;
				}
			}

			// Uses the same right-anchored 3,1 weights as the modulus-10 form; after the
			// complement the value runs 1 to 11, and both 10 and 11 come out as "0". For example,
			// "12" gets weights 1,3, sums 7, and gives 11-7=4.
			return CheckDigit.Calculate(data, weights, AdditionMethodTypes.All, 11, true, OverflowBehaviorTypes.Zero);
		}

		public static byte[] CalculateModulus11Weight3(byte[] data)
		{
			string csBarCode = CalculateModulus11Weight3(Encoding.ASCII.GetString(data));
			return Encoding.ASCII.GetBytes(csBarCode);
		}

		public static string CalculateModulus10Weight3ForUpcE(string data)
		{
			// Only exactly six characters are accepted; any other length throws before expansion.
			if (data.Length != 6)
			{
				throw new ArgumentOutOfRangeException();
			}

			string csNewCode;
			// The sixth character selects how the six are padded with zeros to ten digits, and
			// every branch yields ten characters; for example, "123454" becomes "1234000005".
			string csLast = data.Substring(5, 1);
			if (csLast == "4")
			{
				csNewCode = data.Substring(0, 4) + "00000" + data.Substring(4, 1);
			}
			else if (csLast == "3")
			{
				csNewCode = data.Substring(0, 3) + "00000" + data.Substring(3, 2);
			}
			else if (csLast == "0" || csLast == "1" || csLast == "2")
			{
				csNewCode = data.Substring(0, 2) + csLast + "0000" + data.Substring(2, 3);
			}
			else
			{
				// Last characters 5 to 9, and any other character, land here. For example,
				// "123455" becomes "1234500005", which with weights 1,3 from the left sums 42,
				// remainder 2, check "8".
				csNewCode = data.Substring(0, 5) + "0000" + csLast;
			}

			return CalculateModulus10Weight3(csNewCode);
		}

		public static byte[] CalculateModulus10Weight3ForUpcE(byte[] data)
		{
			string csBarCode = CalculateModulus10Weight3ForUpcE(Encoding.ASCII.GetString(data));
			return Encoding.ASCII.GetBytes(csBarCode);
		}

		public static string CalculateModulus43(string data)
		{
			// 和の計算
			lock (m_oLockObject)
			{
				// Built once on first call. Values 0 to 42 are distinct, so the reverse lookup
				// below is unambiguous; the '\0' entry at 43 is accepted in input but can never be
				// the result, since the sum is reduced below 43.
				if (mModulus43Characters == null)
				{
					mModulus43Characters = new Dictionary<char, int>();
					mModulus43Characters.Add('0', 0);
					mModulus43Characters.Add('1', 1);
					mModulus43Characters.Add('2', 2);
					mModulus43Characters.Add('3', 3);
					mModulus43Characters.Add('4', 4);
					mModulus43Characters.Add('5', 5);
					mModulus43Characters.Add('6', 6);
					mModulus43Characters.Add('7', 7);
					mModulus43Characters.Add('8', 8);
					mModulus43Characters.Add('9', 9);
					mModulus43Characters.Add('A', 10);
					mModulus43Characters.Add('B', 11);
					mModulus43Characters.Add('C', 12);
					mModulus43Characters.Add('D', 13);
					mModulus43Characters.Add('E', 14);
					mModulus43Characters.Add('F', 15);
					mModulus43Characters.Add('G', 16);
					mModulus43Characters.Add('H', 17);
					mModulus43Characters.Add('I', 18);
					mModulus43Characters.Add('J', 19);
					mModulus43Characters.Add('K', 20);
					mModulus43Characters.Add('L', 21);
					mModulus43Characters.Add('M', 22);
					mModulus43Characters.Add('N', 23);
					mModulus43Characters.Add('O', 24);
					mModulus43Characters.Add('P', 25);
					mModulus43Characters.Add('Q', 26);
					mModulus43Characters.Add('R', 27);
					mModulus43Characters.Add('S', 28);
					mModulus43Characters.Add('T', 29);
					mModulus43Characters.Add('U', 30);
					mModulus43Characters.Add('V', 31);
					mModulus43Characters.Add('W', 32);
					mModulus43Characters.Add('X', 33);
					mModulus43Characters.Add('Y', 34);
					mModulus43Characters.Add('Z', 35);
					mModulus43Characters.Add('-', 36);
					mModulus43Characters.Add('.', 37);
					mModulus43Characters.Add(' ', 38);
					mModulus43Characters.Add('$', 39);
					mModulus43Characters.Add('/', 40);
					mModulus43Characters.Add('+', 41);
					mModulus43Characters.Add('%', 42);
					mModulus43Characters.Add('\0', 43);
				}
			}

			// Empty input throws here, after the table is ready; a character missing from the
			// table throws KeyNotFoundException from the indexer.
			if (data.Length < 1)
			{
				throw new ArgumentOutOfRangeException();
			}

			int total = 0;
			foreach (char c in data)
			{
				total += mModulus43Characters[c];
			}

			// For example, "AB" sums 10+11=21, which maps back to 'L'.
			total %= 43;

			string csAdditional = String.Empty;
			// Reverse lookup by linear scan for the key whose value equals the remainder.
			foreach (var pair in mModulus43Characters)
			{
				if (pair.Value == total)
				{
					csAdditional = pair.Key.ToString();
					break;
				}
			}
			return csAdditional;
		}

		public static byte[] CalculateModulus43(byte[] data)
		{
			string csBarCode = CalculateModulus43(Encoding.ASCII.GetString(data));
			return Encoding.ASCII.GetBytes(csBarCode);
		}

		public static string CalculateModulus16(string data)
		{
			lock (m_oLockObject)
			{
				if (mModulus16Characters == null)
				{
					mModulus16Characters = new Dictionary<char, int>();
					mModulus16Characters.Add('0', 0);
					mModulus16Characters.Add('1', 1);
					mModulus16Characters.Add('2', 2);
					mModulus16Characters.Add('3', 3);
					mModulus16Characters.Add('4', 4);
					mModulus16Characters.Add('5', 5);
					mModulus16Characters.Add('6', 6);
					mModulus16Characters.Add('7', 7);
					mModulus16Characters.Add('8', 8);
					mModulus16Characters.Add('9', 9);
					mModulus16Characters.Add('-', 10);
					mModulus16Characters.Add('$', 11);
					// '$' and '\\' share value 11, so both count the same in the sum.
					mModulus16Characters.Add('\\', 11);
					mModulus16Characters.Add(':', 12);
					mModulus16Characters.Add('/', 13);
					mModulus16Characters.Add('.', 14);
					mModulus16Characters.Add('+', 15);
					mModulus16Characters.Add('A', 16);
					mModulus16Characters.Add('B', 17);
					mModulus16Characters.Add('C', 18);
					mModulus16Characters.Add('D', 19);
				}
			}

			lock (m_oLockObject)
			{
				if (mModulus16AdditionalCharacters == null)
				{
					mModulus16AdditionalCharacters = new Dictionary<char, int>();
					mModulus16AdditionalCharacters.Add('a', 16);
					mModulus16AdditionalCharacters.Add('t', 16);
					mModulus16AdditionalCharacters.Add('T', 16);
					mModulus16AdditionalCharacters.Add('b', 17);
					mModulus16AdditionalCharacters.Add('n', 17);
					mModulus16AdditionalCharacters.Add('N', 17);
					mModulus16AdditionalCharacters.Add('c', 18);
					mModulus16AdditionalCharacters.Add('*', 18);
					mModulus16AdditionalCharacters.Add('d', 19);
					mModulus16AdditionalCharacters.Add('e', 19);
					mModulus16AdditionalCharacters.Add('E', 19);
					mModulus16AdditionalCharacters.Add('\0', 20);
				}
			}

			if (data.Length < 1)
			{
				throw new ArgumentOutOfRangeException();
			}

			int total = 0;
			foreach (char c in data)
			{
				// Looks in the main table first, then the aliases; a character in neither throws
				// KeyNotFoundException.
				if (mModulus16Characters.ContainsKey(c))
				{
					total += mModulus16Characters[c];
				}
				else
				{
					total += mModulus16AdditionalCharacters[c];
				}
			}

			// The result is the amount that brings the sum to a multiple of 16, 0 to 15, so A to D
			// can never be returned. For example, "A1" sums 17, remainder 1, check 15 which is
			// '+'.
			total %= 16;
			if (total != 0)
			{
				total = 16 - total;
			}

			string csAdditional = String.Empty;
			// Returns the first main-table key found with a matching value, which matters only for
			// value 11.
			foreach (var pair in mModulus16Characters)
			{
				if (pair.Value == total)
				{
					csAdditional = pair.Key.ToString();
					break;
				}
			}
			return csAdditional;
		}

		public static byte[] CalculateModulus16(byte[] data)
		{
			string csBarCode = CalculateModulus16(Encoding.ASCII.GetString(data));
			return Encoding.ASCII.GetBytes(csBarCode);
		}

		#region Check 7DR

		public static string CalculateCheck7DR(string data)
		{
			// With no weights, Calculate folds digits as total = (digit + total*10) mod 7, giving
			// the remainder of the whole number, 0 to 6; "100" steps through 1, 3, 2 and gives
			// "2".
			return CheckDigit.Calculate(
				data,
				null,
				AdditionMethodTypes.All,
				7,
				false,
				OverflowBehaviorTypes.LastDigit);
		}

		public static byte[] CalculateCheck7DR(byte[] data)
		{
			string csBarCode = CalculateCheck7DR(Encoding.ASCII.GetString(data));
			return Encoding.ASCII.GetBytes(csBarCode);
		}

		public static string CalculateCheck7DSR(string data)
		{
			// Complemented: 7 minus the remainder, 1 to 7, so a zero remainder gives "7" and "100"
			// gives "5".
			return CheckDigit.Calculate(
				data,
				null,
				AdditionMethodTypes.All,
				7,
				true,
				OverflowBehaviorTypes.LastDigit);
		}

		public static byte[] CalculateCheck7DSR(byte[] data)
		{
			string csBarCode = CalculateCheck7DSR(Encoding.ASCII.GetString(data));
			return Encoding.ASCII.GetBytes(csBarCode);
		}

		#endregion

		#region Check 9DR

		public static string CalculateCheck9DR(string data)
		{
			// The remainder of the whole number mod 9, 0 to 8; "100" gives "1".
			return CheckDigit.Calculate(
				data,
				null,
				AdditionMethodTypes.All,
				9,
				false,
				OverflowBehaviorTypes.LastDigit);
		}

		public static byte[] CalculateCheck9DR(byte[] data)
		{
			string csBarCode = CalculateCheck9DR(Encoding.ASCII.GetString(data));
			return Encoding.ASCII.GetBytes(csBarCode);
		}

		public static string CalculateCheck9DSR(string data)
		{
			// 9 minus the remainder, 1 to 9; a multiple of 9 gives "9" and "100" gives "8".
			return CheckDigit.Calculate(
				data,
				null,
				AdditionMethodTypes.All,
				9,
				true,
				OverflowBehaviorTypes.LastDigit);
		}

		public static byte[] CalculateCheck9DSR(byte[] data)
		{
			string csBarCode = CalculateCheck9DSR(Encoding.ASCII.GetString(data));
			return Encoding.ASCII.GetBytes(csBarCode);
		}

		#endregion

		#region QR

		public static string CalculateQRParity(string data, Encoding encoding)
		{
			byte elrcResult = 0; // XOR計算結果
			// Bytes come from the caller's encoding, so the same text can give a different parity
			// under different encodings.
			byte[] baBarCodeData = encoding.GetBytes(data); // 指定された文字コードにて、バーコードデータをByte配列に変換

			long length = baBarCodeData.Length;
			// XORs every byte together: the first pass combines bytes 0 and 1, and later passes
			// fold in each following byte, so 0x41,0x42 gives 0x03. With fewer than two bytes the
			// loop does not run and the result stays 0.
			for (long idx = 0; idx < length - 1; idx++)
			{
				if (idx < 1) elrcResult = (byte)(baBarCodeData[idx] ^ baBarCodeData[idx + 1]); // XOR計算を行う
				else elrcResult ^= baBarCodeData[idx + 1]; // XOR計算を行う
			}

			return TELRIVIA.MLV5.LibString.ToHexStringFromBytes(new byte[] { elrcResult }); // 16進数で返す
		}

		#endregion

		public static string CalculatePrice(string data)
		{
			// Exactly four characters are required; a non-digit throws FormatException from
			// int.Parse.
			if (data.Length != 4)
			{
				throw new ArgumentOutOfRangeException();
			}

			int total = 0;
			for (int i = 0; i < data.Length; i++)
			{
				int coefficient;
				int value = int.Parse(data[i].ToString(), System.Globalization.CultureInfo.InvariantCulture);
				// The four positions weigh 2, 2, 3 and 5.
				switch (i)
				{
					case 0:
					case 1:
						coefficient = 2;
						break;
					case 2:
						coefficient = 3;
						break;
					case 3:
						coefficient = 5;
						break;
					default:
						throw new ArgumentOutOfRangeException();
				}

				value *= coefficient;
				// At positions 0, 1 and 3 the tens digit is subtracted from the product, so 4×5=20
				// becomes 18; position 2 keeps its plain product.
				if ((i == 0) || (i == 1) || (i == 3))
				{
					value -= (value / 10);
				}

				total += value;
			}

			// For example, "1234" gives 2+4+9+18=33; times 3 is 99, and the last digit gives "9".
			total *= 3;
			total %= 10;
			return total.ToString(System.Globalization.CultureInfo.InvariantCulture);
		}

		public static byte[] CalculatePrice(byte[] data)
		{
			string csBarCode = CalculatePrice(Encoding.ASCII.GetString(data));
			return Encoding.ASCII.GetBytes(csBarCode);
		}

		public static string Calculate(
			string data,
			int[] weights,
			AdditionMethodTypes additionMethod,
			int modulus,
			bool complement,
			OverflowBehaviorTypes overflowBehavior)
		{
			string result;

			// Spaces are counted as zero digits. A null string passes through unchanged and throws
			// at the first Length access below.
			string inputData = !string.IsNullOrEmpty(data) ? data.Replace(" ", "0").Replace("\u00A0", " ") : data;

			int total = 0;
			if (weights == null)
			{
				// Without weights, the digits are read as one decimal number reduced while it is
				// built, so the running value stays below modulus; additionMethod is ignored.
				for (int i = 0; i < inputData.Length; i++)
				{
					total = (int.Parse(inputData[i].ToString(System.Globalization.CultureInfo.InvariantCulture),
						System.Globalization.CultureInfo.InvariantCulture) + (total * 10)) % modulus;
				}
			}
			else
			{
				for (int i = 0; i < inputData.Length; i++)
				{
					// Characters past the end of the weight array are skipped, not counted.
					if (i < weights.Length)
					{
						int value = int.Parse(inputData[i].ToString(System.Globalization.CultureInfo.InvariantCulture),
							System.Globalization.CultureInfo.InvariantCulture);
						value *= weights[i];
						switch (additionMethod)
						{
							case AdditionMethodTypes.All:
								{
									total += value;
								}
								break;
							case AdditionMethodTypes.EachDigit:
								{
									while (value > 0)
									{
										total += (value % 10);
										value /= 10;
									}
								}
								break;
							case AdditionMethodTypes.LastDigit:
								{
									total += (value % 10);
								}
								break;
						}
					}
				}
				// For example, weights 3,1,3 on "123" with All sum 14, and modulus 10 leaves 4.
				total %= modulus;
			}

			if (complement)
			{
				// A zero remainder complements to modulus itself, so the value can reach modulus,
				// such as 10 for mod 10.
				total = modulus - total;
			}

			// Single-digit values are returned as-is; 10 or more go to the overflow rule, so 11
			// gives "0" under Zero and "1" under LastDigit.
			if (total < 10)
			{
				result = total.ToString(System.Globalization.CultureInfo.InvariantCulture);
			}
			else
			{
				switch (overflowBehavior)
				{
					case OverflowBehaviorTypes.Zero:
						result = "0";
						break;
					case OverflowBehaviorTypes.LastDigit:
						result = (total % 10).ToString(System.Globalization.CultureInfo.InvariantCulture);
						break;
					default:
						// NoData lands here and yields an empty string.
						result = string.Empty;
						break;
				}
			}

			return result;
		}

		public static byte[] Calculate(
			byte[] data,
			int[] weights,
			AdditionMethodTypes additionMethod,
			int modulus,
			bool complement,
			OverflowBehaviorTypes overflowBehavior)
		{
			// ASCII decoding and encoding wrap the string overload, so an empty result becomes an
			// empty array.
			string csBarCode = Calculate(
				Encoding.ASCII.GetString(data),
				weights,
				additionMethod,
				modulus,
				complement,
				overflowBehavior);

			return Encoding.ASCII.GetBytes(csBarCode);
		}
	}
}
