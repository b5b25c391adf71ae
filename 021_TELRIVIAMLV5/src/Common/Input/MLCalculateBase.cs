/*
 * Parses and evaluates arithmetic expressions, and in condition mode comparison expressions, held
 * in m_sExpression, for subclasses that supply variable lookup through the abstract members. Scan
 * turns the text into a flat list of MLCalculateOperator tokens (numbers, quoted strings,
 * bracketed variables, function keywords and operators) and rejects bad syntax with a short error
 * key. CreateQueue copies that list into a Queue, and Level0 through Level8 consume it by
 * recursive descent, one method pair per precedence level taken from the m_oOperators table.
 * CalcOperator applies each operator to decimal values or to strings, and CalcFunction runs
 * functions registered in CommonSettings. Run, Analyze and GetOperators each scan the current
 * expression afresh, return success as a bool and report errors in sError, including messages of
 * caught exceptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Collections;
using System.Globalization;
using System.Threading;

using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Common.Component;

namespace TELRIVIA.MLV5.Common.Input
{
    /// <summary>
    /// 計算式の基底クラスを表します。
    /// </summary>
    public abstract class MLCalculateBase
    {
        #region 条件
        /// <summary>
        /// True を表す文字列です。
        /// </summary>
        public const string TrueValue = "True";
        /// <summary>
        /// False を表す文字列です。
        /// </summary>
        public const string FalseValue = "False";
        #endregion

        #region 定数
        /// <summary>
        /// Private holder of resource key strings; each key is "CalculateError." followed by an
        /// error name, nested under ResourceKey and CalculateError.
        /// </summary>
        private class Const
        {
            #region リソースキー
            public struct ResourceKey
            {
                public struct CalculateError
                {
                    #region 計算
                    /// <summary>
                    /// 不明な演算子です。
                    /// </summary>
                    public const string UnknownOperator = "CalculateError.UnknownOperator";
                    /// <summary>
                    /// 不明な関数です。
                    /// </summary>
                    public const string UnknownFunction = "CalculateError.UnknownFunction";
                    /// <summary>
                    /// 関数を実行できません。
                    /// </summary>
                    public const string FunctionRun = "CalculateError.FunctionRun";
                    /// <summary>
                    /// 変数が不正です。
                    /// </summary>
                    public const string InvalidVariable = "CalculateError.InvalidVariable";
                    /// <summary>
                    /// 入力項目が不正です。
                    /// </summary>
                    public const string InvalidInputItem = "CalculateError.InvalidInputItem";
                    /// <summary>
                    /// ソート項目が不正です。
                    /// </summary>
                    public const string InvalidSortItem = "CalculateError.InvalidSortItem";
                    /// <summary>
                    /// 開始位置が不正です。
                    /// </summary>
                    public const string VariableStartPos = "CalculateError.VariableStartPos";
                    /// <summary>
                    /// 終了位置が不正です。
                    /// </summary>
                    public const string VariableEndPos = "CalculateError.VariableEndPos";
                    /// <summary>
                    /// 開始位置が不正です。
                    /// </summary>
                    public const string InputItemStartPos = "CalculateError.InputItemStartPos";
                    /// <summary>
                    /// 終了位置が不正です。
                    /// </summary>
                    public const string InputItemEndPos = "CalculateError.InputItemEndPos";
                    /// <summary>
                    /// 開始位置と終了位置を間違えています。
                    /// </summary>
                    public const string VariablePosMisMatch = "CalculateError.VariablePosMisMatch";
                    /// <summary>
                    /// 演算子がありません。
                    /// </summary>
                    public const string NonOperatorVariable = "CalculateError.NonOperatorVariable";
                    /// <summary>
                    /// 演算子がありません。
                    /// </summary>
                    public const string NonOperatorInputItem = "CalculateError.NonOperatorInputItem";
                    /// <summary>
                    /// 演算子がありません。
                    /// </summary>
                    public const string NonOperatorString = "CalculateError.NonOperatorString";
                    /// <summary>
                    /// 演算子がありません。
                    /// </summary>
                    public const string NonOperatorNumeric = "CalculateError.NonOperatorNumeric";
                    /// <summary>
                    /// 文字列が不正です。
                    /// </summary>
                    public const string InvalidString = "CalculateError.InvalidString";
                    /// <summary>
                    /// 演算子がありません。
                    /// </summary>
                    public const string NonOperatorFunction = "CalculateError.NonOperatorFunction";
                    /// <summary>
                    /// 不正な文字です。
                    /// </summary>
                    public const string UnknownChar = "CalculateError.UnknownChar";
                    /// <summary>
                    /// 括弧が組み合っていません。
                    /// </summary>
                    public const string BracketMisMatch = "CalculateError.BracketMisMatch";
                    /// <summary>
                    /// 引数の数が正しくありません。
                    /// </summary>
                    public const string ArgumentMisMatch = "CalculateError.ArgumentMisMatch";
                    /// <summary>
                    /// 引数が必要です。
                    /// </summary>
                    public const string NonArgument = "CalculateError.NonArgument";
                    /// <summary>
                    /// 括弧が正しくありません。
                    /// </summary>
                    public const string BracketError = "CalculateError.BracketError";
                    /// <summary>
                    /// 演算子が正しくありません。
                    /// </summary>
                    public const string OperatorError = "CalculateError.OperatorError";
                    /// <summary>
                    /// サポートされていない計算式です。
                    /// </summary>
                    public const string NotSupportExpression = "CalculateError.NotSupportExpression";
                    /// <summary>
                    /// 数値データの変換に失敗しました。
                    /// </summary>
                    public const string InvalidValue = "CalculateError.InvalidValue";
                    /// <summary>
                    /// 計算式が正しくありません。
                    /// </summary>
                    public const string InvalidExpression = "CalculateError.InvalidExpression";
                    /// <summary>
                    /// 条件式の値が正しくありません。
                    /// </summary>
                    public const string InvalidConditionValue = "CalculateError.InvalidConditionValue";
                    /// <summary>
                    /// 条件式が正しくありません。
                    /// </summary>
                    public const string InvalidConditionExpression = "CalculateError.InvalidConditionExpression";
                    #endregion
                }
            }
            #endregion
        }
        #endregion
        #region メンバー変数
        /// <summary>
        /// Expression text that Run, Analyze and GetOperators read at call time; the code here only
        /// reads it, and Scan treats null like a line holding just its added space, which yields no
        /// tokens.
        /// </summary>
        protected string m_sExpression = null;
        /// <summary>
        /// Operator table filled once by InitOperators and kept sorted by
        /// MLCalculateOperator.Compare; IsOperator binary-searches it, so any entry added later
        /// must keep that sort order or lookups will miss it.
        /// </summary>
        protected List<MLCalculateOperator> m_oOperators = null;
        /// <summary>
        /// Code page name handed to each new MLEncoding, which decides whether the whole
        /// expression, or a position inside a variable reference, counts as digits.
        /// </summary>
        protected string m_sCodePageName = null;
        #endregion

        #region プライベートメンバー変数
        /// <summary>
        /// Condition mode: enables the "=", "&lt;", "&gt;", "&lt;=", "&gt;=" and "&lt;&gt;" tokens
        /// in Scan, makes Run demand a "True" or "False" result, and turns a digits-only expression
        /// into an error instead of a value.
        /// </summary>
        private bool m_bCanCondition = false;
        /// <summary>
        /// Chooses how comparisons work in CalcOperator: Numeric parses both sides as decimal, and
        /// any other value compares the strings case-sensitively with the invariant culture. With
        /// Char in condition mode, binary "+" also joins strings instead of adding numbers.
        /// </summary>
        private EnumCompareType m_eCompareType = EnumCompareType.Numeric;
        /// <summary>
        /// When set, Scan lets a "2" directly after the letters BIN, HEX or DEC join the function
        /// name, so "HEX2BIN" becomes one keyword; without it the text splits at the digit and the
        /// scan fails with "InvalidString" or "NonOperator".
        /// </summary>
        private bool m_bEnableVe6FuncCompatible = false;
        /// <summary>
        /// Function registry taken from Manager.App at construction; it stays null when there is no
        /// application object, and then IsFunction finds no functions, so any run of letters in an
        /// expression gives "InvalidString".
        /// </summary>
        private CommonSettings m_oCommonSettings;
        #endregion
        #region 抽象プロパティ
        /// <summary>
        /// Returns the key stored on a VARIABLE token at scan time; Level8 later hands that key,
        /// not the item, back to GetValue.
        /// </summary>
        protected abstract object GetKey(object oVariableItem);
        protected abstract string GetName(object oVariableItem);
        /// <summary>
        /// Length of the variable item; Scan rejects any start or end position greater than it.
        /// </summary>
        protected abstract int GetLength(object oVariableItem);
        /// <summary>
        /// Resolves the name part of a bracketed variable; returning null makes IsVariable reject
        /// the candidate, so Scan keeps looking for a later "]".
        /// </summary>
        protected abstract object GetItem(string sName);
        /// <summary>
        /// Returns the text at positions nSPos..nEPos of the keyed variable; bIsNumeric is true for
        /// ordinary evaluation and false inside LEN and SEARCH arguments.
        /// </summary>
        protected abstract string GetValue(object oKey, int nSPos, int nEPos, bool bIsNumeric);
        #endregion
        #region 構築と消滅
        /// <summary>
        /// 計算式の新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="sCodePageName">文字コードページ名</param>
        /// <param name="bCanCondition">条件式が使用できるかどうか。 既定値は、 false です。</param>
        /// <param name="eCompareType">比較タイプ。 既定値は、 数値です。</param>
        /// <param name="bEnableVer6FuncCompatible">Ver6の関数(BIN2HEX、HEX2BIN、DEC2BIN)との互換を使用するかどうか</param>
        public MLCalculateBase(string sCodePageName, bool bCanCondition = false, EnumCompareType eCompareType = EnumCompareType.Numeric, bool bEnableVer6FuncCompatible = false)
        {
            m_sCodePageName = sCodePageName;
            m_bCanCondition = bCanCondition;
            m_eCompareType = eCompareType;
            m_bEnableVe6FuncCompatible = bEnableVer6FuncCompatible;
            // Init only builds the operator table, which needs none of the settings read on the
            // next lines; function lookups read m_oCommonSettings later, during Scan and
            // evaluation.
            Init();

            // 共通設定取得
            m_oCommonSettings = Manager.App?.CommonSettings;
        }
        #endregion

        #region プロパティ
        /// <summary>
        /// 計算式の文字列を表す文字列を取得します。
        /// </summary>
        public string Expression
        {
            get { return m_sExpression; }
        }
        #endregion

        #region パブリックメンバー
        /// <summary>
        /// 計算式で使用できる演算子を取得します。
        /// </summary>
        /// <param name="oOperators">演算子の配列が返されます。</param>
        /// <param name="sError">エラーメッセージリソースの種類を表す文字列が返されます </param>
        /// <returns>正常に取得できた場合は、 true を返します。 それ以外の場合は、 false を返します。</returns>
        public bool GetOperators(out ArrayOfMLCalculateOperator oOperators, out String sError)
        {
            // Only scans the expression, without evaluating it, and hands back the token list;
            // Scan also builds a used-variable list, which is dropped here. If Scan fails, the
            // method returns false with oOperators holding the tokens gathered before the failure.
            List<object> oUsedVariables = new List<object>();
            sError = String.Empty;
            oOperators = null;
            try
            {
                // 計算式を走査 
                if (!this.Scan(m_sExpression, out oOperators, out oUsedVariables, out sError))
                {
                    return false;
                }
                return true;
            }
            catch (Exception E) { sError = E.Message; }
            return false;
        }
        #endregion
        #region protected メソッド
        /// <summary>
        /// 計算式を演算します。
        /// </summary>
        /// <param name="sResult">計算結果の文字列が返されます。</param>
        /// <param name="sError">エラーメッセージリソースの種類を表す文字列が返されます </param>
        /// <returns>演算できた場合は、 true を返します。 それ以外の場合は、 false を返します。</returns>
        protected bool Run(out String sResult, out String sError)
        {
            // Evaluates m_sExpression. A digits-only expression is returned as is; anything else
            // is scanned, queued and evaluated by Level0 with numeric variable reads. The result
            // is then checked for numeric form, or in condition mode for "True"/"False".
            ArrayOfMLCalculateOperator oItems = null;
            List<object> oUsedVariables = new List<object>();
            sResult = String.Empty;
            sError = String.Empty;

            sError = String.Empty;

            // Exceptions thrown anywhere below, such as "InvalidExpression" from the level methods
            // or a FormatException from decimal.Parse, end in the catch, whose message becomes
            // sError and makes Run return false.
            try
            {
                // MLEncoding.IsDigit decides, with the configured code page, whether the whole
                // expression is a plain number; if so, scanning is skipped entirely.
                MLEncoding oEncoding = new MLEncoding(m_sCodePageName);

                // 数値だけの場合は、計算式の走査をしない
                if (oEncoding.IsDigit(m_sExpression, false))
                {
                    // A bare number is not a comparison, so condition mode rejects it with the key
                    // "InvalidConditionExpression".
                    if (m_bCanCondition)
                    {
                        sError = "InvalidConditionExpression";
                        return false;
                    }
                    else
                    {
                        // The text is returned unchanged, with neither Parse nor ToString applied,
                        // unlike the results of scanned expressions.
                        sResult = m_sExpression;
                    }
                }
                else
                {
                    // 式を走査 
                    if (!this.Scan(m_sExpression, out oItems, out oUsedVariables, out sError))
                    {
                        return false;
                    }
                    // The level methods consume the queue front to back, dequeuing every token
                    // they act on, so one queue serves a single evaluation.
                    Queue oTokens = this.CreateQueue(oItems);

                    // 式の演算
                    sResult = Level0(oTokens, true);

                    // Outside condition mode, ToString(string) parses the result as decimal and
                    // rewrites exponent forms, so a non-numeric result throws here. Expressions
                    // whose text contains BIN2HEX or DEC2HEX skip this step, because results such
                    // as "1F" would not parse.
                    if (!m_bCanCondition)
                    {
                        // 計算時数値処理（条件式でないとき）
                        //BIN2HEXでエラーが起きるのを防ぐ
                        try
                        {
                            //BIN2HEX、DEC2HEX時は数値処理を行わない
                            if (m_sExpression == null || (!m_sExpression.Contains("BIN2HEX") && !m_sExpression.Contains("DEC2HEX")))
                            {
                                sResult = ToString(sResult);
                            }
                        }
                        catch
                        {
                            //BIN2HEX、DEC2HEX、DEC2BIN、HEX2BIN時は数値処理を行わない
                            if (m_sExpression == null || (!m_sExpression.Contains("BIN2HEX") && !m_sExpression.Contains("DEC2HEX") && !m_sExpression.Contains("DEC2BIN") && !m_sExpression.Contains("HEX2BIN")))
                            {
                                // A parse failure is tolerated only when the expression text also
                                // contains DEC2BIN or HEX2BIN; otherwise the exception goes on to
                                // the outer catch and its message becomes sError. All of these
                                // checks are plain substring tests on the whole expression text.
                                throw;
                            }
                        }
                    }
                    else
                    {
                        // 計算時値チェック（条件式のとき）
                        if (sResult != TrueValue && sResult != FalseValue)
                        {
                            // In condition mode the outermost operator has to be a comparison; for
                            // example "[A,1,2]+1" ends in a number or joined text, which is
                            // neither "True" nor "False", and gives "InvalidConditionValue".
                            sError = "InvalidConditionValue";
                            return false;
                        }
                    }
                }

                return true;

            }
            catch (Exception E) { sError = E.Message; }
            return false;
        }

        /// <summary>
        /// 計算式を解析します。
        /// </summary>
        /// <param name="oUsedVariables">計算式に使われる変数の配列が返されます。</param>
        /// <param name="sError">エラーメッセージリソースの種類を表す文字列が返されます </param>
        /// <returns>計算式を解析できた場合は、 true を返します。 それ以外の場合は、 false を返します。</returns>
        protected bool Analyze(out List<object> oUsedVariables, out String sError)
        {
            // On the digits-only path below, the method returns true without assigning a list, so
            // callers get null rather than an empty list for a plain number.
            oUsedVariables = null;
            sError = String.Empty;

            try
            {
                MLEncoding oEncoding = new MLEncoding(m_sCodePageName);

                // 数値だけの場合は、計算式の走査をしない
                if (oEncoding.IsDigit(m_sExpression, false))
                {
                    if (m_bCanCondition)
                    {
                        sError = "InvalidConditionExpression";
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
                else
                {
                    // 式を走査 
                    ArrayOfMLCalculateOperator oItems = null;
                    // Scan fills oUsedVariables with each distinct variable item it matched, in
                    // order of first use; the token list itself is discarded.
                    if (!this.Scan(m_sExpression, out oItems, out oUsedVariables, out sError))
                    {
                        return false;
                    }
                    return true;
                }
            }
            catch (Exception E) { sError = E.Message; }
            return false;
        }

        /// <summary>
        /// 指定するデータが空またはnullの場合はnull、空目ではない場合はそのまま返します。
        /// </summary>
        /// <param name="sValue">値</param>
        /// <param name="bZero">デフォルトの値の変換指定をするかどうか true：変換する。　false：変換しない時はStringEmpty</param>
        /// <returns>値がnullまたは空ではない場合はそのままの値、値がnullまたは空の場合はnull（Convert.ToString機能の代替機能となります</returns>
        protected string ConvertEmptyOrZero(string sValue, bool bZero = false)
        {
            // Null and empty both count as missing: with bZero they become "0", otherwise
            // String.Empty rather than null. Any other value passes through unchanged,
            // whitespace-only strings included.
            string sResult = String.Empty;
            if (!String.IsNullOrEmpty(sValue))
            {
                sResult = sValue;
            }
            else
            {
                if (bZero)
                {
                    sResult = "0";
                }
                else
                {
                    sResult = String.Empty;
                }
            }
            return sResult;
        }
        #endregion
        #region プライベートメソッド
        #region 共通
        /// <summary>
        /// 初期化処理をします。
        /// </summary>
        private void Init()
        {
            #region 演算子を初期化
            // Only the operator table is prepared here; the constructor reads the function
            // registry afterwards.
            this.InitOperators();
            #endregion
        }

        /// <summary>
        /// 入力項目の計算式かどうか
        /// </summary>
        /// <returns>true:入力項目の計算式</returns>
        private bool IsInputItem()
        {
            // True when the runtime instance is an MLCalculateInput or derives from it, decided by
            // the type test alone.
            return this is MLCalculateInput;
        }

        /// <summary>
        /// 演算子を初期化します。
        /// </summary>
        private void InitOperators()
        {
            // Registers each operator with its precedence level; higher levels bind tighter, from
            // comparisons at LEVEL1 and LEVEL2 up to unary signs at LEVEL6 and "(" at LEVEL7. Each
            // level method asks IsOperator about the peeked token at its own level only, so an
            // operator is consumed only by the level it is registered at.
            m_oOperators = new List<MLCalculateOperator>();
            MLCalculateOperator oOperator = null;
            #region 算術
            oOperator = new MLCalculateOperator();
            oOperator.Token = @"-";
            oOperator.TokenClass = EnumTokenClass.OPERATOR;
            oOperator.PrecedenceLevel = EnumPrecedence.LEVEL3;
            m_oOperators.Add(oOperator);
            oOperator = new MLCalculateOperator();
            oOperator.Token = @"+";
            oOperator.TokenClass = EnumTokenClass.OPERATOR;
            oOperator.PrecedenceLevel = EnumPrecedence.LEVEL3;
            m_oOperators.Add(oOperator);
            oOperator = new MLCalculateOperator();
            oOperator.Token = @"*";
            oOperator.TokenClass = EnumTokenClass.OPERATOR;
            oOperator.PrecedenceLevel = EnumPrecedence.LEVEL4;
            m_oOperators.Add(oOperator);
            oOperator = new MLCalculateOperator();
            oOperator.Token = @"/";
            oOperator.TokenClass = EnumTokenClass.OPERATOR;
            oOperator.PrecedenceLevel = EnumPrecedence.LEVEL4;
            m_oOperators.Add(oOperator);
            oOperator = new MLCalculateOperator();
            oOperator.Token = @"\";
            oOperator.TokenClass = EnumTokenClass.OPERATOR;
            oOperator.PrecedenceLevel = EnumPrecedence.LEVEL4;
            m_oOperators.Add(oOperator);
            oOperator = new MLCalculateOperator();
            oOperator.Token = @"-";
            oOperator.TokenClass = EnumTokenClass.OPERATOR;
            // "-" and "+" appear a second time, at LEVEL6, as unary signs. Level3_Prime finds the
            // binary entries and Level6_Prime the unary ones, so "5--3" reads as 5 minus (-3) and
            // gives "8".
            oOperator.PrecedenceLevel = EnumPrecedence.LEVEL6;
            m_oOperators.Add(oOperator);
            oOperator = new MLCalculateOperator();
            oOperator.Token = @"+";
            oOperator.TokenClass = EnumTokenClass.OPERATOR;
            oOperator.PrecedenceLevel = EnumPrecedence.LEVEL6;
            m_oOperators.Add(oOperator);
            #endregion
            #region 括弧
            oOperator = new MLCalculateOperator();
            oOperator.Token = @"(";
            oOperator.TokenClass = EnumTokenClass.OPERATOR;
            // "(" at LEVEL7 is looked up only by Level7_Prime, after an operand; a bracket that
            // opens an operand is recognised by Level8 from its text, without this table.
            oOperator.PrecedenceLevel = EnumPrecedence.LEVEL7;
            m_oOperators.Add(oOperator);
            oOperator = new MLCalculateOperator();
            oOperator.Token = @")";
            oOperator.TokenClass = EnumTokenClass.OPERATOR;
            // ")" sits at LEVEL0, a level that no Prime method searches, so every level stops at
            // ")" and leaves it for Level8 or Arguments to dequeue. The same happens with ",",
            // which is not registered at all.
            oOperator.PrecedenceLevel = EnumPrecedence.LEVEL0;
            m_oOperators.Add(oOperator);
            #endregion
            #region 比較
            oOperator = new MLCalculateOperator();
            oOperator.Token = @"=";
            oOperator.TokenClass = EnumTokenClass.OPERATOR;
            // "=" and "<>" bind loosest, below "<", ">", "<=" and ">=" at LEVEL2, so "1<2=3>4"
            // compares the two comparison results "True" and "False" with each other.
            oOperator.PrecedenceLevel = EnumPrecedence.LEVEL1;
            m_oOperators.Add(oOperator);
            oOperator = new MLCalculateOperator();
            oOperator.Token = @"<>";
            oOperator.TokenClass = EnumTokenClass.OPERATOR;
            oOperator.PrecedenceLevel = EnumPrecedence.LEVEL1;
            m_oOperators.Add(oOperator);
            oOperator = new MLCalculateOperator();
            oOperator.Token = @"<";
            oOperator.TokenClass = EnumTokenClass.OPERATOR;
            oOperator.PrecedenceLevel = EnumPrecedence.LEVEL2;
            m_oOperators.Add(oOperator);
            oOperator = new MLCalculateOperator();
            oOperator.Token = @">";
            oOperator.TokenClass = EnumTokenClass.OPERATOR;
            oOperator.PrecedenceLevel = EnumPrecedence.LEVEL2;
            m_oOperators.Add(oOperator);
            oOperator = new MLCalculateOperator();
            oOperator.Token = @"<=";
            oOperator.TokenClass = EnumTokenClass.OPERATOR;
            oOperator.PrecedenceLevel = EnumPrecedence.LEVEL2;
            m_oOperators.Add(oOperator);
            oOperator = new MLCalculateOperator();
            oOperator.Token = @">=";
            oOperator.TokenClass = EnumTokenClass.OPERATOR;
            oOperator.PrecedenceLevel = EnumPrecedence.LEVEL2;
            m_oOperators.Add(oOperator);
            #endregion

            // Sorting with the operators' own Compare lets IsOperator binary-search the list with
            // a key that is compared the same way.
            m_oOperators.Sort(delegate(MLCalculateOperator x, MLCalculateOperator y) { return (x.Compare(x, y)); });
        }

        /// <summary>
        /// 指定した文字列が演算子かどうかを返します。
        /// </summary>
        /// <param name="sToken">検索する文字列</param>
        /// <param name="eLevel">演算子の優先レベル</param>
        /// <param name="oOperator">演算子が返されます</param>
        /// <returns>trueの場合は見つかった、falseの場合は見つからなかった</returns>
        private bool IsOperator(String sToken, EnumPrecedence eLevel, out MLCalculateOperator oOperator)
        {
            oOperator = null;

            // The key carries both the text and the level because "+" and "-" are each registered
            // twice, once per level.
            MLCalculateOperator oKeyOperator = new MLCalculateOperator();
            oKeyOperator.Token = sToken;
            oKeyOperator.PrecedenceLevel = eLevel;

            // BinarySearch returns a negative number when no entry compares equal, so any
            // non-negative index is a hit. It yields the stored operator, whose PrecedenceLevel
            // CalcOperator later uses to tell unary from binary.
            int nIndex = m_oOperators.BinarySearch(oKeyOperator, oKeyOperator);
            if (nIndex > -1)
            {
                oOperator = m_oOperators[nIndex];
                return true;
            }

            return false;
        }

        /// <summary>
        /// 指定した文字列が関数かどうかを返します。
        /// </summary>
        /// <param name="sToken">検索する文字列</param>
        /// <returns>trueの場合は見つかった、falseの場合は見つからなかった</returns>
        private bool IsFunction(String sToken)
        {
            // Without common settings no name is a function, so Scan rejects every run of letters.
            if (m_oCommonSettings != null)
            {
                return m_oCommonSettings.FunctionInfos.GetFunction(sToken) != null;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 指定した文字列の引数最小数を返します。
        /// </summary>
        /// <param name="sToken">検索する文字列</param>
        /// <returns>引数の数</returns>
        private int GetFunctionArgumentCountMin(String sToken)
        {
            // Reached only for names that IsFunction already found, so m_oCommonSettings is not
            // null here; -1 is returned for an unknown name. A function with a variable argument
            // list needs at least one argument; otherwise the minimum is the declared count less
            // the optional ones, for example 3 - 1 = 2.
            FunctionInfo oFunctionInfo = m_oCommonSettings.FunctionInfos.GetFunction(sToken);
            if (oFunctionInfo == null)
            {
                return -1;
            }
            else
            {
                if (oFunctionInfo.IsArgumentVariable)
                {
                    return 1;
                }
                return oFunctionInfo.ArgumentCount - oFunctionInfo.GetOptionalCount();
            }
        }

        /// <summary>
        /// 指定した文字列の引数最大数を返します。
        /// </summary>
        /// <param name="sToken">検索する文字列</param>
        /// <returns>引数の数</returns>
        private int GetFunctionArgumentCountMax(String sToken)
        {
            // Variable argument lists have no upper bound (Int32.MaxValue); otherwise the declared
            // ArgumentCount is the maximum. The -1 for an unknown name makes every count fail the
            // check in Scan.
            FunctionInfo oFunctionInfo = m_oCommonSettings.FunctionInfos.GetFunction(sToken);
            if (oFunctionInfo == null)
            {
                return -1;
            }
            else
            {
                if (oFunctionInfo.IsArgumentVariable)
                {
                    return Int32.MaxValue;
                }
                return oFunctionInfo.ArgumentCount;
            }
        }

        /// <summary>
        /// 指定した文字列が変数かどうかを返します。
        /// </summary>
        /// <param name="sToken">検索する文字列</param>
        /// <param name="oVariableItem">変数のデータ行が返されます</param>
        /// <param name="nSPos">開始位置が返されます</param>
        /// <param name="nEPos">終了位置が返されます</param>
        /// <returns>trueの場合は変数である、falseの場合は変数でない</returns>
        private bool IsVariable(String sToken, out object oVariableItem, out int nSPos, out int nEPos)
        {
            // Accepts "[name,start,end]": at least seven characters, "[" first, "]" last, at least
            // three comma-separated parts, the last two all digits and above zero, and a name that
            // GetItem resolves. For "[A,1,1]" the parts are "A", "1" and "1", so the name is "A",
            // start 1 and end 1.
            oVariableItem = null;
            nSPos = 0;
            nEPos = 0;

            String sTemp = sToken;

            //変数は最低７文字(例:[A,1,1]
            if (sTemp.Length < 7)
            {
                return false;
            }

            // 変数のトークン?
            if (sTemp.Substring(0, 1) != "[")
            {
                return false;
            }
            sTemp = sTemp.Substring(1);

            if (sTemp.Substring(sTemp.Length - 1, 1) != "]")
            {
                return false;
            }
            sTemp = sTemp.Substring(0, sTemp.Length - 1);

            // Only the last two parts are positions; everything before them is the name, which may
            // itself contain commas, so "[B,C,2,4]" asks GetItem for "B,C".
            string[] arrTokens = sTemp.Split(',');

            if (arrTokens.Length < 3)
            {
                return false;
            }

            MLEncoding oEncoding = new MLEncoding(m_sCodePageName);

            // 開始位置
            if (!oEncoding.IsDigit(arrTokens[arrTokens.Length - 2],false))
            {
                return false;
            }
            // The check that follows rejects zero and any text ToInt maps to a non-positive value,
            // so positions start at 1.
            nSPos = LibString.ToInt(arrTokens[arrTokens.Length - 2], -1);
            if (nSPos <= 0)
            {
                return false;
            }

            // 終了位置
            if (!oEncoding.IsDigit(arrTokens[arrTokens.Length - 1],false))
            {
                return false;
            }
            nEPos = LibString.ToInt(arrTokens[arrTokens.Length - 1], -1);
            if (nEPos <= 0)
            {
                return false;
            }

            // 変数名の文字列作成
            StringBuilder oVariableName = new StringBuilder();
            for (int nIndex = 0; nIndex < arrTokens.Length - 2; nIndex++)
            {
                if (nIndex != 0)
                {
                    oVariableName.Append(",");
                }
                oVariableName.Append(arrTokens[nIndex]);
            }
            // A well-formed candidate still fails when the name is unknown; Scan then extends the
            // candidate to the next "]" and tries again.
            oVariableItem = GetItem(oVariableName.ToString());
            if (oVariableItem == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 指定した文字列の1行の式を走査します。
        /// </summary>
        /// <param name="sLine">走査する1行文字列</param>
        /// <param name="oItems">演算子の配列が返されます</param>
        /// <param name="oUsedVariables">使われる変数の配列が返されます</param>
        /// <param name="sError">エラーメッセージリソースの種類を表す文字列が返されます </param>
        /// <returns>true:走査できた場合は、falseの場合はエラー</returns>
        private bool Scan(String sLine, out ArrayOfMLCalculateOperator oItems, out List<object> oUsedVariables, out String sError)
        {
            // Tokenizes one line, then validates it in four passes: bracket totals, function
            // argument counts, runs of adjacent operators, and the first and last token. bRet
            // turns false at the first error and sError gets a short key such as "NonOperator";
            // later passes are then skipped, and oItems keeps whatever was added before the
            // failure.
            bool bRet = true;
            int i = 0;

            oItems = new ArrayOfMLCalculateOperator();
            oUsedVariables = new List<object>();
            sError = String.Empty;

            // True after an operand and reset by every operator token; a second operand while it
            // is set, as in "2 3", fails with "NonOperator".
            bool bTokenScaned = false;
            int nNumberOfOpenBracket = 0;
            int nNumberOfCloseBracket = 0;

            // The added space lets the "<"/">" branch look one character ahead even when the
            // comparison is the last character; the space itself is skipped as whitespace. A null
            // line becomes just this space and scans to an empty list.
            sLine = sLine + " ";

            i = 0;
            while (i <= sLine.Length - 1)
            {
                string sToken = sLine.Substring(i, 1);
                // A "[" starts a variable candidate that is tested at every "]" up to the end of
                // the line, not only at the first one.
                if (sToken == @"[")
                {
                    int nNextPos = -1;
                    object oVariableItem = null;
                    MLCalculateOperator oVariable = null;

                    // 変数候補のトークン 
                    StringBuilder sbVariableToken = new StringBuilder(sToken);

                    //閉じ角括弧ごとに変数かどうかを判定する
                    i++;
                    // The loop does not stop at a match: it reads to the end of the line and
                    // records the position after the last "]" whose prefix is a valid variable,
                    // and scanning resumes there. In "[A,1,2]+[B,1,1]", "[A,1,2]" matches, and the
                    // longer text would win only if GetItem knew the name "A,1,2]+[B".
                    while (i <= sLine.Length - 1)
                    {
                        if (sLine.Substring(i, 1) != @"]")
                        {
                            sbVariableToken.Append(sLine.Substring(i, 1));
                            i++;
                        }
                        else
                        {
                            sbVariableToken.Append(sLine.Substring(i, 1));
                            i++;

                            object oVariable2;
                            int nStartPos;
                            int nEndPos;
                            // 変数?
                            if (IsVariable(sbVariableToken.ToString(), out oVariable2, out nStartPos, out nEndPos))
                            {
                                nNextPos = i;
                                oVariableItem = oVariable2;
                                oVariable = new MLCalculateOperator();
                                oVariable.Token = sbVariableToken.ToString();
                                oVariable.TokenClass = EnumTokenClass.VARIABLE;
                                oVariable.Key = GetKey(oVariableItem);
                                oVariable.SPos = nStartPos;
                                oVariable.EPos = nEndPos;
                            }
                        }
                    }

                    // No prefix ending in "]" was a known, well-formed variable, for example an
                    // unclosed "[A,1,1" or an unknown name, so the key is "InvalidItem".
                    if (nNextPos == -1)
                    {
                        sError = "InvalidItem";
                        bRet = false;
                        break;
                    }

                    // Positions are checked against the item's length: with length 4, "[A,3,5]"
                    // fails with "InvalidEndPos" and "[A,4,3]" with "InvalidPosition".
                    if (oVariable.SPos > GetLength(oVariableItem))
                    {
                        sError = "InvalidStartPos";
                        bRet = false;
                        break;
                    }

                    if (oVariable.EPos > GetLength(oVariableItem))
                    {
                        sError = "InvalidEndPos";
                        bRet = false;
                        break;
                    }

                    if (oVariable.SPos > oVariable.EPos)
                    {
                        sError = "InvalidPosition";
                        bRet = false;
                        break;
                    }

                    // オペランドの場合は演算子以外エラー
                    if (bTokenScaned)
                    {
                        sError = "NonOperator";
                        bRet = false;
                        break;
                    }

                    // An operand directly after ")" is also missing its operator, as in
                    // "(1)[A,1,1]".
                    if (oItems.Count > 0)
                    {
                        if (oItems.Last().TokenClass == EnumTokenClass.OPERATOR)
                        {
                            if (oItems.Last().Token == ")")
                            {
                                sError = "NonOperator";
                                bRet = false;
                                break;
                            }
                        }
                    }

                    bTokenScaned = true;
                    i = nNextPos;
                    oItems.Add(oVariable);
                    // Repeated items are listed once, by List.Contains equality, in order of first
                    // use.
                    if (!oUsedVariables.Contains(oVariableItem))
                    {
                        oUsedVariables.Add(oVariableItem);
                    }
                }
                else if (
                    oItems.Count > 1
                    && oItems[oItems.Count - 1].TokenClass == EnumTokenClass.OPERATOR
                    && oItems[oItems.Count - 1].Token.Equals("(")
                    && oItems[oItems.Count - 2].TokenClass == EnumTokenClass.KEYWORD
                    && (oItems[oItems.Count - 2].Token.Equals("HEX2BIN") || oItems[oItems.Count - 2].Token.Equals("HEX2DEC"))
                    && (char.IsDigit(sToken, 0) || char.IsUpper(sToken, 0) || char.IsLower(sToken, 0) || sToken == "\"")
                    )
                {

                    // Right after "HEX2BIN(" or "HEX2DEC(", a hex literal is read with or without
                    // quotes, so "HEX2DEC(1F)" does not split into the number 1 and the name F.
                    // Only the first argument gets this treatment, because the test looks at the
                    // two tokens just before it.
                    StringBuilder sbStringToken = new StringBuilder(sToken);
                    //終了位置のダブルクォーテーションを探す
                    i++;
                    // Letters and digits are collected; a closing quote is taken too and ends the
                    // literal, while any other character ends it without being consumed.
                    while (i <= sLine.Length - 1)
                    {
                        if (char.IsDigit(sLine, i) || char.IsUpper(sLine, i) || char.IsLower(sLine, i))
                        {
                            sbStringToken.Append(sLine.Substring(i, 1));
                            i++;
                        }
                        else
                        {
                            if (sLine.Substring(i, 1) == "\"")
                            {
                                sbStringToken.Append(sLine.Substring(i, 1));
                                i++;
                            }
                            break;
                        }
                    }

                    // Quotes must come as a pair around the whole literal: a quoted or bare 1F
                    // passes, while a quote on only one side, or a lone quote, makes the literal
                    // invalid.
                    bool bIsInvalidStringToken = false;

                    string sStringTokenTrim = sbStringToken.ToString();

                    if (sStringTokenTrim.Length > 1)
                    {
                        if (sStringTokenTrim.Substring(0, 1).Equals("\""))
                        {
                            if (!sStringTokenTrim.Substring(sStringTokenTrim.Length - 1, 1).Equals("\""))
                            {
                                bIsInvalidStringToken = true;
                            }
                        }
                        else if (sStringTokenTrim.Substring(sStringTokenTrim.Length - 1, 1).Equals("\"") && !sStringTokenTrim.Substring(0, 1).Equals("\""))
                        {
                            bIsInvalidStringToken = true;
                        }

                        // Counts the quotes by the length lost when they are removed; exactly zero
                        // or two are allowed.
                        switch (sStringTokenTrim.Length - sStringTokenTrim.Replace("\"", "").Length)
                        {
                            case 0:
                            case 2:
                                break;
                            default:
                                bIsInvalidStringToken = true;
                                break;
                        }
                    }
                    else if (sStringTokenTrim.Length == 1)
                    {
                        if (sStringTokenTrim.Equals("\""))
                        {
                            bIsInvalidStringToken = true;
                        }
                    }

                    // With the quotes dropped, the rest must consist of hex digits per
                    // LibString.IsHexString; the same key "InvalidString" also covers a second
                    // operand in a row.
                    String sToken2 = sbStringToken.ToString().Replace("\"", string.Empty);

                    // 16進数以外の文字が１文字でも含んでいたらエラー
                    if (bTokenScaned || bIsInvalidStringToken || !LibString.IsHexString(sToken2))
                    {
                        sError = "InvalidString";
                        bRet = false;
                        break;
                    }

                    bTokenScaned = true;

                    // The literal is stored as a NUMBER token without quotes, so Level8 returns it
                    // as is, for example "1F", for the function to convert, and Scan's later sign
                    // checks treat it as a number.
                    oItems.Add(new MLCalculateOperator() { Token = sToken2, TokenClass = EnumTokenClass.NUMBER });

                }
                else if (sToken == "\"")
                {
                    // 文字列候補のトークン 
                    StringBuilder sb = new StringBuilder(sToken);
                    //終了位置のダブルクォーテーションを探す
                    i++;
                    // A string runs to the next double quote, which is kept in the token; Level8
                    // later strips the first and last characters. A quote inside a string has no
                    // escape.
                    while (i <= sLine.Length - 1)
                    {
                        if (sLine.Substring(i, 1) != "\"")
                        {
                            sb.Append(sLine.Substring(i, 1));
                            i++;
                        }
                        else
                        {
                            sb.Append(sLine.Substring(i, 1));
                            i++;
                            break;
                        }
                    }
                    // オペランドの場合は演算子以外エラー
                    if (bTokenScaned || (oItems.Count > 0 && oItems.Last().TokenClass == EnumTokenClass.OPERATOR && oItems.Last().Token == ")"))
                    {
                        sError = "NonOperator";
                        bRet = false;
                        break;
                    }
                    bTokenScaned = true;

                    oItems.Add(new MLCalculateOperator() { Token = sb.ToString(), TokenClass = EnumTokenClass.STRING });
                }
                else if (sToken == @"\x09" || sToken == " ")
                {
                    // 半角スペースとeTeX用TABセルの場合は走査しない
                    i++;
                    // Spaces separate tokens but produce none.
                    continue;
                }
                else if (
                    sToken == "(" || sToken == ")" || sToken == "," || sToken == "+" || sToken == "-" || sToken == "*" || sToken == "/"
                    || sToken == @"\" || (m_bCanCondition && sToken == "="))
                {
                    // 括弧区切り文字の場合

                    // カウント
                    if (sToken == "(")
                    {
                        // Only the totals of "(" and ")" are counted here; they are compared after
                        // the loop.
                        nNumberOfOpenBracket++;
                    }
                    else if (sToken == ")")
                    {
                        nNumberOfCloseBracket++;
                    }
                    i++;

                    // 演算トークンのときはクリアする 
                    bTokenScaned = false;
                    // Each separator or arithmetic sign, including "," and, in condition mode,
                    // "=", becomes an OPERATOR token and clears bTokenScaned, so the next operand
                    // is allowed.
                    oItems.Add(new MLCalculateOperator() { Token = sToken, TokenClass = EnumTokenClass.OPERATOR });
                    continue;
                }
                else if (m_bCanCondition && (sToken == ">" || sToken == "<"))
                {
                    // 比較トークンの場合

                    // 比較候補のトークン 
                    StringBuilder sb = new StringBuilder(sToken);
                    i++;
                    // Takes "<=", ">=" or "<>" as one token, and the space added to sLine keeps
                    // this lookahead in range. A ">" followed by "<" stays two tokens, which the
                    // adjacency pass rejects.
                    if (sLine.Substring(i, 1) == "=")
                    {
                        sb.Append(sLine.Substring(i, 1));
                        i++;
                    }
                    else if (sb.ToString() == "<" && sLine.Substring(i, 1) == ">")
                    {
                        sb.Append(sLine.Substring(i, 1));
                        i++;
                    }

                    // 演算トークンのときはクリアする 
                    bTokenScaned = false;
                    oItems.Add(new MLCalculateOperator() { Token = sb.ToString(), TokenClass = EnumTokenClass.OPERATOR });
                    continue;
                }
                else if (Char.IsDigit(sToken, 0))
                {
                    // 数字候補のトークン 
                    StringBuilder sb = new StringBuilder(sToken);
                    // Digits and dots are gathered without checking their layout, so "1.2.3"
                    // becomes one NUMBER token; only decimal.Parse, during evaluation, decides
                    // whether it is a number.
                    i++;
                    while (i <= sLine.Length - 1)
                    {
                        if (!Char.IsDigit(sLine, i) && sLine.Substring(i, 1) != ".")
                        {
                            break;
                        }
                        sb.Append(sLine.Substring(i, 1));
                        i++;
                    }

                    // オペランドの場合は演算子以外エラー
                    if (bTokenScaned || (oItems.Count > 0 && oItems.Last().TokenClass == EnumTokenClass.OPERATOR && oItems.Last().Token == ")"))
                    {
                        sError = "NonOperator";
                        bRet = false;
                        break;
                    }
                    bTokenScaned = true;

                    oItems.Add(new MLCalculateOperator() { Token = sb.ToString(), TokenClass = EnumTokenClass.NUMBER });
                }
                else if (Char.IsUpper(sToken, 0) || Char.IsLower(sToken, 0))
                {
                    // 関数候補のトークン 
                    StringBuilder sb = new StringBuilder(sToken);
                    // A function name is a run of letters that Char.IsUpper or Char.IsLower
                    // accepts; a digit ends it except in the compatibility case below.
                    i++;
                    while (i <= sLine.Length - 1)
                    {
                        if (Char.IsUpper(sLine, i) || Char.IsLower(sLine, i))
                        {
                            sb.Append(sLine.Substring(i, 1));
                            i++;
                        }
                        else if (
                            (sb.ToString().Equals("BIN") || sb.ToString().Equals("HEX") || sb.ToString().Equals("DEC"))
                            && m_bEnableVe6FuncCompatible
                            && sLine.Substring(i, 1).Equals("2")
                            )
                        {
                            // With the compatibility flag, "BIN", "HEX" or "DEC" followed by "2"
                            // keeps reading, so "DEC2BIN" is one name. The test applies only while
                            // the name is exactly one of those three words, so a second "2" ends
                            // the name.
                            sb.Append(sLine.Substring(i, 1));
                            i++;
                        }
                        else
                        {
                            break;
                        }
                    }

                    // The whole run of letters must name a registered function; unknown words,
                    // including variable names written without brackets, give "InvalidString".
                    if (!this.IsFunction(sb.ToString()))
                    {
                        sError = "InvalidString";
                        bRet = false;
                        break;
                    }

                    // オペランドの場合は演算子以外エラー
                    if (bTokenScaned)
                    {
                        sError = "NonOperator";
                        bRet = false;
                        break;
                    }

                    if (oItems.Count > 0)
                    {
                        if (oItems.Last().TokenClass == EnumTokenClass.OPERATOR)
                        {
                            if (oItems.Last().Token == ")")
                            {
                                sError = "NonOperator";
                                bRet = false;
                                break;
                            }
                        }
                    }
                    bTokenScaned = true;

                    // The function name becomes a KEYWORD token and counts as an operand, so
                    // another operand right after it fails; its "(" is checked in the argument
                    // pass.
                    oItems.Add(new MLCalculateOperator() { Token = sb.ToString(), TokenClass = EnumTokenClass.KEYWORD });
                }
                else
                {
                    // 不正な文字
                    sError = "UnknownChar";
                    // Any other character, for example "%", or outside condition mode "=", "<" or
                    // ">", stops the scan with "UnknownChar".
                    bRet = false;
                    break;
                }
            }
            if (bRet)
            {
                // Equal totals are enough here; "(1))(" passes this test and fails in the
                // adjacency pass instead.
                if (nNumberOfOpenBracket != nNumberOfCloseBracket)
                {
                    sError = "BracketMisMatch";
                    bRet = false;
                }
            }
            if (bRet)
            {
                // For each function keyword, walks forward to the matching ")" and counts commas
                // at nesting depth zero; the argument count is the commas plus one. In
                // "F(G(1,2),3)" the comma inside G is at depth one, so F counts two arguments, and
                // G, checked on its own turn, counts two as well.
                for (int nIndex = 0; nIndex < oItems.Count; nIndex++)
                {
                    if (oItems[nIndex].TokenClass == EnumTokenClass.KEYWORD)
                    {
                        bool bOpened = false;
                        bool bClosed = false;
                        int nArgCount = 0;
                        // Starts at -1, so the function's own "(" brings it to 0 and the matching
                        // ")" back to -1, which ends the walk.
                        int nBracketCount = -1;
                        // 引数のカウント
                        for (int nIndex2 = nIndex + 1; nIndex2 < oItems.Count; nIndex2++)
                        {
                            // Only OPERATOR tokens are examined; operands inside the arguments are
                            // skipped. Any operator other than "(" met before the opening bracket,
                            // as in "LEN+1", fails with "ArgumentMisMatch".
                            if (oItems[nIndex2].TokenClass == EnumTokenClass.OPERATOR)
                            {
                                if (oItems[nIndex2].Token == "(")
                                {
                                    bOpened = true;
                                    nBracketCount++;
                                }
                                else if (oItems[nIndex2].Token == ")")
                                {
                                    if (!bOpened)
                                    {
                                        sError = "ArgumentMisMatch";
                                        bRet = false;
                                        break;
                                    }
                                    bClosed = true;

                                    nBracketCount--;
                                    if (nBracketCount == -1)
                                    {
                                        break;
                                    }
                                }
                                else if (oItems[nIndex2].Token == ",")
                                {
                                    if (!bOpened)
                                    {
                                        sError = "ArgumentMisMatch";
                                        bRet = false;
                                        break;
                                    }

                                    if (nBracketCount == 0)
                                    {
                                        // Only commas at depth zero separate this function's own
                                        // arguments.
                                        nArgCount++;
                                    }
                                }
                                else
                                {
                                    if (oItems[nIndex2].Token != @"\x09" && oItems[nIndex2].Token != " ")
                                    {
                                        if (!bOpened)
                                        {
                                            sError = "ArgumentMisMatch";
                                            bRet = false;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        if (bRet)
                        {
                            // Fails when the brackets never opened or closed, or when commas plus
                            // one falls outside the range from GetFunctionArgumentCountMin to
                            // GetFunctionArgumentCountMax; for a function with two declared
                            // arguments, one of them optional, one or two arguments pass.
                            if (!bOpened || !bClosed
                                || GetFunctionArgumentCountMin(oItems[nIndex].Token) > nArgCount + 1
                                || GetFunctionArgumentCountMax(oItems[nIndex].Token) < nArgCount + 1)
                            {
                                sError = "ArgumentMisMatch";
                                bRet = false;
                            }
                        }
                    }
                }
            }
            if (bRet)
            {
                // nOperatorCount counts consecutive operators. "(" sets it to 1 because a sign may
                // follow it as after any operator, ")" resets it to 0 because it ends an operand,
                // and any non-operator resets it too.
                int nOperatorCount = 0;
                for (int nIndex = 0; nIndex < oItems.Count; nIndex++)
                {
                    if (oItems[nIndex].TokenClass == EnumTokenClass.OPERATOR)
                    {
                        if (oItems[nIndex].Token == "(")
                        {
                            // ")(" is rejected, so "(1)(2)" fails with "BracketError".
                            if (nIndex > 0 && oItems[nIndex - 1].TokenClass == EnumTokenClass.OPERATOR && oItems[nIndex - 1].Token == ")")
                            {
                                bRet = false;
                                sError = "BracketError";
                                break;
                            }
                            nOperatorCount = 1;
                        }
                        else if (oItems[nIndex].Token == ")")
                        {
                            // Empty brackets such as "()" are rejected here with "BracketError".
                            if (nIndex > 0 && oItems[nIndex - 1].TokenClass == EnumTokenClass.OPERATOR && oItems[nIndex - 1].Token == "(")
                            {
                                bRet = false;
                                sError = "BracketError";
                                break;
                            }
                            nOperatorCount = 0;
                        }
                        else
                        {
                            nOperatorCount++;
                            if (oItems[nIndex].Token == "+" || oItems[nIndex].Token == "-")
                            {
                                // A sign may follow at most one operator, and then only directly
                                // before a NUMBER: "2*-3" and "(-3)" pass, while "2*-[A,1,1]",
                                // "2*-(3)" and "2+-+3" fail with "OperatorError".
                                if (nOperatorCount > 2)
                                {
                                    bRet = false;
                                    sError = "OperatorError";
                                    break;
                                }
                                else if (nOperatorCount == 2)
                                {
                                    // 前にある演算子が+または-の場合は、後ろは数字でなければならない
                                    if (nIndex >= oItems.Count - 1)
                                    {
                                        bRet = false;
                                        sError = "OperatorError";
                                        break;
                                    }
                                    else if (oItems[nIndex + 1].TokenClass != EnumTokenClass.NUMBER)
                                    {
                                        bRet = false;
                                        sError = "OperatorError";
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                if (nOperatorCount >= 2)
                                {
                                    if (oItems[nIndex].Token == "(" || oItems[nIndex].Token == ")")
                                    {
                                        bRet = false;
                                        sError = "BracketError";
                                        break;
                                    }
                                    else
                                    {
                                        bRet = false;
                                        sError = "OperatorError";
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        nOperatorCount = 0;
                    }
                }
            }
            if (bRet && oItems.Count > 0)
            {
                // The expression may begin only with "(", an operand, or a sign directly before a
                // NUMBER: "-5+3" passes, "-(5)" and "*5" give "OperatorError", and a leading ")"
                // gives "BracketError".
                MLCalculateOperator oOperator = oItems.First();
                if (oOperator.TokenClass == EnumTokenClass.OPERATOR && oOperator.Token != "(")
                {
                    if (oOperator.Token == ")")
                    {
                        bRet = false;
                        sError = "BracketError";
                    }
                    else if (oOperator.Token == "+" || oOperator.Token == "-")
                    {
                        if (oItems.Count > 1)
                        {
                            if (oItems[1].TokenClass != EnumTokenClass.NUMBER)
                            {
                                bRet = false;
                                sError = "OperatorError";
                            }
                        }
                        else
                        {
                            bRet = false;
                            sError = "OperatorError";
                        }
                    }
                    else
                    {
                        bRet = false;
                        sError = "OperatorError";
                    }
                }
                if (bRet)
                {
                    // The expression may end only with ")" or an operand; a trailing "(" is a
                    // "BracketError", and any other trailing operator, as in "5+", an
                    // "OperatorError".
                    oOperator = oItems.Last();
                    if (oOperator.TokenClass == EnumTokenClass.OPERATOR && oOperator.Token != ")")
                    {
                        if (oOperator.Token == "(")
                        {
                            bRet = false;
                            sError = "BracketError";
                        }
                        else
                        {
                            bRet = false;
                            sError = "OperatorError";
                        }
                    }
                }
            }
            return bRet;
        }
        #endregion
        #region キュー
        /// <summary>
        /// 演算子の配列からキュー（FIFO）を作る
        /// </summary>
        /// <param name="oOperators">演算子の配列</param>
        /// <returns>演算子のキュー</returns>
        private Queue CreateQueue(ArrayOfMLCalculateOperator oOperators)
        {
            // Copies the tokens in order into a non-generic Queue, so the level methods consume
            // them front to back with Peek and Dequeue.
            Queue oTokens = new Queue();
            foreach (MLCalculateOperator oOperator in oOperators)
            {
                oTokens.Enqueue(oOperator);
            }
            return oTokens;
        }
        #endregion
        #region 数値処理
        /// <summary>
        /// 文字列を数値に解析します。
        /// </summary>
        /// <param name="sValue">変換する文字列</param>
        /// <returns>数値</returns>
        private decimal Parse(string sValue)
        {
            // Parses with the current thread culture, allowing surrounding whitespace, a leading
            // sign, a decimal point, group separators and an exponent. So "1.5E3" gives 1500, and
            // a variable value "1,234" gives 1234 under a culture whose group separator is ",";
            // text such as "True" or "1F" throws FormatException.
            NumberStyles oStyles = NumberStyles.AllowLeadingWhite
                | NumberStyles.AllowTrailingWhite
                | NumberStyles.AllowLeadingSign
                | NumberStyles.AllowDecimalPoint
                | NumberStyles.AllowThousands
                | NumberStyles.AllowExponent;
            IFormatProvider oFormatProvider = Thread.CurrentThread.CurrentCulture;
            return decimal.Parse(sValue, oStyles, oFormatProvider);
        }

        /// <summary>
        /// 数値を文字列に変換します。
        /// </summary>
        /// <param name="nValue">変換する数値</param>
        /// <returns>文字列</returns>
        private string ToString(decimal nValue)
        {
            // Writes up to 25 decimal places in the current culture, with trailing zeros dropped
            // and no group separators: 7.50 becomes "7.5" and 10 / 4 becomes "2.5".
            return nValue.ToString("0.#########################");
        }

        /// <summary>
        /// 文字列を文字列に変換します。
        /// </summary>
        /// <param name="sValue">変換する文字列</param>
        /// <returns>文字列</returns>
        private string ToString(string sValue)
        {
            // Parses first, so non-numeric text throws even though it would be returned unchanged.
            // Only text containing "E" or "e" is rewritten from its decimal value, so "1.5E3"
            // becomes "1500" while "007" stays "007".
            decimal nValue = this.Parse(sValue);
            if (sValue.IndexOfAny(new char[] { 'E', 'e' }) <= -1)
            {
                return sValue;
            }
            return this.ToString(nValue);
        }
        #endregion
        #region Level Methods
        /// <summary>
        /// 演算子の優先レベルによる計算処理を行います。
        /// </summary>
        /// <param name="oTokens">トークンのキュー（FIFO）</param>
        /// <param name="bIsNumeric">数値項目として計算をする</param>
        /// <returns>計算結果</returns>
        private string Level0(Queue oTokens, bool bIsNumeric)
        {
            // Entry point of the recursive descent: each LevelN takes an operand from Level(N+1)
            // and hands it to LevelN_Prime, which loops through the operators at its own level.
            // Function arguments and bracketed sub-expressions call back in here.
            return Level1(oTokens, bIsNumeric);
        }

        /// <summary>
        /// 演算子の優先レベルによる計算処理を行います。
        /// </summary>
        /// <param name="oTokens">トークンのキュー（FIFO）</param>
        /// <param name="bIsNumeric">数値項目として計算をする</param>
        /// <returns>計算結果</returns>
        private string Level1_Prime(Queue oTokens, bool bIsNumeric, string sResult)
        {
            // Applies "=" and "<>" from left to right: it consumes the operator, evaluates the
            // right side at LEVEL2, combines the two, and recurses with the result. Any token not
            // registered at LEVEL1 ends the chain and stays in the queue.
            MLCalculateOperator oOperator;
            MLCalculateOperator oOperator2 = null;

            // トークンの最終に達したら、すぐにリターンする
            if (oTokens.Count > 0)
            {
                oOperator = (MLCalculateOperator)(oTokens.Peek());
            }
            else
            {
                return sResult;
            }

            if (this.IsOperator(oOperator.Token, EnumPrecedence.LEVEL1, out oOperator2))
            {
                oTokens.Dequeue();
                sResult = this.CalcOperator(oOperator2, sResult, Level2(oTokens, bIsNumeric));
                sResult = this.Level1_Prime(oTokens, bIsNumeric, sResult);
            }
            return sResult;
        }

        /// <summary>
        /// 演算子の優先レベルによる計算処理を行います。
        /// </summary>
        /// <param name="oTokens">トークンのキュー（FIFO）</param>
        /// <param name="bIsNumeric">数値項目として計算をする</param>
        /// <returns>計算結果</returns>
        private string Level1(Queue oTokens, bool bIsNumeric)
        {
            return this.Level1_Prime(oTokens, bIsNumeric, Level2(oTokens, bIsNumeric));
        }

        /// <summary>
        /// 演算子の優先レベルによる計算処理を行います。
        /// </summary>
        /// <param name="oTokens">トークンのキュー（FIFO）</param>
        /// <param name="bIsNumeric">数値項目として計算をする</param>
        /// <returns>計算結果</returns>
        private string Level2_Prime(Queue oTokens, bool bIsNumeric, string sResult)
        {
            // Same pattern for "<", ">", "<=" and ">=", with the right operand taken from Level3,
            // so "1+1<3" compares "2" with "3" and gives "True".
            MLCalculateOperator oOperator;
            MLCalculateOperator oOperator2 = null;

            // トークンの最終に達したら、すぐにリターンする
            if (oTokens.Count > 0)
            {
                oOperator = (MLCalculateOperator)(oTokens.Peek());
            }
            else
            {
                return sResult;
            }

            if (this.IsOperator(oOperator.Token, EnumPrecedence.LEVEL2, out oOperator2))
            {
                oTokens.Dequeue();
                sResult = this.CalcOperator(oOperator2, sResult, Level3(oTokens, bIsNumeric));
                sResult = this.Level2_Prime(oTokens, bIsNumeric, sResult);
            }
            return sResult;
        }

        /// <summary>
        /// 演算子の優先レベルによる計算処理を行います。
        /// </summary>
        /// <param name="oTokens">トークンのキュー（FIFO）</param>
        /// <param name="bIsNumeric">数値項目として計算をする</param>
        /// <returns>計算結果</returns>
        private string Level2(Queue oTokens, bool bIsNumeric)
        {
            return this.Level2_Prime(oTokens, bIsNumeric, Level3(oTokens, bIsNumeric));
        }

        /// <summary>
        /// 演算子の優先レベルによる計算処理を行います。
        /// </summary>
        /// <param name="oTokens">トークンのキュー（FIFO）</param>
        /// <param name="bIsNumeric">数値項目として計算をする</param>
        /// <returns>計算結果</returns>
        private string Level3_Prime(Queue oTokens, bool bIsNumeric, string sResult)
        {
            MLCalculateOperator oOperator;
            MLCalculateOperator oOperator2 = null;

            // トークンの最終に達したら、すぐにリターンする
            if (oTokens.Count > 0)
            {
                oOperator = (MLCalculateOperator)(oTokens.Peek());
            }
            else
            {
                return sResult;
            }

            // Binary "+" and "-": the recursion makes them left-associative, so "10-3-2" computes
            // "7" first and then "5", and because Level4 takes the right operand, "1+2*3" gives
            // "7".
            if (this.IsOperator(oOperator.Token, EnumPrecedence.LEVEL3, out oOperator2))
            {
                oTokens.Dequeue();
                sResult = this.CalcOperator(oOperator2, sResult, Level4(oTokens, bIsNumeric));
                sResult = this.Level3_Prime(oTokens, bIsNumeric, sResult);
            }
            return sResult;
        }

        /// <summary>
        /// 演算子の優先レベルによる計算処理を行います。
        /// </summary>
        /// <param name="oTokens">トークンのキュー（FIFO）</param>
        /// <param name="bIsNumeric">数値項目として計算をする</param>
        /// <returns>計算結果</returns>
        private string Level3(Queue oTokens, bool bIsNumeric)
        {
            return this.Level3_Prime(oTokens, bIsNumeric, Level4(oTokens, bIsNumeric));
        }

        /// <summary>
        /// 演算子の優先レベルによる計算処理を行います。
        /// </summary>
        /// <param name="oTokens">トークンのキュー（FIFO）</param>
        /// <param name="bIsNumeric">数値項目として計算をする</param>
        /// <returns>計算結果</returns>
        private string Level4_Prime(Queue oTokens, bool bIsNumeric, string sResult)
        {
            MLCalculateOperator oOperator;
            MLCalculateOperator oOperator2 = null;

            // トークンの最終に達したら、すぐにリターンする
            if (oTokens.Count > 0)
            {
                oOperator = (MLCalculateOperator)(oTokens.Peek());
            }
            else
            {
                return sResult;
            }

            // "*", "/" and "\" follow the same pattern, with Level5 supplying each right operand.
            if (this.IsOperator(oOperator.Token, EnumPrecedence.LEVEL4, out oOperator2))
            {
                oTokens.Dequeue();
                sResult = this.CalcOperator(oOperator2, sResult, Level5(oTokens, bIsNumeric));
                sResult = this.Level4_Prime(oTokens, bIsNumeric, sResult);
            }
            return sResult;
        }

        /// <summary>
        /// 演算子の優先レベルによる計算処理を行います。
        /// </summary>
        /// <param name="oTokens">トークンのキュー（FIFO）</param>
        /// <param name="bIsNumeric">数値項目として計算をする</param>
        /// <returns>計算結果</returns>
        private string Level4(Queue oTokens, bool bIsNumeric)
        {
            return this.Level4_Prime(oTokens, bIsNumeric, this.Level5(oTokens, bIsNumeric));
        }

        /// <summary>
        /// 演算子の優先レベルによる計算処理を行います。
        /// </summary>
        /// <param name="oTokens">トークンのキュー（FIFO）</param>
        /// <param name="bIsNumeric">数値項目として計算をする</param>
        /// <returns>計算結果</returns>
        private string Level5_Prime(Queue oTokens, bool bIsNumeric, string sResult)
        {
            MLCalculateOperator oOperator;
            MLCalculateOperator oOperator2 = null;

            // トークンの最終に達したら、すぐにリターンする
            if (oTokens.Count > 0)
            {
                oOperator = (MLCalculateOperator)(oTokens.Peek());
            }
            else
            {
                return sResult;
            }

            // Same pattern at LEVEL5; InitOperators registers no operator at that level, so with
            // the table as built this returns sResult unchanged.
            if (this.IsOperator(oOperator.Token, EnumPrecedence.LEVEL5, out oOperator2))
            {
                oTokens.Dequeue();
                sResult = this.CalcOperator(oOperator2, sResult, Level6(oTokens, bIsNumeric));
                sResult = this.Level5_Prime(oTokens, bIsNumeric, sResult);
            }
            return sResult;
        }

        /// <summary>
        /// 演算子の優先レベルによる計算処理を行います。
        /// </summary>
        /// <param name="oTokens">トークンのキュー（FIFO）</param>
        /// <param name="bIsNumeric">数値項目として計算をする</param>
        /// <returns>計算結果</returns>
        private string Level5(Queue oTokens, bool bIsNumeric)
        {
            return this.Level5_Prime(oTokens, bIsNumeric, this.Level6(oTokens, bIsNumeric));
        }

        /// <summary>
        /// 演算子の優先レベルによる計算処理を行います。
        /// </summary>
        /// <param name="oTokens">トークンのキュー（FIFO）</param>
        /// <param name="bIsNumeric">数値項目として計算をする</param>
        /// <returns>計算結果</returns>
        private string Level6_Prime(Queue oTokens, bool bIsNumeric)
        {
            // Handles at most one leading sign before a Level7 operand. It is the first level to
            // throw on an empty queue, which is how an empty token list, or an operator with no
            // operand after it, becomes "InvalidExpression".
            MLCalculateOperator oOperator;
            MLCalculateOperator oOperator2 = null;

            // トークンの最終に達したら、エラー
            if (oTokens.Count > 0)
            {
                oOperator = (MLCalculateOperator)(oTokens.Peek());
            }
            else
            {
                throw new Exception("InvalidExpression");
            }

            // A unary sign takes only the Level7 operand right after it, so "-2*3" is (-2)*3; a
            // second sign would reach Level8 and fail with "NotSupportExpression".
            if (this.IsOperator(oOperator.Token, EnumPrecedence.LEVEL6, out oOperator2))
            {
                oTokens.Dequeue();
                return this.CalcOperator(oOperator2, Level7(oTokens, bIsNumeric));
            }
            return this.Level7(oTokens, bIsNumeric);
        }

        /// <summary>
        /// 演算子の優先レベルによる計算処理を行います。
        /// </summary>
        /// <param name="oTokens">トークンのキュー（FIFO）</param>
        /// <param name="bIsNumeric">数値項目として計算をする</param>
        /// <returns>計算結果</returns>
        private string Level6(Queue oTokens, bool bIsNumeric)
        {
            return this.Level6_Prime(oTokens, bIsNumeric);
        }

        /// <summary>
        /// 演算子の優先レベルによる計算処理を行います。
        /// </summary>
        /// <param name="oTokens">トークンのキュー（FIFO）</param>
        /// <param name="sResult">これまでの計算結果</param>
        /// <returns>計算結果</returns>
        private string Level7_Prime(Queue oTokens, string sResult)
        {
            MLCalculateOperator oOperator;
            MLCalculateOperator oOperator2 = null;

            // トークンの最終に達したら、すぐにリターンする
            if (oTokens.Count > 0)
            {
                oOperator = (MLCalculateOperator)(oTokens.Peek());
            }
            else
            {
                return sResult;
            }

            // After an operand, a "(" is dequeued and passed to CalcOperator, which has no case
            // for it, so input such as "2(3)" ends in "UnknownOperator".
            if (this.IsOperator(oOperator.Token, EnumPrecedence.LEVEL7, out oOperator2))
            {
                oTokens.Dequeue();
                return this.CalcOperator(oOperator2, sResult);
            }
            return sResult;
        }

        /// <summary>
        /// 演算子の優先レベルによる計算処理を行います。
        /// </summary>
        /// <param name="oTokens">トークンのキュー（FIFO）</param>
        /// <param name="bIsNumeric">数値項目として計算をする</param>
        /// <returns>計算結果</returns>
        private string Level7(Queue oTokens, bool bIsNumeric)
        {
            // Reads the primary first, then gives Level7_Prime one chance to act on the token that
            // follows it.
            return this.Level7_Prime(oTokens, this.Level8(oTokens, bIsNumeric));
        }

        /// <summary>
        /// 演算子の優先レベルによる計算処理を行います。
        /// </summary>
        /// <param name="oTokens">トークンのキュー（FIFO）</param>
        /// <param name="bIsNumeric">数値項目として計算をする</param>
        /// <returns>計算結果</returns>
        private string Level8(Queue oTokens, bool bIsNumeric)
        {
            // Reads one primary: a bracketed sub-expression, a function call, a number, a string
            // or a variable; an empty queue throws "InvalidExpression".
            MLCalculateOperator oOperator;

            // トークンの最終に達したら、エラー
            if (oTokens.Count > 0)
            {
                oOperator = (MLCalculateOperator)(oTokens.Peek());
            }
            else
            {
                throw new Exception("InvalidExpression");
            }
            // 先頭のトークンが"("なら、この値も再帰するが
            // ")"を読んだら再帰から戻る
            if (oOperator.Token == "(")
            {
                // The bracket contents are evaluated by a fresh Level0, which stops at the first
                // unregistered token. That token must be ")", so "(1,2)" throws "BracketMisMatch"
                // when it reaches ",".
                oTokens.Dequeue();
                string sResult = this.Level0(oTokens, bIsNumeric);
                oOperator = (MLCalculateOperator)(oTokens.Dequeue());
                if (oOperator.Token != ")")
                {
                    throw new Exception("BracketMisMatch");
                }
                return sResult;
            }
            // 先頭のトークンがキーワード(関数)なら
            if (oOperator.TokenClass == EnumTokenClass.KEYWORD)
            {
                // The function name is dequeued, and CalcFunction reads the bracketed arguments
                // from the same queue.
                oTokens.Dequeue();
                return this.CalcFunction(oOperator.Token, oTokens);
            }

            // 先頭のトークンが数値だったら、
            // 文字列（トークン）をそのまま返す
            else if (oOperator.TokenClass == EnumTokenClass.NUMBER)
            {
                oTokens.Dequeue();
                // Number text is returned exactly as scanned, so "007", or a hex literal such as
                // "1F", reaches the caller unchanged; arithmetic reparses it.
                return oOperator.Token;
            }
            // 先頭のトークンが文字列だったら、
            // 前後のダブルクォーテーションを取り除く
            else if (oOperator.TokenClass == EnumTokenClass.STRING)
            {
                oTokens.Dequeue();
                // Drops the surrounding quotes: a quoted ab gives "ab".
                return oOperator.Token.Substring(1, oOperator.Token.Length - 2);
            }
            // 先頭のトークンが変数だったら、変数の値を取得する
            else if (oOperator.TokenClass == EnumTokenClass.VARIABLE)
            {
                oTokens.Dequeue();
                // The variable's text comes from the subclass, read at the positions Scan checked;
                // bIsNumeric is false when the nearest enclosing function is LEN or SEARCH, and
                // true otherwise.
                return this.GetValue(oOperator.Key, oOperator.SPos, oOperator.EPos, bIsNumeric);
            }

            // Any other token in operand position, such as an operator, throws
            // "NotSupportExpression".
            throw new Exception("NotSupportExpression");
        }

        /// <summary>
        /// 関数の引数値を取得します
        /// </summary>
        /// <param name="oTokens">トークンのキュー（FIFO）</param>
        /// <param name="sFunction">関数名</param>
        /// <returns>関数の引数値のリスト</returns>
        private List<string> Arguments(Queue oTokens, string sFunction)
        {
            MLCalculateOperator oOperator;
            // LEN and SEARCH evaluate their arguments with bIsNumeric false, which reaches
            // GetValue for variables anywhere in those arguments outside a nested call; other
            // functions pass true, and a nested function decides again for its own arguments.
            bool bIsNumeric = true;

            if (sFunction == "LEN" || sFunction == "SEARCH")
            {
                bIsNumeric = false;
            }

            List<string> oVariables = new List<string>();

            if (oTokens.Count > 0)
            {
                // The function name must be followed by "("; otherwise, or when the queue is
                // empty, "NonArgument" is thrown.
                oOperator = (MLCalculateOperator)(oTokens.Peek());

                // トークンが左括弧（(）で始まる場合
                if (oOperator.Token == "(")
                {
                    // 左括弧を取り除く
                    oTokens.Dequeue();

                    // 右括弧が次に移項して、引数がない場合
                    oOperator = (MLCalculateOperator)(oTokens.Peek());
                    if (oOperator.Token == ")")
                    {
                        oTokens.Dequeue();
                    }
                    // 引数がある場合
                    else
                    {
                        // Each argument is a full Level0 expression, which stops at "," or ")"
                        // because neither is registered at levels 1 to 7. The separator is then
                        // dequeued: "," starts the next argument and ")" ends the list, so
                        // "F(1,2+3)" yields the list "1", "5".
                        oVariables.Add(this.Level0(oTokens, bIsNumeric));
                        oOperator = (MLCalculateOperator)(oTokens.Dequeue());
                        while (oOperator.Token != ")")
                        {
                            if (oOperator.Token == ",")
                            {
                                oVariables.Add(this.Level0(oTokens, bIsNumeric));
                            }
                            else
                            {
                                // Any other separator throws "ArgumentMisMatch"; if the queue runs
                                // out before ")", Queue.Dequeue throws InvalidOperationException
                                // instead.
                                throw new Exception("ArgumentMisMatch");
                            }
                            oOperator = (MLCalculateOperator)(oTokens.Dequeue());
                        }
                    }

                    return oVariables;
                }
            }

            throw new Exception("NonArgument");
        }

        /// <summary>
        /// オペランドを演算します。
        /// </summary>
        /// <param name="oOperator">オペレータ</param>
        /// <param name="sOperand1">オペランド1</param>
        /// <param name="sOperand2">オペランド2</param>
        /// <returns>計算値</returns>
        private string CalcOperator(MLCalculateOperator oOperator, string sOperand1, string sOperand2 = "")
        {
            decimal nOperand1 = 0;
            decimal nOperand2 = 0;
            decimal nResult1 = 0;
            decimal nResult2 = 0;
            decimal nResult3 = 0;

            // Parses operands as decimal for arithmetic, and for comparisons too when the compare
            // type is Numeric. PrecedenceLevel separates binary "+" and "-" (LEVEL3) from unary
            // ones (LEVEL6), for which sOperand2 keeps its default "".
            switch (oOperator.Token.ToLower())
            {
                case "+":
                    // In condition mode with Char comparison, "+" joins strings, so "ab" plus "c"
                    // gives "abc"; the unary form appends the default "" and returns the operand
                    // unchanged.
                    if (m_bCanCondition && m_eCompareType == EnumCompareType.Char)
                    {
                        return sOperand1 + sOperand2;
                    }
                    else
                    {
                        switch (oOperator.PrecedenceLevel)
                        {
                            case EnumPrecedence.LEVEL3:
                                nOperand1 = this.Parse(sOperand1);
                                nOperand2 = this.Parse(sOperand2);
                                return this.ToString(nOperand2 + nOperand1);
                            case EnumPrecedence.LEVEL6:
                                nOperand1 = this.Parse(sOperand1);
                                return this.ToString(nOperand1);
                            default:
                                throw new Exception("UnknownOperator");
                        }
                    }
                case "-":
                    switch (oOperator.PrecedenceLevel)
                    {
                        case EnumPrecedence.LEVEL3:
                            nOperand1 = this.Parse(sOperand1);
                            nOperand2 = this.Parse(sOperand2);
                            return this.ToString(nOperand1 - nOperand2);
                        case EnumPrecedence.LEVEL6:
                            nOperand1 = this.Parse(sOperand1);
                            // Unary minus multiplies by -1 and reformats, so "-" before "2.50"
                            // gives "-2.5".
                            return this.ToString(-1 * nOperand1);
                        default:
                            throw new Exception("UnknownOperator");
                    }
                case "*":
                    nOperand1 = this.Parse(sOperand1);
                    nOperand2 = this.Parse(sOperand2);
                    return this.ToString(nOperand2 * nOperand1);
                case "/":
                    nOperand1 = this.Parse(sOperand1);
                    nOperand2 = this.Parse(sOperand2);
                    // Decimal division; a zero divisor throws DivideByZeroException, whose message
                    // becomes sError in Run.
                    return this.ToString(nOperand1 / nOperand2);
                case @"\":
                    // Integer division truncating toward zero: both operands, and then the
                    // quotient, drop their fractions. So 7.9 \ 2.5 becomes 7 / 2 = 3.5 and gives
                    // "3", -7 \ 2 gives "-3", and 5 \ 0.5 divides by 0 and throws.
                    nOperand1 = this.Parse(sOperand1);
                    nOperand2 = this.Parse(sOperand2);
                    nResult1 = nOperand1 > 0 ? Math.Floor(nOperand1) : Math.Ceiling(nOperand1);
                    nResult2 = nOperand2 > 0 ? Math.Floor(nOperand2) : Math.Ceiling(nOperand2);
                    nResult3 = nResult1 / nResult2;
                    return this.ToString(nResult3 > 0 ? Math.Floor(nResult3) : Math.Ceiling(nResult3));
                case "=":
                    // With the Numeric compare type both sides are parsed, so "10" = "10.0" is
                    // "True"; otherwise the text is compared case-sensitively with the invariant
                    // culture, where "10" < "9" is "True". All the comparisons below follow this
                    // split.
                    if (m_eCompareType == EnumCompareType.Numeric)
                    {
                        nOperand1 = this.Parse(sOperand1);
                        nOperand2 = this.Parse(sOperand2);
                        if (nOperand1 == nOperand2)
                        {
                            return TrueValue;
                        }
                        else
                        {
                            return FalseValue;
                        }
                    }
                    else
                    {
                        if (String.Compare(sOperand1, sOperand2, false, CultureInfo.InvariantCulture) == 0)
                        {
                            return TrueValue;
                        }
                        else
                        {
                            return FalseValue;
                        }
                    }
                case "<>":
                    if (m_eCompareType == EnumCompareType.Numeric)
                    {
                        nOperand1 = this.Parse(sOperand1);
                        nOperand2 = this.Parse(sOperand2);
                        if (nOperand1 != nOperand2)
                        {
                            return TrueValue;
                        }
                        else
                        {
                            return FalseValue;
                        }
                    }
                    else
                    {
                        if (String.Compare(sOperand1, sOperand2, false, CultureInfo.InvariantCulture) != 0)
                        {
                            return TrueValue;
                        }
                        else
                        {
                            return FalseValue;
                        }
                    }
                case "<":
                    if (m_eCompareType == EnumCompareType.Numeric)
                    {
                        nOperand1 = this.Parse(sOperand1);
                        nOperand2 = this.Parse(sOperand2);
                        if (nOperand1 < nOperand2)
                        {
                            return TrueValue;
                        }
                        else
                        {
                            return FalseValue;
                        }
                    }
                    else
                    {
                        if (String.Compare(sOperand1, sOperand2, false, CultureInfo.InvariantCulture) < 0)
                        {
                            return TrueValue;
                        }
                        else
                        {
                            return FalseValue;
                        }
                    }
                case ">":
                    if (m_eCompareType == EnumCompareType.Numeric)
                    {
                        nOperand1 = this.Parse(sOperand1);
                        nOperand2 = this.Parse(sOperand2);
                        if (nOperand1 > nOperand2)
                        {
                            return TrueValue;
                        }
                        else
                        {
                            return FalseValue;
                        }
                    }
                    else
                    {
                        if (String.Compare(sOperand1, sOperand2, false, CultureInfo.InvariantCulture) > 0)
                        {
                            return TrueValue;
                        }
                        else
                        {
                            return FalseValue;
                        }
                    }
                case "<=":
                    if (m_eCompareType == EnumCompareType.Numeric)
                    {
                        nOperand1 = this.Parse(sOperand1);
                        nOperand2 = this.Parse(sOperand2);
                        if (nOperand1 <= nOperand2)
                        {
                            return TrueValue;
                        }
                        else
                        {
                            return FalseValue;
                        }
                    }
                    else
                    {
                        if (String.Compare(sOperand1, sOperand2, false, CultureInfo.InvariantCulture) <= 0)
                        {
                            return TrueValue;
                        }
                        else
                        {
                            return FalseValue;
                        }
                    }
                case ">=":
                    if (m_eCompareType == EnumCompareType.Numeric)
                    {
                        nOperand1 = this.Parse(sOperand1);
                        nOperand2 = this.Parse(sOperand2);
                        if (nOperand1 >= nOperand2)
                        {
                            return TrueValue;
                        }
                        else
                        {
                            return FalseValue;
                        }
                    }
                    else
                    {
                        if (String.Compare(sOperand1, sOperand2, false, CultureInfo.InvariantCulture) >= 0)
                        {
                            return TrueValue;
                        }
                        else
                        {
                            return FalseValue;
                        }
                    }
            }
            // Reached by a token with no case above, such as "(".
            throw new Exception("UnknownOperator");
        }

        /// <summary>
        /// 関数を演算します。
        /// </summary>
        /// <param name="sFunction">関数名</param>
        /// <param name="oTokens">トークンのキュー（FIFO）</param>
        /// <returns>計算値</returns>
        private string CalcFunction(string sFunction, Queue oTokens)
        {
            // Looks up the function before reading its arguments, so an unknown name throws
            // "UnknownFunction" while its bracket is still queued.
            FunctionInfo oFunctionInfo = m_oCommonSettings.FunctionInfos.GetFunction(sFunction);
            if (oFunctionInfo == null)
            {
                throw new Exception("UnknownFunction");
            }

            // Arguments consumes the tokens up to the function's closing ")", leaving the queue
            // just after the call for the caller's level methods.
            List<string> oVariables = this.Arguments(oTokens, sFunction);
            String sResult;

            if (!oFunctionInfo.Run(oVariables, out sResult))
            {
                // FunctionInfo.Run reports failure through its return value, which becomes
                // "FunctionRun"; sResult is returned only on success.
                throw new Exception("FunctionRun");
            }
            return sResult;
        }
        #endregion
        #endregion
    }
}
