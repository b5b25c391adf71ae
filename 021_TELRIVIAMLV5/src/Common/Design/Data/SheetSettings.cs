/*
 * Holds paper sheet settings: a type ID, a sensor type, width and height, and in-memory RFID
 * options. Stored values sit behind properties that raise NotifyPropertyChanged only on a real
 * change. SheetType, ICChip, IsVariableLabel and IsEnableVariableInvalidHeight are recomputed on
 * each read from the sensor type, the chip type or the sheet type ID, and are excluded from XML,
 * as are the RFID options. The SheetTypeID setter records the replaced ID in OldSheetTypeID. Clone
 * copies every stored field, including that previous ID, into a new SheetSettings.
 */
using System;
using System.Xml.Serialization;

namespace TELRIVIA.MLV5.Common.Design.Data
{
    /// <summary>
    /// ==================================================
    /// 用紙設定情報クラス
    /// </summary>
    [Serializable]
    public class SheetSettings : MLDataBase
    {
        #region メンバ変数

        private int m_nSheetTypeID;

        private TELRIVIA.MLV5.Common.Printer.EnumSensorTypes m_eSensorType;
        private decimal m_nSheetWidth;
        private decimal m_nSheetHeight;

        private bool m_bAddRFIDObj;
        private TELRIVIA.MLV5.Common.Printer.EnumRFIDICChipTypes m_eRFIDICChip;

        /// <summary>
        /// Holds the sheet type ID from before the most recent change. Only the SheetTypeID setter
        /// and Clone write it.
        /// </summary>
        private int m_nOldSheetTypeID;

        #endregion

        #region 定数

        /// <summary>
        /// ==================================================
        /// プロパティ名
        /// </summary>
        public class PropertyName
        {
            /// <summary>
            /// Each string equals its property name and is passed to NotifyPropertyChanged.
            /// AddRFIDObj and RFIDICChip use inline literals instead.
            /// </summary>
            public const string SheetTypeID = "SheetTypeID";

            public const string SensorType = "SensorType";
            public const string SheetWidth = "SheetWidth";
            public const string SheetHeight = "SheetHeight";
        }

        /// <summary>
        /// ==================================================
        /// 最大値、最小値、デフォルト値をまとめたクラス
        /// 使用の際は、Const.プロパティ名.Default という形で使用してください。
        /// ==================================================
        /// </summary>
        public class Const
        {
            /// <summary>
            /// 高さの最小値は0.1mm、最大値はプリンタドライバ上限値1456.0
            /// </summary>
            public struct Height
            {
                /// <summary>
                /// These are static readonly rather than const, so callers read them at run time
                /// and cannot use them in constant expressions such as case labels.
                /// </summary>
                public static readonly decimal Min = 0.1m;
                public static readonly decimal MaxPrinterDriver = 1456.0m;

            }

            /// <summary>
            /// 幅の最小値は0.1mm、最大値はプリンタドライバ上限値1456.0
            /// </summary>
            public struct Width
            {
                public static readonly decimal Min = 0.1m;
                public static readonly decimal MaxPrinterDriver = 1456.0m;
            }

            /// <summary>
            /// Sheet type IDs with special handling: IsVariableLabelId accepts 60 and 61, while
            /// IsEnableVariableInvalidHeightId accepts only 60.
            /// </summary>
            public struct DefaultSheetTypeId
            {
                /// <summary>
                /// フリーサイズ(00)
                /// </summary>
                public const int FreeSize = 0;

                /// <summary>
                /// 可変連続（無仕切り）(3C)
                /// </summary>
                public const int VariableNonSeparate = 60;
                /// <summary>
                /// 可変ジャーナル(3D)
                /// </summary>
                public const int VariableJournal = 61;
            }
        }
        #endregion

        #region プロパティ

        /// <summary>
        /// 用紙種別ID
        /// </summary>
        public int SheetTypeID
        {
            get
            {
                return this.m_nSheetTypeID;
            }
            set
            {
                if (value != this.m_nSheetTypeID)
                {
                    // The previous ID is saved before the new one is stored, and only when the
                    // value actually changes. For example, 0 → 60 gives OldSheetTypeID 0, and
                    // setting 60 again leaves it at 0. When an XmlSerializer fills the object,
                    // this setter runs as well, so OldSheetTypeID then holds the constructor-time
                    // 0.
                    this.m_nOldSheetTypeID = this.m_nSheetTypeID;

                    this.m_nSheetTypeID = value;
                    NotifyPropertyChanged(PropertyName.SheetTypeID);
                }
            }
        }

        /// <summary>
        /// センサータイプ
        /// </summary>
        public TELRIVIA.MLV5.Common.Printer.EnumSensorTypes SensorType
        {
            get
            {
                return this.m_eSensorType;
            }
            set
            {
                if (value != this.m_eSensorType)
                {
                    this.m_eSensorType = value;
                    NotifyPropertyChanged(PropertyName.SensorType);
                }
            }
        }

        /// <summary>
        /// 用紙幅プロパティ
        /// </summary>
        public decimal SheetWidth
        {
            get
            {
                return this.m_nSheetWidth;
            }
            set
            {
                if (value != this.m_nSheetWidth)
                {
                    this.m_nSheetWidth = value;
                    NotifyPropertyChanged(PropertyName.SheetWidth);
                }
            }
        }

        /// <summary>
        /// 用紙高さプロパティ
        /// </summary>
        public decimal SheetHeight
        {
            get
            {
                return this.m_nSheetHeight;
            }
            set
            {
                if (value != this.m_nSheetHeight)
                {
                    this.m_nSheetHeight = value;
                    NotifyPropertyChanged(PropertyName.SheetHeight);
                }
            }
        }

        /// <summary>
        /// センサータイプから判定した用紙種別(ラベル・ジャーナル・タグ)
        /// </summary>
        [XmlIgnore]
        public EnumSheetType SheetType
        {
            get
            {
                // GapLabel through GapLabel4 and IMarkLabel map to Label, JournalLabel maps to
                // Journal, and every other sensor type gives Tag. The result is never stored.
                switch (this.m_eSensorType)
                {
                    case TELRIVIA.MLV5.Common.Printer.EnumSensorTypes.GapLabel:
                    case TELRIVIA.MLV5.Common.Printer.EnumSensorTypes.GapLabel2:
                    case TELRIVIA.MLV5.Common.Printer.EnumSensorTypes.GapLabel3:
                    case TELRIVIA.MLV5.Common.Printer.EnumSensorTypes.GapLabel4:
                    case TELRIVIA.MLV5.Common.Printer.EnumSensorTypes.IMarkLabel:
                        {
                            return EnumSheetType.Label;
                        }
                    case TELRIVIA.MLV5.Common.Printer.EnumSensorTypes.JournalLabel:
                        {
                            return EnumSheetType.Journal;
                        }
                    default:
                        {
                            // 不正な値・フリーサイズはタグ扱い
                            return EnumSheetType.Tag;
                        }
                }
            }
        }

        /// <summary>
        /// RFIDオブジェクトを追加するかどうか
        /// ※アプリケーション内部用のデータです
        /// </summary>
        [XmlIgnore]
        public bool AddRFIDObj
        {
            get
            {
                return this.m_bAddRFIDObj;
            }
            // Excluded from XML, so after loading it keeps the default false until something sets
            // it.
            set
            {
                if (value != this.m_bAddRFIDObj)
                {
                    this.m_bAddRFIDObj = value;
                    NotifyPropertyChanged("AddRFIDObj");
                }
            }
        }

        /// <summary>
        /// RFID IC種別
        /// ※アプリケーション内部用のデータです
        /// </summary>
        [XmlIgnore]
        public TELRIVIA.MLV5.Common.Printer.EnumRFIDICChipTypes RFIDICChip
        {
            get
            {
                return this.m_eRFIDICChip;
            }
            // Also excluded from XML; after loading it holds the enum's default value until set.
            set
            {
                if (value != this.m_eRFIDICChip)
                {
                    this.m_eRFIDICChip = value;
                    NotifyPropertyChanged("RFIDICChip");
                }
            }
        }
        /// <summary>
        /// Translates the printer-side chip enum into EnumICChip. MonzaR6, M730 and M750 map by
        /// name, and every other chip type gives None.
        /// </summary>
        [XmlIgnore]
        public EnumICChip ICChip
        {
            get
            {
                switch (this.m_eRFIDICChip)
                {
                    case TELRIVIA.MLV5.Common.Printer.EnumRFIDICChipTypes.MonzaR6:
                        {
                            return EnumICChip.MonzaR6;
                        }
                    case TELRIVIA.MLV5.Common.Printer.EnumRFIDICChipTypes.M730:
                        {
                            return EnumICChip.M730;
                        }
                    case TELRIVIA.MLV5.Common.Printer.EnumRFIDICChipTypes.M750:
                        {
                            return EnumICChip.M750;
                        }
                    default:
                        {
                            return EnumICChip.None;
                        }
                }
            }
        }

        /// <summary>
        /// ラベル幅が可変な用紙かどうか(trueは可変)
        /// </summary>
        [XmlIgnore()]
        public bool IsVariableLabel
        {
            // 無仕切り、ジャーナルが可変
            get { return IsVariableLabelId(SheetTypeID); }
        }

        /// <summary>
        /// 無仕切りで「可能」かどうか(trueは設定可能)
        /// </summary>
        [XmlIgnore()]
        public bool IsEnableVariableInvalidHeight
        {
            // Recomputed from SheetTypeID on each read, so it follows the ID without any
            // notification of its own.
            get { return IsEnableVariableInvalidHeightId(SheetTypeID); }
        }

        /// <summary>
        /// 直前の用紙種別ID
        /// </summary>
        [XmlIgnore]
        public int OldSheetTypeID
        {
            // Read-only, with no setter; XmlIgnore keeps it out of XML.
            get
            {
                return this.m_nOldSheetTypeID;
            }
        }
        #endregion

        /// <summary>
        /// 可変かどうかを見分けるシートID
        /// </summary>
        /// <param name="nSheetId"></param>
        /// <returns></returns>
        public static bool IsVariableLabelId(int nSheetId)
        {
            // True for 60 and 61. 0 (free size) and any other ID give false.
            return (Const.DefaultSheetTypeId.VariableNonSeparate == nSheetId) ||
                   (Const.DefaultSheetTypeId.VariableJournal == nSheetId);
        }

        /// <summary>
        /// 可変を考慮してHeight=0 の設定を許すかどうか
        /// </summary>
        /// <param name="nSheetId"></param>
        /// <returns></returns>
        public static bool IsEnableVariableInvalidHeightId(int nSheetId)
        {
            // Narrower than IsVariableLabelId: 60 gives true, while 61 and 0 give false. A
            // variable journal is therefore variable but not allowed height 0.
            return (Const.DefaultSheetTypeId.VariableNonSeparate == nSheetId) ;
        }
        #region パブリック関数

        /// <summary>
        /// ==================================================
        /// データクラスのコピー
        /// ==================================================
        /// <returns></returns>
        /// </summary>
        public override Object Clone()
        {
            // Using new SheetSettings() gives the copy this base type even when cloning a
            // subclass. Fields are written directly, so no events fire.
            SheetSettings oSheetData = new SheetSettings();

            oSheetData.m_nSheetTypeID = this.SheetTypeID;

            oSheetData.m_eSensorType = this.SensorType;
            oSheetData.m_nSheetWidth = this.SheetWidth;
            oSheetData.m_nSheetHeight = this.SheetHeight;

            oSheetData.m_bAddRFIDObj = this.AddRFIDObj;
            oSheetData.m_eRFIDICChip = this.RFIDICChip;

            // OldSheetTypeID has no setter, so the previous ID is carried over through the field.
            // Setting the copy's SheetTypeID through its setter would instead have made it 0.
            oSheetData.m_nOldSheetTypeID = this.OldSheetTypeID;
            return oSheetData;
        }
        #endregion
    }
}
