/*
 * Stores text records in a memory-mapped file as length-prefixed UTF-8, with a 4-byte big-endian
 * byte count followed by the bytes. WriteLine appends at the stream's position and, when capacity
 * runs out, replaces both the mapped file and the view stream through its ref parameters. ReadLine
 * and ReadFields read one record from the current position, and EndOfData peeks at the next prefix
 * and rewinds when a record follows.
 */
using System;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Text;

namespace TELRIVIA.MLV5.Common.Print
{
    // メモリマップドファイル操作を扱うヘルパークラス
    public class MemoryMappedStreamController
    {
        // 拡張する単位(byte)
        public const long BlockSize = 1024000;

        // 1レコード単位で書き込み
        public static bool WriteLine(ref MemoryMappedFile oMappedFile, ref MemoryMappedViewStream oStream, string sLine)
        {
            // 書き込みデータのバイト配列を生成
            byte[] bLine = Encoding.UTF8.GetBytes(sLine);
            // The file grows when the prefix plus the data would pass capacity. The new size is
            // the old capacity plus the record plus 4 plus BlockSize. With capacity 1024000,
            // position 1023990 and a 20-byte record, 1024014 is needed, so the new file is
            // 1024000+20+4+1024000 = 2048024 bytes.
            if (4 + bLine.Length + oStream.Position > oStream.Capacity)
            {
                // lengthを取得
                long length = oStream.Position;
                // 新規MemoryMappedFileを作成
                MemoryMappedFile newMemoryMappedFile = MemoryMappedFile.CreateNew(Path.GetRandomFileName(), oStream.Capacity + bLine.Length + 4 + BlockSize);
                var newStream = newMemoryMappedFile.CreateViewStream();
                // 0からstreamおよびnewStreamにcopyする
                oStream.Position = 0;
                // The whole old view is copied from position 0, so every record written so far
                // moves to the new file before the old objects are disposed. Any other reference
                // to the old file or stream is left pointing at disposed objects.
                oStream.CopyTo(newStream);
                // 2つのstreamを解放
                oStream.Dispose();
                oMappedFile.Dispose();
                // newMemoryMappedFileをoMappedFile、oStreamに代入
                oMappedFile = newMemoryMappedFile;
                oStream = newStream;
                // 位置をlengthに移動
                oStream.Position = length;
            }

            // 配列サイズを4byte書き込み
            oStream.WriteByte((byte)(bLine.Length >> 24));
            oStream.WriteByte((byte)(bLine.Length >> 16));
            oStream.WriteByte((byte)(bLine.Length >> 8));
            oStream.WriteByte((byte)(bLine.Length));

            // バイト配列のデータ書込み
            oStream.Write(bLine, 0, bLine.Length);

            return true;
        }

        // 1レコード読み込み
        public static bool ReadLine(MemoryMappedViewStream oStream, out string sLine)
        {
            // 配列サイズを4byte読み込み
            int size = 0 | (oStream.ReadByte() << 24) | (oStream.ReadByte() << 16) | (oStream.ReadByte() << 8) | (oStream.ReadByte() << 0);

            byte[] bLine = new byte[size];
            oStream.Read(bLine, 0, bLine.Length);
            sLine = Encoding.UTF8.GetString(bLine);

            return true;
        }

        // 指定された区切り文字で分割された文字列を取得
        public static string[] ReadFields(MemoryMappedViewStream oStream)
        {
            string sLine;
            if (!ReadLine(oStream, out sLine))
            {
                return null;
            }

            string[] sResult;
            // Splits the record at commas, using double quotes as the quote character, and returns
            // null when that parse fails.
            if (!LibString.AnalyzeDelimitedText(sLine, ',', '"', true, false, out sResult))
            {
                return null;
            }

            return sResult;
        }

        // EOF(End Of File)判定
        public static bool EndOfData(MemoryMappedViewStream oStream)
        {
            // 配列サイズを4byte読み込み
            int size = 0;
            // A -1 from ReadByte means the stream has ended. A zero prefix is also treated as the
            // end, which matches the zero-filled unwritten tail of a new mapped file.
            for (int i = 0; i < 4; ++i)
            {
                int b = oStream.ReadByte();
                if (b == -1)
                {
                    return true;
                }

                size = (size << 8) | b;
            }

            if (0 < size)
            {
                // Rewinds past the 4 prefix bytes so the next ReadLine starts at the record's
                // prefix.
                oStream.Position = oStream.Position - 4;
                return false;
            }

            return true;
        }

    }
}
