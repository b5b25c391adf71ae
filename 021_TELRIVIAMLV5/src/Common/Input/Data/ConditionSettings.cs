/*
 * Keeps a validation condition in two forms, a text Expression and a parsed list of calculate
 * operators, and converts between them. CreateOperators hands CompareType, Expression and the
 * caller's items to a condition object built by CreateMLCondition, and stores the operator list it
 * returns, or null on failure. CreateExpression goes the other way: it joins the operator tokens
 * back into Expression and rewrites variable tokens with the current item names. Each conversion
 * has one overload for Input lists and one for VariableItem lists, which differ only in the key
 * used to match an item.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Linq;

using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;

namespace TELRIVIA.MLV5.Common.Input.Data
{
    /// <summary>
    /// 条件指定用設定クラス
    /// </summary>
    [Serializable]
    public class ConditionSettings : MLDataBase
    {
        #region メンバ変数

        /// <summary>比較タイプ</summary>
        EnumCompareType m_eCompareType;

        /// <summary>式</summary>
        string m_sExpression = string.Empty;

        /// <summary>オペレータリスト</summary>
        ArrayOfMLCalculateOperator m_oOperators = new ArrayOfMLCalculateOperator();

        #endregion

        #region プロパティ

        /// <summary>
        /// 比較タイプ
        /// </summary>
        public EnumCompareType CompareType
        {
            get
            {
                return m_eCompareType;
            }
            set
            {
                if (value != m_eCompareType)
                {
                    m_eCompareType = value;
                    NotifyPropertyChanged("CompareType");
                }
            }
        }

        /// <summary>
        /// 式
        /// </summary>
        public string Expression
        {
            get
            {
                return m_sExpression;
            }
            set
            {
                if (value != m_sExpression)
                {
                    m_sExpression = value;
                    NotifyPropertyChanged("Expression");
                }
            }
        }

        /// <summary>
        /// オペレータリスト
        /// </summary>
        public ArrayOfMLCalculateOperator Operators
        {
            get
            {
                return m_oOperators;
            }
            set
            {
                // The comparison is by reference, so assigning a different list with identical
                // contents still raises a notification.
                if (value != m_oOperators)
                {
                    m_oOperators = value;
                    NotifyPropertyChanged("Operators");
                }
            }
        }

        #endregion

        #region オーバーライドメソッド

        /// <summary>
        /// クローンを生成します。
        /// </summary>
        /// <returns>クローンによって作られたオブジェクト</returns>
        public override object Clone()
        {
            // Scalar values are copied through the setters and the operator list through its own
            // Clone, so the copy holds a separate list object; a null list stays null.
            ConditionSettings oSerial = new ConditionSettings()
            {
                CompareType = this.CompareType,
                Expression = this.Expression,
            };
            if(Operators != null)
            {
                oSerial.Operators = Operators.Clone() as ArrayOfMLCalculateOperator;
            }
            else
            {
                oSerial.Operators = null;
            }
            return oSerial;
        }
        #endregion

        #region オペレータ作成
        /// <summary>
        /// MLConditionInputを作成します。
        /// </summary>
        /// <param name="oInputs">入力情報</param>
        /// <param name="sCodePageName">変換に使用するコードページの名称</param>
        /// <returns>MLConditionInpu</returns>
        public MLConditionInput CreateMLCondition(List<Input> oInputs, string sCodePageName)
        {
            // The condition object is built from CompareType and Expression as they are at call
            // time, so both must be set before asking it for operators.
            MLConditionInput oCondition = new MLConditionInput(CompareType, Expression, oInputs, sCodePageName);

            return oCondition;
        }

        /// <summary>
        /// MLConditionVariableを作成します。
        /// </summary>
        /// <param name="oInputs">入力情報</param>
        /// <param name="sCodePageName">変換に使用するコードページの名称</param>
        /// <returns>MLConditionInpu</returns>
        public MLConditionVariable CreateMLCondition(List<VariableItem> oVariables, string sCodePageName)
        {
            MLConditionVariable oCondition = new MLConditionVariable(CompareType, Expression, oVariables, sCodePageName);

            return oCondition;
        }

        /// <summary>
        /// オペレータを作成します。
        /// </summary>
        /// <param name="oInputs">入力情報</param>
        /// <param name="sCodePageName">変換に使用するコードページの名称</param>
        /// <param name="sError">エラー内容</param>
        /// <returns>結果</returns>
        public bool CreateOperators(List<Input> oInputs, string sCodePageName, out string sError)
        {
            // This value is only a starting point; GetOperators assigns sError through its own out
            // parameter, and that is what the caller receives.
            sError = string.Empty;

            ArrayOfMLCalculateOperator oOperator;
            // On success the parsed list replaces Operators; on failure Operators is set to null,
            // so a failed parse discards any earlier list.
            if(CreateMLCondition(oInputs, sCodePageName).GetOperators(out oOperator, out sError))
            {
                this.Operators = oOperator;
                return true;
            }
            this.Operators = null;
            return false;
        }

        /// <summary>
        /// オペレータを作成します。
        /// </summary>
        /// <param name="oInputs">入力情報</param>
        /// <param name="sCodePageName">変換に使用するコードページの名称</param>
        /// <param name="sError">エラー内容</param>
        /// <returns>結果</returns>
        public bool CreateOperators(List<VariableItem> oVariables, string sCodePageName, out string sError)
        {
            sError = string.Empty;

            ArrayOfMLCalculateOperator oOperator;
            // Same flow as the Input overload, with the VariableItem list passed to the
            // variable-based condition object.
            if(CreateMLCondition(oVariables, sCodePageName).GetOperators(out oOperator, out sError))
            {
                this.Operators = oOperator;
                return true;
            }
            this.Operators = null;
            return false;
        }
        #endregion

        #region 式作成
        /// <summary>
        /// 式を作成します。
        /// </summary>
        /// <param name="oInputs">入力情報</param>
        public void CreateExpression(List<Input> oInputs)
        {
            // A null Operators list yields an empty Expression and does not keep the old text.
            string sExpression = string.Empty;
            if (Operators != null)
            {
                StringBuilder oSB = new StringBuilder();
                foreach (MLCalculateOperator oOperator in Operators)
                {
                    // Tokens are joined with single spaces; this check keeps a space from being
                    // put in front of the first token.
                    if (oSB.Length > 0)
                    {
                        oSB.Append(" ");
                    }

                    // Only variable tokens are rewritten; tokens of every other class are appended
                    // unchanged.
                    if (oOperator.TokenClass == EnumTokenClass.VARIABLE)
                    {
                        // Inputs are matched on ObjectID against the operator's Key, and the loop
                        // below keeps the last matching name, so with duplicate IDs the later item
                        // wins.
                        IEnumerable<string> oNames = from oItem in oInputs
                                                     where oItem.ObjectID.Equals(oOperator.Key)
                                                     select oItem.Name;
                        string sName = string.Empty;
                        foreach (string s in oNames)
                        {
                            sName = s;
                        }
                        // When no input matches, or the matching name is empty, the existing token
                        // is kept. Otherwise the token becomes the name plus start and end
                        // positions; for example, name Price with SPos 1 and EPos 3 gives
                        // [Price,1,3]. The operator object itself is changed, so Operators keeps
                        // the new text.
                        if (!string.IsNullOrEmpty(sName))
                        {
                            oOperator.Token = string.Format("[{0},{1},{2}]", sName, oOperator.SPos, oOperator.EPos);
                        }
                    }

                    oSB.Append(oOperator.Token);
                }
                // For example, tokens A, > and 10, where A is a variable matched to Price at
                // positions 1 to 3, produce "[Price,1,3] > 10".
                sExpression = oSB.ToString();
            }
            // Assigning through the property raises a notification only if the rebuilt text
            // differs from the current Expression.
            this.Expression = sExpression;
        }

        /// <summary>
        /// 式を作成します。
        /// </summary>
        /// <param name="oInputs">入力情報</param>
        public void CreateExpression(List<VariableItem> oVariables)
        {
            string sExpression = string.Empty;
            if (Operators != null)
            {
                StringBuilder oSB = new StringBuilder();
                foreach (MLCalculateOperator oOperator in Operators)
                {
                    if (oSB.Length > 0)
                    {
                        oSB.Append(" ");
                    }

                    if (oOperator.TokenClass == EnumTokenClass.VARIABLE)
                    {
                        // Variables are matched on Number against Key; as in the Input overload,
                        // the last match supplies the name, and a missing or empty name keeps the
                        // token as it was.
                        IEnumerable<string> oNames = from oItem in oVariables
                                                     where oItem.Number.Equals(oOperator.Key)
                                                     select oItem.Name;
                        string sName = string.Empty;
                        foreach (string s in oNames)
                        {
                            sName = s;
                        }
                        if (!string.IsNullOrEmpty(sName))
                        {
                            oOperator.Token = string.Format("[{0},{1},{2}]", sName, oOperator.SPos, oOperator.EPos);
                        }
                    }

                    oSB.Append(oOperator.Token);
                }
                sExpression = oSB.ToString();
            }
            this.Expression = sExpression;
        }
        #endregion

    }
}
