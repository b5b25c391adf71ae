using System;
using System.Linq;
using System.Xml.Serialization;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Common.Print;

namespace TELRIVIA.MLV5.Common.Variable.Data
{
    /// <summary>
    /// 変数情報
    /// One variable of a layout or of the global library: its number, name, type and length, the
    /// settings block of its type (input, fixed value, copy, join, sequence, date-time, calculation,
    /// condition, symbol, system, character, AI, RFID) and the edit parameters applied to its value
    /// before printing. A layout file stores it as an item of MLFile.Variables; the settings blocks
    /// that do not belong to the type are null and are left out of the file.
    /// </summary>
    [Serializable]
    public class VariableItem : MLDataBase
    {
        #region Fields
        /// <summary>
        /// Number and EditParameter start non-null. The settings blocks stay null until the type
        /// needs one.
        /// </summary>
        private VariableNumber m_oNumber = new VariableNumber();
        private string m_sName = string.Empty;
        private EnumVariableType m_eType;
        private int m_nLength;
        private VariableNumber m_oOriginalVariableNumber;
        private EditParameter m_oEditParameter = new EditParameter();

        /// <summary>
        /// Only the block that matches Type is expected to be set; the typed constructor creates
        /// just that one.
        /// </summary>
        private InputSettings m_oInputSettings;
        private FixSettings m_oFixSettings;
        private CopySettings m_oCopySettings;
        private JoinSettings m_oJoinSettings;
        private SequenceSettings m_oSequenceSettings;
        private DateTimeSettings m_oDateTimeSettings;
        private CalculateSettings m_oCalculateSettings;
        private ConditionSettings m_oConditionSettings;
        private SymbolSettings m_oSymbolSettings;
        private SystemSettings m_oSystemSettings;
        private CharacterSettings m_oCharacterSettings;
        private AISettingInfo m_oAISettingInfo;
        private RfidSettings m_oRfidSettings;

        // Working state, never written to the file.
        private bool m_bIsNewChild;
        private bool m_bIsExpanded;
        private VariableItem m_oParentVariable;
        private string m_sInputObjectID = string.Empty;
        private EnumMLFileFormat m_eMLFileFormat;
        private int m_nMLFileVersion;
        private int m_nAddLength;
        private bool m_bIsIgnoreSerializationMLV6Ver1;
        /// <summary>
        /// Not written by binary serialization. It has no public property either, so XmlSerializer
        /// never writes it.
        /// </summary>
        [NonSerialized]
        private AIEdit m_oAIEdit;
        /// <summary>The judge row picked for the record being printed (judge sequences only).</summary>
        private JudgeValue m_oCurrentJudgeValue;
        #endregion

        #region Constructor
        /// <summary>
        /// Creates an empty variable; the XML reader fills it, so no settings block is created here.
        /// </summary>
        public VariableItem()
        {
        }

        /// <summary>
        /// Creates a variable of the given type with a fresh settings block for that type.
        /// </summary>
        /// <param name="eType">変数種別</param>
        public VariableItem(EnumVariableType eType)
        {
            // Set through the field, so no PropertyChanged is raised during construction.
            this.m_eType = eType;
            // A type without a case here gets no settings block at all.
            switch (eType)
            {
                case EnumVariableType.Input: this.m_oInputSettings = new InputSettings(); break;
                case EnumVariableType.Fix: this.m_oFixSettings = new FixSettings(); break;
                case EnumVariableType.Copy: this.m_oCopySettings = new CopySettings(); break;
                case EnumVariableType.Join: this.m_oJoinSettings = new JoinSettings(); break;
                case EnumVariableType.Sequence: this.m_oSequenceSettings = new SequenceSettings(); break;
                case EnumVariableType.DateTime: this.m_oDateTimeSettings = new DateTimeSettings(); break;
                case EnumVariableType.Calculate: this.m_oCalculateSettings = new CalculateSettings(); break;
                case EnumVariableType.Condition: this.m_oConditionSettings = new ConditionSettings(); break;
                case EnumVariableType.Symbol: this.m_oSymbolSettings = new SymbolSettings(); break;
                case EnumVariableType.System: this.m_oSystemSettings = new SystemSettings(); break;
                case EnumVariableType.Character: this.m_oCharacterSettings = new CharacterSettings(); break;
                case EnumVariableType.AI: this.m_oAISettingInfo = new AISettingInfo(); break;
                case EnumVariableType.RFID: this.m_oRfidSettings = new RfidSettings(); break;
            }
        }
        #endregion

        #region Properties (file)
        /// <summary>変数番号 (親番号と子番号)</summary>
        public VariableNumber Number
        {
            get { return this.m_oNumber; }
            set
            {
                // Notifies only when != finds a difference, so assigning the same object again is
                // silent.
                if (value != this.m_oNumber)
                {
                    this.m_oNumber = value;
                    this.NotifyPropertyChanged("Number");
                }
            }
        }

        /// <summary>変数名</summary>
        public string Name
        {
            get { return this.m_sName; }
            set
            {
                if (value != this.m_sName)
                {
                    this.m_sName = value;
                    this.NotifyPropertyChanged("Name");
                }
            }
        }

        /// <summary>変数種別</summary>
        public EnumVariableType Type
        {
            get { return this.m_eType; }
            set
            {
                // Changing Type neither creates nor clears settings blocks; the caller must set
                // the block that matches.
                if (value != this.m_eType)
                {
                    this.m_eType = value;
                    this.NotifyPropertyChanged("Type");
                }
            }
        }

        /// <summary>桁数 (バイト数)</summary>
        public int Length
        {
            get { return this.m_nLength; }
            set
            {
                // Counted in bytes. For hex input the typed length is twice this (see
                // InputLength).
                if (value != this.m_nLength)
                {
                    this.m_nLength = value;
                    this.NotifyPropertyChanged("Length");
                }
            }
        }

        /// <summary>
        /// 参照元変数番号: the variable a child was copied from (null when none).
        /// </summary>
        [XmlElement(IsNullable = false)]
        public VariableNumber OriginalVariableNumber
        {
            // With IsNullable = false a null value is left out of the XML instead of being written
            // as nil.
            get { return this.m_oOriginalVariableNumber; }
            set
            {
                if (value != this.m_oOriginalVariableNumber)
                {
                    this.m_oOriginalVariableNumber = value;
                    this.NotifyPropertyChanged("OriginalVariableNumber");
                }
            }
        }

        /// <summary>編集パラメータ</summary>
        public EditParameter EditParameter
        {
            get { return this.m_oEditParameter; }
            set
            {
                if (value != this.m_oEditParameter)
                {
                    this.m_oEditParameter = value;
                    this.NotifyPropertyChanged("EditParameter");
                }
            }
        }

        /// <summary>入力設定</summary>
        public InputSettings InputSettings
        {
            get { return this.m_oInputSettings; }
            set
            {
                if (value != this.m_oInputSettings)
                {
                    this.m_oInputSettings = value;
                    this.NotifyPropertyChanged("InputSettings");
                }
            }
        }

        /// <summary>固定値設定</summary>
        public FixSettings FixSettings
        {
            get { return this.m_oFixSettings; }
            set
            {
                if (value != this.m_oFixSettings)
                {
                    this.m_oFixSettings = value;
                    this.NotifyPropertyChanged("FixSettings");
                }
            }
        }

        /// <summary>置換(コピー)設定</summary>
        public CopySettings CopySettings
        {
            get { return this.m_oCopySettings; }
            set
            {
                if (value != this.m_oCopySettings)
                {
                    this.m_oCopySettings = value;
                    this.NotifyPropertyChanged("CopySettings");
                }
            }
        }

        /// <summary>結合設定</summary>
        public JoinSettings JoinSettings
        {
            get { return this.m_oJoinSettings; }
            set
            {
                if (value != this.m_oJoinSettings)
                {
                    this.m_oJoinSettings = value;
                    this.NotifyPropertyChanged("JoinSettings");
                }
            }
        }

        /// <summary>シーケンス設定</summary>
        public SequenceSettings SequenceSettings
        {
            get { return this.m_oSequenceSettings; }
            set
            {
                if (value != this.m_oSequenceSettings)
                {
                    this.m_oSequenceSettings = value;
                    this.NotifyPropertyChanged("SequenceSettings");
                }
            }
        }

        /// <summary>日時設定</summary>
        public DateTimeSettings DateTimeSettings
        {
            get { return this.m_oDateTimeSettings; }
            set
            {
                if (value != this.m_oDateTimeSettings)
                {
                    this.m_oDateTimeSettings = value;
                    this.NotifyPropertyChanged("DateTimeSettings");
                }
            }
        }

        /// <summary>計算設定</summary>
        public CalculateSettings CalculateSettings
        {
            get { return this.m_oCalculateSettings; }
            set
            {
                if (value != this.m_oCalculateSettings)
                {
                    this.m_oCalculateSettings = value;
                    this.NotifyPropertyChanged("CalculateSettings");
                }
            }
        }

        /// <summary>条件設定</summary>
        public ConditionSettings ConditionSettings
        {
            get { return this.m_oConditionSettings; }
            set
            {
                if (value != this.m_oConditionSettings)
                {
                    this.m_oConditionSettings = value;
                    this.NotifyPropertyChanged("ConditionSettings");
                }
            }
        }

        /// <summary>シンボル設定</summary>
        public SymbolSettings SymbolSettings
        {
            get { return this.m_oSymbolSettings; }
            set
            {
                if (value != this.m_oSymbolSettings)
                {
                    this.m_oSymbolSettings = value;
                    this.NotifyPropertyChanged("SymbolSettings");
                }
            }
        }

        /// <summary>システム設定</summary>
        public SystemSettings SystemSettings
        {
            get { return this.m_oSystemSettings; }
            set
            {
                if (value != this.m_oSystemSettings)
                {
                    this.m_oSystemSettings = value;
                    this.NotifyPropertyChanged("SystemSettings");
                }
            }
        }

        /// <summary>拡張文字列設定</summary>
        public CharacterSettings CharacterSettings
        {
            get { return this.m_oCharacterSettings; }
            set
            {
                if (value != this.m_oCharacterSettings)
                {
                    this.m_oCharacterSettings = value;
                    this.NotifyPropertyChanged("CharacterSettings");
                }
            }
        }

        /// <summary>アプリケーション識別子</summary>
        public AISettingInfo AISettingInfo
        {
            get { return this.m_oAISettingInfo; }
            set
            {
                if (value != this.m_oAISettingInfo)
                {
                    this.m_oAISettingInfo = value;
                    this.NotifyPropertyChanged("AISettingInfo");
                }
            }
        }

        /// <summary>RFID設定</summary>
        public RfidSettings RfidSettings
        {
            get { return this.m_oRfidSettings; }
            set
            {
                if (value != this.m_oRfidSettings)
                {
                    this.m_oRfidSettings = value;
                    this.NotifyPropertyChanged("RfidSettings");
                }
            }
        }

        /// <summary>
        /// XMLシリアライズ実行の可否をMLFileから判定します (MLV6 Ver1 で追加された RFID 設定)
        /// </summary>
        public bool ShouldSerializeRfidSettings()
        {
            // XmlSerializer calls this by its ShouldSerialize name before writing RfidSettings.
            // Without a block there is nothing to write.
            if (this.m_oRfidSettings == null)
            {
                return false;
            }
            try
            {
                // When the ignore flag is not set and no layout is open, the block is always
                // written.
                if (this.m_bIsIgnoreSerializationMLV6Ver1 || Manager.File.MLFile != null)
                {
                    // In the preset-print application the preset file's version decides; elsewhere
                    // the open layout's version does. RFID settings reach only MLV6 Ver1 or later
                    // files.
                    if (Manager.App.ApplicationType == EnumApplicationType.MLPresetPrint &&
                        Manager.File.MLPresetPrintMLFile != null &&
                        Manager.File.MLPresetPrintMLFile.IsFileVersionAtLeast(1, EnumMLFileFormat.MLV6))
                    {
                        return true;
                    }
                    return Manager.App.ApplicationType != EnumApplicationType.MLPresetPrint &&
                        Manager.File.MLFile != null &&
                        Manager.File.MLFile.IsFileVersionAtLeast(1, EnumMLFileFormat.MLV6);
                }
                return true;
            }
            catch
            {
                // Any exception while reading Manager state drops the element instead of failing
                // the whole save.
                return false;
            }
        }
        #endregion

        #region Properties (working state)
        /// <summary>子変数かどうか (子番号が 0 以外)</summary>
        [XmlIgnore]
        public bool IsChild
        {
            // A null Number counts as a parent. Child number 0 marks a parent variable.
            get { return this.m_oNumber != null && this.m_oNumber.Child != 0; }
        }

        /// <summary>新規に作られた子変数で、まだ番号が振られていないかどうか</summary>
        [XmlIgnore]
        public bool IsNewChild
        {
            get { return this.m_bIsNewChild; }
            set
            {
                if (value != this.m_bIsNewChild)
                {
                    this.m_bIsNewChild = value;
                    this.NotifyPropertyChanged("IsNewChild");
                }
            }
        }

        /// <summary>一覧で子変数を展開しているかどうか</summary>
        [XmlIgnore]
        public bool IsExpanded
        {
            get { return this.m_bIsExpanded; }
            set
            {
                if (value != this.m_bIsExpanded)
                {
                    this.m_bIsExpanded = value;
                    this.NotifyPropertyChanged("IsExpanded");
                }
            }
        }

        /// <summary>親変数 (子変数のみ)</summary>
        [XmlIgnore]
        public VariableItem ParentVariable
        {
            get { return this.m_oParentVariable; }
            // The working-state setters below raise no PropertyChanged.
            set { this.m_oParentVariable = value; }
        }

        /// <summary>印刷時にこの変数へ値を渡す入力項目のID</summary>
        [XmlIgnore]
        public string InputObjectID
        {
            get { return this.m_sInputObjectID; }
            set { this.m_sInputObjectID = value; }
        }

        /// <summary>この変数を持つファイルの形式</summary>
        [XmlIgnore]
        public EnumMLFileFormat MLFileFormat
        {
            get { return this.m_eMLFileFormat; }
            set { this.m_eMLFileFormat = value; }
        }

        /// <summary>この変数を持つファイルのバージョン</summary>
        [XmlIgnore]
        public int MLFileVersion
        {
            get { return this.m_nMLFileVersion; }
            set { this.m_nMLFileVersion = value; }
        }

        /// <summary>入力追加文字の桁数</summary>
        [XmlIgnore]
        public int AddLength
        {
            get { return this.m_nAddLength; }
            set { this.m_nAddLength = value; }
        }

        /// <summary>MLV6 Ver1 より前の形式で保存するときに Ver1 の項目を書かないかどうか</summary>
        [XmlIgnore]
        public bool IsIgnoreSerializationMLV6Ver1
        {
            get { return this.m_bIsIgnoreSerializationMLV6Ver1; }
            set { this.m_bIsIgnoreSerializationMLV6Ver1 = value; }
        }

        /// <summary>16進数入力かどうか</summary>
        [XmlIgnore]
        public bool IsHex
        {
            get
            {
                return this.m_eType == EnumVariableType.Input && this.m_oInputSettings != null &&
                    this.m_oInputSettings.InputType == EnumVariableInputType.Hex;
            }
        }

        /// <summary>
        /// コンパクト版で扱える変数かどうか: the Compact edition's variable dialog offers only the
        /// input variable.
        /// </summary>
        [XmlIgnore]
        public bool CanCompactSetting
        {
            get { return this.m_eType == EnumVariableType.Input; }
        }

        /// <summary>
        /// ベーシックモードで扱える変数かどうか: the Basic mode's variable dialog hides the fixed
        /// value, condition and system variables.
        /// </summary>
        [XmlIgnore]
        public bool CanBasicSetting
        {
            get
            {
                return this.m_eType != EnumVariableType.Fix &&
                    this.m_eType != EnumVariableType.Condition &&
                    this.m_eType != EnumVariableType.System;
            }
        }

        /// <summary>画像入力かどうか</summary>
        [XmlIgnore]
        public bool IsGraphic
        {
            get
            {
                return this.m_eType == EnumVariableType.Input && this.m_oInputSettings != null &&
                    this.m_oInputSettings.InputType == EnumVariableInputType.Graphic;
            }
        }

        /// <summary>
        /// 値がバイナリ (1バイトを16進2文字で表す) かどうか: hex input, hex fixed data and
        /// extended characters.
        /// </summary>
        [XmlIgnore]
        public bool IsBinaryData
        {
            get
            {
                // Extended characters are always hex text, whatever their settings.
                switch (this.m_eType)
                {
                    case EnumVariableType.Input:
                        return this.IsHex;
                    case EnumVariableType.Fix:
                        return this.m_oFixSettings != null && this.m_oFixSettings.DataType == EnumFixedDataType.Hex;
                    case EnumVariableType.Character:
                        return true;
                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// 入力画面から値を受け取る変数かどうか: input variables, and sequences and date-times set
        /// as input.
        /// </summary>
        [XmlIgnore]
        public bool IsInputItem
        {
            get
            {
                switch (this.m_eType)
                {
                    case EnumVariableType.Input:
                        return true;
                    case EnumVariableType.Sequence:
                        return this.m_oSequenceSettings != null && this.m_oSequenceSettings.IsInput;
                    case EnumVariableType.DateTime:
                        return this.IsInputDateTime;
                    default:
                        return false;
                }
            }
        }

        /// <summary>日時入力かどうか</summary>
        [XmlIgnore]
        public bool IsInputDateTime
        {
            get
            {
                return this.m_eType == EnumVariableType.DateTime && this.m_oDateTimeSettings != null &&
                    this.m_oDateTimeSettings.IsInput;
            }
        }

        /// <summary>日時入力の書式 (日時入力でなければ空文字)</summary>
        [XmlIgnore]
        public string InputDateTimeFormat
        {
            get
            {
                // DateTimeSettings is non-null past this point because IsInputDateTime has checked
                // it.
                if (!this.IsInputDateTime || this.m_oDateTimeSettings.DateTimeFormatSettings == null)
                {
                    return string.Empty;
                }
                return this.m_oDateTimeSettings.DateTimeFormatSettings.Format;
            }
        }

        /// <summary>入力桁数: 16進数入力は1バイトにつき2文字</summary>
        [XmlIgnore]
        public int InputLength
        {
            // Example: a hex input of Length 4 bytes takes 8 typed characters.
            get { return this.IsHex ? this.m_nLength * 2 : this.m_nLength; }
        }

        /// <summary>変換テーブル設定が有効かどうか</summary>
        [XmlIgnore]
        public bool HasTableSettings
        {
            get
            {
                return this.m_oEditParameter != null && this.m_oEditParameter.TableConvertSettings != null &&
                    this.m_oEditParameter.TableConvertSettings.IsEnabled;
            }
        }

        /// <summary>変換テーブルのキーに他の変数を使うかどうか</summary>
        [XmlIgnore]
        public bool HasConvertKey
        {
            get
            {
                return this.HasTableSettings && this.m_oEditParameter.TableConvertSettings.IsKeyItemEnabled &&
                    this.m_oEditParameter.TableConvertSettings.ConvertKey != null &&
                    this.m_oEditParameter.TableConvertSettings.ConvertKey.IsValid;
            }
        }

        /// <summary>シーケンス値を保存するかどうか (単一保存または条件別保存)</summary>
        [XmlIgnore]
        public bool HasSaveValue
        {
            get
            {
                return this.m_eType == EnumVariableType.Sequence && this.m_oSequenceSettings != null &&
                    this.m_oSequenceSettings.SequenceDetailSettings != null &&
                    this.m_oSequenceSettings.SequenceDetailSettings.SaveMethod != EnumSequenceSaveMethod.None;
            }
        }

        /// <summary>条件別(判定)保存のシーケンスかどうか</summary>
        [XmlIgnore]
        public bool HasJudgeValue
        {
            get
            {
                return this.HasSaveValue &&
                    this.m_oSequenceSettings.SequenceDetailSettings.SaveMethod == EnumSequenceSaveMethod.CondtionItem &&
                    this.m_oSequenceSettings.SequenceDetailSettings.JudgeValueSettings != null;
            }
        }

        /// <summary>
        /// 編集パラメータの種別: which edit steps the type allows. Binary values take only the steps
        /// that keep them hex text; graphics, AI and RFID values are not edited.
        /// </summary>
        [XmlIgnore]
        public EnumEditParameterType EditParameterType
        {
            get
            {
                switch (this.m_eType)
                {
                    case EnumVariableType.Input:
                        // Graphic input takes no edit steps, whatever its other settings.
                        if (this.IsGraphic) { return EnumEditParameterType.None; }
                        return this.IsHex ? EnumEditParameterType.Binary : EnumEditParameterType.Parameter;
                    case EnumVariableType.Fix:
                        return this.IsBinaryData ? EnumEditParameterType.Binary : EnumEditParameterType.Parameter;
                    case EnumVariableType.Character:
                        return EnumEditParameterType.Binary;
                    case EnumVariableType.Symbol:
                        // Symbol values take only the table conversion.
                        return EnumEditParameterType.Table;
                    case EnumVariableType.AI:
                    case EnumVariableType.RFID:
                        return EnumEditParameterType.None;
                    default:
                        return EnumEditParameterType.Parameter;
                }
            }
        }
        #endregion

        #region Methods (kind of variable)
        /// <summary>パス指定の画像入力かどうか</summary>
        public bool IsPathGraphic()
        {
            return this.IsGraphic && this.m_oInputSettings.GraphicType == EnumGraphicType.Path;
        }

        /// <summary>全域IDに紐づけられた画像入力かどうか</summary>
        public bool IsGlobalGraphic()
        {
            return this.IsGraphic && this.m_oInputSettings.GraphicType == EnumGraphicType.Global;
        }

        /// <summary>
        /// 全域ID付の外字を使うかどうか: a fixed character value holding user-defined (external)
        /// characters, which live in the private use area and come from the global settings.
        /// </summary>
        public bool IsGlobalExternalChar()
        {
            if (this.m_eType != EnumVariableType.Fix || this.m_oFixSettings == null ||
                this.m_oFixSettings.DataType != EnumFixedDataType.Char || string.IsNullOrEmpty(this.m_oFixSettings.FixedData))
            {
                return false;
            }
            // U+E000 to U+F8FF is the BMP private use area; a single such character is enough.
            return this.m_oFixSettings.FixedData.Any(c => c >= '\uE000' && c <= '\uF8FF');
        }

        /// <summary>特殊編集(カスタム変換)を使える変数かどうか</summary>
        public bool CanSpecialEdit()
        {
            return this.EditParameterType == EnumEditParameterType.Parameter;
        }

        /// <summary>日時の階層 (書式の最小単位)。日時以外は 0</summary>
        public int GetHierarchy()
        {
            if (this.m_eType != EnumVariableType.DateTime || this.m_oDateTimeSettings == null ||
                this.m_oDateTimeSettings.DateTimeFormatSettings == null)
            {
                return 0;
            }
            return this.m_oDateTimeSettings.DateTimeFormatSettings.MinLevel;
        }

        /// <summary>印刷時に使うAI編集を取得する</summary>
        public AIEdit GetAIEdit()
        {
            // Set per print through SetAIEdit. It is neither serialized nor cloned, so it stays
            // null on a clone or a reloaded item until set.
            return this.m_oAIEdit;
        }

        /// <summary>印刷時に使うAI編集を設定する</summary>
        public void SetAIEdit(AIEdit oAIEdit)
        {
            this.m_oAIEdit = oAIEdit;
        }
        #endregion

        #region Methods (sequence)
        private bool IsSoftwareSequence(EnumIncrementsCondition eCondition)
        {
            // Printer sequences are advanced by the printer, so every check built on this excludes
            // them.
            return this.m_eType == EnumVariableType.Sequence && this.m_oSequenceSettings != null &&
                this.m_oSequenceSettings.SequenceType != EnumSequenceType.Printer &&
                this.m_oSequenceSettings.SequenceDetailSettings != null &&
                this.m_oSequenceSettings.SequenceDetailSettings.IncrementsCondition == eCondition;
        }

        /// <summary>印字枚数ごとに進むシーケンスかどうか</summary>
        public bool IsPrintNumberSequenceItem()
        {
            return this.IsSoftwareSequence(EnumIncrementsCondition.PrintNumber);
        }

        /// <summary>印字項目ごとに進むシーケンスかどうか</summary>
        public bool IsItemSequenceItem()
        {
            return this.IsSoftwareSequence(EnumIncrementsCondition.Item);
        }

        /// <summary>操作(印刷ジョブ)ごとに進むシーケンスかどうか</summary>
        public bool IsRecordSequenceItem()
        {
            return this.IsSoftwareSequence(EnumIncrementsCondition.Operation);
        }

        /// <summary>他のシーケンスの桁上りで進むシーケンスかどうか</summary>
        public bool IsLinkSequenceItem()
        {
            return this.IsSoftwareSequence(EnumIncrementsCondition.Link);
        }

        /// <summary>
        /// 値を保存するシーケンスかどうか
        /// </summary>
        /// <param name="bIncludeJudge">条件別保存も含めるかどうか</param>
        public bool IsSaveSequenceItem(bool bIncludeJudge)
        {
            if (!this.HasSaveValue)
            {
                return false;
            }
            EnumSequenceSaveMethod eMethod = this.m_oSequenceSettings.SequenceDetailSettings.SaveMethod;
            // HasSaveValue has already excluded SaveMethod None.
            return eMethod == EnumSequenceSaveMethod.SingleItem || (bIncludeJudge && eMethod == EnumSequenceSaveMethod.CondtionItem);
        }

        /// <summary>条件別保存(判定)のシーケンスかどうか</summary>
        public bool IsJudgeSequenceItem()
        {
            return this.HasJudgeValue;
        }

        /// <summary>同じ値を印字する枚数 (1以上)</summary>
        public int GetSequencePrintNumber()
        {
            if (this.m_oSequenceSettings == null || this.m_oSequenceSettings.SequenceDetailSettings == null)
            {
                return 1;
            }
            // A zero or negative PrintNumber becomes 1, so each value prints at least once.
            return Math.Max(1, this.m_oSequenceSettings.SequenceDetailSettings.PrintNumber);
        }

        /// <summary>
        /// シーケンスの現在値を取得する: the stored running value, or the start value when none is
        /// stored (or when bUseSaveValue is false).
        /// </summary>
        /// <param name="bSave">true: 保存値, false: 一時保存値(プレビュー)</param>
        /// <param name="bUseSaveValue">保存値を使うかどうか。false なら開始値を返す</param>
        /// <param name="bExpansion">拡張範囲(MLV6 Ver7 以降)を使うかどうか</param>
        public string GetInitSequenceValue(bool bSave, bool bUseSaveValue, bool bExpansion)
        {
            if (this.m_oSequenceSettings == null)
            {
                return string.Empty;
            }
            if (bUseSaveValue)
            {
                string sValue;
                // A judge sequence reads the chosen row. Before a row is chosen it falls back to
                // the shared saved value.
                if (this.IsJudgeSequenceItem() && this.m_oCurrentJudgeValue != null)
                {
                    sValue = bSave ? this.m_oCurrentJudgeValue.SaveValue : this.m_oCurrentJudgeValue.SaveValueTemp;
                }
                else
                {
                    sValue = bSave ? this.m_oSequenceSettings.SaveValue : this.m_oSequenceSettings.SaveValueTemp;
                }
                // An empty stored value means none, so the start value is used.
                if (!string.IsNullOrEmpty(sValue))
                {
                    return sValue;
                }
            }
            return this.GetSequenceStartValue(bExpansion);
        }

        /// <summary>
        /// シーケンス値を進める: adds the increment once (and nAddCount more times) and wraps from
        /// the end of the range back to its start when the sequence loops.
        /// </summary>
        /// <param name="sValue">現在値</param>
        /// <param name="nCarry">[OUT] 範囲を一周した回数 (リンク先を進める回数)</param>
        /// <param name="nAddCount">追加で進める回数</param>
        /// <returns>進めた値</returns>
        public string GetSequenceUpValue(string sValue, ref int? nCarry, int nAddCount)
        {
            // Reset first, so every early return reports no carry.
            nCarry = 0;
            if (this.m_oSequenceSettings == null)
            {
                return sValue;
            }
            // A negative nAddCount counts as zero. Example: nAddCount 2 advances three times.
            int nSteps = 1 + Math.Max(0, nAddCount);
            switch (this.m_oSequenceSettings.SequenceType)
            {
                case EnumSequenceType.Layout:
                    {
                        // Expansion ranges apply only to MLV6 version 7 or later, read from this
                        // item's own file fields rather than passed in.
                        bool bExpansion = this.m_eMLFileFormat == EnumMLFileFormat.MLV6 && this.m_nMLFileVersion >= 7;
                        SequenceLayoutSettings oLayout = this.m_oSequenceSettings.SequenceLayoutSettings;
                        long lStart = bExpansion ? oLayout.StartRangeExpansion : oLayout.StartRange;
                        long lEnd = bExpansion ? oLayout.EndRangeExpansion : oLayout.EndRange;
                        long lIncrements = bExpansion ? oLayout.IncrementsExpansion : oLayout.Increments;
                        int nBase = this.m_oSequenceSettings.GetBase();
                        // Start may be above End, so the bounds are put in order for the range
                        // test.
                        long lMin = Math.Min(lStart, lEnd);
                        long lMax = Math.Max(lStart, lEnd);
                        long lValue;
                        // An unparsable current value restarts at the start value without
                        // advancing, and the carry stays 0.
                        if (!TryParseSequenceNumber(sValue, nBase, out lValue))
                        {
                            return FormatSequenceNumber(lStart, nBase);
                        }
                        int nWrap = 0;
                        for (int i = 0; i < nSteps; i++)
                        {
                            long lNext = lValue + lIncrements;
                            // Example, looping: start 1, end 5, increment 2, value 5. 7 is out of
                            // range, so the value becomes 1 and nWrap becomes 1.
                            if (lNext < lMin || lNext > lMax)
                            {
                                if (!oLayout.IsLoop)
                                {
                                    // Without looping the value stays at the bound in the
                                    // increment's direction. Example: from 5 with increment 2 it
                                    // stays 5, and nWrap stays 0.
                                    lNext = (lIncrements >= 0) ? lMax : lMin;
                                }
                                else
                                {
                                    // Wrapping goes back to Start, not to the lower bound.
                                    lNext = lStart;
                                    nWrap++;
                                }
                            }
                            lValue = lNext;
                        }
                        // The wraps across all steps; this count drives the linked sequences.
                        nCarry = nWrap;
                        return FormatSequenceNumber(lValue, nBase);
                    }
                case EnumSequenceType.Char:
                    {
                        string[] sChars = this.GetSequenceChars();
                        if (sChars.Length == 0)
                        {
                            return sValue;
                        }
                        // An unknown value counts as standing just before the first character.
                        int nNext = this.GetSequenceCharIndex(sValue) + nSteps;
                        if (nNext < 0)
                        {
                            nNext = 0;
                        }
                        // Example: characters A, B, C and value C (index 2) with one step give
                        // nNext 3, carry 1 and result A. An unknown value gives A with carry 0.
                        nCarry = nNext / sChars.Length;
                        return sChars[nNext % sChars.Length];
                    }
                default:
                    // プリンタのシーケンスはプリンタが進める
                    return sValue;
            }
        }

        /// <summary>
        /// シーケンス値を保存する
        /// </summary>
        /// <param name="sValue">値</param>
        /// <param name="bSave">true: 保存値にも書く, false: 一時保存値のみ(プレビュー)</param>
        /// <param name="bJudgeValue">条件別保存の行にも書くかどうか</param>
        public void SaveSequenceValue(string sValue, bool bSave, bool bJudgeValue)
        {
            if (this.m_oSequenceSettings == null)
            {
                return;
            }
            int[] nIndexes = null;
            if (this.m_oSequenceSettings.SequenceType == EnumSequenceType.Char)
            {
                // An unknown character value stores null indexes, not -1.
                int nIndex = this.GetSequenceCharIndex(sValue);
                nIndexes = (nIndex < 0) ? null : new int[] { nIndex };
            }
            // The temporary value is always written, so after a real save the preview value equals
            // the saved one.
            if (bSave)
            {
                this.m_oSequenceSettings.SaveValue = sValue;
                this.m_oSequenceSettings.SaveValueLastCharIndexes = nIndexes;
            }
            this.m_oSequenceSettings.SaveValueTemp = sValue;
            this.m_oSequenceSettings.SaveValueTempLastCharIndexes = nIndexes;

            // The judge row is written only when SetJudgeSequenceValue has chosen one.
            if (bJudgeValue && this.IsJudgeSequenceItem() && this.m_oCurrentJudgeValue != null)
            {
                if (bSave)
                {
                    this.m_oCurrentJudgeValue.SaveValue = sValue;
                }
                this.m_oCurrentJudgeValue.SaveValueTemp = sValue;
            }
        }

        /// <summary>
        /// 保存値をクリアする (次は開始値から)
        /// </summary>
        /// <param name="bTempOnly">一時保存値のみクリアするかどうか(プレビュー)</param>
        public void ClearSequenceValue(bool bTempOnly)
        {
            if (this.m_oSequenceSettings == null)
            {
                return;
            }
            this.m_oSequenceSettings.SaveValueTemp = string.Empty;
            this.m_oSequenceSettings.SaveValueTempLastCharIndexes = null;
            if (!bTempOnly)
            {
                this.m_oSequenceSettings.SaveValue = string.Empty;
                this.m_oSequenceSettings.SaveValueLastCharIndexes = null;
            }
            // Every judge row is cleared as well, not only the chosen one.
            if (this.HasJudgeValue && this.m_oSequenceSettings.SequenceDetailSettings.JudgeValueSettings.JudgeValues != null)
            {
                foreach (JudgeValue oJudgeValue in this.m_oSequenceSettings.SequenceDetailSettings.JudgeValueSettings.JudgeValues)
                {
                    oJudgeValue.SaveValueTemp = string.Empty;
                    if (!bTempOnly)
                    {
                        oJudgeValue.SaveValue = string.Empty;
                    }
                }
            }
        }

        /// <summary>
        /// 初期値移行条件により保存値をクリアするかどうか: the year, month or day of the last
        /// print differs from the given time.
        /// </summary>
        public bool CanClearSequenceValue(DateTime dtNow)
        {
            // With no stored save date there is nothing to compare, so nothing is cleared.
            if (!this.HasSaveValue || !this.m_oSequenceSettings.SaveValueDate.HasValue)
            {
                return false;
            }
            DateTime dtLast = this.m_oSequenceSettings.SaveValueDate.Value;
            switch (this.m_oSequenceSettings.SequenceDetailSettings.InitialValueTiming)
            {
                case EnumSequenceInitialValueTiming.Year:
                    return dtLast.Year != dtNow.Year;
                case EnumSequenceInitialValueTiming.Month:
                    // Month compares the year too, so the same month in another year still clears.
                    return dtLast.Year != dtNow.Year || dtLast.Month != dtNow.Month;
                case EnumSequenceInitialValueTiming.Day:
                    // Day compares dates only; the time of day is ignored.
                    return dtLast.Date != dtNow.Date;
                default:
                    return false;
            }
        }

        /// <summary>
        /// 判定値に合う行を選ぶ (条件別保存)。合う行が無ければ新しい行を作る。
        /// </summary>
        /// <param name="sArrayJudgeData">判定項目の値</param>
        /// <param name="oByteEncoding">比較に使うエンコーディング</param>
        /// <param name="bSave">true: 印刷(行を設定に加える), false: プレビュー</param>
        /// <returns>選んだ行に値が無く、開始値から始めるかどうか</returns>
        public bool SetJudgeSequenceValue(string[] sArrayJudgeData, MLEncoding oByteEncoding, bool bSave)
        {
            // The previous row is dropped first, so a non-judge item never keeps a stale row.
            this.m_oCurrentJudgeValue = null;
            if (!this.IsJudgeSequenceItem())
            {
                return true;
            }
            JudgeValueSettings oSettings = this.m_oSequenceSettings.SequenceDetailSettings.JudgeValueSettings;
            JudgeValue oJudgeValue = oSettings.SearchJudgeValue(sArrayJudgeData, oByteEncoding);
            if (oJudgeValue == null)
            {
                // The new row's keys: enabled judge items take the input value with trailing
                // spaces trimmed; disabled or missing ones get an empty string.
                int nCount = (oSettings.JudgeItems != null) ? oSettings.JudgeItems.Length : 0;
                string[] sValues = new string[nCount];
                for (int i = 0; i < nCount; i++)
                {
                    bool bEnabled = oSettings.JudgeItems[i] != null && oSettings.JudgeItems[i].IsEnabled;
                    sValues[i] = (bEnabled && sArrayJudgeData != null && i < sArrayJudgeData.Length && sArrayJudgeData[i] != null)
                        ? sArrayJudgeData[i].TrimEnd() : string.Empty;
                }
                oJudgeValue = new JudgeValue() { Values = sValues };
                // In preview the new row is used but not added, so preview leaves the settings
                // unchanged.
                if (bSave)
                {
                    if (oSettings.JudgeValues == null)
                    {
                        oSettings.JudgeValues = new ArrayOfJudgeValue();
                    }
                    oSettings.JudgeValues.Add(oJudgeValue);
                }
            }
            this.m_oCurrentJudgeValue = oJudgeValue;
            // True when the chosen row has no value for this mode, so the caller starts from the
            // start value.
            return string.IsNullOrEmpty(bSave ? oJudgeValue.SaveValue : oJudgeValue.SaveValueTemp);
        }

        /// <summary>
        /// 判定用シーケンスを初期化する: forgets the chosen row; for preview (bSave false) the rows'
        /// temporary values start from their saved values.
        /// </summary>
        public void InitJudgeSequenceValue(bool bSave)
        {
            this.m_oCurrentJudgeValue = null;
            // Printing reads the saved values directly, so only preview copies them into the
            // temporary ones.
            if (this.HasJudgeValue && !bSave && this.m_oSequenceSettings.SequenceDetailSettings.JudgeValueSettings.JudgeValues != null)
            {
                this.m_oSequenceSettings.SequenceDetailSettings.JudgeValueSettings.CopyValueToTemp();
            }
        }

        /// <summary>
        /// シーケンス値を全ての判定行に設定する
        /// </summary>
        /// <param name="bTempOnly">一時保存値のみ設定するかどうか</param>
        /// <param name="sValue">値</param>
        public void SetJudgeValueFromSequenceValue(bool bTempOnly, string sValue)
        {
            if (!this.HasJudgeValue || this.m_oSequenceSettings.SequenceDetailSettings.JudgeValueSettings.JudgeValues == null)
            {
                return;
            }
            // Overwrites every row, including rows that never matched the current record.
            foreach (JudgeValue oJudgeValue in this.m_oSequenceSettings.SequenceDetailSettings.JudgeValueSettings.JudgeValues)
            {
                oJudgeValue.SaveValueTemp = sValue;
                if (!bTempOnly)
                {
                    oJudgeValue.SaveValue = sValue;
                }
            }
        }

        /// <summary>
        /// 保存値を初期化する (取込・貼付けた変数は開始値から始める)
        /// </summary>
        public void InitSaveValue()
        {
            if (this.m_oSequenceSettings == null)
            {
                return;
            }
            // Empties both the saved and the temporary values, including every judge row.
            this.ClearSequenceValue(false);
            // With the date cleared, CanClearSequenceValue returns false until a new save date is
            // stored.
            this.m_oSequenceSettings.SaveValueDate = null;
            this.m_oCurrentJudgeValue = null;
        }

        /// <summary>
        /// シーケンス値として正しいかどうか (基数と範囲、または記号の一覧)
        /// </summary>
        /// <param name="sValue">値</param>
        /// <param name="bExpansion">拡張範囲を使うかどうか</param>
        public bool IsSequenceValue(string sValue, bool bExpansion)
        {
            // An empty string is never a valid sequence value.
            if (this.m_oSequenceSettings == null || string.IsNullOrEmpty(sValue))
            {
                return false;
            }
            switch (this.m_oSequenceSettings.SequenceType)
            {
                case EnumSequenceType.Layout:
                    {
                        SequenceLayoutSettings oLayout = this.m_oSequenceSettings.SequenceLayoutSettings;
                        long lStart = bExpansion ? oLayout.StartRangeExpansion : oLayout.StartRange;
                        long lEnd = bExpansion ? oLayout.EndRangeExpansion : oLayout.EndRange;
                        long lValue;
                        if (!TryParseSequenceNumber(sValue, this.m_oSequenceSettings.GetBase(), out lValue))
                        {
                            return false;
                        }
                        // Inclusive bounds in either order. Example: start 9 and end 1 accept 5.
                        return Math.Min(lStart, lEnd) <= lValue && lValue <= Math.Max(lStart, lEnd);
                    }
                case EnumSequenceType.Printer:
                    if (this.m_oSequenceSettings.SequencePrinterSettings == null)
                    {
                        return false;
                    }
                    // Expansion values are checked as BigInteger; the other overload returns its
                    // value as an int.
                    if (bExpansion)
                    {
                        System.Numerics.BigInteger biValue;
                        return SequencePrinterSettings.DoValidateStartValueExpansion(this.m_oSequenceSettings.SequencePrinterSettings.BaseType, sValue, out biValue);
                    }
                    int nValue;
                    return SequencePrinterSettings.DoValidateStartValue(this.m_oSequenceSettings.SequencePrinterSettings.BaseType, sValue, out nValue);
                case EnumSequenceType.Char:
                    return this.GetSequenceCharIndex(sValue) >= 0;
                default:
                    return false;
            }
        }

        /// <summary>シーケンスの開始値</summary>
        private string GetSequenceStartValue(bool bExpansion)
        {
            switch (this.m_oSequenceSettings.SequenceType)
            {
                case EnumSequenceType.Layout:
                    {
                        SequenceLayoutSettings oLayout = this.m_oSequenceSettings.SequenceLayoutSettings;
                        if (oLayout == null)
                        {
                            return string.Empty;
                        }
                        long lStart = bExpansion ? oLayout.StartRangeExpansion : oLayout.StartRange;
                        return FormatSequenceNumber(lStart, this.m_oSequenceSettings.GetBase());
                    }
                case EnumSequenceType.Printer:
                    // The printer start value is returned as stored, not reformatted.
                    return (this.m_oSequenceSettings.SequencePrinterSettings != null) ? this.m_oSequenceSettings.SequencePrinterSettings.StartValue : string.Empty;
                case EnumSequenceType.Char:
                    {
                        string[] sChars = this.GetSequenceChars();
                        // The first character in the list is the start value; an empty list gives
                        // an empty string.
                        return (sChars.Length > 0) ? sChars[0] : string.Empty;
                    }
                default:
                    return string.Empty;
            }
        }

        private string[] GetSequenceChars()
        {
            // An empty array stands for no list, so callers can test Length instead of null.
            if (this.m_oSequenceSettings.SequenceCharSettings == null || this.m_oSequenceSettings.SequenceCharSettings.SequenceCharText == null)
            {
                return new string[0];
            }
            return this.m_oSequenceSettings.SequenceCharSettings.SequenceChars;
        }

        private int GetSequenceCharIndex(string sValue)
        {
            // An exact, case-sensitive match through string equality; -1 when the value is not in
            // the list.
            return Array.IndexOf(this.GetSequenceChars(), sValue);
        }

        private static string FormatSequenceNumber(long lValue, int nBase)
        {
            // The sign is added here, so LibString.LongToN only ever gets a non-negative value.
            // Example: -10 in base 16 is "-" followed by the base-16 digits of 10.
            if (lValue < 0)
            {
                return "-" + LibString.LongToN(-lValue, nBase);
            }
            return LibString.LongToN(lValue, nBase);
        }

        private static bool TryParseSequenceNumber(string sValue, int nBase, out long lValue)
        {
            lValue = 0;
            if (string.IsNullOrWhiteSpace(sValue))
            {
                return false;
            }
            // Trimmed and upper-cased, so " ff " passes as the digits FF and 'a' and 'A' both mean
            // digit 10.
            string sDigits = sValue.Trim().ToUpperInvariant();
            bool bNegative = sDigits.StartsWith("-");
            if (bNegative)
            {
                sDigits = sDigits.Substring(1);
            }
            // A lone "-" has no digits and is rejected.
            if (sDigits.Length == 0)
            {
                return false;
            }
            foreach (char c in sDigits)
            {
                // Every digit is checked against the base before NToLong runs. Example: base 10
                // rejects 'A'.
                int nDigit = (c >= '0' && c <= '9') ? c - '0' : (c >= 'A' && c <= 'Z') ? c - 'A' + 10 : -1;
                if (nDigit < 0 || nDigit >= nBase)
                {
                    return false;
                }
            }
            // Any exception from NToLong becomes a false result instead of escaping.
            try
            {
                lValue = LibString.NToLong(sDigits, nBase);
            }
            catch (Exception)
            {
                return false;
            }
            if (bNegative)
            {
                lValue = -lValue;
            }
            return true;
        }
        #endregion

        #region IMLData メンバ
        /// <summary>
        /// 複製: every settings block is deep-copied, and a null block stays null. The working state
        /// (AI edit, chosen judge row) is not copied.
        /// </summary>
        public override object Clone()
        {
            // ParentVariable is shared, not cloned, so a cloned child points at the same parent.
            // IsIgnoreSerializationMLV6Ver1 is not copied and starts false.
            VariableItem oClone = new VariableItem()
            {
                Name = this.Name,
                Type = this.Type,
                Length = this.Length,
                IsNewChild = this.IsNewChild,
                IsExpanded = this.IsExpanded,
                ParentVariable = this.ParentVariable,
                InputObjectID = this.InputObjectID,
                MLFileFormat = this.MLFileFormat,
                MLFileVersion = this.MLFileVersion,
                AddLength = this.AddLength,
            };
            // Replaces the VariableNumber created by the field initializer; a null source gives a
            // null Number.
            oClone.Number = (this.Number != null) ? this.Number.Clone() as VariableNumber : null;
            oClone.OriginalVariableNumber = (this.OriginalVariableNumber != null) ? this.OriginalVariableNumber.Clone() as VariableNumber : null;
            oClone.EditParameter = (this.EditParameter != null) ? this.EditParameter.Clone() as EditParameter : null;
            oClone.InputSettings = (this.InputSettings != null) ? this.InputSettings.Clone() as InputSettings : null;
            oClone.FixSettings = (this.FixSettings != null) ? this.FixSettings.Clone() as FixSettings : null;
            oClone.CopySettings = (this.CopySettings != null) ? this.CopySettings.Clone() as CopySettings : null;
            oClone.JoinSettings = (this.JoinSettings != null) ? this.JoinSettings.Clone() as JoinSettings : null;
            oClone.SequenceSettings = (this.SequenceSettings != null) ? this.SequenceSettings.Clone() as SequenceSettings : null;
            oClone.DateTimeSettings = (this.DateTimeSettings != null) ? this.DateTimeSettings.Clone() as DateTimeSettings : null;
            oClone.CalculateSettings = (this.CalculateSettings != null) ? this.CalculateSettings.Clone() as CalculateSettings : null;
            oClone.ConditionSettings = (this.ConditionSettings != null) ? this.ConditionSettings.Clone() as ConditionSettings : null;
            oClone.SymbolSettings = (this.SymbolSettings != null) ? this.SymbolSettings.Clone() as SymbolSettings : null;
            oClone.SystemSettings = (this.SystemSettings != null) ? this.SystemSettings.Clone() as SystemSettings : null;
            oClone.CharacterSettings = (this.CharacterSettings != null) ? this.CharacterSettings.Clone() as CharacterSettings : null;
            oClone.AISettingInfo = (this.AISettingInfo != null) ? this.AISettingInfo.Clone() as AISettingInfo : null;
            oClone.RfidSettings = (this.RfidSettings != null) ? this.RfidSettings.Clone() as RfidSettings : null;
            return oClone;
        }
        #endregion
    }
}
