/*
 * Holds a file's descriptive text (title, comment, user name), the path type it is saved with, and
 * its output version and format. Each setter compares against the stored value and calls the base
 * class's NotifyPropertyChanged only when the value differs. Title, comment, user name and path
 * type are written as XML elements, while output version and format are XML-ignored, so
 * XmlSerializer leaves them at their field defaults. Clone builds a new instance through the same
 * setters.
 */
namespace TELRIVIA.MLV5.Common.File.Data {
    using TELRIVIA.MLV5.Common.App;
    using System;
    using System.Xml.Serialization;

    /// <summary>
    /// Descriptive and format settings of a file
    /// </summary>
    [Serializable]
    public class FileInfoSettings : MLDataBase {
        #region Public Properties

        /// <summary>
        /// Parent File Title Name
        /// </summary>
        [XmlElement(IsNullable = false)]
        public string Title {
            get { return m_sTitle; }
            set {
                // Assigning the current value again raises no notification; string comparison is
                // by value, so assigning null over an empty title does notify.
                if(value != m_sTitle) {
                    m_sTitle = value;
                    NotifyPropertyChanged(nameof(Title));
                }
            }
        }

        /// <summary>
        /// Parent File Comment
        /// </summary>
        [XmlElement(IsNullable = false)]
        public string Comment {
            get { return m_sComment; }
            set {
                if(m_sComment != value) {
                    m_sComment = value;
                    NotifyPropertyChanged(nameof(Comment));
                }
            }
        }

        /// <summary>
        /// File User (The "Human" editor)
        /// </summary>
        [XmlElement(IsNullable = false)]
        public string UserName {
            get { return m_sUserName; }
            set {
                if(m_sUserName != value) {
                    m_sUserName = value;
                    NotifyPropertyChanged(nameof(UserName));
                }
            }
        }

        /// <summary>
        /// The type of path to save this file with
        /// </summary>
        [XmlElement(IsNullable = false)]
        public EnumPathType PathType {
            get { return m_ePathType; }
            set {
                if(value != m_ePathType) {
                    m_ePathType = value;
                    NotifyPropertyChanged(nameof(PathType));
                }
            }
        }

        /// <summary>
        /// Output File Version (not written when serialized)
        /// </summary>
        [XmlIgnore]
        public EnumMLFileVersion OutputFileVersion {
            // Being XML-ignored, this value is not restored when XmlSerializer deserializes the
            // object, so it must be set in code.
            get { return m_eOutputFileVersion; }
            set {
                if(value != m_eOutputFileVersion) {
                    m_eOutputFileVersion = value;
                    NotifyPropertyChanged(nameof(OutputFileVersion));
                }
            }
        }

        /// <summary>
        /// Output File Format (not written when serialized)
        /// </summary>
        [XmlIgnore]
        public EnumMLFileFormat FileFormat {
            get { return m_eFileFormat; }
            set {
                if(value != m_eFileFormat) {
                    m_eFileFormat = value;
                    NotifyPropertyChanged(nameof(FileFormat));
                }
            }
        }
        #endregion

        #region Data
        /// <summary>
        /// Text fields start as empty strings, so an unset title, comment or user name reads as
        /// empty rather than null.
        /// </summary>
        private string m_sTitle = string.Empty;
        private string m_sComment = string.Empty;
        private string m_sUserName = string.Empty;
        /// <summary>
        /// Path type starts at the enum's default value until assigned.
        /// </summary>
        private EnumPathType m_ePathType;
        /// <summary>
        /// Output version defaults to the application's MLV6 file version constant cast to the
        /// enum, and format defaults to MLV6.
        /// </summary>
        private EnumMLFileVersion m_eOutputFileVersion = (EnumMLFileVersion)MLFile.ApplicationFileVersionMLV6;
        private EnumMLFileFormat m_eFileFormat = EnumMLFileFormat.MLV6;
        #endregion

        #region IClone Functions
        /// <summary>
        /// Clones this object
        /// </summary>
        /// <returns>Clone of this object</returns>
        public override object Clone() {
            // The copy starts with the field defaults, so each setter below notifies only when the
            // source differs, e.g. a Title of "A" notifies but an empty Title does not.
            FileInfoSettings fiOut = new FileInfoSettings();
            fiOut.Title = Title;
            fiOut.Comment = Comment;
            fiOut.UserName = UserName;
            fiOut.PathType = PathType;
            fiOut.OutputFileVersion = OutputFileVersion;
            fiOut.FileFormat = FileFormat;
            return fiOut;
        }
        #endregion
    }
}
