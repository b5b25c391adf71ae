using System;
using System.Windows;

namespace TELRIVIA.MLV5.Common.Design
{
	/// <summary>
	/// Enumeration encompassing the Type of edit object
	/// </summary>
	public enum EnumObjectType
	{
		/// <summary>
		/// Text
		/// </summary>
		Text,
		/// <summary>
		/// Barcode
		/// </summary>
		Barcode,
		/// <summary>
		/// Two dimension bar code
		/// </summary>
		TwoDimensionCode,
		/// <summary>
		/// Double-Sided Composite Symbol
		/// </summary>
		CompositeSymbol,
        /// <summary>
        /// Image
        /// </summary>
        Graphic,
		/// <summary>
		/// Line
		/// </summary>
		Line,
        /// <summary>
        /// Rectangle
        /// </summary>
        Rectangle,
        /// <summary>
        /// Triangle
        /// </summary>
        Triangle,
        /// <summary>
        /// Circle
        /// </summary>
        Circle,
        /// <summary>
        /// AutoShape
        /// </summary>
        AutoShape,
        /// <summary>
        /// Table
        /// </summary>
        Table,
        /// <summary>
        /// Reverse area
        /// </summary>
        Reverse,
		/// <summary>
		/// Red area
		/// </summary>
		RedArea,
        /// <summary>
        /// Command
        /// </summary>
        Command,
        /// <summary>
        /// RFID
        /// </summary>
        Rfid,
	}
}
