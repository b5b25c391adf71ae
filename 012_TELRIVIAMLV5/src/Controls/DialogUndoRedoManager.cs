/*
 * Connects one undo/redo history to the dialog window currently assigned, and lets controls reach
 * the undo/redo hooks of their own window. The constructor subscribes to the history's Undo and
 * Redo events. Each event is passed on to Dialog when that window implements IDialogUndoRedo.
 * Assigning Dialog empties the history, so entries recorded for one window are not replayed into
 * the next. The static helpers find the window that hosts a given element and call IsRun, Backup
 * or Commit on it. When there is no such window, or it lacks the interface, they do nothing, and
 * IsRun returns false.
 */
using System.Windows;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.UndoRedo.Data;
using TELRIVIA.MLV5.Common.UndoRedo;
using TELRIVIA.MLV5.Common.Design;

namespace TELRIVIA.MLV5.Controls
{
    public class DialogUndoRedoManager
    {
        #region インスタンス変数
        /// <summary>
        /// UndoRedo
        /// </summary>
        private TELRIVIA.MLV5.Common.UndoRedo.Manager m_oUndoRedoManager;

        /// <summary>
        /// ダイアログ
        /// </summary>
        private ThemedWindowBase m_oDialog;
        #endregion

        #region コンストラクタ
        public DialogUndoRedoManager()
        {
            // The history object is created once and kept for the manager's lifetime; the Dialog
            // setter changes only the target window and clears the buffer.
            m_oUndoRedoManager = new TELRIVIA.MLV5.Common.UndoRedo.Manager();
            m_oUndoRedoManager.Undo += this.UndoRedo_Undo;
            m_oUndoRedoManager.Redo += this.UndoRedo_Redo;
        }

        #endregion

        #region プロパティ
        /// <summary>
        /// UndoRedoオブジェクト
        /// </summary>
        public TELRIVIA.MLV5.Common.UndoRedo.Manager UndoRedo
        {
            get
            {
                return m_oUndoRedoManager;
            }
        }

        /// <summary>
        /// ウィンドウ
        /// </summary>
        public ThemedWindowBase Dialog
        {
            set
            {
                m_oDialog = value;
                m_oUndoRedoManager.ClearBuffer();
            }
            get
            {
                return m_oDialog;
            }
        }
        #endregion

        #region 公開メソッド
        public static bool IsRun(UIElement oUIElement)
        {
            // Window.GetWindow finds the window that contains the element. The as-cast yields null
            // when that window does not implement IDialogUndoRedo, so elements outside such a
            // dialog report false.
            IDialogUndoRedo oDialogUndoRedo = Window.GetWindow(oUIElement) as IDialogUndoRedo;
            if (oDialogUndoRedo != null)
            {
                return oDialogUndoRedo.IsRun();
            }
            return false;
        }

        public static void Backup(UIElement oUIElement)
        {
            // Elements outside an IDialogUndoRedo window are ignored, so callers can call this
            // without checking their host first.
            IDialogUndoRedo oDialogUndoRedo = Window.GetWindow(oUIElement) as IDialogUndoRedo;
            if (oDialogUndoRedo != null)
            {
                oDialogUndoRedo.Backup();
            }
        }

        public static void Commit(UIElement oUIElement)
        {
            IDialogUndoRedo oDialogUndoRedo = Window.GetWindow(oUIElement) as IDialogUndoRedo;
            if (oDialogUndoRedo != null)
            {
                oDialogUndoRedo.Commit();
            }
        }
        #endregion

        #region イベント ハンドラ
        /// <summary>
        /// UndoRedoが発生時の処理
        /// </summary>
        /// <param name="oUndoItem">差分情報（undo側）</param>
        /// <param name="oRedoItem">差分情報（redo側）</param>
        /// <param name="nUndoLoop">undoの実行回数</param>
        /// <param name="nUndoCount">領域内のundo残り数</param>
        private void UndoRedo_Undo(BufferItem oUndoItem, BufferItem oRedoItem, int nUndoLoop, int nUndoCount)
        {
            // Events that arrive before a dialog is assigned, or while the window lacks
            // IDialogUndoRedo, are dropped without error.
            if (Dialog != null)
            {
                IDialogUndoRedo oDialogUndoRedo = Dialog as IDialogUndoRedo;
                if (oDialogUndoRedo != null)
                {
                    // All four values pass through unchanged, so the dialog receives both sides of
                    // the difference along with the run count and the remaining count.
                    oDialogUndoRedo.Undo(oUndoItem, oRedoItem, nUndoLoop, nUndoCount);
                }
            }
        }

        /// <summary>
        /// RedoRedoが発生時の処理
        /// </summary>
        /// <param name="oBufferItem">差分情報</param>
        /// <param name="nRedoLoop">redoの実行回数</param>
        /// <param name="nRedoCount">領域内のredo残り数</param>
        private void UndoRedo_Redo(BufferItem oBufferItem, int nRedoLoop, int nRedoCount)
        {
            if (Dialog != null)
            {
                IDialogUndoRedo oDialogUndoRedo = Dialog as IDialogUndoRedo;
                if (oDialogUndoRedo != null)
                {
                    oDialogUndoRedo.Redo(oBufferItem, nRedoLoop, nRedoCount);
                }
            }
        }
        #endregion
    }
}
