/*
 * Holds the argument descriptions that a FunctionInfo keeps for the function-insert dialog. Each
 * ArgumentInfo has display content, an optional LocalizeString for that content, and an Optional
 * flag that FunctionInfo.GetOptionalCount counts. The list deep-copies its entries and dumps them
 * in order.
 */
using System;


namespace TELRIVIA.MLV5.Common.App.Data
{
    /// <summary>
    /// 引数情報リスト
    /// </summary>
    [Serializable]
    public class ArrayOfArgumentInfo : MLDataCollectionBase<ArgumentInfo>
    {
        public override object Clone()
        {
            // Each argument is cloned, so a function copy built through this shares no argument
            // objects with the original.
            ArrayOfArgumentInfo oClone = new ArrayOfArgumentInfo();
            foreach (ArgumentInfo oItem in this)
            {
                oClone.Add(oItem.Clone() as ArgumentInfo);
            }
            return oClone;
        }

        /// <summary>
        /// パラメータ情報出力
        /// </summary>
        /// <param name="stream">StreamWriterクラスのオブジェクト</param>
        public void OutputParam(System.IO.StreamWriter stream)
        {
            foreach (ArgumentInfo oItem in this)
            {
                oItem.OutputParam(stream);
            }
        }

    }

    /// <summary>
    /// 引数情報
    /// </summary>
    [Serializable]
    public class ArgumentInfo : MLDataBase
    {
        #region フィールド
        /// <summary>
        /// コンテンツ(表示用)
        /// </summary>
        private string m_sContent;

        /// <summary>
        /// コンテンツ(表示用)(ローカライズ用)
        /// </summary>
        private LocalizeString m_oLocalizeContent;

        /// <summary>
        /// 省略可否
        /// </summary>
        private bool m_bOptional;

        #endregion

        #region プロパティ
        public string Content
        {
            get { return m_sContent; }
            set
            {
                if (value != m_sContent)
                {
                    m_sContent = value;
                    NotifyPropertyChanged("Content");
                }
            }
        }
        public LocalizeString LocalizeContent
        {
            get { return m_oLocalizeContent; }
            // This value is stored without comparison and raises no change notification.
            set { m_oLocalizeContent = value; }
        }
        public bool Optional
        {
            get { return m_bOptional; }
            set
            {
                // This is the flag that FunctionInfo.GetOptionalCount counts; a notification is
                // raised only when it flips.
                if (value != m_bOptional)
                {
                    m_bOptional = value;
                    NotifyPropertyChanged("Optional");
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
            this.Initialize();
        }

        /// <summary>
        /// 初期化処理
        /// </summary>
        protected void Initialize()
        {
            // LocalizeContent is left untouched, so it is null on new and deserializing objects.
            this.m_sContent = string.Empty;
            this.m_bOptional = false;
        }

        #endregion

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ArgumentInfo()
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
            // Assigns the private fields directly, which the initializer can do from inside the
            // class, so no change notification runs on the copy.
            ArgumentInfo oClone = new ArgumentInfo
            {
                m_sContent = this.m_sContent,
                m_bOptional = this.m_bOptional
            };
            return oClone;
        }

        /// <summary>
        /// パラメータ情報出力
        /// </summary>
        /// <param name="stream">StreamWriterクラスのオブジェクト</param>
        public void OutputParam(System.IO.StreamWriter stream)
        {
            // Writes three lines per argument, in the same quoted, tab-separated layout as the
            // function lines they follow.
            stream.WriteLine("\"コンテンツ(表示用)\"\t\"{0}\"", this.Content);
            stream.WriteLine("\"コンテンツ(表示用)(ローカライズ用)\"\t\"{0}\"", this.LocalizeContent);
            stream.WriteLine("\"省略可否\"\t\"{0}\"", this.Optional);
        }

        #endregion
    }
}
