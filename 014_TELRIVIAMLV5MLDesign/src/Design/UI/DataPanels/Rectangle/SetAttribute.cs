/*
 * Provides the attribute settings content of a rectangle's property tab. Print mode, mouse
 * operation and print condition settings read and write straight through to the base class's
 * MyData. The print color controls are shown only when the design's device type is
 * EnumDeviceType.TelriviaPrinter. The Reverse print color stays enabled only while the rectangle's
 * CornerRadius is 0, and this is rechecked whenever CornerRadius changes and whenever the printer
 * color items are refreshed. Description requests and the before and after edit hooks are
 * forwarded to the parent panel, which handles the undo record for each edit.
 */
using System.Windows;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;
using static TELRIVIA.MLV5.MLDesign.Design.Manager;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.DataPanels.Rectangle
{
    using Manager = TELRIVIA.MLV5.MLDesign.Manager;
    /// <summary>
    /// プロパティータブ内の属性設定用のコンテンツです。
    /// </summary>
    public class SetAttribute : CommonAttribute
    {
        #region メンバ変数

        /// <summary>
        /// 親のパネル
        /// </summary>
        private Panel m_oParentPanel;

        #endregion

        #region コンストラクタ
        /// <summary>
        /// The base gets the parent panel's Data and null for its second argument; the parent is
        /// kept because description display and undo handling are delegated to it.
        /// </summary>
        public SetAttribute(Panel oParentPanel)
            : base(oParentPanel.Data, null)
        {
            m_oParentPanel = oParentPanel;
        }
        #endregion

        #region プロパティ
        /// <summary>
        /// 印字モード
        /// </summary>
        public override TELRIVIA.MLV5.Common.Design.EnumPrintMode PrintMode
        {
            // No local copy is kept: getting and setting go straight to the data object, so edits
            // here change the displayed rectangle itself.
            get { return base.MyData.PrintMode; }
            set { base.MyData.PrintMode = value; }
        }

        /// <summary>
        /// マウス操作可否
        /// </summary>
        public override bool CanMouseOperation
        {
            get { return base.MyData.CanMouseOperation; }
            set { base.MyData.CanMouseOperation = value; }
        }

        /// <summary>
        /// 印字設定条件
        /// </summary>
        public override PrintConditionSettings PrintConditionSettings
        {
            get { return base.MyData.PrintConditionSettings; }
            set { base.MyData.PrintConditionSettings = value; }
        }

        #endregion

        #region 公共文法

        /// <summary>
        /// データプロパティ変更時の処理
        /// </summary>
        /// <param name="sPropertyName">プロパティー名称</param>
        public override void OnDataPropertyChanged(string sPropertyName)
        {
            // 共通処理
            base.OnDataPropertyChanged(sPropertyName);

            // 角丸
            if (sPropertyName == "CornerRadius")
            {
                // 印字色反転
                SetReversePrintColor();
            }
        }
        #endregion

        #region 非公開メソッド

        /// <summary>
        /// 印字色項目の更新処理
        /// </summary>
        protected override void UpdatePrintColor()
        {
            // 本機器の場合
            if (Manager.Design.Settings.DeviceType == EnumDeviceType.TelriviaPrinter)
            {
                // [印字色] ラベルを 表示します
                this.lblPrintColor.Visibility = System.Windows.Visibility.Visible;
                // [印字色]コンポーネントを 表示します
                this.grdColor.Visibility = System.Windows.Visibility.Visible;
            }
            // プリンタの場合
            else
            {
                // [印字色] ラベルを 表示しません
                this.lblPrintColor.Visibility = System.Windows.Visibility.Collapsed;
                // [印字色]コンポーネントを 表示しません
                this.grdColor.Visibility = System.Windows.Visibility.Collapsed;
            }
        }
        #endregion

        #region 保護文法
        
        /// <summary>
        /// 説明を表示する。
        /// </summary>
        /// <param name="sTitle">説明タイトル</param>
        /// <param name="sDescription">説明内容</param>
        protected override void OnShowDescription(string sTitle, string sDescription)
        {
            m_oParentPanel.ShowDescription(sTitle, sDescription);
        }

        /// <summary>
        /// 説明を消去する。
        /// </summary>
        protected override void OnClearDescription()
        {
            // The parameterless overload is called, leaving it to the parent panel to decide what
            // default text replaces the cleared description.
            m_oParentPanel.ShowDescription();
        }

        /// <summary>
        /// 変更直前に呼び出される処理です。
        /// </summary>
        protected override DesignUndoBufferInfo OnUpdatingData()
        {
            DesignUndoBufferInfo ready = null;

            // Before the control is loaded no undo info is requested and null is returned, so
            // changes made while the content is being filled do not start undo entries.
            if (this.IsLoaded)
            {
                ready = this.m_oParentPanel.UpdatingData();
            }

            return ready;
        }

        /// <summary>
        /// 変更直後に呼び出される処理です。
        /// </summary>
        protected override void OnUpdatedData()
        {
            // The parent registers the undo entry only when the control is loaded and
            // base.DataContextChanged is true; otherwise the info obtained in OnUpdatingData is
            // not registered here.
            if (this.IsLoaded && base.DataContextChanged)
            {
                this.m_oParentPanel.UpdatedData();
            }
        }
        #endregion

        #region 非公開メソッド

        /// <summary>
        /// 印字色の割り当て状況更新
        /// </summary>
        protected override void SetPrinterColorItems()
        {
            // 共通処理
            base.SetPrinterColorItems();
            
            // 印字色反転
            SetReversePrintColor();
        }

        /// <summary>
        /// 印字色反転の更新
        /// </summary>
        private void SetReversePrintColor()
        {
            // 対象オブジェクトが四角形の場合
            var oRectangle = base.MyData as TELRIVIA.MLV5.Common.Design.Data.Rectangle;
            // Other data types leave the Reverse state untouched. For a rectangle, CornerRadius 0
            // enables Reverse and any other value, such as 5, disables it.
            if (oRectangle != null)
            {
                // 角丸が角形の場合
                UpdatePrintColorEnabled(EnumPrintColor.Reverse, oRectangle.CornerRadius == 0);
            }
        }
        #endregion
    }
}
