/*
 * Attribute editor for a graphic item. Its print mode, mouse-operation flag and print-condition
 * settings are read from and written to the parent panel's Data, not held here. Description
 * display and undo bracketing are passed back to that parent. The base class is given black, red
 * and gray as the colour choices. Updating graphic printing also redraws a Graphic item from its
 * file, resolved to an absolute path.
 */
using System.Collections.Generic;
using System.Windows;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.DataPanels.Graphic
{
    using Manager = TELRIVIA.MLV5.MLDesign.Manager;
    /// <summary>
    ///
    /// </summary>
    public class SetAttribute : CommonAttribute
    {
        /// <summary>
        /// Parent panel that backs the overridden properties and receives description and update
        /// calls. It is set once in the constructor.
        /// </summary>
        private Panel m_oParentPanel;

        /// <summary>
        ///
        /// </summary>
        /// <param name="oParentPanel"></param>
        public SetAttribute(Panel oParentPanel) : base(oParentPanel.Data, new List<EnumPrintColor>() { EnumPrintColor.Black, EnumPrintColor.Red, EnumPrintColor.Gray })
        {
            m_oParentPanel = oParentPanel;
        }

        #region プロパティ

        /// <summary>
        ///
        /// </summary>
        public override EnumPrintMode PrintMode
        {
            // The getter and setter go straight through to the parent's Data, so anything else
            // bound to that object sees the same value.
            get
            {
                return m_oParentPanel.Data.PrintMode;
            }
            set
            {
                m_oParentPanel.Data.PrintMode = value;
            }
        }

        /// <summary>
        ///
        /// </summary>
        public override bool CanMouseOperation
        {
            get
            {
                return m_oParentPanel.Data.CanMouseOperation;
            }
            set
            {
                m_oParentPanel.Data.CanMouseOperation = value;
            }
        }

        /// <summary>
        ///
        /// </summary>
        public override PrintConditionSettings PrintConditionSettings
        {
            get
            {
                return m_oParentPanel.Data.PrintConditionSettings;
            }
            set
            {
                m_oParentPanel.Data.PrintConditionSettings = value;
            }
        }

        #endregion

        #region メソッドオーバーライド

        protected override void UpdatePrintColor()
        {
            // The print colour label and grid are shown only for the TelriviaPrinter device type.
            // Every other type collapses them, so they take no layout space.
            if(Manager.Design.Settings.DeviceType == EnumDeviceType.TelriviaPrinter)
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

        /// <summary>
        ///
        /// </summary>
        protected override void UpdateGraphicPrint()
        {
            // The base update runs first. Then, for a Graphic item only, the image data is rebuilt
            // from its FileName resolved to an absolute path.
            base.UpdateGraphicPrint();

            // 描画肩代わり
            if(this.MyData is Common.Design.Data.Graphic)
            {
                Common.Design.Data.Graphic oData = this.MyData as Common.Design.Data.Graphic;
                oData.UpdateGraphicData(Manager.File.GetAbsoluteFilePath(oData.FileName), false);
            }
        }

        /// <summary>
        ///
        /// </summary>
        /// <param name="sTitle"></param>
        /// <param name="sDescription"></param>
        protected override void OnShowDescription(string sTitle, string sDescription)
        {
            m_oParentPanel.ShowDescription(sTitle, sDescription);
        }

        /// <summary>
        ///
        /// </summary>
        protected override void OnClearDescription()
        {
            // Clearing is done through the parent's parameterless ShowDescription overload.
            m_oParentPanel.ShowDescription();
        }

        /// <summary>
        ///
        /// </summary>
        protected override Design.Manager.DesignUndoBufferInfo OnUpdatingData()
        {
            Design.Manager.DesignUndoBufferInfo oBufferInfo = null;
            // Before the control is loaded, no undo buffer is asked for and null is returned.
            if(IsLoaded)
            {
                oBufferInfo = m_oParentPanel.UpdatingData();
            }
            return oBufferInfo;
        }

        /// <summary>
        ///
        /// </summary>
        protected override void OnUpdatedData()
        {
            // The parent is told of the finished update only when the control is loaded and
            // DataContextChanged is true.
            if(IsLoaded && DataContextChanged)
            {
                m_oParentPanel.UpdatedData();
            }
        }

        #endregion
    }
}
