/*
 * Code-behind for a WPF panel that edits a table object's basic settings: name, row and column
 * counts, line positions and thicknesses, border thickness, corner radius and overall size. The
 * values live in the TableData bound as DataContext (read through MyData), and the private Max…
 * properties and SetProp…/Set…Count methods turn those values into the allowed ranges of the spin
 * editors. Ten change flags record which ranges are stale. OnDataPropertyChanged raises them
 * according to the property that changed, and each range is rebuilt lazily when its editor
 * receives PreviewKeyDown or PreviewMouseDown, or all at once when ShowInitial runs after a new
 * DataContext. The Validate handlers check typed values against those ranges or the cached row and
 * column maxima while focus is inside the panel, and focus changes swap the description shown by
 * the parent panel.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using DevExpress.Xpf.Editors;
using DevExpress.XtraEditors.DXErrorProvider;

using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Printer;
using TELRIVIA.MLV5.MLDesign.Design.UI.DataPanels.Table.Data;

using LibUI = TELRIVIA.MLV5.LibUI;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.DataPanels.Table
{
	using Manager = TELRIVIA.MLV5.MLDesign.Manager;
	public partial class SetBasic : PanelContentBase
	{
		#region 宣言

		/// <summary>
		/// Resource keys grouped to mirror the editors on the panel; the strings are passed to
		/// GetString and ShowDescription, which look up the displayed text.
		/// </summary>
		private static class Const
		{
			internal static class ValidateToolTip
			{
				internal const string ObjectName = "LblObjectName.Content";
				internal const string Height = "LblHeight.Content";
				internal const string Width = "LblWidth.Content";
			}
			internal static class ObjectName
			{
				/// <summary>
				/// Length bounds passed to LibUI.ValidateString when the object name is validated,
				/// so a name must have between 1 and 128 characters inclusive.
				/// </summary>
				internal static class Length
				{
					internal const int Min = 1;
					internal const int Max = 128;
				}
			}
			/// <summary>
			/// Title/Content key pairs chosen in UIElement_IsKeyboardFocusWithinChanged by which
			/// editor gained focus; the Title keys also label the validation messages.
			/// </summary>
			internal static class Description
			{
				internal static class Row
				{
					internal static class RowCount
					{
						internal const string Title = "RowCount.DescriptionTitle";
						internal const string Content = "RowCount.DescriptionContent";
					}
					internal static class VerticalLocation
					{
						internal const string Title = "VerticalLocation.DescriptionTitle";
						internal const string Content = "VerticalLocation.DescriptionContent";
					}
					internal static class HorizontalLineThickness
					{
						internal const string Title = "HorizontalLineThickness.DescriptionTitle";
						internal const string Content = "HorizontalLineThickness.DescriptionContent";
					}

					internal static class HasVerticalLocation
					{
						internal const string Title = "HasVerticalLocation.DescriptionTitle";
						internal const string Content = "HasVerticalLocation.DescriptionContent";
					}

					internal static class HolizentalLineNumber
					{
						internal const string Title = "HolizentalLineNumber.DescriptionTitle";
						internal const string Content = "HolizentalLineNumber.DescriptionContent";
					}
				}
				internal static class Column
				{
					internal static class ColumnCount
					{
						internal const string Title = "ColumnCount.DescriptionTitle";
						internal const string Content = "ColumnCount.DescriptionContent";
					}
					internal static class HorizontalLocation
					{
						internal const string Title = "HorizontalLocation.DescriptionTitle";
						internal const string Content = "HorizontalLocation.DescriptionContent";
					}
					internal static class VerticalLineThickness
					{
						internal const string Title = "VerticalLineThickness.DescriptionTitle";
						internal const string Content = "VerticalLineThickness.DescriptionContent";
					}
					internal static class HasHorizontalLocation
					{
						internal const string Title = "HasHorizontalLocation.DescriptionTitle";
						internal const string Content = "HasHorizontalLocation.DescriptionContent";
					}

					internal static class VerticalLineNumber
					{
						internal const string Title = "VerticalLineNumber.DescriptionTitle";
						internal const string Content = "VerticalLineNumber.DescriptionContent";
					}
				}
				internal static class Border
				{
					internal static class BorderThickness
					{
						internal const string Title = "BorderThickness.DescriptionTitle";
						internal const string Content = "BorderThickness.DescriptionContent";
					}
					internal static class CornerRadius
					{
						internal const string Title = "CornerRadius.DescriptionTitle";
						internal const string Content = "CornerRadius.DescriptionContent";
					}
				}
				internal static class Width
				{
					internal const string Title = "Width.DescriptionTitle";
					internal const string Content = "Width.DescriptionContent";
				}
				internal static class Height
				{
					internal const string Title = "Height.DescriptionTitle";
					internal const string Content = "Height.DescriptionContent";
				}
				internal static class ObjectName
				{
					internal const string Title = "ObjectName.DescriptionTitle";
					internal const string Content = "ObjectName.DescriptionContent";
				}
			}
			internal static class LblUnit
			{
				/// <summary>
				/// Format keys that receive Manager.Design.CoordinateUnitString as an argument in
				/// ShowCoordinateUnitString, so the unit labels and size group header follow the
				/// current coordinate unit.
				/// </summary>
				internal const string Content = "LblUnit.Content";
			}
			internal static class GrpSizeUnit
			{
				internal const string Header = "GrpSizeUnit.Header";
			}
		}

		/// <summary>
		/// Upper bound for the row count, cached by SetRowCount. spnRowCount_Validate reads it, and
		/// SetRowCount reuses it when the space left under the last row is thinner than one line;
		/// it keeps its old value whenever SetRowCount returns early.
		/// </summary>
		private int m_nRowCountMax;
		/// <summary>
		/// Column counterpart of m_nRowCountMax, cached by SetColumnCount and read by
		/// spnColumnCount_Validate.
		/// </summary>
		private int m_nColumnCountMax;
		/// <summary>
		/// Panel passed to the constructor; used to show the default description and to forward
		/// UpdatingData/UpdatedData notifications.
		/// </summary>
		private Panel m_oParentPanel;

		#endregion

		#region 構築

		public SetBasic(Panel oParentPanel)
			: base(oParentPanel)
		{
			InitializeComponent();
			// Stored after InitializeComponent so the parent panel is available to every later
			// handler.
			m_oParentPanel = oParentPanel;
		}

		#endregion
		#region 変更フラグ

		/// <summary>
		/// Dirty flags, one per range-limited editor. They start true so the first interaction or
		/// ShowInitial computes every range; each SetProp…/Set…Count method clears its own flag
		/// before recomputing, and OnDataPropertyChanged raises the flags whose ranges depend on
		/// the changed property.
		/// </summary>
		private bool m_bRowCountChanged = true;
		private bool m_bVerticalLocationChanged = true;
		private bool m_bHorizontalLocationChanged = true;
		private bool m_bHorizontalLineThicknessChanged = true;
		private bool m_bColumnCountChanged = true;
		private bool m_bVerticalLineThicknessChanged = true;
		private bool m_bBorderThicknessChanged = true;
		private bool m_bCornerRadiusChanged = true;
		private bool m_bHeightChanged = true;
		private bool m_bWidthChanged = true;

		/// <summary>
		/// False from the DataContextChanged event until ShowInitial finishes, so SetBasic_Updated
		/// does not report to the parent panel while a new data object is being loaded into the
		/// editors.
		/// </summary>
		private bool m_bDataContextChanged;

		#endregion
		#region プロパティ

		/// <summary>
		/// DataContextプロパティ
		/// </summary>
		public TableData MyData
		{
			// Returns null when the DataContext is not a TableData; most members below dereference
			// MyData without checking, so they rely on a TableData being bound.
			get { return this.DataContext as TableData; }
			set
			{
				// Assigning DataContext raises UserControlDataContextChanged (clearing
				// m_bDataContextChanged) before ShowInitial reloads every range and sets the flag
				// again.
				this.DataContext = value;
				ShowInitial();
			}
		}


		/// <summary>
		/// Largest allowed thickness for the vertical lines between columns. With explicit column
		/// positions it walks the column boundaries and keeps the tightest gap; otherwise it shares
		/// the inner width evenly over ColumnCount-1 lines. The result is assigned to an int, so
		/// divisions truncate.
		/// </summary>
		private int MaxVerticalLineThickness
		{
			get
			{
				int nMaxWidth = 0;

				// Explicit column positions: the limit comes from the spacing reported by
				// GetLeftLocation/GetRightLocation.
				if (MyData.SourceData.HasHorizontalLocation)
				{
					if (MyData.SourceData.HorizontalLocation.Count == 1)
					{
						// A single position entry means there is no interior gap to measure, so
						// the border limit from XMaxBorderThickness is used instead.
						nMaxWidth = XMaxBorderThickness;
					}
					else
					{
						// Sliding window over boundaries: nLeftPositionTemp starts inside the left
						// border and nRightPositionTemp at the first column's right edge; both
						// move one column to the right after each loop pass.
						int nLeftPositionTemp = MyData.SourceData.GetLeftLocation(1) + MyData.SourceData.BorderThickness;
						int nRightPositionTemp = MyData.SourceData.GetRightLocation(1);

						int nPosTemp = 0;
						int nMaxHolizeonTemp;

						//端から垂直横線間を調べる
						for (int i = 1; i < MyData.SourceData.ColumnCount; i++)
						{
							//表の終わり
							if (i + 1 == MyData.SourceData.ColumnCount)
							{
								//枠線を計算値から引くこと
								nPosTemp = MyData.SourceData.GetRightLocation(i + 1) - MyData.SourceData.BorderThickness;
								// For the final column the candidate is the right edge minus the
								// border, the absolute position rather than half a gap, so it
								// takes part in the minimum test like any other candidate.
								nMaxHolizeonTemp = nPosTemp;
							}
							else
							{
								nPosTemp = MyData.SourceData.GetRightLocation(i + 1);
								// Half the gap to the next boundary, truncated, then capped by the
								// width of the previous column so a line centred on the boundary
								// fits on both sides.
								nMaxHolizeonTemp = (nPosTemp - nRightPositionTemp) / 2;

								//左側の垂直横線との距離の半分より大きかったら、
								//それを入れること
								if (nMaxHolizeonTemp > nRightPositionTemp - nLeftPositionTemp)
								{
									nMaxHolizeonTemp = nRightPositionTemp - nLeftPositionTemp;
								}
							}

							//最大値を保存する
							if (nMaxWidth > nMaxHolizeonTemp * 2 || nMaxWidth == 0)
							{
								// Keeps the smallest doubled candidate minus one; 0 means nothing
								// stored yet. Example: ColumnCount 3, border 2, GetLeftLocation(1)
								// 0, GetRightLocation 30, 60, 100. Window 2..30; i=1 gives
								// (60-30)/2=15, under the cap 28, so result 29. Window 30..60; i=2
								// is last, candidate 98, and 29 is not above 196, so 29 stays. If
								// the loop never runs the result stays 0 and
								// SetPropVerticalLineThickness lifts it to 1.
								nMaxWidth = nMaxHolizeonTemp * 2 - 1;
							}

							// Shift the window so the next pass measures against the column just
							// processed.
							nLeftPositionTemp = nRightPositionTemp;
							nRightPositionTemp = nPosTemp;
						}

					}
				}
				else
				{
					if (MyData.SourceData.ColumnCount > 1)
					{
						// Even sharing: Width 100, BorderThickness 2, ColumnCount 3 gives
						// (100-4)/2 = 48.
						nMaxWidth = (MyData.SourceData.Width - (MyData.SourceData.BorderThickness * 2)) / (MyData.SourceData.ColumnCount - 1);
					}
					else
					{
						// A single column has no interior line, so the whole inner width is the
						// bound.
						nMaxWidth = MyData.SourceData.Width - (MyData.SourceData.BorderThickness * 2);
					}
				}

				return nMaxWidth;
			}
		}


		/// <summary>
		/// Largest allowed border thickness as limited by the horizontal extent: it measures the
		/// leftmost and rightmost column against the border and half a vertical line and keeps the
		/// smaller. SetPropBorderThickness combines it with YMaxBorderThickness.
		/// </summary>
		private int XMaxBorderThickness
		{
			get
			{
				int nMaxLeftBorderWidth = 0;

				if (MyData.SourceData.HasHorizontalLocation)
				{
					//列数が１の場合は、枠線のサイズのみになる
					if (MyData.SourceData.HorizontalLocation.Count == 1)
					{
						// With one position entry only the border competes for the width; the -1
						// keeps at least one unit of interior. Example: Width 100, BorderThickness
						// 2 gives 95.
						nMaxLeftBorderWidth = MyData.SourceData.Width - (MyData.SourceData.BorderThickness * 2) - 1;
					}
					else
					{
						// Room at the left is the first column's right edge minus half a line and
						// the current border; the next line measures the last column's left edge
						// from the right side in the same way.
						int nMaxLeftWidth = MyData.SourceData.GetRightLocation(1) - (MyData.SourceData.VerticalLineThickness / 2) - MyData.SourceData.BorderThickness;
						int nMaxRightWidth = MyData.SourceData.Width - MyData.SourceData.GetLeftLocation(MyData.SourceData.ColumnCount) - (MyData.SourceData.VerticalLineThickness / 2) - MyData.SourceData.BorderThickness;

						//左端と右端を調べて、小さい方を出力する
						if (nMaxLeftWidth < nMaxRightWidth)
						{
							nMaxLeftBorderWidth = nMaxLeftWidth;
						}
						else
						{
							nMaxLeftBorderWidth = nMaxRightWidth;
						}
					}
				}
				else
				{
					// Without explicit positions: half of what the interior lines leave over.
					// Width 100, VerticalLineThickness 2, ColumnCount 3 gives (100-4)/2 = 48.
					nMaxLeftBorderWidth = (MyData.SourceData.Width - (MyData.SourceData.VerticalLineThickness * (MyData.SourceData.ColumnCount - 1))) / 2;
				}
				return nMaxLeftBorderWidth;
			}
		}

		/// <summary>
		/// Row counterpart of MaxVerticalLineThickness, using top/bottom locations, RowCount and
		/// Height; the same sliding window and minimum rule apply.
		/// </summary>
		private int MaxHorizontalLineThickness
		{
			get
			{
				int nMaxHeight = 0;

				if (MyData.SourceData.HasVerticalLocation)
				{
					//行数が１の場合は、枠線のサイズのみになる
					if (MyData.SourceData.VerticalLocation.Count == 1)
					{
						// One position entry: fall back to the border limit from
						// YMaxBorderThickness.
						nMaxHeight = YMaxBorderThickness;
					}
					else
					{
						//上部から間を調べる
						int nTopPositionTemp = MyData.SourceData.GetTopLocation(1) + MyData.SourceData.BorderThickness;
						int nBottomPositionTemp = MyData.SourceData.GetBottomLocation(1);

						int nPosTemp = 0;
						int nMaxVerticalTemp;

						for (int i = 1; i < MyData.SourceData.RowCount; i++)
						{
							//表の終わり
							if (i + 1 == MyData.SourceData.RowCount)
							{
								//枠線を計算値から引くこと
								nPosTemp = MyData.SourceData.GetBottomLocation(i + 1) - MyData.SourceData.BorderThickness;
								nMaxVerticalTemp = nPosTemp;
							}
							else
							{
								nPosTemp = MyData.SourceData.GetBottomLocation(i + 1);
								// Half the gap to the next row boundary, truncated, capped by the
								// height of the previous row.
								nMaxVerticalTemp = (nPosTemp - nBottomPositionTemp) / 2;

								//上側の水平横線との距離の半分より大きかったら、
								//それを入れること
								if (nMaxVerticalTemp > nBottomPositionTemp - nTopPositionTemp)
								{
									nMaxVerticalTemp = nBottomPositionTemp - nTopPositionTemp;
								}
							}

							//最大値を保存する
							if (nMaxHeight > nMaxVerticalTemp * 2 || nMaxHeight == 0)
							{
								// Stores the smallest doubled candidate minus one; a 0 result
								// (loop skipped) is lifted to 1 by SetPropHorizontalLineThickness.
								nMaxHeight = nMaxVerticalTemp * 2 - 1;
							}

							nTopPositionTemp = nBottomPositionTemp;
							nBottomPositionTemp = nPosTemp;
						}

					}
				}
				else
				{
					if (MyData.SourceData.RowCount > 1)
					{
						// Even sharing: Height 200, BorderThickness 2, RowCount 5 gives (200-4)/4
						// = 49.
						nMaxHeight = (MyData.SourceData.Height - (MyData.SourceData.BorderThickness * 2)) / (MyData.SourceData.RowCount - 1);
					}
					else
					{
						nMaxHeight = MyData.SourceData.Height - (MyData.SourceData.BorderThickness * 2);
					}
				}

				return nMaxHeight;
			}
		}

		/// <summary>
		/// Row counterpart of XMaxBorderThickness: the tighter of the room above the first row and
		/// below the last row, or half of the height left by the row lines.
		/// </summary>
		private int YMaxBorderThickness
		{
			get
			{
				int nMaxTopBorderHeight = 0;

				if (MyData.SourceData.HasVerticalLocation)
				{
					//行数が１の場合は、枠線のサイズのみになる
					if (MyData.SourceData.VerticalLocation.Count == 1)
					{
						// Example: Height 60, BorderThickness 3 gives 60-6-1 = 53.
						nMaxTopBorderHeight = MyData.SourceData.Height - (MyData.SourceData.BorderThickness * 2) - 1;
					}
					else
					{
						int nMaxTopHeight = MyData.SourceData.GetBottomLocation(1) - (MyData.SourceData.HorizontalLineThickness / 2) - MyData.SourceData.BorderThickness;

						int nMaxBottomHeight = MyData.SourceData.Height - MyData.SourceData.GetTopLocation(MyData.SourceData.RowCount) - (MyData.SourceData.HorizontalLineThickness / 2) - MyData.SourceData.BorderThickness;

						//上部と下部を調べて、小さい方を格納する
						if (nMaxTopHeight < nMaxBottomHeight)
						{
							nMaxTopBorderHeight = nMaxTopHeight;
						}
						else
						{
							nMaxTopBorderHeight = nMaxBottomHeight;
						}
					}
				}
				else
				{
					// Height 200, HorizontalLineThickness 4, RowCount 5 gives (200-16)/2 = 92.
					nMaxTopBorderHeight = (MyData.SourceData.Height - (MyData.SourceData.HorizontalLineThickness * (MyData.SourceData.RowCount - 1))) / 2;
				}

				return nMaxTopBorderHeight;
			}
		}
		#endregion
		#region メソッド

		#region パネル共通メソッド

		/// <summary>
		/// 初期フォーカス設定
		/// </summary>
		public override void SetFocus()
		{
			// The object name box gets initial focus.
			this.txtObjectName.Focus();
		}

		/// <summary>
		/// 定義情報変更時に呼ばれるメソッド
		/// </summary>
		/// <param name="sPropertyName"></param>
		public override void OnDesignSettingsChanged(string sPropertyName)
		{
			// Only printer and unit settings matter here; any other property name is ignored.
			switch (sPropertyName)
			{
				case "PrinterModel":
				case "PrinterDpm":
					ShowUpdatePrinter();
					break;

				case "CoordinateUnit":
					ShowUpdateUnit();
					break;

				// A null name means all settings changed, so both printer-dependent ranges and
				// unit displays are refreshed.
				case null:
					ShowUpdatePrinter();
					ShowUpdateUnit();
					break;
			}
		}

		/// <summary>
		/// データのプロパティ変更時に、呼ばれるメソッド
		/// </summary>
		/// <param name="sPropertyName"></param>
		public override void OnDataPropertyChanged(string sPropertyName)
		{
			// Two passes over the changed property name: the first performs immediate side effects
			// such as renames, group enabling and corner radius enabling; the second raises the
			// dirty flags whose ranges depend on that property. Property names must match the
			// data's exact spellings, including DataHolizentalLineNumber.
			switch (sPropertyName)
			{
				case "Name":
					//データの変更時にグループのオブジェクト名を置き換える
					Manager.Design.UpdateGroupingObjectName(BeforeObjectName, MyData.SourceData.Name);
					// Remembering the new name makes the next rename pass this value as the old
					// name to UpdateGroupingObjectName.
					BeforeObjectName = MyData.SourceData.Name;
					break;
				case "DataRowCount":
					ShowUpdateRowGroup();
					break;
				case "DataColumnCount":
					ShowUpdateColGroup();
					break;
				case "PrintColor":
					SetCornerRadiusEnable();
					break;
				case "Height":
				case "Width":
					// Size changes alter the corner radius limit, which is rebuilt by the
					// SetPropCornerRadius call at the end.
					m_bCornerRadiusChanged = true;
					break;
			}
			// Row-side properties invalidate row, height and border ranges; column-side ones
			// invalidate column, width and border ranges; BorderThickness touches both sides.
			switch (sPropertyName)
			{
				case "DataRowCount":
				case "DataHolizentalLineNumber":
				case "DataVerticalLocation":
				case "Height":
					m_bHorizontalLineThicknessChanged = true;
					m_bVerticalLocationChanged = true;
					m_bCornerRadiusChanged = true;
					m_bRowCountChanged = true;
					m_bBorderThicknessChanged = true;
					m_bHeightChanged = true;
					break;
				case "HorizontalLineThickness":
					m_bHorizontalLineThicknessChanged = true;
					m_bRowCountChanged = true;
					m_bBorderThicknessChanged = true;
					m_bHeightChanged = true;
					break;
				case "DataColumnCount":
				case "DataVerticalLineNumber":
				case "DataHorizontalLocation":
				case "Width":
					m_bVerticalLineThicknessChanged = true;
					m_bHorizontalLocationChanged = true;
					m_bCornerRadiusChanged = true;
					m_bColumnCountChanged = true;
					m_bBorderThicknessChanged = true;
					m_bWidthChanged = true;
					break;
				case "VerticalLineThickness":
					m_bVerticalLineThicknessChanged = true;
					m_bColumnCountChanged = true;
					m_bBorderThicknessChanged = true;
					m_bWidthChanged = true;
					break;
				// The border eats into both dimensions, so every line, location, count and size
				// range is marked stale.
				case "BorderThickness":
					m_bVerticalLineThicknessChanged = true;
					m_bHorizontalLocationChanged = true;
					m_bVerticalLocationChanged = true;
					m_bHorizontalLineThicknessChanged = true;
					m_bRowCountChanged = true;
					m_bColumnCountChanged = true;
					m_bWidthChanged = true;
					m_bHeightChanged = true;
					break;
				case "CornerRadius":
					m_bCornerRadiusChanged = true;
					break;
				case "HasHorizontalLocation":
					// チェックを入れた時は、縦線範囲１を選択させる
					if (MyData.SourceData.HasHorizontalLocation)
					{
						// Turning on explicit column positions resets the selected line number to
						// 1 so the position editor targets a line that exists.
						MyData.DataVerticalLineNumber = 1;
					}
					m_bWidthChanged = true;
					break;
				case "HasVerticalLocation":
					m_bHeightChanged = true;
					// チェックを入れた時は、横線範囲１を選択させる
					if (MyData.SourceData.HasVerticalLocation)
					{
						MyData.DataHolizentalLineNumber = 1;
					}
					break;

			}
			// Runs after every data change, so the corner radius range and the stored radius are
			// corrected right away when the flag is set, not just when the editor is next touched.
			SetPropCornerRadius();
		}

		/// <summary>
		/// DataContextが変更されたら、呼ばれるメソッド
		/// </summary>
		private void ShowInitial()
		{
			// Reloads every editor for a newly bound TableData; the try/finally makes sure
			// m_bDataContextChanged is set even when the early return below is taken.
			try
			{
				//初期化が完了するまで、プロパティ変更イベントを実行しない
				if (!IsInitialized) return;

				//デフォルトの説明文を表示する
				m_oParentPanel.ShowDescription();

				//変更前オブジェクト名を格納する
				BeforeObjectName = MyData.SourceData.Name;

				//表を設定する
				m_bRowCountChanged = true;
				m_bVerticalLocationChanged = true;
				m_bHorizontalLocationChanged = true;
				m_bHorizontalLineThicknessChanged = true;
				m_bColumnCountChanged = true;
				m_bVerticalLineThicknessChanged = true;
				m_bBorderThicknessChanged = true;
				m_bCornerRadiusChanged = true;
				m_bHeightChanged = true;
				// With all flags raised every range below is recomputed; ShowUpdatePrinter forces
				// corner radius, height and width first and clears the corner flag, so the later
				// SetPropCornerRadius call only does work when printer info was missing.
				m_bWidthChanged = true;

				//高さ、幅の表示を更新する
				this.ShowUpdatePrinter();

				//座標単位
				ShowCoordinateUnitString();

				//行数を取得
				this.SetRowCount();
				//垂直行線の位置
				this.SetPropVerticalLocation();
				//列線の太さ
				this.SetPropHorizontalLineThickness();
				//列数を取得
				this.SetColumnCount();
				//水平列線の位置
				this.SetPropHorizontalLocation();
				//垂直列線の太さ
				this.SetPropVerticalLineThickness();
				//枠線の太さを取得
				this.SetPropBorderThickness();
				//角丸の半径
				this.SetPropCornerRadius();
				//角丸の半径有効
				this.SetCornerRadiusEnable();

				//行線グループの表示を制御する
				this.ShowUpdateRowGroup();
				//列線グループの表示を制御する
				this.ShowUpdateColGroup();
			}
			finally
			{
				// Updates raised from now on are real edits and are passed to the parent panel by
				// SetBasic_Updated.
				m_bDataContextChanged = true;
			}
		}

		/// <summary>
		/// プリンタの表示を更新する
		/// </summary>
		private void ShowUpdatePrinter()
		{
			//プリンタの変更を反映させる
			//初期化が完了するまで、プロパティ変更イベントを実行しない
			if (!this.IsInitialized) return;
			// Without printer info the size limits cannot be computed, so the current ranges are
			// left as they are.
			if (Manager.Design.PrinterInfo == null) return;

			//角丸の半径
			this.SetPropCornerRadius(true);
			//デザインラベルの高さ
			this.SetPropHeight(true);
			//デザインラベルの幅
			this.SetPropWidth(true);
		}

		/// <summary>
		/// 座標単位を更新する
		/// </summary>
		private void ShowUpdateUnit()
		{
			if (!this.IsInitialized) return;
			// Needs the design settings before reading the coordinate unit.
			if (Manager.Design.Settings == null) return;

			ShowCoordinateUnitString();

			// Every dimension editor receives the same unit so their displayed values stay
			// consistent with the unit labels.
			EnumCoordinateUnit nSelect = Manager.Design.CoordinateUnit;

			//垂直行線の位置
			spnVerticalLocation.CoordinateUnit = nSelect;
			//列線の太さ
			spnHorizontalLineThickness.CoordinateUnit = nSelect;
			//水平列線の位置
			spnHorizontalLocation.CoordinateUnit = nSelect;
			//垂直列線の太さ
			spnVerticalLineThickness.CoordinateUnit = nSelect;
			//枠線の太さ
			spnBorderThickness.CoordinateUnit = nSelect;
			//角丸の半径
			spnCornerRadius.CoordinateUnit = nSelect;
			//デザインラベルの高さ
			spnHeight.CoordinateUnit = nSelect;
			//デザインラベルの幅
			spnWidth.CoordinateUnit = nSelect;
		}

		/// <summary>
		/// 座標単位文字列を更新する
		/// </summary>
		private void ShowCoordinateUnitString()
		{
			// One formatted unit string is shared by all unit labels.
			string sString = GetString(Const.LblUnit.Content, Manager.Design.CoordinateUnitString);
			this.lblVerticalLocationUnit.Content = sString;
			this.lblHorizontalLineThicknessUnit.Content = sString;
			this.lblHorizontalLocationUnit.Content = sString;
			this.lblVerticalLineThicknessUnit.Content = sString;
			this.lblBorderThicknessUnit.Content = sString;
			this.lblCornerRadiusUnit.Content = sString;
			this.grpSize.Header = GetString(Const.GrpSizeUnit.Header, Manager.Design.CoordinateUnitString);
		}

		/// <summary>
		/// 角丸半径の有効無効を設定する
		/// </summary>
		private void SetCornerRadiusEnable()
		{
			// Corner radius is disabled in reverse printing, which needs square corners; in any
			// other colour mode the editor is enabled.
			if (MyData.SourceData.PrintColor == EnumPrintColor.Reverse)
			{
				this.spnCornerRadius.IsEnabled = false;
			}
			else
			{
				this.spnCornerRadius.IsEnabled = true;
			}
		}

		/// <summary>
		/// 行線グループの表示を制御する
		/// </summary>
		private void ShowUpdateRowGroup()
		{
			// Line thickness and explicit row positions only make sense with at least two rows,
			// since a single row has no interior line.
			int nMin = 1;

			// 行数が２行以上もつ場合のみ「縦線範囲を指定する」チェックボックスをアクティブにする
			if (MyData.DataRowCount >= 2)
			{
				// アクティブ
				spnHorizontalLineThickness.IsEnabled = true;
				chkHasVerticalLocation.IsEnabled = true;
				// 行線範囲の設定を変更する
				spnHolizentalLineNumber.MinValue = nMin;
				// Line numbers run from 1 to rows minus one; with DataRowCount 4 the editor
				// accepts 1 to 3.
				spnHolizentalLineNumber.MaxValue = MyData.DataRowCount - 1;
			}
			else
			{
				// 非アクティブ
				if (MyData.SourceData.HasVerticalLocation) MyData.SourceData.HasVerticalLocation = false;
				// The explicit-position option is switched off in the data before the check box is
				// disabled, so a single-row table never keeps explicit positions.
				chkHasVerticalLocation.IsEnabled = false;
				spnHorizontalLineThickness.IsEnabled = false;
			}
		}

		/// <summary>
		/// 列線グループの表示を制御する
		/// </summary>
		private void ShowUpdateColGroup()
		{
			// Column counterpart of ShowUpdateRowGroup.
			int nMin = 1;

			// 列数が２列以上もつ場合のみ「横線範囲を指定する」チェックボックスをアクティブにする
			if (MyData.DataColumnCount >= 2)
			{
				// アクティブ
				spnVerticalLineThickness.IsEnabled = true;
				chkHasHorizontalLocation.IsEnabled = true;
				// 列線範囲の設定を変更する
				spnVerticalLineNumber.MinValue = nMin;
				// With DataColumnCount 5 the line number editor accepts 1 to 4.
				spnVerticalLineNumber.MaxValue = MyData.DataColumnCount - 1;
			}
			else
			{
				// 非アクティブ
				if (MyData.SourceData.HasHorizontalLocation) MyData.SourceData.HasHorizontalLocation = false;
				chkHasHorizontalLocation.IsEnabled = false;
				spnVerticalLineThickness.IsEnabled = false;
			}
		}

		/// <summary>
		/// 行数の最大値を取得する
		/// </summary>
		private void SetRowCount()
		{
			// The flag is cleared before the thickness check, so a zero thickness leaves the
			// maximum unchanged until another change raises the flag.
			if (m_bRowCountChanged)
			{
				m_bRowCountChanged = false;

				//線の太さが０の場合はここから先は行わない
				if (MyData.SourceData.HorizontalLineThickness <= 0) return;

				double dPickUpsMax;
				double dUpperSideHeight;

				if (MyData.SourceData.HasVerticalLocation)
				{
					// 上部から背景線（－下部）までの長さ
					dUpperSideHeight = MyData.SourceData.Height - MyData.SourceData.BorderThickness - (MyData.SourceData.GetTopLocation(MyData.SourceData.RowCount) + MyData.SourceData.HorizontalLineThickness / 2);

					// Explicit positions: extra rows that fit under the last row at one line
					// thickness are added to the current count. Height 200, BorderThickness 2,
					// GetTopLocation(RowCount) 150, thickness 4: 200-2-(150+2) = 46, 46/4 = 11.5,
					// plus RowCount 5 gives 16.5.
					if (dUpperSideHeight >= MyData.SourceData.HorizontalLineThickness)
					{
						// 行線の太さで背景の高さを割る。
						dPickUpsMax = dUpperSideHeight / MyData.SourceData.HorizontalLineThickness;
						dPickUpsMax += MyData.SourceData.RowCount;
					}
					else
					{
						// Less than one line of space left: keep the previous maximum.
						dPickUpsMax = m_nRowCountMax;
					}
				}
				else
				{
					// 設計ラベルの高さ - 枠線の太さ（上下）
					dPickUpsMax = (MyData.SourceData.Height - MyData.SourceData.BorderThickness * 2) / MyData.SourceData.HorizontalLineThickness;
				}

				// Truncated to whole rows: 16.5 becomes 16. Without explicit positions the branch
				// above uses integer division, e.g. Height 200, border 2, thickness 4 gives 49.
				m_nRowCountMax = (int)Math.Floor(dPickUpsMax);

				// 最小値と比較する
				if ((decimal)m_nRowCountMax >= spnRowCount.MinValue)
				{
					// The editor's maximum is only changed when it would not fall below its
					// minimum; m_nRowCountMax itself is stored either way.
					spnRowCount.MaxValue = m_nRowCountMax;
				}
			}

		}

		/// <summary>
		/// 垂直行線の位置の最大値を取得する
		/// </summary>
		private void SetPropVerticalLocation()
		{
			// Called lazily from the position editor's preview handlers and from ShowInitial.
			if (m_bVerticalLocationChanged)
			{
				m_bVerticalLocationChanged = false;

				// The position of the selected row line may range from just inside its own row to
				// just inside the next one, each side kept half a line thickness away from that
				// boundary.
				decimal nMaxVerticalLocation = MyData.SourceData.GetBottomLocation(MyData.DataHolizentalLineNumber + 1) - MyData.SourceData.GetBottomBorderThickness(MyData.DataHolizentalLineNumber + 1) - MyData.SourceData.HorizontalLineThickness / 2;
				decimal nMinVerticalLocation = MyData.SourceData.GetTopLocation(MyData.DataHolizentalLineNumber) + MyData.SourceData.GetTopBorderThickness(MyData.DataHolizentalLineNumber) + MyData.SourceData.HorizontalLineThickness / 2;

				// An empty or non-positive range collapses to the minimum so the editor always
				// receives min ≤ max.
				if (nMinVerticalLocation > nMaxVerticalLocation || nMaxVerticalLocation <= 0)
				{
					nMaxVerticalLocation = nMinVerticalLocation;
				}

				// Limits are given in dots together with the current unit and density.
				spnVerticalLocation.SetDotRange(Manager.Design.CoordinateUnit, Manager.Design.DotDensity, nMinVerticalLocation, nMaxVerticalLocation);
			}
		}

		/// <summary>
		///垂直行線の位置の最大最小値をクリアする。
		/// </summary>
		private void ClearMinMaxVerticalLocation()
		{
			// Called when the row line number editor is touched: the position range is dropped
			// with null bounds, and its OnValidate accepts any value until SetPropVerticalLocation
			// rebuilds the range, which needs m_bVerticalLocationChanged to be raised by a data
			// change.
			spnVerticalLocation.SetDotRange(Manager.Design.CoordinateUnit, Manager.Design.DotDensity, null, null);
		}

		/// <summary>
		/// 列線の太さの最大値を取得する
		/// </summary>
		private void SetPropHorizontalLineThickness()
		{
			if (m_bHorizontalLineThicknessChanged)
			{
				m_bHorizontalLineThicknessChanged = false;

				// Upper bound comes from MaxHorizontalLineThickness; the lower bound is one dot.
				decimal nMaxHorizontalLineThickness = MaxHorizontalLineThickness;
				decimal nMinHorizontalLineThickness = 1;

				// A bound of zero or less, e.g. when no gap was measured, is raised to 1 so the
				// range stays valid.
				if (nMinHorizontalLineThickness > nMaxHorizontalLineThickness || nMaxHorizontalLineThickness <= 0)
				{
					nMaxHorizontalLineThickness = nMinHorizontalLineThickness;
				}

				// The first device type uses the computed bound directly; other device types also
				// cap it at MmToDot(DotDensity, 100).
				if (Manager.Design.Settings.DeviceType == EnumDeviceType.TelriviaPrinter)
				{
					spnHorizontalLineThickness.SetDotRange(Manager.Design.CoordinateUnit, Manager.Design.DotDensity, nMinHorizontalLineThickness, nMaxHorizontalLineThickness);
				}
				else
				{
					decimal nMax;

					//DPM 範囲以内にしないと値によっては結果がおかしい
					if (nMaxHorizontalLineThickness < Library.MmToDot(Manager.Design.DotDensity, 100))
					{
						nMax = nMaxHorizontalLineThickness;
					}
					else
					{
						nMax = Library.MmToDot(Manager.Design.DotDensity, 100);
					}

					spnHorizontalLineThickness.SetDotRange(Manager.Design.CoordinateUnit, Manager.Design.DotDensity, nMinHorizontalLineThickness, nMax);
				}
			}
		}

		/// <summary>
		/// デザインラベルの高さの最大値を取得する
		/// </summary>
		private void SetPropHeight(bool bIsForce = false)
		{
			// Size limits need the initialized editor and the printer's Dpm.
			if (!this.IsInitialized) return;

			if (m_bHeightChanged || bIsForce)
			{
				// Flag cleared before the printer check, so when printer info is missing the range
				// stays as it is until a forced call from ShowUpdatePrinter or another change.
				m_bHeightChanged = false;

				PrinterInfo oPrinterInfo = Manager.Design.PrinterInfo;
				if (oPrinterInfo == null) return;

				if (Manager.Design.Settings.DeviceType == EnumDeviceType.TelriviaPrinter)
				{
					// The first device type is limited by the printable area height; both branches
					// use the data's HeightMinValue as minimum and the device Dpm, not DotDensity.
					spnHeight.SetDotRange(Manager.Design.CoordinateUnit, oPrinterInfo.Device.Dpm, MyData.SourceData.HeightMinValue, oPrinterInfo.Area.Height);
				}
				else
				{
					// Other device types get a fixed upper bound: 1456 converted by MmToDot at the
					// device Dpm.
					int nDpm = Library.MmToDot(oPrinterInfo.Device.Dpm, 1456);
					spnHeight.SetDotRange(Manager.Design.CoordinateUnit, oPrinterInfo.Device.Dpm, MyData.SourceData.HeightMinValue, nDpm);
				}
			}
		}

		/// <summary>
		/// デザインラベルの幅の最大値を取得する
		/// </summary>
		private void SetPropWidth(bool bIsForce = false)
		{
			if (!this.IsInitialized) return;
			if (m_bWidthChanged || bIsForce)
			{
				// Mirrors SetPropHeight, using WidthMinValue and the printable area width.
				m_bWidthChanged = false;

				PrinterInfo oPrinterInfo = Manager.Design.PrinterInfo;
				if (oPrinterInfo == null) return;

				if (Manager.Design.Settings.DeviceType == EnumDeviceType.TelriviaPrinter)
				{
					spnWidth.SetDotRange(Manager.Design.CoordinateUnit, oPrinterInfo.Device.Dpm, MyData.SourceData.WidthMinValue, oPrinterInfo.Area.Width);
				}
				else
				{
					int nDpm = Library.MmToDot(oPrinterInfo.Device.Dpm, 1456);
					spnWidth.SetDotRange(Manager.Design.CoordinateUnit, oPrinterInfo.Device.Dpm, MyData.SourceData.WidthMinValue, nDpm);
				}
			}
		}

		/// <summary>
		/// 列数の最大値を取得する
		/// </summary>
		private void SetColumnCount()
		{
			if (m_bColumnCountChanged)
			{
				// Column counterpart of SetRowCount; a zero thickness again leaves
				// m_nColumnCountMax unchanged.
				m_bColumnCountChanged = false;

				//線の太さが０の場合はここから先は行わない
				if (MyData.SourceData.VerticalLineThickness <= 0)
				{
					return;
				}

				double dLeftSideWidth;
				double dPickLeftsMax;

				if (MyData.SourceData.HasHorizontalLocation)
				{
					// Space right of the last column's left edge, less the border and half a line,
					// measures how many more columns of one line width would fit.
					dLeftSideWidth = MyData.SourceData.Width - MyData.SourceData.BorderThickness - (MyData.SourceData.GetLeftLocation(MyData.SourceData.ColumnCount) + MyData.SourceData.VerticalLineThickness / 2);

					//余り（左−左）を保管する
					if (dLeftSideWidth >= MyData.SourceData.VerticalLineThickness)
					{
						// 列線の太さで背景の幅を割る。
						dPickLeftsMax = dLeftSideWidth / MyData.SourceData.VerticalLineThickness;
						dPickLeftsMax += MyData.SourceData.ColumnCount;
					}
					else
					{
						// Less than one line of space left: keep the previous maximum.
						dPickLeftsMax = m_nColumnCountMax;
					}
				}
				else
				{
					// 設計ラベルの幅 - 枠線の太さ（左右）
					dPickLeftsMax = (MyData.SourceData.Width - MyData.SourceData.BorderThickness * 2) / MyData.SourceData.VerticalLineThickness;
				}

				// Truncated to whole columns.
				m_nColumnCountMax = (int)Math.Floor(dPickLeftsMax);

				// 最小値と比較する
				if ((decimal)m_nColumnCountMax >= spnColumnCount.MinValue)
				{
					spnColumnCount.MaxValue = m_nColumnCountMax;
				}
			}
		}

		/// <summary>
		/// 水平横線の位置の最大値を取得する
		/// </summary>
		private void SetPropHorizontalLocation()
		{
			if (m_bHorizontalLocationChanged)
			{
				m_bHorizontalLocationChanged = false;

				// Column counterpart of SetPropVerticalLocation, bounded by the selected line's
				// left and right neighbours.
				decimal nMaxHorizontalLocation = MyData.SourceData.GetRightLocation(MyData.DataVerticalLineNumber + 1) - MyData.SourceData.GetRightBorderThickness(MyData.DataVerticalLineNumber + 1) - MyData.SourceData.VerticalLineThickness / 2;
				decimal nMinHorizontalLocation = MyData.SourceData.GetLeftLocation(MyData.DataVerticalLineNumber) + MyData.SourceData.GetLeftBorderThickness(MyData.DataVerticalLineNumber) + MyData.SourceData.VerticalLineThickness / 2;

				if (nMinHorizontalLocation > nMaxHorizontalLocation || nMaxHorizontalLocation <= 0)
				{
					nMaxHorizontalLocation = nMinHorizontalLocation;
				}

				spnHorizontalLocation.SetDotRange(Manager.Design.CoordinateUnit, Manager.Design.DotDensity, nMinHorizontalLocation, nMaxHorizontalLocation);
			}
		}

		/// <summary>
		/// 水平横線の位置の最大最小値をクリアする
		/// </summary>
		private void ClearMinMaxHorizontalLocation()
		{
			// Same role as ClearMinMaxVerticalLocation, for the column line position editor.
			spnHorizontalLocation.SetDotRange(Manager.Design.CoordinateUnit, Manager.Design.DotDensity, null, null);
		}

		/// <summary>
		/// 垂直列線の太さの最大値を取得する
		/// </summary>
		private void SetPropVerticalLineThickness()
		{
			if (m_bVerticalLineThicknessChanged)
			{
				m_bVerticalLineThicknessChanged = false;

				// Upper bound from MaxVerticalLineThickness, lower bound one dot, with the same
				// device cap as the row thickness.
				decimal nMaxVerticalLineThickness = MaxVerticalLineThickness;
				decimal nMinVerticalLineThickness = 1;

				if (nMinVerticalLineThickness > nMaxVerticalLineThickness || nMaxVerticalLineThickness <= 0)
				{
					nMaxVerticalLineThickness = nMinVerticalLineThickness;
				}

				if (Manager.Design.Settings.DeviceType == EnumDeviceType.TelriviaPrinter)
				{
					spnVerticalLineThickness.SetDotRange(Manager.Design.CoordinateUnit, Manager.Design.DotDensity, nMinVerticalLineThickness, nMaxVerticalLineThickness);
				}
				else
				{
					decimal nMax;

					//DPM 範囲以内にしないと値によっては結果がおかしい
					if (nMaxVerticalLineThickness < Library.MmToDot(Manager.Design.DotDensity, 100))
					{
						nMax = nMaxVerticalLineThickness;
					}
					else
					{
						nMax = Library.MmToDot(Manager.Design.DotDensity, 100);
					}

					spnVerticalLineThickness.SetDotRange(Manager.Design.CoordinateUnit, Manager.Design.DotDensity, nMinVerticalLineThickness, nMax);
				}
			}
		}

		/// <summary>
		/// 枠線の太さの最大値を取得する
		/// </summary>
		private void SetPropBorderThickness()
		{
			// Border thickness must be at least one dot.
			int nMinBorderThickness = 1;

			if (m_bBorderThicknessChanged)
			{
				m_bBorderThicknessChanged = false;

				decimal nMaxBorderThickness = 0;

				//横幅が表に足りなくなった時の、枠線最大サイズを計算する。
				nMaxBorderThickness = XMaxBorderThickness;

				//縦幅が表に足りなくなった時の、枠線最大サイズを計算する。
				int nMaxTopBorderWidth = YMaxBorderThickness;

				//小さい方（足りなくなるケース）に合わせて、値の入力を制限する
				if (nMaxBorderThickness > nMaxTopBorderWidth)
				{
					// The border must fit both ways, so the smaller limit wins: X 48 and Y 30 give
					// 30.
					nMaxBorderThickness = nMaxTopBorderWidth;
				}

				// A non-positive result (too little room) collapses the range to 1.
				if (nMinBorderThickness > nMaxBorderThickness || nMaxBorderThickness <= 0)
				{
					nMaxBorderThickness = nMinBorderThickness;
				}

				if (Manager.Design.Settings.DeviceType == EnumDeviceType.TelriviaPrinter)
				{
					spnBorderThickness.SetDotRange(Manager.Design.CoordinateUnit, Manager.Design.DotDensity, nMinBorderThickness, nMaxBorderThickness);
				}
				else
				{
					decimal nMax;

					//DPM 範囲以内にしないと値によっては結果がおかしい
					if (nMaxBorderThickness < Library.MmToDot(Manager.Design.DotDensity, 100))
					{
						nMax = nMaxBorderThickness;
					}
					else
					{
						nMax = Library.MmToDot(Manager.Design.DotDensity, 100);
					}

					spnBorderThickness.SetDotRange(Manager.Design.CoordinateUnit, Manager.Design.DotDensity, nMinBorderThickness, nMax);
				}
			}
		}

		/// <summary>
		/// 角丸の半径の最大値を取得する
		/// </summary>
		private void SetPropCornerRadius(bool bIsForce = false)
		{
			// Forced by ShowUpdatePrinter, otherwise run only when the flag is raised.
			if (m_bCornerRadiusChanged || bIsForce)
			{
				m_bCornerRadiusChanged = false;

				// A negative maximum from the data is clamped to 0, the minimum.
				decimal nMaxCornerRadius = MyData.SourceData.GetCornerRadiusMaxDot();
				decimal nMinCornerRadius = 0;

				if (nMinCornerRadius > nMaxCornerRadius)
				{
					nMaxCornerRadius = 0;
				}

				//入力された角丸の値を補正する
				MyData.SourceData.UpdateCornerRadius();

				// The range change is bracketed by the editor's BeginInit/EndInit, after
				// UpdateCornerRadius has corrected the stored radius.
				this.spnCornerRadius.BeginInit();
				this.spnCornerRadius.SetDotRange(Manager.Design.CoordinateUnit, Manager.Design.DotDensity, nMinCornerRadius, nMaxCornerRadius);
				this.spnCornerRadius.EndInit();
			}
		}
		#endregion

		#endregion

		#region イベント ハンドラ
		#region Update Data

		/// <summary>
		/// コントロール コンテンツ更新処理開始時に呼ばれるイベントハンドラ
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void SetBasic_Updating(object sender, EventArgs e)
		{
			// Only a loaded panel reports the start of an edit.
			if (!this.IsLoaded) return;
			m_oParentPanel.UpdatingData();
		}

		/// <summary>
		/// コントロール コンテンツ更新処理終了時に呼ばれるイベントハンドラ
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void SetBasic_Updated(object sender, EventArgs e)
		{
			// Suppressed until ShowInitial has finished loading the current data.
			if (!this.IsLoaded || !m_bDataContextChanged) return;
			m_oParentPanel.UpdatedData();
		}

		/// <summary>
		/// DataContextが変更されたら、呼ばれるイベントハンドラ
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void UserControlDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			// A new DataContext starts the load phase; ShowInitial ends it.
			m_bDataContextChanged = false;
		}
		#endregion
		#region Enter

		/// <summary>
		///  フォーカス時に説明をだすイベントハンドラ
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void UIElement_IsKeyboardFocusWithinChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			// フォーカス時に説明
			if ((bool)e.NewValue)
			{
				// One handler serves every editor: the sender picks the matching Title/Content
				// keys; a sender not listed leaves the current description.
				if (sender.Equals(txtObjectName)) { ShowDescription(Const.Description.ObjectName.Title, Const.Description.ObjectName.Content); }
				else if (sender.Equals(spnRowCount)) { ShowDescription(Const.Description.Row.RowCount.Title, Const.Description.Row.RowCount.Content); }
				else if (sender.Equals(chkHasVerticalLocation)) { ShowDescription(Const.Description.Row.HasVerticalLocation.Title, Const.Description.Row.HasVerticalLocation.Content); }
				else if (sender.Equals(spnHolizentalLineNumber)) { ShowDescription(Const.Description.Row.HolizentalLineNumber.Title, Const.Description.Row.HolizentalLineNumber.Content); }
				else if (sender.Equals(spnVerticalLocation)) { ShowDescription(Const.Description.Row.VerticalLocation.Title, Const.Description.Row.VerticalLocation.Content); }
				else if (sender.Equals(spnHorizontalLineThickness)) { ShowDescription(Const.Description.Row.HorizontalLineThickness.Title, Const.Description.Row.HorizontalLineThickness.Content); }

				else if (sender.Equals(spnColumnCount)) { ShowDescription(Const.Description.Column.ColumnCount.Title, Const.Description.Column.ColumnCount.Content); }
				else if (sender.Equals(chkHasHorizontalLocation)) { ShowDescription(Const.Description.Column.HasHorizontalLocation.Title, Const.Description.Column.HasHorizontalLocation.Content); }
				else if (sender.Equals(spnVerticalLineNumber)) { ShowDescription(Const.Description.Column.VerticalLineNumber.Title, Const.Description.Column.VerticalLineNumber.Content); }
				else if (sender.Equals(spnHorizontalLocation)) { ShowDescription(Const.Description.Column.HorizontalLocation.Title, Const.Description.Column.HorizontalLocation.Content); }
				else if (sender.Equals(spnVerticalLineThickness)) { ShowDescription(Const.Description.Column.VerticalLineThickness.Title, Const.Description.Column.VerticalLineThickness.Content); }

				else if (sender.Equals(spnBorderThickness)) { ShowDescription(Const.Description.Border.BorderThickness.Title, Const.Description.Border.BorderThickness.Content); }
				else if (sender.Equals(spnCornerRadius)) { ShowDescription(Const.Description.Border.CornerRadius.Title, Const.Description.Border.CornerRadius.Content); }

				else if (sender.Equals(spnHeight)) { ShowDescription(Const.Description.Height.Title, Const.Description.Height.Content); }
				else if (sender.Equals(spnWidth)) { ShowDescription(Const.Description.Width.Title, Const.Description.Width.Content); }

			}
			// フォーカスから離れたらデフォルトの説明を表示
			else
			{
				// Losing focus restores the parent panel's default description.
				m_oParentPanel.ShowDescription();
			}
		}
		#endregion
		#region Validate
		/// <summary>
		/// Validateイベントハンドラ
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void txtObjectName_Validate(object sender, ValidationEventArgs e)
		{
			if (MyData == null) return;
			// Checks run only while the user is typing in the panel; otherwise e.IsValid is left
			// as the event supplied it.
			if (!this.IsKeyboardFocusWithin) return;

			string sTooltip;
			string sTemp = GetString(Const.Description.ObjectName.Title);

			// Order of checks: length, then forbidden characters, then the object's own name, then
			// duplicates; the first failure sets a warning and stops.
			EnumValidateResult nResult = LibUI.ValidateString(e.Value, false, Const.ObjectName.Length.Min, Const.ObjectName.Length.Max, EnumValidateType.None, sTemp, out sTooltip);
			if (nResult != EnumValidateResult.OK)
			{
				e.IsValid = false;
				e.SetError(sTooltip, ErrorType.Warning);
				return;
			}
			else
			{
				e.IsValid = true;
			}

			//使用不可能文字のチェック
			if (Manager.Design.IsSpaceObjectName(e.Value.ToString(), out sTooltip))
			{
				e.IsValid = false;
				e.SetError(sTooltip, ErrorType.Warning);
				return;
			}


			//自分自身のオブジェクト名がだった場合
			if (!string.IsNullOrEmpty(MyData.SourceData.Name) &&
				 MyData.SourceData.Name.Equals(e.Value.ToString()))
			{
				// Keeping the current name is accepted before the duplicate search, which would
				// otherwise find this object itself.
				e.IsValid = true;
				return;
			}

			//他に同じオブジェクト名が存在しないか調べる
			if (Manager.Design.IsExistsObjectName(e.Value.ToString(), out sTooltip) == EnumExistsResult.Exist)
			{
				e.IsValid = false;
				e.SetError(sTooltip, ErrorType.Warning);
				return;
			}

			// Passed every check.
			e.IsValid = true;
		}
		#endregion
		#region Update Source
		#region 表パネル

		#region 行パネル

		/// <summary>
		/// 行数 Previewイベントハンドラ
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void spnRowCount_PreviewKeyDown(object sender, KeyEventArgs e) { SetRowCount(); }

		/// <summary>
		/// 行数 MouseDownイベントハンドラ
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void spnRowCount_PreviewMouseDown(object sender, MouseButtonEventArgs e) { SetRowCount(); }

		/// <summary>
		/// 行数 Validateイベントハンドラ
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void spnRowCount_Validate(object sender, ValidationEventArgs e)
		{
			if (MyData == null) return;
			if (!this.IsKeyboardFocusWithin) return;

			string sTooltip;
			string sTemp = GetString(Const.Description.Row.RowCount.Title);

			// The maximum is the m_nRowCountMax cached by the last SetRowCount, which the preview
			// handlers call before input.
			EnumValidateResult nResult = LibUI.ValidateNumber(e.Value, null, null, 1, m_nRowCountMax, sTemp, out sTooltip);
			if (nResult != EnumValidateResult.OK)
			{
				e.IsValid = false;
				e.SetError(sTooltip, ErrorType.Warning);
				return;
			}
			else
			{
				e.IsValid = true;
			}
		}
		/// <summary>
		/// 背景線範囲 Validateイベントハンドラ
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void spnHolizentalLineNumber_Validate(object sender, ValidationEventArgs e)
		{
			if (!this.IsKeyboardFocusWithin) return;

			string sTooltip;
			string sTemp = GetString(Const.Description.Row.HolizentalLineNumber.Title);

			// Line numbers run 1 to RowCount-1; RowCount 4 gives 1 to 3.
			EnumValidateResult nResult = LibUI.ValidateNumber(e.Value, null, null, 1, MyData.SourceData.RowCount - 1, sTemp, out sTooltip);
			if (nResult != EnumValidateResult.OK)
			{
				e.IsValid = false;
				e.SetError(sTooltip, ErrorType.Warning);
				return;
			}
			else
			{
				e.IsValid = true;
			}
		}
		/// <summary>
		/// 縦線範囲 Previewイベントハンドラ
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void spnVerticalLineNumber_PreviewKeyDown(object sender, KeyEventArgs e) { ClearMinMaxHorizontalLocation(); }

		/// <summary>
		/// 縦線範囲 MouseDownイベントハンドラ
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void spnVerticalLineNumber_PreviewMouseDown(object sender, MouseButtonEventArgs e) { ClearMinMaxHorizontalLocation(); }

		/// <summary>
		/// 垂直行線の位置 Validateイベントハンドラ
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void spnVerticalLocation_OnValidate(object sender, ValidationEventArgs e, object Min, object Max)
		{
			if (!this.IsKeyboardFocusWithin) return;
			// When neither bound is supplied, the value is accepted without a check;
			// ClearMinMaxVerticalLocation passes null bounds to this editor's SetDotRange.
			if (Min == null && Max == null)
			{
				e.IsValid = true;
				return;
			}

			string sTooltip;
			string sTemp = GetString(Const.Description.Row.VerticalLocation.Title);

			// Bounds supplied with the event are converted to decimal for the check.
			EnumValidateResult nResult = LibUI.ValidateNumber(e.Value, null, null, Convert.ToDecimal(Min), Convert.ToDecimal(Max), sTemp, out sTooltip);
			if (nResult != EnumValidateResult.OK)
			{
				e.IsValid = false;
				e.SetError(sTooltip, ErrorType.Warning);
				return;
			}
			else
			{
				e.IsValid = true;
			}
		}
		/// <summary>
		/// 垂直行線の位置 Previewイベントハンドラ
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void spnVerticalLocation_PreviewKeyDown(object sender, KeyEventArgs e) { SetPropVerticalLocation(); }

		/// <summary>
		/// 垂直行線の位置 MouseDownイベントハンドラ
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void spnVerticalLocation_PreviewMouseDown(object sender, MouseButtonEventArgs e) { SetPropVerticalLocation(); }

		/// <summary>
		/// 列線の太さ Previewイベントハンドラ
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void spnHorizontalLineThickness_PreviewKeyDown(object sender, KeyEventArgs e) { SetPropHorizontalLineThickness(); }

		/// <summary>
		/// 列線の太さ MouseDownイベントハンドラ
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void spnHorizontalLineThickness_PreviewMouseDown(object sender, MouseButtonEventArgs e) { SetPropHorizontalLineThickness(); }

		/// <summary>
		/// 列線の太さ Validateイベントハンドラ
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void spnHorizontalLineThickness_OnValidate(object sender, ValidationEventArgs e, object Min, object Max)
		{
			// Same pattern as the other OnValidate handlers, with bounds from the event and the
			// row thickness title.
			if (!this.IsKeyboardFocusWithin) return;

			string sTooltip;
			string sTemp = GetString(Const.Description.Row.HorizontalLineThickness.Title);

			EnumValidateResult nResult = LibUI.ValidateNumber(e.Value, null, null, Convert.ToDecimal(Min), Convert.ToDecimal(Max), sTemp, out sTooltip);
			if (nResult != EnumValidateResult.OK)
			{
				e.IsValid = false;
				e.SetError(sTooltip, ErrorType.Warning);
				return;
			}
			else
			{
				e.IsValid = true;
			}
		}

		#endregion
		#region 列パネル

		/// <summary>
		/// 列数 Previewイベントハンドラ
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void spnColumnCount_PreviewKeyDown(object sender, KeyEventArgs e) { this.SetColumnCount(); }

		/// <summary>
		/// 列数 MouseDownイベントハンドラ
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void spnColumnCount_PreviewMouseDown(object sender, MouseButtonEventArgs e) { this.SetColumnCount(); }

		/// <summary>
		/// 列数 Validateイベントハンドラ
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void spnColumnCount_Validate(object sender, ValidationEventArgs e)
		{
			if (MyData == null) return;
			if (!this.IsKeyboardFocusWithin) return;

			string sTooltip;
			string sTemp = GetString(Const.Description.Column.ColumnCount.Title);

			// Uses the column maximum cached by SetColumnCount.
			EnumValidateResult nResult = LibUI.ValidateNumber(e.Value, null, null, 1, m_nColumnCountMax, sTemp, out sTooltip);
			if (nResult != EnumValidateResult.OK)
			{
				e.IsValid = false;
				e.SetError(sTooltip, ErrorType.Warning);
				return;
			}
			else
			{
				e.IsValid = true;
			}
		}

		/// <summary>
		/// 縦線範囲 Validateイベントハンドラ
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void spnVerticalLineNumber_Validate(object sender, ValidationEventArgs e)
		{
			if (!this.IsKeyboardFocusWithin) return;

			string sTooltip;
			string sTemp = GetString(Const.Description.Column.VerticalLineNumber.Title);

			// Line numbers run 1 to ColumnCount-1.
			EnumValidateResult nResult = LibUI.ValidateNumber(e.Value, null, null, 1, MyData.SourceData.ColumnCount - 1, sTemp, out sTooltip);
			if (nResult != EnumValidateResult.OK)
			{
				e.IsValid = false;
				e.SetError(sTooltip, ErrorType.Warning);
				return;
			}
			else
			{
				e.IsValid = true;
			}
		}


		/// <summary>
		/// 背景線範囲 Previewイベントハンドラ
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void spnHolizentalLineNumber_PreviewKeyDown(object sender, KeyEventArgs e) { ClearMinMaxVerticalLocation(); }

		/// <summary>
		/// 背景線範囲 MouseDownイベントハンドラ
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void spnHolizentalLineNumber_PreviewMouseDown(object sender, MouseButtonEventArgs e) { ClearMinMaxVerticalLocation(); }

		/// <summary>
		/// 水平横線の位置 Validateイベントハンドラ
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void spnHorizontalLocation_OnValidate(object sender, ValidationEventArgs e, object Min, object Max)
		{
			if (!this.IsKeyboardFocusWithin) return;
			// Null bounds, as left by ClearMinMaxHorizontalLocation, accept any value.
			if (Min == null && Max == null)
			{
				e.IsValid = true;
				return;
			}

			string sTooltip;
			string sTemp = GetString(Const.Description.Column.HorizontalLocation.Title);

			EnumValidateResult nResult = LibUI.ValidateNumber(e.Value, null, null, Convert.ToDecimal(Min), Convert.ToDecimal(Max), sTemp, out sTooltip);
			if (nResult != EnumValidateResult.OK)
			{
				e.IsValid = false;
				e.SetError(sTooltip, ErrorType.Warning);
				return;
			}
			else
			{
				e.IsValid = true;
			}
		}

		/// <summary>
		/// 水平横線の位置 Previewイベントハンドラ
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void spnHorizontalLocation_PreviewKeyDown(object sender, KeyEventArgs e) { SetPropHorizontalLocation(); }

		/// <summary>
		/// 水平横線の位置 MouseDownイベントハンドラ
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void spnHorizontalLocation_PreviewMouseDown(object sender, MouseButtonEventArgs e) { SetPropHorizontalLocation(); }

		/// <summary>
		/// 垂直列線の太さ Validateイベントハンドラ
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void spnVerticalLineThickness_OnValidate(object sender, ValidationEventArgs e, object Min, object Max)
		{
			// Same pattern as the row thickness check, with the column thickness title.
			if (!this.IsKeyboardFocusWithin) return;

			string sTooltip;
			string sTemp = GetString(Const.Description.Column.VerticalLineThickness.Title);

			EnumValidateResult nResult = LibUI.ValidateNumber(e.Value, null, null, Convert.ToDecimal(Min), Convert.ToDecimal(Max), sTemp, out sTooltip);
			if (nResult != EnumValidateResult.OK)
			{
				e.IsValid = false;
				e.SetError(sTooltip, ErrorType.Warning);
				return;
			}
			else
			{
				e.IsValid = true;
			}
		}

		/// <summary>
		/// 垂直列線の太さ MouseDownイベントハンドラ
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void spnVerticalLineThickness_PreviewMouseDown(object sender, MouseButtonEventArgs e) { SetPropVerticalLineThickness(); }

		/// <summary>
		/// 垂直列線の太さ Previewイベントハンドラ
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void spnVerticalLineThickness_PreviewKeyDown(object sender, KeyEventArgs e) { SetPropVerticalLineThickness(); }

		#endregion
		#region 枠線パネル

		/// <summary>
		/// 枠線の太さ Validate イベントハンドラ
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void spnBorderThickness_OnValidate(object sender, ValidationEventArgs e, object Min, object Max)
		{
			// Bounds come with the event; the title key labels the warning.
			if (!this.IsKeyboardFocusWithin) return;

			string sTooltip;
			string sTemp = GetString(Const.Description.Border.BorderThickness.Title);

			EnumValidateResult nResult = LibUI.ValidateNumber(e.Value, null, null, Convert.ToDecimal(Min), Convert.ToDecimal(Max), sTemp, out sTooltip);
			if (nResult != EnumValidateResult.OK)
			{
				e.IsValid = false;
				e.SetError(sTooltip, ErrorType.Warning);
				return;
			}
			else
			{
				e.IsValid = true;
			}
		}

		/// <summary>
		/// 枠線の太さ Previewイベントハンドラ
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void spnBorderThickness_PreviewKeyDown(object sender, KeyEventArgs e) { SetPropBorderThickness(); }

		/// <summary>
		/// 枠線の太さ MouseDownイベントハンドラ
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void spnBorderThickness_PreviewMouseDown(object sender, MouseButtonEventArgs e) { SetPropBorderThickness(); }

		/// <summary>
		/// 角丸の半径 Validate イベントハンドラ
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void spnCornerRadius_OnValidate(object sender, ValidationEventArgs e, object Min, object Max)
		{
			// The corner radius check uses the same pattern; its range comes from
			// SetPropCornerRadius.
			if (!this.IsKeyboardFocusWithin) return;

			string sTooltip;
			string sTemp = GetString(Const.Description.Border.CornerRadius.Title);

			EnumValidateResult nResult = LibUI.ValidateNumber(e.Value, null, null, Convert.ToDecimal(Min), Convert.ToDecimal(Max), sTemp, out sTooltip);
			if (nResult != EnumValidateResult.OK)
			{
				e.IsValid = false;
				e.SetError(sTooltip, ErrorType.Warning);
				return;
			}
			else
			{
				e.IsValid = true;
			}
		}

		#endregion
		#region サイズパネル

		/// <summary>
		/// デザインラベルの高さ MouseDownイベントハンドラ
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void spnHeight_PreviewMouseDown(object sender, MouseButtonEventArgs e) { SetPropHeight(); }

		/// <summary>
		/// デザインラベルの高さ Previewイベントハンドラ
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void spnHeight_PreviewKeyDown(object sender, KeyEventArgs e) { SetPropHeight(); }

		/// <summary>
		/// デザインラベルの高さ Validate イベントハンドラ
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void spnHeight_OnValidate(object sender, ValidationEventArgs e, object Min, object Max)
		{
			// Height check; its range is set by SetPropHeight.
			if (!this.IsKeyboardFocusWithin) return;

			string sTooltip;
			string sTemp = GetString(Const.Description.Height.Title);

			EnumValidateResult nResult = LibUI.ValidateNumber(e.Value, null, null, Convert.ToDecimal(Min), Convert.ToDecimal(Max), sTemp, out sTooltip);
			if (nResult != EnumValidateResult.OK)
			{
				e.IsValid = false;
				e.SetError(sTooltip, ErrorType.Warning);
				return;
			}
			else
			{
				e.IsValid = true;
			}
		}

		/// <summary>
		/// デザインラベルの幅 MouseDownイベントハンドラ
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void spnWidth_PreviewMouseDown(object sender, MouseButtonEventArgs e) { SetPropWidth(); }

		/// <summary>
		/// デザインラベルの幅 Previewイベントハンドラ
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void spnWidth_PreviewKeyDown(object sender, KeyEventArgs e) { SetPropWidth(); }

		/// <summary>
		/// デザインラベルの幅 Validateイベントハンドラ
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void spnWidth_OnValidate(object sender, ValidationEventArgs e, object Min, object Max)
		{
			// Width check; its range is set by SetPropWidth.
			if (!this.IsKeyboardFocusWithin) return;

			string sTooltip;
			string sTemp = GetString(Const.Description.Width.Title);

			EnumValidateResult nResult = LibUI.ValidateNumber(e.Value, null, null, Convert.ToDecimal(Min), Convert.ToDecimal(Max), sTemp, out sTooltip);
			if (nResult != EnumValidateResult.OK)
			{
				e.IsValid = false;
				e.SetError(sTooltip, ErrorType.Warning);
				return;
			}
			else
			{
				e.IsValid = true;
			}
		}
		#endregion
		#endregion
		#endregion
		#endregion
	}
}
