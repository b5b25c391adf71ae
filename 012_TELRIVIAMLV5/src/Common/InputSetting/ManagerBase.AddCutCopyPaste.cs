/*
 * Creates, cuts, copies and pastes layout objects in the input-setting model. Most methods first
 * check a Can* flag and enforce two limits: 9999 input items, 999 other objects, and 9999 for any
 * right or bottom edge. They record their changes in an undo object opened with UndoObject.Begin
 * and stored with UndoObject.Commit, then refresh the header area, the selection and the edit
 * state. Cut and copy put the selected non-input objects on the clipboard through SetClipboard.
 * Both paste methods read those objects back through GetClipboard, give each a new ID and a unique
 * name, move them, and add them. Input items come from Manager.Sort.SetItem, not from the
 * clipboard.
 */
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.InputSetting.UI.View;
using TELRIVIA.MLV5.Common.InputSetting.UI.ViewControls;
using TELRIVIA.MLV5.Common.Sort;
using TELRIVIA.MLV5.Common.UndoRedo.Data;
using TELRIVIA.MLV5.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using DevExpress.Xpf.Grid;
using System.Data;

namespace TELRIVIA.MLV5.Common.InputSetting
{
    /// <summary>
    /// ビジネスロジック層の抽象基底クラス
    /// </summary>
    public abstract partial class ManagerBase : Input.ManagerBase
    {
        //---<メソッド>---
        /// <summary>
        /// オブジェクトを追加する
        /// </summary>
        public EnumResult AddObject(int nDownPosX, int nDownPosY, int nUpPosX, int nUpPosY, EnumInputObjectType eInputObjectType, out InputObject oObject)
        {
            // Cleared first so the caller sees null after every early return, including cancelled
            // dialogs and refused sizes.
            oObject = null;
            try
            {
                // When adding is not allowed, the method returns Error silently, with no message.
                if (!CanAddObject)
                {
                    return EnumResult.Error;
                }
                if (eInputObjectType == EnumInputObjectType.Input)
                {
                    // Input items have their own limit of 9999. The +1 counts the item about to be
                    // created, so with 9999 items already present the check gives 10000 > 9999 and
                    // the add is refused.
                    if (InputSettings.InputObjects.GetInputItemCount() + 1 > 9999)
                    {
                        MessageBoxBase.ShowWarnningLevelMessage(GetBaseString(
                            "MessageBoxText.W_ObjectOverError",
                            9999), MessageBoxButton.OK, null, "#AppName#");
                        return EnumResult.Error;
                    }
                }
                else
                {
                    // All non-input types share one limit of 999, counted by
                    // GetExceptInputItemCount. With 999 shapes, text and images present, no
                    // further object of any of these kinds can be added.
                    if (InputSettings.InputObjects.GetExceptInputItemCount() + 1 > 999)
                    {
                        MessageBoxBase.ShowWarnningLevelMessage(GetBaseString(
                            "MessageBoxText.W_ObjectOverError",
                            999), MessageBoxButton.OK, null, "#AppName#");
                        return EnumResult.Error;
                    }
                }
                // Every object created below is registered on this undo object. The operation is
                // stored as one undoable step only by the Commit near the end.
                var oUndoObject = UndoObject.Begin(GetBaseString("UndoOperation.AddObject"));
                //オブジェクトを追加する
                int nPosX;
                int nSizeW;
                // Normalises the drag so that the position is always the smaller coordinate and
                // the width is the absolute difference, whatever the drag direction. For example,
                // a drag from X 100 back to X 40 gives nPosX 40 and nSizeW 60.
                if (nDownPosX < nUpPosX)
                {
                    nPosX = nDownPosX;
                    nSizeW = nUpPosX - nDownPosX;
                }
                else
                {
                    nPosX = nUpPosX;
                    nSizeW = nDownPosX - nUpPosX;
                }
                int nPosY;
                int nSizeH;
                // Same normalisation for the vertical axis. For example, down at Y 300 and up at Y
                // 250 gives nPosY 250 and nSizeH 50.
                if (nDownPosY < nUpPosY)
                {
                    nPosY = nDownPosY;
                    nSizeH = nUpPosY - nDownPosY;
                }
                else
                {
                    nPosY = nUpPosY;
                    nSizeH = nDownPosY - nUpPosY;
                }
                // Each shape branch clamps its size, checks that the right and bottom edges are
                // within 9999, then builds the object with a fresh ID and a generated name. The
                // Input branch takes its object from the sort wizard instead.
                switch (eInputObjectType)
                {
                    case EnumInputObjectType.Text:
                        {
                            // If either dimension is under 20, both are reset to 20. A 50×10 drag
                            // therefore becomes 20×20, not 50×20.
                            if (nSizeW < 20
                                || nSizeH < 20)
                            {
                                //幅高さが最少サイズより小さい場合は、デフォルトサイズに変更する
                                nSizeW = 20;
                                nSizeH = 20;
                            }
                            //座標最大値
                            if (nPosX + nSizeW > 9999 ||
                                nPosY + nSizeH > 9999)
                            {
                                //座標が範囲外なので対応しない
                                MessageBoxBase.ShowWarnningLevelMessage(GetBaseString("MessageBoxText.W_ObjectPositionLimitError"), MessageBoxButton.OK, null, "#AppName#");
                                return EnumResult.Error;
                            }
                            // Reached only when the clamped rectangle fits. For example, X 9990
                            // with width 20 gives a right edge of 10010, and that case was refused
                            // just above.
                            var nNewObjectID = InputSettings.InputObjects.GetNewObjectID();
                            // Text starts with empty content. Its name comes from
                            // GetCreatedNewName, based on the display string of the Text enum
                            // value.
                            Text oText = new Text
                            {
                                ObjectID = nNewObjectID,
                                Name = GetCreatedNewName(DisplayStringAttributeInputSetting.GetEnumDisplayString(typeof(EnumInputObjectType), EnumInputObjectType.Text)),
                                Content = string.Empty,
                                X = nPosX,
                                Y = nPosY,
                                Width = nSizeW,
                                Height = nSizeH,
                            };
                            // The object is added to the model before it is registered on the undo
                            // object as an Add.
                            InputSettings.InputObjects.AddNewObject(oText);
                            oObject = oText;
                            oUndoObject.Add(EnumObjectEditType.Add, oText);
                        }
                        break;
                    case EnumInputObjectType.Image:
                        {
                            // Images use a minimum of 16 instead of 20. The exact 16×16 result is
                            // checked again after loading, to switch to the image's own pixel
                            // size.
                            if (nSizeW < 16
                                || nSizeH < 16)
                            {
                                //幅高さが最少サイズより小さい場合は、デフォルトサイズに変更する
                                nSizeW = 16;
                                nSizeH = 16;
                            }
                            //座標最大値
                            if (nPosX + nSizeW > 9999 ||
                                nPosY + nSizeH > 9999)
                            {
                                //座標が範囲外なので対応しない
                                MessageBoxBase.ShowWarnningLevelMessage(GetBaseString("MessageBoxText.W_ObjectPositionLimitError"), MessageBoxButton.OK, null, "#AppName#");
                                return EnumResult.Error;
                            }
                            string sFileName = string.Empty;
                            // A non-empty DragFileName means an image file was dropped onto the
                            // view, so that file is used and no dialog is shown.
                            if (InputViewBase.DragFileName != string.Empty)
                            {
                                // File Open
                                sFileName = InputViewBase.DragFileName;
                            }
                            else
                            {
                                // File Location
                                EnumFileReferenceLocation eFileReferenceLocation;
                                // The configured reference location only matters for the MLDesign
                                // application type. Every other application type is forced to
                                // Local, so it always gets the local file dialog.
                                Manager.File.GetFileReferenceLocation(out eFileReferenceLocation);
                                if (Manager.App.ApplicationType != EnumApplicationType.MLDesign)
                                {
                                    // 定義体設定アプリ以外はローカルのファイルを指定
                                    eFileReferenceLocation = EnumFileReferenceLocation.Local;
                                }

                                // File Select Dialog
                                switch (eFileReferenceLocation)
                                {
                                    // sFileName is still empty here, so the dialog opens without a
                                    // preset name. Any result other than OK ends the add with
                                    // Cancel, and no object is created.
                                    case EnumFileReferenceLocation.Local:
                                        // Local File
                                        CustomOpenFileDialog oDialog = CustomOpenFileDialog.Create(EnumFileDialogType.SelectImage);
                                        oDialog.Title = GetString("SelectImageFileDialog.Title");
                                        oDialog.FileName = sFileName;
                                        oDialog.Filter = LibUI.GetLoadImageFileFilterString();
                                        if (oDialog.ShowDialog(Application.Current.MainWindow) != EnumResult.OK)
                                        {
                                            return EnumResult.Cancel;
                                        }
                                        sFileName = oDialog.FileName;
                                        break;
                                    // Only the result code and the file name from the server
                                    // dialog are used. The other two tuple items are discarded.
                                    case EnumFileReferenceLocation.Server:
                                        // Server File
                                        (EnumResult iReturn, string strFileName, _, _) = Manager.File.OpenFromServer(EnumFileType.Unknown, true, false);
                                        if (iReturn == EnumResult.OK)
                                        {
                                            sFileName = strFileName;
                                        }
                                        else
                                        {
                                            return EnumResult.Cancel;
                                        }
                                        break;
                                    // With no reference location configured, the add is treated as
                                    // cancelled, and no object or message is produced.
                                    case EnumFileReferenceLocation.NotSpecified:
                                        // ファイルの参照先が未設定の場合はキャンセル扱いとしてここから戻る
                                        return EnumResult.Cancel;
                                }
                            }
                            // The image object is only built after a file name has been settled,
                            // so a cancelled file choice never reaches this point.
                            var nNewObjectID = InputSettings.InputObjects.GetNewObjectID();
                            Image oImage = new Image
                            {
                                ObjectID = nNewObjectID,
                                Name = GetCreatedNewName(DisplayStringAttributeInputSetting.GetEnumDisplayString(typeof(EnumInputObjectType), EnumInputObjectType.Image)),
                                X = nPosX,
                                Y = nPosY,
                                Width = nSizeW,
                                Height = nSizeH
                            };
                            bool bImageLoadFlag = false;
                            string sErrorString = string.Empty;
                            // Loading runs in its own try block. An exception thrown while loading
                            // goes to HandleException and then counts as a failed load, so the
                            // user gets the W_LoadImage warning and Error is returned. The outer
                            // handler is not reached in that case.
                            try
                            {
                                oImage.FileName = sFileName;
                                bImageLoadFlag = oImage.LoadImage(out sErrorString, sFileName);
                            }
                            catch (Exception oEx)
                            {
                                HandleException(oEx, false);
                                sErrorString = oEx.Message;
                            }
                            if (!bImageLoadFlag)
                            {
                                MessageBoxBase.ShowWarnningLevelMessage(GetBaseString("MessageBoxText.W_LoadImage"), MessageBoxButton.OK, null, "#AppName#");
                                return EnumResult.Error;
                            }
                            // An exact 16×16 size means the drag was clamped, or was exactly that
                            // size. The image then takes its natural pixel size, and the bounds
                            // are checked again against it. For example, X 9000 with a
                            // 1200-pixel-wide image gives 10200 > 9999, so the add is refused.
                            if (nSizeW == 16 &&
                                nSizeH == 16)
                            {
                                if (nPosX + oImage.ImagePixelWidth > 9999 ||
                                    nPosY + oImage.ImagePixelHeight > 9999)
                                {
                                    //座標が範囲外なので対応しない
                                    MessageBoxBase.ShowWarnningLevelMessage(GetBaseString("MessageBoxText.W_ObjectPositionLimitError"), MessageBoxButton.OK, null, "#AppName#");
                                    return EnumResult.Error;
                                }
                                oImage.Width = oImage.ImagePixelWidth;
                                oImage.Height = oImage.ImagePixelHeight;
                            }
                            // AdjustImageSize runs with Default after the size is settled and
                            // before the image enters the model.
                            AdjustImageSize(oImage, EnumAdjustImageSize.Default);
                            InputSettings.InputObjects.AddNewObject(oImage);
                            oObject = oImage;
                            oUndoObject.Add(EnumObjectEditType.Add, oImage);
                        }
                        break;
                    case EnumInputObjectType.Button:
                        {
                            // Buttons follow the same 20×20 minimum rule as text and shapes.
                            if (nSizeW < 20 ||
                                nSizeH < 20)
                            {
                                //幅高さが最少サイズより小さい場合は、デフォルトサイズに変更する
                                nSizeW = 20;
                                nSizeH = 20;
                            }
                            //座標最大値
                            if (nPosX + nSizeW > 9999 ||
                                nPosY + nSizeH > 9999)
                            {
                                //座標が範囲外なので対応しない
                                MessageBoxBase.ShowWarnningLevelMessage(GetBaseString("MessageBoxText.W_ObjectPositionLimitError"), MessageBoxButton.OK, null, "#AppName#");
                                return EnumResult.Error;
                            }
                            // The name is computed once and used for both Name and Content, so a
                            // new button's caption matches its generated name.
                            string sCreatedNewName = GetCreatedNewName(DisplayStringAttributeInputSetting.GetEnumDisplayString(typeof(EnumInputObjectType), EnumInputObjectType.Button));
                            var nNewObjectID = InputSettings.InputObjects.GetNewObjectID();
                            Button oButton = new Button()
                            {
                                ObjectID = nNewObjectID,
                                Name = sCreatedNewName,
                                X = nPosX,
                                Y = nPosY,
                                Width = nSizeW,
                                Height = nSizeH,
                                Content = sCreatedNewName,
                            };
                            InputSettings.InputObjects.AddNewObject(oButton);
                            oObject = oButton;
                            oUndoObject.Add(EnumObjectEditType.Add, oButton);
                        }
                        break;
                    case EnumInputObjectType.Line:
                        {
                            // Unlike the other shapes, this test needs both dimensions under 5
                            // before the drag counts as too small. A 3×40 drag still draws the
                            // real line.
                            if (nSizeW < 5
                                && nSizeH < 5)
                            {
                                // 操作ドラッグが小さすぎる場合
                                if (nDownPosX + 5 > 9999 ||
                                    nDownPosY + 5 > 9999)
                                {
                                    //最大値を超える
                                    MessageBoxBase.ShowWarnningLevelMessage(GetBaseString("MessageBoxText.W_ObjectPositionLimitError"), MessageBoxButton.OK, null, "#AppName#");
                                    return EnumResult.Error;
                                }
                                // A too-small drag creates a fixed diagonal from the mouse-down
                                // point to 5 pixels right and 5 pixels down. For example, down at
                                // 100,200 gives a line from 100,200 to 105,205.
                                var nNewObjectID = InputSettings.InputObjects.GetNewObjectID();
                                Line oLine = new Line()
                                {
                                    ObjectID = nNewObjectID,
                                    Name = GetCreatedNewName(DisplayStringAttributeInputSetting.GetEnumDisplayString(typeof(EnumInputObjectType), EnumInputObjectType.Line)),
                                    StartPointX = nDownPosX,
                                    StartPointY = nDownPosY,
                                    EndPointX = nDownPosX + 5,
                                    EndPointY = nDownPosY + 5,
                                };
                                InputSettings.InputObjects.AddNewObject(oLine);
                                oObject = oLine;
                                oUndoObject.Add(EnumObjectEditType.Add, oLine);
                            }
                            else
                            {
                                //座標最大値
                                if (nDownPosX > 9999 ||
                                    nDownPosY > 9999 ||
                                    nUpPosX > 9999 ||
                                    nUpPosY > 9999)
                                {
                                    //初期ドラッグ時の値がラベル最大値を超えている
                                    MessageBoxBase.ShowWarnningLevelMessage(GetBaseString("MessageBoxText.W_ObjectPositionLimitError"), MessageBoxButton.OK, null, "#AppName#");
                                    return EnumResult.Error;
                                }
                                // For a real drag, each raw endpoint is checked on its own against
                                // 9999, not the normalised rectangle. The line keeps the drag
                                // direction, running from the down point to the up point.
                                var nNewObjectID = InputSettings.InputObjects.GetNewObjectID();
                                Line oLine = new Line()
                                {
                                    ObjectID = nNewObjectID,
                                    Name = GetCreatedNewName(DisplayStringAttributeInputSetting.GetEnumDisplayString(typeof(EnumInputObjectType), EnumInputObjectType.Line)),
                                    StartPointX = nDownPosX,
                                    StartPointY = nDownPosY,
                                    EndPointX = nUpPosX,
                                    EndPointY = nUpPosY,
                                };
                                InputSettings.InputObjects.AddNewObject(oLine);
                                oObject = oLine;
                                oUndoObject.Add(EnumObjectEditType.Add, oLine);
                            }
                        }
                        break;
                    case EnumInputObjectType.Triangle:
                        {
                            // Triangles use the same 20×20 minimum and the same 9999 edge check as
                            // text.
                            if (nSizeW < 20
                                || nSizeH < 20)
                            {
                                //幅高さが最少サイズより小さい場合は、デフォルトサイズに変更する
                                nSizeW = 20;
                                nSizeH = 20;
                            }
                            //座標最大値
                            if (nPosX + nSizeW > 9999 ||
                                nPosY + nSizeH > 9999)
                            {
                                //座標が範囲外なので対応しない
                                MessageBoxBase.ShowWarnningLevelMessage(GetBaseString("MessageBoxText.W_ObjectPositionLimitError"), MessageBoxButton.OK, null, "#AppName#");
                                return EnumResult.Error;
                            }
                            var nNewObjectID = InputSettings.InputObjects.GetNewObjectID();
                            // The triangle takes the normalised drag rectangle, as do the
                            // rectangle and circle below.
                            Triangle oTriangle = new Triangle()
                            {
                                ObjectID = nNewObjectID,
                                Name = GetCreatedNewName(DisplayStringAttributeInputSetting.GetEnumDisplayString(typeof(EnumInputObjectType), EnumInputObjectType.Triangle)),
                                X = nPosX,
                                Y = nPosY,
                                Width = nSizeW,
                                Height = nSizeH
                            };
                            InputSettings.InputObjects.AddNewObject(oTriangle);
                            oObject = oTriangle;
                            oUndoObject.Add(EnumObjectEditType.Add, oTriangle);
                        }
                        break;
                    case EnumInputObjectType.Rectangle:
                        {
                            // Rectangles share the 20×20 clamp, so any drag narrower or shorter
                            // than 20 in either direction becomes 20×20.
                            if (nSizeW < 20
                                || nSizeH < 20)
                            {
                                //幅高さが最少サイズより小さい場合は、デフォルトサイズに変更する
                                nSizeW = 20;
                                nSizeH = 20;
                            }
                            //座標最大値
                            if (nPosX + nSizeW > 9999 ||
                                nPosY + nSizeH > 9999)
                            {
                                //座標が範囲外なので対応しない
                                MessageBoxBase.ShowWarnningLevelMessage(GetBaseString("MessageBoxText.W_ObjectPositionLimitError"), MessageBoxButton.OK, null, "#AppName#");
                                return EnumResult.Error;
                            }
                            var nNewObjectID = InputSettings.InputObjects.GetNewObjectID();
                            Rectangle oRectangle = new Rectangle()
                            {
                                ObjectID = nNewObjectID,
                                Name = GetCreatedNewName(DisplayStringAttributeInputSetting.GetEnumDisplayString(typeof(EnumInputObjectType), EnumInputObjectType.Rectangle)),
                                X = nPosX,
                                Y = nPosY,
                                Width = nSizeW,
                                Height = nSizeH
                            };
                            InputSettings.InputObjects.AddNewObject(oRectangle);
                            oObject = oRectangle;
                            oUndoObject.Add(EnumObjectEditType.Add, oRectangle);
                        }
                        break;
                    case EnumInputObjectType.Circle:
                        {
                            // Circles share the same clamp and edge check. Width and height stay
                            // independent when both are at least 20, so an ellipse is possible.
                            if (nSizeW < 20
                                || nSizeH < 20)
                            {
                                //幅高さが最少サイズより小さい場合は、デフォルトサイズに変更する
                                nSizeW = 20;
                                nSizeH = 20;
                            }
                            //座標最大値
                            if (nPosX + nSizeW > 9999 ||
                                nPosY + nSizeH > 9999)
                            {
                                //座標が範囲外なので対応しない
                                MessageBoxBase.ShowWarnningLevelMessage(GetBaseString("MessageBoxText.W_ObjectPositionLimitError"), MessageBoxButton.OK, null, "#AppName#");
                                return EnumResult.Error;
                            }
                            var nNewObjectID = InputSettings.InputObjects.GetNewObjectID();
                            Circle oCircle = new Circle()
                            {
                                ObjectID = nNewObjectID,
                                Name = GetCreatedNewName(DisplayStringAttributeInputSetting.GetEnumDisplayString(typeof(EnumInputObjectType), EnumInputObjectType.Circle)),
                                X = nPosX,
                                Y = nPosY,
                                Width = nSizeW,
                                Height = nSizeH
                            };
                            InputSettings.InputObjects.AddNewObject(oCircle);
                            oObject = oCircle;
                            oUndoObject.Add(EnumObjectEditType.Add, oCircle);
                        }
                        break;
                    //仕分け項目はソートウィザードから追加する
                    case EnumInputObjectType.Input:
                        {
                            // The input item itself comes from the sort wizard. A drag whose
                            // normalised origin is exactly 0,0 selects RowFixed mode; any other
                            // position uses HeaderFixed.
                            Input.Data.Input oInput = null;
                            EnumRegistSortMode eMethod = EnumRegistSortMode.HeaderFixed;
                            if (nPosX == 0 && nPosY == 0)
                            {
                                eMethod = EnumRegistSortMode.RowFixed;
                            }
                            // Any result other than OK, such as a cancelled wizard, is passed back
                            // to the caller unchanged, and no object is added.
                            var oRet = Manager.Sort.SetItem(eMethod, Manager.Input.GetInputObjects(), out oInput);
                            if (oRet != EnumResult.OK)
                            {
                                return oRet;
                            }
                            // The wizard's item takes the normalised drag rectangle as given. This
                            // branch applies no minimum size and no 9999 edge check.
                            oInput.X = nPosX;
                            oInput.Y = nPosY;
                            oInput.Width = nSizeW;
                            oInput.Height = nSizeH;

                            // SetSortSetting is applied with a null second argument before the
                            // item is added to the model.
                            SetSortSetting(oInput, null);

                            InputSettings.InputObjects.AddNewObject(oInput);
                            oObject = oInput;
                            oUndoObject.Add(EnumObjectEditType.Add, oInput);
                        }
                        break;
                    // Types with no case above cannot be created by dragging, and the method
                    // returns Error.
                    default:
                        {
                            return EnumResult.Error;
                        }
                }
                // Header area size is recomputed after any add. The new object then becomes the
                // only selected control.
                SetHeaderAreaSize();
                if (oObject != null)
                {
                    InputViewBase.SelectAll(false);
                    InputViewBase.SelectControl(oObject.ObjectID);
                }
                // The undo step is stored only after the model and selection are updated, followed
                // by the send-to and edit state refresh.
                UndoObject.Commit(oUndoObject);
                UpdateCanSendTo();
                UpdateEdit();      //アプリケーション：定義体設定 メソッドオーバーライドあり
                                   //テストラベルなしのテスト印刷開始ロジック対応
                if (Manager.App.ApplicationType == EnumApplicationType.MLDesign &&
                    eInputObjectType == EnumInputObjectType.Input)
                {
                    //情報が変更されるため、テスト印刷情報を初期化
                    Manager.Print.ResetPreviousTestPrintParam();
                }
                return EnumResult.OK;
            }
            catch (Exception ex)
            {
                // Any unexpected exception during the add is reported through HandleException and
                // turned into Error.
                HandleException(ex);
                return EnumResult.Error;
            }
        }

        /// <summary>
        /// ドロップされた画像を現在選択されているオブジェクトに割り当てる
        /// </summary>
        /// <param name="oDropHeaderImageControl">ドロップ先</param>
        /// <param name="sFileName">ファイル名</param>
        public void AssignDropImageToObject(HeaderImageControl oDropHeaderImageControl, string sFileName)
        {
            // Uses the paste undo label. The image is registered as edited before its file name
            // and content are changed.
            var oUndoObject = UndoObject.Begin(GetBaseString("UndoOperation.PasteObject"));
            oUndoObject.Add(EnumObjectEditType.Edit, oDropHeaderImageControl.Image);
            string sErrorString = string.Empty;
            // The model image gets the new file name and loads it, then the drop control is told
            // to apply the result.
            oDropHeaderImageControl.Image.FileName = sFileName;
            oDropHeaderImageControl.Image.LoadImage(out sErrorString, sFileName);
            oDropHeaderImageControl.AssignDropImageToObject();
            // After the control has been updated, the image is resized with the Default mode, and
            // then the undo step is stored.
            AdjustImageSize(oDropHeaderImageControl.Image, EnumAdjustImageSize.Default);
            UndoObject.Commit(oUndoObject);
        }

        /// <summary>
        /// 仕分け項目を追加する
        /// </summary>
        /// <param name="oInput"></param>
        /// <param name="oUndo"></param>
        /// <returns></returns>
        public EnumResult AddInputSort(Input.Data.Input oInput, BufferItem oUndo)
        {
            // Adds an input item without a drag rectangle. The caller may pass an existing item,
            // or null to have one built by the sort wizard.
            try
            {
                if (!CanAddObject)
                {
                    return EnumResult.Error;
                }
                // Same 9999 input-item limit as AddObject. The +1 counts the item being added.
                if (InputSettings.InputObjects.GetInputItemCount() + 1 > 9999)
                {
                    MessageBoxBase.ShowWarnningLevelMessage(GetBaseString(
                        "MessageBoxText.W_ObjectOverError",
                        9999), MessageBoxButton.OK, null, "#AppName#");
                    return EnumResult.Error;
                }
                // With no item supplied, the wizard is always run in HeaderFixed mode. A non-OK
                // result is returned as-is.
                if (oInput == null)
                {
                    EnumRegistSortMode eMethod = EnumRegistSortMode.HeaderFixed;
                    var oSortRet = Manager.Sort.SetItem(eMethod, Manager.Input.GetInputObjects(), out oInput);
                    if (oSortRet != EnumResult.OK)
                    {
                        return oSortRet;
                    }
                }
                // Sort settings are applied first, then SetAutoPosition places the item, since no
                // drag position exists here.
                SetSortSetting(oInput, null);
                SetAutoPosition(oInput);

                // The item is added and the header area recomputed before the selection moves to
                // it.
                InputSettings.InputObjects.AddNewObject(oInput);
                SetHeaderAreaSize();

                if (oInput != null)
                {
                    InputViewBase.SelectAll(false);
                    InputViewBase.SelectControl(oInput.ObjectID);
                }

                // Undo is handled differently from AddObject. Nothing is committed to UndoObject
                // here. Instead, the Add record is packed into a buffer item and handed to the
                // caller's BufferItem under TypeName. With a null oUndo, no undo record is
                // produced.
                if (oUndo != null)
                {
                    // Begun with an empty label because only its collected infos and canvas size
                    // are passed on, never the label.
                    var oUndoObject = UndoObject.Begin(string.Empty);

                    oUndoObject.Add(EnumObjectEditType.Add, oInput);

                    oUndo.SetBufferItems(TypeName,
                        MyUndoRedoItem.CreateBufferItem(oUndoObject.UndoObjectInfos, IsInputActive, oUndoObject.UndoSelectedInfos, oUndoObject.UndoInputOrderInfos, oUndoObject.UndoZOrderInfos,oUndoObject.CanvasWidth,oUndoObject.CanvasHeight));
                }

                // The send-to and edit state are refreshed whether or not an undo buffer was
                // supplied.
                UpdateCanSendTo();
                UpdateEdit();
                return EnumResult.OK;
            }
            catch (Exception ex)
            {
                HandleException(ex);
                return EnumResult.Error;
            }



        }
        /// <summary>
        /// オブジェクトを切り取る
        /// </summary>
        public EnumResult CutObject()
        {
            // Removes the selected non-input objects after copying them to the clipboard, as one
            // undoable step.
            try
            {
                if (!CanCutObject)
                {
                    return EnumResult.Error;
                }

                // The undo object is opened before the selection is read, so each removal below is
                // recorded under the cut label.
                var oUndoObject = UndoObject.Begin(GetBaseString("UndoOperation.CutObject"));

                // Input items are excluded, so a cut never removes input items directly.
                List<InputObject> oObjects = GetSelectedObjects(EnumGetObjectCondition.ExceptForInput);

                // The clipboard is written before anything is removed. If writing fails, the model
                // is left unchanged and Error is returned.
                if (!SetClipboard(oObjects))
                {
                    // クリップボードエラー
                    MessageBoxBase.ShowWarnningLevelMessage(GetBaseString("MessageBoxText.W_SetClipboardError"), MessageBoxButton.OK, null, "#AppName#");
                    return EnumResult.Error;
                }

                try
                {
                    //選択状態変更処理を停止する
                    InputViewBase.CanSelectProcess = false;
                    // Selection processing was switched off just above, so removing controls one
                    // by one does not fire selection updates in between. The finally block below
                    // switches it back on even if a removal throws.
                    bool bButtonAndInputFlag = false;
                    foreach (var oObject in oObjects)
                    {
                        // Removing any button triggers input order renumbering after the loop.
                        // Without a button, only the Z order is renumbered.
                        if (oObject.InputObjectType == EnumInputObjectType.Button)
                        {
                            bButtonAndInputFlag = true;
                        }
                        // Each object is registered for undo as a Remove before it leaves the
                        // model.
                        oUndoObject.Add(EnumObjectEditType.Remove, oObject);
                        InputSettings.InputObjects.Remove(oObject);
                    }
                    if (bButtonAndInputFlag)
                    {
                        //ボタンが削除されたので、不整合ないように同時に仕分項目が削除される、ぬけが無くなる。
                        InputSettings.InputObjects.RenumberInputOrder();
                    }

                    // Z order is renumbered after every cut, so the remaining objects have
                    // consecutive values.
                    InputSettings.InputObjects.RenumberZOrder();
                    SetHeaderAreaSize();
                }
                finally
                {
                    //必ずもどすこと
                    InputViewBase.CanSelectProcess = true;
                }
                // The undo step is stored only after the selection flag has been restored.
                UndoObject.Commit(oUndoObject);
                UpdateCanSendTo();
                UpdateEdit();
                return EnumResult.OK;
            }
            catch (Exception ex)
            {
                HandleException(ex);
                return EnumResult.Error;
            }
        }

        /// <summary>
        /// オブジェクトをコピーする
        /// </summary>
        public EnumResult CopyObject()
        {
            // Copy only writes the selected non-input objects to the clipboard. It opens no undo
            // step and does not touch the model or the selection.
            try
            {
                if (!CanCopyObject)
                {
                    return EnumResult.Error;
                }
                List<InputObject> oObjects = GetSelectedObjects(EnumGetObjectCondition.ExceptForInput);
                // A clipboard write failure shows a warning and returns Error.
                if (!SetClipboard(oObjects))
                {
                    // クリップボードエラー
                    MessageBoxBase.ShowWarnningLevelMessage(GetBaseString("MessageBoxText.W_SetClipboardError"), MessageBoxButton.OK, null, "#AppName#");
                    return EnumResult.Error;
                }
                return EnumResult.OK;
            }
            catch (Exception ex)
            {
                HandleException(ex);
                return EnumResult.Error;
            }
        }

        /// <summary>
        /// オブジェクトを貼り付ける
        /// </summary>
        public EnumResult PasteObject()
        {
            // Pastes the clipboard objects shifted by one grid space from their copied position.
            try
            {
                if (!CanPasteObject)
                {
                    return EnumResult.Error;
                }

                // The undo object is opened before anything is added, and the current selection is
                // cleared.
                var oUndoObject = UndoObject.Begin(GetBaseString("UndoOperation.PasteObject"));

                InputViewBase.SelectAll(false);
                List<InputObject> oNewObjectItems;
                // Failing to read the clipboard shows a warning and returns Error.
                if (!GetClipboard(out oNewObjectItems))
                {
                    // クリップボードエラー
                    MessageBoxBase.ShowWarnningLevelMessage(GetBaseString("MessageBoxText.W_GetClipboardError"), MessageBoxButton.OK, null, "#AppName#");
                    return EnumResult.Error;
                }

                // The whole batch is checked at once. For example, 995 existing objects plus 5
                // pasted gives 1000 > 999, so nothing is pasted.
                if (InputSettings.InputObjects.GetExceptInputItemCount() + oNewObjectItems.Count > 999)
                {
                    MessageBoxBase.ShowWarnningLevelMessage(GetBaseString(
                        "MessageBoxText.W_ObjectOverError",
                        999), MessageBoxButton.OK, null, "#AppName#");
                    return EnumResult.Error;
                }

                bool bIrregularFlag = false;
                List<string> oCurrentNames;
                oCurrentNames = InputSettings.InputObjects.GetNames();
                // The first loop only validates and prepares items. Every item must pass before
                // the second loop adds any of them, so a failure part-way leaves the model
                // unchanged, although earlier items already carry new IDs and names.
                foreach (var oNewObjectItem in oNewObjectItems)
                {
                    // An input item on the clipboard aborts the whole paste with a warning.
                    if (oNewObjectItem.InputObjectType == EnumInputObjectType.Input)
                    {
                        MessageBoxBase.ShowWarnningLevelMessage(GetBaseString("MessageBoxText.W_PasteInputItemError"), MessageBoxButton.OK, null, "#AppName#");
                        return EnumResult.Error;
                    }

                    //Buttonの場合は、開くボタンはそのまま、編集中定義体を対象とする機能のボタンは印刷に変更
                    if (oNewObjectItem.InputObjectType == EnumInputObjectType.Button)
                    {
                        // A button whose operation is not valid for the current file type is
                        // switched to Print. The warning is shown once after the loop, however
                        // many buttons changed.
                        Button oButton = (Button)oNewObjectItem;
                        if (!IsValidButtonOperation(Manager.File.FileType, oButton.Operation))
                        {
                            bIrregularFlag = true;
                            oButton.Operation = EnumOperation.Print;
                        }
                    }

                    //貼り付ける際の共通のため、OID最大値は無し
                    oNewObjectItem.ObjectID = InputSettings.InputObjects.GetNewObjectID();
                    //Name再生成
                    string sNewName;
                    // New names are capped at 128 characters. Each accepted name is appended to
                    // oCurrentNames, so two items with the same source name in one batch still get
                    // distinct names.
                    if (!LibString.GetPasteName(oCurrentNames, oNewObjectItem.Name, 128, out sNewName))
                    {
                        MessageBoxBase.ShowWarnningLevelMessage(GetBaseString("MessageBoxText.W_GetPasteNameError"), MessageBoxButton.OK, null, "#AppName#");
                        return EnumResult.Error;
                    }
                    oCurrentNames.Add(sNewName);
                    oNewObjectItem.Name = sNewName;
                    //サイズ・位置の補正
                    oNewObjectItem.RotatedLeft = oNewObjectItem.RotatedLeft + InputSettings.DisplaySettings.GridSpace;
                    oNewObjectItem.RotatedTop = oNewObjectItem.RotatedTop + InputSettings.DisplaySettings.GridSpace;
                    // Each item is shifted right and down by one GridSpace, so the copy does not
                    // cover the source. For example, with GridSpace 10, an item at 100,200 sized
                    // 50×30 lands at 110,210, and its right edge 160 is checked against 9999.
                    if (oNewObjectItem.RotatedLeft + oNewObjectItem.RotatedWidth > 9999
                        || oNewObjectItem.RotatedTop + oNewObjectItem.RotatedHeight > 9999)
                    {
                        MessageBoxBase.ShowWarnningLevelMessage(GetBaseString("MessageBoxText.W_ObjectPositionLimitError"), MessageBoxButton.OK, null, "#AppName#");
                        return EnumResult.Error;
                    }
                }
                //ボタンの制御を行う
                if (bIrregularFlag)
                {
                    // Shown after every item has passed validation, so it appears only when the
                    // paste will go ahead.
                    MessageBoxBase.ShowWarnningLevelMessage(GetBaseString("MessageBoxText.W_PasteButtonOperationError"), MessageBoxButton.OK, null, "#AppName#");
                }
                // Second pass: all validated items are added, and each is registered as an Add on
                // the same undo step.
                foreach (var oNewObjectItem in oNewObjectItems)
                {
                    InputSettings.InputObjects.AddNewObject(oNewObjectItem);
                    oUndoObject.Add(EnumObjectEditType.Add, oNewObjectItem);
                }
                SetHeaderAreaSize();
                InputViewBase.SelectAll(false);
                // The selection is replaced by exactly the pasted objects, identified by their new
                // IDs.
                InputViewBase.SelectControls(oNewObjectItems.Select(oObject => oObject.ObjectID));
                UndoObject.Commit(oUndoObject);
                UpdateCanSendTo();
                UpdateEdit();
                return EnumResult.OK;
            }
            catch (Exception ex)
            {
                HandleException(ex);
                return EnumResult.Error;
            }
        }

        /// <summary>
        /// 座標指定して、オブジェクトを貼り付ける
        /// </summary>
        public EnumResult PasteObjectWithPosition(IntPoint oPoint)
        {
            // Like PasteObject, but the batch is placed so that its top-left corner lands on the
            // given point.
            try
            {
                if (!CanPasteObject)
                {
                    return EnumResult.Error;
                }

                var oUndoObject = UndoObject.Begin(GetBaseString("UndoOperation.PasteObject"));

                InputViewBase.SelectAll(false);
                List<InputObject> oNewObjectItems;
                // Failing to read the clipboard shows a warning and returns Error.
                if (!GetClipboard(out oNewObjectItems))
                {
                    // クリップボードエラー
                    MessageBoxBase.ShowWarnningLevelMessage(GetBaseString("MessageBoxText.W_GetClipboardError"), MessageBoxButton.OK, null, "#AppName#");
                    return EnumResult.Error;
                }

                // Same whole-batch check against the 999 limit as PasteObject.
                if (InputSettings.InputObjects.GetExceptInputItemCount() + oNewObjectItems.Count > 999)
                {
                    MessageBoxBase.ShowWarnningLevelMessage(GetBaseString(
                        "MessageBoxText.W_ObjectOverError",
                        999), MessageBoxButton.OK, null, "#AppName#");
                    return EnumResult.Error;
                }

                //ペーストする位置の基準点作成
                IEnumerable<int> oTops = oNewObjectItems.Select(oItem => oItem.RotatedTop);

                // An empty clipboard list has no reference corner, so Error is returned without a
                // message.
                if (oTops.Count() == 0)
                {
                    return EnumResult.Error;
                }

                // The smallest rotated top in the batch becomes the vertical reference line.
                int iBaseLine_Top = oTops.Min();

                IEnumerable<int> oLefts = oNewObjectItems.Select(oItem => oItem.RotatedLeft);

                if (oLefts.Count() == 0)
                {
                    return EnumResult.Error;
                }

                // The smallest rotated left becomes the horizontal reference line. Together with
                // the top, it forms the corner of the batch's bounding box.
                int iBaseLine_Left = oLefts.Min();

                bool bIrregularFlag = false;
                //名称の設定
                List<string> oCurrentNames;
                // The existing names seed the list used to make pasted names unique.
                oCurrentNames = InputSettings.InputObjects.GetNames();

                //貼り付けを行う
                foreach (var oNewObjectItem in oNewObjectItems)
                {
                    //Buttonの場合は、開くボタンはそのまま、編集中定義体を対象とする機能のボタンは印刷に変更
                    if (oNewObjectItem.InputObjectType == EnumInputObjectType.Button)
                    {
                        // Buttons with an operation invalid for the current file type are switched
                        // to Print. Here this check comes before the input-item check, but an
                        // input item in the batch still aborts the paste.
                        Button oButton = (Button)oNewObjectItem;
                        if (!IsValidButtonOperation(Manager.File.FileType, oButton.Operation))
                        {
                            bIrregularFlag = true;
                            oButton.Operation = EnumOperation.Print;
                        }
                    }

                    //仕分け項目はない
                    if (oNewObjectItem.InputObjectType == EnumInputObjectType.Input)
                    {
                        // As in PasteObject, any input item aborts the paste before anything is
                        // added.
                        MessageBoxBase.ShowWarnningLevelMessage(GetBaseString("MessageBoxText.W_PasteInputItemError"), MessageBoxButton.OK, null, "#AppName#");
                        return EnumResult.Error;
                    }

                    //貼り付ける際の共通のため、OID最大値は無し
                    oNewObjectItem.ObjectID = InputSettings.InputObjects.GetNewObjectID();
                    //Name再生成
                    string sNewName;
                    // The same 128-character naming rule as PasteObject. Each new name is recorded
                    // before the next item is processed.
                    if (!LibString.GetPasteName(oCurrentNames, oNewObjectItem.Name, 128, out sNewName))
                    {
                        MessageBoxBase.ShowWarnningLevelMessage(GetBaseString("MessageBoxText.W_GetPasteNameError"), MessageBoxButton.OK, null, "#AppName#");
                        return EnumResult.Error;
                    }
                    oCurrentNames.Add(sNewName);
                    oNewObjectItem.Name = sNewName;

                    //サイズ・位置の補正
                    oNewObjectItem.RotatedLeft = oNewObjectItem.RotatedLeft - iBaseLine_Left + oPoint.X;
                    // The relative layout is kept while the reference corner moves to oPoint. For
                    // example, lefts 100 and 150 with base 100 and point X 400 become 400 and 450.
                    oNewObjectItem.RotatedTop = oNewObjectItem.RotatedTop - iBaseLine_Top + oPoint.Y;
                    // Each moved item's right and bottom edges must stay within 9999. Otherwise
                    // the whole paste is refused.
                    if (oNewObjectItem.RotatedLeft + oNewObjectItem.RotatedWidth > 9999
                        || oNewObjectItem.RotatedTop + oNewObjectItem.RotatedHeight > 9999)
                    {
                        MessageBoxBase.ShowWarnningLevelMessage(GetBaseString("MessageBoxText.W_ObjectPositionLimitError"), MessageBoxButton.OK, null, "#AppName#");
                        return EnumResult.Error;
                    }
                }

                //ボタンの制御を行う
                if (bIrregularFlag)
                {
                    // A single warning covers all buttons whose operation was replaced.
                    MessageBoxBase.ShowWarnningLevelMessage(GetBaseString("MessageBoxText.W_PasteButtonOperationError"), MessageBoxButton.OK, null, "#AppName#");
                }
                // Adding starts only after every item has passed the checks above.
                foreach (var oNewObjectItem in oNewObjectItems)
                {
                    InputSettings.InputObjects.AddNewObject(oNewObjectItem);
                    oUndoObject.Add(EnumObjectEditType.Add, oNewObjectItem);
                }
                SetHeaderAreaSize();
                InputViewBase.SelectAll(false);
                // The pasted objects become the new selection before the undo step is stored.
                InputViewBase.SelectControls(oNewObjectItems.Select(oObject => oObject.ObjectID));
                UndoObject.Commit(oUndoObject);
                UpdateCanSendTo();
                UpdateEdit();
                return EnumResult.OK;
            }
            catch (Exception ex)
            {
                // Unexpected exceptions are reported through HandleException and returned as
                // Error.
                HandleException(ex);
                return EnumResult.Error;
            }
        }
    }
}
