/*
 * Drives the settings panel used when several design objects are selected at once, wrapping the
 * selection array in one MultiObject that the color and attribute sections both bind to. Show is
 * the entry point: it moves the PropertyChanged subscription onto the wrapper, stores the position
 * list and group-sub-object flag, and only then assigns Datas so the setter can copy them onto the
 * wrapper, before handing that wrapper to each section. Data changes and application-setting
 * changes are forwarded to the attribute section only. The color section exists only when the
 * device type is not TelriviaPrinter, and without it focus falls back to the attribute section.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.MLDesign.Design.Data;
using TELRIVIA.MLV5.MLDesign.Design.UI.DataPanels.Multi.Data;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.DataPanels.Multi
{
    using Manager = TELRIVIA.MLV5.MLDesign.Manager;
    /// <summary>
    /// 複数オブジェクト選択時の設定パネル
    /// </summary>
    public class Panel : Base.PanelBase
    {
        #region Private Member Variables
        /// <summary>
        /// データクラス
        /// </summary>
        private MultiObject m_oMultiDatas;
        /// <summary>
        /// 複数選択している時のObjectの位置
        /// </summary>
        private List<MultiObjectPositionData> m_lstMultiObjectPositionData;
        /// <summary>
        /// 複数のGrpSubObjectsを選択している
        /// </summary>
        private bool m_bMultiSelectGrpSubObjects;
        #endregion

        #region Constructor
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Panel()
        {
            //ヘッダー
            BasicContent = null;
            // The header and print-detail sections carry no content here, so both are collapsed
            // and left unexpanded; only the color and attribute sections are shown.
            BasicVisibility = Visibility.Collapsed;
            BasicExpanded = false;

            //線
            if (Manager.Design.Settings.DeviceType == EnumDeviceType.TelriviaPrinter)
            {
                // On a TelriviaPrinter device the color section has no content, so Color returns
                // null until Show recreates it for another device type.
                ColorContent = null;
                ColorVisibility = Visibility.Collapsed;
            }
            else
            {
                ColorContent = new SetColor(this);
                ColorVisibility = Visibility.Visible;
            }
            ColorExpanded = true;

            //印字詳細
            DetailContent = null;
            DetailVisibility = Visibility.Collapsed;
            DetailExpanded = false;

            //属性
            AttributeContent = new SetAttribute(false);
            AttributeVisibility = Visibility.Visible;
            AttributeExpanded = true;

            // Attribute descriptions are routed to the base panel: showing one displays that text,
            // and the default request clears back to the panel's own description.
            Attribute.OnShowDescription += PanelBase_OnShowDescription;
            Attribute.OnDefaultDescription += PanelBase_OnClearDescription;
        }
        #endregion

        #region Public Method
        /// <summary>
        /// パネル、ユーザコントロールに値を表示します
        /// </summary>
        /// <param name="oDatas">表示するデータ</param>
        /// <param name="bSetFocus">フォーカスをこのパネルにに移動させるか</param>
        /// <param name="lstMultiObjectPositionData">複数オブジェクトの位置Data</param>
        /// <param name="bMultiSelectGrpSubObjects">複数のGrpSubObjectsを選択している</param>
        public void Show(ArrayOfDesignObject oDatas, bool bSetFocus, List<MultiObjectPositionData> lstMultiObjectPositionData = null, bool bMultiSelectGrpSubObjects = false)
        {
            // The MultiObject wrapper is created once and reused by the Datas setter, so the
            // handler is removed before and re-added after each Show; without the removal every
            // call would stack another handler and each property change would reach Attribute
            // several times.
            if (m_oMultiDatas != null)
            {
                m_oMultiDatas.PropertyChanged -= new PropertyChangedEventHandler(MyData_PropertyChanged);
            }

            //複数オブジェクトの位置Data
            m_lstMultiObjectPositionData = lstMultiObjectPositionData;

            //複数のGrpSubObjectsを選択している
            m_bMultiSelectGrpSubObjects = bMultiSelectGrpSubObjects;

            // Must follow the two assignments above, because the setter copies the position list
            // and the group flag onto the wrapper together with the array.
            Datas = oDatas;

            // After the setter runs the wrapper is never null, so on the first call this attaches
            // the handler that the detach step above had nothing to remove.
            if (m_oMultiDatas != null)
            {
                m_oMultiDatas.PropertyChanged += new PropertyChangedEventHandler(MyData_PropertyChanged);
            }

            // The device type is read again on every Show, so a device change after construction
            // takes effect here.
            if (Manager.Design.Settings.DeviceType == EnumDeviceType.TelriviaPrinter)
            {
                ColorVisibility = Visibility.Collapsed;
            }
            else
            {
                // Color is null when the panel was built for a TelriviaPrinter device, so the
                // section is rebuilt before its data is set.
                if (Color == null)
                {
                    //FallBack 作り直す
                    ColorContent = new SetColor(this);
                }
                Color.MyData = m_oMultiDatas;
                ColorVisibility = Visibility.Visible;
            }
            Attribute.MyData = m_oMultiDatas;

            IsHelpEnabled = true;
            // Chooses between two help topics depending on whether the selection reports an inside
            // object; a selection with HasInsideObject true gets the Multi2 ID, any other gets
            // Multi3.
            if (m_oMultiDatas.DesignObjects.HasInsideObject)
            {
                HelpId = "MLDesign_DataPanels_Design_Multi2";
            }
            else
            {
                HelpId = "MLDesign_DataPanels_Design_Multi3";
            }

            if (bSetFocus)
            {
                // Color is null on a TelriviaPrinter device, so focus goes to the attribute
                // section's rotation dropdown instead.
                if (Color == null)
                {
                    Attribute.SetFocus();
                }
                else
                {
                    Color.SetFocus();
                }
            }
        }

        /// <summary>
        /// パネルに説明表示します
        /// </summary>
        public override void ShowDescription()
        {
            // The panel shows no text of its own; it uses the same handler as the attribute
            // section's default-description event.
            PanelBase_OnClearDescription();
        }
        #endregion

        #region Public Property
        /// <summary>
        /// データ
        /// </summary>
        public ArrayOfDesignObject Datas
        {
            get
            {
                // Returns null until the first Show or Datas assignment creates the wrapper.
                if (m_oMultiDatas != null)
                {
                    return m_oMultiDatas.DesignObjects;
                }
                return null;
            }
            set
            {
                if (m_oMultiDatas == null)
                {
                    // Created on first assignment and kept for the panel's life, which is why Show
                    // detaches and reattaches its handler around each assignment.
                    m_oMultiDatas = new MultiObject();
                }
                m_oMultiDatas.DesignObjects = value;
                m_oMultiDatas.MultiObjectPositionData = m_lstMultiObjectPositionData;
                m_oMultiDatas.MultiSelectGrpSubObjects = m_bMultiSelectGrpSubObjects;
            }
        }

        /// <summary>
        /// 線設定
        /// </summary>
        public SetColor Color
        {
            // The as cast yields null when the section holds no SetColor, as on a TelriviaPrinter
            // device.
            get { return ColorContent as SetColor; }
        }

        /// <summary>
        /// 属性
        /// </summary>
        public SetAttribute Attribute
        {
            get { return AttributeContent as SetAttribute; }
        }
        #endregion

        #region Protected Method
        /// <summary>
        /// アプリケーション設定が変更された時のイベント
        /// </summary>
        /// <param name="sPropertyName">プロパティ名</param>
        protected override void OnDesignSettingsChanged(string sPropertyName)
        {
            // Only the attribute section receives setting changes; the color section is not
            // notified.
            Attribute.OnDesignSettingsChanged(sPropertyName);
        }
        #endregion

        #region Private Method
        /// <summary>
        /// プロパティが変更された時に呼び出される
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MyData_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            //変更を各設定ウィンドウに伝える
            Attribute.OnDataPropertyChanged(e.PropertyName);
        }
        #endregion
    }
}
