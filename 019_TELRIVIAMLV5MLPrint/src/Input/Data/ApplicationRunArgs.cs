/*
 * Holds an application path and a command-line argument string as change-notifying data, and Clone
 * copies both into a new instance.
 */
using TELRIVIA.MLV5.Common;
using System;

namespace TELRIVIA.MLV5.MLPrint.Input.Data
{
    public class ApplicationRunArgs : MLDataBase
    {
        #region 【プロパティ】
        #region 【ApplicationFullPath】
        private string m_sApplicationFullPath = string.Empty;
        public String ApplicationFullPath
        {
            get
            {
                return this.m_sApplicationFullPath;
            }
            set
            {
                // A change is raised only when the value differs, so assigning the same string
                // again notifies nothing.
                if (this.m_sApplicationFullPath != value)
                {
                    this.m_sApplicationFullPath = value;
                    NotifyPropertyChanged("ApplicationFullPath");
                }
            }
        }
        #endregion

        #region 【CommandArguments】
        private string m_sCommandArguments = string.Empty;
        public String CommandArguments
        {
            get
            {
                return this.m_sCommandArguments;
            }
            set
            {
                if (this.m_sCommandArguments != value)
                {
                    this.m_sCommandArguments = value;
                    NotifyPropertyChanged("CommandArguments");
                }
            }
        }
        #endregion
        #endregion

        #region 【Clone】
        /// <summary>
        /// The object initializer runs each setter on the new instance, which starts from empty
        /// strings, so any non-empty value raises a change notification on the copy before it is
        /// returned.
        /// </summary>
        public override object Clone()
        {
            return new ApplicationRunArgs()
            {
                ApplicationFullPath = this.ApplicationFullPath,
                CommandArguments = this.CommandArguments,
            };
        }
        #endregion
    }
}
