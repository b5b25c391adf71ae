/*
 * Edits the layout settings of a sequence variable: a numbering base (10, 16, 36 or another base),
 * a start range, an end range and an increment, plus a loop flag and a nested detail settings
 * control. The data is the SequenceLayoutSettings in DataContext, and the control keeps two editor
 * sets for it. One set edits int fields (StartRange, EndRange) and the other edits long fields
 * (*Expansion); Manager.File.IsMLFileVersionAtLeast picks which set is shown, checked and synced.
 * For a base other than 10, text editors show the range in that base through string properties:
 * ShowRange and Updated fill them from the data, and Updated parses edits back into the data.
 * Updating and Updated bracket each edit with an undo/redo Backup and Commit.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Threading;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Ribbon;
using DevExpress.Xpf.Editors;
using DevExpress.XtraEditors.DXErrorProvider;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.Common.App;

namespace TELRIVIA.MLV5.MLDesign.Variable.UI.Controls
{
    using Manager = TELRIVIA.MLV5.MLDesign.Manager;
    /// <summary>
    /// SetSequenceLayout.xaml の相互作用ロジック
    /// </summary>
    public partial class SetSequenceLayout : LingualUserControl
    {
        /// <summary>
        /// Resource keys passed to GetString for warning texts and for the item names that appear
        /// in validation messages.
        /// </summary>
        private class Const
        {
            public struct ResourceKeys
            {
                public struct MessageBoxText
                {
                    /// <summary>
                    /// Key of the single warning used by the txt* validators when no base can be
                    /// resolved, the value is null, or the text cannot be parsed in the current
                    /// base.
                    /// </summary>
                    public const string W_BaseRange = "MessageBoxText.W_BaseRange";
                }
                public struct ItemName
                {
                    /// <summary>
                    /// Item names passed to LibUI.ValidateNumber so its error message can name the
                    /// field; the expansion validators reuse StartRange, EndRange and Increments.
                    /// </summary>
                    public const string OtherBaseType = "ItemName.OtherBaseType";
                    public const string StartRange = "ItemName.StartRange";
                    public const string EndRange = "ItemName.EndRange";
                    public const string Increments = "ItemName.Increments";
                }
            }
        }

        #region フィールド
        /// <summary>
        /// Set to true by the Loaded handler's finally block, and only while a DataContext is
        /// present; DataContextChanged reads it to run the first-time setup when data arrives after
        /// the control has loaded.
        /// </summary>
        public bool m_bInitialLoad;
        #endregion

        #region コンストラクター
        public SetSequenceLayout()
        {
            InitializeComponent();
        }
        #endregion

        #region プロパティ
        /// <summary>
        /// Items for the base type combo box. They are built from EnumSequenceBaseType in the
        /// Loaded setup and stay null until then.
        /// </summary>
        public static readonly DependencyProperty BaseTypeItemsProperty =
            DependencyProperty.Register(nameof(BaseTypeItems), typeof(List<ComboBoxEditItem>), typeof(SetSequenceLayout), new PropertyMetadata(null));
        /// <summary>
        /// The setter is private, so callers cannot replace the list. In the compact edition the
        /// Loaded setup disables the entries for every base except 10.
        /// </summary>
        public List<ComboBoxEditItem> BaseTypeItems
        {
            get { return (List<ComboBoxEditItem>)GetValue(BaseTypeItemsProperty); }
            private set { SetValue(BaseTypeItemsProperty, value); }
        }

        /// <summary>
        /// シーケンス詳細設定DependencyProperty
        /// </summary>
        public static readonly DependencyProperty SequenceDetailSettingsProperty =
            DependencyProperty.Register(nameof(SequenceDetailSettings), typeof(SequenceDetailSettings), typeof(SetSequenceLayout), new PropertyMetadata(null));
        /// <summary>
        /// シーケンス詳細設定プロパティ
        /// </summary>
        public SequenceDetailSettings SequenceDetailSettings
        {
            get { return (SequenceDetailSettings)GetValue(SequenceDetailSettingsProperty); }
            set { SetValue(SequenceDetailSettingsProperty, value); }
        }
        /// <summary>
        /// Dataプロパティ
        /// </summary>
        private SequenceLayoutSettings MyData
        {
            get { return DataContext as SequenceLayoutSettings; }
        }

        /// <summary>
        /// True only when GetBase resolves a base and that base is not 10. When false,
        /// ShowMessageBox skips the txt* editors, and the base strings are cleared wherever it is
        /// set to false.
        /// </summary>
        public static readonly DependencyProperty CanBaseRangeProperty =
            DependencyProperty.Register(nameof(CanBaseRange), typeof(bool), typeof(SetSequenceLayout), new PropertyMetadata(false));
        /// <summary>
        /// Written by ShowRange and Updated, each time the base type, the other base or a decimal
        /// range changes.
        /// </summary>
        private bool CanBaseRange
        {
            get { return (bool)GetValue(CanBaseRangeProperty); }
            set { SetValue(CanBaseRangeProperty, value); }
        }
        
        /// <summary>
        /// Text of txtStartRange: StartRange written in the current base. Updated parses it back
        /// into StartRange when txtStartRange raises the event. It is empty when the base is 10 or
        /// cannot be resolved.
        /// </summary>
        public static readonly DependencyProperty BaseStartRangeProperty =
            DependencyProperty.Register(nameof(BaseStartRange), typeof(string), typeof(SetSequenceLayout), new PropertyMetadata(string.Empty));
        private string BaseStartRange
        {
            get { return (string)GetValue(BaseStartRangeProperty); }
            set { SetValue(BaseStartRangeProperty, value); }
        }
        /// <summary>
        /// Counterpart of BaseStartRange for EndRange and txtEndRange. It is filled, cleared and
        /// parsed back under the same rules.
        /// </summary>
        public static readonly DependencyProperty BaseEndRangeProperty =
            DependencyProperty.Register(nameof(BaseEndRange), typeof(string), typeof(SetSequenceLayout), new PropertyMetadata(string.Empty));
        private string BaseEndRange
        {
            get { return (string)GetValue(BaseEndRangeProperty); }
            set { SetValue(BaseEndRangeProperty, value); }
        }

        /// <summary>
        /// Long-valued counterpart of BaseStartRange, used only on the expansion path. Its value
        /// comes from StartRangeExpansion through LibString.LongToN.
        /// </summary>
        public static readonly DependencyProperty BaseStartRangeExpansionProperty =
            DependencyProperty.Register(nameof(BaseStartRangeExpansion), typeof(string), typeof(SetSequenceLayout), new PropertyMetadata(string.Empty));
        private string BaseStartRangeExpansion
        {
            get { return (string)GetValue(BaseStartRangeExpansionProperty); }
            set { SetValue(BaseStartRangeExpansionProperty, value); }
        }
        /// <summary>
        /// Counterpart of BaseStartRangeExpansion for EndRangeExpansion and txtEndRangeExpansion.
        /// </summary>
        public static readonly DependencyProperty BaseEndRangeExpansionProperty =
            DependencyProperty.Register(nameof(BaseEndRangeExpansion), typeof(string), typeof(SetSequenceLayout), new PropertyMetadata(string.Empty));
        private string BaseEndRangeExpansion
        {
            get { return (string)GetValue(BaseEndRangeExpansionProperty); }
            set { SetValue(BaseEndRangeExpansionProperty, value); }
        }
        #endregion
        
        #region メソッド
        /// <summary>
        /// MessageBox表示処理
        /// </summary>
        /// <returns></returns>
        public bool ShowMessageBox()
        {
            // その他進数1
            if (MyData.BaseType == EnumSequenceBaseType.Other)
            {
                // Checks the editors one at a time and returns true at the first one whose own
                // ShowMessageBox returns true, so the user gets at most one message per call. It
                // returns false only when every checked editor passes. The other-base spinner is
                // checked only when BaseType is Other, because only then does its value matter.
                if (this.spnOtherBaseType.ShowMessageBox())
                {
                    return true;
                }
            }
            
            // Only the editor set that SetRangeVisibility made visible is checked, so hidden
            // editors of the other set never block the dialog.
            if (Manager.File.IsMLFileVersionAtLeast(7, Common.App.EnumMLFileFormat.MLV6)) // 6.2.6
            {
                // 開始範囲2
                if (this.spnStartRangeExpansion.ShowMessageBox())
                {
                    return true;
                }

                // 終了範囲2
                if (this.spnEndRangeExpansion.ShowMessageBox())
                {
                    return true;
                }

                // 開始範囲2 (10進数以外を選択時のみ)
                if (this.CanBaseRange)
                {
                    // The base-N text editors take part only when CanBaseRange is true. With base
                    // 10 they are empty and hidden by binding, so their validation would only
                    // report empty text.
                    if (this.txtStartRangeExpansion.ShowMessageBox())
                    {
                        return true;
                    }
                }

                // 終了範囲2 (10進数以外を選択時のみ)
                if (this.CanBaseRange)
                {
                    if (this.txtEndRangeExpansion.ShowMessageBox())
                    {
                        return true;
                    }
                }

                // 単位別数値2
                if (this.spnIncrementsExpansion.ShowMessageBox())
                {
                    return true;
                }
            }
            else
            {
                // 開始範囲
                if (this.spnStartRange.ShowMessageBox())
                {
                    return true;
                }

                // 終了範囲
                if (this.spnEndRange.ShowMessageBox())
                {
                    return true;
                }

                // 開始範囲 (10進数以外を選択時のみ)
                if (this.CanBaseRange)
                {
                    if (this.txtStartRange.ShowMessageBox())
                    {
                        return true;
                    }
                }

                // 終了範囲 (10進数以外を選択時のみ)
                if (this.CanBaseRange)
                {
                    if (this.txtEndRange.ShowMessageBox())
                    {
                        return true;
                    }
                }

                // 単位別数値
                if (this.spnIncrements.ShowMessageBox())
                {
                    return true;
                }
            }

            // シーケンス詳細設定
            if (this.SetSequenceDetail.ShowMessageBox())
            {
                // The nested sequence detail control is checked last on both paths, after every
                // range editor has passed.
                return true;
            }

            // No editor reported a problem.
            return false;
        }

        


        /// <summary>
        /// 現在選択している進数を取得する
        /// </summary>
        /// <param name="nBase"></param>
        /// <returns></returns>
        private bool GetBase(out int nBase)
        {
            // Defaults to 10 so callers always get a usable number. Returns false when there is no
            // data, or when Other is chosen and spnOtherBaseType currently has a validation error.
            // Example: BaseType Other with OtherBaseType 8 gives nBase 8 and true; Base36 gives 36
            // and true. A BaseType outside the switch leaves nBase at 10 and returns true.
            nBase = 10;

            if (MyData == null)
            {
                return false;
            }

            switch (MyData.BaseType)
            {
                case EnumSequenceBaseType.Base10: nBase = 10; break;
                case EnumSequenceBaseType.Base16: nBase = 16; break;
                case EnumSequenceBaseType.Base36: nBase = 36; break;
                case EnumSequenceBaseType.Other:
                    // An invalid other-base value is not used for conversion. Callers see false
                    // and clear the base strings, or skip parsing.
                    if (this.spnOtherBaseType.HasValidationError) return false;
                    nBase = MyData.OtherBaseType; break;
            }

            return true;
        }

        /// <summary>
        /// 指定範囲の表示処理
        /// </summary>
        private void ShowRange()
        {
            // Rebuilds CanBaseRange and the base-N strings from the current data, without writing
            // to the data. Loaded and DataContextChanged call it after SetRangeVisibility, on the
            // path that file version selects.
            int nBase;

            if (Manager.File.IsMLFileVersionAtLeast(7, Common.App.EnumMLFileFormat.MLV6)) // 6.2.6
            {
                if (this.GetBase(out nBase))
                {
                    // Base 10 needs no text form because the spin editors already show the decimal
                    // value.
                    if (nBase != 10)
                    {
                        this.CanBaseRange = true;
                    }
                    else
                    {
                        this.CanBaseRange = false;
                    }

                    // The early return skips the conversion for base 10, leaving both strings
                    // empty.
                    if (!this.CanBaseRange)
                    {
                        this.BaseStartRangeExpansion = string.Empty;
                        this.BaseEndRangeExpansion = string.Empty;

                        return;
                    }

                    // Converts the stored long values into strings in base nBase, e.g. base 16
                    // turns 255 into its base-16 text. The expansion fields are used here because
                    // this branch shows the long editor set.
                    this.BaseStartRangeExpansion = LibString.LongToN(MyData.StartRangeExpansion, nBase);
                    this.BaseEndRangeExpansion = LibString.LongToN(MyData.EndRangeExpansion, nBase);
                }
                else
                {
                    // An unresolved base, such as an Other value that failed validation, is
                    // handled like base 10: no base-N editing and empty strings.
                    this.CanBaseRange = false;

                    this.BaseStartRangeExpansion = string.Empty;
                    this.BaseEndRangeExpansion = string.Empty;
                }
            }
            else
            {
                // Older path: the same steps as above, but on the int fields StartRange and
                // EndRange and the non-expansion strings.
                if (this.GetBase(out nBase))
                {
                    if (nBase != 10)
                    {
                        this.CanBaseRange = true;
                    }
                    else
                    {
                        this.CanBaseRange = false;
                    }

                    if (!this.CanBaseRange)
                    {
                        this.BaseStartRange = string.Empty;
                        this.BaseEndRange = string.Empty;

                        return;
                    }

                    // IntToN is the int counterpart of LongToN. The reverse conversion, NToInt, is
                    // used in the txt validators and in Updated.
                    this.BaseStartRange = LibString.IntToN(MyData.StartRange, nBase);
                    this.BaseEndRange = LibString.IntToN(MyData.EndRange, nBase);
                }
                else
                {
                    this.CanBaseRange = false;

                    this.BaseStartRange = string.Empty;
                    this.BaseEndRange = string.Empty;
                }
            }
        }

        /// <summary>
        /// Version7.7との互換性要素Visibility切替処理
        /// </summary>
        private void SetRangeVisibility()
        {
            // Exactly one of the two editor sets is visible after each call: five controls are
            // collapsed and the matching five are shown. ShowMessageBox and ShowRange branch on
            // the same version check, so the checked set and the visible set match.
            if (Manager.File.IsMLFileVersionAtLeast(7, Common.App.EnumMLFileFormat.MLV6)) // 6.2.6
            {
                // 旧プロパティを非表示
                this.spnStartRange.Visibility = Visibility.Collapsed;
                // The int-based editors are collapsed, so users of this file version edit only the
                // long-valued *Expansion fields.
                this.spnEndRange.Visibility = Visibility.Collapsed;
                this.txtStartRange.Visibility = Visibility.Collapsed;
                this.txtEndRange.Visibility = Visibility.Collapsed;
                this.spnIncrements.Visibility = Visibility.Collapsed;

                // 新プロパティを表示
                this.spnStartRangeExpansion.Visibility = Visibility.Visible;
                this.spnEndRangeExpansion.Visibility = Visibility.Visible;
                this.txtStartRangeExpansion.Visibility = Visibility.Visible;
                this.txtEndRangeExpansion.Visibility = Visibility.Visible;
                this.spnIncrementsExpansion.Visibility = Visibility.Visible;
            }
            else
            {
                // 旧プロパティを表示
                this.spnStartRange.Visibility = Visibility.Visible;
                // Older files show only the int-based editors and hide the expansion set.
                this.spnEndRange.Visibility = Visibility.Visible;
                this.txtStartRange.Visibility = Visibility.Visible;
                this.txtEndRange.Visibility = Visibility.Visible;
                this.spnIncrements.Visibility = Visibility.Visible;

                // 新プロパティを非表示
                this.spnStartRangeExpansion.Visibility = Visibility.Collapsed;
                this.spnEndRangeExpansion.Visibility = Visibility.Collapsed;
                this.txtStartRangeExpansion.Visibility = Visibility.Collapsed;
                this.txtEndRangeExpansion.Visibility = Visibility.Collapsed;
                this.spnIncrementsExpansion.Visibility = Visibility.Collapsed;
            }
        }
        #endregion

        #region イベントハンドラ
        /// <summary>
        /// LingualUserControl_Loadedイベントハンドラ
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LingualUserControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The setup runs once; later Loaded events, such as when the control is
                // re-parented, skip it. The flag is set in finally once a DataContext is present,
                // so an exception on the first load also stops any retry; with no DataContext
                // yet, the setup runs when one is assigned.
                if (!m_bInitialLoad)
                {
                    // 変数設定情報がから処理を抜ける
                    if (MyData == null)
                    {
                        return;
                    }

                    // Every EnumSequenceBaseType value becomes a combo item, using the display
                    // strings of the enum.
                    this.BaseTypeItems = DisplayStringAttributeVariable.CreateComboBoxEditItemsForEnum(typeof(EnumSequenceBaseType));
                    // The compact edition disables the Base16, Base36 and Other entries, so only
                    // base 10 can be chosen, and it disables the loop flag. Basic mode hides the
                    // loop flag but leaves every base available.
                    if (Manager.App.IsCompactEdition)
                    {
                        LibUI.SetIsEnabledItemSource(this.BaseTypeItems, EnumSequenceBaseType.Base16, false);
                        LibUI.SetIsEnabledItemSource(this.BaseTypeItems, EnumSequenceBaseType.Base36, false);
                        LibUI.SetIsEnabledItemSource(this.BaseTypeItems, EnumSequenceBaseType.Other, false);

                        this.chkLoopFlag.IsEnabled = false;
                    }
                    else if (Manager.App.IsBasicMode)
                    {
                        this.chkLoopFlag.Visibility = Visibility.Collapsed;
                    }
                    
                    // Visibility is set before ShowRange so that the strings ShowRange fills
                    // belong to the editor set that is shown.
                    this.SetRangeVisibility();

                    // 指定範囲表示処理
                    this.ShowRange();
                }
            }
            catch (Exception ex)
            {
                // The second argument is false; the exception goes to HandleException rather than
                // out of the Loaded event.
                this.HandleException(ex, false);
            }
            finally
            {
                // Checked again here because the early return on null data also passes through
                // finally, and the flag must stay false then.
                if (MyData != null)
                {
                    m_bInitialLoad = true;
                }
            }
        }

        /// <summary>
        /// LingualUserControl_DataContextChangedイベントハンドラ
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LingualUserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Data assigned after the control has loaded would otherwise never get the base items
            // or the edition rules. IsLoaded keeps this off before the first Loaded event, which
            // runs the setup itself.
            if (!m_bInitialLoad && this.IsLoaded)
            {
                this.LingualUserControl_Loaded(this, new RoutedEventArgs());
            }

            // Runs on every data change, including the first one, so a newly bound
            // SequenceLayoutSettings always gets its own base strings and editor visibility.
            this.SetRangeVisibility();

            this.ShowRange();
        }

        #region その他進数
        /// <summary>
        /// SpinEdit Validateイベントハンドラ
        /// ・1進数以下、36進数以上は入力不可
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void spnOtherBaseType_Validate(object sender, ValidationEventArgs e)
        {
            // The limits passed are 1 and 2 in the first two bound positions and 2 and 35 in the
            // last two. The value bounds 2 to 35 match the summary's rule that bases of 1 or less
            // and of 36 or more are rejected. The variable maxLength goes in the position the
            // other handlers fill with the spinner's MaxValue.
            decimal minLength = 1;
            decimal maxLength = 35;

            // 数値チェック
            var validateSuccessful = LibUI.ValidateNumber(e.Value, minLength, 2, 2, maxLength, this.GetString(Const.ResourceKeys.ItemName.OtherBaseType), out string errorMessage);
            // A failed check marks the value invalid with a Warning. GetBase then returns false
            // for Other until the value is fixed.
            if (validateSuccessful != EnumValidateResult.OK)
            {
                e.IsValid = false;
                e.SetError(errorMessage, ErrorType.Warning);
                return;
            }

            e.IsValid = true;
        }
        #endregion

        #region 開始範囲
        #region 10進数

        /// <summary>
        /// Validateイベントハンドラ
        /// ・1以下、小さいの入力は不可
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void spnStartRange_Validate(object sender, ValidationEventArgs e)
        {
            // Bounds 1 to 9 for the int start range, plus the spinner's own MinValue and MaxValue,
            // so an out-of-range value shows the message built for StartRange.
            decimal minLength = 1;
            decimal maxLength = 9;

            // 数値チェック
            var validateSuccessful = LibUI.ValidateNumber(e.Value, minLength, maxLength, this.spnStartRange.MinValue, this.spnStartRange.MaxValue, this.GetString(Const.ResourceKeys.ItemName.StartRange), out string errorMessage);
            if (validateSuccessful != EnumValidateResult.OK)
            {
                e.IsValid = false;
                e.SetError(errorMessage, ErrorType.Warning);
                return;
            }

            e.IsValid = true;
        }

        /// <summary>
        /// Validateイベントハンドラ
        /// ・1以下、小さいの入力は不可
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void spnStartRangeExpansion_Validate(object sender, ValidationEventArgs e)
        {
            // Expansion version: the second bound pair is 1 to 18 instead of 1 to 9, matching the
            // long field it edits; the other limits come from spnStartRangeExpansion.
            decimal minLength = 1;
            decimal maxLength = 18;

            // 数値チェック
            var validateSuccessful = LibUI.ValidateNumber(e.Value, minLength, maxLength, this.spnStartRangeExpansion.MinValue, this.spnStartRangeExpansion.MaxValue, this.GetString(Const.ResourceKeys.ItemName.StartRange), out string errorMessage);
            if (validateSuccessful != EnumValidateResult.OK)
            {
                e.IsValid = false;
                e.SetError(errorMessage, ErrorType.Warning);
                return;
            }

            e.IsValid = true;
        }

        #endregion

        #region その他
        /// <summary>
        /// Validateイベントハンドラ
        /// ・入力された値が範囲内でない場合、バリデーションエラーにする
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtStartRange_Validate(object sender, ValidationEventArgs e)
        {
            // Validates base-N text by converting it to a number first, then applying the same
            // limits as spnStartRange, so both editors of one field share one rule.
            int nBaseMinimum = 1;
            int nBaseMaximum = 9;

            int nBase;
            // With no usable base, for example Other with an invalid base value, the text cannot
            // be read, so it gets the generic base-range warning rather than a parse attempt.
            if (!GetBase(out nBase) || e.Value == null)
            {
                e.IsValid = false;
                e.SetError(this.GetString(Const.ResourceKeys.MessageBoxText.W_BaseRange), ErrorType.Warning);
                return;
            }

            int value;
            try
            {
                // Parses the typed text in the current base. An exception here means the text
                // contains a digit that is not valid in that base.
                value = LibString.NToInt(e.Value.ToString(), nBase);
            }
            catch
            {
                // A parse failure gets the same warning as an unresolved base, so the user sees
                // one message for both cases.
                e.IsValid = false;
                e.SetError(this.GetString(Const.ResourceKeys.MessageBoxText.W_BaseRange), ErrorType.Warning);
                return;
            }

            // 数値チェック
            var validateSuccessful = LibUI.ValidateNumber(value, nBaseMinimum, nBaseMaximum, this.spnStartRange.MinValue, this.spnStartRange.MaxValue, this.GetString(Const.ResourceKeys.ItemName.StartRange), out string errorMessage);
            // The value checked is the converted number, not the text. Example: "FF" in base 16 is
            // checked as 255 against the spinner's limits.
            if (validateSuccessful != EnumValidateResult.OK)
            {
                e.IsValid = false;
                e.SetError(errorMessage, ErrorType.Warning);
                return;
            }

            e.IsValid = true;
        }

        /// <summary>
        /// Validateイベントハンドラ
        /// ・入力された値が範囲内でない場合、バリデーションエラーにする
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtStartRangeExpansion_Validate(object sender, ValidationEventArgs e)
        {
            // Same steps as txtStartRange_Validate, but parsed as long with NToLong and checked
            // with the bounds 1 to 18 and the limits of spnStartRangeExpansion.
            int nBaseMinimum = 1;
            int nBaseMaximum = 18;

            int nBase;
            if (!GetBase(out nBase) || e.Value == null)
            {
                e.IsValid = false;
                e.SetError(this.GetString(Const.ResourceKeys.MessageBoxText.W_BaseRange), ErrorType.Warning);
                return;
            }

            long value;
            try
            {
                // NToLong is used because this editor feeds StartRangeExpansion, a long.
                value = LibString.NToLong(e.Value.ToString(), nBase);
            }
            catch
            {
                e.IsValid = false;
                e.SetError(this.GetString(Const.ResourceKeys.MessageBoxText.W_BaseRange), ErrorType.Warning);
                return;
            }

            // 数値チェック
            var validateSuccessful = LibUI.ValidateNumber(value, nBaseMinimum, nBaseMaximum, this.spnStartRangeExpansion.MinValue, this.spnStartRangeExpansion.MaxValue, this.GetString(Const.ResourceKeys.ItemName.StartRange), out string errorMessage);
            if (validateSuccessful != EnumValidateResult.OK)
            {
                e.IsValid = false;
                e.SetError(errorMessage, ErrorType.Warning);
                return;
            }

            e.IsValid = true;
        }
        #endregion
        #endregion

        #region 終了範囲
        #region 10進数
        /// <summary>
        /// Validateイベントハンドラ
        /// ・1以下、小さいの入力は不可
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void spnEndRange_Validate(object sender, ValidationEventArgs e)
        {
            // Mirror of spnStartRange_Validate for the end range, with the same bounds 1 to 9 and
            // the EndRange item name in messages.
            decimal minLength = 1;
            decimal maxLength = 9;

            // 数値チェック
            var validateSuccessful = LibUI.ValidateNumber(e.Value, minLength, maxLength, this.spnEndRange.MinValue, this.spnEndRange.MaxValue, this.GetString(Const.ResourceKeys.ItemName.EndRange), out string errorMessage);
            if (validateSuccessful != EnumValidateResult.OK)
            {
                e.IsValid = false;
                e.SetError(errorMessage, ErrorType.Warning);
                return;
            }

            e.IsValid = true;
        }

        /// <summary>
        /// Validateイベントハンドラ
        /// ・1以下、小さいの入力は不可
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void spnEndRangeExpansion_Validate(object sender, ValidationEventArgs e)
        {
            // Mirror of spnStartRangeExpansion_Validate for the end range, with bounds 1 to 18.
            decimal minLength = 1;
            decimal maxLength = 18;

            // 数値チェック
            var validateSuccessful = LibUI.ValidateNumber(e.Value, minLength, maxLength, this.spnEndRangeExpansion.MinValue, this.spnEndRangeExpansion.MaxValue, this.GetString(Const.ResourceKeys.ItemName.EndRange), out string errorMessage);
            if (validateSuccessful != EnumValidateResult.OK)
            {
                e.IsValid = false;
                e.SetError(errorMessage, ErrorType.Warning);
                return;
            }

            e.IsValid = true;
        }
        #endregion

        #region その他
        /// <summary>
        /// Validateイベントハンドラ
        /// ・入力された値が範囲内でない場合、バリデーションエラーにする
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtEndRange_Validate(object sender, ValidationEventArgs e)
        {
            // Mirror of txtStartRange_Validate for the end range: the text is parsed with NToInt
            // and checked against spnEndRange's limits.
            int nBaseMinimum = 1;
            int nBaseMaximum = 9;

            int nBase;
            if (!GetBase(out nBase) || e.Value == null)
            {
                e.IsValid = false;
                e.SetError(this.GetString(Const.ResourceKeys.MessageBoxText.W_BaseRange), ErrorType.Warning);
                return;
            }

            int value;
            try
            {
                value = LibString.NToInt(e.Value.ToString(), nBase);
            }
            catch
            {
                e.IsValid = false;
                e.SetError(this.GetString(Const.ResourceKeys.MessageBoxText.W_BaseRange), ErrorType.Warning);
                return;
            }

            // 数値チェック
            var validateSuccessful = LibUI.ValidateNumber(value, nBaseMinimum, nBaseMaximum, this.spnEndRange.MinValue, this.spnEndRange.MaxValue, this.GetString(Const.ResourceKeys.ItemName.EndRange), out string errorMessage);
            if (validateSuccessful != EnumValidateResult.OK)
            {
                e.IsValid = false;
                e.SetError(errorMessage, ErrorType.Warning);
                return;
            }

            e.IsValid = true;
        }

        /// <summary>
        /// Validateイベントハンドラ
        /// ・入力された値が範囲内でない場合、バリデーションエラーにする
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtEndRangeExpansion_Validate(object sender, ValidationEventArgs e)
        {
            // Mirror of txtStartRangeExpansion_Validate for the end range: the text is parsed with
            // NToLong and checked against spnEndRangeExpansion's limits.
            int nBaseMinimum = 1;
            int nBaseMaximum = 18;

            int nBase;
            if (!GetBase(out nBase) || e.Value == null)
            {
                e.IsValid = false;
                e.SetError(this.GetString(Const.ResourceKeys.MessageBoxText.W_BaseRange), ErrorType.Warning);
                return;
            }

            long value;
            try
            {
                value = LibString.NToLong(e.Value.ToString(), nBase);
            }
            catch
            {
                e.IsValid = false;
                e.SetError(this.GetString(Const.ResourceKeys.MessageBoxText.W_BaseRange), ErrorType.Warning);
                return;
            }

            // 数値チェック
            var validateSuccessful = LibUI.ValidateNumber(value, nBaseMinimum, nBaseMaximum, this.spnEndRangeExpansion.MinValue, this.spnEndRangeExpansion.MaxValue, this.GetString(Const.ResourceKeys.ItemName.EndRange), out string errorMessage);
            if (validateSuccessful != EnumValidateResult.OK)
            {
                e.IsValid = false;
                e.SetError(errorMessage, ErrorType.Warning);
                return;
            }

            e.IsValid = true;
        }
        #endregion
        #endregion

        #region 単位別数値
        /// <summary>
        /// Validateイベントハンドラ
        /// ・1以下、小さいの入力は不可
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void spnIncrements_Validate(object sender, ValidationEventArgs e)
        {
            // Increment validation for the int editor set, with bounds 1 to 9. There is no base-N
            // text editor for increments.
            decimal minLength = 1;
            decimal maxLength = 9;

            // 数値チェック
            var validateSuccessful = LibUI.ValidateNumber(e.Value, minLength, maxLength, this.spnIncrements.MinValue, this.spnIncrements.MaxValue, this.GetString(Const.ResourceKeys.ItemName.Increments), out string errorMessage);
            if (validateSuccessful != EnumValidateResult.OK)
            {
                e.IsValid = false;
                e.SetError(errorMessage, ErrorType.Warning);
                return;
            }

            e.IsValid = true;
        }

        /// <summary>
        /// Validateイベントハンドラ
        /// ・1以下、小さいの入力は不可
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void spnIncrementsExpansion_Validate(object sender, ValidationEventArgs e)
        {
            // Increment validation for the expansion editor set, with bounds 1 to 18.
            decimal minLength = 1;
            decimal maxLength = 18;

            // 数値チェック
            var validateSuccessful = LibUI.ValidateNumber(e.Value, minLength, maxLength, this.spnIncrementsExpansion.MinValue, this.spnIncrementsExpansion.MaxValue, this.GetString(Const.ResourceKeys.ItemName.Increments), out string errorMessage);
            if (validateSuccessful != EnumValidateResult.OK)
            {
                e.IsValid = false;
                e.SetError(errorMessage, ErrorType.Warning);
                return;
            }

            e.IsValid = true;
        }
        #endregion

        #region 元に戻す/やり直しデータ登録処理
        /// <summary>
        /// Updatingイベントハンドラ
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Updating(object sender, EventArgs e)
        {
            // 元に戻す/やり直しデータ登録処理
            DialogUndoRedoManager.Backup(this);
        }

        /// <summary>
        /// Updated イベントハンドラ
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Updated(object sender, EventArgs e)
        {
            // Runs when the value behind the base strings may have changed: the base type, the
            // other base, or a decimal start or end spinner. Edits that come from the txt editors
            // skip this block, so the text the user is typing is not rebuilt underneath them.
            if (this.cmbBaseType.Equals(sender) ||
                this.spnOtherBaseType.Equals(sender) ||
                this.spnStartRange.Equals(sender) ||
                this.spnEndRange.Equals(sender) ||
                this.spnStartRangeExpansion.Equals(sender) ||
                this.spnEndRangeExpansion.Equals(sender))
            {
                int nBase;

                // Uses the same version check as ShowRange, so only the strings of the visible
                // editor set are refreshed.
                if (Manager.File.IsMLFileVersionAtLeast(7, Common.App.EnumMLFileFormat.MLV6)) // 6.2.6
                {
                    if (this.GetBase(out nBase))
                    {
                        if (nBase != 10)
                        {
                            this.CanBaseRange = true;
                        }
                        else
                        {
                            this.CanBaseRange = false;
                        }

                        if (this.CanBaseRange)
                        {
                            // When the end spinner changed, only the end text is rebuilt, and vice
                            // versa. A base or other-base change matches neither test, so both
                            // strings are rebuilt.
                            if (!this.spnEndRangeExpansion.Equals(sender))
                            {
                                this.BaseStartRangeExpansion = LibString.LongToN(MyData.StartRangeExpansion, nBase);
                            }
                            if (!this.spnStartRangeExpansion.Equals(sender))
                            { 
                                this.BaseEndRangeExpansion = LibString.LongToN(MyData.EndRangeExpansion, nBase);
                            }
                        }
                        else
                        {
                            this.BaseStartRangeExpansion = string.Empty;
                            this.BaseEndRangeExpansion = string.Empty;
                        }
                    }
                    else
                    {
                        // An unresolved base, such as an invalid other base, turns off base-N
                        // editing and clears both strings, as ShowRange does.
                        this.CanBaseRange = false;
                        this.BaseStartRangeExpansion = string.Empty;
                        this.BaseEndRangeExpansion = string.Empty;
                    }
                }
                else
                {
                    // Older path: the same refresh on the int fields and the non-expansion
                    // strings.
                    if (this.GetBase(out nBase))
                    {
                        if (nBase != 10)
                        {
                            this.CanBaseRange = true;
                        }
                        else
                        {
                            this.CanBaseRange = false;
                        }

                        if (this.CanBaseRange)
                        {
                            // Same rule as the expansion branch: an edit to spnEndRange leaves
                            // BaseStartRange as it is.
                            if (!this.spnEndRange.Equals(sender))
                            {
                                this.BaseStartRange = LibString.IntToN(MyData.StartRange, nBase);
                            }

                            if (!this.spnStartRange.Equals(sender))
                            {
                                this.BaseEndRange = LibString.IntToN(MyData.EndRange, nBase);
                            }
                        }
                        else
                        {
                            this.BaseStartRange = string.Empty;
                            this.BaseEndRange = string.Empty;
                        }
                    }
                    else
                    {
                        this.CanBaseRange = false;
                        this.BaseStartRange = string.Empty;
                        this.BaseEndRange = string.Empty;
                    }
                }
            }

            // Writes base-N text back into the data. A failed parse is swallowed, so StartRange
            // keeps its last good value and the validator reports the error.
            if (this.txtStartRange.Equals(sender))
            {
                try
                {
                    int nBase;
                    if (GetBase(out nBase))
                    {
                        // The text is upper-cased before conversion, so "ff" and "FF" go through
                        // the same path. Example: "FF" with base 16 stores 255.
                        this.MyData.StartRange = LibString.NToInt(this.BaseStartRange.ToUpper(), nBase);
                    }
                }
                catch { }
            }

            // Long counterpart for StartRangeExpansion. It follows the same rules: nothing is
            // written when the base cannot be resolved or the text does not parse.
            if (this.txtStartRangeExpansion.Equals(sender))
            {
                try
                {
                    int nBase;
                    if (GetBase(out nBase))
                    {
                        this.MyData.StartRangeExpansion = LibString.NToLong(this.BaseStartRangeExpansion.ToUpper(), nBase);
                    }
                }
                catch { }
            }

            // Writes txtEndRange's text into EndRange; a failed parse is swallowed as above.
            if (this.txtEndRange.Equals(sender))
            {
                try
                {
                    int nBase;
                    if (GetBase(out nBase))
                    {
                        this.MyData.EndRange = LibString.NToInt(this.BaseEndRange.ToUpper(), nBase);
                    }
                }
                catch { }
            }

            // Writes txtEndRangeExpansion's text into EndRangeExpansion; a failed parse is
            // swallowed as above.
            if (this.txtEndRangeExpansion.Equals(sender))
            {
                try
                {
                    int nBase;
                    if (GetBase(out nBase))
                    {
                        this.MyData.EndRangeExpansion = LibString.NToLong(this.BaseEndRangeExpansion.ToUpper(), nBase);
                    }
                }
                catch { }
            }

            // Edits to any expansion editor call ExecuteExpansionBackwardCompatible on the data,
            // and edits to any older editor call ExecuteExpansionForwardCompatible. These calls
            // run after the text write-backs above, so they see the newly parsed values. Senders
            // in neither list, such as cmbBaseType and spnOtherBaseType, call neither. Commit then
            // runs for every sender, closing the Backup made in Updating.
            if (this.spnStartRangeExpansion.Equals(sender) ||
                this.spnEndRangeExpansion.Equals(sender) ||
                this.spnIncrementsExpansion.Equals(sender) ||
                this.txtStartRangeExpansion.Equals(sender) ||
                this.txtEndRangeExpansion.Equals(sender))
            {
                // The list includes spnIncrementsExpansion, whose change needs no base-string
                // refresh above but still goes through this call.
                this.MyData.ExecuteExpansionBackwardCompatible();
            }
            else if (
                this.spnStartRange.Equals(sender) ||
                this.spnEndRange.Equals(sender) ||
                this.spnIncrements.Equals(sender) ||
                this.txtStartRange.Equals(sender) ||
                this.txtEndRange.Equals(sender))
            {
                // The older editor set, including spnIncrements, goes through the forward call
                // instead.
                this.MyData.ExecuteExpansionForwardCompatible();
            }

            // 元に戻す/やり直しデータ登録処理
            DialogUndoRedoManager.Commit(this);
        }
        #endregion
        #endregion
    }

}
