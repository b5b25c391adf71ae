/*
 * Holds the color printer choice: the driver name, the paper kind and paper source as integer
 * codes, and a landscape flag. Each setter stores the value and raises a change notification only
 * when it differs, using the same names that PropertyName lists. Clone copies all four fields into
 * a new instance.
 */
using System;

namespace TELRIVIA.MLV5.Common.Design.Data
{
    [Serializable]
    public class ColorPrinterSettings : MLDataBase
    {
        #region 定数

        /// <summary>
        /// Constants equal to the strings the setters pass to NotifyPropertyChanged, so listeners
        /// can match on them instead of literals; renaming a property means updating both places.
        /// </summary>
        public class PropertyName
        {
            public const String DriverName = "DriverName";
            public const String PaperKind = "PaperKind";
            public const String PaperSourceKind = "PaperSourceKind";
            public const String LandScape = "LandScape";
        }

        /// <summary>
        /// Starting value of PaperKind for a new instance; Clone copies whatever value is current,
        /// not this constant.
        /// </summary>
        public const Int32 CustomPaperKind = 0x3E7; //(十進数で999）

        #endregion

        #region フィールド

        // MLプリンタドライバの名称
        private String m_sDriverName = String.Empty;

        // 用紙サイズ
        private Int32 m_nPaperKind = CustomPaperKind;

        // 給紙元
        private Int32 m_nPaperSourceKind = 0x100;   //(十進数で256）

        // 横置き／縦置き の別
        private Boolean m_bLandScape;

        #endregion

        #region コンストラクタ

        public ColorPrinterSettings()
            : base()
        {
        }

        #endregion

        #region プロパティ

        // MLプリンタドライバの名称
        public String DriverName
        {
            get { return m_sDriverName; }
            set
            {
                if (value != m_sDriverName)
                {
                    m_sDriverName = value;

                    NotifyPropertyChanged("DriverName");
                }
            }
        }

        // 用紙サイズ
        public Int32 PaperKind
        {
            get { return m_nPaperKind; }
            set
            {
                if (value != m_nPaperKind)
                {
                    m_nPaperKind = value;

                    NotifyPropertyChanged("PaperKind");
                }
            }
        }

        // 給紙元
        public Int32 PaperSourceKind
        {
            get { return m_nPaperSourceKind; }
            set
            {
                if (value != m_nPaperSourceKind)
                {
                    m_nPaperSourceKind = value;

                    NotifyPropertyChanged("PaperSourceKind");
                }
            }
        }

        // 横置き／縦置き の別
        public Boolean LandScape
        {
            get { return m_bLandScape; }
            set
            {
                if (value != m_bLandScape)
                {
                    m_bLandScape = value;

                    NotifyPropertyChanged("LandScape");
                }
            }
        }

        #endregion

        #region メソッド

        /// <summary>
        /// The object initializer writes the fields, not the properties, so building the copy
        /// raises no notifications on it.
        /// </summary>
        public override object Clone()
        {
            return new ColorPrinterSettings()
            {
                m_sDriverName = this.DriverName,
                m_nPaperKind = this.PaperKind,
                m_nPaperSourceKind = this.PaperSourceKind,
                m_bLandScape = this.LandScape
            };
        }

        #endregion
    }
}
