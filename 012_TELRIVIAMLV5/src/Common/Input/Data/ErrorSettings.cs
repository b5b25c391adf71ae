/*
 * Holds on/off flags for the code checks and the print-error checks, as an MLDataBase that
 * XmlSerializer can write. Every check flag starts true except IsSymbolDrawing. Every setter
 * stores the value and calls NotifyPropertyChanged only when the new value differs from the old
 * one. Three ShouldSerialize methods use the application type and the version of the open file to
 * decide whether IsExcelTableConvert, IsSymbolDrawing and IsAIDataConvert are written. The two
 * XmlIgnore ignore flags feed only that decision, and only when no file is open. Clone copies the
 * check flags into a fresh instance, and AllDisabled switches them all off.
 */
using System;
using System.Xml.Serialization;
using TELRIVIA.MLV5.Common.App;

namespace TELRIVIA.MLV5.Common.Input.Data
{
    /// <summary>
    /// エラーチェック設定データ
    /// </summary>
    [Serializable]
    public class ErrorSettings : MLDataBase
    {
        /// <summary>
        /// コードチェック * 表からの変換
        /// </summary>
        private bool m_bIsTableConvert = true;

        /// <summary>
        /// コードチェック * グラフィック印字データ
        /// </summary>
        private bool m_bIsGraphicConvert = true;

        /// <summary>
        /// コードチェック * 数値表示価格
        /// </summary>
        private bool m_bIsPriceRound = true;

        /// <summary>
        /// コードチェック * 変換後価格
        /// </summary>
        private bool m_bIsPriceCheck = true;

        /// <summary>
        /// コードチェック * 数値演算
        /// </summary>
        private bool m_bIsNumericalExpression = true;

        /// <summary>
        /// コードチェック * 条件分岐
        /// </summary>
        private bool m_bIsConditonJudgment = true;

        /// <summary>
        /// コードチェック * チェックデジット
        /// </summary>
        private bool m_bIsCheckDigit = true;

        /// <summary>
        /// コードチェック * 消費税
        /// </summary>
        private bool m_bIsTaxEdit = true;

        /// <summary>
        /// コードチェック * コンマ付加
        /// </summary>
        private bool m_bIsYenCommaEdit = true;

        /// <summary>
        /// コードチェック * 文字付加
        /// </summary>
        private bool m_bIsAddChar = true;

        /// <summary>
        /// コードチェック * ODBC 印字データ
        /// </summary>
        private bool m_bIsOdbcTableConvert = true;

        /// <summary>
        /// コードチェック * Excel印字データ
        /// </summary>
        private bool m_bIsExcelTableConvert = true;

        /// <summary>
        /// コードチェック * 日時情報取得
        /// </summary>
        private bool m_bIsGetDateTimeEdit = true;

        /// <summary>
        /// コードチェック * AI編集印字データ
        /// </summary>
        private bool m_bIsAIDataConvert = true;

        /// <summary>
        /// 印字エラー * 有効印字領域外
        /// </summary>
        private bool m_bIsOutsidePaper = true;

        /// <summary>
        /// 印字エラー * 文字の重なり
        /// </summary>
        private bool m_bIsPrintPosition = true;

        /// <summary>
        /// 印字エラー * マルチバイト文字
        /// </summary>
        private bool m_bIsMultiByte = true;

        /// <summary>
        /// 印字エラー * 外字
        /// </summary>
        private bool m_bIsExChar = true;

        /// <summary>
        /// コードチェック * グラフィック編集（記号）
        /// </summary>
        private bool m_bIsSymbolDrawing = false;

        /// <summary>
        /// MLV6.3のシリアライズ時に伏字設定を無視するか
        /// </summary>
        private bool m_bIsIgnoreSerializationMLV6Ver3 = false;

        /// <summary>
        /// MLV6.9のシリアライズ時に伏字設定を無視するか
        /// </summary>
        private bool m_bIsIgnoreSerializationMLV6Ver9 = false;

        #region properties
        /// <summary>
        /// コードチェック * 表からの変換
        /// </summary>
        public bool IsTableConvert
        {
            // Starts true through the field initializer, so a new or deserialized instance has
            // this check on unless the XML supplies another value.
            get { return m_bIsTableConvert; }
            set
            {
                // Assigning the value already held does nothing: nothing is stored and no change
                // notification is raised.
                if (value != m_bIsTableConvert)
                {
                    m_bIsTableConvert = value;
                    // The notification comes after the store, so a listener reading IsTableConvert
                    // in its handler sees the new value.
                    this.NotifyPropertyChanged("IsTableConvert");
                }
            }
        }

        /// <summary>
        /// コードチェック * グラフィック印字データ
        /// </summary>
        public bool IsGraphicConvert
        {
            // Starts true; Clone copies it and AllDisabled clears it, like the other check flags.
            get { return m_bIsGraphicConvert; }
            set
            {
                if (value != m_bIsGraphicConvert)
                {
                    m_bIsGraphicConvert = value;
                    this.NotifyPropertyChanged("IsGraphicConvert");
                }
            }
        }

        /// <summary>
        /// コードチェック * 数値表示価格
        /// </summary>
        public bool IsPriceRound
        {
            // Starts true; the guard below keeps repeated writes of the same value silent.
            get { return m_bIsPriceRound; }
            set
            {
                if (value != m_bIsPriceRound)
                {
                    m_bIsPriceRound = value;
                    this.NotifyPropertyChanged("IsPriceRound");
                }
            }
        }

        /// <summary>
        /// コードチェック * 変換後価格
        /// </summary>
        public bool IsPriceCheck
        {
            get { return m_bIsPriceCheck; }
            set
            {
                if (value != m_bIsPriceCheck)
                {
                    m_bIsPriceCheck = value;
                    this.NotifyPropertyChanged("IsPriceCheck");
                }
            }
        }

        /// <summary>
        /// コードチェック * 数値演算
        /// </summary>
        public bool IsNumericalExpression
        {
            get { return m_bIsNumericalExpression; }
            set
            {
                if (value != m_bIsNumericalExpression)
                {
                    m_bIsNumericalExpression = value;
                    this.NotifyPropertyChanged("IsNumericalExpression");
                }
            }
        }

        /// <summary>
        /// コードチェック * 条件分岐
        /// </summary>
        public bool IsConditonJudgment
        {
            get { return m_bIsConditonJudgment; }
            set
            {
                if (value != m_bIsConditonJudgment)
                {
                    m_bIsConditonJudgment = value;
                    // The notification name keeps the property's own spelling, IsConditonJudgment,
                    // so renaming the property means changing this string too.
                    this.NotifyPropertyChanged("IsConditonJudgment");
                }
            }
        }

        /// <summary>
        /// コードチェック * チェックデジット
        /// </summary>
        public bool IsCheckDigit
        {
            get { return m_bIsCheckDigit; }
            set
            {
                if (value != m_bIsCheckDigit)
                {
                    m_bIsCheckDigit = value;
                    this.NotifyPropertyChanged("IsCheckDigit");
                }
            }
        }

        /// <summary>
        /// コードチェック * 消費税
        /// </summary>
        public bool IsTaxEdit
        {
            get { return m_bIsTaxEdit; }
            set
            {
                if (value != m_bIsTaxEdit)
                {
                    m_bIsTaxEdit = value;
                    this.NotifyPropertyChanged("IsTaxEdit");
                }
            }
        }

        /// <summary>
        /// コードチェック * コンマ付加
        /// </summary>
        public bool IsYenCommaEdit
        {
            get { return m_bIsYenCommaEdit; }
            set
            {
                if (value != m_bIsYenCommaEdit)
                {
                    m_bIsYenCommaEdit = value;
                    this.NotifyPropertyChanged("IsYenCommaEdit");
                }
            }
        }

        /// <summary>
        /// コードチェック * 文字付加
        /// </summary>
        public bool IsAddChar
        {
            get { return m_bIsAddChar; }
            set
            {
                if (value != m_bIsAddChar)
                {
                    m_bIsAddChar = value;
                    this.NotifyPropertyChanged("IsAddChar");
                }
            }
        }

        /// <summary>
        /// コードチェック * ODBC 印字データ
        /// </summary>
        public bool IsOdbcTableConvert
        {
            get { return m_bIsOdbcTableConvert; }
            set
            {
                if (value != m_bIsOdbcTableConvert)
                {
                    m_bIsOdbcTableConvert = value;
                    this.NotifyPropertyChanged("IsOdbcTableConvert");
                }
            }
        }

        /// <summary>
        /// コードチェック * Excel印字データ
        /// </summary>
        public bool IsExcelTableConvert
        {
            // Starts true; ShouldSerializeIsExcelTableConvert decides whether this flag reaches
            // the XML, whatever its value.
            get { return m_bIsExcelTableConvert; }
            set
            {
                if (value != m_bIsExcelTableConvert)
                {
                    m_bIsExcelTableConvert = value;
                    this.NotifyPropertyChanged("IsExcelTableConvert");
                }
            }
        }
      
        /// <summary>
        /// コードチェック * 日時情報取得
        /// </summary>
        public bool IsGetDateTimeEdit
        {
            get { return m_bIsGetDateTimeEdit; }
            set
            {
                if (value != m_bIsGetDateTimeEdit)
                {
                    m_bIsGetDateTimeEdit = value;
                    this.NotifyPropertyChanged("IsGetDateTimeEdit");
                }
            }
        }

        /// <summary>
        /// コードチェック * グラフィック編集（記号）
        /// </summary>
        public bool IsSymbolDrawing
        {
            // The only check flag that starts false, so a new instance has this check off;
            // ShouldSerializeIsSymbolDrawing governs whether it is written to XML.
            get { return m_bIsSymbolDrawing; }
            set
            {
                if (value != m_bIsSymbolDrawing)
                {
                    m_bIsSymbolDrawing = value;
                    this.NotifyPropertyChanged("IsSymbolDrawing");
                }
            }
        }

        /// <summary>
        /// コードチェック * AI編集印字データ
        /// </summary>
        public bool IsAIDataConvert
        {
            // Starts true; it is written to XML only when ShouldSerializeIsAIDataConvert allows
            // it, under the same rule as IsSymbolDrawing.
            get { return m_bIsAIDataConvert; }
            set
            {
                if (value != m_bIsAIDataConvert)
                {
                    m_bIsAIDataConvert = value;
                    this.NotifyPropertyChanged("IsAIDataConvert");
                }
            }
        }

        /// <summary>
        /// 印字エラー * 有効印字領域外
        /// </summary>
        public bool IsOutsidePaper
        {
            // Like the code-check flags, the print-error flags start true, are copied by Clone and
            // are cleared by AllDisabled.
            get { return m_bIsOutsidePaper; }
            set
            {
                if (value != m_bIsOutsidePaper)
                {
                    m_bIsOutsidePaper = value;
                    this.NotifyPropertyChanged("IsOutsidePaper");
                }
            }
        }

        /// <summary>
        /// 印字エラー * 文字の重なり
        /// </summary>
        public bool IsPrintPosition
        {
            get { return m_bIsPrintPosition; }
            set
            {
                if (value != m_bIsPrintPosition)
                {
                    m_bIsPrintPosition = value;
                    this.NotifyPropertyChanged("IsPrintPosition");
                }
            }
        }

        /// <summary>
        /// 印字エラー * マルチバイト文字
        /// </summary>
        public bool IsMultiByte
        {
            get { return m_bIsMultiByte; }
            set
            {
                if (value != m_bIsMultiByte)
                {
                    m_bIsMultiByte = value;
                    this.NotifyPropertyChanged("IsMultiByte");
                }
            }
        }

        /// <summary>
        /// 印字エラー * 外字
        /// </summary>
        public bool IsExChar
        {
            get { return m_bIsExChar; }
            set
            {
                if (value != m_bIsExChar)
                {
                    m_bIsExChar = value;
                    this.NotifyPropertyChanged("IsExChar");
                }
            }
        }

        /// <summary>
        /// MLV6.3のシリアライズ時に伏字設定を無視するか
        /// </summary>
        [XmlIgnore]
        public bool IsIgnoreSerializationMLV6Ver3
        {
            // Never written to XML itself; when no file is open, a true value makes
            // ShouldSerializeIsExcelTableConvert return false.
            get { return m_bIsIgnoreSerializationMLV6Ver3; }
            set
            {
                if (value != m_bIsIgnoreSerializationMLV6Ver3)
                {
                    m_bIsIgnoreSerializationMLV6Ver3 = value;
                    this.NotifyPropertyChanged("IsIgnoreSerializationMLV6Ver3");
                }
            }
        }

        /// <summary>
        /// MLV6.9のシリアライズ時に伏字設定を無視するか
        /// </summary>
        [XmlIgnore]
        public bool IsIgnoreSerializationMLV6Ver9
        {
            // Never written to XML itself; when no file is open, a true value makes both
            // ShouldSerializeIsSymbolDrawing and ShouldSerializeIsAIDataConvert return false.
            get { return m_bIsIgnoreSerializationMLV6Ver9; }
            set
            {
                if (value != m_bIsIgnoreSerializationMLV6Ver9)
                {
                    m_bIsIgnoreSerializationMLV6Ver9 = value;
                    this.NotifyPropertyChanged("IsIgnoreSerializationMLV6Ver9");
                }
            }
        }

        //==================================================
        // シリアライズ設定
        //==================================================
        /// <summary> シリアライズ設定 ※VisualBinding(CLT3:M2273) 初期テンプレートを開く時</summary>
        public bool ShouldSerializeIsExcelTableConvert()
        {
            //印字設定の場合
            if ((Manager.App.ApplicationType == EnumApplicationType.MLPresetPrint) && (Manager.File.MLPresetPrintMLFile != null))
            {
                // In the preset-print application with a preset file loaded, only that file
                // decides: IsExcelTableConvert is written only if IsFileVersionAtLeast(3,
                // EnumMLFileFormat.MLV6, false) holds for it, so a file failing the check gives
                // false and XmlSerializer omits the element.
                return Manager.File.MLPresetPrintMLFile.IsFileVersionAtLeast(3, EnumMLFileFormat.MLV6, false);
            }
            //メインアプリの場合
            else if (Manager.File.MLFile != null)
            {
                // Every other case, including the preset-print application with no preset file,
                // falls to the main MLFile and the same check. With neither file, the fallback
                // below returns the negated IsIgnoreSerializationMLV6Ver3, because MLFile is null
                // whenever that line is reached.
                return Manager.File.MLFile.IsFileVersionAtLeast(3, EnumMLFileFormat.MLV6, false);
            }

            //ファイルを開いていない場合
            return !IsIgnoreSerializationMLV6Ver3 && Manager.File.MLFile == null;
        }

        /// <summary> シリアライズ設定 ※VisualBinding(CLT3:M2273) 初期テンプレートを開く時</summary>
        public bool ShouldSerializeIsSymbolDrawing()
        {
            //印字設定の場合
            if ((Manager.App.ApplicationType == EnumApplicationType.MLPresetPrint) && (Manager.File.MLPresetPrintMLFile != null))
            {
                // Same decision as ShouldSerializeIsExcelTableConvert but with version argument 9.
                // For example, a preset file that passes the check with 3 but not with 9 writes
                // IsExcelTableConvert yet omits IsSymbolDrawing.
                return Manager.File.MLPresetPrintMLFile.IsFileVersionAtLeast(9, EnumMLFileFormat.MLV6, false);
            }
            //メインアプリの場合
            else if (Manager.File.MLFile != null)
            {
                // Main-file branch with version 9; with no file open, the fallback reads
                // IsIgnoreSerializationMLV6Ver9 instead of the Ver3 flag.
                return Manager.File.MLFile.IsFileVersionAtLeast(9, EnumMLFileFormat.MLV6, false);
            }

            //ファイルを開いていない場合
            return !IsIgnoreSerializationMLV6Ver9 && Manager.File.MLFile == null;
        }

        /// <summary> シリアライズ設定 ※VisualBinding(CLT3:M2273) 初期テンプレートを開く時</summary>
        public bool ShouldSerializeIsAIDataConvert()
        {
            //印字設定の場合
            if ((Manager.App.ApplicationType == EnumApplicationType.MLPresetPrint) && (Manager.File.MLPresetPrintMLFile != null))
            {
                // Same logic as ShouldSerializeIsSymbolDrawing, so for the same application and
                // file state IsAIDataConvert and IsSymbolDrawing are written or omitted together.
                return Manager.File.MLPresetPrintMLFile.IsFileVersionAtLeast(9, EnumMLFileFormat.MLV6, false);
            }
            //メインアプリの場合
            else if (Manager.File.MLFile != null)
            {
                // With no file open, the fallback below again depends only on
                // IsIgnoreSerializationMLV6Ver9.
                return Manager.File.MLFile.IsFileVersionAtLeast(9, EnumMLFileFormat.MLV6, false);
            }

            //ファイルを開いていない場合
            return !IsIgnoreSerializationMLV6Ver9 && Manager.File.MLFile == null;
        }
        #endregion

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ErrorSettings()
        {
        }

        #endregion

        #region ICloneable メンバー

        /// <summary>
        /// Returns a new ErrorSettings with each of the 19 check flags copied through its setter.
        /// IsIgnoreSerializationMLV6Ver3 and IsIgnoreSerializationMLV6Ver9 are not assigned, so the
        /// copy starts with both false.
        /// </summary>
        public override object Clone()
        {
            // The target starts from the field initializers, so its setters notify only for flags
            // that differ from those defaults, for example a false IsTableConvert or a true
            // IsSymbolDrawing.
            return new ErrorSettings()
            {
                IsAddChar = this.IsAddChar,
                IsCheckDigit = this.IsCheckDigit,
                IsConditonJudgment = this.IsConditonJudgment,
                IsExChar = this.IsExChar,
                IsGetDateTimeEdit = this.IsGetDateTimeEdit,
                IsGraphicConvert = this.IsGraphicConvert,
                IsMultiByte = this.IsMultiByte,
                IsNumericalExpression = this.IsNumericalExpression,
                IsOdbcTableConvert = this.IsOdbcTableConvert,
                IsExcelTableConvert = this.IsExcelTableConvert,
                IsOutsidePaper = this.IsOutsidePaper,
                IsPriceCheck = this.IsPriceCheck,
                IsPriceRound = this.IsPriceRound,
                IsPrintPosition = this.IsPrintPosition,
                IsTableConvert = this.IsTableConvert,
                IsTaxEdit = this.IsTaxEdit,
                IsYenCommaEdit = this.IsYenCommaEdit,
                IsSymbolDrawing = this.IsSymbolDrawing,
                IsAIDataConvert = this.IsAIDataConvert,
            };
        }
        #endregion

        /// <summary>
        /// Sets all 19 check flags to false through their setters, so only flags that were true
        /// raise a notification. The two serialization-ignore flags are left as they are.
        /// </summary>
        public void AllDisabled()
        {
            this.IsAddChar = false;
            this.IsCheckDigit = false;
            this.IsConditonJudgment = false;
            this.IsExChar = false;
            this.IsGetDateTimeEdit = false;
            this.IsGraphicConvert = false;
            this.IsMultiByte = false;
            this.IsNumericalExpression = false;
            this.IsOdbcTableConvert = false;
            this.IsExcelTableConvert = false;
            this.IsOutsidePaper = false;
            this.IsPriceCheck = false;
            this.IsPriceRound = false;
            this.IsPrintPosition = false;
            this.IsTableConvert = false;
            this.IsTaxEdit = false;
            this.IsYenCommaEdit = false;
            this.IsSymbolDrawing = false;
            // IsAIDataConvert and IsSymbolDrawing are cleared here too, even though the
            // serialization rules may keep them out of the XML.
            this.IsAIDataConvert = false;
        }
    }
}
