/*
 * Sends raw bytes to a Windows printer queue through the spooler API and cannot read anything
 * back. Open opens the named printer and starts a RAW document, Output wraps each call in its own
 * page and writes the bytes, and Close ends the document and closes the printer. The handle in
 * m_hPrinter links the three, so Output needs a prior Open. The status and input methods return
 * NOT_SUPPORTED or zero-filled data.
 */
using TELRIVIA.MLV5.Win32APIs;
using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Permissions;

namespace TELRIVIA.MLV5.Common.Component
{
	/// <summary>
	/// ドライバ通信
	/// </summary>
	class CommunicationDriver : Communication
	{
		#region プロパティ管理
		// ﾌﾟﾘﾝﾀ名プロパティ用フィールド
		private string printerNameValue = String.Empty;
		// ===============================================
		#endregion

		// ﾚｲｱｳﾄ定義ﾊﾟｽ
		private string m_sLayoutFilePath = string.Empty;
		// 印刷キューハンドル
		private IntPtr m_hPrinter = IntPtr.Zero;
		// スプール文書名
		private string m_sSpoolDocumentName = string.Empty;

		/// <summary>
		/// 文書ファイル用返信モードクラスのコンストラクタ
		/// </summary>
		/// <param name="sPrinterName"></param>
		public CommunicationDriver(string sPrinterName)
		{
			this.PrinterName = sPrinterName;
		}
		/// <summary>
		/// デストラクタ
		/// </summary>
		~CommunicationDriver()
		{
			this.Close();
		}
		/// <summary>
		/// 出力プリンタ名
		/// </summary>
		public string PrinterName
		{
			get { return printerNameValue; }
			set { printerNameValue = value; }
		}
		/// <summary>
		/// レイアウト定義パス
		/// </summary>
		public string LayoutPath
		{
			get { return this.m_sLayoutFilePath; }
			set { this.m_sLayoutFilePath = value; }
		}
		/// <summary>
		/// スプール文書名
		/// </summary>
		public string SpoolDocumentName
		{
			get { return m_sSpoolDocumentName; }
			set { m_sSpoolDocumentName = value; }
		}
		/// <summary>
		/// 開く
		/// </summary>
		public override void Open()
		{
			// An open handle means a document is already started, so a repeated Open keeps using
			// it.
			if (m_hPrinter != IntPtr.Zero)
			{
				return;
			}

			try
			{
				// ドキュメントをスプールするプリンタをオープン
				if (!WinSpool.OpenPrinter(this.printerNameValue, out this.m_hPrinter, IntPtr.Zero))
				{
					// プリンタオープンに失敗した場合は印刷処理終了()
					Int32 nError = Marshal.GetLastWin32Error();
					throw new Win32Exception(nError);
				}

				// プリンタにスプーリングを開始することを通知
				WinSpool.DOC_INFO doc_inf = new WinSpool.DOC_INFO();
				// ドキュメント名にスプール文書名を設定
				if (String.IsNullOrWhiteSpace(this.m_sSpoolDocumentName))
				{
					// A blank or whitespace-only name falls back to a fixed document name.
					doc_inf.pDocName = "MLV6 Document";
				}
				else
				{
					doc_inf.pDocName = this.m_sSpoolDocumentName;
				}
				// プリンタの形式はRAW形式
				doc_inf.pDataType = "RAW";

				if (!WinSpool.StartDocPrinter(m_hPrinter, WinSpool.DOC_INFO_LEVEL_1, doc_inf))
				{
					// プリンタへスプール開始に失敗した
					Int32 nError = Marshal.GetLastWin32Error();
					throw new Win32Exception(nError);
				}
			}
			catch (Exception)
			{
				// EndDocPrinter is called even when StartDocPrinter was the step that failed;
				// every error is reported as CREATE_TRANSPORT with the default IOException
				// message, and the Win32 code is not kept.
				if (m_hPrinter != IntPtr.Zero)
				{
					// ドキュメントスプール終了を通知
					WinSpool.EndDocPrinter(m_hPrinter);
					// プリンタクローズ
					WinSpool.ClosePrinter(m_hPrinter);
					m_hPrinter = IntPtr.Zero;
				}
				// トランスポート作成処理エラー
				throw new CommunicationException(new IOException().Message, (int)E_CommunicationError.CREATE_TRANSPORT);
			}
		}
		/// <summary>
		/// 閉じる
		/// </summary>
		public override bool Close()
		{
			// Both steps run even if the first throws, and the result is true only when neither
			// threw; clearing the handle makes later calls, including the destructor's, do
			// nothing.
			bool bOut = true;
			bool bPrinter = true;
			try
			{
				// この印刷ジョブ(ドキュメント)のスプール終了を通知
				if (this.m_hPrinter != IntPtr.Zero)
				{
					WinSpool.EndDocPrinter(this.m_hPrinter);
				}
				bOut = true;
			}
			catch (Exception)
			{
				bOut = false;
			}
			try
			{
				// プリンタのクローズ
				if (this.m_hPrinter != IntPtr.Zero)
				{
					WinSpool.ClosePrinter(m_hPrinter);
					this.m_hPrinter = IntPtr.Zero;
				}
				bPrinter = true;
			}
			catch (Exception)
			{
				bPrinter = false;
			}
			return (bOut && bPrinter);
		}
		/// <summary>
		/// データ送信
		/// </summary>
		/// <param name="byteArray">入力引数：送信データ配列</param>
		/// <param name="ackCount">ACKチェックが必要な場合の回数</param>
		/// <returns>0:正常終了、0以外:エラー</returns>
		[SecurityPermission(SecurityAction.Demand, Flags = SecurityPermissionFlag.UnmanagedCode)]
		public override unsafe int Output(byte[] byteArray, int ackCount)
		{
			int nReturn = (int)E_CommunicationError.NO_ERROR;
			if (m_hPrinter == IntPtr.Zero)
			{
				// Without a prior Open nothing is sent.
				return (int)E_CommunicationError.BEFORE_CONNECT;
			}
			bool bPageStart = false;
			try
			{
				// 指定したプリンタへページスプールの開始を通知
				bPageStart = WinSpool.StartPagePrinter(this.m_hPrinter);
				if (!bPageStart)
				{
					// プリンタへページスプール開始に失敗
					throw new Win32Exception(Marshal.GetLastWin32Error());
				}
				// The page is already started here, so empty input still produces a page that the
				// finally block ends.
				if (byteArray == null || byteArray.Length < 1)
				{
					return nReturn;
				}

				// 送信データバッファ用IntPtr
				fixed (byte* pTmp = byteArray)
				{

					int nbitLength = byteArray.Length;
					int index = 0;
					// WritePrinter may accept fewer bytes than offered: with 10000 bytes and a
					// first write of 4096, the next call starts at offset 4096 with 5904 bytes.
					while (index < nbitLength)
					{
						Int32 nWrite = 0;
						IntPtr ipTmp = new IntPtr(pTmp + index);

						// プリンタにデータを送信
						// プリンタへデータ送信に失敗
						if (!WinSpool.WritePrinter(this.m_hPrinter, ipTmp, nbitLength - index, out nWrite))
						{
							throw new Win32Exception(Marshal.GetLastWin32Error());
						}
						index += nWrite;
					}
				}
			}
			catch (Exception)
			{
				// The page is still ended by the finally block.
				return (int)E_CommunicationError.SEND_DATA;
			}
			finally
			{
				if (bPageStart)
				{
					// プリンタへのページスプールの終了を通知
					WinSpool.EndPagePrinter(this.m_hPrinter);
				}
			}
			return nReturn;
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
			status = new byte[1];
			return (int)E_CommunicationError.NOT_SUPPORTED;
		}
		/// <summary>
		/// ステータス取得
		/// </summary>
		/// <param name="status">出力引数：ステータス</param>
		/// <returns>0:正常終了、0以外:エラー</returns>
		public override int GetStatus(out byte[] status)
		{
			status = new byte[1];
			return (int)E_CommunicationError.NOT_SUPPORTED;
		}
		/// <summary>
		/// 受信
		/// </summary>
		/// <param name="length">入力引数：受信サイズ　0は受信バッファ数</param>
		/// <returns>受信データ</returns>
		public override byte[] GetInputData(int length)
		{
			// Returns length zero bytes without reading from the printer.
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
