/*
 * Hosts the editing panel for a circle shape. It fills the base panel's basic, color and attribute
 * sections with dedicated section controls, and points them all at one shared circle object. Show
 * swaps the edited object, moves the change subscription from the old object to the new one, and
 * hands the object to each section; after that, each property change on the object is relayed to
 * the sections by name. The color section exists only when the device type is not TelriviaPrinter.
 * UpdatingData and UpdatedData form a pair that sections call around an edit: the first captures
 * an undo-ready state, the second registers it and clears it.
 */
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.Variable.Data;
using TELRIVIA.MLV5.Controls;
using System;
using System.Windows;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.DataPanels.Circle
{
    /// <summary>
    /// 「円」クラスデータ編集画面クラス
    /// </summary>
    public class Panel : PanelBase
    {
        /// <summary>
        /// 表示・編集対象クラス
        /// </summary>
        private TELRIVIA.MLV5.Common.Design.Data.Circle m_oData;

        /// <summary>
        /// 編集前後状態クラス
        /// </summary>
        private Manager.DesignUndoBufferInfo m_oUndoBufferReady = null;

        /// <summary>
        /// 「円」クラスデータ編集画面クラスのデータを初期化します。
        /// </summary>
        public Panel()
        {
            this.IsHelpEnabled = true;
            this.HelpId = "MLDesign_DataPanels_Design_Circle";

            // The basic and attribute sections are always built and receive this panel; the
            // attribute section uses it to read Data and to send undo and description calls back
            // here.
            this.BasicContent = new DataPanels.Circle.SetBasic(this);
            this.BasicVisibility = Visibility.Visible;
            this.BasicExpanded = true;

            // On a TelriviaPrinter device no color section is built and its slot is collapsed;
            // Show builds one later if it finds the slot empty under another device type.
            if (TELRIVIA.MLV5.MLDesign.Manager.Design.Settings.DeviceType == EnumDeviceType.TelriviaPrinter)
            {
                this.ColorContent = null;
                this.ColorVisibility = Visibility.Collapsed;
            }
            else
            {
                this.ColorContent = new DataPanels.Circle.SetColor(this);
                this.ColorVisibility = Visibility.Visible;
            }

            // Set outside the branch, so the value already holds when Show fills an empty color
            // slot later.
            this.ColorExpanded = true;

            // The detail section is not used for a circle: no content, collapsed and not expanded.
            this.DetailContent = null;
            this.DetailVisibility = Visibility.Collapsed;
            this.DetailExpanded = false;

            this.AttributeContent = new DataPanels.Circle.SetAttribute(this);
            this.AttributeVisibility = Visibility.Visible;
            this.AttributeExpanded = true;
        }

        /// <summary>
        /// 表示・編集対象クラスのデータを取得します。
        /// </summary>
        public TELRIVIA.MLV5.Common.Design.Data.Circle Data
        {
            get
            {
                return this.m_oData;
            }
        }

        /// <summary>
        /// 「基本」プロパティ設定画面クラスのデータを取得します。
        /// </summary>
        public DataPanels.Circle.SetBasic Basic
        {
            get
            {
                return this.BasicContent as DataPanels.Circle.SetBasic;
            }
        }

        /// <summary>
        /// 「色」プロパティ設定画面クラスのデータを取得します。
        /// </summary>
        public DataPanels.Circle.SetColor Color
        {
            get
            {
                return this.ColorContent as DataPanels.Circle.SetColor;
            }
        }

        /// <summary>
        /// 「属性」プロパティ設定画面クラスのデータを取得します。
        /// </summary>
        public DataPanels.Circle.SetAttribute Attribute
        {
            get
            {
                return this.AttributeContent as DataPanels.Circle.SetAttribute;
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
        public void Show(TELRIVIA.MLV5.Common.Design.Data.Circle oData, bool bSetFocus)
        {
            // Detach from the previously shown object first, so its changes no longer reach the
            // sections after the switch.
            if (this.m_oData != null)
            {
                this.m_oData.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(MyData_PropertyChanged);
            }

            this.m_oData = oData;

            if (this.m_oData != null)
            {
                // From here on MyData_PropertyChanged forwards each change of the new object to
                // the sections.
                this.m_oData.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(MyData_PropertyChanged);
            }

            this.Title = this.m_oData.NameString;

            // Every section receives the same object, so a change made through one section raises
            // PropertyChanged, and this panel passes it on to the others.
            this.Basic.MyData = this.m_oData;

            // Under TelriviaPrinter the color section is only hidden; an instance already in
            // ColorContent stays there and gets no new data.
            if (TELRIVIA.MLV5.MLDesign.Manager.Design.Settings.DeviceType == EnumDeviceType.TelriviaPrinter)
            {
                this.ColorVisibility = Visibility.Collapsed;
            }
            else
            {
                // Build the color section lazily when the constructor skipped it, for example when
                // it ran under TelriviaPrinter and the device type differs now.
                if (this.Color == null)
                {
                    this.ColorContent = new DataPanels.Circle.SetColor(this);
                }

                this.Color.MyData = this.m_oData;
                this.ColorVisibility = Visibility.Visible;
            }

            this.Attribute.MyData = this.m_oData;

            // Focus moves to the basic section only when the caller asks for it.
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
            // The default title and text are looked up through the basic section's GetString.
            string sTitle = this.Basic.GetString("Default.DescriptionTitle");
            string sDescription = this.Basic.GetString("Default.DescriptionContent");
            base.ShowDescription(sTitle, sDescription);
        }
        /// <summary>
        /// 編集開始前の前処理を行います。
        /// </summary>
        public Manager.DesignUndoBufferInfo UpdatingData()
        {
            //UIが読み込まれていたら
            if (this.IsLoaded)
            {
                //編集前状態クラスを作成
                this.m_oUndoBufferReady = TELRIVIA.MLV5.MLDesign.Manager.Design.RegistSelectedObjectUndoReady();
            }
            // When the UI is not loaded, no new snapshot is taken and the field's current value is
            // returned, which is null once UpdatedData has cleared it.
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
                // Clearing the field ends the pair, so the next edit must call UpdatingData again
                // before UpdatedData.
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
            // Only the basic and attribute sections receive design-setting changes; the color
            // section is not notified here.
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
            // Every property name is passed on; each section decides which names it reacts to.
            this.Basic.OnDataPropertyChanged(e.PropertyName);

            // The color section hears changes only when it exists and the device type is exactly
            // ColorPrinter.
            if (this.Color != null && TELRIVIA.MLV5.MLDesign.Manager.Design.Settings.DeviceType == EnumDeviceType.ColorPrinter)
            {
                this.Color.OnDataPropertyChanged(e.PropertyName);
            }

            this.Attribute.OnDataPropertyChanged(e.PropertyName);
        }
    }
}
