/*
 * Holds a design's print detail settings (speed, front and back density, density rank, V/H
 * position offsets) along with what the current printer model supports, as a change-notifying
 * object for an editing screen. Create builds an instance from DesignSettings and the model's
 * PrinterInfo. It finds the stored speed and density strings in the printer's lists to set the
 * index properties, then fills in ranges and descriptions. SetDesignSettings writes the edited
 * values back. The index and on/off setters call the private Update methods, which rewrite the
 * speed or density string and its description from the printer list entry at the current index.
 * Those methods and SetDesignSettings read printer info that only Create assigns.
 */
namespace TELRIVIA.MLV5.Common.Print.Data
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using TELRIVIA.MLV5.Common.Design;
    using TELRIVIA.MLV5.Common.Design.Data;
    using TELRIVIA.MLV5.Common.Printer;

    /// <summary>
    /// 詳細設定
    /// </summary>
    public class PrintAdjustParam : MLDataBase
    {
        #region 変数
        /// <summary>プリンター情報</summary>
        private PrinterInfo m_oPrinterInfo;

        #region 印刷詳細
        /// <summary>印刷速度を使用するのかどうか</summary>
        private bool m_bHasSpeed;
        /// <summary>表面濃度を使用するのかどうか</summary>
        private bool m_bHasDepth;
        /// <summary>Ｖ方向印刷位置調整</summary>
        private int m_nOffsetV;
        /// <summary>Ｈ方向印刷位置調整</summary>
        private int m_nOffsetH;
        /// <summary>印刷速度</summary>
        private string m_sSpeed = string.Empty;
        /// <summary>表面濃度</summary>
        private string m_sDepth = string.Empty;
        /// <summary>表面ランク</summary>
        private string m_sDepthRange = "A";

        /// <summary>裏面濃度</summary>
        private string m_sBackDepth = string.Empty;
        /// <summary>裏面ランク</summary>
        private string m_sBackDepthRange = "A";
        #endregion

        #region 内部パラメータ
        /// <summary>印刷速度設定可能かどうか</summary>
        private bool m_bCanSpeed;
        /// <summary>印刷速度最小値</summary>
        private int m_nSpeedMinimum;
        /// <summary>印刷速度最大値</summary>
        private int m_nSpeedMaximum;
        /// <summary>印刷速度インデックス位置</summary>
        private int m_nSpeedIndex;
        /// <summary>印刷速度説明</summary>
        private string m_sSpeedDescription = string.Empty;
        /// <summary>印刷速度警告を表示するかどうか</summary>
        private bool m_bSpeedWarningVisibility;

        /// <summary>両面印刷可能かどうか</summary>
        private bool m_bCanBothSide;
        /// <summary>濃度調整可能かどうか</summary>
        private bool m_bCanDepth;
        /// <summary>濃度最小値</summary>
        private int m_nDepthMinimum;
        /// <summary>濃度最大値</summary>
        private int m_nDepthMaximum;
        /// <summary>濃度インデックス位置</summary>
        private int m_nDepthIndex;
        /// <summary>濃度説明</summary>
        private string m_sDepthDescription = string.Empty;

        /// <summary>濃度インデックス位置(裏面)</summary>
        private int m_nBackDepthIndex;
        /// <summary>濃度説明(裏面)</summary>
        private string m_sBackDepthDescription = string.Empty;

        /// <summary>濃度ランク設定可能かどうか</summary>
        private bool m_bCanDepthRange;
        /// <summary>濃度ランク一覧</summary>
        private IEnumerable<string> m_oDepthRangeItems;

        /// <summary>位置調整設定可能かどうか</summary>
        private bool m_bCanOffset;
        #endregion

        #region プリンタ情報
        /// <summary>表示単位</summary>
        private EnumCoordinateUnit m_eUnit;
        /// <summary>プリンタの解像度</summary>
        private double m_nDpm;
        /// <summary>ドットのMinを保持</summary>
        private int m_nDotMinValue;
        /// <summary>ドットのMaxを保持</summary>
        private int m_nDotMaxValue;
        /// <summary>元データにおけるdpm</summary>
        private double m_nLayoutOriginalDpm;

        #region ヘッダ
        /// <summary>Sato製プリンタフラグ</summary>
        private bool m_bIsTelriviaPrinter = true;
        /// <summary>未使用を表す文字列</summary>
        private string m_sUnusedValue = string.Empty;
        /// <summary>速度設定を表す書式</summary>
        private string m_sSpeedValueContent = string.Empty;
        /// <summary>濃度設定を表す書式</summary>
        private string m_sDepthValueContent = string.Empty;
        /// <summary>オフセット設定のタイトル</summary>
        private string m_sOffsetTitle = string.Empty;
        #endregion
        #endregion
        #endregion

        #region コンストラクター
        /// <summary>
        /// コンストラクター
        /// </summary>
        public PrintAdjustParam()
        {
            // These three resource strings are loaded once per instance: the "unused" text shown
            // when speed or density is switched off, and the two format strings the Update methods
            // fill with a list entry's description.
            this.m_sUnusedValue = Manager.Print.GetBaseString("UnusedValue.Content");
            this.m_sSpeedValueContent = Manager.Print.GetBaseString("SpeedValue.Content");
            this.m_sDepthValueContent = Manager.Print.GetBaseString("DepthValue.Content");
        }
        #endregion

        #region プロパティ
        #region 印刷詳細設定
        /// <summary>
        /// 印刷速度を使用するのかどうか
        /// </summary>
        public bool HasSpeed
        {
            get { return this.m_bHasSpeed; }

            set
            {
                // The Update call runs only on a real change, so assigning the same flag again
                // does not re-derive Speed.
                if (value != this.m_bHasSpeed)
                {
                    this.m_bHasSpeed = value;
                    this.NotifyPropertyChanged("HasSpeed");

                    // When switched on, Speed is reset to the entry at SpeedIndex. When switched
                    // off, Speed is cleared to empty and the description shows the unused text.
                    this.UpdateSpeed();
                }
            }
        }

        /// <summary>
        /// 印刷速度
        /// </summary>
        public string Speed
        {
            get { return this.m_sSpeed; }

            set
            {
                // Setting Speed directly does not move SpeedIndex or refresh the description or
                // warning; only HasSpeed and SpeedIndex do.
                if (value != this.m_sSpeed)
                {
                    this.m_sSpeed = value;
                    this.NotifyPropertyChanged("Speed");
                }
            }
        }

        /// <summary>
        /// 表面濃度を使用するのかどうか
        /// </summary>
        public bool HasDepth
        {
            get { return this.m_bHasDepth; }

            set
            {
                if (value != this.m_bHasDepth)
                {
                    this.m_bHasDepth = value;
                    this.NotifyPropertyChanged("HasDepth");

                    // One flag governs both sides, because UpdateBackDepth is also gated on
                    // HasDepth and there is no separate back-side on/off value.
                    this.UpdateDepth();
                    this.UpdateBackDepth();
                }
            }
        }

        /// <summary>
        /// 表面濃度
        /// </summary>
        public string Depth
        {
            get { return this.m_sDepth; }

            set
            {
                // Like Speed, a direct assignment here leaves DepthIndex and DepthDescription
                // unchanged.
                if (value != this.m_sDepth)
                {
                    this.m_sDepth = value;
                    this.NotifyPropertyChanged("Depth");
                }
            }
        }

        /// <summary>
        /// 表面ランク
        /// </summary>
        public string DepthRange
        {
            get { return this.m_sDepthRange; }

            set
            {
                if (value != this.m_sDepthRange)
                {
                    this.m_sDepthRange = value;
                    this.NotifyPropertyChanged("DepthRange");
                }
            }
        }

        /// <summary>
        /// Ｖ方向印刷位置調整
        /// </summary>
        public int OffsetV
        {
            get { return this.m_nOffsetV; }

            set
            {
                if (value != this.m_nOffsetV)
                {
                    this.m_nOffsetV = value;
                    this.NotifyPropertyChanged("OffsetV");
                }
            }
        }

        /// <summary>
        /// Ｈ方向印刷位置調整
        /// </summary>
        public int OffsetH
        {
            get { return this.m_nOffsetH; }

            set
            {
                if (value != this.m_nOffsetH)
                {
                    this.m_nOffsetH = value;
                    this.NotifyPropertyChanged("OffsetH");
                }
            }
        }

        /// <summary>
        /// 裏面濃度
        /// </summary>
        public string BackDepth
        {
            get { return this.m_sBackDepth; }

            set
            {
                if (value != this.m_sBackDepth)
                {
                    this.m_sBackDepth = value;
                    this.NotifyPropertyChanged("BackDepth");

                    // UpdateBackDepth re-reads the list entry at BackDepthIndex, so with HasDepth
                    // on, a value assigned here is replaced by that entry. The nested setter call
                    // ends on the second pass because the value no longer changes.
                    this.UpdateBackDepth();
                }
            }
        }

        /// <summary>
        /// 裏面ランク
        /// </summary>
        public string BackDepthRange
        {
            get { return this.m_sBackDepthRange; }

            set
            {
                if (value != this.m_sBackDepthRange)
                {
                    this.m_sBackDepthRange = value;
                    this.NotifyPropertyChanged("BackDepthRange");
                }
            }
        }
        #endregion

        #region 内部パラメータ
        #region ヘッダ
        /// <summary>
        /// SATO製プリンタかどうか
        /// </summary>
        public bool IsTelriviaPrinter
        {
            get { return this.m_bIsTelriviaPrinter; }

            set
            {
                if (value != this.m_bIsTelriviaPrinter)
                {
                    this.m_bIsTelriviaPrinter = value;
                    this.NotifyPropertyChanged("IsTelriviaPrinter");
                }
            }
        }
        #endregion

        /// <summary>
        /// 印刷速度設定可能かどうか
        /// </summary>
        public bool CanSpeed
        {
            get { return this.m_bCanSpeed; }

            set
            {
                if (value != this.m_bCanSpeed)
                {
                    this.m_bCanSpeed = value;
                    this.NotifyPropertyChanged("CanSpeed");
                }
            }
        }

        /// <summary>
        /// 印刷速度最小値
        /// </summary>
        public int SpeedMinimum
        {
            get { return this.m_nSpeedMinimum; }

            set
            {
                if (value != this.m_nSpeedMinimum)
                {
                    this.m_nSpeedMinimum = value;
                    this.NotifyPropertyChanged("SpeedMinimum");
                }
            }
        }

        /// <summary>
        /// 印刷速度最大値
        /// </summary>
        public int SpeedMaximum
        {
            get { return this.m_nSpeedMaximum; }

            set
            {
                if (value != this.m_nSpeedMaximum)
                {
                    this.m_nSpeedMaximum = value;
                    this.NotifyPropertyChanged("SpeedMaximum");
                }
            }
        }

        /// <summary>
        /// 印刷速度インデックス位置
        /// </summary>
        public int SpeedIndex
        {
            get { return this.m_nSpeedIndex; }

            set
            {
                if (value != this.m_nSpeedIndex)
                {
                    this.m_nSpeedIndex = value;
                    this.NotifyPropertyChanged("SpeedIndex");

                    // UpdateSpeed indexes the printer's Speeds list with this value when HasSpeed
                    // is on, so it must stay within 0 to SpeedMaximum.
                    this.UpdateSpeed();
                }
            }
        }

        /// <summary>
        /// 印刷速度説明
        /// </summary>
        public string SpeedDescription
        {
            get { return this.m_sSpeedDescription; }

            set
            {
                if (value != this.m_sSpeedDescription)
                {
                    this.m_sSpeedDescription = value;
                    this.NotifyPropertyChanged("SpeedDescription");
                }
            }
        }

        /// <summary>
        /// 速度設定警告表示
        /// </summary>
        public bool SpeedWarningVisibility
        {
            get { return this.m_bSpeedWarningVisibility; }

            set
            {
                if (value != this.m_bSpeedWarningVisibility)
                {
                    this.m_bSpeedWarningVisibility = value;
                    this.NotifyPropertyChanged("SpeedWarningVisibility");
                }
            }
        }

        /// <summary>
        /// 両面印刷可能かどうか
        /// </summary>
        public bool CanBothSide
        {
            get { return this.m_bCanBothSide; }

            set
            {
                if (value != this.m_bCanBothSide)
                {
                    this.m_bCanBothSide = value;
                    this.NotifyPropertyChanged("CanBothSide");
                }
            }
        }

        /// <summary>
        /// 濃度調整可能かどうか
        /// </summary>
        public bool CanDepth
        {
            get { return this.m_bCanDepth; }

            set
            {
                if (value != this.m_bCanDepth)
                {
                    this.m_bCanDepth = value;
                    this.NotifyPropertyChanged("CanDepth");
                }
            }
        }

        /// <summary>
        /// 濃度最小値
        /// </summary>
        public int DepthMinimum
        {
            get { return this.m_nDepthMinimum; }

            set
            {
                if (value != this.m_nDepthMinimum)
                {
                    this.m_nDepthMinimum = value;
                    this.NotifyPropertyChanged("DepthMinimum");
                }
            }
        }

        /// <summary>
        /// 濃度最大値
        /// </summary>
        public int DepthMaximum
        {
            get { return this.m_nDepthMaximum; }

            set
            {
                if (value != this.m_nDepthMaximum)
                {
                    this.m_nDepthMaximum = value;
                    this.NotifyPropertyChanged("DepthMaximum");
                }
            }
        }

        /// <summary>
        /// 濃度インデックス位置
        /// </summary>
        public int DepthIndex
        {
            get { return this.m_nDepthIndex; }

            set
            {
                if (value != this.m_nDepthIndex)
                {
                    this.m_nDepthIndex = value;
                    this.NotifyPropertyChanged("DepthIndex");

                    // Same pattern for density: the new index immediately rewrites Depth and
                    // DepthDescription when HasDepth is on.
                    this.UpdateDepth();
                }
            }
        }

        /// <summary>
        /// 濃度説明
        /// </summary>
        public string DepthDescription
        {
            get { return this.m_sDepthDescription; }

            set
            {
                if (value != this.m_sDepthDescription)
                {
                    this.m_sDepthDescription = value;
                    this.NotifyPropertyChanged("DepthDescription");
                }
            }
        }

        /// <summary>
        /// 濃度インデックス位置(裏面)
        /// </summary>
        public int BackDepthIndex
        {
            get { return this.m_nBackDepthIndex; }

            set
            {
                if (value != this.m_nBackDepthIndex)
                {
                    this.m_nBackDepthIndex = value;
                    this.NotifyPropertyChanged("BackDepthIndex");

                    // The back-side index reads from the same Depths list as the front, so it has
                    // the same 0 to DepthMaximum range.
                    this.UpdateBackDepth();
                }
            }
        }

        /// <summary>
        /// 濃度説明(裏面)
        /// </summary>
        public string BackDepthDescription
        {
            get { return this.m_sBackDepthDescription; }

            set
            {
                if (value != this.m_sBackDepthDescription)
                {
                    this.m_sBackDepthDescription = value;
                    this.NotifyPropertyChanged("BackDepthDescription");
                }
            }
        }

        /// <summary>
        /// 濃度ランク設定可能かどうか
        /// </summary>
        public bool CanDepthRange
        {
            get { return this.m_bCanDepthRange; }

            set
            {
                if (value != this.m_bCanDepthRange)
                {
                    this.m_bCanDepthRange = value;
                    this.NotifyPropertyChanged("CanDepthRange");
                }
            }
        }

        /// <summary>
        /// 濃度ランク一覧
        /// </summary>
        public IEnumerable<string> DepthRangeItems
        {
            get { return this.m_oDepthRangeItems; }

            set
            {
                // The cast to object makes this a reference comparison, so assigning a new
                // sequence with identical items still raises the notification, while reassigning
                // the same instance does not.
                if ((object)value != this.m_oDepthRangeItems)
                {
                    this.m_oDepthRangeItems = value;
                    this.NotifyPropertyChanged("DepthRangeItems");
                }
            }
        }

        /// <summary>
        /// 位置調整設定可能かどうか
        /// </summary>
        public bool CanOffset
        {
            get { return this.m_bCanOffset; }

            set
            {
                if (value != this.m_bCanOffset)
                {
                    this.m_bCanOffset = value;
                    this.NotifyPropertyChanged("CanOffset");
                }
            }
        }
        #endregion

        #region プリンタ情報
        /// <summary>
        /// 表示単位
        /// </summary>
        public EnumCoordinateUnit Unit
        {
            get { return this.m_eUnit; }

            set
            {
                if (value != this.m_eUnit)
                {
                    this.m_eUnit = value;
                    this.NotifyPropertyChanged("Unit");
                }
            }
        }

        /// <summary>
        /// プリンタの解像度
        /// </summary>
        public double Dpm
        {
            get { return this.m_nDpm; }

            set
            {
                if (value != this.m_nDpm)
                {
                    this.m_nDpm = value;
                    this.NotifyPropertyChanged("Dpm");
                }
            }
        }

        /// <summary>
        /// 元データにおけるdpm
        /// </summary>
        public double LayoutOriginalDpm
        {
            get { return this.m_nLayoutOriginalDpm; }

            set
            {
                if (value != this.m_nLayoutOriginalDpm)
                {
                    this.m_nLayoutOriginalDpm = value;
                    this.NotifyPropertyChanged("LayoutOriginalDpm");
                }
            }
        }

        /// <summary>
        /// ドットのMinを保持
        /// </summary>
        public int DotMinValue
        {
            get { return this.m_nDotMinValue; }

            set
            {
                if (value != this.m_nDotMinValue)
                {
                    this.m_nDotMinValue = value;
                    this.NotifyPropertyChanged("DotMinValue");
                }
            }
        }

        /// <summary>
        /// ドットのMaxを保持
        /// </summary>
        public int DotMaxValue
        {
            get { return this.m_nDotMaxValue; }

            set
            {
                if (value != this.m_nDotMaxValue)
                {
                    this.m_nDotMaxValue = value;
                    this.NotifyPropertyChanged("DotMaxValue");
                }
            }
        }

        #region ヘッダ
        /// <summary>
        /// 位置調整のタイトル
        /// </summary>
        public string OffsetTitle
        {
            get { return this.m_sOffsetTitle; }

            set
            {
                if (value != this.m_sOffsetTitle)
                {
                    this.m_sOffsetTitle = value;
                    this.NotifyPropertyChanged("OffsetTitle");
                }
            }
        }
        #endregion
        #endregion
        #endregion

        #region メンバーメソッド
        /// <summary>
        /// クローンの作成
        /// </summary>
        /// <returns>クローンオブジェクト(MLDataBase)</returns>
        public override object Clone()
        {
            // The object initializer writes the nine stored setting fields directly, so no setter
            // runs, no notification fires and no Update method recalculates anything. Printer
            // info, indexes, ranges, descriptions and capability flags are not copied and stay at
            // their defaults.
            PrintAdjustParam oAdjustParam = new PrintAdjustParam()
            {
                m_bHasSpeed = this.HasSpeed,
                m_sSpeed = this.Speed,
                m_bHasDepth = this.HasDepth,
                m_sDepth = this.Depth,
                m_sDepthRange = this.DepthRange,
                m_nOffsetV = this.OffsetV,
                m_nOffsetH = this.OffsetH,
                m_sBackDepth = this.BackDepth,
                m_sBackDepthRange = this.BackDepthRange
            };

            return oAdjustParam;
        }

        /// <summary>
        /// 作成
        /// </summary>
        /// <param name="oDesignSettings">デザイン設定</param>
        /// <param name="sError">エラー文字列</param>
        /// <returns>生成オブジェクト</returns>
        public static PrintAdjustParam Create(DesignSettings oDesignSettings, out string sError)
        {
            // sError stays empty on success. On failure it carries the message, and the method
            // returns null, so callers must check the return value.
            sError = string.Empty;
            PrintAdjustParam oParam = new PrintAdjustParam();

            // True only for the TelriviaPrinter device type; the color-printer and other branches
            // below use DeviceType directly instead of this flag.
            oParam.m_bIsTelriviaPrinter = (oDesignSettings.DeviceType == EnumDeviceType.TelriviaPrinter) ? true : false;

            // The printer entry is looked up by the design's model name, and its PrinterInfo is
            // what every later list lookup and capability flag depends on.
            oParam.m_oPrinterInfo = Manager.Printer.Printers[oDesignSettings.PrinterModel].PrinterInfo;
            if (oParam.m_oPrinterInfo == null)
            {
                // The warning text is a format string that receives the model name.
                sError = string.Format(Manager.Print.GetBaseString("MessageBoxText.W_GetPrinterInfo"), oDesignSettings.PrinterModel);
                return null;
            }

            // Fields are assigned directly here so that no setter triggers an Update method before
            // the indexes and printer lists are set up.
            oParam.m_bHasSpeed = oDesignSettings.PrintDetailSettings.HasSpeed;
            oParam.m_sSpeed = oDesignSettings.PrintDetailSettings.Speed;
            oParam.m_bHasDepth = oDesignSettings.PrintDetailSettings.HasDepth;
            oParam.m_sDepth = oDesignSettings.PrintDetailSettings.Depth;
            oParam.m_sDepthRange = oDesignSettings.PrintDetailSettings.DepthRange;

            // For color printers, the stored offsets are in the layout's original resolution and
            // are rescaled to the printer's resolution for editing. SetDesignSettings applies the
            // reverse conversion, so both directions must use the same pair of values.
            if (oDesignSettings.DeviceType == EnumDeviceType.ColorPrinter)
            {
                // カラープリンタでオフセット変換
                oParam.m_nOffsetV = Library.ExchangeDpm(
                    oDesignSettings.PrintDetailSettings.OffsetV,
                    oDesignSettings.LayoutOriginalDpm,
                    oDesignSettings.PrinterDpm
                );
                oParam.m_nOffsetH = Library.ExchangeDpm(
                    oDesignSettings.PrintDetailSettings.OffsetH,
                    oDesignSettings.LayoutOriginalDpm,
                    oDesignSettings.PrinterDpm
                );
            }
            else
            {
                // Other device types store offsets in the units they are edited in, so no
                // conversion is applied.
                oParam.m_nOffsetV = oDesignSettings.PrintDetailSettings.OffsetV;
                oParam.m_nOffsetH = oDesignSettings.PrintDetailSettings.OffsetH;
            }

            // Single-sided printers leave the back values at their field defaults: empty density
            // and rank "A".
            if (oParam.m_oPrinterInfo.Device.BothSide)
            {
                oParam.m_sBackDepth = oDesignSettings.BackPrintDetailSettings.Depth;
                oParam.m_sBackDepthRange = oDesignSettings.BackPrintDetailSettings.DepthRange;
            }

            // Index 0 is the fallback when the stored speed is not in the printer's list.
            // SpeedIndex already starts at 0, so this assignment does not run UpdateSpeed.
            oParam.SpeedIndex = 0;
            for (int i = 0; i < oParam.m_oPrinterInfo.Speeds.Count(); i++)
            {
                // Equals is an ordinal, case-sensitive string match. If the stored speed is null
                // or empty, no entry matches and the index stays 0.
                if (oParam.m_oPrinterInfo.Speeds[i].Speed.Equals(oParam.m_sSpeed))
                {
                    // Setting a nonzero index through the property runs UpdateSpeed early, which
                    // rewrites Speed with the entry just matched, so the value does not change.
                    oParam.SpeedIndex = i;
                    break;
                }
            }

            // The same search for front density. For example, with Depths holding "1", "2" and "3"
            // and a stored "4", no entry matches, DepthIndex stays 0, and UpdateDepth later
            // replaces Depth with "1" if HasDepth is on.
            oParam.DepthIndex = 0;
            for (int i = 0; i < oParam.m_oPrinterInfo.Depths.Count(); i++)
            {
                if (oParam.m_oPrinterInfo.Depths[i].Depth.Equals(oParam.m_sDepth))
                {
                    oParam.DepthIndex = i;
                    break;
                }
            }

            // The back index is searched only on both-sided devices; otherwise it remains 0 and is
            // never used.
            oParam.BackDepthIndex = 0;
            if (oParam.m_oPrinterInfo.Device.BothSide)
            {
                for (int i = 0; i < oParam.m_oPrinterInfo.Depths.Count(); i++)
                {
                    if (oParam.m_oPrinterInfo.Depths[i].Depth.Equals(oParam.m_sBackDepth))
                    {
                        oParam.BackDepthIndex = i;
                        break;
                    }
                }
            }

            // プリンタ使用可否をセット
            oParam.CanBothSide = oParam.m_oPrinterInfo.Device.BothSide;
            // CanSpeed comes from the printer's SpeedSupport flag, not from whether the Speeds
            // list has entries.
            oParam.CanSpeed = oParam.m_oPrinterInfo.SpeedSupport;
            if (oParam.CanSpeed)
            {
                oParam.SpeedMinimum = 0;
                // The range runs over list positions, not speed values. For example, a list of
                // five speeds gives 0 to 4. When speed is unsupported, both bounds keep their
                // previous values, which are 0 for a new instance.
                oParam.SpeedMaximum = oParam.m_oPrinterInfo.Speeds.Count() - 1;
            }

            oParam.CanDepth = oParam.m_oPrinterInfo.DepthSupport;
            if (oParam.CanDepth)
            {
                oParam.DepthMinimum = 0;
                // Likewise for density: three entries give a 0 to 2 index range that the front and
                // back indexes share.
                oParam.DepthMaximum = oParam.m_oPrinterInfo.Depths.Count() - 1;
            }

            oParam.CanDepthRange = oParam.m_oPrinterInfo.DepthRangeSupport;
            if (oParam.CanDepthRange)
            {
                // Select creates a deferred projection over DepthRanges, so it is re-enumerated
                // each time the list is read. It is left null when ranks are unsupported.
                oParam.DepthRangeItems = oParam.m_oPrinterInfo.DepthRanges.Select(oElement => oElement.Range);
            }

            oParam.Unit = oDesignSettings.CoordinateUnit;
            // Dpm keeps the printer resolution so that SetDesignSettings can reverse the
            // color-printer offset conversion and the dot limits below can be derived.
            oParam.Dpm = oDesignSettings.PrinterDpm;
            /* 元データの単位変換を行うために取得 */
            oParam.LayoutOriginalDpm = oDesignSettings.LayoutOriginalDpm;
            // The offset header is a format string filled with the display text of the design's
            // coordinate unit.
            oParam.OffsetTitle = string.Format(
                Manager.Print.GetBaseString("Offset.Header"),
                DisplayStringAttributeDesign.GetEnumDisplayString(
                    typeof(EnumCoordinateUnit),
                    oDesignSettings.CoordinateUnit
                )
            );
            // Offsets are editable for every printer; this flag is not derived from PrinterInfo.
            oParam.CanOffset = true;
            // The limits are ±100 times the resolution, truncated toward zero. For example, a Dpm
            // of 8 gives -800 to 800.
            oParam.DotMinValue = (int)(100d * oParam.Dpm * (-1d));
            oParam.DotMaxValue = (int)(100d * oParam.Dpm);

            // These calls come last because they need the printer info, the on/off flags and the
            // indexes already set. They normalize Speed and Depth to list entries and build the
            // descriptions and the speed warning.
            oParam.UpdateSpeed();
            oParam.UpdateDepth();
            // The back-side update runs only for both-sided printers, matching the earlier
            // condition that loaded back values only on such devices.
            if (oParam.m_oPrinterInfo.Device.BothSide)
            {
                oParam.UpdateBackDepth();
            }

            return oParam;
        }

        /// <summary>
        /// 設定値の設定
        /// </summary>
        /// <param name="oDesignSettings">デザイン設定</param>
        public void SetDesignSettings(DesignSettings oDesignSettings)
        {
            // Values are copied straight from the fields. Speed may be empty here if HasSpeed was
            // switched off, because UpdateSpeed clears it in that case.
            oDesignSettings.PrintDetailSettings.HasSpeed = this.m_bHasSpeed;
            oDesignSettings.PrintDetailSettings.Speed = this.m_sSpeed;

            oDesignSettings.PrintDetailSettings.HasDepth = this.m_bHasDepth;
            oDesignSettings.PrintDetailSettings.Depth = this.m_sDepth;
            // A null or empty rank is written as string.Empty, so the design never receives a null
            // rank.
            if (string.IsNullOrEmpty(this.m_sDepthRange))
            {
                oDesignSettings.PrintDetailSettings.DepthRange = string.Empty;
            }
            else
            {
                oDesignSettings.PrintDetailSettings.DepthRange = this.m_sDepthRange;
            }

            // This is the reverse of the conversion in Create: offsets go from the printer
            // resolution stored in Dpm back to the layout's original resolution.
            if (oDesignSettings.DeviceType == EnumDeviceType.ColorPrinter)
            {
                // カラープリンタでオフセット変換
                oDesignSettings.PrintDetailSettings.OffsetV = Library.ExchangeDpm(
                    this.m_nOffsetV,
                    this.m_nDpm,
                    this.m_nLayoutOriginalDpm
                );
                oDesignSettings.PrintDetailSettings.OffsetH = Library.ExchangeDpm(
                    this.m_nOffsetH,
                    this.m_nDpm,
                    this.m_nLayoutOriginalDpm
                );
            }
            else
            {
                oDesignSettings.PrintDetailSettings.OffsetV = this.m_nOffsetV;
                oDesignSettings.PrintDetailSettings.OffsetH = this.m_nOffsetH;
            }

            // Reading printer info here requires an instance produced by Create. Back-side values
            // are written only for both-sided printers, so the design's back settings are
            // otherwise untouched.
            if (this.m_oPrinterInfo.Device.BothSide)
            {
                oDesignSettings.BackPrintDetailSettings.Depth = this.m_sBackDepth;
                if (string.IsNullOrEmpty(this.m_sBackDepthRange))
                {
                    oDesignSettings.BackPrintDetailSettings.DepthRange = string.Empty;
                }
                else
                {
                    oDesignSettings.BackPrintDetailSettings.DepthRange = this.m_sBackDepthRange;
                }
            }
        }

        /// <summary>
        /// 印刷速度警告対象プリンタ名称取得
        /// </summary>
        /// <returns>印刷速度警告対象プリンタ名称</returns>
        public string GetSpeedWarningPrinterName()
        {
            // Delegates to the shared library with the same printer info that IsSpeedWarningModel
            // checks in UpdateSpeed.
            return Library.GetSpeedWarningPrinterName(this.m_oPrinterInfo);
        }
        #region privateメソッド
        /// <summary>
        /// 印刷速度の更新
        /// </summary>
        private void UpdateSpeed()
        {
            // 印刷速度
            if (this.HasSpeed)
            {
                // The speed string and its description both come from the list entry at the
                // current index, which must be within the printer's Speeds list.
                this.Speed = this.m_oPrinterInfo.Speeds[this.m_nSpeedIndex].Speed;
                this.SpeedDescription = string.Format(
                    this.m_sSpeedValueContent,
                    this.m_oPrinterInfo.Speeds[this.m_nSpeedIndex].Description
                );

                // Whether a warning can appear depends on the printer model as judged by the
                // library, and the number below decides whether it actually does.
                bool bIsSpeedWarningModel = Library.IsSpeedWarningModel(this.m_oPrinterInfo);
                int nSpeed = 0;
                try
                {
                    // A speed that is not a plain integer is swallowed by the empty catch and
                    // leaves 0, so no warning is shown for it.
                    nSpeed = int.Parse(this.Speed);
                }
                catch
                {
                }

                // 対象機種かつ、10より大きい速度を指定している場合は警告を表示する
                if (bIsSpeedWarningModel && nSpeed > 10)
                {
                    // For example, on a warning model "12" shows the warning, while "10" or a
                    // non-numeric speed does not.
                    this.SpeedWarningVisibility = true;
                }
                else
                {
                    this.SpeedWarningVisibility = false;
                }
            }
            else
            {
                // Switching speed off clears the stored value, so it is written to the design as
                // empty and any warning is hidden.
                this.Speed = string.Empty;
                this.SpeedDescription = this.m_sUnusedValue;
                this.SpeedWarningVisibility = false;
            }
        }

        /// <summary>
        /// 濃度の更新
        /// </summary>
        private void UpdateDepth()
        {
            // 濃度
            if (this.HasDepth)
            {
                // Depth and its description are taken from the entry at DepthIndex, so any
                // directly assigned depth text is replaced by the list value.
                this.Depth = this.m_oPrinterInfo.Depths[this.m_nDepthIndex].Depth;
                this.DepthDescription = string.Format(
                    this.m_sDepthValueContent,
                    this.m_oPrinterInfo.Depths[this.m_nDepthIndex].Description
                );
            }
            else
            {
                // Unlike speed, switching density off only changes the description. Depth keeps
                // its last value and is still written by SetDesignSettings.
                this.DepthDescription = this.m_sUnusedValue;
            }
        }

        /// <summary>
        /// 裏面濃度の更新
        /// </summary>
        private void UpdateBackDepth()
        {
            // 裏面濃度
            if (this.HasDepth)
            {
                // Gated on the front HasDepth flag, and it reuses the front Depths list and format
                // string with the back index.
                this.BackDepth = this.m_oPrinterInfo.Depths[this.m_nBackDepthIndex].Depth;
                this.BackDepthDescription = string.Format(
                    this.m_sDepthValueContent,
                    this.m_oPrinterInfo.Depths[this.m_nBackDepthIndex].Description
                );
            }
            else
            {
                // As on the front side, BackDepth keeps its previous value when density is off;
                // only the description switches to the unused text.
                this.BackDepthDescription = this.m_sUnusedValue;
            }
        }
        #endregion
        #endregion
    }
}
