/*
 * Wraps a sensor type as a list entry. Its name comes from the type's display string and ToString
 * returns it, while SheetType groups sensor types into label, journal or tag sheets.
 */
using System;

using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Printer;
using TELRIVIA.MLV5.Common.App.Data;


namespace TELRIVIA.MLV5.MLDesign.Design.UI.Controls
{
    public class SensorItem
    {
        public string Name { get; private set; }
        public EnumSensorTypes Type { get; private set; }

        /// <summary>
        /// シートのタイプの取得
        /// </summary>
        /// <seealso cref="EnumSheetType"></seealso>
        /// <value>EnumSheetTypeの値</value>
        public EnumSheetType SheetType
        {
            get
            {
                // The four gap label types and the i-Mark label map to Label, and JournalLabel
                // maps to Journal. Every other type falls to Tag.
                if ((Type == EnumSensorTypes.GapLabel) ||
                    (Type == EnumSensorTypes.GapLabel2) ||
                    (Type == EnumSensorTypes.GapLabel3) ||
                    (Type == EnumSensorTypes.GapLabel4) ||
                    (Type == EnumSensorTypes.IMarkLabel))
                {
                    return EnumSheetType.Label;
                }
                else if (Type == EnumSensorTypes.JournalLabel)
                {
                    return EnumSheetType.Journal;
                }
                return EnumSheetType.Tag;
            }
        }

        public SensorItem(EnumSensorTypes eType)
        {
            // Name is read once here, so it does not follow later changes to the display strings.
            Name = DisplayStringAttributeDesign.GetEnumDisplayString(typeof(EnumSensorTypes), eType);
            Type = eType;
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
