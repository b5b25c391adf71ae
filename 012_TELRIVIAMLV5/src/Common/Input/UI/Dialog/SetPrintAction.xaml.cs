/*
 * Hosts a modal dialog whose category list switches the page shown in ctrlPage among up to five
 * print-action pages: action, input, head/tail characters, error printing and other. One
 * constructor serves MLDesign, MLSort, MLPrintLayout and MLPrintSort and reads its settings from
 * Manager.File.MLFile. The other serves the three preset types with settings passed in by the
 * caller. Each constructor decides which pages exist, which list items are visible and which guide
 * texts apply. Setting DataContext to a PrintOperationSettings after construction hands that
 * object to every existing page. Leaving a category or pressing OK first calls the page's
 * ShowMessageBox, and a true result keeps the user on that page.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Editors;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.Input.UI.PrintActionPages;
using TELRIVIA.MLV5.Common.Printer;
using static TELRIVIA.MLV5.Manager;

namespace TELRIVIA.MLV5.Common.Input.UI.Dialog;

/// <summary>
/// Interaction logic for SetPrintAction.xaml
/// </summary>
public partial class SetPrintAction : TELRIVIA.MLV5.Controls.ThemedWindowBase
{
    #region Fields

    /// <summary>
    /// 印刷動作指定(処理を実行)
    /// </summary>
    private SetActionPage m_oSetActionPage = null;
    /// <summary>
    /// 印刷動作指定(入力)
    /// </summary>
    private SetInputPage m_oSetInputPage = null;
    /// <summary>
    /// 印刷動作指定(先頭末尾文字)
    /// </summary>
    private SetHeadTailPage m_oSetHeadTailPage = null;
    /// <summary>
    /// 印刷動作指定(エラー印刷設定)
    /// </summary>
    private SetErrorPage m_oSetErrorPage = null;
    /// <summary>
    /// 印刷動作指定(その他)
    /// </summary>
    private SetOtherPage m_oSetOtherPage = null;
    /// <summary>
    /// 印刷動作指定のタイプ
    /// </summary>
    private EnumSetPrintActionType m_eSetPrintActionType;
    /// <summary>
    /// ヘルプボタンの説明文(印刷動作指定)
    /// </summary>
    private string m_sSetActionPageGuide = string.Empty;
    /// <summary>
    /// ヘルプボタンの説明文(入力設定)
    /// </summary>
    private string m_sSetInputPageGuide = string.Empty;
    /// <summary>
    /// ヘルプボタンの説明文(エラー印刷設定)
    /// </summary>
    private string m_sSetErrorPageGuide = string.Empty;
    /// <summary>
    /// ヘルプボタンの説明文(その他)
    /// </summary>
    private string m_sSetOtherPageGuide = string.Empty;
    /// <summary>
    /// One-shot flag set by the deferred re-selection in lstCategoryEditValueChanged, so the
    /// selection change caused by putting the user back on a page is ignored once instead of being
    /// checked again.
    /// </summary>
    private bool m_bCancel = false;
    #endregion

    #region Constructors

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="eSetPrintActionType">印刷動作指定のタイプ</param>
    public SetPrintAction(EnumSetPrintActionType eSetPrintActionType)
    {
        this.InitializeComponent();

        m_eSetPrintActionType = eSetPrintActionType;

        // These stay null unless the chosen type loads them, and SetOtherPage receives whatever is
        // left, so a null printer or settings object is a normal input for that page.
        Common.Printer.Printer oPrinter = null;
        DesignSettings oDesignSettings = null;
        InputSettings oInputSettings = null;
        // Any value not listed here falls through with no title, empty guide texts and no
        // settings, but all five pages are still created below.
        switch (eSetPrintActionType)
        {
            case EnumSetPrintActionType.MLDesign:
                this.Title = GetString("Window.Title");
                m_sSetActionPageGuide = GetString("HeaderSetAction.GuideText");
                m_sSetInputPageGuide = GetString("HeaderSetInput.GuideText");
                m_sSetErrorPageGuide = GetString("HeaderError.GuideText");
                m_sSetOtherPageGuide = GetString("HeaderOther.GuideText");
                // Design settings are read before the printer lookup and input settings after it,
                // so if the lookup throws, only oInputSettings stays null here. In the
                // MLPrintLayout branch below, both settings objects are already loaded before the
                // lookup.
                try
                {
                    oDesignSettings = Manager.File.MLFile.DesignSettings;
                    oPrinter = Manager.Printer.Printers[Manager.File.MLFile.DesignSettings.PrinterModel];
                    oInputSettings = Manager.File.MLFile.InputSettings;
                }
                catch
                {
                    oPrinter = null;
                }
                break;
            // MLSort loads no settings and no printer, so the Other page gets nulls and the
            // head/tail category is hidden, though its page is still created.
            case EnumSetPrintActionType.MLSort:
                this.Title = GetString("Window.Title");
                this.lstItemHeadTail.Visibility = Visibility.Collapsed;
                m_sSetActionPageGuide = GetString("HeaderSetAction.GuideText");
                m_sSetInputPageGuide = GetString("HeaderSetInput.GuideText");
                m_sSetErrorPageGuide = GetString("HeaderError.GuideText");
                m_sSetOtherPageGuide = GetString("HeaderOther.GuideText");
                break;
            case EnumSetPrintActionType.MLPrintLayout:
                this.Title = GetString("Window.Title.MLPrintLayout");
                m_sSetActionPageGuide = GetString("HeaderSetAction.GuideText.MLPrintLayout");
                m_sSetInputPageGuide = GetString("HeaderSetInput.GuideText.MLPrint");
                m_sSetErrorPageGuide = GetString("HeaderError.GuideText.MLPrintLayout");
                m_sSetOtherPageGuide = GetString("HeaderOther.GuideText.MLPrintLayout");
                // Same lookup as MLDesign, but input settings are read before the printer lookup,
                // so they survive a failed printer lookup.
                try
                {
                    oDesignSettings = Manager.File.MLFile.DesignSettings;
                    oInputSettings = Manager.File.MLFile.InputSettings;
                    oPrinter = Manager.Printer.Printers[Manager.File.MLFile.DesignSettings.PrinterModel];
                }
                catch
                {
                    oPrinter = null;
                }
                break;
            case EnumSetPrintActionType.MLPrintSort:
                this.Title = GetString("Window.Title.MLPrintSort");
                this.lstItemHeadTail.Visibility = Visibility.Collapsed;
                // Read outside any try block, so a failure here propagates out of the constructor.
                // No printer is looked up for MLPrintSort.
                oInputSettings = Manager.File.MLFile.InputSettings;
                m_sSetActionPageGuide = GetString("HeaderSetAction.GuideText.MLPrintSort");
                m_sSetInputPageGuide = GetString("HeaderSetInput.GuideText.MLPrint");
                m_sSetErrorPageGuide = GetString("HeaderError.GuideText.MLPrintSort");
                m_sSetOtherPageGuide = GetString("HeaderOther.GuideText.MLPrintSort");
                break;
        }

        // In this constructor all five pages always exist, even for categories whose list item was
        // collapsed above.
        m_oSetActionPage = new SetActionPage();
        m_oSetInputPage = new SetInputPage();
        m_oSetHeadTailPage = new SetHeadTailPage();
        m_oSetErrorPage = new SetErrorPage();
        // false is the second argument here, and the design and input settings are the ones
        // resolved above, possibly null.
        m_oSetOtherPage = new SetOtherPage(oPrinter, false, oDesignSettings, oInputSettings);

        // Starts on the action category. ShowCategory then fills in page, guide text and help id
        // for it, provided the window already reports IsInitialized.
        this.lstCategory.SelectedItem = this.lstItemAction;
        this.ShowCategory();
    }

    /// <summary>
    /// Preset constructor: the caller supplies the base folder and settings, and the input page is
    /// never created, so m_oSetInputPage stays null for every preset type. Any non-preset type
    /// throws InvalidOperationException.
    /// </summary>
    public SetPrintAction(EnumSetPrintActionType eSetPrintActionType, string sBaseFolderPath, DesignSettings oDesignSettings, InputSettings oInputSettings)
    {
        this.InitializeComponent();

        m_eSetPrintActionType = eSetPrintActionType;

        Common.Printer.Printer oPrinter = null;

        switch (eSetPrintActionType)
        {
            case EnumSetPrintActionType.MLPresetLayout:
                this.Title = GetString("Window.Title.MLPrintLayout");
                // The action category and its page exist only for a ColorPrinter device. A null
                // oDesignSettings compares unequal through ?., so it counts as not a color
                // printer.
                this.lstItemAction.Visibility = (oDesignSettings?.DeviceType == EnumDeviceType.ColorPrinter) ? Visibility.Visible : Visibility.Collapsed;
                this.lstItemInput.Visibility = Visibility.Collapsed;
                m_sSetActionPageGuide = GetString("HeaderSetAction.GuideText.MLPrintLayout");
                m_sSetErrorPageGuide = GetString("HeaderError.GuideText.MLPrintLayout");
                m_sSetOtherPageGuide = GetString("HeaderOther.GuideText.MLPrintLayout");
                // A null oDesignSettings makes this dereference throw, and the catch turns that
                // into a null printer.
                try
                {
                    oPrinter = Manager.Printer.Printers[oDesignSettings.PrinterModel];
                }
                catch
                {
                    oPrinter = null;
                }
                // Kept in step with the visibility test above, so a hidden action item never has a
                // page behind it.
                m_oSetActionPage = (oDesignSettings?.DeviceType == EnumDeviceType.ColorPrinter) ? new SetActionPage() : null;
                m_oSetHeadTailPage = new SetHeadTailPage(sBaseFolderPath, oDesignSettings);
                m_oSetErrorPage = new SetErrorPage();
                m_oSetOtherPage = new SetOtherPage(oPrinter, false, oDesignSettings, null);
                // Opens on action when that page exists, otherwise on head/tail. Example: a
                // non-color device yields a null action page and head/tail is selected.
                this.lstCategory.SelectedItem = (m_oSetActionPage != null) ? this.lstItemAction : this.lstItemHeadTail;
                break;
            case EnumSetPrintActionType.MLPresetSortedLayout:
                this.Title = GetString("Window.Title.MLPrintLayout");
                // Only head/tail and possibly other remain visible. No action or error page is
                // created, so those fields stay null.
                this.lstItemAction.Visibility = Visibility.Collapsed;
                this.lstItemInput.Visibility = Visibility.Collapsed;
                this.lstItemError.Visibility = Visibility.Collapsed;
                this.lstItemOther.Visibility = (oDesignSettings?.DeviceType == EnumDeviceType.TelriviaPrinter) ? Visibility.Visible : Visibility.Collapsed;
                m_sSetOtherPageGuide = GetString("HeaderOther.GuideText.MLPrintLayout");
                try
                {
                    oPrinter = Manager.Printer.Printers[oDesignSettings.PrinterModel];
                }
                catch
                {
                    oPrinter = null;
                }
                m_oSetHeadTailPage = new SetHeadTailPage(sBaseFolderPath, oDesignSettings);
                // In MLPresetSortedLayout, the Other page exists only for a TelriviaPrinter device.
                // It is the only caller here that passes true as the second argument.
                m_oSetOtherPage = (oDesignSettings?.DeviceType == EnumDeviceType.TelriviaPrinter) ? new SetOtherPage(oPrinter, true, oDesignSettings, null) : null;
                this.lstCategory.SelectedItem = this.lstItemHeadTail;
                break;
            // No printer lookup in this branch, so SetOtherPage below always receives a null
            // printer. Head/tail is hidden and its page is not created.
            case EnumSetPrintActionType.MLPresetSort:
                this.Title = GetString("Window.Title.MLPrintSort");
                this.lstItemAction.Visibility = Visibility.Visible;
                this.lstItemInput.Visibility = Visibility.Collapsed;
                this.lstItemHeadTail.Visibility = Visibility.Collapsed;
                m_sSetActionPageGuide = GetString("HeaderSetAction.GuideText.MLPrintSort");
                m_sSetErrorPageGuide = GetString("HeaderError.GuideText.MLPrintSort");
                m_sSetOtherPageGuide = GetString("HeaderOther.GuideText.MLPrintSort");
                m_oSetActionPage = new SetActionPage();
                m_oSetErrorPage = new SetErrorPage();
                m_oSetOtherPage = new SetOtherPage(oPrinter, false, oDesignSettings, null);
                this.lstCategory.SelectedItem = this.lstItemAction;
                break;
            // Reached for MLDesign, MLSort, MLPrintLayout and MLPrintSort, which belong to the
            // other constructor.
            default:
                throw new InvalidOperationException();
        }

        // Called once after the switch so the page for the selection chosen in the branch is
        // shown. The default branch throws before reaching it.
        this.ShowCategory();
    }
    #endregion

    #region Properties

    /// <summary>
    /// Null whenever DataContext is unset or is not a PrintOperationSettings. Every handler below
    /// checks it or depends on it.
    /// </summary>
    private PrintOperationSettings MyData
    {
        get { return this.DataContext as PrintOperationSettings; }
    }
    #endregion

    #region Methods

    /// <summary>
    /// カテゴリを表示する
    /// </summary>
    private void ShowCategory()
    {
        // Returns without touching content while the window is not yet initialized.
        if (!IsInitialized)
        {
            return;
        }
        // The selected index picks both the page and the guide text. The dialog type only picks
        // the help topic. When a page field is null, Content becomes null and the area shows
        // nothing.
        switch (lstCategory.SelectedIndex)
        {
            case 0:
                this.ctlContent.GuideText = m_sSetActionPageGuide;
                this.ctrlPage.Content = m_oSetActionPage;
                switch (m_eSetPrintActionType)
                {
                    case EnumSetPrintActionType.MLDesign:
                        this.HelpId = "MLDesign_Dialog_Input_SetPrintAction_Action";
                        break;
                    case EnumSetPrintActionType.MLSort:
                        this.HelpId = "MLSort_Dialog_Input_SetPrintAction_Action";
                        break;
                    case EnumSetPrintActionType.MLPrintLayout:
                        this.HelpId = "MLPrint_Dialog_Setting_SetPrintAction_Layout_Action";
                        break;
                    case EnumSetPrintActionType.MLPrintSort:
                        this.HelpId = "MLPrint_Dialog_Setting_SetPrintAction_Sort_Action";
                        break;
                    case EnumSetPrintActionType.MLPresetLayout:
                    case EnumSetPrintActionType.MLPresetSortedLayout:
                        this.HelpId = "MLPresetPrint_Dialog_Setting_SetPrintAction_Layout_Action";
                        break;
                    case EnumSetPrintActionType.MLPresetSort:
                        this.HelpId = "MLPresetPrint_Dialog_Setting_SetPrintAction_Sort_Action";
                        break;
                }
                break;
            case 1:
                // The preset types never create an input page, so index 1 would show no page for
                // them, and their help id is cleared.
                this.ctlContent.GuideText = m_sSetInputPageGuide;
                this.ctrlPage.Content = m_oSetInputPage;
                switch (m_eSetPrintActionType)
                {
                    case EnumSetPrintActionType.MLDesign:
                        this.HelpId = "MLDesign_Dialog_Input_SetPrintAction_Input";
                        break;
                    case EnumSetPrintActionType.MLSort:
                        this.HelpId = "MLSort_Dialog_Input_SetPrintAction_Input";
                        break;
                    case EnumSetPrintActionType.MLPrintLayout:
                        this.HelpId = "MLPrint_Dialog_Setting_SetPrintAction_Layout_Input";
                        break;
                    case EnumSetPrintActionType.MLPrintSort:
                        this.HelpId = "MLPrint_Dialog_Setting_SetPrintAction_Sort_Input";
                        break;
                    case EnumSetPrintActionType.MLPresetLayout:
                    case EnumSetPrintActionType.MLPresetSortedLayout:
                    case EnumSetPrintActionType.MLPresetSort:
                        this.HelpId = string.Empty;
                        break;
                }
                break;
            case 2:
                // Unlike the other categories, head/tail guide text is not kept in a field. It is
                // fetched here on every visit and is the same for all dialog types.
                this.ctlContent.GuideText = this.GetString("HeaderHeadTail.GuideText");
                this.ctrlPage.Content = m_oSetHeadTailPage;
                switch (m_eSetPrintActionType)
                {
                    case EnumSetPrintActionType.MLDesign:
                        this.HelpId = "MLDesign_Dialog_Input_SetPrintAction_HeadTail";
                        break;
                    case EnumSetPrintActionType.MLSort:
                        // Sort-based types have no head/tail help topic, so an empty help id is
                        // passed to ShowHelp if the user asks for help here.
                        this.HelpId = string.Empty;
                        break;
                    case EnumSetPrintActionType.MLPrintLayout:
                        this.HelpId = "MLPrint_Dialog_Setting_SetPrintAction_Layout_HeadTail";
                        break;
                    case EnumSetPrintActionType.MLPrintSort:
                        this.HelpId = string.Empty;
                        break;
                    case EnumSetPrintActionType.MLPresetLayout:
                    case EnumSetPrintActionType.MLPresetSortedLayout:
                        this.HelpId = "MLPresetPrint_Dialog_Setting_SetPrintAction_Layout_HeadTail";
                        break;
                    case EnumSetPrintActionType.MLPresetSort:
                        this.HelpId = string.Empty;
                        break;
                }
                break;
            case 3:
                this.ctlContent.GuideText = m_sSetErrorPageGuide;
                this.ctrlPage.Content = m_oSetErrorPage;
                switch (m_eSetPrintActionType)
                {
                    case EnumSetPrintActionType.MLDesign:
                        this.HelpId = "MLDesign_Dialog_Input_SetPrintAction_Error";
                        break;
                    case EnumSetPrintActionType.MLSort:
                        this.HelpId = "MLSort_Dialog_Input_SetPrintAction_Error";
                        break;
                    case EnumSetPrintActionType.MLPrintLayout:
                        this.HelpId = "MLPrint_Dialog_Setting_SetPrintAction_Layout_Error";
                        break;
                    case EnumSetPrintActionType.MLPrintSort:
                        this.HelpId = "MLPrint_Dialog_Setting_SetPrintAction_Sort_Error";
                        break;
                    case EnumSetPrintActionType.MLPresetLayout:
                    case EnumSetPrintActionType.MLPresetSortedLayout:
                        this.HelpId = "MLPresetPrint_Dialog_Setting_SetPrintAction_Layout_Error";
                        break;
                    case EnumSetPrintActionType.MLPresetSort:
                        this.HelpId = "MLPresetPrint_Dialog_Setting_SetPrintAction_Sort_Error";
                        break;
                }
                break;
            case 4:
                this.ctlContent.GuideText = m_sSetOtherPageGuide;
                this.ctrlPage.Content = m_oSetOtherPage;
                switch (m_eSetPrintActionType)
                {
                    case EnumSetPrintActionType.MLDesign:
                        this.HelpId = "MLDesign_Dialog_Input_SetPrintAction_Other";
                        break;
                    case EnumSetPrintActionType.MLSort:
                        this.HelpId = "MLSort_Dialog_Input_SetPrintAction_Other";
                        break;
                    case EnumSetPrintActionType.MLPrintLayout:
                        this.HelpId = "MLPrint_Dialog_Setting_SetPrintAction_Layout_Other";
                        break;
                    case EnumSetPrintActionType.MLPrintSort:
                        this.HelpId = "MLPrint_Dialog_Setting_SetPrintAction_Sort_Other";
                        break;
                    case EnumSetPrintActionType.MLPresetLayout:
                    case EnumSetPrintActionType.MLPresetSortedLayout:
                        this.HelpId = "MLPresetPrint_Dialog_Setting_SetPrintAction_Layout_Other";
                        break;
                    case EnumSetPrintActionType.MLPresetSort:
                        this.HelpId = "MLPresetPrint_Dialog_Setting_SetPrintAction_Sort_Other";
                        break;
                }
                break;
        }
    }

    #endregion

    #region Event Handlers

    /// <summary>
    /// テーマ枠の読み込み完了イベントの動作
    /// </summary>
    /// <param name="sender">このコントロールの論理ツリー内にあるソース要素</param>
    /// <param name="e">各イベントの内容</param>
    private void ThemedWindowBaseLoaded(object sender, RoutedEventArgs e)
    {
        // Without data there is nothing to edit, so focus is not moved.
        if (this.MyData == null)
        {
            return;
        }
        // Queued on the dispatcher so focus is set after the load pass completes, not inside it.
        this.Dispatcher.BeginInvoke(new Action(() =>
        {
            this.lstCategory.Focus();
        }));
    }

    /// <summary>
    /// コントロール枠のデータコンテキストが変更されました時の動作
    /// </summary>
    /// <param name="sender">このコントロールの論理ツリー内にあるソース要素</param>
    /// <param name="e">各イベントの内容</param>
    private void ThemedWindowBaseDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        // Ignores contexts that are not PrintOperationSettings, leaving the pages with their
        // previous context.
        if (this.MyData == null)
        {
            return;
        }
        // Each existing page gets the same PrintOperationSettings instance. Null checks are needed
        // because the preset constructor leaves some pages uncreated.
        if (m_oSetActionPage != null)
        {
            m_oSetActionPage.DataContext = this.MyData;
        }
        if (m_oSetInputPage != null)
        {
            m_oSetInputPage.DataContext = this.MyData;
        }
        if (m_oSetHeadTailPage != null)
        {
            m_oSetHeadTailPage.DataContext = this.MyData;
        }
        if (m_oSetErrorPage != null)
        {
            m_oSetErrorPage.DataContext = this.MyData;
        }
        if (m_oSetOtherPage != null)
        {
            m_oSetOtherPage.DataContext = this.MyData;
        }
    }

    /// <summary>
    /// 左側選択肢の編集値が変更された時の動作
    /// </summary>
    /// <param name="sender">このコントロールの論理ツリー内にあるソース要素</param>
    /// <param name="e">各イベントの内容</param>
    private void lstCategoryEditValueChanged(object sender, EditValueChangedEventArgs e)
    {
        // Swallows exactly the one change caused by the deferred re-selection below, then clears
        // the flag so the next user change is checked normally. ShowCategory is skipped for it, so
        // the page already shown stays in place.
        if (m_bCancel)
        {
            m_bCancel = false;
            return;
        }

        // e.OldValue identifies the category being left. Only the page behind that visible item is
        // asked through ShowMessageBox, and the first matching branch wins.
        if (lstItemAction.Visibility == Visibility.Visible && lstItemAction.Content.Equals(e.OldValue))
        {
            if (m_oSetActionPage != null && m_oSetActionPage.ShowMessageBox() == true)
            {
                // Re-selection is queued so it runs after the current change has been processed.
                // m_bCancel is set inside the queued action, just before the selection is
                // restored.
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // Without this flag, restoring the selection would raise this handler again
                    // and run the check on the page the user tried to move to.
                    m_bCancel = true;
                    this.lstCategory.SelectedItem = this.lstItemAction;
                    this.lstItemAction.Focus();
                }));
                // Returning here skips ShowCategory, so the departed page stays in ctrlPage while
                // the selection is restored.
                return;
            }
        }
        else if (lstItemInput.Visibility == Visibility.Visible && lstItemInput.Content.Equals(e.OldValue))
        {
            if (m_oSetInputPage != null && m_oSetInputPage.ShowMessageBox() == true)
            {
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    m_bCancel = true;
                    this.lstCategory.SelectedItem = this.lstItemInput;
                    this.lstItemInput.Focus();
                }));
                return;
            }
        }
        else if (lstItemHeadTail.Visibility == Visibility.Visible && lstItemHeadTail.Content.Equals(e.OldValue))
        {
            if (m_oSetHeadTailPage != null && m_oSetHeadTailPage.ShowMessageBox() == true)
            {
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    m_bCancel = true;
                    this.lstCategory.SelectedItem = this.lstItemHeadTail;
                    this.lstItemHeadTail.Focus();
                }));
                return;
            }
        }
        else if (lstItemError.Visibility == Visibility.Visible && lstItemError.Content.Equals(e.OldValue))
        {
            if (m_oSetErrorPage != null && m_oSetErrorPage.ShowMessageBox() == true)
            {
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    m_bCancel = true;
                    this.lstCategory.SelectedItem = this.lstItemError;
                    this.lstItemError.Focus();
                }));
                return;
            }
        }
        else if (lstItemOther.Visibility == Visibility.Visible && lstItemOther.Content.Equals(e.OldValue))
        {
            if (m_oSetOtherPage != null && m_oSetOtherPage.ShowMessageBox() == true)
            {
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    m_bCancel = true;
                    this.lstCategory.SelectedItem = this.lstItemOther;
                    this.lstItemOther.Focus();
                }));
                return;
            }
        }
        // Reached when no check objected or when the old value matched no visible item, for
        // example on the first selection.
        this.ShowCategory();
    }

    /// <summary>
    /// OKをクリックされました時の動作
    /// </summary>
    /// <param name="sender">このコントロールの論理ツリー内にあるソース要素</param>
    /// <param name="e">各イベントの内容</param>
    private void btnOK_Click(object sender, RoutedEventArgs e)
    {
        // Each existing, visible page is checked in order: action, input, head/tail, error, other.
        // The first whose ShowMessageBox returns true has its category selected, and the dialog
        // stays open without saving.
        if (m_oSetActionPage != null && m_oSetActionPage.Visibility == Visibility.Visible && m_oSetActionPage.ShowMessageBox() == true)
        {
            this.lstCategory.SelectedItem = this.lstItemAction;
            return;
        }
        if (m_oSetInputPage != null && m_oSetInputPage.Visibility == Visibility.Visible && m_oSetInputPage.ShowMessageBox() == true)
        {
            this.lstCategory.SelectedItem = this.lstItemInput;
            return;
        }
        if (m_oSetHeadTailPage != null && m_oSetHeadTailPage.Visibility == Visibility.Visible && m_oSetHeadTailPage.ShowMessageBox() == true)
        {
            this.lstCategory.SelectedItem = this.lstItemHeadTail;
            return;
        }
        if (m_oSetErrorPage != null && m_oSetErrorPage.Visibility == Visibility.Visible && m_oSetErrorPage.ShowMessageBox() == true)
        {
            this.lstCategory.SelectedItem = this.lstItemError;
            return;
        }
        if (m_oSetOtherPage != null && m_oSetOtherPage.Visibility == Visibility.Visible && m_oSetOtherPage.ShowMessageBox() == true)
        {
            this.lstCategory.SelectedItem = this.lstItemOther;
            return;
        }
        // Applied only after every check has passed. It tests the page's own Visibility, not the
        // list item's.
        if (m_oSetActionPage != null && m_oSetActionPage.Visibility == Visibility.Visible)
        {
            // Combo index 0 maps to true and any other index to false. For example, selecting the
            // second entry (index 1) stores false in PrintSettings.DetachPrintingInfo.
            this.MyData.PrintSettings.DetachPrintingInfo = (this.m_oSetActionPage.cmbDetachPrintingInfo.SelectedIndex == 0);
        }
        // DialogResult true tells the caller the edits in MyData should be kept.
        this.DialogResult = true;
        this.Close();
    }

    /// <summary>
    /// キャンセルをクリックされました時の動作
    /// </summary>
    /// <param name="sender">このコントロールの論理ツリー内にあるソース要素</param>
    /// <param name="e">各イベントの内容</param>
    private void btnCancel_Click(object sender, RoutedEventArgs e)
    {
        // No page check runs on cancel. DialogResult false is set and the window closes, and any
        // values the pages already wrote into the bound data are not rolled back here.
        this.DialogResult = false;
        this.Close();
    }

    /// <summary>
    /// ヘルプボタンがクリックされました時の動作
    /// </summary>
    /// <param name="sender">このコントロールの論理ツリー内にあるソース要素</param>
    /// <param name="e">各イベントの内容</param>
    private void btnHelp_Click(object sender, RoutedEventArgs e)
    {
        // HelpId is whatever ShowCategory last set for the current category and dialog type, and
        // it may be empty.
        try
        {
            Manager.App.ShowHelp(this.HelpId);
        }
        catch(Exception oException)
        {
            // Any exception from showing help goes to HandleException with true instead of leaving
            // the click handler.
            this.HandleException(oException, true);
        }
    }

    #endregion
}
