/*
 * Holds a set of settings (font, external file, print behaviour and two layout settings) and
 * stores them as XML in a file under the user's roaming ApplicationData folder. Load deserializes
 * that file or falls back to defaults, and on every path then repairs a font that Windows cannot
 * supply, so callers get a non-null, usable object. Save stamps the current file version, writes
 * the file, passes its file name to Manager.App.SaveOptionFileToServer and only then resets the
 * change flags that IsEditing reads. PrintOperationSettings.Save goes through Load and writes the
 * whole object back with only the print settings replaced.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Serialization;

using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Common.App.Data.Log;
using static TELRIVIA.MLV5.Common.App.StringResource;
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.Preview;

namespace TELRIVIA.MLV5.MLPresetMaintenance.App.Data
{
    using Manager = TELRIVIA.MLV5.MLPresetMaintenance.Manager;

    /// <summary>
    /// 操作環境設定
    /// </summary>
    [Serializable]
    public class Option
    {
        /// <summary>
        /// クラスのインスタンスを初期化します。
        /// </summary>
        public Option()
        {
            // XmlSerializer runs this constructor before applying stored values, so FileVersion
            // stays 4 and each sub-setting keeps its default when the file has no element for it.
            this.m_nFileVersion = ApplicationFileVersion;

            // All five sub-settings start non-null, so a fresh Option, such as Load's fallback,
            // can be read by IsWindowsFontError without a null check.
            this.m_oFontNameSettings = new InputFontSettings();
            this.m_oExternalFileSettings = new VariableFileSettings();
            this.m_oPrintSettings = new PrintOperationSettings();

            this.m_oSearchPopUpLayoutSettings = new PopUpLayoutSettings();
            this.m_oPageLayoutSettings = new LayoutSettings();
        }

        #region メンバ
        /// <summary>
        /// ファイルバージョン
        /// </summary>
        private int m_nFileVersion;

        /// <summary>
        /// フォント名の設定
        /// </summary>
        private TELRIVIA.MLV5.Common.Input.Data.InputFontSettings m_oFontNameSettings;

        /// <summary>
        /// 外部ファイルの設定
        /// </summary>
        private TELRIVIA.MLV5.Common.Input.Data.VariableFileSettings m_oExternalFileSettings;

        /// <summary>
        /// 印刷動作の設定
        /// </summary>
        private PrintOperationSettings m_oPrintSettings;

        /// <summary>
        /// 検索ポップアップの表示設定
        /// </summary>
        private PopUpLayoutSettings m_oSearchPopUpLayoutSettings;

        /// <summary>
        /// ページ配置の表示設定
        /// </summary>
        private LayoutSettings m_oPageLayoutSettings;
        #endregion

        #region プロパティ
        /// <summary>
        /// アプリケーションファイルのバージョン
        /// </summary>
        public static int ApplicationFileVersion
        {
            // This is the current format number that the constructor and Save stamp into
            // FileVersion; a loaded file may carry another value until it is saved again.
            get { return 4; }
        }

        /// <summary>
        /// ファイルバージョン
        /// </summary>
        public int FileVersion
        {
            get { return this.m_nFileVersion; }
            set { this.m_nFileVersion = value; }
        }

        /// <summary>
        /// 編集されているかを設定します。
        /// </summary>
        [XmlIgnore]
        public bool IsEditing
        {
            // Only the two layout settings are checked, so changes to the font, external file or
            // print settings never make this true. Save clears both flags after a successful write
            // and server copy, which turns this false again.
            get
            {
                // A null layout object counts as unchanged.
                if (this.m_oSearchPopUpLayoutSettings != null)
                {
                    if (this.m_oSearchPopUpLayoutSettings.DidFieldValuesChange)
                    {
                        return true;
                    }
                }

                if (this.m_oPageLayoutSettings != null)
                {
                    if (this.m_oPageLayoutSettings.DidFieldValuesChange)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// フォント名の設定
        /// </summary>
        public TELRIVIA.MLV5.Common.Input.Data.InputFontSettings FontNameSettings
        {
            get { return this.m_oFontNameSettings; }
            set { this.m_oFontNameSettings = value; }
        }

        /// <summary>
        /// Windowsフォント設定情報の値が正しくない
        /// </summary>
        [XmlIgnore]
        public bool IsWindowsFontError
        {
            get
            {
                // An empty name is an error without consulting the font list; Load then calls
                // WindowsFontRecovery.
                if (string.IsNullOrEmpty(this.FontNameSettings.FontName) == true)
                {
                    return true;
                }

                // The name alone is not enough: it goes to IsEnableFont together with weight,
                // stretch and style, and a false result for that combination also counts as an
                // error.
                if (WindowsFontTypeFaces.GetInstance().IsEnableFont(this.FontNameSettings.FontName, this.FontNameSettings.Weight, this.FontNameSettings.Stretch, this.FontNameSettings.Style) == false)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// 外部ファイルの設定
        /// </summary>
        public TELRIVIA.MLV5.Common.Input.Data.VariableFileSettings ExternalFileSettings
        {
            get { return this.m_oExternalFileSettings; }
            set { this.m_oExternalFileSettings = value; }
        }

        /// <summary>
        /// 印刷動作の設定
        /// </summary>
        public PrintOperationSettings PrintSettings
        {
            get { return this.m_oPrintSettings; }
            set { this.m_oPrintSettings = value; }
        }
        /// <summary>
        /// 表示設定：検索ポップアップ
        /// </summary>
        public TELRIVIA.MLV5.Common.Input.Data.PopUpLayoutSettings SearchPopUpLayoutSettings
        {
            get { return this.m_oSearchPopUpLayoutSettings; }
            set { this.m_oSearchPopUpLayoutSettings = value; }
        }

        /// <summary>
        /// 表示設定：ページ配置
        /// </summary>
        public TELRIVIA.MLV5.Common.Input.Data.LayoutSettings PageLayoutSettings
        {
            get { return this.m_oPageLayoutSettings; }
            set { this.m_oPageLayoutSettings = value; }
        }
        /// <summary>
        /// データフォルダのパスを取得
        /// </summary>
        public static string DataFolder
        {
            // Save creates this folder when it is missing; Load only reads from it.
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "TELRIVIA\\MLV6"); }
        }
        /// <summary>
        /// 環境設定ファイルのフルパス
        /// </summary>
        private static string FilePath
        {
            // The same file name is passed as a literal to SaveOptionFileToServer in Save, so the
            // two must match.
            get { return Path.Combine(DataFolder, "MLPresetMaintenance.Option.xml"); }
        }
        #endregion

        #region パブリック メソッド
        /// <summary>
        /// データの読み込み
        /// </summary>
        /// <param name="sError"></param>
        /// <param name="bIsSuccess"></param>
        /// <returns></returns>
        public static Option Load(out string sError, out bool bIsSuccess)
        {
            // A missing file gives defaults with bIsSuccess true and sError empty. A file that
            // cannot be opened or parsed gives defaults with bIsSuccess false and a formatted
            // message. The return value is never null.
            Option oOption = null;
            sError = string.Empty;
            bIsSuccess = true;
            try
            {
                // A missing file is not an error; oOption simply stays null and the finally block
                // builds defaults.
                if (IsFileExists() == true)
                {
                    // FileShare.Read lets other readers open the file meanwhile, but writers are
                    // blocked until the stream is disposed.
                    using (Stream stream = new FileStream(FilePath, FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        System.Xml.Serialization.XmlSerializer oSerializer = new System.Xml.Serialization.XmlSerializer(typeof(Option));
                        // A null result from the cast falls through to the defaults in finally,
                        // the same as a missing file.
                        oOption = oSerializer.Deserialize(stream) as Option;
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is swallowed here. The caller learns of it only through bIsSuccess
                // and sError, and still receives a default object.
                sError = MessageBoxText.GetLoadOptionFile(ex.Message);
                ExceptionLog.OutPut(ex);
                bIsSuccess = false;
            }
            finally
            {
                // This finally block runs on success, on a missing file and on failure alike, so
                // every returned object has had its font checked.
                if (oOption == null)
                {
                    oOption = new Option();
                }

                // フォント名の設定のフォント名が空か、フォント名が有効でない場合は、回復する
                if (oOption.IsWindowsFontError == true)
                {
                    // フォント名を回復
                    oOption.WindowsFontRecovery();
                }
            }

            return oOption;
        }

        /// <summary>
        /// ファイルが存在しているか
        /// </summary>
        /// <returns></returns>
        public static bool IsFileExists()
        {
            return System.IO.File.Exists(FilePath);
        }

        /// <summary>
        /// データの保存
        /// </summary>
        /// <param name="sError"></param>
        /// <returns></returns>
        public bool Save(out string sError)
        {
            // Save returns false with a message in sError on any failure. The change flags are
            // cleared only after both the local write and the server copy succeed.
            sError = string.Empty;
            try
            {
                // A missing data folder is created before the write.
                if (!Directory.Exists(DataFolder))
                {
                    Common.File.Library.CreateFolder(DataFolder);
                }
                // A file loaded with an older FileVersion gets the current number only at this
                // point.
                this.FileVersion = Option.ApplicationFileVersion;
                // sError holds the library message, which is wrapped into the message-box text.
                // The method then returns before the server copy, so IsEditing keeps its value.
                if (Library.SaveFile(FilePath, this, out sError, FileShare.Read) != EnumSaveResult.OK)
                {
                    sError = Common.App.StringResource.MessageBoxText.GetSaveOptionFile(sError);
                    return false;
                }
                // This runs only after a successful local write. If it throws, the catch below
                // makes Save return false even though the file is already written, and the change
                // flags stay set.
                Manager.App.SaveOptionFileToServer("MLPresetMaintenance.Option.xml");

                if (this.m_oSearchPopUpLayoutSettings != null)
                {
                    this.m_oSearchPopUpLayoutSettings.ClearDidFieldValuesChange();
                }

                if (this.m_oPageLayoutSettings != null)
                {
                    this.m_oPageLayoutSettings.ClearDidFieldValuesChange();
                }

                return true;
            }
            catch (Exception ex)
            {
                // Exceptions from folder creation, the write or the server copy all end here. They
                // are logged and turned into a message.
                sError = MessageBoxText.GetSaveOptionFile(ex.Message);
                Common.App.Data.Log.ExceptionLog.OutPut(ex);
                return false;
            }
        }

        /// <summary>
        /// クローンを作成
        /// </summary>
        /// <returns></returns>
        public Option Clone()
        {
            // This is a deep copy: each sub-settings object is copied through its own Clone, so
            // edits to the clone do not reach the original. A null member becomes null in the
            // clone instead of the constructor's default.
            Option oClone = new Option();
            oClone.FileVersion = this.m_nFileVersion;
            if (this.m_oFontNameSettings != null)
            {
                oClone.m_oFontNameSettings = this.m_oFontNameSettings.Clone() as InputFontSettings;
            }
            else
            {
                oClone.m_oFontNameSettings = null;
            }

            if (this.m_oExternalFileSettings != null)
            {
                oClone.m_oExternalFileSettings = this.m_oExternalFileSettings.Clone() as VariableFileSettings;
            }
            else
            {
                oClone.m_oExternalFileSettings = null;
            }

            if (this.PrintSettings != null)
            {
                // This uses the property rather than the field, but both reach the same backing
                // field, so the result is the same.
                oClone.PrintSettings = this.PrintSettings.Clone() as PrintOperationSettings;
            }
            else
            {
                oClone.PrintSettings = null;
            }

            if (this.m_oSearchPopUpLayoutSettings != null)
            {
                oClone.m_oSearchPopUpLayoutSettings = this.m_oSearchPopUpLayoutSettings.Clone() as PopUpLayoutSettings;
            }
            else
            {
                oClone.SearchPopUpLayoutSettings = null;
            }

            if (this.m_oPageLayoutSettings != null)
            {
                oClone.m_oPageLayoutSettings = this.m_oPageLayoutSettings.Clone() as LayoutSettings;
            }
            else
            {
                oClone.m_oPageLayoutSettings = null;
            }

            return oClone;
        }

        #region Windowsフォント設定情報回復

        /// <summary>
        /// Windowsフォント設定情報を回復します
        /// </summary>
        public void WindowsFontRecovery()
        {
            // 型番フォントが設定されているかを判定するフラグ
            bool bIsHinbanFont = false;

            // 型番フォント設定を回復
            if (string.IsNullOrEmpty(this.FontNameSettings.FontName) == false)
            {
                // フォントファミリ名（取得できない場合はwin32のファミリ名）も設定されてない場合
                if (string.IsNullOrEmpty(this.FontNameSettings.Win32FamilyName) == true)
                {
                    // 型番のフォントは、完全なフォント名で設定されているか
                    if (WindowsFontTypeFaces.GetInstance().GetPUDHinbanFamilyName().Contains(this.FontNameSettings.FontName) == true)
                    {
                        // 型番フォント情報を取得
                        TypeFaceItem oTypefaceHinban = null;
                        // This branch is reached only when a font name is set, no Win32 family
                        // name is stored, and the value from GetPUDHinbanFamilyName contains that
                        // name. GetDefaultPUDHinban picks a face for the stored bold and italic
                        // flags. A false result falls through to the input-font path below.
                        if (WindowsFontTypeFaces.GetInstance().GetDefaultPUDHinban(this.FontNameSettings.IsBold, this.FontNameSettings.IsItalic, out oTypefaceHinban) == true)
                        {
                            // フォント設定
                            this.FontNameSettings.SetFont(oTypefaceHinban.FontFamilyName, oTypefaceHinban.FontFamilyNameCulture, oTypefaceHinban.FontStyle, oTypefaceHinban.FontWeight, oTypefaceHinban.FontStretch, oTypefaceHinban.Win32FamilyName, oTypefaceHinban.Win32FamilyNameCulture, false);

                            bIsHinbanFont = true;
                        }
                    }
                }
            }

            // 型番のフォントを設定した場合は、これ以上の処理は必要ない
            if (bIsHinbanFont == true)
            {
                return;
            }

            // 型番のフォントを設定していない場合は、入力フォントを設定する
            WindowsFontTypeFaces oWindowsFontTypeFaces = WindowsFontTypeFaces.GetInstance();
            // 入力フォント設定情報を取得
            TypeFaceItem inputFont = oWindowsFontTypeFaces.InputTypeface;

            // This fallback covers every other case, including an empty name. The input typeface's
            // Win32 family is resolved with the stored bold and italic flags. The last SetFont
            // argument is true here but false in the PUDHinban branch.
            TypeFaceItem font = oWindowsFontTypeFaces.GetTypeFaceFromWin32Family(inputFont.Win32FamilyName, this.FontNameSettings.IsBold, this.FontNameSettings.IsItalic, false);
            this.FontNameSettings.SetFont(font.FontFamilyName, font.FontFamilyNameCulture, font.FontStyle, font.FontWeight, font.FontStretch, font.Win32FamilyName, font.Win32FamilyNameCulture, true);
        }

        #endregion
        #endregion

        #region サブクラス

        /// <summary>
        /// 印刷動作
        /// </summary>
        public class PrintOperationSettings : MLDataBase
        {
            #region メンバ

            /// <summary>
            /// 印刷プレビュー方法
            /// </summary>
            private EnumPreviewType m_ePreviewType;

            #endregion

            #region プロパティ

            /// <summary>
            /// 印刷プレビュー方法
            /// </summary>
            public EnumPreviewType PreviewType
            {
                get { return this.m_ePreviewType; }
                set
                {
                    // Assigning the current value raises no PropertyChanged notification.
                    if (value != this.m_ePreviewType)
                    {
                        this.m_ePreviewType = value;
                        this.NotifyPropertyChanged("PreviewType");
                    }
                }
            }

            #endregion

            #region コンストラクタ

            /// <summary>
            /// コンストラクタ
            /// </summary>
            public PrintOperationSettings()
            {
                // This is the preview mode for new objects, and so also for an options file
                // without a stored value.
                this.m_ePreviewType = EnumPreviewType.RealTime;
            }

            #endregion

            #region パブリックメソッド

            /// <summary>
            /// 印刷プレビュー設定を保存します。
            /// </summary>
            public void Save()
            {
                // ■オプションファイルに保存
                string sError = string.Empty;
                // The option file is read, these print settings are put into it and the whole
                // options are written back, so the other settings stay. A file that cannot be
                // read is not overwritten.
                bool bIsSuccess;
                // Load also applies its font repair, so that repair is written to disk here too.
                // When no file exists yet, Load succeeds with defaults, and the defaults plus
                // these print settings are written.
                Option oOption = Option.Load(out sError, out bIsSuccess);
                // This instance itself, not a copy, is placed into the loaded object.
                oOption.PrintSettings = this;
                // Because of short-circuiting, a failed load skips SaveFile, and sError still
                // holds the load message, which becomes the exception text. This path does not
                // create the folder, stamp FileVersion, call SaveOptionFileToServer or clear
                // change flags.
                if (!bIsSuccess || Common.File.Library.SaveFile(Option.FilePath, oOption, out sError, FileShare.Read) != EnumSaveResult.OK)
                {
                    throw new System.IO.IOException(sError);
                }
            }
            
            /// <summary>
            /// オブジェクトのクローンを作成します。
            /// </summary>
            /// <returns>オブジェクトのコピー</returns>
            public override object Clone()
            {
                // Only PreviewType is copied. Setting it through the property raises a
                // notification on the new object only when it differs from the RealTime default.
                return new PrintOperationSettings() { PreviewType = this.PreviewType };
            }

            #endregion
        }

        #endregion
    }
}
