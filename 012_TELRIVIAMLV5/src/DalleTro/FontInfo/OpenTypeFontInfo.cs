using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace DalleTro.FontInfo
{
    /// <summary>
    /// Names and vertical-writing glyph substitutions of one font, read from an OpenType/TrueType
    /// file (.ttf/.otf) or from each font of a collection (.ttc).
    /// </summary>
    public class OpenTypeFontInfo
    {
        private const string CollectionTag = "ttcf";

        private string mFamilyName;
        private string mFullFamilyName;
        private IDictionary<UInt16, UInt16> mVirticalConvertList;

        private OpenTypeFontInfo()
        {
            mFamilyName = string.Empty;
            mFullFamilyName = string.Empty;
            mVirticalConvertList = new Dictionary<UInt16, UInt16>();
        }

        /// <summary>
        /// Family name (name ID 1) in the installed UI language, else the first one.
        /// </summary>
        public string FamilyName
        {
            get
            {
                return mFamilyName;
            }
        }

        /// <summary>
        /// Full font name (name ID 4) in the installed UI language, else the first one.
        /// </summary>
        public string FullFamilyName
        {
            get
            {
                return mFullFamilyName;
            }
        }

        /// <summary>
        /// Horizontal glyph ID to its vertical-writing glyph ID (GSUB kana vert/vrt2); empty when
        /// the font has none.
        /// </summary>
        public IDictionary<UInt16, UInt16> VirticalConvertList
        {
            get
            {
                return mVirticalConvertList;
            }
        }

        /// <summary>
        /// Reads every font of the file.
        /// </summary>
        /// <param name="fontPath">Font file path</param>
        /// <param name="enableAdvanced">true = the vrt2 feature, false = the vert feature</param>
        /// <returns>One entry per font of the file, or null when the file cannot be read</returns>
        public static OpenTypeFontInfo[] GetInfo(string fontPath, bool enableAdvanced)
        {
            try
            {
                using (FileStream stream = new FileStream(fontPath, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    FontDataReader reader = new FontDataReader(stream);

                    List<long> fontOffsets = new List<long>();
                    string tag = reader.ReadString(4, Encoding.ASCII);
                    if (tag == CollectionTag)
                    {
                        // TTC header: version, number of fonts, then one offset per font.
                        reader.ReadUInt32();
                        UInt32 fontCount = reader.ReadUInt32();
                        for (int i = 0; i < fontCount; i++)
                        {
                            fontOffsets.Add(reader.ReadUInt32());
                        }
                    }
                    else
                    {
                        fontOffsets.Add(0);
                    }

                    List<OpenTypeFontInfo> infos = new List<OpenTypeFontInfo>();
                    foreach (long fontOffset in fontOffsets)
                    {
                        infos.Add(ReadFont(reader, fontOffset, enableAdvanced));
                    }
                    return infos.ToArray();
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Reads the table directory at offset and the name and GSUB tables it points to.
        /// </summary>
        private static OpenTypeFontInfo ReadFont(FontDataReader reader, long offset, bool enableAdvanced)
        {
            reader.BaseStream.Position = offset;

            // Offset table: sfnt version, table count, search range, entry selector, range shift.
            reader.ReadUInt32();
            UInt16 tableCount = reader.ReadUInt16();
            reader.ReadUInt16();
            reader.ReadUInt16();
            reader.ReadUInt16();

            Dictionary<string, long> tableOffsets = new Dictionary<string, long>();
            for (int i = 0; i < tableCount; i++)
            {
                string tag = reader.ReadString(4, Encoding.ASCII);
                reader.ReadUInt32();
                UInt32 tableOffset = reader.ReadUInt32();
                reader.ReadUInt32();
                tableOffsets[tag] = tableOffset;
            }

            OpenTypeFontInfo info = new OpenTypeFontInfo();

            long nameOffset;
            if (tableOffsets.TryGetValue(NameTable.Tag, out nameOffset))
            {
                NameTable nameTable = new NameTable();
                nameTable.Read(reader, nameOffset);
                info.mFamilyName = nameTable.FamilyName;
                info.mFullFamilyName = nameTable.FullFamilyName;
            }

            long gsubOffset;
            if (tableOffsets.TryGetValue(GsubTable.Tag, out gsubOffset))
            {
                GsubTable gsubTable = new GsubTable();
                gsubTable.Read(reader, gsubOffset);
                info.mVirticalConvertList = gsubTable.GetVirticalConvertList(enableAdvanced);
            }

            return info;
        }
    }
}
