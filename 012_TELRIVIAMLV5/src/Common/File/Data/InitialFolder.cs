namespace TELRIVIA.MLV5.Common.File.Data {
    #region Using Directives

    using System;
    #endregion

    /// <summary>
    /// Simple data class that holds the file dialog folder data
    /// </summary>
    public class InitialFolder : MLDataBase {
        /// <summary>
        /// No default is set, so a new instance takes the enum's zero value until a type is given.
        /// </summary>
        private EnumFileDialogType m_eFileDialogType;
        private string m_sLastFolder;

        /// <summary>
        /// constructor for the class
        /// </summary>
        public InitialFolder() { }

        /// <summary>
        /// constructor for the class
        /// </summary>
        /// <param name="eFileDialogType">type of file dialog (Preference Editor, File Save, File Open, etc.)</param>
        /// <param name="sLastFolder">last folder used by the file dialog</param>
        public InitialFolder(EnumFileDialogType eFileDialogType, string sLastFolder) {
            // The constructor writes the fields directly, so no property change is raised while
            // the object is being built.
            m_eFileDialogType = eFileDialogType;
            m_sLastFolder = sLastFolder;
        }

        /// <summary>
        /// type of file dialog (Preference Editor, File Save, File Open, etc.)
        /// </summary>
        public EnumFileDialogType FileDialogType {
            get {
                return m_eFileDialogType;
            }
            set {
                // The value is compared first, so setting the same dialog type raises no
                // notification.
                if(value != m_eFileDialogType) {
                    m_eFileDialogType = value;
                    NotifyPropertyChanged(nameof(FileDialogType));
                }
            }
        }

        /// <summary>
        /// last folder used by the file dialog
        /// </summary>
        public string LastFolder {
            get {
                return m_sLastFolder;
            }
            set {
                // String comparison is by value, so assigning an equal string, or null over null,
                // raises no notification.
                if(value != m_sLastFolder) {
                    m_sLastFolder = value;
                    NotifyPropertyChanged(nameof(LastFolder));
                }
            }
        }

        /// <summary>
        /// Override the ICloneable Clone method 
        /// </summary>
        /// <returns>a cloned copy</returns>
        public override object Clone() {
            // The copy is built through the property setters. Any value that differs from the
            // defaults raises a change on the new object, but nothing is listening to it yet.
            InitialFolder oInitialFolder = new InitialFolder();

            oInitialFolder.FileDialogType = this.FileDialogType;
            oInitialFolder.LastFolder = this.LastFolder;

            return oInitialFolder;
        }
    }
}
