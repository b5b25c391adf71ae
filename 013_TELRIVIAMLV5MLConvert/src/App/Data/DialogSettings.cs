/*
 * Holds the converter's dialog options and persists them as XML in the user's application data
 * folder. These are an editing flag that is not saved, a precision flag for font conversion, and a
 * file version. Load deserializes the file with XmlSerializer when it exists and returns a default
 * instance when the file is missing or unreadable. Save creates the folder if needed and hands the
 * writing to Library.SaveFile. Clone copies only the persisted values. The nested Const supplies
 * the version number that new instances start with.
 */
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.App.Data.Log;
using TELRIVIA.MLV5.Common.File;
using System;
using System.IO;
using System.Xml.Serialization;

namespace TELRIVIA.MLV5.MLConvert.App.Data
{
    /// <summary>
    /// 환경설정
    /// </summary>
    [Serializable]
    public class DialogSettings
    {
        #region 변수
        /// <summary>
        /// Exposed only through IsEditing, which is marked XmlIgnore, so it is never written to the
        /// file and is false after Load.
        /// </summary>
        private bool m_bIsEditings;              // 편집할 수 있는지 여부

        private bool m_bConvertPrecision;       // 폰트 변환시 떨림시 사용할 정밀도 기능
        /// <summary>
        /// New instances, and files without this element, get the current constant (1); after Load
        /// it holds the file's value instead, which need not equal ApplicationFileVersion.
        /// </summary>
        private int m_nFileVersion = Const.ApplicationFileVersion;              // 파일 버전(MajorVersion 뭐가 아니라 호환성 여부에 따라 설정해라)        
        #endregion

        public DialogSettings()
        {
            m_bIsEditings = false;
            m_bConvertPrecision = false;
            
        }

        /// <summary>
        /// 편집할 수 있는지 여부
        /// </summary>
        [XmlIgnore]
        public bool IsEditing
        {
            get
            {
                return m_bIsEditings;
            }
            set
            {
                m_bIsEditings = value;
            }
        }

        /// <summary>
        /// 어플리케이션의 참조용 파일 버전
        /// (어플리케이션 버전이 올라간다 무조건 이 파일이 동일한 버전으로 간다는 건 아니니 주의!)
        /// </summary>
        public int FileVersion
        {
            get
            {
                return m_nFileVersion;
            }
            set
            {
                // The guard only skips a redundant assignment; nothing else depends on it.
                if (m_nFileVersion != value)
                {
                    m_nFileVersion = value;
                }
            }
        }

        /// <summary>
        /// 애플리케이션의 참조용 파일 버전
        /// </summary>
        [XmlIgnore]
        public static int ApplicationFileVersion
        {
            get
            {
                return Const.ApplicationFileVersion;
            }
        }

        /// <summary>
        /// 폰트 변환시 떨림시 사용할 정밀도 기능
        /// </summary>
        public bool ConvertPrecision
        {
            get { return m_bConvertPrecision; }
            set { m_bConvertPrecision = value; }
        }

        /// <summary>
        /// 데이터파일 폴더
        /// </summary>
        private static string DataFolder
        {
            get
            {
                // Resolved per user from the roaming ApplicationData folder with the TELRIVIA\MLV6
                // subfolder appended; Save creates it on demand.
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"TELRIVIA\MLV6");
            }
        }

        private static string FilePath
        {
            get
            {
                return Path.Combine(DataFolder, "MLConvert.DialogSettings.xml");
            }
        }

        /// <summary>
        /// 로드
        /// </summary>
        /// <param name="sError">에러</param>
        /// <param name="bIsSuccess">성공 유무</param>
        /// <returns></returns>
        public static DialogSettings Load(out string sError, out bool bIsSuccess)
        {
            DialogSettings oDialogSettings = null;
            sError = string.Empty;
            bIsSuccess = true;

            // A missing file is not an error: bIsSuccess stays true and the caller gets defaults.
            try
            {
                if (System.IO.File.Exists(FilePath) == true)
                {
                    using (Stream oStream = new FileStream(FilePath, FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        XmlSerializer oSerializer = new XmlSerializer(typeof(DialogSettings));
                        oDialogSettings = oSerializer.Deserialize(oStream) as DialogSettings;
                    }
                }
            }
            catch (Exception oException)
            {
                // A read or deserialization failure is logged and returned through sError with
                // bIsSuccess false, but the caller still receives a usable default instance.
                sError = TELRIVIA.MLV5.Common.App.StringResource.MessageBoxText.GetLoadDialogSettingsFile(oException.Message);
                ExceptionLog.OutPut(oException);
                bIsSuccess = false;
            }
            finally
            {
                // Runs on every path: a missing file, an exception, or a result that is not a
                // DialogSettings. Because of this, Load never returns null.
                if (oDialogSettings == null)
                {
                    oDialogSettings = new DialogSettings();
                }
            }
            return oDialogSettings;
        }

        /// <summary>
        /// 저장
        /// </summary>
        /// <param name="sError">에러</param>
        /// <returns>성공 유무</returns>
        public bool Save(out string sError)
        {
            sError = string.Empty;

            try
            {
                //// 폴더가 없을 경우 폴더 생성
                if (Directory.Exists(DataFolder) == false)
                {
                    Library.CreateFolder(DataFolder);
                }

                // Any result other than OK has its message wrapped in the settings-save text.
                // Exceptions from folder creation or saving go to the catch block and are logged.
                EnumSaveResult eResult = Library.SaveFile(FilePath, this, out sError, FileShare.Read);

                if (eResult != EnumSaveResult.OK)
                {
                    sError = TELRIVIA.MLV5.Common.App.StringResource.MessageBoxText.GetSaveDialogSettingsFile(sError);
                    return false;
                }

                return true;
            }
            catch (Exception exception)
            {
                sError = TELRIVIA.MLV5.Common.App.StringResource.MessageBoxText.GetSaveDialogSettingsFile(exception.Message);
                ExceptionLog.OutPut(exception);
                return false;
            }
        }

        /// <summary>
        /// 복사
        /// </summary>
        /// <returns></returns>
        public DialogSettings Clone()
        {
            // IsEditing is not copied, so the clone always starts with editing off.
            DialogSettings oClone = new DialogSettings()
            {
                FileVersion = this.FileVersion,
                ConvertPrecision = this.ConvertPrecision,
            };
            return oClone;
        }

        /// <summary>
        /// Nested and private, so the version number is reachable from outside only through
        /// ApplicationFileVersion.
        /// </summary>
        private class Const
        {
            // 파일 버전
            public const int ApplicationFileVersion = 1;
        }
    }
}
