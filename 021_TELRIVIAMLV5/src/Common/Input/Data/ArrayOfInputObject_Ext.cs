/*
 * Query and maintenance helpers over the input objects. Lookups scan by ObjectID, by name, or by
 * variable reference and number, and return the first match or null. Counts split the objects into
 * header versus row (IsRow) and into Input versus other types. Input order is renumbered from 1
 * with header objects first, and Z order is renumbered from 1 over header objects only;
 * RemoveInputObjects runs both after removing. UpdateVariableSetting copies variable definitions
 * from the local and global variable tables onto each Input item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TELRIVIA.MLV5.Utility;
using TELRIVIA.MLV5.Common.Variable.Data;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.InputSetting;
using System.IO;

namespace TELRIVIA.MLV5.Common.Input.Data
{
    /// <summary>
    /// 可変入力データと印字データの ArrayOfInputObject クラス 拡張メソッド
    /// </summary>
    public partial class ArrayOfInputObject
    {
        /// <summary>
        /// オブジェクト配列にnewしたIDを返す
        /// </summary>
        /// <returns>new ObjectID</returns>
        public string GetNewObjectID()
        {
            // Draws GUID strings until one matches no existing ObjectID; the loop repeats only on
            // a collision, so it normally runs once.
            string sID;

            do
            {
                sID = Guid.NewGuid().ToString();
            } while (this.ContainsObjectID(sID));

            return sID;
        }

        /// <summary>
        /// ObjectID から InputObject を返す
        /// </summary>
        /// <param name="sObjectID">ObjectID</param>
        /// <returns>InputObject</returns>
        public InputObject GetObject(string sObjectID)
        {
            // The ObjectID match is ordinal and case-sensitive; the result is null when nothing
            // matches.
            return this.Where(oObject => oObject.ObjectID.Equals(sObjectID)).FirstOrDefault();
        }

        /// <summary>
        /// ObjectID から Name を返す
        /// </summary>
        /// <param name="sObjectID">ObjectID</param>
        /// <returns>Name</returns>
        public string GetName(string sObjectID)
        {
            // Returns null both when no object matches and when the matching object's Name is
            // null.
            return this.Where(oObject => oObject.ObjectID.Equals(sObjectID))
                .Select(oObject => oObject.Name).FirstOrDefault();
        }

        /// <summary>
        /// ObjectID 文字列が一致している要素があるか
        /// </summary>
        /// <param name="sObjectID">検査対象のオブジェクトID</param>
        /// <returns>ArrayOfInputObject に ObjectID 文字列が一致している要素がある場合に真を返す</returns>
        public bool ContainsObjectID(string sObjectID)
        {
            // GetNewObjectID relies on this to reject an ID that is already taken.
            return this.Where(oObject => oObject.ObjectID.Equals(sObjectID)).Count() > 0;
        }

        /// <summary>
        /// ヘッダのオブジェクトの数を取得
        /// </summary>
        /// <returns>ヘッダのオブジェクトの数</returns>
        public int GetHeaderObjectCount()
        {
            // Header objects are those with IsRow false, so this count plus GetRowObjectCount
            // gives the element count.
            return this.Where(oObject => !oObject.IsRow).Count();
        }

        /// <summary>
        /// 行のオブジェクトの数を取得
        /// </summary>
        /// <returns>行のオブジェクトの数</returns>
        public int GetRowObjectCount()
        {
            return this.Where(oObject => oObject.IsRow).Count();
        }

        /// <summary>
        /// 入力項目数を取得
        /// </summary>
        /// <returns>入力項目数</returns>
        public int GetInputItemCount()
        {
            // Counts by the InputObjectType tag, not by runtime class; together with
            // GetExceptInputItemCount, every element is counted exactly once.
            return this.Where(oObject => oObject.InputObjectType == EnumInputObjectType.Input).Count();
        }

        /// <summary>
        /// 入力項目以外の数を取得
        /// </summary>
        /// <returns>入力項目以外の数</returns>
        public int GetExceptInputItemCount()
        {
            return this.Where(oObject => oObject.InputObjectType != EnumInputObjectType.Input).Count();
        }

        /// <summary>
        /// Name 文字列が一致している要素があるか
        /// </summary>
        /// <param name="sName">検査対象のオブジェクト名</param>
        /// <returns>ArrayOfInputObject に Name 文字列が一致している要素がある場合に真を返す</returns>
        public bool ContainsName(string sName)
        {
            return this.Where(oObject => oObject.Name.Equals(sName)).Count() > 0;
        }

        /// <summary>
        /// オブジェクト配列からオブジェクト名一覧を返す
        /// </summary>
        /// <returns>オブジェクト名一覧</returns>
        public List<string> GetNames()
        {
            return this.Select(oObject => oObject.Name).ToList();
        }

        /// <summary>
        /// VariableReference、 VariableNumber から ObjectID を返す
        /// </summary>
        /// <param name="eVariableReference"></param>
        /// <param name="oVariableNumber"></param>
        /// <returns></returns>
        public string GetObjectID(EnumVariableReference eVariableReference, VariableNumber oVariableNumber)
        {
            // Only objects tagged Input are cast and tested; the first one with the given
            // reference whose VariableNumber Equals the argument supplies the ObjectID, and the
            // result is null when none does.
            return this.Where(oObject => oObject.InputObjectType == EnumInputObjectType.Input
                && ((Input)oObject).VariableReference == eVariableReference
                && ((Input)oObject).VariableNumber.Equals(oVariableNumber)).Select(oObject => oObject.ObjectID).FirstOrDefault();
        }
        
        /// <summary>
        /// 入力項目データ一覧をマスク条件で取得
        /// </summary>
        /// <param name="eMask">取得条件</param>
        /// <returns>入力項目データ一覧</returns>
        public List<Input> GetInputItems(EnumGetInputItemsMask eMask)
        {
            var items = new List<Input>();

            // Selects by runtime type rather than by the InputObjectType tag that the other
            // methods use.
            var inputItems = this.Where(oObject => oObject is Input).Cast<Input>();

            // The Header mask keeps items with IsRow false, the Row mask keeps items with IsRow
            // true, and any other mask value keeps every Input; a new list is always returned,
            // empty when nothing matches.
            if (eMask == EnumGetInputItemsMask.Header)
            {
                foreach (var item in inputItems.Where(oItem => !oItem.IsRow))
                {
                    items.Add(item);
                }
            }

            else if (eMask == EnumGetInputItemsMask.Row)
            {
                foreach (var item in inputItems.Where(oItem => oItem.IsRow))
                {
                    items.Add(item);
                }
            }

            else
            {
                foreach (var item in inputItems)
                {
                    items.Add(item);
                }
            }

            return items;
        }

        /// <summary>
        /// VariableReference, VariableNumber から 入力項目データを返す
        /// </summary>
        /// <param name="eReference">変数種別</param>
        /// <param name="oNumber">変数No</param>
        /// <returns>入力項目データ</returns>
        public Input GetInputItem(EnumVariableReference eReference, VariableNumber oNumber)
        {
            // Returns on the first match in collection order, or null when there is none.
            foreach (var oObject in this.Where(oObject => oObject is Input).Cast<Input>().Where(oObject => oObject.VariableReference == eReference
                && oObject.VariableNumber.Equals(oNumber)))
            {
                return oObject;
            }

            return null;
        }

        /// <summary>
        /// 指定の ObjectID から InputObject を返す
        /// </summary>
        /// <param name="sObjectID">ObjectID</param>
        /// <returns>指定のSerialのInputObject</returns>
        public Input GetInputItem(string sObjectID)
        {
            // The foreach casts each element tagged Input to Input; == on strings compares their
            // contents.
            foreach (Input oObject in this.Where(oObject => oObject.InputObjectType == EnumInputObjectType.Input && oObject.ObjectID == sObjectID))
            {
                return oObject;
            }
            return null;
        }

        /// <summary>
        /// 印字No. オブジェクトを返す
        /// </summary>
        /// <returns>印字No.オブジェクト</returns>
        public Input GetPrintNumberObject()
        {
            // When several items carry the print-number flag, the earliest one in the collection
            // wins.
            foreach (Input oObject in this.Where(oObject => oObject.InputObjectType == EnumInputObjectType.Input && ((Input)oObject).IsPrintNumber))
            {
                return oObject;
            }

            return null;
        }

        /// <summary>
        /// 入力順序番号の最大値を返す
        /// </summary>
        /// <returns>入力順序最大値</returns>
        public int GetInputOrderMaximun()
        {
            // The Count check returns 0 for an empty set, where Max would throw. Example: orders
            // 3, 7 and 5 give 7.
            var orders = this.Where(oObject => oObject.HasInputOrder).Select(oObject => oObject.InputOrder);

            if (orders.Count() == 0)
            {
                return 0;
            }

            return orders.Max();
        }

        /// <summary>
        /// 入力順序番号の最大値を返す
        /// </summary>
        /// <returns>入力順序最大値</returns>
        public int GetInputOrderHeaderMaximun()
        {
            // Considers header objects only, so a row object's higher order does not count.
            var orders = this.Where(oObject => oObject.HasInputOrder && !oObject.IsRow).Select(oObject => oObject.InputOrder);

            if (orders.Count() == 0)
            {
                return 0;
            }

            return orders.Max();
        }
        
        /// <summary>
        /// オブジェクトの削除
        /// </summary>
        /// <param name="oInputObjects">削除対象</param>
        public void RemoveInputObjects(List<Input> oInputObjects)
        {
            // Removing items leaves gaps, and the two renumberings close them. Example: Z orders
            // 1, 2, 3 and 4, with the second removed, become 1, 2 and 3.
            foreach (var oInputObject in oInputObjects)
            {
                this.Remove(oInputObject);
            }
            this.RenumberZOrder();
            this.RenumberInputOrder();
        }

        /// <summary>
        /// 入力順序番号の再採番
        /// </summary>
        public void RenumberInputOrder()
        {
            int index = 1;

            // False sorts before true, so header objects are numbered before row objects. Each
            // group is ordered by its current InputOrder, and ties keep collection order because
            // OrderBy is stable. Example: header orders 2 and 5 and a row order 1 become 1, 2 and
            // 3. Objects without HasInputOrder keep their value.
            var inputObjects = this.Where(oObject => oObject.HasInputOrder).OrderBy(oObject => oObject.IsRow).ThenBy(oObject => oObject.InputOrder);

            // OrderBy buffers the whole sort before it yields anything, so rewriting InputOrder
            // inside the loop does not disturb the order.
            foreach (var oInputObject in inputObjects)
            {
                oInputObject.InputOrder = index;
                index++;
            }
        }

        /// <summary>
        /// 入力順序番号の再採番、再採番するオブジェクトが昇順の値となるように入力順序を調整する
        /// </summary>
        /// <param name="oInputObject">再採番対象</param>
        public void RenumberInputOrderAsc(InputObject oInputObject)
        {
            int index = 1;

            // The last key is false for every object except the target, and false sorts first, so
            // a target that shares its InputOrder with another object lands after it. Example:
            // with the target and another object both at 3, the other gets 3, the target gets 4,
            // and later objects move up by one.
            var inputObjects = this.Where(oObject => oObject.HasInputOrder).OrderBy(oObject => oObject.IsRow)
                .ThenBy(oObject => oObject.InputOrder).ThenBy(oObject => oInputObject.Equals(oObject));

            foreach (var oInputObject2 in inputObjects)
            {
                oInputObject2.InputOrder = index;
                index++;
            }
        }

        /// <summary>
        /// 入力順序番号の再採番、再採番するオブジェクトが降順の値となるように入力順序を調整する
        /// </summary>
        /// <param name="oInputObject">再採番対象</param>
        public void RenumberInputOrderDsc(InputObject oInputObject)
        {
            int index = 1;

            // Sorting the target test in descending order puts the target ahead of its ties: with
            // both at 3, the target gets 3 and the other gets 4.
            var inputObjects = this.Where(oObject => oObject.HasInputOrder).OrderBy(oObject => oObject.IsRow)
                .ThenBy(oObject => oObject.InputOrder).ThenByDescending(oObject => oInputObject.Equals(oObject));

            foreach (var oInputObject2 in inputObjects)
            {
                oInputObject2.InputOrder = index;
                index++;
            }
        }

        /// <summary>
        /// Z オーダー番号の再採番
        /// </summary>
        public void RenumberZOrder()
        {
            int index = 1;

            // Row objects are left out and keep their ZOrder; header objects are numbered from 1
            // in their current ZOrder, with ties in collection order.
            var inputObjects = this.Where(oObject => !oObject.IsRow).OrderBy(oObject => oObject.ZOrder);

            foreach (var oInputObject in inputObjects)
            {
                oInputObject.ZOrder = index;
                index++;
            }
        }

        /// <summary>
        /// Z オーダー番号の再採番、再採番するオブジェクトが背面に配置されるようにZオーダーを調整する
        /// </summary>
        /// <param name="oInputObject"></param>
        public void RenumberZOrder(InputObject oInputObject, bool bBack)
        {
            int index = 1;

            // Only ties with the target change the result: with the target and another object both
            // at 2, bBack false gives the target 3 and bBack true gives it 2.
            if (!bBack)
            {
                var inputObjects = this.Where(oObject => !oObject.IsRow).OrderBy(oObject => oObject.ZOrder).ThenBy(oObject => oInputObject.Equals(oObject));

                foreach (var oInputObject2 in inputObjects)
                {
                    oInputObject2.ZOrder = index;
                    index++;
                }
            }
            else
            {
                var inputObjects = this.Where(oObject => !oObject.IsRow).OrderBy(oObject => oObject.ZOrder).ThenByDescending(oObject => oInputObject.Equals(oObject));

                foreach (var oInputObject2 in inputObjects)
                {
                    oInputObject2.ZOrder = index;
                    index++;
                }
            }
        }

        /// <summary>
        /// 最前面へ配置のオブジェクトを取得
        /// </summary>
        /// <param name="oTarget">取得対象</param>
        /// <returns>最前面へ配置の場合の対象がヘッダ行の場合にヘッダ行内の最大ZOrderのオブジェクト</returns>
        public InputObject GetSendToFrontLayerObject(InputObject oTarget, List<InputObject> oSelectedObjects)
        {
            // Returns the unselected header object with the smallest ZOrder above the target's,
            // which is the next one up, or null when none is higher. Example: with the target at 2
            // and others at 3 (selected) and 5, the one at 5 is returned.
            foreach (InputObject oObject in this.Where(oObject => !oObject.IsRow
                && oObject.ZOrder > oTarget.ZOrder
                && !oSelectedObjects.Contains(oObject)).OrderBy(oObject => oObject.ZOrder))
            {
                return oObject;
            }
            return null;
        }

        /// <summary>
        /// 最背面へ配置のオブジェクトを取得
        /// </summary>
        /// <param name="oTarget">取得対象</param>
        /// <returns>最背面へ配置の場合の対象がヘッダ行の場合にヘッダ行内の最小ZOrderのオブジェクト</returns>
        public InputObject GetSendToBackLayerObject(InputObject oTarget, List<InputObject> oSelectedObjects)
        {
            // Returns the unselected header object with the largest ZOrder below the target's, or
            // null when none is lower.
            foreach (InputObject oObject in this.Where(oObject => !oObject.IsRow
                && oObject.ZOrder < oTarget.ZOrder
                && !oSelectedObjects.Contains(oObject)).OrderByDescending(oObject => oObject.ZOrder))
            {
                return oObject;
            }
            return null;
        }

        /// <summary>
        /// 入力項目中の グローバル変数 を含むかを返す
        /// </summary>
        public bool HasGlobalVariable()
        {
            // Checks every element, not only those tagged Input as HasGlocal does.
            return this.Where(oItem => oItem.IsGlobalVariable()).Count() > 0;
        }

        /// <summary>
        /// 変数設定の更新
        /// </summary>
        public void UpdateVariableSetting(ArrayOfVariable oLocal, string sGlobalFilePath, ArrayOfVariable oGlobal)
        {
            List<Input> oInputItems = this.GetInputItems(EnumGetInputItemsMask.All);
            if (oInputItems == null)
            {
                return;
            }

            foreach (var oInputObject in oInputItems)
            {
                // Print-number items are skipped and keep their current settings.
                if (oInputObject.IsPrintNumber)
                {
                    continue;
                }

                VariableItem oVariable = null;
                // Local references use oLocal and every other reference value uses oGlobal; a null
                // table leaves oVariable null and the item unchanged.
                if (oInputObject.VariableReference == EnumVariableReference.Local)
                {
                    if (oLocal != null)
                    {
                        oVariable = oLocal.GetVariable(oInputObject.VariableNumber);
                    }
                }
                else
                {
                    if (oGlobal != null)
                    {
                        oVariable = oGlobal.GetVariable(oInputObject.VariableNumber);
                    }
                }
                if (oVariable != null)
                {
                    oInputObject.Name = oVariable.Name;
                    oInputObject.IsHex = oVariable.IsHex;
                    oInputObject.IsGraphic = oVariable.IsGraphic;
                    oInputObject.IsPathGraphic = oVariable.IsPathGraphic();
                    oInputObject.IsGlobalGraphic = oVariable.IsGlobalGraphic();
                    oInputObject.IsInputDateTime = oVariable.IsInputDateTime;
                    oInputObject.InputDateTimeFormat = oVariable.InputDateTimeFormat;
                    oInputObject.HasVariableTable = oVariable.HasTableSettings;
                    // Without table settings, the item's TableDisplaySettings are left as they
                    // were.
                    if (oInputObject.HasVariableTable)
                    {
                        oInputObject.TableDisplaySettings.TableName = oVariable.EditParameter.TableConvertSettings.TableName;
                        oInputObject.TableDisplaySettings.TableReference = oVariable.EditParameter.TableConvertSettings.TableReference;

                        string sGlobalFile = oVariable.EditParameter.TableConvertSettings.GlobalTableFile;
                        // Only a non-empty, relative table file of a global-reference item is
                        // resolved against sGlobalFilePath; rooted paths and local-reference items
                        // keep the stored path. Example: tables\a.csv is relative, while
                        // C:\tables\a.csv is rooted.
                        if ((oInputObject.VariableReference == EnumVariableReference.Global) &&
                            ((!string.IsNullOrEmpty(sGlobalFile)) && (!Path.IsPathRooted(sGlobalFile))))
                        {
                            sGlobalFile = LibString.GetRootedPathFromBasePath(sGlobalFilePath, sGlobalFile);
                        }
                        oInputObject.TableDisplaySettings.GlobalTableFile = sGlobalFile;

                        oInputObject.TableDisplaySettings.TableCell = oVariable.EditParameter.TableConvertSettings.TableCell;
                    }

                    // A user-set length limit is kept, but InputMaxLength always follows the
                    // variable: with a variable length of 20 and a limited item at 10, the item
                    // keeps 10 with a maximum of 20.
                    if (!oInputObject.IsInputLengthLimit)
                    {
                        oInputObject.InputLength = oVariable.InputLength;
                    }

                    oInputObject.InputMaxLength = oVariable.InputLength;
                    oInputObject.VariableLength = oVariable.Length;
                }
            }
        }
    }
}
