using System;

namespace TELRIVIA.MLV5.Common.Design.Data
{
    /// <summary>
    /// プロパティを対応表(CSV)の列に出さない印。
    /// A marker on a settings property; it carries no data.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public sealed class NotMappedAttribute : Attribute
    {
    }
}
