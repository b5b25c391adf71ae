/*
 * Holds rMQR code settings on top of BaseQRSettings: error correction level, cell size, version
 * and a fixed row count. The parameterless constructor sets each of these to its Const default,
 * while the density constructor chooses the cell size from the print density. Setters store and
 * notify only on change and do not check values against the Const ranges. Clone rebuilds a fresh
 * instance and copies these four fields plus the input mode and data encoding held in the base
 * class.
 */
using TELRIVIA.MLV5.Common.Design.Data.Base;
using System;

namespace TELRIVIA.MLV5.Common.Design.Data
{
    [Serializable]
    public class RMQRSettings : BaseQRSettings
    {
        private EnumRMQRErrorCorrectionLevel m_eErrorCorrectionLevel;   // 誤り訂正レベル
        private Int32 m_nCellSize;                  // セルサイズ
        private EnumRMQRVersion m_eVersion;                             // バージョン
        private Int32 m_nRowFixed;                                      // 行数固定

        public class Const
        {
            public struct CellSize
            {
                /// <summary>
                /// The CellSize setter does not enforce these bounds; any integer is stored.
                /// </summary>
                public const Int32 Min = 1;
                public const Int32 Max = 99;
                internal const Int32 Default = 1;
            }

            /// <summary>
            /// The density values the density constructor recognizes when choosing a cell size.
            /// </summary>
            internal const int Density8 = 8;
            internal const int Density12 = 12;
            internal const int Density24 = 24;

            internal struct RMQRErrorCorrectionLevel
            {
                internal const EnumRMQRErrorCorrectionLevel Default = EnumRMQRErrorCorrectionLevel.M_15;
            }

            internal struct Version
            {
                internal const EnumRMQRVersion Default = EnumRMQRVersion.Auto;
            }

            internal struct RowFixed
            {
                internal const Int32 Default = 7;
            }
        }

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public RMQRSettings()
            : base()
        {
            m_eErrorCorrectionLevel = Const.RMQRErrorCorrectionLevel.Default;
            m_eVersion = Const.Version.Default;
            m_nRowFixed = Const.RowFixed.Default;
            m_nCellSize = Const.CellSize.Default;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="nDensity"></param>
        public RMQRSettings(Int32 nDensity)
            : base()
        {
            m_eErrorCorrectionLevel = Const.RMQRErrorCorrectionLevel.Default;
            m_eVersion = Const.Version.Default;
            m_nRowFixed = Const.RowFixed.Default;
            // Example: density 8 or 12 gives cell size 2, and density 24 gives 4; the level,
            // version and row count take the same defaults as in the parameterless constructor.
            if (nDensity == Const.Density8 || nDensity == Const.Density12)
            {
                m_nCellSize = 2;
            }
            else if (nDensity == Const.Density24)
            {
                m_nCellSize = 4;
            }
        }

        #endregion

        #region プロパティ
        public EnumRMQRErrorCorrectionLevel ErrorCorrectionLevel
        {
            get
            {
                return m_eErrorCorrectionLevel;
            }
            set
            {
                if (value != m_eErrorCorrectionLevel)
                {
                    m_eErrorCorrectionLevel = value;
                    NotifyPropertyChanged("ErrorCorrectionLevel");
                }
            }
        }

        public Int32 CellSize
        {
            get
            {
                return m_nCellSize;
            }
            set
            {
                if (value != m_nCellSize)
                {
                    m_nCellSize = value;
                    NotifyPropertyChanged("CellSize");
                }
            }
        }

        public EnumRMQRVersion Version
        {
            get
            {
                return m_eVersion;
            }
            set
            {
                if (value != m_eVersion)
                {
                    m_eVersion = value;
                    NotifyPropertyChanged("Version");
                }
            }
        }

        public Int32 RowFixed
        {
            get
            {
                return m_nRowFixed;
            }
            set
            {
                if (value != m_nRowFixed)
                {
                    m_nRowFixed = value;
                    NotifyPropertyChanged("RowFixed");
                }
            }
        }

        #endregion

        /// <summary>
        /// Same as calling the density constructor, so the cell size follows the density rule
        /// there.
        /// </summary>
        public static RMQRSettings GetDefaultData(Int32 nDensity)
        {
            return new RMQRSettings(nDensity);
        }
        /// <summary>
        /// クローン処理
        /// </summary>
        /// <returns></returns>
        public override Object Clone()
        {
            // The parameterless constructor first sets the defaults, then the initializer
            // overwrites them through the fields, so no notification fires on the copy; InputMode
            // and DataEncoding are copied into base-class fields.
            return new RMQRSettings() { m_eErrorCorrectionLevel = this.ErrorCorrectionLevel, m_nCellSize = this.CellSize, m_eInputMode = this.InputMode, m_eDataEncoding = this.DataEncoding, m_eVersion=this.Version,m_nRowFixed=this.RowFixed };
        }
    }
}
