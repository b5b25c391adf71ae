/*
 * Holds one variable value as read by the calculators: the reference kind, the variable number,
 * the value text and an input length. Each setter raises a change notification through the base
 * only when the new value differs from the stored one. Clone makes an independent copy and clones
 * the number as well.
 */
using System.Xml.Serialization;

using TELRIVIA.MLV5.Common.Variable.Data;


namespace TELRIVIA.MLV5.Common.Variable
{
    /// <summary>
    /// 変数の値の情報を扱うクラスです。
    /// </summary>
    public class VariableValueItem : MLDataBase
    {
        #region クラス変数
        /// <summary>
        /// 変数参照単位
        /// </summary>
        private EnumVariableReference m_eReference;
        /// <summary>
        /// 変数番号
        /// </summary>
        private VariableNumber m_oNumber = new VariableNumber();
        /// <summary>
        /// 変数の値
        /// </summary>
        private string m_sValue = string.Empty;
        /// <summary>
        /// 入力文字長 (撹拌整列印刷のシールに使用します)
        /// </summary>
        private int m_nInputLength;
        /// <summary>
        /// テキスト変数入力時の文字列 (表示)
        /// </summary>
        private string m_sInputValue = string.Empty;
        #endregion

        #region Public プロパティ

        /// <summary>
        /// 変数参照単位を設定もしくは取得を行います。
        /// </summary>
        public EnumVariableReference Reference
        {
            get { return this.m_eReference; }
            set
            {
                // Enum values compare by value, so setting the same kind again raises no
                // notification.
                if (value != this.m_eReference)
                {
                    this.m_eReference = value;
                    NotifyPropertyChanged("Reference");
                }
            }
        }

        /// <summary>
        /// 変数番号を設定もしくは取得を行います。
        /// </summary>
        public VariableNumber Number
        {
            get { return this.m_oNumber; }
            set
            {
                // Only a value that differs from the stored number is assigned and notified.
                if (value != this.m_oNumber)
                {
                    this.m_oNumber = value;
                    NotifyPropertyChanged("Number");
                }
            }
        }

        /// <summary>
        /// 変数の値を設定もしくは取得を行います。
        /// </summary>
        public string Value
        {
            get { return this.m_sValue; }
            set
            {
                // Strings compare by content, so assigning an equal string raises no notification;
                // null is accepted and stored.
                if (value != this.m_sValue)
                {
                    this.m_sValue = value;
                    NotifyPropertyChanged("Value");
                }
            }
        }

        /// <summary>
        /// 入力文字長を設定もしくは取得を行います。
        /// </summary>
        public int InputLength
        {
            get { return this.m_nInputLength; }
            set
            {
                if (value != this.m_nInputLength)
                {
                    // Stored as given; no range is enforced, so zero and negative lengths are kept
                    // as they are.
                    this.m_nInputLength = value;
                    NotifyPropertyChanged("InputLength");
                }
            }
        }
        #endregion

        #region Public メソッド

        /// <summary>
        /// クローンの作成を行います。
        /// </summary>
        /// <returns>複製したオブジェクト</returns>
        public override object Clone()
        {
            // The scalar fields are copied through the property setters of the new object.
            VariableValueItem oVariableValueItem = new VariableValueItem()
            {
                Reference = this.Reference,
                Value = this.Value,
                InputLength = this.InputLength
            };

            // The number is cloned rather than shared, so editing the copy's number leaves the
            // original unchanged; a null Number stays null.
            if (this.Number != null)
            {
                oVariableValueItem.Number = this.Number.Clone() as VariableNumber;
            }
            else
            {
                oVariableValueItem.Number = null;
            }

            return oVariableValueItem;
        }

        #endregion

    }
}
