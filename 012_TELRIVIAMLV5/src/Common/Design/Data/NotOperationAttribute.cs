using System;

namespace TELRIVIA.MLV5.Common.Design.Data
{
    /// <summary>
    /// プロパティを一括操作の対象にしない印。
    /// A marker on a settings property; it carries no data.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public sealed class NotOperationAttribute : Attribute
    {
    }
}
