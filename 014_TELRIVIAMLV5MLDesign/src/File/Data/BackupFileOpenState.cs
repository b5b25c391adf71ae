namespace TELRIVIA.MLV5.MLDesign.File.Data
{
	/// <summary>
	/// バックアップファイルオープン状態クラス
	/// </summary>
	public class BackupFileOpenState
	{
		#region ... Properties
		/// <summary>
		/// オープン済みかどうかを取得または設定します
		/// </summary>
		public bool IsOpened { get; set; }

		/// <summary>
		/// メインルートのファイルパスを取得または設定します
		/// </summary>
		public string MainMLFilePath { get; set; }
		#endregion
	}
}
