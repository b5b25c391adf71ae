using System;
using System.Collections;
using System.Linq;

namespace TELRIVIA.MLV5
{
    /// <summary>
    /// RFID用のEncode関数
    /// EPC Tag Data Standard 1.8、EPCTM Tag Data Standard 1.12、EPCTM Radio-Frequency Identity Protocols Gen2 LF Operations 1.1.2
    /// SGTIN-96、SSCC-96、GRAI-96、GIAI-96をサポート
    /// </summary>
    public static class RFIDBinaryEncode
    {
        #region 定数定義
        /// <summary>
        /// Bit counts and header values for each 96-bit scheme. Within one scheme the field widths
        /// plus the per-row widths in the EncodeData tables must add up to BitLength. For example,
        /// SGTIN-96 row 0 gives 8+3+3+20+24+38 = 96.
        /// </summary>
        private static class Const
        {
            /// <summary>
            /// The header is 48, which is 0x30, so an SGTIN-96 result always starts with "30".
            /// </summary>
            public struct SGTIN96
            {
                /// <summary>ヘッダビット数</summary>
                public const int HeaderBitLength = 8;

                /// <summary>ヘッダ値</summary>
                public const int HeaderValue = 48;

                /// <summary>フィルタビット数</summary>
                public const int FilterBitLength = 3;

                /// <summary>パーティションビット数</summary>
                public const int PartitionBitLength = 3;

                /// <summary>シリアル番号ビット数（最大）</summary>
                public const int SerialNumberBitLength = 38;

                /// <summary>全ビット数</summary>
                public const int BitLength = 96;
            }

            /// <summary>
            /// The header is 49, which is 0x31. The 24 reserved bits are the lowest bits and are
            /// always left zero.
            /// </summary>
            public struct SSCC96
            {
                /// <summary>ヘッダビット数</summary>
                public const int HeaderBitLength = 8;

                /// <summary>ヘッダ値</summary>
                public const int HeaderValue = 49;

                /// <summary>フィルタビット数</summary>
                public const int FilterBitLength = 3;

                /// <summary>パーティションビット数</summary>
                public const int PartitionBitLength = 3;

                /// <summary>予約ビット数</summary>
                public const int ReserveBitLength = 24;

                /// <summary>全ビット数</summary>
                public const int BitLength = 96;
            }

            /// <summary>
            /// The header is 51, which is 0x33. The input must start with LeadingZero, and the
            /// serial part is optional.
            /// </summary>
            public struct GRAI96
            {
                /// <summary>ヘッダビット数</summary>
                public const int HeaderBitLength = 8;

                /// <summary>ヘッダ値</summary>
                public const int HeaderValue = 51;

                /// <summary>フィルタビット数</summary>
                public const int FilterBitLength = 3;

                /// <summary>パーティションビット数</summary>
                public const int PartitionBitLength = 3;

                /// <summary>シリアル番号ビット数（最大）</summary>
                public const int SerialNumberBitLength = 38;

                /// <summary>全ビット数</summary>
                public const int BitLength = 96;

                /// <summary>
                /// Encode_GRAI96 compares the first character of the input with this value and
                /// rejects the input if they differ.
                /// </summary>
                public const string LeadingZero = "0";
            }

            /// <summary>
            /// The header is 52, which is 0x34. There is no fixed serial field; the asset reference
            /// width comes from GIAI96_EncodeDataArray column 3.
            /// </summary>
            public struct GIAI96
            {
                /// <summary>ヘッダビット数</summary>
                public const int HeaderBitLength = 8;

                /// <summary>ヘッダ値</summary>
                public const int HeaderValue = 52;

                /// <summary>フィルタビット数</summary>
                public const int FilterBitLength = 3;

                /// <summary>パーティションビット数</summary>
                public const int PartitionBitLength = 3;

                /// <summary>全ビット数</summary>
                public const int BitLength = 96;
            }
        }
        #endregion

        #region EncodeData
        /// <summary>
        ///  SGTIN-96 Encode
        /// </summary>
        /// <param name="sGTIN">GS1 element strings 3.8（ゼロ詰め且つ14桁）</param>
        /// <param name="sSerialNumber">シリアル番号</param>
        /// <param name="nGS1Length">GS1 element stringsのGSI1-Prefix length + Indicator Digit</param>
        /// <param name="nFilter">絞り込み</param>
        /// <returns>16進数文字列(96bit = 12byte)</returns>
        public static string Encode_SGTIN96(
            string sGTIN,
            string sSerialNumber,
            int nGS1Length,
            int nFilter)
        {
            // input check
            if (string.IsNullOrEmpty(sGTIN) || string.IsNullOrEmpty(sSerialNumber))
            {
                // error
                return string.Empty;
            }

            // input check
            if (nGS1Length < 6 || 12 < nGS1Length || nFilter < 0 || 7 < nFilter)
            {
                // error
                return string.Empty;
            }

            // Every failure path returns string.Empty and never throws, so callers must treat an
            // empty result as "not encodable".
            string sReturnData = string.Empty;
            // Non-digit text makes Convert throw FormatException. A value too large for Int32 or
            // Int64 makes it throw OverflowException. A string shorter than the Substring ranges
            // makes it throw ArgumentOutOfRangeException. The catch below turns all of these into
            // an empty result.
            try
            {
                // Fields are written from bit 0 upward, starting with the lowest field (serial)
                // and ending with the header in bits 88-95. The final byte reversal turns this
                // into big-endian hex.
                int nLoop;
                int nValue;
                // This is the running bit offset of the next field. The serial field starts at 0.
                int nBitLength = 0;

                // ビット配列初期化
                // EPC TDS 1.8. Ch10.2
                //   Encoding Scheme Properties Page 137
                //   Bit 96 bits
                BitArray bit = new BitArray(Const.SGTIN96.BitLength, false);

                // アスキー列初期化
                // EPC TDS 1.8. Ch10.2
                //   Encoding Scheme Properties Page 137
                //   ASCII 12 chars
                byte[] abyteSGTIN64 = new byte[12];

                // The row is nGS1Length - 6. For example, nGS1Length 7 selects row 1: partition 5,
                // a 24-bit company prefix of 7 digits, and a 20-bit item reference of 5 digits.
                int nRow = GetEncodeDataRowNumber_96(nGS1Length);

                // input check
                if (nRow < 0)
                {
                    // error
                    return string.Empty;
                }

                // シリアル番号は先頭が0の場合に変換後の値が0から始まらないため
                // 入力値が先頭が0の場合にEncodeを行わない
                if (sSerialNumber.Length > 1 && sSerialNumber.StartsWith("0"))
                {
                    // A numeric conversion would drop leading zeros, so "007" would encode the
                    // same as "7". Such input is rejected, while the single digit "0" is still
                    // allowed.
                    return string.Empty;
                }

                // バイナリ変換対象data取得
                string sData = sSerialNumber;

                // バイナリ変換
                char[] charData = Convert.ToString(Convert.ToInt64(sData), 2).ToArray();
                // Convert.ToString(x, 2) puts the most significant bit first. After reversing,
                // index i holds bit i, which matches the LSB-first filling of the BitArray.
                Array.Reverse(charData);

                // input check
                if (charData.Length > Const.SGTIN96.SerialNumberBitLength)
                {
                    // error
                    return string.Empty;
                }

                // バイナリ挿入
                for (nLoop = 0; nLoop < charData.Length; nLoop++)
                {
                    // Each char is '0' or '1', so nValue is the value of that bit.
                    nValue = Convert.ToInt32(charData[nLoop].ToString());
                    // Bits beyond charData.Length stay false, which zero-pads the field up to its
                    // full width.
                    bit[nLoop + nBitLength] = (nValue & 1) == 1;
                }

                // 次にデータ配置
                nBitLength += Const.SGTIN96.SerialNumberBitLength;

                // バイナリ変換対象data取得
                string sRemainingConvertData = sGTIN.Substring(1 + SGTIN96_EncodeDataArray[nRow, 2],
                    SGTIN96_EncodeDataArray[nRow, 5]);

                // バイナリ変換
                char[] charRemainingConvertData
                    = Convert.ToString(
                        Convert.ToInt32(sGTIN.Substring(0, 1) + sRemainingConvertData), 2).ToArray();
                // The item reference is the indicator digit in front of the column-5 digits that
                // follow the company prefix. The trailing check digit of the 14-digit GTIN is
                // never read. For example, "00614141123452" with nGS1Length 7 gives prefix
                // "0614141" and item "0"+"12345" = 12345.
                Array.Reverse(charRemainingConvertData);

                // input check
                if (charRemainingConvertData.Length > SGTIN96_EncodeDataArray[nRow, 3])
                {
                    // error
                    return string.Empty;
                }

                // バイナリ挿入
                for (nLoop = 0; nLoop < charRemainingConvertData.Length; nLoop++)
                {
                    // This conversion is the same one used for the serial digits, applied here to
                    // the item reference.
                    nValue = Convert.ToInt32(charRemainingConvertData[nLoop].ToString());
                    // The item reference sits right above the 38 serial bits, at offset 38.
                    bit[nLoop + nBitLength] = (nValue & 1) == 1;
                }

                // 次にデータ配置
                nBitLength += SGTIN96_EncodeDataArray[nRow, 3];

                // バイナリ変換対象data取得
                string sCompanyPrefix = sGTIN.Substring(1, SGTIN96_EncodeDataArray[nRow, 2]);

                // バイナリ変換
                char[] charCompanyPrefix = Convert.ToString(Convert.ToInt64(sCompanyPrefix), 2).ToArray();
                // The company prefix is taken as a number, so leading zeros are dropped. The bits
                // are placed right-aligned in a field of fixed width, so a decoder with the same
                // partition recovers the digit count.
                Array.Reverse(charCompanyPrefix);

                // input check
                if (charCompanyPrefix.Length > SGTIN96_EncodeDataArray[nRow, 1])
                {
                    // error
                    return string.Empty;
                }

                // バイナリ挿入
                for (nLoop = 0; nLoop < charCompanyPrefix.Length; nLoop++)
                {
                    // This conversion is the same bit-per-char conversion used for the fields
                    // above.
                    nValue = Convert.ToInt32(charCompanyPrefix[nLoop].ToString());
                    // The company prefix sits above the item reference. In row 1, that is offset
                    // 38+20 = 58.
                    bit[nLoop + nBitLength] = (nValue & 1) == 1;
                }

                // 次にデータ配置
                nBitLength += SGTIN96_EncodeDataArray[nRow, 1];

                /* EPC TDS 1.8. Ch10, 
                 *   Table 10-5 1-dimensional 96-bit tags: GS1-64 (former EPC) - migration Page 145 */
                // パーティション値取得
                int nPartition = SGTIN96_EncodeDataArray[nRow, 0];

                // バイナリ変換対象data取得
                //EPC TDS 1.8. Ch10.2.5
                //EPC-tag-URI = “urn:epc:tag:sgtin-96:” 
                //    Filter-Value“.” 
                //    Company-Prefix“.” 
                //    Item-Reference“.” 
                //    Serial
                // バイナリ挿入
                for (nLoop = 0; nLoop < Const.SGTIN96.PartitionBitLength; nLoop++)
                {
                    // The partition is written LSB first into ascending indices. After the final
                    // reversal it reads MSB first. For example, partition 5 gives binary 101.
                    bit[nLoop + nBitLength] = (((nPartition >> nLoop) & 1) == 1);
                }

                // 次にデータ配置
                nBitLength += Const.SGTIN96.PartitionBitLength;

                // 絞込 3bit
                //EPC TDS 1.8. Ch10,
                //  Table 10-2 Bit-level encoding of Filter Value for open (SGTIN/GRAI/GIAI) memory contents Page 135
                for (nLoop = 0; nLoop < Const.SGTIN96.FilterBitLength; nLoop++)
                {
                    // nFilter was checked to be 0-7, so it always fits in these 3 bits.
                    bit[nLoop + nBitLength] = (((nFilter >> nLoop) & 1) == 1);
                }

                // 次にデータ配置
                nBitLength += Const.SGTIN96.FilterBitLength;

                // ヘッダ値
                //EPC TDS 1.8. Ch10,
                //   Table 10-2 Bit-level encoding of 96-bit encodings (RW hex bit representation not shown) Page 133
                for (nLoop = 0; nLoop < Const.SGTIN96.HeaderBitLength; nLoop++)
                {
                    // header code
                    bit[nLoop + nBitLength] = (((Const.SGTIN96.HeaderValue >> nLoop) & 1) == 1);
                }

                // ビットデータをアスキーに詰める
                bit.CopyTo(abyteSGTIN64, 0);

                // The hex string is built from the last byte to the first.
                string sHex
                    = string.Empty;

                // BitArray.CopyTo puts bit 0 into the least significant bit of byte 0. Prepending
                // each byte's hex therefore emits byte 11 (the header) first. The result is always
                // 24 lowercase hex digits.
                foreach (byte b in abyteSGTIN64)
                {
                // to hex
                    sHex = b.ToString("x2") + sHex;
                }

                // This line is only reached after every field fitted its width.
                sReturnData = sHex;
            }
            catch
            {
                // error
                return string.Empty;
            }

            // The result is either 24 hex digits or string.Empty.
            return sReturnData;
        }

        /// <summary>
        /// SSCC-96 Encode
        /// </summary>
        /// <param name="sSSCC">GS1 element strings 3.9.4（14桁）</param>
        /// <param name="nGS1Length">GS1 element stringsのGSI1-Prefix length + Indicator Digit</param>
        /// <param name="nFilter">絞込</param>
        /// <returns>16進数文字列(96bit = 12byte)</returns>
        public static string Encode_SSCC96(
            string sSSCC,
            int nGS1Length,
            int nFilter)
        {
            // input check
            if (string.IsNullOrEmpty(sSSCC))
            {
                // error
                return string.Empty;
            }

            // input check
            if (nGS1Length < 6 || 12 < nGS1Length ||
                nFilter < 0 || 7 < nFilter)
            {
                // error
                return string.Empty;
            }

            // As in SGTIN-96, every failure returns string.Empty.
            string sReturnData = string.Empty;
            // The input must have at least 1 + column 2 + column 5 characters, or Substring throws
            // and the result is empty. For example, row 0 needs 17 characters.
            try
            {
                // The field order from bit 0 upward is: reserved 24 bits, serial reference,
                // company prefix, partition, filter, header.
                int nLoop;
                int nValue;
                // This is the running bit offset. It first skips the 24 reserved bits.
                int nBitLength = 0;

                // ビット配列初期化
                // EPC TDS 1.8. Ch10.2
                //   Encoding Scheme Properties Page 137
                //   Bit 96 bits
                BitArray bit = new BitArray(Const.SSCC96.BitLength, false);

                // アスキー列初期化
                // EPC TDS 1.8. Ch10.2
                //   Encoding Scheme Properties Page 137
                //   ASCII 12 chars
                byte[] abyteSSCC64 = new byte[12];

                // 渡されたgs1桁数を元にSSCC96_EncodeDataArrayの行番号を決定する。
                int nRow = GetEncodeDataRowNumber_96(nGS1Length);

                // input check
                if (nRow < 0)
                {
                    // error
                    return string.Empty;
                }

                // 予約ビット数分を空ける
                nBitLength += Const.SSCC96.ReserveBitLength;

                // バイナリ変換対象data取得
                string sConvertData1
                    = sSSCC.Substring(1 + SSCC96_EncodeDataArray[nRow, 2],
                    SSCC96_EncodeDataArray[nRow, 5]);

                // 先頭の1桁 + 個別参照で1番目のバイナリ変換
                char[] charConvertData1
                        = Convert.ToString(Convert.ToInt64(sSSCC.Substring(0, 1) + sConvertData1), 2).ToArray();
                // The first character (the extension digit) goes in front of the serial digits, so
                // the extension becomes the leading digit of the number. Int64 is used because row
                // 0 takes 11 digits.
                Array.Reverse(charConvertData1);

                // input check
                if (charConvertData1.Length > SSCC96_EncodeDataArray[nRow, 3])
                {
                    // error
                    return string.Empty;
                }

                // バイナリ挿入
                for (nLoop = 0; nLoop < charConvertData1.Length; nLoop++)
                {
                    // Each char is '0' or '1'.
                    nValue = Convert.ToInt32(charConvertData1[nLoop].ToString());
                    // Unused high bits of the field stay zero.
                    bit[nLoop + nBitLength] = (nValue & 1) == 1;
                }

                // 次にデータ配置
                nBitLength += SSCC96_EncodeDataArray[nRow, 3];

                // EPC TDS 1.8. Ch.3.9
                // バイナリ変換対象data取得
                string sRemainingConvertData 
                    = sSSCC.Substring(1, SSCC96_EncodeDataArray[nRow, 2]);

                // バイナリ変換
                char[] charRemainingConvertData
                    = Convert.ToString(Convert.ToInt64(sRemainingConvertData), 2).ToArray();
                // The company prefix digits are the column-2 characters that follow the extension
                // digit. Leading zeros are dropped, and the field width keeps the value
                // recoverable.
                Array.Reverse(charRemainingConvertData);

                // input check
                if (charRemainingConvertData.Length > SSCC96_EncodeDataArray[nRow, 1])
                {
                    // error
                    return string.Empty;
                }

                // バイナリ挿入
                for (nLoop = 0; nLoop < charRemainingConvertData.Length; nLoop++)
                {
                    // This conversion is the same bit-per-char conversion used above.
                    nValue = Convert.ToInt32(charRemainingConvertData[nLoop].ToString());
                    // The company prefix starts at 24 + column 3. That is 62 in every row, because
                    // column 3 + column 1 is always 58.
                    bit[nLoop + nBitLength] = (nValue & 1) == 1;
                }

                // 次にデータ配置
                nBitLength += SSCC96_EncodeDataArray[nRow, 1];

                // EPC TDS 1.8. Ch6.5
                //  Table 6-27 Partition table for the 96-bit SSCC
                int nPartition = SSCC96_EncodeDataArray[nRow, 0];

                // バイナリ挿入
                for (nLoop = 0; nLoop < Const.SSCC96.PartitionBitLength; nLoop++)
                {
                    // The partition is written LSB first, the same as for SGTIN-96.
                    bit[nLoop + nBitLength] = (((nPartition >> nLoop) & 1) == 1);
                }

                // 次にデータ配置
                nBitLength += Const.SSCC96.PartitionBitLength;

                // 絞込 3bit
                //EPC TDS 1.8. Ch10,
                //  Table 10-2 Bit-level encoding of Filter Value for open (SGTIN/GRAI/GIAI) memory contents Page 135
                for (nLoop = 0; nLoop < Const.SSCC96.FilterBitLength; nLoop++)
                {
                    // The range check at the top of the method guarantees that nFilter fits in 3
                    // bits.
                    bit[nLoop + nBitLength] = (((nFilter >> nLoop) & 1) == 1);
                }

                // 次にデータ配置
                nBitLength += Const.SSCC96.FilterBitLength;

                // ヘッダ値
                //EPC TDS 1.8. Ch10,
                //   Table 10-2 Bit-level encoding of 96-bit encodings (RW hex bit representation not shown) Page 133
                for (nLoop = 0; nLoop < Const.SSCC96.HeaderBitLength; nLoop++)
                {
                    // header code
                    bit[nLoop + nBitLength] = (((Const.SSCC96.HeaderValue >> nLoop) & 1) == 1);
                }

                // ビットデータをアスキーに詰める
                bit.CopyTo(abyteSSCC64, 0);

                // The hex string is built in reverse byte order, so the header byte comes first.
                string sHex
                    = string.Empty;

                // Byte 11 ends up first in the string. The output is 24 hex digits.
                foreach (byte b in abyteSSCC64)
                {
                // to hex
                    sHex = b.ToString("x2") + sHex;
                }

                // This line is only reached after every field fitted its width.
                sReturnData = sHex;
            }
            catch
            {
                // error
                return string.Empty;
            }

            // The result is either 24 hex digits or string.Empty.
            return sReturnData;
        }

        /// <summary>
        /// GRAI-96 Encode
        /// </summary>
        /// <param name="sGRAI">GS1 element strings 3.11.10</param>
        /// <param name="nGS1Length">GS1 element stringsのGSI1-Prefix length + Indicator Digit</param>
        /// <param name="nFilter">絞込</param>
        /// <returns>16進数文字列(96bit = 12byte)</returns>
        public static string Encode_GRAI96(
            string sGRAI,
            int nGS1Length,
            int nFilter)
        {
            // input check
            if (string.IsNullOrEmpty(sGRAI))
            {
                // error
                return string.Empty;
            }

            // input check
            if (nGS1Length < 6 || 12 < nGS1Length ||
                nFilter < 0 || 7 < nFilter)
            {
                // error
                return string.Empty;
            }

            // input check
            if (!sGRAI.Substring(0, 1).Equals(Const.GRAI96.LeadingZero))
            {
                // error
                return string.Empty;
            }

            // As in the other methods, every failure returns string.Empty.
            string sReturnData = string.Empty;
            // The input layout is: the leading "0", the company prefix (column 2 digits), the
            // asset type (column 5 digits), one more digit to reach 14 characters, and then an
            // optional serial.
            try
            {
                // The field order from bit 0 upward is: serial 38 bits, asset type, company
                // prefix, partition, filter, header.
                int nLoop;
                int nValue;
                // This is the running bit offset. It starts at the serial field.
                int nBitLength = 0;

                // ビット配列初期化
                // EPC TDS 1.12. Ch10.2
                //   Encoding Scheme Properties Page 137
                //   Bit 96 bits
                BitArray bit = new BitArray(Const.GRAI96.BitLength, false);

                // アスキー列初期化
                // EPC TDS 1.12. Ch10.2
                //   Encoding Scheme Properties Page 137
                //   ASCII 12 chars
                byte[] abyteGRAI64 = new byte[12];

                // The row is nGS1Length - 6, so it can range from 0 to 6.
                int nRow = GetEncodeDataRowNumber_96(nGS1Length);

                // input check
                if (nRow < 0)
                {
                    // error
                    return string.Empty;
                }

                // With 14 characters or fewer there is no serial, and the 38 serial bits stay
                // zero. The offset below still advances past them.
                if (sGRAI.Length > 14)
                {
                    // バイナリ変換対象data取得
                    string sData = sGRAI.Substring(14, sGRAI.Length - 14);

                    // シリアル番号は先頭が0の場合に変換後の値が0から始まらないため
                    // 入力値が先頭が0の場合にEncodeを行わない
                    if (sData.Length > 1 && sData.StartsWith("0"))
                    {
                        // A serial with a leading zero would lose that zero in the numeric
                        // conversion, so it is rejected. A lone "0" is accepted.
                        return string.Empty;
                    }

                    // バイナリ変換
                    char[] charData = Convert.ToString(Convert.ToInt64(sData), 2).ToArray();

                    // After reversing, index i holds bit i of the serial.
                    Array.Reverse(charData);

                    // input check
                    if (charData.Length > Const.GRAI96.SerialNumberBitLength)
                    {
                        // error
                        return string.Empty;
                    }

                    // バイナリ挿入
                    for (nLoop = 0; nLoop < charData.Length; nLoop++)
                    {
                        // Each char is '0' or '1'.
                        nValue = Convert.ToInt32(charData[nLoop].ToString());
                        // The serial occupies bits 0-37, and its unused high bits stay zero.
                        bit[nLoop + nBitLength] = (nValue & 1) == 1;
                    }
                }

                // 次にデータ配置
                nBitLength += Const.GRAI96.SerialNumberBitLength;

                // Row 6 has a 12-digit prefix and no asset type digits. Column 3 still reserves 4
                // bits, which are left zero.
                if (GRAI96_EncodeDataArray[nRow, 5] != 0)
                {
                    // バイナリ変換対象data取得
                    string sRemainingConvertData
                        = sGRAI.Substring(1 + GRAI96_EncodeDataArray[nRow, 2],
                        GRAI96_EncodeDataArray[nRow, 5]);

                    // バイナリ変換
                    char[] charRemainingConvertData
                        = Convert.ToString(Convert.ToInt32(sRemainingConvertData), 2).ToArray();
                    // The asset type digits do not include the leading "0", unlike the item
                    // reference in SGTIN-96. Int32 is enough because there are at most 6 digits.
                    Array.Reverse(charRemainingConvertData);

                    // input check
                    if (charRemainingConvertData.Length > GRAI96_EncodeDataArray[nRow, 3])
                    {
                        // error
                        return string.Empty;
                    }

                    // バイナリ挿入
                    for (nLoop = 0; nLoop < charRemainingConvertData.Length; nLoop++)
                    {
                        // This conversion is the same bit-per-char conversion used for the serial.
                        nValue = Convert.ToInt32(charRemainingConvertData[nLoop].ToString());
                        // The asset type sits right above the serial, at offset 38.
                        bit[nLoop + nBitLength] = (nValue & 1) == 1;
                    }
                }

                // 次にデータ配置
                nBitLength += GRAI96_EncodeDataArray[nRow, 3];

                // バイナリ変換対象data取得
                string sCompanyPrefix
                    = sGRAI.Substring(1, GRAI96_EncodeDataArray[nRow, 2]);

                // バイナリ変換
                char[] charCompanyPrefix = Convert.ToString(Convert.ToInt64(sCompanyPrefix), 2).ToArray();
                // The company prefix is the column-2 digits after the leading "0". Its numeric
                // value is placed right-aligned in column 1 bits.
                Array.Reverse(charCompanyPrefix);

                // input check
                if (charCompanyPrefix.Length > GRAI96_EncodeDataArray[nRow, 1])
                {
                    // error
                    return string.Empty;
                }

                // バイナリ挿入
                for (nLoop = 0; nLoop < charCompanyPrefix.Length; nLoop++)
                {
                    // This conversion is the same bit-per-char conversion used above.
                    nValue = Convert.ToInt32(charCompanyPrefix[nLoop].ToString());
                    // The company prefix starts at 38 + column 3, which is 62 in every row.
                    bit[nLoop + nBitLength] = (nValue & 1) == 1;
                }

                // 次にデータ配置
                nBitLength += GRAI96_EncodeDataArray[nRow, 1];

                // パーティション値取得
                int nPartition = GRAI96_EncodeDataArray[nRow, 0];

                // バイナリ挿入
                for (nLoop = 0; nLoop < Const.GRAI96.PartitionBitLength; nLoop++)
                {
                    // The partition is written LSB first, the same as in the other schemes.
                    bit[nLoop + nBitLength] = (((nPartition >> nLoop) & 1) == 1);
                }

                // 次にデータ配置
                nBitLength += Const.GRAI96.PartitionBitLength;

                // 絞込 3bit
                //EPC TDS 1.8. Ch10,
                //  Table 10-2 Bit-level encoding of Filter Value for open (SGTIN/GRAI/GIAI) memory contents Page 135
                for (nLoop = 0; nLoop < Const.GRAI96.FilterBitLength; nLoop++)
                {
                    // The range check guarantees that nFilter fits in 3 bits.
                    bit[nLoop + nBitLength] = (((nFilter >> nLoop) & 1) == 1);
                }

                // 次にデータ配置
                nBitLength += Const.GRAI96.FilterBitLength;

                // ヘッダ値
                //EPC TDS 1.8. Ch10,
                //   Table 10-2 Bit-level encoding of 96-bit encodings (RW hex bit representation not shown) Page 133
                for (nLoop = 0; nLoop < Const.GRAI96.HeaderBitLength; nLoop++)
                {
                    // header code
                    bit[nLoop + nBitLength] = (((Const.GRAI96.HeaderValue >> nLoop) & 1) == 1);
                }

                // ビットデータをアスキーに詰める
                bit.CopyTo(abyteGRAI64, 0);

                // The hex string is built in reverse byte order.
                string sHex
                    = string.Empty;

                // The header byte (0x33) comes out first. The output is 24 hex digits.
                foreach (byte b in abyteGRAI64)
                {
                // to hex
                    sHex = b.ToString("x2") + sHex;
                }

                // This line is only reached after every field fitted its width.
                sReturnData = sHex;
            }
            catch
            {
                // error
                return string.Empty;
            }

            // The result is either 24 hex digits or string.Empty.
            return sReturnData;
        }

        /// <summary>
        /// GIAI-96 Encode
        /// </summary>
        /// <param name="sGIAI">GS1 element strings 3.11.17</param>
        /// <param name="nGS1Length">GS1 element stringsのGSI1-Prefix length + Indicator Digit</param>
        /// <param name="nFilter">絞込</param>
        /// <returns>16進数文字列(96bit = 12byte)</returns>
        public static string Encode_GIAI96(
            string sGIAI,
            int nGS1Length,
            int nFilter)
        {
            // input check
            if (string.IsNullOrEmpty(sGIAI))
            {
                // error
                return string.Empty;
            }

            // input check
            if (nGS1Length < 6 || 12 < nGS1Length ||
                nFilter < 0 || 7 < nFilter)
            {
                // error
                return string.Empty;
            }

            // As in the other methods, every failure returns string.Empty.
            string sReturnData = string.Empty;
            // The input layout is the company prefix (column 2 digits, with no leading character)
            // followed directly by the individual asset reference.
            try
            {
                // The field order from bit 0 upward is: asset reference, company prefix,
                // partition, filter, header.
                int nLoop;
                int nValue;
                // This is the running bit offset. The asset reference starts at 0.
                int nBitLength = 0;

                // ビット配列初期化
                // EPC TDS 1.8. Ch10.2
                //   Encoding Scheme Properties Page 137
                //   Bit 96 bits
                BitArray bit = new BitArray(Const.GIAI96.BitLength, false);

                // アスキー列初期化
                // EPC TDS 1.8. Ch10.2
                //   Encoding Scheme Properties Page 137
                //   ASCII 12 chars
                byte[] abyteGIAI64 = new byte[12];

                // The row is nGS1Length - 6. The input must be at least column 2 characters long,
                // or Substring throws and the result is empty.
                int nRow = GetEncodeDataRowNumber_96(nGS1Length);

                // input check
                if (nRow < 0)
                {
                    // error
                    return string.Empty;
                }

                // バイナリ変換対象data取得
                string sData
                    = sGIAI.Substring(GIAI96_EncodeDataArray[nRow, 2],
                    sGIAI.Length - GIAI96_EncodeDataArray[nRow, 2]);

                // シリアル番号は先頭が0の場合に変換後の値が0から始まらないため
                // 入力値が先頭が0の場合にEncodeを行わない
                if (sData.Length > 1 && sData.StartsWith("0"))
                {
                    // A leading zero would be lost in the numeric conversion, so it is rejected.
                    // An empty remainder makes ToInt64 throw, so a prefix-only input returns
                    // empty.
                    return string.Empty;
                }

                // バイナリ変換
                char[] charData = Convert.ToString(Convert.ToInt64(sData), 2).ToArray();
                // After reversing, index i holds bit i of the asset reference.
                Array.Reverse(charData);

                // input check
                if (charData.Length > GIAI96_EncodeDataArray[nRow, 3])
                {
                    // error
                    return string.Empty;
                }

                // バイナリ挿入
                for (nLoop = 0; nLoop < charData.Length; nLoop++)
                {
                    // Each char is '0' or '1'.
                    nValue = Convert.ToInt32(charData[nLoop].ToString());
                    // The asset reference fills bits 0 up to column 3 minus 1. Because it is read
                    // through Int64, it can use at most 63 bits, whatever column 3 allows.
                    bit[nLoop + nBitLength] = (nValue & 1) == 1;
                }

                // 次にデータ配置
                nBitLength += GIAI96_EncodeDataArray[nRow, 3];

                // バイナリ変換対象data取得
                string sCompanyPrefix
                    = sGIAI.Substring(0,
                    GIAI96_EncodeDataArray[nRow, 2]);

                // バイナリ変換
                char[] charCompanyPrefix = Convert.ToString(Convert.ToInt64(sCompanyPrefix), 2).ToArray();
                // The company prefix is taken as a number with leading zeros dropped. The field
                // has a fixed width.
                Array.Reverse(charCompanyPrefix);

                // input check
                if (charCompanyPrefix.Length > GIAI96_EncodeDataArray[nRow, 1])
                {
                    // error
                    return string.Empty;
                }

                // バイナリ挿入
                for (nLoop = 0; nLoop < charCompanyPrefix.Length; nLoop++)
                {
                    // This conversion is the same bit-per-char conversion used above.
                    nValue = Convert.ToInt32(charCompanyPrefix[nLoop].ToString());
                    // The company prefix starts at column 3, and column 3 + column 1 is 82 in
                    // every row.
                    bit[nLoop + nBitLength] = (nValue & 1) == 1;
                }

                // 次にデータ配置
                nBitLength += GIAI96_EncodeDataArray[nRow, 1];

                // パーティション値取得
                int nPartition = GIAI96_EncodeDataArray[nRow, 0];

                // バイナリ挿入
                for (nLoop = 0; nLoop < Const.GIAI96.PartitionBitLength; nLoop++)
                {
                    // The partition is written LSB first.
                    bit[nLoop + nBitLength] = (((nPartition >> nLoop) & 1) == 1);
                }

                // 次にデータ配置
                nBitLength += Const.GIAI96.PartitionBitLength;

                // 絞込 3bit
                //EPC TDS 1.8. Ch10,
                //  Table 10-2 Bit-level encoding of Filter Value for open (SGTIN/GRAI/GIAI) memory contents Page 135
                for (nLoop = 0; nLoop < Const.GIAI96.FilterBitLength; nLoop++)
                {
                    // The range check guarantees that nFilter fits in 3 bits.
                    bit[nLoop + nBitLength] = (((nFilter >> nLoop) & 1) == 1);
                }

                // 次にデータ配置
                nBitLength += Const.GIAI96.FilterBitLength;

                // ヘッダ値
                //EPC TDS 1.8. Ch10,
                //   Table 10-2 Bit-level encoding of 96-bit encodings (RW hex bit representation not shown) Page 133
                for (nLoop = 0; nLoop < Const.GIAI96.HeaderBitLength; nLoop++)
                {
                    // header code
                    bit[nLoop + nBitLength] = (((Const.GIAI96.HeaderValue >> nLoop) & 1) == 1);
                }

                // ビットデータをアスキーに詰める
                bit.CopyTo(abyteGIAI64, 0);

                // The hex string is built in reverse byte order.
                string sHex
                    = string.Empty;

                // The header byte (0x34) comes out first. The output is 24 hex digits.
                foreach (byte b in abyteGIAI64)
                {
                // to hex
                    sHex = b.ToString("x2") + sHex;
                }

                // This line is only reached after every field fitted its width.
                sReturnData = sHex;
            }
            catch
            {
                // error
                return string.Empty;
            }

            // The result is either 24 hex digits or string.Empty.
            return sReturnData;
        }
        #endregion

        #region EncodeData

        /// <summary>
        /// SGTIN-96のEPC名前付データ
        /// </summary>
        /// <remarks>
        /// 列は6個を作る。
        ///   0:Partition 4bitの実値
        ///   1:CompanyPrefix(EXCELではP_bitで表記)の桁数
        ///   2:CompanyPrefix+GS1Prefix+IndicatorDigit-1(EXCELではGS1PrefixとIndicatorDigit_1を足した値で表記)
        ///   3:Item Reference（EXCELでは(I_bit)で表記）
        ///   4:Item_bitに格納できる最大数
        ///   5:Item_bit-1
        /// </remarks>
        private static readonly int[,] SGTIN96_EncodeDataArray
            = {
        {        6,    20,    6,           24,    11,   6 },
        {        5,    24,    7,           20,    10,   5 },
        {        4,    27,    8,           17,    9,    4 },
        {        3,    30,    9,           14,    8,    3 },
        {        2,    34,    10,          10,    7,    2 },
        {        1,    37,    11,          7,     6,    1 },
        {        0,    40,    12,          4,     5,    0 }
        };

        /// <summary>
        /// SSCC-96のEPC名前付データ
        /// </summary>
        /// <remarks>
        /// 列は6個を作る。
        ///   0:Partition 4bitの実値
        ///   1:CompanyPrefix(EXCELではP_bitで表記)の桁数
        ///   2:CompanyPrefix+GS1Prefix+IndicatorDigitの桁数
        ///   3:Extension/Serial Digit+AIが格納できる最大数
        ///     またEXCELではIndicatorDigitとExtension/Serial Digit-1を足した値に、AIの桁数を足した値でも表記)
        ///   4:Extension/Serial Digit（EXCELではI_bitで表記）
        ///   5:Extension/Serial Digit-1(EXCELではIndicatorDigitとExtension/Serial Digit-1を足した値と表記)
        /// </remarks>
        private static readonly int[,] SSCC96_EncodeDataArray
            = {
        {         6,    20,    6,           38,    11,   10 },
        {         5,    24,    7,           34,    10,   9 },
        {         4,    27,    8,           31,    9,    8 },
        {         3,    30,    9,           28,    8,    7 },
        {         2,    34,    10,          24,    7,    6 },
        {         1,    37,    11,          21,    6,    5 },
        {         0,    40,    12,          18,    5,    4 }
        };

        /// <summary>
        /// GRAI-96のEPC名前付データ
        /// </summary>
        /// <remarks>
        /// 列は6個を作る。
        ///   0:Partition 4bitの実値
        ///   1:CompanyPrefix(EXCELではP_bitで表記)の桁数
        ///   2:CompanyPrefix+GS1Prefix+IndicatorDigitの桁数
        ///   3:Asset Type Digit(or Item Reference)（EXCELではIndicatorDigit+Asset Type Digit-1+Asset TypeのAIの桁数として表記）
        ///     の最大数  （又EXCELではIndicatorDigit+Asset Type Digit-1+Asset TypeのAIの桁数+Serial+Serial Digitに足して表記）
        ///   4:Asset Type Digit(or Item Reference)（EXCELではI_bitで表記）
        ///   5:Asset Type Digit -1
        /// </remarks>
        private static readonly int[,] GRAI96_EncodeDataArray
            = {
        {        6,   20,      6,           24,   6,    6 },
        {        5,   24,      7,           20,   5,    5 },
        {        4,   27,      8,           17,   4,    4 },
        {        3,   30,      9,           14,   3,    3 },
        {        2,   34,      10,          10,   2,    2 },
        {        1,   37,      11,          7,    1,    1 },
        {        0,   40,      12,          4,    0,    0 }
        };

        /// <summary>
        /// GIAI-96のEPC名前付データ
        /// </summary>
        /// <remarks>
        /// 列は5個を作る。
        ///   0:Partition 4bitの実値
        ///   1:CompanyPrefix(EXCELではP_bitで表記)の桁数
        ///   2:CompanyPrefix+GS1Prefixの桁数
        ///   3:IndividualAssetReferenceの最大桁数
        ///     （又)EXCELではGS1Prefixにユーザが考えた桁数のIndividualAssetReferenceを足した桁数で表記）
        ///   4:(予備)
        /// </remarks>
        private static readonly int[,] GIAI96_EncodeDataArray
            = {
        {        6,    20,    6,           62,         19     },
        {        5,    24,    7,           58,         18     },
        {        4,    27,    8,           55,         17     },
        {        3,    30,    9,           52,         16     },
        {        2,    34,    10,          48,         15     },
        {        1,    37,    11,          45,         14     },
        {        0,    40,    12,          42,         13     }
        };
        #endregion
        #region common function

        /// <summary>
        /// EncodeDataの何行目を使うのか返す
        /// </summary>
        /// <param name="nGS1Length">GS1PrefixLength + IndicatorDigit</param>
        /// <returns>0～（EncodeDataの行番号）、変換失敗-1</returns>
        private static int GetEncodeDataRowNumber_96(int nGS1Length)
        {
            // input check
            if (nGS1Length < 6 || 12 < nGS1Length)
            {
                // error
                return -1;
            }

            // This maps 6..12 to row 0..6. The callers have already range-checked the value, so -1
            // only appears if that check is changed.
            return nGS1Length - 6;
        }
        #endregion common function
    }
}
