using System;
using System.IO;
using System.Xml.Serialization;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.MLConvert;

namespace TELRIVIA.MLV5.MLConvert.App.Data
{
    /// <summary>
    /// 変換オプションです。（MLConvert.Option.xml）
    /// </summary>
    [Serializable]
    public class Option
    {
        #region 定数

        /// <summary>
        /// Kept private so the number is read only through ApplicationFileVersion and is written by
        /// CreateDefaultData.
        /// </summary>
        private class Const
        {
            /// <summary>
            /// ファイルバージョン（4: プリンター設定に速度・濃度の変換有無が加わった版）
            /// </summary>
            public const int FileVersion = 4;
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// アプリケーションのオプションファイルバージョンを取得します
        /// </summary>
        public static int ApplicationFileVersion
        {
            // The version this build writes. FileVersion on an instance can differ, since a loaded
            // file sets it.
            get { return Const.FileVersion; }
        }

        /// <summary>
        /// ファイルバージョンを取得または設定します
        /// </summary>
        public int FileVersion { get; set; }

        /// <summary>
        /// 基本設定を取得または設定します
        /// </summary>
        public BasicParam Basic { get; set; }

        /// <summary>
        /// プリンター設定（旧プリンターと新プリンターの対応）を取得または設定します
        /// </summary>
        public PrinterParam Printer { get; set; }

        /// <summary>
        /// デザイン設定を取得または設定します
        /// </summary>
        public DesignParam Design { get; set; }

        /// <summary>
        /// 入力設定を取得または設定します
        /// </summary>
        public InputParam Input { get; set; }

        /// <summary>
        /// 税率１、税率２の設定を取得または設定します
        /// </summary>
        public TaxRateParam[] TaxRates { get; set; }

        /// <summary>
        /// Windowsフォントの書体ごとの文字オフセット設定を取得または設定します
        /// </summary>
        public FontOffset[] FontOffsets { get; set; }

        #endregion

        /// <summary>
        /// デフォルトコンストラクタ（初期値。読み込んだファイルにある値はそれで置き換わる）
        /// </summary>
        public Option()
        {
            // XmlSerializer calls this constructor before reading, so any element absent from a
            // file keeps the default set here.
            this.CreateDefaultData();
        }

        #region メソッド

        /// <summary>
        /// 初期値を作成します（税率１、税率２はユーザー税率１、２を選択）
        /// </summary>
        public void CreateDefaultData()
        {
            // Because of this, a file lacking a FileVersion element reads back as the current
            // version.
            this.FileVersion = Const.FileVersion;
            this.Basic = new BasicParam();
            this.Printer = new PrinterParam();
            this.Design = new DesignParam();
            this.Input = new InputParam();
            // Index 0 is tax rate 1 and index 1 is tax rate 2. The defaults pick user tax rates 1
            // and 2.
            this.TaxRates = new TaxRateParam[]
            {
                new TaxRateParam() { TaxSelectionType = EnumTaxSelectionType.User, TaxSelectionNumber = 1 },
                new TaxRateParam() { TaxSelectionType = EnumTaxSelectionType.User, TaxSelectionNumber = 2 },
            };
            // Empty rather than null, so a fresh option can be iterated without a null check.
            this.FontOffsets = new FontOffset[0];
        }

        /// <summary>
        /// このオプションを複製して返します。
        /// </summary>
        public Option Clone()
        {
            // The defaults built by this constructor are all overwritten below, since every
            // property is assigned. A null section in the source therefore stays null in the copy
            // instead of gaining defaults.
            Option oOption = new Option();
            oOption.FileVersion = this.FileVersion;
            // The as casts yield null if a Clone override returns another type. A wrong override
            // shows up as a null section, not an exception.
            oOption.Basic = (this.Basic != null) ? this.Basic.Clone() as BasicParam : null;
            oOption.Printer = (this.Printer != null) ? this.Printer.Clone() as PrinterParam : null;
            oOption.Design = (this.Design != null) ? this.Design.Clone() as DesignParam : null;
            oOption.Input = (this.Input != null) ? this.Input.Clone() as InputParam : null;
            // ConvertAll builds a new array of cloned entries, so editing the copy's entries
            // leaves the original untouched. Null entries are kept at the same index.
            oOption.TaxRates = (this.TaxRates != null) ? Array.ConvertAll(this.TaxRates, o => (o != null) ? o.Clone() as TaxRateParam : null) : null;
            oOption.FontOffsets = (this.FontOffsets != null) ? Array.ConvertAll(this.FontOffsets, o => (o != null) ? o.Clone() as FontOffset : null) : null;
            return oOption;
        }

        /// <summary>
        /// 保存される内容が等しいかどうか（オプションファイルに書く値で比べる）
        /// </summary>
        public override bool Equals(object obj)
        {
            Option oOption = obj as Option;
            // Equality rests entirely on the LibString.ToXmlString text. Both objects are
            // serialized on every call, and anything that text does not include plays no part in
            // the comparison.
            return (oOption != null) && (LibString.ToXmlString(this) == LibString.ToXmlString(oOption));
        }

        /// <summary>
        /// ハッシュ値（等しいオプションはファイルバージョンも等しい。XmlSerializer も呼ぶので、ここでは直列化しない）
        /// </summary>
        public override int GetHashCode()
        {
            // FileVersion has a public setter. An option held in a hashed collection must not
            // change version while stored, or it can no longer be found.
            return this.FileVersion;
        }

        #endregion

        #region 内部クラス

        /// <summary>
        /// 基本設定
        /// </summary>
        [Serializable]
        public class BasicParam : MLDataBase
        {
            /// <summary>
            /// Starts as an empty string rather than null.
            /// </summary>
            private string m_sCreator = string.Empty;
            private EnumLogLevelMethod m_eLogLevelMethod;

            /// <summary>
            /// 作成者（ログと変換後ファイルの作成者）
            /// </summary>
            public string Creator
            {
                get { return m_sCreator; }
                // Notifies on every set, even when the value is unchanged.
                set { m_sCreator = value; NotifyPropertyChanged("Creator"); }
            }

            /// <summary>
            /// ログ出力レベル
            /// </summary>
            public EnumLogLevelMethod LogLevelMethod
            {
                get { return m_eLogLevelMethod; }
                set { m_eLogLevelMethod = value; NotifyPropertyChanged("LogLevelMethod"); }
            }

            public override object Clone()
            {
                // All fields are strings or enums, so the copy shares no mutable state with the
                // source.
                return new BasicParam() { Creator = this.Creator, LogLevelMethod = this.LogLevelMethod };
            }
        }

        /// <summary>
        /// プリンター設定
        /// </summary>
        [Serializable]
        public class PrinterParam : MLDataBase
        {
            /// <summary>
            /// Starts with an empty list, so a default option never has a null list.
            /// </summary>
            private ArrayOfPrinterItem m_oConvertPrinterList = new ArrayOfPrinterItem();

            /// <summary>
            /// 旧プリンターから新プリンターへの変換リスト
            /// </summary>
            public ArrayOfPrinterItem ConvertPrinterList
            {
                get { return m_oConvertPrinterList; }
                // Only replacing the whole list notifies here. Changes made inside the list do not
                // pass through this setter.
                set { m_oConvertPrinterList = value; NotifyPropertyChanged("ConvertPrinterList"); }
            }

            public override object Clone()
            {
                // Deep copy through the list's own Clone. A null list stays null, and a Clone
                // returning another type also gives null.
                return new PrinterParam() { ConvertPrinterList = (this.ConvertPrinterList != null) ? this.ConvertPrinterList.Clone() as ArrayOfPrinterItem : null };
            }
        }

        /// <summary>
        /// デザイン設定
        /// </summary>
        [Serializable]
        public class DesignParam : MLDataBase
        {
            private EnumShapeConvertMethod m_eShapeConvertMethod;
            private EnumWindowsFontConvertMethod m_eWindowsFontConvertMethod;
            private EnumWindowsFontInfoOutputMethod m_eWindowsFontInfoOutputMethod;
            private EnumGraphicStretchModeMethod m_eGraphicStretchModeMethod;

            /// <summary>
            /// 図形変換方式
            /// </summary>
            public EnumShapeConvertMethod ShapeConvertMethod
            {
                get { return m_eShapeConvertMethod; }
                set { m_eShapeConvertMethod = value; NotifyPropertyChanged("ShapeConvertMethod"); }
            }

            /// <summary>
            /// Windowsフォント変換方式
            /// </summary>
            public EnumWindowsFontConvertMethod WindowsFontConvertMethod
            {
                get { return m_eWindowsFontConvertMethod; }
                set { m_eWindowsFontConvertMethod = value; NotifyPropertyChanged("WindowsFontConvertMethod"); }
            }

            /// <summary>
            /// Windowsフォント変換情報記録方法
            /// </summary>
            public EnumWindowsFontInfoOutputMethod WindowsFontInfoOutputMethod
            {
                get { return m_eWindowsFontInfoOutputMethod; }
                set { m_eWindowsFontInfoOutputMethod = value; NotifyPropertyChanged("WindowsFontInfoOutputMethod"); }
            }

            /// <summary>
            /// 画像拡大方式
            /// </summary>
            public EnumGraphicStretchModeMethod GraphicStretchModeMethod
            {
                get { return m_eGraphicStretchModeMethod; }
                set { m_eGraphicStretchModeMethod = value; NotifyPropertyChanged("GraphicStretchModeMethod"); }
            }

            public override object Clone()
            {
                return new DesignParam()
                {
                    ShapeConvertMethod = this.ShapeConvertMethod,
                    WindowsFontConvertMethod = this.WindowsFontConvertMethod,
                    WindowsFontInfoOutputMethod = this.WindowsFontInfoOutputMethod,
                    GraphicStretchModeMethod = this.GraphicStretchModeMethod,
                };
            }
        }

        /// <summary>
        /// 入力設定
        /// </summary>
        [Serializable]
        public class InputParam : MLDataBase
        {
            private EnumHistorySaveMethod m_eHistorySaveMethod;
            private EnumPrintHistoryMethod m_ePrintHistoryMethod;
            private EnumSequenceHistoryMethod m_eSequenceHistoryMethod;
            private EnumErrorHandlingMethod m_eErrorHandlingMethod;

            /// <summary>
            /// 履歴登録条件
            /// </summary>
            public EnumHistorySaveMethod HistorySaveMethod
            {
                get { return m_eHistorySaveMethod; }
                set { m_eHistorySaveMethod = value; NotifyPropertyChanged("HistorySaveMethod"); }
            }

            /// <summary>
            /// 印刷履歴
            /// </summary>
            public EnumPrintHistoryMethod PrintHistoryMethod
            {
                get { return m_ePrintHistoryMethod; }
                set { m_ePrintHistoryMethod = value; NotifyPropertyChanged("PrintHistoryMethod"); }
            }

            /// <summary>
            /// 履歴連番管理
            /// </summary>
            public EnumSequenceHistoryMethod SequenceHistoryMethod
            {
                get { return m_eSequenceHistoryMethod; }
                set { m_eSequenceHistoryMethod = value; NotifyPropertyChanged("SequenceHistoryMethod"); }
            }

            /// <summary>
            /// エラー時の動作
            /// </summary>
            public EnumErrorHandlingMethod ErrorHandlingMethod
            {
                get { return m_eErrorHandlingMethod; }
                set { m_eErrorHandlingMethod = value; NotifyPropertyChanged("ErrorHandlingMethod"); }
            }

            public override object Clone()
            {
                return new InputParam()
                {
                    HistorySaveMethod = this.HistorySaveMethod,
                    PrintHistoryMethod = this.PrintHistoryMethod,
                    SequenceHistoryMethod = this.SequenceHistoryMethod,
                    ErrorHandlingMethod = this.ErrorHandlingMethod,
                };
            }
        }

        /// <summary>
        /// 税率設定（固定値、又はユーザー税率・商品税率の番号）
        /// </summary>
        [Serializable]
        public class TaxRateParam : MLDataBase
        {
            private bool m_bIsFixed;
            private EnumTaxSelectionType m_eTaxSelectionType;
            private int m_nTaxSelectionNumber;
            /// <summary>
            /// decimal keeps the rate's decimal digits exact, with none of the binary rounding a
            /// double would add.
            /// </summary>
            private decimal m_nTaxRate;

            /// <summary>
            /// 固定値を使うかどうか
            /// </summary>
            public bool IsFixed
            {
                get { return m_bIsFixed; }
                set { m_bIsFixed = value; NotifyPropertyChanged("IsFixed"); }
            }

            /// <summary>
            /// 選択した税率の種類
            /// </summary>
            public EnumTaxSelectionType TaxSelectionType
            {
                get { return m_eTaxSelectionType; }
                set { m_eTaxSelectionType = value; NotifyPropertyChanged("TaxSelectionType"); }
            }

            /// <summary>
            /// 選択した税率の番号（1から。0は未選択）
            /// </summary>
            public int TaxSelectionNumber
            {
                get { return m_nTaxSelectionNumber; }
                set { m_nTaxSelectionNumber = value; NotifyPropertyChanged("TaxSelectionNumber"); }
            }

            /// <summary>
            /// 固定値の税率
            /// </summary>
            public decimal TaxRate
            {
                get { return m_nTaxRate; }
                set { m_nTaxRate = value; NotifyPropertyChanged("TaxRate"); }
            }

            public override object Clone()
            {
                // Each setter raises its own change event on the new object. The source raises
                // none.
                return new TaxRateParam()
                {
                    IsFixed = this.IsFixed,
                    TaxSelectionType = this.TaxSelectionType,
                    TaxSelectionNumber = this.TaxSelectionNumber,
                    TaxRate = this.TaxRate,
                };
            }
        }

        /// <summary>
        /// Windowsフォントの書体・角度ごとの文字オフセット（フォントサイズに対する比率）
        /// </summary>
        [Serializable]
        public class FontOffset : MLDataBase
        {
            /// <summary>
            /// 書体名
            /// </summary>
            public string FontName { get; set; }

            /// <summary>
            /// 角度（0, 90, 180, 270）
            /// </summary>
            public int Angle { get; set; }

            /// <summary>
            /// テキストメトリックで位置を調整するかどうか
            /// </summary>
            public bool IsAdjustWithTextMetrics { get; set; }

            /// <summary>
            /// グリフ配置調整が有効な場合のオフセット
            /// </summary>
            public double GlyphRunY { get; set; }

            /// <summary>
            /// シャープ表示の場合のオフセット
            /// </summary>
            public double SharpY { get; set; }

            /// <summary>
            /// それ以外の場合のオフセット
            /// </summary>
            public double LigatureY { get; set; }

            /// <summary>
            /// 書体名が一致するかどうか（大文字小文字は区別しない）
            /// </summary>
            public bool IsEqualFont(string sFontName)
            {
                // The static string.Equals accepts nulls: a null FontName matches only a null
                // argument, and nothing throws.
                return string.Equals(this.FontName, sFontName, StringComparison.OrdinalIgnoreCase);
            }

            /// <summary>
            /// These are auto-properties, unlike the other sections, so setting them raises no
            /// change notification.
            /// </summary>
            public override object Clone()
            {
                return new FontOffset()
                {
                    FontName = this.FontName,
                    Angle = this.Angle,
                    IsAdjustWithTextMetrics = this.IsAdjustWithTextMetrics,
                    GlyphRunY = this.GlyphRunY,
                    SharpY = this.SharpY,
                    LigatureY = this.LigatureY,
                };
            }
        }

        #endregion
    }
}
