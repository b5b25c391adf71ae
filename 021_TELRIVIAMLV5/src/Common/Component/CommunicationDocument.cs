namespace TELRIVIA.MLV5.Common.Component
{
	/// <summary>
	/// 文書ファイル通信
	/// </summary>
	class CommunicationDocument : Communication
	{
		/// <summary>
		/// プリンタ管理クラス
		/// </summary>
		private PrinterManager m_oPrinterManager;

		/// <summary>
		/// 文書ファイル用返信モードクラスのコンストラクタ
		/// </summary>
		/// <param name="oPrinterManager">入力引数：プリンタ管理クラス</param>
		public CommunicationDocument(PrinterManager oPrinterManager, string sPrinterName)
		{
			// The manager is needed in Open to look up and check the printer driver.
			m_oPrinterManager = oPrinterManager;
			OutputPrinterName = sPrinterName;
		}
		/// <summary>
		/// 出力プリンタ名(読み取り用)
		/// </summary>
		public string OutputPrinterName
		{
			get;
			private set;
		}
		/// <summary>
		/// 開く
		/// </summary>
		public override void Open()
		{
			// 使用ドライバ取得
			string sDriverName = m_oPrinterManager.GetDriverName(OutputPrinterName);
			// Open fails with an ErrorCode of NO_ERROR when the printer's driver is not one the
			// manager can use.
			if (!m_oPrinterManager.HasEnablePrinterDriver(sDriverName))
			{
				// PJL送信不可能
				throw new CommunicationException();
			}
		}
		/// <summary>
		/// 閉じる
		/// </summary>
		public override bool Close()
		{
			return true;
		}
		/// <summary>
		/// データ送信
		/// </summary>
		/// <param name="byteArray">入力引数：送信データ配列</param>
		/// <param name="ackCount">ACKチェックが必要な場合の回数</param>
		/// <returns>0:正常終了、0以外:エラー</returns>
		public override int Output(byte[] byteArray, int ackCount)
		{
			// Nothing is sent; this always reports success.
			int returnValue = (int)E_CommunicationError.NO_ERROR;
			return returnValue;
		}
		/// <summary>
		/// プリンタの状態確認
		/// </summary>
		/// <param name="binaryArray">入力引数：送信データ配列</param>
		/// <param name="status">出力引数：ステータス</param>
		/// <param name="ackCount">ACKチェックが必要な場合の回数</param>
		/// <returns>0:正常終了、0以外:エラー</returns>
		public override int StatusCheckOutput(byte[] binaryArray, out byte[] status, int ackCount)
		{
			// A 1-byte array so callers indexing status[0] do not throw.
			status = new byte[1];
			return (int) E_CommunicationError.NOT_SUPPORTED;
		}
		/// <summary>
		/// ステータス取得
		/// </summary>
		/// <param name="status">出力引数：ステータス</param>
		/// <returns>0:正常終了、0以外:エラー</returns>
		public override int GetStatus(out byte[] status)
		{
			status = new byte[1];
			return (int) E_CommunicationError.NOT_SUPPORTED;
		}
		/// <summary>
		/// 受信
		/// </summary>
		/// <param name="length">入力引数：受信サイズ　0は受信バッファ数</param>
		/// <returns>受信データ</returns>
		public override byte[] GetInputData(int length)
		{
			// Returns length zero bytes; no data is read. A negative length throws.
			return new byte[length];
		}
		/// <summary>
		/// 受信バッファ数
		/// </summary>
		/// <returns>受信バッファ数</returns>
		public override int GetInputCount()
		{
			return 0;
		}
	}
}
