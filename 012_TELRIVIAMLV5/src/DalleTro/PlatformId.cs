using System;

namespace DalleTro
{
    /// <summary>
    /// Platform ID of an OpenType name record.
    /// </summary>
    public enum PlatformId : ushort
    {
        Unicode = 0,
        Macintosh = 1,
        Iso = 2,
        Windows = 3,
        Custom = 4,
    }
}
