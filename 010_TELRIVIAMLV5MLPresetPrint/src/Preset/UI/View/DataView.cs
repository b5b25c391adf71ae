/*
 * Handles Enter in a search popup editor. It either just closes the candidate list, or it searches
 * the given master records and uses the hit count to decide the next step. It either hands the
 * result straight to the caller's delegate or opens the list for the user to choose. The
 * SearchViewModel is kept in the editor's PopupContentData between key presses and is disposed
 * once a result has been handed over.
 */
using System;
using System.Windows.Input;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.Common.Preset;
using TELRIVIA.MLV5.Common.Preset.UI.View;
using TELRIVIA.MLV5.Common.Preset.Data;

namespace TELRIVIA.MLV5.MLPresetPrint.Preset.UI.View
{
    internal static class DataView
    {
		//-------------------------------------
		/// <summary>
		/// 再検索の実行
		/// </summary>
		/// <param name="e"></param>
		/// <param name="bIsNeedSearch"></param>
		/// <param name="oEditor"></param>
		/// <param name="eSearchType"></param>
		/// <param name="eMatchingPreference"></param>
		/// <param name="IsSearchAsynchronous"></param>
        /// <param name="oMasterRecords"></param>
		/// <param name="oCallRecordDelegate"></param>
        internal static void OnKeyDownEnterSearchPopupBase(KeyEventArgs e, bool bIsNeedSearch, CustomPopupBase oEditor, SearchViewModel.EnumSearchType eSearchType, EnumMatchingPreference eMatchingPreference, 
					bool IsSearchAsynchronous, ArrayOfReserveRecord oMasterRecords, Action<SearchViewModel> oCallRecordDelegate)
        {
			//-------------------------------------
			//	非同期検索を行うもの
			//-------------------------------------
            if (IsSearchAsynchronous)
            {
				//-------------------------------------
				//	候補リストが表示されている場合
				//-------------------------------------
                if (oEditor.IsPopupOpen)
                {
					//-------------------------------------
					//	候補リストを非表示にする
					//-------------------------------------
					oEditor.ClosePopup();
					// Marking the event handled stops this Enter from reaching other handlers. In
					// asynchronous mode no search is run here.
					e.Handled = true;
                }
				//-------------------------------------
				//	終了
				//-------------------------------------
                return;
            }
			//-------------------------------------
			//	入力値の取得
			//-------------------------------------
            string sValue = oEditor.EditValue as string;
            // With the list closed and no text, the method returns without setting Handled, so
            // Enter carries on to other handlers.
            if (!oEditor.IsPopupOpen && string.IsNullOrEmpty(sValue))
            {
				//-------------------------------------
				//	表示されておらず、未入力 ⇒何もしない
				//-------------------------------------
                return;
            }

            if (!bIsNeedSearch)
            {
				//-------------------------------------
				//	検索しないもの
				//-------------------------------------
                if (oEditor.IsPopupOpen)
                {
					//-------------------------------------
					//	候補リストを非表示にする
					//-------------------------------------
					oEditor.ClosePopup();
					e.Handled = true;
                }
				//-------------------------------------
				//	終了
				//-------------------------------------
                return;
            }

			//-------------------------------------
			//	表示データの取得
			//-------------------------------------
			SearchViewModel omodel = oEditor.PopupContentData as SearchViewModel;
            // A model is created only when the editor has none. Asynchronous mode has already
            // returned by this point, so the model is always built with IsSearchAsynchronous
            // false.
            if (omodel == null)
            {
				//-------------------------------------
				//	未登録
				//-------------------------------------
                omodel = new SearchViewModel(IsSearchAsynchronous, eSearchType, eMatchingPreference, oMasterRecords);
                oEditor.PopupContentData = omodel;
            }
			omodel.Search(sValue);
			//-------------------------------------
			//	一致
			//-------------------------------------
			ArrayOfReserveRecord list = omodel.ItemSource as ArrayOfReserveRecord;
			// A null result, or one that is not an ArrayOfReserveRecord, counts as zero hits.
			int iCount = (list != null) ? list.Count : 0;
            if (0 < iCount)
            {
				//-------------------------------------
				//	存在する場合
				//-------------------------------------
                omodel.SelectedItem = list[0];
            }
            // With zero or one hit the delegate is called immediately. For one hit the model's
            // SelectedItem is that record; for zero hits SelectedItem is not assigned here.
            if (iCount < 2)
            {
				//-------------------------------------
				//	０件もしくは１件だけの場合
				//-------------------------------------
				//	選択行の反映
				//-------------------------------------
                oCallRecordDelegate(omodel);
				//-------------------------------------
				//	後処理
				//-------------------------------------
				oEditor.PopupContentData = null;
				// Clearing PopupContentData and disposing the model means the next Enter builds a
				// fresh model.
				if (omodel != null)
				{
					omodel.Dispose();
					omodel = null;
				}
				//	popup非表示
				oEditor.ClosePopup();
				e.Handled = true;
            }
            else
            {
				//-------------------------------------
				//	それ以外の場合
				//-------------------------------------
				//	popup表示
				//-------------------------------------
				oEditor.IsPopupOpen = true;
				// With two or more hits, for example three, the first is preselected and the popup
				// opens so the user can pick. The model stays cached for the next Enter.
				e.Handled = true;
            }
        }
    }
}
