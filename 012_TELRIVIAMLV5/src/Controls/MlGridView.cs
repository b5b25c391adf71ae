using DevExpress.Xpf.Grid;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace TELRIVIA.MLV5.Controls
{
    public static class MlGridView
    {
        /// <summary>
        /// RowHandle 정보가 ITEM이면 True, 그외 False
        /// </summary>
        /// <param name="RowHandle"></param>
        /// <returns></returns>
        public static bool IsDataRowHandle(int RowHandle)
        {
            // InvalidRowHandle, NewItemRowHandle and this third reserved handle are the only
            // values rejected; negative group row handles still return true.
            if (RowHandle == DevExpress.Xpf.Grid.GridControl.InvalidRowHandle ||
               RowHandle == DevExpress.Xpf.Grid.GridControl.NewItemRowHandle ||
               RowHandle == -2147483646)
                return false;
            return true;
        }

        /// <summary>
        /// 기존 그리드뷰의 데이터를 기반으로 새로운 포커스를 지정하는 핸들러
        /// ItemsSource가 ObservableCollection<T>으로 구성된 경우 객체 비교를 통해 정확히 포커스 위치를 찾아준다.
        /// 속성으로 AllowProperty 계열을 조정하여 HitInfo가 없는 공간 등과 같이 잘못된 명령어로 포커스가 변경되는 것 또한 방지할 수 있다.
        /// </summary>
        /// <param name="View"></param>
        /// <returns></returns>
        public static bool SetGridFocus(GridViewBase View, object FocusedItem)
        {
            // Case Default
            // ObservableCollection<T>의 경우 비교 대상 객체가 동일하여도 RowHandle의 경우 비교 대상이 다른 객체(리스트 행지표)가 되므로 .Equals로 비교하는 것이 적절하다.
            // Item을 비교하는 경우 RowHandle을 비교하는 것보다 결과의 충실성이 높아진다.
            if (View.Grid == null) return false;
            // A null or non-generic source returns false without touching the current selection or
            // focus.
            if (View.Grid.ItemsSource == null) return false;
            if (!IsGenericsIList(View.Grid.ItemsSource.GetType())) return false;
            IList oResourceItemsSource = (IList)View.Grid.ItemsSource;
            // The loop walks visible indexes, so rows hidden by a collapsed group or a filter are
            // never matched.
            for (int i = 0; i < View.Grid.VisibleRowCount; i++)
            {
                var nCheckRowHandle = View.Grid.GetRowHandleByVisibleIndex(i);
                var oCheckResource = View.Grid.GetRow(nCheckRowHandle);
                if (oCheckResource == null)
                {
                    if (FocusedItem == null)
                    {
                        View.ClearSelection();
                        View.SelectRow(nCheckRowHandle);        // 선택 아이템 재지정 (기존 아이템이 NULL이어도 처리됨) 
                        // MoveFocusedRow takes the visible index i, not the row handle; the handle
                        // is what SelectRow uses.
                        View.MoveFocusedRow(i);                 // 검색된 위치로 포커스 설정
                        return true;
                    }
                }
                else if (oCheckResource.Equals(FocusedItem))
                {
                    View.ClearSelection();
                    View.SelectRow(nCheckRowHandle);        // 선택 아이템 재지정 (기존 아이템이 NULL이어도 처리됨) 
                    View.MoveFocusedRow(i);                 // 검색된 위치로 포커스 설정
                    return true;
                }
            }
            // Nothing matched, so selection and focus stay as they were.
            return false;
        }

        /// <summary>
        /// Sort 처리가 가능한 IList<T> 컬렉션인지 재귀로 상위 Interface 체크
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static bool IsGenericsIList(Type type)
        {
            return type.GetInterfaces().Any(t =>
                t.IsGenericType
                && t.GetGenericTypeDefinition() == typeof(IList<>));
        }

        /// <summary>
        /// 그리드 선택 Row와 포커스 Row가 동일한지 판단
        /// </summary>
        /// <param name="View"></param>
        /// <returns>True:동일, False:그외</returns>
        public static bool IsEqualSelectedRowFocusedRow(GridViewBase View)
        {
            var aArrSelectRow = View.GetSelectedRowHandles();
            // Requires exactly one selected row; an empty or multiple selection returns false even
            // if the focused row is among them.
            if (aArrSelectRow == null || aArrSelectRow.Length != 1) return false;
            if (aArrSelectRow[0] != View.FocusedRowHandle) return false;
            return true;
        }

        /// <summary>
        /// Row 선택만으로 데이터가 변경되지 않는 DataRow 또는 NullRow(신규행 추가 행)가 선택 되었는지 판단한다.
        /// </summary>
        /// <param name="IsNullRowValid">NullRow(신규행 추가 행) 판단을 포함할 것인지"True:포함,False:미포함" </param>
        /// <returns>True:데이터행,False:그외</returns>
        public static bool IsSelectedDataRow(GridViewBase View, bool IsNullRowValid = false)
        {
            if (View.Grid == null) return false;
            // GetSelection 반환 Type은 항상 Object이므로 변환
            var aArrSelectRow = View.GetSelectedRowHandles();

            // 기초 검증            
            if (aArrSelectRow == null || aArrSelectRow.Length < 1) return false;

            // 하나의 항목이만 선택되는 상태(Control Key를 누르지 않은 상태)에서 NullRow(신규행 추가행)이 아닌 경우 검증
            if (aArrSelectRow.Length == 1 && View.Grid.GetRow(aArrSelectRow[0]) == null && !IsNullRowValid)
                return false;

            // NullRow 판단 포함하지 않는 경우의 검증
            // IsDataRowHandle 검증에서는 NullRow를 포함하므로 GetRow 로 실제 데이터 Row 여부를 검증하는 조건
            if (!IsNullRowValid)
            {
                // Both the handle check and GetRow are needed: IsDataRowHandle lets group and
                // new-item style rows through, and GetRow returns null for rows without data.
                var aResultLinq = aArrSelectRow.Where(nRowHandle => IsDataRowHandle(nRowHandle) && View.Grid.GetRow(nRowHandle) != null);
                if (aResultLinq == null || aResultLinq.Count() < 1) return false;
            }
            else
            {
                // When null rows are allowed only the handle is checked, so a selection of the
                // new-item row alone can pass if its handle is not one of the three rejected
                // values.
                var aResultLinq = aArrSelectRow.Where(nRowHandle => IsDataRowHandle(nRowHandle));
                if (aResultLinq == null || aResultLinq.Count() < 1) return false;
            }

            // 반환 처리
            return true;
        }

        /// <summary>
        /// 현재 포커스 상태의 HandleKey 및 데이터 모델을 반환
        /// </summary>
        /// <param name="RowHandle"></param>
        /// <param name="FocusedItem"></param>
        /// <returns></returns>
        public static bool GetFocusedItem(GridViewBase View, out int RowHandle, out object FocusedItem)
        {
            RowHandle = View.FocusedRowHandle;
            FocusedItem = null;
            if (View.Grid == null) return false;
            // Returns true whenever the grid exists, even when the focused handle is invalid and
            // FocusedItem comes back null; callers must check the item itself.
            FocusedItem = View.Grid.GetRow(RowHandle);
            return true;
        }

        /// <summary>
        /// 선택 된 항목이 하나만 선택 된 경우의 데이터 모델을 반환
        /// 선택된 항목은 둘 이상이나, 동일하거나 DataRowHandle 관계의 아닌 NullRowHandle  같은 경우 항목으로 선택 되는 경우에 대한 기본 검증
        /// </summary>
        /// <param name="SelectedItem"></param>
        /// <returns></returns>
        public static bool GetSelectedItem(GridViewBase View, out object SelectedItem)
        {
            SelectedItem = null;
            // SelectedRows holds data items, so exactly one selected row yields its item; zero or
            // several rows return false with SelectedItem null.
            if (View.SelectedRows.Count != 1) return false;
            foreach (var oRowObject in View.SelectedRows)
            {
                SelectedItem = oRowObject;
                return true;
            }
            return false;
        }

        /// <summary>
        /// 현재 포커싱 된 Row의 RowHandle 반환 (+음수의 GroupRow도 반환함)
        /// </summary>
        public static int GetFocusedRowHandle(GridViewBase View)
        {
            return View.FocusedRowHandle;
        }

        /// <summary>
        /// 해당 그리드뷰의 포커스 위치를 초기화
        /// </summary>
        /// <param name="View"></param>
        public static void InitializeFocus(GridViewBase View)
        {
            // 이미 포커스 처리가 되어있는 상태인지 체크
            if (MlGridView.IsDataRowHandle(View.FocusedRowHandle)) return;

            // 그리드가 존재하는지 체크
            if (View.Grid == null) return;

            // Focus 초기화 필요여부 체크 (항목이 다수 선택되어 있는 상태라면 초기화 하지 않음)
            int[] aArrSelectRow = View.GetSelectedRowHandles();
            // Two or more selected rows mean the user chose them, so focus is left unchanged; zero
            // or one selection continues.
            if (aArrSelectRow != null && aArrSelectRow.Count() > 1) return;

            // 항목이 있는지 체크
            if (View.Grid.VisibleRowCount < 1) return;

            // 여기에 도달하면 모든 조건이 충족된 상태
            // PropertyChanged 발생이 없어도 ItemSource에 대한 최종적인 뷰형 바인딩은 완료된 상태이므로
            // VisibleRowCount로 인한 Focus 초기화 가능하다.
            View.FocusedRowHandle = View.Grid.GetRowHandleByVisibleIndex(0);
            // SelectRow adds to the current selection without clearing it, so a single earlier
            // selected row stays selected alongside the first row.
            View.SelectRow(View.FocusedRowHandle);

            // AllowFocus인 첫 번째 Row에 Focus를 이동하는 구문 (그룹Row인 경우 AllowFocous 해제로 넘어감)
            var oContainsFocusableColumnLinq = View.VisibleColumns.Where(oColumn => oColumn.AllowFocus);
            // If no visible column allows focus, the row keeps focus with no focused column.
            if (oContainsFocusableColumnLinq == null || oContainsFocusableColumnLinq.Count() < 1) return;

            // 이하 프로퍼티 조건 충족으로 인해 실행되지 않는 경우(컬럼 전부 AllowFocus가 false)라면 -1 Column 상태에 대해서 OL에서 검증 처리
            View.FocusedColumn = oContainsFocusableColumnLinq.First();
        }
    }
}
