/*
 * Builds the list of variables that may be edited while printing, each one paired with the place
 * it is referenced from: layout, head, tail or global. Create scans the layout file and then the
 * head and tail files when present, sharing one list across the scans. Each scan collects the
 * variables used by design objects on the front side, and on the back side for two-sided designs.
 * It adds user variables under the given reference and global ones under Global, then adds the
 * variables those variables refer to. CanEdit serves both as the public query and as the duplicate
 * check while the list is being built.
 */
using System.Collections.Generic;
using System.Linq;

using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.Variable.Data;

namespace TELRIVIA.MLV5.Common.Print
{
    /// <summary>
    /// TargetVariableInfoのコレクションのクラス
    /// </summary>
    public class TargetVariableInfos : List<TargetVariableInfo>
    {
        /// <summary>
        /// 編集が許可されている変数かどうか。
        /// </summary>
        /// <param name="eReference">変数参照場所。</param>
        /// <param name="oVariableNumber">変数番号。</param>
        /// <returns>編集が許可されているならtrue。編集が許可されていないならfalse。</returns>
        public bool CanEdit(EnumPrintVariableReference eReference, VariableNumber oVariableNumber)
        {
            // A linear scan that matches on reference and VariableNumber.Equals and is true when
            // any entry matches.
            return this.Where(oItem => oItem.Reference == eReference && oItem.VariableNumber.Equals(oVariableNumber)).Count() > 0;
        }

        /// <summary>
        /// Createメソッド。
        /// </summary>
        /// <param name="oLayout">レイアウトレコードファイル</param>
        /// <param name="oGlobal">グローバルレコードファイル</param>
        /// <param name="oHead">ヘッダレコードファイル</param>
        /// <param name="oTail">テイルレコードファイル</param>
        public static TargetVariableInfos Create(
            MLFile oLayout, MLFile oGlobal, MLFile oHead, MLFile oTail)
        {
            TargetVariableInfos oInfos = new TargetVariableInfos();
            // oLayout must not be null because its DesignSettings is read here. oHead and oTail
            // are optional, and oGlobal may be null.
            bool bExistBack = oLayout.DesignSettings.PrinterBothSide;

            // 1.Layoutレコードにおける編集が許可されている変数番号を抽出する
            AddVariableNumbers(
                bExistBack, EnumPrintVariableReference.Layout, oLayout, oGlobal, oInfos);

            // 2.Headレコードにおける編集が許可されている変数番号を抽出する
            if (oHead != null)
            {
                AddVariableNumbers(
                    bExistBack, EnumPrintVariableReference.Head, oHead, oGlobal, oInfos);
            }

            // 3.Tailレコードにおける編集が許可されている変数番号を抽出する
            if (oTail != null)
            {
                AddVariableNumbers(
                    bExistBack, EnumPrintVariableReference.Tail, oTail, oGlobal, oInfos);
            }

            return oInfos;
        }

        /// <summary>
        /// AddVariableNumbersメソッド。
        /// </summary>
        /// <param name="bPrinterBothSide">両面に印刷するノードの有無。</param>
        /// <param name="eReference">変数参照場所。</param>
        /// <param name="oLayout">LayoutのMLFile。</param>
        /// <param name="oGlobal">GlobalのMLFile。</param>
        /// <param name="oInfos">TargetVariableInfosオブジェクト。</param>
        private static void AddVariableNumbers(
            bool bPrinterBothSide,
            EnumPrintVariableReference eReference,
            MLFile oLayout,
            MLFile oGlobal,
            TargetVariableInfos oInfos)
        {
            List<VariableNumber> oUserVariables = new List<VariableNumber>();
            List<VariableNumber> oGlobalVariables = new List<VariableNumber>();
            List<VariableItem> oSubstitutions = new List<VariableItem>();

            // 1.画像・文字・バーコード・RSSノードに設定される変数を抽出する
            oLayout.DesignSettings.FrontSettings.DesignObjects.AddVariableNumbers(
                oUserVariables, oGlobalVariables);

            // 2.両面に印刷する場合
            if (oLayout.DesignSettings.PrinterBothSide && oLayout.DesignSettings.BackSettings != null)
            {
                // 3.画像・文字・バーコード・RSSノードに設定される変数を抽出する
                oLayout.DesignSettings.BackSettings.DesignObjects.AddVariableNumbers(
                    oUserVariables, oGlobalVariables);
            }

            // 4.書込みが可能なユーザー変数を抽出する
            foreach (VariableNumber oUserVariable in oUserVariables)
            {
                // The CanEdit check means each pair of reference and number is added once. User
                // variable 5 used in both layout and head appears twice, once per reference, while
                // a global variable used in both appears once under Global.
                if (!oInfos.CanEdit(eReference, oUserVariable))
                {
                    oInfos.Add(new TargetVariableInfo(eReference, oUserVariable));
                }
            }

            // 5.書込みが可能なグローバル変数を抽出する
            foreach (VariableNumber oGlobalVariable in oGlobalVariables)
            {
                if (!oInfos.CanEdit(EnumPrintVariableReference.Global, oGlobalVariable))
                {
                    oInfos.Add(new TargetVariableInfo(
                        EnumPrintVariableReference.Global, oGlobalVariable));
                }
            }

            // 6.ユーザー変数で参照している変数を抽出する
            oSubstitutions.Clear();

            foreach (VariableNumber oUserVariable in oUserVariables)
            {
                // The definition is looked up in this file's own variables, and numbers with no
                // definition are skipped.
                VariableItem oVariableItem = oLayout.Variables.GetVariable(oUserVariable);

                if (oVariableItem != null)
                {
                    // Fills oSubstitutions, which the next loop adds under the same reference as
                    // this file's user variables.
                    ArrayOfVariable.GetReferVariable(
                        0, oVariableItem, oLayout.Variables, oSubstitutions, -1, -1);
                }
            }

            // 7.書込みが可能で参照している変数を抽出する
            foreach (VariableItem oSubstitution in oSubstitutions)
            {
                if (!oInfos.CanEdit(eReference, oSubstitution.Number))
                {
                    oInfos.Add(new TargetVariableInfo(eReference, oSubstitution.Number));
                }
            }

            // 8.グローバル変数で参照している変数を抽出する
            oSubstitutions.Clear();

            foreach (VariableNumber oGlobalVariable in oGlobalVariables)
            {
                // Without a global file, global variables are still added in step 5, but the
                // variables they refer to are not followed.
                VariableItem oVariableItem = oGlobal != null ? oGlobal.Variables.GetVariable(oGlobalVariable) : null;

                if (oVariableItem != null && oGlobal != null)
                {
                    ArrayOfVariable.GetReferVariable(0, oVariableItem, oGlobal.Variables, oSubstitutions, -1, -1);
                }
            }

            // 9.書込みが可能で参照している変数を抽出する
            foreach (VariableItem oSubstitution in oSubstitutions)
            {
                // Variables referred to by global variables go under Global, whichever file was
                // being scanned.
                if (!oInfos.CanEdit(EnumPrintVariableReference.Global, oSubstitution.Number))
                {
                    oInfos.Add(new TargetVariableInfo(EnumPrintVariableReference.Global, oSubstitution.Number));

                }
            }
        }
    }
}
