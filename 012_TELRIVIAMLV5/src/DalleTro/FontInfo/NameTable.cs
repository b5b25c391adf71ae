/*
 * Parses a font naming table and answers name lookups for the family, subfamily, unique identifier
 * and full name. Read seeks to the table's absolute offset, reads the format, record count and
 * string storage offset, then reads each NameRecord in turn. Each name property filters the
 * records by the Windows platform ID and one name ID. The single-value form prefers the installed
 * UI culture and falls back to the first match. The plural form returns every match keyed by
 * culture. All properties work on the records of the last Read.
 */
using System;
using System.Collections.Generic;

namespace DalleTro.FontInfo
{
    internal class NameTable
    {
        public const string Tag = "name";

        private UInt16 mFormat;
        private List<NameRecord> mNameRecords;

        public NameTable()
        {
            mNameRecords = new List<NameRecord>();
        }

        public UInt16 Format
        {
            get
            {
                return mFormat;
            }
        }

        public IList<NameRecord> NameRecords
        {
            get
            {
                // The live list is returned, so changes made by callers affect later name lookups
                // until Read clears it.
                return mNameRecords;
            }
        }

        public string FamilyName
        {
            get
            {
                return this.GetDefaultName((ushort)DalleTro.PlatformId.Windows, (ushort)DalleTro.NameId.FontFamilyName);
            }
        }

        public IDictionary<System.Globalization.CultureInfo, string> FamilyNames
        {
            get
            {
                return this.GetNames((ushort)DalleTro.PlatformId.Windows, (ushort)DalleTro.NameId.FontFamilyName);
            }
        }

        public string SubFamilyName
        {
            get
            {
                return this.GetDefaultName((ushort)DalleTro.PlatformId.Windows, (ushort)DalleTro.NameId.FontSubFamilyName);
            }
        }

        public IDictionary<System.Globalization.CultureInfo, string> SubFamilyNames
        {
            get
            {
                return this.GetNames((ushort)DalleTro.PlatformId.Windows, (ushort)DalleTro.NameId.FontSubFamilyName);
            }
        }

        public string UniqueFontIdentifier
        {
            get
            {
                return this.GetDefaultName((ushort)DalleTro.PlatformId.Windows, (ushort)DalleTro.NameId.UniqueFontIdentifier);
            }
        }

        public IDictionary<System.Globalization.CultureInfo, string> UniqueFontIdentifiers
        {
            get
            {
                return this.GetNames((ushort)DalleTro.PlatformId.Windows, (ushort)DalleTro.NameId.UniqueFontIdentifier);
            }
        }

        public string FullFamilyName
        {
            get
            {
                return this.GetDefaultName((ushort)DalleTro.PlatformId.Windows, (ushort)DalleTro.NameId.FullFamilyName);
            }
        }

        public IDictionary<System.Globalization.CultureInfo, string> FullFamilyNames
        {
            get
            {
                return this.GetNames((ushort)DalleTro.PlatformId.Windows, (ushort)DalleTro.NameId.FullFamilyName);
            }
        }

        public void Read(FontDataReader fontDataReader, long offset)
        {
            mNameRecords.Clear();

            fontDataReader.BaseStream.Position = offset;

            mFormat = fontDataReader.ReadUInt16();

            UInt16 count = fontDataReader.ReadUInt16();
            // stringOffset is relative to the table start, and adding offset gives the absolute
            // position passed to each record. A table at 500 with stringOffset 78 gives 578.
            UInt16 stringOffset = fontDataReader.ReadUInt16();

            // Records are read back to back because NameRecord.Read leaves the position at the
            // next record.
            for (int i = 0; i < count; i++)
            {
                NameRecord nameRecord = new NameRecord();
                nameRecord.Read(fontDataReader, offset + stringOffset);
                mNameRecords.Add(nameRecord);
            }

            return;
        }

        /// <summary>
        /// Returns the name of the first record whose language ID equals the installed UI culture's
        /// LCID. Otherwise it returns the first non-empty matching name, and otherwise an empty
        /// string. For example, with UI LCID 1041 and matching records for 1033 and 1041, the 1041
        /// name is returned; with only 1033, that name is the fallback.
        /// </summary>
        private string GetDefaultName(UInt16 platformId, UInt16 nameId)
        {
            int languageId = System.Globalization.CultureInfo.InstalledUICulture.LCID;

            string firstValue = string.Empty;
            string exactValue = string.Empty;

            foreach (NameRecord nameRecord in this.NameRecords)
            {
                if (nameRecord.PlatformId == platformId && nameRecord.NameId == nameId)
                {
                    // firstValue is replaced only while it is empty, so an empty first match gives
                    // way to the next non-empty one.
                    if (string.IsNullOrEmpty(firstValue))
                    {
                        firstValue = nameRecord.Name;
                    }

                    if (nameRecord.LanguageId == languageId)
                    {
                        exactValue = nameRecord.Name;
                        break;
                    }
                }
            }

            if (string.IsNullOrEmpty(exactValue))
            {
                exactValue = firstValue;
            }

            return exactValue;
        }

        /// <summary>
        /// Builds a new dictionary on each call, so every caller gets its own map to change.
        /// </summary>
        private Dictionary<System.Globalization.CultureInfo, string> GetNames(UInt16 platformId, UInt16 nameId)
        {
            Dictionary<System.Globalization.CultureInfo, string> retVal = new Dictionary<System.Globalization.CultureInfo, string>();

            foreach (NameRecord nameRecord in this.NameRecords)
            {
                if (nameRecord.PlatformId == platformId && nameRecord.NameId == nameId)
                {
                    // GetCultureInfo throws for an unknown language ID; such records are skipped.
                    // Records with the same culture keep the last name.
                    System.Globalization.CultureInfo culture;
                    try
                    {
                        culture = System.Globalization.CultureInfo.GetCultureInfo(nameRecord.LanguageId);
                    }
                    catch (ArgumentException)
                    {
                        continue;
                    }
                    retVal[culture] = nameRecord.Name;
                }
            }

            return retVal;
        }
    }
}
