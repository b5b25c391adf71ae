using System;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.Input;

namespace TELRIVIA.MLV5.MLWatchLibrary.Application.Data
{
    /// <summary>
    /// データファイルの中で判定キーがある位置（可変長は項目番号、固定長は開始・終了位置）。
    /// レイアウトの判定（DataMLFileSettings）と送信先の判定（DataDestinationSettings）が共に使う。
    /// </summary>
    [Serializable]
    public abstract class DataKeyPositionSettingsBase : MLDataBase
    {
        /// <summary>項目番号の最小値</summary>
        public const int VariableFileFieldMinValue = 1;
        /// <summary>開始位置の最小値</summary>
        public const int FixedFileStartPositionMinValue = 1;
        /// <summary>終了位置の最小値</summary>
        public const int FixedFileEndPositionMinValue = 1;

        /// <summary>
        /// With these defaults (variable, field 1, positions 1..1), a new instance passes the range
        /// checks. For a fixed-length file, 1..1 fits any record size of 1 or more.
        /// </summary>
        private EnumExternalFileType m_eFileType = EnumExternalFileType.Variable;
        private int m_nVariableFileFieldNumber = VariableFileFieldMinValue;
        private int m_nFixedFileStartPosition = FixedFileStartPositionMinValue;
        private int m_nFixedFileEndPosition = FixedFileEndPositionMinValue;

        /// <summary>データファイルの種類</summary>
        public EnumExternalFileType FileType
        {
            get { return m_eFileType; }
            set { if (m_eFileType != value) { m_eFileType = value; NotifyPropertyChanged("FileType"); } }
        }

        /// <summary>判定キーの項目番号（可変長、1 から）</summary>
        public int VariableFileFieldNumber
        {
            get { return m_nVariableFileFieldNumber; }
            set { if (m_nVariableFileFieldNumber != value) { m_nVariableFileFieldNumber = value; NotifyPropertyChanged("VariableFileFieldNumber"); } }
        }

        /// <summary>判定キーの開始位置（固定長、1 から）</summary>
        public int FixedFileStartPosition
        {
            get { return m_nFixedFileStartPosition; }
            set { if (m_nFixedFileStartPosition != value) { m_nFixedFileStartPosition = value; NotifyPropertyChanged("FixedFileStartPosition"); } }
        }

        /// <summary>判定キーの終了位置（固定長、1 から、開始位置を含む）</summary>
        public int FixedFileEndPosition
        {
            get { return m_nFixedFileEndPosition; }
            set { if (m_nFixedFileEndPosition != value) { m_nFixedFileEndPosition = value; NotifyPropertyChanged("FixedFileEndPosition"); } }
        }

        /// <summary>位置の値を写す</summary>
        protected void CopyPositionTo(DataKeyPositionSettingsBase oTarget)
        {
            // The target's setters are used, so the target raises change notifications for each
            // value that differs.
            oTarget.FileType = m_eFileType;
            oTarget.VariableFileFieldNumber = m_nVariableFileFieldNumber;
            oTarget.FixedFileStartPosition = m_nFixedFileStartPosition;
            oTarget.FixedFileEndPosition = m_nFixedFileEndPosition;
        }
    }
}
