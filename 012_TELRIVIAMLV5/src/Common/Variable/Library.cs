/*
 * Static helpers for variables. One group makes a default name of the form head-number that is not
 * yet taken. The other removes variables that a VER6-compatible printer cannot use from a label
 * file. Removal first checks the file and the requested items, then widens the set with variables
 * related to join, symbol and child entries. It then recomputes each join or symbol parent's
 * length from the children that stay. Finally it deletes every collected item and resets tax
 * settings that pointed at it. All changes are made in place on the MLFile's variable list.
 */
using System;
using System.Linq;
using System.Windows;
using System.Collections.Generic;

using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.Variable.Data;

using TELRIVIA.MLV5.Common.File;

namespace TELRIVIA.MLV5.Common.Variable
{
    /// <summary>
    /// ライブラリクラス
    /// </summary>
    public class Library
    {

        /// <summary>
        /// VER6 互換で使用可能な計算式ファンクションのリスト
        /// </summary>
        public static readonly List<string> FunctionCompatibleVer6 = new List<string>
        {
            "BIN2DEC",
            "BIN2HEX",
            "DEC2BIN",
            "DEC2HEX",
            "HEX2BIN",
            "HEX2DEC"
        };



        #region static
        /// <summary>
        /// 変数名の初期名を生成します。
        /// </summary>
        /// <param name="oNames">比較する変数リソース名群</param>
        /// <param name="sHead">変数名の頭</param>
        /// <param name="sName">生成した変数名格納用</param>
        /// <returns>実行結果</returns>
        public static bool GetDefaultVariableName(List<string> oNames, string sHead, out string sName)
        {
            // sName is empty on every false result.
            sName = string.Empty;

            // A null list fails; an empty list gives head-1 at once.
            if (oNames == null) return false;

            // Counts up from 1 and takes the first suffix not in the list. For head "Var" and
            // names {"Var-1","Var-2","Var-4"}, the result is "Var-3". List Contains uses exact,
            // case-sensitive string equality, so "var-1" does not block "Var-1".
            for (int i = 1; i < int.MaxValue; i++)
            {
                string sTmp = string.Format("{0}-{1}", sHead, i.ToString());
                if (!oNames.Contains(sTmp))
                {
                    sName = sTmp;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 変数名の初期名を生成します。
        /// </summary>
        /// <param name="oNames">比較する変数リソース名群</param>
        /// <param name="eVariableType">変数タイプ</param>
        /// <param name="sName">生成した変数名格納用</param>
        /// <returns>実行結果</returns>
        public static bool GetDefaultVariableName(List<string> oNames, EnumVariableType eVariableType, out string sName)
        {
            sName = string.Empty;

            // The head is the enum's display string from DisplayStringAttributeVariable, so the
            // name depends on the resource dictionary that class has loaded.
            string sHead = DisplayStringAttributeVariable.GetEnumDisplayString(eVariableType.GetType(), eVariableType);

            // 名前を求める
            if (GetDefaultVariableName(oNames, sHead, out sName)) return true;

            return false;
        }

        /// <summary>
        /// 変数名の初期名を生成します。
        /// </summary>
        /// <param name="oVariables">比較する変数リソース</param>
        /// <param name="sHead">変数名の頭</param>
        /// <param name="sName">生成した変数名格納用</param>
        /// <returns>実行結果</returns>
        public static bool GetDefaultVariableName(ArrayOfVariable oVariables, string sHead, out string sName)
        {
            // oVariables must be non-null; the names it returns become the list of taken names.
            sName = string.Empty;

            // 名前を求める
            if (GetDefaultVariableName(oVariables.GetNames(), sHead, out sName)) return true;

            return false;
        }

        /// <summary>
        /// 指定された変数リストから VER6 プリンタ運用不可機能が含まれているか否かを検査し、該当した変数を削除する
        /// </summary>
        /// <param name="oVariables">確認するコレクション</param>
        /// <param name="oMLFile">対象のラベルファイル</param>
        /// <param name="oException">例外発生時のオブジェクト</param>
        /// <returns>
        /// EnumResult.OK 変更発生
        /// EnumResult.Error 変更なし、または例外発生
        /// </returns>
        public static EnumResult RemoveVariableVersionCompatible(List<VariableItem> oVariables, MLFile oMLFile, out Exception oException)
        {
            // oException is set only when an exception is caught; plain Error results leave it
            // null.
            oException = null;

            try
            {
                // 例外チェック
                if (oMLFile == null) return EnumResult.Error;
                // A file with no variables cannot contain the requested ones, so the call fails
                // before anything changes.
                if (oMLFile.Variables == null || oMLFile.Variables.Count <= 0) return EnumResult.Error;
                // Every requested item must be found in the file's variables; one missing item
                // stops the whole call with nothing changed.
                foreach (VariableItem oVariableItem in oVariables)
                {
                    if (!oMLFile.Variables.Contains(oVariableItem)) return EnumResult.Error;
                }


                // IF09-027、IF09-043対応 プリンタ変換不可変数(子変数を含む)を削除する
                List<VariableItem> oRemoveVariables = GetChildItemsPrinterConvert(oVariables, oMLFile, out bool bChild);

                // 変換不可変数が無ければ終了する
                if (oRemoveVariables.Count == 0) return EnumResult.Error;

                // 更新明細に登録する変数番号の生成を行う
                List<VariableNumber> oUpdateNumbers = new List<VariableNumber>();

                // For each join or symbol parent, the inner loop walks its children (same Number,
                // IsChild). A child stays when it has no OriginalVariableNumber, or when that
                // number matches no variable being removed. The lengths of the children that stay
                // are summed. Example: children of length 3, 5 and 2, where only the 5 refers to a
                // removed variable, give a parent length of 5.
                foreach (VariableItem oItem in oMLFile.Variables.Where(x => x.Type == EnumVariableType.Join || x.Type == EnumVariableType.Symbol))
                {
                    int nLength = 0;

                    foreach (VariableItem oChild in oMLFile.Variables.Where(x => (x.Number.Number == oItem.Number.Number) && x.IsChild))
                    {
                        // 削除予定変数(連結・記号変数データ)
                        if (oRemoveVariables.Count(x => ((oChild.OriginalVariableNumber != null) && (oChild.OriginalVariableNumber.Equals(x.Number)))) == 0)
                        {
                            // 残る子変数の文字数を加算する
                            nLength += oChild.Length;
                            continue;
                        }

                        // 子変数が参照する子変数が削除される変数対象かチェック
                        if (oRemoveVariables.Contains(oChild) == false)
                        {
                            // A child whose source variable is being removed is queued for removal
                            // too, and only once, even if it was not requested.
                            oRemoveVariables.Add(oChild);

                            EntryVariableNumberList(oUpdateNumbers, oChild.Number);
                        }
                    }

                    int nPosition = oMLFile.Variables.IndexOf(oItem);

                    // The parent length is replaced with the sum of the lengths of its remaining
                    // children.
                    oItem.Length = nLength;

                    EntryVariableNumberList(oUpdateNumbers, oItem.Number);
                }

                // 削除対象の変数を保持リストから削除する
                foreach (VariableItem oVariableItem in oRemoveVariables)
                {
                    // Removal goes item by item, each time at the index just looked up, so the
                    // list shrinks as the loop proceeds.
                    int nPosition = oMLFile.Variables.IndexOf(oVariableItem);

                    oMLFile.Variables.RemoveAt(nPosition);

                    // 削除する変数を税率の選択元としている変数は
                    // ユーザ入力に戻し、編集不可にして税率をクリアする
                    foreach (VariableItem oItem in oMLFile.Variables)
                    {
                        if (oItem == oVariableItem) continue;
                        if (oItem.EditParameter.TaxEditSettings.TaxSelectionType != TELRIVIA.MLV5.Common.Input.EnumTaxSelectionType.Variable) continue;
                        if (oItem.EditParameter.TaxEditSettings.TaxVariableSelectionNumber == null) continue;
                        if (oItem.EditParameter.TaxEditSettings.TaxVariableSelectionNumber.Number != oVariableItem.Number.Number) continue;

                        oItem.EditParameter.TaxEditSettings.TaxSelectionType = TELRIVIA.MLV5.Common.Input.EnumTaxSelectionType.User;
                        oItem.EditParameter.TaxEditSettings.IsEnabled = false;
                        oItem.EditParameter.TaxEditSettings.TaxRate = 0;
                        oItem.EditParameter.TaxEditSettings.TaxSelectionNumber = 0;
                        oItem.EditParameter.TaxEditSettings.TaxVariableReference = null;
                        oItem.EditParameter.TaxEditSettings.IsFixed = false;
                        oItem.EditParameter.TaxEditSettings.TaxVariableSelectionNumber = null;
                    }

                    EntryVariableNumberList(oUpdateNumbers, oVariableItem.Number);
                }

                // OK means at least one variable was removed.
                return EnumResult.OK;
            }
            catch (Exception ex)
            {
                oException = ex;
                return EnumResult.Error;
            }
        }

        /// <summary>
        /// 指定されたコレクションからプリンタ変換不可の変数番号を持つデータを取得する
        /// 連結・記号変数、筆順保管文字変数の子変数を含む
        /// </summary>
        /// <param name="oVariables">確認するコレクション</param>
        /// <returns>連結・記号変数、筆順保管文字変数の子変数を含むデータ群</returns>
        private static List<VariableItem> GetChildItemsPrinterConvert(List<VariableItem> oVariables, MLFile oMLFile, out bool bChild)
        {
            // Builds the removal set. Join, symbol and child items add every variable that
            // GetRelationVariables returns for their number; any other item adds itself.
            // Duplicates are skipped, so each variable appears once, in first-seen order. bChild
            // becomes true when any item took the related path.
            bChild = false;

            List<VariableItem> oRemoveItems = new List<VariableItem>();

            foreach (VariableItem oItem in oVariables)
            {
                // 連結・記号変数、筆順保管文字変数
                if ((oItem.Type == EnumVariableType.Join) ||
                   (oItem.Type == EnumVariableType.Symbol) ||
                   oItem.IsChild)
                {
                    bChild = true;

                    foreach (VariableItem oVariableItem in oMLFile.Variables.GetRelationVariables(oItem.Number))
                    {
                        if (oRemoveItems.Contains(oVariableItem) == false)
                        {
                            oRemoveItems.Add(oVariableItem);
                        }
                    }
                }
                // 通常変数
                else
                {
                    if (oRemoveItems.Contains(oItem) == false)
                    {
                        oRemoveItems.Add(oItem);
                    }
                }
            }

            return oRemoveItems;
        }

        /// <summary>
        /// 指定された更新対象情報に指定された番号の情報を存在しない場合は追加する
        /// </summary>
        private static void EntryVariableNumberList(List<VariableNumber> oVariableNumberList, VariableNumber oNumber)
        {
            // Adds the number only if Contains finds no equal entry, so the list holds no
            // duplicates.
            if (!oVariableNumberList.Contains(oNumber)) oVariableNumberList.Add(oNumber);
        }
        #endregion
    }
}
