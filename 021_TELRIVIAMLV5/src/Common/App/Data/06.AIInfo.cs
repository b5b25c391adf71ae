/*
 * Holds AI definitions and the templates that group them, as change-notifying data objects with a
 * typed collection for each. AIInfo carries one AI's number, name, variable name and format
 * strings. AITemplateInfo carries a configuration's names, description, three permission flags and
 * an ArrayOfAIInfo of its AIs. Both classes reset their fields through Initialize, from the
 * constructor and again just before binary deserialization, so values missing from a stream keep
 * their empty defaults. Cloning a template deep-copies its AI list through ArrayOfAIInfo.Clone,
 * and OutputParam writes a template's lines followed by each of its AIs' lines.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace TELRIVIA.MLV5.Common.App.Data
{
    /// <summary>
    /// AI情報クラス .
    /// </summary>
    [Serializable]
    public class AIInfo : MLDataBase
        , ICloneable
    {
        /// <summary>
        /// 属性：AI識別番号 を取得、設定します。
        /// </summary>
        private string m_sAINumber;

        /// <summary>
        /// 属性：AIデータ名 を取得、設定します。
        /// </summary>
        private string m_sAIDataName;

        /// <summary>
        /// 属性：AIデータ名(ローカライズ用) を取得、設定します。
        /// </summary>
        private LocalizeString m_oLocalizeAIDataName;

        /// <summary>
        /// 属性：表示書式設定 を取得、設定します。
        /// </summary>
        private string m_sDisplayFormat;

        /// <summary>
        /// 属性：チェック書式 を取得、設定します。
        /// </summary>
        private string m_sCheckFormat;

        #region プロパティ

        /// <summary>
        /// 属性：AI識別番号 を取得、設定します。
        /// </summary>
        public string AINumber
        {
            get 
            {
                return m_sAINumber;
            }
            set
            {
                // Strings compare by value here, so assigning text equal to the current value
                // raises no change notification; the other notifying setters use the same guard.
                if (value != m_sAINumber)
                {
                    m_sAINumber = value;
                    NotifyPropertyChanged("AINumber");
                }
            }
        }

        /// <summary>
        /// 属性：AIデータ名 を取得、設定します。
        /// </summary>
        public string AIDataName
        {
            get 
            {
                return m_sAIDataName;
            }
            set
            {
                if (value != m_sAIDataName)
                {
                    m_sAIDataName = value;
                    NotifyPropertyChanged("AIDataName");
                }
            }
        }
        
        /// <summary>
        /// 属性：AIデータ名(ローカライズ用) を取得、設定します。
        /// </summary>
        public LocalizeString LocalizeAIDataName
        {
            get
            {
                return m_oLocalizeAIDataName;
            }
            set
            {
                // Unlike the string properties, this setter raises no NotifyPropertyChanged.
                // Initialize never sets this field, so it stays null until assigned.
                m_oLocalizeAIDataName = value;
            }
        }

        /// <summary>
        /// 属性：変数名 を取得、設定します。
        /// </summary>
        [XmlIgnore]
        public string VariableName
        {
            // The backing field is marked NonSerialized and the property XmlIgnore, so a
            // deserialized AIInfo ends up with an empty VariableName, either from Initialize in
            // OnDeserializing or from the constructor. Clone still copies it.
            get 
            {
                return m_sVariableName;
            }
            set
            {
                if (value != m_sVariableName)
                {
                    m_sVariableName = value;
                    NotifyPropertyChanged("VariableName");
                }
            }
        }


        /// <summary>
        /// 属性：変数名 を取得、設定します。
        /// </summary>
        [NonSerialized]
        private string m_sVariableName;


        /// <summary>
        /// 属性：表示書式設定 を取得、設定します。
        /// </summary>
        public string DisplayFormat
        {
            get 
            {
                return m_sDisplayFormat;
            }
            set
            {
                if (value != m_sDisplayFormat)
                {
                    m_sDisplayFormat = value;
                    NotifyPropertyChanged("DisplayFormat");
                }
            }
        }

        /// <summary>
        /// 属性：チェック書式 を取得、設定します。
        /// </summary>
        public string CheckFormat
        {
            get 
            {
                return m_sCheckFormat;
            }
            set
            {
                if (value != m_sCheckFormat)
                {
                    m_sCheckFormat = value;
                    NotifyPropertyChanged("CheckFormat");
                }
            }
        }
        #endregion

        #region メソッド (Protected)
        /// <summary>
        /// メソッド：デシリアライズ時の処理を実行します。
        /// </summary>
        /// <param name="context">StreamingContext</param>
        /// <returns>処理なし</returns>
        [OnDeserializing]
        protected void OnDeserializing(StreamingContext context)
        {
            // Runs before the formatter fills the fields, so any field absent from the stream,
            // including the non-serialized variable name, keeps the empty string that Initialize
            // sets.
            Initialize();
        }
        #endregion
        #region メソッド (Private)
        /// <summary>
        /// メソッド：初期化を実行します。
        /// </summary>
        /// <param name="なし">処理なし</param>
        /// <returns>処理なし</returns>
        protected void Initialize()
        {
            // Strings start empty rather than null; the localized name is not reset here, so it is
            // null after construction.
            m_sAINumber = string.Empty;
            m_sAIDataName = string.Empty;
            m_sVariableName = string.Empty;
            m_sDisplayFormat = string.Empty;
            m_sCheckFormat = string.Empty;

        }
        #endregion

        #region コンストラクタ/デストラクタ
        /// <summary>
        /// 初期化を行います.
        /// </summary>
        public AIInfo()
        {
            // Shares Initialize with OnDeserializing so that both creation paths start from the
            // same empty state.
            Initialize();
        }
        #endregion
        #region ICloneable メンバ (Public)
        /// <summary>
        /// メソッド：クローンを作成します。
        /// </summary>
        /// <returns>AIInfoのクローンインスタンス。</returns>
        public override object Clone()
        {
            // Copies the five plain string properties through their setters on a fresh instance;
            // LocalizeAIDataName is not copied, so the clone's is null.
            AIInfo oAIInfo = new AIInfo
            {
                AINumber = this.AINumber,
                AIDataName = this.AIDataName,
                VariableName = this.VariableName,
                DisplayFormat = this.DisplayFormat,
                CheckFormat = this.CheckFormat,
            };
            return oAIInfo;
        }
        #endregion
        /// <summary>
        /// パラメータを出力します
        /// </summary>
        /// <param name="stream">出力先のストリーム</param>
        public void OutputParam(System.IO.StreamWriter stream)
        {
            // Each line is a quoted label and a quoted value separated by a tab. Values are
            // inserted as they are, and a null value such as an unset localized name is written as
            // empty quotes.
            stream.WriteLine("\"AI識別番号\"\t\"{0}\"", this.AINumber);
            stream.WriteLine("\"AIデータ名\"\t\"{0}\"", this.AIDataName);
            stream.WriteLine("\"AIデータ名(ローカライズ用)\"\t\"{0}\"", this.LocalizeAIDataName);
            stream.WriteLine("\"表示書式\"\t\"{0}\"", this.DisplayFormat);
            stream.WriteLine("\"チェック書式\"\t\"{0}\"", this.CheckFormat);
        }
    }
    /// <summary>
    /// AIテンプレート情報クラス .
    /// </summary>
    [Serializable]
    public class AITemplateInfo : MLDataBase
        , ICloneable
    {
        /// <summary>
        /// 属性：構成名 を取得、設定します。
        /// </summary>
        private string m_sConfigurationName;

        /// <summary>
        /// 属性：構成名(表示用) を取得、設定します。
        /// </summary>
        private string m_sDisplayName;

        /// <summary>
        /// 属性：構成名(表示用)(ローカライズ用) を取得、設定します。
        /// </summary>
        private LocalizeString m_oLocalizeDisplayName;

        /// <summary>
        /// 属性：説明 を取得、設定します。
        /// </summary>
        private string m_sDescription;

        /// <summary>
        /// 属性：説明(ローカライズ用) を取得、設定します。
        /// </summary>
        private LocalizeString m_oLocalizeDescription;

        /// <summary>
        /// 属性：選択切替可否 を取得、設定します。
        /// </summary>
        private bool m_bCanChangeSelect;

        /// <summary>
        /// 属性：順番切替可否 を取得、設定します。
        /// </summary>
        private bool b_bCanChangeOrder;

        /// <summary>
        /// 属性：AI一覧情報 を取得、設定します。
        /// </summary>
        private ArrayOfAIInfo m_oAIInfos;

        /// <summary>
        /// AIカスタマイズ可否
        /// </summary>
        private bool m_bCanCustomize;

        #region プロパティ

        /// <summary>
        /// 属性：構成名 を取得、設定します。
        /// </summary>
        public string ConfigurationName
        {
            get 
            {
                return m_sConfigurationName;
            }
            set
            {
                if (value != m_sConfigurationName)
                {
                    m_sConfigurationName = value;
                    NotifyPropertyChanged("ConfigurationName");
                }
            }
        }
        /// <summary>
        /// 属性：構成名(表示用) を取得、設定します。
        /// </summary>
        public string DisplayName
        {
            get 
            {
                return m_sDisplayName;
            }
            set
            {
                if (value != m_sDisplayName)
                {
                    m_sDisplayName = value;
                    NotifyPropertyChanged("DisplayName");
                }
            }
        }

        /// <summary>
        /// 属性：構成名(表示用)(ローカライズ用) を取得、設定します。
        /// </summary>
        public LocalizeString LocalizeDisplayName
        {
            get
            {
                return m_oLocalizeDisplayName;
            }
            set
            {
                // As with the other LocalizeString properties, no notification is raised and
                // Initialize never sets this field, so a new template holds null here.
                m_oLocalizeDisplayName = value;
            }
        }

        /// <summary>
        /// 属性：説明 を取得、設定します。
        /// </summary>
        public string Description
        {
            get 
            {
                return m_sDescription;
            }
            set
            {
                if (value != m_sDescription)
                {
                    m_sDescription = value;
                    NotifyPropertyChanged("Description");
                }
            }
        }
        
        /// <summary>
        /// 属性：説明(ローカライズ用) を取得、設定します。
        /// </summary>
        public LocalizeString LocalizeDescription
        {
            get
            {
                return m_oLocalizeDescription;
            }
            set
            {
                m_oLocalizeDescription = value;
            }
        }

        /// <summary>
        /// 属性：選択切替可否 を取得、設定します。
        /// </summary>
        public bool CanChangeSelect
        {
            get 
            {
                return m_bCanChangeSelect;
            }
            set
            {
                if (value != m_bCanChangeSelect)
                {
                    m_bCanChangeSelect = value;
                    NotifyPropertyChanged("CanChangeSelect");
                }
            }
        }

        /// <summary>
        /// 属性：順番切替可否 を取得、設定します。
        /// </summary>
        public bool CanChangeOrder
        {
            get 
            {
                return b_bCanChangeOrder;
            }
            set
            {
                if (value != b_bCanChangeOrder)
                {
                    b_bCanChangeOrder = value;
                    NotifyPropertyChanged("CanChangeOrder");
                }
            }
        }

        /// <summary>
        /// 属性：AI一覧情報 を取得、設定します。
        /// </summary>
        public ArrayOfAIInfo AIInfos
        {
            // Holds the template's AI entries. Initialize supplies a new empty list, but the
            // setter accepts null, and Clone passes null on when the source list is null.
            get 
            {
                return m_oAIInfos;
            }
            set
            {
                if (value != m_oAIInfos)
                {
                    m_oAIInfos = value;
                    NotifyPropertyChanged("AIInfos");
                }
            }
        }

        /// <summary>
        /// AIカスタマイズ可否
        /// </summary>
        public bool CanCustomize
        {
            get
            {
                return m_bCanCustomize;
            }
            set
            {
                if (value != m_bCanCustomize)
                {
                    m_bCanCustomize = value;
                    NotifyPropertyChanged("CanCustomize");
                }
            }
        }
        #endregion

        #region メソッド (Protected)
        /// <summary>
        /// メソッド：デシリアライズ時の処理を実行します。
        /// </summary>
        /// <param name="context">StreamingContext</param>
        /// <returns>処理なし</returns>
        [OnDeserializing]
        protected void OnDeserializing(StreamingContext context)
        {
            // Runs before field values are read from the stream, so anything the stream lacks
            // becomes an empty string, a false flag or an empty AI list.
            Initialize();
        }
        #endregion
        #region メソッド (Private)
        /// <summary>
        /// メソッド：初期化を実行します。
        /// </summary>
        /// <param name="なし">処理なし</param>
        /// <returns>処理なし</returns>
        protected void Initialize()
        {
            m_sConfigurationName = string.Empty;
            m_sDisplayName = string.Empty;
            m_sDescription = string.Empty;
            m_bCanChangeSelect = false;
            b_bCanChangeOrder = false;
            // Each template gets its own empty list, so adding AIs to one instance does not affect
            // another's.
            m_oAIInfos = new ArrayOfAIInfo();
            m_bCanCustomize = false;
        }
        #endregion

        #region コンストラクタ/デストラクタ
        /// <summary>
        /// 初期化を行います.
        /// </summary>
        public AITemplateInfo()
        {
            // The constructor and OnDeserializing share Initialize, so a template built either way
            // starts with empty strings, all three flags false and an empty AI list.
            Initialize();
        }
        #endregion
        #region ICloneable メンバ (Public)
        /// <summary>
        /// メソッド：クローンを作成します。
        /// </summary>
        /// <returns>AITemplateInfoのクローンインスタンス。</returns>
        public override object Clone()
        {
            // The localized display name and description are not copied, so the
            // clone keeps their defaults.
            AITemplateInfo oAITemplateInfo = new AITemplateInfo
            {
                ConfigurationName = this.ConfigurationName,
                DisplayName = this.DisplayName,
                Description = this.Description,
                CanChangeSelect = this.CanChangeSelect,
                CanChangeOrder = this.CanChangeOrder,
                CanCustomize = this.CanCustomize,
            };

            // This is a deep copy: both the list and each AIInfo in it are cloned, so editing the
            // clone's AIs leaves this template's AIs unchanged.
            if (this.AIInfos != null)
            {
                oAITemplateInfo.AIInfos = (this.AIInfos.Clone() as ArrayOfAIInfo);
            }
            else
            {
                // Replaces the empty list that the new instance received from Initialize, so a
                // null source list stays null in the clone.
                oAITemplateInfo.AIInfos = null;
            }


            return oAITemplateInfo;
        }
        #endregion
        /// <summary>
        /// パラメータを出力します
        /// </summary>
        /// <param name="stream">出力先のストリーム</param>
        public void OutputParam(System.IO.StreamWriter stream)
        {
            // Writes the template's own eight lines first, then delegates to AIInfos.OutputParam,
            // so each AI's five lines follow in collection order. AIInfos has to be non-null at
            // this point.
            stream.WriteLine("\"構成名\"\t\"{0}\"", this.ConfigurationName);
            stream.WriteLine("\"構成名(表示用)\"\t\"{0}\"", this.DisplayName);
            // The localized values go through string formatting. Clone does not copy them, so a
            // cloned template writes empty quotes on these two lines.
            stream.WriteLine("\"構成名(表示用)(ローカライズ用)\"\t\"{0}\"", this.LocalizeDisplayName);
            stream.WriteLine("\"説明\"\t\"{0}\"", this.Description);
            stream.WriteLine("\"説明(ローカライズ用)\"\t\"{0}\"", this.LocalizeDescription);
            stream.WriteLine("\"選択切替可否\"\t\"{0}\"", this.CanChangeSelect);
            stream.WriteLine("\"順番切替可否\"\t\"{0}\"", this.CanChangeOrder);
            stream.WriteLine("\"カスタマイズ可否\"\t\"{0}\"", this.CanCustomize);
            this.AIInfos.OutputParam(stream);
        }
    }
    /// <summary>
    /// AI情報コレクションクラス .
    /// </summary>
    [Serializable]
    public class ArrayOfAIInfo : MLDataCollectionBase<AIInfo>
        , ICloneable
    {
        #region ICloneable メンバ
        /// <summary>
        /// クローンを作成します。
        /// </summary>
        /// <returns>ArrayOfAIInfoのクローンインスタンス。</returns>
        public override object Clone()
        {
            // Builds a new collection and adds a clone of each entry in enumeration order, so the
            // copy shares no AIInfo objects with the source.
            ArrayOfAIInfo oArrayOfAIInfo = new ArrayOfAIInfo();
            foreach (AIInfo oTmpAIInfo in this)
            {
                oArrayOfAIInfo.Add((oTmpAIInfo.Clone() as AIInfo));
            }
            return oArrayOfAIInfo;
        }
        #endregion ICloneable メンバ
        /// <summary>
        /// AI識別番号の存在確認を行います。
        /// </summary>
        /// <param name="sAINumber">(I)調査対象文字列。</param>
        /// <returns>存在有無。</returns>
        public bool HasAINumber(string sAINumber)
        {
            // True when at least one entry's AINumber equals sAINumber by ordinal, case-sensitive
            // comparison. A null argument matches nothing, and every entry's AINumber must be
            // non-null because Equals is called on it.
            return this.Where(oItem => oItem.AINumber.Equals(sAINumber)).Count() > 0;
        }
        /// <summary>
        /// パラメータを出力します
        /// </summary>
        /// <param name="stream">出力先のストリーム</param>
        public void OutputParam(System.IO.StreamWriter stream)
        {
            // Entries are written back to back in enumeration order, with no separator line
            // between them.
            foreach (AIInfo oAIInfo in this)
            {
                oAIInfo.OutputParam(stream);
            }
        }
    }
    /// <summary>
    /// AIテンプレート情報コレクションクラス .
    /// </summary>
    [Serializable]
    public class ArrayOfAITemplateInfo : MLDataCollectionBase<AITemplateInfo>
        , ICloneable
    {
        #region ICloneable メンバ
        /// <summary>
        /// クローンを作成します。
        /// </summary>
        /// <returns>ArrayOfAITemplateInfoのクローンインスタンス。</returns>
        public override object Clone()
        {
            // Performs the same deep copy as ArrayOfAIInfo.Clone one level up: each template clone
            // in turn deep-copies its own AI list.
            ArrayOfAITemplateInfo oArrayOfAITemplateInfo = new ArrayOfAITemplateInfo();
            foreach (AITemplateInfo oTmpAITemplateInfo in this)
            {
                oArrayOfAITemplateInfo.Add((oTmpAITemplateInfo.Clone() as AITemplateInfo));
            }
            return oArrayOfAITemplateInfo;
        }
        #endregion ICloneable メンバ
        /// <summary>
        /// 指定された構成名に紐づくAIテンプレート情報を取得を行います。
        /// </summary>
        /// <param name="sConfigurationName">(I)調査対象文字列。</param>
        /// <returns>AIテンプレートインフォクラス。</returns>
        public AITemplateInfo GetAITemplateInfo(string sConfigurationName)
        {
            // Returns the first template, in collection order, whose ConfigurationName equals the
            // argument by ordinal, case-sensitive comparison. It returns null when none matches or
            // the argument is null, and any later duplicates are ignored.
            return this.Where(oItem => oItem.ConfigurationName.Equals(sConfigurationName)).FirstOrDefault();
        }
        /// <summary>
        /// パラメータを出力します
        /// </summary>
        /// <param name="stream">出力先のストリーム</param>
        public void OutputParam(System.IO.StreamWriter stream)
        {
            // Writes each template's block, followed by that template's AI lines, in collection
            // order.
            foreach (AITemplateInfo oAITemplateInfo in this)
            {
                oAITemplateInfo.OutputParam(stream);
            }
        }
    }
}
