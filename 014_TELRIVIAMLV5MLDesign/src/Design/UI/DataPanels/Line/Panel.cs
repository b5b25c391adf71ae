/*
 * Hosts the editing panel for a straight line. It builds basic, color and attribute sections on a
 * base panel and lets all of them edit one shared line object. Show replaces that object, moves
 * the PropertyChanged subscription to it and passes it to every section, so later changes are
 * relayed by property name. No color section exists on a TelriviaPrinter device. Sections bracket
 * each edit with UpdatingData, which captures an undo-ready state, and then UpdatedData, which
 * registers that state and drops it.
 */
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.Variable.Data;
using TELRIVIA.MLV5.Controls;
using System;
using System.Windows;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.DataPanels.Line
{
    using Manager = TELRIVIA.MLV5.MLDesign.Manager;
    /// <summary>
    /// 「直線」クラスデータ編集画面クラス
    /// </summary>
    public class Panel : PanelBase
    {
        /// <summary>
        /// 表示・編集対象クラス
        /// </summary>
        private TELRIVIA.MLV5.Common.Design.Data.Line m_oData;

        /// <summary>
        /// 編集前後状態クラス
        /// </summary>
        private Design.Manager.DesignUndoBufferInfo m_oUndoBufferReady = null;

        /// <summary>
        /// 「直線」クラスデータ編集画面クラスのデータを初期化します。
        /// </summary>
        public Panel()
        {
            this.IsHelpEnabled = true;
            this.HelpId = "MLDesign_DataPanels_Design_Line";

            // Basic and attribute sections always exist; they get this panel so the attribute
            // section can read Data and call back for undo handling and descriptions.
            this.BasicContent = new DataPanels.Line.SetBasic(this);
            this.BasicVisibility = Visibility.Visible;
            this.BasicExpanded = true;

            // A TelriviaPrinter device gets no color section and a collapsed slot; Show builds the
            // section later if the slot is empty under another device type.
            if (Manager.Design.Settings.DeviceType == EnumDeviceType.TelriviaPrinter)
            {
                this.ColorContent = null;
                this.ColorVisibility = Visibility.Collapsed;
            }
            else
            {
                this.ColorContent = new DataPanels.Line.SetColor(this);
                this.ColorVisibility = Visibility.Visible;
            }

            // Set for both device types, so it is already in place if Show fills the color slot
            // later.
            this.ColorExpanded = true;

            // A line uses no detail section: empty, collapsed and not expanded.
            this.DetailContent = null;
            this.DetailVisibility = Visibility.Collapsed;
            this.DetailExpanded = false;

            this.AttributeContent = new DataPanels.Line.SetAttribute(this);
            this.AttributeVisibility = Visibility.Visible;
            this.AttributeExpanded = true;
        }

        /// <summary>
        /// 表示・編集対象クラスのデータを取得します。
        /// </summary>
        public TELRIVIA.MLV5.Common.Design.Data.Line Data
        {
            get
            {
                return this.m_oData;
            }
        }

        /// <summary>
        /// 「基本」プロパティ設定画面クラスのデータを取得します。
        /// </summary>
        public DataPanels.Line.SetBasic Basic
        {
            get
            {
                return this.BasicContent as DataPanels.Line.SetBasic;
            }
        }

        /// <summary>
        /// 「色」プロパティ設定画面クラスのデータを取得します。
        /// </summary>
        public DataPanels.Line.SetColor Color
        {
            get
            {
                return this.ColorContent as DataPanels.Line.SetColor;
            }
        }

        /// <summary>
        /// 「属性」プロパティ設定画面クラスのデータを取得します。
        /// </summary>
        public DataPanels.Line.SetAttribute Attribute
        {
            get
            {
                return this.AttributeContent as DataPanels.Line.SetAttribute;
            }
        }

        /// <summary>
        /// 表示・編集対象クラスのデータを表示します。
        /// </summary>
        /// <remarks>
        /// 処理概要：
        /// 1.各種クラスにデータを設定して表示処理実施
        /// </remarks>
        /// <param name="oData">設定対象クラス。</param>
        /// <param name="bSetFocus">フォーカス設定実施Flag。</param>
        public void Show(TELRIVIA.MLV5.Common.Design.Data.Line oData, bool bSetFocus)
        {
            // Unsubscribe from the old object before replacing it, so its later changes are not
            // forwarded.
            if (this.m_oData != null)
            {
                this.m_oData.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(MyData_PropertyChanged);
            }

            this.m_oData = oData;

            if (this.m_oData != null)
            {
                // After this, MyData_PropertyChanged relays every change of the new line to the
                // sections.
                this.m_oData.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(MyData_PropertyChanged);
            }

            this.Title = this.m_oData.NameString;

            // All sections share one object, so a change from one section comes back through
            // PropertyChanged and this panel forwards it to the others.
            this.Basic.MyData = this.m_oData;

            // Under TelriviaPrinter the color section is only collapsed; an instance already
            // present keeps its previous data.
            if (Manager.Design.Settings.DeviceType == EnumDeviceType.TelriviaPrinter)
            {
                this.ColorVisibility = Visibility.Collapsed;
            }
            else
            {
                // The color section is created here when the constructor left the slot empty, for
                // example because the device type was TelriviaPrinter then.
                if (this.Color == null)
                {
                    this.ColorContent = new DataPanels.Line.SetColor(this);
                }

                this.Color.MyData = this.m_oData;
                this.ColorVisibility = Visibility.Visible;
            }

            this.Attribute.MyData = this.m_oData;

            // The basic section takes focus only when the caller requests it.
            if (bSetFocus)
            {
                this.Basic.SetFocus();
            }
        }

        /// <summary>
        /// 既定の説明を表示します。
        /// </summary>
        public override void ShowDescription()
        {
            // The default description strings come from the basic section's GetString.
            string sTitle = this.Basic.GetString("Default.DescriptionTitle");
            string sDescription = this.Basic.GetString("Default.DescriptionContent");
            base.ShowDescription(sTitle, sDescription);
        }
        /// <summary>
        /// 編集開始前の前処理を行います。
        /// </summary>
        public Design.Manager.DesignUndoBufferInfo UpdatingData()
        {
            //UIが読み込まれていたら
            if (this.IsLoaded)
            {
                //編集前状態クラスを作成
                this.m_oUndoBufferReady = TELRIVIA.MLV5.MLDesign.Manager.Design.RegistSelectedObjectUndoReady();
            }
            // While the UI is not loaded, the stored snapshot is returned unchanged, which is null
            // after UpdatedData has run.
            return this.m_oUndoBufferReady;
        }

        /// <summary>
        /// 編集完了後の処理を行います。
        /// </summary>
        /// <remarks>
        /// 処理概要：
        /// 1.後処理
        /// </remarks>
        public void UpdatedData()
        {
            //UIが読み込まれていたら
            if (this.IsLoaded)
            {
                //Redo・Undoバッファに登録
                this.m_oUndoBufferReady.Regist();
                // Dropping the snapshot means a new UpdatingData call is needed before the next
                // UpdatedData.
                this.m_oUndoBufferReady = null;
            }
        }

        /// <summary>
        /// デザイン画面設定ファイルが変更された場合の再描画作業を行います。
        /// </summary>
        /// <remarks>
        /// 処理概要：
        /// 1.プロパティ変更通知を呼び出し
        /// </remarks>
        /// <param name="sPropertyName">対象プロパティ名</param>
        protected override void OnDesignSettingsChanged(string sPropertyName)
        {
            // Design-setting changes reach only the basic and attribute sections; the color
            // section is not called.
            this.Basic.OnDesignSettingsChanged(sPropertyName);

            this.Attribute.OnDesignSettingsChanged(sPropertyName);
        }

        /// <summary>
        /// 編集対象のクラスに変更があった場合の処理を行います。
        /// </summary>
        /// <remarks>
        /// 処理概要：
        /// 1.プロパティ変更通知を呼び出し
        /// </remarks>
        /// <param name="sender">イベント発行クラス。</param>
        /// <param name="e">イベント変更内容。</param>
        private void MyData_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // The property name goes to every section, and each one picks the names it handles.
            this.Basic.OnDataPropertyChanged(e.PropertyName);

            // Changes reach the color section only when it exists and the device type equals
            // ColorPrinter.
            if (this.Color != null && TELRIVIA.MLV5.MLDesign.Manager.Design.Settings.DeviceType == EnumDeviceType.ColorPrinter)
            {
                this.Color.OnDataPropertyChanged(e.PropertyName);
            }

            this.Attribute.OnDataPropertyChanged(e.PropertyName);
        }
    }
}
