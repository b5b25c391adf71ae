/*
 * Shows a command's attribute settings inside a parent panel, working on the panel's data rather
 * than keeping its own. The constructor hands the panel's Data to CommonAttribute, and the
 * print-mode, mouse-operation and print-condition properties read and write that same object.
 * Description text and the before/after update steps are forwarded to the parent panel. Rotation
 * display follows the command's IsDesignArea flag.
 */
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;
using System.Windows;
using System.Windows.Controls;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.DataPanels.Command
{
    public class SetAttribute : CommonAttribute
    {
        /// <summary>
        /// Parent panel supplying the data, showing descriptions and receiving update
        /// notifications; set once in the constructor.
        /// </summary>
        Panel m_oParentPanel = null;

        public SetAttribute(Panel oParentPanel) : base(oParentPanel.Data, null)
        {
            m_oParentPanel = oParentPanel;
            // Must follow the field assignment, since the overridden print properties read through
            // m_oParentPanel.Data.
            this.UpdatePrintColor();
        }

        #region 印刷色

        /// <summary>
        /// 印刷ﾓｰﾄﾞ
        /// </summary>
        public override EnumPrintMode PrintMode
        {
            // Values live on the panel's data object, so changes made here are seen by the panel
            // directly.
            get => m_oParentPanel.Data.PrintMode;
            set => m_oParentPanel.Data.PrintMode = value;
        }

        /// <summary>
        /// On/Off（マウス操作可能か否か）
        /// </summary>
        public override bool CanMouseOperation
        {
            get => m_oParentPanel.Data.CanMouseOperation;
            set => m_oParentPanel.Data.CanMouseOperation = value;
        }

        /// <summary>
        /// 印刷条件
        /// </summary>
        public override PrintConditionSettings PrintConditionSettings
        {
            get => m_oParentPanel.Data.PrintConditionSettings;
            set => m_oParentPanel.Data.PrintConditionSettings = value;
        }

        #endregion


        /// <summary>
        /// 編集項目変更時処理
        /// </summary>
        /// <param name="sPropertyName">変更項目</param>
        public override void OnDataPropertyChanged(string sPropertyName)
        {
            base.OnDataPropertyChanged(sPropertyName);

            switch (sPropertyName)
            {
                // Re-evaluates rotation when the design-area flag changes; the Visible argument is
                // ignored by the override below.
                case "IsDesignArea":
                    this.ShowUpdateRotation(Visibility.Visible);
                    break;
            }
        }

        /// <summary>
        /// 回転を更新
        /// </summary>
        protected override void ShowUpdateRotation(Visibility eVisibility)
        {
            // When MyData is not a Command, neither branch runs and the base rotation display is
            // left as it was.
            if (MyData is TELRIVIA.MLV5.Common.Design.Data.Command == true)
            {
                // For example, IsDesignArea false yields Collapsed even when Visible was passed
                // in.
                if ((MyData as TELRIVIA.MLV5.Common.Design.Data.Command).IsDesignArea == true)
                {
                    base.ShowUpdateRotation(Visibility.Visible);
                }
                else
                {
                    base.ShowUpdateRotation(Visibility.Collapsed);
                }
            }
        }

        #region 説明

        /// <summary>
        /// 説明を更新
        /// </summary>
        /// <param name="sTitle">タイトル</param>
        /// <param name="sDescription">説明</param>
        protected override void OnShowDescription(string sTitle, string sDescription)
        {
            m_oParentPanel.ShowDescription(sTitle, sDescription);
        }

        /// <summary>
        /// 説明を消去
        /// </summary>
        protected override void OnClearDescription()
        {
            // The overload without arguments is used to clear the text.
            m_oParentPanel.ShowDescription();
        }
        #endregion

        #region バインディング

        /// <summary>
        /// 更新前処理
        /// </summary>
        protected override Design.Manager.DesignUndoBufferInfo OnUpdatingData()
        {
            Manager.DesignUndoBufferInfo oRet = null;

            // Before the control is loaded, the parent is not asked and null is returned.
            if (IsLoaded == true)
            {
                oRet = m_oParentPanel.UpdatingData();
            }

            return oRet;
        }

        /// <summary>
        /// 更新後処理
        /// </summary>
        protected override void OnUpdatedData()
        {
            // The parent panel is notified only when both flags are true.
            if (IsLoaded == true && DataContextChanged == true)
            {
                m_oParentPanel.UpdatedData();
            }
        }

        #endregion
    }
}
