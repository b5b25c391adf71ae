using System;
using System.Collections.Generic;

namespace DalleTro.FontInfo
{
    /// <summary>
    /// A GSUB lookup type 1 subtable: each glyph of the coverage is replaced by one glyph, either
    /// by a fixed delta (format 1) or from a list (format 2).
    /// </summary>
    internal class SingleSubstitutionSubtable
    {
        private UInt16 mSubstFormat;
        private Dictionary<UInt16, UInt16> mSubstitutions;

        public SingleSubstitutionSubtable()
        {
            mSubstitutions = new Dictionary<UInt16, UInt16>();
        }

        public UInt16 SubstFormat
        {
            get
            {
                return mSubstFormat;
            }
        }

        /// <summary>
        /// Glyph ID to its substitute glyph ID.
        /// </summary>
        public IDictionary<UInt16, UInt16> Substitutions
        {
            get
            {
                return mSubstitutions;
            }
        }

        /// <summary>
        /// offset points at the subtable; the coverage offset is relative to it. Other formats
        /// leave the map empty.
        /// </summary>
        public void Read(FontDataReader reader, long offset)
        {
            mSubstitutions.Clear();

            reader.BaseStream.Position = offset;

            mSubstFormat = reader.ReadUInt16();
            UInt16 coverageOffset = reader.ReadUInt16();

            switch (mSubstFormat)
            {
                case 0x0001:
                    {
                        Int16 deltaGlyphId = reader.ReadInt16();

                        CoverageTable coverage = new CoverageTable();
                        coverage.Read(reader, offset + coverageOffset);

                        // The addition is modulo 65536, as the format defines.
                        foreach (UInt16 glyphId in coverage.GlyphIds)
                        {
                            mSubstitutions[glyphId] = unchecked((UInt16)(glyphId + deltaGlyphId));
                        }
                    }
                    break;
                case 0x0002:
                    {
                        UInt16 glyphCount = reader.ReadUInt16();
                        List<UInt16> substitutes = new List<UInt16>();
                        for (int i = 0; i < glyphCount; i++)
                        {
                            substitutes.Add(reader.ReadUInt16());
                        }

                        CoverageTable coverage = new CoverageTable();
                        coverage.Read(reader, offset + coverageOffset);

                        // The n-th glyph of the coverage takes the n-th substitute.
                        for (int i = 0; i < coverage.GlyphIds.Count && i < substitutes.Count; i++)
                        {
                            mSubstitutions[coverage.GlyphIds[i]] = substitutes[i];
                        }
                    }
                    break;
            }

            return;
        }
    }
}
