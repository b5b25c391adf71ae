using System.Xml.Serialization;
using System.Windows;

namespace TELRIVIA.MLV5.Common.Design
{
	/// <summary>
	/// Enumeration encompassing the method for displaying one-dimensional graphics
	/// </summary>
	public enum EnumArrangement
	{
		/// <summary>
		/// Size
		/// </summary>
        [DisplayString(ResourceKey = "EnumArrangement.Size")]
        Size,
        /// <summary>
        /// Number
        /// </summary>
        [DisplayString(ResourceKey = "EnumArrangement.Number")]
        Number
	}
}
