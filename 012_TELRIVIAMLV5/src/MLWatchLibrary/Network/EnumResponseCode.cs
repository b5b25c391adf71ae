namespace TELRIVIA.MLV5.MLWatchLibrary.Network
{
    /// <summary>
    /// 共通のレスポンスコード（値は ResponseCode の定数と同じ）
    /// </summary>
    internal enum EnumResponseCode
    {
        /// <summary>正常</summary>
        Success = Response.ResponseCode.Success,

        /// <summary>機能コードが不明</summary>
        InvalidCode = Response.ResponseCode.RequestInvalidFormat,

        /// <summary>メッセージの書式が不正</summary>
        WrongMessageFormat = Response.ResponseCode.RequestInvalidFormat,

        /// <summary>前の要求の処理中</summary>
        AccessModeTimeOut = Response.ResponseCode.DoWorkingBackgroundProcess,

        /// <summary>印刷キューがいっぱい</summary>
        Busy = Response.ResponseCode.PrintQueueSizeOutOfRange,

        /// <summary>識別番号の機能が要求と異なる</summary>
        NotMatchPrintPatternName = Response.ResponseCode.IdNumberInvalid,

        /// <summary>プリンタ名の指定がない</summary>
        PrinterCaptionIsUndesignated = Response.ResponseCode.PrinterCaptionNotAssigned,

        /// <summary>プリンタが登録されていない</summary>
        PrinterCaptionIsNotRegistered = Response.ResponseCode.PrinterCaptionNotExists,

        /// <summary>プリンタ名が長すぎる</summary>
        PrinterCaptionBufferOverflow = Response.ResponseCode.PrinterCaptionOutOfRange,

        /// <summary>同時印刷のプリンタにカラープリンタが含まれる</summary>
        PrinterCaptionContainColorPrinter = Response.ResponseCode.LayoutNotAvailableColorMultiSession,

        /// <summary>トランザクションログがない</summary>
        NoneLog = Response.ResponseCode.TransactionLogNotExists
    }
}
