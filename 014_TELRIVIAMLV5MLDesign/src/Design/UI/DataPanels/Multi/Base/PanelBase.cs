/*
 * Base panel for design data panels that takes its title and default description texts from a XAML
 * string resource and ties its lifetime to the design manager's settings. On load it subscribes to
 * the manager's SettingsChanged event and to PropertyChanged on the current settings object. Both
 * routes lead into the virtual OnDesignSettingsChanged for subclasses, and unload removes both
 * handlers. PanelBase_Updating and PanelBase_Updated bracket a value edit so that the edit is
 * recorded as one undo entry, prepared before the change and registered after it.
 */
using System;
using System.ComponentModel;
using System.Windows;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.DataPanels.Multi.Base
{
    using Manager = TELRIVIA.MLV5.MLDesign.Manager;
    /// <summary>
    /// デザインパネル基底クラスです
    /// </summary>
    public class PanelBase : TELRIVIA.MLV5.Controls.DataPanelBase
    {
        /// <summary>
        /// リソースファイルパス
        /// </summary>
        private const string ConstResourceFilePath =
                                  "Design/UI/DataPanels/Multi/Base/PanelBaseString.xaml";

        //// リソースファイル
        private FrameworkElement m_oResource;

        // Undoバッファの整理情報のため、削除禁止
        /// <summary>
        /// UndoBuffer情報
        /// </summary>
        private Design.Manager.DesignUndoBufferInfo m_oUndoBufferReady;

        #region コンストラクタ

        /// <summary>
        /// 新意インスタンスを初期化します
        /// </summary>
        public PanelBase()
        {
            // The element exists only to host the string resource dictionary, so that FindResource
            // can look texts up by key here and in the description methods.
            this.m_oResource = new FrameworkElement();
            this.m_oResource.Resources = LibResource.GetDictionary(ConstResourceFilePath);

            this.Title = m_oResource.FindResource("LblTitle.Content") as String;

            this.IsHelpEnabled = true;

            //このクラスごとのイベント
            this.Loaded += PanelBase_Loaded;
            this.Unloaded += PanelBase_Unloaded;
        }

        #endregion

        #region イベント(overrideイベント以外)

        /// <summary>
        /// DesignSettingsChangedイベント発生時の処理をC#ソースで書くには必ず継承したメソッド内で
        /// base.OnDesignSettingsChanged(e.PropertyName)を入れてください。
        /// </summary>
        /// <param name="sPropertyName">プロパティ名</param>
        protected virtual void OnDesignSettingsChanged(string sPropertyName)
        {
        }

        /// <summary>
        /// 説明文を初期化します
        /// </summary>
        protected void PanelBase_OnClearDescription()
        {
            // Restores the default description pair from the same resource dictionary that
            // supplied the title.
            string oTitle = this.m_oResource.FindResource("Default.DescriptionTitle") as String;
            string oContent = this.m_oResource.FindResource("Default.DescriptionContent") as String;

            this.ShowDescription(oTitle, oContent);
        }

        /// <summary>
        /// 説明文を表示します
        /// </summary>
        /// <param name="sTitle">タイトル</param>
        /// <param name="sDescription">説明文</param>
        protected void PanelBase_OnShowDescription(string sTitle, string sDescription)
        {
            this.ShowDescription(sTitle, sDescription);
        }

        /// <summary>
        /// 値の更新処理中に呼び出されます
        /// </summary>
        /// <param name="sender">イベント発行オブジェクト</param>
        /// <param name="e">イベント引数</param>
        protected void PanelBase_Updating(Object sender, System.EventArgs e)
        {
            // While the panel is not loaded no undo snapshot is taken, so edits made before
            // display or after removal leave no undo entry.
            if (this.IsLoaded == true)
            {
                this.m_oUndoBufferReady = Manager.Design.RegistSelectedObjectUndoReady();
            }
        }

        /// <summary>
        /// 値の更新処理が終了したときに呼び出されます
        /// </summary>
        /// <param name="sender">イベント発行オブジェクト</param>
        /// <param name="e">イベント引数</param>
        protected void PanelBase_Updated(Object sender, System.EventArgs e)
        {
            // Relies on PanelBase_Updating having run first while loaded, because that call is
            // what fills the field dereferenced here.
            if (this.IsLoaded == true)
            {
                this.m_oUndoBufferReady.Regist();
                // Clearing the field means each Updating/Updated pair registers its snapshot at
                // most once.
                this.m_oUndoBufferReady = null;
            }
        }

        #endregion

        #region private メソッド

        /// <summary>
        /// パネルが画面に表示されたときに一度だけ呼び出されます
        /// </summary>
        /// <param name="sender">イベント発行オブジェクト</param>
        /// <param name="e">イベント引数</param>
        private void PanelBase_Loaded(Object sender, System.Windows.RoutedEventArgs e)
        {
            // Subscribing on load rather than in the constructor keeps the manager from holding
            // handlers of panels that are not on screen.
            Manager.Design.SettingsChanged += Design_SettingsChanged;

            // Hooks PropertyChanged on whatever settings object is current at load time.
            UpdateDesignSettings();

        }

        /// <summary>
        /// パネルが画面から削除されたときに呼び出されます
        /// </summary>
        /// <param name="sender">イベント発行オブジェクト</param>
        /// <param name="e">イベント引数</param>
        private void PanelBase_Unloaded(Object sender, System.Windows.RoutedEventArgs e)
        {
            // Unhooks the same two handlers that loading attached, in the same order.
            Manager.Design.SettingsChanged -= Design_SettingsChanged;

            Common.Design.Data.DesignSettings oDesignSettings = Manager.Design.Settings;
            if (oDesignSettings != null)
            {
                // Only the settings object that is current at unload time is detached here.
                oDesignSettings.PropertyChanged -= Settings_PropertyChanged;
            }
        }

        /// <summary>
        /// デザイン設定が変更された時呼び出されます
        /// </summary>
        /// <param name="sender">イベント発行オブジェクト</param>
        /// <param name="e">イベント引数</param>
        private void Design_SettingsChanged(Object sender, System.EventArgs e)
        {
            // The manager may now hold a different settings object, so PropertyChanged is hooked
            // on the current one.
            this.UpdateDesignSettings();
            // A null property name tells subclasses that the settings changed as a whole rather
            // than one named property.
            OnDesignSettingsChanged(null);
        }

        /// <summary>
        /// デザイン設定オブジェクトのプロパティ値が変更された時呼び出されます
        /// </summary>
        /// <param name="sender">イベント発行オブジェクト</param>
        /// <param name="e">イベント引数</param>
        private void Settings_PropertyChanged(Object sender, PropertyChangedEventArgs e)
        {
            // Passes the single changed property name through, so subclasses can refresh only what
            // that property affects.
            this.OnDesignSettingsChanged(e.PropertyName);
        }

        /// <summary>
        /// デザイン設定オブジェクトのプロパティ値が変更を伝えるイベントハンドラを登録する
        /// </summary>
        private void UpdateDesignSettings()
        {
            Common.Design.Data.DesignSettings oDesignSettings = Manager.Design.Settings;
            if (oDesignSettings != null)
            {
                oDesignSettings.PropertyChanged += Settings_PropertyChanged;
            }
        }

        #endregion
    }
}
