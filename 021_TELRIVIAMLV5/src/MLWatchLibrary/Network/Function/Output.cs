/*
 * Handles one network print request: it validates the received items, prints each data record,
 * builds the tab-separated reply and logs the outcome. ParseReceivedMessage runs a fixed chain of
 * checks; the first failure sets a response code and stops, and only a full pass moves the
 * background status from Invalid to Unstarted. Execute then prints the records one by one, always
 * closes the print controller, and marks the status Stopped. The reply can be taken before or
 * after printing ends. Whichever of Execute's finally block or OnGotSendMessage runs last disposes
 * the instance, both deciding under the same lock.
 */
using System;
using TELRIVIA.MLV5.MLWatchLibrary.Application.Data;
using TELRIVIA.MLV5.MLWatchLibrary.Incident;
using TELRIVIA.MLV5.MLWatchLibrary.Network.Data;
using TELRIVIA.MLV5.MLWatchLibrary.Network.Response;
using TELRIVIA.MLV5.MLWatchLibrary.Print.Processing;

namespace TELRIVIA.MLV5.MLWatchLibrary.Network.Function
{
    partial class Output : OutputBase
    {
        #region 内部クラス 定数

        /// <summary>
        /// Field counts and positions for the received and sent messages; the counts must match the
        /// index tables (6 received items at 0–5, 5 sent items at 0–4).
        /// </summary>
        private static class PrivateConst
        {
            //-------------------------------
            // プライベート定数
            //-------------------------------
            #region プライベート定数
            /// <summary>
            /// 受信メッセージ数
            /// </summary>
            public const int ReceiveMessageCount = 6;

            /// <summary>
            /// 送信メッセージ数
            /// </summary>
            public const int SendMessageCount = 5;

            #endregion プライベート定数


            /// <summary>
            /// 受信メッセージのインデックス番号
            /// </summary>
            public static class ReceiveMessageIndex
            {
                public const int Function = 0;          //!< ファンクション (FA)
                public const int LayoutFile = 1;        //!< レイアウトファイル
                public const int DataType = 2;          //!< データ指定タイプ (NULL or MEM or FLD)
                public const int DataValue = 3;         //!< データ指定値 (ファイル名 or カンマ区切り値)
                public const int PrintParam = 4;        //!< 印刷パラメータ
                public const int PrinterCaption = 5;    //!< プリンタ名 (文字数 >= 1 AND 文字数 <= 220)
            }

            /// <summary>
            /// 送信メッセージの属性定義
            /// </summary>
            public static class SendMessageIndex
            {
                public const int Function       = 0;    //!< ファンクション (FA)
                public const int ResponseCode   = 1;    //!< レスポンスコード
                public const int ID             = 2;    //!< ID番号 (HEX8桁、印刷・照合実行の場合のみID番号採番します。それ以外はALLZERO送信)
                public const int RecordCount    = 3;    //!< 処理件数 (処理対象データ数、不正・印刷失敗含む)
                public const int Dummy          = 4;    //!< ダミー
            }
        }

        #endregion 内部クラス 定数


        #region フィールド

        /// <summary>
        /// Set on the first Dispose so the release branch runs only once.
        /// </summary>
        private bool m_bIsDisposed;
        /// <summary>
        /// Lock shared by ParseReceivedMessage, Execute's finally block and OnGotSendMessage, so
        /// the status and sent flag are read and changed together before deciding to dispose.
        /// </summary>
        private object m_oSyncObject;
        /// <summary>
        /// Set once the reply has been taken; Execute's finally block uses it to decide whether it
        /// must dispose.
        /// </summary>
        private bool m_bIsAlreadySendMessage;
        /// <summary>
        /// Moves from Invalid (constructor) to Unstarted (successful parse), Running (Execute),
        /// then Stopped (Execute's finally block).
        /// </summary>
        private EnumBackgroundStatus m_eBackgroundStatus;
        /// <summary>
        /// Printer caption taken from received item 5; reset to empty at the start of each caption
        /// validation.
        /// </summary>
        private string m_sPrinterCaption;

        #endregion フィールド
    }


    partial class Output
    {
        #region コンストラクタ+デストラクタ

        /// <summary>
        /// インスタンスを初期化します。
        /// </summary>
        /// <param name="FunctionTypeString">FA,VF等のファンクション</param>
        public Output(string FunctionTypeString) :
            base()
        {
            // m_oResponse is the base-class field; the OutputResponse property below casts it back
            // to this type.
            m_oResponse = new OutputResponse(FunctionTypeString);

            m_oSyncObject = new object();
            // Remains Invalid if any validation in ParseReceivedMessage fails.
            m_eBackgroundStatus = EnumBackgroundStatus.Invalid;
        }

        /// <summary>
        /// インスタンスを破棄します。
        /// </summary>
        ~Output()
        {
            //--------------------------
            // 終了処理
            //--------------------------
            #region 終了処理

            Dispose(false);

            #endregion 終了処理
        }

        #endregion コンストラクタ+デストラクタ


        #region プロパティ

        /// <summary>
        /// Response を分類 ( OutputResponse ) して返します。
        /// </summary>
        private OutputResponse OutputResponse
        {
            // `as` yields null if the response is another type; the constructor always stores an
            // OutputResponse here.
            get { return m_oResponse as OutputResponse; }
        }

        #endregion プロパティ


        #region パブリックメソッド

        public override void Initialize(RootControllerBase RootController)
        {
            base.Initialize(RootController);
        }

        /// <summary>
        /// 受信メッセージを解析します。
        /// </summary>
        public override void ParseReceivedMessage()
        {
            // The checks run in this order and the first failing one ends parsing; the record
            // count is read only after the print data check has passed.
            if (!PublishIdNumber())
            {
                return;
            }

            if (!DoValidateMessageCount(PrivateConst.ReceiveMessageCount))
            {
                return;
            }

            if (!DoValidateLayoutFile(PrivateConst.ReceiveMessageIndex.LayoutFile))
            {
                return;
            }

            if (!DoValidatePrintParameter(PrivateConst.ReceiveMessageIndex.PrintParam))
            {
                return;
            }

            if (!DoValidatePrintData(PrivateConst.ReceiveMessageIndex.DataType, PrivateConst.ReceiveMessageIndex.DataValue))
            {
                return;
            }

            // The record count is stored before the printer check, so the reply carries the count
            // even when the printer is rejected.
            OutputResponse.RecordCount = m_oDataRecords.Count;

            // The printer check comes last because it selects the driver and, in multi-session
            // mode, already opens the print port.
            if (!DoValidatePrinterCaption())
            {
                return;
            }

            lock (m_oSyncObject)
            {
                // Unstarted marks a request that passed every check.
                m_eBackgroundStatus = EnumBackgroundStatus.Unstarted;
            }
        }

        /// <summary>
        /// 全レコードの印刷を実行します。
        /// </summary>
        public override void Execute()
        {
            try
            {
                // The base step runs before the status becomes Running. If it throws, the finally
                // block still closes the controller and sets Stopped.
                base.Execute();

                lock (m_oSyncObject)
                {
                    m_eBackgroundStatus = EnumBackgroundStatus.Running;
                }

                // With no records, the loop is skipped, but the finally block still closes the
                // controller and handles disposal.
                if (m_oDataRecords == null)
                {
                    return;
                }

                LibSystemResource.IsRunOnlyOnceGcCollect = false;

                // Records are numbered from 1 against the total: with 3 records the calls get 1/3,
                // 2/3 and 3/3.
                int iRecordCount = m_oDataRecords.Count;
                for (int iIndex = 0; iIndex < m_oDataRecords.Count; iIndex++)
                {
                    // Checked before each record; records already printed stay printed, and the
                    // rest are skipped.
                    if (m_oStopToken.IsCancellationRequested)
                    {
                        return;
                    }

                    PrintRecord oRecord = m_oDataRecords[iIndex];
                    ExecuteArgs oArgs = new ExecuteArgs(iIndex + 1, iRecordCount, oRecord);
                    Execute(oArgs);
                }
            }
            finally
            {
                // Runs on every exit path: normal end, cancellation, null records or an exception.
                m_oPrintController.Close();

                lock (m_oSyncObject)
                {
                    m_eBackgroundStatus = EnumBackgroundStatus.Stopped;

                    // If the reply was already taken, this block is the later of the two and
                    // disposes. Otherwise OnGotSendMessage disposes once it sees the status
                    // finished.
                    if (m_bIsAlreadySendMessage)
                    {
                        Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// 送信メッセージを返します。
        /// </summary>
        /// <returns>送信メッセージ</returns>
        public override string GetSendMessage()
        {
            OutputResponse response = OutputResponse;

            // Item order follows SendMessageIndex 0–4.
            string[] sItems = new string[]
            {
                response.FunctionTypeString,
                response.CodeText,
                response.IDText,
                response.RecordCountText,
                response.Dummy
            };

            // Items are joined with tab separators, using the double quote as the quote character.
            return LibString.MakeSeparatorText<string>(sItems, '\t', '"', false, false);
        }

        /// <summary>
        /// 送信メッセージ取得後の処理を行います。
        /// </summary>
        public override void OnGotSendMessage()
        {
            lock (m_oSyncObject)
            {
                // The flag is set inside the lock, so an Execute that finishes later sees it and
                // disposes itself.
                m_bIsAlreadySendMessage = true;

                // Disposes now only when the background work has already finished; otherwise
                // disposal is left to Execute's finally block.
                if (IsBackgroundFinished(m_eBackgroundStatus))
                {
                    Dispose();
                }
            }
        }

        #endregion パブリックメソッド


        #region パブリックメソッド (通知用)

        /// <summary>
        /// メッセージ処理結果のイベントログを記録します。
        /// </summary>
        public override void OutputEventLog()
        {
            //-----------------------
            // 処理を分岐
            //-----------------------
            #region 処理を分岐

            OutputResponse response = OutputResponse;

            // Both branches log the received message, function, ID, record count and code; the
            // failure entry adds response.Message and uses a different incident key.
            if (response.IsSuccess)
            {
                object[] args = new object[]
                {
                    m_sReceivedMessage,
                    response.FunctionTypeString,
                    response.IDText,
                    response.RecordCountText,
                    response.CodeText
                };

                m_oRootController.IncidentController.OnOccured(
                        EnumIncidentKeys.NetworkWatchOutputResponseSuccessed, args);
            }
            else
            {
                object[] args = new object[]
                {
                    m_sReceivedMessage,
                    response.FunctionTypeString,
                    response.IDText,
                    response.RecordCountText,
                    response.CodeText,
                    response.Message
                };

                m_oRootController.IncidentController.OnOccured(
                        EnumIncidentKeys.NetworkWatchOutputResponseFailed, args);
            }

            #endregion 処理を分岐
        }

        #endregion パブリックメソッド (通知用)


        #region プライベート処理 (解放処理)

        /// <summary>
        /// 指定されたリソースを解放します。
        /// </summary>
        /// <param name="bDisposing">
        /// リソースの解放がすでに終わっている場合は true
        /// 不要なリソースの解放が必要な場合は false。
        /// </param>
        protected override void Dispose(bool bDisposing)
        {
            //-----------------------
            // 処理を分岐
            //-----------------------
            #region 処理を分岐

            if (m_bIsDisposed)
            {
                //-----------------------
                // 処理しない
                //-----------------------
                #region 処理しない

                base.Dispose(bDisposing);

                #endregion 処理しない
            }
            else
            {
                //-----------------------
                // 処理する
                //-----------------------
                #region 処理する

                m_bIsDisposed               = true;

                //--------------------------
                // 基底の処理を呼び出します。
                //--------------------------
                #region 基底の処理を呼び出します。

                base.Dispose(bDisposing);

                #endregion 基底の処理を呼び出します。

                #endregion 処理する
            }

            #endregion 処理を分岐
        }

        #endregion プライベート処理 (解放処理)
    }

    partial class Output
    {
        #region プライベート処理 (受信メッセージ解析)

        /// <summary>
        /// Validates received item 5 as a printer caption: it must be non-empty, at most 220
        /// characters, and registered in DestinationSettings. Then the print driver is selected. In
        /// multi-session mode, colour printer settings are rejected and the port is opened here.
        /// Each failure sets a specific response code and returns false; any exception becomes
        /// WrongMessageFormat.
        /// </summary>
        private bool DoValidatePrinterCaption()
        {
            // Cleared first, so a failed read leaves no caption from an earlier call.
            m_sPrinterCaption = string.Empty;

            try
            {
                m_sPrinterCaption = m_oReceivedMessage[PrivateConst.ReceiveMessageIndex.PrinterCaption];

                if (string.IsNullOrEmpty(m_sPrinterCaption))
                {
                    // プリンタ名が指定されていません。
                    Response.SetCode(EnumResponseCode.PrinterCaptionIsUndesignated, null);
                    return false;
                }

                // A 220-character caption passes; 221 characters fails with
                // PrinterCaptionBufferOverflow.
                if (220 < m_sPrinterCaption.Length)
                {
                    // プリンタ名の最大文字数を超えました。
                    Response.SetCode(EnumResponseCode.PrinterCaptionBufferOverflow, null);
                    return false;
                }

                if (!DestinationSettings.IsExistsPrinterCaption(m_sPrinterCaption, false))
                {
                    //  プリンタが登録されていません。
                    Response.SetCode(EnumResponseCode.PrinterCaptionIsNotRegistered, null);
                    return false;
                }

                // The driver is selected before the multi-session checks, which query and open the
                // print controller.
                m_oPrintController.SetPrinterDriver(m_sPrinterCaption);

                if (m_oRootController.ApplicationController.MLWatchSettings.NetworkWatchSettings.IsMultiSessionPrint)
                {
                    if (m_oPrintController.IsColorPrinterSetting)
                    {
                        // 同時印刷するプリンタチャンネルにカラープリンタが含まれています。
                        Response.SetCode(EnumResponseCode.PrinterCaptionContainColorPrinter, null);
                        return false;
                    }

                    string sMessage; //使ってない
                    // An open failure is reported with the same code as an unregistered printer. A
                    // port opened here lets the per-record Execute skip its own Open.
                    if (m_oPrintController.Open(out sMessage) != (int)PrintController.EnumPrintRetCode.SUCCESS)
                    {
                        Response.SetCode(EnumResponseCode.PrinterCaptionIsNotRegistered, null);
                        return false;
                    }
                }

                return true;
            }
            catch (Exception)
            {
                //-----------------------
                // 処理失敗
                //-----------------------
                #region 処理失敗

                // ユーザアプリから渡されたメッセージの書式が不正です。
                Response.SetCode(EnumResponseCode.WrongMessageFormat, null);
                // Any exception in the steps above is reported as a malformed message rather than
                // propagated.
                return false;

                #endregion 処理失敗
            }
        }

        #endregion プライベート処理 (受信メッセージ解析)
    }

    partial class Output
    {
        #region プライベート処理 (印刷処理)

        /// <summary>
        /// 印刷を実行します。
        /// </summary>
        /// <param name="oArgs">印刷対象レコードの引数</param>
        private void Execute(ExecuteArgs oArgs)
        {
            // One transaction log per record, keyed by function, ID and 1-based record number.
            TransactionLog oTransactionLog = new TransactionLog(Response.FunctionTypeString, Response.ID, oArgs.RecordNumber);
            string sMessage = string.Empty;
            Exception excecption = null;

            try
            {
                // ポートがオープンされていなければオープン
                if (!m_oPrintController.IsPortOpened)
                {
                    // The port is opened lazily on the first record when parsing did not open it.
                    // A failing return code is stored negated, so a return of 3 is logged as -3.
                    int printOpenRet = m_oPrintController.Open(out sMessage);
                    if (printOpenRet != (int)PrintController.EnumPrintRetCode.SUCCESS)
                    {
                        //書込み失敗
                        oTransactionLog.ResponseCode = -printOpenRet;
                        return;
                    }
                }


                // A false return skips the history handler and the output step, but the finally
                // block still records the failure.
                if (!SetPrnData(oArgs, oTransactionLog))
                    return;

                SetPrintHistoryHandler();

                // Fills sMessage and the exception that NotifyExecuteFailed reports when the log
                // shows failure.
                Output(oArgs, oTransactionLog, out sMessage, out excecption);
            }
            finally
            {
                //-----------------------
                // 成功
                //-----------------------
                #region 成功

                if (oTransactionLog.IsSuccess)
                {
                    // The finally block runs on every path, including the early returns above.
                    // Each record therefore ends with either a history entry or a failure notice,
                    // followed by a transaction log save attempt.
                    WritePrintHistory(oArgs, oTransactionLog);
                }

                //-----------------------
                // 失敗
                //-----------------------
                #region 失敗

                else
                {
                    // 印刷の失敗を通知します。
                    NotifyExecuteFailed(oArgs, oTransactionLog, sMessage, excecption);
                }

                #endregion 失敗

                //-----------------------
                // 印刷トランザクションログを保存する
                // ネットワーク印刷トランザクションログ保存判断(TransactionLog.resx)
                //-----------------------
                #region 印刷トランザクションログを保存する

                TrySaveTransactionLog(oTransactionLog, oArgs.RecordCount);

                #endregion 印刷トランザクションログを保存する

                #endregion 成功
            }
        }

        #endregion プライベート処理 (印刷処理)
    }
}
