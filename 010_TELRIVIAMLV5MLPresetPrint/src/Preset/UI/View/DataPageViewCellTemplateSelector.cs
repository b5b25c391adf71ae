/*
 * Picks the editor template for each cell of a DevExpress grid by combining the cell's column with
 * the PresetDataEditorSettings of its row. Templates are looked up by resource key from the cell's
 * container. The keys SimpleTextEdit, CalendarEdit, GraphicListEdit, TableListEdit and
 * MaskedTextEdit must therefore be reachable from the cell's resource scope. A missing key, or a
 * resource that is not a DataTemplate, yields null.
 */
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Grid;
using TELRIVIA.MLV5.Common.Preset.UI.View;

namespace TELRIVIA.MLV5.MLPresetPrint.Preset.UI.View
{
    /// <summary>
    /// 一覧グリッドのセルテンプレートセレクタ
    /// </summary>
	public class DataPageViewCellTemplateSelector : DataTemplateSelector
	{
		/// <summary>
		/// Only rows of editor type InputValue or PrintQuantity get a specialised editor. The
		/// checks run in a fixed order, so an input that qualifies for both a calendar and a list
		/// gets the calendar.
		/// </summary>
		public override DataTemplate SelectTemplate(object item, DependencyObject container)
		{
			//---------------------------------------------------------------------
			//	MLPreset入力データ＋一覧グリッドの１セルの情報が寸法返されます
			//---------------------------------------------------------------------
			//	container	System.Windows.Media.Visual	{DevExpress.Xpf.Grid.GridCellPresenter}
			//	item		DevExpress.Xpf.Grid.EditGridCellData  {cellRowData}
			//	row_data	DevExpress.Xpf.Grid.GridRowData  {RowData}
			//---------------------------------------------------------------------
			EditGridCellData cell_data = item as EditGridCellData;
			// The container is used only as the starting point for TryFindResource, which searches
			// upward through its element tree and then the application resources.
			FrameworkElement row_data = container as FrameworkElement;
            //---------------------------------------------------------------------
			if (cell_data != null && row_data != null)
			{
				// Settings are fetched per row, so cells of the same column can get different
				// editors in different rows. A null result sends every cell of that row to the
				// plain text editor.
				PresetDataEditorSettings ml_settings = 
					DataPageView.GetRowSetting(cell_data.RowData.Row);
				//---------------------------------------------------------------------
				//	cell_data.Column.Name == "colCaption"　キャプション列
				//	cell_data.Column.Name == "colEditValue"　入力値の編集列(StatusInfo以外)
				//---------------------------------------------------------------------
				//	マスター編集画面の[一覧編集グリッド]内の各セルに表示する
				//	エディタのテンプレートを変更するための処理
				//---------------------------------------------------------------------
                TELRIVIA.MLV5.Common.Input.Data.Input input = ml_settings != null ? ml_settings.MLFileInputItem : null;
				//---------------------------------------------------------------------
				if (cell_data.Column == null || ml_settings == null)
				{
					// StatusInfo列
					return row_data.TryFindResource("SimpleTextEdit") as DataTemplate;
				}
				else
				{
					// The caption and edit-value columns always use the plain text editor whatever
					// the row's editor type, so only the remaining columns reach the editor-type
					// checks.
					if (cell_data.Column.Name == "colCaption" || cell_data.Column.Name == "colEditValue")
					{
						// キャプション列、StatusInfo
						return row_data.TryFindResource("SimpleTextEdit") as DataTemplate;
					}
					else
					{
                        // SearchKey rows, and any editor type other than InputValue and
                        // PrintQuantity, fall back to the plain text editor.
                        if (ml_settings.EditorType == Common.Preset.EnumEditorType.SearchKey)
						{
							// 項目編集（Select）
							return row_data.TryFindResource("SimpleTextEdit") as DataTemplate;
						}
                        else if (ml_settings.EditorType == Common.Preset.EnumEditorType.InputValue || ml_settings.EditorType == Common.Preset.EnumEditorType.PrintQuantity)
						{
							// 項目編集（InputDisable/InputEnable）
                            if (input.IsShownCalendar(true))
							{
								//---------------------------------------------------------------------
								//	カレンダ表示
								//---------------------------------------------------------------------
								// カレンダー選択
								return row_data.TryFindResource("CalendarEdit") as DataTemplate;
							}
                            else if (input.IsShownGraphicList(true))
							{
								//---------------------------------------------------------------------
								//	グラフィックリスト選択表表示
								//---------------------------------------------------------------------
								// グラフィック選択
								return row_data.TryFindResource("GraphicListEdit") as DataTemplate;
							}
                            else if (input.IsShownTableList(true))
							{
								//---------------------------------------------------------------------
								//	一覧選択表表示
								//---------------------------------------------------------------------
								// 一覧選択
								return row_data.TryFindResource("TableListEdit") as DataTemplate;
							}
							else
							{
                                // This is reached only when no calendar or list is shown.
                                // Date-time input then gets a masked editor instead of free text.
                                if (input.IsInputDateTime)
								{
									//---------------------------------------------------------------------
									//	日時入力
									//---------------------------------------------------------------------
									// マスク付き
									return row_data.TryFindResource("MaskedTextEdit") as DataTemplate;
								}
								else
								{
									//---------------------------------------------------------------------
									//	通常のテキストエディタ設定
									//---------------------------------------------------------------------
									// 通常のテキストエディタ
									return row_data.TryFindResource("SimpleTextEdit") as DataTemplate;
								}
							}
						}
						else
						{
							// その他の項目編集
							return row_data.TryFindResource("SimpleTextEdit") as DataTemplate;
						}
					}
				}
				//---------------------------------------------------------------------
			}
			// Null is returned when the item is not an EditGridCellData or the container is not a
			// FrameworkElement.
			return null;
		}
	}
}
