/*
 * Draws a table object on a layout, builds a printable copy of it, and lets the user drag row and
 * column lines or select cells with Ctrl+Shift held. Drawing runs through Show, which picks line
 * and background colours by device type and reverse printing, asks ctlBaseContent to render, and
 * then refreshes the overlays. Editing is a state machine held in EditStatus and IsLineMove. Mouse
 * move and CanLineMove set Ready over a line, a press or Ctrl+Shift sets EditWaiting, and
 * UpdateEditing sets Editing. ExecuteEditing then moves the line or extends the selection, and
 * UpdateEditEnd commits while UpdateEditCancel rolls back, both returning to None. Colour changes
 * on the data reach Data_PropertyChanged, which updates ctlBaseContent and redraws.
 */
using TELRIVIA.MLV5.Common.Design.Data;
using System;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace TELRIVIA.MLV5.Common.Design.UI.View.Shapes
{
    public partial class TableShape : AreaShapeBase
    {
        /// <summary>
        /// SelectedColor is a public static field rather than a constant, so assigning it changes
        /// the value for every TableShape.
        /// </summary>
        public class Const
        {
            public static Color SelectedColor = Colors.Magenta;
        }
        /// <summary>
        /// Which grid line a drag moves. CanLineMove sets it, and UpdateEditing and
        /// GetMovingLinePoint read it. Vertical moves a column line along X, Horizontal a row line
        /// along Y, and None makes GetMovingLinePoint refuse to move anything.
        /// </summary>
        private enum EnumMoveLineMode
        {
            None,
            Vertical,
            Horizontal,
        }

        /// <summary>
        /// None is idle; Ready means the cursor is over a movable line; EditWaiting means a line
        /// was pressed or Ctrl+Shift is held and the first move is awaited; Editing means a drag or
        /// cell selection is running. UpdateEditEnd and UpdateEditCancel both reset it to None.
        /// </summary>
        private enum EnumEditStatus
        {
            None,

            Ready,

            EditWaiting,

            Editing,
        }

        private enum EnumEditMode
        {
            None,
            LineMove,
            UnionOrCombine,
        }

        /// <summary>
        /// Line colour and off colour from the last Show. ShowOverlay paints the reverse overlay
        /// with them, and GetIntersectReverse reports m_oColor.
        /// </summary>
        private Color m_oColor = new Color();
        private Color m_oOffColor = new Color();
        /// <summary>
        /// Reverse state from the previous Show. Show passes the old OR the new value to
        /// ShowOverlay, so back-object overlays are refreshed once more in the call where reverse
        /// turns off.
        /// </summary>
        private bool m_bReverse = false;
        
        /// <summary>
        /// Returned by DeviceType. Show and CheckError read the device type from
        /// m_oViewModel.Settings instead.
        /// </summary>
        private EnumDeviceType m_oDeviceType = EnumDeviceType.TelriviaPrinter;
        
        /// <summary>
        /// True from a press on a Ready line until the edit ends or is cancelled. It separates line
        /// dragging from Ctrl+Shift cell selection in every mouse and key handler.
        /// </summary>
        private bool m_oIsLineMove = false;
        private EnumEditStatus m_oEditStatus = EnumEditStatus.None;

        private EnumMoveLineMode m_eMoveLineMode = EnumMoveLineMode.None;

        /// <summary>
        /// Index of the line under the cursor, written as an out argument by the hit tests in
        /// CanLineMove and passed to MoveLineBegin; -1 when no drag is under way.
        /// </summary>
        private int m_oMovingChildIndex = -1;
        /// <summary>
        /// Pixel bounds from MoveLineBegin within which the dragged line may move. A value of -1
        /// means unknown, and GetMovingLinePoint then returns false.
        /// </summary>
        private double m_nMoveMinLocation = -1;
        private double m_nMoveMaxLocation = -1;

        /// <summary>
        /// Set on MouseEnter and cleared on MouseLeave; KeyDown ignores keys while this is false.
        /// </summary>
        private bool m_bHasCursorOnThisObject = false;

        private static object m_oLockObject = new object();

        /// <summary>
        /// Static, so every TableShape shares these commands; each one has an Executed and a
        /// CanExecute handler further down.
        /// </summary>
        public static RoutedCommand CellChangeCommand = new RoutedCommand();
        public static RoutedCommand CancelCommand = new RoutedCommand();
        public static RoutedCommand ConfirmCommand = new RoutedCommand();
        public static RoutedCommand SplitCommand = new RoutedCommand();
        public static RoutedCommand CombineCommand = new RoutedCommand();

        #region プロパティ
        /// <summary>
        /// ビューモデルを取得
        /// </summary>
        public TableViewModelBase ViewModel
        {
            // Null when DataContext is not a TableViewModelBase; most members dereference it
            // without a check, so it must be set before they run.
            get { return base.DataContext as TableViewModelBase; }
        }

        /// <summary>
        /// オブジェクトが有効かな
        /// </summary>
        public override bool IsEnableObject
        {
            get
            {
                // True in edit mode or when the data can be previewed. When false, Show hides an
                // already drawn shape, GetAreaShapeBrush returns null and ShowOverlay hides the
                // reverse shape.
                return (this.ViewModel.IsEditMode || this.ViewModel.MyData.CanPreview);
            }
        }

        /// <summary>
        /// プリンタ種別プロパティ
        /// </summary>
        public EnumDeviceType DeviceType
        {
            get { return this.m_oDeviceType; }
        }

        /// <summary>
        /// セル統合が可能 or 不可
        /// </summary>
        public bool CanCombine
        {
            get 
            {
                // Asks ctlBaseContent about the current cell selection; CombineCommandCanExecute
                // uses the same test.
                return this.ctlBaseContent.CanSelectedCellCombine(this.ViewModel.MyData);
            }
        }

        /// <summary>
        /// セル分割が可能 or 不可
        /// </summary>
        public bool CanSplit
        {
            get 
            {
                // Same delegation as CanCombine, for splitting; SplitCommandCanExecute uses the
                // same test.
                return this.ctlBaseContent.CanSelectedCellSplit(this.ViewModel.MyData);
            }
        }

        /// <summary>
        /// 編集中 or 未編集
        /// </summary>
        public bool IsEditing
        {
            get
            {
                // Any state other than None counts, so merely hovering a line (Ready) already
                // reports true.
                if (this.EditStatus != EnumEditStatus.None)
                    return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// ライン移動中 or 編集中
        /// </summary>
        private bool IsLineMove
        {
            get { return this.m_oIsLineMove; }
            set { this.m_oIsLineMove = value; }
        }

        /// <summary>
        /// 編集状態
        /// </summary>
        private EnumEditStatus EditStatus
        {
            get { return this.m_oEditStatus; }
            set { this.m_oEditStatus = value; }
        }

        /// <summary>
        /// リモートパネルオブジェクトの操作中か調べる
        /// </summary>
        private bool HasCtrlShiftKey
        {
            // True only while Control and Shift are both held. This chord switches the mouse from
            // line moving to cell selection.
            get
            {
                bool bResult = false;

                // Ctrl a Shiftキーが押されたらオブジェクトを操作中にする
                if (LibUI.HasModifierKeys(ModifierKeys.Control) && LibUI.HasModifierKeys(ModifierKeys.Shift))
                    bResult = true;

                return bResult;
            }
        }
        #endregion
        /// <summary>
        /// 印刷用UIElement作成
        /// </summary>
        /// <param name="oDesignViewModel">レイアウト管理</param>
        /// <param name="bIsSheetRotated">カラー印刷時の表面反転判定</param>
        /// <param name="bIsMirrorRotated">カラー印刷時の鏡像反転判定</param>
        /// <param name="ObjectData">エリアオブジェクト</param>
        /// <param name="oUI">UIElement</param>
        /// <param name="oRelativeShapePlace">頭位置</param>
        public static void GetPrintUIElement(DesignViewModelBase oDesignViewModel, bool bIsSheetRotated, bool bIsMirrorRotated, Data.Table ObjectData, out UIElement oUI, out IntPoint oRelativeShapePlace)
        {
            // The temporary shape is disposed when the using block ends, while the grid returned
            // through oUI keeps canvas1. Place has to come before OnRefresh because Show does
            // nothing until the shape is placed.
            using (TableShape oTable = new TableShape(new TableViewModelBase(ObjectData), oDesignViewModel))
            {
                oTable.Place(new Point(0, 0), ObjectData.AreaShapeRect, ObjectData.Rotation);
                oTable.OnRefresh();

                // 頭位置算出
                oRelativeShapePlace = oTable.GetPrintUIElementPlace(bIsSheetRotated, bIsMirrorRotated);

                //Gridに切り取る（ここではHtmlViewerで印刷に漏れ防止に本来の印刷エリア以上の縦幅・横幅で印刷させるため）
                Grid gridShape = new Grid();
                // The grid takes the shape's size so that the rendered table keeps its dimensions.
                gridShape.Height = oTable.Height;
                gridShape.Width = oTable.Width;
                gridShape.BeginInit();

                //コントロールを中に入れる
                oTable.ShapeContents.Clear();
                // canvas1 is added to the grid only after ShapeContents has been cleared, so the
                // rendered table is carried by the grid.
                gridShape.Children.Add(oTable.canvas1);

                //レイアウトを継承させる
                TransformGroup oLayoutTransform = new TransformGroup();
                // The shape's transforms are wrapped in new groups, so the sheet and mirror flips
                // below are appended without changing the shape's own transforms.
                if (oTable.LayoutTransform != null)
                    oLayoutTransform.Children.Add(oTable.LayoutTransform);
                gridShape.LayoutTransform = oLayoutTransform;

                //レンダーを継承させる
                TransformGroup oRenderTransform = new TransformGroup();
                // TransformGroup children apply in order: first the shape's render transform, then
                // the 180° turn, then the mirror. With both flags set, (x, y) becomes (-x, -y) and
                // then (x, -y), which is a vertical flip about the render origin.
                if (oTable.RenderTransform != null)
                    oRenderTransform.Children.Add(oTable.RenderTransform);

                // 表面反転判定
                if (bIsSheetRotated)
                    oRenderTransform.Children.Add(new RotateTransform(180));
                // 鏡像反転判定
                if (bIsMirrorRotated)
                    oRenderTransform.Children.Add(new ScaleTransform(-1, 1));

                // Every transform child is added before the group is assigned and EndInit is
                // called.
                gridShape.RenderTransform = oRenderTransform;

                gridShape.EndInit();
                // Set inside the using block; the grid stays valid after the shape is disposed.
                oUI = gridShape;
            }
        }

        /// <summary>
        /// 余白オーバーレイ表示更新.
        /// </summary>
        /// <param name="bBack"></param>
        /// <param name="bFrontReverse"></param>
        public override void ShowOverlay(bool bBack, bool bFrontReverse)
        {
            //クリップ設定のクリア
            ctlBaseContent.Clip = null;

            //赤色背景オーバーレイ
            this.HideRedOverlay();
            this.HideRedErrorOverlay();

            //オーバーレイのクリップ取得
            Geometry oOverprintClip;
            Geometry oRedClip;
            Geometry oRedErrorClip;
            Geometry oObjectClip;
            Geometry oAreaClip;
            // The out arguments come back in the order overprint, object, red, red error, area,
            // which differs from the order the locals are declared in.
            GetOverlayClip(out oOverprintClip, out oObjectClip, out oRedClip, out oRedErrorClip, out oAreaClip);

            // Reverse objects get an overlay clipped to the object clip with the colours from the
            // last Show; other objects clip their own content. The clip is cleared at the top so
            // that an old clip does not stay when printing switches to reverse.
            if (ObjectData.PrintColor == EnumPrintColor.Reverse)
            {
                if (IsEnableObject)
                {
                    ShowReverseOverlay(bBack, bFrontReverse, m_oColor, m_oOffColor, oObjectClip);
                }
                else
                {
                    //リバース表示中だったら
                    if (m_oReverseShape != null)
                    {
                        //非表示にする
                        m_oReverseShape.Visibility = Visibility.Hidden;
                    }
                }
            }
            else
            {
                //クリップ設定
                ctlBaseContent.Clip = oOverprintClip;
            }

            //赤色背景オーバーレイ
            if (oRedClip != null)
                this.ShowRedOverlay(oRedClip);
            // Each red overlay is shown only when its clip exists; both were hidden at the top, so
            // a clip that has gone also removes its overlay.
            if (oRedErrorClip != null)
                this.ShowRedErrorOverlay(oRedErrorClip);

            //エディットモード以外かつＣＯ端末の場合様式外を透過印字する
            if (!this.ObjectViewModel.IsEditMode && m_oViewModel.Settings.DeviceType == EnumDeviceType.ColorPrinter)
            {
                // Outside edit mode on a colour printer, the whole shape is clipped to the area
                // clip so nothing outside the form is shown.
                this.Clip = oAreaClip;
            }

            // Back-object and front-reverse overlays are redrawn only when the caller asks for
            // them.
            if (bBack)
                ShowBackObjectsOverlay();

            if (bFrontReverse)
                ShowFrontReverseObjects();
        }

        public override System.Windows.Media.Brush GetAreaShapeBrush()
        {
            // A disabled object contributes no brush; otherwise the brush paints ctlBaseContent's
            // current drawing.
            if (!IsEnableObject) return null;
            return new System.Windows.Media.DrawingBrush(this.DrawGroup);
        }

        public override System.Windows.Media.DrawingGroup DrawGroup
        {
            get { return ctlBaseContent.DrawGroup; }
        }

        /// <summary>
        /// 破棄
        /// </summary>
        public override void Dispose()
        {
            //親を呼ぶ
            base.Dispose();
        }

        /// <summary>
        /// 配置完了時イベント
        /// </summary>
        /// <param name="bCreatingNew"></param>
        protected override void OnPlaced(bool bCreatingNew)
        {
            // Colour notifications are detached while Show runs and attached again afterwards.
            // Removing before adding also keeps a single subscription when OnPlaced runs more than
            // once or after TableShape_Loaded.
            ViewModel.MyData.LineColor.PropertyChanged -= (Data_PropertyChanged);
            ViewModel.MyData.BackGroundColor.PropertyChanged -= (Data_PropertyChanged);

            Show();

            ViewModel.MyData.LineColor.PropertyChanged += (Data_PropertyChanged);
            ViewModel.MyData.BackGroundColor.PropertyChanged += (Data_PropertyChanged);
        }

        public override void OnRefresh()
        {
            // A refresh is a full redraw through Show.
            Show();
        }

        /// <summary>
        /// プリンタが切り替わったときの呼び出されます.
        /// </summary>
        protected override void OnPrinterChanged()
        {
            // Show reads printer-dependent settings, so it runs only when a view model and a
            // printer exist; the base handler runs in either case.
            if (m_oViewModel != null && m_oViewModel.Printer != null)
            {
                Show();
            }
            base.OnPrinterChanged();
        }

        public override bool GetIntersectReverse(IntRect oBaseRect, out IntRect oIntersectRect, out System.Windows.Media.Color oColor)
        {
            // oColor is filled even when false is returned.
            oColor = m_oColor;

            // Only reverse-printed tables report an overlap.
            if (this.ViewModel.MyData.PrintColor != EnumPrintColor.Reverse)
            {
                oIntersectRect = IntRect.Empty;
                return false;
            }

            // If oBaseRect and DotRect do not overlap, the intersection is empty and false is
            // returned.
            oIntersectRect = IntRect.Intersect(oBaseRect, this.DotRect);

            return (!oIntersectRect.IsEmpty);
        }

        /// <summary>
        /// 表示.
        /// </summary>
        private void Show()
        {
            //初期化中なら表示しない
            if (ViewModel.MyData.IsBeginingInit)
            {
                // Nothing is drawn while the data is still being initialised or before placement,
                // because the line locations and the pixel size are not ready yet.
                return;
            }

            //配置が完了していなければ何もしない
            if (!IsPlaced)
                return;

            //正常な状態では表示するように設定する
            this.Visibility = Visibility.Visible;

            // A disabled object that was never drawn returns with no drawing. One that was drawn
            // is hidden, but its drawing is still refreshed below so that GetAreaShapeBrush and
            // the overlays stay current.
            if (!IsEnableObject)
            {
                //印刷対象ではないかつ一度表示したらそのまま
                if (ctlBaseContent.DrawGroup == null)
                    return;

                //"DrawGroup"が割り当てられているなら非表示にする
                this.Visibility = Visibility.Hidden;
            }

            //エラーチェック(Show開始時にエラーが起こっているかどうか)
            bool bHasError = false;
            // Errors are checked only in edit mode; CheckError also sets or clears the tooltip.
            if (ViewModel.IsEditMode)
            {
                bHasError = this.CheckError();
            }

            // 文字色の取得
            Color oLineColor;
            Color oLineOffColor;
            Color oBackGroundColor;
            Color oBackGorundOffColor;
            bool bIsObjectReverse = false;

            // GPの場合
            if (m_oViewModel.Settings.DeviceType == EnumDeviceType.TelriviaPrinter)
            {
                // 印刷色の取得
                GetColor(bHasError, ViewModel.MyData.HasGlobalDataReference, out oLineColor, out oLineOffColor, out oBackGroundColor, out oBackGorundOffColor, out bIsObjectReverse);
            }
            else
            {
                //変数参照可能でもエラーでも印刷色で表示する。
                bIsObjectReverse = false;
                // On devices other than the printer type, the print colours are used as they are,
                // even with errors or references. The attribute from GetObjectAttribute only
                // changes how the shape looks, through DisplayColorObjectStatus.
                EnumAttributeType eAttr = GetObjectAttribute(bHasError, ViewModel.MyData.HasGlobalInfoReference);

                // そのままの色
                oLineColor = ViewModel.MyData.LineColor.PrintColor;
                oBackGroundColor = ViewModel.MyData.LineColor.PrintColor;
                oLineOffColor = ViewModel.MyData.BackGroundColor.PrintColor;
                oBackGorundOffColor = ViewModel.MyData.BackGroundColor.PrintColor;

                //見た目をカラー印刷の属性に合わせて変更する
                DisplayColorObjectStatus(eAttr, false, false);
            }

            // Kept for ShowOverlay and GetIntersectReverse, which run outside Show.
            m_oColor = oLineColor;
            m_oOffColor = oLineOffColor;

            // 一時的に移動セルによる縦計算は行わない
            if (!this.ViewModel.MyData.HasVerticalLocation)
            {
                // Vertical locations are computed only when the data holds none; existing
                // locations are kept as they are.
                this.ViewModel.MyData.CalcVerticalLocation();
            }

            // 一時的に移動セルによる横計算は行わない
            if (!this.ViewModel.MyData.HasHorizontalLocation)
            {
                // Same rule as above for horizontal locations.
                this.ViewModel.MyData.CalcHorizontalLocation();
            }

            //反転フィルタを適用する場合
            Color oLineOnColor;
            Color oBackOnColor;
            // For reverse printing, ctlBaseContent is hidden because the reverse overlay shows the
            // table. Its background is the line colour, and its lines use the off colour in edit
            // mode or black otherwise. For normal printing, any reverse shape is removed, lines
            // use the line colour and the background uses the off colour.
            if (ViewModel.ObjectData.PrintColor == EnumPrintColor.Reverse)
            {
                ctlBaseContent.Visibility = Visibility.Hidden;
                oBackOnColor = oLineColor;
                if (ViewModel.IsEditMode)
                    oLineOnColor = oLineOffColor;
                else
                    oLineOnColor = Colors.Black;
            }
            else
            {
                ctlBaseContent.Visibility = Visibility.Visible;

                //反転は不要なので消す
                if (m_oReverseShape != null)
                {
                    ShapeContents.Remove(m_oReverseShape);
                    m_oReverseShape = null;
                }
                oLineOnColor = oLineColor;
                oBackOnColor = oLineOffColor;
            }

            // テーブルオブジェクトの更新
            ctlBaseContent.Show(this, this.PixelSize, ViewModel.MyData, oLineOnColor, oBackOnColor);

            //描画要素にオーバーレイを表示する
            this.ShowOverlay(bIsObjectReverse || m_bReverse, true);
            // Stored only after ShowOverlay, so that call still sees the old value. Example: last
            // Show was reverse and this one is not, so ShowOverlay(true, true) runs once,
            // m_bReverse becomes false, and the next Show passes false.
            m_bReverse = bIsObjectReverse;

            // The canvas is sized to the pixel size and pinned top-left, so the drawing lines up
            // with the shape's origin.
            canvas1.Width = this.PixelWidth;
            canvas1.Height = this.PixelHeight;
            canvas1.VerticalAlignment = VerticalAlignment.Top;
            canvas1.HorizontalAlignment = HorizontalAlignment.Left;
        }

        /// <summary>
        /// チェックエラー
        /// </summary>
        /// <returns>エラーが検出されていることを通知</returns>
        private bool CheckError()
        {
            // Each failed check adds its message. With no messages the tooltip is cleared and
            // false is returned; otherwise the tooltip is built from the list's string form and
            // true is returned.
            UniqueList<string> esErrString = new UniqueList<string>();

            string sErrString;

            // 印刷可能エリア内にオブジェクトがあるか
            if (!this.CheckRectInPrintArea(out sErrString))
                esErrString.AddItem(sErrString);

            //変数指定の色エラー
            if (m_oViewModel.Settings.DeviceType == EnumDeviceType.ColorPrinter)
            {
                // The colour-variable check applies only to the ColorPrinter device type.
                if (!this.ViewModel.CheckColorVariable(out sErrString))
                    esErrString.AddItem(sErrString);
            }

            //印刷条件チェック
            if (!this.ViewModel.CheckPrintCondition(out sErrString))
                esErrString.AddItem(sErrString);

            // エラー項目が無かった場合
            if (esErrString.Count <= 0)
            {
                this.ViewModel.ToolTip = null;
                return false;
            }

            this.ViewModel.ToolTip = CreateErrorTip(esErrString.ToString());

            return true;
        }

        /// <summary>
        /// 枠が線移動可能かどうかの確認
        /// </summary>
        /// <param name="oMousePoint">マウスの位置情報</param>
        /// <returns></returns>
        private bool CanLineMove(Point oMousePoint)
        {
            // The column-line test runs first, so where a column line crosses a row line the
            // column line wins. Each hit test overwrites m_oMovingChildIndex. Status, mode and
            // cursor change only when the cursor is different, so steady hovering does not reset
            // them on every move.
            bool bRet = false;

            // 列線・行線上にマウスがあるか判定する
            if (ctlBaseContent.CanMoveVerticalLine(oMousePoint, ViewModel.MyData, out m_oMovingChildIndex))
            {
                System.Windows.Input.Cursor eCursor = GetMoveVerticalLineCursor();
                if (this.Cursor != eCursor)
                {
                    this.EditStatus = EnumEditStatus.Ready;
                    this.m_eMoveLineMode = EnumMoveLineMode.Vertical;
                    this.Cursor = eCursor;
                }
            }
            else if (ctlBaseContent.CanMoveHorizontalLine(oMousePoint, ViewModel.MyData, out m_oMovingChildIndex))
            {
                System.Windows.Input.Cursor eCursor = GetMoveHorizontalLineCursor();
                if (this.Cursor != eCursor)
                {
                    this.EditStatus = EnumEditStatus.Ready;
                    this.m_eMoveLineMode = EnumMoveLineMode.Horizontal;
                    this.Cursor = eCursor;
                }
            }
            else
            {
                //編集モードで前回の編集場所が列線でなければ編集を終了する
                this.UpdateEditEnd();
            }

            return bRet;
        }

        /// <summary>
        /// 縦移動用カーソルを返却する
        /// </summary>
        /// <returns></returns>
        private System.Windows.Input.Cursor GetMoveVerticalLineCursor()
        {
            System.Windows.Input.Cursor cursor = null;

            // At 90° or 270° the table is turned, so a column line runs across the screen and is
            // dragged up and down; the cursor is chosen to match that on-screen direction.
            TELRIVIA.MLV5.Common.Design.EnumRotation enumRotation = this.ViewModel.MyData.Rotation;
            if (enumRotation == TELRIVIA.MLV5.Common.Design.EnumRotation.Rotation90 || enumRotation == TELRIVIA.MLV5.Common.Design.EnumRotation.Rotation270)
            {
                cursor = System.Windows.Input.Cursors.SizeNS;
            }
            else
            {
                cursor = System.Windows.Input.Cursors.SizeWE;
            }

            return cursor;
        }

        /// <summary>
        /// 横移動用カーソルを返却する
        /// </summary>
        /// <returns></returns>
        private System.Windows.Input.Cursor GetMoveHorizontalLineCursor()
        {
            System.Windows.Input.Cursor cursor = null;

            TELRIVIA.MLV5.Common.Design.EnumRotation enumRotation = this.ViewModel.MyData.Rotation;
            // Mirror of GetMoveVerticalLineCursor: a row line on a turned table is dragged left
            // and right.
            if (enumRotation == TELRIVIA.MLV5.Common.Design.EnumRotation.Rotation90 || enumRotation == TELRIVIA.MLV5.Common.Design.EnumRotation.Rotation270)
            {
                cursor = System.Windows.Input.Cursors.SizeWE;
            }
            else
            {
                cursor = System.Windows.Input.Cursors.SizeNS;
            }

            return cursor;
        }

        /// <summary>
        /// 編集中
        /// </summary>
        /// <param name="oMousePoint">編集中の位置情報</param>
        /// <returns></returns>
        private bool ExecuteEditing(Point oMousePoint)
        {
            bool bRet = false;

            // Nothing happens once the left button is up; the drag itself is ended by
            // PreviewMouseUp.
            if (System.Windows.Input.Mouse.LeftButton == System.Windows.Input.MouseButtonState.Released)
                return bRet;

            // ライン移動中なら
            if (IsLineMove)
            {
                Point oSetPoint;

                // The pointer is first clamped by GetMovingLinePoint. The line is then moved in
                // ctlBaseContent and the table is redrawn at once, so the drag shows live.
                if (this.GetMovingLinePoint(oMousePoint, out oSetPoint))
                {
                    this.ctlBaseContent.MoveLine(oSetPoint, this.PixelSize);
                    Show();
                }
            }
            else
            {
                // Without a line drag, Ctrl+Shift movement extends the cell selection started by
                // BeginSelectCell.
                if (this.HasCtrlShiftKey)
                {
                    ctlBaseContent.SelectCell(oMousePoint);
                }
            }

            // 移動中の要素の再描画
            ctlBaseContent.InvalidateVisual();

            return bRet;
        }

        /// <summary>
        /// 編集終了
        /// </summary>
        private void UpdateEditEnd()
        {
            // For a line move, MoveCommit applies the new position and UndoCommit closes the undo
            // step opened by UndoStandby in UpdateEditing. The finally block resets state, mouse
            // capture and cursor even when the commit throws.
            try
            {
                 //ライン移動中なら
                if (IsLineMove)
                {
                    // ライン移動確定処理
                    ctlBaseContent.MoveCommit(this, this.m_oViewModel.Dpm);
                    //移動の取り消しの記憶
                    this.ViewModel.UndoCommit();
                    m_oMovingChildIndex = -1;
                    m_nMoveMinLocation = -1;
                    m_nMoveMaxLocation = -1;

                    Show();
                }
            }
            finally
            {
                EditStatus = EnumEditStatus.None;
                IsLineMove = false;
                if (this.IsMouseCaptured)
                    this.ReleaseMouseCapture();
                m_eMoveLineMode = EnumMoveLineMode.None;
                this.InvalidateVisual();
                this.Cursor = null;
            }
        }

        /// <summary>
        /// 編集取り消し
        /// </summary>
        private void UpdateEditCancel()
        {
            // Cancelling rolls the line back with MoveRollBack and records no undo step; the reset
            // in finally matches UpdateEditEnd.
            try 
            {
                if (IsLineMove)
                {
                    this.ctlBaseContent.MoveRollBack();
                    m_oMovingChildIndex = -1;
                }
            }
            finally
            {
                EditStatus = EnumEditStatus.None;
                IsLineMove = false;
                if (this.IsMouseCaptured)
                    this.ReleaseMouseCapture();
                m_eMoveLineMode = EnumMoveLineMode.None;
                this.ctlBaseContent.InvalidateVisual();
                this.Cursor = null;
            }
        }

        /// <summary>
        /// 編集更新
        /// </summary>
        /// <param name="oMousePoint">マウスの座標</param>
        /// <returns></returns>
        private bool UpdateEditing(Point oMousePoint)
        {
            // 編集待機中なら
            bool bIsSuccess = false;
            // Moves EditWaiting to Editing. For a line, UndoStandby runs before MoveLineBegin so
            // the undo step captures the state before the move. The bounds are stored only when
            // MoveLineBegin succeeds; otherwise GetMovingLinePoint keeps rejecting while the
            // bounds are -1.
            try
            {
                // ライン移動なら
                if (IsLineMove)
                {
                    // 編集中に変更
                    EditStatus = EnumEditStatus.Editing;

                    //編集可能か調べる
                    //横線移動でなければスキップ
                    bool bIsHorizontal = false;
                    if (m_eMoveLineMode == EnumMoveLineMode.Horizontal)
                        bIsHorizontal = true;

                    //移動の一時記録
                    this.ViewModel.UndoStandby();

                    //線移動開始
                    double nMinLocation;
                    double nMaxLocation;
                    if (this.ctlBaseContent.MoveLineBegin(this, m_oMovingChildIndex, bIsHorizontal, this.m_oViewModel.Dpm, out nMinLocation, out nMaxLocation))
                    {
                        m_nMoveMinLocation = nMinLocation;
                        m_nMoveMaxLocation = nMaxLocation;
                    }

                    // A line drag counts as started even when MoveLineBegin fails; the line then
                    // stays put until the button is released.
                    bIsSuccess = true;
                }
                else
                {
                    // ctrl + shift が押されたらリモートパネルの内容を変更出来るようにする
                    if (this.HasCtrlShiftKey)
                    {
                        // 左クリックが押されてなければ何もしない
                        if (System.Windows.Input.Mouse.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
                        {
                            // セルの選択処理
                            if (this.ctlBaseContent.BeginSelectCell(oMousePoint))
                            {
                                // 編集中に状態を変更する
                                EditStatus = EnumEditStatus.Editing;
                                bIsSuccess = true;
                            }
                            else
                            {
                                UpdateEditEnd();
                            }
                        }
                        else
                        {
                            // Ctrl+Shift with no button pressed succeeds but stays in EditWaiting,
                            // so the next move tries again.
                            bIsSuccess = true;
                        }
                    }
                }
            }
            finally
            {
                // Any path that did not succeed, including no line drag and no Ctrl+Shift, ends
                // the edit here.
                if (!bIsSuccess)
                {
                    UpdateEditEnd();
                    bIsSuccess = false;
                }
                this.ctlBaseContent.InvalidateVisual();
            }

            return bIsSuccess;
        }

        /// <summary>
        /// 線移動時の移動位置を取得
        /// </summary>
        /// <param name="oCurrentPoint"></param>
        /// <param name="oMovePoint"></param>
        /// <returns></returns>
        private bool GetMovingLinePoint(Point oCurrentPoint, out Point oMovePoint)
        {
            // Keeps both edges of the dragged line inside [min, max]. Example: min 10, max 90,
            // half thickness 2. A pointer at 50 stays 50 because 48 ≥ 10 and 52 ≤ 90; at 5 it
            // becomes 12; at 95 it becomes 88. Only the moving axis is set, and the other axis is
            // 0.
            bool bRet = false;

            oMovePoint = new Point();

            //移動可能なライン移動可能エリアがない場合に返却
            if (m_nMoveMinLocation < 0 || m_nMoveMaxLocation < 0)
            {
                return bRet;
            }

            // 横線移動か？
            if (m_eMoveLineMode == EnumMoveLineMode.Horizontal)
            {
                //横線移動
                //線の太さを取得
                double nPixcelHalfThickness = this.GetPixelY(this.ViewModel.MyData.HorizontalLineThickness / 2);

                //移動不可能な場所にマウスがあるかどうかを確認します
                if ((m_nMoveMinLocation <= (oCurrentPoint.Y - nPixcelHalfThickness)) && (((oCurrentPoint.Y) + nPixcelHalfThickness) <= m_nMoveMaxLocation))
                {
                    oMovePoint.X = 0;
                    oMovePoint.Y = oCurrentPoint.Y;
                    bRet = true;
                }
                else if (oCurrentPoint.Y - nPixcelHalfThickness < m_nMoveMinLocation)
                {
                    oMovePoint.X = 0;
                    oMovePoint.Y = m_nMoveMinLocation + nPixcelHalfThickness;
                    bRet = true;
                }
                else if (oCurrentPoint.Y + nPixcelHalfThickness > m_nMoveMaxLocation)
                {
                    oMovePoint.X = 0;
                    oMovePoint.Y = m_nMoveMaxLocation - nPixcelHalfThickness;
                    bRet = true;
                }

            }
            // 列線移動の場合
            else if (m_eMoveLineMode == EnumMoveLineMode.Vertical)
            {
                //線の太さを取得
                double nPixcelHalfThickness = this.GetPixelX(this.ViewModel.MyData.VerticalLineThickness / 2);

                //移動不可能な場所にマウスがあるかどうかを確認します
                if ((m_nMoveMinLocation <= (oCurrentPoint.X - nPixcelHalfThickness)) && ((oCurrentPoint.X + nPixcelHalfThickness) <= m_nMoveMaxLocation))
                {
                    oMovePoint.X = (oCurrentPoint.X);
                    oMovePoint.Y = 0;
                    bRet = true;
                }
                else if (oCurrentPoint.X - nPixcelHalfThickness < m_nMoveMinLocation)
                {
                    oMovePoint.X = m_nMoveMinLocation + nPixcelHalfThickness;
                    oMovePoint.Y = 0;
                    bRet = true;
                }
                else if (oCurrentPoint.X + nPixcelHalfThickness > m_nMoveMaxLocation)
                {
                    oMovePoint.X = m_nMoveMaxLocation - nPixcelHalfThickness;
                    oMovePoint.Y = 0;
                    bRet = true;
                }

            }

            return bRet;
        }
        /// <summary>
        /// 確定キーを押したとき
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ConfirmCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Confirm commits the drag just as releasing the mouse does.
            this.UpdateEditEnd();
            e.Handled = true;
        }

        /// <summary>
        /// 確定ボタンが有効かどうかを返却
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ConfirmCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            //編集中&&ラインがクリックされている
            if (EditStatus == EnumEditStatus.Editing && IsLineMove)
                e.CanExecute = true;
        }

        /// <summary>
        /// 取り消しキーを押したとき
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CancelCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Cancel rolls the line back instead of committing it.
            this.UpdateEditCancel();
            e.Handled = true;
        }

        /// <summary>
        /// キャンセルが有効かどうかを返却
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CancelCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            //編集中&&ラインがクリックされている
            if (EditStatus == EnumEditStatus.Editing && IsLineMove)
                e.CanExecute = true;
        }

        /// <summary>
        /// ライン移動
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CellChangeCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Same flow as AreaShapeBase_MouseMove without the hover test; both checks run in
            // order, so one call can go from EditWaiting to Editing and move at once.
            Point oMousePoint = System.Windows.Input.Mouse.GetPosition(this);

            // 編集待機中なら
            if (EditStatus == EnumEditStatus.EditWaiting)
            {
                this.UpdateEditing(oMousePoint);
            }

            // 編集中なら
            if (EditStatus == EnumEditStatus.Editing)
            {
                this.ExecuteEditing(oMousePoint);
            }

            e.Handled = true;
        }

        /// <summary>
        /// ライン移動が有効かどうかを返却
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CellChangeCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        /// <summary>
        /// セル分割実行
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SplitCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            //移動の一時記録
            this.ViewModel.UndoStandby();

            //セル分割
            ctlBaseContent.SplitCell(this.ViewModel.MyData);

            // セル編集の再描画
            ctlBaseContent.InvalidateVisual();

            //移動の取り消しの記録
            this.ViewModel.UndoCommit();
        }

        /// <summary>
        /// セル分割が有効かどうかを返却
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SplitCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Disabled unless the current cell selection can be split.
            e.CanExecute = ctlBaseContent.CanSelectedCellSplit(this.ViewModel.MyData);
        }

        /// <summary>
        /// セル統合実行
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CombineCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            //移動の一時記録
            this.ViewModel.UndoStandby();
            
            //セル統合
            ctlBaseContent.CombineCell(this.ViewModel.MyData);

            // セル編集の再描画
            ctlBaseContent.InvalidateVisual();

            //移動の取り消しの記録
            this.ViewModel.UndoCommit();
        }

        /// <summary>
        /// セル統合が有効かどうかを返却
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CombineCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Disabled unless the current cell selection can be combined.
            e.CanExecute = ctlBaseContent.CanSelectedCellCombine(this.ViewModel.MyData);
        }

        #region ウィンドウ events
        #region UserControl events
        private void TableShape_Loaded(object sender, RoutedEventArgs e)
        {
            // Removing the handler before adding it keeps a single subscription, since OnPlaced
            // subscribes the same handler.
            ViewModel.MyData.LineColor.PropertyChanged -= (Data_PropertyChanged);
            ViewModel.MyData.BackGroundColor.PropertyChanged -= (Data_PropertyChanged);

            this.ViewModel.MyData.LineColor.PropertyChanged += (Data_PropertyChanged);
            this.ViewModel.MyData.BackGroundColor.PropertyChanged += (Data_PropertyChanged);
        }

        private void TableShape_Unloaded(object sender, RoutedEventArgs e)
        {
            // Detaching on unload stops the colour objects from holding this shape through their
            // event lists.
            ViewModel.MyData.LineColor.PropertyChanged -= (Data_PropertyChanged);
            ViewModel.MyData.BackGroundColor.PropertyChanged -= (Data_PropertyChanged);
        }
        /// <summary>
        /// データクラスのプロパティ値が変更されたとき
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void Data_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            //親処理
            base.Data_PropertyChanged(sender, e);

            // These two property names only return after the base handler, with no redraw. nameof
            // yields only the final name, so any property with that name matches.
            switch (e.PropertyName)
            {
                case nameof(ViewModel.MyData.CanMouseOperation):
                case nameof(ViewModel.MyData.TypeString):
                    return;
                default:
                    break;
            }

            //選択枠が表示されていることを試行
            if (m_oSelectedAdorner != null)
            {
                //　枠オブジェクトのシートから配置エリアまでのサイズ
                //hvlineを実装しないので、縦線太さと横太さだけを代入
                int iSheetToPlaceX = ViewModel.MyData.GetRightLocation(1) - (ViewModel.MyData.VerticalLineThickness / 2);
                int iSheetToPlaceY = ViewModel.MyData.GetBottomLocation(1) - (ViewModel.MyData.HorizontalLineThickness / 2);
                //枠オブジェクトの幅を取得
                int iWidth = ViewModel.MyData.WidthMinValue;
                int iHeight = ViewModel.MyData.HeightMinValue;

                //マウスがリサイズ可能な矩形領域（DBサイズ）を設定
                m_oSelectedAdorner.ResizeMinRect = new Rect(
                    GetPixelX(iSheetToPlaceX),
                    GetPixelY(iSheetToPlaceY),
                    GetPixelX(iWidth),
                    GetPixelY(iHeight));
            }
            // ctlBaseContent gets the new data before Show, so the redraw uses it.
            ctlBaseContent.UpdateData(this.ViewModel.MyData);

            //枠オブジェクトを再表示
            Show();
        }
        #endregion

        /// <summary>
        /// 枠を左クリックしたとき
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AreaShapeBase_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Any open context menu is closed and cleared on each press.
            if (this.ContextMenu != null)
            {
                this.ContextMenu.IsOpen = false;
                this.ContextMenu = null;
            }

            var menu = DevExpress.Xpf.Bars.BarManager.GetDXContextMenu(this);

            // An unfocused shape takes focus only if it is selected; otherwise the press is
            // ignored.
            if (!this.IsFocused)
            {
                if (this.m_oViewModel.SelectedObjects.Contains(this.ObjectData))
                    this.Focus();
                else
                    return;
            }

            // With Ctrl+Shift held, the press is left for the key-driven cell selection.
            if (!HasCtrlShiftKey)
            {
                //未編集ならば、列線移動可否かを判定し、編集待機状態にする
                if (EditStatus == EnumEditStatus.Ready)
                {
                    //枠線選択前の選択セルをクリアする
                    this.ctlBaseContent.ClearSelectedCell();
                    this.ctlBaseContent.InvalidateVisual();

                    // Pressing on a Ready line starts a line drag. The mouse is captured so moves
                    // and the release still arrive when the pointer leaves the shape, and the
                    // event is marked handled so it goes no further.
                    EditStatus = EnumEditStatus.EditWaiting;
                    IsLineMove = true;

                    if (!this.IsMouseCaptured)
                        this.CaptureMouse();

                    e.Handled = true;
                    return;
                }
                else if (e.RightButton != MouseButtonState.Pressed)
                {
                    //枠線選択前の選択セルをクリアする
                    this.ctlBaseContent.ClearSelectedCell();

                    // Any other press except a right-click ends the current edit; a right-click
                    // leaves it for the context menu.
                    this.UpdateEditEnd();
                }
            }
        }

        /// <summary>
        /// Only a selected table reacts. EditWaiting moves to Editing, Editing carries out the drag
        /// or selection, and otherwise, without Ctrl+Shift, hover detection updates the cursor and
        /// the Ready state.
        /// </summary>
        private void AreaShapeBase_MouseMove(object sender, MouseEventArgs e)
        {
            //選択中でなければ何もしない
            if (!m_oViewModel.SelectedObjects.Contains(ViewModel.MyData))
                return;

            Point oMousePoint = System.Windows.Input.Mouse.GetPosition(this);

            // 編集待機中なら
            if (EditStatus == EnumEditStatus.EditWaiting)
            {
                this.UpdateEditing(oMousePoint);
            }

            // 編集中なら
            if (EditStatus == EnumEditStatus.Editing)
            {
                this.ExecuteEditing(oMousePoint);
            }
            else if (!this.HasCtrlShiftKey)
            {
                //列線移動可否を判定する
                this.CanLineMove(oMousePoint);
            }
        }

        private void AreaShapeBase_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            //ライン移動なら
            if (IsLineMove)
            {
                // Releasing the button commits a line drag and marks the event handled.
                UpdateEditEnd();
                e.Handled = true;
            }
        }

        private void AreaShapeBase_MouseEnter(object sender, MouseEventArgs e)
        {
            m_bHasCursorOnThisObject = true;
        }

        private void TableShape_MouseLeave(object sender, MouseEventArgs e)
        {
            m_bHasCursorOnThisObject = false;

            //編集中も終了しない
            if (EditStatus != EnumEditStatus.Editing)
            {
                // Leaving the shape cancels a Ready or waiting state, but a running drag or
                // selection goes on.
                this.UpdateEditCancel();
            }
        }
                
        private void AreaShapeBase_KeyDown(object sender, KeyEventArgs e)
        {
            //カーソル位置にオブジェクトが來ていない場合は終了
            if (!m_bHasCursorOnThisObject)
                return;

            // Keys count only while the pointer is over the shape, and only for a selected shape,
            // which takes focus.
            if (!this.IsFocused)
            {
                if (this.m_oViewModel.SelectedObjects.Contains(this.ObjectData))
                    this.Focus();
                else
                    return;
            }

            //ctrl + shift キーを押した場合
            if (this.HasCtrlShiftKey)
            {
                // Ctrl+Shift shows the up-arrow cursor and enters EditWaiting for cell selection,
                // unless a line drag is running.
                this.Cursor = Cursors.UpArrow;

                // リモートパネルオブジェクトの操作中にする
                if (!IsLineMove)
                {
                    EditStatus = EnumEditStatus.EditWaiting;
                    e.Handled = true;
                }
            }
        }

        private void AreaShapeBase_KeyUp(object sender, KeyEventArgs e)
        {
            //全てのキーボードを離す場合
            if (!this.HasCtrlShiftKey)
            {
                // Fires on any key release once Ctrl and Shift are no longer both held. It commits
                // the cell selection, then ends the edit.
                ctlBaseContent.CommitSelectCell(this);

                // セル編集の再描画
                ctlBaseContent.InvalidateVisual();

                this.UpdateEditEnd();
                e.Handled = true;
            }
        }

        #endregion

        /// <summary>
        /// 選択オブジェクトコレクションのコレクションが変更されたとき
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SelectedObjects_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Remove, Replace and Reset are the actions that can drop this object from the
            // selection. When it is gone, its cell selection is cleared and any edit is ended; Add
            // and Move are ignored.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Remove:
                case NotifyCollectionChangedAction.Replace:
                case NotifyCollectionChangedAction.Reset:
                    if (!m_oViewModel.SelectedObjects.Contains(ObjectData))
                    {
                        ctlBaseContent.ClearSelectedCell();
                        ctlBaseContent.InvalidateVisual();

                        UpdateEditEnd();
                    }
                    break;
            }
        }
    }
}
