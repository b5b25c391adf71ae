/*
 * Builds composite ("join") variables from a list of field descriptions and adds them, with their
 * parts, to m_oVariables as one undoable group. Each method first allocates unused parent numbers
 * and checks total length and the parent count. Only then does it add standalone items, the join
 * parent and child copies renumbered under that parent, in that order. CreateJoinVariable handles
 * JAN/EAN fields, tying a price check-code item to the constant after it.
 * CreateJoinAndRFIDVariable also wires a check-digit calculation to marked targets and adds an
 * RFID variable whose length includes AI lengths from GetAddAILength. The name helpers return an
 * unused variable name, and CodePageConvert re-encodes text for a printer's code page.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Linq;
using System.Windows;
using System.Data;

using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;
using TELRIVIA.MLV5.Common.UndoRedo;
using TELRIVIA.MLV5.Common.UndoRedo.Data;
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.Printer;
using PriceRoundSettings = TELRIVIA.MLV5.Common.Variable.Data.PriceRoundSettings;
using ManagerBase = TELRIVIA.MLV5.Common.Variable.ManagerBase;

namespace TELRIVIA.MLV5.MLDesign.Variable
{
    /// <summary>
    /// バリアブル管理クラス
    /// </summary>
    public partial class Manager : ManagerBase
    {
        /// <summary>
        /// 連結バリアブルを作成する
        /// </summary>
        /// <param name="eSymbolType">符号タイプ</param>
        /// <param name="sJoinVariableName">連結バリアブル名</param>
        /// <param name="sConfigurationName">バーコード設定対象</param>
        /// <param name="oJanEanItemInfos">JAN項目情報リスト</param>
        /// <param name="oUndoBuffer">アンドゥ格納用</param>
        /// <param name="oVariableItem">作成したVariableItem</param>
        /// <param name="sError">エラーメッセージ</param>
        /// <returns>true:成功 false:失敗</returns>
        public bool CreateJoinVariable(EnumSymbolTypes eSymbolType, string sJoinVariableName, string sConfigurationName, IEnumerable<JanEanItemInfo> oJanEanItemInfos, BufferItem oUndoBuffer, out VariableItem oVariableItem, out string sError)
        {
            // Both outputs are set before any check, so every early return yields a null item, and
            // a failure also yields a message.
            sError = string.Empty;
            oVariableItem = null;

            // oVariableItems holds standalone items that keep their own numbers.
            // oTargetVariableItems holds clones of them that later become the join parent's
            // children.
            List<VariableItem> oVariableItems = new List<VariableItem>();
            List<VariableItem> oTargetVariableItems = new List<VariableItem>();
            ArrayOfUndoObjectInfo oUndoObjectInfos = new ArrayOfUndoObjectInfo();
            // Seeded with the parent numbers already in use. Each number allocated in this method
            // is appended, so later allocations in the same call cannot repeat it.
            List<int> nExistIdList = m_oVariables.GetVariableParentNumbers();
            // The file's last issued number is passed to GetNewNumber as the starting point and
            // advanced after every allocation. It is written back only on success.
            int nLastNumber = MLDesign.Manager.File.MLFile.LastVariableNumber;
            // Sum of the child copies' lengths; it becomes the join parent's Length.
            int nLength = 0;
            // A pending PriceCd check-code item, held until the next non-PriceCd entry arrives to
            // be its source.
            VariableItem oCdvariableItem = null;

            // ToList snapshots the input so it is enumerated only once.
            foreach (JanEanItemInfo oJanEanItemInfo in oJanEanItemInfos.ToList())
            {
                int nNumber;
                // Takes a number from 1 to int.MaxValue-1 that is not in nExistIdList. A failure
                // returns before anything has been added, so the collection stays unchanged.
                if (LibNumber<int>.GetNewNumber(nExistIdList, 1, int.MaxValue - 1, nLastNumber, null, out nNumber) == false)
                {
                    sError = GetString("MessageBoxText.W_GetNewNumber");
                    return false;
                }

                nLastNumber = nNumber;

                nExistIdList.Add(nNumber);

                VariableItem oConstantItem = null;

                // バーコードセットベースなら
                if (oJanEanItemInfo.ItemType == EnumJanEanItemType.PriceCd)
                {
                    // CD
                    oCdvariableItem = new VariableItem(EnumVariableType.Calculate)
                    {
                        Number = new VariableNumber() { Number = nNumber, Child = 0 },
                        Name = oJanEanItemInfo.VariableName,
                        Length = oJanEanItemInfo.Length
                    };

                    // The check-code item is a calculation of type PriceCheckCode with no
                    // expression.
                    oCdvariableItem.CalculateSettings.CalculateType = EnumCalculateType.PriceCheckCode;
                    oCdvariableItem.CalculateSettings.ExpressionSettings = null;
                    // This object must exist here because the following constant writes its source
                    // number and range into it.
                    oCdvariableItem.CalculateSettings.PriceCheckCodeSettings = new PriceCheckCodeSettings(); // ★必ず初期化しておくこと
                }
                else
                {
                    // 定数
                    oConstantItem = new VariableItem(EnumVariableType.Fix)
                    {
                        Number = new VariableNumber() { Number = nNumber, Child = 0 },
                        Name = oJanEanItemInfo.VariableName,
                        Length = oJanEanItemInfo.Length
                    };
                   
                    if (oCdvariableItem != null)
                    {
                        // The pending check-code item reads positions 1 to Length of this
                        // constant. For example, a constant of length 5 gives StartPos 1 and
                        // EndPos 5.
                        oCdvariableItem.CalculateSettings.PriceCheckCodeSettings.VariableNumber = (oConstantItem.Number.Clone() as VariableNumber);
                        oCdvariableItem.CalculateSettings.PriceCheckCodeSettings.StartPos = 1;
                        oCdvariableItem.CalculateSettings.PriceCheckCodeSettings.EndPos = oConstantItem.Length;

                        // The check-code item is added ahead of its constant, so both lists keep
                        // it first. For example, entries [PriceCd len 1, constant len 5] give
                        // children 1 and 2 and nLength 6.
                        oVariableItems.Add(oCdvariableItem);
                        // The copy is made only after the check-code settings are filled in, so it
                        // starts from the finished item. OriginalVariableNumber records the
                        // standalone number before the copy is renumbered under the parent.
                        VariableItem oItemCopy = oCdvariableItem.Clone() as VariableItem; // ここの順番が必要
                        oItemCopy.OriginalVariableNumber = (oCdvariableItem.Number.Clone() as VariableNumber);
                        nLength += oItemCopy.Length;
                        oTargetVariableItems.Add(oItemCopy);

                        // Clearing it binds each check-code item to just the first constant after
                        // it.
                        oCdvariableItem = null;
                    }

                    // Constants go to both lists: standalone under their own number, and as a copy
                    // that becomes a child.
                    oVariableItems.Add(oConstantItem);
                    VariableItem oItemCopy2 = oConstantItem.Clone() as VariableItem; // ここの順番が必要
                    oItemCopy2.OriginalVariableNumber = (oConstantItem.Number.Clone() as VariableNumber);
                    nLength += oItemCopy2.Length;
                    oTargetVariableItems.Add(oItemCopy2);
                }
            }

            // The joined length must be 1 to 30000. An empty input sums to 0 and fails here.
            if (nLength <= 0 || nLength > 30000)
            {
                sError = GetString("MessageBoxText.W_VariableLength");
                return false;
            }

            // 一旦その場で作成しておく
            int nParentNumber;
            // The parent number is allocated after all member numbers, from a list that already
            // contains them, so it differs from each of them.
            if (LibNumber<int>.GetNewNumber(nExistIdList, 1, int.MaxValue - 1, nLastNumber, null, out nParentNumber) == false)
            {
                sError = GetString("MessageBoxText.W_GetNewNumber");
                return false;
            }

            nLastNumber = nParentNumber;

            nExistIdList.Add(nParentNumber);

            VariableItem oParentVariableItem = new VariableItem(EnumVariableType.Join)
            {
                Number = new VariableNumber() { Number = nParentNumber, Child = 0 },
                Name = sJoinVariableName,
                Length = nLength
            };

            // Marked as a symbol-wizard join carrying the requested barcode type.
            oParentVariableItem.JoinSettings.IsSymbolWizard = true;
            oParentVariableItem.JoinSettings.BarcodeType = eSymbolType;

            // 最大数を超えたらアンドゥバッファ未登録で終了
            if ((m_oVariables.GetParentVariableCount() + 1) + oVariableItems.Count > 9999)
            {
                // Reached when existing parents, plus the new join parent, plus the standalone
                // items exceed 9999. For example, 9990 existing, 1 parent and 9 items make 10000,
                // which is rejected. Child copies are not counted.
                sError = GetString("MessageBoxText.W_VariableOver");
                return false;
            }

            // ターゲットのみ子番号を再採番する
            int nChildNumber = 1;
            // Each copy takes the parent's number with child 1, 2, 3 and so on in input order. The
            // standalone originals keep their own numbers with Child 0.
            foreach (VariableItem oItem in oTargetVariableItems)
            {
                oItem.Number = new VariableNumber() { Number = nParentNumber, Child = nChildNumber };
                nChildNumber++;
            }

            // 未作成のバリアブルから作成する
            foreach (VariableItem oItem in oVariableItems)
            {
                // Each index is read right after Add so the undo record holds the position where
                // the item landed.
                m_oVariables.Add(oItem);

                int nIndex = m_oVariables.IndexOf(oItem);
                oUndoObjectInfos.Add(UndoObjectInfo.Create(EnumObjectEditType.Add, nIndex, oItem));
            }

            // 連結バリアブル作成
            m_oVariables.Add(oParentVariableItem);

            int nParentIndex = m_oVariables.IndexOf(oParentVariableItem);
            oUndoObjectInfos.Add(UndoObjectInfo.Create(EnumObjectEditType.Add, nParentIndex, oParentVariableItem));

            // 連結バリアブルの子を作成
            foreach (VariableItem oItem in oTargetVariableItems)
            {
                // Children are added last, after their parent is in the collection.
                m_oVariables.Add(oItem);

                int nIndex = m_oVariables.IndexOf(oItem);
                oUndoObjectInfos.Add(UndoObjectInfo.Create(EnumObjectEditType.Add, nIndex, oItem));
            }
            // アンドゥバッファに登録
            oUndoBuffer.SetBufferItems(TypeName, MyUndoRedoItem.CreateBufferItem(oUndoObjectInfos));
            
           

            // Stores the last number allocated, here the parent's, so later calls start after it.
            // This runs only once every add has been recorded in the undo buffer.
            MLDesign.Manager.File.MLFile.LastVariableNumber = nLastNumber;

            // The caller receives the join parent, not its parts.
            oVariableItem = oParentVariableItem;

            return true;
        }

        /// <summary>
        /// 連結 RFIDバリアブルを作成する
        /// </summary>
        /// <param name="eRFIDConfiguration">RFID基本構成</param>
        /// <param name="nGS1">GS1-128 企業コード桁数</param>
        /// <param name="sJoinVariableName">連結バリアブル名</param>
        /// <param name="sRFIDVariableName">RFIDバリアブル名</param>
        /// <param name="oRFIDVariableItemInfos">RFID項目情報リスト</param>
        /// <param name="oUndoBuffer">アンドゥ格納用</param>
        /// <param name="oVariableItem">作成したVariableItem</param>
        /// <param name="sError">エラーメッセージ</param>
        /// <returns>true:成功 false:失敗</returns>
        public bool CreateJoinAndRFIDVariable(EnumRFIDConfiguration eRFIDConfiguration, int nGS1,
            string sJoinVariableName, string sRFIDVariableName,
            IEnumerable<RFIDVariableItemInfo> oRFIDVariableItemInfos, BufferItem oUndoBuffer, out VariableItem oVariableItem, out string sError)
        {
            // Both outputs are set before any check, so every early return yields a null item, and
            // a failure also yields a message.
            sError = string.Empty;
            oVariableItem = null;

            List<VariableItem> oVariableItems = new List<VariableItem>();
            List<VariableItem> oTargetVariableItems = new List<VariableItem>();
            ArrayOfUndoObjectInfo oUndoObjectInfos = new ArrayOfUndoObjectInfo();
            List<int> nExistIdList = m_oVariables.GetVariableParentNumbers();
            int nLastNumber = MLDesign.Manager.File.MLFile.LastVariableNumber;
            int nLength = 0;
            // Whether the current entry also gets a child copy under the join parent.
            bool bCreateFlag = false;
            // Items whose data feeds the check-digit calculation built after the loop.
            List<VariableItem> oCdTargets = new List<VariableItem>();
            // Holds the item from the final else branch. Only the last such entry is kept. It
            // becomes the SGTIN serial source and adds its length to the RFID variable.
            VariableItem oCDItem = null;

            foreach (RFIDVariableItemInfo oRFIDVariableItemInfo in oRFIDVariableItemInfos.ToList())
            {
                int nNumber;
                // Takes a number from 1 to int.MaxValue-1 that is not in nExistIdList. A failure
                // returns before anything has been added.
                if (LibNumber<int>.GetNewNumber(nExistIdList, 1, int.MaxValue - 1, nLastNumber, null, out nNumber) == false)
                {
                    sError = GetString("MessageBoxText.W_GetNewNumber");
                    return false;
                }

                // A JoinFixed entry takes a number for this pass but does not reserve it, so the
                // next entry may be given the same number.
                if (oRFIDVariableItemInfo.RFIDVariableItemType != EnumRFIDVariableItemType.JoinFixed) // 固定でなければ
                {
                    nLastNumber = nNumber;

                    nExistIdList.Add(nNumber);
                }

                VariableItem oNewItem = null;

                // 定数
                if (oRFIDVariableItemInfo.RFIDVariableItemType == EnumRFIDVariableItemType.JoinInput)
                {
                    // An input field becomes a standalone Fix item and also a child copy.
                    oNewItem = new VariableItem(EnumVariableType.Fix)
                    {
                        Number = new VariableNumber() { Number = nNumber, Child = 0 },
                        Name = oRFIDVariableItemInfo.VariableName,
                        Length = oRFIDVariableItemInfo.Length
                    };

                    oVariableItems.Add(oNewItem);

                    if (oRFIDVariableItemInfo.CDTarget == true)
                        oCdTargets.Add(oNewItem);

                    bCreateFlag = true;
                }
                // 固定
                else if (oRFIDVariableItemInfo.RFIDVariableItemType == EnumRFIDVariableItemType.JoinFixed)
                {
                    // A fixed string goes only into the child list, never into oVariableItems. Its
                    // unreserved number serves only for matching and is replaced when the copies
                    // are renumbered.
                    oNewItem = new VariableItem(EnumVariableType.Fix)
                    {
                        Number = new VariableNumber() { Number = nNumber, Child = 0 },
                        Name = GetString("SpecialName.FixString"),
                        Length = oRFIDVariableItemInfo.Length
                    };

                    if (oNewItem.FixSettings != null)
                    {
                        oNewItem.FixSettings.FixedData = oRFIDVariableItemInfo.FixedData;
                        oNewItem.FixSettings.DataType = EnumFixedDataType.Char;
                        oNewItem.FixSettings.IsFixString = true;
                    }
                   
                    if (oRFIDVariableItemInfo.CDTarget == true)
                        oCdTargets.Add(oNewItem);
                    
                    bCreateFlag = true;
                }
                // 計算項目
                else if (oRFIDVariableItemInfo.RFIDVariableItemType == EnumRFIDVariableItemType.JoinCalculate)
                {
                    // A calculated field is set up as a check digit. Every sub-settings object is
                    // created, because the check-digit items are appended to
                    // CheckDigitSettings.Items later.
                    oNewItem = new VariableItem(EnumVariableType.Calculate)
                    {
                        Number = new VariableNumber() { Number = nNumber, Child = 0 },
                        Name = oRFIDVariableItemInfo.VariableName,
                        Length = oRFIDVariableItemInfo.Length
                    };

                    if (oNewItem.CalculateSettings != null)
                    {
                        oNewItem.CalculateSettings.CalculateType = EnumCalculateType.CheckDigit;
                        oNewItem.CalculateSettings.ExpressionSettings = new ExpressionSettings();
                        oNewItem.CalculateSettings.CheckDigitSettings = new CheckDigitSettingsVariable(); // ★必ず初期化しておくこと
                        oNewItem.CalculateSettings.PriceCheckCodeSettings = new PriceCheckCodeSettings(); // ★必ず初期化しておくこと
                        oNewItem.CalculateSettings.PriceRoundSettings = new PriceRoundSettings(); // ★必ず初期化しておくこと
                    }

                    oVariableItems.Add(oNewItem);

                    if (oRFIDVariableItemInfo.CDTarget == true)
                        oCdTargets.Add(oNewItem);

                    bCreateFlag = true;
                }
                // AI
                else
                {
                    // Any other entry type becomes a standalone Fix item with no child copy. It is
                    // counted separately in the parent limit and in the RFID length.
                    oCDItem = new VariableItem(EnumVariableType.Fix)
                    {
                        Number = new VariableNumber() { Number = nNumber, Child = 0 },
                        Name = oRFIDVariableItemInfo.VariableName,
                        Length = oRFIDVariableItemInfo.Length,
                    };

                    oVariableItems.Add(oCDItem);

                    if (oRFIDVariableItemInfo.CDTarget == true)
                        oCdTargets.Add(oCDItem);

                    bCreateFlag = false; // ターゲットバリアブル用ではない
                }

                // ターゲットバリアブル用
                if (bCreateFlag == true)
                {
                    // The copy is taken only after the item's settings are filled in.
                    VariableItem oItemCopy = oNewItem.Clone() as VariableItem; // ここの順番が必要
                    // Fixed-string copies get no OriginalVariableNumber, as their number is not
                    // reserved and does not identify a standalone item.
                    if (oNewItem.Type != EnumVariableType.Fix || oNewItem.FixSettings.IsFixString == false) // バリアブル固定データは...
                        oItemCopy.OriginalVariableNumber = (oNewItem.Number.Clone() as VariableNumber);
                    // Only copied entries count toward the join length. The else-branch item is
                    // excluded here and added to the RFID length later.
                    nLength += oItemCopy.Length;
                    oTargetVariableItems.Add(oItemCopy);
                }
            }

            // The joined length must be 1 to 30000. An input with no copied entries sums to 0 and
            // fails here.
            if (nLength <= 0 || nLength > 30000)
            {
                sError = GetString("MessageBoxText.W_VariableLength");
                return false;
            }

            // バーコードセットのベースの場合はチェック桁設定計算項目にターゲットを追加する
            VariableItem oCDBase = null;

            // Only the first standalone Calculate item receives targets, and the break ends the
            // search. Each target becomes one check-digit item covering positions 1 to its Length.
            foreach (VariableItem oItem in oVariableItems)
            {
                if (oItem.Type != EnumVariableType.Calculate)
                    continue;

                oCDBase = oItem;

                foreach(var target in oCdTargets)
                {
                    CheckDigitItemVariable oCheckItem = new CheckDigitItemVariable();

                    // Fixed strings have no standalone item, so they are referenced by their data.
                    // Other targets are referenced by their standalone number, which has Child 0.
                    if (target.Type == EnumVariableType.Fix && target.FixSettings.IsFixString)
                    {
                        oCheckItem.ItemType = EnumCheckDigitItemType.Fixed;
                        oCheckItem.FixedData = target.FixSettings.FixedData;
                    }
                    else
                    {
                        oCheckItem.ItemType = EnumCheckDigitItemType.Variable;
                        oCheckItem.Number = (target.Number.Clone() as VariableNumber);
                    }

                    oCheckItem.StartPos = 1;
                    oCheckItem.EndPos = target.Length;

                    oItem.CalculateSettings.CheckDigitSettings.Items.Add(oCheckItem);
                }

                break;
            }

            // The child copies were cloned before the targets were added, so the matching copy
            // receives a clone of the filled settings. The match compares numbers, so this loop
            // must run before the copies are renumbered below.
            foreach (VariableItem oItem in oTargetVariableItems)
            {
                if (oItem.Type != EnumVariableType.Calculate)
                    continue;

                if (oCDBase != null && oItem.Number.Equals(oCDBase.Number))
                {
                    oItem.CalculateSettings = oCDBase.CalculateSettings.Clone() as CalculateSettings;
                    break;
                }
            }

            // 一旦その場で作成しておく
            int nParentNumber;
            // The parent number is allocated from a list that already holds every reserved member
            // number.
            if (LibNumber<int>.GetNewNumber(nExistIdList, 1, int.MaxValue - 1, nLastNumber, null, out nParentNumber) == false)
            {
                sError = GetString("MessageBoxText.W_GetNewNumber");
                return false;
            }

            nLastNumber = nParentNumber;

            nExistIdList.Add(nParentNumber);

            VariableItem oParentVariableItem = new VariableItem(EnumVariableType.Join)
            {
                Number = new VariableNumber() { Number = nParentNumber, Child = 0 },
                Name = sJoinVariableName,
                Length = nLength
            };

            // Unlike CreateJoinVariable, this join is not marked as a symbol-wizard join, and no
            // barcode type is set.
            oParentVariableItem.JoinSettings.IsSymbolWizard = false; // RFID_SATと同様に free = false
            
            // 最大数を超えたらアンドゥバッファ未登録で終了
            int nFixData;

            // Adds one more to the parent count when an else-branch item exists.
            if (oCDItem == null)
                nFixData = 0;
            else
                nFixData = 1;

            // Counts existing parents, the join parent, the RFID variable, nFixData and the
            // standalone items. For example, 9990 + 1 + 1 + 1 + 6 = 9999 is accepted, and one more
            // item is rejected.
            if ((m_oVariables.GetParentVariableCount() + 1 + 1 + nFixData) + oVariableItems.Count > 9999)
            {
                sError = GetString("MessageBoxText.W_VariableOver");
                return false;
            }

            // ターゲットのみ子番号を再採番する
            int nChildNumber = 1;
            // Renumbering happens only after the check-digit settings were copied by number match.
            foreach(VariableItem oItem in oTargetVariableItems)
            {
                oItem.Number = new VariableNumber() { Number = nParentNumber, Child = nChildNumber };
                nChildNumber++;
            }

            // RFIDバリアブルの作成
            int nNumber2;
            // The RFID variable's number comes last, so it becomes the stored LastVariableNumber
            // on success.
            if (LibNumber<int>.GetNewNumber(nExistIdList, 1, int.MaxValue - 1, nLastNumber, null, out nNumber2) == false)
            {
                sError = GetString("MessageBoxText.W_GetNewNumber");
                return false;
            }

            nLastNumber = nNumber2;

            nExistIdList.Add(nNumber2);
           
            // GetAddAILength reports failure only through a non-empty sError, and that check
            // returns before anything is added.
            int nAddLength = GetAddAILength(eRFIDConfiguration, out sError); // AI追加長を加算
            if (string.IsNullOrEmpty(sError) == false)
                return false;

            // RFID length is the join length plus the AI lengths plus the else-branch item. For
            // example, a join of 13 with AI lengths 2 and 2 and a serial item of 10 gives 27.
            nLength += nAddLength;
            nLength += (oCDItem == null ? 0 : oCDItem.Length);

            VariableItem oRFIDVariableItem = new VariableItem(EnumVariableType.RFID)
            {
                Number = new VariableNumber() { Number = nNumber2, Child = 0 },
                Name = sRFIDVariableName,
                Length = nLength
            };

            // RFID設定
            oRFIDVariableItem.RfidSettings.RFIDConfiguration = eRFIDConfiguration;
            // All four configuration settings objects are created whatever the configuration. Only
            // the one matching the switch below is filled.
            oRFIDVariableItem.RfidSettings.GS1CompanyPrefixDigit = nGS1;
            oRFIDVariableItem.RfidSettings.RFIDFilterValue = EnumRFIDFilterValue.AllOthers;
            oRFIDVariableItem.RfidSettings.VariableNumberFilterValue = new VariableNumber();
            oRFIDVariableItem.RfidSettings.IsUseFilterTargetVariable = true;
            oRFIDVariableItem.RfidSettings.SGTINSettings = new SGTINSettings();
            oRFIDVariableItem.RfidSettings.SSCCSettings = new SSCCSettings();
            oRFIDVariableItem.RfidSettings.GRAISettings = new GRAISettings();
            oRFIDVariableItem.RfidSettings.GIAISettings = new GIAISettings();

            // Each configuration points its data at the join parent's number and copies the AI
            // attributes found by its AI code. A missing AI entry returns false before anything is
            // added. A configuration outside these four cases leaves all four objects empty.
            switch (eRFIDConfiguration)
            {
                case EnumRFIDConfiguration.SGTIN:
                    // For SGTIN, the join parent supplies the GTIN. The serial number comes from
                    // the else-branch item, or an empty VariableNumber when there is none.
                    oRFIDVariableItem.RfidSettings.SGTINSettings.VariableNumberGTIN = oParentVariableItem.Number;
                    oRFIDVariableItem.RfidSettings.SGTINSettings.VariableNumberSN = (oCDItem == null) ? new VariableNumber() : oCDItem.Number;

                    AISettingInfo oAISettingInfo1 = MLDesign.Manager.App.CommonSettings.AISettingInfos.GetAISettingInfo("01");
                    if (oAISettingInfo1 != null)
                    {
                        oRFIDVariableItem.RfidSettings.SGTINSettings.AISettingInfoGTIN.AINumber = oAISettingInfo1.AINumber;
                        oRFIDVariableItem.RfidSettings.SGTINSettings.AISettingInfoGTIN.AILength = oAISettingInfo1.AILength;
                        oRFIDVariableItem.RfidSettings.SGTINSettings.AISettingInfoGTIN.CheckFormat = oAISettingInfo1.CheckFormat;
                        oRFIDVariableItem.RfidSettings.SGTINSettings.AISettingInfoGTIN.SpacialTypeAI = oAISettingInfo1.SpacialTypeAI;
                    }
                    else
                    {
                        sError = GetString("MessageBoxText.W_GetAISettingInfo");
                        return false;
                    }

                    // SGTIN needs a second AI entry, "21", for the serial number. Both lookups
                    // must succeed.
                    AISettingInfo oAISettingInfo2 = MLDesign.Manager.App.CommonSettings.AISettingInfos.GetAISettingInfo("21");
                    if (oAISettingInfo2 != null)
                    {
                        oRFIDVariableItem.RfidSettings.SGTINSettings.AISettingInfoSN.AINumber = oAISettingInfo2.AINumber;
                        oRFIDVariableItem.RfidSettings.SGTINSettings.AISettingInfoSN.AILength = oAISettingInfo2.AILength;
                        oRFIDVariableItem.RfidSettings.SGTINSettings.AISettingInfoSN.CheckFormat = oAISettingInfo2.CheckFormat;
                        oRFIDVariableItem.RfidSettings.SGTINSettings.AISettingInfoSN.SpacialTypeAI = oAISettingInfo2.SpacialTypeAI;
                    }
                    else
                    {
                        sError = GetString("MessageBoxText.W_GetAISettingInfo");
                        return false;
                    }

                    break;

                case EnumRFIDConfiguration.SSCC:
                    // SSCC has a single data source, the join parent, and uses AI "00".
                    oRFIDVariableItem.RfidSettings.SSCCSettings.VariableNumber = oParentVariableItem.Number;

                    // AI
                    AISettingInfo oAISettingInfo3 = MLDesign.Manager.App.CommonSettings.AISettingInfos.GetAISettingInfo("00");
                    if (oAISettingInfo3 != null)
                    {
                        oRFIDVariableItem.RfidSettings.SSCCSettings.AISettingInfo.AINumber = oAISettingInfo3.AINumber;
                        oRFIDVariableItem.RfidSettings.SSCCSettings.AISettingInfo.AILength = oAISettingInfo3.AILength;
                        oRFIDVariableItem.RfidSettings.SSCCSettings.AISettingInfo.CheckFormat = oAISettingInfo3.CheckFormat;
                        oRFIDVariableItem.RfidSettings.SSCCSettings.AISettingInfo.SpacialTypeAI = oAISettingInfo3.SpacialTypeAI;
                    }
                    else
                    {
                        sError = GetString("MessageBoxText.W_GetAISettingInfo");
                        return false;
                    }

                    break;

                case EnumRFIDConfiguration.GRAI:
                    // GRAI points its data at the join parent and uses AI "8003".
                    oRFIDVariableItem.RfidSettings.GRAISettings.VariableNumber = oParentVariableItem.Number;

                    // AI
                    AISettingInfo oAISettingInfo4 = MLDesign.Manager.App.CommonSettings.AISettingInfos.GetAISettingInfo("8003");
                    if (oAISettingInfo4 != null)
                    {
                        oRFIDVariableItem.RfidSettings.GRAISettings.AISettingInfo.AINumber = oAISettingInfo4.AINumber;
                        oRFIDVariableItem.RfidSettings.GRAISettings.AISettingInfo.AILength = oAISettingInfo4.AILength;
                        oRFIDVariableItem.RfidSettings.GRAISettings.AISettingInfo.CheckFormat = oAISettingInfo4.CheckFormat;
                        oRFIDVariableItem.RfidSettings.GRAISettings.AISettingInfo.SpacialTypeAI = oAISettingInfo4.SpacialTypeAI;
                    }
                    else
                    {
                        sError = GetString("MessageBoxText.W_GetAISettingInfo");
                        return false;
                    }

                    break;

                case EnumRFIDConfiguration.GIAI:
                    // GIAI points its data at the join parent and uses AI "8004".
                    oRFIDVariableItem.RfidSettings.GIAISettings.VariableNumber = oParentVariableItem.Number;

                    // AI
                    AISettingInfo oAISettingInfo5 = MLDesign.Manager.App.CommonSettings.AISettingInfos.GetAISettingInfo("8004");
                    if (oAISettingInfo5 != null)
                    {
                        oRFIDVariableItem.RfidSettings.GIAISettings.AISettingInfo.AINumber = oAISettingInfo5.AINumber;
                        oRFIDVariableItem.RfidSettings.GIAISettings.AISettingInfo.AILength = oAISettingInfo5.AILength;
                        oRFIDVariableItem.RfidSettings.GIAISettings.AISettingInfo.CheckFormat = oAISettingInfo5.CheckFormat;
                        oRFIDVariableItem.RfidSettings.GIAISettings.AISettingInfo.SpacialTypeAI = oAISettingInfo5.SpacialTypeAI;
                    }
                    else
                    {
                        sError = GetString("MessageBoxText.W_GetAISettingInfo");
                        return false;
                    }

                    break;
            } // RFID設定

            // 未作成のバリアブルから作成する
            foreach (VariableItem oItem in oVariableItems)
            {
                // Adds go in order: standalone items, join parent, children, RFID variable. Each
                // index is read right after its Add for the undo record.
                m_oVariables.Add(oItem);

                int nIndex = m_oVariables.IndexOf(oItem);
                oUndoObjectInfos.Add(UndoObjectInfo.Create(EnumObjectEditType.Add, nIndex, oItem));
            }

            // 連結バリアブル作成
            m_oVariables.Add(oParentVariableItem);

            int nParentIndex = m_oVariables.IndexOf(oParentVariableItem);
            oUndoObjectInfos.Add(UndoObjectInfo.Create(EnumObjectEditType.Add, nParentIndex, oParentVariableItem));

            // 連結バリアブルの子を作成
            foreach (VariableItem oItem in oTargetVariableItems)
            {
                // Children are added after their parent is in the collection.
                m_oVariables.Add(oItem);

                int nIndex = m_oVariables.IndexOf(oItem);
                oUndoObjectInfos.Add(UndoObjectInfo.Create(EnumObjectEditType.Add, nIndex, oItem));
            }
            
            // RFID
            m_oVariables.Add(oRFIDVariableItem);

            // The RFID variable is added last, after the join parent its settings point to.
            int nIndex2 = m_oVariables.IndexOf(oRFIDVariableItem);
            oUndoObjectInfos.Add(UndoObjectInfo.Create(EnumObjectEditType.Add, nIndex2, oRFIDVariableItem));

            // アンドゥバッファに登録
            oUndoBuffer.SetBufferItems(TypeName, MyUndoRedoItem.CreateBufferItem(oUndoObjectInfos));

            // Written only after every add has been recorded in the undo buffer.
            MLDesign.Manager.File.MLFile.LastVariableNumber = nLastNumber;

            // This method returns the RFID variable, whereas CreateJoinVariable returns the join
            // parent.
            oVariableItem = oRFIDVariableItem;

            return true;
        }

        /// <summary>
        /// RFID変数名を取得する
        /// </summary>
        /// <param name="eRFIDConfiguration">RFID基本構成</param>
        /// <returns>RFID変数名</returns>
        public string GetRFIDVariableName( EnumRFIDConfiguration eRFIDConfiguration)
        {
            // The base name is the display string for the configuration. It is returned unchanged
            // when no existing variable uses it.
            string sBaseName = DisplayStringAttributeVariable.GetEnumDisplayString(typeof(EnumRFIDConfiguration),
                eRFIDConfiguration);

            List<string> oBufferNames = m_oVariables.GetNames();

            // When the base name is taken, GetPasteName derives a different name, passed a limit
            // of 128. If that fails, an empty string is returned instead of a name.
            if(oBufferNames.Contains(sBaseName))
            {
                string sPasteName;
                if (LibString.GetPasteName(oBufferNames, sBaseName, 128, out sPasteName) == false)
                {
                    string sMessage = GetString("MessageBoxText.W_GetPasteName");
                    return string.Empty;
                }

                sBaseName = sPasteName;
            }
           
            return sBaseName;
        }

        /// <summary>
        /// JAN/EAN変数名を取得する
        /// </summary>
        /// <param name="sJoinVariableName">連結変数名</param>
        public string GetJoinVariableName(string sJoinVariableName)
        {
          
            // Returns the requested name unchanged when it is unused. Otherwise it returns a name
            // derived by GetPasteName, or an empty string if no name can be derived.
            List<string> oBufferNames = m_oVariables.GetNames();

            if (oBufferNames.Contains(sJoinVariableName))
            {
                string sPasteName;
                if (LibString.GetPasteName(oBufferNames, sJoinVariableName, 128, out sPasteName) == false)
                {
                    string sMessage = GetString("MessageBoxText.W_GetPasteName");
                    return string.Empty;
                }

                sJoinVariableName = sPasteName;
            }

            return sJoinVariableName;
        }

        /// <summary>
        /// AIの追加長を取得する
        /// </summary>
        /// <param name="eRFIDConfiguration">RFID基本構成</param>
        /// <param name="sError">エラーメッセージ</param>
        /// <returns>AIの追加長</returns>
        private int GetAddAILength(EnumRFIDConfiguration eRFIDConfiguration, out string sError)
        {
            // A configuration outside the four cases returns 0 with an empty sError. A missing AI
            // entry also returns 0 but sets sError, so callers must test sError rather than the
            // length.
            int nLength = 0;
            sError = string.Empty;

            switch (eRFIDConfiguration)
            {
                //  - SGTINの場合
                //      - GTIN　(AI=01)  
                //      - ＋バーコードセットのベース(AI=21)
                case EnumRFIDConfiguration.SGTIN:
                    AISettingInfo oAISettingInfo1 = MLDesign.Manager.App.CommonSettings.AISettingInfos.GetAISettingInfo("01");
                    AISettingInfo oAISettingInfo2 = MLDesign.Manager.App.CommonSettings.AISettingInfos.GetAISettingInfo("21");

                    if (oAISettingInfo1 != null && oAISettingInfo2 != null)
                    {
                        // SGTIN needs both AI entries, and its added length is their sum. For
                        // example, AI lengths of 2 and 2 add 4.
                        nLength = oAISettingInfo1.AILength + oAISettingInfo2.AILength;
                    }
                    else
                    {
                        sError = GetString("MessageBoxText.W_GetAISettingInfo");
                    }

                    break;

                //  - SSCCの場合
                //      - AI=00
                case EnumRFIDConfiguration.SSCC:
                    AISettingInfo oAISettingInfo3 = MLDesign.Manager.App.CommonSettings.AISettingInfos.GetAISettingInfo("00");

                    if (oAISettingInfo3 != null)
                    {
                        // SSCC adds the length of one AI entry.
                        nLength = oAISettingInfo3.AILength;
                    }
                    else
                    {
                        sError = GetString("MessageBoxText.W_GetAISettingInfo");
                    }


                    break;

                //  - GRAIの場合
                //      - AI=8003
                case EnumRFIDConfiguration.GRAI:
                    AISettingInfo oAISettingInfo4 = MLDesign.Manager.App.CommonSettings.AISettingInfos.GetAISettingInfo("8003");

                    if (oAISettingInfo4 != null)
                    {
                        // GRAI adds the length of one AI entry.
                        nLength = oAISettingInfo4.AILength;
                    }
                    else
                    {
                        sError = GetString("MessageBoxText.W_GetAISettingInfo");
                    }

                    break;

                //  - GIAIの場合
                //      - AI=8004
                case EnumRFIDConfiguration.GIAI:
                    AISettingInfo oAISettingInfo5 = MLDesign.Manager.App.CommonSettings.AISettingInfos.GetAISettingInfo("8004");

                    if (oAISettingInfo5 != null)
                    {
                        // GIAI adds the length of one AI entry.
                        nLength = oAISettingInfo5.AILength;
                    }
                    else
                    {
                        sError = GetString("MessageBoxText.W_GetAISettingInfo");
                    }

                    break;
            }

            return nLength;
        }
        
        /// <summary>
        /// プリンタのコードページ変換を行う
        /// </summary>
        /// <param name="oPrinter">プリンタ情報</param>
        /// <param name="sValue">文字列</param>
        /// <returns>バイナリ変換後文字列</returns>
        public byte[] CodePageConvert(TELRIVIA.MLV5.Common.Printer.Printer oPrinter, string sValue)
        {
            // The result stays null only if an exception escapes, for example when sValue is null
            // and GetBytes throws.
            byte[] oResult = null;

            Encoding oEnc1_Unicode = System.Text.Encoding.Unicode;

            Encoding oEnc2;
            try
            {
                // If the printer's code page cannot be resolved and GetEncoding throws, the system
                // default encoding is used instead.
                oEnc2 = System.Text.Encoding.GetEncoding(oPrinter.BasicInfo.Codepage);
            }
            catch
            {
                oEnc2 = System.Text.Encoding.Default;
            }

            // The string is first taken as UTF-16 bytes, the encoding Encoding.Convert is told the
            // source uses.
            byte[] cEnc1Bf = oEnc1_Unicode.GetBytes(sValue); // バイト型にエンコード
            // Characters the target code page cannot represent are handled by that encoding's
            // fallback, not reported as errors.
            oResult = Encoding.Convert(oEnc1_Unicode, oEnc2, cEnc1Bf);

            return oResult;
        }


    }
}
