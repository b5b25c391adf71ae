/*
 * Data source kinds: InternalData 0, ExternalFile 1, ODBC 2, Other 3.
 */
namespace TELRIVIA.MLV5.Common.Input
{
	public enum EnumDataSourceType
	{
		InternalData,
		ExternalFile,
		ODBC,
		Other
	}
}
