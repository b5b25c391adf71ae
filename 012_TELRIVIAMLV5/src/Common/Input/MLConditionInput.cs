/*
 * Evaluates a stored condition expression against the values entered for input replacement
 * definitions, reporting a result string and an error message instead of throwing. The
 * MLCalculateBase base class is built here with the code page and compare type, and this class
 * supplies its overrides: GetItem finds a definition by variable name, GetKey, GetName and
 * GetLength read that definition, and GetValue extracts a byte range from the matching entered
 * value. Run stores the entered values in a field before the base evaluation runs, and GetValue
 * reads them from that field. The TestCalculateItem overload converts test dialog items so they
 * take the same path, and GetTestDialogItem builds such items from the definitions that Analyze
 * reports.
 */
using System.Collections.Generic;
using System.Linq;
using TELRIVIA.MLV5.Common.Input.Data;

namespace TELRIVIA.MLV5.Common.Input
{
    /// <summary>
    /// 入力差替え 計算式での判定クラス
    /// </summary>
    public class MLConditionInput : MLCalculateBase
    {
        /// <summary>
        /// Definition list that GetItem searches by Name when the expression names a variable.
        /// </summary>
        private List<Input.Data.Input> m_oInputs = null;
        /// <summary>
        /// Values for the current evaluation, replaced on every Run call and read by GetValue; they
        /// stay set after Run returns.
        /// </summary>
        private ArrayOfInputValueItem m_oInputValueItems = null;
        /// <summary>
        /// When Numeric, GetValue asks ConvertEmptyOrZero for its numeric handling on fields
        /// flagged as numeric.
        /// </summary>
        private EnumCompareType m_eCompareType = EnumCompareType.Numeric;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="eCompareType">比較種別</param>
        /// <param name="sExpression">計算式</param>
        /// <param name="oInputs">入力差替え定義情報一覧</param>
        /// <param name="sCodePageName">コードページ</param>
        public MLConditionInput(EnumCompareType eCompareType
                                , string sExpression
                                , List<Input.Data.Input> oInputs
                                , string sCodePageName)
            : base(sCodePageName, true, eCompareType, false)
        {
            // Inherited fields, together with the code page passed to the base, supply the
            // expression and encoding that evaluation and analysis use.
            m_sExpression = sExpression;
            m_oInputs = oInputs;
            m_eCompareType = eCompareType;
        }

        /// <summary>
        /// 判定実行
        /// </summary>
        /// <param name="oItems">入力値一覧</param>
        /// <param name="sResult">判定結果</param>
        /// <param name="sError">エラー内容</param>
        /// <returns>true:成功 false:失敗</returns>
        public bool Run(ArrayOfInputValueItem oItems, out string sResult, out string sError)
        {
            sResult = string.Empty;
            sError = string.Empty;

            try
            {
                // Must be stored before the base Run starts, because GetValue looks up values in
                // this field during evaluation.
                m_oInputValueItems = oItems;

                return this.Run(out sResult, out sError);
            }
            catch (System.Exception ex)
            {
                // Any exception from evaluation becomes a false return, with its message in
                // sError.
                sError = ex.Message;
            }

            return false;
        }

        /// <summary>
        /// 判定実行
        /// </summary>
        /// <param name="oItems">入力値一覧</param>
        /// <param name="sResult">判定結果</param>
        /// <param name="sError">エラー内容</param>
        /// <returns>true:成功 false:失敗</returns>
        public bool Run(List<TestCalculateItem> oItems, out string sResult, out string sError)
        {
            sResult = string.Empty;
            sError = string.Empty;

            // Copies ObjectID, Value and InputLength so test dialog values are evaluated exactly
            // like real input values.
            ArrayOfInputValueItem oInputValueItems = new ArrayOfInputValueItem();

            foreach (TestCalculateItem oTestItem in oItems)
            {
                oInputValueItems.Add(new InputValueItem()
                {
                    ObjectID = oTestItem.ObjectID,
                    Value = oTestItem.Value,
                    InputLength = oTestItem.InputLength,
                });
            }

            return Run(oInputValueItems, out sResult, out sError);
        }

        /// <summary>
        /// 解析実行
        /// </summary>
        /// <param name="sError">エラー内容</param>
        /// <returns>true:成功 false:失敗</returns>
        public bool Analyze(out string sError)
        {
            sError = string.Empty;

            List<object> oInputs;

            // Only success and the error are wanted here; the list of referenced items is
            // discarded.
            return Analyze(out oInputs, out sError);
        }

        /// <summary>
        /// テスト実行用の項目一覧を配下の式コード分作成する
        /// </summary>
        /// <param name="oTestCalculateItems">テスト実行用項目一覧</param>
        /// <returns>true:成功 false:失敗</returns>
        public bool GetTestDialogItem(out List<Input.Data.TestCalculateItem> oTestCalculateItems)
        {
            oTestCalculateItems = new List<Input.Data.TestCalculateItem>();

            List<object> oInputs;
            string sError;

            // On failure the caller gets an empty list and false; the analysis error text is
            // dropped.
            if (!Analyze(out oInputs, out sError))
            {
                return false;
            }

            if (null != oInputs)
            {
                foreach (object oInput in oInputs)
                {
                    // Only entries that are input definitions become test items; any other object
                    // in the list is skipped.
                    if (oInput is Input.Data.Input)
                    {
                        oTestCalculateItems.Add(new Data.TestCalculateItem((Input.Data.Input)oInput));
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// アイテムから対象キーを取得
        /// </summary>
        /// <param name="oInput">入力アイテム</param>
        /// <returns>対象キー</returns>
        protected override object GetKey(object oInput)
        {
            // The cast expects the objects produced by GetItem, which are input definitions.
            return ((Input.Data.Input)oInput).ObjectID;
        }

        /// <summary>
        /// アイテムからコード変数名を取得
        /// </summary>
        /// <param name="oInput">入力アイテム</param>
        /// <returns>コード変数名</returns>
        protected override string GetName(object oInput)
        {
            return ((Input.Data.Input)oInput).Name;
        }

        /// <summary>
        /// アイテムから入力長を取得
        /// </summary>
        /// <param name="oInput">入力アイテム</param>
        /// <returns>入力長</returns>
        protected override int GetLength(object oInput)
        {
            return ((Input.Data.Input)oInput).InputLength;
        }

        /// <summary>
        /// 変数名から入力アイテム取得
        /// </summary>
        /// <param name="sName">変数名</param>
        /// <returns>項目オブジェクト</returns>
        protected override object GetItem(string sName)
        {
            // If several definitions share a name, the one with the lowest InputOrder wins; an
            // unknown name yields null.
            return m_oInputs
                        .Where(oItem => oItem.Name == sName)
                        .OrderBy(oItem => oItem.InputOrder)
                        .FirstOrDefault();
        }

        /// <summary>
        /// 項目名から配置項目の対象文字列を取得処理
        /// </summary>
        /// <param name="oKey">対象キー</param>
        /// <param name="nSPos">切出し開始位置</param>
        /// <param name="nEPos">切出し終了位置</param>
        /// <param name="bIsNumeric">数値判定</param>
        /// <returns>文字列</returns>
        protected override string GetValue(object oKey
                                            , int nSPos
                                            , int nEPos
                                            , bool bIsNumeric)
        {
            MLEncoding oMLEncoding = new MLEncoding(this.m_sCodePageName);
            bool bIsRangeCompare = (EnumCompareType.Numeric == m_eCompareType);

            // Only the first value whose ObjectID equals the key is used, because the loop body
            // always returns.
            foreach (InputValueItem oItem in m_oInputValueItems.Where(oItem => (oItem.ObjectID.Equals(oKey))))
            {
                string sText = string.Empty;

                sText = oItem.Value;

                // 右側に空白がたまに入っているので削除しておく。
                if (!string.IsNullOrEmpty(sText))
                {
                    // Trailing blanks are removed before measuring, so padding does not count
                    // toward the byte length.
                    sText = sText.TrimEnd();
                }

                // Positions are inclusive and 1-based byte positions in the configured code page,
                // so nSPos equal to the length still selects the last byte.
                int nLen = oMLEncoding.LenB(sText);

                // A start past the end or a start after the end position yields an empty string
                // rather than an error.
                if (nSPos > nLen)
                {
                    sText = string.Empty;
                }
                else if (nSPos > nEPos)
                {
                    sText = string.Empty;
                }
                else if (nEPos > nLen)
                {
                    // 切り出し位置の終了が文字列長を超える場合は、範囲内のみ切出す
                    sText = oMLEncoding.MidB(sText, nSPos, nLen - nSPos + 1);
                }
                else
                {
                    // For example, with single-byte "ABCDE", nSPos 2 and nEPos 4 take 3 bytes,
                    // giving "BCD"; with nEPos 9 the branch above takes 5 - 2 + 1 = 4 bytes,
                    // giving "BCDE".
                    sText = oMLEncoding.MidB(sText, nSPos, (nEPos - nSPos + 1));
                }

                // The numeric flag passed here is set only when the compare type is Numeric and
                // the field is flagged as numeric.
                return ConvertEmptyOrZero(sText, bIsRangeCompare && bIsNumeric);
            }

            // No entered value matched the key, so an empty string goes through the same
            // conversion.
            return ConvertEmptyOrZero(string.Empty, bIsRangeCompare && bIsNumeric);
        }
    }
}
