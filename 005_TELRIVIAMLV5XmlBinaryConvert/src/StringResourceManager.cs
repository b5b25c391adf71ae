/*
 * Loads the shared string resources first, then this tool's own dictionary.
 */
using TELRIVIA.MLV5.XmlBinaryConvert.App;

namespace TELRIVIA.MLV5.XmlBinaryConvert
{
    class StringResourceManager
    {
        public static void Load()
        {
            TELRIVIA.MLV5.StringResourceManager.Load();
            StringResource.Load();
        }
    }
}
