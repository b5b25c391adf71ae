/*
 * Builds the one-line detail text for a variable shown through a one-way WPF binding, choosing
 * what to show from the variable's Type. Convert runs a series of type checks, and because a
 * variable has a single Type, only the matching block assigns the result. Each block gathers
 * display strings of enum settings, shared Valid/Invalid labels and names of referenced variables,
 * then fills a resource format string looked up by a key from Const. Referenced names come from
 * the variable manager's GetVariableName. For RFID, the ML file version decides how the filter
 * value is shown. Exceptions go to the variable manager, and the text built so far is returned.
 */
using System;
using System.Windows.Data;
using System.Globalization;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;
using TELRIVIA.MLV5.MLDesign.Variable;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.Input.Data;
using InputSettings = TELRIVIA.MLV5.Common.Variable.Data.InputSettings;
using ConditionSettings = TELRIVIA.MLV5.Common.Variable.Data.ConditionSettings;


namespace TELRIVIA.MLV5.MLDesign.Variable.Converters
{
    using Manager = TELRIVIA.MLV5.MLDesign.Manager;
    /// <summary>
    ///     値変換のコンバータクラス(変数の詳細用)
    /// </summary>
    public class VariableDetailTextConverter : IValueConverter
    {
        // --------------------------------------------------------------------------------
        // 定数
        // --------------------------------------------------------------------------------

        /// <summary>
        ///     定数
        /// </summary>
        class Const
        {
            /// <summary>
            ///     リソースキー
            /// </summary>
            public struct ResourceKeys
            {
                /// <summary>
                ///     変数の詳細
                /// </summary>
                public struct VariableDetail
                {
                    /// <summary>
                    /// Resource keys for MyManager.GetString. Valid and Invalid are the shared
                    /// on/off labels used by the Graphic input, Join and Sequence branches.
                    /// </summary>
                    public const string Valid = "VariableDetail.Valid";
                    public const string Invalid = "VariableDetail.Invalid";
                    /// <summary>
                    /// Input is the label for date/time variables whose value is entered. It is not
                    /// used for Input-type variables.
                    /// </summary>
                    public const string Input = "VariableDetail.Input";
                    public const string InputCharFormat = "VariableDetail.InputCharFormat";
                    public const string InputGraphicFormat = "VariableDetail.InputGraphicFormat";
                    public const string InputHexFormat = "VariableDetail.InputHexFormat";
                    public const string FixFormat = "VariableDetail.FixFormat";
                    public const string CopyFormat = "VariableDetail.CopyFormat";
                    public const string JoinFormat = "VariableDetail.JoinFormat";
                    public const string SequenceFormat = "VariableDetail.SequenceFormat";
                    public const string DateTimeReferenceFormat = "VariableDetail.DateTimeReferenceFormat";
                    public const string DateTimeFormat = "VariableDetail.DateTimeFormat";
                    public const string ExpressionFormat = "VariableDetail.ExpressionFormat";
                    public const string CheckDigitFormat = "VariableDetail.CheckDigitFormat";
                    public const string PriceCheckCodeFormat = "VariableDetail.PriceCheckCodeFormat";
                    public const string PriceRoundFormat = "VariableDetail.PriceRoundFormat";
                    public const string ConditionFormat = "VariableDetail.ConditionFormat";
                    /// <summary>
                    /// ConditionValueFormat is appended after the ConditionFormat text rather than
                    /// replacing it.
                    /// </summary>
                    public const string ConditionValueFormat = "VariableDetail.ConditionValueFormat";
                    public const string SymbolFormat = "VariableDetail.SymbolFormat";
                    public const string SystemFormat = "VariableDetail.SystemFormat";
                    public const string FixStringFormat = "VariableDetail.FixStringFormat";
                    public const string CharacterFormat = "VariableDetail.CharacterFormat";
                    public const string AIFormat = "VariableDetail.AIFormat";
                    public const string RFIDSGTINFormat = "VariableDetail.RFIDSGTINFormat";
                    public const string RFIDSSCCFormat = "VariableDetail.RFIDSSCCFormat";
                    public const string RFIDGRAIFormat = "VariableDetail.RFIDGRAIFormat";
                    public const string RFIDGIAIFormat = "VariableDetail.RFIDGIAIFormat";
                    /// <summary>
                    /// Each AddTargetVariable variant takes the same arguments as its plain
                    /// counterpart, plus the filter target variable's name as the last argument.
                    /// They are chosen only for newer files whose RFID filter value is Variable.
                    /// </summary>
                    public const string RFIDSGTINAddTargetVariableFormat = "VariableDetail.RFIDSGTINAddTargetVariableFormat";
                    public const string RFIDSSCCAddTargetVariableFormat = "VariableDetail.RFIDSSCCAddTargetVariableFormat";
                    public const string RFIDGRAIAddTargetVariableFormat = "VariableDetail.RFIDGRAIAddTargetVariableFormat";
                    public const string RFIDGIAIAddTargetVariableFormat = "VariableDetail.RFIDGIAIAddTargetVariableFormat";
                }
            }
        }

        // --------------------------------------------------------------------------------
        // プロパティ
        // --------------------------------------------------------------------------------

        /// <summary>
        ///     変数のマネージャー クラス
        /// </summary>
        Variable.Manager MyManager
        {
            get
            {
                // Shortcut to the variable manager, Manager.Variable. It is used for resource
                // strings, variable-name lookups and exception handling throughout Convert.
                return Manager.Variable;
            }
        }

        // --------------------------------------------------------------------------------
        // 公開関数
        // --------------------------------------------------------------------------------

        /// <summary>
        ///     値を変換する
        /// </summary>
        /// <param name="value">値</param>
        /// <param name="targetType">変換後の型</param>
        /// <param name="parameter">パラメータ</param>
        /// <param name="culture">言語カルチャー</param>
        /// <returns>変換された値</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // 結果
            string sResult = string.Empty;

            // sResult stays empty in three cases: for values that are not VariableItem (null
            // included), for types with no branch below, and for sub-types that a branch's switch
            // does not handle.
            try
            {
                // 変数
                if (value is VariableItem)
                {
                    // 表示する文字列を取得する
                    VariableItem oVariable = value as VariableItem;

                    // 入力
                    if (oVariable.Type == EnumVariableType.Input)
                    {
                        InputSettings oInputSettings = oVariable.InputSettings;
                        // The input type's display string is computed once, before the switch, and
                        // is the first argument of every input format.
                        string strInputType = oInputSettings.InputType.GetEnumDisplayString();

                        // 入力の種類を確認する
                        switch (oInputSettings.InputType)
                        {
                            case EnumVariableInputType.Char:
                                // 文字
                                sResult = string.Format(MyManager.GetString(Const.ResourceKeys.VariableDetail.InputCharFormat), strInputType);
                                break;

                            case EnumVariableInputType.Graphic:
                                // 図形
                                {
                                    string strFormat = oInputSettings.GraphicType.GetEnumDisplayString();

                                    string strTableConvertSettingString = string.Empty;
                                    // Table conversion is read from the variable's EditParameter,
                                    // not from its InputSettings.
                                    if (oVariable.EditParameter.TableConvertSettings.IsEnabled == true)
                                    {
                                        // 有効
                                        strTableConvertSettingString = MyManager.GetString(Const.ResourceKeys.VariableDetail.Valid);
                                    }
                                    else
                                    {
                                        // 無効
                                        strTableConvertSettingString = MyManager.GetString(Const.ResourceKeys.VariableDetail.Invalid);
                                    }

                                    // Arguments in order: the input type, the graphic type's
                                    // display string, then the Valid/Invalid label for table
                                    // conversion.
                                    sResult = string.Format(MyManager.GetString(Const.ResourceKeys.VariableDetail.InputGraphicFormat), strInputType, strFormat, strTableConvertSettingString);
                                }
                                break;

                            case EnumVariableInputType.Hex:
                                // 16進数
                                sResult = string.Format(MyManager.GetString(Const.ResourceKeys.VariableDetail.InputHexFormat), strInputType);
                                // Input types other than Char, Graphic and Hex match no case and
                                // leave the result empty.
                                break;
                        }
                    }

                    // 固定
                    if (oVariable.Type == EnumVariableType.Fix)
                    {
                        // Fixed-string variables show only the data. Other fixed variables show
                        // the data type's display string first, then the data. In both cases
                        // FixedData is passed through TrimNewLine before formatting.
                        FixSettings oFixSettings = oVariable.FixSettings;

                        // 固定の種類を確認する
                        if (oFixSettings.IsFixString == true)
                        {
                            sResult = string.Format(MyManager.GetString(Const.ResourceKeys.VariableDetail.FixStringFormat), oFixSettings.FixedData.TrimNewLine());
                        }
                        else
                        {
                            string strFormat = oFixSettings.DataType.GetEnumDisplayString();

                            sResult = string.Format(MyManager.GetString(Const.ResourceKeys.VariableDetail.FixFormat), strFormat, oFixSettings.FixedData.TrimNewLine());
                        }
                    }

                    // コピー
                    if (oVariable.Type == EnumVariableType.Copy)
                    {
                        CopySettings oCopySettings = oVariable.CopySettings;
                        string strTiming = oCopySettings.Timing.GetEnumDisplayString();
                        string strName;
                        // The return value of GetVariableName is ignored. strName holds whatever
                        // the call sets through its out parameter, and it fills the second
                        // placeholder after the timing text.
                        this.MyManager.GetVariableName(oCopySettings.CopyVariable, out strName);

                        // The start and end positions are shown as plain integers through
                        // ToString.
                        sResult = string.Format(MyManager.GetString(Const.ResourceKeys.VariableDetail.CopyFormat), strTiming, strName, oCopySettings.StartPos.ToString(), oCopySettings.EndPos.ToString());
                    }

                    // 結合
                    if (oVariable.Type == EnumVariableType.Join)
                    {
                        // Join begins an else-if chain that runs through Sequence, DateTime and
                        // Calculate. The separate ifs before and after this chain still lead to a
                        // single branch, because Type holds one value.
                        JoinSettings oJoinSettings = oVariable.JoinSettings;

                        string strRemoveCharacterSettingString = string.Empty;
                        if (oJoinSettings.RemoveCharacterSettings.IsEnabled == true)
                        {
                            // 有効
                            strRemoveCharacterSettingString = MyManager.GetString(Const.ResourceKeys.VariableDetail.Valid);
                        }
                        else
                        {
                            // 無効
                            strRemoveCharacterSettingString = MyManager.GetString(Const.ResourceKeys.VariableDetail.Invalid);
                        }

                        string strAlignmentJoinSettingString = string.Empty;
                        if (oJoinSettings.AlignmentJoinSettings.IsEnabled == true)
                        {
                            // 有効
                            strAlignmentJoinSettingString = MyManager.GetString(Const.ResourceKeys.VariableDetail.Valid);
                        }
                        else
                        {
                            // 無効
                            strAlignmentJoinSettingString = MyManager.GetString(Const.ResourceKeys.VariableDetail.Invalid);
                        }

                        string strCrossCheckSettingString = string.Empty;
                        if (oJoinSettings.CrossCheckSettings.IsEnabled == true)
                        {
                            // 有効
                            strCrossCheckSettingString = MyManager.GetString(Const.ResourceKeys.VariableDetail.Valid);
                        }
                        else
                        {
                            // 無効
                            strCrossCheckSettingString = MyManager.GetString(Const.ResourceKeys.VariableDetail.Invalid);
                        }

                        // The three labels are, in order: character removal, alignment join and
                        // cross check, matching placeholders {0} to {2} of JoinFormat.
                        sResult = string.Format(MyManager.GetString(Const.ResourceKeys.VariableDetail.JoinFormat), strRemoveCharacterSettingString, strAlignmentJoinSettingString, strCrossCheckSettingString);
                    }

                    // シーケンス
                    else if (oVariable.Type == EnumVariableType.Sequence)
                    {
                        SequenceSettings oSequenceSettings = oVariable.SequenceSettings;

                        // The sequence type's display string comes first, and IsInput follows as
                        // the Valid/Invalid label.
                        string strSequenceType = oSequenceSettings.SequenceType.GetEnumDisplayString();

                        string strInput;
                        if (oSequenceSettings.IsInput == true)
                        {
                            // 有効
                            strInput = MyManager.GetString(Const.ResourceKeys.VariableDetail.Valid);
                        }
                        else
                        {
                            // 無効
                            strInput = MyManager.GetString(Const.ResourceKeys.VariableDetail.Invalid);
                        }

                        sResult = string.Format(MyManager.GetString(Const.ResourceKeys.VariableDetail.SequenceFormat), strSequenceType, strInput);
                    }

                    // 日時時刻
                    else if (oVariable.Type == EnumVariableType.DateTime)
                    {
                        DateTimeSettings oDateTimeSettings = oVariable.DateTimeSettings;

                        string strDateTimeType;
                        // The order of checks matters. An input date/time shows the Input label
                        // even if its type is Variable. A Variable type whose referenced variable
                        // is not valid falls through to the plain type display string.
                        if (oDateTimeSettings.IsInput == true)
                        {
                            // 入力
                            strDateTimeType = MyManager.GetString(Const.ResourceKeys.VariableDetail.Input);
                        }
                        else if (oDateTimeSettings.DateTimeType == EnumDateTimeType.Variable && oDateTimeSettings.ReferencedVariable.IsValid == true)
                        {
                            // 参照
                            string strReferencedName;
                            this.MyManager.GetVariableName(oDateTimeSettings.ReferencedVariable, out strReferencedName);
                            // The referenced name is passed as an argument to the GetString
                            // overload, and the resulting reference text becomes the first
                            // argument of DateTimeFormat.
                            strDateTimeType = MyManager.GetString(Const.ResourceKeys.VariableDetail.DateTimeReferenceFormat, strReferencedName);
                        }
                        else
                        {
                            // システム
                            strDateTimeType = oDateTimeSettings.DateTimeType.GetEnumDisplayString();
                        }

                        // The second argument is the format text stored in
                        // DateTimeFormatSettings.Format, shown as is.
                        sResult = string.Format(MyManager.GetString(Const.ResourceKeys.VariableDetail.DateTimeFormat), strDateTimeType, oVariable.DateTimeSettings.DateTimeFormatSettings.Format);
                    }

                    // 計算
                    else if (oVariable.Type == EnumVariableType.Calculate)
                    {
                        CalculateSettings oCalculateSettings = oVariable.CalculateSettings;

                        // The calculate type's display string is the first argument of every
                        // calculate format.
                        string strCalculateType = oCalculateSettings.CalculateType.GetEnumDisplayString();

                        // These defaults remain when the matching sub-settings are null. For
                        // example, a PriceRound variable with no PriceRoundSettings shows its type
                        // display string, an empty name, "0" and "0".
                        string strVariableName = string.Empty;
                        int nVariableStartPos = 0;
                        int nVariableEndPos = 0;
                        switch (oCalculateSettings.CalculateType)
                        {
                            // Each case null-checks only its own settings object. Calculate types
                            // without a case here leave the result empty.
                            case EnumCalculateType.Expression:
                                string strExpression = string.Empty;
                                if (oCalculateSettings.ExpressionSettings != null)
                                {
                                    strExpression = oCalculateSettings.ExpressionSettings.Expression;
                                }
                                sResult = string.Format(MyManager.GetString(Const.ResourceKeys.VariableDetail.ExpressionFormat), strCalculateType, strExpression);
                                break;
                            case EnumCalculateType.CheckDigit:
                                // A missing CheckDigitSettings leaves the check digit type text
                                // empty rather than skipping the line.
                                string strCheckDigitType = string.Empty;
                                if (oCalculateSettings.CheckDigitSettings != null)
                                {
                                    strCheckDigitType = oCalculateSettings.CheckDigitSettings.CheckDigitType.GetEnumDisplayString();
                                }
                                sResult = string.Format(MyManager.GetString(Const.ResourceKeys.VariableDetail.CheckDigitFormat), strCalculateType, strCheckDigitType);
                                break;
                            case EnumCalculateType.PriceCheckCode:
                                if (oCalculateSettings.PriceCheckCodeSettings != null)
                                {
                                    // Both price cases share one argument order: calculate type,
                                    // variable name, start position, end position.
                                    this.MyManager.GetVariableName(oCalculateSettings.PriceCheckCodeSettings.VariableNumber, out strVariableName);
                                    nVariableStartPos = oCalculateSettings.PriceCheckCodeSettings.StartPos;
                                    nVariableEndPos = oCalculateSettings.PriceCheckCodeSettings.EndPos;
                                }
                                sResult = string.Format(MyManager.GetString(Const.ResourceKeys.VariableDetail.PriceCheckCodeFormat), 
                                    strCalculateType, strVariableName, nVariableStartPos.ToString(), nVariableEndPos.ToString());
                                break;
                            case EnumCalculateType.PriceRound:
                                if (oCalculateSettings.PriceRoundSettings != null)
                                {
                                    this.MyManager.GetVariableName(oCalculateSettings.PriceRoundSettings.VariableNumber, out strVariableName);
                                    nVariableStartPos = oCalculateSettings.PriceRoundSettings.StartPos;
                                    nVariableEndPos = oCalculateSettings.PriceRoundSettings.EndPos;
                                }
                                sResult = string.Format(MyManager.GetString(Const.ResourceKeys.VariableDetail.PriceRoundFormat), 
                                    strCalculateType, strVariableName, nVariableStartPos.ToString(), nVariableEndPos.ToString());
                                break;
                        }
                    }

                    // 条件
                    if (oVariable.Type == EnumVariableType.Condition)
                    {
                        ConditionSettings oConditionSettings = oVariable.ConditionSettings;
                        // The condition expression is always shown. The value part below is
                        // appended only when IsValue is true.
                        sResult = string.Format(MyManager.GetString(Const.ResourceKeys.VariableDetail.ConditionFormat), oConditionSettings.Condition.Expression);

                        // 値
                        if (oConditionSettings.IsValue == true)
                        {
                            // TRUE条件
                            string strValueTypeOfTrue = oConditionSettings.ValueTypeOfTrue.GetEnumDisplayString();

                            string strValueOfTrue = string.Empty;
                            // For each of the true and false outcomes, a Fixed value type shows
                            // the stored text; any other value type shows the referenced
                            // variable's name.
                            if (oConditionSettings.ValueTypeOfTrue == EnumConditionValueType.Fixed)
                            {
                                strValueOfTrue = oConditionSettings.FixedValueOfTrue;
                            }
                            else
                            {
                                this.MyManager.GetVariableName(oConditionSettings.VariableOfTrue, out strValueOfTrue);
                            }

                            // FALSE条件
                            string strValueTypeOfFalse = oConditionSettings.ValueTypeOfFalse.GetEnumDisplayString();

                            string strValueOfFalse = string.Empty;
                            if (oConditionSettings.ValueTypeOfFalse == EnumConditionValueType.Fixed)
                            {
                                strValueOfFalse = oConditionSettings.FixedValueOfFalse;
                            }
                            else
                            {
                                this.MyManager.GetVariableName(oConditionSettings.VariableOfFalse, out strValueOfFalse);
                            }

                            // Argument order: true type, true value, false type, false value. If
                            // an exception occurs after the first Format, the catch leaves sResult
                            // holding only the expression part, and that is what is returned.
                            sResult += string.Format(MyManager.GetString(Const.ResourceKeys.VariableDetail.ConditionValueFormat), strValueTypeOfTrue, strValueOfTrue, strValueTypeOfFalse, strValueOfFalse);
                        }
                    }

                    // 記号
                    if (oVariable.Type == EnumVariableType.Symbol)
                    {
                        SymbolSettings oSymbolSettings = oVariable.SymbolSettings;

                        string strSymbolType = oSymbolSettings.SymbolType.GetEnumDisplayString();

                        // Only AI symbols fill the second argument. RSS and all other symbol types
                        // keep it empty, so SymbolFormat then shows just the type.
                        string strAI = string.Empty;
                        switch (oSymbolSettings.SymbolType)
                        {
                            case EnumSymbolType.AI:
                                if (oVariable.SymbolSettings.AIParameter != null)
                                {
                                    // The configuration name is looked up in the common AI
                                    // template list first, and in the EanUcc list only when that
                                    // returns null. If neither finds it, or AIParameter is null,
                                    // the AI text stays empty.
                                    Common.App.Data.AITemplateInfo oResult =
                                                    Manager.App.CommonSettings.AITemplateInfos.GetAITemplateInfo(oSymbolSettings.AIParameter.ConfigurationName);
                                    if (oResult == null)
                                    {
                                        oResult =
                                            Manager.App.EanUccSetting.AITemplateInfos.GetAITemplateInfo(oSymbolSettings.AIParameter.ConfigurationName);
                                    }
                                    if (oResult != null)
                                    {
                                        strAI = oResult.DisplayName;
                                    }
                                }
                                break;
                            case EnumSymbolType.RSS:
                                break;
                            default:
                                break;
                        }

                        sResult = string.Format(MyManager.GetString(Const.ResourceKeys.VariableDetail.SymbolFormat), strSymbolType, strAI);
                    }

                    // システム
                    if (oVariable.Type == EnumVariableType.System)
                    {
                        SystemSettings oSystemSettings = oVariable.SystemSettings;

                        string strSystemType = oSystemSettings.SystemType.GetEnumDisplayString();

                        // System variables show only the system type's display string.
                        sResult = string.Format(MyManager.GetString(Const.ResourceKeys.VariableDetail.SystemFormat), strSystemType);
                    }

                    // 文字
                    if (oVariable.Type == EnumVariableType.Character)
                    {
                        CharacterSettings oCharacterSettings = oVariable.CharacterSettings;
                        // 文字の種類
                        string strCharacterType = oCharacterSettings.CharacterType.GetEnumDisplayString();

                        string strSettingChar = string.Empty;
                        // Only Ascii, Code128 and Symbol fill in the character. Code128
                        // shows its number rather than a glyph.
                        switch (oCharacterSettings.CharacterType)
                        {
                            case EnumCharacterType.Ascii:
                                strSettingChar = oCharacterSettings.CharacterAscii.Char;
                                break;
                            case EnumCharacterType.Code128:
                                strSettingChar = oCharacterSettings.CharacterCode128.Number.ToString();
                                break;
                            case EnumCharacterType.Symbol:
                                strSettingChar = oCharacterSettings.CharacterSymbol.Char;
                                break;
                        }
                        // Character types not handled by the switch show the type's display string
                        // with an empty character.
                        sResult = string.Format(MyManager.GetString(Const.ResourceKeys.VariableDetail.CharacterFormat), strCharacterType, strSettingChar);
                    }

                    // AI
                    if (oVariable.Type == EnumVariableType.AI)
                    {
                        var oAISettings = oVariable.AISettingInfo;

                        // AI-type variables show only the AI number from AISettingInfo.
                        sResult = string.Format(MyManager.GetString(Const.ResourceKeys.VariableDetail.AIFormat), oAISettings.AINumber);
                    }

                    // RFID
                    if (oVariable.Type == EnumVariableType.RFID)
                    {
                        var oRfidSettings = oVariable.RfidSettings;
                        // Shared RFID values: the configuration's display string, and the GS1
                        // company prefix digit formatted with ToString.
                        string strTypeDisplayName = oRfidSettings.RFIDConfiguration.GetEnumDisplayString();
                        string strFilterDisplayName = string.Empty;
                        string strGS1CompanyPrefixDigitName = oRfidSettings.GS1CompanyPrefixDigit.ToString();
                        string strVariableName = string.Empty;
                        // Set only when the filter value is Variable on newer files. It selects
                        // the AddTargetVariable formats and makes strVariableName the last
                        // argument.
                        bool bIsAddTargetVariableText = false;

                        // フィルタ値
                        if (Manager.File.IsMLFileVersionAtLeast(3, EnumMLFileFormat.MLV6) == true)
                        {
                            if (oRfidSettings.RFIDFilterValue == EnumRFIDFilterValue.Variable)
                            {
                                this.MyManager.GetVariableName(oRfidSettings.VariableNumberFilterTargetVariable, out strVariableName);
                                bIsAddTargetVariableText = true;
                            }

                            strFilterDisplayName = oRfidSettings.RFIDFilterValue.GetEnumDisplayString();
                        }
                        else
                        {
                            this.MyManager.GetVariableName(oRfidSettings.VariableNumberFilterValue, out strFilterDisplayName);
                        }

                        // 構成IDごとの変数番号 
                        switch (oRfidSettings.RFIDConfiguration)
                        {
                            // SGTIN is the only configuration with two variable names, GTIN and
                            // SN. Both come before the prefix digit and filter text in either
                            // format.
                            case EnumRFIDConfiguration.SGTIN:
                                string strGTINVariableName;
                                string strSNVariableName;
                                this.MyManager.GetVariableName(oRfidSettings.SGTINSettings.VariableNumberGTIN, out strGTINVariableName);
                                this.MyManager.GetVariableName(oRfidSettings.SGTINSettings.VariableNumberSN, out strSNVariableName);
                                if (bIsAddTargetVariableText == false)
                                {
                                    sResult = string.Format(MyManager.GetString(Const.ResourceKeys.VariableDetail.RFIDSGTINFormat), strTypeDisplayName, strGTINVariableName, strSNVariableName, strGS1CompanyPrefixDigitName, strFilterDisplayName);
                                }
                                else
                                {
                                    sResult = string.Format(MyManager.GetString(Const.ResourceKeys.VariableDetail.RFIDSGTINAddTargetVariableFormat), strTypeDisplayName, strGTINVariableName, strSNVariableName, strGS1CompanyPrefixDigitName, strFilterDisplayName, strVariableName);
                                }
                                break;
                            // SSCC, GRAI and GIAI follow one pattern: type, their single
                            // variable's name, prefix digit, filter text, and the target name last
                            // in the AddTargetVariable format.
                            case EnumRFIDConfiguration.SSCC:
                                string strSSCCVariableName;
                                this.MyManager.GetVariableName(oRfidSettings.SSCCSettings.VariableNumber, out strSSCCVariableName);
                                if (bIsAddTargetVariableText == false)
                                {
                                    sResult = string.Format(MyManager.GetString(Const.ResourceKeys.VariableDetail.RFIDSSCCFormat), strTypeDisplayName, strSSCCVariableName, strGS1CompanyPrefixDigitName, strFilterDisplayName);
                                }
                                else
                                {
                                    sResult = string.Format(MyManager.GetString(Const.ResourceKeys.VariableDetail.RFIDSSCCAddTargetVariableFormat), strTypeDisplayName, strSSCCVariableName, strGS1CompanyPrefixDigitName, strFilterDisplayName, strVariableName);
                                }
                                break;
                            case EnumRFIDConfiguration.GRAI:
                                string strGRAIVariableName;
                                this.MyManager.GetVariableName(oRfidSettings.GRAISettings.VariableNumber, out strGRAIVariableName);
                                if (bIsAddTargetVariableText == false)
                                {
                                    sResult = string.Format(MyManager.GetString(Const.ResourceKeys.VariableDetail.RFIDGRAIFormat), strTypeDisplayName, strGRAIVariableName, strGS1CompanyPrefixDigitName, strFilterDisplayName);
                                }
                                else
                                {
                                    sResult = string.Format(MyManager.GetString(Const.ResourceKeys.VariableDetail.RFIDGRAIAddTargetVariableFormat), strTypeDisplayName, strGRAIVariableName, strGS1CompanyPrefixDigitName, strFilterDisplayName, strVariableName);
                                }
                                break;
                            case EnumRFIDConfiguration.GIAI:
                                string strGIAIVariableName;
                                this.MyManager.GetVariableName(oRfidSettings.GIAISettings.VariableNumber, out strGIAIVariableName);
                                if (bIsAddTargetVariableText == false)
                                {
                                    sResult = string.Format(MyManager.GetString(Const.ResourceKeys.VariableDetail.RFIDGIAIFormat), strTypeDisplayName, strGIAIVariableName, strGS1CompanyPrefixDigitName, strFilterDisplayName);
                                }
                                else
                                {
                                    sResult = string.Format(MyManager.GetString(Const.ResourceKeys.VariableDetail.RFIDGIAIAddTargetVariableFormat), strTypeDisplayName, strGIAIVariableName, strGS1CompanyPrefixDigitName, strFilterDisplayName, strVariableName);
                                }
                                // Configurations outside these four leave the result empty.
                                break;
                        }
                    }
                }
            }
            catch (Exception oException)
            {
                // Unlike the pass-time converter, the text built so far is still returned after an
                // exception. Most branches assign sResult only at their final Format, so this is
                // usually empty; the Condition case is the exception.
                this.MyManager.HandleException(oException, false);
            }

            return sResult;
        }

        /// <summary>
        ///     逆変換を実行する
        /// </summary>
        /// <returns>逆変換後の値</returns>
        public object ConvertBack(
            object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Converting display text back to a variable is not supported; null is returned for
            // any input.
            return null;
        }
    }
}
