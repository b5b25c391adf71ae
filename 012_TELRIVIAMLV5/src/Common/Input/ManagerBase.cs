/*
 * Manages the input settings of the open ML file: print operation, external file, ODBC, Excel and
 * display settings, plus the input objects and the links between them. Most getters read the
 * settings through CurrentInputSettings and return null or false while no file is open; static
 * variants do the same for an MLFile that is passed in. The dialog actions give a cloned copy of a
 * settings block to a dialog. On OK, in MLDesign and MLSort, they snapshot the old block into an
 * undo buffer item and then replace it. The instance also registers itself as Manager.Input, which
 * other code here calls through.
 */
namespace TELRIVIA.MLV5.Common.Input {
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Windows;
    using System.ComponentModel;
    using TELRIVIA.MLV5.Common.App;
    using TELRIVIA.MLV5.Common.UndoRedo;
    using Manager = TELRIVIA.MLV5.Manager;
    using TELRIVIA.MLV5.Common.UndoRedo.Data;
    using TELRIVIA.MLV5.Common.File;
    using TELRIVIA.MLV5.Common.File.Data;
    using TELRIVIA.MLV5.Common.Input.Data;
    using TELRIVIA.MLV5.Common.Input.UI.Dialog;
    using TELRIVIA.MLV5.Common.Variable;
    using TELRIVIA.MLV5.Common.Variable.Data;
    using ExcelDataReader;
    using System.Data;
    using InputSettings = TELRIVIA.MLV5.Common.Input.Data.InputSettings;

    public partial class ManagerBase : CommonManagerBase {
        #region Item

        /// <summary>
        /// Backing flag for IsDataEdited; this class only stores it and never sets or reads it on
        /// its own.
        /// </summary>
        protected bool m_bIsDataEdited;
        /// <summary>
        /// The input settings of the open file: those of Manager.File's MLFile, or null while no
        /// file is open.
        /// </summary>
        private InputSettings CurrentInputSettings { get { return (Manager.File == null || Manager.File.MLFile == null) ? null : Manager.File.MLFile.InputSettings; } }
        public event EventHandler InputObjectChanged;
        #endregion

        #region Constructor
        public ManagerBase()
            : base("Common/Input/String.xaml") {
            // Each construction overwrites the shared Manager.Input, so the most recently created
            // manager is the one that CheckInputObjectNameValid and other callers of Manager.Input
            // reach.
            Manager.Input = this;
        }
        #endregion

        #region Property
        /// <summary>
        /// Key passed with every undo buffer item created here, so undo and redo can route these
        /// items back to the input manager.
        /// </summary>
        public string TypeName { get { return @"UndoRedoTypeName_Input"; } }
        public bool HasInputSettings { get { return (CurrentInputSettings != null); } }
        /// <summary>
        /// True only when a file is open and its input settings hold at least one input object; an
        /// empty collection counts as no input object.
        /// </summary>
        public bool HasInputObject {
            get {
                if (CurrentInputSettings == null) { return false; }
                if (CurrentInputSettings.InputObjects.Count == 0) { return false; }
                return true;
            }
        }
        public bool CanSetPrintAction { get { return HasInputSettings; } }
        public bool CanSetExData { get { return HasInputSettings; } }
        public bool CanSetOdbc { get { return HasInputSettings; } }
        /// <summary>
        /// Fixed upper bounds of 100 entries for condition and sort lists; nothing in this class
        /// enforces them.
        /// </summary>
        public int MaxConditionItem { get { return 100; } }
        public int MaxSortItem { get { return 100; } }
        public bool IsDataEdited { get { return m_bIsDataEdited; } set { m_bIsDataEdited = value; } }
        /// <summary>
        /// The input settings a derived manager set for the file it works on; while none is set,
        /// those of the open file.
        /// </summary>
        protected InputSettings InputSettings { get { return m_oInputSettings ?? CurrentInputSettings; } set { m_oInputSettings = value; } }
        private InputSettings m_oInputSettings;
        /// <summary>
        /// Passed into every undo snapshot made here; derived managers override it to report
        /// whether input editing is active.
        /// </summary>
        protected virtual bool IsInputActive { get { return false; } }
        protected Stack<InputData.NotifyingInfo> NotifyingInputValueItems { get; set; }
        #endregion

        #region Initialize
        /// <summary>
        /// Nothing needs setting up, so it always succeeds with an empty error message.
        /// </summary>
        public override bool Initialize(out string sError) {
            sError = string.Empty;
            return true;
        }
        #endregion

        #region GetInputSettings
        public InputSettings GetInputSettings() {
            return CurrentInputSettings;
        }
        #endregion

        #region PrintOperationSettings
        public PrintOperationSettings GetPrintOperationSettings() {
            var oInputSettings = this.GetInputSettings();

            if (null == oInputSettings) {
                return null;
            }
            return oInputSettings.PrintOperationSettings;
        }

        /// <summary>
        /// Replaces the print operation settings of the open file, returning false only when no
        /// file is open. In MLPrint, a change to DetachPrintingInfo also attaches or detaches the
        /// separated sequence information. In MLDesign and MLSort the change is undoable.
        /// </summary>
        public bool SetPrintOperationSettings(PrintOperationSettings oPrintOperationSettings) {
            InputSettings oInputSettings = this.GetInputSettings();

            if (null == oInputSettings) {
                return false;
            }

            // The undo snapshot must be taken before the assignment below, or it would capture the
            // new settings instead of the ones being replaced. In MLPrint no undo item is made,
            // and oManagerUndo stays null.
            BufferItem oManagerUndo = null;
            if ((Manager.App.ApplicationType == EnumApplicationType.MLDesign) ||
                (Manager.App.ApplicationType == EnumApplicationType.MLSort)) {
                oManagerUndo = this.CreateBufferItem(this.TypeName, this.GetBaseString(@"UndoOperation.PrintOperationSettings"));
                oManagerUndo.SetBufferItems(this.TypeName, MyUndoRedoItem.CreateBufferItem(oInputSettings.PrintOperationSettings, this.IsInputActive));
            }

            // The old flag is saved because the assignment below replaces the object that holds
            // it. Comparing old and new values decides whether detach was switched off (true to
            // false) or on (false to true).
            bool bBackupDetachPrintingInfo = oInputSettings.PrintOperationSettings.PrintSettings.DetachPrintingInfo;
            oInputSettings.PrintOperationSettings = oPrintOperationSettings;

            if (Manager.App.ApplicationType == EnumApplicationType.MLPrint) {
                if (false == oPrintOperationSettings.PrintSettings.DetachPrintingInfo) {
                    if (bBackupDetachPrintingInfo) {
                        #region 分離シーケンス情報をもとに戻す。
                        try {
                            // Detach is being switched off: sequence settings are copied back from
                            // the cloned files into the live local variables, and then into the
                            // global ones.
                            if ((null != Manager.File.MLFile) && (null != Manager.File.ClonedMLFile)) {
                                // ローカル変数
                                foreach (VariableItem item in Manager.File.MLFile.Variables) {
                                    foreach (VariableItem item2 in Manager.File.ClonedMLFile.Variables) {
                                        // Variables are matched by name only, so every cloned
                                        // variable with the same name overwrites the live one's
                                        // SequenceSettings, and the last match wins.
                                        if (string.Equals(item.Name, item2.Name)) {
                                            item.SequenceSettings = item2.SequenceSettings;
                                        }
                                    }
                                }
                            }

                            // グローバル変数
                            if ((null != Manager.File.GlobalFile) && (null != Manager.File.ClonedGlobalMLFile)
                                && (true == Manager.File.MLFile.HasGlobalObject())) {
                                if (null != Manager.File.GlobalFile) {
                                    // Global variables are restored the same way, but only when
                                    // the local file uses a global object. The global file is then
                                    // written back to disk.
                                    foreach (VariableItem item in Manager.File.GlobalFile.Variables) {
                                        foreach (VariableItem item2 in Manager.File.ClonedGlobalMLFile.Variables) {
                                            if (string.Equals(item.Name, item2.Name)) {
                                                item.SequenceSettings = item2.SequenceSettings;
                                            }
                                        }
                                    }
                                    string sErrorMessage;
                                    // The global file path stored in the design settings is
                                    // resolved against the folder of the open file. A relative
                                    // path therefore follows the file's location.
                                    string sFilePath = LibString.GetRootedPathFromBaseFolder(Path.GetDirectoryName(Manager.File.FilePath), Manager.File.MLFile.DesignSettings.GlobalInformationFile);
                                    TELRIVIA.MLV5.Common.File.Library.SaveMLFile(sFilePath, Manager.File.GlobalFile, out sErrorMessage);
                                }
                            }
                        } catch (Exception) {
                        }

                        // Any failure while restoring or saving is swallowed above, so the
                        // detached settings file is still saved and then dropped. After this,
                        // MLFileSettings is null whatever happened earlier.
                        if (null != Manager.File.MLFileSettings) {
                            string sError;
                            Manager.File.MLFileSettings.Save(out sError, false);
                        }
                        Manager.File.MLFileSettings = null;
                        #endregion
                    }
                } else {
                    // Detach is being switched on: the detached printing info is loaded from the
                    // file path, along with the global file, and kept in MLFileSettings.
                    if ((false == bBackupDetachPrintingInfo) && (true == oPrintOperationSettings.PrintSettings.DetachPrintingInfo)) {
                        Manager.File.MLFileSettings = Manager.File.LoadDetachedPrintingInfo(Manager.File.MLFile, Manager.File.FilePath, Manager.File.GlobalFile);
                    }
                }
            }

            // In MLDesign the referenced files are reloaded before DesignChanged sees the undo
            // item, so the hook works with the new settings.
            if (Manager.App.ApplicationType == EnumApplicationType.MLDesign) {
                Manager.File.LoadReferFiles();
                this.DesignChanged(oManagerUndo);
            }

            // The undo item is registered last, after DesignChanged has had the chance to use it.
            if ((Manager.App.ApplicationType == EnumApplicationType.MLDesign) ||
                (Manager.App.ApplicationType == EnumApplicationType.MLSort)) {
                this.RegisterUndoBufferItem(oManagerUndo);
            }

            return true;
        }
        #endregion

        #region ExternalFileSettings
        public ExternalFileSettings GetExternalFileSettings() {
            InputSettings oInputSettings = this.GetInputSettings();
            if (null == oInputSettings) {
                return null;
            }
            return oInputSettings.ExternalFileSettings;
        }

        /// <summary>
        /// Static form for a given MLFile instead of the open one; a null file or one without input
        /// settings gives null.
        /// </summary>
        public static ExternalFileSettings GetExternalFileSettingsStatic(MLFile oMLFile) {
            InputSettings oInputSettings = oMLFile?.InputSettings;
            if (null == oInputSettings) {
                return null;
            }
            return oInputSettings.ExternalFileSettings;
        }

        public bool SetExternalFileSettings(ExternalFileSettings oExternalFileSettings) {
            InputSettings oInputSettings = this.GetInputSettings();

            if (null == oInputSettings) {
                return false;
            }

            oInputSettings.ExternalFileSettings = oExternalFileSettings;

            return true;
        }

        public static bool SetExternalFileSettingsStatic(ExternalFileSettings oExternalFileSettings, MLFile oMLFile) {
            InputSettings oInputSettings = oMLFile?.InputSettings;
            if (null == oInputSettings) {
                return false;
            }
            oInputSettings.ExternalFileSettings = oExternalFileSettings;

            return true;
        }
        #endregion

        #region OdbcSettings
        public OdbcSettings GetOdbcSettings() {
            InputSettings oInputSettings = this.GetInputSettings();

            if (null == oInputSettings) {
                return null;
            }

            return oInputSettings.OdbcSettings;
        }
        #endregion

        #region ExcelSettings
        public ExcelSettings GetExcelSettings() {
            InputSettings oInputSettings = this.GetInputSettings();

            if (null != oInputSettings) {
                return oInputSettings.ExcelSettings;
            }
            return null;
        }
        #endregion

        #region DisplaySettings
        public DisplaySettings GetDisplaySettings() {
            InputSettings oInputSettings = this.GetInputSettings();

            if (null == oInputSettings) {
                return null;
            }

            return oInputSettings.DisplaySettings;
        }
        #endregion

        #region DesignChanged
        public virtual EnumResult DesignChanged(BufferItem oUndo) {
            return EnumResult.OK;
        }
        #endregion

        #region GetInputObjects
        public ArrayOfInputObject GetInputObjects() {
            InputSettings oInputSettings = this.GetInputSettings();

            if (null == oInputSettings) {
                return null;
            }

            return oInputSettings.InputObjects;
        }

        static public ArrayOfInputObject GetInputObjectsStatic(MLFile oMLFile) {
            InputSettings oInputSettings = oMLFile?.InputSettings;

            if (null == oInputSettings) {
                return null;
            }

            return oInputSettings.InputObjects;
        }
        #endregion

        #region IsSpaceObjectName
        /// <summary>
        /// Returns true, with a validation message, only for a non-empty name made of spaces. Null
        /// or empty names return false with an empty message, so callers must reject those
        /// separately.
        /// </summary>
        public bool IsSpaceObjectName(string sName, out string sMessage) {
            sMessage = string.Empty;

            // The name is trimmed of half-width spaces first, then of full-width spaces (code
            // 12288, as noted). For example, "  " trims to "" and returns true, while "a " trims
            // to "a" and returns false.
            if (string.IsNullOrEmpty(sName)) {
                return false;
            }

            //半角・全角スペースのみ
            if (string.IsNullOrEmpty(sName.Trim(new char[] { ' ' }).Trim(new char[] { (char)/*全角空白コード*/12288 }))) {
                sMessage = GetBaseString(@"Validate.ObjectName.Invalid");
                return true;
            }
            return false;
        }
        #endregion

        #region CheckInputObjectNameValid
        /// <summary>
        /// Decides whether sNewName may be used for oMyObject. A name nobody uses is valid, and so
        /// is a name used only by oMyObject itself. It expects input settings to exist, since Where
        /// on a null collection throws ArgumentNullException.
        /// </summary>
        public bool CheckInputObjectNameValid(InputObject oMyObject, string sNewName, out string sMessage) {
            sMessage = string.Empty;

            // This query is lazy, so each Count() and each loop below scans the input objects
            // again.
            var oItems = this.GetInputObjects().Where((oItem) => {
                return (oItem.Name == sNewName);
            });


            if (0 == oItems.Count()) {
                return true;
            }

            // A single match is still valid when it is the object being renamed, so keeping an
            // unchanged name passes.
            if (1 == oItems.Count()) {
                var oLists = oItems.ToList<InputObject>();
                if ((1 == oLists.Count) && (oLists[0] != null) && (oMyObject != null)) {
                    if (true == oLists[0].Equals(oMyObject)) {
                        return true;
                    }
                }
            }
            sMessage = string.Format(Manager.Input.GetBaseString("Validate.ObjectName.Multiple"), sNewName);

            // For Input objects a duplicate is still allowed when every other holder of the name
            // is an Input with a different variable reference. The method then returns true, but
            // with an informational message.
            if ((oMyObject is Input) && (InputSetting.EnumInputObjectType.Input == oMyObject.InputObjectType)) {
                EnumVariableReference eVariableReferenceKey = EnumVariableReference.Local;
                foreach (InputObject oItem in oItems) {
                    if (InputSetting.EnumInputObjectType.Input != oItem.InputObjectType) {
                        return false;
                    }
                    if (!(oItem is Input)) {
                        return false;
                    }

                    // The same reference means a real clash and returns false. oMyObject clashes
                    // with itself here when it is also among the matches, because its reference
                    // equals its own.
                    if ((oItem as Input).VariableReference == (oMyObject as Input).VariableReference) {
                        return false;
                    }

                    eVariableReferenceKey = ((Input)oMyObject).VariableReference;
                }

                // For example, renaming a Local input to a name held only by a Global input
                // returns true, with the Reference message showing the display string of Local.
                sMessage = string.Format(Manager.Input.GetBaseString("Validate.ObjectName.Reference")
                                        , sNewName
                                        , TELRIVIA.MLV5.Common.Variable.DisplayStringAttributeVariable.GetEnumDisplayString(typeof(EnumVariableReference), eVariableReferenceKey));
                return true;

            }

            // Non-Input objects with a duplicate name fail with the Multiple message set above.
            return false;
        }
        #endregion

        #region Get***
        public List<Input> GetInputItems(EnumGetInputItemsMask eMask) {
            ArrayOfInputObject oArrayOfInputObject = this.GetInputObjects();

            if (null == oArrayOfInputObject) {
                return null;
            }

            return oArrayOfInputObject.GetInputItems(eMask);
        }

        public Input GetInputItem(EnumVariableReference eReference, VariableNumber oNumber) {
            ArrayOfInputObject oArrayOfInputObject = this.GetInputObjects();

            if (null == oArrayOfInputObject) {
                return null;
            }

            return oArrayOfInputObject.GetInputItem(eReference, oNumber);
        }

        public bool GetInputItem(string sObjectID, out Input oInput) {
            oInput = null;
            ArrayOfInputObject oArrayOfInputObject = this.GetInputObjects();

            if (null != oArrayOfInputObject) {
                oInput = oArrayOfInputObject.GetInputItem(sObjectID);
                if (null != oInput) {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Succeeds only when exactly one input is flagged as print number. With none, or with two
        /// or more, it returns false and oPrintNumber stays null.
        /// </summary>
        public bool GetPrintNumberItem(out Input oPrintNumber) {
            oPrintNumber = null;
            var oInputs = this.GetInputItems(EnumGetInputItemsMask.All);
            if ((null == oInputs) || (oInputs.Count < 1)) {
                return false;
            }
            var oPrintNumbers = oInputs.Where((oItem) => { return oItem.IsPrintNumber; });
            if ((null == oPrintNumbers) || (1 != oPrintNumbers.Count())) {
                return false;
            }
            oPrintNumber = oPrintNumbers.First();
            return true;
        }

        /// <summary>
        /// The list is created first, so callers get an empty list rather than null when there are
        /// no input settings.
        /// </summary>
        public bool GetInputItemNames(out List<string> oInputItemNames) {
            oInputItemNames = new List<string>();
            var oInputs = this.GetInputItems(EnumGetInputItemsMask.All);
            if (oInputs != null) {
                oInputItemNames = oInputs.Select((oItem) => { return oItem.Name; }).ToList();
            }
            return false;
        }

        /// <summary>
        /// Returns an empty string when no file is open or no input has that object ID.
        /// </summary>
        public string GetInputItemName(string sObjectID) {
            string sRet = string.Empty;

            ArrayOfInputObject oArrayOfInputObject = this.GetInputObjects();

            if (null != oArrayOfInputObject) {
                Input oInput = oArrayOfInputObject.GetInputItem(sObjectID);
                if (null != oInput) {
                    sRet = oInput.Name;
                }
            }

            return sRet;
        }
        #endregion

        #region Refresh***
        /// <summary>
        /// Rebuilds the external file settings from the current settings and the input objects,
        /// then stores the result. The result is OK only when input settings exist to store into.
        /// </summary>
        public EnumResult RefreshExternalFileSettings() {
            EnumResult eRet = EnumResult.Error;
            ExternalFileSettings oNewAccessSettings;

            Library.RefreshExternalFileSettings(this.GetExternalFileSettings(), this.GetInputObjects(), out oNewAccessSettings);

            if (this.SetExternalFileSettings(oNewAccessSettings)) {
                eRet = EnumResult.OK;
            }

            return eRet;
        }

        /// <summary>
        /// Static form of the refresh for a given MLFile; a null file gives Error because the set
        /// step fails.
        /// </summary>
        static public EnumResult RefreshExternalFileSettingsStatic(MLFile oMLFile) {
            EnumResult eRet = EnumResult.Error;
            ExternalFileSettings oNewAccessSettings;
            Library.RefreshExternalFileSettings(GetExternalFileSettingsStatic(oMLFile), GetInputObjectsStatic(oMLFile), out oNewAccessSettings);

            if (SetExternalFileSettingsStatic(oNewAccessSettings, oMLFile)) {
                eRet = EnumResult.OK;
            }

            return eRet;
        }
        #endregion

        #region Action
        /// <summary>
        /// Shows the print action dialog for the current application type and applies the result
        /// through SetPrintOperationSettings. It expects input settings to be present, which
        /// CanSetPrintAction reports; otherwise the Clone call would receive null.
        /// </summary>
        public virtual EnumResult SetPrintAction() {
            EnumSetPrintActionType eType = EnumSetPrintActionType.MLDesign;
            if (Manager.App.ApplicationType == EnumApplicationType.MLSort) {
                eType = EnumSetPrintActionType.MLSort;
            }

            // The dialog edits a clone, so Cancel leaves the live settings untouched.
            PrintOperationSettings oPrintOperationSetting = this.GetPrintOperationSettings().Clone() as PrintOperationSettings;
            if (eType == EnumSetPrintActionType.MLDesign) {
                // In MLDesign, IsMultiple is taken from the design's multiple settings, so the
                // dialog reflects the current design rather than the stored value.
                oPrintOperationSetting.IsMultiple = Manager.File.MLFile.DesignSettings.MultipleSettings.IsMultiple;
            }

            SetPrintAction oSetPrintAction = new SetPrintAction(eType) {
                DataContext = oPrintOperationSetting
            };

            EnumResult eRet = oSetPrintAction.ShowDialog();

            // Error is returned when the dialog said OK but the settings could not be stored.
            if ((eRet == EnumResult.OK) && (oSetPrintAction.DataContext is PrintOperationSettings)) {
                if (false == this.SetPrintOperationSettings(oSetPrintAction.DataContext as PrintOperationSettings)) {
                    eRet = EnumResult.Error;
                }
            }

            return eRet;
        }

        /// <summary>
        /// Refreshes the external file settings against the input objects before showing them. If
        /// the refresh fails, no dialog opens and Error is returned.
        /// </summary>
        public virtual EnumResult SetFileFormat() {
            EnumResult eRet = EnumResult.Error;

            if (EnumResult.OK == this.RefreshExternalFileSettings()) {
                SetExData oSetExData = new SetExData() {
                    DataContext = this.GetExternalFileSettings().Clone()
                };

                eRet = oSetExData.ShowDialog();

                if ((eRet == EnumResult.OK) && (oSetExData.DataContext is ExternalFileSettings)) {
                    if ((Manager.App.ApplicationType == EnumApplicationType.MLDesign) ||
                        (Manager.App.ApplicationType == EnumApplicationType.MLSort)) {
                        // The snapshot is taken and registered before replacement, because
                        // GetExternalFileSettings still returns the old settings at this point.
                        BufferItem oManagerUndo = this.CreateBufferItem(this.TypeName, this.GetBaseString(@"UndoOperation.ExternalFileSettings"));
                        oManagerUndo.SetBufferItems(this.TypeName, MyUndoRedoItem.CreateBufferItem(this.GetExternalFileSettings(), this.IsInputActive));
                        this.RegisterUndoBufferItem(oManagerUndo);
                    }

                    if (false == this.SetExternalFileSettings(oSetExData.DataContext as ExternalFileSettings)) {
                        eRet = EnumResult.Error;
                    }
                }
            }

            return eRet;
        }

        /// <summary>
        /// Uses the protected InputSettings, so a derived manager's own settings are edited when
        /// set; otherwise those of the open file are.
        /// </summary>
        public virtual EnumResult SetOdbc() {
            SetODBC oSetODBC = new SetODBC(this.InputSettings.OdbcSettings.Clone() as OdbcSettings
                                            , this.InputSettings.InputObjects);

            EnumResult eRet = oSetODBC.ShowDialog();

            if (eRet == EnumResult.OK) {
                if ((Manager.App.ApplicationType == EnumApplicationType.MLDesign) ||
                    (Manager.App.ApplicationType == EnumApplicationType.MLSort)) {
                    BufferItem oManagerUndo = this.CreateBufferItem(this.TypeName, this.GetBaseString(@"UndoOperation.OdbcSettings"));
                    oManagerUndo.SetBufferItems(this.TypeName, MyUndoRedoItem.CreateBufferItem(this.InputSettings.OdbcSettings, this.IsInputActive));
                    this.RegisterUndoBufferItem(oManagerUndo);
                }

                // The dialog's DataContext holds the edited copy that replaces the live ODBC
                // settings, after the undo snapshot of the old ones.
                this.InputSettings.OdbcSettings = oSetODBC.DataContext as OdbcSettings;
            }

            return eRet;
        }

        /// <summary>
        /// Same flow as SetOdbc, but for the Excel settings: a clone goes into the dialog, an undo
        /// snapshot is taken in MLDesign and MLSort, and the result is assigned on OK.
        /// </summary>
        public virtual EnumResult SetExcel() {
            var oSetExcel = new SetExcel(this.InputSettings.ExcelSettings.Clone() as ExcelSettings
                                               , this.InputSettings.InputObjects);

            EnumResult eRet = oSetExcel.ShowDialog();

            if (eRet == EnumResult.OK) {
                if ((Manager.App.ApplicationType == EnumApplicationType.MLDesign) ||
                    (Manager.App.ApplicationType == EnumApplicationType.MLSort)) {
                    BufferItem oManagerUndo = this.CreateBufferItem(this.TypeName, this.GetBaseString(@"UndoOperation.ExcelSettings"));
                    oManagerUndo.SetBufferItems(this.TypeName, MyUndoRedoItem.CreateBufferItem(this.InputSettings.ExcelSettings, this.IsInputActive));
                    this.RegisterUndoBufferItem(oManagerUndo);
                }

                this.InputSettings.ExcelSettings = oSetExcel.DataContext as ExcelSettings;
            }

            return eRet;
        }
        #endregion

        #region UpdateVariableSetting
        /// <summary>
        /// Passes the local variables, the global file path and the global variables on to the
        /// input objects, which apply them to their variable settings.
        /// </summary>
        public void UpdateVariableSetting(ArrayOfVariable oLocal, string sGlobalFilePath, ArrayOfVariable oGlobal) {
            this.InputSettings.InputObjects.UpdateVariableSetting(oLocal, sGlobalFilePath, oGlobal);
        }
        #endregion

        #region InputValueNotifiedItems
        /// <summary>
        /// Builds reverse notification links: each input's InputValueNotifiedItems lists the inputs
        /// that must update when its value changes, keyed by the dependent input's InputOrder.
        /// </summary>
        public void CreateInputValueNotifiedItems() {

            var oNumbers = this.GetInputItems(EnumGetInputItemsMask.All);

            if ((null == oNumbers) || (oNumbers.Count < 1)) {
                return;
            }

            // All lists are reset in a separate pass first. Resetting inside the main loop would
            // erase links that earlier inputs had already added to later ones.
            foreach (Input oItem in oNumbers) {
                oItem.InputValueNotifiedItems = new SortedList<int, InputData.NotifyingInfo>();
            }

            foreach (Input oInput in oNumbers) {
                if (null != oInput) {
                    EnumNotifyingTargetType eType;
                    // A table-display input that converts through another object must be notified
                    // by that object. If the target object ID is not found, the input is skipped.
                    if ((oInput.TableDisplaySettings.IsTableDisplay) && (oInput.TableDisplaySettings.IsConverKey)
                        && (!string.IsNullOrEmpty(oInput.TableDisplaySettings.ConvertObjectID))) {

                        Input oTargetInput;
                        if (!this.GetInputItem(oInput.TableDisplaySettings.ConvertObjectID, out oTargetInput)) {
                            continue;
                        }

                        // Inputs with a variable table only refresh their display (EditDisplay);
                        // the others take over the value (InputValue).
                        if (oInput.HasVariableTable) {
                            eType = EnumNotifyingTargetType.EditDisplay;
                        } else {
                            eType = EnumNotifyingTargetType.InputValue;
                        }

                        // If this input is already notified by the target with the same type, no
                        // reverse link is added, which keeps two inputs from notifying each other
                        // in a loop.
                        var oTmpItems = oInput.InputValueNotifiedItems
                                            .Where(oItem => (oItem.Value.TargetObjectID == oInput.TableDisplaySettings.ConvertObjectID)
                                            && (oItem.Value.TargetType == eType));
                        if ((null != oTmpItems) && (oTmpItems.Count() > 0)) {
                            continue;
                        }
                        // For example, input A with InputOrder 3 converting through B adds key 3
                        // to B's list, naming A. SortedList.Add throws ArgumentException if
                        // another dependent with the same InputOrder is already in that list.
                        oTargetInput.InputValueNotifiedItems.Add(oInput.InputOrder, new InputData.NotifyingInfo(oInput.ObjectID, eType));
                    }

                    // A print number input that uses its settings depends on every input named as
                    // a VARIABLE token in its operators, and each of those inputs gets an
                    // EditDisplay link to it.
                    if ((oInput.IsPrintNumber) && (oInput.IsUsingPrintNumberSettings)) {
                        foreach (MLCalculateOperator item in oInput.PrintNumberSettings.Operators) {
                            if ((item.TokenClass == EnumTokenClass.VARIABLE) && (item.Key is string)) {
                                Input oKeyInput;
                                if (this.GetInputItem(item.Key as string, out oKeyInput)) {
                                    eType = EnumNotifyingTargetType.EditDisplay;

                                    // An existing link to this print number input is not added
                                    // again, so an operator that names the same input twice adds
                                    // only one entry.
                                    var oTmpItems = oKeyInput.InputValueNotifiedItems
                                            .Where(oItem => (oItem.Value.TargetObjectID == oInput.ObjectID));
                                    if ((null == oTmpItems) || (oTmpItems.Count() <= 0)) {
                                        oKeyInput.InputValueNotifiedItems.Add(oInput.InputOrder, new InputData.NotifyingInfo(oInput.ObjectID, eType));
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        #endregion

        #region ExcelConnection
        /// <summary>
        /// Reads a whole workbook with ExcelDataReader. ExcelReaderFactory.CreateReader detects the
        /// file format, and AsDataSet returns one DataTable per sheet. Null, empty or
        /// whitespace-only names throw ArgumentNullException.
        /// </summary>
        public DataSet LoadExcelDataSet(string sFileName) {
            if (string.IsNullOrWhiteSpace(sFileName)) {
                throw new ArgumentNullException("sFileName");
            }

            // FileShare.ReadWrite lets the file be read even while another program has it open for
            // writing.
            using (FileStream stream = File.Open(sFileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)) {

                using (IExcelDataReader excelReader = ExcelReaderFactory.CreateReader(stream)) {
                    // The DataSet is fully built before the return, so the reader and the stream
                    // can be disposed as the using blocks exit.
                    return excelReader.AsDataSet();
                }
            }
        }
        #endregion

        #region LoadPageInfoFile
        public void LoadPageInfoFile(string sPageInfoFolder, int nPageNumber, SortedList<string, InputData.FieldInfo> oFieldInfos, out InputData.PageInfo oPageInfo) {
            // The cast to BackgroundWorker fixes which overload receives the null, so this call
            // runs with no worker passed.
            LoadPageInfoFile((BackgroundWorker)null, sPageInfoFolder, nPageNumber, oFieldInfos, out oPageInfo);
        }
        #endregion
    }
}
