/*
 * Holds the per-user display options for the design surface: grid visibility and spacing, how the
 * area outside the sheet is shown, center-position and object-name markers, coordinate display
 * type, display range type, and the number of text characters shown. Each property setter writes a
 * private field and then reports the change through NotifyPropertyChanged, using a name from
 * PropertyName. Only some of the setters skip a value that is unchanged. The setters don't apply
 * the mm-based limits in Const, and the grid intervals are stored in dots. ShowGrid is where the 2
 * mm default is converted using a dots-per-mm value the caller supplies, and Clone copies every
 * field into a new instance.
 */
using System;
using System.Xml.Serialization;

namespace TELRIVIA.MLV5.Common.Design.Data
{
    /// <summary>
    /// ユーザ表示設定値クラス
    /// </summary>
    [Serializable()]
    public class DisplayItemSettings : MLDataBase
    {
        #region static定数群

        /// <summary>
        /// 静的定数
        /// </summary>
        public class Const
        {
            /// <summary>
            /// 縦方向のグリッド間隔
            /// </summary>
            /// <remarks>
            /// 単位:mm
            /// </remarks>
            public struct GridIntervalVertical
            {
                /// <summary>
                /// デフォルト値:2mm
                /// </summary>
                public const decimal Default = 2m;

                /// <summary>
                /// 最小値:0.5mm
                /// </summary>
                public const decimal Min = 0.5m;

                /// <summary>
                /// 最大値:100mm
                /// </summary>
                public const decimal Max = 100m;
            }

            /// <summary>
            /// 横方向のグリッド間隔
            /// </summary>
            /// <remarks>
            /// 単位:mm
            /// </remarks>
            public struct GridIntervalHorizontal
            {
                /// <summary>
                /// デフォルト値:2mm
                /// </summary>
                public const decimal Default = 2m;

                /// <summary>
                /// 最小値:0.5mm
                /// </summary>
                public const decimal Min = 0.5m;

                /// <summary>
                /// 最大値:100mm
                /// </summary>
                public const decimal Max = 100m;
            }

            /// <summary>
            /// 表示テキスト文字数
            /// </summary>
            public struct DisplayNumberOfText
            {
                /// <summary>
                /// デフォルト値:128文字
                /// </summary>
                public const decimal Default = 128m;

                /// <summary>
                /// 最小値:1文字
                /// </summary>
                public const decimal Min = 1m;

                /// <summary>
                /// 最大値:128文字
                /// </summary>
                public const decimal Max = 128m;
            }
        }

        #endregion

        #region プロパティ名

        /// <summary>
        /// DisplayItemSettingsの プロパティ名定義
        /// </summary>
        public struct PropertyName
        {
            /// <summary>
            /// プロパティ名:GridVisibility
            /// </summary>
            public const string GridVisibility = "GridVisibility";
            /// <summary>
            /// プロパティ名:GridIntervalVertical
            /// </summary>
            public const string GridIntervalVertical = "GridIntervalVertical";
            /// <summary>
            /// プロパティ名:GridIntervalHorizontal
            /// </summary>
            public const string GridIntervalHorizontal = "GridIntervalHorizontal";
            /// <summary>
            /// プロパティ名:OutsidePalleteVisibility
            /// </summary>
            public const string OutsidePalleteVisibility = "OutsidePalleteVisibility";
            /// <summary>
            /// プロパティ名:CenterPositionVisibility
            /// </summary>
            public const string CenterPositionVisibility = "CenterPositionVisibility";
            /// <summary>
            /// プロパティ名:ObjectNameVisibility
            /// </summary>
            public const string ObjectNameVisibility = "ObjectNameVisibility";
            /// <summary>
            /// プロパティ名:DisplayPositionType
            /// </summary>
            public const string DisplayPositionType = "DisplayPositionType";
            /// <summary>
            /// プロパティ名:DisplayRangeType
            /// </summary>
            public const string DisplayRangeType = "DisplayRangeType";
            /// <summary>
            /// プロパティ名:DisplayNumberOfText
            /// </summary>
            public const string DisplayNumberOfText = "DisplayNumberOfText";
        }
        #endregion

        #region プロパティ

        /// <summary>
        /// グリッドの表示有無
        /// </summary>
        /// <value>
        /// true:表示、false:非表示
        /// </value>
        public bool GridVisibility
        {
            get
            {
                return m_bGridVisibility;
            }
            set
            {
                // Only a real change is stored and announced, so assigning the current value again
                // raises no notification.
                if (value != m_bGridVisibility)
                {
                    m_bGridVisibility = value;
                    // The field is written before NotifyPropertyChanged is called, so anything
                    // that reads the property from within that call already gets the new value.
                    NotifyPropertyChanged(PropertyName.GridVisibility);
                }
            }
        }

        /// <summary>
        /// 縦方向グリッド間隔
        /// </summary>
        /// <remarks>
        /// 単位：dot
        /// </remarks>
        public int GridIntervalVertical
        {
            get
            {
                return m_nGridIntervalVertical;
            }
            set
            {
                // The interval is in dots, and any int is accepted, including zero or a negative
                // value. No check against the millimetre range in Const.GridIntervalVertical is
                // made here.
                if (value != m_nGridIntervalVertical)
                {
                    m_nGridIntervalVertical = value;
                    NotifyPropertyChanged(PropertyName.GridIntervalVertical);
                }
            }
        }

        /// <summary>
        /// 横方向グリッド間隔
        /// </summary>
        /// <remarks>
        /// 単位：dot
        /// </remarks>
        public int GridIntervalHorizontal
        {
            get
            {
                return m_nGridIntervalHorizontal;
            }
            set
            {
                // Same rule as the vertical interval: the value is in dots, any int is stored, and
                // a notification is raised only on an actual change.
                if (value != m_nGridIntervalHorizontal)
                {
                    m_nGridIntervalHorizontal = value;
                    NotifyPropertyChanged(PropertyName.GridIntervalHorizontal);
                }
            }
        }

        /// <summary>
        /// シート外領域の表示
        /// </summary>
        public EnumOutsidePaletteVisibility OutsidePalleteVisibility
        {
            get
            {
                return m_eOutsidePalleteVisibility;
            }
            set
            {
                // The enum comparison keeps redundant assignments silent. The backing field starts
                // at the enum's zero value because it has no initializer.
                if (value != m_eOutsidePalleteVisibility)
                {
                    m_eOutsidePalleteVisibility = value;
                    NotifyPropertyChanged(PropertyName.OutsidePalleteVisibility);
                }
            }
        }

        /// <summary>
        /// 中心印刷位置の表示有無を取得/設定します。
        /// </summary>
        /// <value>
        /// true:表示する、false:表示しない
        /// </value>
        public bool CenterPositionVisibility
        {
            get
            { return this.m_bCenterPositionVisibility; }
            // Unlike the grid properties, this setter has no equality check. Every assignment
            // raises a CenterPositionVisibility notification, even one that repeats the current
            // value.
            set
            {
                this.m_bCenterPositionVisibility = value;
                NotifyPropertyChanged(PropertyName.CenterPositionVisibility);
            }
        }

        /// <summary>
        /// オブジェクト名の表示有無を取得/設定します。
        /// </summary>
        /// <value>
        /// true:表示する、false:表示しない
        /// </value>
        public bool ObjectNameVisibility
        {
            get { return this.m_bObjectNameVisibility; }
            // No equality check, so each assignment notifies, whether or not the flag changed.
            set
            {
                this.m_bObjectNameVisibility = value;
                NotifyPropertyChanged(PropertyName.ObjectNameVisibility);
            }
        }

        /// <summary>
        /// 座標値の表示タイプを取得/設定します。
        /// </summary>
        public EnumDisplayPositionType DisplayPositionType
        {
            get { return this.m_eDisplayPositionType; }
            // Stored and announced on every assignment. The field starts at
            // EnumDisplayPositionType.Top.
            set
            {
                this.m_eDisplayPositionType = value;
                NotifyPropertyChanged(PropertyName.DisplayPositionType);
            }
        }

        /// <summary>
        /// 表示範囲タイプを取得/設定します。
        /// </summary>
        public EnumDisplayRangeType DisplayRangeType
        {
            get { return this.m_eDisplayRangeType; }
            // Stored and announced on every assignment. The field starts at
            // EnumDisplayRangeType.All.
            set
            {
                this.m_eDisplayRangeType = value;
                NotifyPropertyChanged(PropertyName.DisplayRangeType);
            }
        }

        /// <summary>
        /// 表示テキスト文字数を取得/設定します。
        /// </summary>

        public int DisplayNumberOfText
        {
            get
            {
                return this.m_nDisplayNumberOfText        ;
            }
            // Stored without a range check and announced on every assignment.
            // Const.DisplayNumberOfText describes 1 to 128 characters, but nothing here enforces
            // it. The initial value is the default of 128 cast from decimal to int.
            set
            {
                 this.m_nDisplayNumberOfText       = value; NotifyPropertyChanged(PropertyName.DisplayNumberOfText);
            }
        }

        #endregion

        #region 変数

        /// <summary>
        /// グリッド線の表示有無
        /// </summary>
        private bool m_bGridVisibility = true;

        /// <summary>
        /// 縦方向のグリッド間隔
        /// </summary>
        /// <remarks>
        /// 単位：dot
        /// </remarks>
        private int m_nGridIntervalVertical = 16;

        /// <summary>
        /// 横方向のグリッド間隔
        /// </summary>
        /// <remarks>
        /// 単位：dot
        /// </remarks>
        private int m_nGridIntervalHorizontal = 16;

        /// <summary>
        /// シート外領域の表示
        /// </summary>
        private EnumOutsidePaletteVisibility m_eOutsidePalleteVisibility;

        /// <summary>
        /// 中心印刷位置の表示有無
        /// </summary>
        private bool m_bCenterPositionVisibility = false;

        /// <summary>
        /// オブジェクト名の表示有無
        /// </summary>
        private bool m_bObjectNameVisibility = false;

        /// <summary>
        /// 座標値の表示タイプ
        /// </summary>
        private EnumDisplayPositionType m_eDisplayPositionType = EnumDisplayPositionType.Top;

        /// <summary>
        /// 表示範囲タイプ
        /// </summary>
        private EnumDisplayRangeType m_eDisplayRangeType = EnumDisplayRangeType.All;
        /// <summary>
        /// 表示テキスト文字数
        /// </summary>
        private int m_nDisplayNumberOfText = ((int)Const.DisplayNumberOfText.Default);

        #endregion

        #region コンストラクタ

        /// <summary>
        /// DisplayItemSettingsクラスの初期化
        /// </summary>
        public DisplayItemSettings()
        {
        }

        #endregion

        #region メソッド

        /// <summary>
        /// 自分自身のクローンを取得します
        /// </summary>
        /// <returns>クローンオブジェクト</returns>
        public override object Clone()
        {
            // The object initializer sets the backing fields directly rather than going through
            // the properties, so building the copy raises no notifications. All nine fields are
            // bools, ints or enums, so the copy shares nothing with the original.
            return new DisplayItemSettings()
            {
                m_bGridVisibility = this.GridVisibility,
                m_nGridIntervalVertical = this.GridIntervalVertical,
                m_nGridIntervalHorizontal = this.GridIntervalHorizontal,
                m_eOutsidePalleteVisibility = this.OutsidePalleteVisibility,
                m_bCenterPositionVisibility = this.CenterPositionVisibility,
                m_bObjectNameVisibility = this.ObjectNameVisibility,
                m_eDisplayPositionType = this.DisplayPositionType,
                m_eDisplayRangeType = this.DisplayRangeType,
                m_nDisplayNumberOfText = this.DisplayNumberOfText
            };
        }

        /// <summary>
        /// グリッドを、引数指定の間隔で表示します
        /// </summary>
        /// <param name="nInterval">グリッド間隔</param>
        /// <param name="nDpm">DotPerMm</param>
        public void ShowGrid(int nInterval, double nDpm)
        {
            // A positive interval turns the grid on with the same spacing in both directions. For
            // example, ShowGrid(20, dpm) sets both intervals to 20 dots and doesn't use dpm at
            // all.
            if (nInterval > 0)
            {
                this.GridIntervalVertical = nInterval;
                this.GridIntervalHorizontal = nInterval;
                this.GridVisibility = true;
            }
            else
            {
                // Zero or a negative interval hides the grid. Both intervals are reset to the 2 mm
                // defaults, converted to dots by Library.MmToDot using nDpm.
                this.GridIntervalVertical = Library.MmToDot(nDpm, Const.GridIntervalVertical.Default);
                this.GridIntervalHorizontal = Library.MmToDot(nDpm, Const.GridIntervalHorizontal.Default);
                // Each setter notifies on its own, so in either branch up to three notifications
                // fire: the intervals first and visibility last.
                this.GridVisibility = false;
            }
        }
        #endregion
    }
}
