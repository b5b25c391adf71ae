/*
 * Code-behind for a WPF label-design editing window that owns a DesignViewModel and keeps the
 * design canvas, two rulers, an outside palette and the status-bar items in step with it. The
 * constructor shares the view model with the canvas and palette and subscribes to selection,
 * settings, printer and edit-queue events. Later handlers attach themselves to settings objects as
 * those objects are replaced. Selection changes flow through UpdatePanelSelectedObject, which
 * builds the object list and position data that Manager.Design shows in the property panel.
 * Display settings drive zoom, sheet rotation and palette docking, while canvas scroll and mouse
 * events feed the rulers and the position readout.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using DevExpress.Xpf.Bars;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.MLDesign.Design.Data;
using TELRIVIA.MLV5.MLDesign.Design.UI.View.Controls;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.View
{
    using Manager = TELRIVIA.MLV5.MLDesign.Manager;
    /// <summary>編集画面</summary>
    public partial class Design : WorkWindowView
    {
        #region Fields
        /// <summary>テキスト編集開始コマンド</summary>
        public static RoutedCommand TextEditStartCommand = new RoutedCommand();

        /// <summary>前オブジェクト選択コマンド</summary>
        public static RoutedCommand SelectAscObjectCommand = new RoutedCommand();

        /// <summary>後オブジェクト選択コマンド</summary>
        public static RoutedCommand SelectDescObjectCommand = new RoutedCommand();

        /// <summary>View-Model</summary>
        private DesignViewModel m_oViewModel = null;
        #endregion

        #region Constructor
        /// <summary>コンストラクタ</summary>
        /// <param name="bIsBackSheet">背面シートの場合はtrue</param>
        public Design(bool bIsBackSheet)
        {
            // InitializeComponent has to run first, because the named elements used below, such as
            // cnvDesign and ctlOutPalette, are only assigned by it.
            InitializeComponent();

            // View-Model生成
            this.m_oViewModel = new DesignViewModel(bIsBackSheet);
            // The ViewModel property reads m_oViewModel, so DataContext must be set after the
            // field is assigned; otherwise bindings would see null.
            this.DataContext = this.ViewModel;

            // View-Modelを配下のViewに設定
            this.cnvDesign.ViewModel = this.ViewModel;
            this.ctlOutPalette.ViewModel = this.ViewModel;

            // 選択オブジェクトリストの変更イベント
            this.ViewModel.SelectedObjects.CollectionChanged += SelectedObjects_CollectionChanged;
            // Both selection collections share one handler, so a change to either the plain
            // selection or the group selection refreshes the property panel the same way.
            this.ViewModel.SelectedGroupObjects.CollectionChanged += SelectedObjects_CollectionChanged;

            // 設定変更イベント登録
            this.ViewModel.SettingsChanged += ViewModel_SettingsChanged;

            // プリンタ切り替え時に呼ばれるイベント
            this.ViewModel.PrinterChanged += ViewModel_PrinterChanged;

            // 編集オブジェクトリスト作成イベント登録
            Manager.Design.EditingObjectsCompleted += new MLDesign.Design.Manager.EditingObjectsEventHandler(this.Design_EditingObjectsCompleted);
        }
        #endregion

        #region Properties
        /// <summary>ViewModel</summary>
        public DesignViewModel ViewModel
        {
            get
            {
                return this.m_oViewModel;
            }
        }
        #endregion

        /// <summary>View が新しいウィンドウで開いたときに発生するイベント</summary>
        public override void OnOpend()
        {
            base.OnOpend();
        }

        /// <summary>アクティブになったときに発生するイベント</summary>
        public override void OnActivated()
        {
            // Order on activation: show the object ribbon, bind the design ribbon to this view
            // model, reset the property panel with its third argument set to true, refresh the
            // printer name, and finally let the canvas run its own activation step.
            base.OnActivated();

            // オブジェクトリボンを表示する
            Manager.Design.ShowObjectBar(true);

            Manager.Design.ActiveChangedDesignRibbon(this.ViewModel);

            // プロパティパネルをクリアする
            Manager.Design.ShowDataPanel(this.ViewModel.SelectedObjects, false, true, null, false);

            // プリンタ名が変更されていたら画面に反映
            this.ShowPrinterName();

            this.cnvDesign.DesignOnActivated();
        }

        public override void OnDeactivated()
        {
            base.OnDeactivated();

            // Deactivation only touches the ribbon; the object bar and property panel are left as
            // they are.
            Manager.Design.DeActiveRibbon();

        }

        /// <summary>
        /// 自動隠れパレット以外の配置エリアにマウスオーバーしているか判定
        /// </summary>
        /// <returns></returns>
        public bool IsMouseOverOutArea()
        {
            // While the palette is auto-hidden, the auto-hide group that contains it is hit-tested
            // first; the panel itself is tested only when that check does not return true.
            if (this.dxdOutsidePanel.IsAutoHidden && this.dxdLayoutManager.AutoHideGroups != null)
            {
                var oGroups = this.dxdLayoutManager.AutoHideGroups.Where(oGroup => oGroup != null
                                                                                   && oGroup.Items != null
                                                                                   && oGroup.Items.Contains(this.dxdOutsidePanel));

                // Only an unambiguous match is used. With zero groups or several groups holding
                // the panel, the group test is skipped and control falls through to the panel hit
                // test below.
                if (oGroups != null && 1 == oGroups.Count())
                {
                    var oGroup = oGroups.First();
                    if (oGroup != null && oGroup.InputHitTest(Mouse.GetPosition(oGroup)) != null)
                        return true;
                }
            }

            // InputHitTest returns null when the point hits nothing inside the element, so any
            // non-null result counts as the mouse being over the palette.
            return this.dxdOutsidePanel.InputHitTest(Mouse.GetPosition(this.dxdOutsidePanel)) != null;
        }

        /// <summary>
        /// ビューマネージャーの表示初期化後にレイアウトと表示更新操作をする
        /// </summary>
        public void RefreshItemDisplayByCreateLayout()
        {
            // This does nothing until the view model has settings, so a layout pass that runs
            // before settings arrive leaves the palette alone; ViewModel_SettingsChanged lays it
            // out later through RefreshDisplay.
            if (this.ViewModel.Settings != null)
            {
                this.RefreshItemDisplay();
            }
        }

        #region メソッド
        /// <summary>
        /// プリンタ名の表示
        /// </summary>
        private void ShowPrinterName()
        {
            // プリンタ情報が取得できない場合は非表示
            if (Manager.Design.Settings == null)
            {
                this.beiPrinter.Content = null;
            }
            else
            {
                // The name is resolved from the printer model in the Manager.Design settings, not
                // from this view model's settings.
                this.beiPrinter.Content = Manager.App.GetPrinterName(Manager.Design.Settings.PrinterModel);
            }
        }

        /// <summary>
        /// オブジェクトのカウント表示
        /// </summary>
        private void ShowObjectCounter()
        {
            // Selection events can arrive before XAML loading has finished, and beiCount is not
            // usable until then.
            if (!this.IsInitialized)
                return;

            if (this.ViewModel.DesignObjects != null)
            {
                int nSelectCounter = 0;

                // With no group selection, the count is taken from the plain selection. Once any
                // group entry exists, SelectedObjectsWithGroup is counted instead.
                if (this.ViewModel.SelectedGroupObjects.FirstOrDefault() == null)
                {
                    nSelectCounter = this.ViewModel.SelectedObjects.Count;
                }
                else
                {
                    nSelectCounter = this.ViewModel.SelectedObjectsWithGroup.Count;
                }

                // The "BeiCount.Content" resource is formatted with the selected count first and
                // the total number of design objects second, for example 3 and 12.
                this.beiCount.Content = base.GetString("BeiCount.Content", nSelectCounter, this.ViewModel.DesignObjects.Count);
            }
        }
        /// <summary>ズーム比をビューに反映</summary>
        private void UpdateZoomRatio()
        {
            // Both early returns make repeated calls with an unchanged ratio do nothing, so the
            // canvas, rulers and zoom editor are only rewritten when the ratio really changes.
            if (this.ViewModel.DisplaySettings == null)
                return;

            // 既に反映済みの場合は終了
            if (this.cnvDesign.ZoomRatio == this.ViewModel.DisplaySettings.ZoomRatio)
                return;

            // The canvas and both rulers receive the same ratio so that the ruler ticks stay
            // aligned with the drawn sheet.
            this.cnvDesign.ZoomRatio = this.ViewModel.DisplaySettings.ZoomRatio;
            this.cnvTopRuler.Zoom = this.ViewModel.DisplaySettings.ZoomRatio;
            this.cnvLeftRuler.Zoom = this.ViewModel.DisplaySettings.ZoomRatio;

            // ズーム比表示
            this.dxbedtZoomRatio.EditValue = this.ViewModel.DisplaySettings.ZoomRatio;
        }

        /// <summary>
        /// パネルを更新する
        /// </summary>
        /// <param name="bSetFocus">フォーカスの設定処理を行う場合true(オプショナル)</param>
        public void UpdatePanelSelectedObject(bool bSetFocus = false)
        {
            // 指定オブジェクトのプロパティを表示
            ShowObjectCounter();

            // lstSelectedObject gathers the objects for the property panel. lstGroupItemObject is
            // scratch space that holds one group's newly added members at a time.
            ArrayOfDesignObject lstSelectedObject = new ArrayOfDesignObject();
            ArrayOfDesignObject lstGroupItemObject = new ArrayOfDesignObject();
            // These are position entries for the panel. Single objects carry their name and group
            // index -1, while whole groups carry an empty name and the group key.
            List<MultiObjectPositionData> lstObjectData = new List<MultiObjectPositionData>();

            bool isMultiSelect = false;

            // Without any group selection, the else branch passes the plain selection through,
            // with no position data and multi-select left false.
            if (this.ViewModel.SelectedGroupObjects.Count > 0)
            {
                // Objects selected directly are always listed individually, whatever the group
                // entries contain.
                foreach (var oObject in this.ViewModel.SelectedObjects)
                {
                    lstSelectedObject.Add(oObject);
                    lstObjectData.Add(new MultiObjectPositionData(oObject.Name, -1, oObject.X, oObject.Y));
                }

                // This counts the group entries whose lists hold no objects. For example, three
                // selected groups where two lists are empty gives 2, which does not match 3, so
                // the member-by-member branch runs.
                var nSelectedGroupItemCount = this.ViewModel.SelectedGroupObjects.Values.Count(grp => grp.Count == 0);

                // The group-expansion path is taken only when every selected group entry is empty.
                // A mix of empty and non-empty entries goes to the else branch.
                if (nSelectedGroupItemCount > 0 && (this.ViewModel.SelectedGroupObjects.Values.Count == nSelectedGroupItemCount))
                {
                    foreach (var key in this.ViewModel.SelectedGroupObjects.Keys)
                    {
                        // Each group key is expanded to all of its member names through
                        // DesignGroup, and each name is resolved against DesignObjects; names
                        // without a matching object are skipped.
                        var items = this.ViewModel.DesignGroup.GetGroupAllItems(key);

                        lstGroupItemObject.Clear();

                        foreach (var sName in items)
                        {
                            var oObject = this.ViewModel.DesignObjects.Where(obj => obj.Name == sName).FirstOrDefault();
                            // The Contains check keeps an object from being listed twice when it
                            // is already selected directly or was added by an earlier group. Such
                            // an object also does not count toward this group's position.
                            if (oObject != null && !lstSelectedObject.Contains(oObject))
                            {
                                lstSelectedObject.Add(oObject);
                                lstGroupItemObject.Add(oObject);
                            }
                        }

                        // A group gets a position entry only if at least one of its members was
                        // newly added here.
                        if (lstGroupItemObject.Count > 0)
                        {
                            // The start values, 5000 mm converted to dots for the current printer,
                            // act as an upper bound that real member coordinates replace.
                            int nPointX = Manager.Design.PrinterInfo.Device.MM2Dot(5000d);
                            int nPointY = Manager.Design.PrinterInfo.Device.MM2Dot(5000d);

                            foreach (var item in lstGroupItemObject)
                            {
                                // Line objects are left out of the minimum X but still count for
                                // the minimum Y. For example, a text at (120, 40), a line at (80,
                                // 60) and a text at (100, 30) give X = 100 and Y = 30. If every
                                // member is a line, X keeps the 5000 mm value.
                                if (item.ObjectType != EnumObjectType.Line)
                                {
                                    nPointX = Math.Min(nPointX, item.X);
                                }
                                nPointY = Math.Min(nPointY, item.Y);
                            }

                            // An empty name together with the group key marks this entry as a
                            // group position rather than a single object.
                            lstObjectData.Add(new MultiObjectPositionData(string.Empty, key, nPointX, nPointY));
                        }
                    }
                }
                else
                {
                    // Here at least one group entry lists specific members. Those members are
                    // added one by one with their own coordinates, skipping any that are already
                    // present.
                    foreach (var oGroupItem in this.ViewModel.SelectedGroupObjects.Values)
                    {
                        foreach (var oObject in oGroupItem)
                        {
                            if(!lstSelectedObject.Contains(oObject))
                            {
                                lstSelectedObject.Add(oObject);
                                lstObjectData.Add(new MultiObjectPositionData(oObject.Name, -1, oObject.X, oObject.Y));
                            }
                        }
                    }

                    // Multi-select is flagged only on this path, and only when more than one
                    // distinct object was gathered; the group-expansion path leaves it false.
                    isMultiSelect = lstSelectedObject.Count > 1;
                }
            }
            else
            {
                // SelectedObjects itself is handed to the panel, and lstObjectData stays empty.
                lstSelectedObject = this.ViewModel.SelectedObjects;
            }

            // プロパティパネルを更新する
            Manager.Design.ShowDataPanel(lstSelectedObject, bSetFocus, false, lstObjectData, isMultiSelect);

            // 選択されている図形が存在する場合は、許可表示してデザイン画面上に表示
            this.cnvDesign.ShowShapesSelected();
        }
        #endregion

        #region イベントハンドラ
        /// <summary>選択箇所を編集開始する</summary>
        /// <param name="sender">発生元</param>
        /// <param name="e">ExecutedRoutedEventArgsインスタンス</param>
        private void TextEditStartCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Text editing is handled by the canvas; this binding only forwards the command's
            // Executed call and its CanExecute query.
            this.cnvDesign.TextEditStartCommandExecuted(sender, e);
        }

        /// <summary>選択箇所を編集開始する処理が有効か判定する</summary>
        /// <param name="sender">発生元</param>
        /// <param name="e">CanExecuteRoutedEventArgsインスタンス</param>
        private void TextEditStartCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            this.cnvDesign.TextEditStartCommandCanExecute(sender, e);
        }

        /// <summary>
        /// 前のオブジェクトを選択する
        /// </summary>
        /// <param name="sender">発生元</param>
        /// <param name="e">ExecutedRoutedEventArgsインスタンス</param>
        private void SelectAscObjectCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Handled takes the value that SelectAscendingObject returns, so a false result leaves
            // the routed command unhandled.
            e.Handled = this.ViewModel.SelectAscendingObject();
        }

        /// <summary>
        /// 前のオブジェクトを選択する処理が有効か判定する
        /// </summary>
        /// <param name="sender">発生元</param>
        /// <param name="e">CanExecuteRoutedEventArgsインスタンス</param>
        private void SelectAscObjectCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // The command is always enabled; any limit is left to SelectAscendingObject when it
            // runs.
            e.CanExecute = true;
        }

        /// <summary>
        /// 後のオブジェクトを選択する
        /// </summary>
        /// <param name="sender">発生元</param>
        /// <param name="e">ExecutedRoutedEventArgsインスタンス</param>
        private void SelectDescObjectCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Same pattern as the ascending command: Handled mirrors the result of
            // SelectDescendingObject.
            e.Handled = this.ViewModel.SelectDescendingObject();
        }

        /// <summary>
        /// 後のオブジェクトを選択する処理が有効か判定する
        /// </summary>
        /// <param name="sender">発生元</param>
        /// <param name="e">CanExecuteRoutedEventArgsインスタンス</param>
        private void SelectDescObjectCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // The command is always enabled; any limit is left to SelectDescendingObject when it
            // runs.
            e.CanExecute = true;
        }

        /// <summary>
        /// プレビュー キーが押されたときに発生するイベント
        /// </summary>
        /// <param name="sender">発生元</param>
        /// <param name="e">KeyEventArgsインスタンス</param>
        private void My_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Arrow keys are caught in the preview (tunnelling) phase, before child controls see
            // them, and are passed to the canvas. All other keys pass through untouched.
            switch (e.Key)
            {
                case Key.Down:
                    // The flag passed to the canvas is true when Control is not held and false
                    // when it is. Handled follows the canvas result, so a false result lets the
                    // key keep routing.
                    e.Handled = this.cnvDesign.MoveShapesByDownKey(LibUI.HasModifierKeys(ModifierKeys.Control).Equals(false));
                    break;
                case Key.Up:
                    e.Handled = this.cnvDesign.MoveShapesByUpKey(LibUI.HasModifierKeys(ModifierKeys.Control).Equals(false));
                    break;
                case Key.Left:
                    e.Handled = this.cnvDesign.MoveShapesByLeftKey(LibUI.HasModifierKeys(ModifierKeys.Control).Equals(false));
                    break;
                case Key.Right:
                    e.Handled = this.cnvDesign.MoveShapesByRightKey(LibUI.HasModifierKeys(ModifierKeys.Control).Equals(false));
                    break;
            }
        }

        /// <summary>
        /// 用紙の回転ボタンが押下されたときに発生するイベント
        /// </summary>
        /// <param name="sender">発生元</param>
        /// <param name="e">RoutedEventArgsインスタンス</param>
        private void btnRotate_Click(object sender, RoutedEventArgs e)
        {
            // Each click advances the sheet one step through the view model's rotation commands, 0
            // → 90 → 180 → 270 → 0, passing null as the parameter. A rotation outside these four
            // does nothing.
            switch (this.ViewModel.DisplaySettings.SheetRotation)
            {
                case EnumRotation.Rotation0:
                    this.ViewModel.DesignAngle90Execute(null);
                    break;

                case EnumRotation.Rotation90:
                    this.ViewModel.DesignAngle180Execute(null);
                    break;

                case EnumRotation.Rotation180:
                    this.ViewModel.DesignAngle270Execute(null);
                    break;

                case EnumRotation.Rotation270:
                    this.ViewModel.DesignAngle0Execute(null);
                    break;
            }
        }

        /// <summary>
        /// ズーム比変更
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dxbedtZoomRatio_Changed(object sender, RoutedEventArgs e)
        {
            // The Changed event can fire while the XAML is still loading, before the view model is
            // created; such calls are ignored.
            if (!this.IsInitialized)
                return;

            // The editor value is read back as text and parsed; int.Parse throws if the text is
            // not a whole number.
            var nLen = int.Parse(this.dxbedtZoomRatio.EditValue.ToString());
            this.ViewModel.DisplaySettings.ZoomRatio = nLen;
        }
        #endregion

        #region 表示切り替え関数

        /// <summary>
        /// 画面の表示を更新
        /// </summary>
        private void RefreshDisplay()
        {
            // Order matters: palette layout first, then rotation, which also pushes the rotation
            // to the canvas and rulers, then the rulers, which read rotation, zoom, unit and
            // scroll offset.
            this.RefreshItemDisplay();
            this.RefreshSheetRotationDisplay();
            this.RefreshTopRuler();
            this.RefreshLeftRuler();

            // Sheet rotation is offered only for the TelriviaPrinter device type; for any other
            // type the button is disabled.
            this.btnSheetRotation.IsEnabled = this.ViewModel.Settings.DeviceType == EnumDeviceType.TelriviaPrinter;
        }

        /// <summary>
        /// 配置エリアの表示を更新
        /// </summary>
        private void RefreshItemDisplay()
        {
            // 自動隠れ状態か
            bool bOutsideHidden = this.dxdOutsidePanel.IsAutoHidden;

            // The auto-hidden state is read before re-docking, so a palette that was auto-hidden
            // is hidden again after Dock. Any visibility value not listed below leaves the layout
            // unchanged.
            switch (this.ViewModel.DisplaySettings.ItemSettings.OutsidePalleteVisibility)
            {
                case EnumOutsidePaletteVisibility.Collapsed:
                    this.dxdOutsidePanel.Visibility = Visibility.Collapsed;
                    break;

                // For the right side, the palette items stack vertically and the layout group runs
                // horizontally. The panel is docked against the group with DockType.Left and
                // auto-hides toward the top.
                case EnumOutsidePaletteVisibility.VisibleAtRightSide:
                    // コントロールをベースのコントロールに合わせて伸ばしたいので、左パレットは横並び
                    this.ctlOutPalette.Orientation = Orientation.Vertical;

                    this.dxdOutsidePanel.Visibility = Visibility.Visible;
                    this.dxdLayoutGroup.Orientation = Orientation.Horizontal;
                    this.dxdLayoutManager.DockController.Dock(this.dxdOutsidePanel, this.dxdLayoutGroup, DevExpress.Xpf.Layout.Core.DockType.Left);
                    DevExpress.Xpf.Docking.AutoHideGroup.SetAutoHideType(this.dxdOutsidePanel, DevExpress.Xpf.Docking.AutoHideType.Top);

                    if (bOutsideHidden)
                    {
                        this.dxdLayoutManager.DockController.Hide(this.dxdOutsidePanel);
                    }
                    break;

                // For the bottom side, the palette items run horizontally and the layout group is
                // vertical. The panel is docked with DockType.Top and auto-hides toward the
                // bottom.
                case EnumOutsidePaletteVisibility.VisibleAtBottomSide:
                    // デザインキャンバスの位置とオブジェクトの高さの影響もあるので、横並びでは振分けれない
                    this.ctlOutPalette.Orientation = Orientation.Horizontal;

                    this.dxdOutsidePanel.Visibility = Visibility.Visible;
                    this.dxdLayoutGroup.Orientation = Orientation.Vertical;
                    this.dxdLayoutManager.DockController.Dock(this.dxdOutsidePanel, this.dxdLayoutGroup, DevExpress.Xpf.Layout.Core.DockType.Top);
                    DevExpress.Xpf.Docking.AutoHideGroup.SetAutoHideType(this.dxdOutsidePanel, DevExpress.Xpf.Docking.AutoHideType.Bottom);

                    if (bOutsideHidden)
                    {
                        this.dxdLayoutManager.DockController.Hide(this.dxdOutsidePanel);
                    }
                    break;
            }
        }

        /// <summary>
        /// ページの回転を更新
        /// </summary>
        private void RefreshSheetRotationDisplay()
        {
            try
            {
                // Before XAML loading ends, the image and rulers are not ready, so nothing is
                // updated.
                if (!this.IsInitialized)
                    return;

                // This is a pack URI into the MLCommon assembly's image resources; the switch
                // appends one icon file name per rotation.
                string sBaseUri = "pack://application:,,,/MLCommon;component/Images/View/";

                var eRotation = this.ViewModel.DisplaySettings.SheetRotation;

                // 画像
                switch (eRotation)
                {
                    case EnumRotation.Rotation0:
                        sBaseUri += "SheetAngle0_24.png";
                        break;

                    case EnumRotation.Rotation90:
                        sBaseUri += "SheetAngle90_24.png";
                        break;

                    case EnumRotation.Rotation180:
                        sBaseUri += "SheetAngle180_24.png";
                        break;

                    case EnumRotation.Rotation270:
                        sBaseUri += "SheetAngle270_24.png";
                        break;

                    // An unknown rotation returns before the icon, canvas and rulers are touched,
                    // so they keep their previous rotation.
                    default:
                        // エラー
                        return;
                }

                this.imgSheetRotation.Source = new BitmapImage(new Uri(sBaseUri, UriKind.Absolute));

                // cnvDesign.ViewModel is the view model assigned in the constructor, so this
                // writes Rotation onto that same object, and both rulers are given the same value.
                this.cnvDesign.ViewModel.Rotation = eRotation;
                this.cnvTopRuler.Rotation = eRotation;
                this.cnvLeftRuler.Rotation = eRotation;
            }
            catch (Exception ex)
            {
                // Any failure, such as an icon that cannot be loaded, is passed to the base
                // handler with false instead of propagating.
                base.HandleException(ex, false);
            }
        }

        /// <summary>
        /// 上側定規を更新
        /// </summary>
        private void RefreshTopRuler()
        {
            // The top ruler follows the canvas's horizontal scroll offset in dots, and the left
            // ruler below uses the vertical offset. Both also take the unit, rotation, zoom and
            // Dpm from the view model.
            this.cnvTopRuler.Show(this.ViewModel.Settings.CoordinateUnit,
                this.ViewModel.DisplaySettings.SheetRotation,
                this.ViewModel.DisplaySettings.ZoomRatio,
                this.ViewModel.Dpm,
                this.cnvDesign.ScrollDotPoint.X);
        }

        /// <summary>
        /// 左側定規を更新
        /// </summary>
        private void RefreshLeftRuler()
        {
            this.cnvLeftRuler.Show(this.ViewModel.Settings.CoordinateUnit,
                this.ViewModel.DisplaySettings.SheetRotation,
                this.ViewModel.DisplaySettings.ZoomRatio,
                this.ViewModel.Dpm,
                this.cnvDesign.ScrollDotPoint.Y);
        }
        #endregion
        #region イベント

        /// <summary>ViewModel 設定変更が完了した時</summary>
        /// <param name="sender">発生元</param>
        /// <param name="e">EventArgsインスタンス</param>
        private void ViewModel_SettingsChanged(object sender, EventArgs e)
        {
            if (this.ViewModel == null)
                return;

            // Nothing is wired until settings exist, so a settings event that arrives with null
            // Settings leaves the view unchanged.
            if (this.ViewModel.Settings == null)
                return;

            // 設定が変更された時イベントをJOBに紐づける
            this.ViewModel.Settings.PropertyChanged += this.Settings_PropertyChanged;

            // 表示設定が変更された時イベントをJOBに紐づける
            this.ViewModel.DisplaySettings.PropertyChanged += this.DisplaySettings_PropertyChanged;
            // Handlers are attached to whichever Settings, DisplaySettings and ItemSettings
            // instances are current when this event fires; nothing is detached here.
            this.ViewModel.DisplaySettings.ItemSettings.PropertyChanged += this.DisplayItemSettings_PropertyChanged;

            // プロパティパネルをクリアする
            Manager.Design.ShowDataPanel(this.ViewModel.SelectedObjects, false, true, null, false);

            // プリンタ名が変更されていたら画面に反映
            this.ShowPrinterName();

            if (this.ViewModel.Settings != null)
            {
                // This is the full refresh: palette layout, rotation, both rulers and the rotate
                // button state.
                this.RefreshDisplay();
            }

            // 選択状態を再チェック
            this.UpdatePanelSelectedObject();

            // Zoom is applied last; because of the early return in UpdateZoomRatio, it changes
            // nothing when the canvas already shows the ratio.
            this.UpdateZoomRatio();
        }

        /// <summary>プリンタ切り替え</summary>
        /// <param name="sender">発生元</param>
        /// <param name="e">EventArgsインスタンス</param>
        private void ViewModel_PrinterChanged(object sender, EventArgs e)
        {
            // A printer switch updates only the printer name and the rulers' dot density; the
            // canvas is not refreshed here.
            if (this.ViewModel.Settings != null)
            {
                ShowPrinterName();
                this.cnvTopRuler.DotDensity = this.ViewModel.Dpm;
                this.cnvLeftRuler.DotDensity = this.ViewModel.Dpm;
            }
        }

        /// <summary>表示設定変更</summary>
        /// <param name="sender">発生元</param>
        /// <param name="e">EventArgsインスタンス</param>
        private void DisplaySettings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Property names are matched as strings, and names not listed here are ignored.
            switch (e.PropertyName)
            {
                case "ZoomRatio":
                    UpdateZoomRatio();
                    break;

                case "AdjustScreen":
                    // Auto-zoom on the canvas follows the AdjustScreen setting directly.
                    this.cnvDesign.IsAutoZoom = this.ViewModel.DisplaySettings.AdjustScreen;
                    break;

                case "SheetRotation":
                    RefreshSheetRotationDisplay();
                    break;
                case "ItemSettings":
                    // When the ItemSettings object itself is replaced, the handler is attached to
                    // the new instance before the palette layout is refreshed from it.
                    this.ViewModel.DisplaySettings.ItemSettings.PropertyChanged += this.DisplayItemSettings_PropertyChanged;
                    this.RefreshItemDisplay();
                    break;
            }
        }

        /// <summary>配置エリア表示設定変更</summary>
        /// <param name="sender">発生元</param>
        /// <param name="e">EventArgsインスタンス</param>
        private void DisplayItemSettings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Changes that arrive before the window has loaded are ignored;
            // ViewModel_SettingsChanged and RefreshItemDisplayByCreateLayout cover the initial
            // layout.
            if (!this.IsLoaded)
                return;

            // nameof yields just "OutsidePalleteVisibility", so only that property moves the
            // palette.
            if (e.PropertyName == nameof(this.ViewModel.DisplaySettings.ItemSettings.OutsidePalleteVisibility))
            {
                this.RefreshItemDisplay();
            }
        }

        /// <summary>設定変更</summary>
        /// <param name="sender">発生元</param>
        /// <param name="e">EventArgsインスタンス</param>
        private void Settings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // 字体設定変更時はXAMLの初期化前に呼び出される場合がある為、処理を抜ける
            if (!this.IsLoaded)
                return;

            switch (e.PropertyName)
            {
                case "SheetSettings":
                    // シート設定変更
                    break;

                case "FrontDisplaySettings":
                    // 前面・背面設定変更時
                    if (this.ViewModel.IsFrontSheet)
                    {
                        // A view listens only to the display settings of its own side. A replaced
                        // FrontDisplaySettings is hooked only on a front-sheet view, and
                        // BackDisplaySettings only on a back-sheet view.
                        this.ViewModel.Settings.FrontDisplaySettings.PropertyChanged += this.DisplaySettings_PropertyChanged;
                    }
                    break;

                case "BackDisplaySettings":
                    // 前面・背面設定変更時
                    if (this.ViewModel.IsBackSheet)
                    {
                        this.ViewModel.Settings.BackDisplaySettings.PropertyChanged += this.DisplaySettings_PropertyChanged;
                    }
                    break;

                case "CoordinateUnit":
                    // 座標単位変更
                    this.cnvTopRuler.CoordinateUnit = this.ViewModel.Settings.CoordinateUnit;
                    // Both rulers take the new unit. The position readout picks up the unit on the
                    // next mouse move through ViewModel.CoordinateUnit.
                    this.cnvLeftRuler.CoordinateUnit = this.ViewModel.Settings.CoordinateUnit;
                    break;
            }
        }

        /// <summary>
        /// 画面の選択オブジェクトが追加、または削除された場合メンテする
        /// </summary>
        /// <param name="sender">イベント発生元</param>
        /// <param name="e">NotifyCollectionChangedEventArgs</param>
        private void SelectedObjects_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // While the view model is editing objects, individual selection changes are not
            // applied. Design_EditingObjectsCompleted rebuilds the panel once after the edit queue
            // finishes, if the selection changed.
            if (!this.ViewModel.EditingObjects)
            {

                this.UpdatePanelSelectedObject();
            }
        }

        /// <summary>
        /// スクロール位置が変更された時に発生するイベント
        /// </summary>
        /// <param name="sender">発生元</param>
        /// <param name="e">DesignCanvasScrollChangedインスタンス</param>
        private void cnvDesign_ScrollChanged(object sender, DesignCanvasScrollChanged e)
        {
            // The ruler origins follow the canvas scroll position in dots: X for the top ruler and
            // Y for the left.
            this.cnvTopRuler.StartDot = e.DotPoint.X;
            this.cnvLeftRuler.StartDot = e.DotPoint.Y;
        }

        /// <summary>
        /// マウスポインタが移動した時に発生するイベント
        /// </summary>
        /// <param name="sender">発生元</param>
        /// <param name="e">DesignCanvasMouseMovedインスタンス</param>
        private void cnvDesign_MouseMoved(object sender, DesignCanvasMouseMoved e)
        {
            var sPosVal = string.Empty;

            // The readout is built in the view model's current unit; millimetres and inches are
            // converted from dot coordinates using Dpm. A unit not listed here leaves the text
            // empty.
            switch (this.ViewModel.CoordinateUnit)
            {
                case EnumCoordinateUnit.Dot:
                    // Each resource string receives its arguments Y first, then X.
                    sPosVal = base.GetString("BeiPosDot.Content", e.DotLocation.Y, e.DotLocation.X);
                    break;

                case EnumCoordinateUnit.Mm:
                    sPosVal = base.GetString("BeiPosMm.Content", Library.DotToMm(this.ViewModel.Dpm, e.DotLocation.Y), Library.DotToMm(this.ViewModel.Dpm, e.DotLocation.X));
                    break;

                case EnumCoordinateUnit.Inch:
                    sPosVal = base.GetString("BeiPosInch.Content", Library.DotToInch(this.ViewModel.Dpm, e.DotLocation.Y), Library.DotToInch(this.ViewModel.Dpm, e.DotLocation.X));
                    break;
            }

            // Moving shows a single pointer mark at the rectangle's location, and Dragging shows
            // the whole rectangle on both rulers. Any other mode clears the marks and the position
            // readout.
            switch (e.Mode)
            {
                case DesignCanvasMouseMoved.EnumMode.Moving:
                    this.cnvTopRuler.ShowMousePointer(e.Rect.Location);
                    this.cnvLeftRuler.ShowMousePointer(e.Rect.Location);
                    this.beiPos.Content = sPosVal;
                    break;

                case DesignCanvasMouseMoved.EnumMode.Dragging:
                    this.cnvTopRuler.ShowMouseDrag(e.Rect);
                    this.cnvLeftRuler.ShowMouseDrag(e.Rect);
                    this.beiPos.Content = sPosVal;
                    break;

                default:
                    this.cnvTopRuler.HideMouseState();
                    this.cnvLeftRuler.HideMouseState();
                    this.beiPos.Content = null;
                    break;
            }
        }

        /// <summary>
        /// ObjectManager内の EditObjectsのキューが処理された際に発生するイベント
        /// </summary>
        /// <param name="sender">イベントの発生元</param>
        /// <param name="e">イベント情報</param>
        private void Design_EditingObjectsCompleted(object sender, MLDesign.Design.Manager.EditObjectsEventArgs e)
        {
            if (this.ViewModel == null)
                return;

            // Each Design instance subscribes to this event in its constructor, so an event for
            // the other sheet side is ignored here.
            if (e.IsFrontSheet != this.ViewModel.IsFrontSheet)
                return;

            // The panel is rebuilt only when the edit changed the selection; this covers the
            // refreshes that SelectedObjects_CollectionChanged skipped during editing.
            if (e.IsChangedSelectObject)
            {
                this.UpdatePanelSelectedObject();
            }

            // CheckObjectChanged runs after every edit batch for this sheet, whether or not the
            // selection changed.
            this.ViewModel.CheckObjectChanged();
        }
        #endregion
    }
}
