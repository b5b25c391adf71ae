/*
 * Holds the settings of an RFID design object and turns them into display strings, data-reference
 * kinds, variable lists and length limits. An object is either HF or UHF. HF uses its own paste
 * data, variable fields and inlet type. UHF keeps its data, variables and IC chip in the
 * UHFSettings instance stored as CommunicationBandSettings, so most getters first branch on
 * CommunicationBand or on whether that object is a UHFSettings. Setters raise a change
 * notification only when the value differs. Clone, ImportVariable and ExportVariable handle both
 * the HF fields and the EPC/USER entries of the UHF settings. Which properties are written to XML
 * is decided by ShouldSerialize methods that read the loaded file's format version and two opt-out
 * flags.
 */
#region			◆◆◆  using句  ◆◆◆

using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using System.Windows;
using System.Windows.Controls;

using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.Print;

using TELRIVIA.MLV5.Common.Variable.Data;
using TELRIVIA.MLV5.Common.Variable;

#endregion

namespace TELRIVIA.MLV5.Common.Design.Data
{
	#region				◆◆◆  クラス  ◆◆◆

	/// <summary>
	/// Serializable design object of type Rfid; both constructors pass EnumObjectType.Rfid to
	/// DesignObject and then apply the defaults in Constructor.
	/// </summary>
	[Serializable]
	public class Rfid : DesignObject
	{
		#region			■■■  Constクラス  ■■■

		/// <summary>
		/// Defaults and the allowed range of the tool conditions; Constructor reads the defaults,
		/// so changing one here changes what a newly created object starts with.
		/// </summary>
		public class Const
		{
            #region		□ DataType ツール条件

            /// <summary>データ種別 - 既定値</summary>
            internal struct DataType
            {
                internal const EnumDataType Default = EnumDataType.Paste;
            }

            #endregion

            #region		□ InletType ツール条件

            /// <summary>インレットタイプ - 既定値</summary>
            internal struct InletType
            {
                internal const EnumInletType Default = EnumInletType.I_CODE_SLI;
            }

            #endregion

            #region		□ IsRemoveTrailingSpaces ツール条件

            /// <summary>後ろの空白を削除する - 既定値</summary>
            internal struct IsRemoveTrailingSpaces
            {
                internal const bool Default = true;
            }

            #endregion

            #region		□ TagErrorIgnore ツール条件

            /// <summary>タグエラー無視 - 既定値</summary>
            internal struct TagErrorIgnore
            {
                internal const EnumTagErrorIgnore Default = EnumTagErrorIgnore.None;
            }

            #endregion

            #region		□ TagErrorIgnoreNumber ツール条件

            /// <summary>エラーを無視する回数 - 範囲, 既定値</summary>
            public struct TagErrorIgnoreNumber
            {
                /// <summary>
                /// Min and Max are public so callers outside the class can bound user input; the
                /// TagErrorIgnoreNumber setter itself stores any int without checking this 2 to 9
                /// range.
                /// </summary>
                public const int Min = 2;
                public const int Max = 9;

                /// <summary>
                /// The default of 2 equals Min, so a new object starts at the lowest allowed count.
                /// </summary>
                internal const int Default = 2;
            }

            #endregion

			#region		□ VariableReference ツール条件

			/// <summary>変数参照 - 既定値</summary>
			internal struct VariableReference
			{
				internal const EnumVariableReference Default = EnumVariableReference.Local;
			}

			#endregion
		}

        #endregion

		#region			■■■  メンバ変数  ■■■

		/// <summary>
		/// HF data source: Paste uses m_sPasteData and Variable uses the variable fields below; UHF
		/// objects keep their own data type in UHFSettings.DataTypeUHF instead.
		/// </summary>
		private EnumDataType m_eDataType;
		private string m_sPasteData;
		private EnumVariableReference m_eVariableReference;
		/// <summary>
		/// Per-object instance. Clone and ImportVariable store clones here, ExportVariable stores
		/// the caller's instance itself, and VariableChanged changes its Number in place.
		/// </summary>
		private VariableNumber m_oVariableNumber;
		/// <summary>
		/// Text placed before and after the variable value; a non-empty value in either one makes
		/// HasVariableWithText true, but only while DataType is Variable.
		/// </summary>
		private string m_sVariablePrefix;
		private string m_sVariableSuffix;
		private bool m_bIsRemoveTrailingSpaces;
		/// <summary>
		/// HF input format; the UHF length limits further down read UHFSettings.InputFormat, not
		/// this field.
		/// </summary>
		private EnumInputFormat m_eInputFormat;
		/// <summary>
		/// Selects the HF capacity returned by MaxDataBytes, MaxDataBytesHEX and
		/// MaxDataBytesBinary, and the name TypeString shows for objects that aren't UHF.
		/// </summary>
		private EnumInletType m_bInletType;
		private EnumTagErrorIgnore m_eTagErrorIgnore;
		private int m_nTagErrorIgnoreNumber;
		/// <summary>
		/// HF or UHF; decides whether the fields of this class or the UHFSettings object drive
		/// DataString, DataReferenceType and the local variable list.
		/// </summary>
		private EnumCommunicationBand m_eCommunicationBand;
		/// <summary>
		/// Typed as object so the serializer can write it as UHFSettings. Every reader tests it
		/// with "is UHFSettings" and falls back to an empty string, zero or Other when the test
		/// fails, for example when it is null.
		/// </summary>
		private object m_oCommunicationBandSettings;
		/// <summary>
		/// Opt-out flags read by the ShouldSerialize methods: Ver1 governs CommunicationBand and
		/// CommunicationBandSettings, Ver5 governs IsRemoveTrailingSpaces and InputFormat. Both
		/// start false.
		/// </summary>
		private bool m_bIsIgnoreSerializationMLV6Ver1;
		private bool m_bIsIgnoreSerializationMLV6Ver5;
		private bool m_bIsUseRemoveTrailingSpacesInputFormat;

		#endregion

		#region			■■■  コンストラクタ  ■■■

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public Rfid()
			:
			base(EnumObjectType.Rfid)
		{
			// Both constructors end here, so the defaults are set the same way whether or not a
			// name is given.
			Constructor();
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="sName">オブジェクト名</param>
		public Rfid(string sName)
			:
			base(EnumObjectType.Rfid, sName)
		{
			Constructor();
		}

	    /// <summary>
	    /// Runs after the base constructor, so PlaceOnSheet set here is the value a new object
	    /// starts with, whatever the base assigned.
	    /// </summary>
	    private void Constructor()
	    {
	        // ツール条件
	        m_eDataType = Const.DataType.Default;
	        // The strings start empty rather than null.
	        m_sPasteData = string.Empty;
	        m_eVariableReference = Const.VariableReference.Default;
	        // A fresh VariableNumber per object, so two new objects never share one instance.
	        m_oVariableNumber = new VariableNumber();
	        m_sVariablePrefix = string.Empty;
	        m_sVariableSuffix = string.Empty;
	        m_bIsRemoveTrailingSpaces = Const.IsRemoveTrailingSpaces.Default;
	        m_eInputFormat = EnumInputFormat.ASCII;
	        m_eTagErrorIgnore = Const.TagErrorIgnore.Default;
	        m_nTagErrorIgnoreNumber = Const.TagErrorIgnoreNumber.Default;
	        // A new object starts as HF with ASCII input, yet a UHFSettings instance is created
	        // anyway so the UHF getters and Clone find one if the band is later switched to UHF.
	        m_eCommunicationBand = EnumCommunicationBand.HF;
	        m_oCommunicationBandSettings = new UHFSettings();

	        // その他
	        PlaceOnSheet = false;
	    }

		#endregion

		#region			■■■  プロパティ  ■■■

        #region		□ IVisibleHistorySaveSetting

        /// <summary>
        /// [保存時の履歴保管用設定情報]プロパティの表示/非表示を制御するか
        /// </summary>
        [XmlIgnore]
        public override bool IsVisibleHistorySaveSetting
        {
            get
            {
                return true;
            }
        }

        #endregion

        #region		□ ICanEditPos

        /// <summary>
        /// 位置(X, Y)変更可能か
        /// </summary>
        [XmlIgnore]
        public override bool CanEditPos
        {
            get
            {
                // Always false, so the X and Y position of this object can't be edited.
                return false;
            }
        }

        #endregion

        #region		□ NameString

        /// <summary>
        /// 名称文字列
        /// </summary>
        [XmlIgnore]
        public override string NameString
        {
            get
            {
                // The display name is looked up by resource key on each read rather than stored.
                return Manager.Design.GetBaseString("ObjectName.Rfid");
            }
        }

        #endregion

        #region		□ TypeString

        /// <summary>
        /// 種類文字列
        /// </summary>
        [XmlIgnore]
        public override string TypeString
        {
            get
            {
                string sTypeString = string.Empty;
                // Any band other than UHF shows the inlet type. UHF shows the IC chip from the
                // settings. UHF with settings that aren't a UHFSettings yields an empty string.
                if (CommunicationBand != EnumCommunicationBand.UHF)
                {
                    sTypeString = Manager.Design.GetBaseString("ObjectType.Rfid",
                        DisplayStringAttributeDesign.GetEnumDisplayString
                            (typeof(EnumInletType), InletType));
                }
                else if (m_oCommunicationBandSettings is UHFSettings)
                {
                    UHFSettings oUHFSettings = m_oCommunicationBandSettings as UHFSettings;
                    sTypeString = Manager.Design.GetBaseString("ObjectType.Rfid",
                        DisplayStringAttributeDesign.GetEnumDisplayString
                            (typeof(EnumICChip), oUHFSettings.ICChip));
                }

                return sTypeString;
            }
        }

        #endregion

        #region		□ DataString

        /// <summary>
        /// データ
        /// </summary>
        [XmlIgnore]
        public override string DataString
        {
            get
            {
                string sDataString = string.Empty;
                // Only Paste and Variable produce text; any other DataType leaves the result
                // empty.
                switch (DataType)
                {
                    case EnumDataType.Paste:
                        // HF paste shows PasteData. For UHF the chip picks the format: None and
                        // M750 show both EPC and USER, MonzaR6 and M730 show EPC only, and any
                        // other chip leaves the string empty.
                        if (CommunicationBand == EnumCommunicationBand.HF)
                        {
                            sDataString = GetDataStringForPaste(PasteData);
                        }
                        else
                        {
                            if (m_oCommunicationBandSettings is UHFSettings)
                            {
                                switch ((m_oCommunicationBandSettings as UHFSettings).ICChip)
                                {
                                    case EnumICChip.None:
                                    case EnumICChip.M750:
                                        sDataString = GetDataStringForRfidEPCUSERPaste();
                                        break;
                                    case EnumICChip.MonzaR6:
                                    case EnumICChip.M730:
                                        sDataString = GetDataStringForRfidEPCPaste();
                                        break;
                                }
                            }
                            else
                            {
                                sDataString = string.Empty;
                            }
                        }
                        break;

                    case EnumDataType.Variable:
                        // Only local HF variables produce text here; a global reference or a UHF
                        // object gives an empty string.
                        if (VariableReference == EnumVariableReference.Local)
                        {
                            if (CommunicationBand == EnumCommunicationBand.HF)
                            {
                                // The prefix and suffix are shown with the variable name only when
                                // at least one of them is set.
                                if (!HasVariableWithText)
                                {
                                    sDataString = GetDataStringForLocalVariable(VariableName);
                                }
                                else
                                {
                                    sDataString = GetDataStringForLocalVariableWithText(VariableName, VariablePrefix, VariableSuffix);
                                }
                            }
                            else
                            {
                                sDataString = string.Empty;
                            }
                        }
                        break;
                }

                return sDataString;
            }
        }

        #endregion

        #region		□ IDataReference

        /// <summary>
        /// データ参照先種別
        /// </summary>
        [XmlIgnore]
        public override EnumDataReferenceType DataReferenceType
        {
            get
            {
                // For HF, Paste maps to Other, and any other DataType is treated as a variable.
                // That is split into Local or Global, then into valid or invalid by
                // VariableNumber.IsValid. For example, an HF variable with a Global reference
                // whose number isn't valid gives GlobalInValid.
                if (CommunicationBand == EnumCommunicationBand.HF)
                {
                    if (DataType == EnumDataType.Paste)
                    {
                        return EnumDataReferenceType.Other;
                    }
                    else
                    {
                        if (VariableReference == EnumVariableReference.Local)
                        {
                            // IsValid is read without a null test, so VariableNumber must be set
                            // on this path.
                            if (VariableNumber.IsValid)
                                return EnumDataReferenceType.Local;
                            else
                                return EnumDataReferenceType.LocalInValid;
                        }
                        else
                        {
                            if (VariableNumber.IsValid)
                                return EnumDataReferenceType.Global;
                            else
                                return EnumDataReferenceType.GlobalInValid;
                        }
                    }
                }
                else
                {
                    // For UHF, missing settings and a Paste data type in the settings both give
                    // Other; otherwise GetVariableReferenceUHF inspects the EPC and USER
                    // references.
                    UHFSettings oSettings = null;
                    if (m_oCommunicationBandSettings is UHFSettings)
                    {
                        oSettings = m_oCommunicationBandSettings as UHFSettings;
                    }
                    if (oSettings == null)
                    {
                        return EnumDataReferenceType.Other;
                    }
                    if (oSettings.DataTypeUHF == EnumDataType.Paste)
                    {
                        return EnumDataReferenceType.Other;
                    }
                    else
                    {
                        return this.GetVariableReferenceUHF(oSettings);
                    }
                }
            }
        }

        #endregion

        #region		□ IHasGlobalDataReference

        /// <summary>
        /// データ参照先に大域参照変数を含んでいるか
        /// </summary>
        [XmlIgnore]
        public override bool HasGlobalDataReference
        {
            get
            {
                // True when this object's data refers to a valid global variable, or when the base
                // class reports a global reference; GlobalInValid does not count.
                if (DataReferenceType == EnumDataReferenceType.Global || base.HasGlobalDataReference)
                {
                    return true;
                }

                return false;
            }
        }

        #endregion

        #region		□ IHasGlobalInfoReference

        /// <summary>
        /// 情報参照先に大域参照変数を含んでいるか
        /// </summary>
        [XmlIgnore]
        public override bool HasGlobalInfoReference
        {
            get
            {
                // Uses the same data-reference test as HasGlobalDataReference, combined with the
                // base class's own info-reference result.
                if (DataReferenceType == EnumDataReferenceType.Global || base.HasGlobalInfoReference)
                {
                    return true;
                }

                return false;
            }
        }

        #endregion

		// データ
        #region		□ DataType

        /// <summary>
        /// データ種別
        /// </summary>
        public EnumDataType DataType
        {
            get { return m_eDataType; }
            set
            {
                // Setter pattern used throughout: assign and notify only when the value changes,
                // so writing the same value raises no event.
                if (value != m_eDataType)
                {
                    m_eDataType = value;
                    NotifyPropertyChanged("DataType");
                }
            }
        }

        #endregion

        #region		□ PasteData

        /// <summary>
        /// 貼付け データ
        /// </summary>
        public string PasteData
        {
            get { return m_sPasteData; }
            set
            {
                if (value != m_sPasteData)
                {
                    m_sPasteData = value;
                    NotifyPropertyChanged("PasteData");
                }
            }
        }

        #endregion

        #region		□ VariableReference

        /// <summary>
        /// 変数参照
        /// </summary>
        public EnumVariableReference VariableReference
        {
            get { return m_eVariableReference; }
            set
            {
                if (value != m_eVariableReference)
                {
                    m_eVariableReference = value;
                    NotifyPropertyChanged("VariableReference");
                }
            }
        }

        #endregion

        #region		□ VariableNumber

        /// <summary>
        /// 変数番号
        /// </summary>
        public VariableNumber VariableNumber
        {
            get { return m_oVariableNumber; }
            set
            {
                // The casts to object make this a reference comparison. Assigning a different
                // instance with equal contents still notifies; changing the current instance in
                // place and assigning it again does not.
                if ((object)value != (object)m_oVariableNumber)
                {
                    m_oVariableNumber = value;
                    NotifyPropertyChanged("VariableNumber");
                    // VariableName is derived from VariableNumber, so its change is announced as
                    // well.
                    NotifyPropertyChanged("VariableName");
                }
            }
        }

        #endregion

        #region		□ VariableName

        /// <summary>
        /// 変数名
        /// </summary>
        [XmlIgnore]
        public string VariableName
        {
            get
            {
                string sVariableName;
                // The name is asked of the variable manager on every read and not stored, which is
                // why its notification is raised by hand wherever the number changes.
                Manager.Variable.GetVariableName(VariableNumber, out sVariableName);

                return sVariableName;
            }
        }

        #endregion

        #region		□ HasVariableWithText

        /// <summary>
        /// プレフィクスまたはサフィックスを設定しているか
        /// </summary>
        [XmlIgnore]
        public bool HasVariableWithText
        {
            get
            {
                // Prefix and suffix are ignored unless the data type is Variable, so text kept in
                // them while DataType is Paste has no effect.
                if (DataType != EnumDataType.Variable)
                {
                    return false;
                }

                return (!LibString.IsEmpty(VariablePrefix) || !LibString.IsEmpty(VariableSuffix));
            }
        }

        #endregion

        #region		□ VariablePrefix

        /// <summary>
        /// 可変テキスト プレフィクス
        /// </summary>
        public string VariablePrefix
        {
            get { return m_sVariablePrefix; }
            set
            {
                if (value != m_sVariablePrefix)
                {
                    m_sVariablePrefix = value;
                    NotifyPropertyChanged("VariablePrefix");
                }
            }
        }

        #endregion

        #region		□ VariableSuffix

        /// <summary>
        /// 可変テキスト サフィックス
        /// </summary>
        public string VariableSuffix
        {
            get { return m_sVariableSuffix; }
            set
            {
                if (value != m_sVariableSuffix)
                {
                    m_sVariableSuffix = value;
                    NotifyPropertyChanged("VariableSuffix");
                }
            }
        }

        #endregion

        #region		□ IsRemoveTrailingSpaces

        /// <summary>
        /// 後ろの空白を削除する
        /// </summary>
        public bool IsRemoveTrailingSpaces
        {
            get { return m_bIsRemoveTrailingSpaces; }
            set
            {
                if (value != m_bIsRemoveTrailingSpaces)
                {
                    m_bIsRemoveTrailingSpaces = value;
                    NotifyPropertyChanged("IsRemoveTrailingSpaces");
                }
            }
        }

        #endregion

        /// <summary>
        /// XmlSerializer calls this to decide whether to write IsRemoveTrailingSpaces. With no
        /// MLFile loaded, the value is written unless the Ver5 flag is set. With an MLFile loaded,
        /// the flag is ignored and the value is written only when the file is at least version 5 of
        /// the MLV6 format.
        /// </summary>
        public bool ShouldSerializeIsRemoveTrailingSpaces()
        {
            return ((!m_bIsIgnoreSerializationMLV6Ver5 && Manager.File.MLFile == null) || (Manager.File.MLFile != null && Manager.File.IsMLFileVersionAtLeast(5, EnumMLFileFormat.MLV6)));
        }

        #region		□ InputFormat

        /// <summary>
        /// 入力データタイプ
        /// </summary>
        public EnumInputFormat InputFormat
        {
            get { return m_eInputFormat; }
            set
            {
                if (value != m_eInputFormat)
                {
                    m_eInputFormat = value;
                    NotifyPropertyChanged("InputFormat");
                }
            }
        }

        #endregion

        /// <summary>
        /// Same expression as ShouldSerializeIsRemoveTrailingSpaces, so the two properties are
        /// written or omitted together.
        /// </summary>
        public bool ShouldSerializeInputFormat()
        {
            return ((!m_bIsIgnoreSerializationMLV6Ver5 && Manager.File.MLFile == null) || (Manager.File.MLFile != null && Manager.File.IsMLFileVersionAtLeast(5, EnumMLFileFormat.MLV6)));
        }

        #region		□ IsUseRemoveTrailingSpacesInputFormat

        /// <summary>
        /// 入力データタイプに「後ろの空白を削除する」を使うか
        /// </summary>
        [XmlIgnore]
        public bool IsUseRemoveTrailingSpacesInputFormat
        {
            // Excluded from XML, so the value isn't kept across saving and loading; a new or
            // deserialized object starts with false.
            get { return m_bIsUseRemoveTrailingSpacesInputFormat; }
            set
            {
                if (value != m_bIsUseRemoveTrailingSpacesInputFormat)
                {
                    m_bIsUseRemoveTrailingSpacesInputFormat = value;
                    NotifyPropertyChanged("IsUseRemoveTrailingSpacesInputFormat");
                }
            }
        }

		#endregion

        #region		□ InletType

        /// <summary>
        /// インレットタイプ
        /// </summary>
        public EnumInletType InletType
        {
            get { return m_bInletType; }
            set
            {
                if (value != m_bInletType)
                {
                    m_bInletType = value;
                    NotifyPropertyChanged("InletType");
                }
            }
        }

		#endregion

        #region		□ TagErrorIgnore

        /// <summary>
        /// タグエラー無視
        /// </summary>
        public EnumTagErrorIgnore TagErrorIgnore
        {
            get { return m_eTagErrorIgnore; }
            set
            {
                if (value != m_eTagErrorIgnore)
                {
                    m_eTagErrorIgnore = value;
                    NotifyPropertyChanged("TagErrorIgnore");
                }
            }
        }

        #endregion

        #region		□ TagErrorIgnoreNumber

        /// <summary>
        /// エラーを無視する回数
        /// </summary>
        public int TagErrorIgnoreNumber
        {
            get { return m_nTagErrorIgnoreNumber; }
            set
            {
                if (value != m_nTagErrorIgnoreNumber)
                {
                    m_nTagErrorIgnoreNumber = value;
                    NotifyPropertyChanged("TagErrorIgnoreNumber");
                }
            }
        }

        #endregion

        #region      □ CommunicationBand

        /// <summary>
        /// 通信方式
        /// </summary>
        [XmlIgnore]
        public EnumCommunicationBand CommunicationBand
        {
            // Marked XmlIgnore, so the XML serializer doesn't write the band under its own
            // element.
            get { return this.m_eCommunicationBand; }
            set
            {
                if (value != m_eCommunicationBand)
                {
                    m_eCommunicationBand = value;
                    NotifyPropertyChanged("CommunicationBand");
                }
            }
        }

        #endregion

        /// <summary>
        /// Returns false only when all three groups hold. First, the Ver1 flag is set or an MLFile
        /// is loaded. Second, the app isn't MLPresetPrint, or its preset file is missing or below
        /// version 1 of MLV6. Third, the app is MLPresetPrint, or the MLFile is missing or below
        /// that version. In a non-preset app whose MLFile is at version 1 or later, the third group
        /// fails and true is returned. With no MLFile and the flag clear, the first group fails and
        /// true is returned as well.
        /// </summary>
        public bool ShouldSerializeCommunicationBand()
        {
            if ((this.m_bIsIgnoreSerializationMLV6Ver1 || Manager.File.MLFile != null) && ((Manager.App.ApplicationType != EnumApplicationType.MLPresetPrint) || (Manager.File.MLPresetPrintMLFile == null) || (!Manager.File.MLPresetPrintMLFile.IsFileVersionAtLeast(1, EnumMLFileFormat.MLV6, false))) && ((Manager.App.ApplicationType == EnumApplicationType.MLPresetPrint) || (Manager.File.MLFile == null) || (!Manager.File.MLFile.IsFileVersionAtLeast(1, EnumMLFileFormat.MLV6, false))))
            {
                return false;
            }
            return true;
        }

        #region      □ CommunicationBandSettings

        /// <summary>
        /// 通信方式の設定
        /// </summary>
        [XmlElement(Namespace = "TELRIVIA.MLV5.Common.Design.Data", Type = typeof(UHFSettings), IsNullable = true)]
        public object CommunicationBandSettings
        {
            // The XmlElement attribute lets the serializer write this object-typed property as
            // UHFSettings in the given namespace, with nil allowed for null.
            get { return m_oCommunicationBandSettings; }
            set
            {
                // Reference comparison on object. Editing the current UHFSettings in place doesn't
                // reach this setter and raises nothing here; UHFSettingsChanged and UHFDataChanged
                // are the members that raise a notification for such edits.
                if (value != this.m_oCommunicationBandSettings)
                {
                    this.m_oCommunicationBandSettings = value;
                    NotifyPropertyChanged("CommunicationBandSettings");
                }
            }
        }

        #endregion

        /// <summary>
        /// Same condition as ShouldSerializeCommunicationBand, so the band and its settings are
        /// written or omitted together.
        /// </summary>
        public bool ShouldSerializeCommunicationBandSettings()
        {
            if ((this.m_bIsIgnoreSerializationMLV6Ver1 || Manager.File.MLFile != null) && ((Manager.App.ApplicationType != EnumApplicationType.MLPresetPrint) || (Manager.File.MLPresetPrintMLFile == null) || (!Manager.File.MLPresetPrintMLFile.IsFileVersionAtLeast(1, EnumMLFileFormat.MLV6, false))) && ((Manager.App.ApplicationType == EnumApplicationType.MLPresetPrint) || (Manager.File.MLFile == null) || (!Manager.File.MLFile.IsFileVersionAtLeast(1, EnumMLFileFormat.MLV6, false))))
            {
                return false;
            }
            return true;
        }

        #region		□ CanCompactSetting

        /// <summary>
        /// [コンパクトモード設定]オプションを実行できるか
        /// </summary>
        [XmlIgnore]
        public override bool CanCompactSetting
        {
            // Compact setting, basic setting and form overlay are all switched off for this object
            // type.
            get { return false; }
        }

        #endregion

        #region		□ CanBasicSetting

        /// <summary>
        /// [基本設定]オプションを実行できるか
        /// </summary>
        [XmlIgnore]
        public override bool CanBasicSetting
        {
            get { return false; }
        }

        #endregion

        #region		□ CanFormOverLay

        /// <summary>
        /// [上書き]を適応できるか
        /// </summary>
        [XmlIgnore]
        public override bool CanFormOverLay
        {
            get { return false; }
        }

        #endregion

        #region		□ IsIgnoreSerializationMLV6Ver1

        /// <summary>
        /// MLV6の「CommunicationBand」,「CommunicationBandSettings」Ver開発環境向けシリアライズ回避フラグ
        /// </summary>
        [XmlIgnore]
        public bool IsIgnoreSerializationMLV6Ver1
        {
            get { return m_bIsIgnoreSerializationMLV6Ver1; }
            set
            {
                if (value != m_bIsIgnoreSerializationMLV6Ver1)
                {
                    m_bIsIgnoreSerializationMLV6Ver1 = value;
                    NotifyPropertyChanged("IsIgnoreSerializationMLV6Ver1");
                }
            }
        }

        #endregion

        #region		□ IsIgnoreSerializationMLV6Ver5

        /// <summary>
        /// MLV6の「InputFormat」Ver開発環境向けシリアライズ回避フラグ
        /// </summary>
        [XmlIgnore]
        public bool IsIgnoreSerializationMLV6Ver5
        {
            get { return m_bIsIgnoreSerializationMLV6Ver5; }
            set
            {
                if (value != m_bIsIgnoreSerializationMLV6Ver5)
                {
                    m_bIsIgnoreSerializationMLV6Ver5 = value;
                    NotifyPropertyChanged("IsIgnoreSerializationMLV6Ver5");
                }
            }
        }

        #endregion

		#endregion

		#region			■■■  public メソッド ■■■

		/// <summary>
		/// オブジェクトを複製する
		/// </summary>
		/// <returns>複製されたオブジェクト</returns>
		public override Object Clone()
		{
			//基底クラスのメソッドを実行して複製
			Rfid copy = (Rfid)base.Clone();

            // Values are copied through the setters, so the copy raises a change notification for
            // each value that differs from its current one.
            copy.DataType = DataType;
            copy.PasteData = PasteData;
            copy.VariableReference = VariableReference;
            // The variable number is cloned and written straight to the field, so the copy gets
            // its own instance without a notification; a null number stays null.
            if (VariableNumber != null)
            {
                copy.m_oVariableNumber = VariableNumber.Clone() as VariableNumber;
            }
            else
            {
                copy.m_oVariableNumber = null;
            }
            copy.VariablePrefix = VariablePrefix;
            copy.VariableSuffix = VariableSuffix;
            copy.IsRemoveTrailingSpaces = IsRemoveTrailingSpaces;
            copy.InputFormat = InputFormat;

            copy.InletType = InletType;
            copy.TagErrorIgnore = TagErrorIgnore;
            copy.TagErrorIgnoreNumber = TagErrorIgnoreNumber;
            copy.CommunicationBand = CommunicationBand;
            // Only a UHFSettings is deep-cloned here; any other settings object is left on the
            // copy as base.Clone produced it.
            try
            {
                if (CommunicationBandSettings is UHFSettings)
                {
                    copy.m_oCommunicationBandSettings = (CommunicationBandSettings as UHFSettings).Clone() as UHFSettings;
                }
            }
            catch (Exception)
            {
                throw new Exception();
            }

            return copy;
		}

		#endregion

		#region		■■■  オーバーライド ■■■

		#region			■  Variableを参照する項目を操作する

		/// <summary>
		/// 指定した変数が見つかった時、指定した変数をインポートした変数に切り替える
		/// </summary>
		/// <param name="oGlobalVariableNumber">大域変数</param>
		/// <param name="oLocalVariableNumber">局所変数</param>
		/// <remarks>大域変数が切替え対象になります</remarks>
		public override void ImportVariable(VariableNumber oGlobalVariableNumber, VariableNumber oLocalVariableNumber)
		{
			// 基底クラスの実装を実行
			base.ImportVariable(oGlobalVariableNumber, oLocalVariableNumber);

			// A global reference that matches the imported global variable becomes local and gets
			// its own clone of the local number, so the caller's instance isn't shared.
			// VariableNumber must be non-null here, since Equals is called on it.
			if (VariableReference == EnumVariableReference.Global && VariableNumber.Equals(oGlobalVariableNumber))
			{
				VariableReference = EnumVariableReference.Local;
				VariableNumber = oLocalVariableNumber.Clone() as VariableNumber;
			}

            // The EPC and USER entries of the UHF settings get the same switch, each tested on its
            // own. The values are read into locals and changed, then all four are written back
            // whether or not anything changed. This runs whatever CommunicationBand is.
            if (m_oCommunicationBandSettings is UHFSettings)
            {
                UHFSettings oUHFSetting = m_oCommunicationBandSettings as UHFSettings;

                EnumVariableReference enumVariableReferenceEpcTemp = oUHFSetting.VariableReferenceEPC;
                EnumVariableReference enumVariableReferenceUserTemp = oUHFSetting.VariableReferenceUSER;
                VariableNumber oVariableNumberEpcTemp = oUHFSetting.VariableNumberEPC;
                VariableNumber oVariableNumberUserTemp = oUHFSetting.VariableNumberUSER;

                if (enumVariableReferenceEpcTemp == EnumVariableReference.Global && oVariableNumberEpcTemp.Equals(oGlobalVariableNumber))
                {
                    enumVariableReferenceEpcTemp = EnumVariableReference.Local;
                    oVariableNumberEpcTemp = oLocalVariableNumber.Clone() as VariableNumber;
                }
                if (enumVariableReferenceUserTemp == EnumVariableReference.Global && oVariableNumberUserTemp.Equals(oGlobalVariableNumber))
                {
                    enumVariableReferenceUserTemp = EnumVariableReference.Local;
                    oVariableNumberUserTemp = oLocalVariableNumber.Clone() as VariableNumber;
                }
                oUHFSetting.VariableReferenceEPC = enumVariableReferenceEpcTemp;
                oUHFSetting.VariableReferenceUSER = enumVariableReferenceUserTemp;
                oUHFSetting.VariableNumberEPC = oVariableNumberEpcTemp;
                oUHFSetting.VariableNumberUSER = oVariableNumberUserTemp;
            }
		}

		/// <summary>
		/// 指定した変数が見つかった時、指定した変数をエクスポートした変数に切り替える
		/// </summary>
		/// <param name="oLocalVariableNumber">局所変数</param>
		/// <param name="oGlobalVariableNumber">大域変数</param>
		/// <remarks>局所変数が切替え対象になります</remarks>
		public override void ExportVariable(VariableNumber oLocalVariableNumber, VariableNumber oGlobalVariableNumber)
		{
			// 基底クラスの実装を実行
			base.ExportVariable(oLocalVariableNumber, oGlobalVariableNumber);

			// Reverse of ImportVariable: a matching local reference becomes global. The passed
			// global instance itself is stored, not a clone, so it is shared with the caller.
			if (VariableReference == EnumVariableReference.Local && VariableNumber.Equals(oLocalVariableNumber))
			{
				VariableReference = EnumVariableReference.Global;
				VariableNumber = oGlobalVariableNumber;
			}

            // Same EPC/USER handling as in ImportVariable, again storing the caller's global
            // instance without cloning.
            if (m_oCommunicationBandSettings is UHFSettings)
            {
                UHFSettings oUHFSetting = m_oCommunicationBandSettings as UHFSettings;

                EnumVariableReference enumVariableReferenceEpc = oUHFSetting.VariableReferenceEPC;
                EnumVariableReference enumVariableReferenceUser = oUHFSetting.VariableReferenceUSER;
                VariableNumber oVariableNumberEpc = oUHFSetting.VariableNumberEPC;
                VariableNumber oVariableNumberUser = oUHFSetting.VariableNumberUSER;

                if (enumVariableReferenceEpc == EnumVariableReference.Local && oVariableNumberEpc.Equals(oLocalVariableNumber))
                {
                    enumVariableReferenceEpc = EnumVariableReference.Global;
                    oVariableNumberEpc = oGlobalVariableNumber;
                }
                if (enumVariableReferenceUser == EnumVariableReference.Local && oVariableNumberUser.Equals(oLocalVariableNumber))
                {
                    enumVariableReferenceUser = EnumVariableReference.Global;
                    oVariableNumberUser = oGlobalVariableNumber;
                }
                oUHFSetting.VariableReferenceEPC = enumVariableReferenceEpc;
                oUHFSetting.VariableReferenceUSER = enumVariableReferenceUser;
                oUHFSetting.VariableNumberEPC = oVariableNumberEpc;
                oUHFSetting.VariableNumberUSER = oVariableNumberUser;
            }
		}

		#endregion

		#region			■  大域/局所変数情報取得

		/// <summary>
		/// 大域/局所変数番号一覧を取得する
		/// </summary>
		public override List<VariableNumber> GetGlobalVariableNumbers()
		{
			List<VariableNumber> objResult = base.GetGlobalVariableNumbers();

			// Adds valid global references to the base list. Unlike GetLocalVariableNumbers, no
			// CommunicationBand test is made, so the HF variable and the UHF EPC/USER variables
			// are each added whenever their own conditions hold. If EPC and USER refer to the same
			// global variable, it appears twice.
			if (DataType == EnumDataType.Variable && VariableReference == EnumVariableReference.Global
				&& VariableNumber != null && VariableNumber.IsValid)
			{
				objResult.Add(VariableNumber);
			}

            if (m_oCommunicationBandSettings is UHFSettings)
            {
                UHFSettings oUHFSetting = m_oCommunicationBandSettings as UHFSettings;

                EnumVariableReference enumVariableReferenceEpc = oUHFSetting.VariableReferenceEPC;
                EnumVariableReference enumVariableReferenceUser = oUHFSetting.VariableReferenceUSER;
                VariableNumber oVariableNumberEpc = oUHFSetting.VariableNumberEPC;
                VariableNumber oVariableNumberUser = oUHFSetting.VariableNumberUSER;

                if (oUHFSetting.DataTypeUHF == EnumDataType.Variable && enumVariableReferenceEpc == EnumVariableReference.Global && oVariableNumberEpc != null && oVariableNumberEpc.IsValid)
                {
                    objResult.Add(oVariableNumberEpc);
                }
                if (oUHFSetting.DataTypeUHF == EnumDataType.Variable && enumVariableReferenceUser == EnumVariableReference.Global && oVariableNumberUser != null && oVariableNumberUser.IsValid)
                {
                    objResult.Add(oVariableNumberUser);
                }
            }

			return objResult;
		}

		/// <summary>
		/// 大域/局所変数番号一覧を取得する
		/// </summary>
		public override List<VariableNumber> GetLocalVariableNumbers()
		{
			List<VariableNumber> objResult = base.GetLocalVariableNumbers();

            // Local references come only from the active band. HF reads the fields of this class.
            // UHF reads the settings, whose own CommunicationBand must also be UHF.
            if (CommunicationBand == EnumCommunicationBand.HF)
            {
                if (DataType == EnumDataType.Variable
                    && VariableReference == EnumVariableReference.Local
                    && VariableNumber != null && VariableNumber.IsValid)
                {
                    objResult.Add(VariableNumber);
                }
            }
            else
            {
                if (m_oCommunicationBandSettings is UHFSettings)
                {
                    UHFSettings oUHFSetting = m_oCommunicationBandSettings as UHFSettings;

                    // The UHFSettings object carries its own CommunicationBand, checked here in
                    // addition to this object's band.
                    if (oUHFSetting.CommunicationBand == EnumCommunicationBand.UHF)
                    {
                        EnumVariableReference enumVariableReferenceEpc = oUHFSetting.VariableReferenceEPC;
                        EnumVariableReference enumVariableReferenceUser = oUHFSetting.VariableReferenceUSER;
                        VariableNumber oVariableNumberEpc = oUHFSetting.VariableNumberEPC;
                        VariableNumber oVariableNumberUser = oUHFSetting.VariableNumberUSER;

                        if (oUHFSetting.DataTypeUHF == EnumDataType.Variable
                            && enumVariableReferenceEpc == EnumVariableReference.Local
                            && oVariableNumberEpc != null && oVariableNumberEpc.IsValid)
                        {
                            objResult.Add(oVariableNumberEpc);
                        }
                        if (oUHFSetting.DataTypeUHF == EnumDataType.Variable
                            && enumVariableReferenceUser == EnumVariableReference.Local
                            && oVariableNumberUser != null && oVariableNumberUser.IsValid)
                        {
                            objResult.Add(oVariableNumberUser);
                        }
                    }
                }
            }

			return objResult;
		}

		#endregion

        #region			■  プレフィクス+サフィックス情報取得

        /// <summary>
        /// プレフィクス+サフィックスを取得する
        /// </summary>
        /// <param name="sVariablePrefix">プレフィクス</param>
        /// <param name="sVariableSuffix">サフィックス</param>
        /// <returns>true=取得できた, false=取得できない</returns>
        public override bool GetVariableWithText(out string sVariablePrefix, out string sVariableSuffix)
        {
            // 基底クラスを実行
            base.GetVariableWithText(out sVariablePrefix, out sVariableSuffix);

            // The base call fills the out parameters first, so they hold the base values when
            // false is returned. With DataType Variable and a prefix or suffix set, they are
            // replaced and true is returned.
            if (HasVariableWithText)
            {
                sVariablePrefix = this.VariablePrefix;
                sVariableSuffix = this.VariableSuffix;
                return true;
            }

            return false;
        }

		#endregion

        #region			■ 変数が変更された

        /// <summary>
        /// 変数が変更された
        /// </summary>
        public override void VariableChanged()
        {
            // 基底クラスを実行
            base.VariableChanged();

            // For a local reference whose variable the manager no longer has, Number is set to 0
            // on the existing VariableNumber instance. Global references are left as they are, and
            // the UHF EPC/USER numbers aren't checked here.
            if (VariableReference == EnumVariableReference.Local)
            {
                if (!Manager.Variable.HasVariable(VariableNumber))
                {
                    VariableNumber.Number = 0;
                }
            }
            // These notifications are raised even when nothing changed, so bound views re-read the
            // name, reference and DataString after any variable edit.
            NotifyPropertyChanged("VariableNumber");
            NotifyPropertyChanged("VariableName");
            NotifyPropertyChanged("VariableReference");
            NotifyPropertyChanged("DataString");
        }

        #endregion

        /// <summary>
        /// UHFの設定が変更された
        /// </summary>
        public void UHFSettingsChanged()
        {
            // Neither UHFSettings nor UHFData is a property of this class; listeners match these
            // names to react to edits made inside the settings object.
            NotifyPropertyChanged("UHFSettings");
        }

        /// <summary>
        /// UHFのデータが変更された
        /// </summary>
        public void UHFDataChanged()
        {
            NotifyPropertyChanged("UHFData");
        }

		#endregion

        #region		■■■  private メソッド ■■■

        #region			■  最大データ長

        /// <summary>
        /// HF データ 最大長 (バイト)
        /// </summary>
        public int MaxDataBytes
        {
            get
            {
                // HF capacity by inlet type: 112, 316 or 256 bytes; any other inlet type gives 0.
                switch (InletType)
                {
                    case EnumInletType.I_CODE_SLI:
                        return 112;

                    case EnumInletType.I_CODE_SLIX2:
                        return 316;

                    case EnumInletType.TAG_IT_HF_I:
                        return 256;

                    default:
                        return 0;
                }
            }
        }

        /// <summary>
        /// HF データ 最大長 (HEX)
        /// </summary>
        public int MaxDataBytesHEX
        {
            get
            {
                // Two hex digits per byte, so always twice MaxDataBytes: 112 bytes gives 224, 256
                // gives 512.
                switch (InletType)
                {
                    case EnumInletType.I_CODE_SLI:
                        return 224;

                    case EnumInletType.I_CODE_SLIX2:
                        return 632;

                    case EnumInletType.TAG_IT_HF_I:
                        return 512;

                    default:
                        return 0;
                }
            }
        }

        /// <summary>
        /// HF データ 最大長 (BINARY)
        /// </summary>
        public int MaxDataBytesBinary
        {
            get
            {
                // One character per bit, so eight times MaxDataBytes: 112 bytes gives 896, 316
                // gives 2528.
                switch (InletType)
                {
                    case EnumInletType.I_CODE_SLI:
                        return 896;

                    case EnumInletType.I_CODE_SLIX2:
                        return 2528;

                    case EnumInletType.TAG_IT_HF_I:
                        return 2048;

                    default:
                        return 0;
                }
            }
        }

        /// <summary>
        /// UHF EPC 最大長
        /// </summary>
        public int MaxDataBytesEPC
        {
            get
            {
                int nMaxDataBytes = 0;

                // Chip and input format both come from the UHF settings, not from this object's
                // InputFormat. In every branch HEX is twice ASCII and BINARY is eight times ASCII;
                // M730, for example, gives 16, 32 and 128. Without UHFSettings the limit is 0.
                if (m_oCommunicationBandSettings is UHFSettings)
                {
                    UHFSettings oUHFSettings = m_oCommunicationBandSettings as UHFSettings;
                    EnumICChip enumICChip = oUHFSettings.ICChip;

                    // Any chip not named falls into the None branch through default and gets the
                    // largest EPC limits, 62, 124 and 496.
                    switch (enumICChip)
                    {
                        case EnumICChip.MonzaR6:
                            switch (oUHFSettings.InputFormat)
                            {
                                case EnumInputFormat.HEX:
                                    nMaxDataBytes = 24;
                                    break;
                                case EnumInputFormat.BINARY:
                                    nMaxDataBytes = 96;
                                    break;
                                case EnumInputFormat.ASCII:
                                default:
                                    nMaxDataBytes = 12;
                                    break;
                            }
                            break;
                        case EnumICChip.M730:
                            switch (oUHFSettings.InputFormat)
                            {
                                case EnumInputFormat.HEX:
                                    nMaxDataBytes = 32;
                                    break;
                                case EnumInputFormat.BINARY:
                                    nMaxDataBytes = 128;
                                    break;
                                case EnumInputFormat.ASCII:
                                default:
                                    nMaxDataBytes = 16;
                                    break;
                            }
                            break;
                        case EnumICChip.M750:
                            switch (oUHFSettings.InputFormat)
                            {
                                case EnumInputFormat.HEX:
                                    nMaxDataBytes = 24;
                                    break;
                                case EnumInputFormat.BINARY:
                                    nMaxDataBytes = 96;
                                    break;
                                case EnumInputFormat.ASCII:
                                default:
                                    nMaxDataBytes = 12;
                                    break;
                            }
                            break;
                        case EnumICChip.None:
                        default:
                            switch (oUHFSettings.InputFormat)
                            {
                                case EnumInputFormat.HEX:
                                    nMaxDataBytes = 124;
                                    break;
                                case EnumInputFormat.BINARY:
                                    nMaxDataBytes = 496;
                                    break;
                                case EnumInputFormat.ASCII:
                                default:
                                    nMaxDataBytes = 62;
                                    break;
                            }
                            break;
                    }
                }

                return nMaxDataBytes;
            }
        }

        /// <summary>
        /// UHF EPC 最大長（書込み前のデータ）
        /// </summary>
        public int MaxDataBitEPC
        {
            get
            {
                int nMaxDataBitEPC = 0;

                if (m_oCommunicationBandSettings is UHFSettings)
                {
                    UHFSettings oUHFSettings = m_oCommunicationBandSettings as UHFSettings;
                    EnumICChip enumICChip = oUHFSettings.ICChip;

                    // The bit counts equal the BINARY limits of MaxDataBytesEPC for each chip (96,
                    // 128, 96, 496) and don't depend on the input format.
                    switch (enumICChip)
                    {
                        case EnumICChip.MonzaR6:
                            nMaxDataBitEPC = 96;
                            break;
                        case EnumICChip.M730:
                            nMaxDataBitEPC = 128;
                            break;
                        case EnumICChip.M750:
                            nMaxDataBitEPC = 96;
                            break;
                        case EnumICChip.None:
                        default:
                            nMaxDataBitEPC = 496;
                            break;
                    }
                }

                return nMaxDataBitEPC;
            }
        }

        /// <summary>
        /// UHF EPC	最小長
        /// </summary>
        public int MinDataBytesEPC
        {
            get
            {
                int nMinDataBytes = 0;

                if (m_oCommunicationBandSettings is UHFSettings)
                {
                    UHFSettings oUHFSettings = m_oCommunicationBandSettings as UHFSettings;
                    EnumICChip enumICChip = oUHFSettings.ICChip;

                    // MonzaR6 needs at least 4 ASCII, 8 HEX or 32 BINARY characters; None, M730
                    // and M750 need 2, 4 or 16. A chip outside these cases matches no branch and
                    // gives 0.
                    switch (enumICChip)
                    {
                        case EnumICChip.MonzaR6:
                            switch (oUHFSettings.InputFormat)
                            {
                                case EnumInputFormat.HEX:
                                    nMinDataBytes = 8;
                                    break;
                                case EnumInputFormat.BINARY:
                                    nMinDataBytes = 32;
                                    break;
                                case EnumInputFormat.ASCII:
                                default:
                                    nMinDataBytes = 4;
                                    break;
                            }
                            break;
                        case EnumICChip.None:
                        case EnumICChip.M730:
                        case EnumICChip.M750:
                            switch (oUHFSettings.InputFormat)
                            {
                                case EnumInputFormat.HEX:
                                    nMinDataBytes = 4;
                                    break;
                                case EnumInputFormat.BINARY:
                                    nMinDataBytes = 16;
                                    break;
                                case EnumInputFormat.ASCII:
                                default:
                                    nMinDataBytes = 2;
                                    break;
                            }
                            break;
                    }
                }

                return nMinDataBytes;
            }
        }

        /// <summary>
        /// UHF USER 最大長
        /// </summary>
        public int MaxDataBytesUSER
        {
            get
            {
                int nMaxDataBytes = 0;

                if (m_oCommunicationBandSettings is UHFSettings)
                {
                    UHFSettings oUHFSettings = m_oCommunicationBandSettings as UHFSettings;
                    EnumICChip enumICChip = oUHFSettings.ICChip;

                    // Only M750 and None have USER limits; MonzaR6, M730 and any other chip give
                    // 0. This matches DataString, which shows USER data only for None and M750.
                    switch (enumICChip)
                    {
                        case EnumICChip.M750:
                            switch (oUHFSettings.InputFormat)
                            {
                                case EnumInputFormat.HEX:
                                    nMaxDataBytes = 8;
                                    break;
                                case EnumInputFormat.BINARY:
                                    nMaxDataBytes = 32;
                                    break;
                                case EnumInputFormat.ASCII:
                                default:
                                    nMaxDataBytes = 4;
                                    break;
                            }
                            break;
                        case EnumICChip.None:
                            switch (oUHFSettings.InputFormat)
                            {
                                case EnumInputFormat.HEX:
                                    nMaxDataBytes = 2048;
                                    break;
                                case EnumInputFormat.BINARY:
                                    nMaxDataBytes = 8192;
                                    break;
                                case EnumInputFormat.ASCII:
                                default:
                                    nMaxDataBytes = 1024;
                                    break;
                            }
                            break;
                    }
                }

                return nMaxDataBytes;
            }
        }

        /// <summary>
        /// UHF USER 最小長
        /// </summary>
        public int MinDataBytesUSER
        {
            get
            {
                int nMinDataBytes = 0;

                if (m_oCommunicationBandSettings is UHFSettings)
                {
                    UHFSettings oUHFSettings = m_oCommunicationBandSettings as UHFSettings;
                    EnumICChip enumICChip = oUHFSettings.ICChip;

                    // Same chips as MaxDataBytesUSER: None and M750 need 2, 4 or 16 characters
                    // depending on format, and every other chip gives 0.
                    switch (enumICChip)
                    {
                        case EnumICChip.None:
                        case EnumICChip.M750:
                            switch (oUHFSettings.InputFormat)
                            {
                                case EnumInputFormat.HEX:
                                    nMinDataBytes = 4;
                                    break;
                                case EnumInputFormat.BINARY:
                                    nMinDataBytes = 16;
                                    break;
                                case EnumInputFormat.ASCII:
                                default:
                                    nMinDataBytes = 2;
                                    break;
                            }
                            break;
                    }
                }

                return nMinDataBytes;
            }
        }

        #endregion
        
        #region			■  変換できない文字をエスケープ処理して印字履歴用データを返す

        /// <summary>変換できない文字をエスケープ処理して印字履歴用データを返す</summary>
        /// <param name="value">データ</param>
        /// <param name="mlEncoding">印刷文字コード等</param>
        public string GetPrintHistoryValue(string value, MLEncoding mlEncoding)
        {
            // Encodes the value with the print encoding through CommandBuilder.GetByteData, then
            // decodes the bytes with that same encoding. The history string therefore holds the
            // text after this round trip, including whatever GetByteData does to characters the
            // encoding can't represent.
            byte[] btCommnandBuffer = CommandBuilder.GetByteData(value, mlEncoding.Encoding, false);
            return mlEncoding.Encoding.GetString(btCommnandBuffer);
        }

        #endregion

        #region			■  オブジェクト別データ文字列取得

        /// <summary>
        /// (貼付け)(RFID : EPC+USER) データ文字列取得
        /// </summary>
        /// <returns></returns>
        private string GetDataStringForRfidEPCUSERPaste()
        {
            try
            {
                if (!(m_oCommunicationBandSettings is UHFSettings))
                {
                    return string.Empty;
                }

                UHFSettings oUHFSettings = m_oCommunicationBandSettings as UHFSettings;

                // Newlines are removed from each part and each is cut with LibString.Left to 64
                // characters before being put into the resource format.
                string sEPC = LibString.TrimNewLine(oUHFSettings.PasteDataEPC);
                sEPC = LibString.Left(sEPC, 64);
                string sUSER = LibString.TrimNewLine(oUHFSettings.PasteDataUSER);
                sUSER = LibString.Left(sUSER, 64);

                return Manager.Design.GetBaseString("ObjectData.RFIDEpcUser", sEPC, sUSER);
            }
            catch
            {
                // Any exception while building the string yields an empty string instead of
                // reaching the caller.
                return string.Empty;
            }
        }

        /// <summary>
        /// (貼付け)(RFID : EPC) データ文字列取得
        /// </summary>
        /// <returns></returns>
        private string GetDataStringForRfidEPCPaste()
        {
            try
            {
                if (!(m_oCommunicationBandSettings is UHFSettings))
                {
                    return string.Empty;
                }
                // EPC only, with the same newline trimming and 64-character cut as the EPC+USER
                // version.
                string sEPC = LibString.TrimNewLine((m_oCommunicationBandSettings as UHFSettings).PasteDataEPC);
                sEPC = LibString.Left(sEPC, 64);

                return Manager.Design.GetBaseString("ObjectData.RFIDEpc", sEPC);
            }
            catch
            {
                return string.Empty;
            }
        }

        #endregion

        #region			■  HF 以外の変数参照対象を参照先の状況に応じて取得する

        /// <summary>
        /// Decides Local or Global, valid or invalid, for UHF variable data. For None and M750 both
        /// EPC and USER count: the result is Global if either reference is Global, and valid if
        /// either number is valid. So EPC Local with a valid number plus USER Global with an
        /// invalid one gives Global, not GlobalInValid. MonzaR6 and M730 look at EPC only, and any
        /// other chip gives Other.
        /// </summary>
        private EnumDataReferenceType GetVariableReferenceUHF(UHFSettings oUHFSettings)
        {
            switch (oUHFSettings.ICChip)
            {
                case EnumICChip.None:
                case EnumICChip.M750:
                    if (oUHFSettings.VariableReferenceEPC == EnumVariableReference.Global
                        || oUHFSettings.VariableReferenceUSER == EnumVariableReference.Global)
                    {
                        // Both the EPC and USER numbers are read without null tests, so both must
                        // be set for these chips.
                        if (oUHFSettings.VariableNumberEPC.IsValid
                            || oUHFSettings.VariableNumberUSER.IsValid)
                        {
                            return EnumDataReferenceType.Global;
                        }
                        return EnumDataReferenceType.GlobalInValid;
                    }
                    else
                    {
                        if (oUHFSettings.VariableNumberEPC.IsValid
                            || oUHFSettings.VariableNumberUSER.IsValid)
                        {
                            return EnumDataReferenceType.Local;
                        }
                        return EnumDataReferenceType.LocalInValid;
                    }
                case EnumICChip.MonzaR6:
                case EnumICChip.M730:
                    if (oUHFSettings.VariableReferenceEPC == EnumVariableReference.Global)
                    {
                        if (oUHFSettings.VariableNumberEPC.IsValid)
                        {
                            return EnumDataReferenceType.Global;
                        }
                        return EnumDataReferenceType.GlobalInValid;
                    }
                    else
                    {
                        if (oUHFSettings.VariableNumberEPC.IsValid)
                        {
                            return EnumDataReferenceType.Local;
                        }
                        return EnumDataReferenceType.LocalInValid;
                    }
            }

            return EnumDataReferenceType.Other;
        }

        #endregion

		#endregion
    }

	#endregion
}
