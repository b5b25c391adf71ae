using System.Xml.Serialization;
using System.Windows;

namespace TELRIVIA.MLV5.Common.Design
{
	/// <summary>
	/// Enumeration encompassing the display orientation of table's header
	/// </summary>
	public enum EnumOrientation
	{
		/// <summary>
		/// Horizontal
		/// </summary>
        [DisplayString(ResourceKey="EnumOrientation.Horizontal")]
        Horizontal,
		/// <summary>
		/// Vertical
		/// </summary>
        [DisplayString(ResourceKey="EnumOrientation.Vertical")]
        Vertical
    }
}
