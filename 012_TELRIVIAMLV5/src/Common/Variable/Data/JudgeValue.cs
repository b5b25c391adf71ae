/*
 * Holds one row of a condition-value list: three compare strings, one for each condition column,
 * plus a saved value and a temporary copy of it. JudgeValueSettings matches rows by Values index
 * and copies SaveValue into SaveValueTemp, and Clone gives an independent copy.
 */
using System;
using System.Xml.Serialization;

namespace TELRIVIA.MLV5.Common.Variable.Data
{
    /// <summary>
    ///     条件値（値リストが1行分）
    /// </summary>
    [Serializable]
    public class JudgeValue : MLDataBase
    {
        #region Fields
        /// <summary>
        /// Starts as three empty strings, so indexes 0 to 2 hold non-null values on a new row when
        /// JudgeValueSettings reads them by column index.
        /// </summary>
        private string[] m_oValues = new string[] { String.Empty, String.Empty, String.Empty };
        private string m_sSaveValue = String.Empty;
        /// <summary>
        /// With IsNullable = false on its property, XmlSerializer leaves the element out when this
        /// is null instead of writing a nil element.
        /// </summary>
        private string m_sSaveValueTemp = String.Empty;
        #endregion

        #region Properties
        /// <summary>
        ///     条件値（3条件項目分）
        /// </summary>
        public string[] Values
        {
            get
            {
                return m_oValues;
            }
            set
            {
                if (value != m_oValues)
                {
                    m_oValues = value;
                    NotifyPropertyChanged("Values");
                }
            }
        }
        /// <summary>
        ///     保存用値
        /// </summary>
        public string SaveValue
        {
            get
            {
                return m_sSaveValue;
            }
            set
            {
                if (value != m_sSaveValue)
                {
                    m_sSaveValue = value;
                    NotifyPropertyChanged("SaveValue");
                }
            }
        }
        /// <summary>
        ///     保存用一時値
        /// </summary>
        [XmlElement(IsNullable = false)]
        public string SaveValueTemp
        {
            get
            {
                return m_sSaveValueTemp;
            }
            set
            {
                if (value != m_sSaveValueTemp)
                {
                    m_sSaveValueTemp = value;
                    NotifyPropertyChanged("SaveValueTemp");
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
            JudgeValue oClone = new JudgeValue()
            {
                SaveValue = this.SaveValue,
                SaveValueTemp = this.SaveValueTemp
            };

            if (this.Values != null)
            {
                // Array.Clone makes a new array holding the same strings. Strings cannot change,
                // so the copy's Values can be edited without touching this row.
                oClone.Values = this.Values.Clone() as string[];
            }
            else
            {
                oClone.Values = null;
            }

            return oClone;
        }

        #endregion
    }
}
