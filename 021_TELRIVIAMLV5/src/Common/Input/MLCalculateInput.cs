/*
 * Evaluates a calculation expression over input items by supplying MLCalculateBase with item
 * lookups and value extraction. Callers construct it with the expression and the available inputs,
 * may call Analyze or GetTestDialogItem to check the expression and collect the inputs it uses,
 * then call Run with the current values. Run stores the values and two formatting flags on the
 * instance and then hands over to the base Run, whose overridden hooks here read those fields, so
 * that state is shared by every call on the instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TELRIVIA.MLV5.Common.Input.Data;

namespace TELRIVIA.MLV5.Common.Input
{
    /// <summary>
    /// 入力項目的 - 判断数値計算クラス
    /// </summary>
    public class MLCalculateInput : MLCalculateBase
    {
        private List<Input> m_oInputs;
        private ArrayOfInputValueItem m_oInputValueItems;

        private bool m_bIsTryParseInputValue;
        private bool m_bIsPrintNumber;

        /// <summary>
        /// コンストラクター
        /// </summary>
        public MLCalculateInput(string sExpression, List<Input> oInputs, string sCodePageName, bool bEnableVer6Func)
            : base(sCodePageName, false, EnumCompareType.Numeric, bEnableVer6Func)
        {
            // m_sExpression is a base-class field; the constructor sets it and the input list
            // once, and every later Analyze or Run uses them.
            this.m_sExpression = sExpression;
            this.m_oInputs = oInputs;
        }

        /// <summary>
        /// 実行
        /// </summary>
        public bool Run(ArrayOfInputValueItem oItems, bool bIsTryParseInputValue, bool bIsPrintNumber, out string sResult, out string sError)
        {
            // Set before the try block and kept after the call, so the flags from the latest Run
            // stay on the instance.
            this.m_bIsTryParseInputValue = bIsTryParseInputValue;
            this.m_bIsPrintNumber = bIsPrintNumber;

            sResult = string.Empty;
            sError = string.Empty;

            try
            {
                // Must be assigned before the base Run, because GetValue reads this list.
                this.m_oInputValueItems = oItems;
                return this.Run(out sResult, out sError);
            }
            catch (Exception ex)
            {
                // Any exception from evaluation becomes a false return, with its message in
                // sError.
                sError = ex.Message;
            }

            return false;
        }

        public bool Run(List<TestCalculateItem> oItems, bool bIsTryParseInputValue, bool bIsPrintNumber, out string sResult, out string sError)
        {
            sResult = string.Empty;
            sError = string.Empty;

            // Test-dialog items are copied field by field into InputValueItem objects, so both Run
            // overloads share one evaluation path.
            ArrayOfInputValueItem oInputValueItems = new ArrayOfInputValueItem();
            foreach (TestCalculateItem oItem in oItems)
            {
                oInputValueItems.Add(new InputValueItem()
                    {
                        ObjectID = oItem.ObjectID,
                        Value = oItem.Value,
                        InputLength = oItem.InputLength
                    });
            }

            return this.Run(oInputValueItems, bIsTryParseInputValue, bIsPrintNumber, out sResult, out sError);
        }

        /// <summary>
        /// 式の検査
        /// </summary>
        public bool Analyze(out string sError)
        {
            sError = string.Empty;

            List<object> oItems = null;
            return this.Analyze(out oItems, out sError);
        }

        public bool GetTestDialogItem(out List<TestCalculateItem> oTestCalculateItems)
        {
            oTestCalculateItems = new List<TestCalculateItem>();

            List<object> oItems = null;
            string sError;
            if (!this.Analyze(out oItems, out sError))
            {
                return false;
            }

            // Only entries that are Input objects become test items, and other analysed entries
            // are skipped; on a failed analysis the out list stays empty and false is returned.
            if (oItems != null)
            {
                foreach (object oItem in oItems)
                {
                    if (oItem is Input)
                    {
                        oTestCalculateItems.Add(new TestCalculateItem((Input)oItem));
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Inputの取得
        /// </summary>
        protected override object GetKey(object oInput)
        {
            return ((Input)oInput).ObjectID;
        }

        /// <summary>
        /// Inputの取得
        /// </summary>
        protected override string GetName(object oInput)
        {
            return (((Input)oInput).Name);
        }

        /// <summary>
        /// Inputの取得
        /// </summary>
        protected override int GetLength(object oInput)
        {
            return ((Input)oInput).InputLength;
        }

        /// <summary>
        /// Inputの取得
        /// </summary>
        protected override object GetItem(string sName)
        {
            // Names compare case-sensitively; when several inputs share a name, the one with the
            // lowest InputOrder wins, and null is returned if none match.
            return this.m_oInputs.Where(oItem => oItem.Name == sName).OrderBy(oItem => oItem.InputOrder).FirstOrDefault();
        }

        /// <summary>
        /// Inputの取得
        /// </summary>
        protected override string GetValue(object oKey, int nSPos, int nEPos, bool bIsNumeric)
        {
            MLEncoding oLib = new MLEncoding(this.m_sCodePageName);
            string sValue = string.Empty;

            // ObjectID.Equals(oKey) is true only when oKey is a string with the same characters;
            // the loop breaks after the first match, so later duplicates are ignored and no match
            // leaves the value empty.
            foreach (InputValueItem oValueItem in this.m_oInputValueItems.Where(oItem => oItem.ObjectID.Equals(oKey)))
            {
                sValue = oValueItem.Value;
                if (!string.IsNullOrEmpty(sValue))
                {
                    sValue = sValue.TrimEnd();
                }

                // B2 2012/06/15 (実行ボタン対策) 固定長Inputが、MidBにて、Index 範囲外エラー発生
                int nLen = oLib.LenB(sValue);

                // Positions are inclusive byte offsets measured with LenB in the code page: for a
                // 6-byte value, 2..4 takes 3 bytes, 2..10 is clipped to 2..6 (5 bytes), and a
                // start of 7, or a start past the end position, gives an empty string.
                if (nSPos > nLen)
                {
                    sValue = string.Empty;
                }
                else if (nSPos > nEPos)
                {
                    sValue = string.Empty;
                }
                else if (nEPos > nLen)
                {
                    sValue = oLib.MidB(sValue, nSPos, nLen - nSPos + 1);
                }
                else
                {
                    sValue = oLib.MidB(sValue, nSPos, nEPos - nSPos + 1);
                }

                // E B2 2012/06/15 (実行ボタン対策) 固定長Inputが、MidBにて、Index 範囲外エラー発生

                break;
            }

            sValue = ConvertEmptyOrZero(sValue, bIsNumeric);

            // 値が文字列型で、更に桁装飾を出力する必要がある場合、文字列から数値に変換し、更に桁装飾を出力する
            // 桁装飾前と文字数が変わる可能性があるため再配置
            if (this.m_bIsPrintNumber)
            {
                // A value counts as plain numeric text only if SpanIncluding returns it whole and
                // it has at most one '.'; e.g. "123.45" is kept, while "1,234" or "1.2.3" is
                // passed to TryParsePrintQuantity, whose out value replaces it whatever the call
                // returns.
                string sNumberChar
                           = LibString.SpanIncluding(sValue, "0123456789.+");
                int nCnt
                    = sNumberChar.Where(x => x == '.').Count();
                bool bIsMatch = sValue.Equals(sNumberChar);

                if ((bIsMatch == false) || (nCnt > 1))
                {
                    string sNewValue;
                    Library.TryParsePrintQuantity(sValue,
                                                  out sNewValue);

                    sValue = sNewValue;
                }
            }

            // Runs after the numeric-text step, so with both flags set a value can pass through
            // TryParsePrintQuantity twice.
            if (this.m_bIsTryParseInputValue)
            {
                string sNewValue;
                
                // 桁装飾前の文字列を取得
                Library.TryParsePrintQuantity(sValue, out sNewValue);

                sValue = sNewValue;
            }

            return sValue;
        }
    }
}
