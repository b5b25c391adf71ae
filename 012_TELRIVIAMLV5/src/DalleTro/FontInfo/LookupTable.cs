/*
 * Reads one lookup table: its type, flag, subtable offsets and mark filtering set word. Only
 * lookups of type 1, single substitution, have their subtables parsed into
 * SingleSubstitutionSubtable objects. For other types the offsets are read and passed over, so
 * SingleSubstitutionSubtables stays empty. GsubTable reads these tables through its lookup list,
 * and GetVirticalConvertList collects their substitutions.
 */
using System;
using System.Collections.Generic;

namespace DalleTro.FontInfo
{
    internal class LookupTable
    {
        public enum GsubLookupType : ushort
        {
            SingleSubstitution = 1,
        }

        private UInt16 mLookupType;
        private UInt16 mLookupFlag;
        private List<SingleSubstitutionSubtable> mSingleSubstitutionSubtables;
        private UInt16 mMarkFilteringSet;

        public LookupTable()
        {
            mSingleSubstitutionSubtables = new List<SingleSubstitutionSubtable>();
        }

        public UInt16 LookupType
        {
            get
            {
                return mLookupType;
            }
        }

        public UInt16 LookupFlag
        {
            get
            {
                return mLookupFlag;
            }
        }

        public IList<SingleSubstitutionSubtable> SingleSubstitutionSubtables
        {
            get
            {
                return mSingleSubstitutionSubtables;
            }
        }

        public UInt16 MarkFilteringSet
        {
            get
            {
                return mMarkFilteringSet;
            }
        }

        public void Read(FontDataReader reader, long offset)
        {
            mSingleSubstitutionSubtables.Clear();
            reader.BaseStream.Position = offset;

            mLookupType = reader.ReadUInt16();
            mLookupFlag = reader.ReadUInt16();

            UInt16 subTableCount = reader.ReadUInt16();
            for (int i = 0; i < subTableCount; i++)
            {
                // Subtable offsets are relative to the start of this lookup table. With the lookup
                // at 2000 and an offset of 8, the subtable is read at 2008.
                Int32 subTableOffset = reader.ReadUInt16();
                Int64 nextPosition = reader.BaseStream.Position;

                if (mLookupType == (ushort)GsubLookupType.SingleSubstitution)
                {
                    SingleSubstitutionSubtable subTable = new SingleSubstitutionSubtable();
                    subTable.Read(reader, offset + subTableOffset);
                    mSingleSubstitutionSubtables.Add(subTable);
                }

                // Restoring the position after each subtable keeps the reader on the offset array.
                // After the loop it sits just past the last offset, which is where the next word
                // is read from.
                reader.BaseStream.Position = nextPosition;
            }

            mMarkFilteringSet = reader.ReadUInt16();

            return;
        }
    }
}
