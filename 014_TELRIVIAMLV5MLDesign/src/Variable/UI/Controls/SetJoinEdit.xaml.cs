/*
 * Shows the editable join parameters of the JoinSettings in DataContext as grid rows: cross check,
 * remove character and alignment. Each row's setting and detail texts are computed on demand
 * through unbound columns. A setting cell opens a popup editor. Its opening handler hands the
 * popup a Clone() of the matching settings object. Its OK handler puts the popup's object into
 * JoinSettings between undo/redo Backup and Commit, then refreshes that row. One invalid flag per
 * parameter links an OK rejected by a content error to the reopen that follows, so the popup keeps
 * its edited content instead of being reloaded.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.ComponentModel;
using DevExpress.Xpf.Grid;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;
using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.MLDesign.Variable.UI.Controls
{
    using Manager = TELRIVIA.MLV5.MLDesign.Manager;
    /// <summary>
    /// 結合データ設定　クラス
    /// 
    /// 動作特性:
    ///     なし
    /// 
    /// 特記事項:
    ///     なし
    /// </summary>
    public partial class SetJoinEdit : LingualUserControl
    {
        #region constants

        /// <summary>
        /// 定数クラス
        /// </summary>
        public class Const
        {
            /// <summary>
            /// 構造体：データ編集可能のパラメタ（項目）インデックス
            /// </summary>
            public struct EditJoinParameterIndex
            {
                /// <summary>
                /// Stored in EditParameterItem.Number and switched on by GetSetting, GetDetail,
                /// PopupCloseOK and the cell template selector, so the three values must stay
                /// distinct.
                /// </summary>
                public const int CrossCheck = 0;
                public const int RemoveCharacter = 1;
                public const int AlignmentEdit = 2;
            }
        }

        #endregion

        #region Inner Class

        /// <summary>
        /// 編集パラメタ内部クラス
        /// </summary>
        public class EditParameterItem
        {
            /// <summary>
            /// One of the EditJoinParameterIndex values; it selects which settings object of
            /// JoinSettings the row shows and edits.
            /// </summary>
            public int Number { get; set; }
            public string Name { get; set; }

            /// <summary>
            /// コンストラクタ
            /// </summary>
            public EditParameterItem(int nNumber, string sName)
            { 
                this.Number = nNumber;
                this.Name = sName;
            }
        }
        #endregion

        #region Dependency Property

        /// <summary>
        /// 設定変数タイプ
        /// </summary>
        public static readonly DependencyProperty SetVariableTypeProperty
            = DependencyProperty.Register(
              "SetVariableType", typeof(EnumSetVariableType), typeof(SetJoinEdit),
              new PropertyMetadata(default(EnumSetVariableType)));

        /// <summary>
        /// 編集変数番号
        /// </summary> 
        public static readonly DependencyProperty EditVariableNumberProperty
            = DependencyProperty.Register(
              "EditVariableNumber", typeof(VariableNumber), typeof(SetJoinEdit),
              new PropertyMetadata(null));

        #endregion

        #region fields

        /// <summary>
        /// Set in the finally block of UserControl_Loaded, so the grid is bound at most once; a
        /// first Loaded that returns early with no JoinSettings also sets it.
        /// </summary>
        public bool m_bInitialLoad;
        /// <summary>
        /// Row source of grdCtrl; rows are found in it by Number, not by position.
        /// </summary>
        private ObservableCollection<EditParameterItem> m_oEditParameterItems;
       
        /// <summary>
        /// True after an OK for that parameter was rejected for a content error; the next PopupOpen
        /// then leaves the popup content and value as they are, and clears the flag.
        /// </summary>
        bool m_bIsRemoveCharacterInvalid;
        bool m_bIsAlignmentInvalid;
        bool m_bIsCrossCheckInvalid;

        #endregion

        #region コンストラクタ

        public SetJoinEdit()
        {
            InitializeComponent();

            this.m_oEditParameterItems = new ObservableCollection<EditParameterItem>();

            // Outside the designer and in advance mode, the cross check row is added first, giving
            // three rows. Otherwise there are only the remove character and alignment rows.
            if (false == DesignerProperties.GetIsInDesignMode(this)
                && Manager.App.IsAdvanceMode
                )
            {
                this.m_oEditParameterItems.Add(
                    new EditParameterItem(
                        Const.EditJoinParameterIndex.CrossCheck,
                        this.GetString("EditJoinParameterName.CrossCheck")
                        )
                    );
            }

            this.m_oEditParameterItems.Add(
                new EditParameterItem(
                    Const.EditJoinParameterIndex.RemoveCharacter,
                    this.GetString("EditJoinParameterName.RemoveCharacter")
                    )
                );
            this.m_oEditParameterItems.Add(
                new EditParameterItem(
                    Const.EditJoinParameterIndex.AlignmentEdit,
                    this.GetString("EditJoinParameterName.AlignmentEdit")
                    )
                );
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// 設定変数タイプ
        /// </summary>
        public EnumSetVariableType SetVariableType
        {
            get { return (EnumSetVariableType)GetValue(SetVariableTypeProperty); }
            private set { SetValue(SetVariableTypeProperty, value); }
        }

        /// <summary>
        /// 編集変数番号
        /// </summary>
        public VariableNumber EditVariableNumber
        {
            get { return (VariableNumber)GetValue(EditVariableNumberProperty); }
            private set { SetValue(EditVariableNumberProperty, value); }
        }

        /// <summary>
        /// 結合の編集設定　取得
        /// </summary>
        private JoinSettings MyData
        {
            // Null whenever DataContext is not a JoinSettings; most members check this and fall
            // back to an empty string or false.
            get { return this.DataContext as JoinSettings; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Shows nothing and always returns false.
        /// </summary>
        public bool ShowMessageBox()
        {
            return (false);
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Maps the IsEnabled flag of the chosen settings object to a localized true/false text.
        /// For example, RemoveCharacter with IsEnabled true gives the Setting.RemoveCharacterTrue
        /// resource. No JoinSettings or an unknown number gives an empty string. Serves both the
        /// setting column and the popup editor's EditValue.
        /// </summary>
        private string GetSetting(int nNumber)
        {
            if (null == this.MyData)
            {
                return string.Empty;
            }

            switch (nNumber)
            {
                case Const.EditJoinParameterIndex.CrossCheck:
                    return LibUI.GetStringBoolResource(this,
                        this.MyData.CrossCheckSettings.IsEnabled,
                        "Setting.CrossCheckTrue",
                        "Setting.CrossCheckFalse"
                        );
                case Const.EditJoinParameterIndex.RemoveCharacter:
                    return LibUI.GetStringBoolResource(this,
                        this.MyData.RemoveCharacterSettings.IsEnabled,
                        "Setting.RemoveCharacterTrue",
                        "Setting.RemoveCharacterFalse"
                        );

                case Const.EditJoinParameterIndex.AlignmentEdit:
                    return LibUI.GetStringBoolResource(this,
                        this.MyData.AlignmentJoinSettings.IsEnabled,
                        "Setting.AlignmentTrue",
                        "Setting.AlignmentFalse"
                        );
            }
            return string.Empty;
        }

        /// <summary>
        /// Fills a format resource with the values of an enabled parameter; a disabled parameter
        /// gives an empty string. Any exception goes to HandleException and the method returns an
        /// empty string.
        /// </summary>
        private string GetDetail(int nNumber)
        {
            try
            {
                if (null == this.MyData)
                {
                    return string.Empty;
                }

                string sDetail = string.Empty;

                switch (nNumber)
                {
                    case Const.EditJoinParameterIndex.CrossCheck:
                        if (this.MyData.CrossCheckSettings.IsEnabled)
                        {
                            string sName;
                            // The compare variable's name fills the format's third argument, after
                            // the convert position and convert character.
                            Manager.Variable.GetVariableName(this.MyData.CrossCheckSettings.CompareVariable, out sName);
                            sDetail = string.Format(
                                this.GetString("Detail.CrossCheckFormat"),
                                this.MyData.CrossCheckSettings.ConvertPos.ToString(),
                                this.MyData.CrossCheckSettings.ConvertChar,
                                sName
                                );
                        }
                        break;
                    case Const.EditJoinParameterIndex.RemoveCharacter:
                        if (this.MyData.RemoveCharacterSettings.IsEnabled)
                        {
                            sDetail = string.Format(
                                this.GetString("Detail.RemoveCharacterFormat"),
                                this.MyData.RemoveCharacterSettings.RemoveChar
                                );
                        }
                        break;
                    case Const.EditJoinParameterIndex.AlignmentEdit:
                        if (this.MyData.AlignmentJoinSettings.IsEnabled)
                        {
                            // The space-pack flag becomes one of two localized texts. The
                            // alignment enum value is shown through its display-string attribute
                            // rather than its raw name.
                            sDetail = string.Format(
                                  this.GetString("Detail.AlignmentEditFormat"),
                                  this.MyData.AlignmentJoinSettings.IsSpacePack ? this.GetString("Detail.IsSpacePackTrue") : this.GetString("Detail.IsSpacePackFalse"),
                                  DisplayStringAttributeVariable.GetEnumDisplayString(this.MyData.AlignmentJoinSettings.Alignment.GetType(), this.MyData.AlignmentJoinSettings.Alignment)
                                  );
                        }
                        break;
                }

                return sDetail;
            }
            catch (Exception ex)
            {
                this.HandleException(ex);
            }
            return string.Empty;
        }

        /// <summary>
        /// Readies the grid's active popup editor before it opens. Returns false, so the caller
        /// cancels the opening, when there is no JoinSettings or the active editor is not a
        /// CustomPopupBase. Normally the popup gets the given settings object and the current
        /// setting text. After a rejected OK (bInvalid set), both are left untouched so the user's
        /// unsaved input survives the reopen. The flag is cleared in either case.
        /// </summary>
        private bool PopupOpen(ref bool bInvalid, object oDataContext, int nEditParameterIndex)
        {
            try
            {
                if (null == this.MyData)
                {
                    return false;
                }

                CustomPopupBase oPopupBase = this.grdCtrl.View.ActiveEditor as CustomPopupBase;
                if (null == oPopupBase)
                {
                    return false;
                }

                // On a normal open, the popup edits the object passed in by the caller, not the
                // one stored in JoinSettings.
                if (!bInvalid)
                {
                    oPopupBase.PopupContentData = oDataContext;
                    oPopupBase.EditValue = this.GetSetting(nEditParameterIndex);
                }
                bInvalid = false;
                return (true);
            }
            catch (Exception e)
            {
                this.HandleException(e, true);
            }
            return (false);
        }

        /// <summary>
        /// Applies a popup's result. A non-empty PopupContentError shows a warning, marks the
        /// parameter invalid and reopens the popup, so the PopupOpen that follows keeps the edited
        /// content. Otherwise, when the popup's object has the expected type, it replaces the
        /// matching settings object; Backup and Commit around the replacement form one undo step.
        /// Every path returns false; errors go to HandleException.
        /// </summary>
        private bool PopupCloseOK(ref bool bInvalid, int nEditParameterIndex)
        {
            try
            {
                CustomPopupBase oPopupBase = this.grdCtrl.View.ActiveEditor as CustomPopupBase;
                if (null == oPopupBase)
                {
                    return false;
                }

                if (false == string.IsNullOrEmpty(oPopupBase.PopupContentError))
                {
                    MessageBoxBase.ShowWarnningLevelMessage(
                       oPopupBase.PopupContentError, 
                       System.Windows.MessageBoxButton.OK);
                    bInvalid = true;
                    oPopupBase.ShowPopup();
                    return (false);
                }

                // Content of another type leaves JoinSettings unchanged, but the row is still
                // refreshed and the popup still closed.
                switch (nEditParameterIndex)
                {
                    case Const.EditJoinParameterIndex.CrossCheck:
                        if (oPopupBase.PopupContentData as CrossCheckSettings != null)
                        {
                            DialogUndoRedoManager.Backup(this);
                            this.MyData.CrossCheckSettings = oPopupBase.PopupContentData as CrossCheckSettings;
                            DialogUndoRedoManager.Commit(this);
                        }
                        break;
                    case Const.EditJoinParameterIndex.AlignmentEdit:
                        if (oPopupBase.PopupContentData as AlignmentJoinSettings != null)
                        {
                            DialogUndoRedoManager.Backup(this);
                            this.MyData.AlignmentJoinSettings = oPopupBase.PopupContentData as AlignmentJoinSettings;
                            DialogUndoRedoManager.Commit(this);
                        }
                        break;
                    case Const.EditJoinParameterIndex.RemoveCharacter:
                        if (oPopupBase.PopupContentData as RemoveCharacterSettings != null)
                        {
                            DialogUndoRedoManager.Backup(this);
                            this.MyData.RemoveCharacterSettings = oPopupBase.PopupContentData as RemoveCharacterSettings;
                            DialogUndoRedoManager.Commit(this);
                        }
                        break;
                }

                // Finds the row by Number rather than a fixed index because the cross check row
                // may be absent. For example, without it AlignmentEdit is at list index 1 instead
                // of 2.
                this.grdCtrl.RefreshRow(this.grdCtrl.GetRowHandleByListIndex(this.m_oEditParameterItems.IndexOf(this.m_oEditParameterItems.First(o => o.Number == nEditParameterIndex))));
                // After the row refresh, the editor is shown again and given the new setting text
                // so the cell shows the stored value when the popup closes.
                this.grdCtrl.View.ShowEditor();
                oPopupBase.EditValue = this.GetSetting(nEditParameterIndex);
                bInvalid = false;
                oPopupBase.ClosePopup();
            }
            catch (Exception e)
            {
                this.HandleException(e, true);
            }
            return (false);
        }
        #endregion

        #region イベントハンドラ
        /// <summary>
        /// UserControl_Loaded
        /// コントロールのロード完了
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                if (m_bInitialLoad) return;
                if (null == this.MyData)
                {
                    return;
                }

                // The grid is bound here, once a JoinSettings is present, and not in the
                // constructor.
                this.grdCtrl.ItemsSource = this.m_oEditParameterItems;
                // Variable type and number are read through the manager for this control and kept
                // in the read-only dependency properties.
                this.SetVariableType = Manager.Variable.GetSetVariableType(this);
                this.EditVariableNumber = Manager.Variable.GetVariableNumber(this);

            }

            catch (Exception ex)
            {
                this.HandleException(ex);
            }
            finally
            {
                m_bInitialLoad = true;
            }
        }

        /// <summary>
        /// A new JoinSettings changes every computed cell, so the unbound columns are recomputed
        /// and the active editor is hidden and shown again to pick up the new values.
        /// </summary>
        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            this.grdCtrl.RefreshData();
            this.grdView.HideEditor();
            this.grdView.ShowEditor();
        }

        /// <summary>
        /// Computes the unbound columns on request. Set requests for the setting column do nothing;
        /// data changes only through the popup OK handlers.
        /// </summary>
        private void grdCtrl_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
        {
            if (e.Column.Name == colOrder.Name && e.IsGetData)
            {
                // The order column shows the 1-based visible position, so the first visible row
                // shows 1 whatever its list index.
                e.Value = grdCtrl.GetRowVisibleIndexByHandle(
                                grdCtrl.GetRowHandleByListIndex(e.ListSourceRowIndex))
                                + 1;
            }
            else if (e.Column.Name == colSetting.Name && e.IsGetData)
            {
                // The row's Number decides which settings object the setting and detail texts
                // describe.
                var oItem = grdCtrl.GetRowByListIndex(e.ListSourceRowIndex) as EditParameterItem;
                e.Value = this.GetSetting(oItem.Number);
            }
            else if (e.Column.Name == colSetting.Name && e.IsSetData)
            {

            }
            else if (e.Column.Name == colDetail.Name && e.IsGetData)
            {
                var oItem = grdCtrl.GetRowByListIndex(e.ListSourceRowIndex) as EditParameterItem;
                e.Value = this.GetDetail(oItem.Number);
            }
        }

        /// <summary>
        /// Each opening handler passes a Clone() of the current settings as popup content;
        /// JoinSettings itself changes only on OK. A false result from PopupOpen both cancels and
        /// handles the opening.
        /// </summary>
        private void RemoveCharacterEditor_PopupOpening(object sender, DevExpress.Xpf.Editors.OpenPopupEventArgs e)
        {
            if (!this.PopupOpen(ref m_bIsRemoveCharacterInvalid, this.MyData.RemoveCharacterSettings.Clone(), Const.EditJoinParameterIndex.RemoveCharacter))
            {
                e.Cancel = true;
                e.Handled = true;
            }
        }

        /// <summary>
        /// The OK handler passes the same flag field as its opening handler, which lets a rejected
        /// OK affect the next opening of the same popup.
        /// </summary>
        private void RemoveCharacterEditor_OnOK(object sender, EventArgs e)
        {
            this.PopupCloseOK(ref m_bIsRemoveCharacterInvalid, Const.EditJoinParameterIndex.RemoveCharacter);
        }

        private void AlignmentEditor_PopupOpening(object sender, DevExpress.Xpf.Editors.OpenPopupEventArgs e)
        {
            if (!this.PopupOpen(ref m_bIsAlignmentInvalid, this.MyData.AlignmentJoinSettings.Clone(), Const.EditJoinParameterIndex.AlignmentEdit))
            {
                e.Cancel = true;
                e.Handled = true;
            }
        }

        private void AlignmentEditor_OnOK(object sender, EventArgs e)
        {
            this.PopupCloseOK(ref m_bIsAlignmentInvalid, Const.EditJoinParameterIndex.AlignmentEdit);
        }

        private void CrossCheckEditor_PopupOpening(object sender, DevExpress.Xpf.Editors.OpenPopupEventArgs e)
        {
            if (!this.PopupOpen(ref m_bIsCrossCheckInvalid, this.MyData.CrossCheckSettings.Clone(), Const.EditJoinParameterIndex.CrossCheck))
            {
                e.Cancel = true;
                e.Handled = true;
            }
        }

        private void CrossCheckEditor_OnOK(object sender, EventArgs e)
        {
            this.PopupCloseOK(ref m_bIsCrossCheckInvalid, Const.EditJoinParameterIndex.CrossCheck);
        }

        /// <summary>
        /// Updating must run before a change and Updated after it; together they make the change
        /// one undo/redo step.
        /// </summary>
        private void Updating(object sender, EventArgs e)
        {
            DialogUndoRedoManager.Backup(this);
        }

        private void Updated(object sender, EventArgs e)
        {
            DialogUndoRedoManager.Commit(this);
        }
        #endregion

    }
}
