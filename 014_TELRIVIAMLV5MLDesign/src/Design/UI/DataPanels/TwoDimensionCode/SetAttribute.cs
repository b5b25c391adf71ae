/*
 * Adapts the shared attribute editor to a two-dimension-code panel by reading and writing print
 * mode, the mouse-operation flag and print condition settings directly on the panel's Data object.
 * Showing and clearing a description are forwarded to the panel. The update hooks call the panel's
 * UpdatingData and UpdatedData only once IsLoaded is true.
 */
using System;

using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.Component;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.MLDesign.Design.Data;

using static TELRIVIA.MLV5.MLDesign.Design.Manager;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.DataPanels.TwoDimensionCode
{
    public class SetAttribute : CommonAttribute
    {
        private Panel m_oParentPanel;

        public SetAttribute(Panel oParentPanel)
            : base(oParentPanel.Data, null)
        {

            // Assigned before UpdatePrintColor so that any use of the overridden properties during
            // that call can reach the panel.
            this.m_oParentPanel = oParentPanel;

            this.UpdatePrintColor();

        }

        public override EnumPrintMode PrintMode
        {
            get { return this.m_oParentPanel.Data.PrintMode; }
            set { this.m_oParentPanel.Data.PrintMode = value; }
        }

        public override bool CanMouseOperation
        {
            get { return this.m_oParentPanel.Data.CanMouseOperation; }
            set { this.m_oParentPanel.Data.CanMouseOperation = value; }
        }

        public override PrintConditionSettings PrintConditionSettings
        {
            get { return this.m_oParentPanel.Data.PrintConditionSettings; }
            set { this.m_oParentPanel.Data.PrintConditionSettings = value; }
        }

        protected override void OnShowDescription(String sTitle, String sDescription)
        {
            this.m_oParentPanel.ShowDescription(sTitle, sDescription);
        }

        protected override void OnClearDescription()
        {
            // The parameterless overload serves as the clearing form.
            this.m_oParentPanel.ShowDescription();
        }

        protected override DesignUndoBufferInfo OnUpdatingData()
        {
            DesignUndoBufferInfo oInfo = null;

            // Before loading finishes, the caller receives null instead of panel undo info.
            if (this.IsLoaded)
            {
                oInfo = this.m_oParentPanel.UpdatingData();
            }

            return oInfo;
        }

        protected override void OnUpdatedData()
        {
            if (this.IsLoaded)
            {
                this.m_oParentPanel.UpdatedData();
            }
        }
    }
}
