/*
 * Holds the file version to write on output, defaulting to MLFile.ApplicationFileVersionMLV6 cast
 * to EnumMLFileVersion; Clone copies it into a new item.
 */
using System.IO;

using TELRIVIA.MLV5.Common.App;

namespace TELRIVIA.MLV5.Common.File.Data
{
    public class OutputFileVersionItem : MLDataBase
    {
        private EnumMLFileVersion m_eOutputFileVersion = (EnumMLFileVersion)MLFile.ApplicationFileVersionMLV6;

        public EnumMLFileVersion OutputFileVersion
        {
            get
            {
                return m_eOutputFileVersion;
            }
            set
            {
                m_eOutputFileVersion = value;
            }
        }

        public override object Clone()
        {
            OutputFileVersionItem newItem = new OutputFileVersionItem();
            newItem.OutputFileVersion = OutputFileVersion;

            return newItem;
        }
    }
}
