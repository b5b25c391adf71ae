/*
 * Builds the property tab panel for an RFID tag from three contents: basic settings, UHF detail
 * settings and attributes. Show moves the PropertyChanged subscription from the previous tag to
 * the new one and hands the tag to each content. It shows the detail section only for the UHF
 * band. Later property changes update that visibility again and are then passed to all three
 * contents. Edits are wrapped by UpdatingData, which obtains undo info from Manager.Design, and
 * UpdatedData, which registers that info and clears it, so the two are meant to be called in that
 * order.
 */
using System;
using System.Text;
using System.Windows;
using System.ComponentModel;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;
using static TELRIVIA.MLV5.MLDesign.Design.Manager;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.DataPanels.Rfid
{
    using Manager = TELRIVIA.MLV5.MLDesign.Manager;
    /// <summary>
    /// プロパティータブ内のRFIDタグ用のコンテンツです。
    /// </summary>
    public class Panel : PanelBase
    {
        #region フィールド

        /// <summary>
        /// Null until Show is first called.
        /// </summary>
        private TELRIVIA.MLV5.Common.Design.Data.Rfid m_oData;
        /// <summary>
        /// Holds undo info only between UpdatingData and UpdatedData; null outside that span.
        /// </summary>
        private DesignUndoBufferInfo m_oUndoBufferReady = null;

        #endregion

        #region コンストラクタ

        /// <summary>
        /// Enables help with its ID, then creates the three contents, each given this panel as its
        /// parent.
        /// </summary>
        public Panel()
        {
            this.IsHelpEnabled = true;
            this.HelpId = "MLDesign_DataPanels_Design_Rfid";

            // 基本情報用のコンテンツを作成
            this.BasicContent = new SetBasic(this);
            // Basic and attribute sections start expanded, the detail section collapsed.
            this.BasicVisibility = System.Windows.Visibility.Visible;
            this.BasicExpanded = true;

            // 各通信タイプ用のコンテンツを作成（現在はUHF通信のみ）
            this.DetailContent = new SetDetailUHF(this);
            // Initially visible; Show and later band changes decide the actual visibility.
            this.DetailVisibility = System.Windows.Visibility.Visible;
            this.DetailExpanded = false;

            // 属性情報用のコンテンツを作成
            this.AttributeContent = new SetAttribute(this);
            this.AttributeVisibility = System.Windows.Visibility.Visible;
            this.AttributeExpanded = true;
        }
        #endregion

        #region プロパティ

        /// <summary>
        /// このパネルが表示しているデータを取得します
        /// </summary>
        public TELRIVIA.MLV5.Common.Design.Data.Rfid Data
        {
            get { return m_oData; }
        }

        /// <summary>
        /// 基本情報用のコントロールを取得します
        /// </summary>
        public SetBasic Basic
        {
            get { return base.BasicContent as SetBasic; }
        }

        /// <summary>
        /// 詳細設定（UHF）用のコントロールを取得します
        /// </summary>
        public SetDetailUHF Detail
        {
            get { return base.DetailContent as SetDetailUHF; }
        }

        /// <summary>
        /// 属性設定用のコントロールを取得します
        /// </summary>
        public SetAttribute Attribute
        {
            get { return base.AttributeContent as SetAttribute; }
        }
        
        /// <summary>
        /// パネル上でのデータの編集で発生したデータの変更情報を取得します。
        /// </summary>
        public DesignUndoBufferInfo DesignUndoBufferInfo
        {
            get { return m_oUndoBufferReady; }
        }
        #endregion

        #region 公開メソッド

        /// <summary>
        /// 指定されたRFIDタグの情報を表示します。
        /// </summary>
        /// <param name="oData">RFIDタグ情報</param>
        /// <param name="bSetFocus">パネルにフォーカスを設定するかどうか</param>
        public void Show(TELRIVIA.MLV5.Common.Design.Data.Rfid oData, bool bSetFocus)
        {
            // 以前のデータのイベント登録を解除
            if (m_oData != null)
            {
                // Removing the handler from the previous tag stops it from driving this panel
                // after the switch.
                m_oData.PropertyChanged -= new PropertyChangedEventHandler(MyData_PropertyChanged);
            }

            // 新しいデータを保持
            m_oData = oData;

            // 新しいデータをイベント登録
            if (m_oData != null)
            {
                m_oData.PropertyChanged += new PropertyChangedEventHandler(MyData_PropertyChanged);
            }

            // タブタイトルのラベルに表示文字列を設定
            base.Title = m_oData.NameString;

            // 各画面に表示データを設定
            this.Basic.MyData = m_oData;
            // The detail content receives the tag even when it will be hidden, so it already holds
            // the data when the band changes to UHF.
            this.Detail.MyData = m_oData;

            // 通信タイプに応じて詳細設定の表示・非表示を切り替え
            if (m_oData.CommunicationBand == EnumCommunicationBand.UHF)
            {
                // UHF通信の場合は詳細設定を表示
                this.DetailVisibility = System.Windows.Visibility.Visible;
            }
            else
            {
                // その他の通信の場合は詳細設定を非表示
                this.DetailVisibility = System.Windows.Visibility.Collapsed;
            }

            // 属性設定に表示データを設定
            this.Attribute.MyData = m_oData;

            // 必要な場合にここで初期フォーカス設定を行います。
            if (bSetFocus)
            {
                // Only the basic content takes the initial focus.
                this.Basic.SetFocus();
            }
        }

        /// <summary>
        /// 説明部に文字列を表示する。
        /// </summary>
        public override void ShowDescription()
        {
            // 表示文字列を取得します。
            string sTitle = Basic.GetString("Default.DescriptionTitle");
            // Default texts come from the basic content's resources.
            string sDescription = Basic.GetString("Default.DescriptionContent");

            // 説明部へ表示します。
            base.ShowDescription(sTitle, sDescription);
        }

        #endregion

        #region 保守用コマンド

        /// <summary>
        /// パネルでのデータの編集前に呼び出される処理です。
        /// </summary>
        /// <returns>パネル上でのデータの編集で発生した変更情報。</returns>
        public DesignUndoBufferInfo UpdatingData()
        {
            // When not loaded, nothing is requested and the current field value is returned, which
            // is null after a completed edit.
            if (this.IsLoaded)
            {
                m_oUndoBufferReady = Manager.Design.RegistSelectedObjectUndoReady();
            }

            return m_oUndoBufferReady;
        }

        /// <summary>
        /// パネルでのデータの編集後に呼び出される処理です。
        /// </summary>
        public void UpdatedData()
        {
            if (this.IsLoaded)
            {
                // The undo info is registered only after the edit, then cleared so the next
                // UpdatingData starts a fresh record.
                m_oUndoBufferReady.Regist();
                m_oUndoBufferReady = null;
            }
        }

        /// <summary>
        /// プロパティ変更時の処理
        /// </summary>
        /// <param name="sender">送信オブジェクト</param>
        /// <param name="e">イベント情報</param>
        private void MyData_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // 通信タイプが変更された場合は詳細設定の表示・非表示を切り替え
            if (e.PropertyName == "CommunicationBand")
            {
                // Same rule as in Show, so the detail section follows band changes made without a
                // new Show.
                if (this.Data.CommunicationBand == EnumCommunicationBand.UHF)
                {
                    // UHF通信の場合は詳細設定を表示
                    this.DetailVisibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    // その他の通信の場合は詳細設定を非表示
                    this.DetailVisibility = System.Windows.Visibility.Collapsed;
                }
            }

            // 各内容画面にデータプロパティの変更を通知
            this.Basic.OnDataPropertyChanged(e.PropertyName);
            // After the visibility update, every property name goes to all three contents in the
            // order basic, detail, attribute.
            this.Detail.OnDataPropertyChanged(e.PropertyName);
            this.Attribute.OnDataPropertyChanged(e.PropertyName);
        }

        #endregion
    }
}
