/*
 * Parses, checks and produces a 28-character deactivation key that carries an enciphered
 * activation-key seed. Typed input goes through the public constructor, which removes hyphens and
 * checks length and characters. The position table then unscrambles the characters, and
 * UpdateValue checks the "MLDK" header and check digits before storing the two-character cipher
 * key and the 20-character ciphered seed. The internal constructor works the other way: it
 * enciphers a seed taken from an ActivationKey under a random cipher key, and ToString reassembles
 * header, fields and check digits and scrambles them with the same table.
 * GetActivationKeySeedValue and the lazy ActivationKey property turn the stored pair back into an
 * activation key.
 */
using System;
using System.Linq;
using System.Text;
using TELRIVIA.MLV5.Authenticate.Keys;
using TELRIVIA.MLV5.Authenticate.Resources;

namespace TELRIVIA.MLV5.Authenticate
{
    /// <summary>
    /// 無効化キーを提供します。
    /// 
    /// <para>無効化キーは、正式版ライセンスキー（製品認証キー）を生成する際に、基となる情報を含んでいます。</para>
    /// 
    /// <para>
    /// 無効化キーには「ＭＡＲＴレーベルプリンタ ライセンス解除キー」のヘッダー、
    /// ライセンスキーが作成された際の入力情報、
    /// および入力情報の有効性を証明するチェック値を含んでいます。
    /// </para>
    /// 
    /// <para>並行処理について：
    /// このオブジェクトは、複数の異なるスレッドから、同時に呼び出されても安全です。
    /// ただし、オブジェクト内部のインスタンスを使用する場合は、個別の排他制御が必須です \(_ _)/
    /// </para>
    /// </summary>
    public sealed class DeactivationKey : LicenseIdentifier
    {
        /// <summary>
        /// Holds the position table that ToString encodes with and the public constructor decodes
        /// with. The 28 entries of _index hold each of 0 to 27 exactly once, so reordering moves
        /// characters without dropping or duplicating any. The first four entries are 0 to 3, so
        /// the header keeps its place.
        /// </summary>
        private class DeactivationKeyTable : LicenseIdentifierTable
        {
            protected override void Initialize()
            {
                // (0 1 2 3) Header          : "MLDK"
                // (4 5) Cipher              : (??)
                // (6 ～ 25) Protected data  : (??)
                // (26 27) Check digits      : (CD)

                //      0   1   2   3   4   5   6   7
                // 0    A   B   C   D   E   F   G   H
                // 1    I   J   K   L   M   N   O   P
                // 2    Q   R   S   T   U   V   W   X
                // 3    Y   Z   2   3   4   5   6   7
                _index = new int[]
                {
                     0,  1,  2,  3, 26, 11, 20, 14,
                    27, 16, 12, 10,  6,  8, 13, 18,
                     5, 25,  4, 21, 24,  9, 23, 22,
                    15,  7, 19, 17
                };
            }
        }

        /// <summary>
        /// Layout of the decoded key: header at 0–3, cipher key at 4–5, ciphered seed at 6–25 and
        /// check digits at 26–27. That is 4 + 2 + 20 + 2 = 28 characters, the value Initialize
        /// requires of _length.
        /// </summary>
        private class PrefixField
        {
            public const int KeyIndex = 0;
            public const int KeyLength = 4;
            public const String Value = "MLDK";
        }

        private class CipherKeyField
        {
            public const int KeyIndex = 4;
            public const int KeyLength = 2;
        }

        private class CipheredActivationKeyField
        {
            public const int KeyIndex = 6;
            public const int KeyLength = 20;
        }

        private class CheckDigitsField
        {
            public const int KeyIndex = 26;
            public const int KeyLength = 2;
        }

        /// <summary>
        /// Guards the lazy ActivationKey property and the field writes in UpdateValue. It is
        /// created in Initialize, not in the constructors.
        /// </summary>
        private Object _Lock;

        /// <summary>
        /// Two-character key used both to encipher the seed in the internal constructor and to
        /// decipher it in GetActivationKeySeedValue.
        /// </summary>
        private String _cipherKey;
        private String _cipheredActivationKey;
        /// <summary>
        /// Cached activation key, set by the internal constructor or created on first use by the
        /// property.
        /// </summary>
        private ActivationKey _activationKey;

        /// <summary>
        /// ますが作成した無効化キーを指定して、<see cref="DeactivationKey"/> クラスの新しいインスタンスを生成します。
        /// </summary>
        /// <param name="deactivationKey">ますが作成したライセンスキー</param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="deactivationKey"/> が null 参照です。
        /// </exception>
        /// <exception cref="ArgumentException">
        /// <paramref name="deactivationKey"/> の長さが不正です。
        /// </exception>
        /// <exception cref="FormatException">
        /// <paramref name="deactivationKey"/> に含まれる文字が不正です。
        /// </exception>
        public DeactivationKey(String deactivationKey)
        {
            String key = deactivationKey;

            if (key == null)
            {
                throw new ArgumentNullException("deactivationKey", DeactivationKeyException.DeactivationKeyArgumentValueNull);
            }

            // A 28-character key typed with five hyphens is 33 characters here and 28 afterwards.
            // Any other length after removal is rejected next.
            key = key.Replace("-", String.Empty);

            if (key.Length != _length)
            {
                throw new ArgumentException("deactivationKey", DeactivationKeyException.DeactivationKeyArgumentValueInvalidLength);
            }

            CharTable table = new CharTable();
            // Bad characters are rejected before decoding, so Decode only ever sees the accepted
            // alphabet.
            if (!table.IsMatch(key))
            {
                throw new FormatException(DeactivationKeyException.DeactivationKeyArgumentValueContainsInvalidCharacters);
            }

            DeactivationKeyTable key_table = new DeactivationKeyTable();
            // Undoes the position scrambling so the header, fields and check digits sit at the
            // fixed offsets UpdateValue reads.
            String decoded_key = key_table.Decode(key);

            // If the header or check digits are wrong, the exception leaves the constructor and no
            // instance is produced.
            UpdateValue(decoded_key);

            return;
        }

        internal DeactivationKey(ActivationKey activationKey)
        {
            // Each call draws a new random cipher key, so the stored fields differ from call to
            // call even for the same activation key.
            String cipher_key = RandomString.Create(CipherKeyField.KeyLength);
            String ciphered_activation_key = Cipher.Encipher(activationKey.GetDeactivationKeySeedValue(), cipher_key);

            _cipherKey = cipher_key;
            _cipheredActivationKey = ciphered_activation_key;
            // Keeping the source means the ActivationKey property returns this object instead of
            // building a new one from the key.
            _activationKey = activationKey;

            return;
        }

        /// <summary>
        /// 現在のオブジェクトを表す文字列を返します。
        /// </summary>
        /// <returns>現在のオブジェクトを表す文字列</returns>
        public override String ToString()
        {
            // Builds the 28-character decoded form from the current fields, with check digits
            // recomputed rather than stored.
            String key = GetDecodedValue();

            DeactivationKeyTable table = new DeactivationKeyTable();
            // Scrambles with the same table the public constructor decodes with, so the returned
            // text is in the form that constructor accepts.
            String encoded_key = table.Encode(key);

            return (encoded_key);
        }

        /// <summary>
        /// このインスタンスが作成した製品認証キーを取得します。
        /// </summary>
        /// <returns>
        /// このインスタンスが作成した製品認証キー
        /// </returns>
        public ActivationKey ActivationKey
        {
            get
            {
                // Creates the key lazily under the lock, so concurrent first callers share one
                // instance. The ActivationKey constructor receives this object and works from it.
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

        internal String GetActivationKeySeedValue()
        {
            // Reverses the encipherment done in the internal constructor, using the cipher key
            // stored alongside the ciphered text.
            String activation_key = Cipher.Decipher(_cipheredActivationKey, _cipherKey);

            return (activation_key);
        }

        protected override void Initialize()
        {
            base.Initialize();

            _Lock = new Object();

            _cipherKey = String.Empty;
            _cipheredActivationKey = String.Empty;
            _activationKey = null;

            // The _block values must add up to 28, the sum of the field lengths. The check below
            // throws InvalidOperationException if an edit changes the total, so the layout and
            // _length cannot drift apart.
            _block = new Int32[] { 4, 4, 5, 5, 5, 5 };
            _length = _block.Sum();

            if (28 != _length)
            {
                throw (new InvalidOperationException());
            }

            return;
        }

        private String GetDecodedValue()
        {
            StringBuilder builder = new StringBuilder(_length);

            builder.Append(PrefixField.Value);
            builder.Append(_cipherKey);
            builder.Append(_cipheredActivationKey);

            // AppendCD adds the check digits after the 26 characters already in the builder.
            // ValidateCD checks those same digits when the text comes back through UpdateValue.
            AppendCD(ref builder);

            return (builder.ToString());
        }

        private void UpdateValue(String decodedDeactivationKey)
        {
            if (decodedDeactivationKey == null)
            {
                throw new ArgumentNullException("deactivationKey", DeactivationKeyException.DeactivationKeyArgumentValueNull);
            }

            if (decodedDeactivationKey.Length != _length)
            {
                throw new ArgumentException("deactivationKey", DeactivationKeyException.DeactivationKeyArgumentValueInvalidLength);
            }

            CharTable table = new CharTable();
            if (!table.IsMatch(decodedDeactivationKey))
            {
                throw new FormatException(DeactivationKeyException.DeactivationKeyArgumentValueContainsInvalidCharacters);
            }

            //      0   1   2   3   4   5   6   7
            // 0    A   B   C   D   E   F   G   H
            // 1    I   J   K   L   M   N   O   P
            // 2    Q   R   S   T   U   V   W   X
            // 3    Y   Z   2   3   4   5   6   7

            String prefix_key = decodedDeactivationKey.Substring(PrefixField.KeyIndex, PrefixField.KeyLength);
            String cipher_key = decodedDeactivationKey.Substring(CipherKeyField.KeyIndex, CipherKeyField.KeyLength);
            String ciphered_activation_key = decodedDeactivationKey.Substring(CipheredActivationKeyField.KeyIndex, CipheredActivationKeyField.KeyLength);

            // A correct length and alphabet are not enough. The header must read "MLDK", and a
            // wrong header is reported as a character format error.
            if (prefix_key != PrefixField.Value)
            {
                throw new FormatException(DeactivationKeyException.DeactivationKeyArgumentValueContainsInvalidCharacters);
            }

            // A check-digit mismatch surfaces as OverflowException, not FormatException, so
            // callers catching only FormatException will not see it.
            if (!ValidateCD(decodedDeactivationKey))
            {
                throw new OverflowException(SoftwareKeyException.CheckDigitsNotEqual);
            }

            // The fields change only after every check has passed, so a rejected key leaves them
            // at the values Initialize set.
            lock (_Lock)
            {
                _cipherKey = cipher_key;
                _cipheredActivationKey = ciphered_activation_key;
            }

            return;
        }
    }
}
