using System;
using System.Collections.Generic;
using System.Linq;

using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.InputSetting;
using TELRIVIA.MLV5.Common.InputSetting.UI.ViewControls;
using System.Windows;
using System.Windows.Data;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Core.Native;
using Library = TELRIVIA.MLV5.Common.InputSetting.Library;

namespace TELRIVIA.MLV5.MLPrint.Input.UI.View
{
    using Manager = TELRIVIA.MLV5.MLPrint.Manager;
    /// <summary>
    /// 작업영역 화면 클래스
    /// </summary>
    public partial class InputView : WorkWindowView
    {
        #region Variables
        /// <summary>
        /// 화면의 현재 배율
        /// </summary>
        private int m_nZoom = 100;

        /// <summary>
        /// Excel 자동 읽기가 실행됐는지
        /// </summary>
        private bool m_bHasExcelAutoReadExecuted;

        /// <summary>
        /// 이전 페이지에서 포커스가 우측(다음) 페이지로 이동한 Row Object List
        /// </summary>
        private HashSet<int> m_oFocusMovedRowOnPreviousPageObjectIDs = new HashSet<int>();

        /// <summary>
        /// 다음 행에서 포커스가 좌측(이전) 페이지로 이동한 Header Object List
        /// </summary>
        private HashSet<int> m_oFocusMovedHeaderOnNextPageObjectIDs = new HashSet<int>();
        #endregion

        #region Properties
        /// <summary>
        /// 확대 비율
        /// </summary>
        public double Scale { get { return (double)m_nZoom / 100.0; } }

        /// <summary>
        /// InputFullLength 이벤트를 실행하지 못하도록 함
        /// </summary>
        public bool ProhibitMoveFocusByFullLength { get; set; }

        /// <summary>
        /// 사용자에 의해 선택된 Row가 있는지를 반환
        /// </summary>
        /// <returns>선택된 행이 있는지</returns>
        public bool IsSelectedLinesByUser { get; private set; }

        /// <summary>
        /// ODBC로 읽기 중 FocusRowObject 자동 변경인지
        /// </summary>
        public bool IsReadingOdbcWithLostFocus { get; private set; }

        /// <summary>
        /// 현재 포커스를 가진 커서 인터페이스객체를 반환합니다.
        /// </summary>
        public IInputViewControl CurrentFocusedObject { get { return this.CurrentKeyBoardFocusedObject; } }

        /// <summary>
        /// 현재 포커스를 가진 객체의 행 인덱스
        /// </summary>
        public int CurrentFocusedObjectRowIndex { get; set; }

        /// <summary>
        /// 실시간 프리뷰와 포커스 된 RowHandle값을 나타냄
        /// </summary>
        public int RealtimePreviewKeyBoardFocusedRowHandle { get; set; }

        /// <summary>
        /// 실시간 프리뷰와 강제로 포커스 된 RowHandle값을 나타냄
        /// </summary>
        public int RealtimePreviewForceChangeRowHandle { get; set; }

        /// <summary>
        /// 실시간 프리뷰로 행이 강제 변경됐는지
        /// </summary>
        public bool IsRealtimePreviewForceChangeRow { get; set; }

        /// <summary>
        /// 입력 뷰의 뷰모델
        /// </summary>
        private InputViewModel ViewModel { get { return DataContext as InputViewModel; } }

        /// <summary>
        /// 머리 영역의 InputView 객체목록
        /// </summary>
        public List<IInputViewControl> HeaderInputObjects { get; set; }

        /// <summary>
        /// 행 영역의 InputView 객체목록
        /// </summary>
        private List<IInputViewControl> RowInputObjects { get; set; }

        /// <summary>
        /// 키보드의 Key Event와 변경된 행 상태를 표현하기 위한 객체
        /// </summary>
        private IInputViewControl CurrentKeyBoardFocusedObject { get; set; }

        /// <summary>
        /// 포커스가 변경되기 전의 이전 행정보를 보관하고 있는 객체
        /// </summary>
        private IInputViewControl PreviousKeyBoardFocusedObject { get; set; }

        /// <summary>
        /// 키보드의 Key Event와 변경된 행 상태를 표현하기 위한 RowHandle 보관
        /// int.Minvalue : 포커스 없는 상태
        /// </summary>
        private int CurrentKeyBoardFocusedRowHandle { get; set; }

        /// <summary>
        /// 포커스가 변경되기 전의 이전 행정보를 보관하고 있는 RowHandle
        /// int.Minvalue : 이전 포커스 없는 상태
        /// </summary>
        private int PreviousKeyBoardFocusedRowHandle { get; set; }

        /// <summary>
        /// ODBC로 읽기 시 LostFocus가 발생하여 자동으로 FocusRowObject 변경 시 다음으로 변경할 Focus 객체
        /// </summary>
        private IInputViewControl OdbcNextFocusObject { get; set; }

        /// <summary>
        /// ODBC로 읽기 시 LostFocus가 발생하여 자동으로 FocusRowObject 변경 시 다음으로 변경할 RowVisibleIndex
        /// </summary>
        private int OdbcNextFocusRowVisibleIndex { get; set; }

        /// <summary>
        /// 그리드 뷰의 ScrollOffset을 변경 중인지 확인하기 위한 속성
        /// </summary>
        private bool IsChanginGridScrollOffset { get; set; }

        /// <summary>
        /// RowArea의 Focus이동이 호출되고 처리 중인지
        /// </summary>
        private bool IsMovingFocus { get; set; }

        /// <summary>
        /// 입력컨트롤에 InsideEditField의 Value 디스플레이 포맷된 값을 표출 중인지
        /// </summary>
        private bool IsRefreshingInsideEditFieldValue { get; set; }

        /// <summary>
        /// 실시간미리보기를 건너 뜀
        /// </summary>
        private bool IsSkipRealtimePreview { get; set; }
        #endregion

        #region Constructor
        /// <summary>
        /// View 생성자
        /// </summary>
        /// <param name="oViewModel">입력영역 View Model</param>
        public InputView(InputViewModel oViewModel)
        {
            InitializeComponent();

            // 객체 생성
            this.HeaderInputObjects = new List<IInputViewControl>();
            this.RowInputObjects = new List<IInputViewControl>();

            // Data Context 바인드
            if (oViewModel != null)
            {
                this.DataContext = oViewModel;
                oViewModel.SetCommandBindings(this);
            }

            //현재 윈도우가 변경될 경우 이벤트 처리
            Manager.Window.ActiveWindowChanged += Window_ActiveWindowChanged;
        }

        #endregion

        #region Event Process
        #region Interface Event
        /// <summary>
        /// View활성화 시 호출되는 이벤트 함수
        /// </summary>
        public override void OnOpend()
        {
            base.OnOpend();
        }

        /// <summary>
        /// View활성화 시 호출되는 이벤트 함수
        /// </summary>
        public override void OnActivated()
        {
            base.OnActivated();
            DataContext = Manager.Input.ViewModel;
        }
        /// <summary>
        /// View비활성화 시 호출되는 이벤트 함수
        /// </summary>
        public override void OnDeactivated()
        {
            base.OnDeactivated();
        }
        #endregion
        #endregion

        #region Method
        /// <summary>
        /// 입력 객체들을 화면에서 지운다
        /// </summary>
        public void DeleteAllObject()
        {
            try
            {
                // 속성 변경 이벤트
                this.ViewModel.PropertyChanged -= ViewModel_PropertyChanged;

                // Grid events are detached only when a row area exists, the same condition under
                // which ShowAllObject attaches them. This keeps += and -= paired.
                if (this.ViewModel.HasRowArea)
                {
                    // 그리드 컨트롤 이벤트
                    this.grdCtrlRow.CustomUnboundColumnData -= grdCtrlRow_CustomUnboundColumnData;
                    this.grdCtrlRow.CustomColumnDisplayText -= grdCtrlRow_CustomColumnDisplayText;
                    this.grdCtrlRow.PreviewKeyDown -= grdCtrlRow_PreviewKeyDown;
                    this.grdCtrlRow.IsKeyboardFocusWithinChanged -= InputWindowControl_IsKeyboardFocusWithinChanged;
                    // 그리드 뷰 이벤트
                    this.grdViewRow.RowUpdated -= grdViewRow_RowUpdated;
                    this.grdViewRow.CellValueChanging -= grdViewRow_CellValueChanging;
                    this.grdViewRow.CellValueChanged -= grdViewRow_CellValueChanged;
                    this.grdViewRow.ShowingEditor -= grdViewRow_ShowingEditor;
                    this.grdViewRow.ShownEditor -= grdViewRow_ShownEditor;
                    this.grdViewRow.HiddenEditor -= grdViewRow_HiddenEditor;
                    this.grdViewRow.SelectionChanged -= grdViewRow_SelectionChanged;
                    this.grdViewRow.FocusedColumnChanged -= grdViewRow_FocusedColumnChanged;
                    this.grdViewRow.FocusedRowHandleChanged -= grdViewRow_FocusedRowHandleChanged;

                    // 선택되있는 Editor가 있는 경우 Editor 닫기
                    if (this.grdViewRow.ActiveEditor != null)
                    {
                        this.grdViewRow.CloseEditor();
                    }
                }
                
                // BeginInit/EndInit batch the many child and column removals into one layout
                // update. The finally block always calls EndInit, even if a removal throws.
                cnvHeader.BeginInit();
                grdCtrlRow.BeginInit();

                HeaderInputObjects = new List<IInputViewControl>();
                RowInputObjects = new List<IInputViewControl>();
                CurrentKeyBoardFocusedObject = null;
                PreviousKeyBoardFocusedObject = null;
                // int.MinValue marks "no focused row", as documented on these properties.
                CurrentKeyBoardFocusedRowHandle = int.MinValue;
                PreviousKeyBoardFocusedRowHandle = int.MinValue;

                // Candidates are copied into a separate list first, because removing from
                // cnvHeader.Children while enumerating it would invalidate the enumerator.
                List<UIElement> oRemoveHeaderViewControls = new List<UIElement>();
                foreach (UIElement oChild in cnvHeader.Children)
                {
                    if (IsIInputViewControl(oChild))
                    {
                        oRemoveHeaderViewControls.Add(oChild);
                    }
                }
                foreach (UIElement oChild in oRemoveHeaderViewControls)
                {
                    if (oChild is HeaderInputControl)
                    {
                        HeaderInputControl oChildView = oChild as HeaderInputControl;

                        // 입력 컨트롤 이벤트
                        oChildView.InputField.InputFullLength -= InputField_InputFullLength;
                        oChildView.InputField.Updated -= InputField_Updated;                        
                        oChildView.InputField.PopupOpening -= InputField_PopupOpening;
                        oChildView.InputField.PopupClosed -= InputField_PopupClosed;
                        //Calendar인 경우
                        if (oChildView.InputItem.IsShownCalendar(false))
                        {
                            oChildView.InputField.PopupContentDataChanged -= InputField_PopupContentDataChanged;
                        }
                        //InsideEditField인 경우
                        if (oChildView.InputItem.IsInsideEditDisplayFiled)
                        {
                            oChildView.InputField.CustomDisplayText -= InputField_CustomDisplayText;
                        }
                        oChildView.IsKeyboardFocusWithinChanged -= InputWindowControl_IsKeyboardFocusWithinChanged;

                        //데이터 소스의 바인딩 해제
                        if (BindingOperations.IsDataBound(oChildView.InputField, BaseEdit.EditValueProperty))
                        {
                            BindingOperations.ClearBinding(oChildView.InputField, BaseEdit.EditValueProperty);
                        }
                    }
                    else if (oChild is HeaderInputEditControl)
                    {
                        HeaderInputEditControl oChildView = oChild as HeaderInputEditControl;
                        oChildView.IsKeyboardFocusWithinChanged -= InputWindowControl_IsKeyboardFocusWithinChanged;

                        if (BindingOperations.IsDataBound(oChildView.EditField, BaseEdit.EditValueProperty))
                        {
                            BindingOperations.ClearBinding(oChildView.EditField, BaseEdit.EditValueProperty);
                        }
                    }
                    else if (oChild is HeaderButtonControl)
                    {
                        //컨트롤 이벤트
                        (oChild as HeaderButtonControl).IsKeyboardFocusWithinChanged -= InputWindowControl_IsKeyboardFocusWithinChanged;
                        //커밴드, 명령 파라미터 셋팅
                        HeaderButtonControl oChildView = oChild as HeaderButtonControl;
                        oChildView.ButtonControl.Command = null;
                        oChildView.ButtonControl.CommandParameter = null;
                    }

                    // The control is removed from the canvas before Dispose, so layout never sees
                    // a disposed element.
                    cnvHeader.Children.Remove(oChild);

                    (oChild as IInputViewControl).Dispose();
                }
                // Columns are collected before removal for the same reason as the header children.
                // Only ColumnControlBase columns are removed, so other columns such as
                // colRowNumber stay.
                List<ColumnControlBase> oRemoveRowViewControlColumns = new List<ColumnControlBase>();
                foreach (GridColumn oChild in grdCtrlRow.Columns)
                {
                    if (oChild is ColumnControlBase)
                    {
                        oRemoveRowViewControlColumns.Add(oChild as ColumnControlBase);
                    }
                }
                foreach (ColumnControlBase oChild in oRemoveRowViewControlColumns)
                {
                    this.grdCtrlRow.Columns.Remove(oChild);
                    oChild.Dispose();
                }
                this.DeleteFilterColumns();
            }
            finally
            {
                // 변수 초기화
                this.ProhibitMoveFocusByFullLength = false;
                this.IsRefreshingInsideEditFieldValue = false;

                cnvHeader.EndInit();
                grdCtrlRow.EndInit();
            }
        }

        /// <summary>
        /// 입력 항목에 대해서 화면에 그림
        /// </summary>
        /// <param name="oObjects">출력 항목 목록</param>
        public void ShowAllObject(ArrayOfInputObject oObjects)
        {
            try
            {
                //전체 삭제
                this.DeleteAllObject();

                // 변수 초기화
                this.ProhibitMoveFocusByFullLength = false;
                this.IsRefreshingInsideEditFieldValue = false;

                cnvHeader.BeginInit();
                grdCtrlRow.BeginInit();

                // 속성 변경 이벤트
                this.ViewModel.PropertyChanged += ViewModel_PropertyChanged;

                // 디스플레이용 텍스트 필드, 입력 컨트롤 그림
                if (oObjects != null)
                {
                    foreach (InputObject oItem in oObjects)
                    {
                        // 화면에 그림
                        AddViewControl(oItem);
                    }
                }

                // Sort화 및 SortOrder Refresh
                Library.RowAreaSort(this.grdCtrlRow);

                // 입력 객체들 tooltip, 숫자 이미지 FORECOLOR 설정
                SetInputTemplate();

                //행영역 데이터일 경우 Filteting Column 생성
                CreateFilterColumns();
            }
            finally
            {
                //행 영역이 있는 경우 그리드 관련 이벤트를 등록함
                if (this.ViewModel.HasRowArea)
                {
                    // 그리드 컨트롤 이벤트
                    this.grdCtrlRow.CustomUnboundColumnData += grdCtrlRow_CustomUnboundColumnData; // 언바운드 속성
                    this.grdCtrlRow.CustomColumnDisplayText += grdCtrlRow_CustomColumnDisplayText; // 나열형 리스트
                    this.grdCtrlRow.PreviewKeyDown += grdCtrlRow_PreviewKeyDown;
                    this.grdCtrlRow.IsKeyboardFocusWithinChanged += InputWindowControl_IsKeyboardFocusWithinChanged;
                    // 그리드 뷰 이벤트
                    this.grdViewRow.RowUpdated += grdViewRow_RowUpdated;
                    this.grdViewRow.CellValueChanging += grdViewRow_CellValueChanging;
                    this.grdViewRow.CellValueChanged += grdViewRow_CellValueChanged;
                    this.grdViewRow.ShowingEditor += grdViewRow_ShowingEditor;
                    this.grdViewRow.ShownEditor += grdViewRow_ShownEditor;
                    this.grdViewRow.HiddenEditor += grdViewRow_HiddenEditor;
                    this.grdViewRow.SelectionChanged += grdViewRow_SelectionChanged;
                    this.grdViewRow.FocusedColumnChanged += grdViewRow_FocusedColumnChanged;
                    this.grdViewRow.FocusedRowHandleChanged += grdViewRow_FocusedRowHandleChanged;
                }

                cnvHeader.EndInit();
                grdCtrlRow.EndInit();
            }

            // 입력 영역의 크기를 조절에 컨텐츠 리사이즈 기능을 충족하여 머리 영역도 화면크기를 준수함
            this.SetHeaderAreaSize();

            // GridSplitter가 표시된 경우 저장된 비율 적용
            if (splHeaderRow.Visibility == Visibility.Visible && ViewModel.ShowRowAreaAlways == false)
            {
                this.HeaderAreaRowDefinition.Height = new GridLength(Manager.File.MLFile.InputSettings.DisplaySettings.HeaderH, GridUnitType.Star);
                this.RowAreaRowDefinition.Height = new GridLength(Manager.File.MLFile.InputSettings.DisplaySettings.RowH, GridUnitType.Star);
            }
        }

        /// <summary>
        /// Editor를 사용하는 입력항목의 표시 위치(우측 하단) 조회
        /// </summary>
        /// <returns>SortedList(입력항목 고유값, 표시 위치)</returns>
        public System.Collections.Generic.SortedList<string, Point> GetInputItemNumberRenderedPoint()
        {
            SortedList<string, Point> oResult = new SortedList<string, Point>();

            // All positions are in MainWindow coordinates, so the view rectangle and each control
            // point can be compared directly.
            Rect oCurrentInputViewRect = new Rect(this.TranslatePoint(new Point(0, 0), Application.Current.MainWindow), this.RenderSize);
            // 머리 영역
            if (this.HeaderInputObjects != null)
            {
                Rect oCurrentHeaderViewRect = new Rect(oCurrentInputViewRect.TopLeft, new Size(oCurrentInputViewRect.Width, this.HeaderAreaRowDefinition.ActualHeight));
                foreach (IInputViewControl oChild in this.HeaderInputObjects)
                {
                    Point oPoint;
                    // 입력 컨트롤의 경우
                    if (oChild is HeaderInputControl)
                    {
                        HeaderInputControl oChildView = oChild as HeaderInputControl;
                        oPoint = oChildView.InputField.TranslatePoint(new Point(0, 0), Application.Current.MainWindow);
                        // 머리영역 범위일 경우
                        if (oCurrentInputViewRect.Contains(oPoint) && oCurrentHeaderViewRect.Contains(oPoint))
                        {
                            // The marker goes at the bottom-left of the field. The height is
                            // multiplied by InputViewScale because ActualHeight is unscaled; for
                            // example, a height of 20 at scale 1.5 gives an offset of 30.
                            oPoint.Offset(0, oChildView.InputField.ActualHeight * Manager.Input.InputViewScale);
                            // Add throws if an ObjectID repeats, so each ObjectID must be unique
                            // among these header objects.
                            oResult.Add(oChildView.InputItem.ObjectID, oPoint);
                        }
                    }
                }
            }

            // 행 영역
            if (this.ViewModel != null && this.ViewModel.HasRowArea && this.grdViewRow.VisibleColumns != null)
            {
                Point oPoint = this.grdViewRow.TranslatePoint(new Point(0, 0), Application.Current.MainWindow);
                // The row-number cell of the top visible row supplies one row's height, which is
                // added below the header. It is null when no row is realized.
                FrameworkElement oRowNumberCell = this.grdViewRow.GetCellElementByRowHandleAndColumn(this.grdCtrlRow.GetRowHandleByListIndex(this.grdViewRow.TopRowIndex), this.colRowNumber);
                // The cast assumes the row-number column header exists. If FindElement returns
                // null, the RenderSize access on the next line throws.
                GridColumnHeader oColumnHeader = (GridColumnHeader)LayoutHelper.FindElement(this.grdViewRow, el => el is GridColumnHeader && el.DataContext == this.colRowNumber);
                Rect oTopHeaderViewRect = new Rect(oColumnHeader.TranslatePoint(new Point(0, 0), Application.Current.MainWindow), oColumnHeader.RenderSize);

                foreach (GridColumn oChild in grdViewRow.VisibleColumns)
                {
                    if (oChild is ColumnInputControl)
                    {
                        ColumnInputControl oInputColumn = oChild as ColumnInputControl;
                        Point oPoint2;
                        GridColumnHeader oColumnHeader2 = (GridColumnHeader)LayoutHelper.FindElement(this.grdViewRow, el => el is GridColumnHeader && el.DataContext == oInputColumn);
                        if (oColumnHeader2 != null)
                        {
                            oPoint2 = oColumnHeader2.TranslatePoint(new Point(0, 0), Application.Current.MainWindow);
                            // Column headers that overlap the row-number header are skipped, which
                            // excludes columns scrolled under it.
                            if (oCurrentInputViewRect.Contains(oPoint2) && !oTopHeaderViewRect.Contains(oPoint2))
                            {
                                // Example: a 25-high header plus a 20-high row cell puts the
                                // marker 45 below the header top. With no rows, only the header
                                // height is used.
                                double dHeight = oRowNumberCell == null ? oColumnHeader2.ActualHeight : (oColumnHeader2.ActualHeight + oRowNumberCell.ActualHeight);
                                oPoint2.Offset(0, dHeight);
                                oResult.Add(oInputColumn.InputItem.ObjectID, oPoint2);
                            }
                        }
                    }
                }
            }
            return oResult;
        }

        /// <summary>
        /// 화면에 표시되는 입력항목의 InputOrder로 정렬된 Object ID의 컬렉션
        /// </summary>
        /// <param name="bIsRow">행 영역인지 머리 영역인지 여부</param>
        /// <returns></returns>
        public System.Collections.Generic.SortedList<int, string> GetVisibleInputItemObjectIDs(bool bIsRow)
        {
            SortedList<int, string> oResult = new SortedList<int, string>();
            // Only items on the requested side (row or header) that can be displayed are kept,
            // ordered by InputOrder.
            IEnumerable<TELRIVIA.MLV5.Common.Input.Data.Input> oFilteredItems = Manager.Input.GetInputItems(EnumGetInputItemsMask.All).Where(oItem => oItem.IsRow == bIsRow && oItem.CanDisplay).OrderBy(oItem => oItem.InputOrder);
            // Returns an empty list, not null, when nothing matches.
            if (oFilteredItems == null || oFilteredItems.Count() < 1)
            {
                return oResult;
            }

            foreach (TELRIVIA.MLV5.Common.Input.Data.Input oItem in oFilteredItems)
            {
                // Items are keyed by InputOrder, so two items with the same InputOrder make Add
                // throw.
                oResult.Add(oItem.InputOrder, oItem.ObjectID);
            }
            return oResult;
        }

        /// <summary>
        /// 그리드 Editor를 열지 않고 변경된 값을 Post함
        /// </summary>
        /// <param name="bSkipShowEditor">Editor의 Show하지 않고 실행</param>
        public void PostEditorChanginValue(bool bSkipShowEditor = false)
        {
            int nRowIndex;
            IInputViewControl oChildView;
            // The work is done only when a focused input object is found. A focused header field
            // posts its own binding, and a focused grid column posts through the grid.
            if (this.GetKeyboardFocusedObject(out oChildView, out nRowIndex, false))
            {
                if (oChildView is HeaderInputControl)
                {
                    (oChildView as HeaderInputControl).InputField.UpdateSource(false, false);
                }
                else if (oChildView is ColumnInputControl)
                {
                    // Whether an editor was open is captured before CloseEditor clears
                    // ActiveEditor. This decides below whether the editor is reopened.
                    bool bIsOpendEditor = this.grdViewRow.ActiveEditor == null ? false : true;

                    // Editor 닫기
                    this.grdViewRow.CloseEditor();
                    // CancelRowEdit runs after CloseEditor. The value posted by CloseEditor stays
                    // in the cell, and any row-level pending edit is discarded, so the grid leaves
                    // edit mode.
                    this.grdViewRow.CancelRowEdit();

                    int nFocuedRowHandle = this.grdViewRow.FocusedRowHandle;

                    if (bSkipShowEditor)
                    {
                        // While this flag is true, the focus reset below can redisplay the
                        // formatted InsideEditField value. The flag is cleared straight after the
                        // reset, so later focus changes behave normally.
                        this.IsRefreshingInsideEditFieldValue = true;
                    }
                    // 다시 Focus 설정
                    if (bSkipShowEditor && this.grdViewRow.SelectedRows.Count == 1)
                    {
                        // Setting the focused row to int.MinValue first and then restoring the
                        // saved handle forces a real focus change, so the focused-row handlers run
                        // again even though the row itself is unchanged.
                        this.grdViewRow.FocusedRowHandle = int.MinValue;
                        this.grdViewRow.FocusedRowHandle = nFocuedRowHandle;
                    }
                    if (bSkipShowEditor)
                    {
                        this.IsRefreshingInsideEditFieldValue = false;
                    }

                    // When no real-time preview page is opening and the editor is not skipped, the
                    // editor is reopened at Background priority. This lets the close, cancel and
                    // refocus above finish first.
                    if (Manager.Preview.IsRunRealTimeOpenPage == false && bSkipShowEditor == false)
                    {
                        if (bIsOpendEditor == true)
                        {
                            this.Dispatcher.BeginInvoke(new Action(() => { this.grdViewRow.ShowEditor(); }), System.Windows.Threading.DispatcherPriority.Background);
                        }
                    }
                    else
                    {
                        // The editor is reopened synchronously here, and only if it was open
                        // before. When bSkipShowEditor is false this branch does nothing, so a
                        // real-time preview open does not reopen the editor.
                        if (bSkipShowEditor == true)
                        {
                            if (bIsOpendEditor == true)
                            {
                                this.grdViewRow.ShowEditor();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 그리드 Editor를 열지 않고 변경된 값을 취소함
        /// </summary>
        public void CancelEditorChanginValue()
        {
            int nRowIndex;
            IInputViewControl oChildView;
            if (this.GetKeyboardFocusedObject(out oChildView, out nRowIndex, false))
            {
                if (oChildView is ColumnInputControl)
                {
                    // HideEditor drops the edited value instead of posting it. Clearing the
                    // focused row afterwards leaves no row focused, matching the int.MinValue "no
                    // focus" convention.
                    this.grdViewRow.HideEditor();
                    this.grdViewRow.CancelRowEdit();
                    // Afterwards no grid row has focus, so the next focus into the grid raises the
                    // focused-row change again.
                    this.grdViewRow.FocusedRowHandle = int.MinValue;
                }
            }
        }
        #endregion
    }
}
