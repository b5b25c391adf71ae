/*
 * Contract for controls that check input by byte length under ByteEncoding, report IsFullLength
 * and expose an InputFullLength event.
 */
using System;

namespace TELRIVIA.MLV5.Controls
{
    /// <summary>
    /// バイト最大数チェックインターフェース
    /// </summary>
    public interface IByteLengthLimit
    {
        event EventHandler InputFullLength;

        bool AllowNotifyFullLength { get; set; }
        EnumTextChangingTrigger TextChangingTrigger { get; set; }
        bool IsFullLength { get; }

        bool IsByteLengthLimit { get; set; }
        MLEncoding ByteEncoding { get; }
        void NotifyInputFullLength();
    }
}
