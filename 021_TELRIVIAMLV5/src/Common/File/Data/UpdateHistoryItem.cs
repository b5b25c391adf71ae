/*
 * Describes one update history entry: when it happened, a title and comment, the user and
 * computer, operating system, application name, edition and version, an operating mode and three
 * flags. Each property keeps a private field with a default value and a setter that stores the
 * value and calls NotifyPropertyChanged with the property's name only when the value differs from
 * the stored one. Clone copies every property into a fresh instance through those setters.
 */
using System;
using TELRIVIA.MLV5.Common.App;

namespace TELRIVIA.MLV5.Common.File.Data
{
    /// <summary>
    /// 更新履歴の要素クラス
    /// </summary>
    [Serializable]
    public class UpdateHistoryItem : MLDataBase
    {
        /// <summary>
        /// 更新日時
        /// </summary>
        private DateTime m_oUpdateTime = new DateTime();
        /// <summary>
        /// 更新日時
        /// </summary>
        public DateTime UpdateTime
        {
            // Until assigned, returns the default DateTime, which has zero ticks and equals
            // DateTime.MinValue.
            get { return m_oUpdateTime; }
            set
            {
                // DateTime equality compares ticks only, so assigning the same instant with a
                // different Kind counts as no change: nothing is stored or notified and the old
                // Kind stays.
                if (value != m_oUpdateTime)
                {
                    m_oUpdateTime = value;
                    // 変更を通知する
                    NotifyPropertyChanged("UpdateTime");
                }
            }
        }

        /// <summary>
        /// タイトル
        /// </summary>
        private string m_sTitle = string.Empty;
        /// <summary>
        /// タイトル
        /// </summary>
        public string Title
        {
            get { return m_sTitle; }
            set
            {
                // String != compares content, so an equal string from another source is not a
                // change; null differs from the initial empty string, so it is stored and
                // notified, and the getter can then return null.
                if (value != m_sTitle)
                {
                    m_sTitle = value;
                    // 変更を通知する
                    NotifyPropertyChanged("Title");
                }
            }
        }

        /// <summary>
        /// コメント
        /// </summary>
        private string m_sComment = string.Empty;
        /// <summary>
        /// コメント
        /// </summary>
        public string Comment
        {
            get { return m_sComment; }
            set
            {
                if (value != m_sComment)
                {
                    // The name passed below is a plain string literal, so renaming this or any
                    // sibling property needs the matching literal edited by hand.
                    m_sComment = value;
                    // 変更を通知する
                    NotifyPropertyChanged("Comment");
                }
            }
        }

        /// <summary>
        /// ユーザ名
        /// </summary>
        private string m_sUserName = string.Empty;
        /// <summary>
        /// ユーザ名
        /// </summary>
        public string UserName
        {
            get { return m_sUserName; }
            set
            {
                // UserName and ComputerName are only stored as given; nothing here fills them from
                // the environment.
                if (value != m_sUserName)
                {
                    m_sUserName = value;
                    // 変更を通知する
                    NotifyPropertyChanged("UserName");
                }
            }
        }

        /// <summary>
        /// コンピュータ名
        /// </summary>
        private string m_sComputerName = string.Empty;
        /// <summary>
        /// コンピュータ名
        /// </summary>
        public string ComputerName
        {
            get { return m_sComputerName; }
            set
            {
                if (value != m_sComputerName)
                {
                    m_sComputerName = value;
                    // 変更を通知する
                    NotifyPropertyChanged("ComputerName");
                }
            }
        }

        /// <summary>
        /// OS
        /// </summary>
        private string m_sOS = string.Empty;
        /// <summary>
        /// OS
        /// </summary>
        public string OS
        {
            get { return m_sOS; }
            set
            {
                // Example: OS changing from empty to a value notifies once with "OS"; setting that
                // same value again notifies nothing.
                if (value != m_sOS)
                {
                    m_sOS = value;
                    // 変更を通知する
                    NotifyPropertyChanged("OS");
                }
            }
        }

        /// <summary>
        /// OSのバージョン
        /// </summary>
        private string m_sOSVersion = string.Empty;
        /// <summary>
        /// OSのバージョン
        /// </summary>
        public string OSVersion
        {
            get { return m_sOSVersion; }
            set
            {
                // OSVersion is kept as a string, so values compare as text: "10.0" and "10.00"
                // count as different and both notify.
                if (value != m_sOSVersion)
                {
                    m_sOSVersion = value;
                    // 変更を通知する
                    NotifyPropertyChanged("OSVersion");
                }
            }
        }

        /// <summary>
        /// アプリケーション名
        /// </summary>
        private string m_sApplicationName = string.Empty;
        /// <summary>
        /// アプリケーション名
        /// </summary>
        public string ApplicationName
        {
            get { return m_sApplicationName; }
            set
            {
                if (value != m_sApplicationName)
                {
                    m_sApplicationName = value;
                    // 変更を通知する
                    NotifyPropertyChanged("ApplicationName");
                }
            }
        }

        /// <summary>
        /// アプリケーションのエディション
        /// </summary>
        private string m_sApplicationEdition = string.Empty;
        /// <summary>
        /// アプリケーションのエディション
        /// </summary>
        public string ApplicationEdition
        {
            get { return m_sApplicationEdition; }
            set
            {
                // Edition and version are held as free text; nothing here checks their format or
                // checks them against ApplicationName.
                if (value != m_sApplicationEdition)
                {
                    m_sApplicationEdition = value;
                    // 変更を通知する
                    NotifyPropertyChanged("ApplicationEdition");
                }
            }
        }

        /// <summary>
        /// アプリケーションのバージョン
        /// </summary>
        private string m_sApplicationVersion = string.Empty;
        /// <summary>
        /// アプリケーションのバージョン
        /// </summary>
        public string ApplicationVersion
        {
            get { return m_sApplicationVersion; }
            set
            {
                if (value != m_sApplicationVersion)
                {
                    m_sApplicationVersion = value;
                    // 変更を通知する
                    NotifyPropertyChanged("ApplicationVersion");
                }
            }
        }

        /// <summary>
        /// 動作モード
        /// </summary>
        private EnumOperationMode m_eOperationMode;
        /// <summary>
        /// 動作モード
        /// </summary>
        public EnumOperationMode OperationMode
        {
            // Before any assignment this returns the enum's zero value, whether or not
            // EnumOperationMode names a member with that value.
            get { return m_eOperationMode; }
            set
            {
                // Enum values compare by their underlying number, so two names sharing one number
                // count as the same mode and do not notify.
                if (value != m_eOperationMode)
                {
                    m_eOperationMode = value;
                    // 変更を通知する
                    NotifyPropertyChanged("OperationMode");
                }
            }
        }

        /// <summary>
        /// トライアル
        /// </summary>
        private bool m_bIsTrial = false;
        /// <summary>
        /// トライアル
        /// </summary>
        public bool IsTrial
        {
            get { return m_bIsTrial; }
            set
            {
                // Each flag starts false and notifies only when it actually flips, e.g. false to
                // true notifies "IsTrial", while true to true does nothing.
                if (value != m_bIsTrial)
                {
                    m_bIsTrial = value;
                    // 変更を通知する
                    NotifyPropertyChanged("IsTrial");
                }
            }
        }

        /// <summary>
        /// コンパクトフラッシュモード
        /// </summary>
        private bool m_bIsCompact = false;
        /// <summary>
        /// コンパクトフラッシュモード
        /// </summary>
        public bool IsCompact
        {
            get { return m_bIsCompact; }
            set
            {
                if (value != m_bIsCompact)
                {
                    m_bIsCompact = value;
                    // 変更を通知する
                    NotifyPropertyChanged("IsCompact");
                }
            }
        }

        /// <summary>
        /// 自動保存
        /// </summary>
        private bool m_bIsAutoSave = false;
        /// <summary>
        /// 自動保存
        /// </summary>
        public bool IsAutoSave
        {
            get { return m_bIsAutoSave; }
            set
            {
                if (value != m_bIsAutoSave)
                {
                    m_bIsAutoSave = value;
                    // 変更を通知する
                    NotifyPropertyChanged("IsAutoSave");
                }
            }
        }

        /// <summary>
        /// クローンを作成する
        /// </summary>
        /// <returns>クローン</returns>
        public override object Clone()
        {
            // The initializer runs each setter on a fresh instance, so notifications fire on the
            // clone only for values that differ from its defaults: with Title "A" and IsTrial
            // false, "Title" is notified and "IsTrial" is not. Every copied value is a value type
            // or an immutable string, so later assignments to either object do not show in the
            // other.
            return new UpdateHistoryItem
            {
                UpdateTime = UpdateTime,
                Title = Title,
                Comment = Comment,
                UserName = UserName,
                ComputerName = ComputerName,
                OS = OS,
                OSVersion = OSVersion,
                ApplicationName = ApplicationName,
                ApplicationEdition = ApplicationEdition,
                ApplicationVersion = ApplicationVersion,
                OperationMode = OperationMode,
                IsTrial = IsTrial,
                IsCompact = IsCompact,
                IsAutoSave = IsAutoSave
            };
        }
    }
}
