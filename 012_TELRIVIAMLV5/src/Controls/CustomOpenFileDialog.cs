/*
 * Adds multi-select, file-existence and image-compensation options to the file dialog contract,
 * and chooses a concrete implementation through two Create factories: one decides by OS version,
 * the other by requested style. Either factory logs the error and falls back to the XP
 * implementation if constructing the Vista7 one throws. IsValidFileNames checks the single file
 * name, or each selected name, as a file path.
 */
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.File;
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;

namespace TELRIVIA.MLV5.Controls
{
    public abstract class CustomOpenFileDialog : CustomFileDialogBase
    {
        public abstract IEnumerable<string> FileNames { get; }
        public abstract bool IsMultiSelect { get; set; }
        public abstract bool IsCheckFileExists { get; set; }
        public abstract bool IsNoImageCompensation { get; set; }
        /// <summary>
        /// Starts empty; IsValidFileNames still tolerates it being null.
        /// </summary>
        protected Collection<string> m_FileNames = new Collection<string>();
        protected bool m_bIsMultiSelect;
        /// <summary>
        /// File existence is checked by default.
        /// </summary>
        protected bool m_bIsCheckFileExists = true;
        protected bool m_bIsNoImageCompensation;

        /// <summary>
        /// 自身をクラス生成する
        /// </summary>
        /// <returns></returns>
        public static CustomOpenFileDialog Create(EnumFileDialogType eFileDialogType)
        {
            OperatingSystem os = Environment.OSVersion;
            // Windows versions below 6, which is before Vista, get the XP dialog directly.
            if (os.Version.Major < 6)
            {
                return new CustomOpenFileDialogForXp(eFileDialogType);
            }
            try
            {
                return new CustomOpenFileDialogForVista7(eFileDialogType);
            }
            catch (Exception ex)
            {
                Manager.App.OutputExceptionLog(ex);
                // Any exception from the Vista7 constructor is logged and replaced by the XP
                // dialog, so Create does not throw for that reason.
                return new CustomOpenFileDialogForXp(eFileDialogType);
            }
        }

        /// <summary>
        /// 自身をクラス生成する
        /// </summary>
        /// <returns></returns>
        public static CustomOpenFileDialog Create(DialogStyle DlgStyle, EnumFileDialogType eFileDialogType)
        {
            switch (DlgStyle)
            {
                case DialogStyle.Xp:
                    return new CustomOpenFileDialogForXp(eFileDialogType);
                case DialogStyle.Vista7:
                // Any style other than Xp is treated as Vista7, with the same XP fallback.
                default:
                    try
                    {
                        return new CustomOpenFileDialogForVista7(eFileDialogType);
                    }
                    catch (Exception ex)
                    {
                        Manager.App.OutputExceptionLog(ex);
                        return new CustomOpenFileDialogForXp(eFileDialogType);
                    }
            }
        }

        /// <summary>
        /// 入力されているファイル名の形式が正しいかを検査する。
        /// </summary>
        /// <returns>検査結果。</returns>
        protected EnumValidateResult IsValidFileNames(out string ErrorMessage)
        {
            ErrorMessage = string.Empty;

            // In single mode only m_sFileName is checked and m_FileNames is ignored.
            if (m_bIsMultiSelect == false)
            {
                // 単一検査
                return LibUI.ValidateString(m_sFileName,
                    false,
                    null,
                    null,
                    EnumValidateType.FilePath,
                    Manager.GetString(ConstBase.ResourceKeys.FileDialog.Validation.ItemName),
                    out ErrorMessage);
            }

            // FileNamesがnullならスルー(外部差し込みのString[]でnullがあるかも知れない)
            if (m_FileNames == null)
            {
                return EnumValidateResult.OK;
            }

            // 複数検査(1を含め0ファイル名も考えて1件数ずつ検査)
            foreach (string FileName in m_FileNames)
            {
                // Names are checked in order, and the first failing result is returned with its
                // message; an empty collection passes.
                EnumValidateResult eResult = LibUI.ValidateString(FileName,
                    false,
                    null,
                    null,
                    EnumValidateType.FilePath,
                    Manager.GetString(ConstBase.ResourceKeys.FileDialog.Validation.ItemName),
                    out ErrorMessage);
                if (eResult != EnumValidateResult.OK)
                {
                    return eResult;
                }
            }

            return EnumValidateResult.OK;
        }
    }
}
