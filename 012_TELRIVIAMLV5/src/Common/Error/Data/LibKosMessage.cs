/*
 * Error-list model for the program. ErrorItem holds one message's type, creation time, code,
 * description, file name and help id, and raises change notifications through MLDataBase when a
 * value actually changes. ArrayOfErrorItem collects these items, counts errors and warnings on
 * demand and makes deep copies of itself. TimeString is derived from Time through
 * Manager.Error.TimeFormat, so Time's setter announces both names.
 */
using System;
using System.Linq;

namespace TELRIVIA.MLV5.Common.Error.Data
{
	public class ArrayOfErrorItem : MLDataCollectionBase<ErrorItem>
	{
        #region Properties
        /// <summary>
        /// Recomputed by a full scan on every read, so the count stays current after adds and
        /// removes. Nothing here raises a change notification for it.
        /// </summary>
        public int ErrorCount
        { get { return this.Where(oItem => oItem.Type == EnumErrorType.Error).Count(); } }

        public int WarningCount
        { get { return this.Where(oItem => oItem.Type == EnumErrorType.Warning).Count(); } }
        #endregion

        #region Method
        /// <summary>
        /// Each item is cloned too, so edits to the copy's items leave the original list's items
        /// untouched.
        /// </summary>
        public override object Clone()
        {
            ArrayOfErrorItem oClone = new ArrayOfErrorItem();
            foreach (var oItem in this)
            {
                oClone.Add(oItem.Clone() as ErrorItem);
            }

            return oClone;
        }
        #endregion
	}

	public class ErrorItem : MLDataBase
	{
		#region 생성자
		public ErrorItem()
		{
            this.m_eType = EnumErrorType.Error;
            // Each new item is stamped with the local time at construction.
            this.m_oTime = DateTime.Now;
            this.m_sDescription = string.Empty;
            this.m_sCode = string.Empty;
            this.m_sFileName = string.Empty;
            this.m_sHelpId = string.Empty;
		}

        /// <summary>
        /// Strings are stored as given, so null arguments stay null here, unlike the empty strings
        /// set by the default constructor.
        /// </summary>
        public ErrorItem(EnumErrorType eType, string sCode, string sDescription, string sFileName, string sHelpId)
        {
            this.m_eType = eType;
            this.m_oTime = DateTime.Now;
            this.m_sDescription = sDescription;
            this.m_sCode = sCode;
            this.m_sFileName = sFileName;
            this.m_sHelpId = sHelpId;
        }
		#endregion

		#region 속성
		private EnumErrorType m_eType;
		public EnumErrorType Type
        {
            get { return this.m_eType; }
            set
            {
                // Setters skip notification when the value is unchanged, so assigning the same
                // type again raises no PropertyChanged.
                if (value != this.m_eType)
                {
                    this.m_eType = value;
                    this.NotifyPropertyChanged("Type");
                }
            }
        }

		private DateTime m_oTime;
		public DateTime Time
        {
            get { return this.m_oTime; }
            set
            {
                if (value != this.m_oTime)
                {
                    this.m_oTime = value;
                    this.NotifyPropertyChanged("Time");
                    // TimeString depends on Time, so listeners bound to it are told as well.
                    this.NotifyPropertyChanged("TimeString");
                }
            }
        }

        private string m_sDescription;
        public string Description
        {
            get { return this.m_sDescription; }
            set
            {
                if (value != this.m_sDescription)
                {
                    this.m_sDescription = value;
                    this.NotifyPropertyChanged("Description");
                }
            }
        }

        private string m_sCode;
        public string Code
        {
            get { return this.m_sCode; }
            set
            {
                if (value != this.m_sCode)
                {
                    this.m_sCode = value;
                    this.NotifyPropertyChanged("Code");
                }
            }
        }

        private string m_sFileName;
        public string FileName
        {
            get { return this.m_sFileName; }
            set
            {
                if (value != this.m_sFileName)
                {
                    this.m_sFileName = value;
                    this.NotifyPropertyChanged("FileName");
                }
            }
        }

        private string m_sHelpId;
        public string HelpId
        {
            get { return this.m_sHelpId; }
            set
            {
                if (value != this.m_sHelpId)
                {
                    this.m_sHelpId = value;
                    this.NotifyPropertyChanged("HelpId");
                }
            }
        }

        public string TimeString
        {
            // Reads Manager.Error on every call, so a change to TimeFormat shows up the next time
            // TimeString is read.
            get { return this.m_oTime.ToString(Manager.Error.TimeFormat); }
        }
		#endregion

        public override object Clone()
        {
            // Values are copied through the setters: the new item's construction-time stamp is
            // replaced by the source's Time, and each setter notifies only when the copied value
            // differs.
            var oClone = new ErrorItem()
            {
                Type = this.Type,
                Time = this.Time,
                Description = this.Description,
                Code = this.Code,
                FileName = this.FileName,
                HelpId = this.HelpId,
            };
            return oClone;
        }
	}
}
