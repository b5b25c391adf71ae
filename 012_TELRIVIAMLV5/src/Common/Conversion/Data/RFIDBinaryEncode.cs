using System;
using System.Text;

namespace TELRIVIA.MLV5.Common.Conversion.Data
{
    /// <summary>
    /// GS1 のキー（GTIN/SSCC/GRAI/GIAI）を RFID タグの 96 ビット EPC バイナリ（16進文字列）に変換します。
    /// EPC Tag Data Standard のパーティション表に従い、ヘッダ・フィルタ・パーティション・事業者コード・参照番号・シリアルを詰めます。
    /// 変換できないときは空文字を返します。
    /// </summary>
    public static class RFIDBinaryEncode
    {
        // パーティション値 0..6 毎の事業者コード（桁数, ビット数）
        private static readonly int[] CompanyPrefixDigits = { 12, 11, 10, 9, 8, 7, 6 };
        private static readonly int[] CompanyPrefixBits = { 40, 37, 34, 30, 27, 24, 20 };
        // SGTIN の品目コード / GRAI の資産種別（ビット数）
        private static readonly int[] ItemReferenceBits = { 4, 7, 10, 14, 17, 20, 24 };
        // SSCC のシリアル参照番号（ビット数）
        private static readonly int[] SerialReferenceBits = { 18, 21, 24, 28, 31, 34, 38 };
        // GIAI の個別資産参照番号（ビット数）
        private static readonly int[] AssetReferenceBits = { 42, 45, 48, 52, 55, 58, 62 };

        /// <summary>SGTIN-96：GTIN(14桁) とシリアル（数値）から変換します。</summary>
        public static string Encode_SGTIN96(string sGTIN, string sSerial, int nCompanyPrefixDigit, int nFilter)
        {
            int nPartition = GetPartition(nCompanyPrefixDigit);
            if (nPartition < 0 || !IsDigits(sGTIN, 14) || !IsDigits(sSerial) || sSerial.Length > 1 && sSerial[0] == '0')
            {
                return string.Empty;
            }
            string sCompanyPrefix = sGTIN.Substring(1, nCompanyPrefixDigit);
            string sItemReference = sGTIN.Substring(0, 1) + sGTIN.Substring(1 + nCompanyPrefixDigit, 12 - nCompanyPrefixDigit);
            return Build(0x30, nFilter, nPartition,
                         sCompanyPrefix, CompanyPrefixBits[nPartition],
                         sItemReference, ItemReferenceBits[nPartition],
                         sSerial, 38);
        }

        /// <summary>SSCC-96：SSCC(18桁) から変換します。</summary>
        public static string Encode_SSCC96(string sSSCC, int nCompanyPrefixDigit, int nFilter)
        {
            int nPartition = GetPartition(nCompanyPrefixDigit);
            if (nPartition < 0 || !IsDigits(sSSCC, 18))
            {
                return string.Empty;
            }
            string sCompanyPrefix = sSSCC.Substring(1, nCompanyPrefixDigit);
            string sSerialReference = sSSCC.Substring(0, 1) + sSSCC.Substring(1 + nCompanyPrefixDigit, 16 - nCompanyPrefixDigit);
            // 残り 24 ビットは予約（0）
            return Build(0x31, nFilter, nPartition,
                         sCompanyPrefix, CompanyPrefixBits[nPartition],
                         sSerialReference, SerialReferenceBits[nPartition],
                         "0", 24);
        }

        /// <summary>GRAI-96：AI(8003) の値（"0"＋事業者コード＋資産種別＋チェックデジット＋シリアル）から変換します。</summary>
        public static string Encode_GRAI96(string sGRAI, int nCompanyPrefixDigit, int nFilter)
        {
            int nPartition = GetPartition(nCompanyPrefixDigit);
            if (nPartition < 0 || sGRAI == null || sGRAI.Length <= 14 || !IsDigits(sGRAI.Substring(0, 14), 14))
            {
                return string.Empty;
            }
            string sSerial = sGRAI.Substring(14);
            if (!IsDigits(sSerial) || sSerial.Length > 1 && sSerial[0] == '0')
            {
                return string.Empty;
            }
            string sCompanyPrefix = sGRAI.Substring(1, nCompanyPrefixDigit);
            string sAssetType = sGRAI.Substring(1 + nCompanyPrefixDigit, 12 - nCompanyPrefixDigit);
            return Build(0x33, nFilter, nPartition,
                         sCompanyPrefix, CompanyPrefixBits[nPartition],
                         sAssetType, ItemReferenceBits[nPartition],
                         sSerial, 38);
        }

        /// <summary>GIAI-96：AI(8004) の値（事業者コード＋個別資産参照番号（数値））から変換します。</summary>
        public static string Encode_GIAI96(string sGIAI, int nCompanyPrefixDigit, int nFilter)
        {
            int nPartition = GetPartition(nCompanyPrefixDigit);
            if (nPartition < 0 || !IsDigits(sGIAI) || sGIAI.Length <= nCompanyPrefixDigit)
            {
                return string.Empty;
            }
            string sAssetReference = sGIAI.Substring(nCompanyPrefixDigit);
            if (sAssetReference.Length > 1 && sAssetReference[0] == '0')
            {
                return string.Empty;
            }
            return Build(0x34, nFilter, nPartition,
                         sGIAI.Substring(0, nCompanyPrefixDigit), CompanyPrefixBits[nPartition],
                         sAssetReference, AssetReferenceBits[nPartition],
                         null, 0);
        }

        private static int GetPartition(int nCompanyPrefixDigit)
        {
            return Array.IndexOf(CompanyPrefixDigits, nCompanyPrefixDigit);
        }

        private static bool IsDigits(string sValue, int nLength = -1)
        {
            if (string.IsNullOrEmpty(sValue) || (nLength >= 0 && sValue.Length != nLength))
            {
                return false;
            }
            foreach (char c in sValue)
            {
                if (c < '0' || c > '9')
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// ヘッダ(8)・フィルタ(3)・パーティション(3)と3つの数値欄を 96 ビットに詰めて 16進文字列にします。
        /// 値が欄のビット数に収まらないときは空文字を返します。
        /// </summary>
        private static string Build(int nHeader, int nFilter, int nPartition, string sField1, int nBits1, string sField2, int nBits2, string sField3, int nBits3)
        {
            if (nFilter < 0 || nFilter > 7)
            {
                return string.Empty;
            }
            var oBits = new StringBuilder(96);
            if (!Append(oBits, nHeader, 8) || !Append(oBits, nFilter, 3) || !Append(oBits, nPartition, 3)
                || !Append(oBits, sField1, nBits1) || !Append(oBits, sField2, nBits2) || (nBits3 > 0 && !Append(oBits, sField3, nBits3)))
            {
                return string.Empty;
            }
            if (oBits.Length != 96)
            {
                return string.Empty;
            }
            var oHex = new StringBuilder(24);
            for (int i = 0; i < 96; i += 4)
            {
                oHex.Append(Convert.ToInt32(oBits.ToString(i, 4), 2).ToString("X"));
            }
            return oHex.ToString();
        }

        private static bool Append(StringBuilder oBits, long nValue, int nBits)
        {
            if (nValue < 0 || (nBits < 63 && nValue >= (1L << nBits)))
            {
                return false;
            }
            oBits.Append(Convert.ToString(nValue, 2).PadLeft(nBits, '0'));
            return true;
        }

        private static bool Append(StringBuilder oBits, string sDigits, int nBits)
        {
            long nValue;
            if (!long.TryParse(sDigits, out nValue))
            {
                return false;
            }
            return Append(oBits, nValue, nBits);
        }
    }
}
