/*
 * Presents a grid of graphics taken from either the label file or the global settings file,
 * filtered by group, and shows the image of the focused row. It hands the chosen graphic number to
 * the host editor through InputValue. On load it fetches the list, binds it to the grid, applies
 * the group filter, focuses the row matching InputValue, shows its image and only then subscribes
 * to focus changes. The host moves the selection by setting InputKey, and OnPropertyChanged routes
 * that, and every InputValue change, to the row-selection helpers. Sorting reorders m_oGraphicList
 * itself while grid updates are suspended.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Imaging;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Popups;
using DevExpress.Xpf.Grid;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.Graphic;
using TELRIVIA.MLV5.Common.Graphic.Data;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Controls;
namespace TELRIVIA.MLV5.Common.Input.UI.Controls.ListInput
{
    /// <summary>
    /// 画像入力UIクラス
    /// </summary>
    public partial class Graphic : LingualUserControl, INotifyInputKey, IPopupContent
    {
        #region 定数

        /// <summary>
        /// 定数
        /// </summary>
        private class Const
        {
            /// <summary>
            /// 不正な画像Noを表す数値(0-999の範囲外の数値ならなんでもいい)
            /// </summary>
            public const int InvalidGraphicNumber = -1;
        }
        #endregion

        #region 独自通知プロパティ

        /// <summary>
        /// 入力値
        /// </summary>
        /// <remarks>
        /// -ポップアップ側から量産部品の方に入力値を伝達するためのプロパティ
        /// </remarks>
        public static readonly DependencyProperty InputValueProperty =
            DependencyProperty.Register("InputValue", typeof(string), typeof(Graphic), new PropertyMetadata(string.Empty));

        /// <summary>
        /// 入力値
        /// </summary>
        public string InputValue
        {
            get
            {
                return (string)GetValue(InputValueProperty);
            }
            set
            {
                // Every write here, including the one from SetInputValue, reaches
                // OnPropertyChanged and then SetSelectedRowByInputValue, so the grid re-focuses
                // the row whose number matches the new text.
                SetValue(InputValueProperty, value);
            }
        }

        /// <summary>
        /// 入力キー
        /// </summary>
        /// <remarks>
        /// -量産部品の方からポップアップ側に押されたキー情報を伝達するためのプロパティ
        /// -nullableじゃないとnullを入れた時にPropertyChangedが呼ばれないので困る
        /// </remarks>
        public static readonly DependencyProperty InputKeyProperty =
            DependencyProperty.Register("InputKey", typeof(Nullable<Key>), typeof(Graphic), new PropertyMetadata(null));

        /// <summary>
        /// 入力キー
        /// </summary>
        public Nullable<Key> InputKey
        {
            get
            {
                return (Nullable<Key>)GetValue(InputKeyProperty);
            }
            set
            {
                // A non-null key reaches ChangeSelectedRowByInputKey through OnPropertyChanged;
                // that method sets this back to null, and the second notification returns early.
                SetValue(InputKeyProperty, value);
            }
        }

        /// <summary>
        /// ポップアップ側のエラー文字列
        /// </summary>
        /// <remarks>
        /// -ポップアップ側から量産部品の方にエラー情報を伝達するためのプロパティ
        /// </remarks>
        public static readonly DependencyProperty PopupContentErrorProperty =
            DependencyProperty.Register("PopupContentError", typeof(string), typeof(Graphic), new PropertyMetadata(string.Empty));

        /// <summary>
        /// ポップアップ側のエラー文字列
        /// </summary>
        public string PopupContentError
        {
            get
            {
                return (string)GetValue(PopupContentErrorProperty);
            }
            set
            {
                SetValue(PopupContentErrorProperty, value);
            }
        }

        /// <summary>
        /// OKボタン押下可否
        /// </summary>
        /// <remarks>
        /// -量産部品の方からポップアップ側に入力チェック結果を伝達するためのプロパティ
        /// </remarks>
        public static readonly DependencyProperty CanOkButtonProperty =
            DependencyProperty.Register("CanOkButton", typeof(bool), typeof(Graphic), new PropertyMetadata(false));

        /// <summary>
        /// OKボタン押下可否
        /// </summary>
        public bool CanOkButton
        {
            get
            {
                return (bool)GetValue(CanOkButtonProperty);
            }
            set
            {
                SetValue(CanOkButtonProperty, value);
            }
        }

        /// <summary>
        /// データコンテキスト
        /// </summary>
        private EnumGraphicRegistration? MyData
        {
            get
            {
                // Yields null for a null DataContext or one of any other type; Loaded and
                // GetGraphicList stop at once in that case.
                if (DataContext is EnumGraphicRegistration)
                {
                    return (EnumGraphicRegistration)DataContext;
                }
                return null;
            }
        }

        /// <summary>
        /// グラフィック：グループ
        /// </summary>
        private static readonly DependencyProperty GraphicGroupProperty =
            DependencyProperty.Register(
            "GraphicGroup",
            typeof(EnumGroup), typeof(Graphic),
            new PropertyMetadata(EnumGroup.Group0));
        /// <summary>
        /// グラフィック：グループ
        /// </summary>
        private EnumGroup GraphicGroup
        {
            // Read by SetFilter as the group to show; defaults to Group0.
            get { return (EnumGroup)GetValue(GraphicGroupProperty); }
            set { SetValue(GraphicGroupProperty, value); }
        }

        /// <summary>
        /// グラフィック：グループ一覧
        /// </summary>
        private static readonly DependencyProperty GraphicGroupItemsProperty =
            DependencyProperty.Register(
            "GraphicGroupItems",
            typeof(List<ComboBoxEditItem>), typeof(Graphic),
            new PropertyMetadata(null));
        /// <summary>
        /// グラフィック：グループ一覧
        /// </summary>
        private List<ComboBoxEditItem> GraphicGroupItems
        {
            get { return GetValue(GraphicGroupItemsProperty) as List<ComboBoxEditItem>; }
            set { SetValue(GraphicGroupItemsProperty, value); }
        }

        #endregion

        #region メンバ変数

        /// <summary>
        /// アイテムの変更を検知するイベントが登録されたかどうか
        /// </summary>
        bool m_bIsFocusedRowHandleChangedEventRegisterd = false;

        /// <summary>
        /// 表示用グラフィック一覧
        /// </summary>
        ArrayOfGraphic m_oGraphicList;
        #endregion

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Graphic()
        {
            InitializeComponent();
        }
        #endregion

        #region プライベートメソッド

        /// <summary>
        /// ポップアップをクローズするメソッド
        /// </summary>
        void ClosePopupControl()
        {
            // Outside a DevExpress popup there is no PopupContentControl parent, and the call does
            // nothing.
            PopupContentControl oParent = TemplatedParent as PopupContentControl;
            if (oParent == null || oParent.Editor == null)
            {
                return;
            }

            // ポップアップを閉じる
            oParent.Editor.ClosePopup();
        }

        /// <summary>
        /// ポップアップのエラーを設定するメソッド
        /// </summary>
        /// <returns>エラー結果(チェックエラー:true  OKボタン非活性、チェック正常:false  OKボタン活性)</returns>
        bool GetError(out string sError)
        {
            // Always reports no error with an empty message.
            sError = string.Empty;
            return false;
        }


        /// <summary>
        /// ポップアップのエラーを設定するメソッド
        /// </summary>
        void SetPopupError()
        {
        }

        /// <summary>
        /// Graphicファイルに格納されているGraphic一覧を取得する
        /// </summary>
        /// <returns>画像一覧(<see cref="TELRIVIA.MLV5.Common.Graphic.Data.ArrayOfGraphic"/>)</returns>
        ArrayOfGraphic GetGraphicList()
        {
            // Local reads the label's own Graphics; every other value reads the file named by
            // DesignSettings.GlobalInformationFile. Any missing link in either chain returns null,
            // which leaves the grid empty.
            if (MyData == null)
            {
                return null;
            }
            switch (MyData.Value)
            {
                case EnumGraphicRegistration.Local:
                    // ラベルに登録
                    if (Manager.File.MLFile == null)
                    {
                        return null;
                    }
                    if (Manager.File.MLFile.Graphics == null)
                    {
                        return null;
                    }
                    // The "as" cast returns null if Clone yields something other than an
                    // ArrayOfGraphic.
                    return Manager.File.MLFile.Graphics.Clone() as ArrayOfGraphic;
                default:
                    // 共通設定ファイルに登録
                    if (Manager.File.MLFile == null)
                    {
                        return null;
                    }
                    if (Manager.File.MLFile.DesignSettings == null)
                    {
                        return null;
                    }

                    // 初期フォルダの相対パス
                    MLFile oGlobalSettings = Manager.File.GetReferFile(Manager.File.GetLoadSaveFilePath(Manager.File.MLFile.DesignSettings.GlobalInformationFile)); // ここでやりたくは無いが仕方なし
                    if (oGlobalSettings == null)
                    {
                        return null;
                    }
                    if (oGlobalSettings.Graphics == null)
                    {
                        return null;
                    }
                    return oGlobalSettings.Graphics.Clone() as ArrayOfGraphic;
            }
        }

        /// <summary>
        /// 入力値をセットする
        /// </summary>
        /// <param name="nRowHandle">セットするグラフィック情報のGridのRowHandle</param>
        /// <param name="eTrigger">変更原因</param>
        /// <returns>セットできたか(true:できた  false:できなかった)</returns>
        bool SetInputValue(int nRowHandle, EnumTextChangingTrigger eTrigger)
        {
            // Fails when there is no list or the handle is not a data row, for example a group row
            // or a click outside any row.
            if (m_oGraphicList == null)
            {
                return false;
            }
            if (MlGridView.IsDataRowHandle(nRowHandle) == false)
            {
                return false;
            }

            // GridのtoListItemの対応をとって値の取得
            int nIndex = grdCtrl.GetListIndexByRowHandle(nRowHandle);
            TELRIVIA.MLV5.Common.Graphic.Data.Graphic oGraphic = m_oGraphicList[nIndex];
            if (oGraphic == null)
            {
                return false;
            }

            PopupContentControl oParent = TemplatedParent as PopupContentControl;
            // The trigger can only be set on a CustomPopupBase editor, so any other host makes
            // this return false without writing a value.
            if (oParent == null || oParent.Editor == null || !(oParent.Editor is CustomPopupBase))
            {
                    return false;
            }
            // TextChangingTriggerを入れ替えるかは微妙
            CustomPopupBase oPopup = oParent.Editor as CustomPopupBase;
            // 1つ前の値を退避
            EnumTextChangingTrigger ePrev = oPopup.TextChangingTrigger;
            try
            {
                // グリッド値で入れ替える
                oPopup.TextChangingTrigger = eTrigger;
                // Writes the decimal number, for example 12 becomes "12"; the change notification
                // then re-selects that row and resets the group filter to its group.
                InputValue = oGraphic.Number.ToString();
            }
            finally
            {
                // とりあえず
                oPopup.TextChangingTrigger = ePrev;
            }
            

            return true;
        }


        /// <summary>
        /// 選択中のグループで一覧をフィルタする
        /// </summary>
        void SetFilter()
        {
            // The group column's auto filter takes the integer value of the selected group, so
            // only rows of that group stay visible.
            colGroup.AutoFilterValue = (int)GraphicGroup;
        }

        /// <summary>
        /// SortKeyを取得する
        /// </summary>
        /// <param name="oSortColumn">ダブルクリックされたカラム</param>
        /// <returns>SortKey</returns>
        private EnumGraphicListSortKey GetSortKey(MlGridColumn oSortColumn)
        {
            // 見える状態の場合
            EnumGraphicListSortKey eSortKey = EnumGraphicListSortKey.Name;
            if (oSortColumn != null)
            {
                if (oSortColumn.Equals(this.colName))
                {
                    eSortKey = EnumGraphicListSortKey.Name;
                }
                else if (oSortColumn.Equals(this.colNumber))
                {
                    eSortKey = EnumGraphicListSortKey.Number;
                }
            }
            return eSortKey;
        }

        /// <summary>
        /// ソート実行
        /// </summary>
        bool SortExecute(bool bAscending, EnumGraphicListSortKey eNewKey, out string sMessage)
        {
            sMessage = string.Empty;
            bool bResult = true;
            // Suspends grid refresh while the list is reordered; the finally block always resumes
            // it, even when Sort throws.
            grdCtrl.BeginDataUpdate();
            try
            {
                // Each branch orders a snapshot with LINQ and passes it to ArrayOfGraphic.Sort.
                // For example, numbers 5, 2, 9 give 2, 5, 9 ascending and 9, 5, 2 descending.
                if (eNewKey == EnumGraphicListSortKey.Number)
                {
                    // ソートを「コードNo」でする
                    if (bAscending)
                    {
                        // 「コードNo」を昇順ソート
                        var oResultList =
                            from oSorItem in m_oGraphicList
                            orderby oSorItem.Number
                            select oSorItem;
                        bResult = m_oGraphicList.Sort(oResultList.ToList<TELRIVIA.MLV5.Common.Graphic.Data.Graphic>(), out sMessage);
                    }
                    else
                    {
                        // 「コードNo」を降順ソート
                        var oResultList =
                            from oSorItem in m_oGraphicList
                            orderby oSorItem.Number descending
                            select oSorItem;
                        bResult = m_oGraphicList.Sort(oResultList.ToList<TELRIVIA.MLV5.Common.Graphic.Data.Graphic>(), out sMessage);
                    }
                }
                else if (eNewKey == EnumGraphicListSortKey.Name)
                {
                    // ソートを「コード名」でする
                    if (bAscending)
                    {
                        // 「コード名」を昇順ソート
                        var oResultList =
                            from oSorItem in m_oGraphicList
                            orderby oSorItem.Name
                            select oSorItem;
                        bResult = m_oGraphicList.Sort(oResultList.ToList<TELRIVIA.MLV5.Common.Graphic.Data.Graphic>(), out sMessage);
                    }
                    else
                    {
                        // 「コード名」を降順ソート
                        var oResultList =
                            from oSorItem in m_oGraphicList
                            orderby oSorItem.Name descending
                            select oSorItem;
                        bResult = m_oGraphicList.Sort(oResultList.ToList<TELRIVIA.MLV5.Common.Graphic.Data.Graphic>(), out sMessage);
                    }
                }
                // A key that is neither Number nor Name leaves the list untouched and still
                // returns true.
                return bResult;
            }
            finally
            {
                grdCtrl.EndDataUpdate();
            }
        }
        void ShowSelectedIcon()
        {
            // Gridで選択している行に対応するGraphicを取得する
            ImageSource oImageSource = null;
            // The image is cleared when no data row is focused, the list is null or empty, or the
            // mapped index lies outside the list.
            if (MlGridView.IsDataRowHandle(grdView.FocusedRowHandle))
            {
                if (this.m_oGraphicList != null && 1 <= this.m_oGraphicList.Count)
                {
                    int nIndex = grdCtrl.GetListIndexByRowHandle(grdView.FocusedRowHandle);
                    if (0 <= nIndex && m_oGraphicList.Count - 1 >= nIndex)
                    {
                        oImageSource = m_oGraphicList[nIndex].BitmapSource;
                    }
                }
            }
            this.imgGraphic.Source = oImageSource;

        }

        /// <summary>
        /// 親から渡されるキー情報に応じて、Gridの選択する行を変更する
        /// </summary>
        void ChangeSelectedRowByInputKey()
        {
            if (InputKey == null)
            {
                return;
            }
            // Down on an unfocused grid focuses visible index 0; otherwise it finds the focused
            // row's visible index and moves one further. With 3 visible rows and focus at index 1
            // it moves to index 2, and at index 2 nothing changes.
            if (InputKey == Key.Down)
            {
                int count = grdCtrl.VisibleRowCount;
                // With no visible rows the loop never runs and focus stays as it was.
                for(int i=0;i<count;i++)
                { 
                    if (!MlGridView.IsDataRowHandle(grdView.FocusedRowHandle))
                    {
                        grdView.ClearSelection();
                        grdView.FocusedRowHandle = grdCtrl.GetRowHandleByVisibleIndex(i);
                        grdView.SelectRow(grdView.FocusedRowHandle);
                        break;
                    }
                    else if (grdView.FocusedRowHandle == grdCtrl.GetRowHandleByVisibleIndex(i))
                    {
                        if (i + 1 < count)
                        {
                            grdView.ClearSelection();
                            grdView.FocusedRowHandle = grdCtrl.GetRowHandleByVisibleIndex(i + 1);
                            grdView.SelectRow(grdView.FocusedRowHandle);
                            break;

                        }
                    }
                }
            }
            else if (InputKey == Key.Up)
            {
                int count = grdCtrl.VisibleRowCount;
                // Up mirrors Down: an unfocused grid focuses the last visible row, and the first
                // row stays put.
                for (int i = count-1; 0 <= i; i--)
                {
                    if (!MlGridView.IsDataRowHandle(grdView.FocusedRowHandle))
                    {
                        grdView.ClearSelection();
                        grdView.FocusedRowHandle = grdCtrl.GetRowHandleByVisibleIndex(i);
                        grdView.SelectRow(grdView.FocusedRowHandle);
                        break;
                    }
                    else if (grdView.FocusedRowHandle == grdCtrl.GetRowHandleByVisibleIndex(i))
                    {
                        if (i - 1 >=0)
                        {
                            grdView.ClearSelection();
                            grdView.FocusedRowHandle = grdCtrl.GetRowHandleByVisibleIndex(i - 1);
                            grdView.SelectRow(grdView.FocusedRowHandle);
                            break;

                        }
                    }
                }
            }
            // Clearing the key lets the same key be sent again and still register as a property
            // change.
            InputKey = null;
        }

        /// <summary>
        /// 親から渡されたGraphic番号を元に、Gridの選択する行を変更する
        /// </summary>
        void SetSelectedRowByInputValue()
        {
            // Stays false on every early return, so a missing list, non-numeric text such as "" or
            // "abc", or an unknown number all reach the clearing branch in finally.
            bool bResult = false;
            try
            {
                TELRIVIA.MLV5.Common.Graphic.Data.Graphic oGraphic = null;
                // Graphicファイルに格納されているGraphic一覧
                if (m_oGraphicList == null)
                {
                    return;
                }
                int nSelectedNumber = 0;
                if (int.TryParse(InputValue, out nSelectedNumber) == false)
                {
                    return;
                }
                // 指定のGraphic番号を持ったGraphicを取得
                oGraphic = m_oGraphicList.GetGraphic(nSelectedNumber);

                if (oGraphic == null)
                {
                    return;
                }

                // The group combo is moved to the graphic's group and updated before SetFilter
                // reads GraphicGroup, so the target row is visible when it is focused.
                drpGroup.SelectedValue = (EnumGroup)oGraphic.Group;
                drpGroup.UpdateSource(false, false);
                this.SetFilter();

                // 行選択
                int nIndex = m_oGraphicList.IndexOf(oGraphic);
                // When loaded, this focus change raises FocusedRowHandleChanged, which writes the
                // same number back to InputValue and refreshes the image.
                grdView.FocusedRowHandle = grdCtrl.GetRowHandleByListIndex(nIndex);
                
                bResult = true;
            }
            finally
            {
                if (bResult == false)
                {
                    // 失敗した場合には、選択をクリアしておく
                    grdView.ClearSelection();
                    // 無効な行ハンドルを設定してフォーカスを外す
                    grdView.FocusedRowHandle = DataControlBase.InvalidRowHandle;
                }
            }

        }

        #endregion

        #region イベントハンドラ
        #region LingualUserControl

        /// <summary>
        /// UIのロードイベント
        /// </summary>
        /// <param name="sender">送信Sender</param>
        /// <param name="e">イベント引数</param>
        private void LingualUserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // 無効データコンテキストなら戻る
            if (MyData == null)
            {
                return;
            }

            // Fills the group combo with one item per EnumGroup value.
            GraphicGroupItems = TELRIVIA.MLV5.Common.Graphic.DisplayStringAttributeGraphic.CreateComboBoxEditItemsForEnum(typeof(TELRIVIA.MLV5.Common.Graphic.EnumGroup));
            // 外部から初期値をもらう
            m_oGraphicList = this.GetGraphicList();
            // 外部から初期値をもらう
            grdCtrl.ItemsSource = m_oGraphicList;

            // 1回実行
            this.SetFilter();
            // Runs after the first filter, and it may switch the group to that of the graphic
            // matching InputValue.
            this.SetSelectedRowByInputValue();

            // 選択したグラフィックを表示する
            this.ShowSelectedIcon();

            // 表示で画像選択した際にIconの切替ができないため、イベントを切り替える
            // アイテムが変更した際に発生するイベントを登録する
            if (m_bIsFocusedRowHandleChangedEventRegisterd == false)
            {
                // The handler is added after the initial selection, so focusing the row during
                // load does not write InputValue back to the host.
                grdView.FocusedRowHandleChanged += grdView_FocusedRowHandleChanged;
                m_bIsFocusedRowHandleChangedEventRegisterd = true;
            }

            // ポップアップエラー設定
            this.SetPopupError();
        }
        /// <summary>
        /// UIのアンロードイベント
        /// </summary>
        /// <param name="sender">送信Sender</param>
        /// <param name="e">イベント引数</param>
        private void LingualUserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // アイテムが変更した際に発生するイベントを解除する
            if ((this.grdView != null) && m_bIsFocusedRowHandleChangedEventRegisterd)
            {
                // Removed on unload so that an unloaded control no longer reacts to grid focus
                // changes.
                grdView.FocusedRowHandleChanged -= grdView_FocusedRowHandleChanged;
                m_bIsFocusedRowHandleChangedEventRegisterd = false;
            }
        }
        private void LingualUserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
        }
        #endregion
        #region grdView

        private void grdView_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // A click outside any data row yields a non-data handle, and SetInputValue then does
            // nothing.
            SetInputValue(grdView.GetRowHandleByMouseEventArgs(e), EnumTextChangingTrigger.ListInput);
        }
        private void grdView_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            Key eKey = e.Key;
            if (eKey == Key.Return)
            {
                // The popup closes on Enter only when the focused row's number was written.
                if (SetInputValue(grdView.FocusedRowHandle, EnumTextChangingTrigger.ListInput) == false)
                {
                    return;
                }

                // ポップアップを閉じる
                ClosePopupControl();
            }
        }
        private void grdView_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Only a left double-click on a data row closes the popup; no value is written here.
            if (e.ChangedButton != MouseButton.Left)
            {
                return;
            }
            if (MlGridView.IsDataRowHandle(grdView.GetRowHandleByMouseEventArgs(e)) == false)
            {
                return;
            }
            // ポップアップを閉じる
            ClosePopupControl();
        }

        private void grdView_RequestSort(EnumSortOrder eOldSortOrder, MlGridColumn oOldSortedColumn, EnumSortOrder eNewSortOrder, MlGridColumn oNewSortedColumn)
        {
            string sMessage;

            // 新規ソート順序で区分
            bool bAscending = true;
            // None leaves the current order and returns without sorting.
            switch (eNewSortOrder)
            {
                case EnumSortOrder.None:
                    return;
                case EnumSortOrder.Ascending:
                    bAscending = true;
                    break;
                case EnumSortOrder.Descending:
                    bAscending = false;
                    break;
            }
            if (oNewSortedColumn == null)
            {
                return;
            }
            // ソート実行
            SortExecute(bAscending, GetSortKey(oNewSortedColumn), out sMessage);
        }

        private void grdView_FocusedRowHandleChanged(object sender, FocusedRowHandleChangedEventArgs e)
        {
            // Ignores focus changes that happen while the control is not loaded.
            if (this.IsLoaded == false)
            {
                return;
            }

            // Every focus move, including moves made by InputKey, writes the focused graphic's
            // number with the ListInput trigger.
            this.SetInputValue(grdView.FocusedRowHandle, EnumTextChangingTrigger.ListInput);

            // 選択したグラフィックを表示する
            this.ShowSelectedIcon();
        }
        #endregion

        private void drpGroup_Updated(object sender, EventArgs e)
        {
            // Re-applies the filter whenever the group combo reports an update.
            this.SetFilter();
        }
        #endregion

        #region 起動関連

        /// <summary>
        /// プロパティ変更通知
        /// </summary>
        /// <param name="e">イベント引数</param>
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            // The base handler runs first, then the changed property is matched by name.
            base.OnPropertyChanged(e);

            // ポップアップの方で何のプロパティ変更か判別する必要は場合はココに追加していく
            if (e.Property.Name == InputKeyProperty.Name)
            {
                // 矢印などの入力があった時
                if (InputKey == null)
                {
                    return;
                }
                this.ChangeSelectedRowByInputKey();
            }
            else if (e.Property.Name == InputValueProperty.Name)
            {
                // InputのValueが変更されました
                this.SetSelectedRowByInputValue();
            }
        }
        #endregion


        /// <summary>
        /// 入力キーボードが変更になったら別コントロールにフォーカスを設定する
        /// </summary>
        /// <remarks>
        /// テキストに入力できるコントロールは未対応
        /// </remarks>
        /// <param name="sender">送信Sender</param>
        /// <param name="e">イベント引数</param>
        private void LingualUserControl_IsKeyboardFocusWithinChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Only changes of IsKeyboardFocusWithin are handled.
            if (e.Property.Name != UIElement.IsKeyboardFocusWithinProperty.Name)
            {
                return;
            }
            bool bOldValue = false;
            bool bNewValue = false;
            // A value that is not a bool counts as false.
            if (e.OldValue is bool)
            {
                bOldValue = (bool)e.OldValue;
            }
            if (e.NewValue is bool)
            {
                bNewValue = (bool)e.NewValue;
            }
            // フォーカスが残ったら別Ｃｔｒｌにフォーカスを設定する
            if (!bOldValue && bNewValue)
            {
                // 不要なフォーカスを抑制
                LibUI.SetFocusByHwnSource(this);
                // Focusing drpGroup is queued on the dispatcher so it runs after the current focus
                // change has finished.
                Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
                {
                    drpGroup.Focus();
                }));
            }
        }

    }
}
