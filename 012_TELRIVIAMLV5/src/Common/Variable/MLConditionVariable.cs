/*
 * Evaluates a condition expression over label variables, building on MLCalculateBase in the same
 * way as the calculation class. It differs in three ways. The base is built with the caller's
 * compare type. VER6 functions are turned off. GetValue lets empty values become zero only when
 * the compare type is Numeric. Run places the value set in m_oVariableValueItems before the base
 * evaluation reads it through the overrides. The test-item overload wraps test entries as Local
 * values. GetTestDialogItem lists the variables the expression uses.
 */
using System;
using System.Collections.Generic;
using System.Linq;

// クラス名が冗長的で長くなるため、using文で名前空間をエイリアス参照化
using CompareType = TELRIVIA.MLV5.Common.Input.EnumCompareType;

using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.Variable.Data;
using TELRIVIA.MLV5.Common.Variable;

namespace TELRIVIA.MLV5.Common.Variable
{
    /// <summary>
    /// 条件式計算により変数値を取得するクラスです。
    /// </summary>
    public class MLConditionVariable : MLCalculateBase
    {

        #region クラス変数
        /// <summary>
        /// 変数項目
        /// </summary>
        private List<VariableItem> m_oVariables;
        /// <summary>
        /// 変数の値を保持します。
        /// </summary>
        private ArrayOfVariableValueItem m_oVariableValueItems;
        /// <summary>
        /// 比較タイプ
        /// </summary>
        EnumCompareType m_eCompareType;
        #endregion

        #region コンストラクタ
        /// <summary>
        /// コンストラクタです。
        /// </summary>
        /// <param name="eCompareType">比較タイプ</param>
        /// <param name="sExpression">計算式</param>
        /// <param name="oVariables">変数</param>
        /// <param name="sCodePageName">コードページ名</param>
        public MLConditionVariable(EnumCompareType eCompareType, string sExpression, List<VariableItem> oVariables, string sCodePageName)
            : base(sCodePageName, true, eCompareType, false)
        {
            // The expression goes into the base field that Run and Analyze read.
            m_sExpression = sExpression;
            // Stored by reference; GetItem searches this list by name.
            m_oVariables = oVariables;
            // Kept so that GetValue can decide whether an empty value may become zero.
            m_eCompareType = eCompareType;
        }
        #endregion

        #region Public メソッド
        /// <summary>
        /// 条件式文字列から条件式の真偽を解析して結果を返します。
        /// </summary>
        /// <param name="sResult">条件の判定結果</param>
        /// <param name="sError">エラー時のメッセージ格納用</param>
        /// <returns>実行結果</returns>
        public bool Run(ArrayOfVariableValueItem oItems, out string sResult, out string sError)
        {
            // Both outputs start empty, so they are defined on every path, including the exception
            // path.
            sResult = string.Empty;
            sError = string.Empty;

            try
            {
                // The value set must be in place before the base Run, because GetValue reads it
                // during evaluation.
                this.m_oVariableValueItems = oItems;
                return this.Run(out sResult, out sError);
            }
            catch (Exception er)
            {
                // Any exception becomes a false result, with the message in sError.
                sError = er.Message;
            }

            return false;
        }

        /// <summary>
        /// 条件式文字列から条件式の真偽を解析して結果を返します。
        /// </summary>
        /// <param name="sResult">条件の判定結果</param>
        /// <param name="sError">エラー時のメッセージ格納用</param>
        /// <returns>実行結果</returns>
        public bool Run(List<TestCalculateItem> oItems, out string sResult, out string sError)
        {
            sResult = string.Empty;
            sError = string.Empty;

            ArrayOfVariableValueItem oVariableValueItems = new ArrayOfVariableValueItem();
            foreach (TestCalculateItem oItem in oItems)
            {
                // Test entries become Local value items, so a test run looks values up the same
                // way a real run does.
                oVariableValueItems.Add(new VariableValueItem() { Reference = EnumVariableReference.Local, Number = oItem.Number, Value = oItem.Value, InputLength = oItem.InputLength });
            }

            return Run(oVariableValueItems, out sResult, out sError);
        }

        /// <summary>
        /// 条件式文字列を解析します。
        /// </summary>
        /// <param name="sError">エラー時のメッセージ格納用</param>
        /// <returns>解析結果</returns>
        public bool Analyze(out string sError)
        {
            sError = string.Empty;

            List<object> oVariableItems;
            // The variable list from the parse is thrown away; only success and the error text
            // come back.
            return Analyze(out oVariableItems, out sError);
        }

        /// <summary>
        /// 条件式文字列をパースし設定ダイアログで使用する変数項目リストを取得します。
        /// パースにより式に必要な変数変数項目を入力変数編集に設定するリスト要素を返却します。
        /// </summary>
        /// <param name="oTestCalculateItems">計算テストダイアログに設定する変数項目のリスト</param>
        /// <returns>取得結果</returns>
        public bool GetTestDialogItem(out List<TestCalculateItem> oTestCalculateItems)
        {
            oTestCalculateItems = new List<TestCalculateItem>();

            List<object> oVariableItems;
            string sError;

            // A failed parse returns false with an empty list, and the error text is dropped.
            if (!Analyze(out oVariableItems, out sError))
            {
                return false;
            }

            if (oVariableItems != null)
            {
                foreach (object oVariableItem in oVariableItems)
                {
                    // Only VariableItem entries become test items; any other parsed object is
                    // skipped.
                    if (oVariableItem is VariableItem)
                    {
                        oTestCalculateItems.Add(new TestCalculateItem(oVariableItem as VariableItem));
                    }
                }
            }

            return true;
        }
        #endregion

        #region Protected メソッド
        /// <summary>
        /// 渡されたオブジェクトから変数番号、テキスト-列番号もしくは文字取込-ID番号を取得し返します。(オーバーライド)
        /// </summary>
        /// <param name="oVariableItem">変数項目</param>
        /// <returns>変数番号、テキスト-列番号もしくは文字取込-ID番号</returns>
        protected override object GetKey(object oVariableItem)
        {
            // The argument must be a VariableItem, because the as cast gives null otherwise;
            // GetName and GetLength follow the same rule.
            return (oVariableItem as VariableItem).Number;
        }

        /// <summary>
        /// 渡されたオブジェクトから変数名を取得し返します。
        /// </summary>
        /// <param name="oVariableItem">変数項目</param>
        /// <returns>変数名</returns>
        protected override string GetName(object oVariableItem)
        {
            return (oVariableItem as VariableItem).Name;
        }

        /// <summary>
        /// 渡されたオブジェクトから登録文字数を取得し返します。
        /// </summary>
        /// <param name="oVariableItem">変数項目</param>
        /// <returns>登録文字数</returns>
        protected override int GetLength(object oVariableItem)
        {
            return (oVariableItem as VariableItem).Length;
        }

        /// <summary>
        /// 変数名から変数項目を取得します。
        /// </summary>
        /// <param name="sName">変数名</param>
        /// <returns>入力変数 or null</returns>
        protected override object GetItem(string sName)
        {
            // Returns the first variable with exactly this name, or null; with duplicate names the
            // earliest in the list wins.
            return m_oVariables.Where(oItem => oItem.Name == sName).FirstOrDefault();
        }

        /// <summary>
        /// 渡されたキーから該当する変数の値を返します。
        /// </summary>
        /// <param name="oKey">検索キー</param>
        /// <param name="nSPos">切出し開始位置</param>
        /// <param name="nEPos">切出し終了位置</param>
        /// <param name="bIsNumeric">数値か？ true:数値 false:文字列</param>
        /// <returns>検索した変数値</returns>
        protected override string GetValue(object oKey, int nSPos, int nEPos, bool bIsNumeric)
        {
            // ラムダ式で使用する為、ローカル変数のコピーを用意
            object oKeyTmp = oKey;
            // 変数を切り出す為、文字列処理クラスのインスタンスを作る
            MLEncoding oEncoding = new MLEncoding(m_sCodePageName);

            // Numeric の処理タイプなら未入力の場合 0 へ変換
            bool bIsZero = (m_eCompareType == CompareType.Numeric) ? true : false;

            // The key is matched through Number.Equals, and Reference is ignored. The loop returns
            // on its first match, so later values with the same number are never used.
            foreach (VariableValueItem oItem in m_oVariableValueItems.Where(oItem => oItem.Number.Equals(oKeyTmp)))
            {
                string sValue = oItem.Value;
                if (string.IsNullOrEmpty(sValue) == false)
                {
                    // Trailing whitespace is removed before the byte length is taken; a null or
                    // empty value is left as is.
                    sValue = sValue.TrimEnd();
                }

                // Byte length in the configured code page; the start and end positions below are
                // byte positions of an inclusive range.
                int nLength = oEncoding.LenB(sValue);

                if (nSPos > nLength)
                {
                    // A start beyond the value's byte length gives an empty cut.
                    sValue = string.Empty;
                }
                else if (nSPos > nEPos)
                {
                    // A start after the end also gives an empty cut.
                    sValue = string.Empty;
                }
                else if (nEPos > nLength)
                {
                    // An end past the value is clamped. Example: a 5-byte value, start 3 and end 9
                    // give a count of 5-3+1 = 3 bytes.
                    sValue = oEncoding.MidB(sValue, nSPos, nLength - nSPos + 1);
                }
                else
                {
                    // Start 2 and end 4 give a count of 4-2+1 = 3 bytes.
                    sValue = oEncoding.MidB(sValue, nSPos, nEPos - nSPos + 1);
                }

                // The flag reaching ConvertEmptyOrZero is true only when the compare type is
                // Numeric and the base asks for a number. A non-numeric compare type therefore
                // passes false even for a numeric operand.
                return ConvertEmptyOrZero(sValue, bIsZero && bIsNumeric);
            }

            // A key with no value is handled like an empty value, under the same flag rule.
            return ConvertEmptyOrZero(string.Empty, bIsZero && bIsNumeric);
        }
        #endregion

    }
}
