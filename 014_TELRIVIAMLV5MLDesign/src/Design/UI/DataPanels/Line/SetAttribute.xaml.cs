/*
 * Attribute panel for a line element, built on CommonAttribute with the Reverse print colour
 * excluded. Print mode, the mouse-operation flag and print-condition settings are read from and
 * written straight to the parent panel's Data. Description, undo and update notifications go back
 * to that same parent panel. A change to the line's Direction re-evaluates the rotation control,
 * which is hidden for vertical lines. The print-colour controls are shown only when the configured
 * device type is TelriviaPrinter.
 */
using System.Windows;
using System.Collections.Generic;

using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;
using static TELRIVIA.MLV5.MLDesign.Design.Manager;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.DataPanels.Line
{
    using Manager = TELRIVIA.MLV5.MLDesign.Manager;
    public class SetAttribute : CommonAttribute
    {
        #region ● 디자인
        /// <summary>
        /// Owning panel; it supplies the Data that the overridden properties forward to and
        /// receives description and update notifications.
        /// </summary>
        private Panel m_oParentPanel;

        /// <summary>
        /// Reverse is the one print colour a line cannot take (no reverse command for lines).
        /// </summary>
        public SetAttribute(Panel oParentPanel) : base(oParentPanel.Data, new List<EnumPrintColor> { EnumPrintColor.Reverse })
        {
            m_oParentPanel = oParentPanel;
        }
        #endregion
        #region ● 오버라이드 속성
        public override EnumPrintMode PrintMode
        {
            get => m_oParentPanel.Data.PrintMode;
            set => m_oParentPanel.Data.PrintMode = value;
        }

        public override bool CanMouseOperation
        {
            get => m_oParentPanel.Data.CanMouseOperation;
            set => m_oParentPanel.Data.CanMouseOperation = value;
        }

        public override PrintConditionSettings PrintConditionSettings
        {
            get => m_oParentPanel.Data.PrintConditionSettings;
            set => m_oParentPanel.Data.PrintConditionSettings = value;
        }
        #endregion
        #region ● 오버라이드 함수
        public override void OnDataPropertyChanged(string sPropertyName)
        {
            base.OnDataPropertyChanged(sPropertyName);
            // Base handling runs first; only Direction needs extra work here, because it decides
            // whether rotation can be offered.
            switch (sPropertyName)
            {
                case "Direction":
                    {
                        ShowUpdateRotation(Visibility.Visible);
                    }
                    break;
            }
        }
        #endregion
        #region ● 함수
        protected override void UpdatePrintColor()
        {
            // Any device type other than TelriviaPrinter collapses both the label and the colour
            // grid.
            if (EnumDeviceType.TelriviaPrinter == Manager.Design.Settings.DeviceType)
            {
                lblPrintColor.Visibility = Visibility.Visible;
                grdColor.Visibility = Visibility.Visible;
            }
            else
            {
                lblPrintColor.Visibility = Visibility.Collapsed;
                grdColor.Visibility = Visibility.Collapsed;
            }
        }

        protected override void ShowUpdateRotation(Visibility eVisibility)
        {
            // When MyData is not a Line, nothing is shown or hidden. The passed visibility is
            // ignored and replaced by one derived from Direction: Vertical collapses the rotation
            // control, and any other direction shows it.
            if (MyData is TELRIVIA.MLV5.Common.Design.Data.Line)
            {
                var oLine = MyData as TELRIVIA.MLV5.Common.Design.Data.Line;
                if (EnumDirection.Vertical == oLine.Direction)
                    base.ShowUpdateRotation(Visibility.Collapsed);
                else
                    base.ShowUpdateRotation(Visibility.Visible);
            }
        }
        #endregion
        #region ● 오버라이드 이벤트
        protected override void OnShowDescription(string sTitle, string sDescription)
        {
            m_oParentPanel.ShowDescription(sTitle, sDescription);
        }

        protected override void OnClearDescription()
        {
            m_oParentPanel.ShowDescription();
        }

        protected override DesignUndoBufferInfo OnUpdatingData()
        {
            DesignUndoBufferInfo oDesignUndoBufferInfo = null;
            // Before the control is loaded, no undo entry is requested and null is returned.
            if (IsLoaded)
                oDesignUndoBufferInfo = m_oParentPanel.UpdatingData();

            return oDesignUndoBufferInfo;
        }

        protected override void OnUpdatedData()
        {
            // The parent is told about the finished update only once the control is loaded and
            // DataContextChanged holds.
            if (IsLoaded && DataContextChanged)
                m_oParentPanel.UpdatedData();
        }
        #endregion
    }
}
