/*
 * Hosts a WPF editor for an ordered list of EditJoinItem parts, bound through DataContext as an
 * ArrayOfEditJoinItem and shown in a DevExpress grid whose columns are filled by an unbound-column
 * handler. While the list is below SMM.Variable.JoinChildItemMax it keeps one null placeholder row
 * at its end, and typing into that row turns it into a real item. Each edit, command and dialog
 * change is bracketed by DialogUndoRedoManager.Backup and Commit, and length settings are
 * recomputed through SMM.Variable.SetEditVariableLength. The Loaded handler fills the lookup lists
 * once. ShowMessageBox lets the owner validate the list before accepting it.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Linq;
using DevExpress.Xpf.Ribbon;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Bars;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;
using TELRIVIA.MLV5.Controls;
using SMC = TELRIVIA.MLV5.Controls;
using SMV = TELRIVIA.MLV5.MLDesign.Variable;
using SMV_UI = TELRIVIA.MLV5.MLDesign.Variable.UI;
using SMV_UI_D = TELRIVIA.MLV5.MLDesign.Variable.UI.Dialog;
using SMM = TELRIVIA.MLV5.MLDesign.Manager;

namespace TELRIVIA.MLV5.MLDesign.Variable.UI.Controls
{
    public partial class SetJoinChild : SMC.LingualUserControl
    {
        #region == Field

        #region > Static

        /// <summary>
        /// Each of these commands has an Executed and CanExecute handler pair further down, and
        /// DeleteCommand is also raised directly from the Delete key in grdView_PreviewKeyDown.
        /// </summary>
        public static RoutedCommand AddCommand = new RoutedCommand();
        public static RoutedCommand DeleteCommand = new RoutedCommand();
        public static RoutedCommand MoveUpCommand = new RoutedCommand();
        public static RoutedCommand MoveDownCommand = new RoutedCommand();

        /// <summary>
        /// Resource keys are resolved through GetString. The W_ keys are the warnings raised by
        /// ShowMessageBox, and the Attribute keys are composite format strings used by the
        /// attribute column.
        /// </summary>
        private static class Const
        {
            public static class ResourceKeys
            {
                public static class MessageBoxText
                {
                    public const string W_ChildItemEmpty = "MessageBoxText.W_ChildItemEmpty";
                    public const string W_FixStringEmpty = "MessageBoxText.W_FixStringEmpty";
                    public const string W_VariableEmpty = "MessageBoxText.W_VariableEmpty";
                    public const string W_CharacterEmpty = "MessageBoxText.W_CharacterEmpty";
                }
                public static class Attribute
                {
                    /// <summary>
                    /// FixStringFormat receives only the fixed text. Each other Variable format
                    /// receives the variable type's display string first, followed by one or two
                    /// type-specific values.
                    /// </summary>
                    public const string FixStringFormat = @"Attribute.FixStringFormat";
                    public const string InputFormat = @"Attribute.InputFormat";
                    public const string FixFormat = @"Attribute.FixFormat";
                    public const string CopyFormat = @"Attribute.CopyFormat";
                    public const string SequenceFormat = @"Attribute.SequenceFormat";
                    public const string DateTimeInput = @"Attribute.DateTimeInput";
                    public const string DateTimeFormat = @"Attribute.DateTimeFormat";
                    public const string CalculateFormat = @"Attribute.CalculateFormat";
                    public const string SystemFormat = @"Attribute.SystemFormat";
                }
            }
        }

        #endregion

        #region > Private

        /// <summary>
        /// Gates one-time setup in UserControl_Loaded and suppresses undo handling in
        /// grdView_CellValueChanged until it is true. The finally block sets it even when MyData
        /// was null or setup threw, so a later Loaded event does not repeat the setup.
        /// </summary>
        public bool m_bInitialLoad = false;
        /// <summary>
        /// Holds the row that was captured when the focused cell's editor opened. It is null when
        /// that row was the placeholder, and grdView_CellValueChanged treats a null here as the
        /// creation of a new item.
        /// </summary>
        private object m_oEditObject = null;

        #endregion

        #endregion

        #region == Constructor

        public SetJoinChild()
        {
            InitializeComponent();
        }

        #endregion

        #region == DependencyProperties

        /// <summary>
        /// Holds the display strings of EnumJoinValueType, which are handed to the value-type combo
        /// each time its editor opens. The setter is private, so only the Loaded setup fills it.
        /// </summary>
        public static readonly DependencyProperty JoinValueTypeItemsProperty = DependencyProperty.Register(@"JoinValueTypeItems", typeof(List<string>), typeof(SetJoinChild), new PropertyMetadata(null));
        public List<string> JoinValueTypeItems
        {
            get { return (List<string>)GetValue(JoinValueTypeItemsProperty); }
            private set {SetValue(JoinValueTypeItemsProperty, value); }
        }

        /// <summary>
        /// Holds the candidate variables for Variable parts. It is kept index-aligned with
        /// VariableStringItems, because the Data column's set branch maps the combo's SelectedIndex
        /// straight into this list.
        /// </summary>
        public static readonly DependencyProperty VariableItemsProperty = DependencyProperty.Register(@"VariableItems", typeof(List<VariableItem>), typeof(SetJoinChild), new PropertyMetadata(null));
        public List<VariableItem> VariableItems
        {
            get { return (List<VariableItem>)GetValue(VariableItemsProperty); }
            private set { SetValue(VariableItemsProperty, value); }
        }

        /// <summary>
        /// Holds the names of VariableItems in the same order. It serves as the combo source for
        /// the Data cell of Variable rows.
        /// </summary>
        public static readonly DependencyProperty VariableStringItemsProperty = DependencyProperty.Register(@"VariableStringItems", typeof(List<string>), typeof(SetJoinChild), new PropertyMetadata(null));
        public List<string> VariableStringItems
        {
            get { return (List<string>)GetValue(VariableStringItemsProperty); }
            private set{ SetValue(VariableStringItemsProperty, value); }
        }

        #endregion

        #region == Property

        /// <summary>
        /// ここで扱うデータにキャスト
        /// </summary>
        private ArrayOfEditJoinItem MyData
        {
            // Returns null whenever DataContext is not an ArrayOfEditJoinItem, so most handlers
            // check it and return early.
            get
            {
                return this.DataContext as ArrayOfEditJoinItem;
            }
        }

        #endregion

        #region == Method

        /// <summary>
        /// エラーがある場合、MessageBoxを表示する
        /// </summary>
        /// <returns></returns>
        public bool ShowMessageBox()
        {
            // Returns true when a problem was found and a warning was shown, and false when the
            // list is valid. The loop stops at the first invalid row, focuses it and reports it.
            // Null placeholders are skipped and not counted. For example, [Fixed item with
            // FixedData "", null] fails the second Fixed check and returns true with
            // W_FixStringEmpty. MyData must be non-null here, or the foreach throws.
            int iCount = 0;
            foreach (EditJoinItem oData in this.MyData)
            {
                if (oData != null)
                {
                    iCount++;

                    switch (oData.ValueType)
                    {
                        case EnumJoinValueType.Fixed:
                            // A missing Fix variable and empty fixed text both produce the same
                            // warning.
                            if (oData.Fix == null)
                            {
                                MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_FixStringEmpty), MessageBoxButton.OK);
                                this.grdView.SetGridFocus(oData);
                                this.grdCtrl.Focus();
                                return true;
                            }
                            if (string.IsNullOrEmpty(oData.Fix.FixSettings.FixedData))
                            {
                                MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_FixStringEmpty), MessageBoxButton.OK);
                                this.grdView.SetGridFocus(oData);
                                this.grdCtrl.Focus();
                                return true;
                            }
                            break;
                        case EnumJoinValueType.Variable:
                            if (oData.Variable == null)
                            {
                                MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_VariableEmpty), MessageBoxButton.OK);
                                this.grdView.SetGridFocus(oData);
                                this.grdCtrl.Focus();
                                return true;
                            }
                            break;
                        // Only the presence of the Character variable is checked here, not its
                        // settings.
                        case EnumJoinValueType.Character:
                            if (oData.Character == null)
                            {
                                MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_CharacterEmpty), MessageBoxButton.OK);
                                this.grdView.SetGridFocus(oData);
                                this.grdCtrl.Focus();
                                return true;
                            }
                            break;
                    }
                }
            }

            // Because only non-null rows are counted, a list that holds nothing but the
            // placeholder is reported as empty.
            if (iCount <= 0)
            {
                MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_ChildItemEmpty), MessageBoxButton.OK);
                this.grdCtrl.Focus();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Copies the grid's selected rows into a new list, but only while the grid is bound to the
        /// ArrayOfEditJoinItem. Otherwise it returns an empty list.
        /// </summary>
        private List<EditJoinItem> GetSelectedRowItems()
        {
            List<EditJoinItem> oSelects = new List<EditJoinItem>();

            if (this.grdCtrl.ItemsSource is ArrayOfEditJoinItem)
            {
                foreach (EditJoinItem oRow in this.grdView.SelectedRows)
                {
                    oSelects.Add(oRow);
                }
            }

            return oSelects;
        }

        /// <summary>
        /// コンテキストメニューは誤動作により再操作した場合、コンテキストメニューが閉じられない不具合があるため、下記を追加して閉じるように変更する。
        /// </summary>
        private void CloseContextMenu()
        {
            // Each command handler calls this first, so any open popup, including the context menu
            // that raised the command, is closed before the grid is changed.
            this.dxbManager.CloseAllPopups();
        }

        #endregion

        #region == Event

        /// <summary>
        /// 初期表示処理を行う
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Loaded can fire more than once in WPF, so the lookup lists are built only on the
                // first pass.
                if (!this.m_bInitialLoad)
                {
                    if (this.MyData == null)
                    {
                        return;
                    }

                    #region メンバを初期化

                    this.JoinValueTypeItems = DisplayStringAttributeVariable.CreateStringsForEnum(typeof(EnumJoinValueType));

                    // The variable list is requested using the variable type and number that
                    // SMM.Variable resolves for this control. Names are then copied in the same
                    // order so that list indexes stay aligned.
                    this.VariableItems = SMM.Variable.GetJoinChildVariable(SMM.Variable.GetSetVariableType(this), SMM.Variable.GetVariableNumber(this));
                    List<string> oCopyVariableItems = new List<string>();
                    foreach (VariableItem item in this.VariableItems)
                    {
                        oCopyVariableItems.Add(item.Name);
                    }
                    VariableStringItems = oCopyVariableItems;

                    #endregion

                    // Fits the number column's width to its values.
                    this.grdView.BestFitColumn(this.colNumber);//No.欄列幅を値に合わせる
                }
            }
            catch (Exception oException)
            {
                this.HandleException(oException);
            }
            finally
            {
                this.m_bInitialLoad = true;
            }
        }

        /// <summary>
        /// グリッドのコンテキストを更新した場合、イベントハンドラで処理を実施
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                // Each time a non-null collection becomes the DataContext, this handler ensures
                // the placeholder exists, subscribes a refresh to the collection and binds the
                // grid.
                if (this.MyData == null)
                {
                    return;
                }

                #region 表示用のNULLデータを生成

                // The placeholder counts toward Count. For example, if the maximum were 5, a list
                // of 4 items gets a null appended, making Count 5, while a list of 5 items gets
                // none.
                if (!this.MyData.Contains(null) && this.MyData.Count < SMM.Variable.JoinChildItemMax)
                {//データのコレクションにNULLデータを追加する
                    this.MyData.Add(null);
                }
                #endregion

                #region リストビューにイベントを生成

                // BeginInvoke queues RefreshData on the dispatcher, so the grid refreshes after
                // the current collection change and its handlers have returned. The subscription
                // is added each time this handler reaches this point.
                this.MyData.CollectionChanged += (oSender, oEventArgs) =>
                {
                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        this.grdCtrl.RefreshData();
                    }));
                };

                #endregion

                // ItemsSource is assigned in code and then refreshed, so the unbound columns are
                // re-read from the new collection.
                this.grdCtrl.ItemsSource = this.MyData;
                this.grdCtrl.RefreshData();

                // Closing and reopening the editor makes any open cell editor start again against
                // the newly bound rows.
                this.grdView.HideEditor();
                this.grdView.ShowEditor();
            }
            catch (Exception oException)
            {
                this.HandleException(oException);
            }
        }

        /// <summary>
        /// 表示用の未バインド列を生成する（GetDataの場合に参照されて、列に表示したいデータを作成）
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void grdCtrl_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
        {
            // The grid calls this for every unbound cell read (IsGetData) and write (IsSetData).
            // Cells are mapped to EditJoinItem objects by list index, and the null placeholder
            // yields empty values.
            if (e.Column.Name == this.colNumber.Name && e.IsGetData)
            {
                if (grdCtrl.GetRowByListIndex(e.ListSourceRowIndex) is EditJoinItem)
                {
                    // The number shown is the row's visible index plus one, so it follows display
                    // order rather than list order. For example, the first visible row shows 1,
                    // and the placeholder shows "*".
                    e.Value = (this.grdCtrl.GetRowVisibleIndexByHandle(this.grdCtrl.GetRowHandleByListIndex(e.ListSourceRowIndex)) + 1);
                }
                else
                {
                    e.Value = @"*";
                }
            }
            else if (e.Column.Name == this.colValueType.Name && e.IsGetData)
            {
                EditJoinItem oData = grdCtrl.GetRowByListIndex(e.ListSourceRowIndex) as EditJoinItem;
                if (oData == null)
                {
                    e.Value = null;
                    return;
                }
                // The enum value is shown as its display string. The set branch below maps that
                // string back through GetEnumValue.
                e.Value = DisplayStringAttributeVariable.GetEnumDisplayString(typeof(EnumJoinValueType), oData.ValueType);
            }
            else if (e.Column.Name == this.colValueType.Name && e.IsSetData)
            {
                EditJoinItem oData = grdCtrl.GetRowByListIndex(e.ListSourceRowIndex) as EditJoinItem;
                if (oData != null && e.Value is string)
                {
                    // Only string values are accepted, which matches the combo source
                    // JoinValueTypeItems.
                    oData.ValueType = (EnumJoinValueType)DisplayStringAttributeVariable.GetEnumValue(typeof(EnumJoinValueType), (string)e.Value);
                }
            }
            else if (e.Column.Name == this.colData.Name && e.IsGetData)
            {
                EditJoinItem oData = grdCtrl.GetRowByListIndex(e.ListSourceRowIndex) as EditJoinItem;
                if (oData == null)
                {
                    e.Value = string.Empty;
                    return;
                }
                e.Value = oData.Data;
            }
            else if (e.Column.Name == this.colData.Name && e.IsSetData)
            {
                EditJoinItem oData = grdCtrl.GetRowByListIndex(e.ListSourceRowIndex) as EditJoinItem;
                if (oData == null)
                {
                    return;
                }
                // For a Fixed part, a missing Fix variable and settings are created on demand.
                // Length is then set to the byte length of the text under the file's code page,
                // not the character count.
                if (oData.ValueType == EnumJoinValueType.Fixed)
                {
                    if (!(e.Value is string))
                        return;
                    if (oData.Fix == null)
                        oData.Fix = new VariableItem(EnumVariableType.Fix);
                    if (oData.Fix.FixSettings == null)
                        oData.Fix.FixSettings = new FixSettings();

                    oData.Fix.FixSettings.FixedData = e.Value.ToString();

                    MLEncoding oMLEncoding = new MLEncoding(TELRIVIA.MLV5.MLDesign.Manager.File.CodePageName);
                    oData.Fix.Length = oMLEncoding.LenB(oData.Fix.FixSettings.FixedData);
                }
                else if (oData.ValueType == EnumJoinValueType.Variable)
                {
                    // The chosen variable is taken from the active combo's SelectedIndex rather
                    // than from e.Value, relying on VariableStringItems and VariableItems sharing
                    // one order. The item stores the result of Clone() rather than the list entry
                    // itself. Character parts have no set branch here; btnCharacter_Click changes
                    // them.
                    if (!(this.grdView.ActiveEditor is DevExpress.Xpf.Editors.ComboBoxEdit))
                        return;
                    DevExpress.Xpf.Editors.ComboBoxEdit oCombo = this.grdView.ActiveEditor as DevExpress.Xpf.Editors.ComboBoxEdit;
                    // An index of -1 means nothing is selected, and in that case the item is left
                    // unchanged.
                    if (oCombo.SelectedIndex < 0)
                        return;
                    oData.Variable = this.VariableItems[oCombo.SelectedIndex].Clone() as VariableItem;
                }
            }
            else if (e.Column.Name == this.colLength.Name && e.IsGetData)
            {
                EditJoinItem oData = grdCtrl.GetRowByListIndex(e.ListSourceRowIndex) as EditJoinItem;
                if (oData == null)
                {
                    e.Value = null;
                    return;
                }
                e.Value = oData.Length;
            }
            else if (e.Column.Name == this.colAttribute.Name && e.IsGetData)
            {
                EditJoinItem oData = grdCtrl.GetRowByListIndex(e.ListSourceRowIndex) as EditJoinItem;
                if (oData == null)
                {
                    e.Value = null;
                    return;
                }
                // The attribute text depends on the part type. For a Fixed part with no Fix
                // variable, and for a Character part without settings, e.Value is left as the grid
                // supplied it.
                switch (oData.ValueType)
                {
                    case EnumJoinValueType.Fixed:
                        if (oData.Fix != null)
                        {
                            if (oData.Fix.FixSettings != null)
                                e.Value = string.Format(this.GetString(Const.ResourceKeys.Attribute.FixStringFormat), oData.Fix.FixSettings.FixedData);
                            else
                                e.Value = string.Empty;
                        }
                        break;
                    case EnumJoinValueType.Variable:
                        if (oData.Variable == null)
                            break;
                        // Each variable type supplies its own detail to the matching format. Join
                        // and any unlisted type show an empty string.
                        switch (oData.Variable.Type)
                        {
                            case EnumVariableType.Input:
                                e.Value = string.Format(this.GetString(Const.ResourceKeys.Attribute.InputFormat), DisplayStringAttributeVariable.GetEnumDisplayString(typeof(EnumVariableType), oData.Variable.Type), DisplayStringAttributeVariable.GetEnumDisplayString(typeof(EnumVariableInputType), oData.Variable.InputSettings.InputType));
                                break;
                            case EnumVariableType.Fix:
                                e.Value = string.Format(this.GetString(Const.ResourceKeys.Attribute.FixFormat), DisplayStringAttributeVariable.GetEnumDisplayString(typeof(EnumVariableType), oData.Variable.Type), DisplayStringAttributeVariable.GetEnumDisplayString(typeof(EnumFixedDataType), oData.Variable.FixSettings.DataType), oData.Variable.FixSettings.FixedData);
                                break;
                            case EnumVariableType.Copy:
                                string sName;
                                // When the copied variable's name cannot be resolved, an empty
                                // name is passed to the format.
                                if (!TELRIVIA.MLV5.MLDesign.Manager.Variable.GetVariableName(oData.Variable.CopySettings.CopyVariable, out sName))
                                {
                                    sName = string.Empty;
                                }
                                e.Value = string.Format(this.GetString(Const.ResourceKeys.Attribute.CopyFormat), DisplayStringAttributeVariable.GetEnumDisplayString(typeof(EnumVariableType), oData.Variable.Type), DisplayStringAttributeVariable.GetEnumDisplayString(typeof(EnumCopyTiming), oData.Variable.CopySettings.Timing), sName);
                                break;
                            case EnumVariableType.Sequence:
                                e.Value = string.Format(this.GetString(Const.ResourceKeys.Attribute.SequenceFormat), DisplayStringAttributeVariable.GetEnumDisplayString(typeof(EnumVariableType), oData.Variable.Type), DisplayStringAttributeVariable.GetEnumDisplayString(typeof(EnumSequenceType), oData.Variable.SequenceSettings.SequenceType));
                                break;
                            case EnumVariableType.DateTime:
                                string sDateTimeDescription = null;
                                // Input-driven date/time variables show the DateTimeInput resource
                                // text instead of a date/time type.
                                if (oData.Variable.DateTimeSettings.IsInput)
                                {
                                    sDateTimeDescription = this.GetString(Const.ResourceKeys.Attribute.DateTimeInput);
                                }
                                else
                                {
                                    sDateTimeDescription = DisplayStringAttributeVariable.GetEnumDisplayString(typeof(EnumDateTimeType), oData.Variable.DateTimeSettings.DateTimeType);
                                }
                                e.Value = string.Format(this.GetString(Const.ResourceKeys.Attribute.DateTimeFormat), DisplayStringAttributeVariable.GetEnumDisplayString(typeof(EnumVariableType), oData.Variable.Type), sDateTimeDescription);
                                break;
                            case EnumVariableType.Calculate:
                                e.Value = string.Format(this.GetString(Const.ResourceKeys.Attribute.CalculateFormat),  DisplayStringAttributeVariable.GetEnumDisplayString(typeof(EnumVariableType), oData.Variable.Type), DisplayStringAttributeVariable.GetEnumDisplayString(typeof(EnumCalculateType), oData.Variable.CalculateSettings.CalculateType));
                                break;
                            case EnumVariableType.Join:
                                e.Value = string.Empty;
                                break;
                            case EnumVariableType.System:
                                e.Value = string.Format(this.GetString(Const.ResourceKeys.Attribute.SystemFormat), DisplayStringAttributeVariable.GetEnumDisplayString(typeof(EnumVariableType), oData.Variable.Type), DisplayStringAttributeVariable.GetEnumDisplayString(typeof(EnumSystemType), oData.Variable.SystemSettings.SystemType));
                                break;
                            default:
                                e.Value =  string.Empty;
                                break;
                        }
                        break;
                    case EnumJoinValueType.Character:
                        if (oData.Character != null && oData.Character.CharacterSettings != null)
                        {
                            e.Value = DisplayStringAttributeVariable.GetEnumDisplayString(typeof(EnumCharacterType), oData.Character.CharacterSettings.CharacterType);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// 編集開始前に変更前のデータを保持する
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void grdView_ShowingEditor(object sender, ShowingEditorEventArgs e)
        {
            //表示用の行データではセルのデータ更新をおこなわない
            if (e.Row == null && e.Column.Name == this.colData.Name)
            {
                e.Cancel = true;
            }

            //変更前のデータを保持する
            if (e.Column.Equals(this.grdView.FocusedColumn) && e.RowHandle == this.grdView.FocusedRowHandle)
            {
                // This backup is paired with a Commit in grdView_CellValueChanged. Storing e.Row
                // here means the placeholder row leaves this field null, which marks the edit as
                // new-item creation.
                this.m_oEditObject = e.Row;
                DialogUndoRedoManager.Backup(this);
            }
        }

        /// <summary>
        /// エディット表示
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void grdView_ShownEditor(object sender, EditorEventArgs e)
        {
            // Combo sources are assigned every time an editor opens. The Data combo is filled only
            // for Variable rows, because its SelectedIndex is later used to index VariableItems.
            if (e.Column == null || e.Editor == null)
            {
                return;
            }
            if (e.Column.Name == this.colValueType.Name && e.Editor is DevExpress.Xpf.Editors.ComboBoxEdit)
            {//0:固定値,1:可変値,2:付属文字列
                (e.Editor as DevExpress.Xpf.Editors.ComboBoxEdit).ItemsSource = this.JoinValueTypeItems;
            }
            else if (e.Column.Name == this.colData.Name && e.Row is EditJoinItem &&
                    (e.Row as EditJoinItem).ValueType == EnumJoinValueType.Variable && e.Editor is DevExpress.Xpf.Editors.ComboBoxEdit)
            {
                (e.Editor as DevExpress.Xpf.Editors.ComboBoxEdit).ItemsSource = this.VariableStringItems;
            }
        }

        private void grdView_CellValueChanging(object sender, CellValueChangedEventArgs e)
        {
            try
            {
                // This is the first value typed into the placeholder, detected by a null row with
                // a null old value while the last visible row is focused. Below the maximum, a new
                // item is inserted just before the placeholder, so [A, null] becomes [A, new,
                // null], and the typed value is posted into it. At the maximum, the placeholder is
                // replaced by a new item and no placeholder remains.
                if (e.OldValue == null && e.Value != null && e.Row == null && grdView.FocusedRowHandle >= (grdCtrl.VisibleRowCount - 1))
                {
                    if (this.MyData.Count < SMM.Variable.JoinChildItemMax)
                    {
                        this.MyData.Insert((this.MyData.Count - 1), new EditJoinItem());
                        grdView.ClearSelection();
                        grdView.SelectRow(grdCtrl.VisibleRowCount - 2);
                        grdView.PostEditor();
                    }
                    else if (this.MyData.Contains(null))
                    {
                        this.MyData.Remove(null);
                        this.MyData.Add(new EditJoinItem());
                        grdView.SetGridFocus(this.MyData[this.MyData.Count - 1]);
                        grdView.PostEditor();
                    }
                }
                // != on object compares references, so boxed equal values would count as changed.
                // For example, two boxed 3s are different references but Equals returns true, and
                // the two Equals checks treat that as no change.
                if (e.OldValue != e.Value)
                {
                    if (e.OldValue != null && e.OldValue.Equals(e.Value))
                    {
                        return;
                    }
                    if (e.Value != null && e.Value.Equals(e.OldValue))
                    {
                        return;
                    }
                    // Changes to the value type, or to a Variable part's data, are posted at once
                    // and the grid is refreshed so that the dependent unbound columns re-read the
                    // item.
                    if (e.Column == this.colValueType)
                    {
                        grdView.PostEditor();//変更データをグリッドに表示するため
                        grdCtrl.RefreshData();
                    }
                    else if (e.Column == this.colData && e.Row is EditJoinItem && (e.Row as EditJoinItem).ValueType == EnumJoinValueType.Variable)
                    {
                        grdView.PostEditor();//変更データをグリッドに表示するため
                        grdCtrl.RefreshData();
                    }
                }
            }
            catch (Exception oException)
            {
                this.HandleException(oException);
            }
        }

        private void grdView_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            try
            {
                // Changes raised before the first Loaded pass completes produce no undo entries.
                if (!m_bInitialLoad)
                {
                    return;
                }

                #region 変更時にUndo情報を追加

                // This handles a new-item edit. The backup taken in ShowingEditor is committed
                // unless IsRun reports true for this control. The focused row is then stored so
                // that further edits of the same cell take the normal change path below.
                if (m_oEditObject == null && e.Value != null && !ReferenceEquals(e.Value, e.OldValue))
                {//新規作成の場合
                    if (!DialogUndoRedoManager.IsRun(this))
                    {
                        DialogUndoRedoManager.Commit(this);
                    }
                    if (e.Column.Equals(this.grdView.FocusedColumn) && e.RowHandle == this.grdView.FocusedRowHandle)
                    {//再編集可能
                        //再位置決め
                        m_oEditObject = e.Row;
                    }
                    return;
                }

                // The same equality filter used in CellValueChanging is applied here. Only a real
                // change recomputes lengths and commits, and both steps are skipped while IsRun
                // reports true.
                if (e.OldValue != e.Value)
                {//変更を検知
                    if (e.OldValue != null && e.OldValue.Equals(e.Value))
                    {//変更が無い
                        return;
                    }
                    if (e.Value != null && e.Value.Equals(e.OldValue))
                    {//変更が無い
                        return;
                    }
                    if (!DialogUndoRedoManager.IsRun(this))
                    {
                        //付帯設定を再編集
                        SMM.Variable.SetEditVariableLength(this);
                        DialogUndoRedoManager.Commit(this);
                    }
                }
                #endregion
            }
            catch (Exception oException)
            {
                this.HandleException(oException);
            }
        }

        /// <summary>
        /// 削除キー対応
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void grdView_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Delete)
            {
                if (this.grdView.ActiveEditor != null)
                {//Gridエディタを操作している場合は、キー入力を許可する。
                    return;
                }
                // The command runs with the grid as both parameter and target. Marking the key
                // handled stops the grid from processing Delete itself.
                DeleteCommand.Execute(grdCtrl, grdCtrl);
                e.Handled = true;
            }
        }

        #region Addコマンド

        private void AddCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                this.CloseContextMenu();

                // Closing an open editor first finishes the cell edit before rows change.
                if (this.grdView.ActiveEditor != null)
                {
                    this.grdView.CloseEditor();
                }

                // Below the maximum, a new row is inserted between Backup and Commit. At the
                // maximum, a placeholder is swapped for a real item. At the maximum with no
                // placeholder, nothing happens.
                if (this.MyData.Count < SMM.Variable.JoinChildItemMax)
                {
                    DialogUndoRedoManager.Backup(this);
                    EditJoinItem oItem = new EditJoinItem();
                    grdView.InsertRow(MlTableView.EnumNewRowType.TextInput, MlTableView.EnumInsertRowTrigger.Insert, oItem);
                    DialogUndoRedoManager.Commit(this);
                }
                else
                {
                    if (this.MyData.Contains(null))
                    {
                        DialogUndoRedoManager.Backup(this);
                        this.MyData.Remove(null);
                        this.MyData.Add(new EditJoinItem());
                        DialogUndoRedoManager.Commit(this);
                    }
                }
            }
            catch (Exception oException)
            {
                this.HandleException(oException, true);
            }
        }

        /// <summary>
        /// If the selected row differs from the focused row, the handler returns without setting
        /// CanExecute, which leaves the command disabled by default.
        /// </summary>
        private void AddCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            try
            {
                if (!this.grdView.IsEqualSelectedRowFocusedRow())
                {
                    return;
                }

                if (this.MyData == null)
                {
                    e.CanExecute = false;
                    return;
                }

                // Without a placeholder, Add is enabled only below the maximum.
                if (!this.MyData.Contains(null))
                {//追加用の空行が無い場合
                    if (this.MyData.Count < SMM.Variable.JoinChildItemMax)
                    {
                        e.CanExecute = true;
                        return;
                    }

                    e.CanExecute = false;
                    return;
                }

                // With a placeholder, Count includes the null, so Add stays enabled up to and
                // including the maximum. For example, with a maximum of 5, [A, B, C, D, null] has
                // Count 5 and is enabled, and the Executed handler then replaces the null.
                if (this.MyData.Count <= SMM.Variable.JoinChildItemMax)
                {
                    e.CanExecute = true;
                    return;
                }

                e.CanExecute = false;
            }
            catch (Exception oException)
            {
                this.HandleException(oException);
                e.CanExecute = false;
            }
        }
        #endregion

        #region Deleteコマンド

        private void DeleteCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                this.CloseContextMenu();

                if (this.grdView.ActiveEditor != null)
                {
                    this.grdView.CloseEditor();
                }

                DialogUndoRedoManager.Backup(this);

                List<EditJoinItem> oSelections = new List<EditJoinItem>();
                foreach (EditJoinItem oRow in this.grdView.SelectedRows)
                {
                    oSelections.Add(oRow);
                }
                // All selected rows are deleted in one call, between Backup and Commit.
                grdView.DeleteRow(oSelections);
                
                // The placeholder is restored after deletion. For example, a full list with no
                // placeholder becomes one item shorter and gets a null appended, provided it is
                // then below the maximum.
                if (!this.MyData.Contains(null) && this.MyData.Count < SMM.Variable.JoinChildItemMax)
                {
                    this.MyData.Add(null);
                }

                // Lengths are recomputed before Commit because removing parts changes them.
                SMM.Variable.SetEditVariableLength(this);

                DialogUndoRedoManager.Commit(this);
            }
            catch (Exception oException)
            {
                this.HandleException(oException, true);
            }
        }

        private void DeleteCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // CanExecute starts as false, so an exception or a selection without a data row leaves
            // Delete disabled.
            e.CanExecute = false;

            try
            {
                if (!this.grdView.IsSelectedDataRow(false))
                {
                    return;
                }
                e.CanExecute = true;
            }
            catch (Exception oException)
            {
                this.HandleException(oException);
            }
            return;
        }
        #endregion

        #region MoveUpコマンド

        private void MoveUpCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                this.CloseContextMenu();

                if (this.grdView.ActiveEditor != null)
                {
                    this.grdView.CloseEditor();
                }

                DialogUndoRedoManager.Backup(this);

				object oValue;

				if (grdView.GetSelectedItem(out oValue))
				{
					// The move is delegated to the collection's Up method, between Backup and
					// Commit.
					this.MyData.Up(oValue as EditJoinItem);
				}
				DialogUndoRedoManager.Commit(this);
            }
            catch (Exception oException)
            {
                this.HandleException(oException, true);
            }
        }

        private void MoveUpCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            try
            {
                if (!this.grdView.IsEqualSelectedRowFocusedRow())
                {
                    return;
                }

                if (this.MyData == null)
                {
                    e.CanExecute = false;
                    return;
                }

				object oValue;

				// Move up is enabled only when a non-null item is selected and it is not the first
				// entry.
				if (grdView.GetSelectedItem(out oValue) && oValue != null && !oValue.Equals(this.MyData[0]))
				{
					e.CanExecute = true;
					return;
				}

                e.CanExecute = false;
            }
            catch (Exception oException)
            {
                this.HandleException(oException);
                e.CanExecute = false;
            }
        }
        #endregion

        #region MoveDownコマンド

        private void MoveDownCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                this.CloseContextMenu();

                if (this.grdView.ActiveEditor != null)
                {
                    this.grdView.CloseEditor();
                }

                DialogUndoRedoManager.Backup(this);

				object oValue;

				if (grdView.GetSelectedItem(out oValue))
				{
					// The move is delegated to the collection's Down method, between Backup and
					// Commit.
					this.MyData.Down(oValue as EditJoinItem);
				}

                DialogUndoRedoManager.Commit(this);
            }
            catch (Exception oException)
            {
                this.HandleException(oException, true);
            }
        }

        private void MoveDownCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            try
            {
                if (!grdView.IsEqualSelectedRowFocusedRow())
                {
                    return;
                }

                if (MyData == null)
                {
                    e.CanExecute = false;
                    return;
                }

				object oValue;

				// The last real item sits at Count - 2 when a placeholder is present and at Count
				// - 1 otherwise. For example, in [A, B, null] moving B down is disabled but moving
				// A down is enabled.
				if (grdView.GetSelectedItem(out oValue) && oValue != null && this.MyData.Count >= 2)
				{
					if (this.MyData.Contains(null))
					{
						if (!oValue.Equals(this.MyData[this.MyData.Count - 2]))
						{
							e.CanExecute = true;
							return;
						}
					}
					else
					{
						if (!oValue.Equals(this.MyData[this.MyData.Count - 1]))
						{
							e.CanExecute = true;
							return;
						}
					}
				}

			    e.CanExecute = false;
            }
            catch (Exception oException)
            {
                HandleException(oException);
                e.CanExecute = false;
            }
        }
        #endregion

        #region == 文字情報

        private void btnCharacter_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The active editor is assumed to be a ButtonEdit, and the focused row is assumed
                // to be an EditJoinItem. A missing Character variable or missing settings are
                // created before the dialog opens.
                DevExpress.Xpf.Editors.ButtonEdit oEdit = (DevExpress.Xpf.Editors.ButtonEdit)this.grdCtrl.View.ActiveEditor;
                EditJoinItem oJoinItem = this.grdView.FocusedRow as EditJoinItem;
                if (oJoinItem.Character == null)
                {
                    oJoinItem.Character = new VariableItem(EnumVariableType.Character);
                }

                if (oJoinItem.Character.CharacterSettings == null)
                {
                    oJoinItem.Character.CharacterSettings = new CharacterSettings();
                }
                // The dialog works on the result of Clone(), and the item's settings are replaced
                // only when the dialog returns OK.
                SMV_UI_D.SelectCharacter oDialog = new SMV_UI_D.SelectCharacter() { Owner = Window.GetWindow(this), DataContext = oJoinItem.Character.CharacterSettings.Clone() };

                string sErrorMessage;
                if (oDialog.ShowDialog(out sErrorMessage) == EnumResult.OK)
                {
                    // On OK, the new settings are stored, the Character length is recomputed from
                    // them, lengths are re-edited and the change is committed. The new Data text
                    // is then written back into the open editor and the row is refreshed.
                    DialogUndoRedoManager.Backup(this);
                    oJoinItem.Character.CharacterSettings = oDialog.DataContext as CharacterSettings;

                    //長さを再計算
                    oJoinItem.Character.Length = oJoinItem.Character.CharacterSettings.GetLength();

                    //付帯設定を再編集
                    SMM.Variable.SetEditVariableLength(this);
                    DialogUndoRedoManager.Commit(this);
                    oEdit.EditValue = oJoinItem.Data;
                    this.grdCtrl.RefreshRow(this.grdView.FocusedRowHandle);
                }
            }
            catch (Exception oException)
            {
                HandleException(oException, true);
            }
        }
        #endregion

        #region ロック開始

        /// <summary>
        /// Updating and Updated are paired handlers that bracket an update with Backup and Commit,
        /// so the whole update is recorded as one undo step.
        /// </summary>
        private void Updating(object sender, EventArgs e)
        {
            DialogUndoRedoManager.Backup(this);
        }
        #endregion

        #region ロック終了

        private void Updated(object sender, EventArgs e)
        {
            DialogUndoRedoManager.Commit(this);
        }
        #endregion

        #endregion
    }
}
