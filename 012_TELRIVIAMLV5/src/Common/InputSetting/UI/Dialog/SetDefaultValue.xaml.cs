/*
 * Hosts a dialog for editing the initial value held by an InitialValueSettings data context,
 * picked from a preset list, typed into a format editor, or built from a date-time grid, plus a
 * date offset set in a popup. When the window loads it builds the preset, date-time format and
 * base-date lists, and adds the %SS% counter entry to both format lists unless the application
 * type is MLSort. Double-clicking a preset replaces InitialValue, while double-clicking a grid row
 * appends to it. The editor's Validate handler checks the text with
 * Library.AnalyzeInitialValueFormat and InputLength. OK closes with DialogResult true unless
 * ShowMessageBox stops it.
 */
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Controls;
using static TELRIVIA.MLV5.Manager;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;

namespace TELRIVIA.MLV5.Common.InputSetting.UI.Dialog
{
    public partial class SetDefaultValue : ThemedWindowBase
    {

        #region Fields

        /// <summary>
        /// Backing field for InputLength, which is the largest output width the Validate handler
        /// accepts.
        /// </summary>
        private int m_nInputLength;
        /// <summary>
        /// Backing field for IsPopupDataInvalid, which tells the popup's Opening handler to keep
        /// the rejected data instead of rebuilding it.
        /// </summary>
        private bool m_bIsPopupDataInvalid;

        #endregion

        #region Constant

        /// <summary>
        /// The nested structs mirror the dotted resource key paths, so each constant matches the
        /// key passed to GetString.
        /// </summary>
        private class Const
        {
            public struct ResourceKeys
            {
                public struct ItemName
                {
                    public const string DefaultValue = "ItemName.DefaultValue";
                }

                public struct PresetList
                {
                    public const string SaveCounter = "PresetList.SaveCounter";
                }

                public struct Validate
                {
                    public struct DefaultValue
                    {
                        public const string FormatError = "Validate.DefaultValue.FormatError";
                        public const string OutOfInputLength = "Validate.DefaultValue.OutOfInputLength";
                    }
                }

                public struct Window
                {
                    public const string Title = "Window.Title";
                }
            }
        }

        #endregion

        #region Public Dependency Property

        /// <summary>
        /// プリセットのフォーマットのリスト
        /// </summary>
        public static readonly DependencyProperty PresetFormatItemsProperty = DependencyProperty.Register("PresetFormatItems",
            typeof(List<ListBoxEditItem>), typeof(SetDefaultValue), new PropertyMetadata(null));

        /// <summary>
        /// プリセットのフォーマットのリストを取得、設定します。
        /// </summary>
        public List<ListBoxEditItem> PresetFormatItems
        {
            // Set only in the Loaded handler, so it stays null if the window loads without an
            // InitialValueSettings data context.
            get { return (List<ListBoxEditItem>)GetValue(PresetFormatItemsProperty); }
            private set { SetValue(PresetFormatItemsProperty, value); }
        }

        /// <summary>
        /// 日時フォーマット情報 Dependency Property
        /// </summary>
        public static readonly DependencyProperty DateTimeFormatItemsProperty = DependencyProperty.Register("DateTimeFormatItems",
            typeof(List<DateTimeFormat>), typeof(SetDefaultValue), new PropertyMetadata(null));

        /// <summary>
        /// 日時フォーマット情報を取得、設定します。
        /// </summary>
        public List<DateTimeFormat> DateTimeFormatItems
        {
            get { return (List<DateTimeFormat>)GetValue(DateTimeFormatItemsProperty); }
            private set { SetValue(DateTimeFormatItemsProperty, value); }
        }

        /// <summary>
        /// 入力桁を設定します。
        /// </summary>
        public int InputLength
        {
            // The getter is private, so callers can only set this value, and it must be set before
            // the user types because the Validate handler reads it.
            private get { return m_nInputLength; }
            set
            {
                if (value != m_nInputLength)
                {
                    m_nInputLength = value;
                }
            }
        }

        /// <summary>
        /// DateTime変数 Dependency Property
        /// </summary>
        public static readonly DependencyProperty IsDateTimeVariableProperty = DependencyProperty.Register("IsDateTimeVariable",
            typeof(bool), typeof(SetDefaultValue), new PropertyMetadata(false));

        /// <summary>
        /// DateTime変数を取得、設定します。
        /// </summary>
        public bool IsDateTimeVariable
        {
            // The getter is private, so a caller can only set this value, and reads go through the
            // dependency property.
            private get { return (bool)GetValue(IsDateTimeVariableProperty); }
            set { SetValue(IsDateTimeVariableProperty, value); }
        }

        /// <summary>
        /// DateTime変数の初期値フォーマット Dependency Property
        /// </summary>
        public static readonly DependencyProperty DateTimeVariableFormatProperty = DependencyProperty.Register("DateTimeVariableFormat",
            typeof(DateTimeFormatSettings), typeof(SetDefaultValue), new PropertyMetadata(null));

        /// <summary>
        /// DateTime変数の初期値フォーマットを取得、設定します。
        /// </summary>
        public DateTimeFormatSettings DateTimeVariableFormat
        {
            private get { return GetValue(DateTimeVariableFormatProperty) as DateTimeFormatSettings; }
            set { SetValue(DateTimeVariableFormatProperty, value); }
        }

        /// <summary>
        /// データベース基準日の「基準日」の値リストDependency Property
        /// </summary>
        public static readonly DependencyProperty BaseDateItemsProperty = DependencyProperty.Register("BaseDateItems",
            typeof(List<ComboBoxEditItem>), typeof(SetDefaultValue), new PropertyMetadata(null));

        /// <summary>
        /// データベース基準日の「基準日」の値リストを取得、設定します。
        /// </summary>
        public List<ComboBoxEditItem> BaseDateItems
        {
            // Filled in the Loaded handler from the EnumBaseDate values through
            // CreateComboBoxEditItemsForEnum.
            get { return GetValue(BaseDateItemsProperty) as List<ComboBoxEditItem>; }
            private set { SetValue(BaseDateItemsProperty, value); }
        }

        #endregion

        #region Private Property

        /// <summary>
        /// Yields null when the DataContext is missing or is another type, which is why the Loaded,
        /// Validate and popup handlers return early on null.
        /// </summary>
        private InitialValueSettings MyData { get { return base.DataContext as InitialValueSettings; } }

        /// <summary>
        /// 基準日付オフセットポップアップのデータが不正か
        /// </summary>
        private bool IsPopupDataInvalid
        {
            // True only between an OK that failed on an error and the next time the popup opens.
            get { return m_bIsPopupDataInvalid; }
            set
            {
                if (value != m_bIsPopupDataInvalid)
                {
                    m_bIsPopupDataInvalid = value;
                }
            }
        }

        #endregion

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SetDefaultValue()
        {
            InitializeComponent();
            // The title comes from the resource key, so the window text is set here rather than
            // fixed.
            this.Title = GetString(Const.ResourceKeys.Window.Title);

            // Only MLDesign and MLSort get a help id here; for any other application type this
            // constructor leaves HelpId unassigned.
            switch (Manager.App.ApplicationType)
            {
                case EnumApplicationType.MLDesign:
                    this.HelpId = "MLDesign_Dialog_Input_SetDefaultValue";
                    break;
                case EnumApplicationType.MLSort:
                    this.HelpId = "MLSort_Dialog_Input_SetDefaultValue";
                    break;
            }
        }

        #region Private Method

        /// <summary>
        /// Returns true when OK must not close the window. An empty InitialValue always gives
        /// false, and otherwise the result comes from the editor's own ShowMessageBox.
        /// </summary>
        private bool ShowMessageBox()
        {
            if (string.IsNullOrEmpty(MyData.InitialValue))
            {
                //入力されてない場合には何もしない
            }
            else
            {
                //メッセージボックスを表示
                if (this.txtFormat.ShowMessageBox())
                {
                    // Focus goes back to the editor so the user can correct the value at once.
                    this.txtFormat.Focus();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Builds the preset list from the common settings, keeping only presets whose
        /// CanDefaultValue is set and using each Format as both Content and Tag. The Tag is what
        /// the double-click handler copies into InitialValue.
        /// </summary>
        private List<ListBoxEditItem> GetPresetFormatItems()
        {
            List<ListBoxEditItem> lstResult = new List<ListBoxEditItem>();
            // If the common settings or their preset list are null, the result keeps only the
            // counter entry added below, or stays empty under MLSort.
            if (Manager.App.CommonSettings != null && Manager.App.CommonSettings.DatePresetFormatInfos != null)
            {
                //プリセットのリストを作成
                IEnumerable<ListBoxEditItem> result = from oPreset in Manager.App.CommonSettings.DatePresetFormatInfos.Cast<DatePresetFormatInfo>()
                                                      where oPreset.CanDefaultValue
                                                      select new ListBoxEditItem
                                                      {
                                                          Content = oPreset.Format,
                                                          Tag = oPreset.Format,
                                                      };
                // When the query matches nothing, lstResult stays the empty list created above.
                if (result == null || result.Count() > 0)
                {
                    lstResult = result.ToList();
                }
            }

            //DesignerのSD時には連番値カウンタを追加する
            if (Manager.App.ApplicationType != EnumApplicationType.MLSort)
            {
                // Content and Tag both end up as "%SS%", so a double-click on this entry writes
                // that token.
                StringBuilder strSaveCounter = new StringBuilder();
                strSaveCounter.Append("%SS%");

                lstResult.Add(new ListBoxEditItem
                {
                    Content = strSaveCounter.ToString(),
                    Tag = "%SS%",
                });
            }

            return lstResult;
        }

        /// <summary>
        /// Returns a new list holding the entries of DateTimeFormat.DateTimeFormatInfos whose
        /// CanDefaultValue is set, or an empty list when none match.
        /// </summary>
        private List<DateTimeFormat> GetDateTimeFormatItems()
        {
            IEnumerable<DateTimeFormat> lst = DateTimeFormat.DateTimeFormatInfos.Where(oFormat => oFormat.CanDefaultValue);

            if (lst == null || lst.Count() < 1)
            {
                return new List<DateTimeFormat>();
            }
            else
            {
                // ToList gives a separate list, so the Loaded handler can add the counter row
                // without changing DateTimeFormatInfos.
                return lst.ToList();
            }
        }
        #endregion

        #region Event Handlers

        /// <summary>
        /// Without an InitialValueSettings data context nothing is loaded, and every list property
        /// stays null.
        /// </summary>
        private void ThemedWindowBaseLoaded(object sender, RoutedEventArgs e)
        {
            if (this.MyData == null)
            {
                return;
            }

            // The lists must be in place before BestFitColumns so the column widths are measured
            // against the actual rows.
            this.PresetFormatItems = GetPresetFormatItems();
            this.DateTimeFormatItems = GetDateTimeFormatItems();

            //DesignerのSD時には連番値カウンタを追加する
            if (Manager.App.ApplicationType != EnumApplicationType.MLSort)
            {
                // This row has Format "%SS%", so a grid double-click on it appends that token the
                // same way as any other row.
                this.DateTimeFormatItems.Add(new DateTimeFormat()
                {
                    Name = this.GetString(Const.ResourceKeys.PresetList.SaveCounter),
                    Format = "%SS%",
                    Example = "(連番値の設定に従います)",
                });
            }

            this.grdViewFormat.BestFitColumns();
            this.BaseDateItems = DisplayStringAttributeInput.CreateComboBoxEditItemsForEnum(typeof(EnumBaseDate));
            // The editor gets focus last, after all lists are loaded.
            this.txtFormat.Focus();
        }

        private void ThemedWindowBaseDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var oData = this.MyData;
        }

        /// <summary>
        /// Leaves e.IsValid unchanged when there is no data or the value is not a string. An empty
        /// string is always accepted, and any other string must parse and fit in InputLength.
        /// </summary>
        private void txtFormatValidate(object sender, ValidationEventArgs e)
        {
            if (MyData == null)
            {
                return;
            }

            if (!(e.Value is string))
            {
                return;
            }

            if (!string.IsNullOrEmpty(e.Value as string))
            {
                string strError;

                bool bSupportLenFormat;
                // The length-format flag passed to the parser is true for every application type
                // except MLSort.
                if (Manager.App.ApplicationType != EnumApplicationType.MLSort)
                {
                    //SD対応
                    bSupportLenFormat = true;
                }
                else
                {
                    //SORT対応
                    bSupportLenFormat = false;
                }

                int nInputLengthTarget;
                bool bSpecialFormat;
                bool bFormatTarget;
                bool bDateTimeFormat;
                bool bJapanFormat;
                bool bTimeElapse;
                bool bCountingFormat;
                bool bCountingAdvanceFormat;
                bool bAlphabetFormat;
                int nOutputNumber;

                //入力値を解析
                if (!Library.AnalyzeInitialValueFormat(e.Value as string, bSupportLenFormat, Manager.File.CodePageName, InputLength,
                    out nInputLengthTarget, out bSpecialFormat, out bFormatTarget, out bDateTimeFormat, out bJapanFormat,
                    out bCountingFormat, out bCountingAdvanceFormat, out bTimeElapse, out bAlphabetFormat,
                    out nOutputNumber))
                {
                    // Both failures are reported as warnings and return at once, so e.IsValid is
                    // only set to true when every check passes.
                    strError = this.GetString(Const.ResourceKeys.Validate.DefaultValue.FormatError);
                    e.IsValid = false;
                    e.SetError(strError, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
                    return;
                }

                //入力桁を超えている
                if (InputLength < nOutputNumber)
                {
                    strError = this.GetString(Const.ResourceKeys.Validate.DefaultValue.OutOfInputLength, InputLength);
                    e.IsValid = false;
                    e.SetError(strError, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
                    return;
                }
            }
            e.IsValid = true;
        }

        /// <summary>
        /// Replaces InitialValue with the preset's Tag. This differs from the grid double-click,
        /// which appends to the value instead.
        /// </summary>
        private void lstPresetFormatMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton != System.Windows.Input.MouseButton.Left)
            {   //左ボタンで無ければ無視
                return;
            }

            if (!(lstPresetFormat.SelectedItem is ListBoxEditItem))
            {   //プリセットのフォーマット以外なら無視
                return;
            }

            var item = lstPresetFormat.SelectedItem as ListBoxEditItem;
            // Hit-testing the selected item at the click point ignores double-clicks that land
            // outside that item while it is still selected.
            if (item.InputHitTest(e.GetPosition(item)) == null)
            {   //フォーマット部分以外なら無視
                return;
            }

            //ダブルクリックしたフォーマットへ設定
            MyData.InitialValue = item.Tag as string;
        }

        /// <summary>
        /// Opening normally hands the popup the result of MyData.DateOffset.Clone(), so edits in
        /// the popup do not reach MyData until OK. After a rejected OK the previous popup data is
        /// kept so the user can correct it.
        /// </summary>
        private void popSetOffsetDatePopupOpening(object sender, OpenPopupEventArgs e)
        {
            if (MyData == null)
            {
                return;
            }

            //ポップアップが毎回開かれる度にポップアップデータを新たに作る
            if (!IsPopupDataInvalid)
            {
                popSetOffsetDate.PopupContentData = MyData.DateOffset.Clone();
            }
            // The flag is cleared after one use, so the next normal opening clones fresh data
            // again.
            IsPopupDataInvalid = false;
        }

        /// <summary>
        /// Copies the popup data into MyData.DateOffset only when the popup reports no error and
        /// its data is a DateOffsetSettings. Otherwise the value stays unchanged.
        /// </summary>
        private void popSetOffsetDateOnOK(object sender, EventArgs e)
        {
            if (MyData == null)
            {
                return;
            }

            //エラーがある場合は警告を表示する
            if (!string.IsNullOrEmpty(popSetOffsetDate.PopupContentError))
            {
                // The warning is shown, then the popup is opened again with IsPopupDataInvalid
                // set, so the Opening handler keeps the user's rejected input.
                MessageBoxBase.ShowWarnningLevelMessage(popSetOffsetDate.PopupContentError);
                //ポップアップのデータは不正
                IsPopupDataInvalid = true;
                //ポップアップ閉じない
                popSetOffsetDate.ShowPopup();
                return;
            }

            if (popSetOffsetDate.PopupContentData is DateOffsetSettings)
            {
                MyData.DateOffset = popSetOffsetDate.PopupContentData as DateOffsetSettings;
            }
            IsPopupDataInvalid = false;
            popSetOffsetDate.ClosePopup();
        }

        private void grdCtrlFormat_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Hands the key to LibUI.MoveFocusTab with the OK and Cancel buttons and the offset
            // popup, and its result decides whether the key is marked handled.
            e.Handled = LibUI.MoveFocusTab(e, new UIElement[] { btnOK, btnCancel }, new UIElement[] { popSetOffsetDate });
        }
        #endregion

        #region GridView Event Handlers

        /// <summary>
        /// Appends the clicked row's Format to InitialValue. For example, an InitialValue of "AB"
        /// with the counter row becomes "AB%SS%".
        /// </summary>
        private void grdView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton != System.Windows.Input.MouseButton.Left)
            {   //左ボタンで無ければ無視
                return;
            }

            //先に選択行かどうか判定
            if (!MlGridView.IsDataRowHandle(grdViewFormat.GetRowHandleByMouseEventArgs(e)))
            {
                return;
            }

            //変数を取る処理ではSelectedItemsは必ず1つしか選択できない
            if (grdViewFormat.SelectedRows.Count != 1)
            {   //選択数が1つ以外の場合は何もしない
                return;
            }

            var oFormat = grdViewFormat.SelectedRows[0] as DateTimeFormat;
            if (oFormat == null)
            {   //日付フォーマット以外なら無視
                return;
            }

            MyData.InitialValue = MyData.InitialValue + oFormat.Format;
        }

        #endregion

        #region OKButtonClickHandler
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // Taking focus from the editor first makes sure ShowMessageBox below checks the latest
            // text.
            this.Focus();   //フォーカスを移動してLostFocusで値を更新する

            //メッセージボックスを表示
            if (ShowMessageBox())
            {   //メッセージボックスを表示
                return;
            }

            // DialogResult true tells the caller to accept the edited InitialValueSettings, and
            // Cancel sets false instead.
            this.DialogResult = true;
            this.Close();
        }
        #endregion

        #region CancelButtonClickHandler
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }
        #endregion

        #region Help

        /// <summary>
        /// HELPボタンクリック時の処理です
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Any exception from showing help is passed to HandleException with true, so the
                // dialog stays open.
                Manager.App.ShowHelp(HelpId);
            }
            catch (Exception ex)
            {
                this.HandleException(ex, true);
            }
        }
        #endregion
    }
}
