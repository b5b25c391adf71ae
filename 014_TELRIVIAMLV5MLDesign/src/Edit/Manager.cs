/*
 * Adds one flag, IsEditing, to the shared undo/redo manager so callers can mark layout editing as
 * in progress; per its remark, it affects morphing control, and nothing else is added.
 */
using System.Windows;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.Graphic.Data;
using TELRIVIA.MLV5.Common.UndoRedo;
using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.MLDesign.Edit
{
	/// <summary>
	/// 編集管理を操作するクラスです
	/// </summary>
	public class Manager : TELRIVIA.MLV5.Common.UndoRedo.Manager
	{
		#region ... Variables ...
		private bool m_bEditing;
		#endregion

		#region ... Properties ...

		/// <summary>
		/// レイアウト編集中かどうかを取得、設定します
		/// </summary>
		/// <remarks>影響するのは、モーフィングの制御です</remarks>
		public bool IsEditing
		{
			get
			{
				return m_bEditing;
			}
			set
			{
				m_bEditing = value;
			}
		}
		#endregion
	}
}
