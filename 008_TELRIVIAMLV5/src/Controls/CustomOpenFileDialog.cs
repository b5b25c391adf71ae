/*
 * Abstract open-file dialog whose static Create methods choose between the Xp and Vista7
 * implementations. When constructing the Vista7 dialog throws, they fall back to the Xp one.
 * Subclasses expose the chosen paths through FileNames and implement the multi-select,
 * file-existence-check and image-compensation settings over the protected fields declared here.
 * Callers get an instance from Create and then work through the properties the chosen subclass
 * implements.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using TELRIVIA.MLV5.Common.File;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Microsoft.WindowsAPICodePack.Dialogs;
using Microsoft.Win32;
using Microsoft.WindowsAPICodePack.Shell;

namespace TELRIVIA.MLV5.Controls
{
    public abstract class CustomOpenFileDialog : CustomFileDialogBase
    {
        #region 公開フィールド

        /// <summary>
        /// 選択ファイルパス
        /// </summary>
        public abstract IEnumerable<string>     FileNames               { get; }

        /// <summary>
        /// 複数選択設定
        /// </summary>
        public abstract bool                    IsMultiSelect           { get; set; }

        /// <summary>
        /// 選択ファイルがフォルダエクスプローラー上に存在しているかどうかのチェックを行う
        /// </summary>
        public abstract bool                    IsCheckFileExists { get; set; }
        public abstract bool                    IsNoImageCompensation { get; set; }
        #endregion

        #region 公開静的メソッド

        /// <summary>
        /// Windowsに適したダイアログ作成処理
        /// </summary>
        /// <returns>ダイアログインスタンス</returns>
        public static CustomOpenFileDialog Create(EnumFileDialogType eFileDialogType)
        {
            // Major version 6 and above covers Vista and later, for example Windows 7 reporting
            // 6.1; anything lower gets the Xp dialog.
            OperatingSystem osVer = System.Environment.OSVersion;
            if (osVer.Version.Major < 6)
            {
                return new CustomOpenFileDialogForXp(eFileDialogType);
            }
            else
            {
                // Any exception while constructing the Vista7 dialog is swallowed, and the Xp
                // dialog is returned instead.
                try
                {
                    return new CustomOpenFileDialogForVista7(eFileDialogType);
                }
                catch (Exception)
                {
                    return new CustomOpenFileDialogForXp(eFileDialogType);
                }
            }
        }

        /// <summary>
        /// 指定スタイルに適したダイアログ作成処理
        /// </summary>
        /// <returns>ダイアログインスタンス</returns>
        public static CustomOpenFileDialog Create(CustomDialogBase.DialogStyle DlgStyle, EnumFileDialogType eFileDialogType)
        {
            // Only Xp forces the Xp dialog; any other style tries Vista7 first, with the same
            // fallback.
            if (DlgStyle.Equals(CustomDialogBase.DialogStyle.Xp))
            {
                return new CustomOpenFileDialogForXp(eFileDialogType);
            }
            else
            {
                try
                {
                    return new CustomOpenFileDialogForVista7(eFileDialogType);
                }
                catch(Exception)
                {
                    return new CustomOpenFileDialogForXp(eFileDialogType);
                }
            }
        }

        #endregion

        #region 非公開メソッド

        /// <summary>
        /// 正当性検証を行う
        /// </summary>
        /// <param name="ErrorMessage">エラーメッセージ</param>
        /// <returns>検証結果</returns>
        protected EnumValidateResult IsValidFileNames(out string ErrorMessage)
        {
            ErrorMessage = string.Empty;

            return EnumValidateResult.OK;
        }

        #endregion

        #region 非公開フィールド

        /// <summary>
        /// Starts empty; subclasses fill it with the chosen paths.
        /// </summary>
        protected Collection<string>       m_FileNames             = new Collection<string>();

        /// <summary>
        /// 複数選択設定
        /// </summary>
        protected bool m_bIsMultiSelect;
        /// <summary>
        /// File-existence checking is on unless it is turned off, and image compensation starts
        /// off.
        /// </summary>
        protected bool m_bIsCheckFileExists = true;
        protected bool m_bIsNoImageCompensation = false;
        #endregion
    }
}
