using System.Xml.Serialization;
using System.Windows;

namespace TELRIVIA.MLV5.Common.Design
{
	/// <summary>
	/// Enumeration encompassing the display type of file name
	/// </summary>
	public enum EnumDisplayType
	{
		/// <summary>
		/// Icon
		/// </summary>
        [DisplayString(ResourceKey="EnumDisplayType.Icon")]
        Icon,
		/// <summary>
		/// Detail
		/// </summary>
        [DisplayString(ResourceKey="EnumDisplayType.Detail")]
        Detail
    }
}
