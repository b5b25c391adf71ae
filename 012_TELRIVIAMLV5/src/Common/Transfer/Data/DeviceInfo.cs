/*
 * Stores a per-machine device serial number as XML in a fixed file under the common application
 * data folder. Load reads that file when it exists and otherwise returns a new instance with no
 * serial number. GenerateDeviceSerialNo assigns a fresh GUID string, and Save writes the whole
 * object back through the shared file helper.
 */
using System.IO;
using System.Security;
using System.Security.Cryptography;
using System.ServiceProcess;
using System.Xml.Serialization;
using System;

namespace TELRIVIA.MLV5.Common.Transfer.Data
{
    /// <summary>
    /// Device information.
    /// </summary>
    [Serializable]
    public class DeviceInfo : MLDataBase
    {
        public string DeviceSerialNo
        {
            get;
            set;
        }


        /// <summary>
        /// Built from Environment.SpecialFolder.CommonApplicationData, so every user account on the
        /// machine resolves to the same file.
        /// </summary>
        static string FilePath
        {
            get
            {
                return System.IO.Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                    @"TELRIVIA\MLV6.DeviceInfo.xml");
            }
        }

        public static bool Exists()
        {
            return System.IO.File.Exists(FilePath);
        }
        public void GenerateDeviceSerialNo()
        {
            DeviceSerialNo = GetNewDeviceSerialNo();
        }
        /// <summary>
        /// With no file, the try block returns nothing and the finally block creates an empty
        /// DeviceInfo, which the last return hands back. A read or deserialization exception still
        /// reaches the caller after finally runs.
        /// </summary>
        public static DeviceInfo Load()
        {
            DeviceInfo result = null;
            try
            {
                if (Exists())
                {
                    using (var fileStream = new FileStream(FilePath, FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        var xmlSerializer = new XmlSerializer(typeof(DeviceInfo));
                        result = xmlSerializer.Deserialize(fileStream) as DeviceInfo;
                        return result;
                    }
                }
            }
            finally
            {
                if (result == null)
                {
                    result = new DeviceInfo();
                }
            }
            return result;
        }

        public void Save()
        {
            string sErrorMessage;
            // Any result other than OK becomes an IOException carrying the helper's error message,
            // so a failed save cannot go unnoticed.
            if (File.Library.SaveFile(FilePath, this, out sErrorMessage, FileShare.Read) != File.EnumSaveResult.OK)
            {
                throw new IOException(sErrorMessage);
            }
        }

        /// <summary>
        /// Copies only DeviceSerialNo into a new instance.
        /// </summary>
        public override object Clone()
        {
            DeviceInfo oDeviceInfo = new DeviceInfo();
            oDeviceInfo.DeviceSerialNo = this.DeviceSerialNo;
            return oDeviceInfo;
        }

        /// <summary>
        /// Guid.ToString() uses the default "D" format: 32 hex digits in five hyphenated groups, 36
        /// characters in all.
        /// </summary>
        static string GetNewDeviceSerialNo()
        {
            return (System.Guid.NewGuid().ToString());
        }
    }
}
