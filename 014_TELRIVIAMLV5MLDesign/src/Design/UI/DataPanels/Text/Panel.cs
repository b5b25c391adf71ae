/*
 * Drives the design panel for a text item: one Panel owns the basic, colour, detail and attribute
 * tabs, and each tab is built with a reference back to it. Show binds a Text object to every tab
 * and subscribes to its PropertyChanged event, whose handler passes the property name on to the
 * tabs; design-settings changes go only to the basic and attribute tabs. The colour tab exists
 * only when the device type is not TelriviaPrinter. Tabs wrap each edit in UpdatingData and then
 * UpdatedData, which share m_oUndoBufferReady to prepare and then commit a single undo entry.
 */
using System;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;
using System.ComponentModel;
using System.Windows;
using TELRIVIA.MLV5.Common.Variable.Data;
using System.Windows.Controls;
using System.Text;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.DataPanels.Text
{
    using Manager = TELRIVIA.MLV5.MLDesign.Manager;
    //=================================================================================================================
    /// <summary>
    /// 右側の設計パネルとなる部分のクラスです。
    /// 文字　設定部分を制御します
    /// </summary>
    public class Panel : PanelBase
    {
        //-------------------------------------------------------------------------------------------------------------
        #region メンバー変数

        private TELRIVIA.MLV5.Common.Design.Data.Text m_oData;           // 選択したデータ
        /// <summary>
        /// Undo entry prepared by UpdatingData and waiting to be committed by UpdatedData; it is
        /// null once UpdatedData has committed it.
        /// </summary>
        private Design.Manager.DesignUndoBufferInfo m_oUndoBufferReady;     // アンドゥバッファ
        #endregion

        #region プロパティ

        /// <summary>
        /// 選択されている文字を取得します。
        /// </summary>
        public TELRIVIA.MLV5.Common.Design.Data.Text Data
        {
            get { return m_oData; }
        }

        /// <summary>
        /// 基本設定を取得します。
        /// </summary>
        public SetBasic Basic
        {
            get
            {
                return this.BasicContent as SetBasic;
            }
        }

        /// <summary>
        /// 色設定を取得します。
        /// </summary>
        public SetColor Color
        {
            get
            {
                // Null whenever ColorContent is not a SetColor, which is the case on a
                // TelriviaPrinter device because the constructor leaves it null there; callers
                // check for null before using it.
                return this.ColorContent as SetColor;
            }
        }

        /// <summary>
        /// 詳細設定を取得します。
        /// </summary>
        public SetDetail Detail
        {
            get
            {
                return this.DetailContent as SetDetail;
            }
        }

        /// <summary>
        /// 属性設定を取得します。
        /// </summary>
        public SetAttribute Attribute
        {
            get
            {
                return this.AttributeContent as SetAttribute;
            }
        }

        /// <summary>
        /// 直近のBasicのアンドゥバッファを取得します。
        /// </summary>
        public Design.Manager.DesignUndoBufferInfo DesignUndoBufferInfo
        {
            get
            {
                // May still hold an entry from an earlier UpdatingData call, or null after
                // UpdatedData has committed and cleared it.
                return m_oUndoBufferReady;
            }
        }

        #endregion

        #region コンストラクタ

        /// <summary>
        /// Panelの初期化を行うコンストラクタです
        /// </summary>
        public Panel()
        {
            // HelpID を設置
            this.IsHelpEnabled = true;
            this.HelpId = "MLDesign_DataPanels_Design_Text";

            // タブ
            this.BasicContent = new SetBasic(this);
            this.BasicVisibility = System.Windows.Visibility.Visible;
            this.BasicExpanded = true;

            // The colour tab is built only for devices other than TelriviaPrinter; for that device
            // ColorContent stays null, and Show creates it later if the device type changes.
            switch (Manager.Design.Settings.DeviceType)
            {
                case Common.Design.EnumDeviceType.TelriviaPrinter:
                    this.ColorContent = null;
                    this.ColorVisibility = System.Windows.Visibility.Collapsed;
                    break;
                default:
                    this.ColorContent = new SetColor(this);
                    this.ColorVisibility = System.Windows.Visibility.Visible;
                    break;
            }
            // Set whatever the device, so the colour tab opens expanded if it is shown later.
            this.ColorExpanded = true;

            this.DetailContent = new SetDetail(this);
            this.DetailVisibility = System.Windows.Visibility.Visible;
            // Of the four tabs, only the detail tab starts collapsed.
            this.DetailExpanded = false;

            this.AttributeContent = new SetAttribute(this);
            this.AttributeVisibility = System.Windows.Visibility.Visible;
            this.AttributeExpanded = true;
        }

        #endregion


        /// <summary>
        /// 初期表示情報をセットします
        /// </summary>
        /// <param name="oData">対象となるビジネスオブジェクト</param>
        /// <param name="bSetFocus">フォーカスを当てるか</param>
        public void Show(TELRIVIA.MLV5.Common.Design.Data.Text oData, bool bSetFocus)
        {
            // イベントハンドラからの脱却
            if (m_oData != null)
            {
                // Detach from the previous object first, so its later changes no longer reach
                // these tabs and its event no longer holds a reference to this panel.
                m_oData.PropertyChanged -= new PropertyChangedEventHandler(this.MyData_PropertyChanged);
            }

            // 対象データを再構成
            m_oData = oData;

            if (m_oData != null)
            {
                m_oData.PropertyChanged += new PropertyChangedEventHandler(this.MyData_PropertyChanged);
            }

            // Precondition: oData is non-null, because NameString is read from it directly.
            base.Title = this.m_oData.NameString;

            // 基本設定タブ
            this.Basic.MyData = m_oData;

            // 色設定タブ
            switch (Manager.Design.Settings.DeviceType)
            {
                case Common.Design.EnumDeviceType.TelriviaPrinter:
                    // ColorContent is left as it is; only its visibility changes.
                    this.ColorVisibility = System.Windows.Visibility.Collapsed;
                    break;
                default:

                    // 色設定を取得しているので一旦初期化
                    if (this.Color == null)
                    {
                        // Covers a device type that changed away from TelriviaPrinter after
                        // construction, when ColorContent is still null.
                        this.ColorContent = new SetColor(this);
                    }

                    this.Color.MyData = this.m_oData;
                    this.ColorVisibility = System.Windows.Visibility.Visible;
                    break;
            }

            // 詳細設定タブ
            this.Detail.MyData = m_oData;

            // 属性設定タブ
            this.Attribute.MyData = m_oData;

            // フォーカスを当てる
            if (bSetFocus)
            {
                // Focus goes to the basic tab only when the caller asks for it.
                this.Basic.SetFocus();
            }

        }


        /// <summary>
        /// デフォルトの右カラムの説明文を表示します。
        /// </summary>
        public override void ShowDescription()
        {
            // Both strings come from the basic tab's resources; this is the default text that tabs
            // fall back to when they clear their own description.
            string title = this.Basic.GetString("Default.DescriptionTitle");
            string description = this.Basic.GetString("Default.DescriptionContent");
            base.ShowDescription(title, description);
        }


        #region アンドゥ用メソッド

        /// <summary>
        /// 何かしらの操作において、対象のビジネスオブジェクトのプロパティの値が変化するタイミングでコールされる
        /// </summary>
        /// <returns>アンドゥバッファに格納した値を返す</returns>
        public Design.Manager.DesignUndoBufferInfo UpdatingData()
        {
            // When the panel is not loaded, nothing is registered and the last pending entry,
            // which may be null, is returned unchanged.
            if (this.IsLoaded)
            {
                // Regist Form Unit Undo Main Buffer
                m_oUndoBufferReady = TELRIVIA.MLV5.MLDesign.Manager.Design.RegistSelectedObjectUndoReady();
            }

            return m_oUndoBufferReady;
        }

        /// <summary>
        /// 対象のビジネスオブジェクトのプロパティが確定された際にコールされる
        /// </summary>
        public void UpdatedData()
        {
            if (this.IsLoaded && m_oUndoBufferReady != null)
            {
                // Regist Form Unit Undo Main RedoBuffer
                m_oUndoBufferReady.Regist();
                // Cleared after the commit, so a repeated UpdatedData call, or one without a new
                // UpdatingData call first, does nothing.
                m_oUndoBufferReady = null;
            }
        }

        #endregion


        #region イベントハンドラ(オーバーライド メソッドは除く)
        /// <summary>
        /// 印字デバイスが変更された場合
        /// </summary>
        /// <param name="sPropertyName">変更された プロパティ名</param>
        protected override void OnDesignSettingsChanged(string sPropertyName)
        {
            // 基本設定タブ
            this.Basic.OnDesignSettingsChanged(sPropertyName);

            // 属性設定タブ
            this.Attribute.OnDesignSettingsChanged(sPropertyName);
        }


        /// <summary>
        /// 属性項目が更新されたときに発生するイベントです
        /// </summary>
        private void MyData_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {

            // 基本設定タブ
            this.Basic.OnDataPropertyChanged(e.PropertyName);

            // 色設定タブ
            if (this.Color != null)
            {
                // The colour tab is told about a change only when it exists and the device is
                // TelriviaPrinter; for every other device type the change is not passed to it.
                switch (Manager.Design.Settings.DeviceType)
                {
                    case Common.Design.EnumDeviceType.TelriviaPrinter:
                        this.Color.OnDataPropertyChanged(e.PropertyName);
                        break;
                    default:
                        break;
                }
            }

            // 詳細設定タブ
            this.Detail.OnDataPropertyChanged(e.PropertyName);

            // 属性設定タブ
            this.Attribute.OnDataPropertyChanged(e.PropertyName);
        }


        #endregion


    }
}
