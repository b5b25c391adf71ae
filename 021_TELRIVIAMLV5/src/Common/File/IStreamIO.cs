/*
 * Contract pairing Serialize of one object with a Deserialize that returns an object.
 */
namespace TELRIVIA.MLV5.Common.File
{
	public interface IStreamIO
	{
		void Serialize(object objects);

		object Deserialize();
	}
}
