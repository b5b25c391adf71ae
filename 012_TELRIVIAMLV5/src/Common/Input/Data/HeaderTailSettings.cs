/*
 * Keeps whether a header and a tail are output, the file name for each, and their output timing,
 * with change notification on every setter. Each file name lives in one field and is exposed two
 * ways. HeaderFileName or TailFileName gives the stored string, which is what XmlSerializer
 * writes. The XmlIgnore Bind properties convert to and from a display form through Manager.File. A
 * write through either view notifies both names, so bindings on the stored and display names stay
 * in step. Clone copies the stored values.
 */
using System;
using System.Xml.Serialization;
using TELRIVIA.MLV5.Common.App;

namespace TELRIVIA.MLV5.Common.Input.Data
{
    /// <summary>
    /// ヘッダー&テイル設定データ
    /// </summary>
    [Serializable]
    public class HeaderTailSettings : MLDataBase
    {
        #region private添え字
        /// <summary>
        /// ヘッダ出力有無
        /// </summary>
        private bool m_bHasHeaderOutput;

        /// <summary>
        /// ヘッダーファイル名
        /// </summary>
        private string m_sHeaderFileName = string.Empty;

        /// <summary>
        /// ヘッダ出力タイミング
        /// </summary>
        private EnumHeaderOutputTiming m_eHeaderOutputTiming;

        /// <summary>
        /// テイル出力有無
        /// </summary>
        private bool m_bHasTailOutput;

        /// <summary>
        /// テイルファイル名
        /// </summary>
        private string m_sTailFileName = string.Empty;

        /// <summary>
        /// テイル出力タイミング
        /// </summary>
        private EnumTailOutputTiming m_eTailOutputTiming;
        #endregion

        #region プロパティ
        /// <summary>
        /// ヘッダ出力有無
        /// </summary>
        public bool HasHeaderOutput
        {
            get
            {
                return m_bHasHeaderOutput;
            }
            set
            {
                // An unchanged value raises no notification.
                if (value != m_bHasHeaderOutput)
                {
                    m_bHasHeaderOutput = value;
                    this.NotifyPropertyChanged("HasHeaderOutput");
                }
            }
        }

        /// <summary>
        /// ヘッダーファイル名
        /// </summary>
        public string HeaderFileName
        {
            get
            {
                // Returns the stored path without conversion; Clone copies through this view, so
                // copying never converts paths.
                return this.m_sHeaderFileName;
            }
            set
            {
                // A null value is stored as given; new instances start with string.Empty.
                if (value != m_sHeaderFileName)
                {
                    m_sHeaderFileName = value;
                    this.NotifyPropertyChanged("HeaderFileName");
                    // BindHeaderFileName is derived from the same field, so its listeners are
                    // notified as well.
                    this.NotifyPropertyChanged("BindHeaderFileName");
                }
            }
        }

        /// <summary>
        /// ヘッダーファイル名
        /// </summary>
        [XmlIgnore]
        public string BindHeaderFileName
        {
            get
            {
                // Converts the stored path to its display form on every read; nothing is cached.
                return Manager.File.GetDisplayFilePath(this.m_sHeaderFileName);
            }
            set
            {
                // The incoming display path is converted before the comparison, so two display
                // strings that map to the same stored path change nothing and notify nothing.
                string temp = Manager.File.GetLoadSaveFilePath(value);
                if (temp != m_sHeaderFileName)
                {
                    m_sHeaderFileName = temp;
                    this.NotifyPropertyChanged("HeaderFileName");
                    this.NotifyPropertyChanged("BindHeaderFileName");
                }

            }
        }

        /// <summary>
        /// ヘッダ出力タイミング
        /// </summary>
        public EnumHeaderOutputTiming HeaderOutputTiming
        {
            get
            {
                // Holds the default value of EnumHeaderOutputTiming until set, because the field
                // has no initializer.
                return m_eHeaderOutputTiming;
            }
            set
            {
                if (value != m_eHeaderOutputTiming)
                {
                    m_eHeaderOutputTiming = value;
                    this.NotifyPropertyChanged("HeaderOutputTiming");
                }
            }
        }

        /// <summary>
        /// テイル出力有無
        /// </summary>
        public bool HasTailOutput
        {
            get
            {
                return m_bHasTailOutput;
            }
            set
            {
                if (value != m_bHasTailOutput)
                {
                    m_bHasTailOutput = value;
                    this.NotifyPropertyChanged("HasTailOutput");
                }
            }
        }

        /// <summary>
        /// テイルファイル名
        /// </summary>
        public string TailFileName
        {
            get
            {
                return this.m_sTailFileName;
            }
            set
            {
                // Mirrors the HeaderFileName setter for the tail file name.
                if (value != m_sTailFileName)
                {
                    m_sTailFileName = value;
                    this.NotifyPropertyChanged("TailFileName");
                    this.NotifyPropertyChanged("BindTailFileName");
                }
            }
        }

        /// <summary>
        /// テイルファイル名
        /// </summary>
        [XmlIgnore]
        public string BindTailFileName
        {
            get
            {
                // Mirrors BindHeaderFileName: reads are converted with GetDisplayFilePath, and
                // writes are converted back with GetLoadSaveFilePath.
                return Manager.File.GetDisplayFilePath(this.m_sTailFileName);
            }
            set
            {
                // Compared after conversion, as in BindHeaderFileName.
                string temp = Manager.File.GetLoadSaveFilePath(value);
                if (temp != m_sTailFileName)
                {
                    m_sTailFileName = temp;
                    this.NotifyPropertyChanged("TailFileName");
                    this.NotifyPropertyChanged("BindTailFileName");
                }

            }
        }

        /// <summary>
        /// テイル出力タイミング
        /// </summary>
        public EnumTailOutputTiming TailOutputTiming
        {
            get
            {
                return m_eTailOutputTiming;
            }
            set
            {
                if (value != m_eTailOutputTiming)
                {
                    m_eTailOutputTiming = value;
                    this.NotifyPropertyChanged("TailOutputTiming");
                }
            }
        }
        #endregion 

        #region ICloneable メンバー
        public override object Clone()
        {
            // Assigns HeaderFileName and TailFileName rather than the Bind views, so the stored
            // paths are copied verbatim without going through Manager.File.
            return new HeaderTailSettings()
            {
                HasHeaderOutput = this.HasHeaderOutput,
                HasTailOutput = this.HasTailOutput,
                HeaderFileName = this.HeaderFileName,
                HeaderOutputTiming = this.HeaderOutputTiming,
                TailFileName = this.TailFileName,
                TailOutputTiming = this.TailOutputTiming,
            };
        }
        #endregion
    }
}
