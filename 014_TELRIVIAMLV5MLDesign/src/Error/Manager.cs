/*
 * Keeps the design layer's error items, taking new ones only while the base class allows it and
 * emptying the list when the file manager reports a file closed. Commands are enabled only while a
 * file is open. IsInitialized turns true only after the base Initialize succeeds, and the clearing
 * on close happens only once InitializeEvents has been called.
 */
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.Error.Data;
using TELRIVIA.MLV5.Common.App;

namespace TELRIVIA.MLV5.MLDesign.Error
{
	/// <summary>
	/// Desing
	/// エラー管理を操作するクラス
	/// </summary>
	public class Manager : TELRIVIA.MLV5.Common.Error.ManagerBase
	{
		#region ... Consutructor(s) ...

		/// <summary>
		/// コンストラクタです
		/// </summary>
		public Manager()
			: base()
		{
			// Stays false until Initialize succeeds in both the base class and here.
			IsInitialized = false;
		}

		#endregion
		#region ... Properties ...
		/// <summary>
		/// コマンドにより機能を実行できるかどうかを取得します
		/// </summary>
		public override bool IsCommandEnabled
		{
			get
			{
				if (TELRIVIA.MLV5.MLDesign.Manager.File.IsOpened == true)
				{
					return true;
				}

				return false;
			}
		}
		#endregion

		#region ... Methods ...
		/// <summary>
		/// 初期化を行います
		/// </summary>
		/// <param name="sError">エラー文字列</param>
		/// <returns>初期化をできたかどうかを表すbool値</returns>
		public override bool Initialize(out string sError)
		{
			if (base.Initialize(out sError) == false)
			{
				return false;
			}

			IsInitialized = true;
			return true;
		}

		/// <summary>
		/// エラー管理のイベント初期化を行います
		/// </summary>
		public void InitializeEvents()
		{
			// Each call adds another handler to File.Closed.
			TELRIVIA.MLV5.MLDesign.Manager.File.Closed += File_Closed;
		}

		/// <summary>
		/// レイアウト編集時のエラー情報をクリアします
		/// </summary>
		public void Clear()
		{
			m_oErrors.Clear();
		}

		/// <summary>
		/// エラー管理にエラー情報を追加します
		/// </summary>
		/// <param name="oItem">エラー項目</param>
		public override void Add(ErrorItem oItem)
		{
			// Items offered while AllowAddError is false are dropped without notice.
			if (AllowAddError == false)
			{
				return;
			}

			AddErrorItem(oItem);
		}

		private void AddErrorItem(ErrorItem oItem)
		{
			m_oErrors.Add(oItem);
		}
		#endregion

		#region ... EventHandlers ...

		/// <summary>
		/// ファイルクローズイベント監視
		/// </summary>
		private void File_Closed(MLFile oMLFile)
		{
			Clear();
		}

		#endregion
	}
}
