/*
 * Holds QR-code settings, adding an error-correction level and a cell size to the input mode and
 * encoding kept by BaseQRSettings. The base constructor runs first, so every instance starts with
 * InputMode Auto and a null DataEncoding before this class sets its own fields. The parameterless
 * constructor uses the Const defaults (level L_7, cell size 1). The density constructor picks the
 * cell size from the given density. Setters raise NotifyPropertyChanged with literal names only on
 * an actual change. Clone copies the fields of both this class and the base class into a new
 * instance of the runtime type.
 */
using System;
using System.Xml.Serialization;


namespace TELRIVIA.MLV5.Common.Design.Data.Base
{
    [Serializable()]
    public class BaseQRModelSettings : BaseQRSettings
    {
        /// <summary>
        /// CellSize exposes public Min and Max. The error-correction struct is internal and holds
        /// only a default.
        /// </summary>
        public class Const
        {
            /// <summary>
            /// QR(ｾﾙｻｲｽﾞ)
            /// </summary>
            public struct CellSize
            {
                public const int Min = 1;
                public const int Max = 99;
                internal const int Default = 1;
            }

            /// <summary>
            /// QR(誤り訂正ﾚﾍﾞﾙ)
            /// </summary>
            internal struct ErrorCorrectionLevel
            {
                internal const EnumErrorCorrectionLevel Default = EnumErrorCorrectionLevel.L_7;
            }
        }

        #region member variables

        /// <summary>
        /// QR(誤り訂正ﾚﾍﾞﾙ)
        /// </summary>
        private EnumErrorCorrectionLevel m_eErrorCorrectionLevel;

        /// <summary>
        /// QR(ｾﾙｻｲｽﾞ)
        /// </summary>
        private int m_nCellSize;

        #endregion

        #region ctor
        public BaseQRModelSettings()
        {
            this.m_eErrorCorrectionLevel = Const.ErrorCorrectionLevel.Default;
            this.m_nCellSize = Const.CellSize.Default;
        }

        public BaseQRModelSettings(int nDensity)
        {
            this.m_eErrorCorrectionLevel = Const.ErrorCorrectionLevel.Default;
            // Density 8 or 12 gives cell size 2, and 24 gives 4; for example, new
            // BaseQRModelSettings(12) has CellSize 2. Any other density leaves m_nCellSize at 0,
            // the int default, rather than Const.CellSize.Default (1).
            if (nDensity == 8 || nDensity == 12)
            {
                this.m_nCellSize = 2;
            }
            else if (nDensity == 24)
            {
                this.m_nCellSize = 4;
            }
        }
        #endregion

        #region プロパティ

        /// <summary>
        /// QR(誤り訂正ﾚﾍﾞﾙ)
        /// 【初期値】L
        /// </summary>
        public EnumErrorCorrectionLevel ErrorCorrectionLevel
        {
            get
            {
                return this.m_eErrorCorrectionLevel;
            }
            set
            {
                if (value != this.m_eErrorCorrectionLevel)
                {
                    this.m_eErrorCorrectionLevel = value;
                    NotifyPropertyChanged("ErrorCorrectionLevel");
                }
            }
        }

        /// <summary>
        /// QR(ｾﾙｻｲｽﾞ)
        /// 【設定可能範囲】1～99
        /// 【初期値】1
        /// </summary>
        public int CellSize
        {
            get
            {
                return this.m_nCellSize;
            }
            // As with the other setters, no range check against Const.CellSize (1..99) is made.
            // The value is stored as given when it differs.
            set
            {
                if (value != this.m_nCellSize)
                {
                    this.m_nCellSize = value;
                    NotifyPropertyChanged("CellSize");
                }
            }
        }
        #endregion


        /// <summary>
        /// ==================================================
        /// データクラスのコピー
        /// </summary>
        /// <returns>クローン化して返却しています。</returns>
        /// ==================================================
        public override object Clone()
        {
            // Activator.CreateInstance uses the runtime type's parameterless constructor. The copy
            // therefore starts from the Const defaults and then takes this object's values below.
            BaseQRModelSettings oData = Activator.CreateInstance(this.GetType()) as BaseQRModelSettings ;

            oData.m_eErrorCorrectionLevel = ErrorCorrectionLevel;
            oData.m_nCellSize = CellSize;
            // m_eInputMode and m_eDataEncoding are protected in BaseQRSettings, which lets this
            // Clone copy them directly. A null DataEncoding is copied as null.
            oData.m_eInputMode = InputMode;
            oData.m_eDataEncoding = DataEncoding;

            return oData;
        }
    }
}
