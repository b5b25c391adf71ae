/*
 * Chooses a DevExpress grid cell's DataTemplate for the X, Y, data-reference and row-number
 * columns. SelectTemplate reads the column field name and the row's TableViewModel.TableItem, then
 * looks up templates by resource key from the container element. The X and Y choices also depend
 * on the shared Manager.Design.CoordinateUnit. Any exception is logged and, like any unmatched
 * cell, yields null.
 */
using DevExpress.Xpf.Grid;
using TELRIVIA.MLV5.Common.Design;
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Xml;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.View
{
	using Manager = TELRIVIA.MLV5.MLDesign.Manager;
	/// <summary>
	/// データグリッドのデータテンプレートを動的に切り替える
	/// </summary>
	public class CellTemplateSelector : DataTemplateSelector
	{
		/// <summary>
		/// コンテンツに適したテンプレートを選択
		/// </summary>
		public override DataTemplate SelectTemplate(object item, DependencyObject container)
		{
			try
			{
				// DevExpress グリッドセルデータ／DevExpress Grid Cell Data
				var cellData = item as EditGridCellData;

				// XAMLリソース親インスタンス
				var parent = container as FrameworkElement;

				// Non-EditGridCellData items or non-FrameworkElement containers get null.
				if (cellData != null && parent != null)
				{
					// 管理テーブルモデルアイテム
					var viewModelItem = cellData.RowData.Row as TableViewModel.TableItem;

					// 用紙オブジェクト有効時のみ
					if (viewModelItem != null)
					{
						// X,Y,データが対象
						if (cellData.Column.FieldName == "XObject")
						{
							// X 座標

							// グループが設定されている場合は常にグループ座標テンプレートを使用
							if (viewModelItem.GroupId > 0)
							{
								// A GroupId above zero wins over edit permission and unit.
								return parent.TryFindResource("PosGroup") as DataTemplate;
							}

							// 編集可能な場合のみ座標設定テンプレートを使用
							if (viewModelItem.SourceDesignObject.CanEditPos && viewModelItem.SourceDesignObject.ObjectType != EnumObjectType.CONSTANT)
							{
								// 座標単位
								switch (Manager.Design.CoordinateUnit)
								{
									// Any unit other than Mm or Inch falls to the dot template.
									case EnumCoordinateUnit.Mm:
										return parent.TryFindResource("XPosEditMm") as DataTemplate;

									case EnumCoordinateUnit.Inch:
										return parent.TryFindResource("XPosEditInch") as DataTemplate;

									default:
										return parent.TryFindResource("XPosEditDot") as DataTemplate;
								}
							}

							// 座標設定不可能なので、座標無しテンプレートを使用
							return parent.TryFindResource("PosNone") as DataTemplate;
						}

						// Same order as X, except a CONSTANT object can still get an editable Y
						// template when CanEditPos is true.
						if (cellData.Column.FieldName == "YObject")
						{
							// Y 座標

							// グループが設定されている場合は常にグループ座標テンプレートを使用
							if (viewModelItem.GroupId > 0)
							{
								return parent.TryFindResource("PosGroup") as DataTemplate;
							}

							// 編集可能な場合のみ座標設定テンプレートを使用
							if (viewModelItem.SourceDesignObject.CanEditPos)
							{
								// 座標単位
								switch (Manager.Design.CoordinateUnit)
								{
									case EnumCoordinateUnit.Mm:
										return parent.TryFindResource("YPosEditMm") as DataTemplate;

									case EnumCoordinateUnit.Inch:
										return parent.TryFindResource("YPosEditInch") as DataTemplate;

									default:
										return parent.TryFindResource("YPosEditDot") as DataTemplate;
								}
							}

							// 座標設定不可能なので、座標無しテンプレートを使用
							return parent.TryFindResource("PosNone") as DataTemplate;
						}

						if (cellData.Column.FieldName == "DataString")
						{
							// データポジション

							switch (viewModelItem.SourceDesignObject.DataReferenceType)
							{
								// Every reference type other than Local and Global shares
								// DataOther.
								case EnumDataReferenceType.Local:
									return parent.TryFindResource("DataLocal") as DataTemplate;

								case EnumDataReferenceType.Global:
									return parent.TryFindResource("DataGlobal") as DataTemplate;

								// 上記以外
								default:
									return parent.TryFindResource("DataOther") as DataTemplate;
							}
						}

						if (cellData.Column.FieldName == "Number")
						{
							// Ｎｏ

							var z = string.Empty;
							// The XAML has a {0} slot for the row number, and the presentation
							// namespace lets XamlReader resolve DataTemplate and TextBlock.
							z = z + "<DataTemplate xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\">";
							z = z + "								<TextBlock Text=\"{0}\" VerticalAlignment=\"Center\" HorizontalAlignment=\"Right\" Margin=\"5,0,5,0\"/>";
							z = z + "							</DataTemplate>";
							// RowHandle counts from zero, so handle 0 shows 1 and handle 4 shows
							// 5; a new template is parsed on every call.
							return XamlReader.Load(XmlReader.Create(new StringReader(string.Format(z, cellData.RowData.RowHandle.Value + 1)))) as DataTemplate;
						}
					}
				}
			}
			catch (Exception ex)
			{
				// A parse or lookup failure is logged instead of thrown, and selection falls
				// through to null.
				Manager.App.OutputExceptionLog(ex);
			}

			return null;
		}
	}
}
