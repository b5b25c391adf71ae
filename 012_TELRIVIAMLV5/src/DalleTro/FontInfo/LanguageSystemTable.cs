/*
 * Holds one language system record of a script. The default flag and tag come from the caller, and
 * Read fills the lookup order, required feature index and feature index list from an absolute
 * stream offset. The feature indexes point into the feature list of the owning GSUB table, where
 * GsubTable.GetVirticalConvertList looks them up.
 */
using System;
using System.Collections.Generic;

namespace DalleTro.FontInfo
{
    internal class LanguageSystemTable
    {
        private Boolean mIsDefault;

        private string mTag;
        private UInt16 mLookupOrder;
        private UInt16 mReqFeatureIndex;
        private List<UInt16> mFeatureIndexes;

        public LanguageSystemTable(Boolean isDefault, string tag)
        {
            mIsDefault = isDefault;
            mTag = tag;

            mFeatureIndexes = new List<UInt16>();
        }

        public Boolean IsDefault
        {
            get
            {
                return mIsDefault;
            }
        }

        public string Tag
        {
            get
            {
                return mTag;
            }
        }

        public UInt16 LookupOrder
        {
            get
            {
                return mLookupOrder;
            }
        }

        public UInt16 ReqFeatureIndex
        {
            get
            {
                return mReqFeatureIndex;
            }
        }

        /// <summary>
        /// The live list is returned, not a read-only copy, so changes made by callers persist
        /// until the next Read clears it.
        /// </summary>
        public IList<UInt16> FeatureIndexList
        {
            get
            {
                return mFeatureIndexes;
            }
        }

        public void Read(FontDataReader reader, long offset)
        {
            mFeatureIndexes.Clear();
            reader.BaseStream.Position = offset;

            // { Language System Table

            mLookupOrder = reader.ReadUInt16();
            mReqFeatureIndex = reader.ReadUInt16();

            // The count word is followed directly by that many 2-byte indexes. A count of 0 leaves
            // the list empty.
            UInt16 featureIndexCount = reader.ReadUInt16();
            for (int i = 0; i < featureIndexCount; i++)
            {
                UInt16 featureIndex = reader.ReadUInt16();
                mFeatureIndexes.Add(featureIndex);
            }
            return;
        }
    }
}
