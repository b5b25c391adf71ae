/*
 * Parses, checks and rebuilds a 26-character activation code. Its decoded form is the fixed
 * prefix, a two-character cipher key, an 18-character enciphered install-code seed and two check
 * characters. A typed-in code goes through the public constructor, which strips hyphens, checks
 * length and alphabet, undoes the position table and hands the result to UpdateValue. The internal
 * constructors build a code either from a DeactivationKey seed or by enciphering an InstallCode
 * seed under a random key. ToString runs the other way: it recomputes the check characters and
 * re-applies the table. The cipher key and enciphered seed are the shared state, and the related
 * InstallCode and DeactivationKey objects are lazily derived from them and cached.
 */
using System;
using System.Linq;
using System.Text;
using TELRIVIA.MLV5.Authenticate.Keys;
using TELRIVIA.MLV5.Authenticate.Resources;

namespace TELRIVIA.MLV5.Authenticate
{
    /// <summary>
    /// アクティベーションコードを表現するクラス。
    /// </summary>
    public sealed class ActivationKey : LicenseIdentifier
    {
        #region プライベートフィールド

        /// <summary>
        /// Created in Initialize, which the base constructor calls before any constructor body here
        /// runs, so it already exists when UpdateValue and the lazy properties lock on it.
        /// </summary>
        private Object _Lock;
        /// <summary>
        /// Two characters at decoded positions 4–5; empty until a code is parsed or built.
        /// </summary>
        private String _cipherKey;
        /// <summary>
        /// The 18 enciphered seed characters at decoded positions 6–23; together with the cipher
        /// key this is all of the variable content of a code.
        /// </summary>
        private String _cipheredInstallCode;
        /// <summary>
        /// Cache behind the InstallCode property; filled directly when this key is built from an
        /// install code.
        /// </summary>
        private InstallCode _installCode;
        /// <summary>
        /// Cache behind the DeactivationKey property; filled directly when this key is built from a
        /// deactivation key.
        /// </summary>
        private DeactivationKey _deactivationKey;

        #endregion

        #region プライベートクラス

        /// <summary>
        /// Supplies the index array that the base table's Encode and Decode use to move between the
        /// typed-in order and the decoded field layout; codes already issued depend on these
        /// entries staying as they are.
        /// </summary>
        private class ActivationKeyTable : LicenseIdentifierTable
        {
            #region プロテクトメソッド

            protected override void Initialize()
            {
                this._index = new int[]{  0,  1,  2,  3, 23, 15, 21,  9, 11, 25,
                                          4, 10, 13, 18, 17, 22, 19, 24,  6, 14,
                                         16, 20, 12,  5,  8,  7 };

            }

            #endregion
        }

        /// <summary>
        /// Fixed four characters that every decoded code must start with; UpdateValue rejects any
        /// other start with FormatException.
        /// </summary>
        private class PrefixField
        {
            public const int KeyIndex = 0;
            public const int KeyLength = 4;

            public const string Value = "MLAK";
        }

        private class CipherKeyField
        {
            public const int KeyIndex = 4;
            public const int KeyLength = 2;
        }

        /// <summary>
        /// Positions 6–23; with the prefix (4), the cipher key (2) and the check digits (2), the
        /// fields fill exactly the 26 characters.
        /// </summary>
        private class CipheredInstallCodeField
        {
            public const int KeyIndex = 6;
            public const int KeyLength = 18;
        }

        private class CheckDigitsField
        {
            public const int KeyIndex = 24;
            public const int KeyLength = 2;
        }
        #endregion

        #region コンストラクタ

        /// <summary>
        /// アクティベーションコードを表現するオブジェクトのコンストラクタ。
        /// </summary>
        /// <param name="activationKey">方式辞典変換済みのアクティベーションコード文字列。</param>
        /// <exception cref="System.ArgumentException"><paramref name="activationKey" />の要素数が26ではない。</exception>
        /// <exception cref="System.ArgumentNullException"><paramref name="activationKey" />がnullである。</exception>
        /// <exception cref="System.FormatException"><paramref name="activationKey" />に範囲外の文字が使用されている。</exception>
        /// <exception cref="System.OverflowException"><paramref name="activationKey" />のチェックディジットが不一致。</exception>
        public ActivationKey(String activationKey)
        {
            String key = activationKey;

            if (key == null)
            {
                throw new ArgumentNullException(
                    nameof(activationKey),
                    ActivationKeyException.ActivationKeyArgumentValueNull);
            }

            // Hyphens are removed before the length check, so both the grouped 4-2-5-5-5-5 form
            // and the bare 26 characters are accepted.
            key = key.Replace(LicenseIdentifier._delimiter, String.Empty);

            if (key.Length != this._length)
            {
                throw new ArgumentException(
                    ActivationKeyException.ActivationKeyArgumentValueInvalidLength,
                    nameof(activationKey));
            }

            // This alphabet check runs on the encoded form, before the position table is undone.
            CharTable chtable = new CharTable();

            if (!chtable.IsMatch(key))
            {
                throw new FormatException(
                    ActivationKeyException.ActivationKeyArgumentValueContainsInvalidCharacters);
            }

            ActivationKeyTable table = new ActivationKeyTable();

            // Decode reorders the characters into the field layout; UpdateValue then repeats the
            // length and alphabet checks on the result and also checks the prefix and the check
            // digits.
            String decoded = table.Decode(key);

            UpdateValue(decoded);
        }

        internal ActivationKey(DeactivationKey deactivationKey)
        {
            StringBuilder sb = new StringBuilder(this._length);

            sb.Append(PrefixField.Value);
            // The seed must supply exactly the 20 characters of cipher key and enciphered seed;
            // otherwise UpdateValue's length check throws ArgumentException.
            sb.Append(deactivationKey.GetActivationKeySeedValue());

            // Check digits are computed over the prefix plus the seed, so the built string passes
            // UpdateValue's own check-digit test.
            AppendCD(ref sb);

            UpdateValue(sb.ToString());

            // Assigned after UpdateValue succeeds so that the DeactivationKey property returns
            // this same object instead of building a new one.
            this._deactivationKey = deactivationKey;
        }

        internal ActivationKey(InstallCode installCode)
        {
            // A new random key is drawn on each call, so keys made from the same install code can
            // differ in characters 4–23; nothing is checked here and the fields are stored as
            // produced.
            String cipherKey = RandomString.Create(2);
            String ciphered = Cipher.Encipher(installCode.GetActivationKeySeedValue(), cipherKey);

            this._cipherKey = cipherKey;
            this._cipheredInstallCode = ciphered;
            this._installCode = installCode;
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// インストールコードを表現するライセンス識別子を取得する。
        /// </summary>
        public InstallCode InstallCode
        {
            get
            {
                // Created at most once under _Lock; concurrent callers receive the same instance.
                lock (this._Lock)
                {
                    if (this._installCode == null)
                    {
                        this._installCode = new InstallCode(this);
                    }

                    return this._installCode;
                }
            }
        }

        /// <summary>
        /// アンインストールコードを表現するライセンス識別子を取得する。
        /// </summary>
        public DeactivationKey DeactivationKey
        {
            get
            {
                lock (this._Lock)
                {
                    if (this._deactivationKey == null)
                    {
                        this._deactivationKey = new DeactivationKey(this);
                    }

                    return this._deactivationKey;
                }
            }
        }

        #endregion

        #region オーバーライドメソッド

        /// <summary>
        /// Builds the decoded layout with freshly computed check characters, then re-applies the
        /// position table to get the typed-in order.
        /// </summary>
        public override String ToString()
        {
            String decoded = this.GetDecodedValue();
            ActivationKeyTable table = new ActivationKeyTable();

            return table.Encode(decoded);
        }

        #endregion

        #region パブリックメソッド

        /// <summary>
        /// Only Timed product codes may get an expiration record; both the install code and its
        /// product code come from the lazily built InstallCode property.
        /// </summary>
        public LicenseExpiration Generate(DateTime expirationDate)
        {
            InstallCode installCode = this.InstallCode;
            ProductCode productCode = installCode.ProductCode;

            if (productCode.LicenseType != LicenseType.Timed)
            {
                throw new InvalidOperationException(
                    ActivationKeyException.LicenseTypeValueIsNotTimed);
            }

            // Any failure while formatting the three codes is rethrown as
            // InvalidOperationException with the original exception as the inner one.
            try
            {
                LicenseExpiration expiration = new LicenseExpiration();

                expiration.Edition = productCode.Edition;
                expiration.LicenseType = productCode.LicenseType;
                expiration.ProductCode = productCode.ToString(LicenseIdentifier._delimiter);
                expiration.InstallCode = installCode.ToString(LicenseIdentifier._delimiter);
                expiration.ActivationKey = this.ToString(LicenseIdentifier._delimiter);
                // The publication date is the day of generation with no time part; the expiration
                // date is stored exactly as passed.
                expiration.PublicationDate = DateTime.Today;
                expiration.ExpirationDate = expirationDate;

                return expiration;
            }
            catch (Exception cex)
            {
                throw new InvalidOperationException(
                    ActivationKeyException.ProductCodeValueInvalid, cex);
            }
        }

        #endregion

        #region パッケージプライベートメソッド

        /// <summary>
        /// Reverses the encipherment done in the InstallCode constructor, using the stored
        /// two-character key.
        /// </summary>
        internal string GetInstallCodeSeedValue()
        {
            return Cipher.Decipher(this._cipheredInstallCode, this._cipherKey);
        }

        /// <summary>
        /// Returns the cipher key followed by the enciphered seed, which are decoded characters
        /// 4–23 of this key.
        /// </summary>
        internal string GetDeactivationKeySeedValue()
        {
            StringBuilder sb = new StringBuilder(this._length);

            sb.Append(this._cipherKey);
            sb.Append(this._cipheredInstallCode);

            return sb.ToString();
        }

        #endregion

        #region プライベートメソッド

        /// <summary>
        /// The block widths drive both the ToString("-") grouping and the length checks; the guard
        /// throws if they ever stop summing to 26.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();

            this._Lock = new Object();
            this._cipherKey = String.Empty;
            this._cipheredInstallCode = String.Empty;
            this._deactivationKey = null;
            this._installCode = null;
            this._block = new int[]{ 4, 2, 5, 5, 5, 5 };
            this._length = this._block.Sum();

            if ((26) != this._length)
            {
                throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Decoded layout used by ToString: prefix, cipher key, enciphered seed, then two freshly
        /// computed check characters.
        /// </summary>
        private String GetDecodedValue()
        {
            StringBuilder sb = new StringBuilder(this._length);

            sb.Append(PrefixField.Value);
            sb.Append(this._cipherKey);
            sb.Append(this._cipheredInstallCode);

            this.AppendCD(ref sb);

            return sb.ToString();
        }

        /// <summary>
        /// Shared by the parsing constructor and the DeactivationKey constructor; every check runs
        /// before anything is assigned, so on any exception the existing field values stay
        /// unchanged.
        /// </summary>
        private void UpdateValue(String decodedActivationKey)
        {
            if (decodedActivationKey == null)
            {
                throw new ArgumentNullException("activationKey", ActivationKeyException.ActivationKeyArgumentValueNull);
            }

            if (decodedActivationKey.Length != this._length)
            {
                throw new ArgumentException(
                    ActivationKeyException.ActivationKeyArgumentValueInvalidLength,
                    "activationKey");
            }

            CharTable chtable = new CharTable();

            if (!chtable.IsMatch(decodedActivationKey))
            {
                throw new FormatException(
                    ActivationKeyException.ActivationKeyArgumentValueContainsInvalidCharacters);
            }

            if (decodedActivationKey.Substring(0, 4) != PrefixField.Value)
            {
                throw new FormatException(
                    ActivationKeyException.ActivationKeyArgumentValueContainsInvalidCharacters);
            }

            string cipherKey = decodedActivationKey.Substring(CipherKeyField.KeyIndex, CipherKeyField.KeyLength);
            string ciphered = decodedActivationKey.Substring(CipheredInstallCodeField.KeyIndex, CipheredInstallCodeField.KeyLength);

            // A check-digit mismatch is reported as OverflowException, the exception type listed
            // for it on the public constructor.
            if (!this.ValidateCD(decodedActivationKey))
            {
                throw new OverflowException(
                    SoftwareKeyException.CheckDigitsNotEqual);
            }

            // Both fields are assigned inside the same lock that the lazy properties use.
            lock (this._Lock)
            {
                this._cipherKey = cipherKey;
                this._cipheredInstallCode = ciphered;
            }
        }

        #endregion
    }
}
