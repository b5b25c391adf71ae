/*
 * Holds the activation record of a license and stores it as an XML file signed with an RSA
 * enveloped XML signature. The record covers edition, license type, product code, install code and
 * activation key, plus publication and expiration dates for timed licenses. Save serializes the
 * object with XmlSerializer, signs the resulting document with the embedded private key and writes
 * it. Load deserializes the file, reads it again as an XmlDocument and checks the signature with
 * the embedded public key, setting IsFalsificated when the check fails or throws. Each property
 * setter returns without notifying when the incoming value equals the stored one, and otherwise
 * raises PropertyChanged with the name from the matching static *PropertyName property.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Windows;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;

namespace TELRIVIA.MLV5.Authenticate
{
    /// <summary>
    /// 通常版ライセンスのアクティベーション情報を提供します。
    /// </summary>
    [Serializable]
    public sealed class LicenseExpiration : DependencyObject, INotifyPropertyChanged, ICloneable
    {
        /// <summary>
        /// Both keys are RSA parameters in the XML form read by FromXmlString. PrivateKey is used
        /// only by SetSignature and PublicKey only by VerifySignature.
        /// </summary>
        private class PrivateConst
        {
            public static readonly String PrivateKey = @"<RSAKeyValue>PRIVATE_KEY_PLACEHOLDER</RSAKeyValue>";
            public static readonly String PublicKey = @"<RSAKeyValue><Modulus>7Xda6SzhMlj3z+cGADTTOiwpldkMFxriGUA7u/8SU645DUq6zM+a1JL1s3Srzb9fp9JyJ73B5vHOFDFV+QhGsl18/Krv3cUi818FX9W55xot6OfZl2hiID8BZm9ujanh/ZNmXTpwHds9VDdfsBhXIMp6Qe0vCKXju3QN7MKon5U=</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";
            public static readonly Int32 ApplicationFileVersion = 1;
        }

        #region プロパティ（外部公開）

        /// <summary>
        /// Static and marked XmlIgnore, so it reports the current format version without being
        /// written to the file.
        /// </summary>
        [XmlIgnore]
        public static Int32 ApplicationFileVersion
        {
            get { return (PrivateConst.ApplicationFileVersion); }
        }

        // バージョン情報
        private Int32 m_nFileVersion = PrivateConst.ApplicationFileVersion;
        /// <summary>
        /// Save overwrites this with ApplicationFileVersion before serializing, so a value read
        /// from an older file lasts only until the next save.
        /// </summary>
        [XmlElement(IsNullable = false)]
        public Int32 FileVersion
        {
            get { return (m_nFileVersion); }
            set
            {
                if (m_nFileVersion == value)
                {
                    return;
                }
                m_nFileVersion = value;
                NotifyPropertyChanged(FileVersionPropertyName);
            }
        }
        [XmlIgnore]
        public static String FileVersionPropertyName
        {
            get { return ("FileVersion"); }
        }

        // 対象プリンタKD
        private Edition m_eEdition = Edition.Standard;
        [XmlElement(IsNullable = false)]
        public Edition Edition
        {
            get { return (m_eEdition); }
            set
            {
                if (m_eEdition == value)
                {
                    return;
                }
                m_eEdition = value;
                NotifyPropertyChanged(EditionPropertyName);
            }
        }
        [XmlIgnore]
        public static String EditionPropertyName
        {
            get { return ("Edition"); }
        }

        /// <summary>
        /// Derived from LicenseType on each read. XmlIgnore keeps it out of the file despite the
        /// XmlElement attribute.
        /// </summary>
        [XmlElement(IsNullable = false)]
        [XmlIgnore]
        public Boolean IsTimedLicense
        {
            get { return (this.LicenseType == LicenseType.Timed); }
        }

        // ライセンスの種類
        private LicenseType m_eLicenseType = LicenseType.Permanent;
        [XmlElement(IsNullable = false)]
        public LicenseType LicenseType
        {
            get { return (m_eLicenseType); }
            set
            {
                if (m_eLicenseType == value)
                {
                    return;
                }
                m_eLicenseType = value;
                NotifyPropertyChanged(LicenseTypePropertyName);
            }
        }
        [XmlIgnore]
        public static String LicenseTypePropertyName
        {
            get { return ("LicenseType"); }
        }

        // 識別子・プロダクトコードKD
        private String m_sProductCode = String.Empty;
        [XmlElement(IsNullable = false)]
        public String ProductCode
        {
            get { return (m_sProductCode); }
            set
            {
                if (m_sProductCode == value)
                {
                    return;
                }
                m_sProductCode = value;
                NotifyPropertyChanged(ProductCodePropertyName);
            }
        }
        [XmlIgnore]
        public static String ProductCodePropertyName
        {
            get { return ("ProductCode"); }
        }

        // プロダクトキーKD
        private String m_sInstallCode = String.Empty;
        [XmlElement(IsNullable = false)]
        public String InstallCode
        {
            get { return (m_sInstallCode); }
            set
            {
                if (m_sInstallCode == value)
                {
                    return;
                }
                m_sInstallCode = value;
                NotifyPropertyChanged(InstallCodePropertyName);
            }
        }
        [XmlIgnore]
        public static String InstallCodePropertyName
        {
            get { return ("InstallCode"); }
        }

        // アクティベーションキーKD
        private String m_sActivationKey = String.Empty;
        [XmlElement(IsNullable = false)]
        public String ActivationKey
        {
            get { return (m_sActivationKey); }
            set
            {
                if (m_sActivationKey == value)
                {
                    return;
                }
                m_sActivationKey = value;
                NotifyPropertyChanged(ActivationKeyPropertyName);
            }
        }
        [XmlIgnore]
        public static String ActivationKeyPropertyName
        {
            get { return ("ActivationKey"); }
        }

        // アクティベーション情報・タイムライセンス発行日KD
        private DateTime m_oPublicationDate = DateTime.MinValue;
        [XmlElement(IsNullable = false)]
        public DateTime PublicationDate
        {
            get { return (m_oPublicationDate); }
            set
            {
                if (m_oPublicationDate == value)
                {
                    return;
                }
                m_oPublicationDate = value;
                NotifyPropertyChanged(PublicationDatePropertyName);
            }
        }
        [XmlIgnore]
        public static String PublicationDatePropertyName
        {
            get { return ("PublicationDate"); }
        }

        // アクティベーション情報・タイムライセンス有効期限KD
        private DateTime m_oExpirationDate = DateTime.MinValue;
        [XmlElement(IsNullable = false)]
        public DateTime ExpirationDate
        {
            get { return (m_oExpirationDate); }
            set
            {
                if (m_oExpirationDate == value)
                {
                    return;
                }
                // Keeps only the calendar day, at midnight with Local kind. For example, a value
                // of 15:30 is stored as 00:00 of the same day, and the incoming Kind is discarded.
                m_oExpirationDate = new DateTime(value.Year, value.Month, value.Day, 0, 0, 0, DateTimeKind.Local);
                NotifyPropertyChanged(ExpirationDatePropertyName);
            }
        }
        [XmlIgnore]
        public static String ExpirationDatePropertyName
        {
            get { return ("ExpirationDate"); }
        }

        // アクティベーション情報・タイムライセンス期限切れ状態KD
        [XmlElement(IsNullable = false)]
        [XmlIgnore]
        public Boolean IsLicenseExpired
        {
            get
            {
                // Permanent licenses are never reported as expired, whatever ExpirationDate holds.
                if (!IsTimedLicense)
                {
                    return (false);
                }
                // The comparison is strict, so the expiration day itself still counts as valid and
                // the license reads as expired from the following day.
                return (ExpirationDate.Date < DateTime.Today);
            }
        }

        // アクティベーション情報・ライセンス改竄検出状況KD
        private Boolean m_bIsFalsificated = false;
        /// <summary>
        /// Not read from the file. It is set only by Load from the signature check or copied by
        /// Clone, so a newly constructed object reports false.
        /// </summary>
        [XmlElement(IsNullable = false)]
        [XmlIgnore]
        public Boolean IsFalsificated
        {
            get { return (m_bIsFalsificated); }
            private set
            {
                if (value == m_bIsFalsificated)
                {
                    return;
                }
                m_bIsFalsificated = value;
                NotifyPropertyChanged(IsFalsificatedPropertyName);
            }
        }
        [XmlIgnore]
        public static String IsFalsificatedPropertyName
        {
            get { return ("IsFalsificated"); }
        }

        #endregion // プロパティ（外部公開）
        #region プロパティ変更通知（実装［必須］）

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion プロパティ変更通知（実装［必須］）
        #region 初期化

        public LicenseExpiration() : base()
        {
            // Sets the same defaults as the field initializers: Standard edition, permanent
            // license, empty strings, DateTime.MinValue dates and not falsified.
            Initilize();
            return;
        }

        #endregion // Initializations
        #region 外部通信

        public static LicenseExpiration Load(String path)
        {
            LicenseExpiration licenseExpiration;
            // FileShare.Read lets other readers open the file at the same time. A missing file or
            // XML the serializer rejects throws from here uncaught, so only the signature check
            // below is shielded.
            using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(LicenseExpiration));

                licenseExpiration = xmlSerializer.Deserialize(stream) as LicenseExpiration;

                // Falsification check
                stream.Seek(0, SeekOrigin.Begin);
                // Deserialize has consumed the stream, so it is rewound and parsed a second time
                // as a DOM, because the signature is checked against the raw XML and not the
                // object.
                XmlDocument document = new XmlDocument();
                document.Load(stream);

                // Any exception during verification, such as a missing Signature element, counts
                // as tampering instead of propagating.
                try
                {
                    licenseExpiration.IsFalsificated = !VerifySignature(document);
                }
                catch
                {
                    licenseExpiration.IsFalsificated = true;
                }
            }

            return (licenseExpiration);
        }

        public void Save(String path)
        {
            // Stamps the current version first so the signed content carries it.
            FileVersion = ApplicationFileVersion;

            XmlDocument document = new XmlDocument();

            // Serializes to memory first, because the signature has to be computed on the
            // XmlDocument before anything is written to disk.
            using (MemoryStream stream = new MemoryStream())
            {
                using (StreamWriter writer = new StreamWriter(stream, Encoding.UTF8))
                {
                    XmlSerializer serializer = new XmlSerializer(GetType());
                    serializer.Serialize(writer, this);
                    // Flush moves the buffered UTF-8 bytes into the MemoryStream, and the rewind
                    // lets document.Load read them from the start.
                    writer.Flush();
                    stream.Seek(0, SeekOrigin.Begin);
                    document.Load(stream);
                }
            }

            // Appends the Signature element to the root. Any later edit to a signed value in the
            // file makes Load report falsification.
            SetSignature(ref document);


            // FileMode.Create makes a new file or truncates an existing one, and the signed
            // document is written as UTF-8.
            using (FileStream stream = new FileStream(path, FileMode.Create, FileAccess.ReadWrite, FileShare.Read))
            {
                stream.SetLength(0);
                using (StreamWriter writer = new StreamWriter(stream, Encoding.UTF8))
                {
                    document.Save(writer);
                }
            }

            return;
        }
        #endregion // 外部通信

        #region ICloneable メンバ

        /// <summary>
        /// Copies every stored field, including IsFalsificated, through its private setter. The new
        /// object has no PropertyChanged subscribers yet, so the initializer setters notify nobody.
        /// </summary>
        public Object Clone()
        {
            return (new LicenseExpiration()
            {
                FileVersion = this.FileVersion,
                Edition = this.Edition,
                LicenseType = this.LicenseType,
                ProductCode = this.ProductCode,
                InstallCode = this.InstallCode,
                ActivationKey = this.ActivationKey,
                PublicationDate = this.PublicationDate,
                ExpirationDate = this.ExpirationDate,
                IsFalsificated = this.IsFalsificated
            });
        }

        #endregion // ICloneable メンバ

        #region その他

        private void NotifyPropertyChanged(String sPropertyName)
        {
            // With no subscribers the event is null and nothing is raised.
            if (PropertyChanged == null)
            {
                return;
            }
            PropertyChanged(this, new PropertyChangedEventArgs(sPropertyName));
            return;
        }

        private void Initilize()
        {
            m_nFileVersion = PrivateConst.ApplicationFileVersion;
            m_eEdition = Edition.Standard;
            m_eLicenseType = LicenseType.Permanent;
            m_sProductCode = String.Empty;
            m_sInstallCode = String.Empty;
            m_sActivationKey = String.Empty;
            m_oPublicationDate = DateTime.MinValue;
            m_oExpirationDate = DateTime.MinValue;
            m_bIsFalsificated = false;
            return;
        }

        private static void SetSignature(ref XmlDocument oXmlDoc)
        {
            using (RSACryptoServiceProvider key = new RSACryptoServiceProvider())
            {
                // Loads the embedded private key used for signing.
                key.FromXmlString(PrivateConst.PrivateKey);

                var signedXml = new SignedXml(oXmlDoc)
                {
                    SigningKey = key
                };

                // An empty Uri makes the reference cover the whole document.
                var reference = new Reference { Uri = String.Empty };

                // The enveloped transform leaves the Signature element out of the digest, so it
                // can sit inside the root it signs.
                var transform = new XmlDsigEnvelopedSignatureTransform();
                reference.AddTransform(transform);

                signedXml.AddReference(reference);

                signedXml.ComputeSignature();

                var xmlDigitalSignature = signedXml.GetXml();

                // GetXml returns an element that belongs to another document, so ImportNode brings
                // it into oXmlDoc before it is appended.
                oXmlDoc.DocumentElement.AppendChild(oXmlDoc.ImportNode(xmlDigitalSignature, true));
            }

            return;
        }

        private static Boolean VerifySignature(XmlDocument oXmlDoc)
        {
            using (RSACryptoServiceProvider key = new RSACryptoServiceProvider())
            {
                // Verification uses only the public half of the key pair.
                key.FromXmlString(PrivateConst.PublicKey);

                var signedXml = new SignedXml(oXmlDoc)
                {
                    SigningKey = key
                };

                // Only the first element named Signature is used. With none, nodeList[0] is null
                // and LoadXml throws, which Load turns into IsFalsificated = true.
                var nodeList = oXmlDoc.GetElementsByTagName("Signature");

                signedXml.LoadXml((XmlElement)nodeList[0]);

                // Returns false when any signed content no longer matches the digest or the
                // signature does not verify with the public key.
                return (signedXml.CheckSignature(key));
            }
        }

        #endregion // その他
    }
}
