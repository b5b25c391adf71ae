using System;

namespace TELRIVIA.MLV5.Common.Design.Data
{
    /// <summary>
    /// 対応表(CSV)の列: marks a settings property as a column and names the resource key of the
    /// column's header text.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public sealed class CsvColumnAttribute : Attribute
    {
        /// <summary>列見出しの文字列のリソースキー</summary>
        public string NameTextResourceKey { get; set; }
    }
}
