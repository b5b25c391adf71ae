using System;
using System.Windows;
using System.Windows.Controls;

namespace TELRIVIA.MLV5.MLSort.Edit
{
    /// <summary>
    /// Undo/Redo機能の基軸となるクラスです。
    /// </summary>
    public class Manager : Common.UndoRedo.Manager
    {
        /// <summary>
        /// 編集中フラグを取得または設定します。
        /// </summary>
        public Boolean IsEditing { get => m_bEditing; set => m_bEditing = value; }
        /// <summary>
        /// 編集中フラグを表す値を保持します。
        /// </summary>
        private Boolean m_bEditing;
    }
}
