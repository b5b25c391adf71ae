/*
 * Edits the record size and text encoding of a fixed-length external file settings object, which
 * the control holds as its DataContext. The constructor fills the label texts, sets the spinner
 * range from DataMLFileSettings, and builds a sorted list of encodings for the drop-down. The two
 * Validate handlers pass the entered values to the matching DataMLFileSettings checks and mark any
 * failure on the editor as a warning. ShowInvalidMessage lets the owner ask whether either editor
 * is still invalid.
 */
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.MLWatchLibrary.Application.Data;
using TELRIVIA.MLV5.MLWatchLibrary.Incident;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using FixedFileSettingsData = TELRIVIA.MLV5.Common.Input.Data.FixedFileSettings;

namespace TELRIVIA.MLV5.MLWatchSettingTool.Windows.UI.ExternalFileSettings
{
    public partial class FixedFileSettings : UserControl
    {
        /// <summary>
        /// A dependency property, so replacing the list raises change notification for anything
        /// bound to EncodingItems; it is null until CreateEncodingItems runs.
        /// </summary>
        private static readonly DependencyProperty EncodingItemsProperty =
            DependencyProperty.Register("EncodingItems",
                                        typeof(List<ComboBoxEditItem>),
                                        typeof(FixedFileSettings),
                                        new PropertyMetadata(null));

        public FixedFileSettings(FixedFileSettingsData Settings)
        {
            // Assigned before InitializeComponent, so the settings object is already the
            // DataContext when the XAML elements are created.
            MyData = Settings;

            InitializeComponent();
            
            // SetUiString and SetEditorLimit use named XAML elements, so both must follow
            // InitializeComponent, which creates them.
            SetUiString();
            
            SetEditorLimit();

            CreateEncodingItems();
        }

        /// <summary>
        /// Returns null if the DataContext holds an object of another type, and both Validate
        /// handlers then skip their checks.
        /// </summary>
        private FixedFileSettingsData MyData
        {
            get { return this.DataContext as FixedFileSettingsData; }
            set { this.DataContext = value; }
        }

        private List<ComboBoxEditItem> EncodingItems
        {
            get { return this.GetValue(EncodingItemsProperty) as List<ComboBoxEditItem>; }
            set { this.SetValue(EncodingItemsProperty, value); }
        }

        /// <summary>
        /// Stops at the first editor whose ShowMessageBox returns true, focuses it and returns
        /// true. The encoding is tried only if the record size passes, so at most one editor is
        /// reported per call.
        /// </summary>
        public bool ShowInvalidMessage()
        {
            if (SpnRecordSize.ShowMessageBox())
            {
                SpnRecordSize.Focus();
                return true;
            }

            if (DrpEncoding.ShowMessageBox())
            {
                DrpEncoding.Focus();
                return true;
            }

            return false;
        }

        #region Init

        /// <summary>
        /// 画面表示情報を設定
        /// </summary>
        private void SetUiString()
        {
            GrpRecordSize.Header = FixedFileSettingsString.RecordSizeGroupHeader;
            LblRecordSize.Content = FixedFileSettingsString.RecordSizeLabel;

            LblRecordSizeUnit.Content = FixedFileSettingsString.RecordSizeUnit;

            GrpEncodingName.Header = FixedFileSettingsString.EncodingNameGroupHeader;
            LblEncoding.Content = FixedFileSettingsString.EncodingNameLabel;
        }

        /// <summary>
        /// 編集コントロール制限を設定
        /// </summary>
        private void SetEditorLimit()
        {
            SpnRecordSize.MinValue = (decimal)DataMLFileSettings.FixedFileRecordSizeMinValue;
            SpnRecordSize.MaxValue = (decimal)DataMLFileSettings.FixedFileRecordSizeMaxValue;
        }

        /// <summary>
        /// エンコーディング選択肢を作成
        /// </summary>
        private void CreateEncodingItems()
        {
            // Filled before it is assigned: ComboBoxEditEx selects the item whose Tag is the bound
            // EncodingName when its ItemsSource changes, and a plain list does not tell it of
            // items added later.
            var oEncodingItems = new List<ComboBoxEditItem>();

            // Sorted by DisplayName, so the list follows the text the user sees. Tag keeps the
            // encoding Name, which DrpEncoding_Validate passes to the encoding check.
            foreach (var oItem in Encoding.GetEncodings().OrderBy(oItem => oItem.DisplayName))
            {
                oEncodingItems.Add(new ComboBoxEditItem()
                {
                    Content = oItem.DisplayName,
                    Tag = oItem.Name,
                });
            }

            EncodingItems = oEncodingItems;
        }

        #endregion Init

        #region Validate

        /// <summary>
        /// 固定長チェック処理
        /// </summary>
        private void SpnRecordSizeValidate(object sender, ValidationEventArgs e)
        {
            // Stays true unless the conversion or the check fails. The finally block writes to e
            // only on failure.
            bool bIsValid = true;
            DevExpress.XtraEditors.DXErrorProvider.ErrorType oErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning;
            string strErrorMsg = string.Empty;

            try
            {
                // Returning here still runs the finally block, but bIsValid is still true, so a
                // missing DataContext or a null value passes.
                if (MyData == null) return;
                if (e.Value == null) return;

                //値を取得
                var intValue = Convert.ToInt32(e.Value);

                List<string> oResult;
                if (!DataMLFileSettings.DoValidateFixedFileSettingsRecordSize(EnumExternalFileType.Fixed, intValue, out oResult))
                {
                    bIsValid = false;
                    strErrorMsg = InvalidMessageFormat.Conbine(oResult);
                }

            }
            catch (Exception exc)
            {
                // Reached when Convert.ToInt32 fails, for example on a value beyond the Int32
                // range, so the exception message becomes the warning.
                bIsValid = false;
                strErrorMsg = exc.Message;
            }
            finally
            {
                if (!bIsValid)
                {
                    e.IsValid = bIsValid;
                    e.ErrorType = oErrorType;
                    e.ErrorContent = strErrorMsg;
                }
            }
        }

        /// <summary>
        /// 文字コードチェック処理
        /// </summary>
        private void DrpEncoding_Validate(object sender, ValidationEventArgs e)
        {
            bool bIsValid = true;
            DevExpress.XtraEditors.DXErrorProvider.ErrorType oErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning;
            string strErrorMsg = string.Empty;

            try
            {
                if (MyData == null) return;
                if (e.Value == null) return;

                //値を取得
                var strValue = string.Empty;
                // The editor value may be the ComboBoxEditItem itself or its display text, so both
                // are matched. For example, a value equal to an item's DisplayName yields that
                // item's Name from Tag.
                var oResultValue = EncodingItems.Where(oItem => object.Equals(oItem, e.Value) || object.Equals(oItem.Content, e.Value)).Select(oItem => oItem.Tag as string);
                // With no match strValue stays empty, and the empty name is what the encoding
                // check receives.
                if (oResultValue != null && oResultValue.Count() > 0)
                {
                    strValue = oResultValue.First();
                }

                List<string> oResult;
                if (!DataMLFileSettings.DoValidateFixedFileSettingsEncodingName(EnumExternalFileType.Fixed, strValue, out oResult))
                {
                    bIsValid = false;
                    strErrorMsg = InvalidMessageFormat.Conbine(oResult);
                }

            }
            catch (Exception exc)
            {
                // Any exception from the lookup or the check becomes the warning text instead of
                // escaping the handler.
                bIsValid = false;
                strErrorMsg = exc.Message;
            }
            finally
            {
                if (!bIsValid)
                {
                    e.IsValid = bIsValid;
                    e.ErrorType = oErrorType;
                    e.ErrorContent = strErrorMsg;
                }
            }
        }
        #endregion Validate
    }
}
