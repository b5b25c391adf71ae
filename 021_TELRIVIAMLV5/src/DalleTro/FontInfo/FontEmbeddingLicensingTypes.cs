namespace DalleTro.FontInfo {
    /// <summary>
    /// Flag values are combined with bitwise OR; Installable is zero, so it can only be tested by
    /// comparing the whole value, never with HasFlag.
    /// </summary>
    [System.Flags]
    public enum FontEmbeddingLicensingTypes {
        Installable=0x00000000, //No embedding limitation.
        RestrictedLicense=0x00000002, //Cannot be embedded in a document.
        PreviewPrint=0x00000004, //The font may be embedded, buthas no-editing permissions.
        Editable=0x00000008,     //The font may be be embedded and has editing permissions.
        NoSubsetting=0x0100, //Do not subset the font.
        BitmapEnbeddingOnly =0x0200, //No outline data, only bitmaps.
    }
}
