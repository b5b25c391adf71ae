/*
 * Checks, typically right after deserialization, that a value read into an enum field is one of
 * that enum's declared members, and throws SerializationException otherwise.
 */
using System;
using System.Runtime.Serialization;

namespace TELRIVIA.MLV5.Common.File
{
    /// <summary>
    /// 読み込んだデータの列挙値の検証
    /// </summary>
    public static class EnumValidation
    {
        /// <summary>
        /// 列挙型に定義されていない値なら例外にする（デシリアライズ直後の検査に使う）
        /// </summary>
        /// <exception cref="SerializationException">定義されていない値の場合</exception>
        public static void DoValidateDefinedEnumValue<T>(T value) where T : struct
        {
            // Enum.IsDefined matches only named values, so a flags combination such as 1|2 that
            // has no member of its own is rejected.
            if (!Enum.IsDefined(typeof(T), value))
            {
                throw new SerializationException(string.Format("'{0}' is not a defined value of {1}.", value, typeof(T).Name));
            }
        }
    }
}
