/*
 * Builds the attribute panel for a triangle item, with the reverse print colour as its only colour
 * choice. It reads and writes print mode, mouse operation and print conditions directly on the
 * parent panel's data. It shows the colour controls only when the design targets a colour printer.
 * It hands description display and the begin/end steps of a data change to the parent panel, so
 * that undo information is recorded there.
 */
using System.Collections.Generic;
using Common = TELRIVIA.MLV5.Common;
using Manager = TELRIVIA.MLV5.MLDesign.Manager;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.DataPanels.Triangle
{
    using Manager = TELRIVIA.MLV5.MLDesign.Manager;
    /// <summary>
    /// 属性パネル
    /// </summary>
    public class SetAttribute : CommonAttribute
    {
        #region メンバー
        /// <summary>
        /// Parent panel, set once in the constructor; all data access, description display and undo
        /// handling go through it.
        /// </summary>
        private Panel m_oParentPanel = null;
        #endregion

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="oParentPanel">親パネル</param>
        public SetAttribute(Panel oParentPanel)
            : base(oParentPanel.Data, new List<Common.Design.EnumPrintColor> { Common.Design.EnumPrintColor.Reverse })
        {
            m_oParentPanel = oParentPanel;
        } 
        #endregion

        #region プロパティー
        /// <summary>
        /// 印刷状態の設定及び取得
        /// </summary>
        public override Common.Design.EnumPrintMode PrintMode
        {
            get
            {
                // There is no local copy: each get and set goes straight to the parent's current
                // data object, so a data swap on the parent is seen here at once.
                return m_oParentPanel.Data.PrintMode;
            }
            set
            {
                m_oParentPanel.Data.PrintMode = value;
            }
        }

        /// <summary>
        /// グラフィック操作可否の設定及び取得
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
        /// 印刷条件の設定を取得及び設定
        /// </summary>
        public override Common.Design.Data.PrintConditionSettings PrintConditionSettings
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

        #region オーバーライド メソッド
        /// <summary>
        /// 印刷色の表示を更新
        /// </summary>
        protected override void UpdatePrintColor()
        {

            // Only a colour printer device shows the print colour label and grid; any other device
            // type hides both.
            if (Manager.Design.Settings.DeviceType == Common.Design.EnumDeviceType.ColorPrinter)
            {
                lblPrintColor.Visibility = System.Windows.Visibility.Visible;
                grdColor.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                // Hidden keeps the controls' layout space (unlike Collapsed), so the panel layout
                // does not shift when the device type changes.
                lblPrintColor.Visibility = System.Windows.Visibility.Hidden;
                grdColor.Visibility = System.Windows.Visibility.Hidden;
            }
        }

        /// <summary>
        /// 説明を表示する
        /// </summary>
        /// <param name="sTitle">説明タイトル</param>
        /// <param name="sDescription">説明内容</param>
        protected override void OnShowDescription(string sTitle, string sDescription)
        {
            m_oParentPanel.ShowDescription(sTitle, sDescription);
        }

        /// <summary>
        /// 説明をクリアする
        /// </summary>
        protected override void OnClearDescription()
        {
            // The parameterless overload lets the parent choose what to show when there is no
            // specific description.
            m_oParentPanel.ShowDescription();
        }

        /// <summary>
        /// データの変更開始
        /// </summary>
        /// <returns>取り消しデータ</returns>
        protected override Design.Manager.DesignUndoBufferInfo OnUpdatingData()
        {
            Design.Manager.DesignUndoBufferInfo oUndoBufferInfo = null;

            // Before the control is loaded, no undo information is requested and null is returned.
            if (this.IsLoaded)
            {
                oUndoBufferInfo = m_oParentPanel.UpdatingData();
            }

            return oUndoBufferInfo;
        }

        /// <summary>
        /// データの変更終了
        /// </summary>
        protected override void OnUpdatedData()
        {
            // The end-of-change step is passed to the parent only when loaded and the
            // DataContextChanged flag is set.
            if (this.IsLoaded && this.DataContextChanged)
            {
                m_oParentPanel.UpdatedData();
            }
        }
        #endregion
    }
}
