/*
 * Lets the user choose a graphic from one of three sources (preset, local or global) and hands the
 * choice back to the caller, or a request to create a new graphic instead. The Loaded handler
 * loads the preset settings, builds a ViewModel that holds Clone() results of each source list,
 * fills the drop-down item lists, restores the last call type and display type when the file
 * version allows, and then sets up the grid view, columns, items source and first focused row in
 * that order. After loading, view-model change notifications drive the grid: DisplayType swaps
 * between a table and a card view, and CallType re-lays the columns and swaps the items source.
 * The search command turns the search fields into a grid filter string. OK and Create close the
 * window with DialogResult true, and the caller then reads the result through GetSelectedGraphic.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.ComponentModel;
using System.Text;

using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Common.Graphic;
using TELRIVIA.MLV5.Common.Graphic.Data;
using TELRIVIA.MLV5.Common.Design;

using TELRIVIA.MLV5.Controls;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using DevExpress.Data.Filtering;
using System.Windows.Threading;
using EnumDisplayType = TELRIVIA.MLV5.Common.Design.EnumDisplayType;

namespace TELRIVIA.MLV5.MLDesign.Graphic.UI.Dialog {
    /// <summary>
    /// SelectGraphic.xaml の相互作用ロジック
    /// </summary>
    public partial class SelectGraphic : ThemedWindowBase {

        #region Member
        /// <summary>
        /// Holds the resource keys passed to GetString for every localized text in the dialog; the
        /// nested structs only group the string constants.
        /// </summary>
        private static class Const {

            public struct ResourceKeys {

                public struct Window {
                    public const string Title = "Window.Title";
                }

                public struct CallTypeDropDownItem {
                    public const string Preset = "Preset.Content";
                    public const string Local = "Local.Content";
                    public const string Global = "Global.Content";
                }

                public struct DisplayTypeItem {
                    public const string Icon = "DrpDisplayTypeItemIcon.Content";
                    public const string Detail = "DrpDisplayTypeItemDetail.Content";
                }

                public struct MessageBoxText {
                    public const string W_CreatePresetGraphicList = "MessageBoxText.W_CreatePresetGraphicList";
                    public const string W_NotSelectGraphic = "MessageBoxText.W_NotSelectGraphic";
                    /// <summary>
                    /// Question shown in a loop by the Global branch of ChangeCallType when no
                    /// global file is loaded yet.
                    /// </summary>
                    public const string Q_GlobalSettingOkCancel = "MessageBoxText.Q_GlobalSettingOkCancel";
                }

                public struct SearchDropDownItem {
                    /// <summary>
                    /// Shared "none" entry text, put first in the group, use and resolution search
                    /// drop-downs.
                    /// </summary>
                    public const string None = "DrpSearchItemNone.Content";
                }
            }
        }
        #endregion

        #region ViewModel
        /// <summary>
        /// The dialog's DataContext. It holds the chosen source, the display mode, the search
        /// criteria and the three graphic lists. Every setter raises NotifyPropertyChanged only
        /// when the new value differs, so ViewModel_PropertyChanged runs only on real changes.
        /// </summary>
        private class ViewModel : MLDataBase {

            #region Constructors

            /// <summary>
            /// Reads the current file and app state from MLDesign.Manager, so it must run after the
            /// preset settings are loaded. Each list is the Clone() result cast with as, so any
            /// other result type leaves the property null.
            /// </summary>
            public ViewModel() {

                // A head/tail file has no local graphics, so LocalGraphics stays null and the source
                // starts as Preset.
                if (MLDesign.Manager.File.FileType == EnumFileType.HeadTail) {

                    this.CallType = EnumCallType.Preset;
                }
                else {

                    // Here CallType keeps the enum's default value until the Loaded handler or
                    // SelectOldSettingGraphic sets it.
                    this.LocalGraphics = MLDesign.Manager.Graphic.GetGraphics().Clone() as ArrayOfGraphic;
                }

                // Null when the file has no global file or that file has no graphics;
                // ChangeCallType refreshes this after the user picks a global file.
                this.GlobalGraphics = MLDesign.Manager.File.HasGlobal && MLDesign.Manager.File.GlobalFile.Graphics != null ? MLDesign.Manager.File.GlobalFile.Graphics.Clone() as ArrayOfGraphic : null;

                // Null when the preset settings failed to load or hold no list. The use and
                // resolution drop-downs are then left with only their "none" entry.
                this.PresetGraphics = MLDesign.Manager.App.PresetGraphicSettings != null && MLDesign.Manager.App.PresetGraphicSettings.PresetGraphics != null ? MLDesign.Manager.App.PresetGraphicSettings.PresetGraphics.Clone() as ArrayOfPresetGraphic : null;
            }
            #endregion

            #region Field
            private EnumCallType m_eCallType;
            private EnumDisplayType m_eDisplayType;
            private bool m_bIsExpancedSearch;

            private string m_sSearchName = string.Empty;
            /// <summary>
            /// Means "no group". SearchGraphicList adds a group condition only when Enum.IsDefined
            /// accepts the value, so this works as long as -1 is not an EnumGroup member. It
            /// matches the Tag of the first SearchGroupItems entry.
            /// </summary>
            private EnumGroup m_eSearchGroup = (EnumGroup)(-1);
            private string m_sSearchComment = string.Empty;
            private string m_sSearchUse = string.Empty;
            private string m_sSearchResolution = string.Empty;

            private ArrayOfGraphic m_oLocalGraphics;
            private ArrayOfGraphic m_oGlobalGraphics;
            private ArrayOfPresetGraphic m_oPresetGraphics;
            /// <summary>
            /// Typed as object because it holds a PresetGraphic or a Graphic, depending on the
            /// source; IsValidSelectedGraphic checks which one.
            /// </summary>
            private object m_oSelectedGraphic;
            /// <summary>
            /// Set to true only by the Create command. GetSelectedGraphic then accepts an invalid
            /// or missing selection.
            /// </summary>
            private bool m_bIsCreateNew;
            #endregion

            #region Property
            /// <summary>
            /// Once the dialog has loaded, a change here makes ViewModel_PropertyChanged run
            /// UpdateColumns and ChangeCallType.
            /// </summary>
            public EnumCallType CallType {
                get {
                    return this.m_eCallType;
                }

                set {
                    if (this.m_eCallType != value) {
                        this.m_eCallType = value;
                        this.NotifyPropertyChanged("CallType");
                    }
                }
            }

            /// <summary>
            /// Once the dialog has loaded, a change here makes ViewModel_PropertyChanged run
            /// ChangeDisplayType.
            /// </summary>
            public EnumDisplayType DisplayType {
                get {
                    return this.m_eDisplayType;
                }

                set {
                    if (this.m_eDisplayType != value) {
                        this.m_eDisplayType = value;
                        this.NotifyPropertyChanged("DisplayType");
                    }
                }
            }

            public bool IsExpancedSearch {
                get {
                    return this.m_bIsExpancedSearch;
                }

                set {
                    if (this.m_bIsExpancedSearch != value) {
                        this.m_bIsExpancedSearch = value;
                        this.NotifyPropertyChanged("IsExpancedSearch");
                    }
                }
            }

            /// <summary>
            /// The search fields are read only by SearchGraphicList when the search command runs;
            /// editing them does not filter the grid by itself.
            /// </summary>
            public string SearchName {
                get {
                    return this.m_sSearchName;
                }

                set {
                    if (this.m_sSearchName != value) {
                        this.m_sSearchName = value;
                        this.NotifyPropertyChanged("SearchName");
                    }
                }
            }

            public EnumGroup SearchGroup {
                get {
                    return this.m_eSearchGroup;
                }

                set {
                    if (this.m_eSearchGroup != value) {
                        this.m_eSearchGroup = value;
                        this.NotifyPropertyChanged("SearchGroup");
                    }
                }
            }

            public string SearchComment {
                get {
                    return this.m_sSearchComment;
                }

                set {
                    if (this.m_sSearchComment != value) {
                        this.m_sSearchComment = value;
                        this.NotifyPropertyChanged("SearchComment");
                    }
                }
            }

            public string SearchUse {
                get {
                    return this.m_sSearchUse;
                }

                set {
                    if (this.m_sSearchUse != value) {
                        this.m_sSearchUse = value;
                        this.NotifyPropertyChanged("SearchUse");
                    }
                }
            }

            public string SearchResolution {
                get {
                    return this.m_sSearchResolution;
                }

                set {
                    if (this.m_sSearchResolution != value) {
                        this.m_sSearchResolution = value;
                        this.NotifyPropertyChanged("SearchResolution");
                    }
                }
            }

            /// <summary>
            /// The list setters compare references, so assigning a new clone always raises a
            /// notification, even when its contents are the same.
            /// </summary>
            public ArrayOfGraphic LocalGraphics {
                get {
                    return this.m_oLocalGraphics;
                }

                set {
                    if (this.m_oLocalGraphics != value) {
                        this.m_oLocalGraphics = value;
                        this.NotifyPropertyChanged("LocalGraphics");
                    }
                }
            }

            public ArrayOfGraphic GlobalGraphics {
                get {
                    return this.m_oGlobalGraphics;
                }

                set {
                    if (this.m_oGlobalGraphics != value) {
                        this.m_oGlobalGraphics = value;
                        this.NotifyPropertyChanged("GlobalGraphics");
                    }
                }
            }

            public ArrayOfPresetGraphic PresetGraphics {
                get {
                    return this.m_oPresetGraphics;
                }

                set {
                    if (this.m_oPresetGraphics != value) {
                        this.m_oPresetGraphics = value;
                        this.NotifyPropertyChanged("PresetGraphics");
                    }
                }
            }

            public object SelectedGraphic {
                get {
                    return this.m_oSelectedGraphic;
                }

                set {
                    if (this.m_oSelectedGraphic != value) {
                        this.m_oSelectedGraphic = value;
                        this.NotifyPropertyChanged("SelectedGraphic");
                    }
                }
            }

            /// <summary>
            /// True only when the selected object's type matches the current source. For example,
            /// after a switch from Local to Preset while a Graphic is still selected, this returns
            /// false until a PresetGraphic is selected. A CallType outside the three handled values
            /// throws, and that includes calls from OkCommandCanExecute.
            /// </summary>
            public bool IsValidSelectedGraphic {
                get {
                    if (this.SelectedGraphic == null) return false;

                    switch (this.CallType) {

                        case EnumCallType.Preset:
                            return this.SelectedGraphic is PresetGraphic;

                        case EnumCallType.Local:
                        case EnumCallType.Global:
                            return this.SelectedGraphic is Common.Graphic.Data.Graphic;

                        default:
                            throw new InvalidOperationException();
                    }
                }
            }

            public bool IsCreateNew {
                get {
                    return this.m_bIsCreateNew;
                }

                set {
                    if (this.m_bIsCreateNew != value) {
                        this.m_bIsCreateNew = value;
                        this.NotifyPropertyChanged("IsCreateNew");
                    }
                }
            }
            #endregion

            #region Method
            /// <summary>
            /// Builds the copy through the parameterless constructor, which reads the manager
            /// again, then overwrites its lists with clones of this instance's lists. The selected
            /// graphic is cloned only when its type matches CallType; otherwise the copy has no
            /// selection.
            /// </summary>
            public override object Clone() {
                ViewModel oClone = new ViewModel() {
                    CallType = this.CallType,
                    DisplayType = this.DisplayType,
                    IsExpancedSearch = this.IsExpancedSearch,
                    SearchName = this.SearchName,
                    SearchGroup = this.SearchGroup,
                    SearchComment = this.SearchComment,
                    SearchUse = this.SearchUse,
                    SearchResolution = this.SearchResolution,
                    IsCreateNew = this.IsCreateNew
                };

                // Local and Global both hold Graphic objects, so any non-Preset source counts
                // here.
                if (this.CallType != EnumCallType.Preset && this.SelectedGraphic is Common.Graphic.Data.Graphic) {
                    oClone.SelectedGraphic = (this.SelectedGraphic as Common.Graphic.Data.Graphic).Clone();
                }
                else if (this.CallType == EnumCallType.Preset && this.SelectedGraphic is PresetGraphic) {
                    oClone.SelectedGraphic = (this.SelectedGraphic as PresetGraphic).Clone();
                }
                else {
                    oClone.SelectedGraphic = null;
                }

                // A null list on this instance stays null on the copy rather than keeping the list
                // the constructor loaded.
                if (this.LocalGraphics != null && this.LocalGraphics != null) {
                    oClone.LocalGraphics = this.LocalGraphics.Clone() as ArrayOfGraphic;
                }
                else {
                    oClone.LocalGraphics = null;
                }

                if (this.GlobalGraphics != null) {
                    oClone.GlobalGraphics = this.GlobalGraphics.Clone() as ArrayOfGraphic;
                }
                else {
                    oClone.GlobalGraphics = null;
                }

                if (this.PresetGraphics != null) {
                    oClone.PresetGraphics = this.PresetGraphics.Clone() as ArrayOfPresetGraphic;
                }
                else {
                    oClone.PresetGraphics = null;
                }

                return oClone;
            }
            #endregion
        }
        #endregion

        #region Command
        /// <summary>
        /// Static routed commands. Their Executed and CanExecute handlers are the methods named
        /// after them in the event handler region below.
        /// </summary>
        public static System.Windows.Input.RoutedCommand SearchCommand = new RoutedCommand();
        public static System.Windows.Input.RoutedCommand CreateCommand = new RoutedCommand();
        public static System.Windows.Input.RoutedCommand OkCommand = new RoutedCommand();
        public static System.Windows.Input.RoutedCommand CancelCommand = new RoutedCommand();
        #endregion

        #region DependencyProperty
        /// <summary>
        /// Each drop-down item list is stored as a dependency property on the window, so it can be
        /// bound by name while the CLR wrappers below stay private.
        /// </summary>
        private static readonly DependencyProperty CallTypeItemsProperty =
                                DependencyProperty.Register("CallTypeItems",
                                                            typeof(List<ComboBoxEditItem>),
                                                            typeof(SelectGraphic));

        private static readonly DependencyProperty DisplayTypeItemsProperty =
                                DependencyProperty.Register("DisplayTypeItems",
                                                            typeof(List<ComboBoxEditItem>),
                                                            typeof(SelectGraphic));

        private static readonly DependencyProperty SearchGroupItemsProperty =
                                DependencyProperty.Register("SearchGroupItems",
                                                            typeof(List<ComboBoxEditItem>),
                                                            typeof(SelectGraphic));

        private static readonly DependencyProperty SearchUseItemsProperty =
                                DependencyProperty.Register("SearchUseItems",
                                                            typeof(List<ComboBoxEditItem>),
                                                            typeof(SelectGraphic));

        private static readonly DependencyProperty SearchResolutionItemsProperty =
                                DependencyProperty.Register("SearchResolutionItems",
                                                            typeof(List<ComboBoxEditItem>),
                                                            typeof(SelectGraphic));
        #endregion

        #region Variables
        /// <summary>
        /// Null until the Loaded handler assigns a ViewModel, and also null if the DataContext
        /// holds any other type. Most helpers return early in that case.
        /// </summary>
        private ViewModel MyData {
            get { return this.DataContext as ViewModel; }
        }

        private List<ComboBoxEditItem> CallTypeItems {
            get { return this.GetValue(CallTypeItemsProperty) as List<ComboBoxEditItem>; }
            set { this.SetValue(CallTypeItemsProperty, value); }
        }

        private List<ComboBoxEditItem> DisplayTypeItems {
            get { return this.GetValue(DisplayTypeItemsProperty) as List<ComboBoxEditItem>; }
            set { this.SetValue(DisplayTypeItemsProperty, value); }
        }

        private List<ComboBoxEditItem> SearchGroupItems {
            get { return this.GetValue(SearchGroupItemsProperty) as List<ComboBoxEditItem>; }
            set { this.SetValue(SearchGroupItemsProperty, value); }
        }

        private List<ComboBoxEditItem> SearchUseItems {
            get { return this.GetValue(SearchUseItemsProperty) as List<ComboBoxEditItem>; }
            set { this.SetValue(SearchUseItemsProperty, value); }
        }

        private List<ComboBoxEditItem> SearchResolutionItems {
            get { return this.GetValue(SearchResolutionItemsProperty) as List<ComboBoxEditItem>; }
            set { this.SetValue(SearchResolutionItemsProperty, value); }
        }

        /// <summary>
        /// Stops the Loaded work from running twice. It also makes ViewModel_PropertyChanged ignore
        /// changes made during setup, before the explicit setup calls run.
        /// </summary>
        private bool IsInitialLoaded { get; set; }
        /// <summary>
        /// Each flag makes the best-fit for one number column run at most once while the window is
        /// open; it is set only after BestFitColumn has actually run.
        /// </summary>
        private bool IsExecuteBestFitGraphicNumber { get; set; }       //列幅の自動調整を実行したかどうか
        private bool IsExecuteBestFitPresetNumber { get; set; }          //列幅の自動調整を実行したかどうか

        /// <summary>
        /// The call type and graphic name passed by the caller, used to preselect the source and
        /// the row. A null type or blank name means no earlier choice.
        /// </summary>
        private EnumCallType? OldCallType { get; set; }
        private string OldCallName { get; set; }
        #endregion

        #region Constructors

        /// <summary>
        /// Only stores the caller's previous choice; all data loading waits for the Loaded handler.
        /// </summary>
        public SelectGraphic(EnumCallType? CallType, string CallName) {
            this.InitializeComponent();
            this.Title = GetString(Const.ResourceKeys.Window.Title);

            this.OldCallType = CallType;
            this.OldCallName = CallName;
        }

        #endregion

        #region Public Method
        /// <summary>
        /// Meant to be called after the dialog has closed with a true result. It throws when there
        /// is no ViewModel, or when the user neither chose Create nor has a selection whose type
        /// matches the source. With IsCreateNew set, the returned item may carry a null or
        /// mismatched graphic.
        /// </summary>
        public Common.Graphic.Data.SelectGraphicItem GetSelectedGraphic() {
            if (this.MyData == null) throw new InvalidOperationException();
            if (this.MyData.IsCreateNew == false && this.MyData.IsValidSelectedGraphic == false) throw new InvalidOperationException();

            return new Common.Graphic.Data.SelectGraphicItem(this.MyData.CallType, this.MyData.SelectedGraphic, this.MyData.IsCreateNew);
        }
        #endregion

        #region Private Method
        /// <summary>
        /// Shows the "no graphic selected" warning and returns false when the current selection
        /// does not fit the source.
        /// </summary>
        private bool IsValidSelectGraphic() {
            if ((this.MyData == null) || !this.MyData.IsValidSelectedGraphic) {
                MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_NotSelectGraphic));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Must run after DataContext is set, because the use and resolution lists come from
        /// MyData.PresetGraphics.
        /// </summary>
        private void InitializeDropDownList() {

            #region CallTypeDropDownItem

            // A head/tail file offers no Local source.
            if (TELRIVIA.MLV5.MLDesign.Manager.File.FileType == EnumFileType.HeadTail) {
                this.CallTypeItems = new List<ComboBoxEditItem>
                {
                    new ComboBoxEditItem
                    {
                        Tag = EnumCallType.Preset,
                        Content = GetString(Const.ResourceKeys.CallTypeDropDownItem.Preset)
                    },
                    new ComboBoxEditItem
                    {
                        Tag = EnumCallType.Global,
                        Content = GetString(Const.ResourceKeys.CallTypeDropDownItem.Global)
                    }
                };
            }
            else {
                this.CallTypeItems = new List<ComboBoxEditItem>
                {
                    new ComboBoxEditItem
                    {
                        Tag = EnumCallType.Preset,
                        Content = GetString(Const.ResourceKeys.CallTypeDropDownItem.Preset)
                    },
                    new ComboBoxEditItem
                    {
                        Tag = EnumCallType.Local,
                        Content = GetString(Const.ResourceKeys.CallTypeDropDownItem.Local)
                    },
                    new ComboBoxEditItem
                    {
                        Tag = EnumCallType.Global,
                        Content = GetString(Const.ResourceKeys.CallTypeDropDownItem.Global)
                    }
                };
            }
            #endregion

            #region DisplayTypeDropDownItem
            this.DisplayTypeItems = new List<ComboBoxEditItem>
            {
                new ComboBoxEditItem
                {
                    Tag = EnumDisplayType.Icon,
                    Content = GetString(Const.ResourceKeys.DisplayTypeItem.Icon)
                },
                new ComboBoxEditItem
                {
                    Tag = EnumDisplayType.Detail,
                    Content = GetString(Const.ResourceKeys.DisplayTypeItem.Detail)
                }
            };
            #endregion

            #region SearchGroupDropDownItem
            // The first entry carries the "no group" sentinel, matching the ViewModel's initial
            // SearchGroup, and its text comes from the resources; the group entries take their
            // text from the enum's display-string attribute.
            this.SearchGroupItems = new List<ComboBoxEditItem>
            {
                new ComboBoxEditItem
                {
                    Tag = (EnumGroup)(-1),
                    Content = GetString(Const.ResourceKeys.SearchDropDownItem.None)
                },
                new ComboBoxEditItem
                {
                    Tag = EnumGroup.Group0,
                    Content = Common.Graphic.DisplayStringAttributeGraphic.GetEnumDisplayString(typeof(EnumGroup), EnumGroup.Group0)
                },
                new ComboBoxEditItem
                {
                    Tag = EnumGroup.Group1,
                    Content = Common.Graphic.DisplayStringAttributeGraphic.GetEnumDisplayString(typeof(EnumGroup), EnumGroup.Group1)
                },
                new ComboBoxEditItem
                {
                    Tag = EnumGroup.Group2,
                    Content = Common.Graphic.DisplayStringAttributeGraphic.GetEnumDisplayString(typeof(EnumGroup), EnumGroup.Group2)
                }
            };
            #endregion

            #region SearchUseDropDownItem
            // Builds the use and resolution choices from the preset list: it drops blank values,
            // sorts, and removes duplicates. LINQ's Distinct keeps first-occurrence order, so the
            // result stays sorted. For example, uses "B", "A", "" and "B" give A, B, and then the
            // "none" entry is inserted before them.
            List<ComboBoxEditItem> oSearchUseItems = new List<ComboBoxEditItem>();
            List<ComboBoxEditItem> oSearchResolutionItems = new List<ComboBoxEditItem>();

            // The finally block always inserts the "none" entries and resets the selections, even
            // if reading the preset list throws; the exception still reaches the catch in the
            // Loaded handler.
            try {

                if (MyData.PresetGraphics != null) {

                    List<string> oDistinctUseList = MyData.PresetGraphics.Where(oItem => String.IsNullOrWhiteSpace(oItem.Use) == false)
                                                                         .OrderBy(oItem => oItem.Use)
                                                                         .Select(oItem => oItem.Use).Distinct().ToList();
                    if (oDistinctUseList.Count > 0) {
                        oSearchUseItems = oSearchUseItems.Concat(oDistinctUseList.Select(oItem => new ComboBoxEditItem {
                                                                                                        Tag = oItem,
                                                                                                        Content = oItem
                                                                                                 })).ToList();
                    }

                    List<string> oDistinctResolutionList = MyData.PresetGraphics.Where(oItem => String.IsNullOrWhiteSpace(oItem.Resolution) == false)
                                                                                .OrderBy(oItem => oItem.Resolution)
                                                                                .Select(oItem => oItem.Resolution).Distinct().ToList();
                    if (oDistinctResolutionList.Count > 0) {
                        oSearchResolutionItems = oSearchResolutionItems.Concat(oDistinctResolutionList.Select(oItem => new ComboBoxEditItem {
                                                                                                                            Tag = oItem,
                                                                                                                            Content = oItem
                                                                                                                       })).ToList();
                    }
                }
            }
            finally {
                // The empty-string Tag matches what SearchGraphicList treats as "no filter" for
                // use and resolution.
                oSearchUseItems.Insert(0,
                                       new ComboBoxEditItem
                                       {
                                           Tag = String.Empty,
                                           Content = GetString(Const.ResourceKeys.SearchDropDownItem.None)
                                       });

                oSearchResolutionItems.Insert(0,
                                              new ComboBoxEditItem
                                              {
                                                  Tag = String.Empty,
                                                  Content = GetString(Const.ResourceKeys.SearchDropDownItem.None)
                                              });

                this.SearchUseItems = oSearchUseItems;
                this.SearchResolutionItems = oSearchResolutionItems;

                // Resets each search drop-down to its "none" entry; UpdateSource pushes that
                // selection back through the editor's binding so the view model starts from the
                // same state.
                this.drpSearchGroup.SelectedIndex = 0;
                this.drpSearchGroup.UpdateSource();

                this.drpSearchUse.SelectedIndex = 0;
                this.drpSearchUse.UpdateSource();

                this.drpSearchResolution.SelectedIndex = 0;
                this.drpSearchResolution.UpdateSource();
            }
            #endregion
        }

        /// <summary>
        /// Swaps the grid between the table view and the card view resources while keeping the
        /// current filter and selection. Invoke waits until the swap has run. The restore is queued
        /// with BeginInvoke so it applies to the new view, and the finally block queues it even if
        /// the swap throws.
        /// </summary>
        private void ChangeDisplayType() {

            if (this.MyData == null) return;

            CriteriaOperator oFilterCriteria = this.grdCtrl.FilterCriteria;
            object oSelectedItem = this.grdCtrl.SelectedItem;

            try {

                switch (this.MyData.DisplayType) {

                    case EnumDisplayType.Detail: {

                            base.Dispatcher.Invoke(() =>
                            {
                                // Only the table view gets a best-fit. bIsInvoke true queues it,
                                // because this code is already running inside a dispatcher Invoke.
                                this.grdCtrl.View = this.grdCtrl.FindResource("TableView") as MlTableView;

                                this.ExecuteInitialBestFit(true);
                            }, DispatcherPriority.Background);
                        }
                        break;

                    case EnumDisplayType.Icon: {

                            base.Dispatcher.Invoke(() =>
                            {
                                // No best-fit here, since ExecuteInitialBestFit works only on
                                // MlTableView.
                                this.grdCtrl.View = this.grdCtrl.FindResource("CardView") as MlCardView;

                            }, DispatcherPriority.Background);
                        }
                        break;
                }

            }
            finally {

                base.Dispatcher.BeginInvoke((Action)(() => {

                    this.grdCtrl.FilterCriteria = oFilterCriteria;
                    this.grdCtrl.SelectedItem = oSelectedItem;

                }), DispatcherPriority.Background);
            }
        }

        /// <summary>
        /// Points the grid at the list for the current source. bIsLoad is true only from the Loaded
        /// handler, where the best-fit is skipped; in the table view, ChangeDisplayType has already
        /// queued one.
        /// </summary>
        private void ChangeCallType(bool bIsLoad = false) {

            if (this.MyData == null) return;

            // Drops any filter built for the previous source. The search fields keep their values,
            // so the search command must run again to reapply them.
            this.grdCtrl.FilterString = String.Empty;

            switch (this.MyData.CallType) {

                case EnumCallType.Preset:

                    this.grdCtrl.ItemsSource = this.MyData.PresetGraphics;

                    if (bIsLoad == false) {

                        this.ExecuteInitialBestFit();
                    }

                    break;

                // ローカルGRFからの呼び出し
                case EnumCallType.Local:

                    this.grdCtrl.ItemsSource = this.MyData.LocalGraphics;

                    if (bIsLoad == false) {

                        this.ExecuteInitialBestFit();
                    }

                    break;

                // 共通ファイルからの呼び出し
                case EnumCallType.Global:

                    // Shows the current global list, which may be null, before any attempt below
                    // to load a global file.
                    this.grdCtrl.ItemsSource = this.MyData.GlobalGraphics;

                    // Kept so the path can be restored when the user gives up, and so it can be
                    // passed as the old path to GlobalFilePathChanged.
                    String sGlobalInfoFile = MLDesign.Manager.File.MLFile.DesignSettings.GlobalInformationFile;

                    // Runs only while no global file is loaded. Each pass asks the user, and the
                    // loop ends when the user declines the question, cancels the file choice (both
                    // restore the old path), or a file loads. A failed choice shows an error and
                    // asks again. A failed load shows a warning and asks again, with the new path
                    // still set.
                    if (MLDesign.Manager.File.HasGlobal == false) {

                        while (true) {

                            if (MessageBoxBase.ShowQuestionLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.Q_GlobalSettingOkCancel), System.Windows.MessageBoxButton.OKCancel) != System.Windows.MessageBoxResult.OK) {

                                MLDesign.Manager.File.MLFile.DesignSettings.GlobalInformationFile = sGlobalInfoFile;

                                break;
                            }

                            String sGlobalInformationFileName = String.Empty;
                            String sResultMessage;

                            //共通情報ファイル選択
                            EnumResult iAppendGlobalInformationResult = MLDesign.Manager.File.SelectGlobalInfoFileName(this, ref sGlobalInformationFileName, out sResultMessage);

                            //読み込みに成功した場合
                            if (iAppendGlobalInformationResult == EnumResult.OK) {

                                MLDesign.Manager.File.MLFile.DesignSettings.GlobalInformationFile = sGlobalInformationFileName;

                                iAppendGlobalInformationResult = MLDesign.Manager.File.LoadGlobalInformationFile(out sResultMessage);

                                //ファイル読込失敗した場合
                                if (iAppendGlobalInformationResult != EnumResult.OK) {

                                    MessageBoxBase.ShowWarnningLevelMessage(sResultMessage);
                                }
                                else {

                                    // After a successful load, reports the old and new paths to
                                    // the variable manager and marks the file as edited, then
                                    // leaves the loop.
                                    MLDesign.Manager.Variable.GlobalFilePathChanged(sGlobalInfoFile, MLDesign.Manager.File.MLFile.DesignSettings.GlobalInformationFile);

                                    MLDesign.Manager.File.UpdateEdit();

                                    break;
                                }
                            }
                            //キャンセルされた場合
                            else if (iAppendGlobalInformationResult == EnumResult.Cancel) {

                                MLDesign.Manager.File.MLFile.DesignSettings.GlobalInformationFile = sGlobalInfoFile;

                                break;
                            }
                            else {

                                MessageBoxBase.ShowErrorLevelMessage(sResultMessage);
                            }
                        }
                    }

                    // Checked again after the loop: still false means the user gave up on choosing
                    // a global file.
                    if (MLDesign.Manager.File.HasGlobal == false) {

                        // Deferred so the switch back to Local (Preset in a head/tail file) happens
                        // after this change handler returns. Setting CallType here directly would
                        // re-enter ChangeCallType while the Global branch is still running.
                        System.Windows.Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                        {
                            this.MyData.CallType = MLDesign.Manager.File.FileType == EnumFileType.HeadTail ? EnumCallType.Preset : EnumCallType.Local;

                        }), DispatcherPriority.Background);
                    }
                    else {

                        // Takes a fresh clone of the newly loaded global graphics, because the
                        // list captured in the ViewModel constructor was empty or null.
                        this.MyData.GlobalGraphics = MLDesign.Manager.File.HasGlobal && MLDesign.Manager.File.GlobalFile.Graphics != null ? MLDesign.Manager.File.GlobalFile.Graphics.Clone() as ArrayOfGraphic : null;
                        this.grdCtrl.ItemsSource = this.MyData.GlobalGraphics;

                        if (bIsLoad == false) {

                            this.ExecuteInitialBestFit();
                        }
                    }

                    break;
            }
        }

        /// <summary>
        /// Shows the columns for the current source and gives the shown columns consecutive visible
        /// indexes inside BeginInit/EndInit. Preset gives PresetNumber 0, Use 1, Name 2, Resolution
        /// 3, Size 4, Comment 5. Local or Global gives GraphicNumber 0, Name 1, Size 2, with the
        /// rest hidden at -1.
        /// </summary>
        private void UpdateColumns() {

            if (this.MyData == null) return;

            try {

                this.grdCtrl.BeginInit();

                int iIndex = 0;

                if (this.UpdateColumnVisibility(this.colGraphicNumber, this.MyData.CallType != EnumCallType.Preset, iIndex))
                    iIndex++;

                if (this.UpdateColumnVisibility(this.colPresetNumber, this.MyData.CallType == EnumCallType.Preset, iIndex))
                    iIndex++;

                if (this.UpdateColumnVisibility(this.colUse, this.MyData.CallType == EnumCallType.Preset, iIndex))
                    iIndex++;

                if (this.UpdateColumnVisibility(this.colName, true, iIndex))
                    iIndex++;

                if (this.UpdateColumnVisibility(this.colResolution, this.MyData.CallType == EnumCallType.Preset, iIndex))
                    iIndex++;

                if (this.UpdateColumnVisibility(this.colSize, true, iIndex))
                    iIndex++;

                if (this.UpdateColumnVisibility(this.colComment, this.MyData.CallType == EnumCallType.Preset, iIndex))
                    iIndex++;
            }
            finally {
                this.grdCtrl.EndInit();
            }
        }

        /// <summary>
        /// Returns whether the column ended up visible, so the caller moves the index forward only
        /// for shown columns. A null column is skipped and returns false.
        /// </summary>
        private bool UpdateColumnVisibility(GridColumn ColumnObject, bool IsVisible, int VisibleIndex) {

            if (ColumnObject == null) return false;

            ColumnObject.Visible = IsVisible;
            ColumnObject.VisibleIndex = ColumnObject.Visible == true ? VisibleIndex : -1;

            return ColumnObject.Visible;
        }

        /// <summary>
        /// Builds the grid filter from the search fields, joined with " and ", doubling single
        /// quotes inside values. Name applies to every source; group applies only to Local and
        /// Global; comment, use and resolution apply only to Preset. For example, Preset with name
        /// a'b and use X gives ([Name] LIKE '%a''b%') and ([Use] = 'X'). Any exception is shown as
        /// a warning.
        /// </summary>
        private void SearchGraphicList() {

            try {
                StringBuilder oStringBuilder = new StringBuilder();

                if (!String.IsNullOrEmpty(this.MyData.SearchName)) {
                    if (oStringBuilder.Length > 0) oStringBuilder.Append(" and ");
                    oStringBuilder.Append(String.Format("([Name] LIKE '%{0}%')", this.MyData.SearchName.Replace("'", "''")));
                }

                //プリセットのグループフィルタリングは、タイプに依存しない
                if ((this.MyData.CallType != EnumCallType.Preset) && Enum.IsDefined(this.MyData.SearchGroup.GetType(), this.MyData.SearchGroup)) {
                    if (oStringBuilder.Length > 0) oStringBuilder.Append(" and ");
                    oStringBuilder.Append(String.Format("([Group] = {0})", (int)this.MyData.SearchGroup));
                }

                if ((this.MyData.CallType == EnumCallType.Preset) && !String.IsNullOrEmpty(this.MyData.SearchComment)) {
                    if (oStringBuilder.Length > 0) oStringBuilder.Append(" and ");
                    oStringBuilder.Append(String.Format("([Comment] LIKE '%{0}%')", this.MyData.SearchComment.Replace("'", "''")));
                }

                if ((this.MyData.CallType == EnumCallType.Preset) && !String.IsNullOrEmpty(this.MyData.SearchUse)) {
                    if (oStringBuilder.Length > 0) oStringBuilder.Append(" and ");
                    oStringBuilder.Append(String.Format("([Use] = '{0}')", this.MyData.SearchUse.Replace("'", "''")));
                }

                if ((this.MyData.CallType == EnumCallType.Preset) && !String.IsNullOrEmpty(this.MyData.SearchResolution)) {
                    if (oStringBuilder.Length > 0) oStringBuilder.Append(" and ");
                    oStringBuilder.Append(String.Format("([Resolution] = '{0}')", this.MyData.SearchResolution.Replace("'", "''")));
                }

                // An empty builder gives an empty string, which clears the filter.
                this.grdCtrl.FilterString = oStringBuilder.ToString();
            }
            catch (Exception e) {
                MessageBoxBase.ShowWarnningLevelMessage(e.Message);
            }
        }

        /// <summary>
        /// Best-fits the number column that matches the source, at most once per column. If the
        /// grid is not showing a table view, it returns without setting the flag, so a later call
        /// can try again. bIsInvoke true queues the work at Background priority; otherwise Invoke
        /// waits at ContextIdle, after pending layout and binding work has run.
        /// </summary>
        private void ExecuteInitialBestFit(bool bIsInvoke = false) {

            if (this.MyData == null) return;

            switch (this.MyData.CallType) {

                case EnumCallType.Preset:

                    if (this.IsExecuteBestFitPresetNumber) return;

                    if (bIsInvoke) {

                        base.Dispatcher.BeginInvoke((Action)(() => {

                            if (this.grdCtrl.View is MlTableView == false) return;

                            (this.grdCtrl.View as MlTableView).BestFitColumn(this.colPresetNumber);

                            this.IsExecuteBestFitPresetNumber = true;

                        }), DispatcherPriority.Background);
                    }
                    else {

                        base.Dispatcher.Invoke(() => {

                            if (this.grdCtrl.View is MlTableView == false) return;

                            (this.grdCtrl.View as MlTableView).BestFitColumn(this.colPresetNumber);

                            this.IsExecuteBestFitPresetNumber = true;

                        }, DispatcherPriority.ContextIdle);
                    }

                    break;

                case EnumCallType.Local:
                case EnumCallType.Global:

                    if (this.IsExecuteBestFitGraphicNumber) return;

                    if (bIsInvoke) {

                        base.Dispatcher.BeginInvoke((Action)(() => {

                            if (this.grdCtrl.View is MlTableView == false) return;

                            (this.grdCtrl.View as MlTableView).BestFitColumn(this.colGraphicNumber);

                            this.IsExecuteBestFitGraphicNumber = true;

                        }), DispatcherPriority.Background);
                    }
                    else {

                        base.Dispatcher.Invoke(() => {

                            if (this.grdCtrl.View is MlTableView == false) return;

                            (this.grdCtrl.View as MlTableView).BestFitColumn(this.colGraphicNumber);

                            this.IsExecuteBestFitGraphicNumber = true;

                        }, DispatcherPriority.ContextIdle);
                    }

                    break;
            }
        }

        /// <summary>
        /// Focuses a starting row. When the caller passed a previous type and name, it looks for
        /// exactly one non-null item with that name in the matching list. A null list, or zero or
        /// several matches, returns without changing anything. Otherwise it switches the source to
        /// that type and focuses the item. Without a previous choice, it focuses the first item of
        /// the current list.
        /// </summary>
        private void SelectOldSettingGraphic() {

            if (this.MyData == null) return;

            if (this.OldCallType != null && String.IsNullOrWhiteSpace(this.OldCallName) == false) {

                Object oOldGraphic = null;

                switch (this.OldCallType.Value) {

                    case EnumCallType.Preset:

                        if (this.MyData.PresetGraphics == null) {
                            return;
                        }

                        var oPresetResult = this.MyData.PresetGraphics.Where(oItem => oItem != null && oItem.Name == this.OldCallName);

                        if (oPresetResult == null || oPresetResult.Count() != 1) {
                            return;
                        }

                        oOldGraphic = oPresetResult.First();
                        break;

                    case EnumCallType.Local:

                        if (this.MyData.LocalGraphics == null) {
                            return;
                        }

                        var oLocalResult = this.MyData.LocalGraphics.Where(oItem => oItem != null && oItem.Name == this.OldCallName);
                        
                        if (oLocalResult == null || oLocalResult.Count() != 1) {
                            return;
                        }

                        oOldGraphic = oLocalResult.First();
                        break;

                    case EnumCallType.Global:

                        if (this.MyData.GlobalGraphics == null) {
                            return;
                        }

                        var oGlobalResult = this.MyData.GlobalGraphics.Where(oItem => oItem != null && oItem.Name == this.OldCallName);

                        if (oGlobalResult == null || oGlobalResult.Count() != 1) {
                            return;
                        }

                        oOldGraphic = oGlobalResult.First();
                        break;
                }

                // IsInitialLoaded is already true here, so a different value makes
                // ViewModel_PropertyChanged re-lay the columns and swap the items source before
                // the focus below runs.
                this.MyData.CallType = this.OldCallType.Value;

                // Turns off the view's own initial focus so it does not replace the row chosen
                // here; tvwSearchResult_Loaded turns it back on.
                if(this.grdCtrl.View is MlTableView) {
                    (this.grdCtrl.View as MlTableView).AllowInitializeFocus = false;
                }
                else if(this.grdCtrl.View is MlCardView) {
                    (this.grdCtrl.View as MlCardView).AllowInitializeFocus = false;
                }

                // Queued at ContextIdle so that the items-source and view changes above are
                // processed before the row is focused and scrolled into view.
                base.Dispatcher.BeginInvoke((Action)(() => {

                    if (this.grdCtrl.View is MlTableView) {

                        (this.grdCtrl.View as MlTableView).SetGridFocus(oOldGraphic);
                        (this.grdCtrl.View as MlTableView).ScrollIntoView(oOldGraphic);
                        this.grdCtrl.View.Focus();
                    }
                    else if(this.grdCtrl.View is MlCardView) {

                        (this.grdCtrl.View as MlCardView).SetGridFocus(oOldGraphic);
                        (this.grdCtrl.View as MlCardView).ScrollIntoView(oOldGraphic);
                        this.grdCtrl.View.Focus();
                    }

                }), DispatcherPriority.ContextIdle);
            }
            else {

                // No previous choice: an empty or null list for the current source leaves the
                // focus as it is.
                Object oInitialGraphic = null;

                switch (this.MyData.CallType) {

                    case EnumCallType.Preset:

                        if (this.MyData.PresetGraphics == null || this.MyData.PresetGraphics.Count < 1) {
                            return;
                        }

                        oInitialGraphic = this.MyData.PresetGraphics.First();
                        break;

                    case EnumCallType.Local:

                        if (this.MyData.LocalGraphics == null || this.MyData.LocalGraphics.Count < 1) {
                            return;
                        }

                        oInitialGraphic = this.MyData.LocalGraphics.First();
                        break;

                    case EnumCallType.Global:

                        if (this.MyData.GlobalGraphics == null || this.MyData.GlobalGraphics.Count < 1) {
                            return;
                        }

                        oInitialGraphic = this.MyData.GlobalGraphics.First();
                        break;
                }

                if (this.grdCtrl.View is MlTableView) {
                    (this.grdCtrl.View as MlTableView).AllowInitializeFocus = false;
                }
                else if (this.grdCtrl.View is MlCardView) {
                    (this.grdCtrl.View as MlCardView).AllowInitializeFocus = false;
                }

                base.Dispatcher.BeginInvoke((Action)(() => {

                    if (this.grdCtrl.View is MlTableView) {

                        (this.grdCtrl.View as MlTableView).SetGridFocus(oInitialGraphic);
                        (this.grdCtrl.View as MlTableView).ScrollIntoView(oInitialGraphic);
                        this.grdCtrl.View.Focus();
                    }
                    else if (this.grdCtrl.View is MlCardView) {

                        (this.grdCtrl.View as MlCardView).SetGridFocus(oInitialGraphic);
                        (this.grdCtrl.View as MlCardView).ScrollIntoView(oInitialGraphic);
                        this.grdCtrl.View.Focus();
                    }

                }), DispatcherPriority.ContextIdle);
            }
        }
        #endregion

        #region EventHandler
        /// <summary>
        /// The order of steps matters. Preset settings load before the ViewModel, whose constructor
        /// reads them. DataContext is set before InitializeDropDownList, which reads MyData.
        /// CallType and DisplayType are restored while IsInitialLoaded is still false, so the
        /// change handler ignores them, and the setup helpers are then called directly.
        /// </summary>
        private void ThemedWindowBase_Loaded(object sender, System.Windows.RoutedEventArgs e) {

            if (this.IsInitialLoaded == true) return;

            // プリセット画像一覧表を作成
            try {

                // A failure here only warns, and the dialog still opens; the preset list may then
                // be null.
                MLDesign.Manager.App.LoadPresetGraphicSettings();
            }
            catch (Exception oEX) {
                MessageBoxBase.ShowWarnningLevelMessage(this.GetString(Const.ResourceKeys.MessageBoxText.W_CreatePresetGraphicList, oEX.Message));
            }

            try {

                //ビューモデル作成
                this.DataContext = new ViewModel();
                this.MyData.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(this.ViewModel_PropertyChanged);

                //ドロップダウンリスト用アイテム作成
                this.InitializeDropDownList();
            }
            catch (Exception oEX) {
                MessageBoxBase.ShowWarnningLevelMessage(oEX.Message);
            }
            finally {

                // Only when IsMLFileVersionAtLeast passes does the file's LastCallGraphicSettings
                // get used. The caller's previous call type wins over the saved one; the display
                // type always comes from the saved settings.
                if (TELRIVIA.MLV5.MLDesign.Manager.File.IsMLFileVersionAtLeast(
                                        9,
                                        EnumMLFileFormat.MLV6)
                ) {

                    if (this.OldCallType == null) {
                        this.MyData.CallType = TELRIVIA.MLV5.MLDesign.Manager.File.MLFile.LastCallGraphicSettings.CallType;
                    }
                    else {
                        this.MyData.CallType = this.OldCallType.Value;
                    }
                    this.MyData.DisplayType = TELRIVIA.MLV5.MLDesign.Manager.File.MLFile.LastCallGraphicSettings.DisplayType;
                }

                // Set before the explicit setup calls, so from here on, view-model changes,
                // including the one SelectOldSettingGraphic may make, go through
                // ViewModel_PropertyChanged.
                this.IsInitialLoaded = true;

                this.drpTarget.Focus();

                this.ChangeDisplayType();

                this.UpdateColumns();

                // Passes true to skip the best-fit; in the table view, ChangeDisplayType has
                // already queued one.
                this.ChangeCallType(true);

                try {

                    // A failure while choosing the starting row goes to HandleException, so the
                    // dialog stays open.
                    this.SelectOldSettingGraphic();
                }
                catch (Exception oEX) {
                    base.HandleException(oEX);
                }
            }
        }

        private void ViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) {

            if (this.IsInitialLoaded == false) return;

            if (e.PropertyName == "DisplayType") {

                this.ChangeDisplayType();
            }

            if (e.PropertyName == "CallType") {

                // Columns are updated before the items source is swapped, so the grid never shows
                // the new rows with the old source's columns.
                this.UpdateColumns();
                this.ChangeCallType();
            }
        }

        /// <summary>
        /// Turns the view's initial focus back on after SelectOldSettingGraphic turned it off.
        /// </summary>
        private void tvwSearchResult_Loaded(object sender, System.Windows.RoutedEventArgs e) {

            if (this.grdCtrl.View is MlTableView) {
                (this.grdCtrl.View as MlTableView).AllowInitializeFocus = true;
            }
            else if(this.grdCtrl.View is MlCardView) {
                (this.grdCtrl.View as MlCardView).AllowInitializeFocus = true;
            }
        }

        /// <summary>
        /// Fills the unbound preset number column with the row's visible position plus one, so the
        /// numbers follow the current sort and filter. For example, a row at list index 5 that is
        /// shown third gets "3". Only read requests for that column are handled.
        /// </summary>
        private void grdCtrl_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e) {

            if (e.Column == colPresetNumber && e.IsGetData == true) {
                e.Value = (grdCtrl.GetRowVisibleIndexByHandle(grdCtrl.GetRowHandleByListIndex(e.ListSourceRowIndex)) + 1).ToString();
            }
        }

        /// <summary>
        /// A left double-click on a data row raises OkCommand with the grid view as its target.
        /// OkCommandExecuted still checks the selection before closing.
        /// </summary>
        private void tvwSearchResult_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e) {

            if (e.ChangedButton != System.Windows.Input.MouseButton.Left) return;

            var oGridView = this.grdCtrl.View as GridViewBase;

            if (oGridView == null) return;

            // Ignores double-clicks on headers or on empty space, where the mouse position gives
            // no data row handle.
            if (MlGridView.IsDataRowHandle(oGridView.GetRowHandleByMouseEventArgs(e)) == false) return;

            SelectGraphic.OkCommand.Execute(sender, oGridView);
        }

        private void SearchCommandExecuted(object sender, ExecutedRoutedEventArgs e) {
            this.SearchGraphicList();
        }

        private void SearchCommandCanExecute(object sender, CanExecuteRoutedEventArgs e) {
            e.CanExecute = true;
        }

        /// <summary>
        /// Asks the caller to create a new graphic. It skips the selection check, so
        /// GetSelectedGraphic accepts whatever is selected.
        /// </summary>
        private void CreateCommandExecuted(object sender, ExecutedRoutedEventArgs e) {

            this.MyData.IsCreateNew = true;

            this.DialogResult = true;
            this.Close();
        }

        private void CreateCommandCanExecute(object sender, CanExecuteRoutedEventArgs e) {
            // Creating is offered only when the source is Local.
            e.CanExecute = this.MyData != null && this.MyData.CallType == EnumCallType.Local;
        }

        /// <summary>
        /// Checks the selection, saves the current call type and display type into the file's
        /// LastCallGraphicSettings when the version check passes and the settings exist, and then
        /// closes with a true result.
        /// </summary>
        private void OkCommandExecuted(object sender, ExecutedRoutedEventArgs e) {

            if (this.IsValidSelectGraphic() == false) return;

            if (MLDesign.Manager.File.IsMLFileVersionAtLeast(
                                    9,
                                    EnumMLFileFormat.MLV6) &&
                this.MyData != null &&
                MLDesign.Manager.File.MLFile.LastCallGraphicSettings != null
            ) {
                MLDesign.Manager.File.MLFile.LastCallGraphicSettings.CallType = this.MyData.CallType;
                MLDesign.Manager.File.MLFile.LastCallGraphicSettings.DisplayType = this.MyData.DisplayType;
            }

            this.DialogResult = true;
            this.Close();
        }

        private void OkCommandCanExecute(object sender, CanExecuteRoutedEventArgs e) {
            // Keeps OK disabled until the selected object's type matches the current source.
            e.CanExecute = this.MyData != null && this.MyData.IsValidSelectedGraphic;
        }

        private void CancelCommandExecuted(object sender, ExecutedRoutedEventArgs e) {
            this.DialogResult = false;
            this.Close();
        }

        private void CancelCommandCanExecute(object sender, CanExecuteRoutedEventArgs e) {
            e.CanExecute = true;
        }

        private void btnHelp_Click(object sender, RoutedEventArgs e) {

            try {
                // Any exception from showing help goes to HandleException, so the dialog stays
                // open.
                MLDesign.Manager.App.ShowHelp(this.HelpId);
            }
            catch (Exception oEX) {
                base.HandleException(oEX, true);
            }
        }
        #endregion
    }
}
