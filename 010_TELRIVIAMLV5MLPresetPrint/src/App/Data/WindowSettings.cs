/*
 * Keeps the sizes of the date/time popup and dialog in an XML file next to the option file and
 * reads them back. Load returns a default instance when the file is missing or unreadable,
 * reporting failure through the out flag with the raw exception message. Save creates the folder
 * if needed and writes through Library.SaveFile; unlike the option file, it stamps no version and
 * makes no shared copy. The IsEditing flag exists only at run time and is never saved.
 */
using System;
using System.Xml.Serialization;

using TELRIVIA.MLV5.Common.App.Data.Log;
using static TELRIVIA.MLV5.Common.App.StringResource;
using TELRIVIA.MLV5.Common.File;

namespace TELRIVIA.MLV5.MLPresetPrint.App.Data
{
    /// <summary>
    /// ウィンドウの大きさ、位置を保持するクラス
    /// </summary>
    [Serializable]
    public class WindowSettings
    {
        /// <summary>
        /// サイズ調整中/False：サイズ調整中でないの場合は Default を使用する。
        /// </summary>
        private bool m_bIsEditings;

        /// <summary>
        /// Created in the constructor; after deserialization it holds the file's values, with
        /// SizeParam's own defaults for any element the file lacks.
        /// </summary>
        private SizeParam m_oSizeParam;

        /// <summary>
        /// 生成
        /// </summary>
        public WindowSettings()
        {
            // 編集ではない
            m_bIsEditings = false;
            m_oSizeParam = new SizeParam();
        }

        #region public bool IsEditing

        /// <summary>
        /// ウィンドウのサイズ調整
        /// </summary>
        /// <returns></returns>
        [XmlIgnore]
        public bool IsEditing
        {
            // A plain flag set by callers; XmlIgnore keeps it out of the file, so a loaded
            // instance always starts false.
            get { return m_bIsEditings; }
            set
            {
                m_bIsEditings = value;
            }
        }

        #endregion

        #region public SizeParam SizeSettings

        public SizeParam SizeSettings
        {
            get { return m_oSizeParam; }
            set { m_oSizeParam = value; }
        }

        #endregion

        #region ファイルの読み書き

        /// <summary>
        /// データフォルダ
        /// </summary>
        private static string DataFolder
        {
            get { return System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "TELRIVIA\\MLV6"); }
        }

        /// <summary>
        /// ファイルパス
        /// </summary>
        private static string FilePath
        {
            get { return System.IO.Path.Combine(DataFolder, "MLPresetPrint.WindowSettings.xml"); }
        }

        /// <summary>
        /// ウィンドウ設定ファイルを読み込みます。
        /// </summary>
        /// <param name="sError">エラーメッセージ</param>
        /// <returns></returns>
        public static WindowSettings Load(out string sError, out bool bIsSuccess)
        {
            WindowSettings oOption = null;
            sError = string.Empty;
            bIsSuccess = true;

            try
            {
                // A missing file is not an error: bIsSuccess stays true and the default instance
                // from the finally block is returned.
                if (System.IO.File.Exists(FilePath))
                {
                    using (System.IO.Stream oStream = new System.IO.FileStream(FilePath, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read))
                    {
                        XmlSerializer oSerializer = new XmlSerializer(typeof(WindowSettings));
                        oOption = oSerializer.Deserialize(oStream) as WindowSettings;
                    }
                }
            }
            catch (Exception oException)
            {
                // Unlike Option.Load, the raw exception message is returned without MessageBoxText
                // wrapping.
                sError = oException.Message;
                ExceptionLog.OutPut(oException);
                bIsSuccess = false;
            }
            finally
            {
                // Guarantees a non-null result on every path that returns, whether the file was
                // absent or reading failed.
                if (oOption == null)
                {
                    oOption = new WindowSettings();
                }
            }

            return oOption;
        }

        /// <summary>
        /// ウィンドウ設定ファイルを保存します。
        /// </summary>
        /// <param name="sError">エラーメッセージ</param>
        /// <returns></returns>
        public bool Save(out string sError)
        {
            sError = string.Empty;

            try
            {
                //フォルダ無ければ、作成
                if (!System.IO.Directory.Exists(DataFolder))
                {
                    Library.CreateFolder(DataFolder);
                }

                // On a non-OK result the message from SaveFile is wrapped for display, and false
                // tells the caller the write did not complete.
                EnumSaveResult result = Library.SaveFile(FilePath, this, out sError, System.IO.FileShare.Read);
                if (result != EnumSaveResult.OK)
                {
                    sError = MessageBoxText.GetSaveWindowSettingsFile(sError);
                    return false;
                }
            }
            catch (Exception oException)
            {
                sError = MessageBoxText.GetSaveWindowSettingsFile(oException.Message);
                ExceptionLog.OutPut(oException);
                return false;
            }

            return true;
        }

        #endregion

        #region ICloneable メンバー

        /// <summary>
        /// 複製
        /// </summary>
        /// <returns></returns>
        public WindowSettings Clone()
        {
            // Only SizeSettings is copied; the copy's IsEditing comes from the constructor and is
            // false whatever this instance holds.
            WindowSettings oOption = new WindowSettings();

            if (SizeSettings != null)
            {
                oOption.SizeSettings = SizeSettings.Clone();
            }
            else
            {
                oOption.SizeSettings = null;
            }

            return oOption;
        }

        #endregion

        #region SizeParam Class

        public class SizeParam
        {
            #region private

            /// <summary>
            /// Popup sizes start as NaN and the dialog size as 580 by 548; these are the values
            /// kept when the file lacks the matching elements.
            /// </summary>
            private double m_nDateTimePopupWidth = double.NaN;
            private double m_nDateTimePopupHeight = double.NaN;
            private double m_nDateTimeDialogWidth = 580;
            private double m_nDateTimeDialogHeight = 548;

            #endregion

            #region public

            public double DateTimePopupWidth
            {
                get { return m_nDateTimePopupWidth; }
                set { m_nDateTimePopupWidth = value; }
            }
            public double DateTimePopupHeight
            {
                get { return m_nDateTimePopupHeight; }
                set { m_nDateTimePopupHeight = value; }
            }
            public double DateTimeDialogWidth
            {
                get { return m_nDateTimeDialogWidth; }
                set { m_nDateTimeDialogWidth = value; }
            }
            public double DateTimeDialogHeight
            {
                get { return m_nDateTimeDialogHeight; }
                set { m_nDateTimeDialogHeight = value; }
            }

            #endregion

            #region public SizeParam Clone

            public SizeParam Clone()
            {
                // Copies the four doubles into a new SizeParam, so the copy and the original can
                // be changed independently.
                var oParam = new SizeParam();
                oParam.m_nDateTimePopupWidth = this.DateTimePopupWidth;
                oParam.m_nDateTimePopupHeight = this.DateTimePopupHeight;
                oParam.m_nDateTimeDialogWidth = this.DateTimeDialogWidth;
                oParam.m_nDateTimeDialogHeight = this.DateTimeDialogHeight;
                return oParam;
            }

            #endregion
        }

        #endregion
    }
}
