/*
 * Supplies the attribute section for the circle panel. It plugs the circle's print mode,
 * mouse-operation flag and print-condition settings into a shared attribute editor by reading and
 * writing them through the parent panel's current Data. The base editor also receives a one-item
 * list of print colors. Description and undo requests raised by the base editor are routed to the
 * parent panel, which holds the undo snapshot between UpdatingData and UpdatedData.
 */
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;
using System.Collections.Generic;
using System.Windows;
using static TELRIVIA.MLV5.MLDesign.Design.Manager;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.DataPanels.Circle
{
    /// <summary>
    /// 「属性」プロパティ設定画面クラス
    /// </summary>
    public class SetAttribute : CommonAttribute
    {
        /// <summary>
        /// 親クラスを設定します。
        /// </summary>
        Panel m_oParentPanel = null;

        /// <summary>
        /// 「属性」プロパティ設定画面クラスを初期化します。
        /// </summary>
        public SetAttribute(Panel oParentPanel)
            : base(oParentPanel.Data,
                   new List<EnumPrintColor>{ 
                       EnumPrintColor.Reverse})
        {
            // Kept so every override below reads the parent's Data at call time and therefore
            // follows whichever object Show last set.
            this.m_oParentPanel = oParentPanel;
        }

        /// <summary>
        /// Each get and set goes straight to the parent's current circle; nothing is cached in this
        /// section.
        /// </summary>
        public override EnumPrintMode PrintMode
        {
            get
            {
                return this.m_oParentPanel.Data.PrintMode;
            }
            set
            {
                this.m_oParentPanel.Data.PrintMode = value;
            }
        }

        public override bool CanMouseOperation
        {
            get
            {
                return this.m_oParentPanel.Data.CanMouseOperation;
            }
            set
            {
                this.m_oParentPanel.Data.CanMouseOperation = value;
            }
        }

        public override PrintConditionSettings PrintConditionSettings
        {
            get
            {
                return this.m_oParentPanel.Data.PrintConditionSettings;
            }
            set
            {
                this.m_oParentPanel.Data.PrintConditionSettings = value;
            }
        }

        protected override void UpdatePrintColor()
        {
            // The print-color label and grid are shown only for the TelriviaPrinter device; any
            // other device type hides them.
            if (TELRIVIA.MLV5.MLDesign.Manager.Design.Settings.DeviceType == EnumDeviceType.TelriviaPrinter)
            {
                //モノクロ設定時は無条件表示
                this.lblPrintColor.Visibility = Visibility.Visible;
                this.grdColor.Visibility = Visibility.Visible;
            }
            else
            {
                //カラー設定時は非表示
                this.lblPrintColor.Visibility = Visibility.Collapsed;
                this.grdColor.Visibility = Visibility.Collapsed;
            }
        }

        protected override void OnShowDescription(string sTitle, string sDescription)
        {
            // Descriptions raised by the base editor are shown on the parent panel.
            m_oParentPanel.ShowDescription(sTitle, sDescription);
        }

        protected override void OnClearDescription()
        {
            // Clearing the description restores the parent's default title and text.
            m_oParentPanel.ShowDescription();
        }

        /// <summary>
        /// 編集開始前の前処理を行います。
        /// </summary>
        protected override DesignUndoBufferInfo OnUpdatingData()
        {
            // Stays null while the UI is not loaded, so the base receives no undo state in that
            // case.
            Manager.DesignUndoBufferInfo oUndoBufferInfo = null;

            //UIが読み込まれていたら
            if (IsLoaded)
            {
                oUndoBufferInfo = m_oParentPanel.UpdatingData();
            }

            return oUndoBufferInfo;
        }

        /// <summary>
        /// 編集完了後の後処理を行います。
        /// </summary>
        protected override void OnUpdatedData()
        {
            //UIが読み込まれていたら
            if (IsLoaded && this.DataContextChanged)
            {
                // Registration happens only when the section is loaded and the base's
                // DataContextChanged flag is true; otherwise the parent keeps its captured undo
                // state.
                m_oParentPanel.UpdatedData();
            }
        }
    }
}
