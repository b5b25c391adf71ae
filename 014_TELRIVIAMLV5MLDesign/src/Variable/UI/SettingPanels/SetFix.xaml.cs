/*
 * Edits the fixed data of a variable through a panel bound to a VariableItem via its DataContext.
 * When the DataContext changes, the panel makes sure FixSettings exists and sets the text box's
 * maximum length from the data type. Each text edit is validated for its type and refreshes a
 * byte-length label. The Updating and Updated handlers bracket every change with an undo backup
 * and commit, and changing the type radio buttons also resets the limit and revalidates.
 * ShowMessageBox returns true when an input problem was shown.
 */
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Validation;
using DevExpress.XtraEditors.DXErrorProvider;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;
using TELRIVIA.MLV5.Controls;
using System;
using System.Windows;
using System.Windows.Controls;

// 變數設定視窗右側
namespace TELRIVIA.MLV5.MLDesign.Variable.UI.SettingPanels {
    using Manager = TELRIVIA.MLV5.MLDesign.Manager;
    /// <summary>
    /// 固定資料
    /// </summary>
    public partial class SetFix : LingualUserControl {
        #region 靜態資料區
        private class Const {
            public Const() { }

            public struct ResourceKeys {
                public struct ItemName {
                    public const string FixData = "ItemName.FixData";
                }
                public struct MessageBoxText {
                    public const string W_HexStringEven = "MessageBoxText.W_HexStringEven";
                }
            }

            public struct MaxLength {
                public const int Char = 1024;
                /// <summary>
                /// Hex allows twice the Char limit because two hex characters form one byte, so
                /// both types allow 1024 units of data.
                /// </summary>
                public const int Hex = 2048;
            }
        }
        #endregion

        public SetFix() {
            InitializeComponent();
        }

        #region private void UserControl_DataContextChanged 設定至控制項
        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e) {
            try {
                if (MyData == null) return;
                // An empty FixSettings is created here so the later handlers can read DataType and
                // FixedData from it.
                if (MyData.FixSettings == null) MyData.FixSettings = new FixSettings();
                if (MyData.FixSettings.DataType == EnumFixedDataType.Char) txtData.MaxLength = Const.MaxLength.Char;
                else txtData.MaxLength = Const.MaxLength.Hex;
            } catch (Exception ex) { HandleException(ex); }
        }
        #endregion

        #region MyData:資料繫結的變數設定
        private VariableItem MyData {
            get { return DataContext as VariableItem; }
        }
        #endregion

        /// <summary>
        /// Returns true once a warning has been shown, and false when the input is accepted. The
        /// text box's own validation message is checked first, then the even-length rule for Hex:
        /// "ABC" has length 3, so it warns and moves focus back to the text box.
        /// </summary>
        public bool ShowMessageBox() {
            if (this.txtData.ShowMessageBox()) return true;

            // 檢查「十六進位字串」輸入是否為奇數位
            if (MyData.FixSettings.DataType == EnumFixedDataType.Hex && MyData.FixSettings.FixedData.Length % 2 != 0) {
                MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_HexStringEven), MessageBoxButton.OK);
                this.txtData.Focus();
                return true;
            }
            return false;
        }

        #region 欄位檢查相關
        private void ShowLength() {
            if (MyData == null || MyData.FixSettings == null) return;
            
            int intLength = 0;
            if (this.txtData.EditValue != null) {
                // The length is counted by MLEncoding.LenB under the file's code page name rather
                // than by string length.
                var mle = new MLEncoding(Manager.File.CodePageName);
                intLength = mle.LenB(this.txtData.EditValue.ToString());
            }
            // 兩字元為一位數，所以顯示上的長度要除以2
            if (MyData.FixSettings.DataType == EnumFixedDataType.Hex) intLength /= 2;
            // The shown maximum is the fixed 1024, which matches the Char limit and half the Hex
            // limit. For example, Hex text "0A1B" gives 4, which is halved to 2 and shown as 2 of
            // 1024.
            lblCurrentData.Content = string.Format(GetString("CurrentData.Content"), intLength, 1024);
        }

        private void txtData_Validate(object sender, ValidationEventArgs e) {
            try {
                if (MyData == null || MyData.FixSettings == null) return;
                
                if (MyData.FixSettings.DataType == EnumFixedDataType.Char) {
                    // The Char and Hex branches differ only in the validate type passed. Any
                    // result other than OK marks the value invalid as a warning with the returned
                    // message.
                    if (LibUI.ValidateString(e.Value, true, 1,
                        this.txtData.MaxLength, EnumValidateType.None, GetString(Const.ResourceKeys.ItemName.FixData), out string errorContent) != EnumValidateResult.OK) {
                        e.IsValid = false;
                        e.SetError(errorContent, ErrorType.Warning);
                        return;
                    }
                }
                else {
                    if (LibUI.ValidateString(e.Value, true, 1,
                        this.txtData.MaxLength, EnumValidateType.Hex, GetString(Const.ResourceKeys.ItemName.FixData), out string errorContent) != EnumValidateResult.OK) {
                        e.IsValid = false;
                        e.SetError(errorContent, ErrorType.Warning);
                        return;
                    }
                }
                e.IsValid = true;
            } catch (Exception ex) { HandleException(ex); }
        }

        private void txtData_EditValueChanged(object sender, EditValueChangedEventArgs e) {
            ShowLength();
        }
        #endregion

        #region 底層設計的Bring儲存欄位邏輯
        private void Updating(object sender, EventArgs e) {
            // The backup taken before the change lets Commit in Updated record the change as one
            // undo step.
            DialogUndoRedoManager.Backup(this);
        }

        private void Updated(object sender, EventArgs e) {
            // Only the type radio buttons reset the limit and revalidate the current text.
            // Switching from Hex to Char lowers the limit from 2048 to 1024, so text that passed
            // before may now fail.
            if (sender.Equals(rdoString) || sender.Equals(rdoBinary)) {
                if (MyData.FixSettings.DataType == EnumFixedDataType.Char) txtData.MaxLength = Const.MaxLength.Char;
                else txtData.MaxLength = Const.MaxLength.Hex;
                txtData.DoValidate();
            }
            this.ShowLength();
            // The variable's length is recomputed after every update, before the undo step is
            // committed.
            Manager.Variable.SetEditVariableLength(this);
            DialogUndoRedoManager.Commit(this);
        }
        #endregion
    }
}
