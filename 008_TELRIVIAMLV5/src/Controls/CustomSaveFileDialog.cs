/*
 * Declares the abstract save-file dialog on top of CustomFileDialogBase, adding read-only and
 * overwrite check settings that both start as true. Two Create overloads choose the form, one by
 * OS major version and one by a requested DialogStyle. Each falls back to the XP form if building
 * the Vista7 form throws.
 */
using System;

namespace TELRIVIA.MLV5.Controls
{
    using System.Windows;

    using TELRIVIA.MLV5.Common;
    using TELRIVIA.MLV5.Common.File;

    /// <summary>
    /// The abstract class of CustomSaveFileDialog class.<br></br>
    /// CustomSaveFileDialog クラスの抽象クラスの定義です。<br></br>
    /// </summary>
    public abstract class CustomSaveFileDialog : CustomFileDialogBase
    {
        /// <summary>
        /// IsCheckReadOnlyプロパティーのテンプレートの記録先です。
        /// </summary>
        protected bool m_bIsCheckReadOnly = true;
        /// <summary>
        /// IsCheckOverWriteプロパティーのテンプレートの記録先です。
        /// </summary>
        protected bool m_bIsCheckOverWrite = true;

        /// <summary>
        /// 書き込み禁止属性のファイルにチェックを実施するかの指定を取得・設定する
        /// </summary>
        public abstract bool IsCheckReadOnly
        {
            get;
            set;
        }
        
        /// <summary>
        /// 上書き指定されたファイルが存在する場合にチェックを実施するかの指定を取得・設定する
        /// </summary>
        public abstract bool IsCheckOverWrite
        {
            get;
            set;
        }

        /// <summary>
        /// ファイルダイアログを生成する。<br></br>
        /// XPまたは、Vista、7環境でフォームに応じたダイアログの参照を生成して返す。
        /// </summary>
        /// <returns>生成したファイルダイアログ</returns>
        public static CustomSaveFileDialog Create(EnumFileDialogType eFileDialogType)
        {
            // Below major version 6 the XP form is returned directly; otherwise the Vista7 form is
            // tried first.
            OperatingSystem osInfo = Environment.OSVersion;

            // OSがXPならフォームも強制的にXPとする
            if (6 > osInfo.Version.Major)
            {
                return new CustomSaveFileDialogForXp(eFileDialogType);
            }
            try
            {
                return new CustomSaveFileDialogForVista7(eFileDialogType);
            }
            catch (Exception)
            {
                return new CustomSaveFileDialogForXp(eFileDialogType);
            }
        }

        /// <summary>
        /// ファイルダイアログを生成する。<br></br>
        /// XPまたは、Vista、7環境でフォームに応じたダイアログの参照を生成して返す。
        /// ※ダイアログスタイル指定版
        /// </summary>
        /// <returns>生成したファイルダイアログ</returns>
        public static CustomSaveFileDialog Create(CustomDialogBase.DialogStyle DlgStyle, EnumFileDialogType eFileDialogType)
        {
            // Ignores the OS version: the Xp style yields the XP form, and any other style tries
            // the Vista7 form first.
            if (DlgStyle.Equals(CustomDialogBase.DialogStyle.Xp))
            {
                return new CustomSaveFileDialogForXp(eFileDialogType);
            }
            try
            {
                return new CustomSaveFileDialogForVista7(eFileDialogType);
            }
            catch (Exception)
            {
                return new CustomSaveFileDialogForXp(eFileDialogType);
            }
        }

        /// <summary>
        /// ダイアログから取得する対象のファイル名をチェックする
        /// </summary>
        protected EnumValidateResult IsValidFileNames(out string ErrorMessage)
        {
            // Accepts every name: the message stays empty and the result is OK.
            ErrorMessage = string.Empty;
            return EnumValidateResult.OK;
        }
    }
}
