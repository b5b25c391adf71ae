/*
 * Evaluates a numeric calculation expression over label variables, building on MLCalculateBase.
 * The constructor stores the expression and the variables that names in the expression are
 * resolved against. Run places a set of variable values in m_oVariableValueItems and then runs the
 * base evaluation, which reads items, keys, lengths and values through the overrides below. The
 * test-item overload first turns each test entry into a Local value. GetTestDialogItem uses the
 * base parse to list the variables an expression needs. Values are cut by byte position in the
 * configured code page.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using TELRIVIA.MLV5.Common.Variable.Data;
using TELRIVIA.MLV5.Common.Input;

namespace TELRIVIA.MLV5.Common.Variable
{
    /// <summary>
    /// 計算式計算により変数値を取得するクラスです。
    /// </summary>
    public class MLCalculateVariable : MLCalculateBase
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
        #endregion

        #region コンストラクタ
        /// <summary>
        /// コンストラクタです。
        /// </summary>
        /// <param name="sExpression">計算式</param>
        /// <param name="oVariables">変数</param>
        /// <param name="sCodePageName">コードページ名</param>
        /// <param name="bEnableVer6Func">VER6 の計算式ファンクションを使用するか</param>
        public MLCalculateVariable(string sExpression, List<VariableItem> oVariables, string sCodePageName, bool bEnableVer6Func)
            : base(sCodePageName, false, EnumCompareType.Numeric, bEnableVer6Func)
        {
            // The expression goes into the base field that Run and Analyze read; the base
            // constructor gets the VER6 switch from the caller.
            m_sExpression = sExpression;
            // Stored by reference; GetItem searches this list by name.
            m_oVariables = oVariables;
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
                // during evaluation; it stays assigned after the call.
                this.m_oVariableValueItems = oItems;
                return this.Run(out sResult, out sError);
            }
            catch (Exception er)
            {
                // Any exception becomes a false result, with the exception message in sError.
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

            // Each test entry becomes a Local value item carrying its number, value and input
            // length, so a test run looks values up the same way a real run does.
            ArrayOfVariableValueItem oVariableValueItems = new ArrayOfVariableValueItem();
            foreach (TestCalculateItem oItem in oItems)
            {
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
                    // Only VariableItem entries become test items; any other object in the parse
                    // result is ignored.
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
            // The argument must be a VariableItem, because the as cast gives null otherwise and
            // the member access then throws; GetName and GetLength follow the same rule.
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
            // Returns the first variable whose Name equals sName exactly, or null if there is
            // none; with duplicate names the earliest in the list wins.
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

            // 文字列処理クラスのインスタンスを作る
            MLEncoding oEncoding = new MLEncoding(m_sCodePageName);

            // The key is compared with each value's Number through Equals; Reference is not
            // compared. The loop returns on its first match, so only the first value with that
            // number is used.
            foreach (VariableValueItem oItem in m_oVariableValueItems.Where(oItem => oItem.Number.Equals(oKeyTmp)))
            {
                // 変数の値
                string sValue = string.Empty;

                sValue = oItem.Value;
                // Trailing whitespace is trimmed before measuring; a null or empty value is passed
                // on unchanged.
                if (string.IsNullOrEmpty(sValue) == false)
                {
                    //末尾の空白を削除する
                    sValue = sValue.TrimEnd();
                }

                // The length is counted in bytes of the chosen code page, so the start and end
                // positions are byte positions and the range is inclusive.
                int nLength = oEncoding.LenB(sValue);
                // 取得開始位置の方が大きければ空のオブジェクトを返す
                if (nSPos > nLength)
                {
                    // A start past the end of the value gives an empty cut; for example, a 5-byte
                    // value with start 7 gives empty.
                    sValue = string.Empty;
                }
                // 取得開始位置が取得終了位置より大きければ空のオブジェクトを返す
                else if (nSPos > nEPos)
                {
                    sValue = string.Empty;
                }
                // 変数の値よりも取得終了位置の方が大きければ終端までの値にする
                else if (nEPos > nLength)
                {
                    // When the end runs past the value, the cut is clamped to the last byte.
                    // Example: a 5-byte value, start 3 and end 9 give a count of 5-3+1 = 3 bytes.
                    sValue = oEncoding.MidB(sValue, nSPos, nLength - nSPos + 1);
                }
                else
                {
                    // Start 2 and end 4 ask for 4-2+1 = 3 bytes.
                    sValue = oEncoding.MidB(sValue, nSPos, nEPos - nSPos + 1);
                }

                // Even an empty cut goes through ConvertEmptyOrZero, with the numeric flag passed
                // on as given.
                return ConvertEmptyOrZero(sValue, bIsNumeric);
            }

            // A key with no value is handled exactly like an empty value.
            return ConvertEmptyOrZero(string.Empty, bIsNumeric);
        }
        #endregion
    }
}
