/*
 * Holds the application's option settings as a set of section objects, stores them as XML under
 * the user's roaming application data folder, and reads them back. Load deserializes the file when
 * it exists and falls back to a newly constructed instance when the file is absent or unreadable.
 * It then repairs the input font through WindowsFontRecovery whenever IsWindowsFontError reports
 * it unusable. Save stamps the current file version, writes the file through Library.SaveFile and
 * copies it to the shared location through Manager.App. Only after that does it clear the two
 * layout sections' change flags that IsEditing reads. The nested PrintOperationSettings section
 * raises change notifications only when a value really changes.
 */
using System;
using System.Xml.Serialization;

using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Common.App.Data.Log;
using static TELRIVIA.MLV5.Common.App.StringResource;
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.Preset;
using TELRIVIA.MLV5.Common.Preview;
using DateConvertSettings = TELRIVIA.MLV5.Common.App.Data.Option.DateConvertSettings;

namespace TELRIVIA.MLV5.MLPresetPrint.App.Data
{
    using Manager = TELRIVIA.MLV5.MLPresetPrint.Manager;

    /// <summary>
    /// アプリケーションオプション設定
    /// </summary>
    [Serializable]
    public class Option
    {
        //毎回オプション保存用ファイルのバージョンアップは面倒なので【シリアライズ時】はすべて変更してほしい
        //ファイルのバージョンアップは「ApplicationFileVersion」で管理する
        private int m_nFileVersion;
        /// <summary>
        /// Every section is created in the constructor, but the public setters and deserialization
        /// can replace them, which is why IsEditing, Save and Clone test for null before touching a
        /// section.
        /// </summary>
        private InputFontSettings m_oFontNameSettings;
        private InputSettings m_oInputSettings;
        /// <summary>
        /// ExternalFileSettings has no setter and is XmlIgnore, so this section is never written to
        /// the option file; after Load it still holds the constructor's instance.
        /// </summary>
        private VariableFileSettings m_oExternalFileSettings;
        private PrintOperationSettings m_oPrintSettings;
        private DateConvertSettings m_oDateConvertSettings;
        private PopUpLayoutSettings m_oSearchPopUpLayoutSettings;
        private LayoutSettings m_oPageLayoutSettings;

        /// <summary>
        /// 生成
        /// </summary>
        public Option()
        {
            // Deserialization runs this constructor first, so a file without a FileVersion element
            // ends up reporting the current version (4), not zero.
            m_nFileVersion = ApplicationFileVersion;
            m_oFontNameSettings = new InputFontSettings();
            m_oInputSettings = new InputSettings();
            m_oExternalFileSettings = new VariableFileSettings();
            m_oPrintSettings = new PrintOperationSettings();
            m_oDateConvertSettings = new DateConvertSettings();
            m_oSearchPopUpLayoutSettings = new PopUpLayoutSettings();
            m_oPageLayoutSettings = new LayoutSettings();
        }

        #region プロパティ

        /// <summary>
        /// Static, so XmlSerializer would not write it anyway; Save copies this number into
        /// FileVersion, so raise it when the stored format changes.
        /// </summary>
        [XmlIgnore]
        // アップデートでオプションファイルバージョンの変更があったなら、ここをアップして
        // ※このクラスのプロパティはシリアライズするうえでプロパティ変更は基本的にしないこと
        // プロパティを追加したい場合は内部フィールドを参照すること
        public static int ApplicationFileVersion { get { return 4; } }

        /// <summary>
        /// ファイルの保存時のバージョン（オプション保存用ファイルのバージョン）
        /// </summary>
        public int FileVersion { get { return m_nFileVersion; } set { m_nFileVersion = value; } }

        /// <summary>
        /// Reports unsaved changes only from the two layout sections; edits to font, input, print
        /// or date settings do not make this true. Not written to the file.
        /// </summary>
        [XmlIgnore]
        /// <summary>
        /// 編集中の場合は True
        /// </summary>
        public bool IsEditing
        {
            get
            {
                if ((m_oSearchPopUpLayoutSettings != null) && (m_oSearchPopUpLayoutSettings.DidFieldValuesChange))
                {
                    return true;
                }

                if ((m_oPageLayoutSettings != null) && (m_oPageLayoutSettings.DidFieldValuesChange))
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// フォント名
        /// </summary>
        public InputFontSettings FontNameSettings { get { return m_oFontNameSettings; } set { m_oFontNameSettings = value; } }

        /// <summary>
        /// フォント設定が空、または使用できないフォントの場合は True
        /// </summary>
        [XmlIgnore]
        public bool IsWindowsFontError
        {
            get
            {
                // A blank font name counts as an error without consulting the installed font list,
                // so a blank setting always sends Load into WindowsFontRecovery.
                if (string.IsNullOrEmpty(FontNameSettings.FontName))
                {
                    return true;
                }

                // The full face is checked (name, weight, stretch, style), so a family that is
                // installed but lacks the stored weight or style is still reported as an error.
                if (!WindowsFontTypeFaces.GetInstance().IsEnableFont(FontNameSettings.FontName, FontNameSettings.Weight, FontNameSettings.Stretch, FontNameSettings.Style))
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// 入出力設定
        /// </summary>
        public InputSettings InputSettings { get { return m_oInputSettings; } set { m_oInputSettings = value; } }
        [XmlIgnore]
        /// <summary>
        /// 連携用入出力設定
        /// </summary>
        public VariableFileSettings ExternalFileSettings { get { return m_oExternalFileSettings; } }
        /// <summary>
        /// 印刷設定
        /// </summary>
        public PrintOperationSettings PrintSettings { get { return m_oPrintSettings; } set { m_oPrintSettings = value; } }

        /// <summary>
        /// 日付変換設定
        /// </summary>
        public DateConvertSettings DateConvertSettings { get { return m_oDateConvertSettings; } set { m_oDateConvertSettings = value; } }

        /// <summary>
        /// 検索用ポップアップの表示設定
        /// </summary>
        public PopUpLayoutSettings SearchPopUpLayoutSettings { get { return m_oSearchPopUpLayoutSettings; } set { m_oSearchPopUpLayoutSettings = value; } }

        /// <summary>
        /// 指定発行プレビューの表示設定
        /// </summary>
        public LayoutSettings PageLayoutSettings { get { return m_oPageLayoutSettings; } set { m_oPageLayoutSettings = value; } }

        #endregion

        #region ファイルの読み書き

        /// <summary>
        /// データフォルダ
        /// </summary>
        private static string DataFolder
        {
            // WindowSettings builds the same folder, so both XML files sit side by side.
            get { return System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "TELRIVIA\\MLV6"); }
        }

        /// <summary>
        /// ファイルパス
        /// </summary>
        private static string FilePath
        {
            get { return System.IO.Path.Combine(DataFolder, "MLPresetPrint.Option.xml"); }
        }

        /// <summary>
        /// オプション設定ファイルを読み込みます。
        /// </summary>
        /// <param name="sError">エラーメッセージ</param>
        /// <param name="bIsSuccess"></param>
        /// <returns></returns>
        public static Option Load(out string sError, out bool bIsSuccess)
        {
            // The out values start as success with no message; a missing file is not treated as an
            // error and simply yields a default Option.
            Option oOption = null;
            sError = string.Empty;
            bIsSuccess = true;

            try
            {
                //起動時にオプションファイルの存在チェックを行う
                if (IsFileExists())
                {
                    // Opened read-only with FileShare.Read: if another process holds the file open
                    // for writing, the open throws and the catch below turns that into an error
                    // message and a default instance.
                    using (System.IO.Stream oStream = new System.IO.FileStream(FilePath, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read))
                    {
                        XmlSerializer oSerializer = new XmlSerializer(typeof(Option));
                        oOption = oSerializer.Deserialize(oStream) as Option;
                    }
                }
            }
            catch (Exception oException)
            {
                // The message is wrapped through MessageBoxText for display, the exception goes to
                // the exception log, and the caller sees bIsSuccess false.
                sError = MessageBoxText.GetLoadOptionFile(oException.Message);
                ExceptionLog.OutPut(oException);
                bIsSuccess = false;
            }
            finally
            {
                // Runs on every path, so an absent file, a failed deserialization or a null result
                // all end with a new Option instead of null.
                if (oOption == null)
                {
                    oOption = new Option();
                }

                // The font repair also runs after a failed load, so even the default instance is
                // checked against the installed fonts.
                if (oOption.IsWindowsFontError)
                {
                    oOption.WindowsFontRecovery();
                }
            }

            return oOption;
        }

        /// <summary>
        /// オプション設定ファイルが存在するかどうかを取得する
        /// </summary>
        /// <returns></returns>
        public static bool IsFileExists() {
            return System.IO.File.Exists(FilePath);
        }

        /// <summary>
        /// オプション設定ファイルを保存します。
        /// </summary>
        /// <param name="sError">エラーメッセージ</param>
        /// <returns></returns>
        public bool Save(out string sError)
        {
            sError = string.Empty;

            try
            {
                //フォルダ無ければ、作成
                if (!System.IO.Directory.Exists(DataFolder))
                {
                    Library.CreateFolder(DataFolder);
                }

                //オプション保存用ファイルのバージョンをアプリケーションのバージョンに合わせる
                FileVersion = ApplicationFileVersion;

                // FileVersion was set just before this call, so the written file carries the
                // current version even when it was loaded from an older one. On a non-OK result
                // the message from SaveFile is wrapped, and the shared copy and flag clearing are
                // skipped.
                EnumSaveResult result = Library.SaveFile( FilePath, this, out sError, System.IO.FileShare.Read );
                if ( result != EnumSaveResult.OK )
                {
                    sError = MessageBoxText.GetSaveOptionFile( sError );
                    return false;
                }

                //共有フォルダに保存する
                Manager.App.SaveOptionFileToServer( "MLPresetPrint.Option.xml" );

                // The change flags are cleared only after both the local write and the shared copy
                // have returned. If the shared copy throws, the catch returns false with the flags
                // still set, although the local file has already been written.
                if ( m_oSearchPopUpLayoutSettings != null ) { m_oSearchPopUpLayoutSettings.ClearDidFieldValuesChange(); }
                if ( m_oPageLayoutSettings != null ) { m_oPageLayoutSettings.ClearDidFieldValuesChange(); }

            }
            catch (Exception oException)
            {
                sError = MessageBoxText.GetSaveOptionFile(oException.Message);
                ExceptionLog.OutPut(oException);
                return false;
            }

            return true;
        }

        #endregion

        #region ICloneable メンバー

        /// <summary>
        /// 複製
        /// </summary>
        /// <returns></returns>
        public Option Clone()
        {
            // Starts from a new Option, and each non-null section is then replaced by its own
            // Clone, giving the copy separate section objects. FileVersion is copied as is, not
            // reset to the current version.
            Option oOption = new Option();
            oOption.FileVersion = m_nFileVersion;

            if (m_oFontNameSettings != null)
            {
                oOption.m_oFontNameSettings = m_oFontNameSettings.Clone() as InputFontSettings;
            }
            else
            {
                oOption.m_oFontNameSettings = null;
            }
            if (m_oInputSettings != null)
            {
                oOption.m_oInputSettings = m_oInputSettings.Clone() as InputSettings;
            }
            else
            {
                oOption.m_oInputSettings = null;
            }
            if (m_oExternalFileSettings != null)
            {
                // ExternalFileSettings has no setter, so the copy's field is assigned directly.
                oOption.m_oExternalFileSettings = m_oExternalFileSettings.Clone() as VariableFileSettings;
            }
            else
            {
                oOption.m_oExternalFileSettings = null;
            }
            // The print and date sections go through their properties; this matches assigning the
            // fields, since those setters only store the value.
            if (PrintSettings != null)
            {
                oOption.PrintSettings = PrintSettings.Clone() as PrintOperationSettings;
            }
            else
            {
                oOption.PrintSettings = null;
            }
            if (m_oDateConvertSettings != null)
            {
                oOption.DateConvertSettings = m_oDateConvertSettings.Clone() as DateConvertSettings;
            }
            else
            {
                oOption.DateConvertSettings = null;
            }
            if (m_oSearchPopUpLayoutSettings != null)
            {
                oOption.m_oSearchPopUpLayoutSettings = m_oSearchPopUpLayoutSettings.Clone() as PopUpLayoutSettings;
            }
            else
            {
                oOption.SearchPopUpLayoutSettings = null;
            }
            if (m_oPageLayoutSettings != null)
            {
                oOption.m_oPageLayoutSettings = m_oPageLayoutSettings.Clone() as LayoutSettings;
            }
            else
            {
                oOption.m_oPageLayoutSettings = null;
            }

            return oOption;
        }

        /// <summary>
        /// フォント設定を使用可能なフォントに戻す
        /// </summary>
        public void WindowsFontRecovery()
        {
            // Repair runs in two steps: first a name-matched substitute, and only if that does not
            // apply, the input typeface fallback.
            bool isFontChanged = false;
            // Substitution applies only when a font name is stored, no Win32 family name is
            // recorded, and the name is in the list from GetPUDHinbanFamilyName. The replacement
            // keeps the stored bold and italic flags. If GetDefaultPUDHinban returns false,
            // control falls through to the general fallback.
            if (!string.IsNullOrEmpty(FontNameSettings.FontName) && string.IsNullOrEmpty(FontNameSettings.Win32FamilyName)
                && WindowsFontTypeFaces.GetInstance().GetPUDHinbanFamilyName().Contains(FontNameSettings.FontName))
            {
                TypeFaceItem defaultInputPUDFont = null;
                if (WindowsFontTypeFaces.GetInstance().GetDefaultPUDHinban(FontNameSettings.IsBold, FontNameSettings.IsItalic, out defaultInputPUDFont))
                {
                    FontNameSettings.SetFont(defaultInputPUDFont.FontFamilyName, defaultInputPUDFont.FontFamilyNameCulture, defaultInputPUDFont.FontStyle, defaultInputPUDFont.FontWeight, defaultInputPUDFont.FontStretch, defaultInputPUDFont.Win32FamilyName, defaultInputPUDFont.Win32FamilyNameCulture, false);
                    isFontChanged = true;
                }
            }

            // Returning here keeps the substitute from being overwritten by the fallback below.
            if (isFontChanged)
            {
                return;
            }

            // Fallback: the face is rebuilt from InputTypeface's Win32 family with the stored bold
            // and italic flags. It is written with the last SetFont argument true, where the
            // substitute path passes false.
            TypeFaceItem InputTypeFace = WindowsFontTypeFaces.GetInstance().InputTypeface;
            TypeFaceItem typeface_build = WindowsFontTypeFaces.GetInstance().GetTypeFaceFromWin32Family(InputTypeFace.Win32FamilyName, FontNameSettings.IsBold, FontNameSettings.IsItalic, false);
            FontNameSettings.SetFont(typeface_build.FontFamilyName, typeface_build.FontFamilyNameCulture, typeface_build.FontStyle, typeface_build.FontWeight, typeface_build.FontStretch, typeface_build.Win32FamilyName, typeface_build.Win32FamilyNameCulture, true);
        }

    #endregion

    /// <summary>
    /// 印刷設定
    /// </summary>
    public class PrintOperationSettings : MLDataBase
    {
        // メンバ変数
        private EnumPreviewType m_ePreviewType; //プレビュータイプ
        private EnumDeleteReservations m_eDeleteReservations; //履歴情報の保存有無
        /// <summary>
        /// Stored under the RestoreToSystemDate element, because XmlSerializer writes the public
        /// property, not this private field.
        /// </summary>
        private bool m_bRestoreBaseDateToSystemDateAfterPrint;

        #region プロパティ

        /// <summary>
        /// プレビュータイプ
        /// </summary>
        public EnumPreviewType PreviewType
        {
            get { return m_ePreviewType; }
            set
            {
                // The notification fires only on a real change, so assigning the current value is
                // silent.
                if (value != m_ePreviewType)
                {
                    m_ePreviewType = value;
                    NotifyPropertyChanged("PreviewType");
                }
            }
        }

        /// <summary>
        /// 印刷用のデータベースからキャンセルされたラベルデータを削除するか
        /// </summary>
        public EnumDeleteReservations DeleteReservations
        {
            get { return m_eDeleteReservations; }
            set
            {
                if (value != m_eDeleteReservations)
                {
                    m_eDeleteReservations = value;
                    NotifyPropertyChanged("DeleteReservations");
                }
            }
        }


        ///<summary>
        ///印刷した後、基準日（横軸）をシステムの日付に戻す
        ///システムの日付に戻った場合は、チェックを解除し状態を保存する
        ///</summary>
        public bool RestoreToSystemDate
        {
            get { return m_bRestoreBaseDateToSystemDateAfterPrint; }
            set
            {
                if (m_bRestoreBaseDateToSystemDateAfterPrint != value)
                {
                    m_bRestoreBaseDateToSystemDateAfterPrint = value;
                    NotifyPropertyChanged("RestoreToSystemDate");
                }
            }
        }

        #endregion

        #region コンストラクタ

        /// <summary>
        /// 生成
        /// </summary>
        public PrintOperationSettings()
        {
            // Only DeleteReservations gets an explicit default; PreviewType starts at its enum's
            // zero value and RestoreToSystemDate at false.
            m_eDeleteReservations = EnumDeleteReservations.Delete;
        }

        #endregion

        #region ICloneable メンバー

        /// <summary>
        /// 複製
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            // Copies through the property setters; on this fresh instance, values equal to the
            // defaults raise no notification.
            var oPrintOperationSettings = new PrintOperationSettings();
            oPrintOperationSettings.PreviewType = m_ePreviewType;
            oPrintOperationSettings.DeleteReservations = m_eDeleteReservations;
            oPrintOperationSettings.RestoreToSystemDate = m_bRestoreBaseDateToSystemDateAfterPrint;
            return oPrintOperationSettings;
        }
        #endregion
    }
}
}
