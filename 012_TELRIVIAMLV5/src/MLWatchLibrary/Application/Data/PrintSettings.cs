using System;
using System.Collections.Generic;
using TELRIVIA.MLV5.MLWatchLibrary.String;

namespace TELRIVIA.MLV5.MLWatchLibrary.Application.Data
{
    /// <summary>
    /// ネットワーク印刷の既定の印刷条件（カット・濃度・速度・オフセット）。
    /// 値は数値の文字列か、レイアウト／プリンタに従うことを表す決まった文字列。
    /// </summary>
    [Serializable]
    public class PrintSettings : MLWatchDataBase
    {
        /// <summary>
        /// The keywords are compared with ==, which is case-sensitive, so "file" or "Printer" is
        /// rejected.
        /// </summary>
        public const string CutValueEachFile = "FILE";
        public const string CutValueEachRecord = "RECORD";
        public const string CutValuePrinterDpendent = "PRINTER";
        public const string DarknessValueLayoutDpendent = "LAYOUT";
        public const string DarknessValuePrinterDpendent = "PRINTER";
        public const string SpeedValueLayoutDpendent = "LAYOUT";
        public const string SpeedValuePrinterDpendent = "PRINTER";
        public const string OffsetValueLayoutDpendent = "LAYOUT";

        /// <summary>オフセット（mm）の範囲</summary>
        public const int OffsetMinValue = -9999;
        /// <summary>
        /// The offset is valid from -9999 to 9999 inclusive.
        /// </summary>
        public const int OffsetMaxValue = 9999;

        /// <summary>
        /// The defaults are cut per file, with darkness, speed and both offsets taken from the
        /// layout.
        /// </summary>
        private string m_sCut = CutValueEachFile;
        private string m_sDarkness = DarknessValueLayoutDpendent;
        private string m_sSpeed = SpeedValueLayoutDpendent;
        private string m_sOffsetX = OffsetValueLayoutDpendent;
        private string m_sOffsetY = OffsetValueLayoutDpendent;

        public string Cut { get { return m_sCut; } set { SetValue(ref m_sCut, value); } }
        public string Darkness { get { return m_sDarkness; } set { SetValue(ref m_sDarkness, value); } }
        public string Speed { get { return m_sSpeed; } set { SetValue(ref m_sSpeed, value); } }
        public string OffsetX { get { return m_sOffsetX; } set { SetValue(ref m_sOffsetX, value); } }
        public string OffsetY { get { return m_sOffsetY; } set { SetValue(ref m_sOffsetY, value); } }

        public bool DoValidate(Print.Controller ValidatePrintController)
        {
            ClearInvalidMessage();
            List<string> oMessages;
            if (!DoValidateCut(ValidatePrintController, m_sCut, out oMessages)) AddInvalidMessage(oMessages);
            if (!DoValidateDarkness(ValidatePrintController, m_sDarkness, out oMessages)) AddInvalidMessage(oMessages);
            if (!DoValidateSpeed(ValidatePrintController, m_sSpeed, out oMessages)) AddInvalidMessage(oMessages);
            if (!DoValidateOffsetX(ValidatePrintController, m_sOffsetX, out oMessages)) AddInvalidMessage(oMessages);
            if (!DoValidateOffsetY(ValidatePrintController, m_sOffsetY, out oMessages)) AddInvalidMessage(oMessages);
            return IsValid;
        }

        /// <summary>カット：ファイルごと・レコードごと・プリンタ設定、または 0 以上のカット枚数</summary>
        public static bool DoValidateCut(Print.Controller ValidatePrintController, string Value, out List<string> oMessages)
        {
            oMessages = new List<string>();
            int nValue;
            // Cut accepts the three keywords or any integer of 0 or more. int.TryParse also
            // accepts surrounding spaces and a sign, so " 3" and "+3" pass.
            if (!(Value == CutValueEachFile || Value == CutValueEachRecord || Value == CutValuePrinterDpendent
                || (int.TryParse(Value, out nValue) && nValue >= 0)))
            {
                oMessages.Add(InvalidMLWatchSettings.PrintSettingsCutInvalid);
            }
            return oMessages.Count == 0;
        }

        /// <summary>濃度：レイアウト・プリンタ設定、または 1 以上の濃度</summary>
        public static bool DoValidateDarkness(Print.Controller ValidatePrintController, string Value, out List<string> oMessages)
        {
            oMessages = new List<string>();
            int nValue;
            // Darkness must be 1 or more. No upper bound is checked here.
            if (!(Value == DarknessValueLayoutDpendent || Value == DarknessValuePrinterDpendent
                || (int.TryParse(Value, out nValue) && nValue >= 1)))
            {
                oMessages.Add(InvalidMLWatchSettings.PrintSettingsDarknessInvalid);
            }
            return oMessages.Count == 0;
        }

        /// <summary>速度：レイアウト・プリンタ設定、または 1 以上の速度</summary>
        public static bool DoValidateSpeed(Print.Controller ValidatePrintController, string Value, out List<string> oMessages)
        {
            oMessages = new List<string>();
            int nValue;
            // Speed must be 1 or more. No upper bound is checked here.
            if (!(Value == SpeedValueLayoutDpendent || Value == SpeedValuePrinterDpendent
                || (int.TryParse(Value, out nValue) && nValue >= 1)))
            {
                oMessages.Add(InvalidMLWatchSettings.PrintSettingsSpeedInvalid);
            }
            return oMessages.Count == 0;
        }

        public static bool DoValidateOffsetX(Print.Controller ValidatePrintController, string Value, out List<string> oMessages)
        {
            oMessages = new List<string>();
            if (!IsValidOffset(Value))
            {
                oMessages.Add(InvalidMLWatchSettings.PrintSettingsOffsetXInvalid);
            }
            return oMessages.Count == 0;
        }

        public static bool DoValidateOffsetY(Print.Controller ValidatePrintController, string Value, out List<string> oMessages)
        {
            oMessages = new List<string>();
            if (!IsValidOffset(Value))
            {
                oMessages.Add(InvalidMLWatchSettings.PrintSettingsOffsetYInvalid);
            }
            return oMessages.Count == 0;
        }

        /// <summary>オフセット：レイアウト設定、または範囲内の整数（dot）</summary>
        private static bool IsValidOffset(string Value)
        {
            int nValue;
            // The offset accepts only the LAYOUT keyword, not PRINTER. The number may be negative,
            // such as "-50".
            return Value == OffsetValueLayoutDpendent
                || (int.TryParse(Value, out nValue) && OffsetMinValue <= nValue && nValue <= OffsetMaxValue);
        }

        public override object Clone()
        {
            // Every value is a string, so copying the five fields gives a full copy.
            return new PrintSettings { Cut = m_sCut, Darkness = m_sDarkness, Speed = m_sSpeed, OffsetX = m_sOffsetX, OffsetY = m_sOffsetY };
        }
    }
}
