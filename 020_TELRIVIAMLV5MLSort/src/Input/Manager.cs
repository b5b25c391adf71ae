/*
 * Ties the sort application's input-layout screen to the shared input-setting base class. It
 * answers the base class's questions about file state, the view and the active window by
 * delegating to the File, Window and Edit parts of ML_SORT.Manager. Initialize must run before
 * anything reads InputViewBase. InitializeEvents then wires file, undo, redo and sort-refresh
 * events to handlers here, which rebind the input view and the sort item view to InputSettings.
 * ShowDataPanel reuses one side panel per object kind. Undo and redo replay buffered settings and
 * per-object add, edit and remove records, and refresh the view, selection and order only on the
 * last step of a multi-step run.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Resources;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using ML_SORT = TELRIVIA.MLV5.MLSort;
using CM = TELRIVIA.MLV5.Common;
using CMI = TELRIVIA.MLV5.Common.Input;
using CMID = TELRIVIA.MLV5.Common.Input.Data;
using CMIS = TELRIVIA.MLV5.Common.InputSetting;
using CMISUV = TELRIVIA.MLV5.Common.InputSetting.UI.View;
using CMSORT = TELRIVIA.MLV5.Common.Sort.ManagerBase;
using CMISM = TELRIVIA.MLV5.Common.InputSetting.ManagerBase;

namespace TELRIVIA.MLV5.MLSort.Input
{
    /// <summary>
    /// 入力画面ユーティリティ
    /// </summary>
    public class Manager : CM.InputSetting.ManagerBase
    {
        #region private変数

        /// <summary>
        /// 入力表示画面
        /// </summary>
        private UI.View.LayoutInputView m_oInputView;

        /// <summary>
        /// ObjectBar
        /// </summary>
        private CMIS.UI.ObjectBars.ObjectBar m_oObjectBar;

        /// <summary>
        /// データボックス表示再生成要求
        /// </summary>
        private bool m_bUpdateDataWindow;

        /// <summary>
        /// Undo/Redoデータ
        /// </summary>
        private CMI.ManagerBase.MyUndoRedoItem m_oEditObjectLastItem;

        /// <summary>
        /// DataBoxパネル
        /// </summary>
        private CMIS.UI.DataPanels.Canvas.Panel m_oCanvasPanel;
        /// <summary>
        /// One data panel per object kind. ShowDataPanel creates each on first use and afterwards
        /// reuses it by swapping its DataContext. Triangle, rectangle and circle share the
        /// Shape.Panel type, but each keeps its own instance, and all three carry the same help id.
        /// </summary>
        private CMIS.UI.DataPanels.Input.Panel m_oInputPanel;
        private CMIS.UI.DataPanels.Text.Panel m_oTextPanel;
        private CMIS.UI.DataPanels.Image.Panel m_oImagePanel;
        private CMIS.UI.DataPanels.Button.Panel m_oButtonPanel;
        private CMIS.UI.DataPanels.Line.Panel m_oLinePanel;
        private CMIS.UI.DataPanels.Shape.Panel m_oShapeTrianglePanel;
        private CMIS.UI.DataPanels.Shape.Panel m_oShapePanel;
        private CMIS.UI.DataPanels.Shape.Panel m_oShapeCirclePanel;
        #endregion

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Manager()
        {
            // Stays false until Initialize succeeds. A failed base initialization therefore leaves
            // the manager marked as not initialized, with no input view created.
            this.IsInitialized = false;
        }
        #endregion

        #region リージョン
        /// <summary>
        /// ファイルオブジェクトがオープンされているかを取得します
        /// </summary>
        protected override bool IsOpened
        {
            get
            {
                // Delegates to the file part of the application manager, so the answer always
                // follows whatever file that part has open rather than any state kept in this
                // class.
                return ML_SORT.Manager.File.IsOpened;
            }
        }

        /// <summary>
        /// ファイルオブジェクトファイルオブジェクトタイプを取得します
        /// </summary>
        protected override EnumFileType FileType
        {
            get
            {
                // Read from the same file part. The File_Created and File_Opened handlers below
                // bind the views only for EnumFileType.Sort and clear them for every other type.
                return ML_SORT.Manager.File.FileType;
            }
        }

        /// <summary>
        /// 入力画面を取得します
        /// </summary>
        protected override CMISUV.InputView InputViewBase
        {
            get
            {
                // Dereferences m_oInputView, which is assigned only in Initialize. Reading this
                // property before a successful Initialize throws a NullReferenceException.
                return m_oInputView.myInputView;
            }
        }

        /// <summary>
        /// 入力画面がアクティブかどうかを取得します
        /// </summary>
        protected override bool IsInputActive
        {
            get
            {
                // True only while the application's active work window is the input screen. The
                // undo handler stores this value with each redo record it writes, and both
                // handlers later read the stored flag to decide whether to bring the input screen
                // back to the front.
                return ML_SORT.Manager.Window.ActiveWorkWindow == Windows.EnumWorkWindow.Input;
            }
        }

        /// <summary>
        /// 入力表示画面を取得します
        /// </summary>
        public ML_SORT.Input.UI.View.LayoutInputView InputView
        {
            get
            {
                // Returns the layout wrapper itself, whereas InputViewBase returns the inner view
                // it holds. UpdateCanSendTo goes through this property to reach the view model.
                return m_oInputView;
            }
        }

        /// <summary>
        /// ODBC設定可能かどうかを取得します
        /// </summary>
        public bool CanSetOdbc
        {
            get
            {
                // Fixed at false; no file type or setting changes it.
                return false;
            }
        }

        /// <summary>
        /// 「移動」カーソルを取得します
        /// </summary>
        public override Cursor MoveCursor
        {
            get
            {
                // Both drag cursors come from the shared LibResource cursor set rather than being
                // built in this class.
                return LibResource.Cursors.MoveCursor;
            }
        }

        /// <summary>
        /// 「複写」カーソルを取得します
        /// </summary>
        public override Cursor CopyCursor
        {
            get
            {
                return LibResource.Cursors.CopyCursor;
            }
        }
        #endregion

        #region パブリックメソッド

        /// <summary>
        /// 入力表示画面
        /// </summary>
        /// <param name="sError"></param>
        /// <returns></returns>
        public override bool Initialize(out string sError)
        {
            // Base initialization runs first. If it fails, its error text passes straight out
            // through sError, the layout view is never created and IsInitialized stays false.
            if (!base.Initialize(out sError))
            {
                return false;
            }

            // Each successful call creates a new layout view and replaces any instance held from
            // an earlier call.
            m_oInputView = new Input.UI.View.LayoutInputView();

            this.IsInitialized = true;

            return true;
        }

        /// <summary>
        /// 入力画面初期化
        /// </summary>
        public void InitializeEvents()
        {
            // 作成ファイル
            ML_SORT.Manager.File.Created += new File.CreatedEventHandler(File_Created);

            // 開いたファイル
            ML_SORT.Manager.File.Opened += new File.OpenedEventHandler(File_Opened);

            // 閉じたファイル
            ML_SORT.Manager.File.Closed += new File.ClosedEventHandler(File_Closed);

            // 元に戻す
            ML_SORT.Manager.Edit.Undo += new CM.UndoRedo.UndoEventHandler(UndoRedo_Undo);

            // やり直す
            ML_SORT.Manager.Edit.Redo += new CM.UndoRedo.RedoEventHandler(UndoRedo_Redo);

            // ソート画面エリアアイテム更新要求
            this.SortItemViewRequestUpdate += new EventHandler(Manager_SortItemViewRequestUpdate);
        }

        /// <summary>
        /// ObjectBar表示
        /// </summary>
        public void ShowObjectBar(bool bShowVisible = true)
        {
            // Null is the value handed to the window when hiding. Passing false therefore empties
            // the window's object-bar slot, while the cached bar instance is kept for the next
            // show.
            Control oObjectBar = null;

            if (bShowVisible)
            {
                // The bar is created lazily on the first show, and the same instance is reused on
                // every later show.
                if (m_oObjectBar == null)
                {
                    m_oObjectBar = new CMIS.UI.ObjectBars.ObjectBar();
                }

                oObjectBar = m_oObjectBar;
            }

            ML_SORT.Manager.Window.ObjectBarPanel = oObjectBar;
        }

        /// <summary>
        /// データの更新処理を行います
        /// </summary>
        /// <returns>
        /// 処理結果
        /// </returns>
        public override bool UpdateEdit()
        {
            // Forwards the commit of pending edits to the file part and returns its result
            // unchanged.
            return ML_SORT.Manager.File.UpdateEdit();
        }

        /// <summary>
        /// ObjectBarを切り替えます。
        /// </summary>
        public override void ChangeSelectObjectBar()
        {
            // The window part switches the object bar; this override only forwards the request.
            ML_SORT.Manager.Window.ChangeSelectObjectBar();
        }

        /// <summary>
        /// DataBoxパネルを表示する
        /// </summary>
        /// <param name="oObject">入力オブジェクト(キャンバスの時　null)</param>
        /// <param name="bSetFocus">FocusSetの可否</param>
        public override void ShowDataPanel(CMID.InputObject oObject, bool bSetFocus = false)
        {
            // Becomes true when the panel on screen must be replaced or rebound. It starts false,
            // so an already-correct panel is left as it is and ShowDescription is not called
            // again.
            bool bNewControl = false;

            // キャンバス
            if (oObject == null)
            {
                // A null object means the canvas itself is being edited, so its panel is bound to
                // the display settings rather than to an input object. If GetDisplaySettings
                // returns null, nothing is shown and the method still returns below.
                CMI.Data.DisplaySettings oDisplaySettings = GetDisplaySettings();
                if (oDisplaySettings != null)
                {
                    // 現在表示されているパネル判断
                    if (!(ML_SORT.Manager.Window.DataPanel is CMIS.UI.DataPanels.Canvas.Panel))
                    {
                        // A panel of any other kind, or no panel at all, means the canvas panel
                        // must be put on screen.
                        bNewControl = true;

                    }

                    // 表示されているパネルのDataContext判断
                    if (ML_SORT.Manager.Window.DataPanel == null || !oDisplaySettings.Equals(ML_SORT.Manager.Window.DataPanel.DataContext))
                    {
                        // Even when the canvas panel is already showing, a DisplaySettings
                        // instance that is not Equal to its DataContext forces a rebind. The null
                        // test also keeps the Equals call from reaching a missing panel.
                        bNewControl = true;
                    }


                    // 画面変更が必要であれば
                    if (bNewControl)
                    {
                        // パネルが作成されていない場合は作成
                        if (m_oCanvasPanel == null)
                        {
                            // First use builds the canvas panel already bound to these settings
                            // and tags it with its help id. Later uses only rebind it.
                            m_oCanvasPanel = new CMIS.UI.DataPanels.Canvas.Panel(oDisplaySettings);
                            m_oCanvasPanel.HelpId = "MLSort_DataPanels_Input_Canvas";
                        }
                        else
                        {
                            // Reuse keeps one canvas panel instance alive for the life of the
                            // manager, and only its binding changes.
                            m_oCanvasPanel.DataContext = oDisplaySettings;
                        }

                        // ※表示パネル再指定のため、一度表示画面をClearする
                        ML_SORT.Manager.Window.DataPanel = null;

                        // 指定表示
                        ML_SORT.Manager.Window.DataPanel = m_oCanvasPanel;
                        // ShowDescription runs only when the panel was placed or rebound, not when
                        // the correct panel was already showing.
                        ML_SORT.Manager.Window.DataPanel.ShowDescription();
                    }
                }
                // The canvas path returns here, before the focus step, so bSetFocus has no effect
                // when oObject is null.
                return;
            }
            else
            {
                // Each object kind below follows the same pattern. The panel is replaced only when
                // the panel on screen is of another type, and rebound only when it shows a
                // different object. A kind's panel is created on first use. Unlike the canvas
                // path, the window's panel slot is assigned directly without first being set to
                // null.
                switch (oObject.InputObjectType)
                {
                    //入力
                    case CMIS.EnumInputObjectType.Input:

                        // 現在表示されているパネル判断
                        if (!(ML_SORT.Manager.Window.DataPanel is CMIS.UI.DataPanels.Input.Panel))
                        {
                            // A panel of another type is on screen, so the input panel must take
                            // its place.
                            bNewControl = true;

                        }
                        else
                        {
                            // 表示されているパネルのコントロールのIDで判断
                            if (!(oObject).Equals(ML_SORT.Manager.Window.DataPanel.DataContext))
                            {
                                // Same panel type but bound to another object, so the panel is
                                // rebound to this one.
                                bNewControl = true;
                            }
                        }

                        // 画面変更が必要であれば
                        if (bNewControl)
                        {
                            // パネルが作成されていない場合は作成
                            if (m_oInputPanel == null)
                            {
                                // First use creates the panel already bound to this object and
                                // sets its help id. Later selections of input objects only change
                                // its DataContext.
                                m_oInputPanel = new CMIS.UI.DataPanels.Input.Panel(oObject as CMI.Data.Input);
                                m_oInputPanel.HelpId = "MLSort_DataPanels_Input_InputItem";
                            }
                            else
                            {
                                m_oInputPanel.DataContext = oObject;
                            }

                            // 指定表示
                            ML_SORT.Manager.Window.DataPanel = m_oInputPanel;
                            // Called after the window slot holds the input panel, so it acts on
                            // the panel just placed.
                            ML_SORT.Manager.Window.DataPanel.ShowDescription();
                        }
                        break;
                    // Text objects get their own panel, which is checked, created and reused the
                    // same way as the input panel.
                    case CMIS.EnumInputObjectType.Text:
                        // 現在表示されているパネル判断
                        if (!(ML_SORT.Manager.Window.DataPanel is CMIS.UI.DataPanels.Text.Panel))
                        {
                            bNewControl = true;

                        }
                        else
                        {
                            // 表示されているパネルのコントロールのIDで判断
                            if (!(oObject).Equals(ML_SORT.Manager.Window.DataPanel.DataContext))
                            {
                                bNewControl = true;
                            }
                        }

                        // 画面変更が必要であれば
                        if (bNewControl)
                        {
                            // パネルが作成されていない場合は作成
                            if (m_oTextPanel == null)
                            {
                                // First use binds the new text panel to the object and sets its
                                // help id. Later calls rebind it.
                                m_oTextPanel = new CMIS.UI.DataPanels.Text.Panel(oObject as CMI.Data.Text);
                                m_oTextPanel.HelpId = "MLSort_DataPanels_Input_Text";
                            }
                            else
                            {
                                m_oTextPanel.DataContext = oObject;
                            }

                            // 指定表示
                            ML_SORT.Manager.Window.DataPanel = m_oTextPanel;

                            ML_SORT.Manager.Window.DataPanel.ShowDescription();
                        }

                        break;
                    // Image objects get their own panel, which is checked and reused the same way.
                    case CMIS.EnumInputObjectType.Image:
                        // 現在表示されているパネル判断
                        if (!(ML_SORT.Manager.Window.DataPanel is CMIS.UI.DataPanels.Image.Panel))
                        {
                            bNewControl = true;

                        }
                        else
                        {
                            // 表示されているパネルのコントロールのIDで判断
                            if (!(oObject).Equals(ML_SORT.Manager.Window.DataPanel.DataContext))
                            {
                                bNewControl = true;
                            }
                        }

                        // 画面変更が必要であれば
                        if (bNewControl)
                        {
                            // パネルが作成されていない場合は作成
                            if (m_oImagePanel == null)
                            {
                                // First use binds the new image panel to the object and sets its
                                // help id. Later calls rebind it.
                                m_oImagePanel = new CMIS.UI.DataPanels.Image.Panel(oObject as CMI.Data.Image);
                                m_oImagePanel.HelpId = "MLSort_DataPanels_Input_Image";
                            }
                            else
                            {
                                m_oImagePanel.DataContext = oObject;
                            }

                            // 指定表示
                            ML_SORT.Manager.Window.DataPanel = m_oImagePanel;

                            ML_SORT.Manager.Window.DataPanel.ShowDescription();
                        }
                        break;
                    // Button objects get their own panel, which is checked and reused the same
                    // way.
                    case CMIS.EnumInputObjectType.Button:

                        // 現在表示されているパネル判断
                        if (!(ML_SORT.Manager.Window.DataPanel is CMIS.UI.DataPanels.Button.Panel))
                        {
                            bNewControl = true;

                        }
                        else
                        {
                            // 表示されているパネルのコントロールのIDで判断
                            if (!(oObject).Equals(ML_SORT.Manager.Window.DataPanel.DataContext))
                            {
                                bNewControl = true;
                            }
                        }

                        // 画面変更が必要であれば
                        if (bNewControl)
                        {
                            // パネルが作成されていない場合は作成
                            if (m_oButtonPanel == null)
                            {
                                m_oButtonPanel = new CMIS.UI.DataPanels.Button.Panel(oObject as CMI.Data.Button);
                                m_oButtonPanel.HelpId = "MLSort_DataPanels_Input_Button";
                            }
                            else
                            {
                                // The button panel is rebound with the object cast to Button,
                                // whereas the other kinds assign the object as given.
                                m_oButtonPanel.DataContext = (oObject as CMI.Data.Button);
                            }

                            // 指定表示
                            ML_SORT.Manager.Window.DataPanel = m_oButtonPanel;
                            ML_SORT.Manager.Window.DataPanel.ShowDescription();
                        }
                        break;
                    // Line objects get their own panel, which is checked and reused the same way.
                    case CMIS.EnumInputObjectType.Line:
                        // 現在表示されているパネル判断
                        if (!(ML_SORT.Manager.Window.DataPanel is CMIS.UI.DataPanels.Line.Panel))
                        {
                            bNewControl = true;

                        }
                        else
                        {
                            // 表示されているパネルのコントロールのIDで判断
                            if (!(oObject).Equals(ML_SORT.Manager.Window.DataPanel.DataContext))
                            {
                                bNewControl = true;
                            }
                        }

                        // 画面変更が必要であれば
                        if (bNewControl)
                        {
                            // パネルが作成されていない場合は作成
                            if (m_oLinePanel == null)
                            {
                                m_oLinePanel = new CMIS.UI.DataPanels.Line.Panel(oObject as CMI.Data.Line);
                                m_oLinePanel.HelpId = "MLSort_DataPanels_Input_Line";
                            }
                            else
                            {
                                m_oLinePanel.DataContext = oObject;
                            }

                            // 指定表示
                            ML_SORT.Manager.Window.DataPanel = m_oLinePanel;
                            ML_SORT.Manager.Window.DataPanel.ShowDescription();
                        }
                        break;
                    // Triangles, rectangles and circles all use Shape.Panel, so the type test
                    // passes whenever any shape panel is showing, and the DataContext comparison
                    // then decides. For example, with the rectangle panel showing a rectangle,
                    // choosing a circle fails Equals, sets bNewControl, and the circle's own
                    // instance replaces the rectangle panel.
                    case CMIS.EnumInputObjectType.Triangle:
                        // 現在表示されているパネル判断
                        if (!(ML_SORT.Manager.Window.DataPanel is CMIS.UI.DataPanels.Shape.Panel))
                        {
                            bNewControl = true;

                        }
                        else
                        {
                            // 表示されているパネルのコントロールのIDで判断
                            if (!(oObject).Equals(ML_SORT.Manager.Window.DataPanel.DataContext))
                            {
                                bNewControl = true;
                            }
                        }

                        // 画面変更が必要であれば
                        if (bNewControl)
                        {
                            // パネルが作成されていない場合は作成
                            if (m_oShapeTrianglePanel == null)
                            {
                                // All three shape panels get the same AutoShape help id, although
                                // each kind keeps a separate panel instance.
                                m_oShapeTrianglePanel = new CMIS.UI.DataPanels.Shape.Panel(oObject as CMI.Data.Triangle);
                                m_oShapeTrianglePanel.HelpId = "MLSort_DataPanels_Input_AutoShape";
                            }
                            else
                            {
                                m_oShapeTrianglePanel.DataContext = oObject;
                            }

                            // 指定表示
                            ML_SORT.Manager.Window.DataPanel = m_oShapeTrianglePanel;
                            ML_SORT.Manager.Window.DataPanel.ShowDescription();
                        }
                        break;
                    // Rectangles are handled like triangles, but use the m_oShapePanel instance.
                    case CMIS.EnumInputObjectType.Rectangle:
                        // 現在表示されているパネル判断
                        if (!(ML_SORT.Manager.Window.DataPanel is CMIS.UI.DataPanels.Shape.Panel))
                        {
                            bNewControl = true;

                        }
                        else
                        {
                            // 表示されているパネルのコントロールのIDで判断
                            if (!(oObject).Equals(ML_SORT.Manager.Window.DataPanel.DataContext))
                            {
                                bNewControl = true;
                            }
                        }

                        // 画面変更が必要であれば
                        if (bNewControl)
                        {
                            // パネルが作成されていない場合は作成
                            if (m_oShapePanel == null)
                            {
                                m_oShapePanel = new CMIS.UI.DataPanels.Shape.Panel(oObject as CMI.Data.Rectangle);
                                m_oShapePanel.HelpId = "MLSort_DataPanels_Input_AutoShape";
                            }
                            else
                            {
                                m_oShapePanel.DataContext = oObject;
                            }

                            // 指定表示
                            ML_SORT.Manager.Window.DataPanel = m_oShapePanel;
                            ML_SORT.Manager.Window.DataPanel.ShowDescription();
                        }
                        break;
                    // Circles are handled like triangles, but use the m_oShapeCirclePanel
                    // instance.
                    case CMIS.EnumInputObjectType.Circle:
                        // 現在表示されているパネル判断
                        if (!(ML_SORT.Manager.Window.DataPanel is CMIS.UI.DataPanels.Shape.Panel))
                        {
                            bNewControl = true;

                        }
                        else
                        {
                            // 表示されているパネルのコントロールのIDで判断
                            if (!(oObject).Equals(ML_SORT.Manager.Window.DataPanel.DataContext))
                            {
                                bNewControl = true;
                            }
                        }

                        // 画面変更が必要であれば
                        if (bNewControl)
                        {
                            // パネルが作成されていない場合は作成
                            if (m_oShapeCirclePanel == null)
                            {
                                m_oShapeCirclePanel = new CMIS.UI.DataPanels.Shape.Panel(oObject as CMI.Data.Circle);
                                m_oShapeCirclePanel.HelpId = "MLSort_DataPanels_Input_AutoShape";
                            }
                            else
                            {
                                m_oShapeCirclePanel.DataContext = oObject;
                            }

                            // 指定表示
                            ML_SORT.Manager.Window.DataPanel = m_oShapeCirclePanel;
                            ML_SORT.Manager.Window.DataPanel.ShowDescription();
                        }
                        break;

                    // Other object kinds leave the current panel untouched, but focus is still
                    // moved below if it was requested.
                    default:
                        break;
                }
            }

            // Focus設定
            if (bSetFocus)
            {
                // Reached only for non-null objects, and it runs whether or not the panel changed.
                ML_SORT.Manager.Window.SetFocusDataPanel();
            }

        }


        /// <summary>
        /// DeActiveRibbon
        /// </summary>
        public void DeActiveRibbon()
        {
        }

        /// <summary>
        /// 入力リボンのアクティブ変更を通知する
        /// </summary>
        /// <param name="oActiveViewModel">アクティブなViewModel</param>
        public void ActiveChangedInputRibbon(object oActiveViewModel)
        {
            // Notification of the active ribbon view model is handled by the window part; nothing
            // is stored here.
            ML_SORT.Manager.Window.ActiveChangedInputRibbon(oActiveViewModel);
        }

        /// <summary>
        /// SendTo処理可否設定
        /// </summary>
        public override void UpdateCanSendTo()
        {
            // Goes through InputView, so it depends on Initialize having created the layout view.
            InputView.ViewModel.UpdateCanSendTo();
        }

        /// <summary>
        /// 作業ウィンドウサイズ取得
        /// </summary>
        /// <returns></returns>
        public override Size GetWorkWindowSize()
        {
            // Size comes from the window part, not from the input view.
            return ML_SORT.Manager.Window.GetWorkWindowSize();
        }

        /// <summary>
        /// Undo初期値設定
        /// </summary>
        /// <param name="eType"></param>
        /// <param name="InputObjects"></param>
        /// <param name="oUndo"></param>
        public void CreateSortUndoInfos(CMSORT.EnumObjectEditType eType, List<CMID.Input> InputObjects, CM.UndoRedo.Data.BufferItem oUndo)
        {
            // Any exception goes to HandleException with true, whereas the file and undo/redo
            // handlers below pass false.
            try
            {
                // 操作名称
                CMISM.UndoObject oUndoObject =
                    CMISM.UndoObject.Begin(GetBaseString("UndoOperation.RemoveObject"));

                // The operation name is always the remove-object text, and only the Remove edit
                // type is handled. Any other value of eType records nothing and leaves oUndo
                // unchanged.
                switch (eType)
                {
                    case CMSORT.EnumObjectEditType.Remove:
                        // オブジェクトの取得
                        foreach (CMID.InputObject oInputObject in InputObjects)
                        {
                            // Each listed input becomes one Remove record in oUndoObject.
                            oUndoObject.Add(CMI.ManagerBase.EnumObjectEditType.Remove, oInputObject);
                        }

                        // An empty list produces no records, so oUndo gains no entry under this
                        // manager's TypeName. Otherwise the records, selection, input-order and
                        // z-order data and canvas size go in as one buffer item. True is passed
                        // where the undo handler passes IsInputActive.
                        if (oUndoObject.UndoObjectInfos.Count > 0)
                        {
                            // Undo登録
                            oUndo.SetBufferItems(this.TypeName,
                                CMI.ManagerBase.MyUndoRedoItem.CreateBufferItem(oUndoObject.UndoObjectInfos, true,
                                    oUndoObject.UndoSelectedInfos, oUndoObject.UndoInputOrderInfos, oUndoObject.UndoZOrderInfos,
                                    oUndoObject.CanvasWidth, oUndoObject.CanvasHeight));
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                HandleException(ex, true);
            }
        }

        /// <summary>
        /// ボタン操作設定ボタンを開くに変更
        /// </summary>
        public void ChangeButtonOperationToOpen()
        {
            // 画像オブジェクト取得
            CMID.ArrayOfInputObject arrInputObject = GetInputObjects();
            // With no input objects there is nothing to change, so the call returns quietly.
            if (arrInputObject == null)
            {
                return;
            }

            // ボタン操作設定ボタンを開くに変更
            CMI.Library.ChangeButtonOperationToOpen(arrInputObject);
        }
        #endregion

        #region プロテクトメソッド

        /// <summary>
        /// Undo/Redo用のバッファを作成します
        /// </summary>
        ///<param name="sFunctionName">機能名</param>
        /// <param name="sOperation">編集操作</param>
        protected override CM.UndoRedo.Data.BufferItem CreateBufferItem(string sFunctionName, string sOperation)
        {
            // Buffers are created by the edit part, so entries from this screen use that part's
            // buffer format and naming.
            return ML_SORT.Manager.Edit.CreateBufferItem(sFunctionName, sOperation);
        }

        /// <summary>
        /// Undo/Redo用のバッファを登録します
        /// </summary>
        /// <param name="oBufferItem">バッファ</param>
        protected override void RegisterUndoBufferItem(CM.UndoRedo.Data.BufferItem oBufferItem)
        {
            // Registration is handed to the edit part, which owns the undo history that later
            // raises the Undo and Redo events handled below.
            ML_SORT.Manager.Edit.RegisterUndoBufferItem(oBufferItem);
        }

        #endregion

        #region プライベートメソッド

        /// <summary>
        /// ファイル作成された時に発生するイベントハンドラです
        /// </summary>
        /// <param name="eFileType">ファイル種別</param>
        /// <param name="oMLFile">オープンしたファイル</param>
        private void File_Created(EnumFileType eFileType, CM.File.Data.MLFile oMLFile)
        {
            // Exceptions are caught and passed to HandleException with false, so a failure here
            // does not propagate out of the file part's Created event.
            try
            {
                // Sort files bind the new file's settings to the input view. Any other type
                // clears both views, then returns.
                switch (eFileType)
                {
                    case EnumFileType.Sort:
                        break;

                    default:
                        this.InputViewBase.DisplaySettings = null;
                        this.InputViewBase.InputObjects = null;
                        TELRIVIA.MLV5.MLSort.Sort.UI.View.SortItemView.Instance.InputObjects = null;
                        return;
                }

                // The input view is given the settings and objects before the print quantity
                // object is added.
                this.InputViewBase.DisplaySettings = this.InputSettings.DisplaySettings;
                this.InputViewBase.InputObjects = this.InputSettings.InputObjects;

                // Only a newly created sort file gets the print quantity object added.
                if (eFileType == EnumFileType.Sort)
                {
                    // 印字数量オブジェクト存在チェック
                    string sPrintQuantitiesName = GetBaseString("ItemName.PrintNumber");
                    // The object's name is looked up under the base resource key
                    // ItemName.PrintNumber and passed to the collection.
                    this.InputSettings.InputObjects.AddPrintQuantityObject(sPrintQuantitiesName);
                }

                // The sort item view is bound last, after the print quantity object has been
                // added.
                TELRIVIA.MLV5.MLSort.Sort.UI.View.SortItemView.Instance.InputObjects = this.InputSettings.InputObjects;
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
        }

        /// <summary>
        /// ファイルオープンされたときのイベントハンドラです
        /// </summary>
        /// <param name="sFilePath">ファイルパス</param>
        /// <param name="eFileType">ファイル種別</param>
        /// <param name="oMLFile">オープンしたファイル</param>
        private void File_Opened(string sFilePath, EnumFileType eFileType, CM.File.Data.MLFile oMLFile)
        {
            try
            {
                // Mirrors File_Created, except that an opened sort file is bound as loaded, with
                // no print quantity object added.
                switch (eFileType)
                {
                    case EnumFileType.Sort:
                        break;

                    default:
                        // 入力画面オブジェクトをリセット
                        this.InputViewBase.DisplaySettings = null;
                        this.InputViewBase.InputObjects = null;
                        TELRIVIA.MLV5.MLSort.Sort.UI.View.SortItemView.Instance.InputObjects = null;
                        return;
                }

                // Binds the input view to the settings held by InputSettings, as File_Created
                // does.
                this.InputViewBase.DisplaySettings = this.InputSettings.DisplaySettings;
                this.InputViewBase.InputObjects = this.InputSettings.InputObjects;

                TELRIVIA.MLV5.MLSort.Sort.UI.View.SortItemView.Instance.InputObjects = this.InputSettings.InputObjects;
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
        }

        /// <summary>
        /// ファイルクローズされたときのイベントハンドラです
        /// </summary>
        /// <param name="oMLFile">クローズされたファイル(OnFileClosed発生直後はnull)</param>
        private void File_Closed(CM.File.Data.MLFile oMLFile)
        {
            // oMLFile may be null, as the parameter note says, and it is never read here.
            // Exceptions go to HandleException with false.
            try
            {
                // On close, all view bindings are dropped whatever the file type.
                this.InputViewBase.DisplaySettings = null;
                this.InputViewBase.InputObjects = null;
                TELRIVIA.MLV5.MLSort.Sort.UI.View.SortItemView.Instance.InputObjects = null;
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
        }

        /// <summary>
        /// 元に戻すが実行された時に発生するイベントハンドラです
        /// </summary>
        /// <param name="oUndoItem">Undoバッファ</param>
        /// <param name="oRedoItem">Redoバッファ</param>
        /// <param name="nUndoLoop">Undo繰り返し数</param>
        /// <param name="nUndoCount">元に戻す操作回数</param>
        private void UndoRedo_Undo(CM.UndoRedo.Data.BufferItem oUndoItem, CM.UndoRedo.Data.BufferItem oRedoItem, int nUndoLoop, int nUndoCount)
        {
            // Exceptions go to HandleException with false. If one is thrown partway through the
            // loop, the finishing block is skipped and m_bUpdateDataWindow and
            // m_oEditObjectLastItem keep their values.
            try
            {
                // Overwritten for every item, so after the loop it holds the flag of the last item
                // this manager owns in the buffer. With no such items it stays false.
                bool bActive = false;
                // Only items registered under this manager's TypeName are replayed.
                foreach (CMI.ManagerBase.MyUndoRedoItem oSetItem in oUndoItem.GetFunctionItems(this.TypeName))
                {
                    bActive = oSetItem.IsInputActive;

                    // For each settings kind, the current value is written into the redo buffer
                    // first, and then a Clone of the buffered value replaces it. Redo can
                    // therefore restore exactly what this undo discards.
                    if (oSetItem.Type == CMI.ManagerBase.EnumBufferType.PrintOperationSettings)
                    {
                        if (oSetItem.Data is CMID.PrintOperationSettings)
                        {
                            oRedoItem.SetBufferItems(this.TypeName,
                                CMI.ManagerBase.MyUndoRedoItem.CreateBufferItem(this.InputSettings.PrintOperationSettings, IsInputActive));

                            CMID.PrintOperationSettings oPrintOperationSettings =
                                (CMID.PrintOperationSettings)((CMID.PrintOperationSettings)oSetItem.Data).Clone();

                            this.InputSettings.PrintOperationSettings = oPrintOperationSettings;
                        }
                    }
                    else if (oSetItem.Type == CMI.ManagerBase.EnumBufferType.ExternalFileSettings)
                    {
                        // External file settings are swapped the same way as print operation
                        // settings.
                        if (oSetItem.Data is CMID.ExternalFileSettings)
                        {
                            oRedoItem.SetBufferItems(this.TypeName,
                                CMI.ManagerBase.MyUndoRedoItem.CreateBufferItem(this.InputSettings.ExternalFileSettings, IsInputActive));

                            CMID.ExternalFileSettings oExternalFileSettings =
                                (CMID.ExternalFileSettings)((CMID.ExternalFileSettings)oSetItem.Data).Clone();

                            this.InputSettings.ExternalFileSettings = oExternalFileSettings;
                        }
                    }
                    else if (oSetItem.Type == CMI.ManagerBase.EnumBufferType.OdbcSettings)
                    {
                        // ODBC settings are swapped the same way, even though CanSetOdbc reports
                        // false.
                        if (oSetItem.Data is CMID.OdbcSettings)
                        {
                            oRedoItem.SetBufferItems(this.TypeName,
                                CMI.ManagerBase.MyUndoRedoItem.CreateBufferItem(this.InputSettings.OdbcSettings, IsInputActive));

                            CMID.OdbcSettings oOdbcSettings =
                                (CMID.OdbcSettings)((CMID.OdbcSettings)oSetItem.Data).Clone();

                            this.InputSettings.OdbcSettings = oOdbcSettings;
                        }

                    }
                    else if (oSetItem.Type == CMI.ManagerBase.EnumBufferType.DisplaySettings)
                    {
                        // データボックス表示更新要求
                        m_bUpdateDataWindow = true;

                        // The update flag is raised before the type test, so it stays set even if
                        // the data is not DisplaySettings. It only asks the finishing step to
                        // announce the selection again.
                        if (oSetItem.Data is CMID.DisplaySettings)
                        {
                            oRedoItem.SetBufferItems(this.TypeName,
                                CMI.ManagerBase.MyUndoRedoItem.CreateBufferItem(this.InputSettings.DisplaySettings, IsInputActive));

                            CMID.DisplaySettings oDisplaySettings =
                                (CMID.DisplaySettings)((CMID.DisplaySettings)oSetItem.Data).Clone();

                            this.InputSettings.DisplaySettings = oDisplaySettings;

                            // The view is rebound because InputSettings now holds a different
                            // DisplaySettings instance from the one the view had.
                            if (InputViewBase != null)
                            {
                                this.InputViewBase.DisplaySettings = this.InputSettings.DisplaySettings;
                            }
                        }
                    }
                    else if (oSetItem.Type == CMI.ManagerBase.EnumBufferType.AllObject)
                    {
                        // データボックス表示更新要求
                        m_bUpdateDataWindow = true;

                        // The whole object list is swapped. The current list goes into the redo
                        // buffer, and a clone of the buffered list becomes
                        // InputSettings.InputObjects.
                        if (oSetItem.Data is CMID.ArrayOfInputObject)
                        {
                            this.CreateUndoSelectedInfos();
                            this.CreateUndoInputOrderInfos();

                            oRedoItem.SetBufferItems(this.TypeName,
                                CMI.ManagerBase.MyUndoRedoItem.CreateBufferItem(this.InputSettings.InputObjects, IsInputActive));

                            CMID.ArrayOfInputObject arrInputObjects =
                                (CMID.ArrayOfInputObject)((CMID.ArrayOfInputObject)oSetItem.Data).Clone();

                            this.InputSettings.InputObjects = arrInputObjects;

                            // 入力オブジェクト更新
                            if (InputViewBase != null)
                            {
                                // Rebinds the view to the newly installed list when the view
                                // exists.
                                this.InputViewBase.InputObjects = this.InputSettings.InputObjects;
                            }
                        }

                    }
                    else if (oSetItem.Type == CMI.ManagerBase.EnumBufferType.EditObject)
                    {
                        // データボックス表示更新要求
                        m_bUpdateDataWindow = true;

                        // データがオブジェクトの場合
                        if (oSetItem.Data is CMI.ManagerBase.ArrayOfUndoObjectInfo)
                        {
                            // 終了データで復元して、そのとき選択してたコントロールの情報
                            m_oEditObjectLastItem = oSetItem;

                            // 更新前状態を取得
                            List<CMI.ManagerBase.UndoSelectedInfo> UndoSelectedInfos = this.CreateUndoSelectedInfos();
                            // Selection, input order and z-order are captured before any object is
                            // touched. The redo record therefore restores the screen as it looked
                            // before this undo.
                            SortedList<string, int> UndoInputOrderInfos = this.CreateUndoInputOrderInfos();
                            SortedList<string, int> UndoZOrderInfos = this.CreateUndoZOrderInfos();

                            // 変更前オブジェクトリスト
                            CMI.ManagerBase.ArrayOfUndoObjectInfo undoObject =
                                (CMI.ManagerBase.ArrayOfUndoObjectInfo)oSetItem.Data;

                            // 変更前情報を保管
                            CMI.ManagerBase.ArrayOfUndoObjectInfo arrUndoObjectInfos = new CMI.ManagerBase.ArrayOfUndoObjectInfo();

                            // 変更前キャンバス情報
                            double dCanvasWidth = this.InputSettings.DisplaySettings.CanvasW;
                            // Canvas size is recorded before the undo as well. Redo's finishing
                            // step writes these values back into DisplaySettings.
                            double dCanvasHeight = this.InputSettings.DisplaySettings.CanvasH;

                            // 逆順にして行う追加は登録・削除は削除
                            for (int i = undoObject.Count - 1; i >= 0; i--)
                            {
                                // Records are walked from last to first, and each result is
                                // appended to arrUndoObjectInfos, so the redo list comes out
                                // reversed. Redo walks it backward again and so replays in the
                                // original order. For records A, B, C, undo handles C, B, A and
                                // stores [C', B', A']; redo then handles A', B', C'.
                                CMI.ManagerBase.UndoObjectInfo oUndoObjectInfo = undoObject[i];

                                // Undoing an add removes the object carrying the stored ObjectID.
                                // Its current state and position are saved as an Add record, so
                                // redo can insert it again at that index.
                                if (oUndoObjectInfo.Type == CMI.ManagerBase.EnumObjectEditType.Add)
                                {
                                    // 更新前オブジェクト
                                    CMID.InputObject oAfterObject = (CMID.InputObject)oUndoObjectInfo.InputObject.Clone();
                                    CMID.InputObject oBeforeObject = InputSettings.InputObjects.GetObject(oAfterObject.ObjectID);
                                    // The object is found by ObjectID, and its position is taken
                                    // from the live list rather than from the record. Only a
                                    // non-negative position is acted on, so a record whose object
                                    // is not found is skipped and leaves no redo entry.
                                    int nIndex = InputSettings.InputObjects.IndexOf(oBeforeObject);

                                    // コントロールが存在した時
                                    if (nIndex >= 0)
                                    {
                                        // Redo情報を保管
                                        arrUndoObjectInfos.Add(CMI.ManagerBase.UndoObjectInfo.Create(CMI.ManagerBase.EnumObjectEditType.Add,
                                            nIndex, InputSettings.InputObjects[nIndex]));

                                        //入力オブジェクトの場合、新規データを削除する。
                                        InputSettings.InputObjects.RemoveAt(nIndex);
                                    }
                                }
                                else if (oUndoObjectInfo.Type == CMI.ManagerBase.EnumObjectEditType.Edit)
                                {
                                    // 更新前オブジェクト
                                    CMID.InputObject oAfterObject = (CMID.InputObject)oUndoObjectInfo.InputObject.Clone();
                                    // Undoing an edit locates the live object by ObjectID in the
                                    // same way.
                                    CMID.InputObject oBeforeObject = InputSettings.InputObjects.GetObject(oAfterObject.ObjectID);
                                    int nIndex = InputSettings.InputObjects.IndexOf(oBeforeObject);

                                    // コントロールが存在した時
                                    if (nIndex >= 0)
                                    {
                                        // Redo情報を保管
                                        arrUndoObjectInfos.Add(CMI.ManagerBase.UndoObjectInfo.Create(CMI.ManagerBase.EnumObjectEditType.Edit,
                                            nIndex, InputSettings.InputObjects[nIndex]));

                                        // A clone of the stored object takes the live object's
                                        // slot. The live object, as it stood, was saved just above
                                        // as the Edit record for redo.
                                        InputSettings.InputObjects[nIndex] = oAfterObject;
                                    }
                                }
                                else if (oUndoObjectInfo.Type == CMI.ManagerBase.EnumObjectEditType.Remove)
                                {
                                    CMID.InputObject oAfterObject = (CMID.InputObject)oUndoObjectInfo.InputObject.Clone();

                                    // インデックス取得
                                    int nIndex = oUndoObjectInfo.Index;

                                    // 追加データが0件もしくは追加Indexが格納数以上時の場合調整
                                    if (InputSettings.InputObjects.Count == 0)
                                    {
                                        // An empty list takes the object at position 0, whatever
                                        // index was recorded.
                                        nIndex = 0;
                                    }
                                    else if (InputSettings.InputObjects.Count <= oUndoObjectInfo.Index)
                                    {
                                        // An index at or past the end becomes an append. For
                                        // example, a recorded Index of 4 with 4 objects inserts at
                                        // 4.
                                        nIndex = InputSettings.InputObjects.Count;
                                    }

                                    // オブジェクト登録
                                    InputSettings.InputObjects.Insert(nIndex, oAfterObject);

                                    // Redo情報を保管
                                    arrUndoObjectInfos.Add(CMI.ManagerBase.UndoObjectInfo.Create(CMI.ManagerBase.EnumObjectEditType.Remove,
                                        nIndex, InputSettings.InputObjects[nIndex]));

                                }
                            } //for

                            // Redo情報登録
                            oRedoItem.SetBufferItems(this.TypeName,
                                CMI.ManagerBase.MyUndoRedoItem.CreateBufferItem(arrUndoObjectInfos, IsInputActive,
                                        UndoSelectedInfos, UndoInputOrderInfos, UndoZOrderInfos, dCanvasWidth, dCanvasHeight));

                        } // if

                    }

                } //foreach

                // Undo処理完了
                if (nUndoLoop == nUndoCount)
                {
                    // The finishing step runs once, on the call whose loop counter equals the
                    // total count. A multi-step undo therefore refreshes the view, selection and
                    // orders only after its last step. By then m_oEditObjectLastItem holds the
                    // last EditObject item seen across those calls, and the selection and orders
                    // stored with it are applied.
                    if (m_oEditObjectLastItem != null)
                    {
                        // 入力オブジェクト更新
                        if (InputViewBase != null)
                        {
                            // The view is rebound to the list that the replayed records changed.
                            this.InputViewBase.InputObjects = this.InputSettings.InputObjects;
                        }

                        // 選択情報を更新
                        if (m_oEditObjectLastItem.UndoSelectedInfos != null)
                        {
                            // SelectedContorls receives the selection stored with that buffer
                            // item.
                            SelectedContorls(m_oEditObjectLastItem.UndoSelectedInfos);
                        }

                        // 入力順情報を更新
                        if (m_oEditObjectLastItem.UndoInputOrderInfos != null)
                        {
                            // Input order and then z-order are reapplied from the same item, each
                            // only when it was stored.
                            this.SetInputOrder(m_oEditObjectLastItem.UndoInputOrderInfos);
                        }

                        // Z順序情報を更新
                        if (m_oEditObjectLastItem.UndoZOrderInfos != null)
                        {
                            this.SetZOrder(m_oEditObjectLastItem.UndoZOrderInfos);
                        }
                    }

                    // If the last replayed item was recorded while the input screen was active,
                    // and another work window is now in front, the input screen is requested back.
                    if (bActive && ML_SORT.Manager.Window.ActiveWorkWindow != ML_SORT.Windows.EnumWorkWindow.Input)
                    {
                        ML_SORT.Manager.Window.ActiveWorkWindowChangeRequest(ML_SORT.Windows.EnumWorkWindow.Input, true);
                    }

                    // The selection change is announced only when the input screen is active and a
                    // replayed item touched display settings, the object list or individual
                    // objects.
                    if (ML_SORT.Manager.Window.ActiveWorkWindow == ML_SORT.Windows.EnumWorkWindow.Input && m_bUpdateDataWindow)
                    {
                        NotifySelectedObjectChaneged();
                    }

                    // The sort item view is refreshed only when the running application type is
                    // MLSort.
                    if (TELRIVIA.MLV5.MLSort.Manager.App.ApplicationType == CM.App.EnumApplicationType.MLSort)
                    {
                        TELRIVIA.MLV5.MLSort.Sort.UI.View.SortItemView.Instance.Refresh();
                    }
                    // Both shared fields are reset here, so the next run starts clean. Between the
                    // intermediate calls of one multi-step run they stay set.
                    m_bUpdateDataWindow = false;
                    m_oEditObjectLastItem = null;
                }
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
        }

        /// <summary>
        /// やり直すが実行された時に発生するイベントハンドラです
        /// </summary>
        /// <param name="oBufferItem">Redoバッファ</param>
        /// <param name="nRedoLoop">Redo繰り返し数</param>
        /// <param name="nRedoCount">やり直す操作回数</param>
        private void UndoRedo_Redo(CM.UndoRedo.Data.BufferItem oBufferItem, int nRedoLoop, int nRedoCount)
        {
            try
            {
                // As in undo, ends up holding the input-active flag of the last item, or false
                // when there are none.
                bool bActive = false;
                foreach (CMI.ManagerBase.MyUndoRedoItem oSetItem in oBufferItem.GetFunctionItems(this.TypeName))
                {

                    bActive = oSetItem.IsInputActive;

                    // Redo installs a clone of each buffered settings value and writes nothing
                    // into another buffer.
                    if (oSetItem.Type == CMI.ManagerBase.EnumBufferType.PrintOperationSettings)
                    {
                        if (oSetItem.Data is CMID.PrintOperationSettings)
                        {
                            CMID.PrintOperationSettings oPrintOperationSettings =
                                (CMID.PrintOperationSettings)((CMID.PrintOperationSettings)oSetItem.Data).Clone();

                            this.InputSettings.PrintOperationSettings = oPrintOperationSettings;
                        }
                    }
                    else if (oSetItem.Type == CMI.ManagerBase.EnumBufferType.ExternalFileSettings)
                    {
                        if (oSetItem.Data is CMID.ExternalFileSettings)
                        {
                            CMID.ExternalFileSettings oExternalFileSettings =
                                                       (CMID.ExternalFileSettings)((CMID.ExternalFileSettings)oSetItem.Data).Clone();

                            this.InputSettings.ExternalFileSettings = oExternalFileSettings;
                        }
                    }
                    else if (oSetItem.Type == CMI.ManagerBase.EnumBufferType.OdbcSettings)
                    {
                        if (oSetItem.Data is CMID.OdbcSettings)
                        {
                            CMID.OdbcSettings oOdbcSettings =
                                 (CMID.OdbcSettings)((CMID.OdbcSettings)oSetItem.Data).Clone();

                            this.InputSettings.OdbcSettings = oOdbcSettings;
                        }
                    }
                    else if (oSetItem.Type == CMI.ManagerBase.EnumBufferType.DisplaySettings)
                    {
                        // データボックス表示更新要求
                        m_bUpdateDataWindow = true;

                        // The new display settings are installed and the view is rebound to them.
                        if (oSetItem.Data is CMID.DisplaySettings)
                        {
                            CMID.DisplaySettings oDisplaySettings =
                                (CMID.DisplaySettings)((CMID.DisplaySettings)oSetItem.Data).Clone();

                            this.InputSettings.DisplaySettings = oDisplaySettings;
                            this.InputViewBase.DisplaySettings = this.InputSettings.DisplaySettings;
                        }
                    }
                    else if (oSetItem.Type == CMI.ManagerBase.EnumBufferType.AllObject)
                    {
                        // データボックス表示更新要求
                        m_bUpdateDataWindow = true;

                        // The whole object list is replaced by a clone of the buffered list, and
                        // the view is rebound.
                        if (oSetItem.Data is CMID.ArrayOfInputObject)
                        {
                            CMID.ArrayOfInputObject arrInputObjects =
                                (CMID.ArrayOfInputObject)((CMID.ArrayOfInputObject)oSetItem.Data).Clone();

                            this.InputSettings.InputObjects = arrInputObjects;
                            this.InputViewBase.InputObjects = this.InputSettings.InputObjects;
                        }
                    }
                    else if (oSetItem.Type == CMI.ManagerBase.EnumBufferType.EditObject)
                    {
                        // データボックス表示更新要求
                        m_bUpdateDataWindow = true;

                        // データがオブジェクトの場合
                        if (oSetItem.Data is CMI.ManagerBase.ArrayOfUndoObjectInfo)
                        {
                            // 終了データで復元して、そのとき選択してたコントロールの情報
                            m_oEditObjectLastItem = oSetItem;

                            // 変更前オブジェクトリスト
                            CMI.ManagerBase.ArrayOfUndoObjectInfo undoObject =
                                (CMI.ManagerBase.ArrayOfUndoObjectInfo)oSetItem.Data;

                            // 逆順に行う 追加は登録・削除は削除
                            for (int i = undoObject.Count - 1; i >= 0; i--)
                            {
                                // Walks the redo list from last to first, which undoes the
                                // reversal made when undo stored it.
                                CMI.ManagerBase.UndoObjectInfo oUndoObjectInfo = undoObject[i];

                                // Redo of an add inserts a clone at the exact index that undo
                                // recorded when it removed the object.
                                if (oUndoObjectInfo.Type == CMI.ManagerBase.EnumObjectEditType.Add)
                                {
                                    CMID.InputObject oInputObject = (CMID.InputObject)oUndoObjectInfo.InputObject.Clone();

                                    // オブジェクト登録
                                    InputSettings.InputObjects.Insert(oUndoObjectInfo.Index, oInputObject);
                                }
                                else if (oUndoObjectInfo.Type == CMI.ManagerBase.EnumObjectEditType.Edit)
                                {
                                    // 更新前オブジェクト
                                    CMID.InputObject oAfterObject = (CMID.InputObject)oUndoObjectInfo.InputObject.Clone();
                                    // Redo of an edit finds the live object by ObjectID and, if
                                    // present, puts a clone of the buffered version in its slot.
                                    CMID.InputObject oBeforeObject = InputSettings.InputObjects.GetObject(oAfterObject.ObjectID);
                                    int nIndex = InputSettings.InputObjects.IndexOf(oBeforeObject);

                                    // コントロールが存在した時
                                    if (nIndex >= 0)
                                    {
                                        InputSettings.InputObjects[nIndex] = oAfterObject;
                                    }
                                }
                                else if (oUndoObjectInfo.Type == CMI.ManagerBase.EnumObjectEditType.Remove)
                                {
                                    // Redo of a remove deletes the live object carrying the stored
                                    // ObjectID.
                                    CMID.InputObject oAfterObject = (CMID.InputObject)oUndoObjectInfo.InputObject.Clone();
                                    CMID.InputObject oBeforeObject = InputSettings.InputObjects.GetObject(oAfterObject.ObjectID);

                                    //入力オブジェクトの場合、新規データを削除する。
                                    InputSettings.InputObjects.Remove(oBeforeObject);
                                }
                            } //for

                            // 入力オブジェクト更新
                            if (InputViewBase != null)
                            {
                                // The view is rebound after each EditObject item, and the
                                // finishing step rebinds it once more.
                                this.InputViewBase.InputObjects = this.InputSettings.InputObjects;
                            }

                        } // if

                    }

                } //foreach

                // Redo処理完了
                if (nRedoLoop == nRedoCount)
                {

                    if (m_oEditObjectLastItem != null)
                    {
                        // Only redo restores canvas width and height. They come from the last
                        // EditObject item, which the undo handler filled with the size from before
                        // its own changes.
                        this.InputSettings.DisplaySettings.CanvasW = m_oEditObjectLastItem.CanvasWidth;
                        this.InputSettings.DisplaySettings.CanvasH = m_oEditObjectLastItem.CanvasHeight;

                        // 入力オブジェクト更新
                        if (InputViewBase != null)
                        {
                            this.InputViewBase.InputObjects = this.InputSettings.InputObjects;
                        }

                        // 選択情報を更新
                        if (m_oEditObjectLastItem.UndoSelectedInfos != null)
                        {
                            // Selection, input order and z-order come from the same redo item, so
                            // they match the screen from before the undo.
                            SelectedContorls(m_oEditObjectLastItem.UndoSelectedInfos);
                        }

                        // 入力順情報を更新
                        if (m_oEditObjectLastItem.UndoInputOrderInfos != null)
                        {
                            this.SetInputOrder(m_oEditObjectLastItem.UndoInputOrderInfos);
                        }

                        // Z順序情報を更新
                        if (m_oEditObjectLastItem.UndoZOrderInfos != null)
                        {
                            this.SetZOrder(m_oEditObjectLastItem.UndoZOrderInfos);
                        }
                    }

                    // Brings the input screen forward when the last replayed item was recorded
                    // while it was active.
                    if (bActive && ML_SORT.Manager.Window.ActiveWorkWindow != ML_SORT.Windows.EnumWorkWindow.Input)
                    {
                        ML_SORT.Manager.Window.ActiveWorkWindowChangeRequest(ML_SORT.Windows.EnumWorkWindow.Input, true);
                    }

                    // The selection change is announced only when the input screen is in front and
                    // display settings or objects were replayed.
                    if (ML_SORT.Manager.Window.ActiveWorkWindow == ML_SORT.Windows.EnumWorkWindow.Input && m_bUpdateDataWindow)
                    {
                        NotifySelectedObjectChaneged();
                    }

                    // The sort item view is refreshed only when the running application type is
                    // MLSort.
                    if (TELRIVIA.MLV5.MLSort.Manager.App.ApplicationType == CM.App.EnumApplicationType.MLSort)
                    {
                        TELRIVIA.MLV5.MLSort.Sort.UI.View.SortItemView.Instance.Refresh();
                    }

                    // Shared fields are cleared only after the last step of the redo run.
                    m_bUpdateDataWindow = false;
                    m_oEditObjectLastItem = null;
                }
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
        }

        /// <summary>
        /// ソート画面エリアアイテム更新要求
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Manager_SortItemViewRequestUpdate(object sender, EventArgs e)
        {
            // Handles SortItemViewRequestUpdate, which InitializeEvents wires up. It refreshes the
            // shared sort item view without the application-type check that the undo and redo
            // handlers make.
            TELRIVIA.MLV5.MLSort.Sort.UI.View.SortItemView.Instance.Refresh();
        }
        #endregion
    }
}
