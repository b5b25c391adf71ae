/*
 * Detail section of the layout panel, bound to a DesignSettings through DataContext. It holds a
 * multiple-settings editor, a print-detail button and a register-default button. Assigning MyData
 * reruns ShowInitial, which shows the parent's default description and re-evaluates whether
 * multiple settings are allowed. Multiple-settings edits are wrapped in the parent's
 * UpdatingData/UpdatedData pair. Print-detail edits use their own undo buffer, registered only
 * when the dialog returns OK. A SheetTypeID change on the bound SheetSettings reruns the initial
 * display.
 */
using System.Windows;
using System.Windows.Controls;

using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Controls;
using static TELRIVIA.MLV5.MLDesign.Design.Manager;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.DataPanels.Layout
{
    using Manager = TELRIVIA.MLV5.MLDesign.Manager;
    /// <summary>
    /// 詳細ページにて詳細設定の実装コードを記述するクラス
    /// </summary>
    public partial class SetDetail : PanelContentBase
    {
        /// <summary>
        /// Resource keys passed to GetString; the nested structs only group the names by control
        /// and purpose.
        /// </summary>
        private class Const
        {
            public struct MultipleSettings
            {
                internal const string CanMultiple = "MultipleSettings.CanMultiple";
                internal const string NotMultiple = "MultipleSettings.NotMultiple";
            }

            public struct Description
            {
                public struct MultipleSettings
                {
                    internal const string Title = "MultipleSettings.DescriptionTitle";
                    internal const string Content = "MultipleSettings.DescriptionContent";
                }

                public struct PrintDetailSettings
                {
                    internal const string Title = "PrintDetailSettings.DescriptionTitle";
                    internal const string Content = "PrintDetailSettings.DescriptionContent";
                }

                public struct RegistDefault
                {
                    internal const string Title = "RegistDefault.DescriptionTitle";
                    internal const string Content = "RegistDefault.DescriptionContent";
                }
            }

            public struct Message
            {
                public struct RegistDefault
                {
                    internal const string Confirmation = "RegistDefault.ConfirmationMessage";
                }
            }
        }

        /// <summary>
        /// Parent layout panel, used for the default description and for undo bracketing.
        /// </summary>
        private Panel m_oParentPanel;

        /// <summary>
        ///
        /// </summary>
        /// <param name="oParentPanel"></param>
        public SetDetail(Panel oParentPanel) : base(oParentPanel)
        {
            this.InitializeComponent();

            m_oParentPanel = oParentPanel;
        }

        /// <summary>
        /// データコンテキスト設定用プロパティ
        /// </summary>
        public DesignSettings MyData
        {
            get
            {
                // Returns null whenever DataContext is not a DesignSettings.
                return DataContext as DesignSettings;
            }
            set
            {
                // Every assignment reruns ShowInitial, even when the same object is assigned
                // again.
                DataContext = value;
                ShowInitial();
            }
        }

        #region 外部呼び出しメソッド

        /// <summary>
        /// 文書変更イベント時の表示更新を行う。
        /// </summary>
        /// <param name="sPropertyName"></param>
        public override void OnDesignSettingsChanged(string sPropertyName)
        {
            // コントロールの表示更新
            if(MyData != null && MyData.SheetSettings != null)
            {
                // The SheetSettings handler is removed before a possible rebind and re-added at
                // the end on whatever MyData then holds. This keeps one subscription on the
                // current SheetSettings.
                MyData.SheetSettings.PropertyChanged -= this.SheetSettings_PropertyChanged;
            }

            // Null rebinds to Manager.Design.Settings, which also reruns ShowInitial through the
            // setter. "SheetSettings" re-evaluates multiple settings. Any other name reaches only
            // UpdateDeviceType.
            if(sPropertyName == null)
            {
                MyData = Manager.Design.Settings;
            }
            else
            {
                switch(sPropertyName)
                {
                    case "SheetSettings":
                        UpdateMultipleSettings();
                        break;
                }
            }

            if(MyData != null && MyData.SheetSettings != null)
            {
                MyData.SheetSettings.PropertyChanged += this.SheetSettings_PropertyChanged;
            }

            UpdateDeviceType();
        }

        #endregion

        #region プライベートメソッド

        private void ShowInitial()
        {
            if(MyData == null)
            {
                return;
            }

            // The parent's default description is shown because this section is being
            // reinitialised.
            m_oParentPanel.ShowDescription();
            UpdateMultipleSettings();
            UpdateDeviceType();
        }

        private void UpdateDeviceType()
        {
        }

        private void UpdateMultipleSettings()
        {
            if(MyData == null)
            {
                return;
            }

            // In the compact edition, or for a variable label, IsMultiple is forced to false and
            // the editor is disabled. Otherwise the editor is enabled, but IsMultiple is left as
            // it is.
            if(Manager.App.IsCompactEdition || (MyData.SheetSettings.IsVariableLabel))
            {
                MyData.MultipleSettings.IsMultiple = false;
                this.bteMultipleSettings.IsEnabled = false;
            }
            else
            {
                this.bteMultipleSettings.IsEnabled = true;
            }
        }

        #endregion

        #region イベント

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            ShowInitial();
        }

        private void UIElement_IsKeyboardFocusWithinChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // When a control gains focus, its own description is shown; focus on any other sender
            // shows nothing new. When focus leaves, the parent's default description comes back.
            if((bool)e.NewValue)
            {
                if(sender == this.bteMultipleSettings)
                {
                    ShowDescription(Const.Description.MultipleSettings.Title, Const.Description.MultipleSettings.Content);
                }
                else if(sender == this.btnPrintDetailSettings)
                {
                    ShowDescription(Const.Description.PrintDetailSettings.Title, Const.Description.PrintDetailSettings.Content);
                }
                else if(sender == this.btnRegistDefault)
                {
                    ShowDescription(Const.Description.RegistDefault.Title, Const.Description.RegistDefault.Content);
                }
            }
            else
            {
                m_oParentPanel.ShowDescription();
            }
        }

        /// <summary>
        ///
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bteMultipleSettings_DefaultButtonClick(object sender, RoutedEventArgs e)
        {
            if(MyData == null)
            {
                return;
            }

            // The dialog starts from the document's current MultipleSettings, passed by ref. On
            // OK, UpdatingData captures the before-state, then the result is assigned and pushed
            // through the editor's binding. UpdatedData then registers the undo entry.
            MultipleSettings oData = Manager.Design.Settings.MultipleSettings;

            if(Manager.Design.SetMulti(MyData, ref oData) == EnumResult.OK)
            {
                m_oParentPanel.UpdatingData();
                MyData.MultipleSettings = oData;
                this.bteMultipleSettings.UpdateSource(false, false);
                m_oParentPanel.UpdatedData();
            }
        }

        /// <summary>
        ///
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnPrintDetailSettings_Click(object sender, RoutedEventArgs e)
        {
            if(MyData == null)
            {
                return;
            }

            // The undo buffer is built from a clone of MyData before the dialog runs. It is
            // registered only when the result is OK, so a cancelled dialog adds no undo entry.
            DesignUndoBufferInfo oBufferInfo = Manager.Design.UndoBufferLayoutSettings(MyData.Clone());
            EnumResult eRet = Manager.Design.SetPrintDetail(MyData.PrinterModel, MyData.CoordinateUnit, Manager.Design.Settings, null);

            if(eRet == EnumResult.OK)
            {
                oBufferInfo.Regist();
            }
        }

        /// <summary>
        ///
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnRegistDefault_Click(object sender, RoutedEventArgs e)
        {
            // Any answer other than OK leaves the default layout unchanged.
            if(MessageBoxBase.ShowQuestionLevelMessage(GetString(Const.Message.RegistDefault.Confirmation), MessageBoxButton.OKCancel, null, "#AppName#") != MessageBoxResult.OK)
            {
                return;
            }

            Manager.Design.RegistDefaultLayout();
        }

        /// <summary>
        /// シートタイプID変更者の処理
        /// </summary>
        private void SheetSettings_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Notifications are ignored while there is no data or the settings are still
            // initialising. Of the rest, only a SheetTypeID change reruns the initial display.
            if(MyData == null || MyData.IsBeginingInit)
            {
                return;
            }

            if(e.PropertyName == "SheetTypeID")
            {
                ShowInitial();
            }
        }

        #endregion
    }
}
