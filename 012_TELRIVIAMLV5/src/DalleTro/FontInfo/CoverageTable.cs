/*
 * Parses a coverage table from a big-endian font stream into a flat list of glyph IDs, kept in
 * file order. Read seeks to the given absolute offset and checks the format word. It then fills
 * the list either from a plain glyph array or by expanding glyph ranges, and GlyphIds exposes the
 * result as a read-only view.
 */
using System;
using System.Collections.Generic;

namespace DalleTro.FontInfo
{
    internal class CoverageTable
    {
        private List<UInt16> mGlyphIds;

        public CoverageTable()
        {
            mGlyphIds = new List<UInt16>();
        }

        public IList<UInt16> GlyphIds
        {
            get
            {
                return mGlyphIds.AsReadOnly();
            }
        }

        public void Read(FontDataReader reader, long offset)
        {
            // Clearing first lets one instance be read again. A format other than 1 or 2 leaves
            // the list empty.
            mGlyphIds.Clear();

            reader.BaseStream.Position = offset;

            UInt16 coverageFormat = reader.ReadUInt16();

            switch (coverageFormat)
            {
                case 0x0001:
                    {
                        UInt16 glyphCount = reader.ReadUInt16();
                        for (int i = 0; i < glyphCount; i++)
                        {
                            UInt16 glyphId = reader.ReadUInt16();
                            mGlyphIds.Add(glyphId);
                        }
                    }
                    break;
                case 0x0002:
                    {
                        // Each range record is three words. startCoverageIndex is read only to
                        // move the stream to the next record. A range from 10 to 12 adds 10, 11
                        // and 12.
                        UInt16 rangeCount = reader.ReadUInt16();
                        for (int i = 0; i < rangeCount; i++)
                        {
                            UInt16 startGlyphId = reader.ReadUInt16();
                            UInt16 endGlyphId = reader.ReadUInt16();
                            UInt16 startCoverageIndex = reader.ReadUInt16();

                            // Each range is expanded inclusively. The counter is an int so that a
                            // range ending at 0xFFFF also ends the loop.
                            for (int temp = startGlyphId; temp <= endGlyphId; temp++)
                            {
                                mGlyphIds.Add((UInt16)temp);
                            }
                        }
                    }
                    break;
            }
        }
    }
}
