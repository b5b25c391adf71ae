/*
 * Drives the multi-selection settings panel used when the selection includes text, adding a header
 * section with font settings in front of the color and attribute sections. Show follows a fixed
 * order: detach the change handler, store the position list and group flag, assign Datas so the
 * shared MultiObject wrapper picks them up, reattach the handler, then fill each section. The
 * header section receives the raw object array while the color and attribute sections receive the
 * wrapper. Help uses one fixed ID, and focus always goes to the header's font control.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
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
    public class PanelWithText : Base.PanelBase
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
        public PanelWithText()
        {
            // The help topic is fixed here; Show never changes it.
            IsHelpEnabled = true;
            HelpId = "MLDesign_DataPanels_Design_Multi1";

            //ヘッダー
            BasicContent = new SetBasicWithText(this);
            // Passing this panel gives the header section a parent whose ShowDescription it calls
            // when its font control clears a description.
            BasicVisibility = Visibility.Visible;
            BasicExpanded = true;

            //線
            if (Manager.Design.Settings.DeviceType == EnumDeviceType.TelriviaPrinter)
            {
                ColorContent = null;
                ColorVisibility = Visibility.Collapsed;
            }
            else
            {
                // Constructing SetColor with a PanelWithText parent makes the section label itself
                // as text color instead of line color.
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

            // Attribute description events are routed to the base panel's show and clear handlers.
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
            if (m_oMultiDatas != null)
            {
                // The wrapper survives between calls, so the handler is removed first to keep
                // exactly one subscription after the re-add below.
                m_oMultiDatas.PropertyChanged -= new PropertyChangedEventHandler(MyData_PropertyChanged);
            }

            //複数オブジェクトの位置Data
            m_lstMultiObjectPositionData = lstMultiObjectPositionData;

            //複数のGrpSubObjectsを選択している
            m_bMultiSelectGrpSubObjects = bMultiSelectGrpSubObjects;

            // Must come after the two fields above are set, because the setter copies them onto
            // the wrapper.
            Datas = oDatas;

            if (m_oMultiDatas != null)
            {
                m_oMultiDatas.PropertyChanged += new PropertyChangedEventHandler(MyData_PropertyChanged);
            }

            // Datas returns the wrapper's DesignObjects, so the header receives the array passed
            // in as oDatas rather than the MultiObject; the assignment also re-initializes the
            // font control.
            Basic.MyData = Datas;

            if (Manager.Design.Settings.DeviceType == EnumDeviceType.TelriviaPrinter)
            {
                ColorVisibility = Visibility.Collapsed;
            }
            else
            {
                // Null when the panel was built for a TelriviaPrinter device; the section is
                // rebuilt so that Color.MyData below has a target.
                if (Color == null)
                {
                    //FallBack 作り直す
                    ColorContent = new SetColor(this);
                }
                Color.MyData = m_oMultiDatas;
                ColorVisibility = Visibility.Visible;
            }
            Attribute.MyData = m_oMultiDatas;

            if (bSetFocus)
            {
                // Focus goes to the header's font control whether or not the color section exists.
                Basic.SetFocus();
            }
        }

        /// <summary>
        /// パネルに説明表示します
        /// </summary>
        public override void ShowDescription()
        {
            // Shows the cleared default state, which is also what the header and color sections
            // request when focus leaves them.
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
                    m_oMultiDatas = new MultiObject();
                }
                m_oMultiDatas.DesignObjects = value;
                m_oMultiDatas.MultiObjectPositionData = m_lstMultiObjectPositionData;
                m_oMultiDatas.MultiSelectGrpSubObjects = m_bMultiSelectGrpSubObjects;
            }
        }

        /// <summary>
        /// ヘッダー設定
        /// </summary>
        new public SetBasicWithText Basic
        {
            // Hides the base class's Basic so callers get the SetBasicWithText type; the as cast
            // yields null if the section holds anything else.
            get { return BasicContent as SetBasicWithText; }
        }

        /// <summary>
        /// 線設定
        /// </summary>
        public SetColor Color
        {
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
            // Setting changes reach only the attribute section; the header and color sections are
            // not notified.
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
            // Data changes are forwarded to the attribute section alone, where a MultiCondition
            // change toggles the print-detail button.
            Attribute.OnDataPropertyChanged(e.PropertyName);
        }
        #endregion
    }
}
