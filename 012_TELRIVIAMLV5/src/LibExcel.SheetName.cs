namespace TELRIVIA.MLV5
{
    public sealed partial class LibExcel
    {
        /// <summary>
        /// Characters Excel does not allow in a sheet name.
        /// </summary>
        private static readonly char[] InvalidSheetNameChars = { ':', '\\', '/', '?', '*', '[', ']' };

        /// <summary>
        /// Whether Excel accepts the text as a sheet name: 1 to 31 characters, none of : \ / ? * [ ],
        /// no apostrophe at either end, and not the reserved name "History".
        /// </summary>
        /// <param name="SheetName">シート名</param>
        /// <returns>true = 使用できる</returns>
        public static bool IsValidSheetName(string SheetName)
        {
            if (string.IsNullOrEmpty(SheetName) || SheetName.Length > StaticConst.SheetNameMaxLength)
            {
                return false;
            }
            if (SheetName.IndexOfAny(InvalidSheetNameChars) >= 0)
            {
                return false;
            }
            if (SheetName[0] == '\'' || SheetName[SheetName.Length - 1] == '\'')
            {
                return false;
            }
            return !string.Equals(SheetName, "History", System.StringComparison.OrdinalIgnoreCase);
        }
    }
}
