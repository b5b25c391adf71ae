/*
 * Describes one token of a parsed calculation expression: its text, its precedence, its token
 * class, a key naming the input or variable it refers to, and start and end positions for the part
 * of that value it uses. Setters notify only when the value changes. Clone copies every member and
 * deep-copies a VariableNumber key. Compare orders operators by token text first, then by
 * precedence.
 */
using System;
using System.Collections.Generic;

using TELRIVIA.MLV5.Common.Variable.Data;


namespace TELRIVIA.MLV5.Common.Input.Data
{
    /// <summary>
    /// 演算子情報を格納するデータクラスです。
    /// </summary>
    [Serializable]
    public class MLCalculateOperator : MLDataBase, IComparer<Object>
    {
        private String m_sToken;

        #region プロパティ

        /// <summary>
        /// 演算子
        /// </summary>
        public String Token
        {
            get { return m_sToken; }
            set
            {
                if (value != m_sToken)
                {
                    m_sToken = value;
                    NotifyPropertyChanged("Token");
                }
            }
        }

        private EnumPrecedence m_ePrecedenceLevel;

        /// <summary>
        /// 演算子の優先順位
        /// </summary>
        public EnumPrecedence PrecedenceLevel
        {
            get { return m_ePrecedenceLevel; }
            set
            {
                if (value != m_ePrecedenceLevel)
                {
                    m_ePrecedenceLevel = value;
                    NotifyPropertyChanged("PrecedenceLevel");
                }
            }
        }

        private EnumTokenClass m_eTokenClass;

        /// <summary>
        /// 演算子の種類
        /// </summary>
        public EnumTokenClass TokenClass
        {
            get { return m_eTokenClass; }
            set
            {
                if (value != m_eTokenClass)
                {
                    m_eTokenClass = value;
                    NotifyPropertyChanged("TokenClass");
                }
            }
        }

        /// <summary>
        /// The key is either an input ObjectID string or a VariableNumber, and ExpressionSettings
        /// treats only string keys as inputs. In XML the two forms are told apart by element name,
        /// ObjectID or VariableNumber.
        /// </summary>
        private Object m_oKey;

        /// <summary>
        /// 演算子のキー
        /// </summary>
        [System.Xml.Serialization.XmlElement(ElementName = "ObjectID", Type = typeof(String))]
        [System.Xml.Serialization.XmlElement(Namespace = "TELRIVIA.MLV5.Common.Variable.Data", ElementName = "VariableNumber", Type = typeof(VariableNumber))]
        public Object Key
        {
            get { return m_oKey; }
            set
            {
                if (value != m_oKey)
                {
                    m_oKey = value;
                    NotifyPropertyChanged("Key");
                }
            }
        }

        /// <summary>
        /// SPos and EPos are inclusive positions into the referenced value. ExpressionSettings
        /// slices EPos - SPos + 1 units starting at SPos and writes both values into a variable
        /// token as [name,SPos,EPos].
        /// </summary>
        private int m_nSPos;

        /// <summary>
        /// 開始位置
        /// </summary>
        public int SPos
        {
            get { return m_nSPos; }
            set
            {
                if (value != m_nSPos)
                {
                    m_nSPos = value;
                    NotifyPropertyChanged("SPos");
                }
            }
        }

        private int m_nEPos;

        /// <summary>
        /// 終了位置
        /// </summary>
        public int EPos
        {
            get { return m_nEPos; }
            set
            {
                if (value != m_nEPos)
                {
                    m_nEPos = value;
                    NotifyPropertyChanged("EPos");
                }
            }
        }

        #endregion

        /// <summary>
        /// オブジェクトの複製を作成する
        /// </summary>
        /// <returns>複製されたオブジェクト</returns>
        public override Object Clone()
        {
            MLCalculateOperator oClone = new MLCalculateOperator()
            {
                Token = this.Token,
                PrecedenceLevel = this.PrecedenceLevel,
                TokenClass = this.TokenClass,
                SPos = this.SPos,
                EPos = this.EPos
            };

            // A string key is shared as is, which is enough because strings are immutable. A
            // VariableNumber is cloned so the copy owns its key, and any other key type, or null,
            // becomes null.
            if (this.Key is string)
            {
                oClone.Key = this.Key;
            }
            else if (this.Key is VariableNumber)
            {
                oClone.Key = (this.Key as VariableNumber).Clone() as VariableNumber;
            }
            else
            {
                oClone.Key = null;
            }

            return oClone;
        }

        #region IComparerの実装

        // Token、PrecedenceLevel フィールドに大して独自の比較ルールを定義する

        /// <summary>
        /// 二つの演算子を比較する
        /// </summary>
        public int Compare(Object x, Object y)
        {
            // Both arguments must be MLCalculateOperator instances or the casts throw, and x must
            // have a non-null Token. Tokens are compared with String.CompareTo, which is
            // culture-sensitive, and only equal tokens fall through to the precedence test.
            MLCalculateOperator xx = (MLCalculateOperator)x;
            MLCalculateOperator yy = (MLCalculateOperator)y;

            // Tokenで比較

            // 負数、正数、両者が等しければゼロを返す
            if (xx.Token.CompareTo(yy.Token) > 0)
            {
                return 1;
            }
            else if (xx.Token.CompareTo(yy.Token) < 0)
            {
                return -1;
            }

            // 演算子の優先順位で比較
            if (xx.PrecedenceLevel > yy.PrecedenceLevel)
            {
                // Precedence is compared by the enum's underlying numeric value. Two operators
                // with the same token, where x has the lower PrecedenceLevel, give -1.
                return 1;
            }
            else if (xx.PrecedenceLevel < yy.PrecedenceLevel)
            {
                return -1;
            }

            return 0;
        }
        #endregion
    }
}
