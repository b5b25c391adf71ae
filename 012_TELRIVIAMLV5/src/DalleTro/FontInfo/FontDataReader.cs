/*
 * Wraps a BinaryReader to read big-endian font data. Multi-byte integers are read as raw bytes,
 * put into host order, then converted with BitConverter. Callers manage the position through
 * BaseStream, and the table readers set it before each structure.
 */
using System;
using System.Text;
using System.IO;

namespace DalleTro.FontInfo
{
    internal class FontDataReader
    {
        private BinaryReader mReader;

        public FontDataReader(Stream input)
        {
            mReader = new BinaryReader(input);
        }

        public Stream BaseStream
        {
            get
            {
                return mReader.BaseStream;
            }
        }

        /// <summary>
        /// byteCount is a number of bytes, not characters. With a two-byte encoding, 8 bytes give 4
        /// characters.
        /// </summary>
        public string ReadString(int byteCount, Encoding encoding)
        {
            byte[] data = mReader.ReadBytes(byteCount);
            return encoding.GetString(data);
        }

        public byte ReadByte()
        {
            return mReader.ReadByte();
        }

        public UInt16 ReadUInt16()
        {
            byte[] data = this.ReadBytesInternal(2);
            return BitConverter.ToUInt16(data, 0);
        }
        public Int16 ReadInt16()
        {
            byte[] data = this.ReadBytesInternal(2);
            return BitConverter.ToInt16(data, 0);
        }

        public UInt32 ReadUInt32()
        {
            byte[] data = this.ReadBytesInternal(4);
            return BitConverter.ToUInt32(data, 0);
        }
        public Int32 ReadInt32()
        {
            byte[] data = this.ReadBytesInternal(4);
            return BitConverter.ToInt32(data, 0);
        }

        public UInt64 ReadUInt64()
        {
            byte[] data = this.ReadBytesInternal(8);
            return BitConverter.ToUInt64(data, 0);
        }
        public Int64 ReadInt64()
        {
            byte[] data = this.ReadBytesInternal(8);
            return BitConverter.ToInt64(data, 0);
        }

        /// <summary>
        /// On a little-endian host the bytes are reversed, so the data bytes 0x01 0x02 read as
        /// UInt16 give 0x0102 = 258. If the stream ends early, ReadBytes returns fewer bytes and
        /// the BitConverter call then throws.
        /// </summary>
        private byte[] ReadBytesInternal(int count)
        {
            byte[] data = mReader.ReadBytes(count);
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(data);
            }
            return data;
        }
    }
}
