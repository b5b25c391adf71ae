/*
 * Evaluates a text expression of numbers, quoted strings, bracketed item slices such as
 * [Item,1,3], registered functions and arithmetic or comparison operators, and returns the result
 * as text. Scan turns the expression into a token list and rejects malformed input with a resource
 * message. Run feeds those tokens through a queue into a recursive-descent chain, Level0 to
 * Level8, with one method per precedence tier; CalcOperator and CalcFunction do the arithmetic,
 * comparisons and function calls. Derived classes fill m_sExpression and supply item lookup
 * through the five abstract methods, which Scan uses to validate slices and Level8 uses to read
 * values. In condition mode the result must be True or False; otherwise Run passes it through a
 * decimal check.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;

using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Common.App.IF;
using TELRIVIA.MLV5.Common.Input.Data;

namespace TELRIVIA.MLV5.Common.Input
{
    /// <summary>
    /// Calculation expression's base class.
    /// </summary>
    public abstract class MLCalculateBase
    {
        #region Private Static Variables
        /// <summary>
        /// Text that every comparison operator returns, and the only two results Run accepts when
        /// the calculator is in condition mode.
        /// </summary>
        public const string TrueValue = "True";
        public const string FalseValue = "False";
        #endregion

        #region Private Variables
        /// <summary>
        /// This attribute represents the expression value.
        /// </summary>
        protected string m_sExpression;
        /// <summary>
        /// This attribute represents the operators object.
        /// </summary>
        protected List<MLCalculateOperator> m_oOperators;
        /// <summary>
        /// This attribute represents the code page name.
        /// </summary>
        protected string m_sCodePageName;
        /// <summary>
        /// This attribute represents the can condition value.
        /// </summary>
        private bool m_bCanCondition = false;
        /// <summary>
        /// This attribute represents the compare type value.
        /// </summary>
        private EnumCompareType m_eCompareType;
        /// <summary>
        /// This attribute represents the enable VE6 function compatible value.
        /// </summary>
        private bool m_bEnableVe6FuncCompatible;
        #endregion

        #region Protected Abstract Method
        /// <summary>
        /// Maps a resolved item to the key stored on its VARIABLE token; Level8 later hands that
        /// key back to GetValue, so the two must agree on what a key means.
        /// </summary>
        protected abstract Object GetKey(Object oVariableItem);

        /// <summary>
        /// Supplies the item's display name, used only to fill the NonOperatorVariable and
        /// NonOperatorInputItem messages in Scan.
        /// </summary>
        protected abstract string GetName(Object oVariableItem);

        /// <summary>
        /// Gives the item's length; Scan rejects a slice whose start or end position exceeds it.
        /// </summary>
        protected abstract int GetLength(Object oVariableItem);

        /// <summary>
        /// Resolves the name part of a bracketed reference, which is every field before the last
        /// two comma-separated ones; a null return makes IsVariable reject the token.
        /// </summary>
        protected abstract Object GetItem(string sName);

        /// <summary>
        /// Reads the slice from nSPos to nEPos of the keyed item. bIsNumeric is false for slices
        /// read directly in the arguments of LEN or SEARCH, and true everywhere else, including
        /// Run's top-level evaluation.
        /// </summary>
        protected abstract string GetValue(Object oKey, int nSPos, int nEPos, bool bIsNumeric);
        #endregion

        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="sCodePageName">The specified Encoding to MLCalculate.</param>
        public MLCalculateBase(string sCodePageName, bool bCanCondition = false, EnumCompareType eCompareType = EnumCompareType.Numeric, bool bEnableVer6FuncCompatible = false)
        {
            // The settings are stored before Init so the operator table exists before any Scan or
            // Run; the expression is not set here, and nothing in this class assigns
            // m_sExpression.
            m_sCodePageName = sCodePageName;
            m_bCanCondition = bCanCondition;
            m_eCompareType = eCompareType;
            m_bEnableVe6FuncCompatible = bEnableVer6FuncCompatible;

            this.Init();
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Gets the expression
        /// </summary>
        public string Expression
        {
            get { return m_sExpression; }
        }
        #endregion

        /// <summary>
        /// Tokenizes and validates the expression without evaluating it, handing Scan's token list
        /// back to the caller; it returns false with sError set when Scan rejects the text or
        /// throws.
        /// </summary>
        public bool GetOperators(out ArrayOfMLCalculateOperator oOperators, out string sError)
        {
            // Receives Scan's list of referenced items, which this method discards.
            List<Object> oUsedVariables = new List<object>();

            sError = string.Empty;
            oOperators = null;
            try
            {
                if (!Scan(m_sExpression, out oOperators, out oUsedVariables, out sError))
                    return false;
                else
                    return true;
            }
            catch (Exception ex)
            {
                // Any exception thrown during the scan becomes a false result carrying the
                // exception message.
                sError = ex.Message;
            }
            return false;
        }

        #region Protected Methods
        /// <summary>
        /// Run the MLCalculate
        /// </summary>
        /// <param name="sResult">The result</param>
        /// <param name="sError">The Error Message</param>
        /// <returns>Returns true if success, or false if an error occured.</returns>
        protected bool Run(out string sResult, out string sError)
        {
            // A plain digit string is returned unchanged without scanning. Anything else is
            // scanned, queued and evaluated from Level0 with numeric reads, then either passed
            // through the decimal check or tested as True/False, depending on condition mode.
            // Every exception, including those thrown by the evaluator, ends as false with its
            // message in sError.
            sResult = string.Empty;
            sError = string.Empty;
            sError = string.Empty;
            try
            {
                MLEncoding oMLEncoding = new MLEncoding(m_sCodePageName);
                // A condition must contain a comparison, so an expression made only of digits is
                // refused in condition mode; outside it the digits are the result, e.g. "120"
                // gives "120" without any parsing.
                if (oMLEncoding.IsDigit(m_sExpression, false))
                {
                    if (m_bCanCondition)
                    {
                        sError = Manager.GetString(Const.ResourceKey.CalculateError.InvalidConditionExpression);
                        return false;
                    }
                    sResult = m_sExpression;
                    return true;
                }

                ArrayOfMLCalculateOperator oOperators;
                List<object> oUsedVariables;

                if (!Scan(m_sExpression, out oOperators, out oUsedVariables, out sError))
                {
                    return false;
                }
                else
                {
                    // The evaluator consumes tokens from the front of this queue, and each Level
                    // method dequeues only what it recognizes, so the front of the queue acts as
                    // the parser's cursor.
                    Queue oTokens = CreateQueue(oOperators);
                    // bIsNumeric starts as true here; only Arguments switches it off, for LEN and
                    // SEARCH.
                    sResult = Level0(oTokens, true);
                    if (!m_bCanCondition)
                    {
                        try
                        {
                            // ToString(string) parses the result as a decimal and rewrites it only
                            // when it has an exponent; an expression whose text contains BIN2HEX
                            // or DEC2HEX skips this step, so its result is returned exactly as
                            // evaluated.
                            if (m_sExpression == null || (!m_sExpression.Contains("BIN2HEX") && !m_sExpression.Contains("DEC2HEX")))
                            {
                                sResult = ToString(sResult);
                            }
                        }
                        catch
                        {
                            // When the decimal check throws, the result is still kept if the
                            // expression mentions BIN2HEX, DEC2HEX, DEC2BIN or HEX2BIN; otherwise
                            // the exception goes to the outer handler, so a non-numeric result
                            // such as a bare string literal "abc" ends as a failure.
                            if (m_sExpression == null || (!m_sExpression.Contains("BIN2HEX") && !m_sExpression.Contains("DEC2HEX")
                                && !m_sExpression.Contains("DEC2BIN") && !m_sExpression.Contains("HEX2BIN")))
                            {
                                throw;
                            }
                        }         
                    }
                    else
                    {
                        // In condition mode the final value must be exactly one of the two
                        // constants: "[A,1,2] = 5" yields True or False, while "[A,1,2] + 5"
                        // yields a number and is refused.
                        if (sResult != TrueValue && sResult != FalseValue)
                        {
                            sError = Manager.GetString(Const.ResourceKey.CalculateError.InvalidConditionValue);
                            return false;
                        }
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                sError = ex.Message;
            }
            return false;
        }

        /// <summary>
        /// Scans only, to report which items the expression references, each listed once in
        /// first-use order. For an all-digit expression it returns true without scanning, leaving
        /// oUsedVariables null, so a null list means no scan took place.
        /// </summary>
        protected bool Analyze(out List<object> oUsedVariables, out string sError)
        {
            oUsedVariables = null;
            sError = string.Empty;
            try
            {
                // Same digit shortcut as Run: a plain number references no items, so there is
                // nothing to scan.
                MLEncoding oMLEncoding = new MLEncoding(m_sCodePageName);
                if (oMLEncoding.IsDigit(m_sExpression, false))
                {
                    if(m_bCanCondition)
                    {
                        sError = Manager.GetString(Const.ResourceKey.CalculateError.InvalidConditionExpression);
                        return false;
                    }
                    return true;
                }

                ArrayOfMLCalculateOperator oOperators;

                if (!Scan(m_sExpression, out oOperators, out oUsedVariables, out sError))
                {
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                sError = ex.Message;
            }
            return false;
        }

        /// <summary>
        /// Maps null or empty text to "0" when bZero is set and to the empty string otherwise; any
        /// other value passes through, e.g. ("", true) gives "0" and (" ", true) gives " ".
        /// </summary>
        protected string ConvertEmptyOrZero(string sValue, bool bZero = false)
        {
            return (!string.IsNullOrEmpty(sValue)) ? sValue : (bZero ? "0" : string.Empty);
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Initial
        /// </summary>
        private void Init()
        {
            this.InitOperators();
        }

        private bool IsInputItem()
        {
            // True only when the runtime object is an MLCalculateInput; Scan uses it to pick the
            // input-item wording of its error messages instead of the variable wording.
            return ((Object)this is MLCalculateInput);
        }

        /// <summary>
        /// Initial Operators.
        /// </summary>
        private void InitOperators()
        {
            // Builds the table that IsOperator searches, registering each token with the tier of
            // the Level method that consumes it. "+" and "-" appear twice, as binary operators at
            // LEVEL3 and as unary signs at LEVEL6, and CalcOperator tells them apart by the
            // PrecedenceLevel of the entry it receives.
            m_oOperators = new List<MLCalculateOperator>();
            MLCalculateOperator oOperator = new MLCalculateOperator();
            oOperator.Token = "-";
            oOperator.TokenClass = EnumTokenClass.OPERATOR;
            oOperator.PrecedenceLevel = EnumPrecedence.LEVEL3;
            m_oOperators.Add(oOperator);
            oOperator = new MLCalculateOperator();
            oOperator.Token = "+";
            oOperator.TokenClass = EnumTokenClass.OPERATOR;
            oOperator.PrecedenceLevel = EnumPrecedence.LEVEL3;
            m_oOperators.Add(oOperator);
            oOperator = new MLCalculateOperator();
            oOperator.Token = "*";
            oOperator.TokenClass = EnumTokenClass.OPERATOR;
            oOperator.PrecedenceLevel = EnumPrecedence.LEVEL4;
            m_oOperators.Add(oOperator);
            oOperator = new MLCalculateOperator();
            oOperator.Token = "/";
            oOperator.TokenClass = EnumTokenClass.OPERATOR;
            oOperator.PrecedenceLevel = EnumPrecedence.LEVEL4;
            m_oOperators.Add(oOperator);
            oOperator = new MLCalculateOperator();
            oOperator.Token = "\\";
            oOperator.TokenClass = EnumTokenClass.OPERATOR;
            oOperator.PrecedenceLevel = EnumPrecedence.LEVEL4;
            m_oOperators.Add(oOperator);
            oOperator = new MLCalculateOperator();
            oOperator.Token = "-";
            oOperator.TokenClass = EnumTokenClass.OPERATOR;
            oOperator.PrecedenceLevel = EnumPrecedence.LEVEL6;
            m_oOperators.Add(oOperator);
            oOperator = new MLCalculateOperator();
            oOperator.Token = "+";
            oOperator.TokenClass = EnumTokenClass.OPERATOR;
            oOperator.PrecedenceLevel = EnumPrecedence.LEVEL6;
            m_oOperators.Add(oOperator);
            oOperator = new MLCalculateOperator();
            oOperator.Token = "(";
            oOperator.TokenClass = EnumTokenClass.OPERATOR;
            oOperator.PrecedenceLevel = EnumPrecedence.LEVEL7;
            m_oOperators.Add(oOperator);
            oOperator = new MLCalculateOperator();
            oOperator.Token = ")";
            oOperator.TokenClass = EnumTokenClass.OPERATOR;
            oOperator.PrecedenceLevel = EnumPrecedence.LEVEL0;
            m_oOperators.Add(oOperator);

            // Comparisons sit below arithmetic, LEVEL1 for equality and LEVEL2 for ordering, so
            // "1+2=3" compares 3 with 3; Scan only emits these tokens in condition mode.
            oOperator = new MLCalculateOperator();
            oOperator.Token = "=";
            oOperator.TokenClass = EnumTokenClass.OPERATOR;
            oOperator.PrecedenceLevel = EnumPrecedence.LEVEL1;
            m_oOperators.Add(oOperator);
            oOperator = new MLCalculateOperator();
            oOperator.Token = "<>";
            oOperator.TokenClass = EnumTokenClass.OPERATOR;
            oOperator.PrecedenceLevel = EnumPrecedence.LEVEL1;
            m_oOperators.Add(oOperator);

            oOperator = new MLCalculateOperator();
            oOperator.Token = "<";
            oOperator.TokenClass = EnumTokenClass.OPERATOR;
            oOperator.PrecedenceLevel = EnumPrecedence.LEVEL2;
            m_oOperators.Add(oOperator);
            oOperator = new MLCalculateOperator();
            oOperator.Token = ">";
            oOperator.TokenClass = EnumTokenClass.OPERATOR;
            oOperator.PrecedenceLevel = EnumPrecedence.LEVEL2;
            m_oOperators.Add(oOperator);
            oOperator = new MLCalculateOperator();
            oOperator.Token = "<=";
            oOperator.TokenClass = EnumTokenClass.OPERATOR;
            oOperator.PrecedenceLevel = EnumPrecedence.LEVEL2;
            m_oOperators.Add(oOperator);
            oOperator = new MLCalculateOperator();
            oOperator.Token = ">=";
            oOperator.TokenClass = EnumTokenClass.OPERATOR;
            oOperator.PrecedenceLevel = EnumPrecedence.LEVEL2;
            m_oOperators.Add(oOperator);

            // List.BinarySearch only works on a list sorted by the same comparer it is given, so
            // the table is sorted with MLCalculateOperator.Compare, the comparer IsOperator passes
            // to the search.
            m_oOperators.Sort(oOperator.Compare);
        }
        /// <summary>
        /// Check Token is a Operator.
        /// </summary>
        /// <param name="sToken">The specified token to check.</param>
        /// <returns>Returns true if the specified token is a operator, or false if invalid.</returns>
        private bool IsOperator(string sToken, EnumPrecedence eLevel, out MLCalculateOperator oOperator)
        {
            // The probe carries both the token and the requested tier; a non-negative index means
            // the comparer matched a table entry, and that entry is returned so callers see its
            // registered PrecedenceLevel.
            oOperator = null;
            MLCalculateOperator oItem = new MLCalculateOperator();
            oItem.Token = sToken;
            oItem.PrecedenceLevel = eLevel;

            int nIndex = this.m_oOperators.BinarySearch(oItem, oItem);
            if (nIndex > -1)
            {
                oOperator = this.m_oOperators[nIndex];
                return true;
            }
            return false;
        }
        /// <summary>
        /// Check Token is a Function.
        /// </summary>
        /// <param name="sToken">The specified token to check.</param>
        /// <returns>Returns true if the specified token is a function, or false if invalid.</returns>
        private bool IsFunction(string sToken)
        {
            // A word counts as a function only if the shared FunctionInfos registry returns an
            // entry for it; Scan rejects any other run of letters as an invalid string.
            FunctionInfo oInfo = Manager.App.CommonSettings.FunctionInfos.GetFunction(sToken);

            return (oInfo != null);
        }

        /// <summary>
        /// Minimum argument count: 1 for variable-argument functions, otherwise the declared count
        /// minus the optional ones, e.g. 3 declared with 1 optional gives 2; -1 for unknown names.
        /// </summary>
        private int GetFunctionArgumentCountMin(string sToken)
        {
            FunctionInfo oInfo = Manager.App.CommonSettings.FunctionInfos.GetFunction(sToken);
            if (oInfo == null)
            {
                return -1;
            }

            if (oInfo.IsArgumentVariable)
            {
                return 1;
            }

            return oInfo.ArgumentCount - oInfo.GetOptionalCount();
        }

        /// <summary>
        /// Maximum argument count: int.MaxValue for variable-argument functions, otherwise the
        /// declared count; Scan requires the number of commas plus one to fall between the two
        /// limits.
        /// </summary>
        private int GetFunctionArgumentCountMax(string sToken)
        {
            FunctionInfo oInfo = Manager.App.CommonSettings.FunctionInfos.GetFunction(sToken);
            if (oInfo == null)
            {
                return -1;
            }

            if (oInfo.IsArgumentVariable)
            {
                return int.MaxValue;
            }

            return oInfo.ArgumentCount;
        }

        /// <summary>
        /// Parses a bracketed reference "[name,start,end]": the last two comma-separated fields are
        /// positive integer positions, and all earlier fields, rejoined with commas, form the name
        /// passed to GetItem. For example "[A,B,2,5]" yields the name "A,B", nSPos 2 and nEPos 5.
        /// </summary>
        private bool IsVariable(string sToken, out object oVariableItem, out int nSPos, out int nEPos)
        {
            oVariableItem = null;
            nSPos = 0;
            nEPos = 0;

            string sVariable = sToken;
            // Seven characters is the shortest text that holds both brackets, a name and two
            // positions, e.g. "[A,1,1]".
            if (sVariable.Length < 7) // "[Item,1,3]"
            {
                return false;
            }

            // The outer brackets are stripped one at a time before splitting, e.g. "[Name,2,5]"
            // becomes "Name,2,5".
            if (sVariable.Substring(0, 1) != "[")
            {
                return false;
            }
            sVariable = sVariable.Substring(1);

            if (sVariable.Substring(sVariable.Length - 1, 1) != "]")
            {
                return false;
            }
            sVariable = sVariable.Substring(0, sVariable.Length-1);

            // Splitting on every comma and reading the positions from the end lets the name itself
            // contain commas.
            string[] sVariableItems = sVariable.Split(',');
            if (sVariableItems.Length < 3)
            {
                return false;
            }

            MLEncoding oMLEncoding = new MLEncoding(m_sCodePageName);
            if (!oMLEncoding.IsDigit(sVariableItems[sVariableItems.Length - 2], false))
            {
                return false;
            }

            // Positions must be at least 1; text that ToInt cannot convert falls into the same
            // check when it yields the -1 passed as its second argument.
            nSPos = LibString.ToInt(sVariableItems[sVariableItems.Length - 2],-1);
			if (nSPos <= 0)
			{
				return false;
			}

			if (!oMLEncoding.IsDigit(sVariableItems[sVariableItems.Length - 1], false))
			{
				return false;
			}

			nEPos = LibString.ToInt(sVariableItems[sVariableItems.Length - 1], -1);
			if (nEPos <= 0)
			{
				return false;
			}

			// Rejoins every field but the last two and restores the commas the split removed:
			// "A","B","2","5" becomes "A,B".
			StringBuilder sbItem = new StringBuilder();
			for (int i = 0; i < sVariableItems.Length - 2; i++)
			{
				if (i != 0)
				{
					sbItem.Append(",");
				}
				sbItem.Append(sVariableItems[i]);
			}

			oVariableItem = GetItem(sbItem.ToString());
			if (oVariableItem == null)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Scan.
		/// </summary>
		/// <param name="sLine">The specified the value to scan.</param>
		/// <param name="oItems">The result of tokens after scan.</param>
		/// <param name="sError">The Error Message</param>
		/// <returns>Returns true if success, or false if an error occured.</returns>
		private bool Scan(string sLine, out ArrayOfMLCalculateOperator oItems, out List<Object> oUsedVariables, out string sError)
		{
			// Works in two phases. A character loop builds the token list and checks each operand
			// against its neighbours; then passes over the finished list check bracket totals,
			// function argument counts, runs of operators, and the first and last tokens. Each
			// check stops at the first failure, leaving sError set and result false.
			bool result = true;
			oItems = new ArrayOfMLCalculateOperator();
			oUsedVariables = new List<object>();
			sError = string.Empty;
			// bValueExist is true right after an operand and cleared by every operator token, so
			// two operands in a row, such as "5 6", are refused.
			bool bValueExist = false;
			int nLeftP = 0;
			int nRightP = 0;

			// The trailing space lets the one-character lookahead after "<" or ">" read a
			// character even when the operator ends the expression; the space itself is skipped as
			// a blank.
			sLine = sLine + " ";
			for (int i = 0; i <= sLine.Length - 1; )
			{
				string sToken = sLine.Substring(i, 1);
				if (sToken == "[")
				{
					#region Scan Variable
					// idx stays -1 unless some "]" closes text that IsVariable accepts. The inner
					// loop reads to the end of the line and keeps the last accepted "]", so the
					// longest valid reference wins and names may contain "]" or ",".
					int idx = -1;
					object oVariableItem = null;
					MLCalculateOperator oItem = null;
					StringBuilder sbVariable = new StringBuilder(sToken);
					i++;
					while (i <= sLine.Length - 1)
					{
						if (sLine.Substring(i, 1) == "]")
						{
							sbVariable.Append(sLine.Substring(i, 1));
							i++;

							object oFoundItem;
							int nSPos;
							int nEPos;
							if (IsVariable(sbVariable.ToString(), out oFoundItem, out nSPos, out nEPos))
							{
								idx = i;
								oVariableItem = oFoundItem;
								// The token keeps the bracketed text together with the key and
								// positions that Level8 later passes to GetValue.
								oItem = new MLCalculateOperator 
                                        {
										    Token = sbVariable.ToString(),
										    TokenClass = EnumTokenClass.VARIABLE, 
										    Key = GetKey(oVariableItem),
										    SPos = nSPos,
                                            EPos = nEPos
										};
							}
						}
						else
						{
							sbVariable.Append(sLine.Substring(i, 1));
							i++;
						}
					}

					// No reference was accepted; the message depends on whether the running
					// application is MLSort and on whether this is an input calculator.
					if (idx == -1)
					{
						if(Manager.App.ApplicationType == EnumApplicationType.MLSort)
						{
							sError = Manager.GetString(Const.ResourceKey.CalculateError.InvalidSortItem);
						}
						else
						{
							if (!IsInputItem())
							{
								sError = Manager.GetString(Const.ResourceKey.CalculateError.InvalidVariable);
							}
							else
							{
								sError = Manager.GetString(Const.ResourceKey.CalculateError.InvalidInputItem);
							}
						}
						result = false;
						break;
					}

					// Positions are checked against GetLength and then against each other; for an
					// item of length 10, "[A,3,12]" fails on the end position and "[A,7,4]" on the
					// mismatch.
					if (oItem.SPos > this.GetLength(oVariableItem))
					{
						if (!IsInputItem())
						{
							sError = Manager.GetString(Const.ResourceKey.CalculateError.VariableStartPos);
						}
						else
						{
							sError = Manager.GetString(Const.ResourceKey.CalculateError.InputItemStartPos);
						}
						result = false;
						break;
					}

					if (oItem.EPos > this.GetLength(oVariableItem))
					{
						if (!IsInputItem())
						{
							sError = Manager.GetString(Const.ResourceKey.CalculateError.VariableEndPos);
						}
						else
						{
							sError = Manager.GetString(Const.ResourceKey.CalculateError.InputItemEndPos);
						}
						result = false;
						break;
					}

					if (oItem.SPos > oItem.EPos)
					{
						sError = Manager.GetString(Const.ResourceKey.CalculateError.VariablePosMisMatch);
						result = false;
						break;
					}

					// A reference may not follow another operand or a closing bracket, e.g.
					// "(1)[A,1,2]" is refused with the item's name in the message.
					if ( bValueExist)
					{
						if (!IsInputItem())
						{
							sError = string.Format(Manager.GetString(Const.ResourceKey.CalculateError.NonOperatorVariable), this.GetName(oVariableItem));
						}
						else
						{
							sError = string.Format(Manager.GetString(Const.ResourceKey.CalculateError.NonOperatorInputItem), this.GetName(oVariableItem));
						}
						
						result = false;
						break;
					}
					else
					{
						if (oItems.Count > 0 && oItems.Last().TokenClass == EnumTokenClass.OPERATOR && oItems.Last().Token == ")")
						{
							if (!IsInputItem())
							{
								sError = string.Format(Manager.GetString(Const.ResourceKey.CalculateError.NonOperatorVariable), this.GetName(oVariableItem));
							}
							else
							{
								sError = string.Format(Manager.GetString(Const.ResourceKey.CalculateError.NonOperatorInputItem), this.GetName(oVariableItem));
							}
							result = false;
							break;
						}
						else
						{
							bValueExist = true;
						}
					}

					// Scanning resumes just after the accepted "]", so any characters the inner
					// loop read beyond it are scanned again as ordinary tokens.
					i = idx;
					oItems.Add(oItem);
					// Each item is listed once, in order of first use, however many slices of it
					// appear.
					if (!oUsedVariables.Contains(oVariableItem))
					{
						oUsedVariables.Add(oVariableItem);
					}
					#endregion
				}
				else
				{
					// Special case for the argument of HEX2BIN or HEX2DEC: when the last two
					// tokens are that keyword and "(", a run of letters and digits, optionally in
					// double quotes, becomes one NUMBER token with the quotes removed, so
					// HEX2DEC(1F) and HEX2DEC("1F") both give 1F. Without this, the "F" would
					// start a function name.
					if (oItems.Count > 1 && oItems[oItems.Count - 1].TokenClass == EnumTokenClass.OPERATOR && oItems[oItems.Count - 1].Token.Equals("(")
						&& oItems[oItems.Count - 2].TokenClass == EnumTokenClass.KEYWORD)
					{
						if (oItems[oItems.Count - 2].Token.Equals("HEX2BIN") || oItems[oItems.Count - 2].Token.Equals("HEX2DEC"))
						{
							if (char.IsDigit(sToken, 0) || char.IsUpper(sToken, 0) || char.IsLower(sToken, 0) || sToken == "\"")
							{
								StringBuilder sbNumeric = new StringBuilder(sToken);
								i++;
								while (i <= sLine.Length - 1)
								{
									if (char.IsDigit(sLine, i) || char.IsUpper(sLine, i) || char.IsLower(sLine, i))
									{
										sbNumeric.Append(sLine.Substring(i, 1));
										i++;
									}
									else if (sLine.Substring(i, 1) == "\"")
									{
										sbNumeric.Append(sLine.Substring(i, 1));
										i++;
										break;
									}
									else
									{
										break;
									}
								}
								// Quote rules on the raw text: an opening quote needs a closing
								// one, a closing quote needs an opening one, the text may hold
								// exactly zero or two quotes, and a lone quote is invalid.
								bool invalidstr = false;
								string val = sbNumeric.ToString();
								if (val.Length > 1)
								{
									if (val.Substring(0, 1).Equals("\""))
									{
										if (!val.Substring(val.Length - 1, 1).Equals("\""))
											invalidstr = true;
									}
									else if (val.Substring(val.Length - 1, 1).Equals("\"") && !val.Substring(0, 1).Equals("\"")) //HEX2(123456")
									{
										invalidstr = true;
									}

									switch (val.Length - val.Replace("\"", "").Length)
									{
										case (0):
										case (2):
											{
												break;
											}
										default:
											invalidstr = true;
											break;
									}
								}
								else if (val.Length == 1)
								{
									if (val.Equals("\""))
										invalidstr = true;
								}

								string token = sbNumeric.ToString().Replace("\"", string.Empty);
								// The stripped text must pass LibString.IsHexString and must not
								// follow another operand; on success the loop continues without
								// reaching the general branches below.
								if (bValueExist || invalidstr || !LibString.IsHexString(token))
								{
									sError = string.Format(Manager.GetString(Const.ResourceKey.CalculateError.InvalidString), sbNumeric.ToString());
									result = false;
									break;
								}

								bValueExist = true;
								oItems.Add(new MLCalculateOperator { Token = token, TokenClass = EnumTokenClass.NUMBER });
								continue;
							}
						}
					}

					// A string literal runs from one double quote to the next, with no escape for
					// an embedded quote; the token keeps both quotes, and Level8 strips them.
					if (sToken == "\"")
					{
						#region Scan String
						StringBuilder sb = new StringBuilder(sToken);
						i++;
						while (i <= sLine.Length - 1)
						{
							if (sLine.Substring(i, 1) == "\"")
							{
								sb.Append(sLine.Substring(i, 1));
								i++;
								break;
							}
							else
							{
								sb.Append(sLine.Substring(i, 1));
								i++;
							}
						}

						// Like every operand, a string may not follow a value or ")".
						if (bValueExist || (oItems.Count > 0 && oItems.Last().TokenClass == EnumTokenClass.OPERATOR && oItems.Last().Token == ")"))
						{
							sError = string.Format(Manager.Input.GetString(Const.ResourceKey.CalculateError.NonOperatorString), sb.ToString());
							result = false;
							break;
						}
						else
						{
							bValueExist = true;
						}

						oItems.Add(new MLCalculateOperator { Token = sb.ToString(), TokenClass = EnumTokenClass.STRING });
						#endregion
					}
					else if (sToken == "\x09" || sToken == " ")
					{
						#region Blank
						i++;
						#endregion
					}
					else if (sToken == "(" || sToken == ")" || sToken == "," ||
							sToken == "+" || sToken == "-" || sToken == "*" || sToken == "/" || sToken == "\\" ||
							(m_bCanCondition == true && sToken == "="))
					{
						#region Special Characters
						// Bracket totals are compared after the loop. "," is recorded as an
						// operator so later passes can count arguments, and "=" is a token only in
						// condition mode; otherwise it falls to the unknown-character error.
						if (sToken == "(")
						{
							++nLeftP;
						}
						else if (sToken == ")")
						{
							++nRightP;
						}
						i++;

						// An operator ends the current operand, so the next token may again be a
						// value.
						bValueExist = false;
						oItems.Add(new MLCalculateOperator { Token = sToken, TokenClass = EnumTokenClass.OPERATOR });
						#endregion
					}
					else if (m_bCanCondition == true && (sToken == ">" || sToken == "<"))
					{
						#region Scan special Characters
						// Reads one more character to form "<=", ">=" or "<>"; anything else
						// leaves a single "<" or ">" and that character is scanned again. Outside
						// condition mode these characters are unknown.
						StringBuilder sb = new StringBuilder(sToken);
						i++;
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
						bValueExist = false;
						oItems.Add(new MLCalculateOperator { Token = sb.ToString(), TokenClass = EnumTokenClass.OPERATOR });
						#endregion
					}
					else if (char.IsDigit(sToken, 0))
					{
						#region Scan Number
						// Digits and dots are gathered into one NUMBER token kept as text, e.g.
						// "12.50"; it is parsed as a decimal only when an operator or comparison
						// needs it.
						StringBuilder sb = new StringBuilder(sToken);
						i++;
						while (i <= sLine.Length - 1)
						{
							if (char.IsDigit(sLine, i) || sLine.Substring(i, 1) == "." )
							{
								sb.Append(sLine.Substring(i, 1));
								i++;
							}
							else
							{
								break;
							}
						}

						if (bValueExist || (oItems.Count > 0 && oItems.Last().TokenClass == EnumTokenClass.OPERATOR && oItems.Last().Token == ")"))
						{
							sError = string.Format(Manager.GetString(Const.ResourceKey.CalculateError.NonOperatorNumeric), sb.ToString());
							result = false;
							break;
						}
						else
						{
							bValueExist = true;
						}

						oItems.Add(new MLCalculateOperator { Token = sb.ToString(), TokenClass = EnumTokenClass.NUMBER });
						#endregion
					}
					else if (char.IsUpper(sToken, 0) || char.IsLower(sToken, 0))
					{
						#region Scan Function
						// Letters form a function name. With the VE6 option a "2" directly after
						// BIN, HEX or DEC is taken in, so "HEX2DEC" is one word; without it the
						// scan stops at "HEX", which must then be a registered function on its
						// own.
						StringBuilder sb = new StringBuilder(sToken);
						i++;
						while (i <= sLine.Length - 1)
						{
							if (char.IsUpper(sLine, i) || char.IsLower(sLine, i))
							{
								sb.Append(sLine.Substring(i, 1));
								i++;
							}
							else if ((sb.ToString().Equals("BIN") || sb.ToString().Equals("HEX") || sb.ToString().Equals("DEC")) 
								&& m_bEnableVe6FuncCompatible == true 
								&& sLine.Substring(i, 1).Equals("2"))
							{
								sb.Append(sLine.Substring(i, 1));
								i++;
							}
							else
							{
								break;
							}
						}

						if (!IsFunction(sb.ToString()))
						{
							sError = string.Format(Manager.GetString(Const.ResourceKey.CalculateError.InvalidString), sb.ToString());
							result = false;
							break;
						}

						if (bValueExist)
						{
							sError = string.Format(Manager.GetString(Const.ResourceKey.CalculateError.NonOperatorFunction), sb.ToString());
							result = false;
							break;
						}
						else
						{
							if (oItems.Count > 0 && oItems.Last().TokenClass == EnumTokenClass.OPERATOR && oItems.Last().Token == ")")
							{
								sError = string.Format(Manager.GetString(Const.ResourceKey.CalculateError.NonOperatorFunction), sb.ToString());
								result = false;
								break;
							}
							else
							{
								bValueExist = true;
							}
						}

						oItems.Add(new MLCalculateOperator { Token = sb.ToString(), TokenClass = EnumTokenClass.KEYWORD });

						#endregion
					}
					else
					{
						// Any other character, such as "%" or a comparison sign outside condition
						// mode, ends the scan with that character in the message.
						sError = string.Format(Manager.GetString(Const.ResourceKey.CalculateError.UnknownChar), sToken);
						result = false;
						break;
					}
				}
			}

			if (result == true)
			{
				// Only the totals are compared here, so mistakes in bracket order are left to the
				// later checks and to the evaluator.
				if (nLeftP != nRightP)
				{
					sError = Manager.GetString(Const.ResourceKey.CalculateError.BracketMisMatch);
					result = false;
				}
			}

			if (result == true)
			{
				// For each function token, walks forward to its own closing bracket. nLeftsCount
				// starts at -1, so the function's "(" makes it 0; commas at depth 0 are counted,
				// and the ")" that brings it back to -1 ends the walk. For "FN(1,2,GN(3,4))", FN
				// gets 2 commas, so 3 arguments.
				for (int i = 0; i < oItems.Count; i++)
				{
					if (oItems[i].TokenClass == EnumTokenClass.KEYWORD)
					{
						bool bLeftP = false;
						bool bRightP = false;
						int nCommaCount = 0;
						int nLeftsCount = -1;

						for (int j = i + 1; j < oItems.Count; j++)
						{
							if (oItems[j].TokenClass == EnumTokenClass.OPERATOR)
							{
								if (oItems[j].Token == "(")
								{
									bLeftP = true;
									nLeftsCount++;
								}
								else if (oItems[j].Token == ")")
								{
									// A ")" or "," before the function's own "(" means it has no
									// argument list, as does any other operator before it; once
									// "(" has been seen, other operators inside are skipped.
									if (!bLeftP)
									{
										sError = Manager.GetString(Const.ResourceKey.CalculateError.ArgumentMisMatch);
										result = false;
										break;
									}

									bRightP = true;
									nLeftsCount--;
									if (nLeftsCount == -1)
									{
										break;
									}
								}
								else if (oItems[j].Token == ",")
								{
									if (!bLeftP)
									{
										sError = Manager.GetString(Const.ResourceKey.CalculateError.ArgumentMisMatch);
										result = false;
										break;
									}

									if (nLeftsCount == 0)
									{
										nCommaCount++;
									}
								}
								else if (oItems[j].Token == "\\x09" || oItems[j].Token == " " || bLeftP)
								{
									continue;
								}
								else
								{
									sError = Manager.GetString(Const.ResourceKey.CalculateError.ArgumentMisMatch);
									result = false;
									break;
								}
							}
						}

						if (result == true)
						{
							// Arguments, counted as commas plus one, must lie between the
							// function's minimum and maximum: with 3 declared and 1 optional, 2 or
							// 3 pass. "FN()" counts as one here, but it is refused by the bracket
							// check below, which rejects "()".
							if (!bLeftP || !bRightP || GetFunctionArgumentCountMin(oItems[i].Token) > nCommaCount + 1 || GetFunctionArgumentCountMax(oItems[i].Token) < nCommaCount + 1)
							{
								sError = string.Format(Manager.GetString(Const.ResourceKey.CalculateError.ArgumentMisMatch), oItems[i].Token);
								result = false;
							}
						}
					}
				}
			}

			if (result == true)
			{
				// cout counts operators since the last operand: an operand or ")" resets it to 0,
				// and "(" sets it to 1, so a sign right after "(" counts as the second operator. A
				// "+" or "-" may come second only before a number literal, so "3*-2" and "(-5)"
				// pass while "3*-[A,1,2]" and "3+-+2" fail; any other operator in second place, as
				// in "3+*2" or "(*2", fails.
				int cout = 0;
				for (int i = 0; i < oItems.Count; i++)
				{
					if (oItems[i].TokenClass == EnumTokenClass.OPERATOR)
					{
						#region Check Operator Exist
						// ")(" and "()" are refused before cout is adjusted.
						if (oItems[i].Token == "(")
						{
							if (i > 0 && oItems[i - 1].TokenClass == EnumTokenClass.OPERATOR && oItems[i - 1].Token == ")")
							{
								result = false;
								sError = Manager.GetString(Const.ResourceKey.CalculateError.BracketError);
								break;
							}

							cout = 1;
						}
						else if (oItems[i].Token == ")")
						{
							if (i > 0 && oItems[i - 1].TokenClass == EnumTokenClass.OPERATOR && oItems[i - 1].Token == "(")
							{
								result = false;
								sError = Manager.GetString(Const.ResourceKey.CalculateError.BracketError);
								break;
							}
							cout = 0;
						}
						else
						{
							cout = cout + 1;
							if (oItems[i].Token == "+" || oItems[i].Token == "-")
							{
								if (cout > 2)
								{
									result = false;
									sError = string.Format(Manager.GetString(Const.ResourceKey.CalculateError.OperatorError), oItems[i].Token);
									break;
								}
								else if (cout == 2)
								{
									if (i >= oItems.Count - 1)
									{
										result = false;
										sError = string.Format(Manager.GetString(Const.ResourceKey.CalculateError.OperatorError), oItems[i].Token);
										break;
									}

									// The sign is accepted only directly before a number literal;
									// at evaluation Level6 applies it to that literal.
									if (!(oItems[i + 1].TokenClass == EnumTokenClass.NUMBER))
									{
										result = false;
										sError = string.Format(Manager.GetString(Const.ResourceKey.CalculateError.OperatorError), oItems[i].Token);
										break;
									}
								}
							}
							else
							{
								if (cout >= 2)
								{
									if(oItems[i].Token == "(" || oItems[i].Token == ")")
									{
										result = false;
										sError = Manager.GetString(Const.ResourceKey.CalculateError.BracketError);
										break;
									}
									else
									{
										result = false;
										sError = string.Format(Manager.GetString(Const.ResourceKey.CalculateError.OperatorError), oItems[i].Token);
										break;
									}
								}
							}
						}
						#endregion
					}
					else
					{
						cout = 0;
					}
				}
			}

			// The expression may not start with an operator other than "(", except a sign directly
			// before a number literal ("-5*2" passes, "-(5)" does not), and may not end with any
			// operator other than ")".
			if (result == true && oItems.Count > 0)
			{
				MLCalculateOperator first = oItems.First();
				if (first.TokenClass == EnumTokenClass.OPERATOR && first.Token != "(")
				{
					if (first.Token == ")")
					{
						result = false;
						sError = Manager.GetString(Const.ResourceKey.CalculateError.BracketError);
					}
					else if (first.Token != "+" && first.Token != "-")
					{
						result = false;
						sError = string.Format(Manager.GetString(Const.ResourceKey.CalculateError.OperatorError), first.Token);
					}
					else
					{
						if (oItems.Count > 1)
						{
							if (oItems[1].TokenClass != EnumTokenClass.NUMBER)
							{
								result = false;
								sError = string.Format(Manager.GetString(Const.ResourceKey.CalculateError.OperatorError), first.Token);
							}
						}
						else
						{
							result = false;
							sError = string.Format(Manager.GetString(Const.ResourceKey.CalculateError.OperatorError), first.Token);
						}
					}
				}

				if (result == true)
				{
					MLCalculateOperator last = oItems.Last();
					if (last.TokenClass == EnumTokenClass.OPERATOR && last.Token != ")")
					{
						if (last.Token == "(")
						{
							result = false;
							sError = Manager.GetString(Const.ResourceKey.CalculateError.BracketError);
						}
						else
						{
							result = false;
							sError = string.Format(Manager.GetString(Const.ResourceKey.CalculateError.OperatorError), last.Token);
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Create Queue by specified tokens.
		/// </summary>
		/// <param name="oOperators">The specified tokens collection to create a queue.</param>
		/// <returns>Returns a queue.</returns>
		private Queue CreateQueue(ArrayOfMLCalculateOperator oOperators)
		{
			// Copies the tokens in order into a non-generic Queue, so the evaluator casts each
			// peeked or dequeued element back to MLCalculateOperator.
			Queue oResult = new Queue();
			foreach (MLCalculateOperator oItem in oOperators)
			{
				oResult.Enqueue(oItem);
			}
			return oResult;
		}
		#endregion

		#region Parser
		/// <summary>
		/// Reads operands as decimal with the current thread's culture, accepting surrounding
		/// blanks, a sign, thousands separators and an exponent, e.g. " -1.5E2 " gives -150 where
		/// the decimal point is "."; text it cannot read throws FormatException, which Run reports.
		/// </summary>
		private decimal Parse(string sValue)
		{
			NumberStyles oStyle = NumberStyles.AllowLeadingWhite
								  | NumberStyles.AllowTrailingWhite
								  | NumberStyles.AllowLeadingSign
								  | NumberStyles.AllowDecimalPoint
								  | NumberStyles.AllowThousands
								  | NumberStyles.AllowExponent;
			IFormatProvider oFormateProvider = Thread.CurrentThread.CurrentCulture;

			return decimal.Parse(sValue, oStyle, oFormateProvider);
		}

		private string ToString(decimal nValue)
		{
            // Keeps at most 25 decimal places and drops trailing zeros and group separators, using
            // the current culture's decimal separator: 10/4 gives "2.5" and 6/3 gives "2".
            return nValue.ToString("0.#########################");
		}

        /// <summary>
        /// Parses the value, which throws for non-numeric text, but returns it unchanged unless it
        /// has an exponent: "007" stays "007", while "1E3" becomes "1000".
        /// </summary>
        private string ToString(string sValue)
        {
            decimal result = Parse(sValue);
            if (sValue.IndexOfAny(new char[] { 'E', 'e' }) >= 0)
                return ToString(result);
            return sValue;
        }

        /// <summary>
        /// Entry point of the recursive descent. Each LevelN gets its left operand from the next
        /// tighter tier, then LevelN_Prime loops over operators of its own tier, so looser tiers
        /// bind last. For "2+3*4", Level3 gets 2, finds "+", and asks Level4 for the right side,
        /// which returns 12, giving 14.
        /// </summary>
        private string Level0(Queue oTokens, bool bIsNumeric)
        {
            return Level1(oTokens, bIsNumeric);
        }

        /// <summary>
        /// Tail-recursive loop over "=" and "&lt;&gt;": each match dequeues the operator, evaluates
        /// the right side one tier down, combines the two and recurses, which makes the tier
        /// left-associative. It returns at the first token that does not match, such as "," or ")",
        /// and the caller consumes that token.
        /// </summary>
        private string Level1_Prime(Queue oTokens, bool bIsNumeric, string sResult)
        {
            MLCalculateOperator oToken;
            MLCalculateOperator oItem = null;
            if (oTokens.Count > 0)
            {
                oToken = (MLCalculateOperator)oTokens.Peek();
            }
            else
            {
                return sResult;
            }
            // A match consumes the operator; any other token stays at the front of the queue for
            // the caller.
            if (this.IsOperator(oToken.Token, EnumPrecedence.LEVEL1, out oItem))
            {
                oTokens.Dequeue();
                sResult = this.CalcOperator(oItem, sResult, Level2(oTokens, bIsNumeric));
                sResult = this.Level1_Prime(oTokens, bIsNumeric, sResult);
            }
            return sResult;
        }

        private string Level1(Queue oTokens, bool bIsNumeric)
        {
            return Level1_Prime(oTokens, bIsNumeric, Level2(oTokens, bIsNumeric));
        }

        /// <summary>
        /// Same loop for "&lt;", "&gt;", "&lt;=" and "&gt;=", with Level3 supplying each right
        /// operand, so "1+2&lt;4" compares 3 with 4.
        /// </summary>
        private string Level2_Prime(Queue oTokens, bool bIsNumeric, string sResult)
        {
            MLCalculateOperator oToken;
            MLCalculateOperator oItem = null;
            if (oTokens.Count > 0)
            {
                oToken = (MLCalculateOperator)oTokens.Peek();
            }
            else
            {
                return sResult;
            }
            if (this.IsOperator(oToken.Token, EnumPrecedence.LEVEL2, out oItem))
            {
                oTokens.Dequeue();
                sResult = this.CalcOperator(oItem, sResult, Level3(oTokens, bIsNumeric));
                sResult = this.Level2_Prime(oTokens, bIsNumeric, sResult);
            }

            return sResult;
        }

        private string Level2(Queue oTokens, bool bIsNumeric)
        {
            return Level2_Prime(oTokens, bIsNumeric, Level3(oTokens, bIsNumeric));
        }

        /// <summary>
        /// Binary "+" and "-" loop; the recursion carries the running result forward, so "8-3-2"
        /// becomes (8-3)-2 = 3 rather than 8-(3-2).
        /// </summary>
        private string Level3_Prime(Queue oTokens, bool bIsNumeric, string sResult)
        {
            MLCalculateOperator oToken;
            MLCalculateOperator oItem = null;
            if (oTokens.Count > 0)
            {
                oToken = (MLCalculateOperator)oTokens.Peek();
            }
            else
            {
                return sResult;
            }
            if (this.IsOperator(oToken.Token, EnumPrecedence.LEVEL3, out oItem))
            {
                oTokens.Dequeue();
                sResult = this.CalcOperator(oItem, sResult, Level4(oTokens, bIsNumeric));
                sResult = this.Level3_Prime(oTokens, bIsNumeric, sResult);
            }
            return sResult;
        }

        private string Level3(Queue oTokens, bool bIsNumeric)
        {
            return Level3_Prime(oTokens, bIsNumeric, Level4(oTokens, bIsNumeric));
        }

        /// <summary>
        /// Loop for "*", "/" and "\" over right operands from Level5, left-associative like the
        /// tiers above: "20/2\3" is (20/2)\3 = 3.
        /// </summary>
        private string Level4_Prime(Queue oTokens, bool bIsNumeric, string sResult)
        {
            MLCalculateOperator oToken;
            MLCalculateOperator oItem = null;
            if (oTokens.Count > 0)
            {
                oToken = (MLCalculateOperator)oTokens.Peek();
            }
            else
            {
                return sResult;
            }
            if (this.IsOperator(oToken.Token, EnumPrecedence.LEVEL4, out oItem))
            {
                oTokens.Dequeue();
                sResult = this.CalcOperator(oItem, sResult, Level5(oTokens, bIsNumeric));
                sResult = this.Level4_Prime(oTokens, bIsNumeric, sResult);
            }
            return sResult;
        }

        private string Level4(Queue oTokens, bool bIsNumeric)
        {
            return Level4_Prime(oTokens, bIsNumeric, Level5(oTokens, bIsNumeric));
        }

        /// <summary>
        /// Same loop pattern for LEVEL5 operators, with Level6 supplying each operand.
        /// </summary>
        private string Level5_Prime(Queue oTokens, bool bIsNumeric, string sResult)
        {
            MLCalculateOperator oToken;
            MLCalculateOperator oItem = null;
            if (oTokens.Count > 0)
            {
                oToken = (MLCalculateOperator)oTokens.Peek();
            }
            else
            {
                return sResult;
            }
            if (this.IsOperator(oToken.Token, EnumPrecedence.LEVEL5, out oItem))
            {
                oTokens.Dequeue();
                sResult = this.CalcOperator(oItem, sResult, Level6(oTokens, bIsNumeric));
                sResult = this.Level5_Prime(oTokens, bIsNumeric, sResult);
            }
            return sResult;
        }

        private string Level5(Queue oTokens, bool bIsNumeric)
        {
            return Level5_Prime(oTokens, bIsNumeric, Level6(oTokens, bIsNumeric));
        }

        /// <summary>
        /// Handles one leading sign: a LEVEL6 "+" or "-" is dequeued and applied to a single Level7
        /// operand; otherwise the operand is read directly. A missing operand throws
        /// InvalidExpression. For "3--2", Level3 takes the first "-" as binary and this method
        /// takes the second as a sign, giving 3-(-2) = 5.
        /// </summary>
        private string Level6_Prime(Queue oTokens, bool bIsNumeric)
        {
            MLCalculateOperator oToken;
            MLCalculateOperator oItem = null;
            if (oTokens.Count > 0)
            {
                oToken = (MLCalculateOperator)oTokens.Peek();
            }
            else
            {
                throw new Exception(Manager.GetString(Const.ResourceKey.CalculateError.InvalidExpression));
            }

            if (this.IsOperator(oToken.Token, EnumPrecedence.LEVEL6, out oItem))
            {
                oTokens.Dequeue();
                return this.CalcOperator(oItem, Level7(oTokens, bIsNumeric));
            }
            else
            {
                return Level7(oTokens, bIsNumeric);
            }
        }

        private string Level6(Queue oTokens, bool bIsNumeric)
        {
            return Level6_Prime(oTokens, bIsNumeric);
        }

        /// <summary>
        /// After an operand, checks the next token against LEVEL7; on a match it dequeues the token
        /// and passes it to CalcOperator with the operand alone, and otherwise it returns the
        /// operand unchanged.
        /// </summary>
        private string Level7_Prime(Queue oTokens, string sResult)
        {
            MLCalculateOperator oToken;
            MLCalculateOperator oItem = null;
            if (oTokens.Count > 0)
            {
                oToken = (MLCalculateOperator)oTokens.Peek();
            }
            else
            {
                return sResult;
            }

            if (this.IsOperator(oToken.Token, EnumPrecedence.LEVEL7, out oItem))
            {
                oTokens.Dequeue();
                return this.CalcOperator(oItem, sResult);
            }
            return sResult;
        }

        private string Level7(Queue oTokens, bool bIsNumeric)
        {
            return Level7_Prime(oTokens, Level8(oTokens, bIsNumeric));
        }

        /// <summary>
        /// Reads one primary: a bracketed subexpression evaluated from Level0 and closed by a
        /// required ")", a function call, the text of a number, a string without its quotes, or an
        /// item slice from GetValue. Any other token, such as a stray operator, throws
        /// NotSupportExpression.
        /// </summary>
        private string Level8(Queue oTokens, bool bIsNumeric)
        {
            MLCalculateOperator oToken;
            if (oTokens.Count > 0)
            {
                oToken = (MLCalculateOperator)oTokens.Peek();
            }
            else
            {
                throw new Exception(Manager.GetString(Const.ResourceKey.CalculateError.InvalidExpression));
            }

            if (oToken.Token == "(")
            {
                oTokens.Dequeue();
                string sResult = Level0(oTokens, bIsNumeric);
                // The inner Level0 stops at the first token it cannot use, and that token must be
                // this subexpression's ")"; in "(1,2)" the "," is found instead and
                // BracketMisMatch is thrown.
                oToken = (MLCalculateOperator)oTokens.Dequeue();
                if (oToken.Token != ")")
                {
                    throw new Exception(Manager.GetString(Const.ResourceKey.CalculateError.BracketMisMatch));
                }
                return sResult;
            }


            switch (oToken.TokenClass)
            {
                case EnumTokenClass.KEYWORD:
                    oTokens.Dequeue();
                    return CalcFunction(oToken.Token, oTokens);
                case EnumTokenClass.NUMBER:
                    oTokens.Dequeue();
                    return oToken.Token;
                case EnumTokenClass.STRING:
                    oTokens.Dequeue();
                    // Removes the first and last characters, the quotes Scan kept, so a token
                    // written as "AB" with its quotes gives AB.
                    return oToken.Token.Substring(1, oToken.Token.Length - 2);
                case EnumTokenClass.VARIABLE:
                    oTokens.Dequeue();
                    return this.GetValue(oToken.Key, oToken.SPos, oToken.EPos, bIsNumeric);
                default:
                    throw new Exception(Manager.GetString(Const.ResourceKey.CalculateError.NotSupportExpression));
            }
        }

        /// <summary>
        /// Evaluates a function's argument list: it requires "(", then reads Level0 expressions
        /// separated by "," until ")". Each argument can be a full expression because the Level
        /// methods stop at "," and ")". LEN and SEARCH evaluate their arguments with bIsNumeric
        /// false. Any other token between arguments throws ArgumentMisMatch, and a missing "("
        /// throws NonArgument.
        /// </summary>
        private List<string> Arguments(Queue oTokens, string sFunction)
        {
            MLCalculateOperator oToken;
            bool bIsNumeric = true;
            if (sFunction == "LEN" || sFunction == "SEARCH")
            {
                bIsNumeric = false;
            }

            List<string> oResult = new List<string>();
            if (oTokens.Count > 0)
            {
                oToken = (MLCalculateOperator)oTokens.Peek();
                if (oToken.Token == "(")
                {
                    oTokens.Dequeue();
                    oToken = (MLCalculateOperator)oTokens.Peek();
                    if (oToken.Token == ")")
                    {
                        oTokens.Dequeue();
                    }
                    else
                    {
                        oResult.Add(Level0(oTokens, bIsNumeric));
                        // After each argument the next token must be "," or ")"; dequeuing it here
                        // moves past the separator.
                        oToken = (MLCalculateOperator)oTokens.Dequeue();
                        while (oToken.Token != ")")
                        {
                            if (oToken.Token == ",")
                            {
                                oResult.Add(Level0(oTokens, bIsNumeric));
                            }
                            else
                            {
                                throw new Exception(Manager.GetString(Const.ResourceKey.CalculateError.ArgumentMisMatch));
                            }
                            oToken = (MLCalculateOperator)oTokens.Dequeue();
                        }
                    }
                    return oResult;
                }
            }
            throw new Exception(Manager.GetString(Const.ResourceKey.CalculateError.NonArgument));
        }

        /// <summary>
        /// Applies one operator to text operands. Unary tiers use only sOperand1, binary arithmetic
        /// parses both as decimals and formats the result with ToString(decimal), and comparisons
        /// return TrueValue or FalseValue.
        /// </summary>
        private string CalcOperator(MLCalculateOperator oOperator, string sOperand1, string sOperand2 = "")
        {
            decimal nOperand1;
            decimal nOperand2;
            decimal nParam1;
            decimal nParam2;
            decimal nResult;
            decimal nCountValue;
            // Operators dispatch on their text; "+" and "-" then branch on the tier of the table
            // entry, LEVEL3 for binary and LEVEL6 for unary.
            switch (oOperator.Token.ToLower())
            {
                case "+":
					// In condition mode with character comparison, "+" joins the two texts instead
					// of adding them, e.g. "AB" and "C" give ABC, so [A,1,2]+[A,3,4]="ABCD"
					// compares strings.
					if(m_bCanCondition == true && m_eCompareType == EnumCompareType.Char)
					{
						return sOperand1 + sOperand2;
					}

                    switch (oOperator.PrecedenceLevel)
                    {
                        case EnumPrecedence.LEVEL3:
                            nOperand1 = Parse(sOperand1);
                            nOperand2 = Parse(sOperand2);
                            return ToString(nOperand2 + nOperand1);
                        // Unary plus normalizes the number through a parse and reformat, e.g.
                        // "+007" gives "7".
                        case EnumPrecedence.LEVEL6:
                            nOperand1 = Parse(sOperand1);
                            return ToString(nOperand1);
                        default:
                            throw new Exception(Manager.GetString(Const.ResourceKey.CalculateError.UnknownOperator));
                    }
                case "-":
                    switch (oOperator.PrecedenceLevel)
                    {
                        case EnumPrecedence.LEVEL3:
                            nOperand1 = Parse(sOperand1);
                            nOperand2 = Parse(sOperand2);
                            return ToString(nOperand1 - nOperand2);
                        case EnumPrecedence.LEVEL6:
                            nOperand1 = Parse(sOperand1);
                            return ToString(-1 * nOperand1);
                        default:
                            throw new Exception(Manager.GetString(Const.ResourceKey.CalculateError.UnknownOperator));
                    }
                case "*":
                    nOperand1 = Parse(sOperand1);
                    nOperand2 = Parse(sOperand2);
                    return ToString(nOperand2 * nOperand1);
                case "/":
                    nOperand1 = Parse(sOperand1);
                    nOperand2 = Parse(sOperand2);
                    // Decimal division; a zero divisor throws DivideByZeroException, which Run
                    // reports through sError.
                    return ToString(nOperand1 / nOperand2);
                case "\\":
                    // Integer division: both operands and the quotient are truncated toward zero,
                    // so 7.9\2.2 is 7/2 = 3.5, giving 3, and -7\2 is -3.5, giving -3.
                    nOperand1 = Parse(sOperand1);
                    nOperand2 = Parse(sOperand2);
                    
                    nParam1 = (nOperand1 > 0) ? Math.Floor(nOperand1) : Math.Ceiling(nOperand1);
                    nParam2 = (nOperand2 > 0) ? Math.Floor(nOperand2) : Math.Ceiling(nOperand2);
                    nCountValue = nParam1 / nParam2;

                    nResult = (nCountValue > 0) ? Math.Floor(nCountValue) : Math.Ceiling(nCountValue);

                    return ToString(nResult);
                case "=":
                    // Numeric mode compares parsed values, so "1.0" equals "1"; character mode
                    // uses a case-sensitive comparison under the invariant culture, where "1.0"
                    // and "1" differ.
                    if(m_eCompareType == EnumCompareType.Numeric)
                    {
                        nOperand1 = Parse(sOperand1);
                        nOperand2 = Parse(sOperand2);
						return (nOperand1 == nOperand2) ? TrueValue : FalseValue;
					}
					else
					{
						return (string.Compare(sOperand1,sOperand2, false, CultureInfo.InvariantCulture) == 0) ? TrueValue : FalseValue;
					}
				case "<>":
					// The remaining comparisons use the same split: numerically "10" is greater
					// than "9", but as text "10" sorts before "9".
					if(m_eCompareType == EnumCompareType.Numeric)
					{
						nOperand1 = Parse(sOperand1);
						nOperand2 = Parse(sOperand2);
						return (nOperand1 != nOperand2) ? TrueValue : FalseValue;
					}
					else
					{
						return (string.Compare(sOperand1, sOperand2, false, CultureInfo.InvariantCulture) != 0) ? TrueValue : FalseValue;
					}

				case "<":
					if(m_eCompareType == EnumCompareType.Numeric)
					{
						nOperand1 = Parse(sOperand1);
						nOperand2 = Parse(sOperand2);
						return (nOperand1 < nOperand2) ? TrueValue : FalseValue;
					}
					else
					{
						return (string.Compare(sOperand1, sOperand2, false, CultureInfo.InvariantCulture) < 0) ? TrueValue : FalseValue;
					}

				case ">":
					if (m_eCompareType == EnumCompareType.Numeric)
					{
						nOperand1 = Parse(sOperand1);
						nOperand2 = Parse(sOperand2);
						return (nOperand1 > nOperand2) ? TrueValue : FalseValue;
					}
					else
					{
						return (string.Compare(sOperand1, sOperand2, false, CultureInfo.InvariantCulture) > 0) ? TrueValue : FalseValue;
					}
					
				case "<=":
					if(m_eCompareType == EnumCompareType.Numeric)
					{
						nOperand1 = Parse(sOperand1);
						nOperand2 = Parse(sOperand2);
						return (nOperand1 <= nOperand2) ? TrueValue : FalseValue;
					}
					else
					{
						return (string.Compare(sOperand1, sOperand2, false, CultureInfo.InvariantCulture) <= 0) ? TrueValue : FalseValue;
					}
					
				case ">=":
					if(m_eCompareType == EnumCompareType.Numeric)
					{
						nOperand1 = Parse(sOperand1);
						nOperand2 = Parse(sOperand2);
						return (nOperand1 >= nOperand2) ? TrueValue : FalseValue;
					}
					else
					{
						return (string.Compare(sOperand1, sOperand2, false, CultureInfo.InvariantCulture) >= 0) ? TrueValue : FalseValue;
					}
                default:
                    throw new Exception(Manager.GetString(Const.ResourceKey.CalculateError.UnknownOperator));
            }
        }

        /// <summary>
        /// Looks the function up again by name, evaluates its argument list from the queue and
        /// delegates to FunctionInfo.Run; a false return throws FunctionRun, and on success the
        /// function's own result text is returned unchanged.
        /// </summary>
        private string CalcFunction(string sFunction, Queue oTokens)
        {
            FunctionInfo oInfo = Manager.App.CommonSettings.FunctionInfos.GetFunction(sFunction);
            if (oInfo == null)
            {
                throw new Exception(Manager.GetString(Const.ResourceKey.CalculateError.UnknownFunction));
            }

            List<string> oParmas = Arguments(oTokens, sFunction);
            string sResult;
            if (!oInfo.Run(oParmas, out sResult))
            {
                throw new Exception(Manager.GetString(Const.ResourceKey.CalculateError.FunctionRun));
            }
            return sResult;
        }
        #endregion

        /// <summary>
        /// Resource keys for the error messages. Each value is passed to Manager.GetString to get
        /// the message text, and several of those texts are used as format strings filled with the
        /// offending token or item name.
        /// </summary>
        struct Const
        {
            public struct ResourceKey
            {
                public struct CalculateError
                {
                    public const string UnknownOperator = "CalculateError.UnknownOperator";
                    public const string UnknownFunction = "CalculateError.UnknownFunction";
                    public const string FunctionRun = "CalculateError.FunctionRun";
                    public const string InvalidVariable = "CalculateError.InvalidVariable";
                    public const string InvalidInputItem = "CalculateError.InvalidInputItem";
                    public const string InvalidSortItem = "CalculateError.InvalidSortItem";
                    public const string VariableStartPos = "CalculateError.VariableStartPos";
                    public const string VariableEndPos = "CalculateError.VariableEndPos";
                    public const string InputItemStartPos = "CalculateError.InputItemStartPos";
                    public const string InputItemEndPos = "CalculateError.InputItemEndPos";
                    public const string VariablePosMisMatch = "CalculateError.VariablePosMisMatch";
                    public const string NonOperatorVariable = "CalculateError.NonOperatorVariable";
                    public const string NonOperatorInputItem = "CalculateError.NonOperatorInputItem";
                    public const string NonOperatorString = "CalculateError.NonOperatorString";
                    public const string NonOperatorNumeric = "CalculateError.NonOperatorNumeric";
                    public const string InvalidString = "CalculateError.InvalidString";
                    public const string NonOperatorFunction = "CalculateError.NonOperatorFunction";
                    public const string UnknownChar = "CalculateError.UnknownChar";
                    public const string BracketMisMatch = "CalculateError.BracketMisMatch";
                    public const string ArgumentMisMatch = "CalculateError.ArgumentMisMatch";
                    public const string NonArgument = "CalculateError.NonArgument";
                    public const string BracketError = "CalculateError.BracketError";
                    public const string OperatorError = "CalculateError.OperatorError";
                    public const string NotSupportExpression = "CalculateError.NotSupportExpression";
                    public const string InvalidValue = "CalculateError.InvalidValue";
                    public const string InvalidExpression = "CalculateError.InvalidExpression";
                    public const string InvalidConditionValue = "CalculateError.InvalidConditionValue";
                    public const string InvalidConditionExpression = "CalculateError.InvalidConditionExpression";
                }
            }
        }
    }
}
