/*
 * Holds a calculation expression for an input, both as text and as a parsed list of operators, and
 * converts between the two forms. CreateOperators parses the current Expression through an
 * MLCalculateInput or MLCalculateVariable built by CreateMLCalculate and stores the result in
 * Operators. CreateExpression goes the other way: it rebuilds Expression from Operators, renaming
 * variable tokens after the current input or variable names. Each of these methods has one
 * overload for inputs matched by ObjectID and one for variables matched by Number.
 * CanCalculatePrintNumber checks that every input the operators refer to has exactly one value
 * whose sliced part parses as a quantity, and it also holds the print-count input to the range 1
 * to 999999.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using TELRIVIA.MLV5.Common.Variable.Data;
using TELRIVIA.MLV5.Common.Variable;


namespace TELRIVIA.MLV5.Common.Input.Data
{
    /// <summary>
    /// 演算用の入力設定情報を格納するデータクラスです。
    /// </summary>
    [Serializable]
    public class ExpressionSettings : MLDataBase
    {
		public ExpressionSettings()
            : base()
        {
        }

        private String m_sExpression = String.Empty;

        /// <summary>
        /// 演算式
        /// </summary>
        public String Expression
        {
            get { return m_sExpression; }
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
        /// Starts empty rather than null. CreateOperators sets it to null when parsing fails, and
        /// the other methods treat null as having no operators.
        /// </summary>
        private ArrayOfMLCalculateOperator m_oOperators = new ArrayOfMLCalculateOperator();

        /// <summary>
        /// 演算式を演算子に分解したリスト
        /// </summary>
        public ArrayOfMLCalculateOperator Operators
        {
            get { return m_oOperators; }
            set
            {
                if (value != m_oOperators)
                {
                    m_oOperators = value;
                    NotifyPropertyChanged("Operators");
                }
            }
        }

        /// <summary>
        /// オブジェクトの複製を作成する
        /// </summary>
        /// <returns>複製されたオブジェクト</returns>
        public override Object Clone()
        {
            ExpressionSettings oClone = new ExpressionSettings()
            {
                Expression = this.Expression
            };

            if (this.Operators != null)
            {
                oClone.Operators = this.Operators.Clone() as ArrayOfMLCalculateOperator;
            }
            else
            {
                oClone.Operators = null;
            }

            return oClone;
        }

        /// <summary>
        /// 式のインスタンスを作成する
        /// </summary>
        public MLCalculateInput CreateMLCalculate(List<Input> oInputs, String sCodePageName, Boolean bEnableVer6Func)
        {
            // Each call builds a new calculator from the current Expression text, so any change to
            // Expression since the last call is picked up.
            return new MLCalculateInput(m_sExpression, oInputs, sCodePageName, bEnableVer6Func);
        }

        /// <summary>
        /// 式のインスタンスを作成する
        /// </summary>
        public MLCalculateVariable CreateMLCalculate(List<VariableItem> oVariables, String sCodePageName, Boolean bEnableVer6Func)
        {
            // This overload differs from the one above only in the calculator type it builds.
            return new MLCalculateVariable(m_sExpression, oVariables, sCodePageName, bEnableVer6Func);
        }

        /// <summary>
        /// 演算子リストを作成する
        /// </summary>
        public Boolean CreateOperators(List<Input> oInputs, String sCodePageName, Boolean bEnableVer6Func, out String sError)
        {
            sError = string.Empty;
            ArrayOfMLCalculateOperator oOperators;

            // On failure Operators is cleared to null instead of keeping the previous list, so a
            // later CreateExpression yields an empty Expression. sError carries the message from
            // GetOperators.
            if (CreateMLCalculate(oInputs, sCodePageName, bEnableVer6Func).GetOperators(out oOperators, out sError) == false)
            {
                Operators = null;
                return false;
            }

            // Assigning through the property raises a change notification when the new list is a
            // different object.
            Operators = oOperators;
            return true;
        }

        /// <summary>
        /// 演算子リストを作成する
        /// </summary>
        public Boolean CreateOperators(List<VariableItem> oVariables, String sCodePageName, Boolean bEnableVer6Func, out String sError)
        {
            sError = string.Empty;
            ArrayOfMLCalculateOperator oOperators;

            // Same flow as the input overload, with the expression resolved against variables
            // instead of inputs.
            if (CreateMLCalculate(oVariables, sCodePageName, bEnableVer6Func).GetOperators(out oOperators, out sError) == false)
            {
                Operators = null;
                return false;
            }

            Operators = oOperators;
            return true;
        }

        /// <summary>
        /// 演算式を作成する
        /// </summary>
        public void CreateExpression(List<Input> oInputs)
        {
            // Stays empty when Operators is null, so Expression is then cleared.
            String sExpression = String.Empty;

            if (Operators != null)
            {
                StringBuilder oExpression = new StringBuilder();

                foreach (MLCalculateOperator oOperator in Operators)
                {
                    if (oExpression.Length > 0)
                    {
                        // Tokens are joined with one space between them, with none at the start or
                        // end.
                        oExpression.Append(" ");
                    }

                    if (oOperator.TokenClass == EnumTokenClass.VARIABLE)
                    {
                        // Finds the inputs whose ObjectID equals the operator key. The loop below
                        // keeps the last match, so with duplicate IDs the later input's name wins.
                        // With no match, the token is left as it was.
                        IEnumerable<string> oResult
                            = from oItem in oInputs
                              where oItem.ObjectID.Equals(oOperator.Key)
                              select oItem.Name;

                        string sName = string.Empty;

                        foreach (string sItem in oResult)
                        {
                            sName = sItem;
                        }

                        if (!string.IsNullOrEmpty(sName))
                        {
                            // Rewrites the operator's own Token in place, so the stored Operators
                            // list changes too. For an input named Qty with SPos 1 and EPos 3, the
                            // token becomes [Qty,1,3].
                            oOperator.Token = string.Format("[{0},{1},{2}]", sName, oOperator.SPos, oOperator.EPos);
                        }
                    }

                    oExpression.Append(oOperator.Token);
                }

                sExpression = oExpression.ToString();
            }

            // Assigned through the property, so a change notification is raised only when the
            // rebuilt text differs from the current one.
            Expression = sExpression;
        }
        /// <summary>
        /// 演算式を作成する
        /// </summary>
        public void CreateExpression(List<VariableItem> oVariables)
        {
            String sExpression = String.Empty;

            if (Operators != null)
            {
                StringBuilder oExpression = new StringBuilder();

                foreach (MLCalculateOperator oOperator in Operators)
                {
                    if (oExpression.Length > 0)
                    {
                        oExpression.Append(" ");
                    }

                    if (oOperator.TokenClass == EnumTokenClass.VARIABLE)
                    {
                        // Same rebuild as the input overload, except that the operator key is
                        // matched against each variable's Number.
                        IEnumerable<string> oResult
                            = from oItem in oVariables
                              where oItem.Number.Equals(oOperator.Key)
                              select oItem.Name;

                        string sName = string.Empty;

                        foreach (string sItem in oResult)
                        {
                            sName = sItem;
                        }

                        if (!string.IsNullOrEmpty(sName))
                        {
                            oOperator.Token = string.Format("[{0},{1},{2}]", sName, oOperator.SPos, oOperator.EPos);
                        }
                    }

                    oExpression.Append(oOperator.Token);
                }

                sExpression = oExpression.ToString();
            }

            Expression = sExpression;
        }

        /// <summary>
        /// 印字数が計算可能かどうかを判定する
        /// </summary>
        public Boolean CanCalculatePrintNumber(string PrintNumberObjectID, IEnumerable<InputValueItem> InputValues, string sCodePage)
        {
            // 計算式演算子(Operators)と入力値(InputValues)を照らし合わせて、印字数が計算可能かどうかを判定する

            // 演算子(Operators)が存在しない場合、計算できないと判定する
            if (this.Operators == null || 0 == this.Operators.Count)
            {
                return false;
            }

            // 計算に用いられている入力いずれもが該当レコードが1件だけであるか
            // 印字数オブジェクトの値が 1-999999の範囲に収まるか

            foreach (MLCalculateOperator operatorItem in this.Operators)
            {
                // Only operators that refer to an input by a non-empty string ObjectID are
                // checked. Constants, other token classes and VariableNumber keys are skipped, so
                // a non-empty list with no such operator returns true.
                if (
                    null == operatorItem ||
                    EnumTokenClass.VARIABLE != operatorItem.TokenClass || // [演算子の種類が 入力 でない] または
                    false == (operatorItem.Key is string) // [演算子のキーの形式が不正]
                    )
                {
                    // これらに該当する場合は判定対象外
                    continue;
                }

                var operatorObjectID = operatorItem.Key as string;
                if (string.IsNullOrEmpty(operatorObjectID))
                {
                    // [オブジェクトIDが空] の場合は判定対象外
                    continue;
                }

                //
                // 以下、順に
                // ①該当レコードが1件か
                // ②[印刷数オブジェクト]の場合は値の範囲が正当か
                // を調べる
                //

                bool isPrintNumberObject = false; // 印刷数かどうか
                // These limits apply only to the print-count input. For any other input they are
                // not used, and only parsing must succeed.
                int printNUmberMin = 0;
                int printNumberMax = 999999;
                if (PrintNumberObjectID == operatorObjectID)
                {
                    // 自身が印刷数ならば
                    isPrintNumberObject = true;
                    printNUmberMin = 1;
                }

                // Count must be exactly 1: no value, or several values, for the same ObjectID
                // makes the whole result false at once. The filtered sequence is enumerated again
                // by First.
                var targetValues = InputValues.Where(item => (null != item && operatorObjectID == item.ObjectID));
                if (null == targetValues || 1 != targetValues.Count())
                {
                    // 存在しない または 複数存在する 場合は計算が不可であることを確定する
                    return false;
                }

                // 入力内容を演算内容で切り出す
                string calculateValueString = GetCalculateValueString(targetValues.First().Value, operatorItem.SPos, operatorItem.EPos, sCodePage);

                if (isPrintNumberObject)
                {
                    // [自身(計算式)が印刷数]である場合は、切り出した内容の値の範囲を判定する
                    int i;
                    // Library.TryParsePrintQuantity decides whether the sliced text counts as a
                    // number. An empty slice from GetCalculateValueString goes through the same
                    // test.
                    if (false == Library.TryParsePrintQuantity(calculateValueString, out i))
                    {
                        return false;
                    }
                    else
                    {
                        // Both bounds are inclusive: with a minimum of 1 and a maximum of 999999,
                        // a parsed 0 or 1000000 returns false, while 1 and 999999 pass.
                        if (printNUmberMin <= i && printNumberMax >= i)
                        {
                            // 正常な値
                        }
                        else
                        {
                            // 異常な値
                            return false;
                        }
                    }
                }
                else
                {
                    // [自身が印刷数ではない]場合は、切り出した内容の値を判定する
                    int i;
                    // Other inputs have no range check, so a parsed 0 or any other value
                    // TryParsePrintQuantity accepts lets the loop continue.
                    if (false == Library.TryParsePrintQuantity(calculateValueString, out i))
                    {
                        return false;
                    }
                }
            }

            // ここまでの判定ですべての処理を達成しているのであれば計算可能から除外するものはない
            return true;
        }
        /// <summary>
        /// 印字数が計算可能かどうかを判定する
        /// </summary>
        public Boolean CanCalculatePrintNumber(string PrintNumberObjectID, IEnumerable<TestCalculateItem> InputValues, string sCodePage)
        {
            // 計算式演算子(Operators)と入力値(InputValues)を照らし合わせて、印字数が計算可能かどうかを判定する

            // 演算子(Operators)が存在しない場合、計算できないと判定する
            if (this.Operators == null || 0 == this.Operators.Count)
            {
                return false;
            }

            // 計算に用いられている入力いずれもが該当レコードが1件だけであるか
            // 印字数オブジェクトの値が 1-999999の範囲に収まるか

            foreach (MLCalculateOperator operatorItem in this.Operators)
            {
                // Runs the same checks as the InputValueItem overload, against test calculation
                // items matched by ObjectID.
                if (
                    null == operatorItem ||
                    EnumTokenClass.VARIABLE != operatorItem.TokenClass || // [演算子の種類が 入力 でない] または
                    false == (operatorItem.Key is string) // [演算子のキーの形式が不正]
                    )
                {
                    // これらに該当する場合は判定対象外
                    continue;
                }

                var operatorObjectID = operatorItem.Key as string;
                if (string.IsNullOrEmpty(operatorObjectID))
                {
                    // [オブジェクトIDが空] の場合は判定対象外
                    continue;
                }

                //
                // 以下、順に
                // ①該当レコードが1件か
                // ②[印刷数オブジェクト]の場合は値の範囲が正当か
                // を調べる
                //

                bool isPrintNumberObject = false; // 印刷数かどうか
                int printNUmberMin = 0;
                int printNumberMax = 999999;
                if (PrintNumberObjectID == operatorObjectID)
                {
                    // 自身が印刷数ならば
                    isPrintNumberObject = true;
                    printNUmberMin = 1;
                }

                var targetValues = InputValues.Where(item => (null != item && operatorObjectID == item.ObjectID));
                if (null == targetValues || 1 != targetValues.Count())
                {
                    // 存在しない または 複数存在する 場合は計算が不可であることを確定する
                    return false;
                }

                // 入力内容を演算内容で切り出す
                string calculateValueString = GetCalculateValueString(targetValues.First().Value, operatorItem.SPos, operatorItem.EPos, sCodePage);

                if (isPrintNumberObject)
                {
                    // [自身(計算式)が印刷数]である場合は、切り出した内容の値の範囲を判定する
                    int i;
                    if (false == Library.TryParsePrintQuantity(calculateValueString, out i))
                    {
                        return false;
                    }
                    else
                    {
                        if (printNUmberMin <= i && printNumberMax >= i)
                        {
                            // 正常な値
                        }
                        else
                        {
                            // 異常な値
                            return false;
                        }
                    }
                }
                else
                {
                    // [自身が印刷数ではない]場合は、切り出した内容の値を判定する
                    int i;
                    if (false == Library.TryParsePrintQuantity(calculateValueString, out i))
                    {
                        return false;
                    }
                }
            }

            // ここまでの判定ですべての処理を達成しているのであれば計算可能から除外するものはない
            return true;
        }
        /// <summary>
        /// 演算式を適用した文字列を取得する
        /// </summary>
        private static string GetCalculateValueString(string sInputValue, int nSPos, int nEPos, string sCodePage)
        {
            // Positions are inclusive, and a slice is EPos - SPos + 1 long, cut short at the end
            // of the trimmed value. For a value of length 5, SPos 2 and EPos 4 take 3 from
            // position 2, and SPos 2 and EPos 9 take 4. SPos 6, or any SPos greater than EPos,
            // returns an empty string.
            MLEncoding oMLEncoding = new MLEncoding(sCodePage);

            // 入力値取得
            string value = sInputValue;

            // 末尾の空白文字を削除する
            if (!string.IsNullOrEmpty(value))
            {
                // Trailing whitespace is removed before measuring, so padding spaces do not count
                // toward the length used below.
                value = value.TrimEnd();
            }

            // 入力文字列のバイト数
            int nLength = oMLEncoding.LenB(value);

            // バイト数の合致確認
            if (nSPos > nLength)
            {
                return string.Empty;
            }

            // 開始位置 > 終了位置 の場合
            if (nSPos > nEPos)
            {
                return string.Empty;
            }

            // 文字列 切出し
            if (nEPos > nLength)
            {
                // 開始位置 ～ 末尾 を切る
                return oMLEncoding.MidB(value, nSPos, nLength - nSPos + 1);
            }

            // 開始 ～ 終了位置 を切る
            return oMLEncoding.MidB(value, nSPos, nEPos - nSPos + 1);
        }
    }
}
