namespace TELRIVIA.MLV5.MLWatchLibrary.Network.Response
{
    /// <summary>
    /// 共通のレスポンスコード（値は ResponseCode の定数と同じ）
    /// </summary>
    internal enum EnumResponseCode
    {
        /// <summary>正常</summary>
        Success = ResponseCode.Success,

        /// <summary>機能コードが不明</summary>
        InvalidCode = ResponseCode.RequestInvalidFormat,

        /// <summary>メッセージの書式が不正</summary>
        WrongMessageFormat = ResponseCode.RequestInvalidFormat,

        /// <summary>前の要求の処理中</summary>
        AccessModeTimeOut = ResponseCode.DoWorkingBackgroundProcess,

        /// <summary>印刷キューがいっぱい</summary>
        Busy = ResponseCode.PrintQueueSizeOutOfRange,

        /// <summary>識別番号の機能が要求と異なる</summary>
        NotMatchPrintPatternName = ResponseCode.IdNumberInvalid,

        /// <summary>プリンタ名の指定がない</summary>
        PrinterCaptionIsUndesignated = ResponseCode.PrinterCaptionNotAssigned,

        /// <summary>プリンタが登録されていない</summary>
        PrinterCaptionIsNotRegistered = ResponseCode.PrinterCaptionNotExists,

        /// <summary>プリンタ名が長すぎる</summary>
        PrinterCaptionBufferOverflow = ResponseCode.PrinterCaptionOutOfRange,

        /// <summary>同時印刷のプリンタにカラープリンタが含まれる</summary>
        PrinterCaptionContainColorPrinter = ResponseCode.LayoutNotAvailableColorMultiSession,

        /// <summary>トランザクションログがない</summary>
        NoneLog = ResponseCode.TransactionLogNotExists
    }
}
