/*
 * Computes the MD5 hash of a file's whole contents as lowercase hex without separators, or an
 * empty string if hashing throws. Both public overloads go through CalcMD5; the path overload owns
 * and disposes its stream, while the stream overload leaves the caller's stream open and rewound.
 */
using System;
using System.Security.Cryptography;
using System.IO;

namespace TELRIVIA.MLV5
{
	/// <summary>
	/// Checksumのクラスです。
	/// </summary>
	public static class CheckSum
	{
        /// <summary>
        /// Opening the file happens outside CalcMD5's try block, so a missing or locked file throws
        /// to the caller instead of yielding an empty string.
        /// </summary>
        public static string MD5(string filePath)
        {
            using (var oFileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
            {
                return CalcMD5(oFileStream, filePath);
            }
        }
        public static string MD5(FileStream oFileStream, string filePath)
        {
            return CalcMD5(oFileStream, filePath);
        }

        /// <summary>
        /// 引数で受け取ったファイルのMD5を生成します
        /// 戻り値は文字列で返ります
        /// </summary>
        /// <param name="oFileStream">MD5を算出するファイルのストリーム</param>
        /// <param name="filePath">MD5を算出するファイルへのパス</param>
        /// <returns></returns>     
        private static string CalcMD5(FileStream oFileStream, string filePath)
        {
            byte[] BYTE;
            string str = string.Empty;
            try
            {
                //バイト型配列、ハッシュ値に格納させるのはバイト型なので
                oFileStream.Seek(0, SeekOrigin.Begin);
                int len = (int)oFileStream.Length;
                BYTE = new byte[oFileStream.Length];

                oFileStream.Read(BYTE, 0, len);

                using (var oMD5Csp = new MD5CryptoServiceProvider())
                {
                    byte[] bResult = oMD5Csp.ComputeHash(BYTE);
                    /*
					1. FileStream 指定したファイルを開くもの、ファイルを開いた後は、stream変数の中に入っていく
					2. Read() streamの中身を、buffer配列に入っていくことで、最終的にfilenameファイルの中身がすべて、byte配列にはいる
					3. ComputeHash(BYTE) ハッシュ値を算出
					4. ハッシュ値をbyte型で返す
					5. BitConverter.ToString() 一文字ごとを"-"で区切って出力させる
					6. Replace() "-"を""空白に等しいので、空白で一文字ごとを区切らせると、一つの文字列としてbyteの値がくっつく
					*/
                    oFileStream.Seek(0, SeekOrigin.Begin);

                    // BitConverter gives uppercase pairs joined by hyphens, e.g. bytes 0xD4 0x1D
                    // become "D4-1D" and then "d41d"; the 16-byte MD5 yields 32 characters.
                    str = BitConverter.ToString(bResult).ToLower().Replace("-", "");
                }
                return str;
            }
            catch
            {
                // nop
            }
            return str;
        }
	}
}
