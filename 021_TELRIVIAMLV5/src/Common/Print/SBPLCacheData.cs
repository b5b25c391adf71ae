/*
 * Holds one cached SBPL command piece: a name, a right-alignment flag, the rotation applied, X and
 * Y coordinates, the command bytes, and whether the coordinates already include a correction
 * factor. The class only stores these values, and each setter writes only when the new value
 * differs.
 */
using System;

namespace TELRIVIA.MLV5.Common.Print
{
    /// <summary>
    /// SBPLコマンドキャッシュデータクラス
    /// </summary>
    public class SBPLCacheData
    {
        /// <summary>
        /// 名前
        /// </summary>
        private string m_sName;

        /// <summary>
        /// 右詰め設定している項目かどうか
        /// </summary>
        private bool m_bIsLocate;

        /// <summary>
        /// 実行した回転の情報
        /// </summary>
        private TELRIVIA.MLV5.Common.Design.EnumRotation m_eRotation;

        /// <summary>
        /// X座標
        /// </summary>
        private int m_nX;

        /// <summary>
        /// Y座標
        /// </summary>
        private int m_nY;

        /// <summary>
        /// データ部
        /// </summary>
        private byte[] m_oBinaryData;

        /// <summary>
        /// 補正係数が適応されている座標値であるかどうか
        /// </summary>
        private Boolean m_bCorrectedCoordinates;


        /// <summary>
        /// The defaults are an empty name, no right alignment, Rotation0, coordinates (0, 0), no
        /// data, and uncorrected coordinates.
        /// </summary>
        public SBPLCacheData()
        {
            this.m_sName = string.Empty;
            this.m_bIsLocate = false;
            this.m_eRotation = TELRIVIA.MLV5.Common.Design.EnumRotation.Rotation0;
            this.m_nX = 0;
            this.m_nY = 0;
            this.m_oBinaryData = null;
            this.m_bCorrectedCoordinates = false;
        }


        public String Name
        {
            get
            {
                return m_sName;
            }

            set
            {
                if (this.m_sName != value)
                {
                    this.m_sName = value;
                }
            }
        }

        public Boolean IsLocate
        {
            get
            {
                return m_bIsLocate;
            }
            set
            {
                if (this.m_bIsLocate != value)
                {
                    this.m_bIsLocate = value;
                }
            }
        }

        public TELRIVIA.MLV5.Common.Design.EnumRotation Rotation
        {
            get
            {
                return m_eRotation;
            }

            set
            {
                if (m_eRotation != value)
                {
                    m_eRotation = value;
                }
            }
        }

        public Int32 X
        {
            get
            {
                return m_nX;
            }

            set
            {
                if (m_nX != value)
                {
                    m_nX = value;
                }
            }
        }

        public Int32 Y
        {
            get
            {
                return m_nY;
            }

            set
            {
                if (this.m_nY != value)
                {
                    this.m_nY = value;
                }
            }
        }

        /// <summary>
        /// The array is stored and returned by reference, so later changes to its bytes by a caller
        /// show through this property. The != check compares references, not contents.
        /// </summary>
        public Byte[] BinaryData
        {
            get
            {
                return m_oBinaryData;
            }

            set
            {
                if (this.m_oBinaryData != value)
                {
                    this.m_oBinaryData = value;
                }
            }
        }

        /// <summary>
        /// Tells readers whether X and Y already include a correction factor. This class never
        /// changes X or Y based on the flag.
        /// </summary>
        public Boolean CorrectedCoordinates
        {
            get
            {
                return m_bCorrectedCoordinates;
            }

            set
            {
                if (this.m_bCorrectedCoordinates != value)
                {
                    this.m_bCorrectedCoordinates = value;
                }
            }
        }
    }
}
