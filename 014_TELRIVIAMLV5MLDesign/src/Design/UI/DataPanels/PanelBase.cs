/*
 * Keeps data panels informed of design-settings changes while they are loaded. PanelBase
 * subscribes on Loaded to Manager.Design.SettingsChanged and to PropertyChanged of the current
 * Manager.Design.Settings object, and it removes both subscriptions on Unloaded. Either
 * notification becomes a call to the virtual OnDesignSettingsChanged: with null when the settings
 * object itself was replaced, and with the property name when one of its properties changed.
 * PanelContentBase gives subclasses the same hook and OnDataPropertyChanged as empty virtual
 * methods, plus a BeforeObjectName property.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel;
using System.Windows;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Common;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.DataPanels
{
    using Manager = TELRIVIA.MLV5.MLDesign.Manager;
    /// <summary>
    /// 物品・機能に紐づくデータパネルの基底クラスです。
    /// </summary>
    public class PanelBase : DataPanelBase
    {
        #region the structure
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public PanelBase()
        {
            // Subscribing on Loaded and unsubscribing on Unloaded means Manager.Design and its
            // Settings hold a reference to this panel only while it is loaded. Each Loaded must be
            // matched by an Unloaded. Otherwise the handlers are added twice and each notification
            // reaches the hook twice.
            this.Loaded += new System.Windows.RoutedEventHandler(PanelBase_Loaded);
            this.Unloaded += new System.Windows.RoutedEventHandler(PanelBase_Unloaded);
        }
        #endregion

        //------------------------------
        #region virtual protected methods
        /// <summary>
        /// アプリケーション設定変更通知イベントです。
        /// サブクラスで必要に応じてオーバーライドして使用してください。
        /// </summary>
        /// <param name="sPropertyName">プロパティ名称</param>
        protected virtual void OnDesignSettingsChanged(string sPropertyName)
        {
        }
        #endregion

        //------------------------------
        #region private methods
        /// <summary>
        /// アプリケーション設定情報のプロパティ変更通知イベントの登録処理を行います。
        /// </summary>
        private void UpdateDesignSettings()
        {
            // Settings may be null. In that case only SettingsChanged is heard until it fires and
            // this method runs again for the new settings object.
            var oSettings = Manager.Design.Settings;
            if (oSettings != null)
            {
                oSettings.PropertyChanged += new PropertyChangedEventHandler(Settings_PropertyChanged);
            }
        }
        #endregion

        #region events
        /// <summary>
        /// アプリケーション設定情報のプロパティ変更通知イベントの登録処理
        /// </summary>
        /// <param name="sender">呼出し元オブジェクト</param>
        /// <param name="e">イベントパラメータ</param>
        private void PanelBase_Loaded(object sender, RoutedEventArgs e)
        {
            Manager.Design.SettingsChanged += new EventHandler(Design_SettingsChanged);
            this.UpdateDesignSettings();
        }

        /// <summary>
        /// アプリケーション設定情報のプロパティ変更通知イベントの解除処理
        /// </summary>
        /// <param name="sender">呼出し元オブジェクト</param>
        /// <param name="e">イベントパラメータ</param>
        private void PanelBase_Unloaded(object sender, RoutedEventArgs e)
        {
            // A new delegate for the same method on the same instance compares equal to the one
            // added on Loaded, so -= removes that subscription.
            Manager.Design.SettingsChanged -= new EventHandler(Design_SettingsChanged);

            // Detaches from whichever Settings object Manager.Design exposes at unload time. When
            // Settings is null this step is skipped.
            var oSettings = Manager.Design.Settings;
            if (oSettings != null)
            {
                oSettings.PropertyChanged -= new PropertyChangedEventHandler(Settings_PropertyChanged);
            }
        }

        /// <summary>
        /// アプリケーション設定情報を取得しなおし、
        /// プロパティ変更通知イベントの登録処理と
        /// 設定情報変更通知イベントを行います。
        /// </summary>
        /// <param name="sender">呼出し元オブジェクト</param>
        /// <param name="e">イベントパラメータ</param>
        private void Design_SettingsChanged(object sender, EventArgs e)
        {
            // Subscribes to the new settings object first, so its later property changes also
            // reach the hook. It then calls the hook with null where Settings_PropertyChanged
            // passes a property name, so an override can tell the two cases apart.
            this.UpdateDesignSettings();
            this.OnDesignSettingsChanged(null);
        }

        /// <summary>
        /// アプリケーション設定情報のプロパティが変更された場合に発生するイベントです。
        /// 設定情報変更通知イベントを行います。
        /// </summary>
        /// <param name="sender">呼出し元オブジェクト</param>
        /// <param name="e">イベントパラメータ</param>
        private void Settings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.OnDesignSettingsChanged(e.PropertyName);
        }
        #endregion
    }

    /// <summary>
    /// 物品・機能に紐づくデータパネル用の中身の基底クラスです。
    /// </summary>
    public class PanelContentBase : DataPanelContentBase
    {
        #region the structure
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public PanelContentBase():base()
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="oPanel">パネル</param>
        public PanelContentBase( DataPanelBase oPanel ) : base(oPanel) { }
        #endregion

        #region public property

        /// <summary>
        /// 物品名変更前
        /// </summary>
        protected string BeforeObjectName { get; set; }
        #endregion

        #region public methods
        /// <summary>
        /// アプリケーション設定変更通知イベントです。
        /// サブクラスで必要に応じてオーバーライドして使用してください。
        /// </summary>
        /// <param name="sPropertyName">プロパティ名称</param>
        public virtual void OnDesignSettingsChanged(string sPropertyName) { }

        /// <summary>
        /// 物品情報プロパティ変更時のイベント
        /// </summary>
        /// <param name="sPropertyName">プロパティ名</param>
        public virtual void OnDataPropertyChanged(string sPropertyName) { }
        #endregion
    }
}
