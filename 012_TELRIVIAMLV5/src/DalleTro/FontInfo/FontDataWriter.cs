/*
 * Mirrors FontDataReader for output. Integers are written in big-endian order by taking
 * BitConverter's host-order bytes and reversing them on a little-endian host. Strings and single
 * bytes go to the underlying BinaryWriter as they are. Position is left to callers through
 * BaseStream.
 */
using System;
using System.Text;
using System.IO;

namespace DalleTro.FontInfo
{
    internal class FontDataWriter
    {
        private BinaryWriter mWriter;

        public FontDataWriter(Stream output)
        {
            mWriter = new BinaryWriter(output);
        }

        public Stream BaseStream
        {
            get
            {
                return mWriter.BaseStream;
            }
        }

        /// <summary>
        /// Writes only the encoded bytes, with no length prefix or terminator. Whoever reads them
        /// back must know the byte count, as ReadString expects.
        /// </summary>
        public void Write(string data, Encoding encoding)
        {
            byte[] bytes = encoding.GetBytes(data);
            mWriter.Write(bytes);
        }

        public void Write(byte data)
        {
            mWriter.Write(data);
        }

        public void Write(UInt16 data)
        {
            byte[] bytes = BitConverter.GetBytes(data);
            this.WriteBytesInternal(bytes);
        }
        public void Write(Int16 data)
        {
            byte[] bytes = BitConverter.GetBytes(data);
            this.WriteBytesInternal(bytes);
        }

        public void Write(UInt32 data)
        {
            byte[] bytes = BitConverter.GetBytes(data);
            this.WriteBytesInternal(bytes);
        }
        public void Write(Int32 data)
        {
            byte[] bytes = BitConverter.GetBytes(data);
            this.WriteBytesInternal(bytes);
        }

        public void Write(UInt64 data)
        {
            byte[] bytes = BitConverter.GetBytes(data);
            this.WriteBytesInternal(bytes);
        }
        public void Write(Int64 data)
        {
            byte[] bytes = BitConverter.GetBytes(data);
            this.WriteBytesInternal(bytes);
        }


        /// <summary>
        /// Reverses a copy and leaves the passed array as it was. For example, BitConverter gives
        /// 258 as UInt16 in the bytes 0x02 0x01 on a little-endian host, and this writes them as
        /// 0x01 0x02, matching what FontDataReader.ReadUInt16 turns back into 258.
        /// </summary>
        private void WriteBytesInternal(byte[] data)
        {
            byte[] targetData;
            if (BitConverter.IsLittleEndian)
            {
                targetData = new byte[data.Length];
                Array.Copy(data, targetData, data.Length);
                Array.Reverse(targetData);
            }
            else
            {
                targetData = data;
            }
            mWriter.Write(targetData);
        }
    }
}
