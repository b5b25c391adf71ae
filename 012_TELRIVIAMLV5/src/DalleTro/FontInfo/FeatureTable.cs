/*
 * Holds one feature from a layout feature list: its tag, supplied by the caller, and the lookup
 * list indexes that Read takes from an absolute offset. The indexes point into the lookup list of
 * the owning table, which is how GsubTable.GetVirticalConvertList uses them.
 */
using System;
using System.Collections.Generic;

namespace DalleTro.FontInfo
{
    internal class FeatureTable
    {
        private string mTag;
        private UInt16 mFeatureParams;
        private List<UInt16> mLookupListIndexes;

        public FeatureTable(string tag)
        {
            mTag = tag;
            mLookupListIndexes = new List<UInt16>();
        }

        public string Tag
        {
            get
            {
                return mTag;
            }
        }

        public UInt16 FeatureParams
        {
            get
            {
                return mFeatureParams;
            }
        }

        /// <summary>
        /// Returns the live list, so callers can change it. Read clears and refills it.
        /// </summary>
        public List<UInt16> LookupListIndexes
        {
            get
            {
                return mLookupListIndexes;
            }
        }

        public void Read(FontDataReader reader, long offset)
        {
            mLookupListIndexes.Clear();

            reader.BaseStream.Position = offset;

            // The first word is the feature parameters offset. It is kept as a raw value and not
            // followed.
            mFeatureParams = reader.ReadUInt16();

            UInt16 lookupIndexCount = reader.ReadUInt16();
            for (int i = 0; i < lookupIndexCount; i++)
            {
                UInt16 lookupListIndex = reader.ReadUInt16();
                mLookupListIndexes.Add(lookupListIndex);
            }
        }
    }
}
