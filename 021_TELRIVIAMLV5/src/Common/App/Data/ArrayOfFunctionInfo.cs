/*
 * Holds the function catalog. Each FunctionInfo entry describes one callable function: its names,
 * format and description, its argument count and whether that count may vary, where it may be
 * used, and the library and class that implement it. It also carries ArgumentInfo entries for the
 * insert dialog. ArrayOfFunctionInfo looks entries up by exact name, deep-copies them and dumps
 * them as quoted, tab-separated lines; OutputParam recurses from the list to each entry and then
 * to that entry's argument list. Plain properties raise a change notification only when the new
 * value differs, while the LocalizeString companions are plain fields with no notification.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace TELRIVIA.MLV5.Common.App.Data
{
    /// <summary>
    /// 関数情報リスト
    /// </summary>
    [Serializable]
    public class ArrayOfFunctionInfo : MLDataCollectionBase<FunctionInfo>
    {
        /// <summary>
        /// Deep copy that keeps list order: each entry is copied through FunctionInfo.Clone, so
        /// editing the copy's entries or their argument lists leaves this list untouched. An empty
        /// list gives an empty copy.
        /// </summary>
        public override object Clone()
        {
            ArrayOfFunctionInfo oClone = new ArrayOfFunctionInfo();
            foreach (FunctionInfo oItem in this)
            {
                // The as cast does not yield null here, because FunctionInfo.Clone returns a
                // FunctionInfo.
                oClone.Add(oItem.Clone() as FunctionInfo);
            }
            return oClone;
        }

        /// <summary>
        /// 関数情報の取得
        /// </summary>
        /// <param name="sFunction">関数名</param>
        /// <returns>情報が見つかった場合は、FunctionInfo、見つからない場合は、nullを返します</returns>
        public FunctionInfo GetFunction(string sFunction)
        {
            // Returns the first entry in list order whose Name equals sFunction by ordinal,
            // case-sensitive comparison, so "SUM" does not match "Sum" and a later entry with a
            // duplicate name is never returned. Returns null when nothing matches. The call runs
            // on each item's Name, so Name must be non-null on every entry checked before the
            // match; Initialize gives it an empty string.
            return this.Where(oItem => oItem.Name.Equals(sFunction)).FirstOrDefault();
        }

        /// <summary>
        /// パラメータ情報出力
        /// </summary>
        /// <param name="stream">StreamWriterクラスのオブジェクト</param>
        public void OutputParam(System.IO.StreamWriter stream)
        {
            // Entries are written back to back in list order, with no separator line between
            // entries; each entry is followed straight away by its own argument lines.
            foreach (FunctionInfo oItem in this)
            {
                oItem.OutputParam(stream);
            }
        }
    }

    /// <summary>
    /// 関数情報
    /// </summary>
    [Serializable]
    public partial class FunctionInfo : MLDataBase
    {
        #region フィールド
        /// <summary>
        /// 関数名
        /// </summary>
        private string m_sName;

        /// <summary>
        /// 関数名(表示用)
        /// </summary>
        private string m_sDisplayName;

        /// <summary>
        /// 関数名(表示用)(ローカライズ用)
        /// </summary>
        private LocalizeString m_oLocalizeDisplayName;

        /// <summary>
        /// 書式
        /// </summary>
        private string m_sFormat;

        /// <summary>
        /// 書式(ローカライズ用)
        /// </summary>
        private LocalizeString m_oLocalizeFormat;

        /// <summary>
        /// 説明
        /// </summary>
        private string m_sDescription;

        /// <summary>
        /// 説明(ローカライズ用)
        /// </summary>
        private LocalizeString m_oLocalizeDescription;

        /// <summary>
        /// 引数が可変かどうかを示す
        /// </summary>
        private bool m_bIsArgumentVariable;

        /// <summary>
        /// 引数の数
        /// </summary>
        private int m_nArgumentCount;

        /// <summary>
        /// 数式使用可否
        /// </summary>
        private bool m_bCanNumericExpression;

        /// <summary>
        /// 条件(数値)使用可否
        /// </summary>
        private bool m_bCanConditionNumeric;

        /// <summary>
        /// 条件(文字)使用可否
        /// </summary>
        private bool m_bCanConditionCharacter;

        /// <summary>
        /// ライブラリ名
        /// </summary>
        private string m_sLibraryName;

        /// <summary>
        /// クラス名
        /// </summary>
        private string m_sClassName;

        /// <summary>
        /// [関数挿入]ダイアログガイダンス
        /// </summary>
        private string m_sGuideText;

        /// <summary>
        /// [関数挿入]ダイアログガイダンス(ローカライズ用)
        /// </summary>
        private LocalizeString m_oLocalizeGuideText;

        /// <summary>
        /// [関数挿入]ダイアログ引数書式
        /// </summary>
        private string m_sArgumentFormat;

        /// <summary>
        /// [関数挿入]ダイアログ引数情報リスト
        /// </summary>
        private ArrayOfArgumentInfo m_oArgumentInfos;

        #endregion

        #region プロパティ
        /// <summary>
        /// Key that GetFunction matches against. String != compares content, so assigning an equal
        /// string raises no notification.
        /// </summary>
        public string Name
        {
            get { return m_sName; }
            set
            {
                if (value != m_sName)
                {
                    m_sName = value;
                    NotifyPropertyChanged("Name");
                }
            }
        }
        public string DisplayName
        {
            get { return m_sDisplayName; }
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
        /// 関数名(表示用)(ローカライズ用)
        /// </summary>
        public LocalizeString LocalizeDisplayName
        {
            get { return m_oLocalizeDisplayName; }
            // Unlike the plain string properties, this setter stores the value without comparing
            // it and raises no change notification.
            set { m_oLocalizeDisplayName = value; }
        }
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
        /// 書式(ローカライズ用)
        /// </summary>
        public LocalizeString LocalizeFormat
        {
            get { return m_oLocalizeFormat; }
            set { m_oLocalizeFormat = value; }
        }
        public string Description
        {
            get { return m_sDescription; }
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
        /// 説明(ローカライズ用)
        /// </summary>
        public LocalizeString LocalizeDescription
        {
            get { return m_oLocalizeDescription; }
            set { m_oLocalizeDescription = value; }
        }
        /// <summary>
        /// 引数が可変かどうかを示す
        /// </summary>
        public bool IsArgumentVariable
        {
            get { return m_bIsArgumentVariable; }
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
        /// Stored on its own, apart from ArgumentInfos. Nothing in this class keeps the count and
        /// the list's length in step.
        /// </summary>
        public int ArgumentCount
        {
            get { return m_nArgumentCount; }
            set
            {
                if (value != m_nArgumentCount)
                {
                    m_nArgumentCount = value;
                    NotifyPropertyChanged("ArgumentCount");
                }
            }
        }
        public bool CanNumericExpression
        {
            get { return m_bCanNumericExpression; }
            set
            {
                if (value != m_bCanNumericExpression)
                {
                    m_bCanNumericExpression = value;
                    NotifyPropertyChanged("CanNumericExpression");
                }
            }
        }
        public bool CanConditionNumeric
        {
            get { return m_bCanConditionNumeric; }
            set
            {
                if (value != m_bCanConditionNumeric)
                {
                    m_bCanConditionNumeric = value;
                    NotifyPropertyChanged("CanConditionNumeric");
                }
            }
        }
        public bool CanConditionCharacter
        {
            get { return m_bCanConditionCharacter; }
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
        /// Add-in library (file name beside MLCommon.dll) that MLFunctions loads ClassName from.
        /// </summary>
        public string LibraryName
        {
            get { return m_sLibraryName; }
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
        /// Full type name inside the library, namespace included.
        /// </summary>
        public string ClassName
        {
            get { return m_sClassName; }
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
        /// [関数挿入]ダイアログガイダンス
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
        /// [関数挿入]ダイアログガイダンス(ローカライズ用)
        /// </summary>
        public LocalizeString LocalizeGuideText
        {
            get { return m_oLocalizeGuideText; }
            set { m_oLocalizeGuideText = value; }
        }
        /// <summary>
        /// [関数挿入]ダイアログ引数書式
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
        /// <summary>
        /// [関数挿入]ダイアログ引数情報リスト
        /// </summary>
        public ArrayOfArgumentInfo ArgumentInfos
        {
            get { return m_oArgumentInfos; }
            set
            {
                // Compares references, not contents. Assigning another list with the same items
                // still raises the notification; assigning the same instance again does not.
                if ((object)value != (object)m_oArgumentInfos)
                {
                    m_oArgumentInfos = value;
                    NotifyPropertyChanged("ArgumentInfos");
                }
            }
        }
        #endregion

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public FunctionInfo()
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
            // Copies the plain properties through their setters onto a fresh instance. The
            // argument list is handled separately below, so the copy does not share it.
            FunctionInfo oClone = new FunctionInfo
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
                ArgumentFormat = this.ArgumentFormat
            };
            // A null argument list stays null on the copy instead of being cloned, since calling
            // Clone on null would throw.
            if (ArgumentInfos == null)
            {
                oClone.ArgumentInfos = null;
            }
            else
            {
                oClone.ArgumentInfos = ArgumentInfos.Clone() as ArrayOfArgumentInfo;
            }
            
            return oClone;
        }

        /// <summary>
        /// Runs the add-in class that MLFunctions.Initialize loaded under this entry's LibraryName and
        /// ClassName; false when none was loaded under those names or the function fails.
        /// </summary>
        public bool Run(List<string> oArguments, out string sOutData)
        {
            return MLFunctions.Run(LibraryName, ClassName, oArguments, out sOutData);
        }

        /// <summary>
        /// Counts the arguments whose Optional flag is true; for example, three arguments with one
        /// optional give 1. Throws if ArgumentInfos has been set to null.
        /// </summary>
        public int GetOptionalCount()
        {
            return ArgumentInfos.Where(oItem => oItem.Optional).Count();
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
            // Deserialization creates the object without running the constructor. This callback
            // therefore runs Initialize before the stored fields are read, and any field missing
            // from the stream keeps the default set here.
            this.Initialize();
        }


        /// <summary>
        /// 初期化処理
        /// </summary>
        protected void Initialize()
        {
            // The four LocalizeString fields are not touched here, so on a new object they stay
            // null until assigned.
            this.m_sName = string.Empty;
            this.m_sDisplayName = string.Empty;
            this.m_sFormat = string.Empty;
            this.m_sDescription = string.Empty;
            this.m_bIsArgumentVariable = false;
            this.m_nArgumentCount = 0;
            this.m_bCanNumericExpression = false;
            this.m_bCanConditionNumeric = false;
            this.m_bCanConditionCharacter = false;
            this.m_sLibraryName = string.Empty;
            this.m_sClassName = string.Empty;
            this.m_sGuideText = string.Empty;
            this.m_sArgumentFormat = string.Empty;
            // [関数挿入]ダイアログ引数情報リストを初期化
            this.m_oArgumentInfos = new ArrayOfArgumentInfo();
        }

        /// <summary>
        /// パラメータ情報出力
        /// </summary>
        /// <param name="stream">StreamWriterクラスのオブジェクト</param>
        public void OutputParam(System.IO.StreamWriter stream)
        {
            // Each line holds a double-quoted Japanese label, a tab and the value in double
            // quotes. A null value prints as an empty string, and booleans print as True or False.
            stream.WriteLine("\"関数名\"\t\"{0}\"", this.Name);
            stream.WriteLine("\"関数名(表示用)\"\t\"{0}\"", this.DisplayName);
            // A LocalizeString value is written through its ToString result.
            stream.WriteLine("\"関数名(表示用)(ローカライズ用)\"\t\"{0}\"", this.LocalizeDisplayName);
            stream.WriteLine("\"書式\"\t\"{0}\"", this.Format);
            stream.WriteLine("\"書式(ローカライズ用)\"\t\"{0}\"", this.LocalizeFormat);
            stream.WriteLine("\"説明\"\t\"{0}\"", this.Description);
            stream.WriteLine("\"説明(ローカライズ用)\"\t\"{0}\"", this.LocalizeDescription);
            stream.WriteLine("\"引数が可変かどうかを示す\"\t\"{0}\"", this.IsArgumentVariable);
            stream.WriteLine("\"引数の数\"\t\"{0}\"", this.ArgumentCount);
            stream.WriteLine("\"数式使用可否\"\t\"{0}\"", this.CanNumericExpression);
            stream.WriteLine("\"条件(数値)使用可否\"\t\"{0}\"", this.CanConditionNumeric);
            stream.WriteLine("\"条件(文字)使用可否\"\t\"{0}\"", this.CanConditionCharacter);
            stream.WriteLine("\"ライブラリ名\"\t\"{0}\"", this.LibraryName);
            stream.WriteLine("\"クラス名\"\t\"{0}\"", this.ClassName);
            stream.WriteLine("\"[関数挿入]ダイアログガイダンス\"\t\"{0}\"", this.GuideText);
            stream.WriteLine("\"[関数挿入]ダイアログガイダンス(ローカライズ用)\"\t\"{0}\"", this.LocalizeGuideText);
            stream.WriteLine("\"[関数挿入]ダイアログ引数書式\"\t\"{0}\"", this.ArgumentFormat);
            
            // The argument entries come after this entry's own lines and before the next entry.
            // ArgumentInfos must be non-null here; Initialize leaves it as an empty list.
            this.ArgumentInfos.OutputParam(stream);
        }

        #endregion
    }
}
