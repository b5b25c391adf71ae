/*
 * Keeps the view state of the design surface: the zoom percentage, the fit-to-screen flag, the
 * sheet rotation, and a nested DisplayItemSettings for item display options. The zoom is an
 * integer percent clamped to 50–500 inside SetZoomRatio. The ZoomRatio setter, ZoomUp and ZoomDown
 * all route through SetZoomRatio and therefore also switch AdjustScreen off. ZoomScale,
 * SheetAngle, CanZoomUp and CanZoomDown are computed from the stored fields and are marked
 * XmlIgnore, so XML serialization skips them. Clone copies the scalar fields and deep-copies
 * ItemSettings through its own Clone.
 */
using System;
using System.Xml.Serialization;

namespace TELRIVIA.MLV5.Common.Design.Data
{
    /// <summary>
    /// ユーザ表示設定値クラス
    /// </summary>
    [Serializable()]
    public class DisplaySettings : MLDataBase
    {
        #region 静的定数

        /// <summary>
        /// 静的定数
        /// </summary>
        private class Const
        {
            /// <summary>
            /// 拡大縮小率(％)
            /// </summary>
            public class Zoom
            {
                /// <summary>
                /// 拡大縮小率
                /// </summary>
                public const int Min = 50;
                /// <summary>
                /// 拡大縮小率
                /// </summary>
                public const int Default = 100;
                /// <summary>
                /// 拡大縮小率
                /// </summary>
                public const int Max = 500;
                /// <summary>
                /// 拡大縮小率(％)UpDownでの値の変化
                /// </summary>
                public const int UpDownChange = 10;
            }
        }

        #endregion

        #region プロパティ名

        /// <summary>
        /// DisplaySettingsの プロパティ名定義
        /// </summary>
        public class PropertyName
        {
            /// <summary>
            /// プロパティ名:ZoomRatio
            /// </summary>
            public const string ZoomRatio = "ZoomRatio";
            /// <summary>
            /// プロパティ名:AdjustScreen
            /// </summary>
            public const string AdjustScreen = "AdjustScreen";
            /// <summary>
            /// プロパティ名:SheetRotation
            /// </summary>
            public const string SheetRotation = "SheetRotation";
            /// <summary>
            /// プロパティ名:ItemSettings
            /// </summary>
            public const string ItemSettings = "ItemSettings";
        }
        #endregion

        #region プロパティ

        /// <summary>
        /// 拡大・縮小倍率
        /// </summary>
        public int ZoomRatio
        {
            get { return this.m_nZoomRatio; }
            set
            {
                // An equal value is dropped here. Any other value, even one out of range, is
                // passed to SetZoomRatio with bClearAdjustScreen set to true. For example, with
                // the current ratio at 500, setting 600 clamps back to 500, still raises a
                // ZoomRatio notification, and turns fit-to-screen off.
                if (value != this.m_nZoomRatio)
                {
                    SetZoomRatio(value, true);
                }
            }
        }

        /// <summary>
        /// ズーム比率（扱う数値が100分の１の値）
        /// </summary>
        [XmlIgnore()]
        public double ZoomScale
        {
            // Converts the percent to a factor: a ratio of 150 gives 1.5, and the minimum of 50
            // gives 0.5.
            get
            {
                // 扱う数値が100分の１の値です
                return (double)this.m_nZoomRatio / 100.0;
            }
        }

        /// <summary>
        /// 画面にフィッティング
        /// </summary>
        public bool AdjustScreen
        {
            get { return this.m_bAdjustScreen; }
            set
            {
                if (value != this.m_bAdjustScreen)
                {
                    this.m_bAdjustScreen = value;
                    NotifyPropertyChanged(PropertyName.AdjustScreen);
                }
            }
        }

        /// <summary>
        /// 回転角度
        /// </summary>
        public EnumRotation SheetRotation
        {
            get { return this.m_eSheetRotation; }
            set
            {
                if (value != this.m_eSheetRotation)
                {
                    this.m_eSheetRotation = value;
                    NotifyPropertyChanged(PropertyName.SheetRotation);
                }
            }
        }

        /// <summary>
        /// シート回転角度
        /// </summary>
        /// <returns>360度法の角度</returns>
        [XmlIgnore()]
        public double SheetAngle
        {
            // Recomputed on every read from the stored rotation enum, with the mapping to degrees
            // left to Library.GetRotationAngle.
            get { return Library.GetRotationAngle(this.m_eSheetRotation); }
        }

        /// <summary>
        /// 表示Itemクラスを取得/設定します。
        /// </summary>
        public DisplayItemSettings ItemSettings
        {
            get { return this.m_oItemSettings; }
            // Compared by reference, so assigning the same instance does nothing. A different
            // instance, or null, replaces it and notifies. Edits made inside the nested object are
            // not reported under ItemSettings by this class.
            set { if (m_oItemSettings != value) { this.m_oItemSettings = value; NotifyPropertyChanged(PropertyName.ItemSettings); } }
        }

        /// <summary>
        /// 拡大表示が可能か
        /// </summary>
        [XmlIgnore()]
        public bool CanZoomUp
        {
            get
            {
                // True whenever the ratio is below 500. ZoomUp relies on this to refuse once the
                // maximum is reached.
                return (this.ZoomRatio < Const.Zoom.Max);
            }
        }

        /// <summary>
        /// 縮小表示が可能か
        /// </summary>
        [XmlIgnore()]
        public bool CanZoomDown
        {
            get
            {
                // True whenever the ratio is above 50, which is the guard ZoomDown checks.
                return (this.ZoomRatio > Const.Zoom.Min);
            }
        }

        #endregion

        #region 変数

        /// <summary>
        /// 拡大・縮小率[%]
        /// </summary>
        private int m_nZoomRatio = Const.Zoom.Default;

        /// <summary>
        /// 画面にフィッティングの有無
        /// </summary>
        /// <value>
        /// true：画面にフィッティング、falsa：画面にフィッティングしない
        /// </value>
        private bool m_bAdjustScreen = true;

        /// <summary>
        /// 回転状態
        /// </summary>
        private EnumRotation m_eSheetRotation;

        /// <summary>
        /// 表示Itemクラスを示す変数
        /// </summary>
        private DisplayItemSettings m_oItemSettings = new DisplayItemSettings();

        #endregion

        #region メソッド

        /// <summary>
        /// 自分自身のクローンを取得します
        /// </summary>
        /// <returns>クローンオブジェクト</returns>
        public override object Clone()
        {
            // The fields are written directly, so filling the copy raises no notifications and
            // skips the clamp in SetZoomRatio. The copied ratio has itself come through that clamp
            // or from the default of 100.
            DisplaySettings oDisplaySettings = new DisplaySettings();
            oDisplaySettings.m_nZoomRatio = this.ZoomRatio;
            oDisplaySettings.m_bAdjustScreen = this.AdjustScreen;
            oDisplaySettings.m_eSheetRotation = this.SheetRotation;
                        
            // A new instance starts with its own default DisplayItemSettings, so a null source has
            // to be copied as an explicit null. Both branches assign through the property, which
            // raises a notification on the copy.
            if (ItemSettings != null)
            {
                oDisplaySettings.ItemSettings = ItemSettings.Clone() as DisplayItemSettings;
            }
            else
            {
                oDisplaySettings.ItemSettings = null;
            }
            return oDisplaySettings;
        }

        /// <summary>
        /// ズームアップする
        /// </summary>
        /// <returns>ズームアップの実施の有無 true:実施、false:未実施</returns>
        public bool ZoomUp()
        {
            if (false == this.CanZoomUp)
            {
                // ズームアップ不可
                return false;
            }
            // CanZoomUp guarantees the ratio is below 500, so the new value always differs from
            // the old one. For example, 495 becomes min(505, 500) = 500. Because it goes through
            // the setter, AdjustScreen is cleared as well.
            this.ZoomRatio = Math.Min(this.ZoomRatio + Const.Zoom.UpDownChange, Const.Zoom.Max);
            return true;
        }

        /// <summary>
        /// ズームダウンする
        /// </summary>
        /// <returns>ズームダウンの実施の有無 true:実施、false:未実施</returns>
        public bool ZoomDown()
        {
            if (false == this.CanZoomDown)
            {
                // ズームダウン不可
                return false;
            }
            // For example, 55 becomes max(45, 50) = 50. As with ZoomUp, the setter path also
            // switches fit-to-screen off.
            this.ZoomRatio = Math.Max(this.ZoomRatio - Const.Zoom.UpDownChange, Const.Zoom.Min);
            return true;
        }

        /// <summary>
        /// ズーム倍率の変更
        /// </summary>
        /// <param name="nValue">ズーム倍率</param>
        /// <param name="bClearAdjustScreen">画面にフィッティングクリア有無</param>
        public void SetZoomRatio(int nValue, bool bClearAdjustScreen)
        {
            // 指定値の範囲を確認する
            if (Const.Zoom.Min > nValue)
            {
                // 指定値が最小より小さいので最小の扱い
                nValue = Const.Zoom.Min;
            }
            else if (Const.Zoom.Max < nValue)
            {
                // 指定値が最大より大きいので最大の扱い
                nValue = Const.Zoom.Max;
            }

            // AdjustScreen is cleared before the ratio is stored, so its notification fires ahead
            // of the ZoomRatio one. Passing false leaves AdjustScreen untouched.
            if (true == bClearAdjustScreen)
            {
                // 画面にフィッティングをクリア（チェックマーク除去）を実施
                this.AdjustScreen = false;
            }
            this.m_nZoomRatio = nValue;
            // This notification is raised unconditionally, even when clamping leaves the stored
            // ratio the same as before.
            NotifyPropertyChanged(PropertyName.ZoomRatio);
        }
        #endregion
    }
}
