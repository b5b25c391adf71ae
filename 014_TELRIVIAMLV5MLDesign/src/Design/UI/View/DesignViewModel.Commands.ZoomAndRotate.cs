/*
 * Runs the design screen's commands for ungrouping, zoom presets, unit switching, sheet rotation,
 * shape rotation, the property view, and checks on what may be dropped onto the design area. Every
 * Execute method wraps its work in try/finally between CommandExecuteStart and CommandExecuteEnd,
 * so the end call runs even after an early return or an exception. Edits to the document are
 * captured in a DesignUndoBufferInfo from Manager.Design.UndoBufferInfo, filled with the affected
 * objects or groups and committed with Regist. Most changes then call Manager.File.UpdateEdit. The
 * CanExecute methods gate each command on settings, device type and the current selection.
 */
using DevExpress.Utils;
using DevExpress.Xpf.Ribbon;
using Microsoft.Win32;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.Design.UI.View;
using TELRIVIA.MLV5.Common.Design.UI.View.Shapes;
using TELRIVIA.MLV5.Common.Graphic.Data;
using TELRIVIA.MLV5.Common.Printer;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;
using TELRIVIA.MLV5.MLDesign.Design.UI.View.Shapes;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.IO;
using System.Linq;
using System.Numerics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Resources;
using TELRIVIA.MLV5.Common.Graphic;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.View
{
  using Manager = TELRIVIA.MLV5.MLDesign.Manager;
  /// <summary>
  /// 帳票デザイン画面用のコマンド定義を行う
  /// </summary>
  public partial class DesignViewModel : ViewModelBase
  {
    #region コマンド----------
    /// <summary>
    /// グループ解除クリック
    /// </summary>
    /// <param name="oParameter"></param>
    public void UnGroupExecute(object oParameter)
    {
      // The finally block pairs CommandExecuteEnd with the start call, so selection-changed
      // handling runs whether ungrouping finishes, returns or throws.
      try
      {
        CommandExecuteStart(bCloseContextMenu: true);

        // By default the currently selected groups are ungrouped; a parameter of type
        // ArrayOfSelectGroup replaces them, and its items are copied into a fresh collection
        // rather than used directly.
        ArrayOfSelectGroup oUnGroupObjects = this.SelectedGroupObjects;

        if ((oParameter != null) && (oParameter is ArrayOfSelectGroup))
        {
          oUnGroupObjects = new ArrayOfSelectGroup();
          foreach (SelectGroupItem oGroup in (oParameter as ArrayOfSelectGroup))
          {
            oUnGroupObjects.Add(oGroup);
          }
        }

        // ドキュメントをリドゥ・アンドゥ用に一時保存する情報を生成する
        MLDesign.Design.Manager.DesignUndoBufferInfo oUndoInfo = Manager.Design.UndoBufferInfo(this.IsFrontSheet, EnumOperationMode.UnGroup);

        // グループについて、シェイプ配列内のすべてのグループを追加する
        foreach (SelectGroupItem item in oUnGroupObjects)
        {
          // 選択されたグループに含まれるすべてのグループIDを取り出す
          List<int> oGroupIDs = this.DesignGroup.GetGroupAllIDs(item.GroupId);
          // Every group ID that GetGroupAllIDs reports for the selected group is saved, so undo
          // can rebuild the full nested structure and not only the top level.
          foreach (int nId in oGroupIDs)
          {
            // グループを取り出す
            DesignGroupItem oGroup = this.DesignGroup.FirstOrDefault(grp => grp.GroupID == nId);
            if (oGroup != null)
            {
              // IDs with no matching DesignGroupItem are skipped here and in the next pass, so a
              // stale selection entry adds nothing to the undo buffer.
              oUndoInfo.Add(oGroup);
            }
          }
        }

        // グループを解除するグループを追加する
        foreach (SelectGroupItem item in oUnGroupObjects)
        {
          // 選択されたグループIDに対応するグループがあるか検索する
          DesignGroupItem oGroup = this.DesignGroup.FirstOrDefault(grp => grp.GroupID == item.GroupId);
          if (oGroup != null)
          {
            // This second pass also stores the record of each selected group ID itself, alongside
            // the IDs gathered above.
            oUndoInfo.Add(oGroup);
          }
        }
        // Regist is called before any group is removed, so the stored snapshot reflects the
        // document as it was before ungrouping.
        oUndoInfo.Regist();

        List<int> oDelObjectRerationIDs = new List<int>();
        List<int> oDelGroupIDs = new List<int>();
        foreach (SelectGroupItem oSelectItem in oUnGroupObjects)
        {
          // グループIDのrootIDを取得してグループを検索する
          int nRootGroupID = this.DesignGroup.GetRootGroupId(oSelectItem.GroupId);
          DesignGroupItem oGroup = this.DesignGroup.FirstOrDefault(grp => grp.GroupID == nRootGroupID);
          if (oGroup != null)
          {
            // グループオブジェクトを削除する
            this.DesignGroup.Remove(oGroup);
            // The removed root ID is collected and taken out of the selection after the loop, once
            // all groups have been processed.
            oDelObjectRerationIDs.Add(oGroup.GroupID);

            // グループを解除したシェイプは選択状態のままにしておくために、
            // 選択状態のシェイプへ追加する
            if (oGroup.Items.Count > 0)
            {
              // Member shapes are matched to DesignObjects by Name and added to SelectedObjects
              // unless already present, so they stay selected with no duplicates.
              foreach (string sName in oGroup.Items)
              {
                DesignObject oFound = this.DesignObjects.FirstOrDefault(obj => obj.Name == sName);
                if ((oFound != null) && !this.SelectedObjects.Contains(oFound))
                {
                  this.SelectedObjects.Add(oFound);
                }
              }
            }

            // グループを解除したグループは選択状態のままにしておくために、
            // 選択状態のグループへ追加する
            if (oGroup.Groups.Count > 0)
            {
              // Child group IDs of the dissolved root are collected so they become the selected
              // groups, which means one click peels off exactly one level of grouping.
              foreach (int nGroupID in oGroup.Groups)
              {
                oDelGroupIDs.Add(nGroupID);
              }
            }
          }
        }
        // The group list is refreshed after all removals and before the selection is rewritten.
        this.RefreshGroupList();

        // 解除したグループを選択から外す
        foreach (int nObjectID in oDelObjectRerationIDs)
        {
          // Example: with root group 2 selected and children 3 and 4, group 2 leaves DesignGroup,
          // the selection drops 2 and then gains 3 and 4.
          this.SelectedGroupObjects.Remove(nObjectID);
        }
        foreach (int nGroupID in oDelGroupIDs)
        {
          this.SelectedGroupObjects.Add(nGroupID);
        }

      }
      finally
      {
        CommandExecuteEnd(bIsSelectObjectChanged: true);
      }
    }

    /// <summary>
    /// ズームアップクリック
    /// </summary>
    /// <returns></returns>
    public bool CanZoomUp()
    {
      // Zoom up is enabled only when DisplaySettings exists; OnZoomUp itself relies on this and
      // does not check for null.
      if( this.DisplaySettings != null ) {
        return true;
      }
      return false;
    }

    /// <summary>
    /// ズームアップクリック
    /// </summary>
    /// <param name="oParameter"></param>
    public void OnZoomUp(object oParameter)
    {
      try
      {
        CommandExecuteStart(bCloseContextMenu: true);
      
        // The size of each zoom step is decided inside DisplaySettings.ZoomUp, not here.
        this.DisplaySettings.ZoomUp();
      }
      finally
      {
        CommandExecuteEnd(bIsSelectObjectChanged: true);
      }
    }

    /// <summary>
    /// ズームダウンクリック
    /// </summary>
    /// <returns></returns>
    public bool CanZoomDown()
    {
      // Same gate as zoom up: the command is disabled until DisplaySettings is available.
      if( this.DisplaySettings != null ) {
        return true;
      }
      return false;
    }

    /// <summary>
    /// ズームダウンクリック
    /// </summary>
    /// <param name="oParameter"></param>
    public void OnZoomDown(object oParameter)
    {
      try
      {
        CommandExecuteStart(bCloseContextMenu: true);
        
        // As with ZoomUp, the step and any lower limit are handled by DisplaySettings.ZoomDown.
        this.DisplaySettings.ZoomDown();
      }
      finally
      {
        CommandExecuteEnd(bIsSelectObjectChanged: true);
      }
    }

    /// <summary>
    /// ズーム150クリック
    /// </summary>
    /// <returns></returns>
    public bool CanZoom150()
    {
      // The fixed-ratio presets always report as executable.
      return true;
    }

    /// <summary>
    /// ズーム150クリック
    /// </summary>
    /// <param name="oParameter"></param>
    public void OnZoom150(object oParameter)
    {
      try
      {
        CommandExecuteStart(bCloseContextMenu: true);

        // UpdateEdit is called only when fit-to-paper mode is currently on, so choosing a preset
        // while already at a fixed ratio does not call it.
        if (this.DisplaySettings.AdjustScreen == true)
        {
          Manager.File.UpdateEdit();
        }
        // ZoomRatio is a percentage, so 150 displays the sheet at one and a half times its size.
        this.DisplaySettings.ZoomRatio = 150;	// unit %
      }
      finally
      {
        CommandExecuteEnd(bIsSelectObjectChanged: true);
      }
    }

    /// <summary>
    /// ズーム125クリック
    /// </summary>
    /// <returns></returns>
    public bool CanZoom125()
    {
      return true;
    }

    /// <summary>
    /// ズーム125クリック
    /// </summary>
    /// <param name="oParameter"></param>
    public void OnZoom125(object oParameter)
    {
      try
      {
        CommandExecuteStart(bCloseContextMenu: true);

        // Same rule as the 150% preset: UpdateEdit runs only when fit-to-paper mode is on.
        if (this.DisplaySettings.AdjustScreen == true)
        {
          Manager.File.UpdateEdit();
        }
        // 125 percent, a quarter larger than actual size.
        this.DisplaySettings.ZoomRatio = 125;
      }
      finally
      {
        CommandExecuteEnd(bIsSelectObjectChanged: true);
      }
    }

    /// <summary>
    /// ズーム100クリック
    /// </summary>
    /// <returns></returns>
    public bool CanZoom100()
    {
      return true;
    }

    /// <summary>
    /// ズーム100クリック
    /// </summary>
    /// <param name="oParameter"></param>
    public void OnZoom100(object oParameter)
    {
      try
      {
        CommandExecuteStart(bCloseContextMenu: true);

        if (this.DisplaySettings.AdjustScreen == true)
        {
          Manager.File.UpdateEdit();
        }
        // 100 percent is actual size.
        this.DisplaySettings.ZoomRatio = 100;
      }
      finally
      {
        CommandExecuteEnd(bIsSelectObjectChanged: true);
      }
    }

    /// <summary>
    /// ズーム75クリック
    /// </summary>
    /// <returns></returns>
    public bool CanZoom75()
    {
      return true;
    }

    /// <summary>
    /// ズーム75クリック
    /// </summary>
    /// <param name="oParameter"></param>
    public void OnZoom75(object oParameter)
    {
      try
      {
        CommandExecuteStart(bCloseContextMenu: true);

        if (this.DisplaySettings.AdjustScreen == true)
        {
          Manager.File.UpdateEdit();
        }
        // 75 percent shows the sheet at three quarters of its size.
        this.DisplaySettings.ZoomRatio = 75;
      }
      finally
      {
        CommandExecuteEnd(bIsSelectObjectChanged: true);
      }
    }

    /// <summary>
    /// ズーム50クリック
    /// </summary>
    /// <returns></returns>
    public bool CanZoom50()
    {
      return true;
    }

    /// <summary>
    /// ズーム50クリック
    /// </summary>
    /// <param name="oParameter"></param>
    public void OnZoom50(object oParameter)
    {
      try
      {
        CommandExecuteStart(bCloseContextMenu: true);

        if (this.DisplaySettings.AdjustScreen == true)
        {
          Manager.File.UpdateEdit();
        }
        // 50 percent shows the sheet at half its size.
        this.DisplaySettings.ZoomRatio = 50;
      }
      finally
      {
        CommandExecuteEnd(bIsSelectObjectChanged: true);
      }
    }

    /// <summary>
    /// 用紙サイズに合わせるクリック
    /// </summary>
    /// <returns></returns>
    public bool CanZoomDispSize()
    {
      return true;
    }

    /// <summary>
    /// 用紙サイズに合わせるクリック
    /// </summary>
    /// <param name="oParameter"></param>
    public void OnZoomDispSize(object oParameter)
    {
      try
      {
        CommandExecuteStart(bCloseContextMenu: true);

        // This is the reverse of the presets: UpdateEdit runs only when switching fit-to-paper
        // from off to on, so repeated clicks in fit mode do not call it.
        if (this.DisplaySettings.AdjustScreen == false)
        {
          Manager.File.UpdateEdit();
        }

        // Fit-to-paper is switched on through AdjustScreen rather than by setting a ratio here.
        this.DisplaySettings.AdjustScreen = true;
      }
      finally
      {
        CommandExecuteEnd(bIsSelectObjectChanged: true);
      }
    }

    /// <summary>
    /// 情報表示クリック
    /// </summary>
    /// <param name="oParameter"></param>
    public void DesignDispItemExecute(object oParameter)
    {
      try
      {
        CommandExecuteStart(bCloseContextMenu: true);

        // UpdateEdit is called only when SetDisplayItem returns OK; any other result leaves the
        // file state as it was. This call passes IsBackSheet, while the undo code in this file
        // uses IsFrontSheet.
        EnumResult eResult = Manager.Design.SetDisplayItem(this.IsBackSheet);
        if( eResult == EnumResult.OK ) {
          Manager.File.UpdateEdit();
        }
      }
      finally
      {
        CommandExecuteEnd(bIsSelectObjectChanged: true);
      }
    }

    /// <summary>
    /// 単位切替クリック
    /// </summary>
    /// <returns></returns>
    public bool DesignUnitExCanExecute()
    {
      // Unit switching needs loaded settings and nothing else.
      return HasSettings;
    }

    /// <summary>
    /// 単位切替クリック
    /// </summary>
    /// <param name="oParameter"></param>
    public void DesignUnitExExecute(object oParameter)
    {
      try
      {
        CommandExecuteStart(bCloseContextMenu: true);

        // HasSettings is checked again because Execute can be invoked without going through the
        // CanExecute check first.
        if (HasSettings)
        {
          // Units cycle as Mm to Dot to Inch to Mm on a Telrivia printer. On other devices Mm goes
          // straight to Inch, so Dot is skipped unless it is already the current unit. A value
          // outside these three cases leaves the unit unchanged, but UpdateEdit is still called.
          switch (Settings.CoordinateUnit)
          {
            case EnumCoordinateUnit.Mm:
              Settings.CoordinateUnit = Settings.DeviceType == EnumDeviceType.TelriviaPrinter ? EnumCoordinateUnit.Dot : EnumCoordinateUnit.Inch;
              break;
            case EnumCoordinateUnit.Dot:
              Settings.CoordinateUnit = EnumCoordinateUnit.Inch;
              break;
            case EnumCoordinateUnit.Inch:
              Settings.CoordinateUnit = EnumCoordinateUnit.Mm;
              break;
          }
          Manager.File.UpdateEdit();
        }
      }
      finally
      {
        CommandExecuteEnd(bIsSelectObjectChanged: true);
      }
    }


    /// <summary>
    /// 回転角度ボタン
    /// </summary>
    /// <returns></returns>
    public bool DesignAngleCanExecute()
    {
      // The rotation-angle drop-down is offered only for a Telrivia printer device; its Execute
      // method does nothing.
      return HasSettings && 
        Settings.DeviceType == EnumDeviceType.TelriviaPrinter;
    }

    /// <summary>
    /// 回転角度ボタン
    /// </summary>
    /// <param name="oParameter"></param>
    public void DesignAngleExecute(object oParameter)
    {
      //利用不可のため未記入
    }

    /// <summary>
    /// 0度ボタン
    /// </summary>
    /// <returns></returns>
    public bool DesignAngle0CanExecute()
    {
      // All four sheet-angle buttons share this gate: settings, display settings and a Telrivia
      // printer device.
      return HasSettings && 
        DisplaySettings != null &&
        Settings.DeviceType == EnumDeviceType.TelriviaPrinter;
    }

    /// <summary>
    /// 0度ボタン
    /// </summary>
    /// <param name="oParameter"></param>
    public void DesignAngle0Execute(object oParameter)
    {
      try
      {
        CommandExecuteStart(bCloseContextMenu: true);

        // The null check repeats the CanExecute condition, in case Execute is called directly.
        if (DisplaySettings != null)
        {
          // Rotation is absolute, not cumulative: clicking 0 degrees twice leaves the sheet at 0
          // degrees, and UpdateEdit is called each time.
          DisplaySettings.SheetRotation = EnumRotation.Rotation0;
          Manager.File.UpdateEdit();
        }
      }
      finally
      {
        CommandExecuteEnd(bIsSelectObjectChanged: true);
      }
    }

    /// <summary>
    /// 90度ボタン
    /// </summary>
    /// <returns></returns>
    public bool DesignAngle90CanExecute()
    {
      return HasSettings && 
        DisplaySettings != null &&
        Settings.DeviceType == EnumDeviceType.TelriviaPrinter;
    }

    /// <summary>
    /// 90度ボタン
    /// </summary>
    /// <param name="oParameter"></param>
    public void DesignAngle90Execute(object oParameter)
    {
      try
      {
        CommandExecuteStart(bCloseContextMenu: true);

        if (DisplaySettings != null)
        {
          // This sets 90 degrees absolutely; pressing the button again does not add another 90.
          DisplaySettings.SheetRotation = EnumRotation.Rotation90;
          Manager.File.UpdateEdit();
        }
      }
      finally
      {
        CommandExecuteEnd(bIsSelectObjectChanged: true);
      }
    }


    /// <summary>
    /// 180度ボタン
    /// </summary>
    /// <returns></returns>
    public bool DesignAngle180CanExecute()
    {
      return HasSettings && 
        DisplaySettings != null &&
        Settings.DeviceType == EnumDeviceType.TelriviaPrinter;
    }

    /// <summary>
    /// 180度ボタン
    /// </summary>
    /// <param name="oParameter"></param>
    public void DesignAngle180Execute(object oParameter)
    {
      try
      {
        CommandExecuteStart(bCloseContextMenu: true);

        if (DisplaySettings != null)
        {
          // This sets 180 degrees absolutely, the same way as the other angle buttons.
          DisplaySettings.SheetRotation = EnumRotation.Rotation180;
          Manager.File.UpdateEdit();
        }
      }
      finally
      {
        CommandExecuteEnd(bIsSelectObjectChanged: true);
      }
    }


    /// <summary>
    /// 270度ボタン
    /// </summary>
    /// <returns></returns>
    public bool DesignAngle270CanExecute()
    {
      return HasSettings && 
        DisplaySettings != null &&
        Settings.DeviceType == EnumDeviceType.TelriviaPrinter;
    }

    /// <summary>
    /// 270度ボタン
    /// </summary>
    /// <param name="oParameter"></param>
    public void DesignAngle270Execute(object oParameter)
    {
      try
      {
        CommandExecuteStart(bCloseContextMenu: true);

        if (DisplaySettings != null)
        {
          // This sets 270 degrees absolutely, the same way as the other angle buttons.
          DisplaySettings.SheetRotation = EnumRotation.Rotation270;
          Manager.File.UpdateEdit();
        }
      }
      finally
      {
        CommandExecuteEnd(bIsSelectObjectChanged: true);
      }
    }

    /// <summary>
    /// プロパティ情報クリック
    /// </summary>
    /// <param name="oParameter"></param>
    public void PropertyExecute(object oParameter)
    {
      try
      {
        CommandExecuteStart(bCloseContextMenu: true);

        // All property handling is delegated to SelectProperty, between the usual start and end
        // calls.
        SelectProperty();
      }
      finally
      {
        CommandExecuteEnd(bIsSelectObjectChanged: true);
      }
    }

    /// <summary>
    /// 回転可能か判定
    /// </summary>
    /// <returns></returns>
    public bool ArrangeRotateCanExecute()
    {
      // The parent rotate menu is enabled when area-selected shapes can rotate or any group is
      // selected. It stays disabled if any shape is out-selected or a shape inside a group is
      // selected. Example: one selected group with nothing else selected enables it.
      if( m_oAreaSelectedShapes.CanRotate || this.SelectedGroupObjects.Count > 0 )
      {
        if( this.OutSelectedShapes.Count == 0 )
        {
          return !HasSelectGroupSubObject;
        }
      }
      return false;
    }

    /// <summary>
    /// 回転可能処理
    /// </summary>
    /// <param name="oParameter"></param>
    public void ArrangeRotateExecute(object oParameter)
    {
      try
      {
        // This only opens and closes the command bracket. It passes false so the context menu is
        // not closed here, unlike the other commands.
        CommandExecuteStart(bCloseContextMenu: false);
      }
      finally
      {
        CommandExecuteEnd(bIsSelectObjectChanged: true);
      }
    }


    /// <summary>
    /// 右へ回転できるか判定
    /// </summary>
    /// <returns></returns>
    public bool ArrangeRotateRight90CanExecute()
    {
      //選択物は矩形かつ直線、バーコードいずれか
      bool bResult = false;

      // The three arrow rotations check CanRotate on AreaSelectedShapesWithGroup, which includes
      // grouped shapes. The parent menu instead checks m_oAreaSelectedShapes or the group count.
      if (!HasSelectGroupSubObject &&
        (this.OutSelectedShapes.Count == 0) &&
        this.AreaSelectedShapesWithGroup.CanRotate)
      {
        bResult = true;
      }

      return bResult;
    }

    /// <summary>
    /// 右へ回転
    /// </summary>
    /// <param name="oParameter"></param>
    public void ArrangeRotateRight90Execute(object oParameter)
    {
      try
      {
        CommandExecuteStart(bCloseContextMenu: true);

        // ドキュメントをリドゥ・アンドゥ用に一時保存する情報を生成する
        MLDesign.Design.Manager.DesignUndoBufferInfo oUndoInfo = Manager.Design.UndoBufferInfo(this.IsFrontSheet, EnumOperationMode.EditRotate);
        // n is reused as the DesignObjects index of each object recorded, so undo can restore it
        // in place.
        int n = -1;

        // シェイプ配列のすべてのオブジェクトを検査
        foreach (AreaShapeBase item in this.AreaSelectedShapesWithGroup)
        {
          // The flag is cleared on each directly selected object; only related objects pulled in
          // below get true. This lets undo tell the two kinds apart.
          item.ObjectData.UndoRedoRelativeRelationObject = false;

          // The selected object's index is stored as found, without the -1 check that related
          // objects get below.
          n = this.DesignObjects.IndexOf(item.ObjectData);
          oUndoInfo.Add(n, item.ObjectData);

          // Only variable labels pull in relative-relation objects. Related objects not found in
          // DesignObjects (index -1) are left out of the undo buffer.
          if (Manager.Design.Settings.SheetSettings.IsVariableLabel == true)
          {
            foreach (var relativeObjectdata in this.DesignObjects.GetAllRelativeRelationObjects(item.ObjectData.Name))
            {
              n = this.DesignObjects.IndexOf(relativeObjectdata);
              if (n != -1)
              {
                relativeObjectdata.UndoRedoRelativeRelationObject = true;
                oUndoInfo.Add(n, relativeObjectdata);
              }
            }
          }


          DesignGroupItem oGroup;
          // If the object belongs to a group, that group's record is saved too, so undo restores
          // the group along with its members.
          if( this.DesignGroup.ContainsGroup( item.ObjectData.Name, out oGroup ) == true )
          {	// 対象オブジェクトがグループを持つ
            oUndoInfo.Add( oGroup );
          }
        }

        // The confirmation comes after the undo info is built but before any change. Cancelling
        // returns without Regist, so nothing is recorded, and the finally block still ends the
        // command. Flags set above stay as they are.
        if (!ShowConfirmRotateUnderlyingObject())
        {
            return;
        }

        // Start and CompleteObjectsEditing bracket the rotation for the current sheet side. The
        // true argument is passed only after a rotation has actually been applied.
        Manager.Design.StartObjectsEditing(this.IsFrontSheet);

        this.AreaSelectedShapesWithGroup.RotateRight90();

        Manager.Design.CompleteObjectsEditing(this.IsFrontSheet, true);

        // Here Regist runs after the change, unlike ungrouping, which registers before its
        // removals.
        oUndoInfo.Regist();

      }
      finally
      {
        CommandExecuteEnd(bIsSelectObjectChanged: true);
      }
    }

    /// <summary>
    /// 左へ回転できるか判定
    /// </summary>
    /// <returns></returns>
    public bool ArrangeRotateLeft90CanExecute()
    {
      //選択物は矩形かつ直線、バーコードいずれか
      bool bResult = false;

      // Same gate as the right rotation: no group sub-object selected, no out-selected shapes, and
      // the group-aware selection must be able to rotate.
      if (!HasSelectGroupSubObject &&
        (this.OutSelectedShapes.Count == 0)&&
        this.AreaSelectedShapesWithGroup.CanRotate)
      {
        bResult = true;

      }

      return bResult;
    }

    /// <summary>
    /// 左へ回転
    /// </summary>
    /// <param name="oParameter"></param>
    public void ArrangeRotateLeft90Execute(object oParameter)
    {
      try
      {
        CommandExecuteStart(bCloseContextMenu: true);

        // ドキュメントをリドゥ・アンドゥ用に一時保存する情報を生成する
        MLDesign.Design.Manager.DesignUndoBufferInfo oUndoInfo = Manager.Design.UndoBufferInfo(this.IsFrontSheet, EnumOperationMode.EditRotate);
        int n = -1;

        // シェイプ配列のすべてのオブジェクトを検査
        foreach (AreaShapeBase item in this.AreaSelectedShapesWithGroup)
        {
            // The undo collection below matches the right rotation step for step; only the rotate
            // call differs.
            item.ObjectData.UndoRedoRelativeRelationObject = false;

          n = this.DesignObjects.IndexOf(item.ObjectData);
          oUndoInfo.Add(n, item.ObjectData);

          if (Manager.Design.Settings.SheetSettings.IsVariableLabel == true)
          {
            foreach (var relativeObjectdata in this.DesignObjects.GetAllRelativeRelationObjects(item.ObjectData.Name))
            {
              n = this.DesignObjects.IndexOf(relativeObjectdata);
              if (n != -1)
              {
                relativeObjectdata.UndoRedoRelativeRelationObject = true;
                oUndoInfo.Add(n, relativeObjectdata);
              }
            }
          }


          DesignGroupItem oGroup;
          if( this.DesignGroup.ContainsGroup( item.ObjectData.Name, out oGroup ) == true )
          {	// 対象オブジェクトがグループを持つ
            oUndoInfo.Add( oGroup );
          }
        }

        // Cancelling the confirmation here also discards the collected undo info without
        // registering it.
        if (!ShowConfirmRotateUnderlyingObject())
        {
            return;
        }

        Manager.Design.StartObjectsEditing(this.IsFrontSheet);

        // Rotates the whole group-aware selection 90 degrees counter-clockwise, inside the same
        // editing bracket as the other rotations.
        this.AreaSelectedShapesWithGroup.RotateLeft90();

        Manager.Design.CompleteObjectsEditing(this.IsFrontSheet, true);

        oUndoInfo.Regist();

      }
      finally
      {
        CommandExecuteEnd(bIsSelectObjectChanged: true);
      }
    }

    /// <summary>
    /// 180度回転できるか判定
    /// </summary>
    /// <returns></returns>
    public bool ArrangeRotate180CanExecute()
    {
      //選択物は矩形かつ直線、バーコードいずれか
      bool bResult = false;

      // Same gate as the 90-degree rotations.
      if (!HasSelectGroupSubObject &&
        (this.OutSelectedShapes.Count == 0) &&
        this.AreaSelectedShapesWithGroup.CanRotate)
      {
        bResult = true;

      }

      return bResult;
    }

    /// <summary>
    /// 180度回転
    /// </summary>
    /// <param name="oParameter"></param>
    public void ArrangeRotate180Execute(object oParameter)
    {
      try
      {
        CommandExecuteStart(bCloseContextMenu: true);

        // ドキュメントをリドゥ・アンドゥ用に一時保存する情報を生成する
        MLDesign.Design.Manager.DesignUndoBufferInfo oUndoInfo = Manager.Design.UndoBufferInfo(this.IsFrontSheet, EnumOperationMode.EditRotate);
        int n = -1;

        // シェイプ配列のすべてのオブジェクトを検査
        foreach (AreaShapeBase item in this.AreaSelectedShapesWithGroup)
        {
            // The undo collection again matches the other rotations; only Rotate180 differs.
            item.ObjectData.UndoRedoRelativeRelationObject = false;

          n = this.DesignObjects.IndexOf(item.ObjectData);
          oUndoInfo.Add(n, item.ObjectData);

          if (Manager.Design.Settings.SheetSettings.IsVariableLabel == true)
          {
            foreach (var relativeObjectdata in this.DesignObjects.GetAllRelativeRelationObjects(item.ObjectData.Name))
            {
              n = this.DesignObjects.IndexOf(relativeObjectdata);
              if (n != -1)
              {
                relativeObjectdata.UndoRedoRelativeRelationObject = true;
                oUndoInfo.Add(n, relativeObjectdata);
              }
            }
          }


          DesignGroupItem oGroup;
          if( this.DesignGroup.ContainsGroup( item.ObjectData.Name, out oGroup ) == true )
          {	// 対象オブジェクトがグループを持つ
            oUndoInfo.Add( oGroup );
          }
        }

        if (!ShowConfirmRotateUnderlyingObject())
        {
            return;
        }

        Manager.Design.StartObjectsEditing(this.IsFrontSheet);

        // A half turn is applied to the group-aware selection in one call.
        this.AreaSelectedShapesWithGroup.Rotate180();

        Manager.Design.CompleteObjectsEditing(this.IsFrontSheet, true);

        oUndoInfo.Regist();

      }
      finally
      {
        CommandExecuteEnd(bIsSelectObjectChanged: true);
      }
    }

    /// <summary>
    /// 変数ドラッグドロップ可能チェック
    /// </summary>
    /// <param name="oData"></param>
    /// <returns></returns>
    public bool HasDropVariableData(IDataObject oData)
    {
      bool bResult = false;
      // Only a VariableDragDrop payload can be dropped as a variable; any other data format
      // returns false at once.
      if (oData.GetDataPresent(typeof(VariableDragDrop)) == false)
      {
        return bResult;
      }

      VariableDragDrop vfDragDrop = oData.GetData(typeof(VariableDragDrop)) as VariableDragDrop;
      // A lone child item is rejected, since a child variable cannot be placed on its own.
      if ((vfDragDrop.VariableItemList.Count==1)&&(vfDragDrop.VariableItemList[0].IsChild==true))
      {
        return bResult;
      }      

      // A Local variable is accepted only if it was dragged from the currently open file. The
      // comparison is an exact, case-sensitive string match on the path.
      if (vfDragDrop.VariableReference == EnumVariableReference.Local)
      {
        if (vfDragDrop.DragFilePath.Equals(Manager.File.FilePath))
        {
          bResult = true;
        }
      }
      else if (vfDragDrop.VariableReference == EnumVariableReference.Global)
      {
        // A Global variable must come from the global information file, resolved to an absolute
        // path before comparing.
        string sAbsoluteGlobalFilePath = Manager.File.GetAbsoluteFilePath(Manager.Design.Settings.GlobalInformationFile);
        if (vfDragDrop.DragFilePath.Equals(sAbsoluteGlobalFilePath))
        {
          bResult = true;
        }
      }

      //複数はNG
      if (vfDragDrop.VariableItemList.Count > 1)
      {
        // More than one item is rejected even if the source file matched.
        bResult = false;
      }

      // RFID variables are allowed only when the printer has an RFID command with UHF support.
      // Example: a single RFID item from the open file on a printer without UHF returns false.
      if (vfDragDrop.VariableItemList[0].Type == EnumVariableType.RFID)
      {
        if( Manager.Design.Printer.PrinterInfo.RfidCommand.Exist == false || Manager.Design.Printer.PrinterInfo.RfidCommand.UHFSupport == false )
        {
          bResult = false;
        }
      }

      return bResult;
    }

    /// <summary>
    /// 画像ドラッグドロップ可能チェック
    /// </summary>
    /// <param name="oData"></param>
    /// <returns></returns>
    public bool HasDropGraphicData(IDataObject oData)
    {
      bool bResult = false;

      // Only a GraphicDragDrop payload is considered; other formats return false.
      if (oData.GetDataPresent(typeof(GraphicDragDrop)) == false)
      {
        return bResult;
      }

      GraphicDragDrop vfDragDrop = oData.GetData(typeof(GraphicDragDrop)) as GraphicDragDrop;
      // Graphics follow the same source-file rule as variables: Local must come from the open
      // file, Global from the global information file.
      if (vfDragDrop.GraphicRegistration == EnumGraphicRegistration.Local)
      {
        if (vfDragDrop.DragFilePath.Equals(Manager.File.FilePath))
        {
          bResult = true;
        }
      }
      else if (vfDragDrop.GraphicRegistration == EnumGraphicRegistration.Global)
      {
        string sAbsoluteGlobalFilePath = Manager.File.GetAbsoluteFilePath(Manager.Design.Settings.GlobalInformationFile);
        if (vfDragDrop.DragFilePath.Equals(sAbsoluteGlobalFilePath))
        {
          bResult = true;
        }
      }

      //複数はNG
      if (vfDragDrop.GraphicItemList.Count > 1)
      {
        // As with variables, dropping more than one graphic at a time is rejected.
        bResult = false;
      }

      return bResult;
    }

    /// <summary>
    /// 画像ファイルドロップ可能チェック
    /// </summary>
    /// <param name="oData"></param>
    /// <returns></returns>
    public bool HasDropImageData(IDataObject oData)
    {
      bool bResult = false;
      // Plain file drops from outside the application are handled separately from internal
      // variable and graphic payloads.
      if (oData.GetDataPresent(DataFormats.FileDrop) == true)
      {
        string[] vPath = oData.GetData(DataFormats.FileDrop, false) as string[];
        // The payload is read with autoconvert off, so only a string array stored directly as
        // FileDrop is used.
        if (vPath == null)
        {
          return bResult;
        }
        else if (vPath.Count() > 1)
        {
          // Exactly one file is accepted; a drop of two images returns false.
          return bResult;
        }
        else if (LibImage.IsSupportSaveImageFile(vPath[0]) == false)
        {
          // The file must be a type that LibImage.IsSupportSaveImageFile accepts, judged from its
          // path.
          return bResult;
        }

        bResult = true;
      }

      return bResult;
    }

    /// <summary>
    /// 配置済み以外のオブジェクトのドロップ可能チェック
    /// </summary>
    /// <param name="oData"></param>
    /// <returns></returns>
    public bool HasDesignAreaDropCommandObject( IDataObject oData )
    {
      // Only an ArrayOfDesignObject payload qualifies; other formats return false.
      if( oData.GetDataPresent( typeof( ArrayOfDesignObject ) ) == false )
      {
        return false;
      }

      ArrayOfDesignObject oObjectsDragDrop = oData.GetData( typeof( ArrayOfDesignObject ) ) as ArrayOfDesignObject;
      if( oObjectsDragDrop == null ) {
        return false;
      }

      //配置済み、またはGVL以外のオブジェクトを含む場合は無効
      if( oObjectsDragDrop.Count( obj => ( obj.PlaceOnSheet || obj.ObjectType != EnumObjectType.Command ) ) > 0 ) {
        // Any object already placed on the sheet, or of a type other than Command, rejects the
        // whole drop.
        return false;
      }

      // An empty array also reaches this point, because zero objects match the rejection test.
      return true;
    }
    #endregion
  }
}
