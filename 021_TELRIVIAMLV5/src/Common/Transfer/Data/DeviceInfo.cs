/*
 * Keeps one device serial number per machine in an XML file under the common application data
 * folder. Load deserializes that file if it exists, and otherwise returns a new instance whose
 * DeviceSerialNo is null. GenerateDeviceSerialNo only sets a new GUID string in memory, and Save
 * writes it through File.Library.SaveFile, throwing IOException on failure.
 */
using System;
using System.IO;
using System.Xml.Serialization;

namespace TELRIVIA.MLV5.Common.Transfer.Data
{
    /// <summary>
    ///デバイス情報
    /// </summary>
    public class DeviceInfo : MLDataBase
    {
        /// <summary>
        /// 保管先フォルダ
        /// </summary>
        private static string FilePath
        {
            // CommonApplicationData is a machine-wide folder, so every user account on the machine
            // reads the same file.
            get { return Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData), @"TELRIVIA\MLV6.DeviceInfo.xml"); }
        }

        /// <summary>
        /// デバイスシリアルIDゲットター／セッター
        /// </summary>
        public string DeviceSerialNo { get; set; }

        /// <summary>
        /// シリアルファイルの存在確認
        /// </summary>
        /// <returns></returns>
        public static bool Exists()
        {
            return System.IO.File.Exists(FilePath);
        }

        /// <summary>
        /// デバイスシリアルID生成
        /// </summary>
        public void GenerateDeviceSerialNo()
        {
            // Replaces any existing serial in memory only. Nothing is written to disk until Save
            // is called.
            DeviceSerialNo = GetNewDeviceSerialNo();
        }

        /// <summary>
        /// デバイスIDファイル読込み
        /// </summary>
        /// <returns></returns>
        public static DeviceInfo Load()
        {
            DeviceInfo dataObject = null;
            try
            {
                if (Exists())
                {
                    // The file is opened read-only with FileShare.Read, so other readers may open
                    // it at the same time but writers are blocked.
                    using (FileStream oStream = new FileStream(FilePath, FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        XmlSerializer serializer = new XmlSerializer(typeof(DeviceInfo));
                        dataObject = serializer.Deserialize(oStream) as DeviceInfo;
                        return dataObject;
                    }
                }
            }
            finally
            {
                if (dataObject == null)
                {
                    dataObject = new DeviceInfo();
                }
            }
            return dataObject;
        }

        /// <summary>
        /// デバイスIDファイル保管
        /// </summary>
        public void Save()
        {
            string sError;
            // Any result other than Success becomes an IOException carrying the error text that
            // SaveFile returned.
            if (File.Library.SaveFile(FilePath, this, out sError, FileShare.Read) != File.EnumSaveFileResult.Success)
            {
                throw new IOException(sError);
            }
        }

        /// <summary>
        /// Clone
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            return new DeviceInfo()
            {
                DeviceSerialNo = this.DeviceSerialNo,
            };
        }

        /// <summary>
        /// Get New DeviceSerialNo
        /// </summary>
        private static string GetNewDeviceSerialNo()
        {
            // Guid.ToString() yields 36 characters: 32 hex digits in hyphen-separated groups of
            // 8-4-4-4-12.
            return Guid.NewGuid().ToString();
        }
    }
}
