using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using DevExpress.Xpf.Grid;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.InputSetting.UI.ViewControls;
using UndoSelectedInfo = TELRIVIA.MLV5.Common.Input.ManagerBase.UndoSelectedInfo;

namespace TELRIVIA.MLV5.Common.InputSetting.UI.View
{
    using Input = TELRIVIA.MLV5.Common.Input.Data.Input;

    /// <summary>
    /// 入力画面の設定ビュー。
    /// The upper part is the header area: a canvas holding one or more controls per header
    /// object (an input gets its name, its input box and, when shown, its edit display). The lower
    /// part is the row area: a grid with a column per row input. The view follows the input
    /// objects of the open file (Manager.InputSetting), keeps the selection as a set of controls,
    /// and hands every edit it starts with the mouse (add, move, resize, drop) to the input setting
    /// manager, which records the undo step and changes the objects; the controls then follow the
    /// objects' property changes.
    /// </summary>
    public partial class InputView : UserControl
    {
        /// <summary>ドラッグと見なす移動量（画面のピクセル）</summary>
        private const double DragThreshold = 3.0;

        private ArrayOfInputObject m_oInputObjects;
        private readonly Dictionary<InputObject, List<UIElement>> m_oHeaderControls = new Dictionary<InputObject, List<UIElement>>();
        private readonly Dictionary<InputObject, ColumnInputControl> m_oColumnControls = new Dictionary<InputObject, ColumnInputControl>();
        private readonly List<UIElement> m_oSelectedHeaderControls = new List<UIElement>();
        private readonly List<GridColumn> m_oSelectedColumnControls = new List<GridColumn>();

        private Point? m_oDownPoint;
        private bool m_bIsDragging;
        private bool m_bIsBand;

        public InputView()
        {
            InitializeComponent();
            this.Loaded += (s, e) => this.Synchronize();
            this.Unloaded += (s, e) => this.Detach();
        }

        #region Properties

        /// <summary>選択処理を行うか（一括更新中は false）</summary>
        public bool CanSelectProcess { get; set; } = true;

        /// <summary>ヘッダーエリアにドロップされたファイル（ドロップ処理中だけ設定される）</summary>
        public string DragFileName { get; private set; } = string.Empty;

        /// <summary>ステータスバーに表示中のオブジェクト</summary>
        public InputObject StatusBarObject { get; private set; }

        private static ManagerBase Owner
        {
            get { return Manager.InputSetting; }
        }

        /// <summary>表示倍率</summary>
        private double Scale
        {
            get
            {
                ManagerBase oOwner = Owner;
                return (oOwner == null || oOwner.ZoomRatio <= 0) ? 1.0 : oOwner.ZoomRatio / 100.0;
            }
        }

        #endregion

        #region Synchronization with the input objects

        /// <summary>
        /// 開いているファイルの入力項目に合わせて、コントロールを作り直す（同じ一覧なら何もしない）。
        /// </summary>
        private void Synchronize()
        {
            ManagerBase oOwner = Owner;
            InputSettings oSettings = oOwner == null ? null : oOwner.GetInputSettings();
            ArrayOfInputObject oObjects = oSettings == null ? null : oSettings.InputObjects;
            if (ReferenceEquals(oObjects, m_oInputObjects))
            {
                this.UpdateCanvas(oSettings);
                return;
            }
            this.Detach();
            m_oInputObjects = oObjects;
            if (m_oInputObjects == null)
            {
                return;
            }
            m_oInputObjects.CollectionChanged += this.InputObjects_CollectionChanged;
            foreach (InputObject oObject in m_oInputObjects)
            {
                this.AddControls(oObject);
            }
            this.UpdateCanvas(oSettings);
            TELRIVIA.MLV5.Common.InputSetting.Library.RowAreaSort(this.grdCtrl);
        }

        private void Detach()
        {
            if (m_oInputObjects != null)
            {
                m_oInputObjects.CollectionChanged -= this.InputObjects_CollectionChanged;
            }
            foreach (InputObject oObject in m_oHeaderControls.Keys.Concat(m_oColumnControls.Keys).Distinct().ToList())
            {
                this.RemoveControls(oObject);
            }
            m_oSelectedHeaderControls.Clear();
            m_oSelectedColumnControls.Clear();
            m_oInputObjects = null;
            this.StatusBarObject = null;
        }

        private void InputObjects_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                foreach (InputObject oObject in m_oHeaderControls.Keys.Concat(m_oColumnControls.Keys).Distinct().ToList())
                {
                    this.RemoveControls(oObject);
                }
                foreach (InputObject oObject in m_oInputObjects)
                {
                    this.AddControls(oObject);
                }
            }
            else
            {
                if (e.OldItems != null)
                {
                    foreach (InputObject oObject in e.OldItems.OfType<InputObject>())
                    {
                        this.RemoveControls(oObject);
                    }
                }
                if (e.NewItems != null)
                {
                    foreach (InputObject oObject in e.NewItems.OfType<InputObject>())
                    {
                        this.AddControls(oObject);
                    }
                }
            }
            TELRIVIA.MLV5.Common.InputSetting.Library.RowAreaSort(this.grdCtrl);
        }

        /// <summary>キャンバスの大きさと表示倍率</summary>
        private void UpdateCanvas(InputSettings oSettings)
        {
            if (oSettings != null && oSettings.DisplaySettings != null)
            {
                this.cnvHead.Width = Math.Max(oSettings.DisplaySettings.CanvasW, 0.0);
                this.cnvHead.Height = Math.Max(oSettings.DisplaySettings.CanvasH, 0.0);
            }
            double nScale = this.Scale;
            this.cnvHead.LayoutTransform = new ScaleTransform(nScale, nScale);
        }

        /// <summary>オブジェクトのコントロールを作る（ヘッダーはキャンバスに、行項目はグリッドの列に）</summary>
        private void AddControls(InputObject oObject)
        {
            if (oObject == null || m_oHeaderControls.ContainsKey(oObject) || m_oColumnControls.ContainsKey(oObject))
            {
                return;
            }
            if (oObject.IsRow && oObject is Input)
            {
                ColumnInputControl oColumn = new ColumnInputControl(this.grdCtrl, oObject, this.Scale);
                this.grdCtrl.Columns.Add(oColumn);
                m_oColumnControls.Add(oObject, oColumn);
            }
            else
            {
                List<UIElement> oControls = CreateHeaderControls(this.cnvHead, oObject);
                foreach (UIElement oControl in oControls)
                {
                    this.cnvHead.Children.Add(oControl);
                }
                m_oHeaderControls.Add(oObject, oControls);
                this.PlaceHeaderControls(oObject);
            }
            oObject.PropertyChanged += this.InputObject_PropertyChanged;
        }

        private void RemoveControls(InputObject oObject)
        {
            oObject.PropertyChanged -= this.InputObject_PropertyChanged;
            List<UIElement> oControls;
            if (m_oHeaderControls.TryGetValue(oObject, out oControls))
            {
                foreach (UIElement oControl in oControls)
                {
                    m_oSelectedHeaderControls.Remove(oControl);
                    this.cnvHead.Children.Remove(oControl);
                    (oControl as IInputViewControl)?.Dispose();
                }
                m_oHeaderControls.Remove(oObject);
            }
            ColumnInputControl oColumn;
            if (m_oColumnControls.TryGetValue(oObject, out oColumn))
            {
                m_oSelectedColumnControls.Remove(oColumn);
                this.grdCtrl.Columns.Remove(oColumn);
                oColumn.Dispose();
                m_oColumnControls.Remove(oObject);
            }
            if (ReferenceEquals(this.StatusBarObject, oObject))
            {
                this.StatusBarObject = null;
            }
        }

        /// <summary>種類ごとのヘッダーのコントロール</summary>
        private static List<UIElement> CreateHeaderControls(Canvas oCanvas, InputObject oObject)
        {
            List<UIElement> oControls = new List<UIElement>();
            switch (oObject.InputObjectType)
            {
                case EnumInputObjectType.Input:
                    oControls.Add(new HeaderInputNameControl(oCanvas, oObject));
                    oControls.Add(new HeaderInputControl(oCanvas, oObject));
                    oControls.Add(new HeaderInputEditControl(oCanvas, oObject));
                    break;
                case EnumInputObjectType.Text:
                    oControls.Add(new HeaderTextControl(oCanvas, oObject));
                    break;
                case EnumInputObjectType.Image:
                    oControls.Add(new HeaderImageControl(oCanvas, oObject));
                    break;
                case EnumInputObjectType.Button:
                    oControls.Add(new HeaderButtonControl(oCanvas, oObject));
                    break;
                case EnumInputObjectType.Line:
                    oControls.Add(new HeaderLineControl(oCanvas, oObject));
                    break;
                case EnumInputObjectType.Triangle:
                    oControls.Add(new HeaderTriangleControl(oCanvas, oObject));
                    break;
                case EnumInputObjectType.Rectangle:
                    oControls.Add(new HeaderRectangleControl(oCanvas, oObject));
                    break;
                case EnumInputObjectType.Circle:
                    oControls.Add(new HeaderCircleControl(oCanvas, oObject));
                    break;
            }
            return oControls;
        }

        /// <summary>ヘッダーのコントロールをオブジェクトの位置と大きさに置く（線は自分で置く）</summary>
        private void PlaceHeaderControls(InputObject oObject)
        {
            List<UIElement> oControls;
            if (!m_oHeaderControls.TryGetValue(oObject, out oControls))
            {
                return;
            }
            foreach (UIElement oControl in oControls)
            {
                Rect oRect = Rect.Empty;
                if (oControl is HeaderSelectionShapeBase)
                {
                    oRect = ((HeaderSelectionShapeBase)oControl).GetRect();
                }
                else if (oControl is HeaderInputNameControl && oObject is Input)
                {
                    Input oInput = (Input)oObject;
                    oRect = new Rect(oInput.NameX, oInput.NameY, oInput.NameWidth, oInput.NameHeight);
                    oControl.Visibility = oInput.IsNameDisplay ? Visibility.Visible : Visibility.Collapsed;
                }
                if (oControl is HeaderInputEditControl && oObject is Input)
                {
                    oControl.Visibility = ((Input)oObject).IsEditDisplayFiled ? Visibility.Visible : Visibility.Collapsed;
                }
                if (oRect.IsEmpty || !(oControl is FrameworkElement))
                {
                    continue;
                }
                FrameworkElement oElement = (FrameworkElement)oControl;
                Canvas.SetLeft(oElement, oRect.X);
                Canvas.SetTop(oElement, oRect.Y);
                oElement.Width = Math.Max(oRect.Width, 0.0);
                oElement.Height = Math.Max(oRect.Height, 0.0);
            }
        }

        private void InputObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            InputObject oObject = sender as InputObject;
            if (oObject == null)
            {
                return;
            }
            if (e.PropertyName == "IsRow")
            {
                this.MoveArea(oObject);
                return;
            }
            this.PlaceHeaderControls(oObject);
            if (ReferenceEquals(this.StatusBarObject, oObject))
            {
                this.ShowStatus();
            }
        }

        #endregion

        #region Members the input setting manager calls

        /// <summary>
        /// ヘッダーと行を移ったオブジェクトのコントロールを作り直す。
        /// </summary>
        public void MoveArea(InputObject oObject)
        {
            if (oObject == null)
            {
                return;
            }
            bool bWasSelected = this.GetSelectedObjects().Contains(oObject);
            this.RemoveControls(oObject);
            this.AddControls(oObject);
            if (bWasSelected)
            {
                this.SelectControl(oObject.ObjectID);
            }
        }

        /// <summary>オブジェクトが見える位置までスクロールする</summary>
        public void ShowObject(InputObject oObject)
        {
            if (oObject == null)
            {
                return;
            }
            List<UIElement> oControls;
            if (m_oHeaderControls.TryGetValue(oObject, out oControls))
            {
                FrameworkElement oMain = oControls.OfType<FrameworkElement>().FirstOrDefault(o => (o as IInputViewControl)?.IsMain == true);
                oMain?.BringIntoView();
                return;
            }
            ColumnInputControl oColumn;
            if (m_oColumnControls.TryGetValue(oObject, out oColumn))
            {
                this.tvwRow.FocusedColumn = oColumn;
            }
        }

        /// <summary>すべて選択する（true）／選択を解除する（false）</summary>
        public void SelectAll(bool bSelect)
        {
            this.Synchronize();
            m_oSelectedHeaderControls.Clear();
            m_oSelectedColumnControls.Clear();
            if (bSelect)
            {
                foreach (List<UIElement> oControls in m_oHeaderControls.Values)
                {
                    m_oSelectedHeaderControls.AddRange(oControls.Where(o => (o as IInputViewControl)?.IsMain == true));
                }
                m_oSelectedColumnControls.AddRange(m_oColumnControls.Values);
            }
            this.ShowHeaderSelected();
            this.ShowColumnSelected();
        }

        /// <summary>オブジェクトを選択に加える（主コントロール）</summary>
        public void SelectControl(string sObjectID)
        {
            this.SelectControls(new[] { sObjectID });
        }

        /// <summary>オブジェクトを選択に加える（主コントロール）</summary>
        public void SelectControls(IEnumerable<string> oObjectIDs)
        {
            this.Synchronize();
            HashSet<string> oIDs = new HashSet<string>(oObjectIDs ?? Enumerable.Empty<string>());
            foreach (KeyValuePair<InputObject, List<UIElement>> oPair in m_oHeaderControls)
            {
                if (!oIDs.Contains(oPair.Key.ObjectID))
                {
                    continue;
                }
                foreach (UIElement oControl in oPair.Value.Where(o => (o as IInputViewControl)?.IsMain == true))
                {
                    if (!m_oSelectedHeaderControls.Contains(oControl))
                    {
                        m_oSelectedHeaderControls.Add(oControl);
                    }
                }
            }
            foreach (KeyValuePair<InputObject, ColumnInputControl> oPair in m_oColumnControls)
            {
                if (oIDs.Contains(oPair.Key.ObjectID) && !m_oSelectedColumnControls.Contains(oPair.Value))
                {
                    m_oSelectedColumnControls.Add(oPair.Value);
                }
            }
            this.ShowHeaderSelected();
            this.ShowColumnSelected();
        }

        /// <summary>記録した選択（オブジェクトとコントロールの種類）を戻す</summary>
        public void SelectControls(List<UndoSelectedInfo> oUndoSelectedInfos)
        {
            this.Synchronize();
            if (oUndoSelectedInfos == null)
            {
                return;
            }
            foreach (UndoSelectedInfo oInfo in oUndoSelectedInfos)
            {
                foreach (KeyValuePair<InputObject, List<UIElement>> oPair in m_oHeaderControls.Where(p => p.Key.ObjectID == oInfo.ObjectID))
                {
                    foreach (UIElement oControl in oPair.Value.Where(o => o.GetType() == oInfo.ObjectType))
                    {
                        if (!m_oSelectedHeaderControls.Contains(oControl))
                        {
                            m_oSelectedHeaderControls.Add(oControl);
                        }
                    }
                }
                foreach (KeyValuePair<InputObject, ColumnInputControl> oPair in m_oColumnControls.Where(p => p.Key.ObjectID == oInfo.ObjectID))
                {
                    if (oPair.Value.GetType() == oInfo.ObjectType && !m_oSelectedColumnControls.Contains(oPair.Value))
                    {
                        m_oSelectedColumnControls.Add(oPair.Value);
                    }
                }
            }
            this.ShowHeaderSelected();
            this.ShowColumnSelected();
        }

        /// <summary>ヘッダーの選択枠を表示する</summary>
        public void ShowHeaderSelected()
        {
            double nScale = this.Scale;
            bool bMulti = m_oSelectedHeaderControls.Count > 1;
            foreach (List<UIElement> oControls in m_oHeaderControls.Values)
            {
                foreach (IInputHeaderSelection oControl in oControls.OfType<IInputHeaderSelection>())
                {
                    if (m_oSelectedHeaderControls.Contains((UIElement)oControl))
                    {
                        TELRIVIA.MLV5.Common.Input.EnumRotation eRotation = (oControl as HeaderSelectionShapeBase)?.ShapeRotation ?? TELRIVIA.MLV5.Common.Input.EnumRotation.Rotation0;
                        oControl.ShowSelectedAdorner(nScale, eRotation, bMulti);
                    }
                    else
                    {
                        oControl.HideSelectedAdorner();
                    }
                }
            }
        }

        /// <summary>行の列の選択を表示する</summary>
        public void ShowColumnSelected()
        {
            foreach (ColumnInputControl oColumn in m_oColumnControls.Values)
            {
                oColumn.IsSelected = m_oSelectedColumnControls.Contains(oColumn);
            }
        }

        /// <summary>選択しているヘッダーのコントロール</summary>
        public ArrayOfHeaderControl GetSelectedHeaderControls()
        {
            ArrayOfHeaderControl oResult = new ArrayOfHeaderControl();
            oResult.AddControls(m_oSelectedHeaderControls);
            return oResult;
        }

        /// <summary>選択している行の列</summary>
        public ArrayOfColumnControl GetSelectedColumnControls()
        {
            ArrayOfColumnControl oResult = new ArrayOfColumnControl();
            oResult.AddControls(m_oSelectedColumnControls);
            return oResult;
        }

        /// <summary>選択しているオブジェクト（重複なし、ヘッダーが先）</summary>
        public List<InputObject> GetSelectedObjects()
        {
            return m_oSelectedHeaderControls.OfType<IInputViewControl>().Select(o => o.InputObject)
                .Concat(m_oSelectedColumnControls.OfType<IInputViewControl>().Select(o => o.InputObject))
                .Where(o => o != null)
                .Distinct()
                .ToList();
        }

        /// <summary>行の列の幅の合計（表示している列）</summary>
        public double GetRowWidthTotal()
        {
            GridControl oGrid = this.grdCtrl;
            return oGrid.Columns.Where(c => c.Visible).Sum(c => c.ActualWidth);
        }

        /// <summary>
        /// ステータスを表示する（選択が一つならその名前と位置・大きさ、複数なら件数）。
        /// </summary>
        public void ShowStatus()
        {
            this.Synchronize();
            List<InputObject> oSelected = this.GetSelectedObjects();
            if (oSelected.Count == 1)
            {
                InputObject oObject = oSelected[0];
                this.StatusBarObject = oObject;
                this.txtStatus.Text = oObject.IsRow
                    ? string.Format("{0}  ({1})", oObject.Name, oObject.InputOrder)
                    : string.Format("{0}  X:{1} Y:{2}  W:{3} H:{4}", oObject.Name, oObject.X, oObject.Y, oObject.Width, oObject.Height);
            }
            else
            {
                this.StatusBarObject = null;
                this.txtStatus.Text = oSelected.Count > 1 ? oSelected.Count.ToString() : string.Empty;
            }
        }

        #endregion

        #region Mouse on the header area

        private void cnvHead_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (!this.CanSelectProcess || Owner == null || !Owner.HasInputSettings)
            {
                return;
            }
            this.Synchronize();
            this.cnvHead.Focus();
            Point oPoint = e.GetPosition(this.cnvHead);
            m_oDownPoint = oPoint;
            m_bIsDragging = false;
            m_bIsBand = false;

            if (Owner.MouseClickMode != EnumInputMouseClickMode.Select)
            {
                // An object is added over the dragged rectangle when the button is released.
                m_bIsBand = true;
                this.cnvHead.CaptureMouse();
                return;
            }

            // A resize handle belongs to the adorner of a selected control, which handles the drag.
            if (m_oSelectedHeaderControls.OfType<IInputHeaderSelection>().Any(o => o.IsHandleMouseOver))
            {
                m_oDownPoint = null;
                return;
            }

            UIElement oHit = this.HitTestHeader(oPoint);
            bool bCtrl = (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control;
            if (oHit == null)
            {
                if (!bCtrl)
                {
                    m_oSelectedHeaderControls.Clear();
                    m_oSelectedColumnControls.Clear();
                }
                m_bIsBand = true;
            }
            else if (bCtrl && m_oSelectedHeaderControls.Contains(oHit))
            {
                m_oSelectedHeaderControls.Remove(oHit);
                m_oDownPoint = null;
            }
            else if (!m_oSelectedHeaderControls.Contains(oHit))
            {
                if (!bCtrl)
                {
                    m_oSelectedHeaderControls.Clear();
                    m_oSelectedColumnControls.Clear();
                }
                m_oSelectedHeaderControls.Add(oHit);
            }
            this.cnvHead.CaptureMouse();
            this.NotifySelection();
            e.Handled = true;
        }

        private void cnvHead_MouseMove(object sender, MouseEventArgs e)
        {
            if (m_oDownPoint == null || e.LeftButton != MouseButtonState.Pressed)
            {
                return;
            }
            Point oPoint = e.GetPosition(this.cnvHead);
            Vector oVector = oPoint - m_oDownPoint.Value;
            double nScale = this.Scale;
            if (!m_bIsDragging && Math.Abs(oVector.X) * nScale < DragThreshold && Math.Abs(oVector.Y) * nScale < DragThreshold)
            {
                return;
            }
            m_bIsDragging = true;
            if (m_bIsBand)
            {
                Rect oBand = new Rect(m_oDownPoint.Value, oPoint);
                Canvas.SetLeft(this.rctBand, oBand.X);
                Canvas.SetTop(this.rctBand, oBand.Y);
                this.rctBand.Width = oBand.Width;
                this.rctBand.Height = oBand.Height;
                this.rctBand.Visibility = Visibility.Visible;
                return;
            }
            foreach (IInputHeaderSelection oControl in m_oSelectedHeaderControls.OfType<IInputHeaderSelection>())
            {
                oControl.ShowMovingAdorner(oVector, nScale);
            }
        }

        private void cnvHead_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (this.cnvHead.IsMouseCaptured)
            {
                this.cnvHead.ReleaseMouseCapture();
            }
            if (m_oDownPoint == null)
            {
                return;
            }
            Point oDown = m_oDownPoint.Value;
            Point oUp = e.GetPosition(this.cnvHead);
            m_oDownPoint = null;
            this.rctBand.Visibility = Visibility.Collapsed;

            ManagerBase oOwner = Owner;
            if (oOwner == null)
            {
                return;
            }
            if (oOwner.MouseClickMode != EnumInputMouseClickMode.Select && oOwner.MouseClickMode != EnumInputMouseClickMode.Sort)
            {
                this.AddObject(oOwner, oDown, oUp, (EnumInputObjectType)(int)oOwner.MouseClickMode);
                return;
            }
            if (!m_bIsDragging)
            {
                return;
            }
            if (m_bIsBand)
            {
                Rect oBand = new Rect(oDown, oUp);
                double nScale = this.Scale;
                foreach (List<UIElement> oControls in m_oHeaderControls.Values)
                {
                    foreach (UIElement oControl in oControls.Where(o => (o as IInputViewControl)?.IsMain == true))
                    {
                        IInputHeaderSelection oSelection = oControl as IInputHeaderSelection;
                        if (oSelection != null && oSelection.Within(oBand, nScale) && !m_oSelectedHeaderControls.Contains(oControl))
                        {
                            m_oSelectedHeaderControls.Add(oControl);
                        }
                    }
                }
                this.NotifySelection();
                return;
            }
            foreach (IInputHeaderSelection oControl in m_oSelectedHeaderControls.OfType<IInputHeaderSelection>())
            {
                oControl.HideMovingAdorner();
            }
            Vector oVector = oUp - oDown;
            bool bAlt = (Keyboard.Modifiers & ModifierKeys.Alt) == ModifierKeys.Alt;
            bool bCtrl = (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control;
            oOwner.MoveObjectMouse(new IntVector((int)Math.Round(oVector.X), (int)Math.Round(oVector.Y)), bAlt, bCtrl);
            this.ShowStatus();
        }

        /// <summary>上にあるもの（Z 順の大きいもの）から、点に当たる選択できるコントロールを探す</summary>
        private UIElement HitTestHeader(Point oPoint)
        {
            double nScale = this.Scale;
            return m_oHeaderControls
                .OrderByDescending(p => p.Key.ZOrder)
                .SelectMany(p => p.Value)
                .FirstOrDefault(o => o is IInputHeaderSelection
                    && o.Visibility == Visibility.Visible
                    && ((IInputHeaderSelection)o).CanMouseOperation
                    && ((IInputHeaderSelection)o).IsHitTest(oPoint, nScale));
        }

        private void AddObject(ManagerBase oOwner, Point oDown, Point oUp, EnumInputObjectType eType)
        {
            InputObject oObject;
            if (oOwner.AddObject((int)Math.Round(oDown.X), (int)Math.Round(oDown.Y), (int)Math.Round(oUp.X), (int)Math.Round(oUp.Y), eType, out oObject) == EnumResult.OK
                && oObject != null)
            {
                this.SelectAll(false);
                this.SelectControl(oObject.ObjectID);
                this.NotifySelection();
            }
        }

        /// <summary>選択の変更を表示とマネージャーに伝える</summary>
        private void NotifySelection()
        {
            this.ShowHeaderSelected();
            this.ShowColumnSelected();
            Owner?.NotifySelectedObjectChaneged();
            this.ShowStatus();
        }

        #endregion

        #region Drop on the header area

        private void cnvHead_DragOver(object sender, DragEventArgs e)
        {
            e.Effects = GetDroppedFile(e) != null ? DragDropEffects.Copy : DragDropEffects.None;
            e.Handled = true;
        }

        /// <summary>
        /// 画像ファイルのドロップ。画像の上なら画像を差し替え、それ以外の場所には画像を追加する。
        /// </summary>
        private void cnvHead_Drop(object sender, DragEventArgs e)
        {
            string sFile = GetDroppedFile(e);
            ManagerBase oOwner = Owner;
            if (sFile == null || oOwner == null || !oOwner.HasInputSettings)
            {
                return;
            }
            this.Synchronize();
            Point oPoint = e.GetPosition(this.cnvHead);
            HeaderImageControl oImage = this.HitTestHeader(oPoint) as HeaderImageControl;
            this.DragFileName = sFile;
            try
            {
                if (oImage != null)
                {
                    oOwner.AssignDropImageToObject(oImage, sFile);
                }
                else
                {
                    this.AddObject(oOwner, oPoint, oPoint, EnumInputObjectType.Image);
                }
            }
            finally
            {
                this.DragFileName = string.Empty;
            }
            e.Handled = true;
        }

        private static string GetDroppedFile(DragEventArgs e)
        {
            string[] oFiles = e.Data.GetDataPresent(DataFormats.FileDrop) ? e.Data.GetData(DataFormats.FileDrop) as string[] : null;
            if (oFiles == null || oFiles.Length != 1 || !System.IO.File.Exists(oFiles[0]))
            {
                return null;
            }
            return LibImage.IsSupportSaveImageFile(oFiles[0]) ? oFiles[0] : null;
        }

        #endregion

        #region Row area

        /// <summary>列見出しのクリックで列を選択する（Ctrl で追加・解除）</summary>
        private void tvwRow_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (!this.CanSelectProcess)
            {
                return;
            }
            ColumnInputControl oColumn = FindHeaderColumn(e.OriginalSource as DependencyObject);
            if (oColumn == null)
            {
                return;
            }
            bool bCtrl = (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control;
            if (bCtrl && m_oSelectedColumnControls.Contains(oColumn))
            {
                m_oSelectedColumnControls.Remove(oColumn);
            }
            else
            {
                if (!bCtrl)
                {
                    m_oSelectedHeaderControls.Clear();
                    m_oSelectedColumnControls.Clear();
                }
                if (!m_oSelectedColumnControls.Contains(oColumn))
                {
                    m_oSelectedColumnControls.Add(oColumn);
                }
            }
            this.NotifySelection();
        }

        /// <summary>見出しの表示（ColumnHeaderTemplate）が結び付いている列</summary>
        private static ColumnInputControl FindHeaderColumn(DependencyObject oSource)
        {
            for (DependencyObject oNode = oSource; oNode != null; oNode = oNode is Visual ? VisualTreeHelper.GetParent(oNode) : LogicalTreeHelper.GetParent(oNode))
            {
                ColumnHeaderTemplate oTemplate = oNode as ColumnHeaderTemplate;
                if (oTemplate != null)
                {
                    Binding oBinding = BindingOperations.GetBinding(oTemplate, ColumnHeaderTemplate.HeaderTitleProperty);
                    return oBinding == null ? null : oBinding.Source as ColumnInputControl;
                }
            }
            return null;
        }

        private void splRow_DragCompleted(object sender, System.Windows.Controls.Primitives.DragCompletedEventArgs e)
        {
            Owner?.UpdateSplitter();
        }

        #endregion
    }
}
