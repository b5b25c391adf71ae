/*
 * Holds the Micro PDF417 options: module width, module pitch, data codeword count, symbol line
 * count and mode. The constructor fills each of these from the Const defaults. Every setter stores
 * a new value only when it differs from the current one, then raises a notification named after
 * the property. GetDefaultData returns a freshly constructed instance, and Clone copies all five
 * fields into a new one.
 */
using System;

namespace TELRIVIA.MLV5.Common.Design.Data
{
    /// <summary>
    /// Micro PDF417 정보를 들고 있는 클래스
    /// </summary>
    [Serializable]
    public class MicroPDFSettings : MLDataBase
    {
        /// <summary>
        /// Ranges and starting values: width 1 to 9, pitch 1 to 24, codewords 1 to 4, and line
        /// count 4 to 44 with 11 as default. The setters below do not apply these limits
        /// themselves.
        /// </summary>
        public class Const
        {
            public struct MinModuleWidth
            {
                public const int Min = 1;
                public const int Max = 9;
                internal const int Default = 1;
            }
            public struct MinModulePitch
            {
                public const int Min = 1;
                public const int Max = 24;
                internal const int Default = 1;
            }
            public struct DataCodeWord
            {
                public const int Min = 1;
                public const int Max = 4;
                internal const int Default = 1;
            }
            public struct SymbolLineCount
            {
                public const int Min = 4;
                public const int Max = 44;
                internal const int Default = 11;
            }
            public struct MicroPDFMode
            {
                internal const EnumMicroPDFMode Default = EnumMicroPDFMode.Normal;
            }
        }

        #region " Construct, Destruct & Initialize "

        public MicroPDFSettings()
        {
            m_nMinModuleWidth = Const.MinModuleWidth.Default;
            m_nMinModulePitch = Const.MinModulePitch.Default;
            m_nDataCodeWord = Const.DataCodeWord.Default; ;
            m_nSymbolLineCount = Const.SymbolLineCount.Default;
            m_eMode = Const.MicroPDFMode.Default;

        }

        #endregion

        /// <summary>
        /// 모듈 폭을 조절할 수 있습니다.( Enlarge X Dimension 을 결정합니다.)       
        /// </summary>
        private int m_nMinModuleWidth;
        public int MinModuleWidth
        {
            get
            {
                return m_nMinModuleWidth;
            }
            set
            {
                // Comparing first means that assigning the current value again raises no
                // notification.
                if (value != m_nMinModuleWidth)
                {
                    m_nMinModuleWidth = value;
                    NotifyPropertyChanged("MinModuleWidth");
                }
            }
        }
     
        /// <summary>
        /// 기호에서 각 모듈의 높이로 최소 크기를 지정하는 기능입니다.
        /// </summary>
        private int m_nMinModulePitch;
        public int MinModulePitch
        {
            get
            {
                return m_nMinModulePitch;
            }
            set
            {
                if (value != m_nMinModulePitch)
                {
                    m_nMinModulePitch = value;
                    NotifyPropertyChanged("MinModulePitch");
                }
            }
        }

        /// <summary>
        /// PDF417 bar code의 Data CodeWords 수를 지정하는 기능입니다.
        /// </summary>
        private int m_nDataCodeWord;
        public int DataCodeWord
        {
            get
            {
                return m_nDataCodeWord;
            }
            set
            {
                if (value != m_nDataCodeWord)
                {
                    m_nDataCodeWord = value;
                    NotifyPropertyChanged("DataCodeWord");
                }
            }
        }
     
        /// <summary>
        /// PDF417 bar code의 경우 최소 행 수를 11행으로, 마이크로 PDF417 bar code의 경우 11행 또는 14행으로 설정                
        /// </summary>

        private int m_nSymbolLineCount;
        public int SymbolLineCount
        {
            get
            {
                return m_nSymbolLineCount;
            }
            set
            {
                if (value != m_nSymbolLineCount)
                {
                    m_nSymbolLineCount = value;
                    NotifyPropertyChanged("SymbolLineCount");
                }
            }
        }

        /// <summary>
        /// Mode has only a default in Const and no range.
        /// </summary>
        EnumMicroPDFMode m_eMode;
        public EnumMicroPDFMode Mode
        {
            get
            {
                return m_eMode;
            }
            set
            {
                if (value != m_eMode)
                {
                    m_eMode = value;
                    NotifyPropertyChanged("Mode");
                }
            }
        }


        /// <returns></returns>
        public static MicroPDFSettings GetDefaultData()
        {
            // Each call returns a new object holding the Const defaults, so a caller can modify it
            // without affecting anyone else's copy.
            return new MicroPDFSettings();
        }

        public override object Clone()
        {
            // Starts from a default instance and overwrites every field directly, so the copy
            // matches this object without raising notifications. All five values are ints or an
            // enum, so the two objects share nothing.
            MicroPDFSettings newData = new MicroPDFSettings();
            newData.m_nMinModuleWidth = this.MinModuleWidth;
            newData.m_nMinModulePitch = this.MinModulePitch;
            newData.m_nDataCodeWord = this.DataCodeWord;
            newData.m_nSymbolLineCount = this.SymbolLineCount;
            newData.m_eMode = this.Mode;
            return newData;
        }
    }
}
