/*
 * Keeps undo/redo records for label design edits and carries renames of check tables and graphics
 * over to the design objects on the front and back sheets. The rename helpers snapshot each
 * matching object into one DesignUndoBufferInfo per sheet before changing it, then merge the
 * resulting items into a BufferItem the caller supplies. DesignUndoBufferInfo collects object
 * snapshots keyed by index, group snapshots and an optional layout-settings object.
 * CreateBufferItems turns these into DesignUndoRedoItem entries under the design function name,
 * and Regist registers that buffer with the edit manager. Layout settings are stored as
 * UndoPropertyInfo entries read by reflection from a clone; the front and back object lists go in
 * only when the printer changed or a variable label's front objects have an underlying object.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows;
using DevExpress.Xpf.Ribbon;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.Variable.Data;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.MLDesign.Design.UI.View;
using TELRIVIA.MLV5.MLDesign.Design.UI;
using TELRIVIA.MLV5.MLDesign.Windows;
using TELRIVIA.MLV5.Common.UndoRedo;
using TELRIVIA.MLV5.Common.UndoRedo.Data;
using ManagerBase = TELRIVIA.MLV5.Common.Design.ManagerBase;

namespace TELRIVIA.MLV5.MLDesign.Design
{
    /// <summary>
    /// ラベル設計の機能
    /// </summary>
    public partial class Manager : ManagerBase
    {
        #region Constant

        /// <summary>
        /// 定数のクラスです。
        /// </summary>
        private class Const
        {
            /// <summary> 最大オブジェクト数 </summary>
            public const int MaxDesignObjects = 999;

            /// <summary> 赤センサー領域最大オブジェクト数 </summary>
            public const int MaxRedAreaObjects = 10;

            /// <summary> RFID最大オブジェクト数 </summary>
            public const int MaxRfidObjects = 1;

            ///// <summary> AIイメージ文字列コンボボックスの最大数。 </summary>
            public const int MaxAiItems = 100;

            ///// <summary> AI合成の最大数。 </summary>
            public const int MaxAiComposition = 100;

            /// <summary>
            /// リソースディクショナリのキーを保持するクラスです。
            /// </summary>
            public struct ResourceKeys
            {
                /// <summary>
                /// メッセージボックス テキスト のキーを保持するクラスです。
                /// </summary>
                public struct MessageBoxText
                {
                    /// <summary> 情報(インポートが正常終了しました) </summary>
                    public const string I_CompleteImport = "MessageBoxText.I_CompleteImport";
                    /// <summary> 情報(エクスポートが正常終了しました) </summary>
                    public const string I_CompleteExport = "MessageBoxText.I_CompleteExport";
                    /// <summary> 情報(グローバル設定の一致|不一致) </summary>
                    public const string W_GlobalMismatch = "MessageBoxText.W_GlobalMismatch";
                }
            }
        }

        #endregion

        /// <summary>
        /// チェックテーブル名の変更を、参照しているデザインオブジェクトに反映する
        /// </summary>
        /// <param name="sOldName">変更前の名称</param>
        /// <param name="sNewName">変更後の名称</param>
        /// <param name="oBufferItem">Undoバッファ（nullの場合は登録しない）</param>
        private void RelationCheckTableChanged(string sOldName, string sNewName, BufferItem oBufferItem)
        {
            // Any exception from snapshotting, renaming or building the undo items is reported
            // through HandleException with this method's message key; objects changed before the
            // failure stay changed.
            try
            {
                // Each sheet gets its own collector from UndoBufferInfo, so front and back
                // snapshots are built as separate buffer items before being merged into the
                // caller's buffer.
                DesignUndoBufferInfo oUndoFront = UndoBufferInfo(true, EnumOperationMode.EditProperty);
                DesignUndoBufferInfo oUndoBack = UndoBufferInfo(false, EnumOperationMode.EditProperty);
                // Only objects printed on a condition that uses a local check table are touched,
                // and only when the stored name matches sOldName exactly (case-sensitive Equals).
                foreach (DesignObject oItem in DesignFrontView.ViewModel.DesignObjects.Where(p => (p.PrintMode.Equals(EnumPrintMode.Condition) && (p.PrintConditionSettings.ConditionType.Equals(EnumConditionType.LocalCheckTable)) && p.PrintConditionSettings.CheckTableName.Equals(sOldName))))
                {
                    // The clone is taken before the rename so that undo restores the old table
                    // name; the key is the object's index in this sheet's object list.
                    if (oBufferItem != null) { oUndoFront.Add(DesignFrontView.ViewModel.DesignObjects.IndexOf(oItem), oItem); }
                    // An empty new name leaves the reference unchanged, but the shape is still
                    // refreshed on the next line.
                    if (!LibString.IsEmpty(sNewName)) { oItem.PrintConditionSettings.CheckTableName = sNewName; }
                    oItem.UpdateShape();
                }
                // Same pass for the back sheet, with its own collector and its own indices.
                foreach (DesignObject oItem in DesignBackView.ViewModel.DesignObjects.Where(p => (p.PrintMode.Equals(EnumPrintMode.Condition) && (p.PrintConditionSettings.ConditionType.Equals(EnumConditionType.LocalCheckTable)) && p.PrintConditionSettings.CheckTableName.Equals(sOldName))))
                {
                    if (oBufferItem != null) { oUndoBack.Add(DesignBackView.ViewModel.DesignObjects.IndexOf(oItem), oItem); }
                    if (!LibString.IsEmpty(sNewName)) { oItem.PrintConditionSettings.CheckTableName = sNewName; }
                    oItem.UpdateShape();
                }

                // Without a caller buffer the rename is applied with no undo record.
                if (oBufferItem != null)
                {
                    // CreateBufferItems stores nothing for a sheet with no matches, so the count
                    // checks below keep that sheet out of oBufferItem; both sheets store under the
                    // design function name.
                    BufferItem frontItem = oUndoFront.CreateBufferItems();
                    BufferItem backItem = oUndoBack.CreateBufferItems();
                    List<object> oFrontBufferItems = frontItem.GetFunctionItems(frontItem.FunctionName);
                    List<object> oBackBufferItems = backItem.GetFunctionItems(backItem.FunctionName);
                    if (oFrontBufferItems.Count > 0) { oBufferItem.SetBufferItems(frontItem.FunctionName, oFrontBufferItems); }
                    if (oBackBufferItems.Count > 0) { oBufferItem.SetBufferItems(backItem.FunctionName, oBackBufferItems); }
                }
            }
            catch (Exception ex)
            {
                HandleException("Message.E_RelationCheckTableChanged", ex, true);
            }
        }
        /// <summary>
        /// グラフィック名の変更を、参照しているデザインオブジェクトに反映する
        /// </summary>
        /// <param name="sOldName">変更前の名称</param>
        /// <param name="sNewName">変更後の名称</param>
        /// <param name="oBufferItem">Undoバッファ（nullの場合は登録しない）</param>
        private void RelationGraphicChanged(string sOldName, string sNewName, BufferItem oBufferItem)
        {
            try
            {
                // Same two-collector scheme as RelationCheckTableChanged, with a snapshot taken
                // before each change.
                DesignUndoBufferInfo oUndoFront = UndoBufferInfo(true, EnumOperationMode.EditProperty);
                DesignUndoBufferInfo oUndoBack = UndoBufferInfo(false, EnumOperationMode.EditProperty);
                // The "as Graphic" casts run only after the ObjectType check passes, so they are
                // applied only to graphic objects. Matching is by exact, case-sensitive CallName
                // and only for graphics called from the local list.
                foreach (DesignObject oItem in DesignFrontView.ViewModel.DesignObjects.Where(p => p.ObjectType.Equals(EnumObjectType.Graphic) && (p as Common.Design.Data.Graphic).CallType.Equals(EnumCallType.Local) && (p as Common.Design.Data.Graphic).CallName.Equals(sOldName)))
                {
                    if (oBufferItem != null) { oUndoFront.Add(DesignFrontView.ViewModel.DesignObjects.IndexOf(oItem), oItem); }
                    // A non-null new name is written to CallName; UpdateShape and then
                    // GraphicChanged run for every match either way.
                    if ((sNewName != null) && oItem is Common.Design.Data.Graphic) { (oItem as Common.Design.Data.Graphic).CallName = sNewName; }
                    oItem.UpdateShape();
                    oItem.GraphicChanged();
                }
                foreach (DesignObject oItem in DesignBackView.ViewModel.DesignObjects.Where(p => p.ObjectType.Equals(EnumObjectType.Graphic) && (p as Common.Design.Data.Graphic).CallType.Equals(EnumCallType.Local) && (p as Common.Design.Data.Graphic).CallName.Equals(sOldName)))
                {
                    if (oBufferItem != null) { oUndoBack.Add(DesignBackView.ViewModel.DesignObjects.IndexOf(oItem), oItem); }
                    // On the back sheet the name is written only when LibString.IsEmpty reports it
                    // as non-empty.
                    if (!LibString.IsEmpty(sNewName) && (oItem is Common.Design.Data.Graphic)) { (oItem as Common.Design.Data.Graphic).CallName = sNewName; }
                    oItem.UpdateShape();
                    oItem.GraphicChanged();
                }
                // Each sheet's items join oBufferItem only if that sheet had at least one matching
                // graphic.
                if (oBufferItem != null)
                {
                    BufferItem frontItem = oUndoFront.CreateBufferItems();
                    BufferItem backItem = oUndoBack.CreateBufferItems();
                    List<object> oFrontBufferItems = frontItem.GetFunctionItems(frontItem.FunctionName);
                    List<object> oBackBufferItems = backItem.GetFunctionItems(backItem.FunctionName);

                    if (oFrontBufferItems.Count > 0) { oBufferItem.SetBufferItems(frontItem.FunctionName, oFrontBufferItems); }
                    if (oBackBufferItems.Count > 0) { oBufferItem.SetBufferItems(backItem.FunctionName, oBackBufferItems); }
                }
            }
            catch (Exception ex)
            {
                HandleException("Message.E_RelationGraphicChanged", ex, true);
            }
        }

        /// <summary>
        /// オブジェクトカラーの可変キーチェック
        /// </summary>
        /// <param name="oObjectColorSettings">チェック対象のオブジェクトカラー設定情報</param>
        /// <param name="sError">falseの場合、エラー内容が格納されます</param>
        /// <returns>true:OK、false:NG</returns>
        private bool CheckObjectColorVariable(ObjectColorSettings oObjectColorSettings, out string sError)
        {
            // The variable is looked up only when a number is set, so a variable-colored setting
            // with no number ends up as ErrorTip.VariableEmpty.
            VariableItem oItem = null;
            bool bOk = true;
            sError = string.Empty;
            if (oObjectColorSettings.VariableNumber != null)
            {
                oItem = MLDesign.Manager.Variable.GetVariableItem(oObjectColorSettings.VariableReference, oObjectColorSettings.VariableNumber);
            }

            // Settings that are not variable pass without any check, even when a number is stored,
            // and sError stays empty.
            if (oObjectColorSettings.IsVariable)
            {
                if (oItem == null)
                {
                    sError = GetString("ErrorTip.VariableEmpty");
                    bOk = false;
                }
                else if (!CheckColorLayoutValidVariable(oItem, oObjectColorSettings.VariableReference))
                {
                    // Here the variable exists but CheckColorLayoutValidVariable rejects it for
                    // the setting's VariableReference.
                    sError = GetString("ErrorTip.UnusableVariable");
                    bOk = false;
                }
            }
            return bOk;
        }

        /// <summary>
        /// Adapts design objects taken from the clipboard before use. Each object gets its typeface
        /// data made compatible; commands get their data type converted, objects flagged with a
        /// Windows font error get their font recovered, and text objects recompute glyph alignment
        /// for the current device type. A null array is ignored.
        /// </summary>
        private void ExecuteBackwardCompatibleFromClipBoard(ArrayOfDesignObject oObjects)
        {
            if (oObjects == null) { return; }
            // Read once, so every text object in the paste is aligned for the same device type.
            EnumDeviceType deviceType = this.Settings.DeviceType;

            foreach (DesignObject oItem in oObjects)
            {
                Common.File.Library.ExecuteDesignObjectTypeFaceCompatible(oItem);

                if (oItem is Command)
                {
                    Command oCommand = oItem as Command;
                    if (oCommand != null)
                    {
                        oCommand.SetCommandDataTypeBackwardComatible();
                    }
                }

                if (oItem.IsWindowsFontError)
                {
                    oItem.WindowsFontRecovery();
                }
                if ((oItem.ObjectType == EnumObjectType.Text))
                {
                    Text oText = oItem as Text;
                    if (oText != null)
                    {
                        oText.UpdateAlignGlyphSettings(deviceType);
                    }
                }
            }
        }

        /// <summary>
        /// Reports whether an undo item involves objects with an underlying object. First any
        /// FrontSettings snapshot in the item is searched. If none of its objects has one, the
        /// answer comes from the current Settings, with the front design sheet or the table window
        /// counted as the front side.
        /// </summary>
        private bool HasUndoBufferRelativeSettings(DesignUndoRedoItem oItem)
        {
            foreach (UndoPropertyInfo oProperty in oItem.Properies)
            {
                if (oProperty.PropertyName.Equals(nameof(DesignSettings.FrontSettings)))
                {
                    foreach (DesignObject oObj in (oProperty.PropertyObject as DesignObjectSettings).DesignObjects)
                    {
                        if (!string.IsNullOrEmpty(oObj.UnderlyingObject))
                        {
                            return true;
                        }
                    }
                }
            }

            return CheckBufferItemHasRelativeSettings(MLDesign.Manager.Window.ActiveWorkWindow == EnumWorkWindow.DesignFront || MLDesign.Manager.Window.ActiveWorkWindow == EnumWorkWindow.Table, Settings);
        }

        /// <summary>
        /// True only for a variable label, on the front sheet, whose front objects include one with
        /// a non-empty UnderlyingObject. Missing settings, non-variable labels and the back sheet
        /// all give false; for example, a variable label with bIsFrontSheet false returns false
        /// even when its front objects have underlying objects.
        /// </summary>
        private static bool CheckBufferItemHasRelativeSettings(bool bIsFrontSheet, DesignSettings oDesignSettings)
        {
            if (oDesignSettings == null || oDesignSettings.SheetSettings == null || oDesignSettings.FrontSettings == null)
            {
                return false;
            }
            if (oDesignSettings.SheetSettings.IsVariableLabel)
            {
                if (bIsFrontSheet)
                {
                    foreach (DesignObject oObj in oDesignSettings.FrontSettings.DesignObjects)
                    {
                        if (!string.IsNullOrEmpty(oObj.UnderlyingObject))
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        #region <<<子クラス>>>

        #region DesignUndoBufferInfo
        /// <summary>
        /// Collects the snapshots for one undoable design operation. Callers add cloned objects by
        /// sheet index, groups by ID, or a layout-settings object, then call Regist; the rename
        /// helpers instead call CreateBufferItems and take the items themselves.
        /// </summary>
        public class DesignUndoBufferInfo
        {
            #region Constructor

            /// <summary>
            /// Collector for object edits on the given sheet, with no layout-settings object.
            /// </summary>
            public DesignUndoBufferInfo(bool bIsFrontSheet, EnumOperationMode eOperationMode)
            {
                Initialize(eOperationMode, null, bIsFrontSheet);
            }

            /// <summary>
            /// Collector that carries an undo object from the start; the sheet flag defaults to
            /// front.
            /// </summary>
            public DesignUndoBufferInfo(EnumOperationMode eOperationMode, object oUndoRedoObject)
            {
                Initialize(eOperationMode, oUndoRedoObject);
            }

            /// <summary>
            /// Every constructor ends here, so each instance owns a fresh buffer item created under
            /// the design type name.
            /// </summary>
            private void Initialize(EnumOperationMode eOperationMode, object oUndoRedoObject, bool bIsFrontSheet = true)
            {
                m_bIsFrontSheet = bIsFrontSheet;
                m_eOperationMode = eOperationMode;

                UndoRedoObject = oUndoRedoObject;
                m_oUndoList = new SortedList<int, DesignObject>();
                m_oGroupList = new ArrayOfDesignGroup();
                m_oBufferItem = MLDesign.Manager.Edit.CreateBufferItem(MLDesign.Manager.Design.TypeName, "");
            }

            #endregion
            #region Properties

            public BufferItem BufferItem
            {
                get { return m_oBufferItem; }
            }

            public string FunctionName
            {
                get { return MLDesign.Manager.Design.TypeName; }
            }

            #endregion
            #region Methods

            /// <summary>
            /// Stores a clone so that later edits to the live object don't reach the snapshot; a
            /// second call for the same index replaces the earlier snapshot. On failure the first
            /// exception is kept for Regist and false is returned.
            /// </summary>
            public bool Add(int iObjectIndex, DesignObject oUndoObject)
            {
                bool bRet = false;
                try
                {
                    if (m_oUndoList.ContainsKey(iObjectIndex))
                    {
                        m_oUndoList[iObjectIndex] = oUndoObject.Clone() as DesignObject;
                    }
                    else
                    {
                        m_oUndoList.Add(iObjectIndex, oUndoObject.Clone() as DesignObject);
                    }
                    bRet = true;
                }
                catch (Exception ex)
                {
                    if (m_oException == null)
                    {
                        m_oException = ex;
                    }
                }
                return bRet;
            }

            /// <summary>
            /// Keeps one clone per GroupID; an earlier entry with the same ID is removed first.
            /// </summary>
            public bool Add(DesignGroupItem oGroupItem)
            {
                bool bRet = false;
                try
                {
                    DesignGroupItem oOld = m_oGroupList.FirstOrDefault(grp => grp.GroupID == oGroupItem.GroupID);
                    if (oOld != null)
                    {
                        m_oGroupList.Remove(oOld);
                    }
                    m_oGroupList.Add(oGroupItem.Clone() as DesignGroupItem);
                    bRet = true;
                }
                catch (Exception ex)
                {
                    if (m_oException == null)
                    {
                        m_oException = ex;
                    }
                }
                return bRet;
            }

            /// <summary>
            /// Stored as passed, without cloning; GetDesignSettingsProperties reads from a clone
            /// only when the buffer is built. It always returns true.
            /// </summary>
            public bool SetLayoutSetting(object oUndoObject)
            {
                UndoRedoObject = oUndoObject;
                return true;
            }

            /// <summary>
            /// An exception caught by Add is reported here and nothing is registered. Otherwise the
            /// items are built before the buffer is handed to the edit manager, and then the file's
            /// edit state is updated.
            /// </summary>
            public bool Regist()
            {
                if (m_oException != null)
                {
                    MLDesign.Manager.Design.HandleException(m_oException);
                    return false;
                }

                CreateBufferItems();
                MLDesign.Manager.Edit.RegisterUndoBufferItem(m_oBufferItem);
                MLDesign.Manager.File.UpdateEdit();
                return true;
            }

            #endregion

            #region <<<プライベート>>>
            /// <summary>
            /// Object snapshots keyed by index in the sheet's object list, kept in ascending index
            /// order.
            /// </summary>
            private SortedList<int, DesignObject> m_oUndoList { get; set; }
            private object UndoRedoObject { get; set; }

            private bool m_bIsFrontSheet;
            private EnumOperationMode m_eOperationMode;
            private BufferItem m_oBufferItem;
            private ArrayOfDesignGroup m_oGroupList;
            private Exception m_oException;

            /// <summary>
            /// Fills m_oBufferItem and returns it. The operation label is set only while the buffer
            /// holds no items for the design function, so the first call names the operation. The
            /// payload is chosen in this order: object snapshots (with groups and any undo object),
            /// else group snapshots alone, else the layout-settings object.
            /// </summary>
            public BufferItem CreateBufferItems()
            {
                bool bActiveSheetIsBack = false;

                //Keyに対する、複数アクションが一度だけ登録される
                if (m_oBufferItem.GetFunctionItems(FunctionName).Count == 0)
                {
                    IList<DesignObject> oChangedList = m_oUndoList.Values;

                    //操作名称を作る
                    string strOperation;

                    // The mode's display string is a format with one placeholder, filled with
                    // nothing, the single object's NameString, the group label or the ManyObject
                    // text.
                    if (oChangedList.Count == 0) //オブジェクト選択がない場合
                    {
                        strOperation = string.Format(DisplayStringAttributeDesign.GetEnumDisplayString(m_eOperationMode.GetType(), m_eOperationMode), "");
                    }
                    //オブジェクト単独
                    else if (oChangedList.Count == 1)
                    {
                        strOperation = string.Format(DisplayStringAttributeDesign.GetEnumDisplayString(m_eOperationMode.GetType(), m_eOperationMode), oChangedList[0].NameString);
                    }
                    //オブジェクト複数
                    else
                    {
                        // Grouping check
                        bool isGroup = false;
                        // Example: three changed objects whose names all appear in m_oGroupList
                        // get the group label, and if one name is missing the ManyObject text is
                        // used. IsOnlyGroupEdit forces the group label without checking names.
                        if (IsOnlyGroupEdit)
                        {
                            isGroup = true;
                        }
                        else
                        {
                            if (m_oGroupList.Count > 0)
                            {
                                isGroup = true;
                                foreach (DesignObject obj in oChangedList)
                                {
                                    if (!m_oGroupList.ContainsGroup(obj.Name))
                                    {
                                        isGroup = false;
                                        break;
                                    }
                                }
                            }
                        }

                        if (isGroup)
                        {
                            strOperation = string.Format(DisplayStringAttributeDesign.GetEnumDisplayString(m_eOperationMode.GetType(), m_eOperationMode), MLDesign.Manager.Design.GetString("UndoRedoGroup.Content"));
                        }
                        else
                        {
                            strOperation = string.Format(DisplayStringAttributeDesign.GetEnumDisplayString(m_eOperationMode.GetType(), m_eOperationMode), DisplayStringAttributeDesign.GetEnumDisplayString(m_eOperationMode.GetType(), EnumOperationMode.ManyObject));
                        }
                    }

                    // Set for either design sheet, and only on the call that names the operation;
                    // later calls pass false. It reaches DesignUndoRedoItem as IsDesignActive.
                    if ((MLDesign.Manager.Window.ActiveWorkWindow == EnumWorkWindow.DesignFront) || (MLDesign.Manager.Window.ActiveWorkWindow == EnumWorkWindow.DesignBack))
                    {
                        bActiveSheetIsBack = true;
                    }

                    m_oBufferItem.Operation = strOperation;
                }

                // The group list and any undo object travel along with the object snapshots.
                if (m_oUndoList.Count > 0)
                {
                    m_oBufferItem.SetBufferItems(FunctionName, DesignUndoRedoItem.CreateBufferItem(m_bIsFrontSheet, bActiveSheetIsBack, m_eOperationMode, m_oUndoList, UndoRedoObject, PrinterChanged, m_oGroupList));
                }
                //group only edit
                else if (m_oGroupList.Count > 0)
                {
                    m_oBufferItem.SetBufferItems(FunctionName, DesignUndoRedoItem.CreateBufferItem(m_bIsFrontSheet, bActiveSheetIsBack, m_eOperationMode, null, UndoRedoObject, PrinterChanged, m_oGroupList));
                }
                // other
                else if (UndoRedoObject != null)
                {
                    // Only a DesignSettings object is checked for objects with an underlying
                    // object, always as the front sheet; any other type leaves this false.
                    bool hasRelativeSettings = false;

                    if (UndoRedoObject is DesignSettings oDesignSettings)
                    {
                        hasRelativeSettings = CheckBufferItemHasRelativeSettings(true, oDesignSettings);
                    }
                    
                    m_oBufferItem.SetBufferItems(FunctionName, DesignUndoRedoItem.CreateBufferItemLayoutSetting(bActiveSheetIsBack, UndoRedoObject, PrinterChanged, hasRelativeSettings));
                }
                // Clearing keeps a second call from adding the same object snapshots again; the
                // group list is not cleared.
                m_oUndoList.Clear();
                UndoRedoObject = null;

                return m_oBufferItem;
            }

            /// <summary>
            /// Forwarded to the items; when true, settings snapshots include the front and back
            /// object lists.
            /// </summary>
            public bool PrinterChanged { get; set; }
            public bool IsOnlyGroupEdit { get; set; }
            #endregion
        }

        /// <summary>
        /// One undo entry in the buffer: either the object and group snapshots of one sheet, or a
        /// layout-settings snapshot held as a list of UndoPropertyInfo.
        /// </summary>
        private class DesignUndoRedoItem
        {
            #region Constructor

            public DesignUndoRedoItem()
            {
                ObjectList = new SortedList<int, DesignObject>();
                GroupList = new ArrayOfDesignGroup();
                Properies = new List<UndoPropertyInfo>();
            }

            #endregion
            #region Properties
            public bool IsFrontSheet { get; set; }
            public bool IsDesignActive { get; set; }

            public EnumOperationMode Type { get; set; }
            public SortedList<int, DesignObject> ObjectList { get; set; }
            public ArrayOfDesignGroup GroupList { get; set; }
            public List<UndoPropertyInfo> Properies { get; set; }
            public bool PrinterChanged { get; set; }

            #endregion
            #region Methods
            /// <summary>
            /// Returns a list whose first entry always holds the object and group snapshots, even
            /// when both are empty. When oUndoRedoObject is a DesignSettings, a second
            /// LayoutSettings entry follows; other object types add nothing.
            /// </summary>
            public static List<object> CreateBufferItem(bool IsFrontSheet, bool IsDesignActive, EnumOperationMode eOperationMode, SortedList<int, DesignObject> oUndoList, object oUndoRedoObject = null, bool bPrinterChanged = false, ArrayOfDesignGroup oUndoGroupList = null)
            {
                List<object> oBufferItem = new List<object>();

                #region '// Add Object Buffer. //'
                DesignUndoRedoItem uitem = new DesignUndoRedoItem();

                uitem.IsFrontSheet = IsFrontSheet;
                uitem.Type = eOperationMode;
                uitem.IsDesignActive = IsDesignActive;

                if (oUndoList != null)
                {
                    foreach (int key in oUndoList.Keys)
                    {
                        // The snapshot objects are shared with oUndoList, not cloned again.
                        uitem.ObjectList.Add(key, oUndoList[key]);
                    }
                }
                if (oUndoGroupList != null)
                {
                    foreach (DesignGroupItem item in oUndoGroupList)
                    {
                        uitem.GroupList.Add(item);
                    }
                }

                oBufferItem.Add(uitem);
                #endregion

                #region '// Add UndoRedoObject Buffer. //'
                if (oUndoRedoObject != null)
                {
                    DesignSettings oPropSettings = oUndoRedoObject as DesignSettings;
                    if (oPropSettings != null)
                    {
                        uitem = new DesignUndoRedoItem();
                        uitem.Type = EnumOperationMode.LayoutSettings;
                        uitem.IsDesignActive = IsDesignActive;
                        uitem.PrinterChanged = bPrinterChanged;

                        // For the settings entry the sheet comes from the active window, not from
                        // the IsFrontSheet argument; the front design sheet and the table count as
                        // front.
                        if (MLDesign.Manager.Window.ActiveWorkWindow == EnumWorkWindow.DesignFront || MLDesign.Manager.Window.ActiveWorkWindow == EnumWorkWindow.Table)
                        {
                            uitem.IsFrontSheet = true;
                        }
                        else
                        {
                            uitem.IsFrontSheet = false;
                        }

                        // Object lists go into this snapshot only when the printer changed.
                        EnumPropertyMode eMode = EnumPropertyMode.DesignSettingsWithoutObject;
                        if (uitem.PrinterChanged)
                        {
                            eMode = EnumPropertyMode.DesignSettings;
                        }

                        uitem.Properies = uitem.GetDesignSettingsProperties(oPropSettings, eMode);

                        oBufferItem.Add(uitem);
                    }
                }
                #endregion
                return oBufferItem;
            }

            // Layout Settinge Undo時、フロントとバックを切り替える必要があるため、登録処理を分離する。
            public static List<object> CreateBufferItemLayoutSetting(bool IsDesignActive, object oUndoRedoObject, bool bPrinterChanged = false, bool bHasRelativeSettings = false)
            {
                // Unlike CreateBufferItem, no object entry is produced; the list is empty when
                // oUndoRedoObject is null or not a DesignSettings.
                List<object> oBufferItem = new List<object>();

                #region '// Add UndoRedoObject Buffer. //'
                DesignUndoRedoItem uitem = new DesignUndoRedoItem();
                uitem.Type = EnumOperationMode.LayoutSettings;
                uitem.IsDesignActive = IsDesignActive;
                uitem.PrinterChanged = bPrinterChanged;

                if (MLDesign.Manager.Window.ActiveWorkWindow == EnumWorkWindow.DesignFront || MLDesign.Manager.Window.ActiveWorkWindow == EnumWorkWindow.Table)
                {
                    uitem.IsFrontSheet = true;
                }
                else
                {
                    uitem.IsFrontSheet = false;
                }

                if (oUndoRedoObject != null)
                {
                    DesignSettings oPropSettings = oUndoRedoObject as DesignSettings;
                    if (oPropSettings != null)
                    {
                        EnumPropertyMode eMode = EnumPropertyMode.DesignSettingsWithoutObject;
                        // Object lists are kept when the printer changed or when a variable
                        // label's front objects include one with an underlying object.
                        if (bPrinterChanged | bHasRelativeSettings)
                        {
                            eMode = EnumPropertyMode.DesignSettings;
                        }
                        uitem.Properies = uitem.GetDesignSettingsProperties(oPropSettings, eMode);
                        
                        oBufferItem.Add(uitem);
                    }
                }
                #endregion
                return oBufferItem;
            }

            /// <summary>
            /// Snapshots every public DesignSettings property as a name and value pair, leaving out
            /// FrontSettings and BackSettings in the WithoutObject mode. Values come from one clone
            /// taken here, not from the live object. Null settings give an empty list.
            /// </summary>
            private List<UndoPropertyInfo> GetDesignSettingsProperties(DesignSettings oDesignSettings, EnumPropertyMode eMode)
            {
                List<UndoPropertyInfo> Propeties = new List<UndoPropertyInfo>();

                List<string> oIgnoreList = new List<string>();
                if (eMode == EnumPropertyMode.DesignSettingsWithoutObject)
                {
                    oIgnoreList.Add("FrontSettings");
                    oIgnoreList.Add("BackSettings");
                }
                if (oDesignSettings == null)
                {
                    return Propeties;
                }
                DesignSettings oDesignSettingsClone = oDesignSettings.Clone() as DesignSettings;
                Type oDesignSettingsType = typeof(DesignSettings);
                // Reflection picks up every public property, so a property added to DesignSettings
                // is included without changes here.
                foreach (System.Reflection.PropertyInfo oProperty in oDesignSettingsType.GetProperties())
                {
                    if ((oIgnoreList.Count == 0 || !oIgnoreList.Contains(oProperty.Name)))
                    {
                        object oPropertyClone = oProperty.GetValue(oDesignSettingsClone, null);
                        Propeties.Add(new UndoPropertyInfo { DataType = oDesignSettingsType, PropertyName = oProperty.Name, PropertyObject = oPropertyClone });
                    }
                }

                return Propeties;
            }

            #endregion

            /// <summary>
            /// DesignSettings keeps the front and back object lists in the snapshot;
            /// DesignSettingsWithoutObject leaves them out.
            /// </summary>
            public enum EnumPropertyMode
            {
                DesignSettings,
                DesignSettingsWithoutObject,
            }
        }

        /// <summary>
        /// One property snapshot; HasUndoBufferRelativeSettings finds the FrontSettings entry by
        /// PropertyName.
        /// </summary>
        private class UndoPropertyInfo
        {
            public Type DataType { get; set; }
            public string PropertyName { get; set; }
            public object PropertyObject { get; set; }
        }
        #endregion
        #region ItemsChangedEventHandler

        public delegate void EditingObjectsEventHandler(object sender, EditObjectsEventArgs e);

        /// <summary>
        /// デザインの編集イベントデータ
        /// </summary>
        public class EditObjectsEventArgs : EventArgs
        {
            /// <summary>
            /// IsChangedSelectObject starts as true; handlers see false only if the code raising
            /// the event clears it.
            /// </summary>
            public EditObjectsEventArgs(bool bIsFrontSheet)
            {
                IsFrontSheet = bIsFrontSheet;
                IsChangedSelectObject = true;
            }

            public bool IsFrontSheet { get; set; }

            public bool IsChangedSelectObject { get; set; }
        }
        #endregion
        #endregion
    }
}
