/*
 * Reads one name record: four ID words, the string length and its offset, and then the string
 * itself from the string storage area. Read expects the reader to be positioned at the record and
 * leaves it at the next record, so NameTable can call it in a loop.
 */
using System;
using System.Text;

namespace DalleTro.FontInfo
{
    internal class NameRecord
    {
        private UInt16 mPlatformId;
        private UInt16 mEncodingId;
        private UInt16 mLanguageId;
        private UInt16 mNameId;
        private string mName;

        public UInt16 PlatformId
        {
            get
            {
                return mPlatformId;
            }
        }

        public UInt16 EncodingId
        {
            get
            {
                return mEncodingId;
            }
        }

        public UInt16 LanguageId
        {
            get
            {
                return mLanguageId;
            }
        }

        public UInt16 NameId
        {
            get
            {
                return mNameId;
            }
        }

        public string Name
        {
            get
            {
                return mName;
            }
        }

        public void Read(FontDataReader fontDataReader, Int64 stringOffset)
        {
            mPlatformId = fontDataReader.ReadUInt16();
            mEncodingId = fontDataReader.ReadUInt16();
            mLanguageId = fontDataReader.ReadUInt16();
            mNameId = fontDataReader.ReadUInt16();
            Int32 length = fontDataReader.ReadUInt16();
            // offset is relative to stringOffset, the absolute start of string storage passed in
            // by NameTable.
            UInt16 offset = fontDataReader.ReadUInt16();

            Int64 nextPosition = fontDataReader.BaseStream.Position;

            fontDataReader.BaseStream.Position = stringOffset + (Int64)offset;


            // unicodeFFFE is big-endian UTF-16, and length counts bytes, so a length of 12 gives a
            // 6-character name.
            Encoding encoding = Encoding.GetEncoding("unicodeFFFE");

            mName = fontDataReader.ReadString(length, encoding);

            // Returning to the saved position, 12 bytes past the record start, lets the next
            // record be read in sequence.
            fontDataReader.BaseStream.Position = nextPosition;

            return;
        }
    }
}
