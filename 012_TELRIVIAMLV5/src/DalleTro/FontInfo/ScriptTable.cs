using System;
using System.Collections.Generic;
using System.Text;

namespace DalleTro.FontInfo
{
    /// <summary>
    /// One GSUB script: its default language system (first in the list, when the font has one)
    /// followed by the language systems of the script's records.
    /// </summary>
    internal class ScriptTable
    {
        public const string DefaultLanguageSystemTag = "dflt";

        private string mTag;
        private List<LanguageSystemTable> mLanguageSystemTables;

        public ScriptTable(string tag)
        {
            mTag = tag;
            mLanguageSystemTables = new List<LanguageSystemTable>();
        }

        public string Tag
        {
            get
            {
                return mTag;
            }
        }

        public IList<LanguageSystemTable> LanguageSystemTables
        {
            get
            {
                // Callers get a read-only view; only Read changes the list.
                return mLanguageSystemTables.AsReadOnly();
            }
        }

        /// <summary>
        /// offset points at the script table; language system offsets are relative to it.
        /// </summary>
        public void Read(FontDataReader reader, long offset)
        {
            // Clearing first means that calling Read again does not add duplicate entries.
            mLanguageSystemTables.Clear();

            // All records are read before any language system is read, because each
            // LanguageSystemTable.Read moves the stream position away from the record list.
            reader.BaseStream.Position = offset;

            UInt16 defaultLangSysOffset = reader.ReadUInt16();
            UInt16 langSysCount = reader.ReadUInt16();

            List<KeyValuePair<string, UInt16>> records = new List<KeyValuePair<string, UInt16>>();
            for (int i = 0; i < langSysCount; i++)
            {
                string tag = reader.ReadString(4, Encoding.ASCII);
                UInt16 langSysOffset = reader.ReadUInt16();
                records.Add(new KeyValuePair<string, UInt16>(tag, langSysOffset));
            }

            // An offset of zero means the script has no default language system. In that case the
            // list starts directly with the record entries.
            if (defaultLangSysOffset != 0)
            {
                LanguageSystemTable defaultTable = new LanguageSystemTable(true, DefaultLanguageSystemTag);
                defaultTable.Read(reader, offset + defaultLangSysOffset);
                mLanguageSystemTables.Add(defaultTable);
            }

            foreach (KeyValuePair<string, UInt16> record in records)
            {
                LanguageSystemTable table = new LanguageSystemTable(false, record.Key);
                // Record offsets are measured from the start of the script table, not from the
                // start of the stream.
                table.Read(reader, offset + record.Value);
                mLanguageSystemTables.Add(table);
            }

            return;
        }
    }
}
