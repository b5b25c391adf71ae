/*
 * Attribute tab of the text panel: a CommonAttribute whose print mode, mouse-operation flag and
 * print-condition settings are read and written directly on the parent panel's current Text
 * object. Showing descriptions and handling undo are both passed to the parent Panel, so this
 * tab's UpdatingData and UpdatedData calls share the panel's one pending undo entry.
 */
using System.Collections.Generic;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.DataPanels.Text
{
    using Manager = TELRIVIA.MLV5.MLDesign.Manager;
    public class SetAttribute : CommonAttribute
    {
        private Panel m_oParentPanel;

        /// <summary>
        /// The three grays (patterns 3, 2, 1) are the colours text cannot take.
        /// </summary>
        public SetAttribute(Panel oParentPanel)
            : base(oParentPanel.Data, new List<EnumPrintColor> { EnumPrintColor.DarkGray, EnumPrintColor.Gray, EnumPrintColor.LightGray })
        {
            // The base constructor receives oParentPanel.Data, which is still null when Panel's
            // constructor builds this tab; keeping the panel lets the properties below reach the
            // Text that Show assigns later.
            m_oParentPanel = oParentPanel;
        }


        #region プロパティ
        /// <summary>
        /// 印字モードを設定する。設定後、ShowItem()の呼出しが必要。
        /// </summary>
        public override EnumPrintMode PrintMode
        {
            // Reads from the panel's current object, so Show must have assigned one before this
            // property is used.
            get { return m_oParentPanel.Data.PrintMode; }
            set { m_oParentPanel.Data.PrintMode = value; }
        }

        /// <summary>
        /// マウスドラック可能かを取得設定する
        /// </summary>
        public override bool CanMouseOperation
        {
            get { return m_oParentPanel.Data.CanMouseOperation; }
            set { m_oParentPanel.Data.CanMouseOperation = value; }
        }

        /// <summary>
        /// 集計印字の印字条件を変更する。
        /// </summary>
        public override PrintConditionSettings PrintConditionSettings
        {
            get { return m_oParentPanel.Data.PrintConditionSettings; }
            set { m_oParentPanel.Data.PrintConditionSettings = value; }
        }

        #endregion

        #region プロテクテッド メソッド
        /// <summary>
        /// 印字色の表示を更新します。 
        /// </summary>
        protected override void UpdatePrintColor()
        {
            switch (Manager.Design.Settings.DeviceType)
            {
                // Print colour controls are shown only on a TelriviaPrinter device, the one case
                // in which Panel hides its colour tab, so for that device colour is set here
                // instead.
                case EnumDeviceType.TelriviaPrinter:
                    lblPrintColor.Visibility = System.Windows.Visibility.Visible;
                    grdColor.Visibility = System.Windows.Visibility.Visible;
                    break;
                default:
                    lblPrintColor.Visibility = System.Windows.Visibility.Collapsed;
                    grdColor.Visibility = System.Windows.Visibility.Collapsed;
                    break;
            }
        }

        /// <summary>
        /// 説明文を右カラムに表示する処理を行います。
        /// </summary>
        protected override void OnShowDescription(string sTitle, string sDescription)
        {
            m_oParentPanel.ShowDescription(sTitle, sDescription);
        }

        /// <summary>
        /// 説明文を右カラムからクリアする処理を行います。。
        /// </summary>
        protected override void OnClearDescription()
        {
            // The overload without arguments shows the panel's default description.
            m_oParentPanel.ShowDescription();
        }

        /// <summary>
        /// 1.何かしらの画面操作が発生し、対象のオブジェクトのプロパティが変更することが予想されるときにコールされる
        ///   　→アンドゥバッファを登録する処理をコールする。
        /// </summary>
        protected override Design.Manager.DesignUndoBufferInfo OnUpdatingData()
        {
            Design.Manager.DesignUndoBufferInfo o = null;
            // Returns null without touching the panel's undo buffer when this tab is not loaded.
            if (this.IsLoaded)
            {
                o = m_oParentPanel.UpdatingData();
            }

            return o;
        }

        /// <summary>
        /// 2.何かしらの画面操作終了にともない、対象のオブジェクトのプロパティが確定された際にコールされる
        ///　　→アンドゥバッファを確定する
        /// </summary>
        protected override void OnUpdatedData()
        {
            // Commits only when the tab is loaded and the base's DataContextChanged flag is true;
            // otherwise the pending entry stays with the panel.
            if (this.IsLoaded && DataContextChanged)
            {
                m_oParentPanel.UpdatedData();
            }
        }
        #endregion
    }
}
