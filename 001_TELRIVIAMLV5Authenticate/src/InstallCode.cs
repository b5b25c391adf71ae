/*
 * Parses, checks and produces a 24-character install code that ties a product code to an
 * activation key. Typed input goes through the public constructor, which removes hyphens, checks
 * length and alphabet and unscrambles positions. UpdateValue then checks the "MLNC" header and
 * check digits and stores an eight-character identifier and a ten-character ciphered product-code
 * seed. Two internal constructors build codes from an ActivationKey or a ProductCode, and ToString
 * reassembles and scrambles the fields. The identifier also serves as the cipher key:
 * GetProductCodeSeedValue deciphers with it, while GetActivationKeySeedValue passes identifier and
 * ciphered text on unchanged.
 */
using System;
using System.Linq;
using System.Text;
using TELRIVIA.MLV5.Authenticate.Keys;
using TELRIVIA.MLV5.Authenticate.Resources;

namespace TELRIVIA.MLV5.Authenticate
{
    /// <summary>
    /// インストールコードを提供します。
    /// 
    /// <para>インストールコードを使用して、製品コードを入手したり、
    /// インストールコードから製品認証キーを生成することができます。</para>
    /// 
    /// <para>インストールコードには「ＭＡＲＴレーベルプリンタ インストールコード」のヘッダー、
    /// 製品コードが作成された際の入力情報、
    /// および入力情報の有効性を証明するチェック値を含んでいます。
    /// </para>
    /// 
    /// <para>並行処理について：
    /// このオブジェクトは、複数の異なるスレッドから、同時に呼び出されても安全です。
    /// ただし、オブジェクト内部のインスタンスを使用する場合は、個別の排他制御が必須です \(_ _)/
    /// </para>
    /// </summary>
    public sealed class InstallCode : LicenseIdentifier
    {
        /// <summary>
        /// Holds the position table shared by ToString and the public constructor. The 24 entries
        /// of _index hold each of 0 to 23 exactly once, so no character is lost or repeated. The
        /// first four entries are 0 to 3, so the header stays in place.
        /// </summary>
        private class InstallCodeTable : LicenseIdentifierTable
        {
            protected override void Initialize()
            {
                // (0 1 2 3) Header          : "MLNC"
                // (4 ～ 11) Identifier      : (??)
                // (12 ～ 21) Protected data : (??)
                // (22 23) Check digits      : (CD)

                //      0   1   2   3   4   5   6   7
                // 0    A   B   C   D   E   F   G   H
                // 1    I   J   K   L   M   N   O   P
                // 2    Q   R   S   T   U   V   W   X
                // 3    Y   Z   2   3   4   5   6   7
                _index = new int[]
                {
                    0,  1,  2,  3, 22, 11, 13, 19,
                    18, 15, 10, 21,  6,  7,  5, 14,
                    17,  8,  4, 16, 23, 20, 12,  9
                };
            }
        }

        /// <summary>
        /// Layout of the decoded code: header at 0–3, identifier at 4–11, ciphered product-code
        /// seed at 12–21 and check digits at 22–23. That is 4 + 8 + 10 + 2 = 24 characters,
        /// matching the length Initialize requires.
        /// </summary>
        private class PrefixField
        {
            public const int KeyIndex = 0;
            public const int KeyLength = 4;
            public const String Value = "MLNC";
        }

        private class IdentifierField
        {
            public const int KeyIndex = 4;
            public const int KeyLength = 8;
        }

        private class CipheredProductCodeField
        {
            public const int KeyIndex = 12;
            public const int KeyLength = 10;
        }

        private class CheckDigitsField
        {
            public const int KeyIndex = 22;
            public const int KeyLength = 2;
        }

        /// <summary>
        /// Guards the two lazy properties and the field writes in UpdateValue. It is created in
        /// Initialize.
        /// </summary>
        private Object _Lock;

        /// <summary>
        /// Random eight characters that label this code and also act as the key for enciphering and
        /// deciphering the product-code seed.
        /// </summary>
        private String _identifier;
        private String _cipheredProductCode;
        /// <summary>
        /// These two cached objects are set by the constructor that received them or created on
        /// first use by the matching property.
        /// </summary>
        private ProductCode _productCode;
        private ActivationKey _activationKey;

        /// <summary>
        /// ユーザーが入力したインストールコードを指定して、
        /// <see cref="InstallCode"/> クラスの新しいインスタンスを生成します。
        /// </summary>
        /// <param name="installCode">
        /// ユーザーが入力したインストールコード
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="installCode"/> が null 参照です。
        /// </exception>
        /// <exception cref="ArgumentException">
        /// <paramref name="installCode"/> の長さが不正です。
        /// </exception>
        /// <exception cref="FormatException">
        /// <paramref name="installCode"/> に含まれる文字が不正です。
        /// </exception>
        public InstallCode(String installCode)
        {
            String code = installCode;

            if (code == null)
            {
                throw new ArgumentNullException("installCode", InstallCodeException.InstallCodeArgumentValueNull);
            }

            // ｛ー｝を削除
            code = code.Replace("-", String.Empty);

            // Length is checked only after hyphen removal, so a code typed as 28 characters with
            // four hyphens passes as 24.
            if (code.Length != _length)
            {
                throw new ArgumentException("installCode", InstallCodeException.InstallCodeArgumentValueInvalidLength);
            }

            CharTable table = new CharTable();
            // The alphabet is checked before decoding, so the table only ever reorders accepted
            // characters.
            if (!table.IsMatch(code))
            {
                throw new FormatException(InstallCodeException.InstallCodeArgumentValueContainsInvalidCharacters);
            }

            InstallCodeTable code_table = new InstallCodeTable();
            // Restores the fixed field order that UpdateValue slices by offset.
            String decoded_code = code_table.Decode(code);

            // A wrong header or check digits throws here and no instance is produced.
            UpdateValue(decoded_code);

            return;
        }

        /// <summary>
        /// Rebuilds the install code an activation key was made from. The seed must be 18
        /// characters, identifier plus ciphered product code, so that header, seed and two check
        /// digits total 24. Otherwise UpdateValue throws ArgumentException.
        /// </summary>
        internal InstallCode(ActivationKey activationKey)
        {
            StringBuilder builder = new StringBuilder(_length);

            builder.Append(PrefixField.Value);
            builder.Append(activationKey.GetInstallCodeSeedValue());

            AppendCD(ref builder);

            // Running the assembled text through UpdateValue both checks it and splits it back
            // into identifier and ciphered product code.
            UpdateValue(builder.ToString());

            // Set after UpdateValue succeeds, so a failed build never caches the key. Keeping it
            // lets the ActivationKey property return the source object.
            _activationKey = activationKey;

            return;
        }

        /// <summary>
        /// Each call draws a new random identifier, and that identifier is also the cipher key. No
        /// check digits are stored; ToString computes them when the text is needed.
        /// </summary>
        internal InstallCode(ProductCode productCode)
        {
            String identifier = RandomString.Create(IdentifierField.KeyLength);
            String ciphered_productCode = Cipher.Encipher(productCode.GetInstallCodeSeedValue(), identifier);

            _identifier = identifier;
            _cipheredProductCode = ciphered_productCode;
            _productCode = productCode;

            return;
        }

        /// <summary>
        /// このインスタンスの生成元となった、製品コードを取得します。
        /// </summary>
        /// <returns>
        /// このインスタンスの生成元となった製品コードを<see cref="ProductCode"/> クラスのインスタンスで返します。
        /// </returns>
        public ProductCode ProductCode
        {
            get
            {
                // Created lazily under the lock so concurrent first callers share one instance
                // built from this code.
                lock (_Lock)
                {
                    if (_productCode == null)
                    {
                        _productCode = new ProductCode(this);
                    }

                    return (_productCode);
                }
            }
        }

        /// <summary>
        /// このインスタンスが作成する製品認証キーを取得します。
        /// </summary>
        /// <returns>
        /// このインスタンスが作成する製品認証キー
        /// </returns>
        public ActivationKey ActivationKey
        {
            get
            {
                // Same lazy pattern. The ActivationKey constructor receives this code and builds
                // from its fields.
                lock (_Lock)
                {
                    if (_activationKey == null)
                    {
                        _activationKey = new ActivationKey(this);
                    }

                    return (_activationKey);
                }
            }
        }

        /// <summary>
        /// 現在のオブジェクトを表す文字列を返します。
        /// </summary>
        /// <returns>現在のオブジェクトを表す文字列</returns>
        public override String ToString()
        {
            String code = GetDecodedValue();

            InstallCodeTable table = new InstallCodeTable();
            // Scrambles with the table the public constructor decodes with, giving text that
            // constructor accepts.
            String encoded_code = table.Encode(code);

            return (encoded_code);
        }

        internal String GetProductCodeSeedValue()
        {
            // Deciphers with the identifier as key, reversing the encipherment done in the
            // ProductCode constructor.
            String code = Cipher.Decipher(_cipheredProductCode, _identifier);

            return (code);
        }

        internal String GetActivationKeySeedValue()
        {
            // Returns the identifier and ciphered text joined, 8 + 10 = 18 characters, without
            // deciphering. This is the same 18-character block the ActivationKey constructor needs
            // back from GetInstallCodeSeedValue.
            StringBuilder builder = new StringBuilder(_length);

            builder.Append(_identifier);
            builder.Append(_cipheredProductCode);

            return (builder.ToString());
        }

        protected override void Initialize()
        {
            base.Initialize();

            _Lock = new Object();

            _identifier = String.Empty;
            _cipheredProductCode = String.Empty;
            _activationKey = null;
            _productCode = null;

            // The _block values must add up to 24, the sum of the field lengths. The check below
            // throws InvalidOperationException on any other total.
            _block = new Int32[] { 4, 5, 5, 5, 5 };
            _length = _block.Sum();

            if (24 != _length)
            {
                throw (new InvalidOperationException());
            }

            return;
        }

        private String GetDecodedValue()
        {
            StringBuilder builder = new StringBuilder(_length);

            builder.Append(PrefixField.Value);
            builder.Append(_identifier);
            builder.Append(_cipheredProductCode);

            // Adds check digits after the 22 characters already present, giving the 24-character
            // form that ValidateCD accepts.
            AppendCD(ref builder);

            return (builder.ToString());
        }

        private void UpdateValue(String decodedInstallCode)
        {
            if (decodedInstallCode == null)
            {
                throw new ArgumentNullException("installCode", InstallCodeException.InstallCodeArgumentValueNull);
            }

            if (decodedInstallCode.Length != _length)
            {
                throw new ArgumentException("installCode", InstallCodeException.InstallCodeArgumentValueInvalidLength);
            }

            CharTable table = new CharTable();
            if (!table.IsMatch(decodedInstallCode))
            {
                throw new FormatException(InstallCodeException.InstallCodeArgumentValueContainsInvalidCharacters);
            }

            //      0   1   2   3   4   5   6   7
            // 0    A   B   C   D   E   F   G   H
            // 1    I   J   K   L   M   N   O   P
            // 2    Q   R   S   T   U   V   W   X
            // 3    Y   Z   2   3   4   5   6   7

            String prefix = decodedInstallCode.Substring(PrefixField.KeyIndex, PrefixField.KeyLength);
            String identifier = decodedInstallCode.Substring(IdentifierField.KeyIndex, IdentifierField.KeyLength);
            String cipheredCipherProductCode = decodedInstallCode.Substring(CipheredProductCodeField.KeyIndex, CipheredProductCodeField.KeyLength);

            // The header must read "MLNC", and a mismatch is reported as a character format error.
            if (prefix != PrefixField.Value)
            {
                throw new FormatException(InstallCodeException.InstallCodeArgumentValueContainsInvalidCharacters);
            }

            // A check-digit mismatch is reported as OverflowException, not FormatException.
            if (!ValidateCD(decodedInstallCode))
            {
                throw new OverflowException(SoftwareKeyException.CheckDigitsNotEqual);
            }

            // The fields change only after every check has passed, so a rejected code leaves the
            // previous values intact.
            lock (_Lock)
            {
                _identifier = identifier;
                _cipheredProductCode = cipheredCipherProductCode;
            }

            return;
        }
    }
}
