/*
 * Maps each conversion progress or error cause to the status-detail text shown to the user. It
 * reads strings through the base manager's GetBaseString from the string resource named in the
 * constructor. Named causes look up a fixed "Sts." key, and a large group builds its key from the
 * enum name. E_Convert passes the caller's own message through, and anything else falls back to
 * the generic exception text.
 */
namespace TELRIVIA.MLV5.Common.MLConvert
{
    /// <summary>
    /// Manager's Base
    /// </summary>
    public abstract class ManagerBase : CommonManagerBase
	{
		/// <summary>
		/// Constructor
		/// </summary>
        protected ManagerBase()
			: base("Common/MLConvert/String.xaml")
        {
        }

		/// <summary>
		/// Status Detail String
		/// </summary>
		/// <param name="eProgressErrorCause">Error Cause</param>
		/// <param name="sConvertErrorMessage">Error Message</param>
		/// <returns>Status Detail String</returns>
        public string GetStatusDetailString(EnumProgressErrorCause eProgressErrorCause, string sConvertErrorMessage)
        {
            // Cases are grouped by name prefix (I_, W_, E_). Within each group the key is "Sts."
            // followed by the cause name, e.g. W_ReferPath reads "Sts.W_ReferPath".
            switch (eProgressErrorCause)
            {
                // The text depends only on the cause; sConvertErrorMessage is ignored in every
                // branch except E_Convert.
                case EnumProgressErrorCause.I_Skip:
                    return this.GetBaseString("Sts.I_Skip");
                case EnumProgressErrorCause.I_SkipHeadTail:
                    return this.GetBaseString("Sts.I_SkipHeadTail");
                case EnumProgressErrorCause.I_Cancel:
                    return this.GetBaseString("Sts.I_Cancel");

                // The W_ causes form three families, Refer, Internal and Preset, and each has a
                // path, file-open, convert and file-save cause with its own key.
                case EnumProgressErrorCause.W_ReferPath:
                    return this.GetBaseString("Sts.W_ReferPath");
                case EnumProgressErrorCause.W_ReferFileOpen:
                    return this.GetBaseString("Sts.W_ReferFileOpen");
                case EnumProgressErrorCause.W_ReferFileSave:
                    return this.GetBaseString("Sts.W_ReferFileSave");
                case EnumProgressErrorCause.W_ReferConvert:
                    return this.GetBaseString("Sts.W_ReferConvert");

                case EnumProgressErrorCause.W_InternalPath:
                    return this.GetBaseString("Sts.W_InternalPath");
                case EnumProgressErrorCause.W_InternalFileOpen:
                    return this.GetBaseString("Sts.W_InternalFileOpen");
                case EnumProgressErrorCause.W_InternalConvert:
                    return this.GetBaseString("Sts.W_InternalConvert");
                case EnumProgressErrorCause.W_InternalFileSave:
                    return this.GetBaseString("Sts.W_InternalFileSave");

                case EnumProgressErrorCause.W_PresetPath:
                    return this.GetBaseString("Sts.W_PresetPath");
                case EnumProgressErrorCause.W_PresetFileOpen:
                    return this.GetBaseString("Sts.W_PresetFileOpen");
                case EnumProgressErrorCause.W_PresetConvert:
                    return this.GetBaseString("Sts.W_PresetConvert");
                case EnumProgressErrorCause.W_PresetFileSave:
                    return this.GetBaseString("Sts.W_PresetFileSave");

                case EnumProgressErrorCause.W_Parameter:
                    return this.GetBaseString("Sts.W_Parameter");

                case EnumProgressErrorCause.E_SelectPrinter:
                    return this.GetBaseString("Sts.E_SelectPrinter");
                case EnumProgressErrorCause.E_RelatedLayout:
                    return this.GetBaseString("Sts.E_RelatedLayout");
                // This is the one fixed key that differs from its cause name: E_OutPathError reads
                // "Sts.E_OutPath". Renaming either the resource key or the enum member has to keep
                // this pairing.
                case EnumProgressErrorCause.E_OutPathError:
                    return this.GetBaseString("Sts.E_OutPath");
                case EnumProgressErrorCause.E_FileOpen:
                    return this.GetBaseString("Sts.E_FileOpen");
                // Returns the caller's message unchanged with no lookup, so an empty or null
                // sConvertErrorMessage is returned as is.
                case EnumProgressErrorCause.E_Convert:
                    return sConvertErrorMessage;
                case EnumProgressErrorCause.E_FileSave:
                    return this.GetBaseString("Sts.E_FileSave");

                // The causes IMConvert and PrinterConvert report: the key is the cause name after
                // "Sts.".
                case EnumProgressErrorCause.ExistOutPutFile:
                case EnumProgressErrorCause.UnConvertLayout:
                case EnumProgressErrorCause.ConvertFormat:
                case EnumProgressErrorCause.BasisVersion:
                case EnumProgressErrorCause.UnsupportedFileVersion:
                case EnumProgressErrorCause.FontData:
                case EnumProgressErrorCause.UnSupportedData_Warn:
                case EnumProgressErrorCause.TooMuchVariable:
                case EnumProgressErrorCause.NotFindDefaultFont:
                case EnumProgressErrorCause.PrintDirection:
                case EnumProgressErrorCause.StringData:
                case EnumProgressErrorCause.UnsupportedData:
                case EnumProgressErrorCause.UnSupportedCommand:
                case EnumProgressErrorCause.Warn:
                case EnumProgressErrorCause.ConvertMLToImage:
                case EnumProgressErrorCause.UnexpectedStatement:
                case EnumProgressErrorCause.ColorDesignSettingConvert:
                case EnumProgressErrorCause.ColorDesignSettingConvert2:
                case EnumProgressErrorCause.PrintAreaVariableVariableConvert:
                case EnumProgressErrorCause.PageRepeatSettingsVariableConvert:
                case EnumProgressErrorCause.FixedContentSettingsVariableConvert:
                case EnumProgressErrorCause.VariableSettingsCalculateEquationConvert:
                case EnumProgressErrorCause.VariableSettingsVariableConvert:
                case EnumProgressErrorCause.VariableSettingsTextSettingsVariableConvert:
                case EnumProgressErrorCause.VariableSettingsImageSettingsVariableConvert:
                case EnumProgressErrorCause.VariableSettingsBarcodeSettingsVariableConvert:
                case EnumProgressErrorCause.VariableInputExpressionConvert:
                case EnumProgressErrorCause.EventExpressionConvert:
                case EnumProgressErrorCause.EventImageSettingsVariableConvert:
                case EnumProgressErrorCause.ColorDesignSettingNotConvert:
                case EnumProgressErrorCause.ColorDesignSettingNotConvert2:
                case EnumProgressErrorCause.PrinterCheck1:
                case EnumProgressErrorCause.PrinterCheck2:
                case EnumProgressErrorCause.VariableInputPromptFlagConvert:
                case EnumProgressErrorCause.EventFilterConvert:
                case EnumProgressErrorCause.EventCalledDataVariableConvert:
                    // Enum ToString gives the member name, so PrinterCheck1 reads
                    // "Sts.PrinterCheck1". Any member added to this list looks up a key spelled
                    // exactly as its name.
                    return this.GetBaseString("Sts." + eProgressErrorCause);
                // E_Exception shares the default branch, so its text is the same as that of any
                // unlisted cause.
                case EnumProgressErrorCause.E_Exception:
                // Any cause not listed shows the generic exception text.
                default:
                    return this.GetBaseString("Sts.E_Exception");
            }
        }
    }
}
