using System;
using System.IO;
using System.Xml.Serialization;

using TELRIVIA.MLV5.Common.File;

namespace TELRIVIA.MLV5.Common.App.Data
{
    /// <summary>
    /// 共通設定（インストール時に配置されるアプリ共通の定義：エディション、アドイン関数、AI、キャラクタ、日付書式、税率、言語）
    /// </summary>
    /// <remarks>
    /// The file sits in the installation folder (the folder of the running program) as
    /// CommonSettings.bin (binary) or CommonSettings.xml (XML); XmlBinaryConvert /T:COMMONSETTINGS
    /// converts one into the other.
    /// </remarks>
    [Serializable]
    [XmlRoot("CommonSettings", IsNullable = false)]
    public class CommonSettings
    {
        #region 定数
        private static class Const
        {
            public const string FileName = "CommonSettings";
            public const string ExtBinary = ".bin";
            public const string ExtXML = ".xml";
        }
        #endregion

        #region フィールド
        private EnumEdition m_eEdition;
        private string m_sLanguageFile;
        private ArrayOfFunctionInfo m_oFunctionInfos;
        private ArrayOfAISettingInfo m_oAISettingInfos;
        private ArrayOfAITemplateInfo m_oAITemplateInfos;
        private ArrayOfJanEanTemplateInfo m_oJanEanTemplateInfos;
        private ArrayOfRFIDVariableTemplateInfo m_oRFIDVariableTemplateInfos;
        private CharacterInfo m_oCharacterInfo;
        private ArrayOfDatePresetFormatInfo m_oDatePresetFormatInfos;
        private ArrayOfTaxInfo m_oTaxInfos;
        private ArrayOfMLCultureInfo m_oMLCultureInfos;
        /// <summary>
        /// Stored in neither file format; set only by Load(string, FileFormat) from the file's
        /// folder.
        /// </summary>
        [NonSerialized]
        private string m_sInstallFolder;
        /// <summary>
        /// Not stored, so a freshly loaded object always starts unlocalized.
        /// </summary>
        [NonSerialized]
        private bool m_bLocalized;
        #endregion

        #region コンストラクタ
        public CommonSettings()
        {
            this.Initialize();
        }

        /// <summary>
        /// Deserializers that skip the constructor call this first. Fields missing from the stream
        /// then keep the defaults below instead of null, and the non-serialized fields start empty
        /// and false.
        /// </summary>
        [System.Runtime.Serialization.OnDeserializing]
        protected void OnDeserializing(System.Runtime.Serialization.StreamingContext context)
        {
            this.Initialize();
        }

        protected void Initialize()
        {
            // A file that does not state an edition loads as Plus.
            m_eEdition = EnumEdition.Plus;
            m_sLanguageFile = string.Empty;
            // Every list starts empty, but the setters accept null, so readers such as Localize
            // still check for null.
            m_oFunctionInfos = new ArrayOfFunctionInfo();
            m_oAISettingInfos = new ArrayOfAISettingInfo();
            m_oAITemplateInfos = new ArrayOfAITemplateInfo();
            m_oJanEanTemplateInfos = new ArrayOfJanEanTemplateInfo();
            m_oRFIDVariableTemplateInfos = new ArrayOfRFIDVariableTemplateInfo();
            m_oCharacterInfo = new CharacterInfo();
            m_oDatePresetFormatInfos = new ArrayOfDatePresetFormatInfo();
            m_oTaxInfos = new ArrayOfTaxInfo();
            m_oMLCultureInfos = new ArrayOfMLCultureInfo();
            m_sInstallFolder = string.Empty;
            m_bLocalized = false;
        }
        #endregion

        #region プロパティ
        /// <summary>
        /// インストールエディション
        /// </summary>
        public EnumEdition Edition
        {
            get { return m_eEdition; }
            set { m_eEdition = value; }
        }

        /// <summary>
        /// ローカライズ用の言語ファイル名（インストールフォルダの言語別フォルダにある）
        /// </summary>
        public string LanguageFile
        {
            get { return m_sLanguageFile; }
            set { m_sLanguageFile = value; }
        }

        /// <summary>
        /// 関数（アドイン）情報
        /// </summary>
        public ArrayOfFunctionInfo FunctionInfos
        {
            get { return m_oFunctionInfos; }
            set { m_oFunctionInfos = value; }
        }

        /// <summary>
        /// AI設定情報
        /// </summary>
        public ArrayOfAISettingInfo AISettingInfos
        {
            get { return m_oAISettingInfos; }
            set { m_oAISettingInfos = value; }
        }

        /// <summary>
        /// AIテンプレート（構成）情報
        /// </summary>
        public ArrayOfAITemplateInfo AITemplateInfos
        {
            get { return m_oAITemplateInfos; }
            set { m_oAITemplateInfos = value; }
        }

        /// <summary>
        /// JAN/EAN テンプレート情報（シンボルウィザードの JAN/EAN 選択ページが使う）
        /// </summary>
        public ArrayOfJanEanTemplateInfo JanEanTemplateInfos
        {
            get { return m_oJanEanTemplateInfos; }
            set { m_oJanEanTemplateInfos = value; }
        }

        /// <summary>
        /// RFID 変数テンプレート情報（シンボルウィザードの RFID 変数選択ページが使う）
        /// </summary>
        public ArrayOfRFIDVariableTemplateInfo RFIDVariableTemplateInfos
        {
            get { return m_oRFIDVariableTemplateInfos; }
            set { m_oRFIDVariableTemplateInfos = value; }
        }

        /// <summary>
        /// キャラクタ情報
        /// </summary>
        public CharacterInfo CharacterInfo
        {
            get { return m_oCharacterInfo; }
            set { m_oCharacterInfo = value; }
        }

        /// <summary>
        /// 日付の書式プリセット
        /// </summary>
        public ArrayOfDatePresetFormatInfo DatePresetFormatInfos
        {
            get { return m_oDatePresetFormatInfos; }
            set { m_oDatePresetFormatInfos = value; }
        }

        /// <summary>
        /// 税率情報
        /// </summary>
        public ArrayOfTaxInfo TaxInfos
        {
            get { return m_oTaxInfos; }
            set { m_oTaxInfos = value; }
        }

        /// <summary>
        /// 選択できる言語（カルチャ）
        /// </summary>
        public ArrayOfMLCultureInfo MLCultureInfos
        {
            get { return m_oMLCultureInfos; }
            set { m_oMLCultureInfos = value; }
        }

        /// <summary>
        /// インストールフォルダ（共通設定ファイルを読み込んだフォルダ）
        /// </summary>
        [XmlIgnore]
        public string InstallFolder
        {
            get { return m_sInstallFolder; }
        }
        #endregion

        #region 読み込み・保存
        /// <summary>
        /// インストールフォルダの共通設定ファイルのパス
        /// </summary>
        public static string GetFilePath(FileFormat eFormat)
        {
            // The folder is that of the running program, e.g. BaseDirectory + "CommonSettings.bin"
            // for Binary. Every other format maps to ".xml".
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory,
                Const.FileName + (eFormat == FileFormat.Binary ? Const.ExtBinary : Const.ExtXML));
        }

        /// <summary>
        /// インストールフォルダの共通設定を読み込む
        /// </summary>
        public static CommonSettings Load(FileFormat eFormat)
        {
            return Load(GetFilePath(eFormat), eFormat);
        }

        /// <summary>
        /// 共通設定ファイルを読み込む
        /// </summary>
        /// <param name="sPath">ファイルのパス</param>
        /// <param name="eFormat">ファイルのフォーマット</param>
        /// <returns>共通設定（内容が共通設定でなければ null）</returns>
        public static CommonSettings Load(string sPath, FileFormat eFormat)
        {
            CommonSettings oSettings;
            // FileMode.Open throws FileNotFoundException when the file is absent. FileShare.Read
            // lets other readers open it at the same time.
            using (FileStream oStream = new FileStream(sPath, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                StreamIO oStreamIO = new StreamIO(oStream, typeof(CommonSettings), eFormat);
                oSettings = oStreamIO.Deserialize() as CommonSettings;
            }
            if (oSettings != null)
            {
                // A relative sPath is resolved against the current directory before its folder is
                // taken.
                oSettings.m_sInstallFolder = Path.GetDirectoryName(Path.GetFullPath(sPath));
            }
            return oSettings;
        }

        /// <summary>
        /// 共通設定ファイルを保存する
        /// </summary>
        /// <param name="sPath">ファイルのパス</param>
        /// <param name="eFormat">ファイルのフォーマット</param>
        /// <param name="bOverwrite">上書きを許可する</param>
        public void Save(string sPath, FileFormat eFormat, bool bOverwrite = true)
        {
            // With bOverwrite false, CreateNew throws IOException if the file exists. With true,
            // an existing file is truncated.
            FileMode eMode = bOverwrite ? FileMode.Create : FileMode.CreateNew;
            using (FileStream oStream = new FileStream(sPath, eMode, FileAccess.Write, FileShare.None))
            {
                // GetType() is used so a derived instance is written as its own type. The current
                // texts are written, so after Localize the localized strings are stored.
                StreamIO oStreamIO = new StreamIO(oStream, this.GetType(), eFormat);
                oStreamIO.Serialize(this);
            }
        }
        #endregion

        #region ローカライズ
        /// <summary>
        /// 表示用の文字列を言語に合わせる
        /// </summary>
        /// <param name="oSettings">共通設定</param>
        /// <param name="sLanguageName">言語名（メンテナンス設定の LanguageName）</param>
        /// <returns>ローカライズした共通設定（同じインスタンス）</returns>
        public static CommonSettings Localize(CommonSettings oSettings, string sLanguageName)
        {
            if (oSettings == null) return null;

            LocalizeStrings oStrings = null;
            // Both names are needed to build the path. Without them, Localize(null) still runs,
            // keeps the texts from the file and sets the once-only flag.
            if (!string.IsNullOrEmpty(oSettings.LanguageFile) && !string.IsNullOrEmpty(oSettings.InstallFolder))
            {
                string sError;
                // A missing language file leaves the default texts.
                oStrings = LocalizeStrings.Load(oSettings.InstallFolder, sLanguageName, oSettings.LanguageFile, out sError);
            }
            return oSettings.Localize(oStrings);
        }

        /// <summary>
        /// 表示用の文字列を言語ファイルの文字列に置き換える（一度だけ）
        /// </summary>
        /// <param name="oStrings">言語ファイルの文字列（null なら既定の文字列）</param>
        /// <returns>自分</returns>
        public CommonSettings Localize(LocalizeStrings oStrings)
        {
            // Later calls return unchanged, even with other strings, because the first call
            // already replaced the texts that LocalizeText falls back to. Localize(null) counts as
            // that first call.
            if (m_bLocalized) return this;

            if (this.FunctionInfos != null)
            {
                foreach (FunctionInfo oItem in this.FunctionInfos)
                {
                    oItem.DisplayName = LocalizeText(oStrings, oItem.LocalizeDisplayName, oItem.DisplayName);
                    oItem.Format = LocalizeText(oStrings, oItem.LocalizeFormat, oItem.Format);
                    oItem.Description = LocalizeText(oStrings, oItem.LocalizeDescription, oItem.Description);
                    oItem.GuideText = LocalizeText(oStrings, oItem.LocalizeGuideText, oItem.GuideText);
                    // A function without arguments may have a null list.
                    if (oItem.ArgumentInfos == null) continue;
                    foreach (ArgumentInfo oArgument in oItem.ArgumentInfos)
                    {
                        oArgument.Content = LocalizeText(oStrings, oArgument.LocalizeContent, oArgument.Content);
                    }
                }
            }
            if (this.AISettingInfos != null)
            {
                foreach (AISettingInfo oItem in this.AISettingInfos)
                {
                    oItem.Class = LocalizeText(oStrings, oItem.LocalizeClass, oItem.Class);
                    oItem.Description = LocalizeText(oStrings, oItem.LocalizeDescription, oItem.Description);
                }
            }
            if (this.AITemplateInfos != null)
            {
                foreach (AITemplateInfo oItem in this.AITemplateInfos)
                {
                    oItem.DisplayName = LocalizeText(oStrings, oItem.LocalizeDisplayName, oItem.DisplayName);
                    oItem.Description = LocalizeText(oStrings, oItem.LocalizeDescription, oItem.Description);
                    if (oItem.AIInfos == null) continue;
                    foreach (AIInfo oAIInfo in oItem.AIInfos)
                    {
                        oAIInfo.AIDataName = LocalizeText(oStrings, oAIInfo.LocalizeAIDataName, oAIInfo.AIDataName);
                    }
                }
            }
            if (this.CharacterInfo != null)
            {
                if (this.CharacterInfo.CharacterAscii != null)
                {
                    foreach (CharacterAscii oItem in this.CharacterInfo.CharacterAscii)
                    {
                        oItem.Note = LocalizeText(oStrings, oItem.LocalizeNote, oItem.Note);
                    }
                }
                if (this.CharacterInfo.CharacterSymbol != null)
                {
                    foreach (CharacterSymbol oItem in this.CharacterInfo.CharacterSymbol)
                    {
                        oItem.Class = LocalizeText(oStrings, oItem.LocalizeClass, oItem.Class);
                        oItem.Char = LocalizeText(oStrings, oItem.LocalizeChar, oItem.Char);
                        oItem.Note = LocalizeText(oStrings, oItem.LocalizeNote, oItem.Note);
                    }
                }
            }

            m_bLocalized = true;
            return this;
        }

        /// <summary>
        /// ローカライズ用文字列があればその値（言語ファイルで置き換えたもの）、なければ元の値
        /// </summary>
        private static string LocalizeText(LocalizeStrings oStrings, LocalizeString oLocalizeString, string sDefault)
        {
            // With no localization entry, the current text stays.
            if (oLocalizeString == null) return sDefault;
            if (oStrings != null && oStrings.Tuple != null)
            {
                // The result is read from oLocalizeString.Value after this call, not from a return
                // value.
                oStrings.Localize(oLocalizeString);
            }
            // An empty or null Value keeps sDefault. For example, Value "" leaves DisplayName as
            // loaded.
            return string.IsNullOrEmpty(oLocalizeString.Value) ? sDefault : oLocalizeString.Value;
        }
        #endregion
    }
}
