/*
 * Serializable settings that hold the cell parameters: horizontal and vertical cell size, cells
 * per line, line count and the auto-setting count. Each property setter stores the value and
 * raises a change notification only when it differs from the current one. Const gives Default, Min
 * and Max for each parameter, but the setters store any int as given, so callers must keep values
 * within range. Clone builds an instance of the runtime type and copies the five fields directly,
 * so the copy raises no notifications.
 */
using System;
using Newtonsoft.Json;

namespace TELRIVIA.MLV5.Common.Design.Data.Base
{
    /// <summary>
    /// 基本データ、二次元シンボル共通の設定クラス
    /// </summary>
    [Serializable]
    public class BaseDataMatrixSettings : MLDataBase
    {
        #region Fields
        /// <summary>「セル設定タブ」のデータパラメータ(横セルサイズ)フィールド
        /// </summary>
        private int m_nCellSizeH = default;

        /// <summary>「セル設定タブ」のデータパラメータ(縦セルサイズ)フィールド
        /// </summary>
        private int m_nCellSizeV = default;

        /// <summary>「セル設定タブ」のデータパラメータ(1行あたりのセル数)フィールド
        /// </summary>
        private int m_nCellParLine = default;

        /// <summary>「セル設定タブ」のデータパラメータ(セルの行数(縦方向のセル数))フィールド
        /// </summary>
        private int m_nLineCount = default;

        /// <summary>「自動設定タブ」のデータパラメータ(自動設定をする際指定するデータ数)フィールド
        /// </summary>
        private int m_nAutoNullCount = default;
        #endregion

        #region Constructors
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BaseDataMatrixSettings()
        {
            // Each field starts at its Const.Default value: 1 for the cell sizes (also their Min),
            // 0 for the per-line cell count, the line count and the auto count.
            m_nCellSizeH = Const.CellSizeH.Default;
            m_nCellSizeV = Const.CellSizeV.Default;
            m_nCellParLine = Const.CellParLine.Default;
            m_nLineCount = Const.LineCount.Default;
            m_nAutoNullCount = Const.AutoNullCount.Default;
        }
        #endregion

        #region Properties
        /// <summary>「セル設定タブ」のデータパラメータ(横セルサイズ)のプロパティ
        /// </summary>
        public int CellSizeH
        {
            get => m_nCellSizeH;

            set
            {
                // The value is stored as given; Const.CellSizeH.Min and Max are not applied here.
                if (value != m_nCellSizeH)
                {
                    m_nCellSizeH = value;
                    NotifyPropertyChanged("CellSizeH");
                }
            }
        }

        /// <summary>「セル設定タブ」のデータパラメータ(縦セルサイズ)のプロパティ
        /// </summary>
        public int CellSizeV
        {
            get => m_nCellSizeV;

            set
            {
                if (value != m_nCellSizeV)
                {
                    m_nCellSizeV = value;
                    NotifyPropertyChanged("CellSizeV");
                }
            }
        }

        /// <summary>「セル設定タブ」のデータパラメータ(1行あたりのセル数)のプロパティ
        /// </summary>
        public int CellParLine
        {
            get => m_nCellParLine;

            set
            {
                // Stored as given; Const.CellParLine limits this to 0–144 only where callers apply
                // them.
                if (value != m_nCellParLine)
                {
                    m_nCellParLine = value;
                    NotifyPropertyChanged("CellParLine");
                }
            }
        }

        /// <summary>「セル設定タブ」のデータパラメータ(セルの行数(縦方向のセル数))のプロパティ
        /// </summary>
        public int LineCount
        {
            get => m_nLineCount;

            set
            {
                if (value != m_nLineCount)
                {
                    m_nLineCount = value;
                    NotifyPropertyChanged("LineCount");
                }
            }
        }

        /// <summary>「自動設定タブ」のデータパラメータ(自動設定をする際指定するデータ数)のプロパティ
        /// </summary>
        public int AutoNullCount
        {
            get => m_nAutoNullCount;

            set
            {
                // Stored as given; callers must keep it within Const.AutoNullCount's 0–1556.
                if (value != m_nAutoNullCount)
                {
                    m_nAutoNullCount = value;
                    NotifyPropertyChanged("AutoNullCount");
                }
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// データパラメータの初期データを作成して返す
        /// </summary>
        /// <returns></returns>
        public static BaseDataMatrixSettings GetDefaultData()
        {
            // Returns a new instance with each field at its Const.Default value.
            return new BaseDataMatrixSettings();
        }

        /// <summary>
        /// クローン処理
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            // 戻り値と同じインスタンスを生成
            BaseDataMatrixSettings oClone = Activator.CreateInstance(GetType()) as BaseDataMatrixSettings;

            // Activator.CreateInstance(GetType()) creates the derived type, which therefore needs
            // a public parameterless constructor. Only these five fields are copied here, and
            // writing the fields instead of the properties skips NotifyPropertyChanged on the
            // copy.
            oClone.m_nCellSizeH = CellSizeH;
            oClone.m_nCellSizeV = CellSizeV;
            oClone.m_nCellParLine = CellParLine;
            oClone.m_nLineCount = LineCount;
            oClone.m_nAutoNullCount = AutoNullCount;

            return oClone;
        }
        #endregion

        #region Structure

        /// <summary>定数群
        /// </summary>
        public class Const
        {
            /// <summary>「自動設定タブ」のデータパラメータ(自動設定をする際指定するデータ数)の値の範囲
            /// </summary>
            public struct AutoNullCount
            {
                /// <summary>
                /// Default is internal while Min and Max are public. For every parameter below,
                /// Default equals Min.
                /// </summary>
                internal const int Default = 0;
                public const int Min = 0;
                public const int Max = 1556;
            }

            /// <summary>「セル設定タブ」のデータパラメータ(1行あたりのセル数)の値の範囲
            /// </summary>
            public struct CellParLine
            {
                /// <summary>
                /// Cells per line and line count share the same 0–144 range, so a default instance
                /// has zero cells in both directions.
                /// </summary>
                internal const int Default = 0;
                public const int Min = 0;
                public const int Max = 144;
            }

            /// <summary>「セル設定タブ」のデータパラメータ(横セルサイズ)の値の範囲
            /// </summary>
            public struct CellSizeH
            {
                /// <summary>
                /// Both cell sizes range over 1–99 and never default to 0, unlike the counts.
                /// </summary>
                internal const int Default = 1;
                public const int Min = 1;
                public const int Max = 99;
            }

            /// <summary>「セル設定タブ」のデータパラメータ(縦セルサイズ)の値の範囲
            /// </summary>
            public struct CellSizeV
            {
                internal const int Default = 1;
                public const int Min = 1;
                public const int Max = 99;
            }

            /// <summary>「セル設定タブ」のデータパラメータ(セルの行数(縦方向のセル数))の値の範囲
            /// </summary>
            public struct LineCount
            {
                internal const int Default = 0;
                public const int Min = 0;
                public const int Max = 144;
            }
        }
        #endregion
    }
}
