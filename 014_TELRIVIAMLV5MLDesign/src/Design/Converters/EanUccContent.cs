/*
 * Turns a bound list of AI entries into one display string. Entries with an empty AI number are
 * dropped. Each remaining number is looked up in the shared AI settings and printed as
 * [number:class], and the results are joined by two spaces. Any other input gives an empty string.
 */
using System;
using System.Linq;
using System.Globalization;
using System.Windows.Data;
using TELRIVIA.MLV5.Common.App.Data;

namespace TELRIVIA.MLV5.MLDesign.Design.Converters
{
    using Manager = TELRIVIA.MLV5.MLDesign.Manager;
    /// <summary>
    /// EAN_UCCデータを出力するクラス
    /// </summary>
    public class EanUccContent : IValueConverter
    {
        public object Convert(object oValue, Type oTargetType, object oParameter, CultureInfo oCulture)
        {
            if (oValue is ArrayOfAIInfo)
            {
                var oInuse = (oValue as ArrayOfAIInfo).Where(oElement =>
                {
                    return !string.IsNullOrEmpty(oElement.AINumber);

                }).Select(oElement =>
                {
                    return Manager.App.CommonSettings.AISettingInfos.GetAISettingInfo(oElement.AINumber);
                }).Select(oElement =>
                {
                    return string.Format("[{0}:{1}]", oElement.AINumber, oElement.Class);
                });


                // An empty list gives an empty string, since String.Join over no items yields one.
                return String.Join("  ", oInuse);
            }
            return string.Empty;
        }

        public object ConvertBack(object oValue, Type oTargetType, object oParameter, CultureInfo oCulture)
        {
            return oValue;
        }
    }
}
