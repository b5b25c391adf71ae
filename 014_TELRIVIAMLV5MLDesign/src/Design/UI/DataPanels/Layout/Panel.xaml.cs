/*
 * Layout data panel with a basic and a detail section, both working on the document's current
 * DesignSettings. ReplaceData moves the PropertyChanged handlers from the old settings object
 * (itself, its ColorPrinterSettings and its SheetSettings) to the object now in
 * Manager.Design.Settings. Change notifications are then forwarded to both sections.
 * CreateNextUndoData keeps a clone of the settings as they stand before the next edit. Code that
 * edits the data from outside must call UpdatingData first, which turns that clone into a pending
 * undo buffer. It must then call UpdatedData, which registers the buffer and takes a fresh clone.
 */
using System;
using System.Text;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.DataPanels.Layout
{
    using Manager = TELRIVIA.MLV5.MLDesign.Manager;
    /// <summary>
    /// レイアウトページの実装コードを記述するクラス
    /// </summary>
    public class Panel : PanelBase
    {
        #region フィールド

        /// <summary>
        ///
        /// </summary>
        private DesignSettings m_oData;
        /// <summary>
        ///
        /// </summary>
        private DesignSettings m_oNextUndoData;
        /// <summary>
        /// Data更新中のフラグ
        /// </summary>
        private bool m_bSourceUpdating = false;

        /// <summary>
        /// 準備中のUndoバッファ
        /// </summary>
        private Design.Manager.DesignUndoBufferInfo m_oUndoBufferReady;

        #endregion

        #region コンストラクタ

        /// <summary>
        ///
        /// </summary>
        public Panel()
        {
            // The panel's string dictionary is merged before the GetString call that reads the
            // title.
            this.Resources.MergedDictionaries.Add(LibResource.GetDictionary("Design/UI/DataPanels/Layout/PanelString.xaml"));

            // タイトル文字列を読み込む
            this.Title = GetString("Title");

            // ヘルプの設定を行う
            IsHelpEnabled = true;
            HelpId = "MLDesign_DataPanels_Design_Layout";

            // 基本設定を表示する
            BasicContent = new SetBasic(this);
            BasicVisibility = System.Windows.Visibility.Visible;
            BasicExpanded = true;

            // When no design settings exist yet, the sections start without data; Show assigns it
            // later.
            if(Manager.Design.Settings != null)
            {
                this.Basic.MyData = Manager.Design.Settings;
            }

            // 詳細設定を表示する
            DetailContent = new SetDetail(this);
            DetailVisibility = System.Windows.Visibility.Visible;
            DetailExpanded = false;

            if(Manager.Design.Settings != null)
            {
                this.Detail.MyData = Manager.Design.Settings;
            }

            // The layout page has no attribute section, so it stays empty and collapsed.
            AttributeContent = null;
            AttributeVisibility = System.Windows.Visibility.Collapsed;
            AttributeExpanded = false;

            // On load a snapshot is taken, so the first edit afterwards has a before-state for
            // undo.
            this.Loaded += this.Panel_Loaded;
        }

        #endregion

        #region パブリック プロパティ

        /// <summary>
        ///
        /// </summary>
        public SetBasic Basic
        {
            get
            {
                return BasicContent as SetBasic;
            }
        }

        /// <summary>
        ///
        /// </summary>
        public SetDetail Detail
        {
            get
            {
                return DetailContent as SetDetail;
            }
        }

        /// <summary>
        /// 他のパネルから Data に対して操作しているかどうかを示すプロパティ
        /// </summary>
        public bool IsSourceUpdating
        {
            get
            {
                return m_bSourceUpdating;
            }
        }

        #endregion

        #region パブリック メソッド

        /// <summary>
        ///
        /// </summary>
        /// <param name="bSetFocus"></param>
        public void Show(bool bSetFocus)
        {
            // Show rebinds to the current settings, hooks PrinterChanged, hands the settings to
            // both sections and takes a new undo snapshot.
            this.ReplaceData();

            // The handler is removed before it is added, so repeated Show calls leave exactly one
            // subscription.
            Manager.Design.PrinterChanged -= Design_PrinterChanged;
            Manager.Design.PrinterChanged += Design_PrinterChanged;

            this.Basic.MyData = m_oData;
            this.Detail.MyData = m_oData;
            this.CreateNextUndoData();

            if(bSetFocus)
            {
                this.Basic.SetFocus();
            }
        }

        /// <summary>
        /// デザイン設定の参照を更新するが、コンテンツの内容(子レイアウト)は更新しない
        /// </summary>
        /// <param name="bSetFocus"></param>
        public void ShowWithoutUpdatingContents(bool bSetFocus)
        {
            // Same steps as Show, except the sections' MyData is not reassigned, so their contents
            // are not reinitialised.
            this.ReplaceData();

            Manager.Design.PrinterChanged -= Design_PrinterChanged;
            Manager.Design.PrinterChanged += Design_PrinterChanged;
            this.CreateNextUndoData();
            if(bSetFocus)
            {
                this.Basic.SetFocus();
            }
        }

        /// <summary>
        ///
        /// </summary>
        public override void ShowDescription()
        {
            // Until the basic section exists, there is nowhere to read the default texts from, so
            // nothing is shown.
            if(Basic == null)
            {
                return;
            }

            string sTitle = Basic.GetString("Default.DescriptionTitle");
            string sDescription = Basic.GetString("Default.DescriptionContent");

            ShowDescription(sTitle, sDescription);
        }

        /// <summary>
        /// 外部からData操作する場合、操作前に、この関数をコールしてください
        /// Undoバッファを戻り値で返します（パネルが表示されていない場合はnullを返します）
        /// </summary>
        /// <returns></returns>
        public Design.Manager.DesignUndoBufferInfo UpdatingData()
        {
            // The pending buffer is built from a clone of the pre-edit snapshot. When the panel is
            // not loaded or has no data, the buffer already pending is returned, which may be
            // null.
            if(IsLoaded && (m_oData != null))
            {
                m_oUndoBufferReady = Manager.Design.UndoBufferLayoutSettings(m_oNextUndoData.Clone());
            }

            return m_oUndoBufferReady;
        }

        /// <summary>
        /// 外部からData操作する場合、操作後に、この関数をコールしてください
        /// </summary>
        public void UpdatedData()
        {
            // Only a pending buffer is registered. It is cleared so a second call does nothing,
            // and a fresh snapshot becomes the before-state for the next edit.
            if(IsLoaded && (m_oUndoBufferReady != null))
            {
                m_oUndoBufferReady.Regist();
                m_oUndoBufferReady = null;
                this.CreateNextUndoData();
            }
        }

        /// <summary>
        ///
        /// </summary>
        public void ChangeFileVersion()
        {
            // This and ChangeRFIDICChip reuse the basic section's change handler with a fixed
            // property key.
            this.Basic.OnDesignSettingsChanged("FileVersion");
        }

        /// <summary>
        ///
        /// </summary>
        public void ChangeRFIDICChip()
        {
            this.Basic.OnDesignSettingsChanged("ChangeRFIDICChip");
        }

        #endregion

        #region パブリック メソッドオーバーライド

        /// <summary>
        /// 文書変更イベント時の表示更新を行う。
        /// </summary>
        /// <param name="sPropertyName"></param>
        protected override void OnDesignSettingsChanged(string sPropertyName)
        {
            try
            {
                // IsSourceUpdating reports true only while this refresh runs. The finally block
                // resets it even if a section throws.
                m_bSourceUpdating = true;

                // Rebinding and the new snapshot come before the sections are told, so they read
                // the current settings.
                this.ReplaceData();
                this.CreateNextUndoData();

                this.Basic.OnDesignSettingsChanged(sPropertyName);
                this.Detail.OnDesignSettingsChanged(sPropertyName);
            }
            finally
            {
                m_bSourceUpdating = false;
            }
        }

        #endregion

        #region プライベートメソッド

        /// <summary>
        /// 文書のデザイン設定に差し替え、変更通知の登録を移す
        /// </summary>
        private void ReplaceData()
        {
            // Handlers come off the old object first, so it stops driving this panel after it is
            // replaced. The object itself and its ColorPrinterSettings share one handler.
            if(m_oData != null)
            {
                m_oData.ColorPrinterSettings.PropertyChanged -= MyData_PropertyChanged;
                m_oData.PropertyChanged -= MyData_PropertyChanged;
                // SheetSettingsも変更通知を受けたら表示を更新する
                m_oData.SheetSettings.PropertyChanged -= SheetSettings_PropertyChanged;
            }

            m_oData = Manager.Design.Settings;

            if(m_oData != null)
            {
                m_oData.ColorPrinterSettings.PropertyChanged += MyData_PropertyChanged;
                m_oData.PropertyChanged += MyData_PropertyChanged;
                m_oData.SheetSettings.PropertyChanged += SheetSettings_PropertyChanged;
            }
        }

        /// <summary>
        ///
        /// </summary>
        private void CreateNextUndoData()
        {
            try
            {
                if(m_oData != null)
                {
                    // A failed clone is reported as a memory error, and the previous snapshot is
                    // kept.
                    m_oNextUndoData = m_oData.Clone() as DesignSettings;
                }
            }
            catch(Exception ex)
            {
                HandleException("Message.E_MemoryException", ex, true);
            }
        }

        #endregion

        #region イベント

        private void Panel_Loaded(object sender, RoutedEventArgs e)
        {
            this.CreateNextUndoData();
        }

        void MyData_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // When SheetSettings is replaced, the handler is attached to the object the property
            // now holds. Removing it first keeps a single subscription if it is the same object.
            if(e.PropertyName == "SheetSettings")
            {
                m_oData.SheetSettings.PropertyChanged -= this.SheetSettings_PropertyChanged;
                m_oData.SheetSettings.PropertyChanged += this.SheetSettings_PropertyChanged;
            }

            this.Basic.OnDesignSettingsChanged(e.PropertyName);
            this.Detail.OnDesignSettingsChanged(e.PropertyName);
        }

        void SheetSettings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.Basic.OnDesignSettingsChanged(e.PropertyName);
            this.Detail.OnDesignSettingsChanged(e.PropertyName);
        }

        /// <summary>
        /// After a printer change, the SheetSettings handler is re-attached. Both sections receive
        /// null, which the detail section treats as a request to rebind to Manager.Design.Settings.
        /// </summary>
        void Design_PrinterChanged(object sender, EventArgs e)
        {
            if(m_oData != null)
            {
                m_oData.SheetSettings.PropertyChanged -= this.SheetSettings_PropertyChanged;
                m_oData.SheetSettings.PropertyChanged += this.SheetSettings_PropertyChanged;
            }

            this.Basic.OnDesignSettingsChanged(null);
            this.Detail.OnDesignSettingsChanged(null);
        }

        #endregion
    }
}
