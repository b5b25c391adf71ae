/*
 * Keeps the designer's saved options as one object holding a version number and five setting
 * groups: basic settings, default layout, design screen, auto-save and design settings. The
 * constructor fills every group with defaults, but the public setters accept any value, null
 * included. The class is marked Serializable, and DesignSettings carries XmlIgnore, so an XML
 * round trip leaves that group at its constructor default. Clone makes a fresh Option and then
 * sets each group to the result of that group's own Clone, or to null where the original holds
 * null. DefaultLayoutParam raises PropertyChanged from its setters so bound views can follow
 * edits.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.Printer;
using Library = TELRIVIA.MLV5.Common.Design.Library;
using EnumOperationMode = TELRIVIA.MLV5.Common.App.EnumOperationMode;

namespace TELRIVIA.MLV5.MLDesign.App.Data
{
    using Manager = TELRIVIA.MLV5.MLDesign.Manager;
    /// <summary>
    /// オプション保存情報です。
    /// </summary>
    [Serializable]
    public class Option
    {
        #region Const

        /// <summary>
        /// Holds the private constant behind ConstFileVersion and the constructor's version stamp.
        /// </summary>
        private class Const
        {
            /// <summary>
            /// The format version written into every newly constructed Option.
            /// </summary>
            public const int FileVersion = 1;
        }

        #endregion

        #region 定数

        /// <summary>
        /// ファイルバージョンを返します。
        /// </summary>
        public static int ConstFileVersion
        {
            // Exposes the private constant as a static, so callers can read the current format
            // version without an instance.
            get { return Const.FileVersion; }
        }

        #endregion

        #region フィールド

        /// <summary>
        /// Starts at Const.FileVersion, but the public FileVersion setter lets a deserializer or a
        /// caller replace it with any stored number.
        /// </summary>
        private int m_nFileVertion;
        /// <summary>
        /// This group and the three below are never null after construction, but their setters can
        /// store null, and Clone keeps that null.
        /// </summary>
        private BasicSettingParam m_oBasicSetting;
        private DefaultLayoutParam m_oDefaultLayout;
        private DesignScreenParam m_oDesignScreen;
        private AutoSaveParam m_oAutoSave;
        //----- ADD 2015/11/27 ページ追加対応 ------------------------------->>>>>
        private TELRIVIA.MLV5.Common.Design.Data.DesignSettings m_oDesignSettings;
        //----- ADD 2015/11/27 ページ追加対応 -------------------------------<<<<<
        #endregion

        #region コンストラクタ

        /// <summary>
        /// Optionクラスのインスタンスを初期化します。
        /// </summary>
        public Option()
        {
            // A new instance always claims the current format version, whatever version a file it
            // later replaces holds.
            m_nFileVertion = Const.FileVersion;
            // Each group's own constructor supplies its defaults, so a fresh Option is usable with
            // no loading at all.
            m_oBasicSetting = new BasicSettingParam();
            m_oDefaultLayout = new DefaultLayoutParam();
            m_oDesignScreen = new DesignScreenParam();
            m_oAutoSave = new AutoSaveParam();
            //----- ADD 2015/11/27 ページ追加対応 ------------------------------->>>>>
            m_oDesignSettings = new TELRIVIA.MLV5.Common.Design.Data.DesignSettings();
            //----- ADD 2015/11/27 ページ追加対応 -------------------------------<<<<<
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// ファイルバージョンを取得または設定します。
        /// </summary>
        public int FileVersion
        {
            get { return m_nFileVertion; }
            set { m_nFileVertion = value; }
        }
        /// <summary>
        /// 基本設定値を取得または設定します。
        /// </summary>
        public BasicSettingParam BasicSetting
        {
            get { return m_oBasicSetting; }
            // No null check here; Clone and any other reader must allow for a null group.
            set { m_oBasicSetting = value; }
        }
        /// <summary>
        /// デフォルトレイアウトデータを取得または設定します。
        /// </summary>
        public DefaultLayoutParam DefaultLayout
        {
            get { return m_oDefaultLayout; }
            set { m_oDefaultLayout = value; }
        }
        /// <summary>
        /// デザイン画面データを取得または設定します。
        /// </summary>
        public DesignScreenParam DesignScreen
        {
            get { return m_oDesignScreen; }
            set { m_oDesignScreen = value; }
        }
        /// <summary>
        /// 自動保存データを取得または設定します。
        /// </summary>
        public AutoSaveParam AutoSave
        {
            get { return m_oAutoSave; }
            set { m_oAutoSave = value; }
        }
        //----- ADD 2015/11/27 ページ追加対応 ------------------------------->>>>>
        /// <summary>
        /// モード設定（マルチレイアウト）を取得または設定します。
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public TELRIVIA.MLV5.Common.Design.Data.DesignSettings DesignSettings
        {
            // Because of XmlIgnore above, XmlSerializer neither writes nor reads this value; after
            // deserialization it holds the default built in the constructor.
            get { return m_oDesignSettings; }
            set { m_oDesignSettings = value; }
        }
        //----- ADD 2015/11/27 ページ追加対応 -------------------------------<<<<<
        #endregion

        #region パブリック メソッド

        /// <summary>
        /// 自分自身のクローンを作成します。
        /// </summary>
        /// <returns>クローン作成後のオプション情報</returns>
        public Option Clone()
        {
            // The fresh instance starts with default groups, and each one is overwritten below,
            // even where the original group is null.
            Option oOption = new Option();

            // A plain int, so the copy holds the version independently.
            oOption.FileVersion = this.FileVersion;
            // The null check prevents a NullReferenceException on Clone when a group has been set
            // to null.
            if (this.BasicSetting != null)
            {
                oOption.BasicSetting = this.BasicSetting.Clone();
            }
            else
            {
                // The copy gets null rather than the constructor's default group, so it mirrors
                // the original exactly.
                oOption.BasicSetting = null;
            }
            if (this.DefaultLayout != null)
            {
                // Uses DefaultLayoutParam.Clone, which copies its nested settings objects through
                // their own Clone methods.
                oOption.DefaultLayout = this.DefaultLayout.Clone();
            }
            else
            {
                oOption.DefaultLayout = null;
            }
            if (this.DesignScreen != null)
            {
                // DesignScreenParam.Clone copies both of its value fields.
                oOption.DesignScreen = this.DesignScreen.Clone();
            }
            else
            {
                oOption.DesignScreen = null;
            }
            if (this.AutoSave != null)
            {
                // AutoSaveParam.Clone copies both of its value fields.
                oOption.AutoSave = this.AutoSave.Clone();
            }
            else
            {
                oOption.AutoSave = null;
            }
            //----- ADD 2015/11/27 ページ追加対応 ------------------------------->>>>>
            if (this.DesignSettings != null)
            {
                // The cast assumes DesignSettings.Clone returns a DesignSettings; any other type
                // would throw InvalidCastException.
                oOption.DesignSettings = (DesignSettings)this.DesignSettings.Clone();
            }
            else
            {
                oOption.DesignSettings = null;
            }
            //----- ADD 2015/11/27 ページ追加対応 -------------------------------<<<<<
            return oOption;
        }

        #endregion

        #region 内部クラス

        /// <summary>
        /// 基本設定パラメータクラス
        /// </summary>
        public class BasicSettingParam
        {
            #region フィールド
            /// <summary>
            /// Mode the designer runs in; it defaults to Basic in the constructor.
            /// </summary>
            private EnumOperationMode m_eOperationMode; // オペレーションモード
            /// <summary>
            /// Where file references point; it starts as NotSpecified.
            /// </summary>
            private EnumFileReferenceLocation m_eFileReferenceLocation; // ファイル参照先
            private bool m_bDisplayEndOfSupportPrinterModel; // サポート終了プリンタを表示する
            private bool m_bUpdateGlobalInformationOnStart; // 起動時にグローバル情報を更新する
            /// <summary>
            /// The only flag here that defaults to true.
            /// </summary>
            private bool m_bDisplayFileVersionConfirmationMessage; // ファイルバージョン確認メッセージを表示する
            #endregion

            #region プロパティ

            /// <summary>
            /// オペレーションモードを取得または設定します。
            /// </summary>
            public EnumOperationMode OperationMode
            {
                get { return this.m_eOperationMode; }
                set { m_eOperationMode = value; }
            }

            /// <summary>
            /// ファイル参照先を取得または設定します。
            /// </summary>
            public EnumFileReferenceLocation FileReferenceLocation
            {
                get { return this.m_eFileReferenceLocation; }
                set { this.m_eFileReferenceLocation = value; }
            }

            /// <summary>
            /// サポート終了プリンタを表示する
            /// </summary>
            public bool DisplayEndOfSupportPrinterModel
            {
                get { return m_bDisplayEndOfSupportPrinterModel; }
                set { m_bDisplayEndOfSupportPrinterModel = value; }
            }

            /// <summary>
            /// 起動時にグローバル情報を更新するを設定／取得する
            /// </summary>
            public bool UpdateGlobalInformationOnStart
            {
                get { return m_bUpdateGlobalInformationOnStart; }
                set { this.m_bUpdateGlobalInformationOnStart = value; }
            }

            /// <summary>
            /// ファイルバージョン確認メッセージを表示する設定ですか？
            /// </summary>
            public bool DisplayFileVersionConfirmationMessage
            {
                get { return this.m_bDisplayFileVersionConfirmationMessage; }
                set { this.m_bDisplayFileVersionConfirmationMessage = value; }
            }
            #endregion

            #region コンストラクタ

            /// <summary>
            /// インスタンスを初期化します。
            /// </summary>
            public BasicSettingParam()
            {
                // Defaults to Basic mode, no fixed reference location, end-of-support printers
                // hidden, no global update on start, and the version confirmation message shown.
                this.m_eOperationMode = EnumOperationMode.Basic;
                this.m_eFileReferenceLocation = EnumFileReferenceLocation.NotSpecified;
                m_bDisplayEndOfSupportPrinterModel = false;
                this.m_bUpdateGlobalInformationOnStart = false;
                this.m_bDisplayFileVersionConfirmationMessage = true;
            }

            #endregion

            #region パブリック メソッド
            /// <summary>
            /// 自分自身のクローンを作成します。
            /// </summary>
            /// <returns>クローン作成後の基本設定パラメータ</returns>
            public BasicSettingParam Clone()
            {
                // The initializer can assign private fields because the nested type has access to
                // its own members. All five are value types, so the copy shares nothing with the
                // source.
                return new BasicSettingParam
                {
                    m_eOperationMode = this.OperationMode,
                    m_eFileReferenceLocation = this.FileReferenceLocation,
                    m_bDisplayEndOfSupportPrinterModel = this.DisplayEndOfSupportPrinterModel,
                    m_bUpdateGlobalInformationOnStart = this.UpdateGlobalInformationOnStart,
                    m_bDisplayFileVersionConfirmationMessage = this.DisplayFileVersionConfirmationMessage, 
                };
            }
            #endregion
        }


        /// <summary>
        /// デフォルトレイアウトパラメータクラス
        /// </summary>
        public class DefaultLayoutParam : INotifyPropertyChanged
        {
            #region プロパティ名
            /// <summary>
            /// Names passed in PropertyChangedEventArgs by the setters below; a listener compares
            /// e.PropertyName with these strings to tell which setting changed.
            /// </summary>
            public class PropertyName
            {
                public const string DeviceType = "DeviceType";                      // デバイスタイプ
                public const string CoordinateUnit = "CoordinateUnit";              // 座標単位
                public const string PrinterModel = "PrinterModel";                  // プリンタ機種名
                public const string SheetSettings = "SheetSettings";                // レイアウト設定
                public const string MultipleSettings = "MultipleSettings";          // 多面付け設定
                public const string PrintDetailSettings = "PrintDetailSettings";    // 印字詳細設定
                public const string BackPrintDetailSettings = "BackPrintDetailSettings";    // 裏印字詳細設定
                public const string FileFormat = "FileFormat";                      // ファイルフォーマット
                public const string FileVersion = "FileVersion";                    // ファイルバージョン
                public const string IsDefaultFileVersion = "IsDefaultFileVersion";  // ファイルバージョンがデフォルトのバージョンか？
            }
            #endregion

            #region フィールド
            //----- MOD 2015/11/27 ページ追加対応 ------------------------------->>>>>
            private EnumDeviceType m_eDeviceType;                                   // デバイスタイプ
            /// <summary>
            /// The field initializers below are assigned again in the constructor, so the
            /// constructor decides the starting values.
            /// </summary>
            private EnumCoordinateUnit m_eCoordinateUnit;                           // 座標単位
            private string m_sPrinterModel = string.Empty;                          // プリンタ機種名
            private SheetSettings m_oSheetSettings = new SheetSettings();           // レイアウト設定
            private MultipleSettings m_oMultipleSettings = new MultipleSettings();  // 多面付け設定
            private PrintDetailSettings m_oPrintDetailSettings = new PrintDetailSettings();         // 印字詳細設定
            private BackPrintDetailSettings m_oBackPrintDetailSettings = new BackPrintDetailSettings();     // 裏印字詳細設定
            /// <summary>
            /// No initializer; the constructor sets MLV6.
            /// </summary>
            private EnumMLFileFormat m_eFileFormat;
            /// <summary>
            /// No initializer; the constructor derives it from MLFile.ApplicationFileVersionMLV6.
            /// </summary>
            private EnumMLFileVersion m_eFileVersion;
            //----- MOD 2015/11/27 ページ追加対応 -------------------------------<<<<<

            public event PropertyChangedEventHandler PropertyChanged;
            #endregion

            #region コンストラクタ

            /// <summary>
            /// DefaultLayoutParamクラスのインスタンスを初期化します。
            /// </summary>
            public DefaultLayoutParam()
            {
                // A new default layout targets the own-brand printer type, measures in
                // millimetres, and has no printer model (an empty string, not null).
                m_eDeviceType = EnumDeviceType.TelriviaPrinter;
                m_eCoordinateUnit = EnumCoordinateUnit.Mm;
                m_sPrinterModel = string.Empty;
                // Each nested settings object gets its own instance, so two DefaultLayoutParam
                // objects never share one.
                m_oSheetSettings = new SheetSettings();
                m_oMultipleSettings = new MultipleSettings();
                m_oPrintDetailSettings = new PrintDetailSettings();
                m_oBackPrintDetailSettings = new BackPrintDetailSettings();
                m_eFileFormat = EnumMLFileFormat.MLV6;
                // Casts the MLV6 application file version held by MLFile to the file-version enum,
                // so default layouts start at the MLV6 file version.
                m_eFileVersion = (EnumMLFileVersion)TELRIVIA.MLV5.Common.File.Data.MLFile.ApplicationFileVersionMLV6;
            }

            #endregion

            #region プロパティ

            /// <summary>
            /// デバイスタイプを取得または設定します。
            /// </summary>
            public EnumDeviceType DeviceType
            {
                get
                {
                    return m_eDeviceType;
                }
                set
                {
                    // The field is written before the event fires, so a handler that reads
                    // DeviceType sees the new value. The event fires even when the value is the
                    // same as before.
                    m_eDeviceType = value;
                    // With no subscribers the event field is null; without this check the call
                    // would throw NullReferenceException.
                    if (null != PropertyChanged)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs(PropertyName.DeviceType));
                    }
                }
            }

            /// <summary>
            /// 座標単位を取得または設定します。
            /// </summary>
            public EnumCoordinateUnit CoordinateUnit
            {
                get
                {
                    return m_eCoordinateUnit;
                }
                set
                {
                    // Same pattern as DeviceType: store the value, then notify with the matching
                    // PropertyName constant.
                    m_eCoordinateUnit = value;
                    if (null != PropertyChanged)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs(PropertyName.CoordinateUnit));
                    }
                }
            }

            /// <summary>
            /// プリンタ機種名を取得または設定します。
            /// </summary>
            public string PrinterModel
            {
                get
                {
                    return m_sPrinterModel;
                }
                set
                {
                    // Accepts null, although the field starts as an empty string; readers cannot
                    // assume a non-null model name.
                    m_sPrinterModel = value;
                    if (null != PropertyChanged)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs(PropertyName.PrinterModel));
                    }
                }
            }

            /// <summary>
            /// レイアウト設定を取得または設定します。
            /// </summary>
            public SheetSettings SheetSettings
            {
                get
                {
                    return m_oSheetSettings;
                }
                set
                {
                    // A null SheetSettings is stored and still raises the change event; Clone
                    // later keeps the null.
                    m_oSheetSettings = value;
                    if (null != PropertyChanged)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs(PropertyName.SheetSettings));
                    }
                }
            }

            /// <summary>
            /// 多面付け設定を取得または設定します。
            /// </summary>
            public MultipleSettings MultipleSettings
            {
                get
                {
                    return m_oMultipleSettings;
                }
                set
                {
                    // Replaces the whole object. Changes made inside the existing MultipleSettings
                    // instance raise nothing from this class.
                    m_oMultipleSettings = value;
                    if (null != PropertyChanged)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs(PropertyName.MultipleSettings));
                    }
                }
            }

            /// <summary>
            /// 印字詳細設定を取得または設定します。
            /// </summary>
            public PrintDetailSettings PrintDetailSettings
            {
                get
                {
                    return m_oPrintDetailSettings;
                }
                set
                {
                    // As with the other object-valued settings, only replacing the reference
                    // raises PropertyChanged.
                    m_oPrintDetailSettings = value;
                    if (null != PropertyChanged)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs(PropertyName.PrintDetailSettings));
                    }
                }
            }


            /// <summary>
            /// 裏印字詳細設定を取得または設定します。
            /// </summary>
            public BackPrintDetailSettings BackPrintDetailSettings
            {
                get
                {
                    return this.m_oBackPrintDetailSettings;
                }
                set
                {
                    // Same store-then-notify order as the other setters, with the name taken from
                    // PropertyName.BackPrintDetailSettings.
                    this.m_oBackPrintDetailSettings = value;
                    if (this.PropertyChanged != null)
                    {
                        this.PropertyChanged(this, new PropertyChangedEventArgs(DefaultLayoutParam.PropertyName.BackPrintDetailSettings));
                    }
                }
            }

            /// <summary>
            /// 、作成ファイル形式を取得または設定します
            /// </summary>
            public EnumMLFileFormat FileFormat
            {
                get { return this.m_eFileFormat; }
                set
                {
                    // Changing the format does not change FileVersion; the two are set
                    // independently.
                    this.m_eFileFormat = value;
                    if (this.PropertyChanged != null)
                    {
                        this.PropertyChanged(this, new PropertyChangedEventArgs(PropertyName.FileFormat));
                    }
                }
            }

            /// <summary>
            /// ファイルバージョン（値）を設定／取得する
            /// </summary>
            public EnumMLFileVersion FileVersion
            {
                get { return this.m_eFileVersion; }
                set
                {
                    // Any enum value, including one outside the defined members, is stored and
                    // announced unchanged.
                    this.m_eFileVersion = value;
                    if (this.PropertyChanged != null)
                    {
                        this.PropertyChanged(this, new PropertyChangedEventArgs(PropertyName.FileVersion));
                    }
                }
            }

            /// <summary>
            /// クローン作成後のデフォルトレイアウトパラメータを返します。
            /// </summary>
            /// <returns>クローン作成後のデフォルトレイアウトパラメータ</returns>
            public DefaultLayoutParam Clone()
            {
                // The new instance has no PropertyChanged subscribers, so the property setters
                // used below raise no events that anyone receives. Subscribers of the source are
                // not copied.
                DefaultLayoutParam oParam = new DefaultLayoutParam();

                // Value fields are copied straight into the fields. The string model name can be
                // shared because strings are immutable.
                oParam.m_eDeviceType = this.DeviceType;
                oParam.m_eCoordinateUnit = this.CoordinateUnit;
                oParam.m_sPrinterModel = this.PrinterModel;
                // Each nested settings object is copied through its own Clone and cast back, and a
                // null in the source stays null in the copy.
                if (this.SheetSettings != null)
                {
                    oParam.SheetSettings = (SheetSettings)this.SheetSettings.Clone();
                }
                else
                {
                    oParam.SheetSettings = null;
                }
                if (this.MultipleSettings != null)
                {
                    // The cast assumes MultipleSettings.Clone returns a MultipleSettings; another
                    // type would throw InvalidCastException.
                    oParam.MultipleSettings = (MultipleSettings)this.MultipleSettings.Clone();
                }
                else
                {
                    oParam.MultipleSettings = null;
                }
                if (this.PrintDetailSettings != null)
                {
                    //----- MOD 2015/11/27 ページ追加対応 ------------------------------->>>>>
                    oParam.PrintDetailSettings = (PrintDetailSettings)this.PrintDetailSettings.Clone();
                    //----- MOD 2015/11/27 ページ追加対応 -------------------------------<<<<<
                }
                else
                {
                    oParam.PrintDetailSettings = null;
                }

                //----- ADD 2015/11/12 ダブルサイド対応 ------------------------------->>>>>
                if (this.BackPrintDetailSettings != null)
                {
                    // Front and back print settings are cloned separately, so the copy's back-side
                    // settings are not tied to the source's.
                    oParam.BackPrintDetailSettings = (BackPrintDetailSettings)this.BackPrintDetailSettings.Clone();
                }
                else
                {
                    oParam.BackPrintDetailSettings = null;
                }
                //----- ADD 2015/11/12 ダブルサイド対応 -------------------------------<<<<<

                oParam.m_eFileFormat = this.FileFormat;
                // Format and version are copied as enum values straight into the fields.
                oParam.m_eFileVersion = this.FileVersion;
                return oParam;
            }
            #endregion
        }

        /// <summary>
        /// デザイン画面パラメータクラス
        /// </summary>
        public class DesignScreenParam
        {
            /// <summary>
            /// Defaults to LowerRightPosition in the constructor.
            /// </summary>
            private EnumPasteType m_ePasteType;     // 貼り付けオプション
            /// <summary>
            /// The paste offset in millimetres, kept as a decimal; the dot value is derived on
            /// demand by DotPastePosition.
            /// </summary>
            private decimal m_nPastePosition;       // 貼り付け補正量

            /// <summary>
            /// 貼り付けオプションを取得または設定します。
            /// </summary>
            public EnumPasteType PasteType
            {
                get
                {
                    return this.m_ePasteType;
                }
                set
                {
                    m_ePasteType = value;
                }
            }

            /// <summary>
            /// 貼り付け補正量をmmで取得または設定します。
            /// </summary>
            public decimal PastePosition
            {
                get
                {
                    return this.m_nPastePosition;
                }
                set
                {
                    m_nPastePosition = value;
                }
            }

            /// <summary>
            /// 貼り付け補正量をdot値で取得します。
            /// </summary>
            public int DotPastePosition
            {
                get
                {
                    // Not stored. Each read converts the millimetre offset using the dot density
                    // of the current Manager.Design, so the same option yields different dot
                    // values when that density changes.
                    return Library.MmToDot(Manager.Design.DotDensity, this.PastePosition);
                }
            }

            /// <summary>
            /// DesignScreenParamクラスのインスタンスを初期化します。
            /// </summary>
            public DesignScreenParam()
            {
                // A new instance pastes toward the lower right, offset by 5 mm.
                this.m_ePasteType = EnumPasteType.LowerRightPosition;
                this.m_nPastePosition = 5;
            }

            /// <summary>
            /// クローン作成後のデザイン設定パラメータを返します。
            /// </summary>
            /// <returns>クローン作成後のデザイン設定パラメータ</returns>
            public DesignScreenParam Clone()
            {
                // Both fields are value types, so the copy is fully independent.
                return new DesignScreenParam
                {
                    m_ePasteType = this.PasteType,
                    m_nPastePosition = this.PastePosition
                };
            }
        }

        /// <summary>
        /// 自動保存パラメータクラス
        /// </summary>
        public class AutoSaveParam
        {
            /// <summary>
            /// Defaults to on in the constructor.
            /// </summary>
            private bool m_bAutoSave;           // 自動保存
            /// <summary>
            /// The interval in minutes; the setter accepts any int, and nothing in this class
            /// checks it.
            /// </summary>
            private int m_nAutoSaveInterval;    // 自動保存間隔（分）

            /// <summary>
            /// 自動保存するかを取得または設定します。
            /// </summary>
            public bool AutoSave
            {
                get
                {
                    return this.m_bAutoSave;
                }
                set
                {
                    m_bAutoSave = value;
                }
            }

            /// <summary>
            /// 自動保存間隔（分）を取得または設定します。
            /// </summary>
            public int AutoSaveInterval
            {
                get
                {
                    return this.m_nAutoSaveInterval;
                }
                set
                {
                    m_nAutoSaveInterval = value;
                }
            }

            /// <summary>
            /// AutoSaveParamクラスのインスタンスを初期化します。
            /// </summary>
            public AutoSaveParam()
            {
                // Auto-save starts enabled with a 1-minute interval.
                m_bAutoSave = true;
                m_nAutoSaveInterval = 1;
            }

            /// <summary>
            /// クローン作成後の自動保存パラメータを返します。
            /// </summary>
            /// <returns>クローン作成後の自動保存パラメータ</returns>
            public AutoSaveParam Clone()
            {
                // Copies both value fields through the private fields, so nothing is shared with
                // the source.
                return new AutoSaveParam
                {
                    m_bAutoSave = this.AutoSave,
                    m_nAutoSaveInterval = this.AutoSaveInterval
                };
            }
        }
        #endregion
    }
}
