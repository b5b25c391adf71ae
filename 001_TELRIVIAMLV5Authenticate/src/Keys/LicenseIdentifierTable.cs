using System;

namespace TELRIVIA.MLV5.Authenticate.Keys
{
    /// <summary>
    /// Scramble order of a licence identifier. Character i of the encoded (shown) string is
    /// character _index[i] of the plain string; Decode puts each one back.
    /// </summary>
    internal abstract class LicenseIdentifierTable
    {
        protected int[] _index;

        protected LicenseIdentifierTable()
        {
            Initialize();
        }

        protected abstract void Initialize();

        public String Encode(String plain)
        {
            CheckLength(plain);

            char[] encoded = new char[_index.Length];

            for (int i = 0; i < _index.Length; i++)
            {
                encoded[i] = plain[_index[i]];
            }

            return new String(encoded);
        }

        public String Decode(String encoded)
        {
            CheckLength(encoded);

            char[] plain = new char[_index.Length];

            for (int i = 0; i < _index.Length; i++)
            {
                plain[_index[i]] = encoded[i];
            }

            return new String(plain);
        }

        private void CheckLength(String value)
        {
            if (value == null || value.Length != _index.Length)
            {
                throw new ArgumentException(null, nameof(value));
            }
        }
    }
}
