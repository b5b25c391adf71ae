/*
 * Extends the shared QR model settings with a version choice. Both constructors start it at Auto,
 * its setter raises a notification only on change, and Clone carries it over after the base class
 * copies the rest.
 */
using TELRIVIA.MLV5.Common.Design.Data.Base;
using System;

namespace TELRIVIA.MLV5.Common.Design.Data
{
    [Serializable]
    public class GS1QRSettings : BaseQRModelSettings
    {
        private EnumVersion m_eVersion;

        #region 定数
        public class ConstGS1QR
        {
            internal struct Version
            {
                internal const EnumVersion Default = EnumVersion.Auto;
            }
        }
        #endregion

        #region コンストラクタ
        public GS1QRSettings() : base()
        {
            m_eVersion = ConstGS1QR.Version.Default;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="nDensity"></param>
        public GS1QRSettings(Int32 nDensity) : base(nDensity)
        {
            m_eVersion = ConstGS1QR.Version.Default;
        }

        #endregion

        #region プロパティ
        public EnumVersion Version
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
        #endregion

        /// <summary>
        /// Same as calling the density constructor directly.
        /// </summary>
        public static GS1QRSettings GetDefaultData(Int32 nDensity)
        {
            return new GS1QRSettings(nDensity);
        }

        // MLDataBase メンバ
        // 戻り値：オブジェクトのコピー
        public override Object Clone()
        {
            // base.Clone must return an object of this runtime type; otherwise the as cast gives
            // null and the next line throws NullReferenceException.
            GS1QRSettings clone = base.Clone() as GS1QRSettings;
            clone.m_eVersion = this.Version;
            return clone;
        }
    }
}
