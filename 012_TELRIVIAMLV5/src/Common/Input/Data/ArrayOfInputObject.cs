/*
 * Holds a layout's input objects and answers lookups over them by object ID, name, variable
 * reference and number, or header/row kind. AddNewObject is the main write path. It gives the new
 * item an input order one past the current maximum and a ZOrder of Int32.MaxValue, appends it,
 * then calls RenumberInputOrderAsc and RenumberZOrder so both orders become dense sequences from
 * 1. RemoveInputObjects renumbers both orders the same way after removal. InputOrder covers
 * headers and rows, with every header numbered before any row, while ZOrder is renumbered only for
 * non-row objects. UpdateVariableSetting copies local or global variable definitions onto the
 * matching input items.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TELRIVIA.MLV5.Common.Input.Data {
    [Serializable]
    public class ArrayOfInputObject: MLDataCollectionBase<InputObject> {
        public bool HasGlocal() {
            // Returns true when at least one item of type Input refers to a global variable. The
            // type check comes first so that && skips the cast to Input for other items.
            return this.Where(oObject => oObject.InputObjectType == TELRIVIA.MLV5.Common.InputSetting.EnumInputObjectType.Input &&
                               (oObject as Input).VariableReference == TELRIVIA.MLV5.Common.Variable.EnumVariableReference.Global).Count() > 0;
        }

        /// <summary>
        /// Fills a new collection, in the same order, with each item's own Clone result rather than
        /// the items themselves.
        /// </summary>
        public override object Clone() {
            ArrayOfInputObject oCopy = new ArrayOfInputObject();
            foreach (InputObject item in this) {
                oCopy.Add(item.Clone() as InputObject);
            }
            return oCopy;
        }

        /// <summary>
        /// Keeps drawing GUIDs until one is not already used as an ObjectID in this collection.
        /// </summary>
        public string GetNewObjectID() {
            string sNewObjectID;

            do {
                sNewObjectID = Guid.NewGuid().ToString();
            } while (this.ContainsObjectID(sNewObjectID));

            return sNewObjectID;
        }

        #region 得??
        public InputObject GetObject(string sObjectID) {
            // Returns the first item whose ObjectID equals the argument, or null when none
            // matches.
            return this.Where(oObject => oObject.ObjectID.Equals(sObjectID)).FirstOrDefault();
        }
        #endregion

        #region 得??
        public string GetName(string sObjectID) {
            // Returns null when no item has the given ObjectID.
            return this.Where(oObject => oObject.ObjectID.Equals(sObjectID)).Select(oObject => oObject.Name).FirstOrDefault();
        }

        public bool ContainsObjectID(string sObjectID) {
            // Also used by GetNewObjectID to reject duplicate IDs.
            return this.Where(oObject => oObject.ObjectID.Equals(sObjectID)).Count() > 0;
        }
        #endregion

        #region 得??
        public int GetHeaderObjectCount() {
            // Headers are all items with IsRow false, so this count plus GetRowObjectCount equals
            // the collection size.
            return this.Where(oObject => !oObject.IsRow).Count();
        }

        public int GetRowObjectCount() {
            return this.Where(oObject => oObject.IsRow).Count();
        }

        public int GetInputItemCount() {
            // Counts by the InputObjectType field, so this count and GetExceptInputItemCount
            // together cover every item.
            return this.Where(oObject => oObject.InputObjectType == TELRIVIA.MLV5.Common.InputSetting.EnumInputObjectType.Input).Count();
        }

        /// <summary>
        /// 入力項目以外の要素数を取得する。
        /// </summary>
        /// <returns>要素数</returns>
        public int GetExceptInputItemCount() {
            return this.Where(oObject => oObject.InputObjectType != TELRIVIA.MLV5.Common.InputSetting.EnumInputObjectType.Input).Count();
        }

        public bool ContainsName(string sName) {
            return this.Where(oObject => oObject.Name.Equals(sName)).Count() > 0;
        }

        public List<string> GetNames() {
            return this.Select(oObject => oObject.Name).ToList();
        }
        #endregion

        #region ????ID
        public string GetObjectID(TELRIVIA.MLV5.Common.Variable.EnumVariableReference eVariableReference, TELRIVIA.MLV5.Common.Variable.Data.VariableNumber oVariableNumber) {
            // Returns the ObjectID of the first Input item bound to the given reference and
            // variable number, or null if none is bound.
            return this.Where(oObject => oObject.InputObjectType == TELRIVIA.MLV5.Common.InputSetting.EnumInputObjectType.Input &&
                                        (oObject as Input).VariableReference == eVariableReference &&
                                        (oObject as Input).VariableNumber.Equals(oVariableNumber)).Select(oObject => oObject.ObjectID).FirstOrDefault();
        }
        #endregion

        #region ????
        public List<Input> GetInputItems(EnumGetInputItemsMask eMask) {
            List<Input> oItems = new List<Input>();

            // Selects by runtime class here, unlike the InputObjectType checks used elsewhere in
            // this collection.
            IEnumerable<Input> oList = this.Where(oObject => oObject is Input).Cast<Input>();

            // Head keeps non-row inputs and Row keeps row inputs. Any other mask value returns
            // every input, so the result is a new list and is never null.
            if (eMask == EnumGetInputItemsMask.Head) {
                foreach (Input oItem in oList.Where(oItem => !oItem.IsRow)) {
                    oItems.Add(oItem);
                }
            } else if (eMask == EnumGetInputItemsMask.Row) {
                foreach (Input oItem in oList.Where(oItem => oItem.IsRow)) {
                    oItems.Add(oItem);
                }
            } else {
                foreach (Input oItem in oList) {
                    oItems.Add(oItem);
                }
            }

            return oItems;
        }

        public Input GetInputItem(TELRIVIA.MLV5.Common.Variable.EnumVariableReference eReference,
            TELRIVIA.MLV5.Common.Variable.Data.VariableNumber oNumber) {

            // Returns the first input whose reference and variable number both match, or null.
            foreach (Input oObject in this.Where(oItem => oItem is Input).Cast<Input>()
                                          .Where(oObject => oObject.VariableReference == eReference && oObject.VariableNumber.Equals(oNumber))) {
                return oObject;
            }
            return null;
        }

        public Input GetInputItem(string sObjectID) {
            // The foreach variable is typed Input, so each item whose type field is Input is cast
            // to the Input class.
            foreach (Input oInput in this.Where(oObject => oObject.InputObjectType == TELRIVIA.MLV5.Common.InputSetting.EnumInputObjectType.Input && oObject.ObjectID == sObjectID)) {
                return oInput;
            }
            return null;
        }

        public Input GetPrintNumberObject() {
            // Returns the first input flagged as the print-number item, or null when there is
            // none.
            foreach (Input oInput in this.Where(oObject => oObject.InputObjectType == TELRIVIA.MLV5.Common.InputSetting.EnumInputObjectType.Input && (oObject as Input).IsPrintNumber)) {
                return oInput;
            }
            return null;
        }

        #region 試印字数⼊⼒項⽬の追加
        public void AddPrintQuantityObject(string sName) {
            // Creates a row input flagged IsPrintNumber, with input, maximum and variable lengths
            // fixed at 6 and a fresh unique ObjectID.
            Input oTestPrintingNumberInput = new Input {
                ObjectID = this.GetNewObjectID(),
                Name = sName,
                InputLength = 6,
                InputMaxLength = 6,
                VariableLength = 6,
                IsPrintNumber = true,
                IsRow = true,
                PrintNumberSettings = new TELRIVIA.MLV5.Common.Input.Data.ExpressionSettings()
            };
            //入力を編集するの列幅をセット
            TELRIVIA.MLV5.Common.InputSetting.ManagerBase.SetInputColumnSize(oTestPrintingNumberInput, false);
            TELRIVIA.MLV5.Common.InputSetting.ManagerBase.SetInputEditDisplayColumnSize(oTestPrintingNumberInput, false);
            // Goes through AddNewObject rather than Add so the item also gets an input order and
            // both orders are renumbered.
            this.AddNewObject(oTestPrintingNumberInput);
        }
        #endregion


        #endregion

        #region ⼊⼒オブジェクトの追加
        /// <summary>
        /// ⼊⼒オブジェクトの追加
        /// </summary>
        /// <param name="oInputObject">⼊⼒オブジェクト</param>
        public void AddNewObject(InputObject oInputObject) {
            // Items of type Input and Button receive an InputOrder. Other items get only a ZOrder.
            if (oInputObject.InputObjectType == TELRIVIA.MLV5.Common.InputSetting.EnumInputObjectType.Input) {
                Input oInput = oInputObject as Input;

                // 表示順の設定から、最⼤値＋1をセット
                if (!oInput.IsRow) {
                    // A header is placed after the other headers. Example: headers 1,2 and rows
                    // 3,4 give the new header 3, which ties a row. RenumberInputOrderAsc then puts
                    // headers first, giving headers 1,2,3 and rows 4,5.
                    oInput.InputOrder = this.GetInputOrderHeaderMaximun() + 1;
                    // Int32.MaxValue puts a new header input above every existing layer.
                    // RenumberZOrder then gives it the highest number.
                    oInputObject.ZOrder = Int32.MaxValue;
                } else {
                    // A row uses the maximum over all items, so with a maximum of 5 the new row
                    // gets 6 and follows everything.
                    oInput.InputOrder = this.GetInputOrderMaximun() + 1;
                    // Rows are skipped by RenumberZOrder, so a new row keeps Int32.MaxValue as its
                    // ZOrder.
                    oInputObject.ZOrder = Int32.MaxValue;
                }

                //並び制御アプリの場合は新しいデータインデックスを設定
                if (Manager.App.ApplicationType == TELRIVIA.MLV5.Common.App.EnumApplicationType.MLSort) {
                    #region ⼊⼒オブジェクトに登録されている変数ReferenceとNumberを取得
                    // The new item is not yet in the collection, so only the numbers of existing
                    // inputs with a non-null VariableNumber are gathered.
                    List<int> oVariableNumberList = new List<int>();
                    IEnumerable<int> oVariableNumbers = this.Where(oObject => oObject is Input && (oObject as Input).VariableNumber != null)
                                    .Select(oObject => (oObject as Input).VariableNumber.Number);

                    if (oVariableNumbers.Count() > 0) {
                        oVariableNumberList = oVariableNumbers.ToList();
                    }
                    #endregion

                    #region 使⽤されているデータIndexを除く、変数Reference / Numberを取得
                    int iNewNumber;
                    // When GetNewNumber reports success, the item gets that number with Child 0 in
                    // the range 1 to Int32.MaxValue. Otherwise its VariableNumber is left as it
                    // was.
                    if (LibNumber<int>.GetNewNumber(oVariableNumberList, out iNewNumber, 1, System.Int32.MaxValue)) {
                        oInput.VariableNumber = new TELRIVIA.MLV5.Common.Variable.Data.VariableNumber() { Number = iNewNumber, Child = 0 };
                    }
                    #endregion
                }

            } else if (oInputObject.InputObjectType == TELRIVIA.MLV5.Common.InputSetting.EnumInputObjectType.Button) {
                Button oInput = oInputObject as Button;
                // A button is ordered like a header, after the current header maximum.
                oInput.InputOrder = this.GetInputOrderHeaderMaximun() + 1;
                oInputObject.ZOrder = Int32.MaxValue;
            } else {
                // 表示順の設定から、最⼤値＋1をセット
                oInputObject.ZOrder = Int32.MaxValue;
            }
            // The item is added only after its orders are set, so the maximum queries above do not
            // count the item itself.
            this.Add(oInputObject);

            // 表示順を再採番する。
            this.RenumberInputOrderAsc(oInputObject);

            // デザインの表示順を再番号する。
            this.RenumberZOrder();
        }
        #endregion

        #region 表示順の最⼤値を取得
        /// <summary>
        /// 表⽰順の最⼤値を取得 （⾏も含めたコレクション内の最⼤値）
        /// </summary>
        /// <returns>表⽰順の最⼤値</returns>
        public int GetInputOrderMaximun() {
            // Only items with HasInputOrder count, headers and rows alike. An empty set yields 0,
            // so the first added item gets order 1.
            IEnumerable<int> oInputOrders = this.Where(oObject => oObject.HasInputOrder).Select(oObject => oObject.InputOrder);

            // 要素が存在しない場合、0 を返す。
            if (oInputOrders.Count() == 0) {
                return 0;
            }

            // かぶっている要素が存在していた場合も、含めた最⼤値を返す。
            return oInputOrders.Max();
        }

        /// <summary>
        /// 表⽰順の最⼤値を取得 （ヘッダーのみの最⼤値）
        /// </summary>
        /// <returns>表⽰順の最⼤値</returns>
        public int GetInputOrderHeaderMaximun() {
            // Same as GetInputOrderMaximun but limited to headers, which keeps new headers ahead
            // of the rows.
            IEnumerable<int> oInputOrders = this.Where(oObject => oObject.HasInputOrder && !oObject.IsRow).Select(oObject => oObject.InputOrder);

            // 要素が存在しない場合、0 を返す。
            if (oInputOrders.Count() == 0) {
                return 0;
            }

            // かぶっている要素が存在していた場合も、含めた最⼤値を返す。
            return oInputOrders.Max();
        }

        #endregion

       

        #region ⼊⼒オブジェクトの削除
        /// <summary>
        /// ⼊⼒オブジェクトを削除する
        /// </summary>
        /// <param name="oInputObjects">⼊⼒項⽬リスト</param>
        public void RemoveInputObjects(List<Input> oInputObjects) {
            // After removal both orders are renumbered to close gaps. For example, orders 1,2,3
            // with the second removed become 1,2.
            foreach (Input oObject in oInputObjects) {
                this.Remove(oObject);
            }

            this.RenumberZOrder();
            this.RenumberInputOrder();
        }
        #endregion

        #region 入力オブジェクトの表示順の再採番
        /// <summary>
        /// ⼊⼒項⽬と⾏の表⽰順の再採番
        /// </summary>
        public void RenumberInputOrder() {

            // Sorts headers (IsRow false) before rows, then by current InputOrder, and numbers the
            // result 1, 2, 3 and so on. LINQ ordering is stable, so tied orders keep their
            // collection order.
            IOrderedEnumerable<InputObject> oObjects = this.Where(oObject => oObject.HasInputOrder)
                                                     .OrderBy(oObject => oObject.IsRow)
                                                     .ThenBy(oObject => oObject.InputOrder);

            Int32 iNo = 1;
            foreach (InputObject oObject in oObjects) {
                oObject.InputOrder = iNo;
                iNo++;
            }
        }

        /// <summary>
        /// ⼊⼒オブジェクトの表示順の再採番する。
        /// </summary>
        public void RenumberInputOrderAsc(InputObject oInputObject) {

            // Among items tied on InputOrder, the given object sorts last because false comes
            // before true. Example: A at 2 and the new B at 2 become A 2 and B 3.
            IOrderedEnumerable<InputObject> oObjects = this.Where(oObject => oObject.HasInputOrder)
                                                         .OrderBy(oObject => oObject.IsRow)
                                                         .ThenBy(oObject => oObject.InputOrder)
                                                         .ThenBy(oObject => oInputObject.Equals(oObject)); // trueが後ろに⾏くので、選択されているオブジェクトを後ろに回す。

            Int32 iNo = 1;
            foreach (InputObject oObject in oObjects) {
                oObject.InputOrder = iNo;
                iNo++;
            }
        }

        /// <summary>
        /// ⼊⼒オブジェクトの表示順の再採番する。
        /// </summary>
        public void RenumberInputOrderDsc(InputObject oInputObject) {

            // Mirrors RenumberInputOrderAsc but puts the given object first among ties, so B tied
            // with A at 2 becomes B 2 and A 3.
            IOrderedEnumerable<InputObject> oObjects = this.Where(oObject => oObject.HasInputOrder)
                                                         .OrderBy(oObject => oObject.IsRow)
                                                         .ThenBy(oObject => oObject.InputOrder)
                                                         .ThenByDescending(oObject => oInputObject.Equals(oObject)); // falseが後ろに⾏くので、選択されているオブジェクトを前に回す。

            Int32 iNo = 1;
            foreach (InputObject oObject in oObjects) {
                oObject.InputOrder = iNo;
                iNo++;
            }
        }
        #endregion

        #region デザインの表⽰順を再採番

        /// <summary>
        /// デザインの表⽰順を再採番する。
        /// </summary>
        public void RenumberZOrder() {
            // Numbers the non-row objects 1 to n in ZOrder. A new object at Int32.MaxValue
            // therefore becomes n, the top layer, and rows keep whatever ZOrder they hold.
            int iNo = 1;
            foreach (var oInput in this.Where(oObject => !oObject.IsRow).OrderBy(oObject => oObject.ZOrder)) {
                oInput.ZOrder = iNo;
                iNo++;
            }
        }

        /// <summary>
        /// デザインの表⽰順を再採番する。
        /// </summary>
        public void RenumberZOrder(InputObject oInputObject, bool bBack) {
            // With bBack false, the given object goes after any object sharing its ZOrder, so it
            // ends up above it. With bBack true, it goes before that object and ends up below it.
            if (!bBack) {
                int iNo = 1;
                foreach (var oInput in this.Where(oObject => !oObject.IsRow)
                                            .OrderBy(oObject => oObject.ZOrder)
                                            .ThenBy(oObject => oInputObject.Equals(oObject))) {
                    oInput.ZOrder = iNo;
                    iNo++;
                }
            } else {
                int iNo = 1;
                foreach (var oInput in this.Where(oObject => !oObject.IsRow)
                                            .OrderBy(oObject => oObject.ZOrder)
                                            .ThenByDescending(oObject => oInputObject.Equals(oObject))) {
                    oInput.ZOrder = iNo;
                    iNo++;
                }
            }
        }
        #endregion

        #region 前面・背面のオブジェクトを取得

        /// <summary>
        /// 指定した項目より上のレイヤー（表示順が大きい）で最小のオブジェクトを取得する。
        /// </summary>
        public InputObject GetSendToFrontLayerObject(InputObject oTarget,List<InputObject> oSelectedObjects) {
            // Finds the nearest non-row layer strictly above the target, skipping the selected
            // objects. Returns null when the target is already on top.
            foreach (InputObject oObject in this.Where(oObject => !oObject.IsRow && oObject.ZOrder > oTarget.ZOrder && !oSelectedObjects.Contains(oObject))
                                                .OrderBy(oObject => oObject.ZOrder)) {
                return oObject;
            }
            return null;
        }

        /// <summary>
        /// 指定した項目より下のレイヤー（表示順が小さい）で最大のオブジェクトを取得する。
        /// </summary>
        public InputObject GetSendToBackLayerObject(InputObject oTarget,List<InputObject> oSelectedObjects) {
            // Finds the nearest non-row layer strictly below the target, skipping the selected
            // objects. Returns null when nothing lies below.
            foreach (InputObject oObject in this.Where(oObject => !oObject.IsRow && oObject.ZOrder < oTarget.ZOrder && !oSelectedObjects.Contains(oObject))
                                                .OrderByDescending(oObject => oObject.ZOrder)) {
                return oObject;
            }
            return null;
        }
        #endregion

        #region グローバル変数を含むか

        /// <summary>
        /// グローバル変数を含むかどうか
        /// </summary>
        /// <returns></returns>
        public bool HasGlobalVariable() {
            // Defers to each item's own IsGlobalVariable, whereas HasGlocal reads
            // VariableReference on inputs directly.
            return this.Where(oItem => oItem.IsGlobalVariable()).Count() > 0;
        }

        #endregion

        #region 変数設定による 入力項目を更新する
        /// <summary>
        /// 印字データの項目設定から入力項目を更新する
        /// </summary>
        public void UpdateVariableSetting(TELRIVIA.MLV5.Common.Variable.Data.ArrayOfVariable oLocal,
                                          string sGlobalFilePath,
                                          TELRIVIA.MLV5.Common.Variable.Data.ArrayOfVariable oGlobal) {

            // 入力項目を取得する
            var oInputObjects = this.GetInputItems(TELRIVIA.MLV5.Common.Input.EnumGetInputItemsMask.All);

            if (oInputObjects == null) {
                return;
            }


            foreach (TELRIVIA.MLV5.Common.Input.Data.Input oInputObject in oInputObjects) {
                // Print-number items are left untouched by variable settings.
                if (oInputObject.IsPrintNumber) {
                    continue;
                }
                TELRIVIA.MLV5.Common.Variable.Data.VariableItem oVariableItem = null;
                // A Local reference is looked up in oLocal and any other reference in oGlobal.
                // When the chosen array is null, the item is not updated.
                if (oInputObject.VariableReference == TELRIVIA.MLV5.Common.Variable.EnumVariableReference.Local) {
                    if (oLocal != null) {
                        oVariableItem = oLocal.GetVariable(oInputObject.VariableNumber);
                    }
                } else {
                    if (oGlobal != null) {
                        oVariableItem = oGlobal.GetVariable(oInputObject.VariableNumber);
                    }
                }

                // When no matching variable is found, the item keeps all its current settings.
                if (oVariableItem != null) {

                    // 変数設定の反映
                    oInputObject.Name = oVariableItem.Name;
                    oInputObject.IsHex = oVariableItem.IsHex;
                    oInputObject.IsGraphic = oVariableItem.IsGraphic;
                    oInputObject.IsPathGraphic = oVariableItem.IsPathGraphic();
                    oInputObject.IsGlobalGraphic = oVariableItem.IsGlobalGraphic();
                    oInputObject.IsInputDateTime = oVariableItem.IsInputDateTime;
                    oInputObject.InputDateTimeFormat = oVariableItem.InputDateTimeFormat;

                    // 変数テーブル
                    oInputObject.HasVariableTable = oVariableItem.HasTableSettings;
                    // Table settings are copied only when the variable has them. Otherwise the
                    // existing TableDisplaySettings stay as they are.
                    if (oInputObject.HasVariableTable) {
                        oInputObject.TableDisplaySettings.TableName = oVariableItem.EditParameter.TableConvertSettings.TableName;
                        oInputObject.TableDisplaySettings.TableReference = oVariableItem.EditParameter.TableConvertSettings.TableReference;
                        var sGlobalFile = oVariableItem.EditParameter.TableConvertSettings.GlobalTableFile;
                        // For global items, a relative table file path is resolved against
                        // sGlobalFilePath. Local items and rooted or empty paths are stored
                        // unchanged.
                        if (oInputObject.VariableReference == TELRIVIA.MLV5.Common.Variable.EnumVariableReference.Global
                            && !string.IsNullOrEmpty(sGlobalFile)
                            && !System.IO.Path.IsPathRooted(sGlobalFile)) {
                            // グローバルファイルでフルパスでない
                            sGlobalFile = TELRIVIA.MLV5.LibString.GetRootedPathFromBasePath(sGlobalFilePath, sGlobalFile);
                        }
                        oInputObject.TableDisplaySettings.GlobalTableFile = sGlobalFile;
                        oInputObject.TableDisplaySettings.TableCell = oVariableItem.EditParameter.TableConvertSettings.TableCell;
                    }

                    // 変数設定の文字⻑
                    if (!oInputObject.IsInputLengthLimit) {
                        // InputLength follows the variable only when the item has no length limit
                        // of its own, while the maximum and variable lengths always follow it.
                        // Example: a limited item at 4 with a variable length of 10 keeps
                        // InputLength 4 and gets InputMaxLength 10.
                        oInputObject.InputLength = oVariableItem.InputLength;
                    }
                    oInputObject.InputMaxLength = oVariableItem.InputLength;
                    oInputObject.VariableLength = oVariableItem.Length;
                }
            }
        }
        #endregion

    }
}
