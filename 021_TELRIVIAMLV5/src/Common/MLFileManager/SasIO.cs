/*
 * Returns the Cache folder under the roaming application data TELRIVIA\MLV6 folder, the same path
 * CommonIO.CacheRootPath builds.
 */
using System;
using System.IO;

namespace TELRIVIA.MLV5.Common.MLFileManager
{
    public class SasIO
    {
        public static string RootPath
        {
            get
            {
                return CommonIO.GetPathWithLongPathPrefix(Path.Combine(Path.Combine(Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), @"TELRIVIA\MLV6"), "Cache"));
            }
        }
    }
}
