using System;

namespace DalleTro
{
    /// <summary>
    /// Name ID of an OpenType name record (which string the record holds).
    /// </summary>
    public enum NameId : ushort
    {
        Copyright = 0,
        FontFamilyName = 1,
        FontSubFamilyName = 2,
        UniqueFontIdentifier = 3,
        FullFamilyName = 4,
        Version = 5,
        PostScriptName = 6,
        Trademark = 7,
        Manufacturer = 8,
        Designer = 9,
        Description = 10,
        VendorUrl = 11,
        DesignerUrl = 12,
        License = 13,
        LicenseUrl = 14,
        PreferredFamilyName = 16,
        PreferredSubFamilyName = 17,
    }
}
