/*
 * Drives the settings panel for a single rectangle, laying out header, color and attribute
 * sections and hiding print detail. Show moves the PropertyChanged subscription from the previous
 * rectangle to the new one, sets the window title from its name and passes the rectangle to every
 * section, so later property changes are forwarded to the header and attribute sections.
 * UpdatingData and UpdatedData bracket an edit for undo: the first prepares an undo entry for the
 * selected object, the second registers it and clears the pending entry. The color section is
 * absent on TelriviaPrinter devices and is rebuilt in Show otherwise.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common;
using static TELRIVIA.MLV5.MLDesign.Design.Manager;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.DataPanels.Rectangle
{
    using Manager = TELRIVIA.MLV5.MLDesign.Manager;
    /// <summary>
    /// 四角形設定パネル
    /// </summary>
    public class Panel : PanelBase
    {
        #region Private Member Variables
        /// <summary>
        /// Rectangle currently shown; its PropertyChanged event is subscribed to
        /// MyData_PropertyChanged while it is set.
        /// </summary>
        TELRIVIA.MLV5.Common.Design.Data.Rectangle m_oData;
        /// <summary>
        /// Undo entry prepared by UpdatingData and waiting for UpdatedData; null when no edit is
        /// pending.
        /// </summary>
        DesignUndoBufferInfo m_oUndoBufferReady;
        #endregion

        #region Constructor
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Panel()
        {
            IsHelpEnabled = true;
            // The help topic is fixed here; Show does not change it.
            HelpId = "MLDesign_DataPanels_Design_Rectangle";

            // ヘッダー
            BasicContent = new SetBasic(this);

            // 位置・サイズ
            BasicVisibility = Visibility.Visible;
            BasicExpanded = true;

            // 線
            if (Manager.Design.Settings.DeviceType == EnumDeviceType.TelriviaPrinter)
            {
                // On a TelriviaPrinter device Color stays null until Show rebuilds it for a
                // different device type.
                ColorContent = null;
                ColorVisibility = Visibility.Collapsed;
            }
            else
            {
                ColorContent = new SetColor(this);
                ColorVisibility = Visibility.Visible;
            }
            ColorExpanded = true;

            // 印字詳細
            DetailContent = null;
            DetailVisibility = Visibility.Collapsed;
            DetailExpanded = false;

            // 属性
            AttributeContent = new SetAttribute(this);
            AttributeVisibility = Visibility.Visible;
            AttributeExpanded = true;
        }
        #endregion

        #region Public Property
        /// <summary>
        /// データ
        /// </summary>
        public TELRIVIA.MLV5.Common.Design.Data.Rectangle Data
        {
            get { return m_oData; }
        }

        /// <summary>
        /// ヘッダー設定
        /// </summary>
        public SetBasic Basic
        {
            get { return BasicContent as SetBasic; }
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

        #region Public Method
        /// <summary>
        /// パネル、ユーザコントロールに値を表示します
        /// </summary>
        /// <param name="oData">表示するデータ</param>
        /// <param name="bSetFocus">LostFocusの発生を抑止するか</param>
        public void Show(TELRIVIA.MLV5.Common.Design.Data.Rectangle oData, bool bSetFocus)
        {
            // Detaching from the old rectangle first means a rectangle that is no longer shown
            // stops driving this panel's sections.
            if (m_oData != null)
            {
                m_oData.PropertyChanged -= new PropertyChangedEventHandler(MyData_PropertyChanged);
            }

            m_oData = oData;

            // A null rectangle is not subscribed.
            if (m_oData != null)
            {
                m_oData.PropertyChanged += new PropertyChangedEventHandler(MyData_PropertyChanged);
            }

            //タスクウィンドウタイトル設定
            this.Title = m_oData.NameString;

            Basic.MyData = m_oData;
            if (Manager.Design.Settings.DeviceType == EnumDeviceType.TelriviaPrinter)
            {
                ColorVisibility = Visibility.Collapsed;
            }
            else
            {
                // Color is null when the panel was built for a TelriviaPrinter device, so it is
                // recreated before receiving data.
                if (Color == null)
                {
                    //FallBack 作り直す
                    ColorContent = new SetColor(this);
                }
                Color.MyData = m_oData;
                ColorVisibility = Visibility.Visible;
            }
            Attribute.MyData = m_oData;

            // A true bSetFocus moves focus into the header section.
            if (bSetFocus)
            {
                Basic.SetFocus();
            }
        }

        /// <summary>
        /// パネルに説明表示します
        /// </summary>
        public override void ShowDescription()
        {
            // The default description text is looked up through the header section's resources.
            string sTitle = Basic.GetString("Default.DescriptionTitle");
            string sDescription = Basic.GetString("Default.DescriptionContent");

            base.ShowDescription(sTitle, sDescription);
        }

        /// <summary>
        /// データの変更開始
        /// </summary>
        /// <returns>元に戻すバッファの登録オブジェクト</returns>
        public DesignUndoBufferInfo UpdatingData()
        {
            //登録
            if (IsLoaded)
            {
                // Only a loaded panel prepares a new undo entry; otherwise the previous pending
                // entry, possibly null, is returned unchanged, and calling this twice while loaded
                // replaces the first entry without registering it.
                m_oUndoBufferReady = Manager.Design.RegistSelectedObjectUndoReady();
            }
            return m_oUndoBufferReady;
        }

        /// <summary>
        /// データの変更完了
        /// </summary>
        public void UpdatedData()
        {
            //登録
            if (IsLoaded && m_oUndoBufferReady != null)
            {
                // Registers the pending entry once and clears it, so the sequence UpdatingData,
                // edit, UpdatedData, UpdatedData registers exactly one undo step.
                m_oUndoBufferReady.Regist();
                m_oUndoBufferReady = null;
            }
        }
        #endregion

        #region Protected Method
        /// <summary>
        /// アプリケーション設定が変更された時のイベント
        /// </summary>
        /// <param name="sPropertyName">プロパティ名</param>
        protected override void OnDesignSettingsChanged(string sPropertyName)
        {
            // Setting changes reach the header and attribute sections; the color section is not
            // notified.
            Basic.OnDesignSettingsChanged(sPropertyName);
            Attribute.OnDesignSettingsChanged(sPropertyName);
        }
        #endregion

        #region Private Method
        /// <summary>
        /// ロード完了
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Panel_Loaded(object sender, RoutedEventArgs e)
        {
            if (m_oData != null)
            {
                m_oData.PropertyChanged += new PropertyChangedEventHandler(MyData_PropertyChanged);
            }
        }

        /// <summary>
        /// アンロード完了
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Panel_Unloaded(object sender, RoutedEventArgs e)
        {
            if (m_oData != null)
            {
                m_oData.PropertyChanged -= new PropertyChangedEventHandler(MyData_PropertyChanged);
            }
        }

        /// <summary>
        /// データのプロパティが変更された時に呼び出される
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MyData_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            //変更を各設定ウィンドウに伝える
            Basic.OnDataPropertyChanged(e.PropertyName);

            if (Color != null && Manager.Design.Settings.DeviceType == EnumDeviceType.TelriviaPrinter)
            {
                Color.OnDataPropertyChanged(e.PropertyName);
            }

            // The attribute section is told of every property change, after the header section.
            Attribute.OnDataPropertyChanged(e.PropertyName);
        }
        #endregion
    }
}
