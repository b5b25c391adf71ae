/*
 * Parses a GSUB table and derives from it a glyph substitution map for vertical text. Read seeks
 * to the table's absolute offset and reads the version and three list offsets. It then walks the
 * script, feature and lookup lists, building a ScriptTable, FeatureTable or LookupTable for each
 * entry. Every child Read seeks on the shared reader, so the loops save and restore the position
 * around each entry. GetVirticalConvertList then joins the three lists: a script gives feature
 * indexes, a feature tag gives lookup indexes, and single-substitution subtables give the glyph
 * pairs. Read must run before it, since the lists start empty.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace DalleTro.FontInfo
{
    internal class GsubTable
    {
        public const string Tag = "GSUB";

        private UInt16 mMajourVersion;
        private UInt16 mMinorVersion;
        private List<ScriptTable> mScriptTables;
        private List<FeatureTable> mFeatureTables;
        private List<LookupTable> mLookupTables;

        public GsubTable()
        {
            mScriptTables = new List<ScriptTable>();
            mFeatureTables = new List<FeatureTable>();
            mLookupTables = new List<LookupTable>();

            return;
        }

        public UInt16 MajourVersion
        {
            get
            {
                return mMajourVersion;
            }
        }

        public UInt16 MinorVersion
        {
            get
            {
                return mMinorVersion;
            }
        }

        public IList<ScriptTable> ScriptTables
        {
            get
            {
                return mScriptTables.AsReadOnly();
            }
        }

        public IList<FeatureTable> FeatureTables
        {
            get
            {
                return mFeatureTables.AsReadOnly();
            }
        }

        public IList<LookupTable> LookupTables
        {
            get
            {
                return mLookupTables.AsReadOnly();
            }
        }


        public void Read(FontDataReader reader, long offset)
        {
            // Clearing all three lists keeps a second Read from appending to the results of the
            // first.
            mScriptTables.Clear();
            mFeatureTables.Clear();
            mLookupTables.Clear();

            reader.BaseStream.Position = offset;

            mMajourVersion = reader.ReadUInt16();
            mMinorVersion = reader.ReadUInt16();

            // { GSUB 共通部

            UInt16 scriptListOffset = reader.ReadUInt16();
            UInt16 featureListOffset = reader.ReadUInt16();
            UInt16 lookupListOffset = reader.ReadUInt16();

            reader.BaseStream.Position = offset + scriptListOffset;
            UInt16 scriptCount = reader.ReadUInt16();
            // Each script record is a 4-byte ASCII tag and a 2-byte offset. That offset is
            // relative to the script list start, not to the table start.
            for (int i = 0; i < scriptCount; i++)
            {
                string tag = reader.ReadString(4, Encoding.ASCII);
                UInt16 scriptOffset = reader.ReadUInt16();
                // The child Read moves the stream. Restoring the saved position puts the reader on
                // the next record, 6 bytes after the previous one.
                UInt64 nextPosition = (UInt64)reader.BaseStream.Position;

                ScriptTable script = new ScriptTable(tag);
                script.Read(reader, offset + scriptListOffset + scriptOffset);

                mScriptTables.Add(script);

                reader.BaseStream.Position = (long)nextPosition;
            }

            reader.BaseStream.Position = offset + featureListOffset;
            UInt16 featureCount = reader.ReadUInt16();
            // Feature records have the same 6-byte layout as script records. A FeatureTable's
            // position in mFeatureTables is the index that language system feature index lists
            // refer to.
            for (int i = 0; i < featureCount; i++)
            {
                string tag = reader.ReadString(4, Encoding.ASCII);
                UInt16 featureOffset = reader.ReadUInt16();
                UInt64 nextPosition = (UInt64)reader.BaseStream.Position;

                FeatureTable feature = new FeatureTable(tag);
                feature.Read(reader, offset + featureListOffset + featureOffset);

                mFeatureTables.Add(feature);

                reader.BaseStream.Position = (long)nextPosition;
            }

            reader.BaseStream.Position = offset + lookupListOffset;
            UInt16 lookupCount = reader.ReadUInt16();
            // Lookup records are bare 2-byte offsets from the lookup list start. The order of
            // mLookupTables matches the indexes stored in each feature.
            for (int i = 0; i < lookupCount; i++)
            {
                UInt16 lookupOffset = reader.ReadUInt16();
                UInt64 nextPosition = (UInt64)reader.BaseStream.Position;

                LookupTable lookup = new LookupTable();
                lookup.Read(reader, offset + lookupListOffset + lookupOffset);

                mLookupTables.Add(lookup);

                reader.BaseStream.Position = (long)nextPosition;
            }

            return;
        }

        public IDictionary<UInt16, UInt16> GetVirticalConvertList(bool enableAdvanced)
        {
            // enableAdvanced selects the vrt2 feature tag; otherwise vert is used.
            string targetTag;
            if (enableAdvanced)
            {
                targetTag = "vrt2";
            }
            else
            {
                targetTag = "vert";
            }

            FeatureTable targetFeature = null;
            // Only a script tagged kana is examined, and only its first LanguageSystemTables
            // entry. The first matching feature found ends both loops, and if none matches,
            // targetFeature stays null.
            foreach (ScriptTable lScript in mScriptTables)
            {
                // カタカナ対象であることを確認
                if (lScript.Tag == "kana")
                {
                    foreach (UInt16 lFeatureTableIndex in lScript.LanguageSystemTables[0].FeatureIndexList)
                    {
                        // 機能に対するタグがvertであることを確認
                        FeatureTable lFeatureTable = mFeatureTables[lFeatureTableIndex];

                        if (lFeatureTable.Tag == targetTag)
                        {
                            targetFeature = lFeatureTable;
                            break;
                        }
                    }
                }

                if (targetFeature != null)
                {
                    break;
                }
            }

            // With no matching feature the result is an empty dictionary rather than null.
            Dictionary<UInt16, UInt16> retVal = new Dictionary<UInt16, UInt16>();

            if (targetFeature != null)
            {
                // Pairs from all lookups of the feature are merged into one map. Where two
                // subtables map the same glyph, the later one in lookup and subtable order wins:
                // 100→200 followed by 100→201 leaves 201.
                foreach (UInt16 lLookupTableIndex in targetFeature.LookupListIndexes)
                {
                    LookupTable lLookupTable = mLookupTables[lLookupTableIndex];

                    foreach (SingleSubstitutionSubtable lSingleSubstitutionSubtable in lLookupTable.SingleSubstitutionSubtables)
                    {
                        IDictionary<UInt16, UInt16> lDic = lSingleSubstitutionSubtable.Substitutions;

                        foreach (ushort lKey in lDic.Keys)
                        {
                            retVal[lKey] = lDic[lKey];
                        }
                    }
                }
            }
            return retVal;
        }
    }
}
