/*
 * Derives a short serial number from a 16-character product code. The account part supplies a
 * manufacturing year, a month character, a department character and a three-character sequence.
 * The product code's fourth character supplies an edition digit. The constructor checks and parses
 * once, and ToString joins the pieces in the order year, month, department, edition, sequence.
 */
using System;
using TELRIVIA.MLV5.Authenticate.Resources;

namespace TELRIVIA.MLV5.Authenticate
{
    /// <summary>
    /// シリアルナンバー表現するクラス
    /// </summary>
    public class SerialNumber
    {
        #region フィールド
        private ProductCode m_oProductCode;
        private readonly String m_sAccount;
        #endregion

        #region 定数
        private class MfrYearField
        {
            public const Int32 KeyIndex = 0;
            public const Int32 KeyLength = 1;

            /// <summary>
            /// Maps one character 0–9 or A–Z to 0–35 and then adds 20. For example, '9' gives 9 +
            /// 20 = "29". 'A' is 17 after subtracting '0', minus 7 gives 10, so it yields "30". 'Z'
            /// yields "55". Lowercase letters land above 35 and throw.
            /// </summary>
            public string ConvBase36to10(string sYearBase36)
            {
                int nYears = Convert.ToChar(sYearBase36) - '0';
                if (nYears > 10)    //ｱﾙﾌｧﾍﾞｯﾄﾞﾌﾟﾗｽ文字の分を削除する
                {
                    nYears -= 7;
                }

                //ｱﾙﾌｧﾍﾞｯﾄﾞHEX Max値"Z"はｺｰﾄﾞ35
                if (nYears < 0 || nYears > 35)  
                {
                    throw new ArgumentOutOfRangeException(nameof(sYearBase36));
                }

                nYears += 20;
                return nYears.ToString();
            }
        }
        private class MfrMonthField
        {
            public const Int32 KeyIndex = 1;
            public const Int32 KeyLength = 1;
        }
        private class MfrDepartmentField
        {
            public const Int32 KeyIndex = 2;
            public const Int32 keyLength = 1;
        }
        private class ConsecutiveNumberField
        {
            public const Int32 KeyIndex = 3;
            public const Int32 KeyLength = 3;
        }
        private class EditionField
        {
            /// <summary>
            /// Same index as the sequence field, but read from the product code string rather than
            /// from the account.
            /// </summary>
            public const Int32 KeyIndex = 3;
            public const Int32 KeyLength = 1;
        }
        #endregion
        #region コンストラクタ
        /// <summary>
        /// Hyphens are stripped before the 16-character check, so grouped and ungrouped product
        /// codes both pass; a null or empty value throws ArgumentException.
        /// </summary>
        public SerialNumber(string productCode)
        {
            if (string.IsNullOrEmpty(productCode))
            {
                throw new ArgumentException(ProductCodeException.ProductCodeArgumentValueNull, nameof(productCode));
            }
            productCode = productCode.Replace("-", "");
            if (productCode.Length != 16)
            {
                throw new ArgumentException("", nameof(productCode));
            }
            m_oProductCode = new ProductCode(productCode);
            // Every getter below reads fixed positions of this account string, so it must be at
            // least six characters long or Substring throws.
            m_sAccount = m_oProductCode.Account;
            if (string.IsNullOrEmpty(m_sAccount))
            {
                throw new System.Exception(SerialNumberException.GetAccountIdentifierException);
            }
        }
        #endregion
        #region プロパティ
        #endregion
        #region メソッド
        public override string ToString()
        {
            // Example: an account starting "A3K017" with product code character P gives "30" + "3"
            // + "K" + "5" + "017" = "303K5017".
            return GetMfrYear() + GetMfrMonth() + GetMfrDepartment() + GetEdition() + GetConsecutiveNumber();
        }
        private string GetMfrYear()
        {
            string yearBase36 = m_sAccount.Substring(
                SerialNumber.MfrYearField.KeyIndex,
                SerialNumber.MfrYearField.KeyLength);

            return new MfrYearField().ConvBase36to10(yearBase36);
        }
        private string GetMfrMonth()
        {
            return m_sAccount.Substring(
                SerialNumber.MfrMonthField.KeyIndex,
                SerialNumber.MfrMonthField.KeyLength);
        }
        private string GetMfrDepartment()
        {
            return m_sAccount.Substring(
                SerialNumber.MfrDepartmentField.KeyIndex,
                SerialNumber.MfrDepartmentField.keyLength);
        }
        private string GetEdition()
        {
            string edition = m_oProductCode.ToString().Substring(
                SerialNumber.EditionField.KeyIndex,
                SerialNumber.EditionField.KeyLength);
            if (string.IsNullOrEmpty(edition))
            {
                throw new System.Exception(SerialNumberException.CastProductCodeToStringException);
            }
            // Matching ignores case; any other character is returned unchanged as the edition
            // part.
            switch (edition.ToUpper())
            {
                case "S":   //Standard
                    edition = "3";
                    break;
                case "L":   //Light
                    edition = "4";
                    break;
                case "P":   //Pro
                    edition = "5";
                    break;
                case "E":   //Enterprise
                    edition = "6";
                    break;
            }
            return edition;
        }
        private string GetConsecutiveNumber()
        {
            return m_sAccount.Substring(
                SerialNumber.ConsecutiveNumberField.KeyIndex,
                SerialNumber.ConsecutiveNumberField.KeyLength);
        }

        /// <summary>
        /// Convenience wrapper that throws the same exceptions as the constructor and ToString.
        /// </summary>
        public static string GetSerialNumber(string sProductCode)
        {
            return new SerialNumber(sProductCode).ToString();
        }
        #endregion
    }
}
