/*
 * Runs a multi-page wizard that creates a variable and then a barcode, composite symbol or RFID
 * design object bound to it. The first page's choices send the user down one of three branches: a
 * JAN/EAN template then a join variable, an EAN/UCC template then a symbol variable, or an RFID
 * template then a join plus RFID variable. MovePage shows a page and records it in m_eCurrentPage,
 * and both button handlers switch on that value. Second-step pages are created on first use and
 * kept, while third-step pages are rebuilt each time they are entered. On completion the variable
 * is created through an undo buffer, the new object is left in DataContext and DialogResult is set
 * to true. Closing any other way asks for confirmation, unless the user already declined an RFID
 * overwrite.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using DevExpress.Xpf.Editors;
using TELRIVIA.MLV5;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.Printer;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.MLDesign.Design.Data;
using TELRIVIA.MLV5.MLDesign.Design.UI.SymbolWizardPages;
using TELRIVIA.MLV5.Common.Design;
using Library = TELRIVIA.MLV5.Common.Variable.Library;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.Dialog
{
    using Manager = TELRIVIA.MLV5.MLDesign.Manager;
    /// <summary>
    /// SymbolWizard.xaml の相互作用ロジック
    /// </summary>
    public partial class SymbolWizard : ThemedWindowBase
    {
        #region 定数

        /// <summary>
        /// 画面ID
        /// </summary>
        private enum EnumPage
        {
            /// <summary>
            /// １枚目：プロパティー設定
            /// </summary>
            SetBasic = 0,
            /// <summary>
            /// ２枚目：ＪＡＮ／ＥＡＮテンプレート選択
            /// </summary>
            SelectJanEan,
            /// <summary>
            /// ３枚目：連結変数設定
            /// </summary>
            SetJoinVariable,
            /// <summary>
            /// ２枚目：ＥＡＮ／ＵＣＣテンプレート選択
            /// </summary>
            SelectEanUcc,
            /// <summary>
            /// ３枚目：シンボル変数設定
            /// </summary>
            SetSymbolVariable,
            /// <summary>
            /// ２枚目：ＲＦＩＤ変数テンプレート選択
            /// </summary>
            SelectRFIDVariable,
            /// <summary>
            /// ３枚目：連結変数とＲＦＩＤ変数設定
            /// </summary>
            SetRFIDJoinVariable
        }
        #endregion

        #region 変数

        /// <summary>
        /// 元に戻す／やり直す用のバッファ（デザイナーオブジェクト）
        /// </summary>
        Design.Manager.DesignUndoBufferInfo m_oUndoBufferInfo;

        /// <summary>
        /// 元に戻す／やり直す用のバッファ（ＲＦＩＤ）
        /// </summary>
        Design.Manager.DesignUndoBufferInfo m_oUndoBufferInfoRFID;

        /// <summary>
        /// 現在の画面ＩＤ
        /// </summary>
        EnumPage m_eCurrentPage;

        /// <summary>
        /// １枚目：プロパティー設定画面
        /// </summary>
        SetBasic m_oSetBasic = new SetBasic();

        /// <summary>
        /// ２枚目：ＪＡＮ／ＥＡＮテンプレート選択画面
        /// </summary>
        SelectJanEan m_oSelectJanEan;

        /// <summary>
        /// ３枚目：連結変数設定画面
        /// </summary>
        SetJoinVariable m_oSetJoinVariable;

        /// <summary>
        /// ３枚目：ＲＦＩＤ連結変数設定画面
        /// </summary>
        SetRFIDJoinVariable m_oSetRFIDJoinVariable;

        /// <summary>
        /// ２枚目：ＥＡＮ／ＵＣＣテンプレート選択画面
        /// </summary>
        SelectEanUcc m_oSelectEanUcc;

        /// <summary>
        /// ３枚目：シンボル変数設定画面
        /// </summary>
        SetSymbolVariable m_oSetSymbolVariable;

        /// <summary>
        /// ２枚目：ＲＦＩＤ変数テンプレート選択画面
        /// </summary>
        SelectRFIDVariable m_oSelectRFIDVariable;

        /// <summary>
        /// ＲＦＩＤ
        /// </summary>
        MLV5.Common.Design.Data.Rfid m_oRfid;

        /// <summary>
        /// ＲＦＩＤ上書き時にキャンセルかどうか
        /// </summary>
        bool m_bIsCancelRFIDOverwrite;
        #endregion

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="oUndoBufferInfo">元に戻す／やり直し用バッファ</param>
        /// <param name="oUndoBufferInfoRFID">元に戻す／やり直し用バッファ（RFID）</param>
        public SymbolWizard(Design.Manager.DesignUndoBufferInfo oUndoBufferInfo, Design.Manager.DesignUndoBufferInfo oUndoBufferInfoRFID)
        {
            InitializeComponent();

            // Both undo buffers are only handed to the create calls at the final step. The RFID
            // buffer is chosen only on the RFID branch, and only when an existing RFID object was
            // found and cloned.
            m_oUndoBufferInfo = oUndoBufferInfo;
            m_oUndoBufferInfoRFID = oUndoBufferInfoRFID;

            this.Title = GetString("Window.Title");
            
            // Without this call m_eCurrentPage would still be SetBasic, since that is the enum's
            // zero value. However, no page content, guide text or HelpId would be set.
            MovePage(EnumPage.SetBasic);
        }

        #endregion

        #region 画面遷移

        /// <summary>
        /// 指定された画面を表示する
        /// </summary>
        /// <param name="ePage">画面ＩＤ</param>
        private void MovePage(EnumPage ePage)
        {
            // Each case sets the same things for its page: whether Back is enabled, the Next
            // button caption (the BtnNext resource on the first two steps, BtnComplete on the
            // three final pages), the control shown in usrPageContent, the guide text and HelpId.
            // An ePage without a case changes nothing except m_eCurrentPage.
            switch (ePage)
            {
                case EnumPage.SetBasic:
                    // Back is disabled only on the first page, which is why btnBack_Click has no
                    // SetBasic case.
                    btnBack.IsEnabled = false;
                    btnNext.Content = GetString("BtnNext.Content");

                    usrPageContent.Content = m_oSetBasic;

                    ctlContent.GuideText = GetString("SetBasic.GuideText");

                    // HelpId is read by btnHelp_Click, so the help button always opens the topic
                    // of the page currently shown.
                    HelpId = "MLDesign_Dialog_Design_SymbolWizard_SetItemName";
                    break;

                case EnumPage.SelectJanEan:
                    btnBack.IsEnabled = true;
                    btnNext.Content = GetString("BtnNext.Content");

                    usrPageContent.Content = m_oSelectJanEan;

                    // The guide text is formatted with the printer symbol-table entry for the
                    // symbol type chosen on the first page, so it names the JAN/EAN variant picked
                    // there.
                    ctlContent.GuideText = GetString("SelectJanEan.GuideText", MLDesign.Manager.Printer.Symbols[this.m_oSetBasic.SymbolType]);

                    HelpId = "MLDesign_Dialog_Design_SymbolWizard_SelectJanEan";
                    break;

                case EnumPage.SetJoinVariable:
                    btnBack.IsEnabled = true;
                    btnNext.Content = GetString("BtnComplete.Content");

                    usrPageContent.Content = m_oSetJoinVariable;

                    ctlContent.GuideText = GetString("SetJoinVariable.GuideText");

                    HelpId = "MLDesign_Dialog_Design_SymbolWizard_JoinVariable";
                    break;

                case EnumPage.SelectEanUcc:
                    btnBack.IsEnabled = true;
                    btnNext.Content = GetString("BtnNext.Content");

                    usrPageContent.Content = m_oSelectEanUcc;

                    ctlContent.GuideText = GetString("SelectEanUcc.GuideText");

                    HelpId = "MLDesign_Dialog_Design_SymbolWizard_SelectEanUcc";
                    break;

                case EnumPage.SetSymbolVariable:
                    btnBack.IsEnabled = true;
                    btnNext.Content = GetString("BtnComplete.Content");

                    usrPageContent.Content = this.m_oSetSymbolVariable;

                    ctlContent.GuideText = GetString("SetSymbolVariable.GuideText");

                    HelpId = "MLDesign_Dialog_Design_SymbolWizard_SymbolVariable";
                    break;

                case EnumPage.SelectRFIDVariable:
                    btnBack.IsEnabled = true;
                    btnNext.Content = GetString("BtnNext.Content");

                    usrPageContent.Content = this.m_oSelectRFIDVariable;

                    // The guide text names the RFID configuration chosen on the first page, using
                    // the display string of its EnumRFIDConfiguration value.
                    ctlContent.GuideText = GetString("SelectRFIDVariable.GuideText", MLV5.Common.Variable.DisplayStringAttributeVariable.GetEnumDisplayString(typeof(EnumRFIDConfiguration), m_oSetBasic.RFIDConfiguration));

                    HelpId = "MLDesign_Dialog_Design_SymbolWizard_SelectRFIDVariable";
                    break;

                case EnumPage.SetRFIDJoinVariable:
                    btnBack.IsEnabled = true;
                    btnNext.Content = GetString("BtnComplete.Content");

                    usrPageContent.Content = this.m_oSetRFIDJoinVariable;

                    ctlContent.GuideText = GetString("SetRFIDJoinVariable.GuideText");

                    HelpId = "MLDesign_Dialog_Design_SymbolWizard_RFIDJoinVariable";
                    break;
            }
            // Recorded after the switch. Both btnBack_Click and btnNext_Click dispatch on this
            // value, so it has to match the page shown in usrPageContent.
            m_eCurrentPage = ePage;
        }

        #endregion

        #region [戻る]ボタンがクリックされた
        /// <summary>
        /// [戻る]ボタンがクリックされた
        /// </summary>
        /// <param name="sender"><see cref="object"/>オブジェクト</param>
        /// <param name="e"><see cref="RoutedEventArgs"/>オブジェクト</param> 
        private void btnBack_Click(object sender, RoutedEventArgs e)
        {
            // Each page returns to its predecessor on its own branch; for example,
            // SetSymbolVariable goes to SelectEanUcc, which goes to SetBasic. The earlier page
            // keeps its inputs because the same page object is shown again. Moving forward again
            // from a second-step page rebuilds the third page.
            switch (m_eCurrentPage)
            {
                case EnumPage.SelectJanEan:
                    MovePage(EnumPage.SetBasic);
                    break;

                case EnumPage.SetJoinVariable:
                    MovePage(EnumPage.SelectJanEan);
                    break;

                case EnumPage.SetRFIDJoinVariable:
                    MovePage(EnumPage.SelectRFIDVariable);
                    break;

                case EnumPage.SelectEanUcc:
                    MovePage(EnumPage.SetBasic);
                    break;

                case EnumPage.SetSymbolVariable:
                    MovePage(EnumPage.SelectEanUcc);
                    break;

                case EnumPage.SelectRFIDVariable:
                    MovePage(EnumPage.SetBasic);
                    break;
            }
        }

        #endregion

        #region [次へ]ボタンがクリックされた
        /// <summary>
        /// [次へ]ボタンがクリックされた
        /// </summary>
        /// <param name="sender"><see cref="object"/>オブジェクト</param>
        /// <param name="e"><see cref="RoutedEventArgs"/>オブジェクト</param> 
        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            string sErrorMessage;

            switch (this.m_eCurrentPage)
            {
                case EnumPage.SetBasic:
                    // Every page follows the same pattern. When Validate returns false with a
                    // message, the warning is shown and the wizard stays on the page.
                    if (!this.m_oSetBasic.Validate(out sErrorMessage))
                    {
                        MessageBoxBase.ShowWarnningLevelMessage(sErrorMessage);
                        return;
                    }

                    // JAN/EAN-13 and JAN/EAN-8 go to the JAN/EAN template page, an RFID variable
                    // goes to the RFID template page, and every other case goes to the EAN/UCC
                    // template page. The symbol-type test runs first, so it decides the branch
                    // whenever it matches.
                    if (this.m_oSetBasic.SymbolType == EnumSymbolTypes.JanEan13 || this.m_oSetBasic.SymbolType == EnumSymbolTypes.JanEan8)
                    {
                        // The page and its double-click handler are created once. Later visits
                        // only refresh SymbolType, so switching between JAN/EAN-13 and JAN/EAN-8
                        // on the first page updates the existing page.
                        if (this.m_oSelectJanEan == null)
                        {
                            this.m_oSelectJanEan = new SelectJanEan(this.m_oSetBasic.SymbolType);
                            this.m_oSelectJanEan.lstTemplate.MouseDoubleClick += new MouseButtonEventHandler(lstTemplate_JanEan_MouseDoubleClick);
                        }
                        else
                        {
                            this.m_oSelectJanEan.SymbolType = this.m_oSetBasic.SymbolType;
                        }

                        MovePage(EnumPage.SelectJanEan);
                    }
                    else if (this.m_oSetBasic.IsRFIDVariable)
                    {
                        // The search for an existing RFID object and the overwrite question run
                        // only when the RFID template page is first created. Going back and
                        // forward again only refreshes its RFIDConfiguration.
                        if (this.m_oSelectRFIDVariable == null)
                        {
                            // The front view is searched first, and the back view only if nothing
                            // was found there. The first Rfid found is cloned into m_oRfid, and it
                            // is this clone that the final step renames and binds.
                            if (Manager.Design.DesignFrontView.ViewModel.DesignObjects != null)
                            {
                                foreach (DesignObject oDesignObject in Manager.Design.DesignFrontView.ViewModel.DesignObjects)
                                {
                                    if (oDesignObject is Rfid)
                                    {
                                        m_oRfid = ((Rfid)oDesignObject).Clone() as Rfid;
                                        break;
                                    }
                                }
                            }
                            
                            if (m_oRfid == null)
                            {
                                if (Manager.Design.DesignBackView.ViewModel.DesignObjects != null)
                                {
                                    foreach (DesignObject oDesignObject in Manager.Design.DesignBackView.ViewModel.DesignObjects)
                                    {
                                        if (oDesignObject is Rfid)
                                        {
                                            m_oRfid = ((Rfid)oDesignObject).Clone() as Rfid;
                                            break;
                                        }
                                    }
                                }
                            }

                            // When an RFID object already exists, the user is asked whether to
                            // overwrite it, with No as the default answer.
                            if (m_oRfid != null)
                            {
                                MessageBoxResult oOverwriteRFIDResult = MessageBoxBase.ShowQuestionLevelMessage(GetString("OverwriteRFID.MsgBoxTxt"), System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxResult.No);
                                // Answering No sets the flag that lets ThemedWindowBase_Closing
                                // skip its own confirmation. It then sets DialogResult to false,
                                // which closes a window shown with ShowDialog.
                                if (oOverwriteRFIDResult == System.Windows.MessageBoxResult.No)
                                {
                                    m_bIsCancelRFIDOverwrite = true;
                                    this.DialogResult = false;
                                }
                            }

                            // After a Yes answer m_oRfid stays set. At the final step it selects
                            // m_oUndoBufferInfoRFID, and it is reused as the returned object
                            // instead of a new Rfid.
                            m_oSelectRFIDVariable = new SelectRFIDVariable(this.m_oSetBasic.RFIDConfiguration);
                            this.m_oSelectRFIDVariable.lstTemplate.MouseDoubleClick += new MouseButtonEventHandler(lstTemplate_RFIDVariable_MouseDoubleClick);
                        }
                        else
                        {
                            this.m_oSelectRFIDVariable.RFIDConfiguration = this.m_oSetBasic.RFIDConfiguration;
                        }

                        MovePage(EnumPage.SelectRFIDVariable);
                    }
                    else
                    {
                        // The EAN/UCC page takes nothing from the first page, so it is created
                        // once and reused as is on later visits.
                        if (this.m_oSelectEanUcc == null)
                        {
                            this.m_oSelectEanUcc = new SelectEanUcc();
                            this.m_oSelectEanUcc.lstTemplate.MouseDoubleClick += new MouseButtonEventHandler(lstTemplate_MouseDoubleClick);
                        }

                        MovePage(EnumPage.SelectEanUcc);
                    }
                    break;

                case EnumPage.SelectJanEan:
                    if (!this.m_oSelectJanEan.Validate(out sErrorMessage))
                    {
                        MessageBoxBase.ShowWarnningLevelMessage(sErrorMessage);
                        return;
                    }

                    // If GetConfiguration returns null, the wizard stays on this page without
                    // showing a message.
                    JanEanTemplateInfo oJanEan = this.m_oSelectJanEan.GetConfiguration();
                    if (oJanEan != null)
                    {
                        // The third page is rebuilt on every Next from here, so inputs typed on an
                        // earlier visit are discarded. Its join-variable name defaults to the item
                        // name entered on the first page.
                        this.m_oSetJoinVariable = new SetJoinVariable(oJanEan);
                        this.m_oSetJoinVariable.txtJoinVariableName.Text = this.m_oSetBasic.txtObjectItemName.Text;
                        MovePage(EnumPage.SetJoinVariable);
                    }
                    break;

                case EnumPage.SelectEanUcc:
                    if (!this.m_oSelectEanUcc.Validate(out sErrorMessage))
                    {
                        MessageBoxBase.ShowWarnningLevelMessage(sErrorMessage);
                        return;
                    }

                    AITemplateInfo oAI = this.m_oSelectEanUcc.GetConfiguration();
                    if (oAI != null)
                    {
                        // As in the JAN/EAN branch, the symbol-variable page is rebuilt each time
                        // from the chosen AITemplateInfo.
                        this.m_oSetSymbolVariable = new SetSymbolVariable(oAI);


                        string sDefaultVariableName;
                        // Library.GetDefaultVariableName produces the default from all current
                        // variables and the template's DisplayName. It only pre-fills the text
                        // box, so the user can change it before pressing Complete.
                        Library.GetDefaultVariableName(Manager.Variable.GetVariables(), oAI.DisplayName,
                            out sDefaultVariableName);
                        this.m_oSetSymbolVariable.txtSymbolVariableName.Text = sDefaultVariableName;
                        MovePage(EnumPage.SetSymbolVariable);
                    }
                    break;

                case EnumPage.SelectRFIDVariable:
                    if (!this.m_oSelectRFIDVariable.Validate(out sErrorMessage))
                    {
                        MessageBoxBase.ShowWarnningLevelMessage(sErrorMessage);
                        return;
                    }

                    RFIDVariableTemplateInfo oRFIDVariableTemplate = this.m_oSelectRFIDVariable.GetConfiguration();
                    if (oRFIDVariableTemplate != null)
                    {
                        this.m_oSetRFIDJoinVariable = new SetRFIDJoinVariable(oRFIDVariableTemplate);
                        // The RFID variable name is pre-filled from Manager.Variable for the
                        // template's RFID configuration. Unlike the other two branches, the item
                        // name from the first page is not used here.
                        string sDefaultRFIDVariableName = Manager.Variable.GetRFIDVariableName(oRFIDVariableTemplate.RFIDConfiguration);

                        this.m_oSetRFIDJoinVariable.txtRFIDVariableName.Text = sDefaultRFIDVariableName;

                        MovePage(EnumPage.SetRFIDJoinVariable);
                    }

                    break;

                case EnumPage.SetJoinVariable:
                case EnumPage.SetSymbolVariable:
                case EnumPage.SetRFIDJoinVariable:
                    // The three final pages share the completion code. This block only picks which
                    // page's Validate to call, and the same three-way test is repeated below to
                    // pick the create method.
                    if (m_eCurrentPage == EnumPage.SetJoinVariable)
                    {
                        if (!this.m_oSetJoinVariable.Validate(out sErrorMessage))
                        {
                            MessageBoxBase.ShowWarnningLevelMessage(sErrorMessage);
                            return;
                        }
                    }
                    else if (m_eCurrentPage == EnumPage.SetRFIDJoinVariable)
                    {
                        if (!this.m_oSetRFIDJoinVariable.Validate(out sErrorMessage))
                        {
                            MessageBoxBase.ShowWarnningLevelMessage(sErrorMessage);
                            return;
                        }
                    }
                    else
                    {
                        if (!this.m_oSetSymbolVariable.Validate(out sErrorMessage))
                        {
                            MessageBoxBase.ShowWarnningLevelMessage(sErrorMessage);
                            return;
                        }
                    }
                    EnumSymbolTypes eSymbolType = this.m_oSetBasic.SymbolType;

                    VariableItem oVariable;
                    if (m_eCurrentPage == EnumPage.SetJoinVariable)
                    {
                        // If the create call fails, the error is shown and the wizard stays on the
                        // page, so the user can correct the input and press Complete again.
                        if (!this.m_oSetJoinVariable.CreateJoinVariable(eSymbolType, m_oUndoBufferInfo, out oVariable, out sErrorMessage))
                        {
                            MessageBoxBase.ShowErrorLevelMessage(sErrorMessage);
                            return;
                        }
                    }
                    else if (m_eCurrentPage == EnumPage.SetRFIDJoinVariable)
                    {
                        // The template is read again from the selection page. If it returns null,
                        // the SGTIN configuration and a company-prefix length of 9 are used instead.
                        RFIDVariableTemplateInfo oRFIDTemplate = m_oSelectRFIDVariable.GetConfiguration();
                        EnumRFIDConfiguration eRFIDConfiguration = EnumRFIDConfiguration.SGTIN;
                        int iGS1CompanyPrefixDigit = 9;
                        if (oRFIDTemplate != null)
                        {
                            eRFIDConfiguration = oRFIDTemplate.RFIDConfiguration;
                            iGS1CompanyPrefixDigit = oRFIDTemplate.GS1CompanyPrefixDigit;
                        }
                        // The RFID undo buffer is used only when an existing RFID object was
                        // cloned while the RFID template page was being created. Otherwise the
                        // design-object buffer is used, as in the other branches.
                        if(!this.m_oSetRFIDJoinVariable.CreateJoinAndRFIDVariable(eRFIDConfiguration, iGS1CompanyPrefixDigit, m_oRfid != null ? m_oUndoBufferInfoRFID : m_oUndoBufferInfo,
                            out oVariable, out sErrorMessage))
                        {
                            MessageBoxBase.ShowErrorLevelMessage(sErrorMessage);
                            return;
                        }
                    }
                    else
                    {

                        if (!this.m_oSetSymbolVariable.CreateSymbolVariable(eSymbolType, m_oUndoBufferInfo, out oVariable, out sErrorMessage))
                        {
                            MessageBoxBase.ShowErrorLevelMessage(sErrorMessage);
                            return;
                        }
                    }
                    // A create call can succeed yet return no variable. In that case no object is
                    // built, DialogResult is not set and the dialog stays open.
                    if (oVariable != null)
                    {
                        if(!this.m_oSetBasic.IsRFIDVariable)
                        {
                            // The printer's symbol table maps the symbol type to a group. Only
                            // Barcode and Composition build an object; for any other group
                            // DataContext is left as it was, and DialogResult is still set to true
                            // below.
                            EnumSymbolGroup eSymbolGroup = MLDesign.Manager.Printer.Symbols.GetGroup(eSymbolType);
                            switch (eSymbolGroup)
                            {
                                case EnumSymbolGroup.Barcode:
                                    // For example, with an item name entered and JAN/EAN-13
                                    // chosen, the barcode gets that name, EnumDataType.Variable,
                                    // the new variable's Number, BarcodeType JanEan13 and, below,
                                    // the JAN/EAN MOD10 check digit.
                                    Barcode oObjectBarcode = Barcode.CreateDefaultDataInstance();
                                    oObjectBarcode.Name = this.m_oSetBasic.txtObjectItemName.Text;
                                    oObjectBarcode.DataType = EnumDataType.Variable;
                                    oObjectBarcode.VariableNumber = oVariable.Number;
                                    oObjectBarcode.BarcodeType = eSymbolType;
                                    // IsChecked is a bool?, and Equals(true) is false for both
                                    // false and null. An unset check box therefore counts as
                                    // unchecked, and the description is set to None.
                                    if (this.m_oSetBasic.chkAddCharDescription.IsChecked.Equals(true))
                                    {
                                        oObjectBarcode.AddCharDescription = this.m_oSetBasic.AddCharDescriptionType;
                                        if (oObjectBarcode.AddCharDescription == EnumAddCharDescription.GuardbarEnabled)
                                        {
                                            // For the guard-bar description, the character
                                            // type comes from the printer's first description
                                            // font. When there is no printer information or no
                                            // font, the barcode's default type is kept.
                                            List<Font> lstFont = null;
                                            if (MLV5.MLDesign.Manager.Design.PrinterInfo != null)
                                            {
                                                lstFont = MLV5.MLDesign.Manager.Design.PrinterInfo.DescriptionFonts.ToList();
                                                if (lstFont != null && lstFont.Count > 0)
                                                {
                                                    oObjectBarcode.CharDescriptionTypeSettings.CharType = lstFont[0].FontBasic.Model;
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        oObjectBarcode.AddCharDescription = EnumAddCharDescription.None;
                                    }
                                    // Only the two JAN/EAN symbol types get the JAN/EAN MOD10
                                    // check digit. Other barcode types keep whatever
                                    // CreateDefaultDataInstance gave them.
                                    if (eSymbolType == EnumSymbolTypes.JanEan13 || eSymbolType == EnumSymbolTypes.JanEan8)
                                    {
                                        oObjectBarcode.CheckDigitType = EnumCheckDigitType.JAN_EAN_MOD10;
                                    }

                                    DataContext = oObjectBarcode;
                                    break;

                                case EnumSymbolGroup.Composition:
                                    CompositeSymbol oObjectCompositeSymbol = new CompositeSymbol();
                                    oObjectCompositeSymbol.Name = this.m_oSetBasic.txtObjectItemName.Text;
                                    oObjectCompositeSymbol.DataType = EnumDataType.Variable;
                                    // A composite symbol binds the variable through
                                    // VariableNumber1. It is created with new rather than
                                    // CreateDefaultDataInstance and gets no description settings.
                                    oObjectCompositeSymbol.VariableNumber1 = oVariable.Number;
                                    oObjectCompositeSymbol.CompositeType = eSymbolType;

                                    DataContext = oObjectCompositeSymbol;
                                    break;
                            }
                        }
                        else
                        {
                            // If no RFID object was found on either view, a new Rfid is created.
                            // Otherwise the clone taken earlier is updated, so its other settings
                            // carry over.
                            if(this.m_oRfid == null)
                            {
                                this.m_oRfid = new Rfid();
                            }
                            this.m_oRfid.Name = this.m_oSetBasic.txtObjectItemName.Text;
                            this.m_oRfid.CommunicationBand = EnumCommunicationBand.UHF;
                            // The EPC variable is bound only when the band settings object is a
                            // UHFSettings after the band is set to UHF. Otherwise the Rfid is
                            // returned with its name and band but no variable binding.
                            if(this.m_oRfid.CommunicationBandSettings is UHFSettings)
                            {
                                UHFSettings oUHFSettings = this.m_oRfid.CommunicationBandSettings as UHFSettings;
                                oUHFSettings.DataTypeUHF = EnumDataType.Variable;
                                oUHFSettings.VariableNumberEPC = oVariable.Number;
                            }

                            DataContext = this.m_oRfid;
                        }

                        // Setting DialogResult to true closes the window with the built object in
                        // DataContext. Closing then skips the cancel confirmation because
                        // DialogResult is true.
                        this.DialogResult = true;
                    }
                    break;
            }
        }

        /// <summary>
        /// ＪＡＮ／ＥＡＮテンプレートのマウス・ダブル・クリック処理
        /// </summary>
        /// <param name="sender">リスト</param>
        /// <param name="e">マウス情報</param>
        private void lstTemplate_JanEan_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {

            // Only a left-button double click acts on the list.
            if (e.ChangedButton != System.Windows.Input.MouseButton.Left)
            {
                return;
            }
            // Hit-tests the point under the mouse and walks up to the enclosing ListBoxEditItem. A
            // double click on empty list space has no item parent and is ignored.
            ListBoxEditItem oItem = DevExpress.Xpf.Core.Native.LayoutHelper.FindParentObject<ListBoxEditItem>(m_oSelectJanEan.lstTemplate.InputHitTest( e.GetPosition( m_oSelectJanEan.lstTemplate ) ) as DependencyObject );

            if (oItem == null)
            {
                return;
            }
            // Acts exactly like pressing Next, including validation. btnNext_Click does not use
            // the sender or event arguments passed on here.
            btnNext_Click(sender, e);
        }

        /// <summary>
        /// ＥＡＮ／ＵＣＣテンプレートのマウス・ダブル・クリック処理
        /// </summary>
        /// <param name="sender">リスト</param>
        /// <param name="e">マウス情報</param>
        private void lstTemplate_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {

            if (e.ChangedButton != System.Windows.Input.MouseButton.Left)
            {
                return;
            }
            // Uses the same item hit test as the JAN/EAN list, applied to the EAN/UCC page's list.
            ListBoxEditItem oItem = DevExpress.Xpf.Core.Native.LayoutHelper.FindParentObject<ListBoxEditItem>(m_oSelectEanUcc.lstTemplate.InputHitTest(e.GetPosition(m_oSelectEanUcc.lstTemplate)) as DependencyObject);

            if (oItem == null)
            {
                return;
            }
            btnNext_Click(sender, e);
        }

        /// <summary>
        /// ＲＦＩＤ変数のマウス・ダブル・クリック処理
        /// </summary>
        /// <param name="sender">リスト</param>
        /// <param name="e">マウス情報</param>
        private void lstTemplate_RFIDVariable_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {

            if (e.ChangedButton != System.Windows.Input.MouseButton.Left)
            {
                return;
            }
            // Uses the same item hit test, applied to the RFID template page's list.
            ListBoxEditItem oItem = DevExpress.Xpf.Core.Native.LayoutHelper.FindParentObject<ListBoxEditItem>(m_oSelectRFIDVariable.lstTemplate.InputHitTest(e.GetPosition(m_oSelectRFIDVariable.lstTemplate)) as DependencyObject);

            if (oItem == null)
            {
                return;
            }
            btnNext_Click(sender, e);
        }
        #endregion

        #region Closing

        /// <summary>
        /// 画面を閉じるときの処理
        /// </summary>
        /// <param name="sender"><see cref="object"/>オブジェクト</param>
        /// <param name="e"><see cref="CancelEventArgs"/>オブジェクト</param>
        private void ThemedWindowBase_Closing(object sender, CancelEventArgs e)
        {
            // DialogResult is a bool?, so != true covers both null (closed without a result) and
            // false. No confirmation is asked after a completed wizard or after the user declined
            // the RFID overwrite.
            if (this.DialogResult != true && !m_bIsCancelRFIDOverwrite)
            {
                // Answering No, which is the default, cancels the close and keeps the wizard open
                // on its current page.
                if (MessageBoxBase.ShowQuestionLevelMessage( GetString("BtnCancel.MsgBoxTxt"), MessageBoxButton.YesNo, MessageBoxResult.No ) == System.Windows.MessageBoxResult.No)
                {
                    e.Cancel = true;
                }
            }
        }
        #endregion

        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Manager.App.ShowHelp(HelpId);
            }
            catch (Exception oException)
            {
                // Errors raised while opening help go to HandleException instead of escaping the
                // click handler.
                HandleException(oException, true);
            }
        }

    }
}
