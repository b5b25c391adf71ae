/*
 * Carries the basic attributes of one symbol: its group, type, localizable name and enabled flag,
 * each stored as an XML element. Defaults are Unknown, Unknown, null and false; after
 * formatter-based deserialization both enum fields are passed to
 * EnumValidation.DoValidateDefinedEnumValue. TitleText and ParameterText supply the first four
 * quoted, tab-separated columns of a symbol's row in the filter parameter table.
 */
#region Using Directives
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;
#endregion // Using Directives

namespace TELRIVIA.MLV5.Common.Printer
{
    /// <summary>
    /// シンボル基本情報クラス
    /// </summary>
    [Serializable]
    [XmlType( Namespace = "http://www.printvendor.example/MLV5/SymbolListSchema" )]
    public class SymbolBasic
    {
        #region Private Members
        private EnumSymbolGroup m_eGroup;
        private EnumSymbolTypes m_eType;
        private LocalizeString m_lsName;
        private bool m_bEnable;
        #endregion // Private Members

        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        public SymbolBasic()
        {
            // The XML serializer creates instances through this constructor, so any element absent
            // from the file keeps its default.
            this.Initialize();
        }
        #endregion // Constructors

		#region Serialize Methods
		/// <summary>
		/// デシリアライズ時に呼ばれる初期化メソッド
		/// </summary>
		/// <param name="context">Serialize context.</param>
		[OnDeserializing]
        protected void OnDeserializing(StreamingContext context)
        {
            this.Initialize();
        }

		/// <summary>
		/// Runs after the fields are restored, so the validation sees the deserialized group and
		/// type rather than the Unknown defaults set by Initialize.
		/// </summary>
		[OnDeserialized]
		protected void OnDeserialized(StreamingContext context)
		{
			TELRIVIA.MLV5.Common.File.EnumValidation.DoValidateDefinedEnumValue(this.m_eGroup);
			TELRIVIA.MLV5.Common.File.EnumValidation.DoValidateDefinedEnumValue(this.m_eType);
		}

		/// <summary>
		/// 初期化メソッド
		/// </summary>
		protected void Initialize()
        {
            // Unknown marks a group or type that was never set; Symbols.GetGroup also returns
            // Unknown when no enabled symbol matches.
            this.m_eGroup = EnumSymbolGroup.Unknown;
            this.m_eType = EnumSymbolTypes.Unknown;
            this.m_lsName = null;
            this.m_bEnable = false;
        }
        #endregion // Serialize Methods

        #region Public Properties
        /// <summary>
        /// シンボルグループ情報への参照／設定
        /// </summary>
        [XmlElement("Group")]
        public EnumSymbolGroup Group
        {
            get
            {
                return this.m_eGroup;
            }
            set
            {
                this.m_eGroup = value;
            }
        }

        /// <summary>
        /// シンボルタイプ情報への参照／設定
        /// </summary>
        [XmlElement("Type")]
        public EnumSymbolTypes Type
        {
            get
            {
                return this.m_eType;
            }
            set
            {
                this.m_eType = value;
            }
        }

        /// <summary>
        /// シンボル名情報への参照／設定
        /// </summary>
        [XmlElement("Name")]
        public LocalizeString Name
        {
            get
            {
                return this.m_lsName;
            }
            set
            {
                this.m_lsName = value;
            }
        }

        /// <summary>
        /// 有効/無効情報への参照／設定
        /// </summary>
        [XmlElement("Enable")]
        public bool Enable
        {
            // Symbols' indexers skip any symbol whose flag is false, so a disabled entry cannot be
            // found by type.
            get
            {
                return this.m_bEnable;
            }
            set
            {
                this.m_bEnable = value;
            }
        }
        #endregion // Public Properties

        #region Filter Parameter Table Properties
        /// <summary>
        /// フィルタ設定テーブル作成用の指定機能列情報への参照
        /// </summary>
        [XmlIgnore]
        public string TitleText
        {
            get
            {
                // Fixed labels in the same column order as ParameterText: group, type, name,
                // enabled flag.
                return string.Format("\"{0}\"\t\"{1}\"\t\"{2}\"\t\"{3}\""
                    , "シンボルグループ"
                    , "シンボルタイプ"
                    , "シンボル名"
                    , "有効/無効");
            }
        }

        /// <summary>
        /// フィルタ設定テーブル作成用の選択機能情報への参照
        /// </summary>
        [XmlIgnore]
        public string ParameterText
        {
            get
            {
                // Enums print as their names, the bool as True or False, and a null name as
                // nothing between its quotes, e.g. "Barcode", "Code128", "" and "True" separated
                // by tabs.
                return string.Format("\"{0}\"\t\"{1}\"\t\"{2}\"\t\"{3}\""
                    , this.m_eGroup
                    , this.m_eType
                    , this.m_lsName
                    , this.m_bEnable
                );
            }
        }
        #endregion // Filter Parameter Table Properties
    }
}
