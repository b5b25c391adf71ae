/*
 * Extends DesignViewModel with command-state tracking and even-spacing alignment. Flags for
 * clipboard content, object presence and selection changes call UpdateCommands from their change
 * callbacks, while the clipboard handler and CheckObjectsCollection feed them and keep one
 * PropertyChanged subscription on the selected main object so DisplayTypeString is re-announced.
 * AlignEvenX and AlignEvenY take AlignEvenItem wrappers, leave the two outermost items in place
 * and move the rest so gaps between neighbours are equal. AlignEvenItem turns a stored anchor,
 * size and rotation into rotation-aware edges.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using TELRIVIA.MLV5.Common.Design.Data;

using System.Windows;
using System.Windows.Threading;
using System.Windows.Controls;
using DevExpress.Xpf.Bars;
using TELRIVIA.MLV5.Common.Design.UI.View.Shapes;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.MLDesign.Windows;
using System.Windows.Data;
using TELRIVIA.MLV5.Common.Design;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.View
{
	using Manager = TELRIVIA.MLV5.MLDesign.Manager;
	public partial class DesignViewModel : ViewModelBase
	{
		#region Definition

		/// <summary>
		/// 定数を管理するクラスです。
		/// </summary>
		private class Const
		{
			/// <summary>
			/// Resource names used to look up message-box and status-bar text; the values are keys,
			/// not the displayed text.
			/// </summary>
			public struct ResourceKeys
			{
				public struct MessageBoxText
				{
					/// <summary>
					/// 合成記号が選択されているので、そこに入れようとしています。
					/// 続けてよろしいですか？
					/// </summary>
					public const string InsertCompositeSymbolVariable = "Message.InsertCompositeSymbolVariable";
					/// <summary>
					/// 合成記号がドラッグアンドドロップされるので、上書きされます。
					/// 続けてよろしいですか？
					/// </summary>
					public const string DragDropCompositeSymbol = "Message.DragDropCompositeSymbol";
					/// <summary>
					/// オブジェクトに追加できる大型カラーグラフィックは、{0}個までです。
					/// 続けてよろしいですか？
					/// </summary>
					public const string InsertLargeColorGraphic = "Message.InsertLargeColorGraphic";

					/// <summary>
					/// 下敷きになっているオブジェクトを削除しようとしています。
					/// 続けてよろしいですか？
					/// </summary>
					public const string InsertDeleteUnderlyingObject = "Message.InsertDeleteUnderlyingObject";

					public const string InsertRotationUnderlyingObject = "Message.InsertRotationUnderlyingObject";

					/// <summary>
					/// 下敷きになっているオブジェクトにグループ化オブジェクトが含まれていますので一部解除されます。
					/// 続けてよろしいですか？
					/// </summary>
					public const string InsertGroupUnderlyingObject = "Message.InsertGroupUnderlyingObject";
				}

				public struct StatusBarContent
				{
					public const string StatusBarGroup = "StatusBarGroup.Content";
				}
			}
		}

		/// <summary>
		/// AlignEven用からデータアイテム
		/// </summary>
		private class AlignEvenItem
		{
			/// <summary>
			/// Anchor point and unrotated size in dots, fixed at construction; the Dot* edge
			/// properties combine them according to m_eRotation.
			/// </summary>
			private int m_nDotX;
			private int m_nDotY;
			private int m_nDotWidth;
			private int m_nDotHeight;
			private EnumRotation m_eRotation;

			/// <summary>
			/// Zero for a single-shape item; AlignEvenX treats zero as ungrouped when checking for
			/// Reverse objects.
			/// </summary>
			private int m_nGroupId;
			/// <summary>
			/// Shapes that move together; the alignment methods shift each by the same amount,
			/// keeping its offset from the item's stored edge.
			/// </summary>
			private ArrayOfAreaShape m_oShapes = new ArrayOfAreaShape();

			/// <summary>
			/// コンストラクタ
			/// </summary>
			public AlignEvenItem(IntRect oRect, EnumRotation eRotarion, AreaShapeBase oShape)
			{
				m_nDotX = oRect.X;
				m_nDotY = oRect.Y;
				m_nDotWidth = oRect.Width;
				m_nDotHeight = oRect.Height;
				m_eRotation = eRotarion;


				this.m_oShapes.Add(oShape);
			}
			/// <summary>
			/// コンストラクタ
			/// </summary>
			public AlignEvenItem(IntRect oRect, EnumRotation eRotarion, int nGroupId, ArrayOfAreaShape oShapes)
			{
				m_nDotX = oRect.X;
				m_nDotY = oRect.Y;
				m_nDotWidth = oRect.Width;
				m_nDotHeight = oRect.Height;
				m_eRotation = eRotarion;
				m_nGroupId = nGroupId;

				foreach(var shape in oShapes)
				{
					this.m_oShapes.Add(shape);
				}
			}

			/// <summary>
			/// 左端に位置するShapeかどうか。
			/// </summary>
			public bool IsMostLeft { get; set; }
			/// <summary>
			/// 右端に位置するShapeかどうか。
			/// </summary>
			public bool IsMostRight { get; set; }
			/// <summary>
			/// 上端に位置するShapeかどうか。
			/// </summary>
			public bool IsMostTop { get; set; }
			/// <summary>
			/// 下端に位置するShapeかどうか。
			/// </summary>
			public bool IsMostBottom { get; set; }

			/// <summary>
			/// シェイプ。
			/// </summary>
			public ArrayOfAreaShape Shapes
			{
				get { return m_oShapes; }
			}

			public int GroupId
			{
				get { return m_nGroupId; }
			}

			/// <summary>
			/// The anchor is a corner of the rotated box. With X=100, Y=50, Width=30, Height=10:
			/// Rotation0 gives left 100, right 130, top 50, bottom 60; Rotation90 gives left 100,
			/// right 110, top 20, bottom 50; Rotation180 gives left 70, right 100, top 40, bottom
			/// 50; Rotation270 gives left 90, right 100, top 50, bottom 80. Any other value yields
			/// 0.
			/// </summary>
			public int DotTop
			{
				get
				{
					switch (m_eRotation)
					{
						case EnumRotation.Rotation0:	return m_nDotY;
						case EnumRotation.Rotation90: return m_nDotY - m_nDotWidth;
						case EnumRotation.Rotation180: return m_nDotY - m_nDotHeight;
						case EnumRotation.Rotation270: return m_nDotY;
						default: return 0;
					}
				}
			}
			public int DotBottom
			{
				get
				{
					switch (m_eRotation)
					{
						case EnumRotation.Rotation0: return m_nDotY + m_nDotHeight;
						case EnumRotation.Rotation90: return m_nDotY;
						case EnumRotation.Rotation180: return m_nDotY;
						case EnumRotation.Rotation270: return m_nDotY + m_nDotWidth;
						default: return 0;
					}
				}
			}
			public int DotRight
			{
				get
				{
					switch (m_eRotation)
					{
						case EnumRotation.Rotation0: return m_nDotX + m_nDotWidth;
						case EnumRotation.Rotation90: return m_nDotX + m_nDotHeight;
						case EnumRotation.Rotation180: return m_nDotX;
						case EnumRotation.Rotation270: return m_nDotX;
						default: return 0;
					}
				}
			}
			public int DotLeft
			{
				get
				{
					switch (m_eRotation)
					{
						case EnumRotation.Rotation0: return m_nDotX;
						case EnumRotation.Rotation90: return m_nDotX;
						case EnumRotation.Rotation180: return m_nDotX - m_nDotWidth;
						case EnumRotation.Rotation270: return m_nDotX - m_nDotHeight;
						default: return 0;
					}
				}
			}
		}

		#endregion

		#region Command
		/// <summary>
		/// Re-announces DisplayTypeString when one of the listed properties of the selected main
		/// object changes; other names are ignored. CheckObjectsCollection attaches and detaches
		/// this handler.
		/// </summary>
		private void MainObject_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				case "BarcodeType":					
				case "TwoDimensionCodeType":			
				case "CompositeType":					
				case "Direction":				
				case "HeadBlock":									
				case "InletType":				
				case "RowCount":
				case "ColumnCount":					
				case "CommunicationBand":							
				case "UHFSettings":					
				case "UHFData":				
				case "Win32FontName":
					NotifyPropertyChanged(nameof(DisplayTypeString));
					break;
			}		
		}
	
		#endregion

		#region コマンド

		#region DependencyProperties

		/// <summary>
		/// Registered without metadata, so they default to null and changing them runs no callback.
		/// </summary>
		public static readonly DependencyProperty PropertyTableCommandProperty = DependencyProperty.Register("PropertyTableCommand", typeof(RibbonCommand), typeof(DesignViewModel));
		public static readonly DependencyProperty PasteHereCommandProperty = DependencyProperty.Register("PasteHereCommand", typeof(RibbonCommand), typeof(DesignViewModel));

		/// <summary>
		/// Each of these four flags has a change callback passing its own property to
		/// UpdateCommands, so command enablement is recomputed whenever its value actually changes.
		/// </summary>
		public static readonly DependencyProperty IsClipBordObjectProperty = DependencyProperty.Register("IsClipBordObject", typeof(bool), typeof(DesignViewModel),
			new PropertyMetadata(false, new PropertyChangedCallback(IsClipBordObjectPropertyChanged)));

		public static readonly DependencyProperty IsObjectProperty = DependencyProperty.Register("IsObject", typeof(bool), typeof(DesignViewModel),
			new PropertyMetadata(false, new PropertyChangedCallback(IsObjectPropertyChanged)));

		public static readonly DependencyProperty IsSelectObjectProperty = DependencyProperty.Register("IsSelectObject", typeof(bool), typeof(DesignViewModel),
			new PropertyMetadata(false, new PropertyChangedCallback(IsSelectObjectPropertyChanged)));

		public static readonly DependencyProperty IsSelectChangedProperty = DependencyProperty.Register("IsSelectChanged", typeof(bool), typeof(DesignViewModel),
			new PropertyMetadata(false, new PropertyChangedCallback(IsSelectChangedPropertyEvent)));

		/// <summary>
		/// Registered without a callback, so changing it does not by itself call UpdateCommands.
		/// </summary>
		public static readonly DependencyProperty IsTelriviaPrinterProperty = DependencyProperty.Register("IsTelriviaPrinter", typeof(bool), typeof(DesignViewModel));

		#endregion

		#region Command Enabled Check

		/// <summary>
		/// クリップボード上のオブジェクトの有無が変更された
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Window_ClipboardChanged(object sender, EventArgs e)
		{
			// Starts from false so an empty clipboard ends as false; it becomes true if the
			// DesignClipboard format is present or, failing that, if HasImageDataPresent accepts
			// the data.
			IsClipBord = false;

			IDataObject iData = Clipboard.GetDataObject();
			if (iData != null)
			{
				IsClipBord = iData.GetDataPresent(typeof(DesignClipboard));

				if (!IsClipBord)
				{
					IsClipBord = HasImageDataPresent(iData);
				}
			}
		}

		private static void IsClipBordObjectPropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
		{
			(o as DesignViewModel).UpdateCommands(DesignViewModel.IsClipBordObjectProperty);
		}
		private static void IsSelectObjectPropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
		{
			(o as DesignViewModel).UpdateCommands(DesignViewModel.IsSelectObjectProperty);
		}
		private static void IsObjectPropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
		{
			(o as DesignViewModel).UpdateCommands(DesignViewModel.IsObjectProperty);
		}

		private static void IsSelectChangedPropertyEvent(DependencyObject o, DependencyPropertyChangedEventArgs e)
		{
			(o as DesignViewModel).UpdateCommands(DesignViewModel.IsSelectChangedProperty);
		}

		private void CheckObjectsCollection()
		{
			if (this.DesignObjects == null) return;

			this.HasSelectGroupSubObject = SelectedGroupObjects.ContainGroupSubObject(this.SelectedObjects);		   
			IsSelectChanged = true;

			// With an empty selection the handler is detached from any main object still set, so
			// its edits no longer re-announce DisplayTypeString.
			if (this.SelectedObjects.Count == 0)
			{
				if (SelectedObjects.MainObject != null) {
					SelectedObjects.MainObject.PropertyChanged -= MainObject_PropertyChanged;
				}

				this.NotifyPropertyChanged(nameof(DisplayTypeString));
				return;
			}

			if (SelectedObjects.MainObject != null)
			{
				// Removing before adding keeps a single subscription even when the same main
				// object stays selected across calls.
				SelectedObjects.MainObject.PropertyChanged -= MainObject_PropertyChanged;
				SelectedObjects.MainObject.PropertyChanged += MainObject_PropertyChanged;
			}

			this.NotifyPropertyChanged(nameof(DisplayTypeString));		
		}

		#endregion

		#region Other Command

		/// <summary>
		/// 全てのContextMenuを閉じます
		/// </summary>
		private void CloseContextMenu()
		{
			// Only the front and back design windows have popups closed here; any other active
			// work window is left alone.
			switch (Manager.Window.ActiveWorkWindow)
			{
				case Windows.EnumWorkWindow.DesignFront:
					Manager.Design.DesignFrontView.cnvDesign.barManager.CloseAllPopups();
					break;
				case EnumWorkWindow.DesignBack:
					Manager.Design.DesignBackView.cnvDesign.barManager.CloseAllPopups();
					break;
			}
		}

		#region AlignEvenX

		/// <summary>
		/// Spaces items horizontally so every gap is equal while both end items stay put. Example:
		/// A at 0 to 10, B at 12 to 22, C at 50 to 60 gives leftmost A, rightmost C, inner width 10
		/// and spaceWidth (50 - 10 - 10) / 2 = 15, so B moves to 25 to 35. The list must not be
		/// empty, since index 0 is read first.
		/// </summary>
		private void AlignEvenX(List<AlignEvenItem> oAreaShapes)
		{
			int nDotLeft = 0;

			//初期値として先頭をセットしておく
			int mostLeftIndex = 0, mostRightIndex = 0, nTotalWidth = 0;

			// The leftmost item has the smallest right edge and the rightmost the largest left
			// edge; strict comparisons keep the earlier item on ties, and IndexOf finds it by
			// reference.
			foreach (AlignEvenItem oAreaShpe in oAreaShapes)
			{
				if (oAreaShapes[mostLeftIndex].DotRight > oAreaShpe.DotRight)
				{
					mostLeftIndex = oAreaShapes.IndexOf(oAreaShpe);
				}

				if (oAreaShapes[mostRightIndex].DotLeft < oAreaShpe.DotLeft)
				{
					mostRightIndex = oAreaShapes.IndexOf(oAreaShpe);
				}

				nTotalWidth += oAreaShpe.DotRight - oAreaShpe.DotLeft;
			}

			oAreaShapes[mostLeftIndex].IsMostLeft = true;
			oAreaShapes[mostRightIndex].IsMostRight = true;

			// 整列に含まない（最左端と最右端）シェイプの合計を引く
			nTotalWidth = nTotalWidth - (oAreaShapes[mostLeftIndex].DotRight - oAreaShapes[mostLeftIndex].DotLeft) - (oAreaShapes[mostRightIndex].DotRight - oAreaShapes[mostRightIndex].DotLeft);

			// With n items there are n - 2 inner items and n - 1 gaps; dividing in double keeps
			// fractional gaps until rounding.
			double spaceWidth = (oAreaShapes[mostRightIndex].DotLeft - oAreaShapes[mostLeftIndex].DotRight - nTotalWidth) / (double)(oAreaShapes.Count - 1);

			//Left座標でソートして、操作しやすくする
			ICollectionView view = System.Windows.Data.CollectionViewSource.GetDefaultView(oAreaShapes);
			if (view.SortDescriptions.Count > 0) view.SortDescriptions.Clear();
			SortDescription srt = new SortDescription("DotLeft", ListSortDirection.Ascending);
			view.SortDescriptions.Add(srt);

			//最左シェイプのRightを起点に処理する。
			int space = 0, i = 1, shapeWidth = 0;
			AreaShapeBase addShape = null;
			foreach (AlignEvenItem oAreaShpe in view)
			{
				// End items are reference points only, so their flags skip them wherever the sort
				// places them.
				if (oAreaShpe.IsMostLeft || oAreaShpe.IsMostRight) continue;

				// 整列位置を決める
				nDotLeft = oAreaShapes[mostLeftIndex].DotRight + (int)Math.Round(spaceWidth * i, MidpointRounding.ToEven) + space;

				// An ungrouped item whose first shape holds a Reverse object goes through a copy
				// built from the top shape's cloned data; the copy is placed at nDotLeft and its
				// width added to space.
				if (oAreaShpe.GroupId == 0 && oAreaShpe.Shapes[0].ObjectData.ObjectType == EnumObjectType.Reverse)
				{
					AreaShapeBase oAreaShape = oAreaShpe.Shapes.TopShape;
					addShape = new AreaShapeBase(oAreaShape.ShapeType, new ShapesViewModelBase(oAreaShape.ObjectData.Clone() as DesignObject), null);
                    addShape.DotLeft = nDotLeft;
					space += addShape.DotRight - nDotLeft;
                }
				else
				{
					foreach (AreaShapeBase oSubAreaShape in oAreaShpe.Shapes)
					{
						// Group rectangles are skipped; every other shape keeps its offset from
						// the item's left edge, so group members move together.
						if (oSubAreaShape.ShapeType == EnumShapeType.GroupRectangle) continue;
						int orgSpase = oSubAreaShape.DotLeft - oAreaShpe.DotLeft;
						oSubAreaShape.DotLeft = nDotLeft + orgSpase;
					}
					// Advances space by the item's width, so the next inner item starts after it
					// plus one more gap.
					shapeWidth = oAreaShpe.DotRight - oAreaShpe.DotLeft;
					space += nDotLeft + shapeWidth - nDotLeft;
				}

				i++;
			}
		}

		#endregion

		#region AlignEvenY

		/// <summary>
		/// 垂直間隔均等配置
		/// </summary>
		/// <param name="oAreaShapes">整列対象のシェイプ</param>
		private void AlignEvenY(List<AlignEvenItem> oAreaShapes)
		{
			//初期値として先頭をセットしておく
			int mostTopIndex = 0, mostBottomIndex = 0, nTotalHeight = 0;

			// Same selection as AlignEvenX turned vertical: the top item has the smallest bottom
			// edge, the bottom item the largest top edge, ties kept on the earlier item.
			foreach (AlignEvenItem oAreaShpe in oAreaShapes)
			{
				if (oAreaShapes[mostTopIndex].DotBottom > oAreaShpe.DotBottom)
				{
					mostTopIndex = oAreaShapes.IndexOf(oAreaShpe);
				}

				if (oAreaShapes[mostBottomIndex].DotTop < oAreaShpe.DotTop)
				{
					mostBottomIndex = oAreaShapes.IndexOf(oAreaShpe);
				}

				nTotalHeight += oAreaShpe.DotBottom - oAreaShpe.DotTop;
			}

			oAreaShapes[mostTopIndex].IsMostTop = true;
			oAreaShapes[mostBottomIndex].IsMostBottom = true;

			// 整列に含まない（最上端と最下端）シェイプの合計を引く
			nTotalHeight = nTotalHeight - (oAreaShapes[mostTopIndex].DotBottom - oAreaShapes[mostTopIndex].DotTop) - (oAreaShapes[mostBottomIndex].DotBottom - oAreaShapes[mostBottomIndex].DotTop);

			// Example: items at 0 to 10, 14 to 24 and 40 to 50 give inner height 10 and
			// spaceHeight (40 - 10 - 10) / 2 = 10, so the middle item moves to 20 to 30.
			double spaceHeight = (oAreaShapes[mostBottomIndex].DotTop - oAreaShapes[mostTopIndex].DotBottom - nTotalHeight) / (double)(oAreaShapes.Count - 1);

			//Top座標でソートして、操作しやすくする
			ICollectionView view = System.Windows.Data.CollectionViewSource.GetDefaultView(oAreaShapes);
			if (view.SortDescriptions.Count > 0) view.SortDescriptions.Clear();
			SortDescription srt = new SortDescription("DotTop", ListSortDirection.Ascending);
			view.SortDescriptions.Add(srt);

			//最上シェイプのBottomを起点に処理する。
			int space = 0, i = 1;
			foreach (AlignEvenItem oAreaShpe in view)
			{
				if (oAreaShpe.IsMostTop || oAreaShpe.IsMostBottom) continue;


				int orgSpase = 0;

				// Every shape is moved here, group rectangles included, each keeping its offset
				// from the item's stored top; there is no separate path for Reverse objects.
				foreach (AreaShapeBase oSubAreaShape in oAreaShpe.Shapes)
				{
					orgSpase = oSubAreaShape.DotTop - oAreaShpe.DotTop;
					oSubAreaShape.DotTop = oAreaShapes[mostTopIndex].DotBottom + (int)Math.Round(spaceHeight * i, MidpointRounding.ToEven) + space + orgSpase;
				}

				// Adds the item's height so the next item starts below it after another rounded
				// gap.
				space += oAreaShpe.DotBottom - oAreaShpe.DotTop;
				i++;
			}
		}

		#endregion

		#endregion

		#endregion    
	}
}
