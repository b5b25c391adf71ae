using System;
using System.Linq;
using System.Text;
using TELRIVIA.MLV5.Authenticate.Keys;
using TELRIVIA.MLV5.Authenticate.Resources;

namespace TELRIVIA.MLV5.Authenticate
{
    /// <summary>
    /// Product code: the 16-character code a licence is sold under, shown in groups 4-4-4-4.
    ///
    /// (0 1)     Header            : "ML"
    /// (2)       Licence type      : P (permanent) or T (timed)
    /// (3)       Edition           : E, P, S or L (read at this place by SerialNumber)
    /// (4 ～ 11)  Account identifier: year, month, department, consecutive number (3), 2 more
    /// (12 ～ 15) Check digits      : two pairs, over places 0 to 11 and 0 to 13
    ///
    /// Places 2 to 11 are the seed that an install code carries (ciphered, 10 characters); the
    /// header and check digits are rebuilt from it. The code is shown unscrambled.
    /// </summary>
    public sealed class ProductCode : LicenseIdentifier
    {
        private class PrefixField
        {
            public const int KeyIndex = 0;
            public const int KeyLength = 2;
            public const String Value = "ML";
        }

        private class SeedField
        {
            public const int KeyIndex = 2;
            public const int KeyLength = 10;
        }

        private class LicenseTypeField
        {
            public const int KeyIndex = 2;
        }

        private class EditionField
        {
            public const int KeyIndex = 3;
        }

        private class AccountField
        {
            public const int KeyIndex = 4;
            public const int KeyLength = 8;
        }

        private Object _Lock;

        private String _seed;
        private InstallCode _installCode;

        /// <summary>
        /// Product code typed by the user, with or without dashes.
        /// </summary>
        /// <exception cref="ArgumentNullException"><paramref name="productCode"/> is null.</exception>
        /// <exception cref="ArgumentException">The length is not 16.</exception>
        /// <exception cref="FormatException">A character, the header, the licence type or the edition is not allowed.</exception>
        /// <exception cref="OverflowException">The check digits do not match.</exception>
        public ProductCode(String productCode)
        {
            if (productCode == null)
            {
                throw new ArgumentNullException(nameof(productCode), ProductCodeException.ProductCodeArgumentValueNull);
            }

            UpdateValue(productCode.Replace(LicenseIdentifier._delimiter, String.Empty));
        }

        /// <summary>
        /// Rebuilds the product code from the seed an install code carries.
        /// </summary>
        internal ProductCode(InstallCode installCode)
        {
            StringBuilder sb = new StringBuilder(_length);

            sb.Append(PrefixField.Value);
            sb.Append(installCode.GetProductCodeSeedValue());

            AppendCD(ref sb);
            AppendCD(ref sb);

            UpdateValue(sb.ToString());

            _installCode = installCode;
        }

        public LicenseType LicenseType
        {
            get { return (_seed[LicenseTypeField.KeyIndex - SeedField.KeyIndex] == 'T') ? LicenseType.Timed : LicenseType.Permanent; }
        }

        public Edition Edition
        {
            get { return ToEdition(_seed[EditionField.KeyIndex - SeedField.KeyIndex]).Value; }
        }

        public String Account
        {
            get { return _seed.Substring(AccountField.KeyIndex - SeedField.KeyIndex, AccountField.KeyLength); }
        }

        /// <summary>
        /// The install code issued for this product code (a new identifier for each instance).
        /// </summary>
        public InstallCode InstallCode
        {
            get
            {
                lock (_Lock)
                {
                    if (_installCode == null)
                    {
                        _installCode = new InstallCode(this);
                    }

                    return _installCode;
                }
            }
        }

        public override String ToString()
        {
            StringBuilder sb = new StringBuilder(_length);

            sb.Append(PrefixField.Value);
            sb.Append(_seed);

            AppendCD(ref sb);
            AppendCD(ref sb);

            return sb.ToString();
        }

        internal String GetInstallCodeSeedValue()
        {
            return _seed;
        }

        protected override void Initialize()
        {
            base.Initialize();

            _Lock = new Object();
            _seed = String.Empty;
            _installCode = null;

            _block = new int[] { 4, 4, 4, 4 };
            _length = _block.Sum();

            if (16 != _length)
            {
                throw new InvalidOperationException();
            }
        }

        private static Edition? ToEdition(char c)
        {
            switch (c)
            {
                case 'E': return Edition.Enterprise;
                case 'P': return Edition.Plus;
                case 'S': return Edition.Standard;
                case 'L': return Edition.Lite;
                default: return null;
            }
        }

        private void UpdateValue(String code)
        {
            if (code.Length != _length)
            {
                throw new ArgumentException(ProductCodeException.ProductCodeArgumentValueInvalidLength, "productCode");
            }

            CharTable table = new CharTable();

            if (!table.IsMatch(code) ||
                code.Substring(PrefixField.KeyIndex, PrefixField.KeyLength) != PrefixField.Value ||
                (code[LicenseTypeField.KeyIndex] != 'P' && code[LicenseTypeField.KeyIndex] != 'T') ||
                ToEdition(code[EditionField.KeyIndex]) == null)
            {
                throw new FormatException(ProductCodeException.ProductCodeArgumentValueContainsInvalidCharacters);
            }

            if (!ValidateCD(code) || !ValidateCD(code.Substring(0, _length - 2)))
            {
                throw new OverflowException(SoftwareKeyException.CheckDigitsNotEqual);
            }

            lock (_Lock)
            {
                _seed = code.Substring(SeedField.KeyIndex, SeedField.KeyLength);
            }
        }
    }
}
