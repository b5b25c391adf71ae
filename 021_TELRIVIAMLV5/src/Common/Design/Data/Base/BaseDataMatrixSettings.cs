/*
 * Holds DataMatrix barcode layout settings as five integers, each with a Min/Max/Default triple in
 * the nested Const structs. The constructor and GetDefaultData seed every field from the Const
 * defaults. Each property setter stores a changed value and raises NotifyPropertyChanged with a
 * name from the resource string table. Assigning an equal value raises nothing. Clone builds an
 * instance of the runtime type and copies the five fields directly, so the copy raises no change
 * notifications.
 */
using System;
using System.Xml.Serialization;

namespace TELRIVIA.MLV5.Common.Design.Data.Base
{
    /// <summary>
    /// ==================================================
    /// DataMatrixバーコード情報クラス
    /// </summary>
    [Serializable()]
    public class BaseDataMatrixSettings : MLDataBase
    {
        /// <summary>
        /// Min and Max are public, so code outside the assembly can read the allowed ranges.
        /// Default is internal and is read here only by the constructor.
        /// </summary>
        public class Const
        {
            /// <summary>
            /// DataMatrixBarcode(セルサイズ(横))
            /// </summary>
            public struct CellSizeH
            {
                public const int Min = 1;
                public const int Max = 99;
                internal const int Default = 1;
            }

            /// <summary>
            /// DataMatrixBarcode(セルサイズ(縦))
            /// </summary>
            public struct CellSizeV
            {
                public const int Min = 1;
                public const int Max = 99;
                internal const int Default = 1;
            }

            /// <summary>
            /// DataMatrixBarcode(分割文字数)
            /// </summary>
            public struct CellParLine
            {
                /// <summary>
                /// CellParLine and LineCount share the range 0..144. Zero is both their minimum and
                /// their default, unlike the two cell sizes, which start at 1.
                /// </summary>
                public const int Min = 0;
                public const int Max = 144;
                internal const int Default = 0;
            }

            /// <summary>
            /// DataMatrixBarcode(切取幅)
            /// </summary>
            public struct LineCount
            {
                public const int Min = 0;
                public const int Max = 144;
                internal const int Default = 0;
            }



            /// <summary>
            /// DataMatrixBarcode(字数切捨)
            /// </summary>
            public struct AutoNullCount
            {
                /// <summary>
                /// AutoNullCount allows 0..1556, the widest range in this class, and starts at 0.
                /// </summary>
                public const int Min = 0;
                public const int Max = 1556;
                internal const int Default = 0;
            }
        };

        #region メンバ変数
        /// <summary>
        /// DataMatrixBarcode(セルサイズ(横))
        /// </summary>
        private int m_nCellSizeH;

        /// <summary>
        /// DataMatrixBarcode(セルサイズ(縦))
        /// </summary>
        private int m_nCellSizeV;

        /// <summary>
        /// DataMatrixBarcode(分割文字数)
        /// </summary>
        private int m_nCellParLine;

        /// <summary>
        /// DataMatrixBarcode(切取幅)
        /// </summary>
        private int m_nLineCount;

        /// <summary>
        /// DataMatrixBarcode(字数切捨)
        /// </summary>
        private int m_nAutoNullCount;
        #endregion

        #region プロパティ

        /// <summary>
        /// DataMatrixBarcode(セルサイズ(横))
        /// 【設定可能範囲】1～99
        /// 【初期値】1
        /// </summary>
        public int CellSizeH
        {
            get
            {
                return this.m_nCellSizeH;
            }

            // The setter does not clamp to Const.CellSizeH, so a value such as 150 is stored as
            // given and range checks are up to callers. The comparison means that setting 5 twice
            // raises only one PropertyChanged.
            set
            {
                if (value != this.m_nCellSizeH)
                {
                    this.m_nCellSizeH = value;
                    NotifyPropertyChanged(Resources.Strings.PropertyName.CellSizeH);
                }
            }
        }

        /// <summary>
        /// DataMatrixBarcode(セルサイズ(縦))
        /// 【設定可能範囲】1～99
        /// 【初期値】1
        /// </summary>
        public int CellSizeV
        {
            get
            {
                return this.m_nCellSizeV;
            }

            // Same contract as CellSizeH: no range check against Const.CellSizeV, and an event
            // fires only on a real change.
            set
            {
                if (value != this.m_nCellSizeV)
                {
                    this.m_nCellSizeV = value;
                    NotifyPropertyChanged(Resources.Strings.PropertyName.CellSizeV);
                }
            }
        }

        /// <summary>
        /// DataMatrixBarcode(分割文字数)
        /// 【設定可能範囲】0～144文字
        /// 【初期値】0文字
        /// </summary>
        public int CellParLine
        {
            get
            {
                return this.m_nCellParLine;
            }

            // Stores any int; the 0..144 limits in Const.CellParLine are not applied here.
            set
            {
                if (value != this.m_nCellParLine)
                {
                    this.m_nCellParLine = value;
                    NotifyPropertyChanged(Resources.Strings.PropertyName.CellParLine);
                }
            }
        }

        /// <summary>
        /// DataMatrixBarcode(切取幅)
        /// 【設定可能範囲】0～144
        /// 【初期値】0文字
        /// </summary>
        public int LineCount
        {
            get
            {
                return this.m_nLineCount;
            }

            // Stores any int; the 0..144 limits in Const.LineCount are not applied here.
            set
            {
                if (value != this.m_nLineCount)
                {
                    this.m_nLineCount = value;
                    NotifyPropertyChanged(Resources.Strings.PropertyName.LineCount);
                }
            }
        }


        /// <summary>
        /// DataMatrixBarcode(字数切捨)
        /// 【設定可能範囲】0～1556
        /// 【初期値】0文字
        /// </summary>
        public int AutoNullCount
        {
            get
            {
                return this.m_nAutoNullCount;
            }

            // Stores any int; the 0..1556 limits in Const.AutoNullCount are not applied here.
            set
            {
                if (value != this.m_nAutoNullCount)
                {
                    this.m_nAutoNullCount = value;
                    NotifyPropertyChanged(Resources.Strings.PropertyName.AutoNullCount);
                }
            }
        }
        #endregion

        #region publicメソッド
        /// <summary>
        /// ==================================================
        /// コンストラクタ
        /// ==================================================
        /// </summary>
        public BaseDataMatrixSettings()
        {
            // Fields are written directly rather than through the properties, so constructing an
            // instance raises no PropertyChanged events.
            this.m_nCellSizeH = Const.CellSizeH.Default;
            this.m_nCellSizeV = Const.CellSizeV.Default;
            this.m_nCellParLine = Const.CellParLine.Default;
            this.m_nLineCount = Const.LineCount.Default;
            this.m_nAutoNullCount = Const.AutoNullCount.Default;
        }

        /// <summary>
        /// Returns a fresh instance on each call, so callers can modify it without affecting
        /// anything else. Its values match the parameterless constructor: 1, 1, 0, 0, 0.
        /// </summary>
        public static BaseDataMatrixSettings GetDefaultData()
        {
            return new BaseDataMatrixSettings();
        }

        /// <summary>
        /// ==================================================
        /// データクラスのコピー
        /// </summary>
        /// <returns>クローン化して返却しています。</returns>
        /// ==================================================
        public override object Clone()
        {
            // Activator.CreateInstance on GetType() makes the copy the same runtime type as this
            // object, so a subclass clones to itself. That subclass needs a public parameterless
            // constructor, and any fields it adds are not copied by this method.
            BaseDataMatrixSettings oData =  Activator.CreateInstance(this.GetType()) as BaseDataMatrixSettings;

            // Values are read through the getters and written into the copy's fields, so the new
            // object raises no change events while being filled.
            oData.m_nCellSizeH = CellSizeH;
            oData.m_nCellSizeV = CellSizeV;
            oData.m_nCellParLine = CellParLine;
            oData.m_nLineCount = LineCount;
            oData.m_nAutoNullCount = AutoNullCount;

            return oData;
        }
        #endregion
    }
}
