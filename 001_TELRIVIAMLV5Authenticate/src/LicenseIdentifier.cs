/*
 * Base class for hyphen-grouped license codes. The derived Initialize, which this constructor
 * calls, sets the total length and the block widths. ToString("-") then splits the derived
 * ToString output into those blocks. AppendCD and ValidateCD add and check the two trailing check
 * characters.
 */
using System;
using System.Linq;
using System.Text;
using TELRIVIA.MLV5.Authenticate.Keys;

namespace TELRIVIA.MLV5.Authenticate
{
    /// <summary>
    /// 文字列をハイフンの区切りで表現したオブジェクトの基底クラス。
    /// </summary>
    public abstract class LicenseIdentifier
    {
        protected int _length;
        protected int[] _block;

        protected const String _delimiter = "-";

        #region コンストラクタ

        public LicenseIdentifier()
        {
            this.Initialize();
        }

        #endregion

        #region パブリックメソッド

        /// <summary>
        /// Only "-" is accepted; any other format throws FormatException. For widths 4,2,5,5,5,5, a
        /// 26-character string becomes six groups joined by five hyphens.
        /// </summary>
        public String ToString(String format)
        {
            if (format != LicenseIdentifier._delimiter)
            {
                throw new FormatException();
            }

            String str = this.ToString();

            lock (this._block.SyncRoot)
            {
                int pos = 0;
                StringBuilder sb = new StringBuilder(this._length + this._block.Length - 1);

                foreach (int width in this._block)
                {
                    if (pos > 0)
                    {
                        sb.Append(LicenseIdentifier._delimiter);
                    }

                    String block = str.Substring(pos, width);

                    sb.Append(block);

                    pos += width;
                }

                return sb.ToString();
            }
        }

        #endregion

        #region プロテクトメソッド

        protected virtual void Initialize()
        {
        }

        /// <summary>
        /// The second check character is computed over the data plus the first check character, so
        /// the order of the two appends matters.
        /// </summary>
        protected virtual void AppendCD(ref StringBuilder sb)
        {
            sb.Append(Modulus33.Weight3(sb.ToString()));
            sb.Append(Modulus33.Weight2(sb.ToString()));
        }

        protected virtual bool ValidateCD(String data)
        {
            if (data.Length < 3)
            {
                return false;
            }

            // Mirrors AppendCD by treating the last two characters as the check pair: weight 3
            // over all but the last two, and weight 2 over all but the last one.
            String cd = Modulus33.Weight3(data.Substring(0, data.Length - 2)) + Modulus33.Weight2(data.Substring(0, data.Length - 1));

            return data.EndsWith(cd);
        }

        #endregion

        #region 抽象メソッド

        public abstract override String ToString();

        #endregion
    }
}
