/*
 * Contract for controls that limit input by byte length under an MLEncoding. IsFullLength tells
 * whether the byte count equals the limit, and NotifyInputFullLength and the InputFullLength event
 * report that state; AllowNotifyFullLength and TextChangingTrigger are further settings.
 */
namespace TELRIVIA.MLV5.Controls;

using System;

public interface IByteLengthLimit
{
    #region 속성

    bool AllowNotifyFullLength { get; set; }
    
    EnumTextChangingTrigger TextChangingTrigger { get; set; }
    /// <summary>
    /// 입력바이트수가 제한길이와 같은지 여부
    /// </summary>
    bool IsFullLength { get; }
    
    bool IsByteLengthLimit { get; set; }
    
    MLEncoding ByteEncoding { get; }

    #endregion

    #region methods

    void NotifyInputFullLength();

    #endregion

    #region events

    event EventHandler InputFullLength;

    #endregion
}
