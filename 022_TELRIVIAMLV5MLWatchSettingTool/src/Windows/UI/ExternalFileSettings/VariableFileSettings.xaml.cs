/*
 * Hosts the editors for a variable-data file's settings, which are file format, separator,
 * skip-first-line, quote handling and encoding, and binds them to a settings object held as the
 * control's DataContext. The constructor sets that object, builds the controls, fills in label
 * texts and length limits, and then assigns the option lists as dependency properties. Each
 * editor's Validate handler calls a DataMLFileSettings check. Only on failure, or when an
 * exception is caught, does it write a warning into the event arguments. The separator and quote
 * checks read other fields of the shared settings object, so the Updated handlers re-run dependent
 * editors' checks, and ShowInvalidMessage lets a caller find and focus the first editor still in
 * error.
 */
using System;
using System.Windows.Markup;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using DevExpress.Xpf.Editors.Validation;
using DevExpress.Xpf.Editors;
using DevExpress.XtraEditors.DXErrorProvider;

using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.MLWatchLibrary.Application.Data;
using TELRIVIA.MLV5.MLWatchLibrary.Incident;

using DataVariableFileSettings = TELRIVIA.MLV5.Common.Input.Data.VariableFileSettings;

namespace TELRIVIA.MLV5.MLWatchSettingTool.Windows.UI.ExternalFileSettings
{
    /// <summary>
    /// 可変データ設定制御
    /// </summary>
    public partial class VariableFileSettings : UserControl
    {
        #region DependencyProperty
        /// <summary>検索対象ファイル指定形式リストの依存関係プロパティ</summary>
        private static readonly DependencyProperty FileFormatItemsProperty =
            DependencyProperty.Register("FileFormatItems", typeof(List<ComboBoxEditItem>), typeof(VariableFileSettings));
        /// <summary>
        /// 引用符の制御文字リストの依存関係プロパティ
        /// </summary>
        private static readonly DependencyProperty QuateMarkItemsProperty =
            DependencyProperty.Register("QuateMarkItems", typeof(List<string>), typeof(VariableFileSettings));
        /// <summary>
        /// エンコードリストの依存関係プロパティ
        /// </summary>
        private static readonly DependencyProperty EncodingTypeItemsProperty =
            DependencyProperty.Register("EncodingTypeItems", typeof(List<ComboBoxEditItem>), typeof(VariableFileSettings));
        #endregion

        #region AppProperty

        /// <summary>データ本体アクセサ</summary>
        private DataVariableFileSettings MyData
        {
            // The settings object is kept only in DataContext, so the XAML bindings and this
            // accessor refer to the same instance.
            set { this.DataContext = value; }

            // Yields null when DataContext is unset or of another type; every handler below
            // returns early in that case.
            get { return DataContext as DataVariableFileSettings; }
        }
        /// <summary>
        /// 検索対象ファイル指定形式リスト
        /// </summary>
        private List<ComboBoxEditItem> FileFormatItems
        {
            // Stored in a dependency property, so a binding to FileFormatItems is notified when
            // the list is assigned after InitializeComponent.
            set { SetValue(FileFormatItemsProperty, value); }

            // Returns null until CreateFileFormatItems has run; the Where call in
            // DrpFileFormat_Validate would then throw, and that handler turns the exception into a
            // warning.
            get { return GetValue(FileFormatItemsProperty) as List<ComboBoxEditItem>; }
        }
        /// <summary>
        /// 引用符の制御文字リスト
        /// </summary>
        private List<string> QuateMarkItems
        {
            set { SetValue(QuateMarkItemsProperty, value); }

            get { return GetValue(QuateMarkItemsProperty) as List<string>; }
        }
        /// <summary>
        /// エンコードリスト
        /// </summary>
        private List<ComboBoxEditItem> EncodingTypeItems
        {
            set { SetValue(EncodingTypeItemsProperty, value); }

            // Returns null until CreateEncodingTypeItems has run, with the same effect on
            // DrpEncodingType_Validate as FileFormatItems has on the format check.
            get { return GetValue(EncodingTypeItemsProperty) as List<ComboBoxEditItem>; }
        }

        #endregion

        #region AppMethod

        /// <summary>
        /// 可変データ設定制御クラスインスタンス初期化
        /// </summary>
        /// <param name="Settings">表示する可変データ設定</param>
        public VariableFileSettings(DataVariableFileSettings Settings)
        {
            // DataContext is set before InitializeComponent, so bindings created while the XAML
            // loads already have the settings object as their source.
            this.MyData = Settings;

            // The steps below use named elements that are assigned by this call; moving them above
            // it would dereference null fields.
            InitializeComponent();

            // UIに文言を設定する
            this.SetUiString();

            // 入力規制をセット
            this.SetEditorLimit();

            // 検索対象ファイル指定形式リストをセット
            this.CreateFileFormatItems();

            // 引用符の制御文字リストをセット
            this.CreateQuateMarkItems();

            // エンコードリストをセット
            this.CreateEncodingTypeItems();
        }
        
        /// <summary>
        /// すべての入力項目でバリエーションチェックを行います
        /// </summary>
        /// <returns>入力項目をチェックし、バリエーションエラーが起きていたらtrue、起きていなければfalse</returns>
        public bool ShowInvalidMessage()
        {
            // 検索対象ファイル指定形式をチェック
            if (this.DrpFileFormat.ShowMessageBox())
            {
                // Editors are checked in screen order and the method stops at the first failure.
                // For example, if both the separator and the encoding are invalid, focus goes to
                // the separator, true is returned, and the encoding editor is not checked in this
                // call.
                this.DrpFileFormat.Focus();
                return true;
            }

            // 区切り文字をチェック
            if (this.TxtSeparator.ShowMessageBox())
            {
                this.TxtSeparator.Focus();
                return true;
            }

            // 引用符をチェック
            if (this.CmbQuateMark.ShowMessageBox())
            {
                this.CmbQuateMark.Focus();
                return true;
            }

            // エンコードタイプをチェック
            if (this.DrpEncodingType.ShowMessageBox())
            {
                this.DrpEncodingType.Focus();
                return true;
            }

            // Reached only when none of the four editors reports a problem.
            return false;
        }

        /// <summary>
        /// UIに文言を設定する
        /// </summary>
        private void SetUiString()
        {
            // ファイル形式と区切り文字
            this.GrpFileFormat.Header = VariableFileSettingsString.FileFormatGroupHeader;
            // Texts come from the generated resource class, so they follow its Culture setting or,
            // when that is null, the current UI culture at the time the constructor runs.
            this.LblFileFormat.Content = VariableFileSettingsString.FileFormatLable;
            this.LblSeparator.Content = VariableFileSettingsString.SeparatorLabel;
            this.ChkIsSkipFirstLine.Content = VariableFileSettingsString.IsSkipFirstLineCheckBox;
            // 引用符
            this.GrpQuateMark.Header = VariableFileSettingsString.QuateMarkGroupHeader;
            this.LblRemoveQuateMark.Content = VariableFileSettingsString.RemoveQuateMarkLabel;
            this.ChkRemoveQuateMark.Content = VariableFileSettingsString.IsRemoveQuateMarkCheckBox;
            this.LblQuateMark.Content = VariableFileSettingsString.RemoveQuateMarkLabel;
            // エンコードタイプ
            this.GrpEncodingType.Header = VariableFileSettingsString.EncodingTypeGroupHeader;
            this.LblEncodingType.Content = VariableFileSettingsString.EncodingTypeLabel;
        }

        /// <summary>
        /// 入力規制をセット
        /// </summary>
        private void SetEditorLimit()
        {
            // 区切り文字の制御文字上限
            TxtSeparator.MaxLength = DataMLFileSettings.VariableFileSeparatorMaxLength;
            // 引用符の制御文字上限
            CmbQuateMark.MaxLength = DataMLFileSettings.VariableFileSeparatorMaxLength;

        }

        /// <summary>
        /// 検索対象ファイル指定形式リストをセット
        /// </summary>
        private void CreateFileFormatItems()
        {
            // Each Tag holds the enum value the combo box gives (ValueMember) and the validator
            // receives, and Content is the localized text the user sees.
            this.FileFormatItems = new List<ComboBoxEditItem>();
            // The order of the Add calls sets the order of the items for any editor bound to this
            // list: Csv, Txt, Prn, Other.
            this.FileFormatItems.Add(new ComboBoxEditItem()
            {
                Content = VariableFileSettingsString.FileFormatDropDownListCsv,
                Tag = EnumVariableFileFormat.Csv,
            });

            this.FileFormatItems.Add(new ComboBoxEditItem()
            {
                Content = VariableFileSettingsString.FileFormatDropDownListTxt,
                Tag = EnumVariableFileFormat.Txt,
            });

            this.FileFormatItems.Add(new ComboBoxEditItem()
            {
                Content = VariableFileSettingsString.FileFormatDropDownListPrn,
                Tag = EnumVariableFileFormat.Prn,
            });
            this.FileFormatItems.Add(new ComboBoxEditItem()
            {
                Content = VariableFileSettingsString.FileFormatDropDownListOther,
                Tag = EnumVariableFileFormat.Other,
            });
        }

        /// <summary>
        /// 引用符の制御文字リストをセット
        /// </summary>
        private void CreateQuateMarkItems()
        {
            // Offers two fixed choices, the double quote and the single quote, as plain strings
            // with no separate tag value.
            this.QuateMarkItems = new List<string>();
            this.QuateMarkItems.Add("\"");
            this.QuateMarkItems.Add("'");
        }

        /// <summary>
        /// エンコードリストをセット
        /// </summary>
        private void CreateEncodingTypeItems()
        {
            // Tags hold the EnumEncodingType values passed to the encoding validator, in the same
            // way as the file formats.
            this.EncodingTypeItems = new List<ComboBoxEditItem>();
            // The Tags are EnumEncodingType values; DrpEncodingType_Validate matches e.Value
            // against them. The Add order, ANSI, Unicode, UTF_8, is the display order.
            this.EncodingTypeItems.Add(new ComboBoxEditItem()
            {
                Content = VariableFileSettingsString.EncodingTypeDropDownListAnsi,
                Tag = EnumEncodingType.ANSI,
            });

            this.EncodingTypeItems.Add(new ComboBoxEditItem()
            {
                Content = VariableFileSettingsString.EncodingTypeDropDownListUnicode,
                Tag = EnumEncodingType.Unicode,
            });

            this.EncodingTypeItems.Add(new ComboBoxEditItem()
            {
                Content = VariableFileSettingsString.EncodingTypeDropDownListUtf8,
                Tag = EnumEncodingType.UTF_8,
            });
        }

        #endregion

        #region UIEventMethod


        /// <summary>
        /// 検索対象ファイル指定形式のバリエーションチェック
        /// </summary>
        /// <param name="sender">ユーザーコントロール</param>
        /// <param name="e">イベント引数</param>
        private void DrpFileFormat_Validate(object sender, ValidationEventArgs e)
        {
            // Status starts true and becomes false only on a failed check or an exception. The
            // finally block writes to e only in that case, so a passing check leaves e unchanged.
            bool Status = true;
            // This handler reports every failure as a warning.
            ErrorType ErrType = ErrorType.Warning;
            string InvalidMessage = string.Empty;

            // An early return inside try still runs the finally block, where Status is still true,
            // so a missing settings object or a null value passes without an error.
            try
            {
                if (this.MyData == null)
                {
                    return;
                }
                
                if (e.Value == null)
                {
                    return;
                }

                // 検索対象ファイル指定形式を取得
                EnumVariableFileFormat TargetFileFormat = (EnumVariableFileFormat)999;
                // Equals(object, object) compares the boxed Tag with e.Value by value. A value of
                // Txt matches the second item, so TargetFileFormat becomes Txt. A value of another
                // type, or one not in the list, matches nothing, and the value assigned just above
                // is passed to the check.
                IEnumerable<EnumVariableFileFormat> Items
                    = this.FileFormatItems.Where(oItem => Equals(oItem.Tag, e.Value))
                                          .Select(oItem => (EnumVariableFileFormat)oItem.Tag);
                if (Items != null)
                {
                    // Count() and First() each enumerate the deferred query, so the Where filter
                    // runs again for First.
                    if (Items.Count() > 0)
                    {
                        TargetFileFormat = Items.First();
                    }
                }

                // チェック
                List<string> listErrorMsg;
                // listErrorMsg receives the check's messages, and InvalidMessageFormat.Conbine
                // turns them into the single text shown as ErrorContent.
                if (!DataMLFileSettings.DoValidateVariableFileSettingsFileFormat(EnumExternalFileType.Variable, TargetFileFormat, out listErrorMsg))
                {
                    Status = false;
                    InvalidMessage = InvalidMessageFormat.Conbine(listErrorMsg);
                }
            }
            catch (Exception ex)
            {
                // An exception from the lookup or the check becomes a validation warning that
                // carries the exception message, instead of propagating to the editor.
                Status = false;
                InvalidMessage = ex.Message;
            }
            finally
            {
                // エラー時はバリエーション結果を設定します
                if (!Status)
                {
                    e.IsValid = Status;
                    e.ErrorType = ErrType;
                    e.ErrorContent = InvalidMessage;
                }
            }
        }

        /// <summary>
        /// 検索対象ファイル指定形式変更時のイベント
        /// </summary>
        /// <param name="sender">ユーザーコントロール</param>
        /// <param name="e">イベント引数</param>
        private void DrpFileFormat_Updated(object sender, EventArgs e)
        {
            // Without a settings object, or before the control has loaded, a format change does
            // not trigger checks on other editors.
            if (this.MyData == null)
            {
                return;
            }

            // The separator and quote validators read MyData.FileFormat rather than the drop-down,
            // so both editors are re-validated after a format change to refresh their error state.
            if (!this.IsLoaded)
            {
                return;
            }

            // 区切り文字をバリエーションチェック
            this.TxtSeparator.DoValidate();

            // 引用符をバリエーションチェック
            this.CmbQuateMark.DoValidate();
        }

        /// <summary>
        /// 区切り文字のバリエーションチェック
        /// </summary>
        /// <param name="sender">ユーザーコントロール</param>
        /// <param name="e">イベント引数</param>
        private void TxtSeparatorValidate(object sender, ValidationEventArgs e)
        {
            // Uses the same pattern as DrpFileFormat_Validate: only a failure changes e, and a
            // missing settings object passes.
            bool Status = true;
            ErrorType ErrType = ErrorType.Warning;
            string InvalidMessage = string.Empty;

            try
            {
                if (this.MyData == null)
                {
                    return;
                }

                // 入力値の取得
                string Value = e.Value as string;

                // チェック
                List<string> listErrorMsg;
                // The format is read from the bound settings object, not from the drop-down. If
                // e.Value is not a string, the check receives null as the separator.
                if (!DataMLFileSettings.DoValidateVariableFileSettingsSeparator(EnumExternalFileType.Variable, this.MyData.FileFormat, Value, out listErrorMsg))
                {
                    Status = false;
                    InvalidMessage = InvalidMessageFormat.Conbine(listErrorMsg);
                }
            }
            catch (Exception ex)
            {
                Status = false;
                InvalidMessage = ex.Message;
            }
            finally
            {
                // エラー時はバリエーション結果を設定します
                if (!Status)
                {
                    e.IsValid = Status;
                    e.ErrorType = ErrType;
                    e.ErrorContent = InvalidMessage;
                }
            }
        }

        /// <summary>
        /// 区切り文字変更時のイベント
        /// </summary>
        /// <param name="sender">ユーザーコントロール</param>
        /// <param name="e">イベント引数</param>
        private void TxtSeparator_Updated(object sender, EventArgs e)
        {
            // Returns early without a settings object or before the control has loaded, like the
            // other Updated handlers.
            if (this.MyData == null)
            {
                return;
            }

            // The quote check reads MyData.Separator, so after a separator change the quote editor
            // is re-validated.
            if (!this.IsLoaded)
            {
                return;
            }

            // 引用符をバリエーションチェック
            this.CmbQuateMark.DoValidate();
        }

        /// <summary>
        /// 引用符を除去するかどうか変更時のイベント
        /// </summary>
        /// <param name="sender">ユーザーコントロール</param>
        /// <param name="e">イベント引数</param>
        private void ChkRemoveQuateMark_Updated(object sender, EventArgs e)
        {
            if (this.MyData == null)
            {
                return;
            }

            // The quote check reads MyData.IsRemoveQuateMark, so toggling the checkbox re-runs
            // that check. The separator check is re-run as well.
            if (!this.IsLoaded)
            {
                return;
            }

            // 区切り文字をバリエーションチェック
            this.TxtSeparator.DoValidate();

            // 引用符をバリエーションチェック
            this.CmbQuateMark.DoValidate();
        }

        /// <summary>
        /// 引用符のバリエーションチェック
        /// </summary>
        /// <param name="sender">ユーザーコントロール</param>
        /// <param name="e">イベント引数</param>
        private void CmbQuateMarkValidate(object sender, ValidationEventArgs e)
        {
            // Uses the same pattern as the other validators: a warning is set only on failure or
            // exception.
            bool Status = true;
            ErrorType ErrType = ErrorType.Warning;
            string InvalidMessage = string.Empty;

            try
            {
                if (this.MyData == null)
                {
                    return;
                }

                // 入力値の取得
                string Value = e.Value as string;

                // チェック
                List<string> listErrorMsg;
                // Besides the typed value, the check reads the remove flag, format and separator
                // from the settings object. This is why the format, separator and checkbox Updated
                // handlers re-run this editor's check.
                if (!DataMLFileSettings.DoValidateVariableFileSettingsQuateMark(EnumExternalFileType.Variable, this.MyData.IsRemoveQuateMark, Value, this.MyData.FileFormat, this.MyData.Separator, out listErrorMsg))
                {
                    Status = false;
                    InvalidMessage = InvalidMessageFormat.Conbine(listErrorMsg);
                }
            }
            catch (Exception ex)
            {
                Status = false;
                InvalidMessage = ex.Message;
            }
            finally
            {
                // エラー時はバリエーション結果を設定します
                if (!Status)
                {
                    e.IsValid = Status;
                    e.ErrorType = ErrType;
                    e.ErrorContent = InvalidMessage;
                }
            }
        }

        /// <summary>
        /// 引用符変更時のイベント
        /// </summary>
        /// <param name="sender">ユーザーコントロール</param>
        /// <param name="e">イベント引数</param>
        private void CmbQuateMark_Updated(object sender, EventArgs e)
        {
            if (this.MyData == null)
            {
                return;
            }

            // Before the control has loaded, a quote change does not re-check other editors.
            if (!this.IsLoaded)
            {
                return;
            }

            // 区切り文字をバリエーションチェック
            this.TxtSeparator.DoValidate();
        }

        /// <summary>
        /// エンコードタイプのバリエーションチェック
        /// </summary>
        /// <param name="sender">ユーザーコントロール</param>
        /// <param name="e">イベント引数</param>
        private void DrpEncodingType_Validate(object sender, ValidationEventArgs e)
        {
            // Uses the same structure as DrpFileFormat_Validate, with the lookup done over
            // EncodingTypeItems.
            bool Status = true;
            ErrorType ErrType = ErrorType.Warning;
            string InvalidMessage = string.Empty;

            try
            {
                if (this.MyData == null)
                {
                    return;
                }

                if (e.Value == null)
                {
                    return;
                }

                // エンコードタイプを取得
                EnumEncodingType TargetEncodingType = (EnumEncodingType)999;
                // For example, a value of EnumEncodingType.UTF_8 matches the third item, so
                // TargetEncodingType becomes UTF_8 before the check runs.
                IEnumerable<EnumEncodingType> Items
                    = this.EncodingTypeItems.Where(oItem => Equals(oItem.Tag, e.Value))
                                          .Select(oItem => (EnumEncodingType)oItem.Tag);
                if (Items != null)
                {
                    if (Items.Count() > 0)
                    {
                        TargetEncodingType = Items.First();
                    }
                }

                // チェック
                List<string> listErrorMsg;
                if (!DataMLFileSettings.DoValidateVariableFileSettingsEncodingType(EnumExternalFileType.Variable, TargetEncodingType, out listErrorMsg))
                {
                    Status = false;
                    InvalidMessage = InvalidMessageFormat.Conbine(listErrorMsg);
                }
            }
            catch (Exception ex)
            {
                Status = false;
                InvalidMessage = ex.Message;
            }
            finally
            {
                // エラー時はバリエーション結果を設定します
                if (!Status)
                {
                    // ErrorContent holds either the text built from the check's messages or the
                    // caught exception's message.
                    e.IsValid = Status;
                    e.ErrorType = ErrType;
                    e.ErrorContent = InvalidMessage;
                }
            }
        }
        #endregion
    }
}
