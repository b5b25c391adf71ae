/*
 * Holds a consumption tax setting made of these values: an enabled flag, the tax type, rounding
 * method and position, a fixed flag, and how the rate is specified. The rate specification
 * consists of a selection number, a rate, a variable number and an optional variable reference
 * source. Each setter stores its value and raises PropertyChanged only when the new value differs
 * from the current one. TaxRate additionally cuts its value to one decimal place. Clone creates a
 * new instance and copies all ten values through these setters.
 */
using System;
using System.Xml.Serialization;
using TELRIVIA.MLV5.Common.Variable.Data;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.InputSetting;
using TELRIVIA.MLV5.Common.Database;

namespace TELRIVIA.MLV5.Common.Input.Data
{
    /// <summary>
    /// 消費税設定情報を表すクラスです。
    /// </summary>
    [Serializable]
    public class TaxEditSettings : MLDataBase
    {
        #region Attributes

        /// <summary>
        /// 消費税設定が有効かどうかを表す値を取得または設定します。
        /// </summary>
        private bool m_bIsEnabled = false;
        /// <summary>
        /// 消費税が内税―外税のどちらであるかの区分を表す値を取得または設定します。
        /// </summary>
        private EnumTaxType m_eType;
        /// <summary>
        /// 消費税額の端数処理方法を表す値を取得または設定します。
        /// </summary>
        private EnumTaxRoundType m_eRoundType;
        /// <summary>
        /// 丸め位置を表わす値を取得または設定します。
        /// </summary>
        private EnumTaxRoundPoint m_eRoundPoint = EnumTaxRoundPoint.OnePlaceOfDecimals;
        /// <summary>
        /// 消費税設定が固定値かどうかを表す値を取得または設定します。
        /// </summary>
        private bool m_bIsFixed;
        /// <summary>
        /// 消費税率の指定方法を表す値を取得または設定します。
        /// </summary>
        private EnumTaxSelectionType m_eTaxSelectionType;
        /// <summary>
        /// 消費税選択モードの値を取得または設定します。
        /// </summary>
        private int m_nTaxSelectionNumber = 0;
        /// <summary>
        /// 消費税率を取得または設定します。
        /// </summary>
        private decimal m_nTaxRate = 0;
        /// <summary>
        /// 消費税設定変数選択モードの値を取得または設定します。
        /// </summary>
        private VariableNumber m_nTaxVariableSelectionNumber;
        /// <summary>
        /// 消費税設定変数参照元の値を取得または設定します。
        /// </summary>
        private EnumVariableReference? m_eTaxVariableReference;
        #endregion

        #region Properties

        /// <summary>
        /// 消費税設定が有効かどうかを表す値を取得または設定します。
        /// </summary>
        public bool IsEnabled
        {
            get
            {
                return m_bIsEnabled;
            }
            set
            {
                if (value != m_bIsEnabled)
                {
                    m_bIsEnabled = value;
                    this.NotifyPropertyChanged("IsEnabled");
                }
            }
        }

        /// <summary>
        /// 消費税が内税―外税のどちらであるかの区分を表す値を取得または設定します。
        /// </summary>
        public EnumTaxType Type
        {
            get
            {
                return m_eType;
            }
            set
            {
                if (value != m_eType)
                {
                    m_eType = value;
                    this.NotifyPropertyChanged("Type");
                }
            }
        }

        /// <summary>
        /// 消費税額の端数処理方法を表す値を取得または設定します。
        /// </summary>
        public EnumTaxRoundType RoundType
        {
            get
            {
                return m_eRoundType;
            }
            set
            {
                if (value != m_eRoundType)
                {
                    m_eRoundType = value;
                    this.NotifyPropertyChanged("RoundType");
                }
            }
        }

        /// <summary>
        /// 丸め位置を表わす値を取得または設定します。
        /// </summary>
        public EnumTaxRoundPoint RoundPoint
        {
            get
            {
                return m_eRoundPoint;
            }
            set
            {
                // The rounding position starts at one decimal place, while the other enum fields
                // start at their zero value.
                if (value != m_eRoundPoint)
                {
                    m_eRoundPoint = value;
                    this.NotifyPropertyChanged("RoundPoint");
                }
            }
        }

        /// <summary>
        /// 消費税設定が固定値かどうかを表す値を取得または設定します。
        /// </summary>
        public bool IsFixed
        {
            get
            {
                return m_bIsFixed;
            }
            set
            {
                if (value != m_bIsFixed)
                {
                    m_bIsFixed = value;
                    this.NotifyPropertyChanged("IsFixed");
                }
            }
        }

        /// <summary>
        /// 消費税率の指定方法を表す値を取得または設定します。
        /// </summary>
        public EnumTaxSelectionType TaxSelectionType
        {
            get
            {
                return m_eTaxSelectionType;
            }
            set
            {
                if (value != m_eTaxSelectionType)
                {
                    m_eTaxSelectionType = value;
                    NotifyPropertyChanged("TaxSelectionType");
                }
            }
        }

        /// <summary>
        /// 消費税選択モードの値を取得または設定します。
        /// </summary>
        public int TaxSelectionNumber
        {
            get
            {
                return m_nTaxSelectionNumber;
            }
            set
            {
                // No range check is made: any int, including zero and negatives, is stored.
                if (value != m_nTaxSelectionNumber)
                {
                    m_nTaxSelectionNumber = value;
                    NotifyPropertyChanged("TaxSelectionNumber");
                }
            }
        }

        /// <summary>
        /// 消費税率を取得または設定します。
        /// </summary>
        public decimal TaxRate
        {
            get
            {
                return m_nTaxRate;
            }
            set
            {
                // The guard compares the raw input with the stored rate, which is already cut.
                // Assigning 8.56 while 8.5 is stored therefore still raises TaxRate, although the
                // stored value stays 8.5.
                if (value != m_nTaxRate)
                {
                    // Cuts toward zero at one decimal place: 8.56 becomes Floor(85.6) / 10 = 8.5,
                    // and -8.56 becomes Ceiling(-85.6) / 10 = -8.5, so both signs lose the extra
                    // digits the same way.
                    if (value >= 0)
                    {
                        // 消費税率は小数第2位以下を切り捨て
                        m_nTaxRate = Math.Floor(value * 10) / 10;
                    }
                    else
                    {
                        // 消費税率は小数第2位以下を切り上げ
                        m_nTaxRate = Math.Ceiling(value * 10) / 10;
                    }

                    this.NotifyPropertyChanged("TaxRate");
                }
            }
        }

        /// <summary>
        /// 消費税設定変数選択モードの値を取得または設定します。
        /// </summary>
        public VariableNumber TaxVariableSelectionNumber
        {
            get
            {
                return m_nTaxVariableSelectionNumber;
            }
            set
            {
                // Compared by reference, so only a different VariableNumber instance triggers the
                // notification.
                if (!object.ReferenceEquals(value, m_nTaxVariableSelectionNumber))
                {
                    m_nTaxVariableSelectionNumber = value;
                    NotifyPropertyChanged("TaxVariableSelectionNumber");
                }
            }
        }

        /// <summary>
        /// 消費税設定変数参照元の値を取得または設定します。
        /// </summary>
        public EnumVariableReference? TaxVariableReference
        {
            get
            {
                return m_eTaxVariableReference;
            }
            set
            {
                // This compares nullable values, so null and any value count as different, and
                // assigning null over null is no change.
                if (value != m_eTaxVariableReference)
                {
                    m_eTaxVariableReference = value;
                    NotifyPropertyChanged("TaxVariableReference");
                }
            }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// 消費税設定情報のコピーを新しく作成します。
        /// </summary>
        /// <returns>新しく作成された消費税設定情報のコピー</returns>
        public override object Clone()
        {
            // TaxRate passes through the cut again, which leaves an already cut rate unchanged.
            // TaxVariableSelectionNumber is copied as a reference, so the copy and the source
            // share one VariableNumber object.
            return new TaxEditSettings
            {
                IsEnabled = this.IsEnabled,
                Type = this.Type,
                RoundType = this.RoundType,
                RoundPoint = RoundPoint,
                IsFixed = this.IsFixed,
                TaxSelectionType = this.TaxSelectionType,
                TaxSelectionNumber = this.TaxSelectionNumber,
                TaxVariableSelectionNumber = this.TaxVariableSelectionNumber,
                TaxVariableReference = this.TaxVariableReference,
                TaxRate = this.TaxRate
            };
        }

        #endregion
    }
}
