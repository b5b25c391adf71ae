/*
 * Lists preset date formats and, for each one, four flags saying where it may be chosen: edit
 * display, date with input, date without input, and default value. The list class deep-copies
 * entries and dumps them in order. Each entry notifies only on real changes. Initialize gives it
 * an empty format and all-false flags, both on construction and before deserialization. Each entry
 * writes itself as quoted, tab-separated label and value lines.
 */
using System;

namespace TELRIVIA.MLV5.Common.App.Data
{
    /// <summary>
    /// プリセットフォーマット情報リスト
    /// </summary>
    [Serializable]
    public class ArrayOfDatePresetFormatInfo : MLDataCollectionBase<DatePresetFormatInfo>
    {
        /// <summary>
        /// 複製
        /// </summary>
        /// <returns>複製したオブジェクト</returns>
        public override object Clone()
        {
            // Each entry is copied through DatePresetFormatInfo.Clone, so the copies are
            // independent and keep list order.
            ArrayOfDatePresetFormatInfo oClone = new ArrayOfDatePresetFormatInfo();
            foreach (DatePresetFormatInfo oItem in this)
            {
                oClone.Add(oItem.Clone() as DatePresetFormatInfo);
            }
            return oClone;
        }

        /// <summary>
        /// パラメータ情報出力
        /// </summary>
        /// <param name="stream">StreamWriterクラスのオブジェクト</param>
        public void OutputParam(System.IO.StreamWriter stream)
        {
            // Entries are written one after another, five lines each, with no separator line
            // between them.
            foreach (DatePresetFormatInfo oItem in this)
            {
                oItem.OutputParam(stream);
            }
        }

    }

    /// <summary>
    /// プリセットフォーマット情報
    /// </summary>
    [Serializable()]
    public class DatePresetFormatInfo : MLDataBase
    {
        #region フィールド
        /// <summary>
        /// フォーマット
        /// </summary>
        private string m_sFormat;

        /// <summary>
        /// 編集表示選択可否
        /// </summary>
        private bool m_bCanEditDisplay;

        /// <summary>
        /// 日時(入力あり)選択可否
        /// </summary>
        private bool m_bCanVariableInput;

        /// <summary>
        /// 日時(入力なし)選択可否
        /// </summary>
        private bool m_bCanVariableNoInput;

        /// <summary>
        /// 初期値選択可否
        /// </summary>
        private bool m_bCanDefaultValue;

        #endregion

        #region プロパティ
        /// <summary>
        /// フォーマット
        /// </summary>
        public string Format
        {
            get { return m_sFormat; }
            set
            {
                if (value != m_sFormat)
                {
                    m_sFormat = value;
                    NotifyPropertyChanged("Format");
                }
            }
        }

        /// <summary>
        /// 編集表示選択可否
        /// </summary>
        public bool CanEditDisplay
        {
            get { return m_bCanEditDisplay; }
            set
            {
                // The four flags are independent of one another; any combination, including all
                // false, is accepted.
                if (value != m_bCanEditDisplay)
                {
                    m_bCanEditDisplay = value;
                    NotifyPropertyChanged("CanEditDisplay");
                }
            }
        }

        /// <summary>
        /// 日時(入力あり)選択可否
        /// </summary>
        public bool CanVariableInput
        {
            get { return m_bCanVariableInput; }
            set
            {
                if (value != m_bCanVariableInput)
                {
                    m_bCanVariableInput = value;
                    NotifyPropertyChanged("CanVariableInput");
                }
            }
        }

        /// <summary>
        /// 日時(入力なし)選択可否
        /// </summary>
        public bool CanVariableNoInput
        {
            get { return m_bCanVariableNoInput; }
            set
            {
                if (value != m_bCanVariableNoInput)
                {
                    m_bCanVariableNoInput = value;
                    NotifyPropertyChanged("CanVariableNoInput");
                }
            }
        }

        /// <summary>
        /// 初期値選択可否
        /// </summary>
        public bool CanDefaultValue
        {
            get { return m_bCanDefaultValue; }
            set
            {
                if (value != m_bCanDefaultValue)
                {
                    m_bCanDefaultValue = value;
                    NotifyPropertyChanged("CanDefaultValue");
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
            // Deserialization bypasses the constructor, so this supplies the defaults first. A
            // flag missing from the stream therefore reads as false.
            this.Initialize();
        }

        /// <summary>
        /// 初期化処理
        /// </summary>
        protected void Initialize()
        {
            // Starts with an empty format and every flag false, so a new entry is selectable
            // nowhere until flags are set.
            this.m_sFormat = string.Empty;
            this.m_bCanEditDisplay = false;
            this.m_bCanVariableInput = false;
            this.m_bCanVariableNoInput = false;
            this.m_bCanDefaultValue = false;
        }

        #endregion

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DatePresetFormatInfo()
        {
            this.Initialize();
        }

        #endregion

        #region パブリックメソッド
        /// <summary>
        /// 複製メソッド
        /// </summary>
        /// <returns>複製したオブジェクト</returns>
        public override object Clone()
        {
            // Copies through the setters. On the fresh object, only values that differ from the
            // defaults raise a notification. For example, copying an entry whose only true flag is
            // CanDefaultValue notifies for CanDefaultValue and, if its format is non-empty, for
            // Format.
            DatePresetFormatInfo oClone = new DatePresetFormatInfo
            {
                Format = this.Format,
                CanEditDisplay = this.CanEditDisplay,
                CanVariableInput = this.CanVariableInput,
                CanVariableNoInput = this.CanVariableNoInput,
                CanDefaultValue = this.CanDefaultValue
            };
            return oClone;
        }

        /// <summary>
        /// パラメータ情報出力
        /// </summary>
        /// <param name="stream">StreamWriterクラスのオブジェクト</param>
        public void OutputParam(System.IO.StreamWriter stream)
        {
            // Writes one line per field in declaration order; booleans print as True or False.
            stream.WriteLine("\"フォーマット\"\t\"{0}\"", this.Format);
            stream.WriteLine("\"編集表示選択可否\"\t\"{0}\"", this.CanEditDisplay);
            stream.WriteLine("\"日時(入力あり)選択可否\"\t\"{0}\"", this.CanVariableInput);
            stream.WriteLine("\"日時(入力なし)選択可否\"\t\"{0}\"", this.CanVariableNoInput);
            stream.WriteLine("\"初期値選択可否\"\t\"{0}\"", this.CanDefaultValue);
        }
        #endregion
    }
}
