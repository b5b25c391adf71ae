/*
 * Evaluates a condition expression over input items through MLCalculateBase, using the compare
 * type given at construction. Its flow matches MLCalculateInput: Analyze or GetTestDialogItem
 * check the expression and list the inputs it refers to, and Run stores the current values on the
 * instance before the base Run reads them through the overridden hooks. Values are cut to the
 * requested byte range but get no numeric reformatting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TELRIVIA.MLV5.Common.Input.Data;

namespace TELRIVIA.MLV5.Common.Input
{
    /// <summary>
    /// 条件項目の - 判断数値計算クラス
    /// </summary>
    public class MLConditionInput
        : MLCalculateBase
    {
        private List<Input> m_oInputs;
        private ArrayOfInputValueItem m_oInputValueItems;
        private EnumCompareType m_eCompareType;

        /// <summary>
        /// コンストラクター
        /// </summary>
        public MLConditionInput(EnumCompareType eCompareType, string sExpression, List<Input> oInputs, string sCodePageName)
            : base(sCodePageName, true, eCompareType, false)
        {
            this.m_sExpression = sExpression;
            this.m_oInputs = oInputs;
            // Also passed to the base constructor; kept here so GetValue can decide the numeric
            // flag it hands to ConvertEmptyOrZero.
            this.m_eCompareType = eCompareType;
        }

        /// <summary>
        /// 実行
        /// </summary>
        public bool Run(ArrayOfInputValueItem oItems, out string sResult, out string sError)
        {
            sResult = string.Empty;
            sError = string.Empty;

            try
            {
                // Must be set before the base Run, because GetValue reads this list.
                this.m_oInputValueItems = oItems;
                return this.Run(out sResult, out sError);
            }
            catch (Exception ex)
            {
                // Exceptions become a false return with the message in sError.
                sError = ex.Message;
            }

            return false;
        }

        public bool Run(List<TestCalculateItem> oItems, out string sResult, out string sError)
        {
            sResult = string.Empty;
            sError = string.Empty;

            // Converts test-dialog items into InputValueItem objects, copying ObjectID, Value and
            // InputLength, so both overloads end in the same Run.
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

            return this.Run(oInputValueItems, out sResult, out sError);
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
            // Case-sensitive name match; among inputs sharing a name the lowest InputOrder wins,
            // and null is returned when none match.
            return this.m_oInputs.Where(oItem => oItem.Name == sName).OrderBy(oItem => oItem.InputOrder).FirstOrDefault();
        }

        /// <summary>
        /// Inputの取得
        /// </summary>
        protected override string GetValue(object oKey, int nSPos, int nEPos, bool bIsNumeric)
        {
            MLEncoding oLib = new MLEncoding(this.m_sCodePageName);
            string sValue = string.Empty;

            // The numeric flag reaching ConvertEmptyOrZero is true only when the compare type is
            // Numeric and the caller also asked for numeric; e.g. a Numeric compare with
            // bIsNumeric false passes false.
            bool bIsEvalTypeNumeric = (m_eCompareType == EnumCompareType.Numeric) ? true : false;

            // Returns from inside the loop, so only the first value item whose ObjectID equals the
            // key is used.
            foreach (InputValueItem oValueItem in this.m_oInputValueItems.Where(oItem => oItem.ObjectID.Equals(oKey)))
            {
                sValue = oValueItem.Value;
                if (!string.IsNullOrEmpty(sValue))
                {
                    sValue = sValue.TrimEnd();
                }

                // B2 2012/06/15 (実行ボタン対策) 固定長Inputが、MidBにて、Index 範囲外エラー発生
                int nLen = oLib.LenB(sValue);

                // Same inclusive byte-range cut as in MLCalculateInput: a start past the value's
                // byte length or past the end position yields empty, and an end past the length is
                // clipped to the last byte.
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

                return ConvertEmptyOrZero(sValue, bIsEvalTypeNumeric && bIsNumeric);
            }

            // Reached when no value item has the key, so a missing input is treated like an empty
            // value.
            return ConvertEmptyOrZero(string.Empty, bIsEvalTypeNumeric && bIsNumeric);
        }
    }
}
