/*
 * Drives a page of "other" print settings whose controls depend on which application is running
 * and which kind of file is open. The constructor reduces the application type, the file type and
 * the each-layout flag to one EnumOtherSettingType mode, then SetItemVisibility uses that mode,
 * plus whether the design settings target a color printer, to show, hide or disable checkboxes,
 * separators and note images. Hidden checkboxes also have their IsChecked binding removed. When
 * the control loads, printer capabilities enable or disable some checkboxes, and the
 * focus-after-print combo is filled from the input settings. ShowMessageBox validates that combo
 * and copies the chosen object ID into the PrintOperationSettings held in DataContext.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

using DevExpress.Xpf;
using DevExpress.Xpf.Editors;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.Printer;
using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.Common.Input.UI.PrintActionPages
{
    /// <summary>
    /// SetOtherPage.xaml の相互作用ロジック
    /// </summary>
    public partial class SetOtherPage : LingualUserControl
    {
        #region public enums

        /// <summary>
        /// Mode of the page, chosen once in the constructor. Each value stands for one application
        /// type, or one application type combined with a file type and the each-layout flag, and
        /// every visibility rule below is written against these values.
        /// </summary>
        public enum EnumOtherSettingType
        {
            MLDesign,
            MLSort,
            MLPrintLayout,
            MLPrintSort,
            MLPrintEachLayout,
            MLPresetLayout,
            MLPresetSortedLayout,
            MLPresetSort
        }

        #endregion

        #region constructors

        /// <summary>
        /// bIsMLPrintEachLayoutSetting is read only for Sort files under MLPrint and MLPresetPrint.
        /// Any other application type, and any file type other than Layout or Sort, throws
        /// InvalidOperationException, so the page can only be built for the combinations listed in
        /// the switch.
        /// </summary>
        public SetOtherPage(Printer.Printer oPrinter, bool bIsMLPrintEachLayoutSetting, DesignSettings oDesignSettings, Input.Data.InputSettings oInputSettings)
        {
            // Must run before the switch, because the named controls such as chkIsPrintDialog are
            // created here and some branches change their Content.
            InitializeComponent();
            
            m_oPrinter = oPrinter;
            m_oDesignSettings = oDesignSettings;
            m_oInputSettings = oInputSettings;

            // Example: under MLPrint with a Sort file and the flag false, the mode becomes
            // MLPrintSort and the print-dialog checkbox gets the sort caption; with the flag true
            // it becomes MLPrintEachLayout and keeps the caption from XAML.
            switch (Manager.App.ApplicationType)
            {
                case EnumApplicationType.MLDesign:
                    {
                        OtherSettingType = EnumOtherSettingType.MLDesign;
                    }
                    break;
                case EnumApplicationType.MLSort:
                    {
                        OtherSettingType = EnumOtherSettingType.MLSort;
                        // Only the sort modes of MLSort and MLPrint replace the print-dialog
                        // caption with the sort text.
                        chkIsPrintDialog.Content = GetString("CheckLayoutDialog.Content.Sort");
                    }
                    break;
                case EnumApplicationType.MLPrint:
                    {
                        switch (Manager.File.FileType)
                        {
                            case EnumFileType.Layout:
                                {
                                    OtherSettingType = EnumOtherSettingType.MLPrintLayout;
                                }
                                break;
                            case EnumFileType.Sort:
                                {
                                    if (!bIsMLPrintEachLayoutSetting)
                                    {
                                        OtherSettingType = EnumOtherSettingType.MLPrintSort;
                                        chkIsPrintDialog.Content = GetString("CheckLayoutDialog.Content.Sort");
                                    }
                                    else
                                    {
                                        OtherSettingType = EnumOtherSettingType.MLPrintEachLayout;
                                    }
                                }
                                break;
                            default:
                                {
                                    throw new InvalidOperationException();
                                }
                        }
                    }
                    break;
                case EnumApplicationType.MLPresetPrint:
                    {
                        // The preset caption is set for every preset mode before the file type is
                        // checked. This includes MLPresetSortedLayout, where SetItemVisibility
                        // later collapses this checkbox.
                        chkIsPrintDialog.Content = GetString("CheckLayoutDialog.Content.Preset");

                        switch (Manager.File.FileType)
                        {
                            case EnumFileType.Layout:
                                {
                                    OtherSettingType = EnumOtherSettingType.MLPresetLayout;
                                }
                                break;
                            case EnumFileType.Sort:
                                {
                                    // Under MLPresetPrint the flag false gives MLPresetSort and
                                    // true gives MLPresetSortedLayout. This matches the
                                    // MLPrintSort / MLPrintEachLayout split above.
                                    if (!bIsMLPrintEachLayoutSetting)
                                    {
                                        OtherSettingType = EnumOtherSettingType.MLPresetSort;
                                    }
                                    else
                                    {
                                        OtherSettingType = EnumOtherSettingType.MLPresetSortedLayout;
                                    }
                                }
                                break;
                            default:
                                {
                                    throw new InvalidOperationException();
                                }
                        }
                    }
                    break;
                default:
                    {
                        throw new InvalidOperationException();
                    }
            }

            // Runs last because every visibility flag is derived from OtherSettingType and
            // m_oDesignSettings, and both are set above.
            SetItemVisibility();
        }

        #endregion

        #region public properties

        /// <summary>
        /// Combo items for the focus-position choices, kept in a dependency property so the XAML
        /// can bind to it. InitializeFocusPositionComponents rebuilds it from
        /// EnumFocusPositionAfterPrint on every Loaded event.
        /// </summary>
        public List<ComboBoxEditItem> FocusPositionItems
        {
            get { return GetValue(FocusPositionItemsProperty) as List<ComboBoxEditItem>; }
            private set { SetValue(FocusPositionItemsProperty, value); }
        }

        /// <summary>
        /// Replacing the printer only stores it. The form-overlay and ejection-cut checkboxes read
        /// its capabilities in UserControlLoaded, so a change takes effect on the next Loaded
        /// event.
        /// </summary>
        public Printer.Printer Printer
        {
            get { return m_oPrinter; }
            set
            {
                if (value == m_oPrinter)
                {
                    return;
                }
                m_oPrinter = value;
            }
        }

        #endregion

        #region private properties

        /// <summary>
        /// プリンタ情報
        /// </summary>
        private Printer.Printer m_oPrinter = null;

        /// <summary>
        /// May be null. Then the color-printer flag in SetItemVisibility is false, and
        /// IsEnabledPregeneratedCommandCheckBox disables the pre-generated command checkbox in
        /// every mode except MLDesign.
        /// </summary>
        private DesignSettings m_oDesignSettings = null;

        /// <summary>
        /// Source of the objects listed in cbInputDefinitionObject. When it is null the combo is
        /// cleared and stays empty.
        /// </summary>
        private InputSettings m_oInputSettings = null;

        /// <summary>
        /// Null whenever DataContext is not a PrintOperationSettings. Both event handlers return
        /// early in that case.
        /// </summary>
        private PrintOperationSettings MyData
        {
            get
            {
                return DataContext as PrintOperationSettings;
            }
        }

        /// <summary>
        /// Backed by OtherSettingTypeProperty, which defaults to MLDesign until the constructor
        /// assigns the real mode.
        /// </summary>
        private EnumOtherSettingType OtherSettingType
        {
            get
            {
                return (EnumOtherSettingType)GetValue(OtherSettingTypeProperty);
            }
            set
            {
                SetValue(OtherSettingTypeProperty, value);
            }
        }

        #endregion

        #region public methods

        /// <summary>
        /// 印刷後のフォーカス位置に対する入力オブジェクトのチェックメソッド
        /// </summary>
        public bool ShowMessageBox()
        {
            // Validates only in MLPrintLayout, MLPrintSort and MLDesign, the same modes for which
            // the focus-position group is shown, and only when the target position is
            // MoveToSpecifiedItem. Returns true after showing the warning when the combo has a
            // validation error. Otherwise it stores the selected item's ID and returns false,
            // which is also the result in every other mode.
            if ((OtherSettingType == EnumOtherSettingType.MLPrintLayout || OtherSettingType == EnumOtherSettingType.MLPrintSort || OtherSettingType == EnumOtherSettingType.MLDesign) && MyData.OtherSettings.FocusBehaviorAfterPrint.TargetPosition == EnumFocusPositionAfterPrint.MoveToSpecifiedItem)
            {
                var data = cbInputDefinitionObject.SelectedItem as ComboBoxEditItem;
                if (cbInputDefinitionObject.HasValidationError)
                {
                    MessageBoxBase.ShowWarnningLevelMessage(GetString("InputDefinitionObject.Error.Content"));
                    // Queues the focus call on the dispatcher so it runs after this method has
                    // returned, putting the cursor back on the invalid combo.
                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        cbInputDefinitionObject.Focus();
                    }));
                    return true;
                }
                else if (data != null)
                {
                    // Tag holds the ObjectID set when the combo was filled. With no selection the
                    // previously stored TargetInputObjectID is left unchanged.
                    MyData.OtherSettings.FocusBehaviorAfterPrint.TargetInputObjectID = data.Tag as string;
                }
            }

            return false;
        }

        #endregion

        #region private static readonly fields

        /// <summary>
        /// Registered without metadata, so its default is null until
        /// InitializeFocusPositionComponents assigns a list.
        /// </summary>
        public static readonly DependencyProperty FocusPositionItemsProperty = DependencyProperty.Register("FocusPositionItems", typeof(List<ComboBoxEditItem>), typeof(SetOtherPage));

        /// <summary>
        /// The default MLDesign is what OtherSettingType returns before the constructor sets it.
        /// </summary>
        private static readonly DependencyProperty OtherSettingTypeProperty = DependencyProperty.Register("OtherSettingType", typeof(EnumOtherSettingType), typeof(SetOtherPage), new PropertyMetadata(EnumOtherSettingType.MLDesign));

        #endregion

        #region private methods

        #region set visibility

        /// <summary>
        /// Works in three passes. It first computes one flag per control, then clears the IsChecked
        /// binding of each hidden checkbox so it no longer reads or writes its setting, and finally
        /// assigns Visibility and IsEnabled from the same flags.
        /// </summary>
        private void SetItemVisibility()
        {
            // True only when design settings exist and their device is a color printer. It is
            // passed to IsVisiblePregeneratedCommandCheckBox as the color-printer-layout flag and
            // also hides form overlay and ejection cut.
            bool bIsDesign = (m_oDesignSettings != null && m_oDesignSettings.DeviceType == EnumDeviceType.ColorPrinter);

            // Each "(...) == false" flag lists the modes that hide the control, so it is shown in
            // every other mode. For example, the print-dialog checkbox is hidden only in
            // MLPrintEachLayout and MLPresetSortedLayout.
            bool bIsVisiblePrintDialogCheckBox = (
                OtherSettingType == EnumOtherSettingType.MLPrintEachLayout
                || OtherSettingType == EnumOtherSettingType.MLPresetSortedLayout
            ) == false;

            bool bIsVisibleFileDialogCheckBox = (
                OtherSettingType == EnumOtherSettingType.MLPrintEachLayout
                || OtherSettingType == EnumOtherSettingType.MLPresetLayout
                || OtherSettingType == EnumOtherSettingType.MLPresetSort
                || OtherSettingType == EnumOtherSettingType.MLPresetSortedLayout
            ) == false;

            bool bIsVisibleExcelDialogCheckBox = (
                OtherSettingType == EnumOtherSettingType.MLPrintEachLayout
                || OtherSettingType == EnumOtherSettingType.MLPresetLayout
                || OtherSettingType == EnumOtherSettingType.MLPresetSort
                || OtherSettingType == EnumOtherSettingType.MLPresetSortedLayout
            ) == false;

            bool bIsVisibleSaveMessageCheckBox = (
                OtherSettingType == EnumOtherSettingType.MLPrintEachLayout
                || OtherSettingType == EnumOtherSettingType.MLPresetLayout
                || OtherSettingType == EnumOtherSettingType.MLPresetSort
                || OtherSettingType == EnumOtherSettingType.MLPresetSortedLayout
            ) == false;

            // Detect-bad-bitmap is hidden in MLSort, MLPrintSort and all three preset modes. It
            // therefore shows only in MLDesign, MLPrintLayout and MLPrintEachLayout.
            bool bIsVisibleDetectBadBitmapCheckBox = (
                OtherSettingType == EnumOtherSettingType.MLSort
                || OtherSettingType == EnumOtherSettingType.MLPresetLayout
                || OtherSettingType == EnumOtherSettingType.MLPresetSort
                || OtherSettingType == EnumOtherSettingType.MLPresetSortedLayout
                || OtherSettingType == EnumOtherSettingType.MLPrintSort
            ) == false;

            bool bIsVisiblePrintHistoryCheckBox = (
                OtherSettingType == EnumOtherSettingType.MLPrintEachLayout
                || OtherSettingType == EnumOtherSettingType.MLPresetSortedLayout
            ) == false;

            // Shown only in MLPresetLayout and MLPresetSort. The print-history flag is true in
            // both of those modes, so the && does not hide it there.
            bool bIsVisiblePrintRecordCallKeyCheckBox = (
                (OtherSettingType == EnumOtherSettingType.MLPresetLayout
                || OtherSettingType == EnumOtherSettingType.MLPresetSort)
                && bIsVisiblePrintHistoryCheckBox
            );

            bool bIsVisibleSequenceHistoryCheckBox = (
                OtherSettingType == EnumOtherSettingType.MLPrintEachLayout
                || OtherSettingType == EnumOtherSettingType.MLPresetSortedLayout
            ) == false;

            bool bIsVisibleGlobalSequenceShareCheckbox = (
                OtherSettingType == EnumOtherSettingType.MLSort
                || OtherSettingType == EnumOtherSettingType.MLPrintSort
                || OtherSettingType == EnumOtherSettingType.MLPresetSort
            );

            // Form overlay and ejection cut share one rule: both are hidden for color-printer
            // design layouts and in the three sort modes.
            bool bIsVisibleFormOverlayCheckBox = (
                bIsDesign
                || OtherSettingType == EnumOtherSettingType.MLSort
                || OtherSettingType == EnumOtherSettingType.MLPrintSort
                || OtherSettingType == EnumOtherSettingType.MLPresetSort
            ) == false;

            bool bIsVisibleEjectionCutCheckBox = (
                bIsDesign
                || OtherSettingType == EnumOtherSettingType.MLSort
                || OtherSettingType == EnumOtherSettingType.MLPrintSort
                || OtherSettingType == EnumOtherSettingType.MLPresetSort
            ) == false;

            // Order matters: the enabled state is computed from visibility, and the note flag from
            // both.
            bool bIsVisiblePregeneratedCommandsCheckBox = IsVisiblePregeneratedCommandCheckBox(bIsDesign);
            bool bIsEnabledPregeneratedCommandsCheckBox = IsEnabledPregeneratedCommandCheckBox(bIsVisiblePregeneratedCommandsCheckBox);

            bool bIsVisiblePregeneratedCommandsNote = IsVisiblePregeneratedCommansNote(
                bIsVisiblePregeneratedCommandsCheckBox,
                bIsEnabledPregeneratedCommandsCheckBox);

            // Both spr3 conditions repeat the ejection-cut rule above, so spr3 can appear in every
            // mode that shows ejection cut.
            bool bIsNeedSpr3ForLastLayoutEjectionCut = (
                bIsDesign
                || OtherSettingType == EnumOtherSettingType.MLSort
                || OtherSettingType == EnumOtherSettingType.MLPrintSort
                || OtherSettingType == EnumOtherSettingType.MLPresetSort
            ) == false;

            bool bIsNeedSpr3ForAutoLayoutJudge = (
                bIsDesign
                || OtherSettingType == EnumOtherSettingType.MLSort
                || OtherSettingType == EnumOtherSettingType.MLPrintSort
                || OtherSettingType == EnumOtherSettingType.MLPresetSort
            ) == false;

            // Last-layout ejection cut appears only in the two printed sort modes, and auto layout
            // judge only in MLPrintSort.
            bool bIsVisibleLastLayoutEjectionCutCheckBox = (
                OtherSettingType == EnumOtherSettingType.MLPresetSort
                || OtherSettingType == EnumOtherSettingType.MLPrintSort
            );

            bool bIsVisibleAutoLayoutJudgeCheckBox =
                (OtherSettingType == EnumOtherSettingType.MLPrintSort);

            // True for MLPrintLayout, MLPrintSort and MLDesign. Besides spr6 it shows the
            // focus-after-print group at the end, and these are the same modes ShowMessageBox
            // validates.
            bool bIsNeedSpr6 =
                (OtherSettingType == EnumOtherSettingType.MLPrintLayout
                || (OtherSettingType == EnumOtherSettingType.MLPrintSort
                || OtherSettingType == EnumOtherSettingType.MLDesign));

            // Each clear is guarded by IsDataBound, so a checkbox without a binding is left alone.
            if (bIsVisiblePrintDialogCheckBox == false)
            {
                if (BindingOperations.IsDataBound(chkIsPrintDialog, CheckBoxBase.IsCheckedProperty))
                {
                    BindingOperations.ClearBinding(chkIsPrintDialog, CheckBoxBase.IsCheckedProperty);
                }
            }

            if (bIsVisibleFileDialogCheckBox == false)
            {
                if (BindingOperations.IsDataBound(chkIsFileDialog, CheckBoxBase.IsCheckedProperty))
                {
                    BindingOperations.ClearBinding(chkIsFileDialog, CheckBoxBase.IsCheckedProperty);
                }
            }

            if (bIsVisibleExcelDialogCheckBox == false)
            {
                if (BindingOperations.IsDataBound(chkIsExcelDialog, CheckBoxBase.IsCheckedProperty))
                {
                    BindingOperations.ClearBinding(chkIsExcelDialog, CheckBoxBase.IsCheckedProperty);
                }
            }

            if (bIsVisibleSaveMessageCheckBox == false)
            {
                if (BindingOperations.IsDataBound(chkIsSaveMessage, CheckBoxBase.IsCheckedProperty))
                {
                    BindingOperations.ClearBinding(chkIsSaveMessage, CheckBoxBase.IsCheckedProperty);
                }
            }

            if (bIsVisibleDetectBadBitmapCheckBox == false)
            {
                if (BindingOperations.IsDataBound(chkIsDetectBadBitmap, CheckBoxBase.IsCheckedProperty))
                {
                    BindingOperations.ClearBinding(chkIsDetectBadBitmap, CheckBoxBase.IsCheckedProperty);
                }
            }

            if (bIsVisiblePrintHistoryCheckBox == false)
            {
                if (BindingOperations.IsDataBound(chkIsPrintHistory, CheckBoxBase.IsCheckedProperty))
                {
                    BindingOperations.ClearBinding(chkIsPrintHistory, CheckBoxBase.IsCheckedProperty);
                }
            }

            if (bIsVisiblePrintRecordCallKeyCheckBox == false)
            {
                if (BindingOperations.IsDataBound(chkIsPrintRecordCallKey, CheckBoxBase.IsCheckedProperty))
                {
                    BindingOperations.ClearBinding(chkIsPrintRecordCallKey, CheckBoxBase.IsCheckedProperty);
                }
            }

            if (bIsVisibleSequenceHistoryCheckBox == false)
            {
                if (BindingOperations.IsDataBound(chkIsSequenceHistory, CheckBoxBase.IsCheckedProperty))
                {
                    BindingOperations.ClearBinding(chkIsSequenceHistory, CheckBoxBase.IsCheckedProperty);
                }
            }

            if (bIsVisibleGlobalSequenceShareCheckbox == false)
            {
                if (BindingOperations.IsDataBound(chkIsGlobalSequenceShare, CheckBoxBase.IsCheckedProperty))
                {
                    BindingOperations.ClearBinding(chkIsGlobalSequenceShare, CheckBoxBase.IsCheckedProperty);
                }
            }

            if (bIsVisibleFormOverlayCheckBox == false)
            {
                if (BindingOperations.IsDataBound(chkIsFormOverlay, CheckBoxBase.IsCheckedProperty))
                {
                    BindingOperations.ClearBinding(chkIsFormOverlay, CheckBoxBase.IsCheckedProperty);
                }
            }

            if (bIsVisibleEjectionCutCheckBox == false)
            {
                if (BindingOperations.IsDataBound(chkIsEjectionCut, CheckBoxBase.IsCheckedProperty))
                {
                    BindingOperations.ClearBinding(chkIsEjectionCut, CheckBoxBase.IsCheckedProperty);
                }
            }

            // The pre-generated command checkbox and its note use helper methods for the same
            // unbinding step.
            if (bIsVisiblePregeneratedCommandsCheckBox == false)
            {
                ClearBindingPregeneratedCommands();
            }

            if (bIsVisiblePregeneratedCommandsNote == false)
            {
                ClearBindingPregeneratedNote();
            }

            if (bIsVisibleLastLayoutEjectionCutCheckBox == false)
            {
                if (BindingOperations.IsDataBound(chkIsLastLayoutEjectionCut, CheckBoxBase.IsCheckedProperty))
                {
                    BindingOperations.ClearBinding(chkIsLastLayoutEjectionCut, CheckBoxBase.IsCheckedProperty);
                }
            }

            if (bIsVisibleAutoLayoutJudgeCheckBox == false)
            {
                if (BindingOperations.IsDataBound(chkIsAutoLayoutJudge, CheckBoxBase.IsCheckedProperty))
                {
                    BindingOperations.ClearBinding(chkIsAutoLayoutJudge, CheckBoxBase.IsCheckedProperty);
                }
            }

            chkIsPrintDialog.Visibility = (bIsVisiblePrintDialogCheckBox) ? Visibility.Visible : Visibility.Collapsed;
            chkIsFileDialog.Visibility = (bIsVisibleFileDialogCheckBox) ? Visibility.Visible : Visibility.Collapsed;
            chkIsExcelDialog.Visibility = (bIsVisibleExcelDialogCheckBox) ? Visibility.Visible : Visibility.Collapsed;
            chkIsSaveMessage.Visibility = (bIsVisibleSaveMessageCheckBox) ? Visibility.Visible : Visibility.Collapsed;
            chkIsDetectBadBitmap.Visibility = (bIsVisibleDetectBadBitmapCheckBox) ? Visibility.Visible : Visibility.Collapsed;
            chkIsPrintHistory.Visibility = (bIsVisiblePrintHistoryCheckBox) ? Visibility.Visible : Visibility.Collapsed;
            chkIsPrintRecordCallKey.Visibility = (bIsVisiblePrintRecordCallKeyCheckBox) ? Visibility.Visible : Visibility.Collapsed;
            chkIsSequenceHistory.Visibility = (bIsVisibleSequenceHistoryCheckBox) ? Visibility.Visible : Visibility.Collapsed;
            chkIsGlobalSequenceShare.Visibility = (bIsVisibleGlobalSequenceShareCheckbox) ? Visibility.Visible : Visibility.Collapsed;
            chkIsFormOverlay.Visibility = (bIsVisibleFormOverlayCheckBox) ? Visibility.Visible : Visibility.Collapsed;
            chkIsEjectionCut.Visibility = (bIsVisibleEjectionCutCheckBox) ? Visibility.Visible : Visibility.Collapsed;
            chkIsPregeneratedCommands.Visibility = (bIsVisiblePregeneratedCommandsCheckBox) ? Visibility.Visible : Visibility.Collapsed;
            chkIsLastLayoutEjectionCut.Visibility = (bIsVisibleLastLayoutEjectionCutCheckBox) ? Visibility.Visible : Visibility.Collapsed;
            chkIsAutoLayoutJudge.Visibility = (bIsVisibleAutoLayoutJudgeCheckBox) ? Visibility.Visible : Visibility.Collapsed;
            // A separator shows only when controls on both of its sides are visible. Example for
            // MLPrintEachLayout: detect-bad-bitmap is visible above, but history, record call key,
            // sequence history and sequence share are all hidden below, so spr1 collapses.
            spr1.Visibility = (bIsVisiblePrintDialogCheckBox
                || bIsVisibleFileDialogCheckBox
                || bIsVisibleExcelDialogCheckBox
                || bIsVisibleSaveMessageCheckBox
                || bIsVisibleDetectBadBitmapCheckBox)
                && (bIsVisiblePrintHistoryCheckBox
                || bIsVisiblePrintRecordCallKeyCheckBox
                || bIsVisibleSequenceHistoryCheckBox
                || bIsVisibleGlobalSequenceShareCheckbox) ? Visibility.Visible : Visibility.Collapsed;

            // Sits between the history group and the form-overlay / pre-generated command group,
            // under the same both-sides rule.
            spr2.Visibility = (bIsVisiblePrintHistoryCheckBox
                || bIsVisiblePrintRecordCallKeyCheckBox
                || bIsVisibleSequenceHistoryCheckBox
                || bIsVisibleGlobalSequenceShareCheckbox)
                && (bIsVisibleFormOverlayCheckBox
                || bIsVisiblePregeneratedCommandsCheckBox) ? Visibility.Visible : Visibility.Collapsed;

            // Needs form overlay or ejection cut above it, and pre-generated commands or one of
            // the spr3 conditions after it.
            spr3.Visibility = (bIsVisibleFormOverlayCheckBox
                || bIsVisibleEjectionCutCheckBox)
                && (bIsVisiblePregeneratedCommandsCheckBox
                || bIsNeedSpr3ForLastLayoutEjectionCut
                || bIsNeedSpr3ForAutoLayoutJudge) ? Visibility.Visible : Visibility.Collapsed;

            // spr4 and spr5 follow their own checkboxes exactly, and spr6 follows the
            // focus-position group.
            spr4.Visibility = (bIsVisibleLastLayoutEjectionCutCheckBox) ? Visibility.Visible : Visibility.Collapsed;
            spr5.Visibility = (bIsVisibleAutoLayoutJudgeCheckBox) ? Visibility.Visible : Visibility.Collapsed;
            spr6.Visibility = (bIsNeedSpr6) ? Visibility.Visible : Visibility.Collapsed;

            // In the other sort modes the checkbox stays visible but cannot be changed.
            chkIsGlobalSequenceShare.IsEnabled = (OtherSettingType == EnumOtherSettingType.MLSort);
            chkIsPregeneratedCommands.IsEnabled = bIsEnabledPregeneratedCommandsCheckBox;
            if (bIsVisiblePregeneratedCommandsNote == false)
            {
                // Only the collapse case is handled. When the note should show, the image keeps
                // whatever Visibility it has from XAML.
                imgPregeneratedCommandsNote.Visibility = Visibility.Collapsed;
            }

            // The note shows only when ejection cut is visible, the mode prints each layout, and
            // the open file's own IsLastLayoutEjectionCut setting is on. That setting is read from
            // Manager.File.MLFile, not from DataContext.
            if (bIsVisibleEjectionCutCheckBox
                && (OtherSettingType == EnumOtherSettingType.MLPrintEachLayout || OtherSettingType == EnumOtherSettingType.MLPresetSortedLayout)
                && Manager.File.MLFile.InputSettings.PrintOperationSettings.OtherSettings.IsLastLayoutEjectionCut)
            {
                imgEjectionCutNote.Visibility = Visibility.Visible;
            }
            else
            {
                imgEjectionCutNote.Visibility = Visibility.Collapsed;
            }
            // Uses the same flag as spr6, so the group and the ShowMessageBox check apply to the
            // same three modes.
            grpFocusPositionAfterPrintSettings.Visibility = bIsNeedSpr6 ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// 印刷前コマンドチェックボックスを表示するか判定する
        /// </summary>
        /// <param name="bIsColorPrinterLayout">カラープリンタ設定か</param>
        /// <returns>表示する:True/表示しない:False</returns>
        private bool IsVisiblePregeneratedCommandCheckBox(bool bIsColorPrinterLayout)
        {
            // Sort modes hide the checkbox whatever the printer. Otherwise only a color-printer
            // layout hides it. Example: MLPrintLayout with a non-color device returns true.
            switch (OtherSettingType)
            {
                case EnumOtherSettingType.MLSort:
                case EnumOtherSettingType.MLPrintSort:
                case EnumOtherSettingType.MLPresetSort:
                    {
                        return false;
                    }
            }

            if (bIsColorPrinterLayout)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 印刷前コマンドチェックボックスを有効にするか判定する
        /// </summary>
        /// <param name="bIsVisible">表示されているか</param>
        /// <returns>有効にする:True/有効にしない:False</returns>
        private bool IsEnabledPregeneratedCommandCheckBox(bool bIsVisible)
        {
            // A hidden checkbox is always disabled. MLDesign always enables a visible one. Other
            // modes enable it only when design settings exist and report pre-generated commands,
            // so null design settings give false.
            if (bIsVisible == false)
            {
                return false;
            }

            if (OtherSettingType == EnumOtherSettingType.MLDesign)
            {
                return true;
            }
            else
            {
                bool bIsExistsPregeneratedCommand = false;

                if (m_oDesignSettings != null)
                {
                    bIsExistsPregeneratedCommand = m_oDesignSettings.IsExistsPregeneratedCommands();
                }

                return bIsExistsPregeneratedCommand;
            }
        }

        /// <summary>
        /// 印刷前コマンドチェックボックスのバインドを解除する
        /// </summary>
        private void ClearBindingPregeneratedCommands()
        {
            // Guarded so that a checkbox without a binding is not touched.
            if (BindingOperations.IsDataBound(chkIsPregeneratedCommands, CheckBoxBase.IsCheckedProperty))
            {
                BindingOperations.ClearBinding(chkIsPregeneratedCommands, CheckBoxBase.IsCheckedProperty);
            }
        }

        /// <summary>
        /// 印刷前コマンドのNote画像を表示するか判定する
        /// </summary>
        /// <param name="isVisible">印刷前コマンドチェックボックスが表示されているか</param>
        /// <param name="isEnabled">印刷前コマンドチェックボックスが有効か</param>
        /// <returns>表示する:True/表示しない:False</returns>
        private bool IsVisiblePregeneratedCommansNote(bool isVisible, bool isEnabled)
        {
            // Example: in MLPrintLayout with design settings that hold no pre-generated commands,
            // the checkbox is visible but disabled, so the note is hidden.
            return isVisible && isEnabled;
        }

        /// <summary>
        /// 印刷前コマンド_noteのバインドを解除する
        /// </summary>
        private void ClearBindingPregeneratedNote()
        {
            // Clears the binding on the note image's Visibility, not on a checkbox.
            if (BindingOperations.IsDataBound(imgPregeneratedCommandsNote, UIElement.VisibilityProperty))
            {
                BindingOperations.ClearBinding(imgPregeneratedCommandsNote, UIElement.VisibilityProperty);
            }
        }

        #endregion
        #region others

        /// <summary>
        /// 印刷後のフォーカス位置を生成する
        /// </summary>
        private void InitializeFocusPositionComponents()
        {
            // The clone is only read, to find the previously stored target ID, so building the
            // combo does not change the live settings object.
            var PrintFocusPositionAfterPrint = MyData.OtherSettings.FocusBehaviorAfterPrint.Clone() as FocusBehaviorAfterPrint;

            FocusPositionItems = DisplayStringAttributeInput.CreateComboBoxEditItemsForEnum(typeof(EnumFocusPositionAfterPrint));
            // Cleared first so repeated Loaded events do not add duplicate entries.
            cbInputDefinitionObject.Items.Clear();

            if (m_oInputSettings != null)
            {
                var inputDefObject = m_oInputSettings.InputObjects
                    .Where(i =>
                    {
                        // Keeps Input objects that are both inputtable and displayable, plus every
                        // Button, then orders them by InputOrder so the combo follows input order.
                        if (i == null) return false;

                        if (i is Input.Data.Input input)
                        {
                            return input.CanInput && input.CanDisplay;
                        }
    
                        return i is Input.Data.Button;
                    })
                    .OrderBy(i => i.InputOrder)
                    .ToList();

                if (inputDefObject == null) return;

                foreach (var item in inputDefObject)
                {
                    cbInputDefinitionObject.Items.Add(new ComboBoxEditItem()
                    {
                        Content = item.Name,
                        Tag = item.ObjectID
                    });
                }

                try
                {
                    // With a stored ID, the first item whose Tag equals it exactly is selected, or
                    // nothing (index -1) if none matches. With a blank ID the first item is
                    // selected, or nothing when the list is empty.
                    if (string.IsNullOrWhiteSpace(PrintFocusPositionAfterPrint.TargetInputObjectID) == false)
                    {
                        ComboBoxEditItem comboBoxEditItem = null;
                        foreach (ComboBoxEditItem comboBoxItem in cbInputDefinitionObject.Items)
                        {
                            var focusPositionID = comboBoxItem.Tag as string;

                            if (focusPositionID != null && focusPositionID == PrintFocusPositionAfterPrint.TargetInputObjectID)
                            {
                                comboBoxEditItem = comboBoxItem;
                                break;
                            }
                        }
                        var index = comboBoxEditItem == null ? -1 : cbInputDefinitionObject.Items.IndexOf(comboBoxEditItem);
                        cbInputDefinitionObject.SelectedIndex = index;
                    }
                    else
                    {
                        var firstItem = cbInputDefinitionObject.Items.Count == 0 ? null : cbInputDefinitionObject.Items[0];
                        var index = firstItem == null ? -1 : cbInputDefinitionObject.Items.IndexOf(firstItem);
                        cbInputDefinitionObject.SelectedIndex = index;
                    }
                }
                catch (Exception error)
                {
                    // Any exception while selecting is passed to HandleException instead of being
                    // thrown out of the Loaded handler.
                    HandleException(error, false);
                }
            }
        }

        #endregion
        #region event listeners

        #region user control

        /// <summary>
        /// Returns early without a PrintOperationSettings context and skips all work in the
        /// designer. Printer capabilities set the enabled state of form overlay and ejection cut,
        /// and the partial-cut capability picks the ejection-cut caption.
        /// </summary>
        private void UserControlLoaded(object sender, RoutedEventArgs e)
        {
            if (MyData == null)
            {
                return;
            }

            if (DesignerProperties.GetIsInDesignMode(this) == false)
            {
                if (m_oPrinter != null)
                {
                    chkIsFormOverlay.IsEnabled = m_oPrinter.PrinterInfo.Print.FormOverlay;
                    chkIsEjectionCut.IsEnabled = m_oPrinter.PrinterInfo.Print.EjectCut;

                    if (m_oPrinter.PrinterInfo.Print.PartialCut)
                    {
                        chkIsEjectionCut.Content = GetString("CheckUseEjectCutOnPartialCut.Content");
                    }
                    else
                    {
                        chkIsEjectionCut.Content = GetString("CheckUseEjectCut.Content");
                    }
                }

                // Runs on every load, so the combo reflects the input settings and stored target
                // ID at load time.
                InitializeFocusPositionComponents();

                // Both branches pass the same version arguments and differ only in the final flag,
                // which is the result of the file-version check.
                if (Manager.File.IsMLFileVersionAtLeast(5, EnumMLFileFormat.MLV6))
                {
                    Manager.App.SetUIComponentEnabled(chkIsExcelDialog, 5, EnumMLFileFormat.MLV6, true);
                }
                else
                {
                    Manager.App.SetUIComponentEnabled(chkIsExcelDialog, 5, EnumMLFileFormat.MLV6, false);
                }
            }
        }

        /// <summary>
        /// Creates an empty OtherSettings when the new context lacks one, so that later code
        /// reading MyData.OtherSettings, such as ShowMessageBox and
        /// InitializeFocusPositionComponents, finds an object.
        /// </summary>
        private void UserControlDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (MyData == null)
            {
                return;
            }

            if (MyData.OtherSettings == null)
            {
                MyData.OtherSettings = new OtherSettings();
            }
        }

        /// <summary>
        /// A value counts as valid only when it maps to an existing combo item through
        /// GetItemByKeyValue. If the sender is not a ComboBoxEditEx the lookup yields null and the
        /// value is rejected. The warning set here is what HasValidationError reports to
        /// ShowMessageBox.
        /// </summary>
        private void cbInputDefinitionObject_Validate(object sender, ValidationEventArgs e)
        {
            var isVaild = false;

            var item = (sender as ComboBoxEditEx)?.GetItemByKeyValue(e.Value);
            if (item == null)
            {
                e.SetError(GetString("InputDefinitionObject.Error.Content"), DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
            }
            else
            {
                isVaild = true;
            }

            e.IsValid = isVaild;
        }

        #endregion

        #endregion

        #endregion
    }
}
