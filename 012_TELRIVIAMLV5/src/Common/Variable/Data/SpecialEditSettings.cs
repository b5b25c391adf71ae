/*
 * Stores the special-edit settings: an enable flag and three strings named library name, class
 * name and argument. Each raises a change notice through NotifyPropertyChanged only when the new
 * value differs. Clone produces a copy with the same four values.
 */
using System;

namespace TELRIVIA.MLV5.Common.Variable.Data
{
    /// <summary>
    /// 特殊編集の設定値データクラス
    /// </summary>
    [Serializable]
    public class SpecialEditSettings : MLDataBase
    {
        #region Fields
        private bool m_bIsEnabled;
        /// <summary>
        /// The strings start empty rather than null, but the setters accept null, so after an
        /// assignment readers cannot count on a non-null value.
        /// </summary>
        private string m_sLibraryName = String.Empty;
        private string m_sClassName = String.Empty;
        private string m_sArgument = String.Empty;
        #endregion
        #region Properties
        /// <summary>
        /// 有効フラグ
        /// </summary>
        public bool IsEnabled
        {
            get
            {
                return m_bIsEnabled;
            }
            set
            {
                // Setting the flag to its current value raises no notice, so listeners only see
                // real changes.
                if (value != m_bIsEnabled)
                {
                    m_bIsEnabled = value;
                    NotifyPropertyChanged("IsEnabled");
                }
            }
        }
        /// <summary>
        /// ライブラリ名
        /// </summary>
        public string LibraryName
        {
            get
            {
                return m_sLibraryName;
            }
            set
            {
                // String != compares contents, so assigning an equal string raises no notice.
                if (value != m_sLibraryName)
                {
                    m_sLibraryName = value;
                    NotifyPropertyChanged("LibraryName");
                }
            }
        }
        /// <summary>
        /// クラス名
        /// </summary>
        public string ClassName
        {
            get
            {
                return m_sClassName;
            }
            set
            {
                if (value != m_sClassName)
                {
                    m_sClassName = value;
                    NotifyPropertyChanged("ClassName");
                }
            }
        }
        /// <summary>
        /// 引数
        /// </summary>
        public string Argument
        {
            get
            {
                return m_sArgument;
            }
            set
            {
                if (value != m_sArgument)
                {
                    m_sArgument = value;
                    NotifyPropertyChanged("Argument");
                }
            }
        }
        #endregion

        #region IMLData メンバ

        /// <summary>
        ///     クローンを作成する
        /// </summary>
        /// <returns>クローン</returns>
        public override object Clone()
        {
            // Copying the string references is enough because strings cannot change; the copy
            // shares no changeable state with this object.
            SpecialEditSettings oClone = new SpecialEditSettings()
            {
                Argument = this.Argument,
                ClassName = this.ClassName,
                IsEnabled = this.IsEnabled,
                LibraryName = this.LibraryName
            };

            return oClone;
        }
        #endregion
    }
}
