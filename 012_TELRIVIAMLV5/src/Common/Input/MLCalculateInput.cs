/*
 * Evaluates an expression over input boxes by supplying the lookups its base MLCalculateBase works
 * with. Names resolve to Data.Input objects, keys are ObjectIDs, and values come from the
 * InputValueItem list that Run stores. Analyze needs only the inputs given at construction.
 * GetTestDialogItem turns analyzed inputs into TestCalculateItem rows, whose values
 * Run(List<TestCalculateItem>) feeds back in as InputValueItems.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using TELRIVIA.MLV5.Common.Input.Data;

namespace TELRIVIA.MLV5.Common.Input
{
    public class MLCalculateInput : MLCalculateBase
    {
	    /// <summary>
	    /// The inputs given at construction, searched by name in GetItem.
	    /// </summary>
	    List<Data.Input> m_oInputs = null;
        /// <summary>
        /// Null until Run stores the caller's values. GetValue enumerates it, so it must be set
        /// first.
        /// </summary>
        ArrayOfInputValueItem m_oInputValueItems = null;
        Boolean m_bIsTryParseInputValue = false;
        Boolean m_bIsPrintNumber = false;

        public MLCalculateInput(string sExpression, List<Data.Input> oInputs, string sCodePageName, Boolean bEnableVer6Func)
            : base(sCodePageName, false, EnumCompareType.Numeric, bEnableVer6Func)
        {
            this.m_sExpression = sExpression;
            this.m_oInputs = oInputs;
        }

        /// <summary>
        /// Stores the flags and values that GetValue reads, then runs the base evaluation. Any
        /// exception is caught and returned as sError with a false result.
        /// </summary>
        public Boolean Run(ArrayOfInputValueItem oItems, Boolean bIsTryParseInputValue, Boolean bIsPrintNumber, out String sResult, out String sError)
        {
            //計算に必要なボックスの値をセットする
            m_bIsTryParseInputValue = bIsTryParseInputValue;
            m_bIsPrintNumber = bIsPrintNumber;
            sResult = String.Empty;
            sError = String.Empty;
            try
            {
                m_oInputValueItems = oItems;
                return Run(out sResult, out sError);
            }
            catch (Exception oEx)
            {
                sError = oEx.Message;
            }
            return false;
        }

        public Boolean Run(List<TestCalculateItem> oItems, Boolean bIsTryParseInputValue, Boolean bIsPrintNumber, out String sResult, out String sError)
        {
            sResult = String.Empty;
            sError = String.Empty;

            //計算に必要なボックスの値をセットする
            ArrayOfInputValueItem oInputValueItems = new ArrayOfInputValueItem();
            foreach (TestCalculateItem oTestCalculateItem in oItems)
            {
                // Each test row becomes an InputValueItem keyed by its ObjectID.
                oInputValueItems.Add(new InputValueItem() { ObjectID = oTestCalculateItem.ObjectID, Value = oTestCalculateItem.Value, InputLength = oTestCalculateItem.InputLength });
            }
            return Run(oInputValueItems, bIsTryParseInputValue, bIsPrintNumber, out sResult, out sError);
        }

        public Boolean Analyze(out String sError)
        {
            sError = String.Empty;
            List<Object> oAnalyzeItems;
            // The analyzed items are discarded; only success and the error text are returned.
            return Analyze(out oAnalyzeItems, out sError);
        }

        public Boolean GetTestDialogItem(out List<TestCalculateItem> oTestCalculateItems)
        {
            oTestCalculateItems = new List<TestCalculateItem>();
            List<Object> oAnalyzeItems;

            String sError;
            if (!Analyze(out oAnalyzeItems, out sError))
            {
                return false;
            }

            if (oAnalyzeItems != null)
            {
                foreach (Object oItem in oAnalyzeItems)
                {
                    // Only Data.Input items become test rows, and any other analysis items are
                    // skipped.
                    if (oItem is Data.Input)
                    {
                        oTestCalculateItems.Add(new TestCalculateItem((Data.Input)oItem));
                    }
                }
            }
            return true;
        }

        protected override object GetKey(object oInput)
        {
            return ((Data.Input)oInput).ObjectID;
        }

        protected override String GetName(object oInput)
        {
            return ((Data.Input)oInput).Name;
        }

        protected override int GetLength(object oInput)
        {
            return ((Data.Input)oInput).InputLength;
        }

        protected override object GetItem(String sName)
        {
            // When names are duplicated, the input with the lowest InputOrder wins. No match
            // returns null.
            Data.Input oFoundItem = m_oInputs.Where(oItem => oItem.Name == sName).OrderBy(oItem => oItem.InputOrder).FirstOrDefault();
            return oFoundItem;
        }

        protected override String GetValue(Object oKey, int nSPos, int nEPos, bool bIsNumeric)
        {
            MLEncoding oMLEncoding = new MLEncoding(m_sCodePageName);
            String sValue = String.Empty;
            // Every branch breaks, so only the first item with a matching ObjectID is used. When
            // nothing matches, sValue stays empty.
            foreach (InputValueItem oItem in m_oInputValueItems.Where((oItem) => oItem.ObjectID.Equals(oKey)))
            {
                String sTempValue = oItem.Value;
                if (!String.IsNullOrEmpty(sTempValue))
                {
                    // Trailing blanks are removed before measuring, so padding does not count
                    // toward the byte length.
                    sTempValue = sTempValue.TrimEnd();
                }
                Int32 nLenB = oMLEncoding.LenB(sTempValue);
                if (nSPos > nLenB)
                {
                    sValue = String.Empty;
                    break;
                }
                else if (nSPos > nEPos)
                {
                    sValue = String.Empty;
                    break;
                }
                else if (nEPos > nLenB)
                {
                    sValue = oMLEncoding.MidB(sTempValue, nSPos, nLenB - nSPos + 1);
                    break;
                }
                else
                {
                    sValue = oMLEncoding.MidB(sTempValue, nSPos, nEPos - nSPos + 1);
                    break;
                }
            }
            sValue = ConvertEmptyOrZero(sValue, bIsNumeric);

            if (m_bIsPrintNumber)
            {
                //印字数量を取り出す
                string source = LibString.SpanIncluding(sValue, "0123456789.+");
                // Counts the '.' characters in the span.
                var Count = source.Where(x => x.Equals('.')).Count();

                // The value is reparsed when the span differs from the whole value or holds more
                // than one '.'. Otherwise the value is kept as is.
                if (false == sValue.Equals(source) || 1 < Count)
                {
                    string data = string.Empty;
                    TELRIVIA.MLV5.Common.Input.Library.TryParsePrintQuantity(sValue, out data);
                    sValue = data;
                }
            }

            // This runs after the print-number step, so with both flags set the value is parsed
            // twice.
            if (m_bIsTryParseInputValue)
            {
                string data = string.Empty;
                TELRIVIA.MLV5.Common.Input.Library.TryParsePrintQuantity(sValue, out data);
                sValue = data;
            }

            return sValue;
        }
    }
}
