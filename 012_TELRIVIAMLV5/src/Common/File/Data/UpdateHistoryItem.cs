/*
 * Describes one entry in an object's change history: when it happened, a title and comment, who
 * made it, the machine and application involved, and several mode flags. Every property follows
 * the same pattern: the setter stores the value and calls the inherited NotifyPropertyChanged with
 * the property's name, but only when the value actually changes. Clone copies each of the fourteen
 * properties into a new instance through those same setters.
 */
using TELRIVIA.MLV5.Common.App;
using System;

namespace TELRIVIA.MLV5.Common.File.Data
{
    /// <summary>
    /// 개체를 표현하는 클래스입니다.
    /// </summary>
    [Serializable]

    public class UpdateHistoryItem : MLDataBase
    {
        /// <summary>
        /// 수정시간
        /// </summary>
        private DateTime m_oUpdateTime;
        public DateTime UpdateTime
        {
            get => m_oUpdateTime;
            // DateTime is a value type, so this compares the actual time values; the field starts
            // at default(DateTime) until it is assigned.
            set { if (value != m_oUpdateTime) { m_oUpdateTime = value; NotifyPropertyChanged("UpdateTime"); } }
        }

        /// <summary>
        /// 제목
        /// </summary>
        private string m_sTitle = string.Empty;
        /// <summary>
        /// Text fields start as empty strings rather than null, but the setter does not reject
        /// null, so readers should not assume a non-null value.
        /// </summary>
        public string Title
        {
            get => m_sTitle;
            // For strings, != compares the text itself, so assigning an equal string held in a
            // different instance raises no notification.
            set { if (value != m_sTitle) { m_sTitle = value; NotifyPropertyChanged("Title"); } }
        }

        /// <summary>
        /// 내용
        /// </summary>
        private string m_sComment = string.Empty;
        public string Comment
        {
            get => m_sComment;
            set { if (value != m_sComment) { m_sComment = value; NotifyPropertyChanged("Comment"); } }
        }

        /// <summary>
        /// 담당자
        /// </summary>
        private string m_sUserName = string.Empty;
        public string UserName
        {
            get => m_sUserName;
            set { if (value != m_sUserName) { m_sUserName = value; NotifyPropertyChanged("UserName"); } }
        }

        /// <summary>
        /// 컴퓨터 이름
        /// </summary>
        private string m_sComputerName = string.Empty;
        public string ComputerName
        {
            get => m_sComputerName;
            set { if (value != m_sComputerName) { m_sComputerName = value; NotifyPropertyChanged("ComputerName"); } }
        }

        /// <summary>
        /// 운영체제
        /// </summary>
        private string m_sOS = string.Empty;
        public string OS
        {
            get => m_sOS;
            set { if (value != m_sOS) { m_sOS = value; NotifyPropertyChanged("OS"); } }
        }

        /// <summary>
        /// 버전
        /// </summary>
        private string m_sOSVersion = string.Empty;
        public string OSVersion
        {
            get => m_sOSVersion;
            set { if (value != m_sOSVersion) { m_sOSVersion = value; NotifyPropertyChanged("OSVersion"); } }
        }

        /// <summary>
        /// 응용프로그램
        /// </summary>
        private string m_sApplicationName = string.Empty;
        public string ApplicationName
        {
            get => m_sApplicationName;
            set { if (value != m_sApplicationName) { m_sApplicationName = value; NotifyPropertyChanged("ApplicationName"); } }
        }

        /// <summary>
        /// 응용프로그램 에디션
        /// </summary>
        private string m_sApplicationEdition = string.Empty;
        public string ApplicationEdition
        {
            get => m_sApplicationEdition;
            set { if (value != m_sApplicationEdition) { m_sApplicationEdition = value; NotifyPropertyChanged("ApplicationEdition"); } }
        }

        /// <summary>
        /// 버전
        /// </summary>
        private string m_sApplicationVersion = string.Empty;
        public string ApplicationVersion
        {
            get => m_sApplicationVersion;
            set { if (value != m_sApplicationVersion) { m_sApplicationVersion = value; NotifyPropertyChanged("ApplicationVersion"); } }
        }

        /// <summary>
        /// 작업 모드
        /// </summary>
        private EnumOperationMode m_eOperationMode;
        /// <summary>
        /// The field starts at default(EnumOperationMode), the enum member whose value is zero,
        /// until it is assigned.
        /// </summary>
        public EnumOperationMode OperationMode
        {
            get => m_eOperationMode;
            // Enum values compare by their underlying number, so a change is seen only when that
            // number differs.
            set { if (value != m_eOperationMode) { m_eOperationMode = value; NotifyPropertyChanged("OperationMode"); } }
        }

        /// <summary>
        /// 평가모드
        /// </summary>
        private bool m_bIsTrial;
        /// <summary>
        /// This flag and the two after it start as false.
        /// </summary>
        public bool IsTrial
        {
            get => m_bIsTrial;
            set { if (value != m_bIsTrial) { m_bIsTrial = value; NotifyPropertyChanged("IsTrial"); } }
        }

        /// <summary>
        /// 출력모드
        /// </summary>
        private bool m_bIsCompact;
        public bool IsCompact
        {
            get => m_bIsCompact;
            set { if (value != m_bIsCompact) { m_bIsCompact = value; NotifyPropertyChanged("IsCompact"); } }
        }

        /// <summary>
        /// 자동저장모드
        /// </summary>
        private bool m_bIsAutoSave;
        public bool IsAutoSave
        {
            get => m_bIsAutoSave;
            set { if (value != m_bIsAutoSave) { m_bIsAutoSave = value; NotifyPropertyChanged("IsAutoSave"); } }
        }

        /// <summary>
        /// 개체를 복제합니다.
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            // The object initializer runs each setter on a fresh instance whose fields hold their
            // defaults, so only values that differ from those defaults raise notifications on the
            // copy. For example, Title "A" raises a Title notification, while an empty Comment or
            // a false IsTrial raises none. The string fields share references with the source,
            // which is harmless because strings cannot be changed.
            return new UpdateHistoryItem
            {
                UpdateTime = this.UpdateTime,
                Title = this.Title,
                Comment = this.Comment,
                UserName = this.UserName,
                ComputerName = this.ComputerName,
                OS = this.OS,
                OSVersion = this.OSVersion,
                ApplicationName = this.ApplicationName,
                ApplicationEdition = this.ApplicationEdition,
                ApplicationVersion = this.ApplicationVersion,
                OperationMode = this.OperationMode,
                IsTrial = this.IsTrial,
                IsCompact = this.IsCompact,
                IsAutoSave = this.IsAutoSave
            };
        }
    }
}
