/*
 * Bit flags for font embedding permissions; Installable is zero, meaning no bits set.
 */
using System;

namespace DalleTro.FontInfo
{
    [Flags]
    public enum FontEmbeddingLicensingTypes
    {
        Installable = 0,
        RestrictedLicense = 2,
        PreviewPrint = 4,
        Editable = 8,
        NoSubsetting = 256,
        BitmapEnbeddingOnly = 512,
    }
}
