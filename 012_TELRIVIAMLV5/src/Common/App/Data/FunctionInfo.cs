/*
 * Holds the description of one callable function: names, format and description texts, each with a
 * LocalizeString companion, flags for where the function may be used, the library and class that
 * implement it, and an ArgumentInfos list. Plain properties raise NotifyPropertyChanged with their
 * own name only when the new value differs, while the LocalizeString properties set their field
 * without notification. Initialize gives the plain fields their defaults and runs both from the
 * constructor and, through the OnDeserializing callback, before serialized values are written into
 * the fields. Run passes LibraryName and ClassName to MLFunctions.Run, and OutputParam writes
 * every property as tab-separated text followed by the argument list.
 */
namespace TELRIVIA.MLV5.Common.App.Data
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.IO;
    using TELRIVIA.MLV5.Controls;

    /// <summary>
    /// Enables formatter serialization of the fields; because that serialization does not run the
    /// constructor, the OnDeserializing callback supplies the defaults instead.
    /// </summary>
    [Serializable]
    public class FunctionInfo : MLDataBase
    {
        #region スキーマ
        /// <summary>
        /// Initialize sets only the plain string fields, so the LocalizeString fields start out as
        /// null.
        /// </summary>
        private string m_sName;
        private string m_sDisplayName;
        private LocalizeString m_oLocalizeDisplayName;
        private string m_sFormat;
        private LocalizeString m_oLocalizeFormat;
        private string m_sDescription;
        private LocalizeString m_oLocalizeDescription;
        private bool m_bIsArgumentVariable;
        /// <summary>
        /// Stored independently of how many items m_oArgumentInfos holds; neither setter updates
        /// the other.
        /// </summary>
        private int m_nArgumentCount;
        private bool m_bCanNumericExpression; // 数式使用可否
        private bool m_bCanConditionNumeric;
        private bool m_bCanConditionCharacter;
        private string m_sLibraryName;
        private string m_sClassName;
        private string m_sGuideText;
        private LocalizeString m_oLocalizeGuideText;
        private string m_sArgumentFormat;
        /// <summary>
        /// Initialize sets an empty list, but the public setter accepts null, and Clone keeps a
        /// null as null.
        /// </summary>
        private ArrayOfArgumentInfo m_oArgumentInfos;
        #endregion

        #region IMLDataBaseプロパティ
        /// <summary>
        /// 関数名を取得・設定します。
        /// </summary>
        public string Name
        {
            get
            {
                return m_sName;
            }
            set
            {
                // String != compares text by value, so assigning equal text raises no
                // notification; the other setters use the same pattern.
                if (value != m_sName)
                {
                    m_sName = value;
                    NotifyPropertyChanged("Name");
                }
            }
        }

        /// <summary>
        /// 関数名（表示用）を返します。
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
        ///  関数名（表示用）ローカライズ用を返します。
        /// </summary>
        public LocalizeString LocalizeDisplayName
        {
            get { return m_oLocalizeDisplayName; }
            // Unlike the plain properties, this setter and the other LocalizeString setters raise
            // no property change notification.
            set { m_oLocalizeDisplayName = value; }
        }

        /// <summary>
        /// 関数の書式を返します。
        /// </summary>
        public string Format
        {
            get
            {
                return m_sFormat;
            }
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
        /// 関数の書式ローカライズ用を返します。
        /// </summary>
        public LocalizeString LocalizeFormat
        {
            get { return m_oLocalizeFormat; }
            set { m_oLocalizeFormat = value; }
        }

        /// <summary>
        /// 関数の説明を返します。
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
        /// 関数の説明ローカライズ用を返します。
        /// </summary>
        public LocalizeString LocalizeDescription
        {
            get { return m_oLocalizeDescription; }
            set { m_oLocalizeDescription = value; }
        }

        /// <summary>
        /// 引数が可変長かどうかを返します。
        /// </summary>
        public bool IsArgumentVariable
        {
            get
            {
                return m_bIsArgumentVariable;
            }
            set
            {
                if (value != m_bIsArgumentVariable)
                {
                    m_bIsArgumentVariable = value;
                    NotifyPropertyChanged("IsArgumentVariable");
                }
            }
        }

        /// <summary>
        /// 関数の引数の個数を返します。
        /// </summary>
        public int ArgumentCount
        {
            get
            {
                return m_nArgumentCount;
            }
            set
            {
                if (value != m_nArgumentCount)
                {
                    m_nArgumentCount = value;
                    NotifyPropertyChanged("ArgumentCount");
                }
            }
        }

        /// <summary>
        /// 文字列データに数式が使えるか使えないか設定値を返します。
        /// </summary>
        public bool CanNumericExpression
        {
            get
            {
                return m_bCanNumericExpression;
            }
            set
            {
                if (value != m_bCanNumericExpression)
                {
                    m_bCanNumericExpression = value;
                    NotifyPropertyChanged("CanNumericExpression");
                }
            }
        }

        /// <summary>
        /// 条件に数値を使用可能か使用不可能かの設定値を返します。
        /// </summary>
        public bool CanConditionNumeric
        {
            get
            {
                return m_bCanConditionNumeric;
            }
            set
            {
                if (value != m_bCanConditionNumeric)
                {
                    m_bCanConditionNumeric = value;
                    NotifyPropertyChanged("CanConditionNumeric");
                }
            }
        }

        /// <summary>
        /// 条件に文字を使用可能か使用不可能かの設定値を返します。
        /// </summary>
        public bool CanConditionCharacter
        {
            get
            {
                return m_bCanConditionCharacter;
            }
            set
            {
                if (value != m_bCanConditionCharacter)
                {
                    m_bCanConditionCharacter = value;
                    NotifyPropertyChanged("CanConditionCharacter");
                }
            }
        }

        /// <summary>
        /// ライブラリ名を返します。
        /// </summary>
        public string LibraryName
        {
            get
            {
                return m_sLibraryName;
            }
            set
            {
                if (value != m_sLibraryName)
                {
                    m_sLibraryName = value;
                    NotifyPropertyChanged("LibraryName");
                }
            }
        }

        /// <summary>
        /// クラス名を返します。
        /// </summary>
        public string ClassName
        {
            get
            {
                return m_sClassName;
            }
            set
            {
                if (value != m_sClassName)
                {
                    m_sClassName = value;
                    NotifyPropertyChanged("ClassName");
                }
            }
        }

        /// <summary>
        /// 関数挿入ダイアログに表示するガイダンスを取得・設定します。
        /// </summary>
        public string GuideText
        {
            get { return m_sGuideText; }
            set
            {
                if (value != m_sGuideText)
                {
                    m_sGuideText = value;
                    NotifyPropertyChanged("GuideText");
                }
            }
        }

        /// <summary>
        /// 関数挿入ダイアログに表示するガイダンスのローカライズ用を取得・設定します。
        /// </summary>
        public LocalizeString LocalizeGuideText
        {
            get { return m_oLocalizeGuideText; }
            set { m_oLocalizeGuideText = value; }
        }

        /// <summary>
        /// 関数挿入ダイアログに表示する引数の書式を返します。
        /// </summary>
        public string ArgumentFormat
        {
            get { return m_sArgumentFormat; }
            set
            {
                if (value != m_sArgumentFormat)
                {
                    m_sArgumentFormat = value;
                    NotifyPropertyChanged("ArgumentFormat");
                }
            }
        }
        #endregion

        #region プロパティ
        /// <summary>
        /// 引数情報を取得・設定します。
        /// </summary>
        public ArrayOfArgumentInfo ArgumentInfos
        {
            get
            {
                return m_oArgumentInfos;
            }
            set
            {
                // Only replacing the list object notifies ArgumentInfos; changes made inside the
                // existing list do not pass through this setter.
                if (value != m_oArgumentInfos)
                {
                    m_oArgumentInfos = value;
                    NotifyPropertyChanged("ArgumentInfos");
                }
            }
        }
        #endregion

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public FunctionInfo()
        {
            Initialize();
        }

        /// <summary>
        /// オブジェクトのコピーを返します。
        /// </summary>
        /// <returns>クローンオブジェクト</returns>
        public override object Clone()
        {
            // Values are copied through the setters, so on the new object each one raises
            // NotifyPropertyChanged only when it differs from the Initialize default; for example
            // an empty Name raises nothing.
            FunctionInfo obj = new FunctionInfo
            {
                Name = this.Name,
                DisplayName = this.DisplayName,
                Format = this.Format,
                Description = this.Description,
                IsArgumentVariable = this.IsArgumentVariable,
                ArgumentCount = this.ArgumentCount,
                CanNumericExpression = this.CanNumericExpression,
                CanConditionNumeric = this.CanConditionNumeric,
                CanConditionCharacter = this.CanConditionCharacter,
                LibraryName = this.LibraryName,
                ClassName = this.ClassName,
                GuideText = this.GuideText,
                ArgumentFormat = this.ArgumentFormat,
            };

            if (this.ArgumentInfos == null)
            {
                obj.ArgumentInfos = null;
            }
            else
            {
                // The copy's list comes from the list's own Clone; the as cast yields null if that
                // Clone returns an object of another type.
                obj.ArgumentInfos = this.ArgumentInfos.Clone() as ArrayOfArgumentInfo;
            }

            return obj;
        }

        /// <summary>
        /// 関数の実行を行い、実行後の結果を返します。
        /// </summary>
        /// <param name="oArguments">引数配列</param>
        /// <param name="sOutData">実行後の結果</param>
        /// <returns>結果</returns>
        public bool Run(List<string> oArguments, out string sOutData)
        {
            // The success flag and sOutData come entirely from MLFunctions.Run, which receives the
            // library and class names stored on this object.
            return MLFunctions.Run(m_sLibraryName, m_sClassName, oArguments, out sOutData);
        }

        /// <summary>
        /// 関数の条件指定ダイアログを生成し、返します。
        /// </summary>
        /// <returns>関数の条件指定ダイアログ</returns>
        public ThemedWindowBase CreateSettingDialog()
        {
            // Each call builds a new SetFunctionArgument dialog that is given this instance.
            return new InputSetting.UI.Dialog.SetFunctionArgument(this);
        }

        /// <summary>
        /// オプション値の数を返します。
        /// </summary>
        /// <returns>オプション値の数</returns>
        public int GetOptionalCount()
        {
            // Counts the items whose Optional flag is true, so three arguments with the last two
            // optional give 2; ArgumentInfos must not be null here, because Where throws
            // ArgumentNullException on a null source.
            return ArgumentInfos.Where(oItem => oItem.Optional).Count();
        }

        /// <summary>
        /// デシリアライズ前処理
        /// </summary>
        [OnDeserializing]
        protected void OnDeserializing(StreamingContext context)
        {
            // Runs before the serialized field values are assigned, so a field absent from the
            // stream keeps its Initialize default instead of null or zero.
            Initialize();
        }

        /// <summary>
        /// 初期化処理
        /// </summary>
        protected void Initialize()
        {
            m_sName = string.Empty;
            m_sDisplayName = string.Empty;
            m_sFormat = string.Empty;
            m_sDescription = string.Empty;
            m_bIsArgumentVariable = false;
            m_nArgumentCount = 0;
            m_bCanNumericExpression = false;
            m_bCanConditionNumeric = false;
            m_bCanConditionCharacter = false;
            m_sLibraryName = string.Empty;
            m_sClassName = string.Empty;
            m_sGuideText = string.Empty;
            m_sArgumentFormat = string.Empty;
            // A fresh empty list lets ArgumentInfos, GetOptionalCount and OutputParam work on a
            // new object without a null check.
            m_oArgumentInfos = new ArrayOfArgumentInfo();
        }

        /// <summary>
        /// 関数情報をテキストファイルに出力する
        /// </summary>
        /// <param name="stream">出力ファイルのストリーム</param>
        public void OutputParam(StreamWriter stream)
        {
            // Each line is a quoted label, a tab, then the quoted value: for example a Name of SUM
            // gives the label in quotes, a tab and "SUM". Booleans print as True or False, and a
            // null value prints as an empty pair of quotes.
            stream.WriteLine("\"関数名\"\t\"{0}\"", Name);
            stream.WriteLine("\"関数名(表示用)\"\t\"{0}\"", DisplayName);
            stream.WriteLine("\"関数名(表示用)(ローカライズ用)\"\t\"{0}\"", LocalizeDisplayName);
            stream.WriteLine("\"書式\"\t\"{0}\"", Format);
            stream.WriteLine("\"書式(ローカライズ用)\"\t\"{0}\"", LocalizeFormat);
            stream.WriteLine("\"説明\"\t\"{0}\"", Description);
            stream.WriteLine("\"説明(ローカライズ用)\"\t\"{0}\"", LocalizeDescription);
            stream.WriteLine("\"引数が可変かどうかを示す\"\t\"{0}\"", IsArgumentVariable);
            stream.WriteLine("\"引数の数\"\t\"{0}\"", ArgumentCount);
            stream.WriteLine("\"数式使用可否\"\t\"{0}\"", CanNumericExpression);
            stream.WriteLine("\"条件(数値)使用可否\"\t\"{0}\"", CanConditionNumeric);
            stream.WriteLine("\"条件(文字)使用可否\"\t\"{0}\"", CanConditionCharacter);
            stream.WriteLine("\"ライブラリ名\"\t\"{0}\"", LibraryName);
            stream.WriteLine("\"クラス名\"\t\"{0}\"", ClassName);
            stream.WriteLine("\"[関数挿入]ダイアログガイダンス\"\t\"{0}\"", GuideText);
            stream.WriteLine("\"[関数挿入]ダイアログガイダンス(ローカライズ用)\"\t\"{0}\"", LocalizeGuideText);
            stream.WriteLine("\"[関数挿入]ダイアログ引数書式\"\t\"{0}\"", ArgumentFormat);
            // The argument list writes its own lines into the same stream after the function's
            // lines; this method neither flushes nor closes the stream.
            ArgumentInfos.OutputParam(stream);
        }
    }
}
