/*
 * Holds one machine's license state, reads it from and writes it to a signed XML file, and derives
 * the effective status from it. Each writable property stores into a private field and raises
 * PropertyChanged with its matching name constant only when the value actually changes. Load
 * deserializes the file and then verifies its XML signature, recording the outcome in
 * IsFalsificated. Save serializes, drops the evaluation section for version-1 files, signs and
 * writes. ActualStatus combines the stored Status with the tamper flag, the expiration date and
 * the EvaluationHistory.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Security.AccessControl;
using System.Text;
using System.Windows;
using System.Xml;
using System.Xml.Serialization;

namespace TELRIVIA.MLV5.Authenticate
{
    /// <summary>
    /// 本製品の認証設定を実装する。
    /// </summary>
    /// <remarks>
    /// A plain object rather than a DependencyObject: nothing uses its dependency properties, and
    /// Mono's DependencyObject cannot be hashed, which the XmlSerializer does when saving.
    /// </remarks>
    [Serializable]
    public sealed class LicenseSettings : INotifyPropertyChanged, ICloneable
    {
        #region コンストラクタ

        /// <summary>
        /// Constructor.
        /// </summary>
        public LicenseSettings()
        {
            // XmlSerializer also goes through this constructor, so any element missing from a
            // loaded file keeps the default set in Initilize.
            this.Initilize();
        }

        #endregion

        #region パブリックフィールド

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region パブリックプロパティ

        /// <summary>
        /// The format version this build writes; Save compares FileVersion against it.
        /// </summary>
        [XmlIgnore]
        public static int ApplicationFileVersion
        {
            get { return PrivateConst.ApplicationFileVersion; }
        }

        [XmlElement(IsNullable = false)]
        public int FileVersion
        {
            get { return m_nFileVersion; }
            set
            {
                // Every setter here follows the same pattern: an unchanged value is ignored and
                // raises no event.
                if (m_nFileVersion == value)
                    return;

                m_nFileVersion = value;
                NotifyPropertyChanged(FileVersionPropertyName);
            }
        }

        [XmlIgnore]
        public static String FileVersionPropertyName
        {
            get { return "FileVersion"; }
        }

        /// <summary>
        /// ライセンスステータスを取得、または設定する。
        /// </summary>
        [XmlElement(IsNullable = false)]
        public Status Status
        {
            get { return m_eStatus; }
            set
            {
                if (m_eStatus == value)
                    return;

                m_eStatus = value;
                NotifyPropertyChanged(StatusPropertyName);
            }
        }

        [XmlIgnore]
        public static String StatusPropertyName
        {
            get { return "Status"; }
        }

        /// <summary>
        /// 実際のライセンスステータスを取得する。
        /// ライセンスが改ざんされていることが発覚したり、
        /// 期限切れの場合に、変更した値がProperty Changedは発生しない。
        /// </summary>
        [XmlElement(IsNullable = false)]
        [XmlIgnore]
        public Status ActualStatus
        {
            // Cases are checked in order and the first match wins. NonInitialized or Deactivated
            // pass through unchanged. A failed signature check turns anything else into
            // Initialized. Activated with an expired timed license reads as Published. Published
            // with an unexpired evaluation history reads as Initialized. Example: stored
            // Activated, valid signature, Timed, and an expiration date before today give
            // Published.
            get
            {
                Status status = this.Status;

                if (status == Status.NonInitialized || status == Status.Deactivated)
                    return this.Status;

                if (this.IsFalsificated)
                    return Status.Initialized;

                if (this.Status == Status.Activated && this.IsLicenseExpired)
                    return Status.Published;

                if ((this.Status == Status.Published) &&
                    this.EvaluationHistory != null && !this.EvaluationHistory.IsExpired)
                    return Status.Initialized;

                return this.Status;
            }
        }

        /// <summary>
        /// エディションを取得、または設定する。
        /// </summary>
        [XmlElement(IsNullable = false)]
        public Edition Edition
        {
            get { return m_eEdition; }
            set
            {
                if (m_eEdition == value)
                    return;

                m_eEdition = value;
                NotifyPropertyChanged(EditionPropertyName);
            }
        }

        [XmlIgnore]
        public static String EditionPropertyName
        {
            get { return "Edition"; }
        }

        /// <summary>
        /// 試用版かを示す値を取得する。
        /// </summary>
        [XmlElement(IsNullable = false)]
        [XmlIgnore]
        public bool IsTimedLicense
        {
            get { return this.LicenseType == LicenseType.Timed; }
        }

        /// <summary>
        /// True only while an evaluation history exists, its period has not ended, and the
        /// effective status is Initialized, which also covers a falsified file.
        /// </summary>
        [XmlElement(IsNullable = false)]
        [XmlIgnore]
        public bool IsEvaluationLicense
        {
            get
            {
                return (this.EvaluationHistory != null &&
                        !this.EvaluationHistory.IsExpired &&
                        this.ActualStatus == Status.Initialized);
            }
        }

        /// <summary>
        /// ライセンス種別を取得、または設定する。
        /// </summary>
        [XmlElement(IsNullable = false)]
        public LicenseType LicenseType
        {
            get { return m_eLicenseType; }
            set
            {
                if (m_eLicenseType == value)
                    return;

                m_eLicenseType = value;
                NotifyPropertyChanged(LicenseTypePropertyName);
            }
        }

        [XmlIgnore]
        public static String LicenseTypePropertyName
        {
            get { return "LicenseType"; }
        }

        /// <summary>
        /// 製品コードを取得、または設定する。
        /// </summary>
        [XmlElement(IsNullable = false)]
        public String ProductCode
        {
            get { return m_sProductCode; }
            set
            {
                if (m_sProductCode == value)
                    return;

                m_sProductCode = value;
                NotifyPropertyChanged(ProductCodePropertyName);
            }
        }

        [XmlIgnore]
        public static String ProductCodePropertyName
        {
            get { return "ProductCode"; }
        }

        /// <summary>
        /// インストールコードを取得、または設定する。
        /// </summary>
        [XmlElement(IsNullable = false)]
        public String InstallCode
        {
            get { return m_sInstallCode; }
            set
            {
                if (m_sInstallCode == value)
                    return;

                m_sInstallCode = value;
                NotifyPropertyChanged(InstallCodePropertyName);
            }
        }

        [XmlIgnore]
        public static String InstallCodePropertyName
        {
            get { return "InstallCode"; }
        }

        /// <summary>
        /// アクティベーションコードを取得、または設定する。
        /// </summary>
        [XmlElement(IsNullable = false)]
        public String ActivationKey
        {
            get { return m_sActivationKey; }
            set
            {
                if (m_sActivationKey == value)
                    return;

                m_sActivationKey = value;
                NotifyPropertyChanged(ActivationKeyPropertyName);
            }
        }

        [XmlIgnore]
        public static String ActivationKeyPropertyName
        {
            get { return "ActivationKey"; }
        }

        /// <summary>
        /// アンインストールコードを取得、または設定する。
        /// </summary>
        [XmlElement(IsNullable = false)]
        public String DeactivationKey
        {
            get { return m_sDeactivationKey; }
            set
            {
                if (m_sDeactivationKey == value)
                    return;

                m_sDeactivationKey = value;
                NotifyPropertyChanged(DeactivationKeyPropertyName);
            }
        }

        [XmlIgnore]
        public static String DeactivationKeyPropertyName
        {
            get { return "DeactivationKey"; }
        }

        /// <summary>
        /// アクティベーションコードの発行日付を取得、または設定する。
        /// </summary>
        [XmlElement(IsNullable = false)]
        public DateTime PublicationDate
        {
            get { return m_oPublicationDate; }
            set
            {
                if (m_oPublicationDate == value)
                    return;

                m_oPublicationDate = value;
                NotifyPropertyChanged(PublicationDatePropertyName);
            }
        }

        [XmlIgnore]
        public static String PublicationDatePropertyName
        {
            get { return "PublicationDate"; }
        }
        /// <summary>
        /// アクティベーションコードのアクティベーション完了日時を取得、または設定する。
        /// </summary>
        [XmlElement(IsNullable = false)]
        public DateTime ActivationDate
        {
            get { return m_oActivationDate; }
            set
            {
                if (m_oActivationDate == value)
                    return;

                m_oActivationDate = value;
                NotifyPropertyChanged(ActivationDatePropertyName);
            }
        }

        [XmlIgnore]
        public static String ActivationDatePropertyName
        {
            get { return "ActivationDate"; }
        }

        /// <summary>
        /// アンインストールコードのアクティベーション完了日時を取得、または設定する。
        /// </summary>
        [XmlElement(IsNullable = false)]
        public DateTime DeactivationDate
        {
            get { return m_oDeactivationDate; }
            set
            {
                if (m_oDeactivationDate == value)
                    return;

                m_oDeactivationDate = value;
                NotifyPropertyChanged(DeactivationDatePropertyName);
            }
        }

        /// <summary>
        /// A null history is written as an explicit nil element rather than left out; the equality
        /// check in the setter compares references.
        /// </summary>
        [XmlElement(IsNullable = true)]
        public EvaluationHistory EvaluationHistory
        {
            get { return m_oEvaluationHistory; }
            set
            {
                if (m_oEvaluationHistory == value)
                    return;

                m_oEvaluationHistory = value;
                NotifyPropertyChanged(EvaluationHistoryPropertyName);
            }
        }

        [XmlIgnore]
        public static String EvaluationHistoryPropertyName
        {
            get { return "EvaluationHistory"; }
        }

        [XmlIgnore]
        public static String DeactivationDatePropertyName
        {
            get { return "DeactivationDate"; }
        }

        /// <summary>
        /// ライセンスの失効日を取得、または設定する。
        /// </summary>
        [XmlElement(IsNullable = false)]
        public DateTime ExpirationDate
        {
            get { return m_oExpirationDate; }
            set
            {
                if (m_oExpirationDate == value)
                    return;

                // Keeps only the calendar date, as local midnight. The equality check above
                // compares the value before truncation, so setting the same day with a time part
                // assigns again and raises the event again.
                m_oExpirationDate = new DateTime(
                    value.Year, value.Month, value.Day, 0, 0, 0, DateTimeKind.Local);
                NotifyPropertyChanged(ExpirationDatePropertyName);
            }
        }

        [XmlIgnore]
        public static String ExpirationDatePropertyName
        {
            get { return "ExpirationDate"; }
        }

        /// <summary>
        /// ライセンスの失効した否を示す値を取得する。
        /// </summary>
        [XmlElement(IsNullable = false)]
        [XmlIgnore]
        public bool IsLicenseExpired
        {
            // Permanent licenses never expire; a timed one stays valid through its expiration day
            // and counts as expired from the following day.
            get
            {
                if (this.IsTimedLicense == false)
                    return false;

                return (this.ExpirationDate.Date < DateTime.Today);
            }
        }

        /// <summary>
        /// Not serialized; only Load and Clone set it, and ActualStatus reads it.
        /// </summary>
        [XmlElement(IsNullable = false)]
        [XmlIgnore]
        public bool IsFalsificated
        {
            get { return m_bIsFalsificated; }
            private set
            {
                if (value == m_bIsFalsificated)
                    return;

                m_bIsFalsificated = value;
                NotifyPropertyChanged(IsFalsificatedPropertyName);
            }
        }

        [XmlIgnore]
        public static String IsFalsificatedPropertyName
        {
            get { return "IsFalsificated"; }
        }

        #endregion

        #region 入出力メソッド

        /// <summary>
        /// Full path of the licence file (%ProgramData%\TELRIVIA\MLV6.Environment.lic). The tests
        /// point it at a temporary folder.
        /// </summary>
        internal static String FilePath
        {
            // Because the path lives in a static field, changing it redirects Exists, Load and
            // Save for the whole process.
            get { return PrivateConst.FilePath; }
            set { PrivateConst.FilePath = value; }
        }

        /// <summary>
        /// Checks whatever path FilePath currently holds.
        /// </summary>
        public static bool Exists()
        {
            return File.Exists(PrivateConst.FilePath);
        }

        /// <summary>
        /// Throws if the file is missing or is not valid XML. Signature problems do not throw; they
        /// come back through signatureException with IsFalsificated set.
        /// </summary>
        public static LicenseSettings Load(out Exception signatureException)
        {
            signatureException = null;

            using (FileStream fs = new FileStream(PrivateConst.FilePath,
                                                  FileMode.Open,
                                                  FileAccess.Read,
                                                  FileShare.Read))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(LicenseSettings));
                LicenseSettings license = serializer.Deserialize(fs) as LicenseSettings;
                // Marked as tampered before verification, so the flag stays true unless
                // VerifySignature returns true.
                license.IsFalsificated = true;

                // Rewinds so the same bytes can be parsed a second time as an XmlDocument for the
                // signature check.
                fs.Seek(0, SeekOrigin.Begin);

                XmlDocument xdoc = new XmlDocument();
                xdoc.Load(fs);

                try
                {
                    license.IsFalsificated = !XmlDocumentSign.VerifySignature(xdoc, PrivateConst.SignatureKeyContainerName);
                }
                catch (Exception exception)
                {
                    license.IsFalsificated = true;
                    signatureException = exception;
                }

                return license;
            }
        }

        /// <summary>
        /// Reads the file's ACL, adds one rule for the given account and writes the ACL back;
        /// existing rules are kept.
        /// </summary>
        public static void AddFileSecurity(
            string fileName, string account,
            FileSystemRights rights, AccessControlType controlType)
        {
            FileSecurity fileSecurity = File.GetAccessControl(fileName);
            fileSecurity.AddAccessRule(new FileSystemAccessRule(account, rights, controlType));
            File.SetAccessControl(fileName, fileSecurity);
        }

        public void Save()
        {
            // Raises FileVersion to the current version when it already matches or when an
            // evaluation history exists. For example, version 1 with no history stays at 1, while
            // version 1 with a history becomes 2.
            if (this.FileVersion == LicenseSettings.ApplicationFileVersion ||
                this.EvaluationHistory != null)
            {
                this.FileVersion = LicenseSettings.ApplicationFileVersion;
            }

            XmlDocument xdoc = new XmlDocument();

            // Serialized to memory first so the XML can be edited and signed before the file is
            // touched.
            using (MemoryStream ms = new MemoryStream())
            using (StreamWriter sw = new StreamWriter(ms, Encoding.UTF8))
            {
                XmlSerializer seriarizer = new XmlSerializer(this.GetType());

                seriarizer.Serialize(sw, this);
                sw.Flush();
                ms.Seek(0, SeekOrigin.Begin);

                xdoc.Load(ms);
            }

            // Version-1 files are written without the EvaluationHistory element. The removal comes
            // before SetSignature so that the signature matches what is saved. A missing element,
            // or a failure to remove it, is ignored.
            if (this.FileVersion == 1)
            {
                // Ver2未満の場合は評価期間情報を削除
                XmlNode eh = null;

                try
                {
                    eh = xdoc.GetElementsByTagName("EvaluationHistory")[0];

                    if (eh != null)
                    {
                        eh.ParentNode.RemoveChild(eh);
                    }
                }
                catch (Exception)
                {
                }
            }

            XmlDocumentSign.SetSignature(ref xdoc, PrivateConst.SignatureKeyContainerName);

            // FileMode.Create truncates an existing file, and SetLength(0) clears it as well
            // before the signed XML is written.
            using (FileStream fs = new FileStream(PrivateConst.FilePath,
                                                  FileMode.Create,
                                                  FileAccess.ReadWrite,
                                                  FileShare.Read))
            {
                fs.SetLength(0);

                using (StreamWriter sw = new StreamWriter(fs, Encoding.UTF8))
                {
                    xdoc.Save(sw);
                }

                // File access rules exist on Windows only (Mono elsewhere has none).
                if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                {
                    // Grants the local Users group full control of the file; this runs while the
                    // write stream is still open.
                    AddFileSecurity(PrivateConst.FilePath,
                                    "Users",
                                    FileSystemRights.FullControl,
                                    AccessControlType.Allow);
                }
            }
        }

        #endregion

        #region プライベートクラス

        /// <summary>
        /// The static constructor sets these values once per process; only FilePath can be changed
        /// afterwards.
        /// </summary>
        private class PrivateConst
        {
            public static String FilePath;
            public static readonly String SignatureKeyContainerName;
            public static readonly int ApplicationFileVersion;
            public static readonly int EvaluationDayPeriod;

            static PrivateConst()
            {
                PrivateConst.FilePath =
                    Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                                 "TELRIVIA\\MLV6.Environment.lic");
                // Key container name shared by SetSignature in Save, VerifySignature in Load and
                // the three signature-key methods below, so all of them act on the same key.
                PrivateConst.SignatureKeyContainerName = "TELRIVIA.MLV6.Authenticate.LicenseSettings.Signature";
                PrivateConst.ApplicationFileVersion = 2;
                PrivateConst.EvaluationDayPeriod = 30;
            }
        }

        private int m_nFileVersion;
        private Status m_eStatus;
        private Edition m_eEdition;
        private LicenseType m_eLicenseType;
        private String m_sProductCode;
        private String m_sInstallCode;
        private String m_sActivationKey;
        private String m_sDeactivationKey;
        private DateTime m_oPublicationDate;
        private DateTime m_oActivationDate;
        private DateTime m_oDeactivationDate;
        private DateTime m_oExpirationDate;
        private EvaluationHistory m_oEvaluationHistory;
        private bool m_bIsFalsificated;

        #endregion

        #region ICloneable メンバ

        /// <summary>
        /// Copies field by field through the setters. The new object has no PropertyChanged
        /// subscribers, so no events are raised. EvaluationHistory is a class, and the clone shares
        /// the same instance.
        /// </summary>
        public object Clone()
        {
            LicenseSettings clone = new LicenseSettings();

            clone.FileVersion = this.FileVersion;
            clone.Status = this.Status;
            clone.Edition = this.Edition;
            clone.LicenseType = this.LicenseType;
            clone.ProductCode = this.ProductCode;
            clone.InstallCode = this.InstallCode;
            clone.ActivationKey = this.ActivationKey;
            clone.DeactivationKey = this.DeactivationKey;
            clone.PublicationDate = this.PublicationDate;
            clone.ActivationDate = this.ActivationDate;
            clone.DeactivationDate = this.DeactivationDate;
            clone.EvaluationHistory = this.EvaluationHistory;
            clone.ExpirationDate = this.ExpirationDate;
            clone.IsFalsificated = this.IsFalsificated;

            return clone;
        }

        #endregion

        #region ライセンス認証ファイル 署名用公開鍵 メソッド

        /// <summary>
        /// ライセンス認証ファイル 署名用公開鍵 存在確認する
        /// </summary>
        public static void ExistsSignatureKey()
        {
            XmlDocumentSign.ExistsSignatureKey(PrivateConst.SignatureKeyContainerName);
        }

        /// <summary>
        /// ライセンス認証ファイル 署名用公開鍵 追加
        /// </summary>
        public static void AddSignatureKey()
        {
            XmlDocumentSign.AddSignatureKey(PrivateConst.SignatureKeyContainerName);
        }

        /// <summary>
        /// ライセンス認証ファイル 署名用公開鍵 削除
        /// </summary>
        public static void RemoveSignatureKey()
        {
            XmlDocumentSign.RemoveSignatureKey(PrivateConst.SignatureKeyContainerName);
        }

        #endregion

        #region プライベートメソッド

        /// <summary>
        /// Nothing is raised when no handler is attached.
        /// </summary>
        private void NotifyPropertyChanged(String sPropertyName)
        {
            if (PropertyChanged == null)
                return;

            PropertyChanged(this, new PropertyChangedEventArgs(sPropertyName));
        }

        /// <summary>
        /// Defaults are the current file version, Initialized status, Standard edition, Permanent
        /// license, empty codes, DateTime.MinValue dates, no evaluation history and not falsified.
        /// </summary>
        private void Initilize()
        {
            this.m_nFileVersion = LicenseSettings.PrivateConst.ApplicationFileVersion;
            this.m_eStatus = Status.Initialized;
            this.m_eEdition = Edition.Standard;
            this.m_eLicenseType = LicenseType.Permanent;
            this.m_sProductCode = String.Empty;
            this.m_sInstallCode = String.Empty;
            this.m_sActivationKey = String.Empty;
            this.m_sDeactivationKey = String.Empty;
            this.m_oPublicationDate = DateTime.MinValue;
            this.m_oActivationDate = DateTime.MinValue;
            this.m_oDeactivationDate = DateTime.MinValue;
            this.m_oExpirationDate = DateTime.MinValue;
            this.m_oEvaluationHistory = null;
            this.m_bIsFalsificated = false;
        }

        #endregion
    }
}
