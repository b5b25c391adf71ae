/*
 * Holds an initial value string, a base-date selection and a DateOffsetSettings object. Each
 * property raises PropertyChanged only on an actual change, and Clone copies the date offset
 * deeply.
 */
using System;
using TELRIVIA.MLV5.Common.Variable.Data;
using TELRIVIA.MLV5.Common.Variable;

namespace TELRIVIA.MLV5.Common.Input.Data
{
    /// <summary>
    /// 初期値設定情報を表すクラスです。
    /// </summary>
    [Serializable]
    public class InitialValueSettings : MLDataBase
    {
        private string m_sInitialValue = string.Empty;
        private EnumBaseDate m_eBaseDate;
        /// <summary>
        /// Starts as an empty DateOffsetSettings, so DateOffset is non-null unless null is
        /// assigned.
        /// </summary>
        private DateOffsetSettings m_oDateOffset = new DateOffsetSettings();

        /// <summary>
        /// 初期値を取得または設定します。
        /// </summary>
        public string InitialValue
        {
            get
            {
                return m_sInitialValue;
            }

            set
            {
                if (value != m_sInitialValue)
                {
                    m_sInitialValue = value;
                    this.NotifyPropertyChanged("InitialValue");
                }
            }
        }

        /// <summary>
        /// 基準日を、システム日付を使用するか、固定日付を使用するかを区別する区分を取得または設定します。
        /// </summary>
        public EnumBaseDate BaseDate
        {
            get
            {
                return m_eBaseDate;
            }

            set
            {
                if (value != m_eBaseDate)
                {
                    m_eBaseDate = value;
                    this.NotifyPropertyChanged("BaseDate");
                }
            }
        }

        /// <summary>
        /// 日付オフセット設定を取得または設定します。
        /// </summary>
        public DateOffsetSettings DateOffset
        {
            get
            {
                return m_oDateOffset;
            }
            set
            {
                // Compared by reference, so an equal but distinct object still replaces the
                // current one and raises the notification.
                if (!object.ReferenceEquals(value, m_oDateOffset))
                {
                    m_oDateOffset = value;
                    this.NotifyPropertyChanged("DateOffset");
                }
            }
        }

        /// <summary>
        /// Return a deep copy of this InitialValueSettings.
        /// InitialValueSettingsのディープコピーを返します。
        /// </summary>
        /// <returns>Copy of this InitialValueSettings</returns>
        public override object Clone()
        {
            // Builds a fresh instance instead of calling a base Clone. The constructor's own
            // DateOffsetSettings is then replaced by a clone of the source's, or by null when the
            // source has none, so a null offset carries over to the copy.
            InitialValueSettings retValue = new InitialValueSettings
            {
                InitialValue = this.InitialValue,
                BaseDate = this.BaseDate
            };

            if (this.DateOffset != null)
            {
                retValue.DateOffset = this.DateOffset.Clone() as DateOffsetSettings;
            }
            else
            {
                retValue.DateOffset = null;
            }

            return retValue;
        }
    }
}
