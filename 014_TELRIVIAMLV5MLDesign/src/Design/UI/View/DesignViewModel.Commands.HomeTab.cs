/*
 * Home-tab ribbon commands for the design view model: aligning selected shapes along the sheet's
 * vertical, centering shapes and groups inside the selection's bounding area, Z-order moves, and
 * grouping. Each execute handler wraps its work in try/finally, so CommandExecuteEnd runs even
 * when the handler returns early or throws. Editing handlers first add the affected objects to an
 * undo buffer and call Regist, and only then change geometry. When the sheet uses variable labels,
 * they also add each object's related objects. The CanExecute methods share one selection rule: no
 * group sub-object is selected, nothing is selected outside the area, and selected groups plus
 * area shapes reach a minimum count; the parent checks OR their children.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Permissions;

using DevExpress.Xpf.Editors.Settings;
using DevExpress.Xpf.LayoutControl;
using DevExpress.Xpf.Ribbon;

using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.Design.UI.View.Shapes;
using TELRIVIA.MLV5.MLDesign.Design.UI.View.Shapes;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.View
{
	using Manager = TELRIVIA.MLV5.MLDesign.Manager;
	public partial class DesignViewModel : ViewModelBase
	{
		#region 配置「縦を揃える」
		/// <summary>
		/// Builds one AlignEvenItem per selected group or ungrouped shape, then hands the list to
		/// AlignEvenY or AlignEvenX depending on the sheet rotation.
		/// </summary>
		public void OnArrangeAlignVerticalEvent(object oParameter)
		{
			try
			{
				CommandExecuteStart(true);

				// The buffer is opened in EditEquivalent mode for the current sheet side;
				// everything added before Regist is what an undo restores.
				MLDesign.Design.Manager.DesignUndoBufferInfo oUndoInfo = Manager.Design.UndoBufferInfo(IsFrontSheet, Common.Design.EnumOperationMode.EditEquivalent);

				int nPos = -1;
				foreach (AreaShapeBase oShape in AreaSelectedShapesWithGroup)
				{
					// バッファリング
					oShape.ObjectData.UndoRedoRelativeRelationObject = false;
					// The position in DesignObjects is stored with each object so the undo entry
					// can put it back at the same index.
					nPos = DesignObjects.IndexOf(oShape.ObjectData);
					oUndoInfo.Add(nPos, oShape.ObjectData);

					// UndoRedo対象オブジェクトが固定値でなければ
					if (Manager.Design.Settings.SheetSettings.IsVariableLabel)
					{
						List<DesignObject> oRelativeList = new List<DesignObject>();
						// Related objects are looked up by the shape's name; only those still
						// present in DesignObjects (index not -1) are flagged and buffered, while
						// the selected shape itself keeps the flag false.
						foreach (DesignObject oObject in DesignObjects.GetAllRelativeRelationObjects(oShape.ObjectData.Name))
						{
							nPos = DesignObjects.IndexOf(oObject);
							if (nPos != -1)
							{
								oObject.UndoRedoRelativeRelationObject = true;
								oUndoInfo.Add(nPos, oObject);
							}
						}
					}
				}
				oUndoInfo.Regist();

				// 矩形情報作成
				List<AlignEvenItem> oAreaRect = new List<AlignEvenItem>();

				foreach (AreaShapeBase oShape in AreaSelectedShapesWithGroup)
				{
					DesignGroupItem oGroupItem;
					// A shape that belongs to a group is aligned as part of its whole group rather
					// than on its own.
					if (DesignGroup.ContainsGroup(oShape.ObjectData.Name, out oGroupItem))
					{
						// Only the first selected member of a group creates its entry; for
						// example, three selected shapes of group 5 yield a single item for group
						// 5.
						if (oAreaRect.Count(itm => itm.GroupId == oGroupItem.GroupID) <= 0)
						{
							// Starts from an empty rect and unions the DotRect of every group
							// member found in AreaShapes, giving the group's overall bounds.
							IntRect oIntRect = IntRect.Empty;
							ArrayOfAreaShape oAoas = new ArrayOfAreaShape();
							foreach (string sName in DesignGroup.GetGroupAllItems(oGroupItem.GroupID))
							{
								AreaShapeBase oAsb = AreaShapes.FirstOrDefault(obj => obj.ObjectData.Name == sName);
								if (oAsb != null)
								{
									oIntRect.Union(oAsb.DotRect);
								}

								oAoas.Add(oAsb);
							}
							// The group entry takes its rotation from the selected shape that
							// created it.
							oAreaRect.Add(new AlignEvenItem(oIntRect, oShape.Rotation, oGroupItem.GroupID, oAoas));
						}
					}
					else
					{
						// An ungrouped shape contributes its own dot position and size.
						IntRect oIntRect = new IntRect(oShape.DotX, oShape.DotY, oShape.DotWidth, oShape.DotHeight);
						oAreaRect.Add(new AlignEvenItem(oIntRect, oShape.Rotation, oShape));
					}
				}

				// シートの回転に合わせて揃える
				switch (DisplaySettings.SheetRotation)
				{
					// At 0 or 180 degrees the sheet's vertical runs along Y, so Y values are
					// evened; at 90 or 270 the axes swap and X is used instead.
					case Common.Design.EnumRotation.Rotation0:
					case Common.Design.EnumRotation.Rotation180:
						AlignEvenY(oAreaRect);
						break;
					case Common.Design.EnumRotation.Rotation90:
					case Common.Design.EnumRotation.Rotation270:
						AlignEvenX(oAreaRect);
						break;
				}

				// Only when screen adjustment is on, it is set false and back to true, so its
				// setter runs again after the move while the final value stays true.
				if (DisplaySettings.AdjustScreen)
				{
					DisplaySettings.AdjustScreen = false;
					DisplaySettings.AdjustScreen = true;
				}

			}
			finally
			{
				CommandExecuteEnd(true);
			}

		}
		#endregion

		#region エリア範囲の中央に
		/// <summary>
		/// The centering dropdown is enabled when at least one of its three centering commands is.
		/// </summary>
		public bool CenterOfPaperParentCanExecute()
		{
			bool bExecutable = false;

			if (CenterOfHorizontalCanExecute() || CenterOfVerticalCanExecute() || CenterCanExecute())
			{
				bExecutable = true;
			}

			return bExecutable;
		}
		#endregion

		#region エリア範囲の中央に上下
		public bool CenterOfHorizontalCanExecute()
		{
			bool bExecutable = false;

			if (!HasSelectGroupSubObject && OutSelectedShapes.Count == 0 &&
				(SelectedGroupObjects.Count + AreaSelectedShapes.Count) >= 1)
			{
				// Requires at least one selected object, groups included, that is not a
				// ShapeObject. For example, three ShapeObjects give 3 == 3 and stay disabled,
				// while two shapes and one other object give 3 != 2 and enable the command; an
				// empty list gives 0 == 0 and stays disabled.
				if (AreaSelectedShapesWithGroup.Count != AreaSelectedShapesWithGroup.Count(obj => obj.ObjectData.ObjectType == Common.Design.EnumObjectType.ShapeObject))
				{
					bExecutable = true;
				}
			}

			return bExecutable;
		}

		/// <summary>
		/// Unlike the vertical and full centering commands, only the selected objects themselves
		/// are buffered here, without related objects.
		/// </summary>
		public void CenterOfHorizontalExecute(object oParameter)
		{
			try
			{
				CommandExecuteStart(true);

				MLDesign.Design.Manager.DesignUndoBufferInfo oUndoInfo = Manager.Design.UndoBufferInfo(IsFrontSheet, Common.Design.EnumOperationMode.EditMoveCenter);

				int nPos = -1;
				foreach (AreaShapeBase oShape in AreaSelectedShapesWithGroup)
				{
					nPos = DesignObjects.IndexOf(oShape.ObjectData);
					oUndoInfo.Add(nPos, oShape.ObjectData);
				}

				// Selected groups are buffered as group items so the undo also covers their
				// membership state.
				foreach (SelectGroupItem oSelectItem in SelectedGroupObjects)
				{
					DesignGroupItem oGroupItem = DesignGroup.FirstOrDefault(grp => grp.GroupID == oSelectItem.GroupId);
					if (oGroupItem != null)
					{
						oUndoInfo.Add(oGroupItem);
					}
				}

				oUndoInfo.Regist();

				// The target area is the union of the DotRectEx of shapes selected outside groups,
				// widened by the selected groups' bounds when any exist.
				IntRect oRect = IntRect.Empty;
				foreach (AreaShapeBase oShape in AreaSelectedShapes)
				{
					oRect.Union(oShape.DotRectEx);
				}

				IntRect oGroupRect = GetSelectGroupRect();
				if (!oGroupRect.Equals(IntRect.Empty))
				{
					oRect.Union(oGroupRect);
				}

				// Shapes and groups are centred against the same combined rect, so the selection
				// moves relative to its own overall extent.
				MoveToObjectCenter(AreaSelectedShapes, EnumCenterMoveType.Horizon, oRect);

				List<int> nGroupIds = new List<int>();
				foreach (SelectGroupItem oSelectItem in SelectedGroupObjects)
				{
					nGroupIds.Add(oSelectItem.GroupId);
				}

				MoveToGroupCenter(EnumCenterMoveType.Horizon, nGroupIds, oRect);
			}
			finally
			{
				CommandExecuteEnd(true);
			}
		}
		#endregion

		#region エリア範囲の中央に左右
		public bool CenterOfVerticalCanExecute()
		{
			bool bExecutable = false;

			if (!HasSelectGroupSubObject && OutSelectedShapes.Count == 0 &&
				(SelectedGroupObjects.Count + AreaSelectedShapes.Count) >= 1)
			{
				bExecutable = true;
			}

			return bExecutable;
		}

		/// <summary>
		/// Same flow as horizontal centering, but related objects are buffered as well, and the
		/// vertical center type is used.
		/// </summary>
		public void CenterOfVerticalExecute(object oParameter)
		{
			try
			{
				CommandExecuteStart(true);

				MLDesign.Design.Manager.DesignUndoBufferInfo oUndoInfo = Manager.Design.UndoBufferInfo(IsFrontSheet, Common.Design.EnumOperationMode.EditMoveCenter);

				int nPos = -1;
				foreach (AreaShapeBase oShape in AreaSelectedShapesWithGroup)
				{
					// バッファリング
					oShape.ObjectData.UndoRedoRelativeRelationObject = false;
					nPos = DesignObjects.IndexOf(oShape.ObjectData);
					oUndoInfo.Add(nPos, oShape.ObjectData);

					// UndoRedo対象オブジェクトが固定値でなければ
					if (Manager.Design.Settings.SheetSettings.IsVariableLabel)
					{
						List<DesignObject> oRelativeList = new List<DesignObject>();
						foreach (DesignObject oObject in DesignObjects.GetAllRelativeRelationObjects(oShape.ObjectData.Name))
						{
							nPos = DesignObjects.IndexOf(oObject);
							if (nPos != -1)
							{
								oObject.UndoRedoRelativeRelationObject = true;
								oUndoInfo.Add(nPos, oObject);
							}
						}
					}
				}

				foreach (SelectGroupItem oSelectItem in SelectedGroupObjects)
				{
					DesignGroupItem oGroupItem = DesignGroup.FirstOrDefault(grp => grp.GroupID == oSelectItem.GroupId);
					if (oGroupItem != null)
					{
						oUndoInfo.Add(oGroupItem);
					}
				}

				oUndoInfo.Regist();

				IntRect oRect = IntRect.Empty;
				foreach (AreaShapeBase oShape in AreaSelectedShapes)
				{
					oRect.Union(oShape.DotRectEx);
				}

				IntRect oGroupRect = GetSelectGroupRect();
				if (!oGroupRect.Equals(IntRect.Empty))
				{
					oRect.Union(oGroupRect);
				}

				MoveToObjectCenter(AreaSelectedShapes, EnumCenterMoveType.Vertical, oRect);

				List<int> nGroupIds = new List<int>();
				foreach (SelectGroupItem oSelectItem in SelectedGroupObjects)
				{
					nGroupIds.Add(oSelectItem.GroupId);
				}

				MoveToGroupCenter(EnumCenterMoveType.Vertical, nGroupIds, oRect);

			}
			finally
			{
				CommandExecuteEnd(true);
			}
		}
		#endregion

		#region エリア範囲の中央に
		public bool CenterCanExecute()
		{
			bool bExecutable = false;

			if (!HasSelectGroupSubObject && OutSelectedShapes.Count == 0 &&
				(SelectedGroupObjects.Count + AreaSelectedShapes.Count) >= 1)
			{
				bExecutable = true;
			}

			return bExecutable;
		}
		/// <summary>
		/// Centres on both axes within the combined selection rect, buffering related objects and
		/// selected groups first.
		/// </summary>
		public void CenterExecute(object oParameter)
		{
			try
			{
				CommandExecuteStart(true);

				MLDesign.Design.Manager.DesignUndoBufferInfo oUndoInfo = Manager.Design.UndoBufferInfo(IsFrontSheet, Common.Design.EnumOperationMode.EditMoveCenter);

				int nPos = -1;
				foreach (AreaShapeBase oShape in AreaSelectedShapesWithGroup)
				{
					// バッファリング
					oShape.ObjectData.UndoRedoRelativeRelationObject = false;
					nPos = DesignObjects.IndexOf(oShape.ObjectData);
					oUndoInfo.Add(nPos, oShape.ObjectData);

					// UndoRedo対象オブジェクトが固定値でなければ
					if (Manager.Design.Settings.SheetSettings.IsVariableLabel)
					{
						List<DesignObject> oRelativeList = new List<DesignObject>();
						foreach (DesignObject oObject in DesignObjects.GetAllRelativeRelationObjects(oShape.ObjectData.Name))
						{
							nPos = DesignObjects.IndexOf(oObject);
							if (nPos != -1)
							{
								oObject.UndoRedoRelativeRelationObject = true;
								oUndoInfo.Add(nPos, oObject);
							}
						}
					}
				}
				foreach (SelectGroupItem oSelectItem in SelectedGroupObjects)
				{
					DesignGroupItem oGroupItem = DesignGroup.FirstOrDefault(grp => grp.GroupID == oSelectItem.GroupId);
					if (oGroupItem != null)
					{
						oUndoInfo.Add(oGroupItem);
					}
				}
				oUndoInfo.Regist();

				IntRect oRect = IntRect.Empty;
				foreach (AreaShapeBase oShape in AreaSelectedShapes)
				{
					oRect.Union(oShape.DotRectEx);
				}

				IntRect oGroupRect = GetSelectGroupRect();
				if (!oGroupRect.Equals(IntRect.Empty))
				{
					oRect.Union(oGroupRect);
				}

				MoveToObjectCenter(AreaSelectedShapes, EnumCenterMoveType.Center, oRect);

				List<int> nGroupIds = new List<int>();
				foreach (SelectGroupItem oSelectItem in SelectedGroupObjects)
				{
					nGroupIds.Add(oSelectItem.GroupId);
				}

				MoveToGroupCenter(EnumCenterMoveType.Center, nGroupIds, oRect);
			}
			finally
			{
				CommandExecuteEnd(true);
			}
		}
		#endregion

		#region Z軸位置

		#region 最前面に移動(親)
		/// <summary>
		/// The Z-order dropdown is enabled when any of its four bring/send checks passes.
		/// </summary>
		public bool SendToZOrderCanExecute()
		{
			bool bExecutable = false;

			if (CanArrangeBringToTop() || CanArrangeBringToFront() ||
				CanArrangeSendToBottom() || CanArrangeSendToBack())
			{
				bExecutable = true;
			}

			return bExecutable;
		}
		/// <summary>
		/// Performs no arrangement; it only opens and closes a command cycle for the dropdown
		/// parent.
		/// </summary>
		public void SendToZOrderExecute(object oParameter)
		{
			try
			{
				CommandExecuteStart(false);
			}
			finally
			{
				CommandExecuteEnd(true);
			}
		}
		#endregion

		#region 最前面に移動
		/// <summary>
		/// Enables the bring-forward submenu when either the bring-to-top or the bring-to-front
		/// check passes.
		/// </summary>
		public bool SendToTopLayerParentCanExecute()
		{
			bool bExecutable = false;

			if (CanArrangeBringToTop() || CanArrangeBringToFront())
			{
				bExecutable = true;
			}

			return bExecutable;
		}
		public bool SendToTopLayerCanExecute()
		{
			return CanArrangeBringToTop();
		}
		public void SendToTopLayerExecute(object oParameter)
		{
			try
			{
				CommandExecuteStart(true);

				ArrangeBringToTop();
			}
			finally
			{
				CommandExecuteEnd(true);
			}
		}
		#endregion

		#region 全画像の手前に
		public bool SendToFrontLayerCanExecute()
		{
			return CanArrangeBringToFront();
		}
		public void SendToFrontLayerExecute(object oParameter)
		{
			try
			{
				CommandExecuteStart(true);

				ArrangeBringToFront();
			}
			finally
			{
				CommandExecuteEnd(true);
			}
		}
		#endregion

		#region 最背面に移動(親)
		/// <summary>
		/// Enables the send-backward submenu when either the send-to-bottom or the send-to-back
		/// check passes.
		/// </summary>
		public bool SendToLowestLayerParentCanExecute()
		{
			bool bExecutable = false;

			if (CanArrangeSendToBottom() || CanArrangeSendToBack())
			{
				bExecutable = true;
			}

			return bExecutable;
		}

		#region 最背面に移動
		public bool SendToLowestLayerCanExecute()
		{
			return CanArrangeSendToBottom();
		}
		public void SendToLowestLayerExecute(object oParameter)
		{
			try
			{
				CommandExecuteStart(true);

				// Delegates the reorder to ArrangeSendToBottom inside the command cycle.
				ArrangeSendToBottom();
			}
			finally
			{
				CommandExecuteEnd(true);
			}
		}
		#endregion

		#region 全画像の重なりから外す
		public bool SendToBackLayerCanExecute()
		{
			return CanArrangeSendToBack();
		}
		public void SendToBackLayerExecute(object oParameter)
		{
			try
			{
				CommandExecuteStart(true);

				// Delegates the reorder to ArrangeSendToBack inside the command cycle.
				ArrangeSendToBack();
			}
			finally
			{
				CommandExecuteEnd(true);
			}
		}
		#endregion

		#endregion
		#endregion

		#region グループ化（親）
		/// <summary>
		/// The grouping dropdown is enabled if either grouping or ungrouping is possible.
		/// </summary>
		public bool GroupParentCanExecute()
		{
			bool bExecutable = false;

			if (GroupCanExecute() ||
				UnGroupCanExecute())
			{
				bExecutable = true;
			}

			return bExecutable;
		}
		#endregion

		#region グループ化
		public bool GroupCanExecute()
		{
			bool bExecutable = false;

			// Grouping needs at least two selected items, counting selected groups and area shapes
			// together.
			if (!HasSelectGroupSubObject && OutSelectedShapes.Count == 0 &&
				(SelectedGroupObjects.Count + AreaSelectedShapes.Count) >= 2)
			{
				bExecutable = true;
			}

			return bExecutable;
		}
		/// <summary>
		/// The "NoExecute" parameter and a failed CanExecute check both return before
		/// CommandExecuteStart, but the finally block still calls CommandExecuteEnd.
		/// </summary>
		public void GroupExecute(object oParameter)
		{
			try
			{
				// 無実行指定の場合は無処理
				if (oParameter != null && oParameter.ToString().Equals("NoExecute")) return;

				// 実行不可の場合は無処理
				if (!GroupCanExecute()) return;

				CommandExecuteStart(false);

				// If the underlying-object confirmation is declined, the method returns before
				// Regist, so nothing is recorded and no group is created.
				MLDesign.Design.Manager.DesignUndoBufferInfo oUndoInfo = Manager.Design.UndoBufferInfo(IsFrontSheet, Common.Design.EnumOperationMode.Group);

				// 下敷き警告
				if (!ShowConfirmGroupUnderlyingObject()) return;

				// グループIDも含めてバッファリング
				ArrayOfDesignItem oItems = new ArrayOfDesignItem();
				// Collects the names of the selected objects, skipping duplicates.
				foreach (DesignObject oObject in SelectedObjects)
				{
					if (!oItems.Contains(oObject.Name))
						oItems.Add(oObject.Name);
				}

				// Selected groups are expanded to all their members, so existing groups merge into
				// the new one; for example, object A plus group 2 {A, B} yields {A, B}.
				foreach (SelectGroupItem oSelectItem in SelectedGroupObjects)
				{
					foreach (string sName in DesignGroup.GetGroupAllItems(oSelectItem.GroupId))
					{
						if (!oItems.Contains(sName))
						{
							oItems.Add(sName);
						}
					}
				}

				// CreateGroup returns the new group's id, which becomes the only selected group.
				int nGroupId = DesignGroup.CreateGroup(oItems);

				// 作成したグループIDのみを設定
				SelectedGroupObjects.Clear();
				SelectedGroupObjects.Add(nGroupId);
				SelectedObjects.Clear();

				// The newly created group item is looked up by id and buffered after creation, so
				// Regist records the grouped state.
				DesignGroupItem oRegistGroupUndo = DesignGroup.FirstOrDefault(grp => grp.GroupID == nGroupId);
				if (oRegistGroupUndo != null)
				{
					oUndoInfo.Add(oRegistGroupUndo);
				}

				foreach (SelectGroupItem oSelectItem in SelectedGroupObjects)
				{
					DesignGroupItem oGroupItem = DesignGroup.FirstOrDefault(grp => grp.GroupID == oSelectItem.GroupId);
					if (oGroupItem != null)
					{
						oUndoInfo.Add(oGroupItem);
					}
				}

				oUndoInfo.Regist();

			}
			finally
			{
				CommandExecuteEnd(true);
			}
		}
		#endregion

		#region グループ解除
		/// <summary>
		/// Ungrouping needs only one selected group; the other selection rules are not checked.
		/// </summary>
		public bool UnGroupCanExecute()
		{
			bool bExecutable = false;

			if (SelectedGroupObjects.Count >= 1)
			{
				bExecutable = true;
			}

			return bExecutable;
		}
		#endregion

	}
}
