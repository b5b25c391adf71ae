/*
 * Distinguishes barcode from annotation data; Barcode is 0, the default value.
 */
namespace TELRIVIA.MLV5.Common.Design.Data
{
	public enum DataTypes
	{
		Barcode,
		Annotation
	}
}
