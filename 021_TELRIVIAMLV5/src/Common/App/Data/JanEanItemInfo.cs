/*
 * Describes the items that make up a JAN/EAN code and the per-model templates that hold them. A
 * JanEanItemInfo has a name with a LocalizeString companion, an item type, a data length, and a
 * variable name that exists only at run time because it is excluded from both binary and XML
 * serialization. ArrayOfJanEanTemplateInfo finds a template by exact model name, and each list
 * deep-copies and dumps its entries in order. During deserialization, an item is reset by
 * Initialize before its fields are read, and its item type goes to EnumValidation after they are.
 */
using System;
using System.Linq;

using TELRIVIA.MLV5.Common.File;

namespace TELRIVIA.MLV5.Common.App.Data
{
    /// <summary>
    /// JAN/EAN項目情報リスト
    /// </summary>
    [Serializable]
    public class ArrayOfJanEanItemInfo : MLDataCollectionBase<JanEanItemInfo>
    {
        /// <summary>
        /// 複製
        /// </summary>
        /// <returns>複製したオブジェクト</returns>
        public override object Clone()
        {
            // Each item is copied through JanEanItemInfo.Clone, keeping list order.
            ArrayOfJanEanItemInfo oClone = new ArrayOfJanEanItemInfo();
            foreach (JanEanItemInfo oItem in this)
            {
                oClone.Add(oItem.Clone() as JanEanItemInfo);
            }
            return oClone;
        }

        /// <summary>
        /// パラメータ情報出力
        /// </summary>
        /// <param name="stream">StreamWriterクラスのオブジェクト</param>
        public void OutputParam(System.IO.StreamWriter stream)
        {
            foreach (JanEanItemInfo oItem in this)
            {
                oItem.OutputParam(stream);
            }
        }

    }

    /// <summary>
    /// JAN/EANテンプレート情報リスト
    /// </summary>
    [Serializable]
    public class ArrayOfJanEanTemplateInfo : MLDataCollectionBase<JanEanTemplateInfo>
    {
        /// <summary>
        /// 複製
        /// </summary>
        /// <returns>複製したオブジェクト</returns>
        public override object Clone()
        {
            ArrayOfJanEanTemplateInfo oClone = new ArrayOfJanEanTemplateInfo();
            foreach (JanEanTemplateInfo oItem in this)
            {
                oClone.Add(oItem.Clone() as JanEanTemplateInfo);
            }
            return oClone;
        }

        /// <summary>
        /// 指定した機種名のJAN/EAN情報テンプレート情報と取得する
        /// </summary>
        /// <param name="sConfigurationName">機種名</param>
        /// <returns>該当JAN/EAN情報テンプレート情報</returns>
        public JanEanTemplateInfo GetJanEanTemplateInfo(string sConfigurationName)
        {
            // Returns the first template in list order whose ConfigurationName equals the argument
            // by ordinal, case-sensitive comparison. Returns null when none matches; a later
            // template with the same name is never reached.
            return this.Where(oItem => oItem.ConfigurationName.Equals(sConfigurationName)).FirstOrDefault();
        }

        /// <summary>
        /// パラメータ情報出力
        /// </summary>
        /// <param name="stream">StreamWriterクラスのオブジェクト</param>
        public void OutputParam(System.IO.StreamWriter stream)
        {
            // Templates are written in list order through their own OutputParam.
            foreach (JanEanTemplateInfo oItem in this)
            {
                oItem.OutputParam(stream);
            }
        }
    }
    /// <summary>
    /// JAN/EAN項目情報
    /// </summary>
    [Serializable]
    public class JanEanItemInfo : MLDataBase
    {
        #region フィールド
        /// <summary>
        /// 項目名
        /// </summary>
        private string m_sItemName;

        /// <summary>
        /// 項目名(ローカライズ用)
        /// </summary>
        private LocalizeString m_oLocalizeItemName;

        /// <summary>
        /// 項目タイプ
        /// </summary>
        private EnumJanEanItemType m_eItemType;
        
        /// <summary>
        /// データ長
        /// </summary>
        private int m_nLength;

        /// <summary>
        /// 変数名
        /// </summary>
        [NonSerialized()]
        private string m_sVariableName;

        #endregion

        #region プロパティ
        public string ItemName
        {
            get { return m_sItemName; }
            set
            {
                if (value != m_sItemName)
                {
                    m_sItemName = value;
                    NotifyPropertyChanged("ItemName");
                }
            }
        }
        /// <summary>
        /// 項目名(ローカライズ用)
        /// </summary>
        public LocalizeString LocalizeItemName
        {
            get { return m_oLocalizeItemName; }
            set { m_oLocalizeItemName = value; }
        }
        public EnumJanEanItemType ItemType
        {
            get { return m_eItemType; }
            set
            {
                if (value != m_eItemType)
                {
                    m_eItemType = value;
                    NotifyPropertyChanged("ItemType");
                }
            }
        }
        public int Length
        {
            get { return m_nLength; }
            set
            {
                // A notification is raised only when the length actually changes; the value itself
                // is stored as given.
                if (value != m_nLength)
                {
                    m_nLength = value;
                    NotifyPropertyChanged("Length");
                }
            }
        }
        /// <summary>
        /// XmlIgnore here, together with NonSerialized on the field, keeps the variable name out of
        /// both XML and binary output. After loading, it is the empty string from Initialize until
        /// set again.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore()]
        public string VariableName
        {
            get { return m_sVariableName; }
            set
            {
                if (value != m_sVariableName)
                {
                    m_sVariableName = value;
                    NotifyPropertyChanged("VariableName");
                }
            }
        }

        #endregion

        #region メソッド
        /// <summary>
        /// デシリアライズ時に呼び出されるメソッド
        /// </summary>
        /// <param name="context">コンテキスト</param>
        [System.Runtime.Serialization.OnDeserializing]
        protected void OnDeserializing(System.Runtime.Serialization.StreamingContext context)
        {
            // Runs before the stored fields are read. This is what resets VariableName, which the
            // stream never contains, to an empty string.
            this.Initialize();
        }


        /// <summary>
        /// デシリアライズ後に呼び出されるメソッド
        /// </summary>
        /// <param name="context">コンテキスト</param>
        [System.Runtime.Serialization.OnDeserialized]
        protected void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
        {
            // Runs after all fields are filled, so it sees the item type read from the stream
            // rather than the Input default. What happens to a value the enum does not define is
            // decided by EnumValidation.
            EnumValidation.DoValidateDefinedEnumValue(this.m_eItemType);
        }

        /// <summary>
        /// 初期化処理
        /// </summary>
        protected void Initialize()
        {
            this.m_sItemName = string.Empty;
            // Input is the type of a new item and of a stored item whose stream has no type value.
            this.m_eItemType = EnumJanEanItemType.Input;
            this.m_nLength = 0;
            this.m_sVariableName = string.Empty;
        }

        #endregion

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public JanEanItemInfo()
        {
            this.Initialize();
        }

        #endregion

        #region パブリックメソッド
        /// <summary>
        /// 複製
        /// </summary>
        /// <returns>複製したオブジェクト</returns>
        public override object Clone()
        {
            // VariableName is copied even though it is not serialized; LocalizeItemName is copied
            // by reference.
            JanEanItemInfo oClone = new JanEanItemInfo
            {
                ItemName = this.ItemName,
                LocalizeItemName = this.LocalizeItemName,
                ItemType = this.ItemType,
                Length = this.Length,
                VariableName = this.VariableName
            };
            return oClone;
        }

        /// <summary>
        /// パラメータ情報出力
        /// </summary>
        /// <param name="stream">StreamWriterクラスのオブジェクト</param>
        public void OutputParam(System.IO.StreamWriter stream)
        {
            // VariableName is not written. The item type is formatted through the enum's ToString.
            stream.WriteLine("\"項目名\"\t\"{0}\"", this.ItemName);
            stream.WriteLine("\"項目名(ローカライズ用)\"\t\"{0}\"", this.LocalizeItemName);
            stream.WriteLine("\"項目タイプ\"\t\"{0}\"", this.ItemType);
            stream.WriteLine("\"データ長\"\t\"{0}\"", this.Length);
        }
        #endregion
    }
}
