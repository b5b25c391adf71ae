/*
 * Connects the shared input-settings logic of ManagerBase to the layout designer. It creates the
 * layout input view and shows the data panel that matches the current selection. It keeps
 * InputSettings and the view in step with file created, opened and closed events, and passes
 * status, ribbon, window and undo-buffer requests on to MLDesign.Manager. Import and export each
 * run in two steps: the ChangeTarget methods gather the table and check-table entries an exchange
 * needs, then the Result methods rewrite each input object's variable, table and check-table
 * links. The Undo and Redo handlers replay buffered settings and object edits, keeping
 * m_bUpdateDataWindow and m_oEditObjectLastItem across the steps of one multi-step run until the
 * last step redraws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.CheckTable;
using TELRIVIA.MLV5.Common.CheckTable.Data;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.InputSetting;
using TELRIVIA.MLV5.Common.InputSetting.UI.DataPanels.Button;
using TELRIVIA.MLV5.Common.InputSetting.UI.DataPanels.Canvas;
using TELRIVIA.MLV5.Common.InputSetting.UI.DataPanels.Image;
using TELRIVIA.MLV5.Common.InputSetting.UI.DataPanels.Input;
using TELRIVIA.MLV5.Common.InputSetting.UI.DataPanels.Line;
using TELRIVIA.MLV5.Common.InputSetting.UI.DataPanels.Shape;
using TELRIVIA.MLV5.Common.InputSetting.UI.DataPanels.Text;
using TELRIVIA.MLV5.Common.InputSetting.UI.ObjectBars;
using TELRIVIA.MLV5.Common.InputSetting.UI.View;
using TELRIVIA.MLV5.Common.Table;
using TELRIVIA.MLV5.Common.Table.Data;
using TELRIVIA.MLV5.Common.UndoRedo;
using TELRIVIA.MLV5.Common.UndoRedo.Data;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.MLDesign.Design;
using TELRIVIA.MLV5.MLDesign.File;
using TELRIVIA.MLV5.MLDesign.Input.UI.View;
using TELRIVIA.MLV5.MLDesign.Windows;
using OdbcSettings = TELRIVIA.MLV5.Common.Input.Data.OdbcSettings;
using Library = TELRIVIA.MLV5.Common.Input.Library;
using DisplaySettings = TELRIVIA.MLV5.Common.Input.Data.DisplaySettings;

namespace TELRIVIA.MLV5.MLDesign.Input
{
    public class Manager : TELRIVIA.MLV5.Common.InputSetting.ManagerBase 
    {
        #region Property

		/// <summary>
		/// 挿入画面
		/// </summary>
        LayoutInputView m_oInputView;

        /// <summary>
        /// オブジェクトバー
        /// </summary>
        ObjectBar m_oObjectBar;

        /// <summary>
        /// データウィンドウ更新フラグ
        /// </summary>
        bool m_bUpdateDataWindow;

        /// <summary>
        /// オブジェクト編集の場合のem_oEditObjectLastItem
        /// </summary>
        MyUndoRedoItem m_oEditObjectLastItem;

        /// <summary>
        /// キャンバスパネル
        /// </summary>
        global::TELRIVIA.MLV5.Common.InputSetting.UI.DataPanels.Canvas.Panel m_oCanvasPanel;

        /// <summary>
        /// 挿入オブジェクトパネル
        /// </summary>
        global::TELRIVIA.MLV5.Common.InputSetting.UI.DataPanels.Input.Panel m_oInputPanel;

        /// <summary>
        /// テキストパネル
        /// </summary>
        global::TELRIVIA.MLV5.Common.InputSetting.UI.DataPanels.Text.Panel m_oTextPanel;

        /// <summary>
        /// イメージパネル
        /// </summary>
        global::TELRIVIA.MLV5.Common.InputSetting.UI.DataPanels.Image.Panel m_oImagePanel;

        /// <summary>
        /// ボタンパネル
        /// </summary>
        global::TELRIVIA.MLV5.Common.InputSetting.UI.DataPanels.Button.Panel m_oButtonPanel;

        /// <summary>
        /// 線パネル
        /// </summary>
        global::TELRIVIA.MLV5.Common.InputSetting.UI.DataPanels.Line.Panel m_oLinePanel;

        /// <summary>
        /// 三角形パネル
        /// </summary>
        global::TELRIVIA.MLV5.Common.InputSetting.UI.DataPanels.Shape.Panel m_oShapeTrianglePanel;

        /// <summary>
        /// 矩形パネル
        /// </summary>
        global::TELRIVIA.MLV5.Common.InputSetting.UI.DataPanels.Shape.Panel m_oShapePanel;

        /// <summary>
        /// 円パネル
        /// </summary>
        global::TELRIVIA.MLV5.Common.InputSetting.UI.DataPanels.Shape.Panel m_oShapeCirclePanel;

        /// <summary>
        /// 挿入画面を取得します。
        /// </summary>
        public LayoutInputView InputView
        {
            // Null until Initialize has succeeded. Callers such as UpdateCanSendTo dereference it
            // without a null check, so they depend on that order.
            get { return m_oInputView; }
        }

        /// <summary>
        /// ODBC設定タブ項目表示有無フラグを取得します。
        /// </summary>
        public bool CanSetOdbc
        {
            // Returns false whatever file is open, so any code that consults this flag treats ODBC
            // setup as unavailable in this designer.
            get { return false; }
        }

        /// <summary>
        /// 移動カーソルを取得します。
        /// </summary>
        public override Cursor MoveCursor
        {
            // Both cursor overrides read from LibResource.Cursors; this manager keeps no cursor
            // objects of its own.
            get { return LibResource.Cursors.MoveCursor; }
        }

        /// <summary>
        /// コピーカーソルを取得します。
        /// </summary>
        public override Cursor CopyCursor
        {
            get { return LibResource.Cursors.CopyCursor; }
        }

        /// <summary>
        /// ファイルオープンフラグを取得します。
        /// </summary>
        protected override bool IsOpened
        {
            // Read live from the file manager on each access, so the base class sees the current
            // open state without this class storing a copy.
            get { return MLDesign.Manager.File.IsOpened; }
        }
        /// <summary>
        /// ファイル種類を取得します。
        /// </summary>
        protected override EnumFileType FileType
        {
            // Also delegated on each read, so a file switch is seen at once by the base logic that
            // branches on file type.
            get { return MLDesign.Manager.File.FileType; }
        }

        /// <summary>
        /// InputViewを取得します。
        /// </summary>
        protected override TELRIVIA.MLV5.Common.InputSetting.UI.View.InputView InputViewBase
        {
            // Dereferences m_oInputView. Reading this before Initialize has created the view
            // throws NullReferenceException, and the file and undo handlers below rely on it
            // through InputViewBase.
            get { return m_oInputView.myInputView; }
        }

        /// <summary>
        /// 挿入画面アクティブフラグを取得します。
        /// </summary>
        protected override bool IsInputActive
        {
            // True only while the input work window is the active one. The undo and redo handlers
            // store this value in each redo item they build, and later use the stored value to
            // decide whether to reactivate the window.
            get { return (MLDesign.Manager.Window.ActiveWorkWindow == EnumWorkWindow.Input); }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// 挿入マネージャーのインスタンスを初期化します。
        /// </summary>
        public Manager()
        {
            // Initialize switches this to true, but only after both the base setup and the view
            // creation have succeeded.
            IsInitialized = false;	// 初期化されていない状態に設定
        }
        #endregion

        #region Initialize
        /// <summary>
        /// 初期化を行います。
        /// </summary>
        /// <param name="sError">異常メッセージ</param>
        /// <returns>true：正常、false：異常</returns>
        public override bool Initialize(out string sError)
        {
            // Base initialization runs first. If it fails, sError carries its message, the view is
            // never created, m_oInputView stays null and IsInitialized stays false.
            if(!base.Initialize(out sError))
            {
                return false;
            }
            // The view is created only after the base setup succeeds, so a failed base setup
            // leaves no half-built view behind.
            m_oInputView = new LayoutInputView();

            IsInitialized = true;
            return true;
        }
        #endregion

        #region InitializeEvents
        /// <summary>
        /// イベントの初期化を行います。
        /// </summary>
        public void InitializeEvents()
        {
            //ファイルの作成(新規、作成)
            MLDesign.Manager.File.Created += new File.CreatedEventHandler(File_Created);
            //ファイルのオープン(ファイル、最近使ったファイル)
            MLDesign.Manager.File.Opened += new File.OpenedEventHandler(File_Opened);
            //ファイルのクローズ
            MLDesign.Manager.File.Closed += new File.ClosedEventHandler(File_Closed);

            //アンドゥ・リドゥスタック機能
            MLDesign.Manager.Edit.Undo += new UndoEventHandler(UndoRedo_Undo);
            // Together with the three file subscriptions above, this adds plain event handlers, so
            // a second call to InitializeEvents would run each handler twice per event. Call it
            // once, after Initialize, because the file handlers bind InputViewBase, which needs
            // the view.
            MLDesign.Manager.Edit.Redo += new RedoEventHandler(UndoRedo_Redo);
        }
        #endregion

        #region SetPrintAction
        /// <summary>
        /// 印刷動作設定ダイアログを表示します。
        /// </summary>
        /// <returns>処理結果</returns>
        public override EnumResult SetPrintAction()
        {
            // The file is marked edited only when the dialog returns OK. Cancel or error leaves
            // the edit state alone, and the base result is returned as it came.
            EnumResult eResult = base.SetPrintAction();
            if (eResult == EnumResult.OK)
            {
                MLDesign.Manager.File.UpdateEdit();
            }
            return eResult;
        }
        #endregion

        #region SetFileFormat
        /// <summary>
        /// 印刷オブジェクト書式設定ダイアログを表示します。
        /// </summary>
        /// <returns>処理結果</returns>
        public override EnumResult SetFileFormat()
        {
            // Same pattern as SetPrintAction: UpdateEdit runs only on OK, and the caller still
            // receives the unchanged base result.
            EnumResult eResult = base.SetFileFormat();
            if (eResult == EnumResult.OK)
            {
                MLDesign.Manager.File.UpdateEdit();
            }
            return eResult;
        }
        #endregion

        #region ShowObjectBar
        /// <summary>
        /// オブジェクトバーを表示します。
        /// </summary>
        public void ShowObjectBar(bool bShowVisible = true)
        {
            // A null control is what clears the object bar panel when bShowVisible is false. The
            // cached m_oObjectBar is kept, so showing it again reuses the same instance.
            Control oControl = null;
            if (bShowVisible)
            {
                // Created on the first show and reused afterward, so repeated calls display one
                // bar instance with whatever state it already holds.
                if (m_oObjectBar == null)
                {
                    m_oObjectBar = new ObjectBar();
                }
                oControl = m_oObjectBar;
            }

            MLDesign.Manager.Window.ObjectBarPanel = oControl;
        }
        #endregion

        #region UpdateEdit
        /// <summary>
        /// 編集中通知を行います。
        /// </summary>
        /// <returns>true：編集中通知を行った、false：編集中通知を行わなかった</returns>
        public override bool UpdateEdit()
        {
            // Delegates to the file manager. Its return value tells the caller whether an edit
            // notification was actually raised.
            return MLDesign.Manager.File.UpdateEdit();
        }
        #endregion

        #region ChangeSelectObjectBar
        /// <summary>
        /// 選択オブジェクトバー初期化要求を行います。
        /// </summary>
        public override void ChangeSelectObjectBar()
        {
            // Only forwards the request; the window manager does the rebuilding of the
            // selected-object bar.
            MLDesign.Manager.Window.ChangeSelectObjectBar();
        }
        #endregion

        #region ShowDataPanel
        /// <summary>
        /// データパネルを表示します。
        /// </summary>
        /// <param name="oObject">挿入オブジェクト</param>
        /// <param name="bSetFocus">フォーカス可能フラグ</param>
        public override void ShowDataPanel(InputObject oObject, bool bSetFocus = false)
        {
            // bChanged turns true when the window shows a panel of another type, or the same type
            // bound to a different object. Only then is a panel rebound and assigned, so
            // reselecting the object that is already shown changes nothing except the optional
            // focus step at the end.
            bool bChanged = false;

            // A null object means the canvas itself is selected, and its panel is bound to the
            // display settings instead of to an input object.
            if (oObject == null)
            {
                //キャンバス
                DisplaySettings oSettings = GetDisplaySettings();
                // When GetDisplaySettings returns null, no panel is created or assigned, and the
                // method still returns below.
                if (oSettings != null)
                {
                    // The type test comes first. When another panel type is showing, bChanged is
                    // set without the Equals test against the bound settings.
                    if (!(MLDesign.Manager.Window.DataPanel is global::TELRIVIA.MLV5.Common.InputSetting.UI.DataPanels.Canvas.Panel))
                    {
                        bChanged = true;
                    }
                    // This check runs only when the current panel is already the canvas panel.
                    else if (!(oSettings).Equals(MLDesign.Manager.Window.DataPanel.DataContext))
                    {
                        bChanged = true;
                    }

                    if (bChanged)
                    {
                        // Created lazily with the settings as its first data and its help id.
                        // Later calls only rebind DataContext, so one canvas panel instance serves
                        // each later canvas selection.
                        if (m_oCanvasPanel == null)
                        {
                            m_oCanvasPanel = new global::TELRIVIA.MLV5.Common.InputSetting.UI.DataPanels.Canvas.Panel(oSettings);
                            m_oCanvasPanel.HelpId = "MLDesign_DataPanels_Input_Canvas";
                        }
                        else
                        {
                            m_oCanvasPanel.DataContext = oSettings;
                        }
                        // Assigning null before m_oCanvasPanel means the window receives a
                        // different value even when the cached canvas panel is already current and
                        // only its DataContext was rebound. The object cases below assign their
                        // panel directly, without this reset.
                        MLDesign.Manager.Window.DataPanel = null;
                        MLDesign.Manager.Window.DataPanel = m_oCanvasPanel;
                        MLDesign.Manager.Window.DataPanel.ShowDescription();
                    }
                }
                // Returning here skips the bSetFocus step at the end, so this method never moves
                // focus to the canvas panel.
                return;
            }
            else
            {
                // Each object type has its own cached panel. It is created on the first selection
                // of that type, with the object as its initial data and a help id, and is then
                // reused by rebinding DataContext.
                switch (oObject.InputObjectType)
                {
                    case EnumInputObjectType.Input:
                        // If the window already shows an Input panel, the Equals test against its
                        // DataContext decides whether this same object is already displayed. Any
                        // other panel type sets bChanged directly.
                        if (!(MLDesign.Manager.Window.DataPanel is global::TELRIVIA.MLV5.Common.InputSetting.UI.DataPanels.Input.Panel))
                        {
                            bChanged = true;
                        }
                        else if (!(oObject).Equals(MLDesign.Manager.Window.DataPanel.DataContext))
                        {
                            bChanged = true;
                        }

                        if (bChanged)
                        {
                            if (m_oInputPanel == null)
                            {
                                m_oInputPanel = new global::TELRIVIA.MLV5.Common.InputSetting.UI.DataPanels.Input.Panel(oObject as TELRIVIA.MLV5.Common.Input.Data.Input);
                                m_oInputPanel.HelpId = "MLDesign_DataPanels_Input_InputItem";
                            }
                            else
                            {
                                m_oInputPanel.DataContext = oObject;
                            }

                            // No null reset is done here, unlike the canvas case; the window is
                            // given the panel in one assignment, followed by ShowDescription.
                            MLDesign.Manager.Window.DataPanel = m_oInputPanel;
                            MLDesign.Manager.Window.DataPanel.ShowDescription();
                        }
                        break;

                    case EnumInputObjectType.Text:
                        if (!(MLDesign.Manager.Window.DataPanel is global::TELRIVIA.MLV5.Common.InputSetting.UI.DataPanels.Text.Panel))
                        {
                            bChanged = true;
                        }
                        else if (!(oObject).Equals(MLDesign.Manager.Window.DataPanel.DataContext))
                        {
                            bChanged = true;
                        }

                        if (bChanged)
                        {
                            if (m_oTextPanel == null)
                            {
                                m_oTextPanel = new global::TELRIVIA.MLV5.Common.InputSetting.UI.DataPanels.Text.Panel(oObject as TELRIVIA.MLV5.Common.Input.Data.Text);
                                m_oTextPanel.HelpId = "MLDesign_DataPanels_Input_Text";
                            }
                            else
                            {
                                m_oTextPanel.DataContext = oObject;
                            }

                            MLDesign.Manager.Window.DataPanel = m_oTextPanel;
                            MLDesign.Manager.Window.DataPanel.ShowDescription();
                        }
                        break;

                    case EnumInputObjectType.Image:
                        if (!(MLDesign.Manager.Window.DataPanel is global::TELRIVIA.MLV5.Common.InputSetting.UI.DataPanels.Image.Panel))
                        {
                            bChanged = true;
                        }
                        else if (!(oObject).Equals(MLDesign.Manager.Window.DataPanel.DataContext))
                        {
                            bChanged = true;
                        }

                        if (bChanged)
                        {
                            if (m_oImagePanel == null)
                            {
                                m_oImagePanel = new global::TELRIVIA.MLV5.Common.InputSetting.UI.DataPanels.Image.Panel(oObject as TELRIVIA.MLV5.Common.Input.Data.Image);
                                m_oImagePanel.HelpId = "MLDesign_DataPanels_Input_Image";
                            }
                            else
                            {
                                m_oImagePanel.DataContext = oObject;
                            }

                            MLDesign.Manager.Window.DataPanel = m_oImagePanel;
                            MLDesign.Manager.Window.DataPanel.ShowDescription();
                        }
                        break;

                    case EnumInputObjectType.Button:
                        if (!(MLDesign.Manager.Window.DataPanel is global::TELRIVIA.MLV5.Common.InputSetting.UI.DataPanels.Button.Panel))
                        {
                            bChanged = true;
                        }
                        else if (!(oObject).Equals(MLDesign.Manager.Window.DataPanel.DataContext))
                        {
                            bChanged = true;
                        }

                        if (bChanged)
                        {
                            if (m_oButtonPanel == null)
                            {
                                m_oButtonPanel = new global::TELRIVIA.MLV5.Common.InputSetting.UI.DataPanels.Button.Panel(oObject as TELRIVIA.MLV5.Common.Input.Data.Button); 
                                m_oButtonPanel.HelpId = "MLDesign_DataPanels_Input_Button";
                            }
                            else
                            {
                                // Here DataContext receives the object cast to Button, which is
                                // the same reference for a Button and null for any other type. The
                                // other cases assign oObject directly.
                                m_oButtonPanel.DataContext = oObject as TELRIVIA.MLV5.Common.Input.Data.Button;
                            }

                            MLDesign.Manager.Window.DataPanel = m_oButtonPanel;
                            MLDesign.Manager.Window.DataPanel.ShowDescription();
                        }
                        break;

                    case EnumInputObjectType.Line:
                        if (!(MLDesign.Manager.Window.DataPanel is global::TELRIVIA.MLV5.Common.InputSetting.UI.DataPanels.Line.Panel))
                        {
                            bChanged = true;
                        }
                        else if (!(oObject).Equals(MLDesign.Manager.Window.DataPanel.DataContext))
                        {
                            bChanged = true;
                        }

                        if (bChanged)
                        {
                            if (m_oLinePanel == null)
                            {
                                m_oLinePanel = new global::TELRIVIA.MLV5.Common.InputSetting.UI.DataPanels.Line.Panel(oObject as TELRIVIA.MLV5.Common.Input.Data.Line);
                                m_oLinePanel.HelpId = "MLDesign_DataPanels_Input_Line";
                            }
                            else
                            {
                                m_oLinePanel.DataContext = oObject;
                            }

                            MLDesign.Manager.Window.DataPanel = m_oLinePanel;
                            MLDesign.Manager.Window.DataPanel.ShowDescription();
                        }
                        break;

                    // Triangle, rectangle and circle all show the Shape panel type, so the type
                    // test alone cannot tell them apart. Example: moving from a triangle to a
                    // rectangle passes the type test, and the Equals test against the bound
                    // triangle then sets bChanged.
                    case EnumInputObjectType.Triangle:
                        if (!(MLDesign.Manager.Window.DataPanel is global::TELRIVIA.MLV5.Common.InputSetting.UI.DataPanels.Shape.Panel))
                        {
                            bChanged = true;
                        }
                        else if (!(oObject).Equals(MLDesign.Manager.Window.DataPanel.DataContext))
                        {
                            bChanged = true;
                        }

                        if (bChanged)
                        {
                            // Each shape kind keeps its own Shape panel instance, so triangles,
                            // rectangles and circles never share one panel object, though all
                            // three carry the same help id.
                            if (m_oShapeTrianglePanel == null)
                            {
                                m_oShapeTrianglePanel = new global::TELRIVIA.MLV5.Common.InputSetting.UI.DataPanels.Shape.Panel(oObject as TELRIVIA.MLV5.Common.Input.Data.Triangle);
                                m_oShapeTrianglePanel.HelpId = "MLDesign_DataPanels_Input_AutoShape";
                            }
                            else
                            {
                                m_oShapeTrianglePanel.DataContext = oObject;
                            }

                            MLDesign.Manager.Window.DataPanel = m_oShapeTrianglePanel;
                            MLDesign.Manager.Window.DataPanel.ShowDescription();
                        }
                        break;

                    case EnumInputObjectType.Rectangle:
                        if (!(MLDesign.Manager.Window.DataPanel is global::TELRIVIA.MLV5.Common.InputSetting.UI.DataPanels.Shape.Panel))
                        {
                            bChanged = true;
                        }
                        else if (!(oObject).Equals(MLDesign.Manager.Window.DataPanel.DataContext))
                        {
                            bChanged = true;
                        }

                        if (bChanged)
                        {
                            if (m_oShapePanel == null)
                            {
                                m_oShapePanel = new global::TELRIVIA.MLV5.Common.InputSetting.UI.DataPanels.Shape.Panel(oObject as TELRIVIA.MLV5.Common.Input.Data.Rectangle);
                                m_oShapePanel.HelpId = "MLDesign_DataPanels_Input_AutoShape";
                            }
                            else
                            {
                                m_oShapePanel.DataContext = oObject;
                            }

                            MLDesign.Manager.Window.DataPanel = m_oShapePanel;
                            MLDesign.Manager.Window.DataPanel.ShowDescription();
                        }
                        break;

                    case EnumInputObjectType.Circle:
                        if (!(MLDesign.Manager.Window.DataPanel is global::TELRIVIA.MLV5.Common.InputSetting.UI.DataPanels.Shape.Panel))
                        {
                            bChanged = true;
                        }
                        else if (!(oObject).Equals(MLDesign.Manager.Window.DataPanel.DataContext))
                        {
                            bChanged = true;
                        }

                        if (bChanged)
                        {
                            if (m_oShapeCirclePanel == null)
                            {
                                m_oShapeCirclePanel = new global::TELRIVIA.MLV5.Common.InputSetting.UI.DataPanels.Shape.Panel(oObject as TELRIVIA.MLV5.Common.Input.Data.Circle);
                                m_oShapeCirclePanel.HelpId = "MLDesign_DataPanels_Input_AutoShape";
                            }
                            else
                            {
                                m_oShapeCirclePanel.DataContext = oObject;
                            }

                            MLDesign.Manager.Window.DataPanel = m_oShapeCirclePanel;
                            MLDesign.Manager.Window.DataPanel.ShowDescription();
                        }
                        break;
                }
            }

            // Focus is requested even when bChanged stayed false, so reselecting the displayed
            // object can still move focus to its data panel. The canvas path returned earlier and
            // never reaches this.
            if (bSetFocus)
            {
                MLDesign.Manager.Window.SetFocusDataPanel();
            }
        }
        #endregion

        #region DeActiveRibbon
        /// <summary>
        /// リボンの表示状態を一般に戻します。
        /// </summary>
        public void DeActiveRibbon()
        {
            MLDesign.Manager.Window.DeActiveRibbon();
        }
        #endregion

        #region ActiveChangedInputRibbon
        /// <summary>
        /// 挿入オブジェクトが選択された時のリボン表示状態を反映します。
        /// </summary>
        /// <param name="oActiveViewModel">アクティブODBCコネクション情報ビューモデル</param>
        public void ActiveChangedInputRibbon(object oActiveViewModel)
        {
            // The view model is passed through untouched; the window manager decides how it
            // affects the ribbon.
            MLDesign.Manager.Window.ActiveChangedInputRibbon(oActiveViewModel);
        }
        #endregion

        #region UpdateCanSendTo
        /// <summary>
        /// ユーザーフォルダメニューの表示状態を更新を行います。
        /// </summary>
        public override void UpdateCanSendTo()
        {
            // Uses InputView without a null check, so it depends on Initialize having created the
            // view.
            InputView.ViewModel.UpdateCanSendTo();
        }
        #endregion

        #region GetWorkWindowSize
        /// <summary>
        /// ワークウィンドウのサイズを取得します。
        /// </summary>
        public override Size GetWorkWindowSize()
        {
            return MLDesign.Manager.Window.GetWorkWindowSize();
        }
        #endregion

        #region ChangeButtonOperationToOpen
        /// <summary>
        /// ボタン操作を持つオブジェクトの挿入後の処理を行います。
        /// </summary>
        public void ChangeButtonOperationToOpen()
        {
            // The object list comes from the base class. A null result leaves nothing to change,
            // so the call ends quietly.
            ArrayOfInputObject oObjects = GetInputObjects();
            if (oObjects == null)
            {
                return;
            }

            //ボタン操作の「開閉区分」を設定
            Library.ChangeButtonOperationToOpen(oObjects);
        }
        #endregion

        #region Import関連


        #region ImportChangeTarget
        /// <summary>
        /// インポート時の値を変更、アクセス不可状態の要素を削除します。
        /// </summary>
        /// <param name="oImportInfo">インポート情報</param>
        /// <param name="eVariableReference">変数参照区分</param>
        /// <param name="sError">異常内容格納先</param>
        /// <returns>true：変更した、false：変更しなかった</returns>
        public bool ImportChangeTarget(ImportInformation oImportInfo, EnumVariableReference eVariableReference, out string sError)
        {
            // sError starts empty so a run with no failure reports no message. It is overwritten
            // by a failed table load or a caught exception. true is returned whenever every
            // variable is walked without failure, whether or not any entry was added.
            sError = string.Empty;

            try
            {
                ArrayOfImportVariableInfo cVariables;
                // Global picks the import variable list and any other value picks the local list.
                // The same test below decides whether the Global or Local number is looked up.
                if (eVariableReference == EnumVariableReference.Global)
                {
                    cVariables = oImportInfo.ImportVariableInfos;
                }
                else
                {
                    cVariables = oImportInfo.LocalVariableInfos;
                }

                foreach (ImportVariableInfo oVariableInfo in cVariables)
                {
                    //指定変数番号のオブジェクトを取得
                    TELRIVIA.MLV5.Common.Input.Data.Input oInput;
                    if (eVariableReference == EnumVariableReference.Global)
                    {
                        // Input objects are matched by variable reference and number. A variable
                        // that has no input object is passed over without effect.
                        oInput = InputSettings.InputObjects.GetInputItem(EnumVariableReference.Global, oVariableInfo.Global.Number);
                    }
                    else
                    {
                        oInput = InputSettings.InputObjects.GetInputItem(EnumVariableReference.Local, oVariableInfo.Local.Number);
                    }
                    if (oInput != null)
                    {
                        //テーブルを取得
                        if (oInput.TableDisplaySettings.IsTableDisplay && oInput.TableDisplaySettings.TableReference == EnumTableReference.Global)
                        {
                            //グローバルテーブルファイルを取得
                            MLFile oGlobalTableFile;
                            // A failed load returns false at once, with sError set by the loader.
                            // Entries already added to oImportInfo in earlier iterations stay
                            // there.
                            if (MLDesign.Manager.File.LoadGlobalTableFile(oInput.TableDisplaySettings.GlobalTableFile, out oGlobalTableFile, out sError) != EnumResult.OK)
                            {
                                return false;
                            }
                            Common.Table.Data.Table oTable = oGlobalTableFile.Tables.GetTable(oInput.TableDisplaySettings.TableName);
                            // HasGlobal keeps each global table to a single entry, so two input
                            // objects that share a table add it once. The new entry has a null
                            // local side and the table file's load/save path.
                            if (!oImportInfo.ImportTableInfos.HasGlobal(oTable))
                            {
                                oImportInfo.ImportTableInfos.Add(new ImportTableInfo(null, oTable, MLDesign.Manager.File.GetLoadSaveFilePath(oInput.TableDisplaySettings.GlobalTableFile)));
                            }
                        }

                        //外部チェックを取得
                        if (oInput.InputCheckSettings.IsInputCheck && oInput.InputCheckSettings.OtherCheckType == EnumOtherCheckType.CheckTable)
                        {
                            // The cast requires OtherCheckTypeSettings to be a CheckTableSettings
                            // whenever OtherCheckType is CheckTable. Any other object throws
                            // InvalidCastException, which the catch below turns into a false
                            // result.
                            CheckTableSettings oOtherCheckTypeSettings = (CheckTableSettings)oInput.InputCheckSettings.OtherCheckTypeSettings;
                            if (oOtherCheckTypeSettings.CheckTableReference == EnumCheckTableReference.Global)
                            {
                                //グローバルチェックテーブルファイルを取得
                                MLFile oGlobalCheckTableFile;
                                if (MLDesign.Manager.File.LoadGlobalCheckTableFile(oOtherCheckTypeSettings.GlobalCheckTableFile, out oGlobalCheckTableFile, out sError) != EnumResult.OK)
                                {
                                    return false;
                                }
                                Common.CheckTable.Data.CheckTable oCheckTable = oGlobalCheckTableFile.CheckTables.GetCheckTable(oOtherCheckTypeSettings.CheckTableName);
                                // Check tables are de-duplicated the same way as tables, keyed on
                                // the loaded check table object, with a null local side and the
                                // file's load/save path.
                                if (!oImportInfo.ImportCheckTableInfos.HasGlobal(oCheckTable))
                                {
                                    oImportInfo.ImportCheckTableInfos.Add(new ImportCheckTableInfo(null, oCheckTable, MLDesign.Manager.File.GetLoadSaveFilePath(oOtherCheckTypeSettings.GlobalCheckTableFile)));
                                }
                            }
                        }
                    }
                }

                return true;
            }
            catch (Exception exp)
            {
                // The exception text becomes sError and HandleException is called with false. The
                // method then falls through to the final return false.
                sError = exp.Message;
                HandleException(exp, false);
            }

            return false;
        }
        #endregion

        #region SetImportResult
        /// <summary>
        /// 挿入オブジェクトの変数を部品と部品参照に振り分けます。
        /// </summary>
        /// <param name="oImportInfo">インポート情報</param>
        /// <param name="eVariableReference">変数参照区分</param>
        public void SetImportResult(ImportInformation oImportInfo, EnumVariableReference eVariableReference)
        {
            ArrayOfImportVariableInfo cVariables;
            // For a global import, this ends up holding the numbers of variables the front and
            // back designs still use, after expansion through GetReferVariable. For a local import
            // it stays empty, so no object is duplicated.
            List<VariableNumber> oReferVariableNumbers = new List<VariableNumber>();
            if (eVariableReference == EnumVariableReference.Global)
            {
                cVariables = oImportInfo.ImportVariableInfos;

                //デザイン配下の部品参照変数一覧を取得
                if (MLDesign.Manager.Design.HasFront)
                {
                    foreach (DesignObject oDesignObject in MLDesign.Manager.Design.Settings.FrontSettings.DesignObjects)
                    {
                        List<VariableNumber> oNumbers = oDesignObject.GetGlobalVariableNumbers();
                        oReferVariableNumbers.AddRange(oNumbers);
                    }
                }
                if (MLDesign.Manager.Design.HasBack)
                {
                    foreach (DesignObject oDesignObject in MLDesign.Manager.Design.Settings.BackSettings.DesignObjects)
                    {
                        List<VariableNumber> oNumbers = oDesignObject.GetGlobalVariableNumbers();
                        oReferVariableNumbers.AddRange(oNumbers);
                    }
                }
                // oGeneralVariables gathers VariableItem objects across the loop. A variable
                // already in it, added directly or by an earlier expansion, is not expanded again,
                // which keeps repeated numbers from the design list cheap.
                List<VariableItem> oGeneralVariables = new List<VariableItem>();
                foreach (VariableNumber oNumber in oReferVariableNumbers)
                {
                    // Numbers with no variable in the global file are dropped here and never reach
                    // the expansion.
                    VariableItem oVariable = MLDesign.Manager.File.GlobalFile.Variables.GetVariable(oNumber);
                    if (oVariable != null)
                    {
                        if (!oGeneralVariables.Contains(oVariable))
                        {
                            //一般変数を使用する変数を検索
                            string sError;
                            // oGeneralVariables is passed as the accumulator, so each call adds to
                            // the same list that later Contains tests read.
                            MLDesign.Manager.Variable.GetReferVariable(0, oVariable, MLDesign.Manager.File.GlobalFile.Variables, oGeneralVariables, out sError);
                        }
                    }
                }
                // From here on, oReferVariableNumbers holds the numbers of the gathered variables,
                // replacing the raw list collected from the design objects.
                oReferVariableNumbers = oGeneralVariables.Select(oItem => oItem.Number).ToList();
            }
            else
            {
                cVariables = oImportInfo.LocalVariableInfos;
            }

            foreach (ImportVariableInfo oVariableInfo in cVariables)
            {
                //指定変数番号のオブジェクトを取得
                TELRIVIA.MLV5.Common.Input.Data.Input oInput;
                if (eVariableReference == EnumVariableReference.Global)
                {
                    oInput = InputSettings.InputObjects.GetInputItem(EnumVariableReference.Global, oVariableInfo.Global.Number);
                }
                else
                {
                    oInput = InputSettings.InputObjects.GetInputItem(EnumVariableReference.Local, oVariableInfo.Local.Number);
                }
                if (oInput != null)
                {
                    bool bUseVariable = false;
                    // Only a global import renames and renumbers the object. A local import keeps
                    // its variable and only has its table and check-table links rewritten.
                    if (eVariableReference == EnumVariableReference.Global)
                    {
                        //プリント量オブジェクトは部品と参照の重複を許可
                        bUseVariable = (oReferVariableNumbers.Where(oVariableNumber => oVariableNumber.Equals(oInput.VariableNumber)).Count() > 0);
                        // When the design still uses the global variable, the object is cloned:
                        // the original stays global for the design and the clone becomes the local
                        // copy. Otherwise the object in InputObjects is converted in place.
                        // Example: the design uses G5 and the import covers G5 and G7, so G5's
                        // object is cloned and added, while G7's is rewritten.
                        if (bUseVariable)
                        {
                            //複製
                            oInput = oInput.Clone() as TELRIVIA.MLV5.Common.Input.Data.Input;
                        }
                        //変数を変更
                        string sName = oImportInfo.ImportVariableInfos.GetLocalName(oInput.VariableNumber);
                        // The name comes from the import list's local name for the old number.
                        // AutoSizeInputObject runs only when the name actually differs.
                        if (oInput.Name != sName)
                        {
                            oInput.Name = sName;
                            AutoSizeInputObject(oInput, false);
                        }
                        // The reference becomes Local and the number is replaced by the import
                        // list's local number. The object receives the Clone result, not the
                        // VariableNumber object held in cVariables.
                        oInput.VariableReference = EnumVariableReference.Local;
                        oInput.VariableNumber = (cVariables.GetLocalNumber(oInput.VariableNumber)).Clone() as VariableNumber;
                        // A clone is dropped when an object for its new local variable already
                        // exists, so this step adds no second object for one local variable. The
                        // continue also skips the table and check-table rewrites for that clone.
                        if (bUseVariable)
                        {
                            //同じ変数のオブジェクトが存在する場合は処理しない
                            if (InputSettings.InputObjects.GetInputItem(oInput.VariableReference, oInput.VariableNumber) != null)
                            {
                                continue;
                            }
                        }
                    }
                    //変数や他の部品の番号を変更する必要があるオブジェクト
                    if (oInput.HasVariableTable || oInput.TableDisplaySettings.IsTableDisplay)
                    {
                        //テーブル
                        if (oInput.TableDisplaySettings.TableReference == EnumTableReference.Global)
                        {
                            // The key pairs the table name with the path resolved by
                            // GetGlobalLoadSaveFilePath. GetLocalName gives the local table name
                            // assigned by the import, and an empty or null name leaves the link
                            // global.
                            GlobalTableKey oTableKey = 
                                new GlobalTableKey(oInput.TableDisplaySettings.TableName, MLDesign.Manager.File.GetGlobalLoadSaveFilePath(oInput.TableDisplaySettings.GlobalTableFile));
                            string sName = oImportInfo.ImportTableInfos.GetLocalName(oTableKey);
                            if (!String.IsNullOrEmpty(sName))
                            {
                                // A clone of TableDisplaySettings is changed and then assigned
                                // back, so the settings object the input held before is not
                                // modified.
                                TableDisplaySettings oTableDisplaySettings = oInput.TableDisplaySettings.Clone() as TableDisplaySettings;
                                oTableDisplaySettings.TableReference = EnumTableReference.Local;
                                oTableDisplaySettings.GlobalTableFile = String.Empty;
                                oTableDisplaySettings.TableName = sName;
                                oInput.TableDisplaySettings = oTableDisplaySettings;
                            }
                        }
                    }
                    //外部チェック設定
                    if (oInput.InputCheckSettings.IsInputCheck && oInput.InputCheckSettings.OtherCheckType == EnumOtherCheckType.CheckTable)
                    {
                        // Unlike the table settings, the check-table settings are changed in place
                        // on the object the input already holds.
                        CheckTableSettings oOtherCheckTableSettings = (CheckTableSettings)oInput.InputCheckSettings.OtherCheckTypeSettings;
                        if (oOtherCheckTableSettings.CheckTableReference == EnumCheckTableReference.Global)
                        {
                            //外部チェックテーブル
                            GlobalCheckTableKey oCheckTableKey =
                                new GlobalCheckTableKey(oOtherCheckTableSettings.CheckTableName, oOtherCheckTableSettings.GlobalCheckTableFile);
                            // This key uses GlobalCheckTableFile as stored, without the path
                            // resolution applied to the table key above. It finds a name only if
                            // the import entry's key matches that form.
                            string sName = oImportInfo.ImportCheckTableInfos.GetLocalName(oCheckTableKey);
                            if (!String.IsNullOrEmpty(sName))
                            {
                               //外部チェック情報を変更
                                oOtherCheckTableSettings.CheckTableReference = EnumCheckTableReference.Local;
                                oOtherCheckTableSettings.GlobalCheckTableFile = String.Empty;
                                oOtherCheckTableSettings.CheckTableName = sName;
                            }
                        }
                    }
                    // Only clones are added here. They get a fresh ObjectID so they do not share
                    // an id with the global original, are placed by SetAutoPosition, and then join
                    // InputObjects; in-place conversions are already in the list.
                    if (bUseVariable)
                    {
                        //部品と参照の変数の重複を許容
                        oInput.ObjectID = InputSettings.InputObjects.GetNewObjectID();
                        SetAutoPosition(oInput);
                        InputSettings.InputObjects.AddNewObject(oInput);
                    }
                }
            }

        }
        #endregion


        #endregion

        #region Export関連
        #region ExportChangeTarget
        /// <summary>
        /// 出力時の値を変更、アクセス不可状態の要素を削除します。
        /// </summary>
        /// <param name="oExportInfo">出力情報</param>
        /// <param name="eVariableReference">変数参照区分</param>
        /// <param name="sError">異常内容格納先</param>
        /// <returns>true：変更した、false：変更しなかった</returns>
        public bool ExportChangeTarget(ExportInformation oExportInfo, EnumVariableReference eVariableReference, out string sError)
        {
            // Mirror of ImportChangeTarget for export: it collects the local tables and check
            // tables used by the exported objects, each with a null global side. It returns true
            // after the whole walk and false on an exception.
            sError = string.Empty;

            try
            {
                List<VariableNumber> cVariables;
                // Local picks TargetLocalVariableNumber and any other value picks
                // TargetGlobalVariableNumber. The same eVariableReference is passed to
                // GetInputItem below.
                if (eVariableReference == EnumVariableReference.Local)
                {
                    cVariables = oExportInfo.TargetLocalVariableNumber;
                }
                else
                {
                    cVariables = oExportInfo.TargetGlobalVariableNumber;
                }

                //テーブル設定・外部チェック設定を更新
                ArrayOfTable oTables = MLDesign.Manager.Table.GetTables();
                // Both lists are fetched once before the loop and then searched by name for each
                // exported object.
                ArrayOfCheckTable oCheckTables = MLDesign.Manager.CheckTable.GetCheckTables();
                foreach (VariableNumber oVariableNumber in cVariables)
                {
                    //指定変数番号のオブジェクトを取得
                    TELRIVIA.MLV5.Common.Input.Data.Input oInput = InputSettings.InputObjects.GetInputItem(eVariableReference, oVariableNumber);
                    if (oInput != null)
                    {
                        //テーブルを取得
                        if (oInput.TableDisplaySettings.IsTableDisplay && oInput.TableDisplaySettings.TableReference == EnumTableReference.Local)
                        {
                            // Only objects with table display on and a local table reference
                            // contribute. HasLocal keeps one entry per table object.
                            Common.Table.Data.Table oTable = oTables.GetTable(oInput.TableDisplaySettings.TableName);
                            if (!oExportInfo.ExportTableInfos.HasLocal(oTable))
                            {
                                oExportInfo.ExportTableInfos.Add(new ExportTableInfo() { Local = oTable, Global = null });
                            }
                        }

                        //外部チェックを取得
                        if (oInput.InputCheckSettings.IsInputCheck && oInput.InputCheckSettings.OtherCheckType == EnumOtherCheckType.CheckTable)
                        {
                            // Same cast requirement as on import: CheckTable as the check type
                            // implies CheckTableSettings, or the catch below returns false.
                            CheckTableSettings oOtherCheckTypeSettings = (CheckTableSettings)oInput.InputCheckSettings.OtherCheckTypeSettings;
                            if (oOtherCheckTypeSettings.CheckTableReference == EnumCheckTableReference.Local)
                            {
                                Common.CheckTable.Data.CheckTable oCheckTable = oCheckTables.GetCheckTable(oOtherCheckTypeSettings.CheckTableName);
                                if (!oExportInfo.ExportCheckTableInfos.HasLocal(oCheckTable))
                                {
                                    oExportInfo.ExportCheckTableInfos.Add(new ExportCheckTableInfo() { Local = oCheckTable, Global = null });
                                }
                            }
                        }
                    }
                }

                return true;
            }
            catch (Exception exp)
            {
                // The exception message becomes sError, HandleException is called with false, and
                // the method falls through to return false.
                sError = exp.Message;
                HandleException(exp, false);
            }

            return false;
        }

        #endregion

        #region SetExportResult
        /// <summary>
        /// 掲載オブジェクトの変数を部品と部品参照に振り分けます。
        /// </summary>
        /// <param name="oExportInfo">出力情報</param>
        /// <param name="eVariableReference">変数参照区分</param>
        public void SetExportResult(ExportInformation oExportInfo, EnumVariableReference eVariableReference)
        {
            List<VariableNumber> cVariables;
            List<VariableNumber> oReferVariableNumbers = new List<VariableNumber>();
            // For a local export, the objects come from the local numbers in ExportVariableInfos,
            // and the design's local variables are gathered the way SetImportResult gathers global
            // ones. For a global export, the list is TargetGlobalVariableNumber and only table and
            // check-table links change.
            if (eVariableReference == EnumVariableReference.Local)
            {
                cVariables = oExportInfo.ExportVariableInfos.Select(oItem => oItem.Local.Number).ToList();

                //デザイン配下の部品参照変数一覧を取得
                if (MLDesign.Manager.Design.HasFront)
                {
                    foreach (DesignObject oDesignObject in MLDesign.Manager.Design.Settings.FrontSettings.DesignObjects)
                    {
                        List<VariableNumber> oNumbers = oDesignObject.GetLocalVariableNumbers();
                        oReferVariableNumbers.AddRange(oNumbers);
                    }
                }
                if (MLDesign.Manager.Design.HasBack)
                {
                    foreach (DesignObject oDesignObject in MLDesign.Manager.Design.Settings.BackSettings.DesignObjects)
                    {
                        List<VariableNumber> oNumbers = oDesignObject.GetLocalVariableNumbers();
                        oReferVariableNumbers.AddRange(oNumbers);
                    }
                }

                List<VariableItem> oGeneralVariables = new List<VariableItem>();
                foreach (VariableNumber oNumber in oReferVariableNumbers)
                {
                    // Numbers are resolved against the variables from the variable manager, not a
                    // separate global file. Numbers without a variable are dropped.
                    VariableItem oVariable = MLDesign.Manager.Variable.GetVariables().GetVariable(oNumber);
                    if (oVariable != null)
                    {
                        if (!oGeneralVariables.Contains(oVariable))
                        {
                            //一般変数を使用する変数を検索
                            string sError;
                            MLDesign.Manager.Variable.GetReferVariable(0, oVariable, MLDesign.Manager.Variable.GetVariables(), oGeneralVariables, out sError);
                        }
                    }
                }
                // The design's raw local numbers are replaced by the numbers of the variables
                // gathered through GetReferVariable.
                oReferVariableNumbers = oGeneralVariables.Select(oItem => oItem.Number).ToList();
            }
            else
            {
                cVariables = oExportInfo.TargetGlobalVariableNumber;
            }

            foreach (VariableNumber oVariableNumber in cVariables)
            {
                //指定変数番号のオブジェクトを取得
                TELRIVIA.MLV5.Common.Input.Data.Input oInput = InputSettings.InputObjects.GetInputItem(eVariableReference, oVariableNumber);
                if (oInput != null)
                {
                    bool bUseVariable = false;
                    // A local export turns the object into a global one. If the design still uses
                    // its local variable, a clone is converted instead and the local original
                    // stays in place.
                    if (eVariableReference == EnumVariableReference.Local)
                    {
                        //プリント量オブジェクトは部品と参照の重複を許可
                        bUseVariable = (oReferVariableNumbers.Where(oReferVariableNumber => oReferVariableNumber.Equals(oInput.VariableNumber)).Count() > 0);
                        if (bUseVariable)
                        {
                            //複製
                            oInput = oInput.Clone() as TELRIVIA.MLV5.Common.Input.Data.Input;
                        }
                        //変数を変更
                        string sName = oExportInfo.ExportVariableInfos.GetGlobalName(oInput.VariableNumber);
                        // The global name comes from GetGlobalName for the old local number. A
                        // changed name triggers AutoSizeInputObject without further checks.
                        if (oInput.Name != sName)
                        {
                            oInput.Name = sName;
                            AutoSizeInputObject(oInput, false);
                        }
                        oInput.VariableReference = EnumVariableReference.Global;
                        // The global number is looked up in ExportVariableInfos, unlike the import
                        // side, which asks cVariables. The object receives the Clone result, not
                        // the list's own VariableNumber.
                        oInput.VariableNumber = (oExportInfo.ExportVariableInfos.GetGlobalNumber(oInput.VariableNumber)).Clone() as VariableNumber;
                        // A converted clone whose global variable already has an object is skipped
                        // before any table rewrite, so no second object is added for that
                        // variable.
                        if (bUseVariable)
                        {
                            //同じ変数のオブジェクトが存在する場合は処理しない
                            if (InputSettings.InputObjects.GetInputItem(oInput.VariableReference, oInput.VariableNumber) != null)
                            {
                                continue;
                            }
                        }
                    }
                    //変数や他の部品の番号を変更する必要があるオブジェクト
                    if (oInput.HasVariableTable || oInput.TableDisplaySettings.IsTableDisplay)
                    {
                        //テーブル
                        if (oInput.TableDisplaySettings.TableReference == EnumTableReference.Local)
                        {
                            // Every local-reference table is redirected: the cloned settings point
                            // at GlobalTableFilePath and take whatever name GetGlobalName returns
                            // for the old local name.
                            TableDisplaySettings oTableDisplaySettings = oInput.TableDisplaySettings.Clone() as TableDisplaySettings;
                            oTableDisplaySettings.TableReference = EnumTableReference.Global;
                            oTableDisplaySettings.GlobalTableFile = oExportInfo.GlobalTableFilePath;
                            oTableDisplaySettings.TableName = oExportInfo.ExportTableInfos.GetGlobalName(oInput.TableDisplaySettings.TableName);
                            oInput.TableDisplaySettings = oTableDisplaySettings;
                        }
                    }
                    //外部チェック設定
                    if (oInput.InputCheckSettings.IsInputCheck && oInput.InputCheckSettings.OtherCheckType == EnumOtherCheckType.CheckTable)
                    {
                        CheckTableSettings oOtherCheckTableSettings = (CheckTableSettings)oInput.InputCheckSettings.OtherCheckTypeSettings;
                        if (oOtherCheckTableSettings.CheckTableReference == EnumCheckTableReference.Local)
                        {
                            //外部チェックテーブル
                            oOtherCheckTableSettings.CheckTableReference = EnumCheckTableReference.Global;
                            // Check-table settings with a local reference are rewritten in place
                            // to the export's global check table file and the mapped global name.
                            oOtherCheckTableSettings.GlobalCheckTableFile = oExportInfo.GlobalCheckTableFilePath;
                            oOtherCheckTableSettings.CheckTableName = oExportInfo.ExportCheckTableInfos.GetGlobalName(oOtherCheckTableSettings.CheckTableName);
                        }
                    }
                    // Clones get a new ObjectID and an automatic position, and are added alongside
                    // the local original. In-place conversions need no adding.
                    if (bUseVariable)
                    {
                        //部品と参照の変数の重複を許容
                        oInput.ObjectID = InputSettings.InputObjects.GetNewObjectID();
                        SetAutoPosition(oInput);
                        InputSettings.InputObjects.AddNewObject(oInput);
                    }
                }
            }

        }
        #endregion
        #endregion

        #region Undo/Redo関連

        /// <summary>
        /// BufferItemを生成します。
        /// </summary>
        /// <param name="sFunctionName">機能名</param>
        /// <param name="sOperation">操作名</param>
        /// <returns>取得した値</returns>
        protected override BufferItem CreateBufferItem(string sFunctionName, string sOperation)
        {
            // Buffer creation is routed to MLDesign.Manager.Edit, which builds the item from the
            // function and operation names.
            return MLDesign.Manager.Edit.CreateBufferItem(sFunctionName, sOperation);
        }

        /// <summary>
        /// アンドゥバッファにBufferItemを登録を行います。
        /// </summary>
        /// <param name="oBufferItem">BufferItem</param>
        protected override void RegisterUndoBufferItem(BufferItem oBufferItem)
        {
            // Registration also goes to the edit manager, so the items land in the undo buffer
            // whose Undo and Redo events are handled below.
            MLDesign.Manager.Edit.RegisterUndoBufferItem(oBufferItem);
        }

        #endregion

        #region File関連
        #region File_Created
        /// <summary>
        /// ファイルの作成された時に実行する処理を記述します。
        /// </summary>
        /// <param name="eFileType">ファイル種類</param>
        /// <param name="oMLFile">MLFile</param>
        private void File_Created(EnumFileType eFileType, MLFile oMLFile)
        {
            try
            {
                // Only Layout files bind input settings here. Any other type clears InputSettings
                // and unbinds the view, so objects from the previous file are no longer shown.
                switch (eFileType)
                {
                    case EnumFileType.Layout:
                        {
                            // The view is bound to the new file's settings and objects.
                            InputSettings = oMLFile.InputSettings;
                            InputViewBase.DisplaySettings = InputSettings.DisplaySettings;
                            InputViewBase.InputObjects = InputSettings.InputObjects;
                            // Layout files get the print quantity field when they
                            // are created, not when opened.
                            if (eFileType == EnumFileType.Layout)
                            {
                                //プリント量
                                string sPrintNumber = GetBaseString("ItemName.PrintNumber");
                                // The label is read with the key ItemName.PrintNumber and passed
                                // to AddPrintQuantityObject, which adds the print quantity object
                                // to the new file's InputObjects.
                                InputSettings.InputObjects.AddPrintQuantityObject(sPrintNumber);
                            }
                        }
                        break;

                    default:
                        {
                            InputSettings = null;
                            InputViewBase.DisplaySettings = null;
                            InputViewBase.InputObjects = null;
                        }
                        break;
                }
            }
            catch (Exception exp)
            {
                // Exceptions go to HandleException with false and are not rethrown, so the file
                // manager's call into this handler returns normally.
                HandleException(exp, false);
            }
        }
        #endregion

        #region File_Opened
        /// <summary>
        /// ファイルのオープンされた時に実行する処理を記述します。
        /// </summary>
        /// <param name="sFilePath">ファイルパス</param>
        /// <param name="eFileType">ファイル種類</param>
        /// <param name="oMLFile">MLファイル</param>
        private void File_Opened(string sFilePath, EnumFileType eFileType, MLFile oMLFile)
        {
            try
            {
                switch (eFileType)
                {
                    case EnumFileType.Layout:
                        {
                            InputSettings = oMLFile.InputSettings;
                            InputViewBase.DisplaySettings = InputSettings.DisplaySettings;
                            InputViewBase.InputObjects = InputSettings.InputObjects;
                            // After binding, variable settings are refreshed from the file's
                            // variables. The global information path and the global variables are
                            // passed only when a global file is loaded; otherwise an empty path
                            // and null are passed.
                            UpdateVariableSetting(oMLFile.Variables,
                                MLDesign.Manager.File.GlobalFile != null ? MLDesign.Manager.Design.GetGlobalInformationPath() : string.Empty,
                                MLDesign.Manager.File.GlobalFile != null ? MLDesign.Manager.File.GlobalFile.Variables : null);
                        }
                        break;

                    default:
                        {
                            InputSettings = null;
                            InputViewBase.DisplaySettings = null;
                            InputViewBase.InputObjects = null;
                        }
                        break;
                }
            }
            catch (Exception exp)
            {
                HandleException(exp, false);
            }
        }
        #endregion

        #region File_Closed
        /// <summary>
        /// ファイルのクローズされた時に実行する処理を記述します。
        /// </summary>
        /// <param name="oMLFile">MLファイル</param>
        private void File_Closed(MLFile oMLFile)
        {
            try
            {
                // The view is unbound for any closed file; oMLFile is not read.
                InputSettings = null;
                InputViewBase.DisplaySettings = null;
                InputViewBase.InputObjects = null;
            }
            catch (Exception exp)
            {
                HandleException(exp, false);
            }
        }
        #endregion
        #endregion

        #region IUndo/IRedo実装処理

        #region UndoRedo_Undo
        /// <summary>
        /// アンドゥの実行する処理を記述します。
        /// </summary>
        /// <param name="oUndoItem">アンドゥBufferItem</param>
        /// <param name="oRedoItem">リドゥBufferItem</param>
        /// <param name="nUndoLoop">アンドゥループ回数</param>
        /// <param name="nUndoCount">アンドゥ回数</param>
        private void UndoRedo_Undo(BufferItem oUndoItem, BufferItem oRedoItem, int nUndoLoop, int nUndoCount)
        {
            try
            {
                // bInputActive is overwritten by each item, so the last item in the buffer decides
                // whether the input window is reactivated. Example: items with true then false
                // leave false.
                bool bInputActive = false;
                // Only items filed under this manager's TypeName are replayed. Each branch first
                // stores the current value in oRedoItem and then installs a clone of the buffered
                // value.
                foreach (MyUndoRedoItem oItem in oUndoItem.GetFunctionItems(TypeName))
                {
                    bInputActive = oItem.IsInputActive;
                    //印刷動作設定
                    if (oItem.Type == EnumBufferType.PrintOperationSettings)
                    {
                        if (oItem.Data is PrintOperationSettings)
                        {
                            // CreateBufferItem receives the settings before they are replaced,
                            // together with IsInputActive at undo time, so a later redo restores
                            // exactly what this undo overwrites.
                            oRedoItem.SetBufferItems(TypeName, MyUndoRedoItem.CreateBufferItem(InputSettings.PrintOperationSettings, IsInputActive));
                            PrintOperationSettings oClone = (PrintOperationSettings)((PrintOperationSettings)oItem.Data).Clone();
                            InputSettings.PrintOperationSettings = oClone;
                        }
                    }
                    //外部ファイル設定
                    else if (oItem.Type == EnumBufferType.ExternalFileSettings)
                    {
                        if (oItem.Data is ExternalFileSettings)
                        {
                            oRedoItem.SetBufferItems(TypeName, MyUndoRedoItem.CreateBufferItem(InputSettings.ExternalFileSettings, IsInputActive));
                            ExternalFileSettings oClone = (ExternalFileSettings)((ExternalFileSettings)oItem.Data).Clone();
                            InputSettings.ExternalFileSettings = oClone;
                        }
                    }

                    //ODBC設定
                    else if (oItem.Type == EnumBufferType.OdbcSettings)
                    {
                        if (oItem.Data is OdbcSettings)
                        {
                            oRedoItem.SetBufferItems(TypeName, MyUndoRedoItem.CreateBufferItem(InputSettings.OdbcSettings, IsInputActive));
                            OdbcSettings oClone = (OdbcSettings)((OdbcSettings)oItem.Data).Clone();
                            InputSettings.OdbcSettings = oClone;
                        }
                    }

                    //表示設定
                    else if (oItem.Type == EnumBufferType.DisplaySettings)
                    {
                        // The flag is set before the data type test, so the data window is
                        // refreshed at the end even if the buffered data has another type. It
                        // stays set across loop steps until the last step clears it.
                        m_bUpdateDataWindow = true;
                        if (oItem.Data is DisplaySettings)
                        {
                            oRedoItem.SetBufferItems(TypeName, MyUndoRedoItem.CreateBufferItem(InputSettings.DisplaySettings, IsInputActive));
                            DisplaySettings oClone = (DisplaySettings)((DisplaySettings)oItem.Data).Clone();
                            InputSettings.DisplaySettings = oClone;
                            // The view is rebound because InputSettings now holds a different
                            // DisplaySettings object than the one the view had.
                            if (InputViewBase != null)
                            {
                                InputViewBase.DisplaySettings = InputSettings.DisplaySettings;
                            }
                        }
                    }

                    //挿入オブジェクト
                    else if (oItem.Type == EnumBufferType.AllObject)
                    {
                        m_bUpdateDataWindow = true;
                        if (oItem.Data is ArrayOfInputObject)
                        {
                            CreateUndoSelectedInfos();		// 選択オブジェクト情報を取得
                            CreateUndoInputOrderInfos();	// 入力順情報を取得

                            // The whole object list is swapped. The list that was current goes
                            // into the redo item, and the view is rebound to the clone.
                            oRedoItem.SetBufferItems(TypeName, MyUndoRedoItem.CreateBufferItem(InputSettings.InputObjects, IsInputActive));
                            ArrayOfInputObject oClone = (ArrayOfInputObject)((ArrayOfInputObject)oItem.Data).Clone();
                            InputSettings.InputObjects = oClone;
                            if (InputViewBase != null)
                            {
                                InputViewBase.InputObjects = InputSettings.InputObjects;
                            }
                        }
                    }
                    //オブジェクト編集
                    else if (oItem.Type == EnumBufferType.EditObject)
                    {
                        m_bUpdateDataWindow = true;
                        if (oItem.Data is ArrayOfUndoObjectInfo)
                        {
                            //オブジェクト編集の場合のem_oEditObjectLastItem
                            m_oEditObjectLastItem = oItem;

                            // Selection, input order and Z-order are captured before the edits are
                            // reversed. They travel in the redo item, so Redo can restore the
                            // state shown before this undo.
                            List<UndoSelectedInfo> oUndoSelectedInfos = CreateUndoSelectedInfos();      //オブジェクト情報を取得
                            SortedList<string, int> oUndoInputOrderInfos = CreateUndoInputOrderInfos(); //入力順情報を取得
                            SortedList<string, int> oUndoZOrderInfos = CreateUndoZOrderInfos();         //Z-Order

                            ArrayOfUndoObjectInfo oUndoObjectinfo = (ArrayOfUndoObjectInfo)oItem.Data;
                            //内容を逆順にして再取得
                            ArrayOfUndoObjectInfo oEditInfo = new ArrayOfUndoObjectInfo();

                            //挿入オブジェクトのWidth, Heightを取得
                            double dCanvasWidth = InputSettings.DisplaySettings.CanvasW;
                            // The canvas size is recorded before the undo as well. Redo reads it
                            // back from the item to reset CanvasW and CanvasH.
                            double dCanvasHeight = InputSettings.DisplaySettings.CanvasH;

                            // Edits are reversed from last to first, so indexes recorded at edit
                            // time are valid again when reached. The inverse steps go into
                            // oEditInfo in that reversed order, and Redo, walking it backward too,
                            // replays them in the original order. Example: [Add at 2, Remove at 0]
                            // undoes the Remove by inserting at 0, then removes the added object
                            // found by ID.
                            for (int i = oUndoObjectinfo.Count - 1; i >= 0; i--)
                            {
                                UndoObjectInfo oUndoInfo = oUndoObjectinfo[i];
                                //追加された
                                if (oUndoInfo.Type == EnumObjectEditType.Add)
                                {
                                    //オブジェクト追加のため、削除
                                    //削除Indexを取得
                                    InputObject oDelInfo = (InputObject)oUndoInfo.InputObject.Clone();
                                    // Added objects are found by ObjectID rather than the stored
                                    // index. When the lookup gives no non-negative index, nothing
                                    // is removed or recorded for that step.
                                    InputObject oDelData = InputSettings.InputObjects.GetObject(oDelInfo.ObjectID);
                                    int nDelIndex = InputSettings.InputObjects.IndexOf(oDelData);
                                    if (nDelIndex >= 0)
                                    {
                                        // The record keeps the index where the object sat and the
                                        // object itself, so Redo can insert it back at that same
                                        // index.
                                        oEditInfo.Add(UndoObjectInfo.Create(EnumObjectEditType.Add, nDelIndex, InputSettings.InputObjects[nDelIndex]));
                                        InputSettings.InputObjects.RemoveAt(nDelIndex);
                                    }
                                }
                                //修正された
                                else if (oUndoInfo.Type == EnumObjectEditType.Edit)
                                {
                                    //オブジェクト修正のため、再修正
                                    //修正するInputObjectを取得（オブジェクトIDで）
                                    InputObject oCorrectInfo = (InputObject)oUndoInfo.InputObject.Clone();
                                    InputObject oCorrectData = InputSettings.InputObjects.GetObject(oCorrectInfo.ObjectID);
                                    int nCorrectIndex = InputSettings.InputObjects.IndexOf(oCorrectData);
                                    if (nCorrectIndex >= 0)
                                    {
                                        oEditInfo.Add(
                                            UndoObjectInfo.Create(EnumObjectEditType.Edit, nCorrectIndex, InputSettings.InputObjects[nCorrectIndex]));
                                        // The current object at that index is recorded for Redo
                                        // before the clone of the stored state replaces it.
                                        InputSettings.InputObjects[nCorrectIndex] = oCorrectInfo;
                                    }
                                }
                                //削除された
                                else if (oUndoInfo.Type == EnumObjectEditType.Remove)
                                {
                                    //オブジェクト削除のため、再挿入
                                    InputObject oInsertInfo = (InputObject)oUndoInfo.InputObject.Clone();
                                    // A removed object goes back at its recorded index. The object
                                    // now at that index is recorded so Redo can delete it again by
                                    // ID.
                                    InputSettings.InputObjects.Insert(oUndoInfo.Index, oInsertInfo);
                                    oEditInfo.Add(UndoObjectInfo.Create(EnumObjectEditType.Remove, oUndoInfo.Index, InputSettings.InputObjects[oUndoInfo.Index]));
                                }
                            }
                            // The redo item gets the inverse list, the current IsInputActive, and
                            // the selection, order, Z-order and canvas size captured before the
                            // reversal.
                            oRedoItem.SetBufferItems(TypeName, MyUndoRedoItem.CreateBufferItem(oEditInfo, IsInputActive,
                                oUndoSelectedInfos, oUndoInputOrderInfos, oUndoZOrderInfos, 
                                dCanvasWidth, dCanvasHeight));
                        }
                    }
                }

                //最後の場合に再描写する。
                if (nUndoLoop == nUndoCount)
                {
                    //一括再表示するため、InputObjectsにコピーしません。
                    //オブジェクト編集の場合のem_oEditObjectLastItem
                    if (m_oEditObjectLastItem != null)
                    {
                        // m_oEditObjectLastItem is the most recent EditObject item across all
                        // steps, so its stored selection, input order and Z-order are the ones
                        // restored below.
                        if (InputViewBase != null)
                        {
                            InputViewBase.InputObjects = InputSettings.InputObjects;
                        }
                        //データウィンドウ更新フラグチェック
                        if (m_oEditObjectLastItem.UndoSelectedInfos != null)
                        {
                            //選択状態に戻す
                            SelectedContorls(m_oEditObjectLastItem.UndoSelectedInfos);
                        }
                        if (m_oEditObjectLastItem.UndoInputOrderInfos != null)
                        {
                            //入力順番を戻す
                            SetInputOrder(m_oEditObjectLastItem.UndoInputOrderInfos);
                        }
                        if (m_oEditObjectLastItem.UndoZOrderInfos != null)
                        {
                            //Z-Orderを戻す
                            SetZOrder(m_oEditObjectLastItem.UndoZOrderInfos);
                        }
                    }

                    // The input window is requested only if the last replayed item was recorded
                    // while input was active and another work window is current now.
                    if (bInputActive)
                    {
                        if (MLDesign.Manager.Window.ActiveWorkWindow != EnumWorkWindow.Input)
                        {
                            MLDesign.Manager.Window.ActiveWorkWindowChangeRequest(EnumWorkWindow.Input, true);
                        }
                    }
                    //データウィンドウ更新
                    if (MLDesign.Manager.Window.ActiveWorkWindow == EnumWorkWindow.Input && m_bUpdateDataWindow)
                    {
                        // The data window is refreshed only if the input window is active at this
                        // point, after the possible activation request above, and some step
                        // touched display settings or objects.
                        NotifySelectedObjectChaneged();
                    }
                    // Both shared fields are cleared only here, on the last step, so the next undo
                    // or redo starts without the state left by this one.
                    m_bUpdateDataWindow = false;
                    m_oEditObjectLastItem = null;
                }
            }
            catch (Exception exp)
            {
                // Exceptions are reported with false and not rethrown; in that case the shared
                // fields are not cleared by this call.
                HandleException(exp, false);
            }
        }
        #endregion

        #region UndoRedo_Redo
        /// <summary>
        /// リドゥの実行する処理を記述します。
        /// </summary>
        /// <param name="oBufferItem">BufferItem</param>
        /// <param name="nRedoLoop">リドゥループ回数</param>
        /// <param name="nRedoCount">リドゥ回数</param>
        private void UndoRedo_Redo(BufferItem oBufferItem, int nRedoLoop, int nRedoCount)
        {
            try
            {
                // Same replay as Undo but without building a counterpart item; the buffered item
                // already holds the values to apply.
                bool bInputActive = false;
                foreach (MyUndoRedoItem oItem in oBufferItem.GetFunctionItems(TypeName))
                {
                    bInputActive = oItem.IsInputActive;
                    //印刷動作設定
                    if (oItem.Type == EnumBufferType.PrintOperationSettings)
                    {
                        if (oItem.Data is PrintOperationSettings)
                        {
                            PrintOperationSettings oClone = (PrintOperationSettings)((PrintOperationSettings)oItem.Data).Clone();
                            InputSettings.PrintOperationSettings = oClone;
                        }
                    }

                    //外部ファイル設定
                    else if (oItem.Type == EnumBufferType.ExternalFileSettings)
                    {
                        if (oItem.Data is ExternalFileSettings)
                        {
                            ExternalFileSettings oClone = (ExternalFileSettings)((ExternalFileSettings)oItem.Data).Clone();
                            InputSettings.ExternalFileSettings = oClone;
                        }
                    }

                    //ODBC設定
                    else if (oItem.Type == EnumBufferType.OdbcSettings)
                    {
                        if (oItem.Data is OdbcSettings)
                        {
                            OdbcSettings oClone = (OdbcSettings)((OdbcSettings)oItem.Data).Clone();
                            InputSettings.OdbcSettings = oClone;
                        }
                    }

                    //表示設定
                    else if (oItem.Type == EnumBufferType.DisplaySettings)
                    {
                        m_bUpdateDataWindow = true;
                        if (oItem.Data is DisplaySettings)
                        {
                            DisplaySettings oClone = (DisplaySettings)((DisplaySettings)oItem.Data).Clone();
                            InputSettings.DisplaySettings = oClone;
                            InputViewBase.DisplaySettings = InputSettings.DisplaySettings;
                        }
                    }

                    //挿入オブジェクト
                    else if (oItem.Type == EnumBufferType.AllObject)
                    {
                        m_bUpdateDataWindow = true;
                        if (oItem.Data is ArrayOfInputObject)
                        {
                            ArrayOfInputObject oClone = (ArrayOfInputObject)((ArrayOfInputObject)oItem.Data).Clone();
                            InputSettings.InputObjects = oClone;
                            InputViewBase.InputObjects = InputSettings.InputObjects;
                        }
                    }
                    //オブジェクト編集
                    else if (oItem.Type == EnumBufferType.EditObject)
                    {
                        m_bUpdateDataWindow = true;
                        if (oItem.Data is ArrayOfUndoObjectInfo)
                        {
                            //オブジェクト編集の場合のem_oEditObjectLastItem
                            m_oEditObjectLastItem = oItem;

                            ArrayOfUndoObjectInfo oUndoObjectinfo = (ArrayOfUndoObjectInfo)oItem.Data;

                            // Walks the inverse list built by Undo from its end, which replays the
                            // first edits in their original order.
                            for (int i = oUndoObjectinfo.Count - 1; i >= 0; i--)
                            {
                                UndoObjectInfo oUndoInfo = oUndoObjectinfo[i];
                                //追加された
                                if (oUndoInfo.Type == EnumObjectEditType.Add)
                                {
                                    //オブジェクト追加のため、再挿入

                                    InputObject oDelInfo = (InputObject)oUndoInfo.InputObject.Clone();
                                    // Add records carry the index captured when Undo removed the
                                    // object, so it is reinserted at that position.
                                    InputSettings.InputObjects.Insert(oUndoInfo.Index, oDelInfo);
                                }
                                //修正された
                                else if (oUndoInfo.Type == EnumObjectEditType.Edit)
                                {
                                    //オブジェクト修正のため、再修正

                                    InputObject oInsertInfo = (InputObject)oUndoInfo.InputObject.Clone();
                                    // The object is found by ObjectID and replaced at its current
                                    // index. If no index is found, the step is passed over.
                                    InputObject oInsertData = InputSettings.InputObjects.GetObject(oInsertInfo.ObjectID);
                                    int nInsertIndex = InputSettings.InputObjects.IndexOf(oInsertData);
                                    if (nInsertIndex >= 0)
                                    {
                                        InputSettings.InputObjects[nInsertIndex] = oInsertInfo;
                                    }
                                }
                                //削除された
                                else if (oUndoInfo.Type == EnumObjectEditType.Remove)
                                {
                                    //オブジェクト削除

                                    InputObject oDelInfo = (InputObject)oUndoInfo.InputObject.Clone();
                                    // Remove records are resolved by ObjectID; the stored index is
                                    // not used for deletion.
                                    InputObject oDelData = InputSettings.InputObjects.GetObject(oDelInfo.ObjectID);
                                    InputSettings.InputObjects.Remove(oDelData);
                                }
                            }
                            // The view is rebound after each EditObject item and again at the
                            // final step, both times to the same InputObjects list.
                            if (InputViewBase != null)
                            {
                                InputViewBase.InputObjects = InputSettings.InputObjects;
                            }
                        }
                    }
                }

                //最後の場合に再描写する。
                if (nRedoLoop == nRedoCount)
                {
                    //一括再表示するため、InputObjectsにコピーしません。
                    //オブジェクト編集の場合のem_oEditObjectLastItem
                    if (m_oEditObjectLastItem != null)
                    {
                        // The canvas size comes from the item built by Undo, which recorded the
                        // size before that undo ran.
                        InputSettings.DisplaySettings.CanvasW = m_oEditObjectLastItem.CanvasWidth;
                        InputSettings.DisplaySettings.CanvasH = m_oEditObjectLastItem.CanvasHeight;
                        if (InputViewBase != null)
                        {
                            InputViewBase.InputObjects = InputSettings.InputObjects;
                        }

                        //データウィンドウ更新フラグチェック
                        if (m_oEditObjectLastItem.UndoSelectedInfos != null)
                        {
                            //選択状態に戻す
                            SelectedContorls(m_oEditObjectLastItem.UndoSelectedInfos);
                        }
                        if (m_oEditObjectLastItem.UndoInputOrderInfos != null)
                        {
                            //入力順番を戻す
                            SetInputOrder(m_oEditObjectLastItem.UndoInputOrderInfos);
                        }

                        if (m_oEditObjectLastItem.UndoZOrderInfos != null)
                        {
                            //Z-Orderを戻す
                            SetZOrder(m_oEditObjectLastItem.UndoZOrderInfos);
                        }
                    }

                    // As in Undo, the last replayed item's IsInputActive decides whether the input
                    // window is requested.
                    if (bInputActive)
                    {
                        if (MLDesign.Manager.Window.ActiveWorkWindow != EnumWorkWindow.Input)
                        {
                            MLDesign.Manager.Window.ActiveWorkWindowChangeRequest(EnumWorkWindow.Input, true);
                        }
                    }

                    //データウィンドウ更新
                    if (MLDesign.Manager.Window.ActiveWorkWindow == EnumWorkWindow.Input && m_bUpdateDataWindow)
                    {
                        NotifySelectedObjectChaneged();
                    }
                    // Clearing both fields on the last step keeps a later undo from restoring
                    // selection or order from this redo's item.
                    m_bUpdateDataWindow = false;
                    m_oEditObjectLastItem = null;
                }
            }
            catch (Exception exp)
            {
                // Reported with false and not rethrown, so a failing redo step leaves the shared
                // fields as they were.
                HandleException(exp, false);
            }
        }
        #endregion
        #endregion

    }
}
